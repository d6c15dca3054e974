/*
 * Converts defect location geometries between ArcObjects IGeometry and WKB byte arrays. ConvertTo
 * turns an IGeometry into WKB and ConvertFrom turns a byte array back into a geometry. Other input
 * passes through unchanged, and a failed conversion gives null. Both directions delegate to the
 * static helpers. Each helper creates a GeometryEnvironment factory per call, releases it through
 * ComReleaser, and reports the outcome as a bool plus message instead of throwing.
 */
using System;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;

namespace DRAMELIO.Frame.Check.Converter
{
    /// <summary>
    /// 缺陷定位转换器,将缺陷定位转换为gird_code
    /// </summary>
    public class GeometryEntityConverter : ILocationGeometryConverter
    {
        /// <summary>
        ///  转换为指定格式
        /// </summary>
        /// <param name="targetObj">当前对象</param>
        /// <returns>指定格式对象</returns>
        public object ConvertFrom(object targetObj)
        {
            // Any input that is not a byte array, null included, is returned unchanged.
            byte[] wbkData = targetObj as byte[];
            if (wbkData == null)
                return targetObj;

            IGeometry geometry;
            string msg;
            // The failure message is discarded, so a null or empty array, or unreadable bytes,
            // simply yield null.
            return WkbToGeometry(wbkData, out geometry, out msg) ? geometry : null;
        }

        /// <summary>
        ///  转换为目标格式
        /// </summary>
        /// <param name="sourceObj">源对象</param>
        /// <returns>目标格式对象</returns>
        public object ConvertTo(object sourceObj)
        {
           // Only IGeometry input is converted; anything else, null included, is returned as
           // given.
           IGeometry geometry =  sourceObj as IGeometry;
            if (geometry!= null)
            {
                byte[] wbkData;
                string msg;
                return GeometryToWkb(geometry, out wbkData, out msg) ? wbkData : null;
            }
            return sourceObj;
        }


        /// <summary>
        /// IGeometry对象转换为通用二进制对象(Wkb)
        /// </summary>
        /// <param name="geometry">IGeometry对象</param>
        /// <param name="wkb">通用二进制对象</param>
        /// <param name="msg">处理记录</param>
        /// <returns>true:处理成功</returns>
        public static bool GeometryToWkb(IGeometry geometry, out byte[] wkb, out string msg)
        {
            msg = string.Empty;
            wkb = null;
            // The using block releases the COM factory on every return path, including the early
            // false and the catch.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                
                IGeometryFactory3 geometryFactory = new GeometryEnvironmentClass();
                comReleaser.ManageLifetime(geometryFactory);
                try
                {
                    // A null or empty geometry is refused, so ConvertTo returns null for an empty
                    // shape.
                    if (geometry == null || geometry.IsEmpty)
                    {
                        msg = "geometry对象为NULL,返回NULL";
                        return false;
                    }

                    wkb = geometryFactory.CreateWkbVariantFromGeometry(geometry) as byte[];
                    return true;
                }
                catch (Exception ex)
                {
                    // The message carries the exception text and stack trace, and no exception
                    // reaches the caller.
                    msg = "IGeometry对象转换为Wkb对象失败,信息:" + ex.Message + ",程序位置:" + ex.StackTrace;
                    return false;
                }
            }
        }

        /// <summary>
        /// 通用二进制对象(Wkb)转换为IGeometry对象
        /// </summary>
        /// <param name="wkb">通用二进制对象</param>
        /// <param name="geometry">IGeometry对象</param>
        /// <param name="msg">处理记录</param>
        /// <returns>true:处理成功</returns>
        public static bool WkbToGeometry(byte[] wkb, out IGeometry geometry, out string msg)
        {
            msg = string.Empty;
            geometry = null;
            try
            {
                // The input is checked before the factory is created, so an empty array costs no
                // COM object.
                if (wkb == null || wkb.Length < 1)
                {
                    msg = "Wkb对象为NULL,返回NULL";
                    return false;
                }
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    IGeometryFactory3 geometryFactory = new GeometryEnvironmentClass();
                    comReleaser.ManageLifetime(geometryFactory);
                    int bytesRead;
                    // The count of bytes read is not used; success means only that the factory did
                    // not throw.
                    geometryFactory.CreateGeometryFromWkbVariant(wkb, out geometry, out bytesRead);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // An exception from the factory or the release is turned into a false return with
                // its message and stack trace.
                msg = "Wkb对象转换为IGeometry对象失败,信息:" + ex.Message + ",程序位置:" + ex.StackTrace;
                return false;
            }
        }
    }
}
