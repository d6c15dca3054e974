/*
 * Reads one raster data source when constructed and keeps its name, size in megabytes, extent,
 * corner coordinates, cell size, row and column counts, band count, central meridian and zone
 * number. Each Check method then compares one value read from a metadata table, passed in as a
 * string, against the stored value and returns true only on an exact match. The constructor
 * measures the size through GetDirSize and, for raster formats, opens the dataset through
 * OpenRaster, which for Grid data first locates the folder holding hdr.adf through
 * FindGridDataPath. Text fields are compared as strings, so the table must use the same formatting
 * the constructor produced, while numeric fields are parsed and compared for equality.
 */
using System;
using System.Data.OleDb;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesRaster;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ADF;
using System.IO;

namespace DRAMELIO.Table.Metadata
{
    public class CheckFunction
    {
        /// <summary>
        /// 数据名称
        /// </summary>
        private string _dataName;
        /// <summary>
        /// 数据路径
        /// </summary>
        private string _dataPath;
        /// <summary>
        /// 数据大小
        /// </summary>
        private double _dataSize;
        /// <summary>
        /// 经度范围
        /// </summary>
        private string _xRegion;
        /// <summary>
        /// 纬度范围
        /// </summary>
        private string _yRegion;
        /// <summary>
        /// 东南角
        /// </summary>
        private double _seX;
        /// <summary>
        /// 东南角
        /// </summary>
        private double _seY;
        /// <summary>
        /// 东北角
        /// </summary>
        private double _neX;
        /// <summary>
        /// 东北角
        /// </summary>
        private double _neY;
        /// <summary>
        /// 西北角
        /// </summary>
        private double _nwX;
        /// <summary>
        /// 西北角
        /// </summary>
        private double _nwY;
        /// <summary>
        /// 西南角
        /// </summary>
        private double _swX;
        /// <summary>
        /// 西南角
        /// </summary>
        private double _swY;
        /// <summary>
        /// 栅格大小
        /// </summary>
        private string _cellSize;
        /// <summary>
        /// 栅格列数
        /// </summary>
        private int _col;
        /// <summary>
        /// 栅格行数
        /// </summary>
        private int _row;
        /// <summary>
        /// 起始点X
        /// </summary>
        private double _startX;
        /// <summary>
        /// 起始点Y
        /// </summary>
        private double _startY;
        /// <summary>
        /// 中央经线
        /// </summary>
        private double _centralMeridian;
        /// <summary>
        /// 分带号
        /// </summary>
        private int _zone;
        /// <summary>
        /// 波段数
        /// </summary>
        private int _bandCount;
        /// <summary>
        /// 空间分辨率
        /// </summary>
        private string _resolution;

        /// <summary>
        /// 数据名称
        /// </summary>
        public string DataName
        {
            get { return _dataName; }
            set { _dataName = value; }
        }

        /// <summary>
        /// 数据路径
        /// </summary>
        public string DataPath
        {
            get { return _dataPath; }
            set { _dataPath = value; }
        }

