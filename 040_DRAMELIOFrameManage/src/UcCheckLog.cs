/*
 * Shows version notes in up to three tabs, one each for the System, Operator and Scheme subfolders
 * of the application's version directory. The constructor hides the Operator and Scheme tabs for
 * the Base project type, and the Load handler then fills each tab's memo. For each folder it reads
 * every top-level .txt file in that file's own detected encoding, sorts the files with
 * DigitalComparer, and appends them in reverse order, with each file's text set between blank
 * lines and followed by a row of equals signs.
 */
using DevExpress.Utils.Extensions;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Import;
using DRAMELIO.Frame.License.Extends;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DRAMELIO.Frame.Manage
{
    public partial class UcCheckLog : DevExpress.XtraEditors.XtraUserControl
    {
        public UcCheckLog()
        {
            InitializeComponent();
            // Reading is deferred to Load, so the constructor touches no files.
            this.Load += UcUpdateLog_Load;

            // Only the pages are hidden; the Load handler still reads and fills their memos.
            if (Base.Info.AppInfo.ProjectType == Base.Enum.EnumProjectType.Base)
            {
                this.tabNavigationPage2.PageVisible = false;
                this.tabNavigationPage3.PageVisible = false;
            }
        }

        private void UcUpdateLog_Load(object sender, EventArgs e)
        {
            try
            {
                // With no version root, all three memos keep the empty text set by the designer.
                if (!System.IO.Directory.Exists(Base.Info.AppInfo.VersionDir)) { return; }
                var systemDir = Base.Info.AppInfo.VersionDir+"\\System";
                var operatorDir = Base.Info.AppInfo.VersionDir + "\\Operator";
                var shemeDir = Base.Info.AppInfo.VersionDir + "\\Scheme";

                // Clearing first means the memo holds only the text appended in this pass.
                this.memoSystemVersion.MaskBox.Clear();
                if (Directory.Exists(systemDir))
                {
                    var systemFile = Directory.GetFiles(systemDir, "*.txt", SearchOption.TopDirectoryOnly).ToList();
                    systemFile.Sort(new DigitalComparer());
                    // Walking the sorted list from the end puts the file last in DigitalComparer's
                    // order at the top; files sorted A, B, C display as C, B, A.
                    for (int i = systemFile.Count - 1; i >= 0; i--)
                    {
                        this.memoSystemVersion.MaskBox.AppendText("\r\n");
                        // Encoding is detected per file, so files saved in different encodings can
                        // sit in one folder.
                        var systemEncoding = Base.Extend.PathExt.GetFileEncoding(systemFile[i]);
                        this.memoSystemVersion.MaskBox.AppendText(System.IO.File.ReadAllText(systemFile[i], systemEncoding));
                        this.memoSystemVersion.MaskBox.AppendText("\r\n");
                        this.memoSystemVersion.MaskBox.AppendText("===================================");
                        this.memoSystemVersion.MaskBox.AppendText("\r\n");
                    }
                }
                this.memoOperatorVersion.MaskBox.Clear();
                if (Directory.Exists(operatorDir))
                {
                    var operatorFile = Directory.GetFiles(operatorDir, "*.txt", SearchOption.TopDirectoryOnly).ToList();
                    operatorFile.Sort(new DigitalComparer());
                    for (int i = operatorFile.Count - 1; i >= 0; i--)
                    {
                        this.memoOperatorVersion.MaskBox.AppendText("\r\n");
                        var operatorEncoding = Base.Extend.PathExt.GetFileEncoding(operatorFile[i]);
                        this.memoOperatorVersion.MaskBox.AppendText(System.IO.File.ReadAllText(operatorFile[i], operatorEncoding));
                        this.memoOperatorVersion.MaskBox.AppendText("\r\n");
                        this.memoOperatorVersion.MaskBox.AppendText("===================================");
                        this.memoOperatorVersion.MaskBox.AppendText("\r\n");

                    }
                }
                this.memoSchemeVersion.MaskBox.Clear();
                if (Directory.Exists(shemeDir))
                {
                    var shemeFile = Directory.GetFiles(shemeDir, "*.txt", SearchOption.TopDirectoryOnly).ToList();
                    shemeFile.Sort(new DigitalComparer());
                    for (int i = shemeFile.Count - 1; i >= 0; i--)
                    {
                        this.memoSchemeVersion.MaskBox.AppendText("\r\n");
                        var shemeEncoding = Base.Extend.PathExt.GetFileEncoding(shemeFile[i]);
                        this.memoSchemeVersion.MaskBox.AppendText(System.IO.File.ReadAllText(shemeFile[i], shemeEncoding));
                        this.memoSchemeVersion.MaskBox.AppendText("\r\n");
                        this.memoSchemeVersion.MaskBox.AppendText("===================================");
                        this.memoSchemeVersion.MaskBox.AppendText("\r\n");
                    }
                }
            }
            catch (Exception ex)
            {
                // One failed read or encoding check stops all later appends, so tabs filled before
                // it keep their text and later ones stay empty or partly filled.
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("初始化版本日志失败", ex);
            }
        }

        /// <summary>
        /// Returns null, so a caller gets no tooltip object.
        /// </summary>
        public static DevExpress.Utils.SuperToolTip CurrentVersionUpdateLog()
        {
            return null;
        }
    }
}
