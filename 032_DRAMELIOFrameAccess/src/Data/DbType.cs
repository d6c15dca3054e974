namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum DbType
    {
        /// <summary>
        /// SQLite数据库
        /// </summary>
        Sqlite,

        /// <summary>
        /// SQLite数据库（另一种写法）
        /// </summary>
        SQLite
    }
}
