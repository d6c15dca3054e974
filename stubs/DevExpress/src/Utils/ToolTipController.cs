// Stand-in for DevExpress WinForms (paid, not served): tool tips asked from the code (GetActiveObjectInfo) and shown
// through a Windows Forms ToolTip; key shortcuts and the behaviour manager.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>
    /// Tool tips here go through one Windows Forms ToolTip. ProcessMouseMove asks
    /// GetActiveObjectInfo for an info and shows only its Text, so a SuperTip or Title set on that
    /// info is not shown, unlike DevExpress, and the suite's HTML tags are stripped rather than
    /// rendered.
    /// </summary>
    public enum ToolTipIconType { None, Application, Asterisk, Error, Exclamation, Hand, Information, Question, Warning, WindLogo }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo() { }
        public ToolTipControlInfo(object obj, string text) { Object = obj; Text = text; }
        public ToolTipControlInfo(object obj, string text, string title) : this(obj, text) { Title = title; }
        public object Object { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public SuperToolTip SuperTip { get; set; }
        /// <summary>True: the text carries the suite's HTML tags (&lt;b&gt;, &lt;color=red&gt;), which the plain tool tip leaves out.</summary>
        public DefaultBoolean AllowHtmlText { get; set; }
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

        private readonly Dictionary<Control, string> _titles = new Dictionary<Control, string>();
        private readonly Dictionary<Control, ToolTipIconType> _icons = new Dictionary<Control, ToolTipIconType>();

        public ToolTipController() { _tip.Popup += OnPopup; }
        public ToolTipController(IContainer container) : this() { container?.Add(this); }

        /// <summary>
        /// Kept but never applied to the tip in this stub.
        /// </summary>
        public AppearanceObject AppearanceTitle { get; } = new AppearanceObject();

        /// <summary>The control's own tool tip text (with the title and icon set for it).</summary>
        public void SetToolTip(Control control, string text) => _tip.SetToolTip(control, text);
        public void SetTitle(Control control, string title) => _titles[control] = title;
        public void SetToolTipIconType(Control control, ToolTipIconType type) => _icons[control] = type;
        public string GetToolTip(Control control) => _tip.GetToolTip(control);

        private void OnPopup(object sender, PopupEventArgs e)
        {
            var c = e.AssociatedControl;
            _tip.ToolTipTitle = c != null && _titles.TryGetValue(c, out var t) ? t : "";
            var icon = c != null && _icons.TryGetValue(c, out var i) ? i : ToolTipIconType.None;
            // Windows Forms offers only four tool tip icons, so Asterisk, Question, Application
            // and WindLogo all show the information icon here, where DevExpress draws each type's
            // own icon.
            _tip.ToolTipIcon = icon == ToolTipIconType.Error || icon == ToolTipIconType.Hand ? ToolTipIcon.Error
                : icon == ToolTipIconType.Warning || icon == ToolTipIconType.Exclamation ? ToolTipIcon.Warning
                : icon == ToolTipIconType.None ? ToolTipIcon.None : ToolTipIcon.Info;
        }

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
            bool html = e.Info.AllowHtmlText == DefaultBoolean.True || (e.Info.AllowHtmlText == DefaultBoolean.Default && AllowHtmlText);
            string text = html ? StripHtml(e.Info.Text) : e.Info.Text;
            if (Equals(_shownFor, e.Info.Object) && _tip.GetToolTip(shownOn) == text) return;
            _shownFor = e.Info.Object;
            _tip.SetToolTip(shownOn, text);
        }

        /// <summary>The text without the suite's HTML tags.</summary>
        internal static string StripHtml(string text) => text == null ? null : System.Text.RegularExpressions.Regex.Replace(text, @"</?(b|i|u|s|br|color|size|backcolor|font|href)\b[^>]*>", m => m.Value.StartsWith("<br", StringComparison.OrdinalIgnoreCase) ? Environment.NewLine : "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);


        protected override void Dispose(bool disposing) { if (disposing) _tip.Dispose(); base.Dispose(disposing); }
    }

    public class ToolTipItem
    {
        public string Text { get; set; }
        public int LeftIndent { get; set; }
    }

    public class ToolTipTitleItem : ToolTipItem { }

    /// <summary>A tool tip made of title and text items.</summary>
    public class SuperToolTip
    {
        public List<ToolTipItem> Items { get; } = new List<ToolTipItem>();
        public DefaultBoolean AllowHtmlText { get; set; }
        public ToolTipItem Add(string text) { var i = new ToolTipItem { Text = text }; Items.Add(i); return i; }

        /// <summary>Replaces the items with a title and a text.</summary>
        public void InitToolTip(string title, string text)
        {
            Items.Clear();
            Items.Add(new ToolTipTitleItem { Text = title });
            Items.Add(new ToolTipItem { Text = text, LeftIndent = 6 });
        }

        public override string ToString()
        {
            string s = string.Join(Environment.NewLine, Items.ConvertAll(i => i.Text));
            return AllowHtmlText == DefaultBoolean.True ? ToolTipController.StripHtml(s) : s;
        }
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
