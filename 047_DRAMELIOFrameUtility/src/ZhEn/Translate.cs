/*
 * Builds a fixed lookup in the constructor that maps lowercase CAD entity type names to Chinese
 * names, and answers lookups by exact key.
 */
using System.Collections.Generic;

namespace DRAMELIO.Frame.Utility.ZhEn
{
    /// <summary>
    /// 中英文对照：CAD实体类型名（小写英文）与中文名
    /// </summary>
    public class Translate
    {
        /// <summary>
        /// 对照表，键为小写英文
        /// </summary>
        public Dictionary<string, TranslateData> translateInfo { get; } = new Dictionary<string, TranslateData>();

        public Translate()
        {
            // Each row holds an English key and its Chinese name; keys must be distinct, because
            // Dictionary.Add throws on a duplicate.
            string[,] items =
            {
                { "dbpoint", "点" }, { "line", "直线" }, { "polyline", "多段线" }, { "polyline2d", "二维多段线" },
                { "polyline3d", "三维多段线" }, { "arc", "圆弧" }, { "circle", "圆" }, { "ellipse", "椭圆" },
                { "spline", "样条曲线" }, { "region", "面域" }, { "dbtext", "单行文字" }, { "mtext", "多行文字" },
                { "blockreference", "块参照" }, { "hatch", "填充" }
            };
            for (int i = 0; i < items.GetLength(0); i++)
            {
                translateInfo.Add(items[i, 0], new TranslateData { En = items[i, 0], Zh = items[i, 1] });
            }
        }

        /// <summary>
        /// 取对照项，无则返回null
        /// </summary>
        /// <param name="en">小写英文</param>
        public TranslateData GetData(string en)
        {
            // Lookup is case-sensitive, so "Line" finds nothing, and a null key returns null
            // instead of throwing.
            return en != null && translateInfo.TryGetValue(en, out TranslateData data) ? data : null;
        }
    }
}
