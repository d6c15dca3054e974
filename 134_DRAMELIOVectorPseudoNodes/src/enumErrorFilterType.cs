using System.ComponentModel.DataAnnotations;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.BoundaryApplyCheckOperator;
using DRAMELIO.Check.PointMatch;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Vector.PseudoNodes
{
    /// <summary>
    /// 伪节点过滤枚举
    /// </summary>
    public enum enumErrorFilterType
    {
        /// <summary>
        /// 过滤边界悬挂点
        /// </summary>
        [Display(Name = "过滤边界悬挂点(边界处为合理悬挂)")]
        FilterEdge = 1,
        /// <summary>
        /// 过滤内部悬挂点
        /// </summary>
        [Display(Name = "过滤内部悬挂点(边界处为不合理悬挂)")]
        FilterInner = 2,
    }

}
