/*
 * Reads Excel worksheets as text through NPOI. ImportExcel loads a whole sheet into a DataTable,
 * converting each cell with GetCellValue and dropping rows whose cells are all empty.
 * ContainColumns and ReadExcelByRowIndex both go through OpenSheet, which uses the first sheet
 * when the name is blank and writes the chosen sheet's name back through the ref argument.
 * ReadExcelByRowIndex passes each value to a callback instead of building a table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace DRAMELIO.Data.Office
{
    public static class ExcelHelper
    {

        /// <summary>
        /// 导入Excel
        /// </summary>
        public static DataTable ImportExcel(string filePath, string sheetName, bool firstRowIsHeader = true)
        {
            DataTable _DT = new DataTable();
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("文件" + filePath + "不存在", filePath);
            }
            // WorkbookFactory chooses the .xls or .xlsx reader from the file contents, and the
            // extension is checked only after that.
            IWorkbook _WK = WorkbookFactory.Create(filePath);
            // Takes the text from the last dot and lowercases it, so "Data.XLSX" gives ".xlsx".
            string _Extention = filePath.Substring(filePath.LastIndexOf(".")).ToString().ToLower();
            if (_Extention != ".xlsx" && _Extention != ".xls")
            {
                throw new FileNotFoundException("文件" + filePath + "不是Excel数据", filePath);
            }
            if (_WK == null)
            {
                throw new Exception("wk is NULL");
            }
            try
            {
                ISheet _ws = null;
                try
                {
                    // When the name is given, it must match a sheet exactly. A name that doesn't
                    // match gives null, which the check below turns into an exception.
                    _ws = string.IsNullOrWhiteSpace(sheetName) ? _WK.GetSheetAt(0) : _WK.GetSheet(sheetName);
                    if (_ws == null)
                    {
                        throw new Exception("无法打开文件" + filePath + "中的数据表" + sheetName);
                    }
                }
                catch (Exception ex)
                {
                    // This also catches the not-found exception thrown just above and wraps it, so
                    // the file and sheet name appear twice in the message.
                    throw new Exception("无法打开文件" + filePath + "中的数据表" + sheetName + ",异常信息:" + ex.Message);
                }

                // Row 0 fixes the range of columns in both modes, and data rows are read only
                // across that range.
                IRow _headerRow = _ws.GetRow(0);
                if (firstRowIsHeader)
                {
                    // The loop runs from FirstCellNum up to LastCellNum (one past the last cell),
                    // so a header row with gaps or a nonzero first cell covers every column it
                    // spans.
                    for (int j = _headerRow.FirstCellNum; j < _headerRow.LastCellNum; ++j)
                    {
                        // A missing header cell gives an empty name, and DataTable fills in a
                        // default ColumnN name. Two header cells with the same text make
                        // Columns.Add throw.
                        DataColumn column = new DataColumn(_headerRow.GetCell(j) == null ? string.Empty : _headerRow.GetCell(j).StringCellValue);
                        _DT.Columns.Add(column);
                    }
                }
                else
                {
                    for (int j = _headerRow.FirstCellNum; j < _headerRow.LastCellNum; ++j)
                    {
                        // The names use sheet column indexes. If the first cell is at index 2, the
                        // columns are Column2, Column3 and so on.
                        DataColumn column = new DataColumn(string.Format("Column{0}", j));
                        _DT.Columns.Add(column);
                    }
                }

                // Without a header, row 0 sets the column range and is also read as the first data
                // row.
                int startRow = firstRowIsHeader ? 1 : 0;

                // LastRowNum is a zero-based index that includes the last row, which is why the
                // loop uses <=.
                for (int i = startRow; i <= _ws.LastRowNum; ++i)
                {
                    bool _isNotEmpty = false;
                    DataRow dataRow = _DT.NewRow();
                    IRow row = _ws.GetRow(i);
                    if (row == null) continue;

                    for (int j = _headerRow.FirstCellNum; j < _headerRow.LastCellNum; ++j)
                    {
                        ICell cell = row.GetCell(j);
                        // Maps sheet columns to table columns. With FirstCellNum 2, sheet column 2
                        // fills table column 0, and cells outside the header's range are ignored.
                        dataRow[j - _headerRow.FirstCellNum] = GetCellValue(cell);
                        if (dataRow[j - _headerRow.FirstCellNum].ToString() != "")
                        {
                            _isNotEmpty = true;
                        }
                    }

                    // A row is added only if at least one of its values is not empty.
                    if (_isNotEmpty == true)
                    {
                        _DT.Rows.Add(dataRow);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure while reading comes out as a plain Exception whose message holds the
                // original message and stack trace.
                throw new Exception(ex.Message + "," + ex.StackTrace);
            }

            return _DT;
        }


        private static string GetCellValue(ICell cell)
        {
            if (cell == null)
                return string.Empty;

            switch (cell.CellType)
            {
                case CellType.Blank:
                    return String.Empty;
                case CellType.Numeric:
                    if (DateUtil.IsCellDateFormatted(cell))
                    {
                        // Numbers formatted as dates come back as DateTime text in the current
                        // culture.
                        return cell.DateCellValue.ToString();
                    }
                    else
                    {
                        return cell.NumericCellValue.ToString();
                    }
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Formula:
                    try
                    {
                        IFormulaEvaluator e = cell.Sheet.Workbook.GetCreationHelper().CreateFormulaEvaluator();
                        // EvaluateInCell replaces the formula in the in-memory cell with its
                        // result. If evaluation throws, the cell's own text is returned instead.
                        e.EvaluateInCell(cell);
                        return cell.ToString();
                    }
                    catch
                    {
                        return cell.ToString();
                    }
                case CellType.Boolean:
                    return cell.BooleanCellValue.ToString();
                case CellType.Error:
                    return cell.ErrorCellValue.ToString();
                default:
                    return cell.ToString();

            }
        }

        /// <summary>
        /// 判断工作表是否包含指定列(列名不区分大小写)；表名为空时取第一个工作表，并通过tableName返回实际表名
        /// </summary>
        public static bool ContainColumns(string filePath, ref string tableName, List<string> columns, out List<string> missColumns)
        {
            // Starts from every requested name and removes each one the header contains, so what
            // is left is the missing list. If there is no sheet or header row, every requested
            // name is reported missing.
            missColumns = new List<string>(columns);
            IRow header = OpenSheet(filePath, ref tableName)?.GetRow(0);
            if (header == null) return false;
            foreach (var cell in header.Cells)
            {
                var name = cell.ToString().Trim();
                // Header text is trimmed and compared without case. RemoveAll also drops any
                // duplicate requests for the same name.
                missColumns.RemoveAll(c => c.Equals(name, StringComparison.OrdinalIgnoreCase));
            }
            return missColumns.Count < 1;
        }

        /// <summary>
        /// 按行读取工作表(首行为列名)，逐个单元格回调(行号,列名,值)；表名为空时取第一个工作表，并通过tableName返回实际表名
        /// </summary>
        public static void ReadExcelByRowIndex(string filePath, ref string tableName, Action<int, string, string> readAction, bool trim = true)
        {
            ISheet sheet = OpenSheet(filePath, ref tableName);
            IRow header = sheet?.GetRow(0);
            if (header == null) return;
            // Only header cells that exist become columns, so values under a column with no header
            // cell are never passed to the callback.
            var columns = header.Cells.ToDictionary(c => c.ColumnIndex, c => c.ToString().Trim());
            // DataFormatter gives the text as Excel would show it, following the cell's format,
            // unlike GetCellValue.
            var formatter = new DataFormatter();
            // The row number passed to the callback is the zero-based sheet index, so the first
            // data row is 1.
            for (int r = 1; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null) continue;
                foreach (var column in columns)
                {
                    if (string.IsNullOrWhiteSpace(column.Value)) continue;
                    var value = formatter.FormatCellValue(row.GetCell(column.Key));
                    readAction(r, column.Value, trim ? value.Trim() : value);
                }
            }
        }

        private static ISheet OpenSheet(string filePath, ref string tableName)
        {
            if (!File.Exists(filePath))
                throw new FileNotFoundException("文件" + filePath + "不存在", filePath);
            IWorkbook workbook = WorkbookFactory.Create(filePath);
            ISheet sheet = string.IsNullOrWhiteSpace(tableName) ? workbook.GetSheetAt(0) : workbook.GetSheet(tableName);
            // The name is written back only when a sheet is found. An unknown name leaves
            // tableName unchanged, and callers then return false or make no callbacks instead of
            // throwing.
            if (sheet != null) tableName = sheet.SheetName;
            return sheet;
        }
    }
}
