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
        var dir = Path.Combine(Path.GetTempPath(), "DesktopTests", "fsc" + Guid.NewGuid().ToString("N"));
        foreach (var e in entries)
        {
            var p = Path.Combine(dir, e);
            if (e.EndsWith("/")) { Directory.CreateDirectory(p); continue; }
            Directory.CreateDirectory(Path.GetDirectoryName(p));
            File.WriteAllText(p, "x");
        }
        return dir;
    }

    private static T Field<T>(object o, string name) => DesktopUi.Field<T>(o, name);

    /// <summary>Opens a property's collection editor as the property grid does, acts on its list and keeps what it returns.</summary>
    private static void EditCollection(object owner, string property, Action<UcCollectionAttrEditor, GridView> act)
    {
        var descriptor = TypeDescriptor.GetProperties(owner)[property];
        var editor = (UITypeEditor)descriptor.GetEditor(typeof(UITypeEditor));
        DesktopUi.Expect<XtraForm>(form =>
        {
            var uc = form.Controls.OfType<UcCollectionAttrEditor>().Single();
            act(uc, Field<GridView>(uc, "gridView1"));
            form.Close();
        });
        descriptor.SetValue(owner, editor.EditValue(null, null, descriptor.GetValue(owner)));
    }

    /// <summary>Picks an entry of the editor's "添加" menu (one per rule type).</summary>
    private static void Add(UcCollectionAttrEditor uc, string ruleType) =>
        Field<BarManager>(uc, "barManager1").Items.OfType<BarButtonItem>().Single(i => i.Caption == ruleType).PerformClick();


    /// <summary>Writes a configuration: 目录结构 rows (编号, 父级目录, 是否必选, 是文件夹, 扩展名, 检查大小写, 检查规则, 检查条件, 检查参数, 错误描述), 规则参数 and 枚举值.</summary>
    private static string Config(string dir, string[][] structure, string[][] ruleParams, params string[][] enumValues)
    {
        var file = Path.Combine(dir, "规则.xlsx");
        var table = FileStructureTable.CreateEmptyable();
        foreach (var row in structure) table.Rows.Add(row);
        ExcelTool.SaveDataToTable(file, FileSystemCheck.FileSystemTableName, table, false);
        ExcelTool.SaveDataToTable(file, FileSystemCheck.RuleParamTableName, Table(new[] { "规则名称", "规则类型", "参数" }, ruleParams), false);
        if (enumValues.Length > 0) ExcelTool.SaveDataToTable(file, FileSystemCheck.EnumValueTableName, Table(enumValues[0], enumValues.Skip(1).ToArray()), false);
        return file;
    }

    private static DataTable Table(string[] columns, string[][] rows)
    {
        var table = new DataTable();
        foreach (var c in columns) table.Columns.Add(c);
        foreach (var r in rows) table.Rows.Add(r);
        return table;
    }

    private static List<string> Check(string folder, string config)
    {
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

        var opinions = Check(Path.Combine(root, "数据"), config);

        Assert.Equal("120000北京市_报告.txt", Assert.Single(opinions).Split(new[] { "<font color='OrangeRed'>", "</font>" }, StringSplitOptions.None)[1]);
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

        var opinion = Assert.Single(opinions);
        Assert.Contains("120000_DLTB.shp]，文件多余或命名错误", opinion);
        Assert.Contains("代码与目录不一致", opinion);
    }
}
