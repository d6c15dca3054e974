/*
 * Lets the user pick how heights are collected and which data type to collect from, and writes the
 * choice into the shared AccuracySettingManager settings. The constructor builds the controls,
 * then InitUi trims the data-type list, the method radio items and the visible rows to fit the
 * current CollectDataType, and InitEvent wires the handlers. Changing the data type or the method
 * only shows or hides rows. Nothing is stored until OK, which maps the chosen captions to enum
 * values, writes all four settings and closes with DialogResult.OK.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DRAMELIO.Frame.Precision.Util;
using DRAMELIO.Frame.Precision.Enum;

namespace DRAMELIO.Frame.Precision
{
    public partial class FrmCollectMethod : DevExpress.XtraEditors.XtraForm
    {       

        #region-----------------Init Method-----------------
        public FrmCollectMethod()
        {
            InitializeComponent();
            this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
            // InitUi must run after InitializeComponent, because it clears and refills the combo
            // items and the radio items that the designer created.
            InitUi();
            InitEvent();
        }

        private void InitUi()
        {
            #region 初始化数据采集类型下拉项
            cbEditDataType.Properties.Items.Clear();
            // A single DEM or LiDAR type leaves nothing to choose. The combo holds just that one
            // value, the data-type row and the height-field row are hidden, and the form is made
            // 60 pixels shorter.
            if (AccuracySettingManager.CollectDataType == EnumDataType.DEM|| AccuracySettingManager.CollectDataType== EnumDataType.LiDAR)
            {
                cbEditDataType.EditValue = AccuracySettingManager.CollectDataType.ToString();
                cbEditDataType.Properties.Items.Add(AccuracySettingManager.CollectDataType.ToString());
                this.layoutControlItem6.Visibility = this.layoutControlItem5.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                this.layoutControlItemCollectPoint.Spacing = new DevExpress.XtraLayout.Utils.Padding(60, 50, 0, 0);
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height - 60);
            }
            else if (AccuracySettingManager.CollectDataType == EnumDataType.DLG)
            {
                // For DLG only the data-type row is hidden. The height-field row stays, since
                // heights are read from a field of the DLG data.
                this.layoutControlItem5.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height - 60);
                cbEditDataType.EditValue= AccuracySettingManager.CollectDataType.ToString();
            }
            else
            {
                // Any other value gets one combo item per flag it contains, or all three for ALL.
                // The first item is selected and the data-type row is shown.
                if (AccuracySettingManager.CollectDataType.HasFlag(EnumDataType.DEM)|| AccuracySettingManager.CollectDataType.Equals(EnumDataType.ALL))
                {
                    cbEditDataType.Properties.Items.Add("DEM");
                }
                if (AccuracySettingManager.CollectDataType.HasFlag(EnumDataType.DLG) || AccuracySettingManager.CollectDataType.Equals(EnumDataType.ALL))
                {
                    cbEditDataType.Properties.Items.Add("DLG");
                }
                if (AccuracySettingManager.CollectDataType.HasFlag(EnumDataType.LiDAR) || AccuracySettingManager.CollectDataType.Equals(EnumDataType.ALL))
                {
                    cbEditDataType.Properties.Items.Add("LiDAR");
                }
                cbEditDataType.SelectedIndex = 0;
                this.layoutControlItem5.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
            }

            // Without the DLG flag, RemoveAt(1) drops the second radio item, which is "最近采集" in
            // the designer's order. The height-field row is hidden too. The Nearest case in
            // BtnOk_MouseClick can then no longer be chosen.
            if (!AccuracySettingManager.CollectDataType.HasFlag(EnumDataType.DLG))
            {
                this.rdGroupMethod.Properties.Items.RemoveAt(1);
                this.layoutControlItem6.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            }
            #endregion

            #region 初始化采集方式为自动模式
            // The shared method is reset to Auto as soon as the form is built. If the dialog is
            // cancelled, the setting is left at Auto.
            AccuracySettingManager.HeightCollectMethod = EnumCollectMethod.Auto;
            // A blank stored field name keeps the designer's default text "Height".
            this.txtHeightField.EditValue = string.IsNullOrWhiteSpace(AccuracySettingManager.HeightFieldName) ? this.txtHeightField.EditValue:AccuracySettingManager.HeightFieldName;
            #endregion

            #region 重置窗体高度大小
            ResetFormSize();
            #endregion
        }

        private void InitEvent()
        {
            rdGroupMethod.SelectedIndexChanged += RdGroupMethod_SelectedIndexChanged;
            cbEditDataType.SelectedIndexChanged += CbEditDataType_SelectedIndexChanged;
            btnOk.MouseClick += BtnOk_MouseClick;
            btnCancel.MouseClick += BtnCancel_MouseClick;
            this.Invalidated += FrmCollectMethod_Invalidated;
        }

        private void FrmCollectMethod_Invalidated(object sender, InvalidateEventArgs e)
        {
            // Scrollbars are hidden again on every invalidation, so the layout control's
            // scrollbars never appear while rows are shown or hidden.
            this.VerticalScroll.Visible = false;
            this.HorizontalScroll.Visible = false;
        }
        #endregion

        #region-------------------DM--------------------
        private void CbEditDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The height-field row is shown only while "DLG" is the selected data type.
            this.layoutControlItem6.Visibility = string.Format("{0}", cbEditDataType.EditValue).Equals("DLG") ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always : DevExpress.XtraLayout.Utils.LayoutVisibility.Never;

            ResetFormSize();
        }


        private void RdGroupMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            //手动采集和同名点采集时隐藏只采集选择的点的复选框
            this.layoutControlItemCollectPoint.Visibility = (this.rdGroupMethod.EditValue?.ToString() ?? "").Contains("手动") || (this.rdGroupMethod.EditValue?.ToString() ?? "").Contains("同名点") ? DevExpress.XtraLayout.Utils.LayoutVisibility.Never : DevExpress.XtraLayout.Utils.LayoutVisibility.Always;

            ResetFormSize();
        }

        private void BtnOk_MouseClick(object sender, MouseEventArgs e)
        {
            EnumCollectMethod collectMethod;
            // Radio captions are matched as text. "手动采集" and any unmatched value both fall to
            // Manual.
            switch (string.Format("{0}", this.rdGroupMethod.EditValue))
            {
                case "自动采集":
                    collectMethod = EnumCollectMethod.Auto;
                    break;
                case "最近采集":
                    collectMethod = EnumCollectMethod.Nearest;
                    break;
                case "同名点采集":
                    collectMethod = EnumCollectMethod.SamePoint;
                    break;
                default:
                    collectMethod = EnumCollectMethod.Manual;
                    break;
            }

            EnumDataType dataType;
            // The combo text is matched exactly, so "LiDAR" must use the same spelling that InitUi
            // adds. Any unmatched value, such as no selection, stores ALL.
            switch (string.Format("{0}", this.cbEditDataType.EditValue))
            {
                case "DEM":
                    dataType = EnumDataType.DEM;
                    break;
                case "LiDAR":
                    dataType = EnumDataType.LiDAR;
                    break;
                case "DLG":
                    dataType = EnumDataType.DLG;
                    break;
                default:
                    dataType = EnumDataType.ALL;
                    break;
            }

            AccuracySettingManager.HeightCollectMethod = collectMethod;
            AccuracySettingManager.CollectSelectPoint = this.checkEdPSelectPoint.Checked;
            AccuracySettingManager.CollectDataType = dataType;
            // The field name is trimmed before storing. A null EditValue is stored as an empty
            // string.
            AccuracySettingManager.HeightFieldName = string.Format("{0}", txtHeightField.EditValue).Trim();

            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void BtnCancel_MouseClick(object sender, MouseEventArgs e)
        {
            // Cancel writes no settings. Only the Auto reset made during construction remains.
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void ResetFormSize()
        {
        }
        #endregion

    }
}
