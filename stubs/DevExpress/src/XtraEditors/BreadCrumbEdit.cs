// Stand-in for DevExpress WinForms (paid, not served): the path editor with navigation history. The path shows as
// editable text (Enter goes there); the drop-down button lists the recent paths; back/forward/up walk the history.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum BreadCrumbMode { Navigation, Edit }
    public enum BreadCrumbValidatePathResult { CreateNodes, Cancel }

    public class BreadCrumbHistoryItem
    {
        public BreadCrumbHistoryItem() { }
        public BreadCrumbHistoryItem(string path) { Path = path; }
        public string Path { get; set; }
        public override string ToString() => Path;
    }

    public class BreadCrumbHistory : DXCollection<BreadCrumbHistoryItem> { }

    /// <summary>A named step of a path; Path joins the values of the non-persistent nodes from the top down.</summary>
    public class BreadCrumbNode
    {
        public BreadCrumbNode() { ChildNodes = new BreadCrumbNodeCollection(this); }
        public BreadCrumbNode(string caption, object value) : this() { Caption = caption; Value = value; }
        public BreadCrumbNode(string caption, object value, bool populateOnDemand) : this(caption, value) { PopulateOnDemand = populateOnDemand; }

        public string Caption { get; set; }
        public object Value { get; set; }
        public bool Persistent { get; set; }
        public bool PopulateOnDemand { get; set; }
        public bool ShowCaption { get; set; } = true;
        public int ImageIndex { get; set; } = -1;
        public object Tag { get; set; }
        public BreadCrumbNode ParentNode { get; internal set; }
        public BreadCrumbNodeCollection ChildNodes { get; }

        public string Path
        {
            get
            {
                string acc = "";
                var chain = new List<BreadCrumbNode>();
                for (var n = this; n != null; n = n.ParentNode) chain.Insert(0, n);
                foreach (var n in chain)
                {
                    if (n.Persistent) continue;
                    string part = Convert.ToString(n.Value);
                    acc = acc.Length == 0 ? part : acc.TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar + part;
                }
                return acc;
            }
        }

        public override string ToString() => Caption;
    }

    public class BreadCrumbNodeCollection : DXCollection<BreadCrumbNode>
    {
        private readonly BreadCrumbNode _owner;
        public BreadCrumbNodeCollection() : this(null) { }
        internal BreadCrumbNodeCollection(BreadCrumbNode owner) { _owner = owner; ItemAdded = n => n.ParentNode = _owner; }
    }

    public class BreadCrumbNodeEventArgs : EventArgs
    {
        public BreadCrumbNodeEventArgs(BreadCrumbNode node) { Node = node; }
        public BreadCrumbNode Node { get; }
    }

    public class BreadCrumbNewNodeAddingEventArgs : BreadCrumbNodeEventArgs { public BreadCrumbNewNodeAddingEventArgs(BreadCrumbNode node) : base(node) { } }
    public class BreadCrumbNodeClickEventArgs : BreadCrumbNodeEventArgs { public BreadCrumbNodeClickEventArgs(BreadCrumbNode node) : base(node) { } }

    public class BreadCrumbValidatePathEventArgs : EventArgs
    {
        public BreadCrumbValidatePathEventArgs(string path) { Path = path; }
        public string Path { get; set; }
        public BreadCrumbValidatePathResult ValidationResult { get; set; } = BreadCrumbValidatePathResult.CreateNodes;
    }

    public class BreadCrumbPathChangedEventArgs : EventArgs
    {
        public BreadCrumbPathChangedEventArgs(string oldPath, string path) { OldPath = oldPath; Path = path; }
        public string OldPath { get; }
        public string Path { get; }
    }

    public delegate void BreadCrumbNewNodeAddingEventHandler(object sender, BreadCrumbNewNodeAddingEventArgs e);
    public delegate void BreadCrumbNodeClickEventHandler(object sender, BreadCrumbNodeClickEventArgs e);
    public delegate void BreadCrumbValidatePathEventHandler(object sender, BreadCrumbValidatePathEventArgs e);
    public delegate void BreadCrumbPathChangedEventHandler(object sender, BreadCrumbPathChangedEventArgs e);

    public class RepositoryItemBreadCrumbEdit : RepositoryItemButtonEdit
    {
        public BreadCrumbHistory History { get; } = new BreadCrumbHistory();
        public BreadCrumbNodeCollection Nodes { get; } = new BreadCrumbNodeCollection();
        /// <summary>
        /// In this stub the mode doesn't change the display: the path is always plain editable
        /// text, and the mode only decides whether a mouse press raises RootGlyphClick. In
        /// DevExpress, Navigation mode shows clickable crumbs and Edit mode shows a text box.
        /// </summary>
        public BreadCrumbMode BreadCrumbMode { get; set; }
        /// <summary>
        /// DropDownRows and the image settings (ImageIndex, RootImageIndex, Images) are stored but
        /// never read by this stub, whose popup lists every entry without images; DevExpress uses
        /// them to size the drop-down and draw node glyphs.
        /// </summary>
        public int DropDownRows { get; set; } = 7;
        public int ImageIndex { get; set; } = -1;
        public int RootImageIndex { get; set; } = -1;
        public object Images { get; set; }
        public bool SortNodesByCaption { get; set; }

        public event BreadCrumbNewNodeAddingEventHandler NewNodeAdding;
        public event BreadCrumbValidatePathEventHandler ValidatePath;
        public event EventHandler RootGlyphClick;
        public event BreadCrumbNodeClickEventHandler NodeClick;
        public event BreadCrumbNodeClickEventHandler NodeDropDownButtonClick;

        internal void RaiseValidatePath(object s, BreadCrumbValidatePathEventArgs e) => ValidatePath?.Invoke(s, e);
        internal void RaiseRootGlyphClick(object s) => RootGlyphClick?.Invoke(s, EventArgs.Empty);
        internal void RaiseNodeClick(object s, BreadCrumbNode n) => NodeClick?.Invoke(s, new BreadCrumbNodeClickEventArgs(n));
        internal void RaiseNodeDropDown(object s, BreadCrumbNode n) => NodeDropDownButtonClick?.Invoke(s, new BreadCrumbNodeClickEventArgs(n));
        internal void RaiseNewNodeAdding(object s, BreadCrumbNode n) => NewNodeAdding?.Invoke(s, new BreadCrumbNewNodeAddingEventArgs(n));
    }

    public class BreadCrumbEdit : ButtonEdit
    {
        private string _path = "";
        private readonly List<string> _history = new List<string>();
        private int _index = -1;

        public BreadCrumbEdit() : base(new RepositoryItemBreadCrumbEdit())
        {
            MaskBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { Path = MaskBox.Text; e.Handled = true; } };
            MaskBox.Leave += (s, e) => MaskBox.Text = _path;
            // In Navigation mode, any mouse press on the text raises RootGlyphClick in this stub;
            // in DevExpress, only a click on the root glyph at the left of the crumbs raises it.
            MaskBox.MouseDown += (s, e) => { if (Properties.BreadCrumbMode == BreadCrumbMode.Navigation) Properties.RaiseRootGlyphClick(this); };
        }

        public new RepositoryItemBreadCrumbEdit Properties => (RepositoryItemBreadCrumbEdit)PropertiesCore;
        public event BreadCrumbPathChangedEventHandler PathChanged;

        /// <summary>The shown path; setting it asks ValidatePath, records the step in the history and raises PathChanged.</summary>
        public string Path { get => _path; set => Navigate(value, true); }

        public bool CanGoBack => _index > 0;
        public bool CanGoForward => _index >= 0 && _index < _history.Count - 1;
        public bool CanGoUp => !string.IsNullOrEmpty(_path);

        public void GoBack() { if (CanGoBack) MoveTo(_index - 1); }
        public void GoForward() { if (CanGoForward) MoveTo(_index + 1); }

        public void GoUp()
        {
            if (!CanGoUp) return;
            string t = _path.Length > 1 ? _path.TrimEnd('\\', '/') : _path;
            string parent;
            try { parent = System.IO.Path.GetDirectoryName(t); } catch (ArgumentException) { parent = null; }
            Path = parent ?? "";
        }

        public BreadCrumbHistory GetNavigationHistory()
        {
            var h = new BreadCrumbHistory();
            foreach (var p in _history) h.Add(new BreadCrumbHistoryItem(p));
            return h;
        }

        public int GetNavigationHistoryCurrentItemIndex() => _index;
        public void SetNavigationHistoryCurrentItemIndex(int index) { if (index >= 0 && index < _history.Count) MoveTo(index); }

        /// <summary>Lists the recent paths (Properties.History, then the navigation history); a click goes there.</summary>
        public override void ShowPopup()
        {
            var menu = new ContextMenuStrip();
            var seen = new HashSet<string>();
            foreach (var item in Properties.History)
                if (!string.IsNullOrEmpty(item?.Path) && seen.Add(item.Path)) AddPopupItem(menu, item.Path);
            foreach (var p in _history)
                if (!string.IsNullOrEmpty(p) && seen.Add(p)) AddPopupItem(menu, p);
            if (Properties.Nodes.Count > 0 && menu.Items.Count > 0) menu.Items.Add(new ToolStripSeparator());
            foreach (var node in Properties.Nodes) menu.Items.Add(CreateNodeItem(node));
            if (menu.Items.Count > 0) menu.Show(this, new Point(0, Height));
        }

        /// <summary>Menu entry of a node: opening it asks NodeDropDownButtonClick for the children, a click goes there.</summary>
        private ToolStripMenuItem CreateNodeItem(BreadCrumbNode node)
        {
            var item = new ToolStripMenuItem(node.Caption);
            if (node.PopulateOnDemand || node.ChildNodes.Count > 0) item.DropDownItems.Add("...");
            item.DropDownOpening += (s, e) =>
            {
                int before = node.ChildNodes.Count;
                Properties.RaiseNodeDropDown(this, node);
                for (int i = before; i < node.ChildNodes.Count; i++) Properties.RaiseNewNodeAdding(this, node.ChildNodes[i]);
                item.DropDownItems.Clear();
                var children = new List<BreadCrumbNode>(node.ChildNodes);
                if (Properties.SortNodesByCaption) children.Sort((a, b) => string.Compare(a.Caption, b.Caption, StringComparison.CurrentCulture));
                foreach (var c in children) item.DropDownItems.Add(CreateNodeItem(c));
            };
            item.Click += (s, e) =>
            {
                Properties.RaiseNodeClick(this, node);
                if (!string.IsNullOrWhiteSpace(node.Path)) Path = node.Path;
            };
            return item;
        }

        private void AddPopupItem(ContextMenuStrip menu, string path) => menu.Items.Add(path, null, (s, e) => Path = path);

        protected override void OnButtonClick(ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == ButtonPredefines.DropDown || e.Button.Kind == ButtonPredefines.Combo) ShowPopup();
        }

        private void MoveTo(int index)
        {
            int old = _index;
            _index = index;
            if (!Navigate(_history[index], false)) _index = old;
        }

        private bool Navigate(string value, bool record)
        {
            value = value ?? "";
            var e = new BreadCrumbValidatePathEventArgs(value);
            Properties.RaiseValidatePath(this, e);
            if (e.ValidationResult == BreadCrumbValidatePathResult.Cancel) { MaskBox.Text = _path; return false; }
            value = e.Path ?? "";
            if (value == _path) { MaskBox.Text = _path; return true; }
            string old = _path;
            _path = value;
            if (record)
            {
                if (_index < _history.Count - 1) _history.RemoveRange(_index + 1, _history.Count - _index - 1);
                _history.Add(value);
                _index = _history.Count - 1;
            }
            EditValue = value;
            PathChanged?.Invoke(this, new BreadCrumbPathChangedEventArgs(old, value));
            return true;
        }
    }
}
