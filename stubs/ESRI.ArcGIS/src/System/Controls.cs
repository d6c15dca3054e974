// Stand-in for ArcGIS Engine (not available here): the licence control, which asks AoInitialize for the Engine
// licence when it is initialized; the stand-in refuses, so the control reports the refusal. The map and table of
// contents controls are plain Windows Forms controls holding the map's layers: the map control draws the
// features of its layers and graphics, and runs the current tool on mouse input.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.SystemUI
{
    public interface ICommand
    {
        string Name { get; }
        string Caption { get; }
        bool Enabled { get; }
        void OnCreate(object hook);
        void OnClick();
    }

    public interface ITool
    {
        void OnMouseDown(int button, int shift, int x, int y);
        void OnMouseMove(int button, int shift, int x, int y);
        void OnMouseUp(int button, int shift, int x, int y);
        bool Deactivate();
    }
}

namespace ESRI.ArcGIS.ADF.BaseClasses
{
    public abstract class BaseCommand : ICommand
    {
        protected string m_category, m_caption, m_message, m_toolTip, m_name;
        protected bool m_enabled = true;
        protected Bitmap m_bitmap;
        public virtual string Name { get { return m_name; } }
        public virtual string Caption { get { return m_caption; } }
        public virtual bool Enabled { get { return m_enabled; } }
        public abstract void OnCreate(object hook);
        public virtual void OnClick() { }
    }

    public abstract class BaseTool : BaseCommand, ITool
    {
        protected Cursor m_cursor;
        public virtual void OnMouseDown(int button, int shift, int x, int y) { }
        public virtual void OnMouseMove(int button, int shift, int x, int y) { }
        public virtual void OnMouseUp(int button, int shift, int x, int y) { }
        public virtual bool Deactivate() { return true; }
        internal Cursor ToolCursor { get { return m_cursor; } }
    }
}

namespace ESRI.ArcGIS.ADF.CATIDs
{
    /// <summary>Marks the namespace of the component category registrations, which the code imports.</summary>
    internal static class CategoryNamespace { }
}

namespace ESRI.ArcGIS.Display
{
    public interface IRubberBand { IGeometry TrackNew(IScreenDisplay screenDisplay, ISymbol symbol); }

    /// <summary>Lets the user click the vertices of a polygon on the display's control; a double click ends it.</summary>
    public class RubberPolygonClass : IRubberBand
    {
        public IGeometry TrackNew(IScreenDisplay screenDisplay, ISymbol symbol)
        {
            var display = (DisplayImpl)screenDisplay;
            var control = display.Device;
            if (control == null) throw new InvalidOperationException("the display is not shown on a control");
            var points = new List<IPoint>();
            bool done = false;
            MouseEventHandler down = (s, e) => { if (e.Button == MouseButtons.Left) points.Add(display.ToMapPoint(e.X, e.Y)); };
            MouseEventHandler dbl = (s, e) => done = true;
            control.MouseDown += down; control.MouseDoubleClick += dbl;
            try { while (!done && !control.IsDisposed && control.Visible) { Application.DoEvents(); System.Threading.Thread.Sleep(10); } }
            finally { control.MouseDown -= down; control.MouseDoubleClick -= dbl; }
            var polygon = new PolygonClass { SpatialReference = display.VisibleBounds.SpatialReference };
            foreach (var p in points) polygon.AddPoint(p);
            if (points.Count < 3) return polygon;
            polygon.Close();
            return polygon;
        }
    }
}

namespace ESRI.ArcGIS.Controls
{
    public enum esriControlsMousePointer { esriPointerDefault = 0, esriPointerArrow = 1, esriPointerCrosshair = 2, esriPointerHand = 11, esriPointerZoomIn = 13, esriPointerZoomOut = 14, esriPointerPan = 15 }
    public enum esriControlsBorderStyle { esriNoBorder = 0, esriBorder = 1 }
    public enum esriTOCControlItem { esriTOCControlItemNone = 0, esriTOCControlItemMap = 1, esriTOCControlItemLayer = 2, esriTOCControlItemHeading = 3, esriTOCControlItemLegendClass = 4 }

