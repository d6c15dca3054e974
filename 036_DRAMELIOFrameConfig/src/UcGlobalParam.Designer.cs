namespace DRAMELIO.Frame.Config
{
    partial class UcGlobalParam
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
            DevExpress.XtraEditors.TableLayout.TableColumnDefinition tableColumnDefinition1 = new DevExpress.XtraEditors.TableLayout.TableColumnDefinition();
            DevExpress.XtraEditors.TableLayout.TableColumnDefinition tableColumnDefinition2 = new DevExpress.XtraEditors.TableLayout.TableColumnDefinition();
            DevExpress.XtraEditors.TableLayout.TableRowDefinition tableRowDefinition1 = new DevExpress.XtraEditors.TableLayout.TableRowDefinition();
            DevExpress.XtraEditors.TableLayout.TableRowDefinition tableRowDefinition2 = new DevExpress.XtraEditors.TableLayout.TableRowDefinition();
            DevExpress.XtraEditors.TableLayout.TableRowDefinition tableRowDefinition3 = new DevExpress.XtraEditors.TableLayout.TableRowDefinition();
            DevExpress.XtraEditors.TableLayout.TableSpan tableSpan1 = new DevExpress.XtraEditors.TableLayout.TableSpan();
            DevExpress.XtraGrid.Views.Tile.TileViewItemElement tileViewItemElement1 = new DevExpress.XtraGrid.Views.Tile.TileViewItemElement();
            DevExpress.XtraGrid.Views.Tile.TileViewItemElement tileViewItemElement2 = new DevExpress.XtraGrid.Views.Tile.TileViewItemElement();
            DevExpress.XtraGrid.Views.Tile.TileViewItemElement tileViewItemElement3 = new DevExpress.XtraGrid.Views.Tile.TileViewItemElement();
            DevExpress.XtraGrid.Views.Tile.TileViewItemElement tileViewItemElement4 = new DevExpress.XtraGrid.Views.Tile.TileViewItemElement();
            this.colTeamplateName = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.colTeamplateContent = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.colTeamplateImage = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.colTemplateExtend = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.colTeamplateFormat = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.tileView1 = new DevExpress.XtraGrid.Views.Tile.TileView();
            this.colTeamplateId = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.colTeamplateCategory = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.colFileState = new DevExpress.XtraGrid.Columns.TileViewColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.btnNewValue = new DevExpress.XtraBars.BarButtonItem();
            this.btnImportFile = new DevExpress.XtraBars.BarButtonItem();
            this.btnImportFolder = new DevExpress.XtraBars.BarButtonItem();
            this.btnModifyParameter = new DevExpress.XtraBars.BarButtonItem();
            this.btnDelete = new DevExpress.XtraBars.BarButtonItem();
            this.btnOpenData = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.popupMenu2 = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).BeginInit();
            this.SuspendLayout();
            // 
            // colTeamplateName
            // 
            this.colTeamplateName.Caption = "名称";
            this.colTeamplateName.FieldName = "Name";
            this.colTeamplateName.MinWidth = 22;
            this.colTeamplateName.Name = "colTeamplateName";
            this.colTeamplateName.OptionsColumn.FixedWidth = true;
            this.colTeamplateName.OptionsEditForm.VisibleIndex = 1;
            this.colTeamplateName.Visible = true;
            this.colTeamplateName.VisibleIndex = 2;
            this.colTeamplateName.Width = 200;
            // 
            // colTeamplateContent
            // 
            this.colTeamplateContent.Caption = "内容";
            this.colTeamplateContent.FieldName = "Content";
            this.colTeamplateContent.MinWidth = 22;
            this.colTeamplateContent.Name = "colTeamplateContent";
            this.colTeamplateContent.OptionsColumn.FixedWidth = true;
            this.colTeamplateContent.OptionsEditForm.ColumnSpan = 2;
            this.colTeamplateContent.OptionsEditForm.StartNewRow = true;
            this.colTeamplateContent.OptionsEditForm.UseEditorColRowSpan = false;
            this.colTeamplateContent.OptionsEditForm.VisibleIndex = 4;
            this.colTeamplateContent.Visible = true;
            this.colTeamplateContent.VisibleIndex = 4;
            this.colTeamplateContent.Width = 482;
            // 
            // colTeamplateImage
            // 
            this.colTeamplateImage.Caption = "图片";
            this.colTeamplateImage.FieldName = "Image";
            this.colTeamplateImage.MaxWidth = 20;
            this.colTeamplateImage.Name = "colTeamplateImage";
            this.colTeamplateImage.OptionsEditForm.Visible = DevExpress.Utils.DefaultBoolean.False;
            this.colTeamplateImage.Visible = true;
            this.colTeamplateImage.VisibleIndex = 6;
            this.colTeamplateImage.Width = 20;
            // 
            // colTemplateExtend
            // 
            this.colTemplateExtend.Caption = "说明";
            this.colTemplateExtend.FieldName = "Extend";
            this.colTemplateExtend.Name = "colTemplateExtend";
            this.colTemplateExtend.OptionsColumn.FixedWidth = true;
            this.colTemplateExtend.OptionsEditForm.ColumnSpan = 2;
            this.colTemplateExtend.OptionsEditForm.StartNewRow = true;
            this.colTemplateExtend.OptionsEditForm.UseEditorColRowSpan = false;
            this.colTemplateExtend.OptionsEditForm.VisibleIndex = 5;
            this.colTemplateExtend.Visible = true;
            this.colTemplateExtend.VisibleIndex = 3;
            this.colTemplateExtend.Width = 20;
            // 
            // colTeamplateFormat
            // 
            this.colTeamplateFormat.AppearanceCell.Options.UseTextOptions = true;
            this.colTeamplateFormat.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colTeamplateFormat.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colTeamplateFormat.AppearanceHeader.Options.UseTextOptions = true;
            this.colTeamplateFormat.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colTeamplateFormat.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colTeamplateFormat.Caption = "文件格式";
            this.colTeamplateFormat.FieldName = "Format";
            this.colTeamplateFormat.MinWidth = 22;
            this.colTeamplateFormat.Name = "colTeamplateFormat";
            this.colTeamplateFormat.OptionsColumn.ReadOnly = true;
            this.colTeamplateFormat.OptionsEditForm.VisibleIndex = 3;
            this.colTeamplateFormat.Visible = true;
            this.colTeamplateFormat.VisibleIndex = 5;
            this.colTeamplateFormat.Width = 90;
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridControl1.EmbeddedNavigator.TextLocation = DevExpress.XtraEditors.NavigatorButtonsTextLocation.None;
            this.gridControl1.Location = new System.Drawing.Point(0, 31);
            this.gridControl1.MainView = this.tileView1;
            this.gridControl1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridControl1.MenuManager = this.barManager1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(857, 419);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.tileView1});
            // 
            // tileView1
            // 
            this.tileView1.Appearance.GroupText.Font = new System.Drawing.Font("Tahoma", 12F);
            this.tileView1.Appearance.GroupText.Options.UseFont = true;
            this.tileView1.Appearance.ItemHovered.Options.UseTextOptions = true;
            this.tileView1.Appearance.ItemHovered.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tileView1.Appearance.ItemNormal.Options.UseTextOptions = true;
            this.tileView1.Appearance.ItemNormal.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tileView1.Appearance.ItemNormal.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.tileView1.Appearance.ItemPressed.Options.UseTextOptions = true;
            this.tileView1.Appearance.ItemPressed.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tileView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colTeamplateId,
            this.colTeamplateCategory,
            this.colTeamplateName,
            this.colTeamplateContent,
            this.colTemplateExtend,
            this.colTeamplateFormat,
            this.colTeamplateImage,
            this.colFileState});
            this.tileView1.ColumnSet.GroupColumn = this.colTeamplateCategory;
            this.tileView1.GridControl = this.gridControl1;
            this.tileView1.Name = "tileView1";
            this.tileView1.OptionsBehavior.UnboundColumnExpressionEditorMode = DevExpress.XtraEditors.ExpressionEditorMode.AutoComplete;
            this.tileView1.OptionsEditForm.AllowHtmlCaptions = true;
            this.tileView1.OptionsTiles.GroupTextPadding = new System.Windows.Forms.Padding(5);
            this.tileView1.OptionsTiles.IndentBetweenGroups = 0;
            this.tileView1.OptionsTiles.IndentBetweenItems = 0;
            this.tileView1.OptionsTiles.ItemSize = new System.Drawing.Size(1226, 122);
            this.tileView1.OptionsTiles.LayoutMode = DevExpress.XtraGrid.Views.Tile.TileViewLayoutMode.List;
            this.tileView1.OptionsTiles.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.tileView1.OptionsTiles.Padding = new System.Windows.Forms.Padding(0);
            this.tileView1.OptionsTiles.RowCount = 0;
            this.tileView1.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colTeamplateCategory, DevExpress.Data.ColumnSortOrder.Ascending)});
            tableColumnDefinition1.Length.Value = 75D;
            tableColumnDefinition1.PaddingRight = 5;
            tableColumnDefinition2.Length.Value = 1127D;
            this.tileView1.TileColumns.Add(tableColumnDefinition1);
            this.tileView1.TileColumns.Add(tableColumnDefinition2);
            tableRowDefinition1.Length.Value = 24D;
            tableRowDefinition2.Length.Value = 25D;
            tableRowDefinition3.Length.Value = 35D;
            this.tileView1.TileRows.Add(tableRowDefinition1);
            this.tileView1.TileRows.Add(tableRowDefinition2);
            this.tileView1.TileRows.Add(tableRowDefinition3);
            tableSpan1.RowSpan = 3;
            this.tileView1.TileSpans.Add(tableSpan1);
            tileViewItemElement1.Appearance.Hovered.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            tileViewItemElement1.Appearance.Hovered.Options.UseFont = true;
            tileViewItemElement1.Appearance.Normal.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            tileViewItemElement1.Appearance.Normal.Options.UseFont = true;
            tileViewItemElement1.Column = this.colTeamplateName;
            tileViewItemElement1.ColumnIndex = 1;
            tileViewItemElement1.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement1.ImageOptions.ImageScaleMode = DevExpress.XtraEditors.TileItemImageScaleMode.ZoomInside;
            tileViewItemElement1.Text = "colTeamplateName";
            tileViewItemElement1.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleLeft;
            tileViewItemElement1.Width = 5070;
            tileViewItemElement2.Column = this.colTeamplateContent;
            tileViewItemElement2.ColumnIndex = 1;
            tileViewItemElement2.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement2.ImageOptions.ImageScaleMode = DevExpress.XtraEditors.TileItemImageScaleMode.ZoomInside;
            tileViewItemElement2.RowIndex = 1;
            tileViewItemElement2.Text = "colTeamplateContent";
            tileViewItemElement2.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleLeft;
            tileViewItemElement2.Width = 5070;
            tileViewItemElement3.Column = this.colTeamplateImage;
            tileViewItemElement3.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement3.ImageOptions.ImageScaleMode = DevExpress.XtraEditors.TileItemImageScaleMode.ZoomInside;
            tileViewItemElement3.Text = "colTeamplateImage";
            tileViewItemElement3.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement4.Appearance.Normal.ForeColor = System.Drawing.Color.Gray;
            tileViewItemElement4.Appearance.Normal.Options.UseForeColor = true;
            tileViewItemElement4.Column = this.colTemplateExtend;
            tileViewItemElement4.ColumnIndex = 1;
            tileViewItemElement4.Height = 30;
            tileViewItemElement4.ImageOptions.ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleCenter;
            tileViewItemElement4.ImageOptions.ImageScaleMode = DevExpress.XtraEditors.TileItemImageScaleMode.ZoomInside;
            tileViewItemElement4.RowIndex = 2;
            tileViewItemElement4.Text = "colTemplateExtend";
            tileViewItemElement4.TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.MiddleLeft;
            tileViewItemElement4.Width = 2070;
            this.tileView1.TileTemplate.Add(tileViewItemElement1);
            this.tileView1.TileTemplate.Add(tileViewItemElement2);
            this.tileView1.TileTemplate.Add(tileViewItemElement3);
            this.tileView1.TileTemplate.Add(tileViewItemElement4);
            // 
            // colTeamplateId
            // 
            this.colTeamplateId.Caption = "编号";
            this.colTeamplateId.FieldName = "Id";
            this.colTeamplateId.MinWidth = 22;
            this.colTeamplateId.Name = "colTeamplateId";
            this.colTeamplateId.OptionsEditForm.Visible = DevExpress.Utils.DefaultBoolean.False;
            this.colTeamplateId.Visible = true;
            this.colTeamplateId.VisibleIndex = 0;
            this.colTeamplateId.Width = 82;
            // 
            // colTeamplateCategory
            // 
            this.colTeamplateCategory.AppearanceCell.Options.UseTextOptions = true;
            this.colTeamplateCategory.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colTeamplateCategory.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colTeamplateCategory.AppearanceHeader.Options.UseTextOptions = true;
            this.colTeamplateCategory.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colTeamplateCategory.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colTeamplateCategory.Caption = "类别";
            this.colTeamplateCategory.FieldName = "Category";
            this.colTeamplateCategory.MinWidth = 22;
            this.colTeamplateCategory.Name = "colTeamplateCategory";
            this.colTeamplateCategory.OptionsColumn.AllowEdit = false;
            this.colTeamplateCategory.OptionsColumn.AllowFocus = false;
            this.colTeamplateCategory.OptionsColumn.FixedWidth = true;
            this.colTeamplateCategory.OptionsColumn.ReadOnly = true;
            this.colTeamplateCategory.OptionsEditForm.StartNewRow = true;
            this.colTeamplateCategory.OptionsEditForm.VisibleIndex = 2;
            this.colTeamplateCategory.Visible = true;
            this.colTeamplateCategory.VisibleIndex = 1;
            this.colTeamplateCategory.Width = 134;
            // 
            // colFileState
            // 
            this.colFileState.Caption = "状态";
            this.colFileState.FieldName = "FileState";
            this.colFileState.Name = "colFileState";
            this.colFileState.OptionsEditForm.Visible = DevExpress.Utils.DefaultBoolean.False;
            this.colFileState.Visible = true;
            this.colFileState.VisibleIndex = 7;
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
            this.btnDelete,
            this.btnImportFile,
            this.btnImportFolder,
            this.btnNewValue,
            this.btnModifyParameter,
            this.btnOpenData});
            this.barManager1.MaxItemId = 12;
            // 
            // bar1
            // 
            this.bar1.BarName = "工具";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.FloatLocation = new System.Drawing.Point(117, 113);
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnNewValue, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnImportFile, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnImportFolder, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnModifyParameter, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnDelete, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnOpenData, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "工具";
            // 
            // btnNewValue
            // 
            this.btnNewValue.Caption = "新建参数值";
            this.btnNewValue.Id = 6;
            this.btnNewValue.ImageOptions.SvgImage = global::DRAMELIO.Frame.Config.Properties.Resources.配置_值参数;
            this.btnNewValue.Name = "btnNewValue";
            this.btnNewValue.Tag = "";
            // 
            // btnImportFile
            // 
            this.btnImportFile.Caption = "新建参数文件";
            this.btnImportFile.Id = 2;
            this.btnImportFile.ImageOptions.SvgImage = global::DRAMELIO.Frame.Config.Properties.Resources.配置_文件参数;
            this.btnImportFile.Name = "btnImportFile";
            this.btnImportFile.Tag = "";
            // 
            // btnImportFolder
            // 
            this.btnImportFolder.Caption = "新建参数文件夹";
            this.btnImportFolder.Id = 3;
            this.btnImportFolder.ImageOptions.SvgImage = global::DRAMELIO.Frame.Config.Properties.Resources.配置_文件夹参数;
            this.btnImportFolder.Name = "btnImportFolder";
            this.btnImportFolder.Tag = "";
            // 
            // btnModifyParameter
            // 
            this.btnModifyParameter.Caption = "修改参数";
            this.btnModifyParameter.Id = 9;
            this.btnModifyParameter.ImageOptions.SvgImage = global::DRAMELIO.Frame.Config.Properties.Resources.配置_编辑名称;
            this.btnModifyParameter.Name = "btnModifyParameter";
            // 
            // btnDelete
            // 
            this.btnDelete.Caption = "删除参数";
            this.btnDelete.Id = 1;
            this.btnDelete.ImageOptions.SvgImage = global::DRAMELIO.Frame.Config.Properties.Resources.配置_删除;
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Tag = "";
            // 
            // btnOpenData
            // 
            this.btnOpenData.Caption = "打开位置";
            this.btnOpenData.Id = 11;
            this.btnOpenData.ImageOptions.SvgImage = global::DRAMELIO.Frame.Config.Properties.Resources.配置_打开位置;
            this.btnOpenData.Name = "btnOpenData";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlTop.Size = new System.Drawing.Size(857, 31);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 450);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlBottom.Size = new System.Drawing.Size(857, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 31);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 419);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(857, 31);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 419);
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnModifyParameter),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnOpenData)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // popupMenu2
            // 
            this.popupMenu2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNewValue),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnImportFile),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnImportFolder)});
            this.popupMenu2.Manager = this.barManager1;
            this.popupMenu2.Name = "popupMenu2";
            // 
            // UcGlobalParam
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "UcGlobalParam";
            this.Size = new System.Drawing.Size(857, 450);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tileView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraBars.BarButtonItem btnDelete;
        private DevExpress.XtraBars.BarButtonItem btnImportFile;
        private DevExpress.XtraBars.BarButtonItem btnImportFolder;
        private DevExpress.XtraBars.BarButtonItem btnNewValue;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem btnModifyParameter;
        private DevExpress.XtraBars.BarButtonItem btnOpenData;
        private DevExpress.XtraBars.PopupMenu popupMenu2;
        private DevExpress.XtraGrid.Views.Tile.TileView tileView1;
        private DevExpress.XtraGrid.Columns.TileViewColumn colTeamplateId;
        private DevExpress.XtraGrid.Columns.TileViewColumn colTeamplateCategory;
        private DevExpress.XtraGrid.Columns.TileViewColumn colTeamplateName;
        private DevExpress.XtraGrid.Columns.TileViewColumn colTeamplateContent;
        private DevExpress.XtraGrid.Columns.TileViewColumn colTeamplateFormat;
        private DevExpress.XtraGrid.Columns.TileViewColumn colTeamplateImage;
        private DevExpress.XtraGrid.Columns.TileViewColumn colFileState;
        private DevExpress.XtraGrid.Columns.TileViewColumn colTemplateExtend;
    }
}
