/*
 * A DevExpress user control that keeps a grid of precision points, each pairing a check point with
 * a model point and their plane and elevation errors. Rows come from an Excel sheet, from a
 * tab-separated backup file, or from coordinates the host passes in through CollectPointAction
 * while collection is switched on. The control draws nothing itself: it raises events so the host
 * draws, deletes and zooms to marks in scene 1 or 2, and it names each mark by the row Id plus
 * "_C" for a check point or "_M" for a model point. The grid's DataSource, a List<PrecisionInfo>,
 * is the state that all handlers share. Statistics and exports read that list directly, and
 * collection writes into the focused row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using System.Text.RegularExpressions;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DRAMELIO.RT.Report;
using Aspose.Cells;
using DRAMELIO.Frame.UI;
using DRAMELIO.RT.OsgData.Entity;

namespace DRAMELIO.RT.Precision
{
    public partial class UcPrecision : XtraUserControl
    {

        // 添加精度点触发事件
        public delegate void DrawCheckAndGraphicMarkDelegate(List<PrecisionInfo> precisionInfos);
        /// <summary>
        /// Raised with the whole list after an Excel import or a backup file load, so the host can
        /// draw marks for every row at once.
        /// </summary>
        public event DrawCheckAndGraphicMarkDelegate DrawCheckAndGraphicMarkEvent;
        // 删除绘制点
        public delegate void DeleteDrawPoint(List<string> name, int sceneIndex);
        /// <summary>
        /// Receives mark names with their "_C"/"_M" suffix and a scene index. Deletes from the grid
        /// pass -1; collection passes the scene opposite to the clicked one.
        /// </summary>
        public event DeleteDrawPoint DeleteDrawPointEvent;
        //跳转事件
        public delegate void ZoomToLayer(string name, float scaleDistance);
        /// <summary>
        /// Receives a mark name with its "_C" or "_M" suffix and the distance taken from the
        /// zoom-size box.
        /// </summary>
        public event ZoomToLayer ZoomToLayerEvent;
        public delegate void ZoomToPosition(double x, double y, double z, float scaleDistance,int sceneIndex);
        /// <summary>
        /// Used only by ZoomToPoint when a row has no model point yet: it zooms to the check
        /// point's coordinates in the chosen scene (1 or 2).
        /// </summary>
        public event ZoomToPosition ZoomToPositionEvent;
        //缩放跳转大小事件
        public delegate void Update3DViewDistance(float distance);
        /// <summary>
        /// Raised each time the zoom-size box changes, with the parsed distance.
        /// </summary>
        public event Update3DViewDistance Update3DViewDistanceEvent;
        //绘制模型点
        public delegate MarkLayer DrawModelPoint(double x, double y, double z, string name, string displayName, int sceneIndex, bool addToView = true);
        /// <summary>
        /// The returned MarkLayer is not used here. sceneIndex is the scene the picked coordinate
        /// came from.
        /// </summary>
        public event DrawModelPoint DrawModelPointEvent;
        //绘制检查点
        public delegate MarkLayer DrawCheckPoint(double x, double y, double z, string name, string displayName, int sceneIndex, bool addToView = true);
        /// <summary>
        /// Same shape as DrawModelPoint. It is invoked with the "_C" name and the row Id as display
        /// name.
        /// </summary>
        public event DrawCheckPoint DrawCheckPointEvent;
        //通知外部精度评价功能是否开启（主要是绘制的视图）
        public delegate void EnablePrecision(bool enabled);
        /// <summary>
        /// Raised with the new toggle state each time the start/stop collection item is clicked.
        /// </summary>
        public event EnablePrecision EnabledPrecisionEvent;

        public delegate int GetPointVisibleSceneIndex(string name);
        /// <summary>
        /// Queried only when model collection is set to all views and a model point is missing.
        /// ZoomToPoint treats a return of 1 as scene 1 and any other value as scene 2.
        /// </summary>
        public event GetPointVisibleSceneIndex GetPointVisibleSceneIndexEvent;

        /// <summary>
        /// InitializeComponent must run first because it creates every bar item and grid view that
        /// the handlers below attach to.
        /// </summary>
        public UcPrecision()
        {
            InitializeComponent();
            this.btnImportExcel.ItemClick += BtnImportExcel_ItemClick;
            this.btnClearModelMark.ItemClick += BtnClearModelMark_ItemClick;
            this.btnOpenPoint.ItemClick += BtnOpenPoint_ItemClick;
            this.btnSavePoint.ItemClick += BtnSavePoint_ItemClick;
            this.btnExportReport.ItemClick += BtnExportReport_ItemClick;
            this.btnExportElevation.ItemClick += BtnExportElevation_ItemClick;
            this.btnSetting.ItemClick += BtnSetting_ItemClick;
            this.btnExportXls.ItemClick += BtnExportXls_ItemClick;
            this.btnZoomToCheckMark.ItemClick += BtnZoomToCheckMark_ItemClick;
            this.btnZoomToModelMark.ItemClick += BtnZoomToModelMark_ItemClick;
            this.btnStartCollect.ItemClick += BtnStartCollect_ItemClick;
            this.btnDeletePoint.ItemClick += BtnDeletePoint_ItemClick;
            this.cmBtCheckPoint.EditValueChanged += CmBtCheckPoint_EditValueChanged;
            this.cmBtGraphicPoint.EditValueChanged += CmBtGraphicPoint_EditValueChanged;
            this.txtScaleRatio.EditValueChanged += TxtScaleRatio_EditValueChanged;
            this.gridView1.RowClick += GridView1_RowClick;
            this.gridView1.PopupMenuShowing += GridView1_PopupMenuShowing;
            this.gridView1.CellValueChanged += GridView1_CellValueChanged;
            this.gridView1.KeyDown += GridView1_KeyDown;
        }

        /// <summary>
        /// Imports check points from the first worksheet of an Excel file and replaces the grid's
        /// data with them. Model coordinates and errors stay at their defaults.
        /// </summary>
        private void BtnImportExcel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                OpenFileDialog openFile = new OpenFileDialog();
                openFile.Filter = "xlsx表格（*.xlsx）|*.xlsx|xls表格（*.xls）| *.xls";

                List<PrecisionInfo> data = new List<PrecisionInfo>();

                if (openFile.ShowDialog() == DialogResult.OK)
                {
                    Workbook wb = new Workbook(openFile.FileName);
                    Cells cells = wb.Worksheets[0].Cells;
                    // Row 0 is skipped as a header. MaxDataRow is the zero-based index of the last
                    // row with data, so the loop covers rows 1..MaxDataRow inclusive. Columns 0–4
                    // hold Id, description, and check X, Y, Z.
                    for (int i = 1; i < cells.MaxDataRow + 1; i++)
                    {
                        PrecisionInfo modelInfo = new PrecisionInfo();

                        modelInfo.Id = cells[i, 0].StringValue.Trim();
                        // Rows with a blank Id are skipped, so gaps in the sheet leave no empty
                        // grid rows.
                        if (String.IsNullOrEmpty(modelInfo.Id))
                        {
                            continue;
                        }
                        modelInfo.Describe = cells[i, 1].StringValue.Trim();

                        modelInfo.CheckX = cells[i, 2].DoubleValue;
                        modelInfo.CheckY = cells[i, 3].DoubleValue;
                        modelInfo.CheckZ = cells[i, 4].DoubleValue;

                        // Rows whose three check coordinates are all below 0.00001, such as blank
                        // cells read as 0, are dropped. GetTxtData applies the same rule.
                        if (modelInfo.CheckX < 0.00001 && modelInfo.CheckY < 0.00001 && modelInfo.CheckZ < 0.00001)
                        {
                            continue;
                        }
                        data.Add(modelInfo);
                    }
                }
                // When the dialog is cancelled or no row qualifies, the grid keeps its previous
                // data and no event is raised.
                if (data.Count > 0)
                {
                    // The new list replaces the old DataSource outright. The host is then told to
                    // draw, and both mean errors are recomputed from the new rows.
                    gridControl1.DataSource = data;
                    DrawCheckAndGraphicMarkEvent?.Invoke(data);
                    PlaneDiff();
                    ElevationDiff();
                }
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("导入点位异常", exception);
            }
        }

        /// <summary>
        /// Toggles collection mode. btnStartCollect is a check item, so Checked already holds the
        /// new state when this handler runs.
        /// </summary>
        private void BtnStartCollect_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var enabled = btnStartCollect.Checked;
            if (enabled)
            {
                // With rows already loaded, check collection is switched to option 0 (none) and
                // model collection to option 1 (left view), so clicks only fill model points of
                // existing rows. On an empty grid, the current selections stay.
                cmBtCheckPoint.EditValue = gridView1.RowCount < 1 ? cmBtCheckPoint.EditValue : repCBxCheck.Items[0];
                cmBtGraphicPoint.EditValue = gridView1.RowCount < 1 ? cmBtGraphicPoint.EditValue : repCBxGraphic.Items[1];
            }

            EnabledCollect(enabled);

            EnabledPrecisionEvent?.Invoke(enabled);

            // Turning collection off stops here, after the UI and the host have been updated.
            if (!enabled) return;

            // Decides from row 0 only: zooming happens when its check point has at least two
            // non-zero coordinates.
            var validRowHandle = gridView1.RowCount >= 1 && VeriftyPointValid(double.Parse(string.Format($"{gridView1.GetRowCellValue(0, colCheckPtX)}")),
                double.Parse(string.Format($"{gridView1.GetRowCellValue(0, colCheckPtY)}")),
                double.Parse(string.Format($"{gridView1.GetRowCellValue(0, colCheckPtZ)}")));
            if (!validRowHandle) return;

            // Zooms to the focused row's check mark and, where possible, its model mark (-1 means
            // both).
            ZoomToPoint(gridView1.FocusedRowHandle, float.Parse(string.Format($"{txtScaleRatio.EditValue}")), -1);
        }

        /// <summary>
        /// Switches the toolbar between collecting and idle states.
        /// </summary>
        private void EnabledCollect(bool enabled)
        {

            // The changes are marshalled through Invoke onto the control's thread. The stop icon
            // is loaded from the resource of the otherwise unwired btnStopCollect item. The
            // collection combo boxes and the auto-jump box are visible only while collecting.
            this.Invoke(new Action(() =>
            {
                var resources = new ComponentResourceManager(typeof(UcPrecision));
                btnStartCollect.ImageOptions.SvgImage = enabled ? (SvgImage)resources.GetObject("btnStopCollect.ImageOptions.SvgImage") : (SvgImage)resources.GetObject("btnStartCollect.ImageOptions.SvgImage");
                btnStartCollect.Caption = enabled ? "停止采集" : "开始采集";
                cmBtCheckPoint.Visibility = enabled ? BarItemVisibility.Always : BarItemVisibility.Never;
                cmBtGraphicPoint.Visibility = enabled ? BarItemVisibility.Always : BarItemVisibility.Never;
                barCheckAutoJump.Visibility = enabled ? BarItemVisibility.Always : BarItemVisibility.Never;
            }));
        }

        /// <summary>
        /// Entry point for a coordinate picked in scene 1 or 2 while collecting. The two combo
        /// boxes decide whether the click becomes a check point, a model point or both. Options are
        /// indexed 0 none, 1 left view (scene 1), 2 right view (scene 2), 3 all views.
        /// </summary>
        public void CollectPointAction(string dataName, double x, double y, double z, int sceneIndex)
        {
            try
            {
                if (sceneIndex != 1 && sceneIndex != 2)
                    return;
                // With check collection off and no rows, there is no row for a model point to go
                // into, so the click is ignored.
                var hasNoRow = repCBxCheck.Items[0].Equals($"{cmBtCheckPoint.EditValue}") && gridView1.RowCount < 1;
                if (hasNoRow)
                    return;
                // A click in scene 1 is ignored when neither combo includes scene 1, e.g. check =
                // right view and model = none.
                if (sceneIndex == 1 && (repCBxCheck.Items[0].Equals($"{cmBtCheckPoint.EditValue}") || repCBxCheck.Items[2].Equals($"{cmBtCheckPoint.EditValue}")) && (repCBxGraphic.Items[0].Equals($"{cmBtGraphicPoint.EditValue}") || repCBxGraphic.Items[2].Equals($"{cmBtGraphicPoint.EditValue}")))
                {
                    return;
                }
                // The same filter for scene 2: neither combo may be set to none or left view only.
                if (sceneIndex == 2 && (repCBxCheck.Items[0].Equals($"{cmBtCheckPoint.EditValue}") || repCBxCheck.Items[1].Equals($"{cmBtCheckPoint.EditValue}")) && (repCBxGraphic.Items[0].Equals($"{cmBtGraphicPoint.EditValue}") || repCBxGraphic.Items[1].Equals($"{cmBtGraphicPoint.EditValue}")))
                {
                    return;
                }

                // True whenever check points are being collected at all. It is used below to
                // decide whether to offer stopping at the last row.
                var lastSelectedIndex = !repCBxCheck.Items[0].Equals($"{cmBtCheckPoint.EditValue}");
                var hasChangeRow = false;
                // This branch handles a click that serves both check and model collection: both
                // combos equal, or one is all views while the other names the clicked scene. For
                // example, check = all and model = left with a click in scene 1 lands here, while
                // the same settings with a click in scene 2 fall to the check-only branch.
                if (($"{cmBtCheckPoint.EditValue}".Equals($"{cmBtGraphicPoint.EditValue}"))
                    || (repCBxCheck.Items[3].Equals($"{cmBtCheckPoint.EditValue}") && repCBxGraphic.Items[1].Equals($"{cmBtGraphicPoint.EditValue}") && sceneIndex == 1)
                    || (repCBxCheck.Items[3].Equals($"{cmBtCheckPoint.EditValue}") && repCBxGraphic.Items[2].Equals($"{cmBtGraphicPoint.EditValue}") && sceneIndex == 2)
                    || (repCBxCheck.Items[1].Equals($"{cmBtCheckPoint.EditValue}") && repCBxGraphic.Items[3].Equals($"{cmBtGraphicPoint.EditValue}") && sceneIndex == 1)
                    || (repCBxCheck.Items[2].Equals($"{cmBtCheckPoint.EditValue}") && repCBxGraphic.Items[3].Equals($"{cmBtGraphicPoint.EditValue}") && sceneIndex == 2))
                {
                    // If the focused row still lacks a model point, this click completes it as the
                    // model point. Otherwise a new check point is added automatically, either on
                    // an empty grid or when auto-jump is on and the last row is focused.
                    if (gridView1.FocusedRowHandle > -1 && !VeriftyPointValidByRowHandle(gridView1.FocusedRowHandle, false))
                    {
                        hasChangeRow = true;
                        CollectGraphicPoint(x, y, z, sceneIndex);
                    }
                    else if (barCheckAutoJump.Checked && gridView1.FocusedRowHandle == gridView1.RowCount - 1 || gridView1.RowCount < 1)
                        CollectCheckPoint(x, y, z, true, sceneIndex);
                    else
                    {
                        Control mainForm = FindForm();   // 所在主窗口（Mono 下进程没有主窗口句柄）
                        var dialogResult = DialogResult.OK;
                        mainForm.Invoke(new Action(() =>
                            {
                                dialogResult = XtraMessageBoxEx.ShowQuestionSelect2("是否添加一个新的精度点？", "修改检查点坐标", "修改模型点坐标", mainForm);
                            }));
                        // The three-way answer picks the action: OK appends a row with a new check
                        // point, Ignore overwrites the focused row's check point, Abort overwrites
                        // its model point. Any other answer drops the click.
                        switch (dialogResult)
                        {
                            case DialogResult.OK:
                                CollectCheckPoint(x, y, z, true, sceneIndex);
                                break;
                            case DialogResult.Ignore:
                                CollectCheckPoint(x, y, z, false, sceneIndex);
                                break;
                            case DialogResult.Abort:
                                CollectGraphicPoint(x, y, z, sceneIndex);
                                break;
                            default:
                                return;

                        }
                    }
                }
                else if (sceneIndex == 1 && (repCBxCheck.Items[1].Equals($"{cmBtCheckPoint.EditValue}") || repCBxCheck.Items[3].Equals($"{cmBtCheckPoint.EditValue}"))
                    || (sceneIndex == 2 && (repCBxCheck.Items[2].Equals($"{cmBtCheckPoint.EditValue}") || repCBxCheck.Items[3].Equals($"{cmBtCheckPoint.EditValue}")))
                    || (repCBxCheck.Items[3].Equals($"{cmBtCheckPoint.EditValue}") && repCBxGraphic.Items[1].Equals($"{cmBtGraphicPoint.EditValue}") && sceneIndex == 2)
                    || (repCBxCheck.Items[3].Equals($"{cmBtCheckPoint.EditValue}") && repCBxGraphic.Items[2].Equals($"{cmBtGraphicPoint.EditValue}") && sceneIndex == 1))
                {
                    // Check-only branch. It adds a row without asking when auto-jump is on and the
                    // grid is empty or its last row is focused. Otherwise the two-way dialog
                    // either appends a row (OK) or overwrites the focused row's check point
                    // (Ignore).
                    if (barCheckAutoJump.Checked && (gridView1.RowCount < 1 || gridView1.FocusedRowHandle == gridView1.RowCount - 1))
                        CollectCheckPoint(x, y, z, true, sceneIndex);
                    else
                    {
                        Control mainForm = FindForm();   // 所在主窗口（Mono 下进程没有主窗口句柄）
                        var dialogResult = DialogResult.OK;
                        mainForm.Invoke(new Action(() =>
                        {
                            dialogResult = XtraMessageBoxEx.ShowQuestionSelect1("是否添加一个新的精度点？", "修改检查点坐标",
                                mainForm);
                        }));
                        switch (dialogResult)
                        {
                            case DialogResult.OK:
                                CollectCheckPoint(x, y, z, true, sceneIndex);
                                break;
                            case DialogResult.Ignore:
                                CollectCheckPoint(x, y, z, false, sceneIndex);
                                break;
                            default:
                                return;
                        }
                    }
                }
                else if (
                    (sceneIndex == 1 && (repCBxGraphic.Items[1].Equals($"{cmBtGraphicPoint.EditValue}") || repCBxGraphic.Items[3].Equals($"{cmBtGraphicPoint.EditValue}")))
                    || (sceneIndex == 2 && (repCBxGraphic.Items[2].Equals($"{cmBtGraphicPoint.EditValue}") || repCBxGraphic.Items[3].Equals($"{cmBtGraphicPoint.EditValue}")))
                    || (repCBxCheck.Items[1].Equals($"{cmBtCheckPoint.EditValue}") && repCBxGraphic.Items[3].Equals($"{cmBtGraphicPoint.EditValue}") && sceneIndex == 2)
                    || (repCBxCheck.Items[2].Equals($"{cmBtCheckPoint.EditValue}") && repCBxGraphic.Items[3].Equals($"{cmBtGraphicPoint.EditValue}") && sceneIndex == 1))
                {
                    // Model-only branch. The coordinate always goes into the focused row, and
                    // hasChangeRow lets the stop prompt and auto-jump below react.
                    hasChangeRow = true;
                    CollectGraphicPoint(x, y, z, sceneIndex);
                }

                // "自动跳转下一行" + "添加一个新的精度点"时，在用户点击精度点的时候
                if (barCheckAutoJump.Checked && !lastSelectedIndex && hasChangeRow && gridView1.FocusedRowHandle == gridView1.RowCount - 1)
                {
                    Control mainForm = FindForm();
                    bool stopCollect = false;
                    mainForm.Invoke(new Action(() =>
                    {
                        stopCollect = XtraMessageBoxEx.ShowQuestion("是否停止采集？", "确定", "取消", mainForm);
                    }));
                    if (stopCollect)
                    {
                        // Simulates a click on the start/stop item so that the normal stop path in
                        // BtnStartCollect_ItemClick runs.
                        btnStartCollect.PerformClick();
                        return;
                    }
                }

                // 如果勾选了“自动跳转下一行”则自动next
                if (barCheckAutoJump.Checked && gridView1.FocusedRowHandle != gridView1.RowCount - 1
                    && !VeriftyPointValidByRowHandle(gridView1.FocusedRowHandle + 1, false))
                    gridControl1.Invoke(new Action(() =>
                        {
                            gridView1.MoveNext();
                            ZoomToPoint(gridView1.FocusedRowHandle, float.Parse(string.Format($"{txtScaleRatio.EditValue}")), -1);
                        }));

            }
            catch (Exception e)
            {
                XtraMessageBoxEx.ShowError("采集点失败", e);
            }
        }

        /// <summary>
        /// Writes a check coordinate either into a newly appended row or into the focused row, then
        /// redraws its "_C" mark.
        /// </summary>
        private void CollectCheckPoint(double x, double y, double z, bool addNewRow, int sceneIndex)
        {
            gridControl1.Invoke(new Action(() =>
            {
                // A new row is always created on an empty grid, whatever addNewRow says.
                if (gridView1.RowCount < 1 | addNewRow)
                {
                    // The existing list is reused so rows already shown are kept. Assigning it
                    // again makes the grid pick up the appended item.
                    List<PrecisionInfo> dataSource = gridControl1.DataSource != null ? gridControl1.DataSource as List<PrecisionInfo> : new List<PrecisionInfo>();
                    dataSource.Add(new PrecisionInfo());
                    gridControl1.DataSource = dataSource;

                    // The new row becomes the focused and the only selected row, so the coordinate
                    // writes below and later model clicks go to it.
                    gridView1.FocusedRowHandle = gridView1.RowCount - 1;
                    gridView1.ClearSelection();
                    gridView1.SelectRow(gridView1.RowCount - 1);

                    // i 代表检查点id
                    string id = gridView1.RowCount < 2 ? "" : $"{gridView1.GetRowCellValue(gridView1.RowCount - 2, colId)}";
                    // The new Id continues the trailing number of the previous row's Id. For
                    // example, "IP7" gives "IP8", and "A12B3" gives "IP4". A previous Id with no
                    // trailing digits falls back to the row count, so a third row becomes "IP3".
                    // The first row is always "IP1".
                    id = Regex.Match(id, @"\d+$").Value;
                    var i = gridView1.RowCount == 1 ? 1 : string.IsNullOrWhiteSpace(id) ? gridView1.RowCount : int.Parse(id) + 1;
                    gridView1.SetRowCellValue(gridView1.FocusedRowHandle, colId, $"IP{i}");
                }
                // Coordinates are rounded to 6 decimals, matching the 6-place display format of
                // the coordinate columns.
                gridView1.BeginUpdate();
                gridView1.SetRowCellValue(gridView1.FocusedRowHandle, colCheckPtX, Math.Round(x, 6));
                gridView1.SetRowCellValue(gridView1.FocusedRowHandle, colCheckPtY, Math.Round(y, 6));
                gridView1.SetRowCellValue(gridView1.FocusedRowHandle, colCheckPtZ, Math.Round(z, 6));

                gridView1.EndUpdate();
            }));

            // The name is read after the Invoke so a freshly assigned Id is used.
            string name = $"{gridView1.GetRowCellValue(gridView1.FocusedRowHandle, colId)}";

            // Maps scene 1 to 2 and scene 2 to 1. Any other value passes through unchanged.
            int sceneIndex2 = sceneIndex == 1 ? 2 : sceneIndex;
            sceneIndex2 = sceneIndex == 2 ? 1 : sceneIndex2;

            // The mark with this name is first removed from the opposite scene, so re-collecting a
            // point in the other view does not leave the old mark there. Then it is drawn in the
            // clicked scene.
            DeleteDrawPointEvent?.Invoke(new List<string> { name + "_C" }, sceneIndex2);
            DrawCheckPointEvent?.Invoke(x, y, z, name + "_C", name, sceneIndex);
        }

        /// <summary>
        /// Writes a model coordinate into the focused row; no row is ever added here. Because the
        /// writes go through the grid view, GridView1_CellValueChanged recomputes the mean errors.
        /// </summary>
        private void CollectGraphicPoint(double x, double y, double z, int sceneIndex)
        {
            gridControl1.Invoke(new Action(() =>
            {
                gridView1.BeginUpdate();
                gridView1.SetRowCellValue(gridView1.FocusedRowHandle, colModelPtX, Math.Round(x, 6));
                gridView1.SetRowCellValue(gridView1.FocusedRowHandle, colModelPtY, Math.Round(y, 6));
                gridView1.SetRowCellValue(gridView1.FocusedRowHandle, colModelPtZ, Math.Round(z, 6));
                gridView1.EndUpdate();
            }));

            string name = $"{gridView1.GetRowCellValue(gridView1.FocusedRowHandle, colId)}";

            int sceneIndex2 = sceneIndex == 1 ? 2 : sceneIndex;
            sceneIndex2 = sceneIndex == 2 ? 1 : sceneIndex2;

            // 非采集指定视图
            DeleteDrawPointEvent?.Invoke(new List<string> { name + "_M" }, sceneIndex2);
            DrawModelPointEvent?.Invoke(x, y, z, name + "_M", name, sceneIndex);
        }

        private void CmBtGraphicPoint_EditValueChanged(object sender, EventArgs e)
        {
            if (repCBxCheck.Items[0].Equals($"{cmBtCheckPoint.EditValue}")) return;

            var sceneIndex = repCBxCheck.Items[1].Equals($"{cmBtCheckPoint.EditValue}") ? 1 : repCBxCheck.Items[2].Equals($"{cmBtCheckPoint.EditValue}") ? 2 : -1;
        }

        private void CmBtCheckPoint_EditValueChanged(object sender, EventArgs e)
        {
            if (repCBxGraphic.Items[0].Equals($"{cmBtGraphicPoint.EditValue}")) return;

            var sceneIndex = repCBxGraphic.Items[1].Equals($"{cmBtGraphicPoint.EditValue}") ? 1 : repCBxGraphic.Items[2].Equals($"{cmBtGraphicPoint.EditValue}") ? 2 : -1;
        }

        /// <summary>
        /// Loads a tab-separated backup file written by BtnSavePoint_ItemClick and replaces the
        /// grid with its rows.
        /// </summary>
        private void BtnOpenPoint_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                var openFileDlg = new OpenFileDialog
                {
                    Filter = @"文件文件(*.txt)|*.txt",
                    Multiselect = false,
                    InitialDirectory = $"{AppInfo.WorkspaceDir}精度点备份"
                };

                if (openFileDlg.ShowDialog() != DialogResult.OK)
                    return;

                var precisionInfos = new List<PrecisionInfo>();
                // Declining the overwrite prompt leaves the current grid untouched.
                if (gridView1.RowCount > 0)
                {
                    // Answering no leaves the current rows untouched. Loading goes ahead without
                    // asking when the grid is empty.
                    if (XtraMessageBoxEx.ShowQuestion(
                        "将覆盖当前数据，是否继续？",
                        "确定",
                        "取消"))
                    {
                        precisionInfos = GetTxtData(openFileDlg.FileName);
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    precisionInfos = GetTxtData(openFileDlg.FileName);
                }

                // A file with no usable lines still replaces the data, leaving an empty grid.
                gridControl1.DataSource = precisionInfos;
                DrawCheckAndGraphicMarkEvent?.Invoke(precisionInfos);
                PlaneDiff();
                ElevationDiff();
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowError("精度评价数据恢复异常", exception);
            }
        }

        /// <summary>
        /// Parses a backup file into PrecisionInfo items, one per valid line.
        /// </summary>
        private List<PrecisionInfo> GetTxtData(string txtFilePath)
        {
            List<PrecisionInfo> precisionInfos = new List<PrecisionInfo>();
            // FileShare.Read lets other readers keep the file open while it is read.
            using (FileStream fsRead = new FileStream(txtFilePath, FileMode.Open, FileAccess.Read, FileShare.Read, 1024))// 第三个参数为读写权限
            {
                using (StreamReader sr = new StreamReader(fsRead))
                {
                    string lineTxt = null;
                    while ((lineTxt = sr.ReadLine()) != null)
                    {
                        PrecisionInfo info = new PrecisionInfo();
                        if (String.IsNullOrWhiteSpace(lineTxt))
                        {
                            continue;
                        }
                        // Expects exactly 10 tab-separated fields in grid column order: Id,
                        // description, check X/Y/Z, model X/Y/Z, plane error, elevation error.
                        // Lines with any other count are skipped.
                        string[] split = lineTxt.Split('\t');
                        if (split.Length != 10)
                        {
                            continue;
                        }

                        info.Id = split[0];
                        if (String.IsNullOrWhiteSpace(info.Id))
                        {
                            continue;
                        }
                        info.Describe = split[1];
                        // A field that is not a number becomes 0. A header line of column captions
                        // therefore parses to zero check coordinates and is dropped by the check
                        // below.
                        info.CheckX = double.TryParse(split[2], out _) ? double.Parse(split[2]) : 0;
                        info.CheckY = double.TryParse(split[3], out _) ? double.Parse(split[3]) : 0;
                        info.CheckZ = double.TryParse(split[4], out _) ? double.Parse(split[4]) : 0;
                        info.ModelX = double.TryParse(split[5], out _) ? double.Parse(split[5]) : 0;
                        info.ModelY = double.TryParse(split[6], out _) ? double.Parse(split[6]) : 0;
                        info.ModelZ = double.TryParse(split[7], out _) ? double.Parse(split[7]) : 0;
                        info.PlaneDiff = double.TryParse(split[8], out _) ? double.Parse(split[8]) : 0;
                        info.ElevationDiff = double.TryParse(split[9], out _) ? double.Parse(split[9]) : 0;

                        // The same empty-check rule as the Excel import: rows whose check
                        // coordinates are all below 0.00001 are dropped.
                        if (info.CheckX < 0.00001 && info.CheckY < 0.00001 && info.CheckZ < 0.00001)
                        {
                            continue;
                        }

                        precisionInfos.Add(info);
                    }
                }
            }
            return precisionInfos;
        }

        /// <summary>
        /// Writes the grid as a text backup into a fixed folder under the workspace.
        /// </summary>
        private void BtnSavePoint_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (!(gridView1.RowCount > 0))
            {
                XtraMessageBoxEx.ShowWarning("没有可保存的数据！");
                return;
            }

            var dirPath = AppInfo.WorkspaceDir + "\\精度点备份";
            {
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
            }
            // The timestamp goes down to seconds, so each save creates a new file instead of
            // overwriting an earlier backup.
            var filePath = dirPath + $"\\精度点备份_{DateTime.Now:yyyyMMddHHmmss}.txt";
            gridView1.ExportToText(filePath);
            // Success is reported only if the file exists after the export.
            if (File.Exists(filePath))
            {
                XtraMessageBoxEx.Show("保存成功，路径：" + filePath + "。");
            }
        }

        /// <summary>
        /// Removes the selected rows together with their marks in every scene.
        /// </summary>
        private void BtnDeletePoint_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                var rowHandleArr = gridView1.GetSelectedRows();
                var names = new List<string>();
                // Both the "_C" and "_M" names are collected for each row before the rows are
                // deleted, because the Ids can no longer be read afterwards.
                foreach (var rowHandle in rowHandleArr)
                {
                    var fieldValue = $"{gridView1.GetRowCellValue(rowHandle, colId)}";
                    names.Add(fieldValue + "_C");
                    names.Add(fieldValue + "_M");
                }
                // -1 asks the host to remove the marks without limiting it to one scene.
                DeleteDrawPointEvent?.Invoke(names, -1);
                gridView1.DeleteSelectedRows();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowError("删除精度点失败", ex);
            }
        }

        /// <summary>
        /// A change in model X or Y recomputes the plane mean error, and a change in model Z
        /// recomputes the elevation mean error. Check-coordinate edits trigger neither.
        /// </summary>
        private void GridView1_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName == "ModelX" || e.Column.FieldName == "ModelY")
            {
                PlaneDiff();
            }
            else if (e.Column.FieldName == "ModelZ")
            {
                ElevationDiff();
            }
        }


        /// <summary>
        /// Recomputes the plane mean error from each row's stored PlaneDiff and the tolerance box,
        /// and shows it in the plane error box. The DataSource must be a List&lt;PrecisionInfo&gt;
        /// or null; with null, nothing changes.
        /// </summary>
        private void PlaneDiff()
        {
            double tolerance = double.Parse(txtTolerance.EditValue?.ToString() ?? "");
            var ds = (List<PrecisionInfo>)gridControl1.DataSource;
            if (ds != null)
            {
                List<double> diffs = ds.Select(s => s.PlaneDiff).ToList();
                txtPlaneDiff.EditValue = MError(diffs, tolerance);
            }
        }
        /// <summary>
        /// The elevation counterpart of PlaneDiff, using each row's ElevationDiff and writing to
        /// the elevation error box.
        /// </summary>
        private void ElevationDiff()
        {
            double tolerance = double.Parse(txtTolerance.EditValue?.ToString() ?? "");
            var ds = (List<PrecisionInfo>)gridControl1.DataSource;
            if (ds != null)
            {
                List<double> diffs = ds.Select(s => s.ElevationDiff).ToList();
                txtElevationDiff.EditValue = MError(diffs, tolerance);
            }
        }

        /// <summary>
        /// Mean error after discarding gross errors. Absolute values strictly below 2·√2·tolerance
        /// are kept. With tolerance 0.5 the limit is about 1.414, so −0.8 is kept as 0.8 and 1.5 is
        /// discarded. A tolerance of 0 discards everything and gives 0.
        /// </summary>
        public double MError(List<double> ds, double tolerance)
        {
            if (ds == null || ds.Count < 1)
                return 0;
            List<double> dss = new List<double>();
            foreach (var t in ds)
            {
                if (Math.Abs(t) < 2 * Math.Sqrt(2) * tolerance)
                    dss.Add(Math.Abs(t));
            }
            return MError(dss);
        }
        /// <summary>
        /// Returns 0 for no values. With fewer than 20 values it returns the plain average, e.g.
        /// {0.1, 0.2, 0.3} gives 0.2. With 20 or more it returns the root mean square, e.g. twenty
        /// values of 0.3 give √(20·0.09/20) = 0.3. Both are rounded to 3 decimals, and the count is
        /// taken after filtering.
        /// </summary>
        private double MError(List<double> ds)
        {
            if (ds == null || ds.Count < 1)
                return 0;

            if (ds.Count < 20)
                return Math.Round(ds.Sum() / ds.Count, 3);
            else
                return Math.Round(Math.Sqrt((double)ds.Sum(s => s * s) / ds.Count), 3);
        }

        /// <summary>
        /// Exports the grid as shown to an xlsx file and offers to open it with the system's
        /// default program.
        /// </summary>
        private void BtnExportXls_ItemClick(object sender, EventArgs e)
        {
            try
            {
                if (!(gridView1.RowCount > 0))
                {
                    XtraMessageBoxEx.ShowWarning("没有可导出的数据！");
                    return;
                }
                var saveFile = new SaveFileDialog
                {
                    Filter = @"Excel工作簿(*.xlsx)|*.xlsx",
                    DefaultExt = "xlsx",
                    Title = @"保存",
                    FileName = $"精度数据表_{AppInfo.CurTaskName}_{DateTime.Now:yyyyMMdd}"
                };
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    gridView1.ExportToXlsx(saveFile.FileName);
                    if (XtraMessageBoxEx.ShowQuestion(@"表格导出成功，是否打开？", @"确定", @"取消"))
                    {
                        Process.Start(saveFile.FileName ?? "");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("结果核验，导出数据表格错误", ex, "Error");
                XtraMessageBoxEx.ShowError("导出数据表格错误", ex);
            }
        }


        /// <summary>
        /// Fills the plane accuracy template from the config folder and saves it where the user
        /// chooses.
        /// </summary>
        private void BtnExportReport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Only a null DataSource is refused, so an empty list still produces a report.
                var ds = (List<PrecisionInfo>)gridControl1.DataSource;
                if (ds == null)
                {
                    XtraMessageBoxEx.ShowWarning("没有可导出的数据！");
                    return;
                }
                var saveFile = new SaveFileDialog
                {
                    Filter = @"Excel工作簿(*.xlsx)|*.xlsx",
                    DefaultExt = "xlsx",
                    Title = @"保存",
                    FileName = $"平面精度检测记录表_{AppInfo.CurTaskName}_{DateTime.Now:yyyyMMdd}"
                };
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    var modelName = AppInfo.ConfigDir + "/平面精度检测记录表模板.xlsx";
                    var reportName = saveFile.FileName;

                    var resultList = new ResultManager().GetList(s => s.TaskId == AppInfo.CurTaskId);
                    var checkObject = new DataManager().GetById(AppInfo.CurDataId);
                    var checkDictionaries = new DictionaryManager().GetList();

                    // Dictionary entries are looked up by exact name. If one is missing, Find
                    // returns null, the Content access throws, and the catch logs and shows the
                    // error.
                    var projectNumber = checkDictionaries.Find(s => s.Name == "项目编号").Content;
                    var taskName = AppInfo.CurTaskName;
                    var dataName = checkObject.Name;
                    var examineType = checkDictionaries.Find(s => s.Name == "检测方式").Content;
                    var productionUnit = checkDictionaries.Find(s => s.Name == "生产单位").Content;

                    // The lists are built in row order, so index i in each list belongs to the
                    // same point.
                    List<double> xCheck = ds.Select(s => s.CheckX).ToList();
                    List<double> yCheck = ds.Select(s => s.CheckY).ToList();
                    List<double> xMeasure = ds.Select(s => s.ModelX).ToList();
                    List<double> yMeasure = ds.Select(s => s.ModelY).ToList();
                    List<double> distance = ds.Select(s => s.PlaneDiff).ToList();

                    // The plane mean error is passed as text with 3 decimals, e.g. 0.2 becomes
                    // "0.200".
                    MakeExcel export = new MakeExcel(modelName, xCheck, yCheck, xMeasure, yMeasure, distance,
                        projectNumber, taskName, dataName, examineType, productionUnit, Convert.ToDouble(txtPlaneDiff.EditValue).ToString("f3"));
                    export.GenerateExcel(reportName);

                    if (XtraMessageBoxEx.ShowQuestion(@"平面数据导出成功，是否打开？", @"确定", @"取消"))
                    {
                        Process.Start(reportName ?? "");
                    }

                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("导出数据（平面统计）错误", ex, "Error");
                XtraMessageBoxEx.ShowError("导出数据（平面统计）错误", ex);
            }
        }

        /// <summary>
        /// Fills the elevation accuracy template with per-point heights, errors and summary counts,
        /// and saves it where the user chooses.
        /// </summary>
        private void BtnExportElevation_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                var ds = (List<PrecisionInfo>)gridControl1.DataSource;
                if (ds == null)
                {
                    XtraMessageBoxEx.ShowWarning("没有可导出的数据！");
                    return;
                }
                var saveFile = new SaveFileDialog
                {
                    Filter = @"Excel工作簿(*.xlsx)|*.xlsx",
                    DefaultExt = "xlsx",
                    Title = @"保存",
                    FileName = $"高程精度检测记录表_{AppInfo.CurTaskName}_{DateTime.Now:yyyyMMdd}"
                };
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    var modelName = AppInfo.ConfigDir + "/高程精度检测记录表模板.xlsx";
                    var reportName = saveFile.FileName;

                    var resultList = new ResultManager().GetList(s => s.TaskId == AppInfo.CurTaskId);
                    var checkObject = new DataManager().GetById(AppInfo.CurDataId);
                    var checkDictionaries = new DictionaryManager().GetList();

                    var projectNumber = checkDictionaries.Find(s => s.Name == "项目编号").Content;
                    var dataName = checkObject.Name;
                    var examineType = checkDictionaries.Find(s => s.Name == "检测方式").Content;
                    var company = checkDictionaries.Find(s => s.Name == "单位").Content;

                    int totalPointCount = ds.Count;
                    // Counts points whose absolute elevation error is strictly greater than the
                    // tolerance itself. This differs from the 2·√2·tolerance cutoff used for the
                    // mean error.
                    int errorPointCount = ds.FindAll(s => Math.Abs(s.ElevationDiff) > Convert.ToDouble(txtTolerance.EditValue)).Count;
                    // Example: 3 of 12 points over the tolerance gives 0.25. For an empty list
                    // this is 0.0/0, which yields NaN rather than throwing.
                    double exceedRatio = (double)errorPointCount / totalPointCount;

                    double tolerance = Convert.ToDouble(txtTolerance.EditValue);
                    double middleError = Convert.ToDouble(txtElevationDiff.EditValue);
                    List<double> checkData = ds.Select(s => s.CheckZ).ToList();
                    List<double> measureData = ds.Select(s => s.ModelZ).ToList();
                    List<double> elevationDiff = ds.Select(s => s.ElevationDiff).ToList();
                    MakeElevationExcel makeElevationExcel = new MakeElevationExcel(modelName, projectNumber, dataName, examineType, company, totalPointCount, errorPointCount,
                        exceedRatio, tolerance, middleError, checkData, measureData, elevationDiff);
                    makeElevationExcel.GenerateExcel(reportName);

                    if (XtraMessageBoxEx.ShowQuestion(@"高程数据导出成功，是否打开？", @"确定", @"取消"))
                    {
                        Process.Start(reportName ?? "");
                    }

                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("导出数据（高程统计）错误", ex, "Error");
                XtraMessageBoxEx.ShowError("导出数据（高程统计）错误", ex);
            }
        }

        /// <summary>
        /// Opens the settings dialog modally; nothing here reads its result.
        /// </summary>
        private void BtnSetting_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var f = new FrmSetting();
            f.ShowDialog();
        }

        /// <summary>
        /// Shows the zoom/clear menu at the cursor, but only when the right-click is over a row.
        /// </summary>
        private void GridView1_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            if (e.MenuType == GridMenuType.Row)
            {
                popupMenu2.ShowPopup(System.Windows.Forms.Control.MousePosition);
            }
        }

        /// <summary>
        /// A left double-click on a data row zooms to its marks. Handles below 0 are excluded.
        /// </summary>
        private void GridView1_RowClick(object sender, RowClickEventArgs e)
        {
            // 左键双击行
            if (e.Clicks == 2 && e.Button == MouseButtons.Left && gridView1.FocusedRowHandle >= 0)
            {
                ZoomToPoint(gridView1.FocusedRowHandle, float.Parse(string.Format($"{txtScaleRatio.EditValue}")), -1);
            }
        }

        private void BtnZoomToCheckMark_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Zoom mode 1 targets only the check mark; the button below uses mode 2 for the model
            // mark.
            if (gridView1.FocusedRowHandle < 0)
                return;

            ZoomToPoint(gridView1.FocusedRowHandle, float.Parse(string.Format($"{txtScaleRatio.EditValue}")), 1);
        }

        private void BtnZoomToModelMark_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (gridView1.FocusedRowHandle < 0)
                return;

            ZoomToPoint(gridView1.FocusedRowHandle, float.Parse(string.Format($"{txtScaleRatio.EditValue}")), 2);
        }

        /// <summary>
        /// Resets the focused row's model point to 0, which makes it count as not collected again,
        /// and removes its "_M" mark from every scene. The cell writes also recompute both mean
        /// errors.
        /// </summary>
        private void BtnClearModelMark_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (gridView1.FocusedRowHandle > -1)
            {
                gridView1.SetRowCellValue(gridView1.FocusedRowHandle, "ModelX", 0);
                gridView1.SetRowCellValue(gridView1.FocusedRowHandle, "ModelY", 0);
                gridView1.SetRowCellValue(gridView1.FocusedRowHandle, "ModelZ", 0);
                string name = gridView1.GetRowCellValue(gridView1.FocusedRowHandle, "Id")?.ToString() ?? "";

                DeleteDrawPointEvent?.Invoke(new List<string> { name + "_M" }, -1);
            }
        }

        private void GridView1_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Runs before the view moves the focus, so the row that is about to become focused
                // is computed as the current row ±1 and zoomed to. The bounds checks stop at the
                // first and last row.
                if (gridView1.GetSelectedRows().Length < 1) return;

                if (e.KeyCode.Equals(Keys.Down) && gridView1.FocusedRowHandle + 1 < gridView1.RowCount)
                {
                    ZoomToPoint(gridView1.FocusedRowHandle + 1, float.Parse(string.Format($"{txtScaleRatio.EditValue}")), -1);
                }
                else if (e.KeyCode.Equals(Keys.Up) && gridView1.FocusedRowHandle - 1 >= 0)
                {
                    ZoomToPoint(gridView1.FocusedRowHandle - 1, float.Parse(string.Format($"{txtScaleRatio.EditValue}")), -1);
                }
            }
            catch (Exception exception)
            {
                LogHelper.Error("键盘事件失败", exception, "Error");
                XtraMessageBoxEx.ShowError("键盘事件失败", exception);
            }
        }

        /// <summary>
        /// Clears the grid and resets the tolerance and both error boxes to defaults. Marks already
        /// drawn in the scenes are not touched here.
        /// </summary>
        public void RefreshGridControl()
        {
            gridControl1.DataSource = null;
            txtTolerance.EditValue = 0.5;
            txtPlaneDiff.EditValue = 0;
            txtElevationDiff.EditValue = 0;
        }

        private void TxtScaleRatio_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Text that is not a number leaves distance at 0, and 0 is still sent to the host.
                float.TryParse($"{txtScaleRatio.EditValue}", out var distance);
                Update3DViewDistanceEvent?.Invoke(distance);
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("缩放范围修改异常", exception);
            }
        }

        /// <summary>
        /// Sets default collection targets without running the combo change handlers, which are
        /// detached for the two assignments and attached again afterwards.
        /// </summary>
        public void InitCollectView(bool enableMulitView)
        {
            var validRowHandle = gridView1.RowCount >= 1 && VeriftyPointValid(double.Parse(string.Format($"{gridView1.GetRowCellValue(0, colCheckPtX)}")),
                double.Parse(string.Format($"{gridView1.GetRowCellValue(0, colCheckPtY)}")),
                double.Parse(string.Format($"{gridView1.GetRowCellValue(0, colCheckPtZ)}")));
            cmBtCheckPoint.EditValueChanged -= CmBtCheckPoint_EditValueChanged;
            cmBtGraphicPoint.EditValueChanged -= CmBtGraphicPoint_EditValueChanged;
            // If row 0 has a valid check point, only model points are collected, in the left view.
            // Otherwise check points come from the left view, and model points from the right view
            // when enableMulitView is true, else also from the left view.
            cmBtCheckPoint.EditValue = validRowHandle ? repCBxCheck.Items[0] : enableMulitView ? repCBxCheck.Items[1] : repCBxCheck.Items[1];
            cmBtGraphicPoint.EditValue = validRowHandle ? repCBxGraphic.Items[1] : enableMulitView ? repCBxGraphic.Items[2] : repCBxGraphic.Items[1];
            cmBtCheckPoint.EditValueChanged += CmBtCheckPoint_EditValueChanged;
            cmBtGraphicPoint.EditValueChanged += CmBtGraphicPoint_EditValueChanged;
        }

        /// <summary>
        /// 检查点和模型点必须有值才进行绘制
        /// </summary>
        private bool VeriftyPointValidByRowHandle(int index, bool isCheckPoint)
        {
            // Any handle outside 0..RowCount−1 counts as not valid. isCheckPoint chooses between
            // the check and the model columns of that row.
            if (index < 0 || gridView1.RowCount < 1 || gridView1.RowCount - 1 < index)
                return false;

            return isCheckPoint ? VeriftyPointValid(double.Parse(string.Format($"{gridView1.GetRowCellValue(index, colCheckPtX)}")),
                double.Parse(string.Format($"{gridView1.GetRowCellValue(index, colCheckPtY)}")),
                double.Parse(string.Format($"{gridView1.GetRowCellValue(index, colCheckPtZ)}")))
                : VeriftyPointValid(double.Parse(string.Format($"{gridView1.GetRowCellValue(index, colModelPtX)}")),
                    double.Parse(string.Format($"{gridView1.GetRowCellValue(index, colModelPtY)}")),
                    double.Parse(string.Format($"{gridView1.GetRowCellValue(index, colModelPtZ)}")));
        }

        /// <summary>
        /// 检查点和模型点必须有值才进行绘制
        /// </summary>
        private bool VeriftyPointValid(double x, double y, double z)
        {
            // A point counts as set when at least two of its three coordinates differ from 0 by
            // more than 0.000001. For example, (0, 0, 35.2) is not set, while (512.3, 0, 35.2) is.
            var xValid = Math.Abs(x) > 0.000001;
            var yValid = Math.Abs(y) > 0.000001;
            var zValid = Math.Abs(z) > 0.000001;
            var valid = xValid && yValid || xValid && zValid || yValid && zValid;
            return valid;
        }

        /// <summary>
        /// Zooms to a row's marks: mode 1 targets the check mark, 2 the model mark, and −1 both.
        /// Only handles past the last row are rejected here, so callers keep negative handles out.
        /// </summary>
        private void ZoomToPoint(int rowHandle, float scaleDistance, int zoomToCheckOrModel)
        {
            if (rowHandle + 1 > gridView1.RowCount)
                return;

            if (!(gridView1.DataSource is List<PrecisionInfo> dataSource))
                return;

            // Handles follow the grid's current row order, which may differ from the list order,
            // so the handle is converted to a list index before use.
            var dataSourceRowIndex = gridView1.GetDataSourceRowIndex(rowHandle);             // 刷新了数据，真实的行号发生了变化
            var precisionInfo = dataSource[dataSourceRowIndex];

            // Zooming to the check mark does not test whether its coordinates are set.
            if (zoomToCheckOrModel == 1 || zoomToCheckOrModel == -1)
                ZoomToLayerEvent?.Invoke($"{precisionInfo.Id}_C", scaleDistance);
            if (zoomToCheckOrModel == 2 || zoomToCheckOrModel == -1)
            {
                var valid = VeriftyPointValid(precisionInfo.ModelX, precisionInfo.ModelY, precisionInfo.ModelZ);
                if (valid)
                    ZoomToLayerEvent?.Invoke($"{precisionInfo.Id}_M", scaleDistance);
                else
                {
                    // Without a model point there is no mark to zoom to. It zooms to the check
                    // point's position instead, and only while collecting with model collection
                    // switched on. When check and model use the same single view, it returns
                    // without a position zoom.
                    if (!btnStartCollect.Checked || repCBxGraphic.Items[0].Equals($"{cmBtGraphicPoint.EditValue}")) return;

                    // 单视图，关联的不是正视图/右视图，则缩放到采集视图
                    if (repCBxCheck.Items[1].Equals($"{cmBtCheckPoint.EditValue}") && repCBxGraphic.Items[1].Equals($"{cmBtGraphicPoint.EditValue}")
                        || repCBxCheck.Items[2].Equals($"{cmBtCheckPoint.EditValue}") && repCBxGraphic.Items[2].Equals($"{cmBtGraphicPoint.EditValue}"))
                        return;

                    // The scene follows the model combo: left view gives 1, right view gives 2.
                    // For all views, the host reports where the check mark is visible, and a
                    // result of 1 keeps scene 1 while anything else picks scene 2.
                    var index = 1;
                    if (repCBxGraphic.Items[1].Equals($"{cmBtGraphicPoint.EditValue}"))
                    {
                        index = 1;
                    }
                    else if (repCBxGraphic.Items[2].Equals($"{cmBtGraphicPoint.EditValue}"))
                    {
                        index = 2;
                    }
                    else
                    {
                        var activeSceneIndex = GetPointVisibleSceneIndexEvent.Invoke(precisionInfo.Id + "_C");
                        index = activeSceneIndex == 1 ? 1 : 2;
                    }

                    ZoomToPositionEvent?.Invoke(precisionInfo.CheckX, precisionInfo.CheckY, precisionInfo.CheckZ, scaleDistance, index);
                }
            }
        }
    }
}
