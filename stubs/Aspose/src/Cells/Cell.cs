// Stand-in for Aspose.Cells (paid, not served): one cell, read and written through NPOI's ICell.
using System;
using System.Globalization;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Aspose.Cells
{
    /// <summary>
    /// 单元格；底层 NPOI 单元格在首次写入时才创建
    /// </summary>
    public class Cell
    {
        private readonly Cells _cells;
        private readonly int _row;
        private readonly int _column;

        internal Cell(Cells cells, int row, int column)
        {
            _cells = cells;
            _row = row;
            _column = column;
        }

        private ICell Npoi => _cells.GetCell(_row, _column);

        /// <summary>值：空为 null，文本为 string，数值为 double（日期格式为 DateTime），布尔为 bool，错误为 "#VALUE!" 等</summary>
        public object Value
        {
            get
            {
                ICell cell = Npoi;
                if (cell == null) return null;
                CellType type = TypeOf(cell);
                switch (type)
                {
                    case CellType.String:
                        return cell.StringCellValue;
                    case CellType.Numeric:
                        if (DateUtil.IsCellDateFormatted(cell)) return cell.DateCellValue;
                        return cell.NumericCellValue;
                    case CellType.Boolean:
                        return cell.BooleanCellValue;
                    case CellType.Error:
                        return FormulaError.ForInt(cell.ErrorCellValue).String;
                    default:
                        return null;
                }
            }
        }

        /// <summary>按单元格数字格式显示的文本</summary>
        public string StringValue
        {
            get
            {
                ICell cell = Npoi;
                if (cell == null) return "";
                CellType type = TypeOf(cell);
                if (type == CellType.Numeric)
                {
                    // "General" shows the number itself; other formats go through NPOI's formatter.
                    string format = cell.CellStyle.GetDataFormatString();
                    if (string.Equals(format, "General", StringComparison.OrdinalIgnoreCase))
                        return cell.NumericCellValue.ToString(CultureInfo.CurrentCulture);
                    return new DataFormatter().FormatRawCellContents(cell.NumericCellValue, cell.CellStyle.DataFormat, format);
                }
                if (type == CellType.Boolean)
                    return cell.BooleanCellValue ? "TRUE" : "FALSE";
                return Value as string ?? "";
            }
        }

        /// <summary>数值；空单元格为 0，文本按数字解析</summary>
        public double DoubleValue
        {
            get
            {
                object value = Value;
                if (value == null) return 0;
                if (value is double d) return d;
                if (value is DateTime t) return DateUtil.GetExcelDate(t);
                if (value is bool b) return b ? 1 : 0;
                return double.Parse((string)value, CultureInfo.CurrentCulture);
            }
        }

        public bool IsMerged => _cells.MergedRegionOf(_row, _column) != null;

        /// <summary>所在合并区域，未合并时为 null</summary>
        public Range GetMergedRange()
        {
            CellRangeAddress region = _cells.MergedRegionOf(_row, _column);
            return region == null ? null : new Range(region.FirstRow, region.FirstColumn);
        }

        public void PutValue(string stringValue)
        {
            ICell cell = Writable();
            if (stringValue == null) cell.SetBlank();
            else cell.SetCellValue(stringValue);
        }

        public void PutValue(int intValue) => Writable().SetCellValue(intValue);

        public void PutValue(double doubleValue) => Writable().SetCellValue(doubleValue);

        /// <summary>
        /// 写入文本；isConverted 时可解析为数值、布尔、日期的文本按该类型写入，setStyle 时日期配上日期格式
        /// </summary>
        public void PutValue(string stringValue, bool isConverted, bool setStyle)
        {
            if (!isConverted || stringValue == null)
            {
                PutValue(stringValue);
                return;
            }
            if (double.TryParse(stringValue, NumberStyles.Float, CultureInfo.CurrentCulture, out double d))
                PutValue(d);
            else if (bool.TryParse(stringValue, out bool b))
                Writable().SetCellValue(b);
            else if (DateTime.TryParse(stringValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime t))
            {
                ICell cell = Writable();
                cell.SetCellValue(t);
                if (setStyle && !DateUtil.IsCellDateFormatted(cell))
                {
                    Style style = GetStyle();
                    style.Number = t.TimeOfDay == TimeSpan.Zero ? 14 : 22;
                    SetStyle(style);
                }
            }
            else
                PutValue(stringValue);
        }

        public Style GetStyle()
        {
            return new Style(Npoi?.CellStyle);
        }

        /// <summary>按 Style 的数字格式设置单元格样式，其余格式沿用 Style 取自的原样式</summary>
        public void SetStyle(Style style)
        {
            Workbook workbook = _cells.Worksheet.Workbook;
            IWorkbook book = workbook.Book;
            short format = string.IsNullOrEmpty(style.Custom)
                ? (short)style.Number
                : book.CreateDataFormat().GetFormat(style.Custom);
            ICell cell = Writable();
            ICellStyle source = style.Source ?? cell.CellStyle;
            if (source.DataFormat == format)
            {
                cell.CellStyle = source;
                return;
            }
            string key = source.Index + "|" + format;
            if (!workbook.StyleCache.TryGetValue(key, out ICellStyle made))
            {
                made = book.CreateCellStyle();
                made.CloneStyleFrom(source);
                made.DataFormat = format;
                workbook.StyleCache[key] = made;
            }
            cell.CellStyle = made;
        }

        /// <summary>值的类型；公式单元格先由 NPOI 重新计算，不支持的公式沿用文件中的缓存结果</summary>
        private static CellType TypeOf(ICell cell)
        {
            if (cell.CellType != CellType.Formula) return cell.CellType;
            try
            {
                cell.Sheet.Workbook.GetCreationHelper().CreateFormulaEvaluator().EvaluateFormulaCell(cell);
            }
            catch (Exception)
            {
                // NPOI cannot compute this formula: the cached result is kept.
            }
            return cell.CachedFormulaResultType;
        }

        /// <summary>取得可写的底层单元格；公式单元格写值前先去掉公式</summary>
        private ICell Writable()
        {
            ICell cell = _cells.GetOrCreateCell(_row, _column);
            if (cell.CellType == CellType.Formula) cell.SetCellType(CellType.Blank);
            return cell;
        }
    }
}
