/*
 * Handles the precision form's toolbar, table-of-contents and map events: exporting the accuracy
 * report to Excel, filtering the point grid by sheet number, switching navigation tools on one or
 * both map controls, keeping the two maps' extents in step, and turning map clicks into collected
 * point values. The full point table lives in gridView.Tag, and the sheet combo's EditValueChanged
 * handler rebuilds the grid from it, so several handlers change the combo value to force a
 * re-filter. Collection clicks write into the focused grid row, recompute results and then move
 * focus to the next row. Which map a command acts on follows the split panel's visibility and, for
 * layer menu items, the TOC stored in popMeLayer.Tag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraSplashScreen;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DisplayUI;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Import;
using DRAMELIO.Frame.Precision.Enum;
using DRAMELIO.Frame.Precision.Util;
using DRAMELIO.Frame.Tools;
using DRAMELIO.Frame.UI;

namespace DRAMELIO.Frame.Precision
{
    public partial class FrmPrecision : DevExpress.XtraBars.FluentDesignSystem.FluentDesignForm
    {
        #region 导出报告
        /// <summary>
        /// Exports the accuracy statistics to Excel workbooks in a chosen folder, either one
        /// workbook for everything or one per sheet, then offers to open the result.
        /// </summary>
        private void BtnExportReport_Click(object sender, EventArgs e)
        {
            try
            {
                // The grid-row check and the template check both return before the splash form is
                // shown.
                if (this.gridView.RowCount < 1)
                {
                    XtraMessageBoxEx.Show("采集点信息未空，请先导入采集点！");
                    return;
                }
                // The template is chosen by precision type, plane or height, and must exist in the
                // config folder.
                var path = this._precisionType== EnumPrecisionType.Plane ? AppInfo.ConfigDir + @"\平面精度评价模板.xlsx" : AppInfo.ConfigDir + @"\高程精度评价模板.xlsx";
                if (!System.IO.File.Exists(path))
                {
                    XtraMessageBoxEx.ShowError("模板文件：" + path + "，不存在！", true);
                    return;
                }
                var isShowQuestion = false;
                // The per-sheet question is only asked when sheets come from layers; otherwise
                // isShowQuestion stays false and a single workbook is written.
                if (AccuracyDataManager.SheetMethod == EnumSheetMethod.ByLayer)
                {
                    isShowQuestion = XtraMessageBoxEx.ShowQuestion("是否按分幅导出？");
                }

                var sfdFile = new OpenFolderDialog
                {
                    Title = "导出位置"
                };
                if (sfdFile.ShowDialog() ==DialogResult.OK)
                {
                    SplashScreenManager.ShowForm(typeof(FrmLoading));
                    SplashScreenManager.Default.SetWaitFormCaption("正在导出...");
                    SplashScreenManager.Default.SetWaitFormDescription("请稍候...");
                    var dir = sfdFile.SelectedPath;
                    if (isShowQuestion)
                    {
                        // The sheet on display is saved so the view can be put back after the
                        // loop.
                        var currentSheetNum = this.comboxCurrentSheetNum.EditValue;   
                        foreach (var sheetNum in this.repositoryItemComboBox1.Items)
                        {
                            // Item 0 is the entry that shows all sheets, and "未分幅" groups points
                            // without a sheet; neither gets its own workbook.
                            if (sheetNum.Equals(this.repositoryItemComboBox1.Items[0]) || sheetNum.Equals("未分幅"))
                            {
                                continue;
                            }
                            else
                            {
                                SplashScreenManager.Default.SetWaitFormCaption(string.Format("正在导出分幅{0}...", sheetNum));
                                // Setting the combo value runs
                                // ComboxCurrentSheetNun_EditValueChanged, which filters the grid
                                // to this sheet, so the DataSource read below holds only this
                                // sheet's rows.
                                this.comboxCurrentSheetNum.EditValue = sheetNum;
                                var expFile = this._precisionType == EnumPrecisionType.Plane ? string.Format("{0} - 平面精度统计表 - {1}", sheetNum, DateTime.Today.ToString("yyyy-MM-dd")) : string.Format("{0} - 高程精度统计表 - {1}", sheetNum, DateTime.Today.ToString("yyyy-MM-dd"));
                                // A non-blank project name is prefixed as "Project - ", otherwise
                                // the name is left as built.
                                expFile = string.IsNullOrWhiteSpace(AccuracySettingManager.ProjectName) ? expFile : AccuracySettingManager.ProjectName + " - " + expFile;
                                var filePostfix = 1;
                                // Picks the first free numeric suffix: if "X_1.xlsx" and
                                // "X_2.xlsx" already exist in the folder, the file becomes
                                // "X_3.xlsx", so an earlier report is never overwritten.
                                while (File.Exists(string.Format("{0}\\{1}_{2}.xlsx", dir, expFile, filePostfix)))
                                {
                                    filePostfix += 1;
                                }
                                expFile = string.Format("{0}\\{1}_{2}.xlsx", dir, expFile, filePostfix);
                                var exportData = (DataTable)this.gridControl1.DataSource;
                                ExportExcel(exportData, expFile);
                            }
                        }
                        // Assigning "1" first makes the next assignment a real value change, so
                        // the filter handler reruns and the grid returns to the sheet shown before
                        // export even when it equals the last sheet exported.
                        this.comboxCurrentSheetNum.EditValue = "1";
                        this.comboxCurrentSheetNum.EditValue = currentSheetNum;
                    }
                    else
                    {
                        // currentSheetNum stays null unless sheets come from layers, and is only
                        // restored in that case.
                        object currentSheetNum = null;
                        if (AccuracyDataManager.SheetMethod == EnumSheetMethod.ByLayer)
                        {
                            currentSheetNum = this.comboxCurrentSheetNum.EditValue;
                            // Switching to item 0 shows all rows, so the single workbook covers
                            // every sheet.
                            this.comboxCurrentSheetNum.EditValue = this.repositoryItemComboBox1.Items[0];
                        }
                        var expFile = this._precisionType == EnumPrecisionType.Plane ? "平面精度统计表 - " + DateTime.Today.ToString("yyyy-MM-dd") : "高程精度统计表 - " + DateTime.Today.ToString("yyyy-MM-dd");
                        expFile = string.IsNullOrWhiteSpace(AccuracySettingManager.ProjectName) ? expFile : AccuracySettingManager.ProjectName + " - " + expFile;
                        // Same free-suffix search as in the per-sheet branch.
                        var filePostfix = 1;
                        while (File.Exists(string.Format("{0}\\{1}_{2}.xlsx", dir, expFile, filePostfix)))
                        {
                            filePostfix += 1;
                        }
                        expFile = string.Format("{0}\\{1}_{2}.xlsx", dir, expFile, filePostfix);

                        // Here the exported table is the one returned by RefreshCalculateResult,
                        // not the grid's DataSource.
                        var exportData = RefreshCalculateResult();
                        ExportExcel(exportData, expFile);

                        // From here dir holds the workbook path, so the open prompt launches the
                        // file; in the per-sheet branch dir stays the folder and the folder is
                        // opened instead.
                        dir = expFile;

                        if (AccuracyDataManager.SheetMethod == EnumSheetMethod.ByLayer)
                        {
                            // Same change-then-restore step as above, bringing back the sheet
                            // shown before the export.
                            this.comboxCurrentSheetNum.EditValue = "1";
                            this.comboxCurrentSheetNum.EditValue = currentSheetNum;
                        }

                        // If ExportExcel left no file, the user is told to import and collect
                        // points and the open prompt is skipped.
                        if (!File.Exists(dir))
                        {
                            XtraMessageBoxEx.Show("采集点为空，请先导入采集点并进行采集！");
                            return;
                        }
                    }

                    if (!XtraMessageBoxEx.ShowQuestion("报告已导出，是否立即打开？"))
                        return;
                    // Process.Start on a file or folder path opens it with the shell's associated
                    // program.
                    System.Diagnostics.Process.Start(dir);
                }
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("导出报告异常 ", exception);
            }
            finally
            {
                // Runs on every exit, including the returns and exceptions above; the check skips
                // closing when no splash form exists.
                if (SplashScreenManager.Default != null) SplashScreenManager.CloseForm();
            }
        }
        #endregion

        #region 分幅号改变处理
        /// <summary>
        /// Rebuilds the grid from the full point table kept in gridView.Tag, filtered to the chosen
        /// sheet, then recalculates the accuracy results for that subset.
        /// </summary>
        private void ComboxCurrentSheetNun_EditValueChanged(object sender, EventArgs e)
        {
            // Values not in the combo's item list are ignored and leave the grid as it is.
            if (!this.repositoryItemComboBox1.Items.Contains(this.comboxCurrentSheetNum.EditValue)) return;
            var oldData = this.gridView.Tag as DataTable;
            if (oldData == null) return;
            // Clone copies only the schema, so newData starts empty and the full table in Tag is
            // never altered by filtering.
            var newData = oldData.Clone();
            var sheetNum = string.Format("{0}", this.comboxCurrentSheetNum.EditValue);
            // Item 0 selects every row; any other value becomes a filter on the sheet-number
            // column with single quotes doubled, so sheet A'1 gives the expression column =
            // 'A''1'.
            var rows = sheetNum.Equals(this.repositoryItemComboBox1.Items[0]) ? oldData.Select() : oldData.Select(string.Format("{0} = '{1}'", AccuracyDataManager.SheetNumColumn, sheetNum.Replace("'", "''")));
            foreach (var row in rows)
            {
                newData.ImportRow(row);
            }
            // The grid is refreshed before the results are recalculated from it.
            RefreshGridData(newData);
            RefreshCalculateResult();
        }
        #endregion

        #region 刷新分幅号
        /// <summary>
        /// Recomputes the sheet numbers of the full point table from the raster layers of the left
        /// map, then reselects the sheet.
        /// </summary>
        private void BtnRefreshSheet_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // An absent or empty point table leaves everything unchanged.
                if (this.gridView.Tag == null || (this.gridView.Tag as DataTable).Rows.Count < 1) return;
                var currentSheetNum = this.comboxCurrentSheetNum.EditValue;
                var layers = new List<ILayer>();
                for (int i = 0; i < this.axMapControl1.LayerCount; i++)
                {
                    // Only raster layers of axMapControl1 take part; other layer types and the
                    // right map are ignored.
                    if (!(this.axMapControl1.get_Layer(i) is IRasterLayer)) continue;
                    layers.Add(this.axMapControl1.get_Layer(i)); ;
                }
                var tag = this.gridView.Tag as DataTable;
                // Passed by ref, so RefreshSheetInfoByLayer may hand back a different table, which
                // then becomes the grid data.
                this.RefreshSheetInfoByLayer(ref tag, layers);
                this.RefreshGridData(tag);

                // Clearing first guarantees the next assignment is a change and refilters; the
                // earlier sheet is kept if it still exists, otherwise item 0 is chosen.
                this.comboxCurrentSheetNum.EditValue = "";
                this.comboxCurrentSheetNum.EditValue = this.repositoryItemComboBox1.Items.Contains(currentSheetNum) ? currentSheetNum : this.repositoryItemComboBox1.Items[0];
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("刷新分幅失败", exception);
            }
        }
        #endregion

        #region  打开地图和文件
        /// <summary>
        /// Runs the ArcGIS Add Data command against one map; with both panels visible the user
        /// picks: OK means the left map, the other choice the right map, Cancel aborts.
        /// </summary>
        private void BtnAddFile_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                var hook = this.axMapControl1.Object;
                if (this.splitContainerControl2.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both)
                {
                    var r = XtraMessageBoxEx.ShowQuestionSelect1("是否加载到左侧地图？", "右侧地图");
                    if (r == DialogResult.Cancel) return;
                    hook = r == DialogResult.OK ? axMapControl1.Object : axMapControl2.Object;
                }
                var command = new ControlsAddDataCommandClass();
                command.OnCreate(hook);
                command.OnClick();
            }
            catch (Exception ex)
            {
                // Failures are only logged, with no dialog.
                LogHelper.Error("数据添加异常", ex);
            }
        }

        /// <summary>
        /// Uses the same Add Data command and map choice as BtnAddFile, but reports failures in a
        /// dialog.
        /// </summary>
        private void BtnOpenMxd_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                var hook = this.axMapControl1.Object;
                if (this.splitContainerControl2.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both)
                {
                    var r = XtraMessageBoxEx.ShowQuestionSelect1("是否加载到左侧地图？", "右侧地图");
                    if (r == DialogResult.Cancel) return;
                    hook = r == DialogResult.OK ? axMapControl1.Object : axMapControl2.Object;
                }
                var command = new ControlsAddDataCommandClass();
                command.OnCreate(hook);
                command.OnClick();
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("地图加载数据异常", exception);
            }
        }
        #endregion

        #region 平移

        /// <summary>
        /// Ends point collection, then gives each visible map its own pan tool instance; the right
        /// map is included only when both split panels show.
        /// </summary>
        private void BtnMoveView_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                this.StartCollectPoint(false);
                var maps = new List<AxMapControl>();
                maps.Add(axMapControl1);
                if (this.splitContainerControl2.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both) maps.Add(axMapControl2);
                foreach (var axMapControl in maps)
                {
                    var command = new ControlsMapPanToolClass();
                    command.OnCreate(axMapControl.Object);
                    axMapControl.CurrentTool = command;
                }
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("视图移动异常 ", exception);
            }
        }

        #endregion

        #region  放大

        /// <summary>
        /// Same pattern as panning: collection stops and each visible map gets its own zoom-in
        /// tool.
        /// </summary>
        private void BtnZoomIn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                this.StartCollectPoint(false);
                var maps = new List<AxMapControl>();
                maps.Add(axMapControl1);
                if (this.splitContainerControl2.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both) maps.Add(axMapControl2);
                foreach (var axMapControl in maps)
                {
                    var command = new ControlsMapZoomInToolClass();
                    command.OnCreate(axMapControl.Object);
                    axMapControl.CurrentTool = command;
                }

            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("视图放大异常 ", exception);
            }
        }
        #endregion

        #region 缩小
        /// <summary>
        /// Same pattern as panning, with a zoom-out tool per visible map.
        /// </summary>
        private void BtnZoomOut_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                this.StartCollectPoint(false);
                var maps = new List<AxMapControl>();
                maps.Add(axMapControl1);
                if (this.splitContainerControl2.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both) maps.Add(axMapControl2);
                foreach (var axMapControl in maps)
                {
                    var command = new ControlsMapZoomOutToolClass();
                    command.OnCreate(axMapControl.Object);
                    axMapControl.CurrentTool = command;
                }

            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("视图缩小异常 ", exception);
            }
        }
        #endregion

        #region 缩放至全图
        /// <summary>
        /// Zooms only the chosen map to its full extent; OK picks the left map, the other choice
        /// the right map, Cancel aborts.
        /// </summary>
        private void BtnFullView_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                var map = this.axMapControl1;
                if (this.splitContainerControl2.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both)
                {
                    var r = XtraMessageBoxEx.ShowQuestionSelect1("是否缩放左侧地图？", "右侧地图");
                    if (r == DialogResult.Cancel) return;
                    map = r == DialogResult.OK ? axMapControl1 : axMapControl2;
                }

                if (map.Map.get_Layers() == null)
                    return;
                ZoomToFullExtend(map);

            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("缩放至全图异常 ", exception);
            }
        }
        #endregion

        #region 识别
        /// <summary>
        /// Same pattern as panning, with an identify tool per visible map; errors are both logged
        /// and shown.
        /// </summary>
        private void BtnIdentity_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                this.StartCollectPoint(false);
                var maps = new List<AxMapControl>();
                maps.Add(axMapControl1);
                if (this.splitContainerControl2.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both) maps.Add(axMapControl2);
                foreach (var axMapControl in maps)
                {
                    var command = new ControlsMapIdentifyToolClass();
                    command.OnCreate(axMapControl.Object);
                    axMapControl.CurrentTool = command;
                }

            }
            catch (Exception exception)
            {
                LogHelper.Error("地图显示，地图失败错误", exception);
                XtraMessageBoxEx.ShowError("地图识别错误", exception);
            }
        }
        #endregion

        #region 量测
        /// <summary>
        /// Same pattern as panning with a measure tool, which also receives OnClick before it
        /// becomes the current tool.
        /// </summary>
        private void BtnMeasure_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                this.StartCollectPoint(false);
                var maps = new List<AxMapControl>();
                maps.Add(axMapControl1);
                if (this.splitContainerControl2.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both) maps.Add(axMapControl2);
                foreach (var axMapControl in maps)
                {
                    var command = new ControlsMapMeasureToolClass();
                    command.OnCreate(axMapControl.Object);
                    command.OnClick();
                    axMapControl.CurrentTool = command;
                }
            }
            catch (Exception exception)
            {
                LogHelper.Error("地图显示，地图量测失败", exception);
                XtraMessageBoxEx.ShowError("地图量测失败", exception);
            }
        }
        #endregion

        #region  比例尺改变

        /// <summary>
        /// Treats the entered number as the side length of a square extent centred on the left
        /// map's current centre.
        /// </summary>
        private void EditScaleRatio_EditValueChanged(object sender, EventArgs e)
        {
            // An empty or non-numeric value leaves the map's extent as it is.
            if (!double.TryParse(string.Format("{0}", this.editScaleRatio.EditValue), out var scale)) return;
            if (this.axMapControl1.SpatialReference is IGeographicCoordinateSystem)
            {
                // For a geographic coordinate system the value is multiplied by 10 and a fixed
                // constant before being used as the extent size.
                scale = scale * 10 * 8.983153E-08;
            }
            // Centre of the current extent: XMin 0 and XMax 1000 give x = 500.
            var x = this.axMapControl1.Extent.XMin + (this.axMapControl1.Extent.XMax - this.axMapControl1.Extent.XMin) / 2;
            var y = this.axMapControl1.Extent.YMin + (this.axMapControl1.Extent.YMax - this.axMapControl1.Extent.YMin) / 2;
            var extend = new EnvelopeClass();
            // With value 1000 and centre (500, 300) on a projected map, the new extent is (0,
            // -200) to (1000, 800).
            extend.PutCoords(x - scale / 2, y - scale / 2, x + scale / 2, y + scale / 2);
            this.axMapControl1.Extent = extend;
        }
        #endregion

        #region 地图联动
        /// <summary>
        /// Toggling the checkbox attaches or detaches the left-to-right and right-to-left extent
        /// sync handlers together.
        /// </summary>
        private void CbkMapLinkage_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (this.cbxMapLinkage.Checked)
            {
                this.axMapControl1.OnViewRefreshed += AxMapControl1_OnViewRefreshed;
                this.axMapControl2.OnExtentUpdated += AxMapControl2_OnExtentUpdated;
            }
            else
            {
                this.axMapControl1.OnViewRefreshed -= AxMapControl1_OnViewRefreshed;
                this.axMapControl2.OnExtentUpdated -= AxMapControl2_OnExtentUpdated;
            }
        }

        /// <summary>
        /// After the left map redraws, copies its extent to the right map; _isMapSyncing stops the
        /// event raised by that update from copying straight back and bouncing extents between the
        /// maps.
        /// </summary>
        private void AxMapControl1_OnViewRefreshed(object sender, IMapControlEvents2_OnViewRefreshedEvent e)
        {
            // Syncing only runs while both panels are visible.
            if (_isMapSyncing || this.splitContainerControl2.PanelVisibility != DevExpress.XtraEditors.SplitPanelVisibility.Both) return;
            _isMapSyncing = true;
            this.axMapControl2.Extent = this.axMapControl1.Extent;
            this.axMapControl2.ActiveView.Refresh();
            _isMapSyncing = false;
        }

        /// <summary>
        /// Right-to-left direction, driven by the right map's extent updates and guarded by the
        /// same flag.
        /// </summary>
        private void AxMapControl2_OnExtentUpdated(object sender, IMapControlEvents2_OnExtentUpdatedEvent e)
        {
            if (_isMapSyncing || this.splitContainerControl2.PanelVisibility != DevExpress.XtraEditors.SplitPanelVisibility.Both) return;
            _isMapSyncing = true;
            this.axMapControl1.Extent = this.axMapControl2.Extent;
            this.axMapControl1.ActiveView.Refresh();
            _isMapSyncing = false;
        }

        /// <summary>
        /// Copies the right map's extent to the left map after the right map redraws, with the same
        /// guard and visibility check.
        /// </summary>
        private void AxMapControl2_OnViewRefreshed(object sender, IMapControlEvents2_OnViewRefreshedEvent e)
        {
            if (_isMapSyncing || this.splitContainerControl2.PanelVisibility != DevExpress.XtraEditors.SplitPanelVisibility.Both) return;
            _isMapSyncing = true;
            this.axMapControl1.Extent = this.axMapControl2.Extent;
            this.axMapControl1.ActiveView.Refresh();
            _isMapSyncing = false;
        }
        #endregion

        #region 图层
        /// <summary>
        /// Works out what was clicked in either TOC and acts on it: right-click opens the layer
        /// menu, left-click on a legend class edits its symbol.
        /// </summary>
        private void AxTOCControl1_OnMouseDown(object sender, ITOCControlEvents_OnMouseDownEvent e)
        {
            var currentTOC = (AxTOCControl)sender;
            if (currentTOC == null) return;
            // Clicks in axTOCControl1 target the left map, any other TOC the right map.
            var currentMap = currentTOC == this.axTOCControl1 ? axMapControl1 : axMapControl2;
            esriTOCControlItem itemType = esriTOCControlItem.esriTOCControlItemNone;
            ILayer layer = null;
            IBasicMap basicMap = new MapClass();
            object unk = new object();
            object data = new object();
            // HitTest fills itemType, layer, unk and data by ref; for a legend class, unk is its
            // legend group and data the class index.
            currentTOC.HitTest(e.x, e.y, ref itemType, ref basicMap, ref layer, ref unk, ref data);
            // The clicked layer, null if none was hit, becomes the selection used by the remove
            // and zoom-to-layer menu items.
            this.SelectLayers = new List<ILayer>() { layer };
            #region 右键
            if (e.button == 2)
            {
                this.popMeLayer.ShowPopup(Control.MousePosition);
                // Tag records which TOC opened the menu, so the menu handlers can pick the
                // matching map.
                this.popMeLayer.Tag = currentTOC;
            }
            #endregion
            #region 单击
            if (e.button == 1)
            {
                if (itemType == esriTOCControlItem.esriTOCControlItemLegendClass)
                {
                    //图例
                    ILegendClass layerLengendClass = new LegendClassClass();
                    ILegendGroup layerLegendGroup = new LegendGroupClass();
                    // The group from HitTest replaces the placeholder when unk is a legend group.
                    ILegendGroup legendGroup = unk as ILegendGroup;
                    if (legendGroup != null)
                    {
                        layerLegendGroup = legendGroup;
                    }
                    layerLengendClass = layerLegendGroup.get_Class((int)data);

                    ISymbol symbol = layerLengendClass.Symbol;

                    ISymbolSelector symSelector = new SymbolSelectorClass();
                    //注意这里需要添加默认符号  
                    symSelector.AddSymbol(symbol);
                    // SelectSymbol shows the selector seeded with the current symbol; the choice
                    // is written back only when it returns true, and the map redraws either way.
                    bool success = symSelector.SelectSymbol(0);
                    if (success == true)
                    {
                        //修改符号
                        layerLengendClass.Symbol = symSelector.GetSymbolAt(0);
                    }
                    currentMap.Refresh();
                }
            }
            #endregion
        }

        /// <summary>
        /// Loads user-chosen files into the map of the TOC that opened the menu and zooms to the
        /// new layers; nothing happens if the menu Tag is unset.
        /// </summary>
        private void BtnLoadAdd_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                if (this.popMeLayer.Tag == null) return;
                var ofdFile = new FrmSelectData();
                ofdFile.CustomFilter = "所有文件|*.mdb;*.gdb;*.shp;*.tif;*.bmp;*.jpg;*.jpeg;*.png;*.img;*.svg";
                ofdFile.ShowAllFilterItem = false;
                if (ofdFile.ShowDialog() != DialogResult.OK) return;
                var curMap = (this.popMeLayer.Tag == this.axTOCControl1 ? axMapControl1 : axMapControl2);
                var layers = LoadData(curMap, ofdFile.FileNames);
                ZoomToLayers(curMap, layers);
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("加载数据异常 ", exception);
            }

        }

        /// <summary>
        /// Removes the layers picked by the last TOC click from the map belonging to the TOC that
        /// opened the menu.
        /// </summary>
        private void BtnRemoveLayer_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                if (this.popMeLayer.Tag == null) return;
                var curMap = (this.popMeLayer.Tag == this.axTOCControl1 ? axMapControl1 : axMapControl2);
                RemoveLayer(curMap, this.SelectLayers);
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("移除图层异常 ", exception);
            }
        }

        /// <summary>
        /// Zooms the menu's map to the layers picked by the last TOC click.
        /// </summary>
        private void BtnZoomToLayer_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                if (this.popMeLayer.Tag == null) return;
                var curMap = (this.popMeLayer.Tag == this.axTOCControl1 ? axMapControl1 : axMapControl2);
                ZoomToLayers(curMap, this.SelectLayers);
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("缩放至图层异常 ", exception);
            }
        }
        #endregion
             
        #region 地图操作
        /// <summary>
        /// Shows a crosshair while a collection mode is active and, when IsEnabledSnap is false,
        /// prints the pointer's map coordinates.
        /// </summary>
        private void MapOnMouseMove(SnapTool sender, int x, int y, double mapX, double mapY)
        {
            if (MouseState == EnumMouseState.PlaneCollect || MouseState == EnumMouseState.HeightManualCollect)
            {
                sender.MapControl.MousePointer = esriControlsMousePointer.esriPointerCrosshair;
                this.splitContainerControl1.Panel2.Cursor = Cursors.Cross;
            }   
            // Projected maps print six decimals, others four: 500123.4567891 with N6 shows as
            // "500,123.456789".
            var format = (sender.MapControl.SpatialReference is IProjectedCoordinateSystem ? "N6" : "N4");
            if (!sender.IsEnabledSnap())
                this.labelCoordiante.Text = "当前坐标：" + mapX.ToString(format) + ", " + mapY.ToString(format);
        }

        /// <summary>
        /// Handles a left click while a drawing or collection mode is active; IsEnabledSnap must
        /// return true for the click to count.
        /// </summary>
        private void MapOnMouseDown(SnapTool sender, int button, int x, int y, double mapX, double mapY)
        {
            try
            {
                if (button == 1 && this.MouseState != EnumMouseState.Default && sender.IsEnabledSnap())
                {
                    if (MouseState == EnumMouseState.DrawCollectRange)
                    {
                        sender.MapControl.MousePointer = esriControlsMousePointer.esriPointerCrosshair;
                        IRubberBand rubberBand = new RubberPolygonClass();
                        // TrackNew lets the user draw a rubber-band polygon on the clicked map and
                        // returns it once finished; the mode is reset to Default before the range
                        // is passed on.
                        var rect = rubberBand.TrackNew(sender.MapControl.ActiveView.ScreenDisplay, null) as IPolygon;
                        MouseState = EnumMouseState.Default;
                        sender.MapControl.MousePointer = esriControlsMousePointer.esriPointerArrow;
                        this.FinishDrawCollectRange(rect);
                    }
                    else
                    {
                        // The value goes to the row that has focus.
                        var currentIndex = this.gridView.FocusedRowHandle;
                        if (MouseState == EnumMouseState.PlaneCollect)
                        {
                            // Coordinates inside longitude/latitude ranges keep full precision;
                            // larger values are rounded to four decimals, so mapX 500123.456789 is
                            // stored as 500123.4568 while 116.39123456 is kept.
                            CollectPlanePoint(sender.MapControl, currentIndex, mapX <= 180 && mapX >= -180 ? mapX : Math.Round(mapX, 4), mapY >= -90 && mapY <= 90 ? mapY : Math.Round(mapY, 4));
                        }
                        else if (MouseState == EnumMouseState.HeightManualCollect)
                        {
                            ManualCollectHeight(sender.MapControl, currentIndex, mapX, mapY);
                        }
                        // The collected row is refreshed and the results recomputed before focus
                        // moves.
                        this.RefreshRowAndCalculateResult(this.gridView.FocusedRowHandle);
                        var nextIndex = currentIndex + 1;
                        // Past the last row on a single map, the user may end collection, which
                        // calls EnabledSnapPoint(true) and leaves collect mode; in dual view
                        // nothing happens there.
                        if (nextIndex >= this.gridView.RowCount && this.splitContainerControl2.PanelVisibility != DevExpress.XtraEditors.SplitPanelVisibility.Both)
                        {
                            if (XtraMessageBoxEx.ShowQuestion("所有点已采集完成，是否结束采集？"))
                            {
                                this.EnabledSnapPoint(true);
                                this.StartCollectPoint(false);
                            }
                        }
                        else if (nextIndex < this.gridView.RowCount && this.splitContainerControl2.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both && cbxAutoAddChPt.Checked && sender.MapControl == this.axMapControl1)
                        {
                            // With both maps visible and cbxAutoAddChPt checked, a left-map click
                            // keeps focus on the row so the same point can then be collected on
                            // the right map.
                            return;
                        }
                        else if (nextIndex < this.gridView.RowCount && (this.splitContainerControl2.PanelVisibility != DevExpress.XtraEditors.SplitPanelVisibility.Both || (this.splitContainerControl2.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both && sender.MapControl == this.axMapControl2)))
                        {
                            // Focus moves on after a single-map click or a right-map click in dual
                            // view; a left-map click in dual view never advances.
                            this.MoveAndZoomToRow(nextIndex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("精度点采集异常 ", ex);
            }
        }

        /// <summary>
        /// Middle button pans; right-click during a collection mode skips the focused point.
        /// </summary>
        private void AxMapControl1_OnMouseDown(object sender, IMapControlEvents2_OnMouseDownEvent e)
        {
            var map = sender as AxMapControl;
            if (map == null) return;
            if(e.button ==4) map.Pan();
            //右击采集点位，不纠偏坐标并跳到下一个位置
            if (e.button == 2 && (this.MouseState == EnumMouseState.PlaneCollect || this.MouseState == EnumMouseState.HeightManualCollect))
            {
                // The row's enabled-point flag is set to false and no coordinates are stored.
                this.gridView.SetRowCellValue(this.gridView.FocusedRowHandle, this.gridView.Columns[AccuracyDataManager.EnabledPointColumn], false);
                // Advances under the same rule as a left click: single map, or the right map in
                // dual view.
                if (this.gridView.FocusedRowHandle + 1 < this.gridView.RowCount && (this.splitContainerControl2.PanelVisibility != DevExpress.XtraEditors.SplitPanelVisibility.Both || (this.splitContainerControl2.PanelVisibility == DevExpress.XtraEditors.SplitPanelVisibility.Both && map == this.axMapControl2)))
                {
                    this.MoveAndZoomToRow(this.gridView.FocusedRowHandle + 1);
                }
                else
                {
                    // Reached past the last row and for any right-click on the left map in dual
                    // view; answering yes ends collection only with a single map.
                    if (XtraMessageBoxEx.ShowQuestion("所有点已采集完成，是否结束采集？"))
                    {
                        if (this.splitContainerControl2.PanelVisibility != DevExpress.XtraEditors.SplitPanelVisibility.Both)
                        {
                            this.EnabledSnapPoint(true);
                            this.StartCollectPoint(false);
                        }
                    }
                }
            }
        }
        #endregion

    }
}
