/*
 * Provides the SVG images for the statistics form buttons; every property returns null, so those
 * buttons show no image.
 */
using DevExpress.Utils.Svg;

namespace DRAMELIO.NC.Statistics.Properties
{
    /// <summary>
    /// 窗体用到的图标：按钮的 SVG 图标不提供（为 null）
    /// </summary>
    internal static class Resources
    {
        internal static SvgImage 图斑要素检查记录表_错漏数据目录 => null;
        internal static SvgImage 检查记录表_计算 => null;
        internal static SvgImage 检查记录表_导出Excel => null;
        internal static SvgImage 错误拓扑统计_导出Excel => null;
        internal static SvgImage 错误拓扑统计_开始计算 => null;
    }
}
