namespace DRAMELIO.Frame.Tools.SelectDataUtil
{
    /// <summary>
    /// 文件选择窗体默认选中的文件过滤类型
    /// </summary>
    public enum EnumFileType
    {
        /// <summary>
        /// 未指定（按显示的过滤项自动选择）
        /// </summary>
        None,

        /// <summary>
        /// 矢量数据
        /// </summary>
        Vector,

        /// <summary>
        /// 栅格数据
        /// </summary>
        Raster,

        /// <summary>
        /// 自定义过滤格式
        /// </summary>
        Custom,

        /// <summary>
        /// 所有数据
        /// </summary>
        All,

        /// <summary>
        /// 文件地理数据库
        /// </summary>
        esriDataTypeFileGDB
    }
}
