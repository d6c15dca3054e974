/*
 * Lets a user pick a template workspace, move its feature classes and tables from a source tree
 * into a selected-layer grid, and attach a where clause to each chosen layer before confirming.
 * Choosing a template opens its workspace, which is cached by path until the parent form closes,
 * lists its datasets through GetLayerInfos and shows the ones not yet chosen. Double-click, the
 * add menu or drag-and-drop move layers across, and the remove menu moves them back. _allLayers,
 * _unSelectLayers and _selectLayers are the shared state each move updates before BindSourceLayers
 * and BindSelectLayers rebind the controls. The filter panel builds an expression from clicks on
 * fields, operators and coded values, checks it with a row count against the template, and stores
 * it on the layer whose name is held in lbFields.Tag. OK raises LayerSelectedEvent with the
 * template name and the selected list, then sets the parent form's DialogResult.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraLayout;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.GeoData;
using DRAMELIO.Frame.Scheme.Args;
using DRAMELIO.Frame.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ItemClickEventArgs = DevExpress.XtraBars.ItemClickEventArgs;
using RowCellClickEventArgs = DevExpress.XtraGrid.Views.Grid.RowCellClickEventArgs;
using RowClickEventArgs = DevExpress.XtraGrid.Views.Grid.RowClickEventArgs;
using CustomColumnDisplayTextEventArgs = DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs;
using esriGeometryType = ESRI.ArcGIS.Geometry.esriGeometryType;

namespace DRAMELIO.Frame.Scheme.Select
{
    /// <summary>
    /// 图层选择控件
    /// </summary>
    public partial class UcLayerSelector : XtraUserControl
    {
        #region 私有

        /// <summary>
        /// Every LayerInfo read from the current template workspace, including feature-dataset
        /// parent rows. It is replaced whenever another template is read.
        /// </summary>
        private List<LayerInfo> _allLayers = new List<LayerInfo>();
        /// <summary>
        /// Layers passed to the constructor that should start out selected. Their Where values are
        /// copied onto the matching template layers in BindInit.
        /// </summary>
        private List<LayerInfo> _initLayers = new List<LayerInfo>();
        /// <summary>
        /// Rows bound to the source tree. It is rebuilt from _allLayers by geometry filter on each
        /// template change and is edited in place by every add and remove.
        /// </summary>
        private List<LayerInfo> _unSelectLayers = new List<LayerInfo>();
        /// <summary>
        /// The list bound to the selected-layer grid. It is readonly, so it is cleared and refilled
        /// rather than replaced, and it survives template switches.
        /// </summary>
        private readonly List<LayerInfo> _selectLayers = new List<LayerInfo>();
        /// <summary>
        /// Opened workspaces keyed by the exact path string. ParentForm_Closed disables schema
        /// locking on each one and releases it.
        /// </summary>
        private Dictionary<string, IWorkspace> _TempWorkspace = new Dictionary<string, IWorkspace>();
        /// <summary>
        /// When true, every add path keeps at most one selected layer and returns the previous ones
        /// to the source list.
        /// </summary>
        private bool _isOneLayer;
        private readonly List<CheckDictionary> _CheckDictionaries;
        private string _defaultDb;
        /// <summary>
        /// Flag set of geometry kinds that may be listed; both GetLayerInfos and the source filter
        /// test it with HasFlag.
        /// </summary>
        private readonly EnumGeoType _geoType;
        /// <summary>
        /// Domains of the current template workspace, loaded on template change; coded-value
        /// lookups in GvFields_RowCellClick search it by name.
        /// </summary>
        private IList<IDomain> _domains;
        /// <summary>
        /// Hit info captured on a plain left mouse press in the source tree; MouseMove needs it to
        /// decide whether a drag has started.
        /// </summary>
        private TreeListHitInfo _treeListHitInfo;
        /// <summary>
        /// Set on each DragOver over the selected-layer grid. Nothing else in this class reads it.
        /// </summary>
        private GridHitInfo _gridHitInfo;

        #endregion

        /// <summary>
        /// 图层选择委托
        /// </summary>
        public delegate void LayerSelectedRequest(object sender, LayerSelectedEventArgs e);

        /// <summary>
        /// 图层选择事件
        /// </summary>
        public event LayerSelectedRequest LayerSelectedEvent;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="checkDictionaries">默认库字典集合</param>
        /// <param name="isOneLayer">是否只选一个图层</param>
        /// <param name="geoType">可选择的图元类型</param>
        /// <param name="defaultDb">默认字典库</param>
        /// <param name="layerInfos">默认选择的图层信息</param>
        public UcLayerSelector(List<CheckDictionary> checkDictionaries, bool isOneLayer, EnumGeoType geoType,
            string defaultDb, List<LayerInfo> layerInfos = null)
        {
            InitializeComponent();
            _CheckDictionaries = checkDictionaries;
            _isOneLayer = isOneLayer;
            _geoType = geoType;
            _defaultDb = defaultDb;
            // May be null; InitLayers then does nothing and the control starts with no template
            // chosen.
            _initLayers = layerInfos;

            // Choosing a template, or setting EditValue in code as BindInit does, runs
            // SearchTemplateDb_EditValueChanged, which reloads the source tree.
            barItemTemplateFile.EditValueChanged += SearchTemplateDb_EditValueChanged;

            btnShowFilter.DownChanged += BtnShowFilter_DownChanged;

            treeSourceLayers.CustomDrawNodeImages += TreeSourceLayers_CustomDrawNodeImages;

            treeSourceLayers.CustomDrawNodeIndicator += TreeSourceLayers_CustomDrawNodeIndicator;

            // Double-click, the add menu and a drag onto the grid are three separate ways into the
            // selected list; each one applies the _isOneLayer rule on its own.
            treeSourceLayers.DoubleClick += TreeSourceLayers_DoubleClick;

            treeSourceLayers.MouseDown += TreeSourceLayers_MouseDown;

            treeSourceLayers.MouseMove += TreeSourceLayers_MouseMove;

            treeSourceLayers.RowCellClick += TreeSourceLayers_RowCellClick;

            btnAddLayer.ItemClick += BtnAddLayer_ItemClick;

            gvSelectLayers.RowCellClick += GvSelectLayersRowCellClick;

            gvSelectLayers.RowClick += GvSelectLayers_RowClick;

            gvSelectLayers.CustomDrawRowIndicator += GvSelectLayers_CustomDrawRowIndicator;

            // The drop target is the selected-layer grid; the drag starts from
            // TreeSourceLayers_MouseMove.
            treeSelectLayers.DragOver += GridLayers_DragOver;

            treeSelectLayers.DragDrop += GridLayers_DragDrop;

            btnRemoveLayer.ItemClick += BtnRemoveLayer_ItemClick;

            gvFields.RowCellClick += GvFields_RowCellClick;

            gvFields.CustomColumnDisplayText += GvFields_CustomColumnDisplayText;

            btnFieldList.ItemClick += BtnFieldList_ItemClick;

            btnOK1.ItemClick += BtnOk_Click;

            btnCancel1.ItemClick += BtnCancelClick;

            // Every operator button shares one handler, which inserts the button's Tag and not its
            // caption, so a button's behaviour is set entirely by its Tag string.
            btnCalEq.Click += BtnCalSymbol_Click;
            btnCalNe.Click += BtnCalSymbol_Click;
            btnCalGt.Click += BtnCalSymbol_Click;
            btnCalGe.Click += BtnCalSymbol_Click;
            btnCalLt.Click += BtnCalSymbol_Click;
            btnCalLe.Click += BtnCalSymbol_Click;
            btnCalNot.Click += BtnCalSymbol_Click;
            btnCalAnd.Click += BtnCalSymbol_Click;
            btnCalOr.Click += BtnCalSymbol_Click;
            btnCalIs.Click += BtnCalSymbol_Click;
            btnCalLike.Click += BtnCalSymbol_Click;
            btnCalNull.Click += BtnCalSymbol_Click;
            btnCallIn.Click += BtnCalSymbol_Click;
            btnCalParentheses.Click += BtnCalSymbol_Click;
            btnCalQuotes.Click += BtnCalSymbol_Click;
            btnCalPercent.Click += BtnCalSymbol_Click;
            btnCalWild.Click += BtnCalSymbol_Click;

            btnVerify.Click += BtnVerify_Click;
            btnSave.Click += BtnSave_Click;
            btnClear.Click += BtnClear_Click;

            gvDomains.RowCellClick += GvDomains_RowCellClick;
            // Data binding and the parent-form hook wait for Load, because the control has no
            // parent form while it is being constructed.
            Load += UcLayerSelect_Load;
        }

        /// <summary>
        /// 绘制行序号
        /// </summary>
        private void GvSelectLayers_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            GridView s = sender as GridView;
            // Widens the indicator column to 40 pixels so multi-digit row numbers fit.
            s.IndicatorWidth = 40;
            e.Appearance.TextOptions.HAlignment = HorzAlignment.Center;//数字剧中显示
            if (e.Info.IsRowIndicator)
            {
                // Only real data rows get a number: row handle 0 shows "1", handle 4 shows "5".
                // Negative handles, such as the new-item row, keep their default text.
                if (e.RowHandle >= 0)
                {
                    e.Info.DisplayText = (e.RowHandle + 1).ToString();
                }
            }
        }

        /// <summary>
        /// 绘制行序号
        /// </summary>
        private void TreeSourceLayers_CustomDrawNodeIndicator(object sender, CustomDrawNodeIndicatorEventArgs e)
        {
            var s = sender as TreeList;
            var indicatorObjectInfoArgs = e.ObjectArgs as IndicatorObjectInfoArgs;
            s.IndicatorWidth = 40;
            if (e.IsNodeIndicator)
            {
                // Numbers follow the visible order, so collapsing a dataset node renumbers every
                // row below it; a node that is not visible gets index -1 and keeps its default
                // text.
                if (s.GetVisibleIndexByNode(e.Node)>=0)
                {
                    indicatorObjectInfoArgs.DisplayText = (s.GetVisibleIndexByNode(e.Node) + 1).ToString();
                }
            }
        }

        /// <summary>
        /// 卸载事件
        /// </summary>
        private void ParentForm_Closed(object sender, EventArgs e)
        {
            // Each cached workspace has schema locking switched off on its factory before the COM
            // reference is released; the cache itself is not cleared.
            foreach (var item in _TempWorkspace)
            {
                DisableSchemaLock(item.Value.WorkspaceFactory as IWorkspaceFactory);
                ComReleaser.ReleaseCOMObject(item.Value);
            }
        }

        /// <summary>
        /// 控件初始化
        /// </summary>
        private void UcLayerSelect_Load(object sender, EventArgs e)
        {
            // Multi-select on both lists lets drag, add and remove act on several layers at once.
            treeSourceLayers.OptionsSelection.MultiSelect = true;//激活多选
            gvSelectLayers.OptionsSelection.MultiSelect = true;

            treeSelectLayers.AllowDrop = true;
            treeSourceLayers.AllowDrop = true;

            // The filter panel starts hidden; BtnShowFilter_DownChanged and a double-click on a
            // selected layer reveal it.
            splitContainerControl1.PanelVisibility = SplitPanelVisibility.Panel1;

            // The source tree builds its hierarchy from Pid and Id: rows with Pid "-1" are roots,
            // and layers inside a feature dataset carry that dataset's name as Pid.
            treeSourceLayers.ParentFieldName = "Pid";
            treeSourceLayers.KeyFieldName = "Id";

            // The lookup shows each dictionary's Name, while its Content, used as a file or folder
            // path, becomes the bar item's EditValue.
            lookUpTemplateFile.DataSource = this._CheckDictionaries;
            lookUpTemplateFile.DisplayMember = "Name";
            lookUpTemplateFile.ValueMember = "Content";

            // Runs after the lookup is bound, because BindInit sets the bar item's EditValue to a
            // Content value that the lookup must be able to resolve.
            InitLayers();

            if (ParentForm != null)
            {
                ParentForm.Closed += ParentForm_Closed;
            }
        }

        /// <summary>
        /// 获取数据集
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns></returns>
        private IWorkspace GetWorkspace(string path)
        {
            // An existing file or directory is accepted, since a workspace may be either.
            if (!File.Exists(path) && !Directory.Exists(path))
            {
                LogHelper.Error("未找到模板文件" + path, "Error");
                return null;
            }

            // A path already opened returns the cached workspace, so repeated template switches do
            // not reopen it.
            if (_TempWorkspace.ContainsKey(path))
            {
                return _TempWorkspace[path];
            }

            // A path ending in "mdb", in any letter case, yields null and is not cached; callers
            // then treat it as an unusable template.
            if (path.ToLower().EndsWith("mdb"))
            {
                return null;
            }
            else
            {
                IWorkspace workspace = OpenData.OpenWorkspace(path, false);
                _TempWorkspace.Add(path, workspace);
                return workspace;
            }
        }

        /// <summary>
        /// 初始化图层
        /// </summary>
        private void InitLayers()
        {
            // Without preselected layers nothing is bound, and the user must pick a template to
            // fill the source tree.
            if (this._initLayers == null || _initLayers.Count < 1) return;
            if (!string.IsNullOrWhiteSpace(_defaultDb))
            {
                // The default database is matched by dictionary Name, ignoring case; if no
                // dictionary matches, a warning is shown and nothing is bound.
                CheckDictionary checkDictionary = _CheckDictionaries.Find(s => s.Name.Equals(_defaultDb, StringComparison.CurrentCultureIgnoreCase));
                if (checkDictionary == null)
                {
                    XtraMessageBoxEx.ShowWarning($"{_defaultDb}不存在，无法初始化参数!");
                    return;
                }
                else BindInit(checkDictionary);
            }
            else
            {
                // With no default given, dictionaries are tried in list order and the first one
                // whose workspace holds every preselected layer wins.
                foreach (CheckDictionary item in _CheckDictionaries)
                {
                    bool ret = BindInit(item);
                    if (ret) break;
                }
            }
        }

        /// <summary>
        /// 绑定初始化
        /// </summary>
        private bool BindInit(CheckDictionary checkDictionary)
        {
            // Content is used as the workspace path, and GetWorkspace both opens and caches it.
            IWorkspace workspace = GetWorkspace(checkDictionary.Content);
            if (workspace == null) return false;
            if (this._initLayers == null || _initLayers.Count < 1) return false;
            // A quick name check avoids reading every dataset's fields from a workspace that
            // cannot hold the preselected layers.
            if (!ContainsLayers(workspace, _initLayers))
                return false;
            List<LayerInfo> allLayerInfos = GetLayerInfos(workspace, _geoType);
            List<LayerInfo> layerInfos = new List<LayerInfo>();
            // Assigned before the matching loop, so a false return below still leaves _allLayers
            // holding this workspace's layers.
            this._allLayers = allLayerInfos;
            // The source candidates are the layers whose GeoType is one of the allowed flags, plus
            // every feature-dataset parent row so that the tree keeps its grouping.
            var unSelectLayers = this._allLayers.FindAll(s => _geoType.HasFlag(s.GeoType) || s.GeoType == EnumGeoType.GeoDataSet);
            bool ok = true;
            foreach (LayerInfo temp in _initLayers)
            {
                // Names are matched ignoring case. A name that ContainsLayers found only as a
                // raster dataset has no LayerInfo here, because GetLayerInfos lists only feature
                // classes and tables, so the loop stops and BindInit returns false.
                LayerInfo layerInfo = allLayerInfos.Find(s => s.Name.Equals(temp.Name, StringComparison.CurrentCultureIgnoreCase));
                if (layerInfo == null)
                {
                    ok = false;
                    break;
                }
                // The template's LayerInfo object is the one that gets selected; only the caller's
                // where clause is carried over from the passed-in layer.
                layerInfo.Where = temp.Where;
                unSelectLayers.Remove(layerInfo);
                layerInfos.Add(layerInfo);
            }

            if (!ok) return false;
            this._unSelectLayers = new List<LayerInfo>(unSelectLayers);
            _selectLayers.AddRange(layerInfos);

            // Setting EditValue raises EditValueChanged as the value changes, so
            // SearchTemplateDb_EditValueChanged runs here. It rebuilds _unSelectLayers, reusing
            // _allLayers because the path matches, loads _domains and removes the names just
            // selected.
            barItemTemplateFile.EditValue = checkDictionary.Content;
            // Records the dictionary name that LayerSelectedEvent will report as the database.
            _defaultDb = checkDictionary.Name;
            BindSourceLayers();
            BindSelectLayers();
            return true;
        }

        /// <summary>
        /// 数据集是否包含图层
        /// </summary>
        /// <param name="workspace">数据集</param>
        /// <param name="layerInfos">图层名集合</param>
        /// <returns></returns>
        public bool ContainsLayers(IWorkspace workspace, List<LayerInfo> layerInfos)
        {
            // Blank names are skipped, so an empty list or a list of blank names returns true.
            foreach (LayerInfo info in layerInfos)
            {
                IWorkspace2 workspace2 = workspace as IWorkspace2;
                if (string.IsNullOrWhiteSpace(info.Name))
                {
                    continue;
                }

                // A name passes if it exists as a table, a feature class or a raster dataset; the
                // first name found as none of these returns false.
                if (workspace2.NameExists[esriDatasetType.esriDTTable, info.Name])
                {
                    continue;
                }

                if (workspace2.NameExists[esriDatasetType.esriDTFeatureClass, info.Name])
                {
                    continue;
                }

                if (workspace2.NameExists[esriDatasetType.esriDTRasterDataset, info.Name])
                {
                    continue;
                }

                return false;
            }

            return true;
        }

        private void BindSourceLayers()
        {
            // The tree is rebound to whatever list _unSelectLayers currently points to, because
            // several methods replace that list rather than edit it.
            this.treeSourceLayers.DataSource = this._unSelectLayers;
            this.treeSourceLayers.RefreshDataSource();
            // Expands every feature-dataset node so that its member layers show after each rebind.
            treeSourceLayers.ExpandAll();
        }

        private void BindSelectLayers()
        {
            // Rebinding the same readonly list followed by RefreshDataSource makes the grid pick
            // up in-place adds and removals.
            this.treeSelectLayers.DataSource = this._selectLayers;
            this.treeSelectLayers.RefreshDataSource();
        }

        /// <summary>
        /// 切换模板数据库
        /// </summary>
        private void SearchTemplateDb_EditValueChanged(object sender, EventArgs e)
        {
            string path = barItemTemplateFile.EditValue?.ToString() ?? "";
            // Looks up the dictionary whose Content equals the chosen path so that _defaultDb
            // follows the user's pick.
            CheckDictionary checkDictionary = lookUpTemplateFile.GetRowByKeyValue(path) as CheckDictionary;
            if (checkDictionary != null)
            {
                _defaultDb = checkDictionary.Name;
            }
            // A missing path reports an error and leaves the source tree as it was.
            if (!File.Exists(path) && !Directory.Exists(path))
            {
                XtraMessageBoxEx.ShowError($"文件[{barItemTemplateFile.EditValue}]不存在！", true);
                return;
            }
            IWorkspace workspace = GetWorkspace(path);
            if (workspace == null) return;
            // Rereads the workspace only when the first cached layer's FullName differs from the
            // path. Backslashes are stripped from both sides and case is ignored, so "C:\x\a.gdb"
            // and "c:\X\a.gdb" both compare as "c:xa.gdb" and reuse the list.
            this._allLayers = this._allLayers.Count > 0 && this._allLayers[0].FullName.Replace("\\", "").Equals(path.Replace("\\", ""), StringComparison.OrdinalIgnoreCase) ? this._allLayers : GetLayerInfos(workspace, _geoType);
            // A new list object is built each time, which is why BindSourceLayers rebinds the
            // DataSource instead of only refreshing.
            this._unSelectLayers = this._allLayers.FindAll(s => _geoType.HasFlag(s.GeoType) || s.GeoType == EnumGeoType.GeoDataSet);
            // Domains must belong to the chosen template, because GvFields_RowCellClick reads
            // coded values from this list by domain name.
            _domains = workspace.GetDomains();

            // Selected layers are kept across template switches; any layer of the new template
            // with the same name, ignoring case, is hidden from the source list.
            foreach (LayerInfo layer in this._selectLayers)
            {
                LayerInfo layer1 = this._unSelectLayers.Find(s => s.Name.Equals(layer.Name, StringComparison.CurrentCultureIgnoreCase));
                if (layer1 != null)
                {
                    this._unSelectLayers.Remove(layer1);
                }
            }
            BindSourceLayers();
        }

        /// <summary>
        /// 关闭Schema锁
        /// </summary>
        /// <param name="workspaceFactory"></param>
        private void DisableSchemaLock(IWorkspaceFactory workspaceFactory)
        {
            // Factories that do not expose lock control are left untouched, and locking is only
            // switched off when it is currently on.
            if (workspaceFactory is IWorkspaceFactoryLockControl workspaceFactoryLockControl)
            {
                if (workspaceFactoryLockControl.SchemaLockingEnabled)
                {
                    workspaceFactoryLockControl.DisableSchemaLocking();
                }
            }
        }

        /// <summary>
        /// 打开过滤面板
        /// </summary>
        private void BtnShowFilter_DownChanged(object sender, ItemClickEventArgs e)
        {
            // The toggle button's pressed state decides whether the filter panel is shown next to
            // the layer lists.
            splitContainerControl1.PanelVisibility = btnShowFilter.Down ? SplitPanelVisibility.Both : SplitPanelVisibility.Panel1;
        }

        /// <summary>
        /// 确认选择图层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            // When the filter panel is open and a layer's fields are loaded, the current
            // expression is verified and saved before confirming, so an unsaved edit is not lost.
            if (splitContainerControl1.PanelVisibility == SplitPanelVisibility.Both && gvFields.RowCount > 0) btnSave.PerformClick();//保存表达式

            // Reads the list the grid is bound to, which is normally the same object as
            // _selectLayers.
            List<LayerInfo> layerInfos = (List<LayerInfo>)gvSelectLayers.DataSource;
            LayerSelectedEvent?.Invoke(sender, new LayerSelectedEventArgs(_defaultDb, layerInfos));
            // Setting DialogResult on a modal parent form closes it; with no parent form, only the
            // event is raised.
            if (ParentForm != null) ParentForm.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 取消选择图层
        /// </summary>
        private void BtnCancelClick(object sender, EventArgs e)
        {
            if (ParentForm != null) ParentForm.DialogResult = DialogResult.Cancel;
        }

        #region 图层相关

        private void TreeSourceLayers_CustomDrawNodeImages(object sender, CustomDrawNodeImagesEventArgs e)
        {
            // Rows whose GeoType is null keep their current image.
            if (e.Node.GetValue("GeoType") == null) return;
            EnumGeoType geoType = (EnumGeoType)e.Node.GetValue("GeoType");
            // The indexes follow the image collection's key order: 0 layers, 1 Point, 2 Line, 3
            // Region, 4 Tabular, 5 Image, 6 Text. A point class therefore gets index 1 and a table
            // gets index 4; any other GeoType keeps its previous index.
            switch (geoType)
            {
                case EnumGeoType.GeoFeatureClassPoint:
                    e.Node.StateImageIndex = 1;
                    break;
                case EnumGeoType.GeoFeatureClassLine:
                    e.Node.StateImageIndex = 2;
                    break;
                case EnumGeoType.GeoFeatureClassRegion:
                    e.Node.StateImageIndex = 3;
                    break;
                case EnumGeoType.GeoFeatureClassText:
                    e.Node.StateImageIndex = 6;
                    break;
                case EnumGeoType.GeoTable:
                    e.Node.StateImageIndex = 4;
                    break;
                case EnumGeoType.GeoFileClassImage:
                    e.Node.StateImageIndex = 5;
                    break;
                case EnumGeoType.GeoDataSet:
                    e.Node.StateImageIndex = 0;
                    break;
            }
        }

        private void TreeSourceLayers_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a plain left press can start a drag; pressing with Ctrl or Shift clears the hit
            // info, so extending the selection with a modifier never starts a drag.
            if (e.Button == MouseButtons.Left && ModifierKeys == Keys.None)
            {
                _treeListHitInfo = (sender as TreeList)?.CalcHitInfo(e.Location);
            }
            else
            {
                _treeListHitInfo = null;
            }
        }

        private void TreeSourceLayers_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && _treeListHitInfo != null)
            {
                if (_treeListHitInfo.HitInfoType == HitInfoType.Cell)
                {
                    // The drag starts only once the cursor leaves a box of the system drag size
                    // centred on the press point. With a 4×4 size and a press at (100,50), the box
                    // spans x 98–101 and y 48–51.
                    Size dragSize = SystemInformation.DragSize;
                    Rectangle dragRect = new Rectangle(new Point(_treeListHitInfo.MousePoint.X - dragSize.Width / 2,
                        _treeListHitInfo.MousePoint.Y - dragSize.Height / 2), dragSize);
                    if (!dragRect.Contains(new Point(e.X, e.Y)))
                    {
                        List<LayerInfo> layers = new List<LayerInfo>();
                        // Uses the whole selection, not only the node under the cursor, so several
                        // layers can be dragged at once.
                        foreach (TreeListNode node in treeSourceLayers.Selection)
                        {
                            LayerInfo layerInfo = (LayerInfo)treeSourceLayers.GetRow(node.Id);
                            // A selected feature dataset contributes its child layers instead of
                            // itself, so dataset rows never reach the selected grid this way.
                            if (layerInfo.IsDataset)
                            {
                                foreach (TreeListNode childNode in node.Nodes)
                                {
                                    LayerInfo childLayer = (LayerInfo)treeSourceLayers.GetRow(childNode.Id);
                                    layers.Add(childLayer);
                                }
                            }
                            else
                            {
                                layers.Add(layerInfo);
                            }
                        }
                        object dataObject = layers;
                        // The list instance itself is the drag data; GridLayers_DragDrop reads it
                        // back by the type List<LayerInfo>.
                        treeSourceLayers.DoDragDrop(dataObject, DragDropEffects.Copy);

                        // Clears Handled so the tree still processes this mouse event after the
                        // drag.
                        DXMouseEventArgs.GetMouseArgs(e).Handled = false;
                    }
                }
            }
        }

        private void GridLayers_DragOver(object sender, DragEventArgs e)
        {
            _gridHitInfo = gvSelectLayers.CalcHitInfo(treeSelectLayers.PointToClient(new Point(e.X, e.Y)));
            // Any drag over the grid is accepted as a copy, whatever its data; GridLayers_DragDrop
            // ignores data that is not a layer list.
            e.Effect = DragDropEffects.Copy;
        }

        private void GridLayers_DragDrop(object sender, DragEventArgs e)
        {
            List<LayerInfo> layers = (List<LayerInfo>)e.Data.GetData(typeof(List<LayerInfo>));
            if (layers == null) return;
            // The drop edits the list the grid is bound to; when the grid has no data source yet,
            // a new list is used and then bound.
            List<LayerInfo> layers1 = (List<LayerInfo>)treeSelectLayers.DataSource ?? new List<LayerInfo>();
            if (_isOneLayer && layers.Count > 0)
            {
                // In single-layer mode only the first dragged layer is kept, and every layer
                // already selected goes back to the source list.
                layers = layers.Take(1).ToList();
                _unSelectLayers.AddRange(layers1);
                layers1.Clear();
            }
            foreach (LayerInfo layerInfo in layers)
            {
                // Name comparison here is exact and case-sensitive; a layer already in the grid is
                // neither added again nor removed from the source.
                if (layers1.FindIndex(s => s.Name == layerInfo.Name) == -1)//判断是否已经存在
                {
                    _unSelectLayers.Remove(layerInfo);
                    layers1.Add(layerInfo);
                }
            }
            treeSelectLayers.DataSource = layers1;
            treeSelectLayers.RefreshDataSource();
            // The source tree is rebound so that layers moved to the grid disappear from it.
            BindSourceLayers();
        }

        private void TreeSourceLayers_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                TreeList treeList = sender as TreeList;
                if (treeList == null) return;
                if (treeList.FocusedNode == null) return;
                LayerInfo layerInfo = (LayerInfo)treeList.GetRow(treeList.FocusedNode.Id);
                // Feature-dataset rows cannot be selected by double-click; only their member
                // layers can.
                if (layerInfo.IsDataset) return;
                // Acts only on a layer still in the source list, matched by exact name, so a stale
                // double-click does nothing.
                if (_unSelectLayers.FindIndex(s => s.Name == layerInfo.Name) == -1) return;
                if (_isOneLayer)
                {
                    // In single-layer mode the current selection is returned to the source list
                    // before the new layer replaces it.
                    _unSelectLayers.AddRange(_selectLayers);
                    _selectLayers.Clear();
                    _selectLayers.Add(layerInfo);
                    _unSelectLayers.Remove(layerInfo);
                }
                else
                {
                    _unSelectLayers.Remove(layerInfo);
                    _selectLayers.Add(layerInfo);
                }

                BindSourceLayers();
                BindSelectLayers();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("添加图层异常", ex);
            }
        }

        private void TreeSourceLayers_RowCellClick(object sender, DevExpress.XtraTreeList.RowCellClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                popupMenu3.ShowPopup(MousePosition);
            }
        }

        private void BtnAddLayer_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Unlike dragging, this path adds selected dataset rows themselves and does not
                // expand them into their children.
                if (treeSourceLayers.Selection.Count < 1) return;
                List<LayerInfo> layerInfos = new List<LayerInfo>();
                foreach (TreeListNode node in treeSourceLayers.Selection)
                {
                    LayerInfo layerInfo = (LayerInfo)treeSourceLayers.GetDataRecordByNode(node);
                    layerInfos.Add(layerInfo);
                }
                if (layerInfos.Count < 1) return;
                if (_isOneLayer)
                {
                    // Single-layer mode keeps the first selected node and returns the current
                    // selection to the source list.
                    layerInfos = layerInfos.Take(1).ToList();
                    _unSelectLayers.AddRange(_selectLayers);
                    _selectLayers.Clear();
                }
                foreach (LayerInfo layerInfo in layerInfos)
                {
                    _unSelectLayers.Remove(layerInfo);
                }

                BindSourceLayers();

                _selectLayers.AddRange(layerInfos);
                BindSelectLayers();

                // Clears the selection so a repeated add does not act on rows that have already
                // moved.
                treeSourceLayers.ClearSelection();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("移除图层异常", ex);
            }
        }

        private void GvSelectLayersRowCellClick(object sender, RowCellClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Focuses the clicked row first, so the menu's field-list command acts on the row
                // under the cursor.
                gvSelectLayers.FocusedRowHandle = e.RowHandle;
                popupMenu1.ShowPopup(MousePosition);
            }
            else if (e.Button == MouseButtons.Left && e.Clicks == 2)
            {
                // A left double-click opens the filter panel and loads that layer's fields and
                // saved where clause.
                if (splitContainerControl1.PanelVisibility != SplitPanelVisibility.Both) splitContainerControl1.PanelVisibility = SplitPanelVisibility.Both;
                BtnFieldList_ItemClick(null, null);
            }
        }

        private void GvSelectLayers_RowClick(object sender, RowClickEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.Clicks == 2)
            {
                BtnFieldList_ItemClick(null, null);
            }
        }

        private void BtnRemoveLayer_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Handles of every selected grid row; each layer is moved back to the end of the
                // source list, where the Pid/Id binding puts it back under its dataset.
                int[] rows = gvSelectLayers.GetSelectedRows();
                if (rows.Length < 1) return;
                List<LayerInfo> layerInfos = new List<LayerInfo>();
                foreach (int rowHandle in rows)
                {
                    LayerInfo layerInfo = (LayerInfo)gvSelectLayers.GetRow(rowHandle);
                    layerInfos.Add(layerInfo);
                }
                if (layerInfos.Count < 1) return;
                foreach (LayerInfo layerInfo in layerInfos)
                {
                    _selectLayers.Remove(layerInfo);
                }

                BindSelectLayers();

                _unSelectLayers.AddRange(layerInfos);
                BindSourceLayers();

                gvSelectLayers.ClearSelection();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("移除图层异常", ex);
            }
        }

        #endregion

        #region 属性域

        private void BtnFieldList_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Acts on the focused row; with no focused row GetRow returns null and nothing
            // changes.
            LayerInfo layerInfo = (LayerInfo)gvSelectLayers.GetRow(gvSelectLayers.FocusedRowHandle);
            if (layerInfo == null) return;

            List<FieldInfo> fieldInfos = layerInfo.FieldInfos;
            gridFields.DataSource = fieldInfos;
            lbFields.Text = layerInfo.Name + "字段：";
            // The layer name kept in Tag is the key that verify and save use to choose the table
            // and the layer to update.
            lbFields.Tag = layerInfo.Name;
            // Shows the layer's stored where clause so it can be edited from its last saved state.
            txtExpression.EditValue = layerInfo.Where;
        }

        private void GvDomains_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            if (e.Clicks == 2 && e.Button == MouseButtons.Left)
            {
                DomainInfo info = (DomainInfo)gvDomains.GetRow(e.RowHandle);
                if (info != null)
                {
                    // A selected span is replaced by the code, with a leading space.
                    if (!string.IsNullOrWhiteSpace(txtExpression.SelectedText))
                    {
                        txtExpression.Text =
                            txtExpression.Text.Replace(txtExpression.SelectedText, $" {info.Code}");
                    }
                    else
                    {
                        // With the caret inside the text, the code is inserted there without a
                        // leading space; with the caret at position 0, it is appended after a
                        // space instead.
                        if (txtExpression.SelectionStart > 0)
                        {
                            txtExpression.Text = txtExpression.Text.Insert(txtExpression.SelectionStart,
                                info.Code ?? "");
                        }
                        else
                        {
                            txtExpression.Text = txtExpression.Text + " " + info.Code;
                        }
                    }
                }
            }
        }

        private void GvFields_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Required fields get an asterisk on their name in this grid only; a required field
            // "NAME" shows as "NAME*", while the FieldInfo still holds "NAME".
            if (e.Column.FieldName == "Name")
            {
                List<FieldInfo> datas = ((GridView)sender).DataSource as List<FieldInfo>;
                if (datas == null) return;
                // Indexes the bound list directly by source row index, so the text stays right
                // when the grid is sorted.
                FieldInfo info = datas[e.ListSourceRowIndex];
                if (info == null) return;
                if (info.IsRequired)
                {
                    e.DisplayText = e.Value?.ToString() + "*";
                }
            }
        }

        private void GvFields_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            // Reads the focused row rather than e.RowHandle; a single click both focuses a field
            // and loads its domain, while a double-click also inserts the name.
            FieldInfo info = (FieldInfo)gvFields.GetRow(gvFields.FocusedRowHandle);
            if (e.Clicks == 2)
            {
                if (!string.IsNullOrWhiteSpace(txtExpression.SelectedText))
                {
                    txtExpression.Text =
                        txtExpression.Text.Replace(txtExpression.SelectedText, info.Name);
                }
                else
                {
                    if (txtExpression.SelectionStart > 0)
                    {
                        // Inserted at the caret with one leading space; with the caret at position
                        // 0, the name is appended to the end instead.
                        txtExpression.Text = txtExpression.Text.Insert(txtExpression.SelectionStart, " " + info.Name);
                    }
                    else
                    {
                        txtExpression.Text = txtExpression.Text + " " + info.Name;
                    }
                }
            }

            // A field without a domain leaves the domain grid showing its previous list.
            if (info?.Domain != null)
            {
                List<DomainInfo> domainInfos = new List<DomainInfo>();
                // Only coded-value domains produce rows; any other domain type binds an empty
                // list, which clears the grid.
                if (info.Domain.Type == esriDomainType.esriDTCodedValue)
                {
                    // The coded values come from the workspace's domain of the same name; the
                    // field's own domain object is used when the workspace has none of that name.
                    IDomain domain = _domains?.ToList().Find(s => s.Name == info.Domain.Name) ?? info.Domain;
                    ICodedValueDomain codedValueDomain = (ICodedValueDomain)domain;
                    // Each code becomes one row, holding the value converted to text as Code and
                    // the coded name as Description.
                    for (int i = 0; i < codedValueDomain.CodeCount; i++)
                    {
                        DomainInfo domainInfo = new DomainInfo
                        {
                            Description = codedValueDomain.get_Name(i),
                            Code = codedValueDomain.get_Value(i).ToString()
                        };
                        domainInfos.Add(domainInfo);
                    }
                }
                gridDomains.DataSource = domainInfos;
            }
        }

        private void BtnCalSymbol_Click(object sender, EventArgs e)
        {
            // The button's Tag is inserted with one extra leading space, so appending the "="
            // button's " = " to "A" gives "A  = ".
            SimpleButton simpleButton = (SimpleButton)sender;
            if (!string.IsNullOrWhiteSpace(txtExpression.SelectedText))
            {
                txtExpression.Text = txtExpression.Text.Replace(txtExpression.SelectedText,
                    string.Format(" {0}", simpleButton.Tag));
            }
            else
            {
                // Inserted at the caret when it is past the start; at position 0 the symbol is
                // appended to the end instead.
                if (txtExpression.SelectionStart > 0)
                {
                    txtExpression.Text = txtExpression.Text.Insert(txtExpression.SelectionStart,
                        string.Format(" {0}", simpleButton.Tag));
                }
                else
                {
                    txtExpression.Text = txtExpression.Text + string.Format(" {0}", simpleButton.Tag);
                }
            }
        }

        /// <summary>
        /// 验证表达式
        /// </summary>
        private void BtnVerify_Click(object sender, EventArgs e)
        {
            try
            {
                string dbPath = barItemTemplateFile.EditValue?.ToString() ?? "";
                // The template path must exist on disk, because VerifyWhere opens the workspace
                // from this path.
                if (!dbPath.IsExist())
                {
                    XtraMessageBoxEx.ShowError($"文件[{barItemTemplateFile.EditValue}]不存在，无法验证！", true);
                    return;
                }

                // Without a chosen layer or with an empty expression, verification returns
                // silently without any message.
                if (string.IsNullOrWhiteSpace(lbFields.Tag?.ToString() ?? "")) return;
                if (string.IsNullOrWhiteSpace(txtExpression.EditValue?.ToString() ?? "")) return;

                bool ok = VerifyWhere(dbPath, lbFields.Tag?.ToString() ?? "", txtExpression.EditValue?.ToString() ?? "");
                if (ok)
                {
                    XtraMessageBoxEx.Show("验证表达式成功！");
                }
                else
                {
                    XtraMessageBoxEx.ShowError("验证表达式失败！", true);
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("验证表达式异常", ex);
            }
        }

        /// <summary>
        /// 验证Where语句
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="tableName">图层名</param>
        /// <param name="whereClause"></param>
        /// <returns></returns>
        private bool VerifyWhere(string dbPath, string tableName, string whereClause)
        {
            // Opens the workspace again from the path instead of using the GetWorkspace cache.
            IWorkspace workspace = OpenData.OpenWorkspace(dbPath, false);
            if (workspace is IFeatureWorkspace featureWorkspace)
            {
                // Opening the table lies outside the try, so an unknown table name throws to the
                // caller, which shows the error as an exception instead of a failed check.
                ITable table = featureWorkspace.OpenTable(tableName);
                try
                {
                    IQueryFilter queryFilter = new QueryFilterClass();
                    queryFilter.WhereClause = whereClause;
                    // Running a row count makes the data source parse and run the where clause; a
                    // clause it rejects throws and is logged as a failure.
                    int count = table.RowCount(queryFilter);
                    return true;
                }
                catch (Exception ex)
                {
                    LogHelper.Error("语法验证不通过:", ex, "Error");
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// 保存表达式
        /// </summary>
        private void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                string dbPath = barItemTemplateFile.EditValue?.ToString() ?? "";
                if (!dbPath.IsExist())
                {
                    XtraMessageBoxEx.ShowError($"模板文件[{barItemTemplateFile.EditValue}]不存在，无法验证！", true);
                    return;
                }
                // Saving verifies first; a failed check saves nothing and shows no message, as the
                // failure is only logged.
                bool ok = VerifyWhere(dbPath, lbFields.Tag?.ToString() ?? "", txtExpression.EditValue?.ToString() ?? "");
                if (ok)
                {
                    this._selectLayers.ForEach(s =>
                    {
                        // Every selected layer whose name matches the layer in Tag, ignoring case,
                        // receives the expression.
                        if (s.Name.Equals(lbFields.Tag?.ToString() ?? "", StringComparison.CurrentCultureIgnoreCase))
                        {
                            s.Where = txtExpression.EditValue?.ToString() ?? "";
                        }
                    });
                    treeSelectLayers.RefreshDataSource();
                }
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("保存表达式异常", exception);
            }
        }

        private void BtnClear_Click(object sender, EventArgs e)
        {
            // Clears only the text box; the layer's stored Where changes only when Save runs.
            txtExpression.EditValue = null;
        }

        #endregion

        /// <summary>
        /// 获取工作空间图层信息
        /// </summary>
        /// <param name="workspace">工作空间</param>
        /// <param name="geoType">图元类型</param>
        /// <returns></returns>
        private static List<LayerInfo> GetLayerInfos(IWorkspace workspace, EnumGeoType geoType = EnumGeoType.GeoTable)
        {
            // A null workspace yields an empty list, which leaves the source tree empty.
            if (workspace == null)
            {
                return new List<LayerInfo>();
            }
            List<LayerInfo> layerInfos = new List<LayerInfo>();
            // Walks every top-level dataset in the workspace, one at a time.
            IEnumDataset enumDataset = workspace.Datasets[esriDatasetType.esriDTAny];
            IDataset dataset;
            while ((dataset = enumDataset.Next()) != null)
            {
                if (dataset is IFeatureDataset featureDataset)
                {
                    // A feature dataset becomes a root row with Pid "-1" and its name as Id; its
                    // member layers point to it through Pid.
                    LayerInfo datasetInfo = new LayerInfo
                    {
                        Pid = "-1",
                        Id = dataset.Name,
                        FullName = dataset.FullName.NameString,
                        Name = dataset.Name,
                        BrowseName = dataset.BrowseName,
                        GeoType = EnumGeoType.GeoDataSet,
                        IsDataset = true,
                        Data = featureDataset
                    };
                    // The dataset row is added even when none of its members pass the type filter,
                    // so it can show as an empty group.
                    layerInfos.Add(datasetInfo);

                    IEnumDataset subDataset = featureDataset.Subsets;
                    IDataset childDataset;
                    while ((childDataset = subDataset.Next()) != null)
                    {
                        LayerInfo layerInfo = new LayerInfo
                        {
                            Pid = datasetInfo.Name,
                            Id = childDataset.Name,
                            FullName = childDataset.FullName.NameString,
                            Name = childDataset.Name,
                            BrowseName = childDataset.BrowseName,
                            Data = childDataset
                        };
                        // Feature classes are listed only when the filter allows at least one of
                        // point, line or region. A feature class whose shape is none of these
                        // keeps its default GeoType.
                        if (childDataset is IFeatureClass featureClass && (geoType.HasFlag(EnumGeoType.GeoFeatureClassPoint)
                            || geoType.HasFlag(EnumGeoType.GeoFeatureClassLine) || geoType.HasFlag(EnumGeoType.GeoFeatureClassRegion)))
                        {
                            if (featureClass.ShapeType == esriGeometryType.esriGeometryPoint)
                            {
                                layerInfo.GeoType = EnumGeoType.GeoFeatureClassPoint;
                            }
                            else if (featureClass.ShapeType == esriGeometryType.esriGeometryPolyline)
                            {
                                layerInfo.GeoType = EnumGeoType.GeoFeatureClassLine;
                            }
                            else if (featureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                            {
                                layerInfo.GeoType = EnumGeoType.GeoFeatureClassRegion;
                            }

                            layerInfo.FieldInfos = GetFieldInfos((ITable)featureClass);
                            ComReleaser.ReleaseCOMObject(childDataset);
                        }
                        else if (childDataset is ITable table && geoType.HasFlag(EnumGeoType.GeoTable))
                        {
                            layerInfo.GeoType = EnumGeoType.GeoTable;
                            layerInfo.FieldInfos = GetFieldInfos(table);
                            ComReleaser.ReleaseCOMObject(childDataset);
                        }
                        else
                        {
                            // Children that fit neither branch are released and skipped.
                            ComReleaser.ReleaseCOMObject(childDataset);
                            continue;
                        }

                        layerInfos.Add(layerInfo);
                    }

                    ComReleaser.ReleaseCOMObject(subDataset);
                    ComReleaser.ReleaseCOMObject(featureDataset);
                }
                else
                {
                    LayerInfo datasetInfo = new LayerInfo
                    {
                        Id = dataset.Name,
                        Pid = "-1",
                        FullName = dataset.FullName.NameString,
                        Name = dataset.Name,
                        BrowseName = dataset.BrowseName,
                        Data = dataset
                    };

                    // Top-level datasets follow the same rules as dataset members, but always with
                    // Pid "-1", so they show as roots.
                    if (dataset is IFeatureClass featureClass && (geoType.HasFlag(EnumGeoType.GeoFeatureClassPoint)
                        || geoType.HasFlag(EnumGeoType.GeoFeatureClassLine) || geoType.HasFlag(EnumGeoType.GeoFeatureClassRegion)))
                    {
                        if (featureClass.ShapeType == esriGeometryType.esriGeometryPoint)
                        {
                            datasetInfo.GeoType = EnumGeoType.GeoFeatureClassPoint;
                        }
                        else if (featureClass.ShapeType == esriGeometryType.esriGeometryPolyline)
                        {
                            datasetInfo.GeoType = EnumGeoType.GeoFeatureClassLine;
                        }
                        else if (featureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                        {
                            datasetInfo.GeoType = EnumGeoType.GeoFeatureClassRegion;
                        }

                        datasetInfo.FieldInfos = GetFieldInfos((ITable)featureClass);
                        ComReleaser.ReleaseCOMObject(featureClass);
                    }
                    else if (dataset is ITable table && geoType.HasFlag(EnumGeoType.GeoTable))
                    {
                        datasetInfo.GeoType = EnumGeoType.GeoTable;
                        datasetInfo.FieldInfos = GetFieldInfos(table);
                        ComReleaser.ReleaseCOMObject(dataset);
                    }
                    else
                    {
                        // Other dataset kinds, such as rasters, are released and left out of the
                        // list.
                        ComReleaser.ReleaseCOMObject(dataset);
                        continue;
                    }

                    layerInfos.Add(datasetInfo);
                }
            }

            ComReleaser.ReleaseCOMObject(enumDataset);

            return layerInfos;
        }

        /// <summary>
        /// 获取表属性集合
        /// </summary>
        /// <param name="table">表</param>
        /// <returns></returns>
        private static List<FieldInfo> GetFieldInfos(ITable table)
        {
            List<FieldInfo> fieldInfos = new List<FieldInfo>();
            // One FieldInfo per field in the table's field order, copying name, alias, domain,
            // type, length and required flag.
            for (int i = 0; i < table.Fields.FieldCount; i++)
            {
                FieldInfo fieldInfo = new FieldInfo
                {
                    Name = table.Fields.Field[i].Name,
                    Alias = table.Fields.Field[i].AliasName,
                    Domain = table.Fields.Field[i].Domain,
                    Type = table.Fields.Field[i].Type,
                    Length = table.Fields.Field[i].Length,
                    IsRequired = table.Fields.Field[i].Required
                };
                fieldInfos.Add(fieldInfo);
            }

            return fieldInfos;
        }
    }
}
