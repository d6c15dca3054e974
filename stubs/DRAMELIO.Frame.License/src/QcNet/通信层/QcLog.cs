// Stand-in for the product's licence client (licence server or dongle, not available here): the log of its
// communication layer; listeners receive each message.
using System;

namespace DRAMELIO.Frame.License.QcNet.通信层
{
    /// <summary>
    /// 许可通信日志
    /// </summary>
    public static class QcLog
    {
        /// <summary>
        /// 日志消息事件
        /// </summary>
        public static event Action<string> LogEvent;

        internal static void Write(string message) => LogEvent?.Invoke(message);
    }
}
