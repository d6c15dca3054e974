using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DRAMELIO.NC.Evaluate;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using Xunit;

/// <summary>
/// Monitoring data as the NC parts read it: geodatabases (folders of shapefiles in the ArcGIS stand-in) in geographic
/// CGCS2000 coordinates near 117E 30N, the name/code mapping table and the projection file areas are taken in.
/// </summary>
public static class NcData
{
    public const string Gcs = "GEOGCS[\"GCS_China_Geodetic_Coordinate_System_2000\",DATUM[\"D_China_2000\",SPHEROID[\"CGCS2000\",6378137.0,298.257222101]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]";

    /// <summary>A box of w x h degrees whose south-west corner is (117 + dx, 30 + dy).</summary>
    public static Polygon Box(double dx, double dy, double w, double h) => Findings.Box(117 + dx, 30 + dy, w, h);

    /// <summary>Ellipsoidal (CGCS2000) area in square metres of a small box made by Box.</summary>
    public static double Area(double dx, double dy, double w, double h)
    {
        double a = 6378137.0, e2 = 0.00669438002290, phi = (30 + dy + h / 2) * Math.PI / 180, s = 1 - e2 * Math.Sin(phi) * Math.Sin(phi);
        double n = a / Math.Sqrt(s), m = a * (1 - e2) / Math.Pow(s, 1.5);
        return m * n * Math.Cos(phi) * (w * Math.PI / 180) * (h * Math.PI / 180);
    }

    /// <summary>
    /// Writes one feature class (shapefile) in geographic coordinates into a geodatabase folder; field names longer
    /// than a dBASE column takes are kept in the ".names" side file.
    /// </summary>
    public static void Layer(string gdb, string name, params (Geometry shape, object attrs)[] features) => Write(gdb, name, Gcs, features);

    /// <summary>The same, in the given projection.</summary>
    public static void Write(string gdb, string name, string prj, params (Geometry shape, object attrs)[] features)
    {
        Directory.CreateDirectory(gdb);
        var fields = features[0].attrs.GetType().GetProperties().Select(p => p.Name).ToList();
        string Column(string field) => field.Length > 10 ? field.Substring(0, 10) : field;
        var list = features.Select(f =>
        {
            var table = new AttributesTable();
            foreach (var p in f.attrs.GetType().GetProperties()) table.Add(Column(p.Name), p.GetValue(f.attrs));
            return (IFeature)new Feature(f.shape, table);
        }).ToList();
        Shapefile.WriteAllFeatures(list, Path.Combine(gdb, name + ".shp"), projection: prj);
        File.WriteAllLines(Path.Combine(gdb, name + ".names"), fields.Where(f => f.Length > 10).Select(f => Column(f) + "\t" + f));
    }

    /// <summary>Writes the mapping table (a heading, then file name, region code, region name per line) and the projection file.</summary>
    public static void Config(string folder, params string[] lines)
    {
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "CODENAME.csv"), "文件名,行政区编号,行政区名称\n" + string.Join("\n", lines) + "\n", Encoding.Default);
        File.WriteAllText(Path.Combine(folder, "PCS.prj"), Findings.Prj);
    }
}

