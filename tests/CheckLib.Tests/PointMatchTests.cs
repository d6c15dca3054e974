/*
 * Exercises the end-point collection used for matching. Points are created through a collection,
 * added back to it, and paired by Match within a buffer distance, after which each point lists its
 * partners. The second case walks the bookkeeping that marks a point, or a single pair, as
 * handled; a pair counts as checked whichever order its points are given in. Create comes before
 * Add, and Match runs before any matched list or checked-pair query is read.
 */
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Check.PointMatch;
using ESRI.ArcGIS.Geometry;
using Xunit;

// CustomPointCollection (017): the end-point matching that dangle, overlap and pseudo-node checks rest on.
public class PointMatchTests
{
    [Fact]
    public void Match_PairsEveryTwoPointsWithinTheBufferOnce()
    {
        var points = new CustomPointCollection(new UnknownCoordinateSystemClass());
        var a = points.Create(1, "roads", 100, 100);
        var b = points.Create(2, "roads", 100.05, 100);
        var c = points.Create(3, "rivers", 100, 100.08);
        var far = points.Create(4, "roads", 100.5, 100);
        // A point made by a different collection; Add below returns false for it.
        var stranger = new CustomPointCollection(new UnknownCoordinateSystemClass()).Create(0, 0);
        // Points are added out of creation order. The matched lists are sorted by Id before
        // comparing, so their internal order does not matter.
        foreach (var p in new[] { far, c, a, b }) points.Add(p);

        // With buffer 0.1, a–b is 0.05, a–c is 0.08 and b–c is sqrt(0.05² + 0.08²) ≈ 0.094, giving
        // three pairs; far is 0.5 from a and joins none.
        int pairs = points.Match(0.1);

        Assert.False(points.Add(stranger));
        Assert.Equal(3, pairs);
        Assert.Equal(new[] { b, c }, a.GetMatchedPointColl().OrderBy(p => p.Id));
        Assert.Equal(new[] { a, c }, b.GetMatchedPointColl().OrderBy(p => p.Id));
        Assert.Equal(0, far.GetMatchedPointsCount());
        // Matching leaves the point's coordinates as they were created.
        Assert.Equal(100.05, b.ToEsriPoint().X);
    }

    [Fact]
    public void CheckedPairs_AreKeptInEitherOrderSoEachMatchIsHandledOnce()
    {
        var points = new CustomPointCollection(new UnknownCoordinateSystemClass());
        var a = points.Create(0, 0);
        var b = points.Create(0, 1);
        var c = points.Create(1, 0);
        foreach (var p in new[] { a, b, c }) points.Add(p);
        // Buffer 1.5 pairs all three points: a–b and a–c are 1 apart, and b–c is √2 ≈ 1.414.
        points.Match(1.5);

        Assert.False(points.IsPointChecked(a, out List<CustomPoint> open));
        Assert.Equal(new[] { b, c }, open.OrderBy(p => p.Id));
        // Marking a handles both of its pairs, and they then read as checked from either end, as
        // the b,a query shows.
        points.MarkPointAsChecked(a);
        Assert.True(points.IsPairChecked(b, a));
        Assert.False(points.IsPointChecked(b, out open));
        Assert.Equal(new[] { c }, open);
        // The pair is given as c,b yet clears b's last open partner.
        points.MarkCheckedPair(c, b);
        Assert.True(points.IsPointChecked(b, out open));
        Assert.Empty(open);
    }
}
