using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Exporter;
using DRAMELIO.Frame.Exporter.Result;
using DRAMELIO.Frame.GeoData;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using Xunit;

// Tests of 038 (DRAMELIO.Frame.Exporter): exporting a task's findings with UcExportResult into a geodatabase (a folder
// of shapefiles in the ArcGIS stand-in), read back with the shapefile reader; exporting results and schemes to files.
public class ExportTests
{
    private readonly Findings _f = new Findings();

    /// <summary>
    /// Exports the task's findings through UcExportResult's export button into the folder, picking it in the folder
    /// dialog, and waits for the export to report that it is done; shown, when given, sees the panel once it shows.
    /// </summary>
    public static void Export(CheckTask task, string folder, bool filterByWhiteRoster = false, Action<UcExportResult> shown = null)
    {
        Directory.CreateDirectory(folder);
        var uc = new UcExportResult(task);
        var host = DesktopUi.Host(uc);
        shown?.Invoke(uc);
        DesktopUi.Field<BarCheckItem>(uc, "cbFilterByWhiteRoster").Checked = filterByWhiteRoster;
        DesktopUi.Expect<Form>(f => PickFolder(f, folder));
        var done = false;
        DesktopUi.Expect<DevExpress.XtraEditors.XtraMessageBoxForm>(f =>
        {
            Assert.Equal("导出完成！", f.Args.Text);
            f.Controls.Find("buttonOK", true).OfType<Button>().Single().PerformClick();
            done = true;
        });
        // With one data set the single export button stands in for the drop-down.
        var button = DesktopUi.Field<BarButtonItem>(uc, "btnExportAll");
        Assert.Equal(BarItemVisibility.Always, button.Visibility);
        button.PerformClick();
        Findings.WaitFor(() => done);
        host.Close();
    }

    /// <summary>Chooses the folder in the folder browser dialog and presses its OK button.</summary>
    private static void PickFolder(Form dialog, string folder)
    {
        var owner = DesktopUi.Field<FolderBrowserDialog>(dialog, "owner");
        owner.SelectedPath = folder;
        DesktopUi.Field<Button>(owner, "okButton").PerformClick();
        Assert.Equal(folder, owner.SelectedPath);
    }

    /// <summary>The features of an exported layer, read with the shapefile reader.</summary>
    public static List<IFeature> Read(string gdb, string layer) => Shapefile.ReadAllFeatures(Path.Combine(gdb, layer + ".shp")).Cast<IFeature>().ToList();

