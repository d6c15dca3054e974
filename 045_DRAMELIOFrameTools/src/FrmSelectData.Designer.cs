namespace DRAMELIO.Frame.Tools
{
    partial class FrmSelectData
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// 设计器支持所需的方法。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSelectData));
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.BreadCrumbNode breadCrumbNode1 = new DevExpress.XtraEditors.BreadCrumbNode();
            DevExpress.XtraEditors.BreadCrumbNode breadCrumbNode2 = new DevExpress.XtraEditors.BreadCrumbNode();
            this.gridListView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridControl = new DevExpress.XtraGrid.GridControl();
            this.winExplorerView = new DevExpress.XtraGrid.Views.WinExplorer.WinExplorerView();
            this.columnName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnPath = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnCheck = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnGroup = new DevExpress.XtraGrid.Columns.GridColumn();
            this.columnImage = new DevExpress.XtraGrid.Columns.GridColumn();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.txtFileName = new DevExpress.XtraEditors.TextEdit();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.navBar = new DevExpress.XtraNavBar.NavBarControl();
            this.navBarGroup1 = new DevExpress.XtraNavBar.NavBarGroup();
            this.navGeoDb = new DevExpress.XtraNavBar.NavBarItem();
            this.navRaster = new DevExpress.XtraNavBar.NavBarItem();
            this.navCustomFilter = new DevExpress.XtraNavBar.NavBarItem();
            this.navFolder = new DevExpress.XtraNavBar.NavBarItem();
            this.navAll = new DevExpress.XtraNavBar.NavBarItem();
            this.navDesktop = new DevExpress.XtraNavBar.NavBarItem();
            this.navDocument = new DevExpress.XtraNavBar.NavBarItem();
            this.navComputer = new DevExpress.XtraNavBar.NavBarItem();
            this.navNetworkDisk = new DevExpress.XtraNavBar.NavBarItem();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnNavigationHistory = new DevExpress.XtraEditors.LabelControl();
            this.imgs = new DevExpress.Utils.ImageCollection(this.components);
            this.cbViewStyle = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.btnUpTo = new DevExpress.XtraEditors.LabelControl();
            this.imgArrows = new DevExpress.Utils.ImageCollection(this.components);
            this.btnForward = new DevExpress.XtraEditors.LabelControl();
            this.btnBack = new DevExpress.XtraEditors.LabelControl();
            this.EditSearch = new DevExpress.XtraEditors.ButtonEdit();
            this.editBreadCrumb = new DevExpress.XtraEditors.BreadCrumbEdit();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.navigationMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.gridListView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.winExplorerView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtFileName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.navBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbViewStyle.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgArrows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EditSearch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editBreadCrumb.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.navigationMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridListView
            // 
            this.gridListView.ActiveFilterEnabled = false;
            this.gridListView.GridControl = this.gridControl;
            this.gridListView.Name = "gridListView";
            this.gridListView.OptionsBehavior.Editable = false;
            this.gridListView.OptionsBehavior.ReadOnly = true;
            this.gridListView.OptionsCustomization.AllowSort = false;
            this.gridListView.OptionsFilter.AllowFilterEditor = false;
            this.gridListView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridListView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridListView.OptionsView.ShowGroupPanel = false;
            this.gridListView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridListView.OptionsView.ShowIndicator = false;
            this.gridListView.OptionsView.ShowPreviewRowLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridListView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            // 
            // gridControl
            // 
            this.gridControl.Anchor = System.Windows.Forms.AnchorStyles.Top;
            gridLevelNode1.LevelTemplate = this.gridListView;
            gridLevelNode1.RelationName = "Level1";
            this.gridControl.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this.gridControl.Location = new System.Drawing.Point(130, 49);
            this.gridControl.MainView = this.winExplorerView;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new System.Drawing.Size(838, 420);
            this.gridControl.TabIndex = 2;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.winExplorerView,
            this.gridListView});
            // 
            // winExplorerView
            // 
            this.winExplorerView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.winExplorerView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.columnName,
            this.columnPath,
            this.columnCheck,
            this.columnGroup,
            this.columnImage});
            this.winExplorerView.ColumnSet.CheckBoxColumn = this.columnCheck;
            this.winExplorerView.ColumnSet.DescriptionColumn = this.columnPath;
            this.winExplorerView.ColumnSet.ExtraLargeImageColumn = this.columnImage;
            this.winExplorerView.ColumnSet.LargeImageColumn = this.columnImage;
            this.winExplorerView.ColumnSet.MediumImageColumn = this.columnImage;
            this.winExplorerView.ColumnSet.SmallImageColumn = this.columnImage;
            this.winExplorerView.ColumnSet.TextColumn = this.columnName;
            this.winExplorerView.GridControl = this.gridControl;
            this.winExplorerView.Name = "winExplorerView";
            this.winExplorerView.OptionsBehavior.Editable = false;
            this.winExplorerView.OptionsSelection.AllowMarqueeSelection = true;
            this.winExplorerView.OptionsSelection.ItemSelectionMode = DevExpress.XtraGrid.Views.WinExplorer.IconItemSelectionMode.Click;
            this.winExplorerView.OptionsSelection.MultiSelect = true;
            this.winExplorerView.OptionsView.ImageLayoutMode = DevExpress.Utils.Drawing.ImageLayoutMode.Stretch;
            this.winExplorerView.OptionsView.ItemHoverBordersShowMode = DevExpress.XtraGrid.WinExplorer.ItemHoverBordersShowMode.Always;
            this.winExplorerView.OptionsView.Style = DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.List;
            this.winExplorerView.OptionsViewStyles.List.FitSelectionToColumnWidth = true;
            // 
            // columnName
            // 
            this.columnName.Caption = "名称";
            this.columnName.FieldName = "Name";
            this.columnName.Name = "columnName";
            this.columnName.OptionsColumn.FixedWidth = true;
            this.columnName.Visible = true;
            this.columnName.VisibleIndex = 0;
            // 
            // columnPath
            // 
            this.columnPath.Caption = "路径";
            this.columnPath.FieldName = "Path";
            this.columnPath.MaxWidth = 10000;
            this.columnPath.Name = "columnPath";
            this.columnPath.Visible = true;
            this.columnPath.VisibleIndex = 0;
            // 
            // columnCheck
            // 
            this.columnCheck.Caption = "columnCheck";
            this.columnCheck.FieldName = "IsCheck";
            this.columnCheck.Name = "columnCheck";
            this.columnCheck.Visible = true;
            this.columnCheck.VisibleIndex = 0;
            // 
            // columnGroup
            // 
            this.columnGroup.Caption = "columnGroup";
            this.columnGroup.FieldName = "Group";
            this.columnGroup.Name = "columnGroup";
            this.columnGroup.Visible = true;
            this.columnGroup.VisibleIndex = 1;
            // 
            // columnImage
            // 
            this.columnImage.Caption = "columnImage";
            this.columnImage.FieldName = "Image";
            this.columnImage.Name = "columnImage";
            this.columnImage.Visible = true;
            this.columnImage.VisibleIndex = 0;
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.gridControl);
            this.layoutControl1.Controls.Add(this.panelControl2);
            this.layoutControl1.Controls.Add(this.navBar);
            this.layoutControl1.Controls.Add(this.panelControl1);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(588, 670, 791, 442);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(980, 548);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // panelControl2
            // 
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.btnCancel);
            this.panelControl2.Controls.Add(this.txtFileName);
            this.panelControl2.Controls.Add(this.btnOk);
            this.panelControl2.Controls.Add(this.labelControl1);
            this.panelControl2.Location = new System.Drawing.Point(12, 473);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(956, 63);
            this.panelControl2.TabIndex = 6;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.btnCancel.Location = new System.Drawing.Point(839, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "取消";
            // 
            // txtFileName
            // 
            this.txtFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFileName.Location = new System.Drawing.Point(121, 26);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(597, 20);
            this.txtFileName.TabIndex = 3;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.btnOk.Location = new System.Drawing.Point(747, 23);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "确定";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(65, 29);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(48, 14);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "文件名：";
            // 
            // navBar
            // 
            this.navBar.ActiveGroup = this.navBarGroup1;
            this.navBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.navBar.Appearance.GroupHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBar.Appearance.GroupHeader.Options.UseFont = true;
            this.navBar.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.navBar.DragDropFlags = DevExpress.XtraNavBar.NavBarDragDrop.None;
            this.navBar.ExplorerBarGroupOuterIndent = 10;
            this.navBar.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.navBarGroup1});
            this.navBar.Items.AddRange(new DevExpress.XtraNavBar.NavBarItem[] {
            this.navGeoDb,
            this.navRaster,
            this.navAll,
            this.navCustomFilter,
            this.navDesktop,
            this.navDocument,
            this.navComputer,
            this.navNetworkDisk,
            this.navFolder});
            this.navBar.LinkInterval = 0;
            this.navBar.LinkSelectionMode = DevExpress.XtraNavBar.LinkSelectionModeType.OneInGroup;
            this.navBar.Location = new System.Drawing.Point(12, 49);
            this.navBar.Margin = new System.Windows.Forms.Padding(10, 9, 10, 9);
            this.navBar.MaximumSize = new System.Drawing.Size(172, 0);
            this.navBar.Name = "navBar";
            this.navBar.OptionsNavPane.ExpandedWidth = 114;
            this.navBar.OptionsNavPane.ShowExpandButton = false;
            this.navBar.OptionsNavPane.ShowHeaderText = false;
            this.navBar.OptionsNavPane.ShowOverflowPanel = false;
            this.navBar.OptionsNavPane.ShowSplitter = false;
            this.navBar.Size = new System.Drawing.Size(114, 420);
            this.navBar.TabIndex = 5;
            this.navBar.Text = "navBarControl1";
            this.navBar.View = new DevExpress.XtraNavBar.ViewInfo.StandardSkinNavigationPaneViewInfoRegistrator("Office 2016 Colorful");
            // 
            // navBarGroup1
            // 
            this.navBarGroup1.Caption = "  数据类型";
            this.navBarGroup1.Expanded = true;
            this.navBarGroup1.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.SmallIconsText;
            this.navBarGroup1.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navGeoDb),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navRaster),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navCustomFilter),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navFolder),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navAll),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navDesktop),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navDocument),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navComputer),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navNetworkDisk)});
            this.navBarGroup1.Name = "navBarGroup1";
            this.navBarGroup1.NavigationPaneVisible = false;
            this.navBarGroup1.SelectedLinkIndex = 3;
            // 
            // navGeoDb
            // 
            this.navGeoDb.Caption = "矢量数据";
            this.navGeoDb.ImageOptions.SmallImageSize = new System.Drawing.Size(40, 40);
            this.navGeoDb.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("navGeoDb.ImageOptions.SvgImage")));
            this.navGeoDb.Name = "navGeoDb";
            this.navGeoDb.Tag = "矢量数据|*.gdb;*.mdb;*.shp";
            // 
            // navRaster
            // 
            this.navRaster.Caption = "栅格数据";
            this.navRaster.ImageOptions.SmallImageSize = new System.Drawing.Size(40, 40);
            this.navRaster.ImageOptions.SvgImage = global::DRAMELIO.Frame.Tools.Properties.Resources.栅格_26;
            this.navRaster.Name = "navRaster";
            this.navRaster.Tag = "栅格数据|*.tif;*.bmp;*.jpg;*.jpeg;*.png;*.img;*.dem;*.bil;*.bsq;*.bip";
            // 
            // navCustomFilter
            // 
            this.navCustomFilter.Caption = "自定义格式";
            this.navCustomFilter.ImageOptions.SmallImageSize = new System.Drawing.Size(40, 40);
            this.navCustomFilter.ImageOptions.SvgImage = global::DRAMELIO.Frame.Tools.Properties.Resources.copy;
            this.navCustomFilter.Name = "navCustomFilter";
            // 
            // navFolder
            // 
            this.navFolder.Caption = "文件夹";
            this.navFolder.ImageOptions.SvgImage = global::DRAMELIO.Frame.Tools.Properties.Resources.文件夹;
            this.navFolder.Name = "navFolder";
            this.navFolder.Tag = "文件夹|*";
            this.navFolder.Visible = false;
            // 
            // navAll
            // 
            this.navAll.Caption = "所有文件";
            this.navAll.ImageOptions.SmallImageSize = new System.Drawing.Size(40, 40);
            this.navAll.ImageOptions.SvgImage = global::DRAMELIO.Frame.Tools.Properties.Resources.所有文件;
            this.navAll.Name = "navAll";
            this.navAll.Tag = "所有文件|*.*";
            // 
            // navDesktop
            // 
            this.navDesktop.Caption = "桌面";
            this.navDesktop.ImageOptions.SmallImageSize = new System.Drawing.Size(40, 40);
            this.navDesktop.ImageOptions.SvgImage = global::DRAMELIO.Frame.Tools.Properties.Resources.桌面;
            this.navDesktop.Name = "navDesktop";
            this.navDesktop.Visible = false;
            // 
            // navDocument
            // 
            this.navDocument.Caption = "文档";
            this.navDocument.ImageOptions.SvgImage = global::DRAMELIO.Frame.Tools.Properties.Resources.文档;
            this.navDocument.Name = "navDocument";
            this.navDocument.Visible = false;
            // 
            // navComputer
            // 
            this.navComputer.Caption = "此电脑";
            this.navComputer.ImageOptions.SmallImageSize = new System.Drawing.Size(40, 40);
            this.navComputer.ImageOptions.SvgImage = global::DRAMELIO.Frame.Tools.Properties.Resources.此电脑;
            this.navComputer.Name = "navComputer";
            this.navComputer.Visible = false;
            // 
            // navNetworkDisk
            // 
            this.navNetworkDisk.Caption = "网络磁盘";
            this.navNetworkDisk.ImageOptions.SmallImageSize = new System.Drawing.Size(40, 40);
            this.navNetworkDisk.ImageOptions.SvgImage = global::DRAMELIO.Frame.Tools.Properties.Resources.网络磁盘;
            this.navNetworkDisk.Name = "navNetworkDisk";
            this.navNetworkDisk.Visible = false;
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.btnNavigationHistory);
            this.panelControl1.Controls.Add(this.cbViewStyle);
            this.panelControl1.Controls.Add(this.btnUpTo);
            this.panelControl1.Controls.Add(this.btnForward);
            this.panelControl1.Controls.Add(this.btnBack);
            this.panelControl1.Controls.Add(this.EditSearch);
            this.panelControl1.Controls.Add(this.editBreadCrumb);
            this.panelControl1.Location = new System.Drawing.Point(12, 12);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(956, 33);
            this.panelControl1.TabIndex = 4;
            // 
            // btnNavigationHistory
            // 
            this.btnNavigationHistory.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.btnNavigationHistory.Appearance.ImageIndex = 2;
            this.btnNavigationHistory.Appearance.ImageList = this.imgs;
            this.btnNavigationHistory.Appearance.Options.UseImageIndex = true;
            this.btnNavigationHistory.Appearance.Options.UseImageList = true;
            this.btnNavigationHistory.AppearanceHovered.ImageIndex = 1;
            this.btnNavigationHistory.AppearanceHovered.Options.UseImageIndex = true;
            this.btnNavigationHistory.AppearancePressed.ImageIndex = 3;
            this.btnNavigationHistory.AppearancePressed.Options.UseImageIndex = true;
            this.btnNavigationHistory.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.btnNavigationHistory.Location = new System.Drawing.Point(67, 8);
            this.btnNavigationHistory.Name = "btnNavigationHistory";
            this.btnNavigationHistory.Size = new System.Drawing.Size(16, 18);
            this.btnNavigationHistory.TabIndex = 3;
            // 
            // imgs
            // 
            this.imgs.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imgs.ImageStream")));
            this.imgs.Images.SetKeyName(0, "open_16x16.png");
            this.imgs.Images.SetKeyName(1, "hoverDown.png");
            this.imgs.Images.SetKeyName(2, "normalDown.png");
            this.imgs.Images.SetKeyName(3, "pressedDown.png");
            this.imgs.Images.SetKeyName(4, "ExtraLarge.png");
            this.imgs.Images.SetKeyName(5, "Large.png");
            this.imgs.Images.SetKeyName(6, "Medium.png");
            this.imgs.Images.SetKeyName(7, "Small.png");
            this.imgs.Images.SetKeyName(8, "List.png");
            this.imgs.Images.SetKeyName(9, "Tiles.png");
            this.imgs.Images.SetKeyName(10, "Content.png");
            // 
            // cbViewStyle
            // 
            this.cbViewStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbViewStyle.Location = new System.Drawing.Point(863, 6);
            this.cbViewStyle.Name = "cbViewStyle";
            this.cbViewStyle.Properties.AutoHeight = false;
            this.cbViewStyle.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbViewStyle.Properties.ContextImageOptions.SvgImageSize = new System.Drawing.Size(22, 22);
            this.cbViewStyle.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("超大图标", DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.ExtraLarge, 4),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("大图标", DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Large, 5),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("中图标", DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Medium, 6),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("小图标", DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Small, 7),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("列表", DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.List, 8),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("平铺", DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Tiles, 9),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("内容", DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Content, 10)});
            this.cbViewStyle.Properties.SmallImages = this.imgs;
            this.cbViewStyle.Size = new System.Drawing.Size(90, 22);
            this.cbViewStyle.TabIndex = 9;
            // 
            // btnUpTo
            // 
            this.btnUpTo.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.btnUpTo.Appearance.ImageIndex = 5;
            this.btnUpTo.Appearance.ImageList = this.imgArrows;
            this.btnUpTo.Appearance.Options.UseImageIndex = true;
            this.btnUpTo.Appearance.Options.UseImageList = true;
            this.btnUpTo.AppearanceHovered.ImageIndex = 2;
            this.btnUpTo.AppearanceHovered.Options.UseImageIndex = true;
            this.btnUpTo.AppearancePressed.ImageIndex = 8;
            this.btnUpTo.AppearancePressed.Options.UseImageIndex = true;
            this.btnUpTo.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.btnUpTo.Location = new System.Drawing.Point(89, 4);
            this.btnUpTo.Name = "btnUpTo";
            this.btnUpTo.Size = new System.Drawing.Size(24, 24);
            this.btnUpTo.TabIndex = 2;
            // 
            // imgArrows
            // 
            this.imgArrows.ImageSize = new System.Drawing.Size(24, 24);
            this.imgArrows.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imgArrows.ImageStream")));
            this.imgArrows.Images.SetKeyName(0, "hoverBack.png");
            this.imgArrows.Images.SetKeyName(1, "hoverNext.png");
            this.imgArrows.Images.SetKeyName(2, "hoverUp.png");
            this.imgArrows.Images.SetKeyName(3, "normalBack.png");
            this.imgArrows.Images.SetKeyName(4, "normalNext.png");
            this.imgArrows.Images.SetKeyName(5, "normalUp.png");
            this.imgArrows.Images.SetKeyName(6, "pressedBack.png");
            this.imgArrows.Images.SetKeyName(7, "pressedNext.png");
            this.imgArrows.Images.SetKeyName(8, "pressedUp.png");
            // 
            // btnForward
            // 
            this.btnForward.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.btnForward.Appearance.ImageIndex = 4;
            this.btnForward.Appearance.ImageList = this.imgArrows;
            this.btnForward.Appearance.Options.UseImageIndex = true;
            this.btnForward.Appearance.Options.UseImageList = true;
            this.btnForward.AppearanceHovered.ImageIndex = 1;
            this.btnForward.AppearanceHovered.Options.UseImageIndex = true;
            this.btnForward.AppearancePressed.ImageIndex = 7;
            this.btnForward.AppearancePressed.Options.UseImageIndex = true;
            this.btnForward.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.btnForward.Location = new System.Drawing.Point(36, 8);
            this.btnForward.Name = "btnForward";
            this.btnForward.Size = new System.Drawing.Size(18, 18);
            this.btnForward.TabIndex = 1;
            // 
            // btnBack
            // 
            this.btnBack.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.btnBack.Appearance.ImageIndex = 3;
            this.btnBack.Appearance.ImageList = this.imgArrows;
            this.btnBack.Appearance.Options.UseImageIndex = true;
            this.btnBack.Appearance.Options.UseImageList = true;
            this.btnBack.AppearanceHovered.ImageIndex = 0;
            this.btnBack.AppearanceHovered.Options.UseImageIndex = true;
            this.btnBack.AppearancePressed.ImageIndex = 6;
            this.btnBack.AppearancePressed.Options.UseImageIndex = true;
            this.btnBack.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.btnBack.Location = new System.Drawing.Point(7, 8);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(18, 18);
            this.btnBack.TabIndex = 0;
            // 
            // EditSearch
            // 
            this.EditSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.EditSearch.Location = new System.Drawing.Point(701, 6);
            this.EditSearch.Name = "EditSearch";
            this.EditSearch.Properties.AutoHeight = false;
            this.EditSearch.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)});
            this.EditSearch.Size = new System.Drawing.Size(156, 22);
            this.EditSearch.TabIndex = 5;
            // 
            // editBreadCrumb
            // 
            this.editBreadCrumb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.editBreadCrumb.Location = new System.Drawing.Point(119, 6);
            this.editBreadCrumb.Name = "editBreadCrumb";
            this.editBreadCrumb.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown, "", 18, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.editBreadCrumb.Properties.DropDownRows = 12;
            this.editBreadCrumb.Properties.ImageIndex = 0;
            this.editBreadCrumb.Properties.Images = this.imgs;
            breadCrumbNode1.Caption = "Root";
            breadCrumbNode1.Persistent = true;
            breadCrumbNode1.PopulateOnDemand = true;
            breadCrumbNode1.ShowCaption = false;
            breadCrumbNode1.Value = "Root";
            breadCrumbNode2.Caption = "此电脑";
            breadCrumbNode2.Persistent = true;
            breadCrumbNode2.PopulateOnDemand = true;
            breadCrumbNode2.Value = "此电脑";
            this.editBreadCrumb.Properties.Nodes.AddRange(new DevExpress.XtraEditors.BreadCrumbNode[] {
            breadCrumbNode1,
            breadCrumbNode2});
            this.editBreadCrumb.Properties.RootImageIndex = 0;
            this.editBreadCrumb.Properties.SortNodesByCaption = true;
            this.editBreadCrumb.Size = new System.Drawing.Size(576, 22);
            this.editBreadCrumb.TabIndex = 4;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2,
            this.layoutControlItem3,
            this.layoutControlItem4});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Size = new System.Drawing.Size(980, 548);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.panelControl1;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.MaxSize = new System.Drawing.Size(0, 40);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(5, 5);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(960, 37);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.navBar;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 37);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(118, 424);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.panelControl2;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 461);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(960, 67);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.gridControl;
            this.layoutControlItem4.Location = new System.Drawing.Point(118, 37);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(842, 424);
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            // 
            // navigationMenu
            // 
            this.navigationMenu.Manager = this.barManager1;
            this.navigationMenu.Name = "navigationMenu";
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.MaxItemId = 0;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(980, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 548);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(980, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 548);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(980, 0);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 548);
            // 
            // FrmSelectData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(980, 548);
            this.Controls.Add(this.layoutControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "FrmSelectData";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "文件选择";
            ((System.ComponentModel.ISupportInitialize)(this.gridListView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.winExplorerView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.panelControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtFileName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.navBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbViewStyle.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgArrows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EditSearch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editBreadCrumb.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.navigationMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.LabelControl btnBack;
        private DevExpress.XtraEditors.LabelControl btnForward;
        private DevExpress.XtraEditors.LabelControl btnUpTo;
        private DevExpress.XtraEditors.LabelControl btnNavigationHistory;
        private DevExpress.XtraEditors.BreadCrumbEdit editBreadCrumb;
        private DevExpress.XtraEditors.ButtonEdit EditSearch;
        private DevExpress.XtraEditors.ImageComboBoxEdit cbViewStyle;
        private DevExpress.Utils.ImageCollection imgArrows;
        private DevExpress.Utils.ImageCollection imgs;
        private DevExpress.XtraNavBar.NavBarControl navBar;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraNavBar.NavBarItem navRaster;
        private DevExpress.XtraNavBar.NavBarItem navGeoDb;
        private DevExpress.XtraNavBar.NavBarItem navAll;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.TextEdit txtFileName;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraGrid.GridControl gridControl;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraGrid.Views.WinExplorer.WinExplorerView winExplorerView;
        private DevExpress.XtraGrid.Columns.GridColumn columnName;
        private DevExpress.XtraGrid.Columns.GridColumn columnPath;
        private DevExpress.XtraGrid.Columns.GridColumn columnCheck;
        private DevExpress.XtraGrid.Columns.GridColumn columnGroup;
        private DevExpress.XtraGrid.Columns.GridColumn columnImage;
        private DevExpress.XtraNavBar.NavBarItem navCustomFilter;
        private DevExpress.XtraBars.PopupMenu navigationMenu;
        private DevExpress.XtraGrid.Views.Grid.GridView gridListView;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraNavBar.NavBarItem navDesktop;
        private DevExpress.XtraNavBar.NavBarItem navDocument;
        private DevExpress.XtraNavBar.NavBarItem navComputer;
        private DevExpress.XtraNavBar.NavBarItem navNetworkDisk;
        private DevExpress.XtraNavBar.NavBarItem navFolder;
    }
}
