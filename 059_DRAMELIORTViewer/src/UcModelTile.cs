/*
 * A DevExpress tree list lets the user show or hide the child nodes of one model layer, toggle
 * their bounding boxes and zoom to them; the actual scene work happens in whoever subscribes to
 * the public delegates. SwitchModel must run first: it stores the layer and fills one row per
 * child of the layer's Switch node, tagging each row with its osg Node. Clicks on the visibility
 * and outline columns flip the clicked row's icon, copy that new icon onto every selected row, and
 * then raise a single event carrying the lists of names to show and to hide. The cell's state is
 * read from which image in imgModelVisible it holds. Image indices follow the order of the Add
 * calls in InitializeComponent: 0 show, 1 hide, 2 show outline, 3 hide outline, 5 locate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DRAMELIO.Frame.UI;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DRAMELIO.RT.OsgData.Entity;
using Osg;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Imaging;
using DRAMELIO.RT.Viewer.Properties;

namespace DRAMELIO.RT.Viewer
{
    public class UcModelTile : DevExpress.XtraEditors.XtraUserControl
    {
        private ModelLayer _modelLayer;

        /// <summary>
        /// Index of the scene most recently passed to SwitchModel, which defaults to -1 when the
        /// caller gives none.
        /// </summary>
        public int ScenceIndex;
        public event DataIsLoad DataIsLoadEvent;
        public ShowHideLayerChildNode ShowHideLayerChildNodeEvent;
        public ZoomTo ZoomToEvent;
        public DeleteModel DeleteModelEvent;
        public ShowOrHideBoundingBox ShowOrHideBoundingBoxEvent;
        /// <summary>
        /// Selection count after the last SelectionChanged pass, used to tell whether the user
        /// added a row to the selection or removed one.
        /// </summary>
        private int _selectedCount = 0;
        private System.ComponentModel.IContainer components = null;

        public UcModelTile()
        {
            InitializeComponent();
            InitEvent();
        }

        public void InitEvent()
        {
            treeList1.RowClick += new RowClickEventHandler(TreeList1_RowClick);
            treeList1.RowCellClick += new RowCellClickEventHandler(TreeList1_RowCellClick);
            treeList1.SelectionChanged += TreeList1_SelectionChanged;
        }

        /// <summary>
        /// A left double-click collapses any multi-selection down to the clicked row and focuses
        /// it.
        /// </summary>
        private void TreeList1_RowClick(object sender, RowClickEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left && e.Clicks == 2)
                {
                    treeList1.ClearSelection();
                    treeList1.SelectNode(e.Node);
                    treeList1.FocusedNode = e.Node;
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("节点单击异常", ex);
            }
        }

        /// <summary>
        /// Column actions are chosen by comparing the clicked column's FieldName, so renaming a
        /// FieldName in the designer silently disables that action.
        /// </summary>
        private void TreeList1_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            try
            {
                if (colName.FieldName.Equals(e.Column.FieldName) && e.Button == MouseButtons.Left)
                {
                    TreeListNode treeListNode = treeList1.FocusedNode;
                    treeList1.ClearSelection();
                    treeList1.SelectNode(treeListNode);
                }
                if (colVisible.FieldName.Equals(e.Column.FieldName) && e.Button == MouseButtons.Left)
                {
                    if (_modelLayer == null) return;
                    // Visibility is decided by the clicked row alone. If that row shows image 0,
                    // every selected row gets image 1 and its name goes to hideList, even if some
                    // of those rows were already hidden.
                    bool visible = treeList1.GetRowCellValue(e.Node, colVisible).Equals(imgModelVisible.GetImage(0));
                    System.Drawing.Image img = visible ? imgModelVisible.GetImage(1) : imgModelVisible.GetImage(0);
                    bool isChecked = !visible;

                    TreeListMultiSelection listMulti = treeList1.Selection;
                    List<string> showList = new List<string>();
                    List<string> hideList = new List<string>();
                    treeList1.BeginUpdate();
                    foreach (var item in listMulti)
                    {
                        item.SetValue(colVisible, img);
                        // Rows are read through Tag, which SwitchModel sets to the child Node, so
                        // the names match the Switch children.
                        if (!isChecked) hideList.Add((item.Tag as Node).Name);
                        if (isChecked) showList.Add((item.Tag as Node).Name);
                    }
                    treeList1.EndUpdate();
                    ShowHideLayerChildNodeEvent?.Invoke(_modelLayer.Name, showList, hideList);
                }
                else if (colOutline.FieldName.Equals(e.Column.FieldName) && e.Button == MouseButtons.Left)
                {
                    // Uses the same toggle as the visibility column, with image 2 meaning the
                    // outline is shown and image 3 meaning it is hidden.
                    bool visible = treeList1.GetRowCellValue(e.Node, colOutline).Equals(imgModelVisible.GetImage(2));
                    System.Drawing.Image img = visible ? imgModelVisible.GetImage(3) : imgModelVisible.GetImage(2);
                    bool isChecked = !visible;

                    TreeListMultiSelection listMulti = treeList1.Selection;
                    List<string> boundingShowList = new List<string>();
                    List<string> boundingHideList = new List<string>();
                    treeList1.BeginUpdate();
                    foreach (var item in listMulti)
                    {
                        item.SetValue(colOutline, img);
                        if (!isChecked) boundingHideList.Add((item.Tag as Node).Name);
                        if (isChecked) boundingShowList.Add((item.Tag as Node).Name);
                    }
                    treeList1.EndUpdate();
                    // The event also passes the layer file path, because SwitchModel builds
                    // bounding-box keys from FilePath and the child name.
                    ShowOrHideBoundingBoxEvent?.Invoke(_modelLayer.Name, _modelLayer.FilePath, boundingShowList, boundingHideList);
                }
                else if (colLocate.FieldName.Equals(e.Column.FieldName) && e.Button == MouseButtons.Left)
                {
                    Node node = e.Node.Tag as Node;
                    if (node == null) return;
                    ZoomToEvent?.Invoke(_modelLayer.Name, node.Name);
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("单击异常", ex);
            }
        }

        /// <summary>
        /// Keeps the most recently added row in step with the change. It re-selects that row when
        /// the count grew or only one row is selected, and otherwise unselects it.
        /// </summary>
        private void TreeList1_SelectionChanged(object sender, EventArgs e)
        {
            if (treeList1.Selection.Count < 1) return;

            // The handler is unsubscribed while it calls SelectNode or UnselectNode, so those
            // calls cannot re-enter it recursively.
            treeList1.SelectionChanged -= TreeList1_SelectionChanged;

            TreeListNode nNode = treeList1.Selection[treeList1.Selection.Count - 1];
            if (treeList1.Selection.Count > _selectedCount || treeList1.Selection.Count == 1)
            {
                treeList1.SelectNode(nNode);
            }
            else
            {
                treeList1.UnselectNode(nNode);
            }
            treeList1.SelectionChanged += TreeList1_SelectionChanged;
            _selectedCount = treeList1.Selection.Count;
        }

        /// <summary>
        /// If the layer is not a ModelLayer, the tree is cleared and _modelLayer is set to null;
        /// the click handlers then do nothing for the visibility column.
        /// </summary>
        public void SwitchModel(IOsgLayer osgLayer, int scenceIndex = -1)
        {
            ScenceIndex = scenceIndex;
            var modelLayer = osgLayer as ModelLayer;
            if (modelLayer == null)
            {
                _modelLayer = null;
                treeList1.ClearNodes();
                return;
            }
            try
            {
                _modelLayer = modelLayer;
                treeList1.ClearNodes();
                Switch switchNode = null;
                if (modelLayer.CurrentNode != null)
                {
                    switchNode = modelLayer.CurrentNode;
                }
                else if (System.IO.File.Exists(modelLayer.FilePath) || System.IO.Directory.Exists(modelLayer.FilePath))
                {
                    IOsgLayer newModelLayer = OsgLayerCollection.CreateOsgLayerFormPath(modelLayer.FilePath, "", null, null);
                    switchNode = newModelLayer.CurrentNode;
                    switchNode.Name = modelLayer.Name;
                    modelLayer.CurrentNode = switchNode;
                }
                else
                {
                    throw new Exception("数据[" + modelLayer.FilePath + "]不存在");
                }
                // A layer created from the path can still yield no Switch node; in that case the
                // tree is left empty.
                if (switchNode == null) return;
                treeList1.BeginUpdate();
                for (uint j = 0; j < switchNode.NumChildren; j++)
                {
                    Node child = switchNode.GetChild(j);
                    // The child's on/off value in the Switch node selects the initial visibility
                    // icon.
                    var visible = switchNode.GetValue(j);
                    // Asks the subscriber whether a bounding box is already loaded, using a key
                    // such as "C:\m\a.osgb_Roof_boundingBox" for file "C:\m\a.osgb" and child
                    // "Roof".
                    var hasBoundingBox = DataIsLoadEvent.Invoke(modelLayer.FilePath + "_" + child.Name + "_boundingBox");
                    treeList1.AppendNode(new object[]
                    {
                        child.Name,
                        visible ? imgModelVisible.GetImage(0) : imgModelVisible.GetImage(1),
                        imgModelVisible.GetImage(5),
                        hasBoundingBox ? imgModelVisible.GetImage(2) : imgModelVisible.GetImage(3)
                    }, -1, -1, -1, -1, child);
                }
                treeList1.EndUpdate();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("模型节点信息加载异常", ex);
            }
        }

        #region Designer
        /// <summary>
        /// Column FieldNames and the order of the image Adds are relied on by the click handlers
        /// and SwitchModel, so both must be kept in step when editing here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcModelTile));
            treeList1 = new DevExpress.XtraTreeList.TreeList();
            colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            colVisible = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            colLocate = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            repositoryItemPictureEditLocate = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            colOutline = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            repositoryItemPictureEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            imgModelVisible = new DevExpress.Utils.SvgImageCollection();
            ((System.ComponentModel.ISupportInitialize)(treeList1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemPictureEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemPictureEditLocate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemPictureEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(imgModelVisible)).BeginInit();
            SuspendLayout();
            // 
            // treeList1
            // 
            treeList1.Appearance.FocusedRow.BackColor = Color.LightSkyBlue;
            treeList1.Appearance.FocusedRow.Options.UseBackColor = true;
            treeList1.Appearance.SelectedRow.BackColor = Color.LightSkyBlue;
            treeList1.Appearance.SelectedRow.Options.UseBackColor = true;
            treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { colName, colVisible, colLocate, colOutline });
            treeList1.Dock = DockStyle.Fill;
            treeList1.Location = new System.Drawing.Point(0, 0);
            treeList1.Name = "treeList1";
            treeList1.OptionsSelection.EnableAppearanceFocusedCell = false;
            treeList1.OptionsSelection.MultiSelect = true;
            treeList1.OptionsSelection.MultiSelectMode = DevExpress.XtraTreeList.TreeListMultiSelectMode.RowSelect;
            treeList1.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.Default;
            treeList1.OptionsView.ShowColumns = false;
            treeList1.OptionsView.ShowVertLines = false;
            treeList1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { repositoryItemPictureEdit1, repositoryItemPictureEdit2, repositoryItemPictureEditLocate });
            treeList1.Size = new System.Drawing.Size(322, 607);
            treeList1.TabIndex = 0;
            // 
            // colName
            // 
            colName.Caption = "名称";
            colName.FieldName = "Name";
            colName.MinWidth = 84;
            colName.Name = "colName";
            colName.OptionsColumn.AllowEdit = false;
            colName.Visible = true;
            colName.VisibleIndex = 0;
            colName.Width = 184;
            // 
            // colVisible
            // 
            colVisible.AppearanceCell.Options.UseTextOptions = true;
            colVisible.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            colVisible.AppearanceHeader.Options.UseTextOptions = true;
            colVisible.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            colVisible.Caption = "显隐";
            colVisible.ColumnEdit = repositoryItemPictureEdit1;
            colVisible.FieldName = "Visible";
            colVisible.MaxWidth = 30;
            colVisible.MinWidth = 30;
            colVisible.Name = "colVisible";
            colVisible.OptionsColumn.AllowEdit = false;
            colVisible.OptionsColumn.FixedWidth = true;
            colVisible.Visible = true;
            colVisible.VisibleIndex = 1;
            colVisible.Width = 30;
            // 
            // repositoryItemPictureEdit1
            // 
            repositoryItemPictureEdit1.Name = "repositoryItemPictureEdit1";
            // 
            // colLocate
            // 
            colLocate.Caption = "定位";
            colLocate.ColumnEdit = repositoryItemPictureEditLocate;
            colLocate.FieldName = "定位";
            colLocate.Name = "colLocate";
            colLocate.OptionsColumn.AllowEdit = false;
            colLocate.OptionsColumn.FixedWidth = true;
            colLocate.Visible = true;
            colLocate.VisibleIndex = 2;
            // 
            // repositoryItemPictureEditLocate
            // 
            repositoryItemPictureEditLocate.Name = "repositoryItemPictureEditLocate";
            // 
            // colOutline
            // 
            colOutline.Caption = "轮廓";
            colOutline.ColumnEdit = repositoryItemPictureEdit2;
            colOutline.FieldName = "Outline";
            colOutline.MaxWidth = 30;
            colOutline.MinWidth = 30;
            colOutline.Name = "colOutline";
            colOutline.OptionsColumn.AllowEdit = false;
            colOutline.OptionsColumn.FixedWidth = true;
            colOutline.Visible = true;
            colOutline.VisibleIndex = 3;
            colOutline.Width = 30;
            // 
            // repositoryItemPictureEdit2
            // 
            repositoryItemPictureEdit2.Name = "repositoryItemPictureEdit2";
            // 
            // imgModelVisible
            // 
            imgModelVisible.Add("显示", "显示", typeof(Properties.Resources));
            imgModelVisible.Add("隐藏", "隐藏", typeof(Properties.Resources));
            imgModelVisible.Add("显示轮廓", "显示轮廓", typeof(Properties.Resources));
            imgModelVisible.Add("隐藏轮廓", "隐藏轮廓", typeof(Properties.Resources));
            imgModelVisible.Add("空白", "空白", typeof(Properties.Resources));
            imgModelVisible.Add("定位", (DevExpress.Utils.Svg.SvgImage)resources.GetObject("imgModelVisible.定位"));
            // 
            // UcModelTile
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(treeList1);
            Name = "UcModelTile";
            Size = new System.Drawing.Size(322, 607);
            ((System.ComponentModel.ISupportInitialize)(treeList1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemPictureEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemPictureEditLocate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemPictureEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(imgModelVisible)).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// The components container is disposed only on an explicit dispose, before the base class
        /// releases the tree list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Designer

        #region 成员

        /// <summary>
        /// Returns whether the data identified by the given key is already loaded; SwitchModel uses
        /// this to pick the outline icon.
        /// </summary>
        public delegate bool DataIsLoad(string dataName);

        /// <summary>
        /// Receives the layer name plus the child node names that were just switched on or off.
        /// </summary>
        public delegate void ShowHideLayerChildNode(string dataName, List<string> showNodeName,List<string> hideNodeName);

        /// <summary>
        /// Receives the layer name and the name of the child node to zoom to.
        /// </summary>
        public delegate void ZoomTo(string dataName,string tileName="");

        public delegate void DeleteModel(string dataName,string path);

        /// <summary>
        /// Receives the layer name, its file path and the child names whose bounding boxes should
        /// be shown or hidden.
        /// </summary>
        public delegate void ShowOrHideBoundingBox(string name, string path, List<string> showChildNodeName, List<string> hideChildNodeName);

        private DevExpress.XtraTreeList.TreeList treeList1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colVisible;
        private DevExpress.Utils.SvgImageCollection imgModelVisible;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colOutline;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colLocate;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEditLocate;
        #endregion 成员
    }
}
