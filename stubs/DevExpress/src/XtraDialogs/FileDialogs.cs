// Stand-in for DevExpress WinForms (paid, not served): the skinned file dialogs, handing on to the Windows Forms
// file dialogs (their window is the platform's), and XtraDialog, a modal XtraDialogForm holding any control above
// its buttons (a test can find the open form in Application.OpenForms and press one).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraDialogs
{
    /// <summary>Common part of the file dialogs: the settings and the chosen file, kept by a Windows Forms dialog.</summary>
    public abstract class XtraFileDialogBase : Component
    {
        protected XtraFileDialogBase(FileDialog dialog) { Dialog = dialog; }
        protected FileDialog Dialog { get; }
        public string Filter { get => Dialog.Filter; set => Dialog.Filter = value; }
        public int FilterIndex { get => Dialog.FilterIndex; set => Dialog.FilterIndex = value; }
        public string FileName { get => Dialog.FileName; set => Dialog.FileName = value; }
        public string[] FileNames => Dialog.FileNames;
        public string InitialDirectory { get => Dialog.InitialDirectory; set => Dialog.InitialDirectory = value; }
        public string Title { get => Dialog.Title; set => Dialog.Title = value; }
        public string DefaultExt { get => Dialog.DefaultExt; set => Dialog.DefaultExt = value; }
        public DialogResult ShowDialog() => Dialog.ShowDialog();
        public DialogResult ShowDialog(IWin32Window owner) => Dialog.ShowDialog(owner);
        protected override void Dispose(bool disposing) { if (disposing) Dialog.Dispose(); base.Dispose(disposing); }
    }
}

namespace DevExpress.XtraEditors
{
    public class XtraSaveFileDialog : XtraDialogs.XtraFileDialogBase
    {
        public XtraSaveFileDialog() : base(new SaveFileDialog()) { }
        public bool OverwritePrompt { get => ((SaveFileDialog)Dialog).OverwritePrompt; set => ((SaveFileDialog)Dialog).OverwritePrompt = value; }
    }

    /// <summary>The dialog window of XtraDialog: the given control above one button per possible answer.</summary>
    public class XtraDialogForm : XtraForm
    {
        public XtraDialogForm(Control content, string caption, DialogResult[] buttons)
        {
            Content = content;
            Text = caption ?? "";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            ClientSize = new Size(Math.Max(240, content.Width), content.Height + bar.Height);
            content.Dock = DockStyle.Fill;
            Controls.Add(content);
            Controls.Add(bar);
            for (int i = buttons.Length - 1; i >= 0; i--)
            {
                var r = buttons[i];
                var b = new Button { Text = r == DialogResult.OK ? "确定" : r == DialogResult.Cancel ? "取消" : r == DialogResult.Yes ? "是" : r == DialogResult.No ? "否" : r.ToString(), DialogResult = r, Name = "button" + r };
                bar.Controls.Add(b);
                if (i == 0) AcceptButton = b;
                if (r == DialogResult.Cancel) CancelButton = b;
            }
        }

        public Control Content { get; }

        /// <summary>The content stays with its owner after the dialog closes.</summary>
        protected override void OnFormClosed(FormClosedEventArgs e) { Controls.Remove(Content); base.OnFormClosed(e); }
    }

    public static class XtraDialog
    {
        /// <summary>Shows the control in a modal dialog and returns the button pressed.</summary>
        public static DialogResult Show(Control content, string caption, MessageBoxButtons buttons)
        {
            DialogResult[] results;
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: results = new[] { DialogResult.OK, DialogResult.Cancel }; break;
                case MessageBoxButtons.YesNo: results = new[] { DialogResult.Yes, DialogResult.No }; break;
                case MessageBoxButtons.YesNoCancel: results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
                case MessageBoxButtons.RetryCancel: results = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
                default: results = new[] { DialogResult.OK }; break;
            }
            using (var form = new XtraDialogForm(content, caption, results)) return form.ShowDialog();
        }
    }
}
