using System.Drawing;

namespace DRAMELIO.Frame.Base.Tools
{
    /// <summary>
    /// 带图标的文件系统条目（文件夹、文件）
    /// </summary>
    public interface IFileImage
    {
        /// <summary>
        /// 条目图标
        /// </summary>
        Image Image { get; set; }
    }
}
