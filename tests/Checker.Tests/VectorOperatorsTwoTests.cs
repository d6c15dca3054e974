/*
 * Runs vector check operators end to end against small data sets built in memory. Most tests write
 * line, point or polygon layers into a database from NewGdb, call Run with an operator id and an
 * anonymous object of rule parameters, and assert on the results that come back. Coordinates are
 * written as small offsets, and the Line, Pt and Sq helpers shift them by X and Y. Most assertions
 * read faults, but some operators record their findings as warnings, which are picked out by the
 * Of extension at the end. Two tests also register a second database as special data before
 * running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using NetTopologySuite.Geometries;
using Xunit;
using static Checker.Tests.Checker;

namespace Checker.Tests
{
    /// <summary>Vector check operators, part two (120 to 140): each rule run by the checker on data written here.</summary>
    public class VectorOperatorsTwoTests
    {
        /// <summary>
        /// Offsets added to every coordinate the helpers build, so each shape is written as small
        /// numbers relative to (X, Y).
        /// </summary>
        const double X = 500000, Y = 3000000;

        /// <summary>
        /// Reads the arguments as flat x,y pairs: Line(500, 500, 995, 500) gives (500500, 3000500)
        /// and (500995, 3000500). The pair count uses integer division, so an odd trailing value is
        /// dropped.
        /// </summary>
        static LineString Line(params double[] xy) =>
            Geo.CreateLineString(Enumerable.Range(0, xy.Length / 2).Select(i => new Coordinate(X + xy[2 * i], Y + xy[2 * i + 1])).ToArray());

        static Point Pt(double x, double y) => Geo.CreatePoint(new Coordinate(X + x, Y + y));

        /// <summary>
        /// Passes w to Box for both sides, giving a square after the same X and Y shift as Line and
        /// Pt.
        /// </summary>
        static Polygon Sq(double x, double y, double w) => Box(X + x, Y + y, w, w);

        [Fact]
        public void ALineEndingJustShortOfTheBoundaryIsReported()
        {
            var gdb = NewGdb();
            Layer(gdb, "BOUND", (Sq(0, 0, 1000), new { ID = 1 }));
            // Road 1 stops at x 995, five units short of the square's edge at 1000 and inside the
            // threshold of 10. Road 2 reaches 1000. Road 3 stops 400 away, well past the
            // threshold, so only road 1 is expected to be reported.
            Layer(gdb, "ROAD", (Line(500, 500, 995, 500), new { ID = 1 }), (Line(500, 300, 1000, 300), new { ID = 2 }), (Line(400, 400, 600, 400), new { ID = 3 }));
            var faults = Run(gdb, "6be2fd7314684d19a2442f0ea58034df", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 边界缓冲距离 = 0.01, 线未到边界阈值 = 10.0, 是否使用边界 = true,
                边界来源类型 = "BoundaryFromCheckData", 边界对象 = "{\"BOUND\":\"\"}"
            }).Faults();
            Assert.Single(faults);
            Assert.Contains("ROAD", faults[0].Describe);
        }

        [Fact]
        public void AnAreaWithANarrowNeckIsReported()
        {
            var gdb = NewGdb();
            // The flat list is grouped by index / 2, so each pair becomes one coordinate, x first.
            // The ring traces two 20-wide blocks joined by a bar from x 20 to 30 and y 9 to 11.
            // That bar is 2 wide, under the limit of 5.
            var neck = Geo.CreatePolygon(new[] { 0, 0, 0, 20, 20, 20, 20, 11, 30, 11, 30, 20, 50, 20, 50, 0, 30, 0, 30, 9, 20, 9, 20, 0, 0, 0 }
                .Select((v, i) => (v, i)).GroupBy(p => p.i / 2).Select(g => new Coordinate(X + g.First().v, Y + g.Last().v)).ToArray());
            Layer(gdb, "PARCEL", (neck, new { ID = 1 }), (Sq(100, 0, 20), new { ID = 2 }));
            var faults = Run(gdb, "e3bb878cd6b74da8a2ce834a947a8757", new { 检查对象 = "{\"PARCEL\":\"\"}", 允许最小的宽度 = 5.0 }).Faults();
            Assert.Single(faults);
            Assert.Contains("ID为1)", faults[0].Describe);
        }

        [Fact]
        public void AThinAreaBesideANeckAndNoSoundPartOfAMultipartAreaAreReported()
        {
            var gdb = NewGdb();
            // The neck splits one area in two while the thin strip vanishes, so the part counts add up as before.
            Layer(gdb, "PARCEL", (Sq(0, 0, 20).Union(Box(X + 20, Y + 9, 10, 2)).Union(Sq(30, 0, 20)), new { ID = 1 }), (Box(X + 100, Y, 40, 2), new { ID = 2 }));
            // Both parts of the lake are 20 wide, so neither is narrow. The expected list holds
            // only the two parcels.
            Layer(gdb, "LAKE", (Geo.CreateMultiPolygon(new[] { Sq(0, 0, 20), Sq(40, 0, 20) }), new { ID = 1 }));
            var faults = Run(gdb, "e3bb878cd6b74da8a2ce834a947a8757", new { 检查对象 = "{\"PARCEL\":\"\",\"LAKE\":\"\"}", 允许最小的宽度 = 5.0 }).Faults();
            Assert.Equal(new[] { "PARCEL中ID为1)的要素边与边的局部宽度小于5", "PARCEL中ID为2)的要素边与边的局部宽度小于5" }, faults.Select(f => f.Describe).OrderBy(d => d));
        }

        [Fact]
        public void AFeatureOfTwoPartsIsReportedAndOneWithAHoleIsNot()
        {
            var gdb = NewGdb();
            var two = Geo.CreateMultiPolygon(new[] { Sq(0, 0, 10), Sq(20, 0, 10) });
            // The 4 by 4 hole lies wholly inside the 10-wide square, giving one polygon with an
            // inner ring rather than two parts.
            var holed = Geo.CreatePolygon(Sq(40, 0, 10).Shell, new[] { Sq(43, 3, 4).Shell });
            Layer(gdb, "LAKE", (two, new { ID = 1 }), (holed, new { ID = 2 }), (Sq(60, 0, 10), new { ID = 3 }));
            // This operator's findings are read as warnings, not faults. Of filters them by result
            // type.
            var warnings = Run(gdb, "EA95272F49374FCEAE746CC8BA7033A1", new { 检查对象 = "{\"LAKE\":\"\"}", 是否使用边界 = false }).Of(EnumResultType.Warning);
            Assert.Single(warnings);
            Assert.Contains("复合要素", warnings[0].Describe);
        }

        [Fact]
        public void WithNoLayerNamedEveryLayerIsCheckedForFeaturesOfTwoParts()
        {
            var gdb = NewGdb();
            Layer(gdb, "LAKE", (Geo.CreateMultiPolygon(new[] { Sq(0, 0, 10), Sq(20, 0, 10) }), new { ID = 1 }), (Sq(60, 0, 10), new { ID = 2 }));
            // An empty JSON object for the check target means no layer is named, and the LAKE
            // layer is still checked.
            var warnings = Run(gdb, "EA95272F49374FCEAE746CC8BA7033A1", new { 检查对象 = "{}", 是否使用边界 = false }).Of(EnumResultType.Warning);
            Assert.Contains("LAKE", Assert.Single(warnings).Describe);
        }

        [Fact]
        public void ALineWithMoreNodesThanAllowedIsReported()
        {
            var gdb = NewGdb();
            // Road 1 has five coordinates, above the limit of 3. Road 2 has exactly three and is
            // expected to pass, so a count equal to the limit is allowed.
            Layer(gdb, "ROAD", (Line(0, 0, 1, 1, 2, 0, 3, 1, 4, 0), new { ID = 1 }), (Line(0, 10, 5, 10, 9, 10), new { ID = 2 }));
            var faults = Run(gdb, "9C922B8E47B6453DBD9A5AF56B6B50FF", new { 检查对象 = "{\"ROAD\":\"\"}", 节点数 = 3.0 }).Faults();
            Assert.Single(faults);
            Assert.Contains("节点数(5)", faults[0].Describe);
        }

        [Fact]
        public void PointsNotInsideAnAreaAreReportedThoseOnItsEdgeToo()
        {
            var gdb = NewGdb();
            Layer(gdb, "LAKE", (Sq(0, 0, 100), new { ID = 1 }));
            // Buoy 1 is inside the 100-wide lake, buoy 2 sits on its right edge at x 100, and buoy
            // 3 is outside at x 150.
            Layer(gdb, "BUOY", (Pt(50, 50), new { ID = 1 }), (Pt(100, 50), new { ID = 2 }), (Pt(150, 50), new { ID = 3 }));
            var faults = Run(gdb, "EF9CFB5D23274C929BE9AAC99F348561", new
            {
                检查对象 = "{\"BUOY\":\"\"}", 相关对象 = "{\"LAKE\":\"\"}", 空间关系 = "IntersectInner", 检查缓冲值 = -1.0,
                过滤对象 = "{}", 过滤缓冲值 = -1.0, 结果限制条数 = 500, 面积过滤 = -1.0
            }).Faults();
            // Takes the single character after the three-character "ID为" marker. This works only
            // because every ID here is one digit.
            Assert.Equal(new[] { "2", "3" }, faults.Select(f => f.Describe.Substring(f.Describe.IndexOf("ID为") + 3, 1)).OrderBy(v => v));
        }

        [Fact]
        public void AnElevationAboveTheNextContourIsReported()
        {
            var gdb = NewGdb();
            // Contours lie at y 0, 10 and 20 with heights 100, 105 and 110. Both spots sit at y 4,
            // between the first two. 102 fits that interval; 108 goes above the 105 contour and is
            // the one expected.
            Layer(gdb, "CONTOUR", (Line(0, 0, 100, 0), new { ELEV = 100.0 }), (Line(0, 10, 100, 10), new { ELEV = 105.0 }), (Line(0, 20, 100, 20), new { ELEV = 110.0 }));
            Layer(gdb, "SPOT", (Pt(50, 4), new { H = 102.0 }), (Pt(30, 4), new { H = 108.0 }));
            var warnings = Run(gdb, "04b5b3533e7144b5b384ae3119766c8a", new
            {
                高程点对象 = "{\"SPOT\":\"\"}", 高程点高程值字段 = "H", 等高线对象 = "{\"CONTOUR\":\"\"}", 等高线高程值字段 = "ELEV", 搜索半径 = 30.0, 是否允许点线同高 = false
            }).Of(EnumResultType.Warning);
            Assert.Single(warnings);
            Assert.Contains("108", warnings[0].Describe);
        }

        [Fact]
        public void AnElevationOnTheContourPassesOnlyWhenEqualHeightsAreAllowed()
        {
            var gdb = NewGdb();
            Layer(gdb, "CONTOUR", (Line(0, 0, 100, 0), new { ELEV = 100.0 }), (Line(0, 10, 100, 10), new { ELEV = 105.0 }));
            Layer(gdb, "SPOT", (Pt(50, 4), new { H = 100.0 }));
            // The same data is run twice, changing only the flag that allows a spot to equal a
            // contour's height. A spot of 100 on the 100 contour is reported with the interval
            // (100,105) only when that flag is off.
            var strict = Run(gdb, "04b5b3533e7144b5b384ae3119766c8a", new
            {
                高程点对象 = "{\"SPOT\":\"\"}", 高程点高程值字段 = "H", 等高线对象 = "{\"CONTOUR\":\"\"}", 等高线高程值字段 = "ELEV", 搜索半径 = 30.0, 是否允许点线同高 = false
            }).Of(EnumResultType.Warning);
            var allowed = Run(gdb, "04b5b3533e7144b5b384ae3119766c8a", new
            {
                高程点对象 = "{\"SPOT\":\"\"}", 高程点高程值字段 = "H", 等高线对象 = "{\"CONTOUR\":\"\"}", 等高线高程值字段 = "ELEV", 搜索半径 = 30.0, 是否允许点线同高 = true
            }).Of(EnumResultType.Warning);
            Assert.Contains("(100,105)", Assert.Single(strict).Describe);
            Assert.Empty(allowed);
        }

        [Theory]
        [InlineData("ab24611cdd5f49d0bd101135cf73383a")]
        [InlineData("00ebc2f1057543abaddcce0884efc6f9")]
        public void TheGeoprocessingRelationsReportAMissingLayer(string operatorId)
        {
            var gdb = NewGdb();
            Layer(gdb, "LAKE", (Sq(0, 0, 100), new { ID = 1 }));
            // No BUOY layer is ever written, so the single result is the missing-layer message
            // rather than any spatial finding.
            var results = Run(gdb, operatorId, new { 检查对象 = "{\"BUOY\":\"\"}", 相关对象 = "{\"LAKE\":\"\"}" });
            Assert.Equal("图层BUOY打开异常或图层缺失。", Assert.Single(results).Describe);
        }

        [Fact]
        public void APointOffEveryLineIsReported()
        {
            var gdb = NewGdb();
            Layer(gdb, "RIVER", (Line(0, 0, 100, 0), new { ID = 1 }));
            // Gauge 1 lies on the river. Gauge 2 is 5 units away, outside the 0.5 buffer, and is
            // the one expected.
            Layer(gdb, "GAUGE", (Pt(50, 0), new { ID = 1 }), (Pt(50, 5), new { ID = 2 }));
            var faults = Run(gdb, "7f0b25a4327f462ebc6e8375b8e6effd", new
            {
                检查对象 = "{\"GAUGE\":\"\"}", 相关对象 = "{\"RIVER\":\"\"}", 空间关系 = "Overlap", 检查缓冲值 = 0.5,
                点与线节点是否对应 = false, 过滤对象 = "{}", 过滤缓冲值 = -1.0, 结果限制条数 = 500, 长度过滤 = -1.0
            }).Faults();
            Assert.Contains("ID为2的", Assert.Single(faults).Describe);
        }

        [Fact]
        public void APointOffTheLineNodesIsReportedInTheDefaultBeIncludedMode()
        {
            var gdb = NewGdb();
            // The river's nodes are at x 0, 50 and 100. Gauge 1 at 50 sits on a node. Gauge 2 at
            // 20 lies on the line but between nodes.
            Layer(gdb, "RIVER", (Line(0, 0, 50, 0, 100, 0), new { ID = 1 }));
            Layer(gdb, "GAUGE", (Pt(50, 0), new { ID = 1 }), (Pt(20, 0), new { ID = 2 }));
            var faults = Run(gdb, "7f0b25a4327f462ebc6e8375b8e6effd", new
            {
                检查对象 = "{\"GAUGE\":\"\"}", 相关对象 = "{\"RIVER\":\"\"}", 空间关系 = "Overlap", 检查缓冲值 = 0.5, 点与线节点是否对应 = true,
                节点范围 = "AllNodes", 点与节点对应关系 = "BeIncludedCorrespondence", 过滤对象 = "{}", 过滤缓冲值 = -1.0, 结果限制条数 = 500, 长度过滤 = -1.0
            }).Faults();
            // Each check point must lie on a node, as with the related layer empty, where every point is reported.
            Assert.Equal("图层GAUGE中ID为2的要素未在图层RIVER中找到相关要素节点", Assert.Single(faults).Describe);
        }

        [Fact]
        public void OverlappingPointsWithTheSameCodeAreReported()
        {
            var gdb = NewGdb();
            // The first two wells are 0.005 apart, under the 0.01 threshold, and share code A. The
            // pair at x 100 is just as close but differs in CODE. The well at 50 is alone. One
            // fault is therefore expected.
            Layer(gdb, "WELL", (Pt(0, 0), new { CODE = "A" }), (Pt(0.005, 0), new { CODE = "A" }), (Pt(50, 0), new { CODE = "A" }),
                (Pt(100, 0), new { CODE = "A" }), (Pt(100, 0.005), new { CODE = "B" }));
            var faults = Run(gdb, "5190e8e58e644175935f7f0c6e791b31", new { 检查对象 = "{\"WELL\":\"\"}", 点重叠阈值 = 0.01, 是否对比字段 = true, 检查字段 = "CODE", 忽略字段 = "" }).Faults();
            Assert.Single(faults);
            Assert.Contains("点重叠", faults[0].Describe);
        }

        [Fact]
        public void PointsWithoutTheirCounterpartAreReportedOnBothSides()
        {
            var gdb = NewGdb();
            // School 1 and gate 1 coincide. School 2 at 100 and gate 2 at 200 have no partner
            // within the buffer of 1. With full correspondence, one fault is expected on each
            // layer.
            Layer(gdb, "SCHOOL", (Pt(0, 0), new { ID = 1 }), (Pt(100, 0), new { ID = 2 }));
            Layer(gdb, "GATE", (Pt(0, 0), new { ID = 1 }), (Pt(200, 0), new { ID = 2 }));
            var faults = Run(gdb, "7D8DD6ED2111444C82A7DC1BD6D45AFA", new
            {
                检查对象 = "{\"SCHOOL\":\"\"}", 相关对象 = "{\"GATE\":\"\"}", 空间关系 = "Overlap", 点点对应关系 = "FullyCorrespondence", 检查缓冲值 = 1.0,
                过滤对象 = "{}", 过滤缓冲值 = -1.0, 结果限制条数 = 500
            }).Faults();
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe.Contains("SCHOOL"));
            Assert.Contains(faults, f => f.Describe.Contains("GATE"));
        }

        [Fact]
        public void ANodeJoiningJustTwoLikeLinesIsAPseudoNode()
        {
            var gdb = NewGdb();
            // Four groups are set out. At x 10, two code A lines meet head to tail, which is the
            // expected pseudo node. At x 40, three lines meet. At x 70, the codes differ. At x
            // 100, both lines end at the shared point, and direction is being checked. Only the
            // first group is expected to count.
            Layer(gdb, "ROAD", (Line(0, 0, 10, 0), new { CODE = "A" }), (Line(10, 0, 20, 0), new { CODE = "A" }),
                (Line(30, 0, 40, 0), new { CODE = "A" }), (Line(40, 0, 50, 0), new { CODE = "A" }), (Line(40, 0, 40, 10), new { CODE = "A" }),
                (Line(60, 0, 70, 0), new { CODE = "A" }), (Line(70, 0, 80, 0), new { CODE = "B" }),
                (Line(90, 0, 100, 0), new { CODE = "A" }), (Line(110, 0, 100, 0), new { CODE = "A" }));
            var faults = Run(gdb, "53b3ac5b6d104abf8bd489759d68cc91", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 节点距离阈值 = 0.01, 是否判断方向 = true, 检查字段 = "CODE", 忽略字段 = "", 相关对象 = "{}", 是否边界过滤 = false
            }).Faults();
            Assert.Single(faults);
            Assert.Contains("伪节点", faults[0].Describe);
        }

        [Fact]
        public void APseudoNodeWithALineOutsideTheCheckFilterIsReportedWhicheverLineComesFirst()
        {
            var gdb = NewGdb();
            // The KIND = 1 filter selects only the second line, while the line it meets at x 10 is
            // listed first and falls outside the filter. The pseudo node is still expected.
            Layer(gdb, "ROAD", (Line(0, 0, 10, 0), new { KIND = 2, NAME = "A" }), (Line(10, 0, 20, 0), new { KIND = 1, NAME = "A" }));
            var faults = Run(gdb, "53b3ac5b6d104abf8bd489759d68cc91", new
            {
                检查对象 = "{\"ROAD\":\"KIND = 1\"}", 节点距离阈值 = 0.01, 是否判断方向 = false, 检查字段 = "NAME", 忽略字段 = "", 相关对象 = "{}", 是否边界过滤 = false
            }).Faults();
            Assert.Contains("伪节点", Assert.Single(faults).Describe);
        }

        [Fact]
        public void TwoLikeFeaturesInTheSamePlaceAreRepeats()
        {
            var gdb = NewGdb();
            // The two squares named a at the origin form the expected repeat. The test expects one
            // fault, so the square named b at the same place and the a square at x 20 add none.
            Layer(gdb, "PARCEL", (Sq(0, 0, 10), new { NAME = "a" }), (Sq(0, 0, 10), new { NAME = "a" }), (Sq(0, 0, 10), new { NAME = "b" }), (Sq(20, 0, 10), new { NAME = "a" }));
            var faults = Run(gdb, "ed3157fbdf2a4875aeec07f527473b99", new { 检查对象 = "{\"PARCEL\":\"\"}", 待比较的属性字段名称 = "", 忽略属性字段名称 = "" }).Faults();
            Assert.Single(faults);
            Assert.Contains("重复要素", faults[0].Describe);
        }

        [Fact]
        public void RepeatsOfEachRuleHandedToOneExecuteAreReported()
        {
            var gdb = NewGdb();
            Layer(gdb, "PARCEL", (Sq(0, 0, 10), new { NAME = "a" }), (Sq(0, 0, 10), new { NAME = "a" }));
            var rule = new { 检查对象 = "{\"PARCEL\":\"\"}", 待比较的属性字段名称 = "", 忽略属性字段名称 = "" };
            // RunRules hands the same rule twice to one run. Each rule's result list must carry
            // its own single repeat fault.
            var results = CommonOperatorsTests.RunRules(gdb, "ed3157fbdf2a4875aeec07f527473b99", rule, rule);
            Assert.All(results, r => Assert.Contains("重复要素", Assert.Single(r.Faults()).Describe));
        }

        [Fact]
        public void AHoleTooCloseToTheOuterRingIsReported()
        {
            var gdb = NewGdb();
            // The close hole starts at x 0.5, half a unit from the outer ring at 0 and under the
            // limit of 1. The far hole is 40 units from every side. Lake 3 has no hole.
            var close = Geo.CreatePolygon(Sq(0, 0, 100).Shell, new[] { Sq(0.5, 40, 20).Shell });
            var far = Geo.CreatePolygon(Sq(200, 0, 100).Shell, new[] { Sq(240, 40, 20).Shell });
            Layer(gdb, "LAKE", (close, new { ID = 1 }), (far, new { ID = 2 }), (Sq(400, 0, 100), new { ID = 3 }));
            var faults = Run(gdb, "f710a0bd21d6410bb51b6078044156a5", new { 检查对象 = "{\"LAKE\":\"\"}", 内外环距离限差 = 1.0 }).Faults();
            Assert.Single(faults);
            Assert.Contains("粘连", faults[0].Describe);
        }

        [Fact]
        public void AHoleTouchingTheOuterRingIsReportedAtTheDefaultLimit()
        {
            var gdb = NewGdb();
            // The hole is a triangle built from Line coordinates, so it carries the same shift.
            // Its corner at (0, 50) lies on the outer ring's left edge, a distance of zero.
            var touching = Geo.CreatePolygon(Sq(0, 0, 100).Shell, new[] { Geo.CreateLinearRing(Line(0, 50, 20, 60, 20, 40, 0, 50).Coordinates) });
            Layer(gdb, "LAKE", (touching, new { ID = 1 }), (Sq(200, 0, 100), new { ID = 2 }));
            var faults = Run(gdb, "f710a0bd21d6410bb51b6078044156a5", new { 检查对象 = "{\"LAKE\":\"\"}", 内外环距离限差 = 0.0 }).Faults();
            Assert.Contains("[1]", Assert.Single(faults).Describe);
        }

        [Fact]
        public void TwoRiversFlowingIntoEachOtherAreReported()
        {
            var gdb = NewGdb();
            // Rivers 1 and 2 run head to tail through x 10. Rivers 3 and 4 both end at x 40,
            // flowing into each other, which is the one warning expected.
            Layer(gdb, "RIVER", (Line(0, 0, 10, 0), new { ID = 1 }), (Line(10, 0, 20, 0), new { ID = 2 }),
                (Line(30, 0, 40, 0), new { ID = 3 }), (Line(50, 0, 40, 0), new { ID = 4 }));
            var warnings = Run(gdb, "F356D1F9C2364EC7A317B886B7EA42B2", new { 检查对象 = "{\"RIVER\":\"\"}", 是否使用边界 = false }).Of(EnumResultType.Warning);
            Assert.Single(warnings);
            Assert.Contains("河流方向异常", warnings[0].Describe);
        }

        [Fact]
        public void NearbyFeaturesOfOneNameAreReported()
        {
            var gdb = NewGdb();
            // The two X villages are 50 apart, inside the 0 to 100 range. The two Y villages are
            // about 1000 apart. The pair named -9999 is only 5 apart but carries the ignored
            // value. Only X is expected.
            Layer(gdb, "VILLAGE", (Pt(0, 0), new { NAME = "X" }), (Pt(50, 0), new { NAME = "X" }), (Pt(0, 10), new { NAME = "Y" }),
                (Pt(1000, 0), new { NAME = "Y" }), (Pt(0, 20), new { NAME = "-9999" }), (Pt(5, 20), new { NAME = "-9999" }));
            var faults = Run(gdb, "82442781b76d3edd2a2fc459dc167e40", new
            {
                检查对象 = "{\"VILLAGE\":\"\"}", 同名字段名称 = "NAME", 是否检查距离 = true, 最小距离容差 = 0.0, 最大距离容差 = 100.0, 是否合并层检查 = false,
                忽略属性值 = "-9999", 算法类型 = "AttributeGroup", 筛选字段名称 = "", 属性值过滤关键词 = "", 是否检查同图层内同名要素 = true
            }).Faults();
            Assert.Single(faults);
            Assert.Contains("'X'", faults[0].Describe);
        }

        [Fact]
        public void NearbyLinesWhoseNameEndsWithAnotherAreReported()
        {
            var gdb = NewGdb();
            // With the contain algorithm, the longer name ends with the shorter one and the lines
            // are 20 apart. The fault is expected to cite the longer name.
            Layer(gdb, "ROAD", (Line(0, 0, 10, 0), new { NAME = "中山路" }), (Line(0, 20, 10, 20), new { NAME = "北中山路" }));
            var faults = Run(gdb, "82442781b76d3edd2a2fc459dc167e40", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 同名字段名称 = "NAME", 是否检查距离 = true, 最小距离容差 = 0.0, 最大距离容差 = 100.0, 是否合并层检查 = false,
                忽略属性值 = "-9999", 算法类型 = "AttributeContain", 筛选字段名称 = "", 属性值过滤关键词 = "", 是否检查同图层内同名要素 = true
            }).Faults();
            Assert.Contains("'北中山路'", Assert.Single(faults).Describe);
        }

        [Fact]
        public void AValueDifferingFromTheSpecialDataInTheSamePlaceIsReported()
        {
            var gdb = NewGdb();
            Layer(gdb, "POI", (Pt(0, 0), new { NAME = "学校" }), (Pt(100, 0), new { NAME = "医院" }), (Pt(300, 0), new { NAME = "车站" }));
            var special = NewGdb();
            // The special layer matches the school at 0.2 units and has a different name at the
            // hospital's place. Its station sits 100 units from the POI station, beyond every 1.0
            // threshold, so only the hospital is expected.
            Layer(special, "STD", (Pt(0, 0.2), new { MC = "学校" }), (Pt(100, 0.2), new { MC = "诊所" }), (Pt(200, 0), new { MC = "车站" }));
            new AppInfo(EnumProjectType.DLG);
            DbTool.UpdateServerDb();
            // A fresh Guid in the name gives each run its own dictionary entry. The rule's
            // special-data key then names that entry, with the STD layer inside it.
            var name = "专题" + Guid.NewGuid().ToString("N");
            new DictionaryManager().Insert(new CheckDictionary { Id = Guid.NewGuid().ToString("N"), Category = "专题资料", Name = name, Content = special });
            var faults = Run(gdb, "7DB690EA07ED4DDF928AD26B395905DE", new
            {
                检查对象 = "{\"POI\":\"\"}", 专题资料对象 = "{\"" + name + "\":{\"STD\":\"\"}}", 检查字段 = "NAME=MC", 交叉位置判断阈值 = 1.0,
                平行位置判断阈值 = 1.0, 重叠比例阈值 = 1.0, 错误过滤阈值 = 0.0, 属性值匹配方式 = "Precise"
            }).Faults();
            Assert.Contains("医院", Assert.Single(faults).Describe);
        }

        [Fact]
        public void AreasMeetingTheSpecialDataAtOneCornerStillGetChecked()
        {
            var gdb = NewGdb();
            Layer(gdb, "LCA", (Sq(0, 0, 10), new { NAME = "林地" }), (Sq(100, 0, 10), new { NAME = "耕地" }));
            var special = NewGdb();
            // The first parcel meets a special area only at its corner (10, 10); the second lies on one of another name.
            Layer(special, "STD", (Sq(10, 10, 10), new { MC = "草地" }), (Sq(100, 0, 10), new { MC = "园地" }));
            new AppInfo(EnumProjectType.DLG);
            DbTool.UpdateServerDb();
            var name = "专题" + Guid.NewGuid().ToString("N");
            new DictionaryManager().Insert(new CheckDictionary { Id = Guid.NewGuid().ToString("N"), Category = "专题资料", Name = name, Content = special });
            var faults = Run(gdb, "7DB690EA07ED4DDF928AD26B395905DE", new
            {
                检查对象 = "{\"LCA\":\"\"}", 专题资料对象 = "{\"" + name + "\":{\"STD\":\"\"}}", 检查字段 = "NAME=MC", 交叉位置判断阈值 = 1.0,
                平行位置判断阈值 = 1.0, 重叠比例阈值 = 1.0, 错误过滤阈值 = 0.0, 属性值匹配方式 = "Precise"
            }).Faults();
            // Only the second parcel is expected. The first touches special data only at a point
            // and produces no fault.
            Assert.Contains("耕地", Assert.Single(faults).Describe);
        }

        [Fact]
        public void AMissingNameFieldIsReportedNotChecked()
        {
            var gdb = NewGdb();
            // The points carry MC, but the rule asks for a NAME field.
            Layer(gdb, "VILLAGE", (Pt(0, 0), new { MC = "X" }), (Pt(5, 0), new { MC = "X" }));
            var results = Run(gdb, "82442781b76d3edd2a2fc459dc167e40", new
            {
                检查对象 = "{\"VILLAGE\":\"\"}", 同名字段名称 = "NAME", 是否检查距离 = false, 最小距离容差 = 0.0, 最大距离容差 = 100.0, 是否合并层检查 = false,
                忽略属性值 = "-9999", 算法类型 = "AttributeGroup", 筛选字段名称 = "", 属性值过滤关键词 = "", 是否检查同图层内同名要素 = true
            });
            // No fault comes back. Instead, a result whose text reports that field NAME does not
            // exist is expected among the results.
            Assert.Empty(results.Faults());
            Assert.Contains(results, r => r.Describe.Contains("字段NAME不存在"));
        }
    }

    /// <summary>
    /// Holds the result-type filter used by the tests whose operators report through warnings.
    /// </summary>
    static class VectorOperatorsTwoResults
    {
        /// <summary>The results of one kind: some operators record their findings as warnings.</summary>
        public static List<CheckResult> Of(this List<CheckResult> results, EnumResultType type) =>
            results.Where(r => r.ResultType == type).ToList();
    }
}
