/*
 * Produces the Word inspection record, with one copy of the document's first table for every two
 * check results. GenerateReport reads the information section of an ini file into placeholder
 * values and fills a clone of the template table for each pair after the first. It then fills the
 * template with the first one or two results. The $ placeholders are replaced across the whole
 * document only after that, so every copy gets the same header values.
 */
using Aspose.Words;
using Aspose.Words.Tables;
using System.Collections.Generic;
using DRAMELIO.Frame.Base.Object;
using System.Linq;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Base.Info;
using System.Drawing;
using Aspose.Words.Drawing;
using DRAMELIO.Frame.Utility.Helper;
using Aspose.Words.Replacing;

namespace DRAMELIO.RT.Report
{
    public class MakeReport
    {
        public string TaskName { get; set; }
        public string  DataName { get; set; }
        public Document Document { get; set; }
        public Table Table { get; set; }

        public List<CheckResult> CheckResults { get; set; }
        public MakeReport(string docPath, List<CheckResult> checkResults,string taskName,string dataName)
        {
            Document = new Document(docPath);
            // The deep search takes the first table anywhere in the document; it is the cloning
            // template, and WriteRecord reaches it as table index 0.
            Table = (Table)Document.GetChild(NodeType.Table, 0, true);
            CheckResults = checkResults;
            TaskName = taskName;
            DataName = dataName;
        }
        public void GenerateReport(string savePath)
        {
            string configPath = AppInfo.ConfigDir + "检查与验收记录表参数.ini";
            
            Dictionary<string, string> configDic = IniHelper.GetValues(configPath, "information");
            // A value from the ini file takes precedence; DataName is used only when the key is
            // absent.
            if (!configDic.ContainsKey("资料名称"))
            {
                configDic.Add("资料名称", DataName);
            }
            // num is the table count: two results per table, rounded up. For example, 5 results
            // give 2 + 1 = 3 tables.
            int num = CheckResults.Count / 2;
            num += CheckResults.Count % 2 == 0 ? 0 : 1;
            for (int i = num - 1; i > 0; i--)
            {
                Table cloneTable =(Table) Table.Clone(true);
                // The template is still unfilled here, so every clone starts blank. Each clone is
                // inserted right after the template, pushing earlier clones down, so the
                // descending loop leaves them in ascending order. With 5 results, i=2 gets result
                // 4 alone, then i=1 gets results 2 and 3 and lands before it.
                Table.ParentNode.InsertAfter(cloneTable, Table);
                List<CheckResult> checkResults;
                if (i == num - 1)
                {
                    if (CheckResults.Count % 2 == 0)
                    {
                        checkResults = new List<CheckResult>() { CheckResults[i * 2], CheckResults[i * 2 + 1] };
                    }
                    else
                    {
                        checkResults = new List<CheckResult>() { CheckResults[i * 2] };
                    }
                }
                else
                {
                    checkResults = new List<CheckResult>() { CheckResults[i * 2], CheckResults[i * 2 + 1] };
                }
                // Index 1 reaches the clone just inserted, since it sits directly after the
                // template at index 0.
                WriteRecord(cloneTable, configDic, checkResults, 1);
            }
            List<CheckResult> checkResultList1;
            // A single result fills only the first row; an empty CheckResults makes the
            // CheckResults[0] access throw.
            if (CheckResults.Count ==1)
            {
                checkResultList1 = new List<CheckResult>() { CheckResults[0] };
            }
            else
            {
                checkResultList1 = new List<CheckResult>() { CheckResults[0], CheckResults[1] };
            }
            WriteRecord(Table, configDic, checkResultList1, 0);
            foreach (KeyValuePair<string,string> kvp in configDic)
            {
                // Replacement is case-insensitive and also matches inside longer words.
                Document.Range.Replace("$" + kvp.Key, kvp.Value, new FindReplaceOptions()
                {
                    MatchCase = false,
                    FindWholeWordsOnly = false
                });
            }
            Document.UpdateFields();
            Document.Save(savePath);
        }

        private void WriteRecord(Table currentTable, Dictionary<string, string> configDic, List<CheckResult> checkResults, int tableIndex)
        {
            int startRow = 3;
            for (int i = 0; i < currentTable.Rows.Count; i++)
            {
                // Data rows start after the last row whose first cell contains 序号, or at row 3
                // when no row does.
                if (currentTable.Rows[i].Cells[0].GetText().Contains("序号"))
                {
                    startRow = i + 1;
                }
            }
            DocumentBuilder documentBuilder = new DocumentBuilder(this.Document);
            for (int checkIndex = 0; checkIndex < checkResults.Count; ++checkIndex)
            {
                byte[] img = checkResults[checkIndex].Img;
                List<Image> images = ImageHelper.ReadImageList(img);
                    documentBuilder.MoveToCell(tableIndex, startRow + checkIndex, 0, 0);
                    // The serial number is the record's first position in the full CheckResults
                    // list plus one, so numbering continues across tables.
                    int num = CheckResults.IndexOf(checkResults[checkIndex]);
                    documentBuilder.Write(string.Format("{0}", num + 1));
                    documentBuilder.MoveToCell(tableIndex, startRow + checkIndex, 1, 0);
                    // Coordinates get four decimals, so (1.5, 2, 3) becomes
                    // (1.5000,2.0000,3.0000), followed by a paragraph break.
                    documentBuilder.Writeln("(" + checkResults[checkIndex].X.ToString("f4") + "," +
                        checkResults[checkIndex].Y.ToString("f4") + "," + checkResults[checkIndex].Z.ToString("f4") + ")");
                    // Only the exact value 是 enables images: the description then gets its own
                    // line and the first image is inserted at 200 by 150 points. Otherwise the
                    // description is written alone.
                    if (configDic.ContainsKey("IsOutputImage") && configDic["IsOutputImage"] == "是")
                    {
                        documentBuilder.Writeln(checkResults[checkIndex].Describe ?? "");
                        if (images != null && images.Count > 0 && images[0] != null)
                        {
                            Shape shape = documentBuilder.InsertImage(images[0], 200.0, 150.0);
                        }
                    }
                    else
                    {
                        documentBuilder.Write(checkResults[checkIndex].Describe ?? "");
                    }
                    documentBuilder.MoveToCell(tableIndex, startRow + checkIndex, 5, 0);
                    documentBuilder.Write(checkResults[checkIndex].RuleId ?? "");
            }
        }
    }
}
