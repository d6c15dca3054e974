/*
 * Handles the precision-check form's map and grid events. Map mouse and extent events refresh the
 * coordinate label and the scale box. Raster layer extents assign sheet numbers to check points.
 * Grid edits are pushed into the bound DataTable, into the associated table held in gridView.Tag,
 * and into map graphics. Rows are coloured against the allowed-error thresholds, and the footer
 * prints summary values read from the table's ExtendedProperties. A collect-range drawing flow
 * turns the drawn ArcObjects polygon into a NetTopologySuite polygon and hands it to
 * _frmImportPoint.
 */
using DevExpress.Utils;
using DevExpress.XtraBars.FluentDesignSystem;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Precision.Util;
using DRAMELIO.Frame.UI;
using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAMELIO.Frame.Precision.Enum;
using IEnvelope = ESRI.ArcGIS.Geometry.IEnvelope;
using IPoint = ESRI.ArcGIS.Geometry.IPoint;
using IPolygon = ESRI.ArcGIS.Geometry.IPolygon;
using Path = System.IO.Path;
using Polygon = NetTopologySuite.Geometries.Polygon;

namespace DRAMELIO.Frame.Precision
{
    public partial class FrmPrecision : FluentDesignForm
    {
        #region 地图

        private void AxMapControl1_OnMouseMove(object sender, IMapControlEvents2_OnMouseMoveEvent e)
        {
            // Geographic references show six decimals because their units are degrees; projected
            // ones show four.
            var format = axMapControl1.SpatialReference is IGeographicCoordinateSystem ? "N6" : "N4";
            if (sender is AxMapControl ax)
            {
                // The label is left untouched while a SnapTool is the active tool.
                if (ax.CurrentTool == null || !(ax.CurrentTool is SnapTool))
                    labelCoordiante.Text = $"当前坐标：{e.mapX.ToString(format)}, {e.mapY.ToString(format)}";
            }
        }

        private void AxMapControl1_OnExtentUpdated(object sender, IMapControlEvents2_OnExtentUpdatedEvent e)
        {
            // The handler is detached while the scale box is set, so this programmatic value does
            // not fire EditScaleRatio_EditValueChanged. It is reattached on the last line.
            editScaleRatio.EditValueChanged -= EditScaleRatio_EditValueChanged;
            var envelope = e.newEnvelope as IEnvelope;
            // The scale value is the shorter side of the new extent, in map units.
            double scale = Math.Min(envelope.Width, envelope.Height);
            if (axMapControl1.SpatialReference is IGeographicCoordinateSystem)
            {
                var perimeterDegreePrecision = 8.983153e-08;
                // For degree units the side is divided by the constant and then by 10. For
                // example, 0.01 / 8.983153e-08 / 10 ≈ 11132, and the cast below truncates this to
                // an int.
                scale = scale / perimeterDegreePrecision / 10;
            }
            editScaleRatio.EditValue = (int)scale;
            editScaleRatio.EditValueChanged += EditScaleRatio_EditValueChanged;
        }

