/*
 * A user control that builds or edits a check task: the user gathers files and folders into a grid
 * of CheckObject rows, names the task, and confirms. Each way of adding data (folder picker,
 * recursive file search, drag into the grid) turns paths into CheckObjects through
 * CreateCheckObject and merges them into the grid's list through UpdateCheckObject, which drops
 * duplicates and renames clashes. On confirm, BtnOk_Click either inserts a new task with its
 * objects or rewrites an existing one, then reports success by setting the parent form's
 * DialogResult. In edit mode, rows the user removes are collected in _deleteCheckObjects so that
 * their review results can be deleted once the save succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraSplashScreen;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Base.Import;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility.Helper;
using DRAMELIO.RT.OsgData;
using DRAMELIO.Frame.Access.Manager;

namespace DRAMELIO.RT.Task
{
    public partial class UcNewTask : XtraUserControl
    {
        /// <summary>
        /// The task being created or edited. BtnOk_Click and its helpers change its Name, EditTime
        /// and, for a new task, Id and SchemeId in place, so a caller holding this reference sees
        /// the saved values after the dialog returns OK.
        /// </summary>
        public readonly CheckTask CurCheckTask;
        /// <summary>
        /// Fixed by whichever constructor ran. It selects the save path in BtnOk_Click, the button
        /// caption in Load, and whether removals are recorded in _deleteCheckObjects.
        /// </summary>
        private readonly FormType _formType;
        /// <summary>
        /// Rows removed or cleared in this session. BtnOk_Click reads it only in edit mode, after
        /// UpdateTask succeeds, to delete the review results whose ObjectId matches each entry. The
        /// list is never emptied, so a row removed twice is listed twice.
        /// </summary>
        private List<CheckObject> _deleteCheckObjects = new List<CheckObject>();

        /// <summary>
        /// New-task mode. A fresh Id is generated up front so that BtnOk_Click can stamp it on
        /// every row as TaskId before anything is stored; schemeId may be null.
        /// </summary>
        public UcNewTask(string schemeId = null)
        {
            // Guid "N" format is 32 hex digits with no hyphens.
            CurCheckTask = new CheckTask
            {
                Id = Guid.NewGuid().ToString("N"),
                SchemeId = schemeId
            };
            _formType = FormType.NewTask;
            InitializeComponent();
            Load += UcNewTask_Load;
        }

        /// <summary>
        /// Edit mode. The task must already carry an Id, because Load looks up its stored objects
        /// by TaskId and UpdateTask matches on it.
        /// </summary>
        public UcNewTask(CheckTask checkTask)
        {
            if (checkTask == null) throw new ArgumentNullException(nameof(checkTask));
            if (string.IsNullOrWhiteSpace(checkTask.Id)) throw new ArgumentNullException(nameof(checkTask.Id));

            CurCheckTask = checkTask;
            _formType = FormType.EditTask;
            InitializeComponent();
            // Handlers are wired in Load rather than here, so that the grid, view and buttons from
            // InitializeComponent are fully set up first.
            Load += UcNewTask_Load;
        }


        #region 事件
        /// <summary>
        /// Runs once when the control is first shown. It registers the grid for file drops, wires
        /// every event handler, fills the name box from the task, and in edit mode binds the grid
        /// to the task's stored objects. Any failure is reported in a fatal message labelled with
        /// the mode name.
        /// </summary>
        private void UcNewTask_Load(object sender, EventArgs e)
        {
            try
            {
                //控件初始化
                FileDropHandlerManager.SetControl(gridData);
                // The side buttons and the bar items share handlers. The handler signatures take
                // EventArgs, so the same method fits both Click and ItemClick.
                btnAddFolderEx.Click += BtnAddFolder_ItemClick;
                btnAddFileEx.Click += BtnAddFileEx_Click;
                btnRemoveEx.Click += BtnRemove_ItemClick;
                btnClear.ItemClick += BtnClear_ItemClick;
                btnClearEx.Click += BtnClear_ItemClick;
                btnOpenPath.ItemClick += BtnOpenPath_ItemClick;
                btnCopyName.ItemClick += BtnCopyName_ItemClick;
                btnCopyPath.ItemClick += BtnCopyPath_ItemClick;
                btnOk.Click += BtnOk_Click;
                btnCancel.Click += BtnCancel_Click;
                gridData.MouseClick += GridControl1_MouseClick;
                gridData.DragEnter += GridControl1_DragEnter;
                gvData.CustomDrawRowIndicator += GvDataCustomDrawRowIndicator;
                gvData.SelectionChanged += GvDataSelectionChanged;
                gvData.RowCountChanged += GvDataRowCountChanged;
                gvData.RowCellClick += GvData_RowCellClick;
                gvData.RowStyle += GvData_RowStyle;

                //赋值
                txtName.EditValue = CurCheckTask.Name;

                // Only edit mode preloads rows. A new task starts with an empty grid, and
                // DataSource stays null until UpdateCheckObject first assigns a list.
                if (_formType == FormType.EditTask)
                {
                    btnOk.Text = "保存";
                    //获取数据
                    var checkObjects = new DataManager().GetList(s => s.TaskId.Equals(CurCheckTask.Id, StringComparison.CurrentCultureIgnoreCase));
                    // UpdateCheckObject later casts this DataSource to List<CheckObject>. If
                    // GetList returns another collection type, that cast throws inside the add
                    // handlers' try blocks.
                    gridData.DataSource = checkObjects;
                }

                //主功能区按钮提示信息

                var msg = $"将文件添加到检查数据列表中，支持格式包括：\r\n <b>{AppInfo.FileFormat.DisplayName()}</b>。\r\n\r\n提示：也可将文件<b>直接拖放</b>到检查数据列表中。";
                // The tooltip text for adding files lists the supported formats from
                // AppInfo.FileFormat, so it stays in step with the extension filter used by the
                // add and drop handlers.
                btnAddFile.SuperTip.InitToolTip("添加文件(Ctrl+O)", msg);

                btnRemove.SuperTip.InitToolTip("移除选中(Delete)", "从当前检查数据列表中移除<b>选中的</b>数据对象。");
                btnClear.SuperTip.InitToolTip("清空列表(Shift+Delete)", "清空检查数据列表中的所有数据！");
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal($"{_formType.GetDisplayName()}初始化失败", exception);
            }
        }

        /// <summary>
        /// Its Display names label the mode in the load error message through GetDisplayName.
        /// </summary>
        private enum FormType
        {
            [Display(Name = "新建任务")]
            NewTask,
            [Display(Name = "编辑任务")]
            EditTask
        }

        /// <summary>
        /// Collects every grid row in view order and stamps it with the task Id. It checks that
        /// there is at least one row and a non-blank trimmed name, then saves by mode. The parent
        /// form gets DialogResult.OK only when the save reports success; on any validation or save
        /// failure the dialog stays open.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            try
            {
                var checkObjects = new List<CheckObject>();
                for (var i = 0; i < gvData.RowCount; i++)
                {
                    // Rows that are not CheckObject are skipped, so they count neither toward the
                    // one-row minimum nor toward the save.
                    if (!(gvData.GetRow(i) is CheckObject checkObject)) continue;
                    checkObject.TaskId = CurCheckTask.Id;
                    checkObjects.Add(checkObject);
                }

                if (checkObjects.Count < 1)
                {
                    XtraMessageBoxEx.ShowError("请选择需要检查数据!", true);
                    return;
                }
                // A null EditValue becomes an empty string and is trimmed, so a name of only
                // spaces fails the check below.
                var taskName = (txtName.EditValue?.ToString() ?? "").Trim();
                if (string.IsNullOrWhiteSpace(taskName))
                {
                    XtraMessageBoxEx.ShowError("任务名称不能为空!", true);
                    return;
                }

                if (_formType == FormType.NewTask)
                {
                    // CreateTask keeps the SchemeId the constructor received; without one it is
                    // stored as an empty string.
                    if (CreateTask(CurCheckTask, CurCheckTask.SchemeId ?? "", taskName, checkObjects))
                    {
                        LogHelper.Info("创建任务成功:" + CurCheckTask.Name);
                        if (ParentForm != null) ParentForm.DialogResult = DialogResult.OK;
                    }
                }
                else
                {
                    CurCheckTask.Name = taskName;
                    CurCheckTask.EditTime = DateTime.Now;

                    // Review comments of removed data are deleted only after the task itself is
                    // updated. If the user declines, the method returns and nothing is saved.
                    if (_deleteCheckObjects != null && _deleteCheckObjects.Count > 0)
                    {
                        // The message names the first removed row and the total. For example,
                        // three removals read as the first name plus a count of 3, while exactly
                        // one removal uses the shorter singular text below.
                        var msg = $"保存任务将删除'{_deleteCheckObjects[0].Name}'等{_deleteCheckObjects.Count}个数据的检查意见，是否继续？";
                        if (_deleteCheckObjects.Count == 1)
                        {
                            msg = $"保存任务将删除'{_deleteCheckObjects[0].Name}'的检查意见，是否继续？";
                        }
                        if (!XtraMessageBoxEx.ShowQuestion(msg))
                        {
                            return;
                        }
                    }


                    // UpdateTask returns false only on a name clash. In that case the review
                    // results are kept and _deleteCheckObjects is left intact for a retry.
                    if (UpdateTask(CurCheckTask, checkObjects))
                    {
                        if (_deleteCheckObjects != null && _deleteCheckObjects.Count > 0)
                        {
                            var resultManager = new ResultManager();
                            foreach (var deleteCheckObject in _deleteCheckObjects)
                            {
                                // Results are removed per object Id. Those Ids were generated by
                                // CreateCheckObject or loaded from storage, so only results tied
                                // to the removed rows go.
                                resultManager.Delete(s => s.ObjectId == deleteCheckObject.Id);
                            }
                        }
                        LogHelper.Info("保存任务成功:" + CurCheckTask.Name);
                        if (ParentForm != null) ParentForm.DialogResult = DialogResult.OK;
                    }
                }
            }
            catch (Exception exception)
            {
                // The button text, either the new or save caption, names the failed action in the
                // message.
                XtraMessageBoxEx.ShowFatal($"{btnOk.Text}任务失败", exception);
            }
        }

        /// <summary>
        /// Fills in the task fields, then refuses a name already used by any stored task, compared
        /// case-insensitively. If the user chooses to open the existing task, curCheckTask takes
        /// over that task's Id, Name, EditTime and SchemeId and true is returned without inserting
        /// anything. The grid rows, already stamped with the discarded Id, are not stored in that
        /// case.
        /// </summary>
        private bool CreateTask(CheckTask curCheckTask, string schemeId, string taskName, List<CheckObject> checkObjects)
        {
            curCheckTask.Name = taskName;
            curCheckTask.SchemeId = schemeId;
            curCheckTask.EditTime = DateTime.Now;
            // The task type comes from the application's project type, so tasks made here are
            // tagged with the running product's type.
            curCheckTask.TaskType = AppInfo.ProjectType;
            //判断重名
            var tasks =
                new TaskManager().GetList(
                    s => s.Name.Equals(curCheckTask.Name, StringComparison.CurrentCultureIgnoreCase));
            if (tasks != null && tasks.Count > 0)
            {
                if (XtraMessageBoxEx.ShowQuestion($"任务'{curCheckTask.Name}'已存在！是否打开？"))
                {
                    curCheckTask.Id = tasks[0].Id;
                    curCheckTask.Name = tasks[0].Name;
                    curCheckTask.EditTime = tasks[0].EditTime;
                    curCheckTask.SchemeId = tasks[0].SchemeId;
                    return true;
                }
                XtraMessageBoxEx.ShowError($"已存在名称为'{curCheckTask.Name}'的任务，请重新命名！", true);
                return false;
            }
            var taskT = new TaskManager().Insert(curCheckTask);
            var taskD = new DataManager().Insert(checkObjects);
            // The non-short-circuit & means both inserts always run, and the result is true only
            // if both report success.
            return taskT & taskD;
        }

        /// <summary>
        /// Saves an edited task. It first rejects a name that another task (a different Id) already
        /// uses. It then updates the task row and replaces its objects wholesale: every stored
        /// object with this TaskId is deleted and each current grid row is inserted again. Rows the
        /// user kept therefore keep their Ids, while removed rows simply are not reinserted.
        /// </summary>
        private bool UpdateTask(CheckTask checkTask, List<CheckObject> checkObjects)
        {
            var tasks = new TaskManager().GetList(
                s => s.Name.Equals(checkTask.Name, StringComparison.CurrentCultureIgnoreCase) &&
                     !s.Id.Equals(checkTask.Id, StringComparison.CurrentCultureIgnoreCase));
            if (tasks != null && tasks.Count > 0)
            {
                XtraMessageBoxEx.ShowError($"已存在名称为'{checkTask.Name}'的任务，请重新命名！", true);
                return false;
            }
            new TaskManager().Update(checkTask);
            //更新Data
            var checkObjectsDb = new DataManager().GetList(s => s.TaskId == checkTask.Id);
            var checkObjectsNew = checkObjects;
            foreach (var c in checkObjectsDb)
            {
                new DataManager().DeleteById(c.Id);
            }
            foreach (var c in checkObjectsNew)
            {
                new DataManager().Insert(c);
            }

            return true;
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal parent form closes it. With no parent form, the
            // button does nothing.
            if (ParentForm != null) ParentForm.DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// A right-click anywhere on the grid control opens the menu with the add, remove and clear
        /// items.
        /// </summary>
        private void GridControl1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                popupOnBlank.ShowPopup(MousePosition);
            }
        }
        /// <summary>
        /// A right-click on a cell opens the fuller row menu, which adds copy path, copy name and
        /// open location.
        /// </summary>
        private void GvData_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                popupOnRow.ShowPopup(MousePosition);
            }
        }

        /// <summary>
        /// Lets the user pick several folders and keeps only those that pass
        /// PageLoadUtil.VerifyPagedLODFormat. It reports the rejected ones and merges the accepted
        /// ones into the grid. Accepted folders are added even when some others were rejected.
        /// </summary>
        private void BtnAddFolder_ItemClick(object sender, EventArgs e)
        {
            try
            {
                var folderSelectDialog = new FolderSelectDialog
                {
                    Title = "请选择倾斜摄像数据",
                    Multiselect = true
                };
                if (!folderSelectDialog.ShowDialog()) return;
                var checkObjects = new List<CheckObject>();
                string[] folders = folderSelectDialog.FileNames;
                if (folders.Length < 1)
                {
                    XtraMessageBoxEx.Show("请先选择添加的osgb文件夹！");
                    return;
                }
                var errDatas = new List<string>();
                string verifylog = "";
                foreach (var temp in folderSelectDialog.FileNames)
                {
                    if (!PageLoadUtil.VerifyPagedLODFormat(temp, ref verifylog))
                    {
                        errDatas.Add(temp);
                        continue;
                    }
                    checkObjects.Add(CreateCheckObject(temp));
                }

                if (errDatas.Count > 0)
                {
                    // At most five rejected paths go into the message. For example, with 3 rejects
                    // all 3 are listed. With 5 or more, the first 5 are listed followed by an
                    // ellipsis, so exactly 5 still shows the ellipsis.
                    var msg = errDatas.Count < 5
                        ? "所选目录：<color=red>\r\n" + string.Join("\r\n", errDatas) + "\r\n</color>无法识别，目录组织不是osgb倾斜摄影数据。"
                        : "所选目录：<color=red>\r\n" + string.Join("\r\n", errDatas.GetRange(0, 5)) + "\r\n...\r\n</color>无法识别，目录组织不是osgb倾斜摄影数据。";
                    var msgDetail = "以下数据无法识别：\r\n" + string.Join("\r\n", errDatas) +
                                    "\r\n\r\n目录组织应为：\r\n--根目录\r\n----Data\r\n------子瓦片名称\r\n------子瓦片名称.osgb/子瓦片名称.obj\r\n------xxxx.osgb/xxxx.obj\r\n------...";
                    // A false answer means the second button was chosen; the full list and the
                    // expected directory layout are then shown as text.
                    if (!XtraMessageBoxEx.ShowQuestion(msg, "确定", "详情信息", null))
                    {
                        TxtHelper.ShowTxT(msgDetail, AppInfo.LogDir);
                    }
                }
                if (checkObjects.Count > 0) UpdateCheckObject(checkObjects);
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("数据添加失败", exception);
            }
        }

        /// <summary>
        /// Searches each chosen folder and all its subfolders for files whose names end with a
        /// supported extension, building one CheckObject per file. A wait form shows progress while
        /// this runs. Finding more than 20 files asks for confirmation before merging, and finding
        /// none shows a notice.
        /// </summary>
        private void BtnAddFileEx_Click(object sender, EventArgs e)
        {
            try
            {
                var folderSelectDialog = new FolderSelectDialog
                {
                    Title = "请选择文件所在目录",
                    Multiselect = true
                };

                if (!folderSelectDialog.ShowDialog()) return;

                var checkObjects = new List<CheckObject>();
                string[] folders = folderSelectDialog.FileNames;
                var ext = AppInfo.FileFormat.GetDisplayName();
                // The format display string is treated as ';'-separated wildcard patterns. For
                // example, "*.a;*.b" becomes the suffixes ".a" and ".b" after the stars are
                // removed.
                ext = ext.Replace("*", "");
                var extArr = ext.Split(';').ToList();

                SplashScreenManager.ShowForm(typeof(FrmLoading));
                SplashScreenManager.Default.SetWaitFormCaption("正在查找数据");
                SplashScreenManager.Default.SetWaitFormDescription("请稍候...... ");
                int count = folders.Length;
                int cur = 1;
                foreach (var folder in folders)
                {
                    // The query is lazy; files are actually enumerated in the while loop below.
                    // Because it runs through AsParallel without AsOrdered, the order in which
                    // files arrive is not guaranteed.
                    var files = Directory.EnumerateFiles(folder, "*.*", SearchOption.AllDirectories).AsParallel().Where(v => extArr.FindIndex(delegate(string et) { return v.EndsWith(et, StringComparison.OrdinalIgnoreCase);}) > -1);


                    // The caption shows the folder name and its position. For example, the second
                    // of three folders reads (2/3).
                    SplashScreenManager.Default.SetWaitFormCaption(string.Format("正在解析目录[{0}]({1}/{2})",Path.GetFileName(folder),cur,count));
                    SplashScreenManager.Default.SetWaitFormDescription("请稍后...");

                    var enumerator = files.GetEnumerator();
                    int counter = 0;
                    while (enumerator.MoveNext())
                    {
                        checkObjects.Add(CreateCheckObject(enumerator.Current));
                        counter++;
                        SplashScreenManager.Default.SetWaitFormDescription(string.Format("已读取{0}个数据...", counter));
                    }
                    cur++;
                }

                if (checkObjects.Count > 0)
                {
                    if (checkObjects.Count > 20 && !XtraMessageBoxEx.ShowQuestion(String.Format("共找到{0}个数据，是否添加到任务？",checkObjects.Count)))
                    {
                        return;
                    }
                    UpdateCheckObject(checkObjects);
                }
                else
                {
                    XtraMessageBoxEx.Show("所选文件夹中未找到需要加载的数据或格式暂不支持！");
                }
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("数据添加失败", exception);
            }
            finally
            {
                // Closing happens in finally, so the wait form also goes away after an early
                // return, a cancelled confirmation or an exception.
                if (SplashScreenManager.Default != null) SplashScreenManager.CloseForm();

            }

        }

        private void Args_Showing(object sender, XtraMessageShowingArgs e)
        {
            foreach (Control item in e.Form.Controls)
            {
                if (!(item is SimpleButton button) || button.DialogResult != DialogResult.Ignore) continue;
                button.Text = "详情";
                break;
            }
        }

        /// <summary>
        /// Removes the selected rows, falling back to the focused row when nothing is selected. If
        /// neither exists, it warns and stops. In edit mode the user must confirm first, and each
        /// removed CheckObject is recorded for result deletion on save.
        /// </summary>
        private void BtnRemove_ItemClick(object sender, EventArgs e)
        {
            var rows = gvData.GetSelectedRows();

            if (rows.Length < 1) gvData.SelectRow(gvData.FocusedRowHandle);
            rows = gvData.GetSelectedRows();
            if (rows.Length == 0)
            {
                XtraMessageBoxEx.ShowWarning("请先选择要移除的检查数据！");
                return;
            }

            if ( _formType == FormType.EditTask )
            {
                if (!XtraMessageBoxEx.ShowQuestion("移除检查数据将删除相应意见，是否继续？"))
                {
                    return;
                }
            }
            // Rows are deleted from the last selected handle back to the first, so each deletion
            // leaves the handles still to be processed unchanged.
            for (var i = rows.Length - 1; i >= 0; i--)
            {
                if (gvData.GetRow(rows[i]) is CheckObject checkObject)
                {
                    checkObject.TaskId = CurCheckTask.Id;
                    if (_formType == FormType.EditTask)
                    {
                        _deleteCheckObjects?.Add(checkObject);
                    }
                }
                gvData.DeleteRow(rows[i]);
            }
        }

        /// <summary>
        /// Asks before clearing. It then records every row in _deleteCheckObjects, in both modes,
        /// and unbinds the grid. A later add starts a fresh list because DataSource is null.
        /// </summary>
        private void BtnClear_ItemClick(object sender, EventArgs e)
        {
            if (gvData.RowCount < 1) return;

            if (XtraMessageBoxEx.ShowQuestion($"是否全部移除共{gvData.RowCount}个检查数据及意见？"))
            {
                for (var i = 0; i < gvData.RowCount; i++)
                {
                    if (!(gvData.GetRow(i) is CheckObject checkObject)) continue;
                    checkObject.TaskId = CurCheckTask.Id;
                    _deleteCheckObjects.Add(checkObject);
                }
                gridData.DataSource = null;
            }
        }
        /// <summary>
        /// Copies the Path of every selected CheckObject row to the clipboard, one per line.
        /// Nothing is copied and no message appears when no such row is selected.
        /// </summary>
        private void BtnCopyPath_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var rows = gvData.GetSelectedRows();
                var pathStr = new StringBuilder();
                var count = 0;
                foreach (var row in rows)
                {
                    var checkObject = gvData.GetRow(row) as CheckObject;
                    if (checkObject == null)
                    {
                        continue;
                    }
                    pathStr.AppendLine(checkObject.Path);
                    count++;
                }
                if (count > 0)
                {
                    Clipboard.SetText($"{pathStr}");
                    XtraMessageBoxEx.Show($"成功复制{count}条数据路径到粘贴板。");
                }
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("复制数据路径异常", exception);
            }
        }
        /// <summary>
        /// Same as copying paths, but copies each selected row's Name.
        /// </summary>
        private void BtnCopyName_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var rows = gvData.GetSelectedRows();
                var pathStr = new StringBuilder();
                var count = 0;
                foreach (var row in rows)
                {
                    var checkObject = gvData.GetRow(row) as CheckObject;
                    if (checkObject == null)
                    {
                        continue;
                    }
                    pathStr.AppendLine(checkObject.Name);
                    count++;
                }
                if (count > 0)
                {
                    Clipboard.SetText($"{pathStr}");
                    XtraMessageBoxEx.Show($"成功复制{count}个数据名称到粘贴板。");
                }
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("复制数据名称异常", exception);
            }
        }
        /// <summary>
        /// Opens Explorer with the focused row's item selected, and only when its path exists. It
        /// returns quietly when there is no focused data row.
        /// </summary>
        private void BtnOpenPath_ItemClick(object sender, ItemClickEventArgs e)
        {
            CheckObject checkObject;
            try
            {
                if (gvData.FocusedRowHandle >= 0)
                {
                    checkObject = gvData.GetRow(gvData.FocusedRowHandle) as CheckObject;
                    if (checkObject == null)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
                if (checkObject.Path.IsExist())
                {
                    System.Diagnostics.Process.Start("explorer", "/select,\"" + checkObject.Path);
                }
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("打开数据所在路径异常", exception);
            }
        }

        /// <summary>
        /// Paints the focused row in the selected-row appearance. HighPriority lets this win over
        /// other row appearances, such as the red text the format rule gives rows whose IsExist is
        /// false.
        /// </summary>
        private void GvData_RowStyle(object sender, RowStyleEventArgs e)
        {
            // if this is the focused row ...
            if (gvData.FocusedRowHandle == e.RowHandle)
            {
                // set the appearance to match the focused style settings
                e.Appearance.Assign(gvData.PaintAppearance.SelectedRow);
                e.HighPriority = true;
            }
        }
        /// <summary>
        /// Keeps the clear and remove items in step with the row count and fills a blank task name
        /// from the first row's Name. It also sizes the row-number column.
        /// </summary>
        private void GvDataRowCountChanged(object sender, EventArgs e)
        {
            if (gvData.RowCount > 0)
            {
                btnClear.Enabled = true;
                if (string.IsNullOrWhiteSpace((txtName.EditValue?.ToString() ?? "").Trim()))
                {
                    if (gvData.GetRow(0) is CheckObject checkObject)
                    {
                        txtName.EditValue = checkObject.Name;
                    }
                }
            }
            else
            {
                btnClear.Enabled = false;
                btnRemove.Enabled = false;
            }

            if (gvData.RowCount>5)
            {
                // The width depends on the number of digits in the row count. For example, 42 rows
                // give 2 digits × 30 = 60, and 150 rows give 3 digits × 20 = 60.
                gvData.IndicatorWidth = gvData.RowCount < 100 ? gvData.RowCount.ToString().Length * 30 : gvData.RowCount.ToString().Length * 20;
            }
            else
            {
                // -1 restores the default width. GvDataCustomDrawRowIndicator checks for it, so
                // grids with five rows or fewer show no row numbers.
                gvData.IndicatorWidth = -1;
            }
        }

        private void GvDataSelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            btnRemove.Enabled = gvData.SelectedRowsCount > 0;
        }
        private void GvDataCustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            e.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            // Only data rows (non-negative handles) get numbers, and they are 1-based: handle 0
            // shows 1.
            if (e.RowHandle >= 0 && gvData.IndicatorWidth != -1)
            {
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
            }
        }

        /// <summary>
        /// Reads the dragged paths as soon as the drag enters the grid and adds them. Files whose
        /// extension, including the dot, is not in the format list are skipped, and folders that
        /// fail verification are skipped. A path that is neither an existing file nor an existing
        /// directory passes both checks and is still passed to CreateCheckObject.
        /// </summary>
        private void GridControl1_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                // The data is read in the file-drop format, a string array of the dropped paths.
                string[] pathInput =(string[]) e.Data.GetData(DataFormats.FileDrop);
                var ext = AppInfo.FileFormat.GetDisplayName();
                ext = ext.Replace("*", "");
                var extArr = ext.Split(';').ToList();
                var checkObjects = new List<CheckObject>();
                string errLog = "";
                foreach (var temp in pathInput)
                {
                    if (File.Exists(temp) && extArr.FindIndex(et =>
                        et.Equals(Path.GetExtension(temp), StringComparison.OrdinalIgnoreCase)) < 0)
                    {
                        continue;
                    }
                    if (Directory.Exists(temp) && !PageLoadUtil.VerifyPagedLODFormat(temp,ref errLog))
                    {
                        continue;
                    }
                    checkObjects.Add(CreateCheckObject(temp));
                }

                if (checkObjects.Count<1)
                {
                    XtraMessageBoxEx.Show("所选数据暂不支持！");
                    return;
                }

                UpdateCheckObject(checkObjects);
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("数据添加失败", exception);
            }
        }
        #endregion 事件


        /// <summary>
        /// Keyboard shortcuts that match the tooltips. Delete is left to the name box while it has
        /// focus, so text editing there still works. Enter and Escape are caught everywhere in the
        /// control, including inside the name box.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.O | Keys.Control))
            {
                btnAddFile.PerformClick();
                return true;
            }
            if (keyData == (Keys.O | Keys.Control | Keys.Shift))
            {
                btnAddFolder.PerformClick();
                return true;
            }
            if (keyData == Keys.Delete && !txtName.ContainsFocus)
            {
                btnRemove.PerformClick();
                return true;
            }
            if (keyData == (Keys.Delete | Keys.Shift))
            {
                btnClear.PerformClick();
                return true;
            }
            if (keyData == Keys.Enter)
            {
                btnOk.PerformClick();
                return true;
            }
            if (keyData == Keys.Escape)
            {
                btnCancel.PerformClick();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// 更新检查数据列表
        /// </summary>
        private void UpdateCheckObject(List<CheckObject> newCheckObjects)
        {
            // Merges into the grid's current list, or into a new list when the grid is unbound.
            // The merge changes that list in place, and RefreshData afterwards makes the view show
            // the added items.
            var checkObjects = gridData.DataSource == null ? new List<CheckObject>() : (List<CheckObject>)gridData.DataSource;
            foreach (var checkObject in newCheckObjects)
            {
                // A path already in the list, compared case-insensitively, is skipped. Duplicates
                // inside newCheckObjects are caught as well, since each accepted item joins
                // checkObjects before the next is tested.
                if (checkObjects.Exists(s => s.Path.Equals(checkObject.Path, StringComparison.CurrentCultureIgnoreCase)))
                {
                    continue;
                }
                // An item is also skipped when an existing row has a non-blank Mark equal to the
                // new item's Mark.
                if (checkObjects.Exists(s => !string.IsNullOrWhiteSpace(s.Mark) && s.Mark.Equals(checkObject.Mark, StringComparison.CurrentCultureIgnoreCase)))
                {
                    continue;
                }
                // Only the display name is made unique; the path and Id stay as they were created.
                checkObject.Name = GetNotRepeatName(checkObject.Name, checkObjects);
                checkObjects.Add(checkObject);
            }
            gridData.DataSource = checkObjects;
            gvData.RefreshData();
        }

        /// <summary>
        /// 创建检查数据
        /// </summary>
        private CheckObject CreateCheckObject(string filePath)
        {
            // A blank path yields null; callers that dereference the result must not pass one.
            if (string.IsNullOrWhiteSpace(filePath)) return null;
            CheckObject checkObject;
            // Only a directory with no extension in its name is described as a folder. Anything
            // else, including a directory whose name contains a dot, goes through FilePathInfo.
            if (Directory.Exists(filePath) && string.IsNullOrWhiteSpace(Path.GetExtension(filePath)))
            {
                var folderInfo = new FolderPathInfo(filePath);
                checkObject = new CheckObject
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Format = folderInfo.Format,
                    Name = folderInfo.Name,
                    Path = filePath,
                    Size = folderInfo.Size
                };
                return checkObject;
            }
            else
            {
                var info = new FilePathInfo(filePath);
                checkObject = new CheckObject
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Format = info.Format,
                    Name = info.Name,
                    Path = filePath,
                    Size = info.Size
                };
                return checkObject;
            }
        }

        /// <summary>
        /// 解析检查数据
        /// </summary>
        private List<CheckObject> ParseCheckObject(string path)
        {
            //遍历数据源
            var checkObjects = new List<CheckObject>();
            var files = new List<string>();
            var mrxmls = new List<string>();
            var dirs = new List<string>();
            DevExpress.Utils.WaitDialogForm cdlg = null;
            Point location = PointToScreen(Location);
            new Thread(() =>
            {
                cdlg = new DevExpress.Utils.WaitDialogForm("正在添加数据...", "数据加载");
                cdlg.Shown += (se, ea) =>
                {
                    Size size = this.Size;
                    cdlg.Left = location.X + this.Width / 2 - cdlg.Width / 2;
                    cdlg.Top = location.Y + this.Height / 2 - cdlg.Height / 2;
                };
                System.Windows.Forms.Application.Run(cdlg);
            }).Start();
            if (Directory.Exists(path))
            {
                var ext = AppInfo.FileFormat.GetDisplayName();
                ext = ext.Replace("*", "");
                var extArr = ext.Split(';').ToList();
                files = Directory.EnumerateFiles(path, "*.*", SearchOption.AllDirectories).Where(v => extArr.FindIndex(delegate(string et) { return v.EndsWith(et, StringComparison.OrdinalIgnoreCase); }) > -1).ToList();
                mrxmls = Directory.EnumerateFiles(path, "metadata.xml", SearchOption.AllDirectories).ToList();
                dirs = Directory.EnumerateDirectories(path, "*", SearchOption.AllDirectories).ToList();
            }
            else if (File.Exists(path) && AppInfo.FileFormat.HasFlag(path.GetFormat()))
            {
                files.Add(path);
                dirs.Add(Path.GetDirectoryName(path));
            }
            cdlg?.Invoke(new Action(() => { cdlg.SetCaption("共：" + files.Count + "个文件..."); }));
            Thread.Sleep(1000);

            var dirsUse = new List<string>();

            foreach (var mrxml in mrxmls)
            {
                var osgbFolderTemp = Path.GetDirectoryName(mrxml);
                var count = Directory.EnumerateFiles(osgbFolderTemp, "*.osgb", SearchOption.AllDirectories).Count();
                if (count < 1) continue;
                cdlg?.Invoke(new Action(() => { cdlg.SetCaption("数据[" + Path.GetFileName(osgbFolderTemp) + "]已添加..."); }));
                var checkObject = CreateCheckObject(osgbFolderTemp);
                checkObject.Name = GetNotRepeatName(checkObject.Name, checkObjects);
                checkObjects.Add(checkObject);
                dirsUse.Add(osgbFolderTemp);
            }

            if (dirsUse.Count >= dirs.Count() && dirs.Count() != 0)
            {
                cdlg?.Invoke(new Action(() => { cdlg.Close(); }));
                return checkObjects;
            }
            foreach (var temp in files)
            {
                if (temp.EndsWith(".osgb", StringComparison.OrdinalIgnoreCase) &&
                    dirsUse.FindIndex(v => temp.Contains(v)) > -1)
                {
                    continue;
                }
                cdlg?.Invoke(new Action(() => { cdlg?.SetCaption("数据[" + Path.GetFileName(temp) + "]已添加..."); }));
                if (!temp.EndsWith(".osgb"))
                {
                    var checkObject = CreateCheckObject(temp);
                    checkObject.Name = GetNotRepeatName(checkObject.Name, checkObjects);
                    checkObjects.Add(checkObject);
                    continue;
                }
                var fileDir = Path.GetDirectoryName(temp);
                var dirName = Path.GetFileName(fileDir);
                if (dirName.Equals(Path.GetFileNameWithoutExtension(temp), StringComparison.OrdinalIgnoreCase))
                {
                    //父目录名称与文件名相同
                    var checkObject = CreateCheckObject(temp);
                    checkObject.Name = GetNotRepeatName(checkObject.Name, checkObjects);
                    checkObjects.Add(checkObject);
                    dirsUse.Add(fileDir);
                }
                else
                {
                    var checkObject = CreateCheckObject(temp);
                    checkObject.Name = GetNotRepeatName(checkObject.Name, checkObjects);
                    checkObjects.Add(checkObject);
                }
            }

            cdlg.Invoke(new Action(() => { cdlg?.Close(); }));

            return checkObjects;
        }

        /// <summary>
        /// 取在列表中不重复的名称
        /// </summary>
        /// <param name="name"></param>
        /// <param name="checkObjects"></param>
        /// <returns></returns>
        private string GetNotRepeatName(string name, List<CheckObject> checkObjects)
        {
            // Returns name unchanged when it is free. Otherwise it tries name_0, name_1 and so on,
            // always appending to the original name. For example, with "A" and "A_0" taken, "A_0"
            // is tried and found, so "A_1" is returned. Matching is case-sensitive.
            if (checkObjects == null || checkObjects.Count < 1) return name;
            var i = 0;
            var t = checkObjects.FindIndex(v => v.Name.Equals(name));
            var nameNew = name;
            while (t > -1)
            {
                nameNew = $"{name}_{i}";
                t = checkObjects.FindIndex(v => v.Name.Equals(nameNew));
                i++;
            }
            return nameNew;
        }
    }
}
