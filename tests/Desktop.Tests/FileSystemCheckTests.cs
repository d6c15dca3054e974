/*
 * Tests for a folder-structure checker. They build throwaway folders and write rule workbooks, or
 * edit the rules through the configuration screen, then check the folder and read back the
 * opinions it reports. The helper-based tests call the checker directly and fail on any exception
 * it collects. The last test goes through both screens: it saves parameters and structure from the
 * editor, then runs the check screen on the same workbook.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Navigation;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Tool.FileSystemCheck;
using DRAMELIO.Tool.FileSystemCheck.Entity;
using DRAMELIO.Tool.FileSystemCheck.Result;
using DRAMELIO.Tool.FileSystemCheck.Tools;
using DRAMELIO.Tool.FileSystemCheck.UcEditors;
using Xunit;

// Tests of 079 (DRAMELIO.Tool.FileSystemCheck): a folder-structure rule set defined in UcEditConfig, a delivery folder
// checked against it in UcCheckResult, and the name-matching rules the check rests on.
public class FileSystemCheckTests
{
    /// <summary>A new folder holding the given files (paths relative to it; "x/" = folder).</summary>
    private static string MakeFolder(params string[] entries)
    {
        // A new GUID-named folder under the temp path for each call, so tests never share files or
        // see leftovers.
        var dir = Path.Combine(Path.GetTempPath(), "DesktopTests", "fsc" + Guid.NewGuid().ToString("N"));
        foreach (var e in entries)
        {
            var p = Path.Combine(dir, e);
            // A trailing slash makes an empty folder only; no file is written for that entry.
            if (e.EndsWith("/")) { Directory.CreateDirectory(p); continue; }
            // Parent folders are created first because File.WriteAllText does not create them.
            Directory.CreateDirectory(Path.GetDirectoryName(p));
            File.WriteAllText(p, "x");
        }
        return dir;
    }

    private static T Field<T>(object o, string name) => DesktopUi.Field<T>(o, name);

    /// <summary>Opens a property's collection editor as the property grid does, acts on its list and keeps what it returns.</summary>
    private static void EditCollection(object owner, string property, Action<UcCollectionAttrEditor, GridView> act)
    {
        // The property's own UITypeEditor is used, so the test goes through the same collection
        // editor the property grid would open.
        var descriptor = TypeDescriptor.GetProperties(owner)[property];
        var editor = (UITypeEditor)descriptor.GetEditor(typeof(UITypeEditor));
        // The form handler is registered before EditValue runs, so it is in place when EditValue
        // opens the editor form; closing the form lets EditValue return.
        DesktopUi.Expect<XtraForm>(form =>
        {
            var uc = form.Controls.OfType<UcCollectionAttrEditor>().Single();
            act(uc, Field<GridView>(uc, "gridView1"));
            form.Close();
        });
        // Writing EditValue's result back through the descriptor is what keeps the edit on the
        // owner object; without it the rows added in the form would be lost.
        descriptor.SetValue(owner, editor.EditValue(null, null, descriptor.GetValue(owner)));
    }

    /// <summary>Picks an entry of the editor's "添加" menu (one per rule type).</summary>
    private static void Add(UcCollectionAttrEditor uc, string ruleType) =>
        Field<BarManager>(uc, "barManager1").Items.OfType<BarButtonItem>().Single(i => i.Caption == ruleType).PerformClick();


    /// <summary>Writes a configuration: 目录结构 rows (编号, 父级目录, 是否必选, 是文件夹, 扩展名, 检查大小写, 检查规则, 检查条件, 检查参数, 错误描述), 规则参数 and 枚举值.</summary>
    private static string Config(string dir, string[][] structure, string[][] ruleParams, params string[][] enumValues)
    {
        // The workbook sits inside the test folder, so a check must target a subfolder or it would
        // meet this file too.
        var file = Path.Combine(dir, "规则.xlsx");
        var table = FileStructureTable.CreateEmptyable();
        foreach (var row in structure) table.Rows.Add(row);
        ExcelTool.SaveDataToTable(file, FileSystemCheck.FileSystemTableName, table, false);
        ExcelTool.SaveDataToTable(file, FileSystemCheck.RuleParamTableName, Table(new[] { "规则名称", "规则类型", "参数" }, ruleParams), false);
        // The enum sheet is optional: its first array is the header row and the remaining arrays
        // are data rows.
        if (enumValues.Length > 0) ExcelTool.SaveDataToTable(file, FileSystemCheck.EnumValueTableName, Table(enumValues[0], enumValues.Skip(1).ToArray()), false);
        return file;
    }

    /// <summary>
    /// Adds every column as text and then the given rows in order.
    /// </summary>
    private static DataTable Table(string[] columns, string[][] rows)
    {
        var table = new DataTable();
        foreach (var c in columns) table.Columns.Add(c);
        foreach (var r in rows) table.Rows.Add(r);
        return table;
    }

    private static List<string> Check(string folder, string config)
    {
        // Asserting no exceptions makes a rule that fails to run break the test instead of just
        // changing the opinion count.
        FileSystemCheck.Execute(folder, config, out var opinions, out var exceptions, null, false);
        Assert.Empty(exceptions);
        return opinions;
    }

    [Fact]
    public void KeyValueSection_MatchesACodeOnlyWithItsOwnName()
    {
        var root = MakeFolder("数据/110000北京市_报告.txt", "数据/120000天津市_报告.txt", "数据/120000北京市_报告.txt");
        var config = Config(root,
            new[]
            {
                new[] { "1", "-1", "1", "是", "", "-1", "分段结构", "", "数据", "" },
                new[] { "1", "-1", "", "", "", "", "包含指定文件", "", "=?,2", "" },
                new[] { "2", "1", "1", "否", ".txt", "-1", "分段结构", "", "|区划|/_报告", "" },
            },
            new[] { new[] { "区划", "键值对", "行政区:代码;名称" } },
            new[] { "枚举值名称", "代码", "名称" }, new[] { "行政区", "110000", "北京市" }, new[] { "行政区", "120000", "天津市" });

        // The subfolder 数据 is checked, not root, which also holds the rule workbook.
        var opinions = Check(Path.Combine(root, "数据"), config);

        // Each opinion wraps the offending name in an OrangeRed font tag, so element 1 after
        // splitting on both tags is that name alone; here only the code paired with the other
        // region's name is reported.
        Assert.Equal("120000北京市_报告.txt", Assert.Single(opinions).Split(new[] { "<font color='OrangeRed'>", "</font>" }, StringSplitOptions.None)[1]);
    }

    [Fact]
    public void BracketsInAMatchedSection_AreMatchedAsThemselves()
    {
        var root = MakeFolder("数据/图(1_报告.txt", "数据/图[2]_报告.txt", "数据/图3-报告.txt");
        var config = Config(root,
            new[]
            {
                new[] { "1", "-1", "1", "是", "", "-1", "分段结构", "", "数据", "" },
                new[] { "1", "-1", "", "", "", "", "包含指定文件", "", "=?,2", "" },
                new[] { "2", "1", "1", "否", ".txt", "-1", "分段结构", "", "|名称|/_报告", "" },
            },
            new[] { new[] { "名称", "正则表达", "[^_]+" } });

        var opinions = Check(Path.Combine(root, "数据"), config);

        // Only the name without _报告 is reported, so names with ( and [ ] pass the 名称 section as
        // literal characters.
        Assert.Contains("图3-报告.txt", Assert.Single(opinions));
    }

    [Fact]
    public void PartMatch_FileCodeMustEqualItsFolderCode()
    {
        var root = MakeFolder("110000_成果/110000_DLTB.shp", "110000_成果/110000_DLTB.shx", "110000_成果/110000_DLTB.dbf",
            "110000_成果/120000_DLTB.shp", "110000_成果/120000_DLTB.shx", "110000_成果/120000_DLTB.dbf");
        var config = Config(root,
            new[]
            {
                new[] { "1", "-1", "1", "是", "", "-1", "分段结构", "", "|代码|/_成果", "" },
                new[] { "2", "1", "1", "否", ".shp", "-1", "分段结构", "", "|代码|/_DLTB", "" },
                new[] { "2", "1", "1", "", "", "", "部分一致性", "", "1<<1/1", "代码与目录不一致" },
            },
            new[] { new[] { "代码", "正则表达", @"\d{6}" } });

        var opinions = Check(Path.Combine(root, "110000_成果"), config);

        // One opinion for six files: only the mismatched .shp is reported, not its .shx or .dbf.
        var opinion = Assert.Single(opinions);
        Assert.Contains("120000_DLTB.shp]，文件多余或命名错误", opinion);
        // The part-match rule's error text is carried into the opinion.
        Assert.Contains("代码与目录不一致", opinion);
    }

    [Fact]
    public void PartMatch_ComparesNamePartsFromAnOffsetToTheEnd()
    {
        // Folder and file codes differ in their two leading letters (XA, XB), so only a comparison
        // that skips them accepts XB110000 and rejects XB120000.
        var root = MakeFolder("XA110000_成果/XB110000_DLTB.shp", "XA110000_成果/XB110000_DLTB.shx", "XA110000_成果/XB110000_DLTB.dbf",
            "XA110000_成果/XB120000_DLTB.shp", "XA110000_成果/XB120000_DLTB.shx", "XA110000_成果/XB120000_DLTB.dbf");
        var config = Config(root,
            new[]
            {
                new[] { "1", "-1", "1", "是", "", "-1", "分段结构", "", "|代码|/_成果", "" },
                new[] { "2", "1", "1", "否", ".shp", "-1", "分段结构", "", "|代码|/_DLTB", "" },
                new[] { "2", "1", "1", "", "", "", "部分一致性", "", "1:2-?<<1:2-?/1", "代码与目录不一致" },
            },
            new[] { new[] { "代码", "正则表达", @"[A-Z]{2}\d{6}" } });

        var opinions = Check(Path.Combine(root, "XA110000_成果"), config);

        Assert.Contains("XB120000_DLTB.shp]，文件多余或命名错误", Assert.Single(opinions));
    }

    [Fact]
    public void DefineRuleSet_ThenCheckFolder_ReportsMissingAndMisnamedOrExtraFiles()
    {
        // One valid triple, one triple with a five-digit code and a stray zip; the expected
        // opinions are the missing 说明 file, the misnamed 11000 shapefile and the extra zip.
        var root = MakeFolder("110000_成果/110000_DLTB.shp", "110000_成果/110000_DLTB.shx", "110000_成果/110000_DLTB.dbf",
            "110000_成果/11000_DLTB.shp", "110000_成果/11000_DLTB.shx", "110000_成果/11000_DLTB.dbf", "110000_成果/备份.zip");
        // The workbook does not exist yet; the two save buttons below write it at this path.
        var config = Path.Combine(root, "规则.xlsx");
        var texts = new List<string>();
        var opinions = new List<string>();
        // All UI work runs inside DesktopUi.Run; results are gathered into lists and asserted
        // after it returns.
        DesktopUi.Run(() =>
        {
            var uc = new UcEditConfig();
            DesktopUi.Host(uc);
            uc.LoadConfig(config);
            var tabs = Field<TabPane>(uc, "tabPane1");

            // 规则参数: a six-digit region code.
            tabs.SelectedPage = Field<TabNavigationPage>(uc, "pageRuleParam");
            // Pumping messages after switching pages lets the parameter page show its editor
            // before it is looked up.
            Application.DoEvents();
            var ruleEditor = Field<TabNavigationPage>(uc, "pageRuleParam").Controls.OfType<UcRuleParameterEditor>().Single();
            Field<BarButtonItem>(ruleEditor, "btnAddRule").PerformClick();
            var ruleView = Field<GridView>(ruleEditor, "gridView1");
            ruleView.SetRowCellValue(ruleView.FocusedRowHandle, "RuleName", "行政区代码");
            // Focused-row edits go through the grid so the editor's own bindings receive them.
            ruleView.SetRowCellValue(ruleView.FocusedRowHandle, "CheckType", EnumMatchRuleParameter.Regular);
            ruleView.SetRowCellValue(ruleView.FocusedRowHandle, "CheckParam", @"\d{6}");
            // Each save shows a message box; registering the answer before the click records its
            // text into texts, whose order is checked at the end.
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Field<BarButtonItem>(ruleEditor, "btnSave").PerformClick();

            // 目录结构: folder <code>_成果 holding only <code>_DLTB.shp (2) and 说明.txt/.doc (3), both required.
            tabs.SelectedPage = Field<TabNavigationPage>(uc, "pageStructure");
            var view = Field<GridView>(uc, "gridView1");
            // With nothing focused, the first add-child creates the top row (Id 1, ParentId -1, as
            // asserted below).
            Field<BarButtonItem>(uc, "btnAddChild").PerformClick();
            var folder = (FileStructureConfig)view.GetFocusedRow();
            EditCollection(folder, nameof(FileStructureConfig.MatchedParameter), (ed, rows) =>
            {
                // Two match rules in order, regex then static text; only the static-text row,
                // index 1, gets a parameter.
                Add(ed, "正则表达");
                Add(ed, "静态文本");
                ((DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules.MatchRuleBase)rows.GetRow(1)).RuleParameter = "_成果";
            });
            EditCollection(folder, nameof(FileStructureConfig.VerifyRules), (ed, rows) =>
            {
                Add(ed, "包含指定文件");
                // The verify rule is the only row, so it is row 0.
                var rule = (DRAMELIO.Tool.FileSystemCheck.Entity.VerifyRules.VerifyRuleBase)rows.GetRow(0);
                rule.RuleParameter = "=?,2/3";
                rule.ErrorDescribe = "只能有图斑和说明";
            });

            // The folder row is focused now, so this add-child creates row 2 under it.
            Field<BarButtonItem>(uc, "btnAddChild").PerformClick();
            var shp = (FileStructureConfig)view.GetFocusedRow();
            shp.IsFolder = false;
            shp.Extension = ".shp";
            EditCollection(shp, nameof(FileStructureConfig.MatchedParameter), (ed, rows) =>
            {
                Add(ed, "正则表达");
                Add(ed, "静态文本");
                ((DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules.MatchRuleBase)rows.GetRow(1)).RuleParameter = "_DLTB";
            });

            // Add-sibling from the shapefile row gives row 3 with the same parent 1.
            Field<BarButtonItem>(uc, "btnAddSibling").PerformClick();
            var doc = (FileStructureConfig)view.GetFocusedRow();
            doc.IsFolder = false;
            // Two extensions separated by a semicolon let 说明 be either a .txt or a .doc file.
            doc.Extension = ".txt;.doc";
            EditCollection(doc, nameof(FileStructureConfig.MatchedParameter), (ed, rows) =>
            {
                Add(ed, "静态文本");
                ((DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules.MatchRuleBase)rows.GetRow(0)).RuleParameter = "说明";
            });
            // Reading Id and ParentId for rows 0 to 2 confirms the tree the add buttons built
            // before it is saved.
            Assert.Equal(new[] { "1/-1", "2/1", "3/1" }, new[] { 0, 1, 2 }.Select(h => view.GetRowCellValue(h, "Id") + "/" + view.GetRowCellValue(h, "ParentId")));
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Field<BarButtonItem>(uc, "btnSave").PerformClick();

            // The check screen starts from the configuration just edited.
            var check = new UcCheckResult();
            DesktopUi.Host(check);
            // A new check screen starts from the configuration path just saved.
            Assert.Equal(config, Field<ButtonEdit>(check, "txtConfig").Text);
            Field<ButtonEdit>(check, "txtFolder").Text = Path.Combine(root, "110000_成果");
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Field<SimpleButton>(check, "btnCheck").PerformClick();
            var result = Field<GridView>(check, "gridView1");
            // Type and description are joined with a bar so the assertions below can test the
            // opinion kind and its text together.
            for (var h = 0; h < result.RowCount; h++) opinions.Add(result.GetRowCellValue(h, UcCheckResult.TypeColumnName) + "|" + result.GetRowCellValue(h, UcCheckResult.DescribeColumnName));
        });

        // The two save messages and the finish message arrive in this order, and the finish
        // message counts 3 opinions and 0 exceptions.
        Assert.Equal(new[] { "文件名结构参数信息已保存", "目录结构配置已保存", "检查完成，共3条检查意见，0条异常信息" }, texts);
        Assert.Equal(3, opinions.Count);
        Assert.Contains(opinions, o => o.StartsWith("检查意见|") && o.EndsWith("目录下文件[说明]缺失"));
        Assert.Contains(opinions, o => o.Contains("[<font color='OrangeRed'>11000_DLTB.shp</font>]文件多余或命名错误") && o.Contains("只能有图斑和说明"));
        Assert.Contains(opinions, o => o.Contains("[<font color='OrangeRed'>备份.zip</font>]文件多余或命名错误"));
        // The correctly named 110000 triple appears in no opinion.
        Assert.DoesNotContain(opinions, o => o.Contains("110000_DLTB"));
    }
}
