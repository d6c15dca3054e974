using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.TS.Report;
using DRAMELIO.TS.Tools;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NPOI.XSSF.UserModel;
using NPOI.XWPF.UserModel;
using Xunit;

// Tests of the TS screens: feature statistics of 096 (UcFeatureStatistics) and the check record report of 095.
public class TsScreensTests
{
    /// <summary>
    /// A .gdb with a burial-facility polygon layer (two 公墓, one 火葬场) and a hydropower point layer (two points): OK
    /// writes the counts and geodesic areas into the template, and rows that stay empty leave the workbook.
    /// </summary>
    [Fact]
    public void FeatureStatisticsCountsPerCategory()
    {
        var root = DesktopEnv.Init();
        var gdb = Path.Combine(root, "城区.gdb");
        Findings.Layer(gdb, "BZSSA",
            (Findings.Box(500000, 3000000, 100, 100), new { TYPE = "公墓" }),
            (Findings.Box(500200, 3000000, 100, 100), new { TYPE = "公墓" }),
            (Findings.Box(500400, 3000000, 100, 50), new { TYPE = "火葬场" }));
        Findings.Layer(gdb, "SDZA",
            (Findings.Geo.CreatePoint(new Coordinate(500000, 3001000)), new { NAME = "甲" }),
            (Findings.Geo.CreatePoint(new Coordinate(500100, 3001000)), new { NAME = "乙" }));
        // The template: a heading and one row per statistics row (its index in cell 2), then the grand total row.
        var template = new XSSFWorkbook();
        var sheet = template.CreateSheet();
        for (int r = 0; r <= 171; r++)
        {
            var row = sheet.CreateRow(r);
            for (int c = 0; c < 7; c++) row.CreateCell(c);
            row.Cells[2].SetCellValue(r == 0 ? "类型" : $"{r - 1}");
            if (r == 0) { row.Cells[4].SetCellValue("点"); row.Cells[5].SetCellValue("面"); row.Cells[6].SetCellValue("面积"); }
        }
        using (var fs = File.Create(AppInfo.TemplateDir + @"\图斑汇总统计模板.xlsx")) template.Write(fs);
        var output = Path.Combine(root, "统计.xlsx");
        var book = RunStatistics(gdb, output);
        var rows = Enumerable.Range(1, book.GetSheetAt(0).LastRowNum).Select(i => book.GetSheetAt(0).GetRow(i))
            .ToDictionary(r => r.GetCell(2).ToString(), r => new[] { r.GetCell(4).ToString(), r.GetCell(5).ToString(), r.GetCell(6).ToString() });
        // 火葬场 (1), 公墓 (2), 殡葬设施 汇总 (7), 水电站 (34), 水电站 汇总 (35), the database total (169), the grand total.
        Assert.Equal(new[] { "1", "2", "7", "34", "35", "169", "170" }, rows.Keys.ToArray());
        Assert.Equal("2", rows["2"][1]);
        Assert.InRange(double.Parse(rows["2"][2]), 19900, 20100);
        Assert.Equal("1", rows["1"][1]);
        Assert.Equal("3", rows["7"][1]);
        Assert.Equal(new[] { "2", "" }, rows["34"].Take(2).ToArray());
        Assert.Equal(new[] { "2", "3" }, rows["169"].Take(2).ToArray());
        Assert.InRange(double.Parse(rows["170"][2]), 24900, 25100);
    }

