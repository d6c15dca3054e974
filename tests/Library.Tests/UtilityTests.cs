using DRAMELIO.Frame.Utility.Helper;
using Xunit;

// Tests of 047 (DRAMELIO.Frame.Utility): helpers shared by the desktop parts.
public class UtilityTests
{
    [Fact]
    public void RelativePathClimbsFromTheFolderToTheCommonParent()
    {
        Assert.Equal("sub/f.txt", ZipHelper.GetRelativePath(@"D:\data\src", @"D:\data\src\sub\f.txt"));
        Assert.Equal("../../x/y.txt", ZipHelper.GetRelativePath(@"C:\a\b\c", @"C:\a\x\y.txt"));
    }
}
