/*
 * Turns mouse events from a 3D scene into point picks, distance and area measurements, line and
 * area sketches, and box selection, and draws temporary markers for each step. Scene must be set
 * first: its setter attaches GUIEventHandler_EventHandle, and almost every method reads Scene.
 * SwitchViewMouseMode picks the mode. Each accepted click appends a world point to
 * _tempClickPoints and a model point to _tempClickModelPoints. Mouse moves append a trailing
 * preview point, _tempMovePoint, and update callbacks on the temporary geometry re-read that list
 * each frame. A double-click finishes the session through StopMeasure or StopDraw. Results go out
 * through the public delegate fields, built by GetMeasureResult and GetDrawResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Base.Extend;
using Osg;
using OsgViewer;
using OsgGA;
using OsgUtil;
using DRAMELIO.RT.OsgData.Entity;
using DRAMELIO.RT.Viewer.Util;
using DRAMELIO.RT.Viewer.Properties;
using DRAMELIO.RT.OsgData;

namespace DRAMELIO.RT.Viewer
{
    public partial class Uc3DView : DevExpress.XtraEditors.XtraUserControl
    {
        //视图旋转委托
        public delegate void CadViewMove(float dx, float dy);

        //视图缩放委托
        public delegate void CadViewScale(int scale);

        //在模型上拾取坐标点的委托
        public delegate void GetPickPoint(string dataName, double x, double y, double z);

        //在模型上拾取坐标点的委托
        public delegate void GetClickPointInfo(
            string dataName,
            string srs, 
            double x,
            double y, 
            double z);

        //框选模型委托
        public delegate void ShowOrHideBoundingBox(string name, string path, List<string> showChildNodeName, List<string> hideChildNodeName);

        //量测虚拟场景图层委托
        public delegate void UpdateMeasureResult(MeasureResult measureResult);

        //绘制虚拟场景图层委托
        public delegate void UpdateDrawResult(DrawResult drawResult);

        //获取当前工作项名称委托
        public delegate void GetCurrentCheckName(string dataName);

        /// <summary>
        /// Raised on a middle-button drag with the pixel offset since the previous drag event, not
        /// since the press.
        /// </summary>
        public CadViewMove CadViewMoveEvent;

        /// <summary>
        /// Raised with -1 for each scroll-up step and +1 for each scroll-down step; the view itself
        /// is not zoomed here.
        /// </summary>
        public CadViewScale CadViewScaleEvent;

        /// <summary>
        /// Raised by DrawSelect after a box selection, with the distinct node names caught by the
        /// box as the third argument and null as the fourth.
        /// </summary>
        public ShowOrHideBoundingBox ShowOrHideBoundingBoxEvent;

        private Scene _scene;
        /// <summary>
        /// Stamped on every left-button press; a release more than 0.2 s later counts as a drag and
        /// is ignored outside select mode.
        /// </summary>
        private DateTime _lastClickTime;
        /// <summary>
        /// World-space points of the current session, in click order. While the cursor moves, the
        /// last entry may be _tempMovePoint. A click made after a move leaves that point before the
        /// new click until the next move removes it, so readers drop it by value or by reference.
        /// </summary>
        private List<Vec3d> _tempClickPoints = new List<Vec3d>();
        /// <summary>
        /// Model-space twin of each accepted click; preview points are never added here, so it can
        /// be shorter than _tempClickPoints.
        /// </summary>
        private List<Vec3d> _tempClickModelPoints = new List<Vec3d>();
        private string _tempPointMarkName = "tempPointMark";
        private string _tempLineName = "tempLine";
        /// <summary>
        /// Layer names of the per-click vertex dots; ResetMouseMode removes these layers before
        /// clearing the list.
        /// </summary>
        private List<string> _tempGeometryNames = new List<string>();
        /// <summary>
        /// Non-null once the session's line layer exists; the click handlers then skip rebuilding
        /// it and rely on the line's update callback to follow new points.
        /// </summary>
        private Geometry _tempLine;
        private Vec3d _tempMovePoint = null;
        private Geometry _tempPolygon;
        private string _tempPolygonName = "tempPolygon";
        /// <summary>
        /// Translucent rectangle shared by the overlay camera from CreateBoxCamera and the
        /// select-mode drag handler, which rewrites its vertices in window pixels.
        /// </summary>
        private Geometry _geomSelectBox = new Geometry();
        private string _tempMeasureTextMark = "tempMeasureText";
        /// <summary>
        /// Name of the layer hit by the last accepted release; result methods read its ModelLayer
        /// metadata for the SRS, and it can be "" or null after a miss.
        /// </summary>
        private string _lastClickModelName = "";
        /// <summary>
        /// Window position of the last select-mode or middle-button press. Middle-button drags
        /// overwrite it after each event so that drag offsets stay incremental.
        /// </summary>
        private float clickX;
        private float clickY;

        /// <summary>
        /// 鼠标点击回传委托
        /// </summary>
        public GetPickPoint AddMessagePointEvent;

        /// <summary>
        /// Raised on each accepted release in AddPrecisionPoint mode with the hit layer name and
        /// model coordinates.
        /// </summary>
        public GetPickPoint AddPrecisionEvent;

        /// <summary>
        /// Raised on every accepted release that produced a model coordinate, before any
        /// mode-specific work, with the layer's SRS or "".
        /// </summary>
        public GetClickPointInfo GetClickPointEvent;

        /// <summary>
        /// Receives a fresh MeasureResult after each point pick and after qualifying distance or
        /// area clicks.
        /// </summary>
        public UpdateMeasureResult UpdateMeasureResultEvent;

        public UpdateDrawResult UpdateDrawResultEvent;

        /// <summary>
        /// Invoked with no null check in the DrawLine and DrawArea branches, so it must be assigned
        /// before those modes are used.
        /// </summary>
        public GetCurrentCheckName GetCurrentCheckNameEvent;

        /// <summary>
        /// 3d视口
        /// </summary>
        public Scene Scene
        {
            get => _scene;
            set
            {
                // The field is stored even for null, so a null value detaches nothing; only a
                // non-null scene gets the handler attached.
                _scene = value;

                if (value == null) return;

                _scene.GUIEventHandler.EventHandle
                    += GUIEventHandler_EventHandle;
            }
        }

        /// <summary>
        /// 鼠标模式
        /// </summary>
        public Enum.EnumMouseMode MouseMode
        {
            get => _mouseMode;
        }

        private Enum.EnumMouseMode _mouseMode = Enum.EnumMouseMode.Default;

        public Uc3DView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 改变3D视口展示的模式
        /// </summary>
        ///  <param name="cursor">鼠标样式</param>
        public void SwitchViewMouseMode(
            Enum.EnumMouseMode mouseMode,
            Cursor cursor = null)
        {
            // Resetting first discards the previous session's points and temporary layers, so
            // switching modes never carries points over.
            ResetMouseMode();

            // Every interactive mode listed gets the reversed crosshair and loses double-click
            // focus, so double-clicks can end a session instead of moving the camera. All other
            // modes, DrawLine and DrawArea among them, take the default branch.
            switch (mouseMode)
            {
                case Enum.EnumMouseMode.AddMessagePoint:
                case Enum.EnumMouseMode.AddPrecisionPoint:
                    Scene.Cursor = GraphicsWindow.MouseCursor.CrossReverse;
                    Scene.Enabled2ClickFocus = false;
                    break;
                case Enum.EnumMouseMode.PickPointMeasure:
                    Scene.Cursor = GraphicsWindow.MouseCursor.CrossReverse;
                    Scene.Enabled2ClickFocus = false;
                    break;
                case Enum.EnumMouseMode.DistanceMeasure:
                    Scene.Cursor = GraphicsWindow.MouseCursor.CrossReverse;
                    Scene.Enabled2ClickFocus = false;
                    break;
                case Enum.EnumMouseMode.AreaMeasure:
                    Scene.Cursor = GraphicsWindow.MouseCursor.CrossReverse;
                    Scene.Enabled2ClickFocus = false;
                    break;
                case Enum.EnumMouseMode.SelectModel:
                    Scene.Cursor = GraphicsWindow.MouseCursor.CrossReverse;
                    Scene.Enabled2ClickFocus = false;
                    break;
                default:
                    Scene.Cursor = GraphicsWindow.MouseCursor.None;
                    Scene.Enabled2ClickFocus = true;
                    break;
            }

            // Set after ResetMouseMode, which forces Default, so the new mode is the one that
            // sticks.
            _mouseMode = mouseMode;
        }

        /// <summary>
        /// 重置鼠标状态
        /// </summary>
        public void ResetMouseMode()
        {
            _mouseMode = Enum.EnumMouseMode.Default;
            _tempLine = null;
            _tempClickPoints.Clear();
            _tempClickModelPoints.Clear();
            _tempMovePoint = null;
            _tempPolygon = null;

            // Collects the per-click dot names and the four fixed temporary layer names so that
            // one RemoveLayers call removes them all. The name list is cleared only afterwards, so
            // no dot layer is left behind.
            List<string> markNames = new List<string>();
            markNames.AddRange(_tempGeometryNames);
            markNames.Add(_tempPointMarkName);
            markNames.Add(_tempLineName);
            markNames.Add(_tempPolygonName);
            markNames.Add(_tempMeasureTextMark);

            // _lastClickModelName is kept here, so later SRS lookups still use the last picked
            // model; ResetView is the method that clears it.
            Scene.RemoveLayers(markNames);
            _tempGeometryNames.Clear();
        }

        /// <summary>
        /// 重置需要量测的数据（点、线、面 会话状态下的）
        /// </summary>
        public void ResetView()
        {
            _tempLine = null;
            _tempPolygon = null;
            _tempClickPoints.Clear();
            _tempClickModelPoints.Clear();
            _tempGeometryNames.Clear();
            _tempMovePoint = null;
            _lastClickModelName = null;

            // Unlike ResetMouseMode, this calls Scene.ClearLayers rather than removing only the
            // named temporary layers. The following mode switch still restores the default cursor
            // and double-click focus.
            Scene.ClearLayers();

            SwitchViewMouseMode(Enum.EnumMouseMode.Default);
        }

        /// <summary>
        /// 在三维屏幕上渲染
        /// </summary>
        /// <param name="addToView">是否添加到虚拟空间当中，默认为是</param>
        public MarkLayer DrawPointMarker(
            double x,
            double y,
            double z,
            System.Drawing.Image image,
            Color textColor,
            string layerName,
            string markerName = "",
            string displayText = "",
            float symbolize = 20,
            float textSize = 20,
            EnumAlignmentType alignmentType = EnumAlignmentType.BottomCenter,
            bool alwaysVisble = false,
            float offsetZ = 1.2f,
            bool addToView = true)
        {
            // A null text becomes empty, and carriage returns are dropped so a "\r\n" line break
            // becomes a single newline in the label.
            displayText = (displayText ?? "").Replace("\r", "");

            // Auto-naming tries marker0, marker1 and so on until a name is not held by an existing
            // MarkLayer. If marker0 and marker1 are MarkLayers, the loop ends on marker2. A name
            // held by a layer of another type is accepted as is.
            if (string.IsNullOrWhiteSpace(markerName))
            {
                markerName = "marker0";
                int i = 1;
                while (Scene.ContainsLayer(markerName)
                    && Scene.GetLayer(markerName) is MarkLayer)
                {
                    markerName = string.Format("marker{0}", i);
                    i++;
                }
            }

            //默认查找最近点击模型中是否包含元数据文件
            //如果找不到就使用第一个模型
            IOsgLayer layer;
            ModelLayer modelLayer= null;
            if (Scene.ContainsLayer(_lastClickModelName)
                && (Scene.GetLayer(_lastClickModelName) as ModelLayer) is ModelLayer && (modelLayer = Scene.GetLayer(_lastClickModelName) as ModelLayer).MetadataInfo != null)
            {
                layer = modelLayer;
            }
            else
            {
                var layers = Scene.GetLayers(v => (v.Value as ModelLayer) is ModelLayer model && model.MetadataInfo != null);
                if (layers.Count() > 0)
                    layer = (ModelLayer)layers.First().Value;
            }
            // Builds Switch → AutoTransform → PositionAttitudeTransform, which holds a scaled
            // billboard image and an optional scaled text node.
            var pat = new PositionAttitudeTransform();
            pat.PivotPoint = new Vec3d();
            pat.Position = new Vec3d();

            var geometry = image.ToGeometry(textColor, alignmentType, alwaysVisble);

            var billboard = new Billboard();
            // POINT_ROT_EYE keeps the image facing the viewer as the camera orbits.
            billboard.mode = Billboard.Mode.POINT_ROT_EYE;
            billboard.AddDrawable(geometry);

            // The AutoTransform below scales to screen, so symbolize works as a screen-space size
            // multiplier for the icon.
            var imageMatrixMatrix =
                new MatrixTransform(
                    Matrixf.Scale(symbolize, symbolize, symbolize));
            imageMatrixMatrix.AddChild(billboard);
            pat.AddChild(imageMatrixMatrix);


            if (!string.IsNullOrWhiteSpace(displayText))
            {
                // The text is placed inside a transform scaled by symbolize, so offsetZ is in icon
                // units. With the defaults, 1.2 × 20 puts the label 24 units above the icon's
                // origin.
                var textNode =
                    GeometryExt.CreateText(
                        displayText, new Vec3f(0, offsetZ, 0), textColor, textSize,
                        alwaysVisble);

                var textMatrix =
                    new MatrixTransform(
                        Matrixf.Scale(symbolize, symbolize, symbolize));

                textMatrix.AddChild(textNode);
                pat.AddChild(textMatrix);
            }

            var worldMatrix = new AutoTransform()
            {
                Scale = new Vec3d(1, 1, 1),
                Position = new Vec3d(x, y, z)
            };

            worldMatrix.AddChild(pat);
            worldMatrix.AutoScaleToScreen = true;
            worldMatrix.autoRotateMode = AutoTransform.AutoRotateMode.ROTATE_TO_SCREEN;
            
            // The AutoTransform, the Switch and the layer all carry markerName, so a later call
            // with the same name targets the same layer. The point-pick handler relies on this by
            // always passing the fixed temporary marker name.
            worldMatrix.Name = markerName;
            var switchNode = new Switch();
            switchNode.AddChild(worldMatrix);
            switchNode.Name = markerName;

            // The bounding sphere is centred on the marker position with radius symbolize; each
            // coordinate is rounded to 15 decimals and then narrowed to float.
            var markLayer =
                new MarkLayer(markerName,
                    switchNode,
                    new BoundingSpheref(new Vec3f((float)System.Math.Round(x, 15),  (float)System.Math.Round(y, 15), (float)System.Math.Round(z, 15)), symbolize));
            // With addToView false the layer is only built and returned, and the caller decides
            // when to load it.
            if(addToView)
            Scene.LoadOrUpdateLayer(
                new[] { markLayer });

            return markLayer;
        }

        /// <summary>
        /// 显示临时点坐标
        /// </summary>
        private string DrawPointByWordCoord(double x, double y, double z, Color color, float size, string markerName = "", bool alwaysVisble = true)
        {
            var geode = new Geode();
            // The sphere sits at the origin and the AutoTransform below places it and scales it to
            // screen, so size sets an on-screen radius. The click handlers use 5 for vertex dots.
            var sp_shape = new Sphere(new Vec3f(0, 0, 0), size);

            var sp = new ShapeDrawable(sp_shape);

            // Converts 0–255 channels to OSG's 0–1 range with alpha fixed at 1; Color.Green
            // (0,128,0) becomes (0, 0.502, 0, 1).
            sp.SetGeometryColor(new Vec4f(color.R / 255f, color.G / 255f, color.B / 255f, 1f));

            var state = sp.GetOrCreateStateSet();
            // Lighting is disabled so the dot keeps its flat colour from every angle.
            state.SetMode(GL.LIGHTING, StateAttribute.Values.OFF);
            sp.StateSet = state;
            geode.AddDrawable(sp);

            // The depth-test value has OVERRIDE without ON, which in OSG forces depth testing off.
            // Render bin 100 draws after the default opaque and transparent bins, so the dot shows
            // through the model.
            if (alwaysVisble)
            {
                var state2 = geode.GetOrCreateStateSet();
                state2.SetMode(GL.DEPTH_TEST,
                    StateAttribute.Values.OVERRIDE);
                state2.SetRenderBinDetails(100, "RenderBin");
                geode.StateSet = state2;
            }

            var worldMatrix = new AutoTransform()
            {
                Scale = new Vec3d(1, 1, 1),
                Position = new Vec3d(x, y, z)
            };
            worldMatrix.AddChild(geode);
            worldMatrix.AutoScaleToScreen = true;


            // Same marker-N search as DrawPointMarker. Click handlers pass "", so each vertex dot
            // gets a new name, which is returned and kept in _tempGeometryNames for removal.
            if (string.IsNullOrWhiteSpace(markerName))
            {
                markerName = "marker0";
                int i = 1;
                while (Scene.ContainsLayer(markerName)
                    && Scene.GetLayer(markerName) is MarkLayer)
                {
                    markerName = string.Format("marker{0}", i);
                    i++;
                }
            }
            
            worldMatrix.Name = markerName;
            var switchNode = new Switch();
            switchNode.AddChild(worldMatrix);
            switchNode.Name = markerName;

            var markLayer =
                new MarkLayer(markerName,
                    switchNode,
                    null);

            Scene.LoadOrUpdateLayer(
                new[] { markLayer });

            return markerName;
        }

        /// <summary>
        /// 按照模型坐标在三维场景下实时展示临时文字
        /// </summary>
        public string DrawDisplayTextByModelCoord(double x, double y, double z, string dislpayText, Color color, string nodeName, float size = 12.0f, float offsetX = 0f, float offsetY = 0f, float offsetZ = 0)
        {
            // Blank text adds nothing and returns "", so callers can't tell it apart from an empty
            // nodeName.
            if (string.IsNullOrWhiteSpace(dislpayText)) return "";
            var node = GeometryExt.CreateText(dislpayText, new Vec3f(offsetX, offsetY, offsetZ), color, size, true);

            //默认查找最近点击模型中是否包含元数据文件
            //如果找不到就使用第一个模型
            IOsgLayer layer;
            ModelLayer modelLayer = null;
            if (Scene.ContainsLayer(_lastClickModelName)
                && (Scene.GetLayer(_lastClickModelName) as ModelLayer) is ModelLayer && (modelLayer = Scene.GetLayer(_lastClickModelName) as ModelLayer).MetadataInfo != null)
            {
                layer = modelLayer;
            }
            else
            {
                var layers = Scene.GetLayers(v => (v.Value as ModelLayer) is ModelLayer model && model.MetadataInfo != null);
                if (layers.Count() > 0)
                    layer = (ModelLayer)layers.First().Value;
            }

            // The Switch, the transformed text node and the layer all share nodeName, which is
            // also returned to the caller.
            var parent = new Switch();
            parent.AddChild(node.TransformTo(new Vec3d(x, y, z), true, nodeName));
            parent.Name = nodeName;

            var markLayer = new MarkLayer(nodeName, parent, null);
            Scene.LoadOrUpdateLayer(new[] { markLayer });
            return nodeName;
        }

        /// <summary>
        /// Builds a HUD camera whose only child draws _geomSelectBox. It must be added to the
        /// viewer by the caller for the selection rectangle to appear.
        /// </summary>
        public Camera CreateBoxCamera(Viewport viewport)
        {
            var res = new Camera();

            //Set the projection matrix  
            var matrix2 = Matrix.Ortho2D(0, viewport.Width, 0, viewport.Height);
            // Ortho2D over the viewport's pixel size makes one unit equal one window pixel,
            // matching the ea.X/ea.Y values the drag handler writes into the box.
            res.ProjectionMatrix = matrix2;

            //Set the view to absolute reference frame so that
            //subgraphs aren't culled unintentionally  
            res.SetReferenceFrame(Transform.ReferenceFrame.ABSOLUTE_RF);
            res.SetViewMatrixIdentity();

            //Only clear the depth buffer   
            res.SetClearMask(GL.DEPTH_BUFFER_BIT);
            //Draw this camera after others  
            res.SetRenderOrder();
            //Don't catch mouse events  
            res.SetAllowEventFocus(false);


            //Add node to be drawn here  
            var geode = new Geode();
            res.AddChild(geode);

            geode.AddDrawable(_geomSelectBox);

            var matrix = geode.GetOrCreateStateSet();
            // Blending and the transparent bin are forced on and lighting forced off, so the
            // 20%-alpha grey quad tints the scene without being lit.
            matrix.SetMode(GL.BLEND, StateAttribute.Values.ON | StateAttribute.Values.OVERRIDE);
            matrix.SetRenderingHint(StateSet.RenderingHint.TRANSPARENT_BIN);
            matrix.SetMode(GL.LIGHTING, StateAttribute.Values.OFF | StateAttribute.Values.OVERRIDE);

            // The 100×100 quad is a placeholder until the first drag. z = -0.1 lies inside
            // Ortho2D's -1…1 depth range, so the quad is not clipped.
            var vertices = new Vec3Array();
            var zValue = -0.1f;
            vertices.push_back(new Vec3f(0, 0, zValue));
            vertices.push_back(new Vec3f(100, 0, zValue));
            vertices.push_back(new Vec3f(100, 100, zValue));
            vertices.push_back(new Vec3f(0, 100, zValue));
            _geomSelectBox.SetVertexArray(vertices);

            var colors = new Vec4Array();
            colors.push_back(new Vec4f(0.8f, 0.8f, 0.8f, 0.2f));
            _geomSelectBox.SetColorArray(colors, Osg.Array.Binding.BIND_OVERALL);

            var indices = new DrawArrays(PrimitiveSet.Mode.QUADS, 0, 4);
            _geomSelectBox.AddPrimitiveSet(indices);

            // The box starts hidden; a select-mode drag shows it and the release hides it again.
            _geomSelectBox.SetNodeHideMask();

            return res;
        }

        public void StopMeasure()
        {
            // Only the three measure modes are finished here; in any other mode the call returns
            // and leaves mode and focus as they are.
            if (_mouseMode != Enum.EnumMouseMode.PickPointMeasure && _mouseMode != Enum.EnumMouseMode.DistanceMeasure && _mouseMode != Enum.EnumMouseMode.AreaMeasure)
                return;
            switch (_mouseMode)
            {
                // The mode is switched to Default before redrawing so DrawMeasureLine skips the
                // preview point. With finish = true the line gets no update callback and stays
                // fixed with its height and horizontal guides.
                case Enum.EnumMouseMode.DistanceMeasure:
                    _mouseMode = Enum.EnumMouseMode.Default;
                    DrawMeasureLine(true, true);
                    break;
                case Enum.EnumMouseMode.AreaMeasure:
                    _mouseMode = Enum.EnumMouseMode.Default;
                    // Appends the first point again so the frozen outline closes. [A, B, C, M]
                    // becomes [A, B, C, M, A], and the drawing skips M, giving A-B-C-A.
                    if (_tempClickPoints.Count > 0)
                        _tempClickPoints.Add(_tempClickPoints[0]);
                    DrawMeasureLine(true);
                    break;
                default:
                    _mouseMode = Enum.EnumMouseMode.Default;
                    break;
            }
            // Restores double-click camera focus. The session's points and layers stay until the
            // next reset, so results can still be read.
            Scene.Enabled2ClickFocus = true;
        }

        public void StopDraw()
        {
            // Finishes DrawLine, DrawArea and AddMessagePoint; other modes return untouched.
            if (_mouseMode != Enum.EnumMouseMode.DrawLine && _mouseMode != Enum.EnumMouseMode.DrawArea
                && _mouseMode != Enum.EnumMouseMode.AddMessagePoint) return ;
            switch (_mouseMode)
            {
                // With the mode already Default, DrawLine drops the preview point. Any later
                // GetDrawResult call returns no geometry because its switch sees Default, so
                // results must be read before stopping.
                case Enum.EnumMouseMode.DrawLine:
                    _mouseMode = Enum.EnumMouseMode.Default;
                    DrawLine(true);
                    break;
                case Enum.EnumMouseMode.DrawArea:
                    _mouseMode = Enum.EnumMouseMode.Default;
                    // Closes the ring like StopMeasure. CreateMeasurePolygon(false) then draws a
                    // fixed polygon without the preview point and without an update callback.
                    if (_tempClickPoints.Count > 0)
                        _tempClickPoints.Add(_tempClickPoints[0]);
                    CreateMeasurePolygon(false);
                    break;
                default:
                    _mouseMode = Enum.EnumMouseMode.Default;
                    break;
            }
            Scene.Enabled2ClickFocus = true;
        }

        public MeasureResult GetMeasureResult(Vec3d pickPoint = null)
        {
            // Works on a copy so _tempClickPoints keeps its preview point for the live drawing;
            // the removal drops the first entry that compares equal to _tempMovePoint.
            List<Vec3d> clickPoints = new List<Vec3d>();
            clickPoints.AddRange(_tempClickPoints);
            if (clickPoints.Contains(_tempMovePoint))
                clickPoints.Remove(_tempMovePoint);
            // Closing the ring makes Distance the perimeter in AreaMeasure; this indexing requires
            // at least one recorded point.
            if (_mouseMode == Enum.EnumMouseMode.AreaMeasure)
            {
                clickPoints.Add(_tempClickPoints[0]);
            }

            MeasureResult result = new MeasureResult();
            // Points reports model coordinates of clicks only, while the distances below use the
            // world points.
            result.Points.AddRange(_tempClickModelPoints);
            result.PickPoint = pickPoint;
            if (Scene.ContainsLayer(_lastClickModelName) &&
                                            Scene.GetLayer(_lastClickModelName) is ModelLayer)
            {
                var modelLayer = Scene.GetLayer(_lastClickModelName) as ModelLayer;
                result.SRS = modelLayer.MetadataInfo?.SRS;
            }
            // With fewer than two points only Points, PickPoint and SRS are filled.
            if (clickPoints.Count < 2)
                return result;
            // Sums 3D segment lengths. (0,0,0) → (3,4,0) → (3,4,12) gives 5 + 12 = 17.
            double distTotal = 0;
            for (int i = 0; i < clickPoints.Count - 1; i++)
            {
                var point1 = clickPoints[i];
                var point2 = clickPoints[i + 1];
                var dist = System.Math.Sqrt(System.Math.Pow(point2.X - point1.X, 2)
                    + System.Math.Pow(point2.Y - point1.Y, 2)
                    + System.Math.Pow(point2.Z - point1.Z, 2));
                distTotal += dist;
            }
            result.Distance = distTotal;

            #region 计算面积
            result.Area = 0;
            #endregion

            #region 计算水平距离及垂直距离
            // Height and HorizontalDistance compare only the first and last points: startPoint is
            // the higher end. First (0,0,10) and last (3,4,2) give Height 8 and HorizontalDistance
            // 5. In AreaMeasure both ends are the same point, so both values are 0.
            var payload = new List<Vec3d>() { clickPoints[0], clickPoints[clickPoints.Count-1] };
            var zValues = payload.ConvertAll(v => v.Z);
            zValues.Sort();
            // The end point is the other end, even when both ends have the same Z.
            var startPoint = payload.Find(v => v.Z.Equals(zValues[zValues.Count - 1]));
            var endPoint = ReferenceEquals(startPoint, payload[0]) ? payload[1] : payload[0];
            result.Height = (clickPoints.Count < 2 ? 0 : zValues[zValues.Count - 1] - zValues[0]);
            result.HorizontalDistance = (clickPoints.Count < 2 ? 0 : System.Math.Sqrt(System.Math.Pow(startPoint.X - endPoint.X, 2) + System.Math.Pow(startPoint.Y - endPoint.Y, 2)));


            // The area needs three entries in the raw list, and a trailing preview point counts
            // toward the three.
            if (_tempClickPoints.Count <= 2)
                return result;

            // In AreaMeasure this drops the closing copy appended above, because the wrap-around
            // edge is added separately when Area is seeded.
            clickPoints.RemoveAt(clickPoints.Count - 1);

            //数学原理：平面的三个顶点的坐标为(x1,y1,z1),(x2,y2,z2),(x3,y3,z3),则可以求得出平面的法向量为
            //A=(y2-y1) * (z3-z1) - (y3-y1) * (z2-z1);
            //B=(z2-z1) * (x3-x1) - (z3-z1) * (x2-x1);
            //D=(x2-x1) * (y3-y1) - (x3-x1) * (y2-y1);
            //然后通过平面上的点(x1,y1,z1)和A，B，C，D来计算出D值。最后把平面代数方程写成点法式，求出平面法向量为(ABD的系数，C=1)，
            //再经单位化，得到单位法向量，由法向量构造一合适的投影矩阵，该矩阵相当于从原始坐标变换到投影面所在坐标，
            //再求得多边形的顶点在变换后的各个坐标和在变换后的投影面积，投影面积的绝对值的一半，就是最后的多边形投影到平面上的面积
            //提前将循环数据转为本地变量，为了提高计算效率
            double x1 = _tempClickPoints[0].X;
            // The plane normal comes from the first three raw points: the cross product of (p2 −
            // p1) and (p3 − p1). C is its squared length, and A1, B1 and D1 are the x, y and z
            // parts of the unit normal. Collinear first points make C zero, and the divisions then
            // give NaN or infinity.
            double y1 = _tempClickPoints[0].Y;
            double z1 = _tempClickPoints[0].Z;
            double x2 = _tempClickPoints[1].X;
            double y2 = _tempClickPoints[1].Y;
            double z2 = _tempClickPoints[1].Z;
            double x3 = _tempClickPoints[2].X;
            double y3 = _tempClickPoints[2].Y;
            double z3 = _tempClickPoints[2].Z;
            double C = System.Math.Pow((y2 - y1) * (z3 - z1) - (y3 - y1) * (z2 - z1), 2) + System.Math.Pow((x3 - x1) * (z2 - z1) - (x2 - x1) * (z3 - z1), 2) + System.Math.Pow((x2 - x1) * (y3 - y1) - (x3 - x1) * (y2 - y1), 2);
            double A1 = ((y2 - y1) * (z3 - z1) - (y3 - y1) * (z2 - z1)) / System.Math.Pow(C, 0.5);
            double B1 = ((x3 - x1) * (z2 - z1) - (x2 - x1) * (z3 - z1)) / System.Math.Pow(C, 0.5);
            double D1 = ((x2 - x1) * (y3 - y1) - (x3 - x1) * (y2 - y1)) / System.Math.Pow(C, 0.5);
            // Seeds the sum with the closing edge from the last point back to the first; each term
            // is the normal dotted with the cross product of consecutive points.
            double Area = D1 * (clickPoints[clickPoints.Count - 1].X * y1 - x1 * clickPoints[clickPoints.Count - 1].Y) + A1 * (clickPoints[clickPoints.Count - 1].Y * z1 - y1 * clickPoints[clickPoints.Count - 1].Z) +
                          B1 * (clickPoints[clickPoints.Count - 1].Z * x1 - z1 * clickPoints[clickPoints.Count - 1].X);
            // Half the absolute sum is the polygon's area in its own plane. For the square
            // (0,0,0), (1,0,0), (1,1,0), (0,1,0) the normal is (0,0,1), the edge terms are 0, 1, 1
            // and the wrap term is 0, so Area = 2 / 2 = 1.
            for (int i = 0; i < clickPoints.Count - 1; i++)
            {
                var pointI = clickPoints[i];
                var pointI1 = clickPoints[i + 1];
                var area = D1 * (pointI.X * pointI1.Y - pointI1.X * pointI.Y) + A1 * (pointI.Y * pointI1.Z - pointI1.Y * pointI.Z) + B1 * (pointI.Z * pointI1.X - pointI1.Z * pointI.X);
                Area += area;
            }
            Area = (System.Math.Abs(Area) / 2);
            result.Area = Area;

            #endregion
            return result;
        }

        /// <summary>
        /// 获取绘制结果数据
        /// </summary>
        public DrawResult GetDrawResult(Vec3d pickPoint = null)
        {
            // This copy and its closing point are built, but the geometries below read
            // _tempClickPoints directly.
            var clickPoints = new List<Vec3d>();
            clickPoints.AddRange(_tempClickPoints);
            if (clickPoints.Contains(_tempMovePoint))
                clickPoints.Remove(_tempMovePoint);
            if (_mouseMode == Enum.EnumMouseMode.DrawArea)
            {
                clickPoints.Add(_tempClickPoints[0]);
            }

            DrawResult result = new DrawResult();
            result.Points.AddRange(_tempClickModelPoints);
            if (Scene.ContainsLayer(_lastClickModelName) &&
                                            Scene.GetLayer(_lastClickModelName) is ModelLayer)
            {
                var modelLayer = Scene.GetLayer(_lastClickModelName) as ModelLayer;
                result.SRS = modelLayer.MetadataInfo?.SRS;
            }

            // Geometry is set only for the three drawing modes; any other mode, including Default
            // after StopDraw, leaves it unset.
            switch (_mouseMode)
            {
                case Enum.EnumMouseMode.AddMessagePoint:
                    // Requires a non-null pickPoint; the AddMessagePoint click handler passes the
                    // clicked model coordinate.
                    var ogrCoor = new OSGeo.OGR.Geometry(OSGeo.OGR.wkbGeometryType.wkbPoint25D);//创建点
                    ogrCoor.AddPoint(pickPoint.X, pickPoint.Y, pickPoint.Z);

                    result.Geometry = ogrCoor;
                    break;
                case Enum.EnumMouseMode.DrawLine:
                    var ogrLines = new OSGeo.OGR.Geometry(OSGeo.OGR.wkbGeometryType.wkbLineString25D);//线段数组
                    // Uses the raw world-space list, so a preview point still in the list becomes
                    // a vertex of the line.
                    foreach (var item in _tempClickPoints)
                    {
                        ogrLines.AddPoint(item.X, item.Y, item.Z);
                    }
                    result.Geometry = ogrLines;
                    break;
                case Enum.EnumMouseMode.DrawArea:
                    var area = new OSGeo.OGR.Geometry(OSGeo.OGR.wkbGeometryType.wkbPolygon25D);//多边形
                    var polygon = new OSGeo.OGR.Geometry(OSGeo.OGR.wkbGeometryType.wkbLinearRing);//确保多边形数据，可以为辅助数据


                    // Points go into a linear ring, the first point is repeated to close it, and
                    // the ring is handed to the polygon. CloseRings adds a point only to a ring
                    // that isn't already closed, so this ring is left as is.
                    foreach (var item in _tempClickPoints)
                    {
                        polygon.AddPoint(item.X, item.Y, item.Z);
                    }
                    polygon.AddPoint(_tempClickPoints[0].X, _tempClickPoints[0].Y, _tempClickPoints[0].Z);
                    area.AddGeometryDirectly(polygon);
                    area.CloseRings();
                    result.Geometry = area;
                    break;
                default:
                    break;
            }
            return result;
        }

        private void DrawMeasureLine(bool finish = false, bool drawHeightOrHorizontal = false)
        {
            Geometry geom = new Geometry();
            Vec3Array v = new Vec3Array();
            v.PreserveDataType = true;
            // The preview point is kept only in DistanceMeasure; in every other mode, including
            // Default after StopMeasure, it is skipped. Values are rounded to 15 decimals and then
            // narrowed to float.
            foreach (var item in _tempClickPoints)
            {
                if (_mouseMode != Enum.EnumMouseMode.DistanceMeasure
                    && ReferenceEquals(item, _tempMovePoint)) continue;
                v.push_back(new Vec3f((float)System.Math.Round(item.X, 15), (float)System.Math.Round(item.Y, 15), (float)System.Math.Round(item.Z, 15)));
            }
            geom.VertexArray = v;
            var colors = new Vec4Array();
            colors.push_back(new Vec4f(242f / 255f, 173f / 255f, 9f / 255f, 1f));

            geom.ColorArray = colors;
            geom.ColorBinding = Geometry.AttributeBinding.OVERALL;
            // One LINE_STRIP over all vertices joins them in click order.
            DrawArrays da = new DrawArrays(PrimitiveSet.Mode.LINE_STRIP, 0, (uint)v.NumElements);
            geom.AddPrimitiveSet(da);
            var state = geom.GetOrCreateStateSet();
            state.SetAttribute(new LineWidth(2f), StateAttribute.Values.ON);
            // Stipple factor 1 with pattern 0x00FF gives dashes of 8 pixels on and 8 off.
            LineStipple ls = new LineStipple(1, 0x00FF);
            state.SetAttributeAndModes(ls, StateAttribute.Values.ON);
            // Depth test is forced off and bin 100 draws late, so the line stays visible through
            // terrain.
            state.SetMode(GL.DEPTH_TEST, StateAttribute.Values.OVERRIDE);
            state.SetRenderBinDetails(100, "RenderBin");
            geom.StateSet = state;
            // Storing the line tells later click handlers that the layer already exists.
            _tempLine = geom;


            //处理三角测量单独画的线
            Geometry geometryHeight = null;
            Geometry geometryHorizontal = null;
            if (drawHeightOrHorizontal)
            {
                GetHeightOrHorizontalMeatureLine(out geometryHeight, out geometryHorizontal);
            }


            // While the session is open, each update traversal rebuilds the strip from
            // _tempClickPoints, so new clicks and the moving cursor appear without reloading the
            // layer. In AreaMeasure the strip is closed back to the first point.
            if (!finish)
            {
                ActionNodeCallbackOperator acco = new ActionNodeCallbackOperator((node, nodeVistor) =>
                {
                    var geom1 = node as Geometry;
                    Vec3Array v1 = new Vec3Array();
                    v1.PreserveDataType = true;
                    foreach (var item in _tempClickPoints)
                    {
                        v1.push_back(new Vec3f((float)item.X, (float)item.Y, (float)item.Z));
                    }
                    if (_mouseMode == Enum.EnumMouseMode.AreaMeasure)
                    {
                        v1.push_back(new Vec3f((float)_tempClickPoints[0].X, (float)_tempClickPoints[0].Y, (float)_tempClickPoints[0].Z));
                    }
                    geom1.VertexArray = v1;
                    DrawArrays d1 = new DrawArrays(PrimitiveSet.Mode.LINE_STRIP, 0, (uint)v1.NumElements);
                    geom1.PrimitiveSetList.Clear();
                    geom1.AddPrimitiveSet(d1);
                });
                // Clearing first keeps exactly one callback on the geometry.
                geom.UpdateCallback.Clear();
                geom.UpdateCallback.OnDo += acco;
            }

            //固定第三角测量的水平，垂直的线
            if (!finish & drawHeightOrHorizontal)
            {
                ActionNodeCallbackOperator acco = new ActionNodeCallbackOperator((node, nodeVistor) =>
                {
                    var geom1 = node as Geometry;

                    // Removing the preview point by reference means the guides ignore the cursor.
                    // With a single placed point both ends are the same object and the guides have
                    // zero length.
                    var payload = new List<Vec3d>(_tempClickPoints);
                    payload.Remove(_tempMovePoint);
                    var tempPayload = new List<Vec3d>() { payload[0], payload[payload.Count - 1] };
                    var zValues = tempPayload.ConvertAll(p => p.Z);
                    zValues.Sort();
                    var startPoint = tempPayload.Find(p => p.Z.Equals(zValues[zValues.Count - 1]));
                    var endPoint = ReferenceEquals(startPoint, tempPayload[0]) ? tempPayload[1] : tempPayload[0];
                    //高 红
                    var newEndPoint = new Vec3f((float)System.Math.Round(startPoint.X, 15), (float)System.Math.Round(startPoint.Y, 15),(float)System.Math.Round(endPoint.Z, 15));
                    Vec3Array v1 = new Vec3Array();
                    v1.PreserveDataType = true;
                    v1.push_back(new Vec3f((float)System.Math.Round(startPoint.X, 15), (float)System.Math.Round(startPoint.Y, 15), (float)System.Math.Round(startPoint.Z, 15)));
                    if (tempPayload.Count > 1)
                        v1.push_back(newEndPoint);

                    geom1.VertexArray = v1;
                    DrawArrays d1 = new DrawArrays(PrimitiveSet.Mode.LINE_STRIP, 0, (uint)v1.NumElements);
                    geom1.PrimitiveSetList.Clear();
                    geom1.AddPrimitiveSet(d1);
                });
                geometryHeight.UpdateCallback.Clear();
                geometryHeight.UpdateCallback.OnDo += acco;



                //水平距离 绿
                ActionNodeCallbackOperator acco1 = new ActionNodeCallbackOperator((node, nodeVistor) =>
                {
                    var geom1 = node as Geometry;

                    var payload = new List<Vec3d>(_tempClickPoints);
                    payload.Remove(_tempMovePoint);
                    var tempPayload = new List<Vec3d>() { payload[0], payload[payload.Count - 1] };
                    var zValues = tempPayload.ConvertAll(p => p.Z);
                    zValues.Sort();
                    var startPoint = tempPayload.Find(p => p.Z.Equals(zValues[zValues.Count - 1]));
                    var endPoint = ReferenceEquals(startPoint, tempPayload[0]) ? tempPayload[1] : tempPayload[0];

                    var newStartPoint = new Vec3f((float)System.Math.Round(startPoint.X,15), (float)System.Math.Round(startPoint.Y,15), (float)System.Math.Round(endPoint.Z,15));
                    Vec3Array v1 = new Vec3Array();
                    v1.PreserveDataType = true;
                    if (tempPayload.Count > 1)
                        v1.push_back(newStartPoint);
                    v1.push_back(new Vec3f((float)System.Math.Round(endPoint.X, 15), (float)System.Math.Round(endPoint.Y, 15), (float)System.Math.Round(endPoint.Z, 15)));

                    geom1.VertexArray = v1;
                    DrawArrays d1 = new DrawArrays(PrimitiveSet.Mode.LINE_STRIP, 0, (uint)v1.NumElements);
                    geom1.PrimitiveSetList.Clear();
                    geom1.AddPrimitiveSet(d1);
                });
                geometryHorizontal.UpdateCallback.Clear();
                geometryHorizontal.UpdateCallback.OnDo += acco1;
            }

            //图层绘制
            Geode geode = new Geode();
            geode.AddDrawable(geom);
            if (geometryHeight != null) geode.AddChild(geometryHeight);
            if (geometryHorizontal != null) geode.AddChild(geometryHorizontal);
            geode.Name = _tempLineName;

            Switch parent = new Switch();
            parent.AddChild(geode);
            parent.Name = _tempLineName;

            var markLayer = new MarkLayer(_tempLineName, parent, null);
            Scene.LoadOrUpdateLayer(new[] { markLayer });
        }

        /// <summary>
        /// 三角测量内部绘制的两条线
        /// 竖线（高 红）水平线（绿）
        /// </summary>
        private void GetHeightOrHorizontalMeatureLine(out Geometry geometryHeight,out Geometry geometryHorizontal)
        {
            // Builds the initial red and green guides with the same endpoint rule as
            // GetMeasureResult. DrawMeasureLine's callbacks later replace their vertices while the
            // session runs. At least one placed point is needed.
            geometryHorizontal = null;
            var clickPoints = new List<Vec3d>(_tempClickPoints);

            clickPoints.Remove(_tempMovePoint);
            var payload = new List<Vec3d>() { clickPoints[0], clickPoints[clickPoints.Count - 1] };
            var zValues = payload.ConvertAll(p => p.Z);
            zValues.Sort();
            var startPoint = payload.Find(p => p.Z.Equals(zValues[zValues.Count - 1]));
            var endPoint = ReferenceEquals(startPoint, payload[0]) ? payload[1] : payload[0];
            //高 红
            var v2 = new Vec3f((float)System.Math.Round(startPoint.X, 15), (float)System.Math.Round(startPoint.Y, 15), (float)System.Math.Round(endPoint.Z, 15));

            Vec3Array v = new Vec3Array();
            v.PreserveDataType = true;
            v.push_back(new Vec3f((float)System.Math.Round(startPoint.X, 15), (float)System.Math.Round(startPoint.Y, 15), (float)System.Math.Round(startPoint.Z, 15)));
            if (payload.Count > 1)
                v.push_back(v2);

            var colors = new Vec4Array();
            // Color.Red maps to (1,0,0,1); Color.Green, whose green channel is 128, maps to about
            // (0,0.502,0,1).
            colors.push_back(new Vec4f(Color.Red.R / 255f, Color.Red.G / 255f, Color.Red.B / 255f, 1f));
            geometryHeight = GeometryExt.CreatePolyline(v, colors, 2.5f, true);


            //水平距离 绿
            Vec3Array v1 = new Vec3Array();
            v1.PreserveDataType = true;
            if (payload.Count > 1)
                v1.push_back(v2);
            v1.push_back(new Vec3f((float)System.Math.Round(endPoint.X, 15), (float)System.Math.Round(endPoint.Y, 15), (float)System.Math.Round(endPoint.Z, 15)));

            var colors1 = new Vec4Array();
            colors1.push_back(new Vec4f(Color.Green.R / 255f, Color.Green.G / 255f, Color.Green.B / 255f, 1f));

            geometryHorizontal = GeometryExt.CreatePolyline(v1, colors1, 2.5f, true);
        }

        /// <summary>
        /// 获取量测结果的文字展示
        /// parent-mark-{z,y,x,title}
        /// </summary>
        private Node GetMeasureResultTextMark(bool distanceMeasure = false)
        {
            // Labels use GetMeasureResult's numbers rounded to two decimals and are placed at
            // world-space points.
            var parent = new Group();
            var message = GetMeasureResult();
            List<Vec3d> clickPoints = new List<Vec3d>();
            clickPoints.AddRange(_tempClickPoints);
            if (clickPoints.Contains(_tempMovePoint))
                clickPoints.Remove(_tempMovePoint);

            // Area labels sit at the centroid of the closed outline, from
            // areaPayload.GetCentroid(), and show area and perimeter.
            if (!distanceMeasure)
            {
                var areaPayload = new List<Vec3d>(clickPoints);
                areaPayload.Add(clickPoints[0]);
                var centroid = areaPayload.GetCentroid();
                var areaText =
                    GeometryExt.CreateText($"面积：{System.Math.Round(message.Area, 2)}m\n周长：{System.Math.Round(message.Distance, 2)}m", new Vec3f(0, 0, 1f), Color.White, 15f, true);
                parent.AddChild(areaText.TransformTo(centroid, true));
                return parent;
            }

            //假设长度为2   那么是1  则是 (1-1) /2 =0    0.5   如果长度为3 那么是1  则是  (1 - 0.5)/1 = 0.5    1.5
            Vec3d outPint;
            // The length label sits at the middle vertex or between the two middle ones. With 4
            // points it combines entries 2 and 1 through DoubleExt.Midpoint; with 3 points it sits
            // exactly on entry 1.
            if (clickPoints.Count % 2 == 0)
            {
                outPint = new Vec3d(DoubleExt.Midpoint(clickPoints[clickPoints.Count / 2].X, clickPoints[clickPoints.Count / 2 - 1].X,2),
                    DoubleExt.Midpoint(clickPoints[clickPoints.Count / 2].Y, clickPoints[clickPoints.Count / 2 - 1].Y, 2),
                    DoubleExt.Midpoint(clickPoints[clickPoints.Count / 2].Z, clickPoints[clickPoints.Count / 2 - 1].Z, 2));
            }
            else
            {
                outPint = clickPoints[clickPoints.Count / 2];
            }

            var text =
                GeometryExt.CreateText($"总长度：{System.Math.Round(message.Distance,2)}m", new Vec3f(0, 0, 1f), Color.White, 15f, true);
            parent.AddChild(text.TransformTo(outPint,true));

            // The endpoint rule matches GetMeasureResult, so the vertical and horizontal labels
            // sit beside the red and green guides drawn by DrawMeasureLine.
            var payload = new List<Vec3d>() { clickPoints[0], clickPoints[clickPoints.Count - 1] };
            var zValues = payload.ConvertAll(v => v.Z);
            zValues.Sort();
            var startPoint = payload.Find(v => v.Z.Equals(zValues[zValues.Count - 1]));
            var endPoint = ReferenceEquals(startPoint, payload[0]) ? payload[1] : payload[0];

            #region 垂直距离

            // outPint1 is the corner below the higher end at the lower end's height; the vertical
            // label goes between it and startPoint.
            var outPint1 = new Vec3d(startPoint.X,startPoint.Y,endPoint.Z);
            var outPint2 = new Vec3d(DoubleExt.Midpoint(outPint1.X, startPoint.X, 2), DoubleExt.Midpoint(outPint1.Y, startPoint.Y, 2), DoubleExt.Midpoint(outPint1.Z, startPoint.Z, 2));

            var text1 =
                GeometryExt.CreateText($"垂直距离：{System.Math.Round(message.Height, 2)}m", new Vec3f(0, 0, 1f), Color.White, 15f, true);
            parent.AddChild(text1.TransformTo(outPint2, true));

            #endregion

            #region 水平距离

            // The horizontal label goes between that corner and the lower end.
            var outPint3 = new Vec3d(DoubleExt.Midpoint(endPoint.X, outPint1.X, 2), DoubleExt.Midpoint(endPoint.Y, outPint1.Y, 2), DoubleExt.Midpoint(endPoint.Z, outPint1.Z, 2));

            var text2 =
                GeometryExt.CreateText($"水平距离：{System.Math.Round(message.HorizontalDistance, 2)}m", new Vec3f(0, 0, 1f), Color.White, 15f, true);
            parent.AddChild(text2.TransformTo(outPint3, true));

            #endregion
            return parent;
        }

        /// <summary>
        /// 创建量测选区的区域
        /// </summary>
        private void CreateMeasurePolygon(bool addCallback = true)
        {
            Geometry geom = new Geometry();
            Vec3Array v = new Vec3Array();
            v.PreserveDataType = true;
            // The preview point is skipped unless the mode is DistanceMeasure. During DrawArea
            // clicks it is dropped here, but the callback below adds it back on the next update.
            foreach (var item in _tempClickPoints)
            {
                if (_mouseMode != Enum.EnumMouseMode.DistanceMeasure
                    && ReferenceEquals(item, _tempMovePoint)) continue;
                v.push_back(new Vec3f((float)item.X, (float)item.Y, (float)item.Z));
            }
            geom.VertexArray = v;
            var colors = new Vec4Array();
            // Alpha 0.5 together with blending and the transparent bin gives a see-through fill.
            colors.push_back(new Vec4f(63f / 255f, 151f / 255f, 226f / 255f, 0.5f));

            geom.ColorArray = colors;
            geom.ColorBinding = Geometry.AttributeBinding.OVERALL;
            DrawArrays da = new DrawArrays(PrimitiveSet.Mode.POLYGON, 0, (uint)v.NumElements);
            geom.AddPrimitiveSet(da);
            var state = geom.GetOrCreateStateSet();
            
            state.SetAttribute(new LineWidth(2f), StateAttribute.Values.ON);
            state.SetMode(GL.DEPTH_TEST, StateAttribute.Values.OVERRIDE);
            state.SetRenderBinDetails(100, "RenderBin");
            state.SetMode(GL.BLEND, StateAttribute.Values.ON);
            state.renderingHint = StateSet.RenderingHint.TRANSPARENT_BIN;

            geom.StateSet = state;
            _tempPolygon = geom;

            // With the callback, each update redraws the polygon from the raw list, preview point
            // included, so the area follows the cursor. StopDraw passes false to freeze it.
            if (addCallback)
            {
                ActionNodeCallbackOperator acco = new ActionNodeCallbackOperator((node, nodeVistor) =>
                {
                    var geom1 = node as Geometry;
                    Vec3Array v1 = new Vec3Array();
                    v1.PreserveDataType = true;
                    foreach (var item in _tempClickPoints)
                    {
                        v1.push_back(new Vec3f((float)item.X, (float)item.Y, (float)item.Z));
                    }
                    geom1.VertexArray = v1;
                    geom1.StateSet.SetMode(GL.BLEND, StateAttribute.Values.ON);
                    geom1.StateSet.renderingHint = StateSet.RenderingHint.TRANSPARENT_BIN;
                    DrawArrays d1 = new DrawArrays(PrimitiveSet.Mode.POLYGON, 0, (uint)v1.NumElements);
                    geom1.PrimitiveSetList.Clear();
                    geom1.AddPrimitiveSet(d1);
                });
                geom.UpdateCallback.Clear();
                geom.UpdateCallback.OnDo += acco;
            }

            Geode geode = new Geode();
            geode.AddDrawable(geom);
            geode.Name = _tempPolygonName;

            Switch parent = new Switch();
            parent.AddChild(geode);
            parent.Name = _tempPolygonName;

            var markLayer = new MarkLayer(_tempPolygonName, parent, null);
            Scene.LoadOrUpdateLayer(new[] { markLayer });
        }

        /// <summary>
        /// 长度量测或绘制线条
        /// </summary>
        /// <param name="finish">是否结束操作，量测需要去除最后一个位置不确定的点</param>
        private void DrawLine(bool finish = false)
        {
            Geometry geom = new Geometry();
            Vec3Array v = new Vec3Array();
            v.PreserveDataType = true;
            // The preview point is kept only in DrawLine, so the live line reaches the cursor.
            // After StopDraw switches to Default, the final line ends at the last click.
            foreach (var item in _tempClickPoints)
            {
                if (_mouseMode != Enum.EnumMouseMode.DrawLine
                    && ReferenceEquals(item, _tempMovePoint)) continue;
                v.push_back(new Vec3f(
                    (float)System.Math.Round(item.X, 15),
                    (float)System.Math.Round(item.Y, 15),
                    (float)System.Math.Round(item.Z, 15)));
            }
            geom.VertexArray = v;
            var colors = new Vec4Array();
            colors.push_back(new Vec4f(242f / 255f, 173f / 255f, 9f / 255f, 1f));

            geom.ColorArray = colors;
            geom.ColorBinding = Geometry.AttributeBinding.OVERALL;
            DrawArrays da = new DrawArrays(PrimitiveSet.Mode.LINE_STRIP, 0, (uint)v.NumElements);
            geom.AddPrimitiveSet(da);
            var state = geom.GetOrCreateStateSet();
            state.SetAttribute(new LineWidth(2f), StateAttribute.Values.ON);
            LineStipple ls = new LineStipple(1, 0x00FF);
            state.SetAttributeAndModes(ls, StateAttribute.Values.ON);
            state.SetMode(GL.DEPTH_TEST, StateAttribute.Values.OVERRIDE);
            state.SetRenderBinDetails(100, "RenderBin");
            geom.StateSet = state;
            _tempLine = geom;

            //处理三角测量单独画的线
            Geometry geometryHeight = null;
            Geometry geometryHorizontal = null;

            if (!finish)
            {
                // Same live-update scheme as DrawMeasureLine; here the strip is closed only if the
                // mode is AreaMeasure.
                ActionNodeCallbackOperator acco = new ActionNodeCallbackOperator((node, nodeVistor) =>
                {
                    var geom1 = node as Geometry;
                    Vec3Array v1 = new Vec3Array();
                    v1.PreserveDataType = true;
                    foreach (var item in _tempClickPoints)
                    {
                        v1.push_back(new Vec3f((float)item.X, (float)item.Y, (float)item.Z));
                    }
                    if (_mouseMode == Enum.EnumMouseMode.AreaMeasure)
                    {
                        v1.push_back(new Vec3f((float)_tempClickPoints[0].X, (float)_tempClickPoints[0].Y, (float)_tempClickPoints[0].Z));
                    }
                    geom1.VertexArray = v1;
                    DrawArrays d1 = new DrawArrays(PrimitiveSet.Mode.LINE_STRIP, 0, (uint)v1.NumElements);
                    geom1.PrimitiveSetList.Clear();
                    geom1.AddPrimitiveSet(d1);
                });
                geom.UpdateCallback.Clear();
                geom.UpdateCallback.OnDo += acco;
            }

            Geode geode = new Geode();
            geode.AddDrawable(geom);
            if (geometryHeight != null) geode.AddChild(geometryHeight);
            if (geometryHorizontal != null) geode.AddChild(geometryHorizontal);
            geode.Name = _tempLineName;

            Switch parent = new Switch();
            parent.AddChild(geode);
            parent.Name = _tempLineName;

            var markLayer = new MarkLayer(_tempLineName, parent, null);
            Scene.LoadOrUpdateLayer(new[] { markLayer });
        }

        /// <summary>
        /// 计算标注绘制图形到三维图层上
        /// </summary>
        public MarkLayer DrawMarkLine(OSGeo.OGR.Geometry ogrGeo,string markName)
        {
            // Copies the OGR geometry's own vertices by index into a dashed line with the same
            // style as the measure line. It adds no update callback, so the line stays fixed once
            // loaded.
            Geometry geom = new Geometry();
            Vec3Array v = new Vec3Array();
            v.PreserveDataType = true;
            for (int i = 0; i < ogrGeo.GetPointCount(); i++)
            {
                v.push_back(new Vec3f(
                    (float)System.Math.Round(ogrGeo.GetX(i), 15),
                    (float)System.Math.Round(ogrGeo.GetY(i), 15), 
                    (float)System.Math.Round(ogrGeo.GetZ(i),15)));
            }
            geom.VertexArray = v;
            var colors = new Vec4Array();
            colors.push_back(new Vec4f(242f / 255f, 173f / 255f, 9f / 255f, 1f));

            geom.ColorArray = colors;
            geom.ColorBinding = Geometry.AttributeBinding.OVERALL;
            DrawArrays da = new DrawArrays(PrimitiveSet.Mode.LINE_STRIP, 0, (uint)v.NumElements);
            geom.AddPrimitiveSet(da);
            var state = geom.GetOrCreateStateSet();
            state.SetAttribute(new LineWidth(2f), StateAttribute.Values.ON);
            LineStipple ls = new LineStipple(1, 0x00FF);
            state.SetAttributeAndModes(ls, StateAttribute.Values.ON);
            state.SetMode(GL.DEPTH_TEST, StateAttribute.Values.OVERRIDE);
            state.SetRenderBinDetails(100, "RenderBin");
            geom.StateSet = state;

            //处理三角测量单独画的线
            Geometry geometryHeight = null;
            Geometry geometryHorizontal = null;

            Geode geode = new Geode();
            geode.AddDrawable(geom);
            if (geometryHeight != null) geode.AddChild(geometryHeight);
            if (geometryHorizontal != null) geode.AddChild(geometryHorizontal);
            geode.Name = markName;

            Switch parent = new Switch();
            parent.AddChild(geode);
            parent.Name = markName;

            var markLayer = new MarkLayer(markName, parent, null);
            Scene.LoadOrUpdateLayer(new[] { markLayer });

            return markLayer;
        }

        /// <summary>
        /// 计算标注绘制图形到三维图层上
        /// </summary>
        public MarkLayer DrawMarkArea(OSGeo.OGR.Geometry ogrGeo, string markName)
        {
            // Only ogrGeo's own vertices are read; vertices held in sub-geometries, such as a
            // polygon's rings, are not visited.
            Geometry geom = new Geometry();
            Vec3Array v = new Vec3Array();
            v.PreserveDataType = true;
            for (int i = 0; i < ogrGeo.GetPointCount(); i++)
            {
                v.push_back(new Vec3f(
                    (float)System.Math.Round(ogrGeo.GetX(i), 15),
                    (float)System.Math.Round(ogrGeo.GetY(i), 15), 
                    (float)System.Math.Round(ogrGeo.GetZ(i), 15)));
            }
            geom.VertexArray = v;
            var colors = new Vec4Array();
            colors.push_back(new Vec4f(63f / 255f, 151f / 255f, 226f / 255f, 0.5f));

            geom.ColorArray = colors;
            geom.ColorBinding = Geometry.AttributeBinding.OVERALL;
            DrawArrays da = new DrawArrays(PrimitiveSet.Mode.POLYGON, 0, (uint)v.NumElements);
            geom.AddPrimitiveSet(da);
            var state = geom.GetOrCreateStateSet();

            state.SetAttribute(new LineWidth(2f), StateAttribute.Values.ON);
            state.SetMode(GL.DEPTH_TEST, StateAttribute.Values.OVERRIDE);
            state.SetRenderBinDetails(100, "RenderBin");
            state.SetMode(GL.BLEND, StateAttribute.Values.ON);
            state.renderingHint = StateSet.RenderingHint.TRANSPARENT_BIN;

            geom.StateSet = state;

            Geode geode = new Geode();
            geode.AddDrawable(geom);
            geode.Name = markName;

            Switch parent = new Switch();
            parent.AddChild(geode);
            parent.Name = markName;

            var markLayer = new MarkLayer(markName, parent, null);
            Scene.LoadOrUpdateLayer(new[] { markLayer });
            return markLayer;
        }

        /// <summary>
        /// 事件回调
        /// </summary>
        private bool GUIEventHandler_EventHandle(
            GUIEventAdapter ea,
            GUIActionAdapter aa)
        {
            // Re-applies the control's cursor on every scene event.
            Cursor.Current = Cursor;



            switch (ea.eventType)
            {
                // A true return reports the event as handled; a select-mode left press is handled
                // so that only the box start is recorded.
                case GUIEventAdapter.EventType.PUSH://单击
                    if (ea.ButtonMask == GUIEventAdapter.MouseButtonMask.LEFT_MOUSE_BUTTON)
                    {
                        _lastClickTime = DateTime.Now;

                        if (_mouseMode == Enum.EnumMouseMode.SelectModel)
                        {
                            clickX = ea.X;
                            clickY = ea.Y;
                            return true;
                        }
                    }
                    else if (ea.ButtonMask == GUIEventAdapter.MouseButtonMask.MIDDLE_MOUSE_BUTTON)
                    {
                        clickX = ea.X;
                        clickY = ea.Y;
                    }
                    break;
                case GUIEventAdapter.EventType.RELEASE://取消点击或拖动
                    // Releases are measured from the last left press. A 0.15 s press counts as a
                    // click and a 0.5 s press is dropped as a drag, except in SelectModel, where a
                    // long drag is the selection box.
                    var delta = (DateTime.Now - _lastClickTime).TotalSeconds;
                    if (delta > 0.2 && (_mouseMode != Enum.EnumMouseMode.SelectModel ))//防止拖动的事件产生点击
                        break;

                    #region 非量测状态

                    // onlyPickModel is false here, so a hit on something that isn't a model still
                    // yields coordinates.
                    ScreenPointConvertToCoordiante(
                        ea.X, ea.Y,
                        out Vec3d coordiate,
                        out Vec3d coordiateModel,
                        out string pickNodeName,
                        false);

                    // A miss ends handling except in select mode (a box drag); a hit with no layer
                    // name ends it too, except in point-measure and select modes.
                    if ((coordiate == null || string.IsNullOrWhiteSpace(pickNodeName) && _mouseMode != Enum.EnumMouseMode.PickPointMeasure)
                        && _mouseMode != Enum.EnumMouseMode.SelectModel)
                        break;

                    // Recorded even when blank, so the next SRS lookup may find no model.
                    _lastClickModelName = pickNodeName;

                    string SRS;
                    if (Scene.ContainsLayer(pickNodeName)
                        && Scene.GetLayer(pickNodeName) is ModelLayer modelLayer)
                    {
                        SRS = modelLayer.MetadataInfo?.SRS ?? "";
                    }
                    else
                    {
                        SRS = "";
                    }

                    // The model coordinate is a copy of the world hit, so both outputs carry the
                    // same values.
                    if (coordiateModel != null)
                        GetClickPointEvent?.Invoke(pickNodeName, SRS, coordiateModel.X, coordiateModel.Y, coordiateModel.Z);

                    #endregion
                    switch (_mouseMode)
                    {
                        //添加标注点 
                        case Enum.EnumMouseMode.AddMessagePoint:
                            AddMessagePointEvent?.Invoke(
                                pickNodeName,
                                coordiateModel.X,
                                coordiateModel.Y,
                                coordiateModel.Z);

                            UpdateDrawResultEvent?.Invoke(GetDrawResult(coordiateModel));
                            break;
                        case Enum.EnumMouseMode.AddPrecisionPoint:
                            AddPrecisionEvent?.Invoke(
                                pickNodeName,
                                coordiateModel.X,
                                coordiateModel.Y,
                                coordiateModel.Z);
                            break;
                        //简单量测（量点）
                        case Enum.EnumMouseMode.PickPointMeasure:
                            // Point picks fill only the model list. The marker always uses the
                            // fixed temporary marker name, so each pick replaces the previous one.
                            // Its label shows coordinates to three decimals, with size 50, text
                            // 15, and it stays visible through the model.
                            _tempClickModelPoints.Add(coordiateModel);
                            DrawPointMarker(
                                coordiateModel.X,
                                coordiateModel.Y,
                                coordiateModel.Z,
                                (System.Drawing.Image)Resources.center.Clone(),
                                Color.White,
                                "",
                                _tempPointMarkName,
                                $"({System.Math.Round(coordiateModel.X, 3)}，{System.Math.Round(coordiateModel.Y, 3)}，{System.Math.Round(coordiateModel.Z, 3)})",
                                50,
                                15,
                                EnumAlignmentType.TopCenter,
                                true);
                            UpdateMeasureResultEvent?.Invoke(GetMeasureResult(coordiateModel));
                            break;
                        //长度量测
                        case Enum.EnumMouseMode.DistanceMeasure:
                            // The new click lands after any preview point, for example [A, M, B].
                            // The next move removes M, and the result methods drop it by value
                            // meanwhile.
                            _tempClickModelPoints.Add(coordiateModel);
                            _tempClickPoints.Add(coordiate);

                            _tempGeometryNames.Add(
                                DrawPointByWordCoord(
                                    coordiate.X,
                                    coordiate.Y,
                                    coordiate.Z,
                                Color.Green,
                                5f, "", true));

                            // From two raw entries on, the result is sent and the label layer is
                            // rebuilt under one fixed name, so only the latest labels remain.
                            if (_tempClickPoints.Count > 1)
                            {
                                UpdateMeasureResultEvent?.Invoke(GetMeasureResult(coordiateModel));
                                var textGeometry = GetMeasureResultTextMark(true);
                                Switch parent = new Switch();
                                parent.AddChild(textGeometry);
                                textGeometry.Name = _tempMeasureTextMark;
                                parent.Name = _tempMeasureTextMark;

                                var markLayer = new MarkLayer(_tempMeasureTextMark, parent, null);
                                Scene.LoadOrUpdateLayer(new[] { markLayer });
                            }

                            // The line is created on the first click only; later points reach it
                            // through its update callback.
                            if (_tempLine != null || _tempClickPoints.Count < 1)
                                break;

                            DrawMeasureLine(false, true);
                            break;
                        //面积量测
                        case Enum.EnumMouseMode.AreaMeasure:
                            _tempClickModelPoints.Add(coordiateModel);
                            _tempClickPoints.Add(coordiate);

                            _tempGeometryNames.Add(
                                DrawPointByWordCoord(
                                    coordiate.X,
                                    coordiate.Y,
                                    coordiate.Z,
                                Color.Green,
                                5f, "", true));

                            // Counts raw entries. After clicks A, B and C with moves in between,
                            // the list is [A, B, M, C], so labels first appear on the third click.
                            if (_tempClickPoints.Count > 3)
                            {
                                UpdateMeasureResultEvent?.Invoke(GetMeasureResult(coordiateModel));
                                var textGeometry = GetMeasureResultTextMark();
                                Switch parent = new Switch();
                                parent.AddChild(textGeometry);
                                textGeometry.Name = _tempMeasureTextMark;
                                parent.Name = _tempMeasureTextMark;
                                var markLayer = new MarkLayer(_tempMeasureTextMark, parent, null);
                                Scene.LoadOrUpdateLayer(new[] { markLayer });
                            }

                            if (_tempLine != null || _tempClickPoints.Count < 1)
                                break;
                            // Outline only; the closing segment back to the first point comes from
                            // the update callback.
                            DrawMeasureLine(false, false);
                            break;
                        case Enum.EnumMouseMode.DrawLine:
                            GetCurrentCheckNameEvent.Invoke(pickNodeName);
                            _tempClickModelPoints.Add(coordiateModel);
                            _tempClickPoints.Add(coordiate);
                            _tempGeometryNames.Add(
                                DrawPointByWordCoord(
                                    coordiate.X,
                                    coordiate.Y,
                                    coordiate.Z,
                                    Color.Gray,
                                    5f, "", true));

                            // A draw result is sent from the second raw entry on; it may include
                            // the preview point.
                            if (_tempClickPoints.Count > 1)
                            {
                                UpdateDrawResultEvent?.Invoke(GetDrawResult(coordiateModel));
                            }

                            if (_tempLine != null || _tempClickPoints.Count < 1)
                                break;
                            DrawLine();
                            break;
                        case Enum.EnumMouseMode.DrawArea:
                            GetCurrentCheckNameEvent.Invoke(pickNodeName);
                            _tempClickModelPoints.Add(coordiateModel);
                            _tempClickPoints.Add(coordiate);

                            _tempGeometryNames.Add(
                                DrawPointByWordCoord(
                                    coordiate.X,
                                    coordiate.Y,
                                    coordiate.Z,
                                Color.Gray,
                                5f, "", true));

                            if (_tempClickPoints.Count > 1)
                            {
                                UpdateDrawResultEvent?.Invoke(GetDrawResult(coordiateModel));
                            }

                            // This guard reads _tempLine, which DrawArea never sets, so every
                            // accepted click runs CreateMeasurePolygon and reloads the polygon
                            // layer under the same name.
                            if (_tempLine != null || _tempClickPoints.Count < 1)
                                break;
                            CreateMeasurePolygon();

                            break;
                        case Enum.EnumMouseMode.SelectModel:
                            // Hides the rubber band and sorts the corners so any drag direction
                            // works. A press at (300,100) and a release at (120,250) give x
                            // 120–300 and y 100–250.
                            _geomSelectBox.SetNodeHideMask();
                            var xMin = clickX > ea.X ? ea.X : clickX;
                            var xMax = clickX < ea.X ? ea.X : clickX;
                            var yMin = clickY > ea.Y ? ea.Y : clickY;
                            var yMax = clickY < ea.Y ? ea.Y : clickY;
                            DrawSelect(xMin, yMin, xMax, yMax, aa);
                            break;

                    }
                    break;
                //移动事件
                case GUIEventAdapter.EventType.MOVE:
                    // Preview points are tracked only in the four multi-point modes, and only
                    // after the first click.
                    if (_mouseMode != Enum.EnumMouseMode.DistanceMeasure
                        && _mouseMode != Enum.EnumMouseMode.AreaMeasure
                        && _mouseMode != Enum.EnumMouseMode.DrawLine
                        && _mouseMode != Enum.EnumMouseMode.DrawArea) break;
                    if (_tempClickPoints.Count < 1)
                        break;
                    //先移除上一次放置点
                    if (_tempClickPoints.Contains(_tempMovePoint))
                        _tempClickPoints.Remove(_tempMovePoint);

                    // onlyPickModel is true, so the cursor must be over a ModelLayer to snap onto
                    // the surface.
                    ScreenPointConvertToCoordiante(ea.X, ea.Y, out Vec3d pointVec, out Vec3d coordiateModel1, out string pickNodeName1, true);

                    // With no model under the cursor, the window point at depth 0 is unprojected
                    // through the inverse of view × projection × window. Window depth 0 is the
                    // near plane, so the preview end sits on the near plane under the cursor.
                    if ((pointVec == null || string.IsNullOrWhiteSpace(pickNodeName1))
                        && _mouseMode != Enum.EnumMouseMode.PickPointMeasure && _mouseMode != Enum.EnumMouseMode.SelectModel)
                    {
                        var camera = Scene.Camera;
                        var vpw = camera.ViewMatrix * camera.ProjectionMatrix 
                            * camera.Viewport.ComputeWindowMatrix;

                        var invmat = new Matrixd();
                        invmat.Invert(vpw);
                        pointVec = new Vec3d((double)ea.X, (double)ea.Y, 0) 
                            * invmat;
                    }

                    // Kept by reference so the next move, and the ReferenceEquals checks in the
                    // drawing code, can find it.
                    _tempMovePoint = pointVec;
                    _tempClickPoints.Add(_tempMovePoint);
                    break;
                //双击事件
                case GUIEventAdapter.EventType.DOUBLECLICK:
                    // Each check runs separately; after StopMeasure the mode is Default, so the
                    // second check cannot match as well.
                    if (_mouseMode == Enum.EnumMouseMode.DistanceMeasure
                        || _mouseMode == Enum.EnumMouseMode.AreaMeasure)
                    {
                        StopMeasure();
                    }
                    if (_mouseMode == Enum.EnumMouseMode.DrawLine
                        || _mouseMode == Enum.EnumMouseMode.DrawArea)
                    {
                        StopDraw();
                    }
                    break;
                case GUIEventAdapter.EventType.DRAG:
                    if (ea.ButtonMask == GUIEventAdapter.MouseButtonMask.MIDDLE_MOUSE_BUTTON && CadViewMoveEvent != null)
                    {
                        // Offsets are taken from the previous drag event and the anchor is then
                        // moved. Drags from 100 to 104 to 109 report dx 4, then 5.
                        var dx = ea.X - clickX;
                        var dy = ea.Y - clickY;

                        CadViewMoveEvent?.Invoke(dx, dy);

                        clickX = ea.X;
                        clickY = ea.Y;
                    }

                    if (_mouseMode == Enum.EnumMouseMode.SelectModel)
                    {
                        // Redraws the rectangle from the press point to the cursor in window
                        // pixels, the units of the HUD camera. DirtyDisplayList makes the changed
                        // vertices render, and returning true marks the drag as handled.
                        _geomSelectBox.SetNodeShowMask();
                        var vertices2 = new Vec3Array();
                        var x2 = ea.X;
                        var y2 = ea.Y;
                        var zValue = -0.1f;
                        vertices2.push_back(new Vec3f(clickX, clickY, zValue));
                        vertices2.push_back(new Vec3f(x2, clickY, zValue));
                        vertices2.push_back(new Vec3f(x2, y2, zValue));
                        vertices2.push_back(new Vec3f(clickX, y2, zValue));
                        _geomSelectBox.SetVertexArray(vertices2);
                        _geomSelectBox.DirtyDisplayList();
                        return true;
                    }

                    break;
                //视图移动 放大 缩小  
                case GUIEventAdapter.EventType.SCROLL:
                    // Scroll steps are only forwarded as ±1 to CadViewScaleEvent when it is
                    // assigned.
                    if (ea.motion == GUIEventAdapter.ScrollingMotion.SCROLL_UP && CadViewScaleEvent != null)
                    {
                        CadViewScaleEvent?.Invoke(-1);
                    }

                    if (ea.motion == GUIEventAdapter.ScrollingMotion.SCROLL_DOWN && CadViewScaleEvent != null)
                    {
                        CadViewScaleEvent?.Invoke(1);
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// 屏幕坐标转三维模型坐标
        /// </summary>
        /// <param name="x">屏幕x坐标</param>
        /// <param name="y">屏幕y坐标</param>
        /// <param name="coorWord">地理坐标系或者模型坐标系，如果场景中的模型没有设置投影系，则为模型坐标系</param>
        /// <param name="coorModel">模型坐标系</param>
        /// <param name="pickNodeName">当前拾取的模型的名字，可以通过该名字在场景中找到对应的模型ModelLayer</param>
        private void ScreenPointConvertToCoordiante(
            float x, float y,
            out Vec3d coorWord,
            out Vec3d coorModel,
            out string pickNodeName,
            bool onlyPickModel = true)
        {
            // The outputs start empty, so any early return reports a miss with null coordinates
            // and "".
            coorWord = null;
            coorModel = null;
            pickNodeName = "";
            var intersections = new List<LineSegmentIntersector.Intersection >();

            if (!Scene.ComputeIntersections(x, y, out intersections))
                return;

            if (intersections.Count < 1)
                return;

            ModelLayer modelLayer = null;
            IOsgLayer layer = null;
            LineSegmentIntersector.Intersection resultIntersection = null;
            // Intersections are scanned in the order returned. Along each node path, every node
            // whose name is a scene layer updates layer, and the deepest ModelLayer on the path
            // wins. The scan stops at the first hit that belongs to a model.
            for (int i = 0; i < intersections.Count; i++)
            {
                //只选择最近的一个
                resultIntersection = intersections[i];

                foreach (var node in resultIntersection.NodePath)
                {
                    if (!Scene.ContainsLayer(node.Name))
                        continue;
                    layer = Scene.GetLayer(node.Name);
                    if (!(layer is ModelLayer ml))
                        continue;
                    modelLayer = ml;
                }
                if (modelLayer != null)
                {
                    break;
                }
            }

            // Without a model hit and with onlyPickModel false, the point comes from the last
            // intersection scanned, and the name from the last layer-matching node seen on any
            // path.
            if (modelLayer == null && onlyPickModel)
                return;

            coorWord = resultIntersection.WorldIntersectPoint;
            coorModel = new Vec3d(coorWord.X, coorWord.Y, coorWord.Z);
            // The null-conditional makes the name null, not "", when no node matched a layer.
            pickNodeName = layer?.Name;
        }

        /// <summary>
        /// 框选模型
        /// </summary>
        private void DrawSelect(float xMin, float yMin, float xMax, float yMax, GUIActionAdapter aa)
        {
            var intersections = new List<Node>();

            // Polytope picking over the window rectangle returns the nodes inside the box.
            if (!Scene.ComputeIntersectionsPolytoope(xMin, yMin, xMax, yMax, aa, out intersections))
                return;

            if (intersections.Count < 1)
                return;

            Node _resultIntersection = null;
            List<string> hideChildNodeNames = new List<string>();
            // Keeps each non-blank node name once, in first-seen order.
            for (var i = 0; i < intersections.Count; i++)
            {
                _resultIntersection = intersections[i];
                var name = _resultIntersection.Name;
                if (string.IsNullOrWhiteSpace(name))
                    continue;
                if (hideChildNodeNames.Contains(name))
                    continue;

                hideChildNodeNames.Add(name);

            }
            // Reports against the layer named "osgb", which must exist and be a ModelLayer, using
            // its name and FilePath.
            ShowOrHideBoundingBoxEvent?.Invoke(
                Scene.GetLayer("osgb").Name,
                (Scene.GetLayer("osgb") as ModelLayer).FilePath,
                hideChildNodeNames,
                null);
        }
    }
}
