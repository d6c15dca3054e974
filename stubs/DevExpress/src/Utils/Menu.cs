// Stand-in for DevExpress WinForms (paid, not served): the menu namespaces that the code imports, and the mouse
// arguments that carry a Handled flag.
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    internal static class NamespaceHolder { }
}

namespace DevExpress.XtraGrid.Menu
{
    internal static class NamespaceHolder { }
}

namespace DevExpress.Utils
{
    public class DXMouseEventArgs : MouseEventArgs
    {
        public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta) : base(buttons, clicks, x, y, delta) { }
        public bool Handled { get; set; }
        public static DXMouseEventArgs GetMouseArgs(MouseEventArgs e) => e as DXMouseEventArgs ?? new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
    }
}
