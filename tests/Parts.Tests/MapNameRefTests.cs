/*
 * Each test calls BasicMapName, LargeMapName, FormulaExtent or FormulaParse with literal sheet
 * numbers or formulas and compares the result with an exact value. An extent is eight numbers that
 * give the corners in the order (minX,minY), (minX,maxY), (maxX,maxY), (maxX,minY). No test shares
 * state with another.
 */
using System;
using System.Collections.Generic;
using DRAMELIO.Check.MapNameRef;
using Xunit;

// Tests of 015 (DRAMELIO.Check.MapNameRef): sheet-number parsing/validation, sheet extents, neighbours and extent formulas.
public class MapNameRefTests
{
    [Fact]
    public void BasicMapName_ValidatesAndComputesSheetExtent()
    {
        string std;
        // The sheet number is taken out of a longer file name and returned in upper case through
        // std.
        Assert.True(BasicMapName.MapNameValidate("road_j50b001001.shp", out std));
        Assert.Equal("J50B001001", std);
        // A name that fails validation gives false and an empty std.
        Assert.False(BasicMapName.MapNameValidate("J50X001", out std));
        Assert.Equal("", std);

        // Column 50 starts at (50-31)*6 = 114°E and row J spans 36-40°N. B sheet 001/001 is the
        // north-west 3°×2° part of that cell, so it covers 114-117E and 38-40N.
        Assert.Equal(new List<double> { 114, 38, 114, 40, 117, 40, 117, 38 }, BasicMapName.CalculateExtentByMapName("J50B001001"));
        // Assert.Throws matches the exact type, so a name that is too short must raise a plain
        // Exception.
        Assert.Throws<Exception>(() => BasicMapName.CalculateExtentByMapName("J50"));
    }

    [Fact]
    public void BasicMapName_FindsNeighbourSheets()
    {
        Assert.Equal("J50B001002", BasicMapName.CalculateNeighborMapName("J50B001001", enumMapDirection.E));
        // Row 001 is the northern edge of J, so the sheet to the north is row 002 of K.
        Assert.Equal("K50B002001", BasicMapName.CalculateNeighborMapName("J50B001001", enumMapDirection.N));
        Assert.Equal("J50B002001", BasicMapName.CalculateNeighborMapName("J50B001001", enumMapDirection.S));
        // Rows above O (60°N) are found as well.
        Assert.Equal("Q50B002001", BasicMapName.CalculateNeighborMapName("P50B001001", enumMapDirection.N));
    }

    [Fact]
    public void BasicMapName_KeepsFourDigitRowAndColumn()
    {
        string std;
        // Four-digit row and column parts keep their width when they are normalised and when the
        // neighbour is computed.
        Assert.True(BasicMapName.MapNameValidate("J50I00010001", out std));
        Assert.Equal("J50I00010001", std);
        Assert.Equal("J50I00010002", BasicMapName.CalculateNeighborMapName("J50I00010001", enumMapDirection.E));
        Assert.Equal("NJ50I00010002", BasicMapName.CalculateNeighborMapName("NJ50I00010001", enumMapDirection.E));
    }

    [Fact]
    public void BasicMapName_HandlesSouthernHemisphereEquatorAndDateLine()
    {
        Assert.Equal(enumEarthDirection.S, BasicMapName.GetEarthDirection("SA01B001001"));
        // In the south, sheet row 001 lies next to the equator (0 to -2), and column 01 starts at
        // -180.
        Assert.Equal(new List<double> { -180, -2, -180, 0, -177, 0, -177, -2 }, BasicMapName.CalculateExtentByMapName("SA01B001001"));
        Assert.Equal("SA01B001001", BasicMapName.CalculateNeighborMapName("NA01B002001", enumMapDirection.S));
        Assert.Equal("NA01B002001", BasicMapName.CalculateNeighborMapName("SA01B001001", enumMapDirection.N));
        // East of column 60, the name wraps across the date line to column 01.
        Assert.Equal("NA01B001001", BasicMapName.CalculateNeighborMapName("NA60B001002", enumMapDirection.E));
    }

    [Fact]
    public void BasicMapName_CentralMeridianAndZoneFollowSheetCentre()
    {
        // J50D001001 spans 114-114.5 E.
        Assert.Equal(114, BasicMapName.GetCentralMeridian("J50D001001", true));
        // The sheet centre is 114.25E. The nearest 3° meridian is 114, which is zone 114/3 = 38.
        // The 6° zone is 50, with its meridian at 50*6-183 = 117.
        Assert.Equal(117, BasicMapName.GetCentralMeridian("J50D001001", false));
        Assert.Equal(38, BasicMapName.GetZone("J50D001001", true));
        Assert.Equal(50, BasicMapName.GetZone("J50D001001", false));
    }

    [Fact]
    public void LargeMapName_ComputesExtentAndNeighbour()
    {
        string std;
        Assert.True(LargeMapName.MapNameValidate("30.50-20.50", out std));
        Assert.Equal("30.50-20.50", std);
        // Both kilometre values become metres. The first number, 30.5, gives Y = 30500 and the
        // second, 20.0, gives X = 20000, and each side of the square sheet is 500 m.
        Assert.Equal(new List<double> { 20000, 30500, 20000, 31000, 20500, 31000, 20500, 30500 },
            LargeMapName.CalculateExtentByMapName("30.5-20.0", enumMapScale.J, enumMapFrameType.Square, 0, 0));
        Assert.Equal("30.5-20.5", LargeMapName.CalculateNeighborMapName("30.5-20.0", enumMapScale.J, enumMapFrameType.Square, enumMapDirection.E));
        Assert.Equal("31.5-20.0", LargeMapName.CalculateNeighborMapName("30.5-20.0", enumMapScale.I, enumMapFrameType.Rectangle, enumMapDirection.N));
    }

    [Fact]
    public void FormulaExtent_AppliesFormulasToSheetCorners()
    {
        var corners = new List<double> { 114, 38, 114, 40, 117, 40, 117, 38 };
        // CellSize * Extension works out to 1 and ConstValue is 1, so each side of the 114-117 ×
        // 38-40 extent grows by 1.
        var res = FormulaExtent.GetFormulaExtentPoint("Xmin = MinX - CellSize * Extension", "Xmax = MaxX + CellSize * Extension",
            "Ymin = MinY - ConstValue", "Ymax = MaxY + ConstValue", 0.5, 2, 1, corners);
        Assert.Equal(new List<double> { 113, 37, 113, 41, 118, 41, 118, 37 }, res);
    }

    /// <summary>
    /// Tokens are separated by spaces, and - and / group from the left. Int(3.7) gives 3, and
    /// Int(7)/Int(2) gives 3, not 3.5.
    /// </summary>
    [Theory]
    [InlineData("1 + 2 * 3", 7)]
    [InlineData("( 1 + 2 ) * 3", 9)]
    [InlineData("10 - 4 - 3", 3)]
    [InlineData("8 / 4 / 2", 1)]
    [InlineData("Int ( 3.7 ) + 1", 4)]
    [InlineData("Int ( 7 ) / Int ( 2 )", 3)]
    public void FormulaParse_HonoursPrecedenceBracketsAndFunctions(string exp, double expected)
    {
        Assert.Equal(expected, new FormulaParse().ParseExpression(exp));
    }
}
