/*
 * Turns a closed polyline into a polygon by rebuilding each segment as a straight line between the
 * same endpoints, copying a clone of the spatial reference, then closing and simplifying the
 * result.
 */
using System;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Data.ArcGIS.Extension
{
    public static class PolylineExt
    {
        /// <summary>
        /// 将线要素转换为面要素
        /// </summary>
        /// <param name="polyline"></param>
        /// <returns></returns>
        public static IPolygon ToPolygon(this IPolyline polyline)
        {
            if (polyline == null)
                throw new Exception("不能将空线要素转换为面");
            if (!polyline.IsClosed)
                throw new Exception("线未闭合，不能转换为面");
            try
            {
                IPolygon poPolygon = new PolygonClass();
                ISegmentCollection poSegmentCollection = poPolygon as ISegmentCollection;
                ISegmentCollection poPolyline = polyline as ISegmentCollection;
                for (int i = 0; i < poPolyline.SegmentCount; ++i)
                {
                    ISegment poSegment = poPolyline.get_Segment(i);
                    // Only the endpoints are copied, so a curved segment such as an arc comes out
                    // as a straight chord.
                    ISegment poNewSegment = new LineClass();
                    poNewSegment.FromPoint = poSegment.FromPoint;
                    poNewSegment.ToPoint = poSegment.ToPoint;
                    poSegmentCollection.AddSegment(poNewSegment);
                }
                if (polyline.SpatialReference != null)
                    poPolygon.SpatialReference = (polyline.SpatialReference as ESRI.ArcGIS.esriSystem.IClone).Clone() as ISpatialReference;
                poPolygon.Close();
                // Simplifying fixes ring orientation and topology while keeping each segment's
                // from and to points.
                poPolygon.SimplifyPreserveFromTo();
                return poPolygon;
            }
            catch (Exception ex)
            {
                // Only the inner message is kept; the original exception and its stack trace are
                // dropped.
                throw new Exception("线转换为面失败，" + ex.Message);
            }
        }
    }
}
