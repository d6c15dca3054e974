// Stand-in for ArcGIS Engine (not available here): the map (its layers, graphics and visible extent), the screen
// display that maps between map and control pixels, and the layer kinds the screens add.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    public interface IDisplayTransformation
    {
        IEnvelope VisibleBounds { get; set; }
        IPoint ToMapPoint(int x, int y);
        void FromMapPoint(IPoint mapPoint, out int x, out int y);
    }

    public interface IScreenDisplay
    {
        IDisplayTransformation DisplayTransformation { get; }
        int hWnd { get; }
        void UpdateWindow();
    }

    /// <summary>
    /// Maps between the visible map extent and the pixels of a device of the given size; the extent is widened to
    /// keep the aspect of the device.
    /// </summary>
    internal class DisplayImpl : IScreenDisplay, IDisplayTransformation
    {
        /// <summary>
        /// When no device size is supplied, this stub assumes a fixed 400 by 300 pixel window,
        /// whereas the ArcGIS screen display takes its size from the window it draws into.
        /// </summary>
        internal Func<System.Drawing.Size> DeviceSize = () => new System.Drawing.Size(400, 300);
        internal System.Windows.Forms.Control Device;
        private IEnvelope _bounds = new EnvelopeClass();

        public IDisplayTransformation DisplayTransformation { get { return this; } }
        public int hWnd { get { return Device == null || !Device.IsHandleCreated ? 0 : Device.Handle.ToInt32(); } }
        public void UpdateWindow() { if (Device != null) Device.Update(); }

        public IEnvelope VisibleBounds
        {
            get
            {
                var e = (IEnvelope)((GeometryBase)_bounds).CopyShape();
                if (e.IsEmpty) return e;
                var size = DeviceSize();
                double w = Math.Max(1, size.Width), h = Math.Max(1, size.Height), scale = Math.Max(e.Width / w, e.Height / h);
                if (scale <= 0) scale = 1;
                double cx = (e.XMin + e.XMax) / 2, cy = (e.YMin + e.YMax) / 2;
                e.PutCoords(cx - w * scale / 2, cy - h * scale / 2, cx + w * scale / 2, cy + h * scale / 2);
                return e;
            }
            set { _bounds = value == null ? new EnvelopeClass() : (IEnvelope)((GeometryBase)value).CopyShape(); }
        }

        private double Scale(out IEnvelope b)
        {
            b = VisibleBounds;
            var size = DeviceSize();
            return b.IsEmpty ? 1 : b.Width / Math.Max(1, size.Width);
        }

        public IPoint ToMapPoint(int x, int y)
        {
            IEnvelope b; double s = Scale(out b);
            var p = new PointClass();
            if (b.IsEmpty) p.PutCoords(x, -y); else p.PutCoords(b.XMin + x * s, b.YMax - y * s);
            p.SpatialReference = b.SpatialReference;
            return p;
        }

        public void FromMapPoint(IPoint mapPoint, out int x, out int y)
        {
            IEnvelope b; double s = Scale(out b);
            if (b.IsEmpty) { x = (int)mapPoint.X; y = (int)-mapPoint.Y; return; }
            x = (int)Math.Round((mapPoint.X - b.XMin) / s);
            y = (int)Math.Round((b.YMax - mapPoint.Y) / s);
        }
    }
}

namespace ESRI.ArcGIS.Carto
{
    public interface IEnumLayer { ILayer Next(); void Reset(); }

    public interface IBasicMap
    {
        string Name { get; set; }
        int LayerCount { get; }
        ILayer get_Layer(int index);
    }

    public interface IMap : IBasicMap
    {
        IndexedProperty<ILayer> Layer { get; }
        ISpatialReference SpatialReference { get; set; }
        void AddLayer(ILayer layer);
        void DeleteLayer(ILayer layer);
        void ClearLayers();
        IEnumLayer get_Layers(UID uid = null, bool recursive = true);
    }

    internal class EnumLayerImpl : IEnumLayer
    {
        private readonly List<ILayer> _items; private int _pos;
        internal EnumLayerImpl(List<ILayer> items) { _items = items; }
        public ILayer Next() { return _pos < _items.Count ? _items[_pos++] : null; }
        public void Reset() { _pos = 0; }
    }

    /// <summary>A map: its layers (top first), its graphics and its display.</summary>
    public class MapClass : IMap, IActiveView, IGraphicsContainer
    {
        internal readonly List<ILayer> Layers = new List<ILayer>();
        internal readonly List<IElement> Elements = new List<IElement>();
        internal readonly DisplayImpl Display = new DisplayImpl();
        /// <summary>Called when the map wants to be drawn again.</summary>
        internal Action Invalidate = () => { };
        private ISpatialReference _sr;

