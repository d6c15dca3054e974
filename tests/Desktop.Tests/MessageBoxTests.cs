/*
 * Runs the message-box helpers and the FrmLoading wait form inside DesktopUi.Run, answering each
 * modal box through a handler queued just before the call that opens it. Answer reads a box's
 * button captions, optionally records the chosen result and clicks that button. The tests then
 * check the returned answers and every caption in order. The permission test sets the global
 * AppInfo.PermissionType and puts it back to 0 at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraWaitForm;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.UI;
using Xunit;

// Tests of 046 (DRAMELIO.Frame.UI): the message boxes every screen asks through, the permission check and the wait form.
public class MessageBoxTests
{
    /// <summary>Expects a message box, keeps its button texts in order and presses the button at that position.</summary>
    private static void Answer(int index, List<string> buttons, List<DialogResult> results = null)
    {
        // Queued before the Show call because the box is modal: that call returns only after this
        // handler clicks a button.
        DesktopUi.Expect<XtraMessageBoxForm>(f =>
        {
            // Each button is found by name, "button" plus its DialogResult (for example OK gives
            // "buttonOK"), so the captions come out in the box's button order.
            buttons.AddRange(f.Args.Buttons.Select(r => f.Controls.Find("button" + r, true).Single().Text));
            results?.Add(f.Args.Buttons[index]);
            ((Button)f.Controls.Find("button" + f.Args.Buttons[index], true).Single()).PerformClick();
        });
    }

    [Fact]
    public void Questions_ShowTheCallersButtonsAndReturnTheChosenAnswer()
    {
        DesktopUi.Run(() =>
        {
            var buttons = new List<string>();
            Answer(0, buttons);
            Assert.True(XtraMessageBoxEx.ShowQuestion("是否继续？"));
            Answer(1, buttons);
            Assert.False(XtraMessageBoxEx.ShowQuestion("msg", "确定", "详情信息", null));
            Answer(1, buttons);
            // Index 1 of the three buttons "修改", "继续", "取消" is "继续", which this box returns as
            // Ignore.
            Assert.Equal(DialogResult.Ignore, XtraMessageBoxEx.ShowQuestion3("是否继续检查？", "修改", "继续", "取消"));
            Answer(2, buttons);
            Assert.Equal(DialogResult.Abort, XtraMessageBoxEx.ShowQuestionSelect2("是否添加？", "修改检查点坐标", "修改模型点坐标"));
            Answer(2, buttons);
            Assert.Equal(DialogResult.Cancel, XtraMessageBoxEx.ShowQuestionSelect1("是否加载到左侧地图？", "右侧地图"));
            // Captions from all five boxes, 2+2+3+4+3 = 14, so each box's button set and order are
            // checked.
            Assert.Equal(new[] { "确定", "取消", "确定", "详情信息", "修改", "继续", "取消", "确定", "修改检查点坐标", "修改模型点坐标", "取消", "确定", "右侧地图", "取消" }, buttons);
        });
    }

    [Fact]
    public void HasPermission_GrantsHeldRightsAndWarnsOtherwise()
    {
        DesktopUi.Run(() =>
        {
            AppInfo.PermissionType = EnumPermissionType.Write | EnumPermissionType.Modify;
            Assert.True(XtraMessageBoxEx.HasPermission(EnumPermissionType.Modify));
            var texts = new List<string>();
            // OnlyPermission is not among the held flags, so a warning box appears; it is answered
            // OK and its text is kept.
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Assert.False(XtraMessageBoxEx.HasPermission(EnumPermissionType.OnlyPermission));
            Assert.Equal(new[] { "当前用户没有[管理员]权限！" }, texts);
            // Reset so later tests do not inherit these rights.
            AppInfo.PermissionType = 0;
        });
    }

    [Fact]
    public void FrmLoading_ShowsTheCaptionAndDescriptionItIsSent()
    {
        DesktopUi.Run(() =>
        {
            SplashScreenManager.ShowForm(typeof(FrmLoading));
            SplashScreenManager.Default.SetWaitFormCaption("正在导出...");
            SplashScreenManager.Default.SetWaitFormDescription("请稍候...");
            var form = Application.OpenForms.OfType<FrmLoading>().Single();
            var panel = form.Controls.OfType<ProgressPanel>().Single();
            Assert.Equal("正在导出...", panel.Caption);
            Assert.Equal("请稍候...", panel.Description);
            SplashScreenManager.CloseForm();
            Assert.Empty(Application.OpenForms.OfType<FrmLoading>());
        });
    }
}
