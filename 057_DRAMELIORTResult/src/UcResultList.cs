/*
 * Shows the review results of the current check task in an editable DevExpress grid (gridView2 on
 * gridControl2) and turns grid and toolbar actions into database writes and host notifications.
 * LoadTask or the refresh button calls RefreshDataSource, which pages the task's results, joined
 * with their object names, out of the database into _checkResults. It binds that list to the grid
 * and rebuilds the per-rule counts in _ruleSummaryInfos that group rows display, and RefreshFilter
 * then writes per-type counts onto the three type buttons. Cell edits, confirmations, screenshots
 * and deletions re-read the stored record through ResultManager before writing, and deletions also
 * raise events so the host can refresh its rule tree and map layers. AppInfo.CurCheckTask,
 * _activeCheckObject, _checkResults and _ruleSummaryInfos are the shared state these paths read
 * and reset, and the toolbar can export the whole task to a Word report or to point, line and
 * polygon shapefile layers through GDAL/OGR.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Linq.Expressions;

using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Exporter;
using OSGeo.GDAL;
using OSGeo.OGR;
using OSGeo.OSR;
using DRAMELIO.Frame.Tools;
using DRAMELIO.Frame.UI;
using DRAMELIO.RT.Report;
using DRAMELIO.Frame.Utility.Helper;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.RT.OsgData.Entity;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Base.Info;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;

namespace DRAMELIO.RT.Result
{
    /// <summary>
    /// 检查结果显示界面
    /// </summary>
    public partial class UcResultList : DevExpress.XtraEditors.XtraUserControl
    {
        #region 委托及事件
        /// <summary>
        /// Every raise of this event in this control passes CheckResult Ids, whatever the parameter
        /// is called: the focused row's Id on zoom, edit or double-click, the deleted rows' Ids on
        /// delete, and every formerly bound Id on clear-all.
        /// </summary>
        public delegate void DeleteLayerAndUpdateView(List<string> layerNames);
        public delegate void ShowResultAdd();
        public delegate void ShowResultEdit();
        public delegate void UpdateResultEdit(string resultId);
        /// <summary>
        /// Raised only by UpdateRulesTree, which passes an empty objectId.
        /// </summary>
        public delegate void UpdateRuleTree(List<CheckRule> loadRules, string objectId = "");
        /// <summary>
        /// Receives a CheckResult Id; on a double-click with no focused CheckResult the value
        /// passed is null.
        /// </summary>
        public delegate void ZoomToOpinionMarkDelegate(string name);

        //更新检查规则目录树
        public event UpdateRuleTree UpdateRuleTreeEvent;
        //更新编辑意见
        public event UpdateResultEdit UpdateResultEditEvent;
        //显示添加意见
        public event ShowResultAdd ShowResultAddEvent;
        //显示编辑意见
        public event ShowResultEdit ShowResultEditEvent;
        //缩放至意见标注
        public event ZoomToOpinionMarkDelegate ZoomToOpinionMarkEvent;
        //删除定位图层并更新视图
        public event DeleteLayerAndUpdateView DeleteLayerAndUpdateViewEvent;
        #endregion

        #region 成员变量

        //加载对象
        private CheckObject _activeCheckObject;
        //检查结果
        private List<CheckResult> _checkResults;

        //统计信息
        private Dictionary<string, RuleSummaryInfo> _ruleSummaryInfos;

        //截图工具窗体
        private FrmScreenshot _frmScreenshot;

        /// <summary>
        /// 分页大小，分页索引从1开始
        /// </summary>
        private int _pageSize = 10000;
        #endregion

        #region 初始化
        /// <summary>
        /// The designer setup has to run first so that gridView2 and the bar items exist before any
        /// handler is attached to them.
        /// </summary>
        public UcResultList()
        {
            InitializeComponent();

            // Starting width of the row-number column; GridView1_TopRowChanged replaces it with a
            // measured width as the user scrolls.
            gridView2.IndicatorWidth = 40;
            // The handlers named GridView1_* are attached to gridView2, the view of gridControl2
            // that every method here binds and reads; the designer's gridView1 gets no handlers
            // here.
            gridView2.CustomDrawRowIndicator += GridView1_CustomDrawRowIndicator;
            gridView2.TopRowChanged += GridView1_TopRowChanged;
            gridView2.CellValueChanged += GridView1_CellValueChanged;
            gridView2.KeyDown += GridView1_KeyDown;
            gridView2.RowClick += GridView1_RowClick;
            gridView2.RowCellClick += GridView1_RowCellClick;
            gridView2.ColumnFilterChanged += GridView1_ColumnFilterChanged;
            gridView2.CustomDrawGroupRow += GridView1_CustomDrawGroupRow;
            gridView2.CustomDrawCell += GridView1_CustomDrawCell;

            btnAddRecord.ItemClick += BtnAddRecord_ItemClick;
            btnEditRecord.ItemClick += BtnEditRecord_ItemClick;
            btnDeleteAll.ItemClick += BtnDeleteAll_ItemClick;
            btnDeleteReord.ItemClick += BtnDeleteRecord_ItemClick;
            btnExportRecord.ItemClick += BtnExportRecord_ItemClick;
            btnVectorRecord.ItemClick += BtnVectorRecord_ItemClick;
            btnZoomToObj.ItemClick += BtnZoomToObj_ItemClick;
            btnPanToEntities.ItemClick += BtnPanToEntities_ItemClick;
            btnCutImg.ItemClick += BtnCutImg_ItemClick;
            btnViewImg.ItemClick += BtnViewImg_ItemClick;
            btnDeleteImg.ItemClick += BtnDeleteImg_ItemClick;
            // The popup's item states are recomputed each time it opens, from the selection at
            // that moment.
            popupMenu1.Popup += PopupMenu1_Popup;
            btnReSelect.ItemClick += BtnReSelect_ItemClick;
            btnRefresh.ItemClick += BtnRefresh_ItemClick;
            btnClearFilter.ItemClick += BtnClearFilter_ItemClick;
            ckGroupByRule.ItemClick += CkGroupByRule_ItemClick;
            // No data source is bound yet, so RowCount is 0 and the delete, zoom, screenshot,
            // clear-filter and grouping items start disabled until ReadResultByUnionPage finds
            // results.
            TopMenuEnable(gridView2.RowCount > 0);
        }
        #endregion

        #region 风格处理及公共函数
        /// <summary>
        /// Runs for every cell paint. It changes only the object-name cell of a row whose ObjectId
        /// equals AppInfo.CurDataId, using an ordinal, case-sensitive comparison.
        /// </summary>
        private void GridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            try
            {
                var selectedRow = gridView2.GetRow(e.RowHandle) as CheckResult;
                // Rows that are not CheckResult objects, such as group rows, keep the grid's
                // default drawing.
                if (selectedRow == null)
                {
                    return;
                }
                // The match is on the column's Name, not its FieldName, so only a column named
                // "colCheckObjectName" gets the bold font.
                if (e.Column.Name.Equals("colCheckObjectName") && !string.IsNullOrWhiteSpace(AppInfo.CurDataId) && AppInfo.CurDataId.Equals(selectedRow.ObjectId))
                {
                    Font f = new Font(e.Appearance.Font, FontStyle.Bold);  // 加粗样式
                    e.Appearance.Font = f;
                    // Interpolating the cell value turns a null value into an empty string, so
                    // empty cells draw blank.
                    e.DisplayText = $"{e.CellValue}";
                }
                else
                {
                    e.DisplayText = $"{e.CellValue}";
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("检查意见单元格样式修改异常，", ex);
            }
        }

        /// <summary>
        /// 更新检查对象
        /// </summary>
        /// <param name="checkTask"></param>
        /// <param name="checkObject"></param>
        public void UpdateCheckObject(CheckTask checkTask, CheckObject checkObject)
        {
            // Updates when the object is non-null and no active object is set yet or its Id
            // differs, ignoring case. A null argument leaves the task and the active object
            // unchanged.
            if (!(checkObject == null || _activeCheckObject != null && checkObject.Id.Equals(_activeCheckObject.Id, StringComparison.CurrentCultureIgnoreCase)))
            {
                // 设定当前选中的检查任务
                AppInfo.CurCheckTask = checkTask;
                // 记录检查对象
                _activeCheckObject = checkObject;
            }
        }

        /// <summary>
        /// 加载检查意见
        /// </summary>
        /// <param name="checkTask"></param>
        public void LoadTask(CheckTask checkTask)
        {
            // A null task clears the grid and the type captions but leaves AppInfo.CurCheckTask
            // and _checkResults as they were. A non-null task becomes current before the reload,
            // so that RefreshFilter counts against it.
            try
            {
                //检查任务不存在重新加载，刷新界面
                if (checkTask == null)
                {
                    ControlClear();
                    return;
                }
                // 设定当前选中的检查任务
                AppInfo.CurCheckTask = checkTask;

                // 更新检查记录
                RefreshDataSource(checkTask);
                // Runs after the data is bound because, while a column filter is active, the
                // captions are counted from the grid's filtered rows.
                RefreshFilter();
            }
            catch (Exception e)
            {
                // RefreshDataSource logs its own errors, so the failures that reach this catch
                // come from ControlClear, from setting the task or from RefreshFilter's database
                // counts.
                LogHelper.Error("检查任务，检查结果加载失败", e);
                XtraMessageBoxEx.ShowError("检查结果加载失败", e);
            }
        }

        /// <summary>
        /// 控件清空
        /// </summary>
        private void ControlClear()
        {
            //记录列表
            gridControl2.DataSource = null;
            // Rebinding after the source is set to null makes the grid drop its visible rows.
            gridControl2.RefreshDataSource();

            // The captions lose their counts until RefreshFilter or a column filter change writes
            // them again.
            btnErrorFilter.Caption = "非常重要";
            btnWaringFilter.Caption = "重要";
            btnInfoFilter.Caption = "一般";
            // PerformClick raises the item's ItemClick, which runs BtnClearFilter_ItemClick and
            // empties gridView2's ActiveFilterString.
            btnClearFilter.PerformClick();
        }

        /// <summary>
        /// 根据检查任务刷新检查意见
        /// </summary>
        /// <param name="checkTask"></param>
        private void RefreshDataSource(CheckTask checkTask)
        {
            // Replaces _checkResults and the grid's source with a fresh load of the task's
            // results. Errors are only logged, so after a failure the grid keeps whatever list was
            // bound at that point.
            try
            {
                // Start time for the load duration that is written to the log.
                DateTime startTime = DateTime.Now;
                // A null task also clears the global current task and binds an empty list, so
                // later RefreshFilter calls return early.
                if (checkTask == null)
                {
                    AppInfo.CurCheckTask = checkTask;
                    _checkResults = new List<CheckResult>();
                    gridControl2.DataSource = new List<CheckResult>();
                    gridControl2.RefreshDataSource();

                    LogHelper.Info($"检查意见：未找到检查任务，退出检查意见加载。");
                    return;
                }

                //记录列表
                _checkResults = new List<CheckResult>();
                // Binding a new empty list first means that ReadResultByUnionPage, which starts
                // from the grid's current source, appends to an empty list and not to the previous
                // load.
                gridControl2.DataSource = new List<CheckResult>();

                //初始化规则Ids集合
                List<CheckRule> _rules = new ServerRuleManager().GetList(v => v.SchemeId.Equals(checkTask.SchemeId));
                //规则名称匹配集合
                var ruleDics = new Dictionary<string, CheckRule>();
                // Maps rule Id to rule so rows can be named. A duplicate rule Id makes
                // Dictionary.Add throw; the catch below logs it and the grid stays bound to the
                // empty list.
                _rules.ForEach(v => ruleDics.Add(v.Id, v));

                // 分页读取数据
                ReadResultByUnionPage(ruleDics);

                // The grid is bound to the very list held in _checkResults, so changes the grid
                // makes to its source are changes to _checkResults.
                gridControl2.DataSource = _checkResults;
                gridControl2.RefreshDataSource();
                gridView2.RefreshData();
                // The logged count is the size of the full list across all pages.
                LogHelper.Info($"检查意见：检查意见加载完成，共查询到{_checkResults.Count}条检查记录，用时[{DateTimeExt.GetDiff(startTime, DateTime.Now)}]。");

                // 更新统计信息
                UpdateRuleSummaryInfo();
            }
            catch (Exception ex)
            {
                LogHelper.Error("检查结果加载失败", ex);
            }
        }

        /// <summary>
        /// 分页读取检查意见记录,优化为上层检查意见创建模型及（检查规则Key-value），优化大量检查意见时grigView数据绑定性能低效问题
        /// </summary>
        /// <param name="ruleDics"></param>
        private void ReadResultByUnionPage(Dictionary<string, CheckRule> ruleDics)
        {
            // 读取数据
            int readPage = 1;
            var manager = new ResultManager();
            // Starts from the grid's current source when it is a List<CheckResult>, otherwise from
            // a new list; RefreshDataSource has just bound an empty one.
            _checkResults = gridView2.DataSource as List<CheckResult> ?? new List<CheckResult>();
            // Read once, so every page query uses the same task Id even if the global changes
            // during the loop.
            var checkTask = AppInfo.CurCheckTask;
            // Each pass reads one page of the task's Error, Warning and Info results, left-joined
            // to CheckObject so that a missing or unnamed object shows "未知数据". The projection
            // leaves out the Img bytes and the Entity geometry: Image is set to 0 when a
            // screenshot exists and 3 when not, and Confirm is true only for IsConfirm "是".
            // Screenshot viewing and both exports therefore re-read full records from the
            // database.
            while (true)
            {
                // 分页读取意见记录，根据检查任务查询检查意见联合检查意见的数据名称
                var results = manager.Db.Queryable<CheckResult, CheckObject>((t, o) => new DRAMELIO.Frame.Data.JoinQueryInfos(DRAMELIO.Frame.Data.JoinType.Left, t.ObjectId == o.Id)
                    ).Where(t => checkTask.Id == t.TaskId  && ((int)t.ResultType == (int)EnumResultType.Error || (int)t.ResultType == (int)EnumResultType.Info || (int)t.ResultType == (int)EnumResultType.Warning)).Select((t, o) => new CheckResult()
                    {
                        Id = t.Id,
                        TaskId = t.TaskId,
                        ObjectId = t.ObjectId,
                        //数据对象名称为只查询临时字段不入表
                        ObjectName = ((o == null || o.Name==null || o.Name=="") ? "未知数据" : o.Name),//直接关联查询数据模型，如果不存在返回未知数据
                        RuleId = t.RuleId,
                        Describe = t.Describe,
                        ResultType = t.ResultType,
                        Image = t.Img == null ? 3 : 0,
                        IsConfirm = t.IsConfirm,
                        Confirm = "是".Equals(t.IsConfirm),
                        Remark = t.Remark,
                        X = t.X,
                        Y = t.Y,
                        Z = t.Z
                    }).ToPageList(readPage, _pageSize);
                // The loop ends on the first null or empty page. With _pageSize 10000 and 25000
                // matching rows, pages 1 to 3 return 10000, 10000 and 5000 rows and page 4 comes
                // back empty, so four queries run.
                if (results == null || results.Count < 1)
                {
                    break;
                }

                // 添加到列表
                results.ForEach(v =>
                {
                    // A null RuleId is looked up as ""; an Id that is not among the scheme's rules
                    // gives "未知规则".
                    v.RuleName = ruleDics.ContainsKey(v.RuleId ?? "") ? ruleDics[v.RuleId].Name : "未知规则";
                    // Index for the type column's image combo: Error gives 2, Info gives 0, and
                    // the remaining type, Warning, gives 1. These match the combo items 消息 0, 警告 1
                    // and 错误 2, and GridView1_CellValueChanged maps an edited index back by adding
                    // 1.
                    v.ResultTypeImg = (int)EnumResultType.Error == (int)v.ResultType ? 2 : EnumResultType.Info == v.ResultType ? 0 : 1;

                });
                _checkResults.AddRange(results);

                //大数据量时手动将GC回收，以做提升
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // 下一页
                readPage++;
            }

            // Row-dependent toolbar items are enabled only when at least one result was loaded.
            TopMenuEnable(_checkResults != null && _checkResults.Count > 0);
        }

        /// <summary>
        /// 根据检查任务Id和数据对象Id信息生成检查结果过滤条件
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="objectId"></param>
        /// <param name="error">是否查询非常重要意见</param>
        /// <param name="warring">是否查询重要意见</param>
        /// <param name="info">是否查询一般意见</param>
        /// <returns></returns>
        private Expression<Func<CheckResult, bool>> Filter(string taskId, string objectId, bool error = true, bool warring = true, bool info = false)
        {
            // Builds a database predicate for counting. The task and object conditions are ANDed
            // when their Ids are not blank, the chosen result types are ORed, and the two parts
            // are then ANDed. For example, Filter("T", "O", true, true, false) gives
            // "T".Equals(TaskId) && "O".Equals(ObjectId) && (Error || Warning).
            var filters = new List<Expression<Func<CheckResult, bool>>>();
            Expression<Func<CheckResult, bool>> filter = null;

            // 构造检查任务条件
            Expression<Func<CheckResult, bool>> taskFilter = null;
            if (!string.IsNullOrWhiteSpace(taskId))
            {
                // The lambdas capture the parameters, so the expressions carry the Id values into
                // the database query.
                taskFilter = v => taskId.Equals(v.TaskId);
                filter = taskFilter;
            }

            // 构造数据对象条件
            Expression<Func<CheckResult, bool>> ojbectFilter = null;
            if (!string.IsNullOrWhiteSpace(objectId))
            {
                ojbectFilter = v => objectId.Equals(v.ObjectId);
                // Without a task Id, the object condition alone starts the filter.
                filter = filter == null ? ojbectFilter : filter.And(ojbectFilter);
            }

            // 检查结果类型
            // 构造错误条件
            Expression<Func<CheckResult, bool>> errorFilter = null;
            if (error)
            {
                errorFilter = v => (int)EnumResultType.Error == (int)v.ResultType;
                filters.Add(errorFilter);
            }

            // 构造警告条件
            Expression<Func<CheckResult, bool>> warringFilter = null;
            if (warring)
            {
                warringFilter = v => (int)EnumResultType.Warning == (int)v.ResultType;
                filters.Add(warringFilter);
            }

            // 构造信息条件
            Expression<Func<CheckResult, bool>> infoFilter = null;
            if (info)
            {
                infoFilter = v => (int)EnumResultType.Info == (int)v.ResultType;
                filters.Add(infoFilter);
            }

            // 结果条件
            Expression<Func<CheckResult, bool>> typeFilter = null;
            for (int i = 0; i < filters.Count; i++)
            {
                // Folds the chosen types with Or; with error and info chosen, typeFilter becomes
                // errorFilter.Or(infoFilter).
                typeFilter = typeFilter == null ? filters[i] : typeFilter.Or(filters[i]);
            }

            // 设置过滤条件
            filter = filter == null ? typeFilter : typeFilter == null ? filter : filter.And(typeFilter);
            // With no type chosen, the result is null even when task or object Ids were given, and
            // RefreshFilter counts a null filter as zero.
            if (filters.Count == 0)
            {
                filter = null;
            }

            return filter;
        }

        /// <summary>
        /// 过滤取值刷新
        /// </summary>
        private void RefreshFilter()
        {
            // Without a current task, the captions keep their current text.
            if (AppInfo.CurCheckTask == null)
                return;
            // With a column filter active, the counts come from the grid's filtered rows; that
            // handler ignores its arguments, so passing nulls is fine.
            if (!string.IsNullOrWhiteSpace(gridView2.ActiveFilterString))
            {
                GridView1_ColumnFilterChanged(null, null);
               
            }
            else
            {
                // 计算非常重要
                var errorFilter = Filter(AppInfo.CurCheckTask.Id, _activeCheckObject?.Id, true, false, false);
                // These counts come from the database. When an active check object is set, they
                // cover only that object's results, although the grid holds the whole task. Each
                // type costs one Count query through a new ResultManager.
                var errorCount = errorFilter == null ? 0 : new ResultManager().Count(errorFilter);
                btnErrorFilter.Caption = $"非常重要{errorCount}";
                // 计算重要
                var warringFilter = Filter(AppInfo.CurCheckTask.Id, _activeCheckObject?.Id, false,true,false);
                var warringCount = warringFilter == null ? 0 : new ResultManager().Count(warringFilter);
                btnWaringFilter.Caption = $"重要{warringCount}";
                // 计算一般
                var infoFilter = Filter(AppInfo.CurCheckTask.Id, _activeCheckObject?.Id,false,false,true);
                var infoCount = infoFilter == null ? 0 : new ResultManager().Count(infoFilter);
                btnInfoFilter.Caption = $"一般{infoCount}";
            }
        }

        /// <summary>
        /// 加载检查意见对象(无实际业务参与，可后期扩展)
        /// </summary>
        /// <param name="checkObject"></param>
        public void LoadCheckObject(CheckObject checkObject)
        {
        }

        /// <summary>
        /// 刷新检查意见表
        /// </summary>
        public void RefreshGridControl()
        {
            // Re-reads the bound list into the view without querying the database, so it shows
            // in-memory changes only.
            gridView2.RefreshData();
        }

        /// <summary>
        /// 根据检查规则,过滤检查意见
        /// </summary>
        /// <param name="checkRule">检查规则实体</param>
        public void FilterByRule(CheckRule checkRule)
        {
            try
            {
                // Does nothing before any results are loaded or when the loaded list is empty.
                if (checkRule == null || _checkResults == null || _checkResults.Count < 1)
                    return;
                // Single quotes in the name are doubled for the filter criteria syntax. Rule name
                // A'B gives [RuleName] = 'A''B', and a null name gives [RuleName] = ''.
                gridView2.ActiveFilterString = "[RuleName] = '" + checkRule.Name?.Replace("'", "''") + "'";
                // Opens every group so that the filtered rows are visible when grouping by rule is
                // on.
                gridView2.ExpandAllGroups();
                gridControl2.Refresh();
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验：检查规则过滤错误", ex);
            }
        }

        /// <summary>
        /// 工具栏按钮可用状态
        /// </summary>
        /// <param name="enable"></param>
        private void TopMenuEnable(bool enable)
        {
            // Only items that act on existing rows are toggled; add, edit, refresh and both export
            // buttons keep their state, and the export handlers check RowCount themselves.
            btnDeleteAll.Enabled = enable;
            btnDeleteReord.Enabled = enable;
            btnZoomToObj.Enabled = enable;
            btnCutImg.Enabled = enable;
            btnClearFilter.Enabled = enable;
            ckGroupByRule.Enabled = enable;
        }
        #endregion

        #region 检查意见事件
        /// <summary>
        /// 检查意见序号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GridView1_CustomDrawRowIndicator(object sender, DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventArgs e)
        {

            // Numbers rows from 1: handle 0 shows "1" and handle 9 shows "10". Negative handles,
            // which the grid uses for group rows, get no number.
            e.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            if (e.Info.IsRowIndicator)
            {
                if (e.RowHandle >= 0)
                {
                    e.Info.DisplayText = (e.RowHandle+1).ToString();
                }
            }
        }

        /// <summary>
        /// Resizes the row-number column to fit the numbers now on screen. For example, width 40
        /// with a measured 52 gives 36 &lt; 52, so the width becomes 52.
        /// </summary>
        void GridView1_TopRowChanged(object sender, EventArgs e)
        {
            GridView view = sender as GridView;
            if (view == null) return;
            int newWidth = CalcIndicatorWidth(view);
            if (view.IndicatorWidth - 4 < newWidth || view.IndicatorWidth + 4 > newWidth && view.IndicatorWidth != newWidth)
            {
                view.IndicatorWidth = newWidth;
            }
        }

        private int CalcIndicatorWidth(GridView view)
        {
            // A Graphics object from a throwaway control is used only to measure text in the row
            // font.
            Graphics G = new Control().CreateGraphics();
            SizeF sizeF = new SizeF();
            // The largest visible number is estimated as the top row index plus the number of row
            // infos on screen; top index 120 with 25 rows on screen measures "145".
            int maxLengthNumber = view.TopRowIndex + ((GridViewInfo)view.GetViewInfo()).RowsInfo.Count;
            // With nothing on screen, "30" is measured so that the column keeps room for two
            // digits.
            if (maxLengthNumber == 0) maxLengthNumber = 30;
            sizeF = G.MeasureString(maxLengthNumber.ToString(), view.Appearance.Row.Font);
            // Adds 40 pixels to the text width; if "145" measures 21 pixels, the column becomes 61
            // wide.
            return Convert.ToInt32(sizeF.Width) + 40;
        }

        /// <summary>
        /// 修改检查记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Writes one edited cell back to the database. The stored record is re-read by Id and
            // only the edited field is copied onto it, so fields that grid rows never load, such
            // as Img and Entity, keep their stored values. Update runs for any column; for a
            // column that is not one of the three below, the re-read record is written back
            // unchanged.
            try
            {
                CheckResult checkResult = gridView2.GetRow(e.RowHandle) as CheckResult;
                if (checkResult == null)
                    return;

                CheckResult fresult = new ResultManager().GetById(checkResult.Id);
                // A record that has left the database since loading is not written back.
                if (fresult == null)
                    return;

                //检查信息都能修改
                if ("ResultTypeImg".Equals(e.Column.FieldName))
                {
                    //自定义检查信息类型
                    checkResult.ResultType = (EnumResultType)((int)checkResult.ResultTypeImg + 1);

                    // For example, ResultTypeImg 2 (错误) gives (EnumResultType)3 on both the row
                    // and the stored record.
                    fresult.ResultType = (EnumResultType)((int)checkResult.ResultTypeImg + 1);
                }

                if ("Confirm".Equals(e.Column.FieldName))
                {
                    // 检查结果检查核验确认字段设置
                    checkResult.IsConfirm = (checkResult.Confirm) ? "是" : "否";

                    // Stored as the text "是" or "否", the same values the loader turns back into
                    // Confirm.
                    fresult.IsConfirm = (checkResult.Confirm) ? "是" : "否";
                }

                if ("Describe".Equals(e.Column.FieldName))
                {
                    checkResult.Describe = $"{e.Value}";

                    // A null e.Value is stored as an empty string.
                    fresult.Describe = $"{e.Value}";
                }

                // 更新检查结果
                new ResultManager().Update(fresult);
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验，数据修改失败", ex);
            }
        }

        /// <summary>
        /// 删除检查记录
        /// </summary>
        /// <param name="ruleIds"></param>
        /// <param name="resultIds"></param>
        private void DeleteSelectResult(out List<string> ruleIds, out List<string> resultIds)
        {
            // Both out lists are assigned before any early return, so callers get empty lists when
            // nothing is selected or the user declines.
            resultIds = new List<string>();
            ruleIds = new List<string>();

            // 选中行号
            List<int> rows = GetGroupRows(gridView2.GetSelectedRows());
            // GetGroupRows has already turned selected group rows into their data rows, so an
            // empty list means nothing usable was selected.
            if (rows == null || rows.Count < 1)
                return;
            if (!XtraMessageBoxEx.ShowQuestion("是否删除检查结果？"))
                return;

            resultIds = new List<string>();
            foreach (var index in rows)
            {
                // Negative handles are group rows; their data rows were added separately.
                if (index < 0)
                    continue;

                CheckResult check = (CheckResult)gridView2.GetRow(index);
                if (check == null)
                    continue;

                resultIds.Add(check.Id);
                // ruleIds holds each rule at most once, for the rule tree update that follows.
                if (!ruleIds.Contains(check.RuleId)) ruleIds.Add(check.RuleId);
                //修改统计信息
                if (_ruleSummaryInfos.ContainsKey(check.RuleName))
                {
                    // Subtracts the row from its rule's counts so that group headers stay right
                    // without a reload; the summaries are keyed by RuleName.
                    _ruleSummaryInfos[check.RuleName].UpdateCount(check, false);
                }
            }

            // When the selection yielded no CheckResult rows, this falls back to the delete-all
            // path, which asks its own confirmation.
            if (resultIds.Count < 1)
            {
                BtnDeleteAll_ItemClick(null, null);
                return;
            }

            // 更新检查结果和目录树
            new ResultManager().DeleteByIds(resultIds.ToArray());
            // Rows are removed from the database by Id first, then from the grid's bound list,
            // which is _checkResults.
            gridView2.DeleteSelectedRows();
            gridView2.ClearSelection();
            gridControl2.RefreshDataSource();
            // Recounts the type captions after the removal.
            RefreshFilter();
            // Once the last row is gone, the row tools are disabled and the active object is
            // forgotten, so RefreshFilter's database counts cover the whole task again.
            if (_checkResults == null || _checkResults.Count < 1)
            {
                TopMenuEnable(false);
                _activeCheckObject = null;
            }//刷新工具条状态
        }

        /// <summary>
        /// Expands row handles into data-row handles, recursing into nested groups. A selected
        /// group holding two subgroups of 3 rows each yields 6 handles, and null or empty input
        /// gives an empty list.
        /// </summary>
        private List<int> GetGroupRows(int[] rows)
        {
            var rowIndex = new List<int>();
            if (rows == null || rows.Length < 1)
                return rowIndex;

            foreach (var r in rows)
            {
                if (!gridView2.IsGroupRow(r))
                {
                    rowIndex.Add(r);
                }
                else//组节点
                {
                    //获取子行数
                    int childRowCount = gridView2.GetChildRowCount(r);
                    for (int i = 0; i < childRowCount; i++)
                    {
                        //判断是否子分组
                        int childRowHandle = gridView2.GetChildRowHandle(r, i);
                        rowIndex.AddRange(GetGroupRows(new int[] { childRowHandle }));
                    }
                }
            }
            return rowIndex;
        }

        /// <summary>
        /// 按Delete键删除检查记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridView1_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Delete with no selected rows goes to the clear-all path and its confirmation.
                if (e.KeyCode.Equals(Keys.Delete) && gridView2.GetSelectedRows().Length < 1)
                {
                    BtnDeleteAll_ItemClick(null, null);
                    return;
                }
                if (e.KeyCode.Equals(Keys.Delete))
                {
                    List<string> ruleIds, ruleResultIds;
                    // If the user declines, both lists come back empty, so UpdateRulesTree reloads
                    // every rule of the scheme and the layer event receives an empty list.
                    DeleteSelectResult(out ruleIds, out ruleResultIds);
                    UpdateRulesTree(ruleIds);

                    DeleteLayerAndUpdateViewEvent?.Invoke(ruleResultIds);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验：检查结果删除失败", ex);
                XtraMessageBoxEx.ShowError("检查结果删除失败", ex);
            }
        }
        #endregion

        #region 右键事件

        /// <summary>
        /// 缩放至对象
        /// </summary>
        private void BtnZoomToObj_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Negative handles mean a focused group row or no focus at all, and nothing
                // happens then.
                if (gridView2.FocusedRowHandle > -1)
                {
                    var mark = (gridView2.GetFocusedRow() as CheckResult)?.Id ?? "";
                    // The layer event for this one Id is raised before the zoom event, and a
                    // non-CheckResult row sends "".
                    DeleteLayerAndUpdateViewEvent?.Invoke(new List<string> { mark });

                    ZoomToOpinionMarkEvent?.Invoke(mark);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验，缩放至对象错误", ex);
                XtraMessageBoxEx.ShowError("缩放至对象错误", ex);
            }
        }

        /// <summary>
        /// 平移至对象
        /// </summary>
        private void BtnPanToEntities_ItemClick(object sender, ItemClickEventArgs e)
        {
        }
        #endregion

        #region 截图右键菜单
        /// <summary>
        /// 菜单弹出即更新菜单不可用状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PopupMenu1_Popup(object sender, EventArgs e)
        {
            try
            {
                // More than one selected row disables the items that act on a single row.
                bool multiSelect = gridView2.GetSelectedRows() != null && gridView2.GetSelectedRows().Length > 1;
                //定位菜单
                btnZoomToObj.Enabled = !multiSelect;
                btnPanToEntities.Enabled = !multiSelect;
                btnViewImg.Enabled = !multiSelect;
                btnCutImg.Enabled = !multiSelect;

                var selectedRow = gridView2.GetRow(gridView2.FocusedRowHandle) as CheckResult;
                // With a group row focused, the states set above from the selection stay as they
                // are.
                if (selectedRow == null)
                {
                    return;
                }
                // The screenshot items follow the focused row's screenshot flag. This overrides the
                // multi-select setting above whenever a row is focused.
                btnViewImg.Enabled = selectedRow.Img != null || selectedRow.Image == 0;
                btnDeleteImg.Enabled = selectedRow.Img != null || selectedRow.Image == 0;

            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验：右键菜单展开错误", ex);
            }
        }

        /// <summary>
        /// 指定行定位检查对象
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridView1_RowClick(object sender, RowClickEventArgs e)
        {
            try
            {
                // Only a left double-click acts. The layer event gets "" when no CheckResult is
                // focused, while the zoom and edit events get the null Id.
                if (e.Button.Equals(MouseButtons.Left) && e.Clicks.Equals(2))
                {
                    var mark = (gridView2.GetFocusedRow() as CheckResult)?.Id;
                    DeleteLayerAndUpdateViewEvent?.Invoke(new List<string> { mark ?? "" });
                    ZoomToOpinionMarkEvent?.Invoke(mark);
                    UpdateResultEditEvent?.Invoke(mark);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验：表格行单击错误", ex);
            }
        }

        private void GridView1_ColumnFilterChanged(object sender, EventArgs e)
        {
            try
            {
                // Zero captions when no row survives the filter, or when nothing is bound.
                if (gridView2.DataController.GetAllFilteredAndSortedRows() == null || gridView2.DataController.GetAllFilteredAndSortedRows().Count < 1)
                {
                    btnErrorFilter.Caption = "非常重要0";
                    btnWaringFilter.Caption = "重要0";
                    btnInfoFilter.Caption = "一般0";
                    return;
                }
                //非常重要
                int ErrorCount = 0;
                //重要
                int WarringCount = 0;
                //一般
                int InfoCount = 0;
                // Counts every row left after filtering, across all groups, by its current
                // ResultType; types other than the three add nothing.
                foreach (object o in gridView2.DataController.GetAllFilteredAndSortedRows())
                {
                    var result = o as CheckResult;
                    if (result == null)
                        continue;
                    switch (result.ResultType)
                    {
                        case EnumResultType.Error:
                            ErrorCount += 1;
                            break;
                        case EnumResultType.Warning:
                            WarringCount += 1;
                            break;
                        case EnumResultType.Info:
                            InfoCount += 1;
                            break;
                    }
                }

                btnErrorFilter.Caption = $"非常重要{ErrorCount}";
                btnWaringFilter.Caption = $"重要{WarringCount}";
                btnInfoFilter.Caption = $"一般{InfoCount}";
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验：检查意见类型刷新错误", ex);
            }
        }

        /// <summary>
        /// 检查结果表数量统计
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridView1_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            try
            {
                // Builds a group row's caption from _ruleSummaryInfos, using the rule name of the
                // CheckResult behind the handle.
                CheckResult check = gridView2.GetRow(e.RowHandle) as CheckResult;
                if (check == null)
                    return;
                GridGroupRowInfo groupInfo = e.Info as GridGroupRowInfo;
                if (groupInfo == null)
                    return;
                // A rule name missing from the summaries keeps the grid's default group text.
                if (!_ruleSummaryInfos.ContainsKey(check.RuleName)) return;
                var content = check.RuleName + "    (";
                content = _ruleSummaryInfos[check.RuleName].Error < 1 ? (content) : (content + "非常重要" + "：" + _ruleSummaryInfos[check.RuleName].Error + "，");
                content = _ruleSummaryInfos[check.RuleName].Warring < 1 ? (content) : (content + "重要" + "：" + _ruleSummaryInfos[check.RuleName].Warring + "，");
                content = _ruleSummaryInfos[check.RuleName].Info < 1 ? (content) : (content + "一般" + "：" + _ruleSummaryInfos[check.RuleName].Info + "，");
                // Types with a zero count are left out. With RuleName "R", Error 2, Warring 0,
                // Info 5 and Sum 7, the text is "R    (非常重要：2，一般：5，共：7条记录)".
                content = content + "共：" + _ruleSummaryInfos[check.RuleName].Sum + "条记录" + ")";
                groupInfo.GroupText = content;
            }
            catch (Exception ex)
            {
                LogHelper.Error("统计信息修改异常：检查信息修改异常", ex);
            }
        }
        #endregion

        #region 图标右键菜单
        /// <summary>
        /// 截图
        /// </summary>
        private void BtnCutImg_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Nothing to attach a screenshot to when the grid has no rows.
                if (gridView2.RowCount < 1)
                    return;
                // Only one screenshot form is open at a time; a previous one is closed first.
                if (_frmScreenshot != null && !_frmScreenshot.IsDisposed)
                {
                    _frmScreenshot.Close();
                }
                // A null image starts the form without a picture.
                _frmScreenshot = new FrmScreenshot(null);
                // The capture is saved to whichever row is focused when the capture finishes, not
                // when the form opened.
                _frmScreenshot.FinishCaptureEvent += FrmScreenshot_FinishCaptureEvent;
                _frmScreenshot.Show();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowError("打开截图错误", ex);
            }
        }

        /// <summary>
        /// 查看截图
        /// </summary>
        private void BtnViewImg_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Acts on the focused row, which is also the row a left click on the screenshot
                // cell focuses.
                CheckResult rowSelected = gridView2.GetFocusedRow() as CheckResult;
                if (rowSelected == null)
                    return;

                // Grid rows never carry the screenshot bytes, so the stored record is read to get
                // them; no stored screenshot means nothing opens.
                CheckResult fresult = new ResultManager().GetById(rowSelected.Id);
                if (fresult == null || fresult.Img == null)
                    return;

                var imgInfo = fresult.Img;
                if (_frmScreenshot != null && !_frmScreenshot.IsDisposed)
                {
                    _frmScreenshot.Close();
                }
                // The stored bytes are turned into an image that the form shows.
                _frmScreenshot = new FrmScreenshot(ImageHelper.ReadImage(imgInfo));
                // Finishing a capture in this form also saves a new screenshot to the focused row.
                _frmScreenshot.FinishCaptureEvent += FrmScreenshot_FinishCaptureEvent;
                _frmScreenshot.Show();
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验，查看截图错误", ex);
                XtraMessageBoxEx.ShowError("查看截图错误", ex);
            }
        }

        /// <summary>
        /// 单元格单击：查看截图、批量确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridView1_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            try
            {
                // A left click on the screenshot cell opens the viewer for the focused row.
                if ("Image".Equals(e.Column.FieldName) && e.Button.Equals(MouseButtons.Left))
                {
                    BtnViewImg_ItemClick(null, null);
                }

                //矢量检查意见批量确认操作
                if ("Confirm".Equals(e.Column.FieldName) && e.Button.Equals(MouseButtons.Left))
                {
                    // Batch confirmation applies only when at least two rows are selected; a
                    // single row is toggled by the check editor itself.
                    int[] selectRows = gridView2.GetSelectedRows();
                    if (selectRows == null || selectRows.Length < 2)
                        return;
                    // e.CellValue is the clicked cell's value before the toggle.
                    if (!(e.CellValue is bool))
                        return;
                    // Every selected row gets the opposite of the clicked cell's value. With the
                    // clicked cell false and 3 rows selected, all three become true, including
                    // rows that were already true.
                    bool newConfirmStatus = !(bool)e.CellValue;
                    foreach (var i in selectRows)
                    {
                        // Values are written through the view, which updates the bound CheckResult
                        // objects.
                        gridView2.SetRowCellValue(i, "Confirm", newConfirmStatus);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验，单元格单击错误", ex);
            }
        }

        /// <summary>
        /// 删除截图
        /// </summary>
        private void BtnDeleteImg_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The confirmation comes before the selection check, so it is asked even when
                // nothing is selected.
                if (!XtraMessageBoxEx.ShowQuestion("是否删除截图？"))
                    return;
                int[] selectRowIndex = gridView2.GetSelectedRows();
                // With no selected rows, nothing is deleted.
                if (selectRowIndex == null || selectRowIndex.Length < 1)
                    return;

                List<CheckResult> ls = new List<CheckResult>();
                foreach (var index in selectRowIndex)
                {
                    CheckResult rowSelected = gridView2.GetRow(index) as CheckResult;
                    // Group row handles yield no CheckResult and are skipped.
                    if (rowSelected == null)
                        continue;

                    CheckResult fresult = new ResultManager().GetById(rowSelected.Id);
                    // Rows no longer in the database are skipped.
                    if (fresult == null)
                        continue;
                    //Dev动态绑定数据源列源，删除列一定删对数据源成员，不然界面数据源无法修改
                    rowSelected.Img = null;
                    // 3 is the no-screenshot flag the loader uses, so the row looks the same as
                    // one loaded without a screenshot.
                    rowSelected.Image = 3;
                    fresult.Img = null;
                    fresult.Image = 3;
                    ls.Add(fresult);
                    new ResultManager().Update(fresult);
                    // The cells are set as well, so the view shows the cleared flag without a
                    // reload.
                    gridView2.SetRowCellValue(index, "Image", 3);
                    gridView2.SetRowCellValue(index, "Img", null);
                }
                // Repaints all rows from the bound list after the loop.
                gridView2.RefreshData();
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验，删除截图错误", ex);
                XtraMessageBoxEx.ShowError("删除截图错误", ex);
            }
        }

        /// <summary>
        /// 截图完成后保存到检查意见
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmScreenshot_FinishCaptureEvent(object sender, FinishCaptureEventArgs e)
        {
            try
            {
                // Uses the row focused when the capture finishes.
                CheckResult rowSelected = gridView2.GetFocusedRow() as CheckResult;
                if (rowSelected == null)
                    return;

                CheckResult fresult = new ResultManager().GetById(rowSelected.Id);
                // The captured image is converted to stored bytes and flagged 0, the
                // has-screenshot value.
                fresult.Img = ImageHelper.ConvertImage(e.Image);
                fresult.Image = 0;
                // Only the flag goes into the grid; the bytes stay out of the bound rows, as in
                // the loader.
                gridView2.SetFocusedRowCellValue("Image", 0);
                new ResultManager().Update(fresult);
                // Runs after Update, so only the in-memory copy loses the bytes; the stored record
                // keeps them.
                fresult.Img = null;
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验，截图保存错误", ex);
                XtraMessageBoxEx.ShowError("截图保存错误", ex);
            }
        }
        #endregion

        #region toolbar toolstrip事件

        /// <summary>
        /// 反选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnReSelect_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Inverts the selection of each row handle from 0 to RowCount - 1: selected rows
                // are unselected and the rest are selected.
                for (int i = 0; i < gridView2.RowCount; i++)
                {
                    if (!gridView2.IsRowSelected(i))
                    {
                        gridView2.SelectRow(i);
                    }
                    else
                    {
                        gridView2.UnselectRow(i);
                    }
                }

                gridControl2.Refresh();
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验，反选错误", ex);
                XtraMessageBoxEx.ShowError("反选错误", ex); 
            }
        }

        /// <summary>
        /// 添加意见
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAddRecord_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Adding is handled by the host; the grid shows the new result after a refresh.
            ShowResultAddEvent?.Invoke();
        }

        /// <summary>
        /// 编辑意见
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEditRecord_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Needs a focused data row, since group rows and no focus have negative handles.
            if (gridView2.FocusedRowHandle > -1)
            {
                var mark = (gridView2.GetFocusedRow() as CheckResult)?.Id ?? "";
                // Show comes first, then the edit view is filled with the Id, then the map zooms
                // to the same Id.
                ShowResultEditEvent?.Invoke();
                UpdateResultEditEvent?.Invoke(mark);
                ZoomToOpinionMarkEvent?.Invoke(mark);
            }
        }

        /// <summary>
        /// 清空记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDeleteAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                btnErrorFilter.Down = true;
                if (!XtraMessageBoxEx.ShowQuestion("是否删除所有检查结果？"))
                    return;
                var checkTask = AppInfo.CurCheckTask;
                // The bound rows are copied before rebinding, so their Ids are still available for
                // the layer event at the end.
                List<CheckResult> deleteLs = new List<CheckResult>(gridControl2.DataSource as List<CheckResult>);
                // 删除当前任务的检查结果
                if (!new ResultManager().Delete(v => v.TaskId == checkTask.Id))
                {
                    XtraMessageBoxEx.Show("检查结果已删除！"); return;
                }
                //空集一定要new，null数据源空集会无法清除已经绑定的数据源
                gridControl2.DataSource = new List<CheckResult>();
                // 删除Dev控件
                _activeCheckObject = null;
                TopMenuEnable(false);
                // Runs after the empty list is bound and the active object is cleared, so both
                // counting paths give zero.
                RefreshFilter();
                gridControl2.RefreshDataSource();
                //删除统计信息
                _ruleSummaryInfos = new Dictionary<string, RuleSummaryInfo>();
                //删除目录树统计信息
                UpdateRulesTree(null);
                //删除图层
                System.Collections.Generic.List<string> resultIds = deleteLs.ConvertAll(x => x.Id);
                // The host gets the Ids of all rows that were bound before the clear.
                DeleteLayerAndUpdateViewEvent?.Invoke(resultIds);
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验，清空意见错误", ex);
                XtraMessageBoxEx.ShowError("清空意见错误", ex);
            }
        }
        /// <summary>
        /// 更新检查结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BtnRefresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                //添加检查意见，更新检查检查意见
                RefreshDataSource(AppInfo.CurCheckTask);
                // Runs after the reload so that the captions match the new data.
                RefreshFilter();
                // Reopens groups, which a reload with grouping on would otherwise show collapsed.
                gridView2.ExpandAllGroups();
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验，意见刷新错误", ex);
                XtraMessageBoxEx.ShowError("意见刷新错误", ex);
            }
        }



        /// <summary>
        /// 删除意见
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDeleteRecord_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // With no selected rows, the button goes to the clear-all path and its
                // confirmation.
                if (gridView2.GetSelectedRows().Length < 1)
                {
                    BtnDeleteAll_ItemClick(null, null);
                    return;
                }
                List<string> ruleIds, ruleResultIds;
                DeleteSelectResult(out ruleIds, out ruleResultIds);
                UpdateRulesTree(ruleIds);

                DeleteLayerAndUpdateViewEvent?.Invoke(ruleResultIds);
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验，删除意见错误", ex);
                XtraMessageBoxEx.ShowError("删除意见错误", ex);
            }
        }

        /// <summary>
        /// 导出检查意见记录表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExportRecord_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                //未生成任何检查检查意见，不予导出记录表
                if (gridView2.RowCount < 1)
                {
                    return;
                }
                // The default file name is the task name plus today's date, for example
                // 检查记录表_T_20240101.docx for task T.
                SaveFileDialog dialog = new SaveFileDialog
                {
                    Filter = @"Word文本(*.docx)|*.docx",
                    DefaultExt = "docx",
                    Title = @"保存",
                    FileName = $"检查记录表_{AppInfo.CurTaskName}_{DateTime.Now:yyyyMMdd}"
                };

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The template comes from the "检查意见表" key in the "path" section of the ini
                    // file in the config folder; without that key, the default template file in
                    // the same folder is used.
                    string peizhipath = AppInfo.ConfigDir + "检查与验收记录表参数.ini";
                    Dictionary<string, string> dicpath = IniHelper.GetValues(peizhipath, "path");
                    string originfpath;
                    if (dicpath.ContainsKey("检查意见表"))
                    {
                        originfpath = AppInfo.ConfigDir + "/" + dicpath["检查意见表"];
                    }
                    else
                    {
                        originfpath = AppInfo.ConfigDir + "/检查与验收记录表模板.docx";
                    }//生成意见表 datasource 
                    string geneFilePath = dialog.FileName;//导出文件存放路径
                    // The report covers every result of AppInfo.CurTaskId read fresh from the
                    // database, including rows hidden by the grid's filter.
                    List<CheckResult> results = new ResultManager().GetList(s => s.TaskId == AppInfo.CurTaskId);

                    // The object is looked up by AppInfo.CurDataId; when no record matches,
                    // reading Name throws and the outer catch logs and shows the error.
                    CheckObject checkObject = new DataManager().GetById(AppInfo.CurDataId);
                    //检查对象&检查任务名称 
                    string checkTaskName = AppInfo.CurTaskName; //检查任务名称
                    string checkObjectName = checkObject.Name; //检查意见对应对象名字


                    //执行保存 
                    MakeReport maker = new MakeReport(originfpath, results, checkTaskName, checkObjectName);
                    // Fills the template with the results and names and writes the report to the
                    // chosen path.
                    maker.GenerateReport(geneFilePath);

                    //生成检查意见表
                    if (XtraMessageBoxEx.ShowQuestion("报告导出成功，是否打开？"))
                    {
                        // Opens the generated file with its associated program when the user
                        // agrees.
                        Process.Start(geneFilePath ?? "");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验，导出意见错误", ex);
                XtraMessageBoxEx.ShowError("导出意见错误", ex);
            }
        }

        /// <summary>
        /// 导出矢量意见
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnVectorRecord_ItemClick(object sender, ItemClickEventArgs e)
        {
            //未生成任何检查检查意见，不予导出矢量
            if (gridView2.RowCount < 1)
                return;

            // The dialog sets no filter or default extension, so the name is used as typed.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = @"保存";
            saveFileDialog.FileName = $"矢量意见_{AppInfo.CurTaskName}_{DateTime.Now:yyyyMMdd}";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Re-reads the task's full records, because the export needs the Entity geometry
                // that grid rows do not carry.
                List<CheckResult>fResults=new ResultManager().GetList(s => s.TaskId == AppInfo.CurTaskId);//检查任务Id
                // A false return means the driver or the data source could not be created; the
                // error has already been logged and shown.
                var isOK = WriteVectorFile(fResults, saveFileDialog.FileName);
                if (!isOK)
                    return;
                XtraMessageBoxEx.Show("矢量意见导出成功!");
                Process localProcess = new Process();
                // Starts a process on the folder that contains the chosen name, so the user sees
                // the exported files.
                ProcessStartInfo fProcessStartInfo = new ProcessStartInfo(Path.GetDirectoryName(saveFileDialog.FileName));//打开导出矢量意见路径
                localProcess.StartInfo = fProcessStartInfo;
                localProcess.Start();
            }
        }

        /// <summary>
        /// 转换检查意见为矢量数据
        /// </summary>
        /// <param name="checkResults"></param>
        /// <param name="shpPath"></param>
        /// <returns></returns>
        private bool WriteVectorFile(List<CheckResult> checkResults,string shpPath)
        {
            #region 矢量意见导出

            Gdal.SetConfigOption("SHAPE_ENCODING", "");
            string strDrverName = "ESRI Shapefile"; //文件格式/驱动显示名
            // OGR looks the driver up by its registered name; a null driver stops the export with
            // a message.
            OSGeo.OGR.Driver driver = Ogr.GetDriverByName(strDrverName);
            if (driver == null)
            {
                string info = "导出矢量意见失败：" + strDrverName + "驱动不可用！";
                LogHelper.Error(info);
                XtraMessageBoxEx.ShowError(info, true);
                return false;
            }
            // Empty creation options for the data source and the layers.
            string[] papsz = new string[] { };
            //文件生成路径中文编码UTF-8
            Gdal.SetConfigOption("GDAL_FILENAME_IS_UTF8", "YES");
            // With the shapefile driver, a path that does not end in .shp is created as a folder,
            // and each layer below becomes its own shapefile inside it.
            OSGeo.OGR.DataSource ds = driver.CreateDataSource(shpPath, papsz);
            if (ds == null)
            {
                string info = "导出矢量意见失败：创建矢量文件“" + strDrverName + "”失败！";
                LogHelper.Error(info);
                XtraMessageBoxEx.ShowError(info, true);
                return false;
            }
            //创建空间坐标系
            MetadataInfo metadataInfo= new MetadataInfo(AppInfo.CurCheckObjects[0].Path + @"/metadata.xml");
            // The SRS text comes from metadata.xml in the first current check object's folder.
            // ParseWkid returns -1 when it finds no EPSG code, and the text is then treated as
            // WKT.
            int epgk = ParseWkid(metadataInfo.SRS);
            // The filename option is switched off while the spatial reference is built and
            // switched back on before the layers are created.
            Gdal.SetConfigOption("GDAL_FILENAME_IS_UTF8", "NO");
            SpatialReference pszProjection = null;
            if (epgk == -1)
            {
                pszProjection = CreatePreReference(metadataInfo.SRS);
                if (pszProjection==null)
                {
                    string info = "导出矢量意见失败：创建空间坐标系wkt=" + metadataInfo.SRS + "失败！";
                    LogHelper.Error(info);
                }
            }
            else
            {
                // An EPSG code such as 4326 builds the reference from the code; a failure is only
                // logged and the export continues.
                pszProjection = CreatePreReference(epgk);
                if (pszProjection==null)
                {
                    string info = "导出矢量意见失败：创建空间坐标系wkid=" + epgk + "失败！";
                    LogHelper.Error(info);
                }
            } 
            Gdal.SetConfigOption("GDAL_FILENAME_IS_UTF8", "YES");
            //矢量文件图层名称，一个Shp文件代表一个图层
            byte[] b = System.Text.Encoding.Convert(System.Text.Encoding.Default,
                System.Text.Encoding.UTF8, System.Text.Encoding.Default.GetBytes("矢量意见点层"));
            // The layer name's bytes in the system default encoding are re-encoded as UTF-8, and
            // those UTF-8 bytes are read back as default-encoding text, so the string passed to
            // OGR holds the UTF-8 byte sequence.
            string pointShpName = System.Text.Encoding.Default.GetString(b);
            // Three layers share one spatial reference, one per geometry family, so each result
            // goes to the layer that matches its geometry.
            OSGeo.OGR.Layer pointLayer = ds.CreateLayer(pointShpName, pszProjection, OSGeo.OGR.wkbGeometryType.wkbPoint,papsz);

            b = System.Text.Encoding.Convert(System.Text.Encoding.Default,
                System.Text.Encoding.UTF8, System.Text.Encoding.Default.GetBytes("矢量意见线层"));
            string polyLineShpName = System.Text.Encoding.Default.GetString(b);
            OSGeo.OGR.Layer polyLineLayer = ds.CreateLayer(polyLineShpName, pszProjection, OSGeo.OGR.wkbGeometryType.wkbLineString,papsz);

            b = System.Text.Encoding.Convert(System.Text.Encoding.Default,
                System.Text.Encoding.UTF8, System.Text.Encoding.Default.GetBytes("矢量意见面层"));
            string polyGonShpName = System.Text.Encoding.Default.GetString(b);
            OSGeo.OGR.Layer polyGonLayer = ds.CreateLayer(polyGonShpName, pszProjection, OSGeo.OGR.wkbGeometryType.wkbPolygon,papsz);

            //创建字段(属性结构)
            OSGeo.OGR.FieldDefn fieldRule = new OSGeo.OGR.FieldDefn("检查规则", OSGeo.OGR.FieldType.OFTString);
            // Fields are created in the same order on all three layers, which fixes the indexes
            // used when features are written: 0 rule, 1 description, 2 result type, 3 X, 4 Y, 5 Z.
            fieldRule.SetWidth(100);
            //添加字段
            pointLayer.CreateField(fieldRule, 1);
            // The second argument lets OGR adjust the field definition when the format cannot hold
            // it exactly.
            polyLineLayer.CreateField(fieldRule, 1);
            polyGonLayer.CreateField(fieldRule, 1);

            OSGeo.OGR.FieldDefn fieldRD = new OSGeo.OGR.FieldDefn("意见描述", OSGeo.OGR.FieldType.OFTString);
            fieldRD.SetWidth(200);
            pointLayer.CreateField(fieldRD, 1);
            polyLineLayer.CreateField(fieldRD, 1);
            polyGonLayer.CreateField(fieldRD, 1);

            OSGeo.OGR.FieldDefn fieldResutType = new OSGeo.OGR.FieldDefn("结果类型",
                OSGeo.OGR.FieldType.OFTString);
            fieldResutType.SetWidth(20);
            pointLayer.CreateField(fieldResutType, 1);
            polyLineLayer.CreateField(fieldResutType, 1);
            polyGonLayer.CreateField(fieldResutType, 1);

            OSGeo.OGR.FieldDefn fieldX = new OSGeo.OGR.FieldDefn("坐标X", OSGeo.OGR.FieldType.OFTReal);
            // The coordinate fields have real type and no set width.
            pointLayer.CreateField(fieldX, 1);
            polyLineLayer.CreateField(fieldX, 1);
            polyGonLayer.CreateField(fieldX, 1);

            OSGeo.OGR.FieldDefn fieldY = new OSGeo.OGR.FieldDefn("坐标Y", OSGeo.OGR.FieldType.OFTReal);
            pointLayer.CreateField(fieldY, 1);
            polyLineLayer.CreateField(fieldY, 1);
            polyGonLayer.CreateField(fieldY, 1);

            OSGeo.OGR.FieldDefn fieldZ = new OSGeo.OGR.FieldDefn("坐标Z", OSGeo.OGR.FieldType.OFTReal);
            pointLayer.CreateField(fieldZ, 1);
            polyLineLayer.CreateField(fieldZ, 1);
            polyGonLayer.CreateField(fieldZ, 1);
            //结果集遍历要素存储到图层文件中
            foreach (CheckResult checkResult in checkResults)
            {
                // Results without stored geometry are not exported.
                if (checkResult.Entity != null)
                {
                    // The geometry is parsed from the stored WKB bytes.
                    OSGeo.OGR.Geometry fG = OSGeo.OGR.Geometry.CreateFromWkb(checkResult.Entity);
                    // Flat and 25D variants share a layer. Other geometry types, such as
                    // multi-part ones, are not written.
                    switch (fG.GetGeometryType())
                    {
                        case OSGeo.OGR.wkbGeometryType.wkbPoint:
                        case OSGeo.OGR.wkbGeometryType.wkbPoint25D:
                        {
                            OSGeo.OGR.FeatureDefn pointFeatureDefn = pointLayer.GetLayerDefn();
                            OSGeo.OGR.Feature pointFeature = new OSGeo.OGR.Feature(pointFeatureDefn);
                            // The text is written as raw bytes: StrToHexStr hex-encodes its
                            // default-encoding bytes and OGR decodes the hex into the field. The
                            // rule field receives RuleId, and the type field receives the enum's
                            // display name.
                            pointFeature.SetFieldBinaryFromHexString(0,StrToHexStr(checkResult.RuleId));
                            pointFeature.SetFieldBinaryFromHexString(1,StrToHexStr(checkResult.Describe));
                            pointFeature.SetFieldBinaryFromHexString(2,StrToHexStr(checkResult.ResultType.GetDisplayName()));
                            // X, Y and Z come from the result's own coordinates, not from the
                            // geometry.
                            pointFeature.SetField(3, checkResult.X);
                            pointFeature.SetField(4, checkResult.Y);
                            pointFeature.SetField(5, checkResult.Z);
                            pointFeature.SetGeometry(fG);
                            pointLayer.CreateFeature(pointFeature);
                            fG.Dispose();
                            pointFeature.Dispose();
                            break;
                        }
                        case OSGeo.OGR.wkbGeometryType.wkbLineString:
                        case OSGeo.OGR.wkbGeometryType.wkbLineString25D:
                        {
                            OSGeo.OGR.FeatureDefn polyLineFeatureDefn = polyLineLayer.GetLayerDefn();
                            OSGeo.OGR.Feature polyLineFeature = new OSGeo.OGR.Feature(polyLineFeatureDefn);
                            polyLineFeature.SetFieldBinaryFromHexString(0,
                                StrToHexStr(checkResult.RuleId));
                            polyLineFeature.SetFieldBinaryFromHexString(1,
                                StrToHexStr(checkResult.Describe));
                            polyLineFeature.SetFieldBinaryFromHexString(2,
                                StrToHexStr(checkResult.ResultType.GetDisplayName()));
                            polyLineFeature.SetField(3, checkResult.X);
                            polyLineFeature.SetField(4, checkResult.Y);
                            polyLineFeature.SetField(5, checkResult.Z);
                            polyLineFeature.SetGeometry(fG);
                            polyLineLayer.CreateFeature(polyLineFeature);
                            fG.Dispose();
                            polyLineFeature.Dispose();
                            break;
                        }
                        case OSGeo.OGR.wkbGeometryType.wkbPolygon:
                        case OSGeo.OGR.wkbGeometryType.wkbPolygon25D:
                        {
                            OSGeo.OGR.FeatureDefn polyGonFeatureDefn = polyGonLayer.GetLayerDefn();
                            OSGeo.OGR.Feature polyGonFeature = new OSGeo.OGR.Feature(polyGonFeatureDefn);
                            polyGonFeature.SetFieldBinaryFromHexString(0,
                                StrToHexStr(checkResult.RuleId));
                            polyGonFeature.SetFieldBinaryFromHexString(1,
                                StrToHexStr(checkResult.Describe));
                            polyGonFeature.SetFieldBinaryFromHexString(2,
                                StrToHexStr(checkResult.ResultType.GetDisplayName()));
                            polyGonFeature.SetField(3, checkResult.X);
                            polyGonFeature.SetField(4, checkResult.Y);
                            polyGonFeature.SetField(5, checkResult.Z);
                            polyGonFeature.SetGeometry(fG);
                            polyGonLayer.CreateFeature(polyGonFeature);
                            fG.Dispose();
                            polyGonFeature.Dispose();
                            break;
                        }
                    }
                }
            }
            // Layers are released before their data source, and releasing the data source closes
            // it and writes the files.
            pointLayer.Dispose();
            polyLineLayer.Dispose();
            polyGonLayer.Dispose();
            ds.Dispose();
            #endregion
            return true;
        }

        /// <summary>
        /// 解析包含wkid的字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private int ParseWkid(string str)
        {
            // Text without "EPSG", in any case, has no code.
            if (!(str.ToUpper().Contains("EPSG")))
            {
                return -1;
            }
            // Splits on colons and drops empty parts: "EPSG:4326" gives ["EPSG", "4326"] and then
            // 4326. WKT with AUTHORITY["EPSG","4326"] has no colon and gives one part, so it
            // returns -1, as does "EPSG:4326:x".
            string[] a = str.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length != 2)
            {
                return -1;
            }
            int b;
            // A non-numeric part after the colon also gives -1.
            if (!int.TryParse(a[1], out b))
            {
                return -1;
            }
            else
            {
                return b;
            }
        }

        /// <summary>
        /// 通过wkid创建空间坐标
        /// </summary>
        /// <param name="epsgkey"></param>
        /// <returns></returns>
        private SpatialReference CreatePreReference(int epsgkey)
        {
            SpatialReference pszProjection = new SpatialReference(null);
            // The import's return code is not checked; the reference is returned whether or not
            // the import worked.
            var returncode = pszProjection.ImportFromEPSG(epsgkey);
            return pszProjection;
        }

        /// <summary>
        /// 通过wkt创建空间坐标
        /// </summary>
        /// <param name="wktStr"></param>
        /// <returns></returns>
        private SpatialReference CreatePreReference(string wktStr)
        {
            SpatialReference pszProjection = new SpatialReference(null);
            // The binding takes the WKT by ref; as with the EPSG overload, the return code is not
            // checked.
            var returncode = pszProjection.ImportFromWkt(ref wktStr);
            return pszProjection;
        }

        /// <summary>
        /// 字符串转成UTF8
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string ConvertToUTF8(string str)
        {
            // Encodes with the system default encoding, converts those bytes to UTF-8 and decodes
            // them as UTF-8. The result matches the input for characters the default encoding can
            // represent; the others become '?'.
            byte[] bit = System.Text.Encoding.Default.GetBytes(str);
            byte[] utfBit = System.Text.Encoding.Convert(System.Text.Encoding.Default, System.Text.Encoding.UTF8, bit);
            str = System.Text.Encoding.UTF8.GetString(utfBit);
            return str;
        }

        private string ConvertToGBK(string str)
        {
            byte[] bit = System.Text.Encoding.Default.GetBytes(str);
            byte[] utfBit = System.Text.Encoding.Convert(System.Text.Encoding.Default, System.Text.Encoding.UTF8, bit);
            str = System.Text.Encoding.UTF8.GetString(utfBit);
            return str;
        }

        /// <summary>
        /// 字符串转成十六进制字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string StrToHexStr(string str)
        {
            // Default-encoding bytes become uppercase hex without separators: "AB" gives 41-42 and
            // then "4142".
            byte[] bytes = Encoding.Default.GetBytes(str);
            string hexStr = BitConverter.ToString(bytes).Replace("-", string.Empty); //如果直接将bytes转换为string，会因为编码问题导致长度不一 
            return hexStr;
        }
        #endregion

        #region 意见右键使用控件事件

        /// <summary>
        /// 清空过滤条件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClearFilter_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // An empty string removes all column filters from the view.
                gridView2.ActiveFilterString = "";
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验：过滤条件清空失败", ex);
                XtraMessageBoxEx.ShowError("过滤条件清空失败", ex);
            }
        }

        /// <summary>
        /// 根据检查规则分组检查结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CkGroupByRule_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (ckGroupByRule.Checked)
                {
                    // Groups by the column bound to RuleName; the collection indexer takes the
                    // field name.
                    gridView2.Columns["RuleName"].Group();

                    //意见总数小于10或者不包含提示信息时，自动展开
                    int infos = 0;
                    // The loop counts results that are not Info and stops once it passes 10.
                    foreach (var v in _checkResults)
                    {
                        if (!v.ResultType.Equals(EnumResultType.Info)) infos++;
                        if (infos > 10)
                        {
                            break;
                        }
                    }

                    // Groups are opened only when fewer than 10 non-Info results exist. Three
                    // errors and 500 infos count 3 and expand; ten warnings count 10 and stay
                    // collapsed.
                    if (infos < 10) gridView2.ExpandAllGroups();
                }
                else
                {
                    // Unchecking removes the rule grouping and shows flat rows again.
                    gridView2.Columns["RuleName"].UnGroup();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验：规则分组失败失败", ex);
                XtraMessageBoxEx.ShowError("规则分组失败失败", ex);
            }
        }

        /// <summary>
        /// 更新统计信息
        /// </summary>
        /// <param name="results"></param>
        private void UpdateRuleSummaryInfo(List<CheckResult> results = null)
        {
            // Rebuilds the counts from scratch, from the given list or else from _checkResults.
            results = results ?? _checkResults;
            _ruleSummaryInfos = new Dictionary<string, RuleSummaryInfo>();
            results.ForEach(v =>
            {
                // Summaries are keyed by RuleName, so rules with the same name, and all rows named
                // "未知规则", share one entry.
                if (!_ruleSummaryInfos.ContainsKey(v.RuleName))
                {
                    var summary = new RuleSummaryInfo(v.RuleName);
                    // Passing true adds the row to its summary's counts, while DeleteSelectResult
                    // passes false to subtract.
                    summary.UpdateCount(v, true);
                    _ruleSummaryInfos.Add(v.RuleName, summary);
                }
                else
                {
                    _ruleSummaryInfos[v.RuleName].UpdateCount(v, true);
                }
            });

            //大数据量时及时将GC回收，以做提升
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        #endregion

        #region 意见更新目录树节点
        /// <summary>
        /// 更新检查目录树对应的检查规则
        /// </summary>
        /// <param name="ruleIds"></param>
        private void UpdateRulesTree(List<string> ruleIds)
        {
            List<CheckRule> loadRules = new List<CheckRule>();
            List<string> addedRuleIds = new List<string>();
            // Reads the rules of AppInfo.CurSchemeId afresh for each update.
            List<CheckRule> rules = new ServerRuleManager().GetList(v => AppInfo.CurSchemeId.Equals(v.SchemeId));
            foreach (var rule in rules)
            {
                // A null or empty Id list sends every rule of the scheme, which is the clear-all
                // case.
                if (ruleIds == null || ruleIds.Count < 1)
                {
                    //所有意见已经删除则加载所有规则
                    loadRules.Add(rule);
                }
                else//筛选需要更新的规则
                {
                    // Only rules whose Id is listed are sent, and each Id at most once even if the
                    // rule list repeats it.
                    if (!ruleIds.Contains(rule.Id) || addedRuleIds.Contains(rule.Id))
                    {
                        continue;
                    }
                    addedRuleIds.Add(rule.Id);
                    loadRules.Add(rule);
                }
            }

            // The host receives the rules to reload and an empty objectId.
            UpdateRuleTreeEvent?.Invoke(loadRules, "");
        }
        #endregion

        #region 测试数据量

        /// <summary>
        /// Finds the first loaded result whose stored record has geometry and inserts count copies
        /// of it with new Ids, to load the list with many rows.
        /// </summary>
        private void testData(int count = 10000)
        {
            //查询
            if (_checkResults == null || _checkResults.Count < 1)
                return;

            CheckResult result = null;
            foreach (var v in _checkResults)
            {
                // Reads records one by one until one with Entity geometry is found; without one,
                // nothing is inserted.
                var re = new ResultManager().GetById(v.Id);
                if (re?.Entity == null)
                    continue;

                result = re;
                break;
            }

            if (result == null)
                return;
            //新增
            var elist = new List<CheckResult>();
            for (int i = 0; i < count; i++)
            {
                var add = new CheckResult();
                // "N" formats the Guid as 32 hex digits without dashes.
                add.Id = Guid.NewGuid().ToString("N");
                add.TaskId = result.TaskId;
                add.RuleId = result.RuleId;
                add.Entity = result.Entity;
                add.Describe = result.Describe;
                add.Img = result.Img;
                add.ObjectId = result.ObjectId;
                add.Remark = result.Remark;
                add.ResultType = result.ResultType;
                // Each copy is inserted on its own through a new ResultManager.
                new ResultManager().Insert(add);

                // Collection runs at i = 0, 5000, 10000 and so on; with count 10000 that is i = 0
                // and 5000.
                if (i % 5000 == 0)
                {//收集内存
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
            XtraMessageBoxEx.Show("执行完成！");
        }

        #endregion
    }
}
