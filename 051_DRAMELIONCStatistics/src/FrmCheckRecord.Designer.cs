namespace DRAMELIO.NC.Statistics
{
    partial class FrmCheckRecord
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.btnEdErrFolder = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.btnStartCal = new DevExpress.XtraBars.BarButtonItem();
            this.btnExport = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colIndex = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colProvinceName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colProvinceCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colErrorCategory = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCenterCoordinate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colErrorArea = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTreatment = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCheckeName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCheckDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colHandleName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colHandleDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colRemark = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnEdErrFolder,
            this.btnStartCal,
            this.btnExport});
            this.barManager1.MaxItemId = 3;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemButtonEdit1});
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.btnEdErrFolder, "", false, true, true, 378),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnStartCal, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnExport)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Tools";
            // 
            // btnEdErrFolder
            // 
            this.btnEdErrFolder.Caption = "错漏数据目录：";
            this.btnEdErrFolder.Edit = this.repositoryItemButtonEdit1;
            this.btnEdErrFolder.Id = 0;
            this.btnEdErrFolder.Name = "btnEdErrFolder";
            this.btnEdErrFolder.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // repositoryItemButtonEdit1
            // 
            this.repositoryItemButtonEdit1.AutoHeight = false;
            editorButtonImageOptions1.SvgImage = global::DRAMELIO.NC.Statistics.Properties.Resources.图斑要素检查记录表_错漏数据目录;
            editorButtonImageOptions1.SvgImageSize = new System.Drawing.Size(20, 20);
            this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            // 
            // btnStartCal
            // 
            this.btnStartCal.Caption = "计算";
            this.btnStartCal.Id = 1;
            this.btnStartCal.ImageOptions.SvgImage = global::DRAMELIO.NC.Statistics.Properties.Resources.检查记录表_计算;
            this.btnStartCal.Name = "btnStartCal";
            this.btnStartCal.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnExport
            // 
            this.btnExport.Caption = "导出";
            this.btnExport.Id = 2;
            this.btnExport.ImageOptions.SvgImage = global::DRAMELIO.NC.Statistics.Properties.Resources.检查记录表_导出Excel;
            this.btnExport.Name = "btnExport";
            this.btnExport.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.barDockControlTop.Size = new System.Drawing.Size(1267, 35);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 593);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.barDockControlBottom.Size = new System.Drawing.Size(1267, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 35);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 558);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1267, 35);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 558);
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.EmbeddedNavigator.Buttons.Append.Enabled = false;
            this.gridControl1.EmbeddedNavigator.Buttons.CancelEdit.Enabled = false;
            this.gridControl1.EmbeddedNavigator.Buttons.Edit.Enabled = false;
            this.gridControl1.EmbeddedNavigator.Buttons.EndEdit.Enabled = false;
            this.gridControl1.EmbeddedNavigator.Buttons.Next.Enabled = false;
            this.gridControl1.EmbeddedNavigator.Buttons.Prev.Enabled = false;
            this.gridControl1.EmbeddedNavigator.Buttons.Remove.Enabled = false;
            this.gridControl1.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridControl1.EmbeddedNavigator.TextStringFormat = "第 {0} / {1}条记录";
            this.gridControl1.Location = new System.Drawing.Point(0, 35);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridControl1.MenuManager = this.barManager1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(1267, 558);
            this.gridControl1.TabIndex = 4;
            this.gridControl1.UseEmbeddedNavigator = true;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.ColumnPanelRowHeight = 62;
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colIndex,
            this.colProvinceName,
            this.colProvinceCode,
            this.colErrorCategory,
            this.colCenterCoordinate,
            this.colErrorArea,
            this.colTreatment,
            this.colCheckeName,
            this.colCheckDate,
            this.colHandleName,
            this.colHandleDate,
            this.colRemark});
            this.gridView1.DetailHeight = 272;
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsView.ColumnHeaderAutoHeight = DevExpress.Utils.DefaultBoolean.True;
            this.gridView1.OptionsView.RowAutoHeight = true;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // colIndex
            // 
            this.colIndex.AppearanceCell.Options.UseTextOptions = true;
            this.colIndex.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colIndex.AppearanceHeader.Options.UseTextOptions = true;
            this.colIndex.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colIndex.Caption = "序号";
            this.colIndex.FieldName = "Index";
            this.colIndex.Name = "colIndex";
            this.colIndex.OptionsColumn.AllowEdit = false;
            this.colIndex.Visible = true;
            this.colIndex.VisibleIndex = 0;
            this.colIndex.Width = 87;
            // 
            // colProvinceName
            // 
            this.colProvinceName.AppearanceCell.Options.UseTextOptions = true;
            this.colProvinceName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colProvinceName.AppearanceHeader.Options.UseTextOptions = true;
            this.colProvinceName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colProvinceName.Caption = "县级行政区名称";
            this.colProvinceName.FieldName = "ProvinceName";
            this.colProvinceName.Name = "colProvinceName";
            this.colProvinceName.OptionsColumn.AllowEdit = false;
            this.colProvinceName.Visible = true;
            this.colProvinceName.VisibleIndex = 1;
            this.colProvinceName.Width = 149;
            // 
            // colProvinceCode
            // 
            this.colProvinceCode.AppearanceCell.Options.UseTextOptions = true;
            this.colProvinceCode.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colProvinceCode.AppearanceHeader.Options.UseTextOptions = true;
            this.colProvinceCode.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colProvinceCode.Caption = "县级行政区编号";
            this.colProvinceCode.FieldName = "ProvinceCode";
            this.colProvinceCode.Name = "colProvinceCode";
            this.colProvinceCode.OptionsColumn.AllowEdit = false;
            this.colProvinceCode.Visible = true;
            this.colProvinceCode.VisibleIndex = 2;
            this.colProvinceCode.Width = 96;
            // 
            // colErrorCategory
            // 
            this.colErrorCategory.AppearanceCell.Options.UseTextOptions = true;
            this.colErrorCategory.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colErrorCategory.AppearanceHeader.Options.UseTextOptions = true;
            this.colErrorCategory.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colErrorCategory.Caption = "问题类型（错误/遗漏/几何拓扑问题/其它）";
            this.colErrorCategory.FieldName = "ErrorCategory";
            this.colErrorCategory.Name = "colErrorCategory";
            this.colErrorCategory.OptionsColumn.AllowEdit = false;
            this.colErrorCategory.Visible = true;
            this.colErrorCategory.VisibleIndex = 3;
            this.colErrorCategory.Width = 116;
            // 
            // colCenterCoordinate
            // 
            this.colCenterCoordinate.AppearanceCell.Options.UseTextOptions = true;
            this.colCenterCoordinate.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colCenterCoordinate.AppearanceHeader.Options.UseTextOptions = true;
            this.colCenterCoordinate.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colCenterCoordinate.Caption = "几何要素几何中心位置坐标";
            this.colCenterCoordinate.FieldName = "CenterCoordinate";
            this.colCenterCoordinate.Name = "colCenterCoordinate";
            this.colCenterCoordinate.OptionsColumn.AllowEdit = false;
            this.colCenterCoordinate.Visible = true;
            this.colCenterCoordinate.VisibleIndex = 4;
            this.colCenterCoordinate.Width = 189;
            // 
            // colErrorArea
            // 
            this.colErrorArea.AppearanceCell.Options.UseTextOptions = true;
            this.colErrorArea.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colErrorArea.AppearanceHeader.Options.UseTextOptions = true;
            this.colErrorArea.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colErrorArea.Caption = "错漏或遗漏图斑面积";
            this.colErrorArea.DisplayFormat.FormatString = "N0";
            this.colErrorArea.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.colErrorArea.FieldName = "ErrorArea";
            this.colErrorArea.Name = "colErrorArea";
            this.colErrorArea.OptionsColumn.AllowEdit = false;
            this.colErrorArea.Visible = true;
            this.colErrorArea.VisibleIndex = 5;
            this.colErrorArea.Width = 142;
            // 
            // colTreatment
            // 
            this.colTreatment.AppearanceCell.Options.UseTextOptions = true;
            this.colTreatment.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colTreatment.AppearanceHeader.Options.UseTextOptions = true;
            this.colTreatment.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colTreatment.Caption = "处理情况（已处理/待处理）";
            this.colTreatment.FieldName = "Treatment";
            this.colTreatment.Name = "colTreatment";
            this.colTreatment.OptionsColumn.AllowEdit = false;
            this.colTreatment.Visible = true;
            this.colTreatment.VisibleIndex = 6;
            this.colTreatment.Width = 84;
            // 
            // colCheckeName
            // 
            this.colCheckeName.AppearanceCell.Options.UseTextOptions = true;
            this.colCheckeName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colCheckeName.AppearanceHeader.Options.UseTextOptions = true;
            this.colCheckeName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colCheckeName.Caption = "检查人员姓名";
            this.colCheckeName.FieldName = "CheckName";
            this.colCheckeName.Name = "colCheckeName";
            this.colCheckeName.OptionsColumn.AllowEdit = false;
            this.colCheckeName.Visible = true;
            this.colCheckeName.VisibleIndex = 7;
            this.colCheckeName.Width = 84;
            // 
            // colCheckDate
            // 
            this.colCheckDate.AppearanceCell.Options.UseTextOptions = true;
            this.colCheckDate.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colCheckDate.AppearanceHeader.Options.UseTextOptions = true;
            this.colCheckDate.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colCheckDate.Caption = "检查日期或时间段";
            this.colCheckDate.FieldName = "CheckDate";
            this.colCheckDate.Name = "colCheckDate";
            this.colCheckDate.OptionsColumn.AllowEdit = false;
            this.colCheckDate.Visible = true;
            this.colCheckDate.VisibleIndex = 8;
            this.colCheckDate.Width = 84;
            // 
            // colHandleName
            // 
            this.colHandleName.AppearanceCell.Options.UseTextOptions = true;
            this.colHandleName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colHandleName.AppearanceHeader.Options.UseTextOptions = true;
            this.colHandleName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colHandleName.Caption = "待处理人员姓名";
            this.colHandleName.FieldName = "HandleName";
            this.colHandleName.Name = "colHandleName";
            this.colHandleName.OptionsColumn.AllowEdit = false;
            this.colHandleName.Visible = true;
            this.colHandleName.VisibleIndex = 9;
            this.colHandleName.Width = 84;
            // 
            // colHandleDate
            // 
            this.colHandleDate.AppearanceCell.Options.UseTextOptions = true;
            this.colHandleDate.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colHandleDate.AppearanceHeader.Options.UseTextOptions = true;
            this.colHandleDate.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colHandleDate.Caption = "处理日期或时间段";
            this.colHandleDate.FieldName = "HandleDate";
            this.colHandleDate.Name = "colHandleDate";
            this.colHandleDate.OptionsColumn.AllowEdit = false;
            this.colHandleDate.Visible = true;
            this.colHandleDate.VisibleIndex = 10;
            // 
            // colRemark
            // 
            this.colRemark.AppearanceCell.Options.UseTextOptions = true;
            this.colRemark.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colRemark.Caption = "备注";
            this.colRemark.FieldName = "Remark";
            this.colRemark.Name = "colRemark";
            this.colRemark.OptionsColumn.AllowEdit = false;
            this.colRemark.Visible = true;
            this.colRemark.VisibleIndex = 11;
            this.colRemark.Width = 59;
            // 
            // FrmCheckRecord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1267, 593);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "FrmCheckRecord";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图斑要素检查记录表";
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
