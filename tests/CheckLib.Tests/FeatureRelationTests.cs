/*
 * Tests how feature-relation results are written and filtered, using one throw-away geodatabase of
 * four parcels and seven roads. The write tests check the description built for each parcel and
 * the cap on output records. The filter test checks whether an envelope meets a feature of the
 * filter layers. Each test deletes its data before asserting.
 */
using System.IO;
using System.Linq;
using DRAMELIO.Check;
using DRAMELIO.Check.FeatureRelation;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.IO.Esri;
using Xunit;

// FeatureRelation (007): how relation checks write their findings and filter them by other layers.
public class FeatureRelationTests
{
    static IFeatureWorkspace Open(string gdb) { return (IFeatureWorkspace)WorkspaceFactoryUtil.CreateFromPath(gdb).OpenWorkspace(gdb); }

    /// <summary>
    /// Selects every feature of the class as an ID set, with no query filter.
    /// </summary>
    static ISelectionSet All(IFeatureClass fc) { return fc.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null); }

    /// <summary>
    /// Parcels are boxes at x 0, 10, 20 and 30, IDs 1 to 4. Roads 1 to 6 are vertical lines from x
    /// 10.1 to 11.6 in steps of 0.3, all crossing parcel 2, and the first three are type A. Road 7,
    /// at x 20.5 and type A, crosses parcel 3. Parcels 1 and 4 meet no road.
    /// </summary>
    static string Parcels()
    {
        var gdb = TestData.NewGdb();
        TestData.Layer(gdb, "parcels", ShapeType.Polygon, new[] { "KIND" },
            new object[] { TestData.Box(0, 0, 1, 1), "X" }, new object[] { TestData.Box(10, 0, 12, 2), "X" },
            new object[] { TestData.Box(20, 0, 22, 2), "X" }, new object[] { TestData.Box(30, 0, 32, 2), "X" });
        var roads = Enumerable.Range(0, 6).Select(i => new object[] { TestData.Line(10.1 + i * 0.3, -1, 10.1 + i * 0.3, 3), i < 3 ? "A" : "B" })
            .Concat(new[] { new object[] { TestData.Line(20.5, -1, 20.5, 3), "A" } }).ToArray();
        TestData.Layer(gdb, "roads", ShapeType.PolyLine, new[] { "TYPE" }, roads);
        return gdb;
    }

    [Fact]
    public void WriteErrorResult_StopsAtTheOutputLimitWithOneSummaryRecord()
    {
        var gdb = Parcels();
        var parcels = Open(gdb).OpenFeatureClass("parcels");

        var capped = ResultWrite.WriteErrorResult(parcels, All(parcels), null, "的要素有误", null, null, 2, 1.5).Select(r => r.FaultDescription).ToList();
        var all = ResultWrite.WriteErrorResult(parcels, All(parcels), null, "的要素有误", null, null, 10).Select(r => r.FaultDescription).ToList();
        Directory.Delete(Path.GetDirectoryName(gdb), true);

        // Each description is the layer name and feature ID followed by the passed suffix. With
        // limits 2 and 1.5, records for IDs 2 to 4 come first and a summary giving the total of 4
        // closes the list; with 10, all four parcels are listed and there is no summary.
        Assert.Equal(new[] { "图层parcels中ID为2的要素有误", "图层parcels中ID为3的要素有误", "图层parcels中ID为4的要素有误" }, capped.Take(3));
        Assert.Equal(4, capped.Count);
        Assert.Contains("存在系统性的要素关系错误，总错误个数为4", capped[3]);
        Assert.Equal(4, all.Count);
        Assert.DoesNotContain(all, d => d.Contains("系统性"));
    }

    [Fact]
    public void WriteErrorResultWithRelatedInfo_NamesAtMostFiveRelatedFeatures()
    {
        var gdb = Parcels();
        var ws = Open(gdb);
        var parcels = ws.OpenFeatureClass("parcels");
        var roads = ws.OpenFeatureClass("roads");

        var all = ResultWrite.WriteErrorResultWithRelatedInfo(parcels, All(parcels), roads, null, esriSpatialRelEnum.esriSpatialRelIntersects, null, null, 10).Select(r => r.FaultDescription).ToList();
        var typeA = ResultWrite.WriteErrorResultWithRelatedInfo(parcels, All(parcels), roads, "TYPE = 'A'", esriSpatialRelEnum.esriSpatialRelIntersects, null, null, 10).Select(r => r.FaultDescription).ToList();
        Directory.Delete(Path.GetDirectoryName(gdb), true);

        // Parcel 2 meets six roads but only IDs 1 to 5 are named, marked as more. A parcel with no
        // related road still gets a record with an empty ID list, and the TYPE clause narrows
        // parcel 2 to roads 1 to 3.
        Assert.Equal("图层parcels中ID为2的要素与图层roads中ID为1;2;3;4;5等的要素相关", all[1]);
        Assert.Equal("图层parcels中ID为3的要素与图层roads中ID为7的要素相关", all[2]);
        Assert.Equal("图层parcels中ID为1的要素与图层roads中ID为的要素相关", all[0]);
        Assert.Equal("图层parcels中ID为2的要素与图层roads中ID为1;2;3的要素相关", typeA[1]);
    }

    [Fact]
    public void ResultFilterByGeometry_PassesWhenAFilteredFeatureIntersectsAndNotesLayersItCannotRead()
    {
        var gdb = Parcels();
        var ws = (IWorkspace)Open(gdb);
        var filter = new GeoObjectValue(true, true, enumDatasetType.FeatureClass);
        filter.AddDatasetObjValue("lakes", enumDatasetType.FeatureClass);
        filter.AddDatasetObjValue("roads", enumDatasetType.FeatureClass, "TYPE = 'B'");
        IEnvelope nearB = new EnvelopeClass(), nearA = new EnvelopeClass();
        nearB.PutCoords(11.5, 0, 12, 1);
        nearA.PutCoords(20, 0, 21, 1);

        // The missing lakes layer does not stop the check. Road 6, at x 11.6 and type B, lies in
        // the first envelope; the second holds only road 7, whose type A the clause drops.
        bool hitB = ResultFilter.ResultFilterByGeometry(filter, ws, nearB, out string info);
        bool hitA = ResultFilter.ResultFilterByGeometry(filter, ws, nearA, out _);
        Directory.Delete(Path.GetDirectoryName(gdb), true);

        Assert.True(hitB);
        Assert.False(hitA);
        Assert.Contains("利用结果过滤要素集过滤检查结果", info);
    }
}
