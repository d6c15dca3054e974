/*
 * Provides the check screen: the user picks an Excel config file and a folder, presses the button,
 * and the control runs FileSystemCheck.Execute once. Log lines stream into the memo, and the
 * returned opinions and exception messages appear in a read-only grid. The config path starts out
 * as UcEditConfig.ConfigFile, and both pickers only write the chosen path back into their text
 * boxes.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.UI;
using DRAMELIO.Tool.FileSystemCheck.UcEditors;

namespace DRAMELIO.Tool.FileSystemCheck.Result
{
    /// <summary>
    /// 目录结构检查：按配置文件检查交付目录，列出检查意见（缺失、多余或命名错误的文件）和异常信息
    /// </summary>
    public class UcCheckResult : XtraUserControl
    {
        /// <summary>
        /// 结果表列名：类型（检查意见、异常信息）、描述
        /// </summary>
        public const string TypeColumnName = "类型";
        public const string DescribeColumnName = "描述";

        private PanelControl panelTop;
        private ButtonEdit txtConfig;
        private ButtonEdit txtFolder;
        private CheckEdit chkBatch;
        private SimpleButton btnCheck;
        private LabelControl lblConfig;
        private LabelControl lblFolder;
        private GridControl gridControl1;
        private GridView gridView1;
        private MemoEdit txtLog;

        public UcCheckResult()
        {
            InitializeComponent();
            txtConfig.Text = UcEditConfig.ConfigFile;
            txtConfig.ButtonClick += TxtConfig_ButtonClick;
            txtFolder.ButtonClick += TxtFolder_ButtonClick;
            btnCheck.Click += BtnCheck_Click;
        }

        private void TxtConfig_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog { Filter = "Excel文件|*.xlsx;*.xls" };
            if (openFileDialog.ShowDialog() != DialogResult.OK) return;
            txtConfig.Text = openFileDialog.FileName;
        }

        private void TxtFolder_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            var folderBrowserDialog = new FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() != DialogResult.OK) return;
            txtFolder.Text = folderBrowserDialog.SelectedPath;
        }

        /// <summary>
        /// 开始检查，结果显示在列表中
        /// </summary>
        private void BtnCheck_Click(object sender, EventArgs e)
        {
            // Both paths must be non-blank before the check runs; whether they exist is not tested
            // here.
            if (string.IsNullOrWhiteSpace(txtConfig.Text) || string.IsNullOrWhiteSpace(txtFolder.Text))
            {
                XtraMessageBoxEx.ShowWarning("请选择配置文件和检查目录");
                return;
            }
            txtLog.Text = "";
            // Trailing separators are stripped, e.g. D:\data\ becomes D:\data, so the folder is
            // passed without a final slash.
            var folder = txtFolder.Text.TrimEnd('\\', '/');
            // The log callback appends one line per message to the memo, and the checkbox state is
            // passed through as the batch flag.
            FileSystemCheck.Execute(folder, txtConfig.Text, out var checkOpinion, out var exceptionInfo,
                v => txtLog.Text += v + Environment.NewLine, chkBatch.Checked);

            var dataTable = new DataTable();
            dataTable.Columns.Add(TypeColumnName);
            dataTable.Columns.Add(DescribeColumnName);
            // Opinions are listed before exception messages, and each row carries its type text in
            // the first column.
            checkOpinion.ForEach(v => dataTable.Rows.Add("检查意见", v));
            exceptionInfo.ForEach(v => dataTable.Rows.Add("异常信息", v));
            gridControl1.DataSource = dataTable;
            // The counts shown come straight from the two returned lists, so they match the grid
            // rows.
            XtraMessageBoxEx.Show($"检查完成，共{checkOpinion.Count}条检查意见，{exceptionInfo.Count}条异常信息");
        }

        private void InitializeComponent()
        {
            panelTop = new PanelControl();
            lblConfig = new LabelControl { Text = "配置文件：", Location = new System.Drawing.Point(8, 12), AutoSize = true };
            txtConfig = new ButtonEdit { Location = new System.Drawing.Point(80, 8), Width = 420, Name = "txtConfig" };
            lblFolder = new LabelControl { Text = "检查目录：", Location = new System.Drawing.Point(8, 42), AutoSize = true };
            txtFolder = new ButtonEdit { Location = new System.Drawing.Point(80, 38), Width = 420, Name = "txtFolder" };
            chkBatch = new CheckEdit { Location = new System.Drawing.Point(510, 38), Width = 90, Name = "chkBatch" };
            btnCheck = new SimpleButton { Text = "开始检查", Location = new System.Drawing.Point(510, 6), Width = 90, Name = "btnCheck" };
            gridControl1 = new GridControl();
            gridView1 = new GridView();
            txtLog = new MemoEdit { Dock = DockStyle.Bottom, Height = 120, Name = "txtLog" };
            txtConfig.Properties.Buttons.Add(new EditorButton());
            txtFolder.Properties.Buttons.Add(new EditorButton());
            chkBatch.Properties.Caption = "批量检查";
            SuspendLayout();
            // 
            // panelTop
            // 
            panelTop.Dock = DockStyle.Top;
            panelTop.Height = 70;
            panelTop.Controls.AddRange(new Control[] { lblConfig, txtConfig, lblFolder, txtFolder, chkBatch, btnCheck });
            // 
            // gridControl1
            // 
            gridControl1.Dock = DockStyle.Fill;
            gridControl1.MainView = gridView1;
            gridControl1.ViewCollection.Add(gridView1);
            gridView1.GridControl = gridControl1;
            gridView1.OptionsBehavior.Editable = false;
            gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // UcCheckResult
            // 
            Controls.Add(gridControl1);
            Controls.Add(txtLog);
            Controls.Add(panelTop);
            Name = "UcCheckResult";
            Size = new System.Drawing.Size(900, 600);
            ResumeLayout(false);
        }
    }
}
