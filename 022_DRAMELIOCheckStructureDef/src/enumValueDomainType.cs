/*
 * The three value domain kinds. ValueDomainContainer keeps one dictionary per kind and throws on
 * name-and-type lookups of any other value.
 */
using System.ComponentModel.DataAnnotations;
namespace DRAMELIO.Check.StructureDef
{
    /// <summary>
    /// 值域类型
    /// </summary>
    public enum enumValueDomainType
    {
        [Display(Name = "枚举型")]
        Enum = 1,
        [Display(Name = "范围型")]
        Range = 2,
        [Display(Name = "正则表达式型")]
        RegEx = 3
    }
}
