/*
 * Event data naming the CheckRule that was double-clicked; the constructor stores it, and handlers
 * can reassign it.
 */
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Business.Args
{
    /// <summary>
    /// 规则双击事件参数
    /// </summary>
    public class RuleDoubleClickEventArgs : System.EventArgs
    {
        public RuleDoubleClickEventArgs(CheckRule checkRule)
        {
            this.CheckRule = checkRule;
        }

        /// <summary>
        /// 双击的规则
        /// </summary>
        public CheckRule CheckRule { get; set; }
    }
}
