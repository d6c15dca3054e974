/*
 * Holds the core state and input handling of the CAD view control. The state covers the database,
 * the Teigha layout helper that renders it, the selection with saved colours and highlight points,
 * the caught vertex and the mouse mode. Setting Tdatabase builds a WinBitmap graphics device bound
 * to the window handle. View_Paint redraws through that device, then lets GraphicDrawingEvent
 * handlers and the drag box paint on top. View_MouseDown dispatches by MouseMode to selection,
 * capture, line drawing, measuring and building-area work, and View_MouseMove runs vertex
 * catching, box tracking, panning and the rubber band. The MouseMode setter tells the host to
 * leave building or capture states and prepares the cursor and drawing state.
 */
using DevExpress.XtraEditors;
using DRAMELIO.RT.CAD.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using Teigha.Colors;
using Teigha.Geometry;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using DRAMELIO.RT.CAD.CADExtension;
using DRAMELIO.RT.CAD.viewControl;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid;
using PropertyInfo = System.Reflection.PropertyInfo;
using Teigha.GraphicsSystem;
using DevExpress.XtraGrid;
using System.Runtime.InteropServices;
using DevExpress.XtraBars;
using DevExpress.XtraLayout;
using DRAMELIO.Frame.UI;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraDialogs;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Utility.Spatial;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Utility.Base;
using Color = Teigha.Colors.Color;

namespace DRAMELIO.RT.CAD
{
    public partial class UcView : XtraUserControl
    {
        /// <summary>
        /// 矩形框选择多个对象时，委托事件
        /// </summary>
        /// <param name="rectangle">起始点为窗口坐标</param>
        public delegate void GetSelectExtend(Rectangle rectangle);
        /// <summary>
        /// Raised on mouse-up in SelectExtend mode with the dragged box in control pixels.
        /// </summary>
        public GetSelectExtend GetSelectExtendEvent;       

        #region 变量属性声明
        #region CAD
        /// <summary>
        /// 数据库对象
        /// </summary>
        private Database tDataBase;
        /// <summary>
        /// 本次图形显示对象
        /// </summary>
        private LayoutHelperDevice LayoutHelper { get; set; }
        /// <summary>
        /// CAD CONTROL 句柄
        /// </summary>
        private Graphics PaintGraphics { get; set; }
        /// <summary>
        /// 布局管理对象，切换图纸布局
        /// </summary>
        private LayoutManager _layoutManager;
        /// <summary>
        /// 选中对象集合ObjectIdCollection
        /// </summary>
        public ObjectIdCollection Selected;
        /// <summary>
        /// 多线程脏数据过滤标识
        /// </summary>
        private bool DrawObjectId = false;
        #endregion
        #endregion

        #region 鼠标、键盘操作方法
        /// <summary>
        /// Backing field of MouseMode; SetMouseMode and MeasureCancle write it directly and so skip
        /// the setter's side effects.
        /// </summary>
        private MouseOperations mouseMode;
        /// <summary>
        /// 鼠标按下位置
        /// </summary>
        private Point mouseDownPt;
        #region 委托
        /// <summary>
        /// 图形绘制委托
        /// </summary>
        public delegate void GraphicDrawing(Graphics g);

        /// <summary>
        /// 添加图形坐标委托
        /// </summary>
        public delegate void PrAddGraphicCoor(double x, double y);

        /// <summary>
        /// 添加图形坐标委托
        /// </summary>
        public delegate void PrAddGraphicHeight(double height);

        /// <summary>
        /// 添加图形距离委托
        /// </summary>
        public delegate void PrAddGraphicDitance(double distance);

        /// <summary>
        /// 采集行切换通知委托
        /// </summary>
        public delegate void PrMoveFocusRow(double x, double y,bool setSelection);

        /// <summary>
        /// 采集行取消通知
        /// </summary>
        public delegate void PrUnSelectRow(double x,double y);

        /// <summary>
        /// 采集状态查询委托
        /// </summary>
        /// <returns>-1：无状态；0；坐标采集中；1：距离采集中；2：高程采集中</returns>
        public delegate int PrGetCollectionState();

        /// <summary>
        /// 退出采集委托事件函数
        /// </summary>
        public delegate void CloseCollect();
        #endregion

        #region  委托事件            
        /// <summary>
        /// Invoked from View_Paint with the paint Graphics; Init subscribes VertexHighLight.
        /// </summary>
        public event GraphicDrawing GraphicDrawingEvent;

        /// <summary>
        /// The host reports its collection state through this; the precision handlers do nothing
        /// while it has no subscriber.
        /// </summary>
        public event PrGetCollectionState PrGetCollectionStationEvent;

