// Stand-in for DevExpress WinForms (paid, not served): the Explorer-style view, shown in a Windows Forms ListView
// (icons, list or tiles by Style; items grouped by the group column; text, description and image from the column set).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.WinExplorer.ViewInfo;

namespace DevExpress.XtraGrid.WinExplorer
{
    public enum ItemHoverBordersShowMode { Default, Always, Never, ContextButtons }
}

namespace DevExpress.XtraGrid.Views.WinExplorer.ViewInfo
{
    public class WinExplorerRowInfo
    {
        internal WinExplorerRowInfo(int rowHandle, object rowKey) { RowHandle = rowHandle; RowKey = rowKey; }
        public int RowHandle { get; }
        public object RowKey { get; }
    }

    public class WinExplorerItemViewInfo
    {
        internal WinExplorerItemViewInfo(int rowHandle, object row, Rectangle bounds) { Row = new WinExplorerRowInfo(rowHandle, row); Bounds = bounds; }
        public WinExplorerRowInfo Row { get; }
        public Rectangle Bounds { get; }
    }

    public class WinExplorerViewHitInfo
    {
        internal WinExplorerViewHitInfo(WinExplorerItemViewInfo item) { ItemInfo = item; }
        public WinExplorerItemViewInfo ItemInfo { get; }
        public bool InItem => ItemInfo != null;
        public int RowHandle => ItemInfo?.Row.RowHandle ?? GridControl.InvalidRowHandle;
    }
}

namespace DevExpress.XtraGrid.Views.WinExplorer
{
    public enum WinExplorerViewStyle { Default, ExtraLarge, Large, Medium, Small, Tiles, List, Content }
    public enum IconItemSelectionMode { Default, Click, Press }

    public class WinExplorerViewColumns
    {
        public GridColumn TextColumn { get; set; }
        public GridColumn DescriptionColumn { get; set; }
        public GridColumn CheckBoxColumn { get; set; }
        public GridColumn GroupColumn { get; set; }
        public GridColumn ExtraLargeImageColumn { get; set; }
        public GridColumn LargeImageColumn { get; set; }
        public GridColumn MediumImageColumn { get; set; }
        public GridColumn SmallImageColumn { get; set; }
        public GridColumn LargeImageIndexColumn { get; set; }
        public GridColumn SmallImageIndexColumn { get; set; }
    }

    public class WinExplorerViewOptionsView : ViewOptions
    {
        private WinExplorerViewStyle _style = WinExplorerViewStyle.Default;
        public WinExplorerViewStyle Style { get => _style; set { _style = value; OnChanged(); } }
        public DevExpress.Utils.Drawing.ImageLayoutMode ImageLayoutMode { get; set; }
        public DevExpress.XtraGrid.WinExplorer.ItemHoverBordersShowMode ItemHoverBordersShowMode { get; set; }
        /// <summary>
        /// Stored only: this stub draws no check boxes and never reads CheckBoxColumn,
        /// ImageLayoutMode or ItemHoverBordersShowMode, while DevExpress shows a check box on each
        /// item, bound to CheckBoxColumn, when ShowCheckBoxes is true.
        /// </summary>
        public bool ShowCheckBoxes { get; set; }
    }

    /// <summary>
    /// None of these per-style settings is read here, unlike DevExpress, where ImageSize and
    /// ItemWidth set the layout of that style. Image size comes from a fixed table in ShowRows, and
    /// item width from the ListView.
    /// </summary>
    public class WinExplorerViewStyleOptions
    {
        public int ItemWidth { get; set; }
        public Size ImageSize { get; set; }
        public DefaultBoolean ShowDescription { get; set; }
        public bool FitSelectionToColumnWidth { get; set; }
    }

