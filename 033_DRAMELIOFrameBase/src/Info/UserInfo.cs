/*
 * Exposes the user settings as static properties backed by key/value pairs in one section of an
 * INI file in the workspace. Nothing is cached: every getter reads the file through IniHelper and
 * every setter writes it at once, so a change written by another program sharing the file shows on
 * the next read. A missing or unparsable value yields the property's default, so Restore only has
 * to delete the file. BaseVersionRuleIds splits its ';'-separated value and trims each id, so "a;
 * b;;c" gives a, b and c.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Helper;

namespace DRAMELIO.Frame.Base.Info
{
    /// <summary>
    /// 用户设置（系统设置界面的各项参数）
    /// 保存在工作空间的用户设置文件（INI）[保存]节中，桌面程序与检查器共用；
    /// 每次读取都从文件取值，未设置的项取默认值。
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// 设置所在的节
        /// </summary>
        private const string Section = "保存";

        #region 设置文件

        /// <summary>
        /// 用户设置文件路径（工作空间\用户设置.ini）
        /// </summary>
        public static string AppSettingFilePath => AppInfo.WorkspaceDir + "用户设置.ini";

        /// <summary>
        /// 恢复默认设置（删除用户设置文件）
        /// </summary>
        public static void Restore()
        {
            // After deletion every getter returns its default until a setter writes the file
            // again.
            if (File.Exists(AppSettingFilePath)) File.Delete(AppSettingFilePath);
        }

        #endregion

        #region 设置项

        /// <summary>
        /// 忽略授权到期提醒（默认否）
        /// </summary>
        public static bool IgnoreLicenseExpire
        {
            get => GetBool("忽略授权到期提醒", false);
            // Booleans are stored as bool.ToString() text, "True" or "False", which GetBool reads
            // back.
            set => SetValue("忽略授权到期提醒", value.ToString());
        }

        /// <summary>
        /// 单线程检查：在桌面程序进程内执行检查（调试用，默认否）
        /// </summary>
        public static bool IsSingleThread
        {
            get => GetBool("单线程检查", false);
            set => SetValue("单线程检查", value.ToString());
        }

        /// <summary>
        /// 输出调试日志（默认否）
        /// </summary>
        public static bool IsOutputDebugLog
        {
            get => GetBool("输出调试日志", false);
            set => SetValue("输出调试日志", value.ToString());
        }

        /// <summary>
        /// 重新检查时清空任务的历史检查日志（默认是）
        /// </summary>
        public static bool IsCoverLog
        {
            get => GetBool("覆盖检查日志", true);
            set => SetValue("覆盖检查日志", value.ToString());
        }

        /// <summary>
        /// 重新检查时清空规则未确认的历史检查结果（默认是）
        /// </summary>
        public static bool IsCoverResult
        {
            get => GetBool("覆盖检查结果", true);
            set => SetValue("覆盖检查结果", value.ToString());
        }

        /// <summary>
        /// 仅导出基础版规则的检查结果（默认否）
        /// </summary>
        public static bool IsOnlyExportPartResult
        {
            get => GetBool("仅导出部分结果", false);
            set => SetValue("仅导出部分结果", value.ToString());
        }

        /// <summary>
        /// 校验全局参数文件夹是否存在（默认是）
        /// </summary>
        public static bool IsVerifyGlobalParameterFolder
        {
            get => GetBool("校验全局参数文件夹", true);
            set => SetValue("校验全局参数文件夹", value.ToString());
        }

        /// <summary>
        /// 检查意见导出几何类型（默认为Default）
        /// </summary>
        public static EnumExportGeometryType ExportGeometryType
        {
            // Enum.TryParse is case-sensitive here and also accepts a numeric string; any other
            // text, or no value, gives Default.
            get => System.Enum.TryParse(GetValue("导出几何类型"), out EnumExportGeometryType type) ? type : EnumExportGeometryType.Default;
            set => SetValue("导出几何类型", value.ToString());
        }

        /// <summary>
        /// 自定义临时文件目录（重启后生效，见AppInfo.TempDataDir）
        /// </summary>
        public static string CustomTempDataDir
        {
            get => GetValue("临时文件文件目录");
            set => SetValue("临时文件文件目录", value);
        }

        /// <summary>
        /// 检查结果每页条数（默认1000）
        /// </summary>
        public static int ResultPageSize
        {
            // Text that is not a positive integer falls back to 1000: "250" gives 250, while "0",
            // "-5" or "abc" give 1000.
            get => int.TryParse(GetValue("结果分页条数"), out var size) && size > 0 ? size : 1000;
            set => SetValue("结果分页条数", value.ToString());
        }

        /// <summary>
        /// 基础版规则Id（以;分隔保存）
        /// </summary>
        public static List<string> BaseVersionRuleIds =>
            GetValue("基础版规则").Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();

        #endregion

        #region 读写

        private static string GetValue(string key)
        {
            return IniHelper.GetValue(AppSettingFilePath, Section, key);
        }

        private static bool GetBool(string key, bool defaultValue)
        {
            var value = GetValue(key);
            // "1" and "0" are accepted alongside the text bool.TryParse reads, which ignores case;
            // anything else, such as "yes", returns the caller's default.
            if (value == "1") return true;
            if (value == "0") return false;
            return bool.TryParse(value, out var result) ? result : defaultValue;
        }

        private static void SetValue(string key, string value)
        {
            IniHelper.WriteString(AppSettingFilePath, Section, key, value);
        }

        #endregion
    }
}
