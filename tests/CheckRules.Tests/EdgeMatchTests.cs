/*
 * Drives the edge-matching and raster-overlap code on small generated sheets. EdgeMatchTests
 * writes ROAD or CONT lines on either side of the vertical edge x = 500100 and reads back fault
 * descriptions from MatchCheckWorkflow. That class's settings are static and shared by every call:
 * Match resets its own each time, and cases that change sheet sides or contour names set them back
 * in finally blocks. RasterEdgeMatchTests writes TIFFs with 10-unit pixels and world files. It
 * checks the overlap windows from ProjectedMapIntersectUtil, the inner or edge flags from
 * MapEdgeMathUtil.DetectMapEdge, and the reference written by RasterSpatialRef.
 */
using System;
using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;
using DRAMELIO.Check.MapEdgeMatch;
using DRAMELIO.Check.RasterSpatialRef;
using DRAMELIO.Check.VectorEdgeMatch;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.Geometry;
using Xunit;
using static RuleData;

// Vector edge matching (025_DRAMELIOCheckVectorEdgeMatch): lines of two neighbouring sheets meeting on the sheet
// edge are matched by position and then by attributes.
public class EdgeMatchTests
{
    [Fact]
    public void LinesThatMissTheEdgeOrTheirNeighbourOrDifferInAttributesAreReported()
    {
        const double edgeX = 500100;
        var left = NewGdb("J50B001001");
        // Left sheet: A, B and C end on the edge at y 3000010, 3000050 and 3000080, while D ends
        // 0.5 short of it at y 3000095.
        Layer(left, "ROAD",
            (Line(500050, 3000010, edgeX, 3000010), "NAME=A"),
            (Line(500050, 3000050, edgeX, 3000050), "NAME=B"),
            (Line(500050, 3000080, edgeX, 3000080), "NAME=C"),
            (Line(500050, 3000095, edgeX - 0.5, 3000095), "NAME=D"));
        var right = NewGdb("J50B001002");
        // Right sheet: A lines up with its left partner, and B lines up but has NAME X. C starts
        // at y 3000085, 5 units from the left C and beyond the search buffer of 1.
        Layer(right, "ROAD",
            (Line(edgeX, 3000010, 500150, 3000010), "NAME=A"),
            (Line(edgeX, 3000050, 500150, 3000050), "NAME=X"),
            (Line(edgeX, 3000085, 500150, 3000085), "NAME=C"));

        var found = Match(left, right, edgeX);

        // A matches cleanly. The four faults are B's attribute, D not reaching the edge, and C
        // unmatched on each side. Feature numbers follow write order, so D is feature 4 and C is
        // feature 3 on both sheets.
        Assert.Equal(4, found.Length);
        Assert.Single(found, d => d.Contains("属性不接边") && d.Contains("相邻数据NAME值为X"));
        Assert.Single(found, d => d.Contains("成果数据ROAD要素4位置不接边(未到接边线)"));
        Assert.Single(found, d => d.EndsWith("成果数据ROAD要素3位置不接边"));
        Assert.Single(found, d => d.EndsWith("接边数据ROAD要素3位置不接边"));
    }

    /// <summary>Matches the two sheets along the vertical edge at edgeX (search buffer 1, tolerance 0.01, all classes and fields).</summary>
    static string[] Match(string left, string right, double edgeX)
    {
        // A vertical edge at edgeX from y 3000000 to 3000100, covering every line written.
        var edge = GeometryUtil.CreatePolyline();
        ((IPointCollection)edge).AddPoint(GeometryUtil.CreatePoint(edgeX, 3000000));
        ((IPointCollection)edge).AddPoint(GeometryUtil.CreatePoint(edgeX, 3000100));
        // These are static fields that outlive the call. Each is set here so earlier cases cannot
        // carry buffer, tolerance or filter values into this one. Feature directions and contour
        // names are not reset here.
        MatchCheckWorkflow._Logger = s => { };
        MatchCheckWorkflow._SearchBufferDistance = 1;
        MatchCheckWorkflow._Tolerance = 0.01;
        MatchCheckWorkflow.CheckFeatureClassNameArray = new string[0];
        MatchCheckWorkflow.IgnoreFeatureClassNameArray = new string[0];
        MatchCheckWorkflow.CheckFieldNameArray = new string[0];
        MatchCheckWorkflow.IgnoreFieldNameArray = new string[0];
        // left is the checked sheet and right is the neighbour path. Descriptions start with the
        // left sheet name, then 接边, then the right sheet name.
        return MatchCheckWorkflow.Execute(new DataSource(left), right, new Rule(), edge).Select(r => r.FaultDescription).ToArray();
    }

