/*
 * Lists every check object of one check task in a grid with its per-type result counts, and writes
 * the selected objects' check results into GDB or MDB files, either all into one file named after
 * the task or one file per object. Load builds the BindingList of ExportInfo rows that the grid is
 * bound to, fills the counts, and loads the task's white-roster entries. An export click asks for
 * a folder, then queues one task per selected row on an exclusive scheduler, so the rows are
 * processed one after another off the UI thread. Each task reads the filtered results page by
 * page, can drop white-rostered ones, and sends each result to a feature class chosen by its
 * geometry and the user's geometry setting, then appends system info rows. Worker code changes row
 * fields directly and reaches the UI only through the SynchronizationContext captured in the
 * constructor, which posts grid refreshes and log lines to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Import;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Data;
using DRAMELIO.Frame.Exporter.Properties;
using DRAMELIO.Frame.GeoData;
using DRAMELIO.Frame.UI;

namespace DRAMELIO.Frame.Exporter.Result
{
    public partial class UcExportResult : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// The task whose check objects are listed. When it is null, Load logs an error and leaves
        /// the grid empty, and InitCount returns at once.
        /// </summary>
        private readonly CheckTask _checkTask;
        /// <summary>
        /// Grid data source, created at the start of Load. The export handlers read it, so they
        /// rely on Load having run first. Worker tasks change Progress and other fields on these
        /// rows, and the grid only shows those changes when RefreshProgress is posted.
        /// </summary>
        private BindingList<ExportInfo> _exportInfos;

        /// <summary>
        /// Taken from the thread that builds the control. Every Post call in this class goes
        /// through it, so the control must be constructed on the UI thread. If Current were null
        /// there, each Post would throw.
        /// </summary>
        private readonly SynchronizationContext _syncContext;

        /// <summary>
        /// White-roster entries for the current task, loaded once in Load. The per-page filter in
        /// ExportRecordByPage reads them; entries added after Load are not seen until the control
        /// is recreated.
        /// </summary>
        private List<WhiteRoster> _whiteRosters;

        /// <summary>
        ///     规则编号和名称的映射表
        /// </summary>
        private Dictionary<string, string> _ruleIdNames;

        /// <summary>
        /// Wires the toolbar and grid handlers. btnExportAll shares the single-file handler, so it
        /// runs exactly the same export as the single-file menu item.
        /// </summary>
        public UcExportResult(CheckTask checkTask)
        {
            // Must run first, because every handler below attaches to an item that
            // InitializeComponent creates.
            InitializeComponent();
            _syncContext = SynchronizationContext.Current;
            _checkTask = checkTask;
            Load += UcExportResult_Load;
            btnExport.ItemClick += BtnExport_ItemClick;
            btnExportSingleGdb.ItemClick += BtnExportSingleGdb_ItemClick;
            btnExportMultiGdb.ItemClick += BtnExportMultiGdb_ItemClick;
            repositoryItemCheckEdit1.CheckedChanged += RepositoryItemCheckEdit1_CheckedChanged;
            cbFilterByWhiteRoster.CheckedChanged += CbFilterByWhiteRoster_CheckedChanged;
            btnExportAll.ItemClick += BtnExportSingleGdb_ItemClick;
        }

        /// <summary>
        /// Fills the grid once, when the control first loads. Any exception from the data managers
        /// is caught and shown as a fatal message, so the grid may end up only partly filled.
        /// </summary>
        private void UcExportResult_Load(object sender, EventArgs e)
        {
            try
            {
                // Created before the null check, so the export handlers find an empty list and
                // show the selection warning instead of failing on null.
                _exportInfos = new BindingList<ExportInfo>();
                if (_checkTask == null)
                {
                    LogHelper.Error("当前任务为空，无法继续导出！");
                    return;
                }

                // Queries the check objects whose TaskId equals the task's Id. A null or empty
                // result logs a warning and stops here, so counts, white roster and rule map are
                // not loaded either.
                var checkObjects = new DataManager().GetList(s => s.TaskId.Equals(_checkTask.Id));
                if (checkObjects == null || checkObjects.Count < 1)
                {
                    LogHelper.Warn("未查询任务[" + _checkTask.Name + "]的检查数据。");
                    return;
                }

                foreach (var checkObject in checkObjects)
                {
                    // Each row starts with IsExport true, so a plain export click includes every
                    // check object of the task.
                    var exportObjInfo = new ExportInfo
                    {
                        TaskId = _checkTask.Id,
                        TaskName = _checkTask.Name,
                        ObjectId = checkObject.Id,
                        ObjectName = checkObject.Name,
                        IsExport = true
                    };
                    _exportInfos.Add(exportObjInfo);
                }

                // The list is assigned between BeginUpdate and EndUpdate, so the grid redraws once
                // for the whole list instead of once per row.
                gridControl1.BeginUpdate();
                gridControl1.DataSource = _exportInfos;
                gridControl1.EndUpdate();
                // The counts are written into the row objects after binding. They ignore the
                // toolbar type boxes and the white roster, so they can be larger than what an
                // export writes.
                InitCount();
                _whiteRosters = new WhiteRosterManager().GetList(v => v.TaskId.Equals(_checkTask.Id));
                _ruleIdNames = new ServerRuleManager().GetList(r => r.SchemeId.Equals(_checkTask.SchemeId))
                    .Select(r => new
                    {
                        Id = r.Id,
                        Name = r.Name
                    })
                    .ToList()
                    .ToDictionary(r => r.Id, r => r.Name);
                // When fewer than two check objects match (zero or one), the drop-down with its
                // two modes is hidden and the plain button takes its place; that button runs the
                // single-file export.
                var checkCount = new DataManager().Count(v => v.TaskId.Equals(AppInfo.CurTaskId));
                if (checkCount < 2)
                {
                    btnExport.Visibility = BarItemVisibility.Never;
                    btnExportAll.Visibility = BarItemVisibility.Always;
                }
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("初始化任务意见异常", exception);
            }
        }

        /// <summary>
        /// Makes four Count queries per row, one for each result type, so n rows cost 4n queries.
        /// TaskId and ObjectId are compared case-insensitively under the current culture.
        /// </summary>
        private void InitCount()
        {
            if (_checkTask == null) return;
            foreach (var exportInfo in _exportInfos)
            {
                exportInfo.ErrorCount =
                    new ResultManager().Count(s =>
                        s.TaskId.Equals(exportInfo.TaskId, StringComparison.CurrentCultureIgnoreCase)
                        && s.ObjectId.Equals(exportInfo.ObjectId, StringComparison.CurrentCultureIgnoreCase)
                        && s.ResultType == EnumResultType.Error);
                exportInfo.WarmingCount =
                    new ResultManager().Count(s =>
                        s.TaskId.Equals(exportInfo.TaskId, StringComparison.CurrentCultureIgnoreCase)
                        && s.ObjectId.Equals(exportInfo.ObjectId, StringComparison.CurrentCultureIgnoreCase)
                        && s.ResultType == EnumResultType.Warming);
                exportInfo.FatalCount =
                    new ResultManager().Count(s =>
                        s.TaskId.Equals(exportInfo.TaskId, StringComparison.CurrentCultureIgnoreCase)
                        && s.ObjectId.Equals(exportInfo.ObjectId, StringComparison.CurrentCultureIgnoreCase)
                        && s.ResultType == EnumResultType.Fatal);
                exportInfo.MessageCount =
                    new ResultManager().Count(s =>
                        s.TaskId.Equals(exportInfo.TaskId, StringComparison.CurrentCultureIgnoreCase)
                        && s.ObjectId.Equals(exportInfo.ObjectId, StringComparison.CurrentCultureIgnoreCase)
                        && s.ResultType == EnumResultType.Message);
            }
        }

        private void CbFilterByWhiteRoster_CheckedChanged(object sender, ItemClickEventArgs e)
        {
        }

        private void BtnExport_ItemClick(object sender, ItemClickEventArgs e)
        {
        }


        /// <summary>
        /// Exports one file per selected row. With no row ticked it only shows a warning and starts
        /// nothing.
        /// </summary>
        private void BtnExportMultiGdb_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (_exportInfos.Count(s => s.IsExport) == 0)
            {
                XtraMessageBoxEx.ShowWarning("至少选择一个检查任务进行意见导出！");
            }
            else ExportGeoDb(false);
        }

        /// <summary>
        /// Merges every selected row into one file named after the task. The same zero-selection
        /// guard as the multi-file handler applies.
        /// </summary>
        private void BtnExportSingleGdb_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (_exportInfos.Count(s => s.IsExport) == 0)
            {
                XtraMessageBoxEx.ShowWarning("至少选择一个检查任务进行意见导出！");
            }
            else ExportGeoDb(true);
        }

        /// <summary>
        ///     导出几何库
        /// </summary>
        private void ExportGeoDb(bool isMerge)
        {
            // Errors that happen before the tasks are queued, such as in the dialog or file-name
            // building, reach the outer catch. Errors inside a queued task are logged by that task
            // and never reach the user as a message box.
            try
            {
                // Number of results read per database page. It is also used as the page stride
                // when ExportRecord computes its progress position.
                const int pageSize = 2000;
                var fileName = string.Empty;
                var exportPath = string.Empty;
                // Cancelling the folder dialog returns without changing any row.
                var folder = new OpenFolderDialog();
                var result = folder.ShowDialog();
                if (result != DialogResult.OK)
                {
                    return;
                }

                exportPath = folder.SelectedPath;
                // Rejects a chosen folder that is itself a file geodatabase. The check is
                // case-sensitive, so a folder ending in ".GDB" in capitals is accepted.
                if (exportPath.EndsWith(".gdb"))
                {
                    XtraMessageBoxEx.ShowWarning("gdb不能做为输出路径，请重新选择！");
                    return;
                }

                // An EditValue of "MDB" in any letter case gives ".mdb". Any other value,
                // including null (which formats to an empty string), gives ".gdb".
                var exportFormat = string.Format("{0}", btnEditFileFormat.EditValue).Equals("MDB", StringComparison.OrdinalIgnoreCase) ? ".mdb" : ".gdb";
                // The exclusive scheduler never runs two of its tasks at the same time. The rows'
                // exports therefore share the one output file in merged mode without writing to it
                // concurrently.
                var schedulerPair = new ConcurrentExclusiveSchedulerPair().ExclusiveScheduler;
                var taskFactory = new TaskFactory(schedulerPair);
                // The merged-mode name is computed once, before the loop, and passed through
                // GetDuplicatePath. Every row's task then writes into that one file.
                fileName = (exportPath + "\\" + _checkTask.Name + "_意见" + exportFormat).GetDuplicatePath();
                // The loop only queues work and returns at once; the UI stays responsive while the
                // scheduler works through the queue.
                foreach (var exportInfo in _exportInfos)
                {
                    if (!exportInfo.IsExport) continue;
                    // Set on the UI thread at queue time. The elapsed time logged by the
                    // continuation therefore includes the time this row spent waiting behind
                    // earlier rows.
                    exportInfo.StartTime = System.DateTime.Now;
                    // The white-roster checkbox is read once per row at click time. Toggling it
                    // during a running export does not affect rows already queued.
                    exportInfo.FilterByWhiteRoster = cbFilterByWhiteRoster.Checked;
                    // The lambda captures the shared fileName variable. In per-object mode each
                    // task overwrites it with its own object's name just before use, which works
                    // because the exclusive scheduler runs these tasks one at a time.
                    var task = taskFactory.StartNew(() =>
                    {
                        if (isMerge == false)
                        {
                            fileName = (exportPath + "\\" + exportInfo.ObjectName + "_意见" + exportFormat).GetDuplicatePath();
                        }
                        try
                        {
                            // The database is created from the template only when the file is
                            // missing. In merged mode the first task creates it and later tasks
                            // append to it.
                            if (fileName.IsExist() == false)
                            {
                                TemplateTool.CreateDb(fileName);
                            }

                            // The rule map is rebuilt inside each task from the task's scheme.
                            // ToDictionary throws on a duplicate rule id; that exception is caught
                            // below, logged, and the row is skipped.
                            var ruleManager = new ServerRuleManager();
                            var rules = ruleManager.GetList(s => s.SchemeId.Equals(_checkTask.SchemeId));
                            var ruleDictionary = rules.ToDictionary(s => s.Id, s => s.Name);

                            ExportRecordByPage(exportInfo, ruleDictionary, fileName, pageSize);
                            LogHelper.Info(exportInfo.ObjectName + "意见导出完成。");
                        }
                        catch (Exception exception)
                        {
                            // The exception is caught here, so the task still completes normally
                            // and its continuation still runs and posts a refresh.
                            LogHelper.Error(exportInfo.ObjectName + "导出意见异常", exception);
                        }
                    });
                    // FromCurrentSynchronizationContext is evaluated on the UI thread during the
                    // click. The continuation body therefore runs on the UI thread and may show
                    // message boxes.
                    task.ContinueWith(a =>
                    {
                        var endTime = DateTime.Now;
                        LogHelper.Info("导出[" + exportInfo.ObjectName + "]线程结束:用时 " +
                                       exportInfo.StartTime.GetDiff(endTime));
                        // The value 100 is ignored; RefreshProgress only redraws the grid from the
                        // rows' current values.
                        _syncContext.Post(RefreshProgress, 100);
                        // The completion message and folder opening are tied to the last selected
                        // row, matched by reference. The selected list is rebuilt when each
                        // continuation runs, not at click time.
                        if (_exportInfos.Where(s => s.IsExport).ToList().Last() == exportInfo)
                        {
                            XtraMessageBoxEx.Show("导出完成！");
                            // Starting a process on a folder path opens that folder in the Windows
                            // shell.
                            Process.Start(exportPath);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("导出意见失败", exception);
            }
        }

        /// <summary>
        ///     导出数据库
        /// </summary>
        /// <param name="exportInfo">导出数据项</param>
        /// <param name="ruleDictionary">规则字典</param>
        /// <param name="fileName">文件名</param>
        private void ExportRecordByPage(ExportInfo exportInfo, Dictionary<string, string> ruleDictionary, string fileName, int pageSize = 2000)
        {
            // Opens the target file and expects the five feature classes and the result table that
            // the template provides. OpenFeatureClass or OpenTable throws if one is missing, and
            // that exception goes up to the task's catch in ExportGeoDb.
            var workspaceFactory = OpenData.GetWorkspaceFactory(fileName, false);
            var workspace = workspaceFactory.OpenFromFile(fileName, 0);
            var featureWorkspace = (IFeatureWorkspace)workspace;
            var unPointFc = featureWorkspace.OpenFeatureClass("错误意见_无定位点");
            var pointFc = featureWorkspace.OpenFeatureClass("错误意见_点");
            var mPointFc = featureWorkspace.OpenFeatureClass("错误意见_多点");
            var lineFc = featureWorkspace.OpenFeatureClass("错误意见_线");
            var areaFc = featureWorkspace.OpenFeatureClass("错误意见_面");
            var tableResult = featureWorkspace.OpenTable("检查记录信息");
            // The filter combines task, object and the ticked result types. ExportCount is counted
            // with that filter before any white-roster removal, and ExportRecord uses it as the
            // progress denominator.
            var expression = CreateExpression(exportInfo.TaskId, exportInfo.ObjectId);
            exportInfo.ExportCount = new ResultManager().Count(expression);
            exportInfo.ExportPageSize = pageSize;
            // Pages are numbered from 1. The loop ends on the first empty page or on the first
            // exception. After a failure, later pages are skipped but the system info rows are
            // still written. Example: 4500 matching results with pageSize 2000 give pages of 2000,
            // 2000 and 500, then page 4 is empty and ends the loop.
            for (var pageIndex = 1;; pageIndex++)
            {
                exportInfo.CurrentPageIndex = pageIndex;
                try
                {
                    var tmpCheckResults = new ResultManager().GetPageList(expression, new PageModel
                    {
                        PageIndex = pageIndex,
                        PageSize = pageSize
                    });
                    // The test runs before whitelist filtering, so a page left empty by the filter
                    // does not end the loop while the database still holds further pages.
                    if (tmpCheckResults.Count < 1)
                    {
                        break;
                    }

                    //检查要不要白名单过滤
                    if (exportInfo.FilterByWhiteRoster)
                    {
                        // A result is kept when its rule id is not in ruleDictionary, or when no
                        // roster entry matches all four of task id, object name, rule name and
                        // description. Null strings are treated as empty. These comparisons are
                        // ordinal and case-sensitive, unlike the id filter, which ignores case.
                        tmpCheckResults = tmpCheckResults.Where(v =>
                            !ruleDictionary.ContainsKey(v.RuleId ?? "") || _whiteRosters.FindIndex(r => (r.TaskId ?? "").Equals(v.TaskId)
                                                                   && (r.ObjectName ?? "").Equals(exportInfo.ObjectName)
                                                                   && (r.RuleName ?? "").Equals(
                                                                       ruleDictionary[v.RuleId ?? ""])
                                                                   && (r.ResultDes ?? "").Equals(v.Describe)) < 0
                        ).ToList();
                    }

                    // The logged count is taken after white-roster filtering, so it can be smaller
                    // than pageSize on a full page.
                    LogHelper.Info(string.Format("获取任务[{0}]数据[{1}]第{2}页({3}条)意见。",
                        exportInfo.TaskName, exportInfo.ObjectName, pageIndex,
                        tmpCheckResults.Count));

                    // If the configured .prj file exists, a spatial reference is built from it.
                    // This happens again for every page, and the object is released at the end of
                    // the same page.
                    ISpatialReference spatialReference = null;
                    if (File.Exists(AppInfo.ExportSpatialReference))
                    {
                        //输出的数据文件指定坐标系
                        var srType = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.GetTypeFromProgID("esriGeometry.SpatialReferenceEnvironment");
                        // The factory is created from its ProgID through Activator. It is released
                        // right after the spatial reference has been built.
                        var srFactory = (ISpatialReferenceFactory)Activator.CreateInstance(srType);
                        spatialReference = srFactory.CreateESRISpatialReferenceFromPRJFile(AppInfo.ExportSpatialReference);
                        var tolerance = spatialReference as ISpatialReferenceTolerance;
                        if (tolerance != null)
                        {
                            // When the reference supports tolerances, its XY tolerance is set to
                            // the default.
                            tolerance.SetDefaultXYTolerance();
                        }

                        ComReleaser.ReleaseCOMObject(srFactory);
                    }
                    // Writes this page into the five feature classes. It opens its own insert
                    // cursors and releases them before returning.
                    ExportRecord(exportInfo, tmpCheckResults, ruleDictionary, pointFc, mPointFc, lineFc, areaFc,
                        unPointFc, pageSize);

                    // After each page the reference is defined on all five layers again. A failure
                    // on one layer is logged and the remaining layers are still processed.
                    if (spatialReference != null) //设置输出坐标系
                    {
                        var exportLayers = new List<IFeatureClass> { unPointFc, pointFc, mPointFc, lineFc, areaFc };
                        foreach (var layer in exportLayers)
                        {
                            try
                            {
                                TemplateTool.DefineSpatialRef(layer, spatialReference);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(layer.AliasName + "层定义空间参考失败！", ex);
                            }
                        }

                        ComReleaser.ReleaseCOMObject(spatialReference);
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Error("导出任务[" + exportInfo.TaskName + "]数据[" + exportInfo.ObjectName + "]处理异常.", e);
                    break;
                }
            }

            // Runs once per object after all pages. In merged mode each object therefore adds
            // another set of system info rows to the same table.
            using (var comReleaser = new ComReleaser())
            {
                try
                {
                    var cursor = tableResult.Insert(true);
                    comReleaser.ManageLifetime(cursor);
                    var rowBuffer = tableResult.CreateRowBuffer();
                    comReleaser.ManageLifetime(rowBuffer);

                    // Five name/value pairs, each written as one row into the table's "Name" and
                    // "CheckInfo" fields; keys the table lacks are skipped by WriteRecord.
                    var sysInfo = new Dictionary<string, string>();
                    sysInfo["检查时间"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    sysInfo["软件名称"] = AppInfo.ProductVersion;
                    sysInfo["软件版本"] = AppInfo.Title;
                    sysInfo["系统版本"] = EnvInfo.OsBaseName + " " + EnvInfo.Platform;
                    sysInfo["环境版本"] = EnvInfo.GisVersion;
                    foreach (var info in sysInfo)
                    {
                        var dictionary = new Dictionary<string, object>();
                        dictionary.Add("Name", info.Key);
                        dictionary.Add("CheckInfo", info.Value);
                        WriteRecord(tableResult, cursor, rowBuffer, dictionary);
                    }

                    // The cursor was opened with buffering (Insert(true)), so Flush is what
                    // commits the buffered rows to the table.
                    cursor.Flush();
                }
                catch (Exception ex)
                {
                    // A failure here is only logged. The results already written stay in the file,
                    // and the row still reaches 100 percent below.
                    LogHelper.Error("记录检查信息失败：", ex);
                }
            }

            LogHelper.Info("获取任务[" + exportInfo.TaskName + "]数据[" + exportInfo.ObjectName + "]处理完成。");
            // Set to 100 after the page loop however it ended, including a break after an
            // exception.
            exportInfo.Progress = 100;
            // If schema locking is enabled on the factory it is disabled. Either outcome is logged
            // on the UI thread through Post.
            var workspaceFactoryLockControl = (IWorkspaceFactoryLockControl)workspaceFactory;
            if (workspaceFactoryLockControl.SchemaLockingEnabled)
            {
                workspaceFactoryLockControl.DisableSchemaLocking();
                _syncContext.Post(WriteInfo, "释放" + workspace.PathName + "锁文件");
            }
            else
            {
                _syncContext.Post(WriteInfo, workspace.PathName + "未被锁定");
            }
            //释放资源
            ComReleaser.ReleaseCOMObject(tableResult);
            // Release order runs from the opened classes and table through the workspace to the
            // factory. The lock-control interface is released last, after the factory it was cast
            // from.
            ComReleaser.ReleaseCOMObject(unPointFc);
            ComReleaser.ReleaseCOMObject(pointFc);
            ComReleaser.ReleaseCOMObject(lineFc);
            ComReleaser.ReleaseCOMObject(areaFc);
            ComReleaser.ReleaseCOMObject(featureWorkspace);
            ComReleaser.ReleaseCOMObject(workspace);

            ComReleaser.ReleaseCOMObject(workspaceFactory);
            ComReleaser.ReleaseCOMObject(workspaceFactoryLockControl);
            // Forces collection and finalizers so that any COM wrappers not released above are
            // freed before the next queued task opens a file.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        ///     更改几何类型
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private IFeatureClass ModifySpatial(IFeatureClass featureClass, string objectId)
        {
            if (featureClass == null || string.IsNullOrWhiteSpace(objectId)) return featureClass;
            using (var comReleaser = new ComReleaser())
            {
                var checkObject = new DataManager().GetById(objectId);
                if (checkObject == null) return featureClass;

                var featureNames = QueryData.GetFeatureNames(checkObject.Path);
                if (featureNames.Count < 1) return featureClass;

                var featureClassSrc = OpenData.OpenFeatureClass(checkObject.Path + "\\" + featureNames[0]);
                comReleaser.ManageLifetime(featureClassSrc);
                ISpatialReference spatialSrc = ((IGeoDataset)featureClassSrc).SpatialReference;
                comReleaser.ManageLifetime(spatialSrc);
                IGeoDataset geoDstDataset = (IGeoDataset)featureClass;
                comReleaser.ManageLifetime(geoDstDataset);
                if (spatialSrc == null && geoDstDataset.SpatialReference == null) return featureClass;
                bool isEqual;
                spatialSrc.IsPrecisionEqual(((IGeoDataset)featureClass).SpatialReference, out isEqual);
                if (isEqual) return featureClass;
                var geoDstDatasetSchemaEdit = (IGeoDatasetSchemaEdit)geoDstDataset;
                comReleaser.ManageLifetime(geoDstDatasetSchemaEdit);
                if (geoDstDatasetSchemaEdit.CanAlterSpatialReference) geoDstDatasetSchemaEdit.AlterSpatialReference(spatialSrc);
                return featureClass;
            }
        }

        /// <summary>
        ///     导出检查结果
        /// </summary>
        /// <param name="exportInfo"></param>
        /// <param name="checkResults">检查结果</param>
        /// <param name="ruleDictionary">规则字典</param>
        /// <param name="pointFc">错误意见点图层</param>
        /// <param name="mPointFc">错误意见复合点图层</param>
        /// <param name="lineFc">错误意见线图层</param>
        /// <param name="areaFc">错误意见面图层</param>
        /// <param name="unPointFc">错误意见无定位信息表</param>
        /// <param name="pageSize">一页大小，达到pageSize，进行flush释放资源</param>
        private void ExportRecord(ExportInfo exportInfo, List<CheckResult> checkResults,
            Dictionary<string, string> ruleDictionary, IFeatureClass pointFc, IFeatureClass mPointFc,
            IFeatureClass lineFc, IFeatureClass areaFc, IFeatureClass unPointFc, int pageSize)
        {
            // Counts results written in this page after the partial-export skip. Progress and the
            // periodic flush in WriteRecord are both driven by it.
            int bufferCount = 0;
            using (var comReleaser = new ComReleaser())
            {
                // One buffered insert cursor per feature class, opened once per page and reused
                // for every result on that page.
                var pointFcCursor = pointFc.Insert(true);
                var mPointFcCursor = mPointFc.Insert(true);
                var lineFcCursor = lineFc.Insert(true);
                var areaFcCursor = areaFc.Insert(true);
                var unPointFcCursor = unPointFc.Insert(true);

                comReleaser.ManageLifetime(pointFcCursor);
                comReleaser.ManageLifetime(mPointFcCursor);
                comReleaser.ManageLifetime(lineFcCursor);
                comReleaser.ManageLifetime(areaFcCursor);
                comReleaser.ManageLifetime(unPointFcCursor);
                // One feature buffer per class, reused for every record. WriteRecord overwrites
                // the fields named in each record before inserting it.
                var pointFeatureBuffer = pointFc.CreateFeatureBuffer();
                var multiPointFeatureBuffer = mPointFc.CreateFeatureBuffer();
                var polyLineFeatureBuffer = lineFc.CreateFeatureBuffer();
                var polygonFeatureBuffer = areaFc.CreateFeatureBuffer();
                var unPointFeatureBuffer = unPointFc.CreateFeatureBuffer();

                comReleaser.ManageLifetime(pointFeatureBuffer);
                comReleaser.ManageLifetime(multiPointFeatureBuffer);
                comReleaser.ManageLifetime(polyLineFeatureBuffer);
                comReleaser.ManageLifetime(polygonFeatureBuffer);
                comReleaser.ManageLifetime(unPointFeatureBuffer);
                foreach (var checkResult in checkResults)
                {
                    // In partial-export mode, results whose rule is not listed in
                    // BaseVersionRuleIds are skipped before bufferCount is incremented, so they
                    // count neither for progress nor for flushing.
                    if (UserInfo.IsOnlyExportPartResult)
                    {
                        if (!UserInfo.BaseVersionRuleIds.Contains(checkResult.RuleId))
                        {
                            continue;
                        }
                    }
                    bufferCount++;
                    //计算总条目数
                    int totalCount = (exportInfo.CurrentPageIndex - 1) * exportInfo.ExportPageSize + bufferCount;
                    if ((totalCount % 100) == 0)//每100条刷新一次进度
                    {
                        exportInfo.Progress = (totalCount * 1.0) / exportInfo.ExportCount * 100;
                        _syncContext.Post(RefreshProgress, exportInfo.Progress);
                    }

                    // Each record carries the result type's display name, the object name and the
                    // description. RuleName is added only when the rule id is found in
                    // ruleDictionary.
                    var record = new Dictionary<string, object>
                    {
                        {"ResultType", EnumExt.GetDisplayName(checkResult.ResultType)},
                        {"ObjectName", exportInfo.ObjectName}
                    };
                    string ruleName;
                    if (ruleDictionary.TryGetValue(checkResult.RuleId, out ruleName))
                    {
                        record.Add("RuleName", ruleName);
                    }
                    record.Add("ResultDes", checkResult.Describe);
                    // Results without an entity always go to the unlocated class with no shape,
                    // whatever the geometry setting.
                    if (checkResult.Entity == null)
                    {
                        WriteRecord(unPointFc, unPointFcCursor, unPointFeatureBuffer, record, null, bufferCount);
                    }
                    else
                    {
                        IGeometry geometry = checkResult.Entity.ToGeometry();
                        // Points stay points and multipoints stay multipoints unless the setting
                        // is None, in which case both go to the unlocated class.
                        if (geometry is IPoint)
                        {
                            if (UserInfo.ExportGeometryType == EnumExportGeometryType.None)
                            {
                                //写入无定位点
                                WriteRecord(unPointFc, unPointFcCursor, unPointFeatureBuffer, record, null, bufferCount);
                            }
                            else
                                WriteRecord(pointFc, pointFcCursor, pointFeatureBuffer, record, geometry, bufferCount);
                        }
                        else if (geometry is IMultipoint)
                        {
                            if (UserInfo.ExportGeometryType == EnumExportGeometryType.None)
                            {
                                //写入无定位点
                                WriteRecord(unPointFc, unPointFcCursor, unPointFeatureBuffer, record, null, bufferCount);
                            }
                            else
                                WriteRecord(mPointFc, mPointFcCursor, multiPointFeatureBuffer, record, geometry,
                                    bufferCount);
                        }
                        else if (geometry is IPolyline)
                        {
                            // Lines and polygons go to the point class as their centre point when
                            // the setting is Point, to the unlocated class when it is None, and to
                            // their own class otherwise.
                            IPolyline polyLine = (IPolyline)geometry;
                            if (UserInfo.ExportGeometryType == EnumExportGeometryType.Point)
                            {
                                WriteRecord(pointFc, pointFcCursor, pointFeatureBuffer, record,
                                    polyLine.GetCenterPoint(), bufferCount);
                            }
                            else if (UserInfo.ExportGeometryType == EnumExportGeometryType.None)
                            {
                                //写入无定位点
                                WriteRecord(unPointFc, unPointFcCursor, unPointFeatureBuffer, record, null, bufferCount);
                            }
                            else
                                WriteRecord(lineFc, lineFcCursor, polyLineFeatureBuffer, record, geometry, bufferCount);
                        }
                        else if (geometry is IPolygon)
                        {
                            if (UserInfo.ExportGeometryType == EnumExportGeometryType.Point)
                            {
                                WriteRecord(pointFc, pointFcCursor, pointFeatureBuffer, record,
                                    geometry.GetCenterPoint(), bufferCount);
                            }
                            else if (UserInfo.ExportGeometryType == EnumExportGeometryType.None)
                            {
                                //写入无定位点
                                WriteRecord(unPointFc, unPointFcCursor, unPointFeatureBuffer, record, null, bufferCount);
                            }
                            else
                                WriteRecord(areaFc, areaFcCursor, polygonFeatureBuffer, record, geometry, bufferCount);
                        }
                        else //其它几何类型
                        {
                            // Any other geometry type is written only as a centre point under the
                            // Point setting. In every other case, including None, it goes to the
                            // unlocated class.
                            if (UserInfo.ExportGeometryType == EnumExportGeometryType.Point)
                            {
                                WriteRecord(pointFc, pointFcCursor, pointFeatureBuffer, record,
                                    geometry.GetCenterPoint(), bufferCount);
                            }
                            else
                                WriteRecord(unPointFc, unPointFcCursor, unPointFeatureBuffer, record, null, bufferCount);
                        }
                    }
                }

                // The cursors and buffers are released explicitly at the end of each page, before
                // the ComReleaser scope closes.
                ComReleaser.ReleaseCOMObject(pointFcCursor);
                ComReleaser.ReleaseCOMObject(mPointFcCursor);
                ComReleaser.ReleaseCOMObject(lineFcCursor);
                ComReleaser.ReleaseCOMObject(areaFcCursor);
                ComReleaser.ReleaseCOMObject(unPointFcCursor);

                ComReleaser.ReleaseCOMObject(pointFeatureBuffer);
                ComReleaser.ReleaseCOMObject(multiPointFeatureBuffer);
                ComReleaser.ReleaseCOMObject(polyLineFeatureBuffer);
                ComReleaser.ReleaseCOMObject(polygonFeatureBuffer);
                ComReleaser.ReleaseCOMObject(unPointFeatureBuffer);
            }
        }

        /// <summary>
        ///     写入记录
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="featureCursor"></param>
        /// <param name="featureBuffer"></param>
        /// <param name="dictionary"></param>
        /// <param name="geometry">null时不修改featureBuffer的shape值</param>
        /// <param name="bufferCount"></param>
        private void WriteRecord(IFeatureClass featureClass, IFeatureCursor featureCursor,
            IFeatureBuffer featureBuffer, Dictionary<string, object> dictionary, IGeometry geometry, int bufferCount)
        {
            // Dictionary keys with no matching field are skipped. String values written to string
            // fields are cut to the field length, so a 300-character description in a field of
            // length 254 keeps its first 254 characters. Any other value is assigned as it is.
            int index;
            string strVal;
            foreach (var fieldValue in dictionary)
            {
                index = featureClass.FindField(fieldValue.Key);
                if (index == -1) continue;
                var iLen = featureClass.Fields.Field[index].Length;//字段长度
                if (featureClass.Fields.Field[index].Type.Equals(esriFieldType.esriFieldTypeString) && (strVal = fieldValue.Value as string) != null)//字符串
                {
                    strVal = strVal.Length > iLen ? strVal.Substring(0, iLen) : strVal;
                    featureBuffer.Value[index] = strVal;
                }
                else
                {
                    featureBuffer.Value[index] = fieldValue.Value;
                }
            }

            if (geometry != null)
            {
                featureBuffer.Shape = geometry;
            }

            featureCursor.InsertFeature(featureBuffer);
            // Flushes at every 1000th counted record, so a page of 2000 results flushes at most
            // twice. Inserts after the last flush remain in the cursor's buffer.
            if ((bufferCount % 1000) == 0)
            {
                featureCursor.Flush();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Table form of the writer, with the same field matching and truncation but no periodic
        /// flush. The caller flushes the cursor after its last row.
        /// </summary>
        private void WriteRecord(ITable table, ICursor cursor, IRowBuffer rowBuffer,
            Dictionary<string, object> dictionary)
        {
            int index;
            string strVal;
            foreach (var fieldValue in dictionary)
            {
                index = table.FindField(fieldValue.Key);
                if (index == -1) continue;
                var iLen = table.Fields.Field[index].Length;//字段长度
                if (table.Fields.Field[index].Type.Equals(esriFieldType.esriFieldTypeString) && (strVal = fieldValue.Value as string) != null)//字符串
                {
                    strVal = strVal.Length > iLen ? strVal.Substring(0, iLen) : strVal;
                    rowBuffer.Value[index] = strVal;
                }
                else
                {
                    rowBuffer.Value[index] = fieldValue.Value;
                }
            }

            cursor.InsertRow(rowBuffer);
        }

        /// <summary>
        /// Its argument is ignored. It redraws every row from the bound objects and is meant to be
        /// called through _syncContext.Post from worker threads.
        /// </summary>
        private void RefreshProgress(object obj)
        {
            gridControl1.RefreshDataSource();
        }

        /// <summary>
        /// Post callback that logs the posted object's text as information on the UI thread.
        /// </summary>
        private void WriteInfo(object obj)
        {
            LogHelper.Info(obj.ToString());
        }

        private void WriteError(object obj)
        {
            LogHelper.Error(obj.ToString());
        }

        /// <summary>
        ///     创建表达式
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <param name="objectId">数据id</param>
        /// <returns></returns>
        private Expression<Func<CheckResult, bool>> CreateExpression(string taskId, string objectId)
        {
            // Base filter: task and object ids, both compared case-insensitively under the current
            // culture.
            Expression<Func<CheckResult, bool>> realExpression =
                s => s.TaskId.Equals(taskId, StringComparison.CurrentCultureIgnoreCase)
                     && s.ObjectId.Equals(objectId, StringComparison.CurrentCultureIgnoreCase);
            // The ticked type boxes are joined with Or and then combined with And. Example: only
            // Error and Fatal ticked gives ids && (Error || Fatal). With no box ticked, no type
            // filter is added at all, so every result type of the object is exported.
            Expression<Func<CheckResult, bool>> resultTypeExpression = null;
            if (cbxError.Checked)
            {
                Expression<Func<CheckResult, bool>> expression = p => p.ResultType.Equals(EnumResultType.Error);
                resultTypeExpression = expression;
            }

            if (cbxWarming.Checked)
            {
                Expression<Func<CheckResult, bool>> expression = p => p.ResultType.Equals(EnumResultType.Warming);
                resultTypeExpression = resultTypeExpression == null
                    ? expression
                    : resultTypeExpression.Or(expression);
            }

            if (cbxFatal.Checked)
            {
                Expression<Func<CheckResult, bool>> expression = p => p.ResultType.Equals(EnumResultType.Fatal);
                resultTypeExpression = resultTypeExpression == null
                    ? expression
                    : resultTypeExpression.Or(expression);
            }

            if (cbxMessage.Checked)
            {
                Expression<Func<CheckResult, bool>> expression = p => p.ResultType.Equals(EnumResultType.Message);
                resultTypeExpression = resultTypeExpression == null
                    ? expression
                    : resultTypeExpression.Or(expression);
            }

            if (resultTypeExpression != null)
            {
                realExpression = realExpression.And(resultTypeExpression);
            }

            return realExpression;
        }

        /// <summary>
        /// Reads the focused row's IsExport, writes the opposite value back and refreshes the grid.
        /// A null cell value makes the bool cast throw, which ends up in the fatal message box.
        /// </summary>
        private void RepositoryItemCheckEdit1_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                var focusedRowCellValue = (bool)gridView1.GetFocusedRowCellValue("IsExport");
                gridView1.SetFocusedRowCellValue("IsExport", !focusedRowCellValue);
                gridControl1.RefreshDataSource();
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("初始化任务意见异常", exception);
            }
        }

        /// <summary>
        ///     根据白名单过滤任务意见
        /// </summary>
        /// <param name="checkResults"></param>
        private void FilterByWhiteRoster(List<CheckResult> checkResults)
        {
            var checkResultSubs = from v in checkResults
                                  where _whiteRosters.FindIndex(r => r.TaskId.Equals(v.TaskId)
                                                                     && r.ObjectName.Equals(v.ObjectName)
                                                                     && r.RuleName.Equals(
                                                                         v.RuleName)
                                                                     && r.ResultDes.Equals(v.Describe)) < 0
                                  select v;
        }
    }
}
