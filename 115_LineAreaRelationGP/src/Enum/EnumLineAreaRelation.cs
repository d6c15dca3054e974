/*
 * Lists the relations a line can have with an area, each member carrying a Display name that
 * serves as its label. Most values are powers of two, and no two members share a value.
 */
#region 命名空间引用

using System.ComponentModel.DataAnnotations;

#endregion

namespace LineAreaRelationGP.Enum
{
    /// <summary>
    /// Members ending in DisjointIsError and DisjointIsRight come in pairs that differ only in
    /// whether a disjoint line counts as an error.
    /// </summary>
    public enum EnumLineAreaRelation
    {
        [Display(Name = "相交(含边界)")]
        Intersect = 1,

        [Display(Name = "相交(不含边界)")]
        IntersectNoBoundary = 2,

        [Display(Name = "不相交(含边界)")]
        NoIntersectNoBoundary = 4,

        [Display(Name = "包含(不包含边界)")]
        Contains = 8,

        /// <summary>
        /// The value is 17, which is not a power of two.
        /// </summary>
        [Display(Name = "被包含(边界上正确)")]
        BeContain = 17,

        [Display(Name = "不包含(边界上正确)")]
        NoContain = 32,

        [Display(Name = "不被包含(边界上错误)")]
        NoBeContain = 64,

        [Display(Name = "相离")]
        Disjoint = 128,

        [Display(Name = "相接(相离错误)")]
        TouchesDisjointIsError = 256,

        [Display(Name = "相接(相离正确)")]
        TouchesDisjointIsRight = 512,

        [Display(Name = "被面边界整体覆盖(相离错误)")]
        BeWholeContainByAreaBoundaryDisjointIsError = 1024,

        [Display(Name = "被面边界整体覆盖(相离正确)")]
        BeWholeContainByAreaBoundaryDisjointIsRight = 2048,

        [Display(Name = "被整体包含(相离错误,边界上错误)")]
        BeWholeContainDisjointIsError = 4096,

        [Display(Name = "被整体包含(相离正确,边界上错误)")]
        BeWholeContainDisjointIsRight = 8192,

        [Display(Name = "线跨越面(相离错误)")]
        CrossDisjointIsError = 16384,

        [Display(Name = "线跨越面(相离正确)")]
        CrossDisjointIsRight = 32768,
    }
}
