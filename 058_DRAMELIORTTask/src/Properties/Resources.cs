/*
 * Task icons at 16, 48, 96 and 256 pixels. Each property builds a new bitmap on every access from
 * the image FileSystemHelper returns for the ".task" extension.
 */
using System.Drawing;
using DevExpress.Utils.Helpers;

namespace DRAMELIO.RT.Task.Properties
{
    /// <summary>
    /// 控件用到的图标：任务图标为按尺寸生成的位图
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap 任务_16px => Icon(16);
        internal static Bitmap 任务_48px => Icon(48);
        internal static Bitmap 任务_96px => Icon(96);
        internal static Bitmap 任务_256px => Icon(256);

        /// <summary>
        /// 生成任务图标
        /// </summary>
        private static Bitmap Icon(int size)
        {
            // The requested size is square, and the cast expects the returned Image to be a
            // Bitmap.
            return (Bitmap)FileSystemHelper.GetImage(".task", IconSizeType.Small, new Size(size, size));
        }
    }
}
