/*
 * Writes small geodatabase, template, .prj and raster files for each test and runs the common
 * operators on them. Most tests go through Checker.Run; one uses RunRules, which loads an operator
 * directly and executes several of its rules in one call. RunRules then reads each rule's results
 * back by rule id. Assertions count faults and match their description text, which is built from
 * the layer names, field values and projection parameters the test wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Check.Converter;
using DRAMELIO.Frame.Check.Tool;
using DRAMELIO.Frame.Run;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using Xunit;
using static Checker.Tests.Checker;

namespace Checker.Tests
{
    /// <summary>
    /// The common operators (dataset structure, illegal field values, spatial reference) and the table attribute
    /// comparison, each run as a rule of a task through the checker.
    /// </summary>
    public class CommonOperatorsTests
    {
        static LineString Line(double x0, double y0, double x1, double y1) =>
            Geo.CreateLineString(new[] { new Coordinate(x0, y0), new Coordinate(x1, y1) });

        /// <summary>
        /// Runs several rules of one operator in a single Execute (CheckOperator.Execute takes any rule collection),
        /// set up as the checker sets up each operator and behind Checker.Run's gate, and returns each rule's results.
        /// </summary>
        internal static List<List<CheckResult>> RunRules(string path, string operatorId, params object[] parameters)
        {
            // Takes the same gate as Checker.Run, so a RunRules call and a Run call never overlap
            // on the shared setup, console and result store.
            lock (Gate)
            {
                Setup();
                // The temp directory and converters are set again on every call before the
                // operator loads. Each setter replaces whatever an earlier run left in
                // ExecuteEnvironment.
                DRAMELIO.Check.ExecuteEnvironment.SetTempDirectory(AppInfo.TempDataDir);
                DRAMELIO.Check.ExecuteEnvironment.SetLocationGeometryConverter(new GeometryEntityConverter());
                DRAMELIO.Check.ExecuteEnvironment.SetGeoObjectValueConverter(new GeoObjectValueConverter());
                DRAMELIO.Check.ExecuteEnvironment.SetFieldCollectionConverter(new FieldCollectionConverter());
                // Each parameter object becomes one rule with its own id. Rule names carry the
                // one-based position (rule1-, rule2-), while results are told apart by id alone.
                var rules = parameters.Select((p, i) => new CheckRule
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Name = "rule" + (i + 1) + "-" + operatorId,
                    OperatorId = operatorId,
                    Parameter = Newtonsoft.Json.JsonConvert.SerializeObject(p.GetType().GetProperties().Select(q => new RuleValue { Name = q.Name, Value = q.GetValue(p) }))
                }).ToList();
                // The operator DLL is found by matching its id case-insensitively against the
                // infos Setup read from bin/AutoBase, because these tests write ids in both upper
                // and lower case.
                var check = Program.LoadDll(OperatorReader.OperatorInfos.Find(o => o.Id.Equals(operatorId, StringComparison.OrdinalIgnoreCase)).FilePath, null);
                check.SetCheckRecordWriter(new CheckRecordWriter());
                check.SetConfigValueParseTool(new ConfigValueConverter());
                check.SetFaultDescriptionBuildTool(new FaultDescriptionConverter());
                check.SetSpacialDataParseTool(new SpacialDataConverter());
                check.SetTemplateDataParseTool(new TemplateDataConverter());
                check.SetOutterDataParseTool(new OutDataConverter());
                check.SetProjectParameterParseTool(new ProjectParametersConverter());
                // This CheckObject carries no TaskId, unlike the one Checker.Run builds.
                var data = new CheckObject { Id = Guid.NewGuid().ToString("N"), Name = Path.GetFileName(path), Path = path };
                check.Execute(Program.CreateDataSources(new List<CheckObject> { data }), Program.CreateCheckRuleCollection(rules));
                // A new ResultManager query is made per rule id, so the returned lists keep the
                // order of the parameter objects.
                return rules.Select(r => new ResultManager().GetList(x => x.RuleId == r.Id)).ToList();
            }
        }

        [Fact]
        public void AttributeCompareReportsSurplusMissingAndDifferingRecords()
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Line(500000, 3000000, 500010, 3000000), new { BSM = "1", NAME = "A" }),
                (Line(500000, 3000010, 500010, 3000010), new { BSM = "2", NAME = "B" }),
                (Line(500000, 3000020, 500010, 3000020), new { BSM = "3", NAME = "C" }));
            Layer(gdb, "ROADREF", (Line(500000, 3000000, 500010, 3000000), new { BSM = "1", NAME = "A" }),
                (Line(500000, 3000010, 500010, 3000010), new { BSM = "2", NAME = "X" }),
                (Line(500000, 3000030, 500010, 3000030), new { BSM = "4", NAME = "D" }));
            // ROAD has BSM 1, 2 and 3; ROADREF has 1, 2 and 4. BSM 3 exists only in ROAD, BSM 4
            // only in ROADREF, and BSM 2 has NAME B against X. BSM 1 agrees, which gives three
            // faults.
            var faults = Run(gdb, "cc7a02eafb884299b1a93858423d1744", new
            {
                检查对象 = "{\"ROAD\":\"\"}",
                相关对象 = "{\"ROADREF\":\"\"}",
                匹配字段名称对应 = "BSM=BSM",
                对比检查字段名称集 = "NAME=NAME"
            }).Faults();
            Assert.Equal(3, faults.Count);
            // Each fault names its match key as BSM=value, and the differing record's text carries
            // the reference value X.
            Assert.Contains(faults, f => f.Describe.Contains("BSM=3") && f.Describe.Contains("多余"));
            Assert.Contains(faults, f => f.Describe.Contains("BSM=4") && f.Describe.Contains("缺失"));
            Assert.Contains(faults, f => f.Describe.Contains("BSM=2") && f.Describe.Contains("应为X"));
        }

        [Fact]
        public void AttributeCompareWithoutMatchFieldsSaysSo()
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Line(500000, 3000000, 500010, 3000000), new { BSM = "1", NAME = "A" }));
            var lines = new System.Collections.Generic.List<string>();
            // The match field mapping is passed as null, and the check is read from the printed
            // lines rather than from the stored results.
            Run(gdb, "cc7a02eafb884299b1a93858423d1744", new { 检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"ROAD\":\"\"}", 匹配字段名称对应 = (string)null, 对比检查字段名称集 = "NAME=NAME" }, lines);
            Assert.Contains(lines, l => l.Contains("匹配字段名称对应参数不能为空"));
        }

        [Fact]
        public void DatasetStructureReportsSurplusMissingAndRetypedLayers()
        {
            var template = NewGdb();
            Layer(template, "ROAD", (Line(500000, 3000000, 500010, 3000000), null));
            Layer(template, "LAKE", (Box(500000, 3000000, 10, 10), null));
            Layer(template, "TOWN", (Geo.CreatePoint(new Coordinate(500000, 3000000)), null));
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Box(500000, 3000000, 10, 10), null));
            Layer(gdb, "LAKE", (Box(500000, 3000000, 10, 10), null));
            Layer(gdb, "EXTRA", (Box(500000, 3000000, 10, 10), null));
            // The template has ROAD as a line, LAKE as a polygon and TOWN as a point. The data has
            // ROAD as a polygon, LAKE, and an extra EXTRA layer. So EXTRA is surplus, TOWN is
            // missing and ROAD has the wrong type, while LAKE matches: three faults.
            var faults = Run(gdb, "96000222d2c14b2eaf32023bcea9dbaf", new { 模板数据 = template }).Faults();
            Assert.Equal(3, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("多余") && f.Describe.Contains("EXTRA"));
            Assert.Contains(faults, f => f.Describe.Contains("缺失") && f.Describe.Contains("TOWN"));
            Assert.Contains(faults, f => f.Describe.StartsWith("ROAD的几何类型应为线"));
        }

        [Fact]
        public void DatasetStructureRunAsTwoRulesTogetherReportsTheFirstRulesFindings()
        {
            var template = NewGdb();
            Layer(template, "ROAD", (Line(500000, 3000000, 500010, 3000000), null));
            Layer(template, "TOWN", (Geo.CreatePoint(new Coordinate(500000, 3000000)), null));
            var same = NewGdb();
            Layer(same, "ROAD", (Line(500000, 3000000, 500010, 3000000), null));
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Line(500000, 3000000, 500010, 3000000), null));
            // The first template adds TOWN beyond the data's ROAD line, while the second holds
            // only that same ROAD. An empty second list shows each rule's findings are stored
            // under its own id only.
            var results = RunRules(gdb, "96000222d2c14b2eaf32023bcea9dbaf", new { 模板数据 = template }, new { 模板数据 = same });
            Assert.Contains(results[0].Faults(), f => f.Describe.Contains("缺失") && f.Describe.Contains("TOWN"));
            Assert.Empty(results[1].Faults());
        }

        [Fact]
        public void DatasetStructureWithoutItsTemplateReportsTheParameterAndNoFault()
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Box(500000, 3000000, 10, 10), null));
            // The template path names none.gdb beside the data, which is never created. The rule
            // stores a note about the missing template file, not a fault.
            var missing = Path.Combine(Path.GetDirectoryName(gdb), "none.gdb");
            var results = Run(gdb, "96000222d2c14b2eaf32023bcea9dbaf", new { 模板数据 = missing });
            Assert.Empty(results.Faults());
            Assert.Contains(results, r => r.Describe.Contains("模板文件") && r.Describe.Contains("不存在"));
        }

        [Fact]
        public void IllegalTextValuesAreReported()
        {
            var gdb = NewGdb();
            Layer(gdb, "POI", (Geo.CreatePoint(new Coordinate(500000, 3000000)), new { NAME = "School", CODE = "N/A" }),
                (Geo.CreatePoint(new Coordinate(500010, 3000000)), new { NAME = "Old mill", CODE = "B2" }),
                (Geo.CreatePoint(new Coordinate(500020, 3000000)), new { NAME = "Park", CODE = "C3" }));
            // The text illegal values are a comma-separated list. Of the six text values, only
            // CODE N/A equals an entry and only "Old mill" contains a space, giving two faults.
            // The space fault shows the value followed by the list's first entry in brackets.
            var faults = Run(gdb, "9c1160a8e3db475bb74c4c0397dbabe9", new
            {
                字段非法值类型 = "TEXT",
                文本型字段非法值 = "空格,N/A",
                数值型字段非法值 = "",
                排除字段 = "",
                检查字段 = ""
            }).Faults();
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("字段CODE =N/A"));
            Assert.Contains(faults, f => f.Describe.Contains("字段NAME =Old mill[空格]"));
        }

        [Fact]
        public void SpatialReferenceReportsTheLayerOnAnotherCentralMeridian()
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Line(500000, 3000000, 500010, 3000000), null));
            // Both the projection name and the Central_Meridian parameter are rewritten, so RIVER
            // differs from the template only in its central meridian.
            var prj120 = Prj.Replace("CM_117E", "CM_120E").Replace("\"Central_Meridian\",117.0", "\"Central_Meridian\",120.0");
            var features = new[] { (IFeature)new Feature(Line(500000, 3000000, 500010, 3000000), new AttributesTable { { "ID", 1 } }) };
            // RIVER is written with Shapefile directly because Layer always writes Prj as the
            // projection.
            Shapefile.WriteAllFeatures(features, Path.Combine(gdb, "RIVER.shp"), projection: prj120);
            var template = Path.Combine(Path.GetDirectoryName(gdb), "template.prj");
            File.WriteAllText(template, Prj);
            // ROAD keeps the template's projection, so every fault must begin with RIVER. The
            // expected text gives the template value 117 and the layer value 120.
            var faults = Run(gdb, "1E233DD79517448780BFBA52454D7D4B", new
            {
                空间参考定义源 = "TemplateFile",
                模板数据 = template,
                坐标系统类型 = "PCRS",
                是否检查数据集的XY分辨率和拓扑容差 = false,
                投影方式 = "GaussKruger_3"
            }).Faults();
            Assert.NotEmpty(faults);
            Assert.All(faults, f => Assert.StartsWith("RIVER层", f.Describe));
            Assert.Contains(faults, f => f.Describe.Contains("投影中央经线不一致，应为117，错为120"));
        }

        [Fact]
        public void ALayerIsStillCheckedWhenTheCentralMeridianCannotBeReadFromTheDataName()
        {
            // The template's name asks for the central meridian of the data's sheet name, which "data" is not.
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Line(500000, 3000000, 500010, 3000000), null));
            var features = new[] { (IFeature)new Feature(Line(500000, 3000000, 500010, 3000000), new AttributesTable { { "ID", 1 } }) };
            // RIVER differs only in False_Northing, 1000 instead of 0, and that is the single
            // fault expected.
            Shapefile.WriteAllFeatures(features, Path.Combine(gdb, "RIVER.shp"), projection: Prj.Replace("\"False_Northing\",0.0", "\"False_Northing\",1000.0"));
            var template = Path.Combine(Path.GetDirectoryName(gdb), "template.prj");
            // Only the number in the projection name is replaced by %CM%; the Central_Meridian
            // parameter itself stays 117.0.
            File.WriteAllText(template, Prj.Replace("CM_117E", "CM_%CM%E"));
            var results = Run(gdb, "1E233DD79517448780BFBA52454D7D4B", new
            {
                空间参考定义源 = "TemplateFile",
                模板数据 = template,
                坐标系统类型 = "PCRS",
                是否检查数据集的XY分辨率和拓扑容差 = false,
                投影方式 = "GaussKruger_3"
            });
            // The parse note and the northing fault both start with RIVER, so RIVER is still
            // compared after the data name "data" could not be read.
            Assert.Contains(results, r => r.Describe.StartsWith("RIVER层") && r.Describe.Contains("无法解析非标准命名数据data的中央经线"));
            Assert.Equal("RIVER层投影坐标北偏移量不一致，应为0，错为1000。", Assert.Single(results.Faults()).Describe);
        }

        [Theory]
        [InlineData("DOM.tiff")] // format TIFF: opened as one raster by its file name
        [InlineData("DOM.tif")] // format TIF: the rasters listed in its folder are checked
        public void SpatialReferenceOfARasterOnAnotherCentralMeridianIsReported(string file)
        {
            // A raster on central meridian 120.
            var dir = Path.GetDirectoryName(NewGdb());
            var tif = Path.Combine(dir, file);
            // The raster's .prj is on central meridian 120, the template on 117. Run is given the
            // raster file itself, not a folder, as the data path.
            Raster(tif, Prj.Replace("CM_117E", "CM_120E").Replace("\"Central_Meridian\",117.0", "\"Central_Meridian\",120.0"));
            var template = Path.Combine(dir, "template.prj");
            File.WriteAllText(template, Prj);
            var faults = Run(tif, "1E233DD79517448780BFBA52454D7D4B", new
            {
                空间参考定义源 = "TemplateFile", 模板数据 = template, 坐标系统类型 = "PCRS", 是否检查数据集的XY分辨率和拓扑容差 = false, 投影方式 = "GaussKruger_3"
            }).Faults();
            // The fault is matched by the DOM prefix for both extensions, whichever way the file
            // was opened.
            Assert.Contains(faults, f => f.Describe.StartsWith("DOM") && f.Describe.Contains("投影中央经线不一致，应为117，错为120"));
        }

        [Fact]
        public void ARasterIsNotCheckedForTopologyToleranceAndResolution()
        {
            // A raster on the template's coordinate system.
            var dir = Path.GetDirectoryName(NewGdb());
            var tif = Path.Combine(dir, "DOM.tiff");
            Raster(tif, Prj);
            var template = Path.Combine(dir, "template.prj");
            File.WriteAllText(template, Prj);
            // Tolerance 0.5 and resolution 0.25 are requested, and the raster shares the
            // template's coordinate system, so neither the projection nor those settings may yield
            // a fault.
            var faults = Run(tif, "1E233DD79517448780BFBA52454D7D4B", new
            {
                空间参考定义源 = "TemplateFile", 模板数据 = template, 坐标系统类型 = "PCRS", 是否检查数据集的XY分辨率和拓扑容差 = true,
                拓扑容差 = 0.5, XY分辨率 = 0.25, 投影方式 = "GaussKruger_3"
            }).Faults();
            Assert.Empty(faults);
        }
    }
}
