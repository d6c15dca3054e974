namespace DRAMELIO.Frame.Base.Exception
{
    /// <summary>
    /// GIS产品许可初始化失败
    /// </summary>
    public class GisProductLicenseException : System.Exception, DRAMELIOException
    {
        /// <summary>
        /// 默认提示信息
        /// </summary>
        private const string DefaultMessage = "ArcGIS产品许可初始化失败，请检查ArcGIS许可。";

        /// <summary>
        /// 构造函数
        /// </summary>
        public GisProductLicenseException() : base(DefaultMessage)
        {
        }

        /// <summary>
        /// 错误代码
        /// </summary>
        public string Code => "GIS_PRODUCT_LICENSE";
    }
}