    [Fact]
    public void LinesOnTheChosenSidesOfTheEdgeAreMatched()
    {
        const double edgeX = 500100;
        var left = NewGdb("J50B002001");
        // Same layout without B and D: A meets its partner, and C is 5 units off.
        Layer(left, "ROAD", (Line(500050, 3000010, edgeX, 3000010), "NAME=A"), (Line(500050, 3000080, edgeX, 3000080), "NAME=C"));
        var right = NewGdb("J50B002002");
        Layer(right, "ROAD", (Line(edgeX, 3000010, 500150, 3000010), "NAME=A"), (Line(edgeX, 3000085, 500150, 3000085), "NAME=C"));
        // Restricts checked lines to the left side of the edge and neighbours to the right. Both
        // are restored to All in finally because Match does not reset them.
        MatchCheckWorkflow.CheckFeatureDirection = enumFeatureDirection.Left;
        MatchCheckWorkflow.NeighborFeatureDirection = enumFeatureDirection.Right;
        try
        {
            // Only the two C features are reported; sorting makes the comparison independent of
            // report order.
            Assert.Equal(new[] { "J50B002001接边J50B002002,成果数据ROAD要素2位置不接边", "J50B002001接边J50B002002,接边数据ROAD要素2位置不接边" },
                Match(left, right, edgeX).OrderBy(d => d));
        }
        finally
        {
            MatchCheckWorkflow.CheckFeatureDirection = MatchCheckWorkflow.NeighborFeatureDirection = enumFeatureDirection.All;
        }
    }

    [Fact]
    public void ContoursAtADecimalIntervalMeetTheFinerContoursOfTheNeighbour()
    {
        const double edgeX = 500100;
        var left = NewGdb("J50B003001");
        // Left contours at 10.2, 10.4 and 10.6 sit at y 3000020, 3000040 and 3000060. The cast
        // gives the tuple array Geometry as its first element type.
        Layer(left, "CONT", new[] { 10.2, 10.4, 10.6 }.Select((h, i) => ((NetTopologySuite.Geometries.Geometry)Line(500050, 3000020 + 20 * i, edgeX, 3000020 + 20 * i), "ELEV=" + h)).ToArray());
        var right = NewGdb("J50B003002");
        // Right contours step by 0.1 from 10.1 every 10 units from y 3000010. So 10.2, 10.4 and
        // 10.6 land on the same y as the left ones, while 10.1, 10.3 and 10.5 have no left
        // partner.
        Layer(right, "CONT", new[] { 10.1, 10.2, 10.3, 10.4, 10.5, 10.6 }.Select((h, i) => ((NetTopologySuite.Geometries.Geometry)Line(edgeX, 3000010 + 10 * i, 500150, 3000010 + 10 * i), "ELEV=" + h)).ToArray());
        // With the contour class and elevation field named, the neighbour's in-between levels
        // raise no fault.
        MatchCheckWorkflow.ContourFCName = "CONT";
        MatchCheckWorkflow.ContourFieldName = "ELEV";
        try
        {
            Assert.Empty(Match(left, right, edgeX));
        }
        finally
        {
            // Only the class name is cleared; the field name stays set for later calls.
            MatchCheckWorkflow.ContourFCName = null;
        }
    }
}

