namespace DRAMELIO.Frame.Config
{
    partial class UcTemplate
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcTemplate));
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.winExplorerView1 = new DevExpress.XtraGrid.Views.WinExplorer.WinExplorerView();
            this.colTeamplateId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTeamplateCategory = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTeamplateName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTeamplateContent = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTeamplateFormat = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTeamplateImage = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTeamplateGroupName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.btnImport = new DevExpress.XtraBars.BarButtonItem();
            this.btnModifyName = new DevExpress.XtraBars.BarButtonItem();
            this.btnModifyValue = new DevExpress.XtraBars.BarButtonItem();
            this.btnDelete = new DevExpress.XtraBars.BarButtonItem();
            this.btnOpenData = new DevExpress.XtraBars.BarButtonItem();
            this.btnExport = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.btnEditValue = new DevExpress.XtraBars.BarButtonItem();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu();
            this.popupMenu2 = new DevExpress.XtraBars.PopupMenu();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.winExplorerView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridControl1.Location = new System.Drawing.Point(0, 31);
            this.gridControl1.MainView = this.winExplorerView1;
            this.gridControl1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridControl1.MenuManager = this.barManager1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(857, 419);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ToolTipController = this.toolTipController1;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.winExplorerView1});
            // 
            // winExplorerView1
            // 
            this.winExplorerView1.Appearance.ItemDescriptionHovered.ForeColor = System.Drawing.Color.Gray;
            this.winExplorerView1.Appearance.ItemDescriptionHovered.Options.UseForeColor = true;
            this.winExplorerView1.Appearance.ItemDescriptionHovered.Options.UseTextOptions = true;
            this.winExplorerView1.Appearance.ItemDescriptionHovered.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.winExplorerView1.Appearance.ItemDescriptionNormal.ForeColor = System.Drawing.Color.Gray;
            this.winExplorerView1.Appearance.ItemDescriptionNormal.Options.UseForeColor = true;
            this.winExplorerView1.Appearance.ItemDescriptionNormal.Options.UseTextOptions = true;
            this.winExplorerView1.Appearance.ItemDescriptionNormal.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.winExplorerView1.Appearance.ItemDescriptionPressed.ForeColor = System.Drawing.Color.Gray;
            this.winExplorerView1.Appearance.ItemDescriptionPressed.Options.UseForeColor = true;
            this.winExplorerView1.Appearance.ItemDescriptionPressed.Options.UseTextOptions = true;
            this.winExplorerView1.Appearance.ItemDescriptionPressed.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.winExplorerView1.Appearance.ItemHovered.Options.UseTextOptions = true;
            this.winExplorerView1.Appearance.ItemHovered.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.winExplorerView1.Appearance.ItemNormal.Options.UseTextOptions = true;
            this.winExplorerView1.Appearance.ItemNormal.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.winExplorerView1.Appearance.ItemPressed.Options.UseTextOptions = true;
            this.winExplorerView1.Appearance.ItemPressed.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.winExplorerView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colTeamplateId,
            this.colTeamplateCategory,
            this.colTeamplateName,
            this.colTeamplateContent,
            this.colTeamplateFormat,
            this.colTeamplateImage,
            this.colTeamplateGroupName});
            this.winExplorerView1.ColumnSet.DescriptionColumn = this.colTeamplateContent;
            this.winExplorerView1.ColumnSet.MediumImageColumn = this.colTeamplateImage;
            this.winExplorerView1.ColumnSet.SmallImageColumn = this.colTeamplateImage;
            this.winExplorerView1.ColumnSet.TextColumn = this.colTeamplateName;
            this.winExplorerView1.ContextButtonOptions.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
            this.winExplorerView1.GridControl = this.gridControl1;
            this.winExplorerView1.Name = "winExplorerView1";
            this.winExplorerView1.OptionsSelection.ItemSelectionMode = DevExpress.XtraGrid.Views.WinExplorer.IconItemSelectionMode.Click;
            this.winExplorerView1.OptionsSelection.MultiSelect = true;
            this.winExplorerView1.OptionsView.Style = DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Tiles;
            this.winExplorerView1.OptionsViewStyles.Content.ItemWidth = 350;
            this.winExplorerView1.OptionsViewStyles.Medium.ItemWidth = 350;
            this.winExplorerView1.OptionsViewStyles.Tiles.ItemWidth = 350;
            this.winExplorerView1.OptionsViewStyles.Tiles.ShowDescription = DevExpress.Utils.DefaultBoolean.False;
            // 
            // colTeamplateId
            // 
            this.colTeamplateId.AppearanceCell.BorderColor = System.Drawing.Color.Black;
            this.colTeamplateId.Caption = "编号";
            this.colTeamplateId.FieldName = "Id";
            this.colTeamplateId.MinWidth = 22;
            this.colTeamplateId.Name = "colTeamplateId";
            this.colTeamplateId.Visible = true;
            this.colTeamplateId.VisibleIndex = 0;
            this.colTeamplateId.Width = 82;
            // 
            // colTeamplateCategory
            // 
            this.colTeamplateCategory.Caption = "类别";
            this.colTeamplateCategory.FieldName = "Category";
            this.colTeamplateCategory.MinWidth = 22;
            this.colTeamplateCategory.Name = "colTeamplateCategory";
            this.colTeamplateCategory.OptionsColumn.AllowEdit = false;
            this.colTeamplateCategory.Visible = true;
            this.colTeamplateCategory.VisibleIndex = 1;
            this.colTeamplateCategory.Width = 110;
            // 
            // colTeamplateName
            // 
            this.colTeamplateName.AppearanceCell.BackColor2 = System.Drawing.Color.Transparent;
            this.colTeamplateName.AppearanceCell.BorderColor = System.Drawing.Color.White;
            this.colTeamplateName.AppearanceCell.Options.UseBorderColor = true;
            this.colTeamplateName.Caption = "模板名称";
            this.colTeamplateName.FieldName = "Name";
            this.colTeamplateName.MinWidth = 22;
            this.colTeamplateName.Name = "colTeamplateName";
            this.colTeamplateName.Visible = true;
            this.colTeamplateName.VisibleIndex = 0;
            this.colTeamplateName.Width = 225;
            // 
            // colTeamplateContent
            // 
            this.colTeamplateContent.Caption = "内容";
            this.colTeamplateContent.FieldName = "Content";
            this.colTeamplateContent.MinWidth = 22;
            this.colTeamplateContent.Name = "colTeamplateContent";
            this.colTeamplateContent.OptionsColumn.AllowEdit = false;
            this.colTeamplateContent.Visible = true;
            this.colTeamplateContent.VisibleIndex = 3;
            this.colTeamplateContent.Width = 614;
            // 
            // colTeamplateFormat
            // 
            this.colTeamplateFormat.AppearanceCell.Options.UseTextOptions = true;
            this.colTeamplateFormat.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colTeamplateFormat.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colTeamplateFormat.AppearanceHeader.Options.UseTextOptions = true;
            this.colTeamplateFormat.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colTeamplateFormat.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colTeamplateFormat.Caption = "格式";
            this.colTeamplateFormat.FieldName = "Format";
            this.colTeamplateFormat.MinWidth = 22;
            this.colTeamplateFormat.Name = "colTeamplateFormat";
            this.colTeamplateFormat.Visible = true;
            this.colTeamplateFormat.VisibleIndex = 4;
            this.colTeamplateFormat.Width = 90;
            // 
            // colTeamplateImage
            // 
            this.colTeamplateImage.Caption = "图片";
            this.colTeamplateImage.FieldName = "Image";
            this.colTeamplateImage.Name = "colTeamplateImage";
            this.colTeamplateImage.Visible = true;
            this.colTeamplateImage.VisibleIndex = 1;
            // 
            // colTeamplateGroupName
            // 
            this.colTeamplateGroupName.Caption = "分组名称";
            this.colTeamplateGroupName.FieldName = "GroupName";
            this.colTeamplateGroupName.Name = "colTeamplateGroupName";
            this.colTeamplateGroupName.Visible = true;
            this.colTeamplateGroupName.VisibleIndex = 1;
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
            this.btnImport,
            this.btnDelete,
            this.btnModifyName,
            this.btnModifyValue,
            this.btnOpenData,
            this.btnEditValue,
            this.btnExport});
            this.barManager1.MaxItemId = 16;
            // 
            // bar1
            // 
            this.bar1.BarName = "工具";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.FloatLocation = new System.Drawing.Point(117, 113);
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnImport, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnModifyName),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnModifyValue, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnDelete, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnOpenData, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnExport, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "工具";
            // 
            // btnImport
            // 
            this.btnImport.Caption = "导入模板";
            this.btnImport.Id = 0;
            this.btnImport.Name = "btnImport";
            this.btnImport.Tag = "Template";
            // 
            // btnModifyName
            // 
            this.btnModifyName.Caption = "修改名称";
            this.btnModifyName.Id = 8;
            this.btnModifyName.Name = "btnModifyName";
            this.btnModifyName.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnModifyName.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // btnModifyValue
            // 
            this.btnModifyValue.Caption = "修改数据";
            this.btnModifyValue.Enabled = false;
            this.btnModifyValue.Id = 10;
            this.btnModifyValue.Name = "btnModifyValue";
            // 
            // btnDelete
            // 
            this.btnDelete.Caption = "删除模板";
            this.btnDelete.Enabled = false;
            this.btnDelete.Id = 1;
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Tag = "Template";
            // 
            // btnOpenData
            // 
            this.btnOpenData.Caption = "打开位置";
            this.btnOpenData.Enabled = false;
            this.btnOpenData.Id = 11;
            this.btnOpenData.Name = "btnOpenData";
            // 
            // btnExport
            // 
            this.btnExport.Caption = "导出模板";
            this.btnExport.Enabled = false;
            this.btnExport.Id = 15;
            this.btnExport.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnExport.ImageOptions.SvgImage")));
            this.btnExport.Name = "btnExport";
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
            // btnEditValue
            // 
            this.btnEditValue.Caption = "编辑数据";
            this.btnEditValue.Id = 12;
            this.btnEditValue.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnEditValue.ImageOptions.SvgImage")));
            this.btnEditValue.Name = "btnEditValue";
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnModifyName),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnModifyValue),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEditValue),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDelete, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnOpenData)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // popupMenu2
            // 
            this.popupMenu2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnImport)});
            this.popupMenu2.Manager = this.barManager1;
            this.popupMenu2.Name = "popupMenu2";
            // 
            // UcTemplate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "UcTemplate";
            this.Size = new System.Drawing.Size(857, 450);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.winExplorerView1)).EndInit();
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
        private DevExpress.XtraBars.BarButtonItem btnImport;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraBars.BarButtonItem btnDelete;
        private DevExpress.XtraGrid.Views.WinExplorer.WinExplorerView winExplorerView1;
        private DevExpress.XtraGrid.Columns.GridColumn colTeamplateId;
        private DevExpress.XtraGrid.Columns.GridColumn colTeamplateCategory;
        private DevExpress.XtraGrid.Columns.GridColumn colTeamplateName;
        private DevExpress.XtraGrid.Columns.GridColumn colTeamplateContent;
        private DevExpress.XtraGrid.Columns.GridColumn colTeamplateFormat;
        private DevExpress.XtraGrid.Columns.GridColumn colTeamplateImage;
        private DevExpress.XtraGrid.Columns.GridColumn colTeamplateGroupName;
        private DevExpress.XtraBars.BarButtonItem btnModifyName;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem btnModifyValue;
        private DevExpress.XtraBars.BarButtonItem btnOpenData;
        private DevExpress.XtraBars.PopupMenu popupMenu2;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.XtraBars.BarButtonItem btnEditValue;
        private DevExpress.XtraBars.BarButtonItem btnExport;
    }
}
