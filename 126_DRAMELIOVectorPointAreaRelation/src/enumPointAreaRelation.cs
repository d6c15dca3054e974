using ESRI.ArcGIS.Geometry;
using System;
using System.ComponentModel.DataAnnotations;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Check.FeatureRelation;

namespace DRAMELIO.Vector.PointAreaRelation
{
    /// <summary>
    /// 枚举类型：点与面关系类型
    /// <remarks>
    /// 类型包括：相交(不含边界)、相交(含边界)、相接、相离、不相交(相接、相离含边界)
    /// </remarks>
    /// </summary>
    [Flags]
    public enum enumPointAreaRelation
    {
        /// <summary>
        /// 相交(不含边界)
        /// </summary>
        [Display(Name = "相交(不含边界)")]
        IntersectInner = 1,
        /// <summary>
        /// 相交(含边界)
        /// </summary>
        [Display(Name = "相交(含边界)")]
        IntersectBoundary = 2,
        /// <summary>
        /// 相接
        /// </summary>
        [Display(Name = "相接")]
        Touches = 4,
        /// <summary>
        /// 相离
        /// </summary>
        [Display(Name = "相离")]
        Disjoint = 8,
        /// <summary>
        /// 不相交(相接或相离)
        /// </summary>
        [Display(Name = "不相交(相接或相离)")]
        NotCompleteContains = 16,
    }

}
