// Stand-in for DevExpress WinForms (paid, not served): the table view, shown in a virtual-mode Windows Forms
// DataGridView: one grid column per visible column, cells read from and written to the rows, custom drawing and
// clicks handed to the code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, RowCell, Row, RowIndicator, Column, ColumnButton, EmptyRow, GroupPanel }

    /// <summary>What is at a point of the grid.</summary>
    public class GridHitInfo
    {
        internal GridHitInfo(int rowHandle, Columns.GridColumn column, GridHitTest hitTest, Point point) { RowHandle = rowHandle; Column = column; HitTest = hitTest; HitPoint = point; }
        public int RowHandle { get; }
        public Columns.GridColumn Column { get; }
        public GridHitTest HitTest { get; }
        public Point HitPoint { get; }
    }

    public class GridRowInfo { internal GridRowInfo(int rowHandle) { RowHandle = rowHandle; } public int RowHandle { get; } }

    public class GridGroupRowInfo : GridRowInfo { internal GridGroupRowInfo(int rowHandle) : base(rowHandle) { } public string GroupText { get; set; } }

    /// <summary>The rows currently shown.</summary>
    public class GridViewInfo { internal GridViewInfo(List<GridRowInfo> rows) { RowsInfo = rows; } public List<GridRowInfo> RowsInfo { get; } }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class RowObjectCustomDrawEventArgs : EventArgs
    {
        public RowObjectCustomDrawEventArgs(DevExpress.Utils.Drawing.GraphicsCache cache, int rowHandle, Rectangle bounds, AppearanceObject appearance, object info)
        { Cache = cache; RowHandle = rowHandle; Bounds = bounds; Appearance = appearance; Info = info; }
        public DevExpress.Utils.Drawing.GraphicsCache Cache { get; }
        public Graphics Graphics => Cache?.Graphics;
        public int RowHandle { get; }
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public object Info { get; }
        public bool Handled { get; set; }
        internal Action DefaultPainter { get; set; }
        /// <summary>Draws the element as the view would (background and border); the view then does not draw it again.</summary>
        public void DefaultDraw() { DefaultPainter?.Invoke(); Handled = true; }
    }

    public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class RowIndicatorCustomDrawEventArgs : EventArgs
    {
        public RowIndicatorCustomDrawEventArgs(DevExpress.Utils.Drawing.GraphicsCache cache, int rowHandle, Rectangle bounds, AppearanceObject appearance, IndicatorObjectInfoArgs info)
        { Cache = cache; RowHandle = rowHandle; Bounds = bounds; Appearance = appearance; Info = info; }
        public DevExpress.Utils.Drawing.GraphicsCache Cache { get; }
        public Graphics Graphics => Cache.Graphics;
        public int RowHandle { get; }
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public IndicatorObjectInfoArgs Info { get; }
        public bool Handled { get; set; }
    }

    public delegate void RowIndicatorCustomDrawEventHandler(object sender, RowIndicatorCustomDrawEventArgs e);

    public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

    public class GridOptionsView : ViewOptions
    {
        private bool _indicator = true, _headers = true;
        private bool _footer;
        public bool ShowGroupPanel { get; set; } = true;
        /// <summary>Shows the footer strip under the rows (drawn through GridView.CustomDrawFooter).</summary>
        public bool ShowFooter { get => _footer; set { _footer = value; OnChanged(); } }
        public bool ShowIndicator { get => _indicator; set { _indicator = value; OnChanged(); } }
        public bool ShowColumnHeaders { get => _headers; set { _headers = value; OnChanged(); } }
        public DefaultBoolean ShowHorizontalLines { get; set; }
        public DefaultBoolean ShowVerticalLines { get; set; }
        public DefaultBoolean ShowPreviewRowLines { get; set; }
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool ShowViewCaption { get; set; }
        public bool ColumnAutoWidth { get; set; } = true;
        public bool RowAutoHeight { get; set; }
        public DefaultBoolean ColumnHeaderAutoHeight { get; set; }
        public bool AllowHtmlDrawHeaders { get; set; }
    }

    public class GridViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
        public AppearanceObject ViewCaption { get; } = new AppearanceObject();
    }

    public class RowClickEventArgs : MouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, int rowHandle) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public bool Handled { get; set; }
    }

    public class RowCellClickEventArgs : MouseEventArgs
    {
        public RowCellClickEventArgs(MouseEventArgs e, int rowHandle, GridColumn column, object cellValue) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        { RowHandle = rowHandle; Column = column; CellValue = cellValue; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public bool Handled { get; set; }
    }

    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance) { RowHandle = rowHandle; Column = column; Appearance = appearance; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }

    public class CustomColumnDataEventArgs : EventArgs
    {
        internal CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row, object value, bool isGetData)
        { Column = column; ListSourceRowIndex = listSourceRowIndex; Row = row; Value = value; IsGetData = isGetData; }
        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public object Row { get; }
        public object Value { get; set; }
        public bool IsGetData { get; }
    }

    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);
    public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);
    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    public class GridView : ColumnView
    {
        private DataGridView _grid;
        private List<GridColumn> _shown = new List<GridColumn>();
        private bool _typedFromData;
        private readonly Dictionary<int, GroupRow> _groups = new Dictionary<int, GroupRow>();
        private readonly List<int> _display = new List<int>();
        private readonly HashSet<string> _expanded = new HashSet<string>();

        private class GroupRow
        {
            public int Handle, Level, FirstData, DataCount;
            public GridColumn Column;
            public object Value;
            public string Key, Text;
            public List<int> Children = new List<int>();
        }

        public GridView() { OptionsView.Changed += (s, e) => ShowRows(); }
        public GridView(GridControl grid) : this() { GridControl = grid; }

        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public StyleFormatConditionCollection FormatConditions { get; } = new StyleFormatConditionCollection();
        public GridFormatRuleCollection FormatRules { get; } = new GridFormatRuleCollection();
        public OptionsDetail OptionsDetail { get; } = new OptionsDetail();
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public string ViewCaption { get; set; }
        public int RowHeight { get; set; } = -1;
        public int IndicatorWidth { get; set; } = -1;
        public int GroupRowHeight { get; set; } = -1;
        public int DetailHeight { get; set; } = 350;
        public int ViewCaptionHeight { get; set; } = -1;
        public int PreviewIndent { get; set; } = -1;
        public int LevelIndent { get; set; } = -1;
        public int FooterPanelHeight { get; set; } = -1;
        public int FixedLineWidth { get; set; } = 2;
        public int ColumnPanelRowHeight { get; set; } = -1;

        public event RowClickEventHandler RowClick;
        public event RowCellClickEventHandler RowCellClick;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event RowCellStyleEventHandler RowCellStyle;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator;
        public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
        /// <summary>Draws the footer strip shown under the rows when OptionsView.ShowFooter is set.</summary>
        public event RowObjectCustomDrawEventHandler CustomDrawFooter;
        public event EventHandler TopRowChanged;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        public event DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler ValidatingEditor;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event RowStyleEventHandler RowStyle;
        /// <summary>Raised when the number of shown rows changes.</summary>
        public event EventHandler RowCountChanged;
        private int _lastRowCount;

        /// <summary>The appearances as painted: the ones set, else the grid's colours.</summary>
        public GridViewAppearances PaintAppearance
        {
            get
            {
                // Colours left unset come from Windows system colours here, while DevExpress takes
                // the painted appearances from the current skin.
                var p = new GridViewAppearances();
                void Fill(AppearanceObject target, AppearanceObject set, Color back, Color fore)
                {
                    target.Assign(set);
                    if (set.BackColor.IsEmpty) target.BackColor = back;
                    if (set.ForeColor.IsEmpty) target.ForeColor = fore;
                }
                Fill(p.Row, Appearance.Row, SystemColors.Window, SystemColors.WindowText);
                Fill(p.FocusedRow, Appearance.FocusedRow, SystemColors.Highlight, SystemColors.HighlightText);
                Fill(p.SelectedRow, Appearance.SelectedRow, SystemColors.Highlight, SystemColors.HighlightText);
                Fill(p.Empty, Appearance.Empty, SystemColors.Window, SystemColors.WindowText);
                Fill(p.ViewCaption, Appearance.ViewCaption, SystemColors.Control, SystemColors.ControlText);
                return p;
            }
        }

        protected override bool AutoPopulates => true;

        internal bool RaiseUnboundData(GridColumn column, object row, object value, bool get, out object result)
        {
            result = null;
            if (CustomUnboundColumnData == null || column.UnboundType == UnboundColumnType.Bound) return false;
            var e = new CustomColumnDataEventArgs(column, SourceList?.IndexOf(row) ?? -1, row, value, get);
            CustomUnboundColumnData(this, e);
            result = e.Value;
            return true;
        }

        #region groups
        private List<GridColumn> GroupedColumns() => Columns.Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex).ToList();
        protected override IEnumerable<string> GroupFields() => GroupedColumns().Select(c => c.SortFieldName);
        protected override bool IsGroupHandle(int rowHandle) => _groups.ContainsKey(rowHandle);
        protected override int ToDataHandle(int rowHandle) => _groups.TryGetValue(rowHandle, out var g) ? g.FirstData : rowHandle;

        /// <summary>True for a group row (rows grouped by the columns with GroupIndex, e.g. after column.Group()).</summary>
        public bool IsGroupRow(int rowHandle) => _groups.ContainsKey(rowHandle);
        public int GetChildRowCount(int rowHandle) => _groups.TryGetValue(rowHandle, out var g) ? g.Children.Count : 0;
        public int GetChildRowHandle(int rowHandle, int childIndex) => _groups.TryGetValue(rowHandle, out var g) && childIndex >= 0 && childIndex < g.Children.Count ? g.Children[childIndex] : GridControl.InvalidRowHandle;
        /// <summary>The group value of a group row; for a data row, its value in the first grouped column.</summary>
        public object GetGroupRowValue(int rowHandle)
        {
            if (_groups.TryGetValue(rowHandle, out var g)) return g.Value;
            var column = GroupedColumns().FirstOrDefault();
            return column == null || !IsDataRow(rowHandle) ? null : GetRowCellValue(rowHandle, column);
        }
        /// <summary>The first data row of a group row.</summary>
        public int GetDataRowHandleByGroupRowHandle(int groupRowHandle) => _groups.TryGetValue(groupRowHandle, out var g) ? g.FirstData : groupRowHandle;
        public bool GetRowExpanded(int rowHandle) => _groups.TryGetValue(rowHandle, out var g) && _expanded.Contains(g.Key);

        public void SetRowExpanded(int rowHandle, bool expanded)
        {
            if (!_groups.TryGetValue(rowHandle, out var g)) return;
            if (expanded) _expanded.Add(g.Key); else _expanded.Remove(g.Key);
            ShowRows();
        }

        public void ExpandAllGroups() { foreach (var g in _groups.Values) _expanded.Add(g.Key); ShowRows(); }
        public void CollapseAllGroups() { _expanded.Clear(); ShowRows(); }

        private void BuildGroups()
        {
            _groups.Clear();
            _display.Clear();
            var cols = GroupedColumns();
            if (cols.Count == 0) { for (int h = 0; h < RowCount; h++) _display.Add(h); return; }
            int next = -1;
            List<int> Build(int from, int to, int level, string key)
            {
                if (level == cols.Count) return Enumerable.Range(from, to - from).ToList();
                var result = new List<int>();
                for (int i = from; i < to;)
                {
                    object v = GetRowCellValue(i, cols[level]);
                    int j = i + 1;
                    while (j < to && Equals(GetRowCellValue(j, cols[level]), v)) j++;
                    var g = new GroupRow { Handle = next--, Level = level, Column = cols[level], Value = v, FirstData = i, DataCount = j - i, Key = key + "\u0001" + v };
                    _groups[g.Handle] = g;
                    g.Children = Build(i, j, level + 1, g.Key);
                    result.Add(g.Handle);
                    i = j;
                }
                return result;
            }
            void Flatten(IEnumerable<int> handles)
            {
                foreach (int h in handles)
                {
                    _display.Add(h);
                    if (_groups.TryGetValue(h, out var g) && _expanded.Contains(g.Key)) Flatten(g.Children);
                }
            }
            Flatten(Build(0, RowCount, 0, ""));
        }

        /// <summary>Text of a group row: "Caption: value (count)", or what CustomDrawGroupRow sets.</summary>
        private string GroupText(GroupRow g)
        {
            if (g.Text != null) return g.Text;
            var info = new ViewInfo.GridGroupRowInfo(g.Handle) { GroupText = g.Column.Caption + ": " + GetRowCellDisplayText(g.FirstData, g.Column) + " (" + g.DataCount + ")" };
            // CustomDrawGroupRow is raised once per group only to get its text, with no graphics
            // cache and empty bounds, and the text is then kept until the groups are rebuilt;
            // DevExpress raises it on each paint of the row with a real cache to draw on.
            CustomDrawGroupRow?.Invoke(this, new RowObjectCustomDrawEventArgs(null, g.Handle, Rectangle.Empty, new AppearanceObject(), info));
            return g.Text = info.GroupText ?? "";
        }

        #region footer
        private Panel _footer;

        /// <summary>Docks the footer strip at the bottom of the grid control while OptionsView.ShowFooter is set.</summary>
        private void ShowFooterPanel()
        {
            if (_footer == null && (!OptionsView.ShowFooter || GridControl == null)) return;
            if (_footer == null)
            {
                _footer = new Panel { Dock = DockStyle.Bottom };
                _footer.Paint += (s, e) => PaintFooter(e.Graphics, _footer.ClientRectangle);
            }
            _footer.Height = FooterPanelHeight > 0 ? FooterPanelHeight : _grid.RowTemplate.Height + 4;
            if (GridControl != null && _footer.Parent != GridControl) { GridControl.Controls.Add(_footer); _footer.SendToBack(); }
            _footer.Visible = OptionsView.ShowFooter;
            _footer.Invalidate();
        }

        /// <summary>Paints the footer: CustomDrawFooter, else the plain strip (background and top border).</summary>
        private void PaintFooter(Graphics graphics, Rectangle bounds)
        {
            // The footer never shows the columns' Summary items in this stub, only the plain strip
            // or what CustomDrawFooter paints; DevExpress draws column summaries in the footer.
            var appearance = new AppearanceObject { BackColor = SystemColors.Control, ForeColor = SystemColors.ControlText, Font = _grid.Font };
            using (var cache = new GraphicsCache(graphics))
            {
                void Default() { cache.FillRectangle(cache.GetSolidBrush(appearance.BackColor), bounds); graphics.DrawLine(SystemPens.ControlDark, bounds.Left, bounds.Top, bounds.Right, bounds.Top); }
                var args = new RowObjectCustomDrawEventArgs(cache, GridControl.InvalidRowHandle, bounds, appearance, null) { DefaultPainter = Default };
                CustomDrawFooter?.Invoke(this, args);
                if (!args.Handled) Default();
            }
        }
        #endregion

        private int HandleAt(int displayIndex) => displayIndex >= 0 && displayIndex < _display.Count ? _display[displayIndex] : GridControl.InvalidRowHandle;
        private int DisplayIndexOf(int rowHandle) => _display.IndexOf(rowHandle);
        #endregion

        #region view info
        /// <summary>The first row shown at the top of the grid.</summary>
        public int TopRowIndex
        {
            get => _grid != null && _grid.RowCount > 0 ? Math.Max(0, _grid.FirstDisplayedScrollingRowIndex) : 0;
            set { if (_grid != null && value >= 0 && value < _grid.RowCount) _grid.FirstDisplayedScrollingRowIndex = value; }
        }

        public ViewInfo.GridViewInfo GetViewInfo()
        {
            // The returned info lists only the rows on screen; the DevExpress GridViewInfo also
            // carries the layout of columns, cells and panels.
            int first = TopRowIndex, count = _grid == null ? 0 : _grid.DisplayedRowCount(true);
            var rows = new List<ViewInfo.GridRowInfo>();
            for (int i = first; i < Math.Min(_display.Count, first + count); i++)
                rows.Add(IsGroupRow(_display[i]) ? new ViewInfo.GridGroupRowInfo(_display[i]) : new ViewInfo.GridRowInfo(_display[i]));
            return new ViewInfo.GridViewInfo(rows);
        }

        /// <summary>What is at a point of the grid control.</summary>
        public ViewInfo.GridHitInfo CalcHitInfo(Point pt)
        {
            // Only cells, the row indicator and column headers are told apart, and a cell of a
            // group row gives RowCell with the group's handle; any other point, such as the empty
            // area under the rows, gives None, where DevExpress reports finer areas such as
            // EmptyRow.
            var g = (DataGridView)ViewControl;
            var hit = g.HitTest(pt.X - g.Left, pt.Y - g.Top);
            var col = hit.ColumnIndex >= 0 && hit.ColumnIndex < _shown.Count ? _shown[hit.ColumnIndex] : null;
            switch (hit.Type)
            {
                case DataGridViewHitTestType.Cell: return new ViewInfo.GridHitInfo(HandleAt(hit.RowIndex), col, ViewInfo.GridHitTest.RowCell, pt);
                case DataGridViewHitTestType.RowHeader: return new ViewInfo.GridHitInfo(HandleAt(hit.RowIndex), null, ViewInfo.GridHitTest.RowIndicator, pt);
                case DataGridViewHitTestType.ColumnHeader: return new ViewInfo.GridHitInfo(GridControl.InvalidRowHandle, col, ViewInfo.GridHitTest.Column, pt);
                default: return new ViewInfo.GridHitInfo(GridControl.InvalidRowHandle, null, ViewInfo.GridHitTest.None, pt);
            }
        }

        public ViewInfo.GridHitInfo CalcHitInfo(int x, int y) => CalcHitInfo(new Point(x, y));
        #endregion

        protected internal override Control ViewControl
        {
            get
            {
                if (_grid != null) return _grid;
                _grid = new DataGridView
                {
                    VirtualMode = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false,
                    SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoGenerateColumns = false, BackgroundColor = SystemColors.Window,
                    EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2
                };
                _grid.CellValueNeeded += (s, e) => e.Value = CellValue(e.RowIndex, e.ColumnIndex);
                _grid.CellValuePushed += (s, e) => { int h = HandleAt(e.RowIndex); if (e.ColumnIndex < _shown.Count && IsDataRow(h)) SetRowCellValue(h, _shown[e.ColumnIndex], e.Value); };
                _grid.CurrentCellDirtyStateChanged += (s, e) => { if (_grid.CurrentCell is DataGridViewCheckBoxCell) _grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
                _grid.SelectionChanged += (s, e) =>
                {
                    if (Syncing) return;
                    var sel = _grid.SelectedRows.Cast<DataGridViewRow>().Select(r => HandleAt(r.Index)).ToList();
                    OnUserSelection(sel, HandleAt(_grid.CurrentCell?.RowIndex ?? -1));
                };
                _grid.CurrentCellChanged += (s, e) =>
                {
                    if (Syncing || _grid.CurrentCell == null) return;
                    FocusedColumn = _grid.CurrentCell.ColumnIndex < _shown.Count ? _shown[_grid.CurrentCell.ColumnIndex] : null;
                };
                _grid.CellMouseClick += (s, e) =>
                {
                    if (e.Button == MouseButtons.Right && e.ColumnIndex >= 0)
                    {
                        var r = _grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                        PopupMenuShowing?.Invoke(this, new PopupMenuShowingEventArgs(e.RowIndex < 0 ? GridMenuType.Column : GridMenuType.Row, HandleAt(e.RowIndex), new Point(r.X + e.X, r.Y + e.Y)));
                    }
                    if (e.RowIndex < 0) { if (e.ColumnIndex >= 0 && e.Button == MouseButtons.Left) SortBy(e.ColumnIndex); return; }
                    int h = HandleAt(e.RowIndex);
                    var col = e.ColumnIndex >= 0 && e.ColumnIndex < _shown.Count ? _shown[e.ColumnIndex] : null;
                    if (IsGroupRow(h) && e.ColumnIndex == 0 && e.X < 18) SetRowExpanded(h, !GetRowExpanded(h));
                    if (col?.ColumnEdit is DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit be && IsDataRow(h)) PressCellButton(be, h, col);
                    RowCellClick?.Invoke(this, new RowCellClickEventArgs(e, h, col, GetRowCellValue(h, col)));
                    RowClick?.Invoke(this, new RowClickEventArgs(e, h));
                };
                _grid.CellMouseDoubleClick += (s, e) =>
                {
                    if (e.RowIndex < 0) return;
                    int h = HandleAt(e.RowIndex);
                    var me = new MouseEventArgs(e.Button, 2, e.X, e.Y, e.Delta);
                    var col = e.ColumnIndex >= 0 && e.ColumnIndex < _shown.Count ? _shown[e.ColumnIndex] : null;
                    RowCellClick?.Invoke(this, new RowCellClickEventArgs(me, h, col, GetRowCellValue(h, col)));
                    RowClick?.Invoke(this, new RowClickEventArgs(me, h));
                    if (IsGroupRow(h)) SetRowExpanded(h, !GetRowExpanded(h));
                };
                _grid.CellMouseDown += (s, e) =>
                {
                    int h = HandleAt(e.RowIndex);
                    if (e.RowIndex >= 0 && e.Button == MouseButtons.Right && !IsRowSelected(h)) FocusedRowHandle = h;
                };
                _grid.CellPainting += OnCellPainting;
                _grid.CellFormatting += (s, e) =>
                {
                    int h = HandleAt(e.RowIndex);
                    if (e.RowIndex < 0 || e.ColumnIndex >= _shown.Count) return;
                    if (IsGroupRow(h)) { e.CellStyle.Font = new Font(_grid.Font, FontStyle.Bold); e.CellStyle.BackColor = SystemColors.Control; return; }
                    var a = new AppearanceObject();
                    a.Assign(_shown[e.ColumnIndex].AppearanceCell);
                    // Only format conditions of the Expression kind take effect here; DevExpress
                    // also applies value comparisons such as Equal, Between and Greater.
                    foreach (var fc in FormatConditions)
                        if (fc.Enabled && (fc.ApplyToRow || fc.Column == _shown[e.ColumnIndex]) && fc.Condition == FormatConditionEnum.Expression
                            && ExpressionEvaluator.Matches(fc.Expression, f => GetRowCellValue(h, f))) a.Assign(fc.Appearance);
                    foreach (var fr in FormatRules)
                        if (fr.Enabled && fr.Appearance != null && (fr.ApplyToRow || (fr.ColumnApplyTo ?? fr.Column) == _shown[e.ColumnIndex])
                            && ExpressionEvaluator.Matches(fr.Expression, f => GetRowCellValue(h, f))) a.Assign(fr.Appearance);
                    // RowStyle is raised for every cell, each time with a fresh appearance for
                    // that cell alone, where DevExpress raises it once per row.
                    RowStyle?.Invoke(this, new RowStyleEventArgs(h, a));
                    RowCellStyle?.Invoke(this, new RowCellStyleEventArgs(h, _shown[e.ColumnIndex], a));
                    if (!a.ForeColor.IsEmpty) e.CellStyle.ForeColor = a.ForeColor;
                    if (!a.BackColor.IsEmpty) e.CellStyle.BackColor = a.BackColor;
                    if (a.HasFont) e.CellStyle.Font = a.Font;
                };
                _grid.CellBeginEdit += (s, e) =>
                {
                    int h = HandleAt(e.RowIndex);
                    if (e.ColumnIndex < 0 || e.ColumnIndex >= _shown.Count || !IsDataRow(h)) return;
                    var args = new CustomRowCellEditEventArgs(h, _shown[e.ColumnIndex], _shown[e.ColumnIndex].ColumnEdit);
                    // The editor a handler puts into RepositoryItem is never read back, so the
                    // cell keeps the DataGridView editor; in DevExpress that item becomes the
                    // cell's editor, and the event is also raised when cells are drawn.
                    CustomRowCellEdit?.Invoke(this, args);
                };
                _grid.CellValidating += (s, e) =>
                {
                    if (ValidatingEditor == null || !_grid.IsCurrentCellInEditMode || e.ColumnIndex >= _shown.Count) return;
                    var args = new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs(e.FormattedValue);
                    ValidatingEditor(this, args);
                    _grid.Rows[e.RowIndex].ErrorText = args.Valid ? "" : args.ErrorText;
                    // A Value changed by the handler is not written back, and the handler is given
                    // the cell's formatted value rather than the stored one; in DevExpress the
                    // handler's Value becomes the value saved to the row.
                    e.Cancel = !args.Valid;
                };
                _grid.DataError += (s, e) => e.ThrowException = false;
                _grid.Scroll += (s, e) => { if (e.ScrollOrientation == ScrollOrientation.VerticalScroll) TopRowChanged?.Invoke(this, EventArgs.Empty); };
                _grid.RowPostPaint += (s, e) =>
                {
                    if (CustomDrawRowIndicator == null || !_grid.RowHeadersVisible) return;
                    int h = HandleAt(e.RowIndex);
                    var info = new IndicatorObjectInfoArgs();
                    var bounds = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, _grid.RowHeadersWidth, e.RowBounds.Height);
                    var appearance = new AppearanceObject();
                    using (var cache = new GraphicsCache(e.Graphics))
                    {
                        var args = new RowIndicatorCustomDrawEventArgs(cache, h, bounds, appearance, info);
                        CustomDrawRowIndicator(this, args);
                        // The default row header is already painted before the handler runs, so
                        // Handled only stops DisplayText from being drawn; in DevExpress Handled
                        // skips the default indicator painting altogether.
                        if (args.Handled || string.IsNullOrEmpty(info.DisplayText)) return;
                        var flags = appearance.TextOptions.HAlignment == HorzAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Right;
                        TextRenderer.DrawText(e.Graphics, info.DisplayText, _grid.Font, bounds, _grid.ForeColor, flags | TextFormatFlags.VerticalCenter);
                    }
                };
                HookControl(_grid);
                return _grid;
            }
        }

        private readonly Dictionary<DevExpress.XtraEditors.Repository.RepositoryItem, DevExpress.XtraEditors.BaseEdit> _cellEditors = new Dictionary<DevExpress.XtraEditors.Repository.RepositoryItem, DevExpress.XtraEditors.BaseEdit>();

        /// <summary>A click on a button cell presses the editor's first button (with the cell's value in the editor).</summary>
        private void PressCellButton(DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit item, int rowHandle, GridColumn column)
        {
            if (!_cellEditors.TryGetValue(item, out var editor)) _cellEditors[item] = editor = DevExpress.XtraEditors.BaseEdit.CreateEditor(item);
            FocusedRowHandle = rowHandle;
            FocusedColumn = column;
            editor.EditValue = GetRowCellValue(rowHandle, column);
            // The first visible, enabled button is pressed wherever in the cell the click fell;
            // DevExpress presses the button under the mouse.
            var button = item.Buttons.FirstOrDefault(b => b.Visible && b.Enabled);
            if (button != null) (editor as DevExpress.XtraEditors.ButtonEdit)?.PerformClick(button);
        }

        private object CellValue(int displayIndex, int col)
        {
            int h = HandleAt(displayIndex);
            if (col >= _shown.Count || !IsValidRowHandle(h)) return null;
            var cell = _grid.Columns[col];
            if (_groups.TryGetValue(h, out var g))
            {
                if (cell is DataGridViewImageColumn || cell is DataGridViewCheckBoxColumn) return null;
                return col == 0 ? new string(' ', g.Level * 3) + (GetRowExpanded(h) ? "▼ " : "▶ ") + GroupText(g) : "";
            }
            var column = _shown[col];
            if (cell is DataGridViewImageColumn) return GetRowCellValue(h, column) as Image;
            if (cell is DataGridViewCheckBoxColumn) { var v = GetRowCellValue(h, column); return v is bool b ? b : Equals(v, (column.ColumnEdit as RepositoryItemCheckEdit)?.ValueChecked); }
            if (cell is DataGridViewButtonColumn) return ((RepositoryItemButtonEdit)column.ColumnEdit).Buttons.FirstOrDefault()?.Caption ?? GetRowCellDisplayText(h, column);
            return GetRowCellDisplayText(h, column);
        }

        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            int h = HandleAt(e.RowIndex);
            if (CustomDrawCell == null || e.RowIndex < 0 || e.ColumnIndex < 0 || e.ColumnIndex >= _shown.Count || !IsDataRow(h)) return;
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            // The background is painted before the handler runs and cannot be suppressed, and
            // Handled only stops the content; in DevExpress a handler that sets Handled draws the
            // whole cell itself.
            e.PaintBackground(e.ClipBounds, selected);
            var appearance = new AppearanceObject();
            appearance.Assign(_shown[e.ColumnIndex].AppearanceCell);
            appearance.ForeColor = selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor;
            appearance.Font = e.CellStyle.Font;
            using (var cache = new GraphicsCache(e.Graphics))
            {
                var args = new RowCellCustomDrawEventArgs(cache, e.CellBounds, appearance, _shown[e.ColumnIndex], h,
                    GetRowCellValue(h, _shown[e.ColumnIndex]), Convert.ToString(e.FormattedValue));
                CustomDrawCell(this, args);
                if (!args.Handled) e.PaintContent(e.ClipBounds);
            }
            e.Handled = true;
        }

        private void SortBy(int columnIndex)
        {
            var col = _shown[columnIndex];
            if (!OptionsCustomization.AllowSort || col.OptionsColumn.AllowSort == DefaultBoolean.False) return;
            // A left header click always sorts by this column alone, switching between ascending
            // and descending; the DevExpress Shift-click that adds a sort column and Ctrl-click
            // that clears the sort are not handled.
            var order = col.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            Syncing = true;
            try { SortInfo.Clear(); foreach (var c in Columns) if (c != col) c.SortOrder = ColumnSortOrder.None; }
            finally { Syncing = false; }
            col.SortOrder = order;
        }

        protected override void ShowRows()
        {
            var grid = (DataGridView)ViewControl;
            BuildGroups();
            Syncing = true;
            try
            {
                var shown = Columns.Where(c => c.Visible && c.GroupIndex < 0).OrderBy(c => c.VisibleIndex).ToList();
                if (!shown.SequenceEqual(_shown) || grid.Columns.Count != shown.Count || (!_typedFromData && RowCount > 0))
                {
                    _typedFromData = RowCount > 0;
                    grid.RowCount = 0;
                    grid.Columns.Clear();
                    _shown = shown;
                    foreach (var c in shown) grid.Columns.Add(CreateGridColumn(c));
                }
                for (int i = 0; i < shown.Count; i++)
                {
                    var gc = grid.Columns[i];
                    gc.HeaderText = shown[i].Caption;
                    gc.ReadOnly = !OptionsBehavior.Editable || OptionsBehavior.ReadOnly || !shown[i].OptionsColumn.AllowEdit || shown[i].OptionsColumn.ReadOnly;
                    gc.SortMode = DataGridViewColumnSortMode.Programmatic;
                    // Only left-fixed columns are frozen; a column fixed to the right scrolls with
                    // the others in this stub, while DevExpress pins it to the right edge.
                    if (shown[i].Fixed == FixedStyle.Left) gc.Frozen = true;
                    gc.HeaderCell.SortGlyphDirection = shown[i].SortOrder == ColumnSortOrder.Ascending ? SortOrder.Ascending : shown[i].SortOrder == ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.None;
                }
                grid.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
                grid.RowHeadersVisible = OptionsView.ShowIndicator;
                if (IndicatorWidth > 0) grid.RowHeadersWidth = Math.Max(4, IndicatorWidth);
                grid.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
                grid.ReadOnly = !OptionsBehavior.Editable || OptionsBehavior.ReadOnly;
                grid.MultiSelect = OptionsSelection.MultiSelect;
                grid.RowCount = shown.Count == 0 ? 0 : _display.Count; // no columns, no rows to show
                grid.Invalidate();
            }
            finally { Syncing = false; }
            ShowSelection();
            ShowFooterPanel();
            if (_lastRowCount != RowCount) { _lastRowCount = RowCount; RowCountChanged?.Invoke(this, EventArgs.Empty); }
        }

        private DataGridViewColumn CreateGridColumn(GridColumn c)
        {
            DataGridViewColumn gc;
            object sample = RowCount > 0 ? GetRowCellValue(0, c) : null;
            var be = c.ColumnEdit as RepositoryItemButtonEdit;
            // An editor not picked out by these tests, such as a combo box, lookup or date editor,
            // gets a plain text cell here, while DevExpress shows that repository item's own
            // editor in the cell.
            if (c.ColumnEdit is RepositoryItemCheckEdit || sample is bool) gc = new DataGridViewCheckBoxColumn();
            else if (IsImageColumn(c)) gc = new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Zoom };
            else if (be != null && be.TextEditStyle != DevExpress.XtraEditors.Controls.TextEditStyles.Standard && !(be is RepositoryItemPopupBase)) gc = new DataGridViewButtonColumn();
            else gc = new DataGridViewTextBoxColumn();
            gc.Name = c.FieldName;
            gc.Width = Math.Max(c.MinWidth, c.Width);
            gc.MinimumWidth = Math.Max(2, c.MinWidth);
            if (c.MaxWidth > 0 && c.MaxWidth < 10000) gc.Width = Math.Min(gc.Width, c.MaxWidth);
            c.BestFitRequested -= OnBestFit;
            c.BestFitRequested += OnBestFit;
            return gc;
        }

        private void OnBestFit(object sender, EventArgs e)
        {
            int i = _shown.IndexOf((GridColumn)sender);
            if (_grid != null && i >= 0 && i < _grid.Columns.Count) _grid.AutoResizeColumn(i, DataGridViewAutoSizeColumnMode.AllCells);
        }

        protected override void ShowSelection()
        {
            if (_grid == null) return;
            Syncing = true;
            try
            {
                _grid.MultiSelect = OptionsSelection.MultiSelect;
                int focused = DisplayIndexOf(FocusedRowHandle);
                if (focused >= 0 && focused < _grid.RowCount && _grid.Columns.Count > 0)
                {
                    int col = _grid.CurrentCell?.ColumnIndex ?? 0;
                    if (_grid.Columns[col].Visible) _grid.CurrentCell = _grid.Rows[focused].Cells[col];
                }
                else if (_grid.CurrentCell != null && focused < 0) _grid.CurrentCell = null;
                foreach (DataGridViewRow r in _grid.Rows) r.Selected = IsRowSelected(HandleAt(r.Index));
            }
            catch (InvalidOperationException) { }
            finally { Syncing = false; }
        }

        public override void ShowEditor() { if (_grid?.CurrentCell != null) _grid.BeginEdit(true); }
        public void BestFitColumns() => _grid?.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        public void BestFitColumns(bool fast) => BestFitColumns();
    }
}
