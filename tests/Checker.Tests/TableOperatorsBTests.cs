/*
 * Runs each attribute and table operator through the shared checker on small layers and settings
 * workbooks built on the spot, then asserts the faults it reports. Each test first makes a
 * geodatabase with NewGdb and adds a ROAD layer of features from F. It then writes the operator's
 * Excel template with Template, from rows given by R. Finally it calls Run with the operator id
 * and an anonymous object whose property names are the rule's parameter names, and keeps the
 * faults through Faults. Asserted texts are parts of the operators' messages, which number
 * features from one, so the feature made by F(1) appears as 要素2.
 */
using System;
using System.IO;
using NetTopologySuite.Geometries;
using NPOI.XSSF.UserModel;
using Xunit;
using static Checker.Tests.Checker;

namespace Checker.Tests
{
    /// <summary>
    /// Attribute and table operators (068 to 077), each run as a rule of a task by the checker.
    /// </summary>
    public class TableOperatorsBTests
    {
        /// <summary>Writes an Excel settings template: each sheet is a header row followed by data rows.</summary>
        static string Template(params (string sheet, string[][] rows)[] sheets)
        {
            var workbook = new XSSFWorkbook();
            foreach (var (name, rows) in sheets)
            {
                var sheet = workbook.CreateSheet(name);
                for (int i = 0; i < rows.Length; i++)
                {
                    var row = sheet.CreateRow(i);
                    // Every cell is written as a string, so numbers such as "10" or "-1" reach the
                    // operator as text cells.
                    for (int j = 0; j < rows[i].Length; j++) row.CreateCell(j).SetCellValue(rows[i][j]);
                }
            }
            // A fresh Guid in "N" form (32 hex digits, no dashes) gives each call its own file, so
            // one test can write several templates, as the metadata tests do, without overwriting
            // one.
            var path = Path.Combine(Path.GetTempPath(), "dramelio-tests", Guid.NewGuid().ToString("N") + ".xlsx");
            // File.Create throws when the folder is missing, so the shared temp subfolder is made
            // first; creating it again when it exists is harmless.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Disposing the stream before returning leaves a complete workbook on disk for the
            // operator to open.
            using (var file = File.Create(path)) workbook.Write(file);
            return path;
        }

        /// <summary>
        /// Lets a row be written as R("a", "b") instead of new[] { "a", "b" }; the array passed in
        /// is returned as it is.
        /// </summary>
        static string[] R(params string[] cells) => cells;

        /// <summary>
        /// Each feature is a 10-by-10 box whose corner moves 20 units along x per index from
        /// (500000, 3000000), so neighbouring features leave a 10-unit gap and never touch; attrs
        /// gives the field values, or null for none, as the metadata tests use.
        /// </summary>
        static (Geometry, object) F(int i, object attrs) => (Box(500000 + i * 20, 3000000, 10, 10), attrs);

        [Fact]
        public void ValuesOutsideTheirEnumerationAreReported()
        {
            var gdb = NewGdb();
            // F0 holds only listed values. F1 has DJ=C, outside 等级 (A, B), and YT=A、A. Because 用途
            // splits on 、, A、B passes, while A、A is still expected as a fault although both its
            // parts are the listed value A.
            Layer(gdb, "ROAD", F(0, new { DJ = "A", YT = "A、B" }), F(1, new { DJ = "C", YT = "A、A" }));
            var template = Template(
                ("图层字段", new[] { R("图层名称", "字段名称", "值类型", "枚举值"), R("ROAD", "DJ", "文本型", "等级"), R("ROAD", "YT", "文本型", "用途") }),
                ("枚举值", new[] { R("规则", "内容", "分隔符", "过滤条件", "输出前缀", "输出后缀"),
                    R("等级", "A", "", "", "", ""), R("等级", "B", "", "", "", ""), R("用途", "A", "、", "", "", ""), R("用途", "B", "、", "", "", "") }));
            // 068 shares its attribute id with 067 (it was made from it), so its library carries a fresh Guid.
            var faults = Run(gdb, "06debd7b05f947fca51099294d33f0dd", new { 枚举值检查模板 = template }).Faults();
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("[DJ=C]"));
            Assert.Contains(faults, f => f.Describe.Contains("[YT=A、A]"));
        }

