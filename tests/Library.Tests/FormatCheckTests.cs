/*
 * Checks that FormatCheck.Execute matches delivery folder names against a county code list read
 * from the config folder. The test writes the list to a temporary folder as JSON and creates six
 * delivery folders. It runs the check and expects exactly one folder to pass. Each of the other
 * five gets its own message in the mismatch map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.LM.FormatCheck;
using Xunit;

// Tests of 048 (DRAMELIO.LM.FormatCheck): naming check of a delivery's geodatabases against the county code list.
public class FormatCheckTests
{
    [Fact]
    public void Execute_ReportsEachMisnamedDeliveryAndPassesTheRightOne()
    {
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        AppInfo.ConfigDir = dir;
        // The static dictionary is cleared before the run, so the result depends on the file
        // written here and not on a value left by another test.
        FormatCheck.CodeInfoDictionary = null;
        File.WriteAllText(Path.Combine(dir, "全国县级行政区划代码与名称.json"),
            "[{\"Name\":\"110101\",\"Value\":\"东城区\"},{\"Name\":\"110102\",\"Value\":\"西城区\"}]", Encoding.GetEncoding("gb2312"));
        var files = new List<string>();
        // Each name is a six-digit county code, a two-character batch number and the county name.
        // The first name, 110101 + 01 + 东城区, matches the list; each later name breaks one rule.
        foreach (var name in new[] { "11010101东城区.gdb", "11010201东城区.gdb", "99999901某区.gdb", "110101AB东城区.gdb", "1101010.gdb", "11010101东城区.mdb" })
        {
            var path = Path.Combine(dir, "交付", name);
            // Each delivery is created as a directory, so the last entry fails on its .mdb
            // extension and not because a file is missing.
            Directory.CreateDirectory(path);
            files.Add(path);
        }

        bool ok = new FormatCheck().Execute(files, out var match, out var mismatch, out var error);
        Directory.Delete(dir, true);

        Assert.False(ok);
        Assert.Equal(new[] { files[0] }, match);
        Assert.Equal("，行政区代码[110102]与行政区名称[东城区]不匹配", mismatch[files[1]]);
        Assert.Equal("，未知的行政区编码[999999]", mismatch[files[2]]);
        Assert.Equal("，批次号[AB]只能为整数", mismatch[files[3]]);
        Assert.Equal("，文件名称长度必须大于8", mismatch[files[4]]);
        Assert.Equal("，文件不是gdb", mismatch[files[5]]);
        // The error text wraps the path in brackets and follows it with the same message that the
        // mismatch map holds.
        Assert.Contains("[" + files[2] + "]，未知的行政区编码[999999]", error);
    }
}
