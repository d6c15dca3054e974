/*
 * Lists the blank-space check modes, each with a display name.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Table.IllegalCharacter.Eum
{
    /// <summary>
    /// 空格检查方式
    /// </summary>
    public enum EnumBlankCheckCategory
    {
        /// <summary>
        /// With NotCheck at -1 and StartEnd at 0, Middle, Empty and Null become 1, 2 and 3.
        /// </summary>
        [Display(Name = "不检查")]
        NotCheck = -1,
        [Display(Name = "首末不能包含空格")]
        StartEnd = 0,
        [Display(Name = "中间不能包含空格")]
        Middle,
        [Display(Name = "不能为空或空格")]
        Empty,
        [Display(Name = "不能为NULL")]
        Null,
    }
}
