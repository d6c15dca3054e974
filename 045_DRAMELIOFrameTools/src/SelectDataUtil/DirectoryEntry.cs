/*
 * Represents a folder or drive in the file list. It differs from a plain file entry by its group
 * label and by navigating into its own path when acted on.
 */
using System.Drawing;

namespace DRAMELIO.Frame.Tools.SelectDataUtil
{
    /// <summary>
    /// 文件列表中的文件夹（或磁盘）
    /// </summary>
    public class DirectoryEntry : FileSystemEntry
    {
        public DirectoryEntry(string name, string path, Image image)
            : base(name, path, image)
        {
            Group = "文件夹";
        }

        /// <summary>
        /// 打开文件夹：导航到该路径
        /// </summary>
        public override void DoAction(IFileSystemNavigationSupports info)
        {
            info.UpdatePath(Path);
        }
    }
}