        public event PrAddGraphicCoor PrAddGraphicCoorEvent;

        public event PrAddGraphicHeight PrAddGraphicHeightEvent;

        public event PrAddGraphicDitance PrAddGraphicDistanceEvent;

        /// <summary>
        /// Raised with setSelection true by SetSelected and with false for each vertex placed by
        /// AddDrawPolylinePoint.
        /// </summary>
        public event PrMoveFocusRow PrMoveFocusRowEvent;

        public event PrUnSelectRow PrUnSelectRowEvent;

        /// <summary>
        /// Raised from the MouseMode setter when the control leaves a precision capture mode.
        /// </summary>
        public event CloseCollect CloseCollectEvent;

        /// <summary>
        /// 属性清除委托：空
        /// </summary>
        /// <param name="objectIds"></param>
        public delegate void AttributeClear(ObjectIdCollection objectIds);
        /// <summary>
        /// 属性清除事件
        /// </summary>
        public event AttributeClear AttributeClearEvent;

        /// <summary>
        /// 信息加载委托
        /// </summary>
        /// <param name="objectIds"></param>
        public delegate void AttributeLoad(ObjectIdCollection objectIds);
        /// <summary>
        /// 属性加载委托
        /// </summary>
        public event AttributeLoad AttributeLoadEvent;

        /// <summary>
        /// 快捷操作区属性清零委托
        /// </summary>
        public delegate void QuickClear();
        /// <summary>
        /// 快捷操作区清零事件
        /// </summary>
        public event QuickClear QuickClearEvent;

        /// <summary>
        /// 绘制房间面积委托
        /// </summary>
        /// <param name="objs"></param>
        public delegate void LoadHouseArea(List<object> objs);
        /// <summary>
        /// 绘制房间面积事件
        /// </summary>
        public event LoadHouseArea LoadHouseAreaEvent;

        /// <summary>
        /// 绘制楼间距状态查询委托
        /// </summary>
        /// <returns>-1：无操作，绘制租房面积状态；0：绘制出租房面积状态中；1：楼间距状态中</returns>
        public delegate int BuildingInfoState();

        /// <summary>
        /// 绘制楼间距状态委托，无返回值
        /// </summary>
        public delegate void SetBuildingInfoState(int state);
        public Int32 GetExtractState()
        {
            // Returns -1 when no host answers the building state query.
            return BuildingInfoStateEvent is null ? -1 : BuildingInfoStateEvent();
        }

        /// <summary>
        /// 绘制楼间距状态委托事件
        /// </summary>
        public event BuildingInfoState BuildingInfoStateEvent;
        /// <summary>
        /// 绘制楼间距状态设置委托事件
        /// </summary>
        public event SetBuildingInfoState SetBuildingInfoStateEvent;

        /// <summary>
        /// 绘制坐标事件委托
        /// </summary>
        /// <param name="points">坐标点集合，顺序:X，Y</param>
        public delegate void AddCoornatePt(List<double> points);

        /// <summary>
        /// Raised once with [X, Y] in world units in AddCoordinate mode, after which the mode
        /// returns to Default.
        /// </summary>
        public event AddCoornatePt AddCoornatePtEvent;
        #endregion        

