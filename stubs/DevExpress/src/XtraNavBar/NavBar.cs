// Stand-in for DevExpress WinForms (paid, not served): the navigation bar, shown as captioned groups of flat buttons;
// a click selects the link and raises SelectedLinkChanged.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraNavBar.ViewInfo;

namespace DevExpress.XtraNavBar.ViewInfo
{
    public class BaseViewInfoRegistrator
    {
    }

    public class StandardSkinNavigationPaneViewInfoRegistrator : BaseViewInfoRegistrator
    {
        public StandardSkinNavigationPaneViewInfoRegistrator() { }
        public StandardSkinNavigationPaneViewInfoRegistrator(string skinName) { SkinName = skinName; }
        public string SkinName { get; }
    }

    public class NavBarSelectedLinkChangedEventArgs : EventArgs
    {
        public NavBarSelectedLinkChangedEventArgs(NavBarGroup group, NavBarItemLink link) { Group = group; Link = link; }
        public NavBarGroup Group { get; }
        public NavBarItemLink Link { get; }
    }

    public delegate void NavBarSelectedLinkChangedEventHandler(object sender, NavBarSelectedLinkChangedEventArgs e);
}

namespace DevExpress.XtraNavBar
{
    public enum NavBarGroupStyle { Default, LargeIconsList, LargeIconsText, SmallIconsList, SmallIconsText, ControlContainer }
    [Flags] public enum NavBarDragDrop { None = 0, Default = 1, AllowDrag = 2, AllowDrop = 4, AllowOuterDrop = 8 }
    public enum LinkSelectionModeType { None, OneInGroup, OneInControl }

    public class NavBarItem : Component
    {
        private string _caption = ""; private bool _visible = true, _enabled = true;
        internal event EventHandler Changed;

