// Stand-in for Aspose.Cells (paid, not served): the cells of one sheet, handing on to NPOI's ISheet.
using System;
using System.Collections.Generic;
using System.Data;
using NPOI.HSSF.UserModel;
using NPOI.SS.Formula;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells
{
    /// <summary>
    /// 单元格集合（行列序号均从 0 开始）
    /// </summary>
    public class Cells : IDisposable
    {
        internal Worksheet Worksheet { get; }
        internal ISheet Sheet => Worksheet.Sheet;

        internal Cells(Worksheet worksheet)
        {
            Worksheet = worksheet;
        }

        public Cell this[int row, int column] => new Cell(this, row, column);

        /// <summary>含数据的最大行序号，无数据时为 -1</summary>
        public int MaxDataRow
        {
            get
            {
                int max = -1;
                foreach (IRow row in Sheet)
                    foreach (ICell cell in row)
                        if (HasData(cell) && row.RowNum > max) max = row.RowNum;
                return max;
            }
        }

        /// <summary>含数据的最大列序号，无数据时为 -1</summary>
        public int MaxDataColumn
        {
            get
            {
                int max = -1;
                foreach (IRow row in Sheet)
                    foreach (ICell cell in row)
                        if (HasData(cell) && cell.ColumnIndex > max) max = cell.ColumnIndex;
                return max;
            }
        }

        /// <summary>
        /// 将区域导出为全部为文本的 DataTable；exportColumnName 时首行作列名（重名抛异常）
        /// </summary>
        public DataTable ExportDataTableAsString(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName)
        {
            var table = new DataTable();
            for (int c = 0; c < totalColumns; c++)
            {
                string name = exportColumnName ? this[firstRow, firstColumn + c].StringValue : "";
                table.Columns.Add(new DataColumn(name, typeof(string)));
            }
            for (int r = exportColumnName ? 1 : 0; r < totalRows; r++)
            {
                DataRow dataRow = table.NewRow();
                for (int c = 0; c < totalColumns; c++)
                    dataRow[c] = this[firstRow + r, firstColumn + c].StringValue;
                table.Rows.Add(dataRow);
            }
            return table;
        }

        /// <summary>在 rowIndex 处插入空行，其下各行下移一行</summary>
        public void InsertRow(int rowIndex)
        {
            // NPOI's ShiftRows drops the merged areas it moves, so they are taken out and put back
            // one row lower (an area that the new row cuts through grows by one row).
            var moved = new List<CellRangeAddress>();
            for (int i = Sheet.NumMergedRegions - 1; i >= 0; i--)
            {
                CellRangeAddress region = Sheet.GetMergedRegion(i);
                if (region.LastRow < rowIndex) continue;
                moved.Add(new CellRangeAddress(region.FirstRow < rowIndex ? region.FirstRow : region.FirstRow + 1,
                    region.LastRow + 1, region.FirstColumn, region.LastColumn));
                Sheet.RemoveMergedRegion(i);
            }
            if (rowIndex <= Sheet.LastRowNum)
                Sheet.ShiftRows(rowIndex, Sheet.LastRowNum, 1, true, false);
            foreach (CellRangeAddress region in moved)
                Sheet.AddMergedRegion(region);
        }

        /// <summary>
        /// 将 source 中的一行（值、公式、样式、行高、单行合并区）复制到本表的目标行，覆盖目标行
        /// </summary>
        public void CopyRow(Cells source, int sourceRowIndex, int destinationRowIndex)
        {
            IRow dst = Sheet.GetRow(destinationRowIndex);
            if (dst != null) Sheet.RemoveRow(dst);
            for (int i = Sheet.NumMergedRegions - 1; i >= 0; i--)
            {
                CellRangeAddress region = Sheet.GetMergedRegion(i);
                if (region.FirstRow == destinationRowIndex && region.LastRow == destinationRowIndex)
                    Sheet.RemoveMergedRegion(i);
            }
            IRow src = source.Sheet.GetRow(sourceRowIndex);
            if (src == null) return;
            dst = Sheet.CreateRow(destinationRowIndex);
            dst.Height = src.Height;
            bool sameBook = source.Worksheet.Workbook == Worksheet.Workbook;
            foreach (ICell cell in src)
            {
                ICell copy = dst.CreateCell(cell.ColumnIndex);
                if (sameBook) copy.CellStyle = cell.CellStyle;
                switch (cell.CellType)
                {
                    case CellType.String: copy.SetCellValue(cell.StringCellValue); break;
                    case CellType.Numeric: copy.SetCellValue(cell.NumericCellValue); break;
                    case CellType.Boolean: copy.SetCellValue(cell.BooleanCellValue); break;
                    case CellType.Error: copy.SetCellErrorValue(cell.ErrorCellValue); break;
                    case CellType.Formula:
                        copy.SetCellFormula(sameBook ? MoveFormula(cell.CellFormula, sourceRowIndex, destinationRowIndex) : cell.CellFormula);
                        break;
                }
            }
            for (int i = 0; i < source.Sheet.NumMergedRegions; i++)
            {
                CellRangeAddress region = source.Sheet.GetMergedRegion(i);
                if (region.FirstRow == sourceRowIndex && region.LastRow == sourceRowIndex)
                    Sheet.AddMergedRegion(new CellRangeAddress(destinationRowIndex, destinationRowIndex, region.FirstColumn, region.LastColumn));
            }
        }

        public void Dispose()
        {
            // The cells belong to their workbook, which frees them.
        }

        /// <summary>复制行时按行距平移公式中的相对引用</summary>
        private string MoveFormula(string formula, int fromRow, int toRow)
        {
            IWorkbook book = Worksheet.Workbook.Book;
            IFormulaParsingWorkbook parsing = book is HSSFWorkbook
                ? (IFormulaParsingWorkbook)HSSFEvaluationWorkbook.Create(book)
                : XSSFEvaluationWorkbook.Create(book);
            int sheetIndex = book.GetSheetIndex(Sheet);
            var ptgs = FormulaParser.Parse(formula, parsing, FormulaType.Cell, sheetIndex, fromRow);
            var shifter = FormulaShifter.CreateForRowCopy(sheetIndex, Sheet.SheetName, fromRow, fromRow, toRow - fromRow, book.SpreadsheetVersion);
            return shifter.AdjustFormula(ptgs, sheetIndex)
                ? FormulaRenderer.ToFormulaString((IFormulaRenderingWorkbook)parsing, ptgs)
                : formula;
        }

        private static bool HasData(ICell cell)
        {
            return cell.CellType != CellType.Blank
                && !(cell.CellType == CellType.String && string.IsNullOrEmpty(cell.StringCellValue));
        }

        internal ICell GetCell(int row, int column) => Sheet.GetRow(row)?.GetCell(column);

        internal ICell GetOrCreateCell(int row, int column)
        {
            IRow r = Sheet.GetRow(row) ?? Sheet.CreateRow(row);
            return r.GetCell(column) ?? r.CreateCell(column);
        }

        internal CellRangeAddress MergedRegionOf(int row, int column)
        {
            for (int i = 0; i < Sheet.NumMergedRegions; i++)
            {
                CellRangeAddress region = Sheet.GetMergedRegion(i);
                if (region.IsInRange(row, column)) return region;
            }
            return null;
        }
    }
}