        /// <summary>
        /// 操作需要，数据库属性
        /// </summary>
        public Database Tdatabase
        {
            // Null clears the drawing (after a close or a failed open). Setting a database
            // rebuilds the graphics device and repaints.
            get => tDataBase;
            set
            {
                tDataBase = value;
                // A null assignment only stores the field; disposing the device and the database
                // is left to Close.
                if (value == null) return;

                // Assigning LayoutManager.Current hooks LayoutSwitched, so switching layouts
                // rebuilds the graphics.
                LayoutManager = LayoutManager.Current;
                InitializeGraphics();
                Invalidate();
            }
        }
        /// <summary>
        /// 图层改变后更新图形
        /// </summary>
        /// <param name="value"></param>
        /// <param name="add"></param>
        /// <param name="clearHightLight"></param>
        public void SetSelected(ObjectIdCollection value, bool add = true, bool clearHightLight = true)
        {

            // An empty collection does nothing, and in that case the current selection is kept
            // even when add is false.
            if (value.Count < 1) return;
            // add false replaces the selection; add true adds to it and toggles entities that are
            // already selected.
            if (!add)
            {
                ClearSelected();
            }

            for (int i = 0; i < value.Count; i++)
            {
                // Entities are opened for write, and ids that are not entities are skipped.
                var entity = value[i].ReadObjectId(OpenMode.ForWrite, false, false) as Entity;
                if (entity == null) continue;
                //取消选中状态
                if (Selected.Contains(value[i]) && clearHightLight)
                {
                    ObjectIdCollection selectIds = new ObjectIdCollection();
                    selectIds.Add(value[i]);
                    ClearSelected(true, selectIds);
                }
                //1次选中状态
                else if (!Selected.Contains(value[i]))
                {
                    //加载temp数据表信息
                    AttributeLoadEvent?.Invoke(new ObjectIdCollection { value[i] });
                    Selected.Add(value[i]);

                    //坐标采集控件调用，要求图形对象包含坐标属性名，区分大小写
                    List<EntityAttribute> attribute = value[i].EntityAttributes();
                    var index = attribute == null ? 0 : attribute.FindIndex(attr => "坐标".Equals(attr.DisplayName));
                    if (index > 0)
                    {
                        if (entity is BlockReference == false)
                        {
                            HightPoint.AddRange((List<Point3d>)attribute[index].Value);
                        }
                    }

                    //图形对象高亮处理
                    Dictionary<string,Color> colors;
                    // An entity whose true colour already equals HeightColor is highlighted with
                    // HeightColorTemp instead, so the highlight stays visible.
                    if (value[i].TrueColor(false, false).Equals(HeightColor))
                    {
                        colors = value[i].ChangeColorEntity(new Dictionary<string, Color>() { { string.Format("{0}", value[i].OldIdPtr), HeightColorTemp } });
                    }
                    else
                    {
                        colors = value[i].ChangeColorEntity(new Dictionary<string, Color>() { { string.Format("{0}", value[i].OldIdPtr), HeightColor } });
                    }
                    // Only the first colour saved under a key is kept, so highlighting again never
                    // overwrites the original colour with a highlight colour.
                    foreach (string key in colors.Keys)
                    {
                        if (!ColorOlds.ContainsKey(key)){
                            ColorOlds.Add(key, colors[key]);
                        }
                    }
                    entity.Dispose();

                    Point3d pos = value[i].PtLocation();
                    // When PtLocation gives the origin, the text location is used for the host row
                    // lookup instead.
                    pos = (pos.Equals(Point3d.Origin)) ? value[i].TextLocation(true, false, false) : pos;
                    PrMoveFocusRowEvent?.Invoke(pos.X, pos.Y, true);
                }

            }
            Invalidate();
        }
        /// <summary>
        /// 高亮点管理
        /// </summary>
        public List<Point3d> HightPoint { get; set; }
        /// <summary>
        /// 捕捉点管理 0：id；1：坐标点
        /// </summary>
        public List<object> CatchPoint
        {
            get => catchPoint;
            set
            {
                // A value without exactly two items is ignored and the old list kept; a valid
                // id/point pair also adds its point to HightPoint.
                catchPoint = value.Count == 2 ? value : catchPoint;
                if (catchPoint.Count == 2)
                {
                    HightPoint.Add((Point3d)catchPoint[1]);
                }
            }
        }
        /// <summary>
        /// 清除当前CatchPoint状态，并取消高亮显示
        /// </summary>
        private void ClearCatchPoint()
        {
            // The caught point's highlight is removed and the list cleared in place, which leaves
            // CatchPoint empty.
            if (CatchPoint == null ) return;
            if (CatchPoint.Count == 2)
            {
                RemoveHeightPT((Point3d)CatchPoint[1]);
                CatchPoint.Clear();
                Invalidate();
            } 
        }
        /// <summary>
        /// ColorOlds存储所有图形原始颜色，目前功能有：右键还原、取消选中时还原对象色彩
        /// </summary>
        public Dictionary<string, Color> ColorOlds{get;set; }
        /// <summary>
        /// 高亮色
        /// </summary>
        public Color HeightColor { get; set; }
        /// <summary>
        /// Alternative highlight colour for entities whose own colour already equals HeightColor.
        /// </summary>
        public Color HeightColorTemp { get; set; }

