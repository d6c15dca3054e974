// Stand-in for Aspose.Cells (paid, not served): fills "&=" markers of a template workbook, written through NPOI.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace Aspose.Cells
{
    /// <summary>
    /// 模板设计器：Process 时将单元格中的 "&amp;=$名称" 换为变量值，
    /// 将 "&amp;=表名.列名" 所在行按数据表逐行填写（第二行起在其下插入行并复制该行样式）
    /// </summary>
    public class WorkbookDesigner
    {
        private static readonly Regex Marker = new Regex(@"&=(\$?)([^.\s(]+)(?:\.([^\s(]+))?(?:\([^)]*\))?");
        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, DataTable> _tables = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);

        public WorkbookDesigner(Workbook workbook)
        {
            Workbook = workbook;
        }

        public Workbook Workbook { get; }

        /// <summary>以表名为数据源名</summary>
        public void SetDataSource(DataTable dataTable)
        {
            _tables[dataTable.TableName] = dataTable;
        }

        public void SetDataSource(string dataSourceName, object value)
        {
            if (value is DataTable table) _tables[dataSourceName] = table;
            else _variables[dataSourceName] = value;
        }

        public void Process()
        {
            foreach (Worksheet sheet in Workbook.Worksheets)
            {
                Cells cells = sheet.Cells;
                for (int row = 0; row <= sheet.Sheet.LastRowNum; row++)
                {
                    int lastColumn = sheet.Sheet.GetRow(row)?.LastCellNum ?? -1;
                    DataTable table = null;
                    for (int column = 0; column < lastColumn; column++)
                    {
                        string text = cells[row, column].Value as string;
                        if (text == null || !text.Contains("&=")) continue;
                        Match match = Marker.Match(text);
                        if (match.Groups[1].Value == "$" || !match.Groups[3].Success)
                        {
                            _variables.TryGetValue(match.Groups[2].Value, out object value);
                            if (match.Value == text) Put(cells[row, column], value);
                            else cells[row, column].PutValue(Marker.Replace(text, m => _variables.TryGetValue(m.Groups[2].Value, out object v) ? $"{v}" : ""));
                        }
                        else if (table == null && _tables.ContainsKey(match.Groups[2].Value))
                            table = _tables[match.Groups[2].Value];
                        else if (!_tables.ContainsKey(match.Groups[2].Value))
                            cells[row, column].PutValue((string)null);
                    }
                    if (table != null)
                        row += FillTable(cells, row, lastColumn, table) - 1;
                }
            }
        }

        /// <summary>从 row 行起填写数据表，返回占用的行数</summary>
        private static int FillTable(Cells cells, int row, int lastColumn, DataTable table)
        {
            var columns = new Dictionary<int, string>();
            for (int column = 0; column < lastColumn; column++)
            {
                Match match = Marker.Match(cells[row, column].Value as string ?? "");
                if (match.Success && match.Groups[3].Success && string.Equals(match.Groups[2].Value, table.TableName, StringComparison.OrdinalIgnoreCase))
                    columns[column] = match.Groups[3].Value;
            }
            for (int i = 1; i < table.Rows.Count; i++)
            {
                cells.InsertRow(row + i);
                cells.CopyRow(cells, row, row + i);
            }
            for (int i = 0; i < Math.Max(1, table.Rows.Count); i++)
            {
                foreach (var kv in columns)
                {
                    object value = i < table.Rows.Count && table.Columns.Contains(kv.Value) ? table.Rows[i][kv.Value] : null;
                    Put(cells[row + i, kv.Key], value);
                }
            }
            return Math.Max(1, table.Rows.Count);
        }

        private static void Put(Cell cell, object value)
        {
            switch (value)
            {
                case null:
                case DBNull _:
                    cell.PutValue((string)null);
                    break;
                case string s:
                    cell.PutValue(s);
                    break;
                case DateTime t:
                    cell.PutValue(t.ToString(), true, true);
                    break;
                case bool b:
                    cell.PutValue(b.ToString(), true, false);
                    break;
                case IConvertible c when !(value is char):
                    cell.PutValue(c.ToDouble(null));
                    break;
                default:
                    cell.PutValue($"{value}");
                    break;
            }
        }
    }
}
