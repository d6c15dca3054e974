using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.LM.Statistics;
using DRAMELIO.NC.Statistics;
using DRAMELIO.Tool.FileSystemCheck.UcEditors;
using Xunit;
using static DesktopUi;

// The tool bars of the screens, as a user meets them: each item the screen puts on a bar is seen whole inside the
// window, nothing covers it, and a mouse press on it runs its command. 检查记录表 (051 FrmCheckRecord), 目录结构配置
// (079 UcEditConfig, whose bar is added before its form is set) and 图斑统计 (049 UcSpot, a multi-line bar wider than
// the window).
public class ToolbarTests
{
    private readonly string _root = DesktopEnv.Init(EnumProjectType.NC);

    private static Control ControlAt(Control c, Point screen)
    {
        var child = c.GetChildAtPoint(c.PointToClient(screen), GetChildAtPointSkip.Invisible);
        return child == null ? c : ControlAt(child, screen);
    }

    private static void Mouse(Control c, string handler, MouseEventArgs e) =>
        typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e });

    /// <summary>Finds the bar item with the caption, checks that it is shown whole and uncovered, and presses it with the mouse.</summary>
    private static void Press(Form form, string caption)
    {
        for (int i = 0; i < 5; i++) Application.DoEvents();
        var item = All(form).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Single(i => i.Text == caption);
        var strip = item.Owner;
        Assert.True(item.Visible, caption + " is not shown");
        var onScreen = strip.RectangleToScreen(item.Bounds);
        for (Control c = strip; c != null; c = c.Parent)
            Assert.True(c.RectangleToScreen(c.ClientRectangle).Contains(onScreen), caption + " is cut off by " + c.GetType().Name);
        var centre = new Point(onScreen.X + onScreen.Width / 2, onScreen.Y + onScreen.Height / 2);
        Assert.Same(strip, ControlAt(form, centre));
        var at = strip.PointToClient(centre);
        var e = new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0);
        Mouse(strip, "OnMouseMove", e);
        Mouse(strip, "OnMouseDown", e);
        Mouse(strip, "OnMouseUp", e);
    }

    [Fact]
    public void CheckRecord_CalculateIsSeenAndPressed()
    {
        var texts = new List<string>();
        DesktopUi.Run(() =>
        {
            var form = new FrmCheckRecord { RuleNames = new List<string> { "面重叠" } };
            form.Show();
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Press(form, "计算");
        });
        Assert.Contains("无法完成[错漏数据]图斑要素统计", texts.Single());
    }

    [Fact]
    public void EditConfig_BarAddedBeforeItsFormIsShownAndAddsARow()
    {
        DesktopUi.Run(() =>
        {
            var uc = new UcEditConfig();
            var form = DesktopUi.Host(uc);
            Press(form, "添加同级");
            Assert.Equal(1, DesktopUi.Field<GridView>(uc, "gridView1").RowCount);
        });
    }

    [Fact]
    public void Spot_WideBarWrapsAndStartIsPressed()
    {
        var texts = new List<string>();
        DesktopUi.Run(() =>
        {
            var uc = new UcSpot();
            var form = DesktopUi.Host(uc);
            DesktopUi.ExpectMessage(DialogResult.OK, texts);
            Press(form, "开始统计");
            // The two data editors (caption and box) are seen whole too: not cut by their holder nor by the window.
            var editors = All(form).OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripControlHost>()).Select(h => h.Control).ToList();
            Assert.Equal(2, editors.Count);
            Assert.All(editors, c => Assert.True(c.Size.Width >= c.GetPreferredSize(Size.Empty).Width && c.Size.Height >= c.GetPreferredSize(Size.Empty).Height));
            Assert.All(editors, c => Assert.True(form.RectangleToScreen(form.ClientRectangle).Contains(c.RectangleToScreen(c.ClientRectangle))));
        });
        Assert.Equal(new[] { "矢量数据不存在！" }, texts);
    }
}
