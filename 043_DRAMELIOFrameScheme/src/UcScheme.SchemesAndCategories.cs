/*
 * Manages check schemes, their rule categories and the ordering of rules in the scheme editor
 * control. Schemes are copied, edited and deleted through dialogs opened from the scheme lookup
 * dropdown and its row buttons, while categories are added, renamed and deleted from a right-click
 * menu on the rule tree. Every change is written through the server rule and scheme managers, then
 * the views are rebuilt with UpdateSchemeList or BindRules. The handlers share state: the current
 * scheme id in cbxScheme.EditValue, the rule list kept in treeRules.Tag for drag sorting, and the
 * _isCloseSearchLookUp flag that the row-click handler sets and the dropdown close-up handler
 * reads.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Scheme.Args;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DRAMELIO.Frame.Scheme
{
    public partial class UcScheme : XtraUserControl
    {
        #region 复制此方案

        private void CopyBtn_Click(object sender, EventArgs e)
        {
            // Resetting the flag lets the lookup dropdown close normally when this dialog is
            // opened.
            _isCloseSearchLookUp = false;
            if (!XtraMessageBoxEx.HasPermission(EnumPermissionType.Modify)) return;

            // The dialog takes the executable's icon and is centred on its parent; it is built
            // fresh on each click.
            XtraForm copySchemeForm = new XtraForm
            {
                StartPosition = FormStartPosition.CenterParent,
                MaximizeBox = false,
                Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath),
                Text = "复制方案"
            };
            UcCopyScheme newScheme = new UcCopyScheme
            {
                Dock = DockStyle.Fill
            };
            // The form is sized from the hosted control's designed size before docking fills it.
            copySchemeForm.Size = newScheme.Size;
            copySchemeForm.Controls.Add(newScheme);
            // NewScheme_SchemeChangedEvent is subscribed before the modal dialog opens, because
            // the control can raise it while the dialog is still showing.
            newScheme.SchemeChangedEvent += NewScheme_SchemeChangedEvent;
            copySchemeForm.ShowDialog();
        }

        #endregion

        #region 编辑方案和删除方案

        private void RepositoryItemSearchLookUpEdit1View_RowCellClick(object sender, DevExpress.XtraGrid.Views.Grid.RowCellClickEventArgs e)
        {
            //点得是标题行或者列值为空时，直接返回
            if (e.Column == null) return;
            //鼠标点击的行号
            int rowHandle = e.RowHandle;
            List<CheckScheme> list = (List<CheckScheme>)this.repSearchLookUpScheme.DataSource;
            //名称 GridLookupEdit显示值
            object currentName = repSearchLookUpSchemeView.GetRowCellValue(0, "Name");
            // The clicked column decides the action: the edit and delete button columns act on the
            // clicked row, and any other column only updates the close flag.
            switch (e.Column.Name)
            {
                case "colEditScheme":
                    // A refused permission returns before the flag is set, so the flag keeps its
                    // previous value.
                    if (!XtraMessageBoxEx.HasPermission(EnumPermissionType.Modify)) return;
                    var repositoryItemSearchLookUpView = (GridView)sender;
                    // The row object comes from the view passed as sender, the dropdown's own
                    // grid, not from the bound list.
                    var schemeSelected = (CheckScheme)repositoryItemSearchLookUpView.GetRow(e.RowHandle);
                    if (schemeSelected != null)
                    {
                        XtraForm scheme = new XtraForm
                        {
                            StartPosition = FormStartPosition.CenterParent,
                            Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath),
                            MaximizeBox = false,
                            Text = "编辑方案"
                        };
                        UcNewScheme newScheme = new UcNewScheme(schemeSelected)
                        {
                            Dock = DockStyle.Fill
                        };
                        scheme.Size = newScheme.Size;
                        newScheme.SchemeChangedEvent += NewScheme_SchemeChangedEvent;
                        scheme.Controls.Add(newScheme);
                        // The scheme list is reloaded only when the edit dialog closes with OK.
                        if (scheme.ShowDialog() == DialogResult.OK)
                        {
                            UpdateSchemeList();
                        }
                    }
                    // Setting the flag to true makes RepSearchLookUpScheme_QueryCloseUp cancel the
                    // close-up, so the dropdown stays open after the dialog.
                    _isCloseSearchLookUp = true;
                    break;
                case "colDeleteScheme":
                    var repositoryItemSearchLookUpView1 = (GridView)sender;
                    var schemeSelected1 = (CheckScheme)repositoryItemSearchLookUpView1.GetRow(e.RowHandle);
                    if (schemeSelected1 != null)
                    {
                        // DeleteScheme checks permission and asks for confirmation itself, so this
                        // branch needs neither.
                        DeleteScheme(schemeSelected1);
                    }
                    _isCloseSearchLookUp = true;
                    break;
                // Clicks on ordinary columns clear the flag, so the dropdown may close and take
                // the selected value.
                default:
                    _isCloseSearchLookUp = false;
                    break;
            }
        }

        private void RepSearchLookUpScheme_QueryCloseUp(object sender, CancelEventArgs e)
        {
            // A true flag cancels the close-up; the flag comes from the last row-cell click or the
            // copy button.
            e.Cancel = _isCloseSearchLookUp;
        }

        private void DeleteScheme(CheckScheme checkScheme)
        {
            try
            {
                // Permission is checked before the confirmation, so a user without modify rights
                // never sees the question.
                if (!XtraMessageBoxEx.HasPermission(EnumPermissionType.Modify)) return;

                bool result = XtraMessageBoxEx.ShowQuestion("确定删除[" + checkScheme.Name + "]及规则吗？");
                if (!result) return;
                // Rules are deleted before the scheme that owns them. The scheme is deleted only
                // when none of its rules remain, and the changed event is raised when that succeeds.
                result = new ServerRuleManager().Delete(s => s.SchemeId == checkScheme.Id);
                // A false result counts as failure only when rules for the scheme can still be
                // found, so a false result with nothing left to delete still lets the scheme
                // itself be removed.
                if (!result)
                {
                    var remaining = new ServerRuleManager().GetList(s => s.SchemeId == checkScheme.Id);
                    if (remaining != null && remaining.Count > 0)
                    {
                        XtraMessageBoxEx.ShowError("删除规则失败！", true);
                        return;
                    }
                }
                // The list is refreshed and the changed event raised only when the scheme row was
                // actually deleted.
                var deleted = new ServerSchemeManager().DeleteById(checkScheme.Id);
                if (deleted)
                {
                    UpdateSchemeList();
                    // 通知主界面方案已删除
                    SchemeChangedEvent?.Invoke(this, new SchemeChangedEventArgs(checkScheme));
                }
                // The rule tree is cleared when the deleted scheme is the one selected in
                // cbxScheme, since its rules are no longer in the database.
                if (checkScheme.Id.Equals(cbxScheme.EditValue))
                {
                    treeRules.Nodes.Clear();
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("删除方案失败", ex);
            }
        }
        #endregion

        #region 规则库导入导出

        private void BtnExportScheme_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<CheckRule> allRules = new List<CheckRule>();
            // Choosing OK exports the rules behind the nodes selected in the tree; choosing Cancel
            // passes an empty rule list to the export form.
            if (XtraMessageBox.Show("是否只导出选中规则?", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                foreach (TreeListNode nodeSelected in this.treeRules.Selection)
                {
                    allRules.Add((CheckRule)nodeSelected.Tag);
                }
            }
            var list = (List<CheckScheme>)repSearchLookUpScheme.DataSource;
            CheckScheme currentScheme = null;
            if (list != null)
            {
                // The current scheme is found by matching its Id against the combo's edit value;
                // with no match it stays null.
                currentScheme = list.Find(s => s.Id.Equals(cbxScheme.EditValue));
            }

            FrmExportScheme frm = new FrmExportScheme(list, currentScheme, allRules);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // The scheme-changed handler is called directly with null arguments to reload the
                // rules of the current scheme.
                CbxScheme_EditValueChanged(null, null);
            }
        }

        private void BtnImportScheme_ItemClick(object sender, ItemClickEventArgs e)
        {
            var list = (List<CheckScheme>)repSearchLookUpScheme.DataSource;
            CheckScheme currentScheme = null;
            if (list != null)
            {
                currentScheme = list.Find(s => s.Id.Equals(cbxScheme.EditValue));
            }
            FrmImportScheme frm = new FrmImportScheme(list, currentScheme);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // The scheme list is reloaded before the rule reload below, so the handler reads
                // the updated schemes.
                UpdateSchemeList();
                CbxScheme_EditValueChanged(null, null);
            }

        }
        #endregion

        private void BtnExportRuleUc_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The form gets both trees and is shown modeless, so this control stays usable while
            // it is open.
            FrmExportRuleUcSetting frm = new FrmExportRuleUcSetting(treeRules, treeOperator);
            frm.Show();
        }

        private void UcScheme_KeyDown(object sender, KeyEventArgs e)
        {
           
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Pressing Ctrl on its own arrives as ControlKey with the Control modifier; this
            // reveals and enables the hidden export button, which then stays visible.
            if (keyData == (Keys.ControlKey | Keys.Control))
            {
                this.btnExportRuleUc.Visibility = BarItemVisibility.Always;
                this.btnExportRuleUc.Enabled = true;
            }

            // The base call keeps normal dialog-key handling for every key, including Ctrl.
            return base.ProcessDialogKey(keyData);
        }

        #region 目录中右键
        private void TreeRules_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // With more than one node selected no category menu is shown, because its actions
                // work on a single focused node.
                if (treeRules.Selection.Count > 1)
                {
                    return;
                }
                popupCategory.ShowPopup(MousePosition);
            }

        }
        private void PopupCategory_Popup(object sender, EventArgs e)
        {
            // Rename and delete need a focused node to work on; the add actions stay enabled
            // either way.
            var node = treeRules.FocusedNode;
            if (node == null)
            {
                this.btnRenameCategory.Enabled = false;
                this.btnDeleteCategory.Enabled = false;
            }
            else
            {
                this.btnRenameCategory.Enabled = true;
                this.btnDeleteCategory.Enabled = true;
            }
        }
        /// <summary>
        /// 添加目录
        /// </summary>
        private void BtnAddCategory_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (!XtraMessageBoxEx.HasPermission(EnumPermissionType.Modify)) return;

                // The scheme row is looked up by the combo's key value; with no selected scheme
                // nothing can be added.
                var checkScheme = repSearchLookUpScheme.GetRowByKeyValue(cbxScheme.EditValue) as CheckScheme;
                if (checkScheme == null)
                {
                    XtraMessageBoxEx.ShowError("请先选择检查方案！", true);
                    return;
                }
                var selectedNode = treeRules.FocusedNode;

                var inputBox = new XtraInputBoxArgs
                {
                    Buttons = new[] { DialogResult.OK, DialogResult.Cancel },
                    Caption = "提示",
                    Prompt = "请输入类别名称：",
                    DefaultResponse = "新建类别1"
                };
                var result = XtraInputBox.Show(inputBox);
                if (result == null) return;
                // A null result from the input box means the user cancelled; a blank or whitespace
                // name is silently ignored.
                var name = (result.ToString() ?? string.Empty).Trim();
                if (!string.IsNullOrWhiteSpace(name))
                {
                    // Uniqueness is checked only among top-level categories of this scheme,
                    // ignoring case under the current culture, so the same name may exist in
                    // another scheme or under another parent.
                    var checkRules = new ServerRuleManager().GetList(s => s.Pid.Equals("-1", StringComparison.CurrentCultureIgnoreCase)
                        && s.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase) && s.SchemeId.Equals(checkScheme.Id, StringComparison.CurrentCultureIgnoreCase));//分类规则
                    if (checkRules != null && checkRules.Count > 0)
                    {
                        XtraMessageBoxEx.ShowError("类别名称'" + name + "'已存在！", true);
                        return;
                    }
                    // SortField holds the seconds elapsed since 1970-01-01 in local time, so a
                    // category created later gets a larger value than one created earlier.
                    var newCategory = new CheckRule
                    {
                        Id = Guid.NewGuid().ToString("N"),
                        SchemeId = checkScheme.Id,
                        Pid = "-1",//设置为-1表示是类别
                        Name = name,
                        SortField = (DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1))).TotalSeconds
                    };
                    if (new ServerRuleManager().Insert(newCategory))
                    {
                        BindRules();
                        // BindRules rebuilds the nodes, so focus is set again afterwards: the
                        // first visible node when nothing was focused, otherwise the visible index
                        // taken from the former node's Id.
                        treeRules.FocusedNode = selectedNode == null ? treeRules.GetNodeByVisibleIndex(0) : treeRules.GetNodeByVisibleIndex(selectedNode.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("添加类别失败", ex);
            }
        }

        /// <summary>
        /// 添加子目录
        /// </summary>
        private void BtnAddSubCategory_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (!XtraMessageBoxEx.HasPermission(EnumPermissionType.Modify)) return;

                var checkScheme = repSearchLookUpScheme.GetRowByKeyValue(cbxScheme.EditValue) as CheckScheme;
                if (checkScheme == null)
                {
                    XtraMessageBoxEx.ShowError("请先选择检查方案！", true);
                    return;
                }
                var selectedNode = treeRules.FocusedNode;

                // The focused node's rule becomes the parent of the new sub-category; without a
                // focused CheckRule the method does nothing.
                if (!(treeRules.FocusedNode?.Tag is CheckRule rootCheckRule)) return;

                var inputBox = new XtraInputBoxArgs
                {
                    Buttons = new[] { DialogResult.OK, DialogResult.Cancel },
                    Caption = "提示",
                    Prompt = "请输入子类别名称：",
                    DefaultResponse = "新建子类别1"
                };
                var result = XtraInputBox.Show(inputBox);
                if (result == null) return;
                var name = (result.ToString() ?? string.Empty).Trim();
                if (!string.IsNullOrWhiteSpace(name))
                {
                    // Duplicates are checked only among siblings under the same parent in this
                    // scheme, ignoring case.
                    var rules = new ServerRuleManager().GetList(s => s.Pid.Equals(rootCheckRule.Id, StringComparison.CurrentCultureIgnoreCase)
                        && s.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase) && s.SchemeId.Equals(checkScheme.Id, StringComparison.CurrentCultureIgnoreCase));//分类规则
                    if (rules != null && rules.Count > 0)
                    {
                        XtraMessageBoxEx.ShowError("子类别名称[" + name + "]已存在！", true);
                        return;
                    }

                    // Unlike a top-level category, SortField is not set here, so it keeps its
                    // default value.
                    var rule = new CheckRule()
                    {
                        Id = Guid.NewGuid().ToString("N"),
                        SchemeId = checkScheme.Id,
                        Pid = rootCheckRule.Id,
                        Name = name
                    };
                    if (new ServerRuleManager().Insert(rule))
                    {
                        BindRules();
                        treeRules.FocusedNode = treeRules.GetNodeByVisibleIndex(selectedNode.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("添加子类别失败", ex);
            }
        }

        private void BtnRenameCategory_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!XtraMessageBoxEx.HasPermission(EnumPermissionType.Modify)) return;

            var checkScheme = repSearchLookUpScheme.GetRowByKeyValue(cbxScheme.EditValue) as CheckScheme;
            if (checkScheme == null)
            {
                XtraMessageBoxEx.ShowError("请先选择检查方案！", true);
                return;
            }
            var selectedNode = treeRules.FocusedNode;

            if (!(treeRules.FocusedNode.Tag is CheckRule checkRule)) return;
            // Only categories can be renamed; a node whose rule has IsRule set is rejected.
            if ((treeRules.FocusedNode.Tag as CheckRule).IsRule)
            {
                XtraMessageBoxEx.ShowError("请选择规则类别！", true);
                return;
            }

            // The parent id scopes the duplicate check: "-1" for a top-level category, otherwise
            // the parent node's rule id.
            string pid = "-1";
            if (selectedNode.ParentNode != null)
            {
                if (!(selectedNode.ParentNode.Tag is CheckRule parentRule)) return;
                pid = parentRule.Id;
            }

            var inputBox = new XtraInputBoxArgs
            {
                Buttons = new[] { DialogResult.OK, DialogResult.Cancel },
                Caption = "提示",
                Prompt = "请输入新的名称：",
                DefaultResponse = checkRule.Name
            };
            var result = XtraInputBox.Show(inputBox);
            if (result == null) return;
            var name = (result.ToString() ?? string.Empty).Trim();
            // An unchanged name ends the method without a database call; a blank name also changes
            // nothing.
            if (checkRule.Name == name) return;
            if (!string.IsNullOrWhiteSpace(name))
            {
                // The rule being renamed is excluded from the duplicate search, so a change that
                // differs only in letter case is not reported as a clash with itself.
                var checkRules = new ServerRuleManager().GetList(s => s.Pid.Equals(pid, StringComparison.CurrentCultureIgnoreCase)
                    && s.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase) && !s.Id.Equals(checkRule.Id, StringComparison.CurrentCultureIgnoreCase) && s.SchemeId.Equals(checkScheme.Id, StringComparison.CurrentCultureIgnoreCase));//分类规则
                if (checkRules != null && checkRules.Count > 0)
                {
                    XtraMessageBoxEx.ShowError("名称[" + name + "]已存在，无法重命名！", true);
                    return;
                }

                // The name is set on the tree node's own object before saving, so that object
                // holds the new name even if the update fails.
                checkRule.Name = name;
                if (new ServerRuleManager().Update(checkRule))
                {
                    BindRules();
                    treeRules.FocusedNode = treeRules.GetNodeByVisibleIndex(selectedNode.Id);
                }
            }

        }

        /// <summary>
        /// 删除目录
        /// </summary>
        private void BtnDeleteCategory_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!XtraMessageBoxEx.HasPermission(EnumPermissionType.Modify)) return;

            var checkScheme = repSearchLookUpScheme.GetRowByKeyValue(cbxScheme.EditValue) as CheckScheme;
            if (checkScheme == null)
            {
                XtraMessageBoxEx.ShowError("请先选择检查方案！", true);
                return;
            }
            var selectedNode = treeRules.FocusedNode;

            if (!(treeRules.FocusedNode.Tag is CheckRule currentRule)) return;

            if (!XtraMessageBoxEx.ShowQuestion("是否删除'" + currentRule.Name + "'及相关子项？")) return;
            // The list starts with the chosen node and GetChildNodes adds all its descendants, so
            // the category and everything under it are deleted together.
            List<TreeListNode> sourceNodes = new List<TreeListNode> { selectedNode };
            GetChildNodes(selectedNode, ref sourceNodes);
            List<CheckRule> allSourceRules = new List<CheckRule>();
            foreach (var nodeItem in sourceNodes)
            {
                if (!(nodeItem.Tag is CheckRule rule))
                {
                    continue;
                }
                if (!allSourceRules.Contains(rule))
                {
                    allSourceRules.Add(rule);
                }
            }
            // All collected ids are deleted in one DeleteByIds call, and the tree is rebuilt only
            // when that call succeeds.
            var idArray = allSourceRules.Select(s => s.Id).ToArray();
            var ruleManager = new ServerRuleManager();
            if (ruleManager.DeleteByIds(idArray))
            {
                BindRules();
            }
        }

        /// <summary>
        /// 获取所有子孙节点
        /// </summary>
        private void GetChildNodes(TreeListNode parentNode, ref List<TreeListNode> listNodes)
        {
            // The walk is depth-first and records each node before its children; for a tree A with
            // children B (which holds C) and D, starting from [A] it gives [A, B, C, D].
            if (parentNode == null) return;
            if (parentNode.Nodes.Count > 0)
            {
                foreach (TreeListNode child in parentNode.Nodes)
                {
                    // The Contains check keeps a node from being added twice when it is already in
                    // the list.
                    if (!listNodes.Contains(child))
                    {
                        listNodes.Add(child);
                    }
                    if (child.Nodes.Count > 0)
                    {
                        GetChildNodes(child, ref listNodes);
                    }
                }
            }
        }
        #endregion

        private void TreeRules_DragDrop(DragEventArgs e, DragInsertPosition dragInsertPosition)
        {
            try
            {
                //传过来的规则在数据库中的排序
                var allRules = treeRules.Tag as List<CheckRule>;
                // Without the rule list stored in treeRules.Tag by the binding code, neither the
                // neighbours nor their sort values can be found, so the drop is ignored.
                if (allRules == null) return;

                // The drop point is given in screen coordinates and is converted to tree
                // coordinates before the hit test.
                TreeListNode targetNode = treeRules.CalcHitInfo(treeRules.PointToClient(new Point(e.X, e.Y))).Node;
                var sourceNode = e.Data.GetData(typeof(TreeListNode)) as TreeListNode;
                if (targetNode == null || targetNode.Tag == null || sourceNode?.Tag == null) return;
                var targetRule = targetNode.Tag as CheckRule;// 目标规则
                var sourceRule = sourceNode.Tag as CheckRule;// 拖动节点规则
                var sourceIndex = allRules.FindIndex(v => v.Id.Equals(targetRule.Id));// 目标节点在allRules中的顺序
                if (sourceIndex < 0) return;
                // With After, the neighbours are the entry before the target and the target
                // itself; with any other position they are the target and the entry after it. At
                // index 0 with After, both indexes are 0.
                var lastIndex = dragInsertPosition == DragInsertPosition.After ? (sourceIndex < 1 ? sourceIndex : sourceIndex - 1) : sourceIndex;// 上面节点的索引
                var nextIndex = dragInsertPosition == DragInsertPosition.After ? sourceIndex : (sourceIndex >= allRules.Count ? sourceIndex : sourceIndex + 1);// 下面节点的索引
                var sort = 0.0;// 根据上下节点的SortField，获取中间平均值
                // If the lower neighbour index is 0 or the upper one equals the list count, a
                // fixed offset of 0.5 is used instead of half the gap.
                if (lastIndex == 0 || nextIndex == allRules.Count)
                {
                    sort = 0.5;
                }
                else
                {
                    // Half the gap between the neighbours is taken. For sort values [10, 20, 30,
                    // 40] and a target at index 2: After gives (30 − 20) / 2 = 5, and any other
                    // position gives (40 − 30) / 2 = 5.
                    sort = (allRules[nextIndex].SortField - allRules[lastIndex].SortField) / 2.0;
                }
                // For After the offset is negated, so in the example above the dragged rule gets
                // 30 − 5 = 25 and sits between 20 and 30; any other position gives 35, between 30
                // and 40.
                sort = dragInsertPosition == DragInsertPosition.After ? (-sort) : (sort);
                var newsort = targetRule.SortField + sort;
                sourceRule.SortField = newsort;
                // A rule dropped on a category moves into that category. A rule dropped on a rule
                // with a different parent takes that rule's parent, and in every other case the
                // parent is kept.
                if (!targetRule.IsRule && sourceRule.IsRule)
                {
                    sourceRule.Pid = targetRule.Id;
                }
                else
                {
                    sourceRule.Pid = targetRule.IsRule && sourceRule.IsRule && !targetRule.Pid.Equals(sourceRule.Pid) ? targetRule.Pid : sourceRule.Pid;
                }
                // The target's node id is captured before BindRules rebuilds the tree, so the same
                // node can be found and focused again afterwards.
                var id = targetNode.Id;
                // Only the dragged rule is saved; the sort values of all other rules stay as they
                // were.
                new ServerRuleManager().Update(sourceRule);
                BindRules();
                // Focus and selection are reset to the target node alone, so no selection left
                // over from the drag remains.
                var nodeSelected = treeRules.FindNodeByID(id);
                treeRules.SetFocusedNode(nodeSelected);
                treeRules.ClearSelection();
                treeRules.SelectNode(nodeSelected);
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("规则拖动异常", ex);
            }
        }
    }
}