        /// <summary>
        /// 刷新图层及分幅信息（分幅信息用图层名称匹配）
        /// </summary>
        /// <param name="pointsData">采集点</param>
        /// <param name="layers">图层</param>
        public void RefreshSheetInfoByLayer(ref DataTable pointsData, List<ILayer> layers)
        {
            try
            {
                // With no points or no layers the method returns before the combo box is cleared,
                // so the old sheet list stays.
                if (pointsData.Rows.Count < 1 || layers.Count < 1) return;

                // The combo box is rebuilt in this order: "所有检查点" first, then each raster layer
                // that contains at least one point, then "未分幅" if any point is unsheeted.
                repositoryItemComboBox1.Items.Clear();
                repositoryItemComboBox1.Items.Add("所有检查点");
                foreach (var layer in layers)
                {
                    // Only raster layers take part, and each one's AreaOfInterest envelope is its
                    // sheet extent.
                    if (!(layer is RasterLayer rasterLayer)) continue;
                    IEnvelope areaOfInterest = null;
                    IRelationalOperator relationalOperator = null;
                    try
                    {
                        areaOfInterest = rasterLayer.AreaOfInterest;
                        relationalOperator = areaOfInterest as IRelationalOperator;
                        // The sheet number is the layer name without its extension, so a layer
                        // named "A12.tif" gives "A12".
                        var sheetNumber = Path.GetFileNameWithoutExtension(layer.Name);
                        var anySheetNumber = false;
                        for (int i = 0; i < pointsData.Rows.Count; i++)
                        {
                            double.TryParse($"{pointsData.Rows[i][AccuracyDataManager.CheckPointXCoordinateColumn]}", out var rowX);
                            double.TryParse($"{pointsData.Rows[i][AccuracyDataManager.CheckPointYCoordinateColumn]}", out var rowY);
                            // If a coordinate fails to parse, TryParse leaves it 0, so unparsable,
                            // zero and negative coordinates are all skipped.
                            if (rowX <= 0 || rowY <= 0) continue;
                            IPoint point = new PointClass();
                            point.PutCoords(rowX, rowY);
                            // The point takes the envelope's spatial reference without being
                            // projected, so the table coordinates must already be in that
                            // reference.
                            point.SpatialReference = areaOfInterest.SpatialReference;
                            var relation = relationalOperator.Contains(point);
                            ComReleaser.ReleaseCOMObject(point);
                            if (!relation) continue;
                            // When extents overlap, a later layer overwrites the sheet number set
                            // by an earlier one. A point no layer contains keeps whatever sheet
                            // value it already had.
                            pointsData.Rows[i][AccuracyDataManager.SheetNumColumn] = sheetNumber;
                            anySheetNumber = true;
                        }
                        if (anySheetNumber) repositoryItemComboBox1.Items.Add(sheetNumber);
                    }
                    finally
                    {
                        // Both variables refer to the same envelope object, and they are released
                        // even when a layer throws part way through.
                        ComReleaser.ReleaseCOMObject(areaOfInterest);
                        ComReleaser.ReleaseCOMObject(relationalOperator);
                    }

                }

                // Rows whose sheet is empty, null or already "未分幅" are all normalised to "未分幅".
                // This includes rows skipped above for bad coordinates, unless they still hold an
                // older sheet number.
                var focusSheetNums = pointsData.Select(AccuracyDataManager.SheetNumColumn + " = '' OR " + AccuracyDataManager.SheetNumColumn + " is null OR " + AccuracyDataManager.SheetNumColumn + " = '未分幅'");
                foreach (var focusData in focusSheetNums)
                {
                    var index = pointsData.Rows.IndexOf(focusData);
                    pointsData.Rows[index][AccuracyDataManager.SheetNumColumn] = "未分幅";
                }
                if (focusSheetNums.Count() > 0) repositoryItemComboBox1.Items.Add("未分幅");
            }
            catch (Exception ex)
            {
                LogHelper.Error("刷新分幅（按图层分幅）信息异常", ex, "Error");
                // The error is logged and then rethrown wrapped, so the caller must handle it.
                throw new Exception("刷新分幅（按图层分幅）信息异常，" + ex.Message + "。");
            }
        }

        #endregion

        #region 表格 Event

