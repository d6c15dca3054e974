// Stand-in for DevExpress WinForms (paid, not served): tree list nodes and columns. A node holds its cell values (or
// its data record when the tree is bound), its check state, images and children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly List<TreeListNode> _list = new List<TreeListNode>();
        internal TreeListNodes(TreeList tree, TreeListNode parent) { TreeList = tree; ParentNode = parent; }

        public TreeList TreeList { get; }
        public TreeListNode ParentNode { get; }
        public int Count => _list.Count;
        public TreeListNode this[int index] => _list[index];
        public TreeListNode FirstNode => _list.FirstOrDefault();
        public TreeListNode LastNode => _list.LastOrDefault();
        public int IndexOf(TreeListNode node) => _list.IndexOf(node);
        public void Clear() => TreeList.ClearChildren(this);
        public void Remove(TreeListNode node) => TreeList.DeleteNode(node);
        public TreeListNode Add(object[] values) => TreeList.AppendNode(values, ParentNode);
        internal List<TreeListNode> List => _list;
        public IEnumerator<TreeListNode> GetEnumerator() => _list.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TreeListNode
    {
        private CheckState _checkState;
        private int _stateImage = -1, _image = -1, _selectImage = -1;
        private bool _expanded, _visible = true;
        internal object[] Values;
        internal TreeNode ViewNode;

        internal TreeListNode(TreeList tree, int id, TreeListNode parent)
        {
            TreeList = tree; Id = id; ParentNode = parent;
            Nodes = new TreeListNodes(tree, this);
        }

        public TreeList TreeList { get; }
        public int Id { get; }
        public TreeListNode ParentNode { get; internal set; }
        public TreeListNodes Nodes { get; }
        public TreeListNodes Owner => ParentNode?.Nodes ?? TreeList.Nodes;
        public object Tag { get; set; }
        public object DataRecord { get; internal set; }
        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;
        public TreeListNode FirstNode => Nodes.FirstNode;
        public TreeListNode LastNode => Nodes.LastNode;
        public TreeListNode RootNode => ParentNode == null ? this : ParentNode.RootNode;

        public CheckState CheckState { get => _checkState; set => TreeList.SetNodeCheckState(this, value, TreeList.OptionsBehavior.AllowRecursiveNodeChecking); }
        public bool Checked { get => _checkState == CheckState.Checked; set => CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        internal void SetCheckStateCore(CheckState state) { _checkState = state; TreeList.UpdateNodeView(this); }

        public int StateImageIndex { get => _stateImage; set { _stateImage = value; TreeList.UpdateNodeView(this); } }
        public int ImageIndex { get => _image; set { _image = value; TreeList.UpdateNodeView(this); } }
        public int SelectImageIndex { get => _selectImage; set { _selectImage = value; TreeList.UpdateNodeView(this); } }
        public bool Visible { get => _visible; set { _visible = value; TreeList.RebuildView(); } }
        public bool Selected { get => TreeList.Selection.Contains(this); set { if (value) TreeList.SelectNode(this); else TreeList.UnselectNode(this); } }

        public bool Expanded
        {
            get => _expanded;
            set { if (value) TreeList.ExpandNode(this); else TreeList.CollapseNode(this); }
        }

        internal void SetExpandedCore(bool value) => _expanded = value;

        public void Expand() => Expanded = true;
        public void Collapse() => Expanded = false;
        public void ExpandAll() { Expand(); foreach (var n in Nodes) n.ExpandAll(); }
        public void CollapseAll() { foreach (var n in Nodes) n.CollapseAll(); Collapse(); }

        /// <summary>Value of a cell; the column is given as TreeListColumn, column index or field name.</summary>
        public object GetValue(object column) => TreeList.GetNodeValue(this, TreeList.ResolveColumn(column), column as string);
        public void SetValue(object column, object value) => TreeList.SetNodeValue(this, TreeList.ResolveColumn(column), column as string, value);
        public string GetDisplayText(object column) => TreeList.GetNodeDisplayText(this, TreeList.ResolveColumn(column));
        public object this[object column] { get => GetValue(column); set => SetValue(column, value); }

        public override string ToString() => GetDisplayText(0);
    }
}

namespace DevExpress.XtraTreeList
{
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool FixedWidth { get; set; }
    }

    public class TreeListOptionsColumnFilter { public bool AllowFilter { get; set; } = true; }

    public class TreeListColumn
    {
        private string _caption = "", _fieldName = "";
        private bool _visible;
        private int _visibleIndex = -1;
        internal event EventHandler Changed;

        public TreeList TreeList { get; internal set; }
        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public string Caption { get => _caption; set { _caption = value ?? ""; Changed?.Invoke(this, EventArgs.Empty); } }
        public string FieldName { get => _fieldName; set { _fieldName = value ?? ""; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Visible { get => _visible; set { _visible = value; if (value && _visibleIndex < 0) _visibleIndex = 0; Changed?.Invoke(this, EventArgs.Empty); } }
        public int VisibleIndex { get => _visible ? _visibleIndex : -1; set { _visibleIndex = value; _visible = value >= 0; Changed?.Invoke(this, EventArgs.Empty); } }
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; } = 20;
        public int MaxWidth { get; set; }
        public int AbsoluteIndex => TreeList?.Columns.IndexOf(this) ?? -1;
        /// <summary>Index of the column in the tree's columns (its cell's place in a node's values).</summary>
        public int ColumnIndex => AbsoluteIndex;
        public ColumnSortOrder SortOrder { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public FormatInfo Format { get; } = new FormatInfo();
        public SummaryItemType SummaryFooter { get; set; } = SummaryItemType.None;
        public string SummaryFooterStrFormat { get; set; }
        public bool AllNodesSummary { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public TreeListOptionsColumnFilter OptionsFilter { get; } = new TreeListOptionsColumnFilter();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        /// <summary>
        /// BestFit does nothing in this stub, so Width keeps whatever was set, whereas DevExpress
        /// resizes the column to fit its contents.
        /// </summary>
        public void BestFit() { }
        public override string ToString() => string.IsNullOrEmpty(_caption) ? _fieldName : _caption;
    }

    public class TreeListColumnCollection : DXCollection<TreeListColumn>
    {
        private readonly TreeList _tree;
        internal TreeListColumnCollection(TreeList tree) { _tree = tree; ItemAdded = c => { c.TreeList = _tree; c.Changed += (s, e) => OnChanged(); }; }
        public TreeListColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName) ?? this.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase));
        public TreeListColumn ColumnByName(string name) => this.FirstOrDefault(c => c.Name == name);
        public TreeListColumn AddField(string fieldName) { var c = new TreeListColumn { FieldName = fieldName, Caption = fieldName }; Add(c); return c; }
        public TreeListColumn AddVisible(string fieldName) { var c = AddField(fieldName); c.Visible = true; return c; }
    }
}
