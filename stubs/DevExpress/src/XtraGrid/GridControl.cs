// Stand-in for DevExpress WinForms (paid, not served): the grid control. It holds the data source and its views; the
// main view's Windows Forms control fills it; the find panel filters the rows by text.
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Controls;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public class GridLevelNode
    {
        public BaseView LevelTemplate { get; set; }
        public string RelationName { get; set; }
        public GridLevelNodeCollection Nodes { get; } = new GridLevelNodeCollection();
    }

    public class GridLevelNodeCollection : DXCollection<GridLevelNode> { }

    public class GridLevelTree
    {
        public GridLevelNodeCollection Nodes { get; } = new GridLevelNodeCollection();
    }

    public class ViewRepositoryCollection : DXCollection<BaseView> { }

    /// <summary>The navigator bar under the grid; the stand-in keeps its settings only.</summary>
    public class ControlNavigator
    {
        public Padding Margin { get; set; }
        public bool AllowDrop { get; set; }
        public NavigatorButtonsTextLocation TextLocation { get; set; }
        public string TextStringFormat { get; set; }
        public DataNavigatorButtons Buttons { get; } = new DataNavigatorButtons(new NavigatorCustomButtons());
        public event NavigatorButtonClickEventHandler ButtonClick;
        public void PerformClick(NavigatorButtonBase button) => ButtonClick?.Invoke(this, new NavigatorButtonClickEventArgs(button));
    }

    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = -2147483648;

        private object _dataSource;
        private IBindingList _bound;
        private BaseView _mainView;
        private FindControl _find;

        public GridControl() { ViewCollection.ItemAdded = v => { if (v.GridControl != this) v.GridControl = this; }; }

        public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();
        public GridLevelTree LevelTree { get; } = new GridLevelTree();
        public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();
        public bool UseEmbeddedNavigator { get; set; }
        public object MenuManager { get; set; }
        public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemCollection();
        public bool ShowOnlyPredefinedDetails { get; set; }
        public ToolTipController ToolTipController { get; set; }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public string DataMember { get; set; }
        /// <summary>
        /// FocusedView is always the main view in this stub; in DevExpress it is the view that has
        /// focus, which can be a detail view.
        /// </summary>
        public BaseView FocusedView => _mainView;
        public BaseView DefaultView => _mainView;

        /// <summary>The rows to show; list changes of a binding list (DataTable, BindingList) refresh the views.</summary>
        public object DataSource
        {
            get => _dataSource;
            set
            {
                if (_bound != null) _bound.ListChanged -= OnListChanged;
                _dataSource = value;
                _bound = ColumnView.ResolveList(value, DataMember) as IBindingList;
                if (_bound != null) _bound.ListChanged += OnListChanged;
                foreach (var v in ViewCollection.ToList()) v.OnGridDataSourceChanged();
                if (_mainView != null && !ViewCollection.Contains(_mainView)) _mainView.OnGridDataSourceChanged();
            }
        }

        /// <summary>Exports the main view's rows (see ColumnView.ExportToXls/ExportToXlsx).</summary>
        public void ExportToXls(string filePath) => (MainView as ColumnView)?.ExportToXls(filePath);
        public void ExportToXlsx(string filePath) => (MainView as ColumnView)?.ExportToXlsx(filePath);
        public void ExportToXlsx(string filePath, DevExpress.XtraPrinting.XlsxExportOptions options) => (MainView as ColumnView)?.ExportToXlsx(filePath, options);

        public BaseView MainView
        {
            get => _mainView;
            set
            {
                if (_mainView == value) return;
                if (_mainView != null) Controls.Remove(_mainView.ViewControl);
                _mainView = value;
                if (value == null) return;
                if (value.GridControl != this) value.GridControl = this;
                var c = value.ViewControl;
                c.Dock = DockStyle.Fill;
                Controls.Add(c);
                c.BringToFront();
                value.RefreshData();
            }
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged || e.ListChangedType == ListChangedType.ItemAdded ||
                e.ListChangedType == ListChangedType.ItemDeleted || e.ListChangedType == ListChangedType.Reset)
                RefreshDataSource();
        }

        /// <summary>Re-reads the rows of the data source into every view.</summary>
        public void RefreshDataSource()
        {
            foreach (var v in ViewCollection.ToList()) v.RefreshData();
        }

        public void BeginUpdate() => SuspendLayout();
        public void EndUpdate() { ResumeLayout(); RefreshDataSource(); }
        internal void RaiseKeyDown(KeyEventArgs e) => OnKeyDown(e);

        internal void ShowFindPanel(ColumnView view)
        {
            if (_find == null)
            {
                _find = new FindControl(view);
                Controls.Add(_find);
                _find.SendToBack();
            }
            _find.Visible = true;
        }

        internal void HideFindPanel() { if (_find != null) _find.Visible = false; }
        internal void SyncFindPanel(ColumnView view) => _find?.ShowText(view.FindFilterText);

        /// <summary>
        /// BeginInit and EndInit do nothing here; in DevExpress they hold back the grid's
        /// initialization and layout updates until EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Controls
{
    /// <summary>The find panel above the rows: its text filters the view.</summary>
    public class FindControl : Panel
    {
        private readonly TextBox _text = new TextBox { Dock = DockStyle.Fill };
        private bool _syncing;

        public FindControl(ColumnView view)
        {
            View = view;
            Dock = DockStyle.Top;
            Height = 28;
            Padding = new Padding(4);
            Controls.Add(_text);
            _text.TextChanged += (s, e) => { if (!_syncing) View.FindFilterText = _text.Text; };
        }

        public ColumnView View { get; }

        internal void ShowText(string text)
        {
            if (_text.Text == text) return;
            _syncing = true;
            try { _text.Text = text; } finally { _syncing = false; }
        }
    }
}