// Tests of 050 (DRAMELIO.NC.Evaluate): the quality of a county's change data, scored from its changed areas (or
// counts) against the fault and missing areas (or counts) a reviewer recorded.
public class EvaluateNcTests
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), "DesktopTests", Guid.NewGuid().ToString("N"));
    private readonly List<string> _log = new List<string>();

    private string Dir(string name) => Path.Combine(_root, name);

    private static double Value(DataEvaluateRecord record, string entry) => double.Parse(record[entry]);

    /// <summary>Sets up the evaluation: log, temporary folder, projection, mapping table and the task regions.</summary>
    private void Setup(params string[] mapping)
    {
        NcData.Config(Dir("配置"), mapping);
        Directory.CreateDirectory(Dir("临时"));
        NcData.Layer(Dir("区划.gdb"), "XZQ",
            (NcData.Box(0, 0, 0.1, 0.05), new { XZQDM = "330101", XZQMC = "甲县" }),
            (NcData.Box(0.1, 0, 0.1, 0.05), new { XZQDM = "330103", XZQMC = "丙县" }));
        DataEvaluater.SetLogger(_log.Add);
        DataEvaluater.SetTempDirectory(Dir("临时"));
        DataEvaluater.SetProjectSRSFile(Path.Combine(Dir("配置"), "PCS.prj"));
        DataEvaluater.SetDataNameCodeMappingFile(Path.Combine(Dir("配置"), "CODENAME.csv"));
        DataEvaluater.SetTaskRegionDataInfo(Dir("区划.gdb"), "XZQ");
    }

    [Fact]
    public void EvaluateLCPA_ScoresTheChangedAreaAgainstFaultAndMissingAreas()
    {
        Setup("SJ0101,330101,甲县", "SJ0102,330102,乙县");
        // Issued data: one patch of class 0110. Collected data: its left half unchanged, its right half turned into
        // 0310, a new patch (NCC) outside it, and a new patch of farmland (DLBM 01..) that never counts.
        NcData.Layer(Dir("下发/330101.gdb"), "LCPA", (NcData.Box(0, 0, 0.01, 0.01), new { DLBM = "0110", OCC = "0110", NCC = "", TAG = "" }));
        NcData.Layer(Dir("成果/SJ0101.gdb"), "LCPA",
            (NcData.Box(0, 0, 0.005, 0.01), new { DLBM = "0301", OCC = "0110", NCC = "", TAG = "BG" }),
            (NcData.Box(0.005, 0, 0.005, 0.01), new { DLBM = "0301", OCC = "0310", NCC = "", TAG = "BG" }),
            (NcData.Box(0.02, 0, 0.005, 0.01), new { DLBM = "0420", OCC = "", NCC = "0420", TAG = "BG" }),
            (NcData.Box(0.03, 0, 0.005, 0.01), new { DLBM = "0102", OCC = "", NCC = "0102", TAG = "BG" }));
        // County 330102 has collected data but nothing issued: it is not scored.
        NcData.Layer(Dir("成果/SJ0102.gdb"), "LCPA", (NcData.Box(0, 0, 0.01, 0.01), new { DLBM = "0301", OCC = "", NCC = "0301", TAG = "BG" }));
        // The reviewer's faults of county 330101 (by code): misclassified (1), surplus (0) and missing (2).
        NcData.Layer(Dir("错漏/错漏.gdb"), "330101",
            (NcData.Box(0.005, 0, 0.002, 0.002), new { FaultAreaType = "1" }),
            (NcData.Box(0.02, 0, 0.001, 0.002), new { FaultAreaType = "0" }),
            (NcData.Box(0.05, 0, 0.004, 0.004), new { FaultAreaType = "2" }));

        var result = DataEvaluater.EvaluateLCPA(Dir("成果"), Dir("错漏"), Dir("下发"));

        var record = result.Records.Single();
        Assert.Equal(("330101", "甲县"), (record["县级行政区编号"], record["县级行政区名称"]));
        double s = NcData.Area(0, 0, 0.1, 0.05), s0 = NcData.Area(0.005, 0, 0.005, 0.01) + NcData.Area(0.02, 0, 0.005, 0.01);
        double s1 = NcData.Area(0, 0, 0.002, 0.002) + NcData.Area(0, 0, 0.001, 0.002), s2 = NcData.Area(0, 0, 0.004, 0.004);
        Assert.Equal(1, Value(record, "监测区域面积S") / s, 4);
        Assert.Equal(1, Value(record, "实际采集的变化图斑面积S0") / s0, 4);
        Assert.Equal(1, Value(record, "错误面积S1") / s1, 4);
        Assert.Equal(1, Value(record, "遗漏面积S2") / s2, 4);
        Assert.Equal((s0 - s1) / (s0 - s1 + s2), Value(record, "变化图斑查全率P1"), 4);
        Assert.Equal((s0 - s1) / s0, Value(record, "变化图斑查准率P2"), 4);
        // Counts are not kept in the area table.
        Assert.Equal("/", record["错漏个数N1"]);
        Assert.Contains(_log, l => l.Contains("330102") && l.Contains("没有找到对应的下发数据"));
    }

    [Fact]
    public void EvaluateLCPA_PiecesWithAnEmptyTagAreNotChanged()
    {
        Setup("SJ0101,330101,甲县");
        // Issued: one patch of class 0110. Collected: both halves now 0310, but only the left one is tagged as changed.
        NcData.Layer(Dir("下发/330101.gdb"), "LCPA", (NcData.Box(0, 0, 0.01, 0.01), new { DLBM = "0110", OCC = "0110", NCC = "", TAG = "" }));
        NcData.Layer(Dir("成果/SJ0101.gdb"), "LCPA",
            (NcData.Box(0, 0, 0.005, 0.01), new { DLBM = "0301", OCC = "0310", NCC = "", TAG = "BG" }),
            (NcData.Box(0.005, 0, 0.005, 0.01), new { DLBM = "0301", OCC = "0310", NCC = "", TAG = "" }));
        NcData.Layer(Dir("错漏/错漏.gdb"), "330101", (NcData.Box(0.05, 0, 0.004, 0.004), new { FaultAreaType = "2" }));

        var record = DataEvaluater.EvaluateLCPA(Dir("成果"), Dir("错漏"), Dir("下发")).Records.Single(r => r["县级行政区编号"] == "330101");

        Assert.Equal(1, Value(record, "实际采集的变化图斑面积S0") / NcData.Area(0, 0, 0.005, 0.01), 4);
    }

    [Fact]
    public void EvaluateCity_ScoresTheChangedCountAgainstFaultAndMissingCounts()
    {
        Setup("SJ0103,330103,丙县", "SJ0104,330104,丁县");
        // Changed features (TAG 'BG') outside the land-cover classes LCPA and LCCA: three buildings and a road.
        NcData.Layer(Dir("成果/SJ0103.gdb"), "BUILD",
            (NcData.Box(0.1, 0, 0.001, 0.001), new { TAG = "BG" }), (NcData.Box(0.11, 0, 0.001, 0.001), new { TAG = "BG" }),
            (NcData.Box(0.12, 0, 0.001, 0.001), new { TAG = "BG" }), (NcData.Box(0.13, 0, 0.001, 0.001), new { TAG = "" }));
        NcData.Layer(Dir("成果/SJ0103.gdb"), "ROAD", (NcData.Box(0.1, 0.01, 0.001, 0.001), new { TAG = "BG" }));
        NcData.Layer(Dir("成果/SJ0103.gdb"), "LCPA", (NcData.Box(0.1, 0.02, 0.01, 0.01), new { TAG = "BG" }));
        NcData.Layer(Dir("成果/SJ0103.gdb"), "LCCA", (NcData.Box(0.1, 0.03, 0.01, 0.01), new { TAG = "BG" }));
        // County 330104 has changes but no fault records: it is not scored.
        NcData.Layer(Dir("成果/SJ0104.gdb"), "BUILD", (NcData.Box(0.2, 0, 0.001, 0.001), new { TAG = "BG" }));
        // The reviewer's counts of county 丙县 (by name), in a numeric type field: one fault (1), two missing (2).
        NcData.Layer(Dir("错漏/错漏.gdb"), "丙县",
            (NcData.Box(0.1, 0, 0.001, 0.001), new { FaultType = 1 }), (NcData.Box(0.1, 0, 0.001, 0.001), new { FaultType = 2 }),
            (NcData.Box(0.1, 0, 0.001, 0.001), new { FaultType = 2 }), (NcData.Box(0.1, 0, 0.001, 0.001), new { FaultType = 0 }));

        var result = DataEvaluater.EvaluateCity(Dir("成果"), Dir("错漏"));

        var record = result.Records.Single(r => r["县级行政区编号"] == "330103");
        Assert.DoesNotContain(result.Records, r => r["县级行政区编号"] == "330104");
        Assert.Equal("丙县", record["县级行政区名称"]);
        Assert.Equal(1, Value(record, "监测区域面积S") / NcData.Area(0.1, 0, 0.1, 0.05), 4);
        Assert.Equal("4", record["变化要素总数N0"]);
        // N0 4, N1 1, N2 2: recall 3 / 5, precision 3 / 4.
        Assert.Equal(0.6, Value(record, "查全率P1"), 10);
        Assert.Equal(0.75, Value(record, "查准率P2"), 10);
    }
}
