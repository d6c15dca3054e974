using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DRAMELIO.Frame.Utility.Helper
{
    public static class FileHelper
    {
        /// <summary>
        /// Returns null, not an empty list, when the directory does not exist. The filter also
        /// applies to folders, so "*.shp" leaves out .gdb folders.
        /// </summary>
        public static List<string> GetFiles(string directory, string filter = "*")
        {
            if (!Directory.Exists(directory)) return null;
            var directoryInfo = new DirectoryInfo(directory);
            var files = directoryInfo.GetFiles(filter, SearchOption.AllDirectories);
            var filePaths = files.Select(s => s.FullName).ToList();
            var folders = directoryInfo.GetDirectories(filter, SearchOption.AllDirectories);
            // File geodatabase folders (.gdb) are listed as single entries.
            var gdbFolders = folders.Where(s => s.Name.EndsWith(".gdb", StringComparison.CurrentCultureIgnoreCase))
                .Select(s => s.FullName).ToList();
            filePaths.AddRange(gdbFolders);
            // Runs backwards so RemoveAt does not shift unvisited entries. It drops paths whose
            // direct parent is a .gdb folder; items nested deeper inside one stay.
            for (var i = filePaths.Count - 1; i >= 0; i--)
            {
                var dir = Path.GetFileName(Path.GetDirectoryName(filePaths[i]));
                if (dir != null && dir.EndsWith(".gdb", StringComparison.CurrentCultureIgnoreCase))
                {
                    filePaths.RemoveAt(i);
                }
            }
            return filePaths;
        }

        /// <summary>
        /// Recursive. Files that already exist in the destination are kept, not overwritten. Paths
        /// are joined with a backslash.
        /// </summary>
        public static void CopyDirectory(string sourceDirPath, string saveDirPath)
        {
            if (!Directory.Exists(saveDirPath))
            {
                //文件夹不存在就创建對應的文件夾
                Directory.CreateDirectory(saveDirPath);
            }

            string[] files = Directory.GetFiles(sourceDirPath);
            foreach (string file in files)
            {
                string pFilePath = saveDirPath + "\\" + Path.GetFileName(file);
                if (File.Exists(pFilePath))
                {
                    continue;
                }
                File.Copy(file, pFilePath, true); //复制文件
            }
            string[] dirs = Directory.GetDirectories(sourceDirPath);
            foreach (string dir in dirs)
            {
                CopyDirectory(dir, saveDirPath + "\\" + Path.GetFileName(dir));
            }
        }

        /// <summary>
        /// Extension-only check, case-insensitive; null gives false. A folder path ending in .gdb
        /// counts.
        /// </summary>
        public static bool isVectorData(string path)
        {
            var formats = new List<string> { ".mdb", ".gdb", ".shp", ".dwg" };
            return path != null && formats.FindIndex(v => v.Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase)) > -1;
        }

        public static bool IsCADData(string path)
        {
            var formats = new List<string> { ".dwg" };
            return path != null && formats.FindIndex(v => v.Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase)) > -1;
        }

        public static bool Is3dModelData(string path)
        {
            // 路径可以是obj、fbx、osg、osgb，或文件夹--Data--SceneName--SceneName.osgb
            var formats = new List<string> { ".osgb", ".obj", ".fbx", ".osg" };
            // path must not be null here, because Path.GetExtension(null) returns null.
            if (formats.Contains(Path.GetExtension(path).ToLower()))
                return true;
            if (!Directory.Exists(path)) return false;
            if (Directory.Exists(path + "\\Data"))
            {
                var directories = Directory.EnumerateDirectories(path + "\\Data");
                foreach (var sceneRoot in directories)
                {
                    var sceneName = Path.GetFileNameWithoutExtension(sceneRoot);
                    if (File.Exists(sceneRoot + "\\" + sceneName + ".osgb") || File.Exists(sceneRoot + "\\" + sceneName + ".obj"))
                        return true;
                    // Only the first subfolder of Data is checked, and enumeration order comes
                    // from the file system.
                    break;
                }
            }
            // The fallback looks only at files directly in path, not in subfolders.
            var files = Directory.EnumerateFiles(path).ToList();
            if (files.FindIndex(v => formats.Contains(Path.GetExtension(v).ToLower())) > -1)
                return true;
            return false;
        }

        public static bool IsPointCloudData(string path)
        {
            // A .las path, or a folder holding a .las file directly. path must not be null.
            if (Path.GetExtension(path).ToLower() == ".las") return true;
            if (!Directory.Exists(path)) return false;
            var files = Directory.EnumerateFiles(path).ToList();
            if (files.FindIndex(v => Path.GetExtension(v).ToLower() == ".las") > -1)
                return true;
            return false;
        }

        public static bool IsRasterData(string path)
        {
            // Only ".tif" matches; ".tiff" does not. A folder counts only with a .tif file
            // directly inside.
            if (Path.GetExtension(path).ToLower() == ".tif") return true;
            if (!Directory.Exists(path)) return false;
            var files = Directory.EnumerateFiles(path).ToList();
            if (files.FindIndex(v => Path.GetExtension(v).ToLower() == ".tif") > -1)
                return true;
            return false;
        }
    }
}
