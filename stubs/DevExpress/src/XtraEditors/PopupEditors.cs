// Stand-in for DevExpress WinForms (paid, not served): drop-down editors. The drop-down is a borderless window under
// the editor: a list (combo, lookup), a grid with a find box (search lookup), a tree (tree lookup) or check boxes
// (checked combo). EditValue is the picked value (the ValueMember of the picked row for lookups).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Win;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils.Win
{
    public interface IPopupControl
    {
        Form PopupWindow { get; }
        bool IsPopupOpen { get; }
    }
}

namespace DevExpress.XtraEditors.Popup
{
    /// <summary>The borderless drop-down window of a popup editor; it closes when it loses focus.</summary>
    public class PopupBaseForm : Form
    {
        public PopupBaseForm(PopupBaseEdit owner)
        {
            OwnerEdit = owner;
            // PopupSizeable is ignored: the drop-down gets a fixed border, while DevExpress lets
            // the user resize the drop-down when PopupSizeable is true.
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ControlBox = false;
            Text = "";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
            KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) owner.ClosePopup(); };
            Deactivate += (s, e) => { if (Visible) BeginInvoke((Action)(() => owner.ClosePopup())); };
        }

        public PopupBaseEdit OwnerEdit { get; }
    }

    public class PopupSearchLookUpEditForm : PopupBaseForm { public PopupSearchLookUpEditForm(PopupBaseEdit owner) : base(owner) { } }
}

namespace DevExpress.XtraGrid.Editors
{
    /// <summary>Content of a search lookup's drop-down: a find box with Find/Clear/Add buttons above the grid.</summary>
    public class SearchEditLookUpPopup : UserControl
    {
        public SearchEditLookUpPopup(XtraEditors.SearchLookUpEdit edit)
        {
            var p = edit.Properties;
            Grid = new GridControl { Dock = DockStyle.Fill };
            var view = p.PopupView;
            if (view.GridControl != null && view.GridControl != Grid) view.GridControl.ViewCollection.Remove(view);
            Grid.MainView = view;
            Grid.DataSource = p.DataSource;
            Layout = new DevExpress.XtraLayout.LayoutControl { Dock = DockStyle.Top, Height = 34, Name = "layoutControl" };
            FindText = new TextBox { Name = "teFind", Location = new Point(6, 6), Width = 200 };
            var btFind = new Button { Name = "btFind", Text = "查找", Location = new Point(212, 5), Width = 60 };
            var btClear = new Button { Name = "btClear", Text = "清除", Location = new Point(276, 5), Width = 60 };
            var btAddNew = new Button { Name = "btAddNew", Text = "新建", Location = new Point(340, 5), Width = 60, Visible = p.ShowAddNewButton };
            Layout.Controls.AddRange(new Control[] { FindText, btFind, btClear, btAddNew });
            FindText.TextChanged += (s, e) => view.FindFilterText = FindText.Text;
            btFind.Click += (s, e) => view.FindFilterText = FindText.Text;
            btClear.Click += (s, e) => { FindText.Text = ""; edit.EditValue = null; edit.ClosePopup(); };
            btAddNew.Click += (s, e) => { edit.ClosePopup(); p.RaiseAddNewValue(edit, new AddNewValueEventArgs()); };
            Controls.Add(Grid);
            Controls.Add(Layout);
            view.DoubleClick += OnPick;
            view.KeyDown += OnKey;
            Edit = edit;
        }

        /// <summary>Takes the view back before the grid disposes its control: the next drop-down shows the same view.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && Grid.MainView is Views.Base.BaseView view) { view.DoubleClick -= OnPick; view.KeyDown -= OnKey; Grid.MainView = null; Grid.ViewCollection.Remove(view); }
            base.Dispose(disposing);
        }

        public XtraEditors.SearchLookUpEdit Edit { get; }
        public GridControl Grid { get; }
        public new DevExpress.XtraLayout.LayoutControl Layout { get; }
        public TextBox FindText { get; }

