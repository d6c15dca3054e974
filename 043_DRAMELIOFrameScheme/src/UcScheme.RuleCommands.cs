/*
 * Holds the check-rule commands of the scheme control: creating, editing, copying, pasting,
 * enabling, disabling, hiding, renaming, deleting and searching rules in the treeRules tree. New
 * and Edit build a RuleInfo from an operator's parameter definitions and host a UcRuleUi editor in
 * Panel2 of splitContainerControl2. The editor's RuleSaveEvent returns to UcRuleUiRuleSaveEvent,
 * which inserts or updates the rule through ServerRuleManager and then refreshes the tree node.
 * Copy fills the shared CopyCheckRules list, and Paste reads it and clears it after a successful
 * insert. Most other commands save through ServerRuleManager, call BindRules, and then set focus
 * again by node Id.
 */
using DevExpress.XtraBars;
using DevExpress.XtraTreeList.Nodes;
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Check.Tool;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Scheme.Args;
using DRAMELIO.Frame.Scheme.Class;
using DRAMELIO.Frame.Scheme.RuleUI;
using Newtonsoft.Json;

namespace DRAMELIO.Frame.Scheme
{
    /// <summary>
    /// 质检方案用户控件
    /// </summary>
    public partial class UcScheme : XtraUserControl
    {
        #region 质检规则
        #region 编辑规则
        private void BtnNewRule_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The permission check comes before anything else; without permission the command
                // ends with no further message here.
                if (!XtraMessageBoxEx.HasPermission(EnumPermissionType.OnlyPermission)) return;

                // The scheme is looked up from the combo's current key, so a null result means no
                // scheme is selected.
                var scheme = repSearchLookUpScheme.GetRowByKeyValue(cbxScheme.EditValue) as CheckScheme;
                if (scheme == null)
                {
                    XtraMessageBoxEx.ShowError("请先选择检查方案！", true);
                    return;
                }

                // The operator focused in treeOperator decides which parameters the new rule's
                // editing form will show.
                var treeListNode = treeOperator.FocusedNode;
                if (treeListNode == null) return;
                // Any previous editor is disposed before the panel is cleared, so the old UcRuleUi
                // does not stay alive after it is removed from the panel.
                DisposeControls(splitContainerControl2.Panel2.Controls);
                splitContainerControl2.Panel2.Controls.Clear();
                var operatorInfo = treeOperator.GetRow(treeListNode.Id) as OperatorInfo;
                // A null parameter list means the operator's parameters could not be read, and the
                // user is told to look in the log.
                var paramInfos = OperatorReader.GetParamInfos(operatorInfo);
                if (paramInfos == null)
                {
                    XtraMessageBoxEx.ShowError("读取参数失败，请查看日志！", true);
                    return;
                }

                var node = treeRules.FocusedNode;
                if (node == null)
                {
                    XtraMessageBoxEx.ShowWarning("请先创建并选择一个检查规则类别！");
                    return;
                }
                // If the focused node carries a CheckRule, its Pid is taken. Otherwise the parent
                // node's CheckRule Id is taken. If neither is found, no editor is opened.
                var pid = "";
                var rule = treeRules.FocusedNode.Tag as CheckRule;
                if (rule != null)
                {
                    pid = rule.Pid;
                }
                else
                {
                    var parentNode = node.ParentNode.Tag as CheckRule;
                    if (parentNode != null)
                        pid = parentNode.Id;
                    else
                        return;
                }

                // The name starts as the operator's name and gets a numeric suffix if a sibling
                // already has that name.
                var name = GetName(pid, scheme.Id, operatorInfo.Name);
                // Id stays null for a new rule. The save handler inserts when the event's RuleId
                // is blank and updates otherwise.
                var ruleInfo = new RuleInfo { Id = null, Name = name, OperatorId = operatorInfo.Id, ParamInfos = paramInfos, RuleValues = new List<RuleValue>() };

