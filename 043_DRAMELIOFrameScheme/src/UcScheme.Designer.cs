namespace DRAMELIO.Frame.Scheme {
    partial class UcScheme {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions2 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcScheme));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject5 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject6 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject7 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject8 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions3 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject9 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject10 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject11 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject12 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraBars.Docking.CustomHeaderButtonImageOptions customHeaderButtonImageOptions1 = new DevExpress.XtraBars.Docking.CustomHeaderButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject13 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraTreeList.StyleFormatConditions.TreeListFormatRule treeListFormatRule1 = new DevExpress.XtraTreeList.StyleFormatConditions.TreeListFormatRule();
            DevExpress.XtraEditors.FormatConditionRuleExpression formatConditionRuleExpression1 = new DevExpress.XtraEditors.FormatConditionRuleExpression();
            DevExpress.XtraTreeList.StyleFormatConditions.TreeListFormatRule treeListFormatRule2 = new DevExpress.XtraTreeList.StyleFormatConditions.TreeListFormatRule();
            DevExpress.XtraEditors.FormatConditionRuleExpression formatConditionRuleExpression2 = new DevExpress.XtraEditors.FormatConditionRuleExpression();
            DevExpress.XtraTreeList.StyleFormatConditions.TreeListFormatRule treeListFormatRule3 = new DevExpress.XtraTreeList.StyleFormatConditions.TreeListFormatRule();
            DevExpress.XtraEditors.FormatConditionRuleExpression formatConditionRuleExpression3 = new DevExpress.XtraEditors.FormatConditionRuleExpression();
            this.colIsRelation = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colDisable = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.cbxScheme = new DevExpress.XtraBars.BarEditItem();
            this.repSearchLookUpScheme = new DevExpress.XtraEditors.Repository.RepositoryItemSearchLookUpEdit();
            this.repSearchLookUpSchemeView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colSchemeProduct = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSchemeName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colEditScheme = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryEditScheme = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colDeleteScheme = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryDeleteScheme = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.btnImportScheme = new DevExpress.XtraBars.BarButtonItem();
            this.btnExportScheme = new DevExpress.XtraBars.BarButtonItem();
            this.btnSearchRules = new DevExpress.XtraBars.BarButtonItem();
            this.btnTemplate = new DevExpress.XtraBars.BarButtonItem();
            this.btnGlobalParam = new DevExpress.XtraBars.BarButtonItem();
            this.btnExportRuleUc = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.dockManager1 = new DevExpress.XtraBars.Docking.DockManager(this.components);
            this.dockPanelOperator = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanelOperator_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.tabPane1 = new DevExpress.XtraBars.Navigation.TabPane();
            this.tabPageBaseSchema = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.cbxBaseRule = new DevExpress.XtraEditors.LookUpEdit();
            this.TreeBaseRule = new DRAMELIO.Frame.Scheme.CustomTreeList();
            this.colBaseId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colBaseName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colBaseParameter = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colBaseDisable = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colBaseIsRelation = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.svgImageCollection2 = new DevExpress.Utils.SvgImageCollection(this.components);
            this.splitterControl1 = new DevExpress.XtraEditors.SplitterControl();
            this.tabPageOperator = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.treeOperator = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn5 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.svgImageCollection1 = new DevExpress.Utils.SvgImageCollection(this.components);
            this.btnNewRule = new DevExpress.XtraBars.BarButtonItem();
            this.btnEditRule = new DevExpress.XtraBars.BarButtonItem();
            this.btnCopyRule = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeleteRule = new DevExpress.XtraBars.BarButtonItem();
            this.btnOperatorInfo = new DevExpress.XtraBars.BarButtonItem();
            this.btnPasteRule = new DevExpress.XtraBars.BarButtonItem();
            this.btnAddCategory = new DevExpress.XtraBars.BarButtonItem();
            this.btnRefreshOperator = new DevExpress.XtraBars.BarButtonItem();
            this.btnRenameCategory = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeleteCategory = new DevExpress.XtraBars.BarButtonItem();
            this.btnRenameRule = new DevExpress.XtraBars.BarButtonItem();
            this.btnAddSubCategory = new DevExpress.XtraBars.BarButtonItem();
            this.btnDisabledRule = new DevExpress.XtraBars.BarButtonItem();
            this.btnEnabledRule = new DevExpress.XtraBars.BarButtonItem();
            this.btnHidedRule = new DevExpress.XtraBars.BarButtonItem();
            this.btnCopySub = new DevExpress.XtraBars.BarButtonItem();
            this.btnPasteSub = new DevExpress.XtraBars.BarButtonItem();
            this.btnCopyOther = new DevExpress.XtraBars.BarButtonItem();
            this.btnPasteOther = new DevExpress.XtraBars.BarButtonItem();
            this.btnNewAll = new DevExpress.XtraBars.BarButtonItem();
            this.btnNewSelect = new DevExpress.XtraBars.BarButtonItem();
            this.itemTreeLookUpScheme = new DevExpress.XtraEditors.Repository.RepositoryItemTreeListLookUpEdit();
            this.repositoryItemTreeListLookUpEdit1TreeList = new DevExpress.XtraTreeList.TreeList();
            this.splitContainerControl2 = new DevExpress.XtraEditors.SplitContainerControl();
            this.treeRules = new DRAMELIO.Frame.Scheme.CustomTreeList();
            this.colId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colParameter = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.popupOperator = new DevExpress.XtraBars.PopupMenu(this.components);
            this.popupRule = new DevExpress.XtraBars.PopupMenu(this.components);
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager(this.components);
            this.dragDropEvents2 = new DevExpress.Utils.DragDrop.DragDropEvents(this.components);
            this.dragDropEvents1 = new DevExpress.Utils.DragDrop.DragDropEvents(this.components);
            this.popupCategory = new DevExpress.XtraBars.PopupMenu(this.components);
            this.popupSubCategory = new DevExpress.XtraBars.PopupMenu(this.components);
            this.popupOtherCategory = new DevExpress.XtraBars.PopupMenu(this.components);
            this.btnOperatorExpand = new DevExpress.XtraEditors.SimpleButton();
            this.btnOperatorExpandText = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.barEditItem1 = new DevExpress.XtraBars.BarEditItem();
            this.popupBaseRule = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repSearchLookUpScheme)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repSearchLookUpSchemeView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryEditScheme)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryDeleteScheme)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).BeginInit();
            this.dockPanelOperator.SuspendLayout();
            this.dockPanelOperator_Container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabPane1)).BeginInit();
            this.tabPane1.SuspendLayout();
            this.tabPageBaseSchema.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbxBaseRule.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TreeBaseRule)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.svgImageCollection2)).BeginInit();
            this.tabPageOperator.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeOperator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.svgImageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemTreeLookUpScheme)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTreeListLookUpEdit1TreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2)).BeginInit();
            this.splitContainerControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeRules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupOperator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupRule)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupCategory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupSubCategory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupOtherCategory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupBaseRule)).BeginInit();
            this.SuspendLayout();
            // 
            // colIsRelation
            // 
            this.colIsRelation.Caption = "是否关联";
            this.colIsRelation.FieldName = "Invalid";
            this.colIsRelation.MinWidth = 19;
            this.colIsRelation.Name = "colIsRelation";
            this.colIsRelation.Width = 65;
            // 
            // colDisable
            // 
            this.colDisable.Caption = "是否可用";
            this.colDisable.FieldName = "Disable";
            this.colDisable.MinWidth = 19;
            this.colDisable.Name = "colDisable";
            this.colDisable.Width = 50;
            // 
            // colName
            // 
            this.colName.Caption = "检查规则";
            this.colName.FieldName = "Name";
            this.colName.MinWidth = 19;
            this.colName.Name = "colName";
            this.colName.Visible = true;
            this.colName.VisibleIndex = 0;
            this.colName.Width = 204;
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.DockManager = this.dockManager1;
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnSearchRules,
            this.btnExportScheme,
            this.btnImportScheme,
            this.cbxScheme,
            this.btnNewRule,
            this.btnEditRule,
            this.btnCopyRule,
            this.btnDeleteRule,
            this.btnOperatorInfo,
            this.btnPasteRule,
            this.btnAddCategory,
            this.btnRefreshOperator,
            this.btnRenameCategory,
            this.btnDeleteCategory,
            this.btnRenameRule,
            this.btnAddSubCategory,
            this.btnTemplate,
            this.btnGlobalParam,
            this.btnDisabledRule,
            this.btnEnabledRule,
            this.btnHidedRule,
            this.btnCopySub,
            this.btnPasteSub,
            this.btnCopyOther,
            this.btnPasteOther,
            this.btnNewAll,
            this.btnNewSelect,
            this.btnExportRuleUc});
            this.barManager1.MaxItemId = 37;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.itemTreeLookUpScheme,
            this.repSearchLookUpScheme});
            // 
            // bar1
            // 
            this.bar1.BarName = "工具";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(((DevExpress.XtraBars.BarLinkUserDefines)((DevExpress.XtraBars.BarLinkUserDefines.PaintStyle | DevExpress.XtraBars.BarLinkUserDefines.Width))), this.cbxScheme, "", true, true, true, 305, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnImportScheme, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnExportScheme, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnSearchRules, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnTemplate, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnGlobalParam, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnExportRuleUc, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "工具";
            // 
            // cbxScheme
            // 
            this.cbxScheme.Caption = "检查方案：";
            this.cbxScheme.Edit = this.repSearchLookUpScheme;
            this.cbxScheme.Id = 7;
            this.cbxScheme.Name = "cbxScheme";
            // 
            // repSearchLookUpScheme
            // 
            this.repSearchLookUpScheme.AutoHeight = false;
            this.repSearchLookUpScheme.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Close, "选择", -1, true, true, false, editorButtonImageOptions1, DevExpress.Utils.KeyShortcut.Empty, serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.repSearchLookUpScheme.Name = "repSearchLookUpScheme";
            this.repSearchLookUpScheme.NullText = "[请选择检查方案]";
            this.repSearchLookUpScheme.PopupView = this.repSearchLookUpSchemeView;
            this.repSearchLookUpScheme.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryEditScheme,
            this.repositoryDeleteScheme});
            this.repSearchLookUpScheme.ShowAddNewButton = true;
            // 
            // repSearchLookUpSchemeView
            // 
            this.repSearchLookUpSchemeView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colSchemeProduct,
            this.colSchemeName,
            this.colEditScheme,
            this.colDeleteScheme});
            this.repSearchLookUpSchemeView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.repSearchLookUpSchemeView.Name = "repSearchLookUpSchemeView";
            this.repSearchLookUpSchemeView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.repSearchLookUpSchemeView.OptionsView.ShowGroupPanel = false;
            // 
            // colSchemeProduct
            // 
            this.colSchemeProduct.Caption = "产品类别";
            this.colSchemeProduct.FieldName = "Product";
            this.colSchemeProduct.Name = "colSchemeProduct";
            this.colSchemeProduct.Visible = true;
            this.colSchemeProduct.VisibleIndex = 0;
            this.colSchemeProduct.Width = 167;
            // 
            // colSchemeName
            // 
            this.colSchemeName.Caption = "方案名称";
            this.colSchemeName.FieldName = "Name";
            this.colSchemeName.Name = "colSchemeName";
            this.colSchemeName.Visible = true;
            this.colSchemeName.VisibleIndex = 1;
            this.colSchemeName.Width = 497;
            // 
            // colEditScheme
            // 
            this.colEditScheme.AppearanceCell.Options.UseTextOptions = true;
            this.colEditScheme.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colEditScheme.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colEditScheme.AppearanceHeader.Options.UseTextOptions = true;
            this.colEditScheme.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colEditScheme.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colEditScheme.Caption = "编辑";
            this.colEditScheme.ColumnEdit = this.repositoryEditScheme;
            this.colEditScheme.Name = "colEditScheme";
            this.colEditScheme.Visible = true;
            this.colEditScheme.VisibleIndex = 2;
            this.colEditScheme.Width = 126;
            // 
            // repositoryEditScheme
            // 
            this.repositoryEditScheme.AutoHeight = false;
            this.repositoryEditScheme.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            editorButtonImageOptions2.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("editorButtonImageOptions2.SvgImage")));
            editorButtonImageOptions2.SvgImageSize = new System.Drawing.Size(18, 18);
            this.repositoryEditScheme.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "编辑", -1, true, true, false, editorButtonImageOptions2, DevExpress.Utils.KeyShortcut.Empty, serializableAppearanceObject5, serializableAppearanceObject6, serializableAppearanceObject7, serializableAppearanceObject8, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.repositoryEditScheme.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.repositoryEditScheme.Name = "repositoryEditScheme";
            this.repositoryEditScheme.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // colDeleteScheme
            // 
            this.colDeleteScheme.AppearanceCell.Options.UseTextOptions = true;
            this.colDeleteScheme.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colDeleteScheme.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colDeleteScheme.AppearanceHeader.Options.UseTextOptions = true;
            this.colDeleteScheme.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colDeleteScheme.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colDeleteScheme.Caption = "删除";
            this.colDeleteScheme.ColumnEdit = this.repositoryDeleteScheme;
            this.colDeleteScheme.Name = "colDeleteScheme";
            this.colDeleteScheme.Visible = true;
            this.colDeleteScheme.VisibleIndex = 3;
            this.colDeleteScheme.Width = 143;
            // 
            // repositoryDeleteScheme
            // 
            this.repositoryDeleteScheme.AutoHeight = false;
            this.repositoryDeleteScheme.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            editorButtonImageOptions3.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("editorButtonImageOptions3.SvgImage")));
            editorButtonImageOptions3.SvgImageSize = new System.Drawing.Size(18, 18);
            this.repositoryDeleteScheme.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "删除", -1, true, true, false, editorButtonImageOptions3, DevExpress.Utils.KeyShortcut.Empty, serializableAppearanceObject9, serializableAppearanceObject10, serializableAppearanceObject11, serializableAppearanceObject12, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.repositoryDeleteScheme.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.repositoryDeleteScheme.Name = "repositoryDeleteScheme";
            this.repositoryDeleteScheme.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // btnImportScheme
            // 
            this.btnImportScheme.Caption = "导入";
            this.btnImportScheme.Id = 6;
            this.btnImportScheme.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnImportScheme.ImageOptions.SvgImage")));
            this.btnImportScheme.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.btnImportScheme.Name = "btnImportScheme";
            // 
            // btnExportScheme
            // 
            this.btnExportScheme.Caption = "导出";
            this.btnExportScheme.Id = 5;
            this.btnExportScheme.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnExportScheme.ImageOptions.SvgImage")));
            this.btnExportScheme.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.btnExportScheme.Name = "btnExportScheme";
            // 
            // btnSearchRules
            // 
            this.btnSearchRules.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.btnSearchRules.Caption = "搜索规则";
            this.btnSearchRules.Down = true;
            this.btnSearchRules.Id = 0;
            this.btnSearchRules.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnSearchRules.ImageOptions.SvgImage")));
            this.btnSearchRules.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.btnSearchRules.Name = "btnSearchRules";
            // 
            // btnTemplate
            // 
            this.btnTemplate.Caption = "模板管理";
            this.btnTemplate.Id = 25;
            this.btnTemplate.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnTemplate.ImageOptions.SvgImage")));
            this.btnTemplate.Name = "btnTemplate";
            // 
            // btnGlobalParam
            // 
            this.btnGlobalParam.Caption = "全局参数";
            this.btnGlobalParam.Id = 26;
            this.btnGlobalParam.ImageOptions.SvgImage = global::DRAMELIO.Frame.Scheme.Properties.Resources.方案_全局参数;
            this.btnGlobalParam.Name = "btnGlobalParam";
            // 
            // btnExportRuleUc
            // 
            this.btnExportRuleUc.Caption = "规则配置导出";
            this.btnExportRuleUc.Id = 36;
            this.btnExportRuleUc.ImageOptions.SvgImage = global::DRAMELIO.Frame.Scheme.Properties.Resources.word;
            this.btnExportRuleUc.Name = "btnExportRuleUc";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.barDockControlTop.Size = new System.Drawing.Size(1113, 33);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 653);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.barDockControlBottom.Size = new System.Drawing.Size(1113, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 33);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 620);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1113, 33);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 620);
            // 
            // dockManager1
            // 
            this.dockManager1.Form = this;
            this.dockManager1.MenuManager = this.barManager1;
            this.dockManager1.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.dockPanelOperator});
            this.dockManager1.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "System.Windows.Forms.MenuStrip",
            "System.Windows.Forms.StatusStrip",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl",
            "DevExpress.XtraBars.Navigation.OfficeNavigationBar",
            "DevExpress.XtraBars.Navigation.TileNavPane",
            "DevExpress.XtraBars.TabFormControl",
            "DevExpress.XtraBars.FluentDesignSystem.FluentDesignFormControl"});
            // 
            // dockPanelOperator
            // 
            this.dockPanelOperator.Controls.Add(this.dockPanelOperator_Container);
            customHeaderButtonImageOptions1.SvgImage = global::DRAMELIO.Frame.Scheme.Properties.Resources.折叠;
            customHeaderButtonImageOptions1.SvgImageSize = new System.Drawing.Size(15, 15);
            this.dockPanelOperator.CustomHeaderButtons.AddRange(new DevExpress.XtraBars.Docking2010.IButton[] {
            new DevExpress.XtraBars.Docking.CustomHeaderButton("折叠", false, customHeaderButtonImageOptions1, DevExpress.XtraBars.Docking2010.ButtonStyle.PushButton, "", -1, true, null, true, false, true, serializableAppearanceObject13, null, -1)});
            this.dockPanelOperator.Dock = DevExpress.XtraBars.Docking.DockingStyle.Left;
            this.dockPanelOperator.ID = new System.Guid("b76a4117-e6f7-4c96-8e7e-232ce7df8ff8");
            this.dockPanelOperator.Location = new System.Drawing.Point(0, 33);
            this.dockPanelOperator.Margin = new System.Windows.Forms.Padding(0);
            this.dockPanelOperator.Name = "dockPanelOperator";
            this.dockPanelOperator.Options.ShowAutoHideButton = false;
            this.dockPanelOperator.Options.ShowCloseButton = false;
            this.dockPanelOperator.OriginalSize = new System.Drawing.Size(262, 536);
            this.dockPanelOperator.Size = new System.Drawing.Size(262, 620);
            // 
            // dockPanelOperator_Container
            // 
            this.dockPanelOperator_Container.Controls.Add(this.tabPane1);
            this.dockPanelOperator_Container.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockPanelOperator_Container.Location = new System.Drawing.Point(4, 27);
            this.dockPanelOperator_Container.Margin = new System.Windows.Forms.Padding(0);
            this.dockPanelOperator_Container.Name = "dockPanelOperator_Container";
            this.dockPanelOperator_Container.Size = new System.Drawing.Size(253, 589);
            this.dockPanelOperator_Container.TabIndex = 0;
            // 
            // tabPane1
            // 
            this.tabPane1.AllowCollapse = DevExpress.Utils.DefaultBoolean.Default;
            this.tabPane1.Controls.Add(this.tabPageBaseSchema);
            this.tabPane1.Controls.Add(this.tabPageOperator);
            this.tabPane1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPane1.Location = new System.Drawing.Point(0, 0);
            this.tabPane1.Name = "tabPane1";
            this.tabPane1.Pages.AddRange(new DevExpress.XtraBars.Navigation.NavigationPageBase[] {
            this.tabPageBaseSchema,
            this.tabPageOperator});
            this.tabPane1.RegularSize = new System.Drawing.Size(253, 589);
            this.tabPane1.SelectedPage = this.tabPageOperator;
            this.tabPane1.Size = new System.Drawing.Size(253, 589);
            this.tabPane1.TabIndex = 0;
            // 
            // tabPageBaseSchema
            // 
            this.tabPageBaseSchema.Caption = "方案库";
            this.tabPageBaseSchema.Controls.Add(this.splitContainerControl1);
            this.tabPageBaseSchema.Controls.Add(this.splitterControl1);
            this.tabPageBaseSchema.Name = "tabPageBaseSchema";
            this.tabPageBaseSchema.PageText = "方案库";
            this.tabPageBaseSchema.Size = new System.Drawing.Size(255, 555);
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Horizontal = false;
            this.splitContainerControl1.Location = new System.Drawing.Point(5, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            // 
            // splitContainerControl1.Panel1
            // 
            this.splitContainerControl1.Panel1.Controls.Add(this.cbxBaseRule);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            // 
            // splitContainerControl1.Panel2
            // 
            this.splitContainerControl1.Panel2.Controls.Add(this.TreeBaseRule);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(250, 555);
            this.splitContainerControl1.SplitterPosition = 22;
            this.splitContainerControl1.TabIndex = 1;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // cbxBaseRule
            // 
            this.cbxBaseRule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbxBaseRule.Location = new System.Drawing.Point(0, 0);
            this.cbxBaseRule.MenuManager = this.barManager1;
            this.cbxBaseRule.Name = "cbxBaseRule";
            this.cbxBaseRule.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbxBaseRule.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Product", "产品类别"),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name", "方案名称"),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Id", "编号", 20, DevExpress.Utils.FormatType.None, "", false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Data.ColumnSortOrder.None, DevExpress.Utils.DefaultBoolean.Default)});
            this.cbxBaseRule.Properties.DisplayMember = "Name";
            this.cbxBaseRule.Properties.NullText = "[请选择标准方案]";
            this.cbxBaseRule.Properties.PopupSizeable = false;
            this.cbxBaseRule.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.cbxBaseRule.Properties.ValueMember = "Id";
            this.cbxBaseRule.Size = new System.Drawing.Size(250, 20);
            this.cbxBaseRule.TabIndex = 0;
            // 
            // TreeBaseRule
            // 
            this.TreeBaseRule.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colBaseId,
            this.colBaseName,
            this.colBaseParameter,
            this.colBaseDisable,
            this.colBaseIsRelation});
            this.TreeBaseRule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TreeBaseRule.Location = new System.Drawing.Point(0, 0);
            this.TreeBaseRule.Name = "TreeBaseRule";
            this.TreeBaseRule.OptionsBehavior.Editable = false;
            this.TreeBaseRule.OptionsMenu.EnableColumnMenu = false;
            this.TreeBaseRule.OptionsMenu.EnableFooterMenu = false;
            this.TreeBaseRule.OptionsMenu.ShowAutoFilterRowItem = false;
            this.TreeBaseRule.OptionsSelection.MultiSelect = true;
            this.TreeBaseRule.Size = new System.Drawing.Size(250, 528);
            this.TreeBaseRule.StateImageList = this.svgImageCollection2;
            this.TreeBaseRule.TabIndex = 0;
            // 
            // colBaseId
            // 
            this.colBaseId.Caption = "编号";
            this.colBaseId.FieldName = "Id";
            this.colBaseId.Name = "colBaseId";
            // 
            // colBaseName
            // 
            this.colBaseName.Caption = "检查规则";
            this.colBaseName.FieldName = "Name";
            this.colBaseName.Name = "colBaseName";
            this.colBaseName.Visible = true;
            this.colBaseName.VisibleIndex = 0;
            // 
            // colBaseParameter
            // 
            this.colBaseParameter.Caption = "参数";
            this.colBaseParameter.FieldName = "Parameter";
            this.colBaseParameter.Name = "colBaseParameter";
            // 
            // colBaseDisable
            // 
            this.colBaseDisable.Caption = "是否可用";
            this.colBaseDisable.FieldName = "Disable";
            this.colBaseDisable.Name = "colBaseDisable";
            // 
            // colBaseIsRelation
            // 
            this.colBaseIsRelation.Caption = "是否关联";
            this.colBaseIsRelation.FieldName = "Invalid";
            this.colBaseIsRelation.Name = "colBaseIsRelation";
            // 
            // svgImageCollection2
            // 
            this.svgImageCollection2.Add("rules", "rules", typeof(global::DRAMELIO.Frame.Scheme.Properties.Resources));
            this.svgImageCollection2.Add("rule", "rule", typeof(global::DRAMELIO.Frame.Scheme.Properties.Resources));
            // 
            // splitterControl1
            // 
            this.splitterControl1.Location = new System.Drawing.Point(0, 0);
            this.splitterControl1.Name = "splitterControl1";
            this.splitterControl1.Size = new System.Drawing.Size(5, 555);
            this.splitterControl1.TabIndex = 0;
            this.splitterControl1.TabStop = false;
            // 
            // tabPageOperator
            // 
            this.tabPageOperator.Caption = "算子库";
            this.tabPageOperator.Controls.Add(this.treeOperator);
            this.tabPageOperator.Name = "tabPageOperator";
            this.tabPageOperator.PageText = "算子库";
            this.tabPageOperator.Size = new System.Drawing.Size(262, 595);
            // 
            // treeOperator
            // 
            this.treeOperator.Appearance.FocusedRow.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.treeOperator.Appearance.FocusedRow.Options.UseFont = true;
            this.treeOperator.Appearance.SelectedRow.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.treeOperator.Appearance.SelectedRow.Options.UseFont = true;
            this.treeOperator.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.treeOperator.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn5});
            this.treeOperator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeOperator.FixedLineWidth = 1;
            this.treeOperator.Location = new System.Drawing.Point(0, 0);
            this.treeOperator.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.treeOperator.MenuManager = this.barManager1;
            this.treeOperator.Name = "treeOperator";
            this.treeOperator.OptionsBehavior.Editable = false;
            this.treeOperator.OptionsFind.AlwaysVisible = true;
            this.treeOperator.OptionsFind.FindNullPrompt = "搜索检查算子...";
            this.treeOperator.OptionsFind.ShowClearButton = false;
            this.treeOperator.OptionsFind.ShowFindButton = false;
            this.treeOperator.OptionsPrint.PrintHorzLines = false;
            this.treeOperator.OptionsPrint.PrintPageHeader = false;
            this.treeOperator.OptionsPrint.PrintReportFooter = false;
            this.treeOperator.OptionsPrint.PrintTree = false;
            this.treeOperator.OptionsPrint.PrintVertLines = false;
            this.treeOperator.OptionsPrint.UsePrintStyles = false;
            this.treeOperator.OptionsView.ShowColumns = false;
            this.treeOperator.OptionsView.ShowFirstLines = false;
            this.treeOperator.OptionsView.ShowHorzLines = false;
            this.treeOperator.OptionsView.ShowIndicator = false;
            this.treeOperator.OptionsView.ShowVertLines = false;
            this.treeOperator.Size = new System.Drawing.Size(262, 595);
            this.treeOperator.StateImageList = this.svgImageCollection1;
            this.treeOperator.TabIndex = 0;
            this.treeOperator.TreeLevelWidth = 19;
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "检查算子";
            this.treeListColumn1.FieldName = "Name";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            // 
            // treeListColumn5
            // 
            this.treeListColumn5.Caption = "类型";
            this.treeListColumn5.FieldName = "类型";
            this.treeListColumn5.MinWidth = 19;
            this.treeListColumn5.Name = "treeListColumn5";
            this.treeListColumn5.Width = 65;
            // 
            // svgImageCollection1
            // 
            this.svgImageCollection1.ImageSize = new System.Drawing.Size(18, 18);
            this.svgImageCollection1.Add("toolbox", "toolbox", typeof(global::DRAMELIO.Frame.Scheme.Properties.Resources));
            this.svgImageCollection1.Add("tool", "tool", typeof(global::DRAMELIO.Frame.Scheme.Properties.Resources));
            // 
            // btnNewRule
            // 
            this.btnNewRule.Caption = "新建规则";
            this.btnNewRule.Id = 9;
            this.btnNewRule.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnNewRule.ImageOptions.SvgImage")));
            this.btnNewRule.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.btnNewRule.Name = "btnNewRule";
            // 
            // btnEditRule
            // 
            this.btnEditRule.Caption = "编辑规则";
            this.btnEditRule.Id = 10;
            this.btnEditRule.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnEditRule.ImageOptions.SvgImage")));
            this.btnEditRule.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.btnEditRule.Name = "btnEditRule";
            // 
            // btnCopyRule
            // 
            this.btnCopyRule.Caption = "复制规则";
            this.btnCopyRule.Id = 11;
            this.btnCopyRule.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnCopyRule.ImageOptions.SvgImage")));
            this.btnCopyRule.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.btnCopyRule.Name = "btnCopyRule";
            // 
            // btnDeleteRule
            // 
            this.btnDeleteRule.Caption = "删除规则";
            this.btnDeleteRule.Id = 12;
            this.btnDeleteRule.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnDeleteRule.ImageOptions.SvgImage")));
            this.btnDeleteRule.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.btnDeleteRule.Name = "btnDeleteRule";
            // 
            // btnOperatorInfo
            // 
            this.btnOperatorInfo.Caption = "算子信息";
            this.btnOperatorInfo.Id = 13;
            this.btnOperatorInfo.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnOperatorInfo.ImageOptions.SvgImage")));
            this.btnOperatorInfo.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.btnOperatorInfo.Name = "btnOperatorInfo";
            // 
            // btnPasteRule
            // 
            this.btnPasteRule.Caption = "粘贴规则";
            this.btnPasteRule.Id = 17;
            this.btnPasteRule.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnPasteRule.ImageOptions.SvgImage")));
            this.btnPasteRule.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.btnPasteRule.Name = "btnPasteRule";
            // 
            // btnAddCategory
            // 
            this.btnAddCategory.Caption = "添加类别";
            this.btnAddCategory.Id = 18;
            this.btnAddCategory.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnAddCategory.ImageOptions.SvgImage")));
            this.btnAddCategory.Name = "btnAddCategory";
            // 
            // btnRefreshOperator
            // 
            this.btnRefreshOperator.Caption = "刷新列表";
            this.btnRefreshOperator.Id = 20;
            this.btnRefreshOperator.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnRefreshOperator.ImageOptions.SvgImage")));
            this.btnRefreshOperator.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.btnRefreshOperator.Name = "btnRefreshOperator";
            // 
            // btnRenameCategory
            // 
            this.btnRenameCategory.Caption = "重命名";
            this.btnRenameCategory.Id = 21;
            this.btnRenameCategory.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnRenameCategory.ImageOptions.SvgImage")));
            this.btnRenameCategory.Name = "btnRenameCategory";
            // 
            // btnDeleteCategory
            // 
            this.btnDeleteCategory.Caption = "删除";
            this.btnDeleteCategory.Id = 22;
            this.btnDeleteCategory.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnDeleteCategory.ImageOptions.SvgImage")));
            this.btnDeleteCategory.Name = "btnDeleteCategory";
            // 
            // btnRenameRule
            // 
            this.btnRenameRule.Caption = "重命名规则";
            this.btnRenameRule.Id = 23;
            this.btnRenameRule.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnRenameRule.ImageOptions.SvgImage")));
            this.btnRenameRule.Name = "btnRenameRule";
            // 
            // btnAddSubCategory
            // 
            this.btnAddSubCategory.Caption = "添加子类别";
            this.btnAddSubCategory.Id = 24;
            this.btnAddSubCategory.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnAddSubCategory.ImageOptions.SvgImage")));
            this.btnAddSubCategory.Name = "btnAddSubCategory";
            // 
            // btnDisabledRule
            // 
            this.btnDisabledRule.Caption = "禁用规则";
            this.btnDisabledRule.Id = 27;
            this.btnDisabledRule.ImageOptions.SvgImage = global::DRAMELIO.Frame.Scheme.Properties.Resources.disabled_rule;
            this.btnDisabledRule.Name = "btnDisabledRule";
            // 
            // btnEnabledRule
            // 
            this.btnEnabledRule.Caption = "启用规则";
            this.btnEnabledRule.Id = 28;
            this.btnEnabledRule.ImageOptions.SvgImage = global::DRAMELIO.Frame.Scheme.Properties.Resources.enabled_rule;
            this.btnEnabledRule.Name = "btnEnabledRule";
            // 
            // btnHidedRule
            // 
            this.btnHidedRule.Caption = "隐藏规则";
            this.btnHidedRule.Id = 29;
            this.btnHidedRule.ImageOptions.SvgImage = global::DRAMELIO.Frame.Scheme.Properties.Resources.invisible;
            this.btnHidedRule.Name = "btnHidedRule";
            // 
            // btnCopySub
            // 
            this.btnCopySub.Caption = "复制";
            this.btnCopySub.Id = 30;
            this.btnCopySub.ImageOptions.SvgImage = global::DRAMELIO.Frame.Scheme.Properties.Resources.copy;
            this.btnCopySub.Name = "btnCopySub";
            // 
            // btnPasteSub
            // 
            this.btnPasteSub.Caption = "粘贴";
            this.btnPasteSub.Id = 31;
            this.btnPasteSub.ImageOptions.SvgImage = global::DRAMELIO.Frame.Scheme.Properties.Resources.copy_rule;
            this.btnPasteSub.Name = "btnPasteSub";
            // 
            // btnCopyOther
            // 
            this.btnCopyOther.Caption = "复制";
            this.btnCopyOther.Id = 32;
            this.btnCopyOther.ImageOptions.SvgImage = global::DRAMELIO.Frame.Scheme.Properties.Resources.copy;
            this.btnCopyOther.Name = "btnCopyOther";
            // 
            // btnPasteOther
            // 
            this.btnPasteOther.Caption = "粘贴";
            this.btnPasteOther.Id = 33;
            this.btnPasteOther.ImageOptions.SvgImage = global::DRAMELIO.Frame.Scheme.Properties.Resources.copy_rule;
            this.btnPasteOther.Name = "btnPasteOther";
            // 
            // btnNewAll
            // 
            this.btnNewAll.Caption = "基于方案新建";
            this.btnNewAll.Id = 34;
            this.btnNewAll.ImageOptions.SvgImage = global::DRAMELIO.Frame.Scheme.Properties.Resources.copy_rule;
            this.btnNewAll.Name = "btnNewAll";
            // 
            // btnNewSelect
            // 
            this.btnNewSelect.Caption = "基于选择新建";
            this.btnNewSelect.Id = 35;
            this.btnNewSelect.ImageOptions.SvgImage = global::DRAMELIO.Frame.Scheme.Properties.Resources.checklist;
            this.btnNewSelect.Name = "btnNewSelect";
            // 
            // itemTreeLookUpScheme
            // 
            this.itemTreeLookUpScheme.AutoHeight = false;
            this.itemTreeLookUpScheme.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.itemTreeLookUpScheme.Name = "itemTreeLookUpScheme";
            this.itemTreeLookUpScheme.TreeList = this.repositoryItemTreeListLookUpEdit1TreeList;
            // 
            // repositoryItemTreeListLookUpEdit1TreeList
            // 
            this.repositoryItemTreeListLookUpEdit1TreeList.Location = new System.Drawing.Point(0, 0);
            this.repositoryItemTreeListLookUpEdit1TreeList.Name = "repositoryItemTreeListLookUpEdit1TreeList";
            this.repositoryItemTreeListLookUpEdit1TreeList.OptionsView.ShowIndentAsRowStyle = true;
            this.repositoryItemTreeListLookUpEdit1TreeList.Size = new System.Drawing.Size(400, 200);
            this.repositoryItemTreeListLookUpEdit1TreeList.TabIndex = 0;
            // 
            // splitContainerControl2
            // 
            this.splitContainerControl2.Location = new System.Drawing.Point(34, 2);
            this.splitContainerControl2.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.splitContainerControl2.Name = "splitContainerControl2";
            // 
            // splitContainerControl2.Panel1
            // 
            this.splitContainerControl2.Panel1.Controls.Add(this.treeRules);
            this.splitContainerControl2.Panel1.Text = "Panel1";
            // 
            // splitContainerControl2.Panel2
            // 
            this.splitContainerControl2.Panel2.Text = "Panel2";
            this.splitContainerControl2.Size = new System.Drawing.Size(815, 616);
            this.splitContainerControl2.SplitterPosition = 568;
            this.splitContainerControl2.TabIndex = 0;
            // 
            // treeRules
            // 
            this.behaviorManager1.SetBehaviors(this.treeRules, new DevExpress.Utils.Behaviors.Behavior[] {
            DevExpress.Utils.DragDrop.DragDropBehavior.Create(typeof(DevExpress.XtraTreeList.TreeListDragDropSource), true, true, true, true, this.dragDropEvents2)});
            this.treeRules.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.treeRules.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colId,
            this.colName,
            this.colParameter,
            this.colDisable,
            this.colIsRelation});
            this.treeRules.Cursor = System.Windows.Forms.Cursors.Default;
            this.treeRules.CustomizationFormBounds = new System.Drawing.Rectangle(278, 703, 322, 298);
            this.treeRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeRules.FixedLineWidth = 1;
            treeListFormatRule1.Column = this.colIsRelation;
            treeListFormatRule1.ColumnApplyTo = this.colIsRelation;
            treeListFormatRule1.Name = "算子是否关联";
            formatConditionRuleExpression1.Expression = "[Invalid] = 1";
            formatConditionRuleExpression1.PredefinedName = "Red Text";
            treeListFormatRule1.Rule = formatConditionRuleExpression1;
            treeListFormatRule2.Column = this.colDisable;
            treeListFormatRule2.ColumnApplyTo = this.colName;
            treeListFormatRule2.Name = "算子是否隐藏";
            formatConditionRuleExpression2.Appearance.ForeColor = System.Drawing.Color.Silver;
            formatConditionRuleExpression2.Appearance.Options.UseForeColor = true;
            formatConditionRuleExpression2.Expression = "[Disable] = 2";
            treeListFormatRule2.Rule = formatConditionRuleExpression2;
            treeListFormatRule3.Column = this.colDisable;
            treeListFormatRule3.ColumnApplyTo = this.colName;
            treeListFormatRule3.Name = "算子是否可用";
            formatConditionRuleExpression3.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Strikeout);
            formatConditionRuleExpression3.Appearance.Options.UseFont = true;
            formatConditionRuleExpression3.Expression = "[Disable] = 1";
            treeListFormatRule3.Rule = formatConditionRuleExpression3;
            this.treeRules.FormatRules.Add(treeListFormatRule1);
            this.treeRules.FormatRules.Add(treeListFormatRule2);
            this.treeRules.FormatRules.Add(treeListFormatRule3);
            this.treeRules.Location = new System.Drawing.Point(0, 0);
            this.treeRules.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.treeRules.MenuManager = this.barManager1;
            this.treeRules.Name = "treeRules";
            this.treeRules.OptionsBehavior.AutoScrollOnSorting = false;
            this.treeRules.OptionsBehavior.Editable = false;
            this.treeRules.OptionsBehavior.PopulateServiceColumns = true;
            this.treeRules.OptionsCustomization.AllowSort = false;
            this.treeRules.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Multiple;
            this.treeRules.OptionsMenu.EnableColumnMenu = false;
            this.treeRules.OptionsMenu.EnableFooterMenu = false;
            this.treeRules.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeRules.OptionsPrint.PrintHorzLines = false;
            this.treeRules.OptionsPrint.PrintReportFooter = false;
            this.treeRules.OptionsPrint.PrintVertLines = false;
            this.treeRules.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeRules.OptionsSelection.MultiSelect = true;
            this.treeRules.OptionsView.ShowSummaryFooter = true;
            this.treeRules.OptionsView.ShowTreeLines = DevExpress.Utils.DefaultBoolean.True;
            this.treeRules.Size = new System.Drawing.Size(568, 616);
            this.treeRules.StateImageList = this.svgImageCollection2;
            this.treeRules.TabIndex = 0;
            this.treeRules.TreeLevelWidth = 19;
            // 
            // colId
            // 
            this.colId.Caption = "编号";
            this.colId.FieldName = "Id";
            this.colId.MinWidth = 19;
            this.colId.Name = "colId";
            this.colId.Width = 54;
            // 
            // colParameter
            // 
            this.colParameter.Caption = "参数";
            this.colParameter.FieldName = "Parameter";
            this.colParameter.MinWidth = 19;
            this.colParameter.Name = "colParameter";
            this.colParameter.Visible = true;
            this.colParameter.VisibleIndex = 1;
            this.colParameter.Width = 330;
            // 
            // popupOperator
            // 
            this.popupOperator.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNewRule),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnOperatorInfo),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnRefreshOperator)});
            this.popupOperator.Manager = this.barManager1;
            this.popupOperator.Name = "popupOperator";
            // 
            // popupRule
            // 
            this.popupRule.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEditRule),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnRenameRule),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCopyRule),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnPasteRule),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteRule),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDisabledRule),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEnabledRule),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnHidedRule)});
            this.popupRule.Manager = this.barManager1;
            this.popupRule.Name = "popupRule";
            // 
            // popupCategory
            // 
            this.popupCategory.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnAddCategory),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnRenameCategory),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteCategory)});
            this.popupCategory.Manager = this.barManager1;
            this.popupCategory.Name = "popupCategory";
            // 
            // popupSubCategory
            // 
            this.popupSubCategory.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnAddSubCategory),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnRenameCategory),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteCategory),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCopySub),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnPasteSub)});
            this.popupSubCategory.Manager = this.barManager1;
            this.popupSubCategory.Name = "popupSubCategory";
            // 
            // popupOtherCategory
            // 
            this.popupOtherCategory.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnRenameCategory),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteCategory),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCopyOther),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnPasteOther)});
            this.popupOtherCategory.Manager = this.barManager1;
            this.popupOtherCategory.Name = "popupOtherCategory";
            // 
            // btnOperatorExpand
            // 
            this.btnOperatorExpand.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnOperatorExpand.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnOperatorExpand.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.BottomCenter;
            this.btnOperatorExpand.ImageOptions.SvgImage = global::DRAMELIO.Frame.Scheme.Properties.Resources.展开;
            this.btnOperatorExpand.ImageOptions.SvgImageSize = new System.Drawing.Size(12, 12);
            this.btnOperatorExpand.Location = new System.Drawing.Point(2, 2);
            this.btnOperatorExpand.Name = "btnOperatorExpand";
            this.btnOperatorExpand.Size = new System.Drawing.Size(24, 22);
            this.btnOperatorExpand.TabIndex = 0;
            // 
            // btnOperatorExpandText
            // 
            this.btnOperatorExpandText.Appearance.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.btnOperatorExpandText.Appearance.Options.UseFont = true;
            this.btnOperatorExpandText.AppearanceHovered.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.btnOperatorExpandText.AppearanceHovered.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
            this.btnOperatorExpandText.AppearanceHovered.ForeColor = System.Drawing.Color.Black;
            this.btnOperatorExpandText.AppearanceHovered.Options.UseBorderColor = true;
            this.btnOperatorExpandText.AppearanceHovered.Options.UseFont = true;
            this.btnOperatorExpandText.AppearanceHovered.Options.UseForeColor = true;
            this.btnOperatorExpandText.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnOperatorExpandText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOperatorExpandText.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnOperatorExpandText.Location = new System.Drawing.Point(2, 2);
            this.btnOperatorExpandText.Name = "btnOperatorExpandText";
            this.btnOperatorExpandText.ShowToolTips = false;
            this.btnOperatorExpandText.Size = new System.Drawing.Size(24, 612);
            this.btnOperatorExpandText.TabIndex = 1;
            this.btnOperatorExpandText.Text = "检\r\n\r\n查\r\n\r\n算\r\n\r\n子";
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.panelControl1);
            this.layoutControl1.Controls.Add(this.splitContainerControl2);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(262, 33);
            this.layoutControl1.Margin = new System.Windows.Forms.Padding(0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(1018, 653, 650, 400);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(851, 620);
            this.layoutControl1.TabIndex = 7;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnOperatorExpand);
            this.panelControl1.Controls.Add(this.btnOperatorExpandText);
            this.panelControl1.Location = new System.Drawing.Point(2, 2);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(28, 616);
            this.panelControl1.TabIndex = 8;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Size = new System.Drawing.Size(851, 620);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.splitContainerControl2;
            this.layoutControlItem1.Location = new System.Drawing.Point(32, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(819, 620);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.panelControl1;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(32, 620);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            this.layoutControlItem2.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            // 
            // barEditItem1
            // 
            this.barEditItem1.Caption = "检查方案：";
            this.barEditItem1.Edit = this.repSearchLookUpScheme;
            this.barEditItem1.Id = 7;
            this.barEditItem1.Name = "barEditItem1";
            // 
            // popupBaseRule
            // 
            this.popupBaseRule.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNewAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNewSelect)});
            this.popupBaseRule.Manager = this.barManager1;
            this.popupBaseRule.Name = "popupBaseRule";
            // 
            // UcScheme
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl1);
            this.Controls.Add(this.dockPanelOperator);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "UcScheme";
            this.Size = new System.Drawing.Size(1113, 653);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repSearchLookUpScheme)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repSearchLookUpSchemeView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryEditScheme)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryDeleteScheme)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).EndInit();
            this.dockPanelOperator.ResumeLayout(false);
            this.dockPanelOperator_Container.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabPane1)).EndInit();
            this.tabPane1.ResumeLayout(false);
            this.tabPageBaseSchema.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbxBaseRule.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TreeBaseRule)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.svgImageCollection2)).EndInit();
            this.tabPageOperator.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeOperator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.svgImageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemTreeLookUpScheme)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTreeListLookUpEdit1TreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2)).EndInit();
            this.splitContainerControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeRules)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupOperator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupRule)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupCategory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupSubCategory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupOtherCategory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupBaseRule)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraTreeList.Columns.TreeListColumn colIsRelation;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colDisable;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem btnSearchRules;
        private DevExpress.XtraBars.BarButtonItem btnExportScheme;
        private DevExpress.XtraBars.BarButtonItem btnImportScheme;
        private DevExpress.XtraBars.BarEditItem cbxScheme;
        private DevExpress.XtraBars.BarButtonItem btnNewRule;
        private DevExpress.XtraBars.BarButtonItem btnEditRule;
        private DevExpress.XtraBars.BarButtonItem btnCopyRule;
        private DevExpress.XtraBars.BarButtonItem btnDeleteRule;
        private DevExpress.XtraBars.BarButtonItem btnOperatorInfo;
        private DevExpress.XtraBars.BarButtonItem btnPasteRule;
        private DevExpress.XtraBars.BarButtonItem btnAddCategory;
        private DevExpress.XtraBars.BarButtonItem btnRefreshOperator;
        private DevExpress.XtraBars.BarButtonItem btnRenameCategory;
        private DevExpress.XtraBars.BarButtonItem btnDeleteCategory;
        private DevExpress.XtraBars.BarButtonItem btnRenameRule;
        private DevExpress.XtraBars.BarButtonItem btnAddSubCategory;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.Docking.DockManager dockManager1;
        private DevExpress.XtraBars.Docking.DockPanel dockPanelOperator;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanelOperator_Container;
        private DevExpress.XtraBars.Navigation.TabPane tabPane1;
        private DevExpress.XtraBars.Navigation.TabNavigationPage tabPageBaseSchema;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraEditors.LookUpEdit cbxBaseRule;
        private CustomTreeList TreeBaseRule;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colBaseId;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colBaseName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colBaseParameter;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colBaseDisable;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colBaseIsRelation;
        private DevExpress.XtraEditors.SplitterControl splitterControl1;
        private DevExpress.XtraBars.Navigation.TabNavigationPage tabPageOperator;
        private DevExpress.XtraTreeList.TreeList treeOperator;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraBars.BarButtonItem btnDisabledRule;
        private DevExpress.XtraBars.BarButtonItem btnEnabledRule;
        private DevExpress.XtraBars.BarButtonItem btnHidedRule;
        private DevExpress.XtraBars.BarButtonItem btnCopySub;
        private DevExpress.XtraBars.BarButtonItem btnPasteSub;
        private DevExpress.XtraBars.BarButtonItem btnCopyOther;
        private DevExpress.XtraBars.BarButtonItem btnPasteOther;
        private DevExpress.XtraBars.BarButtonItem btnTemplate;
        private DevExpress.XtraBars.BarButtonItem btnGlobalParam;
        private DevExpress.XtraBars.BarButtonItem btnNewAll;
        private DevExpress.XtraBars.BarButtonItem btnNewSelect;
        private DevExpress.XtraEditors.Repository.RepositoryItemTreeListLookUpEdit itemTreeLookUpScheme;
        private DevExpress.XtraTreeList.TreeList repositoryItemTreeListLookUpEdit1TreeList;
        private DevExpress.XtraBars.BarButtonItem btnExportRuleUc;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl2;
        private CustomTreeList treeRules;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colId;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colParameter;
        private DevExpress.XtraBars.PopupMenu popupOperator;
        private DevExpress.XtraBars.PopupMenu popupRule;
        private DevExpress.Utils.SvgImageCollection svgImageCollection1;
        private DevExpress.Utils.SvgImageCollection svgImageCollection2;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;
        private DevExpress.Utils.DragDrop.DragDropEvents dragDropEvents2;
        private DevExpress.Utils.DragDrop.DragDropEvents dragDropEvents1;
        private DevExpress.XtraBars.PopupMenu popupCategory;
        private DevExpress.XtraBars.PopupMenu popupSubCategory;
        private DevExpress.XtraBars.PopupMenu popupOtherCategory;
        private DevExpress.XtraEditors.SimpleButton btnOperatorExpand;
        private DevExpress.XtraEditors.SimpleButton btnOperatorExpandText;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn5;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraBars.BarEditItem barEditItem1;
        private DevExpress.XtraBars.PopupMenu popupBaseRule;
        private DevExpress.XtraEditors.Repository.RepositoryItemSearchLookUpEdit repSearchLookUpScheme;
        private DevExpress.XtraGrid.Views.Grid.GridView repSearchLookUpSchemeView;
        private DevExpress.XtraGrid.Columns.GridColumn colSchemeProduct;
        private DevExpress.XtraGrid.Columns.GridColumn colSchemeName;
        private DevExpress.XtraGrid.Columns.GridColumn colEditScheme;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryEditScheme;
        private DevExpress.XtraGrid.Columns.GridColumn colDeleteScheme;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryDeleteScheme;
    }
}
