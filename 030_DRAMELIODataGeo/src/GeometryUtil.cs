/*
 * Picks one representative point for a geometry. A point is returned as is, a polyline gives its
 * midpoint along its length, and a polygon gives its label point. A null or empty input gives a
 * new point at (0, 0).
 */
using ESRI.ArcGIS.Geometry;
namespace DRAMELIO.Data.Geo
{
    public static class GeometryUtil
    {
        public static IPoint GetGeometryCenter(IGeometry geometry)
        {
            if (geometry == null || geometry.IsEmpty)
            {
                return new PointClass { X = 0, Y = 0 };
            }

            IPoint point = new PointClass();

            if (geometry is IPoint)
            {
                // The input object itself is returned, not a copy.
                point = geometry as IPoint;
            }
            else if (geometry is IPolyline)
            {
                var polyline = geometry as IPolyline;
                double length = polyline.Length;
                polyline.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, point);
            }
            else if (geometry is IPolygon)
            {
                var polygon = geometry as IPolygon;
                var polyArea = polygon as IArea;
                if (polyArea != null)
                {
                    try
                    {
                        // If LabelPoint throws, the exception is swallowed and the new empty point
                        // created above is returned, as it also is for any other geometry type.
                        point = polyArea.LabelPoint;
                    }
                    catch { }
                }
            }

            return point;
        }
    }
}
