/*
 * Defines kinds of relation between two lines as bit flags, each with a display label, so that
 * several relations can be held in one value.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.LineLineRelation
{
    /// <summary>
    /// Each member is a distinct single bit, so Intersect | Disjoint gives 0x0041. No member is
    /// zero, so default(enumLineLineRelation) matches no name.
    /// </summary>
    [Flags]
    public enum enumLineLineRelation
    {
        [Display(Name = "相交(含边界)")]
        Intersect = 0x0001,
        [Display(Name = "相交(不含边界)")]
        IntersectNoBoundary = 0x0002,
        [Display(Name = "包含")]
        Contains = 0x0004,
        [Display(Name = "被包含")]
        BeContains = 0x0008,
        [Display(Name = "不包含")]
        NoContains = 0x0010,
        [Display(Name = "不被包含")]
        NoBeContains = 0x0020,
        [Display(Name = "相离")]
        Disjoint = 0x0040,
        [Display(Name = "相接(相离错误)")]
        TouchesDisjointIsError = 0x0080,
        [Display(Name = "相接(相离正确)")]
        TouchesDisjointIsRight = 0x0100,
        [Display(Name = "相等")]
        Equal = 0x0200,
        [Display(Name = "被整体包含(相离错误)")]
        BeWholeContainsDisjointIsError = 0x0400,
        [Display(Name = "被整体包含(相离正确)")]
        BeWholeContainsDisjointIsRight = 0x0800,
        [Display(Name = "相交(相交于检查要素节点)")]
        IntersectVertexNode = 0x1000,
        
    }
}
