namespace DRAMELIO.Frame.Result
{
    partial class UcResultList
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcResultList));
            this.repositoryItemCheckedComboBoxEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colResultType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colResultTypeImg = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemImageComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.colDescribe = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colRuleName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colRuleId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCheckObjectName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colImage = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemImageComboBox2 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.colmg = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colConfirm = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.colId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.btnFailFilter = new DevExpress.XtraBars.BarButtonItem();
            this.btnErrorFilter = new DevExpress.XtraBars.BarButtonItem();
            this.btnWaringFilter = new DevExpress.XtraBars.BarButtonItem();
            this.btnInfoFilter = new DevExpress.XtraBars.BarButtonItem();
            this.btnRefresh = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeleteReord = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeleteAll = new DevExpress.XtraBars.BarButtonItem();
            this.btnZoomToObj = new DevExpress.XtraBars.BarButtonItem();
            this.btnPanToEntities = new DevExpress.XtraBars.BarButtonItem();
            this.btnAddRecord = new DevExpress.XtraBars.BarButtonItem();
            this.btnCutImg = new DevExpress.XtraBars.BarButtonItem();
            this.btnClearFilter = new DevExpress.XtraBars.BarButtonItem();
            this.cbxByGroup = new DevExpress.XtraBars.BarCheckItem();
            this.standaloneBarDockControl1 = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bar4 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.btnViewImg = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeleteImg = new DevExpress.XtraBars.BarButtonItem();
            this.btnReSelect = new DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemCheckedComboBoxEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit();
            this.btnAddData = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem6 = new DevExpress.XtraBars.BarButtonItem();
            this.barEditItem1 = new DevExpress.XtraBars.BarEditItem();
            this.barButtonItem11 = new DevExpress.XtraBars.BarButtonItem();
            this.btnOpenMap = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem10 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem13 = new DevExpress.XtraBars.BarButtonItem();
            this.btnSaveMap = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem14 = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.dataNavigator1 = new DevExpress.XtraEditors.DataNavigator();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.spinGoto = new DevExpress.XtraEditors.SpinEdit();
            this.cbxPageSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnGoto = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.simpleLabelItem1 = new DevExpress.XtraLayout.SimpleLabelItem();
            this.simpleLabelItem5 = new DevExpress.XtraLayout.SimpleLabelItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.simpleLabelItem2 = new DevExpress.XtraLayout.SimpleLabelItem();
            this.simpleLabelItem3 = new DevExpress.XtraLayout.SimpleLabelItem();
            this.simpleLabelItem4 = new DevExpress.XtraLayout.SimpleLabelItem();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinGoto.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxPageSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem4)).BeginInit();
            this.SuspendLayout();
            // 
            // repositoryItemCheckedComboBoxEdit2
            // 
            this.repositoryItemCheckedComboBoxEdit2.AllowMultiSelect = true;
            this.repositoryItemCheckedComboBoxEdit2.AutoHeight = false;
            this.repositoryItemCheckedComboBoxEdit2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemCheckedComboBoxEdit2.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("H01.gdb", "H01.gdb"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("H02.gdb", "H02.gdb")});
            this.repositoryItemCheckedComboBoxEdit2.Name = "repositoryItemCheckedComboBoxEdit2";
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.EmbeddedNavigator.Buttons.Append.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.Edit.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.Last.Tag = "last";
            this.gridControl1.EmbeddedNavigator.Buttons.Next.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.NextPage.Tag = "nextPage";
            this.gridControl1.EmbeddedNavigator.Buttons.Prev.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.PrevPage.Tag = "prevPage";
            this.gridControl1.EmbeddedNavigator.Buttons.Remove.Visible = false;
            this.gridControl1.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(2);
            this.gridControl1.EmbeddedNavigator.TextStringFormat = "第 {0}/{1} 条";
            this.gridControl1.Location = new System.Drawing.Point(0, 30);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Margin = new System.Windows.Forms.Padding(2);
            this.gridControl1.MenuManager = this.barManager1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemImageComboBox2,
            this.repositoryItemCheckEdit1,
            this.repositoryItemImageComboBox1});
            this.gridControl1.Size = new System.Drawing.Size(1068, 312);
            this.gridControl1.TabIndex = 3;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.ColumnPanelRowHeight = 0;
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colResultType,
            this.colResultTypeImg,
            this.colDescribe,
            this.colRuleName,
            this.colRuleId,
            this.colCheckObjectName,
            this.colImage,
            this.colmg,
            this.colConfirm,
            this.colId});
            this.gridView1.DetailHeight = 272;
            this.gridView1.FooterPanelHeight = 0;
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.GroupRowHeight = 0;
            this.gridView1.LevelIndent = 0;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.AllowGroupExpandAnimation = DevExpress.Utils.DefaultBoolean.False;
            this.gridView1.OptionsBehavior.AllowPartialRedrawOnScrolling = false;
            this.gridView1.OptionsSelection.MultiSelect = true;
            this.gridView1.OptionsView.AllowHtmlDrawHeaders = true;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.PreviewIndent = 0;
            this.gridView1.RowHeight = 0;
            this.gridView1.ViewCaptionHeight = 0;
            // 
            // colResultType
            // 
            this.colResultType.Caption = "消息类型";
            this.colResultType.FieldName = "ResultType";
            this.colResultType.MinWidth = 22;
            this.colResultType.Name = "colResultType";
            this.colResultType.Width = 82;
            // 
            // colResultTypeImg
            // 
            this.colResultTypeImg.AppearanceCell.Options.UseTextOptions = true;
            this.colResultTypeImg.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colResultTypeImg.AppearanceHeader.Options.UseTextOptions = true;
            this.colResultTypeImg.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colResultTypeImg.Caption = "类型";
            this.colResultTypeImg.ColumnEdit = this.repositoryItemImageComboBox1;
            this.colResultTypeImg.FieldName = "ResultTypeImg";
            this.colResultTypeImg.ImageOptions.Alignment = System.Drawing.StringAlignment.Center;
            this.colResultTypeImg.MaxWidth = 60;
            this.colResultTypeImg.MinWidth = 60;
            this.colResultTypeImg.Name = "colResultTypeImg";
            this.colResultTypeImg.OptionsColumn.AllowEdit = false;
            this.colResultTypeImg.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colResultTypeImg.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
            this.colResultTypeImg.OptionsFilter.PopupExcelFilterTextFilters = DevExpress.XtraGrid.Columns.ExcelFilterTextFilters.TextFilters;
            this.colResultTypeImg.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.colResultTypeImg.Visible = true;
            this.colResultTypeImg.VisibleIndex = 0;
            this.colResultTypeImg.Width = 60;
            // 
            // repositoryItemImageComboBox1
            // 
            this.repositoryItemImageComboBox1.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.repositoryItemImageComboBox1.Appearance.Options.UseTextOptions = true;
            this.repositoryItemImageComboBox1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.repositoryItemImageComboBox1.AutoHeight = false;
            this.repositoryItemImageComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImageComboBox1.ContextImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.repositoryItemImageComboBox1.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.repositoryItemImageComboBox1.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("未知", 0, 0),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("消息", 1, 1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("警告", 2, 2),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("错误", 3, 3),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("异常", 4, 4)});
            this.repositoryItemImageComboBox1.Name = "repositoryItemImageComboBox1";
            this.repositoryItemImageComboBox1.SmallImages = this.imageCollection1;
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "未知_20.png");
            this.imageCollection1.Images.SetKeyName(1, "提示信息_20.png");
            this.imageCollection1.Images.SetKeyName(2, "警告消息_20.png");
            this.imageCollection1.Images.SetKeyName(3, "错误信息_20.png");
            this.imageCollection1.Images.SetKeyName(4, "异常消息_20.png");
            // 
            // colDescribe
            // 
            this.colDescribe.Caption = "描述";
            this.colDescribe.FieldName = "Describe";
            this.colDescribe.MinWidth = 21;
            this.colDescribe.Name = "colDescribe";
            this.colDescribe.Visible = true;
            this.colDescribe.VisibleIndex = 3;
            this.colDescribe.Width = 518;
            // 
            // colRuleName
            // 
            this.colRuleName.Caption = "检查规则";
            this.colRuleName.FieldName = "RuleName";
            this.colRuleName.Name = "colRuleName";
            this.colRuleName.OptionsColumn.AllowEdit = false;
            this.colRuleName.Visible = true;
            this.colRuleName.VisibleIndex = 2;
            this.colRuleName.Width = 179;
            // 
            // colRuleId
            // 
            this.colRuleId.Caption = "检查规则Id";
            this.colRuleId.FieldName = "RuleId";
            this.colRuleId.MinWidth = 22;
            this.colRuleId.Name = "colRuleId";
            this.colRuleId.Width = 82;
            // 
            // colCheckObjectName
            // 
            this.colCheckObjectName.Caption = "检查数据";
            this.colCheckObjectName.FieldName = "ObjectName";
            this.colCheckObjectName.MinWidth = 22;
            this.colCheckObjectName.Name = "colCheckObjectName";
            this.colCheckObjectName.OptionsColumn.AllowEdit = false;
            this.colCheckObjectName.Visible = true;
            this.colCheckObjectName.VisibleIndex = 1;
            this.colCheckObjectName.Width = 209;
            // 
            // colImage
            // 
            this.colImage.AppearanceCell.Options.UseTextOptions = true;
            this.colImage.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colImage.AppearanceHeader.Options.UseTextOptions = true;
            this.colImage.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colImage.Caption = "截图";
            this.colImage.ColumnEdit = this.repositoryItemImageComboBox2;
            this.colImage.FieldName = "Image";
            this.colImage.ImageOptions.Alignment = System.Drawing.StringAlignment.Center;
            this.colImage.MinWidth = 22;
            this.colImage.Name = "colImage";
            this.colImage.OptionsColumn.AllowEdit = false;
            this.colImage.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colImage.OptionsFilter.AllowFilter = false;
            this.colImage.Width = 90;
            // 
            // repositoryItemImageComboBox2
            // 
            this.repositoryItemImageComboBox2.Appearance.Options.UseTextOptions = true;
            this.repositoryItemImageComboBox2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.repositoryItemImageComboBox2.AutoHeight = false;
            this.repositoryItemImageComboBox2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImageComboBox2.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.repositoryItemImageComboBox2.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("截图", 0, -1)});
            this.repositoryItemImageComboBox2.Name = "repositoryItemImageComboBox2";
            // 
            // colmg
            // 
            this.colmg.Caption = "截图";
            this.colmg.FieldName = "Img";
            this.colmg.MinWidth = 22;
            this.colmg.Name = "colmg";
            this.colmg.Width = 82;
            // 
            // colConfirm
            // 
            this.colConfirm.AppearanceCell.Options.UseTextOptions = true;
            this.colConfirm.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colConfirm.AppearanceHeader.Options.UseTextOptions = true;
            this.colConfirm.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colConfirm.Caption = "添加到白名单";
            this.colConfirm.ColumnEdit = this.repositoryItemCheckEdit1;
            this.colConfirm.FieldName = "Confirm";
            this.colConfirm.MinWidth = 100;
            this.colConfirm.Name = "colConfirm";
            this.colConfirm.Width = 94;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // colId
            // 
            this.colId.Caption = "id";
            this.colId.FieldName = "Id";
            this.colId.Name = "colId";
            this.colId.Width = 66;
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar2,
            this.bar1,
            this.bar4});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.DockControls.Add(this.standaloneBarDockControl1);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnErrorFilter,
            this.btnInfoFilter,
            this.btnWaringFilter,
            this.btnDeleteReord,
            this.btnZoomToObj,
            this.btnPanToEntities,
            this.btnAddRecord,
            this.btnCutImg,
            this.btnViewImg,
            this.btnDeleteImg,
            this.btnReSelect,
            this.btnDeleteAll,
            this.btnRefresh,
            this.btnClearFilter,
            this.cbxByGroup,
            this.btnFailFilter});
            this.barManager1.MaxItemId = 41;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckedComboBoxEdit1});
            // 
            // bar2
            // 
            this.bar2.BarName = "自定义3";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.bar2.FloatLocation = new System.Drawing.Point(606, 342);
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnFailFilter, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnErrorFilter, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnWaringFilter, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnInfoFilter, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnRefresh, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteReord),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnZoomToObj, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnPanToEntities, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnAddRecord, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCutImg),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnClearFilter, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.cbxByGroup)});
            this.bar2.OptionsBar.DrawBorder = false;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.StandaloneBarDockControl = this.standaloneBarDockControl1;
            this.bar2.Text = "自定义3";
            // 
            // btnFailFilter
            // 
            this.btnFailFilter.Caption = "异常";
            this.btnFailFilter.Id = 38;
            this.btnFailFilter.ImageOptions.SvgImage = global::DRAMELIO.Frame.Result.Properties.Resources.异常;
            this.btnFailFilter.Name = "btnFailFilter";
            // 
            // btnErrorFilter
            // 
            this.btnErrorFilter.Caption = "错误";
            this.btnErrorFilter.Id = 4;
            this.btnErrorFilter.ImageOptions.SvgImage = global::DRAMELIO.Frame.Result.Properties.Resources.错误;
            this.btnErrorFilter.ItemAppearance.Disabled.ForeColor = System.Drawing.Color.Black;
            this.btnErrorFilter.ItemAppearance.Disabled.Options.UseForeColor = true;
            this.btnErrorFilter.Name = "btnErrorFilter";
            // 
            // btnWaringFilter
            // 
            this.btnWaringFilter.Caption = "警告";
            this.btnWaringFilter.Id = 6;
            this.btnWaringFilter.ImageOptions.SvgImage = global::DRAMELIO.Frame.Result.Properties.Resources.警告;
            this.btnWaringFilter.ItemAppearance.Disabled.ForeColor = System.Drawing.Color.Black;
            this.btnWaringFilter.ItemAppearance.Disabled.Options.UseForeColor = true;
            this.btnWaringFilter.Name = "btnWaringFilter";
            // 
            // btnInfoFilter
            // 
            this.btnInfoFilter.Caption = "消息";
            this.btnInfoFilter.Id = 5;
            this.btnInfoFilter.ImageOptions.SvgImage = global::DRAMELIO.Frame.Result.Properties.Resources.消息;
            this.btnInfoFilter.ItemAppearance.Disabled.ForeColor = System.Drawing.Color.Black;
            this.btnInfoFilter.ItemAppearance.Disabled.Options.UseForeColor = true;
            this.btnInfoFilter.Name = "btnInfoFilter";
            // 
            // btnRefresh
            // 
            this.btnRefresh.Caption = "刷新";
            this.btnRefresh.Id = 30;
            this.btnRefresh.ImageOptions.SvgImage = global::DRAMELIO.Frame.Result.Properties.Resources.刷新;
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnDeleteReord
            // 
            this.btnDeleteReord.Caption = "删除";
            this.btnDeleteReord.Id = 19;
            this.btnDeleteReord.ImageOptions.SvgImage = global::DRAMELIO.Frame.Result.Properties.Resources.删除;
            this.btnDeleteReord.Name = "btnDeleteReord";
            this.btnDeleteReord.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnDeleteAll
            // 
            this.btnDeleteAll.Caption = "清空";
            this.btnDeleteAll.Id = 29;
            this.btnDeleteAll.ImageOptions.SvgImage = global::DRAMELIO.Frame.Result.Properties.Resources.清空;
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnZoomToObj
            // 
            this.btnZoomToObj.Caption = "缩放至对象";
            this.btnZoomToObj.Id = 20;
            this.btnZoomToObj.ImageOptions.SvgImage = global::DRAMELIO.Frame.Result.Properties.Resources.缩放;
            this.btnZoomToObj.Name = "btnZoomToObj";
            this.btnZoomToObj.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnPanToEntities
            // 
            this.btnPanToEntities.Caption = "平移至对象";
            this.btnPanToEntities.Id = 21;
            this.btnPanToEntities.ImageOptions.SvgImage = global::DRAMELIO.Frame.Result.Properties.Resources.平移;
            this.btnPanToEntities.Name = "btnPanToEntities";
            // 
            // btnAddRecord
            // 
            this.btnAddRecord.Caption = "添加意见";
            this.btnAddRecord.Id = 24;
            this.btnAddRecord.ImageOptions.SvgImage = global::DRAMELIO.Frame.Result.Properties.Resources.添加;
            this.btnAddRecord.Name = "btnAddRecord";
            this.btnAddRecord.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnAddRecord.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // btnCutImg
            // 
            this.btnCutImg.Caption = "添加截图";
            this.btnCutImg.Id = 25;
            this.btnCutImg.ImageOptions.SvgImage = global::DRAMELIO.Frame.Result.Properties.Resources.截图;
            this.btnCutImg.Name = "btnCutImg";
            this.btnCutImg.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnCutImg.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // btnClearFilter
            // 
            this.btnClearFilter.Caption = "清空过滤";
            this.btnClearFilter.Id = 31;
            this.btnClearFilter.ImageOptions.SvgImage = global::DRAMELIO.Frame.Result.Properties.Resources.过滤;
            this.btnClearFilter.Name = "btnClearFilter";
            this.btnClearFilter.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnClearFilter.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // cbxByGroup
            // 
            this.cbxByGroup.Caption = "分组";
            this.cbxByGroup.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.cbxByGroup.Id = 33;
            this.cbxByGroup.Name = "cbxByGroup";
            // 
            // standaloneBarDockControl1
            // 
            this.standaloneBarDockControl1.CausesValidation = false;
            this.standaloneBarDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.standaloneBarDockControl1.Location = new System.Drawing.Point(0, 0);
            this.standaloneBarDockControl1.Manager = this.barManager1;
            this.standaloneBarDockControl1.Margin = new System.Windows.Forms.Padding(2);
            this.standaloneBarDockControl1.Name = "standaloneBarDockControl1";
            this.standaloneBarDockControl1.Size = new System.Drawing.Size(1068, 30);
            this.standaloneBarDockControl1.Text = "standaloneBarDockControl1";
            // 
            // bar1
            // 
            this.bar1.BarName = "自定义4";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.bar1.FloatLocation = new System.Drawing.Point(466, 334);
            this.bar1.Offset = 2;
            this.bar1.Text = "自定义4";
            // 
            // bar4
            // 
            this.bar4.BarName = "自定义6";
            this.bar4.DockCol = 0;
            this.bar4.DockRow = 0;
            this.bar4.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.bar4.FloatLocation = new System.Drawing.Point(506, 183);
            this.bar4.Offset = 8;
            this.bar4.Text = "自定义6";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.barDockControlTop.Size = new System.Drawing.Size(1068, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 368);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.barDockControlBottom.Size = new System.Drawing.Size(1068, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 368);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1068, 0);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 368);
            // 
            // btnViewImg
            // 
            this.btnViewImg.Caption = "查看截图";
            this.btnViewImg.Id = 26;
            this.btnViewImg.Name = "btnViewImg";
            this.btnViewImg.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnDeleteImg
            // 
            this.btnDeleteImg.Caption = "删除截图";
            this.btnDeleteImg.Id = 27;
            this.btnDeleteImg.Name = "btnDeleteImg";
            this.btnDeleteImg.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnReSelect
            // 
            this.btnReSelect.Caption = "反选";
            this.btnReSelect.Id = 28;
            this.btnReSelect.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnReSelect.ImageOptions.SvgImage")));
            this.btnReSelect.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnReSelect.Name = "btnReSelect";
            this.btnReSelect.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnReSelect.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // repositoryItemCheckedComboBoxEdit1
            // 
            this.repositoryItemCheckedComboBoxEdit1.AllowMultiSelect = true;
            this.repositoryItemCheckedComboBoxEdit1.AutoHeight = false;
            this.repositoryItemCheckedComboBoxEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemCheckedComboBoxEdit1.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("H01.gdb", "H01.gdb"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("H02.gdb", "H02.gdb")});
            this.repositoryItemCheckedComboBoxEdit1.Name = "repositoryItemCheckedComboBoxEdit1";
            // 
            // btnAddData
            // 
            this.btnAddData.Caption = "添加";
            this.btnAddData.Id = 11;
            this.btnAddData.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnAddData.Name = "btnAddData";
            // 
            // barButtonItem6
            // 
            this.barButtonItem6.Caption = "消息";
            this.barButtonItem6.Id = 5;
            this.barButtonItem6.ImageOptions.SvgImageSize = new System.Drawing.Size(22, 22);
            this.barButtonItem6.Name = "barButtonItem6";
            // 
            // barEditItem1
            // 
            this.barEditItem1.Caption = "数据：";
            this.barEditItem1.Edit = this.repositoryItemCheckedComboBoxEdit2;
            this.barEditItem1.Id = 7;
            this.barEditItem1.Name = "barEditItem1";
            this.barEditItem1.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // barButtonItem11
            // 
            this.barButtonItem11.Caption = "放大";
            this.barButtonItem11.Id = 13;
            this.barButtonItem11.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.barButtonItem11.Name = "barButtonItem11";
            // 
            // btnOpenMap
            // 
            this.btnOpenMap.Caption = "打开";
            this.btnOpenMap.Id = 9;
            this.btnOpenMap.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnOpenMap.Name = "btnOpenMap";
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "打开";
            this.barButtonItem1.Id = 8;
            this.barButtonItem1.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonItem1.ImageOptions.LargeImage")));
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // barButtonItem10
            // 
            this.barButtonItem10.Caption = "平移";
            this.barButtonItem10.Id = 12;
            this.barButtonItem10.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.barButtonItem10.Name = "barButtonItem10";
            // 
            // barButtonItem2
            // 
            this.barButtonItem2.Caption = "图层";
            this.barButtonItem2.Id = 18;
            this.barButtonItem2.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.barButtonItem2.Name = "barButtonItem2";
            // 
            // barButtonItem3
            // 
            this.barButtonItem3.Caption = "全选";
            this.barButtonItem3.Id = 2;
            this.barButtonItem3.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonItem3.ImageOptions.LargeImage")));
            this.barButtonItem3.Name = "barButtonItem3";
            // 
            // barButtonItem13
            // 
            this.barButtonItem13.Caption = "全图";
            this.barButtonItem13.Id = 15;
            this.barButtonItem13.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.barButtonItem13.Name = "barButtonItem13";
            // 
            // btnSaveMap
            // 
            this.btnSaveMap.Caption = "保存";
            this.btnSaveMap.Id = 10;
            this.btnSaveMap.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnSaveMap.Name = "btnSaveMap";
            // 
            // barButtonItem14
            // 
            this.barButtonItem14.Caption = "barButtonItem14";
            this.barButtonItem14.Id = 16;
            this.barButtonItem14.Name = "barButtonItem14";
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnZoomToObj),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnPanToEntities),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnAddRecord, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteReord),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCutImg, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnViewImg),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteImg)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // dataNavigator1
            // 
            this.dataNavigator1.Appearance.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataNavigator1.Appearance.Options.UseBackColor = true;
            this.dataNavigator1.Buttons.Append.Visible = false;
            this.dataNavigator1.Buttons.CancelEdit.Visible = false;
            this.dataNavigator1.Buttons.EndEdit.Visible = false;
            this.dataNavigator1.Buttons.First.Visible = false;
            this.dataNavigator1.Buttons.Last.Visible = false;
            this.dataNavigator1.Buttons.Next.Visible = false;
            this.dataNavigator1.Buttons.NextPage.Visible = false;
            this.dataNavigator1.Buttons.Prev.Visible = false;
            this.dataNavigator1.Buttons.PrevPage.Visible = false;
            this.dataNavigator1.Buttons.Remove.Visible = false;
            this.dataNavigator1.CustomButtons.AddRange(new DevExpress.XtraEditors.NavigatorCustomButton[] {
            new DevExpress.XtraEditors.NavigatorCustomButton(0, "首页"),
            new DevExpress.XtraEditors.NavigatorCustomButton(1, "上一页"),
            new DevExpress.XtraEditors.NavigatorCustomButton(4, "下一页"),
            new DevExpress.XtraEditors.NavigatorCustomButton(5, "尾页")});
            this.dataNavigator1.Location = new System.Drawing.Point(186, 2);
            this.dataNavigator1.Name = "dataNavigator1";
            this.dataNavigator1.ShowToolTips = true;
            this.dataNavigator1.Size = new System.Drawing.Size(387, 22);
            this.dataNavigator1.StyleController = this.layoutControl1;
            this.dataNavigator1.TabIndex = 9;
            this.dataNavigator1.TextLocation = DevExpress.XtraEditors.NavigatorButtonsTextLocation.Center;
            this.dataNavigator1.TextStringFormat = "记录 {0} /  {1} 条";
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.dataNavigator1);
            this.layoutControl1.Controls.Add(this.spinGoto);
            this.layoutControl1.Controls.Add(this.cbxPageSize);
            this.layoutControl1.Controls.Add(this.btnGoto);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.layoutControl1.Location = new System.Drawing.Point(0, 342);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(1172, 580, 650, 400);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(1068, 26);
            this.layoutControl1.TabIndex = 16;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // spinGoto
            // 
            this.spinGoto.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinGoto.Location = new System.Drawing.Point(632, 2);
            this.spinGoto.MenuManager = this.barManager1;
            this.spinGoto.Name = "spinGoto";
            this.spinGoto.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinGoto.Properties.IsFloatValue = false;
            this.spinGoto.Properties.Mask.EditMask = "N00";
            this.spinGoto.Size = new System.Drawing.Size(68, 20);
            this.spinGoto.StyleController = this.layoutControl1;
            this.spinGoto.TabIndex = 12;
            // 
            // cbxPageSize
            // 
            this.cbxPageSize.Location = new System.Drawing.Point(101, 2);
            this.cbxPageSize.MenuManager = this.barManager1;
            this.cbxPageSize.Name = "cbxPageSize";
            this.cbxPageSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbxPageSize.Properties.Items.AddRange(new object[] {
            "10",
            "100",
            "1000",
            "5000"});
            this.cbxPageSize.Size = new System.Drawing.Size(81, 20);
            this.cbxPageSize.StyleController = this.layoutControl1;
            this.cbxPageSize.TabIndex = 13;
            // 
            // btnGoto
            // 
            this.btnGoto.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnGoto.ImageOptions.Image")));
            this.btnGoto.Location = new System.Drawing.Point(728, 2);
            this.btnGoto.Name = "btnGoto";
            this.btnGoto.Size = new System.Drawing.Size(24, 22);
            this.btnGoto.StyleController = this.layoutControl1;
            this.btnGoto.TabIndex = 14;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem2,
            this.layoutControlItem1,
            this.emptySpaceItem1,
            this.simpleLabelItem1,
            this.simpleLabelItem5,
            this.layoutControlItem3,
            this.layoutControlItem4});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Size = new System.Drawing.Size(1068, 26);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.dataNavigator1;
            this.layoutControlItem2.Location = new System.Drawing.Point(184, 0);
            this.layoutControlItem2.MinSize = new System.Drawing.Size(235, 24);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(391, 26);
            this.layoutControlItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem2.Text = "记录：";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.spinGoto;
            this.layoutControlItem1.Location = new System.Drawing.Point(630, 0);
            this.layoutControlItem1.MaxSize = new System.Drawing.Size(72, 26);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(72, 26);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(72, 26);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.Text = "转换至第";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new System.Drawing.Point(754, 0);
            this.emptySpaceItem1.MinSize = new System.Drawing.Size(104, 24);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(314, 26);
            this.emptySpaceItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // simpleLabelItem1
            // 
            this.simpleLabelItem1.AllowHotTrack = false;
            this.simpleLabelItem1.Location = new System.Drawing.Point(702, 0);
            this.simpleLabelItem1.MaxSize = new System.Drawing.Size(24, 26);
            this.simpleLabelItem1.MinSize = new System.Drawing.Size(24, 26);
            this.simpleLabelItem1.Name = "simpleLabelItem1";
            this.simpleLabelItem1.Size = new System.Drawing.Size(24, 26);
            this.simpleLabelItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.simpleLabelItem1.Text = "页";
            this.simpleLabelItem1.TextSize = new System.Drawing.Size(96, 14);
            // 
            // simpleLabelItem5
            // 
            this.simpleLabelItem5.AllowHotTrack = false;
            this.simpleLabelItem5.CustomizationFormText = "转至第:";
            this.simpleLabelItem5.Location = new System.Drawing.Point(575, 0);
            this.simpleLabelItem5.MaxSize = new System.Drawing.Size(55, 26);
            this.simpleLabelItem5.MinSize = new System.Drawing.Size(55, 26);
            this.simpleLabelItem5.Name = "simpleLabelItem5";
            this.simpleLabelItem5.Size = new System.Drawing.Size(55, 26);
            this.simpleLabelItem5.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.simpleLabelItem5.Text = "转至第:";
            this.simpleLabelItem5.TextSize = new System.Drawing.Size(96, 14);
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.cbxPageSize;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem3.MaxSize = new System.Drawing.Size(184, 26);
            this.layoutControlItem3.MinSize = new System.Drawing.Size(184, 26);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(184, 26);
            this.layoutControlItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem3.Text = "每页显示记录数：";
            this.layoutControlItem3.TextSize = new System.Drawing.Size(96, 14);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.btnGoto;
            this.layoutControlItem4.ImageOptions.SvgImage = global::DRAMELIO.Frame.Result.Properties.Resources.跳转;
            this.layoutControlItem4.Location = new System.Drawing.Point(726, 0);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(26, 26);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(28, 26);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.Text = "转到";
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            // 
            // simpleLabelItem2
            // 
            this.simpleLabelItem2.AllowHotTrack = false;
            this.simpleLabelItem2.CustomizationFormText = "页";
            this.simpleLabelItem2.Location = new System.Drawing.Point(0, 24);
            this.simpleLabelItem2.MinSize = new System.Drawing.Size(18, 18);
            this.simpleLabelItem2.Name = "simpleLabelItem2";
            this.simpleLabelItem2.Size = new System.Drawing.Size(1139, 18);
            this.simpleLabelItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.simpleLabelItem2.Text = "页";
            this.simpleLabelItem2.TextSize = new System.Drawing.Size(52, 14);
            // 
            // simpleLabelItem3
            // 
            this.simpleLabelItem3.AllowHotTrack = false;
            this.simpleLabelItem3.CustomizationFormText = "页";
            this.simpleLabelItem3.Location = new System.Drawing.Point(0, 52);
            this.simpleLabelItem3.MinSize = new System.Drawing.Size(24, 18);
            this.simpleLabelItem3.Name = "simpleLabelItem3";
            this.simpleLabelItem3.Size = new System.Drawing.Size(1139, 18);
            this.simpleLabelItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.simpleLabelItem3.Text = "页";
            this.simpleLabelItem3.TextSize = new System.Drawing.Size(96, 14);
            // 
            // simpleLabelItem4
            // 
            this.simpleLabelItem4.AllowHotTrack = false;
            this.simpleLabelItem4.Location = new System.Drawing.Point(0, 76);
            this.simpleLabelItem4.Name = "simpleLabelItem4";
            this.simpleLabelItem4.Size = new System.Drawing.Size(1139, 18);
            this.simpleLabelItem4.TextSize = new System.Drawing.Size(96, 14);
            // 
            // UcResultList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.layoutControl1);
            this.Controls.Add(this.standaloneBarDockControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UcResultList";
            this.Size = new System.Drawing.Size(1068, 368);
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spinGoto.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxPageSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleLabelItem4)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraBars.BarButtonItem btnAddData;
        private DevExpress.XtraBars.BarButtonItem barButtonItem6;
        private DevExpress.XtraBars.BarEditItem barEditItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem11;
        private DevExpress.XtraBars.BarButtonItem btnOpenMap;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem10;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItem13;
        private DevExpress.XtraBars.BarButtonItem btnSaveMap;
        private DevExpress.XtraBars.BarButtonItem barButtonItem14;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarButtonItem btnWaringFilter;
        private DevExpress.XtraBars.BarButtonItem btnErrorFilter;
        private DevExpress.XtraBars.BarButtonItem btnInfoFilter;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar4;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit1;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn colResultTypeImg;
        private DevExpress.XtraGrid.Columns.GridColumn colDescribe;
        private DevExpress.XtraGrid.Columns.GridColumn colRuleName;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit2;
        private DevExpress.XtraGrid.Columns.GridColumn colRuleId;
        private DevExpress.XtraBars.BarButtonItem btnDeleteReord;
        private DevExpress.XtraBars.BarButtonItem btnZoomToObj;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem btnPanToEntities;
        private DevExpress.XtraGrid.Columns.GridColumn colCheckObjectName;
        private DevExpress.XtraGrid.Columns.GridColumn colImage;
        private DevExpress.XtraGrid.Columns.GridColumn colResultType;
        private DevExpress.XtraGrid.Columns.GridColumn colmg;
        private DevExpress.XtraBars.BarButtonItem btnAddRecord;
        private DevExpress.XtraBars.BarButtonItem btnCutImg;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox2;
        private DevExpress.XtraBars.BarButtonItem btnViewImg;
        private DevExpress.XtraBars.BarButtonItem btnDeleteImg;
        private DevExpress.XtraGrid.Columns.GridColumn colConfirm;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraBars.BarButtonItem btnReSelect;
        private DevExpress.XtraBars.BarButtonItem btnDeleteAll;
        private DevExpress.XtraBars.BarButtonItem btnRefresh;
        private DevExpress.XtraGrid.Columns.GridColumn colId;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox1;
        private DevExpress.XtraBars.BarButtonItem btnClearFilter;
        private DevExpress.XtraBars.BarCheckItem cbxByGroup;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private DevExpress.XtraBars.BarButtonItem btnFailFilter;
        private DevExpress.XtraEditors.DataNavigator dataNavigator1;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem1;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem3;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem4;
        private DevExpress.XtraEditors.SpinEdit spinGoto;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.ComboBoxEdit cbxPageSize;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem5;
        private DevExpress.XtraEditors.SimpleButton btnGoto;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
    }
}
