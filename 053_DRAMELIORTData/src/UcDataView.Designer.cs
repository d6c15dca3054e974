namespace DRAMELIO.RT.Data
{
    partial class UcDataView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcDataView));
            this.svgImageCollection1 = new DevExpress.Utils.SvgImageCollection(this.components);
            this.treeDataList = new DevExpress.XtraTreeList.TreeList();
            this.colData = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colVisible = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemImageComboBoxVisble = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.colLeftOpen = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemImageComboBoxLeft = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.colRightOpen = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemImageComboBoxRight = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.mainPopMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.btnOpenData = new DevExpress.XtraBars.BarButtonItem();
            this.btnCloseData = new DevExpress.XtraBars.BarButtonItem();
            this.btnRemoveData = new DevExpress.XtraBars.BarButtonItem();
            this.btnOpenPath = new DevExpress.XtraBars.BarButtonItem();
            this.btnCopyPath = new DevExpress.XtraBars.BarButtonItem();
            this.btnZoomTo = new DevExpress.XtraBars.BarButtonItem();
            this.btnOpenAttrTable = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.btnRepairDataSource = new DevExpress.XtraBars.BarButtonItem();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.svgImageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeDataList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxVisble)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainPopMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // svgImageCollection1
            // 
            this.svgImageCollection1.ImageSize = new System.Drawing.Size(20, 20);
            this.svgImageCollection1.Add("单体数据", "单体数据", typeof(global::DRAMELIO.RT.Data.Properties.Resources));
            this.svgImageCollection1.Add("几何数据", "几何数据", typeof(global::DRAMELIO.RT.Data.Properties.Resources));
            this.svgImageCollection1.Add("标注图层", "标注图层", typeof(global::DRAMELIO.RT.Data.Properties.Resources));
            this.svgImageCollection1.Add("其它图层", "其它图层", typeof(global::DRAMELIO.RT.Data.Properties.Resources));
            this.svgImageCollection1.Add("检查意见", "检查意见", typeof(global::DRAMELIO.RT.Data.Properties.Resources));
            this.svgImageCollection1.Add("精度检测", "精度检测", typeof(global::DRAMELIO.RT.Data.Properties.Resources));
            this.svgImageCollection1.Add("osgb", "osgb", typeof(global::DRAMELIO.RT.Data.Properties.Resources));
            this.svgImageCollection1.Add("三维模型1", "三维模型", typeof(global::DRAMELIO.RT.Data.Properties.Resources));
            this.svgImageCollection1.Add("矢量数据1", "矢量数据", typeof(global::DRAMELIO.RT.Data.Properties.Resources));
            this.svgImageCollection1.Add("点云数据", "点云数据", typeof(global::DRAMELIO.RT.Data.Properties.Resources));
            this.svgImageCollection1.Add("影像数据", "影像", typeof(global::DRAMELIO.RT.Data.Properties.Resources));
            // 
            // treeDataList
            // 
            this.treeDataList.Appearance.FocusedRow.BackColor = System.Drawing.Color.LightSkyBlue;
            this.treeDataList.Appearance.FocusedRow.BorderColor = System.Drawing.Color.Black;
            this.treeDataList.Appearance.FocusedRow.Options.UseBackColor = true;
            this.treeDataList.Appearance.FocusedRow.Options.UseBorderColor = true;
            this.treeDataList.Appearance.SelectedRow.BackColor = System.Drawing.Color.LightSkyBlue;
            this.treeDataList.Appearance.SelectedRow.BackColor2 = System.Drawing.Color.LightSkyBlue;
            this.treeDataList.Appearance.SelectedRow.Options.UseBackColor = true;
            this.treeDataList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colData,
            this.colVisible,
            this.colLeftOpen,
            this.colRightOpen});
            this.treeDataList.ColumnsImageList = this.svgImageCollection1;
            this.treeDataList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeDataList.Font = new System.Drawing.Font("Tahoma", 9F);
            this.treeDataList.Location = new System.Drawing.Point(0, 0);
            this.treeDataList.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.treeDataList.MinWidth = 17;
            this.treeDataList.Name = "treeDataList";
            this.treeDataList.OptionsBehavior.AutoScrollOnSorting = false;
            this.treeDataList.OptionsCustomization.AllowSort = false;
            this.treeDataList.OptionsSelection.MultiSelect = true;
            this.treeDataList.OptionsSelection.MultiSelectMode = DevExpress.XtraTreeList.TreeListMultiSelectMode.CellSelect;
            this.treeDataList.OptionsView.ColumnHeaderAutoHeight = DevExpress.Utils.DefaultBoolean.True;
            this.treeDataList.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.treeDataList.OptionsView.ShowColumns = false;
            this.treeDataList.OptionsView.ShowFirstLines = false;
            this.treeDataList.OptionsView.ShowHorzLines = false;
            this.treeDataList.OptionsView.ShowIndicator = false;
            this.treeDataList.OptionsView.ShowVertLines = false;
            this.treeDataList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemImageComboBoxVisble,
            this.repositoryItemImageComboBoxLeft,
            this.repositoryItemImageComboBoxRight});
            this.treeDataList.RowHeight = 20;
            this.treeDataList.SelectImageList = this.svgImageCollection1;
            this.treeDataList.Size = new System.Drawing.Size(233, 528);
            this.treeDataList.TabIndex = 0;
            this.treeDataList.ToolTipController = this.toolTipController1;
            this.treeDataList.TreeLevelWidth = 16;
            // 
            // colData
            // 
            this.colData.Caption = "数据源";
            this.colData.FieldName = "数据源";
            this.colData.MinWidth = 17;
            this.colData.Name = "colData";
            this.colData.OptionsColumn.AllowEdit = false;
            this.colData.Visible = true;
            this.colData.VisibleIndex = 0;
            this.colData.Width = 173;
            // 
            // colVisible
            // 
            this.colVisible.Caption = "显示";
            this.colVisible.ColumnEdit = this.repositoryItemImageComboBoxVisble;
            this.colVisible.FieldName = "colVisible";
            this.colVisible.MaxWidth = 30;
            this.colVisible.MinWidth = 30;
            this.colVisible.Name = "colVisible";
            this.colVisible.OptionsColumn.AllowEdit = false;
            this.colVisible.Visible = true;
            this.colVisible.VisibleIndex = 1;
            this.colVisible.Width = 30;
            // 
            // repositoryItemImageComboBoxVisble
            // 
            this.repositoryItemImageComboBoxVisble.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", "\"\"", 0),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 1, 1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 2, 2)});
            this.repositoryItemImageComboBoxVisble.Name = "repositoryItemImageComboBoxVisble";
            this.repositoryItemImageComboBoxVisble.SmallImages = this.imageCollection1;
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "透明.png");
            this.imageCollection1.Images.SetKeyName(1, "显示_16px.png");
            this.imageCollection1.Images.SetKeyName(2, "隐藏_16px.png");
            this.imageCollection1.Images.SetKeyName(3, "删除.png");
            this.imageCollection1.Images.SetKeyName(4, "左边隐藏_16px.png");
            this.imageCollection1.Images.SetKeyName(5, "右边隐藏_16px.png");
            this.imageCollection1.Images.SetKeyName(6, "左边显示_16px.png");
            this.imageCollection1.Images.SetKeyName(7, "右边显示_16px.png");
            // 
            // colLeftOpen
            // 
            this.colLeftOpen.Caption = "左侧打开";
            this.colLeftOpen.ColumnEdit = this.repositoryItemImageComboBoxLeft;
            this.colLeftOpen.FieldName = "LeftOpen";
            this.colLeftOpen.Name = "colLeftOpen";
            this.colLeftOpen.OptionsColumn.AllowEdit = false;
            this.colLeftOpen.Width = 70;
            // 
            // repositoryItemImageComboBoxLeft
            // 
            this.repositoryItemImageComboBoxLeft.AutoHeight = false;
            this.repositoryItemImageComboBoxLeft.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 1, 4),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 2, 6),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 3, 1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 4, 2)});
            this.repositoryItemImageComboBoxLeft.Name = "repositoryItemImageComboBoxLeft";
            this.repositoryItemImageComboBoxLeft.SmallImages = this.imageCollection1;
            // 
            // colRightOpen
            // 
            this.colRightOpen.Caption = "右侧打开";
            this.colRightOpen.ColumnEdit = this.repositoryItemImageComboBoxRight;
            this.colRightOpen.FieldName = "RightOpen";
            this.colRightOpen.Name = "colRightOpen";
            this.colRightOpen.OptionsColumn.AllowEdit = false;
            this.colRightOpen.Width = 70;
            // 
            // repositoryItemImageComboBoxRight
            // 
            this.repositoryItemImageComboBoxRight.AutoHeight = false;
            this.repositoryItemImageComboBoxRight.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 1, 5),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 2, 7)});
            this.repositoryItemImageComboBoxRight.Name = "repositoryItemImageComboBoxRight";
            this.repositoryItemImageComboBoxRight.SmallImages = this.imageCollection1;
            // 
            // mainPopMenu
            // 
            this.mainPopMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnOpenData),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCloseData),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnRemoveData),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnOpenPath),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCopyPath),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnZoomTo),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnOpenAttrTable)});
            this.mainPopMenu.Manager = this.barManager1;
            this.mainPopMenu.Name = "mainPopMenu";
            // 
            // btnOpenData
            // 
            this.btnOpenData.Caption = "打开数据";
            this.btnOpenData.Id = 6;
            this.btnOpenData.Name = "btnOpenData";
            // 
            // btnCloseData
            // 
            this.btnCloseData.Caption = "关闭数据";
            this.btnCloseData.Id = 7;
            this.btnCloseData.Name = "btnCloseData";
            // 
            // btnRemoveData
            // 
            this.btnRemoveData.Caption = "移除数据";
            this.btnRemoveData.Id = 16;
            this.btnRemoveData.Name = "btnRemoveData";
            // 
            // btnOpenPath
            // 
            this.btnOpenPath.Caption = "打开数据位置";
            this.btnOpenPath.Id = 4;
            this.btnOpenPath.Name = "btnOpenPath";
            // 
            // btnCopyPath
            // 
            this.btnCopyPath.Caption = "复制数据路径";
            this.btnCopyPath.Id = 8;
            this.btnCopyPath.Name = "btnCopyPath";
            // 
            // btnZoomTo
            // 
            this.btnZoomTo.Caption = "缩放到对象";
            this.btnZoomTo.Id = 13;
            this.btnZoomTo.Name = "btnZoomTo";
            // 
            // btnOpenAttrTable
            // 
            this.btnOpenAttrTable.Caption = "打开属性表";
            this.btnOpenAttrTable.Id = 17;
            this.btnOpenAttrTable.Name = "btnOpenAttrTable";
            this.btnOpenAttrTable.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnOpenPath,
            this.btnOpenData,
            this.btnCloseData,
            this.btnCopyPath,
            this.btnRepairDataSource,
            this.btnZoomTo,
            this.btnRemoveData,
            this.btnOpenAttrTable});
            this.barManager1.MaxItemId = 18;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlTop.Size = new System.Drawing.Size(233, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 528);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlBottom.Size = new System.Drawing.Size(233, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 528);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(233, 0);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 528);
            // 
            // btnRepairDataSource
            // 
            this.btnRepairDataSource.Caption = "修改数据源";
            this.btnRepairDataSource.Id = 10;
            this.btnRepairDataSource.Name = "btnRepairDataSource";
            this.btnRepairDataSource.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // bar1
            // 
            this.bar1.BarName = "Custom 2";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.Text = "Custom 2";
            // 
            // UcDataView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeDataList);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UcDataView";
            this.Size = new System.Drawing.Size(233, 528);
            ((System.ComponentModel.ISupportInitialize)(this.svgImageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeDataList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxVisble)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainPopMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.Utils.SvgImageCollection svgImageCollection1;
        private DevExpress.XtraTreeList.TreeList treeDataList;
        private DevExpress.XtraBars.PopupMenu mainPopMenu;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem btnOpenPath;
        private DevExpress.XtraBars.BarButtonItem btnOpenData;
        private DevExpress.XtraBars.BarButtonItem btnCloseData;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colData;
        private DevExpress.XtraBars.BarButtonItem btnCopyPath;
        private DevExpress.XtraBars.BarButtonItem btnRepairDataSource;
        private DevExpress.XtraBars.BarButtonItem btnZoomTo;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colVisible;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBoxVisble;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colLeftOpen;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBoxLeft;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colRightOpen;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBoxRight;
        private DevExpress.XtraBars.BarButtonItem btnRemoveData;
        private DevExpress.XtraBars.BarButtonItem btnOpenAttrTable;
    }
}
