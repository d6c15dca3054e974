/*
 * Edits a directory-structure check configuration kept in an Excel workbook. LoadConfig reads the
 * file's structure rows into _fileStructureConfigs, or starts empty when the file is new, binds
 * the list to the grid and rebuilds the rule-parameter and enum-value tabs for that file. Toolbar
 * actions add, delete and save rows, and the focused row is edited in the property grid.
 * ConfigFile is static, so all instances share one path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Navigation;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraVerticalGrid;
using DRAMELIO.Frame.UI;
using DRAMELIO.Tool.FileSystemCheck.Entity;
using DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules;
using DRAMELIO.Tool.FileSystemCheck.Properties;
using DRAMELIO.Tool.FileSystemCheck.Tools;

namespace DRAMELIO.Tool.FileSystemCheck.UcEditors
{
    /// <summary>
    /// 目录结构检查配置：编辑配置文件（Excel）中的目录结构、规则参数和枚举值
    /// </summary>
    public class UcEditConfig : XtraUserControl
    {
        /// <summary>
        /// 当前编辑的配置文件
        /// </summary>
        public static string ConfigFile { get; set; }

        /// <summary>
        /// 目录结构（每个文件（夹）一项）
        /// </summary>
        private List<FileStructureConfig> _fileStructureConfigs = new List<FileStructureConfig>();

        private BarManager barManager1;
        private Bar bar1;
        private BarButtonItem btnOpen;
        private BarButtonItem btnAddSibling;
        private BarButtonItem btnAddChild;
        private BarButtonItem btnDelete;
        private BarButtonItem btnSave;
        private BarDockControl barDockControlTop;
        private TabPane tabPane1;
        private TabNavigationPage pageStructure;
        private TabNavigationPage pageRuleParam;
        private TabNavigationPage pageEnumValue;
        private SplitContainer splitContainer1;
        private GridControl gridControl1;
        private GridView gridView1;
        private GridColumn colId;
        private GridColumn colParentId;
        private GridColumn colMatchedParameter;
        private GridColumn colIsFolder;
        private GridColumn colExtension;
        private PropertyGridControl propertyGridControl1;

        public UcEditConfig()
        {
            InitializeComponent();
            btnOpen.ItemClick += BtnOpen_ItemClick;
            // A sibling takes the focused row's ParentId and a child (next line) takes its Id;
            // with no focused row both fall back to parent id "-1".
            btnAddSibling.ItemClick += (s, e) => AddFileStructure((gridView1.GetFocusedRow() as FileStructureConfig)?.ParentId ?? "-1");
            btnAddChild.ItemClick += (s, e) => AddFileStructure((gridView1.GetFocusedRow() as FileStructureConfig)?.Id ?? "-1");
            btnDelete.ItemClick += BtnDelete_ItemClick;
            btnSave.ItemClick += BtnSave_ItemClick;
            // The property grid gets the same FileStructureConfig instance that the list holds, so
            // editing it changes the list entry directly, and the handler below only has to
            // repaint the grid.
            gridView1.FocusedRowChanged += (s, e) => propertyGridControl1.SelectedObject = gridView1.GetFocusedRow();
            gridView1.CustomColumnDisplayText += GridView1_CustomColumnDisplayText;
            propertyGridControl1.CellValueChanged += (s, e) => gridView1.RefreshData();
        }

        /// <summary>
        /// 打开配置文件（文件不存在时为新的配置，保存时创建）
        /// </summary>
        public void LoadConfig(string configFile)
        {
            ConfigFile = configFile;
            _fileStructureConfigs = new List<FileStructureConfig>();
            string message = null;
            // A missing file skips reading and keeps the empty list, which is created on save; a
            // failed read shows the message the reader passed to the callback.
            if (File.Exists(configFile) && !FileStructureConfig.ReadFileStructure(configFile, v => message = v, out _fileStructureConfigs))
            {
                XtraMessageBoxEx.ShowError(message, true);
            }
            gridControl1.DataSource = _fileStructureConfigs;
            propertyGridControl1.SelectedObject = gridView1.GetFocusedRow();

            // 规则参数、枚举值编辑均读取当前配置文件
            pageRuleParam.Controls.Clear();
            // The rule editor gets the same list object that add and delete later change in place.
            pageRuleParam.Controls.Add(new UcRuleParameterEditor(configFile, _fileStructureConfigs) { Dock = DockStyle.Fill });
            pageEnumValue.Controls.Clear();
            pageEnumValue.Controls.Add(new UcEnumValueEditor(configFile) { Dock = DockStyle.Fill });
        }

        private void BtnOpen_ItemClick(object sender, ItemClickEventArgs e)
        {
            // CheckFileExists is off so that a new file name can be typed, which LoadConfig treats
            // as a new, empty configuration.
            var openFileDialog = new OpenFileDialog { Filter = "Excel文件|*.xlsx;*.xls", CheckFileExists = false, Title = "打开或新建配置文件" };
            if (openFileDialog.ShowDialog() != DialogResult.OK) return;
            LoadConfig(openFileDialog.FileName);
        }

        /// <summary>
        /// 添加文件（夹），编号取已有最大编号加1
        /// </summary>
        private void AddFileStructure(string parentId)
        {
            // Non-numeric ids count as 0, so ids "1", "5" and "a" give 5 + 1 = 6, and an empty
            // list gives 0 + 1 = 1.
            var id = _fileStructureConfigs.Select(v => int.TryParse(v.Id, out var i) ? i : 0).DefaultIfEmpty(0).Max() + 1;
            _fileStructureConfigs.Add(new FileStructureConfig { Id = $"{id}", ParentId = parentId, IsExist = true, IsFolder = true, IgnoreCase = true });
            gridControl1.DataSource = _fileStructureConfigs;
            gridControl1.RefreshDataSource();
            // The new row's list index is turned into a row handle, since grid sorting can move
            // the row elsewhere.
            gridView1.FocusedRowHandle = gridView1.GetRowHandle(_fileStructureConfigs.Count - 1);
            propertyGridControl1.SelectedObject = gridView1.GetFocusedRow();
        }

        /// <summary>
        /// 删除当前文件（夹）及其下级
        /// </summary>
        private void BtnDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!(gridView1.GetFocusedRow() is FileStructureConfig focused)) return;
            var ids = new List<string> { focused.Id };
            // The list grows while it is scanned, so each added id is searched for its own
            // children: deleting 1 with rows 2 (parent 1) and 3 (parent 2) collects 1, 2 and 3,
            // and the Contains check stops repeats when parent links loop.
            for (var i = 0; i < ids.Count; i++)
            {
                ids.AddRange(_fileStructureConfigs.Where(v => v.ParentId == ids[i] && !ids.Contains(v.Id)).Select(v => v.Id));
            }
            _fileStructureConfigs.RemoveAll(v => ids.Contains(v.Id));
            gridControl1.RefreshDataSource();
            propertyGridControl1.SelectedObject = gridView1.GetFocusedRow();
        }

        /// <summary>
        /// 保存目录结构及其用到的规则参数
        /// </summary>
        private void BtnSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(ConfigFile))
            {
                XtraMessageBoxEx.ShowWarning("请先打开或新建配置文件");
                return;
            }
            try
            {
                // The list is split into two tables for two sheets of the same workbook; an
                // exception from any step skips the success message and is shown instead.
                FileStructureConfig.ToDataTable(_fileStructureConfigs, out var directoryStructure, out var fileNameStructure);
                ExcelTool.SaveDataToTable(ConfigFile, FileSystemCheck.FileSystemTableName, directoryStructure, false);
                ExcelTool.SaveDataToTable(ConfigFile, FileSystemCheck.RuleParamTableName, fileNameStructure, false);
                XtraMessageBoxEx.Show("目录结构配置已保存");
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowError("目录结构配置保存异常", exception);
            }
        }

        /// <summary>
        /// 名称匹配规则按“/”连接显示
        /// </summary>
        private void GridView1_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Only the match-parameter column is changed, and only when its value is a
            // MatchRuleCollection; rules named A and B show as "A/B".
            if (e.Column != colMatchedParameter || !(e.Value is MatchRuleCollection matchRules)) return;
            e.DisplayText = string.Join("/", matchRules.ToList().Select(v => v.Name));
        }

        /// <summary>
        /// The structure tab holds the grid on the left and the property grid on the right; the
        /// grid is read-only, so rows are changed only through the property grid and the toolbar.
        /// </summary>
        private void InitializeComponent()
        {
            barManager1 = new BarManager();
            bar1 = new Bar();
            btnOpen = new BarButtonItem { Caption = "打开配置", Id = 0, PaintStyle = BarItemPaintStyle.CaptionGlyph };
            btnAddSibling = new BarButtonItem { Caption = "添加同级", Id = 1, PaintStyle = BarItemPaintStyle.CaptionGlyph };
            btnAddChild = new BarButtonItem { Caption = "添加下级", Id = 2, PaintStyle = BarItemPaintStyle.CaptionGlyph };
            btnDelete = new BarButtonItem { Caption = "删除", Id = 3, PaintStyle = BarItemPaintStyle.CaptionGlyph };
            btnSave = new BarButtonItem { Caption = "保存", Id = 4, PaintStyle = BarItemPaintStyle.CaptionGlyph };
            barDockControlTop = new BarDockControl();
            tabPane1 = new TabPane();
            pageStructure = new TabNavigationPage { Caption = "目录结构" };
            pageRuleParam = new TabNavigationPage { Caption = "规则参数" };
            pageEnumValue = new TabNavigationPage { Caption = "枚举值" };
            splitContainer1 = new SplitContainer();
            gridControl1 = new GridControl();
            gridView1 = new GridView();
            colId = new GridColumn { Caption = "编号", FieldName = "Id", Visible = true, VisibleIndex = 0, Width = 60 };
            colParentId = new GridColumn { Caption = "父级目录", FieldName = "ParentId", Visible = true, VisibleIndex = 1, Width = 60 };
            colMatchedParameter = new GridColumn { Caption = "文件名匹配参数", FieldName = "MatchedParameter", Visible = true, VisibleIndex = 2, Width = 240 };
            colIsFolder = new GridColumn { Caption = "是否为文件夹", FieldName = "IsFolder", Visible = true, VisibleIndex = 3, Width = 80 };
            colExtension = new GridColumn { Caption = "扩展名", FieldName = "Extension", Visible = true, VisibleIndex = 4, Width = 100 };
            propertyGridControl1 = new PropertyGridControl();
            btnAddSibling.ImageOptions.SvgImage = Resources.添加规则;
            btnAddChild.ImageOptions.SvgImage = Resources.插入分段;
            btnDelete.ImageOptions.SvgImage = Resources.删除文件;
            btnSave.ImageOptions.SvgImage = Resources.文件保存;
            SuspendLayout();
            // 
            // barManager1
            // 
            barManager1.Bars.Add(bar1);
            barManager1.DockControls.Add(barDockControlTop);
            barManager1.Form = this;
            barManager1.Items.AddRange(new BarItem[] { btnOpen, btnAddSibling, btnAddChild, btnDelete, btnSave });
            barManager1.MaxItemId = 5;
            bar1.BarName = "Tools";
            bar1.DockStyle = BarDockStyle.Top;
            bar1.LinksPersistInfo.AddRange(new[] { new LinkPersistInfo(btnOpen), new LinkPersistInfo(btnAddSibling), new LinkPersistInfo(btnAddChild), new LinkPersistInfo(btnDelete), new LinkPersistInfo(btnSave) });
            bar1.OptionsBar.AllowQuickCustomization = false;
            bar1.OptionsBar.DrawDragBorder = false;
            barDockControlTop.Dock = DockStyle.Top;
            barDockControlTop.Manager = barManager1;
            // 
            // gridControl1
            // 
            gridControl1.Dock = DockStyle.Fill;
            gridControl1.MainView = gridView1;
            gridControl1.ViewCollection.Add(gridView1);
            gridView1.GridControl = gridControl1;
            gridView1.Columns.AddRange(new[] { colId, colParentId, colMatchedParameter, colIsFolder, colExtension });
            gridView1.OptionsBehavior.Editable = false;
            gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // splitContainer1
            // 
            propertyGridControl1.Dock = DockStyle.Fill;
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Panel1.Controls.Add(gridControl1);
            splitContainer1.Panel2.Controls.Add(propertyGridControl1);
            // 
            // tabPane1
            // 
            pageStructure.Controls.Add(splitContainer1);
            tabPane1.Dock = DockStyle.Fill;
            tabPane1.Pages.AddRange(new NavigationPageBase[] { pageStructure, pageRuleParam, pageEnumValue });
            // 
            // UcEditConfig
            // 
            Controls.Add(tabPane1);
            Controls.Add(barDockControlTop);
            Name = "UcEditConfig";
            Size = new System.Drawing.Size(900, 600);
            ResumeLayout(false);
        }
    }
}
