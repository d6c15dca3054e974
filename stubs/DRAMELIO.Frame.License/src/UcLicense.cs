// Stand-in for the product's licence client (licence server or dongle, not available here): the licence window. It
// shows the machine's serial number (none without a dongle) and reports why activation is refused.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DRAMELIO.Frame.License
{
    /// <summary>
    /// 授权界面
    /// </summary>
    public class UcLicense : UserControl
    {
        private readonly TextBox _txtSn = new TextBox { ReadOnly = true, Dock = DockStyle.Top };
        private readonly TextBox _txtLicFile = new TextBox { Dock = DockStyle.Top };
        private readonly Button _btnActivate = new Button { Text = "激活", Dock = DockStyle.Top, Height = 28 };
        private readonly Label _lblResult = new Label { Dock = DockStyle.Fill, ForeColor = Color.Red };

        public UcLicense()
        {
            Padding = new Padding(12);
            Size = new Size(420, 220);
            Controls.Add(_lblResult);
            Controls.Add(_btnActivate);
            Controls.Add(_txtLicFile);
            Controls.Add(new Label { Text = "许可文件：", Dock = DockStyle.Top, Height = 20 });
            Controls.Add(_txtSn);
            Controls.Add(new Label { Text = "机器码：", Dock = DockStyle.Top, Height = 20 });
            string sn = new QcProtect(true).GetSn();
            _txtSn.Text = string.IsNullOrEmpty(sn) ? "（未检测到加密锁）" : sn;
            _btnActivate.Click += (s, e) => Activate(_txtLicFile.Text.Trim());
        }

        /// <summary>
        /// 激活结果说明
        /// </summary>
        public string ResultText => _lblResult.Text;

        /// <summary>
        /// 用许可文件（为空时用授权服务器或加密锁）激活
        /// </summary>
        public LicenseRetCode Activate(string licFile)
        {
            PublicLicense.InitialLicense(null, string.IsNullOrEmpty(licFile) ? null : licFile);
            LicenseRetCode code = PublicLicense.License.RegsiterPC(true);
            _lblResult.Text = "激活失败：" + code;
            return code;
        }

        /// <summary>
        /// 打开授权窗口
        /// </summary>
        public static void OpenForm()
        {
            using (var form = new Form { Text = "软件授权", StartPosition = FormStartPosition.CenterScreen, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false })
            {
                var uc = new UcLicense { Dock = DockStyle.Fill };
                form.ClientSize = uc.Size;
                form.Controls.Add(uc);
                form.ShowDialog();
            }
        }
    }
}
