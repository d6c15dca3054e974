/*
 * Reads a sheet of enumeration values from an Excel config file, groups its rows by the value in
 * the 枚举值名称 column, and keeps each group as a DataTable whose columns are only those the group
 * actually fills. ReadEnumValue builds the dictionary that GetEnumName and GetKeyValueName turn
 * into option strings of the form name:column or name:column;column. GetValues reads one group's
 * column values back. The name column itself is never stored in a group's table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DRAMELIO.Tool.FileSystemCheck.Tools;

namespace DRAMELIO.Tool.FileSystemCheck.Entity
{
    /// <summary>
    /// 枚举值：表“枚举值”中同一枚举值名称的所有行（列为代码、名称等）
    /// </summary>
    public class EnumValue
    {
        /// <summary>
        /// “枚举值”表中枚举值名称的列名
        /// </summary>
        public const string NameColumnName = "枚举值名称";

        /// <summary>
        /// 枚举值的内容（不含枚举值名称列，只含有值的列）
        /// </summary>
        public DataTable Content { get; } = new DataTable();

        /// <summary>
        /// 获取列的值（去重，按表中顺序）；多个列用分号分隔时（键值对）按行将各列的值依次连接，如“代码;名称”得到“110000北京市”
        /// </summary>
        /// <param name="columnNames">列名，键值对为“列名;列名”</param>
        /// <returns>列不存在时为空列表</returns>
        public List<string> GetValues(string columnNames)
        {
            var values = new List<string>();
            // Both the ASCII and the full-width semicolon separate column names, and empty pieces
            // are dropped, so a null or blank argument yields no columns and an empty result.
            var columns = (columnNames ?? "").Split(new[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries);
            // If any requested column is missing from this group, the whole request returns empty
            // rather than a partial concatenation.
            if (columns.Length < 1 || columns.Any(c => !Content.Columns.Contains(c))) return values;
            foreach (DataRow row in Content.Rows)
            {
                var value = string.Concat(columns.Select(c => $"{row[c]}"));
                // Rows whose joined value is blank are skipped, and a repeated value keeps only
                // its first position, e.g. rows A, B, A give [A, B].
                if (!string.IsNullOrWhiteSpace(value) && !values.Contains(value)) values.Add(value);
            }
            return values;
        }

        /// <summary>
        /// 读取配置文件中的枚举值表，按枚举值名称分组
        /// </summary>
        /// <param name="configFile">配置文件</param>
        /// <param name="tableName">表名</param>
        /// <param name="outLogAction">输出日志的方法</param>
        public static Dictionary<string, EnumValue> ReadEnumValue(string configFile, string tableName, Action<string> outLogAction = null)
        {
            var enumValues = new Dictionary<string, EnumValue>();
            // Cells are collected per sheet row first, and the sorted key keeps each group's rows
            // in the order they had in the sheet.
            var rows = new SortedDictionary<int, Dictionary<string, string>>();
            try
            {
                ExcelTool.ReadExcelByRowIndex(configFile, tableName, (rowIndex, columnName, value) =>
                {
                    if (!rows.ContainsKey(rowIndex)) rows.Add(rowIndex, new Dictionary<string, string>());
                    rows[rowIndex][columnName] = value;
                }, true);
            }
            catch (Exception e)
            {
                // A read failure is logged and yields an empty dictionary; a missing file throws
                // nothing because the Excel reader just returns, so it gives an empty result with
                // no log line.
                outLogAction?.Invoke($"【警告】：配置文件[{configFile}]，表“{tableName}”读取异常，原因：{e.Message}");
                return enumValues;
            }

            // 先按有值的单元格确定各枚举值的列，再逐行写入
            foreach (var writeRows in new[] { false, true })
            {
                foreach (var row in rows.Values)
                {
                    if (!row.TryGetValue(NameColumnName, out var name) || string.IsNullOrWhiteSpace(name)) continue;
                    if (!enumValues.ContainsKey(name)) enumValues.Add(name, new EnumValue());
                    var content = enumValues[name].Content;
                    var dataRow = content.NewRow();
                    foreach (var cell in row)
                    {
                        if (cell.Key == NameColumnName || string.IsNullOrWhiteSpace(cell.Value)) continue;
                        // In the first pass a column is added when any row of the group has a
                        // non-blank cell under it, so a column that is blank in every row of that
                        // name never appears; the DataRow built in this pass is discarded.
                        if (!writeRows && !content.Columns.Contains(cell.Key)) content.Columns.Add(cell.Key);
                        // By the second pass every non-blank key of these rows already exists as a
                        // column, so this indexer never meets an unknown column; blank cells stay
                        // DBNull.
                        if (writeRows) dataRow[cell.Key] = cell.Value;
                    }
                    if (writeRows) content.Rows.Add(dataRow);
                }
            }
            return enumValues;
        }

        /// <summary>
        /// 枚举值参数的可选项：枚举值名称:列名
        /// </summary>
        public static string[] GetEnumName(Dictionary<string, EnumValue> enumValues)
        {
            var names = new List<string>();
            foreach (var enumValue in enumValues)
            {
                // One option per column, e.g. a group 行政区 with columns 代码 and 名称 gives 行政区:代码 and
                // 行政区:名称.
                foreach (DataColumn column in enumValue.Value.Content.Columns) names.Add($"{enumValue.Key}:{column.ColumnName}");
            }
            return names.ToArray();
        }

        /// <summary>
        /// 键值对参数的可选项：枚举值名称:列名;列名（按列的先后两两组合）
        /// </summary>
        public static string[] GetKeyValueName(Dictionary<string, EnumValue> enumValues)
        {
            var names = new List<string>();
            foreach (var enumValue in enumValues)
            {
                var columns = enumValue.Value.Content.Columns;
                for (var i = 0; i < columns.Count; i++)
                {
                    // Only pairs with i before j are produced, so columns A, B, C give A;B, A;C
                    // and B;C but never B;A, and a group with a single column contributes nothing.
                    for (var j = i + 1; j < columns.Count; j++) names.Add($"{enumValue.Key}:{columns[i].ColumnName};{columns[j].ColumnName}");
                }
            }
            return names.ToArray();
        }
    }
}
