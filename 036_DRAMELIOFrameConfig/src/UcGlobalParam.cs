/*
 * Shows the global parameters held by DictionaryManager as tiles grouped and sorted by category,
 * and lets the user create, edit, delete and locate them. RefreshData loads the parameter-value,
 * file-parameter and folder-parameter entries, sets each one's image and FileState from checks on
 * disk, and binds the list to the grid. Each toolbar action writes through a new DictionaryManager
 * and then reloads or refreshes the grid, so what is shown follows the store. While tiles are
 * drawn, VerifyInvalidValue decides per row whether the tile text turns red.
 */
using DevExpress.XtraBars;
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Base.Import;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Config.Control;
using DRAMELIO.Frame.Tools;
using DRAMELIO.Frame.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DRAMELIO.Frame.Config
{
    /// <summary>
    /// 功能模块
    /// </summary>
    public partial class UcGlobalParam : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Handlers are attached after InitializeComponent because the buttons and view only exist
        /// from then on; data loading waits for the Load event.
        /// </summary>
        public UcGlobalParam()
        {
            InitializeComponent();

            this.Load += UcConfigManage_Load;
            this.btnNewValue.ItemClick += BtnNewValue_ItemClick;
            this.btnImportFile.ItemClick += BtnImportTemplateFile_ItemClick;
            this.btnImportFolder.ItemClick += BtnImportFolder_ItemClick;
            this.btnDelete.ItemClick += BtnDeleteTemplate_ItemClick;
            this.btnOpenData.ItemClick += BtnOpenData_ItemClick;
            this.btnModifyParameter.ItemClick += BtnModifyName_ItemClick;
            this.tileView1.ItemCustomize += TileView1_ItemCustomize;
            this.tileView1.ItemClick += TileView1_ItemClick;
            this.tileView1.ItemDoubleClick += TileView1_ItemDoubleClick;
            this.tileView1.CustomColumnDisplayText += TileView1_CustomColumnDisplayText;
        }

        /// <summary>
        /// Changes only the text drawn for the Extend field, not the bound value: "abc" is shown as
        /// "说明：abc".
        /// </summary>
        private void TileView1_CustomColumnDisplayText(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column.FieldName.Equals("Extend"))
            {
                e.DisplayText = "说明：" + e.DisplayText;
            }
        }

        /// <summary>
        /// A double-click goes through the same path as the modify button, which edits the focused
        /// row.
        /// </summary>
        private void TileView1_ItemDoubleClick(object sender, DevExpress.XtraGrid.Views.Tile.TileViewItemClickEventArgs e)
        {
            this.btnModifyParameter.PerformClick();
        }

        /// <summary>
        /// Hides "打开位置" when the clicked tile is a plain parameter value, since its Content is not
        /// a path; file and folder entries show it again.
        /// </summary>
        private void TileView1_ItemClick(object sender, DevExpress.XtraGrid.Views.Tile.TileViewItemClickEventArgs e)
        {
            CheckDictionary info = this.tileView1.GetRow(e.Item.RowHandle) as CheckDictionary;
            if (info == null) return;

            this.btnOpenData.Visibility = EnumGlobalParamCategory.参数值.DisplayName().Equals(info.Category) ? BarItemVisibility.Never : BarItemVisibility.Always;
        }

        #region 窗体加载
        /// <summary>
        /// An error during the first load is reported in a message box instead of escaping the Load
        /// event.
        /// </summary>
        private void UcConfigManage_Load(object sender, EventArgs e)
        {
            try
            {
                this.RefreshData();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("初始化全局参数异常", ex);
            }
        }
        #endregion

        #region 初始化
        private void WinExplorerView1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (this.tileView1.SelectedRowsCount < 1)
                {
                    this.popupMenu2.ShowPopup(System.Windows.Forms.Control.MousePosition);
                }
            }
        }

        private void winExplorerView1_ItemClick(object sender, DevExpress.XtraGrid.Views.WinExplorer.WinExplorerViewItemClickEventArgs e)
        {
            if (e.MouseInfo.Button == MouseButtons.Right)
            {
                this.popupMenu1.ShowPopup(System.Windows.Forms.Control.MousePosition);
            }
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void RefreshData(object focusedValue = null)
        {
            // The query keeps only the three categories handled here, compared by their display
            // names, so other categories in the same store never reach the grid.
            DictionaryManager manager = new DictionaryManager();
            //数据获取
            var list = manager.GetList(s => s.Category == EnumGlobalParamCategory.文件夹参数.DisplayName() || s.Category == EnumGlobalParamCategory.文件参数.DisplayName() || s.Category==EnumGlobalParamCategory.参数值.DisplayName());
            {
                foreach (var item in list)
                {
                    // The stored category text is mapped back to the enum by display name; an item
                    // whose text does not convert keeps no image and no FileState.
                    var enumItem = item.Category.ToEnumByDisplayName<EnumGlobalParamCategory>();
                    if (enumItem is EnumGlobalParamCategory)
                    {
                        switch ((EnumGlobalParamCategory)enumItem)
                        {
                            // A blank Content counts as missing; otherwise the path must be an
                            // existing file, except that a path with extension ".gdb" that exists
                            // as a directory also counts as normal. Example: "D:\a.gdb" as a
                            // folder fails File.Exists, then passes the .gdb test and ends up
                            // 文件正常. The ".gdb" comparison is case-sensitive.
                            case EnumGlobalParamCategory.文件参数:
                                item.Image = Properties.Resources.配置_文件_48;
                                if (string.IsNullOrWhiteSpace(item.Content))
                                {
                                    item.FileState = EnumFileState.文件不存在;
                                }
                                else
                                {
                                    item.FileState = File.Exists(item.Content) ? EnumFileState.文件正常 : EnumFileState.文件不存在;
                                    item.FileState = Path.GetExtension(item.Content ?? "").Equals(".gdb") && Directory.Exists(item.Content) ? EnumFileState.文件正常 :item.FileState;
                                }
                                break;
                            case EnumGlobalParamCategory.文件夹参数:
                                item.Image = Properties.Resources.配置_文件夹_48;
                                // Directory.Exists returns false for null or empty text, so such
                                // an entry shows as missing.
                                item.FileState = !Directory.Exists(item.Content) ? EnumFileState.文件不存在 : EnumFileState.文件正常;
                                break;
                            case EnumGlobalParamCategory.参数值:
                                item.Image = Properties.Resources.配置_值_48;
                                // For a plain value, any non-blank text counts as normal.
                                item.FileState = string.IsNullOrWhiteSpace(item.Content) ? EnumFileState.文件不存在 : EnumFileState.文件正常;
                                break;
                        }
                    }
                };

                //绑定数据
                this.gridControl1.DataSource = list;
                // Forces the view to re-read the rows just bound.
                this.gridControl1.RefreshDataSource();
            }
        }
        #endregion

        #region  颜色
        /// <summary>
        /// Runs for each tile as it is drawn. A negative result from VerifyInvalidValue paints the
        /// text red; otherwise the tile keeps the colour and UseForeColor flag it already had.
        /// </summary>
        private void TileView1_ItemCustomize(object sender, DevExpress.XtraGrid.Views.Tile.TileViewItemCustomizeEventArgs e)
        {
            CheckDictionary checkDictionary = this.tileView1.GetRow(e.RowHandle) as CheckDictionary;
            if (checkDictionary == null) return;
            var isValidValue = VerifyInvalidValue(checkDictionary);
            e.Item.AppearanceItem.Normal.ForeColor = isValidValue < 0 ? System.Drawing.Color.Red : e.Item.AppearanceItem.Normal.ForeColor;
            e.Item.AppearanceItem.Normal.Options.UseForeColor = isValidValue < 0 || e.Item.AppearanceItem.Normal.Options.UseForeColor;
        }
        /// <summary>
        /// Returns 0 when the entry is valid, -1 when its path is missing or of the wrong kind, and
        /// -2 when a file parameter's extension differs from its Format. A non-blank content
        /// argument is checked in place of the stored Content.
        /// </summary>
        private int VerifyInvalidValue(CheckDictionary checkDictionary, string content = "")
        {
            content = string.IsNullOrWhiteSpace(content) ? checkDictionary.Content : content;
            content = content ?? "";
            // Dots are stripped from both sides, so a Format of ".gdb" or "gdb" both match a path
            // ending in ".gdb". A null Format becomes "", so it only matches paths that have no
            // extension at all. Only file parameters are checked here, so plain values and folders
            // skip this step, while "a.txt" against Format "txt" passes.
            if (checkDictionary.Category == EnumGlobalParamCategory.文件参数.DisplayName() && !Path.GetExtension(content).Replace(".", "").Equals((checkDictionary.Format ?? "").Replace(".", "")))
            {
                return -2;
            }
            else
            {
                // Only entries whose extension already matched reach this point, so file
                // parameters here only need their existence checked.
                var enumItem = checkDictionary.Category.ToEnumByDisplayName<EnumGlobalParamCategory>();
                if (enumItem is EnumGlobalParamCategory)
                {
                    switch ((EnumGlobalParamCategory)enumItem)
                    {
                        case EnumGlobalParamCategory.文件参数:
                            // When Format is gdb (with or without a dot), the path must be an
                            // existing directory, and the method returns at once; any other format
                            // must be an existing file. Example: Format ".gdb" with "D:\x.gdb" as
                            // a folder gives 0.
                            if (!"gdb".Equals((checkDictionary.Format ?? "").Replace(".", ""))) //地理数据库格式必须为文件夹
                            {
                            }
                            else
                                return Directory.Exists(content) ? 0 : -1;
                            if (!File.Exists(content)) return -1;
                            break;
                        case EnumGlobalParamCategory.文件夹参数:
                            // A folder parameter fails when the directory is missing, and also
                            // when it is a ".gdb" directory, because geodatabases belong to file
                            // parameters. Example: "D:\x.gdb" as a folder gives -1.
                            if (!Directory.Exists(content) || ("gdb".Equals(Path.GetExtension(content).Replace(".", "")) && Directory.Exists(content))) return -1;
                            break;
                    }
                }
                // Plain values and categories that do not convert to the enum always pass.
                return 0;
            }
        }
        #endregion

        #region 新建参数值
        /// <summary>
        /// Adds a value entry with a new GUID and fixed default name and content; the user renames
        /// it afterwards through the edit form.
        /// </summary>
        private void BtnNewValue_ItemClick(object sender, ItemClickEventArgs e)
        {
            //判断
            CheckDictionary infoNow = new CheckDictionary();
            try
            {
                infoNow.Id = Guid.NewGuid().ToString("N");
                infoNow.Name = "新建参数值";
                infoNow.Category = EnumGlobalParamCategory.参数值.DisplayName();
                infoNow.Content = "新建参数值内容";

                bool isSuccess = new DictionaryManager().Insert(infoNow);
                if (isSuccess)
                {
                    this.RefreshData();
                }
            }
            catch (Exception ex)
            {
                // A duplicate name is detected only by "UNIQUE" in the exception message, so a
                // second click while an entry named "新建参数值" still exists lands here.
                if (ex.Message.Contains("UNIQUE"))
                {
                    XtraMessageBoxEx.ShowError(infoNow.Category + $"名称[{infoNow.Name}]已存在！", true);
                }
                else
                {
                    XtraMessageBoxEx.ShowFatal("新建参数值异常", ex);
                }
            }
        }
        #endregion

        #region 新建文件参数
        private void BtnImportTemplateFile_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The bound list is searched for existing entries by name; if nothing is bound,
                // every selected file is treated as new.
                List<CheckDictionary> dictionaries = this.gridControl1.DataSource as List<CheckDictionary> ?? new List<CheckDictionary>();
                FrmSelectData frmSelect = new FrmSelectData();
                if (frmSelect.ShowDialog() != DialogResult.OK) return;

                foreach (var fileName in frmSelect.FileNames)
                {
                    //判断
                    if (Directory.Exists(fileName) && !fileName.EndsWith(".gdb"))
                    {
                        continue;
                    }
                    string xmlName = Path.GetFileNameWithoutExtension(fileName);
                    // Matches on the file name without extension, ignoring case, across every
                    // category in the list; a match of any category is overwritten and becomes a
                    // file parameter once the user agrees.
                    var info = dictionaries.Find(s => s.Name.Equals(xmlName, StringComparison.CurrentCultureIgnoreCase));
                    if (info != null)
                    {
                        var isTrue = XtraMessageBoxEx.ShowQuestion("模板文件" + info.Name + "已存在，是否覆盖？");
                        if (!isTrue)
                        {
                            continue;
                        }
                    }
                    else
                        info = new CheckDictionary();

                    // Format keeps the leading dot, e.g. ".shp"; VerifyInvalidValue strips dots
                    // before comparing.
                    info.Category = EnumGlobalParamCategory.文件参数.DisplayName();
                    info.Format = Path.GetExtension(fileName);
                    info.Content = fileName;
                    // An existing entry keeps its Id and Name and is updated; a new one gets a
                    // GUID and the file name as Name and is inserted.
                    if (string.IsNullOrWhiteSpace(info.Id))
                    {
                        info.Id = Guid.NewGuid().ToString("N");
                        info.Name = Path.GetFileNameWithoutExtension(fileName);
                        new DictionaryManager().Insert(info);
                    }
                    else
                    {
                        new DictionaryManager().Update(info);
                    }
                }

                // The grid is reloaded once after the whole selection has been processed.
                this.RefreshData();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("新建参数文件异常", ex);
            }
        }

        #endregion

        #region 新建文件夹参数
        private void BtnImportFolder_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                List<CheckDictionary> dictionaries = this.gridControl1.DataSource as List<CheckDictionary> ?? new List<CheckDictionary>();
                var folderDialog = new FolderSelectDialog();
                if (!folderDialog.Show()) return;

                //判断
                string folderName = Path.GetFileName(folderDialog.FileName);
                // A ".gdb" directory is refused here and must be added as a file parameter
                // instead.
                if (Directory.Exists(folderDialog.FileName) && folderName.EndsWith(".gdb"))
                {
                    XtraMessageBoxEx.ShowWarning($"{folderName}是地理数据库，不是文件夹，请新建参数文件！");
                    return;
                }
                string folder = folderDialog.FileName;
                // Unlike the file import, this name match is case-sensitive.
                var info = dictionaries.Find(s => s.Name.Equals(folderName));
                if (info != null)
                {
                    bool isTrue = XtraMessageBoxEx.ShowQuestion("配置文件夹" + folderName + "已存在，是否覆盖？");
                    if (!isTrue) return;
                }
                else
                    info = new CheckDictionary();
                info.Category = EnumGlobalParamCategory.文件夹参数.DisplayName();
                info.Content = folder;
                // The same insert-or-update rule as the file import: an entry that already has an
                // Id is updated in place.
                if (string.IsNullOrWhiteSpace(info.Id))
                {
                    info.Id = Guid.NewGuid().ToString("N");
                    info.Name = folderName;
                    new DictionaryManager().Insert(info);
                }
                else
                {
                    new DictionaryManager().Update(info);
                }
                //刷新模型
                CheckDictionary dictionary = info;
                // The new or updated entry is passed as the value to focus after the reload.
                this.RefreshData(dictionary);
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("新建参数文件夹异常", ex);
            }
        }
        #endregion

        #region 修改参数
        private void BtnModifyName_ItemClick(object sender, ItemClickEventArgs e)
        {
            //获取数据
            try
            {
                // Works on the focused row only; nothing happens when no row object is focused.
                object selectRowData = this.tileView1.GetRow(this.tileView1.FocusedRowHandle);
                CheckDictionary checkDictionary = selectRowData as CheckDictionary;
                if (checkDictionary == null) return;
                int focusedRowHandle = this.tileView1.FocusedRowHandle;
                FrmGlobalParamEdit frmExampleEdit = new FrmGlobalParamEdit(checkDictionary);
                // The edit form raises this callback to commit: the entry is saved, and file and
                // folder entries are also written to 用户全局参数.ini in the workspace, with the
                // category as section, the name as key and the content as value.
                frmExampleEdit.ModifyParamEvent += (paramInfo) =>
                {
                    new DictionaryManager().Update(paramInfo);
                    if (paramInfo.Category == EnumGlobalParamCategory.文件参数.DisplayName() || paramInfo.Category == EnumGlobalParamCategory.文件夹参数.DisplayName())
                    {
                        var iniPath = AppInfo.WorkspaceDir + "\\用户全局参数.ini";
                        IniHelper.WriteString(iniPath, paramInfo.Category, paramInfo.Name, paramInfo.Content);
                    }
                    checkDictionary = paramInfo;
                    // The grid is refreshed in place instead of reloaded, so FileState values stay
                    // as computed at the last reload.
                    this.gridControl1.RefreshDataSource();
                };
                // Opened modally, so the callback runs while this handler is still active and its
                // errors reach the catch below.
                frmExampleEdit.ShowDialog();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("参数修改异常", ex);
            }
        }
        #endregion

        #region 删除模板
        private void BtnDeleteTemplate_ItemClick(object sender, ItemClickEventArgs e)
        {
            //获取数据
            try
            {
                // The focused handle is saved before rows disappear so focus can be put back near
                // the same place afterwards.
                var row = this.tileView1.FocusedRowHandle;
                int[] selectRows = this.tileView1.GetSelectedRows();
                if (selectRows == null || selectRows.Length < 1)
                {
                    XtraMessageBoxEx.ShowWarning("请选择需要删除的参数行!");
                    return;
                }
                var isTrue = XtraMessageBoxEx.ShowQuestion($"您确认删除{selectRows.Length}个配置？");
                if (!isTrue)
                {
                    return;
                }
                //获取数据
                List<string> ids = new List<string>();
                // Ids are collected without duplicates so that one delete call covers every
                // selected row.
                foreach (var selectRow in selectRows)
                {
                    object selectRowData = this.tileView1.GetRow(selectRow);
                    CheckDictionary checkDictionary = selectRowData as CheckDictionary;
                    if (checkDictionary != null)
                    {
                        if (ids.Contains(checkDictionary.Id))
                        {
                            continue;
                        }
                        ids.Add(checkDictionary.Id);
                    }
                }

                bool isSuccess = new DictionaryManager().DeleteById(ids);
                if (isSuccess)
                {
                    // Rows are first removed from the view and then reloaded from the store, so
                    // the grid matches what was deleted.
                    this.tileView1.DeleteSelectedRows();
                    this.RefreshData();
                }
                // Focus moves up one row, or stays on row 0. Example: with row 3 focused before
                // the delete, focus goes to row 2.
                this.tileView1.FocusedRowHandle = row == 0 ? row : row - 1;
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("删除全局参数异常", ex);
            }
        }
        #endregion

        #region 打开数据
        private void BtnOpenData_ItemClick(object sender, ItemClickEventArgs e)
        {
            //获取数据
            try
            {
                CheckDictionary checkDictionary = this.tileView1.GetFocusedRow() as CheckDictionary;
                if (checkDictionary != null)
                {
                    //如果是文件类型
                    if (checkDictionary.Category == EnumGlobalParamCategory.参数值.DisplayName()) return;
                    // The path must exist as a file or a directory; otherwise an error names the
                    // missing path.
                    if (!File.Exists(checkDictionary.Content) && !Directory.Exists(checkDictionary.Content))
                    {
                        XtraMessageBoxEx.ShowError("文件（文件夹）[" + checkDictionary.Content + "]不存在！", true);
                        return;
                    }
                    // Explorer's /select opens the parent folder with the item highlighted; quotes
                    // are removed from the path and then added around it so paths with spaces
                    // work.
                    Process.Start("Explorer.exe", "/select,\"" + checkDictionary.Content.Replace("\"", "") + "\"");
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("打开路径异常", ex);
            }
        }
        #endregion
    }
}
