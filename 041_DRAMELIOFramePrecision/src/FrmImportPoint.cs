/*
 * Loads check points from an Excel sheet or a shapefile (toolbar buttons or drag and drop) into a
 * grid, lets the user map columns to point number, X, Y and height, and hands the mapped rows back
 * through ImportDataEvent. Each load goes through UpdateSelectColumnNames, which guesses the
 * mapping, and then UpdataDataSource, which rebinds the grid. The range button hides the form and
 * raises StartDrawRangeEvent; UpdateCollectRange later takes the drawn polygon, sets the
 * ImportPointColumn flag per row and sorts flagged rows first. Save keeps rows with positive X and
 * Y and a set flag, builds the target table and closes the form.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Base.Import;
using DRAMELIO.Frame.GeoData;
using DRAMELIO.Frame.Precision.Enum;
using DRAMELIO.Frame.Precision.Properties;
using DRAMELIO.Frame.Precision.Util;
using DRAMELIO.Frame.UI;
using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.Utils;
using ESRI.ArcGIS.Geodatabase;
using Aspose.Cells;

namespace DRAMELIO.Frame.Precision
{
    public partial class FrmImportPoint : XtraForm
    {
        /// <summary>
        /// Receives the mapped result table, the filtered copy of the grid table (carrying the
        /// chosen column names in ExtendedProperties), and whether a file was loaded through a
        /// toolbar button in this form.
        /// </summary>
        public delegate void ImportData(DataTable dataTable, DataTable sourceData, bool importNewData);

        /// <summary>
        /// Raised with no arguments after the form hides itself; UpdateCollectRange is the public
        /// entry that takes the drawn polygon and shows the form again.
        /// </summary>
        public delegate void StartDrawRange();

        /// <summary>
        /// Assigned from the constructor argument and invoked only by BtnSave_ItemClick.
        /// </summary>
        public FrmImportPoint.ImportData ImportDataEvent;

        /// <summary>
        /// Nothing in this form assigns it; if it stays null the range button only hides the form.
        /// </summary>
        public FrmImportPoint.StartDrawRange StartDrawRangeEvent;

        /// <summary>
        ///  采集范围，多边形。
        /// </summary>
        public Polygon _collectRange;

        /// <summary>
        /// Set true when the range button hides the form and back to false at the start of every
        /// UpdateCollectRange call; this form only writes it.
        /// </summary>
        public bool DrawCollectRange { get; set; } = false;

        /// <summary>
        /// Name of the bool column added to loaded tables: true rows are saved, false rows are
        /// drawn grey and skipped. Static, so every form instance shares the name.
        /// </summary>
        public static string ImportPointColumn { get; set; } = "导入点";

        /// <summary>
        /// Only the two import buttons set this to true; drag and drop leaves it as is, so a form
        /// reopened with lastData and saved unchanged reports false.
        /// </summary>
        public bool _importNewData = false;

        /// <summary>
        /// enumPrecisionType only decides whether the height editor is shown, and that visibility
        /// later chooses the height or plane table on save.
        /// </summary>
        public FrmImportPoint(EnumPrecisionType enumPrecisionType, ImportData importDataEvent, DataTable lastData = null)
        {
            this.InitializeComponent();
            this.StartPosition = FormStartPosition.CenterParent;
            this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            //如果是平面，隐藏高度
            this.btnEditHeight.Visibility = enumPrecisionType == EnumPrecisionType.Plane ? DevExpress.XtraBars.BarItemVisibility.Never : DevExpress.XtraBars.BarItemVisibility.Always;
            this.ImportDataEvent = importDataEvent;
            //加载最后一次选择的数据
            if (lastData != null)
            {
                // Column names of the previous source table feed the same guessing and combo
                // filling as a fresh import.
                List<string> columns = new List<string>();
                for (int i = 0; i < lastData.Columns.Count; i++)
                {
                    columns.Add(lastData.Columns[i].ColumnName);
                }
                //最后一次选择的字段，更新到控件
                this.UpdateSelectColumnNames(columns);
                // Column names saved by BtnSave in ExtendedProperties are put back into the
                // editors after the column lists are filled, so they replace the guessed names,
                // and before the table is rebound.
                this.btnEditPointNum.EditValue = lastData.ExtendedProperties[AccuracyDataManager.PointNumColumn];
                this.btnEditX.EditValue = lastData.ExtendedProperties[AccuracyDataManager.CheckPointXCoordinateColumn];
                this.btnEditY.EditValue = lastData.ExtendedProperties[AccuracyDataManager.CheckPointYCoordinateColumn];
                this.btnEditHeight.EditValue = lastData.ExtendedProperties[AccuracyDataManager.CheckPointHCoordinateColumn];

                //表格重新赋值
                this.UpdataDataSource(lastData);
            }
            // Wired after the last data is put back, so filling the editors here does not run the
            // column handlers (UpdateCollectRange) on a form that has no owner yet.
            this.InitEvent();
        }

        /// <summary>
        /// Called once, at the end of the constructor; calling it again would attach every handler
        /// twice.
        /// </summary>
        private void InitEvent()
        {
            this.Load += this.FrmImportPoint_Load;

            this.btnImportShp.ItemClick += this.BtnImportShp_ItemClick;
            this.btnImportExcel.ItemClick += this.BtnImportExcel_ItemClick;
            this.btnSave.ItemClick += this.BtnSave_ItemClick;
            this.btnSelectRange.ItemClick += this.BtnSelectRange_ItemClick;

            // Only X and Y changes rerun the range test, because only those two columns feed the
            // point-in-polygon check.
            this.comboBoxX.SelectedValueChanged += this.ComboBoxX_SelectedValueChanged;
            this.comboBoxY.SelectedValueChanged += this.ComboBoxY_SelectedValueChanged;
            this.gridViewPanel.CustomDrawCell += this.GridViewPanel_CustomDrawCell;
            this.gridViewPanel.RowCellClick += this.GridViewPanel_RowCellClick;
            // Updates the shared sheet method at once; BtnSave writes the same value again from
            // the current check state.
            this.checkSheetByLayer.CheckedChanged += this.CheckSheetByLayer_CheckedChanged;
        }

        /// <summary>
        /// Drop support is set up on Load; the DragEnter handler loads the dropped file as soon as
        /// it enters the grid.
        /// </summary>
        private void FrmImportPoint_Load(object sender, EventArgs e)
        {
            FileDropHandlerManager.SetControl(this.gridControl1);
            this.gridControl1.DragEnter += this.FrmImportPoint_DragEnter;
        }

        private void BtnImportExcel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            WaitDialogForm wait = null;
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog { Filter = "excel|*.xls;*.xlsx" };
                // Cancelling returns before the flag is set, so the earlier grid content and flag
                // stay.
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                    return;

                _importNewData = true;

                // The wait dialog is closed on both the success and the exception path.
                wait = new WaitDialogForm("请稍后...", "正在导入数据", new System.Drawing.Size(160, 40));
                Workbook workbook = new Workbook(openFileDialog.FileName);
                // Only the first worksheet is read.
                Worksheet sheet = workbook?.Worksheets[0];
                // Exports from cell (0,0); MaxDataRow and MaxDataColumn are zero based, so adding
                // 1 gives counts, and true takes the first row as column names. Data in A1:D11
                // gives MaxDataRow 10 and MaxDataColumn 3, so 4 columns and 10 data rows. Every
                // value comes out as a string, which is why save parses X and Y.
                DataTable dataTable = sheet.Cells.ExportDataTableAsString(0, 0, sheet.Cells.MaxDataRow + 1, sheet.Cells.MaxDataColumn + 1, true);
                List<string> allColumns = new List<string>();
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    allColumns.Add(dataTable.Columns[i].Caption);
                }

                //如果Excel一个表头没有，则默认取第一行数据
                if (dataTable.Rows.Count > 0 && allColumns.Count < 1)
                {
                    for (int i = 0; i < dataTable.Columns.Count; i++)
                    {
                        allColumns.Add($"{dataTable.Rows[0][i]}");
                    }
                }

                // Filling the combos before rebinding means the guessed names are set before the
                // grid shows the new table.
                this.UpdateSelectColumnNames(allColumns);

                // A flag column already present in the file is reused. DefaultValue covers rows
                // added later; the loop is needed because a default does not apply to rows that
                // already exist.
                if (!dataTable.Columns.Contains(ImportPointColumn)) dataTable.Columns.Add(ImportPointColumn, typeof(bool));
                dataTable.Columns[ImportPointColumn].DefaultValue = true;
                foreach (DataRow row in dataTable.Rows)
                {
                    row[ImportPointColumn] = true;
                }

                this.UpdataDataSource(dataTable);

                wait?.Close();
            }
            catch (Exception ex)
            {
                wait?.Close();
                // A repeated header name raises an exception whose localized message is matched
                // here, so the user gets a plain hint instead of the fatal dialog.
                if (ex.Message.Contains("列已属于"))
                {
                    XtraMessageBoxEx.Show("Excel表列名(第一行)不能重复。");
                    return;
                }
                XtraMessageBoxEx.ShowFatal("excel导入异常 ", ex);
            }
        }

        private void BtnImportShp_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            WaitDialogForm wait = null;
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog { Filter = "shp|*.shp" };
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                    return;

                _importNewData = true;

                wait = new WaitDialogForm("请稍后...", "正在导入数据", new System.Drawing.Size(160, 40));
                // The feature class is opened from the chosen path and its attribute table read
                // into a DataTable by the GeoData helpers.
                IFeatureClass featureClass = OpenData.OpenFeatureClass(openFileDialog.FileName);
                DataTable dataTable = QueryData.GetDataTable(featureClass, (string)null, true);
                List<string> allColumns = new List<string>();
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    allColumns.Add(dataTable.Columns[i].ColumnName);
                }
                this.UpdateSelectColumnNames(allColumns);

                if (!dataTable.Columns.Contains(ImportPointColumn)) dataTable.Columns.Add(ImportPointColumn, typeof(bool));
                dataTable.Columns[ImportPointColumn].DefaultValue = true;
                foreach (DataRow row in dataTable.Rows)
                {
                    row[ImportPointColumn] = true;
                }

                this.UpdataDataSource(dataTable);

                wait?.Close();

                // The COM feature class is released once its rows have been copied into the
                // DataTable.
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureClass);
            }
            catch (Exception ex)
            {
                wait?.Close();
                XtraMessageBoxEx.ShowFatal("shp导入异常 ", ex);
            }
        }

        private void BtnSave_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Working on a copy keeps row deletions and the ExtendedProperties below off the
                // table bound to the grid.
                DataTable currentData = (this.gridControl1.DataSource as DataTable).Copy();
                // IndexOf gives -1 for a name not in the table; indexing a row with -1 throws, and
                // the catch then shows the save error.
                int pointNumIndex = currentData.Columns.IndexOf($"{this.btnEditPointNum.EditValue}");
                int xIndex = currentData.Columns.IndexOf($"{this.btnEditX.EditValue}");
                int yIndex = currentData.Columns.IndexOf($"{this.btnEditY.EditValue}");
                int heightIndex = currentData.Columns.IndexOf($"{this.btnEditHeight.EditValue}");
                //筛选XY正常值
                List<DataRow> deleteRows = new List<DataRow>();
                // A row stays only when X and Y both parse to numbers above zero; a failed parse
                // leaves 0, so X "3512345.6" with an empty Y is removed. Rows are collected first
                // because removing while enumerating would break the foreach.
                foreach (DataRow row in currentData.Rows)
                {
                    //赋值
                    double.TryParse($"{row[xIndex]}", out double x);
                    double.TryParse($"{row[yIndex]}", out double y);
                    if (x > 0 && y > 0)
                        continue;
                    deleteRows.Add(row);
                }
                //删除XY异常值
                deleteRows.ForEach(v => currentData.Rows.Remove(v));

                // Height is visible exactly when the constructor got a type other than Plane.
                DataTable dataTable = this.btnEditHeight.Visibility == DevExpress.XtraBars.BarItemVisibility.Always ?
                    AccuracyDataManager.CreateHeightDataTable() :
                    AccuracyDataManager.CreatePlaneDataTable();
                for (int i = 0; i < currentData.Rows.Count; i++)
                {
                    DataRow dataRow = dataTable.NewRow();
                    // Unchecked rows are skipped; a table without the flag column exports every
                    // remaining row. The cast needs a non-null bool in each cell.
                    if (currentData.Columns.Contains(ImportPointColumn) && !(bool)currentData.Rows[i][ImportPointColumn])
                        continue;

                    // Values are copied as they stand into the columns of the table
                    // AccuracyDataManager created.
                    dataRow[AccuracyDataManager.PointNumColumn] = currentData.Rows[i][pointNumIndex];
                    dataRow[AccuracyDataManager.CheckPointXCoordinateColumn] = currentData.Rows[i][xIndex];
                    dataRow[AccuracyDataManager.CheckPointYCoordinateColumn] = currentData.Rows[i][yIndex];
                    if (this.btnEditHeight.Visibility == DevExpress.XtraBars.BarItemVisibility.Always)
                    {
                        dataRow[AccuracyDataManager.CheckPointHCoordinateColumn] = currentData.Rows[i][heightIndex];
                    }
                    dataTable.Rows.Add(dataRow);
                }
                //最后一次选择的列名称
                currentData.ExtendedProperties[AccuracyDataManager.PointNumColumn] = $"{this.btnEditPointNum.EditValue}";
                currentData.ExtendedProperties[AccuracyDataManager.CheckPointXCoordinateColumn] = $"{this.btnEditX.EditValue}";
                currentData.ExtendedProperties[AccuracyDataManager.CheckPointYCoordinateColumn] = $"{this.btnEditY.EditValue}";
                currentData.ExtendedProperties[AccuracyDataManager.CheckPointHCoordinateColumn] = $"{this.btnEditHeight.EditValue}";

                AccuracyDataManager.SheetMethod = this.checkSheetByLayer.Checked ? EnumSheetMethod.RefM : EnumSheetMethod.XYM;

                // currentData goes back as the source table; passing it as lastData to a new form
                // restores the four column choices from its ExtendedProperties.
                this.ImportDataEvent?.Invoke(dataTable, currentData, _importNewData);
                this.Close();
                this.Dispose();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("保存异常 ", ex);
            }
        }

        /// <summary>
        /// Checks that a table is loaded and that the chosen X and Y columns exist, then hides the
        /// form for drawing.
        /// </summary>
        private void BtnSelectRange_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            //先检查数据集
            if (this.gridViewPanel.RowCount < 1)
            {
                XtraMessageBoxEx.Show("请先导入检测点文件，再确定采集范围！");
                return;
            }
            string columnX = $"{this.btnEditX.EditValue}";
            string columnY = $"{this.btnEditY.EditValue}";

            // The RowCount check above ensures a table is bound, so the cast is not null here.
            if (!(this.gridControl1.DataSource as DataTable).Columns.Contains(columnX))
            {
                XtraMessageBoxEx.Show($"导入数据不包含列：{columnX}！");
                return;
            }

            if (!(this.gridControl1.DataSource as DataTable).Columns.Contains(columnY))
            {
                XtraMessageBoxEx.Show($"导入数据不包含列：{columnY}！");
                return;
            }

            // The form stays hidden until UpdateCollectRange makes it visible again.
            this.Visible = false;
            this.DrawCollectRange = true;
            this.StartDrawRangeEvent?.Invoke();
        }

        #region

        /// <summary>
        /// 此方法用于更新采集范围。
        /// </summary>
        /// <param name="collectRange"></param>
        public void UpdateCollectRange(Polygon collectRange = null)
        {
            #region 窗体定位

            // Centres the form on its Owner, which must be set. Owner at (100,50) sized 1200x800
            // with this 1191x454 form gives (100+600-595, 50+400-227) = (105,223); integer
            // division drops the half pixel.
            System.Drawing.Point point = this.Owner.Location;
            point = new System.Drawing.Point(point.X + this.Owner.Size.Width / 2 - this.Size.Width / 2, point.Y + this.Owner.Size.Height / 2 - this.Height / 2);
            this.Location = point;

            #endregion

            this.DrawCollectRange = false;

            DataTable currentData = this.gridControl1.DataSource as DataTable;

            if (currentData == null)
            {
                //当前没有数据集，则说明是取消画图
                this.Visible = true;
                return;
            }

            string columnX = $"{this.btnEditX.EditValue}";
            string columnY = $"{this.btnEditY.EditValue}";

            // A null argument keeps the previous polygon, so the X and Y combo handlers rerun the
            // test against the last drawn range.
            this._collectRange = collectRange ?? _collectRange;

            // Without a range or with a missing X or Y column the flags are left untouched and the
            // form is just shown again.
            if (_collectRange == null || !currentData.Columns.Contains(columnX) || !currentData.Columns.Contains(columnY))
            {
                this.Visible = true;
                return;
            }
            //给每个行赋值
            // A new flag column starts true on every row, as the button imports do, so rows whose
            // coordinates do not parse keep a flag the sort below can compare.
            if (!currentData.Columns.Contains(ImportPointColumn)) currentData.Columns.Add(new DataColumn(ImportPointColumn, typeof(bool)) { DefaultValue = true });
            // Rows whose X or Y does not parse are skipped and keep their previous flag.
            for (int i = 0; i < currentData.Rows.Count; i++)
            {
                //赋值
                if (!double.TryParse($"{currentData.Rows[i][columnX]}", out double x)) continue;
                if (!double.TryParse($"{currentData.Rows[i][columnY]}", out double y)) continue;
                //范围内为true，否则false
                currentData.Rows[i][ImportPointColumn] = _collectRange.Contains(new Point(new Coordinate(x, y)));
            }

            //排序，将true放前面，重新赋值数据集
            var data = currentData.Clone();
            // Sorting descending on the boxed bool puts true rows first; OrderByDescending is
            // stable, so file order is kept inside each group. CopyToDataTable builds a new table
            // that replaces the bound one.
            data = currentData.Rows.Cast<DataRow>().OrderByDescending(r => r[ImportPointColumn]).CopyToDataTable();
            this.gridControl1.DataSource = data;
            this.gridViewPanel.RefreshData();

            this.Visible = true;
        }

        /// <summary>
        /// Both combo handlers go through UpdateCollectRange, which only rechecks rows when a range
        /// has been drawn.
        /// </summary>
        private void ComboBoxY_SelectedValueChanged(object sender, EventArgs e)
        {
            this.UpdateCollectRange();
        }

        private void ComboBoxX_SelectedValueChanged(object sender, EventArgs e)
        {
            this.UpdateCollectRange();
        }

        /// <summary>
        /// Greys unchecked rows. GetDataSourceRowIndex maps the view's row handle to the table row,
        /// so grid sorting or filtering still reads the right flag.
        /// </summary>
        private void GridViewPanel_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            DataTable data = this.gridControl1.DataSource as DataTable;
            if (data == null || !data.Columns.Contains(ImportPointColumn))
                return;

            e.Appearance.ForeColor = (bool)data.Rows[this.gridViewPanel.GetDataSourceRowIndex(e.RowHandle)][ImportPointColumn] ?
                e.Appearance.ForeColor :
                System.Drawing.Color.LightGray;
        }

        private void FrmImportPoint_DragEnter(object sender, DragEventArgs e)
        {
            // Only the first dropped file is used.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (files.Length < 1)
            {
                return;
            }
            if (!File.Exists(files[0]))
            {
                return;
            }

            string file = files[0];
            //只接受excle 和shp文件
            if (!file.EndsWith(".shp", StringComparison.OrdinalIgnoreCase) && !file.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) && !file.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
            {
                XtraMessageBoxEx.ShowError("暂不支持导入“" + Path.GetExtension(file) + "”格式的数据！", true);
                return;
            }
            // This path adds no flag column, so cells are not greyed and save exports every valid
            // row; it also leaves _importNewData unchanged.
            WaitDialogForm wait = new WaitDialogForm("请稍后...", "正在导入数据", new System.Drawing.Size(160, 40));

            List<string> allColumns = new List<string>();
            DataTable dataTable = null;
            if (file.EndsWith(".shp", StringComparison.OrdinalIgnoreCase))
            {
                var featureClass = DRAMELIO.Frame.GeoData.OpenData.OpenFeatureClass(file);
                dataTable = QueryData.GetDataTable(featureClass, (string)null, true);
                allColumns = new List<string>();
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    allColumns.Add(dataTable.Columns[i].ColumnName);
                }
            }
            else
            {
                Workbook workbook = new Workbook(file);
                Worksheet sheet = workbook?.Worksheets[0];
                dataTable = sheet.Cells.ExportDataTableAsString(0, 0, sheet.Cells.MaxDataRow + 1, sheet.Cells.MaxDataColumn + 1, true);
                allColumns = new List<string>();
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    allColumns.Add(dataTable.Columns[i].Caption);
                }

                if (dataTable.Rows.Count > 0 && allColumns.Count < 1)
                {
                    for (int i = 0; i < dataTable.Columns.Count; i++)
                    {
                        allColumns.Add($"{dataTable.Rows[0][i]}");
                    }
                }
            }

            // Same order as the button imports: combos and guessed names first, then the grid
            // rebinding.
            this.UpdateSelectColumnNames(allColumns);
            this.UpdataDataSource(dataTable);

            wait?.Close();
        }

        /// <summary>
        /// Clicking a cell in the flag column sets every selected row to the opposite of the
        /// focused row's value: focused true with three rows selected makes all three false. A
        /// value that does not parse counts as false, so it becomes true.
        /// </summary>
        private void GridViewPanel_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            if (!e.Column.FieldName.Equals(ImportPointColumn))
                return;

            //当前选择的行
            int[] selectedRows = this.gridViewPanel.GetSelectedRows();
            if (selectedRows.Length < 1)
                return;

            bool.TryParse($"{this.gridViewPanel.GetFocusedValue()}", out bool checkValue);
            checkValue = !checkValue;
            // BeginUpdate and EndUpdate batch the writes into one repaint.
            this.gridViewPanel.BeginUpdate();
            foreach (int index in selectedRows)
            {
                this.gridViewPanel.SetRowCellValue(index, e.Column, checkValue);
            }
            this.gridViewPanel.EndUpdate();
        }

        /// <summary>
        /// RefM when checked, XYM otherwise; the value lives in AccuracyDataManager, not in this
        /// form.
        /// </summary>
        private void CheckSheetByLayer_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            AccuracyDataManager.SheetMethod = this.checkSheetByLayer.Checked ? EnumSheetMethod.RefM : EnumSheetMethod.XYM;
        }

        #endregion 窗体事件。

        #region 数据操作

        /// <summary>
        /// 更新下拉列表选项。
        /// </summary>
        /// <param name="columns"></param>
        private void UpdateSelectColumnNames(List<string> columns)
        {
            // The first column is the fallback for every role that finds no match, so X, Y or
            // height may default to the point number column; an empty list gives "".
            string pointNumDefaultColumn = columns.Count > 0 ? columns[0] : "";

            //点号
            this.comboBoxPointNum.Items.Clear();
            this.comboBoxPointNum.Items.AddRange(columns);
            // Names are trimmed before comparing; only "id" ignores case, and the first match in
            // column order wins.
            string pointNumColumn = columns.Find(v => v.Trim().Equals("点号") || v.Trim().Equals("点名") ||
            v.Trim().Equals("序号") || v.Trim().Equals("编号") || v.Trim().Equals("索引") || v.Trim().Equals("id", StringComparison.OrdinalIgnoreCase));
            this.btnEditPointNum.EditValue = string.IsNullOrWhiteSpace(pointNumColumn) ? pointNumDefaultColumn : pointNumColumn;

            //X坐标
            this.comboBoxX.Items.Clear();
            this.comboBoxX.Items.AddRange(columns);
            // A priority chain: a later alias is tried only when every earlier one is missing.
            // With columns "X" and "检测点X坐标", the second wins although "X" comes first. Latitude
            // aliases map to X and longitude to Y.
            string xColumn = columns.Find(v => v.Trim().Equals("检测点X坐标", StringComparison.OrdinalIgnoreCase));
            xColumn = string.IsNullOrWhiteSpace(xColumn) ? columns.Find(v => v.Trim().Equals("检测点东坐标")) : xColumn;
            xColumn = string.IsNullOrWhiteSpace(xColumn) ? columns.Find(v => v.Trim().Equals("东坐标")) : xColumn;
            xColumn = string.IsNullOrWhiteSpace(xColumn) ? columns.Find(v => v.Trim().Equals("检测点X", StringComparison.OrdinalIgnoreCase)) : xColumn;
            xColumn = string.IsNullOrWhiteSpace(xColumn) ? columns.Find(v => v.Trim().Equals("latitude", StringComparison.OrdinalIgnoreCase)) : xColumn;
            xColumn = string.IsNullOrWhiteSpace(xColumn) ? columns.Find(v => v.Trim().Equals("Lat", StringComparison.OrdinalIgnoreCase)) : xColumn;
            xColumn = string.IsNullOrWhiteSpace(xColumn) ? columns.Find(v => v.Trim().Equals("X坐标", StringComparison.OrdinalIgnoreCase)) : xColumn;
            xColumn = string.IsNullOrWhiteSpace(xColumn) ? columns.Find(v => v.Trim().Equals("X", StringComparison.OrdinalIgnoreCase)) : xColumn;

            this.btnEditX.EditValue = string.IsNullOrWhiteSpace(xColumn) ? pointNumDefaultColumn : xColumn;

            //Y坐标
            this.comboBoxY.Items.Clear();
            this.comboBoxY.Items.AddRange(columns);
            string yColumn = columns.Find(v => v.Trim().Equals("检测点Y坐标", StringComparison.OrdinalIgnoreCase));
            yColumn = string.IsNullOrWhiteSpace(yColumn) ? columns.Find(v => v.Trim().Equals("检测点北坐标")) : yColumn;
            yColumn = string.IsNullOrWhiteSpace(yColumn) ? columns.Find(v => v.Trim().Equals("北坐标")) : yColumn;
            yColumn = string.IsNullOrWhiteSpace(yColumn) ? columns.Find(v => v.Trim().Equals("检测点Y", StringComparison.OrdinalIgnoreCase)) : yColumn;
            yColumn = string.IsNullOrWhiteSpace(yColumn) ? columns.Find(v => v.Trim().Equals("longitude", StringComparison.OrdinalIgnoreCase)) : yColumn;
            yColumn = string.IsNullOrWhiteSpace(yColumn) ? columns.Find(v => v.Trim().Equals("Lng", StringComparison.OrdinalIgnoreCase)) : yColumn;
            yColumn = string.IsNullOrWhiteSpace(yColumn) ? columns.Find(v => v.Trim().Equals("Y坐标", StringComparison.OrdinalIgnoreCase)) : yColumn;
            yColumn = string.IsNullOrWhiteSpace(yColumn) ? columns.Find(v => v.Trim().Equals("Y", StringComparison.OrdinalIgnoreCase)) : yColumn;

            this.btnEditY.EditValue = string.IsNullOrWhiteSpace(yColumn) ? pointNumDefaultColumn : yColumn;

            //高程
            this.comboBoxHeight.Items.Clear();
            this.comboBoxHeight.Items.AddRange(columns);
            // Same chain for height; the shown Z aliases are tried last.
            string hColumn = columns.Find(v => v.Trim().Equals("检测点高程值"));
            hColumn = string.IsNullOrWhiteSpace(hColumn) ? columns.Find(v => v.Trim().Equals("检测点H", StringComparison.OrdinalIgnoreCase)) : hColumn;
            hColumn = string.IsNullOrWhiteSpace(hColumn) ? columns.Find(v => v.Trim().Equals("高程值")) : hColumn;
            hColumn = string.IsNullOrWhiteSpace(hColumn) ? columns.Find(v => v.Trim().Equals("高程")) : hColumn;
            hColumn = string.IsNullOrWhiteSpace(hColumn) ? columns.Find(v => v.Trim().Equals("H坐标", StringComparison.OrdinalIgnoreCase)) : hColumn;
            hColumn = string.IsNullOrWhiteSpace(hColumn) ? columns.Find(v => v.Trim().Equals("H", StringComparison.OrdinalIgnoreCase)) : hColumn;
            hColumn = string.IsNullOrWhiteSpace(hColumn) ? columns.Find(v => v.Trim().Equals("检测点Z", StringComparison.OrdinalIgnoreCase)) : hColumn;
            hColumn = string.IsNullOrWhiteSpace(hColumn) ? columns.Find(v => v.Trim().Equals("Z坐标", StringComparison.OrdinalIgnoreCase)) : hColumn;
            hColumn = string.IsNullOrWhiteSpace(hColumn) ? columns.Find(v => v.Trim().Equals("Z", StringComparison.OrdinalIgnoreCase)) : hColumn;

            this.btnEditHeight.EditValue = string.IsNullOrWhiteSpace(hColumn) ? pointNumDefaultColumn : hColumn;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="data"></param>
        private void UpdataDataSource(DataTable data)
        {
            //清空列，不然重复导入，会多出几类
            this.gridViewPanel.Columns.Clear();

            //此行代码去除再次导入时，没有值的，而不删除
            this.gridControl1.DataSource = null;
            // Setting null first forces the grid to rebuild its columns, even when the same table
            // object is bound again.
            this.gridControl1.DataSource = data;
            this.gridControl1.RefreshDataSource();
        }

        #endregion
    }
}
