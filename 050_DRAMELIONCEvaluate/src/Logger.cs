using System;

namespace DRAMELIO.NC.Evaluate
{
    /// <summary>
    /// 日志输出
    /// </summary>
    internal static class Logger
    {
        /// <summary>
        /// 日志输出动作
        /// </summary>
        internal static Action<string> LogAction { private get; set; }

        /// <summary>
        /// 输出日志
        /// </summary>
        /// <param name="msg">日志内容</param>
        internal static void Log(string msg)
        {
            // With no action set, messages are silently discarded; nothing is buffered for later.
            if (LogAction != null)
            {
                LogAction(msg);
            }
        }
    }
}