        /// <summary>
        /// GS纹理页面管理属性
        /// </summary>
        public LayoutManager LayoutManager
        {
            get => _layoutManager;
            set
            {
                if (_layoutManager == value) return;
                if (_layoutManager != null && _layoutManager.IsDisposed)
                {
                    _layoutManager.LayoutSwitched -= LayoutManager_LayoutSwitched;
                    _layoutManager.Dispose();
                }

                _layoutManager = value;
                if (_layoutManager != null && !_layoutManager.IsDisposed)
                {
                    // The new manager's LayoutSwitched is hooked so that a layout change rebuilds
                    // the graphics device.
                    _layoutManager.LayoutSwitched += LayoutManager_LayoutSwitched;
                }
            }
        }
        /// <summary>
        /// 页面切换触发图形重绘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LayoutManager_LayoutSwitched(object sender, Teigha.DatabaseServices.LayoutEventArgs e)
        {
            InitializeGraphics();
        }
        /// <summary>
        /// 鼠标操作模式
        /// </summary>
        public MouseOperations MouseMode
        {
            get => mouseMode;

            set
            {
                // Switching to any mode except BuildingInfo tells the host to reset its building
                // state to -1, unless it already reports -1.
                if (BuildingInfoStateEvent?.Invoke() != -1 && !value.Equals(MouseOperations.BuildingInfo))
                    SetBuildingInfoStateEvent?.Invoke(-1);

                // CloseCollectEvent fires when the previous mode is one of the three precision
                // modes and the host reports a state other than -1.
                if (PrGetCollectionStationEvent?.Invoke() != -1 && (!value.Equals(MouseOperations.PrecisionCoordinate) || !value.Equals(MouseOperations.PrecisionGraphicDistance) || !value.Equals(MouseOperations.PrecisionGraphicHeight)) &&
                    (mouseMode.Equals(MouseOperations.PrecisionCoordinate) || mouseMode.Equals(MouseOperations.PrecisionGraphicDistance) || mouseMode.Equals(MouseOperations.PrecisionGraphicHeight)))
                    CloseCollectEvent?.Invoke();
                // The field is written before the switch, so MeasureCancle below, which also
                // writes the field, does not re-enter this setter.
                mouseMode = value;
                switch (mouseMode)
                {
                    case MouseOperations.Default:
                        {
                            Cursor = Cursors.Default;
                            MeasureCancle();
                            SelectMode = true;
                        }
                        break;
                    case MouseOperations.MeasureObj:
                        {
                            Cursor = Cursors.Hand;
                            SelectMode = false;
                            break;
                        }
                    case MouseOperations.MeasureDraw:
                        {
                            // Entering MeasureDraw creates the preview entities and enables
                            // snapping.
                            StartDrawLine();
                            break;
                        }
                    case MouseOperations.SelectExtend:
                        {
                            Cursor = Cursors.Hand;
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the mode without cursor changes, host notifications or drawing setup.
        /// </summary>
        public void SetMouseMode(MouseOperations mouseMode)
        {
            this.mouseMode = mouseMode;
        }

        /// <summary>
        /// True from a left press until mouse-up in Drag mode; View_MouseMove pans only while it,
        /// or the middle button, is down.
        /// </summary>
        private bool DragSwitch { get; set; }
        /// <summary>
        /// 是否以捕捉坐标点属性
        /// </summary>
        public bool CatchSwitch
        {
            get => catchSwitch;
            set
            {
                catchSwitch = value;
                // Turning catching off drops the caught point and its highlight.
                if (!catchSwitch)
                {
                    ClearCatchPoint();
                }
            }
        }

        public void SetCatchState(bool catchState)
        {
            CatchSwitch = catchState;
        }
        /// <summary>
        /// 是否开启线条绘制功能属性
        /// </summary>
        public bool DrawLineSwitch
        {
            get => drawLineSwitch;
            set
            {

                // Read by StartDrawLine to ignore repeated starts while a line is being drawn.
                drawLineSwitch = value;
            }
        }
        /// <summary>
        /// 记录选择对象标观
        /// </summary>
        public bool SelectMode { get; set; } = true;

        private Point3d PanelMeasurePosition
        {
            get => panelMeasurePosition;
            // Places the measure panel at the screen position of the world point. If the panel
            // would pass the bottom edge it moves up and left by its size; with a 190×81 panel and
            // a point at y 450 in a 491-high control at Y 0, 450+81 > 491, so it shifts up 81 and
            // left 190. Passing the right edge moves it left by its width.
            set
            {
                //转屏幕坐标，判断悬浮窗是否超出显示区域
                PointF p = EntityExtension.ToScreen(value.X, value.Y, GetView(), true);
                //超出范围，向上移动
                if (p.Y + panelMeasureMsg.Size.Height > Location.Y + Height)
                {
                    p = new PointF(p.X - panelMeasureMsg.Size.Width, p.Y - panelMeasureMsg.Size.Height);
                }

                //超出范围，向左移动
                if (p.X + panelMeasureMsg.Size.Width > Location.X + Width)
                {
                    p = new PointF(p.X - panelMeasureMsg.Size.Width, p.Y);
                }
                panelMeasureMsg.Location = new Point((int)p.X, (int)p.Y);
                panelMeasurePosition = value;
            }
        }
        /// <summary>
        /// Holds the id at index 0 and the point at index 1 when a vertex is caught; empty
        /// otherwise.
        /// </summary>
        private List<object> catchPoint=new List<object>();
        /// <summary>
        /// 碰捉点限定长度
        /// </summary>
        private double CatchTolerance { get;  set; } = 15;
        private bool catchSwitch;
        private bool drawLineSwitch;
        private Point3d panelMeasurePosition;
        #endregion

        #region 编辑操作
        /// <summary>
        /// 撤销命令设备
        /// </summary>
        public InvokerCommad Invoker;
        #endregion       

        #region 修改数据库默认点样式
        public double PointScale { get; set; } = 1;
        /// <summary>
        /// Colour used by DrawPoint3dBR when it is given Color.Empty.
        /// </summary>
        public System.Drawing.Color PointColor { get; set; } = System.Drawing.Color.White;
        #endregion

        #region 各种画图：缓冲区分析、标记异常点、测量、线性定位(自划线等)
        /// <summary>
        /// Drag-selection box in control pixels; Rectangle.Empty means no drag is in progress. It
        /// is started on mouse-down and reset on mouse-up.
        /// </summary>
        private Rectangle rectangle;
        /// <summary>
        /// Press position that anchors the drag box while the cursor moves in any direction.
        /// </summary>
        private Point rectanglePTS;
        private Line lineDraw;
        private Polyline polylineDraw;
        /// <summary>
        /// Next insertion index for polylineDraw; StartDrawLine resets it to 0.
        /// </summary>
        private int indexVertex;
        /// <summary>
        /// Each entry is [ObjectId, Point3d, System.Drawing.Color] for one point drawn by
        /// DrawPoint3dBR.
        /// </summary>
        private List<List<object>> customPointData = new List<List<object>>();
        private PopupMenu popuMDrawLine;
        private PanelControl panelMeasureMsg;
        private TextEdit textEdit1;
        private LabelControl labelAreaV;
        private LabelControl labelAreaN;
        private LabelControl labelLengthN;
        private BarManager barManager1;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarButtonItem btnDrawLineSc;
        private BarButtonItem btnDrawLineCn;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;
        private LabelControl labelLengthV;
        private TextEdit textEdit2;
        #endregion

        #region 其他
        #region 解决DevExpress XtraUserControl;、XtraForm的图形闪烁问题
        [DllImport("dwmapi.dll", EntryPoint = "DwmEnableComposition")]
        protected static extern uint Win32DwmEnableComposition(uint uCompositionAction);

        /// <summary>
        /// True when a middle press switched the control into Drag, so that releasing the middle
        /// button switches back.
        /// </summary>
        private bool MiddleDrag = false;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // WS_EX_COMPOSITED makes Windows paint this window and its children bottom-to-top
                // with double buffering, which reduces flicker.
                createParams.ExStyle |= 0x02000000;//WS_EX_COMPOSITED
                return createParams;
            }
        }
        #endregion

        #region 构造函数
        public UcView()
        {

            Configuration.StartService();
            // InitializeComponent has to run before Init, which subscribes to the designer-created
            // popup buttons.
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// 初始化选择、高亮及操作状态
        /// </summary>
        private void Init()
        {
            Selected = new ObjectIdCollection();
            HightPoint = new List<Point3d>();
            ColorOlds = new Dictionary<string, Color>();
            // The MouseMode setter runs here too; with no database yet, MeasureCancle returns at
            // once.
            MouseMode = MouseOperations.Default;
            mouseDownPt = new Point();
            HeightColor = Color.FromColor(System.Drawing.Color.Aqua);
            HeightColorTemp = Color.FromColor(System.Drawing.Color.GreenYellow);
            DragSwitch = false;
            CatchSwitch = false;
            Invoker = new InvokerCommad();
            // These handlers are added each time Init runs, including from Close.
            GraphicDrawingEvent += VertexHighLight;
            KeyDown += View_KeyDown;
            btnDrawLineSc.ItemClick += BtnDrawLineSc_ItemClick;
            btnDrawLineCn.ItemClick += BtnDrawLineCn_ItemClick;
        }

        /// <summary>
        /// 初始化图形显示设备
        /// </summary>
        private void InitializeGraphics()
        {
            // The WinBitmap module renders the database into the control's window through a device
            // created from it.
            GsModule gsModule = (GsModule)SystemObjects.DynamicLinker.LoadModule("WinBitmap.txv", false, true);
            PaintGraphics = Graphics.FromHwnd(Handle);
            Device graphicsDevice = gsModule.CreateDevice();
            Teigha.Runtime.Dictionary props = graphicsDevice.Properties;
            if (props.Contains("WindowHWND"))
                props.AtPut("WindowHWND", new RxVariant((Int32)Handle));
            if (props.Contains("WindowHDC"))
                props.AtPut("WindowHDC", new RxVariant((Int32)PaintGraphics.GetHdc()));
            if (props.Contains("DoubleBufferEnabled"))
                props.AtPut("DoubleBufferEnabled", new RxVariant(true));
            if (props.Contains("EnableSoftwareHLR"))
                props.AtPut("EnableSoftwareHLR", new RxVariant(true));
            if (props.Contains("DiscardBackFaces"))
                props.AtPut("DiscardBackFaces", new RxVariant(true));
            Teigha.GraphicsInterface.ContextForDbDatabase context = new Teigha.GraphicsInterface.ContextForDbDatabase(Tdatabase) { UseGsModel = true };
            // SetupActiveLayoutViews builds the helper and views for the database's active layout;
            // the helper is kept in LayoutHelper for painting, selection and view changes.
            LayoutHelper = LayoutHelperDevice.SetupActiveLayoutViews(graphicsDevice, context);
            LayoutHelper.UserGiContext = context;
            LayoutHelper.BackgroundColor = BackColor;
            LayoutHelper.SetLogicalPalette(Device.DarkPalette);
            // The device is sized to the control before the local wrappers are disposed;
            // LayoutHelper stays alive.
            ResizeControl();
            context.Dispose();
            props.Dispose();
            graphicsDevice.Dispose();
            gsModule.Dispose();
        }

        #region 绑定按键、鼠标事件
        /// <summary>
        /// 特定按键预定义操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_KeyDown(object sender, KeyEventArgs e)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // Escape ends a finished measurement when its panel is showing, and always
                    // clears the selection and all highlight points.
                    if (panelMeasureMsg.Visible)
                    {
                        //结束线段绘制
                        MeasureCancle();
                        CatchSwitch = false;
                    }
                    //取消选中状态
                    ClearSelected();
                    HightPoint.Clear();
                    break;
                case Keys.Delete:
                    // Delete erases through DeleteSelected, which records an undoable command.
                    DeleteSelected();
                    break;
            }
        }

        /// <summary>
        /// 完成图形编辑（线段类）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDrawLineSc_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            // With fewer than two vertices there is nothing to measure, so drawing is cancelled.
            if (polylineDraw.NumberOfVertices < 2)   //仅有一个点，按删除
            {
                MeasureCancle();
            }
            else if (DrawLineSwitch)
            {
                //删除首节点
                lineDraw?.Erase(true);
                lineDraw = null;

                textEdit1.Text = polylineDraw.Length.ToString("#0.00");
                textEdit2.Text = polylineDraw.Area.ToString("#0.00");

                Point3d point = polylineDraw.GetPoint3dAt(polylineDraw.NumberOfVertices - 1);
                PanelMeasurePosition = point;
                // While the panel is visible, mouse down, move and up do nothing until Escape or a
                // right click cancels.
                panelMeasureMsg.Visible = true;
            }
        }
              

