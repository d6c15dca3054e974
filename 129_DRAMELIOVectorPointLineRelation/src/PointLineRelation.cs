/*
 * Defines the options for checking how point features relate to line features: how endpoints
 * correspond to points, which line nodes to use, and whether the features overlap or are disjoint.
 */
using System.ComponentModel.DataAnnotations;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check.FeatureRelation;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Vector.PointLineRelation
{
    /// <summary>
    /// 端点和点状地物是否一一对应
    /// </summary>
    public enum enumPointLineCorrespondenceType
    {
        /// <summary>
        /// The Display attribute gives each member a label held as DataAnnotations metadata, apart
        /// from its code name.
        /// </summary>
        [Display(Name = "一一对应")]
        FullyCorrespondence = 1,
        [Display(Name = "被包含对应")]
        BeIncludedCorrespondence = 2,
        [Display(Name = "包含对应")]
        ContainCorrespondence = 4
    }

    /// <summary>
    /// 线状要素节点类型
    /// </summary>
    public enum enumLineNodeType
    {
        /// <summary>
        /// Values 1, 2 and 4 are each a single distinct bit, like those of the correspondence enum.
        /// </summary>
        [Display(Name = "全部节点")]
        AllNodes = 1,
        [Display(Name = "内部节点")]
        VertexNodes = 2,
        [Display(Name = "端点")]
        EndNodes = 4
    }

    /// <summary>
    /// 线状和点状要素是否重叠
    /// </summary>
    public enum enumPointLineRelation
    {
        [Display(Name = "重叠")]
        Overlap = 1,
        [Display(Name = "相离")]
        Disjoint = 2
    }
}
