/*
 * Two overlap check kinds, within one layer or between layers, each with a display label.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.AreaOverlap
{
    public enum enumOverlapCheckType
    {
        [Display(Name = "图层内部重叠")]
        Inner,
        [Display(Name = "图层之间重叠")]
        Outter
    }

}
