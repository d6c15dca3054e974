/*
 * Creates the configuration controls by type name, hosts them in the workspace that
 * DesktopEnv.Init prepares, and presses their buttons through private fields. The effects are then
 * checked in DictionaryManager records, in ini files and in the template folder. Whenever a click
 * opens a dialog or a message box, the test registers the answer with DesktopUi.Expect or
 * ExpectMessage before the click, since the click only returns after the dialog is answered. The
 * tests cover global parameters, system settings, template import, replace and delete, and the
 * ordering of version logs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Tile;
using DevExpress.XtraGrid.Views.WinExplorer;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Tools;
using Xunit;

// Tests of 036 (DRAMELIO.Frame.Config: global parameters, system settings, templates) and 040's UcCheckLog, driving
// the real controls' buttons in a fresh workspace. The controls are made by name from the parts' libraries in bin/.
public class SettingsTests
{
    /// <summary>A control of a desktop part, e.g. New("DRAMELIO.Frame.Config.UcTemplate, DRAMELIO.Frame.Config").</summary>
    public static UserControl New(string typeName) => (UserControl)Activator.CreateInstance(Type.GetType(typeName, true));

    /// <summary>
    /// Edits the tile view's focused row, so callers set FocusedRowHandle first. The handler fills
    /// the edit form's name and content and presses its OK button.
    /// </summary>
    private static void EditParam(UserControl uc, string name, string content)
    {
        DesktopUi.Expect<XtraForm>(f =>
        {
            // The form is matched by type name because the test has no reference to its type.
            Assert.Equal("FrmGlobalParamEdit", f.GetType().Name);
            DesktopUi.Field<TextEdit>(f, "txtName").Text = name;
            DesktopUi.Field<ButtonEdit>(f, "txtContent").Text = content;
            DesktopUi.Field<SimpleButton>(f, "btnOK").PerformClick();
        });
        DesktopUi.Field<BarButtonItem>(uc, "btnModifyParameter").PerformClick();
    }

    [Fact]
    public void GlobalParam_NewValueAndEdits_AreSavedToTheDatabaseAndTheIni()
    {
        // Init gives a fresh workspace root. The shapefile is created there so the path stored
        // later points at an existing file.
        var root = DesktopEnv.Init();
        var shp = Path.Combine(root, "行政区.shp");
        File.WriteAllText(shp, "x");
        DesktopUi.Run(() =>
        {
            var uc = New("DRAMELIO.Frame.Config.UcGlobalParam, DRAMELIO.Frame.Config");
            DesktopUi.Host(uc);
            var view = DesktopUi.Field<TileView>(uc, "tileView1");

            DesktopUi.Field<BarButtonItem>(uc, "btnNewValue").PerformClick();
            // The workspace starts with no records, so Single checks that the button added exactly
            // one, with the fixed category and default name.
            var value = new DictionaryManager().GetList().Single();
            Assert.Equal(("参数值", "新建参数值"), (value.Category, value.Name));
            Assert.Equal(1, view.RowCount);

            view.FocusedRowHandle = 0;
            EditParam(uc, "比例尺", "1:10000");
            // Reloads by Id so the assertion reads what was saved, not the object held in memory.
            value = new DictionaryManager().GetById(value.Id);
            Assert.Equal(("比例尺", "1:10000"), (value.Name, value.Content));
            // Plain values stay out of the workspace ini.
            Assert.False(File.Exists(AppInfo.UserConfigFile));

            // A file parameter's new path is also written to the ini, [category] name=path.
            new DictionaryManager().Insert(new CheckDictionary { Id = "f1", Category = "参数文件", Name = "行政区", Format = ".shp" });
            // The record was inserted straight into the database, so the view must be refreshed
            // before it can focus that row. The null is RefreshData's only argument.
            DesktopUi.Call(uc, "RefreshData", new object[] { null });
            // The row is found by Id because its position in the view is not fixed.
            view.FocusedRowHandle = Enumerable.Range(0, view.RowCount).Single(h => ((CheckDictionary)view.GetRow(h)).Id == "f1");
            EditParam(uc, "行政区", shp);
            Assert.Equal(shp, new DictionaryManager().GetById("f1").Content);
            // The ini key is the record's Category as section and its Name as key.
            Assert.Equal(shp, IniHelper.GetValue(AppInfo.UserConfigFile, "参数文件", "行政区"));
        });
    }

    [Fact]
    public void SystemSetting_Save_WritesTheUserSettingsFile_AndResetRestores()
    {
        var root = DesktopEnv.Init();
        // A real folder is created so the saved temp path can be compared with
        // UserInfo.CustomTempDataDir.
        var temp = Directory.CreateDirectory(Path.Combine(root, "临时")).FullName;
        DesktopUi.Run(() =>
        {
            var uc = New("DRAMELIO.Frame.Config.UcSystemSetting, DRAMELIO.Frame.Config");
            DesktopUi.Host(uc);
            Assert.True(DesktopUi.Field<CheckEdit>(uc, "chkIsCoverLog").Checked);   // the default before any save

            DesktopUi.Field<CheckEdit>(uc, "chkIsSingleThread").Checked = true;
            DesktopUi.Field<CheckEdit>(uc, "chkIsCoverLog").Checked = false;
            // Index 1 is saved as "Point", as the ini check below shows.
            DesktopUi.Field<RadioGroup>(uc, "radioExportGeometryType").SelectedIndex = 1;
            DesktopUi.Field<ButtonEdit>(uc, "btnTempFilePath").Text = temp;
            var texts = new List<string>();
            // The message box is answered OK and its text is collected into texts.
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            DesktopUi.Field<SimpleButton>(uc, "btnSave").PerformClick();

            Assert.Equal("保存配置成功!", texts.Single());
            Assert.Equal("True", IniHelper.GetValue(UserInfo.AppSettingFilePath, "保存", "单线程检查"));
            Assert.Equal("False", IniHelper.GetValue(UserInfo.AppSettingFilePath, "保存", "覆盖检查日志"));
            Assert.Equal("Point", IniHelper.GetValue(UserInfo.AppSettingFilePath, "保存", "导出几何类型"));
            Assert.Equal(temp, UserInfo.CustomTempDataDir);

            // Reset asks for confirmation first. After it the settings file is gone and the
            // controls show their defaults again.
            DesktopUi.ExpectMessage(DialogResult.OK);
            DesktopUi.Field<SimpleButton>(uc, "btnReset").PerformClick();
            Assert.False(File.Exists(UserInfo.AppSettingFilePath));
            Assert.False(DesktopUi.Field<CheckEdit>(uc, "chkIsSingleThread").Checked);
            Assert.Equal(0, DesktopUi.Field<RadioGroup>(uc, "radioExportGeometryType").SelectedIndex);
        });
    }

    [Fact]
    public void Template_ImportCopiesAndRegisters_DeleteRemovesFileAndRow()
    {
        var root = DesktopEnv.Init();
        AppInfo.TemplateDir = Directory.CreateDirectory(Path.Combine(root, "模板")).FullName + Path.DirectorySeparatorChar;
        var source = Directory.CreateDirectory(Path.Combine(root, "来源")).FullName;
        var json = Path.Combine(source, "规则模板.json");
        var xlsx = Path.Combine(source, "检查表.xlsx");
        File.WriteAllText(json, "{\"规则\":[]}");
        File.WriteAllText(xlsx, "x");
        DesktopUi.Run(() =>
        {
            var uc = New("DRAMELIO.Frame.Config.UcTemplate, DRAMELIO.Frame.Config");
            DesktopUi.Host(uc);
            var view = DesktopUi.Field<WinExplorerView>(uc, "winExplorerView1");

            // The handler sets the chosen files and closes the picker with OK, so the import works
            // on these two paths.
            DesktopUi.Expect<FrmSelectData>(f => { f.FileNames = new List<string> { json, xlsx }; f.DialogResult = DialogResult.OK; });
            DesktopUi.Field<BarButtonItem>(uc, "btnImport").PerformClick();

            var rows = new DictionaryManager().GetList().OrderBy(r => r.Name, StringComparer.Ordinal).ToList();
            // Each record's Name is the file name without its extension, Content is the file name
            // and Format is the extension, e.g. 检查表.xlsx gives 检查表, 检查表.xlsx, .xlsx.
            Assert.Equal(new[] { "检查表|检查表.xlsx|.xlsx", "规则模板|规则模板.json|.json" },
                rows.Select(r => r.Name + "|" + r.Content + "|" + r.Format).OrderBy(s => s, StringComparer.Ordinal));
            Assert.All(rows, r => Assert.Equal("模板文件", r.Category));
            // The file is copied into the template folder with its content unchanged.
            Assert.Equal("{\"规则\":[]}", File.ReadAllText(Path.Combine(AppInfo.TemplateDir, "规则模板.json")));
            Assert.True(File.Exists(Path.Combine(AppInfo.TemplateDir, "检查表.xlsx")));
            Assert.Equal(2, view.RowCount);

            // Delete works on the selected rows, here one row.
            view.SelectRow(Enumerable.Range(0, view.RowCount).Single(h => ((CheckDictionary)view.GetRow(h)).Name == "规则模板"));
            var texts = new List<string>();
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            DesktopUi.Field<BarButtonItem>(uc, "btnDelete").PerformClick();

            // The confirmation text counts the selected templates, here 1.
            Assert.Equal("您确认删除1个模板？", texts.Single());
            Assert.False(File.Exists(Path.Combine(AppInfo.TemplateDir, "规则模板.json")));
            // The other template's file and record are left in place.
            Assert.True(File.Exists(Path.Combine(AppInfo.TemplateDir, "检查表.xlsx")));
            Assert.Equal("检查表", new DictionaryManager().GetList().Single().Name);
            Assert.Equal(1, view.RowCount);
        });
    }

    [Fact]
    public void Template_ReimportOfARenamedTemplate_ReplacesIt_AndPickingItsOwnFileKeepsTheFile()
    {
        var root = DesktopEnv.Init();
        AppInfo.TemplateDir = Directory.CreateDirectory(Path.Combine(root, "模板")).FullName + Path.DirectorySeparatorChar;
        var json = Path.Combine(Directory.CreateDirectory(Path.Combine(root, "来源")).FullName, "规则模板.json");
        File.WriteAllText(json, "{\"规则\":[]}");
        var stored = Path.Combine(AppInfo.TemplateDir, "规则模板.json");
        DesktopUi.Run(() =>
        {
            var uc = New("DRAMELIO.Frame.Config.UcTemplate, DRAMELIO.Frame.Config");
            DesktopUi.Host(uc);
            var view = DesktopUi.Field<WinExplorerView>(uc, "winExplorerView1");
            DesktopUi.Expect<FrmSelectData>(f => { f.FileNames = new List<string> { json }; f.DialogResult = DialogResult.OK; });
            DesktopUi.Field<BarButtonItem>(uc, "btnImport").PerformClick();
            var row = new DictionaryManager().GetList().Single();
            // Only the record is renamed; its Content still names 规则模板.json, so a re-import of
            // that file matches this record.
            row.Name = "地类规则";
            Assert.True(new DictionaryManager().Update(row));
            DesktopUi.Call(uc, "RefreshData", new object[] { null });

            // The same file again is the renamed template: the user is asked, and it stays one record.
            var texts = new List<string>();
            // Both answers are registered up front because one click opens the picker and then the
            // replace question.
            DesktopUi.Expect<FrmSelectData>(f => { f.FileNames = new List<string> { json }; f.DialogResult = DialogResult.OK; });
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            DesktopUi.Field<BarButtonItem>(uc, "btnImport").PerformClick();
            // The question names the record by its current name. Answering OK replaces the
            // template, and it stays one record that keeps the new name.
            Assert.Equal("模板文件[地类规则]已存在,是否替换模板?", texts.Single());
            Assert.Equal("地类规则", new DictionaryManager().GetList().Single().Name);

            // Replacing the content by the template's own stored file leaves the file in place.
            view.SelectRow(0);
            // The picked file is the template's own stored copy, so the file is copied onto itself
            // and its content must survive.
            DesktopUi.Expect<FrmSelectData>(f => { f.FileNames = new List<string> { stored }; f.DialogResult = DialogResult.OK; });
            DesktopUi.Field<BarButtonItem>(uc, "btnModifyValue").PerformClick();
            Assert.Equal("{\"规则\":[]}", File.ReadAllText(stored));
            Assert.Equal("规则模板.json", new DictionaryManager().GetList().Single().Content);
        });
    }

    [Fact]
    public void CheckLog_ShowsEachVersionLog_NewestFirst()
    {
        var root = DesktopEnv.Init(EnumProjectType.NC);
        AppInfo.ConfigDir = Directory.CreateDirectory(Path.Combine(root, "Config")).FullName + Path.DirectorySeparatorChar;
        var version = Path.Combine(root, "Config", "Version");
        // Each of the three folders feeds its own memo on the control.
        foreach (var dir in new[] { "System", "Operator", "Scheme" }) Directory.CreateDirectory(Path.Combine(version, dir));
        File.WriteAllText(Path.Combine(version, "System", "V1.2.txt"), "系统V1.2：新增模板管理");
        // V1.10 and V1.2 check the order: a descending character sort puts "V1.2" before "V1.10"
        // because '2' > '1' at the fourth character, which would be wrong here.
        File.WriteAllText(Path.Combine(version, "System", "V1.10.txt"), "系统V1.10：修正全局参数");
        File.WriteAllText(Path.Combine(version, "Operator", "V2.0.txt"), "算子V2.0：面积检查");
        File.WriteAllText(Path.Combine(version, "Scheme", "V3.0.txt"), "方案V3.0：城市监测");
        DesktopUi.Run(() =>
        {
            var uc = New("DRAMELIO.Frame.Manage.UcCheckLog, DRAMELIO.Frame.Manage");
            DesktopUi.Host(uc);
            var system = DesktopUi.Field<MemoEdit>(uc, "memoSystemVersion").Text;
            Assert.Contains("系统V1.2：新增模板管理", system);
            // V1.10 must come first, so the versions are compared by number, and 10 > 2 in the
            // second part.
            Assert.True(system.IndexOf("V1.10") < system.IndexOf("V1.2："));
            Assert.Contains("算子V2.0：面积检查", DesktopUi.Field<MemoEdit>(uc, "memoOperatorVersion").Text);
            Assert.Contains("方案V3.0：城市监测", DesktopUi.Field<MemoEdit>(uc, "memoSchemeVersion").Text);
        });
    }
}
