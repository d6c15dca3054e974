/*
 * Builds and shows a small fixed-size modal confirmation dialog with a message and two buttons,
 * centred on the given control, and returns true only when it was closed through the OK button.
 */
using DevExpress.XtraEditors;
using System.Drawing;
using System.Windows.Forms;

namespace DRAMELIO.Frame.Precision
{
    public class CustomMessageBox
    {
        public static bool Show(string message, string caption, out bool doNotShowAgain, Control control)
        {
            XtraForm form = new XtraForm
            {
                Text = caption,
                Size = new Size(300, 120),
                Icon = SystemIcons.Question
            };

            LabelControl messageLabel = new LabelControl
            {
                Text = message,
                Location = new Point(20, 20),
                AutoSize = true
            };

            SimpleButton okButton = new SimpleButton
            {
                Text = "确定",
                DialogResult = DialogResult.OK,
                Location = new Point(60, 50)
            };

            SimpleButton cancelButton = new SimpleButton
            {
                Text = "取消",
                DialogResult = DialogResult.Cancel,
                Location = new Point(170, 50)
            };

            form.Controls.Add(messageLabel);
            form.Controls.Add(okButton);
            form.Controls.Add(cancelButton);
            // Turning AutoSize off keeps the form at 300 by 120, so the fixed button positions
            // stay inside it.
            form.AutoSize = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            // Blocks until a button with a DialogResult closes the form; closing from the title
            // bar gives Cancel.
            var result = form.ShowDialog(control);

            // The out parameter gets true on every call, whichever button was pressed.
            doNotShowAgain = true;
            return result == DialogResult.OK;
        }
    }
}
