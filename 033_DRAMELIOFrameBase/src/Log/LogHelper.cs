/*
 * Appends timestamped log lines to one file per day. Every public overload ends in Write: the
 * DebugCategory overloads pass the member name as the category text, and only Debug first checks
 * the user setting, which is read from the INI file on each call, so switching it takes effect
 * without a restart. Write builds the whole entry before taking a process-wide lock, then creates
 * the folder if needed and appends the entry with shared access. IO and access errors are
 * swallowed, so a failed write loses the entry without reaching the caller.
 */
using System;
using System.IO;
using System.Text;
using DRAMELIO.Frame.Base.Info;

namespace DRAMELIO.Frame.Base.Log
{
    /// <summary>
    /// 系统日志帮助类
    /// 日志按天写入程序目录下的日志文件夹（AppInfo.LogDir\yyyy-MM-dd.log），
    /// 每行为：时间 [级别] 类别 - 信息；调试日志仅在用户设置“输出调试日志”时写入。
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// 同一进程内的写入锁
        /// </summary>
        private static readonly object LockObj = new object();

        #region 调试

        /// <summary>
        /// 写入调试日志
        /// </summary>
        /// <param name="message">日志信息</param>
        /// <param name="category">日志类别</param>
        public static void Debug(string message, string category = "Debug")
        {
            // The setting is checked before any text is built, so a disabled debug call costs one
            // settings read and nothing more.
            if (!UserInfo.IsOutputDebugLog) return;
            Write("DEBUG", category, message, null);
        }

        /// <summary>
        /// 写入调试日志
        /// </summary>
        public static void Debug(string message, DebugCategory category)
        {
            // category.ToString() gives the member name, so DebugCategory.Warn is logged as Warn.
            Debug(message, category.ToString());
        }

        #endregion

        #region 消息

        /// <summary>
        /// 写入消息日志
        /// </summary>
        /// <param name="message">日志信息</param>
        /// <param name="category">日志类别</param>
        public static void Info(string message, string category = "Info")
        {
            Write("INFO", category, message, null);
        }

        /// <summary>
        /// 写入消息日志
        /// </summary>
        public static void Info(string message, DebugCategory category)
        {
            Info(message, category.ToString());
        }

        #endregion

        #region 警告

        /// <summary>
        /// 写入警告日志
        /// </summary>
        /// <param name="message">日志信息</param>
        /// <param name="category">日志类别</param>
        public static void Warn(string message, string category = "Warn")
        {
            Write("WARN", category, message, null);
        }

        /// <summary>
        /// 写入警告日志
        /// </summary>
        public static void Warn(string message, DebugCategory category)
        {
            Warn(message, category.ToString());
        }

        #endregion

        #region 错误

        /// <summary>
        /// 写入错误日志
        /// </summary>
        /// <param name="message">日志信息</param>
        /// <param name="category">日志类别</param>
        public static void Error(string message, string category = "Error")
        {
            Write("ERROR", category, message, null);
        }

        /// <summary>
        /// 写入错误日志
        /// </summary>
        public static void Error(string message, DebugCategory category)
        {
            Error(message, category.ToString());
        }

        /// <summary>
        /// 写入错误日志（含异常信息及堆栈）
        /// </summary>
        /// <param name="message">日志信息</param>
        /// <param name="exception">异常</param>
        /// <param name="category">日志类别</param>
        public static void Error(string message, System.Exception exception, string category = "Error")
        {
            Write("ERROR", category, message, exception);
        }

        /// <summary>
        /// 写入错误日志（含异常信息及堆栈）
        /// </summary>
        public static void Error(string message, System.Exception exception, DebugCategory category)
        {
            Error(message, exception, category.ToString());
        }

        #endregion

        #region 异常

        /// <summary>
        /// 写入严重异常日志
        /// </summary>
        /// <param name="message">日志信息</param>
        /// <param name="category">日志类别</param>
        public static void Fatal(string message, string category = "Fatal")
        {
            Write("FATAL", category, message, null);
        }

        /// <summary>
        /// 写入严重异常日志
        /// </summary>
        public static void Fatal(string message, DebugCategory category)
        {
            Fatal(message, category.ToString());
        }

        #endregion

        /// <summary>
        /// 追加一条日志到当天的日志文件；日志写入失败不影响调用方
        /// </summary>
        private static void Write(string level, string category, string message, System.Exception exception)
        {
            var text = new StringBuilder();
            // Each entry starts with the date and the time, with milliseconds after a comma, then
            // the level in brackets and "category - message"; for example, a WARN entry from
            // category Import ends "[WARN] Import - file skipped".
            text.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss,fff"))
                .Append(" [").Append(level).Append("] ")
                .Append(category).Append(" - ")
                .Append(message);
            if (exception != null)
            {
                // Exception.ToString() adds the type, message and stack trace on the lines after
                // the message, all inside the same entry.
                text.Append(Environment.NewLine).Append(exception);
            }
            text.Append(Environment.NewLine);

            // Only IOException and UnauthorizedAccessException are caught; any other exception
            // raised here reaches the caller.
            try
            {
                // The lock orders writers within this process only; writers in other processes
                // rely on the shared file access below.
                lock (LockObj)
                {
                    if (!Directory.Exists(AppInfo.LogDir)) Directory.CreateDirectory(AppInfo.LogDir);
                    // The date is read again at write time, so an entry built just before midnight
                    // can land in the next day's file.
                    var logFile = AppInfo.LogDir + "\\" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                    // 检查器与桌面程序可能同时写同一文件，故以共享方式追加
                    using (var stream = new FileStream(logFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    {
                        // Encoding.UTF8.GetBytes emits no byte-order mark, so appended entries
                        // carry none.
                        var bytes = Encoding.UTF8.GetBytes(text.ToString());
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
