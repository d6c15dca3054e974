/*
 * Lists the field value types, from short integer to binary large object, each with a display
 * name. Values start at 1, so the default value 0 matches no member.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.StructureDef
{
    /// <summary>
    /// 字段值类型
    /// </summary>
    public enum enumFieldValueType
    {
        [Display(Name = "短整型")]
        Short = 1,
        [Display(Name = "整型")]
        Int = 2,
        [Display(Name = "单精度浮点型")]
        Single = 3,
        [Display(Name = "双精度浮点型")]
        Double = 4,
        [Display(Name = "文本型")]
        Text = 5,
        [Display(Name = "日期型")]
        DateTime = 6,
        [Display(Name = "二进制长对象")]
        BLOB = 7
    }
}
