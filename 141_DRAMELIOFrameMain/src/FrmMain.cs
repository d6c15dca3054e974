/*
 * Main window of the application: a left navigation bar whose items either open a screen in the
 * main panel or run a command. AddScreens registers every item once in the constructor. A screen
 * item stores a factory that ShowScreen calls on first use and caches in _screens, after which
 * switching only toggles visibility, and screens reload their data in VisibleChanged. Opening a
 * task writes it into AppInfo, which the screens read. The 3D browse screen fills _rtScene,
 * _rtView and _rtTiles, which the data list, opinion and tile handlers then use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.EventArgs;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Business;
using DRAMELIO.Frame.Config;
using DRAMELIO.Frame.Exporter.Result;
using DRAMELIO.Frame.Manage;
using DRAMELIO.Frame.Result;
using DRAMELIO.Frame.Scheme;
using DRAMELIO.Frame.Task;
using DRAMELIO.Frame.Tools;

namespace DRAMELIO.Frame.Main
{
    /// <summary>
    /// 主界面：左侧导航每项对应一个界面，点击后在主区域显示（首次点击时创建）
    /// </summary>
    internal class FrmMain : XtraForm
    {
        private readonly NavBarControl navBar = new NavBarControl { Name = "navBar", Dock = DockStyle.Left, Width = 180, LinkSelectionMode = LinkSelectionModeType.OneInControl };
        private readonly PanelControl panelMain = new PanelControl { Name = "panelMain", Dock = DockStyle.Fill };
        private readonly LabelControl lblStatus = new LabelControl { Name = "lblStatus", Dock = DockStyle.Bottom, AutoSizeMode = LabelAutoSizeMode.None, Height = 22 };
        /// <summary>
        /// Only screen items have a factory here; command items are absent, which is how
        /// NavBar_LinkClicked and ShowScreen(string) skip them.
        /// </summary>
        private readonly Dictionary<NavBarItem, Func<Control>> _creators = new Dictionary<NavBarItem, Func<Control>>();
        /// <summary>
        /// Filled only by ShowScreen, so each screen is created once and keeps its state while
        /// hidden.
        /// </summary>
        private readonly Dictionary<NavBarItem, Control> _screens = new Dictionary<NavBarItem, Control>();
        /// <summary>
        /// Set by CreateRt3DScreen and null until the 3D browse screen is first shown, which is why
        /// the data list screen forces that screen first.
        /// </summary>
        private DRAMELIO.RT.OsgData.Scene _rtScene;
        private DRAMELIO.RT.Viewer.Uc3DView _rtView;
        private DRAMELIO.RT.Viewer.UcModelTile _rtTiles;

        public FrmMain()
        {
            Text = AppInfo.Title + " " + AppInfo.ProductVersion;
            Size = new Size(1280, 800);
            StartPosition = FormStartPosition.CenterScreen;
            // The Fill panel is added first so that it is docked last and takes the space left by
            // the navigation bar and the status label.
            Controls.Add(panelMain);
            Controls.Add(navBar);
            Controls.Add(lblStatus);
            navBar.LinkClicked += NavBar_LinkClicked;
            // AddScreens has already run, so the first item of the first group is the task list
            // screen.
            Shown += (s, e) => ShowScreen(navBar.Groups[0].ItemLinks[0].Item);
            FormClosed += (s, e) => LicenseManager.Stop();
            AddScreens();
        }

        #region 界面注册
        /// <summary>
        /// 各界面入口，后续界面在此添加
        /// </summary>
        private void AddScreens()
        {
            // A group is created the first time its name appears, so group order follows first use
            // here, and later items join their existing group.
            AddScreen("任务", "任务列表", () =>
            {
                var ucTaskList = new UcTaskList();
                ucTaskList.TaskOpenedEvent += UcTaskList_TaskOpenedEvent;
                return ucTaskList;
            });
            // After the dialog returns OK, the task list is refreshed only if it has already been
            // created.
            AddCommand("任务", "新建任务", () =>
            {
                // 新任务用本项目的首个检查方案（检查方案界面首先显示的方案，方案库除外）
                if (ShowNewTask(new UcNewTask(new ServerSchemeManager().GetList(s => s.Project == AppInfo.ProjectType.GetDisplayName() && s.Extend != "0").FirstOrDefault()?.Id)))
                    _screens.Values.OfType<UcTaskList>().FirstOrDefault()?.RefreshTask();
            });
            AddScreen("配置", "全局参数", () => new UcGlobalParam());
            AddScreen("配置", "系统设置", () => new UcSystemSetting());
            AddScreen("配置", "模板管理", () => new UcTemplate());
            AddScreen("管理", "版本日志", () => new UcCheckLog());
            AddCommand("工具", "选择数据", SelectData);
            AddScreen("检查", "检查意见", () =>
            {
                var ucResultList = new UcResultList();
                // 任务的各数据：选择一个数据即载入其检查意见
                var cbxData = new LookUpEdit { Name = "cbxData", Dock = DockStyle.Top };
                // Name is shown and Id is the key, so GetRowByKeyValue below maps the selected Id
                // back to its row object.
                cbxData.Properties.DisplayMember = "Name";
                cbxData.Properties.ValueMember = "Id";
                cbxData.EditValueChanged += (s, e) =>
                {
                    if (cbxData.Properties.GetRowByKeyValue(cbxData.EditValue) is CheckObject checkObject) ucResultList.LoadCheckObject(checkObject);
                };
                ucResultList.Controls.Add(cbxData);
                ucResultList.VisibleChanged += (s, e) =>
                {
                    // VisibleChanged also fires on hide; nothing happens then, or when no task is
                    // open.
                    if (!ucResultList.Visible || AppInfo.CurCheckTask == null) return;
                    var data = new DataManager().GetList(d => d.TaskId == AppInfo.CurCheckTask.Id);
                    // The current data is preferred, else the task's first; with no data the
                    // editor is left empty.
                    var current = data.FirstOrDefault(d => d.Id == AppInfo.CurDataId) ?? data.FirstOrDefault();
                    cbxData.Properties.DataSource = data;
                    cbxData.EditValue = null;   // 每次显示都重新载入
                    cbxData.EditValue = current?.Id;
                };
                return ucResultList;
            });
            AddScreen("方案", "检查方案", () => new UcScheme());
            AddScreen("检查", "规则列表", () =>
            {
                var ucRuleList = new UcRuleList();
                // Checking starts only when the new state is WaitCheck, and it uses the current
                // task's data.
                ucRuleList.CheckStateChangedEvent += (s, e) =>
                {
                    if (e.TaskState != EnumTaskState.WaitCheck) return;
                    var objects = new DataManager().GetList(d => d.TaskId == AppInfo.CurTaskId);
                    ucRuleList.StartCheck(objects, objects, e.CheckRules);
                };
                // These handlers open other screens by caption, creating them on first use.
                ucRuleList.OpenGlobalParamEvent += () => ShowScreen("全局参数");
                ucRuleList.OpenTemplateFileEvent += () => ShowScreen("模板管理");
                // This loads only a task already open at creation; tasks opened later reach the
                // list through UcTaskList_TaskOpenedEvent.
                if (AppInfo.CurCheckTask != null) ucRuleList.RefreshDataSource(AppInfo.CurCheckTask);
                return ucRuleList;
            });
            AddScreen("检查", "地图", () =>
            {
                var map = new UcMapControl();
                if (AppInfo.CurCheckTask != null) map.LoadCheckObejctByTask(AppInfo.CurCheckTask);
                return map;
            });
            AddScreen("城市监测", "图斑汇总统计", () => new DRAMELIO.TS.Tools.UcFeatureStatistics());
            AddCommand("城市监测", "检查与验收记录表", MakeTsReport);
            // The using block disposes the modal form once it closes.
            AddCommand("城市监测", "错漏统计", () => { using (var form = new DRAMELIO.TS.Evaluate.FrmFault()) form.ShowDialog(this); });
            AddScreen("实景三维", "实景任务列表", () =>
            {
                var rtTaskList = new DRAMELIO.RT.Task.UcTaskList();
                rtTaskList.TaskOpenedEvent += UcTaskList_TaskOpenedEvent;
                return rtTaskList;
            });
            AddCommand("实景三维", "新建实景任务", () =>
            {
                if (ShowNewTask(new DRAMELIO.RT.Task.UcNewTask()))
                    _screens.Values.OfType<DRAMELIO.RT.Task.UcTaskList>().FirstOrDefault()?.RefreshTask();
            });
            AddScreen("实景三维", "三维浏览", CreateRt3DScreen);
            AddScreen("实景三维", "数据列表", () =>
            {
                // ShowScreen here builds the 3D screen, setting _rtScene and _rtTiles before the
                // handlers below use them; it also shows that screen, but the outer ShowScreen
                // that called this factory then makes the data list visible.
                if (_rtScene == null) ShowScreen("三维浏览");   // 数据列表操作三维浏览的场景
                var ucDataView = new DRAMELIO.RT.Data.UcDataView();
                // Every handler ignores sceneIndex and acts on the one shared _rtScene.
                ucDataView.LayerIsVisibleEvent = (name, sceneIndex) => _rtScene.ContainsLayer(name);
                ucDataView.LoadDataEvent += (infos, zoomTo, sceneIndex) => _rtScene.LoadData(infos, false, zoomTo);
                ucDataView.CloseCheckObjectEvent += (name, path, sceneIndex) => _rtScene.RemoveLayers(new List<string> { name });
                ucDataView.ZoomToObjEvent += (name, path, tile, sceneIndex, highlight) => _rtScene.ZoomToLayer(name, tile, highlight);
                ucDataView.LayerMouseClickEvent = (name, path, sceneIndex) =>
                {
                    // A click on a model layer switches the tile list to that model; other layers
                    // are ignored.
                    if (_rtScene.GetLayer(name) is DRAMELIO.RT.OsgData.Entity.ModelLayer model) _rtTiles.SwitchModel(model);
                };
                ucDataView.ViewAttributeEvent = ShowRtAttributeTable;
                ucDataView.RefreshDataSource(AppInfo.CurCheckTask);
                ucDataView.ShowChildView = false;   // 显示列按场景中已载入的图层刷新
                return ucDataView;
            });
            AddScreen("实景三维", "CAD视图", () => new DRAMELIO.RT.CAD.UcCadView());
            AddCommand("实景三维", "打开CAD图纸", () =>
            {
                using (var dialog = new OpenFileDialog { Filter = "CAD图纸 (*.dwg;*.dxf)|*.dwg;*.dxf" })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    // ShowScreen creates the CAD view if needed; the cast holds because this
                    // caption's factory builds a UcCadView.
                    var cad = (DRAMELIO.RT.CAD.UcCadView)ShowScreen("CAD视图");
                    cad.CadView.Open(dialog.FileName);
                    cad.CadView.ZoomToFull();
                }
            });
            AddScreen("实景三维", "精度评价", CreateRtPrecisionScreen);
            AddScreen("实景三维", "实景检查意见", () =>
            {
                var ucRtResult = new DRAMELIO.RT.Result.UcResultList();
                ucRtResult.ShowResultAddEvent += () =>   // 添加意见：在三维浏览中点取意见位置
                {
                    ShowScreen("三维浏览");
                    // The point picked in this mode reaches AddRtOpinion through the view's
                    // AddMessagePointEvent.
                    _rtView.SwitchViewMouseMode(DRAMELIO.RT.Viewer.Enum.EnumMouseMode.AddMessagePoint);
                };
                if (AppInfo.CurCheckTask != null) ucRtResult.LoadTask(AppInfo.CurCheckTask);
                return ucRtResult;
            });
            AddCommand("实景三维", "属性表", () =>
            {
                // Takes the first .shp path of the task's data, ignoring case; with no task or no
                // shapefile nothing opens.
                var shp = AppInfo.CurCheckTask == null ? null : new DataManager().GetList(d => d.TaskId == AppInfo.CurCheckTask.Id)
                    .Select(d => d.Path).FirstOrDefault(p => p.EndsWith(".shp", StringComparison.OrdinalIgnoreCase));
                if (shp != null) ShowRtAttributeTable(shp);
            });
            AddScreen("统计", "图斑统计", () => new DRAMELIO.LM.Statistics.UcSpot());
            AddCommand("统计", "检查记录表", () => new DRAMELIO.NC.Statistics.FrmCheckRecord().Show());
            AddCommand("统计", "拓扑错误统计", () => new DRAMELIO.NC.Statistics.FrmTopologyStatistics());
            AddCommand("统计", "平面精度统计", () => new DRAMELIO.Frame.Precision.FrmPrecision(DRAMELIO.Frame.Precision.EnumPrecisionType.Plane).Show());
            AddCommand("统计", "高程精度统计", () => new DRAMELIO.Frame.Precision.FrmPrecision(DRAMELIO.Frame.Precision.EnumPrecisionType.Elevation).Show());
            AddScreen("工具", "目录结构配置", () => new DRAMELIO.Tool.FileSystemCheck.UcEditors.UcEditConfig());
            AddScreen("工具", "目录结构检查", () => new DRAMELIO.Tool.FileSystemCheck.Result.UcCheckResult());
            AddCommand("工具", "接边数据生成", () => { using (var form = new DRAMELIO.Tool.BoundaryTable.FrmBoundaryTable()) form.ShowDialog(); });
            AddCommand("检查", "白名单", () => new FrmWhiteRoster().ShowDialog(this));
            AddCommand("检查", "意见导出", () =>
            {
                var form = new XtraForm { Text = "意见导出", Size = new Size(900, 420) };
                form.Controls.Add(new UcExportResult(AppInfo.CurCheckTask) { Dock = DockStyle.Fill });
                // Shown modeless and owned by this window, so it stays above the main window while
                // the main window remains usable.
                form.Show(this);
            });
        }

        /// <summary>
        /// 添加界面：导航组名、界面名、创建界面控件的方法
        /// </summary>
        public NavBarItem AddScreen(string groupName, string caption, Func<Control> create)
        {
            // Captions need not be unique, but ShowScreen(string) returns the first screen item
            // with a matching caption.
            var item = AddItem(groupName, caption);
            _creators[item] = create;
            return item;
        }

        /// <summary>
        /// 添加命令（如弹出窗体）：导航组名、命令名、执行方法
        /// </summary>
        public NavBarItem AddCommand(string groupName, string caption, Action run)
        {
            var item = AddItem(groupName, caption);
            // The action runs on every click of the item; NavBar_LinkClicked does nothing for it
            // because no factory is stored.
            item.LinkClicked += (s, e) => run();
            return item;
        }

        private NavBarItem AddItem(string groupName, string caption)
        {
            // Groups are matched by caption, so equal group names share one group.
            var group = navBar.Groups.FirstOrDefault(g => g.Caption == groupName);
            if (group == null)
            {
                group = new NavBarGroup(groupName);
                navBar.Groups.Add(group);
            }
            var item = new NavBarItem { Caption = caption, Name = caption };
            navBar.Items.Add(item);
            group.ItemLinks.Add(item);
            return item;
        }
        #endregion

        #region 界面切换
        private void NavBar_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            // Commands are handled by their own item handler; this handler only switches screens.
            if (_creators.ContainsKey(e.Link.Item)) ShowScreen(e.Link.Item);
        }

        /// <summary>
        /// 按界面名显示界面，返回界面控件
        /// </summary>
        public Control ShowScreen(string caption)
        {
            // Returns null for an unknown caption or a command caption; callers that cast the
            // result rely on the caption being registered.
            var item = _creators.Keys.FirstOrDefault(i => i.Caption == caption);
            return item == null ? null : ShowScreen(item);
        }

        private Control ShowScreen(NavBarItem item)
        {
            Control screen;
            // The factory runs only on the first show of this item; later shows reuse the cached
            // control.
            if (!_screens.TryGetValue(item, out screen))
            {
                screen = _creators[item]();
                screen.Dock = DockStyle.Fill;
                screen.Visible = false;   // 下方切换为显示时触发 VisibleChanged，界面据此载入数据
                _screens[item] = screen;
                panelMain.Controls.Add(screen);
            }
            // All other screens are hidden, so only one is visible, and each screen hidden here
            // also gets VisibleChanged.
            foreach (Control c in panelMain.Controls) c.Visible = c == screen;
            screen.BringToFront();
            lblStatus.Text = item.Caption;
            return screen;
        }
        #endregion

        #region 界面事件
        private void UcTaskList_TaskOpenedEvent(object sender, TaskOpenedEventArgs e)
        {
            // The result, 3D and precision screens read these values again each time they are
            // shown.
            AppInfo.CurCheckTask = e.CheckTask;
            AppInfo.CurTaskId = e.CheckTask.Id;
            AppInfo.CurTaskName = e.CheckTask.Name;
            AppInfo.CurSchemeId = e.CheckTask.SchemeId;
            Text = AppInfo.Title + " " + AppInfo.ProductVersion + " - " + e.CheckTask.Name;
            // Of the screens, only the rule list is refreshed here, and only if it already exists.
            var ruleList = _screens.Values.OfType<UcRuleList>().FirstOrDefault();
            if (ruleList != null) ruleList.RefreshDataSource(e.CheckTask);
            if (e.CheckTask.TaskType == EnumProjectType.RT)   // 实景任务：当前数据为其三维模型（无模型时为首个数据）
            {
                var rtData = new DataManager().GetList(d => d.TaskId == e.CheckTask.Id);
                // With no data at all, CurDataId becomes null.
                AppInfo.CurDataId = (rtData.FirstOrDefault(d => DRAMELIO.Frame.Utility.Helper.FileHelper.Is3dModelData(d.Path)) ?? rtData.FirstOrDefault())?.Id;
            }
        }

        /// <summary>
        /// 三维浏览：三维视图、模型瓦片列表与量测工具，显示时载入当前任务的数据
        /// </summary>
        private Control CreateRt3DScreen()
        {
            // These fields are shared with the data list and opinion handlers; the factory runs
            // once, so they are not replaced later.
            var view3d = _rtView = NewRt3DView();
            var scene = _rtScene = view3d.Scene;
            var tiles = _rtTiles = new DRAMELIO.RT.Viewer.UcModelTile { Dock = DockStyle.Left, Width = 260 };
            // The tile list asks the scene whether a layer is loaded and forwards show/hide and
            // zoom requests to it.
            tiles.DataIsLoadEvent += n => scene.ContainsLayer(n);
            tiles.ShowHideLayerChildNodeEvent += scene.ShowHideChildNode;
            tiles.ZoomToEvent += (n, t) => scene.ZoomToLayer(n, t);
            var tools = new DRAMELIO.RT.Viewer.UcMeasureTools { Dock = DockStyle.Right, Width = 260 };
            tools.EnabledMeatureToolsEvent += (m, c) => view3d.SwitchViewMouseMode(m);
            tools.FinishMeasureEvent += view3d.StopMeasure;
            view3d.UpdateMeasureResultEvent += tools.UpdateMeasureResult;
            view3d.AddMessagePointEvent += AddRtOpinion;
            var screen = new XtraUserControl();
            screen.Controls.AddRange(new Control[] { view3d, tiles, tools });
            // This also fires on hide; LoadRtTaskData then returns null and the tile list is left
            // as it is.
            screen.VisibleChanged += (s, e) =>
            {
                var model = LoadRtTaskData(screen, scene);
                if (model != null) tiles.SwitchModel(model);
            };
            return screen;
        }

        /// <summary>
        /// 精度评价：三维视图与精度点列表，开始采集后在视图中点取模型点，显示时载入当前任务的数据
        /// </summary>
        private Control CreateRtPrecisionScreen()
        {
            // This screen has its own view and scene, separate from the shared _rtScene of the 3D
            // browse screen.
            var view3d = NewRt3DView();
            var scene = view3d.Scene;
            var precision = new DRAMELIO.RT.Precision.UcPrecision { Dock = DockStyle.Bottom, Height = 300 };
            precision.EnabledPrecisionEvent += on => view3d.SwitchViewMouseMode(on ? DRAMELIO.RT.Viewer.Enum.EnumMouseMode.AddPrecisionPoint : DRAMELIO.RT.Viewer.Enum.EnumMouseMode.Default);
            view3d.AddPrecisionEvent += (n, x, y, z) => precision.CollectPointAction(n, x, y, z, 1);
            // Each check point is drawn with name Id + "_C" and label Id, so point 7 gives the
            // marker "7_C".
            precision.DrawCheckAndGraphicMarkEvent += infos => infos.ForEach(p => view3d.DrawPointMarker(p.CheckX, p.CheckY, p.CheckZ, SystemIcons.Warning.ToBitmap(), Color.Red, "", p.Id + "_C", p.Id));
            precision.DrawCheckPointEvent += (x, y, z, n, text, i, add) => view3d.DrawPointMarker(x, y, z, SystemIcons.Warning.ToBitmap(), Color.Red, "", n, text, addToView: add);
            precision.DrawModelPointEvent += (x, y, z, n, text, i, add) => view3d.DrawPointMarker(x, y, z, SystemIcons.Information.ToBitmap(), Color.Yellow, "", n, text, addToView: add);
            precision.DeleteDrawPointEvent += (names, i) => scene.RemoveLayers(names);
            precision.ZoomToLayerEvent += (n, d) => scene.ZoomToLayer(n, "", false, d);
            precision.ZoomToPositionEvent += (x, y, z, d, i) => scene.ZoomToPosition(x, y, z, d);
            precision.Update3DViewDistanceEvent += scene.UpdataViewDistance;
            precision.GetPointVisibleSceneIndexEvent += n => 1;   // 单视图：点位都在视图1
            var screen = new XtraUserControl();
            screen.Controls.AddRange(new Control[] { view3d, precision });
            // There is no tile list here, so the model layer returned by LoadRtTaskData is not
            // used.
            screen.VisibleChanged += (s, e) => LoadRtTaskData(screen, scene);
            return screen;
        }

        /// <summary>
        /// 三维视图及其场景（场景建在共用的 OSG 视口上）
        /// </summary>
        private static DRAMELIO.RT.Viewer.Uc3DView NewRt3DView()
        {
            var view3d = new DRAMELIO.RT.Viewer.Uc3DView { Dock = DockStyle.Fill };
            // Reading view3d.Handle creates the control's window handle, on which the OSG viewer
            // is built.
            var scene = new DRAMELIO.RT.OsgData.Scene(new DRAMELIO.RT.OsgData.Entity.OsgViewControl(view3d.Handle).MainViewer);
            scene.IsLoadDataListEvent += n => scene.ContainsLayer(n);
            view3d.Scene = scene;
            return view3d;
        }

        /// <summary>
        /// 界面显示时在场景中载入当前任务尚未载入的数据（每个任务一次，其后由数据列表开关），返回载入的模型图层
        /// </summary>
        private static DRAMELIO.RT.OsgData.Entity.IOsgLayer LoadRtTaskData(Control screen, DRAMELIO.RT.OsgData.Scene scene)
        {
            // Tag holds the id of the task last loaded: showing again with the same task loads
            // nothing, and a different task loads its data again.
            if (!screen.Visible || AppInfo.CurCheckTask == null || Equals(screen.Tag, AppInfo.CurCheckTask.Id)) return null;
            screen.Tag = AppInfo.CurCheckTask.Id;
            // Paths are skipped when a layer named by their file name without extension is already
            // in the scene, so "tile.osgb" matches layer "tile".
            var paths = new DataManager().GetList(d => d.TaskId == AppInfo.CurCheckTask.Id).Select(d => d.Path)
                .Where(p => !scene.ContainsLayer(System.IO.Path.GetFileNameWithoutExtension(p))).ToList();
            // Returns the first model layer among those loaded now, or null.
            return scene.LoadData(paths).FirstOrDefault(l => l is DRAMELIO.RT.OsgData.Entity.ModelLayer);
        }

        /// <summary>
        /// 新建任务窗口：显示新建任务控件，任务创建后返回 true
        /// </summary>
        private bool ShowNewTask(Control uc)
        {
            // The form takes the control's size before the control is docked to fill it, and the
            // form is disposed after closing.
            using (var form = new XtraForm { Text = "新建任务", StartPosition = FormStartPosition.CenterParent, Size = uc.Size })
            {
                uc.Dock = DockStyle.Fill;
                form.Controls.Add(uc);
                return form.ShowDialog(this) == DialogResult.OK;
            }
        }

        /// <summary>
        /// 矢量数据的属性表窗口
        /// </summary>
        private void ShowRtAttributeTable(string path)
        {
            // Shown modeless, so several attribute tables can be open at once.
            var form = new XtraForm { Text = "属性表", Size = new Size(800, 500) };
            form.Controls.Add(new DRAMELIO.RT.Viewer.UcAttributeTable(path) { Dock = DockStyle.Fill });
            form.Show(this);
        }

        /// <summary>
        /// 添加意见：三维浏览中点取的位置加上输入的意见，存为当前任务点取数据的检查意见
        /// </summary>
        private void AddRtOpinion(string dataName, double x, double y, double z)
        {
            // The mouse mode is reset first, so further clicks do not pick points, even if input
            // is cancelled.
            _rtView.SwitchViewMouseMode(DRAMELIO.RT.Viewer.Enum.EnumMouseMode.Default);
            var describe = XtraInputBox.Show("请输入检查意见：", "添加意见", "");
            // An empty or blank opinion, or no open task, saves nothing.
            if (string.IsNullOrWhiteSpace(describe) || AppInfo.CurCheckTask == null) return;
            // The data is matched by name, and CurDataId is used when nothing matches; after
            // insertion the opinion screen is shown and reloaded.
            var data = new DataManager().GetList(d => d.TaskId == AppInfo.CurCheckTask.Id).FirstOrDefault(d => d.Name == dataName);
            new ResultManager().Insert(new DRAMELIO.Frame.Base.Object.CheckResult
            {
                Id = Guid.NewGuid().ToString("N"), TaskId = AppInfo.CurCheckTask.Id, ObjectId = data?.Id ?? AppInfo.CurDataId,
                Describe = describe, ResultType = EnumResultType.Error, X = x, Y = y, Z = z
            });
            ((DRAMELIO.RT.Result.UcResultList)ShowScreen("实景检查意见")).LoadTask(AppInfo.CurCheckTask);
        }

        /// <summary>
        /// 检查与验收记录表：按所选 Word 模板写入当前数据的检查意见
        /// </summary>
        private void MakeTsReport()
        {
            // Returns silently when no task is open or the task has no data.
            if (AppInfo.CurCheckTask == null) return;
            var data = new DataManager().GetList(d => d.TaskId == AppInfo.CurCheckTask.Id);
            var current = data.FirstOrDefault(d => d.Id == AppInfo.CurDataId) ?? data.FirstOrDefault();
            if (current == null) return;
            using (var open = new OpenFileDialog { Filter = "Word|*.docx;*.doc", Title = "选择记录表模板" })
            using (var save = new SaveFileDialog { Filter = "Word|*.docx", FileName = current.Name + "检查与验收记录表.docx" })
            {
                // The save dialog opens only after a template is chosen, and both must be
                // confirmed.
                if (open.ShowDialog(this) != DialogResult.OK || save.ShowDialog(this) != DialogResult.OK) return;
                // Info-type results are left out of the report.
                var results = new ResultManager().GetList(r => r.TaskId == AppInfo.CurCheckTask.Id && r.ObjectId == current.Id && r.ResultType != EnumResultType.Info);
                new DRAMELIO.TS.Report.ReportEdit(open.FileName, results, AppInfo.CurCheckTask.Name, current.Name).GenerateReport(save.FileName);
                lblStatus.Text = "记录表已生成：" + save.FileName;
            }
        }

        private void SelectData()
        {
            var frmSelectData = new FrmSelectData();
            // The status line lists the chosen names separated by "；".
            if (frmSelectData.ShowDialog(this) == DialogResult.OK && frmSelectData.FileNames != null)
            {
                lblStatus.Text = "已选择数据：" + string.Join("；", frmSelectData.FileNames);
            }
        }
        #endregion
    }
}
