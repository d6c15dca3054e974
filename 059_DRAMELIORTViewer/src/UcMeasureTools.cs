/*
 * Runs a measurement panel with three modes, coordinate picking, distance and area, each shown on
 * a tab page whose header is hidden, so the page is chosen only in code by index 0, 1 or 2. A mode
 * button resets that page's result labels, selects its page, raises FinishMeasureEvent and then
 * EnabledMeatureToolsEvent with the matching mouse mode and a cross cursor. The host that assigns
 * these two delegates drives the viewer and sends results back through UpdataPickPoint or
 * UpdateMeasureResult. Those two methods write only to the page that is currently selected. The
 * copy, clear and finish buttons, and the closing of the parent form, act on the labels or raise
 * the same two delegates.
 */
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.UI;
using DRAMELIO.RT.Viewer.Enum;
using DRAMELIO.RT.Viewer.Util;
using Osg;
using System;
using System.Windows.Forms;

namespace DRAMELIO.RT.Viewer
{
    public partial class UcMeasureTools : XtraUserControl
    {
        /// <summary>
        /// Signature the host implements to switch the viewer's mouse mode; mouseCursor is null
        /// when a clear button re-enables a mode or when SetDefaultMode passes no cursor. The field
        /// below is a plain public delegate, so it is null until the host assigns it, and every
        /// call here uses ?. for that reason.
        /// </summary>
        public delegate void EnabledMeatureTools(EnumMouseMode mouseMode, Cursor mouseCursor = null);
        /// <summary>
        /// 允许测量操作
        /// </summary>
        public EnabledMeatureTools EnabledMeatureToolsEvent;

        /// <summary>
        /// Signature the host implements to stop the active measurement; it is raised before each
        /// new mode starts, by the finish buttons, by the distance and area clear buttons, and when
        /// the parent form closes.
        /// </summary>
        public delegate void FinishMeasure();
        /// <summary>
        /// 完成测量
        /// </summary>
        public FinishMeasure FinishMeasureEvent;

        public UcMeasureTools()
        {
            // Must run before the subscriptions below, because the buttons are created inside
            // InitializeComponent and are null until then.
            InitializeComponent();

            this.btnPickCoordinate.MouseClick += BtnPickCoordinate_MouseClick;
            this.btnMeasureDistance.MouseClick += BtnMeasureDistance_MouseClick;
            this.btnMeatureArea.MouseClick += BtnMeatureArea_MouseClick;

            this.btnCopyCoordinate.MouseClick += BtnCopyCoordinate_MouseClick;
            this.btnCopyDistance.MouseClick += BtnCopyDistance_MouseClick;
            this.btnCopyArea.MouseClick += BtnCopyArea_MouseClick;

            this.btnFinishPickCoordinate.MouseClick += BtnFinishPickCoordinate_MouseClick;
            this.btnFinishDistance.MouseClick += BtnFinishDistance_MouseClick;
            this.btnFinishArea.MouseClick += BtnFinishArea_MouseClick;

            this.btnClearCoordiante.MouseClick += BtnClearCoordiante_MouseClick;
            this.btnClearLine.MouseClick += BtnClearLine_MouseClick;
            this.btnClearPolygon.MouseClick += BtnClearPolygon_MouseClick;

            // The control is usually created before it is placed on a form, so ParentForm is only
            // known later; this hook is what lets it subscribe to FormClosing.
            this.ParentChanged += UcMeasureTools_ParentChanged;
        }

