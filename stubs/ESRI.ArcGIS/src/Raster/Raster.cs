// Stand-in for ArcGIS Engine (not available here): raster workspaces; raster files cannot be read by this stand-in.
using System;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRasterDataset
    {
        string Format { get; }
        string CompleteName { get; }
        IRaster CreateDefaultRaster();
    }

    public interface IRaster { }
    public interface IRasterProps { int Width { get; } int Height { get; } ESRI.ArcGIS.Geometry.IPoint MeanCellSize(); }
    public interface IRasterBandCollection { int Count { get; } }
    public interface IAttributeRule { }
    public interface ISurface { double GetElevation(ESRI.ArcGIS.Geometry.IPoint point); }
}

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface Raster : IRaster, IRasterProps { }

    public interface IRasterWorkspace { IRasterDataset OpenRasterDataset(string name); }
    public interface IRasterWorkspaceEx { IRasterDataset OpenRasterDataset(string name); }

    internal class RasterWorkspaceImpl : IWorkspace, IRasterWorkspace, IRasterWorkspaceEx
    {
        internal RasterWorkspaceImpl(string path) { PathName = path; }
        public string PathName { get; private set; }
        public esriWorkspaceType Type { get { return esriWorkspaceType.esriFileSystemWorkspace; } }
        public IWorkspaceFactory WorkspaceFactory { get { return new RasterWorkspaceFactoryClass(); } }
        public IPropertySet ConnectionProperties { get { var p = new PropertySetClass(); p.SetProperty("DATABASE", PathName); return p; } }
        public IEnumDataset get_Datasets(esriDatasetType datasetType) { throw new NotSupportedException("listing rasters is not supported by this stand-in"); }
        public IEnumDatasetName get_DatasetNames(esriDatasetType datasetType) { throw new NotSupportedException("listing rasters is not supported by this stand-in"); }
        public ESRI.ArcGIS.IndexedProperty<esriDatasetType, IEnumDataset> Datasets { get { return new ESRI.ArcGIS.IndexedProperty<esriDatasetType, IEnumDataset>(get_Datasets); } }
        public bool Exists() { return Directory.Exists(PathName); }
        public bool IsDirectory() { return true; }
        public void ExecuteSQL(string sqlStmt) { throw new NotSupportedException("ExecuteSQL is not supported by this stand-in"); }

        public IRasterDataset OpenRasterDataset(string name)
        {
            var path = Path.Combine(PathName, name);
            if (!File.Exists(path) && !Directory.Exists(path)) throw new COMException("raster " + path + " does not exist");
            throw new NotSupportedException("reading raster data (" + name + ") is not supported by this stand-in");
        }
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

    /// <summary>Map algebra over bound rasters; raster data cannot be read by this stand-in, so nothing is computed.</summary>
    public class RasterMapAlgebraOpClass : IMapAlgebraOp, IRasterAnalysisEnvironment
    {
        private readonly System.Collections.Generic.Dictionary<string, IGeoDataset> _bound = new System.Collections.Generic.Dictionary<string, IGeoDataset>();
        public IWorkspace OutWorkspace { get; set; }
        public void BindRaster(IGeoDataset raster, string name) { _bound[name] = raster; }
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

    /// <summary>Surface over a raster band; raster data cannot be read by this stand-in, so no elevation is found.</summary>
    public class RasterSurfaceClass : IRasterSurface, ISurface
    {
        private IRaster _raster;
        public void PutRaster(IRaster raster, int bandIndex) { _raster = raster; }
        public double GetElevation(ESRI.ArcGIS.Geometry.IPoint point)
        {
            if (_raster == null) throw new InvalidOperationException("no raster is set");
            throw new NotSupportedException("reading raster elevations is not supported by this stand-in");
        }
    }
}

namespace ESRI.ArcGIS.GeoDatabaseExtensions
{
    public interface ILasDataset { string Name { get; } }
    public interface ILasPointInfo { ESRI.ArcGIS.Geometry.WKSPointZ WksLocation { get; } }
    public interface ILasPointCloud { IArray GetLasPointInfo(object filter, ESRI.ArcGIS.Geometry.IEnvelope extent, int maxPoints); }
}
