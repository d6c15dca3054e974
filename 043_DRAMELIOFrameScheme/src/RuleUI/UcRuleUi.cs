/*
 * Builds the rule editing panel, with a rule name box, an operator caption and a two-column table
 * holding one UcParamControl per parameter. Each control shows its saved value, matched by name or
 * alias, or the parameter default when no value was saved. Any value change recomputes which
 * controls are enabled from their DependParameter conditions. Save checks the name and verifies
 * only the enabled controls, then raises RuleSaveEvent with the values of all controls serialized
 * to JSON. The default button resets every control to its parameter default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Scheme.Args;
using DRAMELIO.Frame.Scheme.Class;
using DRAMELIO.Frame.UI;
using Newtonsoft.Json;

namespace DRAMELIO.Frame.Scheme.RuleUI
{
    /// <summary>
    /// 规则编辑界面：规则名称与按算子参数特性生成的参数控件，保存时给出参数值JSON
    /// </summary>
    public class UcRuleUi : XtraUserControl
    {
        private readonly RuleInfo _ruleInfo;
        /// <summary>
        /// Kept in display order and shared by dependency lookup, resetting to defaults and saving.
        /// </summary>
        private readonly List<UcParamControl> _paramControls = new List<UcParamControl>();
        private readonly TextEdit txtRuleName = new TextEdit { Left = 80, Top = 12, Width = 300 };
        private readonly LabelControl lblOperator = new LabelControl { Left = 12, Top = 45, AutoSize = true };
        /// <summary>
        /// Column one holds 160-pixel labels; column two stretches the editors across the remaining
        /// width.
        /// </summary>
        private readonly TableLayoutPanel tableParams = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, ColumnCount = 2, Padding = new Padding(8) };
        private readonly SimpleButton btnDefault = new SimpleButton { Text = "默认值", Width = 75, Anchor = AnchorStyles.Right | AnchorStyles.Top };
        private readonly SimpleButton btnSave = new SimpleButton { Text = "保存", Width = 75, Anchor = AnchorStyles.Right | AnchorStyles.Top };
        private readonly ToolTip toolTip = new ToolTip();

        /// <summary>
        /// 规则保存委托
        /// </summary>
        public delegate void RuleSaveRequest(object sender, RuleSaveEventArgs e);

        /// <summary>
        /// 规则保存事件
        /// </summary>
        public event RuleSaveRequest RuleSaveEvent;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ruleInfo">规则信息</param>
        /// <param name="checkDictionaries">全局参数与模板</param>
        /// <param name="operatorName">算子名称</param>
        /// <param name="fileName">算子文件名</param>
        public UcRuleUi(RuleInfo ruleInfo, List<CheckDictionary> checkDictionaries, string operatorName, string fileName)
        {
            _ruleInfo = ruleInfo;
            Size = new Size(560, 480);
            var top = new PanelControl { Dock = DockStyle.Top, Height = 70 };
            top.Controls.AddRange(new Control[] { new LabelControl { Text = "规则名称：", Left = 12, Top = 15 }, txtRuleName, lblOperator });
            var bottom = new PanelControl { Dock = DockStyle.Bottom, Height = 40 };
            // Placed from the panel's width at construction; the right/top anchor keeps both
            // buttons at the right edge as the panel resizes.
            btnSave.Location = new Point(bottom.Width - 85, 8);
            btnDefault.Location = new Point(bottom.Width - 170, 8);
            bottom.Controls.AddRange(new Control[] { btnDefault, btnSave });
            // The fill table is added before the docked top and bottom panels, so it is docked
            // last and takes only the space they leave.
            Controls.Add(tableParams);
            Controls.Add(top);
            Controls.Add(bottom);
            tableParams.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160));
            tableParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            txtRuleName.EditValue = ruleInfo.Name;
            lblOperator.Text = "检查算子：" + operatorName + "（" + fileName + "）";
            BindParams(checkDictionaries);
            btnSave.Click += BtnSave_Click;
            // Resets every control, including ones with saved values. Each change fires
            // ValueChanged, which refreshes the enabled states.
            btnDefault.Click += (s, e) => _paramControls.ForEach(c => c.SetDefault(c.ParamInfo.DefaultValue));
        }

        /// <summary>
        /// 按分组与顺序生成参数控件，有参数值的显示参数值，否则显示默认值
        /// </summary>
        private void BindParams(List<CheckDictionary> checkDictionaries)
        {
            var values = _ruleInfo.RuleValues ?? new List<RuleValue>();
            string group = null;
            tableParams.SuspendLayout();
            // Orders parameters by group, then by their index inside the group.
            foreach (var paramInfo in (_ruleInfo.ParamInfos ?? new List<ParamInfo>()).OrderBy(p => p.GroupIndex).ThenBy(p => p.Index))
            {
                // A header is added only when a non-empty group name differs from the previous
                // one. A blank name adds no header and keeps the current group, and a name that
                // reappears after another group gets a second header.
                if (!string.IsNullOrWhiteSpace(paramInfo.GroupName) && paramInfo.GroupName != group)
                {
                    group = paramInfo.GroupName;
                    var header = new LabelControl { Text = group, AutoSize = true, Margin = new Padding(0, 8, 0, 4) };
                    header.Font = new Font(header.Font, FontStyle.Bold);
                    tableParams.Controls.Add(header);
                    // The header spans both columns, so the next label starts a new row.
                    tableParams.SetColumnSpan(header, 2);
                }
                var control = new UcParamControl(paramInfo, checkDictionaries) { Dock = DockStyle.Fill };
                // 规则参数按属性名保存，也接受按显示名保存的参数
                var value = values.Find(v => v.Name == paramInfo.Name) ?? values.Find(v => v.Name == paramInfo.Alias);
                // The setter renames the value to the property name, so a value found by alias is
                // saved back under the name.
                if (value != null) control.RuleValue = value;
                else control.SetDefault(paramInfo.DefaultValue);
                // Subscribed after the initial value is loaded, so loading causes no refresh per
                // control; one refresh runs at the end.
                control.ValueChanged += (s, e) => RefreshEnable();
                var label = new LabelControl { Text = paramInfo.Alias + "：", AutoSize = true, Margin = new Padding(3, 6, 3, 3) };
                toolTip.SetToolTip(label, paramInfo.Description);
                tableParams.Controls.Add(label);
                tableParams.Controls.Add(control);
                _paramControls.Add(control);
            }
            tableParams.ResumeLayout();
            // Runs once all controls exist, because a dependency can point at a parameter that
            // appears later.
            RefreshEnable();
        }

        /// <summary>
        /// 依赖参数：依赖的参数可用且取指定值时本参数才可用
        /// </summary>
        private void RefreshEnable()
        {
            foreach (var control in _paramControls) control.Enabled = IsEnable(control, 0);
        }

        /// <summary>
        /// depth stops cyclic dependencies: past the number of controls the answer is true. Every
        /// condition must hold, and a condition naming an unknown parameter counts as met. Example:
        /// B depends on {"A": true} while A's box is unchecked. Same(false, true) is false, so B is
        /// disabled.
        /// </summary>
        private bool IsEnable(UcParamControl control, int depth)
        {
            var depends = control.ParamInfo.DependParameter;
            if (depends == null || depends.Count < 1 || depth > _paramControls.Count) return true;
            return depends.All(d =>
            {
                var other = _paramControls.Find(c => c.ParamName == d.Key || c.ParamAlias == d.Key);
                return other == null || IsEnable(other, depth + 1) && UcParamControl.Same(other.RuleValue.Value, d.Value);
            });
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                var name = (txtRuleName.EditValue?.ToString() ?? "").Trim();
                if (string.IsNullOrWhiteSpace(name))
                {
                    XtraMessageBoxEx.ShowError("规则名称不能为空！", true);
                    return;
                }
                // Any stops at the first failing control, so only one error is shown. Disabled
                // controls are not verified.
                if (_paramControls.Any(c => c.Enabled && !c.Verify())) return;
                // Values from every control are saved, disabled ones included.
                var values = _paramControls.Select(c => c.RuleValue).ToList();
                RuleSaveEvent?.Invoke(this, new RuleSaveEventArgs(_ruleInfo.Id, name, JsonConvert.SerializeObject(values), _ruleInfo.OperatorId));
            }
            catch (Exception ex)
            {
                // Exceptions from conversion, serialization or the save handlers all end up here.
                XtraMessageBoxEx.ShowFatal("规则保存失败", ex);
            }
        }
    }
}
