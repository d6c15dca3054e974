namespace DRAMELIO.Check
{
    /// <summary>
    /// 检查数据源类型
    /// </summary>
    public enum enumCheckDataSourceType
    {
        /// <summary>
        /// 文件型数据(单个文件)
        /// </summary>
        ENSE_CHECK_DBTYPE_FILE = 0,

        /// <summary>
        /// 工作空间型数据(如文件地理数据库)
        /// </summary>
        ENSE_CHECK_DSTYPE_WORKSPACE = 1,

        /// <summary>
        /// 地理数据文件
        /// </summary>
        GeoDataFile = 2,

        /// <summary>
        /// 地理数据文件夹
        /// </summary>
        GeoDataFolder = 3
    }
}
