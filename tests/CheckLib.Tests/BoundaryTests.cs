/*
 * Tests how a boundary check operator builds its working boundary, either from filtered features
 * of a layer in the checked data or from a feature in outer data picked through a name mapping.
 * Each test writes throw-away layers with TestData and runs a small operator subclass that exposes
 * the protected boundary getters. It then deletes the data folder before any assert, so the folder
 * is removed even when a value is wrong.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRAMELIO.Check;
using DRAMELIO.Check.BoundaryApplyCheckOperator;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.IO.Esri;
using Xunit;

// BoundaryApplyCheckOperator (011): the boundary a check works inside, picked from the checked data or from outer data.
public class BoundaryTests
{
    /// <summary>
    /// A fixed check data source in which only Name and FullPath vary; the operator below sets
    /// both.
    /// </summary>
    class DataSource : ICheckDataSource
    {
        public string Id { get { return "1"; } }
        public enumCheckDataSourceType Type { get { return enumCheckDataSourceType.ENSE_CHECK_DSTYPE_WORKSPACE; } }
        public string Format { get { return "gdb"; } }
        public string Name { get; set; }
        public string FullPath { get; set; }
    }

    /// <summary>Hands back the mapped names the test sets, as a mapping template would.</summary>
    class Mapping : IOutterDataParseTool
    {
        public List<string> Names = new List<string>();
        public void UpdateCurrentCheckDataSource(ICheckDataSource currentCheckDataSource) { }
        public List<string> GetOutterMappingFiles(string rootFolder, string dataNameMappingFile, string key, string formats) { return new List<string>(); }
        /// <summary>
        /// Only the check data named T1, the name BoundaryOp gives its source, gets the mapped
        /// names; any other name maps to an empty list.
        /// </summary>
        public List<string> GetOutterMappingName(string nameMappingFile, string name) { return name == "T1" ? Names : new List<string>(); }
    }

    /// <summary>
    /// Makes the protected union polygon, union line and geometry bag reachable; the rule check and
    /// Execute do nothing, so only the boundary code runs.
    /// </summary>
    class BoundaryOp : BoundaryApplyCheckOperator
    {
        public BoundaryOp(string gdb) { CurrentCheckDataSource = new DataSource { Name = "T1", FullPath = gdb }; }
        public override bool IsUseBoundary { get; set; }
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg) { errorMsg = null; return true; }
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection) { }
        public IPolygon Polygon() { return GetUnionBoundaryPolygon(); }
        public IPolyline Line() { return GetUnionBoundaryLine(); }
        public IGeometryBag Bag() { return GetBoundaryGeometryBag(); }
    }

    /// <summary>
    /// Three district boxes: codes 1 and 2 are unit squares side by side, and code 3 is 1 wide and
    /// 2 high, area 2; the third name holds a single quote.
    /// </summary>
    static string Districts()
    {
        var gdb = TestData.NewGdb();
        TestData.Layer(gdb, "XZQ", ShapeType.Polygon, new[] { "XZQDM", "NAME" },
            new object[] { TestData.Box(0, 0, 1, 1), "1", "a" },
            new object[] { TestData.Box(1, 0, 2, 1), "2", "b" },
            new object[] { TestData.Box(2, 0, 3, 2), "3", "O'Brien" });
        return gdb;
    }

    /// <summary>
    /// Puts the same where clause, which may be null, on every named layer.
    /// </summary>
    static GeoObjectValue Layers(string where, params string[] names)
    {
        var value = new GeoObjectValue(false, true, enumDatasetType.FeatureClass);
        foreach (var name in names) value.AddDatasetObjValue(name, enumDatasetType.FeatureClass, where);
        return value;
    }

    [Fact]
    public void BoundaryFromCheckData_UnitesTheFilteredFeaturesOfOneLayer()
    {
        var gdb = Districts();
        var op = new BoundaryOp(gdb) { BoundarySourceType = enumBoundarySourceType.BoundaryFromCheckData, BoundaryObject = Layers("XZQDM <> '3'", "XZQ") };

        // Dropping code 3 leaves the two unit squares, which unite into the 2 by 1 box (area 2,
        // perimeter 6), while the bag keeps them as 2 separate parts.
        var polygon = op.Polygon();
        var line = op.Line();
        int parts = ((IGeometryCollection)op.Bag()).GeometryCount;
        // Both failures must be exactly System.Exception, since Assert.Throws does not accept
        // subtypes: a clause matching no feature is named in the message, and two layer names give
        // a message that the count is not 1.
        var noMatch = Assert.Throws<Exception>(() => new BoundaryOp(gdb) { BoundarySourceType = enumBoundarySourceType.InnerDatasetBoundary, BoundaryObject = Layers("XZQDM = '9'", "XZQ") }.Polygon());
        var twoLayers = Assert.Throws<Exception>(() => new BoundaryOp(gdb) { BoundarySourceType = enumBoundarySourceType.InnerDatasetBoundary, BoundaryObject = Layers(null, "XZQ", "XZQ2") }.Polygon());
        Directory.Delete(Path.GetDirectoryName(gdb), true);

        Assert.Equal(2, ((IArea)polygon).Area, 6);
        Assert.Equal(6, line.Length, 6);
        Assert.Equal(2, parts);
        Assert.Contains("没有符合[XZQDM = '9']", noMatch.Message);
        Assert.Contains("数量不为1", twoLayers.Message);
    }

    [Fact]
    public void BoundaryFromOutterFeature_TakesTheFeatureWhoseFieldHoldsTheMappedValue()
    {
        var gdb = Districts();
        var mapping = new Mapping();
        // Each call builds a fresh operator whose checked data lies beside the districts, taking
        // its boundary from the NAME field of the given outer path and class.
        Func<string, string, BoundaryOp> outer = (path, featureClass) =>
        {
            var op = new BoundaryOp(Path.Combine(Path.GetDirectoryName(gdb), "check.gdb"))
            {
                BoundarySourceType = enumBoundarySourceType.BoundaryFromOutterFeature,
                BoundaryDataPath = path,
                BoundaryDataFeatureClassName = featureClass,
                BoundaryDataFieldName = "NAME",
                BoundaryDataFieldValueMappingFile = "mapping.xls",
            };
            op.SetOutterDataParseTool(mapping);
            return op;
        };

        mapping.Names.Add("O'Brien");
        // A shapefile path needs no class name, and the one mapped value O'Brien picks the 1 by 2
        // box (area 2, centroid x 2.5), so the quote inside the value does not stop the match.
        var polygon = outer(Path.Combine(gdb, "XZQ.shp"), "").Polygon();
        var noClass = Assert.Throws<Exception>(() => outer(gdb, "").Polygon());
        var fromGdb = outer(gdb, "XZQ").Polygon();
        // A second mapped value for T1 makes the lookup fail, and the message lists both values in
        // the order they were added.
        mapping.Names.Add("a");
        var twoValues = Assert.Throws<Exception>(() => outer(gdb, "XZQ").Polygon());
        Directory.Delete(Path.GetDirectoryName(gdb), true);

        Assert.Equal(2, ((IArea)polygon).Area, 6);
        Assert.Equal(2.5, ((IArea)polygon).Centroid.X, 6);
        Assert.Contains("边界要素类名称未设置", noClass.Message);
        Assert.Equal(2, ((IArea)fromGdb).Area, 6);
        Assert.Contains("有多个映射值[O'Brien,a]", twoValues.Message);
    }
}
