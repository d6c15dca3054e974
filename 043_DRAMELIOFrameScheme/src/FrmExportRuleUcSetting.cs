/*
 * Writes a JSON description of every rule node in the scheme tree: its operator, the operator's
 * parameter definitions, and the value the rule stores for each parameter. The user picks a target
 * file with the button editor. The export handler then reads the two trees passed in, joins rules
 * to operators by id and serializes the result. The form closes only after a successful write; on
 * failure it reports the error and stays open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Check.Tool;
using DRAMELIO.Frame.UI;
using Newtonsoft.Json;

namespace DRAMELIO.Frame.Scheme
{
    /// <summary>
    /// 导出规则界面设置：方案中每条规则的算子、参数界面（参数名、显示名、控件类型）与参数值，保存为JSON文件
    /// </summary>
    public class FrmExportRuleUcSetting : XtraForm
    {
        private readonly TreeList _treeRules;
        private readonly TreeList _treeOperator;
        private readonly ButtonEdit txtPath = new ButtonEdit { Left = 90, Top = 15, Width = 300 };
        private readonly SimpleButton btnOk = new SimpleButton { Text = "导出", Left = 315, Top = 50, Width = 75 };

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="treeRules">规则树</param>
        /// <param name="treeOperator">算子树</param>
        public FrmExportRuleUcSetting(TreeList treeRules, TreeList treeOperator)
        {
            _treeRules = treeRules;
            _treeOperator = treeOperator;
            Text = "导出规则界面设置";
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(410, 90);
            Controls.AddRange(new Control[] { new LabelControl { Text = "导出文件：", Left = 15, Top = 18 }, txtPath, btnOk });
            txtPath.ButtonClick += (s, e) =>
            {
                using (var dialog = new SaveFileDialog { Filter = "JSON文件(*.json)|*.json" })
                    if (dialog.ShowDialog() == DialogResult.OK) txtPath.EditValue = dialog.FileName;
            };
            btnOk.Click += BtnOk_Click;
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            var path = txtPath.EditValue?.ToString();
            if (string.IsNullOrWhiteSpace(path))
            {
                XtraMessageBoxEx.ShowError("请选择导出文件！", true);
                return;
            }
            try
            {
                // A data source that is not a List<OperatorInfo> counts as empty, so every rule
                // then exports with a null operator name and no parameters.
                var operators = _treeOperator.DataSource as List<OperatorInfo> ?? new List<OperatorInfo>();
                // Nodes whose Tag is not a CheckRule, and rules with IsRule false, are left out.
                var settings = _treeRules.GetNodeList().Select(n => n.Tag as CheckRule).Where(r => r != null && r.IsRule).Select(r =>
                {
                    var operatorInfo = operators.Find(o => o.Id == r.OperatorId);
                    // Stored parameters are decrypted before parsing; a null or empty result
                    // deserializes to null and becomes an empty list, so every value comes out
                    // null.
                    var values = JsonConvert.DeserializeObject<List<RuleValue>>(CheckRule.GetDecryptParameter(r.Parameter) ?? "") ?? new List<RuleValue>();
                    // The anonymous property names become the JSON keys as written, Chinese names
                    // included; a stored value is matched to a parameter by either its Name or its
                    // Alias, and the first match wins.
                    return new
                    {
                        规则 = r.Name,
                        算子 = operatorInfo?.Name,
                        算子Id = r.OperatorId,
                        参数 = (operatorInfo == null ? new List<ParamInfo>() : operatorInfo.GetParamInfos() ?? new List<ParamInfo>()).Select(p => new
                        {
                            p.Name, p.Alias, 控件 = p.EnumControlType.ToString(),
                            值 = values.Find(v => v.Name == p.Name || v.Name == p.Alias)?.Value
                        })
                    };
                }).ToList();
                // The nested parameter Select is lazy and runs here, during serialization, still
                // inside the try block; an existing file is overwritten.
                File.WriteAllText(path, JsonConvert.SerializeObject(settings, Formatting.Indented));
                XtraMessageBoxEx.Show("导出完成！");
                Close();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("导出规则界面设置失败", ex);
            }
        }
    }
}
