/*
 * Exercises the checker's attribute and table operators end to end. Each test gets a data folder
 * path from NewGdb, fills layers with Layer, writes an Excel template with Template when the
 * operator needs one, runs one operator by its id through Run with an anonymous object of
 * parameters, and asserts on the text of the results. Features come from F, which pairs a box
 * geometry with an anonymous object of attribute values, and template sheets are built from R rows
 * whose first row is the header. Most tests narrow the results with Faults(), and some filter on
 * ResultType directly, before counting what was reported.
 */
using System;
using System.IO;
using System.Linq;
using DRAMELIO.Frame.Base.Enum;
using NPOI.XSSF.UserModel;
using Xunit;
using static Checker.Tests.Checker;

namespace Checker.Tests
{
    /// <summary>
    /// Attribute and table operators (003, 005, 060 to 065, 067), each run as a rule of a task by the checker.
    /// </summary>
    public class TableOperatorsATests
    {
        /// <summary>Writes an Excel settings template: each sheet is a header row followed by data rows.</summary>
        static string Template(params (string sheet, string[][] rows)[] sheets)
        {
            // The workbook is built fully in memory and written only once, at the end, so a sheet
            // can hold any number of rows without touching the disk.
            var workbook = new XSSFWorkbook();
            // Sheets are created in argument order, and the first row of each sheet becomes its
            // header because row indexes start at 0.
            foreach (var (name, rows) in sheets)
            {
                var sheet = workbook.CreateSheet(name);
                for (int i = 0; i < rows.Length; i++)
                {
                    var row = sheet.CreateRow(i);
                    // A null cell is skipped rather than written as empty text, so R("a", null,
                    // "b") leaves a gap in column 1. The test for an empty header cell relies on
                    // this, while an empty string still creates a cell holding "".
                    for (int j = 0; j < rows[i].Length; j++) if (rows[i][j] != null) row.CreateCell(j).SetCellValue(rows[i][j]);
                }
            }
            // A fresh Guid in "N" form gives every template its own file name under a shared temp
            // subfolder, so tests that run in parallel never overwrite each other's templates.
            var path = Path.Combine(Path.GetTempPath(), "dramelio-tests", Guid.NewGuid().ToString("N") + ".xlsx");
            // The subfolder may not exist on a clean machine, and File.Create would fail without
            // it; CreateDirectory does nothing when it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The using block closes the file stream right after the write, so the checker can
            // open the file as soon as the path is returned.
            using (var file = File.Create(path)) workbook.Write(file);
            return path;
        }

        /// <summary>
        /// Lets table rows be written inline as R("a", "b") instead of new[] { "a", "b" }.
        /// </summary>
        static string[] R(params string[] cells) => cells;

        /// <summary>
        /// Each index moves the box 20 along the first coordinate, so F(0) starts at 500000 and
        /// F(2) at 500040; the attribute object is passed on unchanged.
        /// </summary>
        static (NetTopologySuite.Geometries.Geometry, object) F(int i, object attrs) => (Box(500000 + i * 20, 3000000, 10, 10), attrs);

        [Fact]
        public void DateValuesNotMatchingTheirPatternAreReported()
        {
            var gdb = NewGdb();
            // Only the second value breaks the pattern ^\d{4}-\d{2}-\d{2}$, because it uses dots
            // and single-digit month and day.
            Layer(gdb, "ROAD", F(0, new { RQ = "2023-01-05" }), F(1, new { RQ = "2023.1.5" }));
            var template = Template(("图层字段", new[] { R("图层名称", "字段名称", "日期"), R("ROAD", "RQ", "年月日") }),
                ("日期", new[] { R("规则", "内容", "过滤条件"), R("年月日", @"^\d{4}-\d{2}-\d{2}$", "") }));
            // Removing the hyphens gives the id the same 32-character form as the other operator
            // ids; the success results are dropped by hand here.
            var found = Run(gdb, "b582a360-8c7e-491d-80a7-7babc1d017b2".Replace("-", ""), new { 属性值定义模板 = template })
                .Where(r => r.ResultType != EnumResultType.Success).ToList();
            Assert.Single(found);
            Assert.Contains("RQ=2023.1.5", found[0].Describe);
        }