// Raster edge matching (014_DRAMELIOCheckMapEdgeMatch) and raster spatial references (019_DRAMELIOCheckRasterSpatialRef)
// on TIFF rasters with world files, read through RasterData (029) and the engine stand-in.
public class RasterEdgeMatchTests
{
    /// <summary>Writes an 8-bit TIFF whose pixel values depend on the map Y of the row (and the column), with .tfw and .prj.</summary>
    static string Raster(string folder, string name, double left, double top, int width, int height, Func<double, int, byte> value, string prj)
    {
        var path = Path.Combine(folder, name + ".tif");
        using (var tif = Tiff.Open(path, "w"))
        {
            tif.SetField(TiffTag.IMAGEWIDTH, width); tif.SetField(TiffTag.IMAGELENGTH, height);
            tif.SetField(TiffTag.SAMPLESPERPIXEL, 1); tif.SetField(TiffTag.BITSPERSAMPLE, 8);
            tif.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK); tif.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            // A single strip holds every row.
            tif.SetField(TiffTag.ROWSPERSTRIP, height);
            for (int row = 0; row < height; row++)
                tif.WriteScanline(Enumerable.Range(0, width).Select(col => value(top - 10 * row, col)).ToArray(), row);
        }
        // World file: 10-unit pixels, no rotation, Y decreasing downward, and the upper-left pixel
        // centre at (left + 5, top - 5), so the raster's corner is exactly (left, top).
        File.WriteAllText(Path.ChangeExtension(path, ".tfw"), string.Join("\n", 10, 0, 0, -10, left + 5, top - 5));
        // Without a prj the raster opens with an unknown coordinate system.
        if (prj != null) File.WriteAllText(Path.ChangeExtension(path, ".prj"), prj);
        return path;
    }

    static object[] CheckProjectedRaster(RasterData source, RasterData target)
    {
        // Flattens the ten outputs in order: source X and Y ranges, target X and Y ranges, then
        // the last two, which come back as column and row counts (4 and 40 in the first case).
        ProjectedMapIntersectUtil.CheckProjectedRaster(source, target, out var sx0, out var sx1, out var sy0, out var sy1, out var tx0, out var tx1, out var ty0, out var ty1, out var bx, out var by);
        return new object[] { sx0, sx1, sy0, sy1, tx0, tx1, ty0, ty1, bx, by };
    }

    /// <summary>
    /// Steps by 37 mod 150 for each 10-unit band of Y, giving values from 30 to 179, so adjacent
    /// rows differ. For example, y 3000500 gives 300050 × 37 mod 150 = 50, plus 30 = 80. Adding 60
    /// later stays within a byte, at most 239.
    /// </summary>
    static byte Ground(double y) => (byte)((int)(y / 10) * 37 % 150 + 30);

    [Fact]
    public void SheetsOfNeighbouringZonesOverlapByTheColumnsWhosePixelsMatch()
    {
        var folder = NewFolder();
        // West sheet in the 114E zone (X about 640000), east sheet in the 117E zone (X about 351000): by X the east
        // sheet lies first, by longitude it is the west sheet's neighbour. Column 3 of the east sheet repeats the
        // west sheet's last column; the other columns differ.
        var west = RasterUtil.OpenRaster(Raster(folder, "W", 640000, 3000500, 50, 50, (y, col) => col == 49 ? Ground(y) : (byte)5, GkPrj(114)));
        var east = RasterUtil.OpenRaster(Raster(folder, "E", 351000, 3000600, 50, 50, (y, col) => (byte)(Ground(y) + (col == 3 ? 0 : 60)), GkPrj(117)));
        Assert.True(west.MinExtGeoX < east.MinExtGeoX);

        // east is the source and west the target.
        var r = CheckProjectedRaster(east, west);

        // East covers X 351000–351500, Y 3000100–3000600; west covers X 640000–640500, Y
        // 3000000–3000500. The window is east columns 0–3 (351000–351040, ending at the matching
        // column 3) against west columns 46–49 (640460–640500). That is 4 columns by 40 rows over
        // the shared Y 3000100–3000500.
        Assert.Equal(new object[] { 351000.0, 351040.0, 3000100.0, 3000500.0, 640460.0, 640500.0, 3000100.0, 3000500.0, 4, 40 }, r);
    }

    [Fact]
    public void SheetsOfOneZoneShareTheirIntersection()
    {
        var folder = NewFolder();
        // A covers X 500000–500500, Y 3000000–3000500, and B covers X 500300–500800, Y
        // 3000100–3000600. Their intersection, 500300–500500 by 3000100–3000500, is 20 columns by
        // 40 rows and reads the same in both.
        var a = RasterUtil.OpenRaster(Raster(folder, "A", 500000, 3000500, 50, 50, (y, col) => 1, GkPrj(117)));
        var b = RasterUtil.OpenRaster(Raster(folder, "B", 500300, 3000600, 50, 50, (y, col) => 1, GkPrj(117)));

        var r = CheckProjectedRaster(a, b);

        Assert.Equal(new object[] { 500300.0, 500500.0, 3000100.0, 3000500.0, 500300.0, 500500.0, 3000100.0, 3000500.0, 20, 40 }, r);
    }

    [Fact]
    public void SheetsApartOnlyByTheirFalseNorthingShareTheRestOfTheirExtent()
    {
        var folder = NewFolder();
        var a = RasterUtil.OpenRaster(Raster(folder, "A", 500000, 3000500, 50, 50, (y, col) => 1, GkPrj(117)));
        // Only the false northing differs, and B is placed 10000000 higher to match. This relies
        // on GkPrj writing the parameter as exactly "False_Northing",0.0.
        var b = RasterUtil.OpenRaster(Raster(folder, "B", 500300, 13000600, 50, 50, (y, col) => 1,
            GkPrj(117).Replace("\"False_Northing\",0.0", "\"False_Northing\",10000000")));

        var r = CheckProjectedRaster(a, b);

        // The source window is as in the previous case; the target Y range is the same band
        // shifted by the 10000000 false northing.
        Assert.Equal(new object[] { 500300.0, 500500.0, 3000100.0, 3000500.0, 500300.0, 500500.0, 13000100.0, 13000500.0, 20, 40 }, r);
    }

    [Fact]
    public void SheetsAroundOthersAreInnerAndTheRestAreOnTheEdge()
    {
        var sheets = new System.Collections.Generic.List<PrimaryScaleMapInfo>();
        // A 3 x 3 block of sheets (columns 10-12, rows 20-22) and one sheet on its own.
        foreach (var (col, row) in Enumerable.Range(10, 3).SelectMany(c => Enumerable.Range(20, 3).Select(r => (c, r))).Append((15, 21)))
        {
            sheets.Add(new PrimaryScaleMapInfo { MapFullName = col + "-" + row, MapCol = col, MapRow = row });
        }

        MapEdgeMathUtil.DetectMapEdge(sheets);

        var inner = sheets.Where(s => !s.MapEdge).Select(s => s.MapFullName).ToList();
        // Only the centre sheet 11-21 has neighbours on every side. The rest of the block and the
        // lone 15-21 are edge sheets.
        Assert.Equal(new[] { "11-21" }, inner);
    }

    [Fact]
    public void BothBranchesMeetingAtTheFirstSheetAreOnTheEdge()
    {
        // A V upside down: its top sheet (column 12, row 20), where the trace starts, joins two diagonal branches.
        var sheets = new[] { (12, 20), (11, 21), (10, 22), (13, 21), (14, 22) }
            .Select(c => new PrimaryScaleMapInfo { MapFullName = c.Item1 + "-" + c.Item2, MapCol = c.Item1, MapRow = c.Item2 }).ToList();

        MapEdgeMathUtil.DetectMapEdge(sheets);

        // Every sheet comes out as an edge sheet, the top one included.
        Assert.Empty(sheets.Where(s => !s.MapEdge).Select(s => s.MapFullName));
    }

    [Fact]
    public void ARasterTakesTheProjectionBuiltForItsLongitude()
    {
        // No prj is written, so the raster opens with an unknown coordinate system.
        var path = Raster(NewFolder(), "R", 39500000, 3000500, 4, 4, (y, col) => 1, null);
        Assert.True(RasterUtil.OpenRaster(path).SpatialReference is IUnknownCoordinateSystem);
        // Longitude 117.2 gives the 3-degree zone meridian 117. Its false easting, 39500000, puts
        // zone 39 (117 / 3) ahead of 500000. The raster is reopened from its path for each
        // assertion, so they read the reference stored with it.
        DRAMELIO.Check.RasterSpatialRef.RasterSpatialRef.UpdateRasterSpatialReference(RasterUtil.OpenRaster(path), enumGeographicReference.WGS1984, enumProjectedAllReference.GaussKruger_3_Zone_Degree, true, 117.2);

        var pcs = (IProjectedCoordinateSystem)RasterUtil.OpenRaster(path).SpatialReference;
        Assert.Equal(117, pcs.get_CentralMeridian(true));
        Assert.Equal(39500000, pcs.FalseEasting);
        // For the Gauss-Krüger choice the geographic system comes out as CGCS2000; the WGS1984
        // argument shows up only in the Unknown case below.
        Assert.Equal("GCS_China_Geodetic_Coordinate_System_2000", pcs.GeographicCoordinateSystem.Name);

        // With Unknown projection the raster gets a geographic reference, the one named by the
        // WGS1984 argument.
        DRAMELIO.Check.RasterSpatialRef.RasterSpatialRef.UpdateRasterSpatialReference(RasterUtil.OpenRaster(path), enumGeographicReference.WGS1984, enumProjectedAllReference.Unknown, true, 117.2);

        Assert.Equal("GCS_WGS_1984", ((IGeographicCoordinateSystem)RasterUtil.OpenRaster(path).SpatialReference).Name);
    }
}
