/*
 * Builds a checked task in a fresh workspace and drives the result screens against it. Findings
 * writes a scheme with three rules, a task, one data set and six stored findings, then sets the
 * current task in AppInfo. It also offers helpers to write shapefile layers, open a task through
 * the main window, and pump the UI until a condition holds. Each ResultTests test gets its own
 * Findings, because xUnit makes a new instance for every test. The tests then use it to review,
 * filter, zoom to, delete and screenshot findings, to import and apply a white roster through
 * exports, and to fill the record document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Result;
using DRAMELIO.Frame.Tools;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NetTopologySuite.IO.Esri;
using NPOI.XWPF.UserModel;
using Xunit;

/// <summary>
/// A checked task in a fresh workspace: a scheme with three rules, one data set, and the findings the checker wrote for
/// it (CheckResult rows as CheckRecordWriter makes them: Entity = WKB of the location, ResultType Fault or Warning).
/// </summary>
public class Findings
{
    /// <summary>
    /// One factory shared by Box, the findings' stored locations and the record test's points.
    /// </summary>
    public static readonly GeometryFactory Geo = new GeometryFactory();

    /// <summary>The projection test layers are in (CGCS2000, 3-degree Gauss-Kruger, central meridian 117E).</summary>
    public const string Prj = "PROJCS[\"CGCS2000_3_Degree_GK_CM_117E\",GEOGCS[\"GCS_China_Geodetic_Coordinate_System_2000\",DATUM[\"D_China_2000\",SPHEROID[\"CGCS2000\",6378137.0,298.257222101]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Gauss_Kruger\"],PARAMETER[\"False_Easting\",500000.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",117.0],PARAMETER[\"Scale_Factor\",1.0],PARAMETER[\"Latitude_Of_Origin\",0.0],UNIT[\"Meter\",1.0]]";

    public string Root;
    public CheckTask Task;
    public CheckObject Data;
    public CheckRule Area, Node, Line;
    /// <summary>
    /// Five of the six are typed Fault and one is Warning, which is why the list's filters read 错误5
    /// and 警告1.
    /// </summary>
    public CheckResult PointFault, MultiPointFault, LineFault, AreaFault, NoPlaceFault, Warning;

    /// <summary>
    /// The ring runs from (x, y) up, across, down and back to (x, y): five coordinates, first equal
    /// to last, as a closed ring needs. For example, Box(500200, 3000200, 10, 20) has area 10 × 20
    /// = 200, the area the zoom check reads back.
    /// </summary>
    public static Polygon Box(double x, double y, double w, double h) =>
        Geo.CreatePolygon(new[] { new Coordinate(x, y), new Coordinate(x, y + h), new Coordinate(x + w, y + h), new Coordinate(x + w, y), new Coordinate(x, y) });

    public Findings()
    {
        // Must run first, since every manager below writes into the workspace this sets up and
        // AppInfo.ProjectType is read from it.
        Root = DesktopEnv.Init(EnumProjectType.Base);
        var scheme = new CheckScheme { Id = NewId(), Name = "方案", Project = AppInfo.ProjectType.ToString() };
        Assert.True(new ServerSchemeManager().Insert(scheme));
        Area = Rule(scheme, "极小面");
        Node = Rule(scheme, "悬挂点");
        Line = Rule(scheme, "线自相交");
        // The task needs the scheme's Id, the data set needs the task's Id, and Result reads the
        // Task and Data fields, so this order cannot be changed.
        Task = new CheckTask { Id = NewId(), Name = "城区检查", SchemeId = scheme.Id, TaskType = AppInfo.ProjectType, EditTime = DateTime.Now };
        Assert.True(new TaskManager().Insert(Task));
        var gdb = Path.Combine(Root, "data.gdb");
        // The data set's path is made to exist on disk before it is stored.
        Directory.CreateDirectory(gdb);
        Data = new CheckObject { Id = NewId(), TaskId = Task.Id, Name = "data.gdb", Path = gdb };
        Assert.True(new DataManager().Insert(Data));
        AppInfo.CurCheckTask = Task;
        AppInfo.CurTaskId = Task.Id;
        AppInfo.CurTaskName = Task.Name;
        // The current data set and rule are cleared, so a fixture starts with only the task
        // chosen.
        AppInfo.CurDataId = null;
        AppInfo.CurRuleId = null;

        PointFault = Result(Node, "悬挂点(500010,3000010)", Geo.CreatePoint(new Coordinate(500010, 3000010)));
        MultiPointFault = Result(Node, "两处悬挂点", Geo.CreateMultiPointFromCoords(new[] { new Coordinate(500020, 3000020), new Coordinate(500030, 3000020) }));
        LineFault = Result(Line, "线自相交", Geo.CreateLineString(new[] { new Coordinate(500000, 3000100), new Coordinate(500100, 3000100) }));
        AreaFault = Result(Area, "面积0.5小于1", Box(500200, 3000200, 10, 20));
        // A null location leaves Entity null; exports put such findings in the 错误意见_无定位点 layer.
        NoPlaceFault = Result(Area, "图层PARCEL为空", null);
        Warning = Result(Line, "线过短", Geo.CreateLineString(new[] { new Coordinate(500300, 3000300), new Coordinate(500301, 3000300) }), EnumResultType.Warning);
    }

    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens.
    /// </summary>
    public static string NewId() => Guid.NewGuid().ToString("N");

    private static CheckRule Rule(CheckScheme scheme, string name)
    {
        // Each rule gets its own random OperatorId.
        var rule = new CheckRule { Id = NewId(), Pid = "-1", IsRule = true, SchemeId = scheme.Id, Name = name, OperatorId = NewId() };
        Assert.True(new ServerRuleManager().Insert(rule));
        return rule;
    }

    /// <summary>
    /// Entity holds the location as WKB bytes, or null when there is none; the type defaults to
    /// Fault.
    /// </summary>
    private CheckResult Result(CheckRule rule, string describe, Geometry location, EnumResultType type = EnumResultType.Fault)
    {
        var result = new CheckResult
        {
            Id = NewId(), TaskId = Task.Id, ObjectId = Data.Id, RuleId = rule.Id, Describe = describe, ResultType = type,
            Entity = location == null ? null : new WKBWriter().Write(location)
        };
        Assert.True(new ResultManager().Insert(result));
        return result;
    }

    /// <summary>Writes one shapefile layer into a folder (a geodatabase folder in the ArcGIS stand-in).</summary>
    public static void Layer(string folder, string name, params (Geometry shape, object attrs)[] features)
    {
        // Does nothing if the folder exists, so several layers can go into one folder, as the
        // record test does with 错漏.gdb.
        Directory.CreateDirectory(folder);
        var list = features.Select(f =>
        {
            var table = new AttributesTable();
            // Each public property of the anonymous object becomes a field of the same name. For
            // example, new { ID = 1 } gives field ID with value 1.
            foreach (var p in f.attrs.GetType().GetProperties()) table.Add(p.Name, p.GetValue(f.attrs));
            return (IFeature)new Feature(f.shape, table);
        }).ToList();
        // The Prj text is written with the layer as its projection.
        Shapefile.WriteAllFeatures(list, Path.Combine(folder, name + ".shp"), projection: Prj);
    }

    /// <summary>Opens the task as the user does: the main window's 任务列表, the task chosen, 打开任务 pressed. Returns the main window.</summary>
    public static Form Open(CheckTask task)
    {
        var main = DesktopUi.MainWindow();
        // ShowScreen returns the control shown for the 任务列表 entry; the cast fails if it is not a
        // UcTaskList.
        var list = (DRAMELIO.Frame.Task.UcTaskList)DesktopUi.ShowScreen(main, "任务列表");
        Focus(list, task);
        DesktopUi.Field<BarButtonItem>(list, "btnOpenTask").PerformClick();
        return main;
    }

    /// <summary>Chooses the task's row in the task list.</summary>
    public static void Focus(DRAMELIO.Frame.Task.UcTaskList list, CheckTask task)
    {
        var view = DesktopUi.Field<DevExpress.XtraGrid.Views.Base.ColumnView>(list, "winViewTask");
        // Single throws if the task is missing from the list or shown twice, so a failure here
        // means the task list did not load it once.
        view.FocusedRowHandle = Enumerable.Range(0, view.RowCount).Single(h => ((CheckTask)view.GetRow(h)).Id == task.Id);
    }

    /// <summary>Waits on the UI thread (windows keep running) until the condition holds.</summary>
    public static void WaitFor(Func<bool> done, int seconds = 30)
    {
        // The condition is checked before each wait, so a condition that already holds returns at
        // once.
        var until = DateTime.Now.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.Now > until) throw new TimeoutException("condition not met in time");
            // DoEvents lets queued window messages run on this same thread, so the work being
            // waited on can advance; the 20 ms sleep keeps the loop from spinning.
            Application.DoEvents();
            System.Threading.Thread.Sleep(20);
        }
    }
}

// Tests of 042 (DRAMELIO.Frame.Result): reviewing a checked task's findings in UcResultList, white-rostering findings
// with FrmWhiteRoster, and the record document written through the Aspose stand-in.
public class ResultTests
{
    private readonly Findings _f = new Findings();

    /// <summary>
    /// Reads the grid view through the control's private gridView1 field.
    /// </summary>
    private static GridView View(Control c) => DesktopUi.Field<GridView>(c, "gridView1");

    /// <summary>
    /// Reads rows by handle 0 to RowCount − 1, so it sees only the rows the current filter leaves.
    /// </summary>
    private static List<CheckResult> Rows(GridView view) => Enumerable.Range(0, view.RowCount).Select(h => (CheckResult)view.GetRow(h)).ToList();

    /// <summary>
    /// Gives −1 when the finding is not shown; otherwise the index equals the row handle, because
    /// Rows is read in handle order.
    /// </summary>
    private static int Handle(GridView view, CheckResult result) => Rows(view).FindIndex(r => r.Id == result.Id);

    [Fact]
    public void ReviewFindings_ShowsFiltersZoomsToAndDeletesTheTasksFindings()
    {
        DesktopUi.Run(() =>
        {
            Findings.Open(_f.Task);   // its scheme's rules are what the rule tree is updated from
            var list = new UcResultList();
            DesktopUi.Host(list);
            list.LoadCheckObject(_f.Data);
            var view = View(list);

            var rows = Rows(view);
            // Six rows: the five faults and the one warning, NoPlaceFault included even though it
            // has no location.
            Assert.Equal(6, rows.Count);
            Assert.Equal("极小面", rows.Single(r => r.Id == _f.AreaFault.Id).RuleName);
            Assert.All(rows, r => Assert.Equal("data.gdb", r.ObjectName));
            Assert.Equal("错误", rows.Single(r => r.Id == _f.LineFault.Id).ResultTypeName);
            Assert.Equal("警告", rows.Single(r => r.Id == _f.Warning.Id).ResultTypeName);
            Assert.Equal("错误5", DesktopUi.Field<BarItem>(list, "btnErrorFilter").Caption);
            Assert.Equal("警告1", DesktopUi.Field<BarItem>(list, "btnWaringFilter").Caption);

            // Choosing a rule (as the rule tree does) shows only its findings until the filter is cleared,
            // also after a rule without findings emptied the list.
            var none = new CheckRule { Id = Guid.NewGuid().ToString("N"), Name = "无意见" };
            // A rule with no stored findings empties the list, which checks that an empty result
            // is shown as empty rather than as unfiltered.
            list.FilterByRule(none);
            Assert.Equal(0, view.RowCount);
            list.FilterByRule(_f.Line);
            // The Line rule owns LineFault and the warning. The ordinal sort makes the comparison
            // independent of grid order.
            Assert.Equal(new[] { "线自相交", "线过短" }, Rows(view).Select(r => r.Describe).OrderBy(d => d, StringComparer.Ordinal));
            list.FilterByRule(none);
            DesktopUi.Field<BarButtonItem>(list, "btnClearFilter").PerformClick();
            Assert.Equal(6, view.RowCount);

            // Zooming to a finding opens the map with its data and hands over the stored location.
            var zoomed = new List<ESRI.ArcGIS.Geometry.IGeometry>();
            var opened = new List<CheckObject>();
            list.ZoomToEntiiesEvent += g => zoomed.AddRange(g);
            list.OpenDataEvent += o => opened.AddRange(o);
            // Clearing first leaves only the one finding selected, so zoom and delete act on
            // exactly one row.
            view.ClearSelection();
            view.SelectRow(Handle(view, _f.AreaFault));
            DesktopUi.Field<BarButtonItem>(list, "btnZoomToObj").PerformClick();
            Assert.Equal(_f.Data.Path, opened.Single().Path);
            // 200 is the 10 × 20 box of AreaFault, which shows the stored WKB reached the map as
            // the same polygon.
            Assert.Equal(200, ((ESRI.ArcGIS.Geometry.IArea)zoomed.Single()).Area, 6);

            // Deleting the selected finding asks first, then removes it from the database and the grid.
            view.ClearSelection();
            view.SelectRow(Handle(view, _f.Warning));
            var texts = new List<string>();
            // Answers the confirmation with OK and records its text; it is registered before the
            // click that raises it.
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            DesktopUi.Field<BarButtonItem>(list, "btnDeleteReord").PerformClick();
            Assert.Equal(new[] { "是否删除选中的1条记录？" }, texts);
            Assert.Null(new ResultManager().GetById(_f.Warning.Id));
            // Five of the six findings remain in the database.
            Assert.Equal(5, new ResultManager().Count(r => r.TaskId == _f.Task.Id));
            Assert.DoesNotContain(Rows(view), r => r.Id == _f.Warning.Id);
            // The warning filter's count follows the deletion, going from 1 to 0.
            Assert.Equal("警告0", DesktopUi.Field<BarItem>(list, "btnWaringFilter").Caption);
        });
    }

    [Fact]
    public void CutImage_SavesTheDraggedScreenAreaToTheFocusedFinding()
    {
        DesktopUi.Run(() =>
        {
            var list = new UcResultList();
            DesktopUi.Host(list);
            list.LoadCheckObject(_f.Data);
            var view = View(list);
            view.FocusedRowHandle = Handle(view, _f.LineFault);

            DesktopUi.Field<BarButtonItem>(list, "btnCutImg").PerformClick();
            var shot = Application.OpenForms.OfType<FrmScreenshot>().Single();
            // A left drag from (10, 20) to (50, 40) marks a 40 × 20 pixel area, the size checked
            // on the saved image.
            DesktopUi.Call(shot, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 20, 0));
            DesktopUi.Call(shot, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 50, 40, 0));
            DesktopUi.Call(shot, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 50, 40, 0));

            var saved = new ResultManager().GetById(_f.LineFault.Id);
            using (var image = DRAMELIO.Frame.Utility.Helper.ImageHelper.ReadImage(saved.Img))
                Assert.Equal(new System.Drawing.Size(40, 20), image.Size);
            Assert.Equal(0, Rows(view).Single(r => r.Id == _f.LineFault.Id).Image);
            // Only the focused finding gets an image; AreaFault's Img stays null.
            Assert.Null(new ResultManager().GetById(_f.AreaFault.Id).Img);
        });
    }

    [Fact]
    public void WhiteRosterAFinding_ImportsTheMarkedFindingAndTheExportThenLeavesItOut()
    {
        // Two separate folders keep the second export from landing on the first one's files.
        var first = Path.Combine(_f.Root, "导出1");
        var second = Path.Combine(_f.Root, "导出2");
        DesktopUi.Run(() =>
        {
            ExportTests.Export(_f.Task, first);
            // The user marks the line finding in the exported geodatabase as white-rostered, with a note.
            var gdb = Path.Combine(first, "城区检查_意见.gdb");
            // Types the line finding 白名单 and gives it a note, the two things an import needs.
            ExportTests.Edit(gdb, "错误意见_线", "线自相交", ("ResultType", "白名单"), ("WhiteRoster", "已核实，属实地情况"));
            // The area finding is marked 是 but keeps its type, so the import leaves it out.
            ExportTests.Edit(gdb, "错误意见_面", "面积0.5小于1", ("WhiteRoster", "是"));

            var form = new FrmWhiteRoster();
            form.Show();
            Application.DoEvents();
            // The handler for the file dialog is registered before the click that opens it.
            DesktopUi.Expect<FrmSelectData>(f => { f.FileName = gdb; f.DialogResult = DialogResult.OK; });
            DesktopUi.Field<BarButtonItem>(form, "btnImport").PerformClick();

            // Only the finding typed 白名单 and noted is taken in; the area finding keeps its type and stays out.
            var saved = new WhiteRosterManager().GetList(w => w.TaskId == _f.Task.Id).Single();
            // One tuple compares all five copied fields at once.
            Assert.Equal(("data.gdb", "线自相交", "线自相交", "已核实，属实地情况", "城区检查"), (saved.ObjectName, saved.RuleName, saved.ResultDes, saved.Remark, saved.TaskName));
            Assert.Equal(saved.Id, ((List<WhiteRoster>)DesktopUi.Field<GridControl>(form, "gridControl1").DataSource).Single().Id);
            form.Close();

            // Exported again with the white-roster filter, the roster's finding is left out and the rest stay.
            ExportTests.Export(_f.Task, second, filterByWhiteRoster: true);
            var again = Path.Combine(second, "城区检查_意见.gdb");
            // With LineFault filtered out, the one feature still in the line layer is the other
            // line finding.
            Assert.Empty(ExportTests.Read(again, "错误意见_线").Where(f => (string)f.Attributes["ResultDes"] == "线自相交"));
            Assert.Single(ExportTests.Read(again, "错误意见_线"));
            Assert.Single(ExportTests.Read(again, "错误意见_面"));
        });
    }

    [Fact]
    public void WhiteRosterAWholeExportPage_TheFindingsOnLaterPagesAreStillExported()
    {
        // The data set's findings are a full page (2000) of one white-rostered finding, then one finding that is not.
        Assert.True(new ResultManager().Delete(r => r.TaskId == _f.Task.Id));
        // Two thousand findings with no location, all matching the roster entry below by rule and
        // description.
        var rostered = Enumerable.Range(0, 2000).Select(i => new CheckResult
        {
            Id = Findings.NewId(), TaskId = _f.Task.Id, ObjectId = _f.Data.Id, RuleId = _f.Line.Id, Describe = "线自相交", ResultType = EnumResultType.Fault
        }).ToList();
        Assert.True(new ResultManager().Insert(rostered));
        // Written after the page of rostered findings, under a different rule, so the roster does
        // not match it.
        var later = new CheckResult
        {
            Id = Findings.NewId(), TaskId = _f.Task.Id, ObjectId = _f.Data.Id, RuleId = _f.Node.Id, Describe = "悬挂点(500010,3000010)", ResultType = EnumResultType.Fault,
            Entity = new WKBWriter().Write(Findings.Geo.CreatePoint(new Coordinate(500010, 3000010)))
        };
        Assert.True(new ResultManager().Insert(later));
        Assert.True(new WhiteRosterManager().Insert(new WhiteRoster
        {
            Id = Findings.NewId(), TaskId = _f.Task.Id, TaskName = _f.Task.Name, ObjectName = _f.Data.Name, RuleId = _f.Line.Id, RuleName = "线自相交", ResultDes = "线自相交"
        }));

        var folder = Path.Combine(_f.Root, "导出");
        DesktopUi.Run(() => ExportTests.Export(_f.Task, folder, filterByWhiteRoster: true));
        var gdb = Path.Combine(folder, "城区检查_意见.gdb");
        // The point after the first full page is still exported.
        Assert.Equal("悬挂点(500010,3000010)", ExportTests.Read(gdb, "错误意见_点").Single().Attributes["ResultDes"]);
        // The no-location layer is empty, so all 2000 rostered findings were left out.
        Assert.Empty(ExportTests.Read(gdb, "错误意见_无定位点"));
    }

    [Fact]
    public void WhiteRosterImport_TakesOnlyRowsTypedWhiteRosterWithANote()
    {
        // Every column is a string column, as ImportData reads them.
        var table = new DataTable();
        foreach (var c in new[] { "ResultType", "ObjectName", "RuleName", "ResultDes", "WhiteRoster" }) table.Columns.Add(c);
        table.Rows.Add("白名单", "a.gdb", "极小面", "面积过小", " 已核实 ");
        table.Rows.Add("白名单", "a.gdb", "极小面", "面积过小2", "是");
        table.Rows.Add("白名单", "a.gdb", "极小面", "面积过小3", "TRUE");
        table.Rows.Add("白名单", "a.gdb", "极小面", "面积过小4", "  ");
        // A blank note (row 4) and a row typed 错误 (row 5) are both expected to be skipped.
        table.Rows.Add("错误", "a.gdb", "极小面", "面积过小5", "已核实");
        var list = new List<WhiteRoster>();
        DesktopUi.Run(() => new FrmWhiteRoster().ImportData(list, table, "t1", "任务"));
        Assert.Equal(new[] { "面积过小", "面积过小2", "面积过小3" }, list.Select(w => w.ResultDes));
        // The note is trimmed; a plain yes (是/true) marks the row but leaves no note.
        Assert.Equal(new[] { "已核实", "", "" }, list.Select(w => w.Remark));
        Assert.All(list, w => Assert.Equal(("t1", "任务", "a.gdb", "极小面"), (w.TaskId, w.TaskName, w.ObjectName, w.RuleName)));
    }

    [Fact]
    public void RecordDocument_FillsOneTemplatePagePerSixteenFindings()
    {
        var faults = Path.Combine(_f.Root, "错漏.gdb");
        // Seventeen points, the i-th at (500000 + i, 3000000 + i) with Result 意见(i + 1). At
        // sixteen findings a page, that makes two pages, the second holding one finding.
        var features = Enumerable.Range(0, 17).Select(i => ((Geometry)Geo(i), (object)new { Code = "3301", Name = "城区", Layer = "DLTB", Fault = "错误", Result = "意见" + (i + 1) })).ToArray();
        Findings.Layer(faults, "错漏点", features);
        // A second layer without the finding fields goes in the same folder. Row 7 of the second
        // page being empty shows it adds no finding.
        Findings.Layer(faults, "其他", (Findings.Box(0, 0, 1, 1), new { Code = "x" }));
        var template = Path.Combine(_f.Root, "检查记录表.docx");
        WriteTemplate(template);
        var output = Path.Combine(_f.Root, "记录");
        Directory.CreateDirectory(output);

        var doc = new RecordDocument(template, new List<string> { faults });
        // The findings are read before the report is generated from them.
        doc.GetResultInfos();
        doc.GenerateReport(output);

        var file = Directory.GetFiles(output).Single();
        // The name carries today's date as yyyyMMdd.
        Assert.Equal("检查记录表_错漏" + DateTime.Now.ToString("yyyyMMdd") + ".docx", Path.GetFileName(file));
        using (var stream = File.OpenRead(file))
        {
            var read = new XWPFDocument(stream);
            // One template table is filled per page: ceil(17 / 16) = 2.
            Assert.Equal(2, read.Tables.Count);
            var pages = read.Paragraphs.Select(p => p.Text).Where(t => t.StartsWith("第")).ToList();
            Assert.Equal(new[] { "第1页 共2页", "第2页 共2页" }, pages);
            var row = read.Tables[0].Rows[6];
            // Row 6 is the first finding row; its coordinates are written with four decimals.
            Assert.Equal(new[] { "1", "500000.0000", "3000000.0000", "意见1" }, row.GetTableCells().Select(c => c.GetText()));
            // Row 21 = 6 + 15 holds the page's sixteenth and last finding.
            Assert.Equal("16", read.Tables[0].Rows[21].GetCell(0).GetText());
            Assert.Equal(new[] { "17", "500016.0000", "3000016.0000", "意见17" }, read.Tables[1].Rows[6].GetTableCells().Select(c => c.GetText()));
            Assert.Equal("", read.Tables[1].Rows[7].GetCell(0).GetText());
        }
    }

    /// <summary>
    /// Point i of the record test, one metre east and north of point i − 1.
    /// </summary>
    private static Point Geo(int i) => Findings.Geo.CreatePoint(new Coordinate(500000 + i, 3000000 + i));

    /// <summary>A record-table template: a page line with $n/$t and a table whose finding rows start at row 6.</summary>
    private static void WriteTemplate(string path)
    {
        var doc = new XWPFDocument();
        doc.CreateParagraph().CreateRun().SetText("第$n页 共$t页");
        // With finding rows from 6 to 21, the 22-row table holds exactly sixteen findings.
        var table = doc.CreateTable(22, 4);
        table.GetRow(0).GetCell(0).SetText("序号");
        using (var stream = File.Create(path)) doc.Write(stream);
    }
}
