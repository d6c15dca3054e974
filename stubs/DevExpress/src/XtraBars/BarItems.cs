// Stand-in for DevExpress WinForms (paid, not served): bar items (buttons, check items, labels). Each item is shown as
// Windows Forms tool strip items on the bars and menus that link it; a click (or PerformClick) raises ItemClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    /// <summary>
    /// Each bar item here becomes one Windows Forms tool strip item per link, and its caption,
    /// state, glyph and Hint are pushed to that item on every property change. ItemAppearance,
    /// SuperTip and a static item's TextAlignment and AutoSize are kept but never applied, unlike
    /// DevExpress, which draws them.
    /// </summary>
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }
    public enum CheckBoxVisibility { None, BeforeText, AfterText }
    [Flags] public enum BarLinkUserDefines { None = 0, Caption = 1, Glyph = 2, PaintStyle = 4, Width = 8, KeyTip = 16, EditWidth = 32 }

    public class BarItemAppearances
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();
        public AppearanceObject Hovered { get; } = new AppearanceObject();
        public AppearanceObject Pressed { get; } = new AppearanceObject();
        public AppearanceObject Disabled { get; } = new AppearanceObject();
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItem : Component
    {
        private string _caption = "";
        private bool _enabled = true;
        private BarItemVisibility _visibility;
        private BarItemPaintStyle _paintStyle;
        private readonly List<KeyValuePair<ToolStripItem, BarItemLink>> _views = new List<KeyValuePair<ToolStripItem, BarItemLink>>();

        public BarItem() { ImageOptions.Changed += (s, e) => UpdateViews(); }

        public BarManager Manager { get; set; }
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public string Hint { get; set; }
        public string Description { get; set; }
        public DevExpress.Utils.SuperToolTip SuperTip { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public Image Glyph { get => ImageOptions.Image; set => ImageOptions.Image = value; }
        public int ImageIndex { get => ImageOptions.ImageIndex; set => ImageOptions.ImageIndex = value; }
        public BarItemAppearances ItemAppearance { get; } = new BarItemAppearances();
        public Size Size { get; set; }

        public string Caption { get => _caption; set { _caption = value ?? ""; UpdateViews(); } }
        public bool Enabled { get => _enabled; set { _enabled = value; UpdateViews(); } }
        public BarItemVisibility Visibility { get => _visibility; set { _visibility = value; UpdateViews(); } }
        public BarItemPaintStyle PaintStyle { get => _paintStyle; set { _paintStyle = value; UpdateViews(); } }
        public bool IsVisible => _visibility == BarItemVisibility.Always || _visibility == BarItemVisibility.OnlyInRuntime;

        public event ItemClickEventHandler ItemClick;
        public event ItemClickEventHandler ItemDoubleClick;
        public event ItemClickEventHandler ItemPress;

        /// <summary>Raises ItemClick as a click on the item would.</summary>
        public void PerformClick() => PerformClick(null);

        internal void PerformClick(BarItemLink link)
        {
            if (!_enabled) return;
            var e = new ItemClickEventArgs(this, link);
            ItemPress?.Invoke(this, e);
            OnClick(e);
            ItemClick?.Invoke(this, e);
            Manager?.RaiseItemClick(e);
        }

        internal void RaiseDoubleClick(BarItemLink link) => ItemDoubleClick?.Invoke(this, new ItemClickEventArgs(this, link));

        protected virtual void OnClick(ItemClickEventArgs e) { }

        /// <summary>Creates the tool strip item that shows this item on a bar or in a menu.</summary>
        internal ToolStripItem CreateView(BarItemLink link, bool inMenu)
        {
            var view = CreateViewCore(inMenu);
            view.Click += (s, e) => PerformClick(link);
            view.DoubleClickEnabled = true;
            view.DoubleClick += (s, e) => RaiseDoubleClick(link);
            _views.Add(new KeyValuePair<ToolStripItem, BarItemLink>(view, link));
            view.Disposed += (s, e) => _views.RemoveAll(p => p.Key == view);
            UpdateView(view, link);
            return view;
        }

        protected virtual ToolStripItem CreateViewCore(bool inMenu) => inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();

        protected void UpdateViews() { foreach (var p in _views.ToArray()) UpdateView(p.Key, p.Value); }

        protected virtual void UpdateView(ToolStripItem view, BarItemLink link)
        {
            view.Text = _caption;
            view.Enabled = _enabled;
            view.Available = IsVisible && (link == null || link.Visible);
            view.ToolTipText = Hint ?? _caption;
            view.Image = ImageOptions.GetImage() ?? ImageCollection.GetImageListImage(Manager?.Images, ImageOptions.ImageIndex);
            var style = link != null && link.PaintStyle != BarItemPaintStyle.Standard ? link.PaintStyle : _paintStyle;
            // CaptionInMenu and CaptionGlyph both give image and text here, so a CaptionInMenu
            // item also shows its caption on a bar, which DevExpress does not.
            view.DisplayStyle = view.Image == null || style == BarItemPaintStyle.Caption ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
        }
    }

    public class BarButtonItem : BarItem
    {
        private bool _down;
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) { Manager = manager; Caption = caption; manager?.Items.Add(this); }
        public BarButtonStyle ButtonStyle { get; set; }
        public PopupMenu DropDownControl { get; set; }
        public bool ActAsDropDown { get; set; }
        public bool AllowAllUp { get; set; }
        public int GroupIndex { get; set; }

        /// <summary>Pressed state of a check-style button.</summary>
        public bool Down { get => _down; set { _down = value; UpdateViews(); DownChanged?.Invoke(this, new ItemClickEventArgs(this, null)); } }
        public event ItemClickEventHandler DownChanged;

        protected override void OnClick(ItemClickEventArgs e)
        {
            // A button with a GroupIndex stays down once pressed, but this stub does not release
            // the other buttons of its group as DevExpress does.
            if (ButtonStyle == BarButtonStyle.Check || ButtonStyle == BarButtonStyle.CheckDropDown) Down = !Down || (!AllowAllUp && GroupIndex != 0);
        }

        protected override ToolStripItem CreateViewCore(bool inMenu)
        {
            if (ButtonStyle == BarButtonStyle.DropDown || ActAsDropDown)
            {
                var dd = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripSplitButton();
                dd.DropDownOpening += (s, e) => DropDownControl?.FillDropDown(dd.DropDown);
                if (DropDownControl != null) dd.DropDownItems.Add(new ToolStripSeparator());
                return dd;
            }
            return base.CreateViewCore(inMenu);
        }

        protected override void UpdateView(ToolStripItem view, BarItemLink link)
        {
            base.UpdateView(view, link);
            if (view is ToolStripButton b) b.Checked = _down;
            else if (view is ToolStripMenuItem m) m.Checked = _down;
        }
    }

    public class BarCheckItem : BarItem
    {
        private bool _checked;
        public BarCheckItem() { }
        public BarCheckItem(BarManager manager, bool isChecked) { Manager = manager; _checked = isChecked; manager?.Items.Add(this); }
        public CheckBoxVisibility CheckBoxVisibility { get; set; }
        public int GroupIndex { get; set; }
        public bool Checked { get => _checked; set { if (_checked == value) return; _checked = value; UpdateViews(); CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null)); } }
        public bool BindableChecked { get => Checked; set => Checked = value; }
        public event ItemClickEventHandler CheckedChanged;
        /// <summary>
        /// Checking an item that has a GroupIndex leaves the other items of that group checked
        /// here, whereas DevExpress unchecks them.
        /// </summary>
        protected override void OnClick(ItemClickEventArgs e) => Checked = !Checked || GroupIndex != 0;

        protected override void UpdateView(ToolStripItem view, BarItemLink link)
        {
            base.UpdateView(view, link);
            if (view is ToolStripButton b) b.Checked = _checked;
            else if (view is ToolStripMenuItem m) m.Checked = _checked;
        }
    }

    public class BarStaticItem : BarItem
    {
        protected override ToolStripItem CreateViewCore(bool inMenu) => new ToolStripLabel();
        public System.Drawing.StringAlignment TextAlignment { get; set; }
        public BarStaticItemSize AutoSize { get; set; }
    }

    public enum BarStaticItemSize { None, Content, Spring }

    /// <summary>An item that opens a sub menu of its own links.</summary>
    public class BarSubItem : BarItem
    {
        public BarSubItem() { ItemLinks = new BarItemLinkCollection(); }
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo => ItemLinks.PersistInfo;

        protected override ToolStripItem CreateViewCore(bool inMenu)
        {
            var dd = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            dd.DropDownItems.Add(new ToolStripSeparator());
            dd.DropDownOpening += (s, e) => { dd.DropDownItems.Clear(); ItemLinks.Fill(dd.DropDownItems, true); };
            return dd;
        }
    }
}
