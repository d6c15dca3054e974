namespace DRAMELIO.Frame.Config
{
    partial class UcSystemSetting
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
            this.tabPane1 = new DevExpress.XtraBars.Navigation.TabPane();
            this.tabPageGeneral = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.chkIgnoreLicenseExpire = new DevExpress.XtraEditors.CheckEdit();
            this.tabPageCheck = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.chkIsCoverLog = new DevExpress.XtraEditors.CheckEdit();
            this.chkIsCoverResult = new DevExpress.XtraEditors.CheckEdit();
            this.chkIsOutputDebugLog = new DevExpress.XtraEditors.CheckEdit();
            this.chkIsSingleThread = new DevExpress.XtraEditors.CheckEdit();
            this.tabPageSave = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.cbxOnlyExportPartResult = new DevExpress.XtraEditors.CheckEdit();
            this.btnTempFilePath = new DevExpress.XtraEditors.ButtonEdit();
            this.radioExportGeometryType = new DevExpress.XtraEditors.RadioGroup();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.btnReset = new DevExpress.XtraEditors.SimpleButton();
            this.separatorControl1 = new DevExpress.XtraEditors.SeparatorControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.btnOpenIniFile = new DevExpress.XtraEditors.SimpleButton();
            this.btnSave = new DevExpress.XtraEditors.SimpleButton();
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager();
            ((System.ComponentModel.ISupportInitialize)(this.tabPane1)).BeginInit();
            this.tabPane1.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkIgnoreLicenseExpire.Properties)).BeginInit();
            this.tabPageCheck.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkIsCoverLog.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIsCoverResult.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIsOutputDebugLog.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIsSingleThread.Properties)).BeginInit();
            this.tabPageSave.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbxOnlyExportPartResult.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTempFilePath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioExportGeometryType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.separatorControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // tabPane1
            // 
            this.tabPane1.AllowCollapse = DevExpress.Utils.DefaultBoolean.Default;
            this.tabPane1.Controls.Add(this.tabPageGeneral);
            this.tabPane1.Controls.Add(this.tabPageCheck);
            this.tabPane1.Controls.Add(this.tabPageSave);
            this.tabPane1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPane1.Location = new System.Drawing.Point(0, 0);
            this.tabPane1.Name = "tabPane1";
            this.tabPane1.Pages.AddRange(new DevExpress.XtraBars.Navigation.NavigationPageBase[] {
            this.tabPageGeneral,
            this.tabPageCheck,
            this.tabPageSave});
            this.tabPane1.RegularSize = new System.Drawing.Size(607, 280);
            this.tabPane1.SelectedPage = this.tabPageGeneral;
            this.tabPane1.Size = new System.Drawing.Size(607, 280);
            this.tabPane1.TabIndex = 0;
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Caption = "常规";
            this.tabPageGeneral.Controls.Add(this.chkIgnoreLicenseExpire);
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.Size = new System.Drawing.Size(607, 250);
            // 
            // chkIgnoreLicenseExpire
            // 
            this.chkIgnoreLicenseExpire.EditValue = true;
            this.chkIgnoreLicenseExpire.Location = new System.Drawing.Point(34, 27);
            this.chkIgnoreLicenseExpire.Name = "chkIgnoreLicenseExpire";
            this.chkIgnoreLicenseExpire.Properties.Caption = "授权到期是否提示";
            this.chkIgnoreLicenseExpire.Size = new System.Drawing.Size(466, 20);
            this.chkIgnoreLicenseExpire.TabIndex = 0;
            // 
            // tabPageCheck
            // 
            this.tabPageCheck.Caption = "检查";
            this.tabPageCheck.Controls.Add(this.chkIsCoverLog);
            this.tabPageCheck.Controls.Add(this.chkIsCoverResult);
            this.tabPageCheck.Controls.Add(this.chkIsOutputDebugLog);
            this.tabPageCheck.Controls.Add(this.chkIsSingleThread);
            this.tabPageCheck.Name = "tabPageCheck";
            this.tabPageCheck.Size = new System.Drawing.Size(607, 252);
            // 
            // chkIsCoverLog
            // 
            this.chkIsCoverLog.Location = new System.Drawing.Point(34, 105);
            this.chkIsCoverLog.Name = "chkIsCoverLog";
            this.chkIsCoverLog.Properties.Caption = "是否覆盖历史算子日志";
            this.chkIsCoverLog.Size = new System.Drawing.Size(280, 20);
            this.chkIsCoverLog.TabIndex = 0;
            // 
            // chkIsCoverResult
            // 
            this.chkIsCoverResult.EditValue = true;
            this.chkIsCoverResult.Location = new System.Drawing.Point(34, 141);
            this.chkIsCoverResult.Name = "chkIsCoverResult";
            this.chkIsCoverResult.Properties.Caption = "是否覆盖历史检查结果";
            this.chkIsCoverResult.Size = new System.Drawing.Size(280, 20);
            this.chkIsCoverResult.TabIndex = 0;
            // 
            // chkIsOutputDebugLog
            // 
            this.chkIsOutputDebugLog.Location = new System.Drawing.Point(34, 67);
            this.chkIsOutputDebugLog.Name = "chkIsOutputDebugLog";
            this.chkIsOutputDebugLog.Properties.Caption = "是否输出调试日志";
            this.chkIsOutputDebugLog.Size = new System.Drawing.Size(263, 20);
            this.chkIsOutputDebugLog.TabIndex = 0;
            // 
            // chkIsSingleThread
            // 
            this.chkIsSingleThread.Location = new System.Drawing.Point(34, 27);
            this.chkIsSingleThread.Name = "chkIsSingleThread";
            this.chkIsSingleThread.Properties.Caption = "是否在主线程执行检查";
            this.chkIsSingleThread.Size = new System.Drawing.Size(318, 20);
            this.chkIsSingleThread.TabIndex = 0;
            // 
            // tabPageSave
            // 
            this.tabPageSave.Caption = "保存";
            this.tabPageSave.Controls.Add(this.cbxOnlyExportPartResult);
            this.tabPageSave.Controls.Add(this.btnTempFilePath);
            this.tabPageSave.Controls.Add(this.radioExportGeometryType);
            this.tabPageSave.Controls.Add(this.labelControl3);
            this.tabPageSave.Controls.Add(this.labelControl1);
            this.tabPageSave.Controls.Add(this.labelControl2);
            this.tabPageSave.Name = "tabPageSave";
            this.tabPageSave.Size = new System.Drawing.Size(607, 252);
            // 
            // cbxOnlyExportPartResult
            // 
            this.cbxOnlyExportPartResult.Location = new System.Drawing.Point(130, 140);
            this.cbxOnlyExportPartResult.Name = "cbxOnlyExportPartResult";
            this.cbxOnlyExportPartResult.Properties.Caption = "仅导出下发版检查意见";
            this.cbxOnlyExportPartResult.Size = new System.Drawing.Size(320, 20);
            this.cbxOnlyExportPartResult.TabIndex = 5;
            // 
            // btnTempFilePath
            // 
            this.btnTempFilePath.Location = new System.Drawing.Point(130, 27);
            this.btnTempFilePath.Name = "btnTempFilePath";
            this.btnTempFilePath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.btnTempFilePath.Size = new System.Drawing.Size(348, 20);
            this.btnTempFilePath.TabIndex = 3;
            // 
            // radioExportGeometryType
            // 
            this.radioExportGeometryType.Location = new System.Drawing.Point(128, 72);
            this.radioExportGeometryType.Name = "radioExportGeometryType";
            this.radioExportGeometryType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "默认"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "全导出为点"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "全导出为记录")});
            this.radioExportGeometryType.Size = new System.Drawing.Size(348, 26);
            this.radioExportGeometryType.TabIndex = 1;
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labelControl3.Appearance.Options.UseBackColor = true;
            this.labelControl3.Location = new System.Drawing.Point(490, 30);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(82, 14);
            this.labelControl3.TabIndex = 4;
            this.labelControl3.Text = "(重启软件生效)";
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labelControl1.Appearance.Options.UseBackColor = true;
            this.labelControl1.Location = new System.Drawing.Point(41, 29);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(84, 14);
            this.labelControl1.TabIndex = 4;
            this.labelControl1.Text = "临时文件路径：";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labelControl2.Appearance.Options.UseBackColor = true;
            this.labelControl2.Location = new System.Drawing.Point(17, 76);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(108, 14);
            this.labelControl2.TabIndex = 4;
            this.labelControl2.Text = "导出意见几何类型：";
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(339, 18);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(67, 23);
            this.btnReset.TabIndex = 1;
            this.btnReset.Text = "重置所有";
            // 
            // separatorControl1
            // 
            this.separatorControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.separatorControl1.Location = new System.Drawing.Point(0, 280);
            this.separatorControl1.Name = "separatorControl1";
            this.separatorControl1.Size = new System.Drawing.Size(607, 23);
            this.separatorControl1.TabIndex = 2;
            // 
            // panelControl2
            // 
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.btnOpenIniFile);
            this.panelControl2.Controls.Add(this.btnSave);
            this.panelControl2.Controls.Add(this.btnReset);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl2.Location = new System.Drawing.Point(0, 303);
            this.panelControl2.Margin = new System.Windows.Forms.Padding(3, 3, 3, 20);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(607, 90);
            this.panelControl2.TabIndex = 3;
            // 
            // btnOpenIniFile
            // 
            this.btnOpenIniFile.Location = new System.Drawing.Point(436, 18);
            this.btnOpenIniFile.Name = "btnOpenIniFile";
            this.btnOpenIniFile.Size = new System.Drawing.Size(66, 23);
            this.btnOpenIniFile.TabIndex = 1;
            this.btnOpenIniFile.Text = "打开配置";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(527, 18);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(54, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "保存";
            // 
            // UcSystemSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabPane1);
            this.Controls.Add(this.separatorControl1);
            this.Controls.Add(this.panelControl2);
            this.Name = "UcSystemSetting";
            this.Size = new System.Drawing.Size(607, 393);
            ((System.ComponentModel.ISupportInitialize)(this.tabPane1)).EndInit();
            this.tabPane1.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkIgnoreLicenseExpire.Properties)).EndInit();
            this.tabPageCheck.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkIsCoverLog.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIsCoverResult.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIsOutputDebugLog.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIsSingleThread.Properties)).EndInit();
            this.tabPageSave.ResumeLayout(false);
            this.tabPageSave.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbxOnlyExportPartResult.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTempFilePath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioExportGeometryType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.separatorControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraBars.Navigation.TabPane tabPane1;
        private DevExpress.XtraBars.Navigation.TabNavigationPage tabPageGeneral;
        private DevExpress.XtraBars.Navigation.TabNavigationPage tabPageCheck;
        private DevExpress.XtraBars.Navigation.TabNavigationPage tabPageSave;
        private DevExpress.XtraEditors.CheckEdit chkIsOutputDebugLog;
        private DevExpress.XtraEditors.CheckEdit chkIsSingleThread;
        private DevExpress.XtraEditors.RadioGroup radioExportGeometryType;
        private DevExpress.XtraEditors.SimpleButton btnReset;
        private DevExpress.XtraEditors.SeparatorControl separatorControl1;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.CheckEdit chkIsCoverResult;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ButtonEdit btnTempFilePath;
        private DevExpress.XtraEditors.SimpleButton btnSave;
        private DevExpress.XtraEditors.SimpleButton btnOpenIniFile;
        private DevExpress.XtraEditors.CheckEdit chkIgnoreLicenseExpire;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.CheckEdit chkIsCoverLog;
        private DevExpress.XtraEditors.CheckEdit cbxOnlyExportPartResult;
    }
}
