/*
 * Derives match-check geometries from a line feature at a sheet edge. After the shape is
 * simplified, each path's end points are gathered. A path whose ends lie within the shared
 * tolerance makes the whole line be recorded with the true flag. Every gathered end point inside
 * the search polygon is recorded as a point geometry with the false flag. Both kinds are parsed
 * against the edge and added to MatchCheckGeometrys.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Check.VectorEdgeMatch
{
    public class LineMatchCheckFeature : MatchCheckFeature
    {
        public LineMatchCheckFeature(IFeature feature)
            : base(feature)
        {
        }

        public override void ParseMatchGeometrys(IPolygon searchPolygon, IPolyline edge)
        {
            IPolyline aLine = Feature.Shape as IPolyline;
            aLine.SimplifyNetwork();
            ITopologicalOperator to = aLine as ITopologicalOperator;
            to.Simplify();
            IGeometryCollection igc = aLine as IGeometryCollection;    //线要素转为集合
            List<IPoint> fromtoPoints = new List<IPoint>();
            for (int i = 0; i < igc.GeometryCount; i++)
            {
                IPath path = igc.get_Geometry(i) as IPath;
                fromtoPoints.Add(path.FromPoint);
                fromtoPoints.Add(path.ToPoint);
                double xdelt = path.FromPoint.X - path.ToPoint.X;
                double ydelt = path.FromPoint.Y - path.ToPoint.Y;
                double ditance = Math.Sqrt(xdelt * xdelt + ydelt * ydelt);
                // For example, with a tolerance of 0.001, a ring-shaped line whose ends coincide
                // passes this test, while an open line crossing the edge does not.
                if (ditance < MatchCheckObject._Tolerance)
                {
                    MatchCheckGeometry mcg = new MatchCheckGeometry(Feature, aLine);
                    //解析接边匹配检查点
                    mcg.ParseMatchCheckPoints(edge, true);

                    MatchCheckGeometrys.Add(mcg);
                }

            }

            foreach (IPoint fromOrToPoint in fromtoPoints)
            {
                IRelationalOperator ro = searchPolygon as IRelationalOperator;
                // Only ends lying within the search area become check points; a line that merely
                // passes through contributes no point here.
                if (ro.Contains(fromOrToPoint))
                {
                    MatchCheckGeometry mcg = new MatchCheckGeometry(Feature, fromOrToPoint);
                    //    解析接边匹配检查点
                    mcg.ParseMatchCheckPoints(edge, false);

                    MatchCheckGeometrys.Add(mcg);
                }
            }
        }
    }
}
