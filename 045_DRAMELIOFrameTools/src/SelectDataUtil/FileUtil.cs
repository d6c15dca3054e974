/*
 * Reads one folder level into a FileSystemEntryCollection: non-hidden subfolders first, then
 * non-hidden files, each with an icon of the requested size taken from FileSystemImageCache.
 */
using System.Drawing;
using System.IO;
using DevExpress.Utils.Helpers;

namespace DRAMELIO.Frame.Tools.SelectDataUtil
{
    /// <summary>
    /// 文件列表读取
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// 读取文件夹下未隐藏的子文件夹与文件（文件夹在前），图标按给定大小生成
        /// </summary>
        public static FileSystemEntryCollection GetFileSystemEntries(string path, IconSizeType sizeType, Size itemSize)
        {
            FileSystemEntryCollection res = new FileSystemEntryCollection();
            // GetDirectories and GetFiles throw for a missing or inaccessible path; nothing here
            // catches that.
            DirectoryInfo directory = new DirectoryInfo(path);
            foreach (var dir in directory.GetDirectories())
            {
                if ((dir.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden) continue;
                res.Add(new DirectoryEntry(dir.Name, dir.FullName, FileSystemImageCache.Cache.GetImage(dir.FullName, sizeType, itemSize)));
            }
            foreach (var file in directory.GetFiles())
            {
                if ((file.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden) continue;
                // File names are stored without their extension, which matches the collection's
                // default ShowExtensions value of false.
                res.Add(new FileSystemEntry(Path.GetFileNameWithoutExtension(file.Name), file.FullName, FileSystemImageCache.Cache.GetImage(file.FullName, sizeType, itemSize)));
            }
            return res;
        }
    }
}
