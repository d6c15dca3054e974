using System.Drawing;
using System.IO;
using System.Linq;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Business;
using NetTopologySuite.Geometries;
using Xunit;

// 地图 (034 UcMapControl): a data set loaded into the map is drawn, as its layers are visible when made.
public class MapTests
{
    private readonly string _root = DesktopEnv.Init();

    [Fact]
    public void LoadedDataSetIsDrawn() => Drawn("data.gdb");

    [Fact]
    public void LayersInAFeatureDatasetAreDrawn() => Drawn(Path.Combine("data.gdb", "DLG"));

    /// <summary>Loads data.gdb, its two parcels written into the given folder under the root, and checks they are drawn.</summary>
    private void Drawn(string folder)
    {
        var gdb = Path.Combine(_root, "data.gdb");
        Findings.Layer(Path.Combine(_root, folder), "LCA", (Findings.Box(500000, 3000000, 100, 100), new { ID = 1 }), (Findings.Box(500300, 3000000, 100, 100), new { ID = 2 }));
        DesktopUi.Run(() =>
        {
            var uc = new UcMapControl();
            DesktopUi.Host(uc);
            uc.LoadCheckObject(new CheckObject { Id = Findings.NewId(), Name = "data.gdb", Path = gdb });
            var map = uc.axMapControl1;
            using (var picture = new Bitmap(map.Width, map.Height))
            {
                map.DrawToBitmap(picture, new Rectangle(0, 0, map.Width, map.Height));
                // The two parcels' outlines (each about 200 px square at this scale).
                var outline = Color.DimGray.ToArgb();
                int drawn = Enumerable.Range(0, picture.Width).Sum(x => Enumerable.Range(0, picture.Height).Count(y => picture.GetPixel(x, y).ToArgb() == outline));
                Assert.True(drawn > 1000, "the parcels are not drawn (" + drawn + " px)");
            }
        });
    }
}
