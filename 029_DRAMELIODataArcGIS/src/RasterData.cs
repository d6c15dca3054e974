/*
 * Wraps an ArcGIS raster dataset to expose its extent, cell size, width and spatial reference, to
 * change that reference in the dataset, and to read pixel blocks of one band into row-major
 * arrays. Every member goes back to the dataset on each call. The cell-size, width, pixel-mapping
 * and reading members each create a fresh default raster, so nothing is cached between calls.
 * CalculateBlockSize and MapToPixel turn a map rectangle into a pixel count and a start position,
 * which ReadBlockPixels can then read.
 */
using System;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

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

        #region 范围与分辨率

        /// <summary>
        /// 栅格范围(数据集坐标系下)
        /// </summary>
        private IEnvelope Extent { get { return (RasterDataset as IGeoDataset).Extent; } }

        /// <summary>
        /// 范围最小X
        /// </summary>
        public double MinExtX { get { return Extent.XMin; } }

        /// <summary>
        /// 范围最大X
        /// </summary>
        public double MaxExtX { get { return Extent.XMax; } }

        /// <summary>
        /// 范围最小Y
        /// </summary>
        public double MinExtY { get { return Extent.YMin; } }

        /// <summary>
        /// 范围最大Y
        /// </summary>
        public double MaxExtY { get { return Extent.YMax; } }

        /// <summary>
        /// 范围西边界的最小经度(投影坐标系下换算到其地理坐标系,未投影时即为MinExtX),用于判断不同投影带影像的东西位置
        /// </summary>
        public double MinExtGeoX
        {
            get
            {
                IEnvelope extent = Extent;
                // Only projected references are converted; a geographic or other reference returns
                // the raw XMin.
                IProjectedCoordinateSystem pcs = SpatialReference as IProjectedCoordinateSystem;
                if (pcs == null) return extent.XMin;
                double minGeoX = double.MaxValue;
                // Both ends of the western edge are projected because a straight projected edge
                // need not follow a meridian, so its lower and upper corners can have different
                // longitudes; the smaller one is kept.
                foreach (double y in new[] { extent.YMin, extent.YMax })
                {
                    IPoint point = new PointClass();
                    point.PutCoords(extent.XMin, y);
                    point.SpatialReference = pcs;
                    // Project changes the point in place into the projected system's own
                    // geographic system, so point.X becomes a longitude.
                    point.Project(pcs.GeographicCoordinateSystem);
                    minGeoX = Math.Min(minGeoX, point.X);
                }
                return minGeoX;
            }
        }

        /// <summary>
        /// X方向像元大小
        /// </summary>
        public double CellSizeX { get { return (RasterDataset.CreateDefaultRaster() as IRasterProps).MeanCellSize().X; } }

        /// <summary>
        /// Y方向像元大小
        /// </summary>
        public double CellSizeY { get { return (RasterDataset.CreateDefaultRaster() as IRasterProps).MeanCellSize().Y; } }

        /// <summary>
        /// 影像列数(宽度,像素)
        /// </summary>
        public int ImgSizeX { get { return (RasterDataset.CreateDefaultRaster() as IRasterProps).Width; } }

        #endregion

        #region 空间参考

        /// <summary>
        /// 栅格数据集的空间参考
        /// </summary>
        public ISpatialReference SpatialReference { get { return (RasterDataset as IGeoDataset).SpatialReference; } }

        /// <summary>
        /// 修改栅格数据集的空间参考(写入数据集)
        /// </summary>
        /// <param name="spatialReference">新的空间参考</param>
        public void SetSpatial(ISpatialReference spatialReference)
        {
            IGeoDatasetSchemaEdit schemaEdit = RasterDataset as IGeoDatasetSchemaEdit;
            // Throws unless the dataset supports schema edits and reports that its reference can
            // be altered; the change is written to the dataset itself, not only to this wrapper.
            if (schemaEdit == null || !schemaEdit.CanAlterSpatialReference)
                throw new Exception("栅格数据集" + RasterDataset.CompleteName + "不能修改空间参考");
            schemaEdit.AlterSpatialReference(spatialReference);
        }

        #endregion

        #region 像素读取

        /// <summary>
        /// 计算范围所占的像素块大小(按像元大小四舍五入)
        /// </summary>
        /// <param name="minX">范围最小X</param>
        /// <param name="maxX">范围最大X</param>
        /// <param name="minY">范围最小Y</param>
        /// <param name="maxY">范围最大Y</param>
        /// <param name="blockSizeX">块的列数</param>
        /// <param name="blockSizeY">块的行数</param>
        public void CalculateBlockSize(double minX, double maxX, double minY, double maxY, out int blockSizeX, out int blockSizeY)
        {
            // Adding 0.5 before truncation rounds to the nearest cell count: a span of 100.4 with
            // 2-unit cells gives 50.2 + 0.5 = 50.7, so 50 columns, while a span of 101 gives 51.
            blockSizeX = (int)((maxX - minX) / CellSizeX + 0.5);
            // Rows follow the same rounding rule, using the Y cell size.
            blockSizeY = (int)((maxY - minY) / CellSizeY + 0.5);
        }

        /// <summary>
        /// 地图坐标转换为像素行列号(左上角为0行0列)
        /// </summary>
        /// <param name="x">地图X</param>
        /// <param name="y">地图Y</param>
        /// <param name="col">列号</param>
        /// <param name="row">行号</param>
        public void MapToPixel(double x, double y, out int col, out int row)
        {
            IRaster2 raster = RasterDataset.CreateDefaultRaster() as IRaster2;
            raster.MapToPixel(x, y, out col, out row);
        }

        /// <summary>
        /// 读取一个波段的像素块,按行存放(第row行第col列为[row * sizeX + col])
        /// </summary>
        /// <param name="col">起始列号</param>
        /// <param name="row">起始行号</param>
        /// <param name="sizeX">块的列数</param>
        /// <param name="sizeY">块的行数</param>
        /// <param name="bandIndex">波段序号,从0开始</param>
        /// <returns>像素值</returns>
        public double[] ReadBlockPixels(int col, int row, int sizeX, int sizeY, int bandIndex)
        {
            IRaster raster = RasterDataset.CreateDefaultRaster();
            IPnt blockSize = new PntClass();
            blockSize.SetCoords(sizeX, sizeY);
            // The block is sized sizeX by sizeY; Read then fills it from the raster starting at
            // column col and row row.
            IPixelBlock pixelBlock = raster.CreatePixelBlock(blockSize);
            IPnt topLeft = new PntClass();
            topLeft.SetCoords(col, row);
            raster.Read(topLeft, pixelBlock);
            // For example, with sizeX 3 the pixel at block column 1, row 2 lands at index 2 * 3 +
            // 1 = 7.
            double[] pixels = new double[sizeX * sizeY];
            for (int y = 0; y < sizeY; y++)
            {
                for (int x = 0; x < sizeX; x++)
                {
                    pixels[y * sizeX + x] = Convert.ToDouble(pixelBlock.GetVal(bandIndex, x, y));
                }
            }
            return pixels;
        }

        #endregion
    }
}
