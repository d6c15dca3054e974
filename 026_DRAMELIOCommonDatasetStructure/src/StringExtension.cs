/*
 * Maps an ArcGIS geometry type name, with or without its esriGeometry prefix, to a Chinese label,
 * and returns the input unchanged for names it does not know.
 */
namespace DRAMELIO.Common.DatasetStructure
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// 将几何类型名称(如esriGeometryPolygon)转换为中文名称(如面);无对应中文名称时返回原文本
        /// </summary>
        /// <param name="geometryTypeName">几何类型名称</param>
        /// <returns>中文名称</returns>
        public static string ToChineseString(this string geometryTypeName)
        {
            // Appending "" turns null into an empty string, so Replace cannot throw; a null input
            // then reaches default and returns null.
            switch ((geometryTypeName + "").Replace("esriGeometry", ""))
            {
                case "Point": return "点";
                case "Multipoint": return "多点";
                case "Polyline": return "线";
                case "Polygon": return "面";
                case "MultiPatch": return "多面体";
                case "Null": return "无几何";
                default: return geometryTypeName;
            }
        }
    }
}
