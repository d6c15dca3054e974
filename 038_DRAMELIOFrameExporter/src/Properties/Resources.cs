using DevExpress.Utils.Svg;

namespace DRAMELIO.Frame.Exporter.Properties
{
    /// <summary>
    /// 控件用到的图标：菜单项的 SVG 图标不提供（为 null）
    /// </summary>
    internal static class Resources
    {
        internal static SvgImage 文件保存 => null;
    }
}
