/*
 * Drives the boundary-table form on the shared UI thread. Each test writes its input into a fresh
 * temporary folder, puts the path in the shape box and calls the box's lost-focus handler, which
 * loads the attribute fields into the field list. The first test then sets the code and name
 * fields and the output path, clicks the button and answers the queued message boxes in order. It
 * checks the field list, the message texts and the directed pairs in the written JSON. The second
 * test feeds a text file and expects one reported message and an empty field list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Tool.BoundaryTable;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using Newtonsoft.Json.Linq;
using Xunit;

// Tests of 078 (DRAMELIO.Tool.BoundaryTable): FrmBoundaryTable builds the table of neighbouring boundary polygons.
public class BoundaryTableTests
{
    private static readonly GeometryFactory Geo = new GeometryFactory();

    /// <summary>
    /// Square with its corner at (x, y), closed by repeating the first point; Box(500000, 3000000,
    /// 100) spans x 500000 to 500100, so a box at 500100 shares its east edge.
    /// </summary>
    private static Polygon Box(double x, double y, double size) =>
        Geo.CreatePolygon(new[] { new Coordinate(x, y), new Coordinate(x, y + size), new Coordinate(x + size, y + size), new Coordinate(x + size, y), new Coordinate(x, y) });

    /// <summary>
    /// The CODE and NAME attributes are the two fields the form is later told to use.
    /// </summary>
    private static IFeature Feature(Geometry shape, string code, string name) =>
        new Feature(shape, new AttributesTable { { "CODE", code }, { "NAME", name } });

    [Fact]
    public void Generate_WritesEachTouchingPairBothWays()
    {
        // A new folder per run, so no shapefile or JSON left by an earlier run is read here.
        var dir = Path.Combine(Path.GetTempPath(), "DesktopTests", "bt" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        var shp = Path.Combine(dir, "边界.shp");
        // A and B share an edge, C stands apart.
        Shapefile.WriteAllFeatures(new[]
        {
            Feature(Box(500000, 3000000, 100), "110101", "东城"),
            Feature(Box(500100, 3000000, 100), "110102", "西城"),
            Feature(Box(501000, 3000000, 100), "110105", "朝阳"),
        }, shp);
        var json = Path.Combine(dir, "接边.json");
        var texts = new List<string>();
        List<object> fields = null;
        DesktopUi.Run(() =>
        {
            var form = new FrmBoundaryTable();
            form.Show();
            Application.DoEvents();
            var btnShp = DesktopUi.Field<ButtonEdit>(form, "btnSHP");
            // The path as the file dialog gives it (a plain Unix path under Mono).
            btnShp.Text = shp;
            // Calling the lost-focus handler directly is what loads the file's fields into the
            // lists read next.
            DesktopUi.Call(form, "btnSHP_LostFocus", btnShp, EventArgs.Empty);
            var txtField = DesktopUi.Field<ComboBoxEdit>(form, "txtField");
            fields = txtField.Properties.Items.Cast<object>().ToList();
            txtField.Text = "CODE";
            DesktopUi.Field<ComboBoxEdit>(form, "nameField").Text = "NAME";
            DesktopUi.Field<ButtonEdit>(form, "btnPath").Text = json;

            // Both answers are queued before the click, in the order the boxes appear;
            // DesktopUi.Run fails if either never shows.
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            // There is no Explorer to show the file in here, so opening it fails after the table is written.
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            DesktopUi.Field<SimpleButton>(form, "btnYes").PerformClick();
            // Pumps messages until both boxes are answered and no operation is in progress, or 20
            // seconds pass; the assert catches the timeout case.
            var until = DateTime.Now.AddSeconds(20);
            while ((texts.Count < 2 || form.IsOperationInProgress) && DateTime.Now < until) Application.DoEvents();
            Assert.False(form.IsOperationInProgress);
        });

        // Both field lists offer the attribute fields, not the required ones (object id, shape).
        Assert.Equal(new object[] { "CODE", "NAME" }, fields);
        Assert.Equal("生成成功！", texts[0]);
        Assert.StartsWith("接边数据生成异常:", texts[1]);
        // Each entry becomes "Name>Value", sorted so write order does not matter. A and B touch at
        // x 500100, while C starts 900 further east, so exactly the two directed pairs of A and B
        // are expected.
        var pairs = JArray.Parse(File.ReadAllText(json)).Select(p => (string)p["Name"] + ">" + (string)p["Value"]).OrderBy(p => p).ToList();
        Assert.Equal(new[] { "110101东城_CSJC2023>110102西城_CSJC2023", "110102西城_CSJC2023>110101东城_CSJC2023" }, pairs);
    }

    [Fact]
    public void AFileThatIsNoFeatureClassIsReportedAndLeavesTheFieldListsEmpty()
    {
        var dir = Path.Combine(Path.GetTempPath(), "DesktopTests", "bt" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        var txt = Path.Combine(dir, "边界.txt");
        File.WriteAllText(txt, "x");
        var texts = new List<string>();
        DesktopUi.Run(() =>
        {
            var form = new FrmBoundaryTable();
            form.Show();
            Application.DoEvents();
            // Focus has left the box, as when its LostFocus handler runs.
            DesktopUi.Field<ButtonEdit>(form, "btnPath").Focus();
            var btnShp = DesktopUi.Field<ButtonEdit>(form, "btnSHP");
            btnShp.Text = txt;
            // Queued before the call, because the handler's modal box blocks the call until the
            // timer answers it.
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            DesktopUi.Call(form, "btnSHP_LostFocus", btnShp, EventArgs.Empty);
            Assert.Empty(DesktopUi.Field<ComboBoxEdit>(form, "txtField").Properties.Items);
        });
        Assert.StartsWith("获取字段异常:", Assert.Single(texts));
    }
}
