using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.LineLineRelationGP.Enum
{
    /// <summary>
    /// 线线关系枚举
    /// </summary>
    [Flags]
    public enum EnumLineLineRelation
    {
        /// <summary>
        /// 相交(含端点)
        /// </summary>
        [Display(Name = "相交(含边界)")]
        Intersect = 1,
        /// <summary>
        /// 相交(不含端点)
        /// </summary>
        [Display(Name = "相交(不含边界)")]
        IntersectNoBoundary = 2,

        /// <summary>
        /// 相交于检查线要素的节点
        /// </summary>
        [Display(Name = "相交(相交于检查要素节点，相离为正确)")]
        IntersectVertexNode = 4,

        /// <summary>
        /// 包含
        /// </summary>
        [Display(Name = "包含")]
        Contains = 8,
        /// <summary>
        /// 被包含(从属)
        /// </summary>
        [Display(Name = "被包含")]
        BeContains = 16,
        /// <summary>
        /// 不包含
        /// </summary>
        [Display(Name = "不包含")]
        NoContains = 32,
        /// <summary>
        /// 不被包含
        /// </summary>
        [Display(Name = "不被包含")]
        NoBeContains = 64,
        /// <summary>
        /// 分离
        /// </summary>
        [Display(Name = "相离")]
        Disjoint = 128,


        /// <summary>
        /// 相接(相离为错误)
        /// </summary>
        [Display(Name = "相接(相离错误)")]
        TouchesDisjointIsError = 256,
        /// <summary>
        /// 相接(相离为正确)
        /// </summary>
        [Display(Name = "相接(相离正确)")]
        TouchesDisjointIsRight = 512,


        /// <summary>
        /// 相等
        /// </summary>
        [Display(Name = "相等")]
        Equal = 1024,
        /// <summary>
        /// 被整体包含(相离为错误)
        /// </summary>
        [Display(Name = "被整体包含(相离错误)")]
        BeWholeContainsDisjointIsError = 2048,
        /// <summary>
        /// 被整体包含(相离为正确)
        /// </summary>
        [Display(Name = "被整体包含(相离正确)")]
        BeWholeContainsDisjointIsRight = 4096,
        /// <summary>
        /// 不能重叠
        /// </summary>
        [Display(Name = "不能重叠")]
        NotOverlap = 8192,
    }
}
