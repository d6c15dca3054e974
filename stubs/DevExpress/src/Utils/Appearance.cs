// Stand-in for DevExpress WinForms (paid, not served): appearance settings (colours, font, text alignment) that the
// stand-in controls apply to their Windows Forms look.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum ToolTipAnchor { Default, Object, Cursor }
    public enum Locations { Default, Left, Top, Right, Bottom }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseImageIndex { get; set; }
        public bool UseImageList { get; set; }
    }

    public class TextOptions
    {
        private HorzAlignment _h; private VertAlignment _v; private WordWrap _w; private Trimming _t;
        internal event EventHandler Changed;
        public HorzAlignment HAlignment { get => _h; set { _h = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public VertAlignment VAlignment { get => _v; set { _v = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public WordWrap WordWrap { get => _w; set { _w = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public Trimming Trimming { get => _t; set { _t = value; Changed?.Invoke(this, EventArgs.Empty); } }

        /// <summary>Windows Forms alignment for the given defaults.</summary>
        public ContentAlignment ToContentAlignment(HorzAlignment defH = HorzAlignment.Near, VertAlignment defV = VertAlignment.Center)
        {
            var h = _h == HorzAlignment.Default ? defH : _h;
            var v = _v == VertAlignment.Default ? defV : _v;
            int col = h == HorzAlignment.Center ? 1 : h == HorzAlignment.Far ? 2 : 0;
            int row = v == VertAlignment.Top ? 0 : v == VertAlignment.Bottom ? 2 : 1;
            return (ContentAlignment)(1 << (row * 4 + col));
        }
    }

    /// <summary>Colours, font and text options of one element; Changed is raised on every change.</summary>
    public class AppearanceObject
    {
        private Color _back, _back2, _fore, _border; private Font _font; private int _imageIndex = -1;
        private object _imageList; private Image _image; private int _fontSizeDelta;
        public event EventHandler Changed;

        public AppearanceObject() { TextOptions.Changed += (s, e) => OnChanged(); }

        public Color BackColor { get => _back; set { _back = value; OnChanged(); } }
        public Color BackColor2 { get => _back2; set { _back2 = value; OnChanged(); } }
        public Color ForeColor { get => _fore; set { _fore = value; OnChanged(); } }
        public Color BorderColor { get => _border; set { _border = value; OnChanged(); } }
        public Font Font { get => _font ?? Control.DefaultFont; set { _font = value; OnChanged(); } }
        /// <summary>Points added to the font's size when drawing (GetFont).</summary>
        public int FontSizeDelta { get => _fontSizeDelta; set { _fontSizeDelta = value; OnChanged(); } }
        public int ImageIndex { get => _imageIndex; set { _imageIndex = value; OnChanged(); } }
        public object ImageList { get => _imageList; set { _imageList = value; OnChanged(); } }
        public Image Image { get => _image; set { _image = value; OnChanged(); } }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
        internal bool HasFont => _font != null;

        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public Brush GetForeBrush(GraphicsCache cache) => cache.GetSolidBrush(_fore.IsEmpty ? SystemColors.ControlText : _fore);
        /// <summary>Draws the text in the bounds with this font, fore colour and text alignment.</summary>
        public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
        {
            // The string format is built from the two alignments only, so WordWrap and Trimming
            // have no effect here, unlike DevExpress, whose DrawString also applies the word wrap
            // and trimming of TextOptions.
            HorzAlignment h = TextOptions.HAlignment; VertAlignment v = TextOptions.VAlignment;
            using (var format = new StringFormat
            {
                Alignment = h == HorzAlignment.Center ? StringAlignment.Center : h == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near,
                LineAlignment = v == VertAlignment.Top ? StringAlignment.Near : v == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center
            })
                cache.DrawString(text, GetFont(), GetForeBrush(cache), bounds, format);
        }

        public Font GetFont() => _fontSizeDelta == 0 ? Font : new Font(Font.FontFamily, Math.Max(1f, Font.Size + _fontSizeDelta), Font.Style);

        /// <summary>
        /// Copies the colours, font, images and font size delta but not Options or TextOptions,
        /// unlike DevExpress, whose Assign copies those settings as well.
        /// </summary>
        public void Assign(AppearanceObject source)
        {
            _back = source._back; _back2 = source._back2; _fore = source._fore; _border = source._border; _font = source._font;
            _imageIndex = source._imageIndex; _imageList = source._imageList; _image = source._image; _fontSizeDelta = source._fontSizeDelta;
            OnChanged();
        }

        /// <summary>
        /// Clears only the four colours and the font, leaving the images, FontSizeDelta, Options
        /// and TextOptions as they are, unlike DevExpress, whose Reset returns every appearance
        /// setting to its default.
        /// </summary>
        public void Reset() { _back = _back2 = _fore = _border = Color.Empty; _font = null; OnChanged(); }

        /// <summary>Applies the set colours and font to a Windows Forms control.</summary>
        internal void ApplyTo(Control control)
        {
            if (!_fore.IsEmpty) control.ForeColor = _fore;
            if (!_back.IsEmpty) control.BackColor = _back == Color.Transparent && !SupportsTransparent(control) ? Color.Empty : _back;
            if (_font != null) control.Font = _font;
        }

        private static bool SupportsTransparent(Control c) => c is Label || c is Panel || c is ButtonBase;
    }

    public class SerializableAppearanceObject : AppearanceObject { }

    /// <summary>Format of displayed values: FormatString applied through string.Format.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";

        public string GetDisplayText(object value)
        {
            if (value == null || value == DBNull.Value) return "";
            if (FormatType == FormatType.None || string.IsNullOrEmpty(FormatString)) return Convert.ToString(value);
            string f = FormatString.Contains("{") ? FormatString : "{0:" + FormatString + "}";
            try { return string.Format(f, value); } catch (FormatException) { return Convert.ToString(value); }
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    public enum ProgressAnimationMode { Default, Cycle, PingPong }
    public enum ImageLayoutMode { Default, Stretch, Squeeze, ZoomInside, ZoomOutside, MiddleCenter, TopLeft }

    /// <summary>The text of a row indicator cell (row header).</summary>
    public class IndicatorObjectInfoArgs
    {
        public string DisplayText { get; set; }
        public bool IsRowIndicator { get; set; } = true;
    }

    /// <summary>Graphics with cached brushes, used by custom-draw events.</summary>
    public class GraphicsCache : IDisposable
    {
        private readonly System.Collections.Generic.Dictionary<Color, SolidBrush> _brushes = new System.Collections.Generic.Dictionary<Color, SolidBrush>();
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        public Graphics Graphics { get; }
        public Brush GetSolidBrush(Color color)
        {
            if (!_brushes.TryGetValue(color, out var b)) _brushes[color] = b = new SolidBrush(color);
            return b;
        }
        public void FillRectangle(Brush brush, Rectangle rect) => Graphics.FillRectangle(brush, rect);
        public void DrawString(string text, Font font, Brush brush, Rectangle rect, StringFormat format) => Graphics.DrawString(text, font, brush, rect, format);
        public void Dispose() { foreach (var b in _brushes.Values) b.Dispose(); _brushes.Clear(); }
    }
}