        /// <summary>
        /// 数据大小
        /// </summary>
        public double DataSize
        {
            get { return _dataSize; }
            set { _dataSize = value; }
        }
        /// <summary>
        /// 经度范围
        /// </summary>
        public string XRegion { get { return _xRegion; } set { _xRegion = value; } }
        /// <summary>
        /// 纬度范围
        /// </summary>
        public string YRegion { get { return _yRegion; } set { _yRegion = value; } }
        /// <summary>
        ///  东南角
        /// </summary>
        public double SeX { get { return _seX; } set { _seX = value; } }
        /// <summary>
        /// 东南角
        /// </summary>
        public double SeY { get { return _seY; } set { _seY = value; } }
        /// <summary>
        /// 东北角
        /// </summary>
        public double NeX { get { return _neX; } set { _neX = value; } }
        /// <summary>
        /// 东北角
        /// </summary>
        public double NeY { get { return _neY; } set { _neY = value; } }
        /// <summary>
        /// 西北角X
        /// </summary>
        public double NwX { get { return _nwX; } set { _nwX = value; } }
        /// <summary>
        /// 西北角
        /// </summary>
        public double NwY { get { return _nwY; } set { _nwY = value; } }
        /// <summary>
        /// 西南角
        /// </summary>
        public double SwX { get { return _swX; } set { _swX = value; } }
        /// <summary>
        /// 西南角
        /// </summary>
        public double SwY { get { return _swY; } set { _swY = value; } }
        /// <summary>
        /// 栅格大小
        /// </summary>
        public string CellSize { get { return _cellSize; } set { _cellSize = value; } }
        /// <summary>
        /// 栅格列数
        /// </summary>
        public int Col { get { return _col; } set { _col = value; } }
        /// <summary>
        /// 栅格行数
        /// </summary>
        public int Row { get { return _row; } set { _row = value; } }
        /// <summary>
        /// 起始经度
        /// </summary>
        public double StartX { get { return _startX; } set { _startX = value; } }
        /// <summary>
        /// 起始纬度
        /// </summary>
        public double StartY { get { return _startY; } set { _startY = value; } }
        /// <summary>
        /// 中央经线
        /// </summary>
        public double CentralMeridian { get { return _centralMeridian; } set { _centralMeridian = value; } }
        /// <summary>
        /// 分带号
        /// </summary>
        public int Zone { get { return _zone; } set { _zone = value; } }
        /// <summary>
        /// 波段数
        /// </summary>
        public int BandCount { get { return _bandCount; } set { _bandCount = value; } }
        /// <summary>
        /// 空间分辨率
        /// </summary>
        public string Resolution { get { return _resolution; } set { _resolution = value; } }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dataPath">数据路径</param>
        public CheckFunction(string dataPath, enumDataSourceFormat format)
        {
            _dataPath = dataPath;
            // The name drops both directory and extension, so "b.tif" gives "b", and CheckTCode
            // compares against this.
            _dataName = Path.GetFileNameWithoutExtension(dataPath);
            // Size comes in bytes: a Grid folder is summed recursively, and any other format is
            // treated as a single file.
            long iDataSize = GetDirSize(_dataPath, format);

            // Converts bytes to megabytes and rounds to two decimals, e.g. 1,500,000 bytes gives
            // 1.430511... and is stored as 1.43.
            double dSize = iDataSize / 1024.0 / 1024.0;
            _dataSize = Math.Round(dSize, 2);

            // HasFlag is true only when every bit set in format is also set in RasterAPI;
            // otherwise every raster field keeps its default of 0 or null, and the matching Check
            // methods compare against those defaults.
            if (enumDataSourceFormat.RasterAPI.HasFlag(format))
            {
                try
                {
                    IRasterDataset iRasterDataset = OpenRaster(_dataPath, format);
                    IRasterBandCollection iRasterBandIni = iRasterDataset as IRasterBandCollection;

                    // The band count is the number of bands in the dataset's band collection.
                    _bandCount = iRasterBandIni.Count;

                    ISpatialReference iSpatialRef = (iRasterDataset as IGeoDataset).SpatialReference;
                    // The cast gives null for a coordinate system that is not projected, in which
                    // case central meridian and zone stay 0.
                    IProjectedCoordinateSystem iProj = iSpatialRef as IProjectedCoordinateSystem;
                    if (iProj != null)
                    {
                        _centralMeridian = iProj.get_CentralMeridian(true);
                        IProjection iProjection = iProj.Projection;
                        double falseEasting = iProj.FalseEasting;
                        // The false easting chooses the zone formula: at 500000 or more the zone
                        // is floor(cm / 3), so a central meridian of 117 gives 39; below that it
                        // is floor((cm + 3) / 6), so 117 gives 20.
                        if (falseEasting >= 500000)
                        {
                            int strip = (int)Math.Floor(_centralMeridian / 3.0);
                            _zone = strip;
                        }
                        else
                        {
                            int strip = (int)Math.Floor((_centralMeridian + 3.0) / 6.0);
                            _zone = strip;
                        }
                    }

                    #region 获取四角坐标值
                    // All corner and range values come from this envelope, in the dataset's own
                    // units, which are metres rather than degrees when the system is projected.
                    IEnvelope enve = (iRasterDataset as IGeoDataset).Extent;
                    double minLon = enve.XMin;
                    double minLat = enve.YMin;
                    double maxLon = enve.XMax;
                    double maxLat = enve.YMax;
                    // Ranges are stored as "min-max" with default number formatting, so a negative
                    // minimum gives text such as "-10--5", and the table must match it character
                    // for character.
                    _xRegion = string.Format("{0}-{1}", minLon, maxLon);
                    _yRegion = string.Format("{0}-{1}", minLat, maxLat);

                    // Each corner pairs one envelope edge per axis: for example, south-east takes
                    // the largest X and the smallest Y.
                    _seX = maxLon; _seY = minLat;
                    _neX = maxLon; _neY = maxLat;
                    _nwX = minLon; _nwY = maxLat;
                    _swX = minLon; _swY = minLat;
                    #endregion

                    #region 获取行列栅格
                    // The default raster supplies the pixel width and height that are stored as
                    // column and row counts.
                    IRaster tRaster = iRasterDataset.CreateDefaultRaster();
                    IRasterProps rasterProps = tRaster as IRasterProps;
                    Int32 rasterInt = rasterProps.Width;
                    Int32 rasterHeight = rasterProps.Height;

                    _col = rasterInt;
                    _row = rasterHeight;

                    double dX = rasterProps.MeanCellSize().X;
                    double dY = rasterProps.MeanCellSize().Y;
                    // Cell size keeps both axes as "x,y", whereas resolution uses only the X cell
                    // size with an "m" suffix, e.g. 30 gives "30m".
                    _cellSize = string.Format("{0},{1}", dX, dY);
                    _resolution = string.Format("{0}m", dX);

                    // The start point is the upper-left corner, the same values as the north-west
                    // corner.
                    _startX = minLon;
                    _startY = maxLat;
                    #endregion
                }
                catch (Exception err)
                {
                    // Any failure while reading raster properties leaves the constructor by
                    // exception, so the caller never receives a partly filled object.
                    throw err;
                }
            }
        }
        /// <summary>
        /// 检查文件名与表格中的数据名是否一致
        /// </summary>
        /// <param name="tCode">数据名</param>
        /// <returns>true 表示检查通过；false 表示检查未通过</returns>
        public bool CheckTCode(string tCode)
        {
            // The comparison is exact and case-sensitive against the name without extension.
            return tCode == _dataName;
        }

