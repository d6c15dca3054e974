using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DRAMELIO.Frame.Base.Extend;

namespace DRAMELIO.Frame.Base.Helper
{
    /// <summary>
    /// INI配置文件读写帮助类
    /// 格式：[节] 下为 键=值，以 ; 或 # 开头的行为注释；节名和键名不区分大小写
    /// </summary>
    public static class IniHelper
    {
        /// <summary>
        /// 读取指定节、键的值，文件、节或键不存在时返回空字符串
        /// </summary>
        /// <param name="filePath">INI文件路径</param>
        /// <param name="section">节名</param>
        /// <param name="key">键名</param>
        public static string GetValue(string filePath, string section, string key)
        {
            var values = GetValues(filePath, section);
            return values.TryGetValue(key, out var value) ? value : string.Empty;
        }

        /// <summary>
        /// 读取指定节下的全部键值，文件或节不存在时返回空字典
        /// </summary>
        /// <param name="filePath">INI文件路径</param>
        /// <param name="section">节名</param>
        public static Dictionary<string, string> GetValues(string filePath, string section)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath)) return result;

            var inSection = false;
            foreach (var rawLine in File.ReadAllLines(filePath, filePath.GetFileEncoding()))
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#")) continue;
                if (IsSection(line, out var name))
                {
                    inSection = name.Equals(section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                if (!inSection) continue;
                var index = line.IndexOf('=');
                if (index < 1) continue;
                var key = line.Substring(0, index).Trim();
                // 同一键重复出现时以第一次为准
                if (!result.ContainsKey(key)) result.Add(key, line.Substring(index + 1).Trim());
            }
            return result;
        }

        /// <summary>
        /// 写入指定节、键的值；键存在则替换，不存在则追加到节末尾，节不存在则在文件末尾新建
        /// </summary>
        /// <param name="filePath">INI文件路径</param>
        /// <param name="section">节名</param>
        /// <param name="key">键名</param>
        /// <param name="value">值</param>
        public static void WriteString(string filePath, string section, string key, string value)
        {
            var encoding = File.Exists(filePath) ? filePath.GetFileEncoding() : new UTF8Encoding(true);
            var lines = File.Exists(filePath) ? File.ReadAllLines(filePath, encoding).ToList() : new List<string>();
            var newLine = key + "=" + (value ?? "");

            var sectionIndex = -1;
            var insertIndex = -1;
            for (var i = 0; i < lines.Count; i++)
            {
                var line = lines[i].Trim();
                if (IsSection(line, out var name))
                {
                    if (sectionIndex > -1) break;
                    if (name.Equals(section, StringComparison.OrdinalIgnoreCase))
                    {
                        sectionIndex = i;
                        insertIndex = i + 1;
                    }
                    continue;
                }
                if (sectionIndex < 0) continue;
                if (line.Length > 0) insertIndex = i + 1;
                var index = line.IndexOf('=');
                if (index > 0 && !line.StartsWith(";") && !line.StartsWith("#") &&
                    line.Substring(0, index).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    lines[i] = newLine;
                    File.WriteAllLines(filePath, lines, encoding);
                    return;
                }
            }

            if (sectionIndex < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(newLine);
            }
            else
            {
                lines.Insert(insertIndex, newLine);
            }

            var dir = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
            File.WriteAllLines(filePath, lines, encoding);
        }

        /// <summary>
        /// 判断是否为节标题行 [name]
        /// </summary>
        private static bool IsSection(string line, out string name)
        {
            name = null;
            if (line.Length < 2 || line[0] != '[' || line[line.Length - 1] != ']') return false;
            name = line.Substring(1, line.Length - 2).Trim();
            return true;
        }
    }
}
