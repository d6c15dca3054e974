/*
 * Shows the check tasks of the current project type as an explorer-style grid grouped by how long
 * ago each task was edited, and offers a right-click menu to open, edit, delete or clear tasks.
 * Loading the control and every successful edit or delete call RefreshTask, which rebuilds the
 * grid's data source from TaskManager. Deleting a task also deletes its data rows through
 * DataManager and its results through ResultManager. Opening a task sets the host form's
 * DialogResult to OK and raises TaskOpenedEvent with the chosen CheckTask, so the host does the
 * actual opening.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Controls;
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.EventArgs;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Data;
using DRAMELIO.Frame.UI;
using DRAMELIO.RT.Task.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DRAMELIO.RT.Task
{
    public class UcTaskList : XtraUserControl
    {
        
        #region 构造函数
        /// <summary>
        /// Handlers are wired here rather than in the designer code, so each one is attached once
        /// per control instance.
        /// </summary>
        public UcTaskList()
        {
            InitializeComponent();
            // GetTaskImage reads this style, so with Medium every task row gets the 48px icon.
            winViewTask.OptionsView.Style = DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Medium;
            // Load runs the first RefreshTask, so the grid is empty until the control is loaded.
            Load += UcTask_Load;
            winViewTask.ItemDoubleClick += WinViewTask_ItemDoubleClick;
            winViewTask.ItemClick += WinViewTask_ItemClick;
            btnOpenTask.ItemClick += BtnOpenTask_ItemClick;
            btnEditTask.ItemClick += BtnEditTask_ItemClick;
            btnDeleteTask.ItemClick += BtnDeleteTask_ItemClick;
            btnDeleteAllTask.ItemClick += BtnDeleteAllTask_ItemClick;
        }
        #endregion

        #region 事件

        /// <summary>
        /// Subscribers receive the CheckTask and the mouse info of the double-click, or null for
        /// mouse info when the task is opened from the menu.
        /// </summary>
        public delegate void TaskOpenedEventRequest(object sender, TaskOpenedEventArgs e);
        public event TaskOpenedEventRequest TaskOpenedEvent;
        #endregion

        #region 界面初始化
        private void UcTask_Load(object sender, EventArgs e)
        {
            RefreshTask();
        }

        /// <summary>
        /// 改变组件ParentForm
        /// </summary>
        /// <param name="e"></param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            // The handler attaches to whichever form hosts the control at this moment.
            var findForm = FindForm();
            if (findForm != null)
            {
                findForm.Shown += Form_Shown;
            }
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // The find panel exists only if RefreshTask has shown it, which needs more than five
            // tasks; otherwise this does nothing.
            var findControl = gridTask.Controls.OfType<FindControl>().FirstOrDefault();
            if (findControl != null)
            {
                findControl.BackColor = SystemColors.Control;
            }
        }
        #endregion

        #region 右键菜单
        /// <summary>
        /// Only right clicks open the menu; MousePosition is in screen coordinates, which ShowPopup
        /// expects.
        /// </summary>
        private void WinViewTask_ItemClick(object sender, DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewItemClickEventArgs e)
        {
            if (e.MouseInfo.Button == MouseButtons.Right)
            {
                popupTask.ShowPopup(MousePosition);
            }
        }

        #region 事件
        /// <summary>
        /// 打开任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOpenTask_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The menu commands act on the focused item, which is the one last clicked; with
                // no valid focus GetRow returns no CheckTask and nothing happens.
                var row = winViewTask.GetRow(winViewTask.FocusedRowHandle);
                var task = row as CheckTask;
                if (task != null)
                {
                    if (ParentForm != null)
                    {
                        ParentForm.DialogResult = DialogResult.OK;
                    }
                    // The event is raised after a modal host dialog closes (setting its result
                    // closes it), so handlers run without the list dialog open; a main window
                    // that embeds the list stays open.
                    TaskOpenedEvent?.Invoke(sender, new TaskOpenedEventArgs(task, null));
                }
            }
            catch(Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("打开任务异常", ex);
            }
        }

        private void WinViewTask_ItemDoubleClick(object sender, DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewItemDoubleClickEventArgs e)
        {
            try
            {
                // The row key is the bound CheckTask object itself, so a failed cast means the
                // item is not a task row.
                var row = e.ItemInfo.Row;
                var rowKey = row.RowKey;
                var task = rowKey as CheckTask;

                if (task == null)
                    return;

                // Without a host form the double-click does nothing, including the missing-path
                // check below.
                if (ParentForm == null)
                    return;

                // 查询并处理不存在的数据
                var dm = new DataManager();
                // A data row counts as missing only when its Path is neither an existing directory
                // nor an existing file.
                var objects = dm.GetList(s => s.TaskId == task.Id);

                var deleteObjs = new List<CheckObject>();

                foreach (var obj in objects)
                {
                    if (!Directory.Exists(obj.Path) && !File.Exists(obj.Path))
                    {
                        deleteObjs.Add(obj);
                    }
                }

                if(deleteObjs.Count > 0)
                {
                    var result = XtraMessageBox.Show($"{deleteObjs.Count}个数据不存在，是否删除数据？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if( result == DialogResult.Yes)
                    {
                        // The grid is refreshed only if every removal succeeded; the task is
                        // opened below whether or not the user chose to delete.
                        if(DeleteDataOpinion(deleteObjs))
                        {
                            RefreshTask();
                        }
                    }
                }

                if (ParentForm != null)
                {
                    ParentForm.DialogResult = DialogResult.OK;
                }

                // 启动任务
                TaskOpenedEvent?.Invoke(this, new TaskOpenedEventArgs(task, e.MouseInfo));
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("启动任务异常", ex);
            }
        }

        /// <summary>
        /// Returns true only when the task row, its data rows and its results were all reported
        /// deleted; one failure makes the whole result false.
        /// </summary>
        private bool DeleteTaskDataOpinion(CheckTask checkTask)
        {
            var b1 = new TaskManager().DeleteById(checkTask.Id);
            var b2 = new DataManager().Delete(s => s.TaskId == checkTask.Id);
            var b3 = new ResultManager().Delete(s => s.TaskId == checkTask.Id);

            if (b1 && b2 && b3)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes each data row and then its results; it stops at the first data row that fails to
        /// delete, so earlier rows stay deleted and later ones are untouched.
        /// </summary>
        private bool DeleteDataOpinion(List<CheckObject> checkObjects)
        {
            foreach(var checkObject in checkObjects)
            {
                var b1 = new DataManager().DeleteById(checkObject.Id);
                // A data row without opinions deletes no result, which is no failure.
                new ResultManager().Delete(s => s.ObjectId == checkObject.Id);
               
                if(!b1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 编辑任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEditTask_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var row = winViewTask.GetRow(winViewTask.FocusedRowHandle);
                var task = row as CheckTask;
                // The edit form is modal and sized to the UcNewTask control it hosts, and the list
                // reloads only when that dialog returns OK.
                if (task != null)
                {
                    // 打开界面
                    var form = new XtraForm()
                    {
                        StartPosition = FormStartPosition.CenterParent,
                        MinimizeBox = false,
                        MaximizeBox = false,
                        Text = "编辑任务",
                        Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath)
                    };
                    var ucTask = new UcNewTask(task);
                    ucTask.Dock = DockStyle.Fill;
                    form.Size = ucTask.Size;
                    form.Controls.Add(ucTask);

                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        RefreshTask();
                    }
                    ucTask.Dispose();

                    form.Close();
                    form.Dispose();

                    GC.Collect(0);
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("编辑任务异常", ex);
            }
        }

        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDeleteTask_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var row = winViewTask.GetRow(winViewTask.FocusedRowHandle);
                var task = row as CheckTask;
                if (task != null)
                {
                    // 删除任务
                    var result =  XtraMessageBoxEx.ShowQuestion("确定删除任务吗？", "确定", "取消", null);

                    // A declined confirmation leaves all data untouched.
                    if (!result) return;

                    var b1 = new TaskManager().DeleteById(task.Id);
                    var b2 = new DataManager().Delete(s => s.TaskId == task.Id);
                    var b3 = new ResultManager().Delete(s => s.TaskId == task.Id);

                    // Only the task deletion decides whether the action is logged and the list
                    // reloaded; the data and result deletions are not checked.
                    if (b1)
                    {
                        LogHelper.Info("删除了检查任务" + task.Name + "（" + task.Id + "）", "Info");
                        RefreshTask();
                    }
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("删除任务异常", ex);
            }
        }

        private void BtnDeleteAllTask_ItemClick(object sender, ItemClickEventArgs e)
        {
            var result = XtraMessageBoxEx.ShowQuestion("确定清空所有任务及相关意见?", "确定", "取消", null);
            if (!result)
                return;

            try
            {
                // GetList without a filter returns tasks of every project type, so this clears
                // more than the list shows, since RefreshTask shows only the current
                // AppInfo.ProjectType.
                var tasks = new TaskManager().GetList();
                foreach (var task in tasks)
                {
                    var b1 = new TaskManager().DeleteById(task.Id);
                    var b2 = new DataManager().Delete(s => s.TaskId == task.Id);
                    var b3 = new ResultManager().Delete(s => s.TaskId == task.Id);

                    // As with single deletion, logging depends only on the task row; RefreshTask
                    // runs once after the loop, even when some deletions failed.
                    if (b1)
                    {
                        LogHelper.Info("删除了检查任务" + task.Name + "（" + task.Id + "）", "Info");
                    }
                }
                RefreshTask();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("删除任务异常", ex);
            }
        }
        #endregion

        #endregion
        #region 方法
        /// <summary>
        /// 刷新任务显示
        /// </summary>
        public void RefreshTask()
        {
            // The image is chosen once per refresh from the view style and shared by every task
            // row.
            var taskImage = GetTaskImage();

            var data = new TaskManager().GetList(s=>s.TaskType == AppInfo.ProjectType);
            foreach(var d in data)
            {
                // The edit time, converted through ObjToDate, picks the group; element 0 is the
                // sort key and element 1 the shown caption.
                var x = GetGroupName(d.ObjToDate(d.EditTime));
                d.GroupIndex = x[0];
                d.GroupName = x[1];

                d.Image = taskImage;
            }
            gridTask.DataSource = data;

            // The find panel is shown only for lists of more than five tasks; this code never
            // hides it again when a later refresh returns fewer.
            if (data.Count > 5)
            {
                winViewTask.ShowFindPanel();
            }
        }

        /// <summary>
        /// Age is counted in whole elapsed 24-hour spans, not calendar days. For example, an edit
        /// 30 hours ago gives Days = 1 and so "2"/"昨天", 10 days ago gives "4"/"上周", and 20 days
        /// gives "5"/"以前".
        /// </summary>
        private List<string> GetGroupName(DateTime createTime)
        {
            // A future edit time gives a negative span; anything from -1 day down falls through to
            // "5"/"以前", while less than one day ahead truncates to 0 and counts as today.
            var day = DateTime.Now.Subtract(createTime).Days;
            switch (day)
            {
                case 0:
                    return new List<string> { "1", "今天" };
                case 1:
                    return new List<string> { "2", "昨天" };
                default:
                    break;
            }
            // Days 2 to 7 form group 3 and days 8 to 14 group 4; cases 0 and 1 have already
            // returned above.
            if (day > 1 && day <= 7)
            {
                return new List<string> { "3", "本周" };
            }
            else if (day > 7 && day <= 14)
            {
                return new List<string> { "4", "上周" };
            }
            return new List<string> { "5", "以前" };
        }

        
        /// <summary>
        /// The icon size follows the view style so each style gets a picture at its own size; an
        /// unlisted style falls back to 96px.
        /// </summary>
        private Image GetTaskImage()
        {
            switch (winViewTask.OptionsView.Style)
            {
                case DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Small:
                case DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.List:
                    return Resources.任务_16px;
                case DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Medium:
                case DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Tiles:
                case DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Content:
                    return Resources.任务_48px;
                case DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Large:
                    return Resources.任务_96px;
                case DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.ExtraLarge:
                    return Resources.任务_256px;
                default:
                    return Resources.任务_96px;

            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Holds the bar manager and popup menu, which Dispose releases together with this control.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcTaskList));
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
            ((ISupportInitialize)(this.gridTask)).BeginInit();
            ((ISupportInitialize)(this.winViewTask)).BeginInit();
            ((ISupportInitialize)(this.barManager1)).BeginInit();
            ((ISupportInitialize)(this.popupTask)).BeginInit();
            this.SuspendLayout();
            // 
            // gridTask
            // 
            this.gridTask.Dock = DockStyle.Fill;
            this.gridTask.EmbeddedNavigator.Margin = new Padding(3, 2, 3, 2);
            this.gridTask.Location = new Point(0, 0);
            this.gridTask.MainView = this.winViewTask;
            this.gridTask.Margin = new Padding(3, 2, 3, 2);
            this.gridTask.Name = "gridTask";
            this.gridTask.ShowOnlyPredefinedDetails = true;
            this.gridTask.Size = new Size(734, 424);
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
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colGroupName, DevExpress.Data.ColumnSortOrder.Descending)});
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
            this.barDockControlTop.Dock = DockStyle.Top;
            this.barDockControlTop.Location = new Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new Padding(3, 2, 3, 2);
            this.barDockControlTop.Size = new Size(734, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = DockStyle.Bottom;
            this.barDockControlBottom.Location = new Point(0, 424);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new Padding(3, 2, 3, 2);
            this.barDockControlBottom.Size = new Size(734, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = DockStyle.Left;
            this.barDockControlLeft.Location = new Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new Padding(3, 2, 3, 2);
            this.barDockControlLeft.Size = new Size(0, 424);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = DockStyle.Right;
            this.barDockControlRight.Location = new Point(734, 0);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new Padding(3, 2, 3, 2);
            this.barDockControlRight.Size = new Size(0, 424);
            // 
            // btnEditTask
            // 
            this.btnEditTask.Caption = "编辑任务";
            this.btnEditTask.Id = 2;
            this.btnEditTask.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnEditTask.ImageOptions.SvgImage")));
            this.btnEditTask.Name = "btnEditTask";
            // 
            // btnDeleteTask
            // 
            this.btnDeleteTask.Caption = "删除任务";
            this.btnDeleteTask.Id = 3;
            this.btnDeleteTask.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.False;
            this.btnDeleteTask.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnDeleteTask.ImageOptions.SvgImage")));
            this.btnDeleteTask.Name = "btnDeleteTask";
            // 
            // btnOpenTask
            // 
            this.btnOpenTask.Caption = "打开任务";
            this.btnOpenTask.Id = 5;
            this.btnOpenTask.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnOpenTask.ImageOptions.SvgImage")));
            this.btnOpenTask.Name = "btnOpenTask";
            // 
            // btnDeleteAllTask
            // 
            this.btnDeleteAllTask.Caption = "删除所有任务";
            this.btnDeleteAllTask.Id = 6;
            this.btnDeleteAllTask.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnDeleteAllTask.ImageOptions.SvgImage")));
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
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.gridTask);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new Padding(3, 2, 3, 2);
            this.Name = "UcTaskList";
            this.Size = new Size(734, 424);
            ((ISupportInitialize)(this.gridTask)).EndInit();
            ((ISupportInitialize)(this.winViewTask)).EndInit();
            ((ISupportInitialize)(this.barManager1)).EndInit();
            ((ISupportInitialize)(this.popupTask)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The grid's main view is winViewTask, whose Name column supplies item text, Image the
        /// picture, and GroupName the single grouping level sorted by GroupIndex.
        /// </summary>
        private DevExpress.XtraGrid.GridControl gridTask;
        /// <summary>
        /// Its style drives GetTaskImage, and its FocusedRowHandle decides which task the menu
        /// commands act on.
        /// </summary>
        private DevExpress.XtraGrid.Views.WinExplorer.WinExplorerView winViewTask;
        private DevExpress.XtraGrid.Columns.GridColumn colName;
        private DevExpress.XtraGrid.Columns.GridColumn colImage;
        /// <summary>
        /// Grouping sorts by the GroupIndex strings, which are single digits, so string order
        /// matches numeric order.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn colGroupName;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem btnEditTask;
        private DevExpress.XtraBars.BarButtonItem btnDeleteTask;
        /// <summary>
        /// The menu lists open, edit, delete and delete all, with a separator before delete; it is
        /// shown only from WinViewTask_ItemClick.
        /// </summary>
        private DevExpress.XtraBars.PopupMenu popupTask;
        private DevExpress.XtraBars.BarButtonItem btnOpenTask;
        private DevExpress.XtraBars.BarButtonItem btnDeleteAllTask;
    }
}
