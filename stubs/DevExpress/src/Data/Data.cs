// Stand-in for DevExpress WinForms (paid, not served): data-controller types shared by the grids (sort order, summary
// kinds, selection change).
using System;
using System.ComponentModel;

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs() : this(CollectionChangeAction.Refresh, -1) { }
        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow) { Action = action; ControllerRow = controllerRow; }
        public CollectionChangeAction Action { get; }
        public int ControllerRow { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    /// <summary>The data behind a view: its rows after filtering and sorting.</summary>
    public class CurrencyDataController
    {
        private readonly Func<System.Collections.IList> _rows;
        internal CurrencyDataController(Func<System.Collections.IList> rows) { _rows = rows; }
        public System.Collections.IList GetAllFilteredAndSortedRows() => _rows();
    }
}
