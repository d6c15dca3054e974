/*
 * Rule for enum values: the type label is sealed to the EnumValue display name, and the parameter
 * is picked through SelectEnumEditor instead of typed. FromRuleParamList creates it for the
 * EnumValue check type.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Tool.FileSystemCheck.UcEditors;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules
{    /// <summary>
    /// 枚举值类型
    /// </summary>
    public class MatchRuleEnum:MatchRuleBase
    {
        public MatchRuleEnum()
        {
        }
        
        [DisplayName("规则类型")]
        [Description("枚举值类型，表示可以填写的值为枚举的任意一个，多个 | 分隔，格式为：枚举值的名称 + ：+列名|枚举值的名称2 + ：+列名")]
        [ReadOnly(true)]
        public sealed override string RuleType { get; protected set; } = EnumMatchRuleParameter.EnumValue.GetDisplayName();
        [Description("枚举值，在枚举值管理页面进行修改编辑。")]
        [Editor(typeof(SelectEnumEditor), typeof(UITypeEditor))]
        public override string RuleParameter { get; set; }
    }
}