        /// <summary>
        /// 检查数据大小
        /// </summary>
        /// <param name="size">数据大小</param>
        /// <returns>true 表示检查通过；false 表示检查未通过</returns>
        public bool CheckDataSize(string size)
        {
            // The rounded size is turned back into text, so 1.43 matches "1.43" but not "1.430" or
            // "1.4300".
            return _dataSize.ToString() == size;
        }

        /// <summary>
        /// 检查数据经度范围
        /// </summary>
        /// <param name="xRegion">数据经度范围</param>
        /// <returns>true 表示检查通过；false 表示检查未通过</returns>
        public bool CheckDataXRegion(string xRegion)
        {
            // Passes only when the text matches the "min-max" string built in the constructor
            // exactly.
            return xRegion == _xRegion;
        }

        /// <summary>
        /// 检查数据纬度范围
        /// </summary>
        /// <param name="yRegion">数据纬度范围</param>
        /// <returns>true 表示检查通过；false 表示检查未通过</returns>
        public bool CheckDataYRegion(string yRegion)
        {
            return yRegion == _yRegion;
        }
        /// <summary>
        /// 检查西北角X
        /// </summary>
        public bool CheckNWX(string value)
        {

            return Convert.ToDouble(value) == _nwX;
        }
        /// <summary>
        /// 检查西北角Y
        /// </summary>
        public bool CheckNWY(string value)
        {

            return Convert.ToDouble(value) == _nwY;
        }
        /// <summary>
        /// 检查东北角X
        /// </summary>
        public bool CheckNEX(string value)
        {
            return Convert.ToDouble(value) == _neX;
        }
        /// <summary>
        /// 检查东北角Y
        /// </summary>
        public bool CheckNEY(string value)
        {
            return Convert.ToDouble(value) == _neY;
        }
        /// <summary>
        /// 检查西南角X
        /// </summary>
        public bool CheckSWX(string value)
        {
            return Convert.ToDouble(value) == _swX;
        }
        /// <summary>
        /// 检查西南角Y
        /// </summary>
        public bool CheckSWY(string value)
        {
            return Convert.ToDouble(value) == _swY;
        }
        /// <summary>
        /// 检查东南角X
        /// </summary>
        public bool CheckSEX(string value)
        {
            return Convert.ToDouble(value) == _seX;
        }
        /// <summary>
        /// 检查东南角Y
        /// </summary>
        public bool CheckSEY(string value)
        {
            return Convert.ToDouble(value) == _seY;
        }
        /// <summary>
        /// 栅格大小
        /// </summary>
        public bool CheckGridCellSize(string value)
        {
            // Must match the "x,y" text built from the mean cell size exactly.
            return value == _cellSize;
        }
        /// <summary>
        /// 栅格列数
        /// </summary>
        public bool CheckGridColumn(string value)
        {
            // Convert.ToInt32 rejects text with a decimal part such as "12.0" by throwing, rather
            // than returning false.
            return Convert.ToInt32(value) == _col;
        }
        /// <summary>
        /// 栅格行数
        /// </summary>
        public bool CheckGridRow(string value)
        {

            // Same parsing rules as the column check, compared with the raster height.
            return Convert.ToInt32(value) == _row;
        }
        /// <summary>
        /// 中央子午线
        /// </summary>
        public bool CheckDataCenterMeridian(string value)
        {
            // Stays 0 when the data has no projected coordinate system, so only "0" passes in that
            // case.
            return Convert.ToDouble(value) == _centralMeridian;
        }
        /// <summary>
        /// 分带号
        /// </summary>
        public bool CheckSRNum(string value)
        {
            // Compared with the zone number derived from the central meridian and false easting in
            // the constructor.
            return Convert.ToInt32(value) == _zone;
        }
        /// <summary>
        /// 空间分辨率
        /// </summary>
        public bool CheckResolution(string value)
        {
            // Must match text such as "30m" exactly, including the unit suffix.
            return value == _resolution;
        }
        /// <summary>
        /// 波段数
        /// </summary>
        public bool CheckBandCount(string value)
        {
            // Parsed as an integer and compared with the number of bands in the dataset.
            return Convert.ToInt32(value) == _bandCount;
        }

