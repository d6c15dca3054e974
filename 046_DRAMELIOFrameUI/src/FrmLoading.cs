/*
 * A DevExpress wait form filled by a single docked ProgressPanel. Caption and description updates
 * go to the base form and are copied onto the panel.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraWaitForm;

namespace DRAMELIO.Frame.UI
{
    /// <summary>
    /// 加载等待窗体（经 SplashScreenManager.ShowForm(typeof(FrmLoading)) 显示，
    /// 标题与描述由 SetWaitFormCaption/SetWaitFormDescription 设置）
    /// </summary>
    public class FrmLoading : WaitForm
    {
        public FrmLoading()
        {
            // The panel shows its built-in texts until SetCaption or SetDescription replaces them.
            InitializeComponent();
        }

        #region Overrides

        public override void SetCaption(string caption)
        {
            base.SetCaption(caption);
            progressPanel1.Caption = caption;
        }

        public override void SetDescription(string description)
        {
            base.SetDescription(description);
            progressPanel1.Description = description;
        }

        #endregion

        private ProgressPanel progressPanel1;

        private void InitializeComponent()
        {
            progressPanel1 = new ProgressPanel();
            SuspendLayout();
            progressPanel1.Caption = "请稍候";
            progressPanel1.Description = "正在加载……";
            progressPanel1.Dock = DockStyle.Fill;
            progressPanel1.Name = "progressPanel1";
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(260, 66);
            Controls.Add(progressPanel1);
            Name = "FrmLoading";
            Text = "FrmLoading";
            ResumeLayout(false);
        }
    }
}
