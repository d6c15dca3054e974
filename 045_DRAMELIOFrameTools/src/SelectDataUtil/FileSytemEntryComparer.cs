/*
 * Orders file list entries with folders before files, then by name using ordinal comparison that
 * ignores case.
 */
using System;
using System.Collections.Generic;

namespace DRAMELIO.Frame.Tools.SelectDataUtil
{
    /// <summary>
    /// 文件列表项排序：文件夹在前，再按名称（不区分大小写）
    /// </summary>
    public class FileSytemEntryComparer : IComparer<FileSystemEntry>
    {
        public int Compare(FileSystemEntry x, FileSystemEntry y)
        {
            if (ReferenceEquals(x, y)) return 0;
            // A null entry sorts before any entry; two nulls are already equal through the
            // ReferenceEquals check.
            if (x == null) return -1;
            if (y == null) return 1;
            bool xIsDir = x is DirectoryEntry, yIsDir = y is DirectoryEntry;
            if (xIsDir != yIsDir) return xIsDir ? -1 : 1;
            return string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
