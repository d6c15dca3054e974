/*
 * Shows the data sources of a check task as a tree: level-0 category nodes tagged with a category
 * string, holding level-1 data nodes tagged with a CheckObject. Clicks, the context menu and
 * tooltips are turned into calls on the host through the public delegates and events.
 * RefreshDataSource rebuilds the whole tree from the stored objects of a task, and AddLayersToNode
 * adds nodes for layers the host has loaded, so it needs the category nodes to exist first. Each
 * data node keeps integer codes in the colVisible, colLeftOpen and colRightOpen cells; these pick
 * images from imageCollection1 and record whether the object is shown in scene 1 (left) or scene 2
 * (right). Handlers read these codes to choose between LoadDataEvent and CloseCheckObjectEvent,
 * then write the new codes back.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Utility.Helper;
using DRAMELIO.Frame.UI;
using DRAMELIO.RT.Data.Properties;
using DRAMELIO.RT.OsgData.Entity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DRAMELIO.RT.Data
{
    public partial class UcDataView : XtraUserControl
    {
        /// <summary>
        /// 当前任务
        /// </summary>
        private CheckTask _currentTask;

        /// <summary>
        /// Node under the pointer at the last row click, with any button. The context-menu handlers
        /// act on this node, while the open, close and remove handlers walk the current selection
        /// instead.
        /// </summary>
        private TreeListNode _clickNode;

        /// <summary>
        /// Backing value of ShowChildView. Close and zoom pass scene -1 when it is set and scene 1
        /// when it is not, and a double-click zooms instead of loading when it is set.
        /// </summary>
        private bool _showChildView;

        /// <summary>
        /// In all the delegates below, scene 1 is the scene behind colVisible and colLeftOpen and
        /// scene 2 the one behind colRightOpen. AddLayersToNode treats -1 as both.
        /// </summary>
        public delegate void CloseCheckObject(string dataName,string path, int scenceIndex = -1);

        public delegate bool LayerIsVisible(string layerName,int sceneIndex);

        public delegate void LayerMouseClick(string dataName,string path, int scenceIndex = -1);

        public delegate List<IOsgLayer> LoadData(Dictionary<string, string> dataInfos, bool zoomTo = true, int scenceIndex = -1);

        public delegate void RemoveCheckObject(Dictionary<string, string> layers);

        public delegate void ViewAttribute(string name);

        public delegate void ZoomToObj(string dataName, string dataPath, string zoomToTileName = "", int scenceIndex = -1, bool higlight = false);

        /// <summary>
        /// Public delegate fields rather than events, so assigning one replaces any earlier
        /// handler.
        /// </summary>
        public LayerMouseClick LayerMouseClickEvent;

        public ViewAttribute ViewAttributeEvent;

        /// <summary>
        /// Invoked without a null check by ShowChildView and by a single left row click, so the
        /// host must assign it before data nodes exist.
        /// </summary>
        public LayerIsVisible LayerIsVisibleEvent;



        /// <summary>
        /// Loads the path-to-name pairs into a scene and returns the layers it created; every call
        /// here uses ?. and ignores the returned list.
        /// </summary>
        public event LoadData LoadDataEvent;

        public event CloseCheckObject CloseCheckObjectEvent;

        public event RemoveCheckObject RemoveCheckObjectEvent;

        public event ZoomToObj ZoomToObjEvent;

        /// <summary>
        /// Switches between the single visibility column and the left/right pair, then recomputes
        /// the codes of every data node from the host's current scene state.
        /// </summary>
        public bool ShowChildView
        {
            get => _showChildView;
            set
            {
                _showChildView = value;
                colVisible.Visible = !value;
                // VisibleIndex -1 hides a column in the tree; the kept columns take positions 1
                // and 2 after the data name at 0.
                colVisible.VisibleIndex = value ? -1 : 1;
                colLeftOpen.Visible = value;
                colLeftOpen.VisibleIndex = value ? 1 : -1;
                colRightOpen.Visible = value;
                colRightOpen.VisibleIndex = value ? 2 : -1;

                // Unbound load batches the SetValue calls below into one refresh of the tree.
                treeDataList.BeginUnboundLoad();
                foreach (var n in treeDataList.GetNodeList())
                {
                    // Only level-1 nodes carry a CheckObject in the trees built by
                    // RefreshDataSource and AddLayersToNode.
                    if (n.Level != 1) continue;
                    if (!(n.Tag is CheckObject v)) continue;
                    if (FileHelper.IsCADData(v.Path))
                    {
                        // -1 matches no item of the left or right image combo, so CAD rows show no
                        // left/right image.
                        n.SetValue(colRightOpen, -1);
                        n.SetValue(colLeftOpen, -1);
                    }
                    else
                    {
                        // Codes follow the combo items from the designer: left 2 is the shown
                        // image and 1 the hidden one, right 2 and 1 likewise. colVisible uses the
                        // reverse pair, 1 for shown and 2 for hidden. Example: a layer visible
                        // only in scene 2 gets left 1, right 2 and colVisible 2.
                        n.SetValue(colLeftOpen, LayerIsVisibleEvent(v.Name, 1) ? 2 : 1);
                        n.SetValue(colRightOpen, LayerIsVisibleEvent(v.Name, 2) ? 2 : 1);
                        n.SetValue(colVisible, LayerIsVisibleEvent(v.Name, 1) ? 1 : 2);
                    }
                }
                treeDataList.EndUnboundLoad();
            }
        }
        

        public UcDataView()
        {
            InitializeComponent();

            // Tree handlers first, then the context-menu items, then the tooltip source; all
            // subscriptions live for the life of the control.
            treeDataList.RowClick += TreeDataList_RowClick;
            treeDataList.BeforeCheckNode += TreeDataList_BeforeCheckNode;
            treeDataList.CustomColumnDisplayText += TreeDataList_CustomColumnDisplayText;
            treeDataList.MouseClick += TreeDataList_MouseClick;
            treeDataList.CustomDrawNodeCell += TreeDataList_CustomDrawNodeCell;
            treeDataList.RowCellClick += TreeDataList_RowCellClick;
            treeDataList.SelectionChanged += TreeDataList_SelectionChanged;
            
            //右键菜单---
            btnOpenData.ItemClick += BtnOpenData_ItemClick;
            btnCloseData.ItemClick += BtnCloseData_ItemClick;
            btnOpenPath.ItemClick += BtnOpenPath_ItemClick;
            btnCopyPath.ItemClick += BtnCopyPath_ItemClick;
            btnZoomTo.ItemClick += BtnZoomTo_ItemClick;
            btnRemoveData.ItemClick += BtnRemoveData_ItemClick;
            btnOpenAttrTable.ItemClick += BtnOpenAttrTable_ItemClick;
            mainPopMenu.Popup += PopupMenu1_Popup;

            toolTipController1.GetActiveObjectInfo += ToolTipController1_GetActiveObjectInfo;
        }

        #region 事件
        /// <summary>
        /// Selection size after the last pass of TreeDataList_SelectionChanged, used to tell
        /// whether the selection grew or shrank.
        /// </summary>
        private int _selectedCount = 0;
        /// <summary>
        /// Handles three cases in order: a right click opens the context menu, a left double-click
        /// opens or zooms, and a left single click reports the layer to the host.
        /// </summary>
        private void TreeDataList_RowClick(object sender, RowClickEventArgs e)
        {
            try
            {
                // Stored before any check so the menu handlers see the clicked node even when no
                // menu is shown.
                _clickNode = e.Node;
                // Level < 2 with a non-string tag means a level-1 data node, so the ParentNode
                // used below is a category node.
                if (e.Button.Equals(MouseButtons.Right) && e.Node.Level < 2)
                {
                    // Category nodes carry their name as a string tag and get no menu.
                    if (e.Node.Tag is string)
                    {
                        return;
                    }

                    // The attribute-table item appears only for data under the "矢量数据" category.
                    if (e.Node.ParentNode.Tag.ToString() == "矢量数据")
                    {
                        btnOpenAttrTable.Visibility = BarItemVisibility.Always;
                    }
                    else
                    {
                        btnOpenAttrTable.Visibility = BarItemVisibility.Never;
                    }

                    // The row location is in tree coordinates; PopupMenu.ShowPopup needs screen
                    // coordinates.
                    mainPopMenu.ShowPopup(treeDataList.PointToScreen(e.Location));
                    return;
                }
                else if (e.Button == MouseButtons.Left && e.Clicks == 2)
                {
                    // Uses the focused node rather than e.Node. Level-2 nodes fall back to their
                    // parent's CheckObject.
                    var treeNode = treeDataList.FocusedNode;
                    if (treeNode == null || (treeNode.Level != 1 && treeNode.Level!=2)) return;
                    var checkObject = treeNode.Tag is CheckObject ? treeNode.Tag as CheckObject :
                        treeNode.ParentNode.Tag as CheckObject;
                    if (checkObject == null) return;

                    // Code 1 in colVisible means already shown in scene 1, so only a zoom is
                    // needed. Otherwise the object is loaded into scene 1. A cell value that does
                    // not parse as an int throws and lands in the catch block.
                    if (_showChildView || int.Parse($"{treeNode.GetValue(colVisible)}") == 1)
                    {
                        ZoomToObjEvent?.Invoke(checkObject.Name, checkObject.Path);
                    }
                    else
                    {
                        LoadDataEvent?.Invoke(new Dictionary<string, string>
                        {
                            {checkObject.Path,checkObject.Name }
                        },scenceIndex: 1);
                    }

                    // Only a level-1 node owns the CheckObject whose IsShow is set here; a level-2
                    // node uses its parent's object for the calls above.
                    if (treeNode.Level==1 && checkObject != null) checkObject.IsShow = true;
                    
                    treeDataList.SetRowCellValue(treeNode, colVisible, 1);

                    // CAD rows mirror the visibility in the left column with code 3 (shown image).
                    if (FileHelper.IsCADData(checkObject.Path))
                    {
                        treeDataList.SetRowCellValue(treeNode, colLeftOpen, 3);
                    }
                }

                // The double-click branch does not return, but Clicks == 1 keeps this block from
                // also running on a double-click.
                if ((e.Node.Level == 1 || e.Node.Level == 2) && e.Button == MouseButtons.Left && e.Clicks == 1)
                {
                    var checkObject = e.Node.Tag as CheckObject;
                    if (checkObject == null) return;
                    if (FileHelper.IsCADData(checkObject.Path)) return;

                    // Picks scene 2 only when the layer is hidden in scene 1 and visible in scene
                    // 2. Example: (false, true) gives 2, while (true, true) and (false, false)
                    // both give 1.
                    int sceneIndex = (!LayerIsVisibleEvent(checkObject.Name, 1) && LayerIsVisibleEvent(checkObject.Name, 2)) ? 2 : 1;

                    if (checkObject != null) LayerMouseClickEvent?.Invoke(checkObject.Name,checkObject.Path, sceneIndex);
                }

            }
            catch (Exception ex)
            {
                // Every failure in the handler, including parse errors of cell codes, is logged
                // and shown to the user rather than rethrown.
                LogHelper.Error("数据源加载，行单击错误", ex);
                XtraMessageBoxEx.ShowError("行单击错误", ex);
            }
        }

        private void TreeDataList_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Vetoes checking a data node whose path is blank or names neither an existing file nor an
        /// existing directory; category nodes are not affected.
        /// </summary>
        private void TreeDataList_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
            try
            {
                if (!(e.Node?.Tag is CheckObject checkObject)) return;
                if (String.IsNullOrWhiteSpace(checkObject.Path) || (!File.Exists(checkObject.Path) && !Directory.Exists(checkObject.Path)))
                {
                    e.State = CheckState.Unchecked;
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowError("数据加载，节点禁用异常！", ex);
            }
        }

        /// <summary>
        /// Columns with image combos are skipped so their editor keeps drawing the image for the
        /// code instead of text.
        /// </summary>
        private void TreeDataList_CustomColumnDisplayText(object sender, DevExpress.XtraTreeList.CustomColumnDisplayTextEventArgs e)
        {
            try
            {
                if (e.Column.ColumnEdit is RepositoryItemImageComboBox) return;
                if (!(e.Node.Tag is CheckObject checkObject))
                {
                    e.DisplayText = $"{e.Value}";
                    return;
                }

                // Both outcomes keep the existing text for most cells. The raw value is used only
                // in column 0 of the object whose Id equals AppInfo.CurDataId, and a null
                // DisplayText becomes "".
                e.DisplayText = !String.IsNullOrWhiteSpace(AppInfo.CurDataId) && AppInfo.CurDataId.Equals(checkObject.Id) && e.Column.ColumnIndex == 0 ? $"{e.Value}" : e.DisplayText ?? "";

            }
            catch (Exception ex)
            {
                LogHelper.Error("数据列表，自定义数据名称显示异常，", ex);
            }
        }

        private void TreeDataList_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            // Applies to every cell, category rows included, before the CheckObject test.
            e.Appearance.FontSizeDelta = 2;
            if (!(e.Node.Tag is CheckObject checkObject)) return;
            // Missing data is drawn in red; the check hits the file system on every cell paint.
            e.Appearance.ForeColor = !File.Exists(checkObject.Path) && !Directory.Exists(checkObject.Path) ? Color.Red : Color.Black;
        }

        /// <summary>
        /// Left clicks on the image columns toggle scene state for the whole selection, not only
        /// the clicked row.
        /// </summary>
        private void TreeDataList_RowCellClick(object sender, DevExpress.XtraTreeList.RowCellClickEventArgs e)
        {
            // A left click on the name column collapses any multi-selection down to the focused
            // node.
            if (colData.FieldName.Equals(e.Column.FieldName) && e.Button == MouseButtons.Left)
            {
                var node = treeDataList.FocusedNode;
                treeDataList.ClearSelection();
                treeDataList.SelectNode(node);
            }

            // Column 0 is colData, the first column added in the designer; only image columns go
            // further.
            if (e.Column.ColumnIndex == 0 || e.Button != MouseButtons.Left) return;

            var isData = e.Node.Tag is CheckObject;

            // Runs for level-2 rows too, taking the parent's CheckObject, unlike the left and
            // right branches below.
            if (e.Column.Name.Equals(colVisible.Name))//显示隐藏
            {
                var node = treeDataList.FocusedNode;
                if (node == null || (node.Level != 1 && node.Level != 2)) return;

                // The new state is the opposite of the focused cell, and every selected row is set
                // to it. Example: focused code 1 (shown) gives flag false, so all selected rows
                // close in scene 1.
                bool flag = (int.Parse($"{node.GetValue(e.Column)}") == 1);
                flag = !flag;

                treeDataList.BeginUpdate();
                var nodes = treeDataList.Selection;
                var layers = new Dictionary<string,string>();
                // Closes happen one by one inside the loop, while opens are gathered by path and
                // loaded in one call after it, so a path selected twice loads once.
                foreach(var tempNode in nodes)
                {
                    var checkObject = tempNode.Tag is CheckObject ? tempNode.Tag as CheckObject :
                        tempNode.ParentNode.Tag as CheckObject;
                    if (checkObject == null) continue;
                    checkObject.IsShow = flag;
                    // The dictionary is keyed by path, so the value stored is the name of the last
                    // selected node with that path.
                    if(flag) //显示
                    {
                        layers[checkObject.Path] = checkObject.Name;
                    }
                    else  //移除
                    {
                        CloseCheckObjectEvent?.Invoke(checkObject.Name, checkObject.Path, 1);
                    }
                    treeDataList.SetRowCellValue(tempNode, colVisible, flag ? 1 : 2);

                    // CAD rows keep the left column in step with visibility: 3 shown, 4 hidden.
                    if (FileHelper.IsCADData(checkObject.Path))
                    {
                        treeDataList.SetRowCellValue(tempNode, colLeftOpen, flag ? 3 : 4);
                    }
                }

                // One load call for all gathered layers, into scene 1, with zoom turned on.
                if(flag)LoadDataEvent?.Invoke(layers, true, 1);
                treeDataList.EndUpdate();

                
            }

            // isData is true only for rows whose own tag is a CheckObject, so level-2 rows are
            // ignored here.
            if (isData && e.Column.Name.Equals(colRightOpen.Name))
            {
                var node = treeDataList.FocusedNode;
                if (node == null || (node.Level != 1 && node.Level != 2)) return;

                // Code 1 means hidden in scene 2, so the click opens. Any other code, including 2
                // and -1, closes.
                bool flag = (int.Parse($"{node.GetValue(e.Column)}") == 1);
                Dictionary<string, string> zoomInfo = new Dictionary<string, string>();
                treeDataList.BeginUpdate();
                // ToList takes a copy of the selection for the loop and for the ExpandAll below.
                var nodes = treeDataList.Selection.ToList();
                foreach (var tempNode in nodes)
                {
                    var checkObject = tempNode.Tag as CheckObject;
                    if (checkObject == null) continue;

                    treeDataList.SetRowCellValue(tempNode, colRightOpen, flag ? 2 : 1);

                    // For CAD rows the right column also drives colVisible.
                    if (FileHelper.IsCADData(checkObject.Path))
                    {
                        treeDataList.SetRowCellValue(tempNode, colVisible, flag ? 1 : 2);
                    }

                    if (flag)
                    {
                        zoomInfo[checkObject.Path] = checkObject.Name;
                    }
                    else
                    {
                        CloseCheckObjectEvent?.Invoke(checkObject.Name,checkObject.Path,2);
                    }
                }

                if(flag)LoadDataEvent?.Invoke(zoomInfo,true,2);

                // Expands any children of the affected rows once the scene state has changed.
                nodes.ForEach(v => v.ExpandAll());
                treeDataList.EndUpdate();
            }

            // Left-column toggle; it handles both the non-CAD pair 1/2 and the CAD pair 3/4.
            if (isData && e.Column.Name.Equals(colLeftOpen.Name))
            {
                var node = treeDataList.FocusedNode;
                if (node == null || (node.Level != 1 && node.Level != 2)) return;

                var cellCode = int.Parse($"{node.GetValue(e.Column)}");
                // Codes 1 (non-CAD hidden) and 4 (CAD hidden) mean open; 2 and 3 mean close.
                // Example: a CAD row at 4 opens, its left cell becomes 3 and colVisible becomes 1.
                bool flag = (cellCode == 1 || cellCode == 4);
                var zoomInfos = new Dictionary<string, string>();
                treeDataList.BeginUpdate();
                var nodes = treeDataList.Selection.ToList();
                foreach (var tempNode in nodes)
                {
                    var checkObject = tempNode.Tag as CheckObject;
                    if (checkObject == null) continue;
                    if (flag)
                    {
                        zoomInfos[checkObject.Path] = checkObject.Name;
                    }
                    else
                    {
                        CloseCheckObjectEvent?.Invoke(checkObject.Name,checkObject.Path,1);
                    }

                    if (FileHelper.IsCADData(checkObject.Path))
                    {
                        treeDataList.SetRowCellValue(tempNode, colLeftOpen, flag ? 3 : 4);
                        treeDataList.SetRowCellValue(tempNode, colVisible, flag ? 1 : 2);
                    }
                    else
                    {
                        treeDataList.SetRowCellValue(tempNode, colLeftOpen, flag ? 2 : 1);
                    }
                }
                // Opened layers load together into scene 1, with zoom turned on.
                if (flag) LoadDataEvent?.Invoke(zoomInfos, true, 1);

                nodes.ForEach(v => v.ExpandAll());
                treeDataList.EndUpdate();
            }
        }

        /// <summary>
        /// Works on the last entry of the selection. When the selection grew, or holds one node,
        /// that node is selected again. When it shrank, that node is unselected as well. Example:
        /// going from 3 to 2 nodes leaves 1.
        /// </summary>
        private void TreeDataList_SelectionChanged(object sender, EventArgs e)
        {
            if (treeDataList.Selection.Count < 1) return;
            // Unsubscribing stops SelectNode and UnselectNode from running this handler again
            // while it is running.
            treeDataList.SelectionChanged -= TreeDataList_SelectionChanged;
            var lastNode = treeDataList.Selection[treeDataList.Selection.Count-1];
            if (treeDataList.Selection.Count > _selectedCount || treeDataList.Selection.Count == 1)
            {
                treeDataList.SelectNode(lastNode);
            }
            else
            {
                treeDataList.UnselectNode(lastNode);
            }

            treeDataList.SelectionChanged += TreeDataList_SelectionChanged;
            // Read after the adjustment, so the next call compares against the corrected count.
            _selectedCount = treeDataList.Selection.Count;
        }

        private void BtnOpenAttrTable_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (_clickNode == null) return;
            if (!(_clickNode.Tag is CheckObject data)) return;

            // Passes the object's Path, not its Name, to the attribute-table handler.
            ViewAttributeEvent?.Invoke(data.Path);
        }
        #endregion

        #region 方法
        /// <summary>
        /// 刷新数据源
        /// </summary>
        public void RefreshDataSource(CheckTask checkTask)
        {
            try
            {
                // A null task becomes a new CheckTask, so the query below still runs, using that
                // task's Id.
                checkTask = checkTask ?? new CheckTask();
                _currentTask = checkTask;
                // Loads the stored objects of the task and sorts them with a comparer keyed on
                // Name, so both the tree and the auto-loaded first item follow that ordering.
                var dataList = new DataManager().GetList(s => s.TaskId == checkTask.Id);
                dataList.Sort(new CustomComparer<CheckObject>(v => v.Name));

                treeDataList.BeginUnboundLoad();
                // The tree is cleared first, so the FindNode calls below find nothing and each
                // category node is appended fresh on every refresh.
                treeDataList.Nodes.Clear();
                var modelNode = treeDataList.FindNode(n => $"{n.Tag}" == "三维模型" && n.ParentNode==null);
                // Image indexes point into svgImageCollection1: 7 is "三维模型1", 8 "矢量数据1", 2 "标注图层",
                // 9 "点云数据", 10 "影像数据".
                modelNode = modelNode ?? treeDataList.AppendNode(new object[] { "三维模型", ""}, imageIndex:7, selectImageIndex:7,stateImageIndex:7,tag: "三维模型");

                var vectorNode = treeDataList.FindNode(n => $"{n.Tag}" == "矢量数据" && n.ParentNode == null);
                vectorNode = treeDataList.AppendNode(new object[] { "矢量数据", ""}, imageIndex: 8, selectImageIndex: 8, stateImageIndex: 8, tag: "矢量数据");

                var textNode = treeDataList.FindNode(n => $"{n.Tag}" == "标注信息" && n.ParentNode == null);
                textNode = treeDataList.AppendNode(new object[] { "标注信息", "" }, imageIndex: 2, selectImageIndex: 2, stateImageIndex: 2, tag: "标注信息");

                var pointCloudNode = treeDataList.FindNode(n => $"{n.Tag}" == "点云数据" && n.ParentNode == null);
                pointCloudNode = treeDataList.AppendNode(new object[] { "点云数据", ""}, imageIndex: 9, selectImageIndex: 9, stateImageIndex: 9, tag: "点云数据");

                var rasterNode = treeDataList.FindNode(n => $"{n.Tag}" == "影像数据" && n.ParentNode == null);
                rasterNode = treeDataList.AppendNode(new object[] { "影像数据", "" }, imageIndex: 10, selectImageIndex: 10, stateImageIndex: 10, tag: "影像数据");

                // The label category exists only as a parent for layer types AddLayersToNode does
                // not recognise, and it is kept out of view.
                textNode.Visible = false;

                int index = 0;
                foreach (var v in dataList)
                {
                    // The first object of the sorted list is marked shown, and it is the one
                    // loaded into scene 1 at the end.
                    if (index == 0)
                    {
                        v.IsShow = true;
                    }
                    index++;
                    if (FileHelper.Is3dModelData(v.Path))
                    {
                        // Value order follows the designer columns: name, colVisible, colLeftOpen,
                        // colRightOpen. Right always starts at 1 (hidden in scene 2).
                        treeDataList.AppendNode(new object[] { v.Name, v.IsShow ? 1 : 2, v.IsShow ? 2 : 1 ,1}, parentNodeId: modelNode.Id, tag: v);
                    }
                    else if (FileHelper.IsPointCloudData(v.Path))
                    {
                        treeDataList.AppendNode(new object[] { v.Name, v.IsShow ? 1 : 2, v.IsShow ? 2 : 1, 1 }, parentNodeId: pointCloudNode.Id, tag: v);
                    }
                    else
                    {
                        // Anything that is neither a 3D model nor point cloud goes under the
                        // vector category. CAD rows get left 1 and right -1, which matches no
                        // right-combo item.
                        treeDataList.AppendNode(new object[] { v.Name, v.IsShow ? 1 : 2, (!FileHelper.IsCADData(v.Path) && v.IsShow) ? 2 : 1, FileHelper.IsCADData(v.Path) ? -1:1},
                        parentNodeId: vectorNode.Id, tag: v);
                    }

                }

                treeDataList.EndUnboundLoad();
                treeDataList.ExpandAll();
                // Only the first object is loaded automatically, into scene 1, even if others were
                // stored with IsShow set.
                if (dataList.Count > 0)
                {
                    LoadDataEvent?.Invoke(new Dictionary<string, string>
                    {
                        {dataList[0].Path,dataList[0].Name }
                    },scenceIndex: 1);
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error("数据加载异常", ex);
            }
        }

        /// <summary>
        /// Adds a data node for each loaded layer under the category matching its type, skipping
        /// names already present there. The new cell codes reflect which scene the layer was shown
        /// in. Needs the category nodes from RefreshDataSource; without them parentNodeTemp is null
        /// and the lookup throws.
        /// </summary>
        public void AddLayersToNode(IEnumerable<IOsgLayer> layers,int showSceneIndex)
        {
            treeDataList.BeginUnboundLoad();
            List<TreeListNode> parentNodes = new List<TreeListNode>();
            foreach (var osgLayerTemp in layers)
            {
                TreeListNode parentNodeTemp = null;
                int imageIndex = -1;
                string path = "";
                // The layer's concrete type picks the category; CAD and vector layers share the
                // vector node.
                if (osgLayerTemp is ModelLayer modelLayer)
                {
                    parentNodeTemp = treeDataList.FindNode(n => $"{n.Tag}" == "三维模型");
                    path = modelLayer.FilePath;
                }
                else if (osgLayerTemp is VectorLayer vectorLayer)
                {
                    parentNodeTemp = treeDataList.FindNode(n => $"{n.Tag}" == "矢量数据");
                    path = vectorLayer.FilePath;
                }
                else if (osgLayerTemp is CADDataLayer cADDataLayer)
                {
                    parentNodeTemp = treeDataList.FindNode(n => $"{n.Tag}" == "矢量数据");
                    path = cADDataLayer.FilePath;
                }
                else if (osgLayerTemp is PointCloudLayer pointCloudLayer)
                {
                    parentNodeTemp = treeDataList.FindNode(n => $"{n.Tag}" == "点云数据");
                    path = pointCloudLayer.FilePath;
                }
                else if (osgLayerTemp is RasterLayer rasterLayer)
                {
                    parentNodeTemp = treeDataList.FindNode(n => $"{n.Tag}" == "影像数据");
                    path = rasterLayer.FilePath;
                }
                else
                {
                    // Unrecognised layer types go under the hidden label category, with an empty
                    // path.
                    parentNodeTemp = treeDataList.FindNode(n => $"{n.Tag}" == "标注信息");
                }

                // Duplicates are detected by Name among children of the same category only; the
                // same name under another category is still added.
                var nodeTemp = treeDataList.FindNode(n =>
                {
                    if (n.ParentNode != null && n.ParentNode.Id == parentNodeTemp.Id)
                    {
                        if (n.Tag is CheckObject existingObject)
                        {
                            return osgLayerTemp.Name.Equals(existingObject.Name);
                        }
                    }
                    return false;
                });

                if (nodeTemp != null) continue;

                // The new object gets IsShow true even when the layer is not visible, and no Id is
                // assigned.
                var checkObject = new CheckObject
                {
                    Name = osgLayerTemp.Name,
                    Path = path,
                    IsShow = true
                };

                // Example: a visible layer with showSceneIndex 2 gives colVisible 2, left 1 and
                // right 2; with -1 all three show it as visible. An invisible layer always gets 2,
                // 1, 1.
                int visibleIndex = (osgLayerTemp.Visible && (showSceneIndex == -1 || showSceneIndex == 1)) ? 1 : 2;
                int leftIndex = (osgLayerTemp.Visible && (showSceneIndex == 1 || showSceneIndex == -1)) ? 2 : 1;
                int rightIndex = (osgLayerTemp.Visible && (showSceneIndex == 2 || showSceneIndex == -1)) ? 2 : 1;
                // CAD layers get -1 in the right column, which matches no right-combo item.
                rightIndex = osgLayerTemp is CADDataLayer ? -1 : rightIndex;
                // imageIndex stays -1 for every layer, so data nodes get no node image.
                var node = treeDataList.AppendNode(new object[] { osgLayerTemp.Name,visibleIndex,leftIndex,rightIndex}, parentNodeId: parentNodeTemp.Id, imageIndex: imageIndex, selectImageIndex: imageIndex, stateImageIndex: imageIndex, tag: checkObject);
                if (!parentNodes.Contains(parentNodeTemp)) parentNodes.Add(parentNodeTemp);
            }
            // Each touched category is expanded once, after all appends.
            parentNodes.ForEach(v => v.ExpandAll());
            treeDataList.EndUnboundLoad();
        }

        /// <summary>
        /// Uses the focused node, not _clickNode. The remove item is offered only for objects with
        /// a blank Id; AddLayersToNode assigns no Id.
        /// </summary>
        private void PopupMenu1_Popup(object sender, EventArgs e)
        {
            var node = treeDataList.FocusedNode;
            var data = node.Tag as CheckObject;

            if (data != null)
            {
                btnRemoveData.Visibility = String.IsNullOrWhiteSpace(data.Id) ? BarItemVisibility.Always : BarItemVisibility.Never;
            }
            else
            {
                btnRemoveData.Visibility = BarItemVisibility.Never;
            }
        }

        #region 数据加载
        /// <summary>
        /// 打开数据
        /// </summary>
        void BtnOpenData_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Cancel aborts. Ignore loads into scene 2, and any other result loads into scene
                // 1.
                var optionResult = XtraMessageBoxEx.ShowQuestion3("是否加载数据到左侧窗口?", "确定", "右侧窗口", "取消");

                if (optionResult == DialogResult.Cancel) return;


                int scenceIndex = optionResult == DialogResult.Ignore ? 2 : 1;
                var loadInfo = new Dictionary<string, string>();

                foreach (var item in treeDataList.Selection)
                {
                    // The first selected node without a CheckObject tag ends the handler before
                    // the load call, although rows handled before it have already had their codes
                    // changed.
                    if (!(item.Tag is CheckObject data)) return;
                    loadInfo[data.Path] = data.Name;

                    data.IsShow = true;
                    // Scene 1 updates both the left column and colVisible; scene 2 updates only
                    // the right column.
                    if (scenceIndex == 1)
                    {
                        treeDataList.SetRowCellValue(item, colLeftOpen,2);
                        treeDataList.SetRowCellValue(item, colVisible, 1);
                    }
                    else
                    {
                        treeDataList.SetRowCellValue(item, colRightOpen, 2);
                    }
                }
                LoadDataEvent?.Invoke(loadInfo,scenceIndex:scenceIndex);
            }
            catch (Exception ex)
            {
                LogHelper.Error("数据源加载，打开数据错误", ex);
                XtraMessageBoxEx.ShowError("打开数据错误", ex);
            }

        }
        #endregion


        #region 关闭数据
        /// <summary>
        /// 关闭数据
        /// </summary>
        void BtnCloseData_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // A selected node without a CheckObject tag, or a null _clickNode, ends the loop;
                // rows closed before that stay closed.
                foreach (var item in treeDataList.Selection)
                {
                    if (_clickNode == null) return;
                    if (!(item.Tag is CheckObject data)) return;
                    // In child view, scene -1 closes the object wherever it is shown; otherwise
                    // only scene 1 is closed. All three cells are reset to their hidden codes
                    // either way.
                    CloseCheckObjectEvent?.Invoke(data.Name, data.Path,_showChildView?-1:1);
                    data.IsShow = false;

                    treeDataList.SetRowCellValue(item, colLeftOpen, 1);
                    treeDataList.SetRowCellValue(item, colRightOpen, 1);
                    treeDataList.SetRowCellValue(item, colVisible, 2);
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error("关闭数据错误", ex);
                XtraMessageBoxEx.ShowError("关闭数据错误", ex);
            }
        }
        #endregion

        #region 打开数据所在路径
        /// <summary>
        /// 打开数据所在路径
        /// </summary>
        void BtnOpenPath_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_clickNode == null) return;
                if (!(_clickNode.Tag is CheckObject data)) return;

                // GetDirectoryName returns null for a root path; Directory.Exists(null) is false,
                // so that case reaches the message.
                var path = Path.GetDirectoryName(data.Path);
                if (!Directory.Exists(path))
                {
                    XtraMessageBoxEx.Show("所选数据路径[" + path + "]无效");
                    return;
                }

                // Starting a process on a directory path opens it in the shell's file browser.
                Process.Start(path);
            }
            catch (Exception ex)
            {
                LogHelper.Error("数据源加载，打开数据所在路径错误", ex);
                XtraMessageBoxEx.ShowError("打开数据所在路径错误", ex);
            }
        }
        #endregion


        #region 复制数据路径
        /// <summary>
        /// 复制数据路径
        /// </summary>
        void BtnCopyPath_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_clickNode == null) return;
                if (!(_clickNode.Tag is CheckObject data)) return;

                var path = Path.GetDirectoryName(data.Path);
                // Copies the full data path, not the folder. Clipboard.SetText throws on a null or
                // empty string, which lands in the catch block.
                Clipboard.SetText(data.Path);

                XtraMessageBoxEx.Show("数据路径复制成功！");
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowError("复制数据路径异常", ex);
            }
        }
        #endregion

        private void BtnZoomTo_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_clickNode == null) return;
                if (!(_clickNode.Tag is CheckObject data)) return;

                // The empty tile name and omitted highlight flag leave those choices to the host's
                // defaults.
                ZoomToObjEvent?.Invoke(data.Name,data.Path,"",_showChildView?-1:1);
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowError("缩放到对象异常", ex);
            }
        }

        /// <summary>
        /// Removes the selected data nodes after telling the host. A non-CheckObject node in the
        /// selection ends the handler with nothing removed.
        /// </summary>
        private void BtnRemoveData_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var nodes = treeDataList.Selection;
                Dictionary<string, string> layers = new Dictionary<string, string>();
                var nodesRemoved = new List<TreeListNode>();
                foreach(var node in nodes)
                {
                    if(node==null) return;
                    if (!(node.Tag is CheckObject data)) return;
                    // Keyed by Name, unlike the load dictionaries keyed by Path, so two selected
                    // objects with the same name reach the host once while both nodes are deleted.
                    layers[data.Name] = data.Path;
                    nodesRemoved.Add(node);
                }

                if (layers.Count < 1)
                {
                    XtraMessageBoxEx.Show("请先选择需要移除的数据。");
                    return;
                }
                // The host is notified before the nodes are deleted, so handlers can still see
                // them in the tree.
                RemoveCheckObjectEvent?.Invoke(layers);
                treeDataList.BeginUpdate();
                nodesRemoved.ForEach(n => treeDataList.DeleteNode(n));
                treeDataList.EndUpdate();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowError("缩放到对象异常", ex);
            }
        }

        /// <summary>
        /// Supplies the data path as the tooltip of any cell of a data row, marking the text in red
        /// when the path is missing.
        /// </summary>
        private void ToolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            try
            {
                if (!(e.SelectedControl is TreeList tree)) return;
                TreeListHitInfo hit = tree.CalcHitInfo(e.ControlMousePosition);
                if (hit.Node != null && hit.HitInfoType != HitInfoType.None && hit.HitInfoType != HitInfoType.Empty)
                {
                    if (!(hit.Node.Tag is CheckObject tag)) return;
                    // The cell info object keys the tooltip to this node and column, so moving to
                    // another cell refreshes it.
                    object obj = new TreeListCellToolTipInfo(hit.Node, hit.Column, null);

                    var path = tag.Path;
                    // AllowHtmlText lets the <color> tag render; a blank path also counts as
                    // missing.
                    path = !String.IsNullOrWhiteSpace(path) && (File.Exists(path) || Directory.Exists(path)) ? path : "<color=red>数据不存在：</color>" + path;
                    e.Info = new ToolTipControlInfo(obj: obj, text: path) { AllowHtmlText = DefaultBoolean.True };
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("数据源加载，悬浮提示错误", ex);
            }
        }
        #endregion

        /// <summary>
        /// Returns the objects of checked nodes only; checking is vetoed for missing data in
        /// TreeDataList_BeforeCheckNode.
        /// </summary>
        public List<CheckObject> GetSelectObject()
        {
            var list = new List<CheckObject>();
            var nodes = treeDataList.GetAllCheckedNodes();
            foreach (var node in nodes)
            {
                if (node == null) continue;
                if (!(node.Tag is CheckObject temp)) continue;
                list.Add(temp);
            }

            return list;
        }

        /// <summary>
        /// Every data node in the tree, including those under the hidden label category.
        /// </summary>
        public List<CheckObject> GetAllObject()
        {
            var list = new List<CheckObject>();
            var nodes = treeDataList.GetNodeList();
            foreach (var node in nodes)
            {
                if (node == null) continue;
                if (!(node.Tag is CheckObject temp)) continue;
                list.Add(temp);
            }

            return list;
        }

        /// <summary>
        /// Matches by exact, case-sensitive Name across all categories.
        /// </summary>
        public bool ContainsData(string name)
        {
            foreach (var n in treeDataList.GetNodeList())
            {
                if (!(n.Tag is CheckObject checkObject)) continue;
                if (checkObject.Name.Equals(name)) return true;
            }
            return false;
        }
    }
}
