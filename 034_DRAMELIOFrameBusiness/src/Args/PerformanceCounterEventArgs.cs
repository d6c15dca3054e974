/*
 * Event data carrying one performance message string, set by the constructor and still writable
 * afterwards.
 */
namespace DRAMELIO.Frame.Business.Args
{
    /// <summary>
    /// 性能计数器事件参数
    /// </summary>
    public class PerformanceCounterEventArgs : System.EventArgs
    {
        public PerformanceCounterEventArgs(string message)
        {
            this.Message = message;
        }

        /// <summary>
        /// 性能信息
        /// </summary>
        public string Message { get; set; }
    }
}
