/*
 * Shows the current project type's check tasks as explorer-style tiles, grouped by how long ago
 * each was edited, and offers open, edit, delete and delete-all through a right-click menu.
 * RefreshTask loads the tasks, stamps each with a group index, a group name and an image sized for
 * the view style, and binds them to the grid. The edit and delete actions call RefreshTask again
 * to rebind the list. Opening, by double-click or from the menu, first runs OpenTaskValidate,
 * which sets the shared openTaskValid field. Only while that field stays true does the control set
 * the parent form's DialogResult to OK and raise TaskOpenedEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Data;
using DRAMELIO.Frame.Task.Properties;
using DRAMELIO.Frame.UI;

namespace DRAMELIO.Frame.Task
{
    using DRAMELIO.Frame.Base.EventArgs;

    public partial class UcTaskList : XtraUserControl
    {
        /// <summary>
        /// Handlers receive the opened task and the mouse info of the click; the mouse info is null
        /// when the task was opened from the menu.
        /// </summary>
        public delegate void TaskOpenedEventRequest(object sender, TaskOpenedEventArgs e);

        /// <summary>
        /// Raised only after validation passes. Menu opens pass the button's sender, while
        /// double-click opens pass this control.
        /// </summary>
        public event TaskOpenedEventRequest TaskOpenedEvent;

        /// <summary>
        /// Written by OpenTaskValidate and read right after it by both open handlers. It turns
        /// false only when the user agrees to delete a task whose scheme is missing.
        /// </summary>
        private bool openTaskValid;

        public UcTaskList()
        {
            InitializeComponent();
            // GetTaskImage picks the icon size from this style, so changing it here changes which
            // image RefreshTask assigns to every task.
            winViewTask.OptionsView.Style = DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewStyle.Medium;
            // The first fill of the list happens on Load, not in the constructor.
            Load += UcTask_Load;
            winViewTask.ItemDoubleClick += WinViewTask_ItemDoubleClick;
            winViewTask.ItemClick += WinViewTask_ItemClick;
            btnOpenTask.ItemClick += BtnOpenTask_ItemClick;
            btnEditTask.ItemClick += BtnEditTask_ItemClick;
            btnDeleteTask.ItemClick += BtnDeleteTask_ItemClick;
            btnDeleteAllTask.ItemClick += BtnDeleteAllTask_ItemClick;
        }

        private void UcTask_Load(object sender, EventArgs e)
        {
            RefreshTask();
        }

        /// <summary>
        /// Each parent change that finds a form adds one more Shown handler to that form.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            var parentForm = FindForm();
            if (parentForm != null)
            {
                parentForm.Shown += Form_Shown;
            }
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // The find panel exists as a child FindControl only after ShowFindPanel has run, which
            // happens when more than five tasks were loaded; otherwise nothing is recolored.
            var findControl = gridTask.Controls.OfType<DevExpress.XtraGrid.Controls.FindControl>().FirstOrDefault();
            if (findControl != null)
                findControl.BackColor = SystemColors.Control;
        }

        private void WinViewTask_ItemClick(object sender, DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewItemClickEventArgs e)
        {
            // Only right-clicks act here. The menu's actions then work on the focused row, not on
            // the clicked item.
            if (e.MouseInfo.Button == MouseButtons.Right)
            {
                popupTask.ShowPopup(Control.MousePosition);
            }
        }

        private void BtnOpenTask_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // With no focused task row, the cast yields null and the handler does nothing.
                var row = winViewTask.GetRow(winViewTask.FocusedRowHandle);
                var checkTask = row as CheckTask;
                if (checkTask != null)
                {
                    OpenTaskValidate(checkTask);
                    if (!openTaskValid) return;

                    // When the parent form is shown modally, setting DialogResult closes it with
                    // OK before the event is raised.
                    if (ParentForm != null)
                    {
                        ParentForm.DialogResult = DialogResult.OK;
                    }

                    TaskOpenedEvent?.Invoke(sender, new TaskOpenedEventArgs(checkTask, (MouseEventArgs)null));
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("打开任务异常", ex);
            }
        }

        private void WinViewTask_ItemDoubleClick(object sender,
                                                 DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewItemDoubleClickEventArgs e)
        {
            try
            {
                // RowKey holds the bound CheckTask object itself.
                var checkTask = e.ItemInfo.Row.RowKey as CheckTask;
                if (checkTask == null) return;
                // Unlike the menu path, a double-click does nothing at all when the control has no
                // parent form.
                if (ParentForm == null) return;
                OpenTaskValidate(checkTask);
                if (!openTaskValid) return;

                if (ParentForm != null)
                {
                    ParentForm.DialogResult = DialogResult.OK;
                }

                TaskOpenedEvent?.Invoke(this, new TaskOpenedEventArgs(checkTask, e.MouseInfo));
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("启动任务异常", ex);
            }
        }

        /// <summary>
        /// Asks to delete the task when its scheme is missing from the current project's schemes,
        /// and otherwise only warns about data sources whose path is neither an existing directory
        /// nor an existing file. It never throws or returns a result; it records in openTaskValid
        /// whether the task was deleted here, and callers open the task only when it was not.
        /// </summary>
        private void OpenTaskValidate(CheckTask checkTask)
        {
            openTaskValid = true;
            var sm = new ServerSchemeManager();
            // Schemes are matched on the display name of the project type, while tasks are matched
            // on the ProjectType value itself.
            var schemes = sm.GetList(s => s.Project == AppInfo.ProjectType.GetDisplayName());
            var objects = new DataManager().GetList(s => s.TaskId == checkTask.Id);

            // All returns true on an empty list, so a project with no schemes at all treats every
            // task's scheme as missing.
            if (schemes.All(s => s.Id != checkTask.SchemeId))
            {
                if (XtraMessageBox.Show("该任务的方案不存在，是否删除此任务？", "提示", MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // The flag is cleared before deleting, so the task stays closed even if
                    // deletion fails. Answering No leaves the flag true, and the task still opens.
                    openTaskValid = false;
                    var isSucceed = DeleteTaskDataOpinion(checkTask);
                    if (isSucceed)
                    {
                        RefreshTask();
                    }
                }
            }
            else
            {
                var errorCheckObjects = new List<CheckObject>();
                foreach (var checkObject in objects)
                {
                    // A missing path only adds to the warning count; it does not block opening.
                    if ((!Directory.Exists(checkObject.Path) && !File.Exists(checkObject.Path)))
                    {
                        errorCheckObjects.Add(checkObject);
                    }
                }
                if (errorCheckObjects.Count > 0)
                {
                    XtraMessageBoxEx.ShowWarning(string.Format("数据源中有{0}个数据不存在，请在数据列表中修复！", errorCheckObjects.Count));
                }
            }
        }

        private bool DeleteTaskDataOpinion(CheckTask checkTask)
        {
            // All three deletions run before any result is checked; the method returns true only
            // when all three report success.
            var deleteByIdBool = new TaskManager().DeleteById(checkTask.Id);
            var deleteBool = new DataManager().Delete(s => s.TaskId == checkTask.Id);
            var deleteBool2 = new ResultManager().Delete(s => s.TaskId == checkTask.Id);
            if (deleteByIdBool && deleteBool && deleteBool2)
            {
                return true;
            }
            return false;
        }

        private void BtnEditTask_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                var row = winViewTask.GetRow(winViewTask.FocusedRowHandle);
                var checkTask = row as CheckTask;
                if (checkTask != null)
                {
                    var editFrm = new XtraForm
                    {
                        StartPosition = FormStartPosition.CenterParent,
                        MinimizeBox = false,
                        MaximizeBox = false,
                        Text = "编辑任务",
                        Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath)
                    };

                    var editTask = new UcNewTask(checkTask) { Dock = DockStyle.Fill };
                    // The form takes the control's designed size, since the control is docked to
                    // fill the form.
                    editFrm.Size = editTask.Size;
                    editFrm.Controls.Add(editTask);

                    // The list is rebound only when the dialog returns OK; any other result leaves
                    // it as it was.
                    if (editFrm.ShowDialog() == DialogResult.OK)
                    {
                        RefreshTask();
                    }

                    editTask.Dispose();

                    editFrm.Close();
                    editFrm.Dispose();

                    System.GC.Collect(0);
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("编辑任务异常", ex);
            }
        }

        private void BtnDeleteTask_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                var row = winViewTask.GetRow(winViewTask.FocusedRowHandle);
                var checkTask = row as CheckTask;
                if (checkTask != null)
                {
                    if (!XtraMessageBoxEx.ShowQuestion("确定删除任务吗？"))
                        return;

                    // All three deletions run, but only the task-record result decides whether the
                    // deletion is logged and the list refreshed.
                    var deleteByIdBool = new TaskManager().DeleteById(checkTask.Id);
                    var deleteBool = new DataManager().Delete(s => s.TaskId == checkTask.Id);
                    var deleteBool2 = new ResultManager().Delete(s => s.TaskId == checkTask.Id);

                    if (deleteByIdBool)
                    {
                        LogHelper.Info("删除了检查任务" + checkTask.Name + "（" + checkTask.Id + "）", "Info");
                        RefreshTask();
                    }
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("删除任务异常", ex);
            }
        }

        private void BtnDeleteAllTask_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The confirmation runs outside the try, so only exceptions from the deletions reach
            // the fatal message.
            if (!XtraMessageBoxEx.ShowQuestion("确定清空所有任务及相关意见?"))
            {
                return;
            }

            try
            {
                // This list is filtered by project type, so only the tasks that RefreshTask shows
                // are removed.
                var tasks = new TaskManager().GetList(s => s.TaskType == AppInfo.ProjectType);

                // Tasks are deleted one by one. An exception stops the remaining deletions and
                // skips the refresh, while failed deletions that don't throw still let the loop
                // continue.
                foreach (var checkTask in tasks)
                {
                    var deleteByIdBool = new TaskManager().DeleteById(checkTask.Id);
                    var deleteBool = new DataManager().Delete(s => s.TaskId == checkTask.Id);
                    var deleteBool2 = new ResultManager().Delete(s => s.TaskId == checkTask.Id);
                    if (deleteByIdBool)
                    {
                        LogHelper.Info("删除了检查任务" + checkTask.Name + "（" + checkTask.Id + "）", "Info");
                    }
                }
                RefreshTask();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("删除任务异常", ex);
            }
        }

        public void RefreshTask()
        {
            var image = GetTaskImage();
            var items = new TaskManager().GetList(s => s.TaskType == AppInfo.ProjectType);
            // Most recently edited tasks come first in the bound list.
            items = items.OrderByDescending(s => s.EditTime).ToList();
            foreach (var checkTask in items)
            {
                var groupInfo = GetGroupName(UtilConvert.ObjToDate(checkTask, checkTask.EditTime));
                // The grid sorts the group column by GroupIndex, so groups appear in the order
                // today, yesterday, this week, last week, earlier, not in name order.
                checkTask.GroupIndex = groupInfo[0];
                checkTask.GroupName = groupInfo[1];
                checkTask.Image = image;
            }
            // Assigning a new list replaces the whole data source, including the images and groups
            // stamped above.
            gridTask.DataSource = items;
            // The find panel is shown once there are more than five tasks, for example six, and is
            // not hidden here when the count later drops.
            if (items.Count > 5)
            {
                winViewTask.ShowFindPanel();
            }
        }

        private List<string> GetGroupName(DateTime createTime)
        {
            // Days counts whole elapsed days and drops the rest. For example, 30 hours ago gives 1
            // and lands in yesterday, while 20 hours ago gives 0 and lands in today even across
            // midnight.
            var subDay = DateTime.Now.Subtract(createTime).Days;
            switch (subDay)
            {
                case 0:
                    return new List<string> { "1", "今天" };
                case 1:
                    return new List<string> { "2", "昨天" };
            }

            // Examples: 7 days gives this week, 8 days gives last week, and 15 days gives earlier.
            // A future edit time gives a negative count and also falls through to earlier.
            if (subDay > 1 && subDay <= 7)
            {
                return new List<string> { "3", "本周" };
            }
            if (subDay > 7 && subDay <= 14)
            {
                return new List<string> { "4", "上周" };
            }
            return new List<string> { "5", "以前" };
        }

        private Image GetTaskImage()
        {
            // Small and list styles get the 16 px image, medium, tiles and content get 48 px,
            // large gets 96 px, extra large gets 256 px, and any other style falls back to 96 px.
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
    }
}
