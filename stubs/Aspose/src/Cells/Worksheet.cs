// Stand-in for Aspose.Cells (paid, not served): one sheet of an NPOI workbook.
using System;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    /// <summary>
    /// 工作表
    /// </summary>
    public class Worksheet : IDisposable
    {
        internal Workbook Workbook { get; }
        internal ISheet Sheet { get; }

        internal Worksheet(Workbook workbook, ISheet sheet)
        {
            Workbook = workbook;
            Sheet = sheet;
            Cells = new Cells(this);
        }

        public string Name => Sheet.SheetName;

        public Cells Cells { get; }

        /// <summary>
        /// 将所有文本单元格中的 oldString 替换为 newString
        /// </summary>
        public void Replace(string oldString, string newString)
        {
            foreach (IRow row in Sheet)
            {
                foreach (ICell cell in row)
                {
                    if (cell.CellType != CellType.String) continue;
                    string text = cell.StringCellValue;
                    if (text != null && text.Contains(oldString))
                        cell.SetCellValue(text.Replace(oldString, newString ?? ""));
                }
            }
        }

        public void Dispose()
        {
            // The sheet belongs to its workbook, which frees it.
        }
    }
}
