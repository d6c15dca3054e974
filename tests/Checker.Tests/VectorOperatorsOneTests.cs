/*
 * Runs vector check operators end to end: each test builds small layers with the static helpers,
 * runs one operator through Run by its identifier with an anonymous object of parameters, and
 * compares the descriptions of the faults it returns. C, Line, Pt and Sq place shapes at offsets
 * from (500000, 3000000), so the test geometry can be written with small numbers. GcsLayer and
 * GcsLine write raw longitude and latitude for the operators that work from map sheets. Each test
 * builds its own data set with NewGdb or NewFolder. Where several faults are expected, their
 * descriptions are sorted before comparison, so the order in which the operator reports them does
 * not matter.
 */
using System.Linq;
using NetTopologySuite.Geometries;
using Xunit;
using static Checker.Tests.Checker;

namespace Checker.Tests
{
    /// <summary>
    /// Vector operators, part one (006, 098 to 119, 121, 133, 139), each run as a rule of a task by the checker.
    /// </summary>
    public class VectorOperatorsOneTests
    {
        /// <summary>
        /// Shifts every test coordinate by (500000, 3000000); for example C(10, 5) is (500010,
        /// 3000005). Line, Pt and Sq all build on it.
        /// </summary>
        static Coordinate C(double x, double y) => new Coordinate(500000 + x, 3000000 + y);
        /// <summary>
        /// Reads the numbers as x, y pairs through C, so Line(0, 0, 10, 10) runs from (500000,
        /// 3000000) to (500010, 3000010); the integer division drops a trailing odd number.
        /// </summary>
        static LineString Line(params double[] xy) => Geo.CreateLineString(Enumerable.Range(0, xy.Length / 2).Select(i => C(xy[2 * i], xy[2 * i + 1])).ToArray());
        static Point Pt(double x, double y) => Geo.CreatePoint(C(x, y));
        /// <summary>
        /// Passes the shifted origin and s as both extents to Box; the tests read Sq(10, 0, 10) as
        /// the square spanning x 10 to 20 and y 0 to 10.
        /// </summary>
        static Polygon Sq(double x, double y, double s) => Box(500000 + x, 3000000 + y, s, s);

        /// <summary>Writes a feature class in geographic CGCS2000 (longitude/latitude).</summary>
        internal static void GcsLayer(string gdb, string name, params (Geometry shape, object attrs)[] features)
        {
            // The folder must exist before the shapefile name.shp is written inside it.
            System.IO.Directory.CreateDirectory(gdb);
            // The projection is the part of Prj from GEOGCS up to, but not including,
            // ",PROJECTION", which is the geographic system nested in that text. Both markers must
            // be present in that order, or Substring throws.
            NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(features.Select(f =>
            {
                var table = new NetTopologySuite.Features.AttributesTable();
                // Turns each public property of the anonymous attribute object into a field with
                // the same name and value, so new { ID = 1 } yields field ID holding 1.
                foreach (var p in f.attrs.GetType().GetProperties()) table.Add(p.Name, p.GetValue(f.attrs));
                return (NetTopologySuite.Features.IFeature)new NetTopologySuite.Features.Feature(f.shape, table);
            }), System.IO.Path.Combine(gdb, name + ".shp"), projection: Prj.Substring(Prj.IndexOf("GEOGCS"), Prj.IndexOf(",PROJECTION") - Prj.IndexOf("GEOGCS")));
        }

        /// <summary>
        /// Unlike Line, applies no shift: the numbers are longitude and latitude as written, for
        /// layers made by GcsLayer.
        /// </summary>
        static LineString GcsLine(params double[] xy) => Geo.CreateLineString(Enumerable.Range(0, xy.Length / 2).Select(i => new Coordinate(xy[2 * i], xy[2 * i + 1])).ToArray());

