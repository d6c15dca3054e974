/*
 * Tests the TestLib parse tools against config files written to a temporary folder. The first test
 * points the static ConfigEnvironment paths at that folder and calls Init, then resolves names
 * through the value, template and special-data tools. The second test resolves a JSON
 * name-to-value map against files under a folder. The last two round-trip geo-object definition
 * strings through TestGeoObjectValueConverter.
 */
using System;
using System.IO;
using System.Linq;
using DRAMELIO.Check;
using DRAMELIO.Check.TestLib;
using Xunit;

// Tests of 023 (DRAMELIO.Check.TestLib): the stand-alone config environment and parse tools handed to operators.
public class TestLibTests
{
    /// <summary>
    /// Creates a fresh uniquely named folder under the temp path, so parallel or repeated runs
    /// never share files.
    /// </summary>
    static string NewDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void ParseTools_ResolveConfiguredNamesFromTheConfigFiles()
    {
        var dir = NewDir();
        // All six static paths are set before Init, because Init reads the files they name.
        // special.cfg is never written here.
        ConfigEnvironment._ConfigRootFolder = dir;
        ConfigEnvironment._TemplateDataFolder = Path.Combine(dir, "TempData");
        ConfigEnvironment._SpecialDataFolder = Path.Combine(dir, "SpecialData");
        ConfigEnvironment._GlobalParameterConfigFile = Path.Combine(dir, "global.cfg");
        ConfigEnvironment._TemplateDataConfigFile = Path.Combine(dir, "template.cfg");
        ConfigEnvironment._SpecialDataConfigFile = Path.Combine(dir, "special.cfg");
        // Each global line is name;value;TYPE. TYPE 值 puts the name in ValueConfigNames and TYPE
        // 文件 puts it in FileConfigNames, as the asserts below expect.
        File.WriteAllLines(ConfigEnvironment._GlobalParameterConfigFile, new[] { "name=容差;value=0.001;TYPE=值", "name=行政区;value=/d/xzq.shp;TYPE=文件" });
        File.WriteAllText(ConfigEnvironment._TemplateDataConfigFile, "name=标准库;value=/d/std.gdb;format=gdb\n");

        ConfigEnvironment.Init();
        // The folder is deleted before any parse call, so those calls are expected to answer from
        // what Init loaded.
        Directory.Delete(dir, true);

        Assert.Equal("0.001", new ConfigValueParseTool().ParseValue("容差"));
        Assert.Equal(new[] { "容差" }, ConfigEnvironment._GlobalParametersConfig.ValueConfigNames);
        Assert.Equal(new[] { "行政区" }, ConfigEnvironment._GlobalParametersConfig.FileConfigNames);
        Assert.Equal("/d/std.gdb", new TemplateDataParseTool().ParseFullName("标准库"));
        // A blank name gives an empty string, while 专题, which no config file names, throws.
        Assert.Equal("", new SpecialDataParseTool().ParseFullName(" "));
        Assert.Throws<Exception>(() => new SpecialDataParseTool().ParseFullName("专题"));
    }

    [Fact]
    public void OutterDataParseTool_FindsMappedDataInTheFolder()
    {
        var dir = NewDir();
        Directory.CreateDirectory(Path.Combine(dir, "a", "LRDL.gdb"));
        File.WriteAllText(Path.Combine(dir, "a", "LRDL.shp"), "");
        File.WriteAllText(Path.Combine(dir, "HYDL.shp"), "");
        var map = Path.Combine(dir, "map.json");
        File.WriteAllText(map, "[{\"Name\":\"道路\",\"Value\":\"LRDL\"},{\"Name\":\"水系\",\"Value\":\"HYDL\"}]");

        var tool = new OutterDataParseTool();
        // The pattern string holds two patterns split by '|'. Only files whose name is the value
        // mapped to 道路 (LRDL) are returned, so the root HYDL.shp is left out. The .shp comes
        // before the .gdb, following the pattern order.
        var roads = tool.GetOutterMappingFiles(dir, map, "道路", "*.shp|*.gdb");
        // A name with a suffix after the mapped key, 水系_2020, still yields HYDL.
        var names = tool.GetOutterMappingName(map, "水系_2020");
        Directory.Delete(dir, true);

        Assert.Equal(new[] { Path.Combine(dir, "a", "LRDL.shp"), Path.Combine(dir, "a", "LRDL.gdb") }, roads);
        Assert.Equal(new[] { "HYDL" }, names);
    }

    [Fact]
    public void GeoObjectValueConverter_ReadsAllowedDatasetsAndWritesThemBack()
    {
        var converter = new TestGeoObjectValueConverter();

        // The fields are name;path;allowed type;two flags;then datasets written as
        // Name@Where@Type. With Vector allowed, the Raster dataset DEM is not kept. An empty where
        // part, as in LRDL@@Polyline, is allowed.
        var value = converter.ConvertFromString("基础;/d/a.gdb;Vector;True;False;DLTB@DLBM='0101'@Polygon;LRDL@@Polyline;DEM@@Raster", null);
        var back = converter.ConvertFromString(converter.ConvertToString(value, null), null);

        Assert.Equal(new[] { "DLTB", "LRDL" }, value.DatasetNames);
        Assert.Equal("DLBM='0101'", value["DLTB"].Wherecause);
        Assert.Equal(enumDatasetType.Polyline, value["LRDL"].Type);
        Assert.Equal(value.DatasetNames, back.DatasetNames);
        Assert.Equal("DLBM='0101'", back["DLTB"].Wherecause);
        Assert.Equal("/d/a.gdb", back.DefineDataFullPath);
    }

    [Fact]
    public void GeoObjectValueConverter_WritesBackAValueWithoutDatasets()
    {
        var converter = new TestGeoObjectValueConverter();

        // There is no dataset part. The fourth field, False, becomes AllowMulti and Polygon
        // becomes AllowType, and both survive the write-and-read round trip.
        var back = converter.ConvertFromString(converter.ConvertToString(converter.ConvertFromString("基础;/d/a.gdb;Polygon;False;True", null), null), null);

        Assert.Equal("/d/a.gdb", back.DefineDataFullPath);
        Assert.Equal(enumDatasetType.Polygon, back.AllowType);
        Assert.False(back.AllowMulti);
    }
}
