/*
 * Fills the first table of a Word template with one row per check result and saves the document
 * under a new path. The constructor loads the template and keeps its first table. GenerateReport
 * reads the "information" section of an INI file and adds the data name when that key is absent,
 * then has WriteRecord add the rows before fields are updated and the file saved. WriteRecord
 * finds the header row, clones the row below it once per result, fills in the cells and finally
 * removes that template row.
 */
using System;
using System.Collections.Generic;
using Aspose.Words;
using Aspose.Words.Tables;
using DRAMELIO.Frame.Base;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.GeoData;
namespace DRAMELIO.TS.Report
{
    public class ReportEdit
    {
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName { get; set; }
        /// <summary>
        /// 数据名称
        /// </summary>
        public string DataName { get; set; }
        /// <summary>
        /// 需要编辑的文档
        /// </summary>
        public Document Document { get; set; }
        /// <summary>
        /// 表格
        /// </summary>
        public Table Table { get; set; }  
        public List<CheckResult> CheckResults { get; set; }

        public ReportEdit(string docPath, List<CheckResult> checkResults, string taskName, string dataName)
        {
            Document = new Document(docPath);
            // The deep search with index 0 takes the first table anywhere in the document;
            // GenerateReport passes table index 0 to match it.
            Table = (Table)Document.GetChild(NodeType.Table, 0, true);
            CheckResults = checkResults;
            TaskName = taskName;
            DataName = dataName;
        }
        
        /// <summary>
        /// 生成报告
        /// </summary>
        public void GenerateReport(string savePath)
        {
            string dbPath = AppInfo.ConfigDir + "检查与验收记录表参数.ini";
            Dictionary<string, string> dic = IniHelper.GetValues(dbPath, "information");
            // A value already in the INI section takes precedence over DataName.
            if (!dic.ContainsKey("资料名称"))
            {
                dic.Add("资料名称", DataName);
            }
            WriteRecord(Table, dic, CheckResults, 0);
            // Fields are updated after the rows are inserted, so their results reflect the filled
            // table.
            Document.UpdateFields();
            Document.Save(savePath);
        }

        private void WriteRecord(Table currentTable, Dictionary<string, string> configDic,
            List<CheckResult> checkResults, int tableIndex)
        {
            // If no first cell contains "序号", headRowNum stays 0 and row 1 is used as the template
            // row.
            int headRowNum = 0;
            for (int i = 0; i < currentTable.Rows.Count; i++)
            {
                if (currentTable.Rows[i].Cells[0].GetText().Contains("序号"))
                {
                    headRowNum = i;
                    break;
                }
            }
            Row row = currentTable.Rows[headRowNum + 1]; //检查记录行
            Row row1 = currentTable.Rows[headRowNum + 2];//检查记录后面一空行
            DocumentBuilder doc = new DocumentBuilder(Document);
            for (int i = 0; i < checkResults.Count; i++)//每个error一行
            {
                Row currentRow = (Row)row.Clone(true);
                // Each clone is inserted directly before row1, so clones keep the result order
                // between the template row and row1.
                currentTable.InsertBefore(currentRow, row1);
                // If reading a geometry throws (a result without a location has no Entity), X and
                // Y keep their earlier values and the row is still written.
                try
                {
                    var geo = checkResults[i].Entity.ToGeometry();
                    if (geo is ESRI.ArcGIS.Geometry.Point)
                    {
                        checkResults[i].X = (geo as ESRI.ArcGIS.Geometry.IPoint).X;
                        checkResults[i].Y = (geo as ESRI.ArcGIS.Geometry.IPoint).Y;
                    }
                    else if (geo is ESRI.ArcGIS.Geometry.Polyline)
                    {
                        checkResults[i].X = (geo as ESRI.ArcGIS.Geometry.IPolyline).GetCenterPoint().X;
                        checkResults[i].Y = (geo as ESRI.ArcGIS.Geometry.IPolyline).GetCenterPoint().Y;
                    }
                    else if (geo is ESRI.ArcGIS.Geometry.Polygon)
                    {
                        checkResults[i].X = (geo as ESRI.ArcGIS.Geometry.IPolygon).GetCenterPoint().X;
                        checkResults[i].Y = (geo as ESRI.ArcGIS.Geometry.IPolygon).GetCenterPoint().Y;
                    }
                }
                catch
                {
                }
                
                // The template row still sits at headRowNum + 1, so result i is at headRowNum + 2
                // + i; for example, with the header at row 0, results land in rows 2, 3 and so on.
                doc.MoveToCell(tableIndex, headRowNum + i + 2, 0, 0);
                // The number comes from the result's position in CheckResults and starts at 1; a
                // result missing from that list gets 0.
                int index = CheckResults.IndexOf(checkResults[i]);
                doc.Write(string.Format("{0}", index + 1));
                doc.MoveToCell(tableIndex, headRowNum + i + 2, 1, 0);
                doc.Write(string.Format("{0}", checkResults[i].X));
                doc.MoveToCell(tableIndex, headRowNum + i + 2, 2, 0);
                doc.Write(string.Format("{0}", checkResults[i].Y));
                doc.MoveToCell(tableIndex, headRowNum + i + 2, 3, 0);
                doc.Write(checkResults[i].Describe ?? "");
            }
            // The template row is deleted only after all writes, because the row indices above
            // depend on it still being there.
            doc.DeleteRow(tableIndex, headRowNum + 1);
        }
    }
}
