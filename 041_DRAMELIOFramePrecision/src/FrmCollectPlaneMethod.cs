/*
 * Dialog for choosing how plane points are collected: automatically or by hand. The constructor
 * loads AccuracySettingManager.PlaneCollectMethod into two radio buttons. Only the OK handler
 * writes the choice back, so Cancel or Esc leaves the setting unchanged.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Precision.Enum;
using DRAMELIO.Frame.Precision.Util;

namespace DRAMELIO.Frame.Precision
{
    /// <summary>
    /// 平面采集方式选择：自动采集（就近吸附图上点）或手动采集
    /// </summary>
    public class FrmCollectPlaneMethod : XtraForm
    {
        private readonly RadioButton rdAuto = new RadioButton { Name = "rdAuto", Text = "自动采集", AutoSize = true, Left = 30, Top = 20 };
        private readonly RadioButton rdManual = new RadioButton { Name = "rdManual", Text = "手动采集", AutoSize = true, Left = 150, Top = 20 };
        private readonly SimpleButton btnOk = new SimpleButton { Name = "btnOk", Text = "确定", Left = 60, Top = 60, Width = 80 };
        private readonly SimpleButton btnCancel = new SimpleButton { Name = "btnCancel", Text = "取消", Left = 160, Top = 60, Width = 80, DialogResult = DialogResult.Cancel };

        public FrmCollectPlaneMethod()
        {
            Controls.AddRange(new Control[] { rdAuto, rdManual, btnOk, btnCancel });
            ClientSize = new System.Drawing.Size(300, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Text = "平面采集方式";
            // Any method other than Auto shows as manual, because the manual button is simply set
            // to the opposite of the auto one.
            rdAuto.Checked = AccuracySettingManager.PlaneCollectMethod == EnumCollectMethod.Auto;
            rdManual.Checked = !rdAuto.Checked;
            btnOk.Click += BtnOk_Click;
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // Only Auto or Manual is ever written. Setting DialogResult closes the modal dialog
            // and returns OK to the caller.
            AccuracySettingManager.PlaneCollectMethod = rdAuto.Checked ? EnumCollectMethod.Auto : EnumCollectMethod.Manual;
            DialogResult = DialogResult.OK;
        }
    }
}
