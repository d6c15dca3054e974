// Stand-in for DevExpress WinForms (paid, not served): the small wait dialog (a caption over a title) that the code
// shows while it works and updates through SetCaption.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class WaitDialogForm : Form
    {
        private readonly Label _caption = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public WaitDialogForm(string caption, string title) : this(caption, title, new Size(260, 50)) { }

        public WaitDialogForm(string caption, string title, Size size)
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            Text = title;
            ClientSize = size;
            _caption.Text = caption;
            Controls.Add(_caption);
        }

        public string Caption => _caption.Text;

        public void SetCaption(string caption) { _caption.Text = caption; _caption.Refresh(); }
    }
}
