/*
 * Holds the newly chosen check scheme for a scheme-selection event; unlike the sibling args it
 * does not derive from EventArgs.
 */
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Scheme.Args
{
    /// <summary>
    /// 规则方案选择事件参数
    /// </summary>
    public class SchemeChangedEventArgs
    {
        public SchemeChangedEventArgs(CheckScheme newScheme)
        {
            NewScheme = newScheme;
        }

        /// <summary>
        /// 规则方案
        /// </summary>
        public CheckScheme NewScheme { get; }
    }
}
