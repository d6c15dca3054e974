using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraWizard;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Evaluate;
using DRAMELIO.TS.Evaluate;
using Xunit;

// Tests of 090 (DRAMELIO.TS.Evaluate): the fault-evaluation wizard FrmFault, opened as the main window's command
// does, on monitoring, land-survey and fault databases the test writes; its Next button walks the pages.
public class TsFaultTests
{
    private static void Next(WizardControl wizard) => wizard.NextButton.PerformClick();

    /// <summary>
    /// Two groups: land-change features counted (3 features clamp to 100; 2 errors by Counts plus 1 miss) and residential
    /// land by area (300 m² wrong plus 200 m² missing of 20000 m²). Faults of another county are dropped; the county's
    /// area comes from the survey's XZQ layer. Going back to the calculation asks before a rerun.
    /// </summary>
    [Fact]
    public void WizardRatesEachGroupOfTheCounty()
    {
        var root = DesktopEnv.Init();
        var data = Path.Combine(root, "440118增城区_CSJC2024.gdb");
        Findings.Layer(data, "DLTBBHA",
            (Findings.Box(500000, 3000000, 50, 50), new { BSM = "1" }),
            (Findings.Box(500100, 3000000, 50, 50), new { BSM = "2" }),
            (Findings.Box(500200, 3000000, 50, 50), new { BSM = "3" }));
        Findings.Layer(data, "CZZZA",
            (Findings.Box(500000, 3001000, 100, 100), new { BSM = "1" }),
            (Findings.Box(500200, 3001000, 100, 100), new { BSM = "2" }));
        var survey = Path.Combine(root, "440118增城区.gdb");
        Findings.Layer(survey, "XZQ", (Findings.Box(499000, 2999000, 1000, 1000), new { XZQDM = "440118" }));
        var faults = Path.Combine(root, "错漏.gdb");
        Findings.Layer(faults, "FAULTS",
            (Findings.Box(500000, 3001000, 10, 30), new { Code = "440118", Layer = "CZZZA", Fault = "错误", Counts = 0 }),
            (Findings.Box(500200, 3001000, 10, 20), new { Code = "440118", Layer = "CZZZA", Fault = "遗漏", Counts = 0 }),
            (Findings.Box(500000, 3000000, 5, 5), new { Code = "440118", Layer = "DLTBBHA", Fault = "错误", Counts = 2 }),
            (Findings.Box(500100, 3000000, 5, 5), new { Code = "440118", Layer = "DLTBBHA", Fault = "遗漏", Counts = 0 }),
            (Findings.Box(500200, 3000000, 5, 5), new { Code = "440199", Layer = "DLTBBHA", Fault = "错误", Counts = 5 }));
        // The lists the wizard restores from the user's settings.
        IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "检查数据", data);
        IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "本底数据", survey);
        IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "错漏数据", faults);
        var texts = new List<string>();
        List<FaultResult> rows = null;
        int shown = 0;
        DesktopUi.Run(() =>
        {
            var form = new FrmFault();
            form.Show();
            var wizard = DesktopUi.Field<WizardControl>(form, "wizardControl1");
            Assert.Equal(new[] { data }, DesktopUi.Field<ListBoxControl>(form, "listData").Items.Cast<object>().Select(o => o.ToString()));
            Next(wizard);
            Assert.Equal("统计参数", wizard.SelectedPage.Text);
            foreach (var name in new[] { "cbx3", "cbx4", "cbx5" }) DesktopUi.Field<CheckBox>(form, name).Checked = false;
            Next(wizard);
            Next(wizard);
            Next(wizard);
            Next(wizard);
            Assert.Equal("选择错漏数据", wizard.SelectedPage.Text);
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Next(wizard);
            Findings.WaitFor(() => texts.Count == 1);
            Next(wizard);
            Assert.Equal("统计结果", wizard.SelectedPage.Text);
            rows = DesktopUi.Field<GridControl>(form, "gridControl1").DataSource as List<FaultResult>;
            shown = DesktopUi.Field<GridView>(form, "gridView1").RowCount;
            // Back on the calculation page the wizard asks before a rerun; declining keeps the result.
            DesktopUi.ExpectMessage(DialogResult.Cancel, texts);
            wizard.PrevButton.PerformClick();
            Assert.Equal("计算错漏", wizard.SelectedPage.Text);
            Assert.Same(rows, DesktopUi.Field<GridControl>(form, "gridControl1").DataSource);
        });
        Assert.Equal(new[] { "计算完成！", "已计算过，是否重新计算？" }, texts);
        Assert.Equal(2, rows.Count);
        Assert.Equal(2, shown);
        var change = rows.Single(r => r.Group == "地类图斑变化层错漏率");
        Assert.Equal(new[] { "440118", "增城区" }, new[] { change.Code, change.Name });
        Assert.Equal(new[] { 2.0, 1.0, 100.0, 0.03 }, new[] { change.ErrorCount, change.MissCount, change.TotalCount, change.Fault });
        var housing = rows.Single(r => r.Group == "城镇住宅用地面层错漏率");
        Assert.Equal(new[] { 300.0, 200.0, 20000.0, 1000000.0, 0.025 }, new[] { housing.ErrorArea, housing.MissArea, housing.TotalArea, housing.Area, housing.Fault });
    }

    /// <summary>A listed database that is gone stops Next on its page; removing it leaves an empty list, which also stops Next, and the setting forgets it.</summary>
    [Fact]
    public void DataPageRefusesMissingDatabase()
    {
        var root = DesktopEnv.Init();
        var gone = Path.Combine(root, "440100广州市_CSJC2024.gdb");
        IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "检查数据", gone);
        var texts = new List<string>();
        DesktopUi.Run(() =>
        {
            var form = new FrmFault();
            form.Show();
            var wizard = DesktopUi.Field<WizardControl>(form, "wizardControl1");
            Next(wizard);
            Next(wizard);
            Assert.Equal("选择监测成果数据", wizard.SelectedPage.Text);
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Next(wizard);
            Findings.WaitFor(() => texts.Count == 1);
            Assert.Equal("选择监测成果数据", wizard.SelectedPage.Text);
            var list = DesktopUi.Field<ListBoxControl>(form, "listData");
            list.SelectedIndex = 0;
            DesktopUi.Field<BarButtonItem>(form, "btnRemoveData").PerformClick();
            Assert.Empty(list.Items);
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Next(wizard);
            Findings.WaitFor(() => texts.Count == 2);
            Assert.Equal("选择监测成果数据", wizard.SelectedPage.Text);
        });
        Assert.Equal(new[] { $"监测数据'{gone}'不存在！", "请选择一个或多个监测成果数据！" }, texts);
        Assert.Equal("", IniHelper.GetValue(AppInfo.UserConfigFile, "错漏统计", "检查数据"));
    }

    /// <summary>A checked group whose tolerance is no number stops Next on the parameter page with a warning.</summary>
    [Fact]
    public void ParameterPageRefusesAToleranceThatIsNoNumber()
    {
        DesktopEnv.Init();
        var texts = new List<string>();
        DesktopUi.Run(() =>
        {
            var form = new FrmFault();
            form.Show();
            var wizard = DesktopUi.Field<WizardControl>(form, "wizardControl1");
            Next(wizard);
            Assert.Equal("统计参数", wizard.SelectedPage.Text);
            DesktopUi.Field<TextEdit>(form, "txtTolerance1").Text = "2%";
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Next(wizard);
            Findings.WaitFor(() => texts.Count == 1);
            Assert.Equal("统计参数", wizard.SelectedPage.Text);
        });
        Assert.Equal(new[] { "'地类图斑变化层错漏率'的错漏率容差不是有效数字！" }, texts);
    }
}
