/*
 * Wraps one point or vertex of a MatchCheckGeometry with flags set during matching: TouchBoundary
 * tells whether it reaches the edge line, and Matched, which only code inside the assembly may
 * set, tells whether a partner within tolerance was found.
 */
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Check.VectorEdgeMatch
{
    public class MatchCheckPoint : MatchCheckObject
    {
        /// <summary>
        /// 点所属线对象
        /// </summary>
        public MatchCheckGeometry RelateGeometry { get; private set; }

        /// <summary>
        /// 具体的点对象
        /// </summary>
        public IPoint Point { get; private set; }

        /// <summary>
        /// 是否接触边界
        /// </summary>
        public bool TouchBoundary { get; set; }

        /// <summary>
        /// 是否已经匹配
        /// </summary>
        public bool Matched { get; internal set; }

        /// <summary>
        /// 匹配的点，用于检查错误报告形成
        /// </summary>
        public MatchCheckPointCollection MatchedPoints { get; private set; }

        /// <summary>
        /// 初始化MatchCheckPoint,指定该几何体所在要素和点的坐标
        /// </summary>
        /// <param name="relateGeometry"></param>
        /// <param name="point"></param>
        /// <param name="touchBoundary">是否靠近边界，默认为true</param>
        public MatchCheckPoint(MatchCheckGeometry relateGeometry, IPoint point, bool touchBoundary = true)
        {
            this.RelateGeometry = relateGeometry;
            this.Point = point;
            this.TouchBoundary = touchBoundary;
            MatchedPoints = new MatchCheckPointCollection();
        }

        /// <summary>
        /// Distance from IProximityOperator.ReturnDistance between the two wrapped points, so both
        /// must be non-null.
        /// </summary>
        public double DistanceTo(MatchCheckPoint matchPoint)
        {
            IProximityOperator proximityOperator = this.Point as IProximityOperator;
            return proximityOperator.ReturnDistance(matchPoint.Point);
        }

        public bool DistanceLessThan(MatchCheckPoint matchPoint, double tolerence)
        {
            double distance = DistanceTo(matchPoint);
            // Strict comparison: a distance exactly equal to tolerence is not a match.
            return distance < tolerence;
        }
    }
}