        /// <summary>
        /// Runs once for each algorithm value, and both runs expect the same two faults. Road 1
        /// goes from (0,0) to (10,10) to (10,0) to (0,10), so it crosses itself at (5,5); road 2 is
        /// straight, and parcel 2 is a plain square.
        /// </summary>
        [Theory]
        [InlineData("Interface")]
        [InlineData("GP")]
        public void SelfIntersectingLineIsAGeometryError(string algorithm)
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Line(0, 0, 10, 10, 10, 0, 0, 10), new { ID = 1 }), (Line(20, 0, 30, 0), new { ID = 2 }));
            // A parcel whose ring crosses itself (a bow tie) beside a sound one: the layer opens as stored.
            Layer(gdb, "LCA", (Geo.CreatePolygon(new[] { C(0, 0), C(10, 10), C(10, 0), C(0, 10), C(0, 0) }), new { ID = 1 }), (Sq(20, 0, 10), new { ID = 2 }));
            // Both layers are checked with empty filters; short-segment output is turned off, so
            // only self-intersections should appear.
            var faults = Run(gdb, "2a5c521e54292f5d813671b00f288847", new { 检查对象 = "{\"ROAD\":\"\",\"LCA\":\"\"}", 是否输出自相交 = true, 是否输出短线段 = false, 自相交检查图层 = "", 使用算法 = algorithm }).Faults();
            // Sorting keeps the comparison independent of the order in which the operator visits
            // the layers.
            Assert.Equal(new[] { "[LCA]层要素[1]是自相交，请用ArcGIS的检查几何和修复几何工具处理。", "[ROAD]层要素[1]是自相交，请用ArcGIS的检查几何和修复几何工具处理。" }, faults.Select(f => f.Describe).OrderBy(d => d));
        }

        [Fact]
        public void ContourTypeNotMatchingItsElevationAndUnevenStepsAreReported()
        {
            var gdb = NewGdb();
            // The pairs are elevation and classification code. The steps are 10 apart except the
            // last, 150 to 170, which is the uneven step the second fault names. Level 140 is the
            // one with code 710102 that the first fault names.
            var levels = new[] { (100, "710102"), (110, "710101"), (120, "710101"), (130, "710101"), (140, "710102"), (150, "710102"), (170, "710101") };
            // Line i lies at y = 10 × i, so the contours stand in rising elevation from bottom to
            // top; ELEV is written as a double.
            Layer(gdb, "TERL", levels.Select((l, i) => ((Geometry)Line(0, i * 10, 100, i * 10), (object)new { ELEV = (double)l.Item1, GB = l.Item2 })).ToArray());
            var faults = Run(gdb, "78A077462501415885ECDF0DF9522CEC", new
            {
                检查对象 = "{\"TERL\":\"\"}", 高程值字段 = "ELEV", 等高距 = 0.0, 等高线分类字段 = "GB", 首曲线代码 = "710101,710201,710301,730101",
                计曲线代码 = "710102,710202,710302,730102", 间曲线代码 = "710103,710203,710303,730103", 助曲线代码 = "710104"
            }).Faults();
            // Exactly two faults, so 100 and 150, which also carry 710102, and the levels carrying
            // 710101 must all pass.
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("高程值:140与GB=710102不匹配"));
            Assert.Contains(faults, f => f.Describe.Contains("150和170非递变"));
        }

        [Fact]
        public void FeaturesIntersectingTheRelatedLayerAreReported()
        {
            var gdb = NewGdb();
            // Road 1 at y 5 crosses the lake square spanning x 10 to 20 and y 0 to 10; road 2 at y
            // 50 stays clear of it.
            Layer(gdb, "ROAD", (Line(0, 5, 30, 5), new { ID = 1 }), (Line(0, 50, 30, 50), new { ID = 2 }));
            Layer(gdb, "LAKE", (Sq(10, 0, 10), new { ID = 1 }));
            var faults = Run(gdb, "5f36fb57e1404e359c67b75ab927e031", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 空间关系 = "Intersect", 其它关系 = "", 关系描述 = "", 相关对象不存在不进行检查 = true,
                边界来源类型 = "BoundaryFromCheckData", 边界对象 = "{\"LAKE\":\"\"}"
            }).Faults();
            Assert.Equal("图层ROAD要素1与相关图层空间相关（相交(包含边界)）。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void FeaturesOutsideTheCheckObjectFilterAreNotReported()
        {
            var gdb = NewGdb();
            // Both parcels share an edge with the lake, parcel 1 at x 10 and parcel 2 at x 20, so
            // both touch it; only the check object's filter "ID = 2" keeps parcel 1 out of the
            // result.
            Layer(gdb, "LCA", (Sq(0, 0, 10), new { ID = 1 }), (Sq(20, 0, 10), new { ID = 2 }));
            Layer(gdb, "LAKE", (Sq(10, 0, 10), new { ID = 1 }));
            var faults = Run(gdb, "5f36fb57e1404e359c67b75ab927e031", new
            {
                检查对象 = "{\"LCA\":\"ID = 2\"}", 空间关系 = "Touch", 其它关系 = "", 关系描述 = "", 相关对象不存在不进行检查 = true,
                边界来源类型 = "BoundaryFromCheckData", 边界对象 = "{\"LAKE\":\"\"}"
            }).Faults();
            Assert.Equal("图层LCA要素2与相关图层空间相关（相接（包含内接和外接））。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void FeaturesContainingTheRelatedLayerAreReportedAndThoseItsOutlineCrossesAreNot()
        {
            var gdb = NewGdb();
            // Parcel 1 spans 0 to 100 and so holds the lake at 10 to 20. Parcel 2 spans 15 to 25,
            // so it overlaps the lake only partly and must not count as containing it.
            Layer(gdb, "LCA", (Sq(0, 0, 100), new { ID = 1 }), (Sq(15, 15, 10), new { ID = 2 }));
            Layer(gdb, "LAKE", (Sq(10, 10, 10), new { ID = 1 }));
            var faults = Run(gdb, "5f36fb57e1404e359c67b75ab927e031", new
            {
                检查对象 = "{\"LCA\":\"\"}", 空间关系 = "Contains", 其它关系 = "", 关系描述 = "", 相关对象不存在不进行检查 = true,
                边界来源类型 = "BoundaryFromCheckData", 边界对象 = "{\"LAKE\":\"\"}"
            }).Faults();
            Assert.Equal("图层LCA要素1与相关图层空间相关（包含）。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void SharpSpikeInALineIsAnIllogicalSegment()
        {
            var gdb = NewGdb();
            // At vertex (100,0) of road 1, the direction back to (0,0) is (-100,0) and the
            // direction on to (0,5) is (-100,5); atan(5/100) is 2.862°, which is under the 10°
            // threshold. Road 2 bends at (50,20) by about 158°, which stays well above it.
            Layer(gdb, "ROAD", (Line(0, 0, 100, 0, 0, 5), new { ID = 1 }), (Line(0, 20, 50, 20, 100, 40), new { ID = 2 }));
            var faults = Run(gdb, "A784385DDB5C41EDACC57B7348E09CAD", new
            {
                检查对象 = "{\"ROAD\":\"\"}", IsCheckCurve = true, 是否检查节点距离 = true, 节点距离阈值 = 0.0,
                是否检查急锐角 = true, 角度阈值 = 10.0, 长度阈值 = 0.0, 是否使用边界 = false, 边界过滤阈值 = 0.0
            }).Faults();
            Assert.Equal("图层ROAD层要素1此处存在异常折线（夹角度数为2.86°）。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void TheEndOfOnePartAndTheStartOfTheNextAreNoSpike()
        {
            var gdb = NewGdb();
            // If the two parts were read as one chain, the directions back along part one (-100,0)
            // and on along part two (-100,5) would give the same 2.86° as the test above. No fault
            // is expected, so the join between parts is not a vertex.
            Layer(gdb, "ROAD", (Geo.CreateMultiLineString(new[] { Line(0, 0, 100, 0), Line(100, 10, 0, 15) }), new { ID = 1 }));
            var faults = Run(gdb, "A784385DDB5C41EDACC57B7348E09CAD", new
            {
                检查对象 = "{\"ROAD\":\"\"}", IsCheckCurve = true, 是否检查节点距离 = true, 节点距离阈值 = 0.0,
                是否检查急锐角 = true, 角度阈值 = 10.0, 长度阈值 = 0.0, 是否使用边界 = false, 边界过滤阈值 = 0.0
            }).Faults();
            Assert.Empty(faults);
        }

        [Fact]
        public void RoadWhosePartsDoNotMeetIsNotConnected()
        {
            var gdb = NewGdb();
            // The G101 lines leave a gap of 10 between x 50 and x 60, far beyond the 0.001
            // tolerance. The G102 lines share the point (50,20), so they are connected.
            Layer(gdb, "ROAD", (Line(0, 0, 50, 0), new { RN = "G101" }), (Line(60, 0, 100, 0), new { RN = "G101" }),
                (Line(0, 20, 50, 20), new { RN = "G102" }), (Line(50, 20, 100, 20), new { RN = "G102" }));
            var faults = Run(gdb, "ECE9A5B0E888429CBF2CF273EE09F43B", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 连通性容忍精度 = 0.001, 属性连通字段 = "RN", 等级字段 = "", 重复字段 = "", 错误过滤阈值 = 0.0, 是否使用边界 = false
            }).Faults();
            Assert.Equal("检查数据集ROAD中G101未连通", Assert.Single(faults).Describe);
        }

        [Fact]
        public void ARepeatCodeJoinsItsRoadOnlyAsAWholeCode()
        {
            // G1's two lines meet. The lower-grade line of G2 lies apart; its repeat field names G15, which holds G1 only as text.
            var gdb = NewGdb();
            // The two G1 lines meet at (50,0). G2 is a single line at y 50 with grade 3, against
            // grade 1 for G1.
            Layer(gdb, "ROAD", (Line(0, 0, 50, 0), new { RN = "G1", DJ = "1", CF = "" }), (Line(50, 0, 100, 0), new { RN = "G1", DJ = "1", CF = "" }),
                (Line(0, 50, 50, 50), new { RN = "G2", DJ = "3", CF = "G15" }));
            var faults = Run(gdb, "ECE9A5B0E888429CBF2CF273EE09F43B", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 连通性容忍精度 = 0.001, 属性连通字段 = "RN", 等级字段 = "DJ", 重复字段 = "CF", 错误过滤阈值 = 0.0, 是否使用边界 = false
            }).Faults();
            // An empty result is expected even with the grade and repeat fields set and G15 in the
            // repeat field of a road lying apart from G1.
            Assert.Empty(faults);
        }

        /// <summary>
        /// Builds a fresh data set on each call, so each test that uses it gets its own copy.
        /// </summary>
        static string ContourAndRivers()
        {
            var gdb = NewGdb();
            // The contours stand at x 10, 20 and 30 with elevations 100, 90 and 80, so the ground
            // falls toward larger x.
            Layer(gdb, "TERL", (Line(10, 0, 10, 100), new { ELEV = 100.0 }), (Line(20, 0, 20, 100), new { ELEV = 90.0 }), (Line(30, 0, 30, 100), new { ELEV = 80.0 }));
            // River 1 is drawn from x 0 to 40, downhill from 100 to 80; river 2 is drawn from x 40
            // to 0, and so climbs from 80 to 100.
            Layer(gdb, "HYDL", (Line(0, 20, 40, 20), new { ID = 1 }), (Line(40, 50, 0, 50), new { ID = 2 }));
            return gdb;
        }

        [Fact]
        public void RiverFlowingUphillAcrossContoursIsReported()
        {
            // The river direction is not ignored here, so the drawing order of each line is what
            // makes river 2 wrong.
            var faults = Run(ContourAndRivers(), "07da9105056347cbb37c2304901eb3ed", new
            {
                河流对象 = "{\"HYDL\":\"\"}", 等高线对象 = "{\"TERL\":\"\"}", 等高线高程字段 = "ELEV", 是否忽略河流流向 = false
            }).Faults();
            Assert.Equal("图层HYDL要素2与等高线高程情况不符，请核查。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void AMissingElevationFieldIsReportedAndNothingIsChecked()
        {
            // TERL has only the field ELEV, so the field name GAOCHENG matches nothing.
            var results = Run(ContourAndRivers(), "07da9105056347cbb37c2304901eb3ed", new
            {
                河流对象 = "{\"HYDL\":\"\"}", 等高线对象 = "{\"TERL\":\"\"}", 等高线高程字段 = "GAOCHENG", 是否忽略河流流向 = false
            });
            Assert.Empty(results.Faults());
            // The missing field comes back as a result that Faults() leaves out; both assertions
            // together show that the message is given and that no feature is reported.
            Assert.Contains(results, r => r.Describe == "等高线高程字段GAOCHENG不存在，请核查");
        }

        [Fact]
        public void InnerFrameCornerOffItsSheetCornerIsReported()
        {
            // Sheet G50G025049 (1:10 000) spans 117°E to 117.0625°E and 26°57'30"N to 27°N; the layer is in geographic CGCS2000.
            var gdb = System.IO.Path.Combine(NewFolder(), "G50G025049.gdb");
            // Corners run clockwise from the lower left. The upper-right vertex (117.0635, 27.001)
            // lies 0.001 off the sheet corner in both axes, which is ten times the 0.0001
            // tolerance; the other three corners match.
            GcsLayer(gdb, "TK", (GcsLine(117, 26.9583333333, 117, 27, 117.0635, 27.001, 117.0625, 26.9583333333, 117, 26.9583333333), new { ID = 1 }));
            var faults = Run(gdb, "D1A34A1E0CEB4FBE98C387323531716B", new
            {
                内图廓线对象 = "{\"TK\":\"\"}", 容许距离限差 = 0.0001, 数据坐标系统类型 = "GCRS", 地理坐标系统类型 = "CGCS2000", 投影坐标系统类型 = "GaussKruger_3_Degree", 数据坐标是否含带号 = false
            }).Faults();
            // Only the start of the description is pinned down, so any text after the coordinates
            // may change without failing the test.
            Assert.StartsWith("内图廓线右上角点坐标(117.0635,27.001)与理论值(117.0625,27)不一致", Assert.Single(faults).Describe);
        }

        [Theory]
        [InlineData("2C8BC8675B134DF394A7F0A83293B06F")]
        [InlineData("08AF84EC57CA41B682003E4D168E58D7")]
        public void AdjacentPolygonsWithTheSameAttributesAreReported(string operatorId)
        {
            var gdb = NewGdb();
            // Squares 1 and 2 share the edge at x 10 and both have DLBM 0101, so they form the one
            // expected pair. Squares 2 and 3 touch but differ, and square 4 has the same code but
            // lies apart.
            Layer(gdb, "LCA", (Sq(0, 0, 10), new { DLBM = "0101" }), (Sq(10, 0, 10), new { DLBM = "0101" }), (Sq(20, 0, 10), new { DLBM = "0201" }), (Sq(50, 0, 10), new { DLBM = "0101" }));
            // Both operator identifiers are expected to give exactly the same description.
            var faults = Run(gdb, operatorId, new { 检查对象 = "{\"LCA\":\"\"}", 待比较的属性字段名称 = "DLBM", 忽略属性字段名称 = "", 是否忽略 = -1, 图廓线缓冲距离 = 0.0 }).Faults();
            Assert.Equal("图层[LCA]OID为1;2的相邻要素其属性值一致,不合理。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void AdjacentPolygonsWithTheSameDateAreReported()
        {
            var gdb = NewGdb();
            var day = new System.DateTime(2020, 5, 1);
            // No compare field is named, and the two squares agree in both DLBM and the date field
            // GXSJ; the date has to be written and compared like any other attribute for the fault
            // to appear.
            Layer(gdb, "LCA", (Sq(0, 0, 10), new { DLBM = "0101", GXSJ = day }), (Sq(10, 0, 10), new { DLBM = "0101", GXSJ = day }));
            var faults = Run(gdb, "2C8BC8675B134DF394A7F0A83293B06F", new { 检查对象 = "{\"LCA\":\"\"}", 待比较的属性字段名称 = "", 忽略属性字段名称 = "", 是否忽略 = -1, 图廓线缓冲距离 = 0.0 }).Faults();
            Assert.Equal("图层[LCA]OID为1;2的相邻要素其属性值一致,不合理。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void AdjacentPolygonsWithTheSameAttributesAreReportedInEachLayer()
        {
            var gdb = NewGdb();
            // Both layers get identical data, so one fault is expected per layer, each naming its
            // own layer; this call passes no 是否忽略 parameter.
            foreach (var name in new[] { "LCA", "LCB" }) Layer(gdb, name, (Sq(0, 0, 10), new { DLBM = "0101" }), (Sq(10, 0, 10), new { DLBM = "0101" }));
            var faults = Run(gdb, "08AF84EC57CA41B682003E4D168E58D7", new { 检查对象 = "{\"LCA\":\"\",\"LCB\":\"\"}", 待比较的属性字段名称 = "DLBM", 忽略属性字段名称 = "", 图廓线缓冲距离 = 0.0 }).Faults();
            Assert.Equal(new[] { "图层[LCA]OID为1;2的相邻要素其属性值一致,不合理。", "图层[LCB]OID为1;2的相邻要素其属性值一致,不合理。" }, faults.Select(f => f.Describe).OrderBy(d => d));
        }

        /// <summary>A new empty folder for data sets that the test names itself.</summary>
        static string NewFolder()
        {
            // NewGdb is expected to return an existing empty folder: Directory.Delete without the
            // recursive flag removes only an empty folder and throws otherwise.
            var gdb = NewGdb();
            System.IO.Directory.Delete(gdb);
            // The parent folder is returned, so a test can create data sets there under the names
            // it needs, such as sheet numbers.
            return System.IO.Path.GetDirectoryName(gdb);
        }

        /// <summary>Two sheets side by side (A west of B, meeting at x=100): roads at y=50 meet, the ones at y=20 and y=22 do not.</summary>
        static string TwoSheets(string folder, string a, string b)
        {
            // Sheet A starts at x 0 and sheet B at x 100, and each bound square is 100 wide.
            foreach (var (name, x0) in new[] { (a, 0.0), (b, 100.0) })
            {
                var gdb = System.IO.Path.Combine(folder, name + ".gdb");
                System.IO.Directory.CreateDirectory(gdb);
                Layer(gdb, "BOUND", (Sq(x0, 0, 100), new { ID = 1 }));
                // In A, G1 runs from (50,50) to (100,50), and in B from (150,50) back to (100,50),
                // so the two meet at the edge. G2 ends at (100,20) in A and at (100,22) in B, a
                // gap of 2 across the edge.
                Layer(gdb, "ROAD", (Line(x0 + 50, 50, x0 + 50 + (x0 == 0 ? 50 : -50), 50), new { NAME = "G1" }),
                    (Line(x0 + 50, x0 == 0 ? 20 : 22, 100, x0 == 0 ? 20 : 22), new { NAME = "G2" }));
            }
            // Only the path of A is returned; B is reached through the folder that is passed as
            // the neighbouring data source.
            return System.IO.Path.Combine(folder, a + ".gdb");
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RoadsThatDoNotMeetAcrossTheSheetEdgeAreReported(bool withMapping)
        {
            var folder = NewFolder();
            // An empty string means no mapping file; with the file, it maps sheet A to B. Both
            // runs expect the same faults.
            var mapping = withMapping ? System.IO.Path.Combine(folder, "map.json") : "";
            if (withMapping) System.IO.File.WriteAllText(mapping, "[{\"Name\":\"A\",\"Value\":\"B\"}]");
            var faults = Run(TwoSheets(folder, "A", "B"), "0f869bccf9be47a998e5547c05ee7e34", new
            {
                边界来源类型 = "BoundaryFromDataFeatureClass", 边界对象 = "{\"BOUND\":\"\"}", 相邻数据源目录 = folder, 相邻数据映射模板文件 = mapping,
                检查要素集名称 = "ROAD", 忽略要素集名称 = "", 接边容差 = 0.1, 边界要素查找缓冲距离 = 5.0, 检查字段名称 = "NAME", 忽略字段名称 = "",
                字段缺省值集合 = "", 不同缺省值是否认为接边 = true, 是否包含等值线图层 = false, 等值线要素集名称 = "", 等值线值字段名称 = "", 是否检查接边处单顶点 = true
            }).Faults();
            // The gap of 2 is far over the 0.1 tolerance and within the 5.0 search buffer, so G2
            // is reported once from each side of the edge.
            Assert.Equal(new[] { "A接边B,成果数据ROAD要素2位置不接边", "A接边B,接边数据ROAD要素2位置不接边" }, faults.Select(f => f.Describe).OrderBy(d => d));
        }

        [Fact]
        public void RoadsThatDoNotMeetAtTheEasternSheetEdgeAreReported()
        {
            // G50G025050 lies east of G50G025049; their common edge is the meridian 117.0625°E.
            var folder = NewFolder();
            var west = System.IO.Path.Combine(folder, "G50G025049.gdb");
            // Both western roads end on the meridian 117.0625.
            GcsLayer(west, "ROAD", (GcsLine(117.03, 26.98, 117.0625, 26.98), new { NAME = "G1" }), (GcsLine(117.03, 26.97, 117.0625, 26.97), new { NAME = "G2" }));
            // The eastern G1 starts at exactly the western end point. The eastern G2 starts at
            // latitude 26.9702, which is 0.0002 off the western 26.97: twenty times the 0.00001
            // tolerance, yet inside the 0.0005 search buffer.
            GcsLayer(System.IO.Path.Combine(folder, "G50G025050.gdb"), "ROAD", (GcsLine(117.0625, 26.98, 117.09, 26.98), new { NAME = "G1" }), (GcsLine(117.0625, 26.9702, 117.09, 26.9702), new { NAME = "G2" }));
            var faults = Run(west, "07c64899798f4cc089486a9d65a4c10b", new
            {
                相邻数据源目录 = folder, 检查要素集名称 = "ROAD", 忽略要素集名称 = "", 接边容差 = 0.00001, 边界要素查找缓冲距离 = 0.0005, 检查字段名称 = "NAME", 忽略字段名称 = "",
                是否包含等值线图层 = false, 等值线要素集名称 = "", 等值线值字段名称 = "", 数据坐标系统类型 = "GCRS", 地理坐标系统类型 = "CGCS2000", 投影坐标系统类型 = "Unknown", 数据坐标是否含带号 = false
            }).Faults();
            // As with the projected sheets, the unmatched pair is reported once for each data set.
            Assert.Equal(new[] { "G50G025049接边G50G025050,成果数据ROAD要素2位置不接边", "G50G025049接边G50G025050,接边数据ROAD要素2位置不接边" }, faults.Select(f => f.Describe).OrderBy(d => d));
        }

        [Fact]
        public void SamePlaceFeatureWithAnotherNameThanTheReferenceIsReported()
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Line(0, 0, 100, 0), new { NAME = "G1" }), (Line(0, 50, 100, 50), new { NAME = "G3" }));
            // The reference layer repeats the geometry of ROAD and keeps the name in field MC.
            Layer(gdb, "ROAD_STD", (Line(0, 0, 100, 0), new { MC = "G1" }), (Line(0, 50, 100, 50), new { MC = "G2" }));
            var faults = Run(gdb, "0E2330F300C2441CA475D6AC42D0B309", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"ROAD_STD\":\"\"}", 检查字段 = "NAME=MC", 位置判断阈值 = 0.1, 重叠比例阈值 = 0.9, 错误过滤阈值 = 0.0, 属性值匹配方式 = "Precise"
            }).Faults();
            Assert.Equal("检查数据[ROAD][ID=2]字段值与标准数据[ROAD_STD][ID=2]不匹配:{标准字段[MC]值 = G2,检查字段[NAME]值 = G3}", Assert.Single(faults).Describe);
        }

        [Fact]
        public void LineCrossingItselfIsReportedByTheTopologyRule()
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Line(0, 0, 10, 10, 10, 0, 0, 10), new { ID = 1 }), (Line(20, 0, 30, 0, 30, 10), new { ID = 2 }));
            var faults = Run(gdb, "cf8551a9e8404d56a090ce727d5b7948", new { 检查对象 = "{\"ROAD\":\"\"}" }).Faults();
            // C(5, 5) is (500005, 3000005); the Coordinate comparison below is on X and Y.
            Assert.Equal("层[ROAD]此处存在要素自相交", Assert.Single(faults).Describe);
            // The finding lies where the line crosses itself.
            Assert.Equal(C(5, 5), new NetTopologySuite.IO.WKBReader().Read(faults[0].Entity).Coordinate);
        }

        [Fact]
        public void LinesSharingASegmentOverlap()
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Line(0, 0, 50, 0), new { ID = 1 }), (Line(30, 0, 80, 0), new { ID = 2 }), (Line(0, 20, 50, 20), new { ID = 3 }), (Line(50, 20, 80, 20), new { ID = 4 }));
            var faults = Run(gdb, "125a6c0f39404f05b57dc3276440eb2b", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 是否对比字段 = false, 检查字段 = "", 忽略字段 = "", 长度过滤 = "GreaterThanMin", 最小长度 = 0.01, 最大长度 = 0.0
            }).Faults();
            Assert.Equal("图层[ROAD]要素1和要素2存在线重叠。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void PolygonsOverlappingWithinALayerAreReported()
        {
            var gdb = NewGdb();
            // Squares 1 and 2 overlap over a 5-by-5 area from (5,5) to (10,10); squares 3 and 4
            // only share the edge at x 40.
            Layer(gdb, "LCA", (Sq(0, 0, 10), new { ID = 1 }), (Sq(5, 5, 10), new { ID = 2 }), (Sq(30, 0, 10), new { ID = 3 }), (Sq(40, 0, 10), new { ID = 4 }));
            var faults = Run(gdb, "c1d2d2f5ab024e2b85ceb586b9380a70", new
            {
                检查对象 = "{\"LCA\":\"\"}", 检查的重叠类型 = "Inner", 是否对比字段 = false, 检查字段 = "", 忽略字段 = "",
                面积过滤 = "General", 最小面积 = 0.0, 最大面积 = 0.0, 宽度过滤 = "General", 最小宽度 = 8.983153E-08, 最大宽度 = 0.0
            }).Faults();
            Assert.Equal("图层[LCA]要素1和要素2此处存在面重叠。", Assert.Single(faults).Describe);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HoleLeftBetweenPolygonsInsideTheBoundaryIsAGap(bool useBoundary)
        {
            var gdb = NewGdb();
            // Four boxes make a 30-by-30 frame and leave the square from x 10 to 20 and y 10 to 20
            // empty in the middle. The boundary matches the frame's outline.
            Layer(gdb, "LCA", (Box(500000, 3000000, 30, 10), new { ID = 1 }), (Box(500000, 3000020, 30, 10), new { ID = 2 }),
                (Box(500000, 3000010, 10, 10), new { ID = 3 }), (Box(500020, 3000010, 10, 10), new { ID = 4 }));
            Layer(gdb, "BOUND", (Sq(0, 0, 30), new { ID = 1 }));
            var results = Run(gdb, "81ba5e2d65054e6b833ee235857d0243", new
            {
                检查对象 = "{\"LCA\":\"\"}", 检查模式 = "Independent", 使用边界 = useBoundary, 边界来源类型 = "BoundaryFromCheckData", 边界对象 = "{\"BOUND\":\"\"}",
                面积过滤 = "Both", 最小面积 = 0.0, 最大面积 = 0.0, 宽度过滤 = "Both", 最小宽度 = 8.983153E-08, 最大宽度 = 0.0
            });
            // Without a boundary the layers' padded extent stands in; the area between it and the data is not a gap.
            var gap = Assert.Single(results, r => r.Describe.Contains("面裂隙"));
            Assert.Equal("层[LCA]此处存在面裂隙", gap.Describe);
            // That hole is 10 by 10, so the area must be 100 to four decimal places.
            Assert.Equal(100, new NetTopologySuite.IO.WKBReader().Read(gap.Entity).Area, 4);
        }

        [Fact]
        public void LineEndingJustShortOfAnotherIsADangle()
        {
            var gdb = NewGdb();
            // Road 2 starts at (50,0.5), 0.5 from road 1 and inside the 1.0 search radius. Roads 3
            // and 4 meet at (100,80) and so leave no free end there.
            Layer(gdb, "ROAD", (Line(0, 0, 100, 0), new { ID = 1 }), (Line(50, 0.5, 50, 50), new { ID = 2 }), (Line(0, 80, 100, 80), new { ID = 3 }), (Line(100, 80, 100, 120), new { ID = 4 }));
            var faults = Run(gdb, "513b4059cde64a1a8aba13806afc2dd7", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 点在线上阈值 = 0.01, 点在线上类型 = "PointOnPolylineAnywhere", 搜索半径 = 1.0, 是否边界过滤 = false, 悬挂点过滤类型 = "FilterEdge"
            }).Faults();
            // Of the six free line ends only the one 0.5 short of road 1 has a line within the search radius.
            Assert.Equal("层[ROAD]此处存在悬挂点", Assert.Single(faults).Describe);
        }

        [Fact]
        public void PolygonReachingPastTheBoundaryIsReported()
        {
            var gdb = NewGdb();
            // The boundary spans 0 to 100. In each layer, feature 1 lies inside it, while feature
            // 2 either reaches past it (the parcel spanning 90 to 110) or lies wholly outside it
            // (the point at x 150 and the road at x 120).
            Layer(gdb, "LCA", (Sq(10, 10, 20), new { ID = 1 }), (Sq(90, 40, 20), new { ID = 2 }));
            Layer(gdb, "PT", (Pt(50, 50), new { ID = 1 }), (Pt(150, 50), new { ID = 2 }));
            Layer(gdb, "ROAD", (Line(10, 50, 90, 50), new { ID = 1 }), (Line(120, 0, 120, 100), new { ID = 2 }));
            Layer(gdb, "BOUND", (Sq(0, 0, 100), new { ID = 1 }));
            var faults = Run(gdb, "25a627c305294ba1b042afb9e8f8c5b6", new
            {
                检查对象 = "{\"LCA\":\"\",\"PT\":\"\",\"ROAD\":\"\"}", 边界缓冲距离 = 0.01, 是否使用边界 = true, 是否过滤与边界相交的错误 = false, 边界来源类型 = "BoundaryFromCheckData", 边界对象 = "{\"BOUND\":\"\"}"
            }).Faults();
            // One fault is expected per layer, each for its feature 2.
            Assert.Equal(new[] { "图层[LCA]此处要素超出边界。", "图层[PT]此处要素超出边界。", "图层[ROAD]此处要素超出边界。" }, faults.Select(f => f.Describe).OrderBy(d => d));
        }

        [Fact]
        public void CrossingWithoutABridgeIsReported()
        {
            var gdb = NewGdb();
            // The road at y 0 crosses river 1 at (50,0) and river 2 at (150,0).
            Layer(gdb, "ROAD", (Line(0, 0, 200, 0), new { ID = 1 }));
            Layer(gdb, "HYDL", (Line(50, -50, 50, 50), new { ID = 1 }), (Line(150, -50, 150, 50), new { ID = 2 }));
            // The bridge lies 0.2 from the first crossing, inside the 1.0 search radius; the
            // crossing at x 150 has none, so it breaks the HAVE constraint and is the one fault.
            Layer(gdb, "BRIDGE", (Pt(50, 0.2), new { ID = 1 }));
            var faults = Run(gdb, "9136f1e7985f40a7bdd98a932892d057", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"HYDL\":\"\"}", 附属设施 = "{\"BRIDGE\":\"\"}", 相交关系判断阈值 = 0.01, 附属设施搜索半径 = 1.0,
                空交附属设施约束 = "HAVE", 单实交附属设施约束 = "IGNORE", 双实交附属设施约束 = "NOT_HAVE"
            }).Faults();
            Assert.Equal("根据限制条件：线与线[空交]，[必有附属设施]附属设施，实际:[无]附属设施", Assert.Single(faults).Describe);
        }

        [Fact]
        public void LineNotIntersectingAnyRelatedLineIsReported()
        {
            var gdb = NewGdb();
            // Road 1 crosses the river at (50,0); road 2 at y 80 from x 0 to 30 meets nothing.
            Layer(gdb, "ROAD", (Line(0, 0, 100, 0), new { ID = 1 }), (Line(0, 80, 30, 80), new { ID = 2 }));
            Layer(gdb, "HYDL", (Line(50, -50, 50, 50), new { ID = 1 }));
            // 过滤对象 "" is what the rule editor stores when no filter layer is picked.
            var faults = Run(gdb, "49A488CEE9BB46E487707BD517E7D957", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"HYDL\":\"\"}", 空间关系 = "Intersect", 检查缓冲距离 = -1.0, 过滤对象 = "", 过滤缓冲距离 = -1.0, 结果限制条数 = 500, 长度过滤 = -1.0
            }).Faults();
            Assert.Equal("图层ROAD中ID为2的要素未在图层HYDL中找到相关要素", Assert.Single(faults).Describe);
        }

        [Fact]
        public void LineCrossingARelatedLineIsReportedWhereTouchingIsRight()
        {
            var gdb = NewGdb();
            // Road 1 ends at (50,0) on the river, road 2 crosses it at (50,20), and road 3 lies
            // apart. Road 3 is not reported, so lying apart is accepted under this relation.
            Layer(gdb, "ROAD", (Line(0, 0, 50, 0), new { ID = 1 }), (Line(0, 20, 100, 20), new { ID = 2 }), (Line(0, 80, 30, 80), new { ID = 3 }));
            Layer(gdb, "HYDL", (Line(50, -50, 50, 50), new { ID = 1 }));
            var faults = Run(gdb, "49A488CEE9BB46E487707BD517E7D957", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"HYDL\":\"\"}", 空间关系 = "TouchesDisjointIsRight", 检查缓冲距离 = -1.0, 过滤对象 = "{}", 过滤缓冲距离 = -1.0, 结果限制条数 = 500, 长度过滤 = -1.0
            }).Faults();
            // Road 1 ends on the river (touches), road 2 crosses it, road 3 is apart: only road 2 breaks the relation.
            Assert.Equal("图层ROAD中ID为2的要素未在图层HYDL中找到相关要素", Assert.Single(faults).Describe);
        }

        [Fact]
        public void LineCrossedOffItsVerticesIsReportedWhereMeetingAtVerticesIsRight()
        {
            var gdb = NewGdb();
            // Road 2 has a vertex at (50,20) on the river, whereas road 1 has vertices only at x 0
            // and x 100.
            Layer(gdb, "ROAD", (Line(0, 0, 100, 0), new { ID = 1 }), (Line(0, 20, 50, 20, 100, 20), new { ID = 2 }), (Line(0, 80, 30, 80), new { ID = 3 }));
            Layer(gdb, "HYDL", (Line(50, -50, 50, 50), new { ID = 1 }));
            var faults = Run(gdb, "49A488CEE9BB46E487707BD517E7D957", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"HYDL\":\"\"}", 空间关系 = "IntersectVertexNode", 检查缓冲距离 = -1.0, 过滤对象 = "{}", 过滤缓冲距离 = -1.0, 结果限制条数 = 500, 长度过滤 = -1.0
            }).Faults();
            // The river crosses road 1 between its vertices and road 2 at a vertex; road 3 is apart.
            Assert.Equal("层[ROAD]中ID为1的要素与相关要素未相交于节点", Assert.Single(faults).Describe);
        }

        [Fact]
        public void LinesOverlappingRelatedLinesAreReportedByTheGPOperator()
        {
            var gdb = NewGdb();
            // Road 1 and river 1 share the stretch from x 50 to 100 at y 0. Road 2 only crosses
            // river 2 at (10,80), which is not an overlap.
            Layer(gdb, "ROAD", (Line(0, 0, 100, 0), new { ID = 1 }), (Line(0, 80, 30, 80), new { ID = 2 }));
            Layer(gdb, "HYDL", (Line(50, 0, 150, 0), new { ID = 1 }), (Line(10, 60, 10, 100), new { ID = 2 }));
            var faults = Run(gdb, "b2396721b7cd4fd182dbf0912a113fde", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"HYDL\":\"\"}", 空间关系 = "NotOverlap", 检查缓冲距离 = -1.0, 过滤对象 = "{}", 过滤缓冲距离 = -1.0, 结果限制条数 = 500, 长度过滤 = -1.0
            }).Faults();
            Assert.Equal("图层[ROAD]要素1和图层[HYDL]要素1此处存在重叠。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void LineCrossedOffItsVerticesIsReportedByTheGPOperatorWhereMeetingAtVerticesIsRight()
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Line(0, 0, 100, 0), new { ID = 1 }), (Line(0, 20, 50, 20, 100, 20), new { ID = 2 }), (Line(0, 80, 30, 80), new { ID = 3 }));
            Layer(gdb, "HYDL", (Line(50, -50, 50, 50), new { ID = 1 }));
            // The data match the test above; only the operator and the form of its message differ.
            var faults = Run(gdb, "b2396721b7cd4fd182dbf0912a113fde", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"HYDL\":\"\"}", 空间关系 = "IntersectVertexNode", 检查缓冲距离 = -1.0, 过滤对象 = "{}", 过滤缓冲距离 = -1.0, 结果限制条数 = 500, 长度过滤 = -1.0
            }).Faults();
            // The river crosses road 1 between its vertices and road 2 at a vertex; road 3 is apart.
            Assert.Equal("图层[ROAD]要素1与图层[HYDL]要素没有相交于节点。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void LineOnlyPartlyAlongThePolygonBoundaryIsReported()
        {
            var gdb = NewGdb();
            // Road 1 lies wholly on the square's lower edge. Road 2 follows the upper edge from x
            // 5 to 10, then runs on to x 20 outside it. Road 3 lies apart and is not reported.
            Layer(gdb, "ROAD", (Line(0, 0, 10, 0), new { ID = 1 }), (Line(5, 10, 20, 10), new { ID = 2 }), (Line(50, 50, 60, 50), new { ID = 3 }));
            Layer(gdb, "LCA", (Sq(0, 0, 10), new { ID = 1 }));
            var faults = Run(gdb, "49ABA89E4C78466186BFFCA87BCA2A84", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"LCA\":\"\"}", 空间关系 = "BeWholeContainByAreaBoundaryDisjointIsRight", 检查缓冲距离 = -1.0,
                过滤对象 = "{}", 过滤缓冲距离 = -1.0, 结果限制条数 = 500, 面积或长度过滤 = -1.0
            }).Faults();
            Assert.Equal("层[ROAD]中ID为2的要素未被相关要素整体包含", Assert.Single(faults).Describe);
        }

        [Fact]
        public void LinesIntersectingButNotCrossingThePolygonAreReportedWhereCrossingIsRight()
        {
            var gdb = NewGdb();
            // Road 1 crosses the parcel, road 2 ends inside it, road 3 ends on its edge, road 4 lies inside it, road 5 is apart.
            Layer(gdb, "ROAD", (Line(-5, 5, 15, 5), new { ID = 1 }), (Line(-5, 2, 5, 2), new { ID = 2 }), (Line(10, 5, 20, 5), new { ID = 3 }),
                (Line(2, 2, 8, 8), new { ID = 4 }), (Line(50, 50, 60, 50), new { ID = 5 }));
            // Only road 1, which passes through the parcel, and road 5, which lies apart, are
            // expected to pass.
            Layer(gdb, "LCA", (Sq(0, 0, 10), new { ID = 1 }));
            var faults = Run(gdb, "49ABA89E4C78466186BFFCA87BCA2A84", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"LCA\":\"\"}", 空间关系 = "CrossDisjointIsRight", 检查缓冲距离 = -1.0,
                过滤对象 = "{}", 过滤缓冲距离 = -1.0, 结果限制条数 = 500, 面积或长度过滤 = -1.0
            }).Faults();
            Assert.Equal(new[] { "图层ROAD中ID为2的要素未在图层LCA中找到相关要素", "图层ROAD中ID为3的要素未在图层LCA中找到相关要素", "图层ROAD中ID为4的要素未在图层LCA中找到相关要素" },
                faults.Select(f => f.Describe).OrderBy(d => d));
        }

        [Fact]
        public void PolygonOnlyPartlyInsideTheRelatedPolygonIsReported()
        {
            var gdb = NewGdb();
            // The parcel spans 0 to 50. Building 1 lies inside it, building 2 spans x 45 to 55
            // across its edge at x 50, and building 3 lies apart.
            Layer(gdb, "BUILD", (Sq(10, 10, 10), new { ID = 1 }), (Sq(45, 10, 10), new { ID = 2 }), (Sq(100, 100, 10), new { ID = 3 }));
            Layer(gdb, "LCA", (Sq(0, 0, 50), new { ID = 1 }));
            var faults = Run(gdb, "ce18e74920854ecb8104feec26225893", new
            {
                检查对象 = "{\"BUILD\":\"\"}", 相关对象 = "{\"LCA\":\"\"}", 空间关系 = "BeWholeContainsDisjointIsRight", 过滤对象 = "{}", 过滤缓冲值 = -1.0,
                面积过滤 = -1.0, 面容忍宽度 = -1.0, 结果限制条数 = 500
            }).Faults();
            Assert.Equal("层[BUILD]中ID为2的要素未被相关要素整体包含", Assert.Single(faults).Describe);
        }

        [Fact]
        public void PolygonWhollyInsideTheRelatedPolygonMeetsItsInterior()
        {
            var gdb = NewGdb();
            // The same data as the test above: buildings 1 and 2 both reach the parcel's interior,
            // and only building 3 does not.
            Layer(gdb, "BUILD", (Sq(10, 10, 10), new { ID = 1 }), (Sq(45, 10, 10), new { ID = 2 }), (Sq(100, 100, 10), new { ID = 3 }));
            Layer(gdb, "LCA", (Sq(0, 0, 50), new { ID = 1 }));
            var faults = Run(gdb, "ce18e74920854ecb8104feec26225893", new
            {
                检查对象 = "{\"BUILD\":\"\"}", 相关对象 = "{\"LCA\":\"\"}", 空间关系 = "IntersectNoBoundary", 过滤对象 = "{}", 过滤缓冲值 = -1.0,
                面积过滤 = -1.0, 面容忍宽度 = -1.0, 结果限制条数 = 500
            }).Faults();
            // Only the feature number is pinned down, not the full message.
            Assert.Contains("ID为3", Assert.Single(faults).Describe);
        }
    }
}
