// Stand-in for Aspose.Cells (paid, not served): a workbook read and written as .xls/.xlsx by the served NPOI.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    /// <summary>
    /// 工作簿：打开 Excel 文件（格式按内容识别），保存回同一格式
    /// </summary>
    public class Workbook : IDisposable
    {
        internal IWorkbook Book { get; private set; }

        /// <summary>SetStyle 生成的样式缓存（原样式序号+格式 → 新样式），避免样式数超限</summary>
        internal Dictionary<string, ICellStyle> StyleCache { get; } = new Dictionary<string, ICellStyle>();

        public WorksheetCollection Worksheets { get; private set; }

        public Workbook(string file)
        {
            // Read through a memory copy so the file is not held open and may be saved over.
            using (var ms = new MemoryStream(File.ReadAllBytes(file)))
                Book = WorkbookFactory.Create(ms);
            Worksheets = new WorksheetCollection(this);
        }

        public void Save(string fileName)
        {
            // Formulas of the template are recomputed when the file is next opened.
            for (int i = 0; i < Book.NumberOfSheets; i++)
                Book.GetSheetAt(i).ForceFormulaRecalculation = true;
            using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                Book.Write(fs, true);
        }

        public void Dispose()
        {
            Book?.Close();
        }
    }
}