                var list = new DictionaryManager().GetList();
                // The dictionary list and the operator's name and file name are handed to the
                // editor together with the rule data.
                var ucRuleUi = new UcRuleUi(ruleInfo, list, operatorInfo.Name, operatorInfo.FileName) { Dock = DockStyle.Fill };
                // Saving in the editor calls back into UcRuleUiRuleSaveEvent, which writes the
                // rule to the server and updates treeRules.
                ucRuleUi.RuleSaveEvent += UcRuleUiRuleSaveEvent;
                DisposeControls(splitContainerControl2.Panel2.Controls);
                splitContainerControl2.Panel2.Controls.Clear();
                splitContainerControl2.Panel2.Controls.Add(ucRuleUi);
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("新建规则失败", ex);
            }
        }

        /// <summary>
        /// 获取规则名称
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetName(string pid, string id, string name)
        {
            // Every rule is loaded from the server and then filtered to those with the same parent
            // and scheme, compared case-insensitively. The name checks below compare names exactly
            // with ==.
            var list = new ServerRuleManager().GetList().FindAll(s => s.Pid.Equals(pid, StringComparison.CurrentCultureIgnoreCase) && s.SchemeId.Equals(id, StringComparison.CurrentCultureIgnoreCase));
            string ruleName;
            if (!list.Exists(s => s.Name == name))
            {
                ruleName = name;
            }
            else
            {
                // Suffixes are tried upward from 1. For example, if "Area" and "Area_1" already
                // exist, "Area_1" is rejected and "Area_2" is returned. The loop ends because the
                // list of names is finite.
                var i = 1;
                while (true)
                {
                    if (!list.Exists(s => s.Name == name + "_" + i))
                    {
                        ruleName = name + "_" + i;
                        break;
                    }
                    i++;
                }
            }
            return ruleName;
        }

        private void UcRuleUiRuleSaveEvent(object sender, RuleSaveEventArgs e)
        {
            // A missing scheme selection gives an empty SchemeId instead of a null one.
            var schemeId = cbxScheme.EditValue?.ToString() ?? "";
            TreeListNode selectNode = null;
            // With nothing focused, the rule is stored under Pid "-1" and appended at the tree
            // root, because selectNode stays null.
            var pid = "-1";
            var ruleSelect = treeRules.FocusedNode?.Tag as CheckRule;
            if (ruleSelect != null)
            {
                pid = ruleSelect.Id;
                selectNode = treeRules.FocusedNode;
                // A focused category becomes the parent of the new rule. A focused rule instead
                // passes on its own parent, so the new rule is added as its sibling.
                if (ruleSelect.IsRule)
                {
                    pid = ruleSelect.Pid;
                    selectNode = treeRules.FocusedNode.ParentNode;
                }
            }

            // A blank RuleId means the editor was opened for a new rule, so a record is inserted.
            // Otherwise the existing record is updated.
            if (string.IsNullOrWhiteSpace(e.RuleId))
            {
                // The parameter is stored encrypted, while the tree columns show the decrypted
                // text.
                var checkRule = new CheckRule
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Pid = pid,
                    Name = e.RuleName,
                    SchemeId = schemeId,
                    Parameter = CheckRule.GetEncryptParameter(e.RuleParam),
                    OperatorId = e.OperatorId,
                    IsRule = true,
                    SortField = (DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1))).TotalSeconds
                };
                // The tree node is only added after the server insert succeeds. Its cells are Id,
                // Name, decrypted Parameter and Invalid, and the CheckRule itself is kept as the
                // tag.
                var i1 = new ServerRuleManager().Insert(checkRule);
                if (i1)
                {
                    var i = treeRules.AppendNode(new object[] { checkRule.Id, checkRule.Name, CheckRule.GetDecryptParameter(checkRule.Parameter), checkRule.Invalid }, selectNode?.Id ?? -1, 1, 1, 1, checkRule);
                    treeRules.FocusedNode = i;
                }
            }
            else
            {
                // The record is read again from the server, and only its Name and Parameter are
                // overwritten before the update.
                var check = new ServerRuleManager().GetById(e.RuleId);
                if (check != null)
                {
                    check.Name = e.RuleName;
                    check.Parameter = CheckRule.GetEncryptParameter(e.RuleParam);
                    var b = new ServerRuleManager().Update(check);
                    if (b)
                    {
                        // The node is found through its Id column. Its cells and Tag are refreshed
                        // in place, so the whole tree is not rebound.
                        var node = treeRules.FindNodeByFieldValue("Id", check.Id);
                        if (node != null)
                        {
                            node.SetValue("Name", check.Name);
                            node.SetValue("Parameter", CheckRule.GetDecryptParameter(check.Parameter));
                            node.Tag = check;
                            treeRules.FocusedNode = node;
                        }
                    }
                }
                else
                {
                    // The update is dropped when the rule no longer exists on the server.
                    XtraMessageBoxEx.ShowFatal($"未找到[{e.RuleName}]规则，无法更新！");
                }
            }
        }

        private void BtnEditRule_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The operator tree's data source supplies the operator list that is searched by
                // the rule's OperatorId.
                var list = (List<OperatorInfo>)treeOperator.DataSource;

                var o = treeRules.FocusedNode.Tag;
                // Nodes whose tag is not a CheckRule are ignored.
                if (!(o is CheckRule checkRule)) return;
                // The panel is emptied before the operator lookup, so it stays empty if the lookup
                // or the parameter read stops the command.
                DisposeControls(splitContainerControl2.Panel2.Controls);
                splitContainerControl2.Panel2.Controls.Clear();
                var operatorInfo = list.Find(s => s.Id == checkRule.OperatorId);
                if (operatorInfo == null) return;
                var paramInfos = OperatorReader.GetParamInfos(operatorInfo);
                if (paramInfos == null)
                {
                    XtraMessageBoxEx.ShowError("读取参数失败，请查看日志！", true);
                    return;
                }

                // The stored parameter is decrypted and read as a JSON list of RuleValue, which
                // fills the editor with the current values.
                var ruleValues = JsonConvert.DeserializeObject<List<RuleValue>>(CheckRule.GetDecryptParameter(checkRule.Parameter));
                // The existing Id is kept, so saving from this editor follows the update branch of
                // the save handler.
                var ruleInfo = new RuleInfo { Id = checkRule.Id, Name = checkRule.Name, OperatorId = operatorInfo.Id, ParamInfos = paramInfos, RuleValues = ruleValues };

                var list1 = new DictionaryManager().GetList();
                var ucRuleUi = new UcRuleUi(ruleInfo, list1, operatorInfo.Name, operatorInfo.FileName) { Dock = DockStyle.Fill };
                ucRuleUi.RuleSaveEvent += UcRuleUiRuleSaveEvent;
                splitContainerControl2.Panel2.Controls.Add(ucRuleUi);

            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("编辑规则失败", ex);
            }
        }
        #endregion

        #region 复制规则
        private void BtnCopyRule_ItemClick(object sender, ItemClickEventArgs e)
        {
            // With nothing selected, no copy list is built; the selection is only cleared.
            if (treeRules.Selection.Count > 0)
            {
                // Grouping the selection by tree level makes sure all copied nodes sit on the same
                // level. A mixed selection copies nothing.
                var nodeses = treeRules.Selection.ToList().GroupBy(t => t.Level).ToList();
                if (nodeses.Count() > 1) return;
                // Each copy replaces the previous list, so only the latest copy can be pasted.
                CopyCheckRules = new List<CheckRule>();
                foreach (var node in treeRules.Selection.ToList())
                {
                    var checkRule = node.Tag as CheckRule;
                    // An untagged node or a category node empties the list and ends the copy. Only
                    // the category case shows an error.
                    if (checkRule == null)
                    {
                        CopyCheckRules.Clear();
                        return;
                    }
                    if (!checkRule.IsRule)
                    {
                        XtraMessageBoxEx.ShowError("所选项不全为规则选项！", true);
                        CopyCheckRules.Clear();
                        return;
                    }
                    CopyCheckRules.Add(checkRule);
                }
            }
            treeRules.ClearSelection();
        }
        #endregion

        #region 粘贴规则
        private void BtnPasteRule_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Paste does nothing until a copy has filled CopyCheckRules.
            if (CopyCheckRules != null && CopyCheckRules.Count > 0)
            {
                CheckRule insertRule = null;

                var scheme = repSearchLookUpScheme.GetRowByKeyValue(cbxScheme.EditValue) as CheckScheme;
                if (scheme == null)
                {
                    XtraMessageBoxEx.ShowError("请先选择检查方案！", true);
                    return;
                }

                // Pasted rules are placed relative to the focused node. Nodes without a CheckRule
                // tag stop the paste.
                TreeListNode selectNode = treeRules.FocusedNode;
                var ruleSelect = selectNode.Tag as CheckRule;
                if (ruleSelect == null) return;
                var items = new List<CheckRule>();
                foreach (var checkRule in CopyCheckRules)
                {
                    string name = checkRule.Name;
                    string pid = ruleSelect.Pid;
                    // Pasting onto a rule makes the copies its siblings, using its Pid. Pasting
                    // onto a category puts them inside it, using its Id. Each name is made unique
                    // against the rules already stored under that parent.
                    if (ruleSelect.IsRule)
                    {
                        pid = ruleSelect.Pid;
                        name = GetName(pid, scheme.Id, checkRule.Name);
                    }
                    else
                    {
                        pid = ruleSelect.Id;
                        name = GetName(pid, scheme.Id, checkRule.Name);
                    }

                    // Only entries with IsRule set are added to the batch that gets inserted.
                    if (checkRule.IsRule)
                    {
                        insertRule = new CheckRule
                        {
                            Id = Guid.NewGuid().ToString("N"),
                            Pid = pid,
                            Disable = checkRule.Disable,
                            IsRule = checkRule.IsRule,
                            SchemeId = scheme.Id,
                            OperatorId = checkRule.OperatorId,
                            Name = name,
                            Parameter = CheckRule.GetEncryptParameter(checkRule.Parameter),
                            Extend = checkRule.Extend,
                            Remark = checkRule.Remark,
                            SortField = (DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1))).TotalSeconds
                        };
                        items.Add(insertRule);
                    }
                    else
                    {
                        insertRule = new CheckRule
                        {
                            Id = Guid.NewGuid().ToString("N"),
                            Pid = pid,
                            Disable = checkRule.Disable,
                            IsRule = checkRule.IsRule,
                            SchemeId = scheme.Id,
                            OperatorId = checkRule.OperatorId,
                            Name = name,
                            Parameter = CheckRule.GetEncryptParameter(checkRule.Parameter),
                            Extend = checkRule.Extend,
                            Remark = checkRule.Remark,
                            SortField = (DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1))).TotalSeconds
                        };
                    }
                }

                // All copies are inserted in one call. Only on success is the tree rebound and the
                // copy list cleared, so a paste cannot be repeated without copying again.
                if (new ServerRuleManager().Insert(items))
                {
                    BindRules();
                    // The rebind replaces the nodes, so focus is set again by looking up the old
                    // node's Id as a visible index.
                    treeRules.FocusedNode = treeRules.GetNodeByVisibleIndex(selectNode.Id);
                    CopyCheckRules.Clear();
                    treeRules.ClearSelection();
                }
            }
        }
        #endregion

        #region 启用规则
        private void BtnEnabledRule_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The node is kept before BindRules so its Id can be used to set focus again
                // afterwards.
                var node = treeRules.FocusedNode;
                var check = treeRules.FocusedNode.Tag as CheckRule;
                if (check == null) return;
                // Disable is set to 0 here, to 1 in the disable command and to 2 in the hide
                // command. The tag object is changed first and then sent to Update.
                check.Disable = 0;
                if (new ServerRuleManager().Update(check))
                {
                    BindRules();
                    treeRules.FocusedNode = treeRules.GetNodeByVisibleIndex(node.Id);
                    treeRules.ClearSelection();
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("规则启用失败", ex);
            }

        }
        #endregion

        #region 禁用规则
        private void BtnDisabledRule_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var node = treeRules.FocusedNode;
                var check = treeRules.FocusedNode.Tag as CheckRule;
                if (check == null) return;
                // Disable 1 is the disabled state. Apart from that, this follows the same update,
                // rebind and refocus steps as the enable command.
                check.Disable = 1;
                if (new ServerRuleManager().Update(check))
                {
                    BindRules();
                    treeRules.FocusedNode = treeRules.GetNodeByVisibleIndex(node.Id);
                    treeRules.ClearSelection();
                }

            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("规则禁用失败", ex);
            }
        }

        #endregion

        #region 隐藏规则
        private void BtnHidedRule_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var node = treeRules.FocusedNode;
                var check = treeRules.FocusedNode.Tag as CheckRule;
                if (check == null) return;
                // Disable 2 is the hidden state and is stored like the other two values.
                check.Disable = 2;
                if (new ServerRuleManager().Update(check))
                {
                    BindRules();
                    treeRules.FocusedNode = treeRules.GetNodeByVisibleIndex(node.Id);
                    treeRules.ClearSelection();
                }

            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("规则隐藏失败", ex);
            }
        }

        #endregion

        #region 规则重命名
        private void BtnRenameRule_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Renaming needs the same permission and a selected scheme as creating a rule.
            if (!XtraMessageBoxEx.HasPermission(EnumPermissionType.OnlyPermission)) return;

            var scheme = repSearchLookUpScheme.GetRowByKeyValue(cbxScheme.EditValue) as CheckScheme;
            if (scheme == null)
            {
                XtraMessageBoxEx.ShowError("请先选择检查方案！", true);
                return;
            }

            var node = treeRules.FocusedNode;
            var o = treeRules.FocusedNode.Tag;
            if (!(o is CheckRule checkRule)) return;
            // The parent node's CheckRule Id is the Pid used in the duplicate check. A node
            // without a CheckRule parent cannot be renamed.
            if (!(node.ParentNode.Tag is CheckRule rule)) return;
            var pid1 = rule.Id;
            var args = new XtraInputBoxArgs
            {
                Buttons = new[] { DialogResult.OK, DialogResult.Cancel },
                Caption = "提示",
                Prompt = "请输入新的规则名称：",
                DefaultResponse = checkRule.Name
            };

            var obj = XtraInputBox.Show(args);
            // A null result from the input box is treated as cancelled.
            if (obj == null) return;
            var name = (obj?.ToString() ?? "").Trim();
            // An unchanged name ends the command without a server call.
            if (checkRule.Name == name) return;
            if (!string.IsNullOrWhiteSpace(name))
            {
                // A clash is a rule with the same parent, scheme and name, compared
                // case-insensitively, other than the rule being renamed.
                var rule2 = new ServerRuleManager().GetSingle(s => s.Pid.Equals(pid1, StringComparison.CurrentCultureIgnoreCase) && s.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase) && !s.Id.Equals(checkRule.Id, StringComparison.CurrentCultureIgnoreCase) && s.SchemeId.Equals(scheme.Id, StringComparison.CurrentCultureIgnoreCase));
                if (rule2 != null)
                {
                    XtraMessageBoxEx.ShowError($"规则名称[{name}已存在]，无法重命名！", true);
                    return;
                }
                // The new name is written to the tag object before the update. After a successful
                // update the tree is rebound and focus is set again.
                checkRule.Name = name;
                if (new ServerRuleManager().Update(checkRule))
                {
                    BindRules();
                    treeRules.FocusedNode = treeRules.GetNodeByVisibleIndex(node.Id);
                }
            }
        }
        #endregion

        #region 删除规则
        private void BtnDeleteRule_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!XtraMessageBoxEx.HasPermission(EnumPermissionType.OnlyPermission)) return;

            var scheme = repSearchLookUpScheme.GetRowByKeyValue(cbxScheme.EditValue) as CheckScheme;
            if (scheme == null)
            {
                XtraMessageBoxEx.ShowError("请先选择检查方案！", true);
                return;
            }

            if (treeRules.Selection.Count < 1) return;
            // The node just above the focused one is chosen for the focus after deletion. For
            // example, visible index 3 uses index 2, and index 0 stays at 0. Its Id is saved
            // because the rebind replaces the nodes.
            var i = treeRules.GetVisibleIndexByNode(treeRules.FocusedNode);
            i = i <= 0 ? 0 : i - 1;
            i = treeRules.GetNodeByVisibleIndex(i).Id;
            // The selection must lie on one tree level.
            var nodeses = treeRules.Selection.ToList().GroupBy(t => t.Level).ToList();
            if (nodeses.Count() > 1) return;
            var ids = new List<string>();
            foreach (var node in treeRules.Selection.ToList())
            {
                // Any untagged or category node in the selection stops the whole delete before the
                // confirmation prompt.
                if (!(node.Tag is CheckRule check)) return;
                if (!check.IsRule) return;
                var checkRule = new ServerRuleManager().GetById(check.Id);
                // Each rule is read again from the server. A rule that is not found is reported
                // and left out of the ids.
                if (checkRule != null)
                {
                    ids.Add(checkRule.Id);
                }
                else
                {
                    XtraMessageBoxEx.ShowFatal("未查询到此检查规则！");
                }
            }
            // Nothing is deleted unless the user confirms.
            if (!XtraMessageBoxEx.ShowQuestion("是否删除所选规则规则?")) return;
            var i1 = new ServerRuleManager().DeleteByIds(ids.ToArray());
            if (i1)
            {
                BindRules();
            }
            // Focus is set by the saved Id even when the delete fails.
            treeRules.FocusedNode = treeRules.FindNodeByID(i);
        }
        #endregion

        #region 搜索规则

        private void BtnSearchRules_DownChanged(object sender, ItemClickEventArgs e)
        {
            // The search toggle button's Down state drives the find panel's visibility.
            treeRules.FindPanelVisible = btnSearchRules.Down;
            if (treeRules.FindPanelVisible)
            {
                // While searching, the Parameter column is shown and Name becomes the first
                // visible column. Turning search off hides Parameter again.
                treeRules.Columns["Parameter"].Visible = true;
                treeRules.Columns["Name"].VisibleIndex = 0;
            }
            else
            {
                treeRules.Columns["Parameter"].Visible = false;
            }
        }

        #endregion
        #endregion
    }
}
