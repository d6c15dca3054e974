/*
 * Drives the RT data view and result list controls on the UI thread through DesktopUi, after
 * tasks, data, rules and results are saved through the managers into the environment
 * DesktopEnv.Init prepares. The data test attaches the view's load, close and visibility events to
 * local lists and a set. It then reads tree cell values and calls private handlers by name, to
 * trace how checks and cell clicks change those cells. The results test saves results of several
 * severities, including one with an unsaved rule and object, a debug result and another task's
 * result. It then reads grid rows, filter captions and group rows through filtering and grouping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.RT.Data;
using DRAMELIO.RT.OsgData.Entity;
using DRAMELIO.RT.Result;
using Xunit;

// Real-scene 3D (RT) jobs through the real controls: view an RT task's data (053 UcDataView, the data tree by category
// with its show/left/right state cells) and list its results (057 UcResultList, the results grid and severity counts).
public class RtDataResultTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own RT root from
    /// DesktopEnv.Init, and every file the tests create goes under it.
    /// </summary>
    private readonly string _root = DesktopEnv.Init(EnumProjectType.RT);

    private static string NewId() => Guid.NewGuid().ToString("N");

    /// <summary>
    /// Writes one character so the path exists on disk; only the file's existence matters to the
    /// controls here.
    /// </summary>
    private string Touch(string name) { var p = Path.Combine(_root, name); File.WriteAllText(p, "x"); return p; }

    /// <summary>
    /// Saves a task of the current project type, then one data row per (name, path) pair in the
    /// given order, failing the test if any insert returns false; any name order in the tree
    /// therefore comes from the control.
    /// </summary>
    private static CheckTask SaveTask(string schemeId, params (string name, string path)[] data)
    {
        var task = new CheckTask { Id = NewId(), Name = "实景任务", SchemeId = schemeId, EditTime = DateTime.Now, TaskType = AppInfo.ProjectType };
        Assert.True(new TaskManager().Insert(task));
        foreach (var d in data)
            Assert.True(new DataManager().Insert(new CheckObject { Id = NewId(), TaskId = task.Id, Name = d.name, Path = d.path }));
        return task;
    }

    /// <summary>Cell values of a node: name text, then the visible, left and right state codes.</summary>
    private static string Cells(TreeListNode n, TreeList tree) =>
        n.GetDisplayText(0) + "|" + string.Join(",", Enumerable.Range(1, 3).Select(i => n.GetValue(tree.Columns[i])));

    /// <summary>
    /// Five data of four file kinds are saved out of name order, and one is never created, so the
    /// tree has to sort them, place them by kind and cope with the missing file.
    /// </summary>
    [Fact]
    public void ViewRtTaskData()
    {
        var road = Touch("A道路.shp");
        var model = Touch("B模型.obj");
        var cloud = Touch("C点云.las");
        var cad = Touch("D图纸.dwg");
        // Only a path: no file is written, so this is the data whose check must be refused.
        var missing = Path.Combine(_root, "E缺失.shp");
        var task = SaveTask(null, ("D图纸", cad), ("B模型", model), ("E缺失", missing), ("A道路", road), ("C点云", cloud));
        var loads = new List<(string paths, int scene)>();
        var closes = new List<(string name, int scene)>();
        // LayerIsVisibleEvent answers from this set, so only A道路 in scene 1 and B模型 in scene 2
        // report visible.
        var shown = new HashSet<(string, int)> { ("A道路", 1), ("B模型", 2) };
        DesktopUi.Run(() =>
        {
            var uc = new UcDataView();
            // Each load records its infos' keys joined with ';' and the scene, and returns an
            // empty layer list so no real layer is built.
            uc.LoadDataEvent += (infos, zoom, scene) => { loads.Add((string.Join(";", infos.Keys), scene)); return new List<IOsgLayer>(); };
            uc.CloseCheckObjectEvent += (name, path, scene) => closes.Add((name, scene));
            uc.LayerIsVisibleEvent = (name, scene) => shown.Contains((name, scene));
            DesktopUi.Host(uc);
            // The handlers are attached before this call because building the tree already loads
            // data, recorded as the (road, 1) entry asserted below.
            uc.RefreshDataSource(task);
            var tree = DesktopUi.Field<TreeList>(uc, "treeDataList");

            // category roots (annotation hidden), data sorted by name under its category, the first one shown and loaded
            Assert.Equal(new[] { "三维模型", "矢量数据", "标注信息", "点云数据", "影像数据" }, tree.Nodes.Select(n => n.Tag));
            Assert.False(tree.Nodes[2].Visible);
            Assert.Equal(new[] { "B模型|2,1,1" }, tree.Nodes[0].Nodes.Select(n => Cells(n, tree)));
            // Names come out sorted under the vector root: A道路 with cells 1,2,1, D图纸 with -1 in
            // its last cell, and the missing E缺失 listed like the rest.
            Assert.Equal(new[] { "A道路|1,2,1", "D图纸|2,1,-1", "E缺失|2,1,1" }, tree.Nodes[1].Nodes.Select(n => Cells(n, tree)));
            Assert.Equal(new[] { "C点云|2,1,1" }, tree.Nodes[3].Nodes.Select(n => Cells(n, tree)));
            // Exactly one load happened, for the road's path alone in scene 1; the other data wait
            // for a click.
            Assert.Equal(new[] { (road, 1) }, loads);

            // data whose file is missing cannot be checked; existing data can
            var missingNode = tree.FindNode(n => (n.Tag as CheckObject)?.Path == missing);
            // The args start at Unchecked with Checked requested; the handler, called by name,
            // keeps State at Unchecked for the missing file but lets the road's check through.
            var check = new CheckNodeEventArgs(missingNode, CheckState.Unchecked, CheckState.Checked);
            DesktopUi.Call(uc, "TreeDataList_BeforeCheckNode", tree, check);
            Assert.Equal(CheckState.Unchecked, check.State);
            var roadNode = tree.FindNode(n => (n.Tag as CheckObject)?.Path == road);
            check = new CheckNodeEventArgs(roadNode, CheckState.Unchecked, CheckState.Checked);
            DesktopUi.Call(uc, "TreeDataList_BeforeCheckNode", tree, check);
            Assert.Equal(CheckState.Checked, check.State);

            // the show cell of the (hidden) drawing shows it in the left scene, a second click closes it there
            var cadNode = tree.FindNode(n => (n.Tag as CheckObject)?.Path == cad);
            tree.FocusedNode = cadNode;
            var colVisible = DesktopUi.Field<TreeListColumn>(uc, "colVisible");
            var click = new DevExpress.XtraTreeList.RowCellClickEventArgs(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), cadNode, colVisible);
            DesktopUi.Call(uc, "TreeDataList_RowCellClick", tree, click);
            // First click: 2,1,-1 becomes 1,3,-1 and a load of the drawing's path in scene 1 is
            // recorded; the second click gives 2,4,-1 and exactly one close of D图纸 in scene 1.
            Assert.Equal("D图纸|1,3,-1", Cells(cadNode, tree));
            Assert.Equal((cad, 1), loads.Last());
            DesktopUi.Call(uc, "TreeDataList_RowCellClick", tree, click);
            Assert.Equal("D图纸|2,4,-1", Cells(cadNode, tree));
            Assert.Equal(("D图纸", 1), Assert.Single(closes));

            // in child-view mode the left and right cells follow what each scene shows
            uc.ShowChildView = true;
            Assert.Equal("A道路|1,2,1", Cells(roadNode, tree));
            Assert.Equal("B模型|2,1,2", Cells(tree.Nodes[0].Nodes[0], tree));
            Assert.Equal("D图纸|2,-1,-1", Cells(cadNode, tree));
            // its left cell closes the drawing in the left scene, a second click shows it there again
            var left = new DevExpress.XtraTreeList.RowCellClickEventArgs(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), cadNode, DesktopUi.Field<TreeListColumn>(uc, "colLeftOpen"));
            // First left-cell click: 2,-1,-1 becomes 2,4,-1; the second gives 1,3,-1 and another
            // load of the drawing in scene 1, the same states the show cell produced.
            DesktopUi.Call(uc, "TreeDataList_RowCellClick", tree, left);
            Assert.Equal("D图纸|2,4,-1", Cells(cadNode, tree));
            DesktopUi.Call(uc, "TreeDataList_RowCellClick", tree, left);
            Assert.Equal("D图纸|1,3,-1", Cells(cadNode, tree));
            Assert.Equal((cad, 1), loads.Last());
            // All five data come back, the missing one included; both sides are sorted because the
            // control's order is not asserted.
            Assert.Equal(new[] { "D图纸", "B模型", "E缺失", "A道路", "C点云" }.OrderBy(s => s), uc.GetAllObject().Select(o => o.Name).OrderBy(s => s));
        });
    }

    /// <summary>
    /// The debug result and the other task's result must stay out of the list, and the result with
    /// fresh rule and object ids must show under fallback names.
    /// </summary>
    [Fact]
    public void ListRtResults()
    {
        var schemeId = NewId();
        // Saves a rule under the shared scheme with new ids on each call, and returns it so
        // results can point at its id.
        CheckRule Rule(string name)
        {
            var rule = new CheckRule { Id = NewId(), Pid = "-1", IsRule = true, SchemeId = schemeId, Name = name, OperatorId = NewId() };
            Assert.True(new ServerRuleManager().Insert(rule));
            return rule;
        }
        var texture = Rule("纹理检查");
        var hole = Rule("模型破洞");
        var task = SaveTask(schemeId, ("模型A", Touch("模型A.obj")));
        // A second task with no data; its result must not reach the first task's list.
        var other = SaveTask(schemeId);
        // Single fails the test unless the first task has exactly one data row; its id is the
        // results' default object.
        var data = new DataManager().GetList(d => d.TaskId == task.Id).Single();
        // Saves one result at (1, 2, 3); a null rule takes a new random rule id, and a null
        // objectId falls back to the data's id.
        void Result(CheckTask t, CheckRule rule, string describe, EnumResultType type, string objectId = null) =>
            Assert.True(new ResultManager().Insert(new CheckResult
            {
                Id = NewId(), TaskId = t.Id, ObjectId = objectId ?? data.Id, RuleId = rule?.Id ?? NewId(), Describe = describe, ResultType = type, X = 1, Y = 2, Z = 3
            }));
        Result(task, texture, "纹理模糊1", EnumResultType.Error);
        Result(task, texture, "纹理模糊2", EnumResultType.Error);
        Result(task, texture, "纹理拉花", EnumResultType.Info);
        Result(task, hole, "破洞", EnumResultType.Warning);
        // Neither this rule id nor this object id is saved anywhere, which the rows show as 未知规则
        // and 未知数据.
        Result(task, null, "规则已删", EnumResultType.Warning, NewId());
        Result(task, hole, "调试信息", EnumResultType.Debug);
        Result(other, hole, "别的任务", EnumResultType.Error);

        DesktopUi.Run(() =>
        {
            var uc = new UcResultList();
            DesktopUi.Host(uc);
            uc.LoadTask(task);
            var view = DesktopUi.Field<GridView>(uc, "gridView2");
            string Caption(string name) => DesktopUi.Field<BarItem>(uc, name).Caption;
            // Each row is read as describe|rule name|object name and sorted, so the grid's own
            // order doesn't matter.
            List<string> Rows() => Enumerable.Range(0, view.RowCount)
                .Select(h => view.GetRowCellDisplayText(h, "Describe") + "|" + view.GetRowCellDisplayText(h, "RuleName") + "|" + view.GetRowCellDisplayText(h, "ObjectName"))
                .OrderBy(s => s).ToList();

            // this task's errors, warnings and infos, with their rule and data names (unknown ones named so)
            Assert.Equal(new[] { "破洞|模型破洞|模型A", "纹理拉花|纹理检查|模型A", "纹理模糊1|纹理检查|模型A", "纹理模糊2|纹理检查|模型A", "规则已删|未知规则|未知数据" }.OrderBy(s => s), Rows());
            // Each caption is a label plus a count: two errors, two warnings (破洞 and 规则已删) and one
            // info; the debug result counts nowhere.
            Assert.Equal("非常重要2", Caption("btnErrorFilter"));
            Assert.Equal("重要2", Caption("btnWaringFilter"));
            Assert.Equal("一般1", Caption("btnInfoFilter"));

            // filtering by a rule narrows the rows and recounts the severities from them
            uc.FilterByRule(texture);
            Assert.Equal(new[] { "纹理拉花|纹理检查|模型A", "纹理模糊1|纹理检查|模型A", "纹理模糊2|纹理检查|模型A" }.OrderBy(s => s), Rows());
            Assert.Equal("非常重要2", Caption("btnErrorFilter"));
            Assert.Equal("重要0", Caption("btnWaringFilter"));
            Assert.Equal("一般1", Caption("btnInfoFilter"));

            // Clearing the filter restores all five rows and the warning count of 2.
            DesktopUi.Field<BarItem>(uc, "btnClearFilter").PerformClick();
            Assert.Equal(5, view.RowCount);
            Assert.Equal("重要2", Caption("btnWaringFilter"));

            // grouped by rule, each group row counts its rule's results by severity
            DesktopUi.Field<BarCheckItem>(uc, "ckGroupByRule").PerformClick();
            // With grouping on, the group rows are read from the DataGridView found inside the
            // grid control.
            var grid = DesktopUi.Field<GridControl>(uc, "gridControl2").Controls.OfType<DataGridView>().Single();
            // Each first cell is trimmed of its expand marks and spaces, and only texts holding 共：
            // count as group rows; the texture group counts 2 errors and 1 info, 3 in all.
            var groups = Enumerable.Range(0, grid.RowCount).Select(i => Convert.ToString(grid.Rows[i].Cells[0].Value).Trim('▶', '▼', ' ')).Where(t => t.Contains("共：")).OrderBy(t => t);
            Assert.Equal(new[] { "未知规则    (重要：1，共：1条记录)", "模型破洞    (重要：1，共：1条记录)", "纹理检查    (非常重要：2，一般：1，共：3条记录)" }.OrderBy(t => t), groups);
        });
    }
}
