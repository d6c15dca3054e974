/*
 * Dialog that edits the view's point scale. OK writes the value back, sets the database point size
 * from it and repaints the view.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DRAMELIO.RT.CAD
{
    /// <summary>
    /// 点样式设置：点大小比例
    /// </summary>
    public class FrmPointStyle : XtraForm
    {
        public FrmPointStyle(UcView view)
        {
            Text = "点样式";
            // Value is set after Minimum and Maximum, so PointScale must already lie between 0.1
            // and 100 or the setter throws.
            var scale = new NumericUpDown { Dock = DockStyle.Top, DecimalPlaces = 1, Minimum = 0.1m, Maximum = 100, Value = (decimal)view.PointScale };
            var ok = new Button { Dock = DockStyle.Bottom, Text = "确定", DialogResult = DialogResult.OK };
            ok.Click += (s, e) =>
            {
                view.PointScale = (double)scale.Value;
                // A negative PDSIZE is read as a percentage of the view size; for example, a scale
                // of 1.5 gives -6, that is 6 percent.
                view.Tdatabase.Pdsize = -4 * view.PointScale;
                view.Invalidate();
            };
            Controls.Add(scale);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
