namespace DRAMELIO.Frame.Tools.SelectDataUtil
{
    /// <summary>
    /// 支持文件系统导航的窗体（文件夹条目经此打开）
    /// </summary>
    public interface IFileSystemNavigationSupports
    {
        /// <summary>
        /// 当前浏览的路径
        /// </summary>
        string CurrentPath { get; }

        /// <summary>
        /// 转到指定路径
        /// </summary>
        void UpdatePath(string path);
    }
}
