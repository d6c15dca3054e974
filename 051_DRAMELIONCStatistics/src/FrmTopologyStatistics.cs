/*
 * Builds a per-dataset topology error report for the current task and shows it in a grid that can
 * be exported to an .xls file. GetToPuRules finds the rules under the topology category of the
 * current scheme, and GetToPuCount sums their Fault results for each check object. GetGeoCount
 * counts the filtered features of a fixed list of feature classes in that object's data, and
 * Calculation turns both counts into a percentage. AppInfo.CurTaskId and AppInfo.CurSchemeId are
 * read as shared state on every run. All values reach the grid as strings, with "-1" marking a
 * count that could not be obtained.
 */
using DevExpress.XtraEditors;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.GeoData;
using DRAMELIO.Frame.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DRAMELIO.NC.Statistics
{
    /// <summary>
    /// The grid columns bind to CalculationResult by property name through each column's FieldName,
    /// so renaming a property empties its column.
    /// </summary>
    public class FrmTopologyStatistics : XtraForm
    {
        /// <summary>
        /// InitializeComponent must run first, because BindPic and BinEvent touch btnStart and
        /// btnExport, which it creates.
        /// </summary>
        public FrmTopologyStatistics()
        {
            InitializeComponent();
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);

            BindPic();
            BinEvent();
            // Runs the statistics before the constructor returns, so a slow data source delays the
            // form's construction.
            Init();
        }

        #region 成员变量

        /// <summary>
        /// 规则类别
        /// </summary>
        public string RuleCategory { get; set; } = "几何拓扑";

        /// <summary>
        /// 需要统计的字段名称
        /// </summary>
        public List<string> FeatureNames { get; set; } = new List<string>() { "ARCA", "BERA4", "BERA5", "BERA6", "CPDA", "ENTA", "FCTA", "LCPA", "PHSA", "PRKA", "PRKL", "RLGA", "RSDA", "SFCA", "SFCL", "SPTA" };

        /// <summary>
        /// 字符串SQL
        /// </summary>
        public string SqlStr { get; set; } = "((TAG <> '' and TAG is not NULL) or (NCC <> '' and NCC is not NULL)) AND DLBM NOT LIKE '01%'";

        /// <summary>
        /// 整型SQL
        /// </summary>
        public string SqlInt { get; set; } = "((TAG is not NULL) or (NCC <> '' and NCC is not NULL)) AND DLBM NOT LIKE '01%'";

        #endregion 成员变量

        #region 窗体初始化

        /// <summary>
        /// 绑定界面中按钮的图片
        /// </summary>
        private void BindPic()
        {
            btnExport.ImageOptions.SvgImage = global::DRAMELIO.NC.Statistics.Properties.Resources.错误拓扑统计_导出Excel;
            btnStart.ImageOptions.SvgImage = global::DRAMELIO.NC.Statistics.Properties.Resources.错误拓扑统计_开始计算;
        }

        /// <summary>
        /// 绑定界面中按钮事件
        /// </summary>
        private void BinEvent()
        {
            btnStart.ItemClick += BtnStart_ItemClick;
            btnExport.ItemClick += BtnExport_ItemClick;
        }

        /// <summary>
        /// 窗体初始化
        /// </summary>
        private void Init()
        {
            // Calculation returns false when there is no current task, no check objects or an
            // exception; in those cases the form is not shown here.
            bool result = Calculation();
            if (result)
            {
                Show();
            }
        }

        #endregion 窗体初始化

        #region 按钮事件

        /// <summary>
        /// 开始计算
        /// </summary>
        private void BtnStart_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Calculation catches its own exceptions and returns false, so this catch covers
                // only what escapes it; the returned value is not used here.
                Calculation();
            }
            catch (Exception ex)
            {
                LogHelper.Error("拓扑错误统计：开始计算异常。", ex);
                XtraMessageBoxEx.ShowError("计算异常", ex);
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        private void BtnExport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Export is refused when the grid holds no rows, for example after a run that
                // found no check objects.
                if (gridView1.RowCount < 1)
                {
                    XtraMessageBoxEx.Show("拓扑统计结果为空!");
                    return;
                }

                // When no task is found the file name gets no task-name prefix, only the fixed
                // title and the timestamp.
                CheckTask checkTask = new TaskManager().GetById(AppInfo.CurTaskId ?? "");
                string temp = null == checkTask ? "" : checkTask.Name + "_";

                SaveFileDialog saveFileDialog = new SaveFileDialog()
                {
                    Title = "导出拓扑统计结果",
                    Filter = "Microsoft Excel|*.xls",
                    FileName = temp + "拓扑错误统计_" + DateTime.Now.ToString6s_Number()
                };
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // Writes the grid's current contents, not a fresh calculation, to the chosen path.
                gridControl1.ExportToXls(saveFileDialog.FileName);
                if (XtraMessageBoxEx.ShowQuestion("拓扑统计结果导出成功，是否打开？"))
                {
                    // Opens the exported file with the program the shell associates with .xls.
                    System.Diagnostics.Process.Start(saveFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("拓扑错误统计：导出异常。", ex);
                XtraMessageBoxEx.ShowError("导出异常", ex);
            }
        }

        #endregion 按钮事件

        #region 统计算法

        /// <summary>
        /// 统计算法（未统计几何要素是否属于闭合多边形）
        /// </summary>
        public bool Calculation()
        {
            try
            {
                // Every later query filters on this id, so an empty one stops the run before any
                // data is read.
                if (string.IsNullOrWhiteSpace(AppInfo.CurTaskId))
                {
                    XtraMessageBoxEx.Show("未找到当前任务！");
                    return false;
                }

                List<CheckObject> checkObjects = new DataManager().GetList(v => AppInfo.CurTaskId.Equals(v.TaskId));

                List<CalculationResult> results = new List<CalculationResult>();
                // Binding the empty list clears rows left from an earlier run before returning
                // false.
                if (null == checkObjects || checkObjects.Count < 1)
                {
                    gridControl1.DataSource = results;
                    XtraMessageBoxEx.Show("未找到检查数据！");
                    return false;
                }

                // 获取当前拓扑规则列表
                List<CheckRule> topoRules = GetToPuRules(AppInfo.CurSchemeId);

                foreach (CheckObject checkObject in checkObjects)
                {
                    CalculationResult temp = new CalculationResult()
                    {
                        DataName = checkObject.Name
                    };
                    // GetToPuCount also returns -1 for an empty rule list, so the topology column
                    // ends up as "-1" in this case as well.
                    if (topoRules.Count < 1)
                    {
                        temp.ToPuCount = "-1";
                        temp.GeoCount = "-1";
                        temp.Scale = "-1";
                    }

                    // The count is -1 when there are no rules, when the object has a blank Id, or
                    // when any rule has no result record for this object.
                    int topoCount = GetToPuCount(topoRules, checkObject);
                    temp.ToPuCount = topoCount.ToString();

                    // 未统计几何要素是否属于闭合多边形
                    int geoCount = GetGeoCount(checkObject);
                    temp.GeoCount = geoCount.ToString();

                    // 计算比例
                    if (geoCount < 1 || topoCount < 0)
                    {
                        temp.Scale = (geoCount >= 0 && topoCount >= 0) ? "0" : "-1";
                        results.Add(temp);
                        continue;
                    }
                    // The cast avoids integer division; for example topo 3 and geo 120 give
                    // 3/120*100 = 2.5, shown as "2.50%".
                    temp.Scale = ((double)topoCount / geoCount * 100).ToString("f2") + "%";
                    results.Add(temp);
                }
                // Replaces any earlier data source, so each run shows only this run's rows.
                gridControl1.DataSource = results;
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error("拓扑错误统计：统计计算异常", ex);
                XtraMessageBoxEx.ShowError("统计计算异常", ex);
                return false;
            }
        }

        /// <summary>
        /// 获取拓扑错误数量
        /// </summary>
        private int GetToPuCount(List<CheckRule> toPuRules, CheckObject data)
        {
            if (null == toPuRules || toPuRules.Count < 1)
            {
                return -1;
            }
            if (null == data || string.IsNullOrWhiteSpace(data.Id))
            {
                return -1;
            }
            int count = 0;
            foreach (CheckRule temp in toPuRules)
            {
                // Counts every Warning, Success or Fault record for this task, rule and object;
                // zero means the rule produced nothing for the object, and the first such rule
                // aborts the sum with -1 after one message.
                int recordCount = new ResultManager().Count(v => AppInfo.CurTaskId.Equals(v.TaskId) && (EnumResultType.Warning == v.ResultType || EnumResultType.Success == v.ResultType || EnumResultType.Fault == v.ResultType) && temp.Id.Equals(v.RuleId) && data.Id.Equals(v.ObjectId));
                if (0 == recordCount)
                {
                    XtraMessageBoxEx.Show("规则：" + temp.Name + "，检查数据：" + data.Name + "，检查记录未找到！");
                    return -1;
                }

                // Only Fault records add to the total; for example a rule with 2 faults and a rule
                // with only Success records give 2.
                int num = new ResultManager().Count(v => AppInfo.CurTaskId.Equals(v.TaskId) && EnumResultType.Fault == v.ResultType && temp.Id.Equals(v.RuleId) && data.Id.Equals(v.ObjectId));
                count += num;
            }
            return count;
        }

        /// <summary>
        /// 获取拓扑规则
        /// </summary>
        private List<CheckRule> GetToPuRules(string schemeId)
        {
            // The empty list makes Calculation and GetToPuCount treat the topology count as
            // unavailable (-1).
            if (string.IsNullOrWhiteSpace(schemeId))
            {
                XtraMessageBoxEx.Show("未找到当前检查方案！");
                return new List<CheckRule>();
            }
            // 获取当前方案的规则列表
            List<CheckRule> allRules = new ServerRuleManager().GetList(v => schemeId.Equals(v.SchemeId));
            List<CheckRule> checkRulesToPu = new List<CheckRule>();
            CheckRule topuRule = null;

            //当前规则类型：属性
            List<CheckRule> properties = new ServerRuleManager().GetList(v => schemeId.Equals(v.SchemeId) && !v.IsRule);

            // When several category names contain RuleCategory, the last one in list order wins
            // because each match overwrites topuRule.
            foreach (CheckRule temp in properties)
            {
                if (string.IsNullOrWhiteSpace(temp.Name) || !temp.Name.Contains(RuleCategory))
                {
                    continue;
                }
                topuRule = temp;
            }

            if (null == topuRule)
            {
                XtraMessageBoxEx.ShowError("未找到包括【" + RuleCategory + "】的规则类别，无法完成统计！", true);
                return new List<CheckRule>();
            }

            //遍历查找上级为拓扑类别的规则
            allRules.ForEach(v =>
            {
                if (topuRule.Id.Equals(v.Pid))
                {
                    checkRulesToPu.Add(v);
                }
            });

            // The list is never null here; when it is empty, the error is shown and the empty list
            // is still returned.
            if (null == checkRulesToPu || checkRulesToPu.Count < 1)
            {
                XtraMessageBoxEx.ShowError("未找到包括【" + RuleCategory + "】的规则类别，无法完成统计！", true);
            }
            return checkRulesToPu;
        }

        /// <summary>
        /// 统计几何要素总数
        /// </summary>
        private int GetGeoCount(CheckObject checkObject)
        {
            try
            {
                // Returns 0, not -1, so Calculation shows a Scale of "0" when the topology count
                // is valid.
                if (null == checkObject)
                {
                    XtraMessageBoxEx.Show("检查数据为null");
                    return 0;
                }
                if (null == FeatureNames || FeatureNames.Count < 1)
                {
                    XtraMessageBoxEx.Show("统计要素类为空");
                    return 0;
                }
                // By default the path must be an existing file; the next line replaces this with a
                // directory check when the extension is exactly ".gdb" (case-sensitive), for
                // example an existing folder named data.gdb.
                bool hasDataSource = !string.IsNullOrWhiteSpace(checkObject.Path) && File.Exists(checkObject.Path);
                hasDataSource = !string.IsNullOrWhiteSpace(checkObject.Path) && Path.GetExtension(checkObject.Path).Equals(".gdb") ? Directory.Exists(checkObject.Path) : hasDataSource;
                if (!hasDataSource)
                {
                    XtraMessageBoxEx.Show("检查数据：" + checkObject.Name + "，数据路径" + checkObject.Path + "，未找到或检查数据格式错误");
                    return 0;
                }
                int sum = 0;

                //数据中的全部数据集名称
                List<string> featureAll = QueryData.GetDataNames(checkObject.Path, esriDatasetType.esriDTAny);

                //保留存在且成功的要素
                List<IFeatureClass> featureClasses = new List<IFeatureClass>();

                //要素出错
                List<string> defectFeatureClasses = new List<string>();

                // 遍历要素类型，打开要素类
                FeatureNames.ForEach(v =>
                {
                    try
                    {
                        if (featureAll.Contains(v))
                        {
                            var featureClass = OpenData.OpenFeatureClass(checkObject.Path + "\\" + v);
                            if (null != featureClass)
                            {
                                featureClasses.Add(featureClass);
                            }
                            else
                            {
                                defectFeatureClasses.Add(v);
                            }
                        }
                        else
                        {
                            defectFeatureClasses.Add(v);
                        }
                    }
                    catch (Exception ex)
                    {
                        defectFeatureClasses.Add(v);
                        LogHelper.Error("拓扑错误统计：要素" + v + "打开异常", ex);
                    }
                });

                // 遍历要素类型，获取要素总数
                foreach (var featureClass in featureClasses)
                {
                    string sql = "";
                    // FindField returns -1 when the field is absent, in which case sql stays empty
                    // and no filter is chosen here.
                    int ind = featureClass.FindField("Tag");
                    //如果不存在tag字段，则以默认
                    if (ind > -1)
                    {
                        IField field = featureClass.Fields.get_Field(ind);
                        // Numeric Tag fields get SqlInt, which drops the empty-string test on TAG;
                        // string fields get SqlStr; any other field type leaves sql empty.
                        if (esriFieldType.esriFieldTypeInteger == field.Type || esriFieldType.esriFieldTypeSmallInteger == field.Type || esriFieldType.esriFieldTypeDouble == field.Type)
                        {
                            sql = SqlInt;
                        }
                        else if (esriFieldType.esriFieldTypeString == field.Type)
                        {
                            sql = SqlStr;
                        }
                    }

                    // 空间数据
                    IList<IFeature> features = QueryData.GetFeatures(featureClass, sql);
                    // A class with no matching features adds nothing to the sum.
                    if (null == features || features.Count < 1)
                    {
                        continue;
                    }
                    sum += features.Count;
                }
                return sum;
            }
            catch (Exception ex)
            {
                // Returning -1 makes Calculation show "-1" for both the feature count and the
                // Scale.
                LogHelper.Error("拓扑错误统计：几何要素统计异常", ex);
                XtraMessageBoxEx.ShowError("几何要素统计异常", ex);
                return -1;
            }
        }

        #endregion 统计算法

        #region 界面布局

        /// <summary>
        /// Designer container holding components that Dispose releases together.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.btnStart = new DevExpress.XtraBars.BarButtonItem();
            this.btnExport = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colDataName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colToPuCount = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colGeoCount = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colScale = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnStart,
            this.btnExport});
            this.barManager1.MaxItemId = 2;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnStart),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnExport)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Tools";
            // 
            // btnStart
            // 
            this.btnStart.Caption = "计算";
            this.btnStart.Id = 0;
            this.btnStart.Name = "btnStart";
            this.btnStart.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // btnExport
            // 
            this.btnExport.Caption = "导出";
            this.btnExport.Id = 1;
            this.btnExport.Name = "btnExport";
            this.btnExport.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlTop.Size = new System.Drawing.Size(753, 31);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 425);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlBottom.Size = new System.Drawing.Size(753, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 31);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 394);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(753, 31);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 394);
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridControl1.Location = new System.Drawing.Point(0, 31);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gridControl1.MenuManager = this.barManager1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(753, 394);
            this.gridControl1.TabIndex = 4;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colDataName,
            this.colToPuCount,
            this.colGeoCount,
            this.colScale});
            this.gridView1.DetailHeight = 272;
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // colDataName
            // 
            this.colDataName.Caption = "检查数据";
            this.colDataName.FieldName = "DataName";
            this.colDataName.MinWidth = 22;
            this.colDataName.Name = "colDataName";
            this.colDataName.OptionsColumn.AllowEdit = false;
            this.colDataName.Visible = true;
            this.colDataName.VisibleIndex = 0;
            this.colDataName.Width = 82;
            // 
            // colToPuCount
            // 
            this.colToPuCount.AppearanceCell.Options.UseTextOptions = true;
            this.colToPuCount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colToPuCount.AppearanceHeader.Options.UseTextOptions = true;
            this.colToPuCount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colToPuCount.Caption = "拓扑错误总数";
            this.colToPuCount.FieldName = "ToPuCount";
            this.colToPuCount.MinWidth = 22;
            this.colToPuCount.Name = "colToPuCount";
            this.colToPuCount.OptionsColumn.AllowEdit = false;
            this.colToPuCount.Visible = true;
            this.colToPuCount.VisibleIndex = 1;
            this.colToPuCount.Width = 82;
            // 
            // colGeoCount
            // 
            this.colGeoCount.AppearanceCell.Options.UseTextOptions = true;
            this.colGeoCount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colGeoCount.AppearanceHeader.Options.UseTextOptions = true;
            this.colGeoCount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colGeoCount.Caption = "几何要素总数";
            this.colGeoCount.FieldName = "GeoCount";
            this.colGeoCount.MinWidth = 22;
            this.colGeoCount.Name = "colGeoCount";
            this.colGeoCount.OptionsColumn.AllowEdit = false;
            this.colGeoCount.Visible = true;
            this.colGeoCount.VisibleIndex = 2;
            this.colGeoCount.Width = 82;
            // 
            // colScale
            // 
            this.colScale.AppearanceCell.Options.UseTextOptions = true;
            this.colScale.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colScale.AppearanceHeader.Options.UseTextOptions = true;
            this.colScale.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colScale.Caption = "比例";
            this.colScale.FieldName = "Scale";
            this.colScale.MinWidth = 22;
            this.colScale.Name = "colScale";
            this.colScale.OptionsColumn.AllowEdit = false;
            this.colScale.Visible = true;
            this.colScale.VisibleIndex = 3;
            this.colScale.Width = 82;
            // 
            // FrmTopologyStatistics
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(753, 425);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "FrmTopologyStatistics";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "拓扑错误统计";
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem btnStart;
        private DevExpress.XtraBars.BarButtonItem btnExport;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        /// <summary>
        /// Target of the DataSource set by Calculation and the source read by the export.
        /// </summary>
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn colDataName;
        private DevExpress.XtraGrid.Columns.GridColumn colToPuCount;
        private DevExpress.XtraGrid.Columns.GridColumn colGeoCount;
        private DevExpress.XtraGrid.Columns.GridColumn colScale;

        #endregion 界面布局
    }

    /// <summary>
    /// One grid row per check object; string properties let a row hold counts, the "-1" marker and
    /// a formatted percentage.
    /// </summary>
    public class CalculationResult
    {
        public string DataName { get; set; }
        /// <summary>
        /// The summed Fault count, or "-1" when the rules or their result records are unavailable.
        /// </summary>
        public string ToPuCount { get; set; }
        public string GeoCount { get; set; }
        /// <summary>
        /// Either "-1", "0" or a percentage with two decimals followed by "%".
        /// </summary>
        public string Scale { get; set; }
    }
}
