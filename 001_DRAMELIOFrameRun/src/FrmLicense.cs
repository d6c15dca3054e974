/*
 * Small host window for an ArcGIS AxLicenseControl, 120 by 60 pixels and hidden from the taskbar;
 * the constructor only runs InitializeComponent.
 */
using System.Windows.Forms;

namespace DRAMELIO.Frame.Run
{
    /// <summary>
    /// 检查器许可窗体，承载引擎许可控件，创建时由控件向AoInitialize申请Engine许可
    /// </summary>
    public class FrmLicense : Form
    {
        private ESRI.ArcGIS.Controls.AxLicenseControl axLicenseControl1;

        public FrmLicense()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.axLicenseControl1 = new ESRI.ArcGIS.Controls.AxLicenseControl();
            ((System.ComponentModel.ISupportInitialize)(this.axLicenseControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // axLicenseControl1
            // 
            this.axLicenseControl1.Enabled = true;
            this.axLicenseControl1.Location = new System.Drawing.Point(12, 12);
            this.axLicenseControl1.Name = "axLicenseControl1";
            this.axLicenseControl1.Size = new System.Drawing.Size(32, 32);
            this.axLicenseControl1.TabIndex = 0;
            // 
            // FrmLicense
            // 
            this.ClientSize = new System.Drawing.Size(120, 60);
            this.Controls.Add(this.axLicenseControl1);
            this.Name = "FrmLicense";
            this.ShowInTaskbar = false;
            this.Text = "FrmLicense";
            ((System.ComponentModel.ISupportInitialize)(this.axLicenseControl1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
