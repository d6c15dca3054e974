// Stand-in for DevExpress WinForms (paid, not served): the message box, as a modal XtraMessageBoxForm whose buttons
// give the DialogResult (a test can find the open form in Application.OpenForms and press one).
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class XtraMessageBoxArgs
    {
        public XtraMessageBoxArgs() { }
        public XtraMessageBoxArgs(IWin32Window owner, string text, string caption, DialogResult[] buttons, Icon icon, int defaultButtonIndex)
        { Owner = owner; Text = text; Caption = caption; Buttons = buttons; Icon = icon; DefaultButtonIndex = defaultButtonIndex; }
        public IWin32Window Owner { get; set; }
        public string Text { get; set; }
        public string Caption { get; set; }
        public DialogResult[] Buttons { get; set; }
        public Icon Icon { get; set; }
        public int DefaultButtonIndex { get; set; }
        public DefaultBoolean AllowHtmlText { get; set; }
    }

    /// <summary>The message box window: the text and one button per possible answer.</summary>
    public class XtraMessageBoxForm : XtraForm
    {
        public XtraMessageBoxForm(XtraMessageBoxArgs args)
        {
            Args = args;
            Text = args.Caption ?? "";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = args.Owner != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // This stub ignores the static XtraMessageBox.AllowHtmlText. Unless the args say
            // False, tags are stripped and the text is shown plain, whereas DevExpress renders the
            // markup as formatted text when HTML is allowed.
            var message = args.AllowHtmlText == DefaultBoolean.False ? args.Text ?? "" : Regex.Replace(args.Text ?? "", "<[^>]+>", "");
            var label = new Label { Text = message, AutoSize = true, MaximumSize = new Size(560, 0), Margin = new Padding(16), Name = "labelMessage" };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill, Margin = new Padding(8) };
            var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 1, Dock = DockStyle.Fill };
            layout.Controls.Add(label, 0, 0);
            layout.Controls.Add(buttons, 0, 1);
            Controls.Add(layout);
            var results = args.Buttons ?? new[] { DialogResult.OK };
            for (int i = results.Length - 1; i >= 0; i--)
            {
                var b = new Button { Text = ButtonText(results[i]), DialogResult = results[i], Name = "button" + results[i] };
                buttons.Controls.Add(b);
                if (i == args.DefaultButtonIndex) AcceptButton = b;
                if (results[i] == DialogResult.Cancel || results.Length == 1) CancelButton = b;
            }
        }

        public XtraMessageBoxArgs Args { get; }

        /// <summary>
        /// In this stub the button captions are fixed strings, while DevExpress takes them from its
        /// localizer.
        /// </summary>
        private static string ButtonText(DialogResult r)
        {
            switch (r)
            {
                case DialogResult.OK: return "确定";
                case DialogResult.Cancel: return "取消";
                case DialogResult.Yes: return "是";
                case DialogResult.No: return "否";
                case DialogResult.Abort: return "中止";
                case DialogResult.Retry: return "重试";
                case DialogResult.Ignore: return "忽略";
                default: return r.ToString();
            }
        }
    }

    public static class XtraMessageBox
    {
        public static bool AllowHtmlText { get; set; }

        public static DialogResult Show(string text) => Show(null, text, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(string text, string caption) => Show(null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => Show(null, text, caption, buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Show(null, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => Show(null, text, caption, buttons, icon, defaultButton);
        public static DialogResult Show(IWin32Window owner, string text) => Show(owner, text, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(IWin32Window owner, string text, string caption) => Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) => Show(owner, text, caption, buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // The MessageBoxIcon argument is dropped here (the args get a null icon), and the form
            // never draws Args.Icon, so no icon appears, unlike DevExpress.
            return Show(new XtraMessageBoxArgs(owner, text, caption, Results(buttons), null, defaultButton == MessageBoxDefaultButton.Button2 ? 1 : defaultButton == MessageBoxDefaultButton.Button3 ? 2 : 0));
        }

        public static DialogResult Show(XtraMessageBoxArgs args)
        {
            using (var form = new XtraMessageBoxForm(args))
                return args.Owner != null ? form.ShowDialog(args.Owner) : form.ShowDialog();
        }

        private static DialogResult[] Results(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Retry, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                default: return new[] { DialogResult.OK };
            }
        }
    }
}

namespace DevExpress.XtraEditors
{
    public class XtraInputBoxArgs
    {
        public string Caption { get; set; }
        public string Prompt { get; set; }
        public object DefaultResponse { get; set; }
        public DialogResult[] Buttons { get; set; }
        public int DefaultButtonIndex { get; set; }
        public IWin32Window Owner { get; set; }
    }

    /// <summary>The input box window: the prompt, a text box (Editor) and the buttons.</summary>
    public class XtraInputBoxForm : XtraForm
    {
        public XtraInputBoxForm(XtraInputBoxArgs args)
        {
            Text = args.Caption ?? "";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(380, 120);
            Controls.Add(new Label { Text = args.Prompt ?? "", Location = new Point(12, 12), AutoSize = true });
            Editor = new TextEdit { Location = new Point(12, 36), Width = 356, Name = "textEdit" };
            Editor.EditValue = args.DefaultResponse;
            Controls.Add(Editor);
            var results = args.Buttons ?? new[] { DialogResult.OK, DialogResult.Cancel };
            int x = ClientSize.Width - 12;
            for (int i = results.Length - 1; i >= 0; i--)
            {
                var b = new Button { Text = results[i] == DialogResult.OK ? "确定" : results[i] == DialogResult.Cancel ? "取消" : results[i].ToString(), DialogResult = results[i], Name = "button" + results[i], Width = 75 };
                x -= b.Width + 6;
                b.Location = new Point(x, 80);
                Controls.Add(b);
                if (i == args.DefaultButtonIndex) AcceptButton = b;
                if (results[i] == DialogResult.Cancel) CancelButton = b;
            }
        }

        public TextEdit Editor { get; }
    }

    public static class XtraInputBox
    {
        /// <summary>Asks for a value; null when the box is not closed with OK.</summary>
        public static object Show(XtraInputBoxArgs args)
        {
            using (var form = new XtraInputBoxForm(args))
            {
                var r = args.Owner != null ? form.ShowDialog(args.Owner) : form.ShowDialog();
                return r == DialogResult.OK ? form.Editor.EditValue : null;
            }
        }

        public static string Show(string prompt, string title, string defaultResponse)
            => Show(new XtraInputBoxArgs { Prompt = prompt, Caption = title, DefaultResponse = defaultResponse }) as string;
    }
}
