using DRAMELIO.Frame.Base.Map;
using System;

namespace DRAMELIO.Frame.Base.Object
{
    /// <summary>
    /// 白名单对象
    /// </summary>
    [SugarTable("white_roster")]
    public class WhiteRoster
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "id", IsPrimaryKey = true, ColumnDataType = "text", Length = 32, IsNullable = false)]
        public string Id { get; set; }
        /// <summary>
        /// 质检任务编号
        /// </summary>
        [SugarColumn(ColumnName = "task_id", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string TaskId { get; set; }
        /// <summary>
        /// 质检任务名称
        /// </summary>
        [SugarColumn(ColumnName = "task_name", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string TaskName { get; set; }
        /// <summary>
        /// 质检对象名称
        /// </summary>
        [SugarColumn(ColumnName = "object_name", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string ObjectName { get; set; }
        /// <summary>
        /// 质检规则编号
        /// </summary>
        [SugarColumn(ColumnName = "rule_id", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string RuleId { get; set; }
        /// <summary>
        /// 质检规则名称
        /// </summary>
        [SugarColumn(ColumnName = "rule_name", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string RuleName { get; set; }
        /// <summary>
        /// 检查图层名称（唯一）
        /// </summary>
        [SugarColumn(ColumnName = "check_layer", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string Check_Layer { get; set; }

        /// <summary>
        /// 检查的要素（唯一）
        /// </summary>
        [SugarColumn(ColumnName = "check_feature", ColumnDataType = "text", Length = 255, IsNullable = true)]
        public string CheckFeature { get; set; }
        /// <summary>
        /// 字段名称(保留)
        /// </summary>
        [SugarColumn(ColumnName = "field_name", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string FieldName { get; set; }
        /// <summary>
        /// 关联图层(保留)
        /// </summary>
        [SugarColumn(ColumnName = "related_layer", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string RelatedLayer { get; set; }
        /// <summary>
        /// 关联要素(保留)
        /// </summary>
        [SugarColumn(ColumnName = "related_feature", ColumnDataType = "text", Length = 255, IsNullable = true)]
        public string RelatedFeature { get; set; }
        /// <summary>
        /// 结果描述(保留)
        /// </summary>
        [SugarColumn(ColumnName = "result_des", ColumnDataType = "text", Length = 255, IsNullable = true)]
        public string ResultDes { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        [SugarColumn(ColumnName = "extend", ColumnDataType = "text", Length = 255, IsNullable = true)]
        public string Extend { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "remark", ColumnDataType = "text", Length = 255, IsNullable = true)]
        public string Remark { get; set; }
    }
}
