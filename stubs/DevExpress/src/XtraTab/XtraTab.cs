// Stand-in for DevExpress WinForms (paid, not served): the tab control. Pages are panels of which only the selected
// one shows; the header is a row of buttons, one per page (hidden when ShowTabHeader is False).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : Panel
    {
        public XtraTabPage() { Dock = DockStyle.Fill; Visible = false; }
        public override string Text { get => base.Text; set { base.Text = value; TabControl?.ShowHeader(); } }
        public XtraTabControl TabControl { get; internal set; }
    }

    /// <summary>
    /// Only Add is replaced here, so Remove, RemoveAt and Clear are List's own: they leave the page
    /// among the control's children and its header button in place, while DevExpress takes a
    /// removed page off the tab control.
    /// </summary>
    public class XtraTabPageCollection : List<XtraTabPage>
    {
        private readonly XtraTabControl _owner;
        internal XtraTabPageCollection(XtraTabControl owner) { _owner = owner; }
        public new void Add(XtraTabPage page) { base.Add(page); _owner.Attach(page); }
        public void AddRange(XtraTabPage[] pages) { foreach (var p in pages) Add(p); }
    }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage PrevPage { get; }
        public XtraTabPage Page { get; }
    }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class XtraTabControl : Panel, ISupportInitialize
    {
        private readonly FlowLayoutPanel _header = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 26, WrapContents = false };
        private XtraTabPage _selected;
        private DefaultBoolean _showHeader;

        public XtraTabControl() { TabPages = new XtraTabPageCollection(this); Controls.Add(_header); }

        public XtraTabPageCollection TabPages { get; }
        public event TabPageChangedEventHandler SelectedPageChanged;

        public DefaultBoolean ShowTabHeader { get => _showHeader; set { _showHeader = value; _header.Visible = value != DefaultBoolean.False; } }

        public XtraTabPage SelectedTabPage
        {
            get => _selected;
            set
            {
                if (value == null || value == _selected || !TabPages.Contains(value)) return;
                var prev = _selected;
                _selected = value;
                foreach (var p in TabPages) p.Visible = p == value;
                SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(prev, value));
            }
        }

        public int SelectedTabPageIndex
        {
            get => TabPages.IndexOf(_selected);
            set { if (value >= 0 && value < TabPages.Count) SelectedTabPage = TabPages[value]; }
        }

        internal void Attach(XtraTabPage page)
        {
            page.TabControl = this;
            if (page.Parent != this) Controls.Add(page);
            page.BringToFront();
            if (_selected == null) { _selected = page; page.Visible = true; }
            else page.Visible = page == _selected;
            ShowHeader();
        }

        internal void ShowHeader()
        {
            _header.Controls.Clear();
            foreach (var page in TabPages)
            {
                var b = new Button { Text = page.Text, AutoSize = true, FlatStyle = FlatStyle.Flat };
                b.Click += (s, e) => SelectedTabPage = page;
                _header.Controls.Add(b);
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