        [Fact]
        public void AnEnumerationFilterWithAnOrChecksOnlyTheValuesInsideIt()
        {
            var gdb = NewGdb();
            // TYPE 1 with A is valid; TYPE 2 with C falls inside the OR filter and is reported;
            // TYPE 3 with C lies outside the filter and must pass, which is the point of the test.
            Layer(gdb, "ROAD", F(0, new { TYPE = 1, DJ = "A" }), F(1, new { TYPE = 2, DJ = "C" }), F(2, new { TYPE = 3, DJ = "C" }));
            var template = Template(
                ("图层字段", new[] { R("图层名称", "字段名称", "值类型", "枚举值"), R("ROAD", "DJ", "文本型", "等级") }),
                ("枚举值", new[] { R("规则", "内容", "分隔符", "过滤条件", "输出前缀", "输出后缀"),
                    R("等级", "A", "", "TYPE = 1 OR TYPE = 2", "", ""), R("等级", "B", "", "", "", "") }));
            var faults = Run(gdb, "06debd7b05f947fca51099294d33f0dd", new { 枚举值检查模板 = template }).Faults();
            Assert.Contains("要素2字段[DJ=C]", Assert.Single(faults).Describe);
        }

        [Fact]
        public void ValuesBreakingTheirDomainOrDecimalsAreReported()
        {
            var gdb = NewGdb();
            // Traced against the domains below: F0 (A, 3.25) breaks nothing. F1 breaks two rules:
            // C is not in 等级, and 3.125 has three decimals where the structure allows 2. F2's KD
            // of 6.5 lies outside the 宽度 range; the range sheet lists the maximum (5) before the
            // minimum (3).
            Layer(gdb, "ROAD", F(0, new { DJ = "A", KD = 3.25 }), F(1, new { DJ = "C", KD = 3.125 }), F(2, new { DJ = "B", KD = 6.5 }));
            // The default-by-type and regex sheets are given as header rows only, since no field
            // here uses them.
            var template = Template(
                ("字段结构定义", new[] { R("图层名称", "字段名称", "字段别名", "值类型", "值长度", "小数位数", "是否允许为空", "缺省值是否依类型", "缺省值"),
                    R("ROAD", "DJ", "等级", "文本型", "10", "-1", "True", "False", ""), R("ROAD", "KD", "宽度", "双精度浮点型", "8", "2", "True", "False", "") }),
                ("依类型缺省值定义", new[] { R("字段类型", "缺省值") }),
                ("字段值域定义", new[] { R("图层名", "字段名称", "过滤条件", "枚举值域", "范围值域", "正则表达式值域", "错漏描述"), R("ROAD", "DJ", "", "等级", "", "", ""), R("ROAD", "KD", "", "", "宽度", "", "") }),
                ("枚举值域", new[] { R("值域名称", "值", "值描述", "描述"), R("等级", "A", "", ""), R("等级", "B", "", "") }),
                ("范围值域", new[] { R("值域名称", "最大值", "最小值", "描述"), R("宽度", "5", "3", "") }),
                ("正则表达式值域", new[] { R("值域名称", "正则表达式", "描述") }));
            var faults = Run(gdb, "429b8552f00649dab1267137d5872acd", new { 合法属性值定义模板 = template }).Faults();
            // The three messages take two forms: the enumeration and range breaks are counted per
            // field (有1条), while the decimal break names the feature's value [KD=3.125].
            Assert.Equal(3, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("字段DJ有1条值为“C”"));
            Assert.Contains(faults, f => f.Describe.Contains("[KD=3.125]"));
            Assert.Contains(faults, f => f.Describe.Contains("字段KD有1条值不符合要求（应在范围3～5内）"));
        }

