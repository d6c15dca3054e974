// Stand-in for DevExpress WinForms (paid, not served): tool tips asked from the code (GetActiveObjectInfo) and shown
// through a Windows Forms ToolTip; key shortcuts and the behaviour manager.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class ToolTipControlInfo
    {
        public ToolTipControlInfo() { }
        public ToolTipControlInfo(object obj, string text) { Object = obj; Text = text; }
        public ToolTipControlInfo(object obj, string text, string title) : this(obj, text) { Title = title; }
        public object Object { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public SuperToolTip SuperTip { get; set; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, object obj, ToolTipControlInfo info, Point controlMousePosition)
        { SelectedControl = control; SelectedObject = obj; Info = info; ControlMousePosition = controlMousePosition; }
        public Control SelectedControl { get; }
        public object SelectedObject { get; set; }
        public ToolTipControlInfo Info { get; set; }
        public Point ControlMousePosition { get; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    /// <summary>Asks GetActiveObjectInfo for the text under the mouse and shows it in a tool tip.</summary>
    public class ToolTipController : Component
    {
        private readonly ToolTip _tip = new ToolTip();
        private object _shownFor;

        public ToolTipController() { }
        public ToolTipController(IContainer container) { container?.Add(this); }

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;
        public bool AllowHtmlText { get; set; }
        public int InitialDelay { get => _tip.InitialDelay; set => _tip.InitialDelay = value; }
        public int AutoPopDelay { get => _tip.AutoPopDelay; set => _tip.AutoPopDelay = value; }

        /// <summary>Called by a control on mouse move: shows the tool tip that GetActiveObjectInfo supplies.</summary>
        public void ProcessMouseMove(Control control, Control shownOn, Point pointInControl)
        {
            var e = new ToolTipControllerGetActiveObjectInfoEventArgs(control, null, null, pointInControl);
            GetActiveObjectInfo?.Invoke(this, e);
            if (e.Info == null || string.IsNullOrEmpty(e.Info.Text)) { _tip.Hide(shownOn); _shownFor = null; return; }
            if (Equals(_shownFor, e.Info.Object) && _tip.GetToolTip(shownOn) == e.Info.Text) return;
            _shownFor = e.Info.Object;
            _tip.SetToolTip(shownOn, e.Info.Text);
        }


        protected override void Dispose(bool disposing) { if (disposing) _tip.Dispose(); base.Dispose(disposing); }
    }

    public class ToolTipItem
    {
        public string Text { get; set; }
    }

    public class ToolTipTitleItem : ToolTipItem { }

    /// <summary>A tool tip made of title and text items.</summary>
    public class SuperToolTip
    {
        public List<ToolTipItem> Items { get; } = new List<ToolTipItem>();
        public ToolTipItem Add(string text) { var i = new ToolTipItem { Text = text }; Items.Add(i); return i; }
        public override string ToString() => string.Join(Environment.NewLine, Items.ConvertAll(i => i.Text));
    }

    public class KeyShortcut
    {
        public static readonly KeyShortcut Empty = new KeyShortcut(Keys.None);
        public KeyShortcut(Keys key) { Key = key; }
        public Keys Key { get; }
        public bool IsExist => Key != Keys.None;
        public override string ToString() => Key == Keys.None ? "" : Key.ToString();
    }
}

namespace DevExpress.Utils.Behaviors
{
    /// <summary>Holds behaviours attached to controls; the stand-in keeps them without extra effects.</summary>
    public class BehaviorManager : Component, ISupportInitialize
    {
        public BehaviorManager() { }
        public BehaviorManager(IContainer container) { container?.Add(this); }
        public List<Behavior> Behaviors { get; } = new List<Behavior>();

        /// <summary>Attaches the behaviours (drag-and-drop) to the control.</summary>
        public void SetBehaviors(System.Windows.Forms.Control control, Behavior[] behaviors)
        {
            foreach (var b in behaviors)
            {
                Behaviors.Add(b);
                (b as DevExpress.Utils.DragDrop.DragDropBehavior)?.Attach(control);
            }
        }
        public void BeginInit() { }
        public void EndInit() { }
    }
}
