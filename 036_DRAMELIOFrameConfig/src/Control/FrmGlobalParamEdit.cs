/*
 * Dialog that edits one global parameter's name, content and description. The constructor lays out
 * the controls in code, fills them from the parameter and adds a browse button to the content box
 * unless the category is the plain-value one. Browsing opens a folder picker for folder parameters
 * and the data selector otherwise. Confirming checks the name, writes the three fields into the
 * parameter, raises ModifyParamEvent and closes with OK; cancelling closes without writing
 * anything back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Import;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Tools;
using DRAMELIO.Frame.UI;

namespace DRAMELIO.Frame.Config.Control
{
    /// <summary>
    /// 全局参数编辑窗体（名称、内容、说明）
    /// </summary>
    public class FrmGlobalParamEdit : XtraForm
    {
        /// <summary>
        /// Handlers receive _paramInfo after the OK handler has written the edited fields into it.
        /// </summary>
        public delegate void ModifyParam(CheckDictionary paramInfo);

        /// <summary>
        /// 参数修改确认事件，参数为已修改的参数对象
        /// </summary>
        public event ModifyParam ModifyParamEvent;

        private readonly CheckDictionary _paramInfo;
        private readonly TextEdit txtName = new TextEdit { Name = "txtName", Location = new Point(80, 14), Width = 380 };
        private readonly ButtonEdit txtContent = new ButtonEdit { Name = "txtContent", Location = new Point(80, 46), Width = 380 };
        private readonly MemoEdit txtExtend = new MemoEdit { Name = "txtExtend", Location = new Point(80, 78), Size = new Size(380, 60) };
        private readonly SimpleButton btnOK = new SimpleButton { Name = "btnOK", Text = "确定", Location = new Point(300, 152), Width = 75 };
        private readonly SimpleButton btnCancel = new SimpleButton { Name = "btnCancel", Text = "取消", Location = new Point(385, 152), Width = 75, DialogResult = DialogResult.Cancel };

        public FrmGlobalParamEdit(CheckDictionary paramInfo)
        {
            _paramInfo = paramInfo;
            Text = "编辑" + paramInfo.Category;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(476, 190);
            Controls.Add(new LabelControl { Text = "名称：", Location = new Point(16, 17) });
            Controls.Add(new LabelControl { Text = "内容：", Location = new Point(16, 49) });
            Controls.Add(new LabelControl { Text = "说明：", Location = new Point(16, 81) });
            Controls.AddRange(new System.Windows.Forms.Control[] { txtName, txtContent, txtExtend, btnOK, btnCancel });
            // CancelButton lets Esc press btnCancel, whose DialogResult of Cancel closes the modal
            // form.
            CancelButton = btnCancel;

            // 文件、文件夹参数可浏览选择路径，参数值直接输入
            if (paramInfo.Category != EnumGlobalParamCategory.参数值.DisplayName())
            {
                // The test compares the Category text with the enum's display name, so any
                // category text that differs from it gets the button.
                txtContent.Properties.Buttons.Add(new EditorButton(ButtonPredefines.Ellipsis));
            }
            txtName.Text = paramInfo.Name;
            txtContent.Text = paramInfo.Content;
            txtExtend.Text = paramInfo.Extend;
            txtContent.ButtonClick += TxtContent_ButtonClick;
            btnOK.Click += BtnOK_Click;
        }

        #region 选择路径
        /// <summary>
        /// Reached only for categories given the button: 文件夹参数 gets the folder picker, started at
        /// the current text, and any other category gets FrmSelectData.
        /// </summary>
        private void TxtContent_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (_paramInfo.Category == EnumGlobalParamCategory.文件夹参数.DisplayName())
            {
                var folderDialog = new OpenFolderDialog { Title = "请选择参数文件夹", SelectedPath = txtContent.Text };
                if (folderDialog.ShowDialog(this) == DialogResult.OK) txtContent.Text = folderDialog.SelectedPath;
            }
            else
            {
                var frmSelect = new FrmSelectData { AllowMultiSelect = false };
                // The first selected path is used only when the dialog returns OK with a non-empty
                // list; otherwise the text stays as it was.
                if (frmSelect.ShowDialog() == DialogResult.OK && frmSelect.FileNames != null && frmSelect.FileNames.Count > 0)
                    txtContent.Text = frmSelect.FileNames[0];
            }
        }
        #endregion

        #region 确定
        private void BtnOK_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only name shows a warning and keeps the form open with nothing
            // written.
            if (string.IsNullOrWhiteSpace(txtName.Text))
            {
                XtraMessageBoxEx.ShowWarning("参数名称不能为空！");
                return;
            }
            // Only the name is trimmed; content and description are stored exactly as typed.
            _paramInfo.Name = txtName.Text.Trim();
            _paramInfo.Content = txtContent.Text;
            _paramInfo.Extend = txtExtend.Text;
            // The event fires before the form closes, and only when a handler is attached.
            ModifyParamEvent?.Invoke(_paramInfo);
            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion
    }
}