        private void OnKey(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) OnPick(sender, e); }

        private void OnPick(object sender, EventArgs e)
        {
            var view = (Views.Base.ColumnView)Edit.Properties.PopupView;
            var row = view.GetFocusedRow();
            if (row == null) return;
            Edit.EditValue = Edit.Properties.GetKeyValue(row);
            Edit.ClosePopup();
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public class AddNewValueEventArgs : EventArgs
    {
        public object NewValue { get; set; }
        public bool Cancel { get; set; }
    }

    public delegate void AddNewValueEventHandler(object sender, AddNewValueEventArgs e);

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo() { }
        public LookUpColumnInfo(string fieldName) { FieldName = fieldName; Caption = fieldName; }
        public LookUpColumnInfo(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }
        public LookUpColumnInfo(string fieldName, string caption, int width) : this(fieldName, caption) { Width = width; }
        /// <summary>
        /// Only visible is kept. The format type, format string, alignment, sort order and sort
        /// permission are dropped, while DevExpress stores them as column properties.
        /// </summary>
        public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment, DevExpress.Data.ColumnSortOrder sortOrder, DefaultBoolean allowSort)
            : this(fieldName, caption, width) { Visible = visible; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; } = 20;
        public bool Visible { get; set; } = true;
    }

    public class LookUpColumnInfoCollection : DXCollection<LookUpColumnInfo> { }

    public class CheckedListBoxItem
    {
        public CheckedListBoxItem() { }
        public CheckedListBoxItem(object value) { Value = value; }
        public CheckedListBoxItem(object value, bool isChecked) : this(value) { CheckState = isChecked ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked; }
        public CheckedListBoxItem(object value, string description) : this(value) { Description = description; }
        public CheckedListBoxItem(object value, string description, System.Windows.Forms.CheckState checkState) : this(value, description) { CheckState = checkState; }
        public CheckedListBoxItem(object value, string description, System.Windows.Forms.CheckState checkState, bool enabled) : this(value, description, checkState) { Enabled = enabled; }
        public object Value { get; set; }
        public string Description { get; set; }
        public System.Windows.Forms.CheckState CheckState { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public override string ToString() => string.IsNullOrEmpty(Description) ? Convert.ToString(Value) : Description;
    }

    public class CheckedListBoxItemCollection : DXCollection<CheckedListBoxItem>
    {
        public CheckedListBoxItem Add(object value) { var i = new CheckedListBoxItem(value); Add(i); return i; }
        public CheckedListBoxItem Add(object value, string description) { var i = new CheckedListBoxItem(value, description); Add(i); return i; }
        public CheckedListBoxItem Add(object value, bool isChecked) { var i = new CheckedListBoxItem(value, isChecked); Add(i); return i; }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, Numeric, DateTime, RegEx, Simple, Regular }

    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public bool PopupSizeable { get; set; } = true;
        public Size PopupFormSize { get; set; }
        public int DropDownRows { get; set; } = 7;
        public event EventHandler Popup;
        public event EventHandler CloseUp;
        public event CancelEventHandler QueryPopUp;
        public event CancelEventHandler QueryCloseUp;
        internal bool RaiseQueryCloseUp(object sender) { var e = new CancelEventArgs(); QueryCloseUp?.Invoke(sender, e); return !e.Cancel; }
        internal void RaisePopup(object sender) => Popup?.Invoke(sender, EventArgs.Empty);
        internal void RaiseCloseUp(object sender) => CloseUp?.Invoke(sender, EventArgs.Empty);
        internal bool RaiseQueryPopUp(object sender) { var e = new CancelEventArgs(); QueryPopUp?.Invoke(sender, e); return !e.Cancel; }
    }

    /// <summary>Lookup settings: the rows (DataSource), the field shown (DisplayMember) and the field kept (ValueMember).</summary>
    public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
    {
        private object _dataSource;
        public object DataSource { get => _dataSource; set { _dataSource = value; OnChanged(); } }
        public string DisplayMember { get; set; } = "";
        public string ValueMember { get; set; } = "";
        public bool ShowAddNewButton { get; set; }
        public event AddNewValueEventHandler AddNewValue;
        internal void RaiseAddNewValue(object sender, AddNewValueEventArgs e) => AddNewValue?.Invoke(sender, e);

        internal IList Rows => DevExpress.XtraGrid.Views.Base.ColumnView.ResolveList(_dataSource) ?? new object[0];
        internal object GetKeyValue(object row) => string.IsNullOrEmpty(ValueMember) ? row : DevExpress.XtraTreeList.TreeList.GetRecordValue(row, ValueMember);
        internal string GetRowText(object row) => Convert.ToString(string.IsNullOrEmpty(DisplayMember) ? row : DevExpress.XtraTreeList.TreeList.GetRecordValue(row, DisplayMember));

        /// <summary>The data source row whose ValueMember equals the value.</summary>
        public object GetRowByKeyValue(object keyValue)
        {
            if (keyValue == null) return null;
            foreach (var r in Rows) { var k = GetKeyValue(r); if (Equals(k, keyValue) || (k != null && k.ToString() == keyValue.ToString())) return r; }
            return null;
        }

        public object GetKeyValueByDisplayText(string text) { foreach (var r in Rows) if (GetRowText(r) == text) return GetKeyValue(r); return null; }
        public override string GetDisplayText(object value) { var r = GetRowByKeyValue(value); return r == null ? (value == null ? "" : Convert.ToString(value)) : GetRowText(r); }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
    {
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
        public bool ShowHeader { get; set; } = true;
        public BestFitMode BestFitMode { get; set; }
        /// <summary>
        /// BestFitMode and SearchMode are stored but never read. Typed text picks a row only on
        /// Enter or on leaving the box, and only by exact display text, rather than through
        /// DevExpress auto-complete or filtering.
        /// </summary>
        public SearchMode SearchMode { get; set; }
    }

    public enum BestFitMode { None, BestFit, BestFitResizePopup }
    public enum SearchMode { AutoComplete, OnlyInPopup, AutoFilter, AutoSearch }

    public class RepositoryItemGridLookUpEditBase : RepositoryItemLookUpEditBase
    {
        private XtraGrid.Views.Grid.GridView _view;
        public XtraGrid.Views.Grid.GridView PopupView { get => _view ?? (_view = new XtraGrid.Views.Grid.GridView()); set => _view = value; }
        public XtraGrid.Views.Grid.GridView View => PopupView;
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
    }

    public class RepositoryItemSearchLookUpEdit : RepositoryItemGridLookUpEditBase { }
    public class RepositoryItemGridLookUpEdit : RepositoryItemGridLookUpEditBase { }

    public class RepositoryItemTreeListLookUpEdit : RepositoryItemLookUpEditBase
    {
        private DevExpress.XtraTreeList.TreeList _tree;
        public DevExpress.XtraTreeList.TreeList TreeList { get => _tree ?? (_tree = new DevExpress.XtraTreeList.TreeList()); set => _tree = value; }
    }

    public class RepositoryItemCollection : DXCollection<RepositoryItem> { }

    /// <summary>Check box items; EditValue is the checked values joined by the separator.</summary>
    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemPopupBase
    {
        public RepositoryItemCheckedComboBoxEdit() { Items.CollectionChanged += (s, e) => OnChanged(); }
        public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
        public char SeparatorChar { get; set; } = ',';
        /// <summary>
        /// No select-all item is added to the drop-down whatever this value is, while DevExpress
        /// shows one when it is true.
        /// </summary>
        public bool SelectAllItemVisible { get; set; } = true;
        /// <summary>
        /// DataSource, DisplayMember and ValueMember fill nothing here. The list and the edit value
        /// come from Items only, while DevExpress builds the items from a bound data source.
        /// </summary>
        public object DataSource { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public bool AllowMultiSelect { get; set; }
        public event ItemCheckEventHandler ItemCheck;
        internal void RaiseItemCheck(object sender, ItemCheckEventArgs e) => ItemCheck?.Invoke(sender, e);

        internal string CheckedText() => string.Join(SeparatorChar + " ", Items.Where(i => i.CheckState == System.Windows.Forms.CheckState.Checked).Select(i => Convert.ToString(i.Value)));

        /// <summary>Checks the items whose values are in the separated text.</summary>
        internal void CheckFrom(object editValue)
        {
            var parts = new HashSet<string>(Convert.ToString(editValue ?? "").Split(SeparatorChar).Select(s => s.Trim()).Where(s => s.Length > 0));
            foreach (var i in Items) i.CheckState = parts.Contains(Convert.ToString(i.Value)) ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
        }

        public override string GetDisplayText(object value) => Convert.ToString(value ?? "");
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public decimal Increment { get; set; } = 1;
        public bool IsFloatValue { get; set; } = true;
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 100;
        public int Step { get; set; } = 10;
        /// <summary>
        /// ShowTitle is never read and ProgressBarControl draws no text, while DevExpress shows the
        /// position as text over the bar when ShowTitle is true.
        /// </summary>
        public bool ShowTitle { get; set; }
        public bool PercentView { get; set; } = true;
        public override string GetDisplayText(object value) => Convert.ToString(value) + (PercentView ? "%" : "");
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>An editor with a drop-down window.</summary>
    public class PopupBaseEdit : ButtonEdit, IPopupControl
    {
        private Form _popup;

        protected PopupBaseEdit(RepositoryItemPopupBase properties) : base(properties) { }
        public new RepositoryItemPopupBase Properties => (RepositoryItemPopupBase)PropertiesCore;
        protected override IList<EditorButton> DefaultButtons { get; } = new[] { new EditorButton(ButtonPredefines.Combo) };
        public Form PopupWindow => _popup;
        public bool IsPopupOpen => _popup != null && _popup.Visible;
        public event EventHandler Popup;
        public event EventHandler CloseUp;

        protected override void OnButtonClick(ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == ButtonPredefines.Combo || e.Button.Kind == ButtonPredefines.DropDown) { if (IsPopupOpen) ClosePopup(); else ShowPopup(); }
        }

        /// <summary>Opens the drop-down window under the editor.</summary>
        public override void ShowPopup()
        {
            if (IsPopupOpen || !Properties.RaiseQueryPopUp(this)) return;
            _popup = CreatePopupForm();
            var content = CreatePopupContent();
            content.Dock = DockStyle.Fill;
            _popup.Controls.Add(content);
            var size = Properties.PopupFormSize;
            _popup.ClientSize = size.Width > 0 && size.Height > 0 ? size : new Size(Math.Max(Width, 240), Math.Max(120, PopupHeight));
            _popup.Location = IsHandleCreated ? PointToScreen(new Point(0, Height)) : Cursor.Position;
            _popup.Show(FindForm());
            Popup?.Invoke(this, EventArgs.Empty);
            Properties.RaisePopup(this);
        }

        /// <summary>
        /// QueryCloseUp is never raised here, so no handler can cancel the close, unlike
        /// DevExpress, where setting Cancel keeps the drop-down open.
        /// </summary>
        public override void ClosePopup()
        {
            var p = _popup;
            if (p == null) return;
            _popup = null;
            p.Close();
            p.Dispose();
            CloseUp?.Invoke(this, EventArgs.Empty);
            Properties.RaiseCloseUp(this);
        }

        protected virtual int PopupHeight => Properties.DropDownRows * 20 + 8;
        protected virtual Form CreatePopupForm() => new PopupBaseForm(this);
        protected virtual Control CreatePopupContent() => new Panel();
    }

    /// <summary>Drop-down list of Properties.Items; the text may also be typed unless the style forbids it.</summary>
    public class ComboBoxEdit : PopupBaseEdit
    {
        public ComboBoxEdit() : this(new RepositoryItemComboBox()) { }
        internal ComboBoxEdit(RepositoryItemComboBox properties) : base(properties) { }
        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)PropertiesCore;
        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;

        public int SelectedIndex
        {
            get => Properties.Items.IndexOf(EditValue);
            set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null;
        }

        public object SelectedItem { get => SelectedIndex >= 0 ? EditValue : null; set => EditValue = value; }

        /// <summary>Raised for each item of the drop-down list; the handler may change its appearance.</summary>
        public event ListBoxDrawItemEventHandler DrawItem;

        private void DrawListItem(ListBox list, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            var appearance = new AppearanceObject();
            var args = new ListBoxDrawItemEventArgs(e.Graphics, appearance, e.Bounds, list.Items[e.Index], e.Index, e.State);
            DrawItem?.Invoke(this, args);
            bool selected = (e.State & DrawItemState.Selected) != 0;
            Color back = !appearance.BackColor.IsEmpty && (!selected || !args.AllowDrawSkinBackground) ? appearance.BackColor : selected ? SystemColors.Highlight : list.BackColor;
            Color fore = !appearance.ForeColor.IsEmpty ? appearance.ForeColor : selected ? SystemColors.HighlightText : list.ForeColor;
            using (var b = new SolidBrush(back)) e.Graphics.FillRectangle(b, e.Bounds);
            TextRenderer.DrawText(e.Graphics, Convert.ToString(list.Items[e.Index]), list.Font, e.Bounds, fore, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseSelectedIndexChanged(this);
        }

        protected override Control CreatePopupContent()
        {
            var list = new ListBox { IntegralHeight = false };
            foreach (var i in Properties.Items) list.Items.Add(i);
            list.SelectedIndex = SelectedIndex;
            if (DrawItem != null)
            {
                list.DrawMode = DrawMode.OwnerDrawFixed;
                list.DrawItem += (s, e) => DrawListItem(list, e);
            }
            list.Click += (s, e) => { if (list.SelectedIndex >= 0) { SelectedIndex = list.SelectedIndex; ClosePopup(); } };
            return list;
        }
    }

    /// <summary>Shows the DisplayMember of the row whose ValueMember is EditValue; typing a display text picks its row.</summary>
    public class LookUpEditBase : PopupBaseEdit
    {
        private bool _showing;

        protected LookUpEditBase(RepositoryItemLookUpEditBase properties) : base(properties)
        {
            MaskBox.Leave += (s, e) => PickByText();
            MaskBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) PickByText(); };
        }

        public new RepositoryItemLookUpEditBase Properties => (RepositoryItemLookUpEditBase)PropertiesCore;

        private void PickByText()
        {
            if (_showing || Properties.TextEditStyle != TextEditStyles.Standard) return;
            var key = Properties.GetKeyValueByDisplayText(MaskBox.Text);
            if (key != null) EditValue = key; else UpdateView();
        }

        protected override void OnMaskTextChanged() { }
        protected override string GetViewText() => EditValue == null ? "" : Properties.GetDisplayText(EditValue);

        protected override void UpdateView()
        {
            _showing = true;
            try { base.UpdateView(); }
            finally { _showing = false; }
        }

        protected override void OnPropertiesChanged() { base.OnPropertiesChanged(); if (!_showing) UpdateView(); }
    }

    public class LookUpEdit : LookUpEditBase
    {
        public LookUpEdit() : this(new RepositoryItemLookUpEdit()) { }
        internal LookUpEdit(RepositoryItemLookUpEdit properties) : base(properties) { }
        public new RepositoryItemLookUpEdit Properties => (RepositoryItemLookUpEdit)PropertiesCore;

        protected override Control CreatePopupContent()
        {
            var list = new ListView { View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false, HeaderStyle = Properties.ShowHeader ? ColumnHeaderStyle.Nonclickable : ColumnHeaderStyle.None };
            var cols = Properties.Columns.Where(c => c.Visible).ToList();
            if (cols.Count == 0) cols.Add(new LookUpColumnInfo(Properties.DisplayMember, ""));
            // Each column gets an equal share of the editor width, at least 80 pixels, and
            // LookUpColumnInfo.Width is ignored, while DevExpress sizes lookup columns from it.
            foreach (var c in cols) list.Columns.Add(c.Caption ?? c.FieldName, Math.Max(80, Width / cols.Count));
            foreach (var r in Properties.Rows)
            {
                var item = new ListViewItem(cols.Select(c => Convert.ToString(string.IsNullOrEmpty(c.FieldName) ? r : DevExpress.XtraTreeList.TreeList.GetRecordValue(r, c.FieldName))).ToArray()) { Tag = r };
                item.Selected = Equals(Properties.GetKeyValue(r), EditValue);
                list.Items.Add(item);
            }
            list.ItemActivate += (s, e) => Pick(list);
            list.Click += (s, e) => Pick(list);
            return list;
        }

        private void Pick(ListView list)
        {
            if (list.SelectedItems.Count == 0) return;
            EditValue = Properties.GetKeyValue(list.SelectedItems[0].Tag);
            ClosePopup();
        }
    }

    /// <summary>Lookup whose drop-down is a grid (Properties.PopupView) with a find box.</summary>
    public class SearchLookUpEdit : LookUpEditBase
    {
        public SearchLookUpEdit() : this(new RepositoryItemSearchLookUpEdit()) { }
        internal SearchLookUpEdit(RepositoryItemSearchLookUpEdit properties) : base(properties) { }
        public new RepositoryItemSearchLookUpEdit Properties => (RepositoryItemSearchLookUpEdit)PropertiesCore;
        protected override int PopupHeight => 300;
        protected override Form CreatePopupForm() => new PopupSearchLookUpEditForm(this);
        protected override Control CreatePopupContent() => new DevExpress.XtraGrid.Editors.SearchEditLookUpPopup(this);
    }

    /// <summary>
    /// The base drop-down, an empty panel, is kept, so the grid of Properties.PopupView is never
    /// shown, unlike DevExpress, where the drop-down is that grid.
    /// </summary>
    public class GridLookUpEdit : LookUpEditBase
    {
        public GridLookUpEdit() : base(new RepositoryItemGridLookUpEdit()) { }
        public new RepositoryItemGridLookUpEdit Properties => (RepositoryItemGridLookUpEdit)PropertiesCore;
    }

    /// <summary>Lookup whose drop-down is a tree (Properties.TreeList) of the data source.</summary>
    public class TreeListLookUpEdit : LookUpEditBase
    {
        public TreeListLookUpEdit() : this(new RepositoryItemTreeListLookUpEdit()) { }
        internal TreeListLookUpEdit(RepositoryItemTreeListLookUpEdit properties) : base(properties) { }
        public new RepositoryItemTreeListLookUpEdit Properties => (RepositoryItemTreeListLookUpEdit)PropertiesCore;
        protected override int PopupHeight => 300;

        protected override Control CreatePopupContent()
        {
            var tree = Properties.TreeList;
            tree.Parent?.Controls.Remove(tree);
            if (tree.DataSource != Properties.DataSource) tree.DataSource = Properties.DataSource;
            var host = new Panel();
            host.Controls.Add(tree);
            tree.Dock = DockStyle.Fill;
            void Pick(object s, EventArgs e) { var row = tree.FocusedNode?.DataRecord; if (row == null) return; EditValue = Properties.GetKeyValue(row); ClosePopup(); }
            tree.DoubleClick += Pick;
            // Taken back when the drop-down closes, before its dispose would dispose the tree: the next drop-down shows the same tree.
            PopupWindow.FormClosed += (s, e) => { tree.DoubleClick -= Pick; host.Controls.Remove(tree); };
            return host;
        }
    }

    /// <summary>Check box list in a drop-down; the text shows the checked values joined by the separator.</summary>
    public class CheckedComboBoxEdit : PopupBaseEdit
    {
        public CheckedComboBoxEdit() : this(new RepositoryItemCheckedComboBoxEdit()) { }
        internal CheckedComboBoxEdit(RepositoryItemCheckedComboBoxEdit properties) : base(properties) { }
        public new RepositoryItemCheckedComboBoxEdit Properties => (RepositoryItemCheckedComboBoxEdit)PropertiesCore;

        public void SetEditValue(object value) => EditValue = value;

        protected override void OnEditValueChanged() { Properties.CheckFrom(EditValue); base.OnEditValueChanged(); }

        protected override Control CreatePopupContent()
        {
            var list = new CheckedListBox { CheckOnClick = true, IntegralHeight = false };
            foreach (var i in Properties.Items) list.Items.Add(i, i.CheckState);
            list.ItemCheck += (s, e) =>
            {
                var item = (CheckedListBoxItem)list.Items[e.Index];
                if (!item.Enabled) { e.NewValue = e.CurrentValue; return; }
                item.CheckState = e.NewValue;
                Properties.RaiseItemCheck(this, e);
                BeginInvoke((Action)(() => EditValue = Properties.CheckedText()));
            };
            return list;
        }
    }

    public class SpinEdit : BaseEdit
    {
        private readonly NumericUpDown _box = new NumericUpDown { Dock = DockStyle.Fill, Minimum = decimal.MinValue, Maximum = decimal.MaxValue };
        private bool _syncing;

        public SpinEdit() : this(new RepositoryItemSpinEdit()) { }
        internal SpinEdit(RepositoryItemSpinEdit properties) : base(properties)
        {
            Controls.Add(_box);
            _box.ValueChanged += (s, e) => { if (!_syncing) SetEditValue(_box.Value, false); };
            SetEditValue(0m, true);
        }

        public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)PropertiesCore;
        public decimal Value { get => Convert.ToDecimal(EditValue ?? 0m); set => EditValue = value; }
        public override string Text { get => _box.Text; set => EditValue = value; }

        protected override void UpdateView()
        {
            _syncing = true;
            try { decimal v; if (decimal.TryParse(Convert.ToString(EditValue), out v)) _box.Value = Math.Max(_box.Minimum, Math.Min(_box.Maximum, v)); }
            finally { _syncing = false; }
        }

        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            bool limited = Properties.MaxValue > Properties.MinValue;
            _box.Minimum = limited ? Properties.MinValue : decimal.MinValue;
            _box.Maximum = limited ? Properties.MaxValue : decimal.MaxValue;
            _box.Increment = Properties.Increment;
            _box.DecimalPlaces = Properties.IsFloatValue ? 2 : 0;
            _box.ReadOnly = Properties.ReadOnly;
        }
    }

    public class ProgressBarControl : BaseEdit
    {
        private readonly ProgressBar _bar = new ProgressBar { Dock = DockStyle.Fill };
        public ProgressBarControl() : this(new RepositoryItemProgressBar()) { }
        internal ProgressBarControl(RepositoryItemProgressBar properties) : base(properties) { Controls.Add(_bar); OnPropertiesChanged(); }
        public new RepositoryItemProgressBar Properties => (RepositoryItemProgressBar)PropertiesCore;
        public int Position { get => Convert.ToInt32(EditValue ?? 0); set => EditValue = value; }
        protected override void UpdateView() => _bar.Value = Math.Max(_bar.Minimum, Math.Min(_bar.Maximum, Position));
        protected override void OnPropertiesChanged() { base.OnPropertiesChanged(); _bar.Minimum = Properties.Minimum; _bar.Maximum = Math.Max(Properties.Minimum, Properties.Maximum); _bar.Step = Properties.Step; }
    }

    /// <summary>A thin bar that resizes the control docked before it.</summary>
    public class SplitterControl : Splitter
    {
        public SplitterControl() { Width = 5; }
    }
}
