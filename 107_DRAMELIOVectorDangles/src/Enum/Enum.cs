/*
 * Defines two option sets for dangle-point checks: how a point must sit on a polyline to match it,
 * and which dangles to filter out. Both use distinct power-of-two values, with Display names as
 * labels.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.Dangles.Enum
{
    /// <summary>
    /// 线点匹配枚举 用于是否过滤悬挂点作为属性
    /// </summary>
    public enum enumPointOnPolylineType
    {
        /// <summary>
        /// 点必须在线的节点
        /// </summary>
        [Display(Name = "点必须在线的节点")]
        PointOnPolylineVertex = 1,
        /// <summary>
        /// 点必须在线的端点
        /// </summary>
        [Display(Name = "点必须在线的端点")]
        PointOnPolylineEndpoint = 2,
        /// <summary>
        /// 点可在线上任意点
        /// </summary>
        [Display(Name = "点可在线上任意点")]
        PointOnPolylineAnywhere = 4
    }


    /// <summary>
    /// Chooses which dangle points are filtered out of the results.
    /// </summary>
    public enum enumErrorFilterType
    {
        /// <summary>
        /// Filters dangles on the boundary, treating them as acceptable.
        /// </summary>
        [Display(Name = "过滤边界悬挂点(边界处为合理悬挂)")]
        FilterEdge = 0x1,
        /// <summary>
        /// Filters interior dangles, so dangles on the boundary count as errors.
        /// </summary>
        [Display(Name = "过滤内部悬挂点(边界处为不合理悬挂)")]
        FilterInner = 0x2
    }


}
