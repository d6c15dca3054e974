/*
 * Kinds of rule parameter a pattern section can name. The Description of EnumValue and KayValue
 * holds a regex for the expected parameter text, such as "Name:Column".
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Tool.FileSystemCheck.Entity
{
    public enum EnumMatchRuleParameter
    {
        [Display(Name = "静态文本")]
        StaticText = 2,

        [Display(Name = "正则表达")]
        Regular = 4,

        [Display(Name = "正则表达不定长")]
        RegularUnknownLength = 8,

        [Display(Name = "枚举值", Description = @"^([^：:;；]+[:：][^：:]+)$")]
        EnumValue = 16,
        [Display(Name = "键值对", Description = @"^([^：:;；]+[:：][^：:]+[;；][^：:]+)$")]
        KayValue = 32
    }
}
