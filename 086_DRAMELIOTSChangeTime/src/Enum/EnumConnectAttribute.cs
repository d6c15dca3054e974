/*
 * Choices for which attributes the Identity tool joins. GpTool passes the member name, such as
 * "NO_FID", as text.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.TS.ChangeTime.Enum
{
    public enum EnumConnectAttribute
    {
        [Display(Name = "所有属性")]
        ALL = 0,
        [Display(Name = "除FID外属性输出")]
        NO_FID = 1,
        [Display(Name = "只输出FID")]
        ONLY_FID = 2,
    }
}
