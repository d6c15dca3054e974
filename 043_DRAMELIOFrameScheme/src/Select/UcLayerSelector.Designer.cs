namespace DRAMELIO.Frame.Scheme.Select
{
    partial class UcLayerSelector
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

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcLayerSelector));
            this.barManager1 = new DevExpress.XtraBars.BarManager();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barItemTemplateFile = new DevExpress.XtraBars.BarEditItem();
            this.lookUpTemplateFile = new DevExpress.XtraEditors.Repository.RepositoryItemTreeListLookUpEdit();
            this.lookUpTreeListTemplateFile = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.btnShowFilter = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.btnOK1 = new DevExpress.XtraBars.BarButtonItem();
            this.btnCancel1 = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.btnFieldList = new DevExpress.XtraBars.BarButtonItem();
            this.btnVerifyFilter = new DevExpress.XtraBars.BarButtonItem();
            this.btnClearFilter = new DevExpress.XtraBars.BarButtonItem();
            this.btnDomainList = new DevExpress.XtraBars.BarButtonItem();
            this.btnRemoveLayer = new DevExpress.XtraBars.BarButtonItem();
            this.btnAddLayer = new DevExpress.XtraBars.BarButtonItem();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.layoutControl2 = new DevExpress.XtraLayout.LayoutControl();
            this.treeSelectLayers = new DevExpress.XtraGrid.GridControl();
            this.gvSelectLayers = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colName2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colAliasName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colWhere = new DevExpress.XtraGrid.Columns.GridColumn();
            this.treeSourceLayers = new DevExpress.XtraTreeList.TreeList();
            this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colAlias = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colDatasetType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.splitterItem1 = new DevExpress.XtraLayout.SplitterItem();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.gridDomains = new DevExpress.XtraGrid.GridControl();
            this.gvDomains = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridFields = new DevExpress.XtraGrid.GridControl();
            this.gvFields = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            this.btnSave = new DevExpress.XtraEditors.SimpleButton();
            this.btnVerify = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.btnCalWild = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalPercent = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalQuotes = new DevExpress.XtraEditors.SimpleButton();
            this.btnCallIn = new DevExpress.XtraEditors.SimpleButton();
            this.comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnCalNull = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalIs = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalParentheses = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalLike = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalNot = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalOr = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalAnd = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalLe = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalLt = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalGe = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalGt = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalNe = new DevExpress.XtraEditors.SimpleButton();
            this.btnCalEq = new DevExpress.XtraEditors.SimpleButton();
            this.txtExpression = new DevExpress.XtraEditors.MemoEdit();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.lbFields = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu();
            this.popupMenu2 = new DevExpress.XtraBars.PopupMenu();
            this.popupMenu3 = new DevExpress.XtraBars.PopupMenu();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpTemplateFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpTreeListTemplateFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).BeginInit();
            this.layoutControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeSelectLayers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSelectLayers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeSourceLayers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitterItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridDomains)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDomains)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtExpression.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu3)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barItemTemplateFile,
            this.barButtonItem2,
            this.barButtonItem3,
            this.btnFieldList,
            this.btnVerifyFilter,
            this.btnClearFilter,
            this.btnDomainList,
            this.btnShowFilter,
            this.btnRemoveLayer,
            this.btnAddLayer,
            this.btnOK1,
            this.btnCancel1});
            this.barManager1.MaxItemId = 13;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.lookUpTemplateFile});
            // 
            // bar1
            // 
            this.bar1.BarName = "工具";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle | DevExpress.XtraBars.BarLinkUserDefines.Width, this.barItemTemplateFile, "", false, true, true, 213, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnShowFilter, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem3, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem2, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnOK1, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnCancel1, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "工具";
            // 
            // barItemTemplateFile
            // 
            this.barItemTemplateFile.Caption = "模板：";
            this.barItemTemplateFile.Edit = this.lookUpTemplateFile;
            this.barItemTemplateFile.EditValue = "";
            this.barItemTemplateFile.Id = 1;
            this.barItemTemplateFile.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barItemTemplateFile.ImageOptions.SvgImage")));
            this.barItemTemplateFile.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.barItemTemplateFile.Name = "barItemTemplateFile";
            // 
            // lookUpTemplateFile
            // 
            this.lookUpTemplateFile.AutoHeight = false;
            this.lookUpTemplateFile.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.lookUpTemplateFile.Name = "lookUpTemplateFile";
            this.lookUpTemplateFile.TreeList = this.lookUpTreeListTemplateFile;
            // 
            // lookUpTreeListTemplateFile
            // 
            this.lookUpTreeListTemplateFile.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2});
            this.lookUpTreeListTemplateFile.Location = new System.Drawing.Point(0, 0);
            this.lookUpTreeListTemplateFile.Name = "lookUpTreeListTemplateFile";
            this.lookUpTreeListTemplateFile.OptionsView.ShowIndentAsRowStyle = true;
            this.lookUpTreeListTemplateFile.Size = new System.Drawing.Size(400, 200);
            this.lookUpTreeListTemplateFile.TabIndex = 0;
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "名称";
            this.treeListColumn1.FieldName = "Name";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.Caption = "路径";
            this.treeListColumn2.FieldName = "Content";
            this.treeListColumn2.Name = "treeListColumn2";
            // 
            // btnShowFilter
            // 
            this.btnShowFilter.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.btnShowFilter.Caption = "过滤";
            this.btnShowFilter.Id = 8;
            this.btnShowFilter.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnShowFilter.ImageOptions.SvgImage")));
            this.btnShowFilter.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.btnShowFilter.Name = "btnShowFilter";
            // 
            // barButtonItem3
            // 
            this.barButtonItem3.Caption = "检查";
            this.barButtonItem3.Id = 3;
            this.barButtonItem3.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barButtonItem3.ImageOptions.SvgImage")));
            this.barButtonItem3.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.barButtonItem3.Name = "barButtonItem3";
            this.barButtonItem3.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // barButtonItem2
            // 
            this.barButtonItem2.Caption = "别名";
            this.barButtonItem2.Id = 2;
            this.barButtonItem2.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barButtonItem2.ImageOptions.SvgImage")));
            this.barButtonItem2.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.barButtonItem2.Name = "barButtonItem2";
            this.barButtonItem2.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // btnOK1
            // 
            this.btnOK1.Caption = "确定";
            this.btnOK1.Id = 11;
            this.btnOK1.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnOK1.ImageOptions.SvgImage")));
            this.btnOK1.Name = "btnOK1";
            // 
            // btnCancel1
            // 
            this.btnCancel1.Caption = "取消";
            this.btnCancel1.Id = 12;
            this.btnCancel1.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnCancel1.ImageOptions.SvgImage")));
            this.btnCancel1.Name = "btnCancel1";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlTop.Size = new System.Drawing.Size(1018, 30);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 542);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlBottom.Size = new System.Drawing.Size(1018, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 30);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 512);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1018, 30);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 512);
            // 
            // btnFieldList
            // 
            this.btnFieldList.Caption = "字段列表";
            this.btnFieldList.Id = 4;
            this.btnFieldList.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnFieldList.ImageOptions.SvgImage")));
            this.btnFieldList.Name = "btnFieldList";
            // 
            // btnVerifyFilter
            // 
            this.btnVerifyFilter.Caption = "验证条件";
            this.btnVerifyFilter.Id = 5;
            this.btnVerifyFilter.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnVerifyFilter.ImageOptions.SvgImage")));
            this.btnVerifyFilter.Name = "btnVerifyFilter";
            // 
            // btnClearFilter
            // 
            this.btnClearFilter.Caption = "清空条件";
            this.btnClearFilter.Id = 6;
            this.btnClearFilter.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnClearFilter.ImageOptions.SvgImage")));
            this.btnClearFilter.Name = "btnClearFilter";
            // 
            // btnDomainList
            // 
            this.btnDomainList.Caption = "属性域";
            this.btnDomainList.Id = 7;
            this.btnDomainList.Name = "btnDomainList";
            // 
            // btnRemoveLayer
            // 
            this.btnRemoveLayer.Caption = "移除图层";
            this.btnRemoveLayer.Id = 9;
            this.btnRemoveLayer.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnRemoveLayer.ImageOptions.SvgImage")));
            this.btnRemoveLayer.Name = "btnRemoveLayer";
            // 
            // btnAddLayer
            // 
            this.btnAddLayer.Caption = "增加图层";
            this.btnAddLayer.Id = 10;
            this.btnAddLayer.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnAddLayer.ImageOptions.SvgImage")));
            this.btnAddLayer.Name = "btnAddLayer";
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 30);
            this.splitContainerControl1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.layoutControl2);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.layoutControl1);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(1018, 512);
            this.splitContainerControl1.SplitterPosition = 517;
            this.splitContainerControl1.TabIndex = 4;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // layoutControl2
            // 
            this.layoutControl2.Controls.Add(this.treeSelectLayers);
            this.layoutControl2.Controls.Add(this.treeSourceLayers);
            this.layoutControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl2.Location = new System.Drawing.Point(0, 0);
            this.layoutControl2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.layoutControl2.Name = "layoutControl2";
            this.layoutControl2.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(677, 217, 812, 500);
            this.layoutControl2.Root = this.layoutControlGroup2;
            this.layoutControl2.Size = new System.Drawing.Size(517, 512);
            this.layoutControl2.TabIndex = 2;
            this.layoutControl2.Text = "layoutControl2";
            // 
            // treeSelectLayers
            // 
            this.treeSelectLayers.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.treeSelectLayers.Location = new System.Drawing.Point(205, 29);
            this.treeSelectLayers.MainView = this.gvSelectLayers;
            this.treeSelectLayers.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.treeSelectLayers.MenuManager = this.barManager1;
            this.treeSelectLayers.Name = "treeSelectLayers";
            this.treeSelectLayers.Size = new System.Drawing.Size(300, 471);
            this.treeSelectLayers.TabIndex = 0;
            this.treeSelectLayers.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvSelectLayers});
            // 
            // gvSelectLayers
            // 
            this.gvSelectLayers.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colName2,
            this.colAliasName,
            this.colWhere});
            this.gvSelectLayers.DetailHeight = 272;
            this.gvSelectLayers.GridControl = this.treeSelectLayers;
            this.gvSelectLayers.Name = "gvSelectLayers";
            this.gvSelectLayers.OptionsBehavior.Editable = false;
            this.gvSelectLayers.OptionsDetail.EnableMasterViewMode = false;
            this.gvSelectLayers.OptionsView.ShowGroupPanel = false;
            // 
            // colName2
            // 
            this.colName2.Caption = "图层";
            this.colName2.FieldName = "Name";
            this.colName2.MinWidth = 22;
            this.colName2.Name = "colName2";
            this.colName2.Visible = true;
            this.colName2.VisibleIndex = 0;
            this.colName2.Width = 62;
            // 
            // colAliasName
            // 
            this.colAliasName.Caption = "别名";
            this.colAliasName.FieldName = "BrowseName";
            this.colAliasName.Name = "colAliasName";
            this.colAliasName.Visible = true;
            this.colAliasName.VisibleIndex = 1;
            this.colAliasName.Width = 63;
            // 
            // colWhere
            // 
            this.colWhere.Caption = "条件";
            this.colWhere.FieldName = "Where";
            this.colWhere.MinWidth = 22;
            this.colWhere.Name = "colWhere";
            this.colWhere.Visible = true;
            this.colWhere.VisibleIndex = 2;
            this.colWhere.Width = 162;
            // 
            // treeSourceLayers
            // 
            this.treeSourceLayers.Appearance.FocusedRow.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.treeSourceLayers.Appearance.FocusedRow.Options.UseFont = true;
            this.treeSourceLayers.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colName,
            this.colAlias,
            this.colDatasetType});
            this.treeSourceLayers.Cursor = System.Windows.Forms.Cursors.Default;
            this.treeSourceLayers.Location = new System.Drawing.Point(12, 29);
            this.treeSourceLayers.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.treeSourceLayers.MinWidth = 17;
            this.treeSourceLayers.Name = "treeSourceLayers";
            this.treeSourceLayers.OptionsBehavior.Editable = false;
            this.treeSourceLayers.OptionsSelection.MultiSelect = true;
            this.treeSourceLayers.Size = new System.Drawing.Size(179, 471);
            this.treeSourceLayers.StateImageList = this.imageCollection1;
            this.treeSourceLayers.TabIndex = 4;
            this.treeSourceLayers.TreeLevelWidth = 16;
            // 
            // colName
            // 
            this.colName.Caption = "图层";
            this.colName.FieldName = "Name";
            this.colName.MinWidth = 17;
            this.colName.Name = "colName";
            this.colName.Visible = true;
            this.colName.VisibleIndex = 0;
            this.colName.Width = 78;
            // 
            // colAlias
            // 
            this.colAlias.Caption = "别名";
            this.colAlias.FieldName = "BrowseName";
            this.colAlias.Name = "colAlias";
            this.colAlias.Visible = true;
            this.colAlias.VisibleIndex = 1;
            this.colAlias.Width = 83;
            // 
            // colDatasetType
            // 
            this.colDatasetType.Caption = "类型";
            this.colDatasetType.FieldName = "GeoType";
            this.colDatasetType.MinWidth = 17;
            this.colDatasetType.Name = "colDatasetType";
            this.colDatasetType.Width = 66;
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "layers.png");
            this.imageCollection1.Images.SetKeyName(1, "Point.png");
            this.imageCollection1.Images.SetKeyName(2, "Line.png");
            this.imageCollection1.Images.SetKeyName(3, "Region.png");
            this.imageCollection1.Images.SetKeyName(4, "Tabular.png");
            this.imageCollection1.Images.SetKeyName(5, "Image.png");
            this.imageCollection1.Images.SetKeyName(6, "Text.png");
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup2.GroupBordersVisible = false;
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem6,
            this.layoutControlItem8,
            this.splitterItem1});
            this.layoutControlGroup2.Name = "Root";
            this.layoutControlGroup2.Size = new System.Drawing.Size(517, 512);
            this.layoutControlGroup2.TextVisible = false;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.treeSourceLayers;
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Size = new System.Drawing.Size(183, 492);
            this.layoutControlItem6.Text = "可选图层：";
            this.layoutControlItem6.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem6.TextSize = new System.Drawing.Size(60, 14);
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.treeSelectLayers;
            this.layoutControlItem8.Location = new System.Drawing.Point(193, 0);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Size = new System.Drawing.Size(304, 492);
            this.layoutControlItem8.Text = "已选图层：";
            this.layoutControlItem8.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem8.TextSize = new System.Drawing.Size(60, 14);
            // 
            // splitterItem1
            // 
            this.splitterItem1.AllowHotTrack = true;
            this.splitterItem1.Location = new System.Drawing.Point(183, 0);
            this.splitterItem1.Name = "splitterItem1";
            this.splitterItem1.Size = new System.Drawing.Size(10, 492);
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.gridDomains);
            this.layoutControl1.Controls.Add(this.gridFields);
            this.layoutControl1.Controls.Add(this.panelControl3);
            this.layoutControl1.Controls.Add(this.panelControl2);
            this.layoutControl1.Controls.Add(this.txtExpression);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(863, 488, 812, 500);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(491, 512);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // gridDomains
            // 
            this.gridDomains.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridDomains.Location = new System.Drawing.Point(379, 29);
            this.gridDomains.MainView = this.gvDomains;
            this.gridDomains.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridDomains.MenuManager = this.barManager1;
            this.gridDomains.Name = "gridDomains";
            this.gridDomains.Size = new System.Drawing.Size(100, 471);
            this.gridDomains.TabIndex = 9;
            this.gridDomains.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvDomains});
            // 
            // gvDomains
            // 
            this.gvDomains.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn3,
            this.gridColumn4});
            this.gvDomains.DetailHeight = 272;
            this.gvDomains.GridControl = this.gridDomains;
            this.gvDomains.Name = "gvDomains";
            this.gvDomains.OptionsBehavior.Editable = false;
            this.gvDomains.OptionsFind.AlwaysVisible = true;
            this.gvDomains.OptionsFind.ClearFindOnClose = false;
            this.gvDomains.OptionsFind.FindNullPrompt = "搜索...";
            this.gvDomains.OptionsFind.SearchInPreview = true;
            this.gvDomains.OptionsFind.ShowClearButton = false;
            this.gvDomains.OptionsFind.ShowCloseButton = false;
            this.gvDomains.OptionsFind.ShowFindButton = false;
            this.gvDomains.OptionsView.ShowGroupPanel = false;
            // 
            // gridColumn3
            // 
            this.gridColumn3.Caption = "编码";
            this.gridColumn3.FieldName = "Code";
            this.gridColumn3.MinWidth = 22;
            this.gridColumn3.Name = "gridColumn3";
            this.gridColumn3.Visible = true;
            this.gridColumn3.VisibleIndex = 0;
            this.gridColumn3.Width = 289;
            // 
            // gridColumn4
            // 
            this.gridColumn4.Caption = "描述";
            this.gridColumn4.FieldName = "Description";
            this.gridColumn4.MinWidth = 22;
            this.gridColumn4.Name = "gridColumn4";
            this.gridColumn4.Visible = true;
            this.gridColumn4.VisibleIndex = 1;
            this.gridColumn4.Width = 528;
            // 
            // gridFields
            // 
            this.gridFields.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridFields.Location = new System.Drawing.Point(12, 29);
            this.gridFields.MainView = this.gvFields;
            this.gridFields.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridFields.MenuManager = this.barManager1;
            this.gridFields.Name = "gridFields";
            this.gridFields.Size = new System.Drawing.Size(142, 247);
            this.gridFields.TabIndex = 8;
            this.gridFields.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvFields});
            // 
            // gvFields
            // 
            this.gvFields.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1,
            this.gridColumn2,
            this.gridColumn5});
            this.gvFields.DetailHeight = 272;
            this.gvFields.GridControl = this.gridFields;
            this.gvFields.Name = "gvFields";
            this.gvFields.OptionsBehavior.Editable = false;
            this.gvFields.OptionsView.ShowGroupPanel = false;
            this.gvFields.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gvFields.OptionsView.ShowIndicator = false;
            this.gvFields.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            // 
            // gridColumn1
            // 
            this.gridColumn1.Caption = "名称";
            this.gridColumn1.FieldName = "Name";
            this.gridColumn1.MinWidth = 22;
            this.gridColumn1.Name = "gridColumn1";
            this.gridColumn1.Visible = true;
            this.gridColumn1.VisibleIndex = 0;
            this.gridColumn1.Width = 82;
            // 
            // gridColumn2
            // 
            this.gridColumn2.Caption = "别名";
            this.gridColumn2.FieldName = "Alias";
            this.gridColumn2.MinWidth = 22;
            this.gridColumn2.Name = "gridColumn2";
            this.gridColumn2.Visible = true;
            this.gridColumn2.VisibleIndex = 1;
            this.gridColumn2.Width = 82;
            // 
            // gridColumn5
            // 
            this.gridColumn5.Caption = "类型";
            this.gridColumn5.FieldName = "TypeStr";
            this.gridColumn5.Name = "gridColumn5";
            this.gridColumn5.Visible = true;
            this.gridColumn5.VisibleIndex = 2;
            // 
            // panelControl3
            // 
            this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl3.Controls.Add(this.btnClear);
            this.panelControl3.Controls.Add(this.btnSave);
            this.panelControl3.Controls.Add(this.btnVerify);
            this.panelControl3.Location = new System.Drawing.Point(285, 280);
            this.panelControl3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Size = new System.Drawing.Size(90, 220);
            this.panelControl3.TabIndex = 7;
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(28, 138);
            this.btnClear.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(41, 23);
            this.btnClear.TabIndex = 0;
            this.btnClear.Text = "清空";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(28, 102);
            this.btnSave.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(41, 23);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "保存";
            // 
            // btnVerify
            // 
            this.btnVerify.Location = new System.Drawing.Point(28, 58);
            this.btnVerify.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnVerify.Name = "btnVerify";
            this.btnVerify.Size = new System.Drawing.Size(41, 23);
            this.btnVerify.TabIndex = 0;
            this.btnVerify.Text = "验证";
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.btnCalWild);
            this.panelControl2.Controls.Add(this.btnCalPercent);
            this.panelControl2.Controls.Add(this.btnCalQuotes);
            this.panelControl2.Controls.Add(this.btnCallIn);
            this.panelControl2.Controls.Add(this.comboBoxEdit1);
            this.panelControl2.Controls.Add(this.btnCalNull);
            this.panelControl2.Controls.Add(this.btnCalIs);
            this.panelControl2.Controls.Add(this.btnCalParentheses);
            this.panelControl2.Controls.Add(this.btnCalLike);
            this.panelControl2.Controls.Add(this.btnCalNot);
            this.panelControl2.Controls.Add(this.btnCalOr);
            this.panelControl2.Controls.Add(this.btnCalAnd);
            this.panelControl2.Controls.Add(this.btnCalLe);
            this.panelControl2.Controls.Add(this.btnCalLt);
            this.panelControl2.Controls.Add(this.btnCalGe);
            this.panelControl2.Controls.Add(this.btnCalGt);
            this.panelControl2.Controls.Add(this.btnCalNe);
            this.panelControl2.Controls.Add(this.btnCalEq);
            this.panelControl2.Location = new System.Drawing.Point(158, 29);
            this.panelControl2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(217, 247);
            this.panelControl2.TabIndex = 6;
            // 
            // btnCalWild
            // 
            this.btnCalWild.Location = new System.Drawing.Point(102, 195);
            this.btnCalWild.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalWild.Name = "btnCalWild";
            this.btnCalWild.Size = new System.Drawing.Size(41, 23);
            this.btnCalWild.StyleController = this.layoutControl1;
            this.btnCalWild.TabIndex = 5;
            this.btnCalWild.Tag = "_";
            this.btnCalWild.Text = "_";
            // 
            // btnCalPercent
            // 
            this.btnCalPercent.Location = new System.Drawing.Point(33, 195);
            this.btnCalPercent.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalPercent.Name = "btnCalPercent";
            this.btnCalPercent.Size = new System.Drawing.Size(41, 23);
            this.btnCalPercent.StyleController = this.layoutControl1;
            this.btnCalPercent.TabIndex = 4;
            this.btnCalPercent.Tag = "%";
            this.btnCalPercent.Text = "%";
            // 
            // btnCalQuotes
            // 
            this.btnCalQuotes.Location = new System.Drawing.Point(172, 160);
            this.btnCalQuotes.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalQuotes.Name = "btnCalQuotes";
            this.btnCalQuotes.Size = new System.Drawing.Size(41, 23);
            this.btnCalQuotes.StyleController = this.layoutControl1;
            this.btnCalQuotes.TabIndex = 3;
            this.btnCalQuotes.Tag = "\'\'";
            this.btnCalQuotes.Text = "\' \'";
            // 
            // btnCallIn
            // 
            this.btnCallIn.Location = new System.Drawing.Point(33, 160);
            this.btnCallIn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCallIn.Name = "btnCallIn";
            this.btnCallIn.Size = new System.Drawing.Size(41, 23);
            this.btnCallIn.TabIndex = 2;
            this.btnCallIn.Tag = " In ";
            this.btnCallIn.Text = "in";
            // 
            // comboBoxEdit1
            // 
            this.comboBoxEdit1.Location = new System.Drawing.Point(33, 212);
            this.comboBoxEdit1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.comboBoxEdit1.MenuManager = this.barManager1;
            this.comboBoxEdit1.Name = "comboBoxEdit1";
            this.comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit1.Size = new System.Drawing.Size(190, 20);
            this.comboBoxEdit1.TabIndex = 1;
            this.comboBoxEdit1.Visible = false;
            // 
            // btnCalNull
            // 
            this.btnCalNull.Location = new System.Drawing.Point(172, 123);
            this.btnCalNull.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalNull.Name = "btnCalNull";
            this.btnCalNull.Size = new System.Drawing.Size(41, 23);
            this.btnCalNull.TabIndex = 0;
            this.btnCalNull.Tag = " Null ";
            this.btnCalNull.Text = "null";
            // 
            // btnCalIs
            // 
            this.btnCalIs.Location = new System.Drawing.Point(102, 123);
            this.btnCalIs.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalIs.Name = "btnCalIs";
            this.btnCalIs.Size = new System.Drawing.Size(41, 23);
            this.btnCalIs.TabIndex = 0;
            this.btnCalIs.Tag = " Is  ";
            this.btnCalIs.Text = "is ";
            // 
            // btnCalParentheses
            // 
            this.btnCalParentheses.Location = new System.Drawing.Point(102, 160);
            this.btnCalParentheses.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalParentheses.Name = "btnCalParentheses";
            this.btnCalParentheses.Size = new System.Drawing.Size(41, 23);
            this.btnCalParentheses.StyleController = this.layoutControl1;
            this.btnCalParentheses.TabIndex = 0;
            this.btnCalParentheses.Tag = " (  ) ";
            this.btnCalParentheses.Text = "(  )";
            // 
            // btnCalLike
            // 
            this.btnCalLike.Location = new System.Drawing.Point(33, 123);
            this.btnCalLike.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalLike.Name = "btnCalLike";
            this.btnCalLike.Size = new System.Drawing.Size(41, 23);
            this.btnCalLike.TabIndex = 0;
            this.btnCalLike.Tag = " Like ";
            this.btnCalLike.Text = "like";
            // 
            // btnCalNot
            // 
            this.btnCalNot.Location = new System.Drawing.Point(172, 86);
            this.btnCalNot.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalNot.Name = "btnCalNot";
            this.btnCalNot.Size = new System.Drawing.Size(41, 23);
            this.btnCalNot.TabIndex = 0;
            this.btnCalNot.Tag = " Not ";
            this.btnCalNot.Text = "not";
            // 
            // btnCalOr
            // 
            this.btnCalOr.Location = new System.Drawing.Point(172, 48);
            this.btnCalOr.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalOr.Name = "btnCalOr";
            this.btnCalOr.Size = new System.Drawing.Size(41, 23);
            this.btnCalOr.TabIndex = 0;
            this.btnCalOr.Tag = " Or  ";
            this.btnCalOr.Text = "or ";
            // 
            // btnCalAnd
            // 
            this.btnCalAnd.Location = new System.Drawing.Point(172, 11);
            this.btnCalAnd.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalAnd.Name = "btnCalAnd";
            this.btnCalAnd.Size = new System.Drawing.Size(41, 23);
            this.btnCalAnd.TabIndex = 0;
            this.btnCalAnd.Tag = " And ";
            this.btnCalAnd.Text = "and";
            // 
            // btnCalLe
            // 
            this.btnCalLe.Location = new System.Drawing.Point(102, 86);
            this.btnCalLe.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalLe.Name = "btnCalLe";
            this.btnCalLe.Size = new System.Drawing.Size(41, 23);
            this.btnCalLe.TabIndex = 0;
            this.btnCalLe.Tag = " <= ";
            this.btnCalLe.Text = "<=";
            // 
            // btnCalLt
            // 
            this.btnCalLt.Location = new System.Drawing.Point(33, 86);
            this.btnCalLt.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalLt.Name = "btnCalLt";
            this.btnCalLt.Size = new System.Drawing.Size(41, 23);
            this.btnCalLt.TabIndex = 0;
            this.btnCalLt.Tag = " < ";
            this.btnCalLt.Text = "<";
            // 
            // btnCalGe
            // 
            this.btnCalGe.Location = new System.Drawing.Point(102, 48);
            this.btnCalGe.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalGe.Name = "btnCalGe";
            this.btnCalGe.Size = new System.Drawing.Size(41, 23);
            this.btnCalGe.TabIndex = 0;
            this.btnCalGe.Tag = " >= ";
            this.btnCalGe.Text = ">=";
            // 
            // btnCalGt
            // 
            this.btnCalGt.Location = new System.Drawing.Point(33, 48);
            this.btnCalGt.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalGt.Name = "btnCalGt";
            this.btnCalGt.Size = new System.Drawing.Size(41, 23);
            this.btnCalGt.TabIndex = 0;
            this.btnCalGt.Tag = " > ";
            this.btnCalGt.Text = ">";
            // 
            // btnCalNe
            // 
            this.btnCalNe.Location = new System.Drawing.Point(102, 11);
            this.btnCalNe.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalNe.Name = "btnCalNe";
            this.btnCalNe.Size = new System.Drawing.Size(41, 23);
            this.btnCalNe.TabIndex = 0;
            this.btnCalNe.Tag = " <> ";
            this.btnCalNe.Text = "<>";
            // 
            // btnCalEq
            // 
            this.btnCalEq.Location = new System.Drawing.Point(33, 11);
            this.btnCalEq.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCalEq.Name = "btnCalEq";
            this.btnCalEq.Size = new System.Drawing.Size(41, 23);
            this.btnCalEq.TabIndex = 0;
            this.btnCalEq.Tag = " = ";
            this.btnCalEq.Text = "=";
            // 
            // txtExpression
            // 
            this.txtExpression.Location = new System.Drawing.Point(12, 297);
            this.txtExpression.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtExpression.MenuManager = this.barManager1;
            this.txtExpression.Name = "txtExpression";
            this.txtExpression.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtExpression.Properties.Appearance.Options.UseFont = true;
            this.txtExpression.Size = new System.Drawing.Size(269, 203);
            this.txtExpression.StyleController = this.layoutControl1;
            this.txtExpression.TabIndex = 4;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem3,
            this.layoutControlItem5,
            this.lbFields,
            this.layoutControlItem1,
            this.layoutControlItem2});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Size = new System.Drawing.Size(491, 512);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.panelControl2;
            this.layoutControlItem3.Location = new System.Drawing.Point(146, 0);
            this.layoutControlItem3.MaxSize = new System.Drawing.Size(262, 272);
            this.layoutControlItem3.MinSize = new System.Drawing.Size(82, 20);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(221, 268);
            this.layoutControlItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem3.Text = "运算符号：";
            this.layoutControlItem3.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem3.TextSize = new System.Drawing.Size(72, 14);
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.panelControl3;
            this.layoutControlItem5.Location = new System.Drawing.Point(273, 268);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(94, 224);
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextVisible = false;
            // 
            // lbFields
            // 
            this.lbFields.Control = this.gridFields;
            this.lbFields.Location = new System.Drawing.Point(0, 0);
            this.lbFields.Name = "lbFields";
            this.lbFields.Size = new System.Drawing.Size(146, 268);
            this.lbFields.Text = "字段列表：";
            this.lbFields.TextLocation = DevExpress.Utils.Locations.Top;
            this.lbFields.TextSize = new System.Drawing.Size(72, 14);
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.txtExpression;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 268);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(273, 224);
            this.layoutControlItem1.Text = "条件表达式：";
            this.layoutControlItem1.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(72, 14);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.gridDomains;
            this.layoutControlItem2.Location = new System.Drawing.Point(367, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(104, 492);
            this.layoutControlItem2.Text = "属性域：";
            this.layoutControlItem2.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem2.TextSize = new System.Drawing.Size(72, 14);
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnFieldList),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnRemoveLayer),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnVerifyFilter),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnClearFilter)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // popupMenu2
            // 
            this.popupMenu2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDomainList)});
            this.popupMenu2.Manager = this.barManager1;
            this.popupMenu2.Name = "popupMenu2";
            // 
            // popupMenu3
            // 
            this.popupMenu3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnAddLayer)});
            this.popupMenu3.Manager = this.barManager1;
            this.popupMenu3.Name = "popupMenu3";
            // 
            // UcLayerSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "UcLayerSelector";
            this.Size = new System.Drawing.Size(1018, 542);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpTemplateFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpTreeListTemplateFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).EndInit();
            this.layoutControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeSelectLayers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSelectLayers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeSourceLayers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitterItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridDomains)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvDomains)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtExpression.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraBars.BarEditItem barItemTemplateFile;
        private DevExpress.XtraEditors.Repository.RepositoryItemTreeListLookUpEdit lookUpTemplateFile;
        private DevExpress.XtraTreeList.TreeList lookUpTreeListTemplateFile;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.MemoEdit txtExpression;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;
        private DevExpress.XtraEditors.SimpleButton btnCalNull;
        private DevExpress.XtraEditors.SimpleButton btnCalIs;
        private DevExpress.XtraEditors.SimpleButton btnCalLike;
        private DevExpress.XtraEditors.SimpleButton btnCalNot;
        private DevExpress.XtraEditors.SimpleButton btnCalOr;
        private DevExpress.XtraEditors.SimpleButton btnCalAnd;
        private DevExpress.XtraEditors.SimpleButton btnCalLe;
        private DevExpress.XtraEditors.SimpleButton btnCalLt;
        private DevExpress.XtraEditors.SimpleButton btnCalGe;
        private DevExpress.XtraEditors.SimpleButton btnCalGt;
        private DevExpress.XtraEditors.SimpleButton btnCalNe;
        private DevExpress.XtraEditors.SimpleButton btnCalEq;
        private DevExpress.XtraEditors.SimpleButton btnCalParentheses;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraLayout.LayoutControl layoutControl2;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraGrid.GridControl treeSelectLayers;
        private DevExpress.XtraGrid.Views.Grid.GridView gvSelectLayers;
        private DevExpress.XtraTreeList.TreeList treeSourceLayers;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.SplitterItem splitterItem1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colDatasetType;
        private DevExpress.XtraGrid.Columns.GridColumn colName2;
        private DevExpress.XtraGrid.Columns.GridColumn colWhere;
        private DevExpress.XtraGrid.GridControl gridDomains;
        private DevExpress.XtraGrid.Views.Grid.GridView gvDomains;
        private DevExpress.XtraGrid.GridControl gridFields;
        private DevExpress.XtraGrid.Views.Grid.GridView gvFields;
        private DevExpress.XtraLayout.LayoutControlItem lbFields;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        private DevExpress.XtraEditors.SimpleButton btnSave;
        private DevExpress.XtraEditors.SimpleButton btnVerify;
        private DevExpress.XtraBars.BarButtonItem btnFieldList;
        private DevExpress.XtraBars.BarButtonItem btnVerifyFilter;
        private DevExpress.XtraBars.BarButtonItem btnClearFilter;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem btnDomainList;
        private DevExpress.XtraBars.PopupMenu popupMenu2;
        private DevExpress.XtraBars.BarButtonItem btnShowFilter;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraBars.BarButtonItem btnRemoveLayer;
        private DevExpress.XtraEditors.SimpleButton btnCallIn;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
        private DevExpress.XtraBars.PopupMenu popupMenu3;
        private DevExpress.XtraBars.BarButtonItem btnAddLayer;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colAlias;
        private DevExpress.XtraGrid.Columns.GridColumn colAliasName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
        private DevExpress.XtraEditors.SimpleButton btnCalWild;
        private DevExpress.XtraEditors.SimpleButton btnCalPercent;
        private DevExpress.XtraEditors.SimpleButton btnCalQuotes;
        private DevExpress.XtraBars.BarButtonItem btnOK1;
        private DevExpress.XtraBars.BarButtonItem btnCancel1;
    }
}
