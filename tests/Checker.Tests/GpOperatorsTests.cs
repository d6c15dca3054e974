/*
 * Runs the geoprocessing operators through Checker.Run on small layers placed near easting 500000
 * and northing 3000000, and compares the exact fault descriptions they store. These operators
 * locate their Python scripts from the program path. So each test instance points the Mono
 * runtime's main arguments at the test assembly in bin/, and its Dispose puts the original
 * arguments back. Helpers build offset points, lines and squares, geodatabase folders with chosen
 * names, name mapping files, and Excel configuration sheets written with NPOI. Where several
 * faults are expected, descriptions are sorted before comparison so the assertion does not depend
 * on storage order.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using NetTopologySuite.Geometries;
using Xunit;
using static Checker.Tests.Checker;

namespace Checker.Tests
{
    /// <summary>
    /// The geoprocessing operators and branches that run the ArcGIS Python scripts (bin/AutoBase/Python, through the
    /// arcpy stand-in): each rule run by the checker on data written here.
    /// </summary>
    public class GpOperatorsTests : IDisposable
    {
        /// <summary>
        /// Resolved through __Internal, that is from the running Mono process itself rather than
        /// from a separate library.
        /// </summary>
        [DllImport("__Internal")]
        static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>
        /// Field initializers run before the constructor body, so this captures the original
        /// command line before the constructor replaces it; Dispose restores from it.
        /// </summary>
        readonly string[] _args = Environment.GetCommandLineArgs();

        /// <summary>
        /// PythonGP finds the scripts beside the program (Application.ExecutablePath): under dotnet test that is the
        /// test host, so the program path is set to the test assembly in bin/, where ar.exe sits, and restored after.
        /// </summary>
        public GpOperatorsTests() => mono_runtime_set_main_args(1, new[] { Path.Combine(Bin, "Checker.Tests.dll") });

        /// <summary>
        /// xUnit creates a class instance per test and disposes it afterwards, so every test gets
        /// both the override and the restore.
        /// </summary>
        public void Dispose() => mono_runtime_set_main_args(_args.Length, _args);

        /// <summary>
        /// All test geometry is offset into the Prj zone; for example, C(10, 0) is (500010,
        /// 3000000).
        /// </summary>
        static Coordinate C(double x, double y) => new Coordinate(500000 + x, 3000000 + y);
        static Point Pt(double x, double y) => Geo.CreatePoint(C(x, y));
        /// <summary>
        /// Takes flat x,y pairs. Line(0, 0, 50, 0, 100, 0) gives a three-vertex line from (500000,
        /// 3000000) to (500100, 3000000), and an odd trailing value is dropped by the integer
        /// halving.
        /// </summary>
        static LineString Line(params double[] xy) => Geo.CreateLineString(Enumerable.Range(0, xy.Length / 2).Select(i => C(xy[2 * i], xy[2 * i + 1])).ToArray());
        /// <summary>
        /// Square of side s whose lower-left corner is at offset (x, y).
        /// </summary>
        static Polygon Sq(double x, double y, double s) => Box(500000 + x, 3000000 + y, s, s);

        /// <summary>A new empty geodatabase folder of the given name (operators read region codes and years from it).</summary>
        static string Gdb(string name)
        {
            // Placed beside a fresh NewGdb folder, so the given name, not data.gdb, is the folder
            // the operator sees.
            var dir = Path.Combine(Path.GetDirectoryName(NewGdb()), name + ".gdb");
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A name mapping file ([{Name, Value}]) beside the geodatabase.</summary>
        static string Mapping(string gdb, string name, string value)
        {
            var file = Path.Combine(Path.GetDirectoryName(gdb), "map.json");
            // The name and value go into the JSON text exactly as given, so tests pass plain codes
            // and folder names.
            File.WriteAllText(file, "[{\"Name\":\"" + name + "\",\"Value\":\"" + value + "\"}]");
            return file;
        }

        [Fact]
        public void PointsWithoutTheirCounterpartAreReportedByPointPointRelationGP()
        {
            var gdb = NewGdb();
            Layer(gdb, "A", (Pt(0, 0), new { ID = 1 }), (Pt(10, 0), new { ID = 2 }));
            Layer(gdb, "B", (Pt(0, 0), new { ID = 1 }), (Pt(30, 0), new { ID = 2 }));
            // A has IDs 1 and 2 at x 0 and 10; B has 1 and 2 at x 0 and 30. Only the points at x 0
            // coincide, so ID 2 is reported once from each side.
            var faults = Run(gdb, "e70915b1223649a7841ac12395ca6d5c", new
            {
                检查对象 = "{\"A\":\"\"}", 相关对象 = "{\"B\":\"\"}", 空间关系 = "Overlap", 点点对应关系 = "FullyCorrespondence",
                检查缓冲值 = -1.0, 过滤对象 = "{}", 过滤缓冲值 = -1.0, 结果限制条数 = 500
            }).Faults();
            Assert.Equal(new[] { "检查对象A中ID为2的要素未在相关对象B中找到相关要素", "相关对象B中ID为2的要素未在检查对象A中找到相关要素" },
                faults.Select(f => f.Describe).OrderBy(d => d));
        }

        [Fact]
        public void AFailingScriptIsReportedByPointPointRelationGP()
        {
            var gdb = NewGdb();
            Layer(gdb, "A", (Pt(0, 0), new { ID = 1 }));
            Layer(gdb, "B", (Pt(10, 0), new { ID = 1 }));
            // The related object's filter names NOSUCH, a field B does not have, so the script
            // fails. The single result carries the script's error text, including that name.
            var results = Run(gdb, "e70915b1223649a7841ac12395ca6d5c", new
            {
                检查对象 = "{\"A\":\"\"}", 相关对象 = "{\"B\":\"NOSUCH = 1\"}", 空间关系 = "Overlap", 点点对应关系 = "FullyCorrespondence",
                检查缓冲值 = -1.0, 过滤对象 = "{}", 过滤缓冲值 = -1.0, 结果限制条数 = 500
            });
            Assert.StartsWith("python文件执行异常：点点关系检查失败：", Assert.Single(results).Describe);
            Assert.Contains("NOSUCH", results[0].Describe);
        }

        [Theory]
        [InlineData("{\"NOSUCH\":\"\"}", "{\"B\":\"\"}")]
        [InlineData("{\"A\":\"\"}", "{\"NOSUCH\":\"\"}")]
        public void AMissingLayerIsReportedByPointPointRelationGP(string checkObject, string relatedObject)
        {
            var gdb = NewGdb();
            Layer(gdb, "A", (Pt(0, 0), new { ID = 1 }));
            Layer(gdb, "B", (Pt(0, 0), new { ID = 1 }));
            // Whichever side names the absent layer NOSUCH, the same single message is stored.
            var results = Run(gdb, "e70915b1223649a7841ac12395ca6d5c", new
            {
                检查对象 = checkObject, 相关对象 = relatedObject, 空间关系 = "Overlap", 点点对应关系 = "FullyCorrespondence",
                检查缓冲值 = -1.0, 过滤对象 = "{}", 过滤缓冲值 = -1.0, 结果限制条数 = 500
            });
            Assert.Equal("图层NOSUCH打开异常或图层缺失。", Assert.Single(results).Describe);
        }

        [Fact]
        public void PolygonsNotIntersectingTheRelatedLayerAreReportedByAreaAreaRelationGP()
        {
            var gdb = NewGdb();
            Layer(gdb, "BUILD", (Sq(0, 0, 10), new { ID = 1 }), (Sq(100, 0, 10), new { ID = 2 }));
            Layer(gdb, "LCA", (Sq(5, 5, 10), new { ID = 1 }));
            // BUILD 1 spans 0..10 and LCA spans 5..15, so they overlap. BUILD 2 at 100..110 meets
            // nothing and is the one fault.
            var faults = Run(gdb, "C590C60238AC4BB586172F3F60813236", new
            {
                检查对象 = "{\"BUILD\":\"\"}", 相关对象 = "{\"LCA\":\"\"}", 空间关系 = "Intersect", 过滤对象 = "{}", 过滤缓冲值 = -1.0, 面容忍宽度 = -1.0, 结果限制条数 = 500
            }).Faults();
            Assert.Equal("图层BUILD中ID为2的要素未在图层LCA中找到相关要素,相关关系为：相交(含边界)", Assert.Single(faults).Describe);
        }

        [Fact]
        public void ADataPathWithASpaceReachesTheScriptOfAreaAreaRelationGP()
        {
            // The data folder sits under "my data", so the path handed to the script contains a
            // space. A filter object and buffer are set as well, and the result must still match
            // the plain case.
            var gdb = Path.Combine(Path.GetDirectoryName(NewGdb()), "my data", "data.gdb");
            Directory.CreateDirectory(gdb);
            Layer(gdb, "BUILD", (Sq(0, 0, 10), new { ID = 1 }), (Sq(100, 0, 10), new { ID = 2 }));
            Layer(gdb, "LCA", (Sq(5, 5, 10), new { ID = 1 }));
            var faults = Run(gdb, "C590C60238AC4BB586172F3F60813236", new
            {
                检查对象 = "{\"BUILD\":\"\"}", 相关对象 = "{\"LCA\":\"\"}", 空间关系 = "Intersect", 过滤对象 = "{\"LCA\":\"\"}", 过滤缓冲值 = 1.0, 面容忍宽度 = -1.0, 结果限制条数 = 500
            }).Faults();
            Assert.Equal("图层BUILD中ID为2的要素未在图层LCA中找到相关要素,相关关系为：相交(含边界)", Assert.Single(faults).Describe);
        }

        [Fact]
        public void LinesNotIntersectingTheAreasAreReportedByLineAreaRelationGP()
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Line(0, 0, 10, 10), new { ID = 1 }), (Line(50, 0, 60, 0), new { ID = 2 }));
            Layer(gdb, "LCA", (Sq(5, 5, 10), new { ID = 1 }));
            // Road 1 runs diagonally from (0,0) to (10,10) and enters LCA at (5,5); road 2, along
            // y 0 from x 50 to 60, is apart.
            var faults = Run(gdb, "960a87b0d5cf4cafb5f38fbe91cdb69e", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"LCA\":\"\"}", 空间关系 = "Intersect", 检查缓冲距离 = -1.0, 过滤对象 = "{}", 过滤缓冲距离 = -1.0,
                结果限制条数 = 500, 面积或长度过滤 = -1.0
            }).Faults();
            Assert.Equal("图层ROAD要素2与图层LCA中要素不相关(相交(含边界))。", Assert.Single(faults).Describe);
        }

        [Theory]
        [InlineData("BeWholeContainDisjointIsError", "被整体包含(相离错误,边界上错误)", new[] { 2, 3 })]
        [InlineData("BeWholeContainDisjointIsRight", "被整体包含(相离正确,边界上错误)", new[] { 2 })]
        public void LinesNotWhollyInsideTheAreasAreReportedByLineAreaRelationGPAndThoseApartOnlyWhenDisjointIsError(string relation, string label, int[] reported)
        {
            var gdb = NewGdb();
            // LCA is the square 0..10. Road 1 lies inside it, road 2 starts inside at (5,5) and
            // leaves past x 10, and road 3 is apart. The rows expect 2 and 3 when disjoint is an
            // error, and only 2 otherwise.
            Layer(gdb, "ROAD", (Line(1, 1, 5, 5), new { ID = 1 }), (Line(5, 5, 20, 5), new { ID = 2 }), (Line(50, 0, 60, 0), new { ID = 3 }));
            Layer(gdb, "LCA", (Sq(0, 0, 10), new { ID = 1 }));
            var faults = Run(gdb, "960a87b0d5cf4cafb5f38fbe91cdb69e", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"LCA\":\"\"}", 空间关系 = relation, 检查缓冲距离 = -1.0, 过滤对象 = "{}", 过滤缓冲距离 = -1.0,
                结果限制条数 = 500, 面积或长度过滤 = -1.0
            }).Faults();
            // The expected text wraps the label in full-width parentheses, while the label itself
            // holds ASCII ones.
            Assert.Equal(reported.Select(id => "图层ROAD要素" + id + "与图层LCA不相关（" + label + "）。"),
                faults.Select(f => f.Describe).OrderBy(d => d));
        }

        [Theory]
        [InlineData("BeWholeContainByAreaBoundaryDisjointIsError", "被面边界整体覆盖(相离错误)", new[] { 2, 3 })]
        [InlineData("BeWholeContainByAreaBoundaryDisjointIsRight", "被面边界整体覆盖(相离正确)", new[] { 2 })]
        public void LinesNotWhollyOnTheAreaBoundaryAreReportedByLineAreaRelationGPAndThoseApartOnlyWhenDisjointIsError(string relation, string label, int[] reported)
        {
            var gdb = NewGdb();
            // Road 1 runs along the parcel's edge, road 2 only partly, road 3 is apart.
            Layer(gdb, "ROAD", (Line(0, 0, 10, 0), new { ID = 1 }), (Line(5, 10, 20, 10), new { ID = 2 }), (Line(50, 50, 60, 50), new { ID = 3 }));
            Layer(gdb, "LCA", (Sq(0, 0, 10), new { ID = 1 }));
            var faults = Run(gdb, "960a87b0d5cf4cafb5f38fbe91cdb69e", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"LCA\":\"\"}", 空间关系 = relation, 检查缓冲距离 = -1.0, 过滤对象 = "{}", 过滤缓冲距离 = -1.0,
                结果限制条数 = 500, 面积或长度过滤 = -1.0
            }).Faults();
            // This relation's message brackets the layer names and is worded differently from the
            // containment cases above.
            Assert.Equal(reported.Select(id => "图层[ROAD]要素" + id + "未在图层[LCA]中找到相关(" + label + ")要素。"),
                faults.Select(f => f.Describe).OrderBy(d => d));
        }

        [Fact]
        public void LinesNotIntersectingTheRelatedLinesAreReportedByLineLineRelationGP()
        {
            var gdb = NewGdb();
            Layer(gdb, "ROAD", (Line(0, 0, 100, 0), new { ID = 1 }), (Line(0, 80, 30, 80), new { ID = 2 }));
            Layer(gdb, "HYDL", (Line(50, -50, 50, 50), new { ID = 1 }));
            // ROAD 1 along y 0 crosses HYDL at x 50. ROAD 2 at y 80 lies above HYDL's top end at y
            // 50, so it alone is reported.
            var faults = Run(gdb, "b2396721b7cd4fd182dbf0912a113fde", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 相关对象 = "{\"HYDL\":\"\"}", 空间关系 = "Intersect", 检查缓冲距离 = -1.0, 过滤对象 = "{}", 过滤缓冲距离 = -1.0,
                结果限制条数 = 500, 长度过滤 = -1.0
            }).Faults();
            Assert.Equal("图层[ROAD]要素2和图层[HYDL]中的要素不是(相交(含边界))关系。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void PointsOutsideOrOnTheBoundaryOfTheAreasAreReportedByPointAreaRelationGP()
        {
            var gdb = NewGdb();
            Layer(gdb, "LAKE", (Sq(0, 0, 100), new { ID = 1 }));
            Layer(gdb, "BUOY", (Pt(50, 50), new { ID = 1 }), (Pt(150, 50), new { ID = 2 }), (Pt(100, 50), new { ID = 3 }));
            // LAKE spans 0..100. BUOY 1 at (50,50) is inside, BUOY 2 at (150,50) is outside, and
            // BUOY 3 at (100,50) is on the edge. IntersectInner reports both 2 and 3, so a point
            // on the boundary counts as unrelated.
            var faults = Run(gdb, "ab24611cdd5f49d0bd101135cf73383a", new
            {
                检查对象 = "{\"BUOY\":\"\"}", 相关对象 = "{\"LAKE\":\"\"}", 空间关系 = "IntersectInner", 检查缓冲值 = -1.0, 过滤对象 = "{}", 过滤缓冲值 = -1.0,
                结果限制条数 = 500, 面积过滤 = -1.0
            }).Faults();
            Assert.Equal(new[] { "检查对象BUOY中ID为2的要素未在相关对象LAKE中找到相关要素", "检查对象BUOY中ID为3的要素未在相关对象LAKE中找到相关要素" },
                faults.Select(f => f.Describe).OrderBy(d => d));
        }

        [Fact]
        public void LineNodesWithoutAPointAndPointsOffTheNodesAreReportedByPointLineRelationGP()
        {
            var gdb = NewGdb();
            // RIVER has nodes at x 0, 50 and 100. BUOY 1 sits on the middle node, BUOY 2 on the
            // line at x 20 between nodes, and BUOY 3 off the line.
            Layer(gdb, "RIVER", (Line(0, 0, 50, 0, 100, 0), new { ID = 1 }));
            Layer(gdb, "BUOY", (Pt(50, 0), new { ID = 1 }), (Pt(20, 0), new { ID = 2 }), (Pt(20, 20), new { ID = 3 }));
            var faults = Run(gdb, "00ebc2f1057543abaddcce0884efc6f9", new
            {
                检查对象 = "{\"RIVER\":\"\"}", 相关对象 = "{\"BUOY\":\"\"}", 空间关系 = "Overlap", 检查缓冲值 = -1.0, 点与线节点是否对应 = true,
                节点范围 = "AllNodes", 点与节点对应关系 = "FullyCorrespondence", 过滤对象 = "{}", 过滤缓冲值 = -1.0, 结果限制条数 = 500, 长度过滤 = -1.0
            }).Faults();
            // The two nodes of the river without a buoy, each recorded at its node; the buoys off the nodes.
            Assert.Equal(4, faults.Count);
            // The end nodes at x 0 and 100 each yield a fault carrying the river's own ID, so two
            // faults share one text.
            Assert.Equal(2, faults.Count(f => f.Describe == "检查对象RIVER中ID为1的要素未在相关对象BUOY中找到相关要素"));
            Assert.Contains(faults, f => f.Describe == "相关对象BUOY中ID为2的要素未在检查对象RIVER中找到相关要素");
            Assert.Contains(faults, f => f.Describe == "相关对象BUOY中ID为3的要素未在检查对象RIVER中找到相关要素");
            // The run must leave no checkPointFC shapefile in the data folder.
            Assert.False(File.Exists(Path.Combine(gdb, "checkPointFC.shp")));
        }

        [Theory]
        [InlineData("e70915b1223649a7841ac12395ca6d5c", "GAUGE", "Overlap")]
        [InlineData("ab24611cdd5f49d0bd101135cf73383a", "LAKE", "IntersectInner")]
        [InlineData("00ebc2f1057543abaddcce0884efc6f9", "RIVER", "Overlap")]
        public void ADataPathWithASpaceReachesTheScriptOfThePointRelationsGP(string operatorId, string related, string relation)
        {
            // One data folder with a space in its path serves all three operators; each row
            // chooses the related layer and the relation.
            var gdb = Path.Combine(Path.GetDirectoryName(NewGdb()), "my data", "data.gdb");
            Directory.CreateDirectory(gdb);
            Layer(gdb, "BUOY", (Pt(0, 0), new { ID = 1 }), (Pt(30, 0), new { ID = 2 }));
            Layer(gdb, "GAUGE", (Pt(0, 0), new { ID = 1 }));
            Layer(gdb, "LAKE", (Sq(-10, -10, 20), new { ID = 1 }));
            Layer(gdb, "RIVER", (Line(-10, 0, 10, 0), new { ID = 1 }));
            // One parameter object carries the parameters of all three operators, and the BUOY
            // filter keeps both IDs. BUOY 1 at the origin coincides with GAUGE, lies inside LAKE
            // (-10..10), and lies on RIVER between its ends, with node matching off. BUOY 2 at x
            // 30 is clear of all three, so it is the one fault in every row.
            var faults = Run(gdb, operatorId, new
            {
                检查对象 = "{\"BUOY\":\"ID = 1 OR ID = 2\"}", 相关对象 = "{\"" + related + "\":\"\"}", 空间关系 = relation, 点点对应关系 = "FullyCorrespondence",
                点与线节点是否对应 = false, 检查缓冲值 = -1.0, 过滤对象 = "{}", 过滤缓冲值 = -1.0, 结果限制条数 = 500, 面积过滤 = -1.0, 长度过滤 = -1.0
            }).Faults();
            Assert.Equal("检查对象BUOY中ID为2的要素未在相关对象" + related + "中找到相关要素", Assert.Single(faults).Describe);
        }

        [Fact]
        public void ABaseLayerOverFiftyThousandFeaturesIsNarrowedByTheScriptInChangeLogic()
        {
            var gdb = NewGdb();
            var origin = Path.Combine(Path.GetDirectoryName(gdb), "origin");
            Directory.CreateDirectory(Path.Combine(origin, "base.GDB"));
            // Creates 50001 squares of side 10 on a 20-unit grid, 300 per row, starting at x 1000.
            // The farthest is at x 6980, y 3320, and none lies near the origin.
            var far = Enumerable.Range(0, 50001).Select(i => ((Geometry)Sq(1000 + i % 300 * 20, i / 300 * 20, 10), (object)new { DLBM = "1003" }));
            // The two near squares follow the far ones, so counting from one they are base
            // features 50002 (DLBM 0810 at the origin) and 50003 (DLBM 1003 at x -20), the number
            // in the expected text.
            Layer(Path.Combine(origin, "base.GDB"), "DLTB", far.Concat(new[] { ((Geometry)Sq(0, 0, 10), (object)new { DLBM = "0810" }), (Sq(-20, 0, 10), new { DLBM = "1003" }) }).ToArray());
            // GYLDA 1 agrees with base 0810 at the origin. GYLDA 2 at x -20 gives 0810 where the
            // base gives 1003, which is the one fault.
            Layer(gdb, "GYLDA", (Sq(0, 0, 10), new { DLBM = "0810", CC = "081001" }), (Sq(-20, 0, 10), new { DLBM = "0810", CC = "100301" }));
            var faults = Run(gdb, "72f81a883cb041a79873fe7dbd88fea5", new
            {
                检查对象 = "{\"GYLDA\":\"\"}", CheckCodeRelation = true, 检查IFCON字段填写是否正确 = false, 本底数据文件夹 = origin, 本底数据映射文件 = Mapping(gdb, "data", "base")
            }).Faults();
            Assert.StartsWith("图层[GYLDA]要素2变化前编码[DLBM=0810]和本底数据要素50003地类编码[DLBM=1003]不一致", Assert.Single(faults).Describe);
        }

        [Fact]
        public void OnlyBuildingsInsideCZZZAAreComparedWhenTheConfigAsksInHouseBuildingAndReference()
        {
            // The folder name 370102 also names the config sheet and maps to ref.gdb through the
            // mapping file.
            var gdb = Gdb("370102");
            var reference = Path.Combine(Path.GetDirectoryName(gdb), "reference", "ref.gdb");
            Directory.CreateDirectory(reference);
            Layer(reference, "FWM", (Sq(0, 0, 10), new { HEIGHT = 30.0 }), (Sq(20, 0, 10), new { HEIGHT = 30.0 }));
            Layer(gdb, "CQNFWJZA", (Sq(0, 0, 10), new { HEIGHT = 45.0, PRCTAG = "13" }), (Sq(20, 0, 10), new { HEIGHT = 45.0, PRCTAG = "13" }));
            // CZZZA covers x 15..35 and y -5..15, so it contains building 2 at 20..30 but not
            // building 1 at 0..10.
            Layer(gdb, "CZZZA", (Sq(15, -5, 20), new { CC = "0711" }));
            var workbook = new NPOI.XSSF.UserModel.XSSFWorkbook();
            var sheet = workbook.CreateSheet("370102");
            // After the header, one row ties field HEIGHT and tag 13, the PRCTAG both buildings
            // carry, to FWM.HEIGHT.
            var rows = new[] { new[] { "检查字段", "属性来源标记", "属性来源配置", "检查方式", "数据来源描述", "图斑在CZZZA内" }, new[] { "HEIGHT", "13", "FWM.HEIGHT", "1", "房屋面", "0" } };
            // Cells are written row by row, and each row is created when its first cell is
            // written.
            for (int i = 0; i < rows.Length; i++) for (int j = 0; j < rows[i].Length; j++) (sheet.GetRow(i) ?? sheet.CreateRow(i)).CreateCell(j).SetCellValue(rows[i][j]);
            var config = Path.Combine(Path.GetDirectoryName(gdb), "config.xlsx");
            using (var file = File.Create(config)) workbook.Write(file);
            var faults = Run(gdb, "a1a3d2d425654a7fb721da7cfd8304c6", new
            {
                检查对象 = "{\"CQNFWJZA\":\"\"}", 专题资料数据文件夹 = Path.GetDirectoryName(reference), 专题资料名称映射文件 = Mapping(gdb, "370102", "ref"),
                专题资料信息配置文件 = config, 高度容差 = 0.5, 面积容差 = 0.5, 图斑对应关系容差 = 0.3
            }).Faults();
            // Building 1 lies outside CZZZA, so the reference (configured for buildings inside) gives it no value.
            Assert.Equal(2, faults.Count);
            Assert.Contains(faults, f => f.Describe == "图层[CQNFWJZA]要素1字段HEIGHT检查，属性来源标记为“13”，但专题资料数据属性值无效(房屋面)。");
            // Building 2 gets the reference height 30, which misses its 45 by far more than the
            // 0.5 height tolerance.
            Assert.Contains(faults, f => f.Describe.StartsWith("图层[CQNFWJZA]要素2[HEIGHT=45]填写错误(属性来源标记为“13”)"));
        }

        [Fact]
        public void FloorsCapturedAsOverlappingHousesAreAddedByTheTopologyPreprocessingInHouseBuildingAndReference()
        {
            var gdb = Gdb("370102");
            var reference = Path.Combine(Path.GetDirectoryName(gdb), "reference", "ref.gdb");
            Directory.CreateDirectory(reference);
            // Both HOUSE features are the same 10-unit square, with floors 3 and 2 and floor
            // ranges 1-3 and 4-5.
            Layer(reference, "HOUSE", (Sq(0, 0, 10), new { LOUCSM = 3, LOUCXX = "1-3" }), (Sq(0, 0, 10), new { LOUCSM = 2, LOUCXX = "4-5" }));
            Layer(gdb, "CQNFWJZA", (Sq(0, 0, 10), new { CS = 5, PRCTAG = "13" }));
            // Here CZZZA, from (-5,-5) with side 20, contains the building.
            Layer(gdb, "CZZZA", (Sq(-5, -5, 20), new { CC = "0711" }));
            var workbook = new NPOI.XSSF.UserModel.XSSFWorkbook();
            var sheet = workbook.CreateSheet("370102");
            var rows = new[] { new[] { "检查字段", "属性来源标记", "属性来源配置", "检查方式", "数据来源描述", "图斑在CZZZA内" }, new[] { "CS", "13", "HOUSE.LOUCSM", "1", "房屋面", "0" } };
            for (int i = 0; i < rows.Length; i++) for (int j = 0; j < rows[i].Length; j++) (sheet.GetRow(i) ?? sheet.CreateRow(i)).CreateCell(j).SetCellValue(rows[i][j]);
            var config = Path.Combine(Path.GetDirectoryName(gdb), "config.xlsx");
            using (var file = File.Create(config)) workbook.Write(file);
            // Preprocessing is switched on and given the HOUSE layer and its two floor fields;
            // without it the building's CS 5 would face two separate houses.
            var faults = Run(gdb, "a1a3d2d425654a7fb721da7cfd8304c6", new
            {
                检查对象 = "{\"CQNFWJZA\":\"\"}", 专题资料数据文件夹 = Path.GetDirectoryName(reference), 专题资料名称映射文件 = Mapping(gdb, "370102", "ref"),
                专题资料信息配置文件 = config, 高度容差 = 0.5, 面积容差 = 0.5, 图斑对应关系容差 = 0.3,
                预处理专题资料数据 = true, 房屋面图层名称 = "HOUSE", 房屋面图层楼层字段名称 = "LOUCSM", 房屋面图层楼层信息字段名称 = "LOUCXX"
            }).Faults();
            // The two houses overlap wholly, so their floors (3 + 2) are the building's 5.
            Assert.Empty(faults);
        }

        [Fact]
        public void CZZZAWithoutBuildingsAndBuildingsInsideWithWrongCountsAreReportedByHouseBuildingAttribute()
        {
            var gdb = NewGdb();
            // B builds one building's attributes and varies only SETS and SETS_SPZF; SETS_BZXZF
            // stays 0.
            object B(int sets, int spzf) => new { HEIGHT = 9.0, FAREA = 100.0, GBAREA = 300.0, PRCTAG = "1/3", SETS = sets, SETS_SPZF = spzf, SETS_BZXZF = 0, GBAREA_SP = 0.0, GBAREA_BZ = 0.0 };
            // Building 1 has SETS 1 against SETS_SPZF 2, and 1 < 2 + 0 is a fault. Building 2 has
            // SETS 2 against 1 + 0, which passes.
            Layer(gdb, "CQNFWJZA", (Sq(0, 0, 10), B(1, 2)), (Sq(20, 0, 10), B(2, 1)));
            // Tab-separated pairs map GBAREA_SP to GBAREA_SPZF and GBAREA_BZ to GBAREA_BZXZF.
            // Those longer names exceed the ten characters a dBASE field name can hold.
            File.WriteAllLines(Path.Combine(gdb, "CQNFWJZA.names"), new[] { "GBAREA_SP\tGBAREA_SPZF", "GBAREA_BZ\tGBAREA_BZXZF" });
            // CZZZA 1, from (-5,-5) with side 40, holds both buildings. CZZZA 2 at x 100 holds
            // none and is reported.
            Layer(gdb, "CZZZA", (Sq(-5, -5, 40), new { CC = "0711" }), (Sq(100, 0, 50), new { CC = "0711" }));
            var faults = Run(gdb, "0420bd1597184b92831ed7a76f4a08d7", new
            {
                检查对象 = "{\"CQNFWJZA\":\"\"}", 相关对象 = "{\"CZZZA\":\"\"}", 是否检查不含单体建筑的城镇住宅面 = true, 是否检查城镇住宅面内单体建筑属性 = true,
                是否检查所有单体建筑属性填写正确性 = false
            }).Faults();
            // Ordinal order keeps the comparison independent of culture-specific sorting of the
            // Chinese text.
            Assert.Equal(new[] { "图层CQNFWJZA要素1字段[SETS=1]小于商品住房房屋套（间）数(2) + 保障性住房房屋套（间）数(0)。", "图层CZZZA要素2内不包含任何城区内房屋建筑面，请核实。" },
                faults.Select(f => f.Describe).OrderBy(d => d, StringComparer.Ordinal));
        }

        [Theory]
        [InlineData("origin")]
        [InlineData("last year")]
        public void PointsLostSinceLastYearWithoutAChangeRecordAreReportedByXHLogical(string originFolder)
        {
            // The current folder is named xh2025, and last year's xh2024 sits under the row's
            // folder, once with a space in its name.
            var gdb = Gdb("xh2025");
            var origin = Path.Combine(Path.GetDirectoryName(gdb), originFolder, "xh2024.gdb");
            Directory.CreateDirectory(origin);
            object P(string name) => new { NAME = name, ChangeType = "-", GXSJ = "20240301" };
            // Last year had a, b and c at x 0, 100 and 200; this year keeps only a. The change
            // layer's ChangeType 3 record at x 200 accounts for c, leaving b, feature 2, as the
            // only loss without a record.
            Layer(origin, "TESTP", (Pt(0, 0), P("a")), (Pt(100, 0), P("b")), (Pt(200, 0), P("c")));
            Layer(gdb, "TESTP", (Pt(0, 0), P("a")));
            Layer(gdb, "DLTBBHP", (Pt(200, 0), new { ChangeType = "3" }));
            var faults = Run(gdb, "93ca5ba358e84fb291431de59d01841a", new
            {
                细化层数据 = "{\"TESTP\":\"\"}", 忽略属性字段名称 = "", 上一年度成果监测数据目录 = Path.GetDirectoryName(origin)
            }).Faults();
            Assert.Equal("上一年度图层TESTP要素2疑似完全灭失，未在变化层DLTBBHP找到对应的要素。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void RecordsOutsideTheBoundaryAreLeftOutBySpecialAttributeMatch()
        {
            var gdb = NewGdb();
            (Geometry, object) F(int i, object attrs) => (Box(500000 + i * 20, 3000000, 10, 10), attrs);
            // ROAD boxes start at x offsets 0, 20 and 40 from 500000, each 10 wide, with DM 1, 2
            // and 3.
            Layer(gdb, "ROAD", F(0, new { DM = "1", MC = "甲" }), F(1, new { DM = "2", MC = "乙" }), F(2, new { DM = "3", MC = "戊" }));
            // LCA spans offsets -5..35, covering the first two ROAD boxes but not the third at
            // 40..50.
            Layer(gdb, "LCA", (Box(499995, 2999995, 40, 20), new { ID = 1 }));
            var workbook = new NPOI.XSSF.UserModel.XSSFWorkbook();
            var sheet = workbook.CreateSheet("道路");
            // Sheet rows: DM 1 with 甲 matches ROAD 1, DM 2 with 丙 differs from ROAD 2's 乙, and DM
            // 3 has no row.
            var rows = new[] { new[] { "DM", "MC", "X", "Y" }, new[] { "1", "甲", "500005", "3000005" }, new[] { "2", "丙", "500025", "3000005" } };
            for (int i = 0; i < rows.Length; i++) for (int j = 0; j < rows[i].Length; j++) (sheet.GetRow(i) ?? sheet.CreateRow(i)).CreateCell(j).SetCellValue(rows[i][j]);
            var special = Path.Combine(Path.GetDirectoryName(gdb), "special.xlsx");
            using (var file = File.Create(special)) workbook.Write(file);
            // Surplus checking is on and missing checking off, and the boundary comes from the LCA
            // layer of the checked data. The expected message shows the field names in lower case.
            var faults = Run(gdb, "92cc1c3352384b2aa6dab4713e21620e", new
            {
                检查对象 = "{\"ROAD\":\"\"}", 匹配字段 = "DM=DM", 对比字段 = "MC=MC", 匹配模式 = "Precise",
                是否检查多余 = true, 是否检查缺失 = false, 专题资料来源类型 = "SpecialDataFromExcel", 专题数据 = special,
                使用边界 = true, 边界来源类型 = "BoundaryFromCheckData", 边界对象 = "{\"LCA\":\"\"}"
            }).Faults();
            // Record 3 lies outside the boundary, so it is not reported as surplus.
            Assert.Equal("图层[ROAD]要素2字段[mc=乙]与专题数据第2行（匹配字段：dm=2）字段[mc=丙]不一致。", Assert.Single(faults).Describe);
        }

        [Fact]
        public void LinkedFeaturesWithDifferentAttributesAreReportedThroughAnExternalRelationTableByAttributeConsistency()
        {
            var gdb = NewGdb();
            (Geometry, object) F(int i, object attrs) => (Box(500000 + i * 20, 3000000, 10, 10), attrs);
            Layer(gdb, "ST", F(0, new { CID = "1", NAME = "河" }), F(1, new { CID = "2", NAME = "湖" }));
            Layer(gdb, "ST_P", F(0, new { RID = "a", NAME = "河" }), F(1, new { RID = "b", NAME = "海" }));
            var other = Path.Combine(Path.GetDirectoryName(gdb), "rel.gdb");
            Directory.CreateDirectory(other);
            // ST and ST_P share no key field. REL in the separate rel.gdb links CID 1 to RID a and
            // CID 2 to RID b.
            Layer(other, "REL", F(0, new { CID = "1", RID = "a" }), F(1, new { CID = "2", RID = "b" }));
            // Pair 1 both read 河; pair 2 reads 湖 against 海, the only fault. The relation table
            // comes from the external database path, not the checked data.
            var faults = Run(gdb, "0e81e60f985f49ac88753e6eb685fd5a", new
            {
                LayerMatchRelation = "ST:ST_P", ConnectFieldByCheck = "CID", ConnectFieldByRelated = "RID",
                RelationSourceType = "ExternalDatabase", RelationDatabasePath = other, RelationLayerName = "REL",
                ConnectFieldInRelationByCheck = "CID", ConnectFieldInRelationByRelated = "RID"
            }).Faults();
            Assert.Equal("图层ST要素2与图层ST_P要素2字段“NAME”属性值不一致。", Assert.Single(faults).Describe);
        }
    }
}