        /// <summary>
        /// Returns a size in bytes. For Grid data it adds up the files in the folder and recurses
        /// into subfolders; for any other format it takes the length of the single file at path. An
        /// exception returns whatever had been counted so far, so a missing file yields 0, and a
        /// failure inside a subfolder only drops that subfolder's share.
        /// </summary>
        private long GetDirSize(string path, enumDataSourceFormat format)
        {
            long size = 0;
            try
            {
                if (format == enumDataSourceFormat.Grid)
                {
                    DirectoryInfo di = new DirectoryInfo(path);
                    foreach (FileInfo fi in di.GetFiles())
                    {
                        size += fi.Length;
                    }
                    foreach (DirectoryInfo dir in di.GetDirectories())
                    {
                        size += GetDirSize(dir.FullName, format);
                    }
                    return size;
                }
                else
                {
                    FileInfo fi = new FileInfo(path);
                    size += fi.Length;
                    return size;
                }
            }
            catch (Exception)
            {
                return size;
            }
        }
        /// <summary>
        /// Opens a raster dataset through a workspace factory chosen by format, opening the
        /// workspace at the resolved path and the dataset by the last segment of that path. Every
        /// failure is rethrown as a new exception whose message carries the original message and
        /// stack trace.
        /// </summary>
        public static IRasterDataset OpenRaster(string rasterfullName, enumDataSourceFormat dataSourceFormat)
        {
            IRasterDataset retrasterDataset = null;
            try
            {
                if (enumDataSourceFormat.Grid == dataSourceFormat)
                {
                    // A Grid path may point above the actual grid folder, so it is replaced by the
                    // folder that contains hdr.adf.
                    rasterfullName = FindGridDataPath(rasterfullName);
                    if (rasterfullName == null)
                    {
                        throw new Exception("打开栅格数据失败:打开GRID格式栅格数据,查找hdr.adf文件失败,无法获得其上级文件夹路径");
                    }
                }

                // COM objects handed to the releaser are freed when this block ends.
                using (var comReleaser = new ComReleaser())
                {
                    IWorkspaceFactory newWSFactory = WorkspaceFactoryUtil.CreateFromFormat(dataSourceFormat);
                    IWorkspace ipWorkspace = newWSFactory.OpenWorkspace(rasterfullName);
                    retrasterDataset = (ipWorkspace as IRasterWorkspace).OpenRasterDataset(Path.GetFileName(rasterfullName));
                }
                // Forces a collection so COM wrappers left behind by opening the workspace are
                // finalised promptly.
                GC.Collect();

            }
            catch (Exception err)
            {
                throw new Exception("打开栅格数据失败:" + err.Message + ",异常位置:" + err.StackTrace);
            }
            return retrasterDataset;
        }

        private static string FindGridDataPath(string fullPath)
        {
            // Searches all subfolders, so a path that does not exist throws here, and OpenRaster
            // catches and wraps that exception.
            string[] files = Directory.GetFiles(fullPath, "*.adf", System.IO.SearchOption.AllDirectories);
            string retfileDir = null;
            string hdrfileName = "hdr.adf";
            foreach (var item in files)
            {
                // Both names are upper-cased, so "HDR.ADF" also matches. The first match in
                // enumeration order wins, and the result is null when there is none.
                string fileName = Path.GetFileName(item).ToUpper();
                if (fileName.Equals(hdrfileName.ToUpper()))
                {
                    retfileDir = Path.GetDirectoryName(item);
                    break;
                }
            }
            return retfileDir;
        }
    }
}
