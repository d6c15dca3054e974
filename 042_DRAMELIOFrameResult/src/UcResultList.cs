/*
 * Shows the check results of the current task as a paged, grouped and filterable grid. Paging
 * state lives in `_currentPage`, `_pageSize`, `_totalRecords` and `_totalPages`, while the current
 * task, data object, rule and scheme come from the shared `AppInfo` settings. `LoadTask` stores
 * the task and calls `LoadResultByPage`. That method queries one page of results, fills in their
 * display fields, rebuilds the per-rule summaries and rebinds the grid; the counter captions and
 * the rule summaries are refreshed afterwards. Grid and toolbar handlers delete results, switch
 * pages, group by rule and attach or view screenshots, re-reading records through `ResultManager`
 * where the page copy lacks data. Map navigation, data opening and rule-tree updates are not done
 * here: they are raised as events for the host to handle.
 */
using DevExpress.Utils;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Data;
using DRAMELIO.Frame.GeoData;
using DRAMELIO.Frame.Tools;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DRAMELIO.Frame.Result
{
    public partial class UcResultList : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Handler shapes for the events raised to the host; geometry lists come from the stored
        /// entity of each selected result.
        /// </summary>
        public delegate void ZoomToEntiies(List<IGeometry> geometries);

        public delegate void PanToEntiies(List<IGeometry> geometries);

        public delegate void UpdateRuleTree(List<CheckRule> loadRules);

        public delegate void OpenMapView();

        public delegate void OpenCheckObjects(List<CheckObject> checkObjects);

        /// <summary>
        /// Raised with the selected results' geometries, after the map view has been opened and the
        /// related data objects passed on.
        /// </summary>
        public event ZoomToEntiies ZoomToEntiiesEvent;

        public event PanToEntiies PanToEntiiesEvent;

        /// <summary>
        /// Raised after deletions with the rules whose tree entries should be refreshed.
        /// </summary>
        public event UpdateRuleTree UpdateRuleTreeEvent;

        public event OpenMapView OpenMapViewEvent;

        public event OpenCheckObjects OpenDataEvent;

        /// <summary>
        /// Results of the page currently bound to the grid; replaced as a whole on every page load
        /// and null until the first successful load.
        /// </summary>
        private BindingList<CheckResult> _checkResults;

        /// <summary>
        /// Per-rule counters keyed by rule name, used by the group row captions; rebuilt on each
        /// page load and decremented on row deletion.
        /// </summary>
        private Dictionary<string, RuleSummaryInfo> _ruleSummaryInfos;

        /// <summary>
        /// At most one screenshot window is kept open; any previous one is closed before a new one
        /// is created.
        /// </summary>
        private FrmScreenshot _frmScreenshot;

        /// <summary>
        /// Zero-based index of the page shown; the navigator and the go-to box show it plus one.
        /// </summary>
        private int _currentPage;
        private int _pageSize;
        /// <summary>
        /// Total matching records and total pages as reported by the last paged query.
        /// </summary>
        private int _totalRecords;
        private int _totalPages;
        
        /// <summary>
        /// 表格控件与检查意见控件绑定
        /// </summary>
        public UcResultList()
        {
            InitializeComponent();
            // Starting width of the row indicator column; the top-row handler widens it as larger
            // row numbers come into view.
            gridView1.IndicatorWidth = 40;
            gridView1.CustomDrawRowIndicator += GridView1_CustomDrawRowIndicator;
            gridView1.TopRowChanged += GridView1_TopRowChanged;
            gridView1.CellValueChanged += GridView1_CellValueChanged;
            gridView1.KeyDown += GridView1_KeyDown;
            gridView1.RowClick += GridView1_RowClick;
            gridView1.RowCellClick += GridView1_RowCellClick;
            gridView1.SelectionChanged += GridView1_SelectionChanged;
            gridView1.CustomDrawGroupRow += GridView1_CustomDrawGroupRow;
            gridView1.CustomDrawCell += GridView1_CustomDrawCell;
            btnDeleteAll.ItemClick += BtnDeleteAll_ItemClick;
            btnDeleteReord.ItemClick += BtnDeleteRecord_ItemClick;
            btnZoomToObj.ItemClick += BtnZoomToObj_ItemClick;
            btnPanToEntities.ItemClick += BtnPanToEntities_ItemClick;
            btnCutImg.ItemClick += BtnCutImg_ItemClick;
            btnViewImg.ItemClick += BtnViewImg_ItemClick;
            btnDeleteImg.ItemClick += BtnDeleteImg_ItemClick;
            popupMenu1.Popup += PopupMenu1_Popup;
            btnReSelect.ItemClick += BtnReSelect_ItemClick;
            btnRefresh.ItemClick += BtnRefresh_ItemClick;
            btnClearFilter.ItemClick += BtnClearFilter_ItemClick;
            cbxByGroup.ItemClick += CkGroupByRule_ItemClick;
            dataNavigator1.ButtonClick += DataNavigator1_ButtonClick;
            cbxPageSize.SelectedIndexChanged += CbxPageCount_SelectedIndexChanged;
            btnGoto.Click += BtnGoto_Click;

            // The saved page size is used both for the combo box and for the first query, so the
            // list opens with the same page size as last time.
            cbxPageSize.EditValue = UserInfo.ResultPageSize;
            _pageSize = UserInfo.ResultPageSize;

        }
        /// <summary>
        /// 按照任务加载检查意见结果
        /// </summary>
        /// <param name="checkTask">检查任务</param>
        public void LoadTask(CheckTask checkTask)
        {
            try
            {
                // A null task leaves the global task and the grid unchanged.
                if (checkTask == null) return;
                AppInfo.CurCheckTask = checkTask;
                // The task must be stored before paging, because `LoadResultByPage` reads the task
                // and scheme ids from `AppInfo`.
                LoadResultByPage(0);
                UpdateResultCount();
                // Rebuilds the rule summaries from the page just bound, so group captions match
                // the rows in view.
                UpdateRuleSummary();
                gridControl1.Refresh();
                gridView1.RefreshData();
            }
            catch (Exception exception)
            { 
                LogHelper.Error("检查意见加载失败", exception);
                XtraMessageBoxEx.ShowError("检查意见加载失败", exception);
            }
        }

        /// <summary>
        /// 收到检查任务执行完毕消息之后，切换当前数据集并加载检查意见
        /// </summary>
        /// <param name="checkObject"></param>
        public void LoadCheckObject(CheckObject checkObject)
        {
            // Requires a non-null object and has no error handling of its own; the reload uses
            // whatever task is already current.
            AppInfo.CurDataId = checkObject.Id;
            LoadTask(AppInfo.CurCheckTask);
        }

        public void RefreshGridControl()
        {
            // Reloads only the first page; the counter captions and rule summaries are left as
            // they were.
            LoadResultByPage(0);
        }

        /// <summary>
        /// 顶部切换被grid表格权限跟随控制
        /// </summary>
        /// <param name="enable"></param>
        private void TopMenuEnable(bool enable)
        {
            btnDeleteAll.Enabled = enable;
            btnDeleteReord.Enabled = enable;
            // Refresh stays available even when every other grid action is disabled, so an empty
            // list can still be reloaded.
            btnRefresh.Enabled = true;
            btnZoomToObj.Enabled = enable;
            btnPanToEntities.Enabled = enable;
            btnCutImg.Enabled = enable;
            btnClearFilter.Enabled = enable;
            cbxByGroup.Enabled = enable;
        }

        /// <summary>
        /// 表格行号自动添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridView1_CustomDrawRowIndicator(object sender,
            RowIndicatorCustomDrawEventArgs e)
        {
            e.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            if (e.Info.IsRowIndicator)
            {
                // Negative handles are group rows; they keep their default indicator text.
                if (e.RowHandle >= 0)
                {
                    // Row numbers are one-based and relative to the loaded page, so each page
                    // starts again at 1.
                    e.Info.DisplayText = (e.RowHandle + 1).ToString();
                }
            }
        }

        private void GridView1_TopRowChanged(object sender, EventArgs e)
        {
            var view = sender as GridView;
            if (view == null) return;

            // A throwaway control supplies a `Graphics` object for measuring text; both are
            // disposed right after measuring.
            var measureControl = new Control();
            Graphics graphics = measureControl.CreateGraphics();

            // Handle of the last visible row, so the widest number likely to be drawn is measured.
            var count = view.TopRowIndex + ((GridViewInfo)view.GetViewInfo()).RowsInfo.Count;//获取当前行数

            if (count == 0)
            {
                // With no rows in view, a two-digit sample is measured so the column keeps a
                // usable width.
                count = 30;
            }
            //计算当前行数的宽度
            SizeF sizeF = graphics.MeasureString(count.ToString(), view.Appearance.Row.Font);
            graphics.Dispose();
            measureControl.Dispose();
            // 40 pixels of padding are added to the text width; a measured width of 21.6 rounds to
            // 22, giving 62.
            int width = Convert.ToInt32(sizeF.Width) + 40;//对计算后的sizeF进行转换

            // The indicator width is reassigned to the computed value, so it tracks the digit
            // count of the rows in view.
            if (view.IndicatorWidth - 4 < width || view.IndicatorWidth + 4 > width & view.IndicatorWidth != width)//设置行宽
            {
                view.IndicatorWidth = width;
            }
        }

        private void GridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            try
            {
                var data = gridView1.GetRow(e.RowHandle) as CheckResult;
                if (data == null) return;
                // Bolds the data name when the result belongs to the data object currently
                // selected in `AppInfo` and is not marked "是" (confirmed); every other cell keeps
                // its plain text.
                if (e.Column.Name.Equals("colCheckObjectName")
                    && !string.IsNullOrWhiteSpace(AppInfo.CurDataId)
                    && AppInfo.CurDataId.Equals(data.ObjectId)
                    && !"是".Equals(data.IsConfirm))
                {
                    Font newFont = new Font(e.Appearance.Font, FontStyle.Bold);
                    e.Appearance.Font = newFont;
                    e.DisplayText = string.Format("{0}", e.CellValue);
                }
                else
                {
                    e.DisplayText = string.Format("{0}", e.CellValue);
                }
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见单元格样式修改异常，", exception);
            }
        }

        /// <summary>
        /// 刷新查询任务对应的检查意见结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                LoadTask(AppInfo.CurCheckTask);
            }
            catch (Exception exception)
            { 
                LogHelper.Error("检查意见，意见刷新错误", exception);
                XtraMessageBoxEx.ShowError("意见刷新错误", exception);
            }
        }

        /// <summary>
        /// 删除单个记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDeleteRecord_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // With nothing selected, this falls back to clearing all results for the task,
                // which asks its own confirmation.
                if (gridView1.GetSelectedRows().Length < 1)
                {
                    BtnDeleteAll_ItemClick(null, null);
                    return;
                }
                DeleteSelectedResult();
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见，删除意见错误", exception);
                XtraMessageBoxEx.ShowError("删除意见错误", exception);
            }
        }

        /// <summary>
        /// 表格结果区Delete键删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridView1_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only the Delete key is handled; with no selection it also falls back to clearing
                // all results.
                if (!e.KeyCode.Equals(Keys.Delete)) return;
                if (gridView1.GetSelectedRows().Length < 1)
                {
                    BtnDeleteAll_ItemClick(null, null);
                    return;
                }
                if (e.KeyCode.Equals(Keys.Delete))
                {
                    DeleteSelectedResult();
                }
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见：检查结果删除失败", exception);
                XtraMessageBoxEx.ShowError("检查结果删除失败", exception);
            }
        }

        /// <summary>
        /// 删除选中的记录
        /// </summary>
        private void DeleteSelectedResult()
        {
            List<string> ruleIds = new List<string>();
            // Group rows are expanded into their child data rows, so selecting a group header
            // deletes every result under it.
            var rows = GetGroupRows(gridView1.GetSelectedRows());
            if (rows == null || rows.Count < 1) return;
            // The count shown includes every expanded row handle, before non-result rows are
            // skipped.
            if (!XtraMessageBoxEx.ShowQuestion($"是否删除选中的{rows.Count}条记录？")) return;
            List<string> resultIds = new List<string>();
            foreach (int row in rows)
            {
                if (row < 0) continue;
                var data = gridView1.GetRow(row) as CheckResult;
                if (data == null) continue;
                resultIds.Add(data.Id);
                if (!ruleIds.Contains(data.RuleId))
                    ruleIds.Add(data.RuleId);
                // Summary counters are lowered here, before the server delete runs.
                if (_ruleSummaryInfos.ContainsKey(data.RuleName))
                {
                    _ruleSummaryInfos[data.RuleName].UpdateCount(data, false);
                }
            }
            // If no selected row yields a result, the delete-all path runs instead.
            if (resultIds.Count < 1)
                BtnDeleteAll_ItemClick(null, null);
            else if (new ResultManager().DeleteByIds(resultIds.ToArray()))
            {
                // The grid rows are removed only after `DeleteByIds` reports success, so a failed
                // delete leaves the list unchanged.
                gridView1.DeleteSelectedRows();
                gridView1.ClearSelection();
                gridControl1.RefreshDataSource();
                UpdateResultCount();
                UpdateRulesTree(ruleIds);
            }
        }

        /// <summary>
        /// Recursive walk: a data row handle is kept as is, and a group row is replaced by the data
        /// rows under it, including those in nested groups.
        /// </summary>
        private List<int> GetGroupRows(int[] rows)
        {
            List<int> rowIndex = new List<int>();
            if (rows == null || rows.Length < 1) return rowIndex;
            foreach (int row in rows)
            {
                if (!gridView1.IsGroupRow(row))
                {
                    rowIndex.Add(row);
                }
                else
                {
                    // Child handles may themselves be group rows, so each one is passed back
                    // through this method.
                    int count = gridView1.GetChildRowCount(row);
                    for (int i = 0; i < count; i++)
                    {
                        int childRow = gridView1.GetChildRowHandle(row, i);
                        rowIndex.AddRange(GetGroupRows(new[] { childRow }));
                    }
                }
            }
            return rowIndex;
        }

        /// <summary>
        /// 删除查询任务对应的全部检查意见结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDeleteAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                if (AppInfo.CurCheckTask == null) return;
                // The error filter button is set to pressed before the confirmation question, so
                // it stays pressed even if the user cancels.
                btnErrorFilter.Down = true;
                if (!XtraMessageBoxEx.ShowQuestion("是否删除所有检查意见？")) return;
                var taskId = AppInfo.CurCheckTask.Id;
                // Deletes every stored result of the task, not only the page on screen or the
                // current data object.
                new ResultManager().Delete(s => s.TaskId == taskId);
                // The grid is given an empty list first, then the binding list is cleared, and the
                // counter captions drop their numbers.
                gridControl1.DataSource = new List<CheckResult>();
                gridControl1.RefreshDataSource();
                _checkResults.Clear();
                btnErrorFilter.Caption = "错误";
                btnWaringFilter.Caption = "警告";
                btnFailFilter.Caption = "异常";
                btnInfoFilter.Caption = "消息";
                _ruleSummaryInfos = new Dictionary<string, RuleSummaryInfo>();
                // A null id list makes `UpdateRulesTree` send every rule of the current scheme.
                UpdateRulesTree(null);
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见，清空意见错误", exception);
                XtraMessageBoxEx.ShowError("清空意见错误", exception);
            }
        }

        private void GridView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                // Edits are written back by loading the stored record again and saving it, so only
                // the fields copied here reach the database.
                var data = gridView1.GetFocusedRow() as CheckResult;
                if (data == null) return;
                var checkResult = new ResultManager().GetById(data.Id);
                if (checkResult == null) return;
                if ("ResultTypeImg".Equals(e.Column.FieldName))
                {
                    // The image index is mapped to the enum by adding one; picking index 2 stores
                    // enum value 3 on both the row and the stored record.
                    data.ResultType = (EnumResultType)(data.ResultTypeImg + 1);
                    checkResult.ResultType = (EnumResultType)(data.ResultTypeImg + 1);
                }
                // The stored record is saved after every cell edit, even when the edited column is
                // not the type column.
                new ResultManager().Update(checkResult);
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见，数据修改失败", exception);
            }
        }

        private void GridView1_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            try
            {
                // A left click on the screenshot column opens the saved image for the focused row.
                if (e.Column.FieldName.Equals("Image") && e.Button.Equals(MouseButtons.Left))
                {
                    BtnViewImg_ItemClick(null, null);
                }
            }
            catch (Exception exception)
            {

                LogHelper.Error("检查意见，单元格单击错误", exception);
            }
        }

        private void BtnCutImg_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // With an empty grid there is no row to attach a capture to, so nothing opens.
                if (gridView1.RowCount < 1) return;
                if (_frmScreenshot != null && !_frmScreenshot.IsDisposed)
                {
                    _frmScreenshot.Close();
                }
                _frmScreenshot = new FrmScreenshot(null);
                // The capture is saved to whichever row is focused when capturing finishes, not
                // when this button was pressed.
                _frmScreenshot.FinishCaptureEvent += FrmScreenshot_FinishCaptureEvent;
                _frmScreenshot.Show();
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowError("打开截图错误", exception);
            }
        }

        private void BtnViewImg_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                var res = gridView1.GetFocusedRow() as CheckResult;
                if (res == null) return;
                //数据库直接查，因为当前数据目前没有保存图片
                var data = new ResultManager().GetById(res.Id);
                if (data == null || data.Img == null) return;
                byte[] img = data.Img;
                // The image bytes come from the database record; a result with no stored image
                // opens nothing.
                if (_frmScreenshot != null && !_frmScreenshot.IsDisposed)
                {
                    _frmScreenshot.Close();
                }
                _frmScreenshot = new FrmScreenshot(ImageHelper.ReadImage(img));
                // The viewer also subscribes to the finish event, so a new capture made from it
                // replaces the stored image.
                _frmScreenshot.FinishCaptureEvent += FrmScreenshot_FinishCaptureEvent;
                _frmScreenshot.Show();
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见，查看截图错误", exception);
                XtraMessageBoxEx.ShowError("查看截图错误", exception);
            }
        }

        private void BtnDeleteImg_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // The question is asked before the selection is checked.
                if (!XtraMessageBoxEx.ShowQuestion("是否删除截图？")) return;
                var rows = gridView1.GetSelectedRows();
                if (rows == null || rows.Length < 1) return;
                List<CheckResult> resultList = new List<CheckResult>();
                foreach (int i in rows)
                {
                    var data = gridView1.GetRow(i) as CheckResult;
                    if (data == null) continue;
                    // Each selected result is loaded from the database and saved back without
                    // image bytes.
                    var checkResult = new ResultManager().GetById(data.Id);
                    if (checkResult == null) continue;
                    // Image value 3 matches no item of the screenshot column's combo editor, so
                    // the cell shows no screenshot marker.
                    data.Img = null;
                    data.Image = 3;
                    checkResult.Img = null;
                    checkResult.Image = 3;
                    resultList.Add(checkResult);
                    new ResultManager().Update(checkResult);
                    // The grid cells are updated as well, so the change shows before the next
                    // reload.
                    gridView1.SetRowCellValue(i, "Image", 3);
                    gridView1.SetRowCellValue(i, "Img", null);
                }
                gridView1.RefreshData();
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见，删除截图错误", exception);
                XtraMessageBoxEx.ShowError("删除截图错误", exception);
            }
        }

        private void FrmScreenshot_FinishCaptureEvent(object sender, FinishCaptureEventArgs e)
        {
            try
            {
                // The focused row is read when the capture finishes; a null record from `GetById`
                // throws and is reported in the catch block.
                var res = gridView1.GetFocusedRow() as CheckResult;
                if (res == null) return;
                //数据库直接查，因为当前数据目前没有保存图片
                var data = new ResultManager().GetById(res.Id);
                data.Img = ImageHelper.ConvertImage(e.Image);
                data.Image = 0;
                // Image value 0 matches the single item of the screenshot column's editor, which
                // shows the "截图" marker in the grid.
                gridView1.SetFocusedRowCellValue("Image", 0);
                new ResultManager().Update(data);
                // After saving, the image bytes are released from the loaded copy.
                data.Img = null;
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见，截图保存错误", exception);
                XtraMessageBoxEx.ShowError("截图保存错误", exception);
            }
        }

        /// <summary>
        /// 检查意见区，右键popmenu显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridView1_RowClick(object sender, RowClickEventArgs e)
        {
            try
            {
                // Right-clicking a data row shows the context menu at the clicked point; group
                // rows have negative handles and get no menu.
                if (e.Button.Equals(MouseButtons.Right) && e.RowHandle >= 0)
                {
                    popupMenu1.ShowPopup(gridControl1.PointToScreen(e.Location));
                }
                if (e.Button.Equals(MouseButtons.Left) && e.Clicks.Equals(2))
                {
                    // Double-clicking a collapsed group row collapses every group and stops there.
                    if (e.RowHandle < 0 && !gridView1.GetRowExpanded(e.RowHandle))
                    {
                        gridView1.CollapseAllGroups();
                        return;
                    }
                    // Any other double-click pans the map to the geometries of the selected rows;
                    // nothing is raised if none have geometry.
                    var selectedEntities = GetSelectEntities();
                    if (selectedEntities == null || selectedEntities.Count < 1) return;
                    PanToEntiiesEvent?.Invoke(selectedEntities);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("检查意见：表格行单击错误", ex);
            }
        }

        /// <summary>
        /// 检查意见区缩放至对象
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnZoomToObj_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Geometry comes from the database records, so rows without a stored entity are
                // dropped, and an empty result shows a notice instead.
                var selectedEntities = GetSelectEntities();
                if (selectedEntities == null || selectedEntities.Count < 1)
                {
                    XtraMessageBoxEx.Show("当前检查意见无几何定位信息！");
                    return;
                }

                var checkObjects = GetSelectObjects();
                // At most the first 10 distinct data objects are passed on; with 15 selected, only
                // 10 are opened.
                checkObjects = checkObjects.Count > 10 ? checkObjects.GetRange(0, 10) : checkObjects;

                // The order matters to the host: the map view is opened, the data is loaded into
                // it, and the zoom is applied last.
                OpenMapViewEvent?.Invoke();
                OpenDataEvent?.Invoke(checkObjects);

                ZoomToEntiiesEvent?.Invoke(selectedEntities);
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见，缩放至对象错误", exception);
                XtraMessageBoxEx.ShowError("缩放至对象错误", exception);
            }
        }
        /// <summary>
        /// 检查意见区平移至对象
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPanToEntities_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                var selectedEntities = GetSelectEntities();
                if (selectedEntities == null || selectedEntities.Count < 1)
                {
                    XtraMessageBoxEx.Show("当前检查意见无几何定位信息！");
                    return;
                }

                var checkObjects = GetSelectObjects();
                // Same steps as zooming; only the final event raised differs.
                checkObjects = checkObjects.Count > 10 ? checkObjects.GetRange(0, 10) : checkObjects;

                OpenMapViewEvent?.Invoke();
                OpenDataEvent?.Invoke(checkObjects);

                PanToEntiiesEvent?.Invoke(selectedEntities);
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见，平移至对象错误", exception);
                XtraMessageBoxEx.ShowError("平移至对象错误", exception);
            }
        }

        /// <summary>
        /// 获取几何对象
        /// </summary>
        /// <returns></returns>
        private List<IGeometry> GetSelectEntities()
        {
            // Each selected row costs one `GetById` query; rows that are not results, have no
            // stored entity or yield no geometry are skipped.
            var geometries = new List<IGeometry>();
            var rows = gridView1.GetSelectedRows();
            foreach (int row in rows)
            {
                var data = gridView1.GetRow(row) as CheckResult;
                if (data == null) continue;
                var da = new ResultManager().GetById(data.Id);
                if (da == null || da.Entity == null) continue;
                var geometry = ConvertData.ToGeometry(da.Entity);
                if (geometry != null) geometries.Add(geometry);
            }
            return geometries;
        }
        /// <summary>
        /// 获取检查对象
        /// </summary>
        /// <returns></returns>
        private List<CheckObject> GetSelectObjects()
        {
            var checkObjects = new List<CheckObject>();
            var rows = gridView1.GetSelectedRows();
            List<string> objectIds = new List<string>();
            foreach (int row in rows)
            {
                var data = gridView1.GetRow(row) as CheckResult;
                if (data == null) continue;
                // Each object id is looked up once, however many selected results share it.
                if (objectIds.Contains(data.ObjectId)) continue;
                objectIds.Add(data.ObjectId);
                var checkObject = new DataManager().GetById(data.ObjectId);
                if (checkObject == null) continue;
                checkObjects.Add(checkObject);
            }
            return checkObjects;
        }

        /// <summary>
        /// 根据规则过滤回显检查意见
        /// </summary>
        /// <param name="checkRule"></param>
        public void FilterByRule(CheckRule checkRule)
        {
            try
            {
                AppInfo.CurRule = checkRule;
                AppInfo.CurRuleId = checkRule.Id;
                // The rule is stored even when nothing is loaded yet, so the next page load
                // applies the filter.
                if (_checkResults == null) return;
                LoadResultByPage(0);
                // The clear-filter button is shown only while a rule filter is active.
                btnClearFilter.Visibility = BarItemVisibility.Always;
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见：检查规则过滤错误", exception);
            }
        }


        /// <summary>
        /// 清空过滤条件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClearFilter_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                AppInfo.CurRule = null;
                AppInfo.CurRuleId = null;
                // Clearing the rule ids makes `LoadResultByPage` query without the rule condition.
                if (_checkResults == null) return;
                LoadResultByPage(0);
                btnClearFilter.Visibility = BarItemVisibility.Never;
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见：过滤条件清空失败", exception);
                XtraMessageBoxEx.ShowError("过滤条件清空失败", exception);
            }
        }
        /// <summary>
        /// 根据规则ck进行分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CkGroupByRule_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                if (cbxByGroup.Checked)
                {
                    gridView1.Columns["RuleName"].Group();
                    // Counts non-message results of the current page, stopping once the count
                    // passes 10.
                    var count = 0;
                    foreach (var checkResult in _checkResults)
                    {
                        if (checkResult.ResultType != EnumResultType.Info)
                            count++;
                        if (count > 10)
                            break;
                    }
                    // Groups are expanded only for fewer than 10 such results: 9 expands them,
                    // while 10 or more leaves them collapsed.
                    if (count < 10)
                        gridView1.ExpandAllGroups();
                }
                else
                {
                    gridView1.Columns["RuleName"].UnGroup();
                }
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见：规则分组失败失败", exception);
                XtraMessageBoxEx.ShowError("规则分组失败失败", exception);
            }
        }

        /// <summary>
        /// 更新检查意见的类型数量
        /// </summary>
        private void UpdateResultCount()
        {
            if (AppInfo.CurCheckTask != null)
            {
                var taskId = AppInfo.CurCheckTask.Id;
                // Each counter is a separate query over the whole task, not limited to the current
                // data object or rule filter; captions read like "错误5".
                var failCount = new ResultManager().Count(s => s.TaskId == taskId && s.ResultType == EnumResultType.Failure);
                btnFailFilter.Caption = string.Format("异常{0}", failCount);
                var errorCount = new ResultManager().Count(s => s.TaskId == taskId && s.ResultType == EnumResultType.Error);
                btnErrorFilter.Caption = string.Format("错误{0}", errorCount);
                var waringCount = new ResultManager().Count(s => s.TaskId == taskId && s.ResultType == EnumResultType.Warning);
                btnWaringFilter.Caption = string.Format("警告{0}", waringCount);
                var InfoCount = new ResultManager().Count(s => s.TaskId == taskId && s.ResultType == EnumResultType.Info);
                btnInfoFilter.Caption = string.Format("消息{0}", InfoCount);
            }
            else
            {
                btnErrorFilter.Caption = "错误";
                btnWaringFilter.Caption = "警告";
                btnFailFilter.Caption = "异常";
                btnInfoFilter.Caption = "消息";
            }
        }

        /// <summary>
        /// 更新检查意见统计信息
        /// </summary>
        private void UpdateRuleSummary()
        {
            // Built from `_checkResults`, so the summaries cover only the loaded page.
            var query = _checkResults.ToList();
            _ruleSummaryInfos = new Dictionary<string, RuleSummaryInfo>();
            query.ForEach(v =>
            {
                if (!_ruleSummaryInfos.ContainsKey(v.RuleName))
                {
                    RuleSummaryInfo ruleInfo = new RuleSummaryInfo(v.RuleName);
                    ruleInfo.UpdateCount(v, true);
                    _ruleSummaryInfos.Add(v.RuleName, ruleInfo);
                }
                else
                {
                    _ruleSummaryInfos[v.RuleName].UpdateCount(v, true);
                }
            });
        }

        private void GridView1_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            try
            {
                var row = gridView1.GetRow(e.RowHandle);
                var data = gridView1.GetRow(e.RowHandle) as CheckResult;
                if (data == null) return;
                var info = e.Info as GridGroupRowInfo;
                if (info == null) return;
                if (!_ruleSummaryInfos.ContainsKey(data.RuleName)) return;
                // Builds a caption such as "A    (错误：2，消息：1，共：3条)" for a rule with 2 errors, 1
                // message and a sum of 3; zero counts are omitted.
                string text = data.RuleName + "    (";
                text = _ruleSummaryInfos[data.RuleName].Error < 1
                    ? text
                    : $"{text}错误：{_ruleSummaryInfos[data.RuleName].Error}，";
                text = _ruleSummaryInfos[data.RuleName].Warring < 1
                    ? text
                    : $"{text}警告：{_ruleSummaryInfos[data.RuleName].Warring}，";
                text = _ruleSummaryInfos[data.RuleName].Fatal < 1
                    ? text
                    : $"{text}异常：{_ruleSummaryInfos[data.RuleName].Fatal}，";
                text = _ruleSummaryInfos[data.RuleName].Info < 1
                    ? text
                    : $"{text}消息：{_ruleSummaryInfos[data.RuleName].Info}，";
                // The total comes from the summary's `Sum` value, not from adding the counts
                // listed before it.
                text = $"{text}共：{_ruleSummaryInfos[data.RuleName].Sum}条)";
                info.GroupText = text;
            }
            catch (Exception exception)
            {
                LogHelper.Error("统计信息修改异常：检查信息修改异常", exception);
            }
        }

        #region 8.0


        /// <summary>
        /// 更新规则树
        /// </summary>
        /// <param name="ruleIds"></param>
        private void UpdateRulesTree(List<string> ruleIds)
        {
            List<CheckRule> rules = new List<CheckRule>();
            List<string> rulesFilter = new List<string>();
            // Rules are read for `AppInfo.CurSchemeId`, which can differ from the task's scheme
            // used when loading pages.
            var crs = new ServerRuleManager().GetList(v => AppInfo.CurSchemeId.Equals(v.SchemeId));
            foreach (var tmp in crs)
            {
                // A null or empty id list sends every rule of the scheme; otherwise only the
                // listed rules are sent, each one once.
                if (ruleIds == null || ruleIds.Count < 1)
                {
                    rules.Add(tmp);
                }
                else if (ruleIds.Contains(tmp.Id))
                {
                    if (rulesFilter.Contains(tmp.Id)) continue;
                    rulesFilter.Add(tmp.Id);
                    rules.Add(tmp);
                }
            }
            UpdateRuleTreeEvent?.Invoke(rules);
        }

        /// <summary>
        /// 分页加载结果
        /// </summary>
        /// <param name="pageIndex"></param>
        private void LoadResultByPage(int pageIndex)
        {
            try
            {
                // Without a current task there is nothing to query, and the grid keeps its
                // previous rows.
                if (AppInfo.CurCheckTask == null) return;
                //生成错误结果，并分页
                var taskId = AppInfo.CurCheckTask.Id;
                var schemeId = AppInfo.CurCheckTask.SchemeId;
                var dataId = AppInfo.CurDataId;
                _currentPage = pageIndex;
                // The page model is one-based while `_currentPage` is zero-based: index 0 requests
                // page 1.
                var compageList = new PageModel() { PageSize = _pageSize, PageIndex = pageIndex + 1, };
                List<CheckResult> list;
                if (string.IsNullOrWhiteSpace(AppInfo.CurRuleId))
                {
                    // Results are limited to the current task and the current data object; a rule
                    // id is added as a third condition when one is set.
                    list = new ResultManager().GetPageList(s => s.TaskId == taskId && s.ObjectId == dataId, compageList);
                }
                else
                {
                    list = new ResultManager().GetPageList(s => s.TaskId == taskId && s.ObjectId == dataId && s.RuleId == AppInfo.CurRuleId, compageList);
                }
                // Totals are read back from the page model after the query.
                _totalPages = compageList.TotalPage;
                _totalRecords = compageList.TotalCount;

                // Object and rule names are looked up in two bulk queries instead of one query per
                // result.
                var objects = new DataManager().Db.Queryable<CheckObject>()
                    .Where(s => s.TaskId == taskId).Select(t => new { t.Id, t.Name }).ToList();
                var dicData = objects.ToDictionary(x => x.Id, x => x.Name);
                var rules = new ServerRuleManager().Db.Queryable<CheckRule>()
                    .Where(s => s.SchemeId == schemeId).Select(t => new { t.Id, t.Name }).ToList();
                Dictionary<string, string> dicRule = rules.ToDictionary(x => x.Id, x => x.Name);
                // The summaries are rebuilt from this page alone while the results are decorated.
                _ruleSummaryInfos = new Dictionary<string, RuleSummaryInfo>();
                list.ForEach(t =>
                {
                    // The image index set here matches the values 0 to 4 of the type column's
                    // combo editor, so each type shows its icon and caption.
                    if (t.ResultType == EnumResultType.Info)
                    {
                        t.ResultTypeImg = 1;
                        t.ResultTypeName = "消息";
                    }
                    else if (t.ResultType == EnumResultType.Warning)
                    {
                        t.ResultTypeImg = 2;
                        t.ResultTypeName = "警告";
                    }
                    else if (t.ResultType == EnumResultType.Error)
                    {
                        t.ResultTypeImg = 3;
                        t.ResultTypeName = "错误";
                    }
                    else if (t.ResultType == EnumResultType.Failure)
                    {
                        t.ResultTypeImg = 4;
                        t.ResultTypeName = "异常";
                    }
                    else
                    {
                        t.ResultTypeImg = 0;
                        t.ResultTypeName = "未知";
                    }
                    // Value 0 shows the screenshot marker and 3 shows nothing, matching the values
                    // cleared or set when screenshots change.
                    t.Image = t.Img == null ? 3 : 0;
                    t.Confirm = t.IsConfirm == "是";
                    // A null rule id is swapped for an empty string because dictionary lookups
                    // reject null keys; unmatched ids show "未知规则".
                    t.RuleName = dicRule.TryGetValue(t.RuleId ?? "", out var value) ? value : "未知规则";
                    t.ObjectName = dicData.TryGetValue(t.ObjectId, out var value2) ? value2 : "未知数据";
                    if (!_ruleSummaryInfos.ContainsKey(t.RuleName))
                    {
                        RuleSummaryInfo ruleInfo = new RuleSummaryInfo(t.RuleName);
                        ruleInfo.UpdateCount(t, true);
                        _ruleSummaryInfos.Add(t.RuleName, ruleInfo);
                    }
                    else
                    {
                        _ruleSummaryInfos[t.RuleName].UpdateCount(t, true);
                    }
                });
                // Binding a new list replaces the grid contents and resets selection.
                _checkResults = new BindingList<CheckResult>(list);
                gridControl1.DataSource = _checkResults;
                // The lookup lists are cleared before a full garbage collection is forced and
                // finalizers are awaited.
                objects.Clear();
                dicData.Clear();
                rules.Clear();
                dicRule.Clear();

                UpdateNavigator();

                // 执行垃圾回收
                GC.Collect();
                GC.WaitForPendingFinalizers();

            }
            catch (Exception ex)
            {
                // Errors here are only shown in a message box and are not rethrown, so callers'
                // catch blocks never see them.
                MessageBox.Show("加载数据时出错: " + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Custom buttons 0 to 3 are first, previous, next and last, in the order the designer adds
        /// them. On page 0 of 3, first and previous are disabled while next and last stay enabled.
        /// With 0 pages, all four are disabled.
        /// </summary>
        private void UpdateNavigator()
        {
            (dataNavigator1.Buttons.CustomButtons[0] as NavigatorCustomButton).Enabled = _currentPage > 0;
            (dataNavigator1.Buttons.CustomButtons[1] as NavigatorCustomButton).Enabled = _currentPage > 0;
            (dataNavigator1.Buttons.CustomButtons[2] as NavigatorCustomButton).Enabled = _currentPage < _totalPages - 1;
            (dataNavigator1.Buttons.CustomButtons[3] as NavigatorCustomButton).Enabled = _currentPage < _totalPages - 1;
            // The status line shows the page as one-based, and the go-to box is synced to the same
            // number.
            dataNavigator1.TextStringFormat = string.Format("第 {0} 页，共 {1} 页，总计 {2} 条记录", _currentPage + 1, _totalPages, _totalRecords);
            spinGoto.EditValue = _currentPage + 1;
        }

        private void DataNavigator1_ButtonClick(object sender, NavigatorButtonClickEventArgs e)
        {
            if (e.Button.ButtonType != NavigatorButtonType.Custom) return;
            // Buttons are matched by their hint text set in the designer, so renaming a hint
            // breaks that button.
            if (e.Button.Hint == "首页")
            {
                if (_currentPage > 0)
                {
                    LoadResultByPage(0);
                }
            }
            else if (e.Button.Hint == "尾页")
            {
                if (_currentPage < _totalPages - 1)
                {
                    LoadResultByPage(_totalPages - 1);
                }
            }
            else if (e.Button.Hint == "上一页")
            {
                if (_currentPage - 1 >= 0)
                {
                    LoadResultByPage(_currentPage - 1);
                }
            }
            else if (e.Button.Hint == "下一页")
            {
                if (_currentPage < _totalPages - 1)
                {
                    LoadResultByPage(_currentPage + 1);
                }
            }
        }

        private void GridView1_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            // Delete is enabled only while at least one row is selected.
            if (gridView1.SelectedRowsCount > 0)
            {
                btnDeleteReord.Enabled = true;
            }
            else
            {
                btnDeleteReord.Enabled = false;
            }
        }

        private void BtnGoto_Click(object sender, EventArgs e)
        {
            int pageIndex = (int)spinGoto.Value;
            // The box takes one-based page numbers: with 3 pages, entering 2 loads index 1, and 0
            // or 4 does nothing.
            if (pageIndex > 0 && pageIndex <= _totalPages)
            {
                LoadResultByPage(pageIndex - 1);
            }
        }

        private void CbxPageCount_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Non-numeric text is ignored. A valid size is saved for later sessions and paging
            // restarts at the first page.
            if (int.TryParse(cbxPageSize.EditValue?.ToString() ?? "", out int newPageSize))
            {
                _pageSize = newPageSize;
                UserInfo.ResultPageSize = _pageSize;
                LoadResultByPage(0);
            }
        }

        private void PopupMenu1_Popup(object sender, EventArgs e)
        {
            try
            {
                // With more than one row selected, zooming, panning, viewing and capturing are
                // disabled.
                var isMulty = gridView1.GetSelectedRows() != null && gridView1.GetSelectedRows().Length > 1;
                btnZoomToObj.Enabled = !isMulty;
                btnPanToEntities.Enabled = !isMulty;
                btnViewImg.Enabled = !isMulty;
                btnCutImg.Enabled = !isMulty;

                // The focused row then decides the image items, overriding the multi-selection
                // setting for viewing; both items are hidden when the row has no image.
                var tmpe = gridView1.GetRow(gridView1.FocusedRowHandle) as CheckResult;
                if (tmpe == null) return;
                btnViewImg.Enabled = tmpe.Img != null;
                btnDeleteImg.Enabled = tmpe.Img != null;
                btnViewImg.Visibility = tmpe.Img != null ? BarItemVisibility.Always : BarItemVisibility.Never;
                btnDeleteImg.Visibility = tmpe.Img != null ? BarItemVisibility.Always : BarItemVisibility.Never;
            }
            catch (Exception exception)
            {

                LogHelper.Error("检查意见：右键菜单展开错误", exception);
            }
        }
        #endregion

        private void BtnReSelect_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Toggles selection for row handles 0 up to `RowCount` - 1, inverting the current
                // selection.
                for (int i = 0; i < gridView1.RowCount; i++)
                {
                    if (!gridView1.IsRowSelected(i))
                    {
                        gridView1.SelectRow(i);
                    }
                    else
                    {
                        gridView1.UnselectRow(i);
                    }
                }
                gridControl1.Refresh();
            }
            catch (Exception exception)
            {
                LogHelper.Error("检查意见，反选错误", exception);
                XtraMessageBoxEx.ShowError("反选错误", exception);
            }
        }
    }
}
