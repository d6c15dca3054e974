// Stand-in for DevExpress WinForms (paid, not served): the tree list, as a Windows Forms TreeView. Nodes are appended
// by code (unbound) or built from a DataSource by key and parent fields; each node shows the text of the first
// visible column (the others in its tool tip); check boxes, focus, multi-selection, expand/collapse and format rules
// follow the suite's events.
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
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.StyleFormatConditions;

namespace DevExpress.XtraTreeList
{
    public enum HitInfoType { None, Empty, Cell, Button, NodeCheckBox, StateImage, SelectImage, RowIndent, Row, Column, ColumnEdge }
    public enum DragNodesMode { None, Single, Multiple }
    public enum DragInsertPosition { None, AsChild, After, Before }
    public enum TreeListMultiSelectMode { RowSelect, CellSelect }
    public enum DrawFocusRectStyle { Default, None, CellFocus, RowFocus, RowFullFocus }

    public class TreeListOptionsBehavior
    {
        /// <summary>
        /// No cell is ever edited in place in this stub, so Editable and ReadOnly only hold their
        /// values; a DevExpress tree list opens the column's editor on a cell unless these options
        /// forbid it.
        /// </summary>
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowRecursiveNodeChecking { get; set; }
        public bool PopulateServiceColumns { get; set; }
        public bool AutoScrollOnSorting { get; set; }
    }

    public class TreeListOptionsView
    {
        internal event EventHandler Changed;
        private bool _checkBoxes;
        public bool ShowCheckBoxes { get => _checkBoxes; set { _checkBoxes = value; Changed?.Invoke(this, EventArgs.Empty); } }
        /// <summary>
        /// ShowColumns, ShowTreeLines, the grid-line and indicator options and ShowSummaryFooter
        /// are only stored, and the TreeView's look does not follow them; in DevExpress they show
        /// or hide the column headers, tree lines, cell lines, the indicator and the footer.
        /// </summary>
        public bool ShowColumns { get; set; } = true;
        public DefaultBoolean ShowTreeLines { get; set; }
        public bool ShowVertLines { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowIndentAsRowStyle { get; set; }
        public bool ShowFirstLines { get; set; } = true;
        public bool ShowSummaryFooter { get; set; }
        public DefaultBoolean ColumnHeaderAutoHeight { get; set; }
        public DrawFocusRectStyle FocusRectStyle { get; set; }
    }

    public class TreeListOptionsSelection
    {
        public bool MultiSelect { get; set; }
        /// <summary>
        /// MultiSelectMode is only stored: selection here is always by whole node, while DevExpress
        /// with CellSelect selects single cells.
        /// </summary>
        public TreeListMultiSelectMode MultiSelectMode { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
    }

    public class TreeListOptionsFind
    {
        /// <summary>
        /// Neither AlwaysVisible nor the tree list's FindPanelVisible shows anything in this stub;
        /// in DevExpress they keep the find panel shown above the nodes.
        /// </summary>
        public bool AlwaysVisible { get; set; }
        public bool ShowFindButton { get; set; } = true;
        public bool ShowClearButton { get; set; } = true;
        public string FindNullPrompt { get; set; } = "";
    }

    public class TreeListOptionsPrint
    {
        public bool PrintVertLines { get; set; } = true;
        public bool PrintHorzLines { get; set; } = true;
        public bool PrintReportFooter { get; set; } = true;
        public bool PrintPageHeader { get; set; } = true;
        public bool PrintTree { get; set; } = true;
        public bool UsePrintStyles { get; set; }
    }

    public class TreeListOptionsMenu
    {
        public bool ShowAutoFilterRowItem { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableColumnMenu { get; set; } = true;
    }

    public class TreeListOptionsCustomization { public bool AllowSort { get; set; } = true; public bool AllowFilter { get; set; } = true; }
    /// <summary>
    /// DragNodesMode is only stored and nodes cannot be dragged in this stub, unlike DevExpress,
    /// where Single or Multiple lets the user drag nodes to move them.
    /// </summary>
    public class TreeListOptionsDragAndDrop { public DragNodesMode DragNodesMode { get; set; } }

    public class TreeListAppearanceCollection
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
    }

    /// <summary>What is at a point of the tree.</summary>
    public class TreeListHitInfo
    {
        internal TreeListHitInfo(TreeListNode node, TreeListColumn column, HitInfoType type, Point point) { Node = node; Column = column; HitInfoType = type; MousePoint = point; }
        public TreeListNode Node { get; }
        public TreeListColumn Column { get; }
        public HitInfoType HitInfoType { get; }
        public Point MousePoint { get; }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; }
    }

    public class CheckNodeEventArgs : NodeEventArgs
    {
        public CheckNodeEventArgs(TreeListNode node, CheckState prevState, CheckState state) : base(node) { PrevState = prevState; State = state; }
        public CheckState PrevState { get; }
        public CheckState State { get; set; }
        public bool CanCheck { get; set; } = true;
    }

