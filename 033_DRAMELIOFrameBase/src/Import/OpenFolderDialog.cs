/*
 * Folder picker that opens FolderBrowserDialog at the current SelectedPath and writes the chosen
 * folder back to that property only when the user confirms.
 */
using System.Windows.Forms;

namespace DRAMELIO.Frame.Base.Import
{
    /// <summary>
    /// 选择文件夹对话框
    /// </summary>
    public class OpenFolderDialog
    {
        /// <summary>
        /// 对话框标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 选中的文件夹路径
        /// </summary>
        public string SelectedPath { get; set; }

        /// <summary>
        /// 弹出对话框，确定后SelectedPath为所选文件夹
        /// </summary>
        /// <param name="owner">父窗口</param>
        public DialogResult ShowDialog(IWin32Window owner = null)
        {
            using (var dialog = new FolderBrowserDialog { Description = Title ?? "", SelectedPath = SelectedPath ?? "", ShowNewFolderButton = true })
            {
                // Without an owner the parameterless overload is used; on cancel SelectedPath
                // keeps the value it started with.
                var result = owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
                if (result == DialogResult.OK) SelectedPath = dialog.SelectedPath;
                return result;
            }
        }
    }
}
