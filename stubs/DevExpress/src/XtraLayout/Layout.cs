// Stand-in for DevExpress WinForms (paid, not served): the layout control. Each layout item places its control in
// the item's rectangle; when the control is resized the rectangles are scaled with it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }

    public struct Padding
    {
        public Padding(int all) : this(all, all, all, all) { }
        public Padding(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }
}

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, SupportHorzAlignment, SupportVertAlignment, Custom }

    public class BaseLayoutItem : Component, ISupportInitialize
    {
        private LayoutVisibility _visibility;
        internal event EventHandler Changed;

        public string Name { get; set; }
        public string Text { get; set; }
        public string CustomizationFormText { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        /// <summary>
        /// MinSize is never read here, and MaxSize is applied whatever SizeConstraintsType holds,
        /// while in DevExpress both take effect only when SizeConstraintsType is Custom.
        /// </summary>
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public Size TextSize { get; set; }
        public bool TextVisible { get; set; } = true;
        /// <summary>
        /// Ignored: OnPaint always draws the caption to the left of the control, whereas DevExpress
        /// can place it at the top, right or bottom.
        /// </summary>
        public Locations TextLocation { get; set; }
        public bool AllowHotTrack { get; set; }
        public object Tag { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public Utils.Padding Padding { get; set; } = new Utils.Padding(2);
        public Utils.Padding Spacing { get; set; }
        public AppearanceObject AppearanceItemCaption { get; } = new AppearanceObject();
        public LayoutControlGroup Parent { get; internal set; }
        public int Width { get => Size.Width; set => Size = new Size(value, Size.Height); }
        public int Height { get => Size.Height; set => Size = new Size(Size.Width, value); }
        public Rectangle Bounds => new Rectangle(Location, Size);
        public LayoutVisibility Visibility { get => _visibility; set { _visibility = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool IsHidden => _visibility == LayoutVisibility.Never || _visibility == LayoutVisibility.OnlyInCustomization;

        public void BeginInit() { }
        public void EndInit() { }
        internal void RaiseChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>A layout item holding a control (and its caption when TextVisible).</summary>
    public class LayoutControlItem : BaseLayoutItem
    {
        private Control _control;
        public Control Control { get => _control; set { _control = value; RaiseChanged(); } }
        /// <summary>When set, the control keeps its own size and sits at this place in the item's rectangle.</summary>
        public ContentAlignment? ControlAlignment { get; set; }
        /// <summary>CustomSize: the caption takes TextSize.Width, then TextToControlDistance before the control.</summary>
        public TextAlignModeItem TextAlignMode { get; set; }
        public int TextToControlDistance { get; set; } = 4;
    }

    public enum TextAlignModeItem { UseParentOptions, CustomSize }

    public class EmptySpaceItem : BaseLayoutItem { public EmptySpaceItem() { TextVisible = false; } }
    public class SimpleLabelItem : BaseLayoutItem { }
    public class SplitterItem : BaseLayoutItem { }

    public class LayoutGroupItemCollection : DXCollection<BaseLayoutItem> { }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutControlGroup()
        {
            Items.ItemAdded = i => { i.Parent = this; i.Changed += (s, e) => RaiseChanged(); };
            Items.CollectionChanged += (s, e) => RaiseChanged();
        }

        public LayoutGroupItemCollection Items { get; } = new LayoutGroupItemCollection();
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        /// <summary>
        /// Stored only: this stub draws no group border or caption, while DevExpress frames a group
        /// with visible borders and uses its Text as the header.
        /// </summary>
        public bool GroupBordersVisible { get; set; } = true;


        internal IEnumerable<BaseLayoutItem> AllItems()
        {
            foreach (var i in Items)
            {
                yield return i;
                if (i is LayoutControlGroup g) foreach (var c in g.AllItems()) yield return c;
            }
        }
    }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    public class LayoutControl : Panel, ISupportInitialize, DevExpress.XtraEditors.IStyleController
    {
        private LayoutControlGroup _root;
        private Size _designSize;
        private bool _initializing;

        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();
        /// <summary>
        /// Stored only: no customization menu or form is offered here, unlike DevExpress, which
        /// lets the user rearrange items when this is true.
        /// </summary>
        public bool AllowCustomization { get; set; }

        public LayoutControlGroup Root
        {
            get => _root;
            set { _root = value; if (value != null) value.Changed += (s, e) => PerformLayout(); }
        }

        public void BeginInit() => _initializing = true;
        public void EndInit() { _initializing = false; PerformLayout(); }
        public void BeginUpdate() => _initializing = true;
        public void EndUpdate() => EndInit();

        /// <summary>Places each item's control in its rectangle, scaled from the root group's design size.</summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (_initializing || _root == null) return;
            var items = _root.AllItems().Where(i => !(i is LayoutControlGroup)).ToList();
            if (_designSize.IsEmpty)
            {
                int w = items.Count == 0 ? 0 : items.Max(i => i.Location.X + i.Size.Width);
                int h = items.Count == 0 ? 0 : items.Max(i => i.Location.Y + i.Size.Height);
                _designSize = new Size(Math.Max(1, w), Math.Max(1, h));
            }
            const int margin = 10;
            double sx = Math.Max(0, ClientSize.Width - 2 * margin) / (double)_designSize.Width;
            double sy = Math.Max(0, ClientSize.Height - 2 * margin) / (double)_designSize.Height;
            foreach (var item in items.OfType<LayoutControlItem>())
            {
                if (item.Control == null) continue;
                item.Control.Visible = !item.IsHidden;
                int x = (int)Math.Round(item.Location.X * sx), y = (int)Math.Round(item.Location.Y * sy);
                int w = (int)Math.Round(item.Size.Width * sx), h = (int)Math.Round(item.Size.Height * sy);
                if (item.MaxSize.Height > 0 && h > item.MaxSize.Height) h = item.MaxSize.Height;
                if (item.MaxSize.Width > 0 && w > item.MaxSize.Width) w = item.MaxSize.Width;
                int caption = !item.TextVisible || string.IsNullOrEmpty(item.Text) ? 0
                    : item.TextAlignMode == TextAlignModeItem.CustomSize ? item.TextSize.Width + item.TextToControlDistance
                    : Math.Max(item.TextSize.Width, TextRenderer.MeasureText(item.Text, Font).Width) + item.TextToControlDistance;
                var p = item.Padding;
                var cell = new Rectangle(margin + x + p.Left + caption, margin + y + p.Top, Math.Max(1, w - p.Left - p.Right - caption), Math.Max(1, h - p.Top - p.Bottom));
                item.Control.Bounds = item.ControlAlignment == null ? cell : Align(cell, item.Control.Size, item.ControlAlignment.Value);
                if (item.Control.Parent != this) Controls.Add(item.Control);
            }
        }

        private static Rectangle Align(Rectangle cell, Size size, ContentAlignment a)
        {
            int w = Math.Min(size.Width, cell.Width), h = Math.Min(size.Height, cell.Height);
            int col = (a & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft)) != 0 ? 0 : (a & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0 ? 1 : 2;
            int row = (a & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight)) != 0 ? 0 : (a & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0 ? 1 : 2;
            return new Rectangle(cell.X + (cell.Width - w) * col / 2, cell.Y + (cell.Height - h) * row / 2, w, h);
        }

        /// <summary>The control with that name on the layout (held by an item or placed directly).</summary>
        public Control GetControlByName(string name)
        {
            var found = Controls.Find(name, true);
            if (found.Length > 0) return found[0];
            return _root?.AllItems().OfType<LayoutControlItem>().Select(i => i.Control).FirstOrDefault(c => c != null && c.Name == name);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_root == null || _designSize.IsEmpty) return;
            foreach (var item in _root.AllItems().OfType<LayoutControlItem>().Where(i => i.Control != null && i.TextVisible && !string.IsNullOrEmpty(i.Text) && !i.IsHidden))
                TextRenderer.DrawText(e.Graphics, item.Text, Font, new Point(item.Control.Left - TextRenderer.MeasureText(item.Text, Font).Width - 4, item.Control.Top + 3), ForeColor);
        }
    }
}
