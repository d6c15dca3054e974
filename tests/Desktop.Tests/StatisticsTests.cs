using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Tools;
using DRAMELIO.LM.Statistics;
using DRAMELIO.NC.Statistics;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NPOI.SS.UserModel;
using Xunit;

// Tests of 049 (DRAMELIO.LM.Statistics: UcSpot, spot statistics of a reviewer's error/missing data) and 051
// (DRAMELIO.NC.Statistics: FrmCheckRecord, the record of fault areas and topology findings; FrmTopologyStatistics,
// topology findings per data set against its feature count), each window driven through its buttons and its
// exported workbook read back with NPOI.
public class StatisticsTests
{
    private readonly string _root = DesktopEnv.Init(EnumProjectType.NC);

    private string Dir(string name) => Path.Combine(_root, name);

    /// <summary>Answers the save dialog with the file name and presses its save button.</summary>
    private static void SaveAs(string file) => DesktopUi.Expect<Form>(f =>
    {
        var dialog = DesktopUi.Field<FileDialog>(f, "owner");
        DesktopUi.Field<ComboBox>(dialog, "fileNameComboBox").Text = file;
        DesktopUi.Field<Button>(dialog, "openSaveButton").PerformClick();
    });

    /// <summary>The cells of the first sheet of a workbook, as text, row by row.</summary>
    private static List<List<string>> Sheet(string file)
    {
        using (var stream = File.OpenRead(file))
        {
            var sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
            return Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r).Cells.Select(c =>
                c.CellType == CellType.Numeric ? c.NumericCellValue.ToString("R") : c.StringCellValue).ToList()).ToList();
        }
    }

    private static GridView View(Control c) => DesktopUi.Field<GridView>(c, "gridView1");

    private static List<T> Rows<T>(GridView view) => Enumerable.Range(0, view.RowCount).Select(h => (T)view.GetRow(h)).ToList();

    private static string NewId() => Guid.NewGuid().ToString("N");

    private static CheckRule Rule(CheckScheme scheme, string name, string pid = "-1", bool isRule = true)
    {
        var rule = new CheckRule { Id = NewId(), Pid = pid, IsRule = isRule, SchemeId = scheme.Id, Name = name, OperatorId = NewId() };
        Assert.True(new ServerRuleManager().Insert(rule));
        return rule;
    }

    private static CheckObject Data(CheckTask task, string name, string path = null)
    {
        var data = new CheckObject { Id = NewId(), TaskId = task.Id, Name = name, Path = path ?? "" };
        Assert.True(new DataManager().Insert(data));
        return data;
    }

    /// <summary>A result row as CheckRecordWriter stores it: the location as WKB.</summary>
    private static void Result(CheckTask task, CheckRule rule, CheckObject data, EnumResultType type, Geometry location = null)
    {
        var result = new CheckResult
        {
            Id = NewId(), TaskId = task.Id, ObjectId = data.Id, RuleId = rule.Id, Describe = rule.Name, ResultType = type,
            Entity = location == null ? null : new WKBWriter().Write(location)
        };
        Assert.True(new ResultManager().Insert(result));
    }

    /// <summary>A checked task of a new scheme of this project.</summary>
    private static (CheckScheme scheme, CheckTask task) Task()
    {
        var scheme = new CheckScheme { Id = NewId(), Name = "监测方案", Project = AppInfo.ProjectType.GetDisplayName() };
        Assert.True(new ServerSchemeManager().Insert(scheme));
        var task = new CheckTask { Id = NewId(), Name = "监测检查", SchemeId = scheme.Id, TaskType = AppInfo.ProjectType, EditTime = DateTime.Now };
        Assert.True(new TaskManager().Insert(task));
        return (scheme, task);
    }

    [Fact]
    public void UcSpot_CountsTheSpotsOfEachLayerAndExportsTheRates()
    {
        // The monitoring layers of the vector data: 8 suspected new constructions, 4 farmland changes, 3 others.
        var vector = Dir("矢量.gdb");
        foreach (var (layer, count) in new[] { ("xzjs", 8), ("gdbh", 4), ("jsbh", 3) })
            NcData.Write(vector, layer, Findings.Prj, Enumerable.Range(0, count).Select(i => ((Geometry)Findings.Box(500000 + 10 * i, 3000000, 5, 5), (object)new { BSM = i })).ToArray());
        // The reviewer's spots: 0 redundant, 1 misjudged, 2 missed (100 x 100 m is over 10 mu, 50 x 50 m is not),
        // 3 wrongly drawn. xzjs: 3 missed (1 large), 2 redundant, 1 misjudged, 1 wrong; gdbh: 2 large missed,
        // 1 redundant, 3 misjudged; jsbh: 1 missed, 2 wrong; a layer outside the statistics: 1 missed.
        var spots = new List<(string layer, string type, int size)>
        {
            ("xzjs", "2", 100), ("xzjs", "2", 50), ("xzjs", "2", 50), ("xzjs", "0", 50), ("xzjs", "0", 50), ("xzjs", "1", 50), ("xzjs", "3", 50),
            ("gdbh", "2", 100), ("gdbh", "2", 100), ("gdbh", "0", 50), ("gdbh", "1", 50), ("gdbh", "1", 50), ("gdbh", "1", 50),
            ("jsbh", "2", 50), ("jsbh", "3", 50), ("jsbh", "3", 50), ("qt", "2", 100)
        };
        var errors = Dir("错漏.gdb");
        NcData.Write(errors, "TB2022", Findings.Prj, spots.Select((s, i) => ((Geometry)Findings.Box(500000, 3000000 + 200 * i, s.size, s.size), (object)new { LayerName = s.layer, FaultAreaType = s.type })).ToArray());
        var file = Dir("统计结果.xlsx");

        DesktopUi.Run(() =>
        {
            var uc = new UcSpot();
            DesktopUi.Host(uc);
            DesktopUi.Expect<FrmSelectData>(f => { f.FileNames = new List<string> { errors }; f.DialogResult = DialogResult.OK; });
            DesktopUi.Call(uc, "ReposEd_ButtonClick", null, null);
            DesktopUi.Expect<FrmSelectData>(f => { f.FileNames = new List<string> { vector }; f.DialogResult = DialogResult.OK; });
            DesktopUi.Call(uc, "RepositoryItemButtonEdit1_ButtonClick", null, null);
            Assert.Equal(errors, DesktopUi.Field<BarEditItem>(uc, "btnEditErrorMissData").EditValue);

            var texts = new List<string>();
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            DesktopUi.Field<BarButtonItem>(uc, "btnStartStatics").PerformClick();
            Assert.Equal(new[] { "图斑统计完成！" }, texts);
            Assert.Equal("TB2022", DesktopUi.Field<BarEditItem>(uc, "cbSwitchTable").EditValue);
            var view = View(uc);
            Assert.Equal("2022年TB2022遥感监测变化图斑错漏率统计表", view.ViewCaption);

            // Samples: xzjs 8 + 3 missed - 2 redundant = 9, gdbh 4 + 2 - 1 = 5, jsbh 3 + 1 = 4. From row 3 on the
            // count is the largest of the layers' counts.
            var rows = Rows<DataRowView>(view).Select(r => ((double)r["ErrorMissCount"], (double)r["SpotSum"], (double)r["ErrorRatio"])).ToList();
            Assert.Equal(new[] { (3.0, 14.0, 3 / 14.0), (2.0, 14.0, 2 / 14.0), (1.0, 4.0, 0.25), (2.0, 18.0, 2 / 18.0), (2.0, 18.0, 2 / 18.0), (3.0, 18.0, 1 - 3 / 18.0), (2.0, 18.0, 1 - 2 / 18.0) }, rows);

            SaveAs(file);
            DesktopUi.ExpectMessage(DialogResult.Cancel, texts);
            DesktopUi.Field<BarButtonItem>(uc, "btnExport").PerformClick();
            Assert.Equal("统计结果导出成功，是否查看？", texts.Last());
        });

        // Exported as shown: the visible columns, rates as percentages, standard values as bounds.
        var sheet = Sheet(file);
        Assert.Equal(new[] { "序号", "类型", "描述", "错漏数", "总数", "标准值", "错漏率" }, sheet[0]);
        Assert.Equal(new[] { "1", "漏提率", "疑似新增建设图斑漏提率", "3", "14", "< 1%", string.Format("{0:P}", 3 / 14.0) }, sheet[1]);
        Assert.Equal(new[] { "6", "正确率", "所有类型监测图斑类型判断正确率", "3", "18", "> 95%", string.Format("{0:P}", 1 - 3 / 18.0) }, sheet[6]);
        Assert.Equal(8, sheet.Count);
    }

    [Fact]
    public void UcSpot_CountsEveryErrorClassOfTheGeodatabase()
    {
        // Two classes of error spots in one geodatabase: each gets its own table to switch to.
        var errors = Dir("错漏.gdb");
        foreach (var name in new[] { "TB2022", "TB2023" })
            NcData.Write(errors, name, Findings.Prj, (Findings.Box(500000, 3000000, 50, 50), new { LayerName = "xzjs", FaultAreaType = "2" }));

        DesktopUi.Run(() =>
        {
            var uc = new UcSpot();
            DesktopUi.Host(uc);
            DesktopUi.Field<BarEditItem>(uc, "btnEditErrorMissData").EditValue = errors;
            DesktopUi.ExpectMessage(DialogResult.OK);
            DesktopUi.Field<BarButtonItem>(uc, "btnStartStatics").PerformClick();
            var tables = DesktopUi.Field<DevExpress.XtraEditors.Repository.RepositoryItemComboBox>(uc, "repositoryItemComboBox1").Items.Cast<string>();
            Assert.Equal(new[] { "TB2022", "TB2023" }, tables.OrderBy(t => t, StringComparer.Ordinal));
        });
    }

    [Fact]
    public void UcSpot_CountsTheLargeMissedSpotsOfEachLayerOfAShapefile()
    {
        // A shapefile has no area field; still each layer counts only its own missed spots over 10 mu: xzjs 1, gdbh 2,
        // a layer outside the statistics 1.
        var spots = new[] { "xzjs", "gdbh", "gdbh", "qt" };
        NcData.Write(Dir("错漏"), "TB2022", Findings.Prj, spots.Select((layer, i) => ((Geometry)Findings.Box(500000, 3000000 + 200 * i, 100, 100), (object)new { LayerName = layer, FaultAreaType = "2" })).ToArray());

        DesktopUi.Run(() =>
        {
            var uc = new UcSpot();
            DesktopUi.Host(uc);
            DesktopUi.Field<BarEditItem>(uc, "btnEditErrorMissData").EditValue = Path.Combine(Dir("错漏"), "TB2022.shp");
            DesktopUi.ExpectMessage(DialogResult.OK);
            DesktopUi.Field<BarButtonItem>(uc, "btnStartStatics").PerformClick();
            // Row 3: the largest count of large missed spots among the layers.
            Assert.Equal(2.0, (double)Rows<DataRowView>(View(uc))[3]["ErrorMissCount"]);
        });
    }

    [Fact]
    public void UcSpot_PathEditorsAreHighEnoughForTheirText()
    {
        DesktopUi.Run(() =>
        {
            var uc = DesktopUi.ShowScreen(DesktopUi.MainWindow(), "图斑统计");
            Application.DoEvents();
            foreach (var item in new[] { "btnEditErrorMissData", "btnEditVectorData" })
                foreach (var editor in DesktopUi.Field<BarEditItem>(uc, item).Editors.Cast<DevExpress.XtraEditors.TextEdit>())
                    Assert.True(editor.Height >= editor.MaskBox.PreferredHeight, $"{item}: {editor.Height} px high, {editor.MaskBox.PreferredHeight} px text");
        });
    }

    [Fact]
    public void CheckRecord_ListsFaultAreasAndTopologyFindingsOfTheCountiesAndExportsThem()
    {
        AppInfo.ConfigDir = Dir("Config") + Path.DirectorySeparatorChar;
        NcData.Config(AppInfo.ConfigDir, "SJ0101,330101,甲县", "SJ0202,330202,乙县");
        // The reviewer's fault areas of 甲县 (by code): missed (2), surplus (0) and misclassified (1).
        NcData.Layer(Dir("错漏/错漏.gdb"), "330101",
            (NcData.Box(0.01, 0.01, 0.002, 0.004), new { FaultAreaType = "1" }),
            (NcData.Box(0.02, 0.02, 0.004, 0.002), new { FaultAreaType = "2" }),
            (NcData.Box(0.03, 0.03, 0.002, 0.002), new { FaultAreaType = "0" }));
        var (scheme, task) = Task();
        var overlap = Rule(scheme, "面重叠");
        var tiny = Rule(scheme, "监测极小面");
        var other = Rule(scheme, "属性值");
        var county = Data(task, "SJ0101", _root);
        var elsewhere = Data(task, "SJ0202", _root);
        Result(task, overlap, county, EnumResultType.Fault, Findings.Box(500000, 3000000, 10, 20));
        Result(task, overlap, county, EnumResultType.Warning, Findings.Box(500000, 3000000, 1, 1));
        Result(task, tiny, county, EnumResultType.Fault, Findings.Geo.CreatePoint(new Coordinate(500100.5, 3000200.25)));
        Result(task, tiny, county, EnumResultType.Fault);
        // Findings of a county without fault areas, and of a rule that is not a topology rule, are not listed.
        Result(task, tiny, elsewhere, EnumResultType.Fault, Findings.Box(500000, 3000000, 1, 1));
        Result(task, other, county, EnumResultType.Fault, Findings.Box(500000, 3000000, 1, 1));
        var file = Dir("检查记录表.xls");

        DesktopUi.Run(() =>
        {
            Findings.Open(task);
            var form = new FrmCheckRecord { RuleNames = new List<string> { "面重叠", "监测极小面" }, PageSize = 1 };
            form.Show();
            DesktopUi.Field<BarEditItem>(form, "btnEdErrFolder").EditValue = Dir("错漏");
            var texts = new List<string>();
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            DesktopUi.Field<BarButtonItem>(form, "btnStartCal").PerformClick();
            Assert.Equal("图斑要素记录统计完成！", texts.Single());

            var rows = Rows<CheckRecord>(View(form));
            Assert.Equal(Enumerable.Range(1, 6), rows.Select(r => r.Index));
            Assert.All(rows, r => Assert.Equal(("甲县", "330101"), (r.ProvinceName, r.ProvinceCode)));
            // Fault areas first: the missed one, then the surplus and the misclassified one (both errors), with
            // their projected areas and label points.
            Assert.Equal(new[] { "遗漏", "错误", "错误" }, rows.Take(3).Select(r => r.ErrorCategory));
            Assert.Equal(1, rows[0].ErrorArea / NcData.Area(0.02, 0.02, 0.004, 0.002), 4);
            Assert.Equal(1, rows[1].ErrorArea / NcData.Area(0.03, 0.03, 0.002, 0.002), 4);
            Assert.Equal(1, rows[2].ErrorArea / NcData.Area(0.01, 0.01, 0.002, 0.004), 4);
            Assert.Equal("117.022000，30.021000", rows[0].CenterCoordinate);
            // Then the topology findings of the county, at the centre of their location.
            var expected = new[] { "面重叠 500005.000000，3000010.000000", "监测极小面 500100.500000，3000200.250000", "监测极小面 " };
            Assert.Equal(expected.OrderBy(r => r, StringComparer.Ordinal), rows.Skip(3).Select(r => r.ErrorCategory + " " + r.CenterCoordinate).OrderBy(r => r, StringComparer.Ordinal));

            SaveAs(file);
            DesktopUi.ExpectMessage(DialogResult.Cancel, texts);
            DesktopUi.Field<BarButtonItem>(form, "btnExport").PerformClick();
            Assert.Equal("图斑要素检查统计结果导出成功，是否打开？", texts.Last());
        });

        var sheet = Sheet(file);
        Assert.Equal(7, sheet.Count);
        Assert.Equal(new[] { "序号", "县级行政区名称", "县级行政区编号", "问题类型（错误/遗漏/几何拓扑问题/其它）", "几何要素几何中心位置坐标", "错漏或遗漏图斑面积" }, sheet[0].Take(6));
        Assert.Equal("遗漏", sheet[1][3]);
        Assert.Equal(1, double.Parse(sheet[1][5]) / NcData.Area(0.02, 0.02, 0.004, 0.002), 4);
    }

    [Fact]
    public void TopologyStatistics_RatesTopologyFindingsAgainstTheCountedFeaturesAndExportsThem()
    {
        var (scheme, task) = Task();
        var topology = Rule(scheme, "几何拓扑", isRule: false);
        var overlap = Rule(scheme, "面重叠", topology.Id);
        var gaps = Rule(scheme, "面裂隙", topology.Id);
        var attributes = Rule(scheme, "属性", isRule: false);
        var values = Rule(scheme, "属性值", attributes.Id);
        // Counted features: changed (TAG) or newly collected (NCC) and not farmland (DLBM 01..), in the listed classes.
        NcData.Write(Dir("甲县.gdb"), "LCPA", Findings.Prj,
            (Findings.Box(500000, 3000000, 1, 1), new { TAG = "BG", NCC = "", DLBM = "0301" }),
            (Findings.Box(500010, 3000000, 1, 1), new { TAG = "", NCC = "0420", DLBM = "0420" }),
            (Findings.Box(500020, 3000000, 1, 1), new { TAG = "", NCC = "", DLBM = "0301" }),
            (Findings.Box(500030, 3000000, 1, 1), new { TAG = "BG", NCC = "", DLBM = "0102" }));
        NcData.Write(Dir("甲县.gdb"), "ARCA", Findings.Prj,
            (Findings.Box(500000, 3000000, 1, 1), new { TAG = 1, NCC = "", DLBM = "0301" }),
            (Findings.Box(500010, 3000000, 1, 1), new { TAG = 2, NCC = "", DLBM = "0301" }));
        NcData.Write(Dir("甲县.gdb"), "OTHER", Findings.Prj, (Findings.Box(500000, 3000000, 1, 1), new { TAG = "BG", NCC = "", DLBM = "0301" }));
        NcData.Write(Dir("乙县.gdb"), "LCPA", Findings.Prj, (Findings.Box(500000, 3000000, 1, 1), new { TAG = "", NCC = "", DLBM = "0301" }));
        var first = Data(task, "甲县", Dir("甲县.gdb"));
        var second = Data(task, "乙县", Dir("乙县.gdb"));
        // 甲县: two overlaps (a warning does not count) and no gap; 乙县: one overlap, one gap; attribute findings
        // are not topology findings.
        Result(task, overlap, first, EnumResultType.Fault);
        Result(task, overlap, first, EnumResultType.Fault);
        Result(task, overlap, first, EnumResultType.Warning);
        Result(task, gaps, first, EnumResultType.Success);
        Result(task, values, first, EnumResultType.Fault);
        Result(task, overlap, second, EnumResultType.Fault);
        Result(task, gaps, second, EnumResultType.Fault);
        var file = Dir("拓扑错误统计.xls");

        DesktopUi.Run(() =>
        {
            Findings.Open(task);
            var form = new FrmTopologyStatistics();
            Assert.True(form.Visible);
            var rows = Rows<CalculationResult>(View(form)).Select(r => (r.DataName, r.ToPuCount, r.GeoCount, r.Scale)).ToList();
            // 甲县: 2 findings over 4 counted features (2 in LCPA, 2 in ARCA); 乙县 has no counted feature.
            Assert.Equal(new[] { ("甲县", "2", "4", "50.00%"), ("乙县", "2", "0", "0") }, rows);

            SaveAs(file);
            var texts = new List<string>();
            DesktopUi.ExpectMessage(DialogResult.Cancel, texts);
            DesktopUi.Field<BarButtonItem>(form, "btnExport").PerformClick();
            Assert.Equal("拓扑统计结果导出成功，是否打开？", texts.Single());
        });

        Assert.Equal(new[] { "检查数据,拓扑错误总数,几何要素总数,比例", "甲县,2,4,50.00%", "乙县,2,0,0" }, Sheet(file).Select(r => string.Join(",", r)));
    }
}
