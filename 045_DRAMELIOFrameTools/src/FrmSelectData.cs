/*
 * Implements a file and folder picker dialog built on a bread-crumb path editor, a navigation bar
 * of filter and place items, and a grid control that switches between an explorer-style view and a
 * plain grid view. The constructor wires every event handler; Load then parses the filter strings
 * kept in the nav items' Tag, picks the starting filter, and sets the bread-crumb path. Each path
 * change rebuilds the listing in RefreshFileView, which filters entries by extension, detects
 * folders holding .adf files, and swaps in custom icons. Selection and double-click handlers fill
 * FileName and FileNames, and the form acts as the navigation target for entry actions through
 * IFileSystemNavigationSupports. The last path is saved to the registry on close and read back as
 * a fallback start folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Helpers;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.WinExplorer;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Tools.SelectDataUtil;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility.Helper;
using Microsoft.Win32;

// ReSharper disable EmptyGeneralCatchClause
// ReSharper disable UnusedVariable
// ReSharper disable EmptyNamespace
// ReSharper disable StringLiteralTypo
// ReSharper disable IdentifierTypo
// ReSharper disable UseStringInterpolation
// ReSharper disable LocalizableElement
// ReSharper disable UseObjectOrCollectionInitializer
// ReSharper disable InconsistentNaming

namespace DRAMELIO.Frame.Tools
{
    /// <summary>
    /// 文件选择窗体。
    /// </summary>
    public partial class FrmSelectData : XtraForm, IFileSystemNavigationSupports
    {
        #region [公共属性]

        /// <summary>
        /// 初始化目录。
        /// </summary>
        public string InitFolder { get; set; }

        /// <summary>
        /// 默认选择的文件类型。
        /// </summary>
        public EnumFileType DefaultSelectFilter { get; set; }

        /// <summary>
        /// 矢量数据过滤格式。
        /// </summary>
        public string VectordataFilter { get; set; } = "矢量数据|*.gdb;*.mdb;*.shp";

        /// <summary>
        /// 栅格数据过滤格式。
        /// </summary>
        public string RasterDataFilter { get; set; } = "栅格数据|*.tif;*.bmp;*.jpg;*.jpeg;*.png;*.img;*.dem;*.bil;*.bsq;*.bip";

        /// <summary>
        /// 自定义数据过滤格式。
        /// </summary>
        public string CustomFilter { get; set; }

        /// <summary>
        /// 是否支持多选。
        /// </summary>
        public bool AllowMultiSelect { get; set; } = true;

        /// <summary>
        /// 是否显示文件过滤项集合。
        /// </summary>
        public bool ShowFileFilter { get; set; } = true;

        /// <summary>
        /// 是否显示矢量数据过滤格式。
        /// </summary>
        public bool ShowVectorFilterItem { get; set; } = true;

        /// <summary>
        /// 是否显示栅格数据过滤格式。
        /// </summary>
        public bool ShowRasterFilterItem { get; set; } = true;

        /// <summary>
        /// 是否显示所有文件过滤格式。
        /// </summary>
        public bool ShowAllFilterItem { get; set; } = true;

        /// <summary>
        /// 是否显示文件夹过滤项。
        /// </summary>
        public bool ShowFolderFilterItem { get; set; } = false;

        /// <summary>
        /// 视图样式。
        /// </summary>
        public WinExplorerViewStyle ViewStyle{ get; set; }
     
        /// <summary>
        /// 选择的文件。
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 可选择多个文件时的文件集合。
        /// </summary>
        public List<string> FileNames { get; set; }
        
        #endregion

        /// <summary>
        /// Lower-cased extensions of the active filter, such as ".tif" or ".shp". An empty list
        /// means no extension restriction, and a lone "*" means folders only. Load and
        /// NavBar_SelectedLinkChanged set it; FilterFileByExtension, ViewFileSelectChanged and both
        /// double-click handlers read it.
        /// </summary>
        private List<string> _extensionTemp = new List<string>();

        /// <summary>
        /// 当前已选择的文件夹路径（可选择文件相文件夹）。
        /// </summary>
        private string _currentPath = "";
        /// <summary>
        /// Icon lists keyed by ".mdb", ".gdb" and "grid". UpdateCustomIcon indexes a list with the
        /// integer value of the explorer view's current style, so each list needs an entry for
        /// every style value that can be selected.
        /// </summary>
        private Dictionary<string, List<Image>> _customFileIocn;
        /// <summary>
        /// Names, without extension, of the folders that IsGridData recognized in the folder being
        /// shown. FilterFileByExtension rebuilds it on every listing. It stays null until the first
        /// listing of a real directory, which is why the other readers use the ?. operator.
        /// </summary>
        private List<string> _gridFolderNames;
        /// <summary>
        /// Path of the entry last double-clicked before its DoAction call. UpdatePath navigates to
        /// this value, not to its own argument.
        /// </summary>
        private string _pathTemp;

        #region [浏览对话框]

        /// <summary>
        /// 构造函数。
        /// </summary>
        public FrmSelectData()
        {
            // Init attaches handlers to controls created here, so InitializeComponent has to run
            // first.
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // Events are wired before InitOtherInfo changes control values such as the view-style
            // combo, so those changes already pass through the registered handlers.
            InitEvent();
            InitHistoryPath();
            InitCustomFileIcon();
            InitOtherInfo();
        }

        /// <summary>
        /// 自定义文件图标字典。
        /// </summary>
        private void InitCustomFileIcon()
        {
            // The dictionary is rebuilt from embedded resources on each construction.
            // UpdateCustomIcon returns data untouched if this dictionary is null or empty.
            _customFileIocn = new Dictionary<string, List<Image>>();

            // Eight entries per list, in a fixed order: 96, 256, 96, 96, 16, 96, 96 and 46 px
            // variants. The position, not the size, decides which image a given view style
            // receives.
            List<Image> mdbIcon = new List<Image>();
            mdbIcon.Add(Properties.Resources.mdb_96px);
            mdbIcon.Add(Properties.Resources.mdb_256px);
            mdbIcon.Add(Properties.Resources.mdb_96px);
            mdbIcon.Add(Properties.Resources.mdb_96px);
            mdbIcon.Add(Properties.Resources.mdb_16px);
            mdbIcon.Add(Properties.Resources.mdb_96px);
            mdbIcon.Add(Properties.Resources.mdb_96px);
            mdbIcon.Add(Properties.Resources.mdb_46px);
            _customFileIocn.Add(".mdb", mdbIcon);
            

            // Same eight-slot layout as the .mdb list. The ".gdb" key is matched against an
            // entry's extension, so a file geodatabase folder gets these icons.
            List<Image> gdbIcon = new List<Image>();
            gdbIcon.Add(Properties.Resources.gdb_96px);
            gdbIcon.Add(Properties.Resources.gdb_256px);
            gdbIcon.Add(Properties.Resources.gdb_96px);
            gdbIcon.Add(Properties.Resources.gdb_96px);
            gdbIcon.Add(Properties.Resources.gdb_16px);
            gdbIcon.Add(Properties.Resources.gdb_96px);
            gdbIcon.Add(Properties.Resources.gdb_96px);
            gdbIcon.Add(Properties.Resources.gdb_46px);
            _customFileIocn.Add(".gdb", gdbIcon);

            // This list is keyed "grid" with no leading dot because it is chosen by folder name (a
            // match in _gridFolderNames), not by extension.
            List<Image> gridIcon = new List<Image>();
            gridIcon.Add(Properties.Resources.grid_96px);
            gridIcon.Add(Properties.Resources.grid_256px);
            gridIcon.Add(Properties.Resources.grid_96px);
            gridIcon.Add(Properties.Resources.grid_96px);
            gridIcon.Add(Properties.Resources.grid_16px);
            gridIcon.Add(Properties.Resources.grid_96px);
            gridIcon.Add(Properties.Resources.grid_96px);
            gridIcon.Add(Properties.Resources.grid_46px);
            _customFileIocn.Add("grid", gridIcon);
        }

        /// <summary>
        /// 初始化面包轨迹历史
        /// </summary>
        private void InitHistoryPath()
        {
            // Seeds the bread-crumb history with every fixed drive root, then the desktop, then
            // the last saved path.
            foreach (var hardDisk in FileSystemHelper.GetFixedDrives())
            {
                editBreadCrumb.Properties.History.Add(new BreadCrumbHistoryItem(hardDisk.RootDirectory.ToString()));
            }

            editBreadCrumb.Properties.History.Add(new BreadCrumbHistoryItem(Environment.GetFolderPath(Environment.SpecialFolder.Desktop)));
            // If the registry helper returns null, the interpolation in ReadLastPath turns it into
            // an empty string, and that empty entry is still added here.
            editBreadCrumb.Properties.History.Add(new BreadCrumbHistoryItem(ReadLastPath()));
        }

        /// <summary>
        /// 初始化其它信息。
        /// </summary>
        private void InitOtherInfo()
        {
            // FileNames must exist before any handler runs, because the selection, double-click
            // and cancel handlers call Count, Add or Clear on it without a null check.
            FileName = "";
            FileNames = new List<string>();
            winExplorerView.OptionsView.Style = WinExplorerViewStyle.List;
            // Index 4 is the "列表" item, whose value is WinExplorerViewStyle.List, so the combo
            // agrees with the style set on the line above.
            cbViewStyle.SelectedIndex = 4;
            StartPosition = FormStartPosition.CenterScreen;
            // Turns off icon caching on the shared FileSystemImageCache; the drive listings below
            // still call its GetImage for each drive.
            FileSystemImageCache.Cache.EnableFileIconCaching = false;            
            // Uses the icon of the running executable as the form icon.
            Icon = Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
            // Selects the first row only when the view already holds rows; on an empty view the
            // call is skipped.
            if (winExplorerView.RowCount > 0)
            {
                winExplorerView.SelectRow(0);
            }
        }

        /// <summary>
        /// 初始化左侧文件过滤筛选项集合。
        /// </summary>
        private void InitFileFilter()
        {
            // For each filter string, the raw text is written into the nav item's Tag and the
            // first description becomes the caption. For example, "矢量数据|*.gdb;*.mdb;*.shp" gives
            // the caption "矢量数据" and, when that item is selected, the extensions .gdb, .mdb and
            // .shp. ParseFilter throws on an odd number of '|' segments.
            try
            {
                //矢量数据过滤
                Dictionary<string, List<string>> vectorFilter = ParseFilter(VectordataFilter);
                if (vectorFilter.Count < 1) throw new Exception(string.Format("矢量数据过滤格式“{0}”错误，应为：Excel|*.xlsx;*.xls", VectordataFilter));
                navGeoDb.Tag = VectordataFilter;
                navGeoDb.Caption = vectorFilter.First().Key;

                //栅格数据过滤
                Dictionary<string, List<string>> gridFilter = ParseFilter(RasterDataFilter);
                if (gridFilter.Count < 1) throw new Exception(string.Format("栅格数据过滤格式“{0}”错误，应为：Excel|*.xlsx;*.xls", RasterDataFilter));
                navRaster.Tag = RasterDataFilter;
                navRaster.Caption = gridFilter.First().Key;


                //自定义数据过滤格式
                if (!string.IsNullOrWhiteSpace(CustomFilter))
                {
                    Dictionary<string, List<string>> customFilter = ParseFilter(CustomFilter);
                    if (customFilter.Count > 0)
                    {
                        // The Tag set here is what NavBar_SelectedLinkChanged parses when this
                        // item is chosen. A blank or unparsable CustomFilter hides the item
                        // instead.
                        navCustomFilter.Tag = CustomFilter;
                        navCustomFilter.Caption = customFilter.First().Key;
                    }
                    else
                    {
                        navCustomFilter.Visible = false;
                    }
                }
                else
                {
                    navCustomFilter.Visible = false;
                }
            }
            catch (Exception ex)
            {
                // Any error, including ParseFilter's format exception, ends up here. Items after
                // the failing one keep their designer captions and tags.
                XtraMessageBoxEx.ShowFatal("文件过滤初始化异常", ex);
            }
        }

        /// <summary>
        /// 初始化控件事件。
        /// </summary>
        private void InitEvent()
        {
            //编辑路径面包栏
            editBreadCrumb.Properties.NewNodeAdding += OnBreadCrumbNewNodeAdding;
            // ValidatePath decides which typed or navigated paths are accepted, and PathChanged
            // then reloads the listing.
            editBreadCrumb.Properties.ValidatePath += OnBreadCrumbValidatePath;
            editBreadCrumb.Properties.RootGlyphClick += OnBreadCrumbRootGlyphClick;
            editBreadCrumb.PathChanged += EditBreadCrumb_PathChanged;
            editBreadCrumb.Properties.ButtonClick += Properties_ButtonClick;
            // NodeClick maps the empty-path node to "此电脑"; NodeDropDownButtonClick fills child
            // nodes when a node's drop-down opens.
            editBreadCrumb.Properties.NodeClick += editBreadCrumb_Properties_NodeClick;
            editBreadCrumb.Properties.NodeDropDownButtonClick += Properties_NodeDropDownButtonClick;

            //搜索框
            EditSearch.TextChanged += OnEditSearchTextChanged;

            //返回、前进、向上按钮
            btnBack.Click += OnBackButtonClick;
            // Back, forward and up all act on the bread-crumb's own navigation history.
            btnForward.Click += OnNextButtonClick;
            btnUpTo.Click += OnUpButtonClick;

            //视图样式
            cbViewStyle.SelectedValueChanged += CbViewStyle_SelectedValueChanged;

            //打开路径历史
            btnNavigationHistory.Click += BtnNavigationHistory_Click;

            //网格选择视图事件
            winExplorerView.SelectionChanged += OnWinExplorerViewSelectionChanged;
            // The explorer view and the grid view share one Enter-key handler, so both views open
            // folders the same way.
            winExplorerView.KeyDown += OnWinExplorerViewKeyDown;
            winExplorerView.ItemDoubleClick += OnWinExplorerViewItemDoubleClick;

            //预览视图事件
            gridListView.DataSourceChanged += GridListView_DataSourceChanged;
            // The grid view draws its name cells itself, putting an icon in front of the text.
            gridListView.CustomDrawCell += GridListView_CustomDrawCell;
            gridListView.KeyDown += OnWinExplorerViewKeyDown;
            // In the grid view, single and double clicks both go through RowClick; the explorer
            // view uses ItemDoubleClick instead.
            gridListView.RowClick += GridListView_RowClick;

            //文件分类
            navBar.SelectedLinkChanged += NavBar_SelectedLinkChanged;
            // Both handlers run on every link change. The first applies a filter from the item's
            // Tag and ignores items without one, such as the place items. The second navigates
            // only for the four place items.
            navBar.SelectedLinkChanged += NavBar_SelectedLinkChanged1;
            // Ctrl+A is handled on the grid control itself.
            gridControl.KeyDown += GridControl_KeyDown;

            //按钮操作
            btnOk.Click += SimpleButton1_Click;
            btnCancel.Click += SimpleButton2_Click;
            FormClosed += FrmSelectData_FormClosed;
            // Load runs when the dialog is shown, so property values set by the caller after
            // construction take effect here.
            Load += FrmFileSelectDialog_Load;
            txtFileName.EditValueChanged += TxtFileName_EditValueChanged;
        }

        /// <summary>
        /// Order matters in this method: the filters are parsed first, the starting link and
        /// extension list are chosen next, then the start path is set. Setting the path triggers a
        /// listing, and that listing already uses the extension list.
        /// </summary>
        private void FrmFileSelectDialog_Load(object sender, EventArgs e)
        {
            //创建可过滤的文件类型
            InitFileFilter();

            //判断是否创建分类筛选节点
            navGeoDb.Visible = ShowVectorFilterItem;
            navRaster.Visible = ShowRasterFilterItem;
            navAll.Visible = ShowAllFilterItem;
            navFolder.Visible = ShowFolderFilterItem;

            //分类筛选节点被选中
            if (DefaultSelectFilter == EnumFileType.None)
            {
                // With no default filter, the first shown item among vector and raster wins;
                // otherwise index 3, or 2 if the all-files item is hidden too. For example,
                // ShowVectorFilterItem false and ShowRasterFilterItem true gives 1. The numbers
                // are positions in navBarGroup1's link list.
                navBarGroup1.SelectedLinkIndex = ShowVectorFilterItem ? 0
                    : ShowRasterFilterItem ? 1
                    : ShowAllFilterItem ? 3 : 2; //没有分类选择则默认【所有数据】
            }
            else
            {
                // Enum values not listed in this switch leave the designer's SelectedLinkIndex of
                // 3 in place.
                switch (DefaultSelectFilter)
                {
                    case EnumFileType.Vector:
                    case EnumFileType.esriDataTypeFileGDB:
                        navBarGroup1.SelectedLinkIndex = 0;
                        break;
                    case EnumFileType.Raster:
                        navBarGroup1.SelectedLinkIndex = 1;
                        break;
                    case EnumFileType.Custom:
                        navBarGroup1.SelectedLinkIndex = 2;
                        break;
                    case EnumFileType.All:
                        navBarGroup1.SelectedLinkIndex = 3;
                        break;
                    case EnumFileType.None:
                        navBarGroup1.SelectedLinkIndex = 0;
                        break;
                }
            }

            // Builds the initial extension list directly from the selected link's Tag,
            // lower-cased. "所有文件|*.*" parses to [".*"], which the next line empties to mean no
            // restriction. "文件夹|*" keeps "*", meaning folders only.
            Dictionary<string, List<string>> filter = ParseFilter(((string)navBar.SelectedLink.Item.Tag).ToLower() ?? "");
            _extensionTemp = new List<string>(filter.Values.SelectMany(v => v));

            // Both ".*" and "*.*" are treated as "all files" and become an empty list, which
            // FilterFileByExtension reads as no extension filter.
            _extensionTemp = _extensionTemp.Contains(".*") || _extensionTemp.Contains("*.*") ? new List<string>() : _extensionTemp;

            // When the filter list is hidden, the four place items are shown instead and no link
            // stays selected. _extensionTemp keeps the value computed above from the link that was
            // selected before.
            if (!ShowFileFilter)
            {
                navGeoDb.Visible = false;
                navRaster.Visible = false;
                navCustomFilter.Visible = false;
                navAll.Visible = false;

                navDesktop.Visible = true;
                navDocument.Visible = true;
                navComputer.Visible = true;
                navNetworkDisk.Visible = true;
                navBarGroup1.SelectedLinkIndex = -1;
            }

            //初始化打开路径
            var dir = GetInitFolderByClipBoard();
            // Start-folder order: InitFolder if it exists; otherwise the folder taken from the
            // clipboard; otherwise the saved last path. For example, with InitFolder unset and an
            // existing file path "D:\a\b.shp" on the clipboard, the dialog opens in "D:\a".
            InitFolder = Directory.Exists(InitFolder) ? InitFolder : string.IsNullOrWhiteSpace(dir) ? ReadLastPath() : dir;
            // Assigning Path goes through OnBreadCrumbValidatePath and then
            // EditBreadCrumb_PathChanged, which fills the grid.
            editBreadCrumb.Path = InitFolder;

            //右则编辑路径编辑框
            panelControl1.Location = Point.Empty;
            // Centres the path editor and the search box vertically in the top panel. With the
            // designer heights of 33 and 22, the offset is (33 - 22) / 2 = 5.
            EditSearch.Height = editBreadCrumb.Height;
            editBreadCrumb.Location = new Point(editBreadCrumb.Location.X, (panelControl1.Height - editBreadCrumb.Height) / 2);
            EditSearch.Location = new Point(EditSearch.Location.X, (panelControl1.Height - EditSearch.Height) / 2);

            //初始化左侧过滤部分
            winExplorerView.OptionsSelection.MultiSelect = AllowMultiSelect;
            gridListView.OptionsSelection.MultiSelect = AllowMultiSelect;
            //初始化视图切换
            ImageComboBoxItem item = (ImageComboBoxItem)cbViewStyle.SelectedItem;
            // ViewStyle is taken from the combo, so a value the caller assigned to ViewStyle
            // before showing the dialog is overwritten here.
            ViewStyle = (WinExplorerViewStyle)item.Value;

            winExplorerView.OptionsView.Style = ViewStyle;
            // SwitchView picks the grid view for the List and Content styles and the explorer view
            // for all others.
            SwitchView();
        }

        /// <summary>
        /// 创建用户自定义节点。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBreadCrumbNewNodeAdding(object sender, BreadCrumbNewNodeAddingEventArgs e)
        {
            try
            {
                // Nodes the edit creates for a newly entered path get the same PopulateOnDemand
                // flag as the two designer nodes.
                e.Node.PopulateOnDemand = true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex, "Error");
            }
        }

        /// <summary>
        /// 验证路径合法性。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBreadCrumbValidatePath(object sender, BreadCrumbValidatePathEventArgs e)
        {
            try
            {
                // "此电脑" and "网络磁盘", with or without a trailing backslash, are accepted without any
                // disk check and stored as _currentPath. RefreshFileView later turns them into
                // drive lists. An empty path is treated as "此电脑".
                if ("此电脑".Equals(e.Path) || "此电脑\\".Equals(e.Path) || "网络磁盘".Equals(e.Path) || "网络磁盘\\".Equals(e.Path))
                {
                    _currentPath = e.Path;
                    e.ValidationResult = BreadCrumbValidatePathResult.CreateNodes;
                }
                else if (string.IsNullOrWhiteSpace(e.Path))
                {
                    _currentPath = "此电脑";
                    e.ValidationResult = BreadCrumbValidatePathResult.CreateNodes;
                }
                else if (!FileSystemHelper.IsDirExists(e.Path))
                {
                    // A path that is not an existing directory is rejected, so the edit keeps its
                    // previous path. Existing directories are accepted here, and _currentPath is
                    // updated later in PathChanged.
                    e.ValidationResult = BreadCrumbValidatePathResult.Cancel;
                }
                else
                {
                    e.ValidationResult = BreadCrumbValidatePathResult.CreateNodes;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex, "Error");
            }
        }

        /// <summary>
        /// 路径编辑改为输入模式。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBreadCrumbRootGlyphClick(object sender, EventArgs e)
        {
            try
            {
                // Clicking the root glyph switches the control to text editing and selects the
                // whole path, so typing replaces it.
                editBreadCrumb.Properties.BreadCrumbMode = BreadCrumbMode.Edit;
                editBreadCrumb.SelectAll();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex, "Error");
            }
        }
       
        /// <summary>
        /// 显示历史记录面板。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Properties_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            try
            {
                BreadCrumbEdit editBreadCrumb = sender as BreadCrumbEdit;
                // Reacts only to a button whose caption is "ShowHistory". The local variable
                // shadows the field, and the current navigation history is appended to the
                // dropdown history before the popup opens.
                if ("ShowHistory".Equals(e.Button.Caption))
                {
                    editBreadCrumb.Properties.History.AddRange(this.editBreadCrumb.GetNavigationHistory());
                    editBreadCrumb.ShowPopup();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex, "Error");
            }
        }

        /// <summary>
        /// 节点单击事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void editBreadCrumb_Properties_NodeClick(object sender, BreadCrumbNodeClickEventArgs e)
        {
            try
            {
                //路径为空时显示此电脑
                if (string.IsNullOrWhiteSpace(e.Node.Path)) //“此电脑”节点
                {
                    // Setting the special name lets OnBreadCrumbValidatePath accept it, and
                    // RefreshFileView then shows the fixed drives.
                    editBreadCrumb.Path = "此电脑";
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex, "Error");
            }
        }

        /// <summary>
        /// 下拉箭头按钮单击事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Properties_NodeDropDownButtonClick(object sender, BreadCrumbNodeClickEventArgs e)
        {
            try
            {
                BreadCrumbNode node = e.Node;
                // The root node's drop-down lists fixed entries: recent, this computer, network
                // disks, desktop, documents, music, pictures and videos. AppendNode skips captions
                // already present, so opening the drop-down again adds nothing new.
                if (node.Caption == "Root") //如果是根节点
                {
                    AppendNode(node, new BreadCrumbNode("最近", Environment.GetFolderPath(Environment.SpecialFolder.Recent)));
                    AppendNode(node, new BreadCrumbNode("此电脑", "此电脑"));
                    AppendNode(node, new BreadCrumbNode("网络磁盘", "网络磁盘"));
                    AppendNode(node, new BreadCrumbNode("桌面", Environment.GetFolderPath(Environment.SpecialFolder.Desktop)));
                    AppendNode(node, new BreadCrumbNode("文档", Environment.GetFolderPath(Environment.SpecialFolder.Personal)));
                    AppendNode(node, new BreadCrumbNode("音乐", Environment.GetFolderPath(Environment.SpecialFolder.MyMusic)));
                    AppendNode(node, new BreadCrumbNode("图片", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)));
                    AppendNode(node, new BreadCrumbNode("视频", Environment.GetFolderPath(Environment.SpecialFolder.MyVideos)));
                    return;
                }
                if (node.Caption == "此电脑")
                {
                    // Lists every drive reported by DriveInfo, not only fixed ones, with the
                    // drive's RootDirectory as the node value.
                    foreach (var drive in DriveInfo.GetDrives())
                    {
                        AppendNode(node, new BreadCrumbNode(drive.Name, drive.RootDirectory));
                    }
                    return;
                }
                // Any other node lists its subfolders, using the folder name as both caption and
                // value. A node whose path no longer exists gets no children.
                var path = node.Path; //非（第一层）根节点
                if (!FileSystemHelper.IsDirExists(path)) return;
                string[] subFolders = FileSystemHelper.GetSubFolders(path);
                for (int i = 0; i < subFolders.Length; i++)
                {
                    string name = FileSystemHelper.GetDirName(subFolders[i]);
                    AppendNode(node, new BreadCrumbNode(name, name, true));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex, "Error");
            }
        }

        /// <summary>
        /// 添加BreadCrumb节点
        /// </summary>
        /// <param name="rootNode">要加入的根节点</param>
        /// <param name="nodeNew">要新加入的节点</param>
        private void AppendNode(BreadCrumbNode rootNode, BreadCrumbNode nodeNew)
        {
            if (rootNode == null) return;
            // Duplicate check by exact, case-sensitive caption. A node whose caption already
            // exists under rootNode is dropped, even if its value differs.
            List<BreadCrumbNode> childNodes = rootNode.ChildNodes.ToList();
            int i = childNodes.FindIndex(v => v.Caption.Equals(nodeNew.Caption));
            if (i > -1) return;
            rootNode.ChildNodes.Add(nodeNew);
        }

        /// <summary>
        /// 搜索文本改变时过滤显示数据。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEditSearchTextChanged(object sender, EventArgs e)
        {
            try
            {
                // Filtering is done through the explorer view's find filter. RefreshFileView
                // clears it on every path change.
                winExplorerView.FindFilterText = EditSearch.Text;
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("文件查询异常：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 回退按钮。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBackButtonClick(object sender, EventArgs e)
        {
            try
            {
                // Back, forward and up only move the bread-crumb. The listing is reloaded through
                // the path change that follows.
                editBreadCrumb.GoBack();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("路径回退异常：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 下一个按钮（后一个）。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNextButtonClick(object sender, EventArgs e)
        {
            try
            {
                editBreadCrumb.GoForward();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal(ex.Message, ex);
            }
        }

        /// <summary>
        /// 向上按钮（上一层）。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUpButtonClick(object sender, EventArgs e)
        {
            try
            {
                editBreadCrumb.GoUp();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex, "Error");
            }
        }


        /// <summary>
        /// 更换视图样式。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbViewStyle_SelectedValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                // An empty selection is ignored. Changing the style reloads the listing, because
                // icon size and type (GetItemSizeType and GetItemSize) and the custom icon index
                // all depend on the style.
                ImageComboBoxItem item = (ImageComboBoxItem)cbViewStyle.SelectedItem;
                if (item == null) return;
                ViewStyle = (WinExplorerViewStyle)item.Value;
                winExplorerView.OptionsView.Style = ViewStyle;
                SwitchView();
                RefreshFileView();
                gridControl.Refresh();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("视图样式更新异常：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 历史记录按钮单击事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnNavigationHistory_Click(object sender, EventArgs e)
        {
            try
            {
                // The menu is rebuilt on each open, so it always reflects the current history.
                navigationMenu.ItemLinks.Clear();
                navigationMenu.ItemLinks.AddRange(GetNavigationHistroryItems().ToArray());
                // Opens the menu 10 px below the history button's bottom edge, converted to screen
                // coordinates.
                navigationMenu.ShowPopup(PointToScreen(new Point(btnNavigationHistory.Left, btnNavigationHistory.Bottom + 10)));
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("历史记录显示异常：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 历史记录数据再加载。
        /// </summary>
        /// <returns></returns>
        private IEnumerable<BarItem> GetNavigationHistroryItems()
        {
            // Walks the history from the newest entry to the oldest and skips empty paths. Each
            // item keeps its original index in Tag, and the entry at the current index is shown
            // checked. Being an iterator, it only builds items when ToArray enumerates them.
            BreadCrumbHistory history = editBreadCrumb.GetNavigationHistory();
            for (int i = history.Count - 1; i >= 0; i--)
            {
                BreadCrumbHistoryItem historyItem = history[i];
                if (historyItem == null || string.IsNullOrWhiteSpace(historyItem.Path)) continue;
                BarCheckItem item = new BarCheckItem();
                item.Tag = i;
                item.Caption = FileSystemHelper.GetDirName(historyItem.Path);
                item.ItemClick += OnNavigationMenuItemClick;
                item.Checked = editBreadCrumb.GetNavigationHistoryCurrentItemIndex() == i;
                yield return item;
            }
        }

        /// <summary>
        /// 加载选择点击事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNavigationMenuItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Jumps to the chosen history position, then refreshes which navigation buttons
                // are enabled.
                editBreadCrumb.SetNavigationHistoryCurrentItemIndex((int)e.Item.Tag);
                UpdateButtons();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex, "Error");
            }
        }

        /// <summary>
        /// 更新按钮值。
        /// </summary>
        private void UpdateButtons()
        {
            int itemsCount = GetSelectedEntries(false).Count();
            // The up, back and forward buttons are enabled exactly when the bread-crumb reports
            // that it can move that way.
            btnUpTo.Enabled = editBreadCrumb.CanGoUp;
            btnBack.Enabled = editBreadCrumb.CanGoBack;
            btnForward.Enabled = editBreadCrumb.CanGoForward;
        }

        /// <summary>
        /// 得到选择的文件集合。
        /// </summary>
        /// <param name="sort"></param>
        /// <returns></returns>
        private List<FileSystemEntry> GetSelectedEntries(bool sort)
        {
            List<FileSystemEntry> res = new List<FileSystemEntry>();
            // Row handles come from whichever view is currently the main view, and each row is
            // cast to FileSystemEntry.
            int[] selection = gridControl.MainView == gridListView ? gridListView.GetSelectedRows() : winExplorerView.GetSelectedRows();
            for (int i = 0; i < selection.Length; i++)
            {

                if (gridControl.MainView == gridListView)
                {
                    var row = (FileSystemEntry)gridListView.GetRow(selection[i]);
                    res.Add(row);
                }
                else
                {
                    var row = (FileSystemEntry)winExplorerView.GetRow(selection[i]);
                    res.Add(row);
                }
            }
            // Sorting uses FileSytemEntryComparer. ViewFileSelectChanged requests it, so its
            // "first accepted path" is taken in comparer order, not in click order.
            if (sort) res.Sort(new FileSytemEntryComparer());
            return res;
        }

        /// <summary>
        /// 切换视图（用户需要预览时使用）。
        /// </summary>
        private void SwitchView()
        {
            // The List and Content styles use the plain grid view with a custom-drawn name cell.
            // The other styles use the explorer view and its image columns.
            if (ViewStyle == WinExplorerViewStyle.Content || ViewStyle == WinExplorerViewStyle.List)
            {
                gridControl.MainView = gridListView;
            }
            else
            {
                gridControl.MainView = winExplorerView;
            }
            gridControl.Refresh();
        }


        /// <summary>
        /// 数据源更新后操作。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridListView_DataSourceChanged(object sender, System.EventArgs e)
        {
            // The grid view builds its columns from the bound entries. Check, group and image are
            // hidden, and the path column is shown only in the Content style. The indexer looks
            // columns up by field name, so those fields must exist on the bound type.
            if (gridListView.DataSource == null) return;
            gridListView.Columns[columnCheck.FieldName].Visible = false;
            gridListView.Columns[columnGroup.FieldName].Visible = false;
            gridListView.Columns[columnImage.FieldName].Visible = false;
            gridListView.Columns[columnPath.FieldName].Visible = ViewStyle == WinExplorerViewStyle.Content;
            gridListView.Columns[columnName.FieldName].BestFit();
            gridListView.Columns[columnName.FieldName].MinWidth = 100;
            gridListView.Columns[columnName.FieldName].OptionsFilter.AllowFilter = false;
            gridListView.Columns[columnName.FieldName].Caption = "名称";
            gridListView.Columns[columnPath.FieldName].OptionsFilter.AllowFilter = false;
            gridListView.Columns[columnPath.FieldName].Caption = "路径";
        }

        /// <summary>
        /// 绘制单元格事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridListView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            // Draws a 16×16 icon 10 px in from the cell's left edge and the name after it. For a
            // cell at X = 0 and 300 px wide, the icon spans 10–26 and the text rectangle starts at
            // 16 + 13 = 29, with a width of 271. The entry is looked up by row handle directly in
            // the bound FileSystemEntryCollection.
            if (e.Column.FieldName != columnName.FieldName) return; //只绘制文件名列
            FileSystemEntryCollection data = (FileSystemEntryCollection)gridControl.DataSource;
            Image img = data[e.RowHandle].Image;
            string text = data[e.RowHandle].Name;
            Point point = new Point(e.Bounds.Location.X + 10, e.Bounds.Location.Y);
            Rectangle rect = new Rectangle(point, new Size(16, 16));
            int row = 13;
            Rectangle textBounds = new Rectangle(e.Bounds.X + rect.Width + row, e.Bounds.Y, e.Bounds.Width - rect.Width - row, e.Bounds.Height);
            e.Graphics.DrawImage(img, rect);
            e.Graphics.DrawString(text, e.Appearance.Font, e.Appearance.GetForeBrush(e.Cache), textBounds, StringFormat.GenericDefault);
            e.Handled = true;
        }

        /// <summary>
        /// 行单击事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridListView_RowClick(object sender, DevExpress.XtraGrid.Views.Grid.RowClickEventArgs e)
        {
            try
            {
                // Only left clicks count. Every left click first refreshes FileName, FileNames and
                // the text box, and only a double click goes further.
                if (e.Button != MouseButtons.Left) return;
                ViewFileSelectChanged();
                if (e.Clicks != 2) return;

                FileSystemEntryCollection data = (FileSystemEntryCollection)gridControl.DataSource;
                FileSystemEntry directoryEntry = data[e.RowHandle];
                if (directoryEntry == null) return;
                string ext = Path.GetExtension(directoryEntry.Path);
                // A double-clicked entry is accepted when its extension is in the filter list,
                // when the filter is ".*" and the entry is a file, when it is a recognized grid
                // folder, or when it is a .gdb. The extension from Path.GetExtension keeps its
                // case, while the list is lower-cased, and Contains compares them exactly.
                if (_extensionTemp.Contains(ext) //Folder(依文件类型判断)
                    || _extensionTemp.Contains(".*") && File.Exists(directoryEntry.Path)
                    || _gridFolderNames?.FindIndex(v => Path.GetFileName(directoryEntry.Path).ToLower().Equals(v.ToLower())) > -1
                        || ".gdb".Equals(Path.GetExtension(directoryEntry.Path), StringComparison.OrdinalIgnoreCase)) //格网数据目录
                {
                    // An existing selection is kept. The double-clicked path becomes the result
                    // only when FileNames is empty. Setting DialogResult then closes the modal
                    // dialog.
                    FileName = FileNames.Count < 1 ? directoryEntry.Path : FileName;
                    if (FileNames.Count < 1)
                    {
                        FileNames.Add(directoryEntry.Path);
                    }

                    DialogResult = DialogResult.OK;
                    return;
                }
                // Otherwise the path is remembered for UpdatePath and the selection is cleared. A
                // file goes through the OK button, which only closes if the click at the top of
                // this method already set FileName. A folder is passed to the entry's DoAction,
                // with this form as the navigation target.
                _pathTemp = directoryEntry.Path;
                gridListView.ClearSelection();
                if (File.Exists(directoryEntry.Path))
                {
                    btnOk.PerformClick();
                    return;
                }
                directoryEntry.DoAction(this);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex, "Error");
            }
        }

        /// <summary>
        /// 选择文件改变事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWinExplorerViewSelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            // Explorer-view selection changes use the same routine as clicks in the grid view.
            ViewFileSelectChanged();
        }

        /// <summary>
        /// 选择文件修改。
        /// </summary>
        private void ViewFileSelectChanged()
        {
            try
            {
                // Rebuilds FileNames from the sorted selection, keeping only entries the active
                // filter allows. With no filter, files, grid folders and .gdb folders are kept.
                // With "*", directories are kept. With a list containing ".png", matching files or
                // grid folders are kept. With ".gdb", matching non-.gdb files or .gdb directories
                // are kept. Otherwise only matching extensions are kept.
                UpdateButtons();
                List<string> fileNames = new List<string>(); //编辑框显示数据
                FileNames = new List<string>(); //选择文件集合
                foreach (var entry in GetSelectedEntries(true))
                {
                    string ext = Path.GetExtension(entry.Path);
                    if (_extensionTemp.Contains(".*") || _extensionTemp.Count < 1) //全部绘制或没有过滤条件
                    {
                        bool isFile = File.Exists(entry.Path);
                        bool isFolder = Directory.Exists(entry.Path) && _gridFolderNames?.FindIndex(v => Path.GetFileName(entry.Path).Equals(v, StringComparison.OrdinalIgnoreCase)) > -1;
                        bool isGdb = Directory.Exists(entry.Path) && ".gdb".Equals(ext, StringComparison.OrdinalIgnoreCase);
                        if (!isFile && !isFolder && !isGdb) continue;
                    }
                    else if (_extensionTemp.Count == 1 && "*".Equals(_extensionTemp[0]))
                    {
                        // Under the folder filter, the first selected entry that is not a
                        // directory ends the whole method. FileNames is left empty and the text
                        // box keeps its old value.
                        if (!Directory.Exists(entry.Path)) return;
                    }
                    else if (_extensionTemp.Contains(".png")) //特殊：栅格目录数据 
                    {
                        bool isExtension = _extensionTemp.FindIndex(v => ext.Equals(v, StringComparison.OrdinalIgnoreCase)) > -1;
                        bool isFolder = Directory.Exists(entry.Path) && _gridFolderNames?.FindIndex(v => Path.GetFileName(entry.Path).Equals(v, StringComparison.OrdinalIgnoreCase)) > -1;
                        if (!isExtension && !isFolder) continue;
                    }
                    else if (_extensionTemp.Contains(".gdb"))
                    {
                        bool isExtension = _extensionTemp.FindIndex(v => ext.Equals(v, StringComparison.OrdinalIgnoreCase)) > -1 && !".gdb".Equals(ext, StringComparison.OrdinalIgnoreCase);
                        bool isGdb = Directory.Exists(entry.Path) && ".gdb".Equals(ext, StringComparison.OrdinalIgnoreCase);
                        if (!isExtension && !isGdb) continue;
                    }
                    else //根据指定格式判断
                    {
                        bool isExtension = _extensionTemp.FindIndex(v => ext.Equals(v, StringComparison.OrdinalIgnoreCase)) > -1;
                        if (!isExtension) continue;
                    }
                    // FileName takes the first path accepted in the current selection, while
                    // FileNames is rebuilt on every call.
                    FileName = FileNames.Count < 1 ? entry.Path : FileName;
                    // In single-select mode, only the first accepted entry is kept and the rest of
                    // the loop is skipped.
                    if (!AllowMultiSelect && FileNames.Count > 0) break;
                    FileNames.Add(entry.Path);
                    fileNames.Add(entry.Name);
                }
                // Shows the accepted entries' display names joined by "、". For example, two
                // selected entries named a and b show as "a、b".
                txtFileName.EditValue = string.Join("、", fileNames.ToArray());
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("选择文件异常：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 键盘按下事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWinExplorerViewKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                // Enter opens the last selected entry when it is a folder. Files and an empty
                // selection are ignored here.
                if (e.KeyCode != Keys.Return) return;
                FileSystemEntry directoryEntry = GetSelectedEntries(false).LastOrDefault();
                if (directoryEntry == null || File.Exists(directoryEntry.Path)) return;
                directoryEntry.DoAction(this);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex, "Error");
            }
        }

        /// <summary>
        /// 大图标预览视图双击事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWinExplorerViewItemDoubleClick(object sender, WinExplorerViewItemDoubleClickEventArgs e)
        {
            try
            {
                // Follows the same accept-or-open rules as the double-click branch of
                // GridListView_RowClick, but takes the entry from the clicked item's row key.
                if (e.MouseInfo.Button != MouseButtons.Left) return;
                FileSystemEntry directoryEntry = (FileSystemEntry)e.ItemInfo.Row.RowKey;
                if (directoryEntry == null) return;
                string ext = Path.GetExtension(directoryEntry.Path);
                if (_extensionTemp.Contains(ext) //Folder(依文件类型判断)
                    || _extensionTemp.Contains(".*") && File.Exists(directoryEntry.Path)
                    || _gridFolderNames?.FindIndex(v => Path.GetFileName(directoryEntry.Path).ToLower().Equals(v.ToLower())) > -1
                        || ".gdb".Equals(Path.GetExtension(directoryEntry.Path), StringComparison.OrdinalIgnoreCase)) //格网数据目录
                {
                    FileName = FileNames.Count < 1 ? directoryEntry.Path : FileName;
                    if (FileNames.Count < 1)
                    {
                        FileNames.Add(directoryEntry.Path);
                    }
                    DialogResult = DialogResult.OK;
                    return;
                }
                _pathTemp = directoryEntry.Path;
                winExplorerView.ClearSelection();
                if (File.Exists(directoryEntry.Path))
                {
                    btnOk.PerformClick();
                    return;
                }
                directoryEntry.DoAction(this);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message, ex, "Error");
            }
        }

        /// <summary>
        /// 路径改变事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditBreadCrumb_PathChanged(object sender, BreadCrumbPathChangedEventArgs e)
        {
            try
            {
                // A blank path is stored as "此电脑", so RefreshFileView shows the drive list.
                _currentPath = string.IsNullOrWhiteSpace(e.Path) ? "此电脑" : e.Path;
                winExplorerView.OptionsView.Style = string.IsNullOrWhiteSpace(_currentPath) ? WinExplorerViewStyle.Tiles : winExplorerView.OptionsView.Style;
                RefreshFileView();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("打开路径异常", ex);
            }
        }

        /// <summary>
        /// 修改路径重新加载显示数据。
        /// </summary>
        private void RefreshFileView()
        {
            // files comes back null when _currentPath is not an existing directory, as with the
            // special names. The else branches then show network drives for "网络磁盘" and fixed
            // drives for anything else. For example, "此电脑" gives the local drive list.
            FilterFileByExtension(_currentPath, _extensionTemp, out FileSystemEntryCollection files);
            ImageComboBoxItem item = (ImageComboBoxItem)cbViewStyle.SelectedItem;
            ViewStyle = (WinExplorerViewStyle)item.Value;
            Cursor cursor = Cursor.Current;
            // A wait cursor is shown while the data source is replaced and restored after the
            // refresh.
            Cursor.Current = Cursors.WaitCursor;
            if (files != null)
            {
                gridControl.DataSource = UpdateCustomIcon(files);
            }
            else if ("网络磁盘".Equals(_currentPath) || "网络磁盘\\".Equals(_currentPath))
            {
                gridControl.DataSource = GetNetworkDrive();
            }
            else
            {
                gridControl.DataSource = GetFixedDrive();
            }
            winExplorerView.RefreshData();
            gridControl.Refresh();
            // Each reload clears the search text and the find filter, so a search never carries
            // over to another folder.
            EditSearch.Properties.NullText = "搜索";
            EditSearch.EditValue = null;
            winExplorerView.FindFilterText = string.Empty;
            Cursor.Current = cursor;
            // Selections in both views are cleared after rebinding, so selection state from the
            // previous folder does not remain.
            winExplorerView.ClearSelection();
            gridListView.ClearSelection();
            gridControl.RefreshDataSource();
        }

        /// <summary>
        /// 更新自定义图表。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private FileSystemEntryCollection UpdateCustomIcon(FileSystemEntryCollection data)
        {
            // Replaces the image of .gdb and .mdb entries (matched by lower-cased extension) and
            // of recognized grid folders (matched by name). When more than one rule matches, the
            // later one wins. The image is taken from the list at the integer value of the
            // explorer view's current style.
            if (data == null || data.Count < 1 || _customFileIocn == null || _customFileIocn.Count < 1) return data;
            var style = winExplorerView.OptionsView.Style;
            foreach (var temp in data)
            {
                List<Image> imgs = null;
                if (".gdb".Equals(Path.GetExtension(temp.Path).ToLower()))
                {
                    imgs = _customFileIocn != null && _customFileIocn.ContainsKey(".gdb") ? _customFileIocn[".gdb"] : null;
                }

                if (".mdb".Equals(Path.GetExtension(temp.Path).ToLower()))
                {
                    imgs = _customFileIocn != null && _customFileIocn.ContainsKey(".mdb") ? _customFileIocn[".mdb"] : null;
                }

                if (_gridFolderNames?.FindIndex(v => Path.GetFileName(temp.Path).ToLower().Equals(v.ToLower())) > -1)
                {
                    imgs = _customFileIocn != null && _customFileIocn.ContainsKey("grid") ? _customFileIocn["grid"] : null;
                }

                if (imgs == null) continue;
                temp.Image = imgs[(int)style];
            }
            return data;
        }

        /// <summary>
        /// 扩展名过滤文件集合。
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="extensions"></param>
        /// <param name="files"></param>
        private void FilterFileByExtension(string folder, List<string> extensions, out FileSystemEntryCollection files)
        {
            // files stays null for a blank or missing folder, which is how RefreshFileView
            // recognizes the special names.
            files = null;
            if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder)) return;
            // Under the folder filter, opening a folder also records it as the result. FileName and
            // FileNames are set to it, so OK can return the folder being viewed.
            if (navBar.SelectedLink != null && navBar.SelectedLink.Caption.Equals(navFolder.Caption))
            {
                FileName = folder;
                FileNames.Clear();
                FileNames.Add(folder);
            }
            // Icon type and size follow ViewStyle. For example, Large asks for ExtraLarge icons at
            // 96×96, and Small asks for Small icons at 16×16.
            files = FileUtil.GetFileSystemEntries(folder, GetItemSizeType(ViewStyle), GetItemSize(ViewStyle));
            files.ShowExtensions = true;
            // The loop runs over a copy, so removing items from files does not disturb it.
            // _gridFolderNames is reset here for the new folder.
            List<FileSystemEntry> datas = files.ToList();
            _gridFolderNames = new List<string>();
            foreach (var temp in datas)
            {
                if (temp == null || string.IsNullOrWhiteSpace(temp.Path))
                {
                    files.Remove(temp);
                    continue;
                }

                // Under the folder filter ("*"), every plain file is removed and directories stay.
                if (extensions.Count == 1 && "*".Equals(extensions[0].Trim()) && File.Exists(temp.Path))
                {
                    files.Remove(temp);
                }

                //根据文件类型删除某些文件
                if ((File.Exists(temp.Path) || temp.Path.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase)) && extensions.Count > 0 && extensions.FindIndex(v => temp.Path.EndsWith(v, StringComparison.OrdinalIgnoreCase)) < 0)
                {
                    // Removes files and .gdb entries whose path ends with none of the filter
                    // extensions; other directories always stay. With [".shp", ".mdb"],
                    // "roads.shp" stays, "a.txt" and "x.gdb" are removed, and the folder "data"
                    // stays. An empty list removes nothing.
                    files.Remove(temp);
                }

                // IsGridData appends each recognized folder's name to _gridFolderNames. Under the
                // raster filter, the entry is then kept in the listing.
                if (IsGridData(temp.Path, ref _gridFolderNames)) //格网数据目录                   
                {
                    if (navBar.SelectedLink != null && navBar.SelectedLink.Caption.Equals(navRaster.Caption))
                    {
                        if (files.First(v => v.Path.Equals(temp.Path, StringComparison.OrdinalIgnoreCase)) == null)
                        {
                            files.Add(temp);
                        }
                    }
                }
            }

            //if格网数据目录有子文件则删除
            //如：o1001/o1001c1
            if (_gridFolderNames.Count < 1 || (navBar.SelectedLink != null && navBar.SelectedLink.Caption.Equals(navRaster.Caption))) return;
            // Unless no grid folders were found or the raster filter is active, this removes
            // entries named "info" and entries whose name starts with a grid folder's name. For
            // example, with grid folder "o1001", the sibling "o1001c1" is removed.
            List<FileSystemEntry> delData = new List<FileSystemEntry>();
            foreach (var temp in files)
            {
                if (temp == null || string.IsNullOrWhiteSpace(temp.Path) || "info".Equals(Path.GetFileName(temp.Path), StringComparison.OrdinalIgnoreCase))
                {
                    delData.Add(temp);
                    continue;
                }

                // The grid folder itself is kept unless link index 0 is selected. With index 0,
                // its own name matches its prefix pattern, so it is removed too.
                if (navBarGroup1.SelectedLinkIndex != 0 && _gridFolderNames.FindIndex(v => Path.GetFileName(temp.Path).ToLower().Equals(v.ToLower())) > -1) continue;
                if (_gridFolderNames.FindIndex(v => Regex.IsMatch(Path.GetFileName(temp.Path).ToLower(), "^(" + v.ToLower() + ")")) < 0) continue;
                delData.Add(temp);
            }
            foreach (var temp in delData)
            {
                if (!files.Contains(temp)) break;
                files.Remove(temp);
            }
        }

        /// <summary>
        /// 判断是否是网格数据目录。
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="gridFolder"></param>
        /// <returns></returns>
        public bool IsGridData(string filePath, ref List<string> gridFolder)
        {
            // A folder counts as grid data when it directly contains at least one *.adf file, is
            // not a .gdb, and its name is not "<known grid>c<digit>". For example, "o1001c1" is
            // excluded when "o1001" was found earlier in the same listing. A directory that cannot
            // be read counts as not grid. Recognized names are added to the list passed by
            // reference.
            if (string.IsNullOrWhiteSpace(filePath)) return false;
            bool isGrid;
            try
            {
                isGrid = Directory.Exists(filePath)
                          && Directory.GetFiles(filePath, "*.adf", SearchOption.TopDirectoryOnly).Length != 0
                          && !filePath.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase)
                          && gridFolder.FindIndex(v => Regex.IsMatch(Path.GetFileName(filePath).ToLower(), "^(" + v.ToLower() + "c\\d)$")) < 0;
            }
            catch (UnauthorizedAccessException)
            {
                isGrid = false;
            }
            if (isGrid) gridFolder.Add(Path.GetFileNameWithoutExtension(filePath));
            return isGrid;
        }

        /// <summary>
        /// 得到图标大小类型。
        /// </summary>
        /// <param name="viewStyle"></param>
        /// <returns></returns>
        private IconSizeType GetItemSizeType(WinExplorerViewStyle viewStyle)
        {
            // Maps view styles to icon size types: ExtraLarge and Large to ExtraLarge, List and
            // Small to Small, and Tiles, Medium and Content to Medium. Any other value falls back
            // to ExtraLarge.
            switch (viewStyle)
            {
                case WinExplorerViewStyle.ExtraLarge:
                case WinExplorerViewStyle.Large:
                    return IconSizeType.ExtraLarge;
                case WinExplorerViewStyle.List:
                case WinExplorerViewStyle.Small:
                    return IconSizeType.Small;
                case WinExplorerViewStyle.Tiles:
                case WinExplorerViewStyle.Medium:
                case WinExplorerViewStyle.Content:
                    return IconSizeType.Medium;
                default:
                    return IconSizeType.ExtraLarge;
            }
        }

        /// <summary>
        /// 得到视图图片大小。
        /// </summary>
        /// <param name="viewStyle"></param>
        /// <returns></returns>
        private Size GetItemSize(WinExplorerViewStyle viewStyle)
        {
            // Pixel sizes requested per style: 256 for ExtraLarge, 96 for Large, 32 for Content
            // and 16 for Small. Every other style, including List, Tiles and Medium, gets 96×96.
            switch (viewStyle)
            {
                case WinExplorerViewStyle.ExtraLarge:
                    return new Size(256, 256);
                case WinExplorerViewStyle.Large:
                    return new Size(96, 96);
                case WinExplorerViewStyle.Content:
                    return new Size(32, 32);
                case WinExplorerViewStyle.Small:
                    return new Size(16, 16);
                default:
                    return new Size(96, 96);
            }
        }

        /// <summary>
        /// 得到本地磁盘。
        /// </summary>
        /// <returns></returns>
        private FileSystemEntryCollection GetFixedDrive()
        {
            // Builds one entry per drive returned by the helper, skipping network drives. Reading
            // DriveFormat throws for a drive that is not ready, and the catch then logs it and
            // moves on to the next drive.
            FileSystemEntryCollection res = new FileSystemEntryCollection();
            IEnumerable<DriveInfo> drives = FileSystemHelper.GetFixedDrives();
            foreach (var driver in drives)
            {
                try
                {
                    if (driver.DriveType == DriveType.Network) continue;
                    string volume = driver.DriveFormat;
                    string lable = "";
                    switch (driver.DriveType)
                    {
                        case DriveType.Fixed:
                            lable = "本底磁盘";
                            break;
                        case DriveType.Removable:
                            lable = "移动存储设备";
                            break;
                        case DriveType.CDRom:
                            lable = "光盘";
                            break;
                        case DriveType.Unknown:
                            lable = "未识别";
                            break;
                        default:
                            lable = "其它";
                            break;
                    }
                    // The label becomes the type text plus the part of the name up to the last
                    // colon. For example, a fixed drive named "C:\" becomes "本底磁盘（C:）". A name
                    // without a colon is used whole.
                    lable = driver.Name.Contains(":") ? lable + "（" + driver.Name.Substring(0, driver.Name.LastIndexOf(":", StringComparison.Ordinal) + 1) + "）" : lable + "（" + driver.Name + "）";
                    var path = driver.RootDirectory.FullName;
                    DirectoryEntry entry = new DirectoryEntry(lable, driver.RootDirectory.FullName, FileSystemHelper.GetImage(driver.RootDirectory.FullName, GetItemSizeType(ViewStyle), GetItemSize(ViewStyle)))
                    {
                        Path = driver.RootDirectory.FullName,
                        Image = FileSystemImageCache.Cache.GetImage(driver.RootDirectory.FullName, GetItemSizeType(ViewStyle), GetItemSize(ViewStyle))
                    };
                    res.Add(entry);
                }
                catch (Exception ex)
                {
                    LogHelper.Error("获取本地磁盘信息异常，", ex, "Error");
                }
            }
            return res;
        }

        /// <summary>
        /// 获取网络磁盘。
        /// </summary>
        /// <returns></returns>
        private FileSystemEntryCollection GetNetworkDrive()
        {
            // Same entry building as GetFixedDrive, but only network drives are kept, each
            // labelled "网络磁盘" plus its drive letter.
            FileSystemEntryCollection res = new FileSystemEntryCollection();
            DriveInfo[] drives = DriveInfo.GetDrives();
            // ReSharper disable once ImplicitlyCapturedClosure
            foreach (var driver in drives)
            {
                try
                {
                    if (!driver.DriveType.Equals(DriveType.Network)) continue;
                    string volume = driver.DriveFormat;
                    string lable = "网络磁盘";
                    lable = driver.Name.Contains(":") ? lable + "（" + driver.Name.Substring(0, driver.Name.LastIndexOf(":", StringComparison.Ordinal) + 1) + "）" : lable + "（" + driver.Name + "）";
                    var path = driver.RootDirectory.FullName;
                    DirectoryEntry entry = new DirectoryEntry(lable, driver.RootDirectory.FullName, FileSystemHelper.GetImage(driver.RootDirectory.FullName, GetItemSizeType(ViewStyle), GetItemSize(ViewStyle)))
                    {
                        Path = driver.RootDirectory.FullName,
                        Image = FileSystemImageCache.Cache.GetImage(driver.RootDirectory.FullName, GetItemSizeType(ViewStyle), GetItemSize(ViewStyle))
                    };
                    res.Add(entry);
                }
                catch (Exception ex)
                {
                    LogHelper.Error("获取网络磁盘信息异常，", ex, "Error");
                }
            }
            return res;
        }

        /// <summary>
        /// 左侧过滤筛选项选择修改事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NavBar_SelectedLinkChanged(object sender, DevExpress.XtraNavBar.ViewInfo.NavBarSelectedLinkChangedEventArgs e)
        {
            try
            {
                // Items without a Tag, such as the place items, are left to
                // NavBar_SelectedLinkChanged1. A tag is lower-cased, parsed, flattened into one
                // extension list, and ".*" or "*.*" are turned into an empty list before the
                // listing is reloaded.
                if (e.Link == null || e.Link.Item == null || string.IsNullOrWhiteSpace($"{e.Link.Item.Tag}")) return;
                Dictionary<string, List<string>> filter = ParseFilter(((string)e.Link.Item.Tag).ToLower() ?? "");
                _extensionTemp = new List<string>(filter.Values.SelectMany(v => v));

                _extensionTemp = _extensionTemp.Contains(".*") || _extensionTemp.Contains("*.*") ? new List<string>() : _extensionTemp;
                RefreshFileView();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("文件过滤异常：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 解析文件过滤格式和文件后缀。
        /// </summary>
        /// <param name="filterStr"></param>
        public Dictionary<string, List<string>> ParseFilter(string filterStr)
        {
            // Splits the text on '|', and the number of parts must be even. Each pair maps a
            // description to its extensions, each cut from the last '.' and lower-cased. For
            // example, "Excel|*.xlsx;*.xls" gives {"Excel": [".xlsx", ".xls"]}.
            Dictionary<string, List<string>> res = new Dictionary<string, List<string>>();
            string[] temp = filterStr.Split('|');
            if (temp.Length % 2 != 0)
            {
                throw new Exception(string.Format("非法的文件过滤格式：{0}。格式应为：excel|*.xlsx;*.xls", filterStr));
            }
            // ReSharper disable once ForCanBeConvertedToForeach
            for (int i = 0; i < temp.Length - 1; i++)
            {
                string format = temp[i];
                List<string> exstension = new List<string>();
                // Inside a ';' list, a part without a '.', including an empty one from a trailing
                // ';', makes Substring(-1) throw. A single pattern without a '.', such as "*", is
                // kept unchanged.
                if (temp[i + 1].Contains(";"))
                {
                    string[] es = temp[i + 1].Split(';');
                    foreach (var e in es)
                    {
                        exstension.Add(e.Substring(e.LastIndexOf('.')).ToLower());
                    }

                }
                else
                {
                    exstension.Add(temp[i + 1].Contains(".") ? temp[i + 1].Substring(temp[i + 1].LastIndexOf('.')).ToLower() : temp[i + 1]);
                }

                // A description that repeats within one filter string makes Dictionary.Add throw.
                res.Add(format, exstension);
                // Together with the loop's own increment, this advances by two, so i always points
                // at a description.
                i++;
            }
            return res;
        }

        /// <summary>
        /// 左侧常用文件夹选择修改事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NavBar_SelectedLinkChanged1(object sender, DevExpress.XtraNavBar.ViewInfo.NavBarSelectedLinkChangedEventArgs e)
        {
            try
            {
                // Only the four place items set a folder, chosen by matching captions. Any other
                // item leaves the folder empty and the method returns. The special names "此电脑" and
                // "网络磁盘" skip the existence check and are handled by validation and
                // RefreshFileView.
                if (e.Link == null || e.Link.Item == null) return;
                string folder = "";
                if (e.Link.Item.Caption.Equals(navDesktop.Caption))
                {
                    folder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                if (e.Link.Item.Caption.Equals(navComputer.Caption))
                {
                    folder = "此电脑";
                }
                if (e.Link.Item.Caption.Equals(navDocument.Caption))
                {
                    folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                if (e.Link.Item.Caption.Equals(navNetworkDisk.Caption))
                {
                    folder = "网络磁盘";
                }
                if (!Directory.Exists(folder) && !"此电脑".Equals(folder) && !"网络磁盘".Equals(folder)) return;
                editBreadCrumb.Path = folder;

            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("常用文件夹选择异常：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 文件列表按键事件（Ctrl+A 全选）。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridControl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                // Ctrl+A selects all items in the explorer view only.
                if (!e.Control || e.KeyCode != Keys.A) return;
                winExplorerView.SelectAll();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("全选文件异常：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 确定按钮(dialog确定)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimpleButton1_Click(object sender, EventArgs e)
        {
            // The dialog stays open unless a selection or double-click has already produced a
            // FileName and at least one entry in FileNames.
            if (!string.IsNullOrWhiteSpace(FileName) && FileNames != null && FileNames.Count >= 1)
            {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// 取消按钮(dialog取消)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimpleButton2_Click(object sender, EventArgs e)
        {
            // Cancel clears both results, so a caller reading them after cancel gets an empty list
            // and an empty string.
            DialogResult = DialogResult.Cancel;
            FileNames.Clear();
            FileName = "";
        }

        /// <summary>
        /// 文件显示窗体释放事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmSelectData_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Saves _currentPath, which may be a special name such as "此电脑", under the same
                // key ReadLastPath reads. A failure is only logged.
                RegistryHelper.WriteSoftWareReg("LastPath", _currentPath, @"SOFTWARE\DRAMELIO\" + AppInfo.ProjectType.GetDisplayDescription() + @"\Path", RegistryValueKind.String);
            }
            catch (Exception ex)
            {
                LogHelper.Error("保存当前路径当注册表异常：" + ex.Message, ex, "Error");
            }
        }

        /// <summary>
        /// 得到初始化目录。
        /// </summary>
        /// <returns></returns>
        private string GetInitFolderByClipBoard()
        {
            // Clipboard text that names an existing file yields that file's directory. When
            // text.IsExist() holds, a path ending in .gdb yields its parent and any other text is
            // returned as is. Otherwise the result is an empty string.
            var text = Clipboard.GetText(TextDataFormat.Text);
            if (File.Exists(text)) return Path.GetDirectoryName(text);
            if (text.IsExist())
            {
                if (text.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase))
                {
                    return Path.GetDirectoryName(text);
                }
                return text;
            }
            return "";
        }

        /// <summary>
        /// 读取上次打开路径。
        /// </summary>
        /// <returns></returns>
        public string ReadLastPath()
        {
            try
            {
                // A null registry value comes back as an empty string through the interpolation. A
                // read error returns the Recent folder instead.
                return $"{RegistryHelper.ReadSoftWareReg("LastPath", @"SOFTWARE\DRAMELIO\" + AppInfo.ProjectType.GetDisplayDescription() + @"\Path")}";
            }
            catch (Exception ex)
            {
                LogHelper.Warn("上次打开路径读取失败：" + ex.Message + "。" + ex.StackTrace, "Warn");
                return Environment.GetFolderPath(Environment.SpecialFolder.Recent);
            }
        }
        #endregion
        #region [实现IFileSystemNavigationSupports]      

        /// <summary>
        /// Exposes the folder currently shown, including the special names, to the navigation
        /// interface.
        /// </summary>
        string IFileSystemNavigationSupports.CurrentPath => _currentPath;

        void IFileSystemNavigationSupports.UpdatePath(string path)
        {
            // Navigates to the path stored by the double-click handlers just before they call
            // DoAction; the argument is not used.
            editBreadCrumb.Path = _pathTemp;
        }

        #endregion

        private void TxtFileName_EditValueChanged(object sender, EventArgs e)
        {
            // Lets a typed path drive navigation. Text longer than 259 characters is ignored. An
            // existing directory that does not end in ".gdb" (checked case-sensitively) is opened
            // directly. Otherwise its parent is opened if that exists, so "D:\data\roads.shp"
            // opens "D:\data".
            string path = $"{txtFileName.EditValue}";
            if (path.Length > 259) return;
            if (Directory.Exists(path) && !path.EndsWith(".gdb"))
            {
                editBreadCrumb.Path = path;
            }
            else
            {
                string dir = string.IsNullOrWhiteSpace(path) ? "" : Path.GetDirectoryName(path);
                if (Directory.Exists(dir))
                {
                    editBreadCrumb.Path = dir;
                }
            }
        }
    }
}
