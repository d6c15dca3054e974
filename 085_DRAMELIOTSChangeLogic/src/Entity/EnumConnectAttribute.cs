/*
 * Intersect attribute options; LayerIntersect passes the member name, not the Display name, as the
 * keyword.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.TS.ChangeLogic.Entity
{
    public enum EnumConnectAttribute
    {
        [Display(Name = "所有属性")] ALL,
        [Display(Name = "除FID外属性输出")] NO_FID,
        [Display(Name = "只输出FID")] ONLY_FID
    }
}
