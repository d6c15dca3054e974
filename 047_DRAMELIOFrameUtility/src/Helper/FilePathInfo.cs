using System;
using System.IO;
using System.Linq;
using DRAMELIO.Frame.Base.Log;

namespace DRAMELIO.Frame.Utility.Helper
{
    /// <summary>
    /// Describes a file or folder path. A null path is treated as empty.
    /// </summary>
    public class FilePathInfo
    {
        private readonly string _filePath;

        public FilePathInfo(string filePath)
        {
            _filePath = filePath ?? string.Empty;
            var isDir = System.IO.Directory.Exists(_filePath);
            // The folder check runs first, so a folder named x.shp gets no shp format.
            if (isDir)
            {
                if (_filePath.EndsWith(".gdb", StringComparison.CurrentCultureIgnoreCase))
                {
                    Format = "gdb";
                }
                else if (new DirectoryInfo(_filePath).GetFiles().ToList().Exists(s => s.Name.EndsWith(".nit")))
                {
                    // grid means a folder holding a file whose name ends in ".nit", compared
                    // case-sensitively, unlike the other checks.
                    Format = "grid";
                }
            }
            else
            {
                if (_filePath.EndsWith(".shp", StringComparison.CurrentCultureIgnoreCase))
                {
                    Format = "shp";
                }
                else if (_filePath.EndsWith(".mdb", StringComparison.CurrentCultureIgnoreCase))
                {
                    Format = "mdb";
                }
                else if (_filePath.EndsWith(".dwg", StringComparison.CurrentCultureIgnoreCase))
                {
                    Format = "dwg";
                }
                else if (_filePath.EndsWith(".pdf", StringComparison.CurrentCultureIgnoreCase))
                {
                    Format = "pdf";
                }
                else if (_filePath.EndsWith(".osgb", StringComparison.CurrentCultureIgnoreCase))
                {
                    Format = "osgb";
                }
            }
        }


        public string Directory => Path.GetDirectoryName(_filePath);

        public string Name => Path.GetFileNameWithoutExtension(_filePath);

        public string FileName => Path.GetFileName(_filePath);

        public string Extension => Path.GetExtension(_filePath);

        /// <summary>
        /// Null when no rule matches.
        /// </summary>
        public string Format { get; }

        /// <summary>
        /// Kilobytes rounded to four places, e.g. 1500 bytes gives 1.4648.
        /// </summary>
        public double Size => Math.Round(GetFileSize(_filePath) / 1024.0, 4);

        /// <summary>
        /// A missing path gives 0. Any error is logged and gives 0.
        /// </summary>
        public static long GetFileSize(string filePath)
        {
            try
            {
                if (!System.IO.Directory.Exists(filePath))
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
            // On failure the total is reset to its value on entry, so a failing subtree adds
            // nothing while its siblings still count.
            var startSize = directorySize;
            try
            {
                if (!System.IO.Directory.Exists(directory)) return;
                var directoryInfo = new DirectoryInfo(directory);
                var children = directoryInfo.EnumerateDirectories();
                foreach (var child in children)
                {
                    GetDirectorySize(child.FullName, ref directorySize);
                }
                directorySize += directoryInfo.EnumerateFiles().Sum(item => item.Length);
            }
            catch (Exception ex)
            {
                LogHelper.Error("获取文件夹" + directory + "大小失败", ex);
                directorySize = startSize;
            }
        }
    }
}
