using System;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Map;

namespace DRAMELIO.Frame.Base.Object
{
    /// <summary>
    /// 检查结果
    /// </summary>
    [SugarTable("check_result")]
    public class CheckResult
    {
        /// <summary>
        /// 结果编号
        /// </summary>
        [SugarColumn(ColumnName = "id", IsPrimaryKey = true, ColumnDataType = "text", Length = 32, IsNullable = false)]
        public string Id { get; set; }

        /// <summary>
        /// 质检任务编号
        /// </summary>
        [SugarColumn(ColumnName = "task_id", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string TaskId { get; set; }
        /// <summary>
        /// 质检对象编号
        /// </summary>
        [SugarColumn(ColumnName = "object_id", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string ObjectId { get; set; }
        /// <summary>
        /// 质检规则编号
        /// </summary>
        [SugarColumn(ColumnName = "rule_id", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string RuleId { get; set; }

        /// <summary>
        /// 结果描述
        /// </summary>
        [SugarColumn(ColumnName = "describe", ColumnDataType = "text", Length = 255, IsNullable = true)]
        public string Describe { get; set; }
        /// <summary>
        /// 结果实体的值
        /// </summary>
        [SugarColumn(ColumnName = "entity", ColumnDataType = "blob", IsNullable = true)]
        public byte[] Entity { get; set; }
        /// <summary>
        /// 结果类型（错误，警告，信息）
        /// </summary>
        [SugarColumn(ColumnName = "result_type", ColumnDataType = "integer", Length = 11, IsNullable = true)]
        public EnumResultType ResultType { get; set; }

        /// <summary>
        /// 成果中已经加载的图片
        /// </summary>
        [SugarColumn(ColumnName = "img", ColumnDataType = "blob", IsNullable = true)]
        public byte[] Img { get; set; }
        /// <summary>
        /// 是否确认
        /// </summary>
        [SugarColumn(ColumnName = "is_confirm", ColumnDataType = "text", Length = 2, IsNullable = true)]
        public string IsConfirm { get; set; }
        /// <summary>
        /// 显示的文本
        /// </summary>
        [SugarColumn(ColumnName = "displayText", ColumnDataType = "text", Length = 80, IsNullable = true)]
        public string DisplayText { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "remark", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string Remark { get; set; }
        /// <summary>
        /// 经纬度
        /// </summary>
        [SugarColumn(ColumnName = "x", ColumnDataType = "real", IsNullable = true)]
        public double X { get; set; }
        /// <summary>
        /// 经纬度
        /// </summary>
        [SugarColumn(ColumnName = "y", ColumnDataType = "real", IsNullable = true)]
        public double Y { get; set; }
        /// <summary>
        /// 高程
        /// </summary>
        [SugarColumn(ColumnName = "z", ColumnDataType = "real", IsNullable = true)]
        public double Z { get; set; }

        /// <summary>
        /// 结果类型对应具体结果图片（错误，警告，信息）
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public int ResultTypeImg { get; set; }
        /// <summary>
        /// 结果类型具体名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string ResultTypeName { get; set; }

        /// <summary>
        /// 界面界面是否显示已经加载的情况
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public int Image { get; set; }
        /// <summary>
        /// 界面是否确认
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public bool Confirm { get; set; }

        /// <summary>
        /// 质检规则名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string RuleName { get; set; }

        /// <summary>
        /// 质检对象名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string ObjectName { get; set; }
    }
}
