/*
 * Grid editor for enumeration values, where each row carries an enum name in the "枚举值名称" column
 * plus that value's fields. LoadData fills one DataTable from the enum definitions and groups the
 * grid by enum name. The toolbar handlers then change that same table in place: add a row, delete
 * rows, show one enum as text, import txt or Excel files, and save. The handlers are attached only
 * when the control's Load event fires. The grid's DataSource is the state that all the handlers
 * share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.UI;
using DRAMELIO.Tool.FileSystemCheck.Entity;
using DRAMELIO.Tool.FileSystemCheck.Properties;
using DRAMELIO.Tool.FileSystemCheck.Tools;

namespace DRAMELIO.Tool.FileSystemCheck.UcEditors
{
    public class UcEnumValueEditor : XtraUserControl
    {
        /// <summary>
        /// Target of BtnSave_ItemClick, written to the "枚举值" table. LoadData reads from
        /// UcEditConfig.ConfigFile instead.
        /// </summary>
        private readonly string _configFile;
        private BarManager barManager1;
        private BarButtonItem btnAddEnumValue;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarButtonItem btnDeleteEnumValue;
        private BarButtonItem btnTxtEdit;
        private GridControl gridControl1;
        private GridView gridView1;
        private Bar bar1;
        private BarButtonItem btnImportEnumValue;
        private BarButtonItem btnSave;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The grid is loaded here, before Load fires. The button handlers are attached only in the
        /// Load handler.
        /// </summary>
        public UcEnumValueEditor(string configFile)
        {
            InitializeComponent();
            _configFile = configFile;
            LoadData(configFile);
            Load += UcEnumValueEditor_Load;
        }

        private void UcEnumValueEditor_Load(object sender, EventArgs e)
        {
            btnAddEnumValue.ItemClick += BtnAddEnumValue_ItemClick;

            btnDeleteEnumValue.ItemClick += BtnDeleteEnumValue_ItemClick;

            btnTxtEdit.ItemClick += BtnTxtEdit_ItemClick;

            btnImportEnumValue.ItemClick += BtnImportEnumValue_ItemClick;

            btnSave.ItemClick += BtnSave_ItemClick;
        }

        /// <summary>
        /// The grid is grouped by enum name, so the focused handle can be negative when a group row
        /// is focused. In that case it is mapped to a data row inside that group. The new row takes
        /// that row's enum name and is inserted at its data-source index, so it appears in the same
        /// group with its other fields empty.
        /// </summary>
        private void BtnAddEnumValue_ItemClick(object sender, ItemClickEventArgs e)
        {
            var dt = gridControl1.DataSource as DataTable;
            if (dt == null) return;
            int targetRowHandle = gridView1.FocusedRowHandle < 0
                ? gridView1.GetDataRowHandleByGroupRowHandle(gridView1.FocusedRowHandle)
                : gridView1.FocusedRowHandle;
            DataRow dr = dt.NewRow();
            dr["枚举值名称"] = gridView1.GetRowCellValue(targetRowHandle, "枚举值名称");
            dt.Rows.InsertAt(dr, gridView1.GetDataSourceRowIndex(targetRowHandle));
            gridControl1.DataSource = dt;
            gridControl1.RefreshDataSource();
        }

        /// <summary>
        /// Only the rows currently selected in the view are removed from the underlying table.
        /// </summary>
        private void BtnDeleteEnumValue_ItemClick(object sender, ItemClickEventArgs e)
        {
            gridView1.DeleteSelectedRows();
            gridView1.ClearSelection();
            gridControl1.RefreshDataSource();
        }

        /// <summary>
        /// 文本编辑
        /// </summary>
        private void BtnTxtEdit_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Same focused-row resolution as the add handler, so focusing a group header picks the
            // enum of a row in that group.
            var dt = gridControl1.DataSource as DataTable;
            if (dt == null) return;
            int targetRowHandle = gridView1.FocusedRowHandle < 0
                ? gridView1.GetDataRowHandleByGroupRowHandle(gridView1.FocusedRowHandle)
                : gridView1.FocusedRowHandle;
            object enumvalue = gridView1.GetRowCellValue(targetRowHandle, "枚举值名称");
            string result = "";
            //添加列名
            foreach (var column in dt.Columns)
            {
                // The header line joins every column name with commas, in table column order.
                result = string.IsNullOrWhiteSpace(result) ? ((DataColumn)column).ColumnName : result + "," + ((DataColumn)column).ColumnName;
            }
            foreach (DataRow dr in dt.Rows)
            {
                //是同一个枚举值
                if (!dr["枚举值名称"].Equals(enumvalue))
                {
                    continue;
                }
                // Each matching row is written as all its fields in column order. The line is
                // joined with commas and has no quoting, so a value that contains a comma shifts
                // the later fields when the text is read back.
                string value = string.Join(",", dr.ItemArray);
                result = result + "\r\n" + value;
            }
            TxtHelper.ShowTxT(result, AppInfo.LogDir);
        }

        /// <summary>
        /// Rows read from each chosen file are appended to the current table. Missing columns are
        /// added first, and every imported row is kept. Existing rows whose full content equals an
        /// imported row are gathered in drs. After all files are read, the user chooses whether to
        /// delete those older copies.
        /// </summary>
        private void BtnImportEnumValue_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                var opf = new OpenFileDialog() { Filter = "txt、Excel文档|*.txt;*.xls;*.xlsx", Multiselect = true };
                if (opf.ShowDialog() != DialogResult.OK) return;
                List<DataRow> drs;
                var ds = gridControl1.DataSource;
                DataTable dt = ds as DataTable;
                if (dt == null)
                {
                    dt = new DataTable();
                }
                drs = new List<DataRow>();
                foreach (var filePath in opf.FileNames)
                {
                    // Rebuilt for each file, so rows appended from earlier files in the same
                    // selection also count as existing rows.
                    Dictionary<string, List<DataRow>> enumValueDic = new Dictionary<string, List<DataRow>>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        string enumValueName = string.Format("{0}", dr["枚举值名称"]);
                        if (enumValueDic.ContainsKey(enumValueName))
                        {
                            enumValueDic[enumValueName].Add(dr);
                        }
                        else
                        {
                            enumValueDic.Add(enumValueName, new List<DataRow>() { dr });
                        }
                    }
                    // Only the exact lowercase ".txt" extension takes the text path. Anything
                    // else, including ".TXT", is read as Excel.
                    var nowDataTable = System.IO.Path.GetExtension(filePath).Equals(".txt") ? ImportEnumValueByTxt(filePath) : ImportEnumValueByExcel(filePath);
                    foreach (DataColumn column in nowDataTable.Columns)
                    {
                        if (dt.Columns.Contains(column.ColumnName)) continue;
                        dt.Columns.Add(column.ColumnName);
                    }
                    foreach (DataRow dr in nowDataTable.Rows)
                    {
                        List<DataRow> orginRows = enumValueDic.ContainsKey(string.Format("{0}", dr["枚举值名称"]))
                            ? enumValueDic[string.Format("{0}", dr["枚举值名称"])]
                            : new List<DataRow>();
                        //同一个枚举的所有值
                        var eqlist = orginRows;
                        string currentValue = string.Join(";", dr.ItemArray);
                        // Two rows match when all their fields, joined with ";" in column order,
                        // give identical text. Rows with the same enum name but any differing
                        // field are not counted.
                        var removeList = eqlist.FindAll(v => currentValue.Equals(string.Join(";", v.ItemArray)));
                        if (removeList.Count > 0)
                        {
                            drs.AddRange(removeList);
                        }
                        DataRow drNew = dt.NewRow();
                        foreach (DataColumn column in nowDataTable.Columns)
                        {
                            drNew[column.ColumnName] = dr[column.ColumnName];
                        }
                        dt.Rows.Add(drNew);
                    }
                }
                // No duplicates were found, so the appended rows are simply shown.
                if (drs.Count < 1)
                {
                    XtraMessageBoxEx.Show("枚举值导入成功！");
                    gridControl1.DataSource = dt;
                    gridControl1.RefreshDataSource();
                    return;
                }
                bool yesOrno =
                    XtraMessageBoxEx.ShowQuestion(string.Format("枚举值读取成功，共找到{0}个重复值，是否覆盖？", drs.Count));
                // Declining keeps the old and new copies side by side.
                if (!yesOrno)
                {
                    gridControl1.DataSource = dt;
                    gridControl1.RefreshDataSource();
                    return;
                }
                // Only the older rows collected from the existing table are deleted, so the
                // freshly imported versions remain.
                drs.ForEach(v => dt.Rows.Remove(v));

                gridControl1.DataSource = dt;
                gridControl1.RefreshDataSource();
            }
            catch (Exception ex)
            {

                XtraMessageBoxEx.ShowError("枚举值导入异常", ex);
            }
        }

        private void BtnSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The cast assumes the grid is bound to a DataTable, which LoadData and the import
                // handler always set.
                DataTable dt = (DataTable)gridControl1.DataSource;
                ExcelTool.SaveDataToTable(_configFile, "枚举值", dt, false);
                XtraMessageBoxEx.Show("枚举值已保存");
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowError("枚举值保存异常", ex);
            }
        }

        /// <summary>
        /// Flattens the per-enum tables into one wide table. The first column is "枚举值名称", followed
        /// by the union of all content columns in first-seen order. Each source row becomes one row
        /// tagged with its dictionary key. An enum lacking a column leaves that cell empty.
        /// </summary>
        private void LoadData(string configFile = null)
        {
            var enumValues = EnumValue.ReadEnumValue(UcEditConfig.ConfigFile, "枚举值", null);
            var dt = new DataTable();
            dt.Columns.Add("枚举值名称");
            foreach (var item in enumValues)
            {
                foreach (DataColumn column in item.Value.Content.Columns)
                {
                    if (dt.Columns.Contains(column.ColumnName)) continue;
                    dt.Columns.Add(column.ColumnName);
                }
            }

            //再将枚举值一行一行排列
            foreach (var item in enumValues)
            {
                foreach (DataRow dr in item.Value.Content.Rows)
                {
                    DataRow ndr = dt.NewRow();
                    ndr["枚举值名称"] = item.Key;
                    foreach (DataColumn c in item.Value.Content.Columns)
                    {
                        ndr[c.ColumnName] = dr[c.ColumnName];
                    }
                    dt.Rows.Add(ndr);
                }
            }

            gridControl1.DataSource = dt;
            gridControl1.RefreshDataSource();
            // Grouping by enum name is why the add and text handlers must cope with negative group
            // row handles.
            gridView1.Columns["枚举值名称"].Group();
        }

        /// <summary>
        /// Builds the table cell by cell from the callback, where rowIndex is treated as 1-based.
        /// For example, the first cell of row 1 arrives when Rows.Count is 0, so a new row is
        /// appended. The next cell of row 1 sees Count 1 ≥ 1 and fills Rows[0].
        /// </summary>
        private DataTable ImportEnumValueByExcel(string filePath)
        {
            var dt = new DataTable();
            ExcelTool.ReadExcelByRowIndex(filePath, null, (rowIndex, columnName, value) =>
            {
                if (!dt.Columns.Contains(columnName))
                {
                    dt.Columns.Add(columnName);
                }
                if (dt.Rows.Count >= rowIndex)
                {
                    dt.Rows[rowIndex - 1][columnName] = value;
                }
                else
                {
                    var dr1 = dt.NewRow();
                    dr1[columnName] = value;
                    dt.Rows.Add(dr1);
                }
            }, true);
            // The check runs after reading, so a file without the enum name column is fully parsed
            // before it is rejected.
            if (!dt.Columns.Contains("枚举值名称"))
            {
                throw new Exception("文件[" + filePath + "]格式错误，未包含列“枚举值名称”");
            }
            return dt;
        }

        private DataTable ImportEnumValueByTxt(string filePath)
        {
            var dt = new DataTable();
            string[] lines = System.IO.File.ReadAllLines(filePath);
            // An empty file gives a table with no columns and no rows, which the import loop adds
            // nothing from.
            if (lines.Length < 1) return new DataTable();
            // Headers may be separated by ASCII or full-width commas and semicolons. Empty header
            // cells are dropped.
            var headers = lines[0].Split(new string[] { ",", "，", ";", "；" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (!headers.Contains("枚举值名称"))
            {
                throw new Exception("文件[" + filePath + "]格式错误，未包含列“枚举值名称”");
            }
            var collumnDir = new Dictionary<int, string>();
            for (int i = 0; i < headers.Count; i++)
            {
                // For a repeated header name, only its first position is mapped, so values under a
                // later duplicate are ignored. For example, with headers "枚举值名称,值,值", the line
                // "A,1,2" gives 枚举值名称=A and 值=1.
                if (dt.Columns.Contains(headers[i])) continue;
                collumnDir.Add(i, headers[i]);
                dt.Columns.Add(headers[i]);
            }
            int k = 0;
            foreach (var line in lines)
            {
                if (k == 0)
                {
                    k++;
                    continue;
                }
                var dr = dt.NewRow();
                // Empty fields are kept here so positions still line up with the header indexes.
                // Extra fields beyond the mapped positions are skipped, and missing trailing
                // fields stay null.
                var values = line.Split(new string[] { ",", "，", ";", "；" }, StringSplitOptions.None).ToList();
                for (int i = 0; i < values.Count; i++)
                {
                    if (!collumnDir.ContainsKey(i)) continue;
                    dr[collumnDir[i]] = values[i];
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Releases the designer container, which owns the bar manager and its items.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar and grid. The five bar items use Ids 0 to 4, matching MaxItemId 5.
        /// The group panel is hidden, so the enum-name grouping set in LoadData cannot be dragged
        /// off by the user.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            barManager1 = new BarManager(components);
            bar1 = new Bar();
            btnAddEnumValue = new BarButtonItem();
            btnDeleteEnumValue = new BarButtonItem();
            btnTxtEdit = new BarButtonItem();
            btnImportEnumValue = new BarButtonItem();
            barDockControlTop = new BarDockControl();
            barDockControlBottom = new BarDockControl();
            barDockControlLeft = new BarDockControl();
            barDockControlRight = new BarDockControl();
            gridControl1 = new GridControl();
            gridView1 = new GridView();
            btnSave = new BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)barManager1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridControl1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).BeginInit();
            SuspendLayout();
            // 
            // barManager1
            // 
            barManager1.Bars.AddRange(new Bar[] { bar1 });
            barManager1.DockControls.Add(barDockControlTop);
            barManager1.DockControls.Add(barDockControlBottom);
            barManager1.DockControls.Add(barDockControlLeft);
            barManager1.DockControls.Add(barDockControlRight);
            barManager1.Form = this;
            barManager1.Items.AddRange(new BarItem[] { btnAddEnumValue, btnDeleteEnumValue, btnTxtEdit, btnImportEnumValue, btnSave });
            barManager1.MaxItemId = 5;
            // 
            // bar1
            // 
            bar1.BarName = "Custom 3";
            bar1.DockCol = 0;
            bar1.DockRow = 0;
            bar1.DockStyle = BarDockStyle.Top;
            bar1.LinksPersistInfo.AddRange(new LinkPersistInfo[]
            {
                new LinkPersistInfo(btnAddEnumValue),
                new LinkPersistInfo(btnDeleteEnumValue),
                new LinkPersistInfo(btnTxtEdit),
                new LinkPersistInfo(btnImportEnumValue),
                new LinkPersistInfo(btnSave)
            });
            bar1.OptionsBar.AllowQuickCustomization = false;
            bar1.OptionsBar.DrawDragBorder = false;
            bar1.Text = "Custom 3";
            // 
            // btnAddEnumValue
            // 
            btnAddEnumValue.Caption = "添加枚举值";
            btnAddEnumValue.Id = 0;
            btnAddEnumValue.ImageOptions.SvgImage = Resources.添加规则;
            btnAddEnumValue.Name = "btnAddEnumValue";
            btnAddEnumValue.PaintStyle = BarItemPaintStyle.CaptionGlyph;
            // 
            // btnDeleteEnumValue
            // 
            btnDeleteEnumValue.Caption = "删除枚举值";
            btnDeleteEnumValue.Id = 1;
            btnDeleteEnumValue.ImageOptions.SvgImage = Resources.删除文件;
            btnDeleteEnumValue.Name = "btnDeleteEnumValue";
            btnDeleteEnumValue.PaintStyle = BarItemPaintStyle.CaptionGlyph;
            // 
            // btnTxtEdit
            // 
            btnTxtEdit.Caption = "txt文档编辑";
            btnTxtEdit.Id = 2;
            btnTxtEdit.ImageOptions.SvgImage = Resources.枚举值编辑;
            btnTxtEdit.Name = "btnTxtEdit";
            btnTxtEdit.PaintStyle = BarItemPaintStyle.CaptionGlyph;
            // 
            // btnImportEnumValue
            // 
            btnImportEnumValue.Caption = "导入枚举值";
            btnImportEnumValue.Id = 3;
            btnImportEnumValue.ImageOptions.SvgImage = Resources.导入枚举值;
            btnImportEnumValue.Name = "btnImportEnumValue";
            btnImportEnumValue.PaintStyle = BarItemPaintStyle.CaptionGlyph;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = DockStyle.Top;
            barDockControlTop.Location = new System.Drawing.Point(0, 0);
            barDockControlTop.Manager = barManager1;
            barDockControlTop.Size = new System.Drawing.Size(813, 31);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = DockStyle.Bottom;
            barDockControlBottom.Location = new System.Drawing.Point(0, 602);
            barDockControlBottom.Manager = barManager1;
            barDockControlBottom.Size = new System.Drawing.Size(813, 0);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = DockStyle.Left;
            barDockControlLeft.Location = new System.Drawing.Point(0, 31);
            barDockControlLeft.Manager = barManager1;
            barDockControlLeft.Size = new System.Drawing.Size(0, 571);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = DockStyle.Right;
            barDockControlRight.Location = new System.Drawing.Point(813, 31);
            barDockControlRight.Manager = barManager1;
            barDockControlRight.Size = new System.Drawing.Size(0, 571);
            // 
            // gridControl1
            // 
            gridControl1.Dock = DockStyle.Fill;
            gridControl1.Location = new System.Drawing.Point(0, 31);
            gridControl1.MainView = gridView1;
            gridControl1.MenuManager = barManager1;
            gridControl1.Name = "gridControl1";
            gridControl1.Size = new System.Drawing.Size(813, 571);
            gridControl1.TabIndex = 4;
            gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView1 });
            // 
            // gridView1
            // 
            gridView1.GridControl = gridControl1;
            gridView1.Name = "gridView1";
            gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // btnSave
            // 
            btnSave.Caption = "保存枚举值";
            btnSave.Id = 4;
            btnSave.ImageOptions.SvgImage = Resources.文件保存;
            btnSave.Name = "btnSave";
            btnSave.PaintStyle = BarItemPaintStyle.CaptionGlyph;
            // 
            // UcEnumValueEditor
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(gridControl1);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            Name = "UcEnumValueEditor";
            Size = new System.Drawing.Size(813, 602);
            ((System.ComponentModel.ISupportInitialize)barManager1).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridControl1).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridView1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
