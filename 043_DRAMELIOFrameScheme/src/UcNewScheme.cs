/*
 * Lets the user create a check scheme or rename and re-describe an existing one. The constructor
 * fills the two editors from the scheme it is given, or leaves them empty when it gets null. The
 * OK handler trims and validates the name and rejects a name already used by another scheme of the
 * current project. It then inserts or updates the scheme through ServerSchemeManager, raises
 * SchemeChangedEvent with the saved scheme, and closes the hosting form with OK. Cancel only sets
 * the hosting form's DialogResult.
 */
using System;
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
    /// 新建/编辑检查方案：方案名称与描述，确定后保存到方案库
    /// </summary>
    public class UcNewScheme : XtraUserControl
    {
        /// <summary>
        /// The scheme being edited, or null in create mode; BtnOk_Click uses this null test to
        /// choose between Insert and Update.
        /// </summary>
        private readonly CheckScheme _checkScheme;
        private readonly TextEdit txtName = new TextEdit { Left = 90, Top = 15, Width = 270 };
        private readonly MemoEdit txtDescribe = new MemoEdit { Left = 90, Top = 50, Width = 270, Height = 80 };
        private readonly SimpleButton btnOk = new SimpleButton { Text = "确定", Left = 200, Top = 145, Width = 75 };
        private readonly SimpleButton btnCancel = new SimpleButton { Text = "取消", Left = 285, Top = 145, Width = 75 };

        /// <summary>
        /// 方案选择改变事件
        /// </summary>
        public event UcScheme.SchemeChangedRequest SchemeChangedEvent;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="checkScheme">编辑的方案，为空时新建</param>
        public UcNewScheme(CheckScheme checkScheme)
        {
            _checkScheme = checkScheme;
            Size = new System.Drawing.Size(390, 220);
            Controls.AddRange(new Control[]
            {
                new LabelControl { Text = "方案名称：", Left = 15, Top = 18 }, txtName,
                new LabelControl { Text = "方案描述：", Left = 15, Top = 53 }, txtDescribe, btnOk, btnCancel
            });
            // The null-conditional leaves both editors empty when a new scheme is being created.
            txtName.EditValue = checkScheme?.Name;
            txtDescribe.EditValue = checkScheme?.Describe;
            btnOk.Click += BtnOk_Click;
            // Setting the parent form's DialogResult closes a modal dialog; when the control has
            // no parent form, nothing happens.
            btnCancel.Click += (s, e) => { if (ParentForm != null) ParentForm.DialogResult = DialogResult.Cancel; };
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // A null EditValue becomes an empty string, so a blank or whitespace-only name is
                // caught by the check below.
                var name = (txtName.EditValue?.ToString() ?? "").Trim();
                if (string.IsNullOrWhiteSpace(name))
                {
                    XtraMessageBoxEx.ShowError("方案名称不能为空！", true);
                    return;
                }
                // 同一工程下方案名称不能重复（编辑时排除自身）
                var product = AppInfo.ProjectType.GetDisplayName();
                // When editing, the scheme's own Id is excluded from the duplicate search, so
                // saving it under its unchanged name is not reported as a clash.
                var id = _checkScheme?.Id ?? "";
                // The name comparison uses ==, so it is exact and case-sensitive: "Road" and
                // "road" can coexist in one project.
                if (new ServerSchemeManager().GetList(s => s.Project == product && s.Name == name && s.Id != id).Count > 0)
                {
                    XtraMessageBoxEx.ShowError("方案名称[" + name + "]已存在！", true);
                    return;
                }
                // In edit mode the caller's scheme object is modified in place; a new scheme gets
                // a 32-character GUID Id in "N" format and the current project's display name.
                var scheme = _checkScheme ?? new CheckScheme { Id = Guid.NewGuid().ToString("N"), Project = product };
                scheme.Name = name;
                scheme.Describe = txtDescribe.EditValue?.ToString();
                var saved = _checkScheme == null ? new ServerSchemeManager().Insert(scheme) : new ServerSchemeManager().Update(scheme);
                if (!saved)
                {
                    XtraMessageBoxEx.ShowError("方案保存失败！");
                    return;
                }
                // The event is raised only after a successful save and before the dialog result is
                // set, so listeners see the scheme while the dialog is still open.
                SchemeChangedEvent?.Invoke(this, new SchemeChangedEventArgs(scheme));
                if (ParentForm != null) ParentForm.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // Any exception from validation, the lookup or the save is reported here, and the
                // dialog stays open.
                XtraMessageBoxEx.ShowFatal("方案保存失败", ex);
            }
        }
    }
}
