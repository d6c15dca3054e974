/*
 * Lists line-to-area spatial relations as a flags enum where each member owns one distinct bit,
 * from 0x1 through 0x2_0000, so relations combine with bitwise OR, and each carries a Chinese
 * display label through the Display attribute.
 */
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows.Forms;

#region 线与面关系参数类

namespace DRAMELIO.Vector.LineAreaRelation
{
    /// <summary>
    /// 线与面关系
    /// </summary>
    [Flags]
    public enum enumLineAreaRelation
    {
        /// <summary>
        /// No member equals 0, so a default value matches no named relation.
        /// </summary>
        [Display(Name = "相交(含边界)")]
        Intersect = 0x1,
        [Display(Name = "相交(不含边界)")]
        IntersectNoBoundary = 0x2,
        [Display(Name = "包含")]
        Contains = 0x4,
        [Display(Name = "被包含")]
        BeContain = 0x8,
        [Display(Name = "不包含")]
        NoContain = 0x10,
        [Display(Name = "不被包含")]
        NoBeContain = 0x20,
        [Display(Name = "相离")]
        Disjoint = 0x40,
        /// <summary>
        /// Touches, whole-containment and crossing come in pairs that differ only in whether a
        /// disjoint line counts as an error or as correct, e.g. 0x80 versus 0x100.
        /// </summary>
        [Display(Name = "相接(相离错误)")]
        TouchesDisjointIsError = 0x80,
        [Display(Name = "相接(相离正确)")]
        TouchesDisjointIsRight = 0x100,
        [Display(Name = "被面边界整体包含(相离错误)")]
        BeWholeContainByAreaBoundaryDisjointIsError = 0x200,
        [Display(Name = "被面边界整体包含(相离正确)")]
        BeWholeContainByAreaBoundaryDisjointIsRight = 0x400,
        [Display(Name = "被整体包含(相离错误)")]
        BeWholeContainDisjointIsError = 0x800,
        [Display(Name = "被整体包含(相离正确)")]
        BeWholeContainDisjointIsRight = 0x1000,
        [Display(Name = "线跨越面(相离错误)")]
        CrossDisjointIsError = 0x2000,
        [Display(Name = "线跨越面(相离正确)")]
        CrossDisjointIsRight = 0x4000,
        [Display(Name = "不相交(含边界)")]
        NoIntersect = 0x8000,
        /// <summary>
        /// 0x1_0000 uses a digit separator and equals 65536, which is bit 16.
        /// </summary>
        [Display(Name = "不相交(不含边界)")]
        NoIntersectNoBoundary = 0x1_0000,
        [Display(Name = "不与边界交叉")]
        NoBoundaryCross = 0x2_0000,
    }
}
#endregion
