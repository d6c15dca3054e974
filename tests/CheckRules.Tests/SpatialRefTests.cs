/*
 * Checks SRSCheckUtil.CheckSRS on references read from WKT .prj files. Each case compares a data
 * reference with a template and asserts the fault descriptions, which give the template value
 * after 应为 and the data value after 错为. When the template holds a %CM% placeholder, the data
 * path's file name without extension serves as the sheet name. Util builds a checker for 3-degree
 * Gauss-Krüger that skips the resolution and tolerance comparison unless a case turns it on.
 */
using System.IO;
using System.Linq;
using DRAMELIO.Check.SpatialRef;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.Geometry;
using Xunit;
using static RuleData;

// Spatial-reference validation (021_DRAMELIOCheckSpatialRef): a data set's reference compared part by part with
// the template's, the expected meridian and zone taken from the sheet name where the template asks for it.
public class SpatialRefTests
{
    static ISpatialReference Srs(string wkt)
    {
        var file = Path.Combine(NewFolder(), "srs.prj");
        File.WriteAllText(file, wkt);
        return SpatialReferenceUtil.CreateFromFile(file);
    }

    static string[] Check(SRSCheckUtil util, string dataPath, ISpatialReference data, ISpatialReference template) =>
        util.CheckSRS(new DataSource(dataPath), new Rule(), data, template).Select(r => r.FaultDescription).ToArray();

    static SRSCheckUtil Util() => new SRSCheckUtil { ProjectionType = enumProjectionType.GaussKruger_3, CheckFeatureDatasetXYRES_TOL = false };

    [Fact]
    public void AnotherCentralMeridianIsReportedAndTheSameReferenceIsNot()
    {
        // Identical references give no faults. A 120 meridian against 117 gives two: one for the
        // name and one for the meridian.
        Assert.Empty(Check(Util(), "/d/data.gdb", Srs(GkPrj(117)), Srs(GkPrj(117))));
        var found = Check(Util(), "/d/data.gdb", Srs(GkPrj(120)), Srs(GkPrj(117)));
        Assert.Equal(new[]
        {
            "投影坐标系名称不一致,应为CGCS2000_3_Degree_GK_CM_117E,错为CGCS2000_3_Degree_GK_CM_120E",
            "投影中央经线不一致,应为117,错为120"
        }, found);
    }

    [Fact]
    public void ATemplateMeridianPlaceholderIsTakenFromTheSheetName()
    {
        var template = Srs(GkPrj(117, "CGCS2000_3_Degree_GK_CM_%CM%E"));
        // J50B001001 spans 114E-117E (zone meridian 117E); J50B001002 spans 117E-120E (120E).
        Assert.Empty(Check(Util(), "/d/J50B001001.gdb", Srs(GkPrj(117)), template));
        var found = Check(Util(), "/d/J50B001002.gdb", Srs(GkPrj(117)), template);
        Assert.Contains("投影坐标系名称不一致,应为CGCS2000_3_Degree_GK_CM_120E,错为CGCS2000_3_Degree_GK_CM_117E", found);
        Assert.Contains("投影中央经线不一致,应为120,错为117", found);
        // A data name that is no sheet name gives a warning instead of ending the check.
        Assert.Contains("基础空间参考检查算子无法解析非标准命名数据data的中央经线,中央经线无法检查", Check(Util(), "/d/data.gdb", Srs(GkPrj(117)), template));
    }

    [Fact]
    public void AZonePrefixedFalseEastingIsRebuiltFromTheMeridian()
    {
        // The template false easting 12500000 carries a zone prefix, so the expected value is
        // rebuilt from meridian 117 as zone 39: 39 × 1000000 + 500000 = 39500000. Data with that
        // value passes.
        var template = Srs(GkPrj(117, falseEasting: 12500000));
        Assert.Empty(Check(Util(), "/d/data.gdb", Srs(GkPrj(117, falseEasting: 39500000)), template));
        // A plain 500000 misses the rebuilt value and is reported with twelve decimals.
        var found = Check(Util(), "/d/data.gdb", Srs(GkPrj(117)), template).Single();
        Assert.Equal("投影坐标东偏移量不一致,应为39500000.000000000000,错为500000.000000000000", found);
    }

    [Fact]
    public void AGeographicReferenceAgainstAProjectedTemplateIsOneMismatch()
    {
        // Geographic against projected yields a single fault for the type, with no per-parameter
        // messages.
        var found = Check(Util(), "/d/data.gdb", Srs(GeographicPrj), Srs(GkPrj(117))).Single();
        Assert.Equal("数据空间参考类型为地理坐标系统,模板定义的空间参考类型为投影坐标系统,不一致", found);
    }

    [Fact]
    public void ToleranceIsComparedWhenAsked()
    {
        // The data reference gets tolerance 0.01. Its resolution is copied into the checker below,
        // so only tolerance can differ.
        var data = Srs(GkPrj(117));
        ((ISpatialReferenceTolerance)data).XYTolerance = 0.01;
        var util = Util();
        util.CheckFeatureDatasetXYRES_TOL = true;
        util.XYTolerence = 0.001;
        util.XYResolution = ((ISpatialReferenceResolution)data).get_XYResolution(true);
        Assert.Equal(new[] { "坐标容差值不一致,应为0.001,错为0.01" }, Check(util, "/d/data.gdb", data, Srs(GkPrj(117))));
        // A matching tolerance clears the fault.
        util.XYTolerence = 0.01;
        Assert.Empty(Check(util, "/d/data.gdb", data, Srs(GkPrj(117))));
    }
}
