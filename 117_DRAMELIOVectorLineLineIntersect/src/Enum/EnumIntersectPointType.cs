/*
 * Defines three intersection-point kinds, valued 1, 2 and 4, whose display names mean empty,
 * single-solid and double-solid intersections.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.LineLineIntersect.Enum
{
    public enum EnumIntersectPointType
    {
        [Display(Name = "空交")]
        KJ = 1,
        [Display(Name = "单实交")]
        DSJ = 2,
        [Display(Name = "双实交")]
        SSJ = 4,
    }
}
