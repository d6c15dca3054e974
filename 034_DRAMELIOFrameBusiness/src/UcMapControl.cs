/*
 * Hosts an ArcGIS map control under a DevExpress toolbar and gives callers ways to load, rebind,
 * navigate, highlight and remove map data. The constructor wires each toolbar button to a handler.
 * Most handlers create an ArcGIS command or tool, hook it to the control's underlying object, and
 * then either run it at once or make it the control's current tool. The public methods all work on
 * the single axMapControl1 and its Map. LoadCheckObject adds a vector folder as one group layer or
 * a file as a raster layer, and it checks IsExistLayer before any clearing. BindMxdData repoints
 * an mxd's layers to new data by matching dataset names, and the zoom and pan methods end by
 * drawing a red highlight on the first geometry.
 */
using DevExpress.XtraEditors;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using DRAMELIO.Frame.Business.Properties;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.GeoData;
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Utility.Helper;
using DRAMELIO.Frame.Base.Info;

namespace DRAMELIO.Frame.Business
{
    /// <summary>
    /// 图形显示界面
    /// </summary>
    public partial class UcMapControl : XtraUserControl
    {
        /// <summary>
        /// 地图框
        /// </summary>
        public AxMapControl MapControl
        {
            // Returns the designer-created field, so callers work on the same map instance that
            // every toolbar tool below is bound to.
            get { return this.axMapControl1; }
        }

        /// <summary>
        /// 打开图层管理事件
        /// </summary>
        public event OpenLayerManager OpenLayerManagerEvent;
        /// <summary>
        /// 打开图层管理委托
        /// </summary>
        public delegate void OpenLayerManager();

