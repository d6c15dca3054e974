namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 数据表字段信息（用于添加字段）
    /// </summary>
    public class DbColumnInfo
    {
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 字段名
        /// </summary>
        public string DbColumnName { get; set; }

        /// <summary>
        /// 是否主键
        /// </summary>
        public bool IsPrimarykey { get; set; }

        /// <summary>
        /// 字段类型
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// 字段长度
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 字段描述
        /// </summary>
        public string ColumnDescription { get; set; }

        /// <summary>
        /// 是否可空
        /// </summary>
        public bool IsNullable { get; set; }

        /// <summary>
        /// 是否自增
        /// </summary>
        public bool IsIdentity { get; set; }

        /// <summary>
        /// 小数位数
        /// </summary>
        public int DecimalDigits { get; set; }
    }
}
