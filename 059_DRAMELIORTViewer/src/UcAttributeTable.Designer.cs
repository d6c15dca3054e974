namespace DRAMELIO.RT.Viewer
{
    partial class UcAttributeTable
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.AttributeGrid = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)(this.AttributeGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // AttributeGrid
            // 
            this.AttributeGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AttributeGrid.Location = new System.Drawing.Point(0, 0);
            this.AttributeGrid.MainView = this.gridView1;
            this.AttributeGrid.Name = "AttributeGrid";
            this.AttributeGrid.Size = new System.Drawing.Size(760, 305);
            this.AttributeGrid.TabIndex = 0;
            this.AttributeGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.AttributeGrid;
            this.gridView1.Name = "gridView1";
            // 
            // UcAttributeTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.AttributeGrid);
            this.Name = "UcAttributeTable";
            this.Size = new System.Drawing.Size(760, 305);
            ((System.ComponentModel.ISupportInitialize)(this.AttributeGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraGrid.GridControl AttributeGrid;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
    }
}
