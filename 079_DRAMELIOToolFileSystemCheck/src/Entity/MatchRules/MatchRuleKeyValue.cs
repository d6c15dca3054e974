/*
 * Rule for key-value pairs, created by FromRuleParamList for the KayValue check type. Its type
 * label is sealed to that display name, and its parameter is chosen through the same
 * SelectEnumEditor as the enum rule.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Tool.FileSystemCheck.UcEditors;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules
{   /// <summary>
    /// 键值对类型
    /// </summary>
    public class MatchRuleKeyValue:MatchRuleBase
    {
        public MatchRuleKeyValue()
        {
        }

        [DisplayName("规则类型")]
        [Description("键值对类型，表示为编码和对应匹配的名称（编码值必须和名称对应）,多个 | 分隔，格式为：枚举值的名称 + ：+列名1；+列名2|枚举值的名称2 + ：+列名1；+列名2")]
        [ReadOnly(true)]
        public sealed override string RuleType { get; protected set; } = EnumMatchRuleParameter.KayValue.GetDisplayName();
        [Description("键值对，在枚举值管理页面进行修改编辑。")]
        [Editor(typeof(SelectEnumEditor), typeof(UITypeEditor))]
        public override string RuleParameter { get; set; }
    }
}