        private void GridView_RowClick(object sender, RowClickEventArgs e)
        {
            try
            {
                // A left double-click centres the map on the row's check point and flashes its
                // first element.
                if (e.Clicks == 2 && e.Button == MouseButtons.Left)
                {
                    var dataTable = (DataTable)gridControl1.DataSource;
                    // The view's row handle is mapped to the DataTable index, because sorting and
                    // filtering make the two differ.
                    var dataRowIndex = gridView.GetDataSourceRowIndex(e.RowHandle);
                    // double.Parse throws on an empty coordinate, and the catch below reports that
                    // as a message box.
                    var x = double.Parse($"{dataTable.Rows[dataRowIndex][AccuracyDataManager.CheckPointXCoordinateColumn]}");
                    var y = double.Parse($"{dataTable.Rows[dataRowIndex][AccuracyDataManager.CheckPointYCoordinateColumn]}");
                    PanMapToPoint(x, y);
                    var list = (List<IElement>)dataTable.Rows[dataRowIndex][AccuracyDataManager.CheckPointElementColumn];
                    FlashShape(list[0]);
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("单击行异常", ex);
            }
        }

        private void GridView_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            try
            {
                // A left single-click on the enabled column toggles the whole selection at once.
                if (e.Clicks == 1 && e.Button == MouseButtons.Left)
                {
                    if (e.Column.FieldName.Equals(AccuracyDataManager.EnabledPointColumn))
                    {
                        var isChecked = (bool)gridView.GetRowCellValue(e.RowHandle, AccuracyDataManager.EnabledPointColumn);
                        // The new state is the clicked row's inverted value. For example, clicking
                        // a checked row while three rows are selected unchecks all three, whatever
                        // their own state was.
                        isChecked = !isChecked;
                        var rowHandles = gridView.GetSelectedRows();
                        foreach (var rowHandle in rowHandles)
                        {
                            //设置当前单元格（checkbox）为选中/非选中
                            gridView.SetRowCellValue(rowHandle, AccuracyDataManager.EnabledPointColumn, isChecked);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("单击行异常", ex);
            }
        }

        private void GridView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                var dataTable = (DataTable)gridControl1.DataSource;
                // Despite its name, this holds the DataTable row index, not a view handle.
                var rowHandle = gridView.GetDataSourceRowIndex(e.RowHandle);
                // The associated table is synced first, while the keys of the edited row can still
                // be matched.
                SynchronizeDataTable(e.Column.FieldName, e.Value, rowHandle);
                if (e.Column.FieldName.Equals(AccuracyDataManager.GraphicPointXCoordinateColumn) ||
                    e.Column.FieldName.Equals(AccuracyDataManager.GraphicPointYCoordinateColumn) ||
                    e.Column.FieldName.Equals(AccuracyDataManager.GraphicPointHCoordinateColumn) ||
                    e.Column.FieldName.Equals(AccuracyDataManager.CheckPointXCoordinateColumn) ||
                    e.Column.FieldName.Equals(AccuracyDataManager.CheckPointYCoordinateColumn) ||
                    e.Column.FieldName.Equals(AccuracyDataManager.CheckPointHCoordinateColumn))
                {
                    // Any coordinate edit recalculates the row's differences.
                    RefreshRowAndCalculateResult(rowHandle);
                    //当对picker点的高程值修改时不刷新位置
                    if (!(e.Column.FieldName.Equals(AccuracyDataManager.GraphicPointHCoordinateColumn) ||
                          e.Column.FieldName.Equals(AccuracyDataManager.CheckPointHCoordinateColumn)))
                    {
                        // Only X and Y edits move the graphics. The flag is true when a
                        // check-point coordinate changed and false when a picked graphic
                        // coordinate changed.
                        UpdatePosition(dataTable.Rows[rowHandle],
                                e.Column.FieldName.Equals(AccuracyDataManager.CheckPointXCoordinateColumn) ||
                                e.Column.FieldName.Equals(AccuracyDataManager.CheckPointYCoordinateColumn));
                    }
                }
                // This block runs only when the enabled column was just switched off.
                if (!(bool)gridView.GetRowCellValue(e.RowHandle, AccuracyDataManager.EnabledPointColumn) && e.Column.FieldName.Equals(AccuracyDataManager.EnabledPointColumn))
                {
                    var dataTable1 = (DataTable)gridControl1.DataSource;
                    gridView.BeginUpdate();
                    // Plane checks clear the picked X/Y and all three differences; elevation
                    // checks clear the picked height and the height difference.
                    if (_precisionType == EnumPrecisionType.Plane)
                    {
                        dataTable1.Rows[rowHandle][AccuracyDataManager.GraphicPointXCoordinateColumn] = "";
                        dataTable1.Rows[rowHandle][AccuracyDataManager.GraphicPointYCoordinateColumn] = "";
                        dataTable1.Rows[rowHandle][AccuracyDataManager.XDifferenceColumn] = "";
                        dataTable1.Rows[rowHandle][AccuracyDataManager.YDifferenceColumn] = "";
                        dataTable1.Rows[rowHandle][AccuracyDataManager.ErrorValueColumn] = "";
                    }
                    else
                    {
                        dataTable1.Rows[rowHandle][AccuracyDataManager.GraphicPointHCoordinateColumn] = "";
                        dataTable1.Rows[rowHandle][AccuracyDataManager.HeightDifferenceColumn] = "";
                    }
                    // The remark is cleared only when it is "粗差"; any other remark is kept.
                    dataTable1.Rows[rowHandle][AccuracyDataManager.RemarkColumn] =
                        $"{dataTable1.Rows[rowHandle][AccuracyDataManager.RemarkColumn]}".Equals("粗差") ? "" :
                        dataTable1.Rows[rowHandle][AccuracyDataManager.RemarkColumn];
                    //删除图形
                    var list = dataTable1.Columns.Contains(AccuracyDataManager.GraphicPointElementColumn) ? dataTable1.Rows[rowHandle][AccuracyDataManager.GraphicPointElementColumn] as List<IElement> : null;
                    if (list != null)
                    {
                        var mapControls = new List<AxMapControl> { axMapControl1 };
                        // The second map is cleared too, but only while both split panels are
                        // visible.
                        if (splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both) mapControls.Add(axMapControl2);
                        foreach (var mapControl in mapControls)
                        {
                            var map = mapControl.Map;
                            var graphicsContainer = map as IGraphicsContainer;
                            // Delete failures are swallowed per element, so an element missing
                            // from one map does not stop the others from being removed.
                            list.ForEach(t => { try { graphicsContainer.DeleteElement(t); } catch { } });
                            // The element list is replaced with an empty one so the removed
                            // graphics are not referenced again.
                            dataTable1.Rows[rowHandle][AccuracyDataManager.GraphicPointElementColumn] = new List<IElement>();
                            mapControl.ActiveView.Refresh();
                        }
                    }
                    gridView.EndUpdate();
                }
                if (e.Column.FieldName.Equals(AccuracyDataManager.RemarkColumn))
                {
                    dataTable.Rows[rowHandle][AccuracyDataManager.RemarkColumn] = e.Value;
                    // A remark edit writes the value back and refreshes the grid data.
                    RefreshGridData(dataTable, false, null);
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("表格值修改异常", ex);
            }
        }

        /// <summary>
        /// 更新关联表格(选定检查点关联表格的选定检查点值被修改)
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <param name="value">值</param>
        /// <param name="dataRowIndex">数据行索引</param>
        private void SynchronizeDataTable(string columnName, object value, int dataRowIndex)
        {
            var dataTable = (DataTable)gridControl1.DataSource;
            var associatedDataTable = gridView.Tag as DataTable;
            if (associatedDataTable == null) return;
            // Rows in the associated table are matched by sheet, point number and check point X
            // and Y compared as strings. The edited column already holds its new value here, so
            // it is left out of the match and the row is found by the other three.
            var keyColumns = new[] { AccuracyDataManager.SheetNumColumn, AccuracyDataManager.PointNumColumn, AccuracyDataManager.CheckPointXCoordinateColumn, AccuracyDataManager.CheckPointYCoordinateColumn };
            // For example, editing the point number of a row on sheet "A12" selects rows where
            // sheet = 'A12', X = '…' and Y = '…'. Every match then receives the new value.
            var foucsedRows = associatedDataTable.Select(string.Join(" and ", keyColumns.Where(c => c != columnName).Select(c => $"{c} = '{EscapeFilterValue(dataTable.Rows[dataRowIndex][c])}'")));
            foreach (DataRow row in foucsedRows)
            {
                var rowIndex = associatedDataTable.Rows.IndexOf(row);
                associatedDataTable.Rows[rowIndex][columnName] = value;
            }
            gridView.Tag = associatedDataTable;
        }

        /// <summary>
        /// 转义筛选表达式中的字符串值
        /// </summary>
        private static string EscapeFilterValue(object value)
        {
            // Single quotes are doubled so that a value containing an apostrophe does not break
            // the Select filter string.
            return $"{value}".Replace("'", "''");
        }

        /// <summary>
        /// 自定义绘制表格底部摘要
        /// </summary>
        private void GridView_CustomDrawFooter(object sender, RowObjectCustomDrawEventArgs e)
        {
            //绘制成果分析
            var dataTable = (DataTable)gridControl1.DataSource;
            // With no data bound yet, a fresh empty table of the current precision type stands in.
            // The footer still draws, and any property the table lacks prints as blank.
            dataTable = dataTable ?? (_precisionType == EnumPrecisionType.Plane ? AccuracyDataManager.CreatePlaneDataTable() : AccuracyDataManager.CreateHeightDataTable());
            var strText = $"{AccuracyDataManager.MeanSquareErrorName}({AccuracySettingManager.MeanSquareErrorRate}×{Math.Round(AccuracySettingManager.AllowMeanSquareError, 2)})：{dataTable?.ExtendedProperties[AccuracyDataManager.MeanSquareErrorName]}  " +
                          $"{AccuracyDataManager.CheckPointNumName}：{dataTable?.ExtendedProperties[AccuracyDataManager.CheckPointNumName]}    " +
                          $"{AccuracyDataManager.GrossErrorCountName}：{dataTable?.ExtendedProperties[AccuracyDataManager.GrossErrorCountName]}    " +
                          $"{AccuracyDataManager.GrossErrorRateName}：{dataTable?.ExtendedProperties[AccuracyDataManager.GrossErrorRateName]}  " +
                          $"{AccuracyDataManager.ScoreName}：{dataTable?.ExtendedProperties[AccuracyDataManager.ScoreName]}";
            var stringWidth = strText.Length;
            // The standard footer is drawn first, and the summary text is painted over it.
            e.DefaultDraw();
            Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y, stringWidth, e.Bounds.Height);
            e.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            e.Appearance.Options.UseTextOptions = true;
            // The text rectangle starts at the footer's X offset by the character count of the
            // text, and it spans the full footer width.
            e.Appearance.DrawString(e.Cache, strText, new Rectangle(rect.Right, rect.Y, e.Bounds.Width, e.Bounds.Height));
        }

        private void GridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            try
            {
                // Disabled points are greyed out, and no error check is done for them.
                var isChecked = (bool)gridView.GetRowCellValue(e.RowHandle, AccuracyDataManager.EnabledPointColumn);
                if (!isChecked)
                {
                    e.Appearance.ForeColor = Color.FromArgb(175, 175, 175);
                    return;
                }

                var dataTable = (DataTable)gridControl1.DataSource;
                var errorValue = 0d;
                var dataRowIndex = gridView.GetDataSourceRowIndex(e.RowHandle);
                if (_precisionType == EnumPrecisionType.Plane)
                {
                    double.TryParse($"{dataTable.Rows[dataRowIndex][AccuracyDataManager.ErrorValueColumn]}", out errorValue);
                    // A row with no picked coordinate has not been analysed, so it keeps the
                    // default colour.
                    if (dataTable.Rows[dataRowIndex][AccuracyDataManager.GraphicPointXCoordinateColumn].Equals(DBNull.Value)) return;
                }
                else
                {
                    double.TryParse($"{dataTable.Rows[dataRowIndex][AccuracyDataManager.HeightDifferenceColumn]}", out errorValue);
                    if (dataTable.Rows[dataRowIndex][AccuracyDataManager.GraphicPointHCoordinateColumn].Equals(DBNull.Value)) return;
                }
                // The sign is dropped so negative and positive differences are compared alike.
                errorValue = Math.Abs(errorValue);
                // With an allowed error of 0.5 and a rate of 2, a value of 0.3 is black, 0.7 is
                // orange and 1.2 is red. A value exactly equal to 0.5 or to 1.0 matches no branch
                // and keeps its default colour.
                if (errorValue < AccuracySettingManager.AllowMeanSquareError)
                {
                    e.Appearance.ForeColor = Color.Black; //错误值没有超限
                }
                else if (errorValue > AccuracySettingManager.AllowMeanSquareError &&
                         errorValue < AccuracySettingManager.AllowMeanSquareError * AccuracySettingManager.MeanSquareErrorRate)
                {
                    e.Appearance.ForeColor = Color.Orange;
                }
                else if (errorValue > AccuracySettingManager.AllowMeanSquareError * AccuracySettingManager.MeanSquareErrorRate)
                {
                    e.Appearance.ForeColor = Color.Red;
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("行颜色修改异常", ex);
            }
        }

        private void GridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // The focused handle is zero-based, so 1 is added for display.
            labDataIndex.Text = $"当前点数{e.FocusedRowHandle + 1} / 总点数{gridView.RowCount}";
        }

