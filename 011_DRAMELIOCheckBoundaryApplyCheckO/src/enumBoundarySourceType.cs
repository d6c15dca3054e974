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

        // 来自检查数据的其他写法
        [Display(Name = "来自检查数据")]
        BoundaryFromCheckDataset = BoundaryFromCheckData,
        [Display(Name = "来自检查数据")]
        BoundaryFromDataFeatureClass = BoundaryFromCheckData,
        [Display(Name = "来自检查数据")]
        InnerDatasetBoundary = BoundaryFromCheckData,
        [Display(Name = "来自检查数据")]
        enumCustomBoundary = BoundaryFromCheckData,

        // 来自外部要素的其他写法
        [Display(Name = "来自外部要素")]
        BoundaryFromOutterData = BoundaryFromOutterFeature,
        [Display(Name = "来自外部要素")]
        BoundaryFromOtherDataFeatureClass = BoundaryFromOutterFeature,
        [Display(Name = "来自外部要素")]
        OuterDataBoundary = BoundaryFromOutterFeature,
        [Display(Name = "来自外部要素")]
        enumDatabaseBoundary = BoundaryFromOutterFeature,

        // 来自外部文件的其他写法
        [Display(Name = "来自外部文件")]
        BoundaryFromFile = BoundaryFromOutterFile,
        [Display(Name = "来自外部文件")]
        BoundaryFromOutterDataSetFile = BoundaryFromOutterFile,
        [Display(Name = "来自外部文件")]
        OuterFileBoundary = BoundaryFromOutterFile,
        [Display(Name = "来自外部文件")]
        enumBoundaryFile = BoundaryFromOutterFile,
    }

}
