/*
 * Builds the viewer's images in code: a red cross bitmap, and SVG icons whose bodies Svg wraps in
 * a 32 by 32 viewBox. Every getter makes a new image on each access, so nothing is cached between
 * calls.
 */
using DevExpress.Utils.Svg;
using System.Drawing;

namespace DRAMELIO.RT.Viewer.Properties
{
    /// <summary>
    /// 界面图片资源
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// 中心点标记图片（十字）
        /// </summary>
        internal static Bitmap center
        {
            get
            {
                // A new 32 by 32 bitmap starts fully transparent, so only the two lines show.
                var bmp = new Bitmap(32, 32);
                // The Graphics and the pen are disposed before returning, but the bitmap is not,
                // so it passes to the caller.
                using (var g = Graphics.FromImage(bmp))
                using (var pen = new Pen(Color.Red, 2))
                {
                    // Both lines pass through (16, 16), the centre, and are 2 pixels wide.
                    g.DrawLine(pen, 16, 0, 16, 32);
                    g.DrawLine(pen, 0, 16, 32, 16);
                }
                return bmp;
            }
        }
        /// <summary>
        /// 显示（眼睛）
        /// </summary>
        internal static SvgImage 显示 => Svg("<circle cx='16' cy='16' r='6' fill='#1177DD'/>");
        /// <summary>
        /// 隐藏（斜线）
        /// </summary>
        internal static SvgImage 隐藏 => Svg("<line x1='4' y1='28' x2='28' y2='4' stroke='#888888' stroke-width='3'/>");
        /// <summary>
        /// 显示轮廓（实线框）
        /// </summary>
        internal static SvgImage 显示轮廓 => Svg("<rect x='4' y='4' width='24' height='24' fill='none' stroke='#22AA22' stroke-width='3'/>");
        /// <summary>
        /// 隐藏轮廓（虚线框）
        /// </summary>
        internal static SvgImage 隐藏轮廓 => Svg("<rect x='4' y='4' width='24' height='24' fill='none' stroke='#888888' stroke-width='3' stroke-dasharray='4'/>");
        /// <summary>
        /// 空白
        /// </summary>
        internal static SvgImage 空白 => Svg("");

        private static SvgImage Svg(string body)
        {
            // The body is inserted unchanged, so an empty body gives an empty icon. The viewBox
            // scales the 0 to 32 coordinates in the bodies to whatever size the icon is drawn at.
            return new SvgImage { Xml = "<svg xmlns='http://www.w3.org/2000/svg' viewBox='0 0 32 32'>" + body + "</svg>" };
        }
    }
}