        #region 清空测量结果
        /// <summary>
        /// 清空坐标拾取结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClearCoordiante_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                this.txtCoordinate.Text = "0.0, 0.0, 0.0";
                // Unlike the distance and area clears, this one does not raise FinishMeasureEvent
                // first; it only re-enables pick mode and passes no cursor.
                EnabledMeatureToolsEvent?.Invoke(EnumMouseMode.PickPointMeasure);
            }
            catch (Exception ex)
            {
                LogHelper.Error("拾取点清空异常：", ex, "Error");
                XtraMessageBoxEx.ShowError("拾取点清空异常：", ex);
            }
        }

        /// <summary>
        /// 清空距离测量结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClearLine_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                this.txtDistance.Text = "0.0";
                this.txtHorizontalDistance.Text = "0.0";
                this.txtHieght.Text = "0.0";
                // Raising stop before re-enabling means the host receives stop and then start for
                // the same distance mode.
                FinishMeasureEvent?.Invoke();
                EnabledMeatureToolsEvent?.Invoke(EnumMouseMode.DistanceMeasure);
            }
            catch (Exception ex)
            {
                LogHelper.Error("距离测量清空异常：", ex, "Error");
                XtraMessageBoxEx.ShowError("距离测量清空异常：", ex);
            }
        }

        /// <summary>
        /// 清空面积测量结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClearPolygon_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                this.txtArea.Text = "0.0";
                FinishMeasureEvent?.Invoke();
                EnabledMeatureToolsEvent?.Invoke(EnumMouseMode.AreaMeasure);
            }
            catch (Exception ex)
            {
                LogHelper.Error("面积测量清空异常：", ex, "Error");
                XtraMessageBoxEx.ShowError("面积测量清空异常：", ex);
            }
        }
        #endregion

        #region 停止【测量】按钮状态
        /// <summary>
        /// 停止坐标拾取
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnFinishPickCoordinate_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                FinishMeasureEvent?.Invoke();
            }
            catch (Exception ex)
            {
                LogHelper.Error("停止拾取坐标异常：", ex, "Error");
                XtraMessageBoxEx.ShowError("停止拾取坐标异常：", ex);
            }
        }

        /// <summary>
        /// 停止距离测量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnFinishDistance_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                FinishMeasureEvent?.Invoke();
            }
            catch (Exception ex)
            {
                LogHelper.Error("停止距离测量结果异常：", ex, "Error");
                XtraMessageBoxEx.ShowError("停止距离测量结果异常：", ex);
            }
        }

        /// <summary>
        /// 停止面积测量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnFinishArea_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                FinishMeasureEvent?.Invoke();
            }
            catch (Exception ex)
            {
                LogHelper.Error("停止面积测量结果异常：", ex, "Error");
                XtraMessageBoxEx.ShowError("停止面积测量结果异常：", ex);
            }
        }
        #endregion

        #region 关闭前停止测量
        /// <summary>
        /// 当控件窗体关闭时，中止量测
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcMeasureTools_ParentChanged(object sender, EventArgs e)
        {
            // ParentForm is null while the control is not on a form, for example when it is
            // removed from its parent, so no subscription is made in that case.
            if (this.ParentForm != null)
            {
                this.ParentForm.FormClosing += ParentForm_FormClosing;
            }
        }

        /// <summary>
        /// 当窗口关闭时删除测量线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Lets the host stop measuring when the form that holds this panel closes.
            FinishMeasureEvent?.Invoke();
        }
        #endregion

        #region 复制测量结果
        /// <summary>
        /// 复制坐标拾取结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCopyCoordinate_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Clipboard access needs an STA thread and can fail if another process holds the
                // clipboard; such exceptions are caught, logged and shown below.
                Clipboard.SetDataObject(this.txtCoordinate.Text);
                XtraMessageBoxEx.Show("坐标信息已复制至剪贴板。");
            }
            catch (Exception ex)
            {
                LogHelper.Error("坐标信息复制异常：", ex, "Error");
                XtraMessageBoxEx.ShowError("坐标信息复制异常：", ex);
            }
        }

        /// <summary>
        /// 复制距离测量结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCopyDistance_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // The labels already carry their unit after an update, so a result can read
                // "总长度:12.346（m）;水平距离:12.1（m）;高差:2.45（m）", or "0.0" for each value right after a
                // reset.
                Clipboard.SetDataObject(string.Format("总长度:{0};水平距离:{1};高差:{2}", this.txtDistance.Text, this.txtHorizontalDistance.Text, this.txtHieght.Text));
                XtraMessageBoxEx.Show("测量结果已复制至剪贴板。");
            }
            catch (Exception ex)
            {
                LogHelper.Error("测量距离复制异常：", ex, "Error");
                XtraMessageBoxEx.ShowError("测量距离复制异常：", ex);
            }
        }

        /// <summary>
        /// 复制面积测量结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCopyArea_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Copies the label text as shown, so after an update the text includes the unit,
                // for example "25.5（m²）".
                Clipboard.SetDataObject(this.txtArea.Text);
                XtraMessageBoxEx.Show("测量结果已复制至剪贴板。");
            }
            catch (Exception ex)
            {
                LogHelper.Error("测量面积复制异常：", ex, "Error");
                XtraMessageBoxEx.ShowError("测量面积复制异常：", ex);
            }
        }
        #endregion

        #region 按钮测量触发
        /// <summary>
        /// 坐标拾取点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPickCoordinate_MouseClick(object sender, MouseEventArgs e)
        {
            // The label is reset and page 0 is selected before the events fire, because
            // UpdateMeasureResult routes results by the selected page index; this way any result
            // the host sends after switching lands on this page.
            this.txtCoordinate.Text = "0.0, 0.0, 0.0";
            xtraTabControl1.SelectedTabPageIndex = 0;
            FinishMeasureEvent?.Invoke();
            EnabledMeatureToolsEvent?.Invoke(EnumMouseMode.PickPointMeasure, Cursors.Cross);
        }

        /// <summary>
        /// 距离测量点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMeasureDistance_MouseClick(object sender, MouseEventArgs e)
        {
            // All three distance labels are cleared together, so a partly updated earlier result
            // is not left on page 1.
            this.txtDistance.Text = "0.0";
            this.txtHorizontalDistance.Text = "0.0";
            this.txtHieght.Text = "0.0";
            xtraTabControl1.SelectedTabPageIndex = 1;
            FinishMeasureEvent?.Invoke();
            EnabledMeatureToolsEvent?.Invoke(EnumMouseMode.DistanceMeasure, Cursors.Cross);
        }

        /// <summary>
        /// 面积测量点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMeatureArea_MouseClick(object sender, MouseEventArgs e)
        {
            // Same order as the other mode buttons: reset the label, select page 2, stop, then
            // start area mode.
            this.txtArea.Text = "0.0";
            xtraTabControl1.SelectedTabPageIndex = 2;
            FinishMeasureEvent?.Invoke();
            EnabledMeatureToolsEvent?.Invoke(EnumMouseMode.AreaMeasure, Cursors.Cross);
        }
        #endregion

        /// <summary>
        /// 设置默认状态
        /// </summary>
        public void SetDefaultMode(EnumMouseMode mouseMode, Cursor cursor = null)
        {
            // The simulated click always shows page 0, resets the coordinate and enables pick mode
            // with a cross cursor. The call on the next line then sends the caller's mode last, so
            // the host ends in that mode even though the panel still shows the coordinate page.
            // The handler ignores the event arguments, so their values do not matter.
            BtnPickCoordinate_MouseClick(this.btnPickCoordinate, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            EnabledMeatureToolsEvent?.Invoke(mouseMode, cursor);
        }

        /// <summary>
        /// 更新选点坐标
        /// </summary>
        /// <param name="dataName"></param>
        /// <param name="srs"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public void UpdataPickPoint(string dataName, string srs, double x, double y, double z)
        {
            // This method does not marshal to the UI thread, unlike UpdateMeasureResult, so
            // callers must already be on that thread. Outside page 0 the call is ignored.
            if (this.xtraTabControl1.SelectedTabPageIndex != 0)
                return;

            // Each value is rounded to 4 decimals, so x = 123.456789 is shown as 123.4568.
            this.txtCoordinate.Text = string.Format("{0}, {1}, {2}", Math.Round(x, 4), Math.Round(y, 4), Math.Round(z, 4));
            this.cbEtSpatialReference.EditValue = srs;
        }

        /// <summary>
        /// 更新测量结果
        /// </summary>
        /// <param name="measureResult"></param>
        public void UpdateMeasureResult(MeasureResult measureResult)
        {
            // Page index 0 takes the pick point and its spatial reference, 1 takes the distances
            // and 2 takes the area; any other index does nothing. Each label is set through
            // Control.Invoke, so this method can be called from a non-UI thread, but it blocks
            // until the UI thread runs each delegate, and it fails if the control's handle has not
            // been created yet.
            switch (this.xtraTabControl1.SelectedTabPageIndex)
            {
                case 0:
                    {
                        // The point is read before the Invoke, so the lambda uses the value it had
                        // when this method was called.
                        var pickPoint = measureResult.PickPoint;
                        txtCoordinate.Invoke(new Action(() =>
                        {
                            this.txtCoordinate.Text = string.Format("{0}, {1}, {2}", Math.Round(pickPoint.X, 4), Math.Round(pickPoint.Y, 4), Math.Round(pickPoint.Z, 4));
                        }));
                        cbEtSpatialReference.Invoke(new Action(() =>
                        {
                            this.cbEtSpatialReference.EditValue = measureResult.SRS;
                        }));
                        break;
                    }
                case 1:
                    {
                        txtDistance.Invoke(new Action(() =>
                        {
                            // Rounded to 3 decimals with a metre suffix, so 12.34567 is shown as
                            // "12.346（m）".
                            this.txtDistance.Text = string.Format("{0}（m）", Math.Round(measureResult.Distance, 3));
                        }));
                        txtHorizontalDistance.Invoke(new Action(() =>
                        {
                            this.txtHorizontalDistance.Text = string.Format("{0}（m）", Math.Round(measureResult.HorizontalDistance, 3));
                        }));
                        txtHieght.Invoke(new Action(() =>
                        {
                            this.txtHieght.Text = string.Format("{0}（m）", Math.Round(measureResult.Height, 3));
                        }));
                        break;
                    }
                case 2:
                    {
                        txtArea.Invoke(new Action(() =>
                        {
                            // Rounded to 3 decimals with a square-metre suffix, so 25.50049 is
                            // shown as "25.5（m²）".
                            this.txtArea.Text = string.Format("{0}（m²）", Math.Round(measureResult.Area, 3));
                        }));
                        break;
                    }
            }
        }
    }
}
