using System.Linq;
using DRAMELIO.Check.VectorEdgeMatch;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.Geometry;
using Xunit;
using static RuleData;

// Vector edge matching (025_DRAMELIOCheckVectorEdgeMatch): lines of two neighbouring sheets meeting on the sheet
// edge are matched by position and then by attributes.
public class EdgeMatchTests
{
    [Fact]
    public void LinesThatMissTheEdgeOrTheirNeighbourOrDifferInAttributesAreReported()
    {
        const double edgeX = 500100;
        var left = NewGdb("J50B001001");
        Layer(left, "ROAD",
            (Line(500050, 3000010, edgeX, 3000010), "NAME=A"),
            (Line(500050, 3000050, edgeX, 3000050), "NAME=B"),
            (Line(500050, 3000080, edgeX, 3000080), "NAME=C"),
            (Line(500050, 3000095, edgeX - 0.5, 3000095), "NAME=D"));
        var right = NewGdb("J50B001002");
        Layer(right, "ROAD",
            (Line(edgeX, 3000010, 500150, 3000010), "NAME=A"),
            (Line(edgeX, 3000050, 500150, 3000050), "NAME=X"),
            (Line(edgeX, 3000085, 500150, 3000085), "NAME=C"));

        var edge = GeometryUtil.CreatePolyline();
        ((IPointCollection)edge).AddPoint(GeometryUtil.CreatePoint(edgeX, 3000000));
        ((IPointCollection)edge).AddPoint(GeometryUtil.CreatePoint(edgeX, 3000100));
        MatchCheckWorkflow._Logger = s => { };
        MatchCheckWorkflow._SearchBufferDistance = 1;
        MatchCheckWorkflow._Tolerance = 0.01;
        MatchCheckWorkflow.CheckFeatureClassNameArray = new string[0];
        MatchCheckWorkflow.IgnoreFeatureClassNameArray = new string[0];
        MatchCheckWorkflow.CheckFieldNameArray = new string[0];
        MatchCheckWorkflow.IgnoreFieldNameArray = new string[0];

        var found = MatchCheckWorkflow.Execute(new DataSource(left), right, new Rule(), edge).Select(r => r.FaultDescription).ToList();

        Assert.Equal(4, found.Count);
        Assert.Single(found, d => d.Contains("属性不接边") && d.Contains("相邻数据NAME值为X"));
        Assert.Single(found, d => d.Contains("成果数据ROAD要素4位置不接边(未到接边线)"));
        Assert.Single(found, d => d.EndsWith("成果数据ROAD要素3位置不接边"));
        Assert.Single(found, d => d.EndsWith("接边数据ROAD要素3位置不接边"));
    }
}
