/*
 * Log levels 0 to 4 plus many alias names that share the values of the first four, so the
 * different spellings parse to one level and compare equal to it; Performance has no aliases. For
 * example, a message type parsed from "ERROR" or "异常" satisfies type == enumMessageType.Error.
 */
namespace DRAMELIO.Check
{
    /// <summary>
    /// 算子日志消息类型。算子中的各种写法按含义归入普通信息、警告、错误、调试、性能五类
    /// </summary>
    public enum enumMessageType
    {
        /// <summary>
        /// 普通信息
        /// </summary>
        Information = 0,
        /// <summary>
        /// 警告
        /// </summary>
        Warning = 1,
        /// <summary>
        /// 错误
        /// </summary>
        Error = 2,
        /// <summary>
        /// 调试信息(界面按设置决定是否显示)
        /// </summary>
        Debug = 3,
        /// <summary>
        /// 性能计时信息
        /// </summary>
        Performance = 4,

        // 普通信息的其他写法
        CHECK_RESULT = Information, CheckStart = Information, Common = Information, Description = Information,
        /// <summary>
        /// Lifecycle words such as End, EndCheckRule, Progress and Result are treated as ordinary
        /// information (0), not as separate states.
        /// </summary>
        Detail = Information, End = Information, EndCheckRule = Information, Format = Information,
        INFO = Information, Important = Information, Info = Information, Infomation = Information,
        Inform = Information, Job = Information, LineInfo = Information, MT_Info = Information,
        Message = Information, Minor = Information, NORMAL = Information, Normal = Information,
        Note = Information, Ok = Information, Process = Information, Progress = Information,
        Prompt = Information, Result = Information, Runinfo = Information, STATICS = Information,
        Success = Information, Tip = Information, TipInfo = Information, Tips = Information,
        /// <summary>
        /// Undefined maps to Information, so an unspecified type counts as plain information (0).
        /// </summary>
        Transfer = Information, Undefined = Information, e_single = Information, igcDataSource = Information,
        igcInformative = Information, igcRuleParameter = Information, informant = Information, message = Information,
        normal = Information, state = Information, 一般 = Information, 信息 = Information,
        提示 = Information, 普通 = Information, 结论 = Information,

        // 警告的其他写法
        MT_Warning = Warning, WARNING = Warning, Warn = Warning, Warring = Warning,
        /// <summary>
        /// Misspelled and localized forms such as Warring and 警告 still map to Warning (1).
        /// </summary>
        warn = Warning, warning = Warning, 提醒 = Warning, 警告 = Warning,

        // 错误的其他写法
        Critical = Error, ERROR = Error, EXCEPTION = Error, Err = Error,
        /// <summary>
        /// Critical, Exception and FatalError are not graded apart from Error; all are 2.
        /// </summary>
        ErrorInfo = Error, Exception = Error, Fail = Error, Failure = Error,
        FatalError = Error, MISTAKE = Error, MT_Error = Error, e_error = Error,
        error = Error, wrong = Error, 异常 = Error, 报错 = Error,
        系统级错误 = Error, 错误 = Error,

        // 调试信息的其他写法
        DEBUG = Debug, 调试 = Debug
    }
}
