using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Map;
using System;
using System.Drawing;

namespace DRAMELIO.Frame.Base.Object
{
    /// <summary>
    /// 检查项基础数据
    /// </summary>
    [Serializable]
    [SugarTable("check_dictionary")]
    public class CheckDictionary
    {
        /// <summary>
        /// 编码
        /// </summary>
        [SugarColumn(ColumnName = "id", IsPrimaryKey = true, ColumnDataType = "text", Length = 32, IsNullable = false)]
        public string Id { get; set; }
        /// <summary>
        /// 基础数据类型
        /// </summary>
        [SugarColumn(ColumnName = "category", ColumnDataType = "text", Length = 20, IsNullable = false)]
        public string Category { get; set; }
        /// <summary>
        /// 基础数据名称
        /// </summary>
        [SugarColumn(ColumnName = "name", ColumnDataType = "text", Length = 100, IsNullable = false)]
        public string Name { get; set; }
        /// <summary>
        /// 文件路径
        /// </summary>
        [SugarColumn(ColumnName = "content", ColumnDataType = "text", Length = 255, IsNullable = true)]
        public string Content { get; set; }
        /// <summary>
        /// 文件格式
        /// </summary>
        [SugarColumn(ColumnName = "format", ColumnDataType = "text", Length = 10, IsNullable = true)]
        public string Format { get; set; }
        /// <summary>
        /// 文件状态(add已添加,empty为空)
        /// </summary>
        [SugarColumn(ColumnName = "state", ColumnDataType = "integer", Length = 10, IsNullable = true)]
        public EnumFileState FileState { get; set; }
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
