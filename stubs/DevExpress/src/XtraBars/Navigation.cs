// Stand-in for DevExpress WinForms (paid, not served): the tab pane and its pages, as a Windows Forms TabControl and
// TabPages; hidden pages are taken off the tab strip.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Navigation
{
    public class NavigationPageBase : TabPage
    {
        private bool _pageVisible = true;
        internal TabPane Owner;

        /// <summary>
        /// Caption and PageText both read and write the tab's Text in this stub, so setting one
        /// replaces the other; in DevExpress they are separate properties of the page.
        /// </summary>
        public string Caption { get => Text; set => Text = value; }
        public string PageText { get => Text; set => Text = value; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();

        /// <summary>False takes the page off the tab strip (it stays in Pages).</summary>
        public bool PageVisible
        {
            get => _pageVisible;
            set { _pageVisible = value; Owner?.UpdateVisibility(); }
        }
    }

    public class TabNavigationPage : NavigationPageBase { }
    public class NavigationPage : NavigationPageBase { }

    public class NavigationPageCollection : DXCollection<NavigationPageBase> { }

    public class SelectedPageChangedEventArgs : EventArgs
    {
        public SelectedPageChangedEventArgs(NavigationPageBase oldPage, NavigationPageBase page) { OldPage = oldPage; Page = page; }
        public NavigationPageBase OldPage { get; }
        public NavigationPageBase Page { get; }
    }

    public delegate void SelectedPageChangedEventHandler(object sender, SelectedPageChangedEventArgs e);

    public class TabPane : TabControl, ISupportInitialize
    {
        private NavigationPageBase _last;

        public TabPane()
        {
            Pages.ItemAdded = p => { p.Owner = this; UpdateVisibility(); };
            SelectedIndexChanged += (s, e) =>
            {
                var page = SelectedPage;
                if (page == _last) return;
                var old = _last;
                _last = page;
                SelectedPageChanged?.Invoke(this, new SelectedPageChangedEventArgs(old, page));
            };
        }

        public NavigationPageCollection Pages { get; } = new NavigationPageCollection();
        /// <summary>
        /// AllowCollapse and RegularSize are only stored in this stub, and the pane never
        /// collapses; in DevExpress, AllowCollapse lets the user collapse the pane, and RegularSize
        /// is its size when expanded.
        /// </summary>
        public DefaultBoolean AllowCollapse { get; set; }
        public Size RegularSize { get; set; }
        public event SelectedPageChangedEventHandler SelectedPageChanged;

        public NavigationPageBase SelectedPage
        {
            get => SelectedTab as NavigationPageBase;
            set { if (value != null && TabPages.Contains(value)) SelectedTab = value; }
        }


        /// <summary>Shows the visible pages on the tab strip, in Pages order.</summary>
        internal void UpdateVisibility()
        {
            var selected = SelectedTab;
            var visible = Pages.Where(p => p.PageVisible).ToList();
            foreach (var p in TabPages.OfType<NavigationPageBase>().Where(p => !visible.Contains(p)).ToList()) TabPages.Remove(p);
            for (int i = 0; i < visible.Count; i++)
            {
                int at = TabPages.IndexOf(visible[i]);
                if (at == i) continue;
                if (at >= 0) TabPages.Remove(visible[i]);
                TabPages.Insert(Math.Min(i, TabPages.Count), visible[i]);
            }
            if (selected != null && TabPages.Contains(selected)) SelectedTab = selected;
        }

        public void BeginInit() { }
        public void EndInit() => UpdateVisibility();
    }
}