        public string Name { get; set; }
        public int LayerCount { get { return Layers.Count; } }
        public ILayer get_Layer(int index) { return Layers[index]; }
        public IndexedProperty<ILayer> Layer { get { return new IndexedProperty<ILayer>(get_Layer); } }
        /// <summary>The map's system: the one set, else that of the first layer with one.</summary>
        public ISpatialReference SpatialReference
        {
            get { return _sr ?? Layers.OfType<IGeoDataset>().Select(l => l.SpatialReference).FirstOrDefault(s => s != null); }
            set { _sr = value; }
        }

        public void AddLayer(ILayer layer)
        {
            bool first = Layers.Count == 0;
            Layers.Insert(0, layer);
            if (first && Display.VisibleBounds.IsEmpty) Extent = layer.AreaOfInterest;
            Invalidate();
        }
        internal void AddLayer(ILayer layer, int toIndex) { Layers.Insert(Math.Max(0, Math.Min(toIndex, Layers.Count)), layer); if (Layers.Count == 1) Extent = layer.AreaOfInterest; Invalidate(); }
        public void DeleteLayer(ILayer layer) { Layers.Remove(layer); Invalidate(); }
        public void ClearLayers() { Layers.Clear(); Invalidate(); }

        /// <summary>All layers; recursive also lists the layers inside group layers.</summary>
        public IEnumLayer get_Layers(UID uid = null, bool recursive = true)
        {
            // The UID argument is ignored here, so every layer is returned; in ArcGIS a UID limits
            // the enumeration to layers that implement that interface.
            var list = new List<ILayer>();
            Action<ILayer> add = null;
            add = l =>
            {
                list.Add(l);
                var c = l as ICompositeLayer;
                if (recursive && c != null) for (int i = 0; i < c.Count; i++) add(c.get_Layer(i));
            };
            foreach (var l in Layers) add(l);
            return new EnumLayerImpl(list);
        }

        internal IEnumerable<ILayer> AllLayers() { var e = get_Layers(null, true); for (var l = e.Next(); l != null; l = e.Next()) yield return l; }

        public IGraphicsContainer GraphicsContainer { get { return this; } }
        public IScreenDisplay ScreenDisplay { get { return Display; } }
        public IMap FocusMap { get { return this; } }
        public IEnvelope Extent
        {
            get { return Display.VisibleBounds; }
            set { Display.VisibleBounds = value; Invalidate(); }
        }
        /// <summary>Extent of all layers.</summary>
        public IEnvelope FullExtent
        {
            get { var e = new EnvelopeClass(); foreach (var l in Layers) { var a = l.AreaOfInterest; if (a != null && !a.IsEmpty) e.Union(a); } return e; }
        }
        public void Refresh() { Invalidate(); }
        /// <summary>
        /// Phase, data and envelope are ignored and the whole map is invalidated, whereas ArcGIS
        /// redraws only the given phase within the given envelope.
        /// </summary>
        public void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope) { Invalidate(); }

        public void AddElement(IElement element, int zorder) { Elements.Add(element); }
        public void DeleteElement(IElement element) { Elements.Remove(element); }
        public void DeleteAllElements() { Elements.Clear(); }
    }

    public interface IMapDocument
    {
        void Open(string sDocument, string password);
        int MapCount { get; }
        IMap get_Map(int mapIndex);
    }

    /// <summary>Map documents (.mxd) are a binary ArcMap format that this stand-in cannot read.</summary>
    public class MapDocumentClass : IMapDocument
    {
        private readonly List<IMap> _maps = new List<IMap>();
        public void Open(string sDocument, string password)
        {
            if (!File.Exists(sDocument)) throw new FileNotFoundException("map document not found", sDocument);
            // Every existing document fails here, while ArcGIS opens the .mxd and loads its maps,
            // so MapCount stays zero in this stub.
            throw new NotSupportedException("map documents (" + sDocument + ") cannot be read by this stand-in");
        }
        public int MapCount { get { return _maps.Count; } }
        public IMap get_Map(int mapIndex) { return _maps[mapIndex]; }
    }

    public interface IDataLayer2 { IName DataSourceName { get; set; } }
    public interface IFeatureLayer2 : IFeatureLayer { esriGeometryType ShapeType { get; } }

    public interface IRasterLayer : ILayer
    {
        void CreateFromFilePath(string path);
        string FilePath { get; }
        IRaster Raster { get; }
        IEnvelope VisibleExtent { get; }
    }

    /// <summary>A layer of a raster file; this stand-in does not open a layer's raster, so it has no extent and draws nothing.</summary>
    public class RasterLayer : IRasterLayer, IDataLayer2
    {
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public bool Valid { get { return FilePath != null && File.Exists(FilePath); } }
        public IEnvelope AreaOfInterest { get { return new EnvelopeClass(); } }
        /// <summary>
        /// The value is ignored in this stub; in ArcGIS, setting it gives the spatial reference the
        /// layer is drawn in.
        /// </summary>
        public ISpatialReference SpatialReference { set { } }
        public string FilePath { get; private set; }
        public IName DataSourceName { get; set; }
        /// <summary>The layer holds no raster in this stand-in (rasters are opened through raster workspaces).</summary>
        public IRaster Raster { get { return null; } }
        public IEnvelope VisibleExtent { get { return AreaOfInterest; } }
        public void CreateFromFilePath(string path)
        {
            if (!File.Exists(path) && !Directory.Exists(path)) throw new FileNotFoundException("raster not found", path);
            FilePath = path; Visible = true;
            if (Name == null) Name = Path.GetFileName(path);
        }
    }

    public interface ILegendClass { ISymbol Symbol { get; set; } string Label { get; set; } }
    public interface ILegendGroup { int ClassCount { get; } ILegendClass get_Class(int index); }

    public class LegendClassClass : ILegendClass { public ISymbol Symbol { get; set; } public string Label { get; set; } }

    public class LegendGroupClass : ILegendGroup
    {
        internal readonly List<ILegendClass> Classes = new List<ILegendClass>();
        public int ClassCount { get { return Classes.Count; } }
        public ILegendClass get_Class(int index) { return Classes[index]; }
    }

    public interface ILasDatasetLayer : ILayer { ESRI.ArcGIS.GeoDatabaseExtensions.ILasDataset Dataset { get; } }

    public interface ICadLayer : ILayer { ESRI.ArcGIS.DataSourcesFile.ICadDrawingDataset CadDrawingDataset { get; set; } }

    /// <summary>A layer of a CAD drawing; drawings cannot be opened by this stand-in, so it never holds one.</summary>
    public class CadLayerClass : ICadLayer
    {
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public bool Valid { get { return CadDrawingDataset != null; } }
        public IEnvelope AreaOfInterest { get { return new EnvelopeClass(); } }
        public ISpatialReference SpatialReference { set { } }
        public ESRI.ArcGIS.DataSourcesFile.ICadDrawingDataset CadDrawingDataset { get; set; }
    }
}

