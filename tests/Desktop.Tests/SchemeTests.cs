/*
 * Tests building, copying, exporting and importing check schemes through the scheme screens, plus
 * the rule editor's conversion between edited text and stored parameter values. The constructor
 * sets up a fresh workspace and loads only the 极小面 operator. UseOperators and SaveScheme are
 * public so the rule list tests can build the same setup. Before the action that opens a dialog,
 * each test queues its handler for that dialog with DesktopUi.Expect or ExpectMessage. Values
 * reads a rule's stored parameter back as a name-to-value map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Check.Tool;
using DRAMELIO.Frame.Exporter;
using DRAMELIO.Frame.Scheme;
using DRAMELIO.Frame.Scheme.Class;
using DRAMELIO.Frame.Scheme.RuleUI;
using DRAMELIO.Frame.Scheme.Select;
using Newtonsoft.Json;
using Xunit;

// Tests of 043 (DRAMELIO.Frame.Scheme): building a scheme of rules whose editors come from the operators' parameter
// attributes, exporting and importing schemes, and the conversion between rule editors and stored parameter values.
public class SchemeTests
{
    /// <summary>
    /// This is the id of the one operator UseOperators loads. Rules saved here and the operator
    /// tree lookups key on it.
    /// </summary>
    public const string MiniAreaId = "46B82338DF144656BE0EA5AC4C16EF31";

    private readonly string _root;

    public SchemeTests()
    {
        _root = DesktopEnv.Init();
        UseOperators();
    }

    /// <summary>All rights, and the operators (plug-ins) built into bin/AutoBase.</summary>
    public static void UseOperators()
    {
        AppInfo.PermissionType = EnumPermissionType.ManageScheme | EnumPermissionType.ManageRule | EnumPermissionType.Write | EnumPermissionType.Modify | EnumPermissionType.OnlyPermission;
        // The trailing separator is needed because the plug-in path is built by plain
        // concatenation below.
        AppInfo.OperatorFileDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutoBase") + Path.DirectorySeparatorChar;
        // Only the 极小面 operator, so that the screens do not depend on the other plug-ins (nor warn about their ids):
        // a scan of an empty folder clears the reader's duplicate list.
        var empty = Path.Combine(Path.GetTempPath(), "DesktopTests", Guid.NewGuid().ToString("N"));
        // The folder at this path is never created, and the error text from the scan is discarded.
        OperatorReader.GetOperatorInfos(out string _, empty);
        OperatorReader.OperatorInfos = new List<OperatorInfo> { OperatorReader.GetOperatorInfo(AppInfo.OperatorFileDir + "DRAMELIO.Vector.MiniArea.dll") };
    }

    /// <summary>A scheme of this project with one category holding the given rules (parameters as given).</summary>
    public static CheckScheme SaveScheme(string name, params (string name, string parameter)[] rules)
    {
        // The scheme's project is stored as the display name of the current project type.
        var scheme = new CheckScheme { Id = Guid.NewGuid().ToString("N"), Name = name, Project = AppInfo.ProjectType.GetDisplayName() };
        Assert.True(new ServerSchemeManager().Insert(scheme));
        // The category is a non-rule root (Pid "-1", SortField 1). The rules follow under it with
        // SortField 2, 3, and so on, in the order given.
        var category = new CheckRule { Id = Guid.NewGuid().ToString("N"), Pid = "-1", SchemeId = scheme.Id, Name = "几何", SortField = 1 };
        Assert.True(new ServerRuleManager().Insert(category));
        var i = 2;
        foreach (var rule in rules)
            Assert.True(new ServerRuleManager().Insert(new CheckRule
            {
                Id = Guid.NewGuid().ToString("N"), Pid = category.Id, SchemeId = scheme.Id, Name = rule.name, IsRule = true,
                OperatorId = MiniAreaId, Parameter = CheckRule.GetEncryptParameter(rule.parameter), SortField = i++
            }));
        return scheme;
    }

    /// <summary>
    /// The stored parameter is decrypted and parsed as a JSON list of values. Json.NET returns
    /// whole numbers as long and fractions as double, which is why the tests compare with 1L and
    /// 5.5. A repeated name would make ToDictionary throw.
    /// </summary>
    private static Dictionary<string, object> Values(CheckRule rule) =>
        JsonConvert.DeserializeObject<List<RuleValue>>(CheckRule.GetDecryptParameter(rule.Parameter)).ToDictionary(v => v.Name, v => v.Value);

    private static void Press(Control uc, string button) => DesktopUi.Field<BarButtonItem>(uc, button).PerformClick();

    /// <summary>
    /// This finds a parameter's row by its ParamName in the editor's private list. Editor returns
    /// that row's private input control.
    /// </summary>
    private static UcParamControl Param(UcRuleUi ui, string name) => DesktopUi.Field<List<UcParamControl>>(ui, "_paramControls").Single(c => c.ParamName == name);

    private static BaseEdit Editor(UcRuleUi ui, string name) => DesktopUi.Field<BaseEdit>(Param(ui, name), "_editor");

    [Fact]
    public void BuildScheme_NewSchemeCategoryAndRuleFromTheOperatorsParameters_IsSaved()
    {
        DesktopUi.Run(() =>
        {
            var uc = new UcScheme();
            DesktopUi.Host(uc);

            // A new scheme through the scheme lookup's "add new" button.
            DesktopUi.Expect<XtraForm>(f =>
            {
                var newScheme = f.Controls.OfType<UcNewScheme>().Single();
                DesktopUi.Field<TextEdit>(newScheme, "txtName").EditValue = "道路方案";
                DesktopUi.Field<SimpleButton>(newScheme, "btnOk").PerformClick();
            });
            DesktopUi.Call(uc, "RepSearchLookUpScheme_AddNewValue", null, new DevExpress.XtraEditors.Controls.AddNewValueEventArgs());
            // The workspace starts with no schemes, so the new scheme is the only one.
            var scheme = new ServerSchemeManager().GetList().Single();
            Assert.Equal("道路方案", scheme.Name);
            Assert.Equal(scheme.Id, DesktopUi.Field<BarEditItem>(uc, "cbxScheme").EditValue);

            // A category, then a rule of the 极小面 operator in it.
            DesktopUi.Expect<XtraInputBoxForm>(f =>
            {
                f.Editor.EditValue = "几何";
                f.Controls.Find("buttonOK", true).OfType<Button>().Single().PerformClick();
            });
            Press(uc, "btnAddCategory");
            var treeOperator = DesktopUi.Field<TreeList>(uc, "treeOperator");
            // Focusing the operator node by its key tells the new rule button which operator the
            // rule uses.
            treeOperator.FocusedNode = treeOperator.FindNodeByKeyID(MiniAreaId);
            Press(uc, "btnNewRule");
            var ui = DesktopUi.Field<SplitContainerControl>(uc, "splitContainerControl2").Panel2.Controls.OfType<UcRuleUi>().Single();
            Assert.Equal("极小面", DesktopUi.Field<TextEdit>(ui, "txtRuleName").EditValue);
            Assert.Equal(new[] { "CheckObject", "MinValue", "IsUseBoundary", "WidthFilterMode", "MinWidth", "MaxWidth" },
                DesktopUi.Field<List<UcParamControl>>(ui, "_paramControls").Select(c => c.ParamName).Take(6));
            Editor(ui, "CheckObject").EditValue = "{\"PARCEL\":\"\"}";
            // MinValue is typed as the text "5.5" and saved as the number 5.5.
            Editor(ui, "MinValue").EditValue = "5.5";
            Editor(ui, "WidthFilterMode").EditValue = "不过滤";
            DesktopUi.Field<TextEdit>(ui, "txtRuleName").EditValue = "小面检查";
            DesktopUi.Field<SimpleButton>(ui, "btnSave").PerformClick();

            var rules = new ServerRuleManager().GetList(r => r.SchemeId == scheme.Id);
            var category = rules.Single(r => !r.IsRule);
            var rule = rules.Single(r => r.IsRule);
            Assert.Equal(("几何", "-1"), (category.Name, category.Pid));
            Assert.Equal(("小面检查", category.Id, MiniAreaId), (rule.Name, rule.Pid, rule.OperatorId));
            var values = Values(rule);
            Assert.Equal("{\"PARCEL\":\"\"}", values["CheckObject"]);
            Assert.Equal(5.5, values["MinValue"]);
            // Parameters left untouched are still saved with their defaults, such as false and
            // 0.0.
            Assert.Equal(false, values["IsUseBoundary"]);
            // The chosen text 不过滤 is stored as the whole number 1.
            Assert.Equal(1L, values["WidthFilterMode"]);
            Assert.Equal(0.0, values["MaxWidth"]);
            // The rule is in the tree under its category.
            var node = DesktopUi.Field<CustomTreeList>(uc, "treeRules").FindNodeByFieldValue("Id", rule.Id);
            // The node's parent holds the category, so the rule appears under it in the tree.
            Assert.Equal(category.Id, ((CheckRule)node.ParentNode.Tag).Id);
        });
    }

    /// <summary>Opens the drop-down, closes it and opens it again, as a user going back to it.</summary>
    private static void OpenAgain(PopupBaseEdit lookup)
    {
        // DoEvents after each step lets the popup open and close fully before the next call.
        lookup.ShowPopup();
        Application.DoEvents();
        lookup.ClosePopup();
        Application.DoEvents();
        lookup.ShowPopup();
    }

    [Fact]
    public void SchemeLookup_OpenedAgain_CopiesASchemeThroughItsCopyButton()
    {
        var scheme = SaveScheme("道路方案");
        DesktopUi.Run(() =>
        {
            // This opens the scheme screen from the main window by its title, as a user would.
            var uc = (UcScheme)DesktopUi.ShowScreen(DesktopUi.MainWindow(), "检查方案");
            var lookup = (SearchLookUpEdit)DesktopUi.Field<BarEditItem>(uc, "cbxScheme").Editors.Single();
            // The drop-down opened and closed, then opened again for its 复制 button.
            OpenAgain(lookup);
            DesktopUi.Expect<XtraForm>(f =>
            {
                var copy = f.Controls.OfType<UcCopyScheme>().Single();
                DesktopUi.Field<LookUpEdit>(copy, "cbxSource").EditValue = scheme.Id;
                DesktopUi.Field<SimpleButton>(copy, "btnOk").PerformClick();
            });
            // The copy button is found by its text among the controls of the reopened popup.
            DesktopUi.All(lookup.PopupWindow).OfType<Button>().Single(b => b.Text == "复制").PerformClick();
            // The copy carries the source name with a _复制 suffix.
            Assert.Equal(new[] { "道路方案", "道路方案_复制" }, new ServerSchemeManager().GetList().Select(s => s.Name).OrderBy(n => n));
        });
    }

    [Fact]
    public void LayerSelectorTemplateLookup_OpenedAgain_PicksATemplateDatabase()
    {
        var gdb = Path.Combine(_root, "地类库.gdb");
        // PARCEL sits at the top of the database, and ROAD sits under the 基础 subfolder.
        NcData.Layer(gdb, "PARCEL", (NcData.Box(0, 0, 0.01, 0.01), new { DLBM = "0101" }));
        NcData.Layer(Path.Combine(gdb, "基础"), "ROAD", (NcData.Box(0, 0, 0.01, 0.01), new { DLBM = "1001" }));
        // The template entry's Content is the database path the lookup must return.
        var template = new CheckDictionary { Id = Guid.NewGuid().ToString("N"), Category = "模板文件", Name = "地类库", Format = "gdb", Content = gdb };
        var operatorInfo = OperatorReader.OperatorInfos.Single(o => o.Id == MiniAreaId);
        var ruleInfo = new RuleInfo { Id = "r1", Name = "极小面", OperatorId = MiniAreaId, ParamInfos = operatorInfo.GetParamInfos(), RuleValues = new List<RuleValue>() };
        DesktopUi.Run(() =>
        {
            var ui = new UcRuleUi(ruleInfo, new List<CheckDictionary> { template }, operatorInfo.Name, operatorInfo.FileName);
            DesktopUi.Host(ui);
            // The 检查对象 button opens the layer selector; its 模板 drop-down is opened, closed, opened again and a template picked.
            DesktopUi.Expect<XtraForm>(f =>
            {
                var selector = f.Controls.OfType<UcLayerSelector>().Single();
                var item = DesktopUi.Field<BarEditItem>(selector, "barItemTemplateFile");
                var lookup = (TreeListLookUpEdit)item.Editors.Single();
                OpenAgain(lookup);
                var tree = lookup.Properties.TreeList;
                // After the popup is reopened, its tree must still be usable and not disposed.
                Assert.True(lookup.IsPopupOpen && !tree.IsDisposed);
                tree.FocusedNode = tree.Nodes.Single();
                // Double-clicking the focused template closes the popup and sets the item to that
                // template's Content path.
                DesktopUi.Call(tree, "OnDoubleClick", EventArgs.Empty);
                Assert.False(lookup.IsPopupOpen);
                Assert.Equal(gdb, item.EditValue);
                Assert.NotNull(DesktopUi.Field<TreeList>(selector, "treeSourceLayers").FindNodeByFieldValue("Name", "PARCEL"));
                // A layer of a feature dataset sits under the dataset's node.
                Assert.Equal("基础", DesktopUi.Field<TreeList>(selector, "treeSourceLayers").FindNodeByFieldValue("Name", "ROAD")?.ParentNode?.GetValue("Name"));
                // Closing the form lets the click that opened the selector return.
                f.Close();
            });
            // The selector handler is queued above, and then the "..." label inside the
            // CheckObject editor is clicked to open the selector.
            var ellipsis = DesktopUi.All(Editor(ui, "CheckObject")).OfType<Label>().Single(l => l.Text == "...");
            DesktopUi.Call(ellipsis, "OnClick", EventArgs.Empty);
        });
    }

    [Fact]
    public void ExportAndImportScheme_CarryTheRulesAndTheGlobalParametersTheyUse()
    {
        Assert.True(new DictionaryManager().Insert(new CheckDictionary { Id = Guid.NewGuid().ToString("N"), Category = "参数值", Name = "面积阈值", Content = "5" }));
        // This parameter is named by no rule, so the export should leave it out.
        Assert.True(new DictionaryManager().Insert(new CheckDictionary { Id = Guid.NewGuid().ToString("N"), Category = "参数值", Name = "未用参数", Content = "1" }));
        // MinValue holds the parameter's name rather than a number, so the rule depends on the
        // global parameter 面积阈值.
        var parameter = "[{\"Name\":\"CheckObject\",\"Value\":\"{\\\"PARCEL\\\":\\\"\\\"}\"},{\"Name\":\"MinValue\",\"Value\":\"面积阈值\"}]";
        var scheme = SaveScheme("地类方案", ("极小面", parameter));
        var file = Path.Combine(_root, "方案.db");
        DesktopUi.Run(() =>
        {
            var uc = new UcScheme(scheme.Id);
            DesktopUi.Host(uc);
            var texts = new List<string>();
            // The first message is answered Cancel. The export then continues through the export
            // form and a closing message.
            DesktopUi.ExpectMessage(DialogResult.Cancel, texts);
            DesktopUi.Expect<FrmExportScheme>(f =>
            {
                DesktopUi.Field<ButtonEdit>(f, "txtPath").EditValue = file;
                DesktopUi.Field<SimpleButton>(f, "btnOk").PerformClick();
            });
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Press(uc, "btnExportScheme");
            Assert.Equal(new[] { "是否只导出选中规则?", "方案导出完成！" }, texts);
        });
        // The exported file is a SQLite database, opened directly with this connection string.
        var connection = "Data Source=" + file + ";Version=3";
        Assert.Equal(new[] { "地类方案" }, new ExportCheckSchemeManager(connection).GetList().Select(s => s.Name));
        // Ordering by IsRule puts the category (false) before the rule (true).
        Assert.Equal(new[] { "几何", "极小面" }, new ExportCheckRuleManager(connection).GetList().OrderBy(r => r.IsRule).Select(r => r.Name));
        // Only the global parameter a rule names is exported.
        Assert.Equal(new[] { "面积阈值" }, new ExportCheckDictionaryManager(connection).GetList().Select(d => d.Name));

        // Into a fresh workspace; the second import of the same scheme gets a numbered name.
        DesktopEnv.Init();
        DesktopUi.Run(() =>
        {
            var uc = new UcScheme();
            DesktopUi.Host(uc);
            // The same file is imported twice. The second import gets a numbered name because the
            // first already took the scheme's name.
            for (var i = 0; i < 2; i++)
            {
                var texts = new List<string>();
                DesktopUi.Expect<FrmImportScheme>(f =>
                {
                    DesktopUi.Field<ButtonEdit>(f, "txtPath").EditValue = file;
                    Assert.Equal(new object[] { "地类方案" }, DesktopUi.Field<CheckedListBox>(f, "lstSchemes").CheckedItems.Cast<object>());
                    DesktopUi.Field<SimpleButton>(f, "btnOk").PerformClick();
                });
                DesktopUi.ExpectMessage(DialogResult.OK, texts);
                Press(uc, "btnImportScheme");
                Assert.Equal(new[] { "方案导入完成！" }, texts);
            }
            var schemes = new ServerSchemeManager().GetList();
            Assert.Equal(new[] { "地类方案", "地类方案_1" }, schemes.Select(s => s.Name).OrderBy(n => n));
            foreach (var imported in schemes)
            {
                // Imports get new ids rather than reusing the exported one.
                Assert.NotEqual(scheme.Id, imported.Id);
                var rules = new ServerRuleManager().GetList(r => r.SchemeId == imported.Id);
                var rule = rules.Single(r => r.IsRule);
                // The imported rule's Pid points to the category created by the same import.
                Assert.Equal(rules.Single(r => !r.IsRule).Id, rule.Pid);
                Assert.Equal(("极小面", MiniAreaId, "面积阈值"), (rule.Name, rule.OperatorId, Values(rule)["MinValue"]));
            }
            // There is only one 面积阈值 row, so the second import did not add that parameter again.
            Assert.Equal(new[] { ("面积阈值", "5") }, new DictionaryManager().GetList().Select(d => (d.Name, d.Content)));
            // The scheme list of the screen holds the imported schemes.
            Assert.Equal(2, ((List<CheckScheme>)DesktopUi.Field<DevExpress.XtraEditors.Repository.RepositoryItemSearchLookUpEdit>(uc, "repSearchLookUpScheme").DataSource).Count);
        });
    }

    [Fact]
    public void RuleEditor_ShowsStoredValuesConvertsEditsAndRefusesABadNumber()
    {
        var operatorInfo = OperatorReader.OperatorInfos.Single(o => o.Id == MiniAreaId);
        var ruleInfo = new RuleInfo
        {
            Id = "r1", Name = "极小面", OperatorId = MiniAreaId, ParamInfos = operatorInfo.GetParamInfos(),
            // Values keyed by display name or by property name, as stored by older schemes and by the editor.
            RuleValues = new List<RuleValue>
            {
                new RuleValue { Name = "检查对象", Value = "{\"PARCEL\":\"DLBM='0101'\"}" },
                new RuleValue { Name = "MinValue", Value = 2.5 },
                new RuleValue { Name = "IsUseBoundary", Value = "True" },
                new RuleValue { Name = "WidthFilterMode", Value = 2L }
            }
        };
        DesktopUi.Run(() =>
        {
            var ui = new UcRuleUi(ruleInfo, new List<CheckDictionary>(), operatorInfo.Name, operatorInfo.FileName);
            DesktopUi.Host(ui);
            var saved = new List<string>();
            ui.RuleSaveEvent += (s, e) => saved.Add(e.RuleParam);
            Assert.Equal("{\"PARCEL\":\"DLBM='0101'\"}", Editor(ui, "CheckObject").EditValue);
            Assert.Equal("2.5", Editor(ui, "MinValue").EditValue);
            Assert.True(((CheckEdit)Editor(ui, "IsUseBoundary")).Checked);
            Assert.Equal("仅最小宽度", Editor(ui, "WidthFilterMode").EditValue);
            // MinWidth has no stored value and shows its default of 0.
            Assert.Equal("0", Editor(ui, "MinWidth").EditValue);
            // 最小宽度 depends on 宽度过滤 being 仅最小宽度, 最大宽度 on 仅最大宽度.
            Assert.True(Param(ui, "MinWidth").Enabled);
            Assert.False(Param(ui, "MaxWidth").Enabled);
            // Switching the filter mode swaps which width editor is enabled.
            Editor(ui, "WidthFilterMode").EditValue = "仅最大宽度";
            Assert.False(Param(ui, "MinWidth").Enabled);
            Assert.True(Param(ui, "MaxWidth").Enabled);

            var texts = new List<string>();
            // "2,5" is not accepted as a number. Saving shows the message and does not raise
            // RuleSaveEvent, so saved ends with one entry.
            Editor(ui, "MinValue").EditValue = "2,5";
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            DesktopUi.Field<SimpleButton>(ui, "btnSave").PerformClick();
            // The surrounding spaces are accepted, and the value is saved as 7.25.
            Editor(ui, "MinValue").EditValue = " 7.25 ";
            Editor(ui, "MaxWidth").EditValue = "12";
            ((CheckEdit)Editor(ui, "IsUseBoundary")).Checked = false;
            DesktopUi.Field<SimpleButton>(ui, "btnSave").PerformClick();

            Assert.Equal(new[] { "参数[极小值限差]必须为数字！" }, texts);
            var values = JsonConvert.DeserializeObject<List<RuleValue>>(saved.Single()).ToDictionary(v => v.Name, v => v.Value);
            Assert.Equal("{\"PARCEL\":\"DLBM='0101'\"}", values["CheckObject"]);
            Assert.Equal(7.25, values["MinValue"]);
            Assert.Equal(false, values["IsUseBoundary"]);
            // The text 仅最大宽度 is stored as the whole number 4.
            Assert.Equal(4L, values["WidthFilterMode"]);
            Assert.Equal(12.0, values["MaxWidth"]);

            // The stored values are what the checker turns into the operator's parameters.
            var rule = DRAMELIO.Frame.Run.Program.CreateCheckRuleCollection(new List<CheckRule> { new CheckRule { Id = "r1", Name = "极小面", OperatorId = MiniAreaId, Parameter = saved.Single() } });
            Assert.Equal(new[] { "{\"PARCEL\":\"DLBM='0101'\"}", "7.25", "False", "4", "0", "12" },
                new[] { "CheckObject", "MinValue", "IsUseBoundary", "WidthFilterMode", "MinWidth", "MaxWidth" }.Select(n => rule[0].ParameterCollection[n].Value));
        });
    }
}
