namespace DRAMELIO.Frame.Base.Tools
{
    /// <summary>
    /// 文件浏览中条目的类型
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// 文件夹
        /// </summary>
        FileFolder,

        /// <summary>
        /// 文件地理数据库（*.gdb 文件夹）
        /// </summary>
        Gdb,

        /// <summary>
        /// 文件
        /// </summary>
        File
    }
}
