/*
 * Hosts a two-map workspace for checking the planar or height accuracy of surveyed check points
 * against loaded base data, with one grid of check points that is bound to a plane or height table
 * chosen once in the constructor. Base data is picked in a file dialog, expanded from folders into
 * individual datasets and loaded into the left or right map. Importing runs through a modal dialog
 * that calls back into ImportCollectPoints. That callback can assign sheet numbers from raster
 * layers, carry earlier collected values over to matching rows, draw each point and its label on
 * the left map and refresh the grid and the accuracy results. The settings dialog and the collect
 * button feed back into the same result refresh and mouse-state logic, and most interaction is
 * routed through the handlers wired in InitEvent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Navigation;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Frame.Base;
using DRAMELIO.Frame.Precision.Enum;
using DRAMELIO.Frame.Precision.Util;
using DRAMELIO.Frame.Utility;
using DRAMELIO.Frame.UI;
using DataTable = System.Data.DataTable;
using esriGeometryType = ESRI.ArcGIS.Geometry.esriGeometryType;

namespace DRAMELIO.Frame.Precision
{
    public partial class FrmPrecision : DevExpress.XtraBars.FluentDesignSystem.FluentDesignForm
    {
        /// <summary>
        /// Fixed at construction; picks the window title and the grid table layout, and decides
        /// whether imported rows also get graphic-point markers drawn.
        /// </summary>
        private readonly EnumPrecisionType _precisionType;
        /// <summary>
        /// Read by the collect button to decide whether collection is starting or stopping; the two
        /// collecting states are HeightManualCollect and PlaneCollect.
        /// </summary>
        private EnumMouseState MouseState;
        private List<ILayer> SelectLayers;
        private IElement _highlightPoint;

        /// <summary>
        /// Holds the most recent import dialog; each click of the import button replaces it with a
        /// new instance and hooks its range-drawing event again.
        /// </summary>
        private FrmImportPoint _frmImportPoint;

        private DevExpress.XtraBars.FluentDesignSystem.FluentDesignFormContainer fluentDesignFormContainer1;
        private DevExpress.XtraBars.Navigation.AccordionControl accordionControl1;
        private DevExpress.XtraBars.FluentDesignSystem.FluentDesignFormControl fluentDesignFormControl1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem btnOpenMxd;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.Docking.DockManager dockManager1;
        private DevExpress.XtraBars.Navigation.AccordionControlElement btnAddData;
        private DevExpress.XtraBars.Navigation.AccordionControlElement btnImportPoint;
        private DevExpress.XtraBars.Navigation.AccordionControlElement btnCollect;
        private DevExpress.XtraBars.Navigation.AccordionControlElement btnExportReport;
        private DevExpress.XtraBars.Docking.DockPanel dockPanel1;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel1_Container;
        private DevExpress.XtraBars.Docking.DockPanel dockPanel2;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel2_Container;
        private DevExpress.XtraBars.Docking2010.DocumentManager documentManager1;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView tabbedView1;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.DocumentGroup documentGroup1;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.Document document1;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.DocumentGroup documentGroup2;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.Document document2;
        private DevExpress.XtraBars.Navigation.AccordionControlElement btnSetting;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private ESRI.ArcGIS.Controls.AxTOCControl axTOCControl1;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraBars.BarButtonItem btnMoveView;
        private DevExpress.XtraBars.BarButtonItem btnZoomIn;
        private DevExpress.XtraBars.BarButtonItem btnZoomOut;
        private DevExpress.XtraBars.BarButtonItem btnFullView;
        private DevExpress.XtraBars.BarEditItem barEditItem1;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox1;
        private DevExpress.XtraBars.BarEditItem btnStopPlaneCollect;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox2;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private DevExpress.XtraBars.BarButtonItem btnRemoveLayer;
        private DevExpress.XtraBars.BarButtonItem btnZoomToLayer;
        private DevExpress.XtraBars.BarButtonItem btnLoadAdd;
        private DevExpress.XtraBars.PopupMenu popMeLayer;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarHeaderItem barHeaderItem1;
        private DevExpress.XtraBars.BarHeaderItem barHeaderItem2;
        private DevExpress.XtraBars.BarStaticItem txtGrossErrorCount;
        private DevExpress.XtraBars.BarHeaderItem barHeaderItem3;
        private DevExpress.XtraBars.BarStaticItem txtAllowMeanSquareError;
        private DevExpress.XtraBars.BarHeaderItem barHeaderItem4;
        private DevExpress.XtraBars.BarStaticItem txtMeanSquareError;
        private DevExpress.XtraBars.BarHeaderItem barHeaderItem5;
        private DevExpress.XtraBars.BarStaticItem txtGrossErrorRate;
        private DevExpress.XtraBars.BarHeaderItem barHeaderItem6;
        private DevExpress.XtraBars.BarStaticItem txtScore;
        private DevExpress.XtraBars.BarButtonItem btnIdentity;
        private DevExpress.XtraBars.BarButtonItem btnMeasure;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.LabelControl labelCoordiante;
        private DevExpress.XtraEditors.LabelControl labDataIndex;
        private DevExpress.XtraBars.BarButtonItem btnAddFile;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem btnSkipPlaneCollect;
        private DevExpress.XtraBars.BarEditItem editScaleRatio;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraBars.BarStaticItem txtPointCount;
        private DevExpress.XtraBars.BarEditItem comboxCurrentSheetNum;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraBars.BarButtonItem btnRefreshSheet;
        /// <summary>
        /// Left map: it is the TOC's buddy, the default target for loaded data, and the map that
        /// imported points are drawn on and raster layers are read from.
        /// </summary>
        private ESRI.ArcGIS.Controls.AxMapControl axMapControl1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl2;
        /// <summary>
        /// Right map, used for loading base data only when both split panels are visible and the
        /// user does not choose the left map.
        /// </summary>
        private ESRI.ArcGIS.Controls.AxMapControl axMapControl2;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage pageMap1;
        private DevExpress.XtraTab.XtraTabPage pageMap2;
        private ESRI.ArcGIS.Controls.AxTOCControl axTOCControl2;
        private DevExpress.XtraBars.BarCheckItem cbxMapLinkage;
        private DevExpress.XtraBars.BarCheckItem cbxAutoAddChPt;

        //标记当前实例是否是来自联动
        private bool _isMapSyncing = false;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the form for one precision type; every later branch on plane versus height reads
        /// the value stored here.
        /// </summary>
        public FrmPrecision(EnumPrecisionType enumPrecisionType)
        {
            // Must run first, because every following line touches designer-created controls.
            InitializeComponent();
            _precisionType = enumPrecisionType;
            this.Text = _precisionType == EnumPrecisionType.Plane ? "平面精度统计" : "高程精度统计";

            // Formats the allowed error with two decimals, so a setting of 0.5 shows as "±0.50".
            txtAllowMeanSquareError.Caption = "±" + AccuracySettingManager.AllowMeanSquareError.ToString("N2");

            // The table's columns define the grid's columns, so this choice also sets what the
            // column-width step below acts on.
            gridControl1.DataSource = _precisionType == EnumPrecisionType.Plane
                ? AccuracyDataManager.CreatePlaneDataTable()
                : AccuracyDataManager.CreateHeightDataTable();

            gridControl1.RefreshDataSource();

            // Makes the TOC list and manage the layers of axMapControl1 only; the right map's TOC
            // is not linked here.
            axTOCControl1.SetBuddyControl(axMapControl1);

            // Handlers are attached after the data source is set, so grid events raised by that
            // initial binding are not handled; calling this method again would attach every
            // handler a second time.
            InitEvent();


            //设置precision序号列宽度
            if (gridView.Columns.Count > 0)
            {
                // Pins the first column, the sequence number column, to exactly 80 pixels; the
                // count check avoids an index error when the bound table has no columns.
                gridView.Columns[0].Width = 80;
                gridView.Columns[0].MinWidth = 80;
                gridView.Columns[0].MaxWidth = 80;
            }
        }

        /// <summary>
        /// 事件初始化
        /// </summary>
        private void InitEvent()
        {
            // Accordion elements raise Click, while toolbar items below raise ItemClick, so the
            // two groups use different event signatures.
            btnAddData.Click += BtnAddData_Click;
            btnImportPoint.Click += BtnImportPoint_Click;
            btnSetting.Click += BtnSetting_Click;
            btnCollect.Click += BtnCollect_Click;
            btnExportReport.Click += BtnExportReport_Click;

            btnOpenMxd.ItemClick += BtnOpenMxd_ItemClick;
            btnMoveView.ItemClick += BtnMoveView_ItemClick;
            btnZoomIn.ItemClick += BtnZoomIn_ItemClick;
            btnZoomOut.ItemClick += BtnZoomOut_ItemClick;
            btnFullView.ItemClick += BtnFullView_ItemClick;
            btnIdentity.ItemClick += BtnIdentity_ItemClick;
            btnMeasure.ItemClick += BtnMeasure_ItemClick;
            btnAddFile.ItemClick += BtnAddFile_ItemClick;

            // Scale-ratio edits and the map-linkage check box are handled on value change, not on
            // click.
            editScaleRatio.EditValueChanged += EditScaleRatio_EditValueChanged;
            cbxMapLinkage.CheckedChanged += CbkMapLinkage_CheckedChanged;

            // The layer context menu items act on the layer picked through TOC mouse-down.
            axTOCControl1.OnMouseDown += AxTOCControl1_OnMouseDown;
            btnLoadAdd.ItemClick += BtnLoadAdd_ItemClick;
            btnRemoveLayer.ItemClick += BtnRemoveLayer_ItemClick;
            btnZoomToLayer.ItemClick += BtnZoomToLayer_ItemClick;

            // Mouse moves, clicks and extent changes are handled only for the left map.
            axMapControl1.OnMouseMove += AxMapControl1_OnMouseMove;
            axMapControl1.OnMouseDown += AxMapControl1_OnMouseDown;
            axMapControl1.OnExtentUpdated += AxMapControl1_OnExtentUpdated;
            gridView.RowClick += GridView_RowClick;
            gridView.CellValueChanged += GridView_CellValueChanged;
            gridView.CustomDrawFooter += GridView_CustomDrawFooter;
            gridView.RowCellStyle += GridView_RowCellStyle;
            gridView.FocusedRowChanged += GridView_FocusedRowChanged;
            gridView.CustomColumnDisplayText += GridView_CustomColumnDisplayText;
            gridView.RowCountChanged += GridView_RowCountChanged;
            gridView.RowCellClick += GridView_RowCellClick;
            comboxCurrentSheetNum.EditValueChanged += ComboxCurrentSheetNun_EditValueChanged;
            btnRefreshSheet.ItemClick += BtnRefreshSheet_ItemClick;

            this.KeyDown += FrmPrecision_KeyDown;
        }

        #region 加载影像

        /// <summary>
        /// Loads base data into one of the two maps; any exception is reported in a fatal message
        /// box instead of propagating.
        /// </summary>
        private void BtnAddData_Click(object sender, EventArgs e)
        {
            try
            {
                var map = axMapControl1;
                // The target question appears only when both maps are visible; OK picks the left
                // map, and any other answer, including cancel, picks the right map.
                if (splitContainerControl2.PanelVisibility == SplitPanelVisibility.Both)
                {
                    var dr = XtraMessageBoxEx.ShowQuestionSelect1("是否加载到左侧地图？", "右侧地图");
                    map = dr == DialogResult.OK ? axMapControl1 : axMapControl2;
                }

                LoadBaseMap(map);
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("加载数据异常 ", exception);
            }
        }

        /// <summary>
        /// 加载底图
        /// </summary>
        private void LoadBaseMap(AxMapControl axMapControl, string dialogTitle = "请选择加载的底图")
        {
            // The dialog shows a folder filter, so the selection may contain folders as well as
            // files; the vector filter limits files to gdb, mdb, shp and dwg.
            Tools.FrmSelectData frmFileSelectDialog = new Tools.FrmSelectData();
            frmFileSelectDialog.ShowAllFilterItem = false;
            frmFileSelectDialog.ShowFolderFilterItem = true;
            frmFileSelectDialog.VectordataFilter = "矢量数据|*.gdb;*.mdb;*.shp;*.dwg";

            // A blank title keeps the dialog's own caption.
            if (!string.IsNullOrWhiteSpace(dialogTitle)) frmFileSelectDialog.Text = dialogTitle;

            // Cancelling loads nothing and leaves both maps unchanged.
            if (frmFileSelectDialog.ShowDialog() != DialogResult.OK) return;

            // Gathers every extension from the raster and vector filters; this list is used only
            // to pick files out of selected folders.
            List<string> extensions = frmFileSelectDialog.ParseFilter(frmFileSelectDialog.RasterDataFilter).Values.SelectMany(v => v).ToList();
            extensions.AddRange(frmFileSelectDialog.ParseFilter(frmFileSelectDialog.VectordataFilter).Values.SelectMany(v => v).ToList());

            List<string> list = new List<string>();
            List<string> gridFiles = new List<string>();

            // A single selection that the dialog recognises as grid data is loaded as one dataset,
            // without scanning inside it.
            if (frmFileSelectDialog.FileNames.Count == 1 && frmFileSelectDialog.IsGridData(frmFileSelectDialog.FileName, ref gridFiles))
            {
                list.AddRange(frmFileSelectDialog.FileNames);
            }
            else if (frmFileSelectDialog.FileNames.Count == 1 && frmFileSelectDialog.FileName.Equals(".gdb", StringComparison.OrdinalIgnoreCase))
            {
                list.AddRange(frmFileSelectDialog.FileNames);
            }
            else
            {
                // Each selected path is kept when it is a file or a .gdb folder; other folders are
                // searched recursively.
                foreach (string str in frmFileSelectDialog.FileNames)
                {
                    if (File.Exists(str))
                    {
                        list.Add(str);
                    }
                    else if (Directory.Exists(str) && Path.GetExtension(str).Equals(".gdb", StringComparison.OrdinalIgnoreCase))
                    {
                        list.Add(str);
                    }
                    else if (Directory.Exists(str))
                    {
                        // For example, a folder holding roads.shp and a sub-folder x.gdb yields
                        // roads.shp from this file scan and x.gdb from the directory scan below;
                        // files whose extension is in no filter are ignored.
                        IEnumerable<string> enumerable1 = Directory.EnumerateFiles(str, "*.*", SearchOption.AllDirectories).Where(v => extensions.FindIndex(ex => ex.Equals(Path.GetExtension(v), StringComparison.OrdinalIgnoreCase)) > -1);
                        if (enumerable1.Count() > 0) list.AddRange(enumerable1);
                        IEnumerable<string> enumerable2 = Directory.EnumerateDirectories(str, "*.gdb", SearchOption.AllDirectories);
                        if (enumerable2.Count() > 0) list.AddRange(enumerable2);

                        // Grid datasets are folders, so every sub-folder at any depth is tested
                        // with the dialog's grid check.
                        IEnumerable<string> enumerable3 = Directory.EnumerateDirectories(str, "*", SearchOption.AllDirectories);
                        List<string> list2 = enumerable3.ToList().FindAll(v => frmFileSelectDialog.IsGridData(v, ref gridFiles));
                        if (list2.Count() > 0) list.AddRange(list2);
                    }
                }
            }

            // Layers are loaded first and the view then zooms to the layers just added.
            List<ILayer> layers = LoadData(axMapControl, list);
            ZoomToLayers(axMapControl, layers);
        }

        #endregion

        #region 导入精度点

        /// <summary>
        /// Opens a new modal import dialog that receives the precision type, ImportCollectPoints as
        /// its result callback, and the grid's Tag cast to a DataTable; a Tag that is not a
        /// DataTable makes the cast throw, and the exception is reported as fatal.
        /// </summary>
        private void BtnImportPoint_Click(object sender, EventArgs e)
        {
            try
            {
                _frmImportPoint = new FrmImportPoint(_precisionType, ImportCollectPoints, (DataTable)gridControl1.Tag);
                _frmImportPoint.Owner = this;
                // Lets the import dialog ask this form to start drawing a collection range on the
                // map.
                _frmImportPoint.StartDrawRangeEvent += StartDrawCollectRange;
                _frmImportPoint.ShowDialog();
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("导入精度点异常 ", exception);
            }
        }

        /// <summary>
        /// 导入采集点
        /// </summary>
        private void ImportCollectPoints(DataTable data, DataTable sourceData, bool importNewData)
        {
            //分幅方式为层分幅时，影像加载完才可以导入
            if (AccuracyDataManager.SheetMethod == EnumSheetMethod.ByLayer)
            {
                // Only raster layers of the left map take part in layer-based sheet assignment;
                // any other layer type is skipped.
                List<ILayer> list = new List<ILayer>();
                for (int i = 0; i < axMapControl1.LayerCount; i++)
                {
                    if (!(axMapControl1.get_Layer(i) is IRasterLayer))
                    {
                        continue;
                    }
                    list.Add(axMapControl1.get_Layer(i));
                }

                // Passed by ref, so the refresh may replace the table that the rest of this method
                // works on.
                RefreshSheetInfoByLayer(ref data, list);
                // The sheet selector and its refresh button are shown only for layer-based sheets
                // and hidden for every other method.
                comboxCurrentSheetNum.Visibility = BarItemVisibility.Always;
                btnRefreshSheet.Visibility = BarItemVisibility.Always;
            }
            else
            {
                comboxCurrentSheetNum.Visibility = BarItemVisibility.Never;
                btnRefreshSheet.Visibility = BarItemVisibility.Never;
            }

            //清空图上精度点
            ClearElement();


            // The table currently bound to the grid; it supplies earlier collected values that can
            // be carried over.
            DataTable excitedData = (DataTable)gridControl1.DataSource;
            //如果允许保留已有数据，则将已有数据的已获取值和图形元素更新到数据中检查点号一致的数据上
            if (!importNewData && excitedData != null && excitedData.Rows.Count > 0)
            {
                // Runs only when existing data is kept and the bound table has rows. A new row
                // matches an old one when the point number and both check coordinates are equal.
                foreach (DataRow row in data.Rows)
                {
                    string checkPointNum = $@"{row[AccuracyDataManager.PointNumColumn]}";
                    // Single quotes in the point number are doubled for the filter syntax, so O'1
                    // becomes 'O''1'; the coordinates are compared as quoted text taken from the
                    // new row.
                    DataRow[] removeRow = excitedData.Select(AccuracyDataManager.PointNumColumn + " = '"
                        + checkPointNum.Replace("'", "''") + "' and "
                        + $@"{AccuracyDataManager.CheckPointXCoordinateColumn} = '{row[AccuracyDataManager.CheckPointXCoordinateColumn]}' and "
                        + $@"{AccuracyDataManager.CheckPointYCoordinateColumn} = '{row[AccuracyDataManager.CheckPointYCoordinateColumn]}'"
                        );
                    if (removeRow.Length < 1) continue;
                    foreach (DataRow oldRow in removeRow)
                    {
                        foreach (DataColumn column in excitedData.Columns)
                        {
                            // Copies every column except the point number, the check X, Y and H
                            // coordinates, the sheet number and the two element columns. Collected
                            // values therefore move to the new row, while identity and sheet come
                            // from the import. Old elements are not copied because they were
                            // cleared above and are redrawn below.
                            if (!(!column.ColumnName.Equals(AccuracyDataManager.PointNumColumn) &&
                                !column.ColumnName.Equals(
                                    AccuracyDataManager.CheckPointXCoordinateColumn) &&
                                !column.ColumnName.Equals(
                                    AccuracyDataManager.CheckPointYCoordinateColumn) &&
                                !column.ColumnName.Equals(
                                    AccuracyDataManager.CheckPointHCoordinateColumn) &&
                                !column.ColumnName.Equals(
                                    AccuracyDataManager.SheetNumColumn) &&
                                !column.ColumnName.Equals(
                                    AccuracyDataManager.CheckPointElementColumn) &&
                                !column.ColumnName.Equals(
                                    AccuracyDataManager.GraphicPointElementColumn))) continue;
                            // Each old column name must also exist in the new table, or this
                            // indexer throws; with several matching old rows, the last one's
                            // values remain.
                            row[column.ColumnName] = oldRow[column.ColumnName];
                        }
                    }
                }
            }

            //绘制精度点
            for (int i = 0; i < data.Rows.Count; i++)
            {
                // Check coordinates must parse as numbers under the current culture; a blank or
                // non-numeric value throws and ends the import.
                double x = double.Parse($@"{data.Rows[i][AccuracyDataManager.CheckPointXCoordinateColumn]}");
                double y = double.Parse($@"{data.Rows[i][AccuracyDataManager.CheckPointYCoordinateColumn]}");
                string no = $@"{data.Rows[i][AccuracyDataManager.PointNumColumn]}";


                //绘制检查点
                List<IElement> elements = new List<IElement>();
                // A marker and a label carrying the point number are drawn with the same color and
                // size, and the pair is kept in the row so they can be cleared or restyled later.
                elements.Add(DrawPoint(axMapControl1, x, y, AccuracySettingManager.CheckPointColor,
                AccuracySettingManager.CheckPointSize));
                elements.Add(DrawText(axMapControl1, x, y, no, AccuracySettingManager.CheckPointColor,
                AccuracySettingManager.CheckPointSize));
                data.Rows[i][AccuracyDataManager.CheckPointElementColumn] = elements;

                // Height checks have no graphic point, so their rows get only the check-point
                // pair.
                if (_precisionType != EnumPrecisionType.Plane) continue;

                // A value that fails to parse leaves 0, so an empty graphic coordinate is skipped
                // by the next test, as is any zero or negative coordinate.
                double.TryParse($@"{data.Rows[i][AccuracyDataManager.GraphicPointXCoordinateColumn]}", out var x2);
                double.TryParse($@"{data.Rows[i][AccuracyDataManager.GraphicPointYCoordinateColumn]}", out var y2);
                if (x2 <= 0 || y2 <= 0) continue;

                //绘制待测点
                List<IElement> elements2 = new List<IElement>();
                // The graphic point uses its own color and size but the same label text as its
                // check point, so both markers show the same number.
                elements2.Add(DrawPoint(axMapControl1, x2, y2, AccuracySettingManager.GraphicPointColor,
                AccuracySettingManager.GraphicPointSize));
                elements2.Add(DrawText(axMapControl1, x2, y2, no, AccuracySettingManager.GraphicPointColor,
                AccuracySettingManager.GraphicPointSize));
                data.Rows[i][AccuracyDataManager.GraphicPointElementColumn] = elements2;
            }

            //刷新数据
            RefreshGridData(data
                , true,
                sourceData);

            // Results are recomputed after the grid holds the new rows, so they reflect the merged
            // and redrawn data.
            RefreshCalculateResult(null);

            // Resets the position label to the first point; for 25 rows it reads "当前点数1 / 总点数25".
            labDataIndex.Text = $@"当前点数1 / 总点数{data.Rows.Count}";
            // Selects the first sheet entry; the combo must hold at least one item here, or the
            // index throws.
            comboxCurrentSheetNum.EditValue = repositoryItemComboBox1.Items[0];
        }

        #endregion

        #region 设置

        private void BtnSetting_Click(object sender, EventArgs e)
        {
            try
            {
                // A new settings dialog is opened each time; point-style changes go to
                // ModifyPointStyle.
                FrmSetting frmSetting = new FrmSetting();
                frmSetting.ModifyPointStyleEvent += ModifyPointStyle;
                // Changing precision parameters recomputes the statistics in the same way as after
                // an import.
                frmSetting.ModifyPrecisionParamCallbackEvent += () =>
                {
                    RefreshCalculateResult(null);
                };
                frmSetting.ShowDialog();
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("打开设置异常 ", exception);
            }
        }

        #endregion

        #region 开始采集

        private void BtnCollect_Click(object sender, EventArgs e)
        {
            try
            {
                // The argument is true only when the mouse state is neither HeightManualCollect
                // nor PlaneCollect, so a click while one of those states is active passes false;
                // exceptions are reported in a fatal message box.
                StartCollectPoint(MouseState != EnumMouseState.HeightManualCollect &&
                                  MouseState != EnumMouseState.PlaneCollect);
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowFatal("开始采集异常 ", exception);
            }
        }

        #endregion


    }
}
