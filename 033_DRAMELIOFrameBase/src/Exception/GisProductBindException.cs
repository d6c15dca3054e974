namespace DRAMELIO.Frame.Base.Exception
{
    /// <summary>
    /// GIS产品绑定失败
    /// </summary>
    public class GisProductBindException : System.Exception, DRAMELIOException
    {
        /// <summary>
        /// 默认提示信息
        /// </summary>
        private const string DefaultMessage = "绑定ArcGIS产品失败，未找到可用的ArcGIS Engine或Desktop运行时。";

        /// <summary>
        /// 构造函数
        /// </summary>
        public GisProductBindException() : base(DefaultMessage)
        {
        }

        /// <summary>
        /// 错误代码
        /// </summary>
        public string Code => "GIS_PRODUCT_BIND";
    }
}
