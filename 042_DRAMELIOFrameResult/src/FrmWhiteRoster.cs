/*
 * Shows and edits the whitelist records of the task currently open in AppInfo, in a DevExpress
 * grid bound to a List<WhiteRoster> that is also saved through WhiteRosterManager. The Shown event
 * loads the task's records and fills _ruleSummaryInfos with per-rule counts. Import reads tables
 * from a chosen file geodatabase, turns the marked rows into new records, saves them in one
 * transaction and appends them to the bound list. Edits to the description or remark columns, row
 * deletion and clearing each write to the store first and then refresh the grid and the rule
 * counts. Toolbar handlers assume InitWhiteRoster has already set the task id and the bound list.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Data;
using DRAMELIO.Frame.GeoData;
using DRAMELIO.Frame.Tools;
using DRAMELIO.Frame.UI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DRAMELIO.Frame.Result
{
    public partial class FrmWhiteRoster : DevExpress.XtraEditors.XtraForm
    {
        #region 属性及私有变量

        /// <summary>
        /// 当前任务id
        /// </summary>
        string _currentTaskId;
        /// <summary>
        /// 当前任务名称
        /// </summary>
        string _currentTaskName;
        /// <summary>
        /// 各规则汇总信息
        /// </summary>
        Dictionary<string, int> _ruleSummaryInfos;

        #endregion
        #region 构造函数

        /// <summary>
        /// Wires grid and toolbar events only; data loading waits for the Shown event, so a missing
        /// task is reported once the form is on screen.
        /// </summary>
        public FrmWhiteRoster()
        {
            InitializeComponent();

            // Starting indicator width; GridView1_TopRowChanged later replaces it with the
            // measured width of the largest visible row number.
            this.gridView1.IndicatorWidth = 40;
            _ruleSummaryInfos = new Dictionary<string, int>();

            //程序图标
            this.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);

            #region 其他事件关联

            // Shown fires once per form instance, so the current task is read once; reopening a
            // task needs a new form.
            this.Shown += FrmWhiteRoster_Shown;

            //绘制行索引
            this.gridView1.CustomDrawRowIndicator += GridView1_CustomDrawRowIndicator;
            //表格刷新事件
            this.gridView1.TopRowChanged += GridView1_TopRowChanged;
            //表格编辑完成事件
            this.gridView1.CellValueChanged += GridView1_CellValueChanged;
            //刷新分组统计信息
            this.gridView1.CustomDrawGroupRow += GridView1_CustomDrawGroupRow;
            //删除键
            this.gridView1.KeyDown += GridView1_KeyDown;

            #endregion

            #region 菜单事件

            // The buttons are the bar items created in InitializeComponent and must be wired after
            // it has run.
            this.btnImport.ItemClick += BtnImport_ItemClick;
            this.btnRemove.ItemClick += BtnRemove_ItemClick;
            this.btnClear.ItemClick += BtnClear_ItemClick;
            this.btnClearFilter.ItemClick += BtnClearFilter_ItemClick;
            this.ckGroupByRule.ItemClick += CkGroupByRule_ItemClick;

            #endregion
        }
        #endregion
        #region 函数

        /// <summary>
        /// 白名单界面打开后触发
        /// </summary>
        private void FrmWhiteRoster_Shown(object sender, EventArgs e)
        {
            InitWhiteRoster();
        }

        /// <summary>
        /// 初始化白名单数据
        /// </summary>
        private void InitWhiteRoster()
        {
            // Null task values become empty strings, so the whitespace check and the later Equals
            // calls on _currentTaskId never see null.
            _currentTaskId = AppInfo.CurTaskId == null ? "" : AppInfo.CurTaskId;
            _currentTaskName = AppInfo.CurTaskName == null ? "" : AppInfo.CurTaskName;
            // On this early return the grid keeps no DataSource, and import refuses to run because
            // _currentTaskId is empty.
            if (string.IsNullOrWhiteSpace(_currentTaskId))
            {
                XtraMessageBoxEx.ShowError("未找到当前任务，请先打开任务！", true);
                return;
            }

            //初始化数据
            List<WhiteRoster> whiteRosters = new WhiteRosterManager().GetList(v => _currentTaskId.Equals(v.TaskId));
            // Swapped for an empty list so that later casts of DataSource to List<WhiteRoster> and
            // the AddRange on it still work.
            if (whiteRosters == null)
                whiteRosters = new List<WhiteRoster>();
            // Counts go into _ruleSummaryInfos before binding, so grouped rows can show their
            // totals on first draw.
            UpdateGroupInfo(whiteRosters);
            // The grid holds this same list object; import appends to it and DeleteSelectedRows
            // removes from it.
            this.gridControl1.DataSource = whiteRosters;
            this.gridControl1.RefreshDataSource();
        }

        /// <summary>
        /// 导入文件
        /// </summary>
        private void BtnImport_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {

                // Guards the case where Shown found no task; without it, records would be saved
                // under an empty task id.
                if (string.IsNullOrWhiteSpace(_currentTaskId))
                {
                    XtraMessageBoxEx.ShowError("未找到当前任务，请先打开任务！", true);
                    return;
                }

                FrmSelectData frmSelectData = new FrmSelectData();
                frmSelectData.AllowMultiSelect = false;
                frmSelectData.StartPosition = FormStartPosition.CenterParent;
                // Only single-file-geodatabase selection is offered; the returned path is used as
                // the workspace connection below.
                frmSelectData.DefaultSelectFilter = DRAMELIO.Frame.Tools.SelectDataUtil.EnumFileType.esriDataTypeFileGDB;
                frmSelectData.ShowFileFilter = false;

                //选择导入的内容（数据库）
                if (frmSelectData.ShowDialog() != DialogResult.OK)
                    return;

                //读取质检结果
                List<WhiteRoster> whiteRosters = new List<WhiteRoster>();
                string sdeConn = frmSelectData.FileName;

                //质检结果
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    // Each table is handed to comReleaser, which releases its COM object when the
                    // using block ends.
                    List<string> names = QueryData.GetDataNames(sdeConn, esriDatasetType.esriDTAny);
                    IWorkspace workspace = OpenData.OpenWorkspace(sdeConn, false);
                    IList<ITable> tables = workspace.GetTables();
                    foreach (var table in tables)
                    {
                        comReleaser.ManageLifetime(table);

                        //过滤结果
                        int idx_TargetName = table.FindField(this.colObjectName.FieldName);
                        // A table is read only if it has the ObjectName, RuleName and ResultDes
                        // fields bound to the grid columns plus a WhiteRoster marker field;
                        // missing any one skips the table.
                        if (idx_TargetName < 0)
                            continue;
                        int idx_RuleName = table.FindField(this.colRuleName.FieldName);
                        if (idx_RuleName < 0)
                            continue;
                        int idx_ResDescription = table.FindField(this.colResultDes.FieldName);
                        if (idx_ResDescription < 0)
                            continue;
                        int idx_WhiteRoster = table.FindField("WhiteRoster");
                        if (idx_WhiteRoster < 0)
                            continue;

                        // The table is copied into a DataTable, so ImportData works on plain rows
                        // and adds matches to the shared whiteRosters list across all tables.
                        DataTable resultTable = DRAMELIO.Frame.GeoData.QueryData.GetDataTable(table, true);
                        ImportData(whiteRosters, resultTable, _currentTaskId, _currentTaskName);
                    }
                }

                // Zero rows can mean no table qualified or every marker was blank; the warning
                // says the marker field must be non-empty.
                if (whiteRosters.Count < 1)
                {
                    XtraMessageBoxEx.ShowWarning("导入白名单意见为空，过滤的检查意见需要在字段“白名单”中进行标注（填写任意非空值）！");
                }

                if (whiteRosters.Count > 0)
                {
                    // All imported rows are inserted in one transaction; a false return only shows
                    // an error here.
                    if (!new WhiteRosterManager().InsertByTran(whiteRosters))
                    {
                        XtraMessageBoxEx.ShowError("保存白名单到数据库失败！", true);
                    }
                }

                //向表格中插入数据
                List<WhiteRoster> androids = (List<WhiteRoster>)gridControl1.DataSource;
                // Casts the list bound in InitWhiteRoster and appends the new rows to it, then
                // rebinds so the grid and the rule counts match it.
                androids.AddRange(whiteRosters);

                UpdateGroupInfo(androids);
                this.gridControl1.DataSource = androids;
                this.gridControl1.RefreshDataSource();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("导入白名单异常", ex);
            }
        }

        /// <summary>
        /// 删除当前选中数据
        /// </summary>
        private void BtnRemove_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                //移除已选择的行
                int[] rows = this.gridView1.GetSelectedRows();
                // Group rows in the selection are expanded to their data rows; an empty selection
                // yields an empty list, which DeleteDataBySelected treats as a request to clear
                // everything after a confirmation.
                DeleteDataBySelected(GetGroupRows(rows));
            }
            catch (Exception ex)
            {
                LogHelper.Error("删除白名单异常", ex);
                XtraMessageBoxEx.ShowError("删除白名单异常", ex);
            }
        }

        /// <summary>
        /// 清空白名单
        /// </summary>
        private void BtnClear_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // No rows are passed, which selects the clear-all branch with its confirmation
                // prompt.
                DeleteDataBySelected();
            }
            catch (Exception ex)
            {
                LogHelper.Error("清空白名单异常", ex);
                XtraMessageBoxEx.ShowError("清空白名单异常", ex);
            }
        }

        /// <summary>
        /// 清除过滤条件
        /// </summary>
        private void BtnClearFilter_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // An empty filter string removes every column filter from the view.
                gridView1.ActiveFilterString = "";
            }
            catch (Exception ex)
            {
                LogHelper.Error("过滤条件清空异常", ex);
                XtraMessageBoxEx.ShowError("过滤条件清空异常", ex);
            }
        }

        /// <summary>
        /// 分组显示
        /// </summary>
        private void CkGroupByRule_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (ckGroupByRule.Checked)
                {
                    // Grouping goes through the RuleName column; each group header is then drawn
                    // by GridView1_CustomDrawGroupRow.
                    this.gridView1.Columns[colRuleName.FieldName].Group();
                }
                else
                {
                    this.gridView1.Columns[colRuleName.FieldName].UnGroup();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("规则分组失败", ex);
                XtraMessageBoxEx.ShowError("规则分组失败", ex);
            }
        }

        /// <summary>
        /// 编辑完成后的事件
        /// </summary>
        private void GridView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                // ObjectName and RuleName are read-only in the grid, so only the description and
                // remark are written back.
                if (!e.Column.FieldName.Equals(colResultDes.FieldName) &&
                    !e.Column.FieldName.Equals(colRemark.FieldName))
                    return;

                // The edited cell belongs to the bound WhiteRoster object; a null row, such as a
                // non-data handle, is ignored.
                WhiteRoster whiteRoster = (WhiteRoster)gridView1.GetRow(e.RowHandle);
                if (whiteRoster == null)
                    return;

                if (e.Column.FieldName.Equals(colResultDes.FieldName))
                {
                    // Formatting with "{0}" turns a null cell value into an empty string.
                    whiteRoster.ResultDes = string.Format("{0}", e.Value);
                }
                if (e.Column.FieldName.Equals(colRemark.FieldName))
                {
                    whiteRoster.Remark = string.Format("{0}", e.Value);
                }

                // Each edit saves the whole record right away.
                new WhiteRosterManager().Update(whiteRoster);
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("白名单数据更新失败", ex);
            }
        }

        /// <summary>
        /// 绘制行索引时触发
        /// </summary>
        private void GridView1_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            //设置索引列居中
            e.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            // Negative handles are group or special rows and keep their default text; data handle
            // 0 is shown as 1.
            if (e.Info.IsRowIndicator)
            {
                if (e.RowHandle < 0)
                    return;
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
            }
        }

        /// <summary>
        /// 表格刷新时触发行索引宽度调正
        /// </summary>
        private void GridView1_TopRowChanged(object sender, EventArgs e)
        {
            GridView view = sender as GridView;
            if (view == null)
                return;
            // The measured width is assigned back to the view, so the indicator widens as the
            // visible row numbers gain digits.
            int newWidth = CalcIndicatorWidth(view);

            if ((view.IndicatorWidth - 4 < newWidth) || (newWidth < view.IndicatorWidth + 4 && view.IndicatorWidth != newWidth))
            {
                view.IndicatorWidth = newWidth;
            }
        }

        /// <summary>
        /// 计算索引列宽度
        /// </summary>
        private int CalcIndicatorWidth(GridView view)
        {
            // A temporary control supplies a Graphics object for measuring text and is disposed
            // right after.
            using (Control ctl = new Control())
            using (Graphics gfx = ctl.CreateGraphics())
            {
                SizeF size;
                // The largest visible row number is the top row index plus the number of visible
                // rows; for example, top index 95 with 25 visible rows measures "120".
                var maxVisibleRowsNum = view.TopRowIndex + ((GridViewInfo)view.GetViewInfo()).RowsInfo.Count;
                // With nothing visible the count is 0, so 30 is measured instead to keep a usable
                // width.
                if (maxVisibleRowsNum == 0) maxVisibleRowsNum = 30;
                size = gfx.MeasureString(maxVisibleRowsNum.ToString(), view.Appearance.Row.Font);
                // Adds 40 pixels of padding to the measured text width.
                return Convert.ToInt32(size.Width) + 40;
            }
        }

        /// <summary>
        /// 分组统计信息
        /// </summary>
        private void GridView1_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            try
            {
                // The handle is resolved to a WhiteRoster; when it does not resolve, or its rule
                // has no count, the default group text stays.
                object row = this.gridView1.GetRow(e.RowHandle);
                WhiteRoster whiteRoster = this.gridView1.GetRow(e.RowHandle) as WhiteRoster;
                if (whiteRoster == null)
                    return;

                GridGroupRowInfo info = e.Info as GridGroupRowInfo;
                if (info == null)
                    return;
                // Counts come from _ruleSummaryInfos, which UpdateGroupInfo fills from the whole
                // bound list, not from the rows left after filtering.
                if (!this._ruleSummaryInfos.ContainsKey(whiteRoster.RuleName))
                    return;

                // With a rule named R counted 12 times, the group text becomes "R    (共：12条记录)".
                string summary = whiteRoster.RuleName + "    (";
                summary = $"{summary}共：{this._ruleSummaryInfos[whiteRoster.RuleName]}条记录)";
                info.GroupText = summary;
            }
            catch (Exception ex)
            {
                LogHelper.Error("分组信息刷新异常", ex);
            }
        }

        /// <summary>
        /// 删除按键删除数据
        /// </summary>
        private void GridView1_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only the Delete key acts; with nothing selected it also reaches the clear-all
                // prompt.
                if (e.KeyCode != Keys.Delete)
                    return;
                DeleteDataBySelected(GetGroupRows(this.gridView1.GetSelectedRows()));
            }
            catch (Exception ex)
            {
                LogHelper.Error("白名单数据删除异常", ex);
            }
        }

        /// <summary>
        /// 根据所选条目删除
        /// </summary>
        private void DeleteDataBySelected(List<int> rows = null)
        {
            //移除已选择的行
            if (rows == null || rows.Count < 1)//全部删除
            {
                // Clearing removes every stored record of the current task, then binds a fresh
                // empty list.
                if (XtraMessageBoxEx.ShowQuestion("是否清空白名单？"))
                {
                    new WhiteRosterManager().Delete(v => _currentTaskId.Equals(v.TaskId));
                    UpdateGroupInfo(new List<WhiteRoster>());
                    this.gridControl1.DataSource = new List<WhiteRoster>();
                    this.gridControl1.RefreshDataSource();
                }
            }
            else
            {
                // Ids are collected before any row is removed from the grid, because removal
                // shifts the row handles.
                List<string> ids = new List<string>();
                foreach (int rowHandle in rows)
                {
                    // Negative handles are group rows and are skipped; GetGroupRows has already
                    // added their data rows.
                    if (rowHandle < 0)
                        continue;
                    WhiteRoster whiteRoster = (WhiteRoster)gridView1.GetRow(rowHandle);
                    if (whiteRoster == null)
                        continue;
                    ids.Add(whiteRoster.Id);
                }

                // Stored records are deleted by Id first; then the selected rows are removed from
                // the bound list through the view.
                new WhiteRosterManager().DeleteByIds(ids.ToArray());
                //移除已删除的行
                this.gridView1.DeleteSelectedRows();
                this.gridView1.ClearSelection();
                this.gridControl1.RefreshDataSource();
                // Counts are refreshed from the list left after removal.
                UpdateGroupInfo((List<WhiteRoster>)this.gridControl1.DataSource);
            }
        }

        /// <summary>
        /// 获取分组行数据(包括子节点）
        /// </summary>
        private List<int> GetGroupRows(int[] rows)
        {
            List<int> rowIds = new List<int>();
            // An empty or null selection returns an empty list rather than null.
            if (rows == null || rows.Length < 1)
                return rowIds;

            foreach (int row in rows)
            {
                // Data rows are kept as they are; a group row is replaced by its children.
                if (!this.gridView1.IsGroupRow(row))
                {
                    rowIds.Add(row);
                    continue;
                }

                //获取记录
                int count = this.gridView1.GetChildRowCount(row);
                // Each child is expanded recursively, so nested groups also resolve to data rows;
                // a group of three rows yields three data handles.
                for (int i = 0; i < count; i++)
                {
                    int subRow = this.gridView1.GetChildRowHandle(row, i);
                    rowIds.AddRange(GetGroupRows(new int[] { subRow }));
                }
            }
            return rowIds;
        }

        /// <summary>
        /// 导入白名单
        /// </summary>
        public void ImportData(List<WhiteRoster> whiteRosters, DataTable importTable, string taskId, string taskName)
        {
            // Adds to the caller's list and returns nothing, so calls for several tables build one
            // combined list.
            if (importTable == null || importTable.Rows.Count < 1)
                return;

            foreach (DataRow row in importTable.Rows)
            {
                // Rows are kept only where ResultType equals the display name of
                // EnumResultType.WhiteRoster; without a ResultType column every row is skipped.
                if (!importTable.Columns.Contains("ResultType") ||
                    !EnumResultType.WhiteRoster.DisplayName().Equals(string.Format("{0}", row["ResultType"])))
                {
                    continue;
                }

                WhiteRoster whiteRoster = new WhiteRoster();
                // A new 32-character hex Guid is the record Id that later edits and deletions use.
                whiteRoster.Id = Guid.NewGuid().ToString("N");
                whiteRoster.TaskId = taskId;
                whiteRoster.TaskName = taskName;
                // Each field is read by the FieldName of its grid column, so table columns must be
                // named like the bound properties.
                if (importTable.Columns.Contains(colObjectName.FieldName))
                    whiteRoster.ObjectName = string.Format("{0}", row[colObjectName.FieldName]);
                if (importTable.Columns.Contains(colRuleName.FieldName))
                    whiteRoster.RuleName = string.Format("{0}", row[colRuleName.FieldName]);
                if (importTable.Columns.Contains(colResultDes.FieldName))
                    whiteRoster.ResultDes = string.Format("{0}", row[colResultDes.FieldName]);
                // The marker field is read into Remark and trimmed; a blank marker means the row
                // is not whitelisted.
                if (importTable.Columns.Contains("WhiteRoster"))
                    whiteRoster.Remark = string.Format("{0}", row["WhiteRoster"]).Trim();

                // Rows whose marker is empty or whitespace are skipped.
                if (string.IsNullOrWhiteSpace(whiteRoster.Remark))
                {
                    continue;
                }
                //当白名单标识为是、true或否，则不保存内容
                whiteRoster.Remark = ("是".Equals(whiteRoster.Remark) || "true".Equals(whiteRoster.Remark, StringComparison.OrdinalIgnoreCase) || "否".Equals(whiteRoster.Remark)) ? "" : whiteRoster.Remark;

                // A marker of " TRUE " is trimmed to "TRUE", matches "true" ignoring case and
                // leaves Remark empty; a marker such as "ok" is kept as the remark.
                whiteRosters.Add(whiteRoster);
            }
        }

        /// <summary>
        /// 更新分组信息
        /// </summary>
        private void UpdateGroupInfo(List<WhiteRoster> whiteRosters)
        {
            // Rows are grouped by RuleName; with three rows of rule A and one of rule B the counts
            // become A=3 and B=1.
            var groups = whiteRosters.GroupBy(v => v.RuleName);
            foreach (var group in groups)
            {
                var count = group.Count();
                // Existing counts are overwritten; rules missing from the given list keep whatever
                // count they had before.
                if (_ruleSummaryInfos.ContainsKey(group.Key))
                {
                    _ruleSummaryInfos[group.Key] = count;
                }
                else
                    _ruleSummaryInfos.Add(group.Key, count);
            }
        }

        #endregion
    }
}
