/*
 * Holds the entries bound to the file list and can rewrite file names in place to show or hide
 * their extensions.
 */
using System.Collections.Generic;

namespace DRAMELIO.Frame.Tools.SelectDataUtil
{
    /// <summary>
    /// 文件列表数据源
    /// </summary>
    public class FileSystemEntryCollection : List<FileSystemEntry>
    {
        private bool _showExtensions;

        /// <summary>
        /// 文件名称是否显示扩展名（文件夹名称不变）
        /// </summary>
        public bool ShowExtensions
        {
            get => _showExtensions;
            set
            {
                _showExtensions = value;
                foreach (var entry in this)
                {
                    // Folders keep their names, and entries without a path are skipped because the
                    // name is rebuilt from the path; for example, C:\a\b.shp gives b.shp or b.
                    if (entry == null || entry is DirectoryEntry || string.IsNullOrWhiteSpace(entry.Path)) continue;
                    entry.Name = value ? System.IO.Path.GetFileName(entry.Path) : System.IO.Path.GetFileNameWithoutExtension(entry.Path);
                }
            }
        }
    }
}
