/*
 * Checks how PriorCheckUtil.CheckGeoObjectValue sorts the data sets named in a GeoObjectValue
 * against a folder geodatabase. Names with no layer go to the missing list, and filters naming an
 * unknown field go to the bad-filter list. Layers with no rows, or with no row passing their
 * filter, go to the empty list. Only passing layers stay in the returned value, with their
 * filters; a final false argument keeps empty layers in it while still listing them. The result is
 * false whenever a layer is missing or badly filtered, and true when empty layers are the only
 * ones dropped.
 */
using System.IO;
using DRAMELIO.Check;
using DRAMELIO.Check.PriorCheck;
using NetTopologySuite.IO.Esri;
using Xunit;

// PriorCheckUtil (018): the check object is sorted into missing layers, bad filters and empty layers before a check runs.
public class PriorCheckTests
{
    [Fact]
    public void CheckGeoObjectValue_TellsMissingLayersFromBadWhereClausesAndEmptyLayers()
    {
        var gdb = TestData.NewGdb();
        TestData.Layer(gdb, "roads", ShapeType.PolyLine, new[] { "TYPE" }, new object[] { TestData.Line(0, 0, 1, 1), "A" }, new object[] { TestData.Line(2, 2, 3, 3), "B" });
        TestData.Layer(gdb, "parcels", ShapeType.Polygon, new[] { "KIND" }, new object[] { TestData.Box(0, 0, 1, 1), "X" });
        TestData.Layer(gdb, "blocks", ShapeType.Polygon, new[] { "KIND" }, new object[] { TestData.Box(0, 0, 1, 1), "X" });
        TestData.Layer(gdb, "empty", ShapeType.Polygon, new[] { "KIND" });
        var value = new GeoObjectValue(true, true, enumDatasetType.FeatureClass);
        // roads has one row matching TYPE = 'A'; lakes is never written; parcels is filtered on a
        // field it lacks; blocks has a row but none with KIND 'Z'; empty has no rows at all.
        value.AddDatasetObjValue("roads", enumDatasetType.FeatureClass, "TYPE = 'A'");
        value.AddDatasetObjValue("lakes", enumDatasetType.FeatureClass);
        value.AddDatasetObjValue("parcels", enumDatasetType.FeatureClass, "NOFIELD = 1");
        value.AddDatasetObjValue("blocks", enumDatasetType.FeatureClass, "KIND = 'Z'");
        value.AddDatasetObjValue("empty", enumDatasetType.FeatureClass);

        bool ok = PriorCheckUtil.CheckGeoObjectValue(value, gdb, out var kept, out var missing, out var badFilter, out var empty);
        // Same input with the last parameter false: empty layers are still reported, but they stay
        // in the kept value.
        bool okKeepingEmpty = PriorCheckUtil.CheckGeoObjectValue(value, gdb, out var keptWithEmpty, out _, out _, out var emptyAgain, false);
        // Removes the unique parent folder of data.gdb before any assertion runs, so the files are
        // deleted even when an assertion fails.
        Directory.Delete(Path.GetDirectoryName(gdb), true);

        Assert.False(ok);
        Assert.Equal(new[] { "lakes" }, missing);
        Assert.Equal(new[] { "parcels" }, badFilter);
        // The lists keep the order in which the data sets were added to the value.
        Assert.Equal(new[] { "blocks", "empty" }, empty);
        Assert.Equal(new[] { "roads" }, kept.DatasetNames);
        // The kept entry carries its original filter.
        Assert.Equal("TYPE = 'A'", kept["roads"].Wherecause);
        Assert.False(okKeepingEmpty);
        Assert.Equal(new[] { "blocks", "empty" }, emptyAgain);
        Assert.Equal(new[] { "roads", "blocks", "empty" }, keptWithEmpty.DatasetNames);
    }

    [Fact]
    public void CheckGeoObjectValue_IsTrueWhenOnlyEmptyLayersAreDropped()
    {
        var gdb = TestData.NewGdb();
        TestData.Layer(gdb, "roads", ShapeType.PolyLine, new[] { "TYPE" }, new object[] { TestData.Line(0, 0, 1, 1), "A" });
        TestData.Layer(gdb, "empty", ShapeType.Polygon, new[] { "KIND" });
        var value = new GeoObjectValue(true, true, enumDatasetType.FeatureClass);
        value.AddDatasetObjValue("roads", enumDatasetType.FeatureClass);
        value.AddDatasetObjValue("empty", enumDatasetType.FeatureClass);

        bool ok = PriorCheckUtil.CheckGeoObjectValue(value, gdb, out var kept, out var missing, out var badFilter, out var empty);
        Directory.Delete(Path.GetDirectoryName(gdb), true);

        // True here, because the only dropped layer is empty: nothing is missing and no filter
        // fails.
        Assert.True(ok);
        Assert.Empty(missing);
        Assert.Empty(badFilter);
        Assert.Equal(new[] { "empty" }, empty);
        Assert.Equal(new[] { "roads" }, kept.DatasetNames);
    }
}
