using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Map;
using System;
using System.IO;

namespace DRAMELIO.Frame.Base.Object
{
    /// <summary>
    /// 检查对象
    /// </summary>
    [Serializable]
    [SugarTable("check_object")]
    public class CheckObject
    {
        /// <summary>
        /// 编码
        /// </summary>
        [SugarColumn(ColumnName = "id", IsPrimaryKey = true, ColumnDataType = "text", Length = 32, IsNullable = false)]
        public string Id { get; set; }
        /// <summary>
        /// 对象姓名
        /// </summary>
        [SugarColumn(ColumnName = "name", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string Name { get; set; }
        /// <summary>
        /// 任务编号
        /// </summary>
        [SugarColumn(ColumnName = "task_id", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string TaskId { get; set; }
        /// <summary>
        /// 来源路径
        /// </summary>
        [SugarColumn(ColumnName = "path", ColumnDataType = "text", Length = 255, IsNullable = true)]
        public string Path { get; set; }
        /// <summary>
        /// 用于映射数据库表明字段
        /// </summary>
        [SugarColumn(ColumnName = "mark", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string Mark { get; set; }
        /// <summary>
        /// 文件格式
        /// </summary>
        [SugarColumn(ColumnName = "format", ColumnDataType = "text", Length = 10, IsNullable = true)]
        public string Format { get; set; }
        /// <summary>
        /// 评分
        /// </summary>
        [SugarColumn(ColumnName = "score", ColumnDataType = "real", Length = 53, IsNullable = true)]
        public double Score { get; set; }

        /// <summary>
        /// 文件大小(单位为M)
        /// </summary>
        [SugarColumn(ColumnName = "size", ColumnDataType = "real", Length = 53, IsNullable = true)]
        public double Size { get; set; }

        /// <summary>
        /// 文件进度
        /// </summary>
        [SugarColumn(ColumnName = "progress", ColumnDataType = "text", Length = 1000, IsNullable = true)]
        public string Progress { get; set; }

        /// <summary>
        /// 文件状态
        /// </summary>
        [SugarColumn(ColumnName = "state", ColumnDataType = "text", Length = 10, IsNullable = true)]
        public string State { get; set; }

        /// <summary>
        /// 扩展字段
        /// </summary>
        [SugarColumn(ColumnName = "extend", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string Extend { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "remark", ColumnDataType = "text", Length = 255, IsNullable = true)]
        public string Remark { get; set; }

        /// <summary>
        /// 判断目录或者文件是否存在
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public bool IsExist { get => Directory.Exists(Path) || File.Exists(Path) ; set { } }
        /// <summary>
        /// 界面是否显示
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public bool IsShow { get; set; }
    }
}
