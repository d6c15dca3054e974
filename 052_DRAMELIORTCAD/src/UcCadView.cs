/*
 * Hosts a UcView CAD canvas inside panel1 and connects each toolbar button built in the designer
 * to a handler that forwards the action to that view. The handlers for attribute, layer, select,
 * pan, zoom-to-selection, quick select, snap and measure return early while CadView.Tdatabase is
 * null. Every handler catches its own exceptions and reports them through
 * XtraMessageBoxEx.ShowError instead of letting them reach the toolbar. The attribute, layer and
 * quick-select windows are created on first use, kept in members, and rebuilt once disposed, with
 * their event links to CadView rebuilt too. The radioBS group in the hidden panelControl1 drives
 * both SetBuildingInfoStateEvent and CadView.CatchSwitch, and AreaModePlane and InitInfo show that
 * panel and reset it to the first item.
 */
using DevExpress.XtraEditors;
using System;
using System.Drawing;
using System.Windows.Forms;
using Teigha.DatabaseServices;
using DRAMELIO.Frame.UI;

namespace DRAMELIO.RT.CAD
{
    /// <summary>
    /// CAD扩展控件
    /// </summary>
    public partial class UcCadView : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// 属性表控件
        /// </summary>
        public FrmAttribute AttributeControl { get; set; }
        /// <summary>
        /// 图层管理器控件
        /// </summary>
        private FrmLayerManager frmLayerManager;
        /// <summary>
        /// 快速选择管理控件
        /// </summary>
        public FrmQuickSelect QuickSelect { get; set; }

        /// <summary>
        /// 房产信息状态修改
        /// </summary>
        /// <param name="state"></param>
        public delegate void SetBuildingInfoState(int state);
        /// <summary>
        /// Raised by RadioBS_SelectedIndexChanged with radioBS.SelectedIndex, so subscribers get 0
        /// for the first radio item and 1 for the second.
        /// </summary>
        public event SetBuildingInfoState SetBuildingInfoStateEvent;

