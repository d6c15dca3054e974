/*
 * Fills the two rule trees and the base-scheme picker, copies rule subtrees, and keeps the
 * operator cache in step with the operator folder. InitTree and InitBaseTree build the same
 * three-level view from a flat rule list linked by Pid and Id, each into its own tree, and they
 * store that list in the tree's Tag. PasteCheckRule copies a rule and all its stored descendants
 * under new ids into a target scheme. DynamicLoadOperator starts a folder listener. The listener's
 * four handlers marshal to the UI thread, patch the shared OperatorReader.OperatorInfos cache
 * through ModifyOperatorInfos, and then trigger an operator refresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Check.Tool;
using DRAMELIO.Frame.Utility.Tool;

namespace DRAMELIO.Frame.Scheme {
    partial class UcScheme {
        /// <summary>
        /// Only three levels are appended: roots (Pid "-1"), their children and their
        /// grandchildren; entries nested deeper stay in Tag but get no node. Every rule needs a
        /// non-null Pid, because Equals is called on it.
        /// </summary>
        private void InitTree(List<CheckRule> checkRules) {
            treeRules.BeginUnboundLoad();
            treeRules.Nodes.Clear();
            List<CheckRule> rootRules = checkRules.FindAll(s => s.Pid.Equals("-1"));
            foreach (CheckRule rootRule in rootRules) {
                int rootImage = rootRule.IsRule ? 1 : 0;
                List<CheckRule> sonRules = checkRules.FindAll(s => s.Pid.Equals(rootRule.Id));
                string rootName = rootRule.Name;
                if (sonRules.Count > 0) {
                    // A node with children shows its child count in its caption, for example
                    // "Roads(3)" for a category with three child entries.
                    rootName = string.Format("{0}({1})", rootRule.Name, sonRules.Count);
                }
                // The cell values are the id, the caption, the decrypted parameter, the Disable
                // flag and the Invalid flag. Image index 1 marks a rule and 0 marks a category.
                // The CheckRule itself is attached as the node's tag.
                TreeListNode rootNode = treeRules.AppendNode(new object[] { rootRule.Id, rootName, CheckRule.GetDecryptParameter(rootRule.Parameter), rootRule.Disable, rootRule.Invalid }, -1, rootImage, rootImage, rootImage, rootRule);
                foreach (CheckRule sonRule in sonRules) {
                    int sonImage = sonRule.IsRule ? 1 : 0;
                    List<CheckRule> grandsonRules = checkRules.FindAll(s => s.Pid.Equals(sonRule.Id));
                    string sonName = sonRule.Name;
                    if (grandsonRules.Count > 0) {
                        sonName = string.Format("{0}({1})", sonRule.Name, grandsonRules.Count);
                    }
                    TreeListNode sonNode = treeRules.AppendNode(new object[] { sonRule.Id, sonName, CheckRule.GetDecryptParameter(sonRule.Parameter), sonRule.Disable, sonRule.Invalid }, rootNode.Id, sonImage, sonImage, sonImage, sonRule);
                    foreach (CheckRule grandsonRule in grandsonRules) {
                        int grandsonImage = grandsonRule.IsRule ? 1 : 0;
                        treeRules.AppendNode(new object[] { grandsonRule.Id, grandsonRule.Name, CheckRule.GetDecryptParameter(grandsonRule.Parameter), grandsonRule.Disable, grandsonRule.Invalid }, sonNode.Id, grandsonImage, grandsonImage, grandsonImage, grandsonRule);
                    }
                }
            }
            treeRules.EndUnboundLoad();
            treeRules.ExpandAll();
            // The tree's Tag keeps the complete flat list, including entries deeper than three
            // levels that have no node.
            treeRules.Tag = checkRules;
            TreeListColumn nameColumn = treeRules.Columns["Name"];
            nameColumn.AllNodesSummary = false;
            // The footer text is formatted in advance from the number of IsRule entries in the
            // whole list, not from a count of visible nodes.
            nameColumn.SummaryFooterStrFormat = string.Format("规则总数：{0}", checkRules.FindAll(t => t.IsRule).Count);
            nameColumn.SummaryFooter = SummaryItemType.Count;
        }

        /// <summary>
        /// Same construction as InitTree, but it fills TreeBaseRule; it is public, so callers
        /// outside this class can refill the base-rule tree.
        /// </summary>
        public void InitBaseTree(List<CheckRule> checkRules) {
            TreeBaseRule.BeginUnboundLoad();
            TreeBaseRule.Nodes.Clear();
            List<CheckRule> rootRules = checkRules.FindAll(s => s.Pid.Equals("-1"));
            foreach (CheckRule rootRule in rootRules) {
                int rootImage = rootRule.IsRule ? 1 : 0;
                List<CheckRule> sonRules = checkRules.FindAll(s => s.Pid.Equals(rootRule.Id));
                string rootName = rootRule.Name;
                if (sonRules.Count > 0) {
                    rootName = string.Format("{0}({1})", rootRule.Name, sonRules.Count);
                }
                TreeListNode rootNode = TreeBaseRule.AppendNode(new object[] { rootRule.Id, rootName, CheckRule.GetDecryptParameter(rootRule.Parameter), rootRule.Disable, rootRule.Invalid }, -1, rootImage, rootImage, rootImage, rootRule);
                foreach (CheckRule sonRule in sonRules) {
                    int sonImage = sonRule.IsRule ? 1 : 0;
                    List<CheckRule> grandsonRules = checkRules.FindAll(s => s.Pid.Equals(sonRule.Id));
                    string sonName = sonRule.Name;
                    if (grandsonRules.Count > 0) {
                        sonName = string.Format("{0}({1})", sonRule.Name, grandsonRules.Count);
                    }
                    TreeListNode sonNode = TreeBaseRule.AppendNode(new object[] { sonRule.Id, sonName, CheckRule.GetDecryptParameter(sonRule.Parameter), sonRule.Disable, sonRule.Invalid }, rootNode.Id, sonImage, sonImage, sonImage, sonRule);
                    foreach (CheckRule grandsonRule in grandsonRules) {
                        int grandsonImage = grandsonRule.IsRule ? 1 : 0;
                        TreeBaseRule.AppendNode(new object[] { grandsonRule.Id, grandsonRule.Name, CheckRule.GetDecryptParameter(grandsonRule.Parameter), grandsonRule.Disable, grandsonRule.Invalid }, sonNode.Id, grandsonImage, grandsonImage, grandsonImage, grandsonRule);
                    }
                }
            }
            TreeBaseRule.EndUnboundLoad();
            TreeBaseRule.ExpandAll();
            TreeBaseRule.Tag = checkRules;
            TreeListColumn nameColumn = TreeBaseRule.Columns["Name"];
            nameColumn.AllNodesSummary = false;
            nameColumn.SummaryFooterStrFormat = string.Format("规则总数：{0}", checkRules.FindAll(t => t.IsRule).Count);
            nameColumn.SummaryFooter = SummaryItemType.Count;
        }

        private void InitcbxBaseRule() {
            string product = EnumExt.GetDisplayName(AppInfo.ProjectType);
            // Only schemes of the current project whose Extend equals "0" are offered.
            List<CheckScheme> schemes = new ServerSchemeManager().GetList(s => s.Project == product);
            schemes = schemes.Where(t => t.Extend == "0").ToList();
            cbxBaseRule.Properties.DataSource = schemes;
            // The first scheme is preselected; if the list is empty, EditValue keeps whatever
            // value it already had.
            if (schemes.Count >= 1) {
                cbxBaseRule.EditValue = schemes[0].Id;
            }
        }

        /// <summary>
        /// Copies a rule recursively: each copy is added before its children are visited, so
        /// pasteCheckRules ends up in pre-order with every parent ahead of its children.
        /// </summary>
        private void PasteCheckRule(CheckRule checkRule, CheckRule parentCheckRule, string schemaId, ref List<CheckRule> pasteCheckRules) {
            // Children are read from the server by the source rule's SchemeId (compared
            // case-insensitively) and its Id, so the copy follows the stored tree, not the tree on
            // screen.
            List<CheckRule> childRules = new ServerRuleManager().GetList(s => s.SchemeId.Equals(checkRule.SchemeId, StringComparison.CurrentCultureIgnoreCase) && s.Pid == checkRule.Id);
            CheckRule newRule = new CheckRule {
                Id = Guid.NewGuid().ToString("N"),
                Pid = parentCheckRule == null ? "-1" : parentCheckRule.Id,
                Disable = checkRule.Disable,
                IsRule = checkRule.IsRule,
                SchemeId = schemaId,
                OperatorId = checkRule.OperatorId,
                Name = checkRule.Name,
                Parameter = CheckRule.GetEncryptParameter(checkRule.Parameter),
                Extend = checkRule.Extend,
                Remark = checkRule.Remark,
                SortField = (DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1))).TotalSeconds
            };
            pasteCheckRules.Add(newRule);
            foreach (CheckRule childRule in childRules) {
                PasteCheckRule(childRule, newRule, schemaId, ref pasteCheckRules);
            }
        }

        private void DisposeControls(Control.ControlCollection controlCollection) {
            if (controlCollection == null || controlCollection.Count < 1) return;
            // The controls are copied to an array first, because disposing a control removes it
            // from its parent's collection, which would change the collection while it is being
            // enumerated.
            Control[] controls = new Control[controlCollection.Count];
            controlCollection.CopyTo(controls, 0);
            foreach (Control control in controls) {
                control.Dispose();
            }
            // Forces a full collection and waits for finalizers, so that resources held by the
            // disposed controls are released before the method returns.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        private void DynamicLoadOperator() {
            // Watches AppInfo.OperatorFileDir; the handlers are attached before Start so that no
            // event is missed.
            _folderListener = new FolderListener(AppInfo.OperatorFileDir);
            _folderListener.AddFileEvent += _folderListener_AddFileEvent;
            _folderListener.DeletedFileEvent += _folderListener_DeletedFileEvent;
            _folderListener.FileChangedEvent += _folderListener_FileChangedEvent;
            _folderListener.RenamedFileEvent += _folderListener_RenamedFileEvent;
            _folderListener.Start();
        }

        private void _folderListener_AddFileEvent(object sender, FileSystemEventArgs e) {
            // Invoke runs the update on this control's UI thread and blocks the listener's thread
            // until it completes.
            Invoke(new Action(() => {
                List<OperatorInfo> operatorInfos = treeOperator.DataSource as List<OperatorInfo>;
                // The cache is patched only when the operator tree already has a
                // List<OperatorInfo> as its data source, meaning operators have been loaded; the
                // refresh below runs either way.
                if (operatorInfos != null) {
                    ModifyOperatorInfos(e.FullPath);
                }
                btnRefreshOperator.PerformClick();
                DockPanelOperator_VisibilityChanged(null, null);
            }));
        }

        private void _folderListener_DeletedFileEvent(object sender, FileSystemEventArgs e) {
            Invoke(new Action(() => {
                List<OperatorInfo> operatorInfos = treeOperator.DataSource as List<OperatorInfo>;
                if (operatorInfos != null) {
                    ModifyOperatorInfos(e.FullPath);
                }
                btnRefreshOperator.PerformClick();
                DockPanelOperator_VisibilityChanged(null, null);
            }));
        }

        private void _folderListener_FileChangedEvent(object sender, FileSystemEventArgs e) {
            Invoke(new Action(() => {
                List<OperatorInfo> operatorInfos = treeOperator.DataSource as List<OperatorInfo>;
                if (operatorInfos != null) {
                    ModifyOperatorInfos(e.FullPath);
                }
                btnRefreshOperator.PerformClick();
                DockPanelOperator_VisibilityChanged(null, null);
            }));
        }

        private void _folderListener_RenamedFileEvent(object sender, FileSystemEventArgs e) {
            Invoke(new Action(() => {
                List<OperatorInfo> operatorInfos = treeOperator.DataSource as List<OperatorInfo>;
                if (operatorInfos != null) {
                    ModifyOperatorInfos(e.FullPath);
                }
                btnRefreshOperator.PerformClick();
                DockPanelOperator_VisibilityChanged(null, null);
            }));
        }

        /// <summary>
        /// Rereads one operator file and updates the shared cache. If the file can no longer be
        /// read, for example after a delete, every entry with that exact path is removed. Otherwise
        /// the entry with the same Id is replaced, or the operator is added if no entry has that
        /// Id.
        /// </summary>
        private void ModifyOperatorInfos(string path) {
            if (string.IsNullOrWhiteSpace(path)) return;
            OperatorInfo operatorInfo = OperatorReader.GetOperatorInfo(path, true);
            if (operatorInfo == null) {
                OperatorReader.OperatorInfos.RemoveAll(v => path.Equals(v.FilePath));
            } else {
                OperatorReader.OperatorInfos.RemoveAll(v => v.Id.Equals(operatorInfo?.Id));
                OperatorReader.OperatorInfos.Add(operatorInfo);
            }
        }
    }
}
