/*
 * Builds spatial references: geographic systems, Gauss and UTM projections with a chosen central
 * meridian, an unknown system, and systems read from a .prj file. A spatial reference factory is
 * created lazily by Initialize and cached in a static property. Every method except
 * CreateUnKnownSRS calls Initialize first and returns null when the factory cannot be made.
 */
using ESRI.ArcGIS.Geometry;
using System;

namespace DRAMELIO.Data.ArcGIS
{
    public static class SpatialReferenceUtil
    {
        // Methods
        private static bool Initialize()
        {
            // The factory is cached only after a success; a failed attempt stores nothing, so the
            // next call tries again.
            if (_SpatialReferenceFactory != null) return true;

            // The type is found by ProgID through WorkspaceFactoryUtil's assembly scan; a missing
            // type, or an object that is not an ISpatialReferenceFactory3, returns false.
            Type type = WorkspaceFactoryUtil.GetTypeFromProgID("esriGeometry.SpatialReferenceEnvironment");
            if (type == null) return false;
            Object obj = Activator.CreateInstance(type);
            if (obj == null) return false;
            ISpatialReferenceFactory3 fac = obj as ISpatialReferenceFactory3;
            if (fac == null) return false;
            _SpatialReferenceFactory = fac;
            return true;
        }

        public static ISpatialReference CreateFromFile(String spatialRefFileFullName)
        {
            if (!Initialize()) return null;
            ISpatialReference sr = _SpatialReferenceFactory.CreateESRISpatialReferenceFromPRJFile(spatialRefFileFullName);
            return sr;
        }

        /// <summary>
        /// 创建未知坐标系
        /// </summary>
        /// <returns></returns>
        public static ISpatialReference CreateUnKnownSRS()
        {
            // Needs no factory: the unknown system is created directly, then given default XY, Z
            // and M tolerances and resolutions.
            ISpatialReference spatialRef = new UnknownCoordinateSystemClass();
            ISpatialReferenceTolerance tolerance = spatialRef as ISpatialReferenceTolerance;
            tolerance.SetDefaultXYTolerance();
            tolerance.SetDefaultZTolerance();
            tolerance.SetDefaultMTolerance();
            ISpatialReferenceResolution resolution = spatialRef as ISpatialReferenceResolution;
            resolution.SetDefaultXYResolution();
            resolution.SetDefaultZResolution();
            resolution.SetDefaultMResolution();
            // Runs last, deriving the XY resolution and domain from the system's horizon.
            resolution.ConstructFromHorizon();
            return spatialRef;
        }

        /// <summary>
        /// 创建WGS1984 地理坐标系统
        /// </summary>
        public static ISpatialReference CreateWGS1984()
        {
            if (!Initialize()) return null;
            ISpatialReference sr = _SpatialReferenceFactory.CreateGeographicCoordinateSystem((int)esriSRGeoCSType.esriSRGeoCS_WGS1984);
            return sr;
        }

        /// <summary>
        /// 创建国家2000地理坐标系统
        /// </summary>
        public static ISpatialReference CreateCGCS2000()
        {
            if (!Initialize()) return null;
            ISpatialReference sr = _SpatialReferenceFactory.CreateGeographicCoordinateSystem(4490);
            return sr;
        }

        /// <summary>
        /// 创建西安80地理坐标系统
        /// </summary>
        public static ISpatialReference CreateXiAn1980()
        {
            if (!Initialize()) return null;
            ISpatialReference sr = _SpatialReferenceFactory.CreateGeographicCoordinateSystem((int)esriSRGeoCSType.esriSRGeoCS_Xian1980);
            return sr;
        }

        /// <summary>
        /// 创建2000高斯投影坐标系
        /// </summary>
        /// <param name="centralMeridian">中央子午线 东经 单位:度</param>
        /// <param name="projectZoneType">投影带类型,3度或者6度</param>
        /// <param name="withZoneCode">是否输出带东偏移500公里和带号,例如东经105度3度带的高斯投影坐标系统偏Y为500+35(105/3)=535公里</param>
        /// <returns></returns>
        public static ISpatialReference CreateCGCS2000_GK(double centralMeridian, enumGKProjectZoneType projectZoneType, bool withZoneCode = false)
        {
            // The zone type picks a base projected system whose central meridian is then
            // overwritten; an unlisted zone type leaves sr null.
            if (!Initialize()) return null;
            ISpatialReference sr = null;
            switch (projectZoneType)
            {
                case enumGKProjectZoneType.Degree_3:
                    sr = _SpatialReferenceFactory.CreateProjectedCoordinateSystem(4543);
                    (sr as IProjectedCoordinateSystem).set_CentralMeridian(true, centralMeridian);
                    //加上带号
                    if (withZoneCode)
                    {
                        // The 3-degree zone number is the truncated meridian divided by 3: 105
                        // gives 35, so the false easting grows by 35,000,000. The 1E-12 offset
                        // keeps a meridian stored just under a whole number from truncating one
                        // lower.
                        int zoneCode = (Int32)(centralMeridian + _NumericTolerence) / 3;
                        (sr as IProjectedCoordinateSystem).FalseEasting += zoneCode * 1000000;
                    }
                    return sr;

                case enumGKProjectZoneType.Degree_6:
                    sr = _SpatialReferenceFactory.CreateProjectedCoordinateSystem(4507);
                    (sr as IProjectedCoordinateSystem).set_CentralMeridian(true, centralMeridian);
                    //加上带号
                    if (withZoneCode)
                    {
                        // For 6-degree zones 3 is added before dividing by 6: 105 gives 108 / 6 =
                        // 18, so 18,000,000 is added to the false easting.
                        int zoneCode = (Int32)(centralMeridian + 3 + _NumericTolerence) / 6;
                        (sr as IProjectedCoordinateSystem).FalseEasting += zoneCode * 1000000;
                    }
                    return sr;
            }

            return sr;
        }

        /// <summary>
        /// 创建WGS1984 
        /// </summary>
        /// <param name="centralMeridian">中央子午线 东经 单位:度</param>
        /// <param name="northHemisphere">是否是北半球</param>
        /// <returns></returns>
        public static ISpatialReference CreateWGS1984_UTM(double centralMeridian, bool northHemisphere = true)
        {
            if (!Initialize()) return null;
            if (northHemisphere)
            {          
                // Starts from the UTM zone 1 system (north here, south below) and replaces only
                // its central meridian.
                ISpatialReference sr = _SpatialReferenceFactory.CreateProjectedCoordinateSystem((int)esriSRProjCSType.esriSRProjCS_WGS1984_UTM_Zone_1N);
                (sr as IProjectedCoordinateSystem).set_CentralMeridian(true, centralMeridian);
                return sr;
            }

            else
            {
                ISpatialReference sr = _SpatialReferenceFactory.CreateProjectedCoordinateSystem((int)esriSRProjCSType.esriSRProjCS_WGS1984_UTM_Zone_1S);
                (sr as IProjectedCoordinateSystem).set_CentralMeridian(true, centralMeridian);
                return sr;
            }
        }



        // Fields
        const double _NumericTolerence = 1E-12;
        /// <summary>
        /// Static and shared by every method; set only by Initialize.
        /// </summary>
        private static ISpatialReferenceFactory3 _SpatialReferenceFactory { set; get; }
    }
}
