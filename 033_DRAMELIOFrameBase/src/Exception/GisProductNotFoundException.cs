namespace DRAMELIO.Frame.Base.Exception
{
    /// <summary>
    /// 未找到GIS产品（ArcGIS运行时缺失）
    /// </summary>
    public class GisProductNotFoundException : System.Exception, DRAMELIOException
    {
        /// <summary>
        /// 默认提示信息
        /// </summary>
        private const string DefaultMessage = "未找到ArcGIS运行时，请确认已安装ArcGIS Engine Runtime。";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="innerException">加载运行时时的异常</param>
        /// <param name="message">提示信息，为空时使用默认提示</param>
        public GisProductNotFoundException(System.Exception innerException, string message)
            : base(string.IsNullOrWhiteSpace(message) ? DefaultMessage : message, innerException)
        {
        }

        /// <summary>
        /// 错误代码
        /// </summary>
        public string Code => "GIS_PRODUCT_NOT_FOUND";
    }
}
