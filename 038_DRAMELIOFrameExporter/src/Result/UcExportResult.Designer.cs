using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace DRAMELIO.Frame.Exporter.Result
{
    partial class UcExportResult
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

        #region  Windows 窗体设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.cbxError = new DevExpress.XtraBars.BarCheckItem();
            this.cbxWarming = new DevExpress.XtraBars.BarCheckItem();
            this.cbxFatal = new DevExpress.XtraBars.BarCheckItem();
            this.cbxMessage = new DevExpress.XtraBars.BarCheckItem();
            this.cbFilterByWhiteRoster = new DevExpress.XtraBars.BarCheckItem();
            this.btnEditFileFormat = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.btnExport = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.btnExportMultiGdb = new DevExpress.XtraBars.BarButtonItem();
            this.btnExportSingleGdb = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barCheckItem1 = new DevExpress.XtraBars.BarCheckItem();
            this.barEditItem1 = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.barEditItem2 = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemCheckedComboBoxEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit();
            this.barEditItem3 = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.repcbxResultType = new DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit();
            this.repositoryItemCheckEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colTaskName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDataName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colErrorCount = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colWarmingCount = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFatalCount = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMessageCount = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colIsExport = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.colProgress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.colUsedTime = new DevExpress.XtraGrid.Columns.GridColumn();
            this.btnExportAll = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repcbxResultType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnExport,
            this.cbxError,
            this.cbxWarming,
            this.cbxMessage,
            this.barStaticItem1,
            this.btnExportSingleGdb,
            this.btnExportMultiGdb,
            this.barCheckItem1,
            this.barEditItem1,
            this.btnEditFileFormat,
            this.barEditItem2,
            this.barEditItem3,
            this.cbFilterByWhiteRoster,
            this.cbxFatal,
            this.btnExportAll});
            this.barManager1.MaxItemId = 23;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repcbxResultType,
            this.repositoryItemCheckEdit2,
            this.repositoryItemTextEdit1,
            this.repositoryItemComboBox1,
            this.repositoryItemCheckedComboBoxEdit1,
            this.repositoryItemButtonEdit1});
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.cbxError),
            new DevExpress.XtraBars.LinkPersistInfo(this.cbxWarming),
            new DevExpress.XtraBars.LinkPersistInfo(this.cbxFatal),
            new DevExpress.XtraBars.LinkPersistInfo(this.cbxMessage),
            new DevExpress.XtraBars.LinkPersistInfo(this.cbFilterByWhiteRoster, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEditFileFormat, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnExport, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.Caption),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnExportAll)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Tools";
            // 
            // barStaticItem1
            // 
            this.barStaticItem1.Caption = "意见类型:";
            this.barStaticItem1.Id = 7;
            this.barStaticItem1.Name = "barStaticItem1";
            // 
            // cbxError
            // 
            this.cbxError.BindableChecked = true;
            this.cbxError.Caption = "错误";
            this.cbxError.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.cbxError.Checked = true;
            this.cbxError.Id = 2;
            this.cbxError.Name = "cbxError";
            // 
            // cbxWarming
            // 
            this.cbxWarming.BindableChecked = true;
            this.cbxWarming.Caption = "警告";
            this.cbxWarming.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.cbxWarming.Checked = true;
            this.cbxWarming.Id = 5;
            this.cbxWarming.Name = "cbxWarming";
            // 
            // cbxFatal
            // 
            this.cbxFatal.BindableChecked = true;
            this.cbxFatal.Caption = "异常";
            this.cbxFatal.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.cbxFatal.Checked = true;
            this.cbxFatal.Id = 21;
            this.cbxFatal.Name = "cbxFatal";
            // 
            // cbxMessage
            // 
            this.cbxMessage.BindableChecked = true;
            this.cbxMessage.Caption = "提示";
            this.cbxMessage.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.cbxMessage.Checked = true;
            this.cbxMessage.Id = 6;
            this.cbxMessage.Name = "cbxMessage";
            // 
            // cbFilterByWhiteRoster
            // 
            this.cbFilterByWhiteRoster.Caption = "白名单过滤";
            this.cbFilterByWhiteRoster.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.cbFilterByWhiteRoster.Id = 20;
            this.cbFilterByWhiteRoster.Name = "cbFilterByWhiteRoster";
            // 
            // btnEditFileFormat
            // 
            this.btnEditFileFormat.Caption = "导出格式：";
            this.btnEditFileFormat.Edit = this.repositoryItemComboBox1;
            this.btnEditFileFormat.EditValue = "GDB";
            this.btnEditFileFormat.Id = 15;
            this.btnEditFileFormat.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.btnEditFileFormat.Name = "btnEditFileFormat";
            this.btnEditFileFormat.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.btnEditFileFormat.Size = new System.Drawing.Size(160, 0);
            // 
            // repositoryItemComboBox1
            // 
            this.repositoryItemComboBox1.AutoHeight = false;
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox1.Items.AddRange(new object[] {
            "GDB",
            "MDB"});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            this.repositoryItemComboBox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // btnExport
            // 
            this.btnExport.ActAsDropDown = true;
            this.btnExport.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.btnExport.Caption = "导出结果";
            this.btnExport.DropDownControl = this.popupMenu1;
            this.btnExport.Id = 1;
            this.btnExport.ImageOptions.SvgImage = global::DRAMELIO.Frame.Exporter.Properties.Resources.文件保存;
            this.btnExport.Name = "btnExport";
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnExportMultiGdb),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnExportSingleGdb)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // btnExportMultiGdb
            // 
            this.btnExportMultiGdb.Caption = "导出为多个矢量文件";
            this.btnExportMultiGdb.Id = 11;
            this.btnExportMultiGdb.Name = "btnExportMultiGdb";
            // 
            // btnExportSingleGdb
            // 
            this.btnExportSingleGdb.Caption = "导出为一个矢量文件";
            this.btnExportSingleGdb.Id = 10;
            this.btnExportSingleGdb.Name = "btnExportSingleGdb";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(887, 31);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 395);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(887, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 31);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 364);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(887, 31);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 364);
            // 
            // barCheckItem1
            // 
            this.barCheckItem1.Caption = "c";
            this.barCheckItem1.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.barCheckItem1.Id = 13;
            this.barCheckItem1.Name = "barCheckItem1";
            // 
            // barEditItem1
            // 
            this.barEditItem1.Caption = "barEditItem1";
            this.barEditItem1.Edit = this.repositoryItemTextEdit1;
            this.barEditItem1.Id = 14;
            this.barEditItem1.Name = "barEditItem1";
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.AutoHeight = false;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // barEditItem2
            // 
            this.barEditItem2.Caption = "barEditItem2";
            this.barEditItem2.Edit = this.repositoryItemCheckedComboBoxEdit1;
            this.barEditItem2.EditValue = "GDB";
            this.barEditItem2.Id = 16;
            this.barEditItem2.Name = "barEditItem2";
            this.barEditItem2.Size = new System.Drawing.Size(80, 0);
            // 
            // repositoryItemCheckedComboBoxEdit1
            // 
            this.repositoryItemCheckedComboBoxEdit1.AutoHeight = false;
            this.repositoryItemCheckedComboBoxEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemCheckedComboBoxEdit1.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(null, "mdb"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem(null, "GDB")});
            this.repositoryItemCheckedComboBoxEdit1.Name = "repositoryItemCheckedComboBoxEdit1";
            this.repositoryItemCheckedComboBoxEdit1.SelectAllItemVisible = false;
            // 
            // barEditItem3
            // 
            this.barEditItem3.Caption = "barEditItem3";
            this.barEditItem3.Edit = this.repositoryItemButtonEdit1;
            this.barEditItem3.Id = 17;
            this.barEditItem3.Name = "barEditItem3";
            // 
            // repositoryItemButtonEdit1
            // 
            this.repositoryItemButtonEdit1.AutoHeight = false;
            this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            // 
            // repcbxResultType
            // 
            this.repcbxResultType.AllowMultiSelect = true;
            this.repcbxResultType.AutoHeight = false;
            this.repcbxResultType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repcbxResultType.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("Error", "错误", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("Warming", "警告", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("Message", "提示", System.Windows.Forms.CheckState.Checked)});
            this.repcbxResultType.Name = "repcbxResultType";
            // 
            // repositoryItemCheckEdit2
            // 
            this.repositoryItemCheckEdit2.AutoHeight = false;
            this.repositoryItemCheckEdit2.Caption = "导出为单个文件";
            this.repositoryItemCheckEdit2.GlyphAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.repositoryItemCheckEdit2.Name = "repositoryItemCheckEdit2";
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(0, 31);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.MenuManager = this.barManager1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1,
            this.repositoryItemProgressBar1});
            this.gridControl1.Size = new System.Drawing.Size(887, 364);
            this.gridControl1.TabIndex = 4;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colTaskName,
            this.colDataName,
            this.colErrorCount,
            this.colWarmingCount,
            this.colFatalCount,
            this.colMessageCount,
            this.colIsExport,
            this.colProgress,
            this.colUsedTime});
            this.gridView1.FixedLineWidth = 3;
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView1.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // colTaskName
            // 
            this.colTaskName.Caption = "任务";
            this.colTaskName.FieldName = "TaskName";
            this.colTaskName.Name = "colTaskName";
            this.colTaskName.OptionsColumn.AllowEdit = false;
            this.colTaskName.Visible = true;
            this.colTaskName.VisibleIndex = 0;
            // 
            // colDataName
            // 
            this.colDataName.Caption = "检查数据";
            this.colDataName.FieldName = "ObjectName";
            this.colDataName.Name = "colDataName";
            this.colDataName.OptionsColumn.AllowEdit = false;
            this.colDataName.Visible = true;
            this.colDataName.VisibleIndex = 1;
            // 
            // colErrorCount
            // 
            this.colErrorCount.AppearanceCell.Options.UseTextOptions = true;
            this.colErrorCount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colErrorCount.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colErrorCount.AppearanceHeader.Options.UseTextOptions = true;
            this.colErrorCount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colErrorCount.Caption = "错误数";
            this.colErrorCount.FieldName = "ErrorCount";
            this.colErrorCount.Name = "colErrorCount";
            this.colErrorCount.OptionsColumn.AllowEdit = false;
            this.colErrorCount.Visible = true;
            this.colErrorCount.VisibleIndex = 2;
            // 
            // colWarmingCount
            // 
            this.colWarmingCount.AppearanceCell.Options.UseTextOptions = true;
            this.colWarmingCount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colWarmingCount.AppearanceHeader.Options.UseTextOptions = true;
            this.colWarmingCount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colWarmingCount.Caption = "警告数";
            this.colWarmingCount.FieldName = "WarmingCount";
            this.colWarmingCount.Name = "colWarmingCount";
            this.colWarmingCount.OptionsColumn.AllowEdit = false;
            this.colWarmingCount.Visible = true;
            this.colWarmingCount.VisibleIndex = 3;
            // 
            // colFatalCount
            // 
            this.colFatalCount.AppearanceCell.Options.UseTextOptions = true;
            this.colFatalCount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colFatalCount.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colFatalCount.AppearanceHeader.Options.UseTextOptions = true;
            this.colFatalCount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colFatalCount.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.colFatalCount.Caption = "异常数";
            this.colFatalCount.FieldName = "FatalCount";
            this.colFatalCount.Name = "colFatalCount";
            this.colFatalCount.Visible = true;
            this.colFatalCount.VisibleIndex = 4;
            // 
            // colMessageCount
            // 
            this.colMessageCount.AppearanceCell.Options.UseTextOptions = true;
            this.colMessageCount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colMessageCount.AppearanceHeader.Options.UseTextOptions = true;
            this.colMessageCount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colMessageCount.Caption = "消息数";
            this.colMessageCount.FieldName = "MessageCount";
            this.colMessageCount.Name = "colMessageCount";
            this.colMessageCount.OptionsColumn.AllowEdit = false;
            this.colMessageCount.Visible = true;
            this.colMessageCount.VisibleIndex = 5;
            // 
            // colIsExport
            // 
            this.colIsExport.AppearanceCell.Options.UseTextOptions = true;
            this.colIsExport.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colIsExport.AppearanceHeader.Options.UseTextOptions = true;
            this.colIsExport.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colIsExport.Caption = "是否导出";
            this.colIsExport.ColumnEdit = this.repositoryItemCheckEdit1;
            this.colIsExport.FieldName = "IsExport";
            this.colIsExport.Name = "colIsExport";
            this.colIsExport.Visible = true;
            this.colIsExport.VisibleIndex = 6;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // colProgress
            // 
            this.colProgress.AppearanceCell.Options.UseTextOptions = true;
            this.colProgress.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colProgress.AppearanceHeader.Options.UseTextOptions = true;
            this.colProgress.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colProgress.Caption = "进度";
            this.colProgress.ColumnEdit = this.repositoryItemProgressBar1;
            this.colProgress.FieldName = "Progress";
            this.colProgress.Name = "colProgress";
            this.colProgress.OptionsColumn.AllowEdit = false;
            this.colProgress.Visible = true;
            this.colProgress.VisibleIndex = 7;
            // 
            // repositoryItemProgressBar1
            // 
            this.repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
            this.repositoryItemProgressBar1.ShowTitle = true;
            // 
            // colUsedTime
            // 
            this.colUsedTime.AppearanceCell.Options.UseTextOptions = true;
            this.colUsedTime.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colUsedTime.AppearanceHeader.Options.UseTextOptions = true;
            this.colUsedTime.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colUsedTime.Caption = "已用时";
            this.colUsedTime.FieldName = "UsedTime";
            this.colUsedTime.MinWidth = 22;
            this.colUsedTime.Name = "colUsedTime";
            this.colUsedTime.Width = 94;
            // 
            // btnExportAll
            // 
            this.btnExportAll.Caption = "导出结果";
            this.btnExportAll.Id = 22;
            this.btnExportAll.ImageOptions.SvgImage = global::DRAMELIO.Frame.Exporter.Properties.Resources.文件保存;
            this.btnExportAll.Name = "btnExportAll";
            this.btnExportAll.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.btnExportAll.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // UcExportResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UcExportResult";
            this.Size = new System.Drawing.Size(887, 395);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckedComboBoxEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repcbxResultType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private BarManager barManager1;
        private Bar bar1;
        private RepositoryItemCheckedComboBoxEdit repcbxResultType;

        private BarButtonItem btnExport;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn colTaskName;
        private DevExpress.XtraGrid.Columns.GridColumn colDataName;
        private DevExpress.XtraGrid.Columns.GridColumn colErrorCount;
        private DevExpress.XtraGrid.Columns.GridColumn colWarmingCount;
        private DevExpress.XtraGrid.Columns.GridColumn colMessageCount;
        private DevExpress.XtraGrid.Columns.GridColumn colIsExport;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn colProgress;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar1;
        private DevExpress.XtraGrid.Columns.GridColumn colUsedTime;
        private BarCheckItem cbxError;
        private BarStaticItem barStaticItem1;
        private BarCheckItem cbxWarming;
        private BarCheckItem cbxMessage;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit2;
        private PopupMenu popupMenu1;

        private BarButtonItem btnExportMultiGdb;
        private BarButtonItem btnExportSingleGdb;
        private BarEditItem btnEditFileFormat;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private BarCheckItem barCheckItem1;
        private BarEditItem barEditItem1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private BarEditItem barEditItem2;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit1;
        private BarEditItem barEditItem3;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private BarCheckItem cbFilterByWhiteRoster;
        private DevExpress.XtraGrid.Columns.GridColumn colFatalCount;
        private BarCheckItem cbxFatal;
        private BarButtonItem btnExportAll;
    }
}
