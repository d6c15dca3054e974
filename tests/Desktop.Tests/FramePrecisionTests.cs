using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Precision;
using DRAMELIO.Frame.Precision.Enum;
using DRAMELIO.Frame.Precision.Util;
using DRAMELIO.Frame.Tools;
using NetTopologySuite.Geometries;
using NPOI.XSSF.UserModel;
using Xunit;

// Tests of 041 (DRAMELIO.Frame.Precision: FrmPrecision, the map precision window): check points imported from a workbook
// (FrmImportPoint) against a map layer, the map points collected automatically, a point corrected by hand in the grid,
// and the statistics read back; plus the scoring rules of the statistics.
public class FramePrecisionTests
{
    private readonly string _root = DesktopEnv.Init();
    private static readonly GeometryFactory Geo = new GeometryFactory();

    private static void Click(FrmPrecision form, string element) =>
        DesktopUi.Field<Button>(DesktopUi.Field<object>(form, element), "View").PerformClick();

    private static string Caption(FrmPrecision form, string item) => DesktopUi.Field<BarItem>(form, item).Caption;

    /// <summary>Answers an open file dialog with the file name and presses its open button.</summary>
    private static void PickFile(string file) => DesktopUi.Expect<Form>(f =>
    {
        var dialog = DesktopUi.Field<FileDialog>(f, "owner");
        DesktopUi.Field<ComboBox>(dialog, "fileNameComboBox").Text = file;
        DesktopUi.Field<Button>(dialog, "openSaveButton").PerformClick();
    });

