/*
 * Point tests against polylines plus two small point helpers. IsOnLine wraps IHitTest.HitTest, and
 * the vertex, endpoint and boundary variants differ only in the part type they pass.
 * IsOnLineAnywhereExceptEndPoint hits the boundary first and then rejects hits that land on an
 * endpoint. IsFromPoint compares against each path's start using GetDistanceTo, the planar
 * distance at the end of the class. Every line test returns false for a null or empty polyline.
 */
using ESRI.ArcGIS.Geometry;
using System;

namespace DRAMELIO.Data.ArcGIS.Extension
{
    /// <summary>
    /// IPoint的扩展类
    /// </summary>
    public static class PointExt
    {
        /// <summary>
        /// 检查点是否靠近线要素某一路径的起点
        /// </summary>
        /// <param name="point">被检测的点</param>
        /// <param name="polyline">被检测的线</param>
        /// <param name="dist">误差值</param>
        /// <returns>给定的距离范围，一个点是否靠近另一个点</returns>
        public static bool IsFromPoint(this IPoint point, IPolyline polyline, double dist)
        {
            if (null == polyline || polyline.IsEmpty) return false;
            IGeometryCollection gc = polyline as IGeometryCollection;
            for (int i = 0; i < gc.GeometryCount; i++)
            {
                IPath path = gc.get_Geometry(i) as IPath;
                // Each part is read as a path and the test is strict, so dist 0 never succeeds,
                // and a point 3, 4 away from a path start needs dist above 5.
                if (point.GetDistanceTo(path.FromPoint) < dist) return true;
            }
            return false;
        }

        /// <summary>
        /// 检查一个点是否在线几何要素的指定部位上
        /// </summary>
        /// <param name="point">被检测的点</param>
        /// <param name="polyline">被检测的线</param>
        /// <param name="hitPartType">检测的部位类型</param>
        /// <param name="dist">误差值</param>
        /// <returns>在线上返回true,否则返回false</returns>
        public static bool IsOnLine(this IPoint point, IPolyline polyline, esriGeometryHitPartType hitPartType, double dist = 0)
        {
            if (null == polyline || polyline.IsEmpty) return false;
            //放置仅探测XY坐标点
            IPoint hitPoint = new PointClass();
            Double hitDist = 0;
            Int32 hitPartIndex = 0;
            Int32 hitSegmentIndex = 0;
            Boolean bRightSide = false;
            IHitTest hit = polyline as IHitTest;
            // hitPoint must already be a point object because HitTest writes the found location
            // into it; the distance, part, segment and side outputs are discarded and only the
            // found flag is returned.
            Boolean bResult = hit.HitTest(point, dist, hitPartType, hitPoint,
                ref hitDist, ref hitPartIndex, ref hitSegmentIndex, ref bRightSide);
            return bResult;
        }

        /// <summary>
        /// 是否点点在Polyline的顶点上
        /// </summary>
        /// <param name="point">待检测点</param>
        /// <param name="line">待计算的线</param>
        /// <param name="dist">容差</param>
        /// <returns>是否</returns>
        public static Boolean IsOnLineVertex(this IPoint point, IPolyline line, double dist)
        {
            return point.IsOnLine(line, esriGeometryHitPartType.esriGeometryPartVertex, dist);
        }


        /// <summary>
        /// 是否点点在Polyline的端点上
        /// </summary>
        /// <param name="point">待检测点</param>
        /// <param name="line">待计算的线</param>
        /// <param name="dist">容差</param>
        /// <returns>是否</returns>
        public static Boolean IsOnLineEndpoint(this IPoint point, IPolyline line, double dist)
        {
            return point.IsOnLine(line, esriGeometryHitPartType.esriGeometryPartEndpoint, dist);
        }


        /// <summary>
        /// 是否点点在Polyline的任何线段上，可以是端点也可以是顶点
        /// </summary>
        /// <param name="point">待检测点</param>
        /// <param name="line">待计算的线</param>
        /// <param name="dist">容差</param>
        /// <returns>是否</returns>
        public static Boolean IsOnLineAnywhere(this IPoint point, IPolyline line, double dist)
        {
            // The boundary part type covers every segment, vertices and endpoints included.
            return point.IsOnLine(line, esriGeometryHitPartType.esriGeometryPartBoundary, dist);
        }

        /// <summary>
        /// 是否点点在Polyline的任何线段上，但不在端点上
        /// </summary>
        /// <param name="point">待检测点</param>
        /// <param name="line">待计算的线</param>
        /// <param name="dist">容差</param>
        /// <returns>是否</returns>
        public static Boolean IsOnLineAnywhereExceptEndPoint(this IPoint point, IPolyline line, double dist)
        {
            if (null == line || line.IsEmpty) return false;
            IPoint hitPoint = new PointClass();
            Double hitDist = 0;
            Int32 hitPartIndex = 0;
            Int32 hitSegmentIndex = 0;
            Boolean bRightSide = false;
            Boolean success = ((IHitTest)line).HitTest(point, dist, esriGeometryHitPartType.esriGeometryPartBoundary, hitPoint,
                ref hitDist, ref hitPartIndex, ref hitSegmentIndex, ref bRightSide);
            if (!success) return false;
            // The endpoint check runs on the location HitTest snapped to, not on the input point,
            // with the fixed tolerance 8.983153e-09 regardless of dist; a point near a line's end
            // snaps onto that endpoint and returns false.
            return !hitPoint.IsOnLineEndpoint(line, 8.983153e-09);
        }

        /// <summary>
        /// 创建几何点矩形缓冲区
        /// </summary>
        /// <param name="point">几何点对象</param>
        /// <param name="width">x方向宽度</param>
        /// <param name="height">y方向哥度</param>
        /// <returns>外包矩形</returns>
        public static IEnvelope GetRectangleBuffer(this IPoint point, double width, double height)
        {
            IEnvelope envelope = new EnvelopeClass();
            // Centres the box on the point: point (10, 20) with width 4 and height 2 gives xmin 8,
            // ymin 19, xmax 12, ymax 21.
            envelope.PutCoords(point.X - width / 2, point.Y - height / 2, point.X + width / 2, point.Y + height / 2);
            envelope.SpatialReference = point.SpatialReference;
            return envelope;
        }

        /// <summary>
        /// 获取两点间的距离
        /// </summary>
        /// <param name="point1">起点</param>
        /// <param name="point2">目标点</param>
        /// <remarks>
        /// 本算法没有处理地理坐标系的特殊性
        /// </remarks>
        /// <returns>由勾股定理计算出来的距离</returns>
        public static double GetDistanceTo(this IPoint point1, IPoint point2)
        {
            // Planar Pythagorean distance on X and Y only, Z ignored: points (0, 0) and (3, 4)
            // give 5.
            return Math.Sqrt(Math.Pow(point1.X - point2.X, 2) + Math.Pow(point1.Y - point2.Y, 2));
        }
    }
}
