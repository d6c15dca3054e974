namespace DRAMELIO.Frame.Task
{
    partial class UcTaskList
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridTask = new DevExpress.XtraGrid.GridControl();
            this.winViewTask = new DevExpress.XtraGrid.Views.WinExplorer.WinExplorerView();
            this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colImage = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colGroupName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.btnEditTask = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeleteTask = new DevExpress.XtraBars.BarButtonItem();
            this.btnOpenTask = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeleteAllTask = new DevExpress.XtraBars.BarButtonItem();
            this.popupTask = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridTask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.winViewTask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupTask)).BeginInit();
            this.SuspendLayout();
            // 
            // gridTask
            // 
            this.gridTask.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridTask.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridTask.Location = new System.Drawing.Point(0, 0);
            this.gridTask.MainView = this.winViewTask;
            this.gridTask.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridTask.Name = "gridTask";
            this.gridTask.ShowOnlyPredefinedDetails = true;
            this.gridTask.Size = new System.Drawing.Size(734, 424);
            this.gridTask.TabIndex = 2;
            this.gridTask.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.winViewTask});
            // 
            // winViewTask
            // 
            this.winViewTask.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.winViewTask.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colName,
            this.colImage,
            this.colGroupName});
            this.winViewTask.ColumnSet.DescriptionColumn = this.colName;
            this.winViewTask.ColumnSet.ExtraLargeImageColumn = this.colImage;
            this.winViewTask.ColumnSet.GroupColumn = this.colGroupName;
            this.winViewTask.ColumnSet.LargeImageColumn = this.colImage;
            this.winViewTask.ColumnSet.LargeImageIndexColumn = this.colImage;
            this.winViewTask.ColumnSet.MediumImageColumn = this.colImage;
            this.winViewTask.ColumnSet.SmallImageColumn = this.colImage;
            this.winViewTask.ColumnSet.SmallImageIndexColumn = this.colImage;
            this.winViewTask.ColumnSet.TextColumn = this.colName;
            this.winViewTask.GridControl = this.gridTask;
            this.winViewTask.GroupCount = 1;
            this.winViewTask.Name = "winViewTask";
            this.winViewTask.OptionsBehavior.Editable = false;
            this.winViewTask.OptionsFind.FindNullPrompt = "输入任务名称...";
            this.winViewTask.OptionsFind.ShowClearButton = false;
            this.winViewTask.OptionsFind.ShowCloseButton = false;
            this.winViewTask.OptionsFind.ShowFindButton = false;
            this.winViewTask.OptionsView.Style = DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Medium;
            this.winViewTask.OptionsViewStyles.Medium.ItemWidth = 150;
            this.winViewTask.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colGroupName, DevExpress.Data.ColumnSortOrder.Ascending)});
            // 
            // colName
            // 
            this.colName.Caption = "名称";
            this.colName.FieldName = "Name";
            this.colName.MinWidth = 100;
            this.colName.Name = "colName";
            this.colName.OptionsColumn.AllowEdit = false;
            this.colName.Visible = true;
            this.colName.VisibleIndex = 0;
            this.colName.Width = 120;
            // 
            // colImage
            // 
            this.colImage.Caption = "图片";
            this.colImage.FieldName = "Image";
            this.colImage.MinWidth = 22;
            this.colImage.Name = "colImage";
            this.colImage.Visible = true;
            this.colImage.VisibleIndex = 0;
            this.colImage.Width = 82;
            // 
            // colGroupName
            // 
            this.colGroupName.Caption = "分组";
            this.colGroupName.FieldName = "GroupName";
            this.colGroupName.FieldNameSortGroup = "GroupIndex";
            this.colGroupName.MinWidth = 22;
            this.colGroupName.Name = "colGroupName";
            this.colGroupName.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridColumnSummaryItem(DevExpress.Data.SummaryItemType.Count)});
            this.colGroupName.Visible = true;
            this.colGroupName.VisibleIndex = 1;
            this.colGroupName.Width = 82;
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnEditTask,
            this.btnDeleteTask,
            this.btnOpenTask,
            this.btnDeleteAllTask});
            this.barManager1.MaxItemId = 7;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlTop.Size = new System.Drawing.Size(734, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 424);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlBottom.Size = new System.Drawing.Size(734, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 424);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(734, 0);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 424);
            // 
            // btnEditTask
            // 
            this.btnEditTask.Caption = "编辑任务";
            this.btnEditTask.Id = 2;
            this.btnEditTask.ImageOptions.SvgImage = global::DRAMELIO.Frame.Task.Properties.Resources.编辑;
            this.btnEditTask.Name = "btnEditTask";
            // 
            // btnDeleteTask
            // 
            this.btnDeleteTask.Caption = "删除任务";
            this.btnDeleteTask.Id = 3;
            this.btnDeleteTask.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.btnDeleteTask.ImageOptions.SvgImage = global::DRAMELIO.Frame.Task.Properties.Resources.删除;
            this.btnDeleteTask.Name = "btnDeleteTask";
            // 
            // btnOpenTask
            // 
            this.btnOpenTask.Caption = "打开任务";
            this.btnOpenTask.Id = 5;
            this.btnOpenTask.ImageOptions.SvgImage = global::DRAMELIO.Frame.Task.Properties.Resources.打开;
            this.btnOpenTask.Name = "btnOpenTask";
            // 
            // btnDeleteAllTask
            // 
            this.btnDeleteAllTask.Caption = "删除所有任务";
            this.btnDeleteAllTask.Id = 6;
            this.btnDeleteAllTask.ImageOptions.SvgImage = global::DRAMELIO.Frame.Task.Properties.Resources.清空;
            this.btnDeleteAllTask.Name = "btnDeleteAllTask";
            // 
            // popupTask
            // 
            this.popupTask.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnOpenTask),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEditTask),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteTask, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteAllTask)});
            this.popupTask.Manager = this.barManager1;
            this.popupTask.Name = "popupTask";
            // 
            // UcTaskList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridTask);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "UcTaskList";
            this.Size = new System.Drawing.Size(734, 424);
            ((System.ComponentModel.ISupportInitialize)(this.gridTask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.winViewTask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupTask)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraGrid.GridControl gridTask;
        private DevExpress.XtraGrid.Views.WinExplorer.WinExplorerView winViewTask;
        private DevExpress.XtraGrid.Columns.GridColumn colName;
        private DevExpress.XtraGrid.Columns.GridColumn colImage;
        private DevExpress.XtraGrid.Columns.GridColumn colGroupName;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem btnEditTask;
        private DevExpress.XtraBars.BarButtonItem btnDeleteTask;
        private DevExpress.XtraBars.PopupMenu popupTask;
        private DevExpress.XtraBars.BarButtonItem btnOpenTask;
        private DevExpress.XtraBars.BarButtonItem btnDeleteAllTask;
    }
}
