namespace DRAMELIO.RT.Precision
{
    partial class UcPrecision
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcPrecision));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.btnImportExcel = new DevExpress.XtraBars.BarButtonItem();
            this.btnOpenPoint = new DevExpress.XtraBars.BarButtonItem();
            this.btnStartCollect = new DevExpress.XtraBars.BarCheckItem();
            this.cmBtCheckPoint = new DevExpress.XtraBars.BarEditItem();
            this.repCBxCheck = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.cmBtGraphicPoint = new DevExpress.XtraBars.BarEditItem();
            this.repCBxGraphic = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barCheckAutoJump = new DevExpress.XtraBars.BarCheckItem();
            this.btnMarkPoint = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeletePoint = new DevExpress.XtraBars.BarButtonItem();
            this.btnSavePoint = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItem1 = new DevExpress.XtraBars.BarSubItem();
            this.btnExportReport = new DevExpress.XtraBars.BarButtonItem();
            this.btnExportElevation = new DevExpress.XtraBars.BarButtonItem();
            this.btnSetting = new DevExpress.XtraBars.BarButtonItem();
            this.btnExportXls = new DevExpress.XtraBars.BarButtonItem();
            this.txtTolerance = new DevExpress.XtraBars.BarEditItem();
            this.repositoryTolerance = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.txtPlaneDiff = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.txtElevationDiff = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemTextEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.txtScaleRatio = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemTextEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.btnClearModelMark = new DevExpress.XtraBars.BarButtonItem();
            this.btnZoomToCheckMark = new DevExpress.XtraBars.BarButtonItem();
            this.btnZoomToModelMark = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
            this.btnStopCollect = new DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemTextEdit4 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCheckPtX = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCheckPtY = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCheckPtZ = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colModelPtX = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colModelPtY = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colModelPtZ = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn9 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn10 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.popupMenu2 = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repCBxCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repCBxGraphic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryTolerance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItem1,
            this.btnMarkPoint,
            this.btnExportReport,
            this.btnImportExcel,
            this.btnClearModelMark,
            this.btnZoomToCheckMark,
            this.btnZoomToModelMark,
            this.btnSavePoint,
            this.btnOpenPoint,
            this.txtPlaneDiff,
            this.barButtonItem2,
            this.txtElevationDiff,
            this.barButtonItem4,
            this.txtTolerance,
            this.btnExportXls,
            this.barSubItem1,
            this.btnExportElevation,
            this.btnSetting,
            this.txtScaleRatio,
            this.btnStartCollect,
            this.btnStopCollect,
            this.cmBtCheckPoint,
            this.cmBtGraphicPoint,
            this.barCheckAutoJump,
            this.btnDeletePoint});
            this.barManager1.MaxItemId = 27;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1,
            this.repositoryItemTextEdit2,
            this.repositoryTolerance,
            this.repositoryItemTextEdit3,
            this.repositoryItemTextEdit4,
            this.repCBxCheck,
            this.repCBxGraphic});
            // 
            // bar1
            // 
            this.bar1.BarName = "工具";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.FloatLocation = new System.Drawing.Point(447, 162);
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem1, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnOpenPoint, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnStartCollect, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.cmBtCheckPoint, "", false, true, true, 89),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.cmBtGraphicPoint, "", false, true, true, 89),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckAutoJump),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnMarkPoint, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeletePoint, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnSavePoint, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barSubItem1, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnExportXls, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.txtTolerance, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.txtPlaneDiff),
            new DevExpress.XtraBars.LinkPersistInfo(this.txtElevationDiff),
            new DevExpress.XtraBars.LinkPersistInfo(this.txtScaleRatio)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.MultiLine = true;
            this.bar1.Text = "工具";
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.barButtonItem1.Caption = "导入点位";
            this.barButtonItem1.DropDownControl = this.popupMenu1;
            this.barButtonItem1.Id = 0;
            this.barButtonItem1.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barButtonItem1.ImageOptions.SvgImage")));
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnImportExcel)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // btnImportExcel
            // 
            this.btnImportExcel.Caption = "表格文件";
            this.btnImportExcel.Id = 3;
            this.btnImportExcel.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnImportExcel.ImageOptions.SvgImage")));
            this.btnImportExcel.Name = "btnImportExcel";
            // 
            // btnOpenPoint
            // 
            this.btnOpenPoint.Caption = "打开点位";
            this.btnOpenPoint.Id = 8;
            this.btnOpenPoint.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnOpenPoint.ImageOptions.SvgImage")));
            this.btnOpenPoint.Name = "btnOpenPoint";
            // 
            // btnStartCollect
            // 
            this.btnStartCollect.Caption = "开始采集";
            this.btnStartCollect.Id = 20;
            this.btnStartCollect.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnStartCollect.ImageOptions.SvgImage")));
            this.btnStartCollect.ItemAppearance.Pressed.BackColor = System.Drawing.Color.LightSkyBlue;
            this.btnStartCollect.ItemAppearance.Pressed.Options.UseBackColor = true;
            this.btnStartCollect.Name = "btnStartCollect";
            this.btnStartCollect.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // cmBtCheckPoint
            // 
            this.cmBtCheckPoint.Caption = "检查点坐标：";
            this.cmBtCheckPoint.Edit = this.repCBxCheck;
            this.cmBtCheckPoint.EditValue = "不采集";
            this.cmBtCheckPoint.Id = 23;
            this.cmBtCheckPoint.Name = "cmBtCheckPoint";
            this.cmBtCheckPoint.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.cmBtCheckPoint.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // repCBxCheck
            // 
            this.repCBxCheck.AutoHeight = false;
            this.repCBxCheck.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
            this.repCBxCheck.Items.AddRange(new object[] {
            "不采集",
            "左侧视图",
            "右侧视图",
            "所有视图"});
            this.repCBxCheck.Name = "repCBxCheck";
            this.repCBxCheck.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // cmBtGraphicPoint
            // 
            this.cmBtGraphicPoint.Caption = "模型点坐标：";
            this.cmBtGraphicPoint.Edit = this.repCBxGraphic;
            this.cmBtGraphicPoint.EditValue = "左侧视图";
            this.cmBtGraphicPoint.Id = 24;
            this.cmBtGraphicPoint.Name = "cmBtGraphicPoint";
            this.cmBtGraphicPoint.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.cmBtGraphicPoint.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // repCBxGraphic
            // 
            this.repCBxGraphic.AutoHeight = false;
            this.repCBxGraphic.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
            this.repCBxGraphic.Items.AddRange(new object[] {
            "不采集",
            "左侧视图",
            "右侧视图",
            "所有视图"});
            this.repCBxGraphic.Name = "repCBxGraphic";
            this.repCBxGraphic.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // barCheckAutoJump
            // 
            this.barCheckAutoJump.BindableChecked = true;
            this.barCheckAutoJump.Caption = "自动跳转下一点";
            this.barCheckAutoJump.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.barCheckAutoJump.Checked = true;
            this.barCheckAutoJump.Id = 25;
            this.barCheckAutoJump.Name = "barCheckAutoJump";
            this.barCheckAutoJump.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // btnMarkPoint
            // 
            this.btnMarkPoint.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.btnMarkPoint.Caption = "采集精度";
            this.btnMarkPoint.Id = 1;
            this.btnMarkPoint.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnMarkPoint.ImageOptions.SvgImage")));
            this.btnMarkPoint.Name = "btnMarkPoint";
            this.btnMarkPoint.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // btnDeletePoint
            // 
            this.btnDeletePoint.Caption = "删除点位";
            this.btnDeletePoint.Id = 26;
            this.btnDeletePoint.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnDeletePoint.ImageOptions.SvgImage")));
            this.btnDeletePoint.Name = "btnDeletePoint";
            this.btnDeletePoint.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnSavePoint
            // 
            this.btnSavePoint.Caption = "保存点位";
            this.btnSavePoint.Id = 7;
            this.btnSavePoint.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnSavePoint.ImageOptions.SvgImage")));
            this.btnSavePoint.Name = "btnSavePoint";
            // 
            // barSubItem1
            // 
            this.barSubItem1.Caption = "导出数据";
            this.barSubItem1.Id = 16;
            this.barSubItem1.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barSubItem1.ImageOptions.SvgImage")));
            this.barSubItem1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnExportReport, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnExportElevation),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSetting)});
            this.barSubItem1.Name = "barSubItem1";
            // 
            // btnExportReport
            // 
            this.btnExportReport.Caption = "平面统计";
            this.btnExportReport.Id = 2;
            this.btnExportReport.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnExportReport.ImageOptions.SvgImage")));
            this.btnExportReport.Name = "btnExportReport";
            // 
            // btnExportElevation
            // 
            this.btnExportElevation.Caption = "高程统计";
            this.btnExportElevation.Id = 17;
            this.btnExportElevation.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnExportElevation.ImageOptions.SvgImage")));
            this.btnExportElevation.Name = "btnExportElevation";
            // 
            // btnSetting
            // 
            this.btnSetting.Caption = "参数设置";
            this.btnSetting.Id = 18;
            this.btnSetting.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnSetting.ImageOptions.SvgImage")));
            this.btnSetting.Name = "btnSetting";
            // 
            // btnExportXls
            // 
            this.btnExportXls.Caption = "导出表格";
            this.btnExportXls.Id = 15;
            this.btnExportXls.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnExportXls.ImageOptions.SvgImage")));
            this.btnExportXls.Name = "btnExportXls";
            // 
            // txtTolerance
            // 
            this.txtTolerance.Caption = " 限差：";
            this.txtTolerance.Edit = this.repositoryTolerance;
            this.txtTolerance.EditValue = "0.5";
            this.txtTolerance.Id = 14;
            this.txtTolerance.Name = "txtTolerance";
            this.txtTolerance.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // repositoryTolerance
            // 
            this.repositoryTolerance.AutoHeight = false;
            this.repositoryTolerance.Name = "repositoryTolerance";
            // 
            // txtPlaneDiff
            // 
            this.txtPlaneDiff.Caption = "平面中误差:";
            this.txtPlaneDiff.Edit = this.repositoryItemTextEdit1;
            this.txtPlaneDiff.Id = 10;
            this.txtPlaneDiff.Name = "txtPlaneDiff";
            this.txtPlaneDiff.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.AutoHeight = false;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // txtElevationDiff
            // 
            this.txtElevationDiff.Caption = "高程中误差：";
            this.txtElevationDiff.Edit = this.repositoryItemTextEdit2;
            this.txtElevationDiff.Id = 12;
            this.txtElevationDiff.Name = "txtElevationDiff";
            this.txtElevationDiff.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // repositoryItemTextEdit2
            // 
            this.repositoryItemTextEdit2.AutoHeight = false;
            this.repositoryItemTextEdit2.Name = "repositoryItemTextEdit2";
            // 
            // txtScaleRatio
            // 
            this.txtScaleRatio.Caption = "缩放大小：";
            this.txtScaleRatio.Edit = this.repositoryItemTextEdit3;
            this.txtScaleRatio.EditValue = 5F;
            this.txtScaleRatio.Id = 19;
            this.txtScaleRatio.Name = "txtScaleRatio";
            this.txtScaleRatio.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // repositoryItemTextEdit3
            // 
            this.repositoryItemTextEdit3.AutoHeight = false;
            this.repositoryItemTextEdit3.Mask.EditMask = "d";
            this.repositoryItemTextEdit3.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.repositoryItemTextEdit3.Name = "repositoryItemTextEdit3";
            // 
            // bar2
            // 
            this.bar2.BarName = "Custom 3";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar2.FloatLocation = new System.Drawing.Point(464, 560);
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.txtTolerance),
            new DevExpress.XtraBars.LinkPersistInfo(this.txtPlaneDiff),
            new DevExpress.XtraBars.LinkPersistInfo(this.txtElevationDiff)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DrawBorder = false;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.Text = "Custom 3";
            this.bar2.Visible = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(1769, 31);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 413);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(1769, 29);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 31);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 382);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1769, 31);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 382);
            // 
            // btnClearModelMark
            // 
            this.btnClearModelMark.Caption = "清除模型点";
            this.btnClearModelMark.Id = 4;
            this.btnClearModelMark.Name = "btnClearModelMark";
            // 
            // btnZoomToCheckMark
            // 
            this.btnZoomToCheckMark.Caption = "缩放到检查点";
            this.btnZoomToCheckMark.Id = 5;
            this.btnZoomToCheckMark.Name = "btnZoomToCheckMark";
            // 
            // btnZoomToModelMark
            // 
            this.btnZoomToModelMark.Caption = "缩放到模型点";
            this.btnZoomToModelMark.Id = 6;
            this.btnZoomToModelMark.Name = "btnZoomToModelMark";
            // 
            // barButtonItem2
            // 
            this.barButtonItem2.Id = 11;
            this.barButtonItem2.Name = "barButtonItem2";
            // 
            // barButtonItem4
            // 
            this.barButtonItem4.Caption = "barButtonItem4";
            this.barButtonItem4.Id = 13;
            this.barButtonItem4.Name = "barButtonItem4";
            // 
            // btnStopCollect
            // 
            this.btnStopCollect.Caption = "btnStopCollect";
            this.btnStopCollect.Id = 21;
            this.btnStopCollect.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnStopCollect.ImageOptions.SvgImage")));
            this.btnStopCollect.Name = "btnStopCollect";
            // 
            // repositoryItemTextEdit4
            // 
            this.repositoryItemTextEdit4.AutoHeight = false;
            this.repositoryItemTextEdit4.Name = "repositoryItemTextEdit4";
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(0, 31);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.MenuManager = this.barManager1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(1769, 382);
            this.gridControl1.TabIndex = 4;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colId,
            this.gridColumn2,
            this.colCheckPtX,
            this.colCheckPtY,
            this.colCheckPtZ,
            this.colModelPtX,
            this.colModelPtY,
            this.colModelPtZ,
            this.gridColumn9,
            this.gridColumn10});
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsSelection.MultiSelect = true;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // colId
            // 
            this.colId.Caption = "点号";
            this.colId.FieldName = "Id";
            this.colId.Name = "colId";
            this.colId.Visible = true;
            this.colId.VisibleIndex = 0;
            this.colId.Width = 68;
            // 
            // gridColumn2
            // 
            this.gridColumn2.Caption = "描述";
            this.gridColumn2.FieldName = "Describe";
            this.gridColumn2.Name = "gridColumn2";
            this.gridColumn2.Visible = true;
            this.gridColumn2.VisibleIndex = 1;
            this.gridColumn2.Width = 102;
            // 
            // colCheckPtX
            // 
            this.colCheckPtX.Caption = "检查点X";
            this.colCheckPtX.DisplayFormat.FormatString = "0.######;-0.######;0";
            this.colCheckPtX.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.colCheckPtX.FieldName = "CheckX";
            this.colCheckPtX.Name = "colCheckPtX";
            this.colCheckPtX.Visible = true;
            this.colCheckPtX.VisibleIndex = 2;
            this.colCheckPtX.Width = 102;
            // 
            // colCheckPtY
            // 
            this.colCheckPtY.Caption = "检查点Y";
            this.colCheckPtY.DisplayFormat.FormatString = "0.######;-0.######;0";
            this.colCheckPtY.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.colCheckPtY.FieldName = "CheckY";
            this.colCheckPtY.Name = "colCheckPtY";
            this.colCheckPtY.Visible = true;
            this.colCheckPtY.VisibleIndex = 3;
            this.colCheckPtY.Width = 102;
            // 
            // colCheckPtZ
            // 
            this.colCheckPtZ.Caption = "检查点Z";
            this.colCheckPtZ.DisplayFormat.FormatString = "0.######;-0.######;0";
            this.colCheckPtZ.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.colCheckPtZ.FieldName = "CheckZ";
            this.colCheckPtZ.Name = "colCheckPtZ";
            this.colCheckPtZ.Visible = true;
            this.colCheckPtZ.VisibleIndex = 4;
            this.colCheckPtZ.Width = 102;
            // 
            // colModelPtX
            // 
            this.colModelPtX.Caption = "模型点X";
            this.colModelPtX.DisplayFormat.FormatString = "0.######;-0.######;0";
            this.colModelPtX.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.colModelPtX.FieldName = "ModelX";
            this.colModelPtX.Name = "colModelPtX";
            this.colModelPtX.Visible = true;
            this.colModelPtX.VisibleIndex = 5;
            this.colModelPtX.Width = 102;
            // 
            // colModelPtY
            // 
            this.colModelPtY.Caption = "模型点Y";
            this.colModelPtY.DisplayFormat.FormatString = "0.######;-0.######;0";
            this.colModelPtY.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.colModelPtY.FieldName = "ModelY";
            this.colModelPtY.Name = "colModelPtY";
            this.colModelPtY.Visible = true;
            this.colModelPtY.VisibleIndex = 6;
            this.colModelPtY.Width = 102;
            // 
            // colModelPtZ
            // 
            this.colModelPtZ.Caption = "模型点Z";
            this.colModelPtZ.DisplayFormat.FormatString = "0.######;-0.######;0";
            this.colModelPtZ.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.colModelPtZ.FieldName = "ModelZ";
            this.colModelPtZ.Name = "colModelPtZ";
            this.colModelPtZ.Visible = true;
            this.colModelPtZ.VisibleIndex = 7;
            this.colModelPtZ.Width = 102;
            // 
            // gridColumn9
            // 
            this.gridColumn9.Caption = "平面误差";
            this.gridColumn9.DisplayFormat.FormatString = "0.######;-0.######;0";
            this.gridColumn9.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.gridColumn9.FieldName = "PlaneDiff";
            this.gridColumn9.Name = "gridColumn9";
            this.gridColumn9.Visible = true;
            this.gridColumn9.VisibleIndex = 8;
            this.gridColumn9.Width = 102;
            // 
            // gridColumn10
            // 
            this.gridColumn10.Caption = "高程误差";
            this.gridColumn10.DisplayFormat.FormatString = "0.######;-0.######;0";
            this.gridColumn10.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.gridColumn10.FieldName = "ElevationDiff";
            this.gridColumn10.Name = "gridColumn10";
            this.gridColumn10.Visible = true;
            this.gridColumn10.VisibleIndex = 9;
            this.gridColumn10.Width = 110;
            // 
            // popupMenu2
            // 
            this.popupMenu2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnZoomToCheckMark),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnZoomToModelMark),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnClearModelMark, true)});
            this.popupMenu2.Manager = this.barManager1;
            this.popupMenu2.Name = "popupMenu2";
            // 
            // UcPrecision
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UcPrecision";
            this.Size = new System.Drawing.Size(1769, 442);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repCBxCheck)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repCBxGraphic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryTolerance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).EndInit();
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
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem btnMarkPoint;
        private DevExpress.XtraBars.BarButtonItem btnExportReport;
        private DevExpress.XtraGrid.Columns.GridColumn colId;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraGrid.Columns.GridColumn colCheckPtX;
        private DevExpress.XtraGrid.Columns.GridColumn colCheckPtY;
        private DevExpress.XtraGrid.Columns.GridColumn colCheckPtZ;
        private DevExpress.XtraGrid.Columns.GridColumn colModelPtX;
        private DevExpress.XtraGrid.Columns.GridColumn colModelPtY;
        private DevExpress.XtraGrid.Columns.GridColumn colModelPtZ;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn9;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn10;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem btnImportExcel;
        private DevExpress.XtraBars.BarButtonItem btnClearModelMark;
        private DevExpress.XtraBars.BarButtonItem btnZoomToCheckMark;
        private DevExpress.XtraBars.BarButtonItem btnZoomToModelMark;
        private DevExpress.XtraBars.PopupMenu popupMenu2;
        private DevExpress.XtraBars.BarButtonItem btnOpenPoint;
        private DevExpress.XtraBars.BarButtonItem btnSavePoint;
        private DevExpress.XtraBars.BarEditItem txtPlaneDiff;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraBars.BarEditItem txtElevationDiff;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarEditItem txtTolerance;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryTolerance;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;
        private DevExpress.XtraBars.BarButtonItem btnExportXls;
        private DevExpress.XtraBars.BarSubItem barSubItem1;
        private DevExpress.XtraBars.BarButtonItem btnExportElevation;
        private DevExpress.XtraBars.BarButtonItem btnSetting;
        private DevExpress.XtraBars.BarEditItem txtScaleRatio;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit3;
        private DevExpress.XtraBars.BarCheckItem btnStartCollect;
        private DevExpress.XtraBars.BarButtonItem btnStopCollect;
        private DevExpress.XtraBars.BarEditItem cmBtCheckPoint;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repCBxCheck;
        private DevExpress.XtraBars.BarEditItem cmBtGraphicPoint;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repCBxGraphic;
        private DevExpress.XtraBars.BarCheckItem barCheckAutoJump;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit4;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarButtonItem btnDeletePoint;
    }
}
