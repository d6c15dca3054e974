/*
 * Rule for a regular expression whose match length varies. The sealed type label is the
 * RegularUnknownLength display name, the parameter is edited as multi-line text, and
 * FromRuleParamList creates it for that check type.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Tool.FileSystemCheck.UcEditors;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules
{
    /// <summary>
    /// 正则表达式长度不定类型
    /// </summary>
    public class MatchRuleRegexUnknownLength:MatchRuleBase
    {
        public MatchRuleRegexUnknownLength()
        {
        }
        
        [DisplayName("规则类型")]
        [Description("正则表达，但匹配的长度不定")]
        [ReadOnly(true)]
        public sealed  override string RuleType { get; protected set; } = EnumMatchRuleParameter.RegularUnknownLength.GetDisplayName();
        [Description("正则表达不定长")]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public override string RuleParameter { get; set; }
    }
}