    public class WinExplorerViewOptionsViewStyles
    {
        public WinExplorerViewStyleOptions ExtraLarge { get; } = new WinExplorerViewStyleOptions();
        public WinExplorerViewStyleOptions Large { get; } = new WinExplorerViewStyleOptions();
        public WinExplorerViewStyleOptions Medium { get; } = new WinExplorerViewStyleOptions();
        public WinExplorerViewStyleOptions Small { get; } = new WinExplorerViewStyleOptions();
        public WinExplorerViewStyleOptions Tiles { get; } = new WinExplorerViewStyleOptions();
        public WinExplorerViewStyleOptions List { get; } = new WinExplorerViewStyleOptions();
        public WinExplorerViewStyleOptions Content { get; } = new WinExplorerViewStyleOptions();
    }

    /// <summary>
    /// Only the fore and back colors of ItemNormal reach the items. The hovered, pressed and
    /// description appearances are ignored, whereas DevExpress applies them to the matching item
    /// states.
    /// </summary>
    public class WinExplorerViewAppearances
    {
        public AppearanceObject ItemNormal { get; } = new AppearanceObject();
        public AppearanceObject ItemHovered { get; } = new AppearanceObject();
        public AppearanceObject ItemPressed { get; } = new AppearanceObject();
        public AppearanceObject ItemDescriptionNormal { get; } = new AppearanceObject();
        public AppearanceObject ItemDescriptionHovered { get; } = new AppearanceObject();
        public AppearanceObject ItemDescriptionPressed { get; } = new AppearanceObject();
    }

    public class ContextButtonOptions { public DefaultBoolean AllowHtmlTextInToolTip { get; set; } }

    public class WinExplorerViewItemClickEventArgs : EventArgs
    {
        public WinExplorerViewItemClickEventArgs(MouseEventArgs mouseInfo, WinExplorerItemViewInfo itemInfo) { MouseInfo = mouseInfo; ItemInfo = itemInfo; }
        public MouseEventArgs MouseInfo { get; }
        public WinExplorerItemViewInfo ItemInfo { get; }
    }

    public class WinExplorerViewItemDoubleClickEventArgs : WinExplorerViewItemClickEventArgs
    {
        public WinExplorerViewItemDoubleClickEventArgs(MouseEventArgs mouseInfo, WinExplorerItemViewInfo itemInfo) : base(mouseInfo, itemInfo) { }
    }

    public class WinExplorerViewCustomDrawItemEventArgs : EventArgs
    {
        public WinExplorerViewCustomDrawItemEventArgs(int rowHandle, WinExplorerItemViewInfo itemInfo) { RowHandle = rowHandle; ItemInfo = itemInfo; }
        public int RowHandle { get; }
        public WinExplorerItemViewInfo ItemInfo { get; }
        public AppearanceObject AppearanceText { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDescription { get; } = new AppearanceObject();
        public bool Handled { get; set; }
    }

    public delegate void WinExplorerViewItemClickEventHandler(object sender, WinExplorerViewItemClickEventArgs e);
    public delegate void WinExplorerViewItemDoubleClickEventHandler(object sender, WinExplorerViewItemDoubleClickEventArgs e);
    public delegate void WinExplorerViewCustomDrawItemEventHandler(object sender, WinExplorerViewCustomDrawItemEventArgs e);

    public class WinExplorerView : ColumnView
    {
        private ListView _list;
        private readonly ImageList _small = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
        private readonly ImageList _large = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(48, 48) };

        public WinExplorerView() { OptionsView.Changed += (s, e) => ShowRows(); }

        public WinExplorerViewColumns ColumnSet { get; } = new WinExplorerViewColumns();
        public WinExplorerViewOptionsView OptionsView { get; } = new WinExplorerViewOptionsView();
        public WinExplorerViewOptionsViewStyles OptionsViewStyles { get; } = new WinExplorerViewOptionsViewStyles();
        public WinExplorerViewAppearances Appearance { get; } = new WinExplorerViewAppearances();
        public ContextButtonOptions ContextButtonOptions { get; } = new ContextButtonOptions();

        public event WinExplorerViewItemClickEventHandler ItemClick;
        public event WinExplorerViewItemDoubleClickEventHandler ItemDoubleClick;
        public event WinExplorerViewCustomDrawItemEventHandler CustomDrawItem;

