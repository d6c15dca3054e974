/*
 * Supplies the icons for the file-selection forms. Each data icon property builds a new bitmap on
 * every access by asking FileSystemHelper for the image of a bare extension at a square size.
 * Every navigation SVG property returns null.
 */
using System.Drawing;
using DevExpress.Utils.Helpers;
using DevExpress.Utils.Svg;

namespace DRAMELIO.Frame.Tools.Properties
{
    /// <summary>
    /// 窗体用到的图标：数据图标为按尺寸生成的位图（标有数据类型），导航项的 SVG 图标不提供（为 null）
    /// </summary>
    internal static class Resources
    {
        #region 数据图标

        /// <summary>
        /// Nothing is cached, so each read creates a fresh bitmap, and whoever keeps it is
        /// responsible for it.
        /// </summary>
        internal static Bitmap mdb_16px => Icon("mdb", 16);
        internal static Bitmap mdb_46px => Icon("mdb", 46);
        internal static Bitmap mdb_96px => Icon("mdb", 96);
        internal static Bitmap mdb_256px => Icon("mdb", 256);
        internal static Bitmap gdb_16px => Icon("gdb", 16);
        internal static Bitmap gdb_46px => Icon("gdb", 46);
        internal static Bitmap gdb_96px => Icon("gdb", 96);
        internal static Bitmap gdb_256px => Icon("gdb", 256);
        internal static Bitmap grid_16px => Icon("grid", 16);
        internal static Bitmap grid_46px => Icon("grid", 46);
        internal static Bitmap grid_96px => Icon("grid", 96);
        internal static Bitmap grid_256px => Icon("grid", 256);

        #endregion

        #region 导航图标

        /// <summary>
        /// All navigation icons are null, so the controls that use them show no SVG image.
        /// </summary>
        internal static SvgImage 栅格_26 => null;
        internal static SvgImage copy => null;
        internal static SvgImage 文件夹 => null;
        internal static SvgImage 所有文件 => null;
        internal static SvgImage 桌面 => null;
        internal static SvgImage 文档 => null;
        internal static SvgImage 此电脑 => null;
        internal static SvgImage 网络磁盘 => null;

        #endregion

        /// <summary>
        /// 生成标有类型名的方形图标
        /// </summary>
        private static Bitmap Icon(string type, int size)
        {
            // The type becomes an extension, so "gdb" gives ".gdb", no real file is needed, and
            // size n is passed as an n-by-n Size.
            return (Bitmap)FileSystemHelper.GetImage("." + type, IconSizeType.Small, new Size(size, size));
        }
    }
}
