using System;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 执行SQL时的回调
    /// </summary>
    public class AopProvider
    {
        /// <summary>
        /// 每条SQL执行前调用，传入SQL文本和参数
        /// </summary>
        public Action<string, SugarParameter[]> OnLogExecuting { get; set; }
    }
}
