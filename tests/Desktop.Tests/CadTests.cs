/*
 * Builds a small drawing as DXF group-code text and opens it in the CAD view, hosted on a shown
 * form. Selection is driven by turning drawing coordinates into screen points and calling the
 * view's mouse-down and mouse-up handlers. The first test reads attributes of the last selected
 * entity, runs quick-select, saves and reopens the drawing, and appends a region. The second
 * watches the attribute window's tree as entities are selected, released and selected again.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.RT.CAD;
using DRAMELIO.RT.CAD.CADExtension;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Xunit;

/// <summary>CAD view (052): open a drawing (DXF text, read by the Teigha stand-in), click-select, read attributes, quick-select.</summary>
public class CadTests
{
    /// <summary>DXF text from alternating group codes and values.</summary>
    private static string Dxf(params object[] groups) => string.Join("\r\n", groups) + "\r\n";

    /// <summary>
    /// Five model-space entities: a closed polyline on 房屋, a line with extended data, an open
    /// polyline, a text and a block reference; the attribute after the reference belongs to it
    /// through group 66 and ends at SEQEND.
    /// </summary>
    private static string WriteDrawing()
    {
        var path = Path.Combine(Path.GetTempPath(), "cad_" + Guid.NewGuid().ToString("N") + ".dwg");
        File.WriteAllText(path, Dxf(
            0, "SECTION", 2, "TABLES",
            0, "TABLE", 2, "LAYER", 0, "LAYER", 2, "房屋", 62, 1, 0, "LAYER", 2, "道路", 62, 3, 0, "ENDTAB",
            0, "TABLE", 2, "STYLE", 0, "STYLE", 2, "HZ", 3, "simsun.shx", 0, "ENDTAB", 0, "ENDSEC",
            0, "SECTION", 2, "BLOCKS", 0, "BLOCK", 8, "0", 2, "幢", 10, 0, 20, 0, 30, 0,
            0, "LINE", 8, "0", 10, 0, 20, 0, 30, 0, 11, 5, 21, 5, 31, 0, 0, "ENDBLK", 0, "ENDSEC",
            0, "SECTION", 2, "ENTITIES",
            0, "LWPOLYLINE", 8, "房屋", 90, 4, 70, 1, 10, 0, 20, 0, 10, 10, 20, 0, 10, 10, 20, 10, 10, 0, 20, 10,
            0, "LINE", 8, "道路", 62, 256, 10, 20, 20, 0, 30, 0, 11, 30, 21, 0, 31, 0, 1001, "ROAD", 1000, "G104",
            0, "LWPOLYLINE", 8, "道路", 90, 2, 70, 0, 10, 20, 20, 20, 10, 30, 20, 30,
            0, "TEXT", 8, "注记", 10, 40, 20, 40, 30, 0, 40, 2.5, 1, "3F12.5", 7, "HZ",
            0, "INSERT", 8, "房屋", 2, "幢", 66, 1, 10, 60, 20, 60, 30, 0,
            0, "ATTRIB", 8, "房屋", 10, 60, 20, 60, 30, 0, 40, 2.5, 1, "3", 2, "幢号", 70, 0, 0, "SEQEND",
            0, "ENDSEC", 0, "EOF"));
        return path;
    }

    [Fact]
    public void OpenSelectQuickSelectAttributes()
    {
        var path = WriteDrawing();
        DesktopUi.Run(() =>
        {
            var uc = new UcCadView();
            DesktopUi.Host(uc);
            var view = uc.CadView;
            view.Open(path);
            view.ZoomToFull();
            // With null for the layer, the call returns every entity of the ENTITIES section; the
            // attribute is not counted apart from its reference.
            var all = DatabaseExtension.GetObjectIdsByLayer(null, uc);
            Assert.Equal(5, all.Count);

            // Each click adds an entity to the selection; its attributes are those the attribute window shows.
            MouseEventArgs click = null;
            // Value of the named row among the attributes of the most recently selected entity.
            string Shown(string name) => (string)view.Selected.Last().EntityAttributes().Single(a => a.DisplayName == name).Value;
            void Click(double x, double y)
            {
                // ToScreen maps drawing coordinates to pixels of the current view, so it has to
                // follow ZoomToFull; a down and an up on one point make one click.
                var p = EntityExtension.ToScreen(x, y, view.GetView(), true);
                click = new MouseEventArgs(MouseButtons.Left, 1, (int)p.X, (int)p.Y, 0);
                DesktopUi.Call(view, "View_MouseDown", view, click);
                DesktopUi.Call(view, "View_MouseUp", view, click);
            }

            // The line runs from (20,0) to (30,0), so its length shows as 10.00, and its
            // extended-data string under group 1000 is G104.
            Click(25, 0); // the line's midpoint: the line alone, highlighted
            var line = Assert.Single(view.Selected);
            Assert.Equal(view.HeightColor, line.TrueColor(false, false));
            Assert.Equal("直线", Shown("实体类型"));
            Assert.Equal("道路", Shown("图层"));
            Assert.Equal("10.00", Shown("长度"));
            Assert.Equal("G104", Shown("1000"));
            // A point beside the text inserted at (40,40); its style row joins the style name and
            // its font file.
            Click(46, 41);
            Assert.Equal("3F12.5", Shown("文本内容"));
            Assert.Equal("HZ(simsun.shx)", Shown("文本样式"));
            // The block's line from (0,0) to (5,5), placed at (60,60), passes through (62,62). Its
            // rows give the block name and the attribute tagged 幢号.
            Click(62, 62);
            Assert.Equal("幢", Shown("名称"));
            Assert.Equal("3", Shown("幢号"));
            // Clicks add to the selection rather than replace it, so three clicks leave three
            // entities.
            Assert.Equal(3, view.Selected.Count);

            // Quick-select over all entities: polylines whose layer is 道路 → only the open polyline; the line is released.
            var qs = new FrmQuickSelect(uc);
            DesktopUi.Field<ComboBoxEdit>(qs, "entityTypeCB").SelectedItem = "多段线";
            var rules = DesktopUi.Field<GridView>(qs, "gridView1");
            rules.FocusedRowHandle = 0;
            // Clicking the first rule row's first column with 图层 fills valueCB with the layer
            // names of the table, in table order.
            DesktopUi.Call(qs, "GridView1_RowCellClick", rules, new RowCellClickEventArgs(click, 0, rules.Columns[0], "图层"));
            var valueCB = DesktopUi.Field<ComboBoxEdit>(qs, "valueCB");
            Assert.Equal(new object[] { "房屋", "道路" }, valueCB.Properties.Items.Cast<object>().ToArray());
            valueCB.SelectedItem = "道路";
            // Type 多段线 on layer 道路 matches only the open polyline with its 2 vertices, since the
            // closed one is on 房屋. The selection is replaced, and the released line shows its
            // layer's colour: colour 256 defers to the layer, and index 3 is RGB (0,255,0).
            DesktopUi.Field<SimpleButton>(qs, "okBtn").PerformClick();
            var pl = Assert.Single(view.Selected);
            Assert.Equal(2, ((Polyline)pl.ReadObjectId()).NumberOfVertices);
            Assert.Equal(Teigha.Colors.Color.FromColor(System.Drawing.Color.FromArgb(0, 255, 0)), line.TrueColor(false, false));

            // The drawing saved and opened again holds the same entities.
            var copy = path + ".dxf";
            // Reopened in a plain UcView, type name and layer are compared entity by entity in
            // order, so a lost, added or reordered entity fails.
            view.Tdatabase.SaveAs(copy, DwgVersion.Current);
            var again = new UcView();
            again.Open(copy);
            string Describe(ObjectId id) => id.ReadObjectId().GetType().Name + ":" + ((Entity)id.ReadObjectId()).Layer;
            Assert.Equal(all.Select(Describe), again.Tdatabase.ModelSpaceIds().Select(Describe));

            // A region's coordinates are those of its boundary; the drawing keeps no exploded piece.
            var region = new Region();
            // A 4 by 3 rectangle as the region's boundary; the 坐标 row lists its four vertices.
            foreach (var (x, y, i) in new[] { (0, 0, 0), (4, 0, 1), (4, 3, 2), (0, 3, 3) }) region.Boundary.AddVertexAt(i, new Point2d(x, y), 0, 0, 0);
            var regionId = ((BlockTableRecord)view.Tdatabase.CurrentSpaceId.GetObject(OpenMode.ForWrite)).AppendEntity(region);
            Assert.Equal(4, ((System.Collections.Generic.List<Point3d>)regionId.EntityAttributes().Single(a => a.DisplayName == "坐标").Value).Count);
            // Exactly one more model-space object: appending the region added nothing beside it.
            Assert.Equal(all.Count + 1, view.Tdatabase.ModelSpaceIds().Count());
        });
    }

    [Fact]
    public void AttributeWindowKeepsTheOtherEntitiesOfALayer()
    {
        var path = WriteDrawing();
        DesktopUi.Run(() =>
        {
            var uc = new UcCadView();
            DesktopUi.Host(uc);
            var view = uc.CadView;
            view.Open(path);
            view.ZoomToFull();
            // Opens the attribute window before any selection, so it follows every later click.
            DesktopUi.Call(uc, "BtnAttribute_ItemClick", null, null);
            void Click(double x, double y)
            {
                var p = EntityExtension.ToScreen(x, y, view.GetView(), true);
                var click = new MouseEventArgs(MouseButtons.Left, 1, (int)p.X, (int)p.Y, 0);
                DesktopUi.Call(view, "View_MouseDown", view, click);
                DesktopUi.Call(view, "View_MouseUp", view, click);
            }

            Click(25, 0);   // the line on 道路
            var line = Assert.Single(view.Selected);
            // (25,25) lies on the open polyline from (20,20) to (30,30).
            Click(25, 25);  // the open polyline on 道路
            var pl = view.Selected.Last();
            // Clicking a selected entity releases it; the tree then holds one 道路 node with only
            // the polyline.
            Click(25, 0);   // the line again: released, so its row goes
            var tree = DesktopUi.Field<DevExpress.XtraTreeList.TreeList>(uc.AttributeControl, "treeList1");
            var layer = Assert.Single(tree.Nodes);
            Assert.Equal("道路", layer.GetDisplayText(0));
            Assert.Equal(pl.ToString(), Assert.Single(layer.Nodes).GetDisplayText(0));
            // Reselected, the line is listed after the polyline: rows follow selection order.
            Click(25, 0);   // selected again, it is listed again
            Assert.Equal(new[] { pl.ToString(), line.ToString() }, tree.Nodes.Single().Nodes.Select(n => n.GetDisplayText(0)));
        });
    }
}
