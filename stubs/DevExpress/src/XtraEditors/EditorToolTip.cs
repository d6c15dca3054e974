// Stand-in for DevExpress WinForms (paid, not served): the tool tips of the editors and buttons (ToolTip, ToolTipTitle,
// SuperTip), shown by one Windows Forms ToolTip; the text is kept per control.
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    internal static class EditorToolTip
    {
        private static readonly ToolTip Tip = new ToolTip { ShowAlways = true };
        private static readonly Dictionary<Control, string> Texts = new Dictionary<Control, string>();
        private static readonly Dictionary<Control, string> Titles = new Dictionary<Control, string>();

        public static string Get(Control c) => Texts.TryGetValue(c, out var t) ? t : "";
        public static string GetTitle(Control c) => Titles.TryGetValue(c, out var t) ? t : "";

        public static void Set(Control c, string text)
        {
            if (string.IsNullOrEmpty(text)) Texts.Remove(c); else Texts[c] = text;
            Show(c);
        }

        public static void SetTitle(Control c, string title)
        {
            if (string.IsNullOrEmpty(title)) Titles.Remove(c); else Titles[c] = title;
            Show(c);
        }

        private static void Show(Control c)
        {
            string text = Get(c), title = GetTitle(c);
            Tip.SetToolTip(c, title.Length > 0 && text.Length > 0 ? title + "\n" + text : text);
            c.Disposed -= Forget;
            c.Disposed += Forget;
        }

        private static void Forget(object sender, System.EventArgs e) { var c = (Control)sender; Texts.Remove(c); Titles.Remove(c); }
    }
}
