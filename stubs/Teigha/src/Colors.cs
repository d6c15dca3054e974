// Stand-in for the Teigha (ODA) CAD engine (not served): entity colours (Teigha.Colors).
namespace Teigha.Colors
{
    public sealed class Color
    {
        /// <summary>
        /// Keeps only RGB; Teigha's Color also has ByLayer, ByBlock and colour-index methods.
        /// </summary>
        private Color(System.Drawing.Color c) { ColorValue = c; }
        public System.Drawing.Color ColorValue { get; }
        public byte Red => ColorValue.R;
        public byte Green => ColorValue.G;
        public byte Blue => ColorValue.B;
        public static Color FromColor(System.Drawing.Color c) => new Color(System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B));
        public static Color FromRgb(byte r, byte g, byte b) => new Color(System.Drawing.Color.FromArgb(r, g, b));
        public override bool Equals(object obj) => obj is Color c && c.ColorValue.ToArgb() == ColorValue.ToArgb();
        public override int GetHashCode() => ColorValue.ToArgb();
        public override string ToString() => $"{Red},{Green},{Blue}";
    }
}
