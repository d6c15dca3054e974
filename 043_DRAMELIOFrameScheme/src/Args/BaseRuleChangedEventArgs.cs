using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Scheme.Args
{
    /// <summary>
    /// 基础规则修改事件参数
    /// </summary>
    public class BaseRuleChangedEventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseRuleChangedEventArgs(CheckScheme newScheme)
        {
            // The scheme is stored as passed, with no null check or copy, so handlers see the
            // caller's instance and any later edits to it.
            NewScheme = newScheme;
        }

        /// <summary>
        /// 新的方案
        /// </summary>
        public CheckScheme NewScheme { get; }
    }
}
