/*
 * Projects longitude/latitude to Gauss-Kruger plane metres on the CGCS2000 ellipsoid. It builds a
 * transverse Mercator definition for the point's 3-degree zone and runs the point through ProjNet.
 * IsGeoSp and SpatialReference hold map state for callers; ProjectPoint reads neither.
 */
using System;
using System.Globalization;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.Geometries;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace DRAMELIO.Frame.Precision.Util
{
    /// <summary>
    /// 点位投影：地图为地理坐标系（经纬度）时，将点投影到3度带高斯-克吕格平面坐标（CGCS2000椭球）后再计算较差
    /// </summary>
    public static class ProjectPointUtil
    {
        /// <summary>
        /// 当前地图是否为地理坐标系
        /// </summary>
        public static bool IsGeoSp { get; set; }

        /// <summary>
        /// 当前地图的空间参考
        /// </summary>
        public static ISpatialReference SpatialReference { get; set; }

        /// <summary>
        /// 经纬度（度）投影为平面坐标（米），中央经线取所在3度带
        /// </summary>
        public static Coordinate ProjectPoint(double x, double y)
        {
            // x is the longitude: 116.4 / 3 = 38.8 rounds to 39, giving central meridian 117;
            // exact midpoints round to even (4.5 → 1.5 → 2 → 6).
            var centralMeridian = Math.Round(x / 3.0) * 3;
            // The invariant culture keeps the meridian's decimal separator a period inside the
            // WKT.
            var wkt = string.Format(CultureInfo.InvariantCulture,
                "PROJCS[\"CGCS2000 3-degree Gauss-Kruger CM {0}E\",GEOGCS[\"China Geodetic Coordinate System 2000\",DATUM[\"China_2000\",SPHEROID[\"CGCS2000\",6378137,298.257222101]]," +
                "PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",0]," +
                "PARAMETER[\"central_meridian\",{0}],PARAMETER[\"scale_factor\",1],PARAMETER[\"false_easting\",500000],PARAMETER[\"false_northing\",0],UNIT[\"metre\",1]]",
                centralMeridian);
            var projected = (ProjNet.CoordinateSystems.ProjectedCoordinateSystem)new CoordinateSystemFactory().CreateFromWkt(wkt);
            var transform = new CoordinateTransformationFactory().CreateFromCoordinateSystems(projected.GeographicCoordinateSystem, projected).MathTransform;
            // The easting includes the 500000 m false easting and no zone prefix; the whole
            // definition is rebuilt on every call.
            var (px, py) = transform.Transform(x, y);
            return new Coordinate(px, py);
        }
    }
}
