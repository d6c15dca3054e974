using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using NetTopologySuite.Geometries;
using Xunit;
using Xunit.Abstractions;
using static Checker.Tests.Checker;

namespace Checker.Tests
{
    /// <summary>
    /// The geoprocessing operators, whose ArcGIS Python scripts (AutoBase/Python) run through the arcpy stand-in: each
    /// rule run by the checker on data written here.
    /// </summary>
    public class GpOperatorsTests : IDisposable
    {
        [DllImport("__Internal")]
        static extern int mono_runtime_set_main_args(int argc, string[] argv);

        readonly string[] _args = Environment.GetCommandLineArgs();
        readonly ITestOutputHelper _out;

        /// <summary>
        /// PythonGP finds the scripts beside the program (Application.ExecutablePath): under dotnet test that is the
        /// test host, so the program path is set to the test assembly in bin/, where ar.exe sits, and restored after.
        /// </summary>
        public GpOperatorsTests(ITestOutputHelper output)
        {
            _out = output;
            mono_runtime_set_main_args(1, new[] { Path.Combine(Bin, "Checker.Tests.dll") });
        }

        public void Dispose() => mono_runtime_set_main_args(_args.Length, _args);

        static Coordinate C(double x, double y) => new Coordinate(500000 + x, 3000000 + y);
        static Point Pt(double x, double y) => Geo.CreatePoint(C(x, y));
        static LineString Line(params double[] xy) => Geo.CreateLineString(Enumerable.Range(0, xy.Length / 2).Select(i => C(xy[2 * i], xy[2 * i + 1])).ToArray());
        static Polygon Sq(double x, double y, double s) => Box(500000 + x, 3000000 + y, s, s);

        [Fact]
        public void PointsWithoutTheirCounterpartAreReportedByPointPointRelationGP()
        {
            var gdb = NewGdb();
            Layer(gdb, "A", (Pt(0, 0), new { ID = 1 }), (Pt(10, 0), new { ID = 2 }));
            Layer(gdb, "B", (Pt(0, 0), new { ID = 1 }), (Pt(30, 0), new { ID = 2 }));
            var lines = new System.Collections.Generic.List<string>();
            var results = Run(gdb, "e70915b1223649a7841ac12395ca6d5c", new
            {
                检查对象 = "{\"A\":\"\"}", 相关对象 = "{\"B\":\"\"}", 空间关系 = "Overlap", 点点对应关系 = "FullyCorrespondence",
                检查缓冲值 = -1.0, 过滤对象 = "{}", 过滤缓冲值 = -1.0, 结果限制条数 = 500
            }, lines);
            foreach (var l in lines) _out.WriteLine(l);
            foreach (var r in results) _out.WriteLine(r.ResultType + " " + r.Describe);
        }
    }
}
