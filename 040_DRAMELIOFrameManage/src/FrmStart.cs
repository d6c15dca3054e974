using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using System;
using System.Windows.Forms;
using DRAMELIO.Frame.Base.Info;
using DevExpress.Skins;
using System.Linq;

namespace DRAMELIO.Frame.Manage
{
	public class FrmStart : SplashScreen
	{
		public enum SplashScreenCommand
		{
			UpdateMessage
		}

		private MarqueeProgressBarControl marqueeProgressBarControl1;

		private LabelControl labelCopyright;

		private LabelControl labelMessage;

		private PanelControl panelControl1;

		private LabelControl labelTitle;

		private LabelControl labelSubTitle;

		private LabelControl btnClose;

		private System.ComponentModel.IContainer components = null;

		public FrmStart()
		{
			InitializeComponent();
			// AppInfo values are applied on Shown, so they replace the defaults set in
			// InitializeComponent.
			base.Shown += FrmStart_Shown;
			btnClose.Click += BtnClose_Click;
		}

		private void FrmStart_Shown(object sender, EventArgs e)
		{
			SystemSetting.SetSkin(AppInfo.ThemeColor);
			panelControl1.Appearance.BackColor = AppInfo.ThemeColor;
			panelControl1.Appearance.BackColor2 = AppInfo.ThemeColor;
			labelTitle.Appearance.ForeColor = SystemSetting.GetDarkOrLightColor(AppInfo.ThemeColor);
			labelSubTitle.Appearance.ForeColor = SystemSetting.GetDarkOrLightColor(AppInfo.ThemeColor);
			labelTitle.Text = AppInfo.StartTitle;
			labelSubTitle.Text = AppInfo.StartSubTitle;
			labelCopyright.Text = AppInfo.Copyright;
			if (AppInfo.Copyright.Contains("\r\n"))
			{
				labelCopyright.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
			}
		}

		private void BtnClose_Click(object sender, EventArgs e)
		{
			this.Close();
			// Ends the whole process with exit code 1, not just this form.
			Environment.Exit(1);
		}

		public override void ProcessCommand(Enum cmd, object arg)
		{
			base.ProcessCommand(cmd, arg);
			if ((SplashScreenCommand)(object)cmd == SplashScreenCommand.UpdateMessage)
			{
				// A null arg clears the message to an empty string.
				labelMessage.Text = ((arg != null) ? arg.ToString() : null) ?? "";
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager = new DevExpress.XtraSplashScreen.SplashScreenManager(this, null, true, true);
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DRAMELIO.Frame.Manage.FrmStart));
			marqueeProgressBarControl1 = new DevExpress.XtraEditors.MarqueeProgressBarControl();
			labelCopyright = new DevExpress.XtraEditors.LabelControl();
			labelMessage = new DevExpress.XtraEditors.LabelControl();
			panelControl1 = new DevExpress.XtraEditors.PanelControl();
			btnClose = new DevExpress.XtraEditors.LabelControl();
			labelSubTitle = new DevExpress.XtraEditors.LabelControl();
			labelTitle = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(marqueeProgressBarControl1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)panelControl1).BeginInit();
			panelControl1.SuspendLayout();
			base.SuspendLayout();
			splashScreenManager.ClosingDelay = 500;
			marqueeProgressBarControl1.EditValue = 0;
			marqueeProgressBarControl1.Location = new System.Drawing.Point(23, 219);
			marqueeProgressBarControl1.Name = "marqueeProgressBarControl1";
			marqueeProgressBarControl1.Properties.ProgressAnimationMode = DevExpress.Utils.Drawing.ProgressAnimationMode.Cycle;
			marqueeProgressBarControl1.Size = new System.Drawing.Size(404, 11);
			marqueeProgressBarControl1.TabIndex = 5;
			labelCopyright.Appearance.Options.UseTextOptions = true;
			labelCopyright.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			labelCopyright.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			labelCopyright.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			labelCopyright.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			labelCopyright.Location = new System.Drawing.Point(0, 250);
			labelCopyright.Name = "labelCopyright";
			labelCopyright.Size = new System.Drawing.Size(443, 33);
			labelCopyright.TabIndex = 6;
			labelCopyright.Text = "Copyright © 示例软件  2012-2024";
			labelCopyright.UseMnemonic = false;
			labelMessage.Location = new System.Drawing.Point(23, 189);
			labelMessage.Name = "labelMessage";
			labelMessage.Size = new System.Drawing.Size(48, 14);
			labelMessage.TabIndex = 7;
			labelMessage.Text = "启动中...";
			panelControl1.Appearance.BackColor = System.Drawing.Color.FromArgb(22, 100, 167);
			panelControl1.Appearance.BackColor2 = System.Drawing.Color.FromArgb(22, 100, 167);
			panelControl1.Appearance.Options.UseBackColor = true;
			panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			panelControl1.Controls.Add(btnClose);
			panelControl1.Controls.Add(labelSubTitle);
			panelControl1.Controls.Add(labelTitle);
			panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
			panelControl1.Location = new System.Drawing.Point(0, 0);
			panelControl1.Name = "panelControl1";
			panelControl1.Size = new System.Drawing.Size(450, 170);
			panelControl1.TabIndex = 8;
			btnClose.ImageOptions.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("btnClose.ImageOptions.SvgImage");
			btnClose.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
			btnClose.Location = new System.Drawing.Point(423, 6);
			btnClose.Name = "btnClose";
			btnClose.Size = new System.Drawing.Size(20, 20);
			btnClose.TabIndex = 8;
			labelSubTitle.Appearance.Font = new System.Drawing.Font("微软雅黑", 16f, System.Drawing.FontStyle.Bold);
			labelSubTitle.Appearance.ForeColor = System.Drawing.Color.White;
			labelSubTitle.Appearance.Options.UseFont = true;
			labelSubTitle.Appearance.Options.UseForeColor = true;
			labelSubTitle.Appearance.Options.UseTextOptions = true;
			labelSubTitle.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			labelSubTitle.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			labelSubTitle.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			labelSubTitle.Location = new System.Drawing.Point(7, 105);
			labelSubTitle.Name = "labelSubTitle";
			labelSubTitle.Size = new System.Drawing.Size(440, 28);
			labelSubTitle.TabIndex = 7;
			labelSubTitle.Text = "2024版";
			labelTitle.Anchor = System.Windows.Forms.AnchorStyles.Top;
			labelTitle.Appearance.Font = new System.Drawing.Font("微软雅黑", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
			labelTitle.Appearance.ForeColor = System.Drawing.Color.White;
			labelTitle.Appearance.Options.UseFont = true;
			labelTitle.Appearance.Options.UseForeColor = true;
			labelTitle.Appearance.Options.UseTextOptions = true;
			labelTitle.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			labelTitle.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			labelTitle.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			labelTitle.Location = new System.Drawing.Point(0, 59);
			labelTitle.Name = "labelTitle";
			labelTitle.Size = new System.Drawing.Size(447, 31);
			labelTitle.TabIndex = 7;
			labelTitle.Text = "测绘地理信息成果信息化质检平台";
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(450, 295);
			base.Controls.Add(panelControl1);
			base.Controls.Add(labelMessage);
			base.Controls.Add(labelCopyright);
			base.Controls.Add(marqueeProgressBarControl1);
			base.Name = "FrmStart";
			((System.ComponentModel.ISupportInitialize)(marqueeProgressBarControl1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)panelControl1).EndInit();
			panelControl1.ResumeLayout(false);
			panelControl1.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
