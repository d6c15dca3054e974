using System.Collections.Generic;
using System.Data;
using System.Linq;
using Aspose.Cells;

namespace DRAMELIO.Frame.Utility.Helper
{
    public class ExcelHelper
    {
        /// <summary>
        /// Fills the first worksheet only. "&amp;=$key" text is replaced from properties, smart
        /// markers are bound to dataTable, and then every used cell is retyped.
        /// </summary>
        public static void ExportExcel(string templateFile, string exportPath, Dictionary<string, string> properties,
            DataTable dataTable)
        {
            var wb = new Workbook(templateFile);
            var wd = new WorkbookDesigner(wb);
            var ws = wb.Worksheets[0];
            /***
             * 替换变量
             */
            foreach (var s in properties.Keys)
            {
                ws.Replace("&=$" + s, properties[s]);
            }

            wd.SetDataSource(dataTable);
            wd.Process();
            //值转换为正确类型
            int maxColumnIndex = ws.Cells.MaxDataColumn;
            int maxRowIndex = ws.Cells.MaxDataRow;
            for (int i = 0; i <= maxColumnIndex; i++)
            {
                for (int j = 0; j <= maxRowIndex; j++)
                {
                    if (ws.Cells[j, i].Value != null && ws.Cells[j, i].Value.ToString() != "#VALUE!")
                    {
                        // Re-put as text with conversion on, so numeric or date strings become
                        // typed values. Cells showing #VALUE! are left alone.
                        ws.Cells[j, i].PutValue(ws.Cells[j, i].Value.ToString(), true, true);
                    }
                    // The integer check comes first, so "12" gets number format 1 ("0") and stays
                    // whole, while "12.5" falls to the double branch and shows as 12.500.
                    if (int.TryParse(string.Format("{0}", ws.Cells[j, i].Value), out int iv))
                    {
                        Style style1 = ws.Cells[j, i].GetStyle();
                        style1.Number = 1;
                        ws.Cells[j, i].SetStyle(style1);
                        ws.Cells[j, i].PutValue(iv);
                    }
                    else
                    {
                        if (double.TryParse(string.Format("{0}", ws.Cells[j, i].Value), out double dv))
                        {
                            Style style = ws.Cells[j, i].GetStyle();
                            style.Custom = "0.000";
                            ws.Cells[j, i].SetStyle(style);
                            ws.Cells[j, i].PutValue(dv);
                        }
                    }
                }
            }
            wb.Save(exportPath);
        }


        /// <summary>
        /// Matches template header row 0 to DataTable columns by name, ignoring case, and ignoring
        /// spaces on the template side only. Data is written from row 1 down.
        /// </summary>
        public static void ExportExcelByColumnName(string templateFile, string exportPath, DataTable dataTable)
        {
            var wb = new Workbook(templateFile);
            var wd = new WorkbookDesigner(wb);
            var ws = wb.Worksheets[0];
            var cells = ws.Cells;
            Dictionary<string, int> columnsIndex = new Dictionary<string, int>();
            var dtNames = new Dictionary<string, string>();
            foreach (DataColumn column in dataTable.Columns)
                dtNames.Add(column.ColumnName.ToUpper(), column.ColumnName);
            for (int i = 0; i < cells.MaxDataColumn + 1; i++)
            {
                var header = cells[0,i].StringValue.Replace(" ","").ToUpper();
                if (!dtNames.ContainsKey(header)) continue;
                // When several template columns map to one DataTable column, the leftmost one
                // wins.
                if (columnsIndex.ContainsKey(dtNames[header])) continue;
                columnsIndex.Add(dtNames[header], i);
            }

            var lackHeaders = dtNames.Where(v => !columnsIndex.ContainsKey(v.Value)).ToList()
                .ConvertAll(v => v.Value);
            // Throws only when no column matched at all. With partial matches, the unmatched
            // columns are skipped without error.
            if (lackHeaders.Count >= dtNames.Count)
                throw new System.Exception("excel导出失败，模板未包含列：" + string.Join("、", lackHeaders));
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                foreach (var kv in columnsIndex)
                {
                    var value = $"{dataTable.Rows[i][kv.Key]}";
                    // Text that parses as a double is stored as a number, otherwise as text. Null
                    // cells become empty text.
                    if (double.TryParse(value, out double dv))
                    {
                        cells[i + 1, kv.Value].PutValue(dv);
                    }
                    else
                        cells[i + 1, kv.Value].PutValue(value);
                }
            }

            wb.Save(exportPath);
        }

        /// <summary>
        /// 替换exel模板
        /// </summary>
        /// <param name="templateFile">excle模板</param>
        /// <param name="exportPath">输出路径</param>
        /// <param name="properties">需要替换变量名属性</param>
        /// <param name="dataTable">进行替换数据集</param>
        public static void ExportExcel1(string templateFile, string exportPath, Dictionary<string, string> properties,
            DataTable dataTable)
        {
            var workbook = new Workbook(templateFile);

            var designer = new WorkbookDesigner(workbook);
            //­将需要进行替换的文­字传入designer数据集中，key是excle中的公式
            foreach (var s in properties.Keys)
            {
                // Each key becomes its own data source name, for template smart markers that
                // reference it.
                designer.SetDataSource(s, properties[s]);
            }

            //­执行标志审查
            designer.Process();

            //­保存文件
            designer.Workbook.Save(exportPath);
        }
    }
}