        private void BtnDrawLineCn_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            // Cancels drawing and turns snapping off.
            MeasureCancle();
            CatchSwitch = false;
        }
        #endregion
        #endregion
        #endregion


        private void View_Resize(object sender, EventArgs e)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            ResizeControl();

            if (!panelMeasureMsg.Visible) return;
            // Reassigning the stored position recomputes the panel location for the new control
            // size.
            PanelMeasurePosition = panelMeasurePosition;

        }

        private void View_Paint(object sender, PaintEventArgs e)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed || LayoutHelper == null || LayoutHelper.IsDisposed) return;
            // The CAD image is drawn first; GraphicDrawingEvent and DrawRectangle then paint GDI
            // overlays on top of it.
            LayoutHelper.Update(e.ClipRectangle);
            LayoutHelper.Invalidate();

            #region 委托调用，实现多类型图形绘制，路口缓冲区，选取高亮图形等
            GraphicDrawingEvent?.Invoke(e.Graphics);
            DrawRectangle(e.Graphics);
            #endregion

        }

        public void View_MouseWheel(object sender, MouseEventArgs e)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            // Only the sign of Delta counts, so each wheel event is one zoom step about the
            // cursor.
            ScaleView(e.X, e.Y, e.Delta > 0 ? 1 : -1);
        }

        private void View_MouseDown(object sender, MouseEventArgs e)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed || panelMeasureMsg.Visible) return;
            //拖动
            if (e.Button == MouseButtons.Middle && !(MouseMode == MouseOperations.Drag))
            {
                //变为拖动操作
                MouseMode = MouseOperations.Drag;
                Cursor = Cursors.Hand;
                MiddleDrag = true;
            }
            // mouseDownPt is the anchor for ViewMove panning and the centre of the click box in
            // GetExtendObjectIds.
            if (e.Button == MouseButtons.Left || MiddleDrag)
            {
                mouseDownPt = new Point(e.X, e.Y);
            }
            // Everything below reacts to the left button only.
            if (e.Button != MouseButtons.Left) return;
            Point3d worldPoint = e.X.ToWorld(e.Y, GetView());

            #region 线条绘制
            switch (MouseMode)
            {
                case MouseOperations.Default:
                    // Starts a possible drag box, then selects what lies under the click.
                    rectangle = new Rectangle(e.X,e.Y,0,0);
                    rectanglePTS=new Point(e.X,e.Y);

                    //CommonMouse模式，选中对象
                    if (DrawObjectId) break;//绘制信号点过程中有误脏数据
                    var plist0 = GetExtendObjectIds(Point.Empty, Point.Empty);
                    if (plist0.Count < 1) break;
                    // With SelectMode true the click adds to or toggles the selection; with false
                    // it replaces it.
                    SetSelected(plist0, SelectMode);
                    break;
                case MouseOperations.AddCoordinate:
                    AddCoornatePtEvent?.Invoke(new List<double>() { worldPoint.X, worldPoint.Y });
                    // Coordinate picking is one-shot: after one point the mode returns to Default.
                    MouseMode = MouseOperations.Default;
                    break;
                case MouseOperations.PrecisionCoordinate:
                    PrecisionAddPoint(e.X, e.Y);
                    break;
                case MouseOperations.PrecisionGraphicDistance:
                    // StartDrawLine takes effect only on the first click, so later clicks add
                    // vertices and a double click reports the distance.
                    StartDrawLine();
                    AddDrawPolylinePoint(e.X, e.Y);
                    PrecisionSpADistance(e);
                    break;
                case MouseOperations.PrecisionGraphicHeight:
                    var plist = GetExtendObjectIds(Point.Empty, Point.Empty);
                    PrecisionAddHeight(plist);
                    break;
                case MouseOperations.Drag:
                    DragSwitch = true;
                    // A left press in Drag mode clears MiddleDrag, so releasing the middle button
                    // later does not leave Drag mode.
                    MiddleDrag = false;
                    break;
                case MouseOperations.MeasureDraw:
                    AddDrawPolylinePoint(e.X, e.Y);
                    break;
                case MouseOperations.MeasureObj:
                    var plist2 = GetExtendObjectIds(Point.Empty, Point.Empty);
                    // The click selection runs before the checks; only the first picked id is
                    // measured, and only when it is a polyline.
                    SetSelected(plist2, SelectMode);
                    if (plist2.Count < 1) break;
                    ObjectId objectId = plist2[0];
                    DBObject obj = objectId.ReadObjectId(OpenMode.ForRead, false, true);
                    var pl = obj as Polyline;
                    if (pl is null)
                    {
                        XtraMessageBoxEx.Show("所选对象不是多段线");
                        break;
                    }
                    textEdit1.Text = pl.Length.ToString("#0.00");
                    textEdit2.Text = pl.Area.ToString("#0.00");

                    Point3d point = pl.GetPoint3dAt(pl.NumberOfVertices - 1);
                    panelMeasureMsg.Location = e.Location;
                    panelMeasureMsg.Visible = true;
                    break;
                case MouseOperations.BuildingInfo:
                    // State 0 measures a picked closed polyline; state 1 draws an outline, and a
                    // double click finishes it.
                    if (BuildingInfoStateEvent?.Invoke() == 0)
                    {
                        var plist3 = GetExtendObjectIds(Point.Empty, Point.Empty);
                        BuildingArea(plist3);
                    }
                    else if (BuildingInfoStateEvent?.Invoke() == 1)
                    {
                        StartDrawLine();
                        AddDrawPolylinePoint(e.X, e.Y);
                        //判断是否闭合
                        BuildingGAreaStop(e);
                    }
                    break;
                case MouseOperations.SelectExtend:
                    rectangle = new Rectangle(e.X,e.Y, 0, 0);
                    rectanglePTS=new Point(e.X,e.Y);
                    break;
            }
            #endregion
            // Both the device and the control are invalidated so any change made above is
            // repainted.
            LayoutHelper.Invalidate();
            Invalidate();
        }

        private void View_MouseMove(object sender, MouseEventArgs e)
        {
            // Nothing reacts while the measure panel is showing.
            if (Tdatabase == null || Tdatabase.IsDisposed || panelMeasureMsg.Visible) return;

            //坐标采集族：捕捉坐标
            #region 捕捉坐标点
            CatchVertex(new PointF(e.X, e.Y), new Point(Cursor.Position.X, Cursor.Position.Y));
            #endregion

            //绘制选择框线条
            if (!rectangle.Equals(Rectangle.Empty))
            {
                //矩形框绘制，判断除开始点所在象限
                var width = Math.Abs(e.X - rectanglePTS.X);
                var height = Math.Abs(e.Y - rectanglePTS.Y);
                // The box origin is the top-left corner of the start point and the cursor, so the
                // drawn box follows the pointer in every quadrant.
                rectangle.X = Math.Min(e.X, rectanglePTS.X);
                rectangle.Y = Math.Min(e.Y, rectanglePTS.Y);
                rectangle.Width = width;
                rectangle.Height = height;
            }

            #region 线条绘制
            switch (MouseMode)
            {
                case MouseOperations.Default:               
                    break;
                case MouseOperations.Drag:
                    // Pans only while a left drag is active in Drag mode or the middle button is
                    // held.
                    if (!DragSwitch && e.Button != System.Windows.Forms.MouseButtons.Middle) return;
                    ViewMove(new Point(e.X, e.Y));
                    break;
                case MouseOperations.MeasureDraw:
                    // Moves the rubber-band end point to the cursor.
                    AddLinePoint(e.X, e.Y);
                    break;
                case MouseOperations.BuildingInfo:
                    // The rubber band runs only in building state 1, outline drawing.
                    if (BuildingInfoStateEvent?.Invoke() != 1) return;
                    AddLinePoint(e.X, e.Y);
                    break;
                    
                case MouseOperations.PrecisionGraphicDistance:
                    AddLinePoint(e.X, e.Y);
                    break;

            }
            #endregion
        }

        private void View_MouseUp(object sender, MouseEventArgs e)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed || panelMeasureMsg.Visible) return;
            switch (MouseMode)
            {
                case MouseOperations.Default:
                    // Finishes a Default-mode drag by selecting everything inside the box.
                    InsertOnjectId();
                    break;
                case MouseOperations.Drag:
                    DragSwitch = false;
                    // Releasing the middle button after a middle-initiated drag returns to Default
                    // through ViewMoveControl.
                    if (e.Button == System.Windows.Forms.MouseButtons.Middle)
                    {
                        if (MiddleDrag)
                        {
                            ViewMoveControl();
                        }
                    }
                    break;
                case MouseOperations.MeasureDraw:
                    break;
                case MouseOperations.SelectExtend:
                    // SelectExtend hands the box to the host instead of selecting anything.
                    GetSelectExtendEvent?.Invoke(rectangle);
                    break;
                default:
                    break;
            }
            // Resetting the box stops MouseMove from tracking it, and DrawRectangle then draws an
            // empty box.
            rectangle = Rectangle.Empty;
            rectanglePTS=Point.Empty;
        }

        private void View_MouseClick(object sender, MouseEventArgs e)
        {
            if (Tdatabase == null || Tdatabase.IsDisposed) return;
            // -1 stands for "no host" in both state queries.
            int state = PrGetCollectionStationEvent == null ? -1 : PrGetCollectionStationEvent.Invoke();
            int buildingState= BuildingInfoStateEvent == null ? -1 : BuildingInfoStateEvent.Invoke();
            //右键取消选择、测量线操作
            if (e.Button == MouseButtons.Right)
            {
                //取消选中状态，清除高亮高度点
                ClearSelected();
                // A right click clears the selection and all highlight points. This handler does
                // not check the measure panel, so a right click also closes a finished
                // measurement.
                HightPoint.Clear();
                if (panelMeasureMsg.Visible)
                {
                    MeasureCancle();
                } 
                else if (MouseMode==MouseOperations.MeasureDraw && state<0 && buildingState<0)
                {
                    // In MeasureDraw with no capture or building state, a right click shows the
                    // Finish/Cancel popup.
                    popuMDrawLine.ShowPopup(MousePosition);
                }
            }
        }
    }
}
