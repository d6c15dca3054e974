/*
 * Hosts a check-scheme editor: a search lookup for picking a scheme, a dockable tree of check
 * operators, and tool buttons for rules and categories. The constructor wires every event handler
 * first and only then loads data. Because of that order, the first scheme chosen by
 * UpdateSchemeList immediately rebinds the rules through CbxScheme_EditValueChanged. Operator rows
 * come from OperatorReader and are regrouped under one synthetic row per category. A scheme
 * created through the add-new dialog refreshes the list, becomes the selection and is forwarded to
 * outside listeners through SchemeChangedEvent.
 */
namespace DRAMELIO.Frame.Scheme {
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.Utils.Win;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Popup;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Editors;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraLayout;
    using DevExpress.XtraLayout.Utils;
    using DevExpress.XtraTreeList;
    using Base.Entity;
    using Base.Log;
    using Base.Object;
    using global::DRAMELIO.Frame.UI;
    using Base.Extend;
    using Base.Info;
    using global::DRAMELIO.Frame.Scheme.Args;
    using TreeList = DevExpress.XtraTreeList.TreeList;
    using Base.Enum;
    using global::DRAMELIO.Frame.Check.Tool;
    using Access;
    using System.Collections.Generic;
    using Access.Manager;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraTreeList.Nodes;
    using DevExpress.XtraBars.Docking2010;
    using DevExpress.XtraBars.Docking;
    using System.IO;
    using global::DRAMELIO.Frame.Utility.Tool;

    public partial class UcScheme : XtraUserControl {
        /// <summary>
        /// Signature of the notification that NewScheme_SchemeChangedEvent passes on to listeners
        /// of this control after a new scheme has been saved and selected.
        /// </summary>
        public delegate void SchemeChangedRequest(object sender, SchemeChangedEventArgs e);

        public event SchemeChangedRequest SchemeChangedEvent;
        private FolderListener _folderListener;
        /// <summary>
        /// Optional scheme id given to the constructor; it is applied on Load, after
        /// UpdateSchemeList has already chosen the first scheme, so it overrides that default
        /// choice.
        /// </summary>
        private readonly string _schemeId;
        private bool _isCloseSearchLookUp = false;
        private List<CheckRule> CopyCheckRules;

        public UcScheme(string schemeId = "") {
            InitializeComponent();
            _schemeId = schemeId;
            btnOperatorInfo.ItemClick += BtnOperatorInfo_ItemClick;
            btnRefreshOperator.ItemClick += BtnRefreshOperator_ItemClick;
            treeOperator.RowCellClick += TreeOperator_RowCellClick;
            treeOperator.CustomDrawRow += TreeOperator_CustomDrawRow;
            dockPanelOperator.CustomButtonClick += DockPanelOperator_CustomButtonClick;
            dockPanelOperator.VisibilityChanged += DockPanelOperator_VisibilityChanged;
            dockPanelOperator.MouseClick += BtnOperatorExpand_MouseClick;
            btnOperatorExpandText.MouseClick += BtnOperatorExpand_MouseClick;
            cbxScheme.EditValueChanged += CbxScheme_EditValueChanged;
            repSearchLookUpScheme.AddNewValue += RepSearchLookUpScheme_AddNewValue;
            repSearchLookUpScheme.Popup += RepSearchLookUpScheme_Popup;
            btnImportScheme.ItemClick += BtnImportScheme_ItemClick;
            btnExportScheme.ItemClick += BtnExportScheme_ItemClick;
            repSearchLookUpScheme.QueryCloseUp += RepSearchLookUpScheme_QueryCloseUp;
            repSearchLookUpSchemeView.RowCellClick += RepositoryItemSearchLookUpEdit1View_RowCellClick;
            btnExportRuleUc.ItemClick += BtnExportRuleUc_ItemClick;
            // The export-rule handler is attached, but the button is hidden and disabled, so users
            // cannot reach it.
            btnExportRuleUc.Visibility = BarItemVisibility.Never;
            btnExportRuleUc.Enabled = false;
            //=============================== 规则方案右侧树 事件 start ======================================================
            btnSearchRules.DownChanged += BtnSearchRules_DownChanged;
            treeRules.RowCellClick += TreeRules_RowCellClick;
            treeRules.MouseClick += TreeRules_MouseClick;
            treeRules.CustomDrawNodeCell += TreeRules_CustomDrawNodeCell;
            btnNewRule.ItemClick += BtnNewRule_ItemClick;
            btnDeleteRule.ItemClick += BtnDeleteRule_ItemClick;
            btnCopyRule.ItemClick += BtnCopyRule_ItemClick;
            btnPasteRule.ItemClick += BtnPasteRule_ItemClick;
            btnRenameRule.ItemClick += BtnRenameRule_ItemClick;
            btnEditRule.ItemClick += BtnEditRule_ItemClick;
            btnDisabledRule.ItemClick += BtnDisabledRule_ItemClick;
            btnEnabledRule.ItemClick += BtnEnabledRule_ItemClick;
            btnHidedRule.ItemClick += BtnHidedRule_ItemClick;
            btnCopySub.ItemClick += BtnCopySub_ItemClick;
            btnCopyOther.ItemClick += BtnCopyOther_ItemClick;
            btnPasteSub.ItemClick += BtnPasteSub_ItemClick;
            btnPasteOther.ItemClick += BtnPasteOther_ItemClick;
            treeRules.CustomDragDropEvent += TreeRules_DragDrop;
            treeRules.RowClick += TreeRules_RowClick;
            popupCategory.Popup += PopupCategory_Popup;
            btnAddCategory.ItemClick += BtnAddCategory_ItemClick;
            btnAddSubCategory.ItemClick += BtnAddSubCategory_ItemClick;
            btnRenameCategory.ItemClick += BtnRenameCategory_ItemClick;
            btnDeleteCategory.ItemClick += BtnDeleteCategory_ItemClick;
            btnTemplate.ItemClick += BtnTemplate_ItemClick;
            btnGlobalParam.ItemClick += BtnGlobalParam_ItemClick;
            this.Disposed += form_Disposed;
            this.KeyDown += UcScheme_KeyDown;
            //=============================== 规则方案右侧树 事件 end ======================================================
            //================================== 基础规则 事件 start ================================================
            tabPane1.SelectedPageChanged += TabPane1_SelectedPageChanged;
            cbxBaseRule.EditValueChanged += CbxBaseRule_EditValueChanged;
            TreeBaseRule.MouseClick += TreeBaseRule_MouseClick;
            btnNewAll.ItemClick += BtnNewAll_ItemClick;
            btnNewSelect.ItemClick += BtnNewSelect_ItemClick;
            //================================== 基础规则 事件 end ================================================
            Init();
            BindOperatorInfo();
            InitcbxBaseRule();
            // Every handler is already subscribed, so the EditValue assigned here raises
            // EditValueChanged and binds the rules during construction.
            UpdateSchemeList();
            // Subscribed after the initial load so that a requested _schemeId replaces the default
            // first scheme once the control is shown.
            Load += UcScheme_Load;
            btnSearchRules.Down = false;
            DynamicLoadOperator();
        }

