/*
 * Static-text rule whose type label is the StaticText display name. Name is hidden from the
 * property grid because the editor sets it to the type label on creation and copies the parameter
 * into it whenever the parameter changes.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Tool.FileSystemCheck.UcEditors;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules
{
    /// <summary>
    /// 匹配规则文本规则
    /// </summary>
    public class MatchRuleStaticText : MatchRuleBase
    {
        public MatchRuleStaticText()
        {
        }

        [DisplayName("规则类型")]
        [Description("静态文本")]
        [ReadOnly(true)]
        public override string RuleType { get; protected set; } = EnumMatchRuleParameter.StaticText.GetDisplayName();

        [Description("静态文本")]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public override string RuleParameter { get; set; }

        [Browsable(false)]
        public override string Name { get; set; }
    }
}
