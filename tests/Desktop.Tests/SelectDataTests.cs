/*
 * Builds a throwaway folder holding a geodatabase folder, a shapefile with its side files, a text
 * file and a sub folder, opens FrmSelectData on it and drives its grid to check what it lists and
 * what it returns. MakeData and Open set up each test. Listed and Handle map grid rows to file
 * names. Click calls the form's private row-click handler with a made-up mouse event, and the
 * tests set the grid selection themselves first, because the result follows the selected rows.
 * Every test runs its UI work inside DesktopUi.Run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Tools;
using DRAMELIO.Frame.Tools.SelectDataUtil;
using Xunit;

// Tests of 045 (DRAMELIO.Frame.Tools): picking data with FrmSelectData in a folder the test makes.
public class SelectDataTests
{
    /// <summary>A folder with a file geodatabase, a shapefile (with its side files), a text file and a sub folder.</summary>
    private static string MakeData()
    {
        // The GUID suffix gives each call its own folder, so tests never see one another's files.
        var dir = Path.Combine(Path.GetTempPath(), "DesktopTests", "data" + Guid.NewGuid().ToString("N"));
        // The .gdb is a directory, so the form has to treat a folder with that suffix as data
        // rather than as a folder to enter, as the double-click test expects.
        Directory.CreateDirectory(Path.Combine(dir, "城市.gdb"));
        Directory.CreateDirectory(Path.Combine(dir, "子目录"));
        // This is the only entry in the sub folder, so entering it must leave exactly one listed
        // row.
        File.WriteAllText(Path.Combine(dir, "子目录", "内部.shp"), "x");
        // Only names and extensions matter here; the "x" content is never read as shapefile data.
        foreach (var ext in new[] { ".shp", ".shx", ".dbf" }) File.WriteAllText(Path.Combine(dir, "道路" + ext), "x");
        File.WriteAllText(Path.Combine(dir, "说明.txt"), "x");
        return dir;
    }

    private static FrmSelectData Open(string dir, EnumFileType filter = EnumFileType.None)
    {
        // Both properties are set before Show, so the first load already uses them. With
        // EnumFileType.None the form falls back to its own default filter, which the first test
        // expects to be the vector one.
        var form = new FrmSelectData { InitFolder = dir, DefaultSelectFilter = filter };
        form.Show();
        // Lets the form's queued load messages run, so the grid is filled before the caller reads
        // it.
        Application.DoEvents();
        return form;
    }

    private static GridView List(FrmSelectData form) => DesktopUi.Field<GridView>(form, "gridListView");

    private static List<string> Listed(FrmSelectData form)
    {
        var view = List(form);
        // Handles 0 to RowCount-1 cover the rows the view shows. Only the file name is kept, so
        // assertions do not depend on the random temp path.
        return Enumerable.Range(0, view.RowCount).Select(h => Path.GetFileName(((FileSystemEntry)view.GetRow(h)).Path)).ToList();
    }

    private static int Handle(FrmSelectData form, string name)
    {
        var view = List(form);
        // Single throws when the name is missing or appears twice, so a wrong listing fails the
        // test right here.
        return Enumerable.Range(0, view.RowCount).Single(h => Path.GetFileName(((FileSystemEntry)view.GetRow(h)).Path) == name);
    }

    private static void Click(FrmSelectData form, int handle, int clicks)
    {
        DesktopUi.Call(form, "GridListView_RowClick", List(form), new RowClickEventArgs(new MouseEventArgs(MouseButtons.Left, clicks, 0, 0, 0), handle));
    }

    [Fact]
    public void PickData_SelectsTheGeodatabaseAndTheShapefile()
    {
        var dir = MakeData();
        DesktopUi.Run(() =>
        {
            var form = Open(dir);
            // The vector filter (the default) lists folders, the .gdb and the .shp, not the side files or the text file.
            Assert.Equal(new[] { "城市.gdb", "子目录", "道路.shp" }, Listed(form).OrderBy(s => s, StringComparer.Ordinal));

            // A first choice, then changed: the result follows the last selection.
            List(form).SelectRow(Handle(form, "道路.shp"));
            // A single click after selecting one row sets a first choice, which the next steps
            // replace.
            Click(form, Handle(form, "道路.shp"), 1);
            List(form).ClearSelection();
            List(form).SelectRow(Handle(form, "城市.gdb"));
            List(form).SelectRow(Handle(form, "道路.shp"));
            // Two rows are selected now, so FileNames is expected to hold both in selection order,
            // gdb then shp, and FileName the first of them.
            Click(form, Handle(form, "道路.shp"), 1);
            DesktopUi.Field<DevExpress.XtraEditors.SimpleButton>(form, "btnOk").PerformClick();

            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal(new[] { Path.Combine(dir, "城市.gdb"), Path.Combine(dir, "道路.shp") }, form.FileNames);
            Assert.Equal(Path.Combine(dir, "城市.gdb"), form.FileName);
        });
    }

    [Fact]
    public void DoubleClick_AcceptsAGeodatabaseAndEntersAFolder()
    {
        var dir = MakeData();
        DesktopUi.Run(() =>
        {
            var form = Open(dir);
            // Two clicks on a plain folder navigate into it instead of accepting it.
            Click(form, Handle(form, "子目录"), 2);
            Assert.Equal(new[] { "内部.shp" }, Listed(form));
            Assert.NotEqual(DialogResult.OK, form.DialogResult);

            // A fresh form is opened because the first one now shows the sub folder.
            form.Close();
            form = Open(dir);
            // A double click on the .gdb accepts it at once, setting DialogResult to OK without
            // the OK button.
            Click(form, Handle(form, "城市.gdb"), 2);
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal(Path.Combine(dir, "城市.gdb"), form.FileName);
        });
    }

    [Fact]
    public void OkWithoutSelection_StaysOpen_AndCancelClearsTheChoice()
    {
        var dir = MakeData();
        DesktopUi.Run(() =>
        {
            var form = Open(dir);
            // A plain folder is not data: selecting it chooses nothing, and OK does not close.
            List(form).SelectRow(Handle(form, "子目录"));
            Click(form, Handle(form, "子目录"), 1);
            DesktopUi.Field<DevExpress.XtraEditors.SimpleButton>(form, "btnOk").PerformClick();
            Assert.NotEqual(DialogResult.OK, form.DialogResult);
            Assert.Empty(form.FileNames);

            List(form).SelectRow(Handle(form, "道路.shp"));
            Click(form, Handle(form, "道路.shp"), 1);
            Assert.Single(form.FileNames);
            DesktopUi.Field<DevExpress.XtraEditors.SimpleButton>(form, "btnCancel").PerformClick();
            Assert.Equal(DialogResult.Cancel, form.DialogResult);
            // Cancel empties the choice: FileNames becomes empty and FileName becomes an empty
            // string rather than null.
            Assert.Empty(form.FileNames);
            Assert.Equal("", form.FileName);
        });
    }

    [Fact]
    public void AllFilesLink_ListsEveryFile()
    {
        var dir = MakeData();
        DesktopUi.Run(() =>
        {
            var form = Open(dir);
            // The user picks the "所有文件" link (fifth in the designer's list).
            DesktopUi.Field<DevExpress.XtraNavBar.NavBarGroup>(form, "navBarGroup1").SelectedLinkIndex = 4;
            // With this filter the side files and the text file are listed too, besides the
            // folders.
            Assert.Equal(new[] { "城市.gdb", "子目录", "说明.txt", "道路.dbf", "道路.shp", "道路.shx" }, Listed(form).OrderBy(s => s, StringComparer.Ordinal));
        });
    }

    [Fact]
    public void ParseFilter_ReadsLabelsAndExtensions()
    {
        DesktopUi.Run(() =>
        {
            var form = new FrmSelectData();
            // The input is label|patterns pairs with patterns split on ';'. Each "*.ext" becomes a
            // lower-case ".ext", so "*.SHP" gives ".shp" and "*.*" gives ".*".
            var filter = form.ParseFilter("矢量数据|*.gdb;*.SHP|所有|*.*");
            Assert.Equal(new[] { ".gdb", ".shp" }, filter["矢量数据"]);
            Assert.Equal(new[] { ".*" }, filter["所有"]);
            // Assert.Throws requires the exact type Exception, so a label with no pattern part
            // must throw plain Exception, not a subclass.
            Assert.Throws<Exception>(() => form.ParseFilter("矢量数据"));
        });
    }
}
