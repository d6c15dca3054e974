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
    }
}

namespace ESRI.ArcGIS.DataSourcesRaster
{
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