        protected internal override Control ViewControl
        {
            get
            {
                if (_list != null) return _list;
                _list = new ListView { HideSelection = false, FullRowSelect = true, MultiSelect = OptionsSelection.MultiSelect, SmallImageList = _small, LargeImageList = _large };
                _list.SelectedIndexChanged += (s, e) =>
                {
                    if (Syncing) return;
                    var sel = _list.SelectedItems.Cast<ListViewItem>().Select(i => (int)i.Tag).ToList();
                    int focused = _list.FocusedItem != null && _list.FocusedItem.Selected ? (int)_list.FocusedItem.Tag : sel.Count > 0 ? sel[0] : GridControl.InvalidRowHandle;
                    OnUserSelection(sel, focused);
                };
                _list.MouseDown += (s, e) =>
                {
                    var item = _list.GetItemAt(e.X, e.Y);
                    if (item != null && !item.Selected && e.Button != MouseButtons.Left) FocusedRowHandle = (int)item.Tag;
                };
                _list.MouseUp += (s, e) => { var info = ItemAt(e.Location); if (info != null) ItemClick?.Invoke(this, new WinExplorerViewItemClickEventArgs(e, info)); };
                _list.MouseDoubleClick += (s, e) => { var info = ItemAt(e.Location); if (info != null) ItemDoubleClick?.Invoke(this, new WinExplorerViewItemDoubleClickEventArgs(e, info)); };
                _list.AfterLabelEdit += (s, e) =>
                {
                    _list.LabelEdit = false;
                    e.CancelEdit = true;
                    if (e.Label != null && ColumnSet.TextColumn != null) SetRowCellValue((int)_list.Items[e.Item].Tag, ColumnSet.TextColumn, e.Label);
                };
                HookControl(_list);
                return _list;
            }
        }

        private WinExplorerItemViewInfo ItemAt(Point p)
        {
            var item = _list.GetItemAt(p.X, p.Y);
            return item == null ? null : new WinExplorerItemViewInfo((int)item.Tag, GetRow((int)item.Tag), item.Bounds);
        }

        /// <summary>What is at a point of the grid control.</summary>
        public WinExplorerViewHitInfo CalcHitInfo(Point pt)
        {
            var c = ViewControl;
            return new WinExplorerViewHitInfo(ItemAt(new Point(pt.X - c.Left, pt.Y - c.Top)));
        }

        public WinExplorerViewHitInfo CalcHitInfo(int x, int y) => CalcHitInfo(new Point(x, y));

        protected override IEnumerable<string> GroupFields()
        {
            if (ColumnSet.GroupColumn != null) yield return ColumnSet.GroupColumn.SortFieldName;
        }

        private GridColumn ImageColumn(WinExplorerViewStyle style)
        {
            switch (style)
            {
                case WinExplorerViewStyle.ExtraLarge: return ColumnSet.ExtraLargeImageColumn ?? ColumnSet.LargeImageColumn ?? ColumnSet.MediumImageColumn ?? ColumnSet.SmallImageColumn;
                case WinExplorerViewStyle.Large: return ColumnSet.LargeImageColumn ?? ColumnSet.ExtraLargeImageColumn ?? ColumnSet.MediumImageColumn ?? ColumnSet.SmallImageColumn;
                case WinExplorerViewStyle.Small: case WinExplorerViewStyle.List: return ColumnSet.SmallImageColumn ?? ColumnSet.MediumImageColumn ?? ColumnSet.LargeImageColumn;
                default: return ColumnSet.MediumImageColumn ?? ColumnSet.LargeImageColumn ?? ColumnSet.SmallImageColumn ?? ColumnSet.ExtraLargeImageColumn;
            }
        }

