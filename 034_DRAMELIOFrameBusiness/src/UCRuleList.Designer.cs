namespace DRAMELIO.Frame.Business
{
    partial class UcRuleList
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraTreeList.StyleFormatConditions.TreeListFormatRule treeListFormatRule1 = new DevExpress.XtraTreeList.StyleFormatConditions.TreeListFormatRule();
            DevExpress.XtraEditors.FormatConditionRuleExpression formatConditionRuleExpression1 = new DevExpress.XtraEditors.FormatConditionRuleExpression();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.btnEditRule = new DevExpress.XtraBars.BarButtonItem();
            this.btnCheck = new DevExpress.XtraBars.BarButtonItem();
            this.btnPreCheck = new DevExpress.XtraBars.BarButtonItem();
            this.btnOperatorInfo = new DevExpress.XtraBars.BarButtonItem();
            this.btnExpand = new DevExpress.XtraBars.BarButtonItem();
            this.btnCollapse = new DevExpress.XtraBars.BarButtonItem();
            this.treeRules = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.svgImageCollection1 = new DevExpress.Utils.SvgImageCollection(this.components);
            this.popupOnRule = new DevExpress.XtraBars.PopupMenu(this.components);
            this.popupOnCategory = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeRules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.svgImageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupOnRule)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupOnCategory)).BeginInit();
            this.SuspendLayout();
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.Caption = "规则";
            this.treeListColumn2.FieldName = "Name";
            this.treeListColumn2.MinWidth = 17;
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.Visible = true;
            this.treeListColumn2.VisibleIndex = 0;
            this.treeListColumn2.Width = 66;
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnEditRule,
            this.btnCheck,
            this.btnPreCheck,
            this.btnOperatorInfo,
            this.btnExpand,
            this.btnCollapse});
            this.barManager1.MaxItemId = 7;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlTop.Size = new System.Drawing.Size(317, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 537);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlBottom.Size = new System.Drawing.Size(317, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 537);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(317, 0);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 537);
            // 
            // btnEditRule
            // 
            this.btnEditRule.Caption = "编辑规则";
            this.btnEditRule.Id = 1;
            this.btnEditRule.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.编辑文件;
            this.btnEditRule.Name = "btnEditRule";
            // 
            // btnCheck
            // 
            this.btnCheck.Caption = "启动检查";
            this.btnCheck.Id = 2;
            this.btnCheck.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.开始启动;
            this.btnCheck.Name = "btnCheck";
            // 
            // btnPreCheck
            // 
            this.btnPreCheck.Caption = "数据预检";
            this.btnPreCheck.Id = 3;
            this.btnPreCheck.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.预览查看;
            this.btnPreCheck.Name = "btnPreCheck";
            this.btnPreCheck.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // btnOperatorInfo
            // 
            this.btnOperatorInfo.Caption = "算子信息";
            this.btnOperatorInfo.Id = 4;
            this.btnOperatorInfo.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.地图识别;
            this.btnOperatorInfo.Name = "btnOperatorInfo";
            // 
            // btnExpand
            // 
            this.btnExpand.Caption = "展开规则";
            this.btnExpand.Id = 5;
            this.btnExpand.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.展开打开;
            this.btnExpand.Name = "btnExpand";
            // 
            // btnCollapse
            // 
            this.btnCollapse.Caption = "折叠规则";
            this.btnCollapse.Id = 6;
            this.btnCollapse.ImageOptions.SvgImage = global::DRAMELIO.Frame.Business.Properties.Resources.折叠关闭;
            this.btnCollapse.Name = "btnCollapse";
            // 
            // treeRules
            // 
            this.treeRules.Appearance.FocusedRow.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.treeRules.Appearance.FocusedRow.Options.UseFont = true;
            this.treeRules.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.treeRules.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2,
            this.treeListColumn3});
            this.treeRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeRules.EnableDynamicLoading = false;
            treeListFormatRule1.ApplyToRow = true;
            treeListFormatRule1.Column = this.treeListColumn2;
            treeListFormatRule1.ColumnApplyTo = this.treeListColumn2;
            treeListFormatRule1.Name = "Format0";
            formatConditionRuleExpression1.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            formatConditionRuleExpression1.Appearance.Options.UseFont = true;
            formatConditionRuleExpression1.Expression = "[IsRule] = False";
            treeListFormatRule1.Rule = formatConditionRuleExpression1;
            this.treeRules.FormatRules.Add(treeListFormatRule1);
            this.treeRules.Location = new System.Drawing.Point(0, 0);
            this.treeRules.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.treeRules.MinWidth = 17;
            this.treeRules.Name = "treeRules";
            this.treeRules.OptionsBehavior.AllowRecursiveNodeChecking = true;
            this.treeRules.OptionsBehavior.Editable = false;
            this.treeRules.OptionsSelection.MultiSelect = true;
            this.treeRules.OptionsView.ShowCheckBoxes = true;
            this.treeRules.OptionsView.ShowColumns = false;
            this.treeRules.OptionsView.ShowTreeLines = DevExpress.Utils.DefaultBoolean.False;
            this.treeRules.OptionsView.ShowVertLines = false;
            this.treeRules.Size = new System.Drawing.Size(317, 537);
            this.treeRules.StateImageList = this.svgImageCollection1;
            this.treeRules.TabIndex = 4;
            this.treeRules.TreeLevelWidth = 16;
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "编码";
            this.treeListColumn1.FieldName = "Id";
            this.treeListColumn1.MinWidth = 17;
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.Width = 66;
            // 
            // treeListColumn3
            // 
            this.treeListColumn3.Caption = "是否为规则";
            this.treeListColumn3.FieldName = "IsRule";
            this.treeListColumn3.Name = "treeListColumn3";
            // 
            // svgImageCollection1
            // 
            this.svgImageCollection1.Add("集合箱子", "集合箱子", typeof(global::DRAMELIO.Frame.Business.Properties.Resources));
            this.svgImageCollection1.Add("工具方法", "工具方法", typeof(global::DRAMELIO.Frame.Business.Properties.Resources));
            this.svgImageCollection1.Add("预检成功", "预检成功", typeof(global::DRAMELIO.Frame.Business.Properties.Resources));
            this.svgImageCollection1.Add("预检失败", "预检失败", typeof(global::DRAMELIO.Frame.Business.Properties.Resources));
            this.svgImageCollection1.Add("检查错误", "检查错误", typeof(global::DRAMELIO.Frame.Business.Properties.Resources));
            this.svgImageCollection1.Add("检查成功", "检查成功", typeof(global::DRAMELIO.Frame.Business.Properties.Resources));
            this.svgImageCollection1.Add("检查执行", "检查执行", typeof(global::DRAMELIO.Frame.Business.Properties.Resources));
            this.svgImageCollection1.Add("检查警告", "检查警告", typeof(global::DRAMELIO.Frame.Business.Properties.Resources));
            // 
            // popupOnRule
            // 
            this.popupOnRule.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnPreCheck),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCheck),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEditRule),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnOperatorInfo)});
            this.popupOnRule.Manager = this.barManager1;
            this.popupOnRule.Name = "popupOnRule";
            // 
            // popupOnCategory
            // 
            this.popupOnCategory.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnPreCheck),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCheck),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnExpand),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCollapse)});
            this.popupOnCategory.Manager = this.barManager1;
            this.popupOnCategory.Name = "popupOnCategory";
            // 
            // UcRuleList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeRules);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "UcRuleList";
            this.Size = new System.Drawing.Size(317, 537);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeRules)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.svgImageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupOnRule)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupOnCategory)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraTreeList.TreeList treeRules;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.Utils.SvgImageCollection svgImageCollection1;
        private DevExpress.XtraBars.BarButtonItem btnEditRule;
        private DevExpress.XtraBars.BarButtonItem btnCheck;
        private DevExpress.XtraBars.BarButtonItem btnPreCheck;
        private DevExpress.XtraBars.PopupMenu popupOnRule;
        private DevExpress.XtraBars.PopupMenu popupOnCategory;
        private DevExpress.XtraBars.BarButtonItem btnOperatorInfo;
        private DevExpress.XtraBars.BarButtonItem btnExpand;
        private DevExpress.XtraBars.BarButtonItem btnCollapse;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
    }
}
