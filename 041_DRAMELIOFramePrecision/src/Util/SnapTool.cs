using System;
using System.Linq;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using System.Diagnostics;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;

namespace DRAMELIO.Frame.Precision.Util
{
    /// <summary>
    /// 吸附地图工具
    /// </summary>
    public sealed class SnapTool : BaseTool
    {
        /// <summary>
        /// 吸附环境
        /// </summary>
        private ISnappingEnvironment m_SnapEnv;

        /// <summary>
        /// 地图点吸附器
        /// </summary>
        private IPointSnapper m_Snapper;

        /// <summary>
        /// 吸附反馈
        /// </summary>
        private ISnappingFeedback m_SnapFeedback;

        /// <summary>
        /// 吸附结果
        /// </summary>
        private ISnappingResult m_snapRst;

        /// <summary>
        /// 地图控制对象
        /// </summary>
        public AxMapControl MapControl { get; private set; }

        /// <summary>
        /// MouseDown工具调用回调函数
        /// </summary>
        public delegate void MouseDownCallback(SnapTool sender, int button, int x, int y, double mapX, double mapY);
        /// <summary>
        /// MouseMove工具调用回调函数，传出吸附后的地图坐标
        /// </summary>
        public delegate void MouseMoveCallback(SnapTool sender, int x, int y, double mapX, double mapY);

        /// <summary>
        /// MouseDown事件调用代理对象
        /// </summary>
        public MouseDownCallback MouseDownCallbackEvent;

        /// <summary>
        /// MouseMove事件调用代理对象
        /// </summary>
        public MouseMoveCallback MouseMoveCallbackEvent;

        private IHookHelper m_hookHelper = null;

        public SnapTool(AxMapControl axMapControl)
        {
            m_category = "";  //localizable text 
            m_caption = "";  //localizable text 
            m_message = "This should work in ArcMap/MapControl/PageLayoutControl";  //localizable text 
            m_toolTip = "";  //localizable text 
            m_name = "";   //unique id, non-localizable (e.g. "MyCategory_ArcMapTool")

            try
            {
                m_cursor = System.Windows.Forms.Cursors.Cross;

                MapControl = axMapControl;
                // OnCreate is called directly because the tool is given its own map control rather
                // than being created by a toolbar.
                OnCreate(axMapControl.Object);
            }
            catch (Exception ex)
            {
                // Any failure during setup is only traced, so the tool can exist while it is not
                // usable.
                System.Diagnostics.Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }
        }

        /// <summary>
        /// 设置吸附子工具可用性
        /// </summary>
        public void EnabledSnap(bool enabled)
        {
            // Throws if OnCreate failed before the snap environment was assigned.
            m_SnapEnv.Enabled = enabled;
        }

        /// <summary>
        /// 获取吸附子工具可用性
        /// </summary>
        public bool IsEnabledSnap()
        {
            return m_SnapEnv.Enabled;
        }

        public override void OnCreate(object hook)
        {
            try
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
                if (m_hookHelper.ActiveView == null)
                {
                    m_hookHelper = null;
                }
            }
            catch
            {
                m_hookHelper = null;
            }

            // The tool stays disabled when the hook cannot supply an active view.
            if (m_hookHelper == null)
                m_enabled = false;
            else
                m_enabled = true;


            //Get the Extension Manager
            IExtensionManager extManager = (m_hookHelper as IHookHelper2).ExtensionManager;
            IUID uid = new UIDClass();
            //Using the GUID obtained from the Registry (searching ESRI directory for "snapping"
            uid.Value = "{E07B4C52-C894-4558-B8D4-D4050018D1DA}";

            //Set the Snapping Environment
            IExtension extension = extManager.FindExtension(uid);
            // FindExtension returns null when the snapping extension is not loaded, so the tool
            // is disabled in that case.
            m_SnapEnv = extension as ISnappingEnvironment;
            if (m_SnapEnv == null)
            {
                m_enabled = false;
                return;
            }
            // The flags are combined with a bitwise or so that points, edges, vertices and
            // intersections are all tried in a single Snap call.
            m_SnapEnv.SnappingType = (esriSnappingType.esriSnappingTypePoint | esriSnappingType.esriSnappingTypeEdge | esriSnappingType.esriSnappingTypeVertex | esriSnappingType.esriSnappingTypeIntersection);
            m_SnapEnv.Enabled = true;           
            m_SnapEnv.ShowSnapTips = true;
            m_SnapEnv.IgnoreIMSLayers = true;
            // Tolerance is in pixels here, so snapping reach on the map scales with the current
            // zoom.
            m_SnapEnv.Tolerance = 10;
            m_SnapEnv.SnapTipType = esriSnappingTipType.esriSnappingTipTypeLayer | esriSnappingTipType.esriSnappingTipTypeType;
            // Snap tips are drawn in black text.
            TextSymbol tSymbol = new TextSymbolClass();
            (tSymbol as IFormattedTextSymbol).Color.RGB = System.Drawing.Color.Black.ToArgb();
            m_SnapEnv.SnapTipSymbol =tSymbol as ITextSymbol;
            m_Snapper = m_SnapEnv.PointSnapper;
            m_SnapFeedback = new SnappingFeedbackClass();
            m_SnapFeedback.Initialize(m_hookHelper.Hook, m_SnapEnv, true);

        }

        public override void OnClick()
        {
          

        }

        /// <summary>
        /// Reuses the result of the last mouse move instead of snapping again, so the click reports
        /// the point the user last saw highlighted.
        /// </summary>
        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
            //If we are in snapping mode, just return the snapped point, otherwise return the map point of screen x, y          
            IPoint point = m_snapRst == null ? m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y) : m_snapRst.Location;
            MouseDownCallbackEvent?.Invoke(this, Button, X, Y, point.X, point.Y);

        }

        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
            IPoint point = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(X, Y);

            //Perform snapping
            m_snapRst = m_Snapper.Snap(point);
            // Called even with a null result so the previous snap tip and marker are cleared.
            m_SnapFeedback.Update(m_snapRst, 0);

            //Pass the snapped X,Y to the callback
            IPoint snappedPoint = m_snapRst == null ? point : m_snapRst.Location;
            MouseMoveCallbackEvent?.Invoke(this, X, Y, snappedPoint.X,snappedPoint.Y );

        }

        public override void OnMouseUp(int Button, int Shift, int X, int Y)
        {

        }
    }

}
