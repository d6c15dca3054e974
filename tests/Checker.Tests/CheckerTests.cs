/*
 * Runs single rules through Checker.Run on geodatabase folders that each test writes into a new
 * temporary folder, and checks either the fault results stored for the rule or the JSON lines the
 * checker printed. The last test instead starts ar.exe as a separate process under mono and reads
 * its printed output.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Xunit;
using static Checker.Tests.Checker;

namespace Checker.Tests
{
    public class CheckerTests
    {
        [Fact]
        public void EmptyLayerIsReportedAndAFilledOneIsNot()
        {
            var gdb = NewGdb();
            EmptyLayer(gdb, "ROAD");
            Layer(gdb, "LAKE", (Box(0, 0, 10, 10), null));
            // The parameter is a JSON object of layer names, each with an empty string. ROAD has
            // no features and LAKE has one box, so the single fault must name ROAD.
            var faults = Run(gdb, "ace4e6eca2be4ae2ae41129dc0a087a0", new { 检查对象 = "{\"ROAD\":\"\",\"LAKE\":\"\"}" }).Faults();
            Assert.Single(faults);
            Assert.Contains("ROAD", faults[0].Describe);
        }

        [Fact]
        public void PolygonsUnderTheAreaLimitAreReported()
        {
            var gdb = NewGdb();
            Layer(gdb, "PARCEL", (Box(500000, 3000000, 1, 1), new { ID = 1 }), (Box(500010, 3000000, 2, 2), new { ID = 2 }), (Box(500020, 3000000, 10, 10), new { ID = 3 }));
            // The areas are 1, 4 and 100 square units against a limit of 5.0, so features 1 and 2
            // fall under it and feature 3 does not.
            var faults = Run(gdb, "46B82338DF144656BE0EA5AC4C16EF31", new
            {
                检查对象 = "{\"PARCEL\":\"\"}", 极小值限差 = 5.0, 宽度过滤 = "WidthBetweenMinWidthAndMaxWidth", 最小宽度 = 0.0, 最大宽度 = 0.0
            }).Faults();
            Assert.Equal(2, faults.Count);
            Assert.All(faults, f => Assert.NotNull(f.Entity));
        }

        [Fact]
        public void EdgeMatchWithAMissingNeighbourFolderWarnsAndFinishesTheRule()
        {
            var gdb = NewGdb();
            Layer(gdb, "BOUND", (Box(500000, 3000000, 100, 100), null));
            var lines = new List<string>();
            // The neighbour folder is the data path with "-none" appended, which is never created.
            // The rule prints a warning line and still stores exactly one result, the no-error
            // note.
            var results = Run(gdb, "0f869bccf9be47a998e5547c05ee7e34", new
            {
                边界来源类型 = "BoundaryFromDataFeatureClass", 边界对象 = "{\"BOUND\":\"\"}", 相邻数据源目录 = gdb + "-none", 相邻数据映射模板文件 = "",
                接边容差 = 0.01, 边界要素查找缓冲距离 = 1.0
            }, lines);
            Assert.Contains(lines, l => l.Contains("相邻数据目录不存在"));
            Assert.Equal("没有错误", Assert.Single(results).Describe);
        }

        [Fact]
        public void TheOperatorTemplateIsNotOffered()
        {
            var lines = new List<string>();
            Assert.Empty(Run(NewGdb(), "B660EF655D0449C7B125BC39230D1C09", new { 模板数据 = "*.gdb" }, lines));
            Assert.Contains(lines, l => l.Contains("检查算子不存在"));
        }

        [Fact]
        public void AnUnknownOperatorFailsItsRuleAlone()
        {
            var lines = new List<string>();
            // No results are stored for the failed rule, yet a TaskState line containing 100 is
            // still printed, so the task runs to its end.
            Assert.Empty(Run(NewGdb(), "no-such-operator", new { 检查对象 = "{}" }, lines));
            Assert.Contains(lines, l => l.Contains("检查算子不存在"));
            Assert.Contains(lines, l => l.Contains("\"TaskState\"") && l.Contains("100"));
        }

        [Fact]
        public void TheStartReportsTheRefusedLicenceAndEnds()
        {
            // Launches ar.exe with the single argument task as its own process rather than through
            // Checker.Run, so the program's start-up path runs.
            var start = new ProcessStartInfo("mono", "\"" + System.IO.Path.Combine(Bin, "ar.exe") + "\" task")
            { RedirectStandardOutput = true, UseShellExecute = false };
            using (var process = Process.Start(start))
            {
                // All output is read before WaitForExit, so a full output pipe cannot leave the
                // child blocked while this side waits.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Blank lines are dropped so that the last two lines are the licence message and
                // the closing TaskState report.
                var lines = output.Split('\n').Where(l => l.Trim().Length > 0).ToList();
                Assert.Contains("licence", lines[lines.Count - 2]);
                Assert.Contains("\"TaskState\":8", lines.Last());
            }
        }
    }
}