        /// <summary>
        /// Finds the lookup popup's built-in clear button (named "btClear") by walking popup form,
        /// SearchEditLookUpPopup and LayoutControl, then relabels it as a copy button. Popup fires
        /// on every opening, so the handler is removed before it is added again; this keeps
        /// CopyBtn_Click attached only once.
        /// </summary>
        private void RepSearchLookUpScheme_Popup(object sender, EventArgs e) {
            var popupEdit = (sender as IPopupControl).PopupWindow as PopupSearchLookUpEditForm;
            var popupControlContainer = popupEdit.Controls.OfType<SearchEditLookUpPopup>().FirstOrDefault();
            var layoutCtrl = popupControlContainer.Controls.OfType<DevExpress.XtraLayout.LayoutControl>().FirstOrDefault();
            var btnCopy =
                layoutCtrl.Controls.OfType<Control>().Where(ct => ct.Name == "btClear").FirstOrDefault();
            btnCopy.Text = "复制";
            btnCopy.Click -= CopyBtn_Click;
            btnCopy.Click += CopyBtn_Click;
        }

        private void UcScheme_Load(object sender, EventArgs e) {
            if (!string.IsNullOrWhiteSpace(_schemeId)) {
                cbxScheme.EditValue = _schemeId;
            }
        }

        private void TreeOperator_CustomDrawRow(object sender, DevExpress.XtraTreeList.CustomDrawRowEventArgs e) {
        }

        /// <summary>
        /// Draws schemes whose SchemeType is 1 in blue in the lookup grid. The lookup shows the
        /// scheme Name but stores the Id, so cbxScheme.EditValue always holds a scheme Id.
        /// </summary>
        private void Init() {
            var style = new DevExpress.XtraGrid.StyleFormatCondition();
            style.Appearance.ForeColor = Color.Blue;
            style.Appearance.Options.UseForeColor = true;
            style.Condition = DevExpress.XtraGrid.FormatConditionEnum.Expression;
            style.Expression = "[SchemeType]==1";
            repSearchLookUpScheme.View.FormatConditions.Add(style);
            repSearchLookUpScheme.DisplayMember = "Name";
            repSearchLookUpScheme.ValueMember = "Id";
        }

