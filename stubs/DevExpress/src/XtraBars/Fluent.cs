// Stand-in for DevExpress WinForms (paid, not served): the Fluent Design form (an XtraForm with a title strip and a
// navigation control), the accordion navigation (one button per element; a click raises the element's Click), the
// header bar item, and the tabbed document manager (components that only hold the designer's settings).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraBars.FluentDesignSystem
{
    public class FluentDesignForm : XtraForm
    {
        public FluentDesignFormControl FluentDesignFormControl { get; set; }
        public Control NavigationControl { get; set; }
    }

    /// <summary>The client area of a Fluent Design form.</summary>
    public class FluentDesignFormContainer : Panel { }

    /// <summary>The title strip of a Fluent Design form, showing the form's caption.</summary>
    public class FluentDesignFormControl : Label
    {
        public FluentDesignFormControl() { Dock = DockStyle.Top; Height = 30; TextAlign = ContentAlignment.MiddleLeft; }
        public BarManager Manager { get; set; }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent is Form form) { Text = form.Text; form.TextChanged += (s, a) => Text = form.Text; }
        }
    }
}

namespace DevExpress.XtraBars.Navigation
{
    /// <summary>An entry of the accordion; shown as a button that raises Click.</summary>
    public class AccordionControlElement : Component
    {
        internal readonly Button View = new Button { Dock = DockStyle.Top, Height = 36, FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft };
        public AccordionControlElement() { View.Click += (s, e) => Click?.Invoke(this, EventArgs.Empty); }
        public string Text { get => View.Text; set => View.Text = value; }
        public bool Visible { get => _visible; set { _visible = value; View.Visible = value; } }
        private bool _visible = true;
        public event EventHandler Click;
    }

    public class AccordionControlElementCollection : List<AccordionControlElement>
    {
        private readonly AccordionControl _owner;
        internal AccordionControlElementCollection(AccordionControl owner) { _owner = owner; }
        public void AddRange(AccordionControlElement[] elements)
        {
            AddRange((IEnumerable<AccordionControlElement>)elements);
            _owner.ShowElements();
        }
    }

    /// <summary>A side bar listing its elements from top to bottom.</summary>
    public class AccordionControl : Panel
    {
        public AccordionControl() { Elements = new AccordionControlElementCollection(this); AutoScroll = true; }
        public AccordionControlElementCollection Elements { get; }

        internal void ShowElements()
        {
            Controls.Clear();
            // Docked Top: the last added sits at the top, so add in reverse order.
            for (int i = Elements.Count - 1; i >= 0; i--) Controls.Add(Elements[i].View);
        }
    }
}

namespace DevExpress.XtraBars
{
    /// <summary>A caption in a bar (a label that is not clickable).</summary>
    public class BarHeaderItem : BarItem
    {
        protected override ToolStripItem CreateViewCore(bool inMenu) => new ToolStripLabel { Font = new Font(Control.DefaultFont, FontStyle.Bold) };
    }
}

namespace DevExpress.XtraBars.Docking2010
{
    public class DocumentManager : Component
    {
        public DocumentManager() { }
        public DocumentManager(IContainer container) { container?.Add(this); }
        public Views.BaseView View { get; set; }
        public ContainerControl ContainerControl { get; set; }
    }
}

namespace DevExpress.XtraBars.Docking2010.Views
{
    public class BaseView : Component { }
    public class BaseDocument : Component { public string Caption { get; set; } public Control Control { get; set; } }
}

namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    public class TabbedView : BaseView { }
    public class DocumentGroup : Component { }
    public class Document : BaseDocument { }
}
