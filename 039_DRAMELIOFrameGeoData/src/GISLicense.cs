/*
 * Wraps ArcObjects start-up and shut-down: binding the process to an installed runtime, checking
 * out a product license and extension licenses, testing whether the license service runs, and
 * releasing licenses. Bind comes before Initialize, and Initialize before CheckOutExtension. All
 * license calls share one lazily created AoInitialize held in a static field.
 */
using ESRI.ArcGIS;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Frame.Base.Exception;
using System.ServiceProcess;

namespace DRAMELIO.Frame.GeoData
{
    /// <summary>
    /// GIS许可授权器
    /// </summary>
    public class GISLicense
    {
        /// <summary>
        /// Shared by Initialize, CheckOutExtension and ShutDown; it is created on first use by
        /// either of the first two and is never reset.
        /// </summary>
        static IAoInitialize AoInitialize;

        /// <summary>
        /// 绑定产品授权
        /// </summary>
        /// <returns></returns>
        public static ProductCode Bind()
        {
            // Runtimes are tried in a fixed order: Engine, then Desktop, then EngineOrDesktop. The
            // first that binds is returned, and the exception is thrown only after all three fail.
            if (RuntimeManager.Bind(ESRI.ArcGIS.ProductCode.Engine))
                return ESRI.ArcGIS.ProductCode.Engine;
            else if (RuntimeManager.Bind(ESRI.ArcGIS.ProductCode.Desktop))
                return ESRI.ArcGIS.ProductCode.Desktop;
            else if (RuntimeManager.Bind(ESRI.ArcGIS.ProductCode.EngineOrDesktop))
                return ESRI.ArcGIS.ProductCode.EngineOrDesktop;
            else
                throw new GisProductBindException();
        }
        /// <summary>
        /// 激活产品
        /// </summary>
        /// <returns></returns>
        public static esriLicenseStatus Initialize(esriLicenseProductCode esriLicenseProductCode = esriLicenseProductCode.esriLicenseProductCodeAdvanced)
        {
            if (null == AoInitialize) AoInitialize = new AoInitializeClass();
            var initializeStatus = AoInitialize.Initialize(esriLicenseProductCode);
            // Any status other than checked out, such as unavailable or already initialized,
            // becomes an exception, so a returned value is always esriLicenseCheckedOut.
            if (initializeStatus != esriLicenseStatus.esriLicenseCheckedOut)
            {
                throw new GisProductLicenseException();
            }
            return initializeStatus;
        }
        /// <summary>
        /// 激活扩展
        /// </summary>
        /// <param name="licenseExtensionCode"></param>
        /// <returns></returns>
        public static esriLicenseStatus CheckOutExtension(esriLicenseExtensionCode licenseExtensionCode)
        {
            if (null == AoInitialize) AoInitialize = new AoInitializeClass();
            var checkOutStatus = AoInitialize.CheckOutExtension(licenseExtensionCode);
            if (checkOutStatus != esriLicenseStatus.esriLicenseCheckedOut)
            {
                throw new GisExtensionLicenseException();
            }
            return checkOutStatus;
        }
        /// <summary>
        /// 是否已经启动了许可授权服务
        /// </summary>
        /// <param name="serviceName">许可授权服务名称</param>
        /// <returns></returns>
        public static bool IsStartLicenseManager(string serviceName = "ArcGIS License Manager")
        {
            try
            {
                // A missing service or an unreadable status throws here; the catch turns that into
                // false, so false does not tell a stopped service from an absent one.
                using (ServiceController serviceController = new ServiceController(serviceName))
                {
                    if (serviceController.Status == ServiceControllerStatus.Running)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 关闭产品申请
        /// </summary>
        public static void ShutDown()
        {
            // Does nothing if no license call ever ran.
            if (AoInitialize != null)
            {
                AoInitialize.Shutdown();
            }
        }
    }
}
