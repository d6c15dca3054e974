// Stand-in for ArcGIS Engine (not available here): raster workspaces and raster datasets. A raster is a TIFF file
// (strips, 8-64 bit samples) read with BitMiracle.LibTiff.NET, placed by its world file (.tfw) and its coordinate
// system in the .prj beside it; altering the spatial reference rewrites the .prj.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRasterDataset
    {
        string Format { get; }
        string CompleteName { get; }
        IRaster CreateDefaultRaster();
    }

    public interface IRaster
    {
        IPixelBlock CreatePixelBlock(IPnt size);
        void Read(IPnt tlc, IPixelBlock block);
    }
    public interface IRasterValue { }
    public interface IRasterProps { int Width { get; } int Height { get; } ESRI.ArcGIS.Geometry.IPoint MeanCellSize(); }
    public interface IRasterBandCollection { int Count { get; } }
    public interface IAttributeRule { }
    public interface ISurface { double GetElevation(ESRI.ArcGIS.Geometry.IPoint point); }

    /// <summary>A pixel position or a block size (column, row).</summary>
    public interface IPnt { double X { get; set; } double Y { get; set; } void SetCoords(double x, double y); }
    public class PntClass : IPnt
    {
        public double X { get; set; }
        public double Y { get; set; }
        public void SetCoords(double x, double y) { X = x; Y = y; }
    }

    /// <summary>Pixel values of a block: one plane per band, read by (plane, column, row).</summary>
    public interface IPixelBlock { int Width { get; } int Height { get; } object GetVal(int plane, int x, int y); }
    internal class PixelBlockImpl : IPixelBlock
    {
        internal readonly double[][] Planes;
        internal PixelBlockImpl(int planes, int width, int height)
        {
            Width = width; Height = height;
            Planes = Enumerable.Range(0, planes).Select(i => new double[width * height]).ToArray();
        }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public object GetVal(int plane, int x, int y) { return Planes[plane][y * Width + x]; }
    }
}

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface Raster : IRaster, IRasterProps { }
    public interface IRaster2 : IRaster { void MapToPixel(double x, double y, out int column, out int row); }

    /// <summary>A TIFF raster read into memory (one array per band), with its extent and coordinate system.</summary>
    internal class RasterDatasetImpl : IRasterDataset, IGeoDataset, IGeoDatasetSchemaEdit, IRasterBandCollection, IDataset
    {
        internal int Width, Height;
        internal double[][] Bands;
        /// <summary>Upper-left corner of the image and the cell size (world file terms).</summary>
        internal double Left, Top, CellX = 1, CellY = 1;
        private ISpatialReference _sr;

        internal RasterDatasetImpl(string path)
        {
            CompleteName = path;
            using (var tif = Tiff.Open(path, "r"))
            {
                if (tif == null) throw new COMException("raster " + path + " is not a TIFF file this stand-in reads");
                Width = tif.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
                Height = tif.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                int samples = tif.GetFieldDefaulted(TiffTag.SAMPLESPERPIXEL)[0].ToInt();
                int bits = tif.GetFieldDefaulted(TiffTag.BITSPERSAMPLE)[0].ToInt();
                var format = (SampleFormat)tif.GetFieldDefaulted(TiffTag.SAMPLEFORMAT)[0].ToInt();
                bool separate = (PlanarConfig)tif.GetFieldDefaulted(TiffTag.PLANARCONFIG)[0].ToInt() == PlanarConfig.SEPARATE;
                // Tiled TIFFs are refused here, while ArcGIS reads tiled as well as stripped
                // TIFFs.
                if (tif.IsTiled()) throw new NotSupportedException("tiled TIFF (" + path + ") is not read by this stand-in");
                Bands = Enumerable.Range(0, samples).Select(i => new double[Width * Height]).ToArray();
                var line = new byte[tif.ScanlineSize()];
                int size = bits / 8;
                for (int plane = 0; plane < (separate ? samples : 1); plane++)
                    for (int row = 0; row < Height; row++)
                    {
                        tif.ReadScanline(line, row, (short)plane);
                        for (int col = 0; col < Width; col++)
                            for (int s = 0; s < (separate ? 1 : samples); s++)
                                Bands[separate ? plane : s][row * Width + col] = Sample(line, (separate ? col : col * samples + s) * size, bits, format);
                    }
            }
            // The position comes only from the world file; without one the image's lower-left
            // corner sits at 0,0 with cells of 1. ArcGIS also reads the georeferencing stored in
            // GeoTIFF tags.
            Top = Height;
            var ext = Path.GetExtension(path);
            var worldFile = Path.ChangeExtension(path, ext.Length >= 3 ? "." + ext[1] + ext[ext.Length - 1] + "w" : ".wld");
            if (File.Exists(worldFile))
            {
                // A, D, B, E, C, F: cell width, two rotation terms (not supported), negative cell height, centre of the upper-left cell.
                var w = File.ReadAllLines(worldFile).Where(l => l.Trim().Length > 0).Select(l => double.Parse(l.Trim(), CultureInfo.InvariantCulture)).ToArray();
                // The rotation terms are skipped, so a rotated world file places the image as if
                // it were not rotated, whereas ArcGIS applies the rotation.
                CellX = w[0]; CellY = -w[3]; Left = w[4] - CellX / 2; Top = w[5] + CellY / 2;
            }
            var prj = Path.ChangeExtension(path, ".prj");
            _sr = File.Exists(prj) ? SpatialReferences.FromWkt(File.ReadAllText(prj)) : new UnknownCoordinateSystemClass();
        }

        private static double Sample(byte[] b, int o, int bits, SampleFormat format)
        {
            bool signed = format == SampleFormat.INT, real = format == SampleFormat.IEEEFP;
            // Only 8, 16, 32 and 64 bit samples are read here; ArcGIS also reads rasters with 1, 2
            // and 4 bits per sample.
            switch (bits)
            {
                case 8: return signed ? (sbyte)b[o] : b[o];
                case 16: return signed ? BitConverter.ToInt16(b, o) : BitConverter.ToUInt16(b, o);
                case 32: return real ? BitConverter.ToSingle(b, o) : signed ? BitConverter.ToInt32(b, o) : (double)BitConverter.ToUInt32(b, o);
                case 64: return BitConverter.ToDouble(b, o);
            }
            throw new NotSupportedException(bits + "-bit samples are not read by this stand-in");
        }

        public string CompleteName { get; private set; }
        public string Format { get { return "TIFF"; } }
        public IRaster CreateDefaultRaster() { return new RasterImpl(this); }
        public int Count { get { return Bands.Length; } }
        public ISpatialReference SpatialReference { get { return _sr; } }
        public IEnvelope Extent
        {
            get
            {
                var e = new EnvelopeClass();
                e.PutCoords(Left, Top - Height * CellY, Left + Width * CellX, Top);
                e.SpatialReference = _sr;
                return e;
            }
        }
        /// <summary>The dataset's name is its file name; its workspace the folder that holds it.</summary>
        public string Name { get { return Path.GetFileName(CompleteName); } }
        public string BrowseName { get { return Name; } set { } }
        public esriDatasetType Type { get { return esriDatasetType.esriDTRasterDataset; } }
        public string Category { get { return "Raster Dataset"; } }
        public IWorkspace Workspace { get { return new RasterWorkspaceImpl(Path.GetDirectoryName(CompleteName)); } }
        /// <summary>
        /// ArcGIS returns the dataset's name object here; this stub throws instead.
        /// </summary>
        public IName FullName { get { throw new NotSupportedException("raster dataset names are not supported by this stand-in"); } }
        public IEnumDataset Subsets { get { return new EnumDatasetImpl(new IDataset[0]); } }
        public bool CanCopy() { return false; }
        public IDataset Copy(string copyName, IWorkspace copyWorkspace) { throw new NotSupportedException("copying a raster is not supported by this stand-in"); }
        /// <summary>
        /// Delete and rename report false and their calls throw in this stub, while ArcGIS can
        /// delete and rename a raster dataset in a folder workspace.
        /// </summary>
        public bool CanDelete() { return false; }
        public void Delete() { throw new NotSupportedException("deleting a raster is not supported by this stand-in"); }
        public bool CanRename() { return false; }
        public void Rename(string name) { throw new NotSupportedException("renaming a raster is not supported by this stand-in"); }
        public bool CanAlterSpatialReference { get { return true; } }
        public void AlterSpatialReference(ISpatialReference spatialReference)
        {
            File.WriteAllText(Path.ChangeExtension(CompleteName, ".prj"), SpatialReferences.ToWkt(spatialReference));
            _sr = spatialReference;
        }
    }

    /// <summary>The default raster of a dataset: reads blocks of its pixels and converts map to pixel positions.</summary>
    internal class RasterImpl : Raster, IRaster2
    {
        private readonly RasterDatasetImpl _ds;
        internal RasterImpl(RasterDatasetImpl ds) { _ds = ds; }
        public int Width { get { return _ds.Width; } }
        public int Height { get { return _ds.Height; } }
        public IPoint MeanCellSize() { var p = new PointClass(); p.PutCoords(_ds.CellX, _ds.CellY); return p; }
        public IPixelBlock CreatePixelBlock(IPnt size) { return new PixelBlockImpl(_ds.Bands.Length, (int)size.X, (int)size.Y); }

        /// <summary>Fills the block from the pixel at tlc on; pixels outside the image read as 0.</summary>
        public void Read(IPnt tlc, IPixelBlock block)
        {
            var pb = (PixelBlockImpl)block;
            int left = (int)tlc.X, top = (int)tlc.Y;
            for (int b = 0; b < pb.Planes.Length; b++)
                for (int y = 0; y < pb.Height; y++)
                    for (int x = 0; x < pb.Width; x++)
                    {
                        int col = left + x, row = top + y;
                        pb.Planes[b][y * pb.Width + x] = col >= 0 && row >= 0 && col < _ds.Width && row < _ds.Height ? _ds.Bands[b][row * _ds.Width + col] : 0;
                    }
        }

        public void MapToPixel(double x, double y, out int column, out int row)
        {
            column = (int)Math.Floor((x - _ds.Left) / _ds.CellX);
            row = (int)Math.Floor((_ds.Top - y) / _ds.CellY);
        }
    }

    public interface IRasterWorkspace { IRasterDataset OpenRasterDataset(string name); }
    public interface IRasterWorkspaceEx { IRasterDataset OpenRasterDataset(string name); }

    internal class RasterWorkspaceImpl : IWorkspace, IRasterWorkspace, IRasterWorkspaceEx
    {
        internal RasterWorkspaceImpl(string path) { PathName = path; }
        public string PathName { get; private set; }
        public esriWorkspaceType Type { get { return esriWorkspaceType.esriFileSystemWorkspace; } }
        public IWorkspaceFactory WorkspaceFactory { get { return new RasterWorkspaceFactoryClass(); } }
        public IPropertySet ConnectionProperties { get { var p = new PropertySetClass(); p.SetProperty("DATABASE", PathName); return p; } }
        /// <summary>The folder's rasters are its TIFF files (the rasters this stand-in reads), named by file name.</summary>
        private string[] RasterNames(esriDatasetType datasetType)
        {
            if (datasetType != esriDatasetType.esriDTAny && datasetType != esriDatasetType.esriDTRasterDataset) return new string[0];
            // Only .tif and .tiff files are listed here, while ArcGIS also lists the folder's
            // rasters in its other formats.
            return Directory.GetFiles(PathName).Select(Path.GetFileName).Where(f => new[] { ".tif", ".tiff" }.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();
        }
        public IEnumDataset get_Datasets(esriDatasetType datasetType) { return new EnumDatasetImpl(RasterNames(datasetType).Select(n => (IDataset)OpenRasterDataset(n))); }
        public IEnumDatasetName get_DatasetNames(esriDatasetType datasetType)
        {
            var workspaceName = new WorkspaceNameClass { PathName = PathName, WorkspaceFactoryProgID = "esriDataSourcesRaster.RasterWorkspaceFactory" };
            return new EnumDatasetNameImpl(RasterNames(datasetType).Select(n => (IDatasetName)new RasterDatasetNameImpl { Name = n, Category = "Raster Dataset", WorkspaceName = workspaceName }));
        }
        public ESRI.ArcGIS.IndexedProperty<esriDatasetType, IEnumDataset> Datasets { get { return new ESRI.ArcGIS.IndexedProperty<esriDatasetType, IEnumDataset>(get_Datasets); } }
        public bool Exists() { return Directory.Exists(PathName); }
        public bool IsDirectory() { return true; }
        public void ExecuteSQL(string sqlStmt) { throw new NotSupportedException("ExecuteSQL is not supported by this stand-in"); }

        public IRasterDataset OpenRasterDataset(string name)
        {
            var path = Path.Combine(PathName, name);
            // A folder is taken as a GRID raster and refused here; ArcGIS opens GRID rasters.
            if (Directory.Exists(path)) throw new NotSupportedException("GRID rasters (" + name + ") are not read by this stand-in");
            if (!File.Exists(path)) throw new COMException("raster " + path + " does not exist");
            return new RasterDatasetImpl(path);
        }
    }

    /// <summary>The name of a raster in a folder workspace; opening it reads the raster.</summary>
    internal class RasterDatasetNameImpl : DatasetNameBase
    {
        public override esriDatasetType Type { get { return esriDatasetType.esriDTRasterDataset; } }
        public override object Open() { return ((IRasterWorkspace)((IName)WorkspaceName).Open()).OpenRasterDataset(Name); }
    }

    [ProgId("esriDataSourcesRaster.RasterWorkspaceFactory")]
    public class RasterWorkspaceFactoryClass : IWorkspaceFactory, IWorkspaceFactoryLockControl
    {
        private bool _locking = true;
        public IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd)
        {
            var folder = Path.Combine(parentDirectory, name);
            Directory.CreateDirectory(folder);
            return new WorkspaceNameClass { PathName = folder, WorkspaceFactoryProgID = "esriDataSourcesRaster.RasterWorkspaceFactory" };
        }
        public IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            if (!Directory.Exists(fileName)) throw new COMException("Failed to open raster workspace " + fileName);
            return new RasterWorkspaceImpl(fileName);
        }
        public IWorkspace Open(IPropertySet connectionProperties, int hWnd) { return OpenFromFile(connectionProperties.GetProperty("DATABASE").ToString(), hWnd); }
        public bool IsWorkspace(string fileName) { return Directory.Exists(fileName); }
        public esriWorkspaceType WorkspaceType { get { return esriWorkspaceType.esriFileSystemWorkspace; } }
        public bool SchemaLockingEnabled { get { return _locking; } }
        public void DisableSchemaLocking() { _locking = false; }
        public void EnableSchemaLocking() { _locking = true; }
    }
}

