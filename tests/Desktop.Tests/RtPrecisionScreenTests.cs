using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.RT.OsgData.Entity;
using DRAMELIO.RT.Precision;
using DRAMELIO.RT.Viewer;
using DRAMELIO.RT.Viewer.Enum;
using NPOI.XSSF.UserModel;
using OsgGA;
using Xunit;

// The main window's precision screen (141 FrmMain, 实景三维 / 精度评价): the 055 UcPrecision beside a 059 Uc3DView
// over the current RT task's model, a model point picked with the mouse in that view.
public class RtPrecisionScreenTests
{
    [Fact]
    public void ModelPointIsPickedInTheScreensView()
    {
        var root = DesktopEnv.Init(EnumProjectType.RT);
        // the task's model: a tile set root\Data\tile\tile.obj, one flat 10x10 square at height 10
        var model = Path.Combine(root, "倾斜模型");
        var tile = Directory.CreateDirectory(Path.Combine(model, "Data", "Tile_+000_+000")).FullName;
        File.WriteAllText(Path.Combine(tile, "Tile_+000_+000.obj"), "v 0 0 10\nv 10 0 10\nv 10 10 10\nv 0 10 10\nf 1 2 3\nf 1 3 4");
        var task = new CheckTask { Id = Guid.NewGuid().ToString("N"), Name = "实景任务", EditTime = DateTime.Now, TaskType = EnumProjectType.RT };
        Assert.True(new TaskManager().Insert(task));
        Assert.True(new DataManager().Insert(new CheckObject { Id = Guid.NewGuid().ToString("N"), TaskId = task.Id, Name = "倾斜模型", Path = model }));
        AppInfo.CurCheckTask = task;
        // one surveyed check point: header, then id, description, X, Y, Z
        var book = Path.Combine(root, "检查点.xlsx");
        using (var wb = new XSSFWorkbook())
        {
            var sheet = wb.CreateSheet("检查点");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("点号");
            var row = sheet.CreateRow(1);
            row.CreateCell(0).SetCellValue("P1");
            row.CreateCell(1).SetCellValue("房角");
            row.CreateCell(2).SetCellValue(2.3);
            row.CreateCell(3).SetCellValue(5.4);
            row.CreateCell(4).SetCellValue(10.5);
            using (var fs = File.Create(book)) wb.Write(fs);
        }

        DesktopUi.Run(() =>
        {
            var view = new OsgViewControl(IntPtr.Zero).MainViewer;   // the view control all 3D views share
            view.ClearAll();
            // the 3D views of earlier tests' closed windows stay subscribed to the shared control's events: drop them
            typeof(FuncGUIEventHandler).GetField("EventHandle", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view.GUIEventHandler, null);
            // Behind the licence check: the window is built directly, as Program.Main does after CheckLic.
            var form = DesktopUi.MainWindow();
            var screen = DesktopUi.ShowScreen(form, "精度评价");
            var uc = screen.Controls.OfType<UcPrecision>().Single();
            var view3d = screen.Controls.OfType<Uc3DView>().Single();
            Assert.True(view3d.Scene.ContainsLayer("倾斜模型"));   // the task's model loaded as the screen showed

            DesktopUi.Expect<Form>(f =>
            {
                var dialog = DesktopUi.Field<FileDialog>(f, "owner");
                DesktopUi.Field<ComboBox>(dialog, "fileNameComboBox").Text = book;
                DesktopUi.Field<Button>(dialog, "openSaveButton").PerformClick();
            });
            DesktopUi.Field<BarItem>(uc, "btnImportExcel").PerformClick();
            Assert.True(view3d.Scene.ContainsLayer("P1_C"));   // the check point marked in the view
            var grid = DesktopUi.Field<GridView>(uc, "gridView1");
            grid.FocusedRowHandle = 0;
            DesktopUi.Field<BarCheckItem>(uc, "barCheckAutoJump").Checked = false;
            DesktopUi.Field<BarItem>(uc, "btnStartCollect").PerformClick();
            Assert.Equal(EnumMouseMode.AddPrecisionPoint, view3d.MouseMode);

            foreach (var t in new[] { GUIEventAdapter.EventType.PUSH, GUIEventAdapter.EventType.RELEASE })
                view.GUIEventHandler.Dispatch(new GUIEventAdapter { eventType = t, ButtonMask = GUIEventAdapter.MouseButtonMask.LEFT_MOUSE_BUTTON, X = 2, Y = 5 }, new GUIActionAdapter());

            Assert.Equal(new[] { 2.0, 5.0, 10.0 }, new[] { "ModelX", "ModelY", "ModelZ" }.Select(c => (double)grid.GetRowCellValue(0, c)));
            Assert.Equal(0.5, (double)grid.GetRowCellValue(0, "PlaneDiff"), 6);
            Assert.Equal(-0.5, (double)grid.GetRowCellValue(0, "ElevationDiff"), 6);
            Assert.True(view3d.Scene.ContainsLayer("P1_M"));   // the model point marked in the view
            DesktopUi.Field<BarItem>(uc, "btnStartCollect").PerformClick();   // stop collecting: the view's mouse is back to normal
            Assert.Equal(EnumMouseMode.Default, view3d.MouseMode);
        });
    }
}
