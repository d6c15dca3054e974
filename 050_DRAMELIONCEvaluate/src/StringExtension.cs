/*
 * Path checks used before opening geodata. Two of them classify a path by its extension alone, and
 * the third also requires the path to exist on disk as a file or folder.
 */
using System;
using System.IO;
using System.Linq;

namespace DRAMELIO.NC.Evaluate
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// 判断【字符串】是否是【地理数据库】的路径
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsGeoDatabase(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            string strExtension = Path.GetExtension(value).ToUpper();
            // Upper-casing and using Contains make the match case-insensitive. For example,
            // "D:\a.gdb" gives ".GDB" and returns true, while a path with no extension gives ""
            // and returns false.
            return strExtension.Contains("GDB") || strExtension.Contains("MDB");
        }

        /// <summary>
        /// 判断【字符串】是否是【地理数据文件】的路径
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsShapeFile(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            return Path.GetExtension(value).ToUpper().Contains("SHP");
        }

        /// <summary>
        /// 判断【字符串目录】是否存在
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsExistsGeoData(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            if (!value.IsGeoDatabase() && !value.IsShapeFile())
            {
                return false;
            }
            // Both checks are needed because a .gdb is a folder, while .mdb and .shp are files.
            return File.Exists(value) || Directory.Exists(value);
        }
    }
}
