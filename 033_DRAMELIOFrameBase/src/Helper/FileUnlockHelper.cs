using System;
using System.IO;

namespace DRAMELIO.Frame.Base.Helper
{
    /// <summary>
    /// 文件占用检测与解除
    /// </summary>
    public static class FileUnlockHelper
    {
        /// <summary>
        /// 判断文件是否被占用（无法以独占方式打开）
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public static bool IsFileLock(string filePath)
        {
            if (!File.Exists(filePath)) return false;
            try
            {
                using (new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// 解除本进程对文件的占用：回收已不再引用、但尚未释放文件句柄的对象，
        /// 返回解除后文件是否可用
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public static bool Unlock(string filePath)
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            return !IsFileLock(filePath);
        }
    }
}
