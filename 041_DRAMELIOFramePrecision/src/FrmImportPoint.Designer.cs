namespace DRAMELIO.Frame.Precision
{
    partial class FrmImportPoint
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
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.btnImportExcel = new DevExpress.XtraBars.BarButtonItem();
            this.btnImportShp = new DevExpress.XtraBars.BarButtonItem();
            this.btnEditPointNum = new DevExpress.XtraBars.BarEditItem();
            this.comboBoxPointNum = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.btnEditX = new DevExpress.XtraBars.BarEditItem();
            this.comboBoxX = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.btnEditY = new DevExpress.XtraBars.BarEditItem();
            this.comboBoxY = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.btnEditHeight = new DevExpress.XtraBars.BarEditItem();
            this.comboBoxHeight = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.btnSelectRange = new DevExpress.XtraBars.BarButtonItem();
            this.btnSave = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.repositoryItemImageComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemImageComboBox2 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.repositoryItemImageComboBox3 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridViewPanel = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.checkSheetByLayer = new DevExpress.XtraBars.BarCheckItem();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxPointNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewPanel)).BeginInit();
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
            this.barButtonItem1,
            this.btnEditPointNum,
            this.btnEditX,
            this.btnSave,
            this.btnEditY,
            this.btnImportExcel,
            this.btnImportShp,
            this.btnEditHeight,
            this.btnSelectRange,
            this.checkSheetByLayer});
            this.barManager1.MaxItemId = 12;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemImageComboBox1,
            this.repositoryItemCheckEdit1,
            this.repositoryItemImageComboBox2,
            this.repositoryItemImageComboBox3,
            this.comboBoxX,
            this.comboBoxY,
            this.comboBoxPointNum,
            this.comboBoxHeight});
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEditPointNum, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEditX),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEditY),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEditHeight),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSelectRange, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.checkSheetByLayer),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSave)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.Text = "Tools";
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.ActAsDropDown = true;
            this.barButtonItem1.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.barButtonItem1.Caption = "导入检测点";
            this.barButtonItem1.DropDownControl = this.popupMenu1;
            this.barButtonItem1.Id = 0;
            this.barButtonItem1.ImageOptions.SvgImage = global::DRAMELIO.Frame.Precision.Properties.Resources.导入数据;
            this.barButtonItem1.ImageOptions.SvgImageSize = new System.Drawing.Size(18, 18);
            this.barButtonItem1.Name = "barButtonItem1";
            this.barButtonItem1.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnImportExcel),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnImportShp)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // btnImportExcel
            // 
            this.btnImportExcel.Caption = "添加Excel";
            this.btnImportExcel.Id = 6;
            this.btnImportExcel.Name = "btnImportExcel";
            // 
            // btnImportShp
            // 
            this.btnImportShp.Caption = "添加Shp";
            this.btnImportShp.Id = 7;
            this.btnImportShp.Name = "btnImportShp";
            // 
            // btnEditPointNum
            // 
            this.btnEditPointNum.Caption = "点号：";
            this.btnEditPointNum.Edit = this.comboBoxPointNum;
            this.btnEditPointNum.Id = 1;
            this.btnEditPointNum.Name = "btnEditPointNum";
            this.btnEditPointNum.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnEditPointNum.Size = new System.Drawing.Size(160, 0);
            // 
            // comboBoxPointNum
            // 
            this.comboBoxPointNum.AutoHeight = false;
            this.comboBoxPointNum.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxPointNum.Name = "comboBoxPointNum";
            this.comboBoxPointNum.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // btnEditX
            // 
            this.btnEditX.Caption = "检测点X坐标：";
            this.btnEditX.Edit = this.comboBoxX;
            this.btnEditX.Id = 3;
            this.btnEditX.Name = "btnEditX";
            this.btnEditX.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnEditX.Size = new System.Drawing.Size(200, 0);
            // 
            // comboBoxX
            // 
            this.comboBoxX.AutoHeight = false;
            this.comboBoxX.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxX.Name = "comboBoxX";
            this.comboBoxX.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // btnEditY
            // 
            this.btnEditY.Caption = "检测点Y坐标：";
            this.btnEditY.Edit = this.comboBoxY;
            this.btnEditY.Id = 5;
            this.btnEditY.Name = "btnEditY";
            this.btnEditY.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnEditY.Size = new System.Drawing.Size(200, 0);
            // 
            // comboBoxY
            // 
            this.comboBoxY.AutoHeight = false;
            this.comboBoxY.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxY.Name = "comboBoxY";
            this.comboBoxY.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // btnEditHeight
            // 
            this.btnEditHeight.Caption = "检查点高程值：";
            this.btnEditHeight.Edit = this.comboBoxHeight;
            this.btnEditHeight.Id = 9;
            this.btnEditHeight.Name = "btnEditHeight";
            this.btnEditHeight.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnEditHeight.Size = new System.Drawing.Size(200, 0);
            // 
            // comboBoxHeight
            // 
            this.comboBoxHeight.AutoHeight = false;
            this.comboBoxHeight.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxHeight.Name = "comboBoxHeight";
            this.comboBoxHeight.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // btnSelectRange
            // 
            this.btnSelectRange.Caption = "采集范围";
            this.btnSelectRange.Id = 10;
            this.btnSelectRange.ImageOptions.SvgImage = global::DRAMELIO.Frame.Precision.Properties.Resources.采集范围;
            this.btnSelectRange.Name = "btnSelectRange";
            this.btnSelectRange.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnSave
            // 
            this.btnSave.Caption = "保存";
            this.btnSave.Id = 4;
            this.btnSave.ImageOptions.SvgImage = global::DRAMELIO.Frame.Precision.Properties.Resources.确认导入;
            this.btnSave.ImageOptions.SvgImageSize = new System.Drawing.Size(22, 22);
            this.btnSave.Name = "btnSave";
            this.btnSave.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(1191, 34);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 454);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(1191, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 34);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 420);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1191, 34);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 420);
            // 
            // repositoryItemImageComboBox1
            // 
            this.repositoryItemImageComboBox1.AutoHeight = false;
            this.repositoryItemImageComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImageComboBox1.Name = "repositoryItemImageComboBox1";
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // repositoryItemImageComboBox2
            // 
            this.repositoryItemImageComboBox2.AutoHeight = false;
            this.repositoryItemImageComboBox2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImageComboBox2.Name = "repositoryItemImageComboBox2";
            // 
            // repositoryItemImageComboBox3
            // 
            this.repositoryItemImageComboBox3.AutoHeight = false;
            this.repositoryItemImageComboBox3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImageComboBox3.Name = "repositoryItemImageComboBox3";
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(0, 34);
            this.gridControl1.MainView = this.gridViewPanel;
            this.gridControl1.MenuManager = this.barManager1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(1191, 420);
            this.gridControl1.TabIndex = 4;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewPanel});
            // 
            // gridViewPanel
            // 
            this.gridViewPanel.GridControl = this.gridControl1;
            this.gridViewPanel.Name = "gridViewPanel";
            this.gridViewPanel.OptionsSelection.MultiSelect = true;
            this.gridViewPanel.OptionsView.ShowGroupPanel = false;
            // 
            // checkSheetByLayer
            // 
            this.checkSheetByLayer.Caption = "按图层分幅";
            this.checkSheetByLayer.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.checkSheetByLayer.Id = 11;
            this.checkSheetByLayer.Name = "checkSheetByLayer";
            // 
            // FrmImportPoint
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1191, 454);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "FrmImportPoint";
            this.Text = "导入点位";
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxPointNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewPanel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewPanel;
        private DevExpress.XtraBars.BarEditItem btnEditPointNum;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox1;
        private DevExpress.XtraBars.BarEditItem btnEditX;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox2;
        private DevExpress.XtraBars.BarButtonItem btnSave;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem btnImportExcel;
        private DevExpress.XtraBars.BarButtonItem btnImportShp;
        private DevExpress.XtraBars.BarEditItem btnEditY;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox3;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox comboBoxPointNum;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox comboBoxX;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox comboBoxY;
        private DevExpress.XtraBars.BarEditItem btnEditHeight;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox comboBoxHeight;
        private DevExpress.XtraBars.BarButtonItem btnSelectRange;
        private DevExpress.XtraBars.BarCheckItem checkSheetByLayer;
    }
}
