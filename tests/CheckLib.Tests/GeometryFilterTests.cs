/*
 * Tests the area, width and length filters on hand-built polygons and polylines, checking each
 * call against a mode plus a lower and an upper limit. The asserts fix which modes test which
 * limit, how a limit of 0 acts, and that length limits are strict.
 */
using System.Collections.Generic;
using DRAMELIO.Check.GeometryFilter;
using ESRI.ArcGIS.Geometry;
using Xunit;

// GeometryFilter (012): which error polygons and lines a check keeps, by area, width and length.
public class GeometryFilterTests
{
    /// <summary>
    /// Adds the coordinates as points in pairs, x then y.
    /// </summary>
    static T Shape<T>(T shape, params double[] xy) where T : IPointCollection
    {
        for (int i = 0; i < xy.Length; i += 2) shape.AddPoint(new PointClass { X = xy[i], Y = xy[i + 1] });
        return shape;
    }

    /// <summary>
    /// A closed ring traced from the origin up, across and down, so a box has area w times h: 100
    /// for the 10 by 10 box and 4 for the 2 by 2 one.
    /// </summary>
    static IPolygon Box(double w, double h) { return Shape(new PolygonClass(), 0, 0, 0, h, w, h, w, 0, 0, 0); }

    [Fact]
    public void FilterByArea_KeepsPolygonsInsideTheChosenLimits()
    {
        IPolygon big = Box(10, 10), small = Box(2, 2);

        // None keeps any polygon whatever the limits. MinArea and Bigger test the lower limit,
        // while Smaller and MaxArea test the upper one, and a maximum of 0 rejects the 4-unit box.
        Assert.True(big.FilterByArea(EnumPolygonAreaFilterMode.None, 500, 1));
        Assert.True(big.FilterByArea(EnumPolygonAreaFilterMode.MinArea, 50, 0));
        Assert.False(small.FilterByArea(EnumPolygonAreaFilterMode.Bigger, 50, 0));
        Assert.True(small.FilterByArea(EnumPolygonAreaFilterMode.MinArea, -1, 0));
        Assert.True(small.FilterByArea(EnumPolygonAreaFilterMode.Smaller, 0, 50));
        Assert.False(big.FilterByArea(EnumPolygonAreaFilterMode.MaxArea, 0, 50));
        Assert.False(small.FilterByArea(EnumPolygonAreaFilterMode.MaxArea, 0, 0));
        Assert.True(big.FilterByArea(EnumPolygonAreaFilterMode.General, 10, 200));
        // Both keeps nothing when the minimum exceeds the maximum, yet with both limits 0 it keeps
        // the 100-unit box.
        Assert.False(small.FilterByArea(EnumPolygonAreaFilterMode.Both, 10, 200));
        Assert.False(big.FilterByArea(EnumPolygonAreaFilterMode.Both, 200, 10));
        Assert.True(big.FilterByArea(EnumPolygonAreaFilterMode.Both, 0, 0));
    }

    [Fact]
    public void FilterByWidth_KeepsPolygonsInsideTheChosenWidthsAndGivesTheWidePieces()
    {
        IPolygon square = Box(10, 10), strip = Box(10, 1);

        Assert.True(square.FilterByWidth(EnumPolygonWidthFilterMode.WidthLargerThanMinWidth, 2, 0, out List<IPolygon> pieces));
        Assert.Single(pieces);
        // The single wide piece has area 64, that of the 10 by 10 square with each side moved in
        // by 1, half the minimum width of 2.
        Assert.Equal(64, ((IArea)pieces[0]).Area, 6);
        Assert.False(strip.FilterByWidth(EnumPolygonWidthFilterMode.MinWidth, 2, 0, out pieces));
        Assert.True(strip.FilterByWidth(EnumPolygonWidthFilterMode.WidthSmallerThanMaxWidth, 0, 5, out pieces));
        // The strip accepted by its maximum width, and any polygon under None, comes back itself
        // as the only piece; a rejected square leaves the list empty.
        Assert.Same(strip, pieces[0]);
        Assert.False(square.FilterByWidth(EnumPolygonWidthFilterMode.Smaller, 0, 5, out pieces));
        Assert.Empty(pieces);
        Assert.True(strip.FilterByWidth(EnumPolygonWidthFilterMode.WidthBetweenMinWidthAndMaxWidth, 0.5, 5, out pieces));
        Assert.False(square.FilterByWidth(EnumPolygonWidthFilterMode.WidthBetweenMinWidthAndMaxWidth, 0.5, 5, out pieces));
        Assert.False(strip.FilterByWidth(EnumPolygonWidthFilterMode.General, 2, 5, out pieces));
        Assert.True(strip.FilterByWidth(EnumPolygonWidthFilterMode.Both, 0, 0, out pieces));
        Assert.True(square.FilterByWidth(EnumPolygonWidthFilterMode.None, 0, 0, out pieces));
        Assert.Same(square, pieces[0]);
    }

    [Fact]
    public void FilterByLength_KeepsLinesStrictlyInsideTheLimits()
    {
        IPolyline longLine = Shape(new PolylineClass(), 0, 0, 10, 0), shortLine = Shape(new PolylineClass(), 0, 0, 3, 0);

        Assert.True(longLine.FilterByLength(EnumPolylineLengthFilterMode.GreaterThanMin, 5, 0));
        Assert.False(shortLine.FilterByLength(EnumPolylineLengthFilterMode.MinLength, 5, 0));
        Assert.True(shortLine.FilterByLength(EnumPolylineLengthFilterMode.LessThanMax, 0, 5));
        Assert.False(longLine.FilterByLength(EnumPolylineLengthFilterMode.MaxLength, 0, 5));
        // The 3-unit line at minimum 3 and the 10-unit line at maximum 10 both fail, so a length
        // equal to a limit is out.
        Assert.False(shortLine.FilterByLength(EnumPolylineLengthFilterMode.MinToMax, 3, 10));
        Assert.False(longLine.FilterByLength(EnumPolylineLengthFilterMode.Both, 3, 10));
        Assert.True(longLine.FilterByLength(EnumPolylineLengthFilterMode.MinToMax, 2, 11));
    }
}
