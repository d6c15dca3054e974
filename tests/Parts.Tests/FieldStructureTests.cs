/*
 * Checks that FieldInformationCollection builds its field list from a table. The test writes a
 * one-point shapefile with NetTopologySuite and opens it as an ArcObjects table. It then builds
 * the collection once with the flag off and once with it on. The first should list only the
 * attribute fields and the second should list every field.
 */
using System;
using System.IO;
using System.Linq;
using DRAMELIO.Table.FieldStructure;
using ESRI.ArcGIS.DataSourcesFile;
using IFeatureWorkspace = ESRI.ArcGIS.Geodatabase.IFeatureWorkspace;
using ITable = ESRI.ArcGIS.Geodatabase.ITable;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using Xunit;

// Test of 069 (DRAMELIO.Table.FieldStructure): the field list read from a table, by name and in table order.
public class FieldStructureTests
{
    [Fact]
    public void ReadsTheTablesOwnFieldsInTableOrder_OrAllFieldsWhenRequiredOnesAreChecked()
    {
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        var point = new GeometryFactory().CreatePoint(new Coordinate(1, 2));
        // The fields are written as NAME, Code and WIDTH, so the case of Code checks how names are
        // stored and looked up.
        Shapefile.WriteAllFeatures(new[] { (IFeature)new Feature(point, new AttributesTable { { "NAME", "a" }, { "Code", "1" }, { "WIDTH", 3.5 } }) },
            Path.Combine(dir, "roads.shp"));
        // The shapefile is opened through the shapefile workspace factory by folder and by the
        // class name without .shp.
        var table = (ITable)((IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(dir, 0)).OpenFeatureClass("roads");

        var own = new FieldInformationCollection("roads", table, false);
        var all = new FieldInformationCollection("roads", table, true);
        Directory.Delete(dir, true);

        // With the flag off, the two fields ahead of the attributes are skipped, so the three own
        // fields keep their table indexes 2, 3 and 4. Name is upper-cased, while OriginalName
        // keeps Code, and lookup ignores case.
        Assert.Equal(new[] { "NAME", "CODE", "WIDTH" }, own.Sort().Select(f => f.Name));
        Assert.Equal(new[] { 2, 3, 4 }, own.Sort().Select(f => f.FieldIndex));
        Assert.True(own.Contains("code"));
        Assert.Equal("Code", own["code"].OriginalName);
        Assert.Throws<Exception>(() => own["SHAPE"]);
        // With the flag on, five fields are counted: the same three, after two others that Sort
        // places first.
        Assert.Equal(5, all.Count);
        Assert.Equal(own.Sort().Select(f => f.Name), all.Sort().Skip(2).Select(f => f.Name));
    }
}