        [Fact]
        public void ValuesNotMatchingTheirRegularExpressionAreReported()
        {
            var gdb = NewGdb();
            // A01 matches ^[A-Z]\d{2}$, while B1x fails on its last character, so exactly one
            // fault is expected.
            Layer(gdb, "ROAD", F(0, new { CODE = "A01" }), F(1, new { CODE = "B1x" }));
            var template = Template(("图层字段", new[] { R("图层名称", "字段名称", "正则表达"), R("ROAD", "CODE", "编码") }),
                ("正则表达值域", new[] { R("规则", "内容", "过滤条件"), R("编码", @"^[A-Z]\d{2}$", "") }));
            var faults = Run(gdb, "a47afeebf1d24a59b05f85ddadb253f6", new { 属性值定义模板 = template }).Faults();
            Assert.Single(faults);
            Assert.Contains("CODE=B1x", faults[0].Describe);
        }

        [Fact]
        public void ARegularExpressionSheetWithAnEmptyHeaderCellIsRead()
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", F(0, new { CODE = "A01" }), F(1, new { CODE = "B1x" }));
            // No cell between 内容 and 过滤条件 in the header row of the value sheet.
            var template = Template(("图层字段", new[] { R("图层名称", "字段名称", "正则表达"), R("ROAD", "CODE", "编码") }),
                ("正则表达值域", new[] { R("规则", "内容", null, "过滤条件"), R("编码", @"^[A-Z]\d{2}$", null, "") }));
            var faults = Run(gdb, "a47afeebf1d24a59b05f85ddadb253f6", new { 属性值定义模板 = template }).Faults();
            // Assert.Single returns the one fault, so the count check and the text check fit on
            // one line.
            Assert.Contains("CODE=B1x", Assert.Single(faults).Describe);
        }

        [Fact]
        public void LinkedFeaturesWithDifferentAttributesAreReported()
        {
            var gdb = NewGdb();
            Layer(gdb, "ST", F(0, new { CID = "1", NAME = "河" }), F(1, new { CID = "2", NAME = "湖" }));
            Layer(gdb, "ST_P", F(0, new { RID = "a", NAME = "河" }), F(1, new { RID = "b", NAME = "海" }));
            // REL joins ST by CID to ST_P by RID. Pair 1–a agrees on NAME, but pair 2–b holds 湖
            // against 海, so only that pair is reported. The message counts features from 1, so
            // F(1) appears as 要素2.
            Layer(gdb, "REL", F(0, new { CID = "1", RID = "a" }), F(1, new { CID = "2", RID = "b" }));
            // Some display names are shared by two parameters, so this rule names them by property.
            var faults = Run(gdb, "0e81e60f985f49ac88753e6eb685fd5a", new
            {
                LayerMatchRelation = "ST:ST_P", ConnectFieldByCheck = "CID", ConnectFieldByRelated = "RID",
                RelationSourceType = "CheckData", RelationTable = "{\"REL\":\"\"}",
                ConnectFieldInRelationByCheck = "CID", ConnectFieldInRelationByRelated = "RID"
            }).Faults();
            Assert.Single(faults);
            Assert.Contains("字段“NAME”属性值不一致", faults[0].Describe);
            Assert.Contains("图层ST要素2与图层ST_P要素2", faults[0].Describe);
        }

        [Fact]
        public void FeaturesWithoutALinkAreReportedAsExtra()
        {
            var gdb = NewGdb();
            // The ST feature with CID 3 has no row in REL. Because CheckMissAndSuperfluous is set,
            // it is reported as extra, while the linked pair with equal names passes.
            Layer(gdb, "ST", F(0, new { CID = "1", NAME = "河" }), F(1, new { CID = "3", NAME = "湖" }));
            Layer(gdb, "ST_P", F(0, new { RID = "a", NAME = "河" }));
            Layer(gdb, "REL", F(0, new { CID = "1", RID = "a" }));
            var faults = Run(gdb, "0e81e60f985f49ac88753e6eb685fd5a", new
            {
                LayerMatchRelation = "ST:ST_P", ConnectFieldByCheck = "CID", ConnectFieldByRelated = "RID", CheckMissAndSuperfluous = true,
                RelationSourceType = "CheckData", RelationTable = "{\"REL\":\"\"}",
                ConnectFieldInRelationByCheck = "CID", ConnectFieldInRelationByRelated = "RID"
            }).Faults();
            Assert.Single(faults);
            Assert.Contains("图层ST要素2关联字段(CID=3)多余", faults[0].Describe);
        }