        private void BtnRefreshOperator_ItemClick(object sender, ItemClickEventArgs e) {
            try {
                BindOperatorInfo();
            }
            catch (Exception ex) {
                XtraMessageBoxEx.ShowFatal("刷新算子失败", ex);
            }
        }
        /// <summary>
        /// Builds a two-level tree: synthetic category rows at the root, with each operator beneath
        /// its category. The list is new, so the added category rows never enter
        /// OperatorReader.OperatorInfos. The Pid values, however, are written onto the same
        /// operator objects the reader holds.
        /// </summary>
        private void BindOperatorInfo() {
            try {
                var operatorInfos = new List<OperatorInfo>(OperatorReader.OperatorInfos);
                // Each group of operators sharing an Id becomes
                // "[<color=red>a.dll</color>]、[<color=red>b.dll</color>]；" in the warning and is
                // also logged. The Count > 0 check guarantees at least one group, so the Substring
                // that trims the final "；" never sees an empty string.
                if (OperatorReader.RepeatOperatorInfos?.Count > 0) {
                    string describe = "";
                    OperatorReader.RepeatOperatorInfos.Keys.ToList().ForEach(v => {
                        var oNames = string.Join("</color>]、[<color=red>", OperatorReader.RepeatOperatorInfos[v].ConvertAll(o => Path.GetFileName(o.FilePath)));
                        describe += "[<color=red>" + oNames + "</color>]；";
                        LogHelper.Warn("检查算子：[" + string.Join("、", OperatorReader.RepeatOperatorInfos[v].ConvertAll(o => Path.GetFileName(o.FilePath))) + "]，无法正常加载，算子Id不能相同。", "Warn");
                    });
                    describe = describe.Substring(0, describe.Length - 1) + "，\r\n算子Id存在重复";
                    XtraMessageBoxEx.ShowWarning("检查算子:\r\n" + describe + "，无法正常加载！");
                }
                // One root row per distinct category, with Pid "-1". Its Id is the category text,
                // unless some operator already uses that Id; in that case a GUID is used so the
                // keys stay unique.
                var cgs = operatorInfos.Select(s => s.Category).Distinct().ToList();
                foreach (var category in cgs) {
                    var newCategory = new OperatorInfo() { Pid = "-1", Id = category, Name = category };
                    var iOfCate = operatorInfos.FindIndex(v => v.Id.Equals(newCategory.Id));
                    if(iOfCate > -1) {
                        newCategory.Id = Guid.NewGuid().ToString("N");
                        iOfCate = operatorInfos.FindIndex(v => v.Id.Equals(newCategory.Id));
                    }
                    var fs = operatorInfos.FindAll(s => s.Category == category);
                    foreach (var f in fs) {
                        // Operators point to newCategory.Id, so they stay under their category
                        // row even when the GUID branch above was taken.
                        f.Pid = newCategory.Id;
                    }
                    // Category captions carry their member count; for example, a category "A" with
                    // three operators is shown as "A (3)".
                    newCategory.Name = $"{category} ({fs.Count})";
                    operatorInfos.Add(newCategory);
                }
                treeOperator.ParentFieldName = "Pid";
                treeOperator.KeyFieldName = "Id";
                treeOperator.DataSource = operatorInfos;
                treeOperator.ExpandAll();
                // After ExpandAll, each node's level picks its state image: category rows get
                // image 0 and operators get image 1.
                var nodes = treeOperator.GetNodeList();
                foreach (var node in nodes) {
                    node.StateImageIndex = node.Level;
                }
                // The panel title counts the rows in the bound list that have LogInfos set.
                // DockPanelOperator_VisibilityChanged repeats this same count.
                var sl = operatorInfos.FindAll(s => s.LogInfos != null).Count;
                dockPanelOperator.Text = $"检查算子（{sl}）:";
            }
            catch (Exception e) {
                XtraMessageBoxEx.ShowFatal("检查算子加载异常", e);
            }
        }

        /// <summary>
        /// Opens a fixed-size modal window showing the focused row's OperatorInfo. The row is read
        /// back from the bound list through the node Id.
        /// </summary>
        private void BtnOperatorInfo_ItemClick(object sender, ItemClickEventArgs e) {
            try {
                var node = treeOperator.FocusedNode;
                if (node == null) return;
                var o = (OperatorInfo)treeOperator.GetRow(node.Id);
                var dialog = new XtraForm {
                    MinimizeBox = false,
                    MaximizeBox = false,
                    Text = "算子信息",
                    Size = new System.Drawing.Size(760, 350),
                    Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath),
                    StartPosition = System.Windows.Forms.FormStartPosition.CenterParent
                };
                var uc = new UcOperator(o);
                uc.Dock = System.Windows.Forms.DockStyle.Fill;
                dialog.Controls.Add(uc);
                dialog.ShowDialog();
            }
            catch (Exception ex) {
                XtraMessageBoxEx.ShowFatal("读取算子信息失败", ex);
            }
        }

