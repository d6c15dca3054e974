/*
 * Tests the Excel and Word report makers against small templates written with NPOI in the
 * workspace. Each test runs the maker on its template and reopens the output to check cell and
 * paragraph text.
 */
using System.Collections.Generic;
using System.IO;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.RT.Report;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.XWPF.UserModel;
using Xunit;

// Tests of the real-scene 3D (RT) parts: the Excel and Word reports of 056 (DRAMELIO.RT.Report) made from templates
// the test writes with NPOI, read back with NPOI.
public class RtTests
{
    /// <summary>Plane precision table: placeholders replaced, one row per check point, footer pushed below the rows.</summary>
    [Fact]
    public void ExcelReportFillsRowsFromTemplate()
    {
        var root = DesktopEnv.Init(EnumProjectType.RT);
        var template = Path.Combine(root, "平面精度.xlsx");
        using (var book = new XSSFWorkbook())
        {
            var sheet = book.CreateSheet("精度");
            // Both placeholders sit in one cell, so replacement must handle more than one in the
            // same text.
            sheet.CreateRow(1).CreateCell(0).SetCellValue("项目编号：$项目编号 $检测方式");
            sheet.CreateRow(3);
            // Row 8 is the template data row with eight cells, and rows 9 and 10 are left empty
            // below it.
            var row = sheet.CreateRow(8);
            for (int c = 0; c < 8; c++) row.CreateCell(c).SetCellValue("模板");
            sheet.CreateRow(11).CreateCell(0).SetCellValue("中误差");
            using (var fs = File.Create(template)) book.Write(fs);
        }
        var output = Path.Combine(root, "out.xlsx");
        // The six lists run in parallel, one entry per check point, so two points fill two rows.
        // The last string is the error value that goes into the footer.
        new MakeExcel(template, new List<double> { 1, 2 }, new List<double> { 10, 20 }, new List<double> { 1.1, 2.2 },
            new List<double> { 10.1, 20.2 }, new List<double> { 0.14, 0.28 }, "P01", "任务一", "数据一", "野外实测", "公司", "0.05")
            .GenerateExcel(output);

        using (var fs = File.OpenRead(output))
        {
            var sheet = new XSSFWorkbook(fs).GetSheetAt(0);
            Assert.Equal("项目编号：P01 野外实测", sheet.GetRow(1).GetCell(0).StringCellValue);
            // Row 3 of the template has no cells, yet the task and data names appear in cells 1
            // and 5.
            Assert.Equal("任务一", sheet.GetRow(3).GetCell(1).StringCellValue);
            Assert.Equal("数据一", sheet.GetRow(3).GetCell(5).StringCellValue);
            Assert.Equal(1, sheet.GetRow(8).GetCell(0).NumericCellValue);
            Assert.Equal(10, sheet.GetRow(8).GetCell(2).NumericCellValue);
            Assert.Equal(2, sheet.GetRow(9).GetCell(0).NumericCellValue);
            // Each point's values fill its own row. The second point's last list value, 0.28,
            // lands in cell 7 of row 9.
            Assert.Equal(0.28, sheet.GetRow(9).GetCell(7).NumericCellValue);
            // Cell 5 of the added row keeps the template text, so that column is not written.
            Assert.Equal("模板", sheet.GetRow(9).GetCell(5).StringCellValue);
            // The footer moved from row 11 to row 12 because one row was added, and the error
            // value is written into its text.
            Assert.Equal("中误差：±0.05m", sheet.GetRow(12).GetCell(0).StringCellValue);
        }
    }

    /// <summary>Check record: two results per table, the table cloned for the third, ini values replace placeholders.</summary>
    [Fact]
    public void WordReportWritesTwoResultsPerTable()
    {
        var root = DesktopEnv.Init(EnumProjectType.RT);
        // The ini file in the config folder supplies the value that replaces the $检查单位
        // placeholder.
        File.WriteAllText(AppInfo.ConfigDir + "检查与验收记录表参数.ini", "[information]\r\n检查单位=质检站\r\n");
        var template = Path.Combine(root, "记录表.docx");
        using (var doc = new XWPFDocument())
        {
            doc.CreateParagraph().CreateRun().SetText("资料：$资料名称，单位：$检查单位");
            // Rows 0 and 1 are the table heading. Rows 2 and 3 take one result each, so the table
            // holds two results.
            var table = doc.CreateTable(4, 6);
            table.GetRow(0).GetCell(0).SetText("检查记录");
            table.GetRow(1).GetCell(0).SetText("序号");
            using (var fs = File.Create(template)) doc.Write(fs);
        }
        var results = new List<CheckResult>();
        for (int i = 1; i <= 3; i++)
            results.Add(new CheckResult { X = i, Y = i * 10, Z = 0.5, Describe = "纹理模糊" + i, RuleId = "规则" + i });
        var output = Path.Combine(root, "记录.docx");
        new MakeReport(template, results, "任务一", "模型A").GenerateReport(output);

        using (var fs = File.OpenRead(output))
        {
            var doc = new XWPFDocument(fs);
            Assert.Equal("资料：模型A，单位：质检站", doc.Paragraphs[0].Text);
            Assert.Equal(2, doc.Tables.Count);
            var first = doc.Tables[0];
            Assert.Equal("1", first.GetRow(2).GetCell(0).GetText());
            // Coordinates are written to four decimals: X = 1, Y = 10 and Z = 0.5 become
            // (1.0000,10.0000,0.5000).
            Assert.Contains("(1.0000,10.0000,0.5000)", first.GetRow(2).GetCell(1).GetText());
            Assert.Contains("纹理模糊1", first.GetRow(2).GetCell(1).GetText());
            Assert.Equal("规则2", first.GetRow(3).GetCell(5).GetText());
            var second = doc.Tables[1];
            Assert.Equal("3", second.GetRow(2).GetCell(0).GetText());
            Assert.Equal("规则3", second.GetRow(2).GetCell(5).GetText());
            // The cloned table holds only the third result, so its second result row is blank.
            Assert.Equal("", second.GetRow(3).GetCell(0).GetText());
        }
    }
}
