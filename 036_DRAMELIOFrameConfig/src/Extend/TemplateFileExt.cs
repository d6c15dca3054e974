/*
 * Extension that deletes whatever a path names: a file directly, a folder recursively with all its
 * contents, and nothing if neither exists.
 */
using System.IO;

namespace DRAMELIO.Frame.Config
{
    /// <summary>
    /// 模板文件路径扩展
    /// </summary>
    public static class TemplateFileExt
    {
        /// <summary>
        /// 删除路径所指的文件或文件夹（含地理数据库文件夹），不存在时不做处理
        /// </summary>
        /// <param name="path">文件或文件夹路径</param>
        public static void Delete(this string path)
        {
            if (File.Exists(path)) File.Delete(path);
            else if (Directory.Exists(path)) Directory.Delete(path, true);
        }
    }
}
