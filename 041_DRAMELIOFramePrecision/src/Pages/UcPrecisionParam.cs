/*
 * Settings page for the precision-evaluation parameters: allowed mean square error, gross-error
 * multiple, allowed gross-error rate, point-count threshold and two enum choices. The constructor
 * copies the current AccuracySettingManager values into spin editors and combo boxes. Save parses
 * the combo text back into enums and checks whether anything differs from the stored settings. It
 * then writes every value and returns that flag, so the host dialog can decide whether to
 * recompute.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Precision.Enum;
using DRAMELIO.Frame.Precision.Util;

namespace DRAMELIO.Frame.Precision.Pages
{
    /// <summary>
    /// 设置页：精度参数（允许中误差、粗差倍数、允许粗差率、点数阈值、检测标准、评价方法）
    /// </summary>
    public class UcPrecisionParam : XtraUserControl
    {
        private readonly SpinEdit _allowMeanSquareError = new SpinEdit { Name = "spinAllowMeanSquareError" };
        private readonly SpinEdit _meanSquareErrorRate = new SpinEdit { Name = "spinMeanSquareErrorRate" };
        private readonly SpinEdit _allowGrossErrorRate = new SpinEdit { Name = "spinAllowGrossErrorRate" };
        private readonly SpinEdit _pointNumThreshold = new SpinEdit { Name = "spinPointNumThreshold" };
        private readonly ComboBoxEdit _detectionMethod = new ComboBoxEdit { Name = "cbxDetectionMethod" };
        private readonly ComboBoxEdit _evaluationMethod = new ComboBoxEdit { Name = "cbxEvaluationMethod" };

        public UcPrecisionParam()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            void AddRow(string caption, Control editor)
            {
                table.Controls.Add(new LabelControl { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
                editor.Width = 200;
                table.Controls.Add(editor);
            }
            // The combo boxes list the enum member names, so their text can be parsed straight
            // back in Save. The EditValue set below via ToString matches one of these names.
            _detectionMethod.Properties.Items.AddRange(System.Enum.GetNames(typeof(EnumDetectionMethod)));
            _evaluationMethod.Properties.Items.AddRange(System.Enum.GetNames(typeof(EnumEvaluationMethod)));
            AddRow("允许中误差(m)：", _allowMeanSquareError);
            AddRow("粗差限差倍数：", _meanSquareErrorRate);
            AddRow("允许粗差率：", _allowGrossErrorRate);
            AddRow("点数阈值：", _pointNumThreshold);
            AddRow("检测标准：", _detectionMethod);
            AddRow("评价方法：", _evaluationMethod);
            Controls.Add(table);

            _allowMeanSquareError.Value = (decimal)AccuracySettingManager.AllowMeanSquareError;
            _meanSquareErrorRate.Value = (decimal)AccuracySettingManager.MeanSquareErrorRate;
            _allowGrossErrorRate.Value = (decimal)AccuracySettingManager.AllowGrossErrorRate;
            // PointNumThreshold is an int, so it converts to decimal without the cast that the
            // double settings above need.
            _pointNumThreshold.Value = AccuracySettingManager.PointNumThreshold;
            _detectionMethod.EditValue = AccuracySettingManager.DetectionMethod.ToString();
            _evaluationMethod.EditValue = AccuracySettingManager.EvaluationMethod.ToString();
        }

        /// <summary>
        /// 保存到设置，返回精度参数是否有变化
        /// </summary>
        public bool Save()
        {
            // The interpolated string turns a null EditValue into an empty string, and Enum.Parse
            // throws ArgumentException for that. The exception reaches the caller before any
            // setting is written.
            var detectionMethod = (EnumDetectionMethod)System.Enum.Parse(typeof(EnumDetectionMethod), $"{_detectionMethod.EditValue}");
            var evaluationMethod = (EnumEvaluationMethod)System.Enum.Parse(typeof(EnumEvaluationMethod), $"{_evaluationMethod.EditValue}");
            // The flag is computed before the writes below, because comparing afterwards would
            // always give false. Example: if only the threshold changed from 10 to 12, changed is
            // true and all six values are still rewritten.
            var changed = AccuracySettingManager.AllowMeanSquareError != (double)_allowMeanSquareError.Value
                          || AccuracySettingManager.MeanSquareErrorRate != (double)_meanSquareErrorRate.Value
                          || AccuracySettingManager.AllowGrossErrorRate != (double)_allowGrossErrorRate.Value
                          || AccuracySettingManager.PointNumThreshold != (int)_pointNumThreshold.Value
                          || AccuracySettingManager.DetectionMethod != detectionMethod
                          || AccuracySettingManager.EvaluationMethod != evaluationMethod;
            AccuracySettingManager.AllowMeanSquareError = (double)_allowMeanSquareError.Value;
            AccuracySettingManager.MeanSquareErrorRate = (double)_meanSquareErrorRate.Value;
            AccuracySettingManager.AllowGrossErrorRate = (double)_allowGrossErrorRate.Value;
            // The decimal-to-int cast drops any fraction, so 12.7 in the editor is stored as 12.
            AccuracySettingManager.PointNumThreshold = (int)_pointNumThreshold.Value;
            AccuracySettingManager.DetectionMethod = detectionMethod;
            AccuracySettingManager.EvaluationMethod = evaluationMethod;
            return changed;
        }
    }
}
