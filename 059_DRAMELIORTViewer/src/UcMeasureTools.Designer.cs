namespace DRAMELIO.RT.Viewer
{
    partial class UcMeasureTools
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcMeasureTools));
            this.btnPickCoordinate = new DevExpress.XtraEditors.SimpleButton();
            this.btnMeatureArea = new DevExpress.XtraEditors.SimpleButton();
            this.btnMeasureDistance = new DevExpress.XtraEditors.SimpleButton();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
            this.btnCopyCoordinate = new DevExpress.XtraEditors.SimpleButton();
            this.btnClearCoordiante = new DevExpress.XtraEditors.SimpleButton();
            this.btnFinishPickCoordinate = new DevExpress.XtraEditors.SimpleButton();
            this.cbEtSpatialReference = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.txtCoordinate = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.xtraTabPage2 = new DevExpress.XtraTab.XtraTabPage();
            this.txtHieght = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.txtHorizontalDistance = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.btnCopyDistance = new DevExpress.XtraEditors.SimpleButton();
            this.btnClearLine = new DevExpress.XtraEditors.SimpleButton();
            this.btnFinishDistance = new DevExpress.XtraEditors.SimpleButton();
            this.txtDistance = new DevExpress.XtraEditors.LabelControl();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl14 = new DevExpress.XtraEditors.LabelControl();
            this.xtraTabPage3 = new DevExpress.XtraTab.XtraTabPage();
            this.btnCopyArea = new DevExpress.XtraEditors.SimpleButton();
            this.btnFinishArea = new DevExpress.XtraEditors.SimpleButton();
            this.btnClearPolygon = new DevExpress.XtraEditors.SimpleButton();
            this.txtArea = new DevExpress.XtraEditors.LabelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtraTabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbEtSpatialReference.Properties)).BeginInit();
            this.xtraTabPage2.SuspendLayout();
            this.xtraTabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnPickCoordinate
            // 
            this.btnPickCoordinate.Location = new System.Drawing.Point(63, 15);
            this.btnPickCoordinate.Name = "btnPickCoordinate";
            this.btnPickCoordinate.Size = new System.Drawing.Size(85, 33);
            this.btnPickCoordinate.TabIndex = 0;
            this.btnPickCoordinate.Text = "坐标拾取";
            // 
            // btnMeatureArea
            // 
            this.btnMeatureArea.Location = new System.Drawing.Point(276, 15);
            this.btnMeatureArea.Name = "btnMeatureArea";
            this.btnMeatureArea.Size = new System.Drawing.Size(85, 33);
            this.btnMeatureArea.TabIndex = 1;
            this.btnMeatureArea.Text = "面积测量";
            // 
            // btnMeasureDistance
            // 
            this.btnMeasureDistance.Location = new System.Drawing.Point(169, 15);
            this.btnMeasureDistance.Name = "btnMeasureDistance";
            this.btnMeasureDistance.Size = new System.Drawing.Size(85, 33);
            this.btnMeasureDistance.TabIndex = 2;
            this.btnMeasureDistance.Text = "距离测量";
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Location = new System.Drawing.Point(0, 57);
            this.xtraTabControl1.Margin = new System.Windows.Forms.Padding(0);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPage1;
            this.xtraTabControl1.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            this.xtraTabControl1.Size = new System.Drawing.Size(440, 222);
            this.xtraTabControl1.TabIndex = 3;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage1,
            this.xtraTabPage2,
            this.xtraTabPage3});
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.Controls.Add(this.btnCopyCoordinate);
            this.xtraTabPage1.Controls.Add(this.btnClearCoordiante);
            this.xtraTabPage1.Controls.Add(this.btnFinishPickCoordinate);
            this.xtraTabPage1.Controls.Add(this.cbEtSpatialReference);
            this.xtraTabPage1.Controls.Add(this.labelControl6);
            this.xtraTabPage1.Controls.Add(this.txtCoordinate);
            this.xtraTabPage1.Controls.Add(this.labelControl5);
            this.xtraTabPage1.Controls.Add(this.labelControl2);
            this.xtraTabPage1.Margin = new System.Windows.Forms.Padding(0);
            this.xtraTabPage1.Name = "xtraTabPage1";
            this.xtraTabPage1.Size = new System.Drawing.Size(434, 216);
            this.xtraTabPage1.Text = "xtraTabPage1";
            // 
            // btnCopyCoordinate
            // 
            this.btnCopyCoordinate.AllowFocus = false;
            this.btnCopyCoordinate.Appearance.BorderColor = System.Drawing.SystemColors.ButtonFace;
            this.btnCopyCoordinate.Appearance.Options.UseBorderColor = true;
            this.btnCopyCoordinate.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnCopyCoordinate.ImageOptions.SvgImage")));
            this.btnCopyCoordinate.ImageOptions.SvgImageSize = new System.Drawing.Size(25, 25);
            this.btnCopyCoordinate.Location = new System.Drawing.Point(185, 11);
            this.btnCopyCoordinate.Name = "btnCopyCoordinate";
            this.btnCopyCoordinate.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
            this.btnCopyCoordinate.Size = new System.Drawing.Size(29, 29);
            this.btnCopyCoordinate.TabIndex = 15;
            this.btnCopyCoordinate.ToolTip = "复制坐标";
            // 
            // btnClearCoordiante
            // 
            this.btnClearCoordiante.Location = new System.Drawing.Point(261, 145);
            this.btnClearCoordiante.Name = "btnClearCoordiante";
            this.btnClearCoordiante.Size = new System.Drawing.Size(85, 33);
            this.btnClearCoordiante.TabIndex = 14;
            this.btnClearCoordiante.Text = "清除";
            // 
            // btnFinishPickCoordinate
            // 
            this.btnFinishPickCoordinate.Location = new System.Drawing.Point(100, 145);
            this.btnFinishPickCoordinate.Name = "btnFinishPickCoordinate";
            this.btnFinishPickCoordinate.Size = new System.Drawing.Size(85, 33);
            this.btnFinishPickCoordinate.TabIndex = 13;
            this.btnFinishPickCoordinate.Text = "完成";
            // 
            // cbEtSpatialReference
            // 
            this.cbEtSpatialReference.Location = new System.Drawing.Point(30, 108);
            this.cbEtSpatialReference.Name = "cbEtSpatialReference";
            this.cbEtSpatialReference.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.cbEtSpatialReference.Properties.Appearance.Options.UseFont = true;
            this.cbEtSpatialReference.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbEtSpatialReference.Size = new System.Drawing.Size(398, 22);
            this.cbEtSpatialReference.TabIndex = 12;
            // 
            // labelControl6
            // 
            this.labelControl6.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl6.Appearance.ForeColor = System.Drawing.Color.DimGray;
            this.labelControl6.Appearance.Options.UseFont = true;
            this.labelControl6.Appearance.Options.UseForeColor = true;
            this.labelControl6.Location = new System.Drawing.Point(30, 85);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(56, 17);
            this.labelControl6.TabIndex = 11;
            this.labelControl6.Text = "空间参考";
            // 
            // txtCoordinate
            // 
            this.txtCoordinate.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.txtCoordinate.Appearance.ForeColor = System.Drawing.Color.Black;
            this.txtCoordinate.Appearance.Options.UseFont = true;
            this.txtCoordinate.Appearance.Options.UseForeColor = true;
            this.txtCoordinate.Location = new System.Drawing.Point(79, 52);
            this.txtCoordinate.Name = "txtCoordinate";
            this.txtCoordinate.Size = new System.Drawing.Size(70, 16);
            this.txtCoordinate.TabIndex = 8;
            this.txtCoordinate.Text = "0.0, 0.0, 0.0";
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl5.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelControl5.Appearance.Options.UseFont = true;
            this.labelControl5.Appearance.Options.UseForeColor = true;
            this.labelControl5.Location = new System.Drawing.Point(31, 51);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(42, 17);
            this.labelControl5.TabIndex = 4;
            this.labelControl5.Text = "坐标：";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl2.Appearance.ForeColor = System.Drawing.Color.DimGray;
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Appearance.Options.UseForeColor = true;
            this.labelControl2.Location = new System.Drawing.Point(30, 17);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(140, 17);
            this.labelControl2.TabIndex = 1;
            this.labelControl2.Text = "左键单击模型拾取坐标";
            // 
            // xtraTabPage2
            // 
            this.xtraTabPage2.Controls.Add(this.txtHieght);
            this.xtraTabPage2.Controls.Add(this.labelControl7);
            this.xtraTabPage2.Controls.Add(this.txtHorizontalDistance);
            this.xtraTabPage2.Controls.Add(this.labelControl3);
            this.xtraTabPage2.Controls.Add(this.btnCopyDistance);
            this.xtraTabPage2.Controls.Add(this.btnClearLine);
            this.xtraTabPage2.Controls.Add(this.btnFinishDistance);
            this.xtraTabPage2.Controls.Add(this.txtDistance);
            this.xtraTabPage2.Controls.Add(this.labelControl11);
            this.xtraTabPage2.Controls.Add(this.labelControl14);
            this.xtraTabPage2.Name = "xtraTabPage2";
            this.xtraTabPage2.Size = new System.Drawing.Size(434, 216);
            this.xtraTabPage2.Text = "xtraTabPage2";
            // 
            // txtHieght
            // 
            this.txtHieght.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.txtHieght.Appearance.ForeColor = System.Drawing.Color.Black;
            this.txtHieght.Appearance.Options.UseFont = true;
            this.txtHieght.Appearance.Options.UseForeColor = true;
            this.txtHieght.Location = new System.Drawing.Point(105, 106);
            this.txtHieght.Name = "txtHieght";
            this.txtHieght.Size = new System.Drawing.Size(18, 16);
            this.txtHieght.TabIndex = 31;
            this.txtHieght.Text = "0.0";
            // 
            // labelControl7
            // 
            this.labelControl7.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl7.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelControl7.Appearance.Options.UseFont = true;
            this.labelControl7.Appearance.Options.UseForeColor = true;
            this.labelControl7.Location = new System.Drawing.Point(57, 106);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(42, 17);
            this.labelControl7.TabIndex = 30;
            this.labelControl7.Text = "高差：";
            // 
            // txtHorizontalDistance
            // 
            this.txtHorizontalDistance.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.txtHorizontalDistance.Appearance.ForeColor = System.Drawing.Color.Black;
            this.txtHorizontalDistance.Appearance.Options.UseFont = true;
            this.txtHorizontalDistance.Appearance.Options.UseForeColor = true;
            this.txtHorizontalDistance.Location = new System.Drawing.Point(326, 65);
            this.txtHorizontalDistance.Name = "txtHorizontalDistance";
            this.txtHorizontalDistance.Size = new System.Drawing.Size(18, 16);
            this.txtHorizontalDistance.TabIndex = 29;
            this.txtHorizontalDistance.Text = "0.0";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl3.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelControl3.Appearance.Options.UseFont = true;
            this.labelControl3.Appearance.Options.UseForeColor = true;
            this.labelControl3.Location = new System.Drawing.Point(250, 65);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(70, 17);
            this.labelControl3.TabIndex = 28;
            this.labelControl3.Text = "水平距离：";
            // 
            // btnCopyDistance
            // 
            this.btnCopyDistance.AllowFocus = false;
            this.btnCopyDistance.Appearance.BorderColor = System.Drawing.SystemColors.ButtonFace;
            this.btnCopyDistance.Appearance.Options.UseBorderColor = true;
            this.btnCopyDistance.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnCopyDistance.ImageOptions.SvgImage")));
            this.btnCopyDistance.ImageOptions.SvgImageSize = new System.Drawing.Size(25, 25);
            this.btnCopyDistance.Location = new System.Drawing.Point(254, 15);
            this.btnCopyDistance.Name = "btnCopyDistance";
            this.btnCopyDistance.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
            this.btnCopyDistance.Size = new System.Drawing.Size(29, 29);
            this.btnCopyDistance.TabIndex = 27;
            this.btnCopyDistance.ToolTip = "复制坐标";
            // 
            // btnClearLine
            // 
            this.btnClearLine.Location = new System.Drawing.Point(254, 143);
            this.btnClearLine.Name = "btnClearLine";
            this.btnClearLine.Size = new System.Drawing.Size(85, 33);
            this.btnClearLine.TabIndex = 26;
            this.btnClearLine.Text = "清除";
            // 
            // btnFinishDistance
            // 
            this.btnFinishDistance.Location = new System.Drawing.Point(84, 143);
            this.btnFinishDistance.Name = "btnFinishDistance";
            this.btnFinishDistance.Size = new System.Drawing.Size(85, 33);
            this.btnFinishDistance.TabIndex = 25;
            this.btnFinishDistance.Text = "完成";
            // 
            // txtDistance
            // 
            this.txtDistance.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.txtDistance.Appearance.ForeColor = System.Drawing.Color.Black;
            this.txtDistance.Appearance.Options.UseFont = true;
            this.txtDistance.Appearance.Options.UseForeColor = true;
            this.txtDistance.Location = new System.Drawing.Point(119, 66);
            this.txtDistance.Name = "txtDistance";
            this.txtDistance.Size = new System.Drawing.Size(18, 16);
            this.txtDistance.TabIndex = 20;
            this.txtDistance.Text = "0.0";
            // 
            // labelControl11
            // 
            this.labelControl11.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl11.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelControl11.Appearance.Options.UseFont = true;
            this.labelControl11.Appearance.Options.UseForeColor = true;
            this.labelControl11.Location = new System.Drawing.Point(57, 65);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(56, 17);
            this.labelControl11.TabIndex = 19;
            this.labelControl11.Text = "总长度：";
            // 
            // labelControl14
            // 
            this.labelControl14.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl14.Appearance.ForeColor = System.Drawing.Color.DimGray;
            this.labelControl14.Appearance.Options.UseFont = true;
            this.labelControl14.Appearance.Options.UseForeColor = true;
            this.labelControl14.Location = new System.Drawing.Point(57, 21);
            this.labelControl14.Name = "labelControl14";
            this.labelControl14.Size = new System.Drawing.Size(178, 17);
            this.labelControl14.TabIndex = 16;
            this.labelControl14.Text = "左键单击开始(双击结束)测量";
            // 
            // xtraTabPage3
            // 
            this.xtraTabPage3.Controls.Add(this.btnCopyArea);
            this.xtraTabPage3.Controls.Add(this.btnFinishArea);
            this.xtraTabPage3.Controls.Add(this.btnClearPolygon);
            this.xtraTabPage3.Controls.Add(this.txtArea);
            this.xtraTabPage3.Controls.Add(this.labelControl8);
            this.xtraTabPage3.Controls.Add(this.labelControl9);
            this.xtraTabPage3.Name = "xtraTabPage3";
            this.xtraTabPage3.Size = new System.Drawing.Size(434, 216);
            this.xtraTabPage3.Text = "xtraTabPage3";
            // 
            // btnCopyArea
            // 
            this.btnCopyArea.AllowFocus = false;
            this.btnCopyArea.Appearance.BorderColor = System.Drawing.SystemColors.ButtonFace;
            this.btnCopyArea.Appearance.Options.UseBorderColor = true;
            this.btnCopyArea.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnCopyArea.ImageOptions.SvgImage")));
            this.btnCopyArea.ImageOptions.SvgImageSize = new System.Drawing.Size(25, 25);
            this.btnCopyArea.Location = new System.Drawing.Point(247, 24);
            this.btnCopyArea.Name = "btnCopyArea";
            this.btnCopyArea.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
            this.btnCopyArea.Size = new System.Drawing.Size(29, 29);
            this.btnCopyArea.TabIndex = 32;
            this.btnCopyArea.ToolTip = "复制面积";
            // 
            // btnFinishArea
            // 
            this.btnFinishArea.Location = new System.Drawing.Point(100, 133);
            this.btnFinishArea.Name = "btnFinishArea";
            this.btnFinishArea.Size = new System.Drawing.Size(85, 33);
            this.btnFinishArea.TabIndex = 31;
            this.btnFinishArea.Text = "完成";
            // 
            // btnClearPolygon
            // 
            this.btnClearPolygon.Location = new System.Drawing.Point(270, 133);
            this.btnClearPolygon.Name = "btnClearPolygon";
            this.btnClearPolygon.Size = new System.Drawing.Size(85, 33);
            this.btnClearPolygon.TabIndex = 30;
            this.btnClearPolygon.Text = "清除";
            // 
            // txtArea
            // 
            this.txtArea.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.txtArea.Appearance.ForeColor = System.Drawing.Color.Black;
            this.txtArea.Appearance.Options.UseFont = true;
            this.txtArea.Appearance.Options.UseForeColor = true;
            this.txtArea.Location = new System.Drawing.Point(100, 77);
            this.txtArea.Name = "txtArea";
            this.txtArea.Size = new System.Drawing.Size(18, 16);
            this.txtArea.TabIndex = 29;
            this.txtArea.Text = "0.0";
            // 
            // labelControl8
            // 
            this.labelControl8.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl8.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelControl8.Appearance.Options.UseFont = true;
            this.labelControl8.Appearance.Options.UseForeColor = true;
            this.labelControl8.Location = new System.Drawing.Point(52, 77);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(42, 17);
            this.labelControl8.TabIndex = 28;
            this.labelControl8.Text = "面积：";
            // 
            // labelControl9
            // 
            this.labelControl9.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl9.Appearance.ForeColor = System.Drawing.Color.DimGray;
            this.labelControl9.Appearance.Options.UseFont = true;
            this.labelControl9.Appearance.Options.UseForeColor = true;
            this.labelControl9.Location = new System.Drawing.Point(52, 30);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(178, 17);
            this.labelControl9.TabIndex = 27;
            this.labelControl9.Text = "左键单击开始(双击结束)测量";
            // 
            // UcMeasureTools
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xtraTabControl1);
            this.Controls.Add(this.btnMeasureDistance);
            this.Controls.Add(this.btnMeatureArea);
            this.Controls.Add(this.btnPickCoordinate);
            this.Name = "UcMeasureTools";
            this.Size = new System.Drawing.Size(434, 282);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtraTabPage1.ResumeLayout(false);
            this.xtraTabPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbEtSpatialReference.Properties)).EndInit();
            this.xtraTabPage2.ResumeLayout(false);
            this.xtraTabPage2.PerformLayout();
            this.xtraTabPage3.ResumeLayout(false);
            this.xtraTabPage3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton btnPickCoordinate;
        private DevExpress.XtraEditors.SimpleButton btnMeatureArea;
        private DevExpress.XtraEditors.SimpleButton btnMeasureDistance;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage2;
        private DevExpress.XtraEditors.SimpleButton btnClearCoordiante;
        private DevExpress.XtraEditors.SimpleButton btnFinishPickCoordinate;
        private DevExpress.XtraEditors.ComboBoxEdit cbEtSpatialReference;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl txtCoordinate;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.SimpleButton btnClearLine;
        private DevExpress.XtraEditors.SimpleButton btnFinishDistance;
        private DevExpress.XtraEditors.LabelControl txtDistance;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private DevExpress.XtraEditors.LabelControl labelControl14;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage3;
        private DevExpress.XtraEditors.SimpleButton btnFinishArea;
        private DevExpress.XtraEditors.SimpleButton btnClearPolygon;
        private DevExpress.XtraEditors.LabelControl txtArea;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.SimpleButton btnCopyCoordinate;
        private DevExpress.XtraEditors.SimpleButton btnCopyDistance;
        private DevExpress.XtraEditors.SimpleButton btnCopyArea;
        private DevExpress.XtraEditors.LabelControl txtHieght;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl txtHorizontalDistance;
        private DevExpress.XtraEditors.LabelControl labelControl3;
    }
}
