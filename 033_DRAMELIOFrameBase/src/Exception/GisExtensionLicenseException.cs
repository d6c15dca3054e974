namespace DRAMELIO.Frame.Base.Exception
{
    /// <summary>
    /// GIS扩展模块许可签出失败
    /// </summary>
    public class GisExtensionLicenseException : System.Exception, DRAMELIOException
    {
        /// <summary>
        /// 默认提示信息
        /// </summary>
        private const string DefaultMessage = "ArcGIS扩展模块许可签出失败，请检查ArcGIS扩展许可。";

        /// <summary>
        /// 构造函数
        /// </summary>
        public GisExtensionLicenseException() : base(DefaultMessage)
        {
        }

        /// <summary>
        /// 错误代码
        /// </summary>
        public string Code => "GIS_EXTENSION_LICENSE";
    }
}
