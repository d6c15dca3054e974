/*
 * Checks that fault evaluation builds one result per district and rule layer. Parcel areas and
 * feature counts come from the result geodatabase, the district area comes from the base XZQ
 * layer, and error and miss figures come from the reviewer's fault layers, matched by Code and
 * Layer. The test also captures the progress and log events raised during Calculate.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Evaluate;
using NetTopologySuite.Geometries;
using Xunit;

// Tests of 037 (DRAMELIO.Frame.Evaluate): fault evaluation over result data, its administrative base and the fault
// layers a reviewer drew, all written as geodatabases (folders of shapefiles in the ArcGIS stand-in).
public class EvaluateTests
{
    /// <summary>
    /// Every geodatabase path in the test is built under this root.
    /// </summary>
    private readonly string _root = DesktopEnv.Init();

    private string Gdb(string name) => Path.Combine(_root, name + ".gdb");

    private static Point Pt(double x, double y) => Findings.Geo.CreatePoint(new Coordinate(x, y));

    [Fact]
    public void EvaluateFaults_SumsErrorAndMissAreasAndCountsPerLayerOfEachDistrict()
    {
        // Result data of district 3301: two land parcels (area 100 + 300) and three survey points.
        Findings.Layer(Gdb("成果"), "DLTB", (Findings.Box(500000, 3000000, 10, 10), new { BSM = 1 }), (Findings.Box(500100, 3000000, 10, 30), new { BSM = 2 }));
        Findings.Layer(Gdb("成果"), "KZD", (Pt(500000, 3000000), new { BSM = 1 }), (Pt(500001, 3000000), new { BSM = 2 }), (Pt(500002, 3000000), new { BSM = 3 }));
        // Its administrative area in the base data: 100 x 100.
        Findings.Layer(Gdb("本底"), "XZQ", (Findings.Box(500000, 3000000, 100, 100), new { XZQDM = "3301" }));
        // The reviewer's fault layer: errors and misses with the layer they concern.
        Findings.Layer(Gdb("错漏"), "错漏", 
            (Findings.Box(500000, 3000000, 2, 5), new { Code = "3301", Layer = "DLTB", Fault = "错误", Counts = "" }),
            (Findings.Box(500000, 3000000, 4, 5), new { Code = "3301", Layer = "DLTB", Fault = "多余", Counts = "" }),
            (Findings.Box(500000, 3000000, 1, 7), new { Code = "3301", Layer = "DLTB", Fault = "遗漏", Counts = "" }),
            (Findings.Box(500000, 3000000, 1, 1), new { Code = "3301", Layer = "KZD", Fault = "错误", Counts = "3" }),
            (Findings.Box(500000, 3000000, 1, 1), new { Code = "3301", Layer = "KZD", Fault = "错误", Counts = "abc" }),
            (Findings.Box(500000, 3000000, 1, 1), new { Code = "3301", Layer = "KZD", Fault = "遗漏", Counts = "0" }),
            (Findings.Box(500000, 3000000, 1, 1), new { Code = "9999", Layer = "DLTB", Fault = "错误", Counts = "" }));
        // This fault layer has no Code field: evaluation logs it as an error naming the layer and
        // the missing field, and still returns results.
        Findings.Layer(Gdb("错漏"), "无代码", (Findings.Box(500000, 3000000, 1, 1), new { Layer = "DLTB", Fault = "错误" }));

        // Each rule ties layers to a group name, a way of counting and a tolerance. DLTB is
        // measured by parcel area and KZD by feature count, which decides whether a result carries
        // areas or counts.
        var rules = new List<FaultRule>
        {
            new FaultRule { Name = "地类", Layers = new List<string> { "DLTB" }, LayersDes = "DLTB", FaultStatisticsType = EnumFaultStatisticsType.按成果面积, Tolerance = 10 },
            new FaultRule { Name = "控制点", Layers = new List<string> { "KZD" }, LayersDes = "KZD", FaultStatisticsType = EnumFaultStatisticsType.按要素个数, Tolerance = 5 }
        };
        // Arguments in order are result data, an empty second data list, base data, fault
        // geodatabases and rules. The second result entry has an empty Code and yields no result
        // of its own.
        var statistics = new FaultStatistics(
            new List<DataInfo> { new DataInfo { FilePath = Gdb("成果"), Code = "3301", Name = "城区" }, new DataInfo { FilePath = Gdb("成果"), Code = "" } },
            new List<DataInfo>(),
            new List<DataInfo> { new DataInfo { FilePath = Gdb("本底"), Code = "3301" } },
            new List<string> { Gdb("错漏") }, rules);
        var progress = new List<int>();
        var log = new List<string>();
        // Handlers are attached before Calculate so every progress and log message it raises is
        // captured.
        statistics.FaultProgressEvent += progress.Add;
        statistics.FaultLogEvent += log.Add;

        var results = statistics.Calculate();

        // One result per rule layer of district 3301; the fault with Code 9999 matches no district
        // and adds nothing to the figures.
        Assert.Equal(2, results.Count);
        var parcels = results.Single(r => r.Layer == "DLTB");
        Assert.Equal(("3301", "城区", "地类", 10.0), (parcels.Code, parcels.Name, parcels.Group, parcels.Tolerance));
        Assert.Equal(400, parcels.TotalArea, 6);
        // Extra (多余) faults count as errors: the 2×5 error plus the 4×5 extra gives 10 + 20 = 30.
        Assert.Equal(30, parcels.ErrorArea, 6);
        // The single DLTB miss box is 1×7, giving 7.
        Assert.Equal(7, parcels.MissArea, 6);
        // Area is the district's XZQ polygon (100 × 100), not the parcels' total of 400.
        Assert.Equal(10000, parcels.Area, 6);
        var points = results.Single(r => r.Layer == "KZD");
        Assert.Equal(3, points.TotalCount);
        // "3" counts three errors, an unreadable count one; a miss counted 0 is still one miss.
        Assert.Equal(4, points.ErrorCount);
        Assert.Equal(1, points.MissCount);
        // Count-based layers carry no error area.
        Assert.Equal(0, points.ErrorArea);
        // Progress ends at 100 once Calculate returns.
        Assert.Equal(100, progress.Last());
        Assert.Contains(log, l => l.Contains("[错误]") && l.Contains("无代码") && l.Contains("Code"));
    }
}
