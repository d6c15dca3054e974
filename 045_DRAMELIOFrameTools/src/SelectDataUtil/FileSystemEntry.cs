using System.Drawing;

namespace DRAMELIO.Frame.Tools.SelectDataUtil
{
    /// <summary>
    /// 文件列表中的一项（文件；文件夹见 DirectoryEntry），字段与列表列绑定：Name、Path、IsCheck、Group、Image
    /// </summary>
    public class FileSystemEntry
    {
        public FileSystemEntry(string name, string path, Image image)
        {
            Name = name;
            Path = path;
            Image = image;
            Group = "文件";
        }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 完整路径
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 图标
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// 是否勾选
        /// </summary>
        public bool IsCheck { get; set; }

        /// <summary>
        /// 分组（文件夹、文件）
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// 打开该项：文件只作选择，不做导航
        /// </summary>
        public virtual void DoAction(IFileSystemNavigationSupports info)
        {
        }
    }
}
