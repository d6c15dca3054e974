namespace DRAMELIO.TS.ChangeLogic.Entity
{
    /// <summary>
    ///     质检数据格式
    /// </summary>
    public enum EnumDataFormat
    {
        /// <summary>
        ///     gdb地理数据库
        /// </summary>
        GDB,

        /// <summary>
        ///     mdb个人地理数据库
        /// </summary>
        mdb,

        /// <summary>
        ///     shapefile文件
        /// </summary>
        SHP
    }
}