    public class IMapControlEvents2_OnMouseDownEvent
    {
        public int button, shift, x, y; public double mapX, mapY;
        public IMapControlEvents2_OnMouseDownEvent(int button, int shift, int x, int y, double mapX, double mapY) { this.button = button; this.shift = shift; this.x = x; this.y = y; this.mapX = mapX; this.mapY = mapY; }
    }
    public class IMapControlEvents2_OnMouseMoveEvent
    {
        public int button, shift, x, y; public double mapX, mapY;
        public IMapControlEvents2_OnMouseMoveEvent(int button, int shift, int x, int y, double mapX, double mapY) { this.button = button; this.shift = shift; this.x = x; this.y = y; this.mapX = mapX; this.mapY = mapY; }
    }
    public class IMapControlEvents2_OnExtentUpdatedEvent
    {
        public object displayTransformation; public bool sizeChanged; public object newEnvelope;
        public IMapControlEvents2_OnExtentUpdatedEvent(object displayTransformation, bool sizeChanged, object newEnvelope) { this.displayTransformation = displayTransformation; this.sizeChanged = sizeChanged; this.newEnvelope = newEnvelope; }
    }
    public class IMapControlEvents2_OnViewRefreshedEvent
    {
        public object activeView; public int viewDrawPhase; public object layerOrElement; public object envelope;
        public IMapControlEvents2_OnViewRefreshedEvent(object activeView, int viewDrawPhase, object layerOrElement, object envelope) { this.activeView = activeView; this.viewDrawPhase = viewDrawPhase; this.layerOrElement = layerOrElement; this.envelope = envelope; }
    }
    public class ITOCControlEvents_OnMouseDownEvent
    {
        public int button, shift, x, y;
        public ITOCControlEvents_OnMouseDownEvent(int button, int shift, int x, int y) { this.button = button; this.shift = shift; this.x = x; this.y = y; }
    }

    public delegate void IMapControlEvents2_Ax_OnMouseDownEventHandler(object sender, IMapControlEvents2_OnMouseDownEvent e);
    public delegate void IMapControlEvents2_Ax_OnMouseMoveEventHandler(object sender, IMapControlEvents2_OnMouseMoveEvent e);
    public delegate void IMapControlEvents2_Ax_OnExtentUpdatedEventHandler(object sender, IMapControlEvents2_OnExtentUpdatedEvent e);
    public delegate void IMapControlEvents2_Ax_OnViewRefreshedEventHandler(object sender, IMapControlEvents2_OnViewRefreshedEvent e);
    public delegate void ITOCControlEvents_Ax_OnMouseDownEventHandler(object sender, ITOCControlEvents_OnMouseDownEvent e);

    public class AxLicenseControl : Control, ISupportInitialize
    {
        public esriLicenseStatus Status { get; private set; }

        public void BeginInit() { }

        /// <summary>Requests the Engine licence; a refusal raises a LicenseException.</summary>
        public void EndInit()
        {
            Status = new AoInitializeClass().Initialize(esriLicenseProductCode.esriLicenseProductCodeEngine);
            if (Status != esriLicenseStatus.esriLicenseCheckedOut)
                throw new LicenseException(typeof(AxLicenseControl), this, "The ArcGIS Engine licence was refused (" + Status + ").");
        }
    }

    /// <summary>Shows a map: draws the features of its feature layers and its graphics, and runs the current tool.</summary>
    public class AxMapControl : Control, ISupportInitialize
    {
        private MapClass _map;
        private ITool _tool;
        private esriControlsMousePointer _pointer;

        public AxMapControl()
        {
            DoubleBuffered = true; BackColor = Color.White; Map = new MapClass();
            MouseDown += MapMouseDown; MouseMove += MapMouseMove; MouseUp += MapMouseUp;
        }

        public void BeginInit() { }
        public void EndInit() { }
        /// <summary>
        /// The state is only stored here and changes nothing; in an ActiveX host it restores the
        /// control's persisted properties.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        /// <summary>The control itself is the hook handed to commands and tools.</summary>
        public object Object { get { return this; } }

        public IMap Map
        {
            get { return _map; }
            set
            {
                var old = _map == null ? null : _map.Display.VisibleBounds;
                _map = value as MapClass ?? throw new ArgumentException("the map is not a stand-in map");
                _map.Display.Device = this;
                _map.Display.DeviceSize = () => ClientSize;
                _map.Invalidate = () => { Invalidate(); var h = OnViewRefreshed; if (h != null) h(this, new IMapControlEvents2_OnViewRefreshedEvent(_map, 0, null, Extent)); };
                if (_map.Display.VisibleBounds.IsEmpty) _map.Display.VisibleBounds = _map.FullExtent;
                Invalidate();
            }
        }

