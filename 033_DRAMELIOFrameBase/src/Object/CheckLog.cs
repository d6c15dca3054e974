using System;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Map;

namespace DRAMELIO.Frame.Base.Object
{
    /// <summary>
    /// 检查日志
    /// </summary>
    [SugarTable("check_log")]
    public class CheckLog
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CheckLog() { }
        /// <summary>
        /// 日志创建时间
        /// </summary>
        [SugarColumn(ColumnName = "create_time", ColumnDataType = "text", Length = 80, IsNullable = false)]
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 任务Id
        /// </summary>
        [SugarColumn(ColumnName = "task_id", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string TaskId { get; set; }
        /// <summary>
        /// 对象Id
        /// </summary>
        [SugarColumn(ColumnName = "object_id", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string ObjectId { get; set; }

        /// <summary>
        /// 进度
        /// </summary>
        [SugarColumn(ColumnName = "progress", ColumnDataType = "real", IsNullable = true)]
        public double Progress { get; set; }
        /// <summary>
        /// 日志类型（错误、警告等）
        /// </summary>
        [SugarColumn(ColumnName = "log_type", ColumnDataType = "integer", Length = 32, IsNullable = true)]
        public EnumResultType LogType { get; set; }
        /// <summary>
        /// 规则名称
        /// </summary>
        [SugarColumn(ColumnName = "rule_name", ColumnDataType = "text", Length = 80, IsNullable = true)]
        public string RuleName { get; set; }
        /// <summary>
        /// 日志信息
        /// </summary>
        [SugarColumn(ColumnName = "message", ColumnDataType = "text", Length = 500, IsNullable = true)]
        public string Message { get; set; }
        /// <summary>
        /// 检查对象名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string ObjectName { get; set; }

        /// <summary>
        /// 规则Id
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string RuleId { get; set; }

    }
}
