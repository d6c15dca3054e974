/*
 * Geometry helpers that give a representative point for a geometry and a polygon area that is 0
 * for null or empty polygons.
 */
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Frame.GeoData
{
    /// <summary>
    /// 空间几何扩展
    /// </summary>
    public static class GeometryExt
    {
        /// <summary>
        /// 获取几何图形的中心点
        /// </summary>
        /// <param name="geometry">几何图形</param>
        /// <returns></returns>
        public static IPoint GetCenterPoint(this IGeometry geometry)
        {
            // Case order matters: IPolyline and IPolygon both derive from ICurve in ArcObjects, so
            // they must be matched before the general curve case; a null geometry matches no type
            // pattern and falls to default.
            switch (geometry)
            {
                case IPoint point:
                    return point;
                case IMultipoint multipoint:
                    {
                        IPointCollection pointCollection = multipoint as IPointCollection;
                        // A multipoint is represented by its first vertex, not by a centroid.
                        return pointCollection.Point[0];
                    }
                case IPolyline polyline:
                    {
                        double length = polyline.Length;
                        IPoint resultPoint = new PointClass();
                        // With asRatio false the distance is absolute, so length / 2 gives the
                        // point halfway along the line; e.g. a 10-unit line gives the point 5
                        // units from its start.
                        polyline.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, resultPoint);
                        return resultPoint;
                    }
                case IPolygon polygon:
                    {
                        IArea area = polygon as IArea;
                        // The label point lies inside the polygon, which a centroid of a concave
                        // shape need not.
                        return area.LabelPoint;
                    }
                case ICurve curve:
                    {
                        double length = curve.Length;
                        IPoint resultPoint = new PointClass();
                        curve.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, resultPoint);
                        return resultPoint;
                    }
                default:
                    return null;
            }
        }
        /// <summary>
        /// 获取几何图形的面积
        /// </summary>
        /// <param name="polygon">几何图形</param>
        /// <returns></returns>
        public static double Area(this IPolygon polygon)
        {
            if (polygon == null || polygon.IsEmpty)
            {
                return 0;
            }
            return (polygon as IArea).Area;
        }
    }
}