    /// <summary>
    /// A .gdb that also holds a standalone table, and a template whose rows have no cells where the counts go: the
    /// table is passed over, and the counts and the database name land in their columns.
    /// </summary>
    [Fact]
    public void FeatureStatisticsSkipsTablesAndFillsMissingCells()
    {
        var root = DesktopEnv.Init();
        var gdb = Path.Combine(root, "城区.gdb");
        Findings.Layer(gdb, "SDZA",
            (Findings.Geo.CreatePoint(new Coordinate(500000, 3001000)), new { NAME = "甲" }),
            (Findings.Geo.CreatePoint(new Coordinate(500100, 3001000)), new { NAME = "乙" }));
        File.Copy(Path.Combine(gdb, "SDZA.dbf"), Path.Combine(gdb, "DMXX.dbf"));
        var template = new XSSFWorkbook();
        var sheet = template.CreateSheet();
        for (int r = 0; r <= 171; r++) sheet.CreateRow(r).CreateCell(2).SetCellValue(r == 0 ? "类型" : $"{r - 1}");
        for (int c = 4; c < 7; c++) sheet.GetRow(0).CreateCell(c).SetCellValue("数");
        using (var fs = File.Create(AppInfo.TemplateDir + @"\图斑汇总统计模板.xlsx")) template.Write(fs);
        var output = Path.Combine(root, "统计.xlsx");
        var book = RunStatistics(gdb, output);
        var rows = Enumerable.Range(1, book.GetSheetAt(0).LastRowNum).Select(i => book.GetSheetAt(0).GetRow(i))
            .ToDictionary(r => $"{r.GetCell(2)}", r => new[] { $"{r.GetCell(1)}", $"{r.GetCell(4)}" });
        Assert.Equal(new[] { "34", "35", "169", "170" }, rows.Keys.ToArray());
        Assert.Equal(new[] { "城区", "2" }, rows["34"]);
        Assert.Equal(new[] { "城区汇总", "2" }, rows["169"]);
    }

    /// <summary>Runs the feature statistics of <paramref name="gdb"/> into <paramref name="output"/> and reads the workbook back.</summary>
    static XSSFWorkbook RunStatistics(string gdb, string output)
    {
        var texts = new List<string>();
        DesktopUi.Run(() =>
        {
            var uc = new UcFeatureStatistics();
            DesktopUi.Host(uc);
            DesktopUi.Field<ButtonEdit>(uc, "btnEdInputData").EditValue = gdb;
            DesktopUi.Field<ButtonEdit>(uc, "btnEdExportFolder").EditValue = output;
            DesktopUi.ExpectMessage(DialogResult.Cancel, texts);
            DesktopUi.Call(uc, "BtnOk_MouseClick", null, null);
        });
        Assert.Equal("图斑汇总统计完成，是否打开？", texts.Single());
        using (var fs = File.OpenRead(output)) return new XSSFWorkbook(fs);
    }

    /// <summary>
    /// The report fills the template's record table: one row per result (number, location, description) in place
    /// of the record row, before the trailing row.
    /// </summary>
    [Fact]
    public void ReportWritesOneRecordRowPerResult()
    {
        var root = DesktopEnv.Init();
        var doc = new XWPFDocument();
        doc.CreateParagraph().CreateRun().SetText("检查与验收记录表");
        var table = doc.CreateTable(3, 4);
        table.GetRow(0).GetCell(0).SetText("序号");
        table.GetRow(0).GetCell(3).SetText("问题描述");
        table.GetRow(2).GetCell(0).SetText("结论");
        var template = Path.Combine(root, "模板.docx");
        using (var fs = File.Create(template)) doc.Write(fs);
        var results = new List<CheckResult>
        {
            new CheckResult { Describe = "悬挂点", Entity = new WKBWriter().Write(Findings.Geo.CreatePoint(new Coordinate(500010, 3000020))) },
            new CheckResult { Describe = "面积过小", Entity = new WKBWriter().Write(Findings.Box(500000, 3000000, 10, 20)) }
        };
        var saved = Path.Combine(root, "报告.docx");
        new ReportEdit(template, results, "任务", "城区").GenerateReport(saved);
        XWPFDocument report;
        using (var fs = File.OpenRead(saved)) report = new XWPFDocument(fs);
        var cells = report.Tables[0].Rows.Select(r => r.GetTableCells().Select(c => c.GetText()).ToArray()).ToList();
        Assert.Equal(4, cells.Count);
        Assert.Equal(new[] { "1", "500010", "3000020", "悬挂点" }, cells[1]);
        Assert.Equal(new[] { "2", "500005", "3000010", "面积过小" }, cells[2]);
        Assert.Equal("结论", cells[3][0]);
    }
}
