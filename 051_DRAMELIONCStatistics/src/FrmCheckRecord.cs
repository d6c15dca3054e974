/*
 * Builds a combined table of feature check records from two sources and shows it in the grid. The
 * first source is fault-area records read from the .mdb and .gdb files in a folder the user picks.
 * The second is error results of topology rules in the current scheme. Clicking the calculate
 * button validates the folder and the CODENAME.csv and PCS.prj config files, configures
 * DataEvaluater, and reads the fault areas. It then gathers topology results through
 * GetToPuCheckResult, GetToPuRules and GetErrorResults, and merges both sources in
 * ConvertCheckRecords. Exporting only works after a calculation has filled the grid.
 */
using DevExpress.XtraEditors.Controls;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Data;
using DRAMELIO.Frame.GeoData;
using DRAMELIO.Frame.UI;
using DRAMELIO.NC.Evaluate;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DRAMELIO.NC.Statistics
{
    public partial class FrmCheckRecord : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// 拓扑规则的所属组别（可自定义）
        /// </summary>
        public string RuleCategory { get; set; } = "几何拓扑";
        /// <summary>
        /// 拓扑规则的名称集合（可自定义）
        /// </summary>
        public List<string> RuleNames { get; set; } = new List<string>() { "面裂隙", "面重叠", "监测面打折", "监测极小面", "国情最小宽度" };
        /// <summary>
        /// 分页查询每一页的检查结果数量（分页获取检查结果），内存不够时可设置小一点
        /// </summary>
        public int PageSize { get; set; } = 2500;

        /// <summary>
        /// Controls created and laid out by InitializeComponent. Each grid column binds by
        /// FieldName to a CheckRecord property; note that colCheckeName binds to "CheckName".
        /// </summary>
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarEditItem btnEdErrFolder;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private DevExpress.XtraBars.BarButtonItem btnStartCal;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraBars.BarButtonItem btnExport;
        private DevExpress.XtraGrid.Columns.GridColumn colIndex;
        private DevExpress.XtraGrid.Columns.GridColumn colProvinceName;
        private DevExpress.XtraGrid.Columns.GridColumn colProvinceCode;
        private DevExpress.XtraGrid.Columns.GridColumn colErrorCategory;
        private DevExpress.XtraGrid.Columns.GridColumn colCenterCoordinate;
        private DevExpress.XtraGrid.Columns.GridColumn colErrorArea;
        private DevExpress.XtraGrid.Columns.GridColumn colTreatment;
        private DevExpress.XtraGrid.Columns.GridColumn colCheckeName;
        private DevExpress.XtraGrid.Columns.GridColumn colCheckDate;
        private DevExpress.XtraGrid.Columns.GridColumn colHandleName;
        private DevExpress.XtraGrid.Columns.GridColumn colHandleDate;
        private DevExpress.XtraGrid.Columns.GridColumn colRemark;

        /// <summary>
        /// InitializeComponent must run before BindEvent, because the handlers attach to the
        /// button-edit repository item and bar buttons that InitializeComponent creates.
        /// </summary>
        public FrmCheckRecord()
        {
            this.InitializeComponent();

            this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);

            BindEvent();
        }

        /// <summary>
        /// Handlers are attached here rather than in the designer file; each call adds another
        /// subscription, so this must run only once per form.
        /// </summary>
        private void BindEvent()
        {
            this.repositoryItemButtonEdit1.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.RepositoryItemButtonEdit1_ButtonClick);
            this.btnStartCal.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnStartCal_ItemClick);
            this.btnExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnExport_ItemClick);
        }
        /// <summary>
        /// The chosen path is stored in btnEdErrFolder.EditValue, which BtnStartCal_ItemClick later
        /// reads. Cancelling the dialog keeps the previous value.
        /// </summary>
        private void RepositoryItemButtonEdit1_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            try
            {
                FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
                if (folderBrowser.ShowDialog() != DialogResult.OK) return;

                btnEdErrFolder.EditValue = folderBrowser.SelectedPath;
            }
            catch (Exception ex)
            {
                LogHelper.Error("图斑要素检查：错漏数据文件夹异常", ex, "Error");
                XtraMessageBoxEx.ShowError("错漏数据文件夹选择异常", ex);
            }
        }
        /// <summary>
        /// Runs the whole calculation: validate inputs, read fault areas, load topology results,
        /// merge them, bind the result to the grid. Any exception is logged and shown instead of
        /// propagating.
        /// </summary>
        private void BtnStartCal_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                LogHelper.Info("开始进行图斑要素检查......", "Info");

                //验证数据准备
                string dataFilesNotExistes = Directory.Exists(this.btnEdErrFolder.EditValue?.ToString() ?? "") ? "" : $"错漏数据文件夹路径：{this.btnEdErrFolder.EditValue}，\n";
                // Each check yields an empty string when the file exists, or a message fragment
                // otherwise. If the folder and PCS.prj are both missing, the two fragments are
                // joined into one error message.
                string configFilesNotExistes = File.Exists($"{AppInfo.ConfigDir}CODENAME.csv") ? "" : "行政区编码映射表：" + AppInfo.ConfigDir + "CODENAME.csv，\n";
                string pcsFileNotExistes = File.Exists($"{AppInfo.ConfigDir}PCS.prj") ? "" : "投影文件：" + AppInfo.ConfigDir + "PCS.prj，\n";

                IEnumerable<FaultAreaRecord> faultAreaRecords = new List<FaultAreaRecord>();
                // This is true when any of the three fragments is non-empty, so the calculation
                // stops unless all three inputs exist.
                if (!(string.IsNullOrWhiteSpace(dataFilesNotExistes) && string.IsNullOrWhiteSpace(configFilesNotExistes)) || !string.IsNullOrWhiteSpace(pcsFileNotExistes))
                {
                    XtraMessageBoxEx.ShowError((dataFilesNotExistes + configFilesNotExistes + pcsFileNotExistes) + "不存在, 无法完成[错漏数据]图斑要素统计，计算停止？", true);
                    return;
                }

                //错漏数据gdb或mdb文件
                List<string> gdbNames = Frame.Utility.Helper.FileHelper.GetFiles(this.btnEdErrFolder.EditValue?.ToString() ?? "", "*.gdb");
                // GetFiles results are null-guarded. The .gdb paths are appended after the .mdb
                // paths, so mdb files come first in the list handed to FaultAreaRecord.Read.
                gdbNames = gdbNames == null || gdbNames.Count < 1 ? new List<string>() : gdbNames;
                List<string> mdbNames = Frame.Utility.Helper.FileHelper.GetFiles(this.btnEdErrFolder.EditValue?.ToString() ?? "", "*.mdb");
                mdbNames = mdbNames ?? new List<string>();
                mdbNames.AddRange(gdbNames);

                //错漏数据图斑要素记录统计
                DataEvaluater.SetLogger(str => LogHelper.Info(str, "Info"));
                // These static DataEvaluater settings are applied before FaultAreaRecord.Read is
                // called, using the same config files validated above.
                DataEvaluater.SetDataNameCodeMappingFile($"{AppInfo.ConfigDir}CODENAME.csv");
                DataEvaluater.SetProjectSRSFile($"{AppInfo.ConfigDir}PCS.prj");
                FaultAreaRecord.Read(mdbNames);
                // Read does not return the records; they are taken afterwards from the static
                // FaultAreaRecords property.
                faultAreaRecords = FaultAreaRecord.FaultAreaRecords;

                //检查记录图斑要素统计
                List<CheckResult> checkResults = GetToPuCheckResult(AppInfo.CurSchemeId);
                // The CSV columns are addressed later as col0, col1 and col2 in
                // ConvertCheckRecords, which maps object names to region codes and names.
                DataTable csvData = Frame.Utility.Helper.CsvHelper.ReadCsv($"{AppInfo.ConfigDir}CODENAME.csv", true);

                // The grid's data source is replaced on every run, so earlier results are
                // discarded rather than appended.
                List<CheckRecord> checkRecords = ConvertCheckRecords(faultAreaRecords, checkResults, csvData);
                this.gridControl1.DataSource = checkRecords;
                this.gridControl1.RefreshDataSource();
                XtraMessageBoxEx.Show($"图斑要素记录统计完成！");
            }
            catch (Exception ex)
            {
                LogHelper.Error("图斑要素检查：开始计算异常", ex, "Error");
                XtraMessageBoxEx.ShowError("图斑要素检查统计异常", ex);
            }
        }
        /// <summary>
        /// Exports whatever the grid currently shows. An empty grid (RowCount &lt; 1) is reported,
        /// and nothing is written.
        /// </summary>
        private void BtnExport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                if (gridView1.RowCount < 1)
                {
                    XtraMessageBoxEx.Show("图斑要素检查统计结果为空!");
                    return;
                }

                // The default file name gets a timestamp from the ToString6s_Number extension, so
                // repeated exports suggest distinct names.
                SaveFileDialog saveDialog = new SaveFileDialog
                {
                    Title = "图斑要素检查统计结果",
                    Filter = "Microsoft Excel|*.xls",
                    FileName = "图斑要素检查记录表_" + DateTime.Now.ToString6s_Number()
                };
                if (saveDialog.ShowDialog() != DialogResult.OK) return;

                this.gridControl1.ExportToXls(saveDialog.FileName);
                if (!XtraMessageBoxEx.ShowQuestion("图斑要素检查统计结果导出成功，是否打开？")) return;

                // Opens the exported file with the shell's associated application, and only if the
                // user confirms.
                Process.Start(saveDialog.FileName);
            }
            catch (Exception ex)
            {
                LogHelper.Error("图斑要素检查：导出异常", ex, "Error");
                XtraMessageBoxEx.ShowError("图斑要素检查统计结果导出异常", ex);
            }
        }

        /// <summary>
        /// Produces one list with continuous numbering. Fault areas come first; topology results
        /// follow only if their object maps to a region already seen among the fault areas. For
        /// example, 3 fault areas get Index 1–3, and two accepted topology results get 4 and 5.
        /// </summary>
        private List<CheckRecord> ConvertCheckRecords(IEnumerable<FaultAreaRecord> faultAreaRecords, List<CheckResult> checkResults, DataTable csvData)
        {
            List<CheckRecord> checkRecords = new List<CheckRecord>();
            List<string> stage010TaskRegionCodes = new List<string>();
            int recordIndex = 0;
            //从错漏数据获取图斑要素记录
            if (faultAreaRecords != null)
            {
                foreach (FaultAreaRecord front in faultAreaRecords)
                {
                    foreach (var faultArea in front.FaultAreas)
                    {
                        // Every fault area's region code is collected, duplicates included. This
                        // list is the whitelist applied to topology results below.
                        stage010TaskRegionCodes.Add(faultArea.TaskRegionCode);
                        var checkRecord = new CheckRecord
                        {
                            Index = recordIndex + 1,      //序号	对应图斑要素序号
                            ErrorCategory = faultArea.Tag,//问题类型	错漏数据库中错漏类型：错误、遗漏
                            ProvinceName = faultArea.TaskRegionName,//县级行政区名称	对应的区域名称（县或省级名称）
                            ProvinceCode = faultArea.TaskRegionCode,//县级行政区编号	对应区域编码（县或省级编码）
                            ErrorArea = faultArea.Area,    //错漏图斑面积	错漏数据库中错漏面积，要求为投影到等面积椭球上的结果
                            CenterCoordinate =
                            $"{ faultArea.CenterX.ToString("0.000000") }，{ faultArea.CenterY.ToString("0.000000") }" //几何要素几何中心位置坐标	投影到2000中央子午线3度带的横坐标和纵坐标值（米）
                        };
                        checkRecords.Add(checkRecord);
                        recordIndex++;
                    }
                }
            }
            // Keeps the fault-area count so the final log line can report how many topology
            // records were added (recordIndex minus this value).
            var erroecount = recordIndex;
            LogHelper.Info($"图斑要素检查记录统计：[错漏数据]图斑要素记录统计完成，共[{recordIndex}]条记录", "Info");

            //从检查记录的拓扑检查数据获取图斑要素记录
            if (checkResults == null || checkResults.Count < 1) return checkRecords;
            foreach (var checkResult in checkResults)
            {
                if (string.IsNullOrWhiteSpace(checkResult.ObjectName)) continue;

                // Single quotes are doubled to escape them in the DataTable.Select filter, so a'b
                // becomes 'a''b'. A null table yields null rows, and the result is skipped.
                DataRow[] rows = csvData == null ? null : csvData.Select($"col0 = '{checkResult.ObjectName.Replace("'", "''")}'");
                if (rows == null || rows.Length < 1) { continue; }
                // Only the first matching CSV row is used. Results whose col1 code did not appear
                // among the fault areas are dropped.
                if (!stage010TaskRegionCodes.Contains(rows[0]["col1"]?.ToString() ?? "")) { continue; }

                // ErrorArea and Treatment are not set for topology records. The rule name fills
                // ErrorCategory, and ProvinceName is overwritten just below with the CSV name in
                // col2.
                var checkRecord = new CheckRecord
                {
                    Index = recordIndex + 1,            //序号	对应图斑要素序号
                    ErrorCategory = checkResult.RuleName,//问题类型	错漏数据库中错漏类型：错误、遗漏
                    ProvinceName = checkResult.ObjectName,//县级行政区名称	对应的区域名称（县或省级名称）
                    CenterCoordinate = checkResult.Entity == null ? "" : GeometryCenter(checkResult.Entity.ToGeometry()), // 几何要素几何中心位置坐标	投影到2000中央子午线3度带的横坐标和纵坐标值（米）
                };
                checkRecord.ProvinceName = rows[0]["col2"]?.ToString() ?? "";
                checkRecord.ProvinceCode = rows[0]["col1"]?.ToString() ?? "";
                checkRecords.Add(checkRecord);
                recordIndex++;
            }

            LogHelper.Info($"图斑要素检查记录统计：[检查记录]图斑要素记录统计完成，共[{recordIndex - erroecount}]条记录", "Info");
            return checkRecords;
        }
        /// <summary>
        /// Returns an "X，Y" string with six decimals and a full-width comma, matching the
        /// fault-area format. For example, X=500123.4567891 gives 500123.456789. Null input gives
        /// an empty string.
        /// </summary>
        private string GeometryCenter(ESRI.ArcGIS.Geometry.IGeometry geometry)
        {
            if (geometry == null) return "";

            ESRI.ArcGIS.Geometry.IPoint centerPoint = new ESRI.ArcGIS.Geometry.PointClass();
            switch (geometry.GeometryType)
            {
                // A point is used as is. A polygon has its centroid written into the pre-created
                // PointClass by QueryCentroid. A multipoint uses its first point, or (0,0) if it
                // has none. Other types keep the newly created point unchanged.
                case ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint:
                    var point = geometry as ESRI.ArcGIS.Geometry.IPoint;
                    centerPoint = point;
                    break;
                case ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon:
                    var area = geometry as ESRI.ArcGIS.Geometry.IArea;
                    if (area == null) return "";
                    area.QueryCentroid(centerPoint);
                    if (centerPoint == null) return "";
                    break;
                case ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryMultipoint:
                    var multiPoint = geometry as ESRI.ArcGIS.Geometry.Multipoint;
                    centerPoint = multiPoint.PointCount >= 1 ? multiPoint.Point[0] : new ESRI.ArcGIS.Geometry.PointClass() { X = 0, Y = 0 };
                    break;
                default:
                    break;
            }
            centerPoint = centerPoint ?? new ESRI.ArcGIS.Geometry.PointClass() { X = 0, Y = 0 };

            //几何中心位置坐标	投影到2000中央子午线3度带的横坐标和纵坐标值（米）
            return $"{(decimal)centerPoint.X:0.000000}，{(decimal)centerPoint.Y:0.000000}";
        }
        /// <summary>
        /// Loads all schemes and all data objects once, then collects error results rule by rule.
        /// Each result is tagged with the object name and rule name that ConvertCheckRecords later
        /// relies on.
        /// </summary>
        private List<CheckResult> GetToPuCheckResult(string schemeId)
        {
            var toPuRules = GetToPuRules(schemeId);
            if (toPuRules == null || toPuRules.Count < 1) { return new List<CheckResult>(); }
            var schames = new DRAMELIO.Frame.Access.Manager.ServerSchemeManager().GetList();
            var checkObjects = new DRAMELIO.Frame.Access.Manager.DataManager().GetList();

            var checkResults = new List<CheckResult>();
            foreach (var tempRule in toPuRules)
            {
                CheckScheme scheme = schames.Find(v => v.Id == tempRule.SchemeId);
                // This counts every result of the rule regardless of type, and only decides
                // whether to skip the rule. GetErrorResults applies the error-type filter.
                int resultsCount = new DRAMELIO.Frame.Access.Manager.ResultManager().Count(v => tempRule.Id.Equals(v.RuleId));
                if (resultsCount < 1)
                {
                    LogHelper.Warn("图斑要素检查，方案：" + scheme.Name + "，规则：" + tempRule.Name + ",检查记录未找到", "Warn");
                    continue;
                }
                var errorResult = GetErrorResults(tempRule.Id);
                if (errorResult == null || errorResult.Count < 1) { continue; }
                errorResult.ForEach(
                    v => {
                        // An object id with no matching data object gets an empty ObjectName,
                        // which makes ConvertCheckRecords skip that result.
                        var obj = checkObjects.Find(o => o.Id == v.ObjectId);
                        v.ObjectName = obj == null ? "" : obj.Name;
                        v.RuleName = tempRule.Name;
                    }
                );
                checkResults.AddRange(errorResult);
            }

            return checkResults;
        }
        /// <summary>
        /// Fetches results of type 错漏 for one rule, page by page starting at page 1, until a page
        /// comes back null or empty. For example, 6000 results with PageSize 2500 give pages of
        /// 2500, 2500 and 1000, and the empty fourth page ends the loop.
        /// </summary>
        private List<CheckResult> GetErrorResults(string ruleId)
        {
            var results = new List<CheckResult>();
            if (string.IsNullOrWhiteSpace(ruleId)) return results;

            int count = new Frame.Access.Manager.ResultManager().Count(v => ruleId.Equals(v.RuleId) && v.ResultType == EnumResultType.错漏);

            //分页获取检查记录
            for (int i = 1; ; i++)
            {
                List<CheckResult> pageResults = new Frame.Access.Manager.ResultManager().GetPageList(v => ruleId.Equals(v.RuleId) && v.ResultType == EnumResultType.错漏, new PageModel { PageIndex = i, PageSize = PageSize });
                if (pageResults == null || pageResults.Count < 1) { break; }
                results.AddRange(pageResults);
            }

            return results;
        }
        /// <summary>
        /// Finds the current scheme's rules whose names contain any entry of RuleNames, using a
        /// substring match. A blank scheme id shows a warning and returns an empty list, so only
        /// fault-area records get produced.
        /// </summary>
        private List<CheckRule> GetToPuRules(string schameId)
        {
            List<CheckRule> checkRules = new List<CheckRule>();
            if (string.IsNullOrWhiteSpace(schameId))
            {
                XtraMessageBoxEx.ShowWarning($"未找当前方案，几何拓扑规则获取失败，无法完成[检查记录]图斑要素统计！");
                return new List<CheckRule>();
            }
            foreach (var ruleName in RuleNames)
            {
                if (string.IsNullOrWhiteSpace(ruleName)) { continue; }
                // A rule whose name contains more than one configured entry is added once for each
                // entry it matches.
                var rules = new DRAMELIO.Frame.Access.Manager.ServerRuleManager().GetList(v => v.Name.Contains(ruleName) && schameId.Equals(v.SchemeId));
                // A name with no matching rule shows a warning box but does not stop the search
                // for the remaining names.
                if (rules == null || rules.Count < 1) { XtraMessageBoxEx.ShowWarning($"当前方案未找规则名称包含【{ruleName}】的规则"); continue; }
                checkRules.AddRange(rules);
            }
            LogHelper.Info($"图斑要素检查，共找到{checkRules.Count}条几何拓扑规则", "Info");
            return checkRules;
        }
    }
}
