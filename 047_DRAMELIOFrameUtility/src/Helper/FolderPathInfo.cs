using System;
using System.IO;
using System.Linq;
using DRAMELIO.Frame.Base.Log;

namespace DRAMELIO.Frame.Utility.Helper
{
    public class FolderPathInfo
    {
        private readonly string _folderPath;

        public FolderPathInfo(string folderPath)
        {
            _folderPath = folderPath ?? string.Empty;
        }

        /// <summary>
        /// A path ending in a separator gives an empty name.
        /// </summary>
        public string Name => Path.GetFileName(_folderPath);

        /// <summary>
        /// Kilobytes rounded to four places.
        /// </summary>
        public double Size => Math.Round(GetFileSize(_folderPath) / 1024.0, 4);

        /// <summary>
        /// Always "Folder", whatever the path is.
        /// </summary>
        public string Format => "Folder";


        public static long GetFileSize(string filePath)
        {
            try
            {
                if (!Directory.Exists(filePath))
                    return File.Exists(filePath) ? new FileInfo(filePath).Length : 0;
                long size = 0;
                GetDirectorySize(filePath, ref size);
                return size;
            }
            catch (Exception e)
            {
                LogHelper.Error("获取文件" + filePath + "大小失败", e);
                return 0;
            }
        }

        public static void GetDirectorySize(string directory, ref long directorySize)
        {
            // Unlike FilePathInfo, a failure leaves sizes already added by subfolders in the
            // total, so the result can be partial.
            try
            {
                if (!Directory.Exists(directory)) return;
                var directoryInfo = new DirectoryInfo(directory);
                var children = directoryInfo.GetDirectories();
                foreach (var child in children)
                {
                    GetDirectorySize(child.FullName, ref directorySize);
                }
                directorySize += directoryInfo.GetFiles().Sum(item => item.Length);
            }
            catch (Exception ex)
            {
                LogHelper.Error("获取文件夹" + directory + "大小失败", ex);
            }
        }
    }
}
