/*
 * A wizard dialog that gathers four lists of data paths and up to seven statistic rules, runs a
 * FaultStatistics calculation on a worker thread, and shows per-group fault rates in a grid that
 * can be exported to xlsx. The four lists cover monitoring results, metadata, background survey
 * data and fault records. Each list is loaded from the "错漏统计" section of the user INI file at
 * construction and written back after every add, remove or clear. Leaving the parameter page
 * rebuilds the rule list, and entering the calculation page turns the lists into inputs and starts
 * the thread. The shared _isRunning flag blocks a second run and page changes until the worker
 * ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Base.Import;
using DRAMELIO.Frame.Evaluate;
using DRAMELIO.Frame.UI;
using DataTable = System.Data.DataTable;
using System.IO;
using DRAMELIO.Frame.Base.Info;
using ESRI.ArcGIS.Geodatabase;
using System.Data;
using ESRI.ArcGIS.ADF;

namespace DRAMELIO.TS.Evaluate
{
    /// <summary>
    /// Page flow depends on caption substrings: the handlers match "参数", "监测成果数据", "元数据", "国土变更调查",
    /// "错漏数据" and "计算" in page Text, so renaming a page caption changes which check or action runs
    /// for it.
    /// </summary>
    public class FrmFault : XtraForm
    {
        /// <summary>
        /// Set on the UI thread just before the worker starts, and cleared by the worker when it
        /// ends or by a confirmed cancel; PrevClick, NextClick and SelectedPageChanged read it to
        /// refuse navigation and re-entry while a calculation is underway.
        /// </summary>
        bool _isRunning = false;

        /// <summary>
        /// 计算的参数
        /// </summary>
        private FaultStatistics faultStatistics;

        /// <summary>
        ///计算的结果
        /// </summary>
        private List<FaultResult> faultResults;

        /// <summary>
        /// Designer-created controls follow; the numbered sets cbxN, txtLayersN, txtToleranceN and
        /// cbxTypeN, for N from 1 to 7, each form one rule row on the parameter page that NextClick
        /// reads.
        /// </summary>
        private DevExpress.XtraWizard.WizardControl wizardControl1;
        private DevExpress.XtraWizard.WelcomeWizardPage welcomeWizardPage1;
        private DevExpress.XtraWizard.WizardPage pageSelectFault;
        private DevExpress.XtraWizard.CompletionWizardPage completionWizardPage1;
        private DevExpress.XtraEditors.ListBoxControl listFault;
        private DevExpress.XtraWizard.WizardPage pageCalculate;
        private DevExpress.XtraWizard.WizardPage pageResult;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraWizard.WizardPage pageSelectData;
        private DevExpress.XtraEditors.ListBoxControl listData;
        private DevExpress.XtraEditors.MemoEdit txtLog;
        private DevExpress.XtraEditors.ProgressBarControl progressBarControl1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem btnAddData;
        private DevExpress.XtraBars.BarButtonItem btnRemoveData;
        private DevExpress.XtraBars.BarButtonItem btnClearData;
        private DevExpress.XtraBars.PopupMenu popupMenuData;
        private DevExpress.XtraBars.PopupMenu popupMenuFault;
        private DevExpress.XtraBars.BarButtonItem btnAddFault;
        private DevExpress.XtraBars.BarButtonItem btnRemoveFault;
        private DevExpress.XtraBars.BarButtonItem btnClearFault;
        private DevExpress.XtraWizard.WizardPage wizardPage1;
        private DevExpress.XtraEditors.TextEdit txtLayers1;
        private System.Windows.Forms.CheckBox cbx1;
        private DevExpress.XtraEditors.ComboBoxEdit cbxType5;
        private DevExpress.XtraEditors.ComboBoxEdit cbxType3;
        private DevExpress.XtraEditors.ComboBoxEdit cbxType1;
        private DevExpress.XtraEditors.LabelControl labelControl12;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.TextEdit txtTolerance5;
        private DevExpress.XtraEditors.TextEdit txtTolerance3;
        private DevExpress.XtraEditors.TextEdit txtLayers5;
        private DevExpress.XtraEditors.TextEdit txtTolerance1;
        private System.Windows.Forms.CheckBox cbx5;
        private DevExpress.XtraEditors.TextEdit txtLayers3;
        private System.Windows.Forms.CheckBox cbx3;
        private DevExpress.XtraWizard.WizardPage pageBackground;
        private DevExpress.XtraEditors.ListBoxControl listBackground;
        private DevExpress.XtraEditors.LabelControl labelControl13;
        private DevExpress.XtraBars.PopupMenu popupMenuBackground;
        private DevExpress.XtraBars.BarButtonItem btnAddBackground;
        private DevExpress.XtraBars.BarButtonItem btnRemoveBackground;
        private DevExpress.XtraBars.BarButtonItem btnClearBackground;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn6;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn7;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn8;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn9;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn10;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn11;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl1;
        private DevExpress.XtraBars.BarDockControl barDockControl3;
        private DevExpress.XtraBars.BarManager barManager2;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.BarDockControl barDockControl2;
        private DevExpress.XtraBars.BarDockControl barDockControl4;
        private DevExpress.XtraBars.BarButtonItem btnExport;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn12;
        private DevExpress.XtraWizard.WizardPage wizardPage2;
        private DevExpress.XtraEditors.ComboBoxEdit cbxType6;
        private DevExpress.XtraEditors.LabelControl labelControl16;
        private DevExpress.XtraEditors.LabelControl labelControl15;
        private DevExpress.XtraEditors.LabelControl labelControl14;
        private DevExpress.XtraEditors.TextEdit txtTolerance6;
        private DevExpress.XtraEditors.TextEdit txtLayers6;
        private System.Windows.Forms.CheckBox cbx6;
        private DevExpress.XtraEditors.ListBoxControl listMetadata;
        private DevExpress.XtraEditors.LabelControl labelControl17;
        private DevExpress.XtraBars.BarButtonItem btnAddMetadata;
        private DevExpress.XtraBars.BarButtonItem btnRemoveMetadata;
        private DevExpress.XtraBars.BarButtonItem btnClearMetadata;
        private DevExpress.XtraBars.PopupMenu popupMenuMetadata;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl2;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraEditors.SimpleButton btnDownTemplate;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl5;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl3;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl4;
        private DevExpress.XtraBars.Bar bar4;
        private DevExpress.XtraBars.Bar bar5;
        private DevExpress.XtraBars.Bar bar6;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarButtonItem btnDownTempalate2;
        private DevExpress.XtraEditors.ComboBoxEdit cbxType4;
        private DevExpress.XtraEditors.ComboBoxEdit cbxType2;
        private DevExpress.XtraEditors.LabelControl labelControl23;
        private DevExpress.XtraEditors.LabelControl labelControl20;
        private DevExpress.XtraEditors.LabelControl labelControl22;
        private DevExpress.XtraEditors.LabelControl labelControl19;
        private DevExpress.XtraEditors.LabelControl labelControl21;
        private DevExpress.XtraEditors.LabelControl labelControl18;
        private DevExpress.XtraEditors.TextEdit txtTolerance4;
        private DevExpress.XtraEditors.TextEdit txtTolerance2;
        private DevExpress.XtraEditors.TextEdit txtLayers4;
        private DevExpress.XtraEditors.TextEdit txtLayers2;
        private System.Windows.Forms.CheckBox cbx4;
        private System.Windows.Forms.CheckBox cbx2;
        private DevExpress.XtraEditors.PictureEdit pictureEdit1;
        private DevExpress.XtraEditors.ComboBoxEdit cbxType7;
        private DevExpress.XtraEditors.LabelControl labelControl26;
        private DevExpress.XtraEditors.LabelControl labelControl25;
        private DevExpress.XtraEditors.LabelControl labelControl24;
        private DevExpress.XtraEditors.TextEdit txtTolerance7;
        private DevExpress.XtraEditors.TextEdit txtLayers7;
        private System.Windows.Forms.CheckBox cbx7;
        private DevExpress.XtraEditors.SimpleButton btnConvertToExcel;

        /// <summary>
        /// Rules built from the checked parameter rows in row order; cleared and refilled each time
        /// the user leaves the parameter page, and this same list object is handed to the
        /// FaultStatistics constructor.
        /// </summary>
        readonly List<FaultRule> _faultStandards = new List<FaultRule>();

        /// <summary>
        /// Dispose releases this container only when it is non-null; InitializeComponent in this
        /// class does not assign it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Wires every handler after InitializeComponent has created the controls, restores the
        /// four path lists from the INI file, and adds the red highlight rule to the result grid.
        /// </summary>
        public FrmFault()
        {
            InitializeComponent();
            btnConvertToExcel.Click += btnConvertToExcel_Click;
            btnDownTemplate.Click += btnDownTemplate_Click;
            // Both template buttons share one handler; the bar item's ItemClickEventArgs is
            // accepted by the handler's EventArgs parameter.
            btnDownTempalate2.ItemClick += btnDownTemplate_Click;
            btnAddData.ItemClick += BtnAddData_ItemClick;
            btnRemoveData.ItemClick += BtnRemoveData_ItemClick;
            btnClearData.ItemClick += BtnClearData_ItemClick;
            btnAddMetadata.ItemClick += BtnAddMetadata_ItemClick;
            btnRemoveMetadata.ItemClick += BtnRemoveMetadata_ItemClick;
            btnClearMetadata.ItemClick += BtnClearMetadata_ItemClick;
            btnAddFault.ItemClick += BtnAddFault_ItemClick;
            btnRemoveFault.ItemClick += BtnRemoveFault_ItemClick;
            btnClearFault.ItemClick += BtnClearFault_ItemClick;
            btnAddBackground.ItemClick += BtnAddBackground_ItemClick;
            btnRemoveBackground.ItemClick += BtnRemoveBackground_ItemClick;
            btnClearBackground.ItemClick += BtnClearBackground_ItemClick;
            btnExport.ItemClick += BtnExport_ItemClick;

            // These four wizard events carry all page validation, the start of the calculation and
            // the guards against leaving while it runs.
            wizardControl1.NextClick += WizardControl1_NextClick;
            wizardControl1.PrevClick += WizardControl1_PrevClick;
            wizardControl1.CancelClick += WizardControl1_CancelClick;
            wizardControl1.SelectedPageChanged += WizardControl1_SelectedPageChanged;

            #region 读取历史数据

            // The INI value holds paths joined by ';'; blank pieces, such as those from an empty
            // value or a doubled separator, are skipped, so "a.gdb;;b.gdb" yields two list items.
            string[] filePaths1 = IniHelper.GetValue(AppInfo.UserConfigFile, "错漏统计", "检查数据").Split(';');
            listData.Items.Clear();
            foreach (var item in filePaths1)
            {
                if (string.IsNullOrWhiteSpace(item))
                {
                    continue;
                }
                listData.Items.Add(item);
            }

            // Same restore for the metadata list, from its own key.
            string[] filePaths2 = IniHelper.GetValue(AppInfo.UserConfigFile, "错漏统计", "元数据").Split(';');
            listMetadata.Items.Clear();
            foreach (var item in filePaths2)
            {
                if (string.IsNullOrWhiteSpace(item))
                {
                    continue;
                }
                listMetadata.Items.Add(item);
            }

            // Same restore for the background survey list.
            string[] filePaths3 = IniHelper.GetValue(AppInfo.UserConfigFile, "错漏统计", "本底数据").Split(';');
            listBackground.Items.Clear();
            foreach (var item in filePaths3)
            {
                if (string.IsNullOrWhiteSpace(item))
                {
                    continue;
                }
                listBackground.Items.Add(item);
            }

            // Same restore for the fault data list.
            string[] filePaths4 = IniHelper.GetValue(AppInfo.UserConfigFile, "错漏统计", "错漏数据").Split(';');
            listFault.Items.Clear();
            foreach (var item in filePaths4)
            {
                if (string.IsNullOrWhiteSpace(item))
                {
                    continue;
                }
                listFault.Items.Add(item);
            }

            #endregion

            // Rows whose Fault exceeds Tolerance are drawn in red: with Tolerance 0.02 and Fault
            // 0.035 the row turns red, while a Fault of -1 from a zero-area group stays uncoloured
            // for any tolerance of -1 or more.
            var formatCondition = new StyleFormatCondition();
            formatCondition.Appearance.ForeColor = System.Drawing.Color.Red;
            formatCondition.Appearance.Options.UseForeColor = true;
            formatCondition.Condition = FormatConditionEnum.Expression;
            formatCondition.Expression = "[Tolerance] < [Fault]";
            gridView1.FormatConditions.Add(formatCondition);
        }

        #region 向导

        // 增加监测成果数据
        private void BtnAddData_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // OpenFolderDialog picks one folder; nothing changes unless the user confirms.
            OpenFolderDialog dialog = new OpenFolderDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // A folder that is itself a _CSJC2024.gdb database is added directly; any other
                // folder is searched recursively for such databases. Paths already listed are
                // skipped.
                if (dialog.SelectedPath.EndsWith("_CSJC2024.gdb", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!listData.Items.Contains(dialog.SelectedPath))
                    {
                        listData.Items.Add(dialog.SelectedPath);
                    }
                }
                else
                {
                    // SearchFolder returns null after showing the error, and this early return
                    // also skips rewriting the INI value.
                    string[] dirs = SearchFolder(() => Directory.GetDirectories(dialog.SelectedPath, "*_CSJC2024.gdb", SearchOption.AllDirectories));
                    if (dirs == null)
                        return;
                    foreach (var dir in dirs)
                    {
                        if (!listData.Items.Contains(dir))
                        {
                            listData.Items.Add(dir);
                        }
                    }
                }

                // The INI value is written only while the list has items; the joined text "a;b;"
                // is trimmed to "a;b" before saving.
                if (listData.Items.Count > 0)
                {
                    string info = "";
                    foreach (var item in listData.Items)
                    {
                        info += item + ";";
                    }
                    IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "检查数据", info.Trim(';'));
                }
            }
        }

        /// <summary>
        /// Runs a search below a chosen folder. A folder that cannot be searched is shown to the user
        /// and gives null.
        /// </summary>
        private static string[] SearchFolder(Func<string[]> search)
        {
            // The search delegate runs inside the try, so exceptions from any Directory call it
            // makes, such as a missing folder or denied access, end in the error box instead of
            // reaching the click handler.
            try
            {
                return search();
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowError("搜索文件夹失败", exception);
                return null;
            }
        }

        // 移除数据
        private void BtnRemoveData_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The SelectedItems check ensures SelectedIndex points at an item; only that one item
            // is removed, then the remaining list is saved, which writes an empty value once the
            // last item goes.
            if (listData.SelectedItems.Count > 0)
            {
                listData.Items.RemoveAt(listData.SelectedIndex);

                string info = "";
                foreach (var item in listData.Items)
                {
                    info += item + ";";
                }
                IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "检查数据", info.Trim(';'));
            }
        }

        // 清除数据
        private void BtnClearData_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Clearing needs confirmation and blanks the stored INI value along with the list.
            if (XtraMessageBoxEx.ShowQuestion("确定清空数据列表吗？"))
            {
                listData.Items.Clear();
                IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "检查数据", "");
            }
        }

        // 增加元数据 10
        private void BtnAddMetadata_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Any folder ending in .gdb is added as is; other folders are searched for databases
            // matching M2024_*.gdb. Paths already in the monitoring list are refused here, so this
            // handler never adds a monitoring database as metadata.
            OpenFolderDialog dialog = new OpenFolderDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (dialog.SelectedPath.EndsWith(".gdb", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!listMetadata.Items.Contains(dialog.SelectedPath) && !listData.Items.Contains(dialog.SelectedPath))
                    {
                        listMetadata.Items.Add(dialog.SelectedPath);
                    }
                }
                else
                {
                    string[] dirs = SearchFolder(() => Directory.GetDirectories(dialog.SelectedPath, "M2024_*.gdb", SearchOption.AllDirectories));
                    if (dirs == null)
                        return;
                    foreach (var dir in dirs)
                    {
                        if (!listMetadata.Items.Contains(dir) && !listData.Items.Contains(dir))
                        {
                            listMetadata.Items.Add(dir);
                        }
                    }
                }

                if (listMetadata.Items.Count > 0)
                {
                    string info = "";
                    foreach (var item in listMetadata.Items)
                    {
                        info += item + ";";
                    }
                    IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "元数据", info.Trim(';'));
                }
            }
        }

        // 移除数据 11
        private void BtnRemoveMetadata_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Same remove-and-save as the monitoring list, under the metadata key.
            if (listMetadata.SelectedItems.Count > 0)
            {
                listMetadata.Items.RemoveAt(listMetadata.SelectedIndex);

                string info = "";
                foreach (var item in listMetadata.Items)
                {
                    info += item + ";";
                }
                IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "元数据", info.Trim(';'));
            }
        }

        // 清除数据
        private void BtnClearMetadata_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Same confirmation and reset, under the metadata key.
            if (XtraMessageBoxEx.ShowQuestion("确定清空数据列表吗？"))
            {
                listMetadata.Items.Clear();
                IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "元数据", "");
            }
        }

        // 增加本底数据 6
        private void BtnAddBackground_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Background data accepts any .gdb, chosen directly or found by recursive search, and
            // likewise refuses paths already in the monitoring list.
            OpenFolderDialog dialog = new OpenFolderDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (dialog.SelectedPath.EndsWith(".gdb", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!listBackground.Items.Contains(dialog.SelectedPath) && !listData.Items.Contains(dialog.SelectedPath))
                    {
                        listBackground.Items.Add(dialog.SelectedPath);
                    }
                }
                else
                {
                    string[] dirs = SearchFolder(() => Directory.GetDirectories(dialog.SelectedPath, "*.gdb", SearchOption.AllDirectories));
                    if (dirs == null)
                        return;
                    foreach (var dir in dirs)
                    {
                        if (!listBackground.Items.Contains(dir) && !listData.Items.Contains(dir))
                        {
                            listBackground.Items.Add(dir);
                        }
                    }
                }

                if (listBackground.Items.Count > 0)
                {
                    string info = "";
                    foreach (var item in listBackground.Items)
                    {
                        info += item + ";";
                    }
                    IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "本底数据", info.Trim(';'));
                }
            }
        }

        // 移除数据 7
        private void BtnRemoveBackground_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Same remove-and-save, under the background key.
            if (listBackground.SelectedItems.Count > 0)
            {
                listBackground.Items.RemoveAt(listBackground.SelectedIndex);

                string info = "";
                foreach (var item in listBackground.Items)
                {
                    info += item + ";";
                }
                IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "本底数据", info.Trim(';'));
            }
        }

        // 清除数据 8
        private void BtnClearBackground_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Same confirmation and reset, under the background key.
            if (XtraMessageBoxEx.ShowQuestion("确定清空数据列表吗？"))
            {
                listBackground.Items.Clear();
                IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "本底数据", "");
            }
        }

        // 增加错漏文件
        private void BtnAddFault_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // A .gdb folder is taken directly; a plain folder is searched for .gdb directories
            // plus .mdb and .shp files, so personal databases and shapefiles are picked up only
            // through a folder search.
            OpenFolderDialog dialog = new OpenFolderDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (dialog.SelectedPath.EndsWith(".gdb", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (!listFault.Items.Contains(dialog.SelectedPath) && !listData.Items.Contains(dialog.SelectedPath))
                    {
                        listFault.Items.Add(dialog.SelectedPath);
                    }
                }
                else
                {
                    // Union drops paths found twice, and ToArray turns the lazy union into the
                    // string[] that SearchFolder returns.
                    var files = SearchFolder(() => Directory.GetDirectories(dialog.SelectedPath, "*.gdb", SearchOption.AllDirectories)
                        .Union(Directory.GetFiles(dialog.SelectedPath, "*.mdb", SearchOption.AllDirectories))
                        .Union(Directory.GetFiles(dialog.SelectedPath, "*.shp", SearchOption.AllDirectories)).ToArray());
                    if (files == null)
                        return;
                    foreach (var dir in files)
                    {
                        if (!listFault.Items.Contains(dir) && !listData.Items.Contains(dir))
                        {
                            listFault.Items.Add(dir);
                        }
                    }
                }

                if (listFault.Items.Count > 0)
                {
                    string info = "";
                    foreach (var item in listFault.Items)
                    {
                        info += item + ";";
                    }
                    IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "错漏数据", info.Trim(';'));
                }
            }
        }

        // 移除数据
        private void BtnRemoveFault_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (listFault.SelectedItems.Count > 0)
            {
                // Same remove-and-save, under the fault data key.
                listFault.Items.RemoveAt(listFault.SelectedIndex);

                string info = "";
                foreach (var item in listFault.Items)
                {
                    info += item + ";";
                }
                IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "错漏数据", info.Trim(';'));
            }
        }

        // 清除数据 5
        private void BtnClearFault_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Same confirmation and reset, under the fault data key.
            if (XtraMessageBoxEx.ShowQuestion("确定清空数据列表吗？"))
            {
                listFault.Items.Clear();
                IniHelper.WriteString(AppInfo.UserConfigFile, "错漏统计", "错漏数据", "");
            }
        }

        #endregion

        // 进入计算页时开始计算
        private void WizardControl1_SelectedPageChanged(object sender, DevExpress.XtraWizard.WizardPageChangedEventArgs e)
        {
            // Starts a calculation when the newly shown page is the calculation page, unless one
            // is already running.
            try
            {
                // Of the wizard pages, only pageCalculate has a caption containing "计算", so
                // arriving there by Next or by Back from the result page both reach this branch.
                if (e.Page.Text.Contains("计算") && !_isRunning)
                {
                    // DataSource is set only by BindData, so it holds a list once a run has
                    // finished. With results present the user is asked; declining keeps the old
                    // results, and a bound list with no rows also returns here without asking.
                    if (gridControl1.DataSource is List<FaultResult> data)
                    {
                        if (data.Count > 0 && XtraMessageBoxEx.ShowQuestion("已计算过，是否重新计算？"))
                        {
                            // A confirmed rerun clears the previous run's log lines.
                            txtLog.MaskBox.Clear();
                        }
                        else
                        {
                            return;
                        }
                    }

                    // The flag is set before the thread starts so Next and Back are already
                    // refused while the worker spins up.
                    _isRunning = true;

                    List<DataInfo> inputPathList = new List<DataInfo>();
                    // Only monitoring paths whose FileName ends with _CSJC2024 are passed on;
                    // other entries are dropped without a message.
                    foreach (var item in listData.Items)
                    {
                        DataInfo dataInfo = new DataInfo() { FilePath = item.ToString() };

                        if (dataInfo.FileName.EndsWith("_CSJC2024", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // For a FileName of 440118增城区_CSJC2024 the first six characters give
                            // Code 440118 and the rest, with the suffix removed, gives Name 增城区;
                            // names under nine characters are still added, but without Code or
                            // Name.
                            if (dataInfo.FileName.Length >= 9)
                            {
                                dataInfo.Code = dataInfo.FileName.Substring(0, 6);
                                dataInfo.Name = dataInfo.FileName.Substring(6).Replace("_CSJC2024", "");
                            }

                            inputPathList.Add(dataInfo);
                        }
                    }

                    List<DataInfo> metadataPathList = new List<DataInfo>();
                    // Metadata is read only when row 6 (cbx6) is checked; otherwise an empty list
                    // is passed.
                    if (cbx6.Checked)
                    {
                        foreach (var item in listMetadata.Items)
                        {
                            DataInfo dataInfo = new DataInfo() { FilePath = item.ToString() };

                            if (dataInfo.FileName.Length >= 6)
                            {
                                // Metadata takes its code from the last six characters, so
                                // M2024_440100 gives Code 440100; shorter names are dropped.
                                dataInfo.Code = dataInfo.FileName.Substring(dataInfo.FileName.Length - 6, 6);
                                metadataPathList.Add(dataInfo);
                            }
                        }
                    }

                    List<DataInfo> backgroundPathList = new List<DataInfo>();
                    foreach (var item in listBackground.Items)
                    {
                        DataInfo dataInfo = new DataInfo() { FilePath = item.ToString() };

                        // Background entries take Code from the first six characters and Name from
                        // the rest, and are dropped when shorter than six characters.
                        if (dataInfo.FileName.Length >= 6)
                        {
                            dataInfo.Code = dataInfo.FileName.Substring(0, 6);
                            dataInfo.Name = dataInfo.FileName.Substring(6);
                            backgroundPathList.Add(dataInfo);
                        }
                    }

                    // Fault paths go through unchanged, with no name check.
                    List<string> faultPathList = new List<string>();
                    foreach (var item in listFault.Items)
                    {
                        faultPathList.Add(item.ToString());
                    }

                    // _faultStandards was filled by NextClick on leaving the parameter page, which
                    // comes before this page in the wizard order.
                    faultStatistics = new FaultStatistics(inputPathList, metadataPathList, backgroundPathList, faultPathList, _faultStandards);
                    // Both events are raised on the worker thread; their handlers pass the updates
                    // to the UI through Invoke.
                    faultStatistics.FaultLogEvent += FaultInfo_FaultLogEvent;
                    faultStatistics.FaultProgressEvent += FaultStatistics_FaultProgressEvent;

                    // The worker runs Statistics in a single-threaded apartment, the COM threading
                    // model the ArcObjects types in this file use. It is a foreground thread, so
                    // it keeps the process alive until Statistics returns, even after the form
                    // closes.
                    Thread thread = new Thread(Statistics);
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                }
            }
            catch (Exception exception)
            {
                // This catch covers only setup on the UI thread; failures inside the worker are
                // reported by Statistics.
                XtraMessageBoxEx.ShowError("错漏统计计算错误", exception);
            }
        }
        /// <summary>
        /// Runs on the worker thread: calculates, merges rows per group and code, derives each
        /// fault rate, then binds the list to the grid through BindData.
        /// </summary>
        private void Statistics()
        {
            try
            {
                // A null result is turned into an exception so the catch below reports it and
                // resets the flag.
                faultResults = faultStatistics.Calculate();
                if (faultResults == null)
                {
                    throw new Exception("未能正确读取数据！");
                }

                // Rows sharing Group and Code are merged: descriptive fields and Area come from
                // the group's first row, while error, miss and total areas and counts are summed,
                // and areas are rounded to whole units. Two rows with ErrorArea 10.4 and 20.3 give
                // 31.
                var tempRes =
                    from result in faultResults
                    group result by new { result.Group, result.Code } into x
                    select new
                    {
                        x.Key.Group,
                        x.Key.Code,
                        Name = x.First().Name,
                        Layer = x.First().Layer,
                        LayerDes = x.First().LayerDes,
                        Area = Math.Round(x.First().Area, 0),
                        FaultStatisticsType = x.First().FaultStatisticsType,
                        ErrorArea = Math.Round(x.Sum(t => t.ErrorArea), 0),
                        MissArea = Math.Round(x.Sum(t => t.MissArea), 0),
                        TotalArea = Math.Round(x.Sum(t => t.TotalArea), 0),
                        ErrorCount = x.Sum(t => t.ErrorCount),
                        MissCount = x.Sum(t => t.MissCount),
                        TotalCount = x.Sum(t => t.TotalCount),
                        Tolerance = x.First().Tolerance,
                    };

                // Each merged row is copied into a new FaultResult; Fault is then set according to
                // the statistic type.
                List<FaultResult> faultResults1 = new List<FaultResult>();
                foreach (var res in tempRes)
                {
                    FaultResult result = new FaultResult()
                    {
                        Code = res.Code,
                        Name = res.Name,
                        Group = res.Group,
                        Area = res.Area,
                        Layer = res.Layer,
                        LayerDes = res.LayerDes,
                        ErrorArea = res.ErrorArea,
                        MissArea = res.MissArea,
                        TotalArea = res.TotalArea,
                        ErrorCount = res.ErrorCount,
                        MissCount = res.MissCount,
                        TotalCount = res.TotalCount,
                        Tolerance = res.Tolerance,
                    };
                    // By area, Fault is (ErrorArea + MissArea) / TotalArea rounded to four places,
                    // so 31 plus 9 over 2000 gives 0.02. A total that is zero after rounding gives
                    // -1 instead of a division by zero.
                    if (res.FaultStatisticsType == EnumFaultStatisticsType.按面积)
                    {
                        if (Math.Abs(res.TotalArea) < 0.00000001)
                        {
                            result.Fault = -1;
                        }
                        else
                        {
                            result.Fault = Math.Round((result.ErrorArea + result.MissArea) / result.TotalArea, 4);
                        }
                    }
                    else if (res.FaultStatisticsType == EnumFaultStatisticsType.按个数)
                    {
                        // By count the denominator is clamped: totals under 100 count as 100, and
                        // totals above a cap count as the cap, 1000 for layers containing DLTBBHA
                        // and 17000 otherwise. The clamped value is what the grid shows as
                        // TotalCount. With 40 features, 3 errors and 1 miss, Fault is 4 / 100 =
                        // 0.04.
                        if (Math.Abs(res.TotalCount) < 100) result.TotalCount = 100;

                        // Contains is a substring test on the layer text, not an exact name match.
                        if (result.Layer.Contains("DLTBBHA"))
                        {
                            if (Math.Abs(res.TotalCount) > 1000)
                            {
                                result.TotalCount = 1000;
                            }
                        }
                        else
                        {
                            if (Math.Abs(res.TotalCount) > 17000)
                            {
                                result.TotalCount = 17000;
                            }
                        }
                        // TotalCount goes through an invariant-culture string and double.Parse, so
                        // the division is done in floating point. Statistic types other than these
                        // two leave Fault at its default.
                        result.Fault = Math.Round((result.ErrorCount + result.MissCount) / double.Parse(result.TotalCount.ToString(System.Globalization.CultureInfo.InvariantCulture)), 4);
                    }
                    faultResults1.Add(result);
                }

                // BindData hands the list to the UI thread; the grid is filled before the flag is
                // cleared and the completion message appears.
                BindData(faultResults1);

                _isRunning = false;
                XtraMessageBoxEx.Show("计算完成！");
            }
            catch (Exception e)
            {
                // On failure the flag is reset and the grid keeps whatever it showed before.
                XtraMessageBoxEx.ShowError("计算失败", e);
                _isRunning = false;
            }
        }
        /// <summary>
        /// Prefixes each worker log line with the local time; hh is the 12-hour hour, so 14:05:09
        /// is written as 02:05:09, and no separator is put before the message.
        /// </summary>
        private void FaultInfo_FaultLogEvent(string logInfo)
        {
            UpdateLog(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss") + logInfo);
        }
        private void FaultStatistics_FaultProgressEvent(int progress)
        {
            UpdateProgress(progress);
        }

        // 更新日志
        private delegate void UpdateLogCallBack(string info);
        /// <summary>
        /// Called from the worker, InvokeRequired is true and the call is re-sent synchronously to
        /// the UI thread, so the worker waits until the line is appended. The progress bar is
        /// tested because it lives on the same thread as the log box.
        /// </summary>
        private void UpdateLog(string info)
        {
            if (progressBarControl1.InvokeRequired)
            {
                UpdateLogCallBack uu = UpdateLog;
                Invoke(uu, new object[] { info });
            }
            else
            {
                txtLog.MaskBox.AppendText(info + "\r\n");
                txtLog.ScrollToCaret();
            }
        }
        // 更新进度
        private delegate void UpdateProgressCallBack(int position);
        /// <summary>
        /// Same marshalling pattern for the progress bar; the position is passed through unchanged
        /// from FaultStatistics.
        /// </summary>
        private void UpdateProgress(int position)
        {
            if (progressBarControl1.InvokeRequired)
            {
                UpdateProgressCallBack uu = UpdateProgress;
                Invoke(uu, new object[] { position });
            }
            else
            {
                progressBarControl1.Position = position;
            }
        }

        // 绑定计算结果
        private delegate void BindDataCallBack(List<FaultResult> faultResults);
        /// <summary>
        /// Same pattern for the result list; on the UI thread the list becomes the grid's
        /// DataSource, which SelectedPageChanged later checks to detect a previous run.
        /// </summary>
        private void BindData(List<FaultResult> text)
        {
            if (gridControl1.InvokeRequired)
            {
                BindDataCallBack uu = BindData;
                Invoke(uu, new object[] { text });
            }
            else
            {
                gridControl1.DataSource = text;
                // BestFitColumns sizes the columns to their content, which matters because
                // ColumnAutoWidth is off for this view.
                if (gridControl1.DefaultView is GridView view)
                {
                    view.BestFitColumns();
                }
            }
        }

        // 检查数据
        private void WizardControl1_PrevClick(object sender, DevExpress.XtraWizard.WizardCommandButtonClickEventArgs e)
        {
            #region 错漏

            // Back is refused only from the calculation page and only while the worker runs;
            // e.Handled keeps the wizard on the current page.
            if (e.Page.Text.Contains("计算"))
            {
                if (_isRunning)
                {
                    e.Handled = true;
                    XtraMessageBoxEx.ShowWarning("正在计算，请稍后……");
                }
            }

            #endregion
        }
        // 检查数据
        private void WizardControl1_NextClick(object sender, DevExpress.XtraWizard.WizardCommandButtonClickEventArgs e)
        {
            // Leaving the parameter page rebuilds every rule. Layer text is stripped of spaces and
            // split on '/', so "DLTBBHA / DLTBBHL  / DLTBBHP" becomes three layer names. A type
            // text containing "面积" counts by area; anything else counts by number. A checked row
            // whose tolerance text does not parse as a number under the current culture stops the
            // step with a warning.
            if (e.Page.Text.Contains("参数"))
            {
                // This check runs before _faultStandards is cleared, so a refused step leaves the
                // previous rules intact; and because TryParse and double.Parse use the same
                // culture, the parses below cannot fail for checked rows. Unchecked rows are not
                // checked.
                foreach (var row in new[] { new { Box = cbx1, Tol = txtTolerance1 }, new { Box = cbx2, Tol = txtTolerance2 }, new { Box = cbx3, Tol = txtTolerance3 }, new { Box = cbx4, Tol = txtTolerance4 }, new { Box = cbx5, Tol = txtTolerance5 }, new { Box = cbx6, Tol = txtTolerance6 }, new { Box = cbx7, Tol = txtTolerance7 } })
                {
                    if (row.Box.Checked && !double.TryParse(row.Tol.Text, out _))
                    {
                        e.Handled = true;
                        XtraMessageBoxEx.ShowWarning($"'{row.Box.Text}'的错漏率容差不是有效数字！");
                        return;
                    }
                }

                // Rules are rebuilt from scratch on every pass, so unchecking a row removes its
                // rule.
                _faultStandards.Clear();

                // Each checked row adds one rule named after its checkbox text; LayersDes keeps
                // the space-stripped text, such as DLTBBHA/DLTBBHL/DLTBBHP. The type combos are
                // disabled in the designer, so their defaults hold: rows 2 and 4 count by area,
                // the others by number.
                if (cbx1.Checked)
                {
                    _faultStandards.Add(new FaultRule { Name = cbx1.Text, Layers = txtLayers1.Text.Replace(" ", "").Split('/').ToList(), LayersDes = txtLayers1.Text.Replace(" ", ""), FaultStatisticsType = cbxType1.EditValue.ToString().Contains("面积") ? EnumFaultStatisticsType.按面积 : EnumFaultStatisticsType.按个数, Tolerance = double.Parse(txtTolerance1.Text) });
                }
                if (cbx2.Checked)
                {
                    _faultStandards.Add(new FaultRule { Name = cbx2.Text, Layers = txtLayers2.Text.Replace(" ", "").Split('/').ToList(), LayersDes = txtLayers2.Text.Replace(" ", ""), FaultStatisticsType = cbxType2.EditValue.ToString().Contains("面积") ? EnumFaultStatisticsType.按面积 : EnumFaultStatisticsType.按个数, Tolerance = double.Parse(txtTolerance2.Text) });
                }
                if (cbx3.Checked)
                {
                    _faultStandards.Add(new FaultRule { Name = cbx3.Text, Layers = txtLayers3.Text.Replace(" ", "").Split('/').ToList(), LayersDes = txtLayers3.Text.Replace(" ", ""), FaultStatisticsType = cbxType3.EditValue.ToString().Contains("面积") ? EnumFaultStatisticsType.按面积 : EnumFaultStatisticsType.按个数, Tolerance = double.Parse(txtTolerance3.Text) });
                }
                if (cbx4.Checked)
                {
                    _faultStandards.Add(new FaultRule { Name = cbx4.Text, Layers = txtLayers4.Text.Replace(" ", "").Split('/').ToList(), LayersDes = txtLayers4.Text.Replace(" ", ""), FaultStatisticsType = cbxType4.EditValue.ToString().Contains("面积") ? EnumFaultStatisticsType.按面积 : EnumFaultStatisticsType.按个数, Tolerance = double.Parse(txtTolerance4.Text) });
                }
                if (cbx5.Checked)
                {
                    _faultStandards.Add(new FaultRule { Name = cbx5.Text, Layers = txtLayers5.Text.Replace(" ", "").Split('/').ToList(), LayersDes = txtLayers5.Text.Replace(" ", ""), FaultStatisticsType = cbxType5.EditValue.ToString().Contains("面积") ? EnumFaultStatisticsType.按面积 : EnumFaultStatisticsType.按个数, Tolerance = double.Parse(txtTolerance5.Text) });
                }
                if (cbx6.Checked)
                {
                    // Row 6 also decides whether the metadata list is used in the calculation and
                    // whether an empty metadata list blocks its page.
                    _faultStandards.Add(new FaultRule { Name = cbx6.Text, Layers = txtLayers6.Text.Replace(" ", "").Split('/').ToList(), LayersDes = txtLayers6.Text.Replace(" ", ""), FaultStatisticsType = cbxType6.EditValue.ToString().Contains("面积") ? EnumFaultStatisticsType.按面积 : EnumFaultStatisticsType.按个数, Tolerance = double.Parse(txtTolerance6.Text) });
                }
                if (cbx7.Checked)
                {
                    _faultStandards.Add(new FaultRule { Name = cbx7.Text, Layers = txtLayers7.Text.Replace(" ", "").Split('/').ToList(), LayersDes = txtLayers7.Text.Replace(" ", ""), FaultStatisticsType = cbxType7.EditValue.ToString().Contains("面积") ? EnumFaultStatisticsType.按面积 : EnumFaultStatisticsType.按个数, Tolerance = double.Parse(txtTolerance7.Text) });
                }
            }

            #region 错漏

            else if (e.Page.Text.Contains("监测成果数据"))
            {
                // An empty list sets Handled but does not return; the loop below then has nothing
                // to check, so the step stays refused with a single warning.
                if (listData.Items.Count == 0)
                {
                    e.Handled = true;
                    XtraMessageBoxEx.ShowWarning("请选择一个或多个监测成果数据！");
                }

                foreach (var item in listData.Items)
                {
                    // Items are checked in order with the IsExist extension, a null item is tested
                    // as an empty string, and the first missing path stops the step with its own
                    // warning.
                    if (!(item?.ToString() ?? "").IsExist())
                    {
                        e.Handled = true;
                        XtraMessageBoxEx.ShowWarning($"监测数据'{item}'不存在！");
                        return;
                    }
                }
            }

            else if (e.Page.Text.Contains("元数据"))
            {
                // An empty metadata list is refused only when row 6 is checked, yet listed paths
                // are still checked for existence when it is unchecked.
                if (listMetadata.Items.Count == 0 && cbx6.Checked)
                {
                    e.Handled = true;
                    XtraMessageBoxEx.ShowWarning("请选择一个或多个元数据数据！");
                }

                foreach (var item in listMetadata.Items)
                {
                    if (!(item?.ToString() ?? "").IsExist())
                    {
                        e.Handled = true;
                        XtraMessageBoxEx.ShowWarning($"元数据'{item}'不存在！");
                        return;
                    }
                }
            }
            else if (e.Page.Text.Contains("国土变更调查"))
            {
                // Background list follows the monitoring rule: at least one entry, and every entry
                // must exist.
                if (listBackground.Items.Count == 0)
                {
                    e.Handled = true;
                    XtraMessageBoxEx.ShowWarning("请选择一个或多个国土变更调查数据！");
                }

                foreach (var item in listBackground.Items)
                {
                    if (!(item?.ToString() ?? "").IsExist())
                    {
                        e.Handled = true;
                        XtraMessageBoxEx.ShowWarning($"国土变更调查数据'{item}'不存在！");
                        return;
                    }
                }
            }
            else if (e.Page.Text.Contains("错漏数据"))
            {
                // Fault list follows the same rule: at least one entry, and every entry must
                // exist.
                if (listFault.Items.Count == 0)
                {
                    e.Handled = true;
                    XtraMessageBoxEx.ShowWarning("请选择错漏数据！");
                }

                foreach (var item in listFault.Items)
                {
                    if (!(item?.ToString() ?? "").IsExist())
                    {
                        e.Handled = true;
                        XtraMessageBoxEx.ShowWarning($"错漏数据'{item}'不存在！");
                        return;
                    }
                }
            }
            else if (e.Page.Text.Contains("计算"))
            {
                // Next from the calculation page is refused while the worker runs, so the result
                // page cannot be reached mid-run.
                if (_isRunning)
                {
                    e.Handled = true;
                    XtraMessageBoxEx.ShowWarning("正在计算，请稍后……");
                }
            }
            #endregion
        }

        // 取消
        private void WizardControl1_CancelClick(object sender, CancelEventArgs e)
        {
            // The form closes when idle or when the user confirms; declining during a run keeps
            // it open. The worker thread is not stopped here.
            if (_isRunning && XtraMessageBoxEx.ShowQuestion("正在计算，确定取消吗？"))
            {
                _isRunning = false;
                Close();
            }
            else if (!_isRunning)
            {
                Close();
            }
        }

        // 导出
        private void BtnExport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            #region 错漏

            // Saves the grid to an xlsx file whose default name carries today's date, then opens
            // the saved file; the export takes whatever the grid holds at that moment.
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "*.xlsx|*.xlsx";
            saveFileDialog1.FileName = $"错漏统计结果_{DateTime.Now:yyyy-MM-dd}";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                gridControl1.ExportToXlsx(saveFileDialog1.FileName);
                Process.Start(saveFileDialog1.FileName);
            }

            #endregion
        }

        // 下载错漏模板
        private void btnDownTemplate_Click(object sender, EventArgs e)
        {
            try
            {
                // The template is looked up in AppInfo.TemplateDir; a missing file is reported and
                // nothing is copied.
                string path = AppInfo.TemplateDir + @"\城市监测错漏意见模板.mdb";
                if (!File.Exists(path))
                {
                    XtraMessageBoxEx.ShowError("错漏意见模板文件不存在，请联系软件提供商！", true);
                    return;
                }

                OpenFolderDialog folderDialog = new OpenFolderDialog();
                folderDialog.Title = "选择保存的位置";
                if (folderDialog.ShowDialog() == DialogResult.OK)
                {
                    string newFilePath = folderDialog.SelectedPath + @"\城市监测错漏意见模板.mdb";
                    // File.Copy does not overwrite, so a template already present in the chosen
                    // folder raises an IOException that the catch below shows.
                    File.Copy(path, newFilePath);
                    // On success the chosen folder is opened so the user sees the copied file.
                    Process.Start(folderDialog.SelectedPath);
                }
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowError("下载模板错漏模板文件异常", exception);
            }
        }

        private void btnConvertToExcel_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 从Feature表获取错漏数据
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="featureClass"></param>
        /// <returns></returns>
        private bool ReadFaultData(ref DataTable dataTable, IFeatureClass featureClass)
        {
            // Copies every feature of featureClass into dataTable, matching table columns to
            // fields by name. Columns without a field are collected first; when none of the
            // columns exist as fields, or the table has no columns, it returns false and adds no
            // rows.
            List<string> noHaveFields = new List<string>();
            foreach (DataColumn column in dataTable.Columns)
            {
                if (featureClass.FindField(column.ColumnName) > -1)
                {
                    continue;
                }

                noHaveFields.Add(column.ColumnName);
            }
            // Example: columns Code, Layer and Fault against a class that has only Code gives two
            // missing, fewer than three, so reading goes ahead and Layer and Fault stay at their
            // column defaults in every row.
            if (noHaveFields.Count >= dataTable.Columns.Count)
            {
                return false;
            }

            // ComReleaser releases every object registered with ManageLifetime when the using
            // block ends, including each feature the loop hands out.
            using (ComReleaser releaser = new ComReleaser())
            {
                IQueryFilter feaQueryFilter = new QueryFilter();

                releaser.ManageLifetime(feaQueryFilter);
                // An empty QueryFilter selects all features; true asks for a recycling cursor,
                // which may reuse one feature object, so each value is copied into the row before
                // NextFeature is called again.
                IFeatureCursor fc = featureClass.Search(feaQueryFilter, true);
                releaser.ManageLifetime(fc);
                IFeature feature = null;
                while ((feature = fc.NextFeature()) != null)
                {
                    releaser.ManageLifetime(feature);
                    DataRow dataRow = dataTable.NewRow();
                    foreach (DataColumn column in dataTable.Columns)
                    {
                        // Fields are looked up again for each feature and column; a column without
                        // a field leaves that cell at its default.
                        int fieldIndex = featureClass.FindField(column.ColumnName);
                        if (fieldIndex < 0)
                        {
                            continue;
                        }
                        object value = feature.Value[fieldIndex];
                        // Values are stored as text; null or whitespace-only values become an
                        // empty string.
                        dataRow[column.ColumnName] = string.IsNullOrWhiteSpace($"{value}") ? "" : $"{value}";
                    }
                    dataTable.Rows.Add(dataRow);
                }
            }

            return true;
        }
        // 将DataTable的内容导入到Excel的相应位置
        /// <summary>
        /// 导出Excel通过列名
        /// </summary>
        /// <param name="templateFile">模板文件</param>
        /// <param name="exportPath">导出路径</param>
        /// <param name="dataTable">导出的数据</param>
        public static void ExportExcelByColumnName(string templateFile, string exportPath, DataTable dataTable)
        {
            // Fills the first worksheet of templateFile with dataTable and saves it to exportPath;
            // header cells in row 0 decide where each column goes, and data starts in row 1,
            // overwriting whatever the template holds there.
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook(templateFile);
            Aspose.Cells.WorkbookDesigner designer = new Aspose.Cells.WorkbookDesigner(workbook);

            Aspose.Cells.Worksheet worksheet = workbook.Worksheets[0];
            Aspose.Cells.Cells cells = worksheet.Cells;

            Dictionary<string, int> columnsIndex = new Dictionary<string, int>();
            Dictionary<string, string> columnsNames = new Dictionary<string, string>();
            // Keys are upper-cased column names, so two columns differing only in letter case make
            // Add throw.
            foreach (DataColumn column in dataTable.Columns)
                columnsNames.Add(column.ColumnName.ToUpper(), column.ColumnName);

            #region 获取每一列对应的序号（进入单元格的位置）

            // Header text is stripped of spaces and upper-cased before lookup, so a header "Layer
            // Des" matches a column named LayerDes; when two headers match one column, the
            // leftmost wins.
            for (int i = 0; i < cells.MaxDataColumn + 1; i++)
            {
                string headerName = cells[0, i].StringValue.Replace(" ", "").ToUpper();
                if (!columnsNames.ContainsKey(headerName))
                {
                    continue;
                }

                if (columnsIndex.ContainsKey(columnsNames[headerName]))
                {
                    continue;
                }

                columnsIndex.Add(columnsNames[headerName], i);
            }

            // Export fails only when no column matches any header; with some matches, the
            // unmatched columns are left out silently. Three columns against two matching headers
            // writes those two.
            var noHeaders = columnsNames.Where(v => !columnsIndex.ContainsKey(v.Value)).ToList().ConvertAll(v => v.Value);
            if (noHeaders.Count >= columnsNames.Count)
                throw new Exception($"excel导出失败，模板未包含列：{string.Join("、", noHeaders)}");

            #endregion

            for (int r = 0; r < dataTable.Rows.Count; r++)
            {
                foreach (KeyValuePair<string, int> column in columnsIndex)
                {
                    string value = string.Format("{0}", dataTable.Rows[r][column.Key]);
                    // A value that parses as a double under the current culture is written as a
                    // number, so 440118 becomes the number 440118 and a code such as 007 becomes
                    // 7. All other values, including empty strings, go in as text.
                    if (double.TryParse(value, out double vv))
                    {
                        cells[r + 1, column.Value].PutValue(vv);
                    }
                    else
                        cells[r + 1, column.Value].PutValue(value);
                }
            }
            workbook.Save(exportPath);
        }

        /// <summary>
        /// Releases the container when disposing, then lets the base form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Pages.AddRange fixes the wizard order: welcome, parameters, monitoring
        /// data, metadata, background, fault data, calculation, results, completion. The page
        /// captions set here are the strings the navigation handlers match. Rows 6 and 7 start
        /// unchecked and the others checked; all type combos are disabled, so their default
        /// EditValue is the statistic type used. barManager1 owns the list toolbars and their
        /// right-click menus, barManager2 the export bar on the result page, and btnConvertToExcel
        /// is hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmFault));
            wizardControl1 = new DevExpress.XtraWizard.WizardControl();
            welcomeWizardPage1 = new DevExpress.XtraWizard.WelcomeWizardPage();
            btnConvertToExcel = new DevExpress.XtraEditors.SimpleButton();
            pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
            barManager1 = new DevExpress.XtraBars.BarManager();
            bar2 = new DevExpress.XtraBars.Bar();
            btnAddData = new DevExpress.XtraBars.BarButtonItem();
            btnRemoveData = new DevExpress.XtraBars.BarButtonItem();
            btnClearData = new DevExpress.XtraBars.BarButtonItem();
            standaloneBarDockControl2 = new DevExpress.XtraBars.StandaloneBarDockControl();
            bar4 = new DevExpress.XtraBars.Bar();
            btnAddMetadata = new DevExpress.XtraBars.BarButtonItem();
            btnRemoveMetadata = new DevExpress.XtraBars.BarButtonItem();
            btnClearMetadata = new DevExpress.XtraBars.BarButtonItem();
            standaloneBarDockControl3 = new DevExpress.XtraBars.StandaloneBarDockControl();
            bar5 = new DevExpress.XtraBars.Bar();
            btnAddBackground = new DevExpress.XtraBars.BarButtonItem();
            btnRemoveBackground = new DevExpress.XtraBars.BarButtonItem();
            btnClearBackground = new DevExpress.XtraBars.BarButtonItem();
            standaloneBarDockControl4 = new DevExpress.XtraBars.StandaloneBarDockControl();
            bar6 = new DevExpress.XtraBars.Bar();
            btnAddFault = new DevExpress.XtraBars.BarButtonItem();
            btnRemoveFault = new DevExpress.XtraBars.BarButtonItem();
            btnClearFault = new DevExpress.XtraBars.BarButtonItem();
            btnDownTempalate2 = new DevExpress.XtraBars.BarButtonItem();
            standaloneBarDockControl5 = new DevExpress.XtraBars.StandaloneBarDockControl();
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            standaloneBarDockControl1 = new DevExpress.XtraBars.StandaloneBarDockControl();
            btnExport = new DevExpress.XtraBars.BarButtonItem();
            listFault = new DevExpress.XtraEditors.ListBoxControl();
            popupMenuFault = new DevExpress.XtraBars.PopupMenu();
            listData = new DevExpress.XtraEditors.ListBoxControl();
            popupMenuData = new DevExpress.XtraBars.PopupMenu();
            listBackground = new DevExpress.XtraEditors.ListBoxControl();
            popupMenuBackground = new DevExpress.XtraBars.PopupMenu();
            listMetadata = new DevExpress.XtraEditors.ListBoxControl();
            popupMenuMetadata = new DevExpress.XtraBars.PopupMenu();
            btnDownTemplate = new DevExpress.XtraEditors.SimpleButton();
            pageSelectFault = new DevExpress.XtraWizard.WizardPage();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            completionWizardPage1 = new DevExpress.XtraWizard.CompletionWizardPage();
            pageCalculate = new DevExpress.XtraWizard.WizardPage();
            txtLog = new DevExpress.XtraEditors.MemoEdit();
            progressBarControl1 = new DevExpress.XtraEditors.ProgressBarControl();
            labelControl3 = new DevExpress.XtraEditors.LabelControl();
            pageResult = new DevExpress.XtraWizard.WizardPage();
            gridControl1 = new DevExpress.XtraGrid.GridControl();
            gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn12 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn6 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn7 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn8 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn9 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn10 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn11 = new DevExpress.XtraGrid.Columns.GridColumn();
            pageSelectData = new DevExpress.XtraWizard.WizardPage();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            wizardPage1 = new DevExpress.XtraWizard.WizardPage();
            cbxType6 = new DevExpress.XtraEditors.ComboBoxEdit();
            cbxType7 = new DevExpress.XtraEditors.ComboBoxEdit();
            cbxType5 = new DevExpress.XtraEditors.ComboBoxEdit();
            cbxType3 = new DevExpress.XtraEditors.ComboBoxEdit();
            cbxType4 = new DevExpress.XtraEditors.ComboBoxEdit();
            cbxType2 = new DevExpress.XtraEditors.ComboBoxEdit();
            cbxType1 = new DevExpress.XtraEditors.ComboBoxEdit();
            labelControl16 = new DevExpress.XtraEditors.LabelControl();
            labelControl26 = new DevExpress.XtraEditors.LabelControl();
            labelControl12 = new DevExpress.XtraEditors.LabelControl();
            labelControl9 = new DevExpress.XtraEditors.LabelControl();
            labelControl23 = new DevExpress.XtraEditors.LabelControl();
            labelControl20 = new DevExpress.XtraEditors.LabelControl();
            labelControl5 = new DevExpress.XtraEditors.LabelControl();
            labelControl15 = new DevExpress.XtraEditors.LabelControl();
            labelControl25 = new DevExpress.XtraEditors.LabelControl();
            labelControl11 = new DevExpress.XtraEditors.LabelControl();
            labelControl8 = new DevExpress.XtraEditors.LabelControl();
            labelControl22 = new DevExpress.XtraEditors.LabelControl();
            labelControl19 = new DevExpress.XtraEditors.LabelControl();
            labelControl6 = new DevExpress.XtraEditors.LabelControl();
            labelControl14 = new DevExpress.XtraEditors.LabelControl();
            labelControl24 = new DevExpress.XtraEditors.LabelControl();
            labelControl10 = new DevExpress.XtraEditors.LabelControl();
            labelControl7 = new DevExpress.XtraEditors.LabelControl();
            labelControl21 = new DevExpress.XtraEditors.LabelControl();
            labelControl18 = new DevExpress.XtraEditors.LabelControl();
            labelControl4 = new DevExpress.XtraEditors.LabelControl();
            txtTolerance6 = new DevExpress.XtraEditors.TextEdit();
            txtTolerance7 = new DevExpress.XtraEditors.TextEdit();
            txtTolerance5 = new DevExpress.XtraEditors.TextEdit();
            txtTolerance3 = new DevExpress.XtraEditors.TextEdit();
            txtLayers6 = new DevExpress.XtraEditors.TextEdit();
            txtLayers7 = new DevExpress.XtraEditors.TextEdit();
            txtLayers5 = new DevExpress.XtraEditors.TextEdit();
            txtTolerance4 = new DevExpress.XtraEditors.TextEdit();
            txtTolerance2 = new DevExpress.XtraEditors.TextEdit();
            txtTolerance1 = new DevExpress.XtraEditors.TextEdit();
            cbx6 = new System.Windows.Forms.CheckBox();
            cbx7 = new System.Windows.Forms.CheckBox();
            cbx5 = new System.Windows.Forms.CheckBox();
            txtLayers3 = new DevExpress.XtraEditors.TextEdit();
            cbx3 = new System.Windows.Forms.CheckBox();
            txtLayers4 = new DevExpress.XtraEditors.TextEdit();
            txtLayers2 = new DevExpress.XtraEditors.TextEdit();
            txtLayers1 = new DevExpress.XtraEditors.TextEdit();
            cbx4 = new System.Windows.Forms.CheckBox();
            cbx2 = new System.Windows.Forms.CheckBox();
            cbx1 = new System.Windows.Forms.CheckBox();
            pageBackground = new DevExpress.XtraWizard.WizardPage();
            labelControl13 = new DevExpress.XtraEditors.LabelControl();
            wizardPage2 = new DevExpress.XtraWizard.WizardPage();
            labelControl17 = new DevExpress.XtraEditors.LabelControl();
            barManager2 = new DevExpress.XtraBars.BarManager();
            bar1 = new DevExpress.XtraBars.Bar();
            barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            barDockControl2 = new DevExpress.XtraBars.BarDockControl();
            barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            bar3 = new DevExpress.XtraBars.Bar();
            ((System.ComponentModel.ISupportInitialize)(wizardControl1)).BeginInit();
            wizardControl1.SuspendLayout();
            welcomeWizardPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(listFault)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(popupMenuFault)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(listData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(popupMenuData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(listBackground)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(popupMenuBackground)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(listMetadata)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(popupMenuMetadata)).BeginInit();
            pageSelectFault.SuspendLayout();
            pageCalculate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(txtLog.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(progressBarControl1.Properties)).BeginInit();
            pageResult.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(gridView1)).BeginInit();
            pageSelectData.SuspendLayout();
            wizardPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(cbxType6.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cbxType7.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cbxType5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cbxType3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cbxType4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cbxType2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cbxType1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance6.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance7.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers6.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers7.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers1.Properties)).BeginInit();
            pageBackground.SuspendLayout();
            wizardPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(barManager2)).BeginInit();
            SuspendLayout();
            // 
            // wizardControl1
            // 
            wizardControl1.Controls.Add(welcomeWizardPage1);
            wizardControl1.Controls.Add(pageSelectFault);
            wizardControl1.Controls.Add(completionWizardPage1);
            wizardControl1.Controls.Add(pageCalculate);
            wizardControl1.Controls.Add(pageResult);
            wizardControl1.Controls.Add(pageSelectData);
            wizardControl1.Controls.Add(wizardPage1);
            wizardControl1.Controls.Add(pageBackground);
            wizardControl1.Controls.Add(wizardPage2);
            wizardControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            wizardControl1.Image = ((System.Drawing.Image)(resources.GetObject("wizardControl1.Image")));
            wizardControl1.ImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            wizardControl1.Location = new System.Drawing.Point(0, 0);
            wizardControl1.MinimumSize = new System.Drawing.Size(117, 108);
            wizardControl1.Name = "wizardControl1";
            wizardControl1.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            welcomeWizardPage1,
            wizardPage1,
            pageSelectData,
            wizardPage2,
            pageBackground,
            pageSelectFault,
            pageCalculate,
            pageResult,
            completionWizardPage1});
            wizardControl1.ShowHeaderImage = true;
            wizardControl1.Size = new System.Drawing.Size(788, 658);
            // 
            // welcomeWizardPage1
            // 
            welcomeWizardPage1.Controls.Add(btnConvertToExcel);
            welcomeWizardPage1.Controls.Add(pictureEdit1);
            welcomeWizardPage1.Controls.Add(btnDownTemplate);
            welcomeWizardPage1.IntroductionText = resources.GetString("welcomeWizardPage1.IntroductionText");
            welcomeWizardPage1.Name = "welcomeWizardPage1";
            welcomeWizardPage1.Size = new System.Drawing.Size(571, 525);
            welcomeWizardPage1.Text = "错漏统计向导";
            // 
            // btnConvertToExcel
            // 
            btnConvertToExcel.Location = new System.Drawing.Point(262, 460);
            btnConvertToExcel.Margin = new System.Windows.Forms.Padding(2);
            btnConvertToExcel.Name = "btnConvertToExcel";
            btnConvertToExcel.Size = new System.Drawing.Size(112, 27);
            btnConvertToExcel.TabIndex = 2;
            btnConvertToExcel.Text = "错漏数据转Excel";
            btnConvertToExcel.Visible = false;
            // 
            // pictureEdit1
            // 
            pictureEdit1.EditValue = resources.GetObject("pictureEdit1.EditValue");
            pictureEdit1.Location = new System.Drawing.Point(12, 322);
            pictureEdit1.MenuManager = barManager1;
            pictureEdit1.Name = "pictureEdit1";
            pictureEdit1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            pictureEdit1.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            pictureEdit1.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
            pictureEdit1.Size = new System.Drawing.Size(523, 116);
            pictureEdit1.TabIndex = 1;
            // 
            // barManager1
            // 
            barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            bar2,
            bar4,
            bar5,
            bar6});
            barManager1.DockControls.Add(barDockControlTop);
            barManager1.DockControls.Add(barDockControlBottom);
            barManager1.DockControls.Add(barDockControlLeft);
            barManager1.DockControls.Add(barDockControlRight);
            barManager1.DockControls.Add(standaloneBarDockControl1);
            barManager1.DockControls.Add(standaloneBarDockControl2);
            barManager1.DockControls.Add(standaloneBarDockControl3);
            barManager1.DockControls.Add(standaloneBarDockControl4);
            barManager1.DockControls.Add(standaloneBarDockControl5);
            barManager1.Form = this;
            barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            btnAddData,
            btnRemoveData,
            btnClearData,
            btnAddFault,
            btnRemoveFault,
            btnClearFault,
            btnAddBackground,
            btnRemoveBackground,
            btnClearBackground,
            btnExport,
            btnAddMetadata,
            btnRemoveMetadata,
            btnClearMetadata,
            btnDownTempalate2});
            barManager1.MaxItemId = 14;
            // 
            // bar2
            // 
            bar2.BarName = "自定义2";
            bar2.DockCol = 0;
            bar2.DockRow = 0;
            bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            bar2.FloatLocation = new System.Drawing.Point(285, 225);
            bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnAddData, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnRemoveData, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnClearData, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            bar2.OptionsBar.DrawBorder = false;
            bar2.StandaloneBarDockControl = standaloneBarDockControl2;
            bar2.Text = "自定义2";
            // 
            // btnAddData
            // 
            btnAddData.Caption = "添加数据";
            btnAddData.Id = 0;
            btnAddData.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnAddData.ImageOptions.SvgImage")));
            btnAddData.Name = "btnAddData";
            // 
            // btnRemoveData
            // 
            btnRemoveData.Caption = "移除数据";
            btnRemoveData.Id = 1;
            btnRemoveData.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnRemoveData.ImageOptions.SvgImage")));
            btnRemoveData.Name = "btnRemoveData";
            // 
            // btnClearData
            // 
            btnClearData.Caption = "清空列表";
            btnClearData.Id = 2;
            btnClearData.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnClearData.ImageOptions.SvgImage")));
            btnClearData.Name = "btnClearData";
            // 
            // standaloneBarDockControl2
            // 
            standaloneBarDockControl2.CausesValidation = false;
            standaloneBarDockControl2.Dock = System.Windows.Forms.DockStyle.Top;
            standaloneBarDockControl2.Location = new System.Drawing.Point(0, 20);
            standaloneBarDockControl2.Manager = barManager1;
            standaloneBarDockControl2.Name = "standaloneBarDockControl2";
            standaloneBarDockControl2.Size = new System.Drawing.Size(756, 31);
            standaloneBarDockControl2.Text = "standaloneBarDockControl2";
            // 
            // bar4
            // 
            bar4.BarName = "自定义3";
            bar4.DockCol = 0;
            bar4.DockRow = 0;
            bar4.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            bar4.FloatLocation = new System.Drawing.Point(277, 225);
            bar4.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnAddMetadata, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnRemoveMetadata, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnClearMetadata, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            bar4.Offset = 2;
            bar4.OptionsBar.DrawBorder = false;
            bar4.OptionsBar.DrawDragBorder = false;
            bar4.StandaloneBarDockControl = standaloneBarDockControl3;
            bar4.Text = "自定义3";
            // 
            // btnAddMetadata
            // 
            btnAddMetadata.Caption = "添加数据";
            btnAddMetadata.Id = 10;
            btnAddMetadata.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnAddMetadata.ImageOptions.SvgImage")));
            btnAddMetadata.Name = "btnAddMetadata";
            // 
            // btnRemoveMetadata
            // 
            btnRemoveMetadata.Caption = "移除数据";
            btnRemoveMetadata.Id = 11;
            btnRemoveMetadata.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnRemoveMetadata.ImageOptions.SvgImage")));
            btnRemoveMetadata.Name = "btnRemoveMetadata";
            // 
            // btnClearMetadata
            // 
            btnClearMetadata.Caption = "清空列表";
            btnClearMetadata.Id = 12;
            btnClearMetadata.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnClearMetadata.ImageOptions.SvgImage")));
            btnClearMetadata.Name = "btnClearMetadata";
            // 
            // standaloneBarDockControl3
            // 
            standaloneBarDockControl3.CausesValidation = false;
            standaloneBarDockControl3.Dock = System.Windows.Forms.DockStyle.Top;
            standaloneBarDockControl3.Location = new System.Drawing.Point(0, 20);
            standaloneBarDockControl3.Manager = barManager1;
            standaloneBarDockControl3.Name = "standaloneBarDockControl3";
            standaloneBarDockControl3.Size = new System.Drawing.Size(756, 31);
            standaloneBarDockControl3.Text = "standaloneBarDockControl3";
            // 
            // bar5
            // 
            bar5.BarName = "自定义4";
            bar5.DockCol = 0;
            bar5.DockRow = 0;
            bar5.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            bar5.FloatLocation = new System.Drawing.Point(268, 232);
            bar5.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnAddBackground, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnRemoveBackground, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnClearBackground, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            bar5.OptionsBar.DrawBorder = false;
            bar5.OptionsBar.DrawDragBorder = false;
            bar5.StandaloneBarDockControl = standaloneBarDockControl4;
            bar5.Text = "自定义4";
            // 
            // btnAddBackground
            // 
            btnAddBackground.Caption = "添加数据";
            btnAddBackground.Id = 6;
            btnAddBackground.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnAddBackground.ImageOptions.SvgImage")));
            btnAddBackground.Name = "btnAddBackground";
            // 
            // btnRemoveBackground
            // 
            btnRemoveBackground.Caption = "移除数据";
            btnRemoveBackground.Id = 7;
            btnRemoveBackground.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnRemoveBackground.ImageOptions.SvgImage")));
            btnRemoveBackground.Name = "btnRemoveBackground";
            // 
            // btnClearBackground
            // 
            btnClearBackground.Caption = "清空列表";
            btnClearBackground.Id = 8;
            btnClearBackground.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnClearBackground.ImageOptions.SvgImage")));
            btnClearBackground.Name = "btnClearBackground";
            // 
            // standaloneBarDockControl4
            // 
            standaloneBarDockControl4.CausesValidation = false;
            standaloneBarDockControl4.Dock = System.Windows.Forms.DockStyle.Top;
            standaloneBarDockControl4.Location = new System.Drawing.Point(0, 20);
            standaloneBarDockControl4.Manager = barManager1;
            standaloneBarDockControl4.Name = "standaloneBarDockControl4";
            standaloneBarDockControl4.Size = new System.Drawing.Size(756, 31);
            standaloneBarDockControl4.Text = "standaloneBarDockControl4";
            // 
            // bar6
            // 
            bar6.BarName = "自定义5";
            bar6.DockCol = 0;
            bar6.DockRow = 0;
            bar6.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            bar6.FloatLocation = new System.Drawing.Point(282, 227);
            bar6.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnAddFault, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnRemoveFault, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnClearFault, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnDownTempalate2, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            bar6.OptionsBar.DrawBorder = false;
            bar6.OptionsBar.DrawDragBorder = false;
            bar6.StandaloneBarDockControl = standaloneBarDockControl5;
            bar6.Text = "自定义5";
            // 
            // btnAddFault
            // 
            btnAddFault.Caption = "添加数据";
            btnAddFault.Id = 3;
            btnAddFault.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnAddFault.ImageOptions.SvgImage")));
            btnAddFault.Name = "btnAddFault";
            // 
            // btnRemoveFault
            // 
            btnRemoveFault.Caption = "移除数据";
            btnRemoveFault.Id = 4;
            btnRemoveFault.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnRemoveFault.ImageOptions.SvgImage")));
            btnRemoveFault.Name = "btnRemoveFault";
            // 
            // btnClearFault
            // 
            btnClearFault.Caption = "清空列表";
            btnClearFault.Id = 5;
            btnClearFault.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnClearFault.ImageOptions.SvgImage")));
            btnClearFault.Name = "btnClearFault";
            // 
            // btnDownTempalate2
            // 
            btnDownTempalate2.Caption = "下载错漏模板";
            btnDownTempalate2.Id = 13;
            btnDownTempalate2.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("btnDownTempalate2.ImageOptions.SvgImage")));
            btnDownTempalate2.Name = "btnDownTempalate2";
            // 
            // standaloneBarDockControl5
            // 
            standaloneBarDockControl5.CausesValidation = false;
            standaloneBarDockControl5.Dock = System.Windows.Forms.DockStyle.Top;
            standaloneBarDockControl5.Location = new System.Drawing.Point(0, 20);
            standaloneBarDockControl5.Manager = barManager1;
            standaloneBarDockControl5.Name = "standaloneBarDockControl5";
            standaloneBarDockControl5.Size = new System.Drawing.Size(756, 31);
            standaloneBarDockControl5.Text = "standaloneBarDockControl5";
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            barDockControlTop.Location = new System.Drawing.Point(0, 0);
            barDockControlTop.Manager = barManager1;
            barDockControlTop.Size = new System.Drawing.Size(788, 0);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            barDockControlBottom.Location = new System.Drawing.Point(0, 658);
            barDockControlBottom.Manager = barManager1;
            barDockControlBottom.Size = new System.Drawing.Size(788, 0);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            barDockControlLeft.Manager = barManager1;
            barDockControlLeft.Size = new System.Drawing.Size(0, 658);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            barDockControlRight.Location = new System.Drawing.Point(788, 0);
            barDockControlRight.Manager = barManager1;
            barDockControlRight.Size = new System.Drawing.Size(0, 658);
            // 
            // standaloneBarDockControl1
            // 
            standaloneBarDockControl1.CausesValidation = false;
            standaloneBarDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
            standaloneBarDockControl1.Location = new System.Drawing.Point(0, 0);
            standaloneBarDockControl1.Manager = barManager1;
            standaloneBarDockControl1.Name = "standaloneBarDockControl1";
            standaloneBarDockControl1.Size = new System.Drawing.Size(756, 29);
            standaloneBarDockControl1.Text = "standaloneBarDockControl1";
            // 
            // btnExport
            // 
            btnExport.Caption = "导出";
            btnExport.Id = 9;
            btnExport.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnExport.ImageOptions.Image")));
            btnExport.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnExport.ImageOptions.LargeImage")));
            btnExport.Name = "btnExport";
            // 
            // listFault
            // 
            listFault.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            listFault.Dock = System.Windows.Forms.DockStyle.Fill;
            listFault.Location = new System.Drawing.Point(0, 51);
            listFault.Name = "listFault";
            barManager1.SetPopupContextMenu(listFault, popupMenuFault);
            listFault.Size = new System.Drawing.Size(756, 462);
            listFault.TabIndex = 0;
            // 
            // popupMenuFault
            // 
            popupMenuFault.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(btnAddFault),
            new DevExpress.XtraBars.LinkPersistInfo(btnRemoveFault),
            new DevExpress.XtraBars.LinkPersistInfo(btnClearFault)});
            popupMenuFault.Manager = barManager1;
            popupMenuFault.Name = "popupMenuFault";
            // 
            // listData
            // 
            listData.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            listData.Dock = System.Windows.Forms.DockStyle.Fill;
            listData.Location = new System.Drawing.Point(0, 51);
            listData.Name = "listData";
            barManager1.SetPopupContextMenu(listData, popupMenuData);
            listData.Size = new System.Drawing.Size(756, 462);
            listData.TabIndex = 0;
            // 
            // popupMenuData
            // 
            popupMenuData.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(btnAddData),
            new DevExpress.XtraBars.LinkPersistInfo(btnRemoveData),
            new DevExpress.XtraBars.LinkPersistInfo(btnClearData)});
            popupMenuData.Manager = barManager1;
            popupMenuData.Name = "popupMenuData";
            // 
            // listBackground
            // 
            listBackground.Dock = System.Windows.Forms.DockStyle.Fill;
            listBackground.Location = new System.Drawing.Point(0, 51);
            listBackground.Name = "listBackground";
            barManager1.SetPopupContextMenu(listBackground, popupMenuBackground);
            listBackground.Size = new System.Drawing.Size(756, 462);
            listBackground.TabIndex = 1;
            // 
            // popupMenuBackground
            // 
            popupMenuBackground.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(btnAddBackground),
            new DevExpress.XtraBars.LinkPersistInfo(btnRemoveBackground),
            new DevExpress.XtraBars.LinkPersistInfo(btnClearBackground)});
            popupMenuBackground.Manager = barManager1;
            popupMenuBackground.Name = "popupMenuBackground";
            // 
            // listMetadata
            // 
            listMetadata.Dock = System.Windows.Forms.DockStyle.Fill;
            listMetadata.Location = new System.Drawing.Point(0, 51);
            listMetadata.Name = "listMetadata";
            barManager1.SetPopupContextMenu(listMetadata, popupMenuMetadata);
            listMetadata.Size = new System.Drawing.Size(756, 462);
            listMetadata.TabIndex = 1;
            // 
            // popupMenuMetadata
            // 
            popupMenuMetadata.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(btnAddMetadata),
            new DevExpress.XtraBars.LinkPersistInfo(btnRemoveMetadata),
            new DevExpress.XtraBars.LinkPersistInfo(btnClearMetadata)});
            popupMenuMetadata.Manager = barManager1;
            popupMenuMetadata.Name = "popupMenuMetadata";
            // 
            // btnDownTemplate
            // 
            btnDownTemplate.Location = new System.Drawing.Point(405, 460);
            btnDownTemplate.Name = "btnDownTemplate";
            btnDownTemplate.Size = new System.Drawing.Size(115, 27);
            btnDownTemplate.TabIndex = 0;
            btnDownTemplate.Text = "下载错漏模板文件";
            // 
            // pageSelectFault
            // 
            pageSelectFault.Controls.Add(listFault);
            pageSelectFault.Controls.Add(standaloneBarDockControl5);
            pageSelectFault.Controls.Add(labelControl2);
            pageSelectFault.DescriptionText = "选择需要统计的错漏数据，数据库、要素图层名称无要求，但必须包含的字段有：Code（行政区划代码）、Layer（错漏图层名称）、Fault （错漏类型：错误或遗漏）。";
            pageSelectFault.Name = "pageSelectFault";
            pageSelectFault.Size = new System.Drawing.Size(756, 513);
            pageSelectFault.Text = "选择错漏数据";
            // 
            // labelControl2
            // 
            labelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            labelControl2.Location = new System.Drawing.Point(0, 0);
            labelControl2.Name = "labelControl2";
            labelControl2.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            labelControl2.Size = new System.Drawing.Size(60, 20);
            labelControl2.TabIndex = 1;
            labelControl2.Text = "错漏数据：";
            // 
            // completionWizardPage1
            // 
            completionWizardPage1.Name = "completionWizardPage1";
            completionWizardPage1.Size = new System.Drawing.Size(571, 525);
            // 
            // pageCalculate
            // 
            pageCalculate.Controls.Add(txtLog);
            pageCalculate.Controls.Add(progressBarControl1);
            pageCalculate.Controls.Add(labelControl3);
            pageCalculate.DescriptionText = "计算错漏……";
            pageCalculate.Name = "pageCalculate";
            pageCalculate.Size = new System.Drawing.Size(756, 513);
            pageCalculate.Text = "计算错漏";
            // 
            // txtLog
            // 
            txtLog.Dock = System.Windows.Forms.DockStyle.Fill;
            txtLog.Location = new System.Drawing.Point(0, 20);
            txtLog.Name = "txtLog";
            txtLog.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            txtLog.Properties.Appearance.Options.UseBackColor = true;
            txtLog.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            txtLog.Size = new System.Drawing.Size(756, 472);
            txtLog.TabIndex = 1;
            // 
            // progressBarControl1
            // 
            progressBarControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            progressBarControl1.Location = new System.Drawing.Point(0, 492);
            progressBarControl1.Name = "progressBarControl1";
            progressBarControl1.Properties.ShowTitle = true;
            progressBarControl1.Size = new System.Drawing.Size(756, 21);
            progressBarControl1.TabIndex = 0;
            // 
            // labelControl3
            // 
            labelControl3.Dock = System.Windows.Forms.DockStyle.Top;
            labelControl3.Location = new System.Drawing.Point(0, 0);
            labelControl3.Name = "labelControl3";
            labelControl3.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            labelControl3.Size = new System.Drawing.Size(60, 20);
            labelControl3.TabIndex = 2;
            labelControl3.Text = "日志信息：";
            // 
            // pageResult
            // 
            pageResult.Controls.Add(gridControl1);
            pageResult.Controls.Add(standaloneBarDockControl1);
            pageResult.DescriptionText = "城市监测成果错漏统计结果";
            pageResult.Name = "pageResult";
            pageResult.Size = new System.Drawing.Size(756, 513);
            pageResult.Text = "统计结果";
            // 
            // gridControl1
            // 
            gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            gridControl1.Location = new System.Drawing.Point(0, 29);
            gridControl1.MainView = gridView1;
            gridControl1.Name = "gridControl1";
            gridControl1.Size = new System.Drawing.Size(756, 484);
            gridControl1.TabIndex = 0;
            gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            gridView1});
            // 
            // gridView1
            // 
            gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            gridColumn1,
            gridColumn2,
            gridColumn3,
            gridColumn12,
            gridColumn4,
            gridColumn5,
            gridColumn6,
            gridColumn7,
            gridColumn8,
            gridColumn9,
            gridColumn10,
            gridColumn11});
            gridView1.GridControl = gridControl1;
            gridView1.Name = "gridView1";
            gridView1.OptionsBehavior.Editable = false;
            gridView1.OptionsView.ColumnAutoWidth = false;
            gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // gridColumn1
            // 
            gridColumn1.AppearanceCell.Options.UseTextOptions = true;
            gridColumn1.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            gridColumn1.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            gridColumn1.Caption = "县级行政区名称";
            gridColumn1.FieldName = "Name";
            gridColumn1.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            gridColumn1.Name = "gridColumn1";
            gridColumn1.Visible = true;
            gridColumn1.VisibleIndex = 0;
            // 
            // gridColumn2
            // 
            gridColumn2.AppearanceCell.Options.UseTextOptions = true;
            gridColumn2.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridColumn2.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            gridColumn2.Caption = "县级行政区编号";
            gridColumn2.FieldName = "Code";
            gridColumn2.Name = "gridColumn2";
            gridColumn2.Visible = true;
            gridColumn2.VisibleIndex = 2;
            gridColumn2.Width = 45;
            // 
            // gridColumn3
            // 
            gridColumn3.AppearanceCell.Options.UseTextOptions = true;
            gridColumn3.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridColumn3.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            gridColumn3.Caption = "监测区域面积S";
            gridColumn3.FieldName = "Area";
            gridColumn3.Name = "gridColumn3";
            gridColumn3.Visible = true;
            gridColumn3.VisibleIndex = 3;
            gridColumn3.Width = 50;
            // 
            // gridColumn12
            // 
            gridColumn12.AppearanceCell.Options.UseTextOptions = true;
            gridColumn12.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridColumn12.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            gridColumn12.Caption = "统计类别";
            gridColumn12.FieldName = "Group";
            gridColumn12.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            gridColumn12.Name = "gridColumn12";
            gridColumn12.Visible = true;
            gridColumn12.VisibleIndex = 1;
            gridColumn12.Width = 80;
            // 
            // gridColumn4
            // 
            gridColumn4.Caption = "检查对象图层";
            gridColumn4.FieldName = "LayerDes";
            gridColumn4.Name = "gridColumn4";
            gridColumn4.Visible = true;
            gridColumn4.VisibleIndex = 4;
            // 
            // gridColumn5
            // 
            gridColumn5.AppearanceCell.Options.UseTextOptions = true;
            gridColumn5.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridColumn5.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            gridColumn5.Caption = "图斑面积S0";
            gridColumn5.DisplayFormat.FormatString = "N0";
            gridColumn5.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            gridColumn5.FieldName = "TotalArea";
            gridColumn5.Name = "gridColumn5";
            gridColumn5.Visible = true;
            gridColumn5.VisibleIndex = 5;
            // 
            // gridColumn6
            // 
            gridColumn6.AppearanceCell.Options.UseTextOptions = true;
            gridColumn6.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridColumn6.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            gridColumn6.Caption = "错误面积S1";
            gridColumn6.DisplayFormat.FormatString = "N0";
            gridColumn6.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            gridColumn6.FieldName = "ErrorArea";
            gridColumn6.Name = "gridColumn6";
            gridColumn6.Visible = true;
            gridColumn6.VisibleIndex = 6;
            // 
            // gridColumn7
            // 
            gridColumn7.AppearanceCell.Options.UseTextOptions = true;
            gridColumn7.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridColumn7.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            gridColumn7.Caption = "遗漏面积S2";
            gridColumn7.DisplayFormat.FormatString = "N0";
            gridColumn7.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            gridColumn7.FieldName = "MissArea";
            gridColumn7.Name = "gridColumn7";
            gridColumn7.Visible = true;
            gridColumn7.VisibleIndex = 7;
            // 
            // gridColumn8
            // 
            gridColumn8.AppearanceCell.Options.UseTextOptions = true;
            gridColumn8.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridColumn8.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            gridColumn8.Caption = "要素个数N0";
            gridColumn8.DisplayFormat.FormatString = "N0";
            gridColumn8.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            gridColumn8.FieldName = "TotalCount";
            gridColumn8.Name = "gridColumn8";
            gridColumn8.Visible = true;
            gridColumn8.VisibleIndex = 8;
            // 
            // gridColumn9
            // 
            gridColumn9.AppearanceCell.Options.UseTextOptions = true;
            gridColumn9.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridColumn9.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            gridColumn9.Caption = "错误个数N1";
            gridColumn9.DisplayFormat.FormatString = "N0";
            gridColumn9.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            gridColumn9.FieldName = "ErrorCount";
            gridColumn9.Name = "gridColumn9";
            gridColumn9.Visible = true;
            gridColumn9.VisibleIndex = 9;
            // 
            // gridColumn10
            // 
            gridColumn10.AppearanceCell.Options.UseTextOptions = true;
            gridColumn10.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridColumn10.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            gridColumn10.Caption = "遗漏个数N2";
            gridColumn10.DisplayFormat.FormatString = "N0";
            gridColumn10.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            gridColumn10.FieldName = "MissCount";
            gridColumn10.Name = "gridColumn10";
            gridColumn10.Visible = true;
            gridColumn10.VisibleIndex = 10;
            // 
            // gridColumn11
            // 
            gridColumn11.AppearanceCell.Options.UseTextOptions = true;
            gridColumn11.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            gridColumn11.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            gridColumn11.Caption = "错误率P0";
            gridColumn11.DisplayFormat.FormatString = "{0:P}";
            gridColumn11.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            gridColumn11.FieldName = "Fault";
            gridColumn11.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Right;
            gridColumn11.Name = "gridColumn11";
            gridColumn11.Visible = true;
            gridColumn11.VisibleIndex = 11;
            // 
            // pageSelectData
            // 
            pageSelectData.Controls.Add(listData);
            pageSelectData.Controls.Add(standaloneBarDockControl2);
            pageSelectData.Controls.Add(labelControl1);
            pageSelectData.DescriptionText = "选择一个或多个城市监测成果数据库，如440118增城区_CSJC2024.gdb。 名称不标准，将无法统计；支持按文件夹批量选择。";
            pageSelectData.Name = "pageSelectData";
            pageSelectData.Size = new System.Drawing.Size(756, 513);
            pageSelectData.Text = "选择监测成果数据";
            // 
            // labelControl1
            // 
            labelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            labelControl1.Location = new System.Drawing.Point(0, 0);
            labelControl1.Name = "labelControl1";
            labelControl1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            labelControl1.Size = new System.Drawing.Size(108, 20);
            labelControl1.TabIndex = 1;
            labelControl1.Text = "城市监测成果数据：";
            // 
            // wizardPage1
            // 
            wizardPage1.Controls.Add(cbxType6);
            wizardPage1.Controls.Add(cbxType7);
            wizardPage1.Controls.Add(cbxType5);
            wizardPage1.Controls.Add(cbxType3);
            wizardPage1.Controls.Add(cbxType4);
            wizardPage1.Controls.Add(cbxType2);
            wizardPage1.Controls.Add(cbxType1);
            wizardPage1.Controls.Add(labelControl16);
            wizardPage1.Controls.Add(labelControl26);
            wizardPage1.Controls.Add(labelControl12);
            wizardPage1.Controls.Add(labelControl9);
            wizardPage1.Controls.Add(labelControl23);
            wizardPage1.Controls.Add(labelControl20);
            wizardPage1.Controls.Add(labelControl5);
            wizardPage1.Controls.Add(labelControl15);
            wizardPage1.Controls.Add(labelControl25);
            wizardPage1.Controls.Add(labelControl11);
            wizardPage1.Controls.Add(labelControl8);
            wizardPage1.Controls.Add(labelControl22);
            wizardPage1.Controls.Add(labelControl19);
            wizardPage1.Controls.Add(labelControl6);
            wizardPage1.Controls.Add(labelControl14);
            wizardPage1.Controls.Add(labelControl24);
            wizardPage1.Controls.Add(labelControl10);
            wizardPage1.Controls.Add(labelControl7);
            wizardPage1.Controls.Add(labelControl21);
            wizardPage1.Controls.Add(labelControl18);
            wizardPage1.Controls.Add(labelControl4);
            wizardPage1.Controls.Add(txtTolerance6);
            wizardPage1.Controls.Add(txtTolerance7);
            wizardPage1.Controls.Add(txtTolerance5);
            wizardPage1.Controls.Add(txtTolerance3);
            wizardPage1.Controls.Add(txtLayers6);
            wizardPage1.Controls.Add(txtLayers7);
            wizardPage1.Controls.Add(txtLayers5);
            wizardPage1.Controls.Add(txtTolerance4);
            wizardPage1.Controls.Add(txtTolerance2);
            wizardPage1.Controls.Add(txtTolerance1);
            wizardPage1.Controls.Add(cbx6);
            wizardPage1.Controls.Add(cbx7);
            wizardPage1.Controls.Add(cbx5);
            wizardPage1.Controls.Add(txtLayers3);
            wizardPage1.Controls.Add(cbx3);
            wizardPage1.Controls.Add(txtLayers4);
            wizardPage1.Controls.Add(txtLayers2);
            wizardPage1.Controls.Add(txtLayers1);
            wizardPage1.Controls.Add(cbx4);
            wizardPage1.Controls.Add(cbx2);
            wizardPage1.Controls.Add(cbx1);
            wizardPage1.DescriptionText = "统计类别、图层及错漏率限差等参数设置。（一般保持默认不修改）";
            wizardPage1.Name = "wizardPage1";
            wizardPage1.Size = new System.Drawing.Size(756, 513);
            wizardPage1.Text = "统计参数";
            // 
            // cbxType6
            // 
            cbxType6.EditValue = "按个数";
            cbxType6.Enabled = false;
            cbxType6.Location = new System.Drawing.Point(596, 441);
            cbxType6.Name = "cbxType6";
            cbxType6.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            cbxType6.Properties.Items.AddRange(new object[] {
            "按个数"});
            cbxType6.Size = new System.Drawing.Size(113, 20);
            cbxType6.TabIndex = 3;
            // 
            // cbxType7
            // 
            cbxType7.EditValue = "按个数";
            cbxType7.Enabled = false;
            cbxType7.Location = new System.Drawing.Point(596, 302);
            cbxType7.Name = "cbxType7";
            cbxType7.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            cbxType7.Properties.Items.AddRange(new object[] {
            "按个数"});
            cbxType7.Size = new System.Drawing.Size(113, 20);
            cbxType7.TabIndex = 3;
            // 
            // cbxType5
            // 
            cbxType5.EditValue = "按个数";
            cbxType5.Enabled = false;
            cbxType5.Location = new System.Drawing.Point(596, 372);
            cbxType5.Name = "cbxType5";
            cbxType5.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            cbxType5.Properties.Items.AddRange(new object[] {
            "按个数"});
            cbxType5.Size = new System.Drawing.Size(113, 20);
            cbxType5.TabIndex = 3;
            // 
            // cbxType3
            // 
            cbxType3.EditValue = "按个数";
            cbxType3.Enabled = false;
            cbxType3.Location = new System.Drawing.Point(596, 155);
            cbxType3.Name = "cbxType3";
            cbxType3.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            cbxType3.Properties.Items.AddRange(new object[] {
            "按个数"});
            cbxType3.Size = new System.Drawing.Size(113, 20);
            cbxType3.TabIndex = 3;
            // 
            // cbxType4
            // 
            cbxType4.EditValue = "按面积";
            cbxType4.Enabled = false;
            cbxType4.Location = new System.Drawing.Point(596, 230);
            cbxType4.Name = "cbxType4";
            cbxType4.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            cbxType4.Properties.Items.AddRange(new object[] {
            "按面积",
            "按个数"});
            cbxType4.Size = new System.Drawing.Size(112, 20);
            cbxType4.TabIndex = 3;
            // 
            // cbxType2
            // 
            cbxType2.EditValue = "按面积";
            cbxType2.Enabled = false;
            cbxType2.Location = new System.Drawing.Point(596, 83);
            cbxType2.Name = "cbxType2";
            cbxType2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            cbxType2.Properties.Items.AddRange(new object[] {
            "按面积",
            "按个数"});
            cbxType2.Size = new System.Drawing.Size(112, 20);
            cbxType2.TabIndex = 3;
            // 
            // cbxType1
            // 
            cbxType1.EditValue = "按个数";
            cbxType1.Enabled = false;
            cbxType1.Location = new System.Drawing.Point(596, 10);
            cbxType1.MenuManager = barManager1;
            cbxType1.Name = "cbxType1";
            cbxType1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            cbxType1.Properties.Items.AddRange(new object[] {
            "按面积",
            "按个数"});
            cbxType1.Size = new System.Drawing.Size(112, 20);
            cbxType1.TabIndex = 3;
            // 
            // labelControl16
            // 
            labelControl16.Location = new System.Drawing.Point(27, 483);
            labelControl16.Name = "labelControl16";
            labelControl16.Size = new System.Drawing.Size(60, 14);
            labelControl16.TabIndex = 2;
            labelControl16.Text = "错漏图层：";
            // 
            // labelControl26
            // 
            labelControl26.Location = new System.Drawing.Point(27, 339);
            labelControl26.Name = "labelControl26";
            labelControl26.Size = new System.Drawing.Size(60, 14);
            labelControl26.TabIndex = 2;
            labelControl26.Text = "错漏图层：";
            // 
            // labelControl12
            // 
            labelControl12.Location = new System.Drawing.Point(27, 409);
            labelControl12.Name = "labelControl12";
            labelControl12.Size = new System.Drawing.Size(60, 14);
            labelControl12.TabIndex = 2;
            labelControl12.Text = "错漏图层：";
            // 
            // labelControl9
            // 
            labelControl9.Location = new System.Drawing.Point(27, 190);
            labelControl9.Name = "labelControl9";
            labelControl9.Size = new System.Drawing.Size(60, 14);
            labelControl9.TabIndex = 2;
            labelControl9.Text = "错漏图层：";
            // 
            // labelControl23
            // 
            labelControl23.Location = new System.Drawing.Point(27, 268);
            labelControl23.Name = "labelControl23";
            labelControl23.Size = new System.Drawing.Size(60, 14);
            labelControl23.TabIndex = 2;
            labelControl23.Text = "错漏图层：";
            // 
            // labelControl20
            // 
            labelControl20.Location = new System.Drawing.Point(27, 118);
            labelControl20.Name = "labelControl20";
            labelControl20.Size = new System.Drawing.Size(60, 14);
            labelControl20.TabIndex = 2;
            labelControl20.Text = "错漏图层：";
            // 
            // labelControl5
            // 
            labelControl5.Location = new System.Drawing.Point(27, 48);
            labelControl5.Name = "labelControl5";
            labelControl5.Size = new System.Drawing.Size(60, 14);
            labelControl5.TabIndex = 2;
            labelControl5.Text = "错漏图层：";
            // 
            // labelControl15
            // 
            labelControl15.Location = new System.Drawing.Point(482, 444);
            labelControl15.Name = "labelControl15";
            labelControl15.Size = new System.Drawing.Size(84, 14);
            labelControl15.TabIndex = 2;
            labelControl15.Text = "错漏统计类型：";
            // 
            // labelControl25
            // 
            labelControl25.Location = new System.Drawing.Point(482, 305);
            labelControl25.Name = "labelControl25";
            labelControl25.Size = new System.Drawing.Size(84, 14);
            labelControl25.TabIndex = 2;
            labelControl25.Text = "错漏统计类型：";
            // 
            // labelControl11
            // 
            labelControl11.Location = new System.Drawing.Point(482, 375);
            labelControl11.Name = "labelControl11";
            labelControl11.Size = new System.Drawing.Size(84, 14);
            labelControl11.TabIndex = 2;
            labelControl11.Text = "错漏统计类型：";
            // 
            // labelControl8
            // 
            labelControl8.Location = new System.Drawing.Point(482, 158);
            labelControl8.Name = "labelControl8";
            labelControl8.Size = new System.Drawing.Size(84, 14);
            labelControl8.TabIndex = 2;
            labelControl8.Text = "错漏统计类型：";
            // 
            // labelControl22
            // 
            labelControl22.Location = new System.Drawing.Point(482, 232);
            labelControl22.Name = "labelControl22";
            labelControl22.Size = new System.Drawing.Size(84, 14);
            labelControl22.TabIndex = 2;
            labelControl22.Text = "错漏统计类型：";
            // 
            // labelControl19
            // 
            labelControl19.Location = new System.Drawing.Point(482, 86);
            labelControl19.Name = "labelControl19";
            labelControl19.Size = new System.Drawing.Size(84, 14);
            labelControl19.TabIndex = 2;
            labelControl19.Text = "错漏统计类型：";
            // 
            // labelControl6
            // 
            labelControl6.Location = new System.Drawing.Point(482, 13);
            labelControl6.Name = "labelControl6";
            labelControl6.Size = new System.Drawing.Size(84, 14);
            labelControl6.TabIndex = 2;
            labelControl6.Text = "错漏统计类型：";
            // 
            // labelControl14
            // 
            labelControl14.Location = new System.Drawing.Point(260, 444);
            labelControl14.Name = "labelControl14";
            labelControl14.Size = new System.Drawing.Size(72, 14);
            labelControl14.TabIndex = 2;
            labelControl14.Text = "错漏率容差：";
            // 
            // labelControl24
            // 
            labelControl24.Location = new System.Drawing.Point(260, 305);
            labelControl24.Name = "labelControl24";
            labelControl24.Size = new System.Drawing.Size(72, 14);
            labelControl24.TabIndex = 2;
            labelControl24.Text = "错漏率容差：";
            // 
            // labelControl10
            // 
            labelControl10.Location = new System.Drawing.Point(260, 375);
            labelControl10.Name = "labelControl10";
            labelControl10.Size = new System.Drawing.Size(72, 14);
            labelControl10.TabIndex = 2;
            labelControl10.Text = "错漏率容差：";
            // 
            // labelControl7
            // 
            labelControl7.Location = new System.Drawing.Point(260, 158);
            labelControl7.Name = "labelControl7";
            labelControl7.Size = new System.Drawing.Size(72, 14);
            labelControl7.TabIndex = 2;
            labelControl7.Text = "错漏率容差：";
            // 
            // labelControl21
            // 
            labelControl21.Location = new System.Drawing.Point(260, 230);
            labelControl21.Name = "labelControl21";
            labelControl21.Size = new System.Drawing.Size(72, 14);
            labelControl21.TabIndex = 2;
            labelControl21.Text = "错漏率容差：";
            // 
            // labelControl18
            // 
            labelControl18.Location = new System.Drawing.Point(260, 86);
            labelControl18.Name = "labelControl18";
            labelControl18.Size = new System.Drawing.Size(72, 14);
            labelControl18.TabIndex = 2;
            labelControl18.Text = "错漏率容差：";
            // 
            // labelControl4
            // 
            labelControl4.Location = new System.Drawing.Point(260, 13);
            labelControl4.Name = "labelControl4";
            labelControl4.Size = new System.Drawing.Size(72, 14);
            labelControl4.TabIndex = 2;
            labelControl4.Text = "错漏率容差：";
            // 
            // txtTolerance6
            // 
            txtTolerance6.EditValue = "0.1";
            txtTolerance6.Location = new System.Drawing.Point(349, 440);
            txtTolerance6.Name = "txtTolerance6";
            txtTolerance6.Size = new System.Drawing.Size(101, 20);
            txtTolerance6.TabIndex = 1;
            // 
            // txtTolerance7
            // 
            txtTolerance7.EditValue = "0.05";
            txtTolerance7.Location = new System.Drawing.Point(349, 302);
            txtTolerance7.Name = "txtTolerance7";
            txtTolerance7.Size = new System.Drawing.Size(99, 20);
            txtTolerance7.TabIndex = 1;
            // 
            // txtTolerance5
            // 
            txtTolerance5.EditValue = "0.05";
            txtTolerance5.Location = new System.Drawing.Point(349, 372);
            txtTolerance5.Name = "txtTolerance5";
            txtTolerance5.Size = new System.Drawing.Size(99, 20);
            txtTolerance5.TabIndex = 1;
            // 
            // txtTolerance3
            // 
            txtTolerance3.EditValue = "0.02";
            txtTolerance3.Location = new System.Drawing.Point(349, 155);
            txtTolerance3.Name = "txtTolerance3";
            txtTolerance3.Size = new System.Drawing.Size(90, 20);
            txtTolerance3.TabIndex = 1;
            // 
            // txtLayers6
            // 
            txtLayers6.EditValue = "V_MBIIA / V_MPIDA / V_MRCTA / V_MRDRA / V_MRDWA / V_MIDCA / V_MQC1A / V_MQF1L / V_MQC2A / V_MQF2L";
            txtLayers6.Location = new System.Drawing.Point(110, 480);
            txtLayers6.Name = "txtLayers6";
            txtLayers6.Size = new System.Drawing.Size(599, 20);
            txtLayers6.TabIndex = 1;
            // 
            // txtLayers7
            // 
            txtLayers7.EditValue = "SWHXCWYDCTBA / SWHXCBCTQTBA";
            txtLayers7.Location = new System.Drawing.Point(110, 336);
            txtLayers7.Name = "txtLayers7";
            txtLayers7.Size = new System.Drawing.Size(598, 20);
            txtLayers7.TabIndex = 1;
            // 
            // txtLayers5
            // 
            txtLayers5.EditValue = "CSNLJSP / CSNLJSL / YJBNA / XZCSGXGZYDA / LRRL / LRDL / LCTL / LVLL / LLKL / HYDA / HYDL / DXKJA / DXKJP / DXKJL / LLKP";
            txtLayers5.Location = new System.Drawing.Point(110, 406);
            txtLayers5.Name = "txtLayers5";
            txtLayers5.Size = new System.Drawing.Size(598, 20);
            txtLayers5.TabIndex = 1;
            // 
            // txtTolerance4
            // 
            txtTolerance4.EditValue = "0.05";
            txtTolerance4.Location = new System.Drawing.Point(349, 229);
            txtTolerance4.Name = "txtTolerance4";
            txtTolerance4.Size = new System.Drawing.Size(90, 20);
            txtTolerance4.TabIndex = 1;
            // 
            // txtTolerance2
            // 
            txtTolerance2.EditValue = "0.02";
            txtTolerance2.Location = new System.Drawing.Point(349, 83);
            txtTolerance2.Name = "txtTolerance2";
            txtTolerance2.Size = new System.Drawing.Size(90, 20);
            txtTolerance2.TabIndex = 1;
            // 
            // txtTolerance1
            // 
            txtTolerance1.EditValue = "0.02";
            txtTolerance1.Location = new System.Drawing.Point(349, 10);
            txtTolerance1.Name = "txtTolerance1";
            txtTolerance1.Size = new System.Drawing.Size(90, 20);
            txtTolerance1.TabIndex = 1;
            // 
            // cbx6
            // 
            cbx6.AutoSize = true;
            cbx6.Location = new System.Drawing.Point(27, 442);
            cbx6.Name = "cbx6";
            cbx6.Size = new System.Drawing.Size(136, 18);
            cbx6.TabIndex = 0;
            cbx6.Text = "元数据等10层错误率";
            cbx6.UseVisualStyleBackColor = true;
            // 
            // cbx7
            // 
            cbx7.AutoSize = true;
            cbx7.Location = new System.Drawing.Point(27, 303);
            cbx7.Name = "cbx7";
            cbx7.Size = new System.Drawing.Size(129, 18);
            cbx7.TabIndex = 0;
            cbx7.Text = "滑雪场2个层错漏率";
            cbx7.UseVisualStyleBackColor = true;
            // 
            // cbx5
            // 
            cbx5.AutoSize = true;
            cbx5.Checked = true;
            cbx5.CheckState = System.Windows.Forms.CheckState.Checked;
            cbx5.Location = new System.Drawing.Point(27, 373);
            cbx5.Name = "cbx5";
            cbx5.Size = new System.Drawing.Size(148, 18);
            cbx5.TabIndex = 0;
            cbx5.Text = "路网水网15个层错漏率";
            cbx5.UseVisualStyleBackColor = true;
            // 
            // txtLayers3
            // 
            txtLayers3.EditValue = "JGTTA / JGTTP / WYCGA / WYCGP / XXA / XXP / YLJGA / YLJGP / FLJGA / FLJGP / WHHDA / WHHDP / TYHDA / TYHDP / GYSSA / GYSSP / GYYLDA / BZSSA / JTYSYDA / JTYSYDP / JTFWCZA / SDZA / SYFWYA / SYFWYP";
            txtLayers3.Location = new System.Drawing.Point(110, 187);
            txtLayers3.Name = "txtLayers3";
            txtLayers3.Size = new System.Drawing.Size(598, 20);
            txtLayers3.TabIndex = 1;
            // 
            // cbx3
            // 
            cbx3.AutoSize = true;
            cbx3.Checked = true;
            cbx3.CheckState = System.Windows.Forms.CheckState.Checked;
            cbx3.Location = new System.Drawing.Point(27, 156);
            cbx3.Name = "cbx3";
            cbx3.Size = new System.Drawing.Size(172, 18);
            cbx3.TabIndex = 0;
            cbx3.Text = "文艺场馆层等24个层错漏率";
            cbx3.UseVisualStyleBackColor = true;
            // 
            // txtLayers4
            // 
            txtLayers4.EditValue = "CQNFWJZA";
            txtLayers4.Location = new System.Drawing.Point(110, 265);
            txtLayers4.Name = "txtLayers4";
            txtLayers4.Size = new System.Drawing.Size(598, 20);
            txtLayers4.TabIndex = 1;
            // 
            // txtLayers2
            // 
            txtLayers2.EditValue = "CZZZA";
            txtLayers2.Location = new System.Drawing.Point(110, 115);
            txtLayers2.Name = "txtLayers2";
            txtLayers2.Size = new System.Drawing.Size(599, 20);
            txtLayers2.TabIndex = 1;
            // 
            // txtLayers1
            // 
            txtLayers1.EditValue = "DLTBBHA / DLTBBHL  / DLTBBHP";
            txtLayers1.Location = new System.Drawing.Point(110, 45);
            txtLayers1.MenuManager = barManager1;
            txtLayers1.Name = "txtLayers1";
            txtLayers1.Size = new System.Drawing.Size(596, 20);
            txtLayers1.TabIndex = 1;
            // 
            // cbx4
            // 
            cbx4.AutoSize = true;
            cbx4.Checked = true;
            cbx4.CheckState = System.Windows.Forms.CheckState.Checked;
            cbx4.Location = new System.Drawing.Point(27, 228);
            cbx4.Name = "cbx4";
            cbx4.Size = new System.Drawing.Size(170, 18);
            cbx4.TabIndex = 0;
            cbx4.Text = "城区内房屋建筑面层错漏率";
            cbx4.UseVisualStyleBackColor = true;
            // 
            // cbx2
            // 
            cbx2.AutoSize = true;
            cbx2.Checked = true;
            cbx2.CheckState = System.Windows.Forms.CheckState.Checked;
            cbx2.Location = new System.Drawing.Point(27, 84);
            cbx2.Name = "cbx2";
            cbx2.Size = new System.Drawing.Size(158, 18);
            cbx2.TabIndex = 0;
            cbx2.Text = "城镇住宅用地面层错漏率";
            cbx2.UseVisualStyleBackColor = true;
            // 
            // cbx1
            // 
            cbx1.AutoSize = true;
            cbx1.Checked = true;
            cbx1.CheckState = System.Windows.Forms.CheckState.Checked;
            cbx1.Location = new System.Drawing.Point(27, 12);
            cbx1.Name = "cbx1";
            cbx1.Size = new System.Drawing.Size(146, 18);
            cbx1.TabIndex = 0;
            cbx1.Text = "地类图斑变化层错漏率";
            cbx1.UseVisualStyleBackColor = true;
            // 
            // pageBackground
            // 
            pageBackground.Controls.Add(listBackground);
            pageBackground.Controls.Add(standaloneBarDockControl4);
            pageBackground.Controls.Add(labelControl13);
            pageBackground.DescriptionText = "选择一个或多个与城市监测成果对应的国土变更调查数据,如440118增城区.gdb。用于计算行政区划的面积。";
            pageBackground.Name = "pageBackground";
            pageBackground.Size = new System.Drawing.Size(756, 513);
            pageBackground.Text = "选择国土变更调查数据";
            // 
            // labelControl13
            // 
            labelControl13.Dock = System.Windows.Forms.DockStyle.Top;
            labelControl13.Location = new System.Drawing.Point(0, 0);
            labelControl13.Name = "labelControl13";
            labelControl13.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            labelControl13.Size = new System.Drawing.Size(108, 20);
            labelControl13.TabIndex = 0;
            labelControl13.Text = "国土变更调查数据：";
            // 
            // wizardPage2
            // 
            wizardPage2.Controls.Add(listMetadata);
            wizardPage2.Controls.Add(standaloneBarDockControl3);
            wizardPage2.Controls.Add(labelControl17);
            wizardPage2.DescriptionText = "选择一个或多个元数据成果。如M2024_440100.gdb";
            wizardPage2.Name = "wizardPage2";
            wizardPage2.Size = new System.Drawing.Size(756, 513);
            wizardPage2.Text = "选择元数据成果";
            // 
            // labelControl17
            // 
            labelControl17.Dock = System.Windows.Forms.DockStyle.Top;
            labelControl17.Location = new System.Drawing.Point(0, 0);
            labelControl17.Name = "labelControl17";
            labelControl17.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            labelControl17.Size = new System.Drawing.Size(48, 20);
            labelControl17.TabIndex = 0;
            labelControl17.Text = "元数据：";
            // 
            // barManager2
            // 
            barManager2.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            bar1});
            barManager2.DockControls.Add(barDockControl1);
            barManager2.DockControls.Add(barDockControl2);
            barManager2.DockControls.Add(barDockControl3);
            barManager2.DockControls.Add(barDockControl4);
            barManager2.Form = this;
            barManager2.MaxItemId = 0;
            // 
            // bar1
            // 
            bar1.BarName = "工具";
            bar1.DockCol = 0;
            bar1.DockRow = 0;
            bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            bar1.FloatLocation = new System.Drawing.Point(145, 246);
            bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, btnExport, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            bar1.OptionsBar.DrawBorder = false;
            bar1.StandaloneBarDockControl = standaloneBarDockControl1;
            bar1.Text = "工具";
            // 
            // barDockControl1
            // 
            barDockControl1.CausesValidation = false;
            barDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
            barDockControl1.Location = new System.Drawing.Point(0, 0);
            barDockControl1.Manager = barManager2;
            barDockControl1.Size = new System.Drawing.Size(788, 0);
            // 
            // barDockControl2
            // 
            barDockControl2.CausesValidation = false;
            barDockControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            barDockControl2.Location = new System.Drawing.Point(0, 658);
            barDockControl2.Manager = barManager2;
            barDockControl2.Size = new System.Drawing.Size(788, 0);
            // 
            // barDockControl3
            // 
            barDockControl3.CausesValidation = false;
            barDockControl3.Dock = System.Windows.Forms.DockStyle.Left;
            barDockControl3.Location = new System.Drawing.Point(0, 0);
            barDockControl3.Manager = barManager2;
            barDockControl3.Size = new System.Drawing.Size(0, 658);
            // 
            // barDockControl4
            // 
            barDockControl4.CausesValidation = false;
            barDockControl4.Dock = System.Windows.Forms.DockStyle.Right;
            barDockControl4.Location = new System.Drawing.Point(788, 0);
            barDockControl4.Manager = barManager2;
            barDockControl4.Size = new System.Drawing.Size(0, 658);
            // 
            // bar3
            // 
            bar3.BarName = "自定义3";
            bar3.DockCol = 0;
            bar3.DockRow = 0;
            bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            bar3.FloatLocation = new System.Drawing.Point(276, 228);
            bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(btnAddBackground)});
            bar3.StandaloneBarDockControl = standaloneBarDockControl3;
            bar3.Text = "自定义3";
            // 
            // FrmFault
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(788, 658);
            Controls.Add(wizardControl1);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            Controls.Add(barDockControl3);
            Controls.Add(barDockControl4);
            Controls.Add(barDockControl2);
            Controls.Add(barDockControl1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FrmFault";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "错漏统计";
            ((System.ComponentModel.ISupportInitialize)(wizardControl1)).EndInit();
            wizardControl1.ResumeLayout(false);
            welcomeWizardPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pictureEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(listFault)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(popupMenuFault)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(listData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(popupMenuData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(listBackground)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(popupMenuBackground)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(listMetadata)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(popupMenuMetadata)).EndInit();
            pageSelectFault.ResumeLayout(false);
            pageSelectFault.PerformLayout();
            pageCalculate.ResumeLayout(false);
            pageCalculate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(txtLog.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(progressBarControl1.Properties)).EndInit();
            pageResult.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(gridView1)).EndInit();
            pageSelectData.ResumeLayout(false);
            pageSelectData.PerformLayout();
            wizardPage1.ResumeLayout(false);
            wizardPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(cbxType6.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(cbxType7.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(cbxType5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(cbxType3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(cbxType4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(cbxType2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(cbxType1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance6.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance7.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers6.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers7.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtTolerance1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(txtLayers1.Properties)).EndInit();
            pageBackground.ResumeLayout(false);
            pageBackground.PerformLayout();
            wizardPage2.ResumeLayout(false);
            wizardPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(barManager2)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

    }
}
