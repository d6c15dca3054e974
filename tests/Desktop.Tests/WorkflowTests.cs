/*
 * Drives the main window as a user would. Each test builds its data under the root DesktopEnv.Init
 * gives and opens MainWindow inside DesktopUi.Run. It reaches a screen or command by its caption
 * and answers the dialogs that step opens with handlers registered through DesktopUi.Expect before
 * the click that opens them. OpenTask, Finding and Gdb write schemes, tasks, check objects,
 * findings and geodatabases straight through the managers, so the screens have something to show.
 * The asserts then read back the database or the written files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.WinExplorer;
using DevExpress.XtraNavBar;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.EventArgs;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Result;
using DRAMELIO.Frame.Scheme;
using DRAMELIO.Frame.Task;
using DRAMELIO.Frame.Tools;
using DRAMELIO.Frame.Tools.SelectDataUtil;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NPOI.XWPF.UserModel;
using Xunit;
using static DesktopUi;

// A new user's check workflow from the main window (141 FrmMain), behind the licence check: a new task, a scheme made
// with the rights the start gives, each data set's findings, white-roster import, template export, the map of a task
// and the TS record report, each through FrmMain's own command or screen.
public class WorkflowTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own root from
    /// DesktopEnv.Init.
    /// </summary>
    private readonly string _root = DesktopEnv.Init();

    /// <summary>A task of this project (and its scheme) with the data sets, opened in the main window as the task list opens it.</summary>
    private List<CheckObject> OpenTask(Form main, params string[] paths)
    {
        // The scheme carries the running project's display name, and the task points at it by
        // SchemeId.
        var scheme = new CheckScheme { Id = Findings.NewId(), Name = "方案", Project = AppInfo.ProjectType.GetDisplayName() };
        Assert.True(new ServerSchemeManager().Insert(scheme));
        var task = new CheckTask { Id = Findings.NewId(), Name = "城区", SchemeId = scheme.Id, TaskType = AppInfo.ProjectType, EditTime = DateTime.Now };
        Assert.True(new TaskManager().Insert(task));
        // There is one check object per path, named by its file name. The list keeps the order of
        // the paths, so callers use data[0] for the first one.
        var data = paths.Select(p => new CheckObject { Id = Findings.NewId(), TaskId = task.Id, Name = Path.GetFileName(p), Path = p }).ToList();
        Assert.True(new DataManager().Insert(data));
        // The main window's own handler for the task-opened event is called with the task and null
        // mouse arguments.
        DesktopUi.Call(main, "UcTaskList_TaskOpenedEvent", null, new TaskOpenedEventArgs(task, (MouseEventArgs)null));
        return data;
    }

    private static CheckResult Finding(CheckObject data, string describe, Geometry location, EnumResultType type = EnumResultType.Fault)
    {
        // Each finding gets its own rule id and belongs to the data set's task and object. With no
        // location, Entity stays null, which the report test uses to get a row without
        // coordinates.
        var result = new CheckResult
        {
            Id = Findings.NewId(), TaskId = data.TaskId, ObjectId = data.Id, RuleId = Findings.NewId(), Describe = describe, ResultType = type,
            Entity = location == null ? null : new WKBWriter().Write(location)
        };
        Assert.True(new ResultManager().Insert(result));
        return result;
    }

    private string Gdb(string name)
    {
        var gdb = Path.Combine(_root, name);
        // Every geodatabase gets one PARCEL layer with a single 10 by 10 box, so each data set the
        // tests open holds one feature.
        Findings.Layer(gdb, "PARCEL", (Findings.Box(500000, 3000000, 10, 10), new { DLMC = "水田" }));
        return gdb;
    }

    [Fact]
    public void NewTask_IsSavedWithTheProjectsSchemeAndShownInTheOpenTaskList()
    {
        // The scheme is stored before the dialog runs, and the new task is expected to take its
        // id, as the SchemeId check shows.
        var scheme = new CheckScheme { Id = Findings.NewId(), Name = "方案", Project = AppInfo.ProjectType.GetDisplayName() };
        Assert.True(new ServerSchemeManager().Insert(scheme));
        var shp = Path.Combine(_root, "道路.shp");
        File.WriteAllText(shp, "x");
        DesktopUi.Run(() =>
        {
            var main = MainWindow();
            var list = (UcTaskList)ShowScreen(main, "任务列表");
            // The new-task dialog's handler is registered before the command opens it. Inside, the
            // file picker is answered before btnAddData opens it, then the name is set and OK
            // pressed.
            DesktopUi.Expect<XtraForm>(f =>
            {
                var uc = f.Controls.OfType<UcNewTask>().Single();
                DesktopUi.Expect<FrmSelectData>(s => { s.FileNames = new List<string> { shp }; s.DialogResult = DialogResult.OK; });
                DesktopUi.Field<SimpleButton>(uc, "btnAddData").PerformClick();
                DesktopUi.Field<TextEdit>(uc, "txtName").EditValue = "新任务";
                DesktopUi.Field<SimpleButton>(uc, "btnOk").PerformClick();
            });
            Command(main, "新建任务");

            // Single proves the command saved exactly one task. The task list screen, shown before
            // the command, now lists it too.
            var task = new TaskManager().GetList().Single();
            Assert.Equal(("新任务", scheme.Id), (task.Name, task.SchemeId));
            Assert.Equal(shp, new DataManager().GetList(d => d.TaskId == task.Id).Single().Path);
            Assert.Equal(task.Id, ((List<CheckTask>)DesktopUi.Field<GridControl>(list, "gridTask").DataSource).Single().Id);
        });
    }

    [Fact]
    public void Scheme_IsMadeWithTheRightsTheStartGives()
    {
        DesktopUi.Run(() =>
        {
            // Program.Main gives these rights after LicenseManager.CheckLic has passed.
            AppInfo.PermissionType = EnumPermissionType.Write | EnumPermissionType.Modify | EnumPermissionType.OnlyPermission;
            var uc = (UcScheme)ShowScreen(MainWindow(), "检查方案");
            DesktopUi.Expect<XtraForm>(f =>
            {
                var newScheme = f.Controls.OfType<UcNewScheme>().Single();
                DesktopUi.Field<TextEdit>(newScheme, "txtName").EditValue = "道路方案";
                DesktopUi.Field<SimpleButton>(newScheme, "btnOk").PerformClick();
            });
            // The look-up's AddNewValue handler is called directly with empty arguments, and the
            // new-scheme dialog answered above supplies the name.
            DesktopUi.Call(uc, "RepSearchLookUpScheme_AddNewValue", null, new DevExpress.XtraEditors.Controls.AddNewValueEventArgs());
            // The category name comes from an input box, whose OK button is found by its control
            // name and pressed.
            DesktopUi.Expect<XtraInputBoxForm>(f =>
            {
                f.Editor.EditValue = "几何";
                f.Controls.Find("buttonOK", true).OfType<Button>().Single().PerformClick();
            });
            DesktopUi.Field<BarButtonItem>(uc, "btnAddCategory").PerformClick();

            // The category is read back as the scheme's only rule row, named 几何.
            var scheme = new ServerSchemeManager().GetList().Single();
            Assert.Equal("道路方案", scheme.Name);
            Assert.Equal("几何", new ServerRuleManager().GetList(r => r.SchemeId == scheme.Id).Single().Name);
        });
    }

    [Fact]
    public void Findings_OfEachDataSetOfTheTask_AreReached()
    {
        DesktopUi.Run(() =>
        {
            var main = MainWindow();
            // Each of the two data sets has a finding of its own, so the shown row tells which set
            // the list is on.
            var data = OpenTask(main, Gdb("一区.gdb"), Gdb("二区.gdb"));
            Finding(data[0], "一区面积过小", Findings.Box(500000, 3000000, 1, 1));
            Finding(data[1], "二区悬挂点", Findings.Geo.CreatePoint(new Coordinate(500010, 3000010)));
            var list = (UcResultList)ShowScreen(main, "检查意见");
            var view = DesktopUi.Field<GridView>(list, "gridView1");
            Func<string> shown = () => ((CheckResult)view.GetRow(0)).Describe;
            Assert.Equal((1, "一区面积过小"), (view.RowCount, shown()));

            // The data look-up opens on the first data set, so only 一区's finding is listed.
            // Setting EditValue to the second set's id brings up 二区's.
            var cbxData = list.Controls.OfType<LookUpEdit>().Single();
            Assert.Equal("一区.gdb", cbxData.Text);
            cbxData.EditValue = data[1].Id;
            Assert.Equal((1, "二区悬挂点"), (view.RowCount, shown()));
        });
    }

    [Fact]
    public void WhiteRoster_ImportPicksTheExportedGeodatabaseInTheDialog()
    {
        // Findings gives a root and a task that already has findings. Export writes the task's
        // opinion geodatabase into the folder, and Edit marks its 线自相交 line finding as
        // white-roster with the remark 已核实.
        var f = new Findings();
        var folder = Path.Combine(f.Root, "导出");
        DesktopUi.Run(() =>
        {
            ExportTests.Export(f.Task, folder);
            ExportTests.Edit(Path.Combine(folder, "城区检查_意见.gdb"), "错误意见_线", "线自相交", ("ResultType", "白名单"), ("WhiteRoster", "已核实"));
            DesktopUi.Expect<FrmWhiteRoster>(roster =>
            {
                // The picker is driven step by step: browse to the folder, pick the geodatabase's
                // row by file name (Single fails on none or two), fire the row-click handler and
                // press OK.
                DesktopUi.Expect<FrmSelectData>(s =>
                {
                    DesktopUi.Field<BreadCrumbEdit>(s, "editBreadCrumb").Path = folder;
                    var view = DesktopUi.Field<GridView>(s, "gridListView");
                    var gdb = Enumerable.Range(0, view.RowCount).Single(h => Path.GetFileName(((FileSystemEntry)view.GetRow(h)).Path) == "城区检查_意见.gdb");
                    view.SelectRow(gdb);
                    DesktopUi.Call(s, "GridListView_RowClick", view, new RowClickEventArgs(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), gdb));
                    DesktopUi.Field<SimpleButton>(s, "btnOk").PerformClick();
                });
                DesktopUi.Field<BarButtonItem>(roster, "btnImport").PerformClick();
                roster.Close();
            });
            Command(MainWindow(), "白名单");
            // The roster holds exactly one entry, carrying the edited finding's description and
            // remark.
            Assert.Equal(("线自相交", "已核实"), new WhiteRosterManager().GetList().Select(w => (w.ResultDes, w.Remark)).Single());
        });
    }

    [Fact]
    public void Template_ExportCopiesAGeodatabaseTemplateFolder()
    {
        // The path ends with a separator, as other tests join AppInfo.TemplateDir and a file name
        // by plain concatenation.
        AppInfo.TemplateDir = Directory.CreateDirectory(Path.Combine(_root, "模板")).FullName + Path.DirectorySeparatorChar;
        var gdb = Gdb("样例.gdb");
        var target = Directory.CreateDirectory(Path.Combine(_root, "导出")).FullName;
        DesktopUi.Run(() =>
        {
            var uc = ShowScreen(MainWindow(), "模板管理");
            DesktopUi.Expect<FrmSelectData>(f => { f.FileNames = new List<string> { gdb }; f.DialogResult = DialogResult.OK; });
            DesktopUi.Field<BarButtonItem>(uc, "btnImport").PerformClick();
            // Export works on the selected template, and the one just imported is row 0.
            DesktopUi.Field<WinExplorerView>(uc, "winExplorerView1").SelectRow(0);
            // The folder browser runs inside a Form whose owner field holds the
            // FolderBrowserDialog. Its path is set there and its OK button pressed.
            DesktopUi.Expect<Form>(f =>
            {
                var owner = DesktopUi.Field<FolderBrowserDialog>(f, "owner");
                owner.SelectedPath = target;
                DesktopUi.Field<Button>(owner, "okButton").PerformClick();
            });
            var texts = new List<string>();
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            DesktopUi.Field<BarButtonItem>(uc, "btnExport").PerformClick();

            Assert.Equal("导出模板成功!", texts.Single());
            // The exported folder is named after the geodatabase and must hold the same file
            // names, compared after sorting.
            Assert.Equal(Directory.GetFiles(gdb).Select(Path.GetFileName).OrderBy(n => n), Directory.GetFiles(Path.Combine(target, "样例.gdb")).Select(Path.GetFileName).OrderBy(n => n));
        });
    }

    [Fact]
    public void Map_ShowsEveryDataSetOfTheTask()
    {
        DesktopUi.Run(() =>
        {
            var main = MainWindow();
            OpenTask(main, Gdb("一区.gdb"), Gdb("二区.gdb"));
            // Layers are named after the data sets' file names and are sorted before the
            // comparison, so the order the map adds them in does not matter.
            var map = DesktopUi.Field<ESRI.ArcGIS.Controls.AxMapControl>(ShowScreen(main, "地图"), "axMapControl1").Map;
            Assert.Equal(new[] { "一区.gdb", "二区.gdb" }, Enumerable.Range(0, map.LayerCount).Select(i => map.get_Layer(i).Name).OrderBy(n => n, StringComparer.Ordinal));
        });
    }

    [Fact]
    public void Report_WritesAnUnlocatedFindingAndLeavesOutThePassedRule()
    {
        // The template table has a header, one record row and a trailing 结论 row. The report puts
        // one row per written finding in place of the record row.
        var doc = new XWPFDocument();
        var table = doc.CreateTable(3, 4);
        table.GetRow(0).GetCell(0).SetText("序号");
        table.GetRow(2).GetCell(0).SetText("结论");
        var template = Path.Combine(_root, "模板.docx");
        using (var fs = File.Create(template)) doc.Write(fs);
        var saved = Path.Combine(_root, "记录表.docx");
        DesktopUi.Run(() =>
        {
            var main = MainWindow();
            var data = OpenTask(main, Gdb("一区.gdb"))[0];
            Finding(data, "字段DLMC为空", null);
            // A Success finding is stored as well, and the three rows read back show that it is
            // not written.
            Finding(data, "没有错误。", null, EnumResultType.Success);
            // Two file dialogs are answered in order of registration: first the template to open,
            // then the path to save. Each is answered by typing the name and pressing the
            // open/save button.
            foreach (var file in new[] { template, saved })
                DesktopUi.Expect<Form>(f =>
                {
                    var dialog = DesktopUi.Field<FileDialog>(f, "owner");
                    DesktopUi.Field<ComboBox>(dialog, "fileNameComboBox").Text = file;
                    DesktopUi.Field<Button>(dialog, "openSaveButton").PerformClick();
                });
            Command(main, "检查与验收记录表");
        });
        XWPFDocument report;
        using (var fs = File.OpenRead(saved)) report = new XWPFDocument(fs);
        var rows = report.Tables[0].Rows.Select(r => r.GetTableCells().Select(c => c.GetText()).ToArray()).ToList();
        Assert.Equal(3, rows.Count);
        // The single record row numbers the finding 1, and with no location both coordinate cells
        // read 0.
        Assert.Equal(new[] { "1", "0", "0", "字段DLMC为空" }, rows[1]);
    }
}
