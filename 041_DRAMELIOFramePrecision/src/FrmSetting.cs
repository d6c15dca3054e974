/*
 * Settings dialog that shows three pages (precision parameters, point style, report info) as tabs
 * and saves all of them when OK is pressed. Callers subscribe to the two events. Point-style
 * changes are passed on per point type, and a precision change raises one callback so the
 * statistics can be recomputed. Nothing is saved unless OK is pressed, because the pages write
 * settings only inside their Save methods.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Precision.Pages;
using DRAMELIO.Frame.UI;

namespace DRAMELIO.Frame.Precision
{
    /// <summary>
    /// 精度评价设置：精度参数、点位样式、报告信息
    /// </summary>
    public class FrmSetting : XtraForm
    {
        private readonly UcPrecisionParam _precisionParam = new UcPrecisionParam { Dock = DockStyle.Fill };
        private readonly UcPointStyle _pointStyle = new UcPointStyle { Dock = DockStyle.Fill };
        private readonly UcReportInfo _reportInfo = new UcReportInfo { Dock = DockStyle.Fill };
        private readonly SimpleButton btnOk = new SimpleButton { Name = "btnOk", Text = "确定", Dock = DockStyle.Right };

        /// <summary>
        /// 点样式修改后通知（颜色、大小、是否检查点）
        /// </summary>
        public event UcPointStyle.ModifyPointStyle ModifyPointStyleEvent;

        /// <summary>
        /// 精度参数修改后通知（重新统计）
        /// </summary>
        public event Action ModifyPrecisionParamCallbackEvent;

        public FrmSetting()
        {
            var tabs = new TabControl { Dock = DockStyle.Fill };
            // Each tuple pairs a tab caption with its page control, and the page fills its tab
            // because it is docked Fill.
            foreach (var page in new[] { Tuple.Create("精度参数", (Control)_precisionParam), Tuple.Create("点位样式", (Control)_pointStyle), Tuple.Create("报告信息", (Control)_reportInfo) })
            {
                var tabPage = new TabPage(page.Item1);
                tabPage.Controls.Add(page.Item2);
                tabs.TabPages.Add(tabPage);
            }
            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 36, Padding = new Padding(6) };
            bottom.Controls.Add(btnOk);
            Controls.Add(tabs);
            Controls.Add(bottom);
            AcceptButton = btnOk;
            ClientSize = new System.Drawing.Size(420, 380);
            StartPosition = FormStartPosition.CenterParent;
            Text = "精度评价设置";
            btnOk.Click += BtnOk_Click;
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Pages are saved in this order. If a later Save throws, the earlier pages have
                // already written their values and any point-style events have already fired.
                var precisionChanged = _precisionParam.Save();
                _pointStyle.Save((color, size, isCheckPoint) => ModifyPointStyleEvent?.Invoke(color, size, isCheckPoint));
                _reportInfo.Save();
                // The recompute callback fires only when all three pages saved without error and a
                // precision value actually changed.
                if (precisionChanged) ModifyPrecisionParamCallbackEvent?.Invoke();
                DialogResult = DialogResult.OK;
            }
            catch (Exception exception)
            {
                // On failure DialogResult stays unset and the dialog stays open, so the user can
                // correct the input and press OK again.
                XtraMessageBoxEx.ShowError("保存设置失败", exception);
            }
        }
    }
}
