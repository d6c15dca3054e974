/*
 * Creates a new check task or edits an existing one. The user sets a name and builds a list of
 * data files or folders to check. The grid's List<CheckObject> data source holds that list. Adding
 * merges selected paths into it and skips duplicates, and removing deletes rows from it. In edit
 * mode, removed objects are also remembered in _deleteCheckObjects. On OK the rows are stamped
 * with the task id and validated. They are then either inserted with a new task, or they replace
 * the task's stored data. The stored check results of removed objects are deleted only after an
 * update succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Tools;
using DRAMELIO.Frame.Tools.SelectDataUtil;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility.Helper;

namespace DRAMELIO.Frame.Task
{
    /// <summary>
    /// 新建/编辑检查任务：任务名称与检查数据列表（数据经文件选择窗体添加），确定后保存到用户数据库
    /// </summary>
    public partial class UcNewTask : XtraUserControl
    {
        /// <summary>
        /// Callers read this after OK. CreateTask may overwrite its Id, name, edit time and scheme
        /// with those of an existing task of the same name.
        /// </summary>
        public readonly CheckTask CurCheckTask;
        private readonly FormType _formType;
        /// <summary>
        /// Filled only in edit mode. After a successful save, the check results whose ObjectId
        /// matches one of these objects are deleted.
        /// </summary>
        private readonly List<CheckObject> _deleteCheckObjects = new List<CheckObject>();

        #region 构造函数

        /// <summary>
        /// 新建任务
        /// </summary>
        public UcNewTask(string schemeId = null)
        {
            // The Id is generated up front so that check objects can carry it as TaskId before
            // anything is stored.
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
        /// 编辑任务
        /// </summary>
        public UcNewTask(CheckTask checkTask)
        {
            if (checkTask == null) throw new ArgumentNullException(nameof(checkTask));
            // Edit mode needs a stored task Id, because both loading and replacing the task's data
            // filter on it.
            if (string.IsNullOrWhiteSpace(checkTask.Id)) throw new ArgumentNullException(nameof(checkTask.Id));

            CurCheckTask = checkTask;
            _formType = FormType.EditTask;
            InitializeComponent();
            Load += UcNewTask_Load;
        }

        private enum FormType
        {
            [Display(Name = "新建任务")]
            NewTask,
            [Display(Name = "编辑任务")]
            EditTask
        }

        #endregion

        #region 事件

        /// <summary>
        /// Button handlers are attached here on Load, not in the constructor.
        /// </summary>
        private void UcNewTask_Load(object sender, EventArgs e)
        {
            try
            {
                btnAddData.Click += BtnAddData_Click;
                btnRemove.Click += BtnRemove_Click;
                btnOk.Click += BtnOk_Click;
                btnCancel.Click += BtnCancel_Click;

                txtName.EditValue = CurCheckTask.Name;
                // An empty list is assigned first so that the List<CheckObject> cast in
                // BtnRemove_Click and the merge in UpdateCheckObject have a list to work on in
                // create mode.
                gridData.DataSource = new List<CheckObject>();
                if (_formType == FormType.EditTask)
                {
                    btnOk.Text = "保存";
                    // Edit mode replaces the empty list with the data rows already stored for this
                    // task.
                    gridData.DataSource = new DataManager().GetList(s => s.TaskId == CurCheckTask.Id);
                }
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal($"{_formType.GetDisplayName()}初始化失败", exception);
            }
        }

        private void BtnAddData_Click(object sender, EventArgs e)
        {
            try
            {
                using (var frmSelectData = new FrmSelectData { AllowMultiSelect = true, DefaultSelectFilter = EnumFileType.Vector })
                {
                    if (frmSelectData.ShowDialog() != DialogResult.OK) return;
                    // Blank paths give null and are dropped; paths already in the grid are skipped
                    // inside UpdateCheckObject.
                    UpdateCheckObject(frmSelectData.FileNames.Select(CreateCheckObject).Where(s => s != null).ToList());
                }
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("数据添加失败", exception);
            }
        }

        private void BtnRemove_Click(object sender, EventArgs e)
        {
            var rows = gvData.GetSelectedRows();
            // With no multi-row selection, the focused row is used if one exists; a negative
            // focused handle means nothing is selected and the warning below is shown.
            if (rows.Length < 1 && gvData.FocusedRowHandle >= 0) rows = new[] { gvData.FocusedRowHandle };
            if (rows.Length == 0)
            {
                XtraMessageBoxEx.ShowWarning("请先选择要移除的检查数据！");
                return;
            }
            // 编辑任务时移除的数据只记下，保存时确认后才删除其检查意见
            if (_formType == FormType.EditTask && !XtraMessageBoxEx.ShowQuestion("移除检查数据将删除相应意见，是否继续？")) return;
            var checkObjects = (List<CheckObject>)gridData.DataSource;
            // Rows are turned into objects with ToList before the list is changed, so removing
            // items does not shift the row handles while they are still being read.
            foreach (var checkObject in rows.Select(r => gvData.GetRow(r)).OfType<CheckObject>().ToList())
            {
                if (_formType == FormType.EditTask) _deleteCheckObjects.Add(checkObject);
                checkObjects.Remove(checkObject);
            }
            gridData.DataSource = checkObjects;
            gvData.RefreshData();
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            try
            {
                var checkObjects = new List<CheckObject>();
                // Rows are read in the view's order, and each CheckObject is stamped with the task
                // id in place.
                for (var i = 0; i < gvData.RowCount; i++)
                {
                    if (!(gvData.GetRow(i) is CheckObject checkObject)) continue;
                    checkObject.TaskId = CurCheckTask.Id;
                    checkObjects.Add(checkObject);
                }

                // The data list is checked before the name, so an empty list is reported first
                // even when the name is blank as well.
                if (checkObjects.Count < 1)
                {
                    XtraMessageBoxEx.ShowError("请选择需要检查数据!", true);
                    return;
                }
                var taskName = (txtName.EditValue?.ToString() ?? "").Trim();
                if (string.IsNullOrWhiteSpace(taskName))
                {
                    XtraMessageBoxEx.ShowError("任务名称不能为空!", true);
                    return;
                }

                if (_formType == FormType.NewTask)
                {
                    if (CreateTask(CurCheckTask, taskName, checkObjects))
                    {
                        LogHelper.Info("创建任务成功:" + CurCheckTask.Name);
                        if (ParentForm != null) ParentForm.DialogResult = DialogResult.OK;
                    }
                }
                else
                {
                    CurCheckTask.Name = taskName;
                    CurCheckTask.EditTime = DateTime.Now;
                    // Confirms once for all removed objects, for example "'a.shp'等2个" when two
                    // were removed and a.shp was removed first; declining cancels the whole save.
                    if (_deleteCheckObjects.Count > 0 &&
                        !XtraMessageBoxEx.ShowQuestion($"保存任务将删除'{_deleteCheckObjects[0].Name}'等{_deleteCheckObjects.Count}个数据的检查意见，是否继续？")) return;
                    // Results are deleted only after UpdateTask returns true, so a rejected
                    // duplicate name leaves them untouched.
                    if (UpdateTask(CurCheckTask, checkObjects))
                    {
                        var resultManager = new ResultManager();
                        foreach (var deleteCheckObject in _deleteCheckObjects)
                        {
                            resultManager.Delete(s => s.ObjectId == deleteCheckObject.Id);
                        }
                        LogHelper.Info("保存任务成功:" + CurCheckTask.Name);
                        if (ParentForm != null) ParentForm.DialogResult = DialogResult.OK;
                    }
                }
            }
            catch (Exception exception)
            {
                // The caption follows the button text, "创建" in create mode or "保存" in edit mode.
                XtraMessageBoxEx.ShowFatal($"{btnOk.Text}任务失败", exception);
            }
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            if (ParentForm != null) ParentForm.DialogResult = DialogResult.Cancel;
        }

        #endregion

        #region 保存

        /// <summary>
        /// 新建任务（任务名称不区分大小写不可重复；重名时可打开已有任务）
        /// </summary>
        private bool CreateTask(CheckTask curCheckTask, string taskName, List<CheckObject> checkObjects)
        {
            curCheckTask.Name = taskName;
            curCheckTask.EditTime = DateTime.Now;
            curCheckTask.TaskType = AppInfo.ProjectType;
            // The duplicate search compares names case-insensitively across all tasks and applies
            // no project filter.
            var tasks = new TaskManager().GetList(s => s.Name.Equals(curCheckTask.Name, StringComparison.CurrentCultureIgnoreCase));
            if (tasks != null && tasks.Count > 0)
            {
                if (XtraMessageBoxEx.ShowQuestion($"任务'{curCheckTask.Name}'已存在！是否打开？"))
                {
                    // Choosing to open the existing task copies its identity into curCheckTask and
                    // returns true without inserting the task or the selected check objects.
                    curCheckTask.Id = tasks[0].Id;
                    curCheckTask.Name = tasks[0].Name;
                    curCheckTask.EditTime = tasks[0].EditTime;
                    curCheckTask.SchemeId = tasks[0].SchemeId;
                    return true;
                }
                XtraMessageBoxEx.ShowError($"已存在名称为'{curCheckTask.Name}'的任务，请重新命名！", true);
                return false;
            }
            var taskSaved = new TaskManager().Insert(curCheckTask);
            var dataSaved = new DataManager().Insert(checkObjects);
            // The non-short-circuit & runs both inserts even if the first one fails; the method
            // returns true only if both succeed.
            return taskSaved & dataSaved;
        }

        /// <summary>
        /// 保存任务：更新任务，并以列表中的数据替换该任务已存的数据
        /// </summary>
        private bool UpdateTask(CheckTask checkTask, List<CheckObject> checkObjects)
        {
            // The task's own Id is excluded, so keeping its current name is not a clash; any other
            // task with the same name, ignoring case, blocks the save.
            var tasks = new TaskManager().GetList(s => s.Name.Equals(checkTask.Name, StringComparison.CurrentCultureIgnoreCase) &&
                                                       !s.Id.Equals(checkTask.Id, StringComparison.CurrentCultureIgnoreCase));
            if (tasks != null && tasks.Count > 0)
            {
                XtraMessageBoxEx.ShowError($"已存在名称为'{checkTask.Name}'的任务，请重新命名！", true);
                return false;
            }
            new TaskManager().Update(checkTask);
            // The task's stored data rows are deleted and then re-inserted from the grid, so the
            // stored set ends up matching the list exactly.
            new DataManager().Delete(s => s.TaskId == checkTask.Id);
            new DataManager().Insert(checkObjects);
            return true;
        }

        #endregion

        #region 检查数据

        /// <summary>
        /// 追加检查数据（路径已在列表中的跳过）
        /// </summary>
        private void UpdateCheckObject(List<CheckObject> newCheckObjects)
        {
            // Falls back to a fresh list if the data source is not a List<CheckObject>.
            var checkObjects = gridData.DataSource as List<CheckObject> ?? new List<CheckObject>();
            foreach (var checkObject in newCheckObjects)
            {
                // Paths are compared case-insensitively against the growing list, so duplicates
                // within the new batch are skipped too.
                if (checkObjects.Exists(s => s.Path.Equals(checkObject.Path, StringComparison.CurrentCultureIgnoreCase))) continue;
                checkObjects.Add(checkObject);
            }
            gridData.DataSource = checkObjects;
            gvData.RefreshData();
        }

        /// <summary>
        /// 创建检查数据：无扩展名的文件夹按文件夹，其余（文件、*.gdb）按文件格式
        /// </summary>
        private CheckObject CreateCheckObject(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath)) return null;
            // Only a directory without an extension is treated as a folder; a directory with an
            // extension, such as a *.gdb folder, goes through FilePathInfo like a file.
            if (Directory.Exists(filePath) && string.IsNullOrWhiteSpace(Path.GetExtension(filePath)))
            {
                var folderInfo = new FolderPathInfo(filePath);
                return new CheckObject { Id = Guid.NewGuid().ToString("N"), Format = folderInfo.Format, Name = folderInfo.Name, Path = filePath, Size = folderInfo.Size };
            }
            var info = new FilePathInfo(filePath);
            return new CheckObject { Id = Guid.NewGuid().ToString("N"), Format = info.Format, Name = info.Name, Path = filePath, Size = info.Size };
        }

        #endregion
    }
}