        /// <summary>
        /// CAD视图
        /// </summary>
        public UcView CadView { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UcCadView()
        {
            // Must run before the view is added, because panel1 is created here.
            InitializeComponent();

            //加载cad视图
            CadView = new UcView()
            {
                Dock = DockStyle.Fill
            };
            panel1.Controls.Add(CadView);
            //工具“对象选择”
            btnSelect.ItemClick += BtnSelect_ItemClick; ;
            //工具“视图漫游”
            btnPan.ItemClick += BtnPan_ItemClick;
            //工具“缩放”
            btnZoomToExtent.ItemClick += BtnZoomToExtent_ItemClick;
            //图层管理器
            btnLayer.ItemClick += BtnLayer_ItemClick;
            //属性表
            btnAttribute.ItemClick += BtnAttribute_ItemClick;
            //全图
            zoomExtend.ItemClick += BarButtonItem1_ItemClick;
            //快速选择
            btnQuickSelect.ItemClick += BtnQuickSelect_ItemClick;
            //捕捉
            btnCatch.ItemClick += BtnCatch_ItemClick;
            //距离测量
            btnMeasure.ItemClick += BtnMeasure_ItemClick;
            //视图销毁
            Disposed += UcCadView_Disposed;
            //宗地缓冲
            btnBuffer.ItemClick += BtnBuffer_ItemClick;
            //删除对象
            btnDelete.ItemClick += BtnDelete_ItemClick;
            //修改房产信息识别状态
            radioBS.SelectedIndexChanged += RadioBS_SelectedIndexChanged;
            //点样式设置
            btnPointStyleSetting.ItemClick += BtnPointStyleSetting_ItemClick;
            //捕捉启用关闭
            radioBS.SelectedIndexChanged += (sender, e) =>
            {
                // A second handler on the same event: index 1 turns snapping on and any other
                // index turns it off. This overrides whatever the Catch toolbar toggle last set.
                CadView.CatchSwitch = radioBS.SelectedIndex.Equals(1);
            };
            //撤销
            btnUndo.ItemClick += BtnUndo_ItemClick;
            //另存为
            btnSaveAs.ItemClick += BtnSaveAs_ItemClick;
        }

        #region 工具栏按钮事件
        /// <summary>
        /// 属性表工具
        /// </summary>
        private void BtnAttribute_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                if (CadView.Tdatabase == null) return;
                //实例化属性表
                if (AttributeControl == null || AttributeControl.IsDisposed)
                {
                    // A disposed form is being replaced. Its methods are detached first so CadView
                    // stops calling into the dead instance on every clear or load.
                    if (AttributeControl != null)
                    {
                        CadView.AttributeClearEvent -= AttributeControl.ClearAttributes;
                        CadView.AttributeLoadEvent -= AttributeControl.LoadAttribute;
                    }
                    AttributeControl = new FrmAttribute
                    {
                        TopMost = true,
                    };
                    //加载相关事件
                    CadView.AttributeClearEvent += AttributeControl.ClearAttributes;    //属性清空事件
                    // The view pushes clear and load notifications into the form.
                    CadView.AttributeLoadEvent += AttributeControl.LoadAttribute;       //属性加载事件
                    // The link in the other direction lets the form ask the view to zoom to an
                    // entity.
                    AttributeControl.ZoomToEntityEvent += CadView.ZoomToEntity; //选择对象缩放至对象事件
                }
                //如果存在已选择的对象，则执行属性加载操作
                if (CadView.Selected?.Count > 0)
                {
                    // Fills the new or reused form with the current selection at once, rather than
                    // waiting for the next selection event. A null Selected makes the lifted
                    // comparison false, so nothing is loaded.
                    AttributeControl.LoadAttribute(CadView.Selected);

                }
                //显示窗体
                AttributeControl.Show();
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）属性表打开异常", ex);
            }

        }
        /// <summary>
        /// 图层管理器工具
        /// </summary>
        private void BtnLayer_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                //判断cad视图是否加载cad对象
                if (CadView.Tdatabase == null) return;
                //动态实例化图层管理器
                if (frmLayerManager == null || frmLayerManager.IsDisposed)
                {
                    // The layer manager gets the view itself so it can work on its layers
                    // directly.
                    frmLayerManager = new FrmLayerManager(CadView)
                    {
                        TopMost = true
                    };
                }
                // Set again on every click, so a reused instance is also brought back on top.
                frmLayerManager.TopMost = true;
                frmLayerManager.Show();
            }
            catch (Exception ex)
            {
                    DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）图层管理器打开异常", ex);
                
            }
        }
        /// <summary>
        /// 选择工具
        /// </summary>
        private void BtnSelect_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                //判断cad视图是否加载cad对象
                if (CadView.Tdatabase == null) return;

                // In drag mode, clicking Select hands off to the pan button's click path and
                // returns, without setting the selection mode here.
                if (CadView.MouseMode == Enums.MouseOperations.Drag)
                {
                    btnPan.PerformClick();//鼠标拖动
                    return;
                }
                // Only reached when the view was not in drag mode.
                CadView.MouseMode = Enums.MouseOperations.Default;//鼠标状态设置为选择
                CadView.Cursor = Cursors.Cross;//鼠标设置为点选 
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）工具栏“对象选择”切换异常", ex);
            }


        }
        /// <summary>
        /// 漫游工具
        /// </summary>
        private void BtnPan_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                //判断cad视图是否加载cad对象
                if (CadView.Tdatabase == null) return;
                CadView.ViewMoveControl();
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）工具栏“视图漫游”切换异常", ex);
            }

        }
        /// <summary>
        /// 缩放至选择对象
        /// </summary>
        private void BtnZoomToExtent_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                //判断cad视图是否加载cad对象
                if (CadView.Tdatabase == null) return;
                // With Selected null, both comparisons evaluate to false, so neither a zoom nor a
                // warning happens. An empty list leads to the warning.
                if (CadView.Selected?.Count > 0)//若选择集不为空
                {
                    CadView.ZoomToEntity(CadView.Selected, 0d);
                }
                else if (CadView.Selected?.Count < 1)
                {
                    XtraMessageBoxEx.ShowWarning("暂无选择对象！");
                }
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）缩放到选中对象异常", ex);
            }

        }
        /// <summary>
        /// 缩放至全图
        /// </summary>
        private void BarButtonItem1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Unlike most tools, this does not check Tdatabase first. Any failure with no
                // drawing loaded ends in the catch below.
                CadView.ZoomToFull();
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）缩放到全图异常", ex);
            }

        }
        /// <summary>
        /// 快速选择工具
        /// </summary>
        private void BtnQuickSelect_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                //判断cad视图是否加载cad对象
                if (CadView.Tdatabase == null) return;
                //快速选择控件
                if (QuickSelect == null || QuickSelect.IsDisposed)
                {
                    if (QuickSelect != null)
                    {
                        CadView.QuickClearEvent -= QuickSelect.Clear;
                    }
                    // Receives this host control rather than CadView, so the form reaches the view
                    // through the CadView property.
                    QuickSelect = new FrmQuickSelect(this)
                    {
                        TopMost = true
                    };
                    //快速选择事件
                    CadView.QuickClearEvent += QuickSelect.Clear;
                }
                // The QuickClearEvent link is made only when a form is created, so a reused form
                // keeps its existing single subscription.
                QuickSelect.Show();
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）快速选择打开异常", ex);
            }
            
        }
        /// <summary>
        /// 开启捕捉
        /// </summary>
        private void BtnCatch_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                //判断cad视图是否加载cad对象
                if (CadView.Tdatabase == null) return;

                // A plain flip of the view's flag. The radio group handler and AreaModePlane can
                // later overwrite it.
                CadView.CatchSwitch = !CadView.CatchSwitch;
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）开启捕捉异常", ex);
            }
        }
        /// <summary>
        /// 测量工具
        /// </summary>
        private void BtnMeasure_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                if (CadView.Tdatabase == null) return;
                CadView.StartMeasure();
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）开启距离测量异常", ex);
            }
            

        }
        /// <summary>
        /// 删除对象
        /// </summary>
        private void BtnDelete_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // No Tdatabase check; the view's own method decides what happens with no drawing
                // or an empty selection.
                CadView.DeleteSelected();
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）删除对象异常", ex);
            }
            

        }

        /// <summary>
        /// 撤销
        /// </summary>
        private void BtnUndo_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                CadView.Undo();
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）撤销操作异常", ex);
            }
        }

        /// <summary>
        /// 宗地缓冲
        /// </summary>
        private void BtnBuffer_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // The prompt is pre-filled with "10".
                string distance = XtraInputBox.Show("请输入缓冲距离：", "缓冲距离", "10");
                double doubleDistance;
                // TryParse leaves 0 when the text is null (for example a cancelled dialog) or not
                // a number. Such input is then filtered out by the positive check below. For
                // example "abc" gives 0 and is skipped, while "2.5" gives 2.5 and proceeds.
                double.TryParse(distance, out doubleDistance);

                if (doubleDistance > 0)
                {
                    // Parse cannot fail here, because TryParse already accepted the same string
                    // under the same culture. The result goes to the fixed target name "辅助检查" in
                    // red, with mitered joins and open-square ends.
                    CadView.Buffer(double.Parse(distance), "辅助检查", Color.Red, Frame.Utility.Spatial.JoinType.jtMiter, Frame.Utility.Spatial.EndType.etOpenSquare);
                }
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）执行缓冲异常", ex);
            }
            
        }

        /// <summary>
        /// 点样式修改按钮事件
        /// </summary>
        private void BtnPointStyleSetting_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Unlike the attribute and layer windows, a new point-style form is created on
                // every click and no reference is kept.
                FrmPointStyle frm = new FrmPointStyle(CadView);
                frm.TopMost = true;
                frm.Show();
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）点样式修改窗口打开异常", ex);
            }
        }

        /// <summary>
        /// 另存为按钮事件
        /// </summary>
        private void BtnSaveAs_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // The view handles the file choice and writing; this handler only reports
                // exceptions.
                CadView.SaveAs();
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）另存为异常", ex);
            }
        }
        #endregion

        #region 控件事件
        /// <summary>
        /// 控件销毁事件
        /// </summary>
        private void UcCadView_Disposed(object sender, EventArgs e)
        {
            try
            {
                // Tied to Disposed in the constructor so the view's document is closed together
                // with the control.
                CadView.Close();
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）控件销毁事件异常", ex);
            }
        }

        /// <summary>
        /// 房产信息识别状态修改控件
        /// </summary>
        private void RadioBS_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Null-conditional invoke, so the radio change is harmless when nothing has
                // subscribed.
                SetBuildingInfoStateEvent?.Invoke(radioBS.SelectedIndex);
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）房产信息提取状态修改异常", ex);
            }
            
 
        }

        /// <summary>
        /// 识别模式改变事件
        /// </summary>
        private void PanelControl1_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                // Each time the panel appears, the mode is reset to the first item, which also
                // turns snapping off through the lambda in the constructor.
                if (panelControl1.Visible) radioBS.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                DRAMELIO.Frame.UI.XtraMessageBoxEx.ShowError("（cad视图管理）房产信息识别模式修改异常", ex);
            }
            

        }
        #endregion

        /// <summary>
        /// 平面分割，面积测量，VisibleChange
        /// </summary>
        /// <param name="state"></param>
        public void AreaModePlane(bool state)
        {
            // Callers may reach this after the control is gone; touching child controls then would
            // throw.
            if (IsDisposed) return;
            if (state)
            {
                panelControl1.Show();
                // If the index was not already 0, this raises SelectedIndexChanged. That sends
                // state 0 to subscribers and sets CatchSwitch to false.
                radioBS.SelectedIndex = 0;
            }
            else
            {
                // Hiding always forces snapping off, whatever the toolbar toggle or radio
                // selection was.
                panelControl1.Visible = false;
                CadView.CatchSwitch = false;
            }
        }

        /// <summary>
        /// 初始化所有房产信息
        /// </summary>
        public void InitInfo()
        {
            // Shows the area-mode panel only when the view reports extract state 0. Any other
            // state leaves the panel as it is.
            if (CadView.GetExtractState() == 0)
            {
                AreaModePlane(true); ;
                // AreaModePlane(true) has already set index 0, so this assignment alone raises no
                // further change event.
                radioBS.SelectedIndex = 0;
            }
        }
    }
}
