/*
 * Reads the schemes stored in a rule-library file and imports the checked ones, either as new
 * schemes or by adding their rules to the current scheme. Changing the path reloads the list and
 * keeps _fileSchemes in the same order as the checklist. The import handler reads the file's rules
 * and dictionary entries and gives every imported record a fresh id. It inserts schemes, rules and
 * dictionary entries in that order, and skips dictionary entries whose names already exist
 * locally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Exporter;
using DRAMELIO.Frame.UI;

namespace DRAMELIO.Frame.Scheme
{
    /// <summary>
    /// 导入方案：从规则库文件读取方案、规则及全局参数，导入为新方案或导入到当前方案
    /// </summary>
    public class FrmImportScheme : XtraForm
    {
        private readonly List<CheckScheme> _checkSchemes;
        private readonly CheckScheme _currentScheme;
        /// <summary>
        /// Same order and count as the checklist items; BtnOk_Click pairs them by index.
        /// </summary>
        private List<ExportCheckScheme> _fileSchemes = new List<ExportCheckScheme>();
        private readonly ButtonEdit txtPath = new ButtonEdit { Left = 90, Top = 15, Width = 300 };
        private readonly CheckedListBox lstSchemes = new CheckedListBox { Left = 90, Top = 50, Width = 300, Height = 110, CheckOnClick = true };
        private readonly CheckEdit chkCurrent = new CheckEdit { Text = "导入到当前方案", Left = 90, Top = 170, Width = 200 };
        private readonly SimpleButton btnOk = new SimpleButton { Text = "导入", Left = 230, Top = 205, Width = 75 };
        private readonly SimpleButton btnCancel = new SimpleButton { Text = "取消", Left = 315, Top = 205, Width = 75 };

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="checkSchemes">已有方案</param>
        /// <param name="currentScheme">当前方案</param>
        public FrmImportScheme(List<CheckScheme> checkSchemes, CheckScheme currentScheme)
        {
            _checkSchemes = checkSchemes ?? new List<CheckScheme>();
            _currentScheme = currentScheme;
            Text = "导入方案";
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(410, 245);
            Controls.AddRange(new Control[]
            {
                new LabelControl { Text = "规则库：", Left = 15, Top = 18 }, txtPath,
                new LabelControl { Text = "检查方案：", Left = 15, Top = 53 }, lstSchemes, chkCurrent, btnOk, btnCancel
            });
            // Importing into the current scheme is offered only when there is a current scheme.
            chkCurrent.Enabled = currentScheme != null;
            txtPath.ButtonClick += (s, e) =>
            {
                using (var dialog = new OpenFileDialog { Filter = "规则库文件(*.db)|*.db" })
                    if (dialog.ShowDialog() == DialogResult.OK) txtPath.EditValue = dialog.FileName;
            };
            // Any change to the path, typed or chosen in the dialog, reloads the scheme list.
            txtPath.EditValueChanged += TxtPath_EditValueChanged;
            btnOk.Click += BtnOk_Click;
            btnCancel.Click += (s, e) => DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Every reader of the chosen file uses this connection string built from its path.
        /// </summary>
        private static string Connection(string path) => "Data Source=" + path + ";Version=3";

        /// <summary>
        /// 读取规则库中的方案
        /// </summary>
        private void TxtPath_EditValueChanged(object sender, EventArgs e)
        {
            lstSchemes.Items.Clear();
            // Cleared before the file check, so a blank or missing path leaves both the list and
            // the backing schemes empty.
            _fileSchemes = new List<ExportCheckScheme>();
            var path = txtPath.EditValue?.ToString();
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path)) return;
            try
            {
                _fileSchemes = new ExportCheckSchemeManager(Connection(path)).GetList();
                foreach (var scheme in _fileSchemes) lstSchemes.Items.Add(scheme.Name, true);
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowError("读取规则库失败", ex);
            }
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            var path = txtPath.EditValue?.ToString();
            // Index i of _fileSchemes matches item i of the checklist because both were filled in
            // one loop.
            var schemes = _fileSchemes.Where((s, i) => lstSchemes.GetItemChecked(i)).ToList();
            // Also covers the case where no file is loaded, since both lists are then empty.
            if (schemes.Count < 1)
            {
                XtraMessageBoxEx.ShowError("请选择规则库中需要导入的方案！", true);
                return;
            }
            try
            {
                var fileRules = new ExportCheckRuleManager(Connection(path)).GetList();
                // A new scheme's Project is the display name of the running project type, while
                // its Product is copied from the file.
                var product = AppInfo.ProjectType.GetDisplayName();
                // Seeded with the existing names and extended as schemes are added, so two
                // same-named schemes in one import also get distinct names.
                var names = new HashSet<string>(_checkSchemes.Select(s => s.Name));
                var newSchemes = new List<CheckScheme>();
                var newRules = new List<CheckRule>();
                foreach (var scheme in schemes)
                {
                    // When importing into the current scheme, this id is kept and no new scheme is
                    // created.
                    var schemeId = _currentScheme?.Id;
                    if (!chkCurrent.Checked)
                    {
                        // 导入为新方案，名称重复时加序号
                        var name = scheme.Name;
                        // E.g. with A and A_1 taken, A is tried, then A_1, and A_2 is chosen; the
                        // suffix is always appended to the original name.
                        for (var i = 1; names.Contains(name); i++) name = scheme.Name + "_" + i;
                        names.Add(name);
                        schemeId = Guid.NewGuid().ToString("N");
                        newSchemes.Add(new CheckScheme
                        {
                            Id = schemeId, Project = product, Product = scheme.Product, Name = name, Describe = scheme.Describe,
                            Format = scheme.Format, EvaluateId = scheme.EvaluateId, Extend = scheme.Extend, Remark = scheme.Remark
                        });
                    }
                    // 规则换新Id，父节点按新旧Id对应
                    var rules = fileRules.FindAll(r => r.SchemeId == scheme.Id);
                    // Maps each old id to a new 32-digit GUID for this scheme's rules; a repeated
                    // old id makes ToDictionary throw, which ends in the fatal message.
                    var ids = rules.ToDictionary(r => r.Id, r => Guid.NewGuid().ToString("N"));
                    // A parent found among the same scheme's rules maps to its new id; a null,
                    // empty or unknown parent becomes "-1".
                    newRules.AddRange(rules.Select(r => new CheckRule
                    {
                        Id = ids[r.Id], Pid = ids.TryGetValue(r.Pid ?? "", out var pid) ? pid : "-1", SchemeId = schemeId,
                        Name = r.Name, IsRule = r.IsRule, Disable = r.Disable, OperatorId = r.OperatorId, Parameter = r.Parameter,
                        Extend = r.Extend, Remark = r.Remark, SortField = r.SortField
                    }));
                }
                // 全局参数与模板：本地没有同名项时导入
                var dictionaryManager = new DictionaryManager();
                var localNames = new HashSet<string>(dictionaryManager.GetList().Select(d => d.Name));
                // Names are checked only against local entries, not against each other, and each
                // kept entry gets a new id.
                var dictionaries = new ExportCheckDictionaryManager(Connection(path)).GetList().Where(d => !localNames.Contains(d.Name))
                    .Select(d => new CheckDictionary
                    {
                        Id = Guid.NewGuid().ToString("N"), Category = d.Category, Name = d.Name, Content = d.Content,
                        Format = d.Format, FileState = d.FileState, Extend = d.Extend, Remark = d.Remark
                    }).ToList();
                // && binds tighter than ||, so each insert runs only when its list is non-empty
                // and only if every earlier insert succeeded; the first false stops the chain and
                // shows the failure.
                if (newSchemes.Count > 0 && !new ServerSchemeManager().Insert(newSchemes)
                    || newRules.Count > 0 && !new ServerRuleManager().Insert(newRules)
                    || dictionaries.Count > 0 && !dictionaryManager.Insert(dictionaries))
                {
                    XtraMessageBoxEx.ShowError("方案导入失败！");
                    return;
                }
                XtraMessageBoxEx.Show("方案导入完成！");
                // OK is set only after all inserts succeed, which also closes the form when it is
                // shown with ShowDialog.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("方案导入失败", ex);
            }
        }
    }
}
