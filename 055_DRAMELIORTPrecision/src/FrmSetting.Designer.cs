namespace DRAMELIO.RT.Precision
{
    partial class FrmSetting
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.TextEdit[] _edits;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._edits = new DevExpress.XtraEditors.TextEdit[ItemNames.Length];
            for (int i = 0; i < ItemNames.Length; i++)
            {
                var label = new DevExpress.XtraEditors.LabelControl { Text = ItemNames[i] + "：", Location = new System.Drawing.Point(20, 23 + i * 36), AutoSize = true };
                this._edits[i] = new DevExpress.XtraEditors.TextEdit { Name = "txt" + i, Location = new System.Drawing.Point(100, 20 + i * 36), Size = new System.Drawing.Size(240, 24) };
                this.Controls.Add(label);
                this.Controls.Add(this._edits[i]);
            }
            this.btnOk = new DevExpress.XtraEditors.SimpleButton { Name = "btnOk", Text = "确定", Location = new System.Drawing.Point(160, 20 + ItemNames.Length * 36), Size = new System.Drawing.Size(80, 28) };
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton { Name = "btnCancel", Text = "取消", DialogResult = System.Windows.Forms.DialogResult.Cancel, Location = new System.Drawing.Point(260, 20 + ItemNames.Length * 36), Size = new System.Drawing.Size(80, 28) };
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(370, 70 + ItemNames.Length * 36);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "精度报告设置";
        }
    }
}
