/*
 * Runs the elevation precision form end to end. A polygon layer with heights in GC and a workbook
 * of two check points are written inside a fresh workspace. The form's buttons are then clicked,
 * and each dialog they open is answered by a handler queued beforehand, in the order the dialogs
 * appear. The test checks the completion message, the collected heights and their differences from
 * the surveyed ones.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Precision;
using DRAMELIO.Frame.Precision.Util;
using DRAMELIO.Frame.Tools;
using NetTopologySuite.Geometries;
using NPOI.XSSF.UserModel;
using Xunit;

// 高程精度统计 (041 FrmPrecision, elevation): the heights of check points taken from a map layer just added, which is
// visible as layers are when made (collection skips hidden layers).
public class ElevationPrecisionTests
{
    /// <summary>
    /// Each test instance gets its own workspace and databases; the layer and workbook are written
    /// under it.
    /// </summary>
    private readonly string _root = DesktopEnv.Init();

    /// <summary>
    /// Clicks the View button held by the named element field of the form.
    /// </summary>
    private static void Click(FrmPrecision form, string element) =>
        DesktopUi.Field<Button>(DesktopUi.Field<object>(form, element), "View").PerformClick();

    [Fact]
    public void HeightsAreCollectedFromTheAddedLayer()
    {
        var layerDir = Path.Combine(_root, "底图");
        // Two adjacent 100 m squares: P1 at (500050, 3000050) falls in the one with GC 100, and P2
        // at (500150, 3000050) in the one with GC 120.
        Findings.Layer(layerDir, "高程面", (Findings.Box(500000, 3000000, 100, 100), new { GC = 100.0 }), (Findings.Box(500100, 3000000, 100, 100), new { GC = 120.0 }));
        var shp = Path.Combine(layerDir, "高程面.shp");
        var book = Path.Combine(_root, "检查点.xlsx");
        using (var workbook = new XSSFWorkbook())
        {
            var sheet = workbook.CreateSheet("检查点");
            // A header row, then point name, X, Y and surveyed height; strings are written as text
            // and numbers as doubles.
            var rows = new[] { new object[] { "点号", "X", "Y", "高程" }, new object[] { "P1", 500050.0, 3000050.0, 100.3 }, new object[] { "P2", 500150.0, 3000050.0, 119.6 } };
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < 4; c++)
                    if (rows[r][c] is string s) row.CreateCell(c).SetCellValue(s); else row.CreateCell(c).SetCellValue((double)rows[r][c]);
            }
            using (var fs = File.Create(book)) workbook.Write(fs);
        }

        DesktopUi.Run(() =>
        {
            var form = new FrmPrecision(EnumPrecisionType.Elevation);
            form.Show();
            Application.DoEvents();
            var view = DesktopUi.Field<GridView>(form, "gridView");
            // Setting DialogResult closes the selection dialog as if OK were pressed, with the
            // shapefile as its choice.
            DesktopUi.Expect<FrmSelectData>(f => { f.FileName = shp; f.FileNames = new List<string> { shp }; f.DialogResult = DialogResult.OK; });
            Click(form, "btnAddData");
            DesktopUi.Expect<FrmImportPoint>(f =>
            {
                // Queued inside the import dialog's handler, so it is next when btnImportExcel
                // opens the file dialog, reached through the form's owner field.
                DesktopUi.Expect<Form>(d =>
                {
                    var dialog = DesktopUi.Field<FileDialog>(d, "owner");
                    DesktopUi.Field<ComboBox>(dialog, "fileNameComboBox").Text = book;
                    DesktopUi.Field<Button>(dialog, "openSaveButton").PerformClick();
                });
                DesktopUi.Field<BarItem>(f, "btnImportExcel").PerformClick();
                DesktopUi.Field<BarItem>(f, "btnSave").PerformClick();
            });
            Click(form, "btnImportPoint");
            // One grid row per workbook point.
            Assert.Equal(2, view.RowCount);

            // Automatic collection from the DLG layer's height field GC.
            DesktopUi.Expect<FrmCollectMethod>(f =>
            {
                DesktopUi.Field<ComboBoxEdit>(f, "cbEditDataType").EditValue = "DLG";
                DesktopUi.Field<TextEdit>(f, "txtHeightField").EditValue = "GC";
                DesktopUi.Call(f, "BtnOk_MouseClick", null, null);
            });
            var texts = new List<string>();
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Click(form, "btnCollect");
            Assert.Equal(new[] { "采集完成!" }, texts);
            Assert.Equal(new[] { "100", "120" }, Enumerable.Range(0, 2).Select(r => $"{view.GetRowCellValue(r, AccuracyDataManager.GraphicPointHCoordinateColumn)}"));
            // Surveyed minus collected height: 100.3 - 100 = 0.3 and 119.6 - 120 = -0.4.
            Assert.Equal(new[] { "0.3", "-0.4" }, Enumerable.Range(0, 2).Select(r => $"{view.GetRowCellValue(r, AccuracyDataManager.HeightDifferenceColumn)}"));
        });
    }
}
