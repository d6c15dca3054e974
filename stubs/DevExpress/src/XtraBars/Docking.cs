// Stand-in for DevExpress WinForms (paid, not served): dock panels (a panel docked to a side of the form, with a
// caption bar holding its custom header buttons) and the bar item that hosts an editor.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars.Docking2010
{
    /// <summary>
    /// Dock panels here are plain panels docked to a side of their parent, with a caption label and
    /// the visible custom header buttons drawn as labels. Unlike DevExpress, they cannot float,
    /// auto-hide, tab or be dragged, and the header has no close or pin buttons.
    /// </summary>
    public enum ButtonStyle { PushButton, CheckButton, Separator }

    public interface IButton
    {
        string Caption { get; }
        bool Checked { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
    }

    public class ButtonEventArgs : EventArgs
    {
        public ButtonEventArgs(IButton button) { Button = button; }
        public IButton Button { get; }
    }

    public delegate void ButtonEventHandler(object sender, ButtonEventArgs e);
}

namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }
    public enum DockVisibility { Visible, Hidden, AutoHide }

    public class CustomHeaderButtonImageOptions : ImageOptions { }

    public class CustomHeaderButton : IButton
    {
        public CustomHeaderButton() { }
        public CustomHeaderButton(string caption, ButtonStyle style) { Caption = caption; Style = style; }
        /// <summary>
        /// superTip, isLeft, useCaption, appearance and visibleIndex are ignored in this stub.
        /// </summary>
        public CustomHeaderButton(string caption, bool isChecked, CustomHeaderButtonImageOptions imageOptions, ButtonStyle style, string toolTip, int groupIndex,
            bool enabled, SuperToolTip superTip, bool visible, bool isLeft, bool useCaption, SerializableAppearanceObject appearance, object tag, int visibleIndex)
        {
            Caption = caption; Checked = isChecked; ImageOptions = imageOptions ?? new CustomHeaderButtonImageOptions(); Style = style; ToolTip = toolTip;
            GroupIndex = groupIndex; Enabled = enabled; Visible = visible; Tag = tag;
        }

        public string Caption { get; set; }
        public bool Checked { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public ButtonStyle Style { get; set; }
        public string ToolTip { get; set; }
        public int GroupIndex { get; set; } = -1;
        public object Tag { get; set; }
        public CustomHeaderButtonImageOptions ImageOptions { get; } = new CustomHeaderButtonImageOptions();
    }

    public class ButtonCollection : DXCollection<IButton> { }

    public class DockPanelOptions
    {
        public bool ShowAutoHideButton { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
    }

    /// <summary>Its controls (a ControlContainer) sit under a caption bar showing Text and the custom header buttons.</summary>
    public class DockPanel : Panel
    {
        private readonly Panel _header = new Panel { Dock = System.Windows.Forms.DockStyle.Top, Height = 24 };
        private readonly Label _caption = new Label { Dock = System.Windows.Forms.DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = System.Windows.Forms.DockStyle.Right, AutoSize = true, WrapContents = false, FlowDirection = FlowDirection.RightToLeft };
        private DockingStyle _dock;
        private DockVisibility _visibility;

        public DockPanel()
        {
            _header.Controls.Add(_caption);
            _header.Controls.Add(_buttons);
            Controls.Add(_header);
            CustomHeaderButtons.CollectionChanged += (s, e) => BuildButtons();
            _caption.MouseClick += (s, e) => OnMouseClick(e);
        }

        public Guid ID { get; set; }
        public DockManager DockManager { get; internal set; }
        public DockPanelOptions Options { get; } = new DockPanelOptions();
        public Size OriginalSize { get; set; }
        public ButtonCollection CustomHeaderButtons { get; } = new ButtonCollection();
        public ControlContainer ControlContainer => Controls.OfType<ControlContainer>().FirstOrDefault();
        public override string Text { get => _caption.Text; set { _caption.Text = value; base.Text = value; } }

        public event ButtonEventHandler CustomButtonClick;
        public event EventHandler VisibilityChanged;
        public event EventHandler ClosingPanel;

        public new DockingStyle Dock
        {
            get => _dock;
            set
            {
                _dock = value;
                // Float maps to no docking, not to a floating window as in DevExpress.
                base.Dock = value == DockingStyle.Left ? System.Windows.Forms.DockStyle.Left : value == DockingStyle.Right ? System.Windows.Forms.DockStyle.Right
                    : value == DockingStyle.Top ? System.Windows.Forms.DockStyle.Top : value == DockingStyle.Bottom ? System.Windows.Forms.DockStyle.Bottom
                    : value == DockingStyle.Fill ? System.Windows.Forms.DockStyle.Fill : System.Windows.Forms.DockStyle.None;
            }
        }

        public DockVisibility Visibility
        {
            get => _visibility;
            // AutoHide leaves the panel shown in place, whereas DevExpress collapses it to a tab
            // at the form's edge.
            set { if (_visibility == value) return; _visibility = value; base.Visible = value != DockVisibility.Hidden; VisibilityChanged?.Invoke(this, EventArgs.Empty); }
        }

        public new void Show() => Visibility = DockVisibility.Visible;
        public new void Hide() => Visibility = DockVisibility.Hidden;
        public void Close() { ClosingPanel?.Invoke(this, EventArgs.Empty); Hide(); }

        /// <summary>Raises CustomButtonClick as a click on the header button would.</summary>
        public void PerformClick(IButton button) => CustomButtonClick?.Invoke(this, new ButtonEventArgs(button));

        protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); _header.SendToBack(); }

        private void BuildButtons()
        {
            _buttons.Controls.Clear();
            foreach (var b in CustomHeaderButtons.Where(b => b.Visible))
            {
                var c = new Label { Text = b.Caption, AutoSize = true, Enabled = b.Enabled, BorderStyle = BorderStyle.FixedSingle, Margin = new Padding(2) };
                // A click here does not toggle a CheckButton's Checked, unlike DevExpress. The
                // labels are rebuilt only when the collection changes, so later edits to a
                // button's Caption, Enabled or Visible are not shown.
                c.Click += (s, e) => { if (b.Enabled) PerformClick(b); };
                _buttons.Controls.Add(c);
            }
        }
    }

    public class ControlContainer : Panel { }

    public class DockPanelCollection : DXCollection<DockPanel> { }

    public class DockManager : Component, ISupportInitialize
    {
        public DockManager() { RootPanels.ItemAdded = p => p.DockManager = this; }
        public DockManager(IContainer container) : this() { container?.Add(this); }
        public ContainerControl Form { get; set; }
        public object MenuManager { get; set; }
        public DockPanelCollection RootPanels { get; } = new DockPanelCollection();
        public DXCollection<string> TopZIndexControls { get; } = new DXCollection<string>();
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraBars
{
    /// <summary>A bar item showing an editor made from its Edit settings; EditValue follows the editor.</summary>
    public class BarEditItem : BarItem
    {
        private object _value;
        private RepositoryItem _edit;
        private readonly List<BaseEdit> _editors = new List<BaseEdit>();

        public RepositoryItem Edit { get => _edit; set { _edit = value; UpdateViews(); } }
        public int EditWidth { get; set; } = 100;
        public int EditHeight { get; set; } = -1;
        public event EventHandler EditValueChanged;
        public event EventHandler ShowingEditor;

        public object EditValue
        {
            get => _value;
            set
            {
                if (Equals(_value, value)) return;
                _value = value;
                foreach (var e in _editors) e.EditValue = value;
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The editors currently shown for this item (one per bar or menu link).</summary>
        public IEnumerable<BaseEdit> Editors => _editors;

        protected override ToolStripItem CreateViewCore(bool inMenu)
        {
            var panel = new FlowLayoutPanel { AutoSize = true, WrapContents = false, BackColor = Color.Transparent, Margin = Padding.Empty };
            var label = new Label { AutoSize = true, Text = Caption, Anchor = AnchorStyles.Left, Margin = new Padding(3, 6, 3, 0) };
            var editor = BaseEdit.CreateEditor(_edit);
            editor.Width = Size.Width > 0 ? Size.Width : EditWidth;
            if (EditHeight > 0) editor.Height = EditHeight;
            // Otherwise a text editor is as high as its text, also after the screen's font scaling (which would shrink it).
            else if (editor is TextEdit text) { EventHandler fit = (s, e) => text.Height = text.MaskBox.PreferredHeight; text.Resize += fit; text.FontChanged += fit; fit(null, null); }
            editor.EditValue = _value;
            editor.EditValueChanged += (s, e) => EditValue = editor.EditValue;
            editor.Enter += (s, e) => ShowingEditor?.Invoke(this, EventArgs.Empty);
            _editors.Add(editor);
            editor.Disposed += (s, e) => _editors.Remove(editor);
            panel.Controls.Add(label);
            panel.Controls.Add(editor);
            return new EditHost(panel) { AutoSize = true };
        }

        /// <summary>Holds the caption and editor of an edit item on a bar at their full size (the tool strip would keep the panel's first size).</summary>
        private class EditHost : ToolStripControlHost
        {
            internal EditHost(Control c) : base(c) { }

            protected override void OnBoundsChanged()
            {
                base.OnBoundsChanged();
                var size = Control.GetPreferredSize(Size.Empty);
                Control.SetBounds(Bounds.X, Bounds.Y + Math.Max(0, (Bounds.Height - size.Height) / 2), size.Width, size.Height);
            }
        }

        protected override void UpdateView(ToolStripItem view, BarItemLink link)
        {
            view.Enabled = Enabled;
            view.Available = IsVisible && (link == null || link.Visible);
            if (view is ToolStripControlHost host && host.Control.Controls.Count > 0) host.Control.Controls[0].Text = Caption;
        }
    }
}

namespace DevExpress.Utils.Behaviors
{
    public class Behavior { }
}

namespace DevExpress.Utils.DragDrop
{
    /// <summary>Drag-and-drop between controls: the target raises DragOver and DragDrop with the dragged data.</summary>
    public class DragDropEvents : Component
    {
        public DragDropEvents() { }
        public DragDropEvents(IContainer container) { container?.Add(this); }
        public event DragEventHandler DragOver;
        public event DragEventHandler DragDrop;
        internal void RaiseDragOver(object sender, DragEventArgs e) => DragOver?.Invoke(sender, e);
        internal void RaiseDragDrop(object sender, DragEventArgs e) => DragDrop?.Invoke(sender, e);
    }

    public class DragDropBehavior : DevExpress.Utils.Behaviors.Behavior
    {
        internal DragDropBehavior(DragDropEvents events, bool allowDrop) { Events = events; AllowDrop = allowDrop; }
        public DragDropEvents Events { get; }
        public bool AllowDrop { get; }

        /// <summary>
        /// Only events and allowDrop are kept. Unlike DevExpress, no drag is ever started from the
        /// control, and no preview or insert indicator is drawn.
        /// </summary>
        public static DragDropBehavior Create(Type sourceType, bool previewVisible, bool insertIndicatorVisible, bool allowDrop, bool allowDrag, DragDropEvents events)
            => new DragDropBehavior(events, allowDrop);

        /// <summary>Lets the control accept drops and hands them to the events.</summary>
        internal void Attach(System.Windows.Forms.Control control)
        {
            control.AllowDrop = AllowDrop;
            if (Events == null) return;
            control.DragOver += (s, e) => Events.RaiseDragOver(s, e);
            control.DragDrop += (s, e) => Events.RaiseDragDrop(s, e);
        }
    }
}
