namespace DRAMELIO.RT.CAD
{
    partial class UcCadView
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcCadView));
            this.barManager1 = new DevExpress.XtraBars.BarManager();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.btnPan = new DevExpress.XtraBars.BarButtonItem();
            this.btnZoomToExtent = new DevExpress.XtraBars.BarButtonItem();
            this.zoomExtend = new DevExpress.XtraBars.BarButtonItem();
            this.btnSelect = new DevExpress.XtraBars.BarButtonItem();
            this.btnCatch = new DevExpress.XtraBars.BarButtonItem();
            this.btnDelete = new DevExpress.XtraBars.BarButtonItem();
            this.btnUndo = new DevExpress.XtraBars.BarButtonItem();
            this.btnSaveAs = new DevExpress.XtraBars.BarButtonItem();
            this.btnAttribute = new DevExpress.XtraBars.BarButtonItem();
            this.btnQuickSelect = new DevExpress.XtraBars.BarButtonItem();
            this.btnPointStyleSetting = new DevExpress.XtraBars.BarButtonItem();
            this.btnLayer = new DevExpress.XtraBars.BarButtonItem();
            this.btnMeasure = new DevExpress.XtraBars.BarButtonItem();
            this.btnBuffer = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.radioBS = new DevExpress.XtraEditors.RadioGroup();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioBS.Properties)).BeginInit();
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
            this.btnPan,
            this.btnZoomToExtent,
            this.btnSelect,
            this.btnAttribute,
            this.btnLayer,
            this.zoomExtend,
            this.btnQuickSelect,
            this.btnCatch,
            this.btnMeasure,
            this.btnBuffer,
            this.btnDelete,
            this.btnPointStyleSetting,
            this.barButtonItem1,
            this.btnUndo,
            this.btnSaveAs});
            this.barManager1.MaxItemId = 27;
            // 
            // bar1
            // 
            this.bar1.BarName = "工具";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnPan),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnZoomToExtent),
            new DevExpress.XtraBars.LinkPersistInfo(this.zoomExtend),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSelect),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCatch),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDelete, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnUndo),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSaveAs),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnAttribute, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnQuickSelect),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnPointStyleSetting),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnLayer),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnMeasure, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnBuffer)});
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "工具";
            // 
            // btnPan
            // 
            this.btnPan.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.btnPan.Caption = "漫游";
            this.btnPan.Id = 0;
            this.btnPan.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnPan.ImageOptions.SvgImage")));
            this.btnPan.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnPan.ItemAppearance.Pressed.BackColor = System.Drawing.Color.Silver;
            this.btnPan.ItemAppearance.Pressed.Options.UseBackColor = true;
            this.btnPan.Name = "btnPan";
            this.btnPan.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnZoomToExtent
            // 
            this.btnZoomToExtent.Caption = "缩放至对象";
            this.btnZoomToExtent.Id = 1;
            this.btnZoomToExtent.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnZoomToExtent.ImageOptions.SvgImage")));
            this.btnZoomToExtent.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnZoomToExtent.Name = "btnZoomToExtent";
            this.btnZoomToExtent.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // zoomExtend
            // 
            this.zoomExtend.Caption = "全图";
            this.zoomExtend.Id = 9;
            this.zoomExtend.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("zoomExtend.ImageOptions.SvgImage")));
            this.zoomExtend.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.zoomExtend.Name = "zoomExtend";
            this.zoomExtend.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnSelect
            // 
            this.btnSelect.Caption = "选择";
            this.btnSelect.Id = 2;
            this.btnSelect.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnSelect.ImageOptions.SvgImage")));
            this.btnSelect.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnCatch
            // 
            this.btnCatch.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.btnCatch.Caption = "捕捉";
            this.btnCatch.Id = 11;
            this.btnCatch.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnCatch.ImageOptions.SvgImage")));
            this.btnCatch.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnCatch.ItemAppearance.Pressed.BackColor = System.Drawing.Color.Silver;
            this.btnCatch.ItemAppearance.Pressed.Options.UseBackColor = true;
            this.btnCatch.Name = "btnCatch";
            this.btnCatch.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnDelete
            // 
            this.btnDelete.Caption = "删除";
            this.btnDelete.Id = 21;
            this.btnDelete.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnDelete.ImageOptions.SvgImage")));
            this.btnDelete.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnUndo
            // 
            this.btnUndo.Caption = "撤销";
            this.btnUndo.Id = 25;
            this.btnUndo.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnUndo.ImageOptions.SvgImage")));
            this.btnUndo.ImageOptions.SvgImageSize = new System.Drawing.Size(21, 21);
            this.btnUndo.Name = "btnUndo";
            this.btnUndo.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.Caption = "另存为";
            this.btnSaveAs.Id = 26;
            this.btnSaveAs.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnSaveAs.ImageOptions.SvgImage")));
            this.btnSaveAs.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnSaveAs.Name = "btnSaveAs";
            this.btnSaveAs.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnAttribute
            // 
            this.btnAttribute.Caption = "属性";
            this.btnAttribute.Id = 3;
            this.btnAttribute.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnAttribute.ImageOptions.SvgImage")));
            this.btnAttribute.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnAttribute.Name = "btnAttribute";
            this.btnAttribute.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnQuickSelect
            // 
            this.btnQuickSelect.Caption = "快速选择";
            this.btnQuickSelect.Id = 10;
            this.btnQuickSelect.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnQuickSelect.ImageOptions.SvgImage")));
            this.btnQuickSelect.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnQuickSelect.Name = "btnQuickSelect";
            this.btnQuickSelect.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnPointStyleSetting
            // 
            this.btnPointStyleSetting.Caption = "点样式";
            this.btnPointStyleSetting.Id = 22;
            this.btnPointStyleSetting.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnPointStyleSetting.ImageOptions.SvgImage")));
            this.btnPointStyleSetting.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnPointStyleSetting.Name = "btnPointStyleSetting";
            this.btnPointStyleSetting.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnLayer
            // 
            this.btnLayer.Caption = "图层";
            this.btnLayer.Id = 4;
            this.btnLayer.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnLayer.ImageOptions.SvgImage")));
            this.btnLayer.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnLayer.Name = "btnLayer";
            this.btnLayer.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnMeasure
            // 
            this.btnMeasure.Caption = "测量";
            this.btnMeasure.Id = 15;
            this.btnMeasure.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnMeasure.ImageOptions.SvgImage")));
            this.btnMeasure.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnMeasure.ItemAppearance.Pressed.BackColor = System.Drawing.Color.Silver;
            this.btnMeasure.ItemAppearance.Pressed.Options.UseBackColor = true;
            this.btnMeasure.Name = "btnMeasure";
            this.btnMeasure.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnBuffer
            // 
            this.btnBuffer.Caption = "缓冲区";
            this.btnBuffer.Id = 20;
            this.btnBuffer.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnBuffer.ImageOptions.SvgImage")));
            this.btnBuffer.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.btnBuffer.Name = "btnBuffer";
            this.btnBuffer.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(801, 36);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 353);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(801, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 36);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 317);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(801, 36);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 317);
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "barButtonItem1";
            this.barButtonItem1.Id = 24;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panelControl1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 36);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(801, 317);
            this.panel1.TabIndex = 4;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.labelControl1);
            this.panelControl1.Controls.Add(this.radioBS);
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Margin = new System.Windows.Forms.Padding(0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(219, 59);
            this.panelControl1.TabIndex = 1;
            this.panelControl1.Visible = false;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(14, 5);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(84, 14);
            this.labelControl1.TabIndex = 30;
            this.labelControl1.Text = "面积识别方式：";
            // 
            // radioBS
            // 
            this.radioBS.EditValue = "对象选择";
            this.radioBS.Location = new System.Drawing.Point(14, 25);
            this.radioBS.Name = "radioBS";
            this.radioBS.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.radioBS.Properties.Appearance.Options.UseBackColor = true;
            this.radioBS.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.radioBS.Properties.Columns = 2;
            this.radioBS.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.radioBS.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem("对象选择", "对象选择"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem("图形绘制", "绘图形绘制")});
            this.radioBS.Size = new System.Drawing.Size(205, 29);
            this.radioBS.TabIndex = 31;
            // 
            // UcCadView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UcCadView";
            this.Size = new System.Drawing.Size(801, 353);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioBS.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem btnPan;
        private DevExpress.XtraBars.BarButtonItem btnZoomToExtent;
        private DevExpress.XtraBars.BarButtonItem btnSelect;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem btnAttribute;
        private DevExpress.XtraBars.BarButtonItem btnLayer;
        private DevExpress.XtraBars.BarButtonItem zoomExtend;
        private DevExpress.XtraBars.BarButtonItem btnQuickSelect;
        private DevExpress.XtraBars.BarButtonItem btnCatch;
        private DevExpress.XtraBars.BarButtonItem btnMeasure;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraBars.BarButtonItem btnBuffer;
        private DevExpress.XtraBars.BarButtonItem btnDelete;
        private DevExpress.XtraEditors.RadioGroup radioBS;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraBars.BarButtonItem btnPointStyleSetting;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraBars.BarButtonItem btnUndo;
        private DevExpress.XtraBars.BarButtonItem btnSaveAs;
    }
}
