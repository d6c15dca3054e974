/*
 * Checks features of the configured layers against the lines that neighbouring counties share
 * inside the current city's boundary. Execute runs once per rule and takes these steps: parse
 * parameters, map the data source name to an administrative code, build the shared lines with
 * GetCommonPolyline, then call CheckMerge for each checked layer. GetCommonPolyline relies on
 * ParseBoundaryParameters, GetUniqueValue and GetCountyCodes to locate, read and group the
 * boundary features. Every step appends to the inherited RecordCollection, which is written out
 * and cleared before the next rule starts. So records never mix between rules.
 */
using System;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using System.Collections.Generic;
using DRAMELIO.Check;
using DRAMELIO.Check.PriorCheck;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Check.BoundaryApplyCheckOperator;
using System.Collections;
using ESRI.ArcGIS.esriSystem;

namespace DRAMELIO.TS.Merge
{
    /// <summary>
    /// Registers the operator with the host framework, supplying its display name, identifier,
    /// category and remark; the VersionAttribute lines that follow form its change log.
    /// </summary>
    [OperatorAttribute("开发者甲", "区县融合接边检查", "6e06a06f-595a-429e-893c-719ea1d5589d","F01", "/", Category="城市空间监测", Remark="检查行政区边界的接边要素是否合理，行政区代码填写是否正确。")]
    [VersionAttribute("开发者甲", "20230928", "检查行政区边界的接边要素是否合理，要素的行政区代码填写是否正确。")]
    [VersionAttribute("开发者甲", "20231009", "要素和边界相交逻辑简单化修改。")]
    [VersionAttribute("开发者甲", "20231024", "调整检查逻辑：1、检查与市边界（只含区县接边边界）相交的要素代码是否合理；2、报出与市边界（只含区县接边边界）相接的要素（未接边），并检查与市边界相接的要素代码是否合理。")]
    [VersionAttribute("开发者甲", "20231026", "修复边界要素是投影坐标系，无法正常检查")]
    [VersionAttribute("开发者乙", "20240522", "修复边界数据获取失败问题")]
    [VersionAttribute("开发者甲", "20240726", "针对边界数据是整个省的区县数据情况，并使用“外部要素”数据来源，单独调整了外部要素的解析，会获取和市级检查成果名称前4位相同的区县边界数据。")]
    [VersionAttribute("开发者甲", "20240728", "兼容边界要素是乡镇组织的情况。")]
    public class Merge: BoundaryApplyCheckOperator
    {
        /// <summary>
        /// The layers to check; Execute walks its DatasetObjects and passes each one's Wherecause
        /// to CheckMerge as the attribute filter.
        /// </summary>
        [ParameterAttribute("检查对象", typeof(GeoObjectValue), "常规设置", "需要进行检查的数据集，当设置有检查对象时，以有检查对象为准", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.FeatureClass)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// Name of the field whose first six characters CheckMerge compares with the city code; a
        /// layer without this field gets a single Fault record and is skipped.
        /// </summary>
        [ParameterAttribute("编码字段", typeof(string), "常规设置", "行政区的编码字段", enumParameterType.Normal, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        public string CodeField { get; set; }
        /// <summary>
        /// Path to the JSON template that maps a data source name to administrative codes; Execute
        /// uses only the first mapped code.
        /// </summary>
        [ParameterAttribute("名称代码映射模板", typeof(string), "常规设置", "数据源名称和行政区代码映射关系模板文件", enumParameterType.CodeFile, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue("*.json")]
        public string DataFieldValueMappingFile { get; set; }

        /// <summary>
        /// Overrides the base flag so the rule shows the boundary option, which defaults to true.
        /// </summary>
        [ParameterAttribute("是否使用边界", typeof(bool), "常规设置", "", enumParameterType.Normal, DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(true)]
        public override bool IsUseBoundary { get; set; }

        /// <summary>
        /// 规则入库前验证，在此验证检查相关的参数配置和检查规则的有效性
        /// </summary>
        /// <param name="checkRule">检查规则</param>
        /// <param name="checkDataSources">检查对象列表，可以是1个或多个检查对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>参数和规则的有效性</returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Validates the check-object parameter against the current data source. Records
            // produced during validation are kept in RecordCollection, and errorMsg is always
            // returned as null, so callers see only the boolean result.
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            GeoObjectValue newResult;
            bool ret = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref checkRecords, out newResult, false);

            // Validation findings are added to the shared collection, so they remain until Execute
            // clears it at the start of a rule.
            RecordCollection.Add(checkRecords);

            errorMsg = null;
            return ret;
        }
        /// <summary>
        /// Runs every rule in the collection against one data source. Each exit path (parameter
        /// failure, missing dictionary, unmapped name, boundary failure, normal end, exception)
        /// writes RecordCollection, clears it and logs the stop message before the next rule
        /// starts.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            foreach (ICheckRule checkRule in ruleCollection)
            {
                // Clearing here and setting CurrentCheckRule first matters, because every helper
                // below reads CurrentCheckRule when it creates records.
                RecordCollection.Clear();
                CurrentCheckRule = checkRule;

                Log(enumOperatorState.Starting, enumMessageType.Info, "开始执行" + checkRule.Name + "...");
                try
                {
                    // ParseRuleParameter fills the parameter properties from the rule, such as
                    // CheckObject, CodeField and the boundary settings. Nothing after it is valid
                    // if it fails, so the rule ends with a single Fault record.
                    string errormsg = null;
                    //解析规则参数
                    if (!ParseRuleParameter(checkRule, out errormsg))
                    {
                        string msg = "规则参数解析失败，原因：" + errormsg + "。";
                        Log(enumOperatorState.Processing, enumMessageType.Error, msg, 10);
                        var error = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.ModelFault, msg, 0);
                        RecordCollection.Add(error);
                        
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Stop, enumMessageType.Info, "完成" + checkRule.Name + "的执行。");
                        continue;
                    }
                    //判断字典文件是否存在
                    if (!File.Exists(DataFieldValueMappingFile))
                    {
                        // Without the mapping file no region code can be found, so the rule ends
                        // early with a Fault record instead of letting the JSON read throw.
                        string msg = "未找到行政区划代码字典文件。";
                        var error = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.ModelFault, msg, 1);
                        Log(enumOperatorState.Starting, enumMessageType.Warning, msg, 1);
                        RecordCollection.Add(error);
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Starting, enumMessageType.Info, $"开始输出{RecordCollection.RecordCount}检查意见。", 96);
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Stop, enumMessageType.Info, "完成" + checkRule.Name + "的执行。");
                        continue;
                    }
                    // Looks up the administrative codes mapped to the data source name. A null or
                    // empty result stops the rule, and only mappingCodes[0] is used further on.
                    List<string> mappingCodes = OutterDataParseTool.GetOutterMappingName(DataFieldValueMappingFile, checkDataSource.Name);
                    //根据映射文件找到对应的code数据, 
                    if (mappingCodes == null || mappingCodes.Count == 0)
                    {
                        string msg = "未能在映射文件中找到" + checkDataSource.Name + "对应的行政区编码。";
                        var error = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.ModelFault, msg, 1);
                        Log(enumOperatorState.Starting, enumMessageType.Warning, msg, 1);
                        RecordCollection.Add(error);
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Starting, enumMessageType.Info, $"开始输出{RecordCollection.RecordCount}检查意见。", 96);
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Stop, enumMessageType.Info, "完成" + checkRule.Name + "的执行。");
                        continue;
                    }
                    // The ComReleaser frees every COM object registered below when the block
                    // exits, whether through continue, the normal end or an exception.
                    using(var release = new ComReleaser())
                    {
                        IGeometryBag boundaryBag = null;

                        Log(enumOperatorState.Starting, enumMessageType.Info, $"开始读取边界数据...");
                        try
                        {
                            // Builds the shared county lines once per rule and reuses them for
                            // every layer. Ownership of the returned bag passes to this releaser.
                            boundaryBag = GetCommonPolyline();
                            Log(enumOperatorState.Starting, enumMessageType.Info, $"获取边界对象成功。");
                            release.ManageLifetime(boundaryBag);
                        }
                        catch (Exception e)
                        {
                            string msg = "获取边界对象失败，无法检查，原因：" + e.Message;
                            var error = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.ModelFault, msg, 0);
                            RecordCollection.Add(error);
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Starting, enumMessageType.Error, msg + "，位置：" + e.StackTrace + "。");
                            CheckRecordWriter.Write(RecordCollection);
                            RecordCollection.Clear();
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Stop, enumMessageType.Info, "完成" + checkRule.Name + "的执行。");
                            // A failure to build the boundary moves on to the next rule, like the
                            // other failures.
                            continue;
                        }
                        // Opens the data source's own workspace, which the checked layers are read
                        // from; it is a separate open from the boundary workspace used by
                        // GetCommonPolyline.
                        IWorkspaceFactory wsf = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);

                        var ws = WorkspaceFactoryExt.OpenWorkspace(wsf, checkDataSource.FullPath) as IFeatureWorkspace;
                        if (ws == null)
                        {
                            // If the workspace cannot be opened as a feature workspace, the loop
                            // moves to the next rule without writing or clearing records for this
                            // one.
                            continue;
                        }
                        release.ManageLifetime(wsf);
                        release.ManageLifetime(ws);
                        // j counts only layers that opened successfully, so a layer that fails to
                        // open reuses the progress value of the next layer.
                        int j = 0;
                        // count is only used inside the loop, so an empty CheckObject never
                        // reaches the division below.
                        int count = CheckObject.DatasetObjects.Count();
                        foreach (var datasetObject in CheckObject.DatasetObjects)
                        {
                            IFeatureClass featureClass;
                            try
                            {
                                featureClass = ws.OpenFeatureClass(datasetObject.Name);
                            }
                            catch (Exception e)
                            {
                                string msg = "图层" + datasetObject.Name + "打开异常或图层缺失。";
                                var error = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.ModelFault, msg, 0);
                                RecordCollection.Add(error);
                                // Progress is 1 + (94 / count) * j with integer division. For
                                // example, count = 3 gives a step of 31, so the values are 1, 32
                                // and 63.
                                Log(enumOperatorState.Starting, enumMessageType.Error, msg, 1 + 94 / count * j);
                                continue;
                            }
                            release.ManageLifetime(featureClass);
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Starting, enumMessageType.Info, $"开始检查{datasetObject.Name}...", 1 + 94 / count * j);
                            // Passes the first mapped code as regionName. CheckMerge reduces it to
                            // a six-character city code, so the code must have at least four
                            // characters.
                            CheckMerge(featureClass, datasetObject.Wherecause, CodeField, boundaryBag, mappingCodes[0], 1 + 94 / count * j);

                            ++j;
                        }
                        // A Pass record is added only when no record of any kind was collected. A
                        // layer-open Fault or a missing-field Fault therefore suppresses it.
                        if (RecordCollection.RecordCount == 0)
                        {
                            var error = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Pass, enumFaultType.ModelFault, "没有错误。");
                            RecordCollection.Add(error);
                        }
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Starting, enumMessageType.Info, $"开始输出{RecordCollection.RecordCount}条检查意见。", 96);
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Stop, enumMessageType.Info, "完成" + checkRule.Name + "的执行。");
                    }
                }
                catch (Exception e)
                {
                    // Any exception not handled above, including a regionName shorter than four
                    // characters in CheckMerge, ends only this rule. A brief Fault record is
                    // stored, and the full message with stack trace goes to the log.
                    string briefmsg = "规则[" + checkRule.Name + "]执行异常:" + e.Message;
                    string msg = "规则[" + checkRule.Name + "]执行异常:" + e.Message + ", 位置:" + e.StackTrace;
                    var error = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.ModelFault, briefmsg);
                    RecordCollection.Add(error);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Starting, enumMessageType.Error, msg, 100);
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Stop, enumMessageType.Info, "完成" + checkRule.Name + "的执行。");
                }

            }
        }

        /// <summary>
        /// Runs two spatial searches against the shared county lines. Features found by the first
        /// search are checked for a wrong code. Features found by the second (touches) search are
        /// reported as not joined, and their code is checked too. minProgress is only passed on to
        /// logs and records.
        /// </summary>
        private void CheckMerge(IFeatureClass featureClass, string whereClause, string codeField, IGeometryBag commonLine , string regionName, float minProgress)
        {
            // A null layer or null boundary is logged but adds no record, so the rule can still
            // end with a Pass record.
            if (featureClass == null)
            {
                Log(enumOperatorState.Stop, enumMessageType.Error, $"{CurrentCheckRule.Name}" + "检查图层为空。", (int)minProgress);
                return;
            }
                
            if (commonLine == null)
            {
                Log(enumOperatorState.Stop, enumMessageType.Error, $"{CurrentCheckRule.Name}" + "边界数据为空。", (int)minProgress);
                return;
            }
                
            // A missing code field adds a Fault record and returns before any search, because both
            // loops index fields by codeFieldIndex.
            int codeFieldIndex = featureClass.FindField(codeField);
            if (codeFieldIndex < 0)
            {
                string msg = "检查图层" + (featureClass as IDataset)?.Name + "缺失编码字段" + codeField + "。";
                Log(enumOperatorState.Stop, enumMessageType.Error, msg, (int)minProgress);
                var error = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.ModelFault, msg, 1);
                RecordCollection.Add(error);
                return;
            }
            using (var release = new ComReleaser())
            {
            //搜索接边的要素
                var spatialFilter = new SpatialFilterClass();
                release.ManageLifetime(spatialFilter);
                // The layer's Wherecause restricts both searches to the same attribute subset.
                spatialFilter.WhereClause = whereClause;
                spatialFilter.Geometry = commonLine;
                // When the shared lines are in a projected coordinate system, they are projected
                // to the layer's spatial reference before searching, so both geometries use one
                // system.
                if (commonLine.SpatialReference is ProjectedCoordinateSystem)
                {
                    //投影坐标系的化默认文档坐标系
                    commonLine.Project((featureClass as IGeoDataset).SpatialReference);
                }
                //多曲线包含投影到单条曲线上的线面关系只有相交，但是相交也有可能是边
                if (featureClass.ShapeType == esriGeometryType.esriGeometryPolygon && commonLine.GeometryType == esriGeometryType.esriGeometryPolygon)
                {
                    // Overlaps is chosen only when both the layer and the boundary geometry report
                    // polygon type. Otherwise Crosses finds features whose interior passes across
                    // the shared line.
                    spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelOverlaps;
                }
                else
                {
                    spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelCrosses;
                }

                // The cursor is recycling, so each NextFeature call reuses the row object. Values
                // are read before the next call.
                IFeatureCursor featureCursor= featureClass.Search(spatialFilter, true);
                release.ManageLifetime(featureCursor);

                //处理接边的要素
                IFeature feature = featureCursor.NextFeature();
                release.ManageLifetime(feature);

                //检查code match
                string regionCode = regionName.Substring(0, 4) + "00"; // 市范围
                
                // Every feature the first search returns is expected to carry the city code in its
                // first six characters.
                while (feature != null)
                {
                    // A null field value becomes an empty string, which fails the length test and
                    // is reported as wrong.
                    string codevalue = feature.Value[codeFieldIndex]?.ToString() ?? "";
                    // Worked example: regionName "320583" gives regionCode "320500". A value
                    // "320500123" passes, while "320583001" or "3205" produces an Error record
                    // with the feature's shape.
                    if (codevalue.Length < 6 || !codevalue.Substring(0, 6).Equals(regionCode))
                    {
                        string msg = string.Format("{0}图层要素{1}字段{2}填写值“{3}”不合理（因为该要素与边界要素相交，前6位应填写市区代码“{4}”）。",
                            (featureClass as IDataset)?.Name, feature.OID, codeField, feature.Value[codeFieldIndex], regionCode);
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.ModelFault,
                            msg, (int)minProgress, feature.ShapeCopy);
                        RecordCollection.Add(record);
                    }
                    feature = featureCursor.NextFeature();
                }
                //处理未接边的要素
                SpatialFilterClass sfClass1 = new SpatialFilterClass();
                // A second filter with the same attribute subset and boundary, using Touches:
                // these features meet the shared line only at their edge and do not cross it.
                release.ManageLifetime(sfClass1);
                sfClass1.WhereClause = whereClause;
                sfClass1.Geometry = commonLine;
                sfClass1.SpatialRel = esriSpatialRelEnum.esriSpatialRelTouches;
                IFeatureCursor featureCursor2 = featureClass.Search(sfClass1, true);
                release.ManageLifetime(featureCursor2);

                IFeature feature2 = featureCursor2.NextFeature();
                release.ManageLifetime(feature2);

                // Each touching feature always produces a "not joined" record. It gets a second
                // record when its code also fails the same six-character test, so one feature can
                // add two records.
                while (feature2 != null)
                {
                    {
                        string msg = string.Format("{0}图层要素{1}未接边（因为该要素与边界要素相接）。", (featureClass as IDataset)?.Name, feature2.OID);
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.ModelFault,
                            msg, (int)minProgress, feature2.ShapeCopy);
                        RecordCollection.Add(record);
                        string codevalue = feature2.Value[codeFieldIndex]?.ToString() ?? "";
                        if (codevalue.Length < 6 || !codevalue.Substring(0, 6).Equals(regionCode))
                        {
                            string msg2 = string.Format("{0}图层要素{1}字段{2}填写值“{3}”不合理（因为该要素与边界要素相接，前6位应填写市区代码“{4}”）。",
                                (featureClass as IDataset)?.Name, feature2.OID, codeField, feature2.Value[codeFieldIndex], regionCode);
                            var record2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.ModelFault,
                                msg2, (int)minProgress, feature2.ShapeCopy);
                            RecordCollection.Add(record2);
                        }
                    }
                    feature2 = featureCursor2.NextFeature();
                }
                
                
            }
        }

        /// <summary>
        /// Holds the most recent county union. After the loop its spatial reference is the one
        /// given to the result bag.
        /// </summary>
        private IGeometry _unionGeometryTemp;
        private bool _isInitialUnionGeometryTemp = false;
        /// <summary>
        /// Builds the lines shared by pairs of counties. It unions the boundary features of each
        /// county, takes that union's outline, then intersects every pair of outlines and keeps the
        /// one-dimensional parts. Each failure throws, and Execute turns the exception into a Fault
        /// record.
        /// </summary>
        private IGeometryBag GetCommonPolyline()
        {
            // The boundary's workspace, class name and filter depend on BoundarySourceType. An
            // empty path or class name is treated as a parse failure.
            ParseBoundaryParameters(out string workspaceFullPath, out string featureClassName, out string whereCause);


            if (string.IsNullOrWhiteSpace(workspaceFullPath) || string.IsNullOrWhiteSpace(featureClassName)) throw new Exception($"未能成功解析边界参数");
            

            IWorkspaceFactory wsf = null;
            IFeatureWorkspace ws = null;
            IFeatureClass fc = null;
            IQueryFilter qf = null;
            IEnumGeometry enumGeometry = null;
            try
            {
                wsf = WorkspaceFactoryUtil.CreateFromPath(workspaceFullPath);
                ws = WorkspaceFactoryExt.OpenWorkspace(wsf, workspaceFullPath) as IFeatureWorkspace;
                fc = ws?.OpenFeatureClass(featureClassName);

                if (fc == null) throw new Exception($"打开边界数据[{workspaceFullPath}\\{featureClassName}]失败。");
                if (fc?.ShapeType != esriGeometryType.esriGeometryPolyline && fc?.ShapeType != esriGeometryType.esriGeometryPolygon) throw new Exception($"边界数据[{workspaceFullPath}\\{featureClassName}]不是线要素或面要素，无法提取边界");
                string regionCodeFieldName = "XZQDM";
                // The boundary class must have the fixed XZQDM field, because counties are grouped
                // by its values.
                if (fc?.FindField(regionCodeFieldName) < 0) throw new Exception($"边界数据[{workspaceFullPath}\\{featureClassName}]缺失字段“{regionCodeFieldName}”，无法提取区县边界的共边线");
                // Collects the distinct region codes of the whole boundary class. The source where
                // clause is not applied here, only in the per-county query.
                List<string> uniqueCodes = GetUniqueValue(fc, regionCodeFieldName);
                //下面遍历全部区县级内容
                /// 边界要素是乡镇级数据时，转换成区县级数据
                bool isTownCodeBase = false;
                // Only the first code's length is tested. If it is longer than six characters, all
                // codes are treated as town codes and reduced to six-character county prefixes.
                if (uniqueCodes.Count > 0 && uniqueCodes.First().Length > 6)
                {
                    isTownCodeBase = true;
                    //使用联合的方式，将整个区划拆分为更少的区县级几何要素
                    uniqueCodes = this.GetCountyCodes(uniqueCodes);
                }
                IGeometryBag unionGeometryBags = new GeometryBagClass();
                foreach (var countyCode in uniqueCodes)
                {
                    // Doubling single quotes keeps a code containing a quote inside the SQL string
                    // literal.
                    string safeCountyCode = countyCode.Replace("'", "''");
                    if (isTownCodeBase)
                    {
                        // With town-level data, a county matches all its towns through a prefix
                        // LIKE. For example, county "320583" selects "320583101" and "320583102".
                        qf = !string.IsNullOrWhiteSpace(whereCause) ? new QueryFilterClass { WhereClause = $"({whereCause}) and ({regionCodeFieldName} LIKE '{safeCountyCode}%') " } : new QueryFilterClass { WhereClause = $"{regionCodeFieldName} LIKE '{safeCountyCode}%' " };
                    }
                    else
                    {
                        // With county-level data, each code selects its features by exact match,
                        // combined with the source where clause when one is set.
                        qf = !string.IsNullOrWhiteSpace(whereCause) ? new QueryFilterClass { WhereClause = $"({whereCause}) and ({regionCodeFieldName} = '{safeCountyCode}') " } : new QueryFilterClass { WhereClause = $"{regionCodeFieldName} = '{safeCountyCode}' " };
                    }

                    // A county with no features under the combined filter adds no outline and is
                    // skipped.
                    var countyFCount = fc.FeatureCount(qf);
                    if (countyFCount < 1)
                    {
                        //记录日志，当前区划没有检索到要素，暂时不处理
                        continue;
                    }
                    // The selection feeds the geometry enumerator, so ConstructUnion can merge all
                    // of the county's shapes in one call.
                    var sel = fc.Select(qf, esriSelectionType.esriSelectionTypeHybrid, esriSelectionOption.esriSelectionOptionNormal, null);
                    enumGeometry = new EnumFeatureGeometryClass();
                    (enumGeometry as IEnumGeometryBind).BindGeometrySource(null, sel);
                    // An empty geometry of the class's shape type serves as the target of the
                    // union.
                    new GeometryEnvironmentClass().CreateEmptyGeometryByType(fc.ShapeType, out IGeometry emptyGeometry);
                    (emptyGeometry as ITopologicalOperator).ConstructUnion(enumGeometry);
                    // A clone is stored, so the outline and spatial reference taken below come
                    // from a separate geometry instance.
                    _unionGeometryTemp = (emptyGeometry as IClone)?.Clone() as IGeometry;
                    // Boundary turns a merged polygon into its outline polyline. For a polyline
                    // layer the merged line itself is used as the outline.
                    var polyLine = fc.ShapeType == esriGeometryType.esriGeometryPolyline ? _unionGeometryTemp as IPolyline : (_unionGeometryTemp as ITopologicalOperator)?.Boundary as IPolyline;
                    polyLine.SpatialReference = ((_unionGeometryTemp.SpatialReference as IClone)?.Clone()) as ISpatialReference;

                    // Reset on every county; all counties come from one class, so the last value
                    // stands for all of them.
                    unionGeometryBags.SpatialReference = ((_unionGeometryTemp.SpatialReference as IClone)?.Clone()) as ISpatialReference;
                    (unionGeometryBags as IGeometryCollection).AddGeometry(polyLine);
                    // The per-county filter, selection and enumerator are released on each pass.
                    // The finally block releases only the last values assigned to qf and
                    // enumGeometry.
                    ComReleaser.ReleaseCOMObject(qf);
                    ComReleaser.ReleaseCOMObject(sel);
                    ComReleaser.ReleaseCOMObject(enumGeometry);
                }
                // Set after the loop and not read elsewhere in this class.
                _isInitialUnionGeometryTemp = true;
                // No outline means no county matched the filter, which is reported through the
                // source where clause in the message.
                if ((unionGeometryBags as IGeometryCollection).GeometryCount == 0)
                {
                    throw new Exception($"数据[{workspaceFullPath}\\{featureClassName}]中没有符合[{whereCause}]的边界几何要素");
                }

                IGeometryBag result = new GeometryBagClass();
                IGeometryCollection unionGeometryCollection = unionGeometryBags as IGeometryCollection;
                result.SpatialReference = ((_unionGeometryTemp.SpatialReference as IClone)?.Clone()) as ISpatialReference;

                // Every unordered pair is intersected once. With three outlines the pairs are
                // (0,1), (0,2) and (1,2), giving up to three shared-line parts. Only null results
                // are skipped.
                for (int i = 0; i < unionGeometryCollection.GeometryCount - 1; i++)
                {
                    for (int j = i + 1; j < unionGeometryCollection.GeometryCount; j++)
                    {
                        var fst = (unionGeometryCollection.Geometry[i] as ITopologicalOperator);
                        if (fst == null)
                        { continue; }
                        var intersectGeometry = fst.Intersect(unionGeometryCollection.Geometry[j], esriGeometryDimension.esriGeometry1Dimension);
                        if (intersectGeometry != null)
                        {
                            (result as IGeometryCollection).AddGeometry(intersectGeometry);
                        }
                    }
                }
                // With a single county there is no pair, so that county's own outline becomes the
                // whole boundary.
                if (unionGeometryCollection.GeometryCount == 1)
                {
                    (result as IGeometryCollection).AddGeometry(unionGeometryCollection.Geometry[0]);
                }
                // The result bag is not released here; the caller registers it with its own
                // releaser.
                return result;
            }
            finally
            {
                
                // Releases the boundary COM objects and unlocks the workspace factory whether the
                // method returns or throws, then forces a collection to free the remaining
                // wrappers.
                ComReleaser.ReleaseCOMObject(enumGeometry);
                ComReleaser.ReleaseCOMObject(qf);
                ComReleaser.ReleaseCOMObject(fc);
                ComReleaser.ReleaseCOMObject(ws);
                if (wsf != null)
                {
                    WorkspaceFactoryExt.UnLock(wsf);
                    ComReleaser.ReleaseCOMObject(wsf);
                }
                GC.Collect();
            }
        }


        /// <summary>
        /// Fills the boundary location from one of three sources and throws a descriptive exception
        /// when a required setting is missing or a mapping returns zero or several matches. All
        /// three outputs start empty, so an early throw never leaves stale values.
        /// </summary>
        private void ParseBoundaryParameters(out string workspaceFullPath, out string featureClassName, out string whereCause)
        {
            workspaceFullPath = string.Empty;
            featureClassName = string.Empty;
            whereCause = string.Empty;
            switch (BoundarySourceType)
            {
                // Boundary is a layer of the checked data itself, so the current data source's
                // path is used with exactly one configured dataset and its filter.
                case enumBoundarySourceType.InnerDatasetBoundary:
                    if (BoundaryObject == null || BoundaryObject.DatasetObjCount != 1) throw new Exception("边界是检查数据某层，但是规则参数未设置或数量不为1");
                    workspaceFullPath = this.CurrentCheckDataSource.FullPath;
                    featureClassName = BoundaryObject.DatasetNames[0];
                    whereCause = BoundaryObject.DatasetObjects.ElementAt(0).Wherecause;
                    break;
                // Boundary is an external feature dataset. The data source name must map to
                // exactly one value.
                case enumBoundarySourceType.OuterDataBoundary:
                    if (string.IsNullOrWhiteSpace(BoundaryDataPath)) throw new Exception($"边界来自外部要素，但边界数据名称未设置");
                    if (string.IsNullOrWhiteSpace(BoundaryDataFieldName)) throw new Exception($"边界来自外部要素，但边界字段名称未设置");
                    if (string.IsNullOrWhiteSpace(BoundaryDataFieldValueMappingFile)) throw new Exception($"边界来自外部要素，但字段属性值映射模板文件未设置");
                    List<string> mappingValues = OutterDataParseTool.GetOutterMappingName(BoundaryDataFieldValueMappingFile, CurrentCheckDataSource.Name);
                    if (mappingValues.Count == 0)
                        throw new Exception($"根据映射文件[{BoundaryDataFieldValueMappingFile}]，当前数据[{CurrentCheckDataSource.Name}]没有映射值");
                    if (mappingValues.Count > 1)
                        throw new Exception($"根据映射文件[{BoundaryDataFieldValueMappingFile}]，当前数据[{CurrentCheckDataSource.Name}]有多个映射值[{string.Join(",", mappingValues)}]");
                    // The filter keeps features whose boundary field starts with the first four
                    // characters of the mapped value. For example, "320583" gives LIKE '3205%',
                    // which keeps the city's counties. A value shorter than four characters
                    // throws.
                    whereCause = $"{BoundaryDataFieldName} LIKE '{mappingValues[0].Substring(0, 4).Replace("'", "''")}%'";
                    // For a shapefile path the file itself is the workspace and its name without
                    // extension is the class. Any other path also needs an explicit class name.
                    if (Path.GetExtension(BoundaryDataPath).ToUpper().Contains("SHP"))
                    {
                        workspaceFullPath = BoundaryDataPath;
                        featureClassName = Path.GetFileNameWithoutExtension(BoundaryDataPath);
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(BoundaryDataFeatureClassName)) throw new Exception($"边界来自外部要素，但边界要素类名称未设置");
                        workspaceFullPath = BoundaryDataPath;
                        featureClassName = BoundaryDataFeatureClassName;
                    }
                    break;
                // Boundary is one external file picked by the mapping template. Exactly one file
                // must match.
                case enumBoundarySourceType.OuterFileBoundary:
                    if (string.IsNullOrWhiteSpace(BoundaryFileDirectory)) throw new Exception($"边界来自外部文件，但边界文件目录未设置");
                    if (string.IsNullOrWhiteSpace(BoundaryFileNameMappingFile)) throw new Exception($"边界来自外部文件，但边界文件映射模板文件未设置");
                    if (string.IsNullOrWhiteSpace(BoundaryFileFormat)) throw new Exception($"边界来自外部文件，但边界文件数据格式未设置");
                    List<string> mappingFiles = OutterDataParseTool.GetOutterMappingFiles(BoundaryFileDirectory, BoundaryFileNameMappingFile, CurrentCheckDataSource.Name, BoundaryFileFormat);
                    if (mappingFiles.Count == 0)
                        throw new Exception($"根据映射文件[{BoundaryFileNameMappingFile}]，当前数据[{CurrentCheckDataSource.Name}]没有映射文件");
                    if (mappingFiles.Count > 1)
                        throw new Exception($"根据映射文件[{BoundaryFileNameMappingFile}]，当前数据[{CurrentCheckDataSource.Name}]有多个映射文件[{string.Join(",", mappingFiles)}]");
                    workspaceFullPath = mappingFiles[0];
                    // A shapefile needs no layer setting and has no filter. Other formats take the
                    // single layer and filter from BoundaryFileBoundaryObject.
                    if (BoundaryFileFormat.ToUpper().Contains("SHP"))
                    {
                        featureClassName = Path.GetFileNameWithoutExtension(workspaceFullPath);
                        whereCause = string.Empty;
                    }
                    else
                    {
                        if (BoundaryFileBoundaryObject == null || BoundaryFileBoundaryObject.DatasetObjCount != 1) throw new Exception("边界是外部文件某层时，但是规则参数未设置或数量不为1");
                        featureClassName = BoundaryFileBoundaryObject.DatasetNames[0];
                        whereCause = BoundaryFileBoundaryObject.DatasetObjects.ElementAt(0).Wherecause;
                    }
                    break;
                // Any other source type leaves the boundary undefined, so parsing stops here.
                default:
                    throw new Exception("边界来源类型设置不正确");
            }
        }

        /// <summary>
        /// 获取要素某字段的唯一值列表
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private List<string> GetUniqueValue(IFeatureClass featureClass, string fieldName)
        {
            // Reads distinct values of one field through DataStatistics over a cursor that fetches
            // only that field. Null values are returned as empty strings, and the order is
            // whatever the statistics object yields.
            using (var release = new ComReleaser())
            {
                IQueryFilter qf = new QueryFilterClass();
                release.ManageLifetime(qf);
                qf.AddField(fieldName);

                IFeatureCursor fCur = featureClass.Search(qf, true);
                release.ManageLifetime(fCur);
                ICursor cur = fCur as ICursor;

                IDataStatistics ds = new DataStatisticsClass();
                release.ManageLifetime(ds);
                ds.Field = fieldName;
                ds.Cursor = cur;

                System.Collections.IEnumerator enumerator = ds.UniqueValues;
                release.ManageLifetime(enumerator);
                enumerator.Reset();
                List<string> list = new List<string>();
                while (enumerator.MoveNext())
                    list.Add((enumerator.Current)?.ToString() ?? "");
                return list;
            }
        }

        /// <summary>
        /// Reduces codes to six-character county prefixes and drops duplicates, keeping first-seen
        /// order. For example, "320583101", "320583102" and "320584001" give "320583" and "320584".
        /// Codes of six characters or fewer are kept whole.
        /// </summary>
        private List<string> GetCountyCodes(List<string> townCodes)
        {
            List<string> countyCodes = new List<string>();
            foreach (var townCode in townCodes)
            {
                string countyCode = townCode.Length > 6 ? townCode.Substring(0, 6) : townCode;
                if (!countyCodes.Contains(countyCode))
                {
                    countyCodes.Add(countyCode);
                }
            }
            return countyCodes;
        }
    }
}