        [Fact]
        public void IllegalCharactersAndValuesNotInTheRequiredFormatAreReported()
        {
            var gdb = NewGdb();
            // 人民路 passes; 人民#路 holds the listed illegal character #; 123 fails the regex ^\D+$,
            // which allows no digit anywhere.
            Layer(gdb, "ROAD", F(0, new { MC = "人民路" }), F(1, new { MC = "人民#路" }), F(2, new { MC = "123" }));
            var template = Template(("字段结构定义", new[] { R("图层名称", "字段名称", "空格值", "非法字符", "过滤条件", "正则表达", "非法字符描述"),
                R("ROAD", "MC", "-1", "#", "", @"^\D+$", "") }));
            var faults = Run(gdb, "15b900ce43a5491eb798e16ced7c38f6", new { 非法字符模板文件 = template }).Faults();
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("要素2字段[MC=人民#路]"));
            Assert.Contains(faults, f => f.Describe.Contains("要素3字段[MC=123]属性值非法"));
        }

        [Fact]
        public void ARequiredFormatIsCheckedOnlyWhereItsFilterHolds()
        {
            var gdb = NewGdb();
            // With the filter TYPE = 1, only F0 and F2 are tested: 123 fails ^[A-Z]\d+$ and is
            // reported as 要素1, while K12 matches. F1's 456 would fail too, but it is never tested.
            Layer(gdb, "ROAD", F(0, new { TYPE = 1, MC = "123" }), F(1, new { TYPE = 2, MC = "456" }), F(2, new { TYPE = 1, MC = "K12" }));
            var template = Template(("字段结构定义", new[] { R("图层名称", "字段名称", "空格值", "非法字符", "过滤条件", "正则表达", "非法字符描述"),
                R("ROAD", "MC", "-1", "", "TYPE = 1", @"^[A-Z]\d+$", "") }));
            var faults = Run(gdb, "15b900ce43a5491eb798e16ced7c38f6", new { 非法字符模板文件 = template }).Faults();
            Assert.Contains("要素1字段[MC=123]属性值非法", Assert.Single(faults).Describe);
        }

        [Fact]
        public void NullsOfANumericFieldAreReportedBesideTextOnlyCategories()
        {
            var gdb = NewGdb();
            // GD is nullable, so one feature stores a null. The 空格值 cell lists two categories, 0
            // and 3, split by a semicolon. Only the null count is expected; the 5.0 value gives no
            // fault under either category.
            Layer(gdb, "ROAD", F(0, new { GD = (double?)5.0 }), F(1, new { GD = (double?)null }));
            var template = Template(("字段结构定义", new[] { R("图层名称", "字段名称", "空格值", "非法字符", "过滤条件", "正则表达", "非法字符描述"),
                R("ROAD", "GD", "0;3", "", "", "", "") }));
            var faults = Run(gdb, "15b900ce43a5491eb798e16ced7c38f6", new { 非法字符模板文件 = template }).Faults();
            Assert.Equal("图层ROAD字段GD有1条值为null。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void SpacesAtTheEndsOrInTheMiddleAreReportedByTheirOwnRule()
        {
            var gdb = NewGdb();
            // Each layer has one clean value, one with a leading space and one with a space
            // inside. ROAD uses category 0 and RIVER category 1. The expected faults show 0
            // catching only the leading space (MC= 人民路) and 1 only the inner one (清 河).
            Layer(gdb, "ROAD", F(0, new { MC = "人民路" }), F(1, new { MC = " 人民路" }), F(2, new { MC = "人民 路" }));
            Layer(gdb, "RIVER", F(0, new { MC = "清河" }), F(1, new { MC = " 清河" }), F(2, new { MC = "清 河" }));
            var template = Template(("字段结构定义", new[] { R("图层名称", "字段名称", "空格值", "非法字符", "过滤条件", "正则表达", "非法字符描述"),
                R("ROAD", "MC", "0", "", "", "", ""), R("RIVER", "MC", "1", "", "", "", "") }));
            var faults = Run(gdb, "15b900ce43a5491eb798e16ced7c38f6", new { 非法字符模板文件 = template }).Faults();
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("[MC= 人民路]"));
            Assert.Contains(faults, f => f.Describe.Contains("[MC=清 河]"));
        }

        [Fact]
        public void IllegalSymbolsAreReported()
        {
            var gdb = NewGdb();
            // The 图层字段 sheet ties MC to the rule 分号 by name, and the 非法符号 sheet gives that rule
            // its symbol ;, which the expected message appends after 存在非法字符.
            Layer(gdb, "ROAD", F(0, new { MC = "人民路" }), F(1, new { MC = "人民;路" }));
            var template = Template(
                ("图层字段", new[] { R("图层名称", "字段名称", "值类型", "非法字符"), R("ROAD", "MC", "文本型", "分号") }),
                ("非法符号", new[] { R("规则", "非法符号", "过滤条件", "输出前缀", "输出后缀"), R("分号", ";", "", "", "") }));
            var faults = Run(gdb, "42bdf81b3d5f48ddb404588e1d0cafee", new { 非法符号检查模板 = template }).Faults();
            Assert.Single(faults);
            Assert.Contains("[MC=人民;路]存在非法字符;", faults[0].Describe);
        }

        [Fact]
        public void AnIllegalSymbolFilterWithAnOrChecksOnlyTheValuesInsideIt()
        {
            var gdb = NewGdb();
            // As with the enumeration filter, TYPE 3's 北;路 lies outside TYPE = 1 OR TYPE = 2 and
            // must not be reported; TYPE 2's 人民;路 is the only fault.
            Layer(gdb, "ROAD", F(0, new { TYPE = 1, MC = "人民路" }), F(1, new { TYPE = 2, MC = "人民;路" }), F(2, new { TYPE = 3, MC = "北;路" }));
            var template = Template(
                ("图层字段", new[] { R("图层名称", "字段名称", "值类型", "非法字符"), R("ROAD", "MC", "文本型", "分号") }),
                ("非法符号", new[] { R("规则", "非法符号", "过滤条件", "输出前缀", "输出后缀"), R("分号", ";", "TYPE = 1 OR TYPE = 2", "", "") }));
            var faults = Run(gdb, "42bdf81b3d5f48ddb404588e1d0cafee", new { 非法符号检查模板 = template }).Faults();
            Assert.Contains("[MC=人民;路]", Assert.Single(faults).Describe);
        }

        [Theory]
        [InlineData("06debd7b05f947fca51099294d33f0dd")]
        [InlineData("42bdf81b3d5f48ddb404588e1d0cafee")]
        public void AnUnreadableTemplateIsReported(string operatorId)
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", F(0, new { MC = "人民;路" }));
            var template = Path.Combine(gdb, "template.xlsx");
            // A text file named .xlsx is not a workbook, so reading the template fails.
            File.WriteAllText(template, "no workbook");
            // Both template parameters point at the one file, so either operator of the theory
            // finds its own; the run is expected to yield a single result saying execution failed.
            var results = Run(gdb, operatorId, new { 枚举值检查模板 = template, 非法符号检查模板 = template });
            Assert.Contains("执行异常", Assert.Single(results).Describe);
        }

        [Fact]
        public void RoadWidthsNotFittingTheirLanesAreReported()
        {
            var gdb = NewGdb();
            // At 3.5 per lane, 4 lanes make 14: F0's 15 is expected to pass and F1's 30 to be
            // reported as not fitting. F2 (3 lanes, 9 wide) is reported as a doubtful lane count.
            // F3's lane count of 0 is counted among those at or below zero.
            Layer(gdb, "ROAD", F(0, new { LANE = 4, WIDTH = 15.0 }), F(1, new { LANE = 4, WIDTH = 30.0 }), F(2, new { LANE = 3, WIDTH = 9.0 }), F(3, new { LANE = 0, WIDTH = 5.0 }));
            var faults = Run(gdb, "708b0b2d4e4e9845479e1550bcdfd24f", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 车道数字段名称 = "LANE", 路宽字段名称 = "WIDTH", 默认单车道宽度 = 3.5, 道路宽度容差 = 10.0, 道路最小宽度 = 1.8
            }).Faults();
            Assert.Equal(3, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("要素2道路宽度30与车道数4不太相符"));
            Assert.Contains(faults, f => f.Describe.Contains("要素3车道数3可能有误"));
            Assert.Contains(faults, f => f.Describe.Contains("小于等于0有1条"));
        }

        [Fact]
        public void ALaneCountWrittenWithDecimalsIsChecked()
        {
            var gdb = NewGdb();
            // LANE is a text field here; the expected message prints the count as 3, so "3.0" is
            // read as the number 3 and judged like F2 of the test above.
            Layer(gdb, "ROAD", F(0, new { LANE = "3.0", WIDTH = 9.0 }));
            var faults = Run(gdb, "708b0b2d4e4e9845479e1550bcdfd24f", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 车道数字段名称 = "LANE", 路宽字段名称 = "WIDTH", 默认单车道宽度 = 3.5, 道路宽度容差 = 10.0, 道路最小宽度 = 1.8
            }).Faults();
            Assert.Contains("要素1车道数3可能有误", Assert.Single(faults).Describe);
        }

        [Fact]
        public void AMissingLaneFieldIsReportedAndNoFault()
        {
            var gdb = NewGdb();
            // The layer has WIDTH but no LANE, so the rule is expected to give a message naming
            // the missing field and no fault.
            Layer(gdb, "ROAD", F(0, new { WIDTH = 15.0 }));
            var results = Run(gdb, "708b0b2d4e4e9845479e1550bcdfd24f", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 车道数字段名称 = "LANE", 路宽字段名称 = "WIDTH", 默认单车道宽度 = 3.5, 道路宽度容差 = 10.0, 道路最小宽度 = 1.8
            });
            Assert.Empty(results.Faults());
            Assert.Contains(results, r => r.Describe.Contains("未找到'LANE'字段"));
        }

        [Fact]
        public void NamesLackingAKeywordOrHoldingAnAvoidedWordAreReported()
        {
            var gdb = NewGdb();
            // Keyword 路 and avoided word 临时 apply to MC: 人民路 passes, 人民街 lacks the keyword and 临时路
            // holds the avoided word, one fault each.
            Layer(gdb, "ROAD", F(0, new { MC = "人民路" }), F(1, new { MC = "人民街" }), F(2, new { MC = "临时路" }));
            var template = Template(("sheet1", new[] { R("图层名称", "过滤条件", "字段名称", "关键词", "避免词", "描述", "是否忽略避免词"),
                R("ROAD", "", "MC", "路", "临时", "", "") }));
            var faults = Run(gdb, "8d73a18e11714152aaa5c2fed1ef9371", new { 名称验证模板 = template }).Faults();
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("值“人民街”应包含关键词“路”"));
            Assert.Contains(faults, f => f.Describe.Contains("值“临时路”应不包含避免词“临时”"));
        }

        [Fact]
        public void RecordsDifferingFromTheSpecialDataSurplusAndMissingOnesAreReported()
        {
            var gdb = NewGdb();
            // Matched on DM: DM 1 agrees; DM 2 matches but MC differs (乙 against 丙); DM 3 has no
            // special-data row, so it is surplus; DM 4 has no feature, so it is missing.
            // Special-data rows count from the first row under the header, so DM 2 is 第2行 and DM 4
            // is 第3行. Field names appear in lower case in the messages.
            Layer(gdb, "ROAD", F(0, new { DM = "1", MC = "甲" }), F(1, new { DM = "2", MC = "乙" }), F(2, new { DM = "3", MC = "戊" }));
            var special = Template(("道路", new[] { R("DM", "MC"), R("1", "甲"), R("2", "丙"), R("4", "丁") }));
            var faults = Run(gdb, "92cc1c3352384b2aa6dab4713e21620e", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 匹配字段 = "DM=DM", 对比字段 = "MC=MC", 匹配模式 = "Precise",
                是否检查多余 = true, 是否检查缺失 = true, 专题资料来源类型 = "SpecialDataFromExcel", 专题数据 = special
            }).Faults();
            Assert.Equal(3, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("要素2字段[mc=乙]与专题数据第2行"));
            Assert.Contains(faults, f => f.Describe.Contains("要素3（匹配字段：dm=3）多余"));
            Assert.Contains(faults, f => f.Describe.Contains("专题数据第3行（匹配字段：dm=4）未在图层[ROAD]中找到"));
        }

        [Fact]
        public void MetadataItemsMissingOrBreakingTheTemplateAreReported()
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", F(0, null));
            var folder = Path.Combine(Path.GetDirectoryName(gdb), "metadata");
            Directory.CreateDirectory(folder);
            // Template writes under a random name, so the workbook is moved into the metadata
            // folder under the data's name.
            File.Move(Template(("sheet1", new[] { R("序号", "数据项名称", "填写内容"), R("1", "数据名称", "ROAD"), R("2", "生产单位", "某院"), R("3", "比例尺", "1:500") })),
                Path.Combine(folder, "ROAD.xlsx"));
            // Compared with the metadata: 生产单位 (type E) differs from the template's value; 比例尺
            // 1:500 is one of the semicolon-listed 1:500;1:1000 and passes; 坐标系 (type N) has no
            // item in the metadata at all. This gives two faults, with none for 数据名称 (type D).
            var template = Template(("sheet1", new[] { R("序号", "数据项名称", "检查类型", "填写内容", "备注"),
                R("1", "数据名称", "D", "", ""), R("2", "生产单位", "E", "某测绘院", ""), R("3", "比例尺", "M", "1:500;1:1000", ""), R("4", "坐标系", "N", "", "") }));
            // The data checked is one file (the shapefile ROAD); its metadata workbook is named after it.
            var faults = Run(Path.Combine(gdb, "ROAD.shp"), "4424b3939e7e4611acfea04ea17f4523", new { 元数据表格类型 = "MetaDataFromExcel", 元数据表格文件夹 = folder, 元数据表格配置文件 = template }).Faults();
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("[2.生产单位] '某院'与模板(某测绘院)不一致"));
            Assert.Contains(faults, f => f.Describe.Contains("未找到数据项[4.坐标系]"));
        }

        [Fact]
        public void MetadataOfARasterIsComparedWithTheRaster()
        {
            var dir = Path.GetDirectoryName(NewGdb());
            var tif = Path.Combine(dir, "DOM.tif");
            // The expected message shows this raster's band count read back as 1.
            Raster(tif, Prj);
            var folder = Path.Combine(dir, "metadata");
            Directory.CreateDirectory(folder);
            File.Move(Template(("sheet1", new[] { R("序号", "数据项名称", "填写内容"), R("1", "波段数", "3") })), Path.Combine(folder, "DOM.xlsx"));
            // Type BC compares the metadata's band count, 3, with the raster's own, giving the
            // single fault.
            var template = Template(("sheet1", new[] { R("序号", "数据项名称", "检查类型", "填写内容", "备注"), R("1", "波段数", "BC", "", "") }));
            var faults = Run(tif, "4424b3939e7e4611acfea04ea17f4523", new { 元数据表格类型 = "MetaDataFromExcel", 元数据表格文件夹 = folder, 元数据表格配置文件 = template }).Faults();
            Assert.Contains("[1.波段数] '3'与数据值1不一致", Assert.Single(faults).Describe);
        }

        [Fact]
        public void GansuMetadataReportsSurplusItems()
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", F(0, null));
            var folder = Path.Combine(Path.GetDirectoryName(gdb), "metadata");
            Directory.CreateDirectory(folder);
            // This metadata is laid out as a sheet 基本信息 with item names across the header row and
            // their values in the row below, plus an extra column 备用.
            File.Move(Template(("基本信息", new[] { R("数据名称", "生产单位", "备用"), R("ROAD", "某测绘院", "") })), Path.Combine(folder, "ROAD.xlsx"));
            // Sheet2 of the configuration lists the sheet name 基本信息 and then the items it may
            // hold. 备用 is not among them, so it is the one fault this operator id is expected to
            // report.
            var template = Template(("Sheet1", new[] { R("序号", "数据项名称", "检查类型", "填写内容", "备注"), R("1", "数据名称", "D", "", ""), R("2", "生产单位", "E", "某测绘院", "") }),
                ("Sheet2", new[] { R("基本信息"), R("数据名称"), R("生产单位") }));
            var faults = Run(Path.Combine(gdb, "ROAD.shp"), "405C5DFF38A447529306B72FD12F34D3", new { 元数据表格类型 = "MetaDataFromExcel", 元数据表格文件夹 = folder, 元数据表格配置文件 = template }).Faults();
            Assert.EndsWith("元数据[基本信息]中有多余项[备用]", Assert.Single(faults).Describe);
        }
    }
}
