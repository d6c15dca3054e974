using DRAMELIO.Frame.Base.Map;
using System;

namespace DRAMELIO.Frame.Base.Object
{
    /// <summary>
    /// Log表
    /// </summary>
    [SugarTable("Log")]
    public class AppLog
    {
        /// <summary>
        /// 日志Id
        /// </summary>
        [SugarColumn(ColumnName ="LogId", ColumnDataType = "INTEGER", IsNullable = true, IsPrimaryKey = true)]
        public int LogId { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        [SugarColumn(ColumnName = "Date", ColumnDataType = "DateTime", IsNullable = false)]
        public DateTime Date { get; set; }
        /// <summary>
        /// 日志级别
        /// </summary>
        [SugarColumn(ColumnName = "Level", ColumnDataType = "text", IsNullable = false, Length = 10)]
        public string Level { get; set; }
        /// <summary>
        /// 日志名称
        /// </summary>
        [SugarColumn(ColumnName = "Logger", ColumnDataType = "text", IsNullable = true, Length = 50)]
        public string Logger { get; set; }
        /// <summary>
        /// 日志信息
        /// </summary>
        [SugarColumn(ColumnName = "Message", ColumnDataType = "text", IsNullable = true, Length = 500)]
        public string Message { get; set; }
    }
}
