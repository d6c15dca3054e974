using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Task;
using DRAMELIO.Frame.Tools;
using Xunit;

// Tests of the desktop program's start (141, DRAMELIO.exe): the product licence check refuses, and behind it the
// main window reaches each screen. The start's classes are reached by name in the libraries in bin/.
public class StartTests
{
    private static readonly Type LicenseManager = Type.GetType("DRAMELIO.Frame.Manage.LicenseManager, DRAMELIO.Frame.Manage", true);

    private static object Get(string member) =>
        LicenseManager.GetProperty(member)?.GetValue(null) ?? LicenseManager.GetField(member)?.GetValue(null);

    [Fact]
    public void CheckLic_IsRefused_WithoutAndWithALicenceFile()
    {
        var root = DesktopEnv.Init();
        AppInfo.LicDir = Directory.CreateDirectory(Path.Combine(root, "Lic")).FullName + Path.DirectorySeparatorChar;
        var stops = new List<string>();
        var onStop = Delegate.CreateDelegate(LicenseManager.GetNestedType("StopTimer"), stops, "Add");
        LicenseManager.GetMethod("BindOnLicenseStopEvent").Invoke(null, new object[] { onStop });
        Action checkLic = () => LicenseManager.GetMethod("CheckLic").Invoke(null, null);

        checkLic();
        Assert.Contains("未找到许可信息", stops.Single());
        Assert.False(AppInfo.LicenseState);
        Assert.Null(Get("Timer"));   // the licence polling starts only after a granted check

        // A licence file in the licence folder is refused as well: its signature cannot be verified.
        File.WriteAllText(Path.Combine(AppInfo.LicDir, "DRAMELIO.lic"), "<License><EndDate>2099-01-01</EndDate></License>");
        File.WriteAllText(Path.Combine(AppInfo.LicDir, "LicSetting.ini"), "[License]\r\nIsLocal=single\r\n");
        checkLic();
        Assert.Equal(2, stops.Count);
        Assert.Equal("VerifyFailed", Get("LicenseCode").ToString());
        Assert.StartsWith("VerifyFailed，", stops[1]);
        Assert.False(AppInfo.LicenseState);
        Assert.Null(Get("Timer"));
    }

    [Fact]
    public void MainWindow_ReachesEachScreenFromItsNavigation()
    {
        var root = DesktopEnv.Init();
        AppInfo.TemplateDir = Directory.CreateDirectory(Path.Combine(root, "模板")).FullName + Path.DirectorySeparatorChar;
        DesktopUi.Run(() =>
        {
            // Behind the licence check: the window is built directly, as Program.Main does after CheckLic.
            var form = DesktopUi.MainWindow();
            var nav = DesktopUi.Field<NavBarControl>(form, "navBar");
            var main = DesktopUi.Field<PanelControl>(form, "panelMain");
            Func<Control> shown = () => main.Controls.Cast<Control>().Single(c => c.Visible);
            // A screen is reached through its navigation entry (the item's button, or FrmMain.ShowScreen as its click does).
            Action<string> click = caption =>
            {
                Application.DoEvents();
                var button = DesktopUi.All(nav).OfType<RadioButton>().FirstOrDefault(b => b.Text == caption);
                if (button != null) button.PerformClick();
                else DesktopUi.ShowScreen(form, caption);
            };

            Assert.IsType<UcTaskList>(shown());   // the first screen opens with the window
            DesktopUi.Expect<FrmSelectData>(f => f.DialogResult = DialogResult.Cancel);
            DesktopUi.All(nav).OfType<RadioButton>().Single(b => b.Text == "选择数据").PerformClick();
            var screens = new Dictionary<string, string>
            {
                { "全局参数", "UcGlobalParam" }, { "系统设置", "UcSystemSetting" }, { "模板管理", "UcTemplate" },
                { "版本日志", "UcCheckLog" }, { "检查意见", "UcResultList" }, { "任务列表", "UcTaskList" },
                { "实景任务列表", "UcTaskList" }, { "三维浏览", "XtraUserControl" }, { "数据列表", "UcDataView" }, { "实景检查意见", "UcResultList" },
                { "精度评价", "XtraUserControl" }, { "CAD视图", "UcCadView" }
            };
            foreach (var screen in screens)
            {
                click(screen.Key);
                Assert.Equal(screen.Value, shown().GetType().Name);
            }
            Assert.Equal(12, main.Controls.Count);   // each screen is made once and kept

        });
    }
}
