using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Map;
using System;

namespace DRAMELIO.Frame.Base.Object
{
    /// <summary>
    /// 检查进度
    /// </summary>
    [SugarTable("check_progress")]
    public class CheckProgress
    {
        /// <summary>
        /// 质检任务编号
        /// </summary>
        [SugarColumn(ColumnName = "task_id", IsPrimaryKey = true, ColumnDataType = "text", Length = 32, IsNullable = false)]
        public string TaskId { get; set; }
        /// <summary>
        /// 质检规则编号
        /// </summary>
        [SugarColumn(ColumnName = "rule_id", IsPrimaryKey = true, ColumnDataType = "text", Length = 32, IsNullable = false)]
        public string RuleId { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        [SugarColumn(ColumnName = "state", ColumnDataType = "integer", IsNullable = true)]
        public EnumRuleState State { get; set; }
        /// <summary>
        /// 进度
        /// </summary>
        [SugarColumn(ColumnName = "progress", ColumnDataType = "integer", IsNullable = true)]
        public int Progress { get; set; }
    }
}
