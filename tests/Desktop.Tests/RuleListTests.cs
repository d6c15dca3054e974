using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Business;
using DRAMELIO.Frame.Check;
using DRAMELIO.Frame.Run;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using Xunit;

// Tests of 034's UcRuleList: choosing rules and starting a check. As ar.exe the check ends at the engine licence
// refusal, which the list shows as the task's error; behind the licence the checker's own Program.Execute runs in
// the process (as the list's single-thread mode does) and the list follows its JSON lines.
public class RuleListTests : IDisposable
{
    private const string Prj = "PROJCS[\"CGCS2000_3_Degree_GK_CM_117E\",GEOGCS[\"GCS_China_Geodetic_Coordinate_System_2000\",DATUM[\"D_China_2000\",SPHEROID[\"CGCS2000\",6378137.0,298.257222101]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Gauss_Kruger\"],PARAMETER[\"False_Easting\",500000.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",117.0],PARAMETER[\"Scale_Factor\",1.0],PARAMETER[\"Latitude_Of_Origin\",0.0],UNIT[\"Meter\",1.0]]";

    [DllImport("__Internal")]
    private static extern int mono_runtime_set_main_args(int argc, string[] argv);

    private readonly string[] _args = Environment.GetCommandLineArgs();
    private readonly string _root;
    private readonly CheckTask _task;
    private readonly List<CheckObject> _objects;

    public RuleListTests()
    {
        // The program finds ar.exe in its own folder (AppInfo.ApplicationDir = Application.StartupPath, from the
        // process's program path). Under dotnet test that is the test host's folder, so the program path is set to
        // the test assembly in bin/, as it is for the installed program, and restored afterwards.
        mono_runtime_set_main_args(1, new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Desktop.Tests.dll") });
        _root = DesktopEnv.Init();
        SchemeTests.UseOperators();
        var gdb = Path.Combine(_root, "data.gdb");
        Directory.CreateDirectory(gdb);
        var geo = new GeometryFactory();
        Polygon Box(double x, double w) => geo.CreatePolygon(new[] { new Coordinate(x, 3000000), new Coordinate(x, 3000000 + w), new Coordinate(x + w, 3000000 + w), new Coordinate(x + w, 3000000), new Coordinate(x, 3000000) });
        Shapefile.WriteAllFeatures(new List<IFeature>
        {
            new Feature(Box(500000, 2), new AttributesTable { { "ID", 1 } }),
            new Feature(Box(500100, 10), new AttributesTable { { "ID", 2 } })
        }, Path.Combine(gdb, "PARCEL.shp"), projection: Prj);
        var scheme = SchemeTests.SaveScheme("方案", ("极小面", "[{\"Name\":\"CheckObject\",\"Value\":\"{\\\"PARCEL\\\":\\\"\\\"}\"},{\"Name\":\"MinValue\",\"Value\":10.0}]"));
        _task = new CheckTask { Id = Guid.NewGuid().ToString("N"), Name = "任务", SchemeId = scheme.Id, TaskType = AppInfo.ProjectType, EditTime = DateTime.Now };
        Assert.True(new TaskManager().Insert(_task));
        _objects = new List<CheckObject> { new CheckObject { Id = Guid.NewGuid().ToString("N"), TaskId = _task.Id, Name = "data.gdb", Path = gdb } };
        Assert.True(new DataManager().Insert(_objects[0]));
        AppInfo.CurCheckTask = _task;
        AppInfo.CurTaskId = _task.Id;
        AppInfo.CurDataId = _objects[0].Id;
    }

    public void Dispose() => mono_runtime_set_main_args(_args.Length, _args);

    private static TreeListNode RuleNode(UcRuleList list) =>
        DesktopUi.Field<TreeList>(list, "treeRules").GetNodeList().Single(n => (n.Tag as CheckRule)?.IsRule == true);

    [Fact]
    public void StartCheck_AsArExe_EndsAtTheLicenceRefusalShownAsTheTasksError()
    {
        var started = DateTime.Now;
        DesktopUi.Run(() =>
        {
            var list = new UcRuleList();
            DesktopUi.Host(list);
            list.RefreshDataSource(_task);
            // The main window starts the check it is asked for, on the data of the task.
            var states = new List<EnumTaskState>();
            list.CheckStateChangedEvent += (s, e) =>
            {
                states.Add(e.TaskState);
                if (e.TaskState == EnumTaskState.WaitCheck) list.StartCheck(_objects, _objects, e.CheckRules);
            };
            var texts = new List<string>();
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            var btnCheck = DesktopUi.Field<BarButtonItem>(list, "btnCheck");
            btnCheck.PerformClick();
            Assert.True(list.IsRunning);
            Assert.Equal("停止检查", btnCheck.Caption);
            for (var until = DateTime.Now.AddSeconds(30); texts.Count == 0 && DateTime.Now < until; Thread.Sleep(20)) Application.DoEvents();

            Assert.Equal(new[] { "检查失败，请检查日志!" }, texts);
            Assert.Equal(new[] { (int)EnumTaskState.WaitCheck, (int)EnumTaskState.CompleteCheck }, states.Select(t => (int)t));
            Assert.False(list.IsRunning);
            Assert.Equal("启动检查", btnCheck.Caption);
            // The task file the checker was given names the task, its data and the chosen rule.
            var tasks = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DRAMELIO", "Tasks");
            var taskFile = Directory.GetFiles(tasks, "*.json").Select(File.ReadAllText).Single(t => t.Contains(_task.Id));
            Assert.Contains(_objects[0].Path.Replace("\\", "\\\\"), taskFile);
            Assert.Contains("极小面", taskFile);
            // The checker's refusal went to the program's log.
            var log = File.ReadAllText(Path.Combine(AppInfo.ApplicationDir, "日志", started.ToString("yyyy-MM-dd") + ".log"));
            Assert.Contains("[FATAL] Fatal - 检查器执行异常,原因The ArcGIS Engine licence was refused", log);
            Assert.Empty(new ResultManager().GetList(r => r.TaskId == _task.Id));
        });
    }

    /// <summary>
    /// Before a check, each rule naming a global parameter that is not set is left out, also when an earlier rule
    /// named the same parameter; continuing (继续, then 确定) checks the rest.
    /// </summary>
    [Fact]
    public void StartCheck_LeavesOutEveryRuleWhoseGlobalParameterIsNotSet()
    {
        foreach (var (name, content) in new[] { ("参数A", ""), ("参数B", ""), ("参数C", ""), ("参数D", "5") })
            Assert.True(new DictionaryManager().Insert(new CheckDictionary { Id = Guid.NewGuid().ToString("N"), Category = "参数值", Name = name, Content = content }));
        var rules = new[] { "参数A", "参数B", "参数C", "参数C", "参数D" }
            .Select(p => new CheckRule { Id = Guid.NewGuid().ToString("N"), Parameter = CheckRule.GetEncryptParameter("[{\"Name\":\"MinValue\",\"Value\":\"" + p + "\"}]") }).ToList();
        List<CheckRule> kept = null;
        DesktopUi.Run(() =>
        {
            var texts = new List<string>();
            DesktopUi.ExpectMessage(DialogResult.Ignore, texts);
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Assert.True(new UcRuleList().CheckParameter(rules, out kept));
            Assert.Contains("参数A、<br>参数B、<br>参数C", texts[0]);
        });
        Assert.Equal(new[] { rules[4] }, kept);
    }

    [Fact]
    public void Check_BehindTheLicence_ListFollowsTheCheckersLinesAndMarksTheRuleChecked()
    {
        DesktopUi.Run(() =>
        {
            var list = new UcRuleList();
            DesktopUi.Host(list);
            list.RefreshDataSource(_task);
            Assert.Equal(1, RuleNode(list).StateImageIndex);
            var states = new List<EnumTaskState>();
            list.CheckStateChangedEvent += (s, e) => states.Add(e.TaskState);

            // The rules the list hands to the checker, run by the checker's own Execute on a thread of its own (as in the
            // list's single-thread mode); each JSON line reaches the list's output handler on the window's thread, as
            // the lines of ar.exe do.
            var info = new CheckInfo(AppInfo.ProjectType, _task.Id) { CheckObject = _objects[0], CheckRules = list.GetSelectRules(), AllCheckObject = _objects };
            var read = typeof(UcRuleList).GetMethod("ReadStdOutputAction", BindingFlags.Instance | BindingFlags.NonPublic);
            Program.MessageEventHandler handler = line => list.Invoke(new Action(() => read.Invoke(list, new object[] { line })));
            var texts = new List<string>();
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            var checker = new Thread(() =>
            {
                Program.IsSingleThread = true;
                Program.MessageEvent += handler;
                try
                {
                    typeof(Program).GetMethod("Execute", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { info });
                }
                finally
                {
                    Program.MessageEvent -= handler;
                    Program.IsSingleThread = false;
                }
            });
            checker.SetApartmentState(ApartmentState.STA);
            checker.Start();
            for (var until = DateTime.Now.AddSeconds(30); checker.IsAlive && DateTime.Now < until; Thread.Sleep(20)) Application.DoEvents();

            Assert.StartsWith("检查完成,用时", texts.Single());
            Assert.Equal(new[] { (int)EnumTaskState.Checking, (int)EnumTaskState.CompleteCheck }, states.Select(t => (int)t));
            var rule = (CheckRule)RuleNode(list).Tag;
            var faults = new ResultManager().GetList(r => r.TaskId == _task.Id && r.RuleId == rule.Id && r.ResultType == EnumResultType.Fault);
            Assert.Single(faults);
            // The rule is shown as checked with findings.
            Assert.Equal(5, RuleNode(list).StateImageIndex);
        });
    }
}
