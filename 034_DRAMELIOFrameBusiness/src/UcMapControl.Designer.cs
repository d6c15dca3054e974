namespace DRAMELIO.Frame.Business
{
    partial class UcMapControl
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcMapControl));
            this.axMapControl1 = new ESRI.ArcGIS.Controls.AxMapControl();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.btnOpenMap = new DevExpress.XtraBars.BarButtonItem();
            this.btnSaveMap = new DevExpress.XtraBars.BarButtonItem();
            this.btnAddData = new DevExpress.XtraBars.BarButtonItem();
            this.btnPan = new DevExpress.XtraBars.BarButtonItem();
            this.btnEnlarge = new DevExpress.XtraBars.BarButtonItem();
            this.btnSelect = new DevExpress.XtraBars.BarButtonItem();
            this.btnNarrow = new DevExpress.XtraBars.BarButtonItem();
            this.btnFullExtend = new DevExpress.XtraBars.BarButtonItem();
            this.btnLayer = new DevExpress.XtraBars.BarButtonItem();
            this.btnMeasure = new DevExpress.XtraBars.BarButtonItem();
            this.btnIdentify = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.axMapControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // axMapControl1
            // 
            this.axMapControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axMapControl1.Location = new System.Drawing.Point(0, 37);
            this.axMapControl1.Name = "axMapControl1";
            this.axMapControl1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axMapControl1.OcxState")));
            this.axMapControl1.Size = new System.Drawing.Size(891, 560);
            this.axMapControl1.TabIndex = 0;
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar2});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnOpenMap,
            this.btnSaveMap,
            this.btnAddData,
            this.btnPan,
            this.btnEnlarge,
            this.btnNarrow,
            this.btnFullExtend,
            this.btnSelect,
            this.btnLayer,
            this.btnMeasure,
            this.btnIdentify});
            this.barManager1.MaxItemId = 11;
            // 
            // bar2
            // 
            this.bar2.BarName = "mapTool";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.FloatLocation = new System.Drawing.Point(64, 159);
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnOpenMap),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSaveMap),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnAddData),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnPan, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSelect),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEnlarge),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnNarrow),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnFullExtend, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnLayer),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnMeasure),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnIdentify)});
            this.bar2.Offset = 1;
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.Text = "地图工具";
            // 
            // btnOpenMap
            // 
            this.btnOpenMap.Caption = "打开";
            this.btnOpenMap.Id = 0;
            this.btnOpenMap.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.打开文件;
            this.btnOpenMap.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnOpenMap.Name = "btnOpenMap";
            this.btnOpenMap.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnSaveMap
            // 
            this.btnSaveMap.Caption = "另存为";
            this.btnSaveMap.Id = 1;
            this.btnSaveMap.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.文件保存;
            this.btnSaveMap.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnSaveMap.Name = "btnSaveMap";
            this.btnSaveMap.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnAddData
            // 
            this.btnAddData.Caption = "添加";
            this.btnAddData.Id = 2;
            this.btnAddData.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.添加文件;
            this.btnAddData.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnAddData.Name = "btnAddData";
            this.btnAddData.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnPan
            // 
            this.btnPan.Caption = "漫游";
            this.btnPan.Id = 3;
            this.btnPan.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.地图漫游;
            this.btnPan.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnPan.Name = "btnPan";
            this.btnPan.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnEnlarge
            // 
            this.btnEnlarge.Caption = "放大";
            this.btnEnlarge.Id = 4;
            this.btnEnlarge.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.地图放大;
            this.btnEnlarge.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnEnlarge.Name = "btnEnlarge";
            this.btnEnlarge.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnSelect
            // 
            this.btnSelect.Caption = "选择";
            this.btnSelect.Id = 7;
            this.btnSelect.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.地图选择;
            this.btnSelect.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnNarrow
            // 
            this.btnNarrow.Caption = "缩小";
            this.btnNarrow.Id = 5;
            this.btnNarrow.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.地图缩小;
            this.btnNarrow.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnNarrow.Name = "btnNarrow";
            this.btnNarrow.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnFullExtend
            // 
            this.btnFullExtend.Caption = "全图";
            this.btnFullExtend.Id = 6;
            this.btnFullExtend.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.地图全图;
            this.btnFullExtend.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnFullExtend.Name = "btnFullExtend";
            this.btnFullExtend.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnLayer
            // 
            this.btnLayer.Caption = "图层";
            this.btnLayer.Id = 8;
            this.btnLayer.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.地图图层;
            this.btnLayer.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnLayer.Name = "btnLayer";
            this.btnLayer.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnMeasure
            // 
            this.btnMeasure.Caption = "测量";
            this.btnMeasure.Id = 9;
            this.btnMeasure.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.地图测量;
            this.btnMeasure.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnMeasure.Name = "btnMeasure";
            this.btnMeasure.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnIdentify
            // 
            this.btnIdentify.Caption = "识别";
            this.btnIdentify.Id = 10;
            this.btnIdentify.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.地图识别;
            this.btnIdentify.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnIdentify.Name = "btnIdentify";
            this.btnIdentify.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(891, 37);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 597);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(891, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 37);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 560);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(891, 37);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 560);
            // 
            // UcMapControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axMapControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UcMapControl";
            this.Size = new System.Drawing.Size(891, 597);
            ((System.ComponentModel.ISupportInitialize)(this.axMapControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public ESRI.ArcGIS.Controls.AxMapControl axMapControl1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarButtonItem btnOpenMap;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem btnSaveMap;
        private DevExpress.XtraBars.BarButtonItem btnAddData;
        private DevExpress.XtraBars.BarButtonItem btnPan;
        private DevExpress.XtraBars.BarButtonItem btnEnlarge;
        private DevExpress.XtraBars.BarButtonItem btnNarrow;
        private DevExpress.XtraBars.BarButtonItem btnFullExtend;
        private DevExpress.XtraBars.BarButtonItem btnSelect;
        private DevExpress.XtraBars.BarButtonItem btnLayer;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarButtonItem btnMeasure;
        private DevExpress.XtraBars.BarButtonItem btnIdentify;
    }
}
