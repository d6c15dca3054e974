/*
 * Finds the tile root files of a dataset laid out as Data\tile\tile.osgb or .obj, and writes an
 * index file listing them. GetTileFiles is the shared scan, so the format check and the index
 * builder agree on what counts as a tile. The index goes under the temp folder, is named from the
 * data folder name plus a hash of its full path, and is reused unless overwrite is set.
 */
using Osg;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DRAMELIO.RT.OsgData
{
    /// <summary>
    /// 倾斜摄影(分页LOD)数据工具：目录组织为 根目录\Data\子瓦片名称\子瓦片名称.osgb/.obj
    /// </summary>
    public static class PageLoadUtil
    {
        /// <summary>
        /// 获取瓦片的根节点文件（Data下每个子瓦片目录中与目录同名的osgb/obj文件）
        /// </summary>
        /// <param name="path">数据根目录</param>
        /// <returns></returns>
        private static List<string> GetTileFiles(string path)
        {
            var dataDir = Path.Combine(path, "Data");
            var tileFiles = new List<string>();
            // A missing Data folder gives an empty list, which VerifyPagedLODFormat reports as not
            // matching.
            if (!Directory.Exists(dataDir)) return tileFiles;
            // Ordinal sorting gives an order that does not depend on culture or on the file
            // system's enumeration order.
            foreach (var dir in Directory.GetDirectories(dataDir).OrderBy(d => d, StringComparer.Ordinal))
            {
                var name = Path.GetFileName(dir);
                // .osgb is tried before .obj, so a folder holding both contributes only its .osgb
                // file. Folders holding neither are skipped.
                var file = new[] { ".osgb", ".obj" }.Select(e => Path.Combine(dir, name + e)).FirstOrDefault(File.Exists);
                if (file != null) tileFiles.Add(file);
            }
            return tileFiles;
        }

        /// <summary>
        /// 校验目录是否为分页LOD(osgb倾斜摄影)数据组织
        /// </summary>
        /// <param name="path">数据根目录</param>
        /// <param name="log">不符合时追加的说明</param>
        /// <returns></returns>
        public static bool VerifyPagedLODFormat(string path, ref string log)
        {
            if (GetTileFiles(path).Count > 0) return true;
            // The message is appended, not assigned, so a caller can gather messages for several
            // paths in one string.
            log += "目录[" + path + "]下没有Data\\子瓦片名称\\子瓦片名称.osgb/.obj数据\r\n";
            return false;
        }

        /// <summary>
        /// 创建分页LOD的索引文件，读取后得到以各瓦片为子节点的组节点
        /// </summary>
        /// <param name="path">数据根目录</param>
        /// <param name="srsOrigin">元数据的坐标原点（可为空）</param>
        /// <param name="overwrite">索引文件已存在时是否重建</param>
        /// <param name="progressOutput">进度输出</param>
        /// <returns>索引文件路径</returns>
        public static string CreatePagedLodIndexFile(string path, Vec3d srsOrigin, bool overwrite, Action<string> progressOutput)
        {
            var dir = Path.Combine(Path.GetTempPath(), "DRAMELIO", "lodindex");
            Directory.CreateDirectory(dir);
            // TrimEnd removes a trailing separator so GetFileName returns the folder name; for
            // example, "D:\tiles\" gives "tiles". The hash, cast to uint and written as eight hex
            // digits, keeps same-named folders in different places apart unless their hashes
            // collide.
            var indexFile = Path.Combine(dir, Path.GetFileName(path.TrimEnd('\\', '/')) + "_" + ((uint)Path.GetFullPath(path).GetHashCode()).ToString("x8") + ".osgt");
            // An existing index is returned without rescanning the tiles.
            if (File.Exists(indexFile) && !overwrite) return indexFile;
            var files = GetTileFiles(path);
            // The count is reported before the transform line is inserted, so it counts tiles
            // only.
            progressOutput?.Invoke("共" + files.Count + "个瓦片");
            // 瓦片坐标相对于元数据原点：索引首行为平移到原点的变换，读取后各瓦片置于其下
            if (srsOrigin != null)
                files.Insert(0, "MatrixTransform " + string.Join(" ", new[] { srsOrigin.X, srsOrigin.Y, srsOrigin.Z }.Select(v => v.ToString("R", CultureInfo.InvariantCulture))));
            // Writes one line per entry: the optional transform line, then the tile paths in
            // sorted order.
            File.WriteAllLines(indexFile, files);
            return indexFile;
        }
    }
}
