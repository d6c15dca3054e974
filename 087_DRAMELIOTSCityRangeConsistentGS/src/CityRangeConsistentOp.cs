/*
 * Compares a polygon layer of the data being checked with a reference extent built from outside
 * data, and reports each area where the two differ. Execute runs once per rule. It resolves a land
 * change geodatabase, an issued extent shapefile and an optional development boundary shapefile
 * through name mapping files, then calls GenerateCityRange, and then calls
 * CheckCityRangeConsistant on the layer that GenerateCityRange produced. Both methods rely on the
 * _systemGp helper, which Execute must create first. Results and failures all go into
 * RecordCollection, which OutMsg writes out and clears when each rule finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ADF;
using DRAMELIO.Check;
using DRAMELIO.Check.GP;
using DRAMELIO.Check.GP.Enum;
using DRAMELIO.Data.ArcGIS;
using System.Linq;

namespace DRAMELIO.TS.CityRangeConsistentGS
{
    /// <summary>
    /// 城区监测范围一致性检查
    /// </summary>
    [Operator("李四", "城区监测范围一致性检查", "", "F01", "/", Category = "城市空间监测", Remark = "检查城区监测范围是否一致")]
    [Version("李四", "20240708", "添加城区监测范围一致性检查")]
    public class CityRangeConsistentOp : CheckOperator
    {
        /// <summary>
        /// Polygon layer to be checked. Execute points its data path at the current data source
        /// before the comparison, so only the dataset name chosen here matters, and the first name
        /// in DatasetNames is the one used.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "检查图层：监测数据城区内房屋建筑面层（CQNFWJZA）", enumParameterType.AnyLayer, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, false, enumDatasetType.geoPolygon)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// Folder that holds one .gdb per check dataset. Execute joins it with the mapped name and
        /// the ".gdb" suffix.
        /// </summary>
        [Parameter("国土变更数据文件夹", typeof(string), "国土变更数据设置", "国土变更数据所在文件夹", enumParameterType.Directory, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        public string LandChangeFolder { get; set; }

        /// <summary>
        /// JSON mapping from a check data source name to a land change database name. The first
        /// mapped entry is the one used.
        /// </summary>
        [Parameter("国土变更数据名称映射文件", typeof(string), "国土变更数据设置", "检查数据和国土变更数据名称映射文件，国土变更数据为gdb，取数据库中城镇村等用地中201范围", enumParameterType.File, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue("*.json")]
        public string LandChangeDataNameMapping { get; set; }

        /// <summary>
        /// Folder of issued extent shapefiles. Execute joins it with the mapped name and the ".shp"
        /// suffix.
        /// </summary>
        [Parameter("下发城区监测范围数据文件夹", typeof(string), "下发城区监测范围数据设置", "下发城区监测范围数据所在文件夹，下发城区监测范围数据为shp文件", enumParameterType.Directory, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        public string IssuedCityRangeFolder { get; set; }

        /// <summary>
        /// JSON mapping from a check data source name to an issued extent shapefile name. The first
        /// mapped entry is the one used.
        /// </summary>
        [Parameter("下发城区监测范围数据名称映射文件", typeof(string), "下发城区监测范围数据设置", "检查数据和下发城区监测范围数据名称映射文件", enumParameterType.File, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        [ParameterDefaultValue("*.json")]
        public string IssuedCityRangeDataNameMapping { get; set; }

        /// <summary>
        /// Optional folder of development boundary shapefiles. If it or its mapping cannot be
        /// resolved, the extent is built without the boundary.
        /// </summary>
        [Parameter("城市开发边界数据文件夹", typeof(string), "城市开发边界数据设置（可选）", "城市开发边界数据所在文件夹，可选不存在时不使用，城市开发边界数据为shp文件", enumParameterType.Directory, CategoryDisplayOrder = 4, DisplayOrder = 1)]
        public string CityDevelopmentBoundaryFolder { get; set; }

        [Parameter("城市开发边界数据名称映射文件", typeof(string), "城市开发边界数据设置（可选）", "检查数据和城市开发边界数据名称映射文件", enumParameterType.File, CategoryDisplayOrder = 4, DisplayOrder = 2)]
        [ParameterDefaultValue("*.json")]
        public string CityDevelopmentBoundaryDataNameMapping { get; set; }

        /// <summary>
        /// Set back to true at the start of each rule, then cleared by whichever boundary lookup
        /// fails first. GenerateCityRange reads it to decide whether the boundary joins the union.
        /// </summary>
        private bool _useCityDevelopmentBoundaryData = true;

        /// <summary>
        /// Layer, filter and field used to pull the 201 and 201A land use polygons out of the land
        /// change geodatabase. The where clause depends on the field named in _czcdydFilterField
        /// existing.
        /// </summary>
        private string _czcdydLayerName = "CZCDYD";
        private string _czcdydWhereClause = "CZCLX = '201' or CZCLX = '201A'";
        private string _czcdydFilterField = "CZCLX";

        /// <summary>
        /// Geoprocessing helper shared by GenerateCityRange and CheckCityRangeConsistant. Execute
        /// creates a new one for each rule just before GenerateCityRange and releases it in the
        /// finally block.
        /// </summary>
        private SystemGp _systemGp = null;

        /// <summary>
        /// 生成城区监测范围数据
        /// </summary>
        /// <param name="landChangeDatabasePath">国土变更数据库路径</param>
        /// <param name="issuedCityRangeDatabasePath">下发城区监测范围数据库路径</param>
        /// <param name="cityDevelopmentBoundaryDatabase">城市开发边界数据库，可选</param>
        /// <param name="outputDatabasePath">输出城区监测范围数据库路径</param>
        /// <param name="outputLayer">输出城区监测范围图层名称</param>
        /// <param name="minProgress">最小进度</param>
        /// <param name="maxProgress">最大进度</param>
        public bool GenerateCityRange(string landChangeDatabasePath, string issuedCityRangeDatabasePath, string cityDevelopmentBoundaryDatabase, out string outputDatabasePath, out string outputLayer, int minProgress, int maxProgress)
        {
            // The outputs are set to empty first, so every early return leaves them defined.
            outputDatabasePath = "";
            outputLayer = "";
            try
            {
                // The progress range is split in half by integer division. For example, 10 to 40
                // gives a step of 15: the 201 selection reports over 10 to 25 and the union over
                // 25 to 40.
                int step = (maxProgress - minProgress) / 2;
                string pathOfCZCDYD = "";
                Log(enumOperatorState.Running, enumMessageType.Message, "开始获取国土变更城镇村等用地201范围数据...", minProgress);
                // 如果landChangeDatabasePath中存在城镇村等用地则生成变更的201范围，否则没有变更
                bool landChangeDatabaseHasChanged = true;
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    // With outputRecord true, a geodatabase that cannot be opened or lacks CZCDYD
                    // is logged and recorded inside OpenFeatureClass. A null result then ends the
                    // method with false.
                    IFeatureClass czcdydFeatureClass = OpenFeatureClass(landChangeDatabasePath, _czcdydLayerName, minProgress, "无法过滤城镇村等用地201范围", true);
                    if (czcdydFeatureClass == null)
                        return false;
                    // The feature class is registered for release only once it is known to be
                    // non-null. It and the filter are released when the using block ends, before
                    // any geoprocessing starts.
                    comReleaser.ManageLifetime(czcdydFeatureClass);

                    IQueryFilter queryFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(queryFilter);

                    queryFilter.WhereClause = _czcdydWhereClause;
                    // The field is checked before FeatureCount runs, because the where clause
                    // refers to it and counting against a missing field would fail with a less
                    // useful message.
                    if (czcdydFeatureClass.FindField(_czcdydFilterField) < 0)
                    {
                        string filterMessage = $"国土变更数据[{landChangeDatabasePath}\\{_czcdydLayerName}]中不存在字段“{_czcdydFilterField}”，无法过滤城镇村等用地201范围，停止检查。";
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, filterMessage));
                        Log(enumOperatorState.Running, enumMessageType.Warning, filterMessage, minProgress);
                        return false;
                    }
                    // A count of zero means there are no 201 or 201A polygons. In that case the
                    // selection is skipped, and the union later uses only the issued extent and,
                    // if available, the boundary.
                    landChangeDatabaseHasChanged = czcdydFeatureClass.FeatureCount(queryFilter) > 0;
                }

                if (landChangeDatabaseHasChanged)
                {
                    // The geoprocessing helper's progress is narrowed to the first half of this
                    // method's range before the selection runs.
                    _systemGp.ModifyProcess(minProgress, minProgress + step);

                    GeoObjectValue czcdydObject = new GeoObjectValue(false, false, enumDatasetType.geoPolygon);
                    czcdydObject.DefineDataFullPath = landChangeDatabasePath;
                    czcdydObject.AddDatasetObjValue(_czcdydLayerName, enumDatasetType.geoPolygon);
                    // Writes the filtered 201 and 201A polygons to a new dataset and returns its
                    // full path in pathOfCZCDYD. A failure is recorded and the method returns
                    // false.
                    if (!_systemGp.Select(czcdydObject, _czcdydWhereClause, out pathOfCZCDYD, "", true))
                    {
                        string validateMessage = $"国土变更数据[{landChangeDatabasePath}\\{_czcdydLayerName}]获取201范围异常，详情请查看算子日志。";
                        CheckRecord message = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, validateMessage);
                        RecordCollection.Add(message);
                        return false;
                    }
                }

                // Progress moves to the second half, and the helper is given the rest of the range
                // for the union.
                minProgress += step;
                Log(enumOperatorState.Running, enumMessageType.Message, "开始生成城区监测范围...", minProgress);
                _systemGp.ModifyProcess(minProgress, maxProgress);

                List<GeoObjectValue> allNeedUnionDatas = new List<GeoObjectValue>();
                // 如果国土变更门用地中201范围内有数据则需要和通知单中的201范围合并
                if (landChangeDatabaseHasChanged && !string.IsNullOrEmpty(pathOfCZCDYD))
                {
                    GeoObjectValue czcdydObject = new GeoObjectValue(false, false, enumDatasetType.geoPolygon);
                    // The Select output comes back as one full path. It is split here into the
                    // containing workspace and the dataset name that the union input needs.
                    czcdydObject.DefineDataFullPath = Path.GetDirectoryName(pathOfCZCDYD);
                    czcdydObject.AddDatasetObjValue(Path.GetFileName(pathOfCZCDYD), enumDatasetType.geoPolygon);
                    allNeedUnionDatas.Add(czcdydObject);
                }
                // The issued extent is added in every case, so the union gets one to three inputs
                // in this order: the selected 201 polygons, the issued extent, then the boundary.
                // The shapefile path is used as the data path, and its name without extension as
                // the dataset.
                GeoObjectValue cityRangeObject = new GeoObjectValue(false, false, enumDatasetType.geoPolygon);
                cityRangeObject.DefineDataFullPath = issuedCityRangeDatabasePath;
                cityRangeObject.AddDatasetObjValue(Path.GetFileNameWithoutExtension(issuedCityRangeDatabasePath), enumDatasetType.geoPolygon);
                allNeedUnionDatas.Add(cityRangeObject);

                // The boundary is added only if every lookup in Execute succeeded and a path was
                // built for it.
                if (_useCityDevelopmentBoundaryData && !string.IsNullOrWhiteSpace(cityDevelopmentBoundaryDatabase))
                {
                    GeoObjectValue cityDevelopmentBoundaryObject = new GeoObjectValue(false, false, enumDatasetType.geoPolygon);
                    cityDevelopmentBoundaryObject.DefineDataFullPath = cityDevelopmentBoundaryDatabase;
                    cityDevelopmentBoundaryObject.AddDatasetObjValue(Path.GetFileNameWithoutExtension(cityDevelopmentBoundaryDatabase), enumDatasetType.geoPolygon);
                    allNeedUnionDatas.Add(cityDevelopmentBoundaryObject);
                }

                // Merges every gathered polygon input into one layer, with FID join attributes.
                // outputLayer receives the full path of the result, and any failure is recorded as
                // an error before returning false.
                if (!_systemGp.Union(allNeedUnionDatas, out outputLayer, EnumConnectAttribute.FID, "", -1, true, true))
                {
                    string validateMessage = $"城区监测范围生成异常，详情请查看算子日志。";
                    CheckRecord message = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, validateMessage);
                    RecordCollection.Add(message);
                    return false;
                }
               
                // The union's full path is split into workspace and layer name, which is the form
                // CheckCityRangeConsistant takes as its arguments.
                outputDatabasePath = Path.GetDirectoryName(outputLayer);
                outputLayer = Path.GetFileName(outputLayer);
            }
            catch (Exception ex)
            {
                // An exception is logged with its stack trace and recorded as an error. Execution
                // then falls through to the final return.
                string content = $"城区监测范围生行异常，原因：{ex.Message}";
                Log(enumOperatorState.Running, enumMessageType.Warning, content + $", 位置:{ex.StackTrace}。", minProgress);
                CheckRecord message = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, content + "。");
                RecordCollection.Add(message);
            }
            return true;
        }

        /// <summary>
        /// 检查城区监测范围一致性
        /// </summary>
        public void CheckCityRangeConsistant(string cityRangeDataBasePath, string cityRangeLayer, int minProgress, int maxProgress)
        {
            try
            {
                // Like GenerateCityRange, the range is halved: the symmetric difference reports
                // over the first half, and reading its output starts at the midpoint.
                int step = (maxProgress - minProgress) / 2;
                string pathOfSymDiff = "";
                Log(enumOperatorState.Running, enumMessageType.Message, "开始执行相交取反获取城区监测范围不一致部分...", minProgress);
                _systemGp.ModifyProcess(minProgress, minProgress + step);

                // Makes the check layer resolve against the data source currently being checked,
                // whatever path the parameter was saved with.
                CheckObject.DefineDataFullPath = CurrentCheckDataSource.FullPath;

                GeoObjectValue outterRangeObject = new GeoObjectValue(false, false, enumDatasetType.geoPolygon);
                outterRangeObject.DefineDataFullPath = cityRangeDataBasePath;
                outterRangeObject.AddDatasetObjValue(cityRangeLayer, enumDatasetType.geoPolygon);

                // Symmetric difference of the check layer and the generated extent keeps only the
                // parts that lie inside exactly one of them. FID attributes are joined so that
                // each part can be traced back to its input.
                if (!_systemGp.SymDiff(CheckObject, outterRangeObject, out pathOfSymDiff, EnumConnectAttribute.FID, "", -1, true))
                {
                    string validateMessage = $"城区监测范围一致性检查异常，详情请查看检查日志。";
                    Log(enumOperatorState.Running, enumMessageType.Warning, validateMessage, minProgress);
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, validateMessage));
                    return;
                }
                minProgress += step;

                Log(enumOperatorState.Running, enumMessageType.Message, "开始输出城区监测范围不一致部分...", minProgress);
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    // The result's full path is split into workspace and dataset name. If it
                    // cannot be opened, OpenFeatureClass has already recorded why.
                    IFeatureClass symDiffFeatureClass = OpenFeatureClass(Path.GetDirectoryName(pathOfSymDiff), Path.GetFileName(pathOfSymDiff), minProgress);
                    if (symDiffFeatureClass == null)
                        return;

                    IQueryFilter queryFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(queryFilter);

                    // An empty result means the two extents agree. No record is added here, and
                    // OutMsg then reports that there were no errors.
                    if (symDiffFeatureClass.FeatureCount(queryFilter) < 1)
                        return;

                    // This is a recycling cursor, so the same feature object is reused on each
                    // call. That is why the record below takes ShapeCopy rather than keeping
                    // Shape.
                    IFeatureCursor pCursor = symDiffFeatureClass.Search(queryFilter, true);
                    comReleaser.ManageLifetime(pCursor);
                    // The joined FID fields are named "FID_" followed by each input dataset name.
                    // They are looked up once, outside the loop, and each row is classified by
                    // which of them points to a real feature.
                    int cityRangeWorkspaceField = symDiffFeatureClass.FindField("FID_" + CheckObject.DatasetNames[0]);
                    int outterRangeWorkspaceField = symDiffFeatureClass.FindField("FID_" + cityRangeLayer);
                    IFeature pFeature = null;
                    // 批量读取工具结果集
                    while ((pFeature = pCursor.NextFeature()) != null)
                    {
                        if (pFeature.Shape == null || pFeature.Shape.IsEmpty)
                            continue;
                        // The value is formatted as text and parsed. If parsing fails, the out
                        // value is 0.
                        int.TryParse($"{pFeature.get_Value(cityRangeWorkspaceField)}", out int cityRangeFID);
                        int.TryParse($"{pFeature.get_Value(outterRangeWorkspaceField)}", out int outterRangeFID);

                        string prompt = "";
                        // A part that comes only from the check layer is surplus, and a part that
                        // comes only from the generated extent is missing. For example,
                        // cityRangeFID 5 with outterRangeFID -1 gives "此处多余". Any other
                        // combination leaves the prompt empty.
                        if (cityRangeFID > -1 && outterRangeFID < 0)
                        {
                            prompt = "此处多余";
                        }
                        if (cityRangeFID < 0 && outterRangeFID > -1)
                        {
                            prompt = "此处缺失";
                        }

                        // Each non-empty part becomes one polygon record, carrying the check layer
                        // name, the prompt and a copy of the part's geometry.
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Polygon, enumFaultType.None,
                            $"城区监测范围[{CheckObject.DatasetNames[0]}]与实际范围不一致（{prompt}）。", 0, pFeature.ShapeCopy));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the comparison is logged with its stack trace and added as
                // an error record, so the rule's output still shows why it stopped.
                string content = $"城区监测范围一致性检查异常，原因：{ex.Message}";
                Log(enumOperatorState.Running, enumMessageType.Warning, content + $", 位置:{ex.StackTrace}。", minProgress);
                CheckRecord message = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, content + "。");
                RecordCollection.Add(message);
            }
        }

        /// <summary>
        /// Called from Execute's finally block, so it runs even when a rule stopped early. If
        /// nothing was recorded, a single "no errors" tip is added so the output is never empty.
        /// The records are then written and cleared, and progress is reported as 90 and then 100.
        /// </summary>
        private void OutMsg(string ruleName)
        {
            if (RecordCollection.RecordCount == 0)
            {
                CheckRecord crTip = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Tip, enumFaultType.None, $"没有错误。");
                RecordCollection.Add(crTip);
            }

            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Message, $"开始输出{RecordCollection.RecordCount}检查意见。", 90);
            CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Succeed, enumMessageType.Message, $"完成" + ruleName + "的执行。", 100);
        }

        /// <summary>
        /// Opens a workspace through a factory chosen for the path and returns the named feature
        /// class. On failure it logs and records a message with extraErrorMsg appended, then
        /// returns null. The workspace and factory are released when the using block ends, while
        /// the returned feature class is left for the caller to manage.
        /// </summary>
        private IFeatureClass OpenFeatureClass(string dataBasePath, string layer, int minProcess, string extraErrorMsg = "", bool outputRecord = true)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);
                IWorkspace workspace = workspaceFactory.OpenWorkspace(dataBasePath);
                IFeatureWorkspace pFeatureWorkspace = workspace as IFeatureWorkspace;
                // A workspace that is not a feature workspace is reported as a failed open.
                // Lifetime management is registered only after this test passes.
                if (null == pFeatureWorkspace)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Warning, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！", minProcess);
                    CheckRecord message = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！");
                    RecordCollection.Add(message);
                    return null;
                }
                comReleaser.ManageLifetime(workspace);
                comReleaser.ManageLifetime(workspaceFactory);
                comReleaser.ManageLifetime(pFeatureWorkspace);

                // When outputRecord is true, a blank layer name or a dataset that is absent is
                // logged as a tip, recorded as an error, and answered with null instead of an open
                // attempt.
                if (outputRecord && (string.IsNullOrWhiteSpace(layer) || !workspace.ExistsDataset(layer, esriDatasetType.esriDTFeatureClass)))
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Tip, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。", minProcess);
                    CheckRecord message = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, $"数据[{dataBasePath}]中未找到图层[{layer}]{extraErrorMsg}。");
                    RecordCollection.Add(message);
                    return null;
                }
                IFeatureClass checkRangeFeatureClass = pFeatureWorkspace.OpenFeatureClass(layer);
                return checkRangeFeatureClass;
            }
        }

        /// <summary>
        /// 检查规则的有效性
        /// </summary>
        /// <param name="checkRule">检查规则</param>
        /// <param name="checkDataSources">检查数据集合</param>
        /// <param name="errorMsg">出错消息</param>
        /// <returns>校验的规则是否有效</returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // No rule settings are validated here: the message stays empty and every rule is
            // accepted. Parameter problems are found later, in Execute.
            errorMsg = "";
            return true;
        }

        /// <summary>
        /// 执行数据检查
        /// </summary>
        /// <param name="checkDataSource">当前正被检查的数据</param>
        /// <param name="allCheckDataSources">检查任务的全部数据</param>
        /// <param name="ruleCollection">检查规则集合</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // The data source is set once for all rules, while the current rule, the records and
            // the boundary flag are reset for each one.
            CurrentCheckDataSource = checkDataSource;
            foreach (ICheckRule checkRule in ruleCollection)
            {
                // Each rule starts with an empty record set, so records from one rule cannot leak
                // into the next rule's output.
                RecordCollection.Clear();
                CurrentCheckRule = checkRule;
                Log(enumOperatorState.Running, enumMessageType.Message, "规则" + checkRule.Name + "开始执行...", 1);

                string pathOfCzcdydDataBase = "";
                string pathOfCityRangeDataBase = "";
                string pathOfCityDevelopmentBoundaryDataBase = "";
                // The flag is reset because a previous rule's boundary checks may have cleared it.
                _useCityDevelopmentBoundaryData = true;
                try
                {
                    Log(enumOperatorState.Running, enumMessageType.Message, "开始解析规则参数...", 1);
                    // Fills the parameter properties from the rule. On failure the rule is
                    // skipped, although the finally block still writes its output.
                    if (!ParseRuleParameter(checkRule, out var msg))
                    {
                        Log(enumOperatorState.Complete, enumMessageType.Warning, "规则参数解析失败，退出检查! 失败原因:" + msg, 100);
                        continue;
                    }

                    // Each required input is checked in turn. On the first failure a tip is
                    // logged, an error record is added at progress 2, and continue moves on to the
                    // next rule; the finally block still runs and writes that record.
                    if (CheckObject.DatasetNames.Length < 1)
                    {
                        string message = $"检查图层为空，检查停止。";
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, message, 2);
                        Log(enumOperatorState.Running, enumMessageType.Tip, message, 2);
                        RecordCollection.Add(record);
                        continue;
                    }

                    if (!Directory.Exists(LandChangeFolder))
                    {
                        string message = $"国土变更数据文件夹[{LandChangeFolder}]不存在，停止检查。";
                        Log(enumOperatorState.Running, enumMessageType.Tip, message, 2);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, message, 2));
                        continue;
                    }
                    if (!File.Exists(LandChangeDataNameMapping))
                    {
                        string message = $"国土变更数据名称映射文件[{LandChangeDataNameMapping}]不存在，停止检查。";
                        Log(enumOperatorState.Running, enumMessageType.Tip, message, 2);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, message, 2));
                        continue;
                    }
                    // Looks up the current data source name in the mapping file. Only the first
                    // mapped name is used, to build a path like folder\name.gdb.
                    var pathOfCurrentLandChange = OutterDataParseTool.GetOutterMappingName(LandChangeDataNameMapping, checkDataSource.Name);
                    if (pathOfCurrentLandChange == null || pathOfCurrentLandChange.Count < 1)
                    {
                        string message = $"检查数据[{Path.GetFileName(CurrentCheckDataSource.Name)}]未在国土变更数据名称映射文件[{LandChangeDataNameMapping}]找到对应的国土变更数据名称，停止检查。";
                        Log(enumOperatorState.Running, enumMessageType.Tip, message, 2);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, message, 2));
                        continue;
                    }
                    pathOfCzcdydDataBase = LandChangeFolder + "\\" + pathOfCurrentLandChange[0] + ".gdb";
                    // A file geodatabase is a folder on disk, so it is tested with
                    // Directory.Exists, while the shapefiles below are tested with File.Exists.
                    if (!Directory.Exists(pathOfCzcdydDataBase))
                    {
                        string message = $"国土变更数据[{pathOfCzcdydDataBase}]不存在，停止检查。";
                        Log(enumOperatorState.Running, enumMessageType.Tip, message, 2);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, message, 2));
                        continue;
                    }

                    if (!Directory.Exists(IssuedCityRangeFolder))
                    {
                        string message = $"下发城区监测范围数据文件夹[{IssuedCityRangeFolder}]不存在，停止检查。";
                        Log(enumOperatorState.Running, enumMessageType.Tip, message, 2);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, message, 2));
                        continue;
                    }

                    if (!File.Exists(IssuedCityRangeDataNameMapping))
                    {
                        string message = $"下发城区监测范围数据名称映射文件[{IssuedCityRangeDataNameMapping}]不存在，停止检查。";
                        Log(enumOperatorState.Running, enumMessageType.Tip, message, 2);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, message, 2));
                        continue;
                    }
                    var pathOfIssuedCityRange = OutterDataParseTool.GetOutterMappingName(IssuedCityRangeDataNameMapping, checkDataSource.Name);
                    if (pathOfIssuedCityRange == null || pathOfIssuedCityRange.Count < 1)
                    {
                        string message = $"检查数据[{Path.GetFileName(CurrentCheckDataSource.Name)}]未在下发城区监测范围数据名称映射文件[{IssuedCityRangeDataNameMapping}]中找到对应数据名称，停止检查。";
                        Log(enumOperatorState.Running, enumMessageType.Tip, message, 2);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, message, 2));
                        continue;
                    }
                    // The issued extent path is the folder, the first mapped name and ".shp". A
                    // missing shapefile stops the rule, because the union cannot be built without
                    // it.
                    pathOfCityRangeDataBase = IssuedCityRangeFolder + "\\" + pathOfIssuedCityRange[0] + ".shp";
                    if (!File.Exists(pathOfCityRangeDataBase))
                    {
                        string message = $"下发城区监测范围数据[{pathOfCityRangeDataBase}]不存在，停止检查。";
                        Log(enumOperatorState.Running, enumMessageType.Tip, message, 2);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, message, 2));
                        continue;
                    }

                    // In each of the boundary checks that follow, when boundary data cannot be
                    // found the flag is cleared and the remaining boundary checks are skipped.
                    // The extent is then generated without the boundary.
                    if (!Directory.Exists(CityDevelopmentBoundaryFolder))
                    {
                        string message = $"城市开发边界数据文件夹[{CityDevelopmentBoundaryFolder}]不存在，不使用城市开发边界数据。";
                        Log(enumOperatorState.Running, enumMessageType.Tip, message, 2);
                        _useCityDevelopmentBoundaryData = false;
                    }

                    if (_useCityDevelopmentBoundaryData && !File.Exists(CityDevelopmentBoundaryDataNameMapping))
                    {
                        string message = $"城市开发边界数据名称映射文件[{CityDevelopmentBoundaryDataNameMapping}]不存在，不使用城市开发边界数据。";
                        if (!_useCityDevelopmentBoundaryData) Log(enumOperatorState.Running, enumMessageType.Tip, message, 2);
                        _useCityDevelopmentBoundaryData = false;
                    }
                    // The boundary mapping is consulted only if the folder and mapping file both
                    // exist; otherwise the lookup result is null.
                    var pathOfCityDevelopmentBoundary = _useCityDevelopmentBoundaryData ? OutterDataParseTool.GetOutterMappingName(CityDevelopmentBoundaryDataNameMapping, base.CurrentCheckDataSource.Name) : null;
                    if (_useCityDevelopmentBoundaryData && (pathOfCityDevelopmentBoundary == null || pathOfCityDevelopmentBoundary.Count < 1))
                    {
                        string message = $"检查数据[{Path.GetFileName(CurrentCheckDataSource.Name)}]未在城市开发边界数据名称映射文件[{CityDevelopmentBoundaryDataNameMapping}]找到对应的数据名称，不使用城市开发边界数据。";
                        if (!_useCityDevelopmentBoundaryData) Log(enumOperatorState.Running, enumMessageType.Tip, message, 2);
                        _useCityDevelopmentBoundaryData = false;
                    }

                    // The flag is still set here only if the mapping returned at least one name,
                    // so indexing element 0 is within range.
                    if (_useCityDevelopmentBoundaryData)
                        pathOfCityDevelopmentBoundaryDataBase = CityDevelopmentBoundaryFolder + "\\" + pathOfCityDevelopmentBoundary[0] + ".shp";
                    if (_useCityDevelopmentBoundaryData && !File.Exists(pathOfCityDevelopmentBoundaryDataBase))
                    {
                        string message = $"城市开发边界数据[{pathOfCityDevelopmentBoundaryDataBase}]不存在，不使用城市开发边界数据。";
                        if (!_useCityDevelopmentBoundaryData) Log(enumOperatorState.Running, enumMessageType.Tip, message, 2);
                        _useCityDevelopmentBoundaryData = false;
                    }

                    // A new helper is created for each rule, after every path has been resolved,
                    // and GenerateCityRange and CheckCityRangeConsistant both use it. The finally
                    // block releases it.
                    _systemGp = new SystemGp(Log, 0, 0, "", true);
                    // The extent is generated over progress 10 to 40. A false result means the
                    // failure has already been recorded, so the comparison is skipped.
                    if (!GenerateCityRange(pathOfCzcdydDataBase, pathOfCityRangeDataBase, pathOfCityDevelopmentBoundaryDataBase, out var cityRangeDatabasePath, out var cityRangeLayer, minProgress: 10, maxProgress: 40))
                    {
                        continue;
                    }

                    // The comparison runs over progress 40 to 70 and adds its findings to
                    // RecordCollection. OutMsg writes them in the finally block.
                    CheckCityRangeConsistant(cityRangeDatabasePath, cityRangeLayer, 40, 70);
                }
                catch (Exception ex)
                {
                    // Catches anything not handled inside the two steps, logs it with its stack
                    // trace at progress 80, and records it so that it appears in this rule's
                    // output.
                    string content = $"规则[{checkRule.Name}]执行异常:" + ex.Message;
                    Log(enumOperatorState.Running, enumMessageType.Warning, content + $", 位置:{ex.StackTrace}。", 80);
                    CheckRecord message = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, content + "。");
                    RecordCollection.Add(message);
                }
                finally
                {
                    // Runs for success, every continue and every exception alike, so each rule
                    // writes its records exactly once.
                    OutMsg(checkRule.Name);

                    // The helper is released and a collection is forced to free COM objects and
                    // intermediate data before the next rule starts.
                    _systemGp?.Release();
                    GC.Collect();
                }
            }
        }
    }
}