namespace ESRI.ArcGIS.GeoAnalyst
{
    public interface IRasterAnalysisEnvironment { IWorkspace OutWorkspace { get; set; } }
}

namespace ESRI.ArcGIS.SpatialAnalyst
{
    using ESRI.ArcGIS.GeoAnalyst;

    public interface IMapAlgebraOp
    {
        void BindRaster(IGeoDataset raster, string name);
        IGeoDataset Execute(string expression);
    }

    /// <summary>Map algebra over bound rasters; expressions are not carried out by this stand-in, so nothing is computed.</summary>
    public class RasterMapAlgebraOpClass : IMapAlgebraOp, IRasterAnalysisEnvironment
    {
        private readonly System.Collections.Generic.Dictionary<string, IGeoDataset> _bound = new System.Collections.Generic.Dictionary<string, IGeoDataset>();
        public IWorkspace OutWorkspace { get; set; }
        public void BindRaster(IGeoDataset raster, string name) { _bound[name] = raster; }
        /// <summary>
        /// Nothing is evaluated in this stub and every call throws, while ArcGIS computes the
        /// expression over the bound rasters and returns the result.
        /// </summary>
        public IGeoDataset Execute(string expression)
        {
            throw new NotSupportedException("map algebra (" + expression + ") over " + _bound.Count + " rasters is not carried out by this stand-in");
        }
    }
}

