/*
 * Defines three accessory-facility constraints, valued 1, 2 and 4, whose display names mean
 * required, forbidden and unconstrained.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.LineLineIntersect.Enum
{
    public enum EnumFSSSConstraintType
    {
        [Display(Name = "必有附属设施")]
        HAVE = 1,
        [Display(Name = "必无附属设施")]
        NOT_HAVE = 2,
        [Display(Name = "不约束附属设施")]
        IGNORE = 4,
    }
}
