/*
 * Splits a polygon into one polygon per exterior ring. Each result gets cloned copies of the
 * interior rings that ArcObjects assigns to that exterior ring, and the source's spatial
 * reference.
 */
using System.Collections.Generic;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Data.ArcGIS
{
    public static partial class PolygonExt
    {
        /// <summary>
        /// 将多部件面拆分为单部件面,每个外环与其内环组成一个面
        /// </summary>
        /// <param name="polygon">多部件面</param>
        /// <returns>单部件面集合</returns>
        public static List<IPolygon> MultiPartToSingle(IPolygon polygon)
        {
            List<IPolygon> polygons = new List<IPolygon>();
            // Null or empty input gives an empty list, never null.
            if (polygon == null || polygon.IsEmpty) return polygons;

            IPolygon4 polygon4 = polygon as IPolygon4;
            IGeometryCollection exteriorRings = polygon4.ExteriorRingBag as IGeometryCollection;
            for (int i = 0; i < exteriorRings.GeometryCount; i++)
            {
                IRing exteriorRing = exteriorRings.get_Geometry(i) as IRing;
                IGeometryCollection singlePolygon = new PolygonClass();
                // Rings are cloned before being added, so each result holds its own ring objects
                // rather than the source polygon's.
                singlePolygon.AddGeometry((exteriorRing as IClone).Clone() as IGeometry);
                IGeometryCollection interiorRings = polygon4.get_InteriorRingBag(exteriorRing) as IGeometryCollection;
                for (int j = 0; j < interiorRings.GeometryCount; j++)
                {
                    singlePolygon.AddGeometry((interiorRings.get_Geometry(j) as IClone).Clone() as IGeometry);
                }
                (singlePolygon as IGeometry).SpatialReference = polygon.SpatialReference;
                polygons.Add(singlePolygon as IPolygon);
            }
            return polygons;
        }
    }
}
