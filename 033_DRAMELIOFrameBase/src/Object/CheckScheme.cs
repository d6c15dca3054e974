using DRAMELIO.Frame.Base.Map;
using System;
using System.Drawing;

namespace DRAMELIO.Frame.Base.Object
{
    /// <summary>
    /// 检查方案
    /// </summary>
    [SugarTable("check_scheme")]
    public class CheckScheme
    {
        /// <summary>
        /// 编码
        /// </summary>
        [SugarColumn(ColumnName = "id", IsPrimaryKey = true, ColumnDataType = "text", Length = 32, IsNullable = false)]
        public string Id { get; set; }
        /// <summary>
        /// 工程名称
        /// </summary>
        [SugarColumn(ColumnName = "project_name", ColumnDataType = "text", Length = 60, IsNullable = true)]
        public string Project { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        [SugarColumn(ColumnName = "product_name", ColumnDataType = "text", Length = 60, IsNullable = true)]
        public string Product { get; set; }

        /// <summary>
        /// 逻辑名称
        /// </summary>
        [SugarColumn(ColumnName = "name", ColumnDataType = "text", Length = 100, IsNullable = true)]
        public string Name { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        [SugarColumn(ColumnName = "describe", ColumnDataType = "text", Length = 100, IsNullable = true)]
        public string Describe { get; set; }
        /// <summary>
        /// 检查格式
        /// </summary>
        [SugarColumn(ColumnName = "format", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string Format { get; set; }
        /// <summary>
        /// 评价标准Id
        /// </summary>
        [SugarColumn(ColumnName = "evaluate_id", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string EvaluateId { get; set; }

        /// <summary>
        /// 扩展字段
        /// </summary>
        [SugarColumn(ColumnName = "extend", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string Extend { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "remark", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string Remark { get; set; }

        /// <summary>
        /// 图标
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public Image Image { get; set; }
        /// <summary>
        /// 分组照片序号
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string GroupIndex { get; set; }

        /// <summary>
        /// 分组名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string GroupName { get; set; }
    }
}
