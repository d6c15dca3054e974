/*
 * Drives a map-based accuracy check of points: it can open a second, linked map with its own layer
 * list, binds the point table to the grid, recomputes one row's deviation and gross-error remark
 * after an edit, and aggregates all rows into point count, mean square error, gross error count
 * and rate, and a score. The working DataTable is whatever gridControl1.DataSource holds, and
 * _precisionType decides whether the X/Y plane columns or the H elevation columns are read. An
 * edit flows RefreshRowAndCalculateResult → SynchronizeDataTable for each changed cell →
 * RefreshGridData → RefreshCalculateResult, which rebinds the grid once more and writes the totals
 * to the bar captions and the table's ExtendedProperties. Limits come from AccuracySettingManager
 * and column names from AccuracyDataManager.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.FluentDesignSystem;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Precision.Enum;
using DRAMELIO.Frame.Precision.Util;
using DRAMELIO.Frame.UI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace DRAMELIO.Frame.Precision
{
    public partial class FrmPrecision : FluentDesignForm
    {
        #region 窗体事件

        #region 公用方法

        /// <summary>
        /// 是否启用同图框联动
        /// </summary>
        /// <param name="enabled"></param>
        private void EnabledSameCollect(bool enabled = true)
        {
            #region 已启用同图框联动

            // Enabling twice does nothing: when both split panels already show, the second map and
            // its TOC exist, and rebuilding them would replace them with fresh, empty controls.
            if (enabled && splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both)
            {
                return;
            }

            #endregion 已启用同图框联动

            #region 启用同图框联动

            // Enabling builds a new map control and TOC each time, because disabling disposes and
            // nulls both; whatever control axMapControl2 currently refers to is first taken out of
            // splitContainerControl1.Panel2.
            if (enabled)
            {
                //加载第二个地图
                splitContainerControl1.Panel2.Controls.Remove(axMapControl2);

                // The resource manager is needed only to read the saved OcxState for the new TOC
                // control.
                var resources = new ComponentResourceManager(typeof(FrmPrecision));

                // The new map fills splitContainerControl2.Panel2 and gets the same mouse-move and
                // mouse-down handlers as axMapControl1, so both maps drive the same handling code.
                axMapControl2 = new AxMapControl();
                axMapControl2.Dock = DockStyle.Fill;
                axMapControl2.Visible = true;
                splitContainerControl2.Panel2.Controls.Add(axMapControl2);

                //显示第二个地图图区
                splitContainerControl2.PanelVisibility = SplitPanelVisibility.Both;
                splitContainerControl2.Panel2.Visible = true;
                axMapControl2.Visible = true;

                //鹰眼鼠标经过事件
                axMapControl2.OnMouseMove += AxMapControl1_OnMouseMove;
                //鹰眼鼠标事件
                axMapControl2.OnMouseDown += AxMapControl1_OnMouseDown;

                //加载第二个地图
                axTOCControl2 = new AxTOCControl();
                // The handler is attached before the control joins pageMap2, so it is in place
                // whenever the control's window handle is created and can bind the TOC to
                // axMapControl2.
                axTOCControl2.HandleCreated += AxTOCControl2_HandleCreated;
                axTOCControl2.Dock = DockStyle.Fill;
                axTOCControl2.OcxState = ((AxHost.State)(resources.GetObject("axTOCControl2.OcxState")));

                pageMap2.Controls.Add(axTOCControl2);

                //是否显示Tab
                xtraTabControl1.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;
                //是否显示图框联动
                cbxMapLinkage.Visibility = BarItemVisibility.Always;
                //同步地图范围
                axMapControl2.Extent = axMapControl1.Extent;
                // The second map starts at the first map's extent, and the refresh redraws it at
                // that extent right away.
                axMapControl2.ActiveView.Refresh();

                // Clicks in the second TOC go to the handler already used for the first TOC.
                axTOCControl2.OnMouseDown += AxTOCControl1_OnMouseDown;

                // Ticked as part of enabling; the disable branch leaves this checkbox as it is.
                cbxAutoAddChPt.Checked = true;
            }

            #endregion 启用同图框联动

            #region 禁用同图框联动

            else
            {
                // Null-conditional disposal lets disabling run when the second map was never
                // created or was already disposed.
                axTOCControl2?.Dispose();
                axMapControl2?.Dispose();

                // Nulling the fields makes the next enable build new controls instead of touching
                // disposed ones.
                axTOCControl2 = null;
                axMapControl2 = null;

                #region 隐藏第二个地图图区

                // Reverses the visibility changes of the enable branch: panel 2, the tab header
                // and the linkage checkbox are hidden and the tab control goes back to page 0.
                splitContainerControl2.PanelVisibility = SplitPanelVisibility.Panel1;
                xtraTabControl1.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
                xtraTabControl1.SelectedTabPageIndex = 0;
                cbxMapLinkage.Visibility = BarItemVisibility.Never;

                #endregion 隐藏第二个地图图区
            }

            #endregion 禁用同图框联动
        }

        /// <summary>
        /// Binding to axMapControl2 makes this TOC show and act on the second map's layers.
        /// </summary>
        private void AxTOCControl2_HandleCreated(object sender, EventArgs e)
        {
            //这一段是必须的，否则设置控件不生效
            axTOCControl2.SetBuddyControl(axMapControl2);

            //设置控件边框
            axTOCControl2.BorderStyle = esriControlsBorderStyle.esriNoBorder;
        }

        #endregion 公用方法

        #region 刷新数据并计算统计结果

        /// <summary>
        /// 刷新Grid数据
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="resetCalculatResult">是否重置统计结果</param>
        /// <param name="sourceData">原有数据</param>
        private void RefreshGridData(DataTable dataTable, bool resetCalculatResult = false, DataTable sourceData = null)
        {
            // BeginUpdate/EndUpdate batch the rebinding into one repaint; the focused row handle
            // is saved first because emptying the DataSource leaves the view with no row to keep
            // focus on.
            this.gridView.BeginUpdate();
            var focusedRowHandle = this.gridView.FocusedRowHandle;
            //清除列创建
            this.gridView.Columns.Clear();
            // Setting null before the table forces a full rebind even when the same DataTable
            // instance is passed back in, as after a row edit; the cleared columns are then
            // regenerated from the table's schema.
            this.gridControl1.DataSource = null;
            this.gridControl1.DataSource = dataTable;
            this.gridControl1.RefreshDataSource();
            // Restores the saved focus so the user's current row stays selected after rebinding.
            this.gridView.FocusedRowHandle = focusedRowHandle;
            this.gridView.EndUpdate();
            // Because the columns were recreated above, every layout, editability, editor and
            // alignment setting below has to be reapplied on each call; the two element columns
            // are never shown.
            gridView.Columns[AccuracyDataManager.CheckPointElementColumn].Visible = false;
            gridView.Columns[AccuracyDataManager.GraphicPointElementColumn].Visible = false;
            // The first three columns are addressed by position, so this depends on the table's
            // column order; column 0 is pinned at 80 by equal width, minimum and maximum.
            gridView.Columns[0].Width = 80;
            gridView.Columns[0].MinWidth = 80;
            gridView.Columns[0].MaxWidth = 80;

            gridView.Columns[1].Width = 100;

            gridView.Columns[2].Width = 70;

            if (AccuracyDataManager.SheetMethod == EnumSheetMethod.None)
            {
                gridView.Columns[1].Visible = false;
            }

            // Only the remark and the six coordinate columns (check and graphic X, Y, H) stay
            // editable; every other column, including the computed differences and the enabled
            // flag, becomes read-only, and AllowEdit mirrors ReadOnly so no in-place editor opens
            // on locked cells.
            for (var k = 0; k < gridView.Columns.Count; k++)
            {
                var isReadOnly = (gridView.Columns[k].FieldName != AccuracyDataManager.RemarkColumn &&
                                  gridView.Columns[k].FieldName != AccuracyDataManager.GraphicPointXCoordinateColumn &&
                                  gridView.Columns[k].FieldName != AccuracyDataManager.GraphicPointYCoordinateColumn &&
                                  gridView.Columns[k].FieldName != AccuracyDataManager.GraphicPointHCoordinateColumn &&
                                  gridView.Columns[k].FieldName != AccuracyDataManager.CheckPointXCoordinateColumn &&
                                  gridView.Columns[k].FieldName != AccuracyDataManager.CheckPointYCoordinateColumn &&
                                  gridView.Columns[k].FieldName != AccuracyDataManager.CheckPointHCoordinateColumn);
                gridView.Columns[k].OptionsColumn.ReadOnly = isReadOnly;
                gridView.Columns[k].OptionsColumn.AllowEdit = !isReadOnly;
            }

            // Separate numeric-mask editors limit typed check X and Y to numbers in both precision
            // types; the H coordinate columns keep the default editor.
            var repositoryItemTextEdit = new RepositoryItemTextEdit();
            repositoryItemTextEdit.Mask.MaskType = MaskType.Numeric;
            gridView.Columns[AccuracyDataManager.CheckPointXCoordinateColumn].ColumnEdit =
                repositoryItemTextEdit;

            var repositoryItemTextEdit1 = new RepositoryItemTextEdit();
            repositoryItemTextEdit1.Mask.MaskType = MaskType.Numeric;
            gridView.Columns[AccuracyDataManager.CheckPointYCoordinateColumn].ColumnEdit =
                repositoryItemTextEdit1;
            // Graphic X/Y editors are assigned only for plane checks, so those columns are looked
            // up only when the plane table is bound.
            if (_precisionType == EnumPrecisionType.Plane)
            {
                var repositoryItemTextEdit2 = new RepositoryItemTextEdit();
                repositoryItemTextEdit2.Mask.MaskType = MaskType.Numeric;
                gridView.Columns[AccuracyDataManager.GraphicPointXCoordinateColumn].ColumnEdit =
                    repositoryItemTextEdit2;

                var repositoryItemTextEdit3 = new RepositoryItemTextEdit();
                repositoryItemTextEdit3.Mask.MaskType = MaskType.Numeric;
                gridView.Columns[AccuracyDataManager.GraphicPointYCoordinateColumn].ColumnEdit =
                    repositoryItemTextEdit3;
            }

            this.gridView.Columns[AccuracyDataManager.EnabledPointColumn].AppearanceCell.TextOptions.HAlignment =
                HorzAlignment.Center;
            this.gridView.Columns[AccuracyDataManager.EnabledPointColumn].AppearanceCell.TextOptions.VAlignment =
                VertAlignment.Center;
            this.gridView.Columns[AccuracyDataManager.EnabledPointColumn].AppearanceHeader.TextOptions.HAlignment =
                HorzAlignment.Center;
            this.gridView.Columns[AccuracyDataManager.EnabledPointColumn].AppearanceHeader.TextOptions.VAlignment =
                VertAlignment.Center;

            this.gridView.Columns[AccuracyDataManager.PointNumColumn].AppearanceCell.TextOptions.HAlignment =
                HorzAlignment.Center;
            this.gridView.Columns[AccuracyDataManager.PointNumColumn].AppearanceCell.TextOptions.VAlignment =
                VertAlignment.Center;
            this.gridView.Columns[AccuracyDataManager.PointNumColumn].AppearanceHeader.TextOptions.HAlignment =
                HorzAlignment.Center;
            this.gridView.Columns[AccuracyDataManager.PointNumColumn].AppearanceHeader.TextOptions.VAlignment =
                VertAlignment.Center;
            // The sheet number column is centered only when sheets come from a layer; in other
            // sheet modes it is not looked up here.
            if (AccuracyDataManager.SheetMethod == EnumSheetMethod.ByLayer)
            {
                this.gridView.Columns[AccuracyDataManager.SheetNumColumn].AppearanceCell.TextOptions.HAlignment =
                    HorzAlignment.Center;
                this.gridView.Columns[AccuracyDataManager.SheetNumColumn].AppearanceCell.TextOptions.VAlignment =
                    VertAlignment.Center;
                this.gridView.Columns[AccuracyDataManager.SheetNumColumn].AppearanceHeader.TextOptions.HAlignment =
                    HorzAlignment.Center;
                this.gridView.Columns[AccuracyDataManager.SheetNumColumn].AppearanceHeader.TextOptions.VAlignment =
                    VertAlignment.Center;
            }

            // When the caller supplies the original data, it is kept on gridControl1.Tag and the
            // displayed table on gridView.Tag; without sourceData both Tags keep their earlier
            // values.
            if (sourceData != null)
            {
                this.gridControl1.Tag = sourceData;
                this.gridView.Tag = dataTable;
            }

            // Captions are reset only on request; the row-edit path passes false, so they keep
            // their values until RefreshCalculateResult overwrites them.
            if (!resetCalculatResult) return;
            //重置统计结果
            this.txtPointCount.Caption = dataTable.Rows.Count.ToString() ?? "";
            this.txtGrossErrorCount.Caption = "0";
            this.txtAllowMeanSquareError.Caption = "±" + AccuracySettingManager.AllowMeanSquareError.ToString("N2");
            this.txtMeanSquareError.Caption = "0.00";
            this.txtGrossErrorRate.Caption = "0.00";
            this.txtScore.Caption = "0.00";
        }
        /// <summary>
        /// 刷新行并计算统计结果
        /// </summary>
        /// <param name="rowIndex">行索引</param>
        private void RefreshRowAndCalculateResult(int rowIndex)
        {
            // Works on the bound table in place, so rowIndex must be a DataTable row index, not a
            // grid row handle, which can differ once the grid is sorted or filtered.
            DataTable dataTable = (DataTable)this.gridControl1.DataSource;
            //差值
            double differenceValue = -1;
            //计算的差值到弄
            string differenceValueStr = "";

            #region 赋值新的计算结果并计算差值

            // A coordinate that is empty or not a number parses to 0 through TryParse, and a 0
            // coordinate later leaves the error cell blank.
            if (_precisionType == EnumPrecisionType.Plane)
            {
                double pointX1;
                double.TryParse($"{dataTable.Rows[rowIndex][AccuracyDataManager.CheckPointXCoordinateColumn]}",
                    out pointX1);
                double pointX2;
                double.TryParse($"{dataTable.Rows[rowIndex][AccuracyDataManager.GraphicPointXCoordinateColumn]}",
                    out pointX2);
                double pointY1;
                double.TryParse($"{dataTable.Rows[rowIndex][AccuracyDataManager.CheckPointYCoordinateColumn]}",
                    out pointY1);
                double pointY2;
                double.TryParse($"{dataTable.Rows[rowIndex][AccuracyDataManager.GraphicPointYCoordinateColumn]}",
                    out pointY2);

                //投影坐标
                if (ProjectPointUtil.IsGeoSp)
                {
                    // When ProjectPointUtil reports a geographic reference, both the check point
                    // and the graphic point are projected first, so the differences are taken
                    // between projected coordinates.
                    var geometry = ProjectPointUtil.ProjectPoint(pointX1, pointY1);
                    pointX1 = geometry.X;
                    pointY1 = geometry.Y;
                    var projectCheckGeometry = ProjectPointUtil.ProjectPoint(pointX2, pointY2);
                    pointX2 = projectCheckGeometry.X;
                    pointY2 = projectCheckGeometry.Y;
                }

                // X is taken as graphic minus check but Y as check minus graphic; each difference
                // is rounded to three decimals only when the tested coordinate lies outside the
                // degree range (graphic X outside ±180, check Y outside ±90) and is left unrounded
                // otherwise.
                var projectX = (pointX2 >= -180 && pointX2 <= 180) ? pointX2 - pointX1 : Math.Round(pointX2 - pointX1, 3);
                var projectY = (pointY1 >= -90 && pointY1 <= 90) ? pointY1 - pointY2 : Math.Round(pointY1 - pointY2, 3);
                // The planar error is the rounded Euclidean length, e.g. check (100, 200) and
                // graphic (100.3, 199.6) give dx 0.3, dy 0.4 and an error of 0.5.
                var differenceXY = Math.Round(Math.Sqrt(projectX * projectX + projectY * projectY), 3);

                dataTable.Rows[rowIndex][AccuracyDataManager.XDifferenceColumn] = projectX.ToString() ?? "";
                dataTable.Rows[rowIndex][AccuracyDataManager.YDifferenceColumn] = projectY.ToString() ?? "";
                // The X and Y differences are stored even when a coordinate is 0, but the error
                // cell is filled only when all four coordinates are non-zero, so a half-entered
                // point gets a blank error and is skipped by the statistics.
                differenceValueStr = (pointX1 != 0 && pointY1 != 0 && pointX2 != 0 && pointY2 != 0)
                    ? differenceXY.ToString() ?? ""
                    : "";
                dataTable.Rows[rowIndex][AccuracyDataManager.ErrorValueColumn] = differenceValueStr;

                // differenceValue stays -1 when the error is blank; the remark rule below checks
                // the string first, so that -1 is never compared with the limit.
                differenceValue = (string.IsNullOrWhiteSpace(differenceValueStr))
                    ? differenceValue
                    : differenceXY;
                // The enabled flag only records whether an error value exists; users cannot set it
                // because the column is read-only.
                dataTable.Rows[rowIndex][AccuracyDataManager.EnabledPointColumn] =
                    !string.IsNullOrWhiteSpace(differenceValueStr);

                //判断是否粗差
                ///1、联动坐标
                SynchronizeDataTable(AccuracyDataManager.GraphicPointXCoordinateColumn,
                    dataTable.Rows[rowIndex][AccuracyDataManager.GraphicPointXCoordinateColumn], rowIndex);
                // Each recomputed cell is handed to SynchronizeDataTable with its column name,
                // value and row index, in a fixed order: graphic coordinates, X/Y differences,
                // error, then the enabled flag.
                SynchronizeDataTable(AccuracyDataManager.GraphicPointYCoordinateColumn,
                    dataTable.Rows[rowIndex][AccuracyDataManager.GraphicPointYCoordinateColumn], rowIndex);

                //联动X,Y差值
                SynchronizeDataTable(AccuracyDataManager.XDifferenceColumn,
                    dataTable.Rows[rowIndex][AccuracyDataManager.XDifferenceColumn],
                    rowIndex);
                SynchronizeDataTable(AccuracyDataManager.YDifferenceColumn,
                    dataTable.Rows[rowIndex][AccuracyDataManager.YDifferenceColumn],
                    rowIndex);

                //联动诶之差
                SynchronizeDataTable(AccuracyDataManager.ErrorValueColumn
                    , dataTable.Rows[rowIndex][AccuracyDataManager.ErrorValueColumn],
                    rowIndex);
                //是否允许进行差值计算
                SynchronizeDataTable(AccuracyDataManager.EnabledPointColumn
                    , dataTable.Rows[rowIndex][AccuracyDataManager.EnabledPointColumn],
                    rowIndex);
            }
            else
            {
                // Elevation uses heights alone; as in the plane case, an empty or unparsable
                // height reads as 0 and blanks the difference.
                double pointH1;
                double.TryParse($"{dataTable.Rows[rowIndex][AccuracyDataManager.CheckPointHCoordinateColumn]}",
                    out pointH1);
                double pointH2;
                double.TryParse($"{dataTable.Rows[rowIndex][AccuracyDataManager.GraphicPointHCoordinateColumn]}",
                    out pointH2);

                // The difference is check height minus graphic height rounded to three decimals,
                // e.g. 12.345 and 12.100 give 0.245; a height of exactly 0 counts as missing.
                differenceValueStr = (pointH1 != 0 && pointH2 != 0) ? (Math.Round((pointH1 - pointH2), 3)).ToString() ?? "" : "";
                dataTable.Rows[rowIndex][AccuracyDataManager.HeightDifferenceColumn] = differenceValueStr;

                differenceValue = (string.IsNullOrWhiteSpace(differenceValueStr))
                    ? differenceValue
                    : Math.Round((pointH1 - pointH2), 3);
                dataTable.Rows[rowIndex][AccuracyDataManager.EnabledPointColumn] =
                    !string.IsNullOrWhiteSpace(differenceValueStr);

                //判断是否粗差
                //联动坐标
                SynchronizeDataTable(AccuracyDataManager.GraphicPointHCoordinateColumn,
                    dataTable.Rows[rowIndex][AccuracyDataManager.GraphicPointHCoordinateColumn], rowIndex);
                //延动诶之差
                SynchronizeDataTable(AccuracyDataManager.HeightDifferenceColumn
                    , dataTable.Rows[rowIndex][AccuracyDataManager.HeightDifferenceColumn],
                    rowIndex);
                //是否允许进行差值计算
                SynchronizeDataTable(AccuracyDataManager.EnabledPointColumn
                    , dataTable.Rows[rowIndex][AccuracyDataManager.EnabledPointColumn],
                    rowIndex);
            }

            #endregion 赋值新的计算结果并计算差值

            #region 判断备注是否为粗差

            // A valid difference whose magnitude exceeds AllowMeanSquareError ×
            // MeanSquareErrorRate marks the row "粗差"; with 0.5 and 2 the limit is 1.0, so 1.2 is
            // flagged and 0.8 is not. A row back within the limit loses an earlier "粗差" remark,
            // while any other remark the user typed is kept.
            dataTable.Rows[rowIndex][AccuracyDataManager.RemarkColumn] =
                (!string.IsNullOrWhiteSpace(differenceValueStr) && (Math.Abs(differenceValue)) > Math.Abs((AccuracySettingManager.AllowMeanSquareError * AccuracySettingManager.MeanSquareErrorRate)))
                    ? "粗差"
                    : (dataTable.Rows[rowIndex][AccuracyDataManager.RemarkColumn]?.ToString() ?? "") == "粗差"
                        ? ""
                        : dataTable.Rows[rowIndex][AccuracyDataManager.RemarkColumn];
            // The remark is synchronized only after it is decided, so it matches the difference
            // computed above.
            SynchronizeDataTable(AccuracyDataManager.RemarkColumn
                , dataTable.Rows[rowIndex][AccuracyDataManager.RemarkColumn],
                rowIndex);

            #endregion 判断备注是否为粗差

            // The rebind shows the new cells; RefreshCalculateResult then recomputes the
            // statistics over all rows, not only the edited one, and rebinds once more.
            RefreshGridData(dataTable);
            //刷新中误差，点位总数，粗差总数，粗差率和得分
            RefreshCalculateResult();

        }

        /// <summary>
        /// 精度统计结果计算
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns>精度统计结果计算</returns>
        private DataTable RefreshCalculateResult(DataTable dataTable = null)
        {
            // Any exception during aggregation is shown in a fatal message box, and the method
            // still returns the table it was working on.
            try
            {
                #region 赋值新的统计结果

                //允许中误差
                this.txtAllowMeanSquareError.Caption = AccuracySettingManager.AllowMeanSquareError.ToString("N2");
                // With no argument the grid's current table is used, so a bare call recomputes
                // what is on screen.
                dataTable = dataTable ?? (DataTable)gridControl1.DataSource;
                var focusedRowHandle = this.gridView.FocusedRowHandle;
                // A missing or empty table is replaced by a new empty plane or height table, bound
                // and returned at once; only the allowed-error caption has been updated at that
                // point.
                if (dataTable == null || dataTable.Rows.Count < 1)
                {
                    dataTable = (_precisionType == EnumPrecisionType.Plane)
                        ? AccuracyDataManager.CreatePlaneDataTable()
                        : AccuracyDataManager.CreateHeightDataTable();

                    RefreshGridData(dataTable);
                    return dataTable;
                }

                //记录点计数
                var pointCount = 0;
                //中误差
                var meanSquareError = "0.00";
                //粗差计数
                var grossErrorCount = 0;
                //粗差率
                var grossErrorRate = "";
                //得分
                var score = "";
                //记录误差绝对值之和(粗差不计入)
                var totalMeanSquareErrorNoGrossError = 0.00;
                //记录误差平方和(粗差不计入)
                var totalMeanSquareError = 0.00;

                //允许中误差
                var enabledMeanSquareError = AccuracySettingManager.AllowMeanSquareError;
                //粗差限差
                var allowMeanSquareError = AccuracySettingManager.MeanSquareErrorRate * AccuracySettingManager.AllowMeanSquareError;
                //各级误差计数
                int grossErrorCount1 = 0, grossErrorCount2 = 0, grossErrorCount3 = 0;
                //有效点数量
                var effectivePointNumber = 0;
                // Rows are picked by whether their error (plane) or height difference (elevation)
                // cell is non-blank; the enabled flag column is not consulted.
                for (var k = 0; k < dataTable.Rows.Count; k++)
                {
                    double differenceValue = 0;
                    if (_precisionType == EnumPrecisionType.Plane)
                    {
                        if (string.IsNullOrWhiteSpace(
                                $"{dataTable.Rows[k][AccuracyDataManager.ErrorValueColumn]}"))
                            continue;
                        double.TryParse($"{dataTable.Rows[k][AccuracyDataManager.ErrorValueColumn]}",
                            out differenceValue);
                    }
                    else if (_precisionType == EnumPrecisionType.Elevation)
                    {
                        if (string.IsNullOrWhiteSpace(
                            $"{dataTable.Rows[k][AccuracyDataManager.HeightDifferenceColumn]}"))
                            continue;
                        double.TryParse($"{dataTable.Rows[k][AccuracyDataManager.HeightDifferenceColumn]}",
                            out differenceValue);
                    }
                    //记录点计数
                    pointCount++;
                    //记录中误差(粗差不计入)
                    if (Math.Abs(differenceValue) <= allowMeanSquareError)
                    {
                        // Only points within the gross limit (rate × allowed) feed the error
                        // estimate: the absolute sum serves the small-sample mean and the squared
                        // sum the RMS, while pointCount still includes gross errors.
                        totalMeanSquareErrorNoGrossError += Math.Abs(differenceValue);
                        totalMeanSquareError += differenceValue * differenceValue;
                        effectivePointNumber++;
                    }

                    #region 粗差计算逻辑

                    ///1级
                    if (Math.Abs(differenceValue) >= 0 &&
                        Math.Abs(differenceValue) <= enabledMeanSquareError)
                    {
                        // A counted point goes to level 1 up to the allowed error, level 2 above
                        // it up to the gross limit, and level 3 beyond the gross limit; with
                        // allowed 0.5 and rate 2, differences 0.3, 0.7 and 1.2 land in levels 1, 2
                        // and 3. Only level 3 is reported as gross error.
                        grossErrorCount1++;
                    }
                    ///2级
                    else if (Math.Abs(differenceValue) > enabledMeanSquareError &&
                             Math.Abs(differenceValue) <= allowMeanSquareError)
                    {
                        grossErrorCount2++;
                    }
                    ///3级
                    else if (Math.Abs(differenceValue) > allowMeanSquareError)
                    {
                        grossErrorCount3++;
                    }

                    #endregion 粗差计算逻辑
                }

                ///粗差率=粗差数/检查点总数
                var grossErrorRateValue = System.Convert.ToDouble(grossErrorCount3) / System.Convert.ToDouble(pointCount);


                ///二级：中误差不计入粗差后，重新计算的中误差得分：
                var tempMeanSquareErrorValue = 0.0;
                // The gross error rate above is the level-3 count over counted points. The error
                // itself is the mean absolute difference up to PointNumThreshold effective points,
                // and the root mean square above it.
                if (effectivePointNumber > 0 && effectivePointNumber <= AccuracySettingManager.PointNumThreshold)
                {
                    // E.g. effective differences 0.1, 0.2, 0.2 and 0.4 with a threshold of 4 give
                    // 0.9 / 4 = 0.225.
                    tempMeanSquareErrorValue = totalMeanSquareErrorNoGrossError / System.Convert.ToDouble(effectivePointNumber);
                }
                else if (effectivePointNumber > AccuracySettingManager.PointNumThreshold)
                {
                    // The same four differences with a threshold of 3 give √(0.25 / 4) = 0.25.
                    tempMeanSquareErrorValue = Math.Sqrt(totalMeanSquareError / System.Convert.ToDouble(effectivePointNumber));
                    if (AccuracySettingManager.EvaluationMethod == EnumEvaluationMethod.Equal)
                    {
                        // With the equal-weight method the RMS is divided by √2, turning 0.25 into
                        // about 0.177; the small-sample mean is not divided.
                        tempMeanSquareErrorValue /= (Math.Sqrt(2)); //采用等权中误差的方法计算
                    }
                }
                else
                {
                    // -100 marks "no effective points"; both scoring rules turn it into a score of
                    // -100, and the error caption shows "--".
                    tempMeanSquareErrorValue = -100.0;
                }



                // A detection method other than the two handled below leaves the score at 0.
                double scoreValue = 0;
                ///各标准得分计算规则
                if (AccuracySettingManager.DetectionMethod == EnumDetectionMethod.GB24356)
                {
                    // Under GB24356 an error up to a third of the allowed value scores 100, while
                    // an error above the allowed value, or the -100 marker, scores -100.
                    var limit2_3 = enabledMeanSquareError / 3.0;
                    if (tempMeanSquareErrorValue >= 0.0 && tempMeanSquareErrorValue <= limit2_3)
                    {
                        scoreValue = 100.0;
                    }
                    else if (tempMeanSquareErrorValue > limit2_3 && tempMeanSquareErrorValue <= enabledMeanSquareError)
                    {
                        // Linear scoring: 60 + 40·(allowed − m)/((2/3)·allowed). For example,
                        // allowed 0.5 and m 0.3 gives 60 + 8/(1/3) = 84. At the lower bound
                        // the result meets 100.
                        scoreValue = 60.0 + 40.0 * (enabledMeanSquareError - tempMeanSquareErrorValue) / (2.0 / 3.0 * enabledMeanSquareError);
                        scoreValue = Math.Round(scoreValue, 2);
                    }
                    else if (tempMeanSquareErrorValue > enabledMeanSquareError || tempMeanSquareErrorValue < 0)
                    {
                        scoreValue = -100.0;
                    }

                }
                if (AccuracySettingManager.DetectionMethod == EnumDetectionMethod.GB18316)
                {
                    // GB18316 uses 30% of the allowed value as the full-mark bound and a 0.7 span,
                    // so allowed 0.5 and m 0.3 give 60 + 40 × 0.2 / 0.35 ≈ 82.86; at m = 0.15 the
                    // formula reaches 100 and at m = 0.5 it gives 60.
                    var limit = 0.3 * enabledMeanSquareError;
                    if (tempMeanSquareErrorValue >= 0 && tempMeanSquareErrorValue <= limit)
                    {
                        scoreValue = 100;
                    }
                    else if (tempMeanSquareErrorValue > limit && tempMeanSquareErrorValue <= enabledMeanSquareError)
                    {
                        scoreValue = 60 + 40 * (enabledMeanSquareError - tempMeanSquareErrorValue) / (0.7 * enabledMeanSquareError);
                        scoreValue = Math.Round(scoreValue, 2);
                    }
                    else if (tempMeanSquareErrorValue > enabledMeanSquareError || tempMeanSquareErrorValue < 0)
                    {
                        scoreValue = -100.0;
                    }

                }

                ///三级
                var threeGrossErrorRate = Math.Round(grossErrorRateValue, 4);
                // The rate is compared after rounding to four decimals; exceeding
                // AllowGrossErrorRate fails the result with "不合格" whatever the score, and a
                // negative score fails it too.
                if (threeGrossErrorRate <= AccuracySettingManager.AllowGrossErrorRate)
                {
                    if (scoreValue >= 0)
                    {
                        // A passing score is shown as its number, rounded to two decimals in the
                        // linear bands.
                        score = scoreValue.ToString() ?? "";
                    }
                    else
                    {
                        score = "不合格";
                    }
                }
                else
                {
                    score = "不合格";
                }

                //判断当前结果是否有效，<0为无效
                if (tempMeanSquareErrorValue >= 0)
                {
                    // The error is shown with three decimals, or as "--" when the -100 marker is
                    // set.
                    meanSquareError = Math.Round(tempMeanSquareErrorValue, 3).ToString() ?? "";
                }
                else
                {
                    meanSquareError = "--";
                }
                // The reported gross error count is the level-3 count only.
                grossErrorCount = grossErrorCount3;
                grossErrorRate = Math.Round(grossErrorRateValue, 3).ToString() ?? "";

                //记录extendedProperties
                dataTable.ExtendedProperties[AccuracyDataManager.CheckPointNumName] = pointCount;
                // The results also go into the table's ExtendedProperties under
                // AccuracyDataManager's names, together with the three level counts, so they
                // travel with the returned table.
                dataTable.ExtendedProperties[AccuracyDataManager.MeanSquareErrorName] = meanSquareError;
                dataTable.ExtendedProperties[AccuracyDataManager.GrossErrorCountName] = grossErrorCount;
                dataTable.ExtendedProperties[AccuracyDataManager.GrossErrorRateName] = grossErrorRate;
                dataTable.ExtendedProperties[AccuracyDataManager.ScoreName] = score;
                dataTable.ExtendedProperties[AccuracyDataManager.GrossErrorCount1Name] = grossErrorCount1;
                dataTable.ExtendedProperties[AccuracyDataManager.GrossErrorCount2Name] = grossErrorCount2;
                dataTable.ExtendedProperties[AccuracyDataManager.GrossErrorCount3Name] = grossErrorCount3;
                // The captions are set after this rebind, because RefreshGridData without a reset
                // leaves them untouched.
                RefreshGridData(dataTable);

                //精度统计计算
                this.txtPointCount.Caption = pointCount.ToString() ?? "";
                this.txtGrossErrorCount.Caption = grossErrorCount.ToString() ?? "";
                // Written with "±" and three decimals, replacing the unsigned two-decimal value
                // set at the start.
                this.txtAllowMeanSquareError.Caption = "±" + AccuracySettingManager.AllowMeanSquareError.ToString("N3");
                this.txtMeanSquareError.Caption = meanSquareError;
                // The rate is a fraction, not a percentage, rounded to three decimals; e.g. 1
                // gross error in 8 counted points shows 0.125.
                this.txtGrossErrorRate.Caption = $"{Math.Round(grossErrorRateValue, 3)}";
                this.txtScore.Caption = score;
                #endregion 赋值新的统计结果
            }
            catch (Exception e)
            {
                XtraMessageBoxEx.ShowFatal("精度统计结果计算异常 ", e);
            }

            // Returns the bound table, or the new empty table when there were no rows.
            return dataTable;
        }

        #endregion 刷新数据并计算统计结果

        #endregion
    }
}