namespace ESRI.ArcGIS.DataSourcesFile
{
    public interface ICadDrawingDataset { string Name { get; } }
    public interface ICadDrawingWorkspace { ICadDrawingDataset OpenCadDrawingDataset(string name); }

    /// <summary>CAD workspaces: folders of drawings, which this stand-in cannot read.</summary>
    [System.Runtime.InteropServices.ProgId("esriDataSourcesFile.CadWorkspaceFactory")]
    public class CadWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd) { throw new NotSupportedException("CAD workspaces cannot be created"); }
        public IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            if (!Directory.Exists(fileName)) throw new System.Runtime.InteropServices.COMException("Failed to open CAD workspace " + fileName);
            return new CadWorkspaceImpl(fileName);
        }
        public IWorkspace Open(IPropertySet connectionProperties, int hWnd) { return OpenFromFile(connectionProperties.GetProperty("DATABASE").ToString(), hWnd); }
        public bool IsWorkspace(string fileName) { return Directory.Exists(fileName); }
        public esriWorkspaceType WorkspaceType { get { return esriWorkspaceType.esriFileSystemWorkspace; } }
    }

    internal class CadWorkspaceImpl : IWorkspace, ICadDrawingWorkspace
    {
        internal CadWorkspaceImpl(string path) { PathName = path; }
        public string PathName { get; private set; }
        public esriWorkspaceType Type { get { return esriWorkspaceType.esriFileSystemWorkspace; } }
        public IWorkspaceFactory WorkspaceFactory { get { return new CadWorkspaceFactoryClass(); } }
        public IPropertySet ConnectionProperties { get { var p = new PropertySetClass(); p.SetProperty("DATABASE", PathName); return p; } }
        /// <summary>
        /// Listing datasets throws here, whereas an ArcGIS CAD workspace enumerates the drawings in
        /// its folder.
        /// </summary>
        public IEnumDataset get_Datasets(esriDatasetType datasetType) { throw new NotSupportedException("listing CAD drawings is not supported by this stand-in"); }
        public IEnumDatasetName get_DatasetNames(esriDatasetType datasetType) { throw new NotSupportedException("listing CAD drawings is not supported by this stand-in"); }
        public IndexedProperty<esriDatasetType, IEnumDataset> Datasets { get { return new IndexedProperty<esriDatasetType, IEnumDataset>(get_Datasets); } }
        public bool Exists() { return Directory.Exists(PathName); }
        public bool IsDirectory() { return true; }
        public void ExecuteSQL(string sqlStmt) { throw new NotSupportedException("ExecuteSQL is not supported by this stand-in"); }
        public ICadDrawingDataset OpenCadDrawingDataset(string name)
        {
            var path = Path.Combine(PathName, name);
            if (!File.Exists(path)) throw new System.Runtime.InteropServices.COMException("drawing " + path + " does not exist");
            // An existing drawing still throws here, unlike ArcGIS, which returns the opened
            // drawing dataset.
            throw new NotSupportedException("reading CAD drawings (" + name + ") is not supported by this stand-in");
        }
    }
}

namespace ESRI.ArcGIS.Carto
{
    public class RasterLayerClass : RasterLayer { }
}
