/*
 * Regular-expression rule: the type label defaults to the Regular display name, and the parameter
 * is edited as multi-line text. FromRuleParamList creates it for the Regular check type; unlike
 * the enum rule, its RuleType is not sealed.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Tool.FileSystemCheck.UcEditors;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules
{
    /// <summary>
    /// 正则表达式
    /// </summary>
    public class MatchRuleRegex : MatchRuleBase
    {
        public MatchRuleRegex()
        {
        }

        [DisplayName("规则类型")]
        [Description("正则表达式")]
        [ReadOnly(true)]
        public override string RuleType { get; protected set; } = EnumMatchRuleParameter.Regular.GetDisplayName();

        [Description("正则表达式")]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public override string RuleParameter { get; set; }
    }
}
