/*
 * Fault kinds as single-bit flags: Error is 1, Useless is 2 and Miss is 4, so Useless | Miss is 6.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    /// <summary>
    ///     错漏类型
    /// </summary>
    [System.Flags]
    public enum EnumFaultType {
        [Display(Name = "错误", Description = "", GroupName = "错漏类型")]
        Error = 1 << 0,

        [Display(Name = "多余", Description = "", GroupName = "错漏类型")]
        Useless = 1 << 1,

        [Display(Name = "遗漏", Description = "", GroupName = "错漏类型")]
        Miss = 1 << 2
    }
}
