/*
 * Settings page for the colour and size of check points and map points. The constructor loads the
 * current AccuracySettingManager values into colour buttons, which hold the colour as their
 * BackColor, and into spin editors. PickColor changes a button's colour through a ColorDialog.
 * Save writes back only the point types whose style differs, and reports each one through the
 * ModifyPointStyle callback.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Precision.Util;

namespace DRAMELIO.Frame.Precision.Pages
{
    /// <summary>
    /// 设置页：检查点、图上点的颜色和大小
    /// </summary>
    public class UcPointStyle : XtraUserControl
    {
        private readonly SimpleButton _checkPointColor = new SimpleButton { Name = "btnCheckPointColor" };
        private readonly SpinEdit _checkPointSize = new SpinEdit { Name = "spinCheckPointSize" };
        private readonly SimpleButton _graphicPointColor = new SimpleButton { Name = "btnGraphicPointColor" };
        private readonly SpinEdit _graphicPointSize = new SpinEdit { Name = "spinGraphicPointSize" };

        /// <summary>
        /// 点样式修改（颜色、大小、是否检查点）
        /// </summary>
        public delegate void ModifyPointStyle(Color color, double size, bool isCheckPoint);

        public UcPointStyle()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            // Local helper that adds a caption label and its editor as one row of the two-column
            // table, with the editor fixed at 120 wide.
            void AddRow(string caption, Control editor)
            {
                table.Controls.Add(new LabelControl { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
                editor.Width = 120;
                table.Controls.Add(editor);
            }
            AddRow("检查点颜色：", _checkPointColor);
            AddRow("检查点大小：", _checkPointSize);
            AddRow("图上点颜色：", _graphicPointColor);
            AddRow("图上点大小：", _graphicPointSize);
            Controls.Add(table);

            _checkPointColor.BackColor = AccuracySettingManager.CheckPointColor;
            _graphicPointColor.BackColor = AccuracySettingManager.GraphicPointColor;
            _checkPointSize.Value = (decimal)AccuracySettingManager.CheckPointSize;
            _graphicPointSize.Value = (decimal)AccuracySettingManager.GraphicPointSize;
            _checkPointColor.Click += (s, e) => PickColor(_checkPointColor);
            _graphicPointColor.Click += (s, e) => PickColor(_graphicPointColor);
        }

        /// <summary>
        /// The dialog opens on the button's current colour, and cancelling it leaves that colour
        /// unchanged.
        /// </summary>
        private static void PickColor(Control button)
        {
            using (var dialog = new ColorDialog { Color = button.BackColor })
            {
                if (dialog.ShowDialog() == DialogResult.OK) button.BackColor = dialog.Color;
            }
        }

        /// <summary>
        /// 保存到设置，样式有变化的点类型通知给modified
        /// </summary>
        public void Save(ModifyPointStyle modified)
        {
            // Colours are compared by ARGB value rather than with ==, because Color equality also
            // compares names: a named colour and the same colour returned by the dialog would
            // otherwise count as different. The check must run before the writes below, or no
            // change could be detected.
            if (AccuracySettingManager.CheckPointColor.ToArgb() != _checkPointColor.BackColor.ToArgb() || AccuracySettingManager.CheckPointSize != (double)_checkPointSize.Value)
            {
                AccuracySettingManager.CheckPointColor = _checkPointColor.BackColor;
                AccuracySettingManager.CheckPointSize = (double)_checkPointSize.Value;
                // Example: the check point colour is unchanged and its size is spun from 5 to 6.
                // This block runs once and passes the stored colour, 6 and true. With a null
                // callback the values are still saved, but no one is notified.
                modified?.Invoke(AccuracySettingManager.CheckPointColor, AccuracySettingManager.CheckPointSize, true);
            }
            if (AccuracySettingManager.GraphicPointColor.ToArgb() != _graphicPointColor.BackColor.ToArgb() || AccuracySettingManager.GraphicPointSize != (double)_graphicPointSize.Value)
            {
                AccuracySettingManager.GraphicPointColor = _graphicPointColor.BackColor;
                AccuracySettingManager.GraphicPointSize = (double)_graphicPointSize.Value;
                modified?.Invoke(AccuracySettingManager.GraphicPointColor, AccuracySettingManager.GraphicPointSize, false);
            }
        }
    }
}
