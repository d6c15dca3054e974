/*
 * Three event-argument classes carry check data to event handlers: one wraps a single CheckLog,
 * one pairs a CheckTask and its rules with a task state, and one pairs rules with a task state and
 * a progress value. Each constructor stores its arguments in settable properties without checks,
 * so null values pass through unchanged.
 */
using DRAMELIO.Frame.Base.Object;
using System;
using System.Collections.Generic;

namespace DRAMELIO.Frame.Business.Args
{
    /// <summary>
    /// 日志状态变更事件参数
    /// </summary>
    public class LogEventArgs : System.EventArgs
    {
        public LogEventArgs(CheckLog checkLog)
        {
            this.CheckLog = checkLog;
        }

        public CheckLog CheckLog { get; set; }
    }

    /// <summary>
    /// 自检状态变更事件参数
    /// </summary>
    public class PreCheckStateChangedEventArgs : System.EventArgs
    {
        public PreCheckStateChangedEventArgs(CheckTask checkTask, List<CheckRule> checkRules, Base.Enum.EnumTaskState taskState)
        {
            this.CheckTask = checkTask;
            this.CheckRules = checkRules;
            this.TaskState = taskState;
        }

        public CheckTask CheckTask { get; set; }

        public Base.Enum.EnumTaskState TaskState { get; set; }

        /// <summary>
        /// Holds the caller's list reference rather than a copy, so later changes to that list are
        /// visible to handlers.
        /// </summary>
        public List<CheckRule> CheckRules { get; set; }
    }

    /// <summary>
    /// 检查状态变更事件参数
    /// </summary>
    public class CheckStateChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// The progress value is stored as given; no range is enforced here.
        /// </summary>
        public CheckStateChangedEventArgs(List<CheckRule> checkRules, Base.Enum.EnumTaskState taskState,double progress)
        {
            this.CheckRules = checkRules;
            this.TaskState = taskState;
            this.Progress = progress;
        }

        public List<CheckRule> CheckRules { get; set; }

        public Base.Enum.EnumTaskState TaskState { get; set; }

        public double Progress { get; set; }
    }
}
