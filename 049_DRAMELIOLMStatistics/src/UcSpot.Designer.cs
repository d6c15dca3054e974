namespace DRAMELIO.LM.Statistics
{
    partial class UcSpot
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcSpot));
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colNum = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colStaType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDes = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLayer = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colErrorNum = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSum = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colNormRation = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colErrorRatio = new DevExpress.XtraGrid.Columns.GridColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.btnEditErrorMissData = new DevExpress.XtraBars.BarEditItem();
            this.reposEd = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.btnLoadTem = new DevExpress.XtraBars.BarButtonItem();
            this.btnEditVectorData = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.btnStartStatics = new DevExpress.XtraBars.BarButtonItem();
            this.btnExport = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.cbSwitchTable = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.bar2 = new DevExpress.XtraBars.Bar();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.reposEd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.gridControl1.Location = new System.Drawing.Point(0, 90);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(1204, 490);
            this.gridControl1.TabIndex = 3;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Appearance.ViewCaption.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.gridView1.Appearance.ViewCaption.Options.UseFont = true;
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colNum,
            this.colStaType,
            this.colDes,
            this.colLayer,
            this.colErrorNum,
            this.colSum,
            this.colNormRation,
            this.colErrorRatio});
            this.gridView1.DetailHeight = 427;
            this.gridView1.FixedLineWidth = 3;
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowViewCaption = true;
            this.gridView1.ViewCaption = "2023年遥感监测变化图斑错漏率统计表";
            // 
            // colNum
            // 
            this.colNum.AppearanceCell.Options.UseTextOptions = true;
            this.colNum.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colNum.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colNum.AppearanceHeader.Options.UseTextOptions = true;
            this.colNum.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colNum.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colNum.Caption = "序号";
            this.colNum.FieldName = "Num";
            this.colNum.MaxWidth = 63;
            this.colNum.MinWidth = 63;
            this.colNum.Name = "colNum";
            this.colNum.OptionsColumn.AllowEdit = false;
            this.colNum.Visible = true;
            this.colNum.VisibleIndex = 0;
            this.colNum.Width = 63;
            // 
            // colStaType
            // 
            this.colStaType.AppearanceCell.Options.UseTextOptions = true;
            this.colStaType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colStaType.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colStaType.AppearanceHeader.Options.UseTextOptions = true;
            this.colStaType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colStaType.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colStaType.Caption = "类型";
            this.colStaType.FieldName = "Type";
            this.colStaType.MaxWidth = 74;
            this.colStaType.MinWidth = 74;
            this.colStaType.Name = "colStaType";
            this.colStaType.OptionsColumn.AllowEdit = false;
            this.colStaType.Visible = true;
            this.colStaType.VisibleIndex = 1;
            this.colStaType.Width = 74;
            // 
            // colDes
            // 
            this.colDes.Caption = "描述";
            this.colDes.FieldName = "Describe";
            this.colDes.MinWidth = 31;
            this.colDes.Name = "colDes";
            this.colDes.OptionsColumn.AllowEdit = false;
            this.colDes.Visible = true;
            this.colDes.VisibleIndex = 2;
            this.colDes.Width = 120;
            // 
            // colLayer
            // 
            this.colLayer.Caption = "图层";
            this.colLayer.FieldName = "Layer";
            this.colLayer.MinWidth = 31;
            this.colLayer.Name = "colLayer";
            this.colLayer.OptionsColumn.AllowEdit = false;
            this.colLayer.Width = 120;
            // 
            // colErrorNum
            // 
            this.colErrorNum.AppearanceCell.Options.UseTextOptions = true;
            this.colErrorNum.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colErrorNum.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colErrorNum.AppearanceHeader.Options.UseTextOptions = true;
            this.colErrorNum.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colErrorNum.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colErrorNum.Caption = "错漏数";
            this.colErrorNum.FieldName = "ErrorMissCount";
            this.colErrorNum.MaxWidth = 124;
            this.colErrorNum.MinWidth = 124;
            this.colErrorNum.Name = "colErrorNum";
            this.colErrorNum.OptionsColumn.AllowEdit = false;
            this.colErrorNum.Visible = true;
            this.colErrorNum.VisibleIndex = 3;
            this.colErrorNum.Width = 124;
            // 
            // colSum
            // 
            this.colSum.AppearanceCell.Options.UseTextOptions = true;
            this.colSum.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colSum.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colSum.AppearanceHeader.Options.UseTextOptions = true;
            this.colSum.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colSum.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colSum.Caption = "总数";
            this.colSum.FieldName = "SpotSum";
            this.colSum.MaxWidth = 124;
            this.colSum.MinWidth = 124;
            this.colSum.Name = "colSum";
            this.colSum.OptionsColumn.AllowEdit = false;
            this.colSum.Visible = true;
            this.colSum.VisibleIndex = 4;
            this.colSum.Width = 124;
            // 
            // colNormRation
            // 
            this.colNormRation.AppearanceCell.Options.UseTextOptions = true;
            this.colNormRation.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colNormRation.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colNormRation.AppearanceHeader.Options.UseTextOptions = true;
            this.colNormRation.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colNormRation.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colNormRation.Caption = "标准值";
            this.colNormRation.DisplayFormat.FormatString = "P0";
            this.colNormRation.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.colNormRation.FieldName = "StandardValues";
            this.colNormRation.MaxWidth = 124;
            this.colNormRation.MinWidth = 124;
            this.colNormRation.Name = "colNormRation";
            this.colNormRation.OptionsColumn.AllowEdit = false;
            this.colNormRation.Visible = true;
            this.colNormRation.VisibleIndex = 5;
            this.colNormRation.Width = 124;
            // 
            // colErrorRatio
            // 
            this.colErrorRatio.AppearanceCell.Options.UseTextOptions = true;
            this.colErrorRatio.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colErrorRatio.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colErrorRatio.AppearanceHeader.Options.UseTextOptions = true;
            this.colErrorRatio.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colErrorRatio.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colErrorRatio.Caption = "错漏率";
            this.colErrorRatio.DisplayFormat.FormatString = "P";
            this.colErrorRatio.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.colErrorRatio.FieldName = "ErrorRatio";
            this.colErrorRatio.MaxWidth = 124;
            this.colErrorRatio.MinWidth = 124;
            this.colErrorRatio.Name = "colErrorRatio";
            this.colErrorRatio.OptionsColumn.AllowEdit = false;
            this.colErrorRatio.Visible = true;
            this.colErrorRatio.VisibleIndex = 6;
            this.colErrorRatio.Width = 124;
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
            this.btnEditErrorMissData,
            this.btnStartStatics,
            this.btnLoadTem,
            this.btnExport,
            this.cbSwitchTable,
            this.btnEditVectorData});
            this.barManager1.MaxItemId = 9;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.reposEd,
            this.repositoryItemComboBox1,
            this.repositoryItemButtonEdit1});
            // 
            // bar1
            // 
            this.bar1.BarName = "Custom 2";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.FloatLocation = new System.Drawing.Point(58, 164);
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEditErrorMissData),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnLoadTem),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEditVectorData),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnStartStatics),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnExport)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.MultiLine = true;
            this.bar1.Text = "Custom 2";
            // 
            // btnEditErrorMissData
            // 
            this.btnEditErrorMissData.Caption = "错漏数据库：";
            this.btnEditErrorMissData.Edit = this.reposEd;
            this.btnEditErrorMissData.Id = 1;
            this.btnEditErrorMissData.Name = "btnEditErrorMissData";
            this.btnEditErrorMissData.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnEditErrorMissData.Size = new System.Drawing.Size(550, 0);
            // 
            // reposEd
            // 
            this.reposEd.AutoHeight = false;
            this.reposEd.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.reposEd.Name = "reposEd";
            // 
            // btnLoadTem
            // 
            this.btnLoadTem.Caption = "下载模板";
            this.btnLoadTem.Id = 4;
            this.btnLoadTem.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnLoadTem.ImageOptions.SvgImage")));
            this.btnLoadTem.Name = "btnLoadTem";
            this.btnLoadTem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnEditVectorData
            // 
            this.btnEditVectorData.Caption = "矢量数据库：";
            this.btnEditVectorData.Edit = this.repositoryItemButtonEdit1;
            this.btnEditVectorData.Id = 8;
            this.btnEditVectorData.Name = "btnEditVectorData";
            this.btnEditVectorData.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnEditVectorData.Size = new System.Drawing.Size(550, 0);
            // 
            // repositoryItemButtonEdit1
            // 
            this.repositoryItemButtonEdit1.AutoHeight = false;
            this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            // 
            // btnStartStatics
            // 
            this.btnStartStatics.Caption = "开始统计";
            this.btnStartStatics.Id = 3;
            this.btnStartStatics.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnStartStatics.ImageOptions.SvgImage")));
            this.btnStartStatics.Name = "btnStartStatics";
            this.btnStartStatics.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnExport
            // 
            this.btnExport.Caption = "导出";
            this.btnExport.Id = 5;
            this.btnExport.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnExport.ImageOptions.SvgImage")));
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
            this.barDockControlTop.Size = new System.Drawing.Size(1204, 90);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 580);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.barDockControlBottom.Size = new System.Drawing.Size(1204, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 90);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 490);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1204, 90);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 490);
            // 
            // cbSwitchTable
            // 
            this.cbSwitchTable.Caption = "统计区县";
            this.cbSwitchTable.Edit = this.repositoryItemComboBox1;
            this.cbSwitchTable.EditValue = "统计区县";
            this.cbSwitchTable.Id = 7;
            this.cbSwitchTable.Name = "cbSwitchTable";
            this.cbSwitchTable.Size = new System.Drawing.Size(150, 0);
            // 
            // repositoryItemComboBox1
            // 
            this.repositoryItemComboBox1.AutoHeight = false;
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            this.repositoryItemComboBox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEditErrorMissData),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEditVectorData),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnStartStatics, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnLoadTem, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnExport, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.cbSwitchTable)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DrawBorder = false;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Main menu";
            // 
            // UcSpot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "UcSpot";
            this.Size = new System.Drawing.Size(1204, 580);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.reposEd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn colNum;
        private DevExpress.XtraGrid.Columns.GridColumn colStaType;
        private DevExpress.XtraGrid.Columns.GridColumn colDes;
        private DevExpress.XtraGrid.Columns.GridColumn colLayer;
        private DevExpress.XtraGrid.Columns.GridColumn colErrorNum;
        private DevExpress.XtraGrid.Columns.GridColumn colSum;
        private DevExpress.XtraGrid.Columns.GridColumn colErrorRatio;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarEditItem btnEditErrorMissData;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit reposEd;
        private DevExpress.XtraBars.BarButtonItem btnStartStatics;
        private DevExpress.XtraBars.BarButtonItem btnLoadTem;
        private DevExpress.XtraBars.BarButtonItem btnExport;
        private DevExpress.XtraBars.BarEditItem cbSwitchTable;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraGrid.Columns.GridColumn colNormRation;
        private DevExpress.XtraBars.BarEditItem btnEditVectorData;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private DevExpress.XtraBars.Bar bar1;
    }
}
