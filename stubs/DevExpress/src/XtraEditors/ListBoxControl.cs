// Stand-in for DevExpress WinForms (paid, not served): list box control (a Windows Forms ListBox holding the items
// and the selection) and the event data of an owner-drawn list item.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        private BorderStyles _borderStyle;
        public ListBoxControl() { IntegralHeight = false; }

        public new BorderStyles BorderStyle
        {
            get => _borderStyle;
            set { _borderStyle = value; base.BorderStyle = Border.ToWinForms(value, System.Windows.Forms.BorderStyle.Fixed3D); }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>Data for painting one item of a list (a list box or a combo box's drop-down).</summary>
    public class ListBoxDrawItemEventArgs : EventArgs
    {
        public ListBoxDrawItemEventArgs(Graphics graphics, AppearanceObject appearance, Rectangle bounds, object item, int index, DrawItemState state)
        { Graphics = graphics; Appearance = appearance; Bounds = bounds; Item = item; Index = index; State = state; }
        public Graphics Graphics { get; }
        public AppearanceObject Appearance { get; }
        public Rectangle Bounds { get; }
        public object Item { get; }
        public int Index { get; }
        public DrawItemState State { get; }
        public bool AllowDrawSkinBackground { get; set; } = true;
        public bool Handled { get; set; }
    }

    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);
}
