/*
 * Runs the city-monitoring operators through the shared checker on data written here and asserts
 * the faults and warnings they report. Small helpers place shapes relative to the origin (X, Y).
 * Other helpers write the side inputs the rules read: folders named by region code or year,
 * one-sheet Excel lists, JSON name mappings, long dBASE field names and JPEG photos carrying EXIF
 * tags. Each test builds its layers and then calls Run with the operator id and an anonymous
 * object whose property names are the rule's parameter names. It then checks the messages, which
 * number the checked layer's features from one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Check.Converter;
using DRAMELIO.Frame.Check.Tool;
using DRAMELIO.Frame.Run;
using Newtonsoft.Json;
using NetTopologySuite.Geometries;
using NPOI.XSSF.UserModel;
using Xunit;
using static Checker.Tests.Checker;

namespace Checker.Tests
{
    /// <summary>City-monitoring (TS) check operators: each rule run by the checker on data written here.</summary>
    public class TsOperatorsTests
    {
        /// <summary>
        /// Shapes are offset from this origin so tests can use small local coordinates; the photo
        /// test and the test on geographic data place points in degrees and skip it.
        /// </summary>
        const double X = 500000, Y = 3000000;

        /// <summary>
        /// A square of side w with its corner at (x, y) from the origin; Sq(20, 0, 10) covers x
        /// 20–30 and y 0–10.
        /// </summary>
        static Polygon Sq(double x, double y, double w) => Box(X + x, Y + y, w, w);

        /// <summary>
        /// A rectangle given by opposite corners; Box gets the lower-left corner and the extents x1
        /// − x0 and y1 − y0.
        /// </summary>
        static Polygon Rect(double x0, double y0, double x1, double y1) => Box(X + x0, Y + y0, x1 - x0, y1 - y0);

        /// <summary>
        /// Reads xy as x, y pairs: Line(50, 10, 150, 10) runs from (50, 10) to (150, 10) about the
        /// origin, and an odd last value is dropped by the integer division.
        /// </summary>
        static LineString Line(params double[] xy) =>
            Geo.CreateLineString(Enumerable.Range(0, xy.Length / 2).Select(i => new Coordinate(X + xy[2 * i], Y + xy[2 * i + 1])).ToArray());

        /// <summary>A new empty geodatabase folder of the given name (operators read region codes from it).</summary>
        static string Gdb(string name)
        {
            // The folder sits beside the one NewGdb makes, so the test picks its name, such as a
            // region code or xh plus a year.
            var dir = Path.Combine(Path.GetDirectoryName(NewGdb()), name + ".gdb");
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Gives dBASE columns of a layer their full field names (longer than ten characters) through the ".names" side file.</summary>
        static void LongNames(string gdb, string layer, params (string column, string name)[] names) =>
            File.WriteAllLines(Path.Combine(gdb, layer + ".names"), names.Select(n => n.column + "\t" + n.name));

        /// <summary>Writes an Excel file of one sheet: a header row followed by data rows.</summary>
        static string Excel(string sheet, params string[][] rows)
        {
            var workbook = new XSSFWorkbook();
            var ws = workbook.CreateSheet(sheet);
            for (int i = 0; i < rows.Length; i++)
            {
                var row = ws.CreateRow(i);
                // Every cell is written as a string, region codes included.
                for (int j = 0; j < rows[i].Length; j++) row.CreateCell(j).SetCellValue(rows[i][j]);
            }
            // The file is always named list.xlsx, in the parent folder of a fresh NewGdb path.
            var path = Path.Combine(Path.GetDirectoryName(NewGdb()), "list.xlsx");
            // Disposing the stream before returning leaves the workbook complete on disk.
            using (var file = File.Create(path)) workbook.Write(file);
            return path;
        }

        /// <summary>A name mapping file ([{Name, Value}]) beside the geodatabase.</summary>
        static string Mapping(string gdb, params (string name, string value)[] maps) => Mapping(gdb, "map", maps);

        static string Mapping(string gdb, string fileName, params (string name, string value)[] maps)
        {
            // The JSON goes in the parent folder of gdb as fileName.json. Calls with the same
            // fileName overwrite each other, so the tests that need two mappings name them data
            // and layer.
            var file = Path.Combine(Path.GetDirectoryName(gdb), fileName + ".json");
            // Built by hand: Mapping(gdb, ("data", "370102")) writes
            // [{"Name":"data","Value":"370102"}], with the values inserted as they stand.
            File.WriteAllText(file, "[" + string.Join(",", maps.Select(m => "{\"Name\":\"" + m.name + "\",\"Value\":\"" + m.value + "\"}")) + "]");
            return file;
        }

        [Fact]
        public void MonitoringIdsWrongInFormOrRepeatedAreReported()
        {
            var gdb = NewGdb();
            // GOOD holds two valid ids: 16 characters, starting with 370102 and ending in ten
            // digits.
            Layer(gdb, "GOOD", (Sq(0, 0, 10), new { FEATID = "3701020000000001" }), (Sq(20, 0, 10), new { FEATID = "3701020000000002" }));
            // BAD repeats one valid id. It also has an 11-character id, an id starting 440102 and
            // one ending in X, each breaking exactly one rule.
            Layer(gdb, "BAD", (Sq(0, 0, 10), new { FEATID = "3701020000000001" }), (Sq(20, 0, 10), new { FEATID = "3701020000000001" }),
                (Sq(40, 0, 10), new { FEATID = "37010200001" }), (Sq(60, 0, 10), new { FEATID = "4401020000000003" }),
                (Sq(80, 0, 10), new { FEATID = "370102000000000X" }));
            // The mapping pairs the name data with 370102, the prefix the expected message checks
            // ids against.
            var faults = Run(gdb, "209b69d7467d0a508cee343f76cc4c77", new
            {
                检查对象 = "{\"GOOD\":\"\",\"BAD\":\"\"}", 检查字段 = "FEATID", 名称代码映射模板 = Mapping(gdb, ("data", "370102"))
            }).Faults();
            // Four faults, all on BAD: each form rule is counted per layer, and the two equal ids
            // make one duplicate fault reporting 2 records.
            Assert.Equal(4, faults.Count);
            Assert.All(faults, f => Assert.Contains("BAD", f.Describe));
            Assert.Contains(faults, f => f.Describe.Contains("长度不等于16的有1条"));
            Assert.Contains(faults, f => f.Describe.Contains("前6位不等于370102的有1条"));
            Assert.Contains(faults, f => f.Describe.Contains("后10位不为阿拉伯数字的有1条"));
            Assert.Contains(faults, f => f.Describe.Contains("值3701020000000001有2条重复"));
        }
    
        [Fact]
        public void CollegesMissingFromTheDataOrNotOnTheListAreReported()
        {
            var gdb = Gdb("320500");
            // A大学 is listed for this region. C大学本部 and D大学 are not: C大学 is listed, but under
            // region 110100 and a shorter name. B学院 is present, but with CC 08H200 rather than
            // 08H211.
            Layer(gdb, "SCHOOL", (Sq(0, 0, 10), new { CC = "08H211", NAME = "A大学" }), (Sq(20, 0, 10), new { CC = "08H211", NAME = "C大学本部" }),
                (Sq(40, 0, 10), new { CC = "08H211", NAME = "D大学" }), (Sq(60, 0, 10), new { CC = "08H200", NAME = "B学院" }));
            // The folder name 320500 is the region the list is filtered by, which A大学 and B学院
            // share.
            var list = Excel("Sheet1", new[] { "学校名称", "所在地行政区代码" }, new[] { "A大学", "320500" }, new[] { "B学院", "320500" }, new[] { "C大学", "110100" });
            var faults = Run(gdb, "82fb56cbbd3947809ede175e319e83d8", new { 检查对象 = "{\"SCHOOL\":\"\"}", 全国高等院校列表文件 = list, 是否检查多余采集 = true }).Faults();
            // B学院 is still expected as not collected, so its feature with the other CC does not
            // count. The two unlisted names are reported because 是否检查多余采集 is true.
            Assert.Equal(3, faults.Count);
            Assert.Contains(faults, f => f.Describe == "B学院未采集。");
            Assert.Contains(faults, f => f.Describe.StartsWith("该区域内未在高校名单中找到D大学"));
            Assert.Contains(faults, f => f.Describe.StartsWith("该区域内未在高校名单中找到C大学本部"));
        }

        [Fact]
        public void CollegesOfEachRuleHandedToOneExecuteAreReported()
        {
            var gdb = Gdb("320500");
            Layer(gdb, "SCHOOL", (Sq(0, 0, 10), new { CC = "08H211", NAME = "A大学" }));
            var list = Excel("Sheet1", new[] { "学校名称", "所在地行政区代码" }, new[] { "A大学", "320500" }, new[] { "B学院", "320500" });
            // Two rules share one run, the first without and the second with the surplus check.
            // Each rule's results must hold exactly one fault, the missing B学院, so neither rule
            // receives the other's faults. A大学 is listed, so the surplus check adds nothing.
            var results = CommonOperatorsTests.RunRules(gdb, "82fb56cbbd3947809ede175e319e83d8", new { 检查对象 = "{\"SCHOOL\":\"\"}", 全国高等院校列表文件 = list, 是否检查多余采集 = false },
                new { 检查对象 = "{\"SCHOOL\":\"\"}", 全国高等院校列表文件 = list, 是否检查多余采集 = true });
            Assert.All(results, r => Assert.Equal("B学院未采集。", Assert.Single(r.Faults()).Describe));
        }

        [Fact]
        public void TheCityRangePartsSurplusAndMissingAgainstTheBuiltRangeAreReported()
        {
            var gdb = NewGdb();
            var root = Path.GetDirectoryName(gdb);
            var land = Path.Combine(root, "land", "range.gdb");
            var issued = Path.Combine(root, "issued");
            var bound = Path.Combine(root, "bound");
            foreach (var d in new[] { land, issued, bound }) Directory.CreateDirectory(d);
            // The land layer covers x 0–50 (type 201) and x 300–350 (type 203); the issued range
            // covers x 50–100; the boundary strip lies above them at y 100–120.
            Layer(land, "CZCDYD", (Rect(0, 0, 50, 100), new { CZCLX = "201" }), (Rect(300, 0, 350, 100), new { CZCLX = "203" }));
            Layer(issued, "range", (Rect(50, 0, 100, 100), new { ID = 1 }));
            Layer(bound, "range", (Rect(0, 100, 100, 120), new { ID = 1 }));
            // The checked range holds the square 0–100, which the land part and the issued range
            // together cover exactly, and a small square at x 150–170 that no source covers.
            Layer(gdb, "CQJCFWA", (Rect(0, 0, 100, 100), new { ID = 1 }), (Rect(150, 0, 170, 20), new { ID = 2 }));
            // One mapping serves all three sources, since each folder holds data named range:
            // range.gdb for land and a range layer in the other two.
            var map = Mapping(gdb, ("data", "range"));
            var faults = Run(gdb, "7b088eb2cb0f47f298dceca5701932fc", new
            {
                检查对象 = "{\"CQJCFWA\":\"\"}", 国土变更数据文件夹 = Path.GetDirectoryName(land), 国土变更数据名称映射文件 = map,
                下发城区监测范围数据文件夹 = issued, 下发城区监测范围数据名称映射文件 = map, 城市开发边界数据文件夹 = bound, 城市开发边界数据名称映射文件 = map
            }).Faults();
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("此处多余"));
            Assert.Contains(faults, f => f.Describe.Contains("此处缺失"));
        }

        [Fact]
        public void WithoutTheOptionalDevelopmentBoundaryTheCityRangeIsStillChecked()
        {
            var gdb = NewGdb();
            var root = Path.GetDirectoryName(gdb);
            var land = Path.Combine(root, "land", "range.gdb");
            var issued = Path.Combine(root, "issued");
            foreach (var d in new[] { land, issued }) Directory.CreateDirectory(d);
            Layer(land, "CZCDYD", (Rect(0, 0, 50, 100), new { CZCLX = "201" }));
            Layer(issued, "range", (Rect(50, 0, 100, 100), new { ID = 1 }));
            Layer(gdb, "CQJCFWA", (Rect(0, 0, 100, 100), new { ID = 1 }), (Rect(150, 0, 170, 20), new { ID = 2 }));
            var map = Mapping(gdb, ("data", "range"));
            // The boundary folder is named but never created, so that optional source is absent.
            // With the type-203 land part gone too, only the surplus square is expected.
            var faults = Run(gdb, "7b088eb2cb0f47f298dceca5701932fc", new
            {
                检查对象 = "{\"CQJCFWA\":\"\"}", 国土变更数据文件夹 = Path.GetDirectoryName(land), 国土变更数据名称映射文件 = map,
                下发城区监测范围数据文件夹 = issued, 下发城区监测范围数据名称映射文件 = map, 城市开发边界数据文件夹 = Path.Combine(root, "bound"), 城市开发边界数据名称映射文件 = map
            }).Faults();
            Assert.Single(faults);
            Assert.Contains("此处多余", faults[0].Describe);
        }

        [Fact]
        public void FeaturesOnTheCountySeamWithAForeignCodeOrNotJoinedAreReported()
        {
            var gdb = NewGdb();
            // Two counties share the seam x = 100: 370102 on the left, 370103 on the right.
            Layer(gdb, "XZQ", (Rect(0, 0, 100, 100), new { XZQDM = "370102" }), (Rect(100, 0, 200, 100), new { XZQDM = "370103" }));
            // Road 1 crosses the seam with code 370100001, and road 2 crosses it with 370102001.
            // Road 3 stops on the seam at x = 100. Road 4 lies inside 370102 with a foreign code.
            Layer(gdb, "ROAD", (Line(50, 10, 150, 10), new { XZDM = "370100001" }), (Line(50, 30, 150, 30), new { XZDM = "370102001" }),
                (Line(50, 50, 100, 50), new { XZDM = "370100002" }), (Line(20, 70, 80, 70), new { XZDM = "440100001" }));
            var faults = Run(gdb, "6e06a06f595a429e893c719ea1d5589d", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 编码字段 = "XZDM", 名称代码映射模板 = Mapping(gdb, ("data", "370102")), 是否使用边界 = true,
                边界来源类型 = "BoundaryFromCheckData", 边界对象 = "{\"XZQ\":\"\"}"
            }).Faults();
            // Only road 2's code and road 3's missing join are expected. Road 1 gives no fault,
            // nor does road 4, whose code is foreign but which lies away from the seam.
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe.StartsWith("ROAD图层要素2字段XZDM填写值“370102001”不合理"));
            Assert.Contains(faults, f => f.Describe.StartsWith("ROAD图层要素3未接边"));
        }

        [Fact]
        public void TheCountySeamIsAlsoTakenFromALineBoundaryLayer()
        {
            var gdb = NewGdb();
            // The same two counties as closed rings in a line layer. Road 1 crosses the seam with
            // 370102001 and is reported; road 2, inside 370102 with a foreign code, is not.
            Layer(gdb, "XZQL", (Line(0, 0, 100, 0, 100, 100, 0, 100, 0, 0), new { XZQDM = "370102" }), (Line(100, 0, 200, 0, 200, 100, 100, 100, 100, 0), new { XZQDM = "370103" }));
            Layer(gdb, "ROAD", (Line(50, 10, 150, 10), new { XZDM = "370102001" }), (Line(20, 70, 80, 70), new { XZDM = "440100001" }));
            var faults = Run(gdb, "6e06a06f595a429e893c719ea1d5589d", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 编码字段 = "XZDM", 名称代码映射模板 = Mapping(gdb, ("data", "370102")), 是否使用边界 = true,
                边界来源类型 = "BoundaryFromCheckData", 边界对象 = "{\"XZQL\":\"\"}"
            }).Faults();
            Assert.StartsWith("ROAD图层要素1字段XZDM填写值“370102001”不合理", Assert.Single(faults).Describe);
        }

        /// <summary>A JPEG holding only an EXIF block: capture time, GPS position (degrees) and direction.</summary>
        static void Photo(string file, DateTime time, double lon, double lat, double direction)
        {
            // The TIFF body is little-endian (II), and every offset below counts from its start:
            // IFD0 at 8, the Exif IFD at 38, the capture time at 56, the GPS IFD at 76 and the GPS
            // rationals from 118.
            var tiff = new MemoryStream();
            var w = new BinaryWriter(tiff);
            // One 12-byte IFD entry: tag, type, count, and a four-byte value or offset.
            void Entry(ushort tag, ushort type, uint count, uint value) { w.Write(tag); w.Write(type); w.Write(count); w.Write(value); }
            // Writes degrees, minutes and seconds as three rationals, with seconds kept to
            // hundredths: 117.5 gives 117/1, 30/1, 0/100.
            void Dms(double v) { foreach (var (n, d) in new[] { (Math.Floor(v), 1.0), (Math.Floor(v * 60 % 60), 1.0), (Math.Round(v * 3600 % 60 * 100), 100.0) }) { w.Write((uint)n); w.Write((uint)d); } }
            // Header: byte order, the TIFF magic number 42, and the offset of IFD0.
            w.Write(Encoding.ASCII.GetBytes("II")); w.Write((ushort)42); w.Write(8u);
            // IFD0 holds the Exif IFD pointer (0x8769, to 38) and the GPS IFD pointer (0x8825, to
            // 76); its 2 + 2×12 + 4 bytes end it at 38.
            w.Write((ushort)2); Entry(0x8769, 4, 1, 38); Entry(0x8825, 4, 1, 76); w.Write(0u);
            // The Exif IFD holds one entry, DateTimeOriginal (0x9003): 20 ASCII bytes at 56,
            // reached as 38 + 2 + 12 + 4.
            w.Write((ushort)1); Entry(0x9003, 2, 20, 56); w.Write(0u);
            // The format gives 19 characters, and the terminator makes the 20 the entry declares,
            // ending at 76.
            w.Write(Encoding.ASCII.GetBytes(time.ToString("yyyy:MM:dd HH:mm:ss") + "\0"));
            // The GPS IFD points latitude (tag 2) to 118, longitude (tag 4) to 142 and image
            // direction (0x11) to 166. Its own 2 + 36 + 4 bytes end at 118, and each
            // three-rational value takes 24 bytes.
            w.Write((ushort)3); Entry(2, 5, 3, 118); Entry(4, 5, 3, 142); Entry(0x11, 5, 1, 166); w.Write(0u);
            // Values are written in the order their offsets expect; direction is stored in
            // hundredths, so 90 becomes 9000/100.
            Dms(lat); Dms(lon); w.Write((uint)(direction * 100)); w.Write(100u);
            var body = tiff.ToArray();
            // The APP1 length counts its own two bytes and the six bytes of Exif\0\0 besides the
            // body.
            var len = body.Length + 8;
            // SOI, the APP1 marker and its length high byte first (JPEG lengths are big-endian),
            // then the Exif header, the TIFF body and EOI.
            var jpeg = new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, (byte)(len >> 8), (byte)len }.Concat(Encoding.ASCII.GetBytes("Exif\0\0")).Concat(body).Concat(new byte[] { 0xFF, 0xD9 });
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, jpeg.ToArray());
        }

        [Fact]
        public void PhotosWronglyNamedTakenOrPlacedAreReported()
        {
            var gdb = Gdb("370102");
            // The point is placed in degrees, without the X, Y origin, so it lies on the photos'
            // GPS positions.
            Layer(gdb, "XXP", (Geo.CreatePoint(new Coordinate(117, 30)), new { FEATID = "1" }));
            // Photos go in a sibling folder named SMP plus the region code of the gdb, while the
            // 照片文件夹 parameter is left empty.
            var photos = Path.Combine(Path.GetDirectoryName(gdb), "SMP370102");
            var taken = new DateTime(2023, 5, 1, 10, 0, 0);
            // Names read layer_FEATID_sequence. XXP_1_1 is right in every respect. Each other
            // photo breaks one rule: a FEATID with no feature, sequence G, a capture time years
            // earlier, a longitude 0.5 off, or the unknown layer ABC.
            Photo(Path.Combine(photos, "XXP_1_1.jpg"), taken, 117, 30, 90);
            Photo(Path.Combine(photos, "XXP_9_2.jpg"), taken.AddHours(1), 117, 30, 90);
            Photo(Path.Combine(photos, "XXP_1_G.jpg"), taken.AddHours(2), 117, 30, 90);
            Photo(Path.Combine(photos, "XXP_1_3.jpg"), new DateTime(2021, 1, 1), 117, 30, 90);
            Photo(Path.Combine(photos, "XXP_1_4.jpg"), taken.AddHours(3), 117.5, 30, 90);
            Photo(Path.Combine(photos, "ABC_1_1.jpg"), taken.AddHours(4), 117, 30, 90);
            var faults = Run(gdb, "cb89a01ebd4b4af2a922f6c9a61589d3", new
            {
                照片文件夹 = "", 是否检查方位角 = true, 是否检查拍摄时间 = true, 是否检查经纬度 = true, 距离容差 = 0.001
            }).Faults();
            // Five faults, one per faulty photo; XXP_1_1 gives none.
            Assert.Equal(5, faults.Count);
            Assert.Contains(faults, f => f.Describe == "[XXP_9_2.jpg]在[XXP]图层中没有找到FEATID='9'的要素");
            Assert.Contains(faults, f => f.Describe == "[XXP_1_G.jpg]命名不正确(顺序码不在0-99或A-F范围内)");
            Assert.Contains(faults, f => f.Describe == "[XXP_1_3.jpg]拍摄时间不正确");
            Assert.Contains(faults, f => f.Describe.StartsWith("[XXP_1_4.jpg]照片位置坐标（117.5,30）与对应要素拍照距离过远"));
            Assert.Contains(faults, f => f.Describe == "[ABC_1_1.jpg]名称对应的[ABC]层是非法图层");
        }
    
        [Fact]
        public void AMissingIdFieldIsReportedAsAParameterMistakeAndNoFault()
        {
            var gdb = NewGdb();
            // The layer has CODE but not the FEATID field the parameters name.
            Layer(gdb, "GOOD", (Sq(0, 0, 10), new { CODE = "3701020000000001" }));
            var results = Run(gdb, "209b69d7467d0a508cee343f76cc4c77", new
            {
                检查对象 = "{\"GOOD\":\"\"}", 检查字段 = "FEATID", 名称代码映射模板 = Mapping(gdb, ("data", "370102"))
            });
            Assert.Empty(results.Faults());
            Assert.Contains(results, r => r.Describe == "未找到GOOD图层的FEATID字段");
        }

        [Fact]
        public void ChangeTypesAndUpdateTimesThatDenyTheChangeFromTheBaseAreReported()
        {
            var gdb = NewGdb();
            var origin = Path.Combine(Path.GetDirectoryName(gdb), "origin");
            Directory.CreateDirectory(Path.Combine(origin, "base.gdb"));
            // The base holds A and B on the first two squares.
            Layer(Path.Combine(origin, "base.gdb"), "BASE", (Sq(0, 0, 10), new { NAME = "A" }), (Sq(20, 0, 10), new { NAME = "B" }));
            // F1 is unchanged. F2 keeps its square while NAME becomes B2, but keeps ChangeType -
            // and its old update time. F3 is new, marked 2, with a newer time. F4 is new but
            // marked -.
            Layer(gdb, "FWJZ", (Sq(0, 0, 10), new { NAME = "A", ChangeType = "-", GXSJ = "20220601" }),
                (Sq(20, 0, 10), new { NAME = "B2", ChangeType = "-", GXSJ = "20220601" }),
                (Sq(40, 0, 10), new { NAME = "C", ChangeType = "2", GXSJ = "20230601" }),
                (Sq(60, 0, 10), new { NAME = "D", ChangeType = "-", GXSJ = "20230601" }));
            // Two mapping files are needed, data to base for the base gdb and FWJZ to BASE for the
            // layer, so they get different file names.
            var faults = Run(gdb, "5edc0923f7fc4d72b98874c3af2177be", new
            {
                检查对象 = "{\"FWJZ\":\"\"}", 更新时间字段 = "GXSJ", 变化类型字段 = "ChangeType", 对比字段 = "", 忽略字段 = "FEATID",
                本底数据目录 = origin, 本底数据名称映射文件 = Mapping(gdb, "data", ("data", "base")), 本底数据图层名称映文件 = Mapping(gdb, "layer", ("FWJZ", "BASE"))
            }).Faults();
            // F2 is expected to draw both the ChangeType fault (should be 0) and the update-time
            // fault, each citing the NAME change. F4 draws the new-feature fault; F1 and F3 draw
            // none.
            Assert.Equal(3, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("[ChangeType=-]填写错误，应为“0”") && f.Describe.Contains("属性[NAME]发生变化"));
            Assert.Contains(faults, f => f.Describe.Contains("[GXSJ=20220601]填写错误，应包含“2023”") && f.Describe.Contains("属性[NAME]发生变化"));
            Assert.Contains(faults, f => f.Describe.Contains("[ChangeType=-]填写错误，应为“2”（图层为新增要素）"));
        }
    
        [Fact]
        public void ChangeTypesOfTwoPointsOnOneBasePointAreJudged()
        {
            var gdb = NewGdb();
            var origin = Path.Combine(Path.GetDirectoryName(gdb), "origin");
            Directory.CreateDirectory(Path.Combine(origin, "base.gdb"));
            Point P(double x) => Geo.CreatePoint(new Coordinate(X + x, Y));
            Layer(Path.Combine(origin, "base.gdb"), "BASE", (P(0), new { NAME = "A" }));
            // Both points stand on the one base point. A matches it unchanged, and B is expected
            // to be judged as that feature with NAME changed, so its ChangeType should be 0.
            Layer(gdb, "JMDP", (P(0), new { NAME = "A", ChangeType = "-", GXSJ = "20220601" }), (P(0), new { NAME = "B", ChangeType = "-", GXSJ = "20220601" }));
            var faults = Run(gdb, "5edc0923f7fc4d72b98874c3af2177be", new
            {
                检查对象 = "{\"JMDP\":\"\"}", 更新时间字段 = "GXSJ", 变化类型字段 = "ChangeType", 对比字段 = "", 忽略字段 = "FEATID",
                本底数据目录 = origin, 本底数据名称映射文件 = Mapping(gdb, "data", ("data", "base")), 本底数据图层名称映文件 = Mapping(gdb, "layer", ("JMDP", "BASE"))
            }).Faults();
            Assert.Contains(faults, f => f.Describe.Contains("[ChangeType=-]填写错误，应为“0”") && f.Describe.Contains("属性[NAME]发生变化"));
        }

        [Fact]
        public void SupplementFeaturesWhoseChangeTypeOrTimeDenyTheirChangeAreWarned()
        {
            var gdb = NewGdb();
            var origin = Path.Combine(Path.GetDirectoryName(gdb), "origin", "last.gdb");
            Directory.CreateDirectory(origin);
            // Last year's data carries its own ChangeType and GXSJ; both are listed in 忽略字段 along
            // with FEATID and IFCON.
            Layer(origin, "HYDA", (Sq(0, 0, 10), new { NAME = "A", ChangeType = "-", GXSJ = "20240101" }), (Sq(20, 0, 10), new { NAME = "B", ChangeType = "-", GXSJ = "20240101" }));
            // A is unchanged, B2 changes only NAME, C is new but marked -, and D is new and marked
            // 2.
            Layer(gdb, "HYDA", (Sq(0, 0, 10), new { NAME = "A", ChangeType = "-", GXSJ = "20240101" }),
                (Sq(20, 0, 10), new { NAME = "B2", ChangeType = "-", GXSJ = "20240101" }),
                (Sq(40, 0, 10), new { NAME = "C", ChangeType = "-", GXSJ = "20240101" }),
                (Sq(60, 0, 10), new { NAME = "D", ChangeType = "2", GXSJ = "20250101" }));
            // The assertions are on warnings, so results of any other type are filtered out first.
            var warnings = Run(gdb, "8aeea70fa5f240c588506e19fd961d83", new
            {
                检查对象 = "{\"HYDA\":\"\"}", 几何面积变化容差 = 1.0, 几何长度变化容差 = 1.0, 忽略字段 = "FEATID;ChangeType;IFCON;GXSJ",
                本底数据文件夹 = Path.GetDirectoryName(origin), 本底数据名称映射文件 = Mapping(gdb, ("data", "last"))
            }).Where(r => r.ResultType == EnumResultType.Warning).ToList();
            // B2 draws the geometry-unchanged attribute warning and C the suspected-new one; A and
            // D are consistent.
            Assert.Equal(2, warnings.Count);
            Assert.Contains(warnings, w => w.Describe.Contains("几何未变化，属性NAME发生变化：ChangeType应为0"));
            Assert.Contains(warnings, w => w.Describe.Contains("疑为新增：ChangeType应为2或3"));
        }
    
        [Fact]
        public void SupplementFeaturesAgainstAnEmptyBaseLayerAreWarnedAsNew()
        {
            var gdb = NewGdb();
            var origin = Path.Combine(Path.GetDirectoryName(gdb), "origin", "last.gdb");
            Directory.CreateDirectory(origin);
            // The base layer exists but holds no features, so the one checked feature is expected
            // to be warned as possibly new.
            EmptyLayer(origin, "HYDA");
            Layer(gdb, "HYDA", (Sq(0, 0, 10), new { NAME = "A", ChangeType = "-", GXSJ = "20240101" }));
            var warnings = Run(gdb, "8aeea70fa5f240c588506e19fd961d83", new
            {
                检查对象 = "{\"HYDA\":\"\"}", 几何面积变化容差 = 1.0, 几何长度变化容差 = 1.0, 忽略字段 = "FEATID;ChangeType;IFCON;GXSJ",
                本底数据文件夹 = Path.GetDirectoryName(origin), 本底数据名称映射文件 = Mapping(gdb, ("data", "last"))
            }).Where(r => r.ResultType == EnumResultType.Warning).ToList();
            Assert.Single(warnings);
            Assert.Contains("疑为新增：ChangeType应为2或3", warnings[0].Describe);
        }

        [Fact]
        public void BuildingsWhoseFloorAndTotalAreaDisagreeAreReported()
        {
            var gdb = NewGdb();
            // B fixes every other attribute, so only floor area, total area and height vary
            // between features.
            object B(double farea, double gbarea, double height) =>
                new { HEIGHT = height, FAREA = farea, GBAREA = gbarea, PRCTAG = "1/3", SETS = 1, SETS_SPZF = 0, SETS_BZXZF = 0, GBAREA_SP = 0.0, GBAREA_BZ = 0.0 };
            // F1 (floor 100, total 300, height 9) passes. F2's total of 50 is below its floor area
            // of 100. F3's total of 1000 is ten times its floor area while its height of 6 is
            // under the single-storey limit of 10.
            Layer(gdb, "CQNFWJZA", (Sq(0, 0, 10), B(100, 300, 9)), (Sq(20, 0, 10), B(100, 50, 3)), (Sq(40, 0, 10), B(100, 1000, 6)));
            // The two set-area columns are cut to fit dBASE's ten characters, and the side file
            // gives them their full names.
            LongNames(gdb, "CQNFWJZA", ("GBAREA_SP", "GBAREA_SPZF"), ("GBAREA_BZ", "GBAREA_BZXZF"));
            Layer(gdb, "CZZZA", (Sq(0, 0, 100), new { CC = "0711" }));
            var faults = Run(gdb, "0420bd1597184b92831ed7a76f4a08d7", new
            {
                检查对象 = "{\"CQNFWJZA\":\"\"}", 相关对象 = "{\"CZZZA\":\"\"}", 是否检查不含单体建筑的城镇住宅面 = false, 是否检查城镇住宅面内单体建筑属性 = false,
                是否检查所有单体建筑属性填写正确性 = true, 是否CZZZA范围外单体建筑属性来源 = false, 是否细致检查单体建筑属性 = false, 单层建筑最大高度 = 10.0, 占地面积与建筑面积近似容差 = 0.2
            }).Faults();
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("要素2占地面积 = [100]平方米，建筑总面积 = [50]平方米，其占地面积大于建筑总面积太多"));
            Assert.Contains(faults, f => f.Describe.Contains("要素3占地面积 = [100]平方米，建筑总面积 = [1000]平方米，高度 =[6]小于10，占地面积与建筑面积差异过大"));
        }
    
        [Fact]
        public void RefinedFeaturesNewSinceLastYearWithAWrongChangeTypeOrTimeAreReported()
        {
            // The gdb name carries the data year and the previous year's folder is named likewise.
            // It holds an empty WHHDA, so every feature is new.
            var gdb = Gdb("xh2025");
            var origin = Path.Combine(Path.GetDirectoryName(gdb), "origin", "xh2024.gdb");
            Directory.CreateDirectory(origin);
            EmptyLayer(origin, "WHHDA");
            // F1 is marked 2 with an update time in the data year and passes. F2's - is wrong for
            // a new feature. F3's type 3 is accepted, but its update time is in the year before.
            Layer(gdb, "WHHDA", (Sq(0, 0, 10), new { ChangeType = "2", GXSJ = "20250301" }), (Sq(20, 0, 10), new { ChangeType = "-", GXSJ = "20250301" }),
                (Sq(40, 0, 10), new { ChangeType = "3", GXSJ = "20240301" }));
            var faults = Run(gdb, "93ca5ba358e84fb291431de59d01841a", new
            {
                细化层数据 = "{\"WHHDA\":\"\"}", 忽略属性字段名称 = "", 上一年度成果监测数据目录 = Path.GetDirectoryName(origin)
            }).Faults();
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe == "图层WHHDA要素2为新增要素，ChangeType[-]填写错误");
            Assert.Contains(faults, f => f.Describe == "图层WHHDA要素3为新增要素，字段GXSJ[20240301]填写错误。");
        }

        [Fact]
        public void RefinedFeaturesNewSinceLastYearAreTimedByTheDataYear()
        {
            var gdb = Gdb("xh2026");
            var origin = Path.Combine(Path.GetDirectoryName(gdb), "origin", "xh2025.gdb");
            Directory.CreateDirectory(origin);
            EmptyLayer(origin, "WHHDA");
            // A year on, the update time that passed above is now the previous year and is
            // reported, so the year expected follows the gdb name.
            Layer(gdb, "WHHDA", (Sq(0, 0, 10), new { ChangeType = "2", GXSJ = "20260301" }), (Sq(20, 0, 10), new { ChangeType = "2", GXSJ = "20250301" }));
            var faults = Run(gdb, "93ca5ba358e84fb291431de59d01841a", new
            {
                细化层数据 = "{\"WHHDA\":\"\"}", 忽略属性字段名称 = "", 上一年度成果监测数据目录 = Path.GetDirectoryName(origin)
            }).Faults();
            Assert.Equal("图层WHHDA要素2为新增要素，字段GXSJ[20250301]填写错误。", Assert.Single(faults).Describe);
        }
    
        [Fact]
        public void RefinedCodesNotMatchingTheBaseLandUseAreReported()
        {
            var gdb = NewGdb();
            var origin = Path.Combine(Path.GetDirectoryName(gdb), "origin");
            Directory.CreateDirectory(Path.Combine(origin, "base.GDB"));
            // Base land-use codes by square: 0810, 1003, 1003.
            Layer(Path.Combine(origin, "base.GDB"), "DLTB", (Sq(0, 0, 10), new { DLBM = "0810" }), (Sq(20, 0, 10), new { DLBM = "1003" }), (Sq(40, 0, 10), new { DLBM = "1003" }));
            // F1 refines 0810 into 081001, which agrees. F2's DLBM matches the base 1003, but its
            // CC 100501 starts with 1005. F3 claims 0810 where the base has 1003.
            Layer(gdb, "GYLDA", (Sq(0, 0, 10), new { DLBM = "0810", CC = "081001" }), (Sq(20, 0, 10), new { DLBM = "1003", CC = "100501" }),
                (Sq(40, 0, 10), new { DLBM = "0810", CC = "100301" }));
            var faults = Run(gdb, "72f81a883cb041a79873fe7dbd88fea5", new
            {
                检查对象 = "{\"GYLDA\":\"\"}", CheckCodeRelation = true, 检查IFCON字段填写是否正确 = false,
                本底数据文件夹 = origin, 本底数据映射文件 = Mapping(gdb, ("data", "base"))
            }).Faults();
            // F2's fault names 1005, the first four digits of 100501, as the only base code it can
            // come from.
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe == "图层[GYLDA]要素2字段[CC=100501]填写错误（“100501”只能从本底代码“1005”细化而来）。");
            Assert.Contains(faults, f => f.Describe.StartsWith("图层[GYLDA]要素3变化前编码[DLBM=0810]和本底数据要素3地类编码[DLBM=1003]不一致"));
        }
    
        [Fact]
        public void LostRefinedPointsWithoutOrWithAWrongChangeRecordAndSurplusChangesAreWarned()
        {
            var gdb = NewGdb();
            var origin = Path.Combine(Path.GetDirectoryName(gdb), "origin");
            var basePath = Path.Combine(origin, "base.GDB");
            Directory.CreateDirectory(basePath);
            Point P(double x) => Geo.CreatePoint(new Coordinate(X + x, Y));
            // Four base points; only the one at 0 is still in XXP, so those at 100, 300 and 400
            // are lost.
            Layer(basePath, "XXP", (P(0), new { DLBM = "08H211" }), (P(100), new { DLBM = "08H211" }), (P(300), new { DLBM = "08H211" }), (P(400), new { DLBM = "08H211" }));
            Layer(gdb, "XXP", (P(0), new { DLBM = "08H211" }));
            // Change points: 100 is marked 3, which is accepted; 400 is marked 1; 500 has no base
            // point. The polygon change layer holds one square far from all of them.
            Layer(gdb, "DLTBBHP", (P(100), new { DLBM = "08H211", ChangeType = "3" }), (P(400), new { DLBM = "08H211", ChangeType = "1" }),
                (P(500), new { DLBM = "08H211", ChangeType = "3" }));
            Layer(gdb, "DLTBBHA", (Sq(1000, 0, 10), new { DLBM = "08H211", ChangeType = "3" }));
            // The table ties layer XXP to code 08H211.
            var codes = Excel("Sheet1", new[] { "图层名称", "编码" }, new[] { "XXP", "08H211" });
            var warnings = Run(gdb, "930b98cb717a4530bad710df04a03c68", new
            {
                细化采集图层 = "{\"XXP\":\"\"}", 面积变化阈值 = 1.0, 本底数据目录 = origin, 本底数据名称映射文件 = Mapping(gdb, ("data", "base")),
                本底数据类型 = "GDB", 本底细化采集图层编码映射关系表 = codes
            }).Where(r => r.ResultType == EnumResultType.Warning).ToList();
            // Three warnings: the loss at 300 with no change point, the type 1 at 400 (should be
            // 0, 3 or 9), and the point at 500 as a possible surplus. The polygon at 1000 adds
            // none.
            Assert.Equal(3, warnings.Count);
            Assert.Contains(warnings, w => w.Describe == "图层XXP此处要素存在灭失，但在变化层[DLTBBHP]未找到对应要素，可能有误。");
            Assert.Contains(warnings, w => w.Describe == "图层DLTBBHP要素2字段[ChangeType=1]填写错误，应为“0”或“3”或“9”，要素整体灭失或几何未发生变化。");
            Assert.Contains(warnings, w => w.Describe == "图层DLTBBHP要素3可能存在多采集。");
        }
    
        [Fact]
        public void AFewHundredSquareMetresLostInGeographicDataAreFoundInTheChangeLayerAtTheDefaultThreshold()
        {
            var gdb = NewGdb();
            var basePath = Path.Combine(Path.GetDirectoryName(gdb), "origin", "base.GDB");
            const double M = 8.983153E-06; // one metre in degrees
            // A box 100 M wide, spanning y0 to y1 metres north of 30° at 117°.
            Polygon Deg(double y0, double y1) => Box(117, 30 + y0 * M, 100 * M, (y1 - y0) * M);
            VectorOperatorsOneTests.GcsLayer(basePath, "XXA", (Deg(0, 100), new { DLBM = "08H211" }));
            // The current polygon starts at 5 m instead of 0, leaving out the 100 × 5 strip.
            VectorOperatorsOneTests.GcsLayer(gdb, "XXA", (Deg(5, 100), new { DLBM = "08H211" }));
            VectorOperatorsOneTests.GcsLayer(gdb, "DLTBBHA", (Deg(0, 5), new { DLBM = "08H211", ChangeType = "3" }));
            // A change point marked 0, far from the polygons.
            VectorOperatorsOneTests.GcsLayer(gdb, "DLTBBHP", (Geo.CreatePoint(new Coordinate(118, 31)), new { DLBM = "08H211", ChangeType = "0" }));
            // The threshold is read from the operator's own parameter defaults, loaded from its
            // DLL under AutoBase, so the run uses the default rather than a chosen value.
            var defaults = new OperatorInfo { FilePath = Path.Combine(Bin, "AutoBase", "DRAMELIO.TS.DltbbhType.dll") }.GetParamInfos();
            // Results are not filtered here: the only result expected is the message that there
            // are no errors.
            var results = Run(gdb, "930b98cb717a4530bad710df04a03c68", new
            {
                细化采集图层 = "{\"XXA\":\"\"}", 面积变化阈值 = defaults.Find(p => p.Alias == "面积变化阈值").DefaultValue,
                本底数据目录 = Path.GetDirectoryName(basePath), 本底数据名称映射文件 = Mapping(gdb, ("data", "base")), 本底数据类型 = "GDB",
                本底细化采集图层编码映射关系表 = Excel("Sheet1", new[] { "图层名称", "编码" }, new[] { "XXA", "08H211" })
            });
            // The 500 m² strip the baseline lost is the change polygon tagged lost (3).
            Assert.Equal("没有错误。", Assert.Single(results).Describe);
        }

        [Fact]
        public void BuildingHeightsDifferingFromTheReferenceTheyCiteAreReported()
        {
            var gdb = Gdb("370102");
            var reference = Path.Combine(Path.GetDirectoryName(gdb), "reference", "ref.gdb");
            Directory.CreateDirectory(reference);
            // Reference heights are 30 for both squares.
            Layer(reference, "FWM", (Sq(0, 0, 10), new { HEIGHT = 30.0 }), (Sq(20, 0, 10), new { HEIGHT = 30.0 }));
            // Both buildings cite source tag 13; the second claims 45.
            Layer(gdb, "CQNFWJZA", (Sq(0, 0, 10), new { HEIGHT = 30.0, PRCTAG = "13" }), (Sq(20, 0, 10), new { HEIGHT = 45.0, PRCTAG = "13" }));
            // The CZZZA face lies away from both buildings.
            Layer(gdb, "CZZZA", (Sq(500, 500, 10), new { CC = "0711" }));
            // The config sheet is named after the region code, and its row ties HEIGHT with tag 13
            // to FWM.HEIGHT in the reference data.
            var config = Excel("370102", new[] { "检查字段", "属性来源标记", "属性来源配置", "检查方式", "数据来源描述", "图斑在CZZZA内" },
                new[] { "HEIGHT", "13", "FWM.HEIGHT", "1", "房屋面", "-1" });
            // The mapping names the reference gdb ref for region 370102.
            var faults = Run(gdb, "a1a3d2d425654a7fb721da7cfd8304c6", new
            {
                检查对象 = "{\"CQNFWJZA\":\"\"}", 专题资料数据文件夹 = Path.GetDirectoryName(reference), 专题资料名称映射文件 = Mapping(gdb, ("370102", "ref")),
                专题资料信息配置文件 = config, 高度容差 = 0.5, 面积容差 = 0.5, 图斑对应关系容差 = 0.3
            }).Faults();
            // Only the 45 is reported, 15 above the cited 30; the other building matches.
            Assert.Single(faults);
            Assert.Contains("要素2[HEIGHT=45]填写错误(属性来源标记为“13”)", faults[0].Describe);
        }

        [Fact]
        public void BuildingHeightsDifferingFromAPointReferenceLayerAreReported()
        {
            var gdb = Gdb("370102");
            var reference = Path.Combine(Path.GetDirectoryName(gdb), "reference", "ref.gdb");
            Directory.CreateDirectory(reference);
            Point P(double x) => Geo.CreatePoint(new Coordinate(X + x, Y + 5));
            // Reference points lie at the centres of the two building squares, (5, 5) and (25, 5),
            // one inside each building.
            Layer(reference, "ZRZ", (P(5), new { HEIGHT = 30.0 }), (P(25), new { HEIGHT = 30.0 }));
            Layer(gdb, "CQNFWJZA", (Sq(0, 0, 10), new { HEIGHT = 30.0, PRCTAG = "13" }), (Sq(20, 0, 10), new { HEIGHT = 45.0, PRCTAG = "13" }));
            Layer(gdb, "CZZZA", (Sq(500, 500, 10), new { CC = "0711" }));
            var config = Excel("370102", new[] { "检查字段", "属性来源标记", "属性来源配置", "检查方式", "数据来源描述", "图斑在CZZZA内" },
                new[] { "HEIGHT", "13", "ZRZ.HEIGHT", "1", "自然幢", "-1" });
            var faults = Run(gdb, "a1a3d2d425654a7fb721da7cfd8304c6", new
            {
                检查对象 = "{\"CQNFWJZA\":\"\"}", 专题资料数据文件夹 = Path.GetDirectoryName(reference), 专题资料名称映射文件 = Mapping(gdb, ("370102", "ref")),
                专题资料信息配置文件 = config, 高度容差 = 0.5, 面积容差 = 0.5, 图斑对应关系容差 = 0.3
            }).Faults();
            Assert.Contains("要素2[HEIGHT=45]填写错误(属性来源标记为“13”)", Assert.Single(faults).Describe);
        }

        [Fact]
        public void BuildingAreasHeightsAndEstimatesDifferingFromTheirSourceAreReported()
        {
            var gdb = Gdb("370102");
            var house = Path.Combine(Path.GetDirectoryName(gdb), "house");
            Directory.CreateDirectory(house);
            // B fixes the set counts: 2 sets, both SPZF.
            object B(double farea, double height, double gbarea, string tag) =>
                new { FAREA = farea, HEIGHT = height, GBAREA = gbarea, SETS = 2, SETS_SPZF = 2, SETS_BZXZF = 0, GBAREA_SP = 0.0, GBAREA_BZ = 0.0, PRCTAG = tag };
            // F1 and F2 cite 13/33/43 and claim totals of 300 and 350. F3 (tag 34) claims a floor
            // area of 90 on a 10 × 10 square of area 100. F4 (tag 34) claims a total of 150.
            Layer(gdb, "CQNFWJZA", (Sq(0, 0, 10), B(100, 9, 300, "13/33/43")), (Sq(20, 0, 10), B(100, 9, 350, "13/33/43")),
                (Sq(40, 0, 10), B(90, 3, 90, "34")), (Sq(60, 0, 10), B(100, 6, 150, "34")));
            LongNames(gdb, "CQNFWJZA", ("GBAREA_SP", "GBAREA_SPZF"), ("GBAREA_BZ", "GBAREA_BZXZF"));
            Layer(gdb, "CZZZA", (Sq(500, 500, 10), new { CC = "0711" }));
            // House records lie under the first three squares with totals 300, 300 and 90; the
            // third is in region 370103.
            Layer(house, "FC", (Sq(0, 0, 10), new { DCMJ = 300.0, gd = 9.0, taoshu_qg = 2, XZQDM = "370102" }),
                (Sq(20, 0, 10), new { DCMJ = 300.0, gd = 9.0, taoshu_qg = 2, XZQDM = "370102" }),
                (Sq(40, 0, 10), new { DCMJ = 90.0, gd = 3.0, taoshu_qg = 2, XZQDM = "370103" }));
            var faults = Run(gdb, "2b785a352e764560ae50218487be67bf", new
            {
                检查对象 = "{\"CQNFWJZA\":\"\"}", SpotRelationProportionThreshold = 0.3, 面积容差 = 0.5, 高度容差 = 0.5,
                检查监测数据几何属性占地面积一致性 = true, CheckBuildingAreaEqual = true, 检查监测数据估算值及属性逻辑一致性 = true,
                房产数据文件夹 = house, 房产数据名称映射文件 = Mapping(gdb, ("370102", "FC")), 行政区代码字段 = "XZQDM", CheckDataFromValue = true,
                建筑总面积字段 = "DCMJ", 建筑高度字段 = "gd", 房屋套数字段 = "taoshu_qg", CheckDataFromValueByEstimate = true
            }).Faults();
            // F2 differs from its house record by 50. F3's floor area of 90 differs from its
            // geometry area of 100. F4's total of 150 is reported against 200. F1 matches its
            // record.
            Assert.Equal(3, faults.Count);
            Assert.Contains(faults, f => f.Describe == "图层[CQNFWJZA]要素2建筑总面积(350)与本底房产数据要素2(300)相差50。");
            Assert.Contains(faults, f => f.Describe == "图层[CQNFWJZA]要素3占地面积(90)与几何面积(100)相差10。");
            Assert.Contains(faults, f => f.Describe == "图层[CQNFWJZA]要素4建筑总面积估算值(150)与实际(200)相差50。");
        }

        [Fact]
        public void BuildingAreasOfDataWithoutARegionCodeInItsNameAreComparedWithAllTheirSource()
        {
            var gdb = NewGdb();
            var house = Path.Combine(Path.GetDirectoryName(gdb), "house");
            Directory.CreateDirectory(house);
            object B(double gbarea) =>
                new { FAREA = 100.0, HEIGHT = 9.0, GBAREA = gbarea, SETS = 2, SETS_SPZF = 2, SETS_BZXZF = 0, GBAREA_SP = 0.0, GBAREA_BZ = 0.0, PRCTAG = "13/33/43" };
            Layer(gdb, "CQNFWJZA", (Sq(0, 0, 10), B(300)), (Sq(20, 0, 10), B(350)));
            LongNames(gdb, "CQNFWJZA", ("GBAREA_SP", "GBAREA_SPZF"), ("GBAREA_BZ", "GBAREA_BZXZF"));
            Layer(gdb, "CZZZA", (Sq(500, 500, 10), new { CC = "0711" }));
            // The same house records, but the gdb's name holds no region code, so the mapping keys
            // the house data by the name data.
            Layer(house, "FC", (Sq(0, 0, 10), new { DCMJ = 300.0, gd = 9.0, taoshu_qg = 2, XZQDM = "370102" }),
                (Sq(20, 0, 10), new { DCMJ = 300.0, gd = 9.0, taoshu_qg = 2, XZQDM = "370102" }));
            var faults = Run(gdb, "2b785a352e764560ae50218487be67bf", new
            {
                检查对象 = "{\"CQNFWJZA\":\"\"}", SpotRelationProportionThreshold = 0.3, 面积容差 = 0.5, 高度容差 = 0.5,
                CheckBuildingAreaEqual = true, 房产数据文件夹 = house, 房产数据名称映射文件 = Mapping(gdb, ("data", "FC")), 行政区代码字段 = "XZQDM",
                CheckDataFromValue = true, 建筑总面积字段 = "DCMJ", 建筑高度字段 = "gd", 房屋套数字段 = "taoshu_qg"
            }).Faults();
            // The reference is a shapefile, whose feature ids start at 0.
            Assert.Contains(faults, f => f.Describe == "图层[CQNFWJZA]要素2建筑总面积(350)与本底房产数据要素1(300)相差50。");
        }

        [Fact]
        public void BuildingValuesAreComparedWithTheCensusAloneWhenNoRegistryLayerIsNamed()
        {
            var gdb = NewGdb();
            var house = Path.Combine(Path.GetDirectoryName(gdb), "house", "house.gdb");
            Directory.CreateDirectory(house);
            object B(double height, double gbarea, string tag) =>
                new { HEIGHT = height, FAREA = 100.0, GBAREA = gbarea, SETS = 2, SETS_SPZF = 2, SETS_BZXZF = 0, GBAREA_SP = 0.0, GBAREA_BZ = 0.0, PRCTAG = tag };
            Layer(gdb, "CQNFWJZA", (Sq(0, 0, 10), B(12, 400, "13/23/33/43")), (Sq(20, 0, 10), B(6, 150, "14/24/34/44")));
            LongNames(gdb, "CQNFWJZA", ("GBAREA_SP", "GBAREA_SPZF"), ("GBAREA_BZ", "GBAREA_BZXZF"));
            // Only the census layer PC is given, with one record under the first square; 不动产数据图层
            // is left empty.
            Layer(house, "PC", (Sq(0, 0, 10), new { GD = 9.0, DCMJ = 400.0, FWTS = 2 }));
            // Each semicolon pair names the census field first and the registry field second,
            // matching the columns PC and BDC are given in the next test.
            var faults = Run(gdb, "bdf6e0ad118840d9b5e1a066d1d23a7d", new
            {
                检查对象 = "{\"CQNFWJZA\":\"\"}", 图斑对应关系容差 = 0.3, 面积容差 = 0.5, 高度容差 = 0.5, 建筑高度最高限制 = 100.0,
                房产数据文件夹 = Path.GetDirectoryName(house), 房产数据名称映射文件 = Mapping(gdb, ("data", "house")), 普查数据图层 = "PC", 不动产数据图层 = "",
                占地面积字段 = "ZZDMJ", 建筑高度字段 = "GD", 建筑总面积字段 = "DCMJ;SCJZMJ", 房屋套数字段 = "FWTS;ZTS", 本底数据属性无效值 = "-1;0", ReferenceGBAreaPercentageThreshold = 0.4
            }).Faults();
            // F1 (tags with 13) is compared with the census height of 9 and differs by 3; F2 (tags
            // with 14) is compared with an estimate of 200.
            Assert.Contains(faults, f => f.Describe == "图层[CQNFWJZA]要素1建筑高度(12)与本底数据图层(PC)要素1建筑高度(9)相差3。");
            Assert.Contains(faults, f => f.Describe == "图层[CQNFWJZA]要素2建筑总面积(150)与估算值(200)，相差50。");
        }

        [Fact]
        public void BuildingValuesDifferingFromTheCensusOrRegistryEstimateOrEachOtherAreReported()
        {
            var gdb = NewGdb();
            var house = Path.Combine(Path.GetDirectoryName(gdb), "house", "house.gdb");
            Directory.CreateDirectory(house);
            object B(double height, double farea, double gbarea, string tag, int sets = 2, int bzxzf = 0) =>
                new { HEIGHT = height, FAREA = farea, GBAREA = gbarea, SETS = sets, SETS_SPZF = 2, SETS_BZXZF = bzxzf, GBAREA_SP = 0.0, GBAREA_BZ = 0.0, PRCTAG = tag };
            // Base-tagged buildings are compared with the house layers, and Estimate-tagged ones
            // with an estimate, as the expected messages show.
            const string Base = "13/23/33/43", Estimate = "14/24/34/44";
            // F1 agrees with both sources. F2 is 12 high against a census 9. F3, a 10 × 9.5
            // rectangle, claims a floor area of 100 where the registry has 80. F4 claims a total
            // of 150 against an estimate of 200. F5 has 3 sets with 2 SPZF and 2 BZXZF.
            Layer(gdb, "CQNFWJZA", (Sq(0, 0, 10), B(9, 100, 300, Base)), (Sq(20, 0, 10), B(12, 100, 400, Base)), (Rect(40, 0, 50, 9.5), B(9, 100, 300, Base)),
                (Sq(60, 0, 10), B(6, 100, 150, Estimate)), (Sq(80, 0, 10), B(3, 100, 100, Estimate, 3, 2)));
            LongNames(gdb, "CQNFWJZA", ("GBAREA_SP", "GBAREA_SPZF"), ("GBAREA_BZ", "GBAREA_BZXZF"));
            Layer(house, "PC", (Sq(0, 0, 10), new { GD = 9.0, DCMJ = 300.0, FWTS = 2 }), (Sq(20, 0, 10), new { GD = 9.0, DCMJ = 400.0, FWTS = 2 }),
                (Rect(40, 0, 50, 9.5), new { GD = 9.0, DCMJ = 300.0, FWTS = 2 }));
            Layer(house, "BDC", (Sq(0, 0, 10), new { ZZDMJ = 100.0, SCJZMJ = 300.0, ZTS = 2 }), (Sq(20, 0, 10), new { ZZDMJ = 100.0, SCJZMJ = 400.0, ZTS = 2 }),
                (Rect(40, 0, 50, 9.5), new { ZZDMJ = 80.0, SCJZMJ = 300.0, ZTS = 2 }));
            var faults = Run(gdb, "bdf6e0ad118840d9b5e1a066d1d23a7d", new
            {
                检查对象 = "{\"CQNFWJZA\":\"\"}", 图斑对应关系容差 = 0.3, 面积容差 = 0.5, 高度容差 = 0.5, 建筑高度最高限制 = 100.0,
                房产数据文件夹 = Path.GetDirectoryName(house), 房产数据名称映射文件 = Mapping(gdb, ("data", "house")), 普查数据图层 = "PC", 不动产数据图层 = "BDC",
                占地面积字段 = "ZZDMJ", 建筑高度字段 = "GD", 建筑总面积字段 = "DCMJ;SCJZMJ", 房屋套数字段 = "FWTS;ZTS", 本底数据属性无效值 = "-1;0", ReferenceGBAreaPercentageThreshold = 0.4
            }).Faults();
            // F5 fails because 3 < 2 + 2 = 4; with F1 drawing no fault, four are expected.
            Assert.Equal(4, faults.Count);
            Assert.Contains(faults, f => f.Describe == "图层[CQNFWJZA]要素2建筑高度(12)与本底数据图层(PC)要素2建筑高度(9)相差3。");
            Assert.Contains(faults, f => f.Describe == "图层[CQNFWJZA]要素3占地面积(100)与本底数据图层(BDC)要素3占地面积(80)相差20。");
            Assert.Contains(faults, f => f.Describe == "图层[CQNFWJZA]要素4建筑总面积(150)与估算值(200)，相差50。");
            Assert.Contains(faults, f => f.Describe == "图层[CQNFWJZA]要素5房屋套数(3)小于商品房建筑房屋套数(2)+保障性住房房屋套数(2)。");
        }
    }
}