        /// <summary>
        /// Level-0 nodes are the synthetic category rows, so clicks on them are ignored. A right
        /// click focuses the node before the popup opens, which lets BtnOperatorInfo_ItemClick read
        /// it. A left double-click starts a new rule through BtnNewRule_ItemClick with null
        /// arguments.
        /// </summary>
        private void TreeOperator_RowCellClick(object sender, DevExpress.XtraTreeList.RowCellClickEventArgs e) {
            if (e.Node.Level == 0) return;
            if (e.Button == MouseButtons.Right) {
                treeOperator.FocusedNode = e.Node;
                popupOperator.ShowPopup(Control.MousePosition);
            }
            if (e.Button == MouseButtons.Left && e.Clicks == 2) {
                BtnNewRule_ItemClick(null, null);
            }
        }
        private void DockPanelOperator_VisibilityChanged(object sender, EventArgs e) {
            // Relies on the data source being the List<OperatorInfo> assigned in BindOperatorInfo.
            var ss = treeOperator.DataSource as List<OperatorInfo>;
            var sl = ss.FindAll(s => s.LogInfos != null).Count;
            dockPanelOperator.Text = $"检查算子（{sl}）:";
        }
        /// <summary>
        /// Shared by clicks on the dock panel and on the collapsed expander text. Showing the panel
        /// hides layoutControlItem2, the collapsed placeholder.
        /// </summary>
        private void BtnOperatorExpand_MouseClick(object sender, MouseEventArgs e) {
            dockPanelOperator.Show();
            layoutControlItem2.Visibility = LayoutVisibility.Never;
        }

        /// <summary>
        /// Only the header button captioned "折叠" collapses the panel. It reverses
        /// BtnOperatorExpand_MouseClick by hiding the panel and showing layoutControlItem2 again.
        /// </summary>
        private void DockPanelOperator_CustomButtonClick(object sender, ButtonEventArgs e) {
            if (e.Button is CustomHeaderButton button && button.Caption.Equals("折叠")) {
                dockPanelOperator.Hide();
                layoutControlItem2.Visibility = LayoutVisibility.Always;
            }
        }
        /// <summary>
        /// Loads the schemes whose Project matches the display name of AppInfo.ProjectType and
        /// drops those with Extend "0". With no schemes left, the current selection is not touched.
        /// Otherwise the first scheme is selected, which rebinds the rules if the value changed.
        /// </summary>
        private void UpdateSchemeList() {
            var product = EnumExt.GetDisplayName(AppInfo.ProjectType);
            var schemes = new ServerSchemeManager().GetList(s => s.Project == product);
            schemes = schemes.Where(t => t.Extend != "0").ToList();
            repSearchLookUpScheme.DataSource = schemes;
            repSearchLookUpScheme.View.BestFitColumns(true);
            if (schemes.Count < 1) return;
            cbxScheme.EditValue = schemes[0].Id;
        }

        /// <summary>
        /// Every scheme switch rebinds the rules. A failure is shown as an error box instead of
        /// escaping the event handler.
        /// </summary>
        private void CbxScheme_EditValueChanged(object sender, EventArgs e) {
            try {
                BindRules();
            }
            catch (Exception ex) {
                XtraMessageBoxEx.ShowError("初始化检查规则错误", ex);
            }
        }

        /// <summary>
        /// Runs when the user asks to add a value in the scheme lookup. Users without write
        /// permission get nothing further. Otherwise a modal dialog sized to UcNewScheme opens; the
        /// new scheme is handled afterwards in NewScheme_SchemeChangedEvent.
        /// </summary>
        private void RepSearchLookUpScheme_AddNewValue(object sender, AddNewValueEventArgs e) {
            _isCloseSearchLookUp = false;
            if (!XtraMessageBoxEx.HasPermission(EnumPermissionType.Write)) return;
            var dialog = new XtraForm {
                StartPosition = FormStartPosition.CenterParent,
                MaximizeBox = false,
                Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath),
                Text = "新建方案"
            };
            var uc = new UcNewScheme(null) { Dock = DockStyle.Fill };
            dialog.Size = uc.Size;
            dialog.Controls.Add(uc);
            uc.SchemeChangedEvent += NewScheme_SchemeChangedEvent;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Reloads the list, which selects the first scheme, then selects the new scheme's Id. The
        /// explicit call binds its rules even if assigning EditValue raised no change event, and
        /// only then is the change passed on to outside listeners.
        /// </summary>
        private void NewScheme_SchemeChangedEvent(object sender, SchemeChangedEventArgs e) {
            UpdateSchemeList();
            cbxScheme.EditValue = e.NewScheme.Id;
            CbxScheme_EditValueChanged(null, null);
            SchemeChangedEvent?.Invoke(sender, e);
        }
    }
}
