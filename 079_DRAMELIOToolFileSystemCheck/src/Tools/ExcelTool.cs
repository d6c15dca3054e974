/*
 * Reads and writes config sheets through NPOI, for both .xls and .xlsx files. ReadExcelByRowIndex
 * treats the first row as headers and reports every cell of each non-blank data row through a
 * callback, which the entity readers use to rebuild rows. SaveDataToTable writes a DataTable into
 * one sheet, either replacing or appending, and saves the whole workbook over the file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace DRAMELIO.Tool.FileSystemCheck.Tools
{
    /// <summary>
    /// 配置文件（Excel）读写工具
    /// </summary>
    public static class ExcelTool
    {
        /// <summary>
        /// 按行读取Excel表：第一行为列名，其后每行的每个单元格回调一次（行号从1开始、列名、值）；
        /// 合并单元格取合并区域左上角的值，全空的行跳过
        /// </summary>
        /// <param name="filePath">Excel文件</param>
        /// <param name="tableName">表名，为空时读取第一个表，表不存在时不读取</param>
        /// <param name="readAction">单元格回调（行号、列名、值）</param>
        /// <param name="trim">是否去掉值首尾的空白</param>
        public static void ReadExcelByRowIndex(string filePath, string tableName, Action<int, string, string> readAction, bool trim = true)
        {
            // A missing file returns without any callback, so callers see an empty result rather
            // than an exception.
            if (!File.Exists(filePath)) return;
            IWorkbook workbook;
            // ReadWrite sharing lets the file be opened while another process holds it open for
            // writing; the stream is closed as soon as the workbook is loaded.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                workbook = WorkbookFactory.Create(stream);
            }
            // A blank name picks the first sheet, or none in an empty workbook; a named sheet that
            // does not exist gives null, and the method returns.
            var sheet = string.IsNullOrWhiteSpace(tableName) ? (workbook.NumberOfSheets > 0 ? workbook.GetSheetAt(0) : null) : workbook.GetSheet(tableName);
            var header = sheet?.GetRow(sheet.FirstRowNum);
            if (header == null) return;

            var formatter = new DataFormatter();
            var columns = new Dictionary<int, string>();
            for (var c = 0; c < header.LastCellNum; c++)
            {
                var columnName = formatter.FormatCellValue(header.GetCell(c)).Trim();
                // Columns with blank header text are left out; if two headers share a name, the
                // later column's value overwrites the earlier one in values.
                if (!string.IsNullOrEmpty(columnName)) columns.Add(c, columnName);
            }

            for (var r = header.RowNum + 1; r <= sheet.LastRowNum; r++)
            {
                var values = new Dictionary<string, string>();
                foreach (var column in columns)
                {
                    var cell = sheet.GetRow(r)?.GetCell(column.Key);
                    foreach (var region in sheet.MergedRegions)
                    {
                        if (!region.IsInRange(r, column.Key)) continue;
                        // A cell inside a merged region reads the region's top-left cell, so a
                        // value merged over rows 2 to 4 is reported for each of those rows.
                        cell = sheet.GetRow(region.FirstRow)?.GetCell(region.FirstColumn);
                        break;
                    }
                    var value = formatter.FormatCellValue(cell);
                    values[column.Value] = trim ? value.Trim() : value;
                }
                // Skipped blank rows still use up their row number, so the indexes passed on may
                // have gaps.
                if (values.Values.All(string.IsNullOrWhiteSpace)) continue;
                // The row number is counted from the header, e.g. a header on sheet row 0 makes
                // sheet row 1 report 1; every column of the row is reported, blank ones included.
                foreach (var value in values) readAction(r - header.RowNum, value.Key, value.Value);
            }
        }

        /// <summary>
        /// 将DataTable写入Excel的指定表（第一行为列名），文件不存在时新建（.xls或.xlsx），其它表保持不变
        /// </summary>
        /// <param name="filePath">Excel文件</param>
        /// <param name="tableName">表名</param>
        /// <param name="dataTable">写入的数据</param>
        /// <param name="append">true：追加到表中已有行之后；false：替换表中原有内容</param>
        public static void SaveDataToTable(string filePath, string tableName, DataTable dataTable, bool append)
        {
            IWorkbook workbook;
            if (File.Exists(filePath))
            {
                using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    workbook = WorkbookFactory.Create(stream);
                }
            }
            else
            {
                // A new file's format follows the extension: .xls creates the older binary
                // workbook, and anything else creates an .xlsx one.
                workbook = ".xls".Equals(Path.GetExtension(filePath), StringComparison.OrdinalIgnoreCase) ? new HSSFWorkbook() : new XSSFWorkbook();
            }

            var sheet = workbook.GetSheet(tableName) ?? workbook.CreateSheet(tableName);
            if (!append)
            {
                while (sheet.NumMergedRegions > 0) sheet.RemoveMergedRegion(0);
                for (var r = sheet.LastRowNum; r >= 0; r--)
                {
                    var row = sheet.GetRow(r);
                    if (row != null) sheet.RemoveRow(row);
                }
            }

            // The header row is written only when the sheet has no rows. When appending to a sheet
            // that has rows, data goes after the last row, and the existing header is not compared
            // with the table's columns.
            var rowIndex = sheet.PhysicalNumberOfRows > 0 ? sheet.LastRowNum + 1 : 0;
            if (rowIndex == 0)
            {
                var header = sheet.CreateRow(rowIndex++);
                for (var c = 0; c < dataTable.Columns.Count; c++) header.CreateCell(c).SetCellValue(dataTable.Columns[c].ColumnName);
            }
            foreach (DataRow dataRow in dataTable.Rows)
            {
                var row = sheet.CreateRow(rowIndex++);
                // Every value is stored as text through string formatting, so numbers become
                // strings and DBNull becomes an empty string.
                for (var c = 0; c < dataTable.Columns.Count; c++) row.CreateCell(c).SetCellValue($"{dataRow[c]}");
            }

            // Create truncates the file and the whole loaded workbook is written back, which is
            // how the other sheets stay unchanged.
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
        }
    }
}
