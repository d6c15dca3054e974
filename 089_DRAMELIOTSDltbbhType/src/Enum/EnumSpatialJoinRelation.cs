/*
 * Lists the spatial relationships used to match features, each with an upper-case underscore
 * Display Name and, on most members, a Chinese description that the Display Name does not replace.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.TS.DltbbhType.Enum
{
    /// <summary>
    /// 空间连接枚举：关系
    /// </summary>
    public enum EnumSpatialJoinRelation
    {
        [Display(Name = "INTERSECT", Description = "相交")] InterSect,
        [Display(Name = "INTERSECT_3D", Description = "相交3D")] Intersect3D,
        [Display(Name = "WITHIN_A_DISTANCE", Description = "在目标要素的指定距离之内")] WithinADistance,
        [Display(Name = "WITHIN_A_DISTANCE_3D", Description = "在目标要素的指定距离之内3D")] WithinADistance_3D,

        [Display(Name = "CONTAINS", Description = "包含")] Contains,
        [Display(Name = "COMPLETELY_CONTAINS", Description = "完全包含")] CompletelyContains,
        /// <summary>
        /// ContainsClementini has the same description as CompletelyContains, so only the Display
        /// Name tells these two apart.
        /// </summary>
        [Display(Name = "CONTAINS_CLEMENTINI", Description = "完全包含")] ContainsClementini,

        [Display(Name = "WITHIN", Description = "被包含")] Within,
        [Display(Name = "COMPLETELY_WITHIN", Description = "完全被包含")] CompletelyWithin,
        [Display(Name = "WITHIN_CLEMENTINI", Description = "完全被包含")] WithinClementini,

        /// <summary>
        /// The member is Equal but its Display Name is ARE_IDENTICAL_TO, so lookup by text must use
        /// the attribute.
        /// </summary>
        [Display(Name = "ARE_IDENTICAL_TO", Description = "相同")] Equal,

        [Display(Name = "BOUNDARY_TOUCHES", Description = "边界相接")] BoundaryTouches,
        /// <summary>
        /// These three members have empty descriptions, so any display using Description shows
        /// nothing for them.
        /// </summary>
        [Display(Name = "SHARE_A_LINE_SEGMENT_WITH", Description = "")] ShareALineSegmentWith,
        [Display(Name = "CROSSED_BY_THE_OUTLINE_OF", Description = "")] CrossedByTheOutLineOf,
        [Display(Name = "HAVE_THEIR_CENTER_IN", Description = "")] HaveTheirCenterIn,

        [Display(Name = "CLOSEST", Description = "相近")] Closest
    }
}
