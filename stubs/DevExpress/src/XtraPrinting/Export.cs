// Stand-in for DevExpress WinForms (paid, not served): export of a grid view to tab-separated text, or to an Excel workbook, written with the
// served NPOI: a header row of the visible columns' captions, then one row per view row (numbers as numbers when the
// mode is Value, otherwise the cells' display text).
using System;
using System.IO;
using System.Linq;
using DevExpress.XtraGrid.Views.Base;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace DevExpress.XtraPrinting
{
    public enum TextExportMode { Value, Text }

    public class XlsxExportOptions
    {
        public XlsxExportOptions() { }
        public XlsxExportOptions(TextExportMode textExportMode, bool showGridLines) { TextExportMode = textExportMode; ShowGridLines = showGridLines; }
        public TextExportMode TextExportMode { get; set; } = TextExportMode.Value;
        public bool ShowGridLines { get; set; } = true;
    }

    internal static class GridExport
    {
        internal static void Write(ColumnView view, string filePath, bool xlsx, TextExportMode mode)
        {
            IWorkbook book = xlsx ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet");
            var columns = view.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            IRow header = sheet.CreateRow(0);
            for (int i = 0; i < columns.Count; i++)
                header.CreateCell(i).SetCellValue(string.IsNullOrEmpty(columns[i].Caption) ? columns[i].FieldName : columns[i].Caption);
            for (int h = 0; h < view.RowCount; h++)
            {
                IRow row = sheet.CreateRow(h + 1);
                for (int i = 0; i < columns.Count; i++)
                {
                    object value = view.GetRowCellValue(h, columns[i]);
                    ICell cell = row.CreateCell(i);
                    if (mode == TextExportMode.Value && value != null && (value is double || value is float || value is decimal || value is int || value is long || value is short))
                        cell.SetCellValue(Convert.ToDouble(value));
                    else
                        cell.SetCellValue(view.GetRowCellDisplayText(h, columns[i]));
                }
            }
            using (var stream = File.Create(filePath)) book.Write(stream);
        }

        /// <summary>Tab-separated text: the visible columns' captions, then each row's cell texts.</summary>
        internal static void WriteText(ColumnView view, string filePath)
        {
            var columns = view.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            using (var w = new StreamWriter(filePath, false, System.Text.Encoding.UTF8))
            {
                w.WriteLine(string.Join("\t", columns.Select(c => string.IsNullOrEmpty(c.Caption) ? c.FieldName : c.Caption)));
                for (int h = 0; h < view.RowCount; h++)
                    w.WriteLine(string.Join("\t", columns.Select(c => view.GetRowCellDisplayText(h, c))));
            }
        }
    }
}
