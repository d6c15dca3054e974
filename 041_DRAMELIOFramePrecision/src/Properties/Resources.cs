/*
 * Gives typed access to three SVG button icons in the assembly's embedded resources, looked up by
 * name through one shared ResourceManager.
 */
using System.Globalization;
using System.Resources;
using DevExpress.Utils.Svg;

namespace DRAMELIO.Frame.Precision.Properties
{
    /// <summary>
    /// 强类型资源类：检查点导入窗体的按钮图标
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// Created on first use and then reused; a missing resource yields null, and a resource of
        /// another type makes the cast throw.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("DRAMELIO.Frame.Precision.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static SvgImage 导入数据 => (SvgImage)ResourceManager.GetObject("导入数据", Culture);

        internal static SvgImage 采集范围 => (SvgImage)ResourceManager.GetObject("采集范围", Culture);

        internal static SvgImage 确认导入 => (SvgImage)ResourceManager.GetObject("确认导入", Culture);
    }
}
