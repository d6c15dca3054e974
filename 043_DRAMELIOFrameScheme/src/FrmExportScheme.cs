/*
 * Lets the user export either whole schemes or a subset of the current scheme's rules to a
 * rule-library file. When the caller passes selected rules, the scheme list is disabled and the
 * export goes to ExportPartedRules under the current scheme's name. Otherwise the checked scheme
 * names and the two option boxes go to Export. The current scheme starts checked, and DialogResult
 * becomes OK only after a successful export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Exporter;
using DRAMELIO.Frame.UI;

namespace DRAMELIO.Frame.Scheme
{
    /// <summary>
    /// 导出方案：把选中的方案（或当前方案中选中的规则）及其引用的全局参数、模板写入规则库文件
    /// </summary>
    public class FrmExportScheme : XtraForm
    {
        private readonly CheckScheme _currentScheme;
        private readonly List<CheckRule> _selectedRules;
        private readonly CheckedListBox lstSchemes = new CheckedListBox { Left = 90, Top = 15, Width = 300, Height = 120, CheckOnClick = true };
        private readonly ButtonEdit txtPath = new ButtonEdit { Left = 90, Top = 145, Width = 300 };
        private readonly CheckEdit chkParam = new CheckEdit { Text = "导出全局参数", Left = 90, Top = 178, Width = 120, Checked = true };
        private readonly CheckEdit chkTemplate = new CheckEdit { Text = "导出模板文件", Left = 220, Top = 178, Width = 120, Checked = true };
        private readonly SimpleButton btnOk = new SimpleButton { Text = "导出", Left = 230, Top = 215, Width = 75 };
        private readonly SimpleButton btnCancel = new SimpleButton { Text = "取消", Left = 315, Top = 215, Width = 75 };

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="checkSchemes">可导出的方案</param>
        /// <param name="currentScheme">当前方案</param>
        /// <param name="selectedRules">当前方案中选中的规则，不为空时只导出这些规则</param>
        public FrmExportScheme(List<CheckScheme> checkSchemes, CheckScheme currentScheme, List<CheckRule> selectedRules)
        {
            _currentScheme = currentScheme;
            // Normalised to an empty list so later code can test Count without a null check; an
            // empty list means whole-scheme mode.
            _selectedRules = selectedRules ?? new List<CheckRule>();
            Text = "导出方案";
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(410, 255);
            Controls.AddRange(new Control[]
            {
                new LabelControl { Text = "检查方案：", Left = 15, Top = 18 }, lstSchemes,
                new LabelControl { Text = "导出文件：", Left = 15, Top = 148 }, txtPath, chkParam, chkTemplate, btnOk, btnCancel
            });
            // Items are the scheme names themselves, checked when the id matches the current
            // scheme's, so CheckedItems can later be cast to string.
            foreach (var scheme in checkSchemes ?? new List<CheckScheme>())
                lstSchemes.Items.Add(scheme.Name, scheme.Id == currentScheme?.Id);
            // 只导出选中规则时方案固定为当前方案
            lstSchemes.Enabled = _selectedRules.Count < 1;
            txtPath.ButtonClick += (s, e) =>
            {
                // The save dialog proposes the current scheme's name as the file name.
                using (var dialog = new SaveFileDialog { Filter = "规则库文件(*.db)|*.db", FileName = currentScheme?.Name })
                    if (dialog.ShowDialog() == DialogResult.OK) txtPath.EditValue = dialog.FileName;
            };
            btnOk.Click += BtnOk_Click;
            // Setting DialogResult closes the form when it is shown with ShowDialog.
            btnCancel.Click += (s, e) => DialogResult = DialogResult.Cancel;
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            var path = txtPath.EditValue?.ToString();
            if (string.IsNullOrWhiteSpace(path))
            {
                XtraMessageBoxEx.ShowError("请选择导出文件！", true);
                return;
            }
            var names = lstSchemes.CheckedItems.Cast<string>().ToList();
            // A checked name is required only in whole-scheme mode; with selected rules the
            // checked list is ignored.
            if (_selectedRules.Count < 1 && names.Count < 1)
            {
                XtraMessageBoxEx.ShowError("请选择需要导出的方案！", true);
                return;
            }
            try
            {
                // The two option boxes apply only to whole-scheme export; the rule-subset export
                // does not receive them.
                if (_selectedRules.Count > 0)
                    ExportCheckRuleHelper.ExportPartedRules(path, _currentScheme?.Name, _selectedRules);
                else
                    ExportCheckRuleHelper.Export(path, names, chkParam.Checked, chkTemplate.Checked);
                XtraMessageBoxEx.Show("方案导出完成！");
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // On failure DialogResult is left unset, so the form stays open for another try.
                XtraMessageBoxEx.ShowFatal("方案导出失败", ex);
            }
        }
    }
}
