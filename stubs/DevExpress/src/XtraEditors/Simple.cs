// Stand-in for DevExpress WinForms (paid, not served): label, panel, button, separator, user control and form, as
// Windows Forms controls that apply the suite's appearance settings.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum ImageAlignToText { None, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom, TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight }
    public enum TileItemContentAlignment { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight, Manual }
    public enum TileItemImageScaleMode { Default, NoScale, Stretch, StretchHorizontal, StretchVertical, ZoomInside, ZoomOutside, Squeeze }
    public enum NavigatorButtonsTextLocation { None, Begin, Center, End }
    public enum ExpressionEditorMode { Default, Standard, AutoComplete }
    public enum RadioItemHorzAlignment { Near, Center, Far }
    public enum RadioGroupItemsLayout { Default, Columns, Flow }

    internal static class Border
    {
        public static BorderStyle ToWinForms(BorderStyles style, BorderStyle defaultStyle) =>
            style == BorderStyles.Default ? defaultStyle : style == BorderStyles.NoBorder ? BorderStyle.None : style == BorderStyles.Style3D ? BorderStyle.Fixed3D : BorderStyle.FixedSingle;
    }

    public class LabelControl : Label
    {
        private LabelAutoSizeMode _autoSizeMode;
        private BorderStyles _borderStyle;
        private AppearanceObject _current;

        public LabelControl()
        {
            AutoSize = true;
            _current = Appearance;
            Appearance.Changed += (s, e) => ApplyAppearance();
            ImageOptions.Changed += (s, e) => ApplyAppearance();
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHovered { get; } = new AppearanceObject();
        public AppearanceObject AppearancePressed { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public DefaultBoolean AllowGlyphSkinning { get; set; }
        public ImageAlignToText ImageAlignToText { get; set; }
        public string ToolTip { get => EditorToolTip.Get(this); set => EditorToolTip.Set(this, value); }
        public string ToolTipTitle { get => EditorToolTip.GetTitle(this); set => EditorToolTip.SetTitle(this, value); }
        public DefaultBoolean AllowHtmlTextInToolTip { get; set; }
        public ToolTipIconType ToolTipIconType { get; set; }

        public LabelAutoSizeMode AutoSizeMode
        {
            get => _autoSizeMode;
            set { _autoSizeMode = value; AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal; FitHeight(); }
        }

        public new BorderStyles BorderStyle
        {
            get => _borderStyle;
            set { _borderStyle = value; base.BorderStyle = Border.ToWinForms(value, System.Windows.Forms.BorderStyle.None); }
        }

        private void ApplyAppearance()
        {
            Appearance.ApplyTo(this);
            if (Appearance.Options.UseTextOptions || Appearance.TextOptions.HAlignment != HorzAlignment.Default || Appearance.TextOptions.VAlignment != VertAlignment.Default)
                TextAlign = Appearance.TextOptions.ToContentAlignment();
            Image = ImageOptions.GetImage() ?? ImageCollection.GetImageListImage(_current.ImageList ?? Appearance.ImageList, _current.ImageIndex >= 0 ? _current.ImageIndex : Appearance.ImageIndex);
            if (Image != null && string.IsNullOrEmpty(Text)) ImageAlign = ContentAlignment.MiddleCenter;
            FitHeight();
        }

        /// <summary>
        /// The image index alone decides which state is used. A hovered or pressed appearance
        /// changes only the shown image, and its colors and font are never applied; DevExpress
        /// instead draws the label with that state's appearance.
        /// </summary>
        private void Show(AppearanceObject state) { _current = state.ImageIndex >= 0 ? state : Appearance; ApplyAppearance(); }
        protected override void OnMouseEnter(EventArgs e) { Show(AppearanceHovered); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { Show(Appearance); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { Show(AppearancePressed); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { Show(AppearanceHovered); base.OnMouseUp(e); }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); }

        private void FitHeight()
        {
            if (_autoSizeMode == LabelAutoSizeMode.Vertical && Width > 0)
                Height = Math.Max(Height, GetPreferredSize(new Size(Width, 0)).Height);
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles _borderStyle;

        public PanelControl()
        {
            base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public new BorderStyles BorderStyle
        {
            get => _borderStyle;
            set { _borderStyle = value; base.BorderStyle = Border.ToWinForms(value, System.Windows.Forms.BorderStyle.FixedSingle); }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A panel with a caption (the group's Text).</summary>
    public class GroupControl : GroupBox, ISupportInitialize
    {
        public GroupControl() { Appearance.Changed += (s, e) => Appearance.ApplyTo(this); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// The caption is still drawn when this is false, since GroupBox always shows its Text; in
        /// DevExpress, false hides the caption.
        /// </summary>
        public bool ShowCaption { get; set; } = true;
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SimpleButton : Button
    {
        private BorderStyles _buttonStyle;

        public SimpleButton()
        {
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
            ImageOptions.Changed += (s, e) => Image = ImageOptions.GetImage();
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHovered { get; } = new AppearanceObject();
        public AppearanceObject AppearancePressed { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public bool AllowFocus { get => TabStop; set => TabStop = value; }
        public object StyleController { get; set; }
        public bool ShowToolTips { get; set; }
        public DefaultBoolean ShowFocusRectangle { get; set; }
        public string ToolTip { get => EditorToolTip.Get(this); set => EditorToolTip.Set(this, value); }
        /// <summary>
        /// In this stub the super tip is reduced to a plain tooltip of its ToString text, while
        /// DevExpress shows the super tip's own content.
        /// </summary>
        public SuperToolTip SuperTip { get => _superTip; set { _superTip = value; EditorToolTip.Set(this, value?.ToString()); } }
        private SuperToolTip _superTip;

        public BorderStyles ButtonStyle
        {
            get => _buttonStyle;
            set { _buttonStyle = value; FlatStyle = value == BorderStyles.HotFlat || value == BorderStyles.Flat || value == BorderStyles.UltraFlat ? FlatStyle.Flat : FlatStyle.Standard; }
        }

        /// <summary>Raises Click as a user click would, when the button is enabled.</summary>
        public new void PerformClick()
        {
            if (!Enabled) return;
            OnClick(EventArgs.Empty);
        }
    }

    /// <summary>A horizontal or vertical line.</summary>
    public class SeparatorControl : Control, ISupportInitialize
    {
        public SeparatorControl() { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); Padding = new Padding(9); }
        public Color LineColor { get; set; } = Color.Silver;
        public int LineThickness { get; set; } = 1;
        public Orientation LineOrientation { get; set; } = Orientation.Horizontal;
        public bool AutoSizeMode { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(LineColor, LineThickness))
            {
                if (LineOrientation == Orientation.Horizontal) e.Graphics.DrawLine(pen, Padding.Left, Height / 2, Width - Padding.Right, Height / 2);
                else e.Graphics.DrawLine(pen, Width / 2, Padding.Top, Width / 2, Height - Padding.Bottom);
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class XtraUserControl : UserControl
    {
        public XtraUserControl() { Appearance.Changed += (s, e) => Appearance.ApplyTo(this); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class FormIconOptions
    {
        private readonly Form _form;
        internal FormIconOptions(Form form) { _form = form; }
        public Icon Icon { get => _form.Icon; set => _form.Icon = value; }
        /// <summary>
        /// In this stub Image and SvgImage are stored but never become the form's icon, unlike
        /// DevExpress, where setting them changes it.
        /// </summary>
        public Image Image { get; set; }
        public Utils.Svg.SvgImage SvgImage { get; set; }
        public bool ShowIcon { get => _form.ShowIcon; set => _form.ShowIcon = value; }
    }

    public class XtraForm : Form
    {
        public XtraForm()
        {
            IconOptions = new FormIconOptions(this);
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public FormIconOptions IconOptions { get; }
    }
}
