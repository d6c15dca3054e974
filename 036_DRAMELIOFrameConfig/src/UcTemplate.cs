/*
 * Shows the template files registered in the dictionary store as tiles and lets the user import,
 * rename, replace, edit, delete, locate and export them. RefreshData is the one load path: it
 * queries the manager for records in the template category, gives each an icon, a group and a
 * file-existence state, and binds the list to the grid. The actions that change the store reload
 * the grid through it. Import and replace both go through InsertTemplate, which copies the source
 * into AppInfo.TemplateDir and then inserts or updates the record depending on whether it already
 * has an Id. Selection changes set which toolbar buttons are enabled, and right clicks choose
 * between the item menu and the import menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Import;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Tools;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility.Helper;
using DevExpress.XtraGrid.Views.WinExplorer;
using DevExpress.Data;
using DRAMELIO.Frame.Base.Enum;
using DevExpress.XtraGrid.Views.WinExplorer.ViewInfo;
using DevExpress.Utils;

namespace DRAMELIO.Frame.Config
{
    public partial class UcTemplate : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Handlers are attached after InitializeComponent because the bar items, view and tooltip
        /// controller they hook only exist once the designer code has built them.
        /// </summary>
        public UcTemplate()
        {
            InitializeComponent();
            BindPic();
            this.Load += UcTemplate_Load;
            btnImport.ItemClick += BtnImport_ItemClick;
            btnDelete.ItemClick += BtnDelete_ItemClick;
            btnModifyName.ItemClick += BtnModifyName_ItemClick;
            btnModifyValue.ItemClick += BtnModifyValue_ItemClick;
            btnEditValue.ItemClick += BtnEditValue_ItemClick;
            btnOpenData.ItemClick += BtnOpenData_ItemClick;
            btnExport.ItemClick += BtnExport_ItemClick;
            winExplorerView1.CellValueChanged += GridView1_CellValueChanged;
            winExplorerView1.ItemClick += winExplorerView1_ItemClick;
            winExplorerView1.MouseUp += WinExplorerView1_MouseUp;
            winExplorerView1.SelectionChanged += WinExplorerView1_SelectionChanged;
            toolTipController1.GetActiveObjectInfo += ToolTipController1_GetActiveObjectInfo;
            winExplorerView1.CustomDrawItem += WinExplorerView1_CustomDrawItem;
            // The designer turns editing off for Category and Content, so this leaves Name as the
            // column that ShowEditor in BtnModifyName_ItemClick can edit inline.
            winExplorerView1.Columns["Name"].OptionsColumn.AllowEdit = true;
        }

        /// <summary>
        /// Supplies a tooltip holding the full path of the template under the mouse, but only when
        /// no other tooltip info is set yet and the request comes from the grid.
        /// </summary>
        private void ToolTipController1_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            if (e.Info == null && e.SelectedControl == this.gridControl1)
            {
                WinExplorerView view = this.gridControl1.FocusedView as WinExplorerView;
                // Hit-tests the mouse position. Empty space between tiles gives InItem false, so
                // no tooltip is shown there.
                WinExplorerViewHitInfo info = view.CalcHitInfo(e.ControlMousePosition);
                if (info.InItem)
                {
                    // The row key is cast straight to CheckDictionary, which matches the list type
                    // that RefreshData binds. The tooltip text is the template folder joined with
                    // the stored file name.
                    e.Info = new ToolTipControlInfo("1", Path.Combine(AppInfo.TemplateDir, ((CheckDictionary)info.ItemInfo.Row.RowKey).Content));
                }
            }
        }
        /// <summary>
        /// Colours each tile from the FileState value that RefreshData computed. When a file is
        /// missing from the template folder, its name is drawn in red.
        /// </summary>
        private void WinExplorerView1_CustomDrawItem(object sender, WinExplorerViewCustomDrawItemEventArgs e)
        {
            EnumFileState state;
            //获取行的值
            object obj = winExplorerView1.GetRowCellValue(e.RowHandle, "FileState"); 
            // A row whose FileState is not an EnumFileState keeps the default look, because the
            // method returns before any colour is set.
            if (obj is EnumFileState)
            {
                state = (EnumFileState)obj;
            }
            else return;
            //指定不同编辑禁用状态下文本颜色
            e.AppearanceDescription.ForeColor = Color.Gray;
            // Black is set explicitly on every draw before the red check, so a tile whose file
            // reappears is drawn black again rather than keeping red.
            e.AppearanceText.ForeColor = Color.Black;
            //动态设置文本颜色
            if (state == EnumFileState.No)
            {
                e.AppearanceText.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Sets the toolbar icons in code. btnExport and btnEditValue get their SVG images from the
        /// designer resources instead.
        /// </summary>
        private void BindPic()
        {
            btnImport.ImageOptions.Image = Config.Properties.Resources.导入;
            btnModifyName.ImageOptions.Image = Config.Properties.Resources.配置_编辑名称1;
            btnModifyValue.ImageOptions.Image = Config.Properties.Resources.配置_编辑内容1;
            btnDelete.ImageOptions.Image = Config.Properties.Resources.配置_删除1;
            btnOpenData.ImageOptions.Image = Config.Properties.Resources.配置_打开位置1;
        }

        /// <summary>
        /// 模板初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcTemplate_Load(object sender, System.EventArgs e)
        {
            try
            {
                RefreshData();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("初始化模板文件异常", ex);
            }
        }

        /// <summary>
        /// 选择模板变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinExplorerView1_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            // Example: with 3 tiles selected, delete and export are enabled while open,
            // modify-data and rename are disabled, because those act on a single template.
            int num = winExplorerView1.SelectedRowsCount;
            if (num == 0)
            {
                btnDelete.Enabled = false;
                btnOpenData.Enabled = false;
                btnModifyValue.Enabled = false;
                btnModifyName.Enabled = false;
                btnExport.Enabled = false;
            }
            else
            {
                btnDelete.Enabled = true;
                btnExport.Enabled = true;
                if (num == 1)
                {
                    btnOpenData.Enabled = true;
                    btnModifyValue.Enabled = true;
                    btnModifyName.Enabled = true;
                }
                else
                {
                    btnOpenData.Enabled = false;
                    btnModifyValue.Enabled = false;
                    btnModifyName.Enabled = false;
                }
            }
        }

        /// <summary>
        /// 刷新模板
        /// </summary>
        private void RefreshData(CheckDictionary focusedCheckDictionary = null)
        {
            // Each call builds a new manager and reloads the template records from the store, so
            // the grid always shows stored values and not edits held in memory.
            DictionaryManager templateManager = new DictionaryManager();
            var templates = templateManager.GetList(s => s.Category.Equals("模板文件"));
            foreach (var item in templates)
            {
                // Extensions are matched as exact, case-sensitive strings. A record with Format
                // ".XLSX" falls through to the default icon and group.
                switch (item.Format)
                {
                    case ".gdb":
                    case ".mdb":
                        item.Image = Properties.Resources.文件_mdb_48;
                        item.GroupName = "地理数据库";
                        break;
                    case ".xls":
                    case ".xlsx":
                        item.Image = Properties.Resources.文件_xls_48;
                        item.GroupName = "表格文件";
                        break;
                    case ".xml":
                        item.Image = Properties.Resources.文件_xml_48;
                        item.GroupName = "参数文件";
                        break;
                    case ".json":
                        item.Image = Properties.Resources.文件_json_48;
                        item.GroupName = "参数";
                        break;
                    case ".prj":
                        item.Image = Properties.Resources.文件_prj_48;
                        item.GroupName = "配置";
                        break;
                    default:
                        item.Image = Properties.Resources.文件_other_48;
                        item.GroupName = "其他";
                        break;
                }
                // FileState is what WinExplorerView1_CustomDrawItem reads to decide whether a tile
                // name turns red.
                item.FileState = (AppInfo.TemplateDir + "\\" + item.Content).IsExist() ? EnumFileState.Yes : EnumFileState.No;
            }

            // The list object itself is bound. BtnImport_ItemClick later casts DataSource back to
            // List<CheckDictionary>, so binding another collection type would break that cast.
            gridControl1.DataSource = templates;
            this.winExplorerView1.RefreshData();
            // Removes focus from all items after the reload, so no tile stays focused from before.
            winExplorerView1.FocusInvalidRow();
        }

        /// <summary>
        /// 右键设置菜单可用性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winExplorerView1_ItemClick(object sender, WinExplorerViewItemClickEventArgs e)
        {
            // Only right clicks on an item open the item menu. Left clicks are left to the view's
            // own selection handling.
            if (e.MouseInfo.Button != MouseButtons.Right) return;
            string format = winExplorerView1.GetRowCellValue(e.ItemInfo.Row.RowHandle, "Format") as string;
            if (format == null) return;
            // The edit entry is shown only for the formats BtnEditValue_ItemClick can handle.
            // Example: a ".mdb" tile gets the menu without "编辑数据".
            if (format == ".json" || format == ".xlsx" || format == ".xls")
            {
                btnEditValue.Visibility = BarItemVisibility.Always;
            }
            else
            {
                btnEditValue.Visibility = BarItemVisibility.Never;
            }
            popupMenu1.ShowPopup(MousePosition);
        }

        /// <summary>
        /// Right-releasing with nothing selected shows the menu that holds only the import button.
        /// </summary>
        private void WinExplorerView1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            if (winExplorerView1.SelectedRowsCount < 1)
            {
                popupMenu2.ShowPopup(MousePosition);
            }
        }

        /// <summary>
        /// 导入模板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnImport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // The bound list serves only for the duplicate check. New records reach the grid
                // through RefreshData after the loop, not by being added to this list.
                List<CheckDictionary> templates = (List<CheckDictionary>)gridControl1.DataSource ?? new List<CheckDictionary>();
                var frmDataSource = new FrmSelectData();
                if (frmDataSource.ShowDialog() == DialogResult.OK)
                {
                    foreach (string file in frmDataSource.FileNames)
                    {
                        // A path is kept when it is an existing file or when it ends in ".gdb",
                        // since a geodatabase is a folder and File.Exists is false for folders.
                        if (!File.Exists(file) && !file.EndsWith(".gdb")) continue;
                        string fileName = System.IO.Path.GetFileNameWithoutExtension(file);
                        //模板已存在
                        var exit = templates.Find(s => string.Equals(s.Content, Path.GetFileName(file), StringComparison.CurrentCultureIgnoreCase));
                        if (exit != null)
                        {
                            //提示是否需要替换模板
                            if (!XtraMessageBoxEx.ShowQuestion("模板文件[" + exit.Name + "]已存在,是否替换模板?"))
                            {
                                continue;
                            }
                            else
                            {
                                // The existing record already has an Id, so InsertTemplate updates
                                // it in place and the user's display name is kept.
                                InsertTemplate(exit, file);
                            }
                        }
                        //模板不存在
                        else
                        {
                            // A fresh record has no Id, which makes InsertTemplate assign a GUID
                            // and Insert it.
                            exit = new CheckDictionary();
                            InsertTemplate(exit, file);
                        }
                    }
                    // Reloads once after the whole batch. If the dialog is cancelled, nothing is
                    // reloaded.
                    RefreshData();
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("导入模板文件异常", ex);
            }
        }
        /// <summary>
        /// 添加新模板
        /// </summary>
        /// <param name="checkDictionary"></param>
        /// <param name="fileName"></param>

        private void InsertTemplate(CheckDictionary checkDictionary, string fileName)
        {
            // Creating the folder first lets the later copy succeed on first use, when the
            // template folder does not exist yet.
            if (!Directory.Exists(AppInfo.TemplateDir))
            {
                Directory.CreateDirectory(AppInfo.TemplateDir);
            }
            // The target path is the template folder string with the bare file name appended, with
            // no separator added here.
            string templatePath = AppInfo.TemplateDir + Path.GetFileName(fileName);
            //复制地理数据库
            if (templatePath.EndsWith(".gdb"))
            {
                // Copying is skipped when the source already is the target. Deleting the target
                // first would otherwise remove the very file or folder about to be copied.
                if (fileName != templatePath)
                {
                    templatePath.Delete();
                    // A geodatabase is copied as a whole folder, and any old copy of it is deleted
                    // first.
                    FileHelper.CopyDirectory(fileName, templatePath);
                }
            }
            //复制其它文件
            else
            {
                if (fileName != templatePath)
                {
                    templatePath.Delete();
                    File.Copy(fileName, templatePath, true);
                }
            }
            //══获取文件信息写入字典表
            //类别
            checkDictionary.Category = "模板文件";
            //格式
            checkDictionary.Format = Path.GetExtension(fileName);
            //内容
            checkDictionary.Content = Path.GetFileName(fileName);
            // Example: importing "D:\in\roads.xlsx" as a new record gives Format ".xlsx", Content
            // "roads.xlsx", Name "roads" and a 32-character hex Id, since format "N" drops the
            // hyphens.
            DictionaryManager manager = new DictionaryManager();
            // The Id decides insert versus update. Name is set only on insert, so replacing a
            // template's file keeps the name the user gave it.
            if (string.IsNullOrWhiteSpace(checkDictionary.Id))
            {
                checkDictionary.Id = Guid.NewGuid().ToString("N");
                checkDictionary.Name = System.IO.Path.GetFileNameWithoutExtension(fileName);
                // The log line is written only when the manager reports success. A false result is
                // ignored without any message.
                if (manager.Insert(checkDictionary))
                {
                    LogHelper.Info("导入模板文件[" + checkDictionary.Content + "]", "Info");
                }
            }
            else
            {
                if (manager.Update(checkDictionary))
                {
                    LogHelper.Info("更新了模板文件[" + checkDictionary.Content + "]", "Info");
                }
            }
        }

        /// <summary>
        /// 修改模板名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnModifyName_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Opens the inline editor on the focused item. The edited value is saved in
            // GridView1_CellValueChanged once the editor commits it.
            winExplorerView1.ShowEditor();
        }

        /// <summary>
        /// 模板名称修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                // Only a committed change to the Name column with non-blank text is saved. Other
                // columns, and names that are empty or only whitespace, make the method return
                // without writing.
                if (e.Value == null) return;
                CheckDictionary row = (CheckDictionary)winExplorerView1.GetRow(e.RowHandle);
                if (row == null) return;
                if (e.Column.FieldName != "Name") return;
                if (string.IsNullOrWhiteSpace(e.Value?.ToString() ?? "")) return;
                row.Name = e.Value?.ToString() ?? "";
                DictionaryManager manager = new DictionaryManager();
                // The row object is updated directly, and the grid is reloaded from the store only
                // when Update succeeds.
                if (manager.Update(row))
                {
                    RefreshData();
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("修改模板名称异常", ex);
            }
        }

        /// <summary>
        /// 修改模板内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnModifyValue_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {

                // Requires exactly one selection. With two or more selected, the user is warned
                // and nothing changes.
                int[] rows = winExplorerView1.GetSelectedRows();
                if (rows.Length != 1)
                {
                    XtraMessageBoxEx.ShowWarning("只能选中一个模板修改!");
                    return;
                }
                var checkDictionary = winExplorerView1.GetRow(rows[0]) as CheckDictionary;
                if (checkDictionary != null)
                {
                    var frmDataSource = new FrmSelectData();
                    // Only the first chosen file is used, even when the dialog returns several.
                    if (frmDataSource.ShowDialog() != DialogResult.OK) return;
                    if (frmDataSource.FileNames != null && frmDataSource.FileNames.Count > 0)
                    {
                        // The old file is deleted after the new one is inserted. When the
                        // replacement has a different extension, Content changes and no file under
                        // the old name is left behind.
                        string templatePath = AppInfo.TemplateDir + @"\" + checkDictionary.Content;
                        // The name is captured before the call because InsertTemplate overwrites
                        // Content. The comparison ignores case, so "A.xlsx" replaced by "a.XLSX"
                        // counts as the same file and is not deleted.
                        string oldContent = checkDictionary.Content;
                        InsertTemplate(checkDictionary, frmDataSource.FileNames[0]);
                        if (!string.Equals(oldContent, checkDictionary.Content, StringComparison.OrdinalIgnoreCase))
                        {
                            templatePath.Delete();
                        }
                    }
                }
                // Reloads even when the row was not a CheckDictionary or the dialog returned no
                // files, so the grid always matches the store afterwards.
                RefreshData();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("修改模板文件异常", ex);
            }
        }

        /// <summary>
        /// 编辑模板内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEditValue_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                int[] rows = winExplorerView1.GetSelectedRows();
                if (rows.Length != 1)
                {
                    XtraMessageBoxEx.ShowWarning("只能选中一个模板编辑!");
                    return;
                }
                var checkDictionary = winExplorerView1.GetRow(rows[0]) as CheckDictionary;
                if (checkDictionary != null)
                {
                    // The stored file name is appended straight to the template folder.
                    // File.Exists is false for a ".gdb" folder, so that case gets the not-found
                    // message.
                    string templatePath = AppInfo.TemplateDir + checkDictionary.Content;
                    if (!File.Exists(templatePath))
                    {
                        XtraMessageBoxEx.Show(templatePath + "文件不存在!");
                        return;
                    }
                    // Spreadsheets are handed to Process.Start to open outside the program, while
                    // JSON is edited in the program's own editor.
                    if (templatePath.EndsWith(".xlsx") || templatePath.EndsWith(".xls"))
                    {
                        System.Diagnostics.Process.Start(templatePath);
                    }
                    else if (templatePath.EndsWith(".json"))
                    {
                        // The editor control is hosted in a modal form sized to the control, so
                        // the call blocks until the user closes that form.
                        UcEditTemplate uc = new UcEditTemplate(templatePath);
                        uc.Dock = DockStyle.Fill;
                        DevExpress.XtraEditors.XtraForm frm = new XtraForm();
                        frm.Size = uc.Size;
                        frm.Text = "编辑模板";
                        frm.StartPosition = FormStartPosition.CenterParent;
                        frm.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
                        frm.Controls.Add(uc);
                        frm.ShowDialog();
                    }
                    else
                    {
                        XtraMessageBoxEx.Show("暂只支持JSON文件的编辑!");
                    }
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("编辑模板文件异常", ex);
            }
        }

        /// <summary>
        /// 删除模板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Works on all selected tiles, not only the focused one. The confirmation text
                // reports how many are selected.
                int[] rows = winExplorerView1.GetSelectedRows();
                if (rows == null || rows.Length < 1)
                {
                    XtraMessageBoxEx.ShowWarning("请选择需要删除的模板!");
                    return;
                }
                if (!XtraMessageBoxEx.ShowQuestion(string.Format("您确认删除{0}个模板？", rows.Length)))
                {
                    return;
                }
                List<string> ids = new List<string>();
                //删除模板文件
                foreach (int i in rows)
                {
                    var checkDictionary = winExplorerView1.GetRow(i) as CheckDictionary;
                    if (checkDictionary != null)
                    {
                        // Id duplicates are skipped, so each template's file is deleted once and
                        // its Id is passed to DeleteById once.
                        if (ids.Contains(checkDictionary.Id))
                        {
                            continue;
                        }
                        ids.Add(checkDictionary.Id);
                        string templatePath = AppInfo.TemplateDir + @"\" + checkDictionary.Content;
                        // Files are removed inside the loop, before any record is deleted. The
                        // grid reloads only when DeleteById reports success.
                        templatePath.Delete();
                    }
                }
                DictionaryManager manager = new DictionaryManager();
                bool result = manager.DeleteById(ids);
                if (result)
                {
                    RefreshData();
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("删除模板异常", ex);
            }
        }

        /// <summary>
        /// 打开模板出处
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOpenData_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                //选中详情列表模型
                var checkDictionary = winExplorerView1.GetFocusedRow() as CheckDictionary;
                if (checkDictionary != null)
                {
                    // The "/select," argument makes Explorer open the template folder with the
                    // template's file or folder highlighted.
                    System.Diagnostics.Process.Start("Explorer.exe", "/select," + Path.Combine(AppInfo.TemplateDir, checkDictionary.Content));
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("打开模板文件路径异常", ex);
            }
        }

        /// <summary>
        /// 导出模板文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExport_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                int[] rows = winExplorerView1.GetSelectedRows();
                if (rows == null || rows.Length < 1)
                {
                    XtraMessageBoxEx.ShowWarning("请选择需要导出的模板!");
                    return;
                }
                // The dialog is shown with no owner window. Cancelling it skips the copying and
                // the success message.
                OpenFolderDialog folderDialog = new OpenFolderDialog();
                folderDialog.Title = "请选择导出目录";
                if (folderDialog.ShowDialog(null) == DialogResult.OK)
                {
                    foreach (int i in rows)
                    {
                        var checkDictionary = winExplorerView1.GetRow(i) as CheckDictionary;
                        if (checkDictionary != null)
                        {
                            string sourcePath = AppInfo.TemplateDir + @"\" + checkDictionary.Content;
                            string destPath = folderDialog.SelectedPath + @"\" + checkDictionary.Content;
                            // A .gdb template is a folder and is copied as one. File.Copy is called
                            // without overwrite, so an existing file of the same name in the target
                            // folder raises an exception. The catch below reports it, and files
                            // copied earlier in the loop stay in place.
                            if (Directory.Exists(sourcePath)) FileHelper.CopyDirectory(sourcePath, destPath);
                            else File.Copy(sourcePath, destPath);
                        }
                    }
                    // Reached only after every selected template has copied without an exception.
                    // Rows that are not CheckDictionary are passed over silently.
                    XtraMessageBoxEx.Show("导出模板成功!");
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("导出模板异常", ex);
            }
        }
    }
}