        [Fact]
        public void RepeatedValuesAreReportedWithTheirCount()
        {
            var gdb = NewGdb();
            // A occurs twice and B once, so only A is reported, with its count of 2.
            Layer(gdb, "ROAD", F(0, new { CODE = "A" }), F(1, new { CODE = "A" }), F(2, new { CODE = "B" }));
            var faults = Run(gdb, "823f341ab3104b53a93b2027474f080f", new { 检查对象 = "{\"ROAD\":\"\"}", 检查字段 = "CODE", 是否忽略空属性值 = true }).Faults();
            Assert.Single(faults);
            Assert.Contains("'A'有2条", faults[0].Describe);
        }

        [Theory]
        [InlineData("823f341ab3104b53a93b2027474f080f")]
        [InlineData("a94b73a41ae34f44b56447b4d1ecd533")]
        public void ABlankCheckFieldIsReported(string operatorId)
        {
            // Both operators are given an empty check field and must return a single result naming
            // the bad parameter rather than checking any data.
            var gdb = NewGdb();
            Layer(gdb, "ROAD", F(0, new { CODE = "A" }), F(1, new { CODE = "A" }));
            var results = Run(gdb, operatorId, new { 检查对象 = "{\"ROAD\":\"\"}", 检查字段 = "" });
            Assert.StartsWith("检查字段填写不规范", Assert.Single(results).Describe);
        }

        [Theory]
        [InlineData("823f341ab3104b53a93b2027474f080f", "{\"ROAD\":\"NOSUCH = 'A'\"}")]
        [InlineData("a94b73a41ae34f44b56447b4d1ecd533", "{\"NOSUCH\":\"\"}")]
        public void ARuleThatFailsIsReported(string operatorId, string checkObject)
        {
            // The first case puts a filter on a field that does not exist, and the second names a
            // layer that does not exist. Either way the run must end in one result carrying the
            // rule id and the missing name, not in an exception escaping the test.
            var gdb = NewGdb();
            Layer(gdb, "ROAD", F(0, new { CODE = "A" }), F(1, new { CODE = "A" }));
            var results = Run(gdb, operatorId, new { 检查对象 = checkObject, 检查字段 = "CODE" });
            Assert.StartsWith("规则[rule-" + operatorId + "]执行异常:", Assert.Single(results).Describe);
            Assert.Contains("NOSUCH", results[0].Describe);
        }

        [Fact]
        public void MergedLayersReportAValueRepeatedAcrossThem()
        {
            var gdb = NewGdb();
            // Each layer alone has distinct codes, and A repeats only across ROAD and RAIL. The
            // single fault must therefore name both layers and count 2.
            Layer(gdb, "ROAD", F(0, new { CODE = "A" }), F(1, new { CODE = "B" }));
            Layer(gdb, "RAIL", F(0, new { CODE = "A" }), F(1, new { CODE = "C" }));
            var faults = Run(gdb, "823f341ab3104b53a93b2027474f080f",
                new { 检查对象 = "{\"ROAD\":\"\",\"RAIL\":\"\"}", 检查字段 = "CODE", 是否忽略空属性值 = true, 是否多图层合并检查 = true }).Faults();
            Assert.Single(faults);
            Assert.Contains("ROAD", faults[0].Describe);
            Assert.Contains("RAIL", faults[0].Describe);
            Assert.Contains("'A'有2条", faults[0].Describe);
        }

