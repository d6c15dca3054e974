/*
 * Plain data for one feature: layer name, integer id, center point, bounding-box extremes and a
 * single size value, with no logic.
 */
namespace DRAMELIO.TS.BCLogical
{
    /// <summary>
    /// 要素信息：所在图层、要素ID、中心点、外包矩形及面积（线为长度）
    /// </summary>
    public class FeatureInfo
    {
        public string Layer { get; set; }
        public int Id { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double MinX { get; set; }
        public double MinY { get; set; }
        public double MaxX { get; set; }
        public double MaxY { get; set; }
        public double Size { get; set; }
    }
}
