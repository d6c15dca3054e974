/*
 * Supplies the property-grid drop-down of rule names. Each time the list is requested, it rereads
 * the configuration and finds the check type of the rule being edited by comparing its type label
 * with each display name. It then offers only the names of configured parameters of that type, and
 * because the list is exclusive, no other name can be typed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Tool.FileSystemCheck.UcEditors;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules
{
    public class MatchRuleNameConvert : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            _ruleParams = RuleParam.ReadRuleParams(UcEditConfig.ConfigFile);
            // This default holds when the edited object is not a rule or its label matches none of
            // the five names, so the list shows configured static-text names, if any.
            EnumMatchRuleParameter matchRuleParameter = EnumMatchRuleParameter.StaticText;

            if (context.Instance is MatchRuleBase matchRuleBase)
            {
                if (EnumMatchRuleParameter.EnumValue.GetDisplayName().Equals(matchRuleBase.RuleType))
                {
                    matchRuleParameter = EnumMatchRuleParameter.EnumValue;
                }
                else if (EnumMatchRuleParameter.KayValue.GetDisplayName().Equals(matchRuleBase.RuleType))
                {
                    matchRuleParameter = EnumMatchRuleParameter.KayValue;
                }
                else if (EnumMatchRuleParameter.Regular.GetDisplayName().Equals(matchRuleBase.RuleType))
                {
                    matchRuleParameter = EnumMatchRuleParameter.Regular;
                }
                else if (EnumMatchRuleParameter.RegularUnknownLength.GetDisplayName().Equals(matchRuleBase.RuleType))
                {
                    matchRuleParameter = EnumMatchRuleParameter.RegularUnknownLength;
                } 
                else if (EnumMatchRuleParameter.StaticText.GetDisplayName().Equals(matchRuleBase.RuleType))
                {
                    matchRuleParameter = EnumMatchRuleParameter.StaticText;
                } 
            }

            // An enum rule, for example, lists only the names of configured EnumValue parameters.
            List<RuleParam> ruleParams = _ruleParams.FindAll((v) => matchRuleParameter.Equals(v.CheckType));

            return new StandardValuesCollection(ruleParams.ConvertAll(v => v.RuleName).ToArray());
        }

        // Will not allow to input any other value through the text portion of the dropdown list.
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Shared by all instances and overwritten on every GetStandardValues call.
        /// </summary>
        private static List<RuleParam> _ruleParams = new List<RuleParam>();
    }
}
