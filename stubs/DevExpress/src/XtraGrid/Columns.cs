// Stand-in for DevExpress WinForms (paid, not served): grid columns (field, caption, visibility, order, sort, editor),
// sort infos and summaries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
    public enum FixedStyle { None, Left, Right }
    public enum FilterPopupMode { Default, List, CheckedList, Excel, DateSmart, DateAlt, Date }
    public enum ExcelFilterTextFilters { Default, TextFilters, AllFilters }

    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public DefaultBoolean AllowSort { get; set; }
        public bool FixedWidth { get; set; }
        public bool ReadOnly { get; set; }
        public bool ShowCaption { get; set; } = true;
    }

    public class OptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
        public FilterPopupMode FilterPopupMode { get; set; }
        public ExcelFilterTextFilters PopupExcelFilterTextFilters { get; set; }
    }

    public class OptionsColumnEditForm
    {
        public int VisibleIndex { get; set; }
        public int ColumnSpan { get; set; } = 1;
        public bool StartNewRow { get; set; }
        public bool UseEditorColRowSpan { get; set; } = true;
        public DefaultBoolean Visible { get; set; }
    }

    public class GridColumn
    {
        private string _caption = "", _fieldName = "";
        private bool _visible;
        private int _visibleIndex = -1, _width = 75;
        private ColumnSortOrder _sortOrder;
        private RepositoryItem _edit;
        private readonly ConditionalWeakTable<object, object[]> _unbound = new ConditionalWeakTable<object, object[]>();

        public ColumnView View { get; internal set; }
        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public string Caption { get => _caption; set { _caption = value ?? ""; Changed(); } }
        public string FieldName { get => _fieldName; set { _fieldName = value ?? ""; Changed(); } }
        public string FieldNameSortGroup { get; set; } = "";
        public bool Visible { get => _visible; set { _visible = value; if (value && _visibleIndex < 0) _visibleIndex = View?.Columns.Count ?? 0; Changed(); } }
        public int VisibleIndex { get => _visible ? _visibleIndex : -1; set { _visibleIndex = value; _visible = value >= 0; Changed(); } }
        public int Width { get => _width; set { _width = value; Changed(); } }
        public int MinWidth { get; set; } = 20;
        public int MaxWidth { get; set; }
        public int AbsoluteIndex => View?.Columns.IndexOf(this) ?? -1;
        public string ToolTip { get; set; }
        /// <summary>Left: the column stays in place while the others scroll.</summary>
        public FixedStyle Fixed { get; set; }
        public ColumnSortOrder SortOrder { get => _sortOrder; set { _sortOrder = value; View?.RefreshData(); } }
        private int _groupIndex = -1;
        public int GroupIndex { get => _groupIndex; set { _groupIndex = value; View?.RefreshData(); } }

        /// <summary>Groups the view's rows by this column (after the columns already grouped).</summary>
        public void Group() { if (_groupIndex < 0) GroupIndex = View == null ? 0 : View.Columns.Count(c => c.GroupIndex >= 0); }
        public void UnGroup() => GroupIndex = -1;
        public RepositoryItem ColumnEdit { get => _edit; set { _edit = value; Changed(); } }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public UnboundColumnType UnboundType { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public OptionsColumnEditForm OptionsEditForm { get; } = new OptionsColumnEditForm();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public GridColumnSummaryItemCollection Summary { get; } = new GridColumnSummaryItemCollection();

        internal string SortFieldName => string.IsNullOrEmpty(FieldNameSortGroup) ? FieldName : FieldNameSortGroup;
        internal event EventHandler LayoutChanged;
        private void Changed() => LayoutChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>Sizes the column to its widest text.</summary>
        public void BestFit() => BestFitRequested?.Invoke(this, EventArgs.Empty);
        internal event EventHandler BestFitRequested;

        /// <summary>Value of an unbound column (asked through the view's CustomUnboundColumnData, else the stored one).</summary>
        internal object GetUnboundValue(ColumnView view, object row)
        {
            if (view is Views.Grid.GridView gv && gv.RaiseUnboundData(this, row, null, true, out var v)) return v;
            return _unbound.TryGetValue(row, out var box) ? box[0] : null;
        }

        internal void SetUnboundValue(object row, object value)
        {
            if (View is Views.Grid.GridView gv && gv.RaiseUnboundData(this, row, value, false, out _)) return;
            // Without a CustomUnboundColumnData handler, or for a column whose UnboundType is
            // Bound, this stub keeps the set value itself, one per row object, and reads it back
            // later; the DevExpress grid stores no unbound values and leaves that to the handler.
            _unbound.Remove(row);
            _unbound.Add(row, new[] { value });
        }

        public override string ToString() => string.IsNullOrEmpty(_caption) ? _fieldName : _caption;
    }

    public class TileViewColumn : GridColumn { }

    public class GridColumnCollection : DXCollection<GridColumn>
    {
        private readonly ColumnView _view;
        public GridColumnCollection(ColumnView view)
        {
            _view = view;
            ItemAdded = c => { c.View = _view; c.LayoutChanged += (s, e) => OnChanged(); };
        }

        public GridColumn this[string fieldName]
        {
            get
            {
                foreach (var c in this) if (c.FieldName == fieldName) return c;
                foreach (var c in this) if (string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase)) return c;
                return null;
            }
        }

        public GridColumn ColumnByName(string name) { foreach (var c in this) if (c.Name == name) return c; return null; }
        public GridColumn AddField(string fieldName) { var c = new GridColumn { FieldName = fieldName, Caption = fieldName }; Add(c); return c; }
        public GridColumn AddVisible(string fieldName) => AddVisible(fieldName, fieldName);
        public GridColumn AddVisible(string fieldName, string caption) { var c = new GridColumn { FieldName = fieldName, Caption = caption, Visible = true }; Add(c); return c; }
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
        public GridColumn Column { get; }
        public ColumnSortOrder SortOrder { get; }
    }

    /// <summary>
    /// This stub's collection adds no members of its own; the DevExpress class also has
    /// ClearAndAddRange, which replaces the whole sort list in one call.
    /// </summary>
    public class GridColumnSortInfoCollection : DXCollection<GridColumnSortInfo>
    {
    }
}

namespace DevExpress.XtraGrid
{
    public class GridSummaryItem
    {
        public GridSummaryItem() { }
        public GridSummaryItem(SummaryItemType summaryType, string fieldName, string displayFormat) { SummaryType = summaryType; FieldName = fieldName; DisplayFormat = displayFormat; }
        public SummaryItemType SummaryType { get; set; }
        public string FieldName { get; set; }
        public string DisplayFormat { get; set; }
        public object Tag { get; set; }
    }

    public class GridColumnSummaryItem : GridSummaryItem
    {
        public GridColumnSummaryItem() { }
        public GridColumnSummaryItem(SummaryItemType summaryType) { SummaryType = summaryType; }
        public GridColumnSummaryItem(SummaryItemType summaryType, string fieldName, string displayFormat) : base(summaryType, fieldName, displayFormat) { }
    }

    public class GridColumnSummaryItemCollection : DXCollection<GridSummaryItem> { }
}
