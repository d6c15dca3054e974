namespace DRAMELIO.RT.CAD
{
    partial class FrmQuickSelect
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public System.Collections.Generic.List<string> attributeDisplay;
        
        public UcCadView UcCadViewControl { get; set; }

        public System.Collections.Generic.Dictionary<string, Teigha.DatabaseServices.ObjectIdCollection> FilterResults { get; set; }

        public System.Collections.Generic.Dictionary<string, string> EntityTypeDicEC { get; set; }

        public System.Collections.Generic.Dictionary<string, string> EntityTypeDicCE { get; set; }

        System.Collections.Generic.Dictionary<string, System.Drawing.Color> DisplayColor { get; set; }

        private DevExpress.XtraEditors.LabelControl selectRangeTitleL;
        private DevExpress.XtraEditors.ComboBoxEdit selectRangeCB;
        private DevExpress.XtraEditors.LabelControl entityTypeTitleL;
        private DevExpress.XtraEditors.LabelControl attributeTitleL;
        private DevExpress.XtraEditors.LabelControl operatorL;
        private DevExpress.XtraEditors.ComboBoxEdit operatorCB;
        private DevExpress.XtraEditors.LabelControl valueTitleL;
        private DevExpress.XtraEditors.ComboBoxEdit valueCB;
        private DevExpress.XtraEditors.LabelControl otherTitleL;
        private DevExpress.XtraEditors.CheckEdit addSelectCHB;
        private DevExpress.XtraEditors.SimpleButton okBtn;
        private DevExpress.XtraEditors.SimpleButton cancleBtn;
        private DevExpress.XtraGrid.GridControl atttributeDGV;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraEditors.ComboBoxEdit entityTypeCB;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.selectRangeTitleL = new DevExpress.XtraEditors.LabelControl();
            this.selectRangeCB = new DevExpress.XtraEditors.ComboBoxEdit();
            this.entityTypeTitleL = new DevExpress.XtraEditors.LabelControl();
            this.attributeTitleL = new DevExpress.XtraEditors.LabelControl();
            this.operatorL = new DevExpress.XtraEditors.LabelControl();
            this.operatorCB = new DevExpress.XtraEditors.ComboBoxEdit();
            this.valueTitleL = new DevExpress.XtraEditors.LabelControl();
            this.valueCB = new DevExpress.XtraEditors.ComboBoxEdit();
            this.otherTitleL = new DevExpress.XtraEditors.LabelControl();
            this.addSelectCHB = new DevExpress.XtraEditors.CheckEdit();
            this.okBtn = new DevExpress.XtraEditors.SimpleButton();
            this.cancleBtn = new DevExpress.XtraEditors.SimpleButton();
            this.atttributeDGV = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.entityTypeCB = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.selectRangeCB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.operatorCB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.valueCB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.addSelectCHB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.atttributeDGV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.entityTypeCB.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // selectRangeTitleL
            // 
            this.selectRangeTitleL.Location = new System.Drawing.Point(28, 36);
            this.selectRangeTitleL.Name = "selectRangeTitleL";
            this.selectRangeTitleL.Size = new System.Drawing.Size(60, 14);
            this.selectRangeTitleL.TabIndex = 0;
            this.selectRangeTitleL.Text = "选择范围：";
            // 
            // selectRangeCB
            // 
            this.selectRangeCB.Location = new System.Drawing.Point(94, 33);
            this.selectRangeCB.Name = "selectRangeCB";
            this.selectRangeCB.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.selectRangeCB.Properties.Appearance.BackColor2 = System.Drawing.Color.Transparent;
            this.selectRangeCB.Properties.Appearance.BorderColor = System.Drawing.Color.White;
            this.selectRangeCB.Properties.Appearance.ForeColor = System.Drawing.Color.Black;
            this.selectRangeCB.Properties.Appearance.Options.UseBackColor = true;
            this.selectRangeCB.Properties.Appearance.Options.UseBorderColor = true;
            this.selectRangeCB.Properties.Appearance.Options.UseForeColor = true;
            this.selectRangeCB.Properties.AppearanceDisabled.BackColor = System.Drawing.Color.White;
            this.selectRangeCB.Properties.AppearanceDisabled.Options.UseBackColor = true;
            this.selectRangeCB.Properties.AppearanceFocused.BackColor = System.Drawing.Color.White;
            this.selectRangeCB.Properties.AppearanceFocused.Options.UseBackColor = true;
            this.selectRangeCB.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.selectRangeCB.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.selectRangeCB.Size = new System.Drawing.Size(160, 20);
            this.selectRangeCB.TabIndex = 1;
            // 
            // entityTypeTitleL
            // 
            this.entityTypeTitleL.Location = new System.Drawing.Point(28, 71);
            this.entityTypeTitleL.Name = "entityTypeTitleL";
            this.entityTypeTitleL.Size = new System.Drawing.Size(60, 14);
            this.entityTypeTitleL.TabIndex = 2;
            this.entityTypeTitleL.Text = "对象类型：";
            // 
            // attributeTitleL
            // 
            this.attributeTitleL.Location = new System.Drawing.Point(52, 102);
            this.attributeTitleL.Name = "attributeTitleL";
            this.attributeTitleL.Size = new System.Drawing.Size(36, 14);
            this.attributeTitleL.TabIndex = 4;
            this.attributeTitleL.Text = "属性：";
            // 
            // operatorL
            // 
            this.operatorL.Location = new System.Drawing.Point(40, 310);
            this.operatorL.Name = "operatorL";
            this.operatorL.Size = new System.Drawing.Size(48, 14);
            this.operatorL.TabIndex = 6;
            this.operatorL.Text = "运算符：";
            // 
            // operatorCB
            // 
            this.operatorCB.Location = new System.Drawing.Point(94, 307);
            this.operatorCB.Name = "operatorCB";
            this.operatorCB.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.operatorCB.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.operatorCB.Size = new System.Drawing.Size(160, 20);
            this.operatorCB.TabIndex = 7;
            // 
            // valueTitleL
            // 
            this.valueTitleL.Location = new System.Drawing.Point(64, 343);
            this.valueTitleL.Name = "valueTitleL";
            this.valueTitleL.Size = new System.Drawing.Size(24, 14);
            this.valueTitleL.TabIndex = 8;
            this.valueTitleL.Text = "值：";
            // 
            // valueCB
            // 
            this.valueCB.Location = new System.Drawing.Point(94, 340);
            this.valueCB.Name = "valueCB";
            this.valueCB.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.valueCB.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.valueCB.Size = new System.Drawing.Size(160, 20);
            this.valueCB.TabIndex = 9;
            // 
            // otherTitleL
            // 
            this.otherTitleL.Location = new System.Drawing.Point(52, 378);
            this.otherTitleL.Name = "otherTitleL";
            this.otherTitleL.Size = new System.Drawing.Size(36, 14);
            this.otherTitleL.TabIndex = 10;
            this.otherTitleL.Text = "其它：";
            // 
            // addSelectCHB
            // 
            this.addSelectCHB.Location = new System.Drawing.Point(94, 376);
            this.addSelectCHB.Name = "addSelectCHB";
            this.addSelectCHB.Properties.Caption = "附加到选择集";
            this.addSelectCHB.Size = new System.Drawing.Size(101, 19);
            this.addSelectCHB.TabIndex = 12;
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(40, 438);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 13;
            this.okBtn.Text = "确定";
            // 
            // cancleBtn
            // 
            this.cancleBtn.Location = new System.Drawing.Point(179, 438);
            this.cancleBtn.Name = "cancleBtn";
            this.cancleBtn.Size = new System.Drawing.Size(75, 23);
            this.cancleBtn.TabIndex = 14;
            this.cancleBtn.Text = "取消";
            // 
            // atttributeDGV
            // 
            this.atttributeDGV.Location = new System.Drawing.Point(94, 94);
            this.atttributeDGV.MainView = this.gridView1;
            this.atttributeDGV.Name = "atttributeDGV";
            this.atttributeDGV.Size = new System.Drawing.Size(160, 197);
            this.atttributeDGV.TabIndex = 15;
            this.atttributeDGV.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.atttributeDGV;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsBehavior.ReadOnly = true;
            this.gridView1.OptionsView.ShowColumnHeaders = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView1.OptionsView.ShowIndicator = false;
            // 
            // entityTypeCB
            // 
            this.entityTypeCB.Location = new System.Drawing.Point(94, 65);
            this.entityTypeCB.Name = "entityTypeCB";
            this.entityTypeCB.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.entityTypeCB.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.entityTypeCB.Size = new System.Drawing.Size(160, 20);
            this.entityTypeCB.TabIndex = 18;
            // 
            // FrmQuickSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(287, 491);
            this.Controls.Add(this.entityTypeCB);
            this.Controls.Add(this.atttributeDGV);
            this.Controls.Add(this.cancleBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.addSelectCHB);
            this.Controls.Add(this.otherTitleL);
            this.Controls.Add(this.valueCB);
            this.Controls.Add(this.valueTitleL);
            this.Controls.Add(this.operatorCB);
            this.Controls.Add(this.operatorL);
            this.Controls.Add(this.attributeTitleL);
            this.Controls.Add(this.entityTypeTitleL);
            this.Controls.Add(this.selectRangeCB);
            this.Controls.Add(this.selectRangeTitleL);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmQuickSelect";
            this.Text = "快速选择";
            ((System.ComponentModel.ISupportInitialize)(this.selectRangeCB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.operatorCB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.valueCB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.addSelectCHB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.atttributeDGV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.entityTypeCB.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
