namespace DRAMELIO.Frame.Manage
{
    partial class UcCheckLog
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
            this.tabPane1 = new DevExpress.XtraBars.Navigation.TabPane();
            this.tabNavigationPage1 = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.memoSystemVersion = new DevExpress.XtraEditors.MemoEdit();
            this.tabNavigationPage2 = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.memoOperatorVersion = new DevExpress.XtraEditors.MemoEdit();
            this.tabNavigationPage3 = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.memoSchemeVersion = new DevExpress.XtraEditors.MemoEdit();
            ((System.ComponentModel.ISupportInitialize)(this.tabPane1)).BeginInit();
            this.tabPane1.SuspendLayout();
            this.tabNavigationPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoSystemVersion.Properties)).BeginInit();
            this.tabNavigationPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoOperatorVersion.Properties)).BeginInit();
            this.tabNavigationPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoSchemeVersion.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tabPane1
            // 
            this.tabPane1.AllowCollapse = DevExpress.Utils.DefaultBoolean.Default;
            this.tabPane1.Controls.Add(this.tabNavigationPage1);
            this.tabPane1.Controls.Add(this.tabNavigationPage2);
            this.tabPane1.Controls.Add(this.tabNavigationPage3);
            this.tabPane1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPane1.Location = new System.Drawing.Point(0, 0);
            this.tabPane1.Name = "tabPane1";
            this.tabPane1.Pages.AddRange(new DevExpress.XtraBars.Navigation.NavigationPageBase[] {
            this.tabNavigationPage1,
            this.tabNavigationPage2,
            this.tabNavigationPage3});
            this.tabPane1.RegularSize = new System.Drawing.Size(742, 513);
            this.tabPane1.SelectedPage = this.tabNavigationPage1;
            this.tabPane1.Size = new System.Drawing.Size(742, 513);
            this.tabPane1.TabIndex = 2;
            this.tabPane1.Text = "tabPane1";
            // 
            // tabNavigationPage1
            // 
            this.tabNavigationPage1.Caption = "软件版本";
            this.tabNavigationPage1.Controls.Add(this.memoSystemVersion);
            this.tabNavigationPage1.Name = "tabNavigationPage1";
            this.tabNavigationPage1.Size = new System.Drawing.Size(742, 483);
            // 
            // memoSystemVersion
            // 
            this.memoSystemVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.memoSystemVersion.Location = new System.Drawing.Point(0, 0);
            this.memoSystemVersion.Name = "memoSystemVersion";
            this.memoSystemVersion.Size = new System.Drawing.Size(742, 483);
            this.memoSystemVersion.TabIndex = 0;
            // 
            // tabNavigationPage2
            // 
            this.tabNavigationPage2.Caption = "算子版本";
            this.tabNavigationPage2.Controls.Add(this.memoOperatorVersion);
            this.tabNavigationPage2.Name = "tabNavigationPage2";
            this.tabNavigationPage2.Size = new System.Drawing.Size(742, 483);
            // 
            // memoOperatorVersion
            // 
            this.memoOperatorVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.memoOperatorVersion.Location = new System.Drawing.Point(0, 0);
            this.memoOperatorVersion.Name = "memoOperatorVersion";
            this.memoOperatorVersion.Size = new System.Drawing.Size(742, 483);
            this.memoOperatorVersion.TabIndex = 0;
            // 
            // tabNavigationPage3
            // 
            this.tabNavigationPage3.Caption = "方案版本";
            this.tabNavigationPage3.Controls.Add(this.memoSchemeVersion);
            this.tabNavigationPage3.Name = "tabNavigationPage3";
            this.tabNavigationPage3.Size = new System.Drawing.Size(742, 485);
            // 
            // memoSchemeVersion
            // 
            this.memoSchemeVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.memoSchemeVersion.Location = new System.Drawing.Point(0, 0);
            this.memoSchemeVersion.Name = "memoSchemeVersion";
            this.memoSchemeVersion.Size = new System.Drawing.Size(742, 485);
            this.memoSchemeVersion.TabIndex = 0;
            // 
            // UcCheckLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabPane1);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "UcCheckLog";
            this.Size = new System.Drawing.Size(742, 513);
            ((System.ComponentModel.ISupportInitialize)(this.tabPane1)).EndInit();
            this.tabPane1.ResumeLayout(false);
            this.tabNavigationPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoSystemVersion.Properties)).EndInit();
            this.tabNavigationPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoOperatorVersion.Properties)).EndInit();
            this.tabNavigationPage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoSchemeVersion.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraBars.Navigation.TabPane tabPane1;
        private DevExpress.XtraBars.Navigation.TabNavigationPage tabNavigationPage1;
        private DevExpress.XtraBars.Navigation.TabNavigationPage tabNavigationPage2;
        private DevExpress.XtraBars.Navigation.TabNavigationPage tabNavigationPage3;
        private DevExpress.XtraEditors.MemoEdit memoSystemVersion;
        private DevExpress.XtraEditors.MemoEdit memoOperatorVersion;
        private DevExpress.XtraEditors.MemoEdit memoSchemeVersion;
    }
}
