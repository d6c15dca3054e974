/*
 * Exercises the RT screens inside the main window that DesktopUi.MainWindow builds, reaching them
 * by screen and command names. It also calls protected Control handlers by reflection and
 * dispatches mouse events to the 3D view control that all windows share. The fixtures are a
 * three-tile OBJ set whose metadata.xml gives its origin, a line shapefile, a valid and a broken
 * drawing, and an Excel book of check points, all under the root DesktopEnv.Init gives each test.
 * Dialogs and message boxes are answered by handlers registered through ExpectFile, Expect and
 * ExpectMessage before the action that opens them, so that order must be kept. Main resets the
 * shared view before each window is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.RT.OsgData;
using DRAMELIO.RT.OsgData.Entity;
using DRAMELIO.RT.Precision;
using DRAMELIO.RT.Viewer;
using DRAMELIO.RT.Viewer.Enum;
using NPOI.XSSF.UserModel;
using NPOI.XWPF.UserModel;
using OsgGA;
using Xunit;
using static DesktopUi;

// The real-scene 3D (RT) screens as a user reaches them in the main window (141 FrmMain, 实景三维), behind the licence
// check: a tile set whose metadata.xml places it at EPSG:4547 (500000, 3000000, 0), a shapefile and drawings.
public class RtMainWindowTests
{
    /// <summary>
    /// A new instance per test, so each test starts from its own RT environment and root.
    /// </summary>
    private readonly string _root = DesktopEnv.Init(EnumProjectType.RT);

    /// <summary>Tile set root\Data\tile\tile.obj: three flat 10x10 squares at tile-local x 0, 10, 20 and heights 10, 13, 16.</summary>
    private string TileSet()
    {
        // The folder name 倾斜模型 becomes the data's name through SaveTask, and several tests assert
        // that name.
        var root = Path.Combine(_root, "倾斜模型");
        for (int i = 0; i < 3; i++)
        {
            // Tile i spans tile-local x 10i to 10i+10 and y 0 to 10 at height 10+3i; with origin
            // 500000,3000000, world (500015, 3000004) falls on tile 1 at height 13 and (500025,
            // 3000005) on tile 2 at height 16.
            var name = "Tile_+00" + i + "_+000";
            var dir = Directory.CreateDirectory(Path.Combine(root, "Data", name)).FullName;
            File.WriteAllText(Path.Combine(dir, name + ".obj"), string.Join("\n",
                $"v {i * 10} 0 {10 + i * 3}", $"v {i * 10 + 10} 0 {10 + i * 3}", $"v {i * 10 + 10} 10 {10 + i * 3}", $"v {i * 10} 10 {10 + i * 3}", "f 1 2 3", "f 1 3 4"));
        }
        // This spatial reference and origin turn tile-local picks into EPSG:4547 coordinates,
        // which the pick test asserts.
        File.WriteAllText(Path.Combine(root, "metadata.xml"), "<ModelMetadata><SRS>EPSG:4547</SRS><SRSOrigin>500000,3000000,0</SRSOrigin></ModelMetadata>");
        return root;
    }

    /// <summary>A line shapefile (one road across the model) written through the OGR stand-in.</summary>
    private string Shapefile()
    {
        // One line feature at world y 3000005 from x 500000 to 500030, so it crosses all three
        // tiles, with a NAME string field it never sets.
        var path = Path.Combine(_root, "道路.shp");
        var ds = OSGeo.OGR.Ogr.GetDriverByName("ESRI Shapefile").CreateDataSource(path, null);
        var layer = ds.CreateLayer("道路", null, OSGeo.OGR.wkbGeometryType.wkbLineString, null);
        layer.CreateField(new OSGeo.OGR.FieldDefn("NAME", OSGeo.OGR.FieldType.OFTString), 1);
        var f = new OSGeo.OGR.Feature(layer.GetLayerDefn());
        var line = new OSGeo.OGR.Geometry(OSGeo.OGR.wkbGeometryType.wkbLineString);
        line.AddPoint(500000, 3000005, 0);
        line.AddPoint(500030, 3000005, 0);
        f.SetGeometry(line);
        layer.CreateFeature(f);
        // Disposing the data source writes the shapefile before its path is handed to the task.
        ds.Dispose();
        return path;
    }

    private string Drawing(string name, string text)
    {
        var path = Path.Combine(_root, name);
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// A minimal DXF text: an ENTITIES section with one LINE entity, enough for the CAD view to
    /// load a database.
    /// </summary>
    private static string GoodDxf => "0\r\nSECTION\r\n2\r\nENTITIES\r\n0\r\nLINE\r\n8\r\n道路\r\n10\r\n0\r\n20\r\n0\r\n30\r\n0\r\n11\r\n10\r\n21\r\n0\r\n31\r\n0\r\n0\r\nENDSEC\r\n0\r\nEOF\r\n";

    /// <summary>
    /// Saves an RT task with one data row per path, named by the file name without extension; paths
    /// need not exist, which the missing-data test relies on.
    /// </summary>
    private static CheckTask SaveTask(params string[] paths)
    {
        var task = new CheckTask { Id = Guid.NewGuid().ToString("N"), Name = "实景任务", EditTime = DateTime.Now, TaskType = EnumProjectType.RT };
        Assert.True(new TaskManager().Insert(task));
        foreach (var path in paths)
            Assert.True(new DataManager().Insert(new CheckObject { Id = Guid.NewGuid().ToString("N"), TaskId = task.Id, Name = Path.GetFileNameWithoutExtension(path), Path = path }));
        return task;
    }

    /// <summary>The main window, built as Program.Main does after the licence check, over a cleared shared 3D view.</summary>
    private static Form Main()
    {
        // ClearAll empties what earlier tests left in the shared viewer before the handler field
        // is reset.
        var view = new OsgViewControl(IntPtr.Zero).MainViewer;
        view.ClearAll();
        // the 3D views of earlier tests' closed windows stay subscribed to the shared control's events: drop them
        typeof(FuncGUIEventHandler).GetField("EventHandle", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view.GUIEventHandler, null);
        // Built after the reset, so the new window's views start on a cleared viewer.
        return MainWindow();
    }

    /// <summary>A left click in the shared 3D view at window point (x, y) (window and world x, y coincide there).</summary>
    private static void Click(float x, float y)
    {
        var view = new OsgViewControl(IntPtr.Zero).MainViewer;
        // A PUSH then a RELEASE with the left button make one click; X and Y are passed unchanged,
        // so tests click at world coordinates.
        foreach (var t in new[] { GUIEventAdapter.EventType.PUSH, GUIEventAdapter.EventType.RELEASE })
            view.GUIEventHandler.Dispatch(new GUIEventAdapter { eventType = t, ButtonMask = GUIEventAdapter.MouseButtonMask.LEFT_MOUSE_BUTTON, X = x, Y = y }, new GUIActionAdapter());
    }

    /// <summary>Answers the next file dialog with the path.</summary>
    private static void ExpectFile(string path) => DesktopUi.Expect<Form>(f =>
    {
        // Reads the dialog from the expected form's owner field, types the path into its file-name
        // box and presses its open/save button; it must be registered before the action that opens
        // the dialog.
        var dialog = DesktopUi.Field<FileDialog>(f, "owner");
        DesktopUi.Field<ComboBox>(dialog, "fileNameComboBox").Text = path;
        DesktopUi.Field<Button>(dialog, "openSaveButton").PerformClick();
    });

    /// <summary>
    /// Calls a protected Control handler such as OnMouseDoubleClick or OnMouseUp by name; the click
    /// count is 2 only for OnMouseDoubleClick.
    /// </summary>
    private static void Mouse(Control c, string on, int x, int y) =>
        typeof(Control).GetMethod(on, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, on == "OnMouseDoubleClick" ? 2 : 1, x, y, 0) });

    [Fact]
    public void NewTaskTakesTilesShapefileAndDrawing()
    {
        // the program's start sets the formats for the project type
        Type.GetType("DRAMELIO.Frame.Main.Program, DRAMELIO", true).GetMethod("SetFileFormat", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { EnumProjectType.RT });
        // The tile folder, the shapefile and the DXF; the test ends by checking that the saved
        // data paths equal these, in any order.
        var paths = new[] { TileSet(), Shapefile(), Drawing("图纸.dxf", GoodDxf) };
        DesktopUi.Run(() =>
        {
            var main = Main();
            // The list is opened first so the new task's arrival in it can be asserted after the
            // command.
            var list = ShowScreen(main, "实景任务列表");   // an open task list shows the new task
            // Registered before the command opens the new-task form: the paths are dropped on its
            // data grid through OnDragEnter, then OK is pressed.
            DesktopUi.Expect<XtraForm>(f =>
            {
                var grid = DesktopUi.Field<GridControl>(All(f).OfType<DRAMELIO.RT.Task.UcNewTask>().Single(), "gridData");
                var drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
                typeof(Control).GetMethod("OnDragEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { drop });
                All(f).OfType<SimpleButton>().Single(b => b.Name == "btnOk").PerformClick();
            });
            Command(main, "新建实景任务");
            Assert.Equal(1, All(list).OfType<ListView>().Single().Items.Count);
        });
        // Single fails the test unless exactly one task was saved; its data paths are read back
        // after the UI run.
        var task = new TaskManager().GetList().Single();
        Assert.Equal(paths.OrderBy(p => p), new DataManager().GetList(d => d.TaskId == task.Id).Select(d => d.Path).OrderBy(p => p));
    }

    [Fact]
    public void OpeningATaskFromTheListKeepsTheMainWindowAndDeletesItsMissingData()
    {
        // Two of the three paths are never created, so opening the task finds two missing data.
        var task = SaveTask(TileSet(), Path.Combine(_root, "缺失1.shp"), Path.Combine(_root, "缺失2.shp"));
        // One result per data, each described by its data name, so the deletion of results can be
        // traced per data.
        foreach (var d in new DataManager().GetList())
            Assert.True(new ResultManager().Insert(new CheckResult { Id = Guid.NewGuid().ToString("N"), TaskId = task.Id, ObjectId = d.Id, Describe = d.Name }));
        DesktopUi.Run(() =>
        {
            var main = Main();
            var list = (DRAMELIO.RT.Task.UcTaskList)ShowScreen(main, "实景任务列表");
            Application.DoEvents();
            var items = All(list).OfType<ListView>().Single();
            var texts = new List<string>();
            // Answers the next message box with Yes and collects its text into texts.
            DesktopUi.ExpectMessage(DialogResult.Yes, texts);
            var at = items.Items[0].Bounds;
            // A double-click two pixels inside the first item's bounds opens that task.
            Mouse(items, "OnMouseDoubleClick", at.X + 2, at.Y + 2);
            Assert.Equal(new[] { "2个数据不存在，是否删除数据？" }, texts);
            // After Yes the main window is still the only visible form, the task is current, and
            // only 倾斜模型's data and result remain.
            Assert.Same(main, Application.OpenForms.Cast<Form>().Single(f => f.Visible));
            Assert.Equal(task.Id, AppInfo.CurCheckTask.Id);
            Assert.Equal(new[] { "倾斜模型" }, new DataManager().GetList().Select(d => d.Name));
            Assert.Equal(new[] { "倾斜模型" }, new ResultManager().GetList().Select(r => r.Describe));
            Assert.Equal(new DataManager().GetList().Single().Id, AppInfo.CurDataId);   // the model is the current data
        });
    }

    [Fact]
    public void PickedCoordinatesAreInTheModelsReference()
    {
        AppInfo.CurCheckTask = SaveTask(TileSet());
        DesktopUi.Run(() =>
        {
            var screen = ShowScreen(Main(), "三维浏览");
            var tools = screen.Controls.OfType<UcMeasureTools>().Single();
            Mouse(DesktopUi.Field<SimpleButton>(tools, "btnPickCoordinate"), "OnMouseClick", 1, 1);
            Assert.Equal(EnumMouseMode.PickPointMeasure, screen.Controls.OfType<Uc3DView>().Single().MouseMode);
            Click(500015, 3000004);   // on the middle tile, tile-local (15, 4, 13)
            var coordinate = DesktopUi.Field<LabelControl>(tools, "txtCoordinate");
            // Tile-local (15, 4) plus the origin gives 500015, 3000004, and the middle tile's
            // height gives 13; the reference box holds the metadata's EPSG:4547.
            Assert.Equal("500015, 3000004, 13", coordinate.Text);
            Assert.Equal("EPSG:4547", $"{DesktopUi.Field<ComboBoxEdit>(tools, "cbEtSpatialReference").EditValue}", ignoreCase: true);
            Click(15, 4);   // beside the model: nothing is picked
            Assert.Equal("500015, 3000004, 13", coordinate.Text);
        });
    }

    [Fact]
    public void DataListShowsSwitchesAndOpensTheLayersOfTheScene()
    {
        var shp = Shapefile();
        AppInfo.CurCheckTask = SaveTask(TileSet(), shp);
        DesktopUi.Run(() =>
        {
            var main = Main();
            var list = (DRAMELIO.RT.Data.UcDataView)ShowScreen(main, "数据列表");
            var scene = All(main).OfType<Uc3DView>().Single().Scene;
            var tree = DesktopUi.Field<TreeList>(list, "treeDataList");
            var colVisible = DesktopUi.Field<TreeListColumn>(list, "colVisible");
            var road = tree.FindNode(n => (n.Tag as CheckObject)?.Path == shp);
            Assert.Equal(new object[] { 1, 1 }, new[] { tree.Nodes[0].Nodes[0], road }.Select(n => n.GetValue(colVisible)));   // both loaded, shown
            Assert.True(scene.GetLayer("道路").CurrentNode.ComputeBox().Valid());   // the road has its geometry in 3D

            // the road switched off leaves the view, and stays off when the 3D view shows again
            tree.FocusedNode = road;
            tree.SelectNode(road);
            DesktopUi.Call(list, "TreeDataList_RowCellClick", tree, new DevExpress.XtraTreeList.RowCellClickEventArgs(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), road, colVisible));
            Assert.Equal(2, road.GetValue(colVisible));
            Assert.False(scene.ContainsLayer("道路"));
            ShowScreen(main, "三维浏览");
            Assert.False(scene.ContainsLayer("道路"));

            // 打开属性表 on the clicked row shows its attributes
            ShowScreen(main, "数据列表");
            // The road row's bounds come from the child tree nodes whose Tag is the road node; a
            // mouse-up inside them marks the row that 打开属性表 then opens.
            var row = ((TreeView)tree).Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => n.Tag == road).Bounds;
            Mouse(tree, "OnMouseUp", row.X + 2, row.Y + 2);
            DesktopUi.Field<BarItem>(list, "btnOpenAttrTable").PerformClick();
            var table = All(Application.OpenForms.Cast<Form>().Single(f => f.Text == "属性表")).OfType<UcAttributeTable>().Single();
            // One row: the shapefile's single feature.
            Assert.Equal(1, ((System.Data.DataTable)DesktopUi.Field<GridControl>(table, "AttributeGrid").DataSource).Rows.Count);
        });
    }

    [Fact]
    public void CadViewReportsABadDrawingOpenedOverAnOpenOne()
    {
        var good = Drawing("好图纸.dxf", GoodDxf);
        // Plain text behind a .dwg extension, which the CAD view fails to open.
        var bad = Drawing("坏图纸.dwg", "AC1032 binary");
        DesktopUi.Run(() =>
        {
            var main = Main();
            // A file answer is registered before each 打开CAD图纸 command.
            ExpectFile(good);
            Command(main, "打开CAD图纸");
            var cad = (DRAMELIO.RT.CAD.UcCadView)ShowScreen(main, "CAD视图");
            Assert.NotNull(cad.CadView.Tdatabase);
            var texts = new List<string>();
            ExpectFile(bad);
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Command(main, "打开CAD图纸");
            // Opening the bad drawing over the good one reports its path and leaves no database,
            // so the good drawing is not kept either.
            Assert.StartsWith($"数据[{bad}]打开失败", texts.Single());
            Assert.Null(cad.CadView.Tdatabase);
        });
    }

    /// <summary>Check points P1, P2 surveyed in EPSG:4547 on the first tile (height 10), as an Excel book.</summary>
    private string CheckPoints()
    {
        var book = Path.Combine(_root, "检查点.xlsx");
        using (var wb = new XSSFWorkbook())
        {
            var sheet = wb.CreateSheet("检查点");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("点号");
            for (int i = 1; i <= 2; i++)
            {
                var row = sheet.CreateRow(i);
                row.CreateCell(0).SetCellValue("P" + i);
                row.CreateCell(1).SetCellValue("房角");
                // P1 is at (500003.3, 3000005.4, 10.5) and P2 at (500004.3, 3000005.4, 10.5), both
                // over the first tile at height 10.
                row.CreateCell(2).SetCellValue(500002.3 + i);
                row.CreateCell(3).SetCellValue(3000005.4);
                row.CreateCell(4).SetCellValue(10.5);
            }
            using (var fs = File.Create(book)) wb.Write(fs);
        }
        return book;
    }

    [Fact]
    public void CollectingWithAutoJumpFillsEachRowThenAsksToStop()
    {
        var book = CheckPoints();
        AppInfo.CurCheckTask = SaveTask(TileSet());
        DesktopUi.Run(() =>
        {
            var screen = ShowScreen(Main(), "精度评价");
            var uc = screen.Controls.OfType<UcPrecision>().Single();
            ExpectFile(book);
            DesktopUi.Field<BarItem>(uc, "btnImportExcel").PerformClick();
            var grid = DesktopUi.Field<GridView>(uc, "gridView1");
            // Collection starts at the first row, with auto-jump already on after the import.
            grid.FocusedRowHandle = 0;
            Assert.True(DesktopUi.Field<BarCheckItem>(uc, "barCheckAutoJump").Checked);
            DesktopUi.Field<BarItem>(uc, "btnStartCollect").PerformClick();
            // Picks (500003, 3000005, 10) for P1: offsets 0.3 and 0.4 give a plane difference of
            // sqrt(0.09 + 0.16) = 0.5, and the focus moves to row 1.
            Click(500003, 3000005);
            Assert.Equal(1, grid.FocusedRowHandle);   // jumped to the next row
            var texts = new List<string>();
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            // The pick for the last row, P2, is again 0.5 off; with no next row the stop question
            // appears, answered OK, and the mouse mode returns to Default.
            Click(500004, 3000005);
            Assert.Equal(new[] { "是否停止采集？" }, texts);
            Assert.Equal(EnumMouseMode.Default, screen.Controls.OfType<Uc3DView>().Single().MouseMode);
            Assert.Equal(new[] { 0.5, 0.5 }, new[] { 0, 1 }.Select(r => Math.Round((double)grid.GetRowCellValue(r, "PlaneDiff"), 6)));
            Assert.Equal(500004.0, (double)grid.GetRowCellValue(1, "ModelX"));
        });
    }

    [Fact]
    public void PrecisionAndReportExportsAfterOpeningATask()
    {
        var book = CheckPoints();
        var task = SaveTask(TileSet());
        Assert.True(new ResultManager().Insert(new CheckResult { Id = Guid.NewGuid().ToString("N"), TaskId = task.Id, ObjectId = new DataManager().GetList().Single().Id, Describe = "纹理模糊", ResultType = EnumResultType.Error }));
        // Dictionary entries of the 精度评价 category, each holding its name plus 值.
        foreach (var name in new[] { "项目编号", "检测方式", "生产单位", "单位" })
            Assert.True(new DictionaryManager().Insert(new CheckDictionary { Id = Guid.NewGuid().ToString("N"), Category = "精度评价", Name = name, Content = name + "值" }));
        // Both Excel templates are written to the config dir with a $项目编号 placeholder cell.
        foreach (var name in new[] { "平面精度检测记录表模板.xlsx", "高程精度检测记录表模板.xlsx" })
            using (var wb = new XSSFWorkbook())
            using (var fs = File.Create(AppInfo.ConfigDir + name))
            {
                wb.CreateSheet("精度").CreateRow(0).CreateCell(0).SetCellValue("$项目编号");
                wb.Write(fs);
            }
        // The record template holds a paragraph with the $资料名称 placeholder and a 4x6 table; after
        // the export its first paragraph reads 资料：倾斜模型, the data's name.
        using (var doc = new XWPFDocument())
        using (var fs = File.Create(AppInfo.ConfigDir + "检查与验收记录表模板.docx"))
        {
            doc.CreateParagraph().CreateRun().SetText("资料：$资料名称");
            doc.CreateTable(4, 6);
            doc.Write(fs);
        }
        DesktopUi.Run(() =>
        {
            var main = Main();
            var list = (DRAMELIO.RT.Task.UcTaskList)ShowScreen(main, "实景任务列表");
            Application.DoEvents();
            var items = All(list).OfType<ListView>().Single();
            // Opening the task from the list makes it current before the precision and result
            // screens are used.
            Mouse(items, "OnMouseDoubleClick", items.Items[0].Bounds.X + 2, items.Items[0].Bounds.Y + 2);

            var uc = ShowScreen(main, "精度评价").Controls.OfType<UcPrecision>().Single();
            ExpectFile(book);
            DesktopUi.Field<BarItem>(uc, "btnImportExcel").PerformClick();
            var results = new ResultManager().GetList(r => r.TaskId == task.Id);
            var ucResult = (DRAMELIO.RT.Result.UcResultList)ShowScreen(main, "实景检查意见");
            // Each export answers its save dialog with a path under the root, declines opening the
            // file, then asserts that the file exists, naming the button if it does not.
            foreach (var export in new[] { (uc, "btnExportReport", "平面.xlsx"), (uc, "btnExportElevation", "高程.xlsx"), ((Control)ucResult, "btnExportRecord", "记录.docx") })
            {
                ExpectFile(Path.Combine(_root, export.Item3));
                DesktopUi.ExpectMessage(DialogResult.Cancel);   // 导出成功，是否打开？
                DesktopUi.Field<BarItem>(export.Item1, export.Item2).PerformClick();
                Assert.True(File.Exists(Path.Combine(_root, export.Item3)), export.Item2);
            }
        });
        using (var fs = File.OpenRead(Path.Combine(_root, "记录.docx")))
            Assert.Equal("资料：倾斜模型", new XWPFDocument(fs).Paragraphs[0].Text);
    }

    [Fact]
    public void AddingAnOpinionAtAPointOfTheModel()
    {
        // The task is made current directly, without the task list.
        var task = AppInfo.CurCheckTask = SaveTask(TileSet());
        DesktopUi.Run(() =>
        {
            var main = Main();
            var results = (DRAMELIO.RT.Result.UcResultList)ShowScreen(main, "实景检查意见");
            // 添加意见 shows the 3D view in AddMessagePoint mode; the input box answer is registered
            // before the click that asks for it.
            DesktopUi.Field<BarItem>(results, "btnAddRecord").PerformClick();
            var view3d = All(main).OfType<Uc3DView>().Single();
            Assert.True(view3d.Parent.Visible);   // the 3D view shows to pick the place
            Assert.Equal(EnumMouseMode.AddMessagePoint, view3d.MouseMode);
            DesktopUi.Expect<XtraInputBoxForm>(f => { f.Editor.EditValue = "墙面纹理模糊"; f.DialogResult = DialogResult.OK; });
            // (500025, 3000005) is tile-local (25, 5) on the third tile, height 16, which becomes
            // the opinion's X, Y and Z; the opinion is tied to the model's data row.
            Click(500025, 3000005);
            var added = new ResultManager().GetList(r => r.TaskId == task.Id).Single();
            Assert.Equal(("墙面纹理模糊", 500025.0, 3000005.0, 16.0), (added.Describe, added.X, added.Y, added.Z));
            Assert.Equal(new DataManager().GetList().Single().Id, added.ObjectId);
            // After the pick the result list shows again, with the new opinion in its first row.
            Assert.True(results.Visible);
            Assert.Equal("墙面纹理模糊", DesktopUi.Field<GridView>(results, "gridView2").GetRowCellDisplayText(0, "Describe"));
        });
    }

    [Fact]
    public void CheckOpinionsListTheOpinionsOfTheOpenTask()
    {
        var task = SaveTask(TileSet());
        DesktopUi.Run(() =>
        {
            var main = Main();
            var list = ShowScreen(main, "实景任务列表");
            Application.DoEvents();
            var items = All(list).OfType<ListView>().Single();
            Mouse(items, "OnMouseDoubleClick", items.Items[0].Bounds.X + 2, items.Items[0].Bounds.Y + 2);
            // Two opinions at x 500025 and 500005, on the third and first tiles, with the result
            // screen shown again before each add.
            foreach (var (text, x) in new[] { ("墙面纹理模糊", 500025f), ("屋顶破洞", 500005f) })
            {
                DesktopUi.Field<BarItem>(ShowScreen(main, "实景检查意见"), "btnAddRecord").PerformClick();   // 添加意见 at a point of the model
                DesktopUi.Expect<XtraInputBoxForm>(f => { f.Editor.EditValue = text; f.DialogResult = DialogResult.OK; });
                Click(x, 3000005);
            }
            var grid = DesktopUi.Field<GridView>(ShowScreen(main, "检查意见"), "gridView1");
            // Ordering by t == "屋顶破洞" puts false first, so the other opinion leads whatever the
            // grid order; the 检查意见 screen must list both of the open task's opinions.
            Assert.Equal(new[] { "墙面纹理模糊", "屋顶破洞" }, Enumerable.Range(0, grid.RowCount).Select(r => grid.GetRowCellDisplayText(r, "Describe")).OrderBy(t => t == "屋顶破洞"));
        });
    }
}
