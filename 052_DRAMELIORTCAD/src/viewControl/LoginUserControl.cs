/*
 * Shows a two-choice radio group named "measureType" inside a layout control that fills the
 * control, with the first choice preselected.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;

namespace DRAMELIO.RT.CAD.viewControl
{
    /// <summary>
    /// 测量方式选择：0 测量已有对象；1 绘制测量
    /// </summary>
    public class LoginUserControl : XtraUserControl
    {
        public LoginUserControl()
        {
            var layout = new LayoutControl { Dock = DockStyle.Fill };
            var measureType = new RadioGroup { Name = "measureType", Dock = DockStyle.Fill };
            // The item values 0 and 1, not the list positions, are what the group's EditValue
            // returns for a choice.
            measureType.Properties.Items.Add(new RadioGroupItem(0, "测量对象"));
            measureType.Properties.Items.Add(new RadioGroupItem(1, "绘制测量"));
            measureType.SelectedIndex = 0;
            layout.Controls.Add(measureType);
            Controls.Add(layout);
        }
    }
}
