/*
 * A settings panel that copies values between the static UserInfo settings and its editors.
 * ReadParameters fills the controls when the panel loads and again after a confirmed reset.
 * WriteParameters does the reverse only when Save is clicked, so edits are lost unless saved. Each
 * handler catches its own exceptions and shows them in a message box.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Import;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.UI;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace DRAMELIO.Frame.Config
{
    public partial class UcSystemSetting : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Windows message codes for a key press; WM_SYSKEYDOWN covers keys pressed with Alt or
        /// F10.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        public UcSystemSetting()
        {
            InitializeComponent();
            // Handlers are attached after InitializeComponent, because the controls exist only
            // once it has run.
            Load += UcSystemSet_Load;
            btnOpenIniFile.Click += BtnOpenIniFile_Click;
            btnReset.Click += BtnReset_Click;
            btnSave.Click += BtnSave_Click;
            btnTempFilePath.ButtonClick += BtnTempFilePath_ButtonClick;
        }

        /// <summary>
        /// Key preview lets this control see key presses aimed at any child editor. Holding Ctrl
        /// and then pressing Shift opens AppInfo.TempDataDir in the shell.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
            {
                var key = (Keys)(int)m.WParam & Keys.KeyCode;
                var isShift = ModifierKeys.HasFlag(Keys.Shift);
                var isCtrl = ModifierKeys.HasFlag(Keys.Control);
                // The order of keys matters: if Shift is pressed first and Ctrl second, the key
                // code is ControlKey and nothing opens.
                if (isShift && isCtrl && key == Keys.ShiftKey)
                {
                    Process.Start(AppInfo.TempDataDir);
                }
            }
            // The message is always passed on, so child controls still get the key.
            return base.ProcessKeyPreview(ref m);
        }

        private void UcSystemSet_Load(object sender, EventArgs e)
        {
            try
            {
                // The option is shown only for the HyperElasticWire project type, and is hidden in
                // the base version even then.
                cbxOnlyExportPartResult.Visible = AppInfo.ProjectType == EnumProjectType.HyperElasticWire;
                if (AppInfo.IsBaseVersion)
                {
                    cbxOnlyExportPartResult.Visible = false;
                }
                ReadParameters();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("初始化配置异常", ex);
            }
        }

        private void BtnOpenIniFile_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty file is created first, so that Process.Start has a file to open with
                // its associated program.
                if (!File.Exists(UserInfo.AppSettingFilePath))
                {
                    var fs = File.Create(UserInfo.AppSettingFilePath);
                    fs.Close();
                }
                Process.Start(UserInfo.AppSettingFilePath);
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("打开配置文件异常", ex);
            }
        }

        private void BtnReset_Click(object sender, EventArgs e)
        {
            try
            {
                // Reset runs only if the user confirms. The controls are then reloaded from the
                // restored values.
                if (XtraMessageBoxEx.ShowQuestion("您确认重置所有配置吗？"))
                {
                    UserInfo.Restore();
                    ReadParameters();
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("重置配置异常", ex);
            }
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The success message is skipped if WriteParameters throws.
                WriteParameters();
                XtraMessageBoxEx.Show("保存配置成功!");
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("保存配置异常", ex);
            }
        }

        private void BtnTempFilePath_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            try
            {
                var folderBrowserDialog = new OpenFolderDialog();
                if (folderBrowserDialog.ShowDialog(null) == DialogResult.OK)
                {
                    var dirInfo = new DirectoryInfo(folderBrowserDialog.SelectedPath);
                    // A drive root has no parent. For example, choosing "D:\" is rejected and the
                    // previous path stays in the box.
                    if (dirInfo.Parent == null)
                    {
                        XtraMessageBoxEx.ShowWarning($"临时文件路径不能选择磁盘根目录{folderBrowserDialog.SelectedPath}，请重新选择！");
                        return;
                    }
                    btnTempFilePath.Text = folderBrowserDialog.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowError("设置临时目录失败", ex);
            }
        }

        /// <summary>
        /// Fills the editors from UserInfo. The radio index follows the order of the designer
        /// items: Point maps to 1, Line to 2, and any other value to 0.
        /// </summary>
        private void ReadParameters()
        {
            chkIgnoreLicenseExpire.CheckState = UserInfo.IgnoreLicenseExpire ? CheckState.Checked : CheckState.Unchecked;
            chkIsSingleThread.CheckState = UserInfo.IsSingleThread ? CheckState.Checked : CheckState.Unchecked;
            chkIsOutputDebugLog.CheckState = UserInfo.IsOutputDebugLog ? CheckState.Checked : CheckState.Unchecked;
            chkIsCoverLog.CheckState = UserInfo.IsCoverLog ? CheckState.Checked : CheckState.Unchecked;
            chkIsCoverResult.CheckState = UserInfo.IsCoverResult ? CheckState.Checked : CheckState.Unchecked;
            switch (UserInfo.ExportGeometryType)
            {
                case EnumExportGeometryType.Point:
                    radioExportGeometryType.SelectedIndex = 1;
                    break;
                case EnumExportGeometryType.Line:
                    radioExportGeometryType.SelectedIndex = 2;
                    break;
                default:
                    radioExportGeometryType.SelectedIndex = 0;
                    break;
            }
            btnTempFilePath.EditValue = UserInfo.CustomTempDataDir;
            // For other project types the checkbox is not read and keeps its designer state, which
            // is unchecked.
            if (AppInfo.ProjectType == EnumProjectType.HyperElasticWire)
            {
                cbxOnlyExportPartResult.CheckState = UserInfo.IsOnlyExportPartResult ? CheckState.Checked : CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Mirror of ReadParameters. A radio index of 0, or -1 when nothing is selected, stores
        /// Default, so Point maps to 1 and back to Point.
        /// </summary>
        private void WriteParameters()
        {
            UserInfo.IgnoreLicenseExpire = chkIgnoreLicenseExpire.CheckState == CheckState.Checked;
            UserInfo.IsSingleThread = chkIsSingleThread.CheckState == CheckState.Checked;
            UserInfo.IsOutputDebugLog = chkIsOutputDebugLog.CheckState == CheckState.Checked;
            UserInfo.IsCoverLog = chkIsCoverLog.CheckState == CheckState.Checked;
            UserInfo.IsCoverResult = chkIsCoverResult.CheckState == CheckState.Checked;
            switch (radioExportGeometryType.SelectedIndex)
            {
                case 1:
                    UserInfo.ExportGeometryType = EnumExportGeometryType.Point;
                    break;
                case 2:
                    UserInfo.ExportGeometryType = EnumExportGeometryType.Line;
                    break;
                default:
                    UserInfo.ExportGeometryType = EnumExportGeometryType.Default;
                    break;
            }
            // The text is stored as typed, even if it is empty. The label beside the box says a
            // change takes effect only after a restart.
            UserInfo.CustomTempDataDir = btnTempFilePath.Text;
            // For other project types the stored flag is left unchanged.
            if (AppInfo.ProjectType == EnumProjectType.HyperElasticWire)
            {
                UserInfo.IsOnlyExportPartResult = cbxOnlyExportPartResult.CheckState == CheckState.Checked;
            }
        }
    }
}
