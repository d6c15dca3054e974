using DevExpress.Utils.Svg;

namespace DRAMELIO.RT.Result.Properties
{
    /// <summary>
    /// 控件用到的图标：菜单项的 SVG 图标不提供（为 null）
    /// </summary>
    internal static class Resources
    {
        internal static SvgImage 导出 => null;
        internal static SvgImage 矢量 => null;
    }
}