        private void GridView_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Only the four difference columns are checked; all other columns keep their normal
            // text.
            if (!(AccuracyDataManager.ErrorValueColumn.Equals(e.Column.FieldName) ||
                  AccuracyDataManager.HeightDifferenceColumn.Equals(e.Column.FieldName) ||
                  AccuracyDataManager.XDifferenceColumn.Equals(e.Column.FieldName) ||
                  AccuracyDataManager.YDifferenceColumn.Equals(e.Column.FieldName)))
                return;
            //采集点坐标为空时，说明没有进行精度分析，差异值显示为空
            var dataTable = (DataTable)gridControl1.DataSource;
            // ListSourceRowIndex already indexes the DataTable, so no handle conversion is needed
            // here.
            if (dataTable.Rows[e.ListSourceRowIndex][e.Column.FieldName].Equals(DBNull.Value)
                || (_precisionType == EnumPrecisionType.Plane && (dataTable.Rows[e.ListSourceRowIndex][AccuracyDataManager.GraphicPointXCoordinateColumn].Equals(DBNull.Value) ||
                      dataTable.Rows[e.ListSourceRowIndex][AccuracyDataManager.GraphicPointYCoordinateColumn].Equals(DBNull.Value)))
                || (_precisionType == EnumPrecisionType.Elevation && dataTable.Rows[e.ListSourceRowIndex][AccuracyDataManager.GraphicPointHCoordinateColumn].Equals(DBNull.Value)))
            {
                e.DisplayText = "";
            }
        }
        /// <summary>
        /// 更新当前行的Label
        /// </summary>
        private void GridView_RowCountChanged(object sender, EventArgs e)
        {
            labDataIndex.Text = $"当前点数{gridView.FocusedRowHandle + 1} / 总点数{gridView.RowCount}";
        }
        #endregion
        #region 绘制范围