    /// <summary>Edits the exported finding with the description as a user would in a GIS program.</summary>
    public static void Edit(string gdb, string layer, string describe, params (string field, string value)[] values)
    {
        var fc = OpenData.OpenFeatureClass(gdb + "\\" + layer);
        var cursor = fc.Update(null, false);
        var described = fc.FindField("ResultDes");
        ESRI.ArcGIS.Geodatabase.IFeature found = null;
        for (var feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
        {
            if (!describe.Equals(feature.get_Value(described))) continue;
            foreach (var v in values) feature.set_Value(fc.FindField(v.field), v.value);
            cursor.UpdateFeature(feature);
            found = feature;
        }
        cursor.Flush();
        Assert.NotNull(found);
    }

    private static object Attr(IFeature feature, string name) => feature.Attributes[name];

    [Fact]
    public void ExportFindings_WritesEachGeometryTypeToItsOwnLayer()
    {
        var folder = Path.Combine(_f.Root, "导出");
        DesktopUi.Run(() => Export(_f.Task, folder));

        var gdb = Path.Combine(folder, "城区检查_意见.gdb");
        var point = Read(gdb, "错误意见_点").Single();
        Assert.Equal(new Coordinate(500010, 3000010), point.Geometry.Coordinate);
        Assert.Equal(("错误", "data.gdb", "悬挂点", "悬挂点(500010,3000010)"), (Attr(point, "ResultType"), Attr(point, "ObjectName"), Attr(point, "RuleName"), Attr(point, "ResultDes")));
        Assert.Equal(2, ((MultiPoint)Read(gdb, "错误意见_多点").Single().Geometry).NumGeometries);
        var lines = Read(gdb, "错误意见_线");
        Assert.Equal(new[] { "线自相交", "线过短" }, lines.Select(l => (string)Attr(l, "ResultDes")).OrderBy(s => s));
        Assert.Equal("警告", lines.Single(l => (string)Attr(l, "ResultDes") == "线过短").Attributes["ResultType"]);
        Assert.Equal(100, lines.Single(l => (string)Attr(l, "ResultDes") == "线自相交").Geometry.Length, 6);
        var area = Read(gdb, "错误意见_面").Single();
        Assert.Equal(200, area.Geometry.Area, 6);
        Assert.Equal("极小面", Attr(area, "RuleName"));
        // The check record table (a dBASE table here) holds the run's name/value pairs.
        Assert.Contains("检查时间", DbfNames(Path.Combine(gdb, "检查记录信息.dbf")));
        // A finding without a location goes to the layer of unlocated findings.
        Assert.Equal("图层PARCEL为空", Attr(Read(gdb, "错误意见_无定位点").Single(), "ResultDes"));
    }

    [Fact]
    public void ExportFindings_RefreshesTheProgressGridOnTheUiThread()
    {
        var offUi = 0;
        DesktopUi.Run(() => Export(_f.Task, Path.Combine(_f.Root, "导出"), shown: uc =>
        {
            var ui = Thread.CurrentThread;
            var rows = DesktopUi.Field<DevExpress.XtraGrid.GridControl>(uc, "gridControl1").Controls.OfType<DataGridView>().Single();
            rows.Invalidated += (s, e) => { if (Thread.CurrentThread != ui) Interlocked.Increment(ref offUi); };
        }));
        Assert.Equal(0, offUi);
    }

    [Fact]
    public void ExportFindingsAsPoints_ReducesLinesAndAreasToTheirCentres()
    {
        UserInfo.ExportGeometryType = EnumExportGeometryType.Point;
        var folder = Path.Combine(_f.Root, "导出");
        DesktopUi.Run(() => Export(_f.Task, folder));

        var gdb = Path.Combine(folder, "城区检查_意见.gdb");
        var points = Read(gdb, "错误意见_点").ToDictionary(p => (string)Attr(p, "ResultDes"), p => p.Geometry.Coordinate);
        Assert.Equal(new Coordinate(500050, 3000100), points["线自相交"]);
        Assert.Equal(new Coordinate(500205, 3000210), points["面积0.5小于1"]);
        Assert.Equal(4, points.Count);
        Assert.Empty(Read(gdb, "错误意见_线"));
        Assert.Empty(Read(gdb, "错误意见_面"));
        // Multipoints keep their own layer and unlocated findings stay records.
        Assert.Single(Read(gdb, "错误意见_多点"));
        Assert.Single(Read(gdb, "错误意见_无定位点"));
    }

    private static List<string> DbfNames(string dbf)
    {
        using (var reader = new NetTopologySuite.IO.Esri.Dbf.DbfReader(dbf))
            return reader.Select(r => Convert.ToString(r["Name"])).ToList();
    }

    [Fact]
    public void ExportResultsDb_WritesTheTasksResultsWithRuleAndDataNames()
    {
        var file = Path.Combine(_f.Root, "意见.db");
        ExportHelper.ExportDb(file, _f.Task.Id);

        var read = ExportHelper.GetResultData(file);
        Assert.Equal(6, read.Count);
        var area = read.Single(r => r.Id == _f.AreaFault.Id);
        Assert.Equal(("极小面", "data.gdb", "面积0.5小于1", EnumResultType.Fault), (area.RuleName, area.ObjectName, area.Describe, area.ResultType));
        Assert.Equal(_f.AreaFault.Entity, area.Entity);
    }

    [Fact]
    public void ExportResultsDbAgainIntoTheSameFile_FailsAndLeavesTheFileWritable()
    {
        var file = Path.Combine(_f.Root, "意见.db");
        ExportHelper.ExportDb(file, _f.Task.Id);
        Assert.ThrowsAny<Exception>(() => ExportHelper.ExportDb(file, _f.Task.Id));

        // The failed export's transaction is rolled back, so the file takes new rows at once.
        var manager = new ExportCheckResultManager("Data Source=" + file + ";Version=3");
        Assert.True(manager.Insert(new ExportCheckResult { Id = Findings.NewId(), TaskId = _f.Task.Id, Describe = "补充意见" }));
        Assert.Equal(7, ExportHelper.GetResultData(file).Count);
    }

    [Fact]
    public void ExportScheme_WritesTheSchemeItsRulesAndTheParametersTheyUse()
    {
        var rule = new ServerRuleManager().GetById(_f.Area.Id);
        rule.Parameter = "[{\"Name\":\"检查对象\",\"Value\":\"{\\\"PARCEL\\\":\\\"\\\"}\"},{\"Name\":\"限差\",\"Value\":\"面积限差\"},{\"Name\":\"模板\",\"Value\":\"地类模板\"}]";
        Assert.True(new ServerRuleManager().Update(rule));
        var dictionaries = new DictionaryManager();
        Assert.True(dictionaries.Insert(new CheckDictionary { Id = Findings.NewId(), Category = "参数值", Name = "面积限差", Content = "5" }));
        Assert.True(dictionaries.Insert(new CheckDictionary { Id = Findings.NewId(), Category = "模板文件", Name = "地类模板", Content = "地类.xlsx" }));
        Assert.True(dictionaries.Insert(new CheckDictionary { Id = Findings.NewId(), Category = "参数值", Name = "未用参数", Content = "1" }));
        var file = Path.Combine(_f.Root, "方案.db");

        ExportCheckRuleHelper.Export(file, new List<string> { "方案" }, isParam: true, isTemplate: false);

        var connection = "Data Source=" + file + ";Version=3";
        Assert.Equal("方案", new ExportCheckSchemeManager(connection).GetList().Single().Name);
        var rules = new ExportCheckRuleManager(connection).GetList();
        Assert.Equal(new[] { "悬挂点", "极小面", "线自相交" }, rules.Select(r => r.Name).OrderBy(n => n, StringComparer.Ordinal));
        var exported = rules.Single(r => r.Id == _f.Area.Id);
        Assert.Equal(rule.Parameter, CheckRule.GetDecryptParameter(exported.Parameter));
        // Only the dictionaries the rules name go along, and templates only when asked for.
        Assert.Equal(new[] { "面积限差" }, new ExportCheckDictionaryManager(connection).GetList().Select(d => d.Name));
    }
}
