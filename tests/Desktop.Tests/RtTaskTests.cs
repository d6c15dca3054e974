/*
 * Covers real-scene task work end to end: creating a task from dropped files, viewing its model
 * tiles and vector attributes, and measuring on the model. Each test writes its inputs under the
 * workspace folder from DesktopEnv.Init, drives the controls inside DesktopUi.Run, and then reads
 * the saved rows back through the managers. TileSet and Shapefile write the files on disk.
 * SaveTask inserts task and data rows directly, with no control involved. Drop and MouseClick call
 * protected Control event raisers through reflection, and NewScene gives each view test an emptied
 * view and a scene over it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.RT.OsgData;
using DRAMELIO.RT.OsgData.Entity;
using DRAMELIO.RT.Task;
using DRAMELIO.RT.Viewer;
using DRAMELIO.RT.Viewer.Enum;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using Osg;
using OsgGA;
using Xunit;

// Real-scene 3D (RT) jobs through the real controls: create a task and its data (058 UcNewTask), view its data and
// model tiles (059 UcModelTile, UcAttributeTable over the 054 scene) and measure (059 Uc3DView with UcMeasureTools).
public class RtTaskTests
{
    /// <summary>
    /// xUnit builds a new instance for every fact, so Init runs once per test and all the paths
    /// below are made under the folder it returns.
    /// </summary>
    private readonly string _root = DesktopEnv.Init(EnumProjectType.RT);

    /// <summary>A tile set root\Data\name\name.obj: each tile a flat 10x10 square at (x0, 0) and height z.</summary>
    private string TileSet(string name, params (string tile, double x0, double z)[] tiles)
    {
        // The tile set root is returned rather than its Data folder, because the root is what gets
        // dropped on the grid and loaded into the scene.
        var root = Path.Combine(_root, name);
        foreach (var t in tiles)
        {
            var dir = Path.Combine(root, "Data", t.tile);
            Directory.CreateDirectory(dir);
            // Each tile has four vertices and two triangles (1 2 3 and 1 3 4) that cover the
            // square. For example, ("Tile_+001_+000", 10, 20) gives (10,0,20), (20,0,20),
            // (20,10,20) and (10,10,20).
            File.WriteAllText(Path.Combine(dir, t.tile + ".obj"), string.Join("\n",
                $"v {t.x0} 0 {t.z}", $"v {t.x0 + 10} 0 {t.z}", $"v {t.x0 + 10} 10 {t.z}", $"v {t.x0} 10 {t.z}", "f 1 2 3", "f 1 3 4"));
        }
        return root;
    }

    /// <summary>A point shapefile with a HEIGHT field, one feature per value, written through the OGR stand-in.</summary>
    private string Shapefile(string name, params double[] heights)
    {
        var path = Path.Combine(_root, "vector", name + ".shp");
        // The shapefile goes in a vector subfolder of the workspace, so a name never clashes with
        // a tile set folder.
        var ds = OSGeo.OGR.Ogr.GetDriverByName("ESRI Shapefile").CreateDataSource(path, null);
        var layer = ds.CreateLayer(name, null, OSGeo.OGR.wkbGeometryType.wkbPoint, null);
        // HEIGHT is the only field, so field index 0 in SetField below is always HEIGHT.
        layer.CreateField(new OSGeo.OGR.FieldDefn("HEIGHT", OSGeo.OGR.FieldType.OFTReal), 1);
        for (int i = 0; i < heights.Length; i++)
        {
            var f = new OSGeo.OGR.Feature(layer.GetLayerDefn());
            f.SetField(0, heights[i]);
            var p = new OSGeo.OGR.Geometry(OSGeo.OGR.wkbGeometryType.wkbPoint);
            // Feature i is placed at (i, i, 0), so each point gets its own location.
            p.AddPoint(i, i, 0);
            f.SetGeometry(p);
            layer.CreateFeature(f);
        }
        // The data source is closed before its path is handed to any control.
        ds.Dispose();
        return path;
    }

    /// <summary>Drops the paths on a control as the desktop would: the control's DragEnter with a file list.</summary>
    private static void Drop(Control target, params string[] paths)
    {
        // The data carries the paths in FileDrop format, with all effects allowed and none chosen
        // yet, at point (0, 0).
        var args = new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
        typeof(Control).GetMethod("OnDragEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { args });
    }

    [Fact]
    public void CreateRtTaskAndItsData()
    {
        // The file format setting is chosen before the control is built, because the test expects
        // the .shp drop to be accepted and the .txt drop to be refused.
        AppInfo.FileFormat = EnumFileFormat.Shp;
        // One tile at height 10. The folder name of the set is the text the task name box is
        // expected to take.
        var tiles = TileSet("倾斜模型", ("Tile_+000_+000", 0, 10));
        var shp = Shapefile("道路", 1);
        // This folder exists but has no Data subfolder of tiles.
        var notTiles = Directory.CreateDirectory(Path.Combine(_root, "空目录")).FullName;
        var txt = Path.Combine(_root, "说明.txt");
        File.WriteAllText(txt, "x");
        DesktopUi.Run(() =>
        {
            var uc = new UcNewTask();
            var form = DesktopUi.Host(uc);
            var grid = DesktopUi.Field<GridControl>(uc, "gridData");
            // a folder that is not a tile set and a file of another format are left out
            Drop(grid, tiles, shp, notTiles, txt);
            // The grid's data source is the list the control fills from the drops, so its order
            // follows the drop order: tiles first, then shp.
            var rows = (List<CheckObject>)grid.DataSource;
            Assert.Equal(new[] { tiles, shp }, rows.Select(r => r.Path));
            // the first row names the task while the name box is blank
            var txtName = DesktopUi.Field<TextEdit>(uc, "txtName");
            Assert.Equal("倾斜模型", txtName.EditValue);
            // the same data dropped again is not added twice
            Drop(grid, tiles);
            Assert.Equal(2, ((List<CheckObject>)grid.DataSource).Count);
            txtName.EditValue = "实景任务";
            // Clicking OK saves the task. The hosting form's DialogResult shows that the control
            // accepted the input and closed.
            DesktopUi.Field<SimpleButton>(uc, "btnOk").PerformClick();
            Assert.Equal(DialogResult.OK, form.DialogResult);
        });
        // Single fails unless exactly one task carries the typed name, so the drag-drop default
        // name is not saved alongside it.
        var task = Assert.Single(new TaskManager().GetList(t => t.Name == "实景任务"));
        Assert.Equal(EnumProjectType.RT, task.TaskType);
        var data = new DataManager().GetList(d => d.TaskId == task.Id).OrderBy(d => d.Path).ToList();
        // Both sides are sorted by path, so the check does not depend on the order the manager
        // returns rows in.
        Assert.Equal(new[] { shp, tiles }.OrderBy(p => p), data.Select(d => d.Path));
        Assert.Equal("Folder", data.Single(d => d.Path == tiles).Format);
        // The shp data is named after its file name without the extension.
        Assert.Equal("道路", data.Single(d => d.Path == shp).Name);
        // the RT task list shows the new task
        DesktopUi.Run(() =>
        {
            var list = new UcTaskList();
            DesktopUi.Host(list);
            var listed = (IEnumerable<CheckTask>)DesktopUi.Field<GridControl>(list, "gridTask").DataSource;
            // Single also proves the list holds no task other than the one created here.
            Assert.Equal(task.Id, Assert.Single(listed).Id);
        });
    }


    [Fact]
    public void EditingATaskUnderATakenNameKeepsTheCommentsOfRemovedData()
    {
        // The paths need not exist, because SaveTask only inserts rows. The data rows are named a
        // and b.
        var task = SaveTask("实景任务", Path.Combine(_root, "a.shp"), Path.Combine(_root, "b.shp"));
        // This second task holds the name the edit will try to take.
        SaveTask("其它任务", Path.Combine(_root, "c.shp"));
        var removed = new DataManager().GetList(d => d.TaskId == task.Id).Single(d => d.Name == "a");
        // The result row attached to data a is the comment that removing a would delete.
        Assert.True(new ResultManager().Insert(new CheckResult { Id = Guid.NewGuid().ToString("N"), TaskId = task.Id, ObjectId = removed.Id }));
        DesktopUi.Run(() =>
        {
            var uc = new UcNewTask(task);
            DesktopUi.Host(uc);
            var rows = DesktopUi.Field<DevExpress.XtraGrid.Views.Grid.GridView>(uc, "gvData");
            // The row handle is found by matching the CheckObject id, so the check does not depend
            // on grid order.
            rows.FocusedRowHandle = Enumerable.Range(0, rows.RowCount).Single(i => ((CheckObject)rows.GetRow(i)).Id == removed.Id);
            DesktopUi.ExpectMessage(DialogResult.OK);   // 移除检查数据将删除相应意见，是否继续？
            DesktopUi.Call(uc, "BtnRemove_ItemClick", null, EventArgs.Empty);
            DesktopUi.Field<TextEdit>(uc, "txtName").EditValue = "其它任务";
            var texts = new List<string>();
            // Both queued answers record their texts in order. Index 0 is the removal confirmation
            // raised on save, and index 1 is the refusal of the taken name.
            DesktopUi.ExpectMessage(DialogResult.OK, texts);   // 保存任务将删除'a'的检查意见，是否继续？
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            DesktopUi.Field<SimpleButton>(uc, "btnOk").PerformClick();
            Assert.Equal("已存在名称为'其它任务'的任务，请重新命名！", texts[1]);
        });
        // the save was refused, so the task keeps its data and their comments
        Assert.Single(new ResultManager().GetList(r => r.ObjectId == removed.Id));
    }

    /// <summary>A task holding the paths as its data, saved as UcNewTask saves it.</summary>
    private static CheckTask SaveTask(string name, params string[] paths)
    {
        // TaskType comes from the project type the workspace was set up with.
        var task = new CheckTask { Id = Guid.NewGuid().ToString("N"), Name = name, EditTime = DateTime.Now, TaskType = AppInfo.ProjectType };
        Assert.True(new TaskManager().Insert(task));
        foreach (var path in paths)
            Assert.True(new DataManager().Insert(new CheckObject { Id = Guid.NewGuid().ToString("N"), TaskId = task.Id, Name = Path.GetFileNameWithoutExtension(path), Path = path }));
        return task;
    }

    /// <summary>The scene of the 3D view, over the shared view control.</summary>
    private static Scene NewScene(out OsgViewer.View view)
    {
        // The view is cleared first, so the scene of each test starts empty.
        view = new OsgViewControl(IntPtr.Zero).MainViewer;
        view.ClearAll();
        var scene = new Scene(view);
        // The handler answers false for every name passed to it.
        scene.IsLoadDataListEvent += n => false;
        return scene;
    }

    /// <summary>A left click of the mouse on a control (its MouseClick handlers run).</summary>
    private static void MouseClick(Control c)
    {
        // This simulates one left-button click at (1, 1), which runs the control's MouseClick
        // handlers.
        typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0) });
    }

    [Fact]
    public void ViewTaskDataAndModelTiles()
    {
        // The two tiles sit side by side: x 0 to 10 at height 10, and x 10 to 20 at height 20.
        var tiles = TileSet("倾斜模型", ("Tile_+000_+000", 0, 10), ("Tile_+001_+000", 10, 20));
        var shp = Shapefile("高程点", 12.5, 30);
        var task = SaveTask("实景任务", tiles, shp);
        DesktopUi.Run(() =>
        {
            var scene = NewScene(out var view);
            var paths = new DataManager().GetList(d => d.TaskId == task.Id).Select(d => d.Path).ToList();
            // Only the paths that are folders are loaded, which drops the shapefile. The tile set
            // must come back as a single ModelLayer.
            var layer = Assert.IsType<ModelLayer>(Assert.Single(scene.LoadData(paths.Where(Directory.Exists))));

            // model tiles: one row per tile; switching a tile off hides it in the scene
            var tile = new UcModelTile();
            // The tile control's events are tied to the scene, so switching a row off hides that
            // child node in the view.
            tile.DataIsLoadEvent += n => false;
            tile.ShowHideLayerChildNodeEvent += scene.ShowHideChildNode;
            DesktopUi.Host(tile);
            tile.SwitchModel(layer);
            var tree = DesktopUi.Field<TreeList>(tile, "treeList1");
            Assert.Equal(new[] { "Tile_+000_+000", "Tile_+001_+000" }, tree.Nodes.Select(n => (string)n.GetValue(DesktopUi.Field<TreeListColumn>(tile, "colName"))));
            // Point (15, 5) lies over the second tile (x 10 to 20), so the first hit is at Z = 20,
            // compared to 6 decimals.
            Assert.True(scene.ComputeIntersections(15, 5, out var hits));
            Assert.Equal(20, hits[0].WorldIntersectPoint.Z, 6);
            var second = tree.Nodes[1];
            tree.ClearSelection();
            tree.SelectNode(second);
            tree.FocusedNode = second;
            var colVisible = DesktopUi.Field<TreeListColumn>(tile, "colVisible");
            var shown = tree.GetRowCellValue(second, colVisible);
            // The cell click handler is called directly on the visible column of the focused
            // second node. That click flips the node's visible value.
            DesktopUi.Call(tile, "TreeList1_RowCellClick", tree, new DevExpress.XtraTreeList.RowCellClickEventArgs(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), second, colVisible));
            Assert.NotEqual(shown, tree.GetRowCellValue(second, colVisible));
            // With the second tile hidden, (15, 5) hits nothing, while (5, 5) still hits the first
            // tile.
            Assert.False(scene.ComputeIntersections(15, 5, out hits));
            Assert.True(scene.ComputeIntersections(5, 5, out hits));
            // The scene bound now spans only the first tile, x 0 to 10, so its centre X is 5.
            Assert.Equal(5, scene.SceneData.ComputeBound().Center.X, 3);

            // the task's vector data in the attribute table
            var table = new UcAttributeTable(paths.Single(File.Exists));
            DesktopUi.Host(table);
            var rows = (DataTable)DesktopUi.Field<GridControl>(table, "AttributeGrid").DataSource;
            Assert.Equal(new[] { "FID", "HEIGHT" }, rows.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // The table holds HEIGHT as text, so 12.5 and 30 are compared as the strings "12.5"
            // and "30".
            Assert.Equal(new[] { "12.5", "30" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["HEIGHT"]));
        });
    }

    [Fact]
    public void MeasureDistanceAndAreaOnTheModel()
    {
        var tiles = TileSet("倾斜模型", ("Tile_+000_+000", 0, 10), ("Tile_+001_+000", 10, 20));
        DesktopUi.Run(() =>
        {
            var scene = NewScene(out var view);
            scene.LoadData(new[] { tiles }, false, false);
            var uc = new Uc3DView { Scene = scene };
            var tools = new UcMeasureTools();
            // The wiring runs in three directions: a tool button switches the view's mouse mode,
            // finishing stops the measurement, and each result the view computes updates the tool
            // labels.
            tools.EnabledMeatureToolsEvent += (mode, cursor) => uc.SwitchViewMouseMode(mode);
            tools.FinishMeasureEvent += uc.StopMeasure;
            uc.UpdateMeasureResultEvent += tools.UpdateMeasureResult;
            var panel = new Panel();
            panel.Controls.Add(uc);
            panel.Controls.Add(tools);
            DesktopUi.Host(panel);
            // Each click dispatches a left-button PUSH and then a RELEASE at (x, y) to the view's
            // event handler, as a real press would.
            Action<float, float> click = (x, y) =>
            {
                foreach (var t in new[] { GUIEventAdapter.EventType.PUSH, GUIEventAdapter.EventType.RELEASE })
                    view.GUIEventHandler.Dispatch(new GUIEventAdapter { eventType = t, ButtonMask = GUIEventAdapter.MouseButtonMask.LEFT_MOUSE_BUTTON, X = x, Y = y }, new GUIActionAdapter());
            };

            // Pressing the distance button puts the view in distance mode through the wired event.
            MouseClick(DesktopUi.Field<SimpleButton>(tools, "btnMeasureDistance"));
            Assert.Equal(EnumMouseMode.DistanceMeasure, uc.MouseMode);
            click(2, 5); click(15, 5);   // (2,5,10) on the low tile to (15,5,20) on the high one
            // The slant distance is sqrt(13² + 10²) = sqrt(269) ≈ 16.4012, shown as 16.401. Whole
            // values such as 13 and 10 appear with no decimals.
            Assert.Equal("16.401（m）", DesktopUi.Field<LabelControl>(tools, "txtDistance").Text);
            Assert.Equal("13（m）", DesktopUi.Field<LabelControl>(tools, "txtHorizontalDistance").Text);
            Assert.Equal("10（m）", DesktopUi.Field<LabelControl>(tools, "txtHieght").Text);
            // Pressing the button again starts a new distance measurement, so the two clicks below
            // measure afresh.
            MouseClick(DesktopUi.Field<SimpleButton>(tools, "btnMeasureDistance"));
            click(2, 5); click(8, 5);    // both ends on the low tile, at the same height
            Assert.Equal("6（m）", DesktopUi.Field<LabelControl>(tools, "txtHorizontalDistance").Text);

            MouseClick(DesktopUi.Field<SimpleButton>(tools, "btnMeatureArea"));
            Assert.Equal(EnumMouseMode.AreaMeasure, uc.MouseMode);
            // The four clicks trace the rectangle x 1 to 5, y 1 to 4.
            click(1, 1); click(5, 1); click(5, 4); click(1, 4);
            Assert.Equal("12（m²）", DesktopUi.Field<LabelControl>(tools, "txtArea").Text);   // 4 x 3 on the z=10 tile
        });
    }
}