        /// <summary>
        /// With no layers loaded, the user is asked to add data. Declining aborts the drawing;
        /// accepting opens the add-data dialog and drawing then starts regardless.
        /// </summary>
        private void StartDrawCollectRange()
        {
            if (axMapControl1.Map.LayerCount < 1)
            {
                if (!XtraMessageBoxEx.ShowQuestion("请先打开底图数据再绘制采集范围！")) return;
                BtnAddData_Click(null, null);
            }
            // The current tool is cleared so that the DrawCollectRange mouse state, not a map
            // tool, handles the clicks.
            axMapControl1.CurrentTool = null;
            MouseState = EnumMouseState.DrawCollectRange;
            EnabledSnapPoint(true);
        }

        private void FinishDrawCollectRange(IPolygon polygon)
        {
            // An empty or null polygon restarts drawing instead of passing an empty range on.
            if (polygon == null || polygon.IsEmpty)
            {
                XtraMessageBoxEx.Show("几何为空，请重新绘制采集范围");
                StartDrawCollectRange();
            }
            else
            {
                List<Coordinate> coordinates = new List<Coordinate>();

                var topologicalOperator = polygon as ITopologicalOperator;
                // The polygon is simplified before its exterior rings are read, so the ring bag
                // reflects a normalised geometry.
                topologicalOperator.Simplify();

                var polygon4 = topologicalOperator as IPolygon4;
                var exteriorRingBag = polygon4.ExteriorRingBag;
                var geometryCollection = exteriorRingBag as IGeometryCollection;
                // Only the first exterior ring is kept, so extra parts and any holes are dropped.
                var exteriorRing = geometryCollection.Geometry[0];
                var pointCollection = exteriorRing as IPointCollection;
                for (int i = 0; i < pointCollection.PointCount; i++)
                {
                    var t = pointCollection.Point[i];
                    // Each vertex is copied with its Z value into the NetTopologySuite coordinate
                    // list.
                    coordinates.Add(new CoordinateZ(t.X, t.Y, t.Z));
                }
                var geo = new Polygon(new LinearRing(coordinates.ToArray()));

                // The drawn polygon is released here, so callers must not use it after this call.
                ComReleaser.ReleaseCOMObject(polygon);
                EnabledSnapPoint(false);
                _frmImportPoint.UpdateCollectRange(geo);
            }
        }

        #endregion

        private void FrmPrecision_KeyDown(object sender, KeyEventArgs e)
        {
            if (_frmImportPoint == null || _frmImportPoint.IsDisposed) return;
            // While the import form is drawing a range, any key cancels it by sending a null
            // range.
            if (!_frmImportPoint.DrawCollectRange) return;
            EnabledSnapPoint(false);
            _frmImportPoint.UpdateCollectRange(null);
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit dispose, not from a finaliser.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
