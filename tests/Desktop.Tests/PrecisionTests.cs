using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.RT.Precision;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

// Tests of 055 (DRAMELIO.RT.Precision: UcPrecision, the real-scene precision screen): check points imported from a
// workbook, model points picked in the 3D view, the plane and elevation mean errors, the report settings (FrmSetting)
// and the plane/elevation precision reports, read back with NPOI; plus the mean-error rules.
public class PrecisionTests
{
    private readonly string _root = DesktopEnv.Init(EnumProjectType.RT);

    /// <summary>Answers an open/save file dialog with the file name and presses its open/save button.</summary>
    private static void PickFile(string file) => DesktopUi.Expect<Form>(f =>
    {
        var dialog = DesktopUi.Field<FileDialog>(f, "owner");
        DesktopUi.Field<ComboBox>(dialog, "fileNameComboBox").Text = file;
        DesktopUi.Field<Button>(dialog, "openSaveButton").PerformClick();
    });

    private static void Click(UcPrecision uc, string item) => DesktopUi.Field<BarItem>(uc, item).PerformClick();

    private static object Value(UcPrecision uc, string item) => DesktopUi.Field<BarEditItem>(uc, item).EditValue;

    /// <summary>Check points as a surveyor hands them in: header, id, description, X, Y, Z.</summary>
    private string CheckPointBook(params object[][] rows)
    {
        var file = Path.Combine(_root, "检查点.xlsx");
        using (var book = new XSSFWorkbook())
        {
            var sheet = book.CreateSheet("检查点");
            var header = sheet.CreateRow(0);
            var names = new[] { "点号", "描述", "X", "Y", "Z" };
            for (int c = 0; c < names.Length; c++) header.CreateCell(c).SetCellValue(names[c]);
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r + 1);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    if (rows[r][c] is string s) row.CreateCell(c).SetCellValue(s);
                    else row.CreateCell(c).SetCellValue(Convert.ToDouble(rows[r][c]));
                }
            }
            using (var fs = File.Create(file)) book.Write(fs);
        }
        return file;
    }

    /// <summary>A report template: placeholder lines at rows 1-2, the data row at row 8, a footer at row 11.</summary>
    private static void Template(string name, string line1, string line2, int columns)
    {
        using (var book = new XSSFWorkbook())
        {
            var sheet = book.CreateSheet("精度");
            sheet.CreateRow(1).CreateCell(0).SetCellValue(line1);
            sheet.CreateRow(2).CreateCell(0).SetCellValue(line2);
            sheet.CreateRow(3);
            var row = sheet.CreateRow(8);
            for (int c = 0; c < columns; c++) row.CreateCell(c).SetCellValue("");
            sheet.CreateRow(11).CreateCell(0).SetCellValue("中误差");
            using (var fs = File.Create(AppInfo.ConfigDir + name)) book.Write(fs);
        }
    }

    private static ISheet Sheet(string file)
    {
        using (var fs = File.OpenRead(file)) return new XSSFWorkbook(fs).GetSheetAt(0);
    }

    private static UcPrecision Screen(List<string> draws)
    {
        var uc = new UcPrecision();
        uc.DrawCheckAndGraphicMarkEvent += infos => draws.Add("marks:" + string.Join(",", infos.Select(i => i.Id)));
        uc.DrawModelPointEvent += (x, y, z, name, displayName, scene, add) => { draws.Add("model:" + name + "@" + scene); return null; };
        uc.ZoomToPositionEvent += (x, y, z, distance, scene) => draws.Add($"zoom:{x},{y},{z}@{scene}");
        DesktopUi.Host(uc);
        return uc;
    }

    /// <summary>
    /// The job: report settings entered, check points imported (a blank id and an all-zero row are left out), model
    /// points picked in the left view, mean errors computed (a gross plane error beyond 2·√2·limit left out), and the
    /// plane and elevation precision reports written from their templates.
    /// </summary>
    [Fact]
    public void CheckPointsAgainstModelAndWriteReports()
    {
        var book = CheckPointBook(
            new object[] { "P1", "路口", 500000.0, 3000000.0, 50.0 },
            new object[] { "P2", "房角", 500010.0, 3000010.0, 52.0 },
            new object[] { "", "无点号", 500015.0, 3000015.0, 51.0 },
            new object[] { "P3", "未测", 0.0, 0.0, 0.0 },
            new object[] { "P4", "井盖", 500020.0, 3000020.0, 51.0 });
        Template("/平面精度检测记录表模板.xlsx", "项目编号：$项目编号 检测方式：$检测方式 生产单位：$生产单位", "", 8);
        Template("/高程精度检测记录表模板.xlsx", "项目编号：$项目编号 数据：$项目名称 检测方式：$检测方式 单位：$单位",
            "检测点：$检测点 粗差：$粗差数量 粗差率：$粗差率 限差：$标准差 中误差：$中误差", 4);
        new DataManager().Insert(new CheckObject { Id = "d1", Name = "倾斜模型A", TaskId = "t1", Path = _root, Format = "osgb" });
        AppInfo.CurTaskId = "t1";
        AppInfo.CurTaskName = "任务一";
        AppInfo.CurDataId = "d1";
        var plane = Path.Combine(_root, "平面.xlsx");
        var elevation = Path.Combine(_root, "高程.xlsx");
        var draws = new List<string>();
        var texts = new List<string>();

        DesktopUi.Run(() =>
        {
            var uc = Screen(draws);
            DesktopUi.Expect<FrmSetting>(f =>
            {
                var edits = DesktopUi.Field<TextEdit[]>(f, "_edits");
                edits[0].EditValue = "P-2026";
                edits[1].EditValue = "野外实测";
                edits[2].EditValue = "测绘院";
                edits[3].EditValue = "m";
                DesktopUi.Field<SimpleButton>(f, "btnOk").PerformClick();
            });
            Click(uc, "btnSetting");

            PickFile(book);
            Click(uc, "btnImportExcel");
            var view = DesktopUi.Field<GridView>(uc, "gridView1");
            Assert.Equal(new[] { "P1", "P2", "P4" }, Enumerable.Range(0, view.RowCount).Select(r => $"{view.GetRowCellValue(r, "Id")}"));

            view.FocusedRowHandle = 0;
            DesktopUi.Field<BarCheckItem>(uc, "barCheckAutoJump").Checked = false;
            Click(uc, "btnStartCollect");
            Assert.Equal("停止采集", DesktopUi.Field<BarItem>(uc, "btnStartCollect").Caption);
            var picks = new[] { new[] { 500000.03, 3000000.04, 50.10 }, new[] { 500010.06, 3000010.08, 51.85 }, new[] { 500021.2, 3000021.6, 51.80 } };
            for (int r = 0; r < picks.Length; r++)
            {
                view.FocusedRowHandle = r;
                uc.CollectPointAction("模型", picks[r][0], picks[r][1], picks[r][2], 1);
            }
            uc.CollectPointAction("模型", 1, 1, 1, 3); // a pick outside the two views is ignored

            Assert.Equal(0.05, (double)view.GetRowCellValue(0, "PlaneDiff"), 6);
            Assert.Equal(-0.15, (double)view.GetRowCellValue(1, "ElevationDiff"), 6);
            Assert.Equal(2.0, (double)view.GetRowCellValue(2, "PlaneDiff"), 6);
            Assert.Equal(0.075, Convert.ToDouble(Value(uc, "txtPlaneDiff")));
            Assert.Equal(0.35, Convert.ToDouble(Value(uc, "txtElevationDiff")));

            PickFile(plane);
            DesktopUi.ExpectMessage(DialogResult.Cancel, texts);
            Click(uc, "btnExportReport");
            PickFile(elevation);
            DesktopUi.ExpectMessage(DialogResult.Cancel, texts);
            Click(uc, "btnExportElevation");
        });

        Assert.Equal(new[] { "marks:P1,P2,P4", "zoom:500000,3000000,50@1", "model:P1_M@1", "model:P2_M@1", "model:P4_M@1" }, draws);
        Assert.Equal(new[] { "平面数据导出成功，是否打开？", "高程数据导出成功，是否打开？" }, texts);

        var sheet = Sheet(plane);
        Assert.Equal("项目编号：P-2026 检测方式：野外实测 生产单位：测绘院", sheet.GetRow(1).GetCell(0).StringCellValue);
        Assert.Equal("任务一", sheet.GetRow(3).GetCell(1).StringCellValue);
        Assert.Equal("倾斜模型A", sheet.GetRow(3).GetCell(5).StringCellValue);
        Assert.Equal(500010.0, sheet.GetRow(9).GetCell(1).NumericCellValue);
        Assert.Equal(500010.06, sheet.GetRow(9).GetCell(3).NumericCellValue);
        Assert.Equal(0.1, sheet.GetRow(9).GetCell(7).NumericCellValue, 6);
        Assert.Equal(3, sheet.GetRow(10).GetCell(0).NumericCellValue);
        Assert.Equal("中误差：±0.075m", sheet.GetRow(13).GetCell(0).StringCellValue);

        sheet = Sheet(elevation);
        Assert.Equal("项目编号：P-2026 数据：倾斜模型A 检测方式：野外实测 单位：m", sheet.GetRow(1).GetCell(0).StringCellValue);
        Assert.Equal("检测点：3 粗差：1 粗差率：0.33 限差：0.5 中误差：0.350", sheet.GetRow(2).GetCell(0).StringCellValue);
        Assert.Equal(52, sheet.GetRow(9).GetCell(1).NumericCellValue);
        Assert.Equal(51.85, sheet.GetRow(9).GetCell(2).NumericCellValue);
        Assert.Equal(0.8, sheet.GetRow(10).GetCell(3).NumericCellValue, 6);
    }

    /// <summary>Saved points (the grid's text export) reopen into a fresh screen with the same figures.</summary>
    [Fact]
    public void SavedPointsReopenWithTheirFigures()
    {
        var book = CheckPointBook(new object[] { "A1", "", 100.0, 200.0, 10.0 }, new object[] { "A2", "", 110.0, 210.0, 11.0 });
        var draws = new List<string>();
        DesktopUi.Run(() =>
        {
            var uc = Screen(draws);
            PickFile(book);
            Click(uc, "btnImportExcel");
            DesktopUi.Field<GridView>(uc, "gridView1").FocusedRowHandle = 1;
            DesktopUi.Field<BarCheckItem>(uc, "barCheckAutoJump").Checked = false;
            Click(uc, "btnStartCollect");
            uc.CollectPointAction("模型", 110.3, 210.4, 11.2, 1);
            DesktopUi.ExpectMessage(DialogResult.OK);
            Click(uc, "btnSavePoint");

            var saved = Directory.GetFiles(Path.Combine(_root, "精度点备份")).Single();
            var again = Screen(draws);
            PickFile(saved);
            Click(again, "btnOpenPoint");
            var view = DesktopUi.Field<GridView>(again, "gridView1");
            Assert.Equal(2, view.RowCount);
            Assert.Equal("A2", view.GetRowCellValue(1, "Id"));
            Assert.Equal(110.3, (double)view.GetRowCellValue(1, "ModelX"), 6);
            Assert.Equal(0.5, (double)view.GetRowCellValue(1, "PlaneDiff"), 6);
            // the unmeasured point's zero difference counts in the mean
            Assert.Equal(0.25, Convert.ToDouble(Value(again, "txtPlaneDiff")));
            Assert.Equal(0.1, Convert.ToDouble(Value(again, "txtElevationDiff")));
            // opening them again and declining to overwrite keeps the points shown
            PickFile(saved);
            DesktopUi.ExpectMessage(DialogResult.Cancel);
            Click(again, "btnOpenPoint");
            Assert.Equal(2, view.RowCount);
        });
    }

    /// <summary>
    /// Picks in one view with both check and model points taken there: a pick on an empty grid adds check point IP1,
    /// the next completes its model point, the next adds IP2 (numbered on from the last id).
    /// </summary>
    [Fact]
    public void SameViewPicksAlternateCheckAndModelPoints()
    {
        var draws = new List<string>();
        DesktopUi.Run(() =>
        {
            var uc = Screen(draws);
            uc.InitCollectView(false);
            Click(uc, "btnStartCollect");
            uc.CollectPointAction("模型", 10, 20, 5, 1);
            uc.CollectPointAction("模型", 10.3, 20.4, 5.2, 1);
            uc.CollectPointAction("模型", 30, 40, 6, 1);
            var view = DesktopUi.Field<GridView>(uc, "gridView1");
            Assert.Equal(2, view.RowCount);
            Assert.Equal("IP1", view.GetRowCellValue(0, "Id"));
            Assert.Equal("IP2", view.GetRowCellValue(1, "Id"));
            Assert.Equal(0.5, (double)view.GetRowCellValue(0, "PlaneDiff"), 6);
            Assert.Equal(30.0, (double)view.GetRowCellValue(1, "CheckX"));
            Assert.Equal(0.0, (double)view.GetRowCellValue(1, "ModelX"));
        });
        Assert.Equal(new[] { "model:IP1_M@1" }, draws);
    }

    /// <summary>With "auto jump" on, a model pick moves on to the next unmeasured point and zooms to its check point.</summary>
    [Fact]
    public void AutoJumpMovesToNextUnmeasuredPoint()
    {
        var book = CheckPointBook(new object[] { "A1", "", 100.0, 200.0, 10.0 }, new object[] { "A2", "", 110.0, 210.0, 11.0 });
        var draws = new List<string>();
        DesktopUi.Run(() =>
        {
            var uc = Screen(draws);
            PickFile(book);
            Click(uc, "btnImportExcel");
            var view = DesktopUi.Field<GridView>(uc, "gridView1");
            view.FocusedRowHandle = 0;
            Click(uc, "btnStartCollect");
            uc.CollectPointAction("模型", 100.3, 200.4, 10.5, 1);
            Assert.Equal(1, view.FocusedRowHandle);
            Assert.Equal(0.5, (double)view.GetRowCellValue(0, "ElevationDiff"), 6);
        });
        Assert.Equal(new[] { "marks:A1,A2", "zoom:100,200,10@1", "model:A1_M@1", "zoom:110,210,11@1" }, draws);
    }

    /// <summary>
    /// Mean error: differences at or beyond 2·√2·limit are gross errors and left out (sign ignored); under 20 values it
    /// is the mean of the absolute values, from 20 on the root mean square; nothing gives 0.
    /// </summary>
    [Fact]
    public void MeanErrorRules()
    {
        DesktopUi.Run(() =>
        {
            var uc = new UcPrecision();
            Assert.Equal(1.4, uc.MError(new List<double> { 1.4, -1.4, 1.5, Math.Sqrt(2) }, 0.5));
            Assert.Equal(0.4, uc.MError(new List<double> { 0.3, -0.4, 0.5 }, 0.5));
            var nineteen = Enumerable.Repeat(0.3, 10).Concat(Enumerable.Repeat(0.4, 9)).ToList();
            Assert.Equal(0.347, uc.MError(nineteen, 0.5));
            var twenty = Enumerable.Repeat(0.3, 10).Concat(Enumerable.Repeat(0.4, 10)).ToList();
            Assert.Equal(0.354, uc.MError(twenty, 0.5));
            Assert.Equal(0, uc.MError(new List<double>(), 0.5));
            Assert.Equal(0, uc.MError(null, 0.5));
            Assert.Equal(0, uc.MError(new List<double> { 3 }, 0.5));
            uc.Dispose();
        });
    }

    /// <summary>Differences follow whichever coordinate is set last; an unmeasured model point gives no difference.</summary>
    [Fact]
    public void PointDifferences()
    {
        var info = new PrecisionInfo { ModelX = 3, ModelY = 4, ModelZ = 12 };
        Assert.Equal(5, info.PlaneDiff);
        Assert.Equal(12, info.ElevationDiff);
        info.CheckX = 0; info.CheckY = 0; info.CheckZ = 10;
        Assert.Equal(5, info.PlaneDiff);
        Assert.Equal(2, info.ElevationDiff);
        var unmeasured = new PrecisionInfo { CheckX = 500000, CheckY = 3000000, CheckZ = 50 };
        Assert.Equal(0, unmeasured.PlaneDiff);
        Assert.Equal(0, unmeasured.ElevationDiff);
    }
}
