/*
 * Builds a two-tile model set on disk and loads it into a new scene as one model layer. It then
 * checks the scene bound, the camera distance after loading and a ray hit, and checks them again
 * once one tile is hidden. TileSet writes the files, and NewScene gives the empty view and scene
 * the checks run on inside DesktopUi.Run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAMELIO.RT.OsgData;
using DRAMELIO.RT.OsgData.Entity;
using Osg;
using OsgGA;
using Xunit;

/// <summary>3D scene layers (054) over the Osg stand-in: a model tile set the test writes (059 measuring: RtTaskTests).</summary>
public class ViewerTests
{
    /// <summary>Writes root\Data\name\name.obj tiles: each a flat 10x10 square at (x0, 0) and height z.</summary>
    private static string TileSet(params (string name, double x0, double z)[] tiles)
    {
        var root = Path.Combine(Path.GetTempPath(), "osgb_" + Guid.NewGuid().ToString("N"));
        foreach (var t in tiles)
        {
            var dir = Path.Combine(root, "Data", t.name);
            Directory.CreateDirectory(dir);
            // The four vertices go round the square at height z, and faces 1 2 3 and 1 3 4 split
            // it into two triangles.
            File.WriteAllText(Path.Combine(dir, t.name + ".obj"), string.Join("\n",
                $"v {t.x0} 0 {t.z}", $"v {t.x0 + 10} 0 {t.z}", $"v {t.x0 + 10} 10 {t.z}", $"v {t.x0} 10 {t.z}", "f 1 2 3", "f 1 3 4"));
        }
        return root;
    }

    private static Scene NewScene(out OsgViewer.View view)
    {
        view = new OsgViewControl(IntPtr.Zero).MainViewer;
        // ClearAll empties the viewer, so the bound checked later holds only what LoadData adds.
        view.ClearAll();
        var scene = new Scene(view);
        scene.IsLoadDataListEvent += n => false;
        return scene;
    }

    [Fact]
    public void ModelTilesLoadAsOneLayerAndTilesSwitch()
    {
        // Tile +000 spans x 0 to 10 at height 10 and tile +001 spans x 10 to 20 at height 20, so
        // together they span x 0 to 20, y 0 to 10 and z 10 to 20.
        var root = TileSet(("Tile_+000_+000", 0, 10), ("Tile_+001_+000", 10, 20));
        string log = "";
        Assert.True(PageLoadUtil.VerifyPagedLODFormat(root, ref log));
        Assert.False(PageLoadUtil.VerifyPagedLODFormat(Path.GetTempPath(), ref log));
        DesktopUi.Run(() =>
        {
            var scene = NewScene(out var view);
            var layers = scene.LoadData(new[] { root });
            var layer = Assert.IsType<ModelLayer>(Assert.Single(layers));
            Assert.Equal(2, layer.ChildNumber);
            Assert.True(scene.ContainsLayer(Path.GetFileName(root)));

            var b = scene.SceneData.ComputeBound();
            Assert.Equal(10, b.Center.X, 3); Assert.Equal(5, b.Center.Y, 3); Assert.Equal(15, b.Center.Z, 3);
            // zoomed to the layer: eye = center + (1,0,1) * 5 * radius
            var orbit = (OrbitManipulator)view.GetCameraManipulator();
            Assert.Equal(b.Radius * 5 * Math.Sqrt(2), orbit.Distance, 2);

            // At x 15, y 5 only the second tile lies under the probe, so the first hit is at its
            // height 20.
            Assert.True(scene.ComputeIntersections(15, 5, out var hits));
            Assert.Equal(20, hits[0].WorldIntersectPoint.Z, 6);

            // Only the last list names a tile. The bound shrinks to the first tile (centre x 5, z
            // 10), and the probe at x 15 then hits nothing.
            scene.ShowHideChildNode(layer.Name, new List<string>(), new List<string> { "Tile_+001_+000" });
            b = scene.SceneData.ComputeBound();
            Assert.Equal(5, b.Center.X, 3); Assert.Equal(10, b.Center.Z, 3);
            Assert.False(scene.ComputeIntersections(15, 5, out hits));
        });
    }
}
