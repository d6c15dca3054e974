// Stand-in for DevExpress WinForms (paid, not served): the grid views' common part. A view reads the rows of its
// GridControl's DataSource (lists, DataTables, binding lists), filters them by the find text, sorts them, and keeps
// the focused and selected rows; each kind of view shows them in its own Windows Forms control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>
    /// Builds grid views over a GridControl's data source. The option classes hold settings, and a
    /// few of their setters raise Changed so that a ColumnView can redraw. BaseView links a view to
    /// its grid and relays the inner control's keyboard and mouse events. ColumnView turns the
    /// source into a list, filters it by the find text and the active filter, and sorts it by group
    /// fields, then SortInfo, then column sort orders; it keeps focus and selection by row object
    /// across each RefreshData. Derived views draw the rows and the selection through ShowRows and
    /// ShowSelection, and BeginUpdate defers RefreshData until the matching EndUpdate.
    /// </summary>
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public class ViewOptions
    {
        internal event EventHandler Changed;
        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public class ColumnViewOptionsBehavior : ViewOptions
    {
        private bool _editable = true, _readOnly;
        public bool Editable { get => _editable; set { _editable = value; OnChanged(); } }
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; OnChanged(); } }
        public bool AutoPopulateColumns { get; set; } = true;
        public bool AllowPartialRedrawOnScrolling { get; set; }
        public DefaultBoolean AllowGroupExpandAnimation { get; set; }
        public DevExpress.XtraEditors.ExpressionEditorMode UnboundColumnExpressionEditorMode { get; set; }
    }

    public class ColumnViewOptionsFind : ViewOptions
    {
        public string FindNullPrompt { get; set; } = "";
        public bool ShowClearButton { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowFindButton { get; set; } = true;
        public bool SearchInPreview { get; set; }
        public bool ClearFindOnClose { get; set; } = true;
        public bool AlwaysVisible { get; set; }
    }

    public class ColumnViewOptionsSelection : ViewOptions
    {
        private bool _multi;
        public bool MultiSelect { get => _multi; set { _multi = value; OnChanged(); } }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool InvertSelection { get; set; }
        public bool AllowMarqueeSelection { get; set; }
        public DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode MultiSelectMode { get; set; }
        public DevExpress.XtraGrid.Views.WinExplorer.IconItemSelectionMode ItemSelectionMode { get; set; }
    }

    public class ColumnViewOptionsFilter : ViewOptions
    {
        public bool AllowFilterEditor { get; set; } = true;
    }

    public class ColumnViewOptionsCustomization : ViewOptions
    {
        public bool AllowSort { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
    }

    public class ViewPrintOptions { public bool PrintGroupFooter { get; set; } = true; }
    public class OptionsDetail { public bool EnableMasterViewMode { get; set; } = true; }
    public class ViewEditFormOptions { public bool AllowHtmlCaptions { get; set; } }

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(int rowHandle, GridColumn column, object value, string displayText, int listSourceRowIndex)
        { RowHandle = rowHandle; Column = column; Value = value; DisplayText = displayText; ListSourceRowIndex = listSourceRowIndex; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
        public int ListSourceRowIndex { get; }
    }

    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    /// <summary>Cell drawing handed to the code: draw on Graphics/Cache within Bounds and set Handled.</summary>
    public class RowCellCustomDrawEventArgs : EventArgs
    {
        public RowCellCustomDrawEventArgs(DevExpress.Utils.Drawing.GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, GridColumn column, int rowHandle, object cellValue, string displayText)
        { Cache = cache; Bounds = bounds; Appearance = appearance; Column = column; RowHandle = rowHandle; CellValue = cellValue; DisplayText = displayText; }
        public DevExpress.Utils.Drawing.GraphicsCache Cache { get; }
        public Graphics Graphics => Cache.Graphics;
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public GridColumn Column { get; }
        public int RowHandle { get; }
        public object CellValue { get; }
        public string DisplayText { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    /// <summary>A view of a GridControl's data.</summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl _grid;

        public GridControl GridControl
        {
            get => _grid;
            set { _grid = value; if (value != null && !value.ViewCollection.Contains(this)) value.ViewCollection.Add(this); }
        }

        public string Name { get; set; }
        public object Tag { get; set; }
        public BorderStyles BorderStyle { get; set; }
        public virtual object DataSource => _grid?.DataSource;
        public abstract int RowCount { get; }
        public bool IsVisible => _grid != null && _grid.MainView == this;
        public bool IsLoading { get; private set; }

        public event EventHandler DataSourceChanged;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event EventHandler Click;
        public event EventHandler DoubleClick;

        /// <summary>The Windows Forms control that shows this view inside the grid.</summary>
        protected internal abstract Control ViewControl { get; }

        /// <summary>Re-reads the rows from the data source and shows them.</summary>
        public abstract void RefreshData();
        public virtual void LayoutChanged() => RefreshData();
        public virtual void BeginUpdate() { }
        public virtual void EndUpdate() => RefreshData();

        internal void OnGridDataSourceChanged()
        {
            RefreshData();
            DataSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Wires the inner control's keyboard and mouse events to the view's and grid's events.</summary>
        protected void HookControl(Control c)
        {
            c.KeyDown += (s, e) => { KeyDown?.Invoke(this, e); if (!e.Handled) _grid?.RaiseKeyDown(e); };
            c.KeyUp += (s, e) => KeyUp?.Invoke(this, e);
            c.KeyPress += (s, e) => KeyPress?.Invoke(this, e);
            c.MouseDown += (s, e) => MouseDown?.Invoke(this, e);
            c.MouseUp += (s, e) => MouseUp?.Invoke(this, e);
            c.MouseMove += (s, e) =>
            {
                MouseMove?.Invoke(this, e);
                if (_grid?.ToolTipController != null) _grid.ToolTipController.ProcessMouseMove(_grid, c, new Point(e.X + c.Left, e.Y + c.Top));
            };
            c.Click += (s, e) => Click?.Invoke(this, e);
            c.DoubleClick += (s, e) => DoubleClick?.Invoke(this, e);
        }

        public void BeginInit() { IsLoading = true; }
        public void EndInit() { IsLoading = false; }
    }

    /// <summary>A view with columns: rows in display order, row handles 0..RowCount-1, focus and selection.</summary>
    public abstract class ColumnView : BaseView
    {
        public const int InvalidRowHandle = GridControl.InvalidRowHandle;
        private readonly List<object> _rows = new List<object>();
        private IList _source;
        private int _focused = InvalidRowHandle;
        private readonly SortedSet<int> _selected = new SortedSet<int>();
        private string _findText = "";
        private int _updating;
        protected bool Syncing;

        protected ColumnView()
        {
            Columns = new GridColumnCollection(this);
            Columns.CollectionChanged += (s, e) => { if (!Syncing) OnColumnsChanged(); };
            SortInfo = new GridColumnSortInfoCollection();
            SortInfo.CollectionChanged += (s, e) => { if (!Syncing) RefreshData(); };
            OptionsSelection.Changed += (s, e) => OnSelectionOptionsChanged();
            OptionsBehavior.Changed += (s, e) => OnColumnsChanged();
        }

        public GridColumnCollection Columns { get; }
        public GridColumnSortInfoCollection SortInfo { get; }
        public ColumnViewOptionsBehavior OptionsBehavior { get; } = new ColumnViewOptionsBehavior();
        public ColumnViewOptionsFind OptionsFind { get; } = new ColumnViewOptionsFind();
        public ColumnViewOptionsSelection OptionsSelection { get; } = new ColumnViewOptionsSelection();
        public ColumnViewOptionsFilter OptionsFilter { get; } = new ColumnViewOptionsFilter();
        public ColumnViewOptionsCustomization OptionsCustomization { get; } = new ColumnViewOptionsCustomization();
        public ViewPrintOptions OptionsPrint { get; } = new ViewPrintOptions();
        public ViewEditFormOptions OptionsEditForm { get; } = new ViewEditFormOptions();
        public int GroupCount { get; set; }
        private string _filter = "";
        public bool ActiveFilterEnabled { get; set; } = true;

        /// <summary>Filter expression ("[Field] = value"); rows that do not satisfy it are hidden.</summary>
        public string ActiveFilterString { get => _filter; set { _filter = value ?? ""; RefreshData(); ColumnFilterChanged?.Invoke(this, EventArgs.Empty); } }
        public GridColumn FocusedColumn { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CellValueChangedEventHandler CellValueChanging;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event EventHandler ColumnFilterChanged;

        public override int RowCount => _rows.Count;

        /// <summary>Writes the shown rows to an Excel 97-2003 (.xls) or Excel (.xlsx) workbook.</summary>
        public void ExportToXls(string filePath) => DevExpress.XtraPrinting.GridExport.Write(this, filePath, false, DevExpress.XtraPrinting.TextExportMode.Value);
        public void ExportToXlsx(string filePath) => ExportToXlsx(filePath, new DevExpress.XtraPrinting.XlsxExportOptions());
        public void ExportToXlsx(string filePath, DevExpress.XtraPrinting.XlsxExportOptions options) => DevExpress.XtraPrinting.GridExport.Write(this, filePath, true, options.TextExportMode);
        public int SelectedRowsCount => _selected.Count;
        /// <summary>The rows shown (filtered and sorted), in display order.</summary>
        public CurrencyDataController DataController => new CurrencyDataController(() => new ArrayList(_rows));
        /// <summary>Writes the shown rows as tab-separated text: a line of column captions, then a line per row.</summary>
        public void ExportToText(string filePath) => DevExpress.XtraPrinting.GridExport.WriteText(this, filePath);
        public IList SourceList => _source;

        #region rows
        public bool IsValidRowHandle(int rowHandle) => (rowHandle >= 0 && rowHandle < _rows.Count) || IsGroupHandle(rowHandle);
        public bool IsDataRow(int rowHandle) => rowHandle >= 0 && rowHandle < _rows.Count;

        /// <summary>The row of a handle; for a group row, its first data row.</summary>
        public object GetRow(int rowHandle) { int h = ToDataHandle(rowHandle); return h >= 0 && h < _rows.Count ? _rows[h] : null; }

        /// <summary>True for the (negative) handle of a group row.</summary>
        protected virtual bool IsGroupHandle(int rowHandle) => false;
        /// <summary>The first data row handle of a group row (the handle itself for data rows).</summary>
        protected virtual int ToDataHandle(int rowHandle) => rowHandle;
        public object GetFocusedRow() => GetRow(_focused);
        public int GetFocusedDataSourceRowIndex() => GetDataSourceRowIndex(_focused);
        public int GetDataSourceRowIndex(int rowHandle) => _source == null || !IsDataRow(rowHandle) ? -1 : _source.IndexOf(_rows[rowHandle]);
        public int GetRowHandle(int dataSourceIndex) => _source == null || dataSourceIndex < 0 || dataSourceIndex >= _source.Count ? InvalidRowHandle : _rows.IndexOf(_source[dataSourceIndex]);

        public object GetRowCellValue(int rowHandle, string fieldName) => GetValue(GetRow(rowHandle), fieldName);
        public object GetRowCellValue(int rowHandle, GridColumn column) => column == null ? null : GetRowCellValue(rowHandle, column.FieldName);
        public object GetFocusedRowCellValue(string fieldName) => GetRowCellValue(_focused, fieldName);
        /// <summary>The value of the focused cell (focused row, focused column).</summary>
        public object GetFocusedValue() => GetFocusedRowCellValue(FocusedColumn);
        public object GetFocusedRowCellValue(GridColumn column) => GetRowCellValue(_focused, column);
        public string GetRowCellDisplayText(int rowHandle, string fieldName) => GetRowCellDisplayText(rowHandle, Columns[fieldName] ?? new GridColumn { FieldName = fieldName });

        /// <summary>The cell's text: the column's editor or format, then CustomColumnDisplayText.</summary>
        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            if (column == null) return "";
            object value = GetRowCellValue(rowHandle, column);
            string text = value is Image ? "" : column.ColumnEdit != null ? column.ColumnEdit.GetDisplayText(value) : column.DisplayFormat.GetDisplayText(value);
            if (CustomColumnDisplayText == null) return text;
            var e = new CustomColumnDisplayTextEventArgs(rowHandle, column, value, text, GetDataSourceRowIndex(rowHandle));
            CustomColumnDisplayText(this, e);
            return e.DisplayText;
        }

        public void SetRowCellValue(int rowHandle, string fieldName, object value) => SetRowCellValue(rowHandle, Columns[fieldName] ?? new GridColumn { FieldName = fieldName }, value);

        /// <summary>Writes the value into the row's property (or DataRow column) and raises CellValueChanged.</summary>
        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            object row = GetRow(rowHandle);
            if (row == null || column == null) return;
            // This stub raises CellValueChanging for values set from code, unlike DevExpress,
            // which raises it only while a user edits a cell in its editor; both raise
            // CellValueChanged for SetRowCellValue.
            CellValueChanging?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
            var pd = FindProperty(row, column.FieldName);
            if (pd != null && !pd.IsReadOnly) pd.SetValue(row, ConvertTo(value, pd.PropertyType));
            else column.SetUnboundValue(row, value);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
            RefreshRow(rowHandle);
        }

        public void SetFocusedRowCellValue(string fieldName, object value) => SetRowCellValue(_focused, fieldName, value);
        public void SetFocusedRowCellValue(GridColumn column, object value) => SetRowCellValue(_focused, column, value);

        /// <summary>True when the column's values are pictures (judged from the first row).</summary>
        internal bool IsImageColumn(GridColumn column)
        {
            var t = column == null || RowCount == 0 ? null : FindProperty(GetRow(0), column.FieldName)?.PropertyType;
            return t != null ? typeof(Image).IsAssignableFrom(t) : GetRowCellValue(0, column) is Image;
        }

        internal static PropertyDescriptor FindProperty(object row, string field)
        {
            if (row == null || string.IsNullOrEmpty(field)) return null;
            var props = TypeDescriptor.GetProperties(row);
            return props.Find(field, false) ?? props.Find(field, true);
        }

        internal object GetValue(object row, string field)
        {
            if (row == null || string.IsNullOrEmpty(field)) return null;
            var pd = FindProperty(row, field);
            if (pd != null) { var v = pd.GetValue(row); return v == DBNull.Value ? null : v; }
            if (field == SimpleColumn && IsSimpleValue(row.GetType())) return row;
            var column = Columns[field];
            return column?.GetUnboundValue(this, row);
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || value == DBNull.Value) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsInstanceOfType(value)) return value;
            if (t.IsEnum) return value is string s ? Enum.Parse(t, s) : Enum.ToObject(t, value);
            try { return Convert.ChangeType(value, t); } catch (Exception) { return TypeDescriptor.GetConverter(t).ConvertFrom(value); }
        }
        #endregion

        #region data
        /// <summary>The rows of a data source: an IListSource (DataTable, DataSet's first table), an IList or any IEnumerable.</summary>
        internal static IList ResolveList(object dataSource, string dataMember = null)
        {
            if (dataSource == null) return null;
            if (dataSource is DataSet ds) return ds.Tables.Count == 0 ? null : (string.IsNullOrEmpty(dataMember) ? ds.Tables[0] : ds.Tables[dataMember]).DefaultView;
            if (dataSource is IListSource ls) return ls.GetList();
            if (dataSource is IList list) return list;
            if (dataSource is IEnumerable e) return e.Cast<object>().ToList();
            return new[] { dataSource };
        }

        public override void RefreshData()
        {
            if (_updating > 0) return;
            object focusedRow = GetFocusedRow();
            var selectedRows = _selected.Select(GetRow).ToList();
            // Only the grid's main view holds rows: its other views (a level template, a view switched away) show none.
            _source = IsVisible ? ResolveList(GridControl.DataSource, GridControl.DataMember) : null;
            _rows.Clear();
            if (_source != null)
            {
                if (Columns.Count == 0 && OptionsBehavior.AutoPopulateColumns && AutoPopulates) PopulateColumns();
                IEnumerable<object> rows = _source.Cast<object>();
                if (!string.IsNullOrEmpty(_findText)) rows = rows.Where(MatchesFind);
                if (ActiveFilterEnabled && !string.IsNullOrWhiteSpace(_filter)) rows = rows.Where(r => ExpressionEvaluator.Matches(_filter, f => GetValue(r, f))).ToList();
                _rows.AddRange(Sort(rows));
            }
            _selected.Clear();
            foreach (var r in selectedRows) { int h = _rows.IndexOf(r); if (h >= 0) _selected.Add(h); }
            int prev = _focused;
            _focused = focusedRow != null ? _rows.IndexOf(focusedRow) : prev;
            if (!IsDataRow(_focused)) _focused = _rows.Count > 0 ? Math.Min(Math.Max(prev, 0), _rows.Count - 1) : InvalidRowHandle;
            if (_focused != InvalidRowHandle && _selected.Count == 0 && !OptionsSelection.MultiSelect) _selected.Add(_focused);
            ShowRows();
            if (prev != _focused) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, _focused));
        }

        public override void BeginUpdate() => _updating++;
        public override void EndUpdate() { if (_updating > 0) _updating--; RefreshData(); }

        /// <summary>True when the view makes columns for a data source that has none (the table view).</summary>
        protected virtual bool AutoPopulates => false;

        /// <summary>Creates one column per property of the data source's rows.</summary>
        public void PopulateColumns()
        {
            var list = ResolveList(GridControl?.DataSource, GridControl?.DataMember);
            if (list == null) return;
            PropertyDescriptorCollection props = list is ITypedList tl ? tl.GetItemProperties(null)
                : list.Count > 0 ? TypeDescriptor.GetProperties(list[0]) : ListBindingHelper.GetListItemProperties(list);
            Type itemType = list is ITypedList ? null : list.Count > 0 ? list[0]?.GetType() : ListBindingHelper.GetListItemType(list);
            Syncing = true;
            try
            {
                Columns.Clear();
                int i = 0;
                // A list of plain values (strings, numbers) shows the values themselves in one column.
                if (itemType != null && IsSimpleValue(itemType)) { Columns.Add(new GridColumn { FieldName = SimpleColumn, Caption = SimpleColumn, Visible = true, VisibleIndex = i++ }); props = PropertyDescriptorCollection.Empty; }
                foreach (PropertyDescriptor p in props)
                    if (p.IsBrowsable) Columns.Add(new GridColumn { FieldName = p.Name, Caption = p.DisplayName, Visible = true, VisibleIndex = i++ });
            }
            finally { Syncing = false; }
            OnColumnsChanged();
        }

        private IEnumerable<object> Sort(IEnumerable<object> rows)
        {
            var keys = new List<KeyValuePair<string, bool>>();
            foreach (var f in GroupFields()) keys.Add(new KeyValuePair<string, bool>(f, false));
            foreach (var s in SortInfo)
                if (s.Column != null && s.SortOrder != ColumnSortOrder.None) keys.Add(new KeyValuePair<string, bool>(s.Column.SortFieldName, s.SortOrder == ColumnSortOrder.Descending));
            foreach (var c in Columns)
                if (c.SortOrder != ColumnSortOrder.None && !SortInfo.Any(s => s.Column == c)) keys.Add(new KeyValuePair<string, bool>(c.SortFieldName, c.SortOrder == ColumnSortOrder.Descending));
            if (keys.Count == 0) return rows;
            IOrderedEnumerable<object> ordered = null;
            foreach (var k in keys)
            {
                string field = k.Key;
                Func<object, object> key = r => GetValue(r, field);
                ordered = ordered == null
                    ? (k.Value ? rows.OrderByDescending(key, ValueComparer.Instance) : rows.OrderBy(key, ValueComparer.Instance))
                    : (k.Value ? ordered.ThenByDescending(key, ValueComparer.Instance) : ordered.ThenBy(key, ValueComparer.Instance));
            }
            return ordered;
        }

        private const string SimpleColumn = "Column";
        private static bool IsSimpleValue(Type t) => t.IsPrimitive || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime);

        /// <summary>Fields the view groups by (first in the order).</summary>
        protected virtual IEnumerable<string> GroupFields() => Enumerable.Empty<string>();

        private bool MatchesFind(object row)
        {
            var cols = Columns.Where(c => c.Visible).ToList();
            if (cols.Count == 0) cols = Columns.ToList();
            foreach (var c in cols)
            {
                object v = GetValue(row, c.FieldName);
                if (v is Image) continue;
                string text = c.DisplayFormat.GetDisplayText(v);
                if (text.IndexOf(_findText, StringComparison.CurrentCultureIgnoreCase) >= 0) return true;
            }
            return false;
        }

        public string FindFilterText
        {
            get => _findText;
            set { value = value ?? ""; if (_findText == value) return; _findText = value; RefreshData(); GridControl?.SyncFindPanel(this); }
        }

        public void ShowFindPanel() => GridControl?.ShowFindPanel(this);
        public void HideFindPanel() => GridControl?.HideFindPanel();

        /// <summary>Removes the selected rows from the data source (a list or a DataView).</summary>
        public virtual void DeleteSelectedRows()
        {
            var rows = _selected.Select(GetRow).Where(r => r != null).ToList();
            DeleteRows(rows);
        }

        public void DeleteRow(int rowHandle) { var r = GetRow(rowHandle); if (r != null) DeleteRows(new List<object> { r }); }

        private void DeleteRows(List<object> rows)
        {
            if (_source == null || rows.Count == 0) return;
            foreach (var r in rows)
            {
                if (r is DataRowView drv) drv.Delete();
                else if (!_source.IsReadOnly && !_source.IsFixedSize) _source.Remove(r);
            }
            _selected.Clear();
            RefreshData();
        }

        public void RefreshRow(int rowHandle) => ShowRows();

        /// <summary>Focuses the next row.</summary>
        public void MoveNext() { if (IsDataRow(_focused + 1)) FocusedRowHandle = _focused + 1; }
        #endregion

        #region focus and selection
        public int FocusedRowHandle
        {
            get => _focused;
            set
            {
                if (value != InvalidRowHandle && !IsValidRowHandle(value)) value = _rows.Count == 0 ? InvalidRowHandle : Math.Max(0, Math.Min(value, _rows.Count - 1));
                int prev = _focused;
                _focused = value;
                _selected.Clear();
                if (value != InvalidRowHandle) _selected.Add(value);
                ShowSelection();
                if (prev != value) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, value));
                RaiseSelectionChanged();
            }
        }

        public void FocusInvalidRow() => FocusedRowHandle = InvalidRowHandle;
        public int[] GetSelectedRows() => _selected.ToArray();
        public bool IsRowSelected(int rowHandle) => _selected.Contains(rowHandle);

        public void SelectRow(int rowHandle)
        {
            if (!IsValidRowHandle(rowHandle)) return;
            if (!OptionsSelection.MultiSelect) { FocusedRowHandle = rowHandle; return; }
            if (_selected.Add(rowHandle)) { ShowSelection(); RaiseSelectionChanged(); }
        }

        public void UnselectRow(int rowHandle) { if (_selected.Remove(rowHandle)) { ShowSelection(); RaiseSelectionChanged(); } }
        public void SelectRange(int startRowHandle, int endRowHandle) { for (int i = Math.Min(startRowHandle, endRowHandle); i <= Math.Max(startRowHandle, endRowHandle); i++) SelectRow(i); }

        public void SelectAll()
        {
            if (!OptionsSelection.MultiSelect) return;
            for (int i = 0; i < _rows.Count; i++) _selected.Add(i);
            ShowSelection();
            RaiseSelectionChanged();
        }

        public void ClearSelection()
        {
            if (_selected.Count == 0) return;
            _selected.Clear();
            ShowSelection();
            RaiseSelectionChanged();
        }

        /// <summary>Called by the inner control when the user changed the selection or focus.</summary>
        protected void OnUserSelection(IEnumerable<int> selected, int focused)
        {
            var set = new SortedSet<int>(selected.Where(IsValidRowHandle));
            int prev = _focused;
            bool changed = !set.SetEquals(_selected);
            _selected.Clear();
            _selected.UnionWith(set);
            if (focused != InvalidRowHandle && IsValidRowHandle(focused)) _focused = focused;
            if (prev != _focused) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, _focused));
            if (changed) RaiseSelectionChanged();
        }

        private void RaiseSelectionChanged() => SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        protected virtual void OnSelectionOptionsChanged() => ShowSelection();
        protected virtual void OnColumnsChanged() => ShowRows();

        /// <summary>Fills the inner control with the rows (handles 0..RowCount-1) and the selection.</summary>
        protected abstract void ShowRows();
        /// <summary>Shows the current selection and focus in the inner control.</summary>
        protected abstract void ShowSelection();

        /// <summary>
        /// This stub's empty body opens nothing, unlike DevExpress, which opens the in-place editor
        /// of the focused cell.
        /// </summary>
        public virtual void ShowEditor() { }
        #endregion
    }

    /// <summary>Orders cell values: nulls first, then by IComparable, else by text.</summary>
    internal class ValueComparer : IComparer<object>
    {
        public static readonly ValueComparer Instance = new ValueComparer();
        public int Compare(object x, object y)
        {
            if (x == null || x == DBNull.Value) return y == null || y == DBNull.Value ? 0 : -1;
            if (y == null || y == DBNull.Value) return 1;
            if (x.GetType() == y.GetType() && x is IComparable c) return c.CompareTo(y);
            if (IsNumber(x) && IsNumber(y)) return Convert.ToDouble(x).CompareTo(Convert.ToDouble(y));
            return string.Compare(Convert.ToString(x), Convert.ToString(y), StringComparison.CurrentCulture);
        }
        private static bool IsNumber(object o) => o is int || o is long || o is double || o is float || o is decimal || o is short || o is byte;
    }
}
