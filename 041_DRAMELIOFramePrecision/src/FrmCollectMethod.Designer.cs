namespace DRAMELIO.Frame.Precision
{
    partial class FrmCollectMethod
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.txtHeightField = new DevExpress.XtraEditors.TextEdit();
            this.cbEditDataType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.checkEdPSelectPoint = new DevExpress.XtraEditors.CheckEdit();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.rdGroupMethod = new DevExpress.XtraEditors.RadioGroup();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemCollectPoint = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtHeightField.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEditDataType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdPSelectPoint.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdGroupMethod.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemCollectPoint)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.txtHeightField);
            this.layoutControl1.Controls.Add(this.cbEditDataType);
            this.layoutControl1.Controls.Add(this.checkEdPSelectPoint);
            this.layoutControl1.Controls.Add(this.btnCancel);
            this.layoutControl1.Controls.Add(this.btnOk);
            this.layoutControl1.Controls.Add(this.rdGroupMethod);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(728, 520, 650, 400);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(750, 267);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // txtHeightField
            // 
            this.txtHeightField.EditValue = "Height";
            this.txtHeightField.Location = new System.Drawing.Point(227, 98);
            this.txtHeightField.Name = "txtHeightField";
            this.txtHeightField.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 12F);
            this.txtHeightField.Properties.Appearance.Options.UseFont = true;
            this.txtHeightField.Size = new System.Drawing.Size(128, 26);
            this.txtHeightField.StyleController = this.layoutControl1;
            this.txtHeightField.TabIndex = 10;
            // 
            // cbEditDataType
            // 
            this.cbEditDataType.EditValue = "DEM";
            this.cbEditDataType.Location = new System.Drawing.Point(230, 146);
            this.cbEditDataType.Name = "cbEditDataType";
            this.cbEditDataType.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 12F);
            this.cbEditDataType.Properties.Appearance.Options.UseFont = true;
            this.cbEditDataType.Properties.AppearanceDropDown.Font = new System.Drawing.Font("Tahoma", 12F);
            this.cbEditDataType.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cbEditDataType.Properties.AppearanceItemSelected.Font = new System.Drawing.Font("Tahoma", 12F);
            this.cbEditDataType.Properties.AppearanceItemSelected.Options.UseFont = true;
            this.cbEditDataType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbEditDataType.Properties.Items.AddRange(new object[] {
            "DEM",
            "DLG",
            "LIDRA"});
            this.cbEditDataType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbEditDataType.Size = new System.Drawing.Size(124, 26);
            this.cbEditDataType.StyleController = this.layoutControl1;
            this.cbEditDataType.TabIndex = 9;
            // 
            // checkEdPSelectPoint
            // 
            this.checkEdPSelectPoint.Location = new System.Drawing.Point(510, 98);
            this.checkEdPSelectPoint.Name = "checkEdPSelectPoint";
            this.checkEdPSelectPoint.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 12F);
            this.checkEdPSelectPoint.Properties.Appearance.Options.UseFont = true;
            this.checkEdPSelectPoint.Properties.Caption = "";
            this.checkEdPSelectPoint.Size = new System.Drawing.Size(218, 20);
            this.checkEdPSelectPoint.StyleController = this.layoutControl1;
            this.checkEdPSelectPoint.TabIndex = 8;
            // 
            // btnCancel
            // 
            this.btnCancel.Appearance.FontSizeDelta = 2;
            this.btnCancel.Appearance.Options.UseFont = true;
            this.btnCancel.AppearanceDisabled.FontSizeDelta = 2;
            this.btnCancel.AppearanceDisabled.Options.UseFont = true;
            this.btnCancel.AppearanceHovered.FontSizeDelta = 2;
            this.btnCancel.AppearanceHovered.Options.UseFont = true;
            this.btnCancel.AppearancePressed.FontSizeDelta = 2;
            this.btnCancel.AppearancePressed.Options.UseFont = true;
            this.btnCancel.Location = new System.Drawing.Point(447, 194);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(83, 23);
            this.btnCancel.StyleController = this.layoutControl1;
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "取消";
            // 
            // btnOk
            // 
            this.btnOk.Appearance.FontSizeDelta = 2;
            this.btnOk.Appearance.Options.UseFont = true;
            this.btnOk.AppearanceDisabled.FontSizeDelta = 2;
            this.btnOk.AppearanceDisabled.Options.UseFont = true;
            this.btnOk.AppearanceHovered.FontSizeDelta = 2;
            this.btnOk.AppearanceHovered.Options.UseFont = true;
            this.btnOk.AppearancePressed.FontSizeDelta = 2;
            this.btnOk.AppearancePressed.Options.UseFont = true;
            this.btnOk.Location = new System.Drawing.Point(250, 194);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(87, 23);
            this.btnOk.StyleController = this.layoutControl1;
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "确定";
            // 
            // rdGroupMethod
            // 
            this.rdGroupMethod.EditValue = "自动采集";
            this.rdGroupMethod.Location = new System.Drawing.Point(70, 32);
            this.rdGroupMethod.Name = "rdGroupMethod";
            this.rdGroupMethod.Properties.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.rdGroupMethod.Properties.Appearance.FontSizeDelta = 2;
            this.rdGroupMethod.Properties.Appearance.Options.UseBackColor = true;
            this.rdGroupMethod.Properties.Appearance.Options.UseFont = true;
            this.rdGroupMethod.Properties.AppearanceDisabled.FontSizeDelta = 2;
            this.rdGroupMethod.Properties.AppearanceDisabled.Options.UseFont = true;
            this.rdGroupMethod.Properties.AppearanceFocused.FontSizeDelta = 2;
            this.rdGroupMethod.Properties.AppearanceFocused.Options.UseFont = true;
            this.rdGroupMethod.Properties.AppearanceReadOnly.FontSizeDelta = 2;
            this.rdGroupMethod.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.rdGroupMethod.Properties.AppearanceReadOnly.Options.UseTextOptions = true;
            this.rdGroupMethod.Properties.AppearanceReadOnly.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.rdGroupMethod.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.rdGroupMethod.Properties.ColumnIndent = 12;
            this.rdGroupMethod.Properties.Columns = 4;
            this.rdGroupMethod.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.rdGroupMethod.Properties.ItemHorzAlignment = DevExpress.XtraEditors.RadioItemHorzAlignment.Far;
            this.rdGroupMethod.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem("自动采集", "自动采集"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem("最近采集", "最近采集"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem("手动采集", "手动采集"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem("同名点采集", "同名点采集")});
            this.rdGroupMethod.Properties.ItemsLayout = DevExpress.XtraEditors.RadioGroupItemsLayout.Columns;
            this.rdGroupMethod.Size = new System.Drawing.Size(658, 44);
            this.rdGroupMethod.StyleController = this.layoutControl1;
            this.rdGroupMethod.TabIndex = 3;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem4,
            this.layoutControlItem3,
            this.layoutControlItem5,
            this.layoutControlItem6,
            this.layoutControlItemCollectPoint});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(20, 20, 30, 10);
            this.layoutControlGroup1.Size = new System.Drawing.Size(750, 267);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.rdGroupMethod;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(50, 2, 2, 2);
            this.layoutControlItem1.Size = new System.Drawing.Size(710, 48);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.btnCancel;
            this.layoutControlItem4.Location = new System.Drawing.Point(347, 144);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(80, 200, 20, 40);
            this.layoutControlItem4.Size = new System.Drawing.Size(363, 83);
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.btnOk;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 144);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(230, 30, 20, 40);
            this.layoutControlItem3.Size = new System.Drawing.Size(347, 83);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.AppearanceItemCaption.FontSizeDelta = 2;
            this.layoutControlItem5.AppearanceItemCaption.Options.UseFont = true;
            this.layoutControlItem5.Control = this.cbEditDataType;
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 96);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(100, 376, 20, 2);
            this.layoutControlItem5.Size = new System.Drawing.Size(710, 48);
            this.layoutControlItem5.Text = "数据采集类型：";
            this.layoutControlItem5.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem5.TextSize = new System.Drawing.Size(105, 18);
            this.layoutControlItem5.TextToControlDistance = 5;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.AppearanceItemCaption.FontSizeDelta = 2;
            this.layoutControlItem6.AppearanceItemCaption.Options.UseFont = true;
            this.layoutControlItem6.Control = this.txtHeightField;
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 48);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(100, 20, 20, 2);
            this.layoutControlItem6.Size = new System.Drawing.Size(355, 48);
            this.layoutControlItem6.Text = "高程值字段：";
            this.layoutControlItem6.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem6.TextSize = new System.Drawing.Size(90, 18);
            this.layoutControlItem6.TextToControlDistance = 17;
            // 
            // layoutControlItemCollectPoint
            // 
            this.layoutControlItemCollectPoint.AppearanceItemCaption.FontSizeDelta = 2;
            this.layoutControlItemCollectPoint.AppearanceItemCaption.Options.UseFont = true;
            this.layoutControlItemCollectPoint.Control = this.checkEdPSelectPoint;
            this.layoutControlItemCollectPoint.Location = new System.Drawing.Point(355, 48);
            this.layoutControlItemCollectPoint.Name = "layoutControlItemCollectPoint";
            this.layoutControlItemCollectPoint.Padding = new DevExpress.XtraLayout.Utils.Padding(20, 2, 20, 2);
            this.layoutControlItemCollectPoint.Size = new System.Drawing.Size(355, 48);
            this.layoutControlItemCollectPoint.Text = "只采集选择的点:";
            this.layoutControlItemCollectPoint.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItemCollectPoint.TextSize = new System.Drawing.Size(110, 18);
            this.layoutControlItemCollectPoint.TextToControlDistance = 5;
            // 
            // FrmCollectMethod
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(750, 267);
            this.Controls.Add(this.layoutControl1);
            this.Name = "FrmCollectMethod";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "采集方式";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtHeightField.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEditDataType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdPSelectPoint.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdGroupMethod.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemCollectPoint)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.RadioGroup rdGroupMethod;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraEditors.CheckEdit checkEdPSelectPoint;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemCollectPoint;
        private DevExpress.XtraEditors.ComboBoxEdit cbEditDataType;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraEditors.TextEdit txtHeightField;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
    }
}
