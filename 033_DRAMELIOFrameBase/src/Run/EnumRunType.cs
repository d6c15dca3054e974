/*
 * Run kinds numbered implicitly from 0 to 4; TaskState is another name for CheckState (0).
 */
namespace DRAMELIO.Frame.Base.Run {
    public enum EnumRunType {
        CheckState,
        RuleState,
        Log,
        Message,
        Record,
        /// <summary>
        /// 别名：检查器推送的任务状态，与CheckState取值相同
        /// </summary>
        TaskState = CheckState
    }
}
