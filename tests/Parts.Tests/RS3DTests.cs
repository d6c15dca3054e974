using DRAMELIO.Check.RS3D;
using DRAMELIO.Check.RS3D.Coder;
using Xunit;

// Test of 020 (DRAMELIO.Check.RS3D): the position code of a point and of an extent on the 15-level grid.
public class RS3DTests
{
    [Fact]
    public void Coding_GivesEachLevelsCellOfAPointAndTheCommonCellsOfAnExtent()
    {
        BD2Coder.Init();
        // 116.4E 39.9N in arc seconds. Root 2x2 cell 1; level 0: column 04, row J; then the Z-order cells
        // 2, 5, 2, 5, 1, the 5x5 cell (column 4, row 4), and the point on the corner of every finer cell.
        Assert.Equal("NE" + "1" + "04J" + "25251" + "44" + "00" + "000" + "00000000", BD2Coder.Coding(419040, 143640));
        // A 36 x 36 second extent from that corner: the levels down to the 5x5 cell are shared, finer ones are X.
        Assert.Equal("NE104J2525144XXXXXXXXXXXXX", BD2Coder.Coding(419040, 419076, 143640, 143676));
        // An extent wider than a level-0 cell (112E-120E, 39N-41N) has only the root cell in common.
        Assert.Equal("NE1XXXXXXXXXXXXXXXXXXXXXXX", BD2Coder.Coding(403200, 432000, 140400, 147600));
    }

    [Fact]
    public void Coding_GivesASouthWestPointGivenNegativeTheCodeOfItsDistanceFromTheOrigin()
    {
        BD2Coder.Init(enumHemisphere.SW);
        // 74.006W 40.7128S in arc seconds, given negative (left and south): the same cells as 74.006E 40.7128N.
        Assert.Equal("SW012K02220021382120321443", BD2Coder.Coding(-266421.6, -146566.08));
    }
}
