/*
 * Wraps the WinForms FolderBrowserDialog so callers read the chosen folder through FileName or
 * through a one-item FileNames array; ShowDialog and Show open the same dialog.
 */
using System.Windows.Forms;

namespace DRAMELIO.Frame.Base.Import
{
    /// <summary>
    /// 选择文件夹对话框（返回所选文件夹的完整路径）
    /// </summary>
    public class FolderSelectDialog
    {
        /// <summary>
        /// 对话框标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 是否允许多选（系统文件夹对话框每次只能选一个）
        /// </summary>
        public bool Multiselect { get; set; }

        /// <summary>
        /// 所选文件夹路径
        /// </summary>
        public string FileName => FileNames.Length > 0 ? FileNames[0] : string.Empty;

        /// <summary>
        /// 所选文件夹路径集合
        /// </summary>
        public string[] FileNames { get; private set; } = new string[0];

        /// <summary>
        /// 弹出对话框，确定时返回true
        /// </summary>
        public bool ShowDialog()
        {
            return Show();
        }

        /// <summary>
        /// 弹出对话框，确定时返回true
        /// </summary>
        public bool Show()
        {
            // A null Title shows as an empty description.
            using (var dialog = new FolderBrowserDialog { Description = Title ?? "", ShowNewFolderButton = true })
            {
                // On cancel FileNames is left as it was, so FileName still returns any earlier
                // choice, or an empty string if none was ever made.
                if (dialog.ShowDialog() != DialogResult.OK) return false;
                FileNames = new[] { dialog.SelectedPath };
                return true;
            }
        }
    }
}
