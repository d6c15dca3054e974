// Stand-in for DevExpress WinForms (paid, not served): the tile view, shown in a Windows Forms ListView (one line per
// tile, a column per text of the tile template), coloured by ItemCustomize.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.TableLayout;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Tile
{
    public enum TileViewLayoutMode { Default, List, Kanban }

    public class TileViewColumns
    {
        public GridColumn GroupColumn { get; set; }
    }

    /// <summary>
    /// This stub stores these tile options but never reads them, whereas DevExpress uses the item
    /// size, layout mode, orientation, indents and row and column counts to size and arrange its
    /// tiles.
    /// </summary>
    public class TileViewItemOptions
    {
        public Padding GroupTextPadding { get; set; }
        public int IndentBetweenGroups { get; set; }
        public int IndentBetweenItems { get; set; }
        public Size ItemSize { get; set; } = new Size(248, 120);
        public TileViewLayoutMode LayoutMode { get; set; }
        public Orientation Orientation { get; set; }
        public Padding Padding { get; set; }
        public int RowCount { get; set; }
        public int ColumnCount { get; set; }
    }

    /// <summary>
    /// This stub reads only ItemNormal, which is copied into each new tile's Normal appearance;
    /// DevExpress also paints the group text and the hovered and pressed looks.
    /// </summary>
    public class TileViewAppearances
    {
        public AppearanceObject GroupText { get; } = new AppearanceObject();
        public AppearanceObject ItemNormal { get; } = new AppearanceObject();
        public AppearanceObject ItemHovered { get; } = new AppearanceObject();
        public AppearanceObject ItemPressed { get; } = new AppearanceObject();
    }

    public class TileItemElementAppearances
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();
        public AppearanceObject Hovered { get; } = new AppearanceObject();
        public AppearanceObject Pressed { get; } = new AppearanceObject();
        public AppearanceObject Selected { get; } = new AppearanceObject();
    }

    public class TileItemElementImageOptions : ImageOptions
    {
        public TileItemContentAlignment ImageAlignment { get; set; }
        public TileItemImageScaleMode ImageScaleMode { get; set; }
    }

    /// <summary>One text or image of a tile, taken from a column.</summary>
    public class TileViewItemElement
    {
        public GridColumn Column { get; set; }
        public string Text { get; set; }
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public TileItemContentAlignment TextAlignment { get; set; }
        public TileItemElementAppearances Appearance { get; } = new TileItemElementAppearances();
        public TileItemElementImageOptions ImageOptions { get; } = new TileItemElementImageOptions();
    }

    public class TileViewItemElementCollection : DXCollection<TileViewItemElement> { }

    /// <summary>A tile shown for a row.</summary>
    public class TileViewItem
    {
        internal TileViewItem(int rowHandle, TileViewAppearances viewAppearance)
        {
            RowHandle = rowHandle;
            AppearanceItem.Normal.Assign(viewAppearance.ItemNormal);
        }
        public int RowHandle { get; }
        /// <summary>
        /// This stub carries only Normal's ForeColor, BackColor and Font onto the list line, while
        /// DevExpress also draws the Hovered, Pressed and Selected appearances of a tile.
        /// </summary>
        public TileItemElementAppearances AppearanceItem { get; } = new TileItemElementAppearances();
        public bool Checked { get; set; }
    }

    public class TileViewItemClickEventArgs : EventArgs
    {
        public TileViewItemClickEventArgs(TileViewItem item) { Item = item; }
        public TileViewItem Item { get; }
    }

    public class TileViewItemCustomizeEventArgs : EventArgs
    {
        public TileViewItemCustomizeEventArgs(TileViewItem item) { Item = item; }
        public TileViewItem Item { get; }
        public int RowHandle => Item.RowHandle;
    }

    public delegate void TileViewItemClickEventHandler(object sender, TileViewItemClickEventArgs e);
    public delegate void TileViewItemCustomizeEventHandler(object sender, TileViewItemCustomizeEventArgs e);

    public class TileView : ColumnView
    {
        private ListView _list;
        private readonly ImageList _images = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(24, 24) };

        public TileViewColumns ColumnSet { get; } = new TileViewColumns();
        public TileViewItemOptions OptionsTiles { get; } = new TileViewItemOptions();
        public TileViewAppearances Appearance { get; } = new TileViewAppearances();
        /// <summary>
        /// This stub only stores TileColumns, TileRows and TileSpans; DevExpress places each
        /// template element in that table, while this stub just orders the template texts by
        /// RowIndex, then ColumnIndex, as list columns.
        /// </summary>
        public List<TableColumnDefinition> TileColumns { get; } = new List<TableColumnDefinition>();
        public List<TableRowDefinition> TileRows { get; } = new List<TableRowDefinition>();
        public List<TableSpan> TileSpans { get; } = new List<TableSpan>();
        public TileViewItemElementCollection TileTemplate { get; } = new TileViewItemElementCollection();

        public event TileViewItemCustomizeEventHandler ItemCustomize;
        public event TileViewItemClickEventHandler ItemClick;
        public event TileViewItemClickEventHandler ItemDoubleClick;
        public event TileViewItemClickEventHandler ItemRightClick;

        protected internal override Control ViewControl
        {
            get
            {
                if (_list != null) return _list;
                _list = new ListView { View = View.Details, HeaderStyle = ColumnHeaderStyle.None, HideSelection = false, FullRowSelect = true, SmallImageList = _images };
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
                _list.MouseUp += (s, e) =>
                {
                    var item = _list.GetItemAt(e.X, e.Y);
                    if (item == null) return;
                    var args = new TileViewItemClickEventArgs(new TileViewItem((int)item.Tag, Appearance));
                    ItemClick?.Invoke(this, args);
                    if (e.Button == MouseButtons.Right) ItemRightClick?.Invoke(this, args);
                };
                _list.MouseDoubleClick += (s, e) =>
                {
                    var item = _list.GetItemAt(e.X, e.Y);
                    if (item != null) ItemDoubleClick?.Invoke(this, new TileViewItemClickEventArgs(new TileViewItem((int)item.Tag, Appearance)));
                };
                _list.Resize += (s, e) => FitTiles();
                HookControl(_list);
                return _list;
            }
        }

        protected override IEnumerable<string> GroupFields()
        {
            if (ColumnSet.GroupColumn != null) yield return ColumnSet.GroupColumn.SortFieldName;
        }

        private void FitTiles()
        {
            if (_list == null || _list.Columns.Count == 0) return;
            int width = Math.Max(120, _list.ClientSize.Width - 4);
            int first = Math.Min(260, width / 3);
            _list.Columns[0].Width = _list.Columns.Count == 1 ? width : first;
            for (int i = 1; i < _list.Columns.Count; i++) _list.Columns[i].Width = Math.Max(80, (width - first) / (_list.Columns.Count - 1));
        }

        protected override void ShowRows()
        {
            var list = (ListView)ViewControl;
            var elements = TileTemplate.Where(t => t.Column != null).OrderBy(t => t.RowIndex).ThenBy(t => t.ColumnIndex).ToList();
            list.BeginUpdate();
            Syncing = true;
            try
            {
                list.Items.Clear();
                list.Groups.Clear();
                list.Columns.Clear();
                _images.Images.Clear();
                var textElements = elements.Where(t => !IsImageColumn(t.Column)).ToList();
                if (textElements.Count == 0) textElements = Columns.Where(c => c.Visible).Select(c => new TileViewItemElement { Column = c }).ToList();
                foreach (var t in textElements) list.Columns.Add(t.Column.Caption, 200);
                FitTiles();
                var groups = new Dictionary<string, ListViewGroup>();
                list.ShowGroups = ColumnSet.GroupColumn != null;
                for (int h = 0; h < RowCount; h++)
                {
                    var texts = textElements.Select(t => GetRowCellDisplayText(h, t.Column)).ToList();
                    var item = new ListViewItem(texts.Count > 0 ? texts[0] : "") { Tag = h };
                    for (int i = 1; i < texts.Count; i++) item.SubItems.Add(texts[i]);
                    var img = elements.Where(t => IsImageColumn(t.Column)).Select(t => GetRowCellValue(h, t.Column)).OfType<Image>().FirstOrDefault();
                    if (img != null) { _images.Images.Add(img); item.ImageIndex = _images.Images.Count - 1; }
                    if (ColumnSet.GroupColumn != null)
                    {
                        string g = GetRowCellDisplayText(h, ColumnSet.GroupColumn);
                        if (!groups.TryGetValue(g, out var group)) { group = new ListViewGroup(g, g); groups[g] = group; list.Groups.Add(group); }
                        item.Group = group;
                    }
                    var tile = new TileViewItem(h, Appearance);
                    ItemCustomize?.Invoke(this, new TileViewItemCustomizeEventArgs(tile));
                    var a = tile.AppearanceItem.Normal;
                    if (!a.ForeColor.IsEmpty) item.ForeColor = a.ForeColor;
                    if (!a.BackColor.IsEmpty) item.BackColor = a.BackColor;
                    if (a.HasFont) item.Font = a.Font;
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
    }
}
