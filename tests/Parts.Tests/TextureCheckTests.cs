/*
 * Checks that TextureCheck.Execute reports texture images in a folder whose format, size or ratio
 * breaks its settings. Each test creates images or bad files with GDI+ in a temporary folder and
 * runs the check. It compares the returned messages, each of which is the full path followed by a
 * Chinese sentence.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DRAMELIO.Tool.TextureCheck;
using Xunit;

// Tests of 080 (DRAMELIO.Tool.TextureCheck): format, size and ratio checks of texture images in a folder.
public class TextureCheckTests
{
    static string NewDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// Creates the parent folder first, so images can be placed in subfolders, as with sub/b.png.
    /// </summary>
    static void Image(string path, int w, int h, ImageFormat format)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (var bmp = new Bitmap(w, h)) bmp.Save(path, format);
    }

    [Fact]
    public void Execute_ReportsWrongFormatOddSizeAndRatio()
    {
        var dir = NewDir();
        Image(Path.Combine(dir, "ok.png"), 64, 32, ImageFormat.Png);
        Image(Path.Combine(dir, "odd.png"), 33, 20, ImageFormat.Png);
        Image(Path.Combine(dir, "pic.jpg"), 64, 32, ImageFormat.Jpeg);
        File.WriteAllText(Path.Combine(dir, "note.txt"), "x");

        // Allowed extensions are .png only, the flag turns on the even-size check, zero leaves the
        // pixel limits unchecked, and the allowed ratios are 1:1 and 1:2.
        var msgs = new TextureCheck(dir, new List<string> { ".png" }, true, 0, 0, 0, 0,
            new List<Tuple<int, int>> { Tuple.Create(1, 1), Tuple.Create(1, 2) }).Execute();
        Directory.Delete(dir, true);

        // The .txt file gives no message. ok.png (64x32, ratio 32:64 = 1:2) passes. pic.jpg fails
        // on format. odd.png fails twice: its width 33 is odd, and its ratio, written height first
        // as 20:33, is not in the list.
        Assert.Equal(3, msgs.Count);
        Assert.Contains(Path.Combine(dir, "pic.jpg") + "文件不是.png文件格式。", msgs);
        Assert.Contains(Path.Combine(dir, "odd.png") + "文件尺寸宽33不是2的整数倍。", msgs);
        Assert.Contains(Path.Combine(dir, "odd.png") + "文件尺寸宽高比20:33不在1:1、1:2内。", msgs);
    }

    [Fact]
    public void Execute_KeepsSizesPairedWithFilesAfterUnreadableOne_AndChecksLimitsAndRatio()
    {
        var dir = NewDir();
        // Three bytes with a .png name cannot be read as an image. Its message comes before the
        // messages for b in the subfolder, and b's sizes are its own.
        File.WriteAllBytes(Path.Combine(dir, "a_bad.png"), new byte[] { 1, 2, 3 });
        var b = Path.Combine(dir, "sub", "b.png");
        Image(b, 100, 50, ImageFormat.Png);

        // Limits of 60 and 90 with a 100x50 image give one message for width over 90 and one for
        // height under 60. The reduced ratio 50:100 = 1:2 is not the allowed 1:3.
        var msgs = new TextureCheck(dir, new List<string>(), false, 60, 60, 90, 90,
            new List<Tuple<int, int>> { Tuple.Create(1, 3) }).Execute();
        Directory.Delete(dir, true);

        Assert.Equal(new[] {
            Path.Combine(dir, "a_bad.png") + "文件无法读取，不是有效的照片文件。",
            b + "文件尺寸宽100大于90像素。",
            b + "文件尺寸高50小于60像素。",
            b + "文件尺寸宽高比1:2不在1:3内。" }, msgs);
        Assert.Single(new TextureCheck(dir, new List<string>(), true, 0, 0, 0, 0, new List<Tuple<int, int>>()).Execute());
    }

    [Fact]
    public void Execute_ChecksOnlyTheMaximumThatIsSet()
    {
        var dir = NewDir();
        var a = Path.Combine(dir, "a.png");
        Image(a, 100, 50, ImageFormat.Png);

        // Only the last limit, the maximum height, is non-zero, so the 100-pixel width gives no
        // message and the 50-pixel height is reported against 40.
        var msgs = new TextureCheck(dir, new List<string>(), false, 0, 0, 0, 40, new List<Tuple<int, int>>()).Execute();
        Directory.Delete(dir, true);

        Assert.Equal(new[] { a + "文件尺寸高50大于40像素。" }, msgs);
    }
}
