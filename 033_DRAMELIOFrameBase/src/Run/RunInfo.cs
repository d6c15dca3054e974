using System;
using System.Diagnostics.CodeAnalysis;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Run;

namespace DRAMELIO.Frame.Base.Run
{
    /// <summary>
    /// 任务数据封装
    /// </summary>
    public class RunInfo
    {
        /// <summary>
        /// 运行类型
        /// </summary>
        public EnumRunType Type { get; set; }
        /// <summary>
        /// 运行数据
        /// </summary>
        public object Data { get; set; }
    }

    /// <summary>
    /// 生成检查日志
    /// </summary>
    public class RunLog {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RunLog(DRAMELIO.Frame.Base.Object.CheckLog checkLog)
        {
            // The reference is stored as given, with no null check, so later edits to the CheckLog
            // are visible through this message.
            this.CheckLog = checkLog;
        }
        /// <summary>
        /// 检查日志
        /// </summary>
        public DRAMELIO.Frame.Base.Object.CheckLog CheckLog { get; set; }
    }
    /// <summary>
    /// 文本信息
    /// </summary>
    public class RunMessage
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="message">信息</param>
        /// <param name="enumLogType">信息类型</param>
        public RunMessage(string message, EnumResultType enumLogType = EnumResultType.Message)
        {
            // When no type is passed, the message is reported as EnumResultType.Message.
            this.EnumLogType = enumLogType;
            this.Message = message;
        }
        /// <summary>
        /// 信息类型
        /// </summary>
        public EnumResultType EnumLogType { get; set; }
        /// <summary>
        /// 信息
        /// </summary>
        public string Message { get; set; }
    }
    /// <summary>
    /// 规则运行状态
    /// </summary>
    public class RunRuleState
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="enumRuleState">规则状态</param>
        /// <param name="ruleId">规则Id</param>
        /// <param name="progress">进度</param>
        public RunRuleState(EnumRuleState enumRuleState, string ruleId, double progress)
        {
            // Progress is kept exactly as passed, with no clamping or rounding. CheckProgress
            // stores progress as an int, so any fraction here is lost if it is copied there.
            this.RuleState = enumRuleState;
            this.RuleId = ruleId;
            this.Progress = progress;
        }
        /// <summary>
        /// 规则状态
        /// </summary>
        public EnumRuleState RuleState { get; set; }
        /// <summary>
        /// 规则Id
        /// </summary>
        public string RuleId { get; set; }
        /// <summary>
        /// 进度
        /// </summary>
        public double Progress { get; set; }
    }
    /// <summary>
    /// 检查状态
    /// </summary>
    public class RunCheckState
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="taskState">任务</param>
        /// <param name="message">信息</param>
        /// <param name="progress">进度</param>
        public RunCheckState(EnumTaskState taskState, string message, double progress)
        {
            // Message and progress are taken as passed. Null or out-of-range values are stored
            // without checks.
            this.TaskState = taskState;
            this.Message = message;
            this.Progress = progress;
        }
        /// <summary>
        /// 检查状态
        /// </summary>
        public EnumTaskState TaskState { get; set; }
        /// <summary>
        /// 信息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 进度
        /// </summary>
        public double Progress { get; set; }
    }
}