        /// <summary>
        /// 构造函数
        /// </summary>
        public UcMapControl()
        {
            // InitializeComponent must run first, because the button fields are null until it
            // creates them and the subscriptions below would throw.
            InitializeComponent();

            // The designer setup attaches no ItemClick handlers, so each button does something
            // only because of one of these lines; a new button needs a line like these.
            this.btnSaveMap.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnSaveMap_ItemClick);
            this.btnOpenMap.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnOpenMap_ItemClick);
            this.btnAddData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnAddData_ItemClick);
            this.btnPan.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnPan_ItemClick);
            this.btnEnlarge.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnEnlarge_ItemClick);
            this.btnNarrow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnNarrow_ItemClick);
            this.btnFullExtend.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnFullExtend_ItemClick);
            this.btnSelect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnSelect_ItemClick);
            this.btnLayer.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnLayer_ItemClick);
            this.btnMeasure.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnMeasure_ItemClick);
            this.btnIdentify.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnIdentify_ItemClick);
        }

        #region 事件

        /// <summary>
        /// 打开地图事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOpenMap_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // The dialog filter admits only .mxd files, and cancelling returns before the map
                // is touched.
                OpenFileDialog openMxd = new OpenFileDialog();
                openMxd.Filter = "mxd文档|*.mxd";
                if (openMxd.ShowDialog() != DialogResult.OK)
                    return;
                // LoadMxFile replaces the control's current document, and any failure, such as an
                // unreadable file, is logged and shown by the catch below.
                this.axMapControl1.LoadMxFile(openMxd.FileName);
            }
            catch (Exception ex)
            {
                //记录日志
                LogHelper.Error("地图显示，打开地图文档错误", ex, "Error");
                XtraMessageBoxEx.ShowError("打开地图文档失败", ex);
            }
        }

        /// <summary>
        /// 保存地图事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSaveMap_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // A new command is made on each click, and OnCreate binds it to the map control's
                // underlying object before OnClick runs it.
                ControlsSaveAsDocCommand save = new ControlsSaveAsDocCommandClass();
                save.OnCreate(this.axMapControl1.Object);
                save.OnClick();
            }
            catch (Exception ex)
            {
                //记录日志
                LogHelper.Error("地图显示，保存地图错误", ex, "Error");
                XtraMessageBoxEx.ShowError("地图保存失败", ex);
            }
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAddData_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // AddData has its own catch that only logs, so this outer catch and its message
                // box see only what escapes that method.
                AddData();
            }
            catch (Exception ex)
            {
                //记录日志
                LogHelper.Error("地图显示，数据添加失败", ex, "Error");
                XtraMessageBoxEx.ShowError("添加数据失败", ex);
            }
        }

        /// <summary>
        /// 加载地图数据
        /// </summary>
        public void AddData()
        {
            try
            {
                // Uses the same create, bind, click sequence as saving; the command carries out
                // the whole add-data step itself.
                ControlsAddDataCommand m_ICreadDs = new ControlsAddDataCommandClass();
                m_ICreadDs.OnCreate(this.axMapControl1.Object);
                // Errors here are logged but neither shown nor rethrown, so a public caller of
                // AddData cannot tell whether anything was added.
                m_ICreadDs.OnClick();
            }
            catch (Exception ex)
            {
                //记录日志
                LogHelper.Error("地图显示，数据添加错误", ex, "Error");
            }
        }

        /// <summary>
        /// 视图漫游
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPan_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Tools differ from the commands above: after OnCreate the tool becomes
                // CurrentTool and acts on later mouse input in the map rather than running now.
                // Zoom in, zoom out, select, measure and identify repeat this pattern.
                ControlsMapPanTool panToLayerTool = new ControlsMapPanToolClass();
                panToLayerTool.OnCreate(this.axMapControl1.Object);
                this.axMapControl1.CurrentTool = panToLayerTool as ITool;
            }
            catch (Exception ex)
            {
                //记录日志
                LogHelper.Error("地图显示，视图移动错误", ex, "Error");
                XtraMessageBoxEx.ShowError("视图移动错误", ex);
            }
        }

        /// <summary>
        /// 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEnlarge_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // A fresh zoom-in tool is made on every click, and it replaces whatever tool was
                // current before.
                ControlsMapZoomInTool zoomInTool = new ControlsMapZoomInToolClass();
                zoomInTool.OnCreate(this.axMapControl1.Object);
                this.axMapControl1.CurrentTool = zoomInTool as ITool;
            }
            catch (Exception ex)
            {
                //记录日志
                LogHelper.Error("地图显示，视图放大错误", ex, "Error");
                XtraMessageBoxEx.ShowError("视图放大错误", ex);
            }
        }

        /// <summary>
        /// 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnNarrow_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Same tool pattern as panning and zooming in, here with the zoom-out tool.
                ControlsMapZoomOutTool zoomOutTool = new ControlsMapZoomOutToolClass();
                zoomOutTool.OnCreate(this.axMapControl1.Object);
                this.axMapControl1.CurrentTool = zoomOutTool as ITool;
            }
            catch (Exception ex)
            {
                //记录日志
                LogHelper.Error("地图显示，视图缩小错误", ex, "Error");
                XtraMessageBoxEx.ShowError("视图缩小错误", ex);
            }
        }

        /// <summary>
        /// 缩放全图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnFullExtend_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // get_Layers(null, true) enumerates all layers, nested ones included. Only a null
                // enumerator stops here; an empty map still reaches ZoomToFullExtend, which then
                // shows the empty-selection message from ZoomToLayer.
                if (this.axMapControl1.Map.get_Layers(null, true) == null)
                {
                    return;
                }
                ZoomToFullExtend();
            }
            catch (Exception ex)
            {
                //记录日志
                LogHelper.Error("地图显示，缩放至全图错误", ex, "Error");
                XtraMessageBoxEx.ShowError("缩放至全图失败", ex);
            }
        }

        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSelect_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // The fully qualified ITool is the same interface as the short casts in the other
                // handlers, which come in through the ESRI.ArcGIS.SystemUI using.
                ControlsSelectTool pSelectTool = new ControlsSelectToolClass();
                pSelectTool.OnCreate(this.axMapControl1.Object);
                this.axMapControl1.CurrentTool = pSelectTool as ESRI.ArcGIS.SystemUI.ITool;
            }
            catch (Exception ex)
            {
                //记录日志
                LogHelper.Error("地图显示，切换选择错误", ex, "Error");
                XtraMessageBoxEx.ShowError("切换选择失败", ex);
            }
        }

        /// <summary>
        /// 图层管理器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnLayer_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The button has no behavior of its own; it only raises OpenLayerManagerEvent. With no
            // subscriber the click is ignored, and an exception thrown by a subscriber is caught
            // and shown here.
            try
            {
                //打开图层管理器
                if (OpenLayerManagerEvent != null)
                    OpenLayerManagerEvent();
            }
            catch (Exception ex)
            {
                //记录日志
                LogHelper.Error("地图显示，打开图层管理器错误", ex, "Error");
                XtraMessageBoxEx.ShowError("图层管理器打开失败", ex);
            }
        }

        /// <summary>
        /// 测量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMeasure_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // The measure tool follows the same tool pattern and becomes the current tool
                // until another button replaces it.
                ControlsMapMeasureTool measureTool = new ControlsMapMeasureToolClass();
                measureTool.OnCreate(this.axMapControl1.Object);
                this.axMapControl1.CurrentTool = measureTool as ITool;
            }
            catch (Exception ex)
            {
                //记录日志
                LogHelper.Error("地图显示，地图量测失败", ex, "Error");
                XtraMessageBoxEx.ShowError("地图量测失败", ex);
            }
        }

        /// <summary>
        /// 识别
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnIdentify_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // The identify tool follows the same pattern; the error text logged and the text
                // shown differ for this handler.
                ControlsMapIdentifyTool identifyTool = new ControlsMapIdentifyToolClass();
                identifyTool.OnCreate(this.axMapControl1.Object);
                this.axMapControl1.CurrentTool = identifyTool as ITool;
            }
            catch (Exception ex)
            {
                //记录日志
                LogHelper.Error("地图显示，地图失败错误", ex, "Error");
                XtraMessageBoxEx.ShowError("地图识别错误", ex);
            }
        }

        #endregion



        #region 方法


        /// <summary>
        /// 加载核查对象图层并缩放至全图
        /// </summary>
        /// <param name="checkTask"></param>
        public void LoadCheckObejctByTask(CheckTask checkTask)
        {
            // Queries every CheckObject whose TaskId equals the task's Id through DataManager cast
            // to UserDbContext. An empty result loads nothing, and ForEach then never reads
            // checkObjects[0]. After loading, the full-extent button is clicked in code, so its
            // handler's null check and error box apply.
            List<CheckObject> checkObjects = ((UserDbContext<CheckObject>)new DataManager()).GetList(v => checkTask.Id.Equals(v.TaskId));
            // Only the first object clears the map, so every object of the task stays loaded.
            checkObjects.ForEach(v => { LoadCheckObject(v, v == checkObjects[0]); });
            //缩放至全图
            this.btnFullExtend.PerformClick();
        }

        /// <summary>
        /// 加载核查对象
        /// </summary>
        /// <param name="checkObject"></param>
        public void LoadCheckObject(CheckObject checkObject, bool clear = true)
        {
            // A null object or a blank Path ends the load silently, with no message.
            if (checkObject is null || string.IsNullOrWhiteSpace(checkObject.Path))
                return;
            // The name check is case-insensitive and covers nested layers. Because it comes before
            // clearing, a duplicate object leaves the map exactly as it was, even when clear is
            // true.
            if (IsExistLayer(checkObject.Name))
                return;
            // With clear true, which is the default, all existing layers go first; two default
            // calls therefore leave only the second object's layer.
            if (clear)
                this.axMapControl1.Map.ClearLayers();
            checkObject.Path = string.IsNullOrWhiteSpace(checkObject.Path) ? "" : checkObject.Path;
            // path keeps the Path as it was given, so each probe below can fall back to it.
            string path = checkObject.Path;
            //采用相对路径的方法找文件
            if (System.IO.Path.GetExtension(checkObject.Path) == ".gdb")
            {
                // A .gdb is a folder. If it is not found as given, AppInfo.SampleDir is prefixed
                // by plain string concatenation; if that is not found either, the next line
                // restores the original. For example, a missing "a.gdb" is retried as SampleDir +
                // "a.gdb".
                checkObject.Path = Directory.Exists(checkObject.Path) ? checkObject.Path : AppInfo.SampleDir + checkObject.Path;
                checkObject.Path = Directory.Exists(checkObject.Path) ? checkObject.Path : path;
            }
            else if (System.IO.Path.GetExtension(checkObject.Path) == ".mdb")
            {
                // An .mdb is a single file, so File.Exists drives the same two-step fallback.
                // Paths with any other extension are never prefixed.
                checkObject.Path = File.Exists(checkObject.Path) ? checkObject.Path : AppInfo.SampleDir + checkObject.Path;
                checkObject.Path = File.Exists(checkObject.Path) ? checkObject.Path : path;
            }
            // A path passes if it exists as either a folder or a file. Otherwise the message names
            // the final Path, which is the original when both probes failed. Path is written back
            // onto the caller's object, so a resolved sample path stays on it.
            if (!Directory.Exists(checkObject.Path) && !File.Exists(checkObject.Path))
            {
                XtraMessageBoxEx.ShowError("数据加载失败，未找到文件：" + checkObject.Path + "！", true);
                return;
            }
            // One catch covers both loaders; it shows the file name and the exception message and
            // logs nothing.
            try
            {
                //矢量数据
                if (FileHelper.isVectorData(checkObject.Path))
                {
                    LoadVectorData(checkObject);
                }
                //栅格数据
                else
                {
                    // Anything FileHelper.isVectorData rejects is tried as a raster, so an
                    // unsupported format surfaces as the raster loader's exception in the catch
                    // below.
                    LoadRasterData(checkObject);
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowError("数据[" + System.IO.Path.GetFileName(checkObject.Path) + "]加载失败，数据格式可能不支持，" + ex.Message + "。", true);
            }
        }

        /// <summary>
        /// 加载矢量数据
        /// </summary>
        /// <param name="checkObject"></param>
        private void LoadVectorData(CheckObject checkObject)
        {
            // ComReleaser releases each object passed to ManageLifetime when this using block
            // ends.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // A null workspace from OpenData.OpenWorkspace ends the load with no layer and no
                // message.
                IWorkspace workspace = OpenData.OpenWorkspace(checkObject.Path, false);
                if (workspace == null)
                    return;
                comReleaser.ManageLifetime(workspace);
                // A null or empty feature class list also returns before any layer is created.
                IList<IFeatureClass> featureClasses = workspace.GetFeatureClass();
                if (featureClasses == null || featureClasses.Count < 1)
                    return;
                // All feature classes go into one group layer named after the check object, which
                // is the name IsExistLayer later matches.
                IGroupLayer groupLayer = new GroupLayerClass() { Name = checkObject.Name };
                comReleaser.ManageLifetime(groupLayer);
                foreach (IFeatureClass featureClass in featureClasses)
                {
                    if (featureClass == null)
                        continue;
                    // Null entries are skipped; each feature layer is named after its class's
                    // AliasName.
                    IFeatureLayer featureLayer = new FeatureLayerClass() { FeatureClass = featureClass, Name = featureClass.AliasName };
                    groupLayer.Add(featureLayer);
                    comReleaser.ManageLifetime(featureLayer);
                    comReleaser.ManageLifetime(featureClass);
                }
                //添加地图
                this.axMapControl1.Map.AddLayer(groupLayer);
                // Map.AddLayer above inserts the group, and Refresh redraws so it appears at once.
                this.axMapControl1.Refresh();
            }
        }

        /// <summary>
        /// 加载栅格数据
        /// </summary>
        /// <param name="checkObject"></param>
        private void LoadRasterData(CheckObject checkObject)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // The raster path is not checked here; if CreateFromFilePath throws, the exception
                // reaches the catch in LoadCheckObject.
                IRasterLayer rasterLayer = new RasterLayerClass();
                comReleaser.ManageLifetime(rasterLayer);
                rasterLayer.CreateFromFilePath(checkObject.Path);
                // The layer is named after the check object so that IsExistLayer can find it on a
                // later load.
                rasterLayer.Name = checkObject.Name;
                ILayer layer = rasterLayer as ILayer;
                comReleaser.ManageLifetime(layer);
                //添加地图
                this.axMapControl1.AddLayer(rasterLayer, 0);
                // AddLayer with index 0 puts the raster at the top of the layer list, unlike the
                // vector group added through Map.AddLayer.
                this.axMapControl1.Refresh();
            }
        }

        /// <summary>
        /// 根据mxd加载数据
        /// </summary>
        /// <param name="mxdPath"></param>
        /// <param name="bindDatas"></param>
        public void LoadDataByMxd(string mxdPath, List<string> bindDatas)
        {
            //绑定数据
            IMapDocument mapDocument = BindMxdData(mxdPath, bindDatas);
            // Only the document's first map is shown; a document with no maps leaves the control
            // untouched.
            if (mapDocument.MapCount < 1)
                return;
            //加载地图
            this.axMapControl1.Map = mapDocument.get_Map(0);
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="mxdPath"></param>
        /// <param name="bindDatas"></param>
        private IMapDocument BindMxdData(string mxdPath, List<string> bindDatas)
        {
            #region 获取数据名称
            // Each key is a dataset name and each value holds every "container\name" path that has
            // that name, in bindDatas order. For example, A.gdb and B.gdb both holding "roads"
            // give "roads" mapped to ["A.gdb\roads", "B.gdb\roads"]. Keys use the default
            // comparer, so matching is case-sensitive.
            Dictionary<string, List<string>> bindDataNames = new Dictionary<string, List<string>>();
            foreach (var bindData in bindDatas)
            {
                List<string> bindNames = QueryData.GetFeatureOrRasterOrTableNames(bindData);
                bindNames.ForEach(v =>
                {
                    if (bindDataNames.ContainsKey(v))
                    {
                        bindDataNames[v].Add(bindData + "\\" + v);
                    }
                    else
                    {
                        bindDataNames.Add(v, new List<string>() { bindData + "\\" + v });
                    }
                });
            }
            #endregion

            //绑定数据
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //打开地图文档
                IMapDocument mapDocument = new MapDocumentClass();
                mapDocument.Open(mxdPath, "");
                //遍历地图
                for (int j = 0; j < mapDocument.MapCount; j++)
                {
                    // Every map in the document is rebound, though LoadDataByMxd displays only the
                    // first.
                    IMap map = mapDocument.get_Map(j);
                    comReleaser.ManageLifetime(map);
                    //判断地图地物图层、栅格图层
                    List<ILayer> featureAndRasterLayers = GetFeatureAndRasterLayers(map);
                    //图层绑定
                    foreach (var layer in featureAndRasterLayers)
                    {
                        // A layer that is not IDataLayer2, or whose DataSourceName is not an
                        // IDatasetName, stays bound to its old source.
                        if (!(layer is IDataLayer2 dataLayer2))
                            continue;
                        comReleaser.ManageLifetime(dataLayer2);
                        if (!(dataLayer2.DataSourceName is IDatasetName dataSetName))
                        {
                            continue;
                        }
                        comReleaser.ManageLifetime(dataSetName);
                        // oldName, the dataset name the layer currently points to, is the only key
                        // used to find a replacement.
                        string oldName = dataSetName.Name;
                        if (layer is IFeatureLayer featureLayer)
                        {
                            comReleaser.ManageLifetime(featureLayer);
                            if (!bindDataNames.ContainsKey(oldName))
                            {
                                continue;
                            }
                            //修改数据源跟地物类型匹配
                            var geoType = (layer as IFeatureLayer2)?.ShapeType;
                            // Candidates are tried in bindDatas order, and the first whose
                            // ShapeType equals the layer's wins. For example, a polyline "roads"
                            // layer skips a polygon "roads" in A.gdb and takes B.gdb's. If none
                            // matches, the layer keeps its class; without IFeatureLayer2, geoType
                            // is null and the first candidate is taken.
                            foreach (string bindDataName in bindDataNames[oldName])
                            {
                                IFeatureClass newFeatureClass = OpenData.OpenFeatureClass(bindDataName);
                                if (geoType.HasValue && geoType != newFeatureClass.ShapeType)
                                    continue;
                                featureLayer.FeatureClass = newFeatureClass;
                                break;
                            }
                        }
                        else if (layer is IRasterLayer rasterLayer)
                        {
                            comReleaser.ManageLifetime(rasterLayer);
                            if (!bindDataNames.ContainsKey(oldName))
                            {
                                continue;
                            }
                            // Rasters get no type check, because the loop breaks after its first
                            // pass and the first candidate in bindDatas order is always used.
                            foreach (string bindDataName in bindDataNames[oldName])
                            {
                                rasterLayer.CreateFromFilePath(bindDataName);
                                break;
                            }
                        }
                    }
                }
                // The document is returned from inside the using block, so the releaser's disposal
                // runs as the method exits.
                return mapDocument;
            }

        }

        /// <summary>
        /// 获取地图要素图层
        /// </summary>
        /// <param name="map"></param>
        /// <returns></returns>
        private List<ILayer> GetFeatureAndRasterLayers(IMap map)
        {
            // Flattens a map's top-level layers into leaf feature and raster layers; a null or
            // empty map yields an empty list.
            List<ILayer> layers = new List<ILayer>();
            if (map == null || map.LayerCount < 1)
                return layers;
            for (var i = 0; i < map.LayerCount; i++)
            {
                var layer = map.get_Layer(i);
                layers.AddRange(GetFeatureAndRasterLayers(layer));
            }
            return layers;
        }
        
        /// <summary>
        /// 获取地图文档要素图层
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        private List<ILayer> GetFeatureAndRasterLayers(ILayer layer)
        {
            List<ILayer> layers = new List<ILayer>();
            // A feature or raster layer returns itself. A group layer is walked recursively
            // through ICompositeLayer, and any other layer type adds nothing.
            if (layer is IFeatureLayer || layer is IRasterLayer)
            {
                layers.Add(layer);
                return layers;
            }
            else if (layer is IGroupLayer groupLayer)
            {
                ICompositeLayer compositeLayer = groupLayer as ICompositeLayer;
                for (var i = 0; i < compositeLayer.Count; i++)
                {
                    layers.AddRange(GetFeatureAndRasterLayers(compositeLayer.get_Layer(i)));
                }
                // The composite reference is released only after all of its children have been
                // collected.
                ComReleaser.ReleaseCOMObject(compositeLayer);
                return layers;
            }
            return layers;
        }

        #endregion



        #region 缩放至全图

        /// <summary>
        /// 缩放至全图
        /// </summary>
        public void ZoomToFullExtend()
        {
            // Only top-level layers are gathered, and null entries are skipped before ZoomToLayer
            // merges their extents.
            List<ILayer> mapLayers = new List<ILayer>();
            for (int i = 0; i < this.axMapControl1.Map.LayerCount; i++)
            {
                if (this.axMapControl1.Map.get_Layer(i) == null)
                {
                    continue;
                }
                mapLayers.Add(this.axMapControl1.Map.get_Layer(i));
            }
            ZoomToLayer(mapLayers);
        }

        /// <summary>
        /// 缩放至图层
        /// </summary>
        /// <param name="layers"></param>
        public void ZoomToLayer(List<ILayer> layers)
        {
            try
            {
                // An empty list shows a message, which is also what a full-extent click on an
                // empty map reaches.
                if (layers == null || layers.Count < 1)
                {
                    XtraMessageBoxEx.Show("所选图层为空！");
                    return;
                }
                IEnvelope pEnv = null;
                foreach (var layer in layers)
                {
                    // Non-null AreaOfInterest envelopes are unioned onto the first one found. If
                    // every envelope is null, the view is left unchanged.
                    IEnvelope env = layer.AreaOfInterest;
                    if (env == null)
                        continue;
                    if (pEnv == null)
                    {
                        pEnv = env;
                    }
                    else
                    {
                        pEnv.Union(env);
                    }
                }
                if (pEnv == null)
                {
                    return;
                }
                // The expansion is relative, so width and height grow 1.5 times about the center;
                // for example, 100 by 40 becomes 150 by 60, leaving a margin around the data.
                pEnv.Expand(1.5, 1.5, true);
                this.axMapControl1.ActiveView.Extent = pEnv;
                this.axMapControl1.Refresh();
            }
            catch (Exception ex)
            {
                // Failures are logged only, so callers and users see no message.
                LogHelper.Error("地图显示，缩放至图层错误", ex, "Error");
            }
        }

        /// <summary>
        /// 缩放至实体
        /// </summary>
        /// <param name="geometries"></param>
        public void ZoomToEntities(List<IGeometry> geometries)
        {
            // A null or empty list returns at once, before any drawing.
            if (geometries == null || geometries.Count < 1)
                return;

            IEnvelope pEnv = null;
            foreach (var geometry in geometries)
            {
                IEnvelope env = geometry.Envelope;
                if (env == null)
                    continue;
                var geometry5 = geometry as IGeometry5;

                // A point, or a purely horizontal or vertical line, has zero width or height,
                // which makes a degenerate extent. It is replaced by a 0.0002 by 0.0002 box in map
                // units around the centroid, which becomes 0.0003 wide after the 1.5 expansion.
                if (env.Width == 0 || env.Height == 0)
                {
                    IPoint pCenter = new PointClass()
                    {
                        X = geometry5.CentroidEx.X,
                        Y = geometry5.CentroidEx.Y
                    };
                    env.XMin = pCenter.X - 0.0001;
                    env.XMax = pCenter.X + 0.0001;
                    env.YMin = pCenter.Y - 0.0001;
                    env.YMax = pCenter.Y + 0.0001;
                    env.CenterAt(pCenter);
                }
                if (pEnv == null)
                {
                    pEnv = env;
                }
                else
                    pEnv.Union(env);
            }
            if (pEnv == null)
                return;
            //扩张1.5倍
            pEnv.Expand(1.5, 1.5, true);
            // The extent is set, then the window is updated and refreshed, so the highlight below
            // is drawn on the redrawn map.
            this.axMapControl1.ActiveView.Extent = pEnv;
            this.axMapControl1.ActiveView.ScreenDisplay.UpdateWindow();
            // Whatever the list holds, only its first geometry gets the highlight and flash.
            this.axMapControl1.ActiveView.Refresh();
            //高亮闪烁显示
            FlashShape(geometries[0]);
        }


        /// <summary>
        /// 定位至实体 
        /// </summary>
        /// <param name="geometries"></param>
        public void PanToEntities(List<IGeometry> geometries)
        {
            //计算包络矩形
            IEnvelope pEnv = null;
            // Null geometries or envelopes are skipped here. Unlike ZoomToEntities, the scale is
            // kept and only the center moves.
            foreach (var geometry in geometries)
            {
                if (geometry is null || geometry.Envelope is null)
                    continue;
                if (pEnv == null)
                {
                    pEnv = geometry.Envelope;
                }
                else
                {
                    pEnv.Union(geometry.Envelope);
                }
            }
            //定位至中心
            if (pEnv != null)
            {
                // The center is the midpoint of the merged envelope; for example, X from 10 to 30
                // gives 20.
                IPoint pCenter = new PointClass()
                {
                    X = (pEnv.XMin + pEnv.XMax) / 2,
                    Y = (pEnv.YMin + pEnv.YMax) / 2
                };
                // CenterAt pans without changing scale, and the update and refresh then redraw
                // before the highlight is drawn.
                this.axMapControl1.CenterAt(pCenter);
                this.axMapControl1.ActiveView.ScreenDisplay.UpdateWindow();
                this.axMapControl1.ActiveView.Refresh();
                //高亮闪烁显示
                FlashShape(geometries[0]);
            }
        }

        /// <summary>
        /// 高亮闪烁显示
        /// </summary>
        /// <param name="geometry"></param>
        /// <param name="isFlash"></param>
        private void FlashShape(IGeometry geometry, bool isFlash = true)
        {
            // Each branch adds a red element through SymbolExt.AddCreateElement, updates the
            // window, then pauses the calling thread for 500 ms. When isFlash is true, it then
            // calls FlashShape with 2 and 200 and the same symbol. Geometry types matching no
            // branch get no highlight.
            if (geometry is IPoint pPoint)
            {
                //高亮显示
                ISymbol pSymbol = SymbolExt.CreateSimpleMarkerSymbol(Color.Red, 12, esriSimpleMarkerStyle.esriSMSCross, 0);
                SymbolExt.AddCreateElement(pPoint, this.axMapControl1.ActiveView, pSymbol, "", true);
                this.axMapControl1.ActiveView.ScreenDisplay.UpdateWindow();
                //显示线程睡眠
                Thread.Sleep(500);
                //闪烁显示
                if (isFlash)
                    this.axMapControl1.FlashShape(pPoint, 2, 200, pSymbol);
            }
            if (geometry is IMultipoint pMultiPoint)
            {
                // Multipoints use the same red cross marker, with one element added per vertex
                // before the whole shape is flashed.
                ISymbol pSymbol = SymbolExt.CreateSimpleMarkerSymbol(Color.Red, 12, esriSimpleMarkerStyle.esriSMSCross, 0);
                if (pMultiPoint is IPointCollection pPointCollection)
                {
                    for (int j = 0; j < pPointCollection.PointCount; j++)
                    {
                        IPoint pPointTemp = pPointCollection.get_Point(j);
                        SymbolExt.AddCreateElement(pPointTemp, this.axMapControl1.ActiveView, pSymbol, "", j == 1);
                    }
                }
                this.axMapControl1.ActiveView.ScreenDisplay.UpdateWindow();
                Thread.Sleep(500);
                if (isFlash)
                    this.axMapControl1.FlashShape(pMultiPoint, 2, 200, pSymbol);
            }
            else if (geometry is IPolyline pPolyline)
            {
                ISymbol pSymbol = SymbolExt.CreateSimpleLineSymbol(Color.Red, 4, esriSimpleLineStyle.esriSLSSolid);
                SymbolExt.AddCreateElement(pPolyline, this.axMapControl1.ActiveView, pSymbol, "", true);
                this.axMapControl1.ActiveView.ScreenDisplay.UpdateWindow();
                Thread.Sleep(500);
                if (isFlash)
                    this.axMapControl1.FlashShape(pPolyline, 2, 200, pSymbol);
            }
            else if (geometry is IPolygon pPolygon)
            {
                // Polygons are marked with a red diagonal-cross fill whose width argument is 1.
                ISymbol pSymbol = SymbolExt.CreateSimpleFillSymbol(Color.Red, 1, esriSimpleFillStyle.esriSFSDiagonalCross);
                SymbolExt.AddCreateElement(pPolygon, this.axMapControl1.ActiveView, pSymbol, "", true);
                this.axMapControl1.ActiveView.ScreenDisplay.UpdateWindow();
                Thread.Sleep(500);
                if (isFlash)
                    this.axMapControl1.FlashShape(pPolygon, 2, 200, pSymbol);
            }
        }

        #endregion



        #region 移除图层

        /// <summary>
        /// 移除所选图层
        /// </summary>
        /// <param name="layers"></param>
        public void RemoveLayer(List<ILayer> layers)
        {
            // Null entries are skipped, each layer is removed by object, and the map is refreshed
            // once after the loop.
            if (layers == null || layers.Count < 1)
                return;
            foreach (var layer in layers)
            {
                if (layer == null)
                {
                    continue;
                }
                this.axMapControl1.Map.DeleteLayer(layer);
            }
            this.axMapControl1.Refresh();
        }

        /// <summary>
        /// 移除所有图层
        /// </summary>
        public void RemoveAllLayer()
        {
            //从上向下删除图层
            for (int i = axMapControl1.LayerCount - 1; i >= 0; i--)
            {
                // Deleting by index from the top down keeps the indexes still to be visited valid;
                // for example, three layers are removed as 2, 1, 0.
                this.axMapControl1.DeleteLayer(i);
            }
            //判断在线服务器图层删不掉问题（在线服务器图层通过deleteLayer无法移除！）
            List<ILayer> layers = new List<ILayer>();
            // Whatever index deletion left behind is collected and then removed by object through
            // Map.DeleteLayer.
            for (var i = 0; i < this.axMapControl1.LayerCount; i++)
            {
                layers.Add(this.axMapControl1.get_Layer(i));
            }
            layers.ForEach(l => this.axMapControl1.Map.DeleteLayer(l));
            // The refresh runs only when the control itself casts to IActiveView.
            if (this.axMapControl1 is IActiveView activeView)
                activeView.Refresh();
        }
        #endregion



        #region 查询数据

        /// <summary>
        /// 判断地图是否存在图层
        /// </summary>
        /// <param name="layerName"></param>
        /// <returns></returns>
        public bool IsExistLayer(string layerName)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // The null UID with true walks nested layers too. The comparison ignores case, so
                // "Roads" matches "roads", and the first match returns true.
                IEnumLayer layers = this.axMapControl1.Map.get_Layers(null, true);
                comReleaser.ManageLifetime(layers);
                ILayer layer = null;
                while ((layer = layers.Next()) != null)
                {
                    comReleaser.ManageLifetime(layer);
                    if (!layer.Name.Equals(layerName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取所有图层
        /// </summary>
        /// <returns></returns>
        public IList<ILayer> GetLayers()
        {
            // Same recursive walk as IsExistLayer, so layers inside groups appear in the returned
            // list as well.
            IEnumLayer layers = this.axMapControl1.Map.get_Layers(null, true);
            IList<ILayer> allLayers = new List<ILayer>();
            ILayer layer = null;
            while ((layer = layers.Next()) != null)
            {
                allLayers.Add(layer);
            }

            return allLayers;
        }

        #endregion
    }
}
