/*
 * Each Run call builds a fresh folder tree and an XML rule file, runs FileSystemChecker.Check from
 * a start folder and returns its list of messages. Root wraps the given rule types in a root
 * folder node, and can put an optional Data block before CheckRules. A tree that passes gives the
 * single message "没有错误". Other messages are matched by suffix or substring, so their leading part
 * is not pinned. Each call uses its own GUID-named folder and deletes it in finally, so the tests
 * share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Check.Tool.FileSystem;
using Xunit;

// Tests of 002 (Check.Tool.FileSystem): the folder-structure check against an XML rule file.
public class FileSystemTests
{
    // Makes <tmp>/root with the given entries ("x/" = folder), writes the rules and runs the check from root/start.
    static List<string> Run(string rules, string start, params string[] entries)
    {
        // The "N" format gives 32 hex digits with no hyphens, so each call gets a folder of its
        // own.
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        var root = Path.Combine(dir, "root");
        Directory.CreateDirectory(root);
        foreach (var e in entries)
        {
            var p = Path.Combine(root, e);
            if (e.EndsWith("/")) { Directory.CreateDirectory(p); continue; }
            // Creates the parent folders, such as data for "data/2020_DOM.tif", so an entry need
            // not list its own parents.
            Directory.CreateDirectory(Path.GetDirectoryName(p));
            File.WriteAllText(p, "");
        }
        var xml = Path.Combine(dir, "rules.xml");
        // rules.xml is written in dir, not in root, so it is not one of the entries being checked.
        File.WriteAllText(xml, "<FileCheck>" + rules + "</FileCheck>");
        // The finally block deletes the tree even when Check throws.
        try { return new FileSystemChecker(Path.Combine(root, start), xml).Check(); }
        finally { Directory.Delete(dir, true); }
    }

    /// <summary>
    /// Parameter "root" matches the name of the folder that Run creates. Any data text is placed
    /// before CheckRules inside FileCheck.
    /// </summary>
    static string Root(string types, string data = "") =>
        data + "<CheckRules><File Id=\"1\" Name=\"root\" DirOrFile=\"Dir\"><Rule Type=\"唯一值规则\" Parameter=\"root\"/><FileSystem>" + types + "</FileSystem></File></CheckRules>";

    [Fact]
    public void Check_ReportsMissingRequiredForbiddenAndUnrelatedEntries()
    {
        var rules = Root("<FileSystemType Type=\"必有文件\"><File Id=\"2\" Name=\"说明\" Extension=\".txt\"><Rule Type=\"唯一值规则\" Parameter=\"readme\"/></File>"
            + "<File Id=\"3\" Name=\"数据\" DirOrFile=\"Dir\"><Rule Type=\"唯一值规则\" Parameter=\"data\"/></File></FileSystemType>"
            + "<FileSystemType Type=\"必无文件\"><File Id=\"4\" Name=\"临时\" Extension=\".tmp\"/></FileSystemType>");

        // readme.txt and the data folder meet both 必有文件 entries, and there is no .tmp file, so the
        // tree passes.
        Assert.Equal(new[] { "没有错误" }, Run(rules, "", "readme.txt", "data/"));

        // This tree gives three messages: readme.txt is missing, x.tmp is reported under 必无文件, and
        // other.doc is unrelated. x.tmp must not appear again among the unrelated files.
        var errors = Run(rules, "", "data/", "x.tmp", "other.doc");
        Assert.Equal(3, errors.Count);
        Assert.Contains(errors, e => e.EndsWith("必有文件[说明]缺失"));
        Assert.Contains(errors, e => e.EndsWith("有多余文件：[x.tmp]"));
        Assert.Contains(errors, e => e.Contains("无关文件") && e.EndsWith("other.doc") && !e.Contains("x.tmp"));
    }

    [Fact]
    public void FileGroupsMustPairOneToOne_AndCombineGroupsNeedEnoughKinds()
    {
        var group = Root("<FileSystemType Type=\"可选文件\"><FileGroup><File Id=\"2\" Name=\"shp\" Extension=\".shp\"/>"
            + "<File Id=\"3\" Name=\"dbf\" Extension=\".dbf\"/></FileGroup></FileSystemType>");
        // a.shp pairs with a.dbf by base name, but b.shp has no partner, which gives one message
        // about 1 missing dbf.
        var errors = Run(group, "", "a.shp", "b.shp", "a.dbf");
        Assert.Single(errors);
        Assert.EndsWith("缺少[1]个[dbf]", errors[0]);

        // Parameter "1" is the least number of the listed kinds that must be present.
        var combine = Root("<FileSystemType Type=\"合并必有文件\" Parameter=\"1\"><File Id=\"2\" Name=\"tif\" Extension=\".tif\"/>"
            + "<File Id=\"3\" Name=\"img\" Extension=\".img\"/></FileSystemType>");
        // An empty tree has 0 of the two kinds, which is below 1.
        errors = Run(combine, "");
        Assert.Single(errors);
        Assert.EndsWith("至少应有[tif、img]中的[1]种，但实际只有[0]种，与规定不一致", errors[0]);
        Assert.Equal(new[] { "没有错误" }, Run(combine, "", "a.img"));
    }

    [Fact]
    public void StructureRuleUsesPredefinedStrings_AndStartNodeClimbsToTreeRoot()
    {
        // The check starts in data, which is marked IsStartNode, yet the root rule is still
        // applied. The 结构性规则 pattern needs one of the Data values for |年份| followed by "_DOM".
        var rules = Root("<FileSystemType Type=\"必有文件\"><File Id=\"2\" Name=\"数据\" DirOrFile=\"Dir\" IsStartNode=\"true\"><Rule Type=\"唯一值规则\" Parameter=\"data\"/>"
            + "<FileSystem><FileSystemType Type=\"可选文件\"><File Id=\"3\" Name=\"影像\" Extension=\".tif\"><Rule Type=\"结构性规则\" Parameter=\"|年份|/_DOM\"/></File>"
            + "</FileSystemType></FileSystem></File></FileSystemType>",
            "<Data><String Name=\"|年份|\"><Value>2020</Value><Value>2021</Value></String></Data>");

        // 2019 is not a listed value, and "_DOMX" goes past the pattern, so the whole name must
        // match. Both files end up in a single unrelated message.
        var errors = Run(rules, "data", "data/2020_DOM.tif", "data/2019_DOM.tif", "data/2021_DOMX.tif");
        var unrelated = Assert.Single(errors);
        Assert.Contains("2019_DOM.tif", unrelated);
        Assert.Contains("2021_DOMX.tif", unrelated);
        Assert.DoesNotContain("2020_DOM.tif", unrelated);
    }

    [Fact]
    public void ConsistencyRuleComparesWithTheOwnAncestorFolder()
    {
        // Parameter "2" points to the folder node with Id 2: the file's name must equal the name
        // of that folder.
        var rules = Root("<FileSystemType Type=\"可选文件\"><File Id=\"2\" Name=\"图幅\" DirOrFile=\"Dir\"><FileSystem><FileSystemType Type=\"可选文件\">"
            + "<File Id=\"3\" Name=\"同名\" Extension=\".txt\"><Rule Type=\"一致性规则\" Parameter=\"2\"/></File></FileSystemType></FileSystem></File></FileSystemType>");

        // A1/A1.txt matches its own folder. A2/A1.txt does not match, even though a folder named
        // A1 exists next to it.
        var unrelated = Assert.Single(Run(rules, "", "A1/A1.txt", "A2/A1.txt"));
        Assert.Contains(Path.Combine("A2", "A1.txt"), unrelated);
        Assert.DoesNotContain(Path.Combine("A1", "A1.txt"), unrelated);
    }

    [Fact]
    public void ConsistencyRuleDoesNotTakeAFolderOfAnotherBranchAsAncestor()
    {
        // The rule sits on Id 4 and points two folder levels up, to Id 2.
        var rules = Root("<FileSystemType Type=\"可选文件\"><File Id=\"2\" Name=\"图幅\" DirOrFile=\"Dir\"><FileSystem><FileSystemType Type=\"可选文件\">"
            + "<File Id=\"3\" Name=\"分幅\" DirOrFile=\"Dir\"><FileSystem><FileSystemType Type=\"可选文件\">"
            + "<File Id=\"4\" Name=\"同名\" Extension=\".txt\"><Rule Type=\"一致性规则\" Parameter=\"2\"/></File></FileSystemType></FileSystem></File>"
            + "</FileSystemType></FileSystem></File></FileSystemType>");

        // A2/A1/A1.txt lies under A2, not A1: its name matches no folder it is in.
        var unrelated = Assert.Single(Run(rules, "", "A1/B/A1.txt", "A2/A1/A1.txt"));
        Assert.Contains(Path.Combine("A2", "A1", "A1.txt"), unrelated);
    }
}