    public class BeforeCollapseEventArgs : NodeEventArgs { public BeforeCollapseEventArgs(TreeListNode node) : base(node) { } public bool CanCollapse { get; set; } = true; }
    public class BeforeExpandEventArgs : NodeEventArgs { public BeforeExpandEventArgs(TreeListNode node) : base(node) { } public bool CanExpand { get; set; } = true; }

    public class FocusedNodeChangedEventArgs : NodeEventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) : base(node) { OldNode = oldNode; }
        public TreeListNode OldNode { get; }
    }

    public class RowClickEventArgs : MouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, TreeListHitInfo hitInfo) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { HitInfo = hitInfo; }
        public TreeListHitInfo HitInfo { get; }
        public TreeListNode Node => HitInfo.Node;
        public bool Handled { get; set; }
    }

    public class RowCellClickEventArgs : MouseEventArgs
    {
        public RowCellClickEventArgs(MouseEventArgs e, TreeListNode node, TreeListColumn column) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { Node = node; Column = column; }
        public TreeListNode Node { get; }
        public TreeListColumn Column { get; }
        public bool Handled { get; set; }
    }

    /// <summary>Custom drawing of a node's text handed to the code.</summary>
    public class CustomDrawNodeCellEventArgs : EventArgs
    {
        public CustomDrawNodeCellEventArgs(DevExpress.Utils.Drawing.GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node, TreeListColumn column, string cellText)
        { Cache = cache; Bounds = bounds; Appearance = appearance; Node = node; Column = column; CellText = cellText; }
        public DevExpress.Utils.Drawing.GraphicsCache Cache { get; }
        public Graphics Graphics => Cache.Graphics;
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public TreeListNode Node { get; }
        public TreeListColumn Column { get; }
        public string CellText { get; set; }
        public object CellValue => Node.GetValue(Column);
        public bool Handled { get; set; }
    }

    public class CustomDrawRowEventArgs : EventArgs
    {
        public CustomDrawRowEventArgs(DevExpress.Utils.Drawing.GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node)
        { Cache = cache; Bounds = bounds; Appearance = appearance; Node = node; }
        public DevExpress.Utils.Drawing.GraphicsCache Cache { get; }
        public Graphics Graphics => Cache.Graphics;
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public TreeListNode Node { get; }
        public bool Handled { get; set; }
    }

    public class CustomDrawNodeIndicatorEventArgs : EventArgs
    {
        public CustomDrawNodeIndicatorEventArgs(TreeListNode node, IndicatorObjectInfoArgs args) { Node = node; ObjectArgs = args; }
        public TreeListNode Node { get; }
        public object ObjectArgs { get; }
        public bool IsNodeIndicator => Node != null;
        public bool Handled { get; set; }
    }

    public class CustomDrawNodeImagesEventArgs : EventArgs
    {
        public CustomDrawNodeImagesEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; }
        public int StateImageIndex { get => Node.StateImageIndex; set => Node.StateImageIndex = value; }
        public int SelectImageIndex { get => Node.SelectImageIndex; set => Node.SelectImageIndex = value; }
        public bool Handled { get; set; }
    }

    public delegate void NodeEventHandler(object sender, NodeEventArgs e);
    public delegate void CheckNodeEventHandler(object sender, CheckNodeEventArgs e);
    public delegate void BeforeCollapseEventHandler(object sender, BeforeCollapseEventArgs e);
    public delegate void BeforeExpandEventHandler(object sender, BeforeExpandEventArgs e);
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);
    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);
    public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);
    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);
    public delegate void CustomDrawRowEventHandler(object sender, CustomDrawRowEventArgs e);
    public delegate void CustomDrawNodeIndicatorEventHandler(object sender, CustomDrawNodeIndicatorEventArgs e);
    public delegate void CustomDrawNodeImagesEventHandler(object sender, CustomDrawNodeImagesEventArgs e);

    /// <summary>The selected nodes.</summary>
    public class TreeListMultiSelection : IEnumerable<TreeListNode>
    {
        internal readonly List<TreeListNode> Nodes = new List<TreeListNode>();
        public int Count => Nodes.Count;
        public TreeListNode this[int index] => Nodes[index];
        public bool Contains(TreeListNode node) => Nodes.Contains(node);
        public IEnumerator<TreeListNode> GetEnumerator() => Nodes.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TreeList : TreeView, ISupportInitialize
    {
        private readonly Dictionary<int, TreeListNode> _byId = new Dictionary<int, TreeListNode>();
        private int _nextId;
        private TreeListNode _focused;
        private object _dataSource;
        private IBindingList _bound;
        private int _loading;
        private bool _syncing, _dirty;
        private BorderStyles _borderStyle;
        private ImageList _images;

        public TreeList()
        {
            Nodes = new TreeListNodes(this, null);
            Columns = new TreeListColumnCollection(this);
            Columns.CollectionChanged += (s, e) => UpdateTexts();
            OptionsView.Changed += (s, e) => CheckBoxes = OptionsView.ShowCheckBoxes;
            HideSelection = false;
            FullRowSelect = true;
            ShowNodeToolTips = true;
        }

        public new TreeListNodes Nodes { get; }
        public TreeListColumnCollection Columns { get; }
        public TreeListFormatRuleCollection FormatRules { get; } = new TreeListFormatRuleCollection();
        public TreeListMultiSelection Selection { get; } = new TreeListMultiSelection();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsFind OptionsFind { get; } = new TreeListOptionsFind();
        public TreeListOptionsPrint OptionsPrint { get; } = new TreeListOptionsPrint();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsCustomization OptionsCustomization { get; } = new TreeListOptionsCustomization();
        public TreeListOptionsDragAndDrop OptionsDragAndDrop { get; } = new TreeListOptionsDragAndDrop();
        public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
        public string KeyFieldName { get; set; } = "ID";
        public string ParentFieldName { get; set; } = "ParentID";
        public object StateImageList { get; set; }
        public object SelectImageList { get; set; }
        public int TreeLevelWidth { get => Indent; set => Indent = Math.Max(value, 5); }
        public int MinWidth { get; set; }
        public int FixedLineWidth { get; set; }
        public int IndicatorWidth { get; set; } = -1;
        public bool EnableDynamicLoading { get; set; }
        public bool FindPanelVisible { get; set; }
        public object MenuManager { get; set; }
        public Rectangle CustomizationFormBounds { get; set; }
        public TreeListColumn FocusedColumn { get; set; }
        public object ColumnsImageList { get; set; }
        public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemCollection();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        /// <summary>Tool tips asked through the controller's GetActiveObjectInfo as the mouse moves.</summary>
        public ToolTipController ToolTipController { get; set; }
        /// <summary>Height of a node row (the TreeView's item height).</summary>
        public int RowHeight { get => ItemHeight; set { if (value > 0) ItemHeight = value; } }
        /// <summary>
        /// Every value but NoBorder gives the same Fixed3D border in this stub, whereas DevExpress
        /// draws the other BorderStyles values, such as Simple or Flat, each in its own way.
        /// </summary>
        public new BorderStyles BorderStyle { get => _borderStyle; set { _borderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D; } }

        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event CheckNodeEventHandler BeforeCheckNode;
        public event NodeEventHandler AfterCheckNode;
        public new event BeforeCollapseEventHandler BeforeCollapse;
        public new event BeforeExpandEventHandler BeforeExpand;
        public new event NodeEventHandler AfterCollapse;
        public new event NodeEventHandler AfterExpand;
        public event RowClickEventHandler RowClick;
        public event RowCellClickEventHandler RowCellClick;
        public event CustomDrawNodeCellEventHandler CustomDrawNodeCell;
        public event CustomDrawRowEventHandler CustomDrawRow;
        /// <summary>
        /// CustomDrawNodeIndicator is never raised in this stub, since no indicator column is
        /// drawn; DevExpress raises it as it paints each indicator cell.
        /// </summary>
        public event CustomDrawNodeIndicatorEventHandler CustomDrawNodeIndicator;
        public event CustomDrawNodeImagesEventHandler CustomDrawNodeImages;
        public event EventHandler SelectionChanged;
        public event EventHandler NodesReloaded;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;

        #region data
        /// <summary>Rows of a list or table; nodes are nested by KeyFieldName and ParentFieldName.</summary>
        public object DataSource
        {
            get => _dataSource;
            set
            {
                if (_bound != null) _bound.ListChanged -= OnListChanged;
                _dataSource = value;
                _bound = DevExpress.XtraGrid.Views.Base.ColumnView.ResolveList(value) as IBindingList;
                if (_bound != null) _bound.ListChanged += OnListChanged;
                RefreshDataSource();
            }
        }

        private void OnListChanged(object sender, ListChangedEventArgs e) { if (e.ListChangedType != ListChangedType.ItemChanged) RefreshDataSource(); else UpdateTexts(); }

        public void RefreshDataSource()
        {
            if (_dataSource == null) { if (_byId.Values.Any(n => n.DataRecord != null)) ClearNodes(); return; }
            var list = DevExpress.XtraGrid.Views.Base.ColumnView.ResolveList(_dataSource);
            object focusedKey = _focused == null ? null : GetRecordValue(_focused.DataRecord, KeyFieldName);
            BeginUnboundLoad();
            ClearNodes();
            if (list != null)
            {
                var records = list.Cast<object>().ToList();
                if (Columns.Count == 0 && records.Count > 0)
                    foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(records[0]))
                        if (p.Name != KeyFieldName && p.Name != ParentFieldName) Columns.Add(new TreeListColumn { FieldName = p.Name, Caption = p.DisplayName, Visible = true, VisibleIndex = Columns.Count });
                var byKey = new Dictionary<object, TreeListNode>();
                var created = new List<TreeListNode>();
                foreach (var r in records)
                {
                    var node = NewNode(null);
                    node.DataRecord = r;
                    created.Add(node);
                    var key = GetRecordValue(r, KeyFieldName);
                    if (key != null && !byKey.ContainsKey(key)) byKey[key] = node;
                }
                foreach (var node in created)
                {
                    var pk = GetRecordValue(node.DataRecord, ParentFieldName);
                    TreeListNode parent = pk != null && byKey.TryGetValue(pk, out var p) && p != node ? p : null;
                    node.ParentNode = parent;
                    (parent?.Nodes ?? Nodes).List.Add(node);
                }
            }
            EndUnboundLoad();
            if (focusedKey != null) FocusedNode = FindNodeByKeyID(focusedKey);
            NodesReloaded?.Invoke(this, EventArgs.Empty);
        }

        internal static object GetRecordValue(object record, string field)
        {
            if (record == null || string.IsNullOrEmpty(field)) return null;
            var pd = DevExpress.XtraGrid.Views.Base.ColumnView.FindProperty(record, field);
            var v = pd?.GetValue(record);
            return v == DBNull.Value ? null : v;
        }

        public object GetDataRecordByNode(TreeListNode node) => node?.DataRecord;
        public object GetRow(int nodeId) => FindNodeByID(nodeId)?.DataRecord;
        public object GetFocusedRow() => _focused?.DataRecord;
        public object GetFocusedRowCellValue(object column) => _focused?.GetValue(column);
        public object GetRowCellValue(TreeListNode node, TreeListColumn column) => node?.GetValue(column);
        #endregion

        #region nodes
        private TreeListNode NewNode(TreeListNode parent)
        {
            var node = new TreeListNode(this, _nextId++, parent);
            _byId[node.Id] = node;
            return node;
        }

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode) => AppendNode(nodeData, parentNode, null);
        public TreeListNode AppendNode(object nodeData, int parentNodeId) => AppendNode(nodeData, FindNodeByID(parentNodeId), null);
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag) => AppendNode(nodeData, parentNode, -1, -1, -1, CheckState.Unchecked, tag);
        public TreeListNode AppendNode(object nodeData, int parentNodeId, object tag) => AppendNode(nodeData, FindNodeByID(parentNodeId), tag);
        public TreeListNode AppendNode(object nodeData, int parentNodeId, int imageIndex, int selectImageIndex, int stateImageIndex) => AppendNode(nodeData, FindNodeByID(parentNodeId), imageIndex, selectImageIndex, stateImageIndex, CheckState.Unchecked, null);
        public TreeListNode AppendNode(object nodeData, int parentNodeId = -1, int imageIndex = -1, int selectImageIndex = -1, int stateImageIndex = -1, object tag = null) => AppendNode(nodeData, FindNodeByID(parentNodeId), imageIndex, selectImageIndex, stateImageIndex, CheckState.Unchecked, tag);
        public TreeListNode AppendNode(object nodeData, int parentNodeId, int imageIndex, int selectImageIndex, int stateImageIndex, CheckState checkState, object tag) => AppendNode(nodeData, FindNodeByID(parentNodeId), imageIndex, selectImageIndex, stateImageIndex, checkState, tag);

        /// <summary>Adds a node with the given cell values (by column index) under the parent (null: at the top).</summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, int imageIndex, int selectImageIndex, int stateImageIndex, CheckState checkState, object tag)
        {
            var node = NewNode(parentNode);
            node.Values = nodeData as object[] ?? (nodeData is DataRow row ? row.ItemArray : nodeData == null ? new object[0] : new[] { nodeData });
            if (nodeData != null && !(nodeData is object[]) && !(nodeData is DataRow)) node.DataRecord = nodeData;
            node.Tag = tag;
            _syncing = true;
            try
            {
                node.ImageIndex = imageIndex; node.SelectImageIndex = selectImageIndex; node.StateImageIndex = stateImageIndex;
                node.SetCheckStateCore(checkState);
            }
            finally { _syncing = false; }
            (parentNode?.Nodes ?? Nodes).List.Add(node);
            if (_loading > 0) _dirty = true; else AddView(node);
            return node;
        }

        public void BeginUnboundLoad() { _loading++; BeginUpdate(); }
        public void EndUnboundLoad() { if (_loading > 0) _loading--; EndUpdate(); if (_loading == 0 && _dirty) RebuildView(); }
        public new void BeginUpdate() { base.BeginUpdate(); }
        public new void EndUpdate() { base.EndUpdate(); }
        public void BeginInit() { }
        public void EndInit() { CheckBoxes = OptionsView.ShowCheckBoxes; }

        public void ClearNodes() => ClearChildren(Nodes);

        internal void ClearChildren(TreeListNodes nodes)
        {
            foreach (var n in nodes.List.ToList()) Forget(n);
            nodes.List.Clear();
            if (_byId.Count == 0) _nextId = 0;
            if (_focused != null && !_byId.ContainsKey(_focused.Id)) SetFocused(null);
            RebuildView();
        }

        private void Forget(TreeListNode node)
        {
            foreach (var c in node.Nodes.List) Forget(c);
            _byId.Remove(node.Id);
            Selection.Nodes.Remove(node);
        }

        public void DeleteNode(TreeListNode node)
        {
            if (node == null) return;
            node.Owner.List.Remove(node);
            Forget(node);
            if (_focused == node) SetFocused(null);
            RebuildView();
        }

        public TreeListNode FindNodeByID(int nodeId) => _byId.TryGetValue(nodeId, out var n) ? n : null;

        /// <summary>First node (in tree order) whose value in the field equals the value.</summary>
        public TreeListNode FindNodeByFieldValue(string fieldName, object cellValue)
        {
            foreach (var n in GetNodeList())
            {
                var v = GetNodeValue(n, Columns[fieldName], fieldName);
                if (Equals(v, cellValue) || (v != null && cellValue != null && v.ToString() == cellValue.ToString())) return n;
            }
            return null;
        }

        public TreeListNode FindNodeByKeyID(object keyValue) => FindNodeByFieldValue(KeyFieldName, keyValue);

        /// <summary>First node (in tree order) that satisfies the condition.</summary>
        public TreeListNode FindNode(Predicate<TreeListNode> match) => GetNodeList().FirstOrDefault(n => match(n));

        /// <summary>All nodes in tree order (parents before their children).</summary>
        public List<TreeListNode> GetNodeList()
        {
            var list = new List<TreeListNode>();
            void Walk(TreeListNodes nodes) { foreach (var n in nodes.List) { list.Add(n); Walk(n.Nodes); } }
            Walk(Nodes);
            return list;
        }

        public List<TreeListNode> GetAllCheckedNodes() => GetNodeList().Where(n => n.CheckState == CheckState.Checked).ToList();

        /// <summary>Visible nodes in display order: top nodes, and children of expanded nodes.</summary>
        private List<TreeListNode> VisibleNodes()
        {
            var list = new List<TreeListNode>();
            void Walk(TreeListNodes nodes) { foreach (var n in nodes.List.Where(n => n.Visible)) { list.Add(n); if (n.Expanded) Walk(n.Nodes); } }
            Walk(Nodes);
            return list;
        }

        public TreeListNode GetNodeByVisibleIndex(int visibleIndex) { var v = VisibleNodes(); return visibleIndex >= 0 && visibleIndex < v.Count ? v[visibleIndex] : null; }
        public int GetVisibleIndexByNode(TreeListNode node) => VisibleNodes().IndexOf(node);
        #endregion

        #region values
        internal TreeListColumn ResolveColumn(object column)
        {
            if (column is TreeListColumn c) return c;
            if (column is int i) return i >= 0 && i < Columns.Count ? Columns[i] : null;
            if (column is string s) return Columns[s] ?? Columns.ColumnByName(s);
            return null;
        }

        internal object GetNodeValue(TreeListNode node, TreeListColumn column, string fieldName)
        {
            if (node.DataRecord != null) return GetRecordValue(node.DataRecord, column?.FieldName ?? fieldName);
            int i = column?.AbsoluteIndex ?? -1;
            return node.Values != null && i >= 0 && i < node.Values.Length ? node.Values[i] : null;
        }

        internal void SetNodeValue(TreeListNode node, TreeListColumn column, string fieldName, object value)
        {
            if (node.DataRecord != null)
            {
                var pd = DevExpress.XtraGrid.Views.Base.ColumnView.FindProperty(node.DataRecord, column?.FieldName ?? fieldName);
                if (pd != null && !pd.IsReadOnly) pd.SetValue(node.DataRecord, value);
            }
            else if (column != null)
            {
                int i = column.AbsoluteIndex;
                if (node.Values == null || node.Values.Length <= i) { var a = new object[Columns.Count]; node.Values?.CopyTo(a, 0); node.Values = a; }
                node.Values[i] = value;
            }
            UpdateNodeView(node);
        }

        /// <summary>The cell's text: the column's editor or format, then CustomColumnDisplayText.</summary>
        internal string GetNodeDisplayText(TreeListNode node, TreeListColumn column)
        {
            if (column == null) return "";
            var v = GetNodeValue(node, column, null);
            string text = column.ColumnEdit != null ? column.ColumnEdit.GetDisplayText(v) : column.Format.GetDisplayText(v);
            if (CustomColumnDisplayText == null) return text;
            var e = new CustomColumnDisplayTextEventArgs(node, column, v, text);
            CustomColumnDisplayText(this, e);
            return e.DisplayText ?? "";
        }

        /// <summary>Writes a cell value of the node (same as node.SetValue).</summary>
        public void SetRowCellValue(TreeListNode node, TreeListColumn column, object value) => node?.SetValue(column, value);

        private TreeListColumn FirstVisibleColumn() => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault() ?? Columns.FirstOrDefault();
        #endregion

        #region check, expand, focus, selection
        public void SetNodeCheckState(TreeListNode node, CheckState state) => SetNodeCheckState(node, state, false);

        /// <summary>Sets the state; recursive also sets the children and recomputes the parents.</summary>
        public void SetNodeCheckState(TreeListNode node, CheckState state, bool recursive)
        {
            if (node == null) return;
            node.SetCheckStateCore(state);
            if (!recursive) return;
            void Down(TreeListNode n) { foreach (var c in n.Nodes.List) { c.SetCheckStateCore(state); Down(c); } }
            Down(node);
            for (var p = node.ParentNode; p != null; p = p.ParentNode)
            {
                var states = p.Nodes.List.Select(c => c.CheckState).Distinct().ToList();
                p.SetCheckStateCore(states.Count == 1 ? states[0] : CheckState.Indeterminate);
            }
        }


        internal void ExpandNode(TreeListNode node)
        {
            if (node.Expanded) return;
            var e = new BeforeExpandEventArgs(node);
            BeforeExpand?.Invoke(this, e);
            if (!e.CanExpand) return;
            node.SetExpandedCore(true);
            _syncing = true;
            try { node.ViewNode?.Expand(); } finally { _syncing = false; }
            AfterExpand?.Invoke(this, new NodeEventArgs(node));
        }

        internal void CollapseNode(TreeListNode node)
        {
            if (!node.Expanded) return;
            var e = new BeforeCollapseEventArgs(node);
            BeforeCollapse?.Invoke(this, e);
            if (!e.CanCollapse) return;
            node.SetExpandedCore(false);
            _syncing = true;
            try { node.ViewNode?.Collapse(); } finally { _syncing = false; }
            AfterCollapse?.Invoke(this, new NodeEventArgs(node));
        }

        public new void ExpandAll() { foreach (var n in GetNodeList()) n.Expand(); }
        public new void CollapseAll() { foreach (var n in GetNodeList().AsEnumerable().Reverse()) n.Collapse(); }
        public void CollapseToLevel(int level) { foreach (var n in GetNodeList()) { if (n.Level >= level) n.Collapse(); else n.Expand(); } }

        /// <summary>The focused node; setting it also makes it the only selected node.</summary>
        public TreeListNode FocusedNode
        {
            get => _focused;
            set
            {
                SetFocused(value);
                Selection.Nodes.Clear();
                if (value != null) Selection.Nodes.Add(value);
                ShowSelection();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void SetFocusedNode(TreeListNode node) => FocusedNode = node;

        private void SetFocused(TreeListNode node)
        {
            if (_focused == node) return;
            var old = _focused;
            _focused = node;
            _syncing = true;
            try { SelectedNode = node?.ViewNode; } finally { _syncing = false; }
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, node));
        }

        public void SelectNode(TreeListNode node)
        {
            if (node == null || Selection.Contains(node)) return;
            if (!OptionsSelection.MultiSelect) Selection.Nodes.Clear();
            Selection.Nodes.Add(node);
            ShowSelection();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public void UnselectNode(TreeListNode node) { if (Selection.Nodes.Remove(node)) { ShowSelection(); SelectionChanged?.Invoke(this, EventArgs.Empty); } }
        public void SelectNodes(TreeListNode startNode, TreeListNode endNode) { var v = VisibleNodes(); int a = v.IndexOf(startNode), b = v.IndexOf(endNode); if (a < 0 || b < 0) return; for (int i = Math.Min(a, b); i <= Math.Max(a, b); i++) if (!Selection.Contains(v[i])) Selection.Nodes.Add(v[i]); ShowSelection(); SelectionChanged?.Invoke(this, EventArgs.Empty); }
        public void SelectAll() { Selection.Nodes.Clear(); Selection.Nodes.AddRange(GetNodeList()); ShowSelection(); SelectionChanged?.Invoke(this, EventArgs.Empty); }
        public void ClearSelection() { if (Selection.Count == 0) return; Selection.Nodes.Clear(); ShowSelection(); SelectionChanged?.Invoke(this, EventArgs.Empty); }
        #endregion

        #region hit testing and mouse
        public TreeListHitInfo CalcHitInfo(Point point)
        {
            var hit = HitTest(point);
            var node = hit.Node?.Tag as TreeListNode;
            HitInfoType type;
            switch (hit.Location)
            {
                case TreeViewHitTestLocations.PlusMinus: type = HitInfoType.Button; break;
                case TreeViewHitTestLocations.StateImage: type = CheckBoxes ? HitInfoType.NodeCheckBox : HitInfoType.StateImage; break;
                case TreeViewHitTestLocations.Image: type = HitInfoType.SelectImage; break;
                case TreeViewHitTestLocations.Label: type = HitInfoType.Cell; break;
                case TreeViewHitTestLocations.Indent: type = HitInfoType.RowIndent; break;
                case TreeViewHitTestLocations.RightOfLabel: type = node != null ? HitInfoType.Row : HitInfoType.Empty; break;
                default: type = node != null ? HitInfoType.Row : HitInfoType.Empty; break;
            }
            // The column is the first visible one for any hit on a node, not the column under the
            // point as in DevExpress, and Column or ColumnEdge never comes back, since there are
            // no column headers to hit. RowCellClick therefore also always names that first
            // column.
            return new TreeListHitInfo(node, node != null ? FirstVisibleColumn() : null, type, point);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            var hit = CalcHitInfo(e.Location);
            if (hit.Node != null && hit.HitInfoType != HitInfoType.Button && hit.HitInfoType != HitInfoType.NodeCheckBox)
            {
                bool ctrl = (ModifierKeys & Keys.Control) != 0, shift = (ModifierKeys & Keys.Shift) != 0;
                if (OptionsSelection.MultiSelect && ctrl && e.Button == MouseButtons.Left) { if (hit.Node.Selected) UnselectNode(hit.Node); else SelectNode(hit.Node); SetFocused(hit.Node); }
                else if (OptionsSelection.MultiSelect && shift && _focused != null && e.Button == MouseButtons.Left) { var anchor = _focused; Selection.Nodes.Clear(); SelectNodes(anchor, hit.Node); SetFocused(hit.Node); }
                else if (!(e.Button == MouseButtons.Right && hit.Node.Selected)) FocusedNode = hit.Node;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ToolTipController?.ProcessMouseMove(this, this, e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            RaiseClicks(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            RaiseClicks(new MouseEventArgs(e.Button, 2, e.X, e.Y, e.Delta));
        }

        private void RaiseClicks(MouseEventArgs e)
        {
            var hit = CalcHitInfo(e.Location);
            if (hit.Node == null) return;
            RowClick?.Invoke(this, new RowClickEventArgs(e, hit));
            if (hit.HitInfoType == HitInfoType.Cell || hit.HitInfoType == HitInfoType.Row || hit.HitInfoType == HitInfoType.SelectImage || hit.HitInfoType == HitInfoType.StateImage)
                RowCellClick?.Invoke(this, new RowCellClickEventArgs(e, hit.Node, hit.Column));
        }
        #endregion

        #region view
        protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
            base.OnBeforeCheck(e);
            if (_syncing || !(e.Node?.Tag is TreeListNode node)) return;
            e.Cancel = true;
            var prev = node.CheckState;
            var args = new CheckNodeEventArgs(node, prev, prev == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked);
            BeforeCheckNode?.Invoke(this, args);
            if (!args.CanCheck) return;
            SetNodeCheckState(node, args.State, OptionsBehavior.AllowRecursiveNodeChecking);
            AfterCheckNode?.Invoke(this, new NodeEventArgs(node));
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            base.OnBeforeCollapse(e);
            if (_syncing || !(e.Node?.Tag is TreeListNode node)) return;
            var args = new BeforeCollapseEventArgs(node);
            BeforeCollapse?.Invoke(this, args);
            e.Cancel = !args.CanCollapse;
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            if (_syncing || !(e.Node?.Tag is TreeListNode node)) return;
            node.SetExpandedCore(false);
            AfterCollapse?.Invoke(this, new NodeEventArgs(node));
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            if (_syncing || !(e.Node?.Tag is TreeListNode node)) return;
            var args = new BeforeExpandEventArgs(node);
            BeforeExpand?.Invoke(this, args);
            e.Cancel = !args.CanExpand;
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            if (_syncing || !(e.Node?.Tag is TreeListNode node)) return;
            node.SetExpandedCore(true);
            AfterExpand?.Invoke(this, new NodeEventArgs(node));
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (_syncing || !(e.Node?.Tag is TreeListNode node) || node == _focused) return;
            if (!Selection.Contains(node)) FocusedNode = node; else SetFocused(node);
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            if (!(e.Node.Tag is TreeListNode node) || (CustomDrawNodeCell == null && CustomDrawRow == null)) { e.DrawDefault = true; base.OnDrawNode(e); return; }
            using (var cache = new DevExpress.Utils.Drawing.GraphicsCache(e.Graphics))
            {
                var appearance = new AppearanceObject { ForeColor = e.Node.ForeColor.IsEmpty ? ForeColor : e.Node.ForeColor, Font = e.Node.NodeFont ?? Font };
                var row = new CustomDrawRowEventArgs(cache, e.Bounds, appearance, node);
                CustomDrawRow?.Invoke(this, row);
                // CustomDrawNodeCell is raised once per node, with the first visible column and
                // the node's text, where DevExpress raises it for every visible cell of the node;
                // the other columns are never custom drawn.
                var cell = new CustomDrawNodeCellEventArgs(cache, e.Bounds, appearance, node, FirstVisibleColumn(), e.Node.Text);
                if (!row.Handled) CustomDrawNodeCell?.Invoke(this, cell);
                if (row.Handled || cell.Handled) return;
                bool selected = (e.State & TreeNodeStates.Selected) != 0 || Selection.Contains(node);
                if (selected) e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                TextRenderer.DrawText(e.Graphics, cell.CellText, appearance.GetFont(), e.Bounds, selected ? SystemColors.HighlightText : appearance.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
        }

        /// <summary>Redraws the nodes with their current values, images and states.</summary>
        public override void Refresh() { UpdateTexts(); base.Refresh(); }
        public void LayoutChanged() => UpdateTexts();

        internal void RebuildView()
        {
            if (_loading > 0) { _dirty = true; return; }
            _dirty = false;
            _syncing = true;
            base.BeginUpdate();
            try
            {
                DrawMode = CustomDrawNodeCell != null || CustomDrawRow != null ? TreeViewDrawMode.OwnerDrawText : TreeViewDrawMode.Normal;
                CheckBoxes = OptionsView.ShowCheckBoxes;
                PrepareImages();
                base.Nodes.Clear();
                foreach (var n in Nodes.List) AddView(n, base.Nodes);
                SelectedNode = _focused?.ViewNode;
            }
            finally { base.EndUpdate(); _syncing = false; }
            ShowSelection();
        }

        private void AddView(TreeListNode node)
        {
            if (node.ParentNode != null && node.ParentNode.ViewNode == null) return;
            _syncing = true;
            try { if (_images == null) PrepareImages(); CheckBoxes = OptionsView.ShowCheckBoxes; AddView(node, node.ParentNode?.ViewNode.Nodes ?? base.Nodes); }
            finally { _syncing = false; }
        }

        private void AddView(TreeListNode node, TreeNodeCollection target)
        {
            if (!node.Visible) { node.ViewNode = null; return; }
            var view = new TreeNode { Tag = node };
            node.ViewNode = view;
            target.Add(view);
            UpdateNodeView(node);
            foreach (var c in node.Nodes.List) AddView(c, view.Nodes);
            if (node.Expanded) view.Expand();
        }

        private void PrepareImages()
        {
            var source = StateImageList ?? SelectImageList;
            if (source is ImageList il) { ImageList = il; _images = il; return; }
            if (source is ImageCollection ic && ic.Images.Count > 0)
            {
                _images = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = ic.ImageSize };
                foreach (var img in ic.Images) _images.Images.Add(img);
                ImageList = _images;
            }
        }

        private void UpdateTexts() { foreach (var n in GetNodeList()) UpdateNodeView(n); }

        internal void UpdateNodeView(TreeListNode node)
        {
            var view = node.ViewNode;
            if (view == null || _loading > 0 && !_syncing) return;
            if (CustomDrawNodeImages != null && !_inImages) { _inImages = true; try { CustomDrawNodeImages(this, new CustomDrawNodeImagesEventArgs(node)); } finally { _inImages = false; } }
            var columns = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            if (columns.Count == 0 && Columns.Count > 0) columns.Add(Columns[0]);
            string text = columns.Count > 0 ? GetNodeDisplayText(node, columns[0]) : "";
            if (view.Text != text) view.Text = text;
            view.ToolTipText = string.Join(Environment.NewLine, columns.Skip(1).Select(c => c.Caption + ": " + GetNodeDisplayText(node, c)));
            // Only one image shows per node: the state image when its index is 0 or more,
            // otherwise the node's image. DevExpress draws the select image and the state image
            // side by side from their two lists. For example, state index 2 and image index 5 give
            // image 2 here.
            int image = node.StateImageIndex >= 0 ? node.StateImageIndex : node.ImageIndex;
            view.ImageIndex = view.SelectedImageIndex = image;
            bool wasSyncing = _syncing;
            _syncing = true;
            try { if (view.Checked != (node.CheckState == CheckState.Checked)) view.Checked = node.CheckState == CheckState.Checked; }
            finally { _syncing = wasSyncing; }
            ApplyFormatRules(node, view);
        }

        private bool _inImages;

        /// <summary>
        /// Only enabled rules whose Rule is an expression rule are used, and their colours and font
        /// go to the whole node; Column, ColumnApplyTo and ApplyToRow are ignored. DevExpress also
        /// supports other rule kinds and paints only the column's cell unless ApplyToRow is set.
        /// </summary>
        private void ApplyFormatRules(TreeListNode node, TreeNode view)
        {
            Font font = null; Color fore = Color.Empty, back = Color.Empty;
            foreach (var rule in FormatRules)
            {
                if (!(rule.Rule is DevExpress.XtraEditors.FormatConditionRuleExpression ex) || !rule.Enabled) continue;
                if (!ExpressionEvaluator.Matches(ex.Expression, f => GetNodeValue(node, Columns[f], f))) continue;
                if (ex.Appearance.HasFont) font = ex.Appearance.Font;
                if (!ex.Appearance.ForeColor.IsEmpty) fore = ex.Appearance.ForeColor;
                if (!ex.Appearance.BackColor.IsEmpty) back = ex.Appearance.BackColor;
            }
            view.NodeFont = font;
            view.ForeColor = fore;
            view.BackColor = Selection.Contains(node) && Selection.Count > 1 ? SystemColors.Highlight : back;
            if (Selection.Contains(node) && Selection.Count > 1) view.ForeColor = SystemColors.HighlightText;
        }

        private void ShowSelection()
        {
            foreach (var n in GetNodeList()) if (n.ViewNode != null) ApplyFormatRules(n, n.ViewNode);
        }
        #endregion
    }
}

namespace DevExpress.XtraTreeList.StyleFormatConditions
{
    public class TreeListFormatRule
    {
        public string Name { get; set; }
        public bool ApplyToRow { get; set; }
        public bool Enabled { get; set; } = true;
        public TreeListColumn Column { get; set; }
        public TreeListColumn ColumnApplyTo { get; set; }
        public object Rule { get; set; }
    }

    public class TreeListFormatRuleCollection : DXCollection<TreeListFormatRule> { }
}

namespace DevExpress.XtraTreeList
{
    /// <summary>Marks a tree list as the source of a drag-and-drop behaviour.</summary>
    public class TreeListDragDropSource { }
}
