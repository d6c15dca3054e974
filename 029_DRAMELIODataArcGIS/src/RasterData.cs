using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// 栅格数据对象,包装打开的栅格数据集
    /// </summary>
    public class RasterData
    {
        /// <summary>
        /// 使用打开的栅格数据集创建栅格数据对象
        /// </summary>
        /// <param name="rasterDataset">栅格数据集</param>
        public RasterData(IRasterDataset rasterDataset)
        {
            RasterDataset = rasterDataset;
        }

        /// <summary>
        /// 栅格数据集
        /// </summary>
        public IRasterDataset RasterDataset { get; private set; }
    }
}
