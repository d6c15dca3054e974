/*
 * Chooses which attributes are carried to output: all of them, all except FID, or only FID.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.TS.DltbbhType.Enum
{
    /// <summary>
    /// 属性链接方式
    /// </summary>
    public enum EnumConnectAttribute
    {
        [Display(Name = "所有属性")] ALL,
        [Display(Name = "除FID外属性输出")] NO_FID,
        [Display(Name = "只输出FID")] ONLY_FID
    }
}