namespace ESRI.ArcGIS.Version
{
    /// <summary>Marks the namespace of the runtime version assembly, which the code imports.</summary>
    internal static class VersionNamespace { }
}

namespace ESRI.ArcGIS.Analyst3D
{
    public interface IRasterSurface { void PutRaster(IRaster raster, int bandIndex); }

    /// <summary>Surface over a raster band: the elevation at a point is the value of the cell it falls in (NaN outside).</summary>
    public class RasterSurfaceClass : IRasterSurface, ISurface
    {
        private IRaster _raster;
        private int _band;
        public void PutRaster(IRaster raster, int bandIndex) { _raster = raster; _band = bandIndex; }
        public double GetElevation(ESRI.ArcGIS.Geometry.IPoint point)
        {
            if (_raster == null) throw new InvalidOperationException("no raster is set");
            int col, row;
            var raster = (ESRI.ArcGIS.DataSourcesRaster.IRaster2)_raster;
            raster.MapToPixel(point.X, point.Y, out col, out row);
            var block = _raster.CreatePixelBlock(new PntClass { X = 1, Y = 1 });
            _raster.Read(new PntClass { X = col, Y = row }, block);
            var props = (IRasterProps)_raster;
            return col < 0 || row < 0 || col >= props.Width || row >= props.Height ? double.NaN : Convert.ToDouble(block.GetVal(_band, 0, 0));
        }
    }
}

namespace ESRI.ArcGIS.GeoDatabaseExtensions
{
    public interface ILasDataset { string Name { get; } }
    public interface ILasPointInfo { ESRI.ArcGIS.Geometry.WKSPointZ WksLocation { get; } }
    public interface ILasPointCloud { IArray GetLasPointInfo(object filter, ESRI.ArcGIS.Geometry.IEnvelope extent, int maxPoints); }
}
