/*
 * Shows the report-information settings as a two-column grid of labels and text boxes plus a date
 * picker, and writes them back on request. The static Items table pairs each caption with a getter
 * and a setter on AccuracySettingManager. The constructor fills each box from its getter, and Save
 * passes each box through the matching setter. The boxes are read only once, at construction, and
 * edits reach the settings only when the owner calls Save.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Precision.Util;

namespace DRAMELIO.Frame.Precision.Pages
{
    /// <summary>
    /// 设置页：精度评价报告信息（项目、比例尺、仪器、检查人、检查日期等）
    /// </summary>
    public class UcReportInfo : XtraUserControl
    {
        /// <summary>
        /// One text box per entry of Items, at the same index; Save depends on that alignment to
        /// call the right setter.
        /// </summary>
        private readonly TextEdit[] _edits;
        private readonly DateTimePicker _checkTime = new DateTimePicker { Name = "dateCheckTime", Format = DateTimePickerFormat.Short };

        /// <summary>
        /// 报告信息项：标题及读写设置的方法
        /// </summary>
        private static readonly Tuple<string, Func<string>, Action<string>>[] Items =
        {
            Tuple.Create<string, Func<string>, Action<string>>("项目名称：", () => AccuracySettingManager.ProjectName, v => AccuracySettingManager.ProjectName = v),
            Tuple.Create<string, Func<string>, Action<string>>("版本号：", () => AccuracySettingManager.VersionNum, v => AccuracySettingManager.VersionNum = v),
            Tuple.Create<string, Func<string>, Action<string>>("比例尺：", () => AccuracySettingManager.Scale, v => AccuracySettingManager.Scale = v),
            Tuple.Create<string, Func<string>, Action<string>>("图幅号：", () => AccuracySettingManager.DataName, v => AccuracySettingManager.DataName = v),
            Tuple.Create<string, Func<string>, Action<string>>("检测方法：", () => AccuracySettingManager.CheckMethod, v => AccuracySettingManager.CheckMethod = v),
            Tuple.Create<string, Func<string>, Action<string>>("长度单位：", () => AccuracySettingManager.LengthUnit, v => AccuracySettingManager.LengthUnit = v),
            Tuple.Create<string, Func<string>, Action<string>>("仪器名称：", () => AccuracySettingManager.InstrumnetName, v => AccuracySettingManager.InstrumnetName = v),
            Tuple.Create<string, Func<string>, Action<string>>("仪器编号：", () => AccuracySettingManager.InstrumentNum, v => AccuracySettingManager.InstrumentNum = v),
            Tuple.Create<string, Func<string>, Action<string>>("检查人：", () => AccuracySettingManager.Checker, v => AccuracySettingManager.Checker = v)
        };

        public UcReportInfo()
        {
            // Two columns, so each label and the editor added after it fill one row.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            _edits = new TextEdit[Items.Length];
            for (int i = 0; i < Items.Length; i++)
            {
                // Named by index, e.g. txt0 for the project name and txt8 for the checker.
                _edits[i] = new TextEdit { Name = "txt" + i, Width = 200, EditValue = Items[i].Item2() };
                table.Controls.Add(new LabelControl { Text = Items[i].Item1, AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(_edits[i]);
            }
            // Takes the current setting; the Short format shows only the date part.
            _checkTime.Value = AccuracySettingManager.CheckTime;
            table.Controls.Add(new LabelControl { Text = "检查日期：", AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(_checkTime);
            Controls.Add(table);
        }

        /// <summary>
        /// 保存到设置
        /// </summary>
        public void Save()
        {
            // A null EditValue interpolates to an empty string, so a cleared box stores "";
            // surrounding spaces are trimmed before storing.
            for (int i = 0; i < Items.Length; i++)
                Items[i].Item3($"{_edits[i].EditValue}".Trim());
            // Stores midnight of the chosen day, dropping any time part the picker carried.
            AccuracySettingManager.CheckTime = _checkTime.Value.Date;
        }
    }
}
