/*
 * Builds an ArcGIS spatial reference for a raster from a datum choice, a projection choice and a
 * longitude, then assigns it to the raster. UpdateRasterSpatialReference calls
 * CreateImageSpatialReference. That method uses the projected path unless the projection is
 * Unknown, and otherwise uses the geographic path. Projected references pick their central
 * meridian through GetCentralMeridian, which in turn uses GetZone for 3-degree bands. No state is
 * shared, so the static methods can be called in any order.
 */
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Data.ArcGIS;
using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.RasterSpatialRef
{
    /// <summary>
    /// 单一投影类型
    /// </summary>
    public enum enumProjectedReference
    {
        /// <summary>
        /// The Display names are the user-facing labels. Because this enum's numbers (1, 2, 4, 16)
        /// differ from those of enumProjectedAllReference, the two cannot be swapped by numeric
        /// value.
        /// </summary>
        [Display(Name = "高斯克吕格投影_3度分带")]
        GaussKruger_3_Degree = 1,

        [Display(Name = "高斯克吕格投影_6度分带")]
        GaussKruger_6_Degree = 2,

        [Display(Name = "通用横轴墨卡托投影")]
        UTM = 4,

        [Display(Name = "未投影")]
        Unknown = 16
    }

    /// <summary>
    /// 地理坐标系
    /// </summary>
    public enum enumGeographicReference
    {
        [Display(Name = "WGS1984")]
        WGS1984 = 1,

        [Display(Name = "CGCS2000")]
        CGCS2000 = 2
    }

    /// <summary>
    /// 投影分类
    /// </summary>
    public enum enumProjectedAllReference
    {
        /// <summary>
        /// Members are distinct powers of two. GetProjectedReference matches single members only,
        /// so any other value, such as a sum of two members, falls to its default and yields null.
        /// </summary>
        [Display(Name = "高斯克吕格投影_3度分带_无带号")]
        GaussKruger_3_Degree = 1,

        [Display(Name = "高斯克吕格投影_3度分带_有带号")]
        GaussKruger_3_Zone_Degree = 2,

        [Display(Name = "高斯克吕格投影_6度分带_无带号")]
        GaussKruger_6_Degree = 4,

        [Display(Name = "高斯克吕格投影_6度分带_有带号")]
        GaussKruger_6_Zone_Degree = 8,

        [Display(Name = "通用横轴墨卡托投影")]
        UTM = 16,
        
        [Display(Name = "未投影")]
        Unknown = 32
    }
    /// <summary>
    /// 空间参考构造器
    /// </summary>
    public static class RasterSpatialRef
    {
        /// <summary>
        /// 更新空间参考
        /// </summary>
        /// <param name="rasterData"></param>
        /// <param name="geographicReference"></param>
        /// <param name="projectedReference"></param>
        /// <param name="earthDirection"></param>
        /// <param name="longitude">采集影像中点的经度信息</param>
        public static void UpdateRasterSpatialReference(RasterData rasterData, enumGeographicReference geographicReference, enumProjectedAllReference projectedReference, bool earthDirection, double longitude)
        {
            // A null result arises for an unmatched enum value. In that case the raster keeps
            // whatever reference it already had.
            var spatialRef = CreateImageSpatialReference(geographicReference, projectedReference, earthDirection, longitude);
            if (spatialRef != null)
            {
                rasterData.SetSpatial(spatialRef);
            }
        }

        /// <summary>
        /// 构造影像的空间参考类型
        /// </summary>
        /// <param name="geographicReference"></param>
        /// <param name="projectedReference"></param>
        /// <param name="earthDirection"></param>
        /// <param name="longitude"></param>
        /// <returns></returns>
        public static ISpatialReference CreateImageSpatialReference(enumGeographicReference geographicReference, enumProjectedAllReference projectedReference, bool earthDirection, double longitude)
        {
            // Once a projection is chosen, geographicReference is ignored: Gauss-Kruger cases
            // always build on CGCS2000 and UTM always builds on WGS1984.
            if (projectedReference != enumProjectedAllReference.Unknown)
            {
                return GetProjectedReference(projectedReference, earthDirection, longitude);
            }
            else
            {
                return GetGeographicReference(geographicReference);
            }
        }

        /// <summary>
        /// 获得地理坐标系统空间参考类型
        /// </summary>
        /// <param name="GeographicReference"></param>
        /// <returns></returns>
        public static ISpatialReference GetGeographicReference(enumGeographicReference GeographicReference)
        {
            // Only the two listed datums produce a reference; any other value returns null.
            switch (GeographicReference)
            {
                // WGS84
                case enumGeographicReference.WGS1984:
                    return SpatialReferenceUtil.CreateWGS1984();

                // CGCS 2000
                case enumGeographicReference.CGCS2000:
                    return SpatialReferenceUtil.CreateCGCS2000();
                default:
                    return null;

            }
        }

        /// <summary>
        /// 获得投影坐标系统空间参考类型
        /// </summary>
        /// <param name="projectedReference"></param>
        /// <param name="earthDirection"></param>
        /// <param name="longitude">该地区中心经度</param>
        /// <returns></returns>
        public static ISpatialReference GetProjectedReference(enumProjectedAllReference projectedReference, bool earthDirection, double longitude)
        {
            switch (projectedReference)
            {
                // 高斯克吕格投影_3度分带_无带号
                case enumProjectedAllReference.GaussKruger_3_Degree:
                    double dZone3 = GetZone(longitude, true);
                    // The final argument is false for the 无带号 variants and true for the 有带号
                    // variants, matching their Display names. earthDirection is not used by the
                    // Gauss-Kruger cases.
                    return SpatialReferenceUtil.CreateCGCS2000_GK(GetCentralMeridian(longitude, true), enumGKProjectZoneType.GK_3_Degree, false);

                // 高斯克吕格投影_3度分带_有带号
                case enumProjectedAllReference.GaussKruger_3_Zone_Degree:
                    dZone3 = GetZone(longitude, true);
                    return SpatialReferenceUtil.CreateCGCS2000_GK(GetCentralMeridian(longitude, true), enumGKProjectZoneType.GK_3_Degree, true);

                // 高斯克吕格投影_6度分带_无带号
                case enumProjectedAllReference.GaussKruger_6_Degree:
                    double dZone6 = GetZone(longitude, false);
                    return SpatialReferenceUtil.CreateCGCS2000_GK(GetCentralMeridian(longitude, false), enumGKProjectZoneType.GK_6_Degree, false);

                // 高斯克吕格投影_6度分带_有带号
                case enumProjectedAllReference.GaussKruger_6_Zone_Degree:
                    dZone6 = GetZone(longitude, false);
                    return SpatialReferenceUtil.CreateCGCS2000_GK(GetCentralMeridian(longitude, false), enumGKProjectZoneType.GK_6_Degree, true);

                // UTM
                case enumProjectedAllReference.UTM:
                    double dzone = GetZone(longitude, false);
                    // UTM takes its central meridian from the 6-degree rule. earthDirection is
                    // passed on only here.
                    return SpatialReferenceUtil.CreateWGS1984_UTM(GetCentralMeridian(longitude, false), earthDirection);

                case enumProjectedAllReference.Unknown:
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// 获得投影坐标系统空间参考类型
        /// </summary>
        /// <param name="projectedReference"></param>
        /// <param name="earthDirection"></param>
        /// <param name="longitude">该地区中心经度</param>
        /// <returns></returns>
        public static ISpatialReference  GetProjectedReference (enumProjectedReference projectedReference, bool earthDirection, double longitude)
        {
            // This overload is chosen by the static type of the argument and covers only the
            // Gauss-Kruger variants without a zone number, plus UTM.
            switch (projectedReference)
            {
                // 高斯克吕格投影_3度分带
                case enumProjectedReference.GaussKruger_3_Degree:
                    double dZone3 = GetZone(longitude, true);
                    return SpatialReferenceUtil.CreateCGCS2000_GK(GetCentralMeridian(longitude, true), enumGKProjectZoneType.GK_3_Degree, false);
                
                // 高斯克吕格投影_6度分带
                case enumProjectedReference.GaussKruger_6_Degree:
                    double dZone6 = GetZone(longitude, false);
                    return SpatialReferenceUtil.CreateCGCS2000_GK(GetCentralMeridian (longitude,false), enumGKProjectZoneType.GK_6_Degree, false);

                // UTM
                case enumProjectedReference.UTM:
                    double dzone = GetZone(longitude, false);
                    return SpatialReferenceUtil.CreateWGS1984_UTM(GetCentralMeridian(longitude, false), earthDirection);

                case enumProjectedReference.Unknown:
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// 计算中央子午线
        /// </summary>
        /// <param name="longitude">经度</param>
        /// <param name="projectZoneType">投影分带方法  false 按6度进行分带; true按3度进行分带</param>
        /// <returns></returns>
        public static double GetCentralMeridian(double longitude,bool projectZoneType)
        {
            double cm = 0;
            if (projectZoneType)
            {
                // 3-degree bands are centred on multiples of 3. Positive longitudes get zones up
                // to 60, and non-positive longitudes get zones above 60 (see GetZone).
                double dZone = GetZone (longitude, projectZoneType);
                if (dZone <= 60)
                {
                    // Example: longitude 116.4 gives zone 39, so the central meridian is 3 * 39 =
                    // 117.
                    cm = 3 * dZone;
                }
                else
                {
                    // Example: longitude -74 gives zone 95, so 3 * (95 - 60) - 180 = -75.
                    // Longitude 0 gives zone 120, so the meridian is 0.
                    cm = 3 * (dZone - 60) - 180;
                }
            }
            else
            {
                if (longitude >= 0)
                {
                    // Example: 116.4 / 6 = 19.4 truncates to 19, giving (19 + 1) * 6 - 3 = 117,
                    // the centre of the 114–120 band.
                    cm = ((int)(longitude / 6) + 1) * 6 - 3;
                }
                else
                {
                    // The int cast truncates toward zero, so for negatives it already moves one
                    // band east. Example: -74 / 6 = -12.33 becomes -12, giving -72 - 3 = -75, the
                    // centre of the -78 to -72 band.
                    cm = (int)(longitude / 6) * 6 - 3;
                }
            }
            return cm;
        }

        /// <summary>
        /// 计算所在带
        /// </summary>
        /// <param name="longitude">经度</param>
        /// <param name="projectZoneType">投影分带方法  false 按6度进行分带; true按3度进行分带</param>
        /// <returns></returns>
        public static double GetZone(double longitude, bool projectZoneType)
        {
            double zone = 0;
            if (projectZoneType)
            {
                if (longitude > 0)
                {
                    // Rounding lon/3 gives the zone whose multiple-of-3 meridian is nearest.
                    // Example: 116.4 / 3 + 0.5 = 39.3, which floors to 39.
                    zone = Math.Floor(longitude / 3 + 0.5);
                }
                else
                {
                    // Zero and negative longitudes are measured from -180 and shifted past 60.
                    // Example: -74 gives (106 / 3 + 0.5) = 35.83, which floors to 35, so the zone
                    // is 95. Longitude 0 gives 120.
                    zone = Math.Floor((longitude + 180) / 3 + 0.5) + 60;
                }
            }
            else
            {
                if (longitude >= 0)
                {
                    // This numbering counts 6-degree zones from -180, starting at 1. Example:
                    // 116.4 gives 19 + 31 = 50.
                    zone = Math.Floor(longitude / 6) + 31;
                }
                else
                {
                    // Example: -74 gives floor(106 / 6) + 1 = 17 + 1 = 18. Longitude -180 gives
                    // zone 1.
                    zone = Math.Floor((longitude + 180) / 6) + 1;
                }
            }
            return zone;
        }
    }
}
