/*
 * Drives the rule tree's context menus, copying and pasting child rules, the template and
 * global-parameter dialogs, and the standard-scheme tree whose rules can be copied into the
 * current scheme. A right click on the rule tree checks the selection, then picks one of three
 * popups and sets its buttons. The copy handlers fill the shared CopyCheckRules list, and the
 * paste handlers pass it on to BtnPasteRule_ItemClick. The "new from standard scheme" handlers
 * build CheckRule copies, insert them through ServerRuleManager and rebuild the tree with
 * BindRules. BindRules reads treeOperator's DataSource, so the operator tree must be bound before
 * rules are loaded.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Check.Tool;
using DRAMELIO.Frame.Config;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility.Tool;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ContextMenu = DevExpress.XtraBars.PopupMenu;
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;

namespace DRAMELIO.Frame.Scheme
{
    public partial class UcScheme : DevExpress.XtraEditors.XtraUserControl
    {
        #region 树上右键命令

        private void TreeRules_RowCellClick(object sender, DevExpress.XtraTreeList.RowCellClickEventArgs e)
        {
            // Focus moves to the clicked node first, so the checks below see it. If the clicked
            // node is not part of the selection, no menu is shown.
            treeRules.FocusedNode = e.Node;
            if (!treeRules.FocusedNode.Selected)
                return;
            // Counts the distinct Level values among treeRules.Nodes. The subcategory copy and
            // paste buttons are enabled only when this is at most 2.
            var levels = treeRules.Nodes.Select(t => t.Level).ToList().Distinct().Count();
            if (treeRules.Selection.Count < 1)
                return;
            // Grouping the selection by Level gives more than one group when nodes from different
            // depths are selected together, and then no menu is offered.
            var categoryItem = treeRules.Selection.ToList().GroupBy(t => t.Level).ToList();
            if (categoryItem.Count > 1)
                return;

            // The checks above run on every click, but only a right click goes on to set up a
            // menu.
            if (e.Button != MouseButtons.Right)
                return;

            // A selection that mixes rules and categories gives two IsRule groups and shows no
            // menu.
            var ruleItems = treeRules.Selection.ToList().Select(t => t.Tag as CheckRule).ToList().GroupBy(t => t.IsRule);
            if (ruleItems.Count() != 1)
            {
                return;
            }

            // The first selected rule decides which state buttons show. With one node selected:
            // Disable 0 shows only the enable button, Disable 1 shows only the disable button, and
            // Disable 2 shows only the hide button. With two or more selected, all three buttons
            // are shown.
            var ruleItem = treeRules.Selection.ToList().First().Tag as CheckRule;
            btnDisabledRule.Visibility = !(ruleItem.Disable != 1 && treeRules.Selection.Count <= 1) ? BarItemVisibility.Always : BarItemVisibility.Never;
            btnEnabledRule.Visibility = !(ruleItem.Disable != 1 && ruleItem.Disable != 2 || treeRules.Selection.Count >= 2) ? BarItemVisibility.Never : BarItemVisibility.Always;
            btnHidedRule.Visibility = !(ruleItem.Disable != 2 && treeRules.Selection.Count <= 1) ? BarItemVisibility.Always : BarItemVisibility.Never;
            // A non-empty Parameter sends the node to the rule menu. Otherwise the node is treated
            // as a category, and its depth picks the menu.
            if (!string.IsNullOrWhiteSpace(ruleItem.Parameter))
            {
                popupRule.ShowPopup(Control.MousePosition);
                // Paste needs a non-empty clipboard list and exactly one target node.
                btnPasteRule.Enabled = CopyCheckRules != null && CopyCheckRules.Count > 0 && treeRules.Selection.Count == 1;
                // Edit and rename act on a single rule, so they are disabled when several rules
                // are selected.
                if (treeRules.Selection.Count > 1)
                {
                    btnEditRule.Enabled = false;
                    btnRenameRule.Enabled = false;
                }
            }
            else
            {
                // Root-level categories get the subcategory menu. Deeper categories get the
                // other-category menu.
                if (e.Node.Level == 0)
                {
                    popupSubCategory.ShowPopup(Control.MousePosition);
                    btnCopySub.Enabled = levels <= 2;
                    // Subcategory paste needs the same clipboard and single-target conditions as
                    // rule paste, plus the level limit used for copy.
                    btnPasteSub.Enabled = levels <= 2 && CopyCheckRules != null && CopyCheckRules.Count > 0 && treeRules.Selection.Count == 1;
                    if (treeRules.Selection.Count > 1)
                    {
                        btnRenameCategory.Enabled = false;
                        btnAddSubCategory.Enabled = false;
                        btnDeleteCategory.Enabled = false;
                    }
                }
                else
                {
                    popupOtherCategory.ShowPopup(Control.MousePosition);
                    btnPasteOther.Enabled = CopyCheckRules != null && CopyCheckRules.Count > 0 && treeRules.Selection.Count == 1;
                    if (treeRules.Selection.Count > 1)
                    {
                        btnAddCategory.Enabled = false;
                        btnRenameCategory.Enabled = false;
                    }
                }
            }

        }

        /// <summary>
        /// A left double-click opens the editor for the focused rule. Null sender and args are
        /// passed to BtnEditRule_ItemClick.
        /// </summary>
        private void TreeRules_RowClick(object sender, DevExpress.XtraTreeList.RowClickEventArgs e)
        {
            if (e.Clicks == 2 && e.Button == MouseButtons.Left)
            {
                BtnEditRule_ItemClick(null, null);
            }
        }

        private void TreeRules_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
        }

        /// <summary>
        /// Copies the direct child rules of each selected category, not the categories themselves.
        /// A selection that spans levels returns before the clipboard is touched, so the previous
        /// copy is kept.
        /// </summary>
        private void BtnCopySub_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (treeRules.Selection.Count > 0)
            {
                var categoryItem = treeRules.Selection.ToList().GroupBy(t => t.Level).ToList();
                if (categoryItem.Count > 1)
                    return;
                // The old clipboard is replaced before the children are checked. A null Tag or a
                // child that is not a rule therefore leaves the clipboard empty rather than
                // restoring the earlier copy.
                CopyCheckRules = new List<CheckRule>();
                foreach (var node in treeRules.Selection.ToList())
                {
                    var head = node.Tag as CheckRule;
                    if (head == null)
                    {
                        CopyCheckRules.Clear();
                        return;
                    }
                    foreach (var child in node.Nodes)
                    {
                        var item = child.Tag as CheckRule;
                        if (item == null)
                        {
                            CopyCheckRules.Clear();
                            return;
                        }
                        if (!item.IsRule)
                        {
                            XtraMessageBoxEx.ShowError("所选项不全为规则选项！", true);
                            CopyCheckRules.Clear();
                            return;
                        }
                        CopyCheckRules.Add(item);
                    }
                }
            }
            // The selection is cleared only after a full copy or when nothing was selected. The
            // early returns above skip this.
            treeRules.ClearSelection();
        }

        /// <summary>
        /// Returns the name unchanged if it is not a key yet. Otherwise it tries name_1, name_2 and
        /// so on. For example, with "A" and "A_1" present it returns "A_2".
        /// </summary>
        private string GetName(string name, Dictionary<string, List<CheckRule>> dic)
        {
            if (!dic.ContainsKey(name))
                return name;
            int j = 1;
            while (true)
            {
                if (!dic.ContainsKey(name + "_" + j))
                    return name + "_" + j;
                ++j;
            }
        }

        private void BtnPasteSub_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Pasting goes through the rule paste handler with the same sender and args, and only
            // when the clipboard holds items.
            if (CopyCheckRules != null && CopyCheckRules.Count > 0)
            {
                BtnPasteRule_ItemClick(sender, e);
            }
        }

        /// <summary>
        /// Same copy logic as BtnCopySub: children of the selected categories go into
        /// CopyCheckRules, and an invalid child empties the list.
        /// </summary>
        private void BtnCopyOther_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (treeRules.Selection.Count > 0)
            {
                var categoryItem = treeRules.Selection.ToList().GroupBy(t => t.Level).ToList();
                if (categoryItem.Count > 1)
                    return;
                CopyCheckRules = new List<CheckRule>();
                foreach (var node in treeRules.Selection.ToList())
                {
                    var head = node.Tag as CheckRule;
                    if (head == null)
                    {
                        CopyCheckRules.Clear();
                        return;
                    }
                    foreach (var child in node.Nodes)
                    {
                        var item = child.Tag as CheckRule;
                        if (item == null)
                        {
                            CopyCheckRules.Clear();
                            return;
                        }
                        if (!item.IsRule)
                        {
                            XtraMessageBoxEx.ShowError("所选项不全为规则选项！", true);
                            CopyCheckRules.Clear();
                            return;
                        }
                        CopyCheckRules.Add(item);
                    }
                }
            }
            treeRules.ClearSelection();
        }

        private void BtnPasteOther_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Forwards to the shared rule paste handler when the clipboard is not empty.
            if (CopyCheckRules != null && CopyCheckRules.Count > 0)
            {
                BtnPasteRule_ItemClick(sender, e);
            }
        }

        #endregion

        #region 方案配置

        /// <summary>
        /// 模板编辑
        /// </summary>
        private void BtnTemplate_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The dialog takes its size from the control before it is added and docked to
                // fill. ShowDialog blocks until the dialog closes.
                var form = new UcTemplate { Dock = DockStyle.Fill };
                var xtraForm = new DevExpress.XtraEditors.XtraForm
                               {
                                   Size = form.Size,
                                   Text = "模板文件",
                                   StartPosition = FormStartPosition.CenterParent,
                                   Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath)
                               };

                xtraForm.Controls.Add(form);
                xtraForm.ShowDialog();
            }
            catch (Exception exp)
            {
                // Errors from building or showing the dialog are reported as fatal here and do not
                // propagate.
                XtraMessageBoxEx.ShowFatal("模板文件异常 ", exp);
            }
        }

        /// <summary>
        /// 全局参数
        /// </summary>
        private void BtnGlobalParam_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Same modal-dialog pattern as the template editor, hosting the global parameter
                // control.
                var form = new UcGlobalParam { Dock = DockStyle.Fill };
                var xtraForm = new DevExpress.XtraEditors.XtraForm
                               {
                                   Size = form.Size,
                                   Text = "全局参数",
                                   StartPosition = FormStartPosition.CenterParent,
                                   Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath)
                               };

                xtraForm.Controls.Add(form);
                xtraForm.ShowDialog();
            }
            catch (Exception exp)
            {
                XtraMessageBoxEx.ShowFatal("全局参数异常 ", exp);
            }
        }
        #endregion
        /// <summary>
        /// Raised from form_Disposed so that subscribers learn when this control has been disposed.
        /// </summary>
        public event EventHandler DisposedEvent;

        private void form_Disposed(object sender, EventArgs e)
        {
            // The folder listener is stopped before subscribers are notified. The null-conditional
            // covers the case where no listener was created.
            _folderListener?.Stop();
            DisposedEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Updates the dock panel title with a count that depends on the caption of the selected
        /// page. Any other caption leaves the title unchanged.
        /// </summary>
        private void TabPane1_SelectedPageChanged(object sender, DevExpress.XtraBars.Navigation.SelectedPageChangedEventArgs e)
        {
            switch (e.Page.Caption)
            {
                case "算子库":
                    var opInfos =
                        new List<OperatorInfo>(OperatorReader.OperatorInfos);
                    // Only operators with non-null LogInfos are counted. FindAll runs on a copy of
                    // OperatorReader.OperatorInfos.
                    int cnt = opInfos.FindAll(s => s.LogInfos != null).Count;
                    dockPanelOperator.Text = $@"检查算子（{cnt}）:";
                    break;
                case "方案库":
                    var product = AppInfo.ProjectType.GetDisplayName();
                    // Counts server schemes whose Project equals the current project type's
                    // display name and whose Extend is "0". This is the same Extend value that
                    // BindBaseRules requires.
                    List<CheckScheme> schemes = new ServerSchemeManager().GetList(s => s.Project == product && s.Extend == "0");
                    dockPanelOperator.Text = $@"标准方案（{schemes.Count}）:";
                    break;
            }
        }

        #region 标准方案

        private void CbxBaseRule_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Errors while loading the chosen standard scheme are shown to the user instead of
                // propagating out of the event.
                BindBaseRules();

            }
            catch (Exception exp)
            {
                XtraMessageBoxEx.ShowError("初始化标准方案规则错误", exp);
            }
        }

        private void TreeBaseRule_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The popup opens on any right click in the tree, whether or not a node is under
                // the cursor.
                popupBaseRule.ShowPopup(Control.MousePosition);
            }
        }

        /// <summary>
        /// Copies the selected standard-scheme rules into the current scheme under the focused node
        /// of treeRules. Nodes without a CheckRule tag are skipped. Any selected item that is not a
        /// rule cancels the whole action before anything is built.
        /// </summary>
        private void BtnNewSelect_ItemClick(object sender, ItemClickEventArgs e)
        {
            CheckRule newRule = null;
            List<CheckRule> rules = new List<CheckRule>();
            if (TreeBaseRule.Selection.Count > 0)
            {
                foreach (var node in TreeBaseRule.Selection.ToList())
                {
                    CheckRule item = node.Tag as CheckRule;
                    if (item == null)
                    {
                        continue;
                    }
                    if (!item.IsRule)
                    {
                        XtraMessageBoxEx.ShowError("所选项不全为规则选项！", true);
                        return;
                    }
                    rules.Add(item);
                }
            }
            else
            {
                XtraMessageBoxEx.ShowError("请选中需要新建的基本方案规则！", true);
                return;
            }
            var cur = repSearchLookUpScheme.GetRowByKeyValue(cbxScheme.EditValue) as CheckScheme;
            if (cur == null)
            {
                XtraMessageBoxEx.ShowError("请先选择检查方案！", true);
                return;
            }

            // Without a focused target node in treeRules there is nowhere to attach the copies, so
            // the command does nothing.
            var parentNode = this.treeRules.FocusedNode;
            var parent = parentNode?.Tag as CheckRule;
            if (parent == null)
                return;

            List<CheckRule> newRules = new List<CheckRule>();
            foreach (CheckRule rule in rules)
            {
                string name = rule.Name;
                string pid = parent.Pid;
                // If the focused node is a rule, the copies become its siblings by sharing its
                // Pid. If it is a category, they become its children. In both cases the name is
                // passed through GetName with the target parent and scheme to make it unique.
                if (parent.IsRule)
                {
                    pid = parent.Pid;
                    name = GetName(pid, cur.Id, rule.Name);
                }
                else
                {
                    pid = parent.Id;
                    name = GetName(pid, cur.Id, rule.Name);
                }
                if (rule.IsRule)
                {
                    // Each copy gets a new GUID and the current scheme's Id. The Parameter goes
                    // through CheckRule.GetEncryptParameter. SortField is the seconds elapsed
                    // since local 1970-01-01, so copies sort after rules created earlier.
                    newRule = new CheckRule
                    {
                        Id = Guid.NewGuid().ToString("N"),
                        Pid = pid,
                        Disable = rule.Disable,
                        IsRule = rule.IsRule,
                        SchemeId = cur.Id,
                        OperatorId = rule.OperatorId,
                        Name = name,
                        Parameter = CheckRule.GetEncryptParameter(rule.Parameter),
                        Extend = rule.Extend,
                        Remark = rule.Remark,
                        SortField = (DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds,
                    };
                    newRules.Add(newRule);
                }
                else
                {
                    newRule = new CheckRule
                    {
                        Id = Guid.NewGuid().ToString("N"),
                        Pid = pid,
                        Disable = rule.Disable,
                        IsRule = rule.IsRule,
                        SchemeId = cur.Id,
                        OperatorId = rule.OperatorId,
                        Name = name,
                        Parameter = CheckRule.GetEncryptParameter(rule.Parameter),
                        Extend = rule.Extend,
                        Remark = rule.Remark,
                        SortField = (DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds,
                    };
                }

            }


            // All copies are inserted in one call. The tree is rebuilt only if the insert reports
            // success.
            if (new ServerRuleManager().Insert(newRules))
            {

                BindRules();
                // After rebinding, focus is set by treating the old parent node's Id as a visible
                // index, and the selection is cleared.
                treeRules.FocusedNode = treeRules.GetNodeByVisibleIndex(parentNode.Id);
                treeRules.ClearSelection();
            }
        }

        /// <summary>
        /// Copies a whole standard scheme into the current scheme. If either scheme cannot be
        /// found, it returns without a message.
        /// </summary>
        private void BtnNewAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            CheckScheme curCheckScheme = repSearchLookUpScheme.GetRowByKeyValue(cbxScheme.EditValue) as CheckScheme;
            if (curCheckScheme == null)
                return;
            CheckScheme baseCheckScheme = new ServerSchemeManager().GetById(cbxBaseRule.EditValue);
            if (baseCheckScheme == null)
                return;
            List<CheckRule> newRules = new List<CheckRule>();

            // First looks for the standard scheme's rule with Id "-1". If there is none, it starts
            // from every non-rule item of that scheme instead.
            var baseRules = new ServerRuleManager().GetList(s => s.SchemeId.Equals(baseCheckScheme.Id, StringComparison.CurrentCultureIgnoreCase) && s.Id == "-1");
            if (baseRules.Count < 1)
            {
                baseRules = new ServerRuleManager().GetList(s => s.SchemeId.Equals(baseCheckScheme.Id, StringComparison.CurrentCultureIgnoreCase) && !s.IsRule);
            }
            foreach (var rule in baseRules)
            {
                // PasteCheckRule is called with a null parent and appends into newRules by
                // reference, so a single Insert call stores everything collected.
                PasteCheckRule(rule, null, curCheckScheme.Id, ref newRules);
            }

            if (new ServerRuleManager().Insert(newRules))
            {
                BindRules();
                treeRules.ClearSelection();
            }
        }

        /// <summary>
        /// Reloads all rules of the selected scheme from the server. It marks as Invalid each rule
        /// whose OperatorId is not in the operator list, sorts by SortField ascending, and rebuilds
        /// the tree through InitTree.
        /// </summary>
        private void BindRules()
        {
            CheckScheme curCheckScheme = repSearchLookUpScheme.GetRowByKeyValue(cbxScheme.EditValue) as CheckScheme;
            if (curCheckScheme == null)
                return;
            List<CheckRule> curRules = new ServerRuleManager().GetList(s => s.SchemeId.Equals(curCheckScheme.Id, StringComparison.CurrentCultureIgnoreCase));
            // The cast requires treeOperator.DataSource to be a List<OperatorInfo>.
            var operatorInfos = (List<OperatorInfo>)treeOperator.DataSource;
            curRules.ForEach(s =>
            {
                int r = operatorInfos.FindIndex(t => t.Id == s.OperatorId);
                s.Invalid = r < 0 ? true : false;
            });
            List<CheckRule> tempRules = curRules.OrderBy(s => s.SortField).ToList();
            InitTree(tempRules);
        }

        private void BindBaseRules()
        {
            // Loads the scheme chosen in the standard-scheme box. The tree is rebuilt only for
            // schemes with Extend "0"; any other scheme leaves the tree showing its previous
            // content.
            CheckScheme curCheckScheme = new ServerSchemeManager().GetById(cbxBaseRule.EditValue);
            if (curCheckScheme == null)
                return;
            if (curCheckScheme.Extend == "0")
            {
                List<CheckRule> curRules = new ServerRuleManager().GetList(s => s.SchemeId.Equals(curCheckScheme.Id, StringComparison.CurrentCultureIgnoreCase));
                // Sorting by SortField keeps the standard tree in creation order, matching how
                // BindRules orders the current scheme.
                List<CheckRule> tempRules = curRules.OrderBy(s => s.SortField).ToList();
                InitBaseTree(tempRules);
            }
        }
        #endregion
    }
}
