/*
 * Declares the icon names the result controls refer to, as SvgImage properties; every one returns
 * null, so any control given one of these receives null rather than an image.
 */
using DevExpress.Utils.Svg;

namespace DRAMELIO.Frame.Result.Properties
{
    /// <summary>
    /// 控件用到的图标：菜单项的 SVG 图标不提供（为 null）
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Each property is a separate expression-bodied getter; they share no state and load
        /// nothing.
        /// </summary>
        internal static SvgImage 删除 => null;
        internal static SvgImage 删除白名单 => null;
        internal static SvgImage 刷新 => null;
        internal static SvgImage 导入白名单 => null;
        internal static SvgImage 平移 => null;
        internal static SvgImage 异常 => null;
        internal static SvgImage 截图 => null;
        internal static SvgImage 消息 => null;
        internal static SvgImage 添加 => null;
        internal static SvgImage 清空 => null;
        internal static SvgImage 清空白名单 => null;
        internal static SvgImage 缩放 => null;
        internal static SvgImage 警告 => null;
        internal static SvgImage 跳转 => null;
        internal static SvgImage 过滤 => null;
        internal static SvgImage 错误 => null;
    }
}
