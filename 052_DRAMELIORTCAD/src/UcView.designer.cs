namespace DRAMELIO.RT.CAD
{
    partial class UcView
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
            this.popuMDrawLine = new DevExpress.XtraBars.PopupMenu(this.components);
            this.btnDrawLineSc = new DevExpress.XtraBars.BarButtonItem();
            this.btnDrawLineCn = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.panelMeasureMsg = new DevExpress.XtraEditors.PanelControl();
            this.textEdit2 = new DevExpress.XtraEditors.TextEdit();
            this.textEdit1 = new DevExpress.XtraEditors.TextEdit();
            this.labelAreaV = new DevExpress.XtraEditors.LabelControl();
            this.labelLengthV = new DevExpress.XtraEditors.LabelControl();
            this.labelAreaN = new DevExpress.XtraEditors.LabelControl();
            this.labelLengthN = new DevExpress.XtraEditors.LabelControl();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.popuMDrawLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelMeasureMsg)).BeginInit();
            this.panelMeasureMsg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // popuMDrawLine
            // 
            this.popuMDrawLine.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDrawLineSc),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDrawLineCn)});
            this.popuMDrawLine.Manager = this.barManager1;
            this.popuMDrawLine.Name = "popuMDrawLine";
            // 
            // btnDrawLineSc
            // 
            this.btnDrawLineSc.Caption = "完成";
            this.btnDrawLineSc.Id = 0;
            this.btnDrawLineSc.Name = "btnDrawLineSc";
            // 
            // btnDrawLineCn
            // 
            this.btnDrawLineCn.Caption = "取消";
            this.btnDrawLineCn.Id = 1;
            this.btnDrawLineCn.Name = "btnDrawLineCn";
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnDrawLineSc,
            this.btnDrawLineCn});
            this.barManager1.MaxItemId = 2;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(1047, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 491);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(1047, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 491);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1047, 0);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 491);
            // 
            // panelMeasureMsg
            // 
            this.panelMeasureMsg.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.panelMeasureMsg.Appearance.ForeColor = System.Drawing.Color.White;
            this.panelMeasureMsg.Appearance.Options.UseBackColor = true;
            this.panelMeasureMsg.Appearance.Options.UseForeColor = true;
            this.panelMeasureMsg.AutoSize = true;
            this.panelMeasureMsg.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelMeasureMsg.Controls.Add(this.textEdit2);
            this.panelMeasureMsg.Controls.Add(this.textEdit1);
            this.panelMeasureMsg.Controls.Add(this.labelAreaV);
            this.panelMeasureMsg.Controls.Add(this.labelLengthV);
            this.panelMeasureMsg.Controls.Add(this.labelAreaN);
            this.panelMeasureMsg.Controls.Add(this.labelLengthN);
            this.panelMeasureMsg.Location = new System.Drawing.Point(266, 126);
            this.panelMeasureMsg.Name = "panelMeasureMsg";
            this.panelMeasureMsg.Size = new System.Drawing.Size(190, 81);
            this.panelMeasureMsg.TabIndex = 4;
            this.toolTipController1.SetTitle(this.panelMeasureMsg, "tips");
            this.toolTipController1.SetToolTip(this.panelMeasureMsg, "   esc或右键退出");
            this.toolTipController1.SetToolTipIconType(this.panelMeasureMsg, DevExpress.Utils.ToolTipIconType.Hand);
            this.panelMeasureMsg.Visible = false;
            // 
            // textEdit2
            // 
            this.textEdit2.Location = new System.Drawing.Point(58, 42);
            this.textEdit2.MenuManager = this.barManager1;
            this.textEdit2.Name = "textEdit2";
            this.textEdit2.Size = new System.Drawing.Size(100, 20);
            this.textEdit2.TabIndex = 5;
            // 
            // textEdit1
            // 
            this.textEdit1.Location = new System.Drawing.Point(59, 12);
            this.textEdit1.MenuManager = this.barManager1;
            this.textEdit1.Name = "textEdit1";
            this.textEdit1.Size = new System.Drawing.Size(100, 20);
            this.textEdit1.TabIndex = 4;
            // 
            // labelAreaV
            // 
            this.labelAreaV.Location = new System.Drawing.Point(59, 45);
            this.labelAreaV.Name = "labelAreaV";
            this.labelAreaV.Size = new System.Drawing.Size(7, 14);
            this.labelAreaV.TabIndex = 3;
            this.labelAreaV.Text = "0";
            this.labelAreaV.ToolTip = "   esc或右键退出";
            this.labelAreaV.ToolTipIconType = DevExpress.Utils.ToolTipIconType.Hand;
            this.labelAreaV.ToolTipTitle = "tips";
            this.labelAreaV.Visible = false;
            // 
            // labelLengthV
            // 
            this.labelLengthV.Location = new System.Drawing.Point(59, 15);
            this.labelLengthV.Name = "labelLengthV";
            this.labelLengthV.Size = new System.Drawing.Size(7, 14);
            this.labelLengthV.TabIndex = 2;
            this.labelLengthV.Text = "0";
            this.labelLengthV.ToolTip = "   esc或右键退出";
            this.labelLengthV.ToolTipIconType = DevExpress.Utils.ToolTipIconType.Hand;
            this.labelLengthV.ToolTipTitle = "tips";
            this.labelLengthV.Visible = false;
            // 
            // labelAreaN
            // 
            this.labelAreaN.Location = new System.Drawing.Point(16, 45);
            this.labelAreaN.Name = "labelAreaN";
            this.labelAreaN.Size = new System.Drawing.Size(36, 14);
            this.labelAreaN.TabIndex = 1;
            this.labelAreaN.Text = "面积：";
            this.labelAreaN.ToolTip = "   esc或右键退出";
            this.labelAreaN.ToolTipIconType = DevExpress.Utils.ToolTipIconType.Hand;
            this.labelAreaN.ToolTipTitle = "tips";
            // 
            // labelLengthN
            // 
            this.labelLengthN.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
            this.labelLengthN.Location = new System.Drawing.Point(16, 15);
            this.labelLengthN.Name = "labelLengthN";
            this.labelLengthN.Size = new System.Drawing.Size(36, 14);
            this.labelLengthN.TabIndex = 0;
            this.labelLengthN.Text = "长度：";
            this.labelLengthN.ToolTip = " esc或右键退出";
            this.labelLengthN.ToolTipIconType = DevExpress.Utils.ToolTipIconType.Hand;
            this.labelLengthN.ToolTipTitle = "tips";
            // 
            // toolTipController1
            // 
            this.toolTipController1.AppearanceTitle.ForeColor = System.Drawing.Color.Black;
            this.toolTipController1.AppearanceTitle.Options.UseForeColor = true;
            // 
            // UcView
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(40)))), ((int)(((byte)(38)))));
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMeasureMsg);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Cursor = System.Windows.Forms.Cursors.Cross;
            this.Name = "UcView";
            this.Size = new System.Drawing.Size(1047, 491);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.View_Paint);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.View_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.View_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.View_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.View_MouseUp);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.View_MouseWheel);
            this.Resize += new System.EventHandler(this.View_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.popuMDrawLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelMeasureMsg)).EndInit();
            this.panelMeasureMsg.ResumeLayout(false);
            this.panelMeasureMsg.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