        public IActiveView ActiveView { get { return _map; } }
        public ISpatialReference SpatialReference { get { return _map.SpatialReference; } set { _map.SpatialReference = value; } }
        public int LayerCount { get { return _map.LayerCount; } }
        public ILayer get_Layer(int index) { return _map.get_Layer(index); }
        public void AddLayer(ILayer layer, int toIndex = 0) { _map.AddLayer(layer, toIndex); }
        public void DeleteLayer(int index) { _map.DeleteLayer(_map.get_Layer(index)); }
        public void ClearLayers() { _map.ClearLayers(); }
        public IEnvelope FullExtent { get { return _map.FullExtent; } }

        public IEnvelope Extent
        {
            get { return _map.Extent; }
            set
            {
                _map.Display.VisibleBounds = value;
                Invalidate();
                var h = OnExtentUpdated; if (h != null) h(this, new IMapControlEvents2_OnExtentUpdatedEvent(_map.Display, false, Extent));
            }
        }

        /// <summary>Pans the display while a mouse button is held down, following the mouse.</summary>
        public void Pan()
        {
            var from = _map.Display.ToMapPoint(PointToClient(MousePosition).X, PointToClient(MousePosition).Y);
            while (MouseButtons != MouseButtons.None && !IsDisposed) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
            var p = PointToClient(MousePosition);
            var to = _map.Display.ToMapPoint(p.X, p.Y);
            var e = Extent; if (e.IsEmpty) return;
            e.Offset(from.X - to.X, from.Y - to.Y); Extent = e;
        }

        public void CenterAt(IPoint centerPoint)
        {
            var e = Extent; if (e.IsEmpty) return;
            e.CenterAt(centerPoint); Extent = e;
        }

        public void LoadMxFile(string mxPath, object mapNameOrIndex = null, object password = null)
        {
            var doc = new MapDocumentClass();
            doc.Open(mxPath, Convert.ToString(password));
            // A map name passed in mapNameOrIndex is ignored and the first map is loaded; ArcGIS
            // also accepts a map name.
            Map = doc.get_Map(mapNameOrIndex is int ? (int)mapNameOrIndex : 0);
        }

        public esriControlsMousePointer MousePointer
        {
            get { return _pointer; }
            set
            {
                _pointer = value;
                // Only crosshair, hand and pan get their own cursor here. The zoom pointers and
                // all others show the default cursor, while ArcGIS shows a matching cursor for
                // each pointer.
                Cursor = value == esriControlsMousePointer.esriPointerCrosshair ? Cursors.Cross : value == esriControlsMousePointer.esriPointerHand || value == esriControlsMousePointer.esriPointerPan ? Cursors.Hand : Cursors.Default;
            }
        }

        public ITool CurrentTool
        {
            get { return _tool; }
            set
            {
                if (_tool != null) _tool.Deactivate();
                _tool = value;
                var bt = value as ESRI.ArcGIS.ADF.BaseClasses.BaseTool;
                if (bt != null && bt.ToolCursor != null) Cursor = bt.ToolCursor;
            }
        }

        public new event IMapControlEvents2_Ax_OnMouseDownEventHandler OnMouseDown;
        public new event IMapControlEvents2_Ax_OnMouseMoveEventHandler OnMouseMove;
        public event IMapControlEvents2_Ax_OnExtentUpdatedEventHandler OnExtentUpdated;
        public event IMapControlEvents2_Ax_OnViewRefreshedEventHandler OnViewRefreshed;

        private static int Button(MouseButtons b) { return b == MouseButtons.Left ? 1 : b == MouseButtons.Right ? 2 : b == MouseButtons.Middle ? 4 : 0; }
        private static int Shift() { return (Control.ModifierKeys.HasFlag(Keys.Shift) ? 1 : 0) | (Control.ModifierKeys.HasFlag(Keys.Control) ? 2 : 0) | (Control.ModifierKeys.HasFlag(Keys.Alt) ? 4 : 0); }

        private void MapMouseDown(object sender, MouseEventArgs e)
        {
            var p = _map.Display.ToMapPoint(e.X, e.Y);
            var h = OnMouseDown; if (h != null) h(this, new IMapControlEvents2_OnMouseDownEvent(Button(e.Button), Shift(), e.X, e.Y, p.X, p.Y));
            if (_tool != null) _tool.OnMouseDown(Button(e.Button), Shift(), e.X, e.Y);
        }