        [Fact]
        public void ALayerWhoseValuesDifferIsReportedAndAUniformOneIsNot()
        {
            var gdb = NewGdb();
            // ROAD holds one value throughout and yields no finding.
            Layer(gdb, "ROAD", F(0, new { DCSJ = "2023" }), F(1, new { DCSJ = "2023" }));
            // A value that holds a comma is one value.
            Layer(gdb, "RAIL", F(0, new { DCSJ = "2023" }), F(1, new { DCSJ = "2022,05" }));
            // RAIL has two records with two distinct values, and two non-success results are
            // expected, all about RAIL. One of them counts '2022,05' once, which shows the comma
            // did not split that value.
            var found = Run(gdb, "a94b73a41ae34f44b56447b4d1ecd533", new { 检查对象 = "{\"ROAD\":\"\",\"RAIL\":\"\"}", 检查字段 = "DCSJ" })
                .Where(r => r.ResultType != EnumResultType.Success).ToList();
            Assert.Equal(2, found.Count);
            Assert.All(found, r => Assert.StartsWith("RAIL层共2条记录", r.Describe));
            Assert.Contains(found, r => r.Describe.Contains("DCSJ字段属性值为'2022,05' 有1条"));
        }

        [Fact]
        public void CodesAndNamesNotInTheMappingAreReported()
        {
            var gdb = NewGdb();
            // The mapping allows 1001 with 河流 and 1002 with 水库. The first feature matches, the
            // second has a name the mapping does not allow, and the third has a code the mapping
            // lacks, so two faults are expected.
            Layer(gdb, "HYD", F(0, new { CODE = "1001", NAME = "河流" }), F(1, new { CODE = "1002", NAME = "湖泊" }), F(2, new { CODE = "9999", NAME = "河流" }));
            var template = Template(("Sheet1", new[] { R("图层名称", "编码", "名称"), R("HYD", "1001", "河流"), R("HYD", "1002", "水库") }));
            var faults = Run(gdb, "c57e07adc592845a48dde8bbb1f1c328",
                new { 检查对象 = "{\"HYD\":\"\"}", 编码字段 = "CODE", 名称字段 = "NAME", 编码名称模板映射表 = template }).Faults();
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("“湖泊”") && f.Describe.Contains("“水库”"));
            Assert.Contains(faults, f => f.Describe.Contains("“9999”填写有误"));
        }

        [Fact]
        public void AnExtendedValueMissingFromItsTemplateCellIsReported()
        {
            var gdb = NewGdb();
            // Extended value index 1 points at the 扩展值 column. Its cell holds "" rather than being
            // absent, so 一级 is compared with empty text and reported.
            Layer(gdb, "HYD", F(0, new { CODE = "1001", NAME = "河流", DJ = "一级" }));
            var template = Template(("Sheet1", new[] { R("图层名称", "编码", "名称", "扩展值"), R("HYD", "1001", "河流", "") }));
            var faults = Run(gdb, "c57e07adc592845a48dde8bbb1f1c328",
                new { 检查对象 = "{\"HYD\":\"\"}", 编码字段 = "CODE", 名称字段 = "NAME", 扩展字段 = "DJ", 扩展值索引 = "1", 编码名称模板映射表 = template }).Faults();
            Assert.Contains("扩展字段DJ值为“一级”与“空文本”不一致", Assert.Single(faults).Describe);
        }

        [Fact]
        public void AMissingMappingTemplateIsReported()
        {
            var gdb = NewGdb();
            Layer(gdb, "HYD", F(0, new { CODE = "1001", NAME = "河流" }));
            // The template path points at a file that is expected not to exist, and the operator
            // must report this as a fault rather than as a failed run.
            var faults = Run(gdb, "c57e07adc592845a48dde8bbb1f1c328",
                new { 检查对象 = "{\"HYD\":\"\"}", 编码字段 = "CODE", 名称字段 = "NAME", 编码名称模板映射表 = Path.Combine(gdb, "none.xlsx") }).Faults();
            Assert.Single(faults);
            Assert.Contains("不存在，无法检查", faults[0].Describe);
        }

        [Fact]
        public void IllegalDefaultValuesAreReported()
        {
            var gdb = NewGdb();
            // The illegal defaults cell lists two values separated by ';'. Each of them is flagged
            // on its own, while 人民路 passes.
            Layer(gdb, "ROAD", F(0, new { NAME = "无" }), F(1, new { NAME = "人民路" }), F(2, new { NAME = "未知" }));
            var template = Template(("图层字段", new[] { R("图层名称", "字段名称", "值类型", "默认值"), R("ROAD", "NAME", "文本型", "名称") }),
                ("默认值", new[] { R("规则", "正确默认值", "非法默认值", "过滤条件", "输出前缀", "输出后缀"), R("名称", "", "无;未知", "", "", "") }));
            var faults = Run(gdb, "6b77d48d00cc449bb1f031f1d8965af4", new { 默认值检查模板 = template }).Faults();
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("[NAME=无]"));
            Assert.Contains(faults, f => f.Describe.Contains("[NAME=未知]"));
        }

        [Fact]
        public void ADefaultValueFilterWithAnOrChecksOnlyTheValuesInsideIt()
        {
            var gdb = NewGdb();
            // With the filter TYPE = 1 OR TYPE = 2, the TYPE 3 feature holding 无 is outside the
            // check. Only the TYPE 2 feature, 要素2, is reported.
            Layer(gdb, "ROAD", F(0, new { TYPE = 1, NAME = "人民路" }), F(1, new { TYPE = 2, NAME = "无" }), F(2, new { TYPE = 3, NAME = "无" }));
            var template = Template(("图层字段", new[] { R("图层名称", "字段名称", "值类型", "默认值"), R("ROAD", "NAME", "文本型", "名称") }),
                ("默认值", new[] { R("规则", "正确默认值", "非法默认值", "过滤条件", "输出前缀", "输出后缀"), R("名称", "", "无", "TYPE = 1 OR TYPE = 2", "", "") }));
            var faults = Run(gdb, "6b77d48d00cc449bb1f031f1d8965af4", new { 默认值检查模板 = template }).Faults();
            Assert.Contains("要素2", Assert.Single(faults).Describe);
        }

        [Fact]
        public void ValuesWithTooManyDecimalsAreReported()
        {
            var gdb = NewGdb();
            // With a limit of two decimals, 12.25 and 7.0 pass and 3.125 is reported.
            Layer(gdb, "PARCEL", F(0, new { MJ = 12.25 }), F(1, new { MJ = 3.125 }), F(2, new { MJ = 7.0 }));
            var template = Template(("图层字段", new[] { R("图层名称", "字段名称", "小数位数"), R("PARCEL", "MJ", "两位") }),
                ("小数位", new[] { R("规则", "内容", "过滤条件", "忽略检查值"), R("两位", "2", "", "") }));
            var faults = Run(gdb, "689502182a884ffdab4682a2fbc01552", new { 属性值定义模板 = template }).Faults();
            Assert.Single(faults);
            Assert.Contains("MJ=3.125", faults[0].Describe);
        }

        [Fact]
        public void DecimalsRunAsTwoRulesTogetherReportTheFirstRulesFindings()
        {
            // The same operator runs as two rules with different templates, and RunRules returns
            // one result list per rule in the order given.
            var gdb = NewGdb();
            Layer(gdb, "PARCEL", F(0, new { MJ = 12.25 }), F(1, new { MJ = 3.125 }));
            var two = Template(("图层字段", new[] { R("图层名称", "字段名称", "小数位数"), R("PARCEL", "MJ", "两位") }),
                ("小数位", new[] { R("规则", "内容", "过滤条件", "忽略检查值"), R("两位", "2", "", "") }));
            var three = Template(("图层字段", new[] { R("图层名称", "字段名称", "小数位数"), R("PARCEL", "MJ", "三位") }),
                ("小数位", new[] { R("规则", "内容", "过滤条件", "忽略检查值"), R("三位", "3", "", "") }));
            var results = CommonOperatorsTests.RunRules(gdb, "689502182a884ffdab4682a2fbc01552", new { 属性值定义模板 = two }, new { 属性值定义模板 = three });
            // The first rule allows two decimals and reports 3.125.
            Assert.Contains("MJ=3.125", Assert.Single(results[0].Faults()).Describe);
            // The second rule allows three decimals, so both values pass and its list is expected
            // empty.
            Assert.Empty(results[1].Faults());
        }

        [Fact]
        public void EmptyValuesAreReported()
        {
            var gdb = NewGdb();
            // The rule 非NULL flags the null NAME of the second feature, which appears as 要素2.
            Layer(gdb, "ROAD", F(0, new { ID = 1, NAME = "人民路" }), F(1, new { ID = 2, NAME = (string)null }));
            var template = Template(("图层字段", new[] { R("图层名称", "字段名称", "值类型", "空值"), R("ROAD", "NAME", "文本型", "名称非空") }),
                ("空值", new[] { R("规则", "内容", "过滤条件", "输出前缀", "输出后缀"), R("名称非空", "非NULL", "", "", "") }));
            var faults = Run(gdb, "27e6964e647b4e02bf5e101b8f77d634", new { 空值检查模板 = template }).Faults();
            Assert.Single(faults);
            Assert.Contains("值不能为NULL", faults[0].Describe);
            Assert.Contains("要素2", faults[0].Describe);
        }

        [Fact]
        public void EmptyTextOutsideTheRuleFilterIsNotReported()
        {
            var gdb = NewGdb();
            // Both names are empty text, but the filter TYPE = 1 limits the check to the first
            // feature, so only 要素1 is reported.
            Layer(gdb, "ROAD", F(0, new { TYPE = 1, NAME = "" }), F(1, new { TYPE = 2, NAME = "" }));
            var template = Template(("图层字段", new[] { R("图层名称", "字段名称", "值类型", "空值"), R("ROAD", "NAME", "文本型", "名称非空") }),
                ("空值", new[] { R("规则", "内容", "过滤条件", "输出前缀", "输出后缀"), R("名称非空", "非NULL和空文本", "TYPE = 1", "", "") }));
            var faults = Run(gdb, "27e6964e647b4e02bf5e101b8f77d634", new { 空值检查模板 = template }).Faults();
            Assert.Contains("要素1字段", Assert.Single(faults).Describe);
        }

        [Fact]
        public void AnEmptyValueFilterWithAnOrChecksOnlyTheValuesInsideIt()
        {
            var gdb = NewGdb();
            // Of the two empty names, only the TYPE 2 one lies inside the OR filter. The TYPE 1
            // feature has a name, so exactly one fault is expected.
            Layer(gdb, "ROAD", F(0, new { TYPE = 1, NAME = "人民路" }), F(1, new { TYPE = 2, NAME = "" }), F(2, new { TYPE = 3, NAME = "" }));
            var template = Template(("图层字段", new[] { R("图层名称", "字段名称", "值类型", "空值"), R("ROAD", "NAME", "文本型", "名称非空") }),
                ("空值", new[] { R("规则", "内容", "过滤条件", "输出前缀", "输出后缀"), R("名称非空", "非NULL和空文本", "TYPE = 1 OR TYPE = 2", "", "") }));
            var faults = Run(gdb, "27e6964e647b4e02bf5e101b8f77d634", new { 空值检查模板 = template }).Faults();
            Assert.Contains("要素2字段", Assert.Single(faults).Describe);
        }

        [Theory]
        [InlineData("6b77d48d00cc449bb1f031f1d8965af4")]
        [InlineData("27e6964e647b4e02bf5e101b8f77d634")]
        public void AnUnreadableTemplateIsReported(string operatorId)
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", F(0, new { NAME = "无" }));
            // A plain text file with an .xlsx name cannot be read as a workbook.
            var template = Path.Combine(gdb, "template.xlsx");
            File.WriteAllText(template, "no workbook");
            // Both template parameters point at the same file, so one anonymous object serves
            // either operator in the theory. The failure must come back as a single result whose
            // text marks a failed run.
            var results = Run(gdb, operatorId, new { 默认值检查模板 = template, 空值检查模板 = template });
            Assert.Contains("执行异常", Assert.Single(results).Describe);
        }
    }
}
