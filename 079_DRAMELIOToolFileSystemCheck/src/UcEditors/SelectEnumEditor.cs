/*
 * Supplies a drop-down list for a property grid. When a property of a MatchRuleBase is edited, the
 * editor reads the rule parameters from the current config file and keeps those whose check type
 * display name equals the rule's RuleType. Their distinct CheckParam values are offered for
 * selection.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Tool.FileSystemCheck.Entity;
using DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules;

namespace DRAMELIO.Tool.FileSystemCheck.UcEditors
{
    /// <summary>
    /// 枚举值、键值对参数的选择编辑器：从配置文件“规则参数”表中同类型规则的参数里选择
    /// </summary>
    public class SelectEnumEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var editorService = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            // Without an editor service or a MatchRuleBase instance, the value is returned
            // unchanged.
            if (editorService == null || !(context?.Instance is MatchRuleBase matchRule)) return value;

            // The parameter table is re-read from the file every time the drop-down opens.
            var parameters = RuleParam.ReadRuleParams(UcEditConfig.ConfigFile)
                .FindAll(v => v.CheckType.GetDisplayName().Equals(matchRule.RuleType))
                .Select(v => v.CheckParam).Distinct().ToArray();
            var listBox = new ListBox { BorderStyle = BorderStyle.None };
            listBox.Items.AddRange(parameters);
            // If the current value is not among the options, nothing is preselected.
            listBox.SelectedItem = value;
            listBox.Click += (s, e) => editorService.CloseDropDown();
            editorService.DropDownControl(listBox);
            // When no item is selected, the original value is kept.
            return listBox.SelectedItem ?? value;
        }
    }
}
