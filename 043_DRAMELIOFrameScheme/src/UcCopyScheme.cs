/*
 * Shows a dialog that lists the schemes of the current project type and copies one of them under a
 * new name. Choosing a source suggests its name plus "_复制". On OK it checks the selection and that
 * the name is unique within the source project. It then inserts a new scheme record with a fresh
 * Id and copies every rule of the source with new Ids, remapping parent links to the new Ids. On
 * success it raises SchemeChangedEvent with the new scheme and closes the host form with OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Scheme.Args;
using DRAMELIO.Frame.UI;

namespace DRAMELIO.Frame.Scheme
{
    /// <summary>
    /// 复制方案：选择本工程的一个方案，以新名称复制方案及其全部类别与规则
    /// </summary>
    public class UcCopyScheme : XtraUserControl
    {
        private readonly LookUpEdit cbxSource = new LookUpEdit { Left = 90, Top = 15, Width = 270 };
        private readonly TextEdit txtName = new TextEdit { Left = 90, Top = 50, Width = 270 };
        private readonly SimpleButton btnOk = new SimpleButton { Text = "确定", Left = 200, Top = 90, Width = 75 };
        private readonly SimpleButton btnCancel = new SimpleButton { Text = "取消", Left = 285, Top = 90, Width = 75 };

        /// <summary>
        /// 方案选择改变事件
        /// </summary>
        public event UcScheme.SchemeChangedRequest SchemeChangedEvent;

        public UcCopyScheme()
        {
            Size = new System.Drawing.Size(390, 160);
            Controls.AddRange(new Control[]
            {
                new LabelControl { Text = "复制方案：", Left = 15, Top = 18 }, cbxSource,
                new LabelControl { Text = "新方案名：", Left = 15, Top = 53 }, txtName, btnOk, btnCancel
            });
            var product = AppInfo.ProjectType.GetDisplayName();
            cbxSource.Properties.DisplayMember = "Name";
            cbxSource.Properties.ValueMember = "Id";
            // The source list is loaded once, when the control is built.
            cbxSource.Properties.DataSource = new ServerSchemeManager().GetList(s => s.Project == product);
            cbxSource.EditValueChanged += (s, e) =>
                txtName.EditValue = (cbxSource.Properties.GetRowByKeyValue(cbxSource.EditValue) as CheckScheme)?.Name + "_复制";
            btnOk.Click += BtnOk_Click;
            // Cancel only sets the result when the control sits in a form.
            btnCancel.Click += (s, e) => { if (ParentForm != null) ParentForm.DialogResult = DialogResult.Cancel; };
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Looks up the selected row by key; no selection leaves source unset and shows an
                // error.
                if (!(cbxSource.Properties.GetRowByKeyValue(cbxSource.EditValue) is CheckScheme source))
                {
                    XtraMessageBoxEx.ShowError("请选择要复制的方案！", true);
                    return;
                }
                var name = (txtName.EditValue?.ToString() ?? "").Trim();
                if (string.IsNullOrWhiteSpace(name))
                {
                    XtraMessageBoxEx.ShowError("方案名称不能为空！", true);
                    return;
                }
                // Uniqueness is checked only within the source's project, by exact name.
                if (new ServerSchemeManager().GetList(s => s.Project == source.Project && s.Name == name).Count > 0)
                {
                    XtraMessageBoxEx.ShowError("方案名称[" + name + "]已存在！", true);
                    return;
                }
                var scheme = new CheckScheme
                {
                    Id = Guid.NewGuid().ToString("N"), Project = source.Project, Product = source.Product, Name = name,
                    Describe = source.Describe, Format = source.Format, EvaluateId = source.EvaluateId, Remark = source.Remark
                };
                // 规则换新Id，父节点按新旧Id对应
                var rules = new ServerRuleManager().GetList(s => s.SchemeId == source.Id);
                // Maps each old rule Id to a new 32-digit hex Id. Duplicate old Ids would make
                // ToDictionary throw, which the catch below reports.
                var ids = rules.ToDictionary(r => r.Id, r => Guid.NewGuid().ToString("N"));
                var copies = rules.Select(r => new CheckRule
                {
                    Id = ids[r.Id], Pid = ids.TryGetValue(r.Pid ?? "", out var pid) ? pid : r.Pid, SchemeId = scheme.Id,
                    Name = r.Name, IsRule = r.IsRule, Disable = r.Disable, OperatorId = r.OperatorId,
                    Parameter = r.Parameter, Extend = r.Extend, Remark = r.Remark, SortField = r.SortField
                }).ToList();
                // The scheme is inserted first. The rule insert runs only when there are rules, so
                // a source with no rules copies as the scheme alone.
                if (!new ServerSchemeManager().Insert(scheme) || copies.Count > 0 && !new ServerRuleManager().Insert(copies))
                {
                    XtraMessageBoxEx.ShowError("复制方案失败！");
                    return;
                }
                // Listeners receive the new scheme object itself.
                SchemeChangedEvent?.Invoke(this, new SchemeChangedEventArgs(scheme));
                if (ParentForm != null) ParentForm.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // Exceptions from the scheme and rule managers are shown as a fatal message.
                XtraMessageBoxEx.ShowFatal("复制方案失败", ex);
            }
        }
    }
}
