using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.AreaAreaRelation
{
    /// <summary>
    /// Each rule is a separate power of two, so several rules can be OR-ed into one value and
    /// tested with HasFlag or a bitwise AND. A new rule must take the next unused bit, 32768. Any
    /// other value would overlap existing bits and be read as several rules. No member is zero, so
    /// an empty combination means no rule is chosen. Display Name holds the label shown for each
    /// rule.
    /// </summary>
    [Flags]
    public enum enumAreaAreaRelation
    {
        /// <summary>
        /// 相交(含边界)
        /// </summary>
        [Display(Name = "相交(含边界)")]
        Intersect = 1,
        /// <summary>
        /// 相交(不含边界)
        /// </summary>
        [Display(Name = "相交(不含边界)")]
        IntersectNoBoundary = 2,
        /// <summary>
        /// 包含
        /// </summary>
        [Display(Name = "包含")]
        Contains = 4,
        /// <summary>
        /// 被包含
        /// </summary>
        [Display(Name = "被包含")]
        BeContains = 8,
        /// <summary>
        /// 不包含
        /// </summary>
        [Display(Name = "不包含")]
        NoContain = 16,
        /// <summary>
        /// 不被包含
        /// </summary>
        [Display(Name = "不被包含")]
        NoBeContain = 32,
        /// <summary>
        /// 被整体包含(相离视为错误)
        /// </summary>
        [Display(Name = "被整体包含(相离为错)")]
        BeWholeContainsDisjointIsError = 64,
        /// <summary>
        /// 被整体包含(相离视为正确)
        /// </summary>
        [Display(Name = "被整体包含(相离正确)")]
        BeWholeContainsDisjointIsRight = 128,
        /// <summary>
        /// 相离
        /// </summary>
        [Display(Name = "相离")]
        Disjoint = 256,
        /// <summary>
        /// 相接(相离视为错误)
        /// </summary>
        [Display(Name = "相接(相离为错)")]
        TouchesDisjointIsError = 512,
        /// <summary>
        /// 相接(相离视为正确)
        /// </summary>
        [Display(Name = "相接(相离正确)")]
        TouchesDisjointIsRight = 1024,
        /// <summary>
        /// 相等
        /// </summary>
        [Display(Name = "相等")]
        Equal = 2048,
        /// <summary>
        /// 不相交(含边界)
        /// </summary>
        [Display(Name = "不相交(含边界)")]
        NoIntersect = 4096,
        /// <summary>
        /// 不相交(不含边界)
        /// </summary>
        [Display(Name = "不相交(不含边界)")]
        NoIntersectNoBoundary = 8192,
        /// <summary>
        /// 不与边界交叉
        /// </summary>
        [Display(Name = "不与边界交叉")]
        NoBoundaryCross = 16384
    }
}