        public string Name { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// Stored only: this stub shows no tooltip, while DevExpress shows the hint when the
        /// pointer rests on a link.
        /// </summary>
        public string Hint { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public string Caption { get => _caption; set { _caption = value ?? ""; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Visible { get => _visible; set { _visible = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Enabled { get => _enabled; set { _enabled = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public event NavBarLinkEventHandler LinkClicked;
        internal void RaiseLinkClicked(NavBarItemLink link) => LinkClicked?.Invoke(this, new NavBarLinkEventArgs(link));
    }

    public class NavBarLinkEventArgs : EventArgs
    {
        public NavBarLinkEventArgs(NavBarItemLink link) { Link = link; }
        public NavBarItemLink Link { get; }
    }

    public delegate void NavBarLinkEventHandler(object sender, NavBarLinkEventArgs e);

    public class NavBarItemLink
    {
        public NavBarItemLink(NavBarItem item) { Item = item; }
        public NavBarItem Item { get; }
        public NavBarGroup Group { get; internal set; }
        public string Caption => Item.Caption;
        public bool Visible => Item.Visible;
    }

    public class NavLinkCollection : DXCollection<NavBarItemLink>
    {
        public NavBarItemLink Add(NavBarItem item) { var l = new NavBarItemLink(item); Add(l); return l; }
    }

    public class NavBarGroup : Component
    {
        private string _caption = ""; private bool _expanded = true, _visible = true;
        private int _selectedIndex = -1;
        internal NavBarControl NavBar;
        internal event EventHandler Changed;

        public NavBarGroup() { ItemLinks.ItemAdded = l => l.Group = this; ItemLinks.CollectionChanged += (s, e) => Changed?.Invoke(this, EventArgs.Empty); }
        public NavBarGroup(string caption) : this() { _caption = caption; }

        public string Name { get; set; }
        public NavLinkCollection ItemLinks { get; } = new NavLinkCollection();
        /// <summary>
        /// Ignored: links are always drawn as full-width buttons with a small image before the
        /// text. DevExpress instead lays them out by this style, as large or small icons with or
        /// without text, or hosts a control.
        /// </summary>
        public NavBarGroupStyle GroupStyle { get; set; }
        public bool NavigationPaneVisible { get; set; } = true;
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public string Caption { get => _caption; set { _caption = value ?? ""; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Expanded { get => _expanded; set { _expanded = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Visible { get => _visible; set { _visible = value; Changed?.Invoke(this, EventArgs.Empty); } }

        public NavBarItemLink SelectedLink => _selectedIndex >= 0 && _selectedIndex < ItemLinks.Count ? ItemLinks[_selectedIndex] : null;

        /// <summary>Index in ItemLinks of the selected link (-1: none); setting it selects the link.</summary>
        public int SelectedLinkIndex
        {
            get => _selectedIndex;
            set
            {
                if (value < -1 || value >= ItemLinks.Count) value = -1;
                _selectedIndex = value;
                NavBar?.OnGroupSelectionChanged(this);
            }
        }

    }

    public class NavBarGroupCollection : DXCollection<NavBarGroup> { }
    public class NavItemCollection : DXCollection<NavBarItem> { }

    public class NavBarAppearances
    {
        public AppearanceObject GroupHeader { get; } = new AppearanceObject();
        public AppearanceObject Item { get; } = new AppearanceObject();
    }

    public class OptionsNavPane
    {
        public int ExpandedWidth { get; set; }
        public bool ShowExpandButton { get; set; } = true;
        public bool ShowHeaderText { get; set; } = true;
        public bool ShowOverflowPanel { get; set; } = true;
        public bool ShowSplitter { get; set; } = true;
    }

    public class NavBarControl : Panel, ISupportInitialize
    {
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private NavBarItemLink _selected;
        private bool _initializing;
        private BorderStyles _borderStyle;

        public NavBarControl()
        {
            Controls.Add(_panel);
            Groups.ItemAdded = g => { g.NavBar = this; g.Changed += (s, e) => Rebuild(); };
            Groups.CollectionChanged += (s, e) => Rebuild();
            Items.ItemAdded = i => i.Changed += (s, e) => Rebuild();
            _panel.Resize += (s, e) => { foreach (Control c in _panel.Controls) c.Width = _panel.ClientSize.Width - 6; };
        }

        public NavBarGroupCollection Groups { get; } = new NavBarGroupCollection();
        public NavItemCollection Items { get; } = new NavItemCollection();
        public NavBarGroup ActiveGroup { get; set; }
        public NavBarAppearances Appearance { get; } = new NavBarAppearances();
        public OptionsNavPane OptionsNavPane { get; } = new OptionsNavPane();
        /// <summary>
        /// Never read: the bar looks the same whatever view or skin is set, unlike DevExpress,
        /// where this chooses the paint style, such as a navigation pane.
        /// </summary>
        public BaseViewInfoRegistrator View { get; set; }
        /// <summary>
        /// Ignored: links cannot be dragged or dropped in this stub, whatever flags are set.
        /// </summary>
        public NavBarDragDrop DragDropFlags { get; set; }
        public LinkSelectionModeType LinkSelectionMode { get; set; }
        public int LinkInterval { get; set; }
        public int ExplorerBarGroupOuterIndent { get; set; }
        public new BorderStyles BorderStyle { get => _borderStyle; set { _borderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; } }

        public event NavBarSelectedLinkChangedEventHandler SelectedLinkChanged;
        public event NavBarLinkEventHandler LinkClicked;

        /// <summary>The selected link; setting it selects it in its group and raises SelectedLinkChanged.</summary>
        public NavBarItemLink SelectedLink
        {
            get => _selected;
            set
            {
                if (value?.Group != null && value.Group.SelectedLink != value) { value.Group.SelectedLinkIndex = value.Group.ItemLinks.IndexOf(value); return; }
                SetSelected(value, value?.Group ?? ActiveGroup);
            }
        }

        internal void OnGroupSelectionChanged(NavBarGroup group) => SetSelected(group.SelectedLink, group);

        private void SetSelected(NavBarItemLink link, NavBarGroup group)
        {
            _selected = link;
            if (LinkSelectionMode == LinkSelectionModeType.OneInControl)
                foreach (var g in Groups) if (g != group && g.SelectedLinkIndex != -1) g.SelectedLinkIndexSilent(-1);
            ShowSelection();
            SelectedLinkChanged?.Invoke(this, new NavBarSelectedLinkChangedEventArgs(group, link));
        }

        private void Rebuild()
        {
            if (_initializing) return;
            _panel.SuspendLayout();
            foreach (Control c in _panel.Controls.Cast<Control>().ToList()) c.Dispose();
            _panel.Controls.Clear();
            int width = Math.Max(40, _panel.ClientSize.Width - 6);
            foreach (var g in Groups.Where(g => g.Visible))
            {
                var header = new Label { Text = g.Caption, AutoSize = false, Width = width, Height = 24, TextAlign = ContentAlignment.MiddleLeft, Font = Appearance.GroupHeader.Font };
                header.Click += (s, e) => g.Expanded = !g.Expanded;
                _panel.Controls.Add(header);
                if (!g.Expanded) continue;
                foreach (var link in g.ItemLinks.Where(l => l.Visible))
                {
                    var button = new RadioButton
                    {
                        Appearance = System.Windows.Forms.Appearance.Button, Text = link.Caption, Tag = link, AutoSize = false, Width = width, Height = 28,
                        TextAlign = ContentAlignment.MiddleLeft, FlatStyle = FlatStyle.Flat, Enabled = link.Item.Enabled, AutoCheck = false,
                        Image = link.Item.ImageOptions.GetImage(), ImageAlign = ContentAlignment.MiddleLeft, TextImageRelation = TextImageRelation.ImageBeforeText
                    };
                    button.FlatAppearance.BorderSize = 0;
                    button.Click += (s, e) =>
                    {
                        link.Item.RaiseLinkClicked(link);
                        LinkClicked?.Invoke(this, new NavBarLinkEventArgs(link));
                        if (LinkSelectionMode != LinkSelectionModeType.None) SelectedLink = link;
                    };
                    _panel.Controls.Add(button);
                }
            }
            _panel.ResumeLayout();
            ShowSelection();
        }

        private void ShowSelection()
        {
            foreach (var b in _panel.Controls.OfType<RadioButton>()) b.Checked = b.Tag == _selected;
        }

        public void BeginInit() => _initializing = true;
        public void EndInit() { _initializing = false; Rebuild(); }
    }

    internal static class NavBarGroupExtensions
    {
        public static void SelectedLinkIndexSilent(this NavBarGroup g, int index)
        {
            var nav = g.NavBar;
            g.NavBar = null;
            g.SelectedLinkIndex = index;
            g.NavBar = nav;
        }
    }
}