        protected override void ShowRows()
        {
            var list = (ListView)ViewControl;
            var style = OptionsView.Style;
            int size = style == WinExplorerViewStyle.ExtraLarge ? 256 : style == WinExplorerViewStyle.Large ? 96 : 48;
            list.BeginUpdate();
            Syncing = true;
            try
            {
                list.Items.Clear();
                list.Groups.Clear();
                list.Columns.Clear();
                _small.Images.Clear();
                _large.Images.Clear();
                if (_large.ImageSize.Width != size) _large.ImageSize = new Size(size, size);
                list.View = style == WinExplorerViewStyle.Small ? View.SmallIcon : style == WinExplorerViewStyle.List ? View.List
                    : style == WinExplorerViewStyle.Tiles ? View.Tile : style == WinExplorerViewStyle.Content ? View.Details : View.LargeIcon;
                list.MultiSelect = OptionsSelection.MultiSelect;
                if (list.View == View.Details || list.View == View.Tile)
                {
                    list.Columns.Add(ColumnSet.TextColumn?.Caption ?? "", 250);
                    list.Columns.Add(ColumnSet.DescriptionColumn?.Caption ?? "", 400);
                }
                var textCol = ColumnSet.TextColumn ?? Columns.FirstOrDefault(c => c.Visible);
                var imageCol = ImageColumn(style);
                var groups = new Dictionary<string, ListViewGroup>();
                bool useGroups = ColumnSet.GroupColumn != null && list.View != View.List;
                list.ShowGroups = useGroups;
                for (int h = 0; h < RowCount; h++)
                {
                    var item = new ListViewItem(GetRowCellDisplayText(h, textCol)) { Tag = h };
                    if (ColumnSet.DescriptionColumn != null)
                    {
                        string desc = GetRowCellDisplayText(h, ColumnSet.DescriptionColumn);
                        item.SubItems.Add(desc);
                        item.ToolTipText = desc;
                    }
                    if (imageCol != null && GetRowCellValue(h, imageCol) is Image img)
                    {
                        _small.Images.Add(img);
                        _large.Images.Add(img);
                        item.ImageIndex = _large.Images.Count - 1;
                    }
                    if (useGroups)
                    {
                        string g = GetRowCellDisplayText(h, ColumnSet.GroupColumn);
                        if (!groups.TryGetValue(g, out var group)) { group = new ListViewGroup(g, g); groups[g] = group; list.Groups.Add(group); }
                        item.Group = group;
                    }
                    var appearance = Appearance.ItemNormal;
                    // Raised once per row while the list is rebuilt, with empty bounds, and only
                    // the colors of the returned AppearanceText are used. Handled and
                    // AppearanceDescription have no effect here, unlike DevExpress, which raises
                    // the event on each paint and skips default drawing when Handled is set.
                    if (CustomDrawItem != null)
                    {
                        var e = new WinExplorerViewCustomDrawItemEventArgs(h, new WinExplorerItemViewInfo(h, GetRow(h), Rectangle.Empty));
                        e.AppearanceText.Assign(appearance);
                        CustomDrawItem(this, e);
                        appearance = e.AppearanceText;
                    }
                    if (!appearance.ForeColor.IsEmpty) item.ForeColor = appearance.ForeColor;
                    if (!appearance.BackColor.IsEmpty) item.BackColor = appearance.BackColor;
                    item.Selected = IsRowSelected(h);
                    list.Items.Add(item);
                }
            }
            finally { Syncing = false; list.EndUpdate(); }
        }

        protected override void ShowSelection()
        {
            if (_list == null) return;
            Syncing = true;
            try
            {
                _list.MultiSelect = OptionsSelection.MultiSelect;
                foreach (ListViewItem item in _list.Items) item.Selected = IsRowSelected((int)item.Tag);
                if (IsValidRowHandle(FocusedRowHandle) && FocusedRowHandle < _list.Items.Count) _list.FocusedItem = _list.Items[FocusedRowHandle];
            }
            finally { Syncing = false; }
        }

        /// <summary>Lets the user rename the focused item (its text column).</summary>
        public override void ShowEditor()
        {
            if (!OptionsBehavior.Editable || ColumnSet.TextColumn == null || !ColumnSet.TextColumn.OptionsColumn.AllowEdit) return;
            if (!IsValidRowHandle(FocusedRowHandle) || _list == null || FocusedRowHandle >= _list.Items.Count) return;
            _list.LabelEdit = true;
            _list.Items[FocusedRowHandle].BeginEdit();
        }
    }
}
