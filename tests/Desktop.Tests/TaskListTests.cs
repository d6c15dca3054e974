/*
 * Each test seeds the user database through TaskManager, DataManager, ResultManager and
 * ServerSchemeManager, then builds UcTaskList or UcNewTask inside DesktopUi.Run, hosts it and
 * presses its private buttons, which are found by field name. Dialogs and message boxes that a
 * press opens are answered beforehand with DesktopUi.Expect and ExpectMessage, queued in the order
 * they are to appear. The assertions then read the database again and the grid's bound list, so
 * what the screen shows and what is stored are checked together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.EventArgs;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Task;
using DRAMELIO.Frame.Tools;
using Xunit;

// Tests of 044 (DRAMELIO.Frame.Task): listing, creating, opening, editing and deleting check tasks through UcTaskList
// and UcNewTask, checked against the rows saved in the user database.
public class TaskListTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own root from
    /// DesktopEnv.Init, and MakeFolder creates its folders under that root.
    /// </summary>
    private readonly string _root = DesktopEnv.Init(EnumProjectType.Base);

    /// <summary>
    /// The task gets a fresh 32-hex-digit id and one CheckObject per path, named after the path's
    /// last segment. Without a type it takes the current AppInfo.ProjectType, so it is listed;
    /// EnumProjectType.NC makes a task the list must hide. Callers must pass schemeId and type
    /// positionally to reach dataPaths.
    /// </summary>
    private CheckTask SaveTask(string name, DateTime editTime, string schemeId = null, EnumProjectType? type = null, params string[] dataPaths)
    {
        var task = new CheckTask { Id = Guid.NewGuid().ToString("N"), Name = name, EditTime = editTime, SchemeId = schemeId, TaskType = type ?? AppInfo.ProjectType };
        Assert.True(new TaskManager().Insert(task));
        foreach (var path in dataPaths)
            Assert.True(new DataManager().Insert(new CheckObject { Id = Guid.NewGuid().ToString("N"), TaskId = task.Id, Name = Path.GetFileName(path), Path = path }));
        return task;
    }

    private string SaveScheme()
    {
        // The scheme's Project is the current project's display name; tasks open without the
        // delete prompt only when their scheme exists.
        var scheme = new CheckScheme { Id = Guid.NewGuid().ToString("N"), Name = "方案", Project = AppInfo.ProjectType.GetDisplayName() };
        Assert.True(new ServerSchemeManager().Insert(scheme));
        return scheme.Id;
    }

    private string MakeFolder(string name)
    {
        var path = Path.Combine(_root, name);
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>
    /// The cast assumes that UcTaskList binds its grid to a List&lt;CheckTask&gt;.
    /// </summary>
    private static List<CheckTask> Listed(UcTaskList list) => (List<CheckTask>)DesktopUi.Field<GridControl>(list, "gridTask").DataSource;

    /// <summary>
    /// The list's buttons are bar items and the new-task control's buttons are SimpleButtons.
    /// PerformClick runs the handler at once, so any expected message must be queued first.
    /// </summary>
    private static void Press(UcTaskList list, string button) => DesktopUi.Field<BarButtonItem>(list, button).PerformClick();

    private static void Press(UcNewTask uc, string button) => DesktopUi.Field<SimpleButton>(uc, button).PerformClick();

    [Fact]
    public void ListTasks_ShowsThisProjectsTasksGroupedByEditTime()
    {
        SaveTask("今天", DateTime.Now);
        SaveTask("昨天", DateTime.Now.AddHours(-25));
        SaveTask("三天前", DateTime.Now.AddDays(-3));
        SaveTask("十天前", DateTime.Now.AddDays(-10));
        SaveTask("一月前", DateTime.Now.AddDays(-30));
        // This task is of the other project and must not appear in the list.
        SaveTask("他类", DateTime.Now, type: EnumProjectType.NC);
        DesktopUi.Run(() =>
        {
            var list = new UcTaskList();
            DesktopUi.Host(list);
            var tasks = Listed(list);
            // The tasks are listed newest first, one in each time group, and the NC task is left
            // out.
            Assert.Equal(new[] { "今天", "昨天", "三天前", "十天前", "一月前" }, tasks.Select(t => t.Name));
            Assert.Equal(new[] { "今天", "昨天", "本周", "上周", "以前" }, tasks.Select(t => t.GroupName));
            // GroupIndex numbers the groups 1 to 5 in the order they are shown.
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, tasks.Select(t => t.GroupIndex));
            Assert.All(tasks, t => Assert.NotNull(t.Image));
        });
    }

    [Fact]
    public void CreateTask_SavesTheTaskAndTheDataPickedWithFrmSelectData()
    {
        var data = MakeFolder("数据");
        Directory.CreateDirectory(Path.Combine(data, "城市.gdb"));
        File.WriteAllText(Path.Combine(data, "道路.shp"), "x");
        var schemeId = SaveScheme();
        DesktopUi.Run(() =>
        {
            var uc = new UcNewTask(schemeId);
            var host = DesktopUi.Host(uc);
            // The handler is queued before btnAddData, because that click opens FrmSelectData
            // modally.
            DesktopUi.Expect<FrmSelectData>(f =>
            {
                var view = DesktopUi.Field<GridView>(f, "gridListView");
                // The dialog opens where the last one was left; go to the data folder first.
                DesktopUi.Field<BreadCrumbEdit>(f, "editBreadCrumb").Path = data;
                // Every row is selected, then the row-click handler is raised directly with a
                // single left click on row 0, so the dialog takes the selection as its picked
                // files.
                for (var h = 0; h < view.RowCount; h++) view.SelectRow(h);
                DesktopUi.Call(f, "GridListView_RowClick", view, new RowClickEventArgs(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), 0));
                DesktopUi.Field<SimpleButton>(f, "btnOk").PerformClick();
            });
            Press(uc, "btnAddData");
            DesktopUi.Field<TextEdit>(uc, "txtName").EditValue = " 新任务 ";
            Press(uc, "btnOk");
            Assert.Equal(DialogResult.OK, host.DialogResult);

            var saved = new TaskManager().GetList().Single();
            Assert.Equal("新任务", saved.Name);
            Assert.Equal(EnumProjectType.Base, saved.TaskType);
            // CurCheckTask carries the id under which the task was saved.
            Assert.Equal(uc.CurCheckTask.Id, saved.Id);
            // The ordinal sort makes the order of the compared paths fixed.
            var objects = new DataManager().GetList(s => s.TaskId == saved.Id).OrderBy(s => s.Path, StringComparer.Ordinal).ToList();
            Assert.Equal(new[] { Path.Combine(data, "城市.gdb"), Path.Combine(data, "道路.shp") }, objects.Select(o => o.Path));
            Assert.Equal(new[] { "gdb", "shp" }, objects.Select(o => o.Format));

            // The new task is in the list.
            var list = new UcTaskList();
            DesktopUi.Host(list);
            Assert.Equal("新任务", Listed(list).Single().Name);
        });
    }

    [Fact]
    public void CreateTask_RefusesNoDataABlankNameAndATakenName()
    {
        var data = MakeFolder("数据");
        SaveTask("已有", DateTime.Now);
        DesktopUi.Run(() =>
        {
            var uc = new UcNewTask();
            DesktopUi.Host(uc);
            var texts = new List<string>();
            // The first press has no data and gets one warning, answered OK.
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Press(uc, "btnOk");

            // The object is added straight to the grid's bound list and the view is refreshed,
            // which bypasses FrmSelectData; the next press then fails on the blank name.
            var objects = (List<CheckObject>)DesktopUi.Field<GridControl>(uc, "gridData").DataSource;
            objects.Add(new CheckObject { Id = Guid.NewGuid().ToString("N"), Name = "数据", Path = data });
            DesktopUi.Field<GridView>(uc, "gvData").RefreshData();
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Press(uc, "btnOk");

            DesktopUi.Field<TextEdit>(uc, "txtName").EditValue = "已有";
            // A taken name raises two prompts in this order: an offer to open the existing task
            // (declined with Cancel), then the rename warning.
            DesktopUi.ExpectMessage(DialogResult.Cancel, texts);
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Press(uc, "btnOk");

            Assert.Equal(new[] { "请选择需要检查数据!", "任务名称不能为空!", "任务'已有'已存在！是否打开？", "已存在名称为'已有'的任务，请重新命名！" }, texts);
            Assert.Equal(new[] { "已有" }, new TaskManager().GetList().Select(t => t.Name));
            Assert.Empty(new DataManager().GetList());
        });
    }

    [Fact]
    public void OpenTask_RaisesTaskOpenedAndClosesTheHost()
    {
        // The task has an existing scheme and an existing folder, so opening it passes both
        // checks.
        var task = SaveTask("任务", DateTime.Now, SaveScheme(), null, MakeFolder("数据"));
        DesktopUi.Run(() =>
        {
            var list = new UcTaskList();
            var host = DesktopUi.Host(list);
            TaskOpenedEventArgs opened = null;
            list.TaskOpenedEvent += (s, e) => opened = e;
            Findings.Focus(list, task);
            Press(list, "btnOpenTask");
            Assert.Equal(task.Id, opened.CheckTask.Id);
            Assert.Equal(DialogResult.OK, host.DialogResult);
        });
    }

    [Fact]
    public void OpenTask_WarnsOfMissingDataAndOffersToDeleteATaskWithoutScheme()
    {
        var missing = SaveTask("缺数据", DateTime.Now, SaveScheme(), null, Path.Combine(_root, "不存在.shp"));
        var orphan = SaveTask("无方案", DateTime.Now.AddMinutes(-1), "没有这个方案", null, MakeFolder("数据"));
        Assert.True(new ResultManager().Insert(new CheckResult { Id = Guid.NewGuid().ToString("N"), TaskId = orphan.Id }));
        DesktopUi.Run(() =>
        {
            var list = new UcTaskList();
            DesktopUi.Host(list);
            var texts = new List<string>();
            // The missing-data warning is answered OK; the TaskOpenedEvent handler is attached
            // only afterwards, so only the second press is watched.
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Findings.Focus(list, missing);
            Press(list, "btnOpenTask");

            TaskOpenedEventArgs opened = null;
            list.TaskOpenedEvent += (s, e) => opened = e;
            // Yes at the prompt deletes the task without a scheme.
            DesktopUi.ExpectMessage(DialogResult.Yes, texts);
            Findings.Focus(list, orphan);
            Press(list, "btnOpenTask");
            // The task deleted at the prompt is not opened.
            Assert.Null(opened);

            Assert.Equal(new[] { "数据源中有1个数据不存在，请在数据列表中修复！", "该任务的方案不存在，是否删除此任务？" }, texts);
            Assert.Equal(new[] { "缺数据" }, new TaskManager().GetList().Select(t => t.Name));
            // The deletion also removes the task's data rows and its result, and the list is
            // refreshed.
            Assert.Empty(new DataManager().GetList(s => s.TaskId == orphan.Id));
            Assert.Empty(new ResultManager().GetList());
            Assert.Equal(new[] { "缺数据" }, Listed(list).Select(t => t.Name));
        });
    }

    [Fact]
    public void EditTask_RenamesTheTaskAndReplacesItsData()
    {
        var data = MakeFolder("数据");
        var task = SaveTask("旧名", DateTime.Now.AddDays(-3), SaveScheme(), null, data, MakeFolder("其它"));
        var result = new CheckResult { Id = Guid.NewGuid().ToString("N"), TaskId = task.Id, ObjectId = new DataManager().GetList(s => s.Path == data).Single().Id };
        Assert.True(new ResultManager().Insert(result));
        DesktopUi.Run(() =>
        {
            var list = new UcTaskList();
            DesktopUi.Host(list);
            // Editing opens an XtraForm that holds a UcNewTask. Its answers are queued before
            // btnEditTask is pressed: one message for the removal and one for saving.
            DesktopUi.Expect<XtraForm>(f =>
            {
                var uc = f.Controls.OfType<UcNewTask>().Single();
                var view = DesktopUi.Field<GridView>(uc, "gvData");
                view.SelectRow(Enumerable.Range(0, view.RowCount).Single(h => ((CheckObject)view.GetRow(h)).Path == data));
                DesktopUi.ExpectMessage(DialogResult.OK);
                Press(uc, "btnRemove");
                DesktopUi.Field<TextEdit>(uc, "txtName").EditValue = "新名";
                DesktopUi.ExpectMessage(DialogResult.OK);
                Press(uc, "btnOk");
            });
            Findings.Focus(list, task);
            Press(list, "btnEditTask");

            Assert.Equal("新名", new TaskManager().GetList().Single().Name);
            Assert.Equal(new[] { Path.Combine(_root, "其它") }, new DataManager().GetList(s => s.TaskId == task.Id).Select(o => o.Path));
            Assert.Empty(new ResultManager().GetList());
            // Saving the edit moves the task, created three days earlier, into the "今天" group.
            Assert.Equal("今天", Listed(list).Single().GroupName);
        });
    }

    [Fact]
    public void DeleteTask_RemovesTheTaskItsDataAndResults_OnlyWhenConfirmed()
    {
        var keep = SaveTask("保留", DateTime.Now, null, null, MakeFolder("数据"));
        var gone = SaveTask("删除", DateTime.Now.AddMinutes(-1), null, null, MakeFolder("数据2"));
        // Each task has a result, so the test can check that only the deleted task's result goes.
        Assert.True(new ResultManager().Insert(new CheckResult { Id = Guid.NewGuid().ToString("N"), TaskId = gone.Id }));
        Assert.True(new ResultManager().Insert(new CheckResult { Id = Guid.NewGuid().ToString("N"), TaskId = keep.Id }));
        DesktopUi.Run(() =>
        {
            var list = new UcTaskList();
            DesktopUi.Host(list);
            // Cancel at the confirmation leaves both tasks in place.
            DesktopUi.ExpectMessage(DialogResult.Cancel);
            Findings.Focus(list, gone);
            Press(list, "btnDeleteTask");
            Assert.Equal(2, new TaskManager().GetList().Count);

            DesktopUi.ExpectMessage(DialogResult.OK);
            Findings.Focus(list, gone);
            Press(list, "btnDeleteTask");
            Assert.Equal(new[] { "保留" }, new TaskManager().GetList().Select(t => t.Name));
            // Only the kept task's data and result remain.
            Assert.Equal(new[] { keep.Id }, new DataManager().GetList().Select(o => o.TaskId));
            Assert.Equal(new[] { keep.Id }, new ResultManager().GetList().Select(r => r.TaskId));
            Assert.Equal(new[] { "保留" }, Listed(list).Select(t => t.Name));
        });
    }

    [Fact]
    public void DeleteAllTasks_EmptiesThisProjectsTasks()
    {
        SaveTask("一", DateTime.Now, null, null, MakeFolder("数据"));
        SaveTask("他类", DateTime.Now, null, EnumProjectType.NC);
        DesktopUi.Run(() =>
        {
            var list = new UcTaskList();
            DesktopUi.Host(list);
            DesktopUi.ExpectMessage(DialogResult.OK);
            Press(list, "btnDeleteAllTask");
            // The other project's task, not listed here, stays.
            Assert.Equal(new[] { "他类" }, new TaskManager().GetList().Select(t => t.Name));
            Assert.Empty(new DataManager().GetList());
            Assert.Empty(Listed(list));
        });
    }
}
