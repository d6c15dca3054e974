/*
 * Counts the features of selected layers in one or more file geodatabases, sums polygon areas and
 * writes the results into an Excel template. BtnOk_MouseClick checks the two paths chosen in the
 * editors and collects the .gdb folders. For each folder it calls StatisticsData, which copies the
 * database to a temp folder and fills a fixed 170-row DataTable from CreateEmptyTable, using the
 * filters from GetFilterInfos. Polygon area comes from ComputeGeoArea, which adds a geoArea field
 * and runs CalculateField; that method and its GpMessage handler share the two static fields, so
 * calls must not overlap. ExportToFile then writes one block per table into the template sheet,
 * adds overall totals and removes blank rows.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Frame.Base.Import;
using DRAMELIO.Frame.UI;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.GeoData;
using DevExpress.XtraSplashScreen;
using DRAMELIO.Frame.Tools;
using DRAMELIO.Frame.Base;
using DRAMELIO.Frame.Base.Log;
using Path = System.IO.Path;

namespace DRAMELIO.TS.Tools
{
    /// <summary>
    /// The paths live only in the two ButtonEdit values and each statistics pass builds its own
    /// DataTable. The two static fields exist only to link CalculateField with its GpMessage
    /// callback.
    /// </summary>
    public class UcFeatureStatistics : XtraUserControl
    {
        /// <summary>
        /// Message sink for the current CalculateField call, read by GpMessage. Because it is
        /// static, a later call from any instance replaces the sink of an earlier one.
        /// </summary>
        private static Action<string> _outMsgAction;
        /// <summary>
        /// Result of the most recent ToolExecuted event. GpMessage writes it and CalculateField
        /// checks it after Execute returns to decide whether the run succeeded.
        /// </summary>
        private static IGeoProcessorResult _gpResult;
        public UcFeatureStatistics()
        {
            // The handlers are attached only after InitializeComponent, because the buttons and
            // editors are created there and are null before it.
            InitializeComponent();
            btnEdInputData.ButtonClick += BtnEdInputData_ButtonClick;
            btnEdExportFolder.ButtonClick += BtnEdExportFolder_ButtonClick;
            // The export is bound to MouseClick rather than Click, so it runs on a mouse click and
            // not on keyboard activation of the button.
            btnOk.MouseClick += BtnOk_MouseClick;
        }

        /// <summary>
        /// 选择统计数据文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEdInputData_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Picks the folder to scan. The chosen path may itself be a .gdb folder, which
            // BtnOk_MouseClick then treats as the only database.
            var openFolderDialog = new OpenFolderDialog();
            if (openFolderDialog.ShowDialog() != DialogResult.OK) return;
            btnEdInputData.EditValue = openFolderDialog.SelectedPath;
        }

        /// <summary>
        /// 选择导出位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEdExportFolder_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Suggests a name derived from the input, e.g. an input ending in CityA.gdb gives
            // CityA_图斑汇总统计.xlsx. With no input the dialog opens without a name.
            var saveFileDialog = new SaveFileDialog { Filter = "Excel|*.xlsx;*.xls" };
            if (!string.IsNullOrWhiteSpace($"{btnEdInputData.EditValue}"))
            {
                saveFileDialog.FileName = Path.GetFileNameWithoutExtension($"{btnEdInputData.EditValue}") + "_图斑汇总统计.xlsx";
            }
            if (saveFileDialog.ShowDialog() != DialogResult.OK) return;
            btnEdExportFolder.EditValue = saveFileDialog.FileName;
        }

        private void BtnOk_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // String interpolation turns a null EditValue into an empty string, which fails
                // Directory.Exists and shows the error instead of throwing.
                if (!Directory.Exists($"{btnEdInputData.EditValue}"))
                {
                    XtraMessageBoxEx.ShowError($"统计数据文件夹：{btnEdInputData.EditValue}，不存在！");
                    return;
                }
                // Only the folder part of the export path must exist; the workbook file itself is
                // created or replaced by ExportToFile.
                if (!Directory.Exists(Path.GetDirectoryName($"{btnEdExportFolder.EditValue}")))
                {
                    XtraMessageBoxEx.ShowError("导出位置：" + Path.GetDirectoryName($"{btnEdExportFolder.EditValue}") + "，不存在！");
                    return;
                }
                // The wait form opens only after both checks pass. The finally block closes it
                // after success or failure, which includes after the user answers the open prompt.
                SplashScreenManager.ShowForm(typeof(FrmLoading));
                SplashScreenManager.Default.SetWaitFormCaption("正在统计数据，请稍候");
                SplashScreenManager.Default.SetWaitFormDescription("开始获取统计数据...");
                var databasePaths = new List<string>();
                // A path ending in .gdb, in any case, is one file geodatabase. Any other folder is
                // searched at every depth for subfolders named *.gdb.
                if ($"{btnEdInputData.EditValue}".EndsWith(".gdb", StringComparison.OrdinalIgnoreCase))
                {
                    databasePaths.Add($"{btnEdInputData.EditValue}");
                }
                else
                {
                    databasePaths = Directory.EnumerateDirectories($"{btnEdInputData.EditValue}", "*.gdb", SearchOption.AllDirectories).ToList();
                }
                SplashScreenManager.Default.SetWaitFormDescription($"开始统计数据（{databasePaths.Count}）要素...");
                List<DataTable> dataTables = new List<DataTable>();
                foreach (var path in databasePaths)
                {
                    SplashScreenManager.Default.SetWaitFormDescription("开始统计数据[" + Path.GetFileName(path) + "]的要素...");
                    DataTable dt = StatisticsData(path);
                    // A database whose folder has no files directly inside it comes back as null
                    // and is left out of the workbook.
                    if (dt == null) continue;
                    dataTables.Add(dt);
                }
                SplashScreenManager.Default.SetWaitFormDescription("数据要素统计完成，开始导出...");
                // Tables are exported in the order the directory enumeration returned them, each
                // becoming one block in the sheet.
                ExportToFile(dataTables, $"{btnEdExportFolder.EditValue}");
                if (!XtraMessageBoxEx.ShowQuestion("图斑汇总统计完成，是否打开？")) return;
                // The path is handed to the shell, which opens the workbook in the program
                // associated with its extension.
                Process.Start($"{btnEdExportFolder.EditValue}");
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowError("图斑汇总统计计算异常", ex);
            }
            finally
            {
                // Default is checked because the form was never shown when a path check returned
                // early.
                if (SplashScreenManager.Default != null)
                    SplashScreenManager.CloseForm(true);
            }
        }

        /// <summary>
        /// 统计数据
        /// </summary>
        /// <param name="databasePath">数据库位置</param>
        /// <returns></returns>
        private DataTable StatisticsData(string databasePath)
        {
            //     1、检查数据库中是否包含文件
            var de = Directory.EnumerateFiles(databasePath);
            // A folder with no files at its top level is not treated as a database and yields
            // null; files in subfolders are not counted by this check.
            if (de.Count() < 1)
                return null;

            //     4、读取图层数据区
            DataTable dt = CreateEmptyTable(Path.GetFileNameWithoutExtension(databasePath));
            // Each run copies the database into a fresh GUID-named folder under the temp directory
            // and works only on that copy. As a result, the geoArea field added below never
            // reaches the selected database.
            var tempWorkSpacePath = $@"{AppInfo.TempDataDir}\{Guid.NewGuid():N}\{Path.GetFileName(databasePath)}";
            if (!Directory.Exists(tempWorkSpacePath)) Directory.CreateDirectory(tempWorkSpacePath);
            CopyDirectory(databasePath, tempWorkSpacePath);
            databasePath = tempWorkSpacePath;
            #region 统计
            var featureClassNames = QueryData.GetFeatureOrRasterOrTableNames(databasePath);
            //       4.3、获取统计数据条件
            var filterInfos = GetFilterInfos();
            //       4.1、获取数据库中所有可统计要素
            List<string> featureClassNamesInGDB = new List<string>(); //统计图层名
            // featureClassNamesInGDB becomes the union of every filter's layer codes, such as
            // BZSSA, FLJGA and FLJGP. A layer outside that union is never counted.
            foreach (var fInfo in filterInfos.Values)
            {
                featureClassNamesInGDB.AddRange(fInfo.FeatureValues);
            }

            //       4.2、进行统计
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IWorkspace workspace = OpenData.OpenWorkspace(databasePath);
                comReleaser.ManageLifetime(workspace);
                IFeatureWorkspace featureWorkspace = (IFeatureWorkspace)workspace;
                comReleaser.ManageLifetime(featureWorkspace);
                // Grand totals across all layers. Polyline counts are added to polygonSum together
                // with polygon counts, and only polygons contribute area.
                int pointSum = 0;//统计点图层总数
                int polygonSum = 0;//统计面图层总数
                double areaSum = 0;//统计面目层总面积
                foreach (var featureClassName in featureClassNames)
                {
                    IFeatureClass featureClass;
                    try
                    {
                        featureClass = featureWorkspace.OpenFeatureClass(featureClassName);
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        // Standalone tables and rasters cannot be opened as feature classes.
                        continue;
                    }
                    // Only point, polyline and polygon classes are counted; multipoints and other
                    // shape types are skipped.
                    if (featureClass.ShapeType != esriGeometryType.esriGeometryPoint && featureClass.ShapeType != esriGeometryType.esriGeometryPolygon && featureClass.ShapeType != esriGeometryType.esriGeometryPolyline)
                        continue;
                    var isPoint = featureClass.ShapeType == esriGeometryType.esriGeometryPoint;
                    var count = 0;//每个图层的个数
                    double classAreaSum = 0;//每个图层的面积
                    //获取图层名称
                    var layerName = (featureClass as IDataset).Name.ToUpper();//获取图层名称
                    // The upper-cased dataset name must equal one of the codes exactly. For
                    // example, a class named fljga matches FLJGA, while FLJGA_1 does not.
                    if (!featureClassNamesInGDB.Contains(layerName)) continue;
                    var geoAreaField = "geoArea";
                    var geoAreaFieldIndex = -1;
                    // Only polygon classes get the geoArea field, filled with geodesic area in
                    // square meters. For points and polylines the index stays -1 and is never
                    // read, because the area branch runs only for polygons.
                    if (featureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                    {
                        ComputeGeoArea(featureClass, geoAreaField);
                        geoAreaFieldIndex = featureClass.FindField(geoAreaField);
                    }

                    string lname = "";
                    // Walks the fixed table rows in order for this layer. Item rows take this
                    // layer's count for their type. Each subtotal row takes the sums gathered
                    // since the previous subtotal and resets them, so one group's values never
                    // spill into the next.
                    foreach (DataRow row in dt.Rows)
                    {
                        // Rows with both CCN and TYPE blank are skipped. Of the rows built by
                        // CreateEmptyTable, only the last, grand-total row has that shape, and it
                        // is filled after this loop.
                        if (string.IsNullOrWhiteSpace($"{row[1]}") && string.IsNullOrWhiteSpace($"{row[2]}"))
                            continue;
                        // A subtotal row is recognized by 汇总 in CCN. Point layers report into
                        // PointCount, polylines and polygons into PolygonCount, and the area sum
                        // goes into Area.
                        if ($"{row[1]}".Contains("汇总"))
                        {
                            int index = isPoint ? 3 : 4;
                            row.AddValue(index, count);
                            count = 0;
                            row.AddValue(5, classAreaSum);
                            classAreaSum = 0;
                            continue;
                        }
                        // The group name carries down from the first row of its group, because
                        // later rows have an empty CCN. For example, for the row with TYPE 火葬场,
                        // lname stays 殡葬设施.
                        lname = string.IsNullOrWhiteSpace($"{row[1]}") ? lname : $"{row[1]}";
                        var type = $"{row[2]}";
                        // A group name that is a filter key selects its filter directly; otherwise
                        // TYPE is the key. So 城市安全韧性 rows use the 城市内涝积水 and 应急避难场所 filters, and
                        // 体育活动 rows use 独立足球场 and 体育场馆. A name that is neither throws
                        // KeyNotFoundException.
                        var filterInfo = filterInfos.ContainsKey(lname) ? filterInfos[lname] : filterInfos[type];
                        // When FeatureField is blank, the row applies only to layers listed in its
                        // filter. For example, a BZSSA layer adds nothing to the 福利机构 rows.
                        if (string.IsNullOrWhiteSpace(filterInfo.FeatureField) &&
                            !filterInfo.FeatureValues.Contains(layerName.ToUpper()))
                            continue;
                        // Category 2 filters name two fields joined by '/'. For example, CCN/TYPE
                        // becomes [CCN, TYPE], matching types written like 高等院校/成人高等学校. Any other
                        // category uses TypeField as a single name.
                        var typeFieldList = filterInfo.TypeValueCategory == 2 ? filterInfo.TypeField.Split('/').ToList() : new List<string> { filterInfo.TypeField };
                        //验证字段
                        bool verifyField = true;
                        // For categories 0 and above, every listed field must exist in the layer
                        // or the row is skipped for it. Category -1 filters need no field.
                        if (filterInfo.TypeValueCategory > -1)
                            typeFieldList.ForEach(v => verifyField = featureClass.FindField(v) >= 0 ? true && verifyField : false);
                        if (!verifyField) continue;
                        IQueryFilter queryFilter = new QueryFilterClass();
                        comReleaser.ManageLifetime(queryFilter);
                        // Category -1 counts every feature, since every OID is above -1. Other
                        // categories get their clause from CreateWhere for this row's TYPE.
                        queryFilter.WhereClause = filterInfo.TypeValueCategory < 0 ? $"{featureClass.OIDFieldName} > -1" : filterInfo.CreateWhere(type);
                        // Polygon queries also fetch geoArea so the cursor below can read it;
                        // other layers need only the OID for counting.
                        queryFilter.SubFields = featureClass.ShapeType != esriGeometryType.esriGeometryPolygon ? featureClass.OIDFieldName ?? "" : $"{featureClass.OIDFieldName},{geoAreaField}";
                        var cou = featureClass.FeatureCount(queryFilter);
                        count += cou;
                        if (isPoint)
                        {
                            row.AddValue(3, cou);
                            pointSum += cou;
                        }
                        else if (featureClass.ShapeType == esriGeometryType.esriGeometryPolyline)
                        {
                            row.AddValue(4, cou);
                            polygonSum += cou;
                        }
                        else
                        {
                            row.AddValue(4, cou);
                            polygonSum += cou;
                            // Area is read through a recycling cursor, and each feature is
                            // released inside the loop. The sum goes to this row, to the group
                            // subtotal and to the grand total.
                            var featureCursor = featureClass.Search(queryFilter, true);
                            comReleaser.ManageLifetime(featureCursor);
                            double areaTemp = 0;
                            IFeature feature;
                            while ((feature = featureCursor.NextFeature()) != null)
                            {
                                // A direct cast to double, reading the value that CalculateField
                                // wrote into this copy just before.
                                var area = (double)feature.Value[geoAreaFieldIndex];
                                areaTemp += area;
                                ComReleaser.ReleaseCOMObject(feature);
                            }
                            row.AddValue(5, areaTemp);
                            classAreaSum += areaTemp;
                            areaSum += areaTemp;
                        }
                    }
                }

                // Row 169 is the last of the 170 rows that CreateEmptyTable builds, the
                // per-database total. Its cells are assigned here rather than added to.
                dt.Rows[169][3] = pointSum;
                dt.Rows[169][4] = polygonSum;
                dt.Rows[169][5] = areaSum;
            }
            // The temp copy is deleted only after the using block has released the workspace,
            // filters and cursors. A failed delete is ignored, and the table is still returned.
            try
            {
                Directory.Delete(tempWorkSpacePath, true);
            }
            catch { }
            #endregion
            return dt;
        }


        /// <summary>
        /// 拷贝数据到临时目录。
        /// </summary>
        /// <param name="sourceDirPath"></param>
        /// <param name="saveDirPath"></param>
        public static void CopyDirectory(string sourceDirPath, string saveDirPath)
        {
            // Recursively mirrors the folder tree. A file that already exists at the target is
            // left as it is, so File.Copy runs only for new targets.
            if (!Directory.Exists(saveDirPath))
            {
                Directory.CreateDirectory(saveDirPath);
            }
            string[] files = Directory.GetFiles(sourceDirPath);
            foreach (string file in files)
            {
                string pFilePath = saveDirPath + "\\" + Path.GetFileName(file);
                if (File.Exists(pFilePath))
                {
                    continue;
                }
                File.Copy(file, pFilePath, true);
            }
            string[] dirs = Directory.GetDirectories(sourceDirPath);
            foreach (string dir in dirs)
            {
                CopyDirectory(dir, saveDirPath + "\\" + Path.GetFileName(dir));
            }
        }

        /// <summary>
        /// 计算测地线面积。
        /// </summary>
        /// <param name="featureClass"></param>
        public static void ComputeGeoArea(IFeatureClass featureClass, string areaField)
        {
            // Adds a nullable double field and fills it by running CalculateField with a Python
            // expression that takes each shape's geodesic area in square meters. The field goes
            // into the class passed in, which StatisticsData opens from its temp copy.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //增加字段
                IFieldEdit geoArea = new FieldClass();
                comReleaser.ManageLifetime(geoArea);
                geoArea.Name = areaField;
                geoArea.AliasName = areaField;
                geoArea.Type = esriFieldType.esriFieldTypeDouble;
                geoArea.IsNullable = true;
                geoArea.Editable = true;
                featureClass.AddField(geoArea);
                List<string> gpLogList = new List<string>();
                //使用CalculateField工具。
                var calculateResult = CalculateField(featureClass, areaField, "!shape.geodesicArea@meters!", m => gpLogList.Add(m));
                if (!calculateResult)
                {
                    LogHelper.Error(((IDataset)featureClass).Name + "图层测地线面积计算失败：", "Error");
                    gpLogList.ForEach(g => LogHelper.Error(g, "Error"));
                    // The exception stops the statistics for all remaining databases and is
                    // reported by the catch in BtnOk_MouseClick.
                    throw new Exception(((IDataset)featureClass).Name + "图层测地线面积计算失败，");
                }
            }
        }

        private DataTable CreateEmptyTable(string name)
        {
            // Builds the fixed 170-row layout that the export offsets rely on. CityName holds the
            // database name, CCN holds the group name on each group's first row, and TYPE holds
            // the item. Each group ends in a "group 汇总" subtotal row.
            DataTable dt = new DataTable();
            dt.TableName = name;
            dt.Columns.Add("CityName");
            dt.Columns.Add("CCN");
            dt.Columns.Add("TYPE");
            dt.Columns.Add("PointCount");
            dt.Columns.Add("PolygonCount");
            dt.Columns.Add("Area");
            dt.Rows.Add(name, "殡葬设施", "殡仪馆（殡仪服务站）");
            dt.Rows.Add(name, "", "火葬场");
            dt.Rows.Add(name, "", "公墓");
            dt.Rows.Add(name, "", "骨灰堂（骨灰存放处）");
            dt.Rows.Add(name, "", "其他");
            dt.Rows.Add(name, "", "-9999");
            dt.Rows.Add(name, "", "陵园");
            dt.Rows.Add(name, "殡葬设施 汇总", "");
            dt.Rows.Add(name, "城市安全韧性", "城市内涝积水");
            dt.Rows.Add(name, "", "应急避难场所");
            dt.Rows.Add(name, "城市安全韧性 汇总", "");
            dt.Rows.Add(name, "福利机构", "残疾人福利设施");
            dt.Rows.Add(name, "", "儿童社会福利设施");
            dt.Rows.Add(name, "", "养老设施");
            dt.Rows.Add(name, "福利机构 汇总", "");
            dt.Rows.Add(name, "公用设施", "供热厂");
            dt.Rows.Add(name, "", "垃圾集中处理设施");
            dt.Rows.Add(name, "", "污水处理厂");
            dt.Rows.Add(name, "", "消防站");
            dt.Rows.Add(name, "", "邮政局（所）");
            dt.Rows.Add(name, "", "自来水厂");
            dt.Rows.Add(name, "公用设施 汇总", "");
            dt.Rows.Add(name, "公园与绿地", "公园");
            dt.Rows.Add(name, "", "广场");
            dt.Rows.Add(name, "", "绿地");
            dt.Rows.Add(name, "公园与绿地 汇总", "");
            dt.Rows.Add(name, "交通服务场站", "对外交通场站");
            dt.Rows.Add(name, "", "公共交通场站");
            dt.Rows.Add(name, "", "停车楼（地上）");
            dt.Rows.Add(name, "", "公共停车场（地面）");
            dt.Rows.Add(name, "交通服务场站 汇总", "");
            dt.Rows.Add(name, "交通运输用地", "高速公路服务区");
            dt.Rows.Add(name, "", "轨道交通站点（地铁站）");
            dt.Rows.Add(name, "交通运输用地 汇总", "");
            dt.Rows.Add(name, "水电站", "水电站");
            dt.Rows.Add(name, "水电站 汇总", "");
            dt.Rows.Add(name, "体育活动", "独立足球场");
            dt.Rows.Add(name, "", "体育场馆");
            dt.Rows.Add(name, "体育活动 汇总", "");
            dt.Rows.Add(name, "文化活动", "工人文化宫（区县）");
            dt.Rows.Add(name, "", "工人文化宫（省市）");
            dt.Rows.Add(name, "", "工人文化宫（街道）");
            dt.Rows.Add(name, "", "工人文化宫（社区）");
            dt.Rows.Add(name, "", "工人文化宫（乡镇）");
            dt.Rows.Add(name, "", "工人文化宫（村）");
            dt.Rows.Add(name, "", "工人文化宫（企业）");
            dt.Rows.Add(name, "", "公共剧场（区县）");
            dt.Rows.Add(name, "", "公共剧场（省市）");
            dt.Rows.Add(name, "", "公共剧场（街道）");
            dt.Rows.Add(name, "", "公共剧场（社区）");
            dt.Rows.Add(name, "", "公共剧场（乡镇）");
            dt.Rows.Add(name, "", "公共剧场（村）");
            dt.Rows.Add(name, "", "公共剧场（企业）");
            dt.Rows.Add(name, "", "青少年宫（区县）");
            dt.Rows.Add(name, "", "青少年宫（省市）");
            dt.Rows.Add(name, "", "青少年宫（街道）");
            dt.Rows.Add(name, "", "青少年宫（社区）");
            dt.Rows.Add(name, "", "青少年宫（乡镇）");
            dt.Rows.Add(name, "", "青少年宫（村）");
            dt.Rows.Add(name, "", "青少年宫（企业）");
            dt.Rows.Add(name, "", "文化馆（区县）");
            dt.Rows.Add(name, "", "文化馆（省市）");
            dt.Rows.Add(name, "", "文化馆（街道）");
            dt.Rows.Add(name, "", "文化馆（社区）");
            dt.Rows.Add(name, "", "文化馆（乡镇）");
            dt.Rows.Add(name, "", "文化馆（村）");
            dt.Rows.Add(name, "", "文化馆（企业）");
            dt.Rows.Add(name, "", "文化活动站（区县）");
            dt.Rows.Add(name, "", "文化活动站（省市）");
            dt.Rows.Add(name, "", "文化活动站（街道）");
            dt.Rows.Add(name, "", "文化活动站（社区）");
            dt.Rows.Add(name, "", "文化活动站（乡镇）");
            dt.Rows.Add(name, "", "文化活动站（村）");
            dt.Rows.Add(name, "", "文化活动站（企业）");
            dt.Rows.Add(name, "", "文化活动中心（区县）");
            dt.Rows.Add(name, "", "文化活动中心（省市）");
            dt.Rows.Add(name, "", "文化活动中心（街道）");
            dt.Rows.Add(name, "", "文化活动中心（社区）");
            dt.Rows.Add(name, "", "文化活动中心（乡镇）");
            dt.Rows.Add(name, "", "文化活动中心（村）");
            dt.Rows.Add(name, "", "文化活动中心（企业）");
            dt.Rows.Add(name, "", "文化站（区县）");
            dt.Rows.Add(name, "", "文化站（省市）");
            dt.Rows.Add(name, "", "文化站（街道）");
            dt.Rows.Add(name, "", "文化站（社区）");
            dt.Rows.Add(name, "", "文化站（乡镇）");
            dt.Rows.Add(name, "", "文化站（村）");
            dt.Rows.Add(name, "", "文化站（企业）");
            dt.Rows.Add(name, "", "群众艺术馆（区县）");
            dt.Rows.Add(name, "", "群众艺术馆（省市）");
            dt.Rows.Add(name, "", "群众艺术馆（街道）");
            dt.Rows.Add(name, "", "群众艺术馆（社区）");
            dt.Rows.Add(name, "", "群众艺术馆（乡镇）");
            dt.Rows.Add(name, "", "群众艺术馆（村）");
            dt.Rows.Add(name, "", "群众艺术馆（企业）");
            dt.Rows.Add(name, "", "青少年活动中心（区县）");
            dt.Rows.Add(name, "", "青少年活动中心（省市）");
            dt.Rows.Add(name, "", "青少年活动中心（街道）");
            dt.Rows.Add(name, "", "青少年活动中心（社区）");
            dt.Rows.Add(name, "", "青少年活动中心（乡镇）");
            dt.Rows.Add(name, "", "青少年活动中心（村）");
            dt.Rows.Add(name, "", "青少年活动中心（企业）");
            dt.Rows.Add(name, "", "妇女儿童活动中心（区县）");
            dt.Rows.Add(name, "", "妇女儿童活动中心（省市）");
            dt.Rows.Add(name, "", "妇女儿童活动中心（街道）");
            dt.Rows.Add(name, "", "妇女儿童活动中心（社区）");
            dt.Rows.Add(name, "", "妇女儿童活动中心（乡镇）");
            dt.Rows.Add(name, "", "妇女儿童活动中心（村）");
            dt.Rows.Add(name, "", "妇女儿童活动中心（企业）");
            dt.Rows.Add(name, "", "儿童活动中心（区县）");
            dt.Rows.Add(name, "", "儿童活动中心（省市）");
            dt.Rows.Add(name, "", "儿童活动中心（街道）");
            dt.Rows.Add(name, "", "儿童活动中心（社区）");
            dt.Rows.Add(name, "", "儿童活动中心（乡镇）");
            dt.Rows.Add(name, "", "儿童活动中心（村）");
            dt.Rows.Add(name, "", "儿童活动中心（企业）");
            dt.Rows.Add(name, "", "老年活动中心（区县）");
            dt.Rows.Add(name, "", "老年活动中心（省市）");
            dt.Rows.Add(name, "", "老年活动中心（街道）");
            dt.Rows.Add(name, "", "老年活动中心（社区）");
            dt.Rows.Add(name, "", "老年活动中心（乡镇）");
            dt.Rows.Add(name, "", "老年活动中心（村）");
            dt.Rows.Add(name, "", "老年活动中心（企业）");
            dt.Rows.Add(name, "文化活动 汇总", "");
            dt.Rows.Add(name, "文艺场馆", "博物馆");
            dt.Rows.Add(name, "", "档案馆");
            dt.Rows.Add(name, "", "公共美术馆");
            dt.Rows.Add(name, "", "公共图书馆");
            dt.Rows.Add(name, "", "纪念馆");
            dt.Rows.Add(name, "", "科技馆");
            dt.Rows.Add(name, "", "其他");
            dt.Rows.Add(name, "", "展览馆");
            dt.Rows.Add(name, "", "-9999");
            dt.Rows.Add(name, "", "综合");
            dt.Rows.Add(name, "文艺场馆 汇总", "");
            dt.Rows.Add(name, "新增城市更新改造用地", "新增城市更新改造用地");
            dt.Rows.Add(name, "新增城市更新改造用地 汇总", "");
            // School and medical rows hold two values joined by '/', one for each field of their
            // category 2 filter, CCN/TYPE.
            dt.Rows.Add(name, "学校", "高等院校/成人高等学校");
            dt.Rows.Add(name, "", "高等院校/普通高等学校本科院校");
            dt.Rows.Add(name, "", "高等院校/普通高等学校高职（专科）院校");
            dt.Rows.Add(name, "", "高等院校/其他");
            dt.Rows.Add(name, "", "高等院校/-9999");
            dt.Rows.Add(name, "", "特殊教育学校/聋人学校");
            dt.Rows.Add(name, "", "特殊教育学校/盲人学校");
            dt.Rows.Add(name, "", "特殊教育学校/培智学校");
            dt.Rows.Add(name, "", "特殊教育学校/其他特殊教育学校");
            dt.Rows.Add(name, "", "特殊教育学校/-9999");
            dt.Rows.Add(name, "", "幼儿园/-9999");
            dt.Rows.Add(name, "", "中等职业学校/-9999");
            dt.Rows.Add(name, "", "中小学/12年一贯制学校");
            dt.Rows.Add(name, "", "中小学/9年一贯制学校");
            dt.Rows.Add(name, "", "中小学/初级中学");
            dt.Rows.Add(name, "", "中小学/高级中学");
            dt.Rows.Add(name, "", "中小学/完全中学");
            dt.Rows.Add(name, "", "中小学/小学");
            dt.Rows.Add(name, "学校 汇总", "");
            dt.Rows.Add(name, "医疗机构", "方舱医院/-9999");
            dt.Rows.Add(name, "", "社区卫生服务设施/社区卫生服务站");
            dt.Rows.Add(name, "", "社区卫生服务设施/社区卫生服务中心");
            dt.Rows.Add(name, "", "社区卫生服务设施/-9999");
            dt.Rows.Add(name, "", "医院/护理院");
            dt.Rows.Add(name, "", "医院/康复医院");
            dt.Rows.Add(name, "", "医院/民族医医院");
            dt.Rows.Add(name, "", "医院/中西医结合医院");
            dt.Rows.Add(name, "", "医院/中医医院");
            dt.Rows.Add(name, "", "医院/专科医院");
            dt.Rows.Add(name, "", "医院/综合医院");
            dt.Rows.Add(name, "", "医院/-9999");
            dt.Rows.Add(name, "医疗机构 汇总", "");

            // The grand-total row must stay last and at index 169. StatisticsData writes it by
            // that index, and ExportToFile reads totals from the last row.
            dt.Rows.Add(name + "汇总", "", "");
            return dt;
        }

        /// <summary>
        /// 导出。
        /// </summary>
        /// <param name="exportData">导出数据</param>
        /// <param name="exportPath">导出目录</param>
        /// <returns></returns>
        private bool ExportToFile(List<DataTable> exportData, string exportPath)
        {
            // The offsets below assume the template's first sheet holds one 170-row block starting
            // at row 1, followed by a grand-total row.
            string templatePath = AppInfo.TemplateDir + @"\图斑汇总统计模板.xlsx";
            FileStream fstreamTemplate = File.OpenRead(templatePath);
            IWorkbook workbook = new XSSFWorkbook(fstreamTemplate);
            // The template stream is closed right after loading; the result is written to a
            // separate stream at the end.
            fstreamTemplate.Close();
            var sheet0 = workbook.GetSheetAt(0);
            //统计汇总数据
            int countSum = 0;
            int pointSum = 0;
            int polygonSum = 0;
            double areaSum = 0;
            for (int i = 0; i < exportData.Count; i++)
            {
                //处理行
                var rowStart = (i == 0 ? 1 : 1 + (i) * 170);
                // This runs only if another table follows, and before the current block is filled.
                // The still empty block is copied further down with CopyRows and the rows after it
                // are shifted up by one, leaving a template block for the next table.
                if (i + 1 < exportData.Count)
                {
                    sheet0.CopyRows(rowStart, rowStart + 171, 171);
                    sheet0.ShiftRows(rowStart + 171, sheet0.LastRowNum, -1);
                }
                //统计数据
                for (int j = 0; j < exportData[i].Rows.Count; j++)
                {
                    var row = sheet0.GetRow(rowStart + j);
                    if (int.TryParse($"{exportData[i].Rows[j][3]}", out int pointTemp))
                    {
                        ExcelExt.SetValue(row, 4, pointTemp, false);
                    }
                    // Sheet column 1 gets the database name on the block's first row and that name
                    // plus 汇总 on its last row.
                    if (j == 0)
                    {
                        (row.GetCell(1) ?? row.CreateCell(1)).SetCellValue(exportData[i].TableName);
                    }
                    if (j == exportData[i].Rows.Count - 1)
                    {
                        (row.GetCell(1) ?? row.CreateCell(1)).SetCellValue(exportData[i].TableName + "汇总");
                    }
                    if (int.TryParse($"{exportData[i].Rows[j][4]}", out int polygonTemp))
                    {
                        ExcelExt.SetValue(row, 5, polygonTemp, false);
                    }
                    if (double.TryParse($"{exportData[i].Rows[j][5]}", out double areaTemp))
                    {
                        ExcelExt.SetValue(row, 6, areaTemp, false);
                    }
                }
                // Only each table's last row, the per-database total, feeds the workbook-wide
                // sums.
                if (int.TryParse($"{exportData[i].Rows[exportData[i].Rows.Count - 1][3]}", out int pointTemp1))
                {
                    pointSum = pointSum + pointTemp1;
                }
                if (int.TryParse($"{exportData[i].Rows[exportData[i].Rows.Count - 1][4]}", out int polueTemp1))
                {
                    polygonSum = polygonSum + polueTemp1;
                }
                if (double.TryParse($"{exportData[i].Rows[exportData[i].Rows.Count - 1][5]}", out double areaTemp1))
                {
                    areaSum = areaSum + areaTemp1;
                }
            }
            //最后一页数据
            var rowIndex = 1 + exportData.Count * 170;
            var row1 = sheet0.GetRow(rowIndex);
            ExcelExt.SetValue(row1, 4, pointSum, false);
            ExcelExt.SetValue(row1, 5, polygonSum, false);
            ExcelExt.SetValue(row1, 6, areaSum, false);
            //删除数据不完整的行
            for (int i = 0; i <= sheet0.LastRowNum; i++)
            {
                var row1Temp = sheet0.GetRow(i);
                var isNetConn = String.IsNullOrWhiteSpace($"{row1Temp.GetCell(4)}");
                var isFenSuo = isNetConn && String.IsNullOrWhiteSpace($"{row1Temp.GetCell(5)}");
                var isAreSum = isFenSuo && String.IsNullOrWhiteSpace($"{row1Temp.GetCell(6)}");
                if (!isNetConn || !isFenSuo || !isAreSum) continue;
                var cityNname = $"{row1Temp.GetCell(1)}";
                sheet0.ShiftRows(i + 1, sheet0.LastRowNum, -1);
                if (!String.IsNullOrWhiteSpace(cityNname))
                {
                    row1Temp = sheet0.GetRow(i);
                    (row1Temp.GetCell(1) ?? row1Temp.CreateCell(1)).SetCellValue(cityNname);
                }
                i--;
            }
            //导出
            FileStream fileStreamResult = new FileStream(exportPath, FileMode.Create);
            workbook.Write(fileStreamResult);
            fileStreamResult.Close();
            return true;
        }

        /// <summary>
        /// 获取统计数据条件
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, FilterInfo> GetFilterInfos()
        {
            // Maps each group or type name used in CreateEmptyTable to its filter: a list of
            // upper-case layer codes, a type field and a category. Category -1 counts all
            // features, 0 uses one field, 1 one field with a value list, and 2 two fields joined
            // by '/'.
            Dictionary<string, FilterInfo> dicFilterConditions = new Dictionary<string, FilterInfo>();
            dicFilterConditions.Add("殡葬设施", new FilterInfo("殡葬设施", "", new List<string> { "BZSSA" }, "TYPE", 0));
            dicFilterConditions.Add("城市内涝积水", new FilterInfo("城市内涝积水", "", new List<string> { "CSNLJSL", "CSNLJSP" }, "", -1));
            dicFilterConditions.Add("应急避难场所", new FilterInfo("应急避难场所", "", new List<string> { "YJBNA" }, "", -1));
            dicFilterConditions.Add("福利机构", new FilterInfo("福利机构", "", new List<string> { "FLJGA", "FLJGP" }, "CCN", 0));
            dicFilterConditions.Add("公用设施", new FilterInfo("公用设施", "", new List<string> { "GYSSA", "GYSSP" }, "CCN", 0));
            dicFilterConditions.Add("公园与绿地", new FilterInfo("公园与绿地", "", new List<string> { "GYYLDA" }, "CCN", 0));
            dicFilterConditions.Add("交通服务场站", new FilterInfo("交通服务场站", "", new List<string> { "JTFWCZA" }, "CCN", 0));
            dicFilterConditions.Add("交通运输用地", new FilterInfo("交通运输用地", "", new List<string> { "JTYSYDP", "JTYSYDA" }, "CCN", 0));
            dicFilterConditions.Add("水电站", new FilterInfo("水电站", "", new List<string> { "SDZA" }, "", -1));
            // The two sports entries share the TYHDP and TYHDA layers and the IFFF field. They
            // differ only in their value lists, which splits one layer's features between the
            // 独立足球场 and 体育场馆 rows.
            dicFilterConditions.Add("独立足球场", new FilterInfo("独立足球场", "", new List<string> { "TYHDP", "TYHDA" }, "IFFF", 1, new List<string> { "独立" }));
            dicFilterConditions.Add("体育场馆", new FilterInfo("体育场馆", "", new List<string> { "TYHDP", "TYHDA" }, "IFFF", 1, new List<string> { "含", "-9999" }));
            dicFilterConditions.Add("文化活动", new FilterInfo("文化活动", "", new List<string> { "WHHDA", "WHHDP" }, "TYPE", 0));
            dicFilterConditions.Add("文艺场馆", new FilterInfo("文艺场馆", "", new List<string> { "WYCGA", "WYCGP" }, "TYPE", 0));
            dicFilterConditions.Add("新增城市更新改造用地", new FilterInfo("新增城市更新改造用地", "", new List<string> { "XZCSGXGZYDA" }, "", -1));
            dicFilterConditions.Add("学校", new FilterInfo("学校", "", new List<string> { "XXA", "XXP" }, "CCN/TYPE", 2));
            dicFilterConditions.Add("医疗机构", new FilterInfo("医疗机构", "", new List<string> { "YLJGA", "YLJGP" }, "CCN/TYPE", 2));
            return dicFilterConditions;
        }

        /// <summary>
        /// 执行工具箱中的CalculateField(Data Management)工具
        /// </summary>
        /// <param name="featureClassCheck">图层</param>
        /// <param name="fieldName">字段名</param>
        /// <param name="expression">计算公式：</param>
        /// <param name="debugMsgAction">输出调试信息</param>
        /// <param name="expression_type">表达式类型（VB和PYTHON_9.3）</param>
        /// <returns></returns>
        public static bool CalculateField(IFeatureClass featureClassCheck, string fieldName, string expression, Action<string> debugMsgAction = null, string expression_type = "PYTHON_9.3")
        {
            // Runs the Calculate Field tool on one field. Returns false when the class is null,
            // when Execute throws, or when the result captured by GpMessage is missing or not
            // esriJobSucceeded.
            Geoprocessor gp = null;
            CalculateField calculateField = null;
            // Kept in a static field because the static GpMessage handler has no other route to
            // the caller's callback.
            _outMsgAction = debugMsgAction;
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    try
                    {
                        // Creation is tried twice: a first failure is swallowed, and a second
                        // failure propagates to the caller.
                        gp = new Geoprocessor();
                    }
                    catch
                    {
                        // ignored
                    }
                    gp = gp ?? new Geoprocessor();
                    comReleaser.ManageLifetime(gp);
                    //是否允许覆盖
                    gp.OverwriteOutput = true;
                    //指定输出信息的回调方法
                    gp.ToolExecuted += GpMessage;
                    calculateField = new CalculateField();
                    comReleaser.ManageLifetime(calculateField);
                    debugMsgAction?.Invoke("开始执行GP CalculateField...");
                    debugMsgAction?.Invoke("field：" + fieldName);
                    debugMsgAction?.Invoke("expression：" + expression);
                    // The null check comes after the start messages, so a null class still reports
                    // them before returning false.
                    if (featureClassCheck == null) return false;
                    calculateField.in_table = featureClassCheck;
                    calculateField.field = fieldName;
                    calculateField.expression = expression;
                    calculateField.expression_type = expression_type;
                    try
                    {
                        gp.Execute(calculateField, null);
                    }
                    catch
                    {
                        return false;
                    }
                    if (_gpResult == null || _gpResult.Status != esriJobStatus.esriJobSucceeded) return false;
                }
            }
            finally
            {
                // Forces a full collection and waits for finalizers on every exit, including the
                // early returns inside the using block.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return true;
        }

        /// <summary>
        /// gp过程输出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void GpMessage(object sender, ToolExecutedEventArgs e)
        {
            // Stores the result for CalculateField and forwards each message in order to the
            // current sink, passing null messages on as empty strings.
            _gpResult = e.GPResult;
            if (_gpResult == null) return;
            for (int i = 0; i < _gpResult.MessageCount; i++)
            {
                _outMsgAction?.Invoke(_gpResult.GetMessage(i) ?? "");
            }
        }

        /// <summary>
        /// Designer-created controls: two labels, the run button and the two path editors whose
        /// EditValue holds the chosen paths.
        /// </summary>
        private LabelControl labelControl1;
        private LabelControl labelControl3;
        private SimpleButton btnOk;
        private ButtonEdit btnEdInputData;
        private ButtonEdit btnEdExportFolder;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// components stays null because InitializeComponent never creates it, so only base.Dispose
        /// does work here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the labels, editors and button at fixed positions. Each ButtonEdit gets one
        /// default editor button, whose ButtonClick the constructor wires up.
        /// </summary>
        private void InitializeComponent()
        {
            labelControl1 = new LabelControl();
            labelControl3 = new LabelControl();
            btnOk = new SimpleButton();
            btnEdInputData = new ButtonEdit();
            btnEdExportFolder = new ButtonEdit();
            ((System.ComponentModel.ISupportInitialize)btnEdInputData.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnEdExportFolder.Properties).BeginInit();
            SuspendLayout();
            // 
            // labelControl1
            // 
            labelControl1.Location = new System.Drawing.Point(55, 56);
            labelControl1.Margin = new Padding(5, 6, 5, 6);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new System.Drawing.Size(105, 25);
            labelControl1.TabIndex = 0;
            labelControl1.Text = "统计数据：";
            // 
            // labelControl3
            // 
            labelControl3.Location = new System.Drawing.Point(53, 128);
            labelControl3.Margin = new Padding(5, 6, 5, 6);
            labelControl3.Name = "labelControl3";
            labelControl3.Size = new System.Drawing.Size(105, 25);
            labelControl3.TabIndex = 2;
            labelControl3.Text = "导出位置：";
            // 
            // btnOk
            // 
            btnOk.Location = new System.Drawing.Point(449, 200);
            btnOk.Margin = new Padding(5, 6, 5, 6);
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(128, 41);
            btnOk.TabIndex = 3;
            btnOk.Text = "导出";
            // 
            // btnEdInputData
            // 
            btnEdInputData.Location = new System.Drawing.Point(168, 50);
            btnEdInputData.Margin = new Padding(5, 6, 5, 6);
            btnEdInputData.Name = "btnEdInputData";
            btnEdInputData.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
            btnEdInputData.Size = new System.Drawing.Size(755, 38);
            btnEdInputData.TabIndex = 5;
            // 
            // btnEdExportFolder
            // 
            btnEdExportFolder.Location = new System.Drawing.Point(167, 123);
            btnEdExportFolder.Margin = new Padding(5, 6, 5, 6);
            btnEdExportFolder.Name = "btnEdExportFolder";
            btnEdExportFolder.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
            btnEdExportFolder.Size = new System.Drawing.Size(756, 38);
            btnEdExportFolder.TabIndex = 7;
            // 
            // UcFeatureStatistics
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnEdExportFolder);
            Controls.Add(btnEdInputData);
            Controls.Add(btnOk);
            Controls.Add(labelControl3);
            Controls.Add(labelControl1);
            Margin = new Padding(5, 6, 5, 6);
            Name = "UcFeatureStatistics";
            Size = new System.Drawing.Size(992, 317);
            ((System.ComponentModel.ISupportInitialize)btnEdInputData.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnEdExportFolder.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
