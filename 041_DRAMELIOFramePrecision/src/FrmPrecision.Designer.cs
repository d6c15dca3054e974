namespace DRAMELIO.Frame.Precision
{
    partial class FrmPrecision
    {
        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.fluentDesignFormContainer1 = new DevExpress.XtraBars.FluentDesignSystem.FluentDesignFormContainer();
            this.accordionControl1 = new DevExpress.XtraBars.Navigation.AccordionControl();
            this.fluentDesignFormControl1 = new DevExpress.XtraBars.FluentDesignSystem.FluentDesignFormControl();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.btnOpenMxd = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.dockManager1 = new DevExpress.XtraBars.Docking.DockManager(this.components);
            this.btnAddData = new DevExpress.XtraBars.Navigation.AccordionControlElement();
            this.btnImportPoint = new DevExpress.XtraBars.Navigation.AccordionControlElement();
            this.btnCollect = new DevExpress.XtraBars.Navigation.AccordionControlElement();
            this.btnExportReport = new DevExpress.XtraBars.Navigation.AccordionControlElement();
            this.dockPanel1 = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel1_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.dockPanel2 = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel2_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.documentManager1 = new DevExpress.XtraBars.Docking2010.DocumentManager(this.components);
            this.tabbedView1 = new DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView();
            this.documentGroup1 = new DevExpress.XtraBars.Docking2010.Views.Tabbed.DocumentGroup();
            this.document1 = new DevExpress.XtraBars.Docking2010.Views.Tabbed.Document();
            this.documentGroup2 = new DevExpress.XtraBars.Docking2010.Views.Tabbed.DocumentGroup();
            this.document2 = new DevExpress.XtraBars.Docking2010.Views.Tabbed.Document();
            this.btnSetting = new DevExpress.XtraBars.Navigation.AccordionControlElement();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.axTOCControl1 = new ESRI.ArcGIS.Controls.AxTOCControl();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.btnMoveView = new DevExpress.XtraBars.BarButtonItem();
            this.btnZoomIn = new DevExpress.XtraBars.BarButtonItem();
            this.btnZoomOut = new DevExpress.XtraBars.BarButtonItem();
            this.btnFullView = new DevExpress.XtraBars.BarButtonItem();
            this.barEditItem1 = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemImageComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.btnStopPlaneCollect = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemImageComboBox2 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnRemoveLayer = new DevExpress.XtraBars.BarButtonItem();
            this.btnZoomToLayer = new DevExpress.XtraBars.BarButtonItem();
            this.btnLoadAdd = new DevExpress.XtraBars.BarButtonItem();
            this.popMeLayer = new DevExpress.XtraBars.PopupMenu(this.components);
            this.standaloneBarDockControl2 = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barHeaderItem1 = new DevExpress.XtraBars.BarHeaderItem();
            this.barHeaderItem2 = new DevExpress.XtraBars.BarHeaderItem();
            this.txtGrossErrorCount = new DevExpress.XtraBars.BarStaticItem();
            this.barHeaderItem3 = new DevExpress.XtraBars.BarHeaderItem();
            this.txtAllowMeanSquareError = new DevExpress.XtraBars.BarStaticItem();
            this.barHeaderItem4 = new DevExpress.XtraBars.BarHeaderItem();
            this.txtMeanSquareError = new DevExpress.XtraBars.BarStaticItem();
            this.barHeaderItem5 = new DevExpress.XtraBars.BarHeaderItem();
            this.txtGrossErrorRate = new DevExpress.XtraBars.BarStaticItem();
            this.barHeaderItem6 = new DevExpress.XtraBars.BarHeaderItem();
            this.txtScore = new DevExpress.XtraBars.BarStaticItem();
            this.btnIdentity = new DevExpress.XtraBars.BarButtonItem();
            this.btnMeasure = new DevExpress.XtraBars.BarButtonItem();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.labelCoordiante = new DevExpress.XtraEditors.LabelControl();
            this.labDataIndex = new DevExpress.XtraEditors.LabelControl();
            this.btnAddFile = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.btnSkipPlaneCollect = new DevExpress.XtraBars.BarButtonItem();
            this.editScaleRatio = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.txtPointCount = new DevExpress.XtraBars.BarStaticItem();
            this.comboxCurrentSheetNum = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.btnRefreshSheet = new DevExpress.XtraBars.BarButtonItem();
            this.axMapControl1 = new ESRI.ArcGIS.Controls.AxMapControl();
            this.splitContainerControl2 = new DevExpress.XtraEditors.SplitContainerControl();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.pageMap1 = new DevExpress.XtraTab.XtraTabPage();
            this.pageMap2 = new DevExpress.XtraTab.XtraTabPage();
            this.cbxMapLinkage = new DevExpress.XtraBars.BarCheckItem();
            this.cbxAutoAddChPt = new DevExpress.XtraBars.BarCheckItem();
            this.SuspendLayout();
            // 
            // barManager1：地图工具条、统计条和图层右键菜单
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { this.bar1, this.bar3 });
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barManager1.DockControls.Add(this.standaloneBarDockControl2);
            this.barManager1.DockManager = this.dockManager1;
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnOpenMxd, this.btnAddFile, this.btnMoveView, this.btnZoomIn, this.btnZoomOut, this.btnFullView, this.btnIdentity, this.btnMeasure,
            this.barEditItem1, this.btnStopPlaneCollect, this.btnSkipPlaneCollect, this.editScaleRatio, this.comboxCurrentSheetNum, this.btnRefreshSheet,
            this.cbxMapLinkage, this.cbxAutoAddChPt, this.barButtonItem1, this.btnLoadAdd, this.btnZoomToLayer, this.btnRemoveLayer,
            this.barHeaderItem1, this.txtPointCount, this.barHeaderItem2, this.txtGrossErrorCount, this.barHeaderItem3, this.txtAllowMeanSquareError,
            this.barHeaderItem4, this.txtMeanSquareError, this.barHeaderItem5, this.txtGrossErrorRate, this.barHeaderItem6, this.txtScore});
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemImageComboBox1, this.repositoryItemImageComboBox2, this.repositoryItemTextEdit1, this.repositoryItemComboBox1});
            this.btnOpenMxd.Caption = "打开地图文档";
            this.btnAddFile.Caption = "添加数据";
            this.btnMoveView.Caption = "平移";
            this.btnZoomIn.Caption = "放大";
            this.btnZoomOut.Caption = "缩小";
            this.btnFullView.Caption = "全图";
            this.btnIdentity.Caption = "识别";
            this.btnMeasure.Caption = "测量";
            this.btnSkipPlaneCollect.Caption = "跳过当前点";
            this.btnRefreshSheet.Caption = "刷新图幅";
            this.btnRemoveLayer.Caption = "移除图层";
            this.btnZoomToLayer.Caption = "缩放至图层";
            this.btnLoadAdd.Caption = "添加数据";
            this.barButtonItem1.Caption = "导出";
            this.cbxMapLinkage.Caption = "图框联动";
            this.cbxAutoAddChPt.Caption = "自动添加检查点";
            this.editScaleRatio.Caption = "缩放比例：";
            this.comboxCurrentSheetNum.Caption = "当前图幅：";
            this.btnStopPlaneCollect.Caption = "采集：";
            this.barEditItem1.Caption = "采集方式：";
            this.barHeaderItem1.Caption = "点数：";
            this.txtPointCount.Caption = "0";
            this.barHeaderItem2.Caption = "粗差数：";
            this.txtGrossErrorCount.Caption = "0";
            this.barHeaderItem3.Caption = "允许中误差：";
            this.txtAllowMeanSquareError.Caption = "";
            this.barHeaderItem4.Caption = "中误差：";
            this.txtMeanSquareError.Caption = "";
            this.barHeaderItem5.Caption = "粗差率：";
            this.txtGrossErrorRate.Caption = "";
            this.barHeaderItem6.Caption = "得分：";
            this.txtScore.Caption = "";
            this.barEditItem1.Edit = this.repositoryItemImageComboBox1;
            this.btnStopPlaneCollect.Edit = this.repositoryItemImageComboBox2;
            this.editScaleRatio.Edit = this.repositoryItemTextEdit1;
            this.editScaleRatio.EditValue = "1";
            this.comboxCurrentSheetNum.Edit = this.repositoryItemComboBox1;
            this.repositoryItemComboBox1.Items.AddRange(new object[] { "所有检查点" });
            this.comboxCurrentSheetNum.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btnRefreshSheet.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.cbxMapLinkage.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barEditItem1.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btnStopPlaneCollect.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btnSkipPlaneCollect.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // bar1：地图工具
            // 
            this.bar1.BarName = "地图工具";
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnOpenMxd), new DevExpress.XtraBars.LinkPersistInfo(this.btnAddFile),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnMoveView, true), new DevExpress.XtraBars.LinkPersistInfo(this.btnZoomIn),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnZoomOut), new DevExpress.XtraBars.LinkPersistInfo(this.btnFullView),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnIdentity), new DevExpress.XtraBars.LinkPersistInfo(this.btnMeasure),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItem1, true), new DevExpress.XtraBars.LinkPersistInfo(this.btnStopPlaneCollect),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSkipPlaneCollect), new DevExpress.XtraBars.LinkPersistInfo(this.editScaleRatio),
            new DevExpress.XtraBars.LinkPersistInfo(this.comboxCurrentSheetNum, true), new DevExpress.XtraBars.LinkPersistInfo(this.btnRefreshSheet),
            new DevExpress.XtraBars.LinkPersistInfo(this.cbxMapLinkage, true), new DevExpress.XtraBars.LinkPersistInfo(this.cbxAutoAddChPt),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem1, true)});
            // 
            // bar3：精度统计结果
            // 
            this.bar3.BarName = "精度统计";
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.bar3.StandaloneBarDockControl = this.standaloneBarDockControl2;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barHeaderItem1), new DevExpress.XtraBars.LinkPersistInfo(this.txtPointCount),
            new DevExpress.XtraBars.LinkPersistInfo(this.barHeaderItem2), new DevExpress.XtraBars.LinkPersistInfo(this.txtGrossErrorCount),
            new DevExpress.XtraBars.LinkPersistInfo(this.barHeaderItem3), new DevExpress.XtraBars.LinkPersistInfo(this.txtAllowMeanSquareError),
            new DevExpress.XtraBars.LinkPersistInfo(this.barHeaderItem4), new DevExpress.XtraBars.LinkPersistInfo(this.txtMeanSquareError),
            new DevExpress.XtraBars.LinkPersistInfo(this.barHeaderItem5), new DevExpress.XtraBars.LinkPersistInfo(this.txtGrossErrorRate),
            new DevExpress.XtraBars.LinkPersistInfo(this.barHeaderItem6), new DevExpress.XtraBars.LinkPersistInfo(this.txtScore)});
            // 
            // popMeLayer：图层右键菜单
            // 
            this.popMeLayer.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnLoadAdd), new DevExpress.XtraBars.LinkPersistInfo(this.btnZoomToLayer),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnRemoveLayer)});
            this.popMeLayer.Manager = this.barManager1;
            // 
            // accordionControl1：功能导航
            // 
            this.btnAddData.Text = "加载数据";
            this.btnImportPoint.Text = "导入检查点";
            this.btnCollect.Text = "开始采集";
            this.btnExportReport.Text = "导出报告";
            this.btnSetting.Text = "设置";
            this.accordionControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.accordionControl1.Elements.AddRange(new DevExpress.XtraBars.Navigation.AccordionControlElement[] {
            this.btnAddData, this.btnImportPoint, this.btnCollect, this.btnExportReport, this.btnSetting});
            this.accordionControl1.Width = 140;
            // 
            // 地图区：左侧图层树（xtraTabControl1），右侧地图（splitContainerControl2，第二幅地图在联动时创建）
            // 
            this.pageMap1.Text = "地图一";
            this.pageMap2.Text = "地图二";
            this.axTOCControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageMap1.Controls.Add(this.axTOCControl1);
            this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { this.pageMap1, this.pageMap2 });
            this.xtraTabControl1.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            this.axMapControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelCoordiante.Dock = System.Windows.Forms.DockStyle.Right;
            this.labDataIndex.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelControl1.Controls.Add(this.labelCoordiante);
            this.panelControl1.Controls.Add(this.labDataIndex);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Height = 24;
            this.splitContainerControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl2.Panel1.Controls.Add(this.axMapControl1);
            this.splitContainerControl2.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Panel1.Controls.Add(this.xtraTabControl1);
            this.splitContainerControl1.Panel2.Controls.Add(this.splitContainerControl2);
            this.splitContainerControl1.Panel2.Controls.Add(this.panelControl1);
            this.splitContainerControl1.SplitterPosition = 220;
            // 
            // dockPanel1：精度点表格及统计条
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.MainView = this.gridView;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.gridView });
            this.gridView.GridControl = this.gridControl1;
            this.gridView.OptionsView.ShowFooter = true;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.standaloneBarDockControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.standaloneBarDockControl2.Manager = this.barManager1;
            this.dockPanel1_Container.Controls.Add(this.gridControl1);
            this.dockPanel1_Container.Controls.Add(this.standaloneBarDockControl2);
            this.dockPanel1_Container.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockPanel1.Controls.Add(this.dockPanel1_Container);
            this.dockPanel1.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.dockPanel1.Text = "精度点";
            this.dockPanel1.Height = 260;
            this.dockPanel2.Controls.Add(this.dockPanel2_Container);
            this.dockPanel2.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            this.dockManager1.Form = this;
            this.dockManager1.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] { this.dockPanel1, this.dockPanel2 });
            // 
            // fluentDesignFormContainer1：主体区域
            // 
            this.fluentDesignFormContainer1.Controls.Add(this.splitContainerControl1);
            this.fluentDesignFormContainer1.Controls.Add(this.dockPanel1);
            this.fluentDesignFormContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fluentDesignFormControl1.Manager = this.barManager1;
            // 
            // FrmPrecision
            // 
            this.ClientSize = new System.Drawing.Size(1280, 800);
            this.Controls.Add(this.fluentDesignFormContainer1);
            this.Controls.Add(this.accordionControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Controls.Add(this.fluentDesignFormControl1);
            this.FluentDesignFormControl = this.fluentDesignFormControl1;
            this.KeyPreview = true;
            this.NavigationControl = this.accordionControl1;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "精度统计";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
