using System.ComponentModel.DataAnnotations;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Check.BoundaryApplyCheckOperator
{
    /// <summary>
    /// 裁切边界来源
    /// </summary>
    public enum enumBoundarySourceType
    {
        /// <summary>
        /// 来自检查数据
        /// </summary>
        [Display(Name = "来自检查数据")]
        BoundaryFromCheckData = 1,

        /// <summary>
        /// 来自外部要素
        /// </summary>
        [Display(Name = "来自外部要素")]
        BoundaryFromOutterFeature = 2,

        /// <summary>
        /// 来自外部文件
        /// </summary>
        [Display(Name = "来自外部文件")]
        BoundaryFromOutterFile = 4,

    }

}
