/*
 * Operator run states with Running as 0 and every other member taking the next implicit integer,
 * so spellings like Run, RUNNING and running are separate values and the group comments only sort
 * them by meaning. A check for finished or failed runs therefore has to list each member it
 * accepts.
 */
namespace DRAMELIO.Check
{
    /// <summary>
    /// 算子运行状态(各算子的写法均保留为独立成员)
    /// </summary>
    public enum enumOperatorState
    {
        /// <summary>
        /// 运行中
        /// </summary>
        Running = 0,

        // 准备、开始
        Created, Idle, Free, Prepare, Ready,
        /// <summary>
        /// Since Running is 0, an unset CheckStateChangedEventArgs.OperatorState reads as Running.
        /// </summary>
        Waiting, Start, Started, Starting, 开始,

        // 运行中
        Run, RUNNING, running, Runing, Executing,
        execute, Doing, DOING, DoingCurrent, Working,
        Process, Processing, igcProcessing, OS_RUNNING, e_2doing,
        执行中, 检查中, 正在执行, 运行中, 进行中,

        // 运行中的日志输出
        Changed, Print, WithLog, Info, Information,
        Debug, Normal, Other, Recommend, LogStateDebug,
        Warning, Unknown, 报告信息, 状态, 警告,

        // 正常完成
        Complete, COMPLETE, Completed, Done, End,
        Ending, Finish, finish, Finished, FINISHED,
        AllEnd, Success, success, Succeed, Succeeded,
        Successful, igcSuccess, OS_FINISH, LogStateEnd, Closed,
        完成, 成功结束, 成功退出, 正常结束, 正常退出,
        结束, 同时报错和成功,

        // 异常
        Error, ERROR, error, Errored, Exception,
        EXCEPTION, Fail, failed, Failed, Failure,
        FatalError, Faulted, EndError, RunFailed, igcError,
        OS_ERROR, e_3doneError, LogStateError, LogStateException, 异常,
        异常结束, 异常退出, 执行错误, 错误,

        // 中止
        Abort, Cancelled, Dead, Halt, Stop,
        Suspended, Ignored
    }
}
