// Stand-in for DevExpress WinForms (paid, not served): bar manager, bars and popup menus. A bar is shown as a Windows
// Forms ToolStrip in the dock control of its side; a popup menu as a ContextMenuStrip; the links say which items show.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }

    /// <summary>One appearance of an item on a bar or menu.</summary>
    public class BarItemLink
    {
        internal BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; }
        public bool BeginGroup { get; set; }
        public bool Visible { get; set; } = true;
        public int Width { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
        public string Caption => Item.Caption;
        public object Data { get; set; }
    }

    /// <summary>How the designer stores a link: the item and its link settings.</summary>
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; Visible = true; }
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, BarItemPaintStyle paintStyle) : this(item) { UserDefine = userDefine; PaintStyle = paintStyle; }
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string keyTip, bool beginGroup, bool visible, bool mostRecentlyUsed, int width)
            : this(item, beginGroup) { UserDefine = userDefine; Visible = visible; Width = width; }
        /// <summary>
        /// This stub drops keyTip, mostRecentlyUsed and editWidth, whereas DevExpress keeps them
        /// with the link it describes.
        /// </summary>
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string keyTip, bool beginGroup, bool visible, bool mostRecentlyUsed, int width, object editWidth, BarItemPaintStyle paintStyle)
            : this(userDefine, item, keyTip, beginGroup, visible, mostRecentlyUsed, width) { PaintStyle = paintStyle; }

        public BarItem Item { get; }
        public BarLinkUserDefines UserDefine { get; }
        public bool BeginGroup { get; }
        public bool Visible { get; }
        public int Width { get; }
        public BarItemPaintStyle PaintStyle { get; }
    }

    public class LinksInfo : DXCollection<LinkPersistInfo> { }

    public class BarItemLinkCollection : DXCollection<BarItemLink>
    {
        public BarItemLinkCollection()
        {
            PersistInfo.ItemAdded = info => Add(new BarItemLink(info.Item) { BeginGroup = info.BeginGroup, Visible = info.Visible, Width = info.Width, PaintStyle = info.PaintStyle });
        }

        internal LinksInfo PersistInfo { get; } = new LinksInfo();
        public BarItemLink Add(BarItem item) { var l = new BarItemLink(item); Add(l); return l; }
        public BarItemLink Add(BarItem item, bool beginGroup) { var l = new BarItemLink(item) { BeginGroup = beginGroup }; Add(l); return l; }
        public void AddRange(BarItem[] items) { foreach (var i in items) Add(i); }
        public void Remove(BarItem item) { foreach (var l in this.Where(l => l.Item == item).ToList()) Remove(l); }

        /// <summary>Adds a tool strip item per link (separators where groups begin).</summary>
        internal void Fill(ToolStripItemCollection target, bool inMenu)
        {
            foreach (var link in this)
            {
                if (link.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                target.Add(link.Item.CreateView(link, inMenu));
            }
        }
    }

    public class OptionsBar
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DrawBorder { get; set; } = true;
        public bool DrawDragBorder { get; set; } = true;
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
    }

    /// <summary>A tool bar: its links shown as a ToolStrip in the manager's dock control of the same side, which stacks its bars.</summary>
    public class Bar
    {
        private ToolStrip _strip;
        private bool _visible = true;
        private BarDockStyle _dockStyle;
        private StandaloneBarDockControl _standalone;

        public Bar() { ItemLinks.CollectionChanged += (s, e) => Rebuild(); }
        public Bar(BarManager manager, string name) : this() { Manager = manager; BarName = name; manager?.Bars.Add(this); }

        public BarManager Manager { get; internal set; }
        public string BarName { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// DockCol, DockRow, Offset and FloatLocation are only stored in this stub. Bars on one
        /// side are stacked in the order their strips were added to the dock control, whereas
        /// DevExpress places docked bars by their row and column.
        /// </summary>
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public int Offset { get; set; }
        public BarDockStyle DockStyle { get => _dockStyle; set { _dockStyle = value; Manager?.ShowBars(); } }
        public Point FloatLocation { get; set; }
        public StandaloneBarDockControl StandaloneBarDockControl { get => _standalone; set { _standalone = value; Manager?.ShowBars(); } }
        public OptionsBar OptionsBar { get; } = new OptionsBar();
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo => ItemLinks.PersistInfo;
        public bool Visible { get => _visible; set { _visible = value; if (_strip != null) { _strip.Visible = value; _strip.Parent?.PerformLayout(); } } }


        /// <summary>The Windows Forms tool strip that shows the bar.</summary>
        public ToolStrip ToolStrip => _strip;

        /// <summary>Puts the bar's strip into the dock control of its side (moving it when the side changed) and fills it.</summary>
        internal void Show()
        {
            Control host = DockStyle == BarDockStyle.Standalone ? (Control)StandaloneBarDockControl : Manager?.DockControlFor(DockStyle);
            if (host == null) return;
            if (_strip == null) _strip = new ToolStrip { AutoSize = false, GripStyle = ToolStripGripStyle.Hidden, Visible = _visible, Text = Text, Tag = this };
            bool vertical = DockStyle == BarDockStyle.Left || DockStyle == BarDockStyle.Right;
            _strip.LayoutStyle = vertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : OptionsBar.MultiLine ? ToolStripLayoutStyle.Flow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
            if (_strip.Parent != host) host.Controls.Add(_strip);
            Rebuild();
        }

        private void Rebuild()
        {
            if (_strip == null) return;
            _strip.SuspendLayout();
            foreach (var i in _strip.Items.Cast<ToolStripItem>().ToList()) i.Dispose();
            _strip.Items.Clear();
            ItemLinks.Fill(_strip.Items, false);
            _strip.ResumeLayout();
            _strip.Parent?.PerformLayout();
        }
    }

    public class Bars : DXCollection<Bar> { }
    public class BarItems : DXCollection<BarItem> { }
    public class BarDockControls : DXCollection<BarDockControl> { }

    /// <summary>Holds the items and bars of a form or user control and shows the bars once initialized.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        private bool _initializing;

        public BarManager() { Init(); }
        public BarManager(IContainer container) { container?.Add(this); Init(); }

        private void Init()
        {
            Items.ItemAdded = i => i.Manager = this;
            Bars.ItemAdded = b => { b.Manager = this; ShowBars(); };
            DockControls.ItemAdded = d => { d.Manager = this; ShowBars(); };
        }

        private Control _form;

        /// <summary>Shows the bars once the manager has its form (and is not being initialized), whatever order the code sets things up in.</summary>
        internal void ShowBars()
        {
            if (_initializing || _form == null) return;
            foreach (var b in Bars) b.Show();
        }

        public Bars Bars { get; } = new Bars();
        public BarItems Items { get; } = new BarItems();
        public BarDockControls DockControls { get; } = new BarDockControls();
        public Control Form { get => _form; set { _form = value; ShowBars(); } }
        public int MaxItemId { get; set; }
        public object Images { get; set; }
        public bool AllowCustomization { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public object Controller { get; set; }
        public object DockManager { get; set; }
        public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemCollection();
        public Bar StatusBar { get; set; }

        public event ItemClickEventHandler ItemClick;
        internal void RaiseItemClick(ItemClickEventArgs e) => ItemClick?.Invoke(this, e);

        internal BarDockControl DockControlFor(BarDockStyle style)
        {
            // Every style other than Left, Right and Bottom falls to the top dock here. A bar with
            // BarDockStyle.None, which DevExpress shows floating, is docked at the top in this
            // stub.
            var dock = style == BarDockStyle.Left ? DockStyle.Left : style == BarDockStyle.Right ? DockStyle.Right : style == BarDockStyle.Bottom ? DockStyle.Bottom : DockStyle.Top;
            return DockControls.FirstOrDefault(d => d.Dock == dock);
        }

        /// <summary>Shows the menu when the user right-clicks the control.</summary>
        public void SetPopupContextMenu(Control control, PopupMenu menu)
        {
            if (menu != null) menu.Manager = this;
            control.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) menu?.ShowPopup(control.PointToScreen(e.Location)); };
        }

        public void BeginInit() => _initializing = true;

        public void EndInit()
        {
            _initializing = false;
            foreach (var b in Bars) b.Show();
        }

        /// <summary>
        /// BeginUpdate and EndUpdate do nothing in this stub, whereas DevExpress holds back the
        /// bars' layout and repainting until the matching EndUpdate.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() { }
    }

    /// <summary>The strip along one side of the form that holds the bars docked there, stacked, and is as deep as they need.</summary>
    public class BarDockControl : Panel
    {
        public BarManager Manager { get; set; }

        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);
            Manager?.ShowBars();
        }

        /// <summary>Lays the shown bars out one after another, each as deep as its items need at this width, and fits the dock to them.</summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            bool vertical = Dock == DockStyle.Left || Dock == DockStyle.Right;
            if (vertical ? Height <= 0 : Width <= 0) return;
            int size = 0;
            foreach (var strip in Controls.OfType<ToolStrip>().Where(t => (t.Tag as Bar)?.Visible ?? t.Visible))
            {
                if (vertical)
                {
                    strip.SetBounds(size, 0, strip.Width, Height);
                    int w = Math.Max(strip.GetPreferredSize(new Size(0, Height)).Width, 25);
                    strip.SetBounds(size, 0, w, Height);
                    size += w;
                }
                else
                {
                    strip.SetBounds(0, size, Width, strip.Height);
                    int items = strip.Items.Cast<ToolStripItem>().Where(i => i.Available).Select(i => i.GetPreferredSize(Size.Empty).Height + i.Margin.Vertical).DefaultIfEmpty(0).Max();
                    int h = Math.Max(Math.Max(strip.GetPreferredSize(new Size(Width, 0)).Height, items + strip.Padding.Vertical), 25);
                    strip.SetBounds(0, size, Width, h);
                    size += h;
                }
            }
            if (vertical) { if (Width != size) Width = size; }
            else if (Height != size) Height = size;
        }
    }

    /// <summary>A place anywhere on the form for bars with DockStyle Standalone.</summary>
    public class StandaloneBarDockControl : BarDockControl
    {
        public StandaloneBarDockControl() { Height = 31; }
    }

    /// <summary>A context menu of links, shown as a ContextMenuStrip.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        private ContextMenuStrip _menu;

        public PopupMenu() { }
        public PopupMenu(IContainer container) { container?.Add(this); }
        public PopupMenu(BarManager manager) { Manager = manager; }

        public BarManager Manager { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo => ItemLinks.PersistInfo;
        public bool Visible => _menu != null && _menu.Visible;

        public event CancelEventHandler BeforePopup;
        public event EventHandler CloseUp;
        public event EventHandler Popup;


        /// <summary>Shows the menu at a screen point.</summary>
        public void ShowPopup(Point screenPoint)
        {
            var cancel = new CancelEventArgs();
            BeforePopup?.Invoke(this, cancel);
            if (cancel.Cancel) return;
            _menu?.Dispose();
            _menu = new ContextMenuStrip();
            ItemLinks.Fill(_menu.Items, true);
            _menu.Closed += (s, e) => CloseUp?.Invoke(this, EventArgs.Empty);
            _menu.Show(screenPoint);
            Popup?.Invoke(this, EventArgs.Empty);
        }

        public void ShowPopup(BarManager manager, Point screenPoint) { Manager = manager; ShowPopup(screenPoint); }

        internal void FillDropDown(ToolStripDropDown dropDown)
        {
            dropDown.Items.Clear();
            ItemLinks.Fill(dropDown.Items, true);
        }

        public void BeginInit() { }
        public void EndInit() { }
        protected override void Dispose(bool disposing) { if (disposing) _menu?.Dispose(); base.Dispose(disposing); }
    }
}
