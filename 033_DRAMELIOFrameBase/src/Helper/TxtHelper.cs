/*
 * Saves text to a new UTF-8 .txt file named by the current time, then opens it with the system's
 * default program.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace DRAMELIO.Frame.Base.Helper
{
    /// <summary>
    /// 文本查看：将文本写入txt文件并用系统默认程序打开
    /// </summary>
    public static class TxtHelper
    {
        /// <summary>
        /// 将文本写入目录下以当前时间命名的txt文件（UTF-8）并打开
        /// </summary>
        /// <param name="content">文本内容</param>
        /// <param name="dir">文件所在目录，不存在时创建</param>
        public static void ShowTxT(string content, string dir)
        {
            Directory.CreateDirectory(dir);
            // Two calls within the same millisecond into the same folder get the same name, and
            // the later write replaces the earlier file.
            var path = Path.Combine(dir, DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".txt");
            File.WriteAllText(path, content, Encoding.UTF8);
            Process.Start(path);
        }
    }
}