        private void MapMouseMove(object sender, MouseEventArgs e)
        {
            var p = _map.Display.ToMapPoint(e.X, e.Y);
            var h = OnMouseMove; if (h != null) h(this, new IMapControlEvents2_OnMouseMoveEvent(Button(e.Button), Shift(), e.X, e.Y, p.X, p.Y));
            if (_tool != null) _tool.OnMouseMove(Button(e.Button), Shift(), e.X, e.Y);
        }

        private void MapMouseUp(object sender, MouseEventArgs e)
        {
            if (_tool != null) _tool.OnMouseUp(Button(e.Button), Shift(), e.X, e.Y);
        }

        protected override void OnResize(EventArgs e) { base.OnResize(e); Invalidate(); }

        /// <summary>Draws the shape highlighted a number of times.</summary>
        public void FlashShape(IGeometry shape, int nFlashes = 1, int flashInterval = 300, object symbol = null)
        {
            // The symbol argument is ignored and the shape is always drawn in red; ArcGIS flashes
            // it with the given symbol when one is passed.
            if (shape == null || shape.IsEmpty || !IsHandleCreated) return;
            using (var g = CreateGraphics())
                for (int i = 0; i < Math.Max(1, nFlashes); i++)
                {
                    Draw(g, Nts.Of(shape), Pens.Red, Brushes.Red);
                    System.Threading.Thread.Sleep(Math.Max(0, flashInterval));
                    Invalidate(); Update();
                }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_map == null || _map.Extent.IsEmpty) return;
            var env = _map.Extent;
            // Only feature layers are drawn, in fixed colours, with no layer renderers or symbols.
            // ArcGIS also draws raster and other layer types, each with its layer's renderer.
            foreach (var layer in _map.AllLayers().Reverse())
            {
                var fl = layer as FeatureLayer;
                if (fl == null || !fl.Visible || fl.FeatureClass == null) continue;
                var cursor = fl.Search(new SpatialFilterClass { Geometry = env, SpatialRel = esriSpatialRelEnum.esriSpatialRelEnvelopeIntersects }, false);
                for (var f = cursor.NextFeature(); f != null; f = cursor.NextFeature())
                    if (f.Shape != null && !f.Shape.IsEmpty) Draw(e.Graphics, Nts.Of(f.Shape), Pens.DimGray, Brushes.SteelBlue);
            }
            foreach (var el in _map.Elements)
            {
                if (el.Geometry == null || el.Geometry.IsEmpty) continue;
                var text = el as TextElementClass;
                if (text != null)
                {
                    int x, y; _map.Display.FromMapPoint((IPoint)el.Geometry, out x, out y);
                    e.Graphics.DrawString(text.Text ?? "", Font, Brushes.Black, x + (float)text.XOffset, y - (float)text.YOffset);
                }
                else Draw(e.Graphics, Nts.Of(el.Geometry), Pens.Red, Brushes.Red);
            }
        }

        private PointF Px(NG.Coordinate c)
        {
            int x, y; _map.Display.FromMapPoint(new PointClass { X = c.X, Y = c.Y }, out x, out y);
            return new PointF(x, y);
        }

