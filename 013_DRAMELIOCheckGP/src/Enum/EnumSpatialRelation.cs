/*
 * Lists spatial relations as named constants, each with a DataAnnotations Display attribute whose
 * Name is an upper-case relation keyword (Touch, written "Touch", is the one mixed-case exception)
 * and whose Description is Chinese text. The 27 values are distinct powers of two, from 1 (2^0) to
 * 67108864 (2^26), so each member owns one bit. The enum has no [Flags] attribute, so ToString
 * prints a combined value as a plain number. Every member from Intersect (131072) through Equals
 * (33554432) reuses the Name of an earlier member, so a lookup by Name cannot tell an alias from
 * its original, while a comparison by value can. InterSect, Intersect and INTERSECT differ only in
 * letter case, which C# treats as three distinct identifiers.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.GP.Enum
{
    /// <summary>
    /// 空间关系枚举
    /// </summary>
    public enum EnumSpatialRelation
    {
        /// <summary>
        /// 相交
        /// </summary>
        [Display(Name = "INTERSECT", Description = "相交")]
        InterSect = 1,

        /// <summary>
        /// 相交3D
        /// </summary>
        [Display(Name = "INTERSECT_3D", Description = "相交3D")]
        Intersect3D = 2,

        /// <summary>
        /// 在目标要素的指定距离之内
        /// </summary>
        [Display(Name = "WITHIN_A_DISTANCE", Description = "在目标要素的指定距离之内")]
        WithinADistance = 4,

        /// <summary>
        /// 在目标要素的指定距离之内3D
        /// </summary>
        [Display(Name = "WITHIN_A_DISTANCE_3D", Description = "在目标要素的指定距离之内3D")]
        WithinADistance_3D = 8,

        /// <summary>
        /// 包含
        /// </summary>
        [Display(Name = "CONTAINS", Description = "包含")]
        Contains = 16,

        /// <summary>
        /// 完全包含
        /// </summary>
        [Display(Name = "COMPLETELY_CONTAINS", Description = "完全包含")]
        CompletelyContains = 32,

        /// <summary>
        /// 完全包含
        /// </summary>
        [Display(Name = "CONTAINS_CLEMENTINI", Description = "完全包含")]
        ContainsClementini = 64,

        /// <summary>
        /// 被包含
        /// </summary>
        [Display(Name = "WITHIN", Description = "被包含")]
        Within = 128,


        /// <summary>
        /// 目标图层要素完全位于源图层要素范围内
        /// </summary>
        [Display(Name = "COMPLETELY_WITHIN", Description = "目标图层要素完全位于源图层要素范围内")]
        CompletelyWithin = 256,

        /// <summary>
        /// 目标图层要素在源图层要素范围内
        /// </summary>
        [Display(Name = "WITHIN_CLEMENTINI", Description = "目标图层要素在源图层要素范围内")]
        WithinClementini = 512,

        /// <summary>
        /// 相同
        /// </summary>
        [Display(Name = "ARE_IDENTICAL_TO", Description = "相同")]
        Equal = 1024,

        /// <summary>
        /// 边界相接
        /// </summary>
        [Display(Name = "BOUNDARY_TOUCHES", Description = "边界相接")]
        BoundaryTouches = 2048,

        /// <summary>
        /// Bit 4096 (2^12); no alias below reuses the keyword SHARE_A_LINE_SEGMENT_WITH, so mapping
        /// that Name back leads to this member alone.
        /// </summary>
        [Display(Name = "SHARE_A_LINE_SEGMENT_WITH", Description = "")]
        ShareALineSegmentWith = 4096,

        /// <summary>
        /// Bit 8192 (2^13); CrossWithoutOverlap (8388608) carries this same keyword, so both
        /// members yield CROSSED_BY_THE_OUTLINE_OF, and mapping that keyword back cannot by itself
        /// choose between them.
        /// </summary>
        [Display(Name = "CROSSED_BY_THE_OUTLINE_OF", Description = "")]
        CrossedByTheOutLineOf = 8192,


        /// <summary>
        /// Bit 16384 (2^14), just below Closest at 32768; the keyword HAVE_THEIR_CENTER_IN belongs
        /// to this member only.
        /// </summary>
        [Display(Name = "HAVE_THEIR_CENTER_IN", Description = "")]
        HaveTheirCenterIn = 16384,

        /// <summary>
        /// 相近
        /// </summary>
        [Display(Name = "CLOSEST", Description = "相近")]
        Closest = 32768,

        /// <summary>
        /// 相接
        /// </summary>
        [Display(Name = "Touch", Description = "相接")]
        Touch=65536,

        /// <summary>
        /// 相交（同InterSect，调用处的写法）
        /// </summary>
        [Display(Name = "INTERSECT", Description = "相交")]
        Intersect = 131072,

        /// <summary>
        /// 相交（同InterSect，调用处的写法）
        /// </summary>
        [Display(Name = "INTERSECT", Description = "相交")]
        INTERSECT = 262144,

        /// <summary>
        /// 被包含（同Within）
        /// </summary>
        [Display(Name = "WITHIN", Description = "被包含")]
        BeContain = 524288,

        /// <summary>
        /// 被包含（同Within）
        /// </summary>
        [Display(Name = "WITHIN", Description = "被包含")]
        BeContains = 1048576,

        /// <summary>
        /// 被完全包含（同CompletelyWithin）
        /// </summary>
        [Display(Name = "COMPLETELY_WITHIN", Description = "被完全包含")]
        BeWholeContain = 2097152,

        /// <summary>
        /// 被完全包含（同CompletelyWithin）
        /// </summary>
        [Display(Name = "COMPLETELY_WITHIN", Description = "被完全包含")]
        BeWholeContains = 4194304,

        /// <summary>
        /// 穿越且不重叠（与面的边界线相交）
        /// </summary>
        [Display(Name = "CROSSED_BY_THE_OUTLINE_OF", Description = "穿越")]
        CrossWithoutOverlap = 8388608,

        /// <summary>
        /// 边界相接（同BoundaryTouches）
        /// </summary>
        [Display(Name = "BOUNDARY_TOUCHES", Description = "边界相接")]
        Touches = 16777216,

        /// <summary>
        /// 相同（同Equal）
        /// </summary>
        [Display(Name = "ARE_IDENTICAL_TO", Description = "相同")]
        Equals = 33554432,

        /// <summary>
        /// 不相接（含不相交），不是GP的选择关系，由相接选择取反得到
        /// </summary>
        [Display(Name = "NOT_TOUCH_INCLUDE_NO_INTERSECT", Description = "不相接（含不相交）")]
        NotTouchIncludeNoIntersect = 67108864
    }
}