    /// <summary>Check points as handed in: header 点号, X, Y, then one row per point.</summary>
    private string CheckPointBook(params object[][] rows)
    {
        var file = Path.Combine(_root, "检查点.xlsx");
        using (var book = new XSSFWorkbook())
        {
            var sheet = book.CreateSheet("检查点");
            var header = sheet.CreateRow(0);
            var names = new[] { "点号", "X", "Y" };
            for (int c = 0; c < names.Length; c++) header.CreateCell(c).SetCellValue(names[c]);
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r + 1);
                row.CreateCell(0).SetCellValue((string)rows[r][0]);
                for (int c = 1; c < rows[r].Length; c++)
                    if (rows[r][c] != null) row.CreateCell(c).SetCellValue(Convert.ToDouble(rows[r][c]));
            }
            using (var fs = File.Create(file)) book.Write(fs);
        }
        return file;
    }

    /// <summary>The plane points as the import form hands them to the window: check point P1 at (500000, 3000000).</summary>
    private static DataTable CheckPointP1()
    {
        var points = AccuracyDataManager.CreatePlaneDataTable();
        points.Rows.Add(points.NewRow());
        points.Rows[0][AccuracyDataManager.PointNumColumn] = "P1";
        points.Rows[0][AccuracyDataManager.CheckPointXCoordinateColumn] = "500000";
        points.Rows[0][AccuracyDataManager.CheckPointYCoordinateColumn] = "3000000";
        return points;
    }

    /// <summary>
    /// The job: the map layer (surveyed corners) added, check points imported from Excel (a row without Y is left
    /// out), map points collected automatically (each check point takes the nearest map point; one with none nearby
    /// becomes a gross error and fails the score), that point's map position typed into the grid, and the figures
    /// read back from the grid and the statistics bar.
    /// </summary>
    [Fact]
    public void CheckPointsAgainstLayer_CollectsNearestPointsAndScores()
    {
        var layerDir = Path.Combine(_root, "底图");
        Findings.Layer(layerDir, "控制点",
            (Geo.CreatePoint(new Coordinate(500000, 3000000)), new { NAME = "A" }),
            (Geo.CreatePoint(new Coordinate(501000, 3000000)), new { NAME = "B" }),
            (Geo.CreatePoint(new Coordinate(500000, 3001000)), new { NAME = "C" }),
            (Geo.CreatePoint(new Coordinate(501000, 3001000)), new { NAME = "D" }));
        // The path as the file dialog gives it (a plain Unix path under Mono).
        var shp = Path.Combine(layerDir, "控制点.shp");
        var book = CheckPointBook(
            new object[] { "P1", 500000.3, 3000000.4 },
            new object[] { "P2", 501000.6, 3000000.0 },
            new object[] { "P3", 499999.94, 3001000.08 },
            new object[] { "P4", 501000.12, 3000999.84 },
            new object[] { "P5", 500500.0, 3000500.0 },
            new object[] { "P6", 500600.0, null });
        var texts = new List<string>();

        DesktopUi.Run(() =>
        {
            var form = new FrmPrecision(EnumPrecisionType.Plane);
            form.Show();
            Application.DoEvents();
            var view = DesktopUi.Field<GridView>(form, "gridView");

            DesktopUi.Expect<FrmSelectData>(f => { f.FileName = shp; f.FileNames = new List<string> { shp }; f.DialogResult = DialogResult.OK; });
            Click(form, "btnAddData");
            Assert.Equal(1, DesktopUi.Field<ESRI.ArcGIS.Controls.AxMapControl>(form, "axMapControl1").LayerCount);

            DesktopUi.Expect<FrmImportPoint>(f =>
            {
                PickFile(book);
                DesktopUi.Field<BarItem>(f, "btnImportExcel").PerformClick();
                Assert.Equal(6, DesktopUi.Field<GridView>(f, "gridViewPanel").RowCount);
                DesktopUi.Field<BarItem>(f, "btnSave").PerformClick();
            });
            Click(form, "btnImportPoint");
            Assert.Equal(new[] { "P1", "P2", "P3", "P4", "P5" }, Enumerable.Range(0, view.RowCount).Select(r => $"{view.GetRowCellValue(r, AccuracyDataManager.PointNumColumn)}"));
            // The grid focuses the first imported point.
            Assert.Equal("当前点数1 / 总点数5", DesktopUi.Field<DevExpress.XtraEditors.LabelControl>(form, "labDataIndex").Text);

            DesktopUi.Expect<FrmCollectPlaneMethod>(f =>
            {
                DesktopUi.Field<RadioButton>(f, "rdAuto").Checked = true;
                DesktopUi.Field<DevExpress.XtraEditors.SimpleButton>(f, "btnOk").PerformClick();
            });
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Click(form, "btnCollect");
            Assert.Equal(new[] { "采集完成!" }, texts);

            string Cell(int r, string column) => $"{view.GetRowCellValue(r, column)}";
            Assert.Equal(new[] { "500000", "501000", "500000", "501000", "0" }, Enumerable.Range(0, 5).Select(r => Cell(r, AccuracyDataManager.GraphicPointXCoordinateColumn)));
            Assert.Equal(new[] { "0.5", "0.6", "0.1", "0.2" }, Enumerable.Range(0, 4).Select(r => Cell(r, AccuracyDataManager.ErrorValueColumn)));
            Assert.Equal(new[] { "", "", "", "", "粗差" }, Enumerable.Range(0, 5).Select(r => Cell(r, AccuracyDataManager.RemarkColumn)));
            // The gross error stays out of the mean error (0.35 over the four others) but fails the gross-error rate.
            Assert.Equal(new[] { "5", "0.35", "1", "0.2", "不合格" },
                new[] { "txtPointCount", "txtMeanSquareError", "txtGrossErrorCount", "txtGrossErrorRate", "txtScore" }.Select(i => Caption(form, i)));

            // P5's map point measured by hand and typed into the grid: its error is worked out again and the score passes.
            view.SetRowCellValue(4, AccuracyDataManager.GraphicPointXCoordinateColumn, "500500.15");
            view.SetRowCellValue(4, AccuracyDataManager.GraphicPointYCoordinateColumn, "3000500.2");
            Assert.Equal("0.25", Cell(4, AccuracyDataManager.ErrorValueColumn));
            Assert.Equal("", Cell(4, AccuracyDataManager.RemarkColumn));
            Assert.Equal(new[] { "5", "0.33", "0", "0", "80.4" },
                new[] { "txtPointCount", "txtMeanSquareError", "txtGrossErrorCount", "txtGrossErrorRate", "txtScore" }.Select(i => Caption(form, i)));
            var data = (DataTable)DesktopUi.Field<DevExpress.XtraGrid.GridControl>(form, "gridControl1").DataSource;
            Assert.Equal(new object[] { 4, 1, 0 }, new[] { AccuracyDataManager.GrossErrorCount1Name, AccuracyDataManager.GrossErrorCount2Name, AccuracyDataManager.GrossErrorCount3Name }.Select(k => data.ExtendedProperties[k]));

            // The same points handed in again with the existing data kept (as the import form does when saved
            // unchanged) keep the map points collected so far.
            var again = AccuracyDataManager.CreatePlaneDataTable();
            foreach (DataRow r in data.Rows)
            {
                var row = again.NewRow();
                foreach (var c in new[] { AccuracyDataManager.PointNumColumn, AccuracyDataManager.CheckPointXCoordinateColumn, AccuracyDataManager.CheckPointYCoordinateColumn }) row[c] = r[c];
                again.Rows.Add(row);
            }
            DesktopUi.Call(form, "ImportCollectPoints", again, null, false);
            Assert.Equal(new[] { "500000", "501000", "500000", "501000", "500500.15" }, Enumerable.Range(0, 5).Select(r => Cell(r, AccuracyDataManager.GraphicPointXCoordinateColumn)));
            Assert.Equal("0.25", Cell(4, AccuracyDataManager.ErrorValueColumn));

            // Sorted by error (P3, P4, P5, P1, P2), the third grid row is P5: a map position typed there is P5's.
            view.Columns[AccuracyDataManager.ErrorValueColumn].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            Assert.Equal("P5", Cell(2, AccuracyDataManager.PointNumColumn));
            view.SetRowCellValue(2, AccuracyDataManager.GraphicPointXCoordinateColumn, "500500.3");
            data = (DataTable)DesktopUi.Field<DevExpress.XtraGrid.GridControl>(form, "gridControl1").DataSource;
            var p5 = data.Rows.Cast<DataRow>().Single(r => $"{r[AccuracyDataManager.PointNumColumn]}" == "P5");
            Assert.Equal("0.361", $"{p5[AccuracyDataManager.ErrorValueColumn]}");
        });
    }

    /// <summary>
    /// The import form reopened on the last points (as the window does) and saved unchanged takes the columns the
    /// user picked last time (东, 北), not the ones it would guess from the names (X, Y).
    /// </summary>
    [Fact]
    public void ImportPointsReopened_KeepsTheColumnsPickedLastTime()
    {
        var last = new DataTable();
        foreach (var c in new[] { "点号", "X", "Y", "东", "北" }) last.Columns.Add(c);
        last.Rows.Add("P1", "1", "2", "500000.3", "3000000.4");
        last.ExtendedProperties[AccuracyDataManager.PointNumColumn] = "点号";
        last.ExtendedProperties[AccuracyDataManager.CheckPointXCoordinateColumn] = "东";
        last.ExtendedProperties[AccuracyDataManager.CheckPointYCoordinateColumn] = "北";
        last.ExtendedProperties[AccuracyDataManager.CheckPointHCoordinateColumn] = "";
        DataTable saved = null;
        DesktopUi.Run(() =>
        {
            var form = new FrmImportPoint(EnumPrecisionType.Plane, (data, source, importNew) => saved = data, last);
            DesktopUi.Field<BarItem>(form, "btnSave").PerformClick();
        });
        Assert.Equal(("500000.3", "3000000.4"), ($"{saved.Rows[0][AccuracyDataManager.CheckPointXCoordinateColumn]}", $"{saved.Rows[0][AccuracyDataManager.CheckPointYCoordinateColumn]}"));
    }

    /// <summary>
    /// A workbook dropped on the import form and a collect range drawn: the point inside is saved, the one outside is
    /// not, and a point without Y does not stop the range from being applied.
    /// </summary>
    [Fact]
    public void DroppedPointsInACollectRange_AreTheOnesSaved()
    {
        var book = CheckPointBook(new object[] { "P1", 500000.3, 3000000.4 }, new object[] { "P2", 501000.6, 3000000.0 }, new object[] { "P6", 500600.0, null });
        DataTable saved = null;
        DesktopUi.Run(() =>
        {
            var form = new FrmImportPoint(EnumPrecisionType.Plane, (data, source, importNew) => saved = data) { Owner = new Form() };
            var drop = new DataObject(DataFormats.FileDrop, new[] { book });
            DesktopUi.Call(form, "FrmImportPoint_DragEnter", form, new DragEventArgs(drop, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            form.UpdateCollectRange(Geo.CreatePolygon(new[] { new Coordinate(499900, 2999900), new Coordinate(500700, 2999900), new Coordinate(500700, 3000700), new Coordinate(499900, 3000700), new Coordinate(499900, 2999900) }));
            DesktopUi.Field<BarItem>(form, "btnSave").PerformClick();
        });
        Assert.Equal(new[] { "P1" }, saved.Rows.Cast<DataRow>().Select(r => $"{r[AccuracyDataManager.PointNumColumn]}"));
    }

    /// <summary>
    /// Sheets by layer: a check point's X corrected in the grid stays when a sheet is picked, which rebuilds the grid
    /// from the whole point table.
    /// </summary>
    [Fact]
    public void CheckPointCorrectedInTheGrid_StaysWhenASheetIsPicked()
    {
        var tif = Path.Combine(_root, "H50G001001.tif");
        File.WriteAllBytes(tif, new byte[0]);
        var method = AccuracyDataManager.SheetMethod;
        try
        {
            DesktopUi.Run(() =>
            {
                var form = new FrmPrecision(EnumPrecisionType.Plane);
                form.Show();
                Application.DoEvents();
                DesktopUi.Expect<FrmSelectData>(f => { f.FileName = tif; f.FileNames = new List<string> { tif }; f.DialogResult = DialogResult.OK; });
                Click(form, "btnAddData");
                AccuracyDataManager.SheetMethod = EnumSheetMethod.ByLayer;
                var points = CheckPointP1();
                DesktopUi.Call(form, "ImportCollectPoints", points, points.Copy(), true);
                var view = DesktopUi.Field<GridView>(form, "gridView");
                view.SetRowCellValue(0, AccuracyDataManager.CheckPointXCoordinateColumn, "500000.5");
                // The point lies on no sheet's raster, so it is listed under 未分幅.
                DesktopUi.Field<BarEditItem>(form, "comboxCurrentSheetNum").EditValue = "未分幅";
                Assert.Equal("500000.5", $"{view.GetRowCellValue(0, AccuracyDataManager.CheckPointXCoordinateColumn)}");
            });
        }
        finally
        {
            AccuracyDataManager.SheetMethod = method;
        }
    }

    /// <summary>
    /// 平面精度统计 opened from the main window shows its 地图工具 bar along the top, and pressing 放大 on it makes
    /// zooming in the map's tool.
    /// </summary>
    [Fact]
    public void MapToolBar_IsShownAndItsToolsPress()
    {
        DesktopUi.Run(() =>
        {
            DesktopUi.Command(DesktopUi.MainWindow(), "平面精度统计");
            var form = Application.OpenForms.OfType<FrmPrecision>().Single();
            Application.DoEvents();
            var strip = DesktopUi.Field<Control>(form, "barDockControlTop").Controls.OfType<ToolStrip>().Single();
            var shown = strip.Items.Cast<ToolStripItem>().Where(i => i.Visible && i.Text != "").ToList();
            Assert.Equal(new[] { "打开地图文档", "添加数据", "平移", "放大", "缩小", "全图", "识别", "测量", "自动添加检查点", "导出" }, shown.Select(i => i.Text));
            shown.Single(i => i.Text == "放大").PerformClick();
            Assert.IsType<ESRI.ArcGIS.Controls.ControlsMapZoomInToolClass>(DesktopUi.Field<ESRI.ArcGIS.Controls.AxMapControl>(form, "axMapControl1").CurrentTool);
        });
    }

    /// <summary>
    /// With both maps shown (same-frame collection), a map point typed into the grid is drawn on the second map, where
    /// map points are collected, and the check point stays alone on the first.
    /// </summary>
    [Fact]
    public void MapPointTypedWithBothMapsShown_IsDrawnOnTheSecondMap()
    {
        DesktopUi.Run(() =>
        {
            var form = new FrmPrecision(EnumPrecisionType.Plane);
            form.Show();
            Application.DoEvents();
            DesktopUi.Call(form, "ImportCollectPoints", CheckPointP1(), null, true);
            DesktopUi.Call(form, "EnabledSameCollect", true);
            var view = DesktopUi.Field<GridView>(form, "gridView");
            view.SetRowCellValue(0, AccuracyDataManager.GraphicPointXCoordinateColumn, "500000.3");
            view.SetRowCellValue(0, AccuracyDataManager.GraphicPointYCoordinateColumn, "3000000.4");
            int Drawn(string map) => DesktopUi.Field<List<ESRI.ArcGIS.Carto.IElement>>(DesktopUi.Field<ESRI.ArcGIS.Controls.AxMapControl>(form, map).Map, "Elements").Count;
            Assert.Equal((2, 2), (Drawn("axMapControl1"), Drawn("axMapControl2")));
        });
    }

    /// <summary>The scale box sets the map's extent; emptied or holding letters, it leaves the map where it was.</summary>
    [Fact]
    public void ScaleBoxEmptiedOrNotANumber_KeepsTheMapExtent()
    {
        DesktopUi.Run(() =>
        {
            var form = new FrmPrecision(EnumPrecisionType.Plane);
            form.Show();
            Application.DoEvents();
            var map = DesktopUi.Field<ESRI.ArcGIS.Controls.AxMapControl>(form, "axMapControl1");
            var scale = DesktopUi.Field<BarEditItem>(form, "editScaleRatio");
            var extent = new ESRI.ArcGIS.Geometry.EnvelopeClass();
            extent.PutCoords(500000, 3000000, 502000, 3002000);
            map.Extent = extent;
            scale.EditValue = "1000";
            var shown = (map.Extent.XMin, map.Extent.YMin, map.Extent.XMax, map.Extent.YMax);
            Assert.Equal((500500, 501500), (shown.XMin, shown.XMax));
            scale.EditValue = "";
            scale.EditValue = "abc";
            Assert.Equal(shown, (map.Extent.XMin, map.Extent.YMin, map.Extent.XMax, map.Extent.YMax));
        });
    }

    /// <summary>Runs the statistics over the given errors (plane point errors or signed height differences).</summary>
    private static string[] Statistics(EnumPrecisionType type, params string[] errors)
    {
        string[] figures = null;
        DesktopUi.Run(() =>
        {
            var form = new FrmPrecision(type);
            var table = type == EnumPrecisionType.Plane ? AccuracyDataManager.CreatePlaneDataTable() : AccuracyDataManager.CreateHeightDataTable();
            var column = type == EnumPrecisionType.Plane ? AccuracyDataManager.ErrorValueColumn : AccuracyDataManager.HeightDifferenceColumn;
            for (int i = 0; i < errors.Length; i++)
            {
                var row = table.NewRow();
                row[AccuracyDataManager.PointNumColumn] = "P" + i;
                row[column] = errors[i];
                table.Rows.Add(row);
            }
            DesktopUi.Call(form, "RefreshCalculateResult", table);
            figures = new[] { "txtPointCount", "txtMeanSquareError", "txtGrossErrorCount", "txtGrossErrorRate", "txtScore" }.Select(i => Caption(form, i)).ToArray();
        });
        return figures;
    }

    /// <summary>
    /// The scoring rules (allowed mean error 0.5, gross errors beyond 2×0.5, at most 5% gross errors): the mean
    /// absolute error up to 19 points and the root mean square beyond (divided by √2 for equal-precision checks),
    /// the full-score band of each standard, a gross error at and beyond the limit, blank rows, and signed heights.
    /// </summary>
    [Fact]
    public void Statistics_ScoreByStandardMethodAndGrossErrors()
    {
        var plane = EnumPrecisionType.Plane;
        var many = Enumerable.Repeat("0.1", 10).Concat(Enumerable.Repeat("0.5", 10)).ToArray();
        try
        {
            Assert.Equal(new[] { "2", "0.15", "0", "0", "100" }, Statistics(plane, "0.1", "0.2", ""));
            Assert.Equal(new[] { "2", "0.5", "0", "0", "60" }, Statistics(plane, "0.5", "0.5"));
            Assert.Equal(new[] { "2", "0.65", "0", "0", "不合格" }, Statistics(plane, "0.6", "0.7"));
            // 1.0 is at the gross-error limit and still counts; 1.5 is a gross error, out of the mean and over the rate.
            Assert.Equal(new[] { "3", "0.6", "1", "0.333", "不合格" }, Statistics(plane, "0.2", "1.0", "1.5"));
            Assert.Equal(new[] { "1", "--", "1", "1", "不合格" }, Statistics(plane, "2"));
            Assert.Equal(new[] { "20", "0.361", "0", "0", "76.73" }, Statistics(plane, many));
            Assert.Equal(new[] { "2", "0.3", "0", "0", "84" }, Statistics(EnumPrecisionType.Elevation, "-0.2", "0.4"));
            Assert.Equal(new[] { "1", "0.16", "0", "0", "100" }, Statistics(plane, "0.16"));

            AccuracySettingManager.DetectionMethod = EnumDetectionMethod.GB18316;
            Assert.Equal(new[] { "1", "0.16", "0", "0", "98.86" }, Statistics(plane, "0.16"));
            Assert.Equal(new[] { "1", "0.15", "0", "0", "100" }, Statistics(plane, "0.15"));

            AccuracySettingManager.EvaluationMethod = EnumEvaluationMethod.Equal;
            Assert.Equal(new[] { "20", "0.255", "0", "0", "88.01" }, Statistics(plane, many));
        }
        finally
        {
            AccuracySettingManager.DetectionMethod = EnumDetectionMethod.GB24356;
            AccuracySettingManager.EvaluationMethod = EnumEvaluationMethod.Height;
        }
    }
}