        private void Draw(Graphics g, NG.Geometry geometry, Pen pen, Brush brush)
        {
            foreach (var part in Nts.Flatten(geometry))
            {
                if (part is NG.Point) { var p = Px(part.Coordinate); g.FillRectangle(brush, p.X - 2, p.Y - 2, 5, 5); }
                else if (part is NG.LineString) { var pts = part.Coordinates.Select(Px).ToArray(); if (pts.Length > 1) g.DrawLines(pen, pts); }
                else if (part is NG.Polygon)
                {
                    var poly = (NG.Polygon)part;
                    foreach (var ring in new[] { (NG.LineString)poly.Shell }.Concat(poly.Holes))
                    {
                        var pts = ring.Coordinates.Select(Px).ToArray();
                        if (pts.Length > 2) g.DrawPolygon(pen, pts);
                    }
                }
            }
        }
    }

    /// <summary>Lists the layers of its buddy map control (a tree of layer names with their visibility).</summary>
    public class AxTOCControl : Control, ISupportInitialize
    {
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true };
        private AxMapControl _buddy;

        public AxTOCControl()
        {
            Controls.Add(_tree);
            _tree.AfterCheck += (s, e) => { var l = e.Node.Tag as ILayer; if (l != null && l.Visible != e.Node.Checked) { l.Visible = e.Node.Checked; if (_buddy != null) _buddy.Invalidate(); } };
            _tree.NodeMouseClick += (s, e) => { var h = OnMouseDown; if (h != null) h(this, new ITOCControlEvents_OnMouseDownEvent(e.Button == MouseButtons.Right ? 2 : 1, 0, e.X, e.Y)); };
        }

        public void BeginInit() { }
        public void EndInit() { }
        public AxHost.State OcxState { get; set; }
        /// <summary>
        /// The border style is only stored; this control draws no border whatever its value.
        /// </summary>
        public esriControlsBorderStyle BorderStyle { get; set; }
        public object Object { get { return this; } }
        public new event ITOCControlEvents_Ax_OnMouseDownEventHandler OnMouseDown;

        public void SetBuddyControl(object buddy)
        {
            _buddy = buddy as AxMapControl ?? throw new ArgumentException("the buddy must be a map control");
            _buddy.OnViewRefreshed += (s, e) => Fill();
            Fill();
        }

        /// <summary>
        /// Only the map, its layers and their sublayers become nodes here; ArcGIS also lists legend
        /// classes and headings under each layer.
        /// </summary>
        private void Fill()
        {
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            var map = (MapClass)_buddy.Map;
            Func<ILayer, TreeNode> node = null;
            node = l =>
            {
                var n = new TreeNode(l.Name ?? "") { Tag = l, Checked = l.Visible };
                var c = l as ICompositeLayer;
                if (c != null) for (int i = 0; i < c.Count; i++) n.Nodes.Add(node(c.get_Layer(i)));
                return n;
            };
            var root = new TreeNode(map.Name ?? "Layers") { Tag = map, Checked = true };
            foreach (var l in map.Layers) root.Nodes.Add(node(l));
            _tree.Nodes.Add(root);
            root.ExpandAll();
            _tree.EndUpdate();
        }

        /// <summary>What lies at a point of the control: the map, a layer, or nothing.</summary>
        public void HitTest(int x, int y, ref esriTOCControlItem itemType, ref IBasicMap basicMap, ref ILayer layer, ref object unk, ref object data)
        {
            var n = _tree.GetNodeAt(x, y);
            itemType = esriTOCControlItem.esriTOCControlItemNone; layer = null; unk = null; data = null;
            if (n == null || _buddy == null) return;
            basicMap = _buddy.Map;
            // Heading and legend class items are never reported, because the tree holds no such
            // nodes.
            if (n.Tag is ILayer) { itemType = esriTOCControlItem.esriTOCControlItemLayer; layer = (ILayer)n.Tag; }
            else itemType = esriTOCControlItem.esriTOCControlItemMap;
        }
    }

    public interface IHookHelper
    {
        object Hook { get; set; }
        IActiveView ActiveView { get; }
        IMap FocusMap { get; }
    }

    public interface IHookHelper2 : IHookHelper { IExtensionManager ExtensionManager { get; } }

    /// <summary>Gives tools the map of the control they are hooked to; its extension manager offers snapping.</summary>
    public class HookHelperClass : IHookHelper2, IExtensionManager
    {
        private SnappingEnvironmentImpl _snapping;
        public object Hook { get; set; }
        internal AxMapControl MapControl { get { return Hook as AxMapControl; } }
        public IActiveView ActiveView { get { return MapControl == null ? null : MapControl.ActiveView; } }
        public IMap FocusMap { get { return MapControl == null ? null : MapControl.Map; } }
        public IExtensionManager ExtensionManager { get { return this; } }

        /// <summary>The snapping environment ({E07B4C52-C894-4558-B8D4-D4050018D1DA}) is the only extension.</summary>
        public IExtension FindExtension(object nameOrID)
        {
            var key = nameOrID is IUID ? Convert.ToString(((IUID)nameOrID).Value) : Convert.ToString(nameOrID);
            if (!string.Equals(key, "{E07B4C52-C894-4558-B8D4-D4050018D1DA}", StringComparison.OrdinalIgnoreCase) && !string.Equals(key, "Snapping", StringComparison.OrdinalIgnoreCase)) return null;
            return _snapping ?? (_snapping = new SnappingEnvironmentImpl(this));
        }
    }

    [Flags] public enum esriSnappingType { esriSnappingTypeNone = 0, esriSnappingTypePoint = 1, esriSnappingTypeEndpoint = 2, esriSnappingTypeVertex = 4, esriSnappingTypeEdge = 8, esriSnappingTypeIntersection = 64 }
    [Flags] public enum esriSnappingTipType { esriSnappingTipTypeNone = 0, esriSnappingTipTypeLayer = 1, esriSnappingTipTypeType = 2 }

    public interface ISnappingResult { IPoint Location { get; } esriSnappingType Type { get; } }
    public interface IPointSnapper { ISnappingResult Snap(IPoint point); }

    public interface ISnappingEnvironment
    {
        esriSnappingType SnappingType { get; set; }
        bool Enabled { get; set; }
        bool ShowSnapTips { get; set; }
        bool IgnoreIMSLayers { get; set; }
        double Tolerance { get; set; }
        esriSnappingTipType SnapTipType { get; set; }
        ITextSymbol SnapTipSymbol { get; set; }
        IPointSnapper PointSnapper { get; }
    }

    public interface ISnappingFeedback
    {
        void Initialize(object hook, ISnappingEnvironment snappingEnv, bool showTip);
        void Update(ISnappingResult result, int hdc);
    }

    internal class SnappingResultImpl : ISnappingResult { public IPoint Location { get; internal set; } public esriSnappingType Type { get; internal set; } }

    /// <summary>Snaps to the points, vertices and edges of the map's visible feature layers within a tolerance in pixels.</summary>
    internal class SnappingEnvironmentImpl : ISnappingEnvironment, IPointSnapper, IExtension
    {
        private readonly HookHelperClass _hook;
        internal SnappingEnvironmentImpl(HookHelperClass hook) { _hook = hook; Tolerance = 10; }
        public string Name { get { return "Snapping"; } }
        public esriSnappingType SnappingType { get; set; }
        public bool Enabled { get; set; }
        public bool ShowSnapTips { get; set; }
        public bool IgnoreIMSLayers { get; set; }
        public double Tolerance { get; set; }
        public esriSnappingTipType SnapTipType { get; set; }
        public ITextSymbol SnapTipSymbol { get; set; }
        public IPointSnapper PointSnapper { get { return this; } }

        public ISnappingResult Snap(IPoint point)
        {
            var map = _hook.FocusMap as MapClass;
            if (!Enabled || map == null || point == null || point.IsEmpty) return null;
            var b = map.Extent; var size = map.Display.DeviceSize();
            double tol = b.IsEmpty ? Tolerance : Tolerance * b.Width / Math.Max(1, size.Width);
            var q = Nts.Of(point);
            var env = new EnvelopeClass(); env.PutCoords(point.X - tol, point.Y - tol, point.X + tol, point.Y + tol);
            NG.Coordinate best = null; double bestD = tol; esriSnappingType bestType = esriSnappingType.esriSnappingTypeNone;
            foreach (var fl in map.AllLayers().OfType<FeatureLayer>().Where(l => l.Visible && l.FeatureClass != null))
            {
                var cursor = fl.Search(new SpatialFilterClass { Geometry = env, SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects }, false);
                for (var f = cursor.NextFeature(); f != null; f = cursor.NextFeature())
                {
                    var g = Nts.Of(f.Shape);
                    bool pointLike = g.Dimension == NG.Dimension.Point;
                    if ((SnappingType & (esriSnappingType.esriSnappingTypePoint | esriSnappingType.esriSnappingTypeVertex | esriSnappingType.esriSnappingTypeEndpoint)) != 0)
                        foreach (var c in g.Coordinates)
                        {
                            double d = c.Distance(q.Coordinate);
                            if (d <= bestD) { bestD = d; best = c; bestType = pointLike ? esriSnappingType.esriSnappingTypePoint : esriSnappingType.esriSnappingTypeVertex; }
                        }
                    if (best == null && !pointLike && (SnappingType & esriSnappingType.esriSnappingTypeEdge) != 0)
                    {
                        var line = g.Dimension == NG.Dimension.Surface ? g.Boundary : g;
                        var c = NetTopologySuite.Operation.Distance.DistanceOp.NearestPoints(line, q)[0];
                        double d = c.Distance(q.Coordinate);
                        if (d <= bestD) { bestD = d; best = c; bestType = esriSnappingType.esriSnappingTypeEdge; }
                    }
                }
            }
            if (best == null) return null;
            var location = new PointClass { SpatialReference = point.SpatialReference }; location.PutCoords(best.X, best.Y);
            return new SnappingResultImpl { Location = location, Type = bestType };
        }
    }

    /// <summary>Marks the snapped location on the map control.</summary>
    public class SnappingFeedbackClass : ISnappingFeedback
    {
        private AxMapControl _control;
        public void Initialize(object hook, ISnappingEnvironment snappingEnv, bool showTip) { _control = hook as AxMapControl; }
        /// <summary>
        /// The hdc argument is ignored; the mark is drawn on the control's own graphics rather than
        /// on the given device context.
        /// </summary>
        public void Update(ISnappingResult result, int hdc)
        {
            if (_control == null || !_control.IsHandleCreated) return;
            _control.Refresh();
            if (result == null) return;
            int x, y; _control.Map.Display().FromMapPoint(result.Location, out x, out y);
            using (var g = _control.CreateGraphics()) g.DrawRectangle(Pens.Magenta, x - 4, y - 4, 8, 8);
        }
    }

    internal static class MapExt { internal static DisplayImpl Display(this IMap map) { return ((MapClass)map).Display; } }

    /// <summary>Common part of the built-in commands and tools: they act on the map control they are created on.</summary>
    public abstract class ControlsToolBase : ICommand, ITool
    {
        internal AxMapControl Control;
        public virtual string Name { get { return GetType().Name; } }
        public virtual string Caption { get { return Name; } }
        public bool Enabled { get { return Control != null; } }
        public void OnCreate(object hook) { Control = hook as AxMapControl ?? throw new ArgumentException("the hook must be a map control"); }
        public virtual void OnClick() { }
        public virtual void OnMouseDown(int button, int shift, int x, int y) { }
        public virtual void OnMouseMove(int button, int shift, int x, int y) { }
        public virtual void OnMouseUp(int button, int shift, int x, int y) { }
        public bool Deactivate() { return true; }

        internal void Zoom(int x, int y, double factor)
        {
            var e = Control.Extent; if (e.IsEmpty) return;
            var p = Control.Map.Display().ToMapPoint(x, y);
            e.Expand(factor, factor, true); e.CenterAt(p); Control.Extent = e;
        }
    }

    public interface ControlsMapZoomInTool : ICommand, ITool { }
    public interface ControlsMapZoomOutTool : ICommand, ITool { }
    public interface ControlsMapPanTool : ICommand, ITool { }
    public interface ControlsMapIdentifyTool : ICommand, ITool { }
    public interface ControlsMapMeasureTool : ICommand, ITool { }
    public interface ControlsSelectTool : ICommand, ITool { }
    public interface ControlsAddDataCommand : ICommand { }
    public interface ControlsSaveAsDocCommand : ICommand { }

    /// <summary>A click halves the visible extent around the clicked point.</summary>
    public class ControlsMapZoomInToolClass : ControlsToolBase, ControlsMapZoomInTool
    {
        /// <summary>
        /// Only a click zooms in here; ArcGIS also zooms to a rectangle dragged with this tool.
        /// </summary>
        public override void OnMouseDown(int button, int shift, int x, int y) { if (button == 1) Zoom(x, y, 0.5); }
    }

    /// <summary>A click doubles the visible extent around the clicked point.</summary>
    public class ControlsMapZoomOutToolClass : ControlsToolBase, ControlsMapZoomOutTool
    {
        /// <summary>
        /// Only a click zooms out here; ArcGIS also zooms out by a rectangle dragged with this
        /// tool.
        /// </summary>
        public override void OnMouseDown(int button, int shift, int x, int y) { if (button == 1) Zoom(x, y, 2); }
    }

    /// <summary>Dragging moves the visible extent.</summary>
    public class ControlsMapPanToolClass : ControlsToolBase, ControlsMapPanTool
    {
        private IPoint _from;
        public override void OnMouseDown(int button, int shift, int x, int y) { if (button == 1) _from = Control.Map.Display().ToMapPoint(x, y); }
        /// <summary>
        /// The extent moves once, when the button is released; ArcGIS moves the map with the mouse
        /// while it is dragged.
        /// </summary>
        public override void OnMouseUp(int button, int shift, int x, int y)
        {
            if (_from == null) return;
            var to = Control.Map.Display().ToMapPoint(x, y);
            var e = Control.Extent; e.Offset(_from.X - to.X, _from.Y - to.Y); Control.Extent = e;
            _from = null;
        }
    }

    /// <summary>A click shows the attributes of the features at the clicked point.</summary>
    public class ControlsMapIdentifyToolClass : ControlsToolBase, ControlsMapIdentifyTool
    {
        public override void OnMouseDown(int button, int shift, int x, int y)
        {
            if (button != 1) return;
            var text = string.Join(Environment.NewLine, ControlsSelectToolClass.At(Control, x, y).Select(t =>
            {
                var f = t.Item2;
                var values = Enumerable.Range(0, f.Fields.FieldCount).Where(i => f.Fields.get_Field(i).Type != esriFieldType.esriFieldTypeGeometry).Select(i => f.Fields.get_Field(i).Name + " = " + f.get_Value(i));
                return t.Item1.Name + " [" + f.OID + "]: " + string.Join(", ", values);
            }));
            // The attributes appear in a message box here, while ArcGIS opens its identify window
            // listing the features found.
            MessageBox.Show(Control, text.Length == 0 ? "No feature found." : text, "Identify");
        }
    }

    /// <summary>Two clicks show the distance between the clicked points.</summary>
    public class ControlsMapMeasureToolClass : ControlsToolBase, ControlsMapMeasureTool
    {
        private IPoint _from;
        /// <summary>
        /// Only the straight distance between two clicks, in map units, is given here; the ArcGIS
        /// measure tool also measures lines, areas and features in a window of its own.
        /// </summary>
        public override void OnMouseDown(int button, int shift, int x, int y)
        {
            if (button != 1) return;
            var p = Control.Map.Display().ToMapPoint(x, y);
            if (_from == null) { _from = p; return; }
            var d = Math.Sqrt(Math.Pow(p.X - _from.X, 2) + Math.Pow(p.Y - _from.Y, 2));
            _from = null;
            MessageBox.Show(Control, "Distance: " + d.ToString("0.###"), "Measure");
        }
    }

    /// <summary>A click selects the features at the clicked point in the feature layers.</summary>
    public class ControlsSelectToolClass : ControlsToolBase, ControlsSelectTool
    {
        internal static List<Tuple<ILayer, IFeature>> At(AxMapControl control, int x, int y)
        {
            var map = (MapClass)control.Map;
            var p = map.Display.ToMapPoint(x, y);
            double tol = 3 * (map.Extent.IsEmpty ? 1 : map.Extent.Width / Math.Max(1, control.ClientSize.Width));
            var env = new EnvelopeClass(); env.PutCoords(p.X - tol, p.Y - tol, p.X + tol, p.Y + tol);
            var found = new List<Tuple<ILayer, IFeature>>();
            foreach (var fl in map.AllLayers().OfType<FeatureLayer>().Where(l => l.Visible && l.FeatureClass != null))
            {
                var c = fl.Search(new SpatialFilterClass { Geometry = env, SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects }, false);
                for (var f = c.NextFeature(); f != null; f = c.NextFeature()) found.Add(Tuple.Create((ILayer)fl, f));
            }
            return found;
        }

        /// <summary>
        /// Only a click selects here, and it replaces each layer's selection; ArcGIS also selects
        /// with a dragged rectangle.
        /// </summary>
        public override void OnMouseDown(int button, int shift, int x, int y)
        {
            if (button != 1) return;
            var hits = At(Control, x, y);
            foreach (var fl in ((MapClass)Control.Map).AllLayers().OfType<FeatureLayer>())
                fl.SelectionSet = fl.NewSet(hits.Where(h => h.Item1 == fl).Select(h => h.Item2.OID));
            foreach (var h in hits) Control.FlashShape(h.Item2.Shape, 1, 100);
        }
    }

    /// <summary>Adds shapefiles chosen in a file dialog to the map as feature layers.</summary>
    public class ControlsAddDataCommandClass : ControlsToolBase, ControlsAddDataCommand
    {
        /// <summary>
        /// Only shapefiles can be chosen here, while the ArcGIS add data command browses many kinds
        /// of data.
        /// </summary>
        public override void OnClick()
        {
            using (var dialog = new OpenFileDialog { Filter = "Shapefile (*.shp)|*.shp", Multiselect = true })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                foreach (var file in dialog.FileNames)
                {
                    var ws = (IFeatureWorkspace)new ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass().OpenFromFile(System.IO.Path.GetDirectoryName(file), 0);
                    Control.Map.AddLayer(new FeatureLayerClass { FeatureClass = ws.OpenFeatureClass(System.IO.Path.GetFileNameWithoutExtension(file)), Visible = true });
                }
            }
        }
    }

    /// <summary>Map documents (.mxd) cannot be written by this stand-in.</summary>
    public class ControlsSaveAsDocCommandClass : ControlsToolBase, ControlsSaveAsDocCommand
    {
        /// <summary>
        /// ArcGIS writes the map document to a chosen file; here every click throws.
        /// </summary>
        public override void OnClick() { throw new NotSupportedException("saving map documents is not supported by this stand-in"); }
    }
}
