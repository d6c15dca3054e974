/*
 * Checks, for each rule run against one data source, whether line features of a check layer stand
 * in the configured spatial relation to features of a related layer, and writes a fault record for
 * each feature or geometry that breaks it. Execute parses the parameters, points every layer
 * parameter at the current data source and verifies the layers. It then dispatches on
 * SpatialRelation to one strategy: a relation selection through _gpHelper, a touch-based id
 * selection, a topology run with a vertex test, or an intersect output read row by row. Most
 * strategies reduce to a list of check-feature OIDs as strings, which OutPutErrorRecordByFeatureId
 * turns into records capped by MaxAllowResultNum. Records build up in RecordCollection per rule,
 * and OutMsg writes and clears them in Execute's finally block, which then releases the GP
 * helpers. Progress runs from 0 to 100, and each check gets the range 10 to 70 and splits it
 * evenly among its steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using DRAMELIO.Check;
using DRAMELIO.Check.FeatureRelation;
using DRAMELIO.Check.GP;
using DRAMELIO.Check.GP.Enum;
using DRAMELIO.Check.Topology;
using DRAMELIO.Data;
using DRAMELIO.Data.ArcGIS;

using DRAMELIO.Vector.LineLineRelationGP.Enum;

namespace DRAMELIO.Vector.LineLineRelationGP
{
    [Operator("王小明", "线线关系检查（GP）", "b2396721-b7cd-4fd1-82db-f0912a113fde", "F01", "检查线线要素空间关系的合理性", Category = "要素关系")]
    [Version("王小明", "20240123", "添加线线要素空间关系检查")]
    [Version("王小明", "20240913", "检查算子优化调整")]
    public class LineLineRelationGPOp : CheckOperator
    {
        #region 检查属性

        /// <summary>
        /// 待检查的要素类名称和要素过滤条件
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "线线关系检查参数", "待检查的要素类名称和要素过滤条件", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.Feature)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// The layer the check features are compared with. Execute replaces its DefineDataFullPath
        /// with the current data source path. The methods that open the layer themselves (overlap,
        /// touch and topology checks, and output) use only its first dataset entry, through
        /// GetFirstGeoData.
        /// </summary>
        [Parameter("相关对象", typeof(GeoObjectValue), "线线关系检查参数", "相关要素类名称和要素过滤条件", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.Feature)]
        public GeoObjectValue RelatedObject { get; set; }

        /// <summary>
        /// 要素的空间关系，符合“检查要素+空间关系+相关要素”判断条件的为合理要素，否则将会报错
        /// </summary>
        [Parameter("空间关系", typeof(EnumLineLineRelation), "线线关系检查参数", "要素的空间关系，符合“检查要素+空间关系+相关要素”判断条件的为合理要素，否则将会报错", enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(EnumLineLineRelation.Intersect)]
        public EnumLineLineRelation SpatialRelation { get; set; }

        /// <summary>
        /// 检查要素与相关要素的距离小于此值时，将会被过滤掉，缺省值为-1
        /// </summary>
        [Parameter("检查缓冲距离", typeof(double), "线线关系检查参数", "检查要素与相关要素的距离小于此值时，将会被过滤掉，缺省值为-1", enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(-1.0)]
        [ParameterEnable(false, "SpatialRelation", EnumLineLineRelation.Intersect | EnumLineLineRelation.Disjoint)]
        public double CheckBuffer { get; set; }

        /// <summary>
        /// 过滤检查结果的要素集
        /// </summary>
        [Parameter("过滤对象", typeof(GeoObjectValue), "过滤设置", "过滤检查结果的要素集", enumParameterType.GeoObject, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.Table | enumDatasetType.Feature | enumDatasetType.Raster)]
        public GeoObjectValue FilterObject { get; set; }

        /// <summary>
        /// 检查要素与过滤要素的距离小于此值时，将会被过滤掉，缺省值为-1
        /// </summary>
        [Parameter("过滤缓冲距离", typeof(double), "过滤设置", "检查要素与过滤要素的距离小于此值时，将会被过滤掉，缺省值为-1", enumParameterType.String, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue(-1.0)]
        public double FilterBuffer { get; set; }

        /// <summary>
        /// 输出的错误或者无效要素的个数为正整数，当错误个数大于该值时，不再一一输出具体的错误或无效要素。
        /// </summary>
        [Parameter("结果限制条数", typeof(int), "结果输出限制参数", "当错误个数大于该值时，不再一一输出，会提示数据中存在系统性错误", enumParameterType.String, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        [ParameterDefaultValue(500)]
        public int MaxAllowResultNum { get; set; }

        /// <summary>
        /// 长度过滤，小于该长度的结果将不进行输出，-1为不进行过滤
        /// </summary>
        [Parameter("长度过滤", typeof(double), "结果输出限制参数", "当长度小于该值时，不再输出相关要素", enumParameterType.String, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        [ParameterDefaultValue(-1.0)]
        public double MinAreaOrLength { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// Selection helper behind every SelectByLayer call and its progress sub-range. Execute
        /// creates a new one for each rule just before dispatching and releases it in its finally
        /// block. It is built with this operator's Log method as its logging callback.
        /// </summary>
        private PythonGP _gpHelper;
        /// <summary>
        /// Created only by CheckNotOverlap when first needed, then kept across rules. Execute's
        /// finally block calls Release on it after every rule, and a later overlap rule reuses the
        /// same instance.
        /// </summary>
        private SystemGp _systemGp;

        #endregion

        /// <summary>
        /// Returns true only if the layer opens and, when counting applies, its where clause
        /// selects at least one feature. With an empty where clause or verifyCount false, the layer
        /// only has to open. A positive count leaves the using block and reaches the final return
        /// true. Every failure is logged or recorded here or in OpenFeatureClass, and Execute then
        /// skips the rule.
        /// </summary>
        private bool VerifyLayer(string databasePath, string layerName, string whereClause, int minProcess, bool verifyCount = true)
        {
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    // When OpenFeatureClass returns null it has already logged and recorded the
                    // cause.
                    IFeatureClass featureClass = OpenFeatureClass(databasePath, layerName, minProcess);

                    if (featureClass == null)
                        return false;

                    comReleaser.ManageLifetime(featureClass);

                    // An unfiltered layer passes without a count, so an empty layer is accepted
                    // here.
                    if (string.IsNullOrWhiteSpace(whereClause) || !verifyCount)
                        return true;

                    IQueryFilter queryFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(featureClass);

                    queryFilter.WhereClause = whereClause;
                    try
                    {
                        int count = featureClass.FeatureCount(queryFilter);
                        // Only a warning is logged and no record is added. If the rule has no
                        // other record, OutMsg later writes just the normal no-error result record
                        // for it.
                        if (count < 1)
                        {
                            string strErrorMsg = "图层" + layerName + "[" + whereClause + "]要素数量为空。";
                            this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Error, enumMessageType.Warning, strErrorMsg, minProcess);
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        OutputException(ex, minProcess, string.IsNullOrWhiteSpace(whereClause) ? $"图层{layerName}要素数量查询失败" : $"图层{layerName}({whereClause})要素数量查询失败");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the count query, such as an exception from creating or
                // opening the workspace, which OpenFeatureClass lets propagate.
                OutputException(ex, minProcess, $"图层{layerName}({whereClause})验证异常");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 打开要素类
        /// 如果验证出错，则记录检查意见，并释放要素类。
        /// </summary>
        /// <param name="dataBasePath">数据库</param>
        /// <param name="layer">要素类</param>
        /// <param name="extraErrorMsg">附加在错误意见后面的字符串</param>
        /// <returns></returns>
        private IFeatureClass OpenFeatureClass(string dataBasePath, string layer, int minProcess, string extraErrorMsg = "")
        {
            // Opens the named feature class in the workspace at dataBasePath. The class is not
            // handed to this method's ComReleaser, so the caller takes over its lifetime, while
            // the workspace objects are released when the using block ends. If the workspace is
            // not a feature workspace, or the layer name is blank or absent, the method logs the
            // problem, adds a rule-error record and returns null. extraErrorMsg is appended to
            // both of those messages.
            IWorkspaceFactory enterpriseWorkspaceFactory = null;

            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    enterpriseWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);

                    IWorkspace inputWorkspace = enterpriseWorkspaceFactory.OpenWorkspace(dataBasePath);
                    IFeatureWorkspace inputFeatureWorkspace = inputWorkspace as IFeatureWorkspace;

                    if (inputFeatureWorkspace == null)
                    {
                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, $"数据[{dataBasePath}]打开失败{extraErrorMsg}！", minProcess);

                        //添加检测记录: 打开数据失败!
                        CheckRecord checkRecordDataOpenFailed = CheckRecord.Create(
                            this.CurrentCheckDataSource,
                            this.CurrentCheckRule,
                            DRAMELIO.Check.enumRecordType.RuleFaultAndError,
                            DRAMELIO.Check.enumFaultType.UnknowFaultType,
                            $"数据[{dataBasePath}]打开失败{extraErrorMsg}！",
                            0,
                            null);
                        RecordCollection.Add(checkRecordDataOpenFailed);
                        return null;
                    }

                    comReleaser.ManageLifetime(inputWorkspace);
                    comReleaser.ManageLifetime(inputFeatureWorkspace);

                    // Checking for the dataset first turns a missing layer into a warning and a
                    // fault record instead of an exception from OpenFeatureClass.
                    if (string.IsNullOrWhiteSpace(layer) || !inputWorkspace.ExistsDataset(layer, esriDatasetType.esriDTFeatureClass))
                    {
                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Error, enumMessageType.Warning,
                            string.Format(@"数据[{0}]中未找到图层[{1}]{2}。", dataBasePath, layer, extraErrorMsg), minProcess);

                        //添加检测记录: 数据中未找到图层!
                        CheckRecord checkRecordNoDatasetMsg = CheckRecord.Create(
                            this.CurrentCheckDataSource,
                            this.CurrentCheckRule,
                            DRAMELIO.Check.enumRecordType.RuleFaultAndError,
                            DRAMELIO.Check.enumFaultType.UnknowFaultType,
                            string.Format(@"数据[{0}]中未找到图层[{1}]{2}。", dataBasePath, layer, extraErrorMsg),
                            0,
                            null);
                        RecordCollection.Add(checkRecordNoDatasetMsg);
                        return null;
                    }

                    IFeatureClass featureClass = inputFeatureWorkspace.OpenFeatureClass(layer);

                    return featureClass;
                }
            }
            finally
            {
                // Runs on every exit, including a return from inside the using block and a thrown
                // exception, so a created factory is unlocked before its release.
                if (enterpriseWorkspaceFactory != null)
                {
                    WorkspaceFactoryExt.UnLock(enterpriseWorkspaceFactory);
                }

                ComReleaser.ReleaseCOMObject(enterpriseWorkspaceFactory);
            }
        }

        /// <summary>
        /// 针对两个图层的空间关系检查
        /// </summary>
        /// <param name="spatialRelation"></param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void CheckSpatialRelationByLayer(EnumSpatialRelation spatialRelation, int minProcess, int maxProcess, bool invert = false)
        {
            try
            {
                // Splits the range in two halves, one for the selection and one for the output.
                // For 10 and 70 the step is 30, so the selection reports progress from 10 to 40
                // and output starts at 40. Every id the selection returns is reported as an error,
                // so invert sets the direction: Execute passes Intersect with true for the
                // Intersect rule and with false for the Disjoint rule.
                var everyStep = (maxProcess - minProcess) / 2;
                _gpHelper.ModifyProcess(minProcess, minProcess + everyStep);
                // The filter layer goes to the selection as a one-item list together with
                // FilterBuffer. CheckBuffer is passed as the selection's buffer distance.
                var isSucceed = _gpHelper.SelectByLayer(CheckObject, RelatedObject, spatialRelation, out var featureIds, CheckBuffer, invert, new List<GeoObjectValue> { FilterObject }, FilterBuffer);
                // A failed selection adds one rule-error record naming the relation and stops
                // before any output. The record text points to the check log for details.
                if (!isSucceed)
                {
                    CheckRecord recordError = CheckRecord.Create(
                        this.CurrentCheckDataSource,
                        this.CurrentCheckRule,
                        enumRecordType.RuleFaultAndError,
                        enumFaultType.UnknowFaultType,
                        $"空间查询（{EnumTool.GetDisplayName(spatialRelation)}）执行异常，详情请查看检查日志。",
                        0,
                        null);
                    this.RecordCollection.Add(recordError);

                    return;
                }

                minProcess += everyStep;

                OutPutErrorRecordByFeatureId(featureIds, minProcess);
            }
            catch (Exception ex)
            {
                // An exception becomes a rule-error record and a log entry at the progress reached
                // so far.
                OutputException(ex, minProcess);
            }
        }

        /// <summary>
        /// 针对两个图层的空间关系检查，如果存在多个空间关系时调用该方法
        /// </summary>
        /// <param name="spatialRelations"></param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void CheckSpatialRelationByLayer(Dictionary<EnumSpatialRelation, bool> spatialRelations, int minProcess, int maxProcess)
        {
            // Gives each relation one equal share of the range and keeps one more share for the
            // output. With two relations and 10 to 70 the step is 60 / 3 = 20. The queries report
            // over 10–30 and 30–50; after the loop minProcess is 50, so the output is logged at 50
            // and runs at 70.
            var everyStep = (maxProcess - minProcess) / (spatialRelations.Count + 1);
            List<string> errorFeatureIds = new List<string>();

            foreach (var kyeValuePair in spatialRelations)
            {
                Log(enumOperatorState.Error, enumMessageType.Info, $"开始执行{EnumTool.GetDisplayDescription(kyeValuePair.Key)}空间查询...", minProcess);
                _gpHelper.ModifyProcess(minProcess, minProcess + everyStep);

                List<string> featureIds = new List<string>();
                // NotTouchIncludeNoIntersect is not sent to the selection helper. It is answered
                // by the touch-based selection, and the dictionary value becomes its invertSelect
                // flag.
                if (kyeValuePair.Key == EnumSpatialRelation.NotTouchIncludeNoIntersect)
                {
                    featureIds = GetExternalTouchFeatureIds(CheckObject, RelatedObject, minProcess, kyeValuePair.Value);
                }
                else
                {
                    var isSucceed = _gpHelper.SelectByLayer(CheckObject, RelatedObject, kyeValuePair.Key, out featureIds, CheckBuffer, kyeValuePair.Value, new List<GeoObjectValue> { FilterObject }, FilterBuffer);

                    // One failed query abandons the whole check, including ids already gathered
                    // from earlier relations. Only the error record is written.
                    if (!isSucceed)
                    {
                        CheckRecord recordError = CheckRecord.Create(
                            this.CurrentCheckDataSource,
                            this.CurrentCheckRule,
                            enumRecordType.RuleFaultAndError,
                            enumFaultType.UnknowFaultType,
                            "空间查询执行异常，详情请查看检查日志。",
                            0,
                            null);
                        this.RecordCollection.Add(recordError);

                        return;
                    }
                }

                minProcess += everyStep;
                // Ids from all relations are combined, so a feature is reported if any relation
                // selected it. Duplicates do not double the output, because
                // OutPutErrorRecordByFeatureId walks the check features once and only tests list
                // membership.
                errorFeatureIds.AddRange(featureIds);
                errorFeatureIds.Distinct();
            }

            Log(enumOperatorState.Error, enumMessageType.Info, "开始输出错误要素...", minProcess);
            minProcess += everyStep;
            OutPutErrorRecordByFeatureId(errorFeatureIds, minProcess);
        }

        /// <summary>
        /// 对线线检查执行拓扑检查
        /// </summary>
        /// <param name="minProcess">起始进度</param>
        /// <param name="maxProcess">结束进度</param>
        private void LineLineIntersectVertexNodeCheckByTopology(int minProcess, int maxProcess)
        {
            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors = null;
            
            try
            {
                // Only the first dataset of each parameter takes part in the topology.
                GeoObjectValue.DatasetObjectValue checkDatasetObject = GetFirstGeoData(CheckObject);
                GeoObjectValue.DatasetObjectValue relatedDatasetObject = GetFirstGeoData(RelatedObject);

                // Splits the range into quarters. For 10 and 70 the step is 15, giving 10–25 for
                // the optional filter selection, 25–40 for the topology tool and 40 for the
                // output.
                var progress = (maxProcess - minProcess) / 4;
                List<string> featureIdsByFilter = new List<string>();

                if (FilterObject.DatasetObjCount > 0)
                {
                    _gpHelper.ModifyProcess(minProcess, minProcess + progress);
                    foreach (var filterDatasetObj in FilterObject.DatasetObjects)
                    {
                        var isSucceed = _gpHelper.SelectByLayer(CheckObject, RelatedObject, EnumSpatialRelation.Intersect, out var errorFeatureIds, FilterBuffer, false);
                        // A failed selection ends the check here without a record of its own. The
                        // finally block still runs.
                        if (isSucceed == false) return;

                        errorFeatureIds.Intersect(featureIdsByFilter);
                    }
                }

                minProcess += progress;

                TopologyRuleDescriptionCollection topologyRuleDescriptions = new TopologyRuleDescriptionCollection();
                // One rule is built, line must not intersect line, from the check class to the
                // related class, and its name joins both class names around the rule word.
                // OutputTopoError later keeps only errors whose origin class is the check class.
                topologyRuleDescriptions.Add(new TopologyRuleDescription(checkDatasetObject.Name + "LineNoIntersectLine" + relatedDatasetObject.Name, esriTopologyRuleType.esriTRTLineNoIntersectLine, checkDatasetObject.Name, relatedDatasetObject.Name));

                Dictionary<string, GeoObjectValue> checkGeoObjects = new Dictionary<string, GeoObjectValue>();
                // The topology tool takes datasets grouped by data path. Both layers, with their
                // where clauses, are therefore placed under the current data source path in one
                // GeoObjectValue.
                checkGeoObjects[this.CurrentCheckDataSource.FullPath] = new GeoObjectValue(true, true, enumDatasetType.Feature);
                checkGeoObjects[this.CurrentCheckDataSource.FullPath].AddDatasetObjValue(checkDatasetObject.Name, enumDatasetType.Feature, checkDatasetObject.Wherecause);
                checkGeoObjects[this.CurrentCheckDataSource.FullPath].AddDatasetObjValue(relatedDatasetObject.Name, enumDatasetType.Feature, relatedDatasetObject.Wherecause);

                TopologyCheckTool topologyCheckTool = new TopologyCheckTool(checkGeoObjects, CheckOperator.TempDirectory, topologyRuleDescriptions,
                    this.Log, minProcess, minProcess + progress, this.CurrentCheckDataSource, this.CurrentCheckRule);

                try
                {
                    this.Log(enumOperatorState.Error, enumMessageType.Info, "开始调用拓扑工具进行检查...", minProcess);
                    topologyErrors = topologyCheckTool.Check();
                    this.Log(enumOperatorState.Error, enumMessageType.Info, "拓扑工具检查完成！", minProcess);
                }
                catch (Exception ex)
                {
                    // A tool failure is recorded and ends the check. topologyErrors stays null, so
                    // the finally block skips releasing it.
                    OutputException(ex, minProcess, $"拓扑工具检查出现错误");
                    return;
                }

                minProcess += progress;
                try
                {
                    this.Log(enumOperatorState.Error, enumMessageType.Info, "开始输出错误...", minProcess);
                    OutputTopoError(topologyErrors, checkDatasetObject, relatedDatasetObject, featureIdsByFilter, minProcess);
                    this.Log(enumOperatorState.Error, enumMessageType.Info, "输出错误成功。", minProcess);
                }
                catch (Exception ex)
                {
                    // Output errors are caught separately so that the topology results are still
                    // released in the finally block. A null error list thrown by OutputTopoError
                    // lands here.
                    OutputException(ex, minProcess, "拓扑检查结果输出异常");
                }

                minProcess += progress;
            }
            catch (Exception ex)
            {
                OutputException(ex, minProcess, $"{EnumTool.GetDisplayName(SpatialRelation)}检查失败");
            }
            finally
            {
                // Topology errors are released on every path once the tool has returned them. A
                // full collection then runs so that runtime wrappers left from the COM objects are
                // collected before the next rule.
                if (topologyErrors != null)
                    TopologyCheckTool.FinalReleaseTopologyError(topologyErrors);
                GC.Collect();
            }
        }

        /// <summary>
        /// 输出线线拓扑相交于节点的错误
        /// </summary>
        /// <param name="topologyErrors"></param>
        /// <param name="checkDatasetObject"></param>
        /// <param name="relatedDatasetObject"></param>
        /// <param name="featureIdsByFilter"></param>
        /// <param name="minProcess"></param>
        private void OutputTopoError(Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, GeoObjectValue.DatasetObjectValue checkDatasetObject,
                                                    GeoObjectValue.DatasetObjectValue relatedDatasetObject, List<string> featureIdsByFilter, int minProcess)
        {
            this.Log(enumOperatorState.Error, enumMessageType.Info, "开始输出图层[" + checkDatasetObject.Name + "]的错误...", minProcess);
            // Handles each topology rule whose origin class is the check class by opening the
            // current data source workspace and filtering its errors. An error is kept only if its
            // origin id is not in featureIdsByFilter, its shape is a point or a line, FilterResult
            // does not drop it, and it does not lie on a vertex of the origin feature. Each kept
            // error becomes an Excess fault record. Once errorNum reaches MaxAllowResultNum (500
            // individual records by default), one batch record is added and the loop for that rule
            // stops.
            int errorNum = 0;

            foreach (var topologyErrorKeyValuePair in topologyErrors)
            {
                var topologyRuleDescription = topologyErrorKeyValuePair.Key;
                if (checkDatasetObject.Name != topologyRuleDescription.OriginClassName)
                    continue;

                var errors = topologyErrorKeyValuePair.Value;
                if (errors == null)
                    throw new Exception($"图层[{checkDatasetObject.Name}]拓扑错误为null，检查失败");

                if (errors.Count < 1)
                    continue;

                // If the workspace fails to open, OpenCheckObjectWorkspace records the failure and
                // only this rule entry is skipped.
                if (!OpenCheckObjectWorkspace(out var errorsWorkspace, minProcess))
                    continue;

                IFeatureClass checkFeatureClass = null;
                foreach (var error in errors)
                {
                    // featureIdsByFilter holds OIDs as strings, so the origin id is formatted the
                    // same way before the lookup.
                    if (featureIdsByFilter.Contains($"{error.OriginOID}"))
                        continue; // 不符合过滤器条件

                    // Point-shaped (crossing) and line-shaped (overlap) error geometries are
                    // considered here; only crossings can fall on vertices.
                    if (error.Shape.Dimension != esriGeometryDimension.esriGeometry0Dimension && error.Shape.Dimension != esriGeometryDimension.esriGeometry1Dimension)
                        continue; // 非线线检查出的错误记录

                    var geometry = error.Shape;
                    // FilterResult returns true when the error is to be dropped.
                    if (FilterResult(errorsWorkspace, geometry)) // 长度或面积不符合过滤条件
                        continue;

                    // The check class is opened once, on the first error that gets this far, and
                    // reused for the remaining errors of this rule entry.
                    checkFeatureClass = checkFeatureClass ?? errorsWorkspace.OpenFeatureClass(error.OriginClassName);
                    // A point error that coincides with a vertex of the origin feature counts as
                    // an accepted crossing and produces no record.
                    if (IsWithinVertex(checkFeatureClass, error.OriginOID, geometry))
                        continue; // 交在节点上

                    this.RecordCollection.Add(CheckRecord.Create(
                       this.CurrentCheckDataSource,this.CurrentCheckRule,
                       enumRecordType.RuleFault,enumFaultType.Excess,
                       $"图层[{checkDatasetObject.Name}]要素{error.OriginOID}与图层[{relatedDatasetObject.Name}]要素没有相交于节点。",
                       1,geometry));
                    errorNum++;

                    if (errorNum >= MaxAllowResultNum)
                    {
                        RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.RuleFault,
                            enumFaultType.UnknowFaultType, $"图层[{checkDatasetObject.Name}]与图层[{relatedDatasetObject.Name}]{EnumTool.GetDisplayName(SpatialRelation)}检查存在批量性错误。", 1, geometry));

                        break;
                    }
                }

                // Releases this entry's workspace and class. checkFeatureClass is still null if no
                // error reached the vertex test.
                ComReleaser.ReleaseCOMObject(errorsWorkspace);
                ComReleaser.ReleaseCOMObject(checkFeatureClass);
            }

        }

        /// <summary>
        /// 要素是否相交于节点
        /// </summary>
        /// <param name="checkFeatureClass">作为错误交点的要素类</param>
        /// <param name="featureId"></param>
        /// <param name="geometry">错误的交点</param>
        /// <returns></returns>
        private bool IsWithinVertex(IFeatureClass checkFeatureClass, int featureId, IGeometry geometry)
        {
            // Reads the origin feature by OID, gathers all vertices of all its parts into one
            // multipoint, gives that multipoint the error's spatial reference, and asks whether
            // the error geometry lies within it. A crossing point placed exactly on a vertex
            // yields true. A line-shaped overlap error can never lie within a multipoint, so it
            // always yields false and is reported.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IFeature feature = checkFeatureClass.GetFeature(featureId);
                comReleaser.ManageLifetime(feature);

                IPointCollection vertexPointCollection = GetPointCollectionFromPolyline(feature.Shape);
                comReleaser.ManageLifetime(vertexPointCollection);
                IGeometry vertexGeometry = vertexPointCollection as IGeometry;
                // The spatial reference is copied from the error so the relational test compares
                // both shapes in the same reference.
                vertexGeometry.SpatialReference = geometry.SpatialReference;

                IRelationalOperator relationalOperator = geometry as IRelationalOperator;
                return relationalOperator.Within(vertexGeometry);
            }
        }

        /// <summary>
        /// 获取线要素的所有节点
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        protected virtual IPointCollection GetPointCollectionFromPolyline(IGeometry geometry)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // Treats the geometry as a collection of paths and copies every vertex, part by
                // part, into a new multipoint. For a polyline with parts of 3 and 4 vertices the
                // result has 7 points, and a vertex shared by two parts appears twice. The
                // multipoint is not given to the ComReleaser, so it is not released here.
                IPointCollection vertexGeometry = new MultipointClass();
                IGeometryCollection geometryCollection = geometry as IGeometryCollection;
                comReleaser.ManageLifetime(geometryCollection);

                for (int i = 0; i < geometryCollection.GeometryCount; i++)
                {
                    IPath path = geometryCollection.get_Geometry(i) as IPath;
                    comReleaser.ManageLifetime(path);
                    IPointCollection pointColleciton = path as IPointCollection;
                    comReleaser.ManageLifetime(pointColleciton);

                    for (int j = 0; j < pointColleciton.PointCount; j++)
                        vertexGeometry.AddPoint(pointColleciton.get_Point(j));
                }

                return vertexGeometry;
            }
                
        }

        /// <summary>
        /// 打开检测数据的工作空间
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        protected virtual bool OpenCheckObjectWorkspace(out IWorkspace workspace, int progress)
        {
            // Opens the workspace of the current data source and passes it to the caller, which
            // releases it; the factory is unlocked in the finally block. On an exception it writes
            // a rule-error record and a log entry, then returns false with workspace null.
            workspace = null;
            IWorkspaceFactory workspaceFactory = null;
            try
            {
                workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(this.CurrentCheckDataSource.FullPath);

                workspace = workspaceFactory.OpenWorkspace(this.CurrentCheckDataSource.FullPath);

                return true;
            }
            catch (Exception ex)
            {
                OutputException(ex, progress, $"数据[{this.CurrentCheckDataSource.FullPath}]工作空间打开失败");
                return false;
            }
            finally
            {
                if (workspaceFactory != null)
                    WorkspaceFactoryExt.UnLock(workspaceFactory);
            }
        }

        /// <summary>
        /// 检测结果过滤
        /// </summary>
        /// <param name="filterWorkspace"></param>
        /// <param name="filterGeometry"></param>
        /// <returns></returns>
        private bool FilterResult(IWorkspace filterWorkspace, IGeometry filterGeometry)
        {
            // Returns true when the geometry is to be dropped. A geometry whose computed value is
            // below MinAreaOrLength is dropped at once; with the default -1, this first test keeps
            // every geometry whose value is not negative. Otherwise the answer comes from
            // ResultFilterByGeometry against FilterObject. Any message that call returns is only
            // logged as a warning, at progress 88.
            var geometryValue = ResultFilter.CalGeometryValue(filterGeometry);
            if (geometryValue < MinAreaOrLength)
                return true;

            var isSucceed = ResultFilter.ResultFilterByGeometry(FilterObject, filterWorkspace, filterGeometry, out var errorMsg);

            if (string.IsNullOrEmpty(errorMsg) == false)
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Warning, $"线线关系检查时结果过滤失败,原因为：{errorMsg}。", 88);

            return isSucceed;
        }

        private void CheckBeWholeContainsDisjointIsRight(int minProcess, int maxProcess)
        {
            try
            {
                // The progress sub-range is set once, from 10 to 25 for 10 and 70. minProcess then
                // advances to 25, 40 and 55 across the two selections and the removal, and output
                // runs at 55.
                int everyStep = (maxProcess - minProcess) / 4;

                _gpHelper.ModifyProcess(minProcess, minProcess + everyStep);

                // The inverted Intersect selection, run without filter objects, collects the ids
                // treated as disjoint, which this rule accepts.
                bool sc = _gpHelper.SelectByLayer(CheckObject, RelatedObject, EnumSpatialRelation.Intersect, out var disJointFeatureIds, CheckBuffer, true);

                if (!sc)
                {
                    CheckRecord recordError = CheckRecord.Create(
                        this.CurrentCheckDataSource,
                        this.CurrentCheckRule,
                        enumRecordType.RuleFaultAndError,
                        enumFaultType.UnknowFaultType,
                        "空间查询执行异常，详情请查看检查日志。",
                        0,
                        null);
                    this.RecordCollection.Add(recordError);
                    return;
                }

                minProcess += everyStep;

                // The inverted BeWholeContains selection, run with the filter layer, collects the
                // candidate errors.
                sc = _gpHelper.SelectByLayer(CheckObject, RelatedObject, EnumSpatialRelation.BeWholeContains, out var errorFeatureIds, CheckBuffer, true, new List<GeoObjectValue> { FilterObject }, FilterBuffer);
                if (!sc)
                {
                    CheckRecord recordError = CheckRecord.Create(
                        this.CurrentCheckDataSource,
                        this.CurrentCheckRule,
                        enumRecordType.RuleFaultAndError,
                        enumFaultType.UnknowFaultType,
                        "空间查询执行异常，详情请查看检查日志。",
                        0,
                        null);
                    this.RecordCollection.Add(recordError);
                    return;
                }

                minProcess += everyStep;

                // Disjoint features are right under this rule, so any id in both lists is dropped.
                // For example, errors {3, 5} and disjoint {5, 8} leave only 3 to report.
                errorFeatureIds.RemoveAll(v => disJointFeatureIds.Contains(v));

                minProcess += everyStep;

                OutPutErrorRecordByFeatureId(errorFeatureIds, minProcess);

            }
            catch (Exception ex)
            {
                // Unlike the other checks, this catch writes its own log entry with the stack
                // trace and its own record at maxProcess, instead of calling OutputException.
                string exMsg = "【被整体包含（相离正确）】检查异常:" + ex.Message;

                this.Log(enumOperatorState.Error, enumMessageType.Error, exMsg + ", 位置:" + ex.StackTrace + "。", maxProcess);

                //添加检测记录: 执行异常，放到现成的检查结果中!
                CheckRecord recordException = CheckRecord.Create(
                   this.CurrentCheckDataSource,
                   this.CurrentCheckRule,
                   enumRecordType.RuleFaultAndError,
                   enumFaultType.UnknowFaultType,
                   exMsg + "。",
                   0,
                   null);
                this.RecordCollection.Add(recordException);
            }
        }

        private void CheckExternalTouchDisjointIsError(int minProcess, int maxprocess)
        {
            // Thirds of the range: for 10 and 70 the step is 20, so filtering is logged at 30 and
            // output runs at 50. The errors are the check features that are not in the touch
            // selection. This method has no catch, so exceptions reach Execute's catch.
            int everyStep = (maxprocess - minProcess) / 3;

            this.Log(enumOperatorState.Error, enumMessageType.Info, "开始获取不相接要素...", minProcess);
            var errorFeatureIds = GetExternalTouchFeatureIds(CheckObject, RelatedObject, minProcess, true);

            minProcess += everyStep;
            this.Log(enumOperatorState.Error, enumMessageType.Info, "正在获取过滤对象...", minProcess);
            // The list is filtered in place, so the return value can be ignored. When the filter
            // selection fails, the list stays whole and is still output.
            FilterObjectFromFeatureIds(errorFeatureIds);

            minProcess += everyStep;
            this.Log(enumOperatorState.Error, enumMessageType.Info, "开始输出错误要素...", minProcess);
            OutPutErrorRecordByFeatureId(errorFeatureIds, minProcess);
        }

        private void CheckExternalTouchDisjointIsRight(int minProcess, int maxProcess)
        {
            // Quarters of the range: for 10 and 70 the step is 15. The disjoint ids are selected
            // over 10–25, the touch scan is logged at 25, and output runs at 55.
            int everyStep = (maxProcess - minProcess) / 4;
            _gpHelper.ModifyProcess(minProcess, minProcess + everyStep);
            // A fixed buffer of -1 is passed here rather than CheckBuffer, and no filter objects.
            // The result marks the disjoint features, which this rule accepts.
            var isSucceed = _gpHelper.SelectByLayer(CheckObject, RelatedObject, EnumSpatialRelation.Intersect, out var disJointFeatureIds, -1, true);

            if (!isSucceed)
            {
                CheckRecord recordError = CheckRecord.Create(
                    this.CurrentCheckDataSource,
                    this.CurrentCheckRule,
                    enumRecordType.RuleFaultAndError,
                    enumFaultType.UnknowFaultType,
                    "空间查询执行异常，详情请查看检查日志。",
                    0,
                    null);
                this.RecordCollection.Add(recordError);

                return;
            }
            minProcess += everyStep;

            var allIdList = GetExternalTouchFeatureIds(CheckObject, RelatedObject, minProcess, true);
            minProcess += everyStep;
            // The errors are ids that are in neither the touch selection nor the disjoint list.
            // For example, non-touching {1, 2, 4} minus disjoint {2} leaves {1, 4}.
            allIdList.RemoveAll(v => disJointFeatureIds.Contains(v));
            FilterObjectFromFeatureIds(allIdList);

            minProcess += everyStep;

            OutPutErrorRecordByFeatureId(allIdList, minProcess);
        }

        private void CheckNotOverlap(int minProcess, int maxProcess)
        {
            // Halves of the range: for 10 and 70 the intersect tool reports over 10–40, and the
            // rows are then read without further progress steps.
            var everyStep = (maxProcess - minProcess) / 2;
            Log(enumOperatorState.Error, enumMessageType.Info, "开始获取相交部分...", minProcess);
            _systemGp = _systemGp ?? new SystemGp(this.Log);
            _systemGp.ModifyProcess(minProcess, minProcess + everyStep);

            // Requests line output with all attributes joined. On success filePath gives the
            // result's location, which is split below into workspace directory and class name.
            var isSucceed = _systemGp.Intersect(new List<GeoObjectValue> { CheckObject, RelatedObject }, out var filePath, EnumConnectAttribute.ConnectAll, EnumOutputType.Line);
            if (!isSucceed)
            {
                CheckRecord record = CheckRecord.Create(
                    this.CurrentCheckDataSource,
                    this.CurrentCheckRule,
                    enumRecordType.RuleFaultAndError,
                    enumFaultType.UnknowFaultType,
                    "相交操作执行异常，详情请查看检查日志。",
                    0,
                    null);
                this.RecordCollection.Add(record);
                return;
            }

            Log(enumOperatorState.Error, enumMessageType.Info, "开始输出重叠要素...", minProcess);
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // The result is opened like any layer, with the directory of filePath as the
                // workspace and the file name as the class. A null return has already been logged
                // and recorded.
                IFeatureClass intersectFeatureClass = OpenFeatureClass(System.IO.Path.GetDirectoryName(filePath), System.IO.Path.GetFileName(filePath), minProcess);

                if (intersectFeatureClass == null)
                    return;

                GeoObjectValue.DatasetObjectValue checkDatasetObject = GetFirstGeoData(CheckObject);
                GeoObjectValue.DatasetObjectValue relatedObjectValue = GetFirstGeoData(RelatedObject);

                // Each intersect row carries a FID_ field per input layer. The where clause below
                // keeps only rows whose two FID_ values are both not -1, and those values name the
                // overlapping features in the message.
                int checkFidField = intersectFeatureClass.FindField($"FID_{checkDatasetObject.Name}");
                int relatedFidField = intersectFeatureClass.FindField($"FID_{relatedObjectValue.Name}");

                IQueryFilter queryFilter = new QueryFilterClass();
                comReleaser.ManageLifetime(queryFilter);
                queryFilter.SubFields = $"{intersectFeatureClass.OIDFieldName},{intersectFeatureClass.ShapeFieldName},FID_{checkDatasetObject.Name},FID_{relatedObjectValue.Name}";
                queryFilter.WhereClause = $"FID_{checkDatasetObject.Name} <> -1 AND FID_{relatedObjectValue.Name} <> -1";

                // The cursor recycles its feature object, so each record takes ShapeCopy rather
                // than the live shape.
                IFeatureCursor featureCursor = intersectFeatureClass.Search(queryFilter, true);
                comReleaser.ManageLifetime(featureCursor);
                IFeature intersectFeature = null;
                var recordNum = 0;

                while ((intersectFeature = featureCursor.NextFeature()) != null)
                {
                    // A value that does not parse leaves the id at 0 in the message.
                    int.TryParse($"{intersectFeature.Value[checkFidField]}", out var checkDatasetId);
                    int.TryParse($"{intersectFeature.Value[relatedFidField]}", out var relatedDatasetFid);

                    RecordCollection.Add(CheckRecord.Create(
                        this.CurrentCheckDataSource,
                        this.CurrentCheckRule,
                        enumRecordType.RuleFault,
                        enumFaultType.UnknowFaultType,
                        $"图层[{checkDatasetObject.Name}]要素{checkDatasetId}和图层[{relatedObjectValue.Name}]要素{relatedDatasetFid}此处存在重叠。",
                        0,
                        intersectFeature.ShapeCopy));

                    recordNum++;
                    // After MaxAllowResultNum records (500 by default), a batch record is added
                    // and reading stops. That gives at most 500 individual overlap records plus
                    // one batch record.
                    if (recordNum >= MaxAllowResultNum)
                    {
                        CheckRecord recordError = CheckRecord.Create(
                            this.CurrentCheckDataSource,
                            this.CurrentCheckRule,
                            enumRecordType.RuleFault,
                            enumFaultType.UnknowFaultType,
                            $"图层{checkDatasetObject.Name}要素存在批量性错误。",
                            0,
                            intersectFeature.ShapeCopy);
                        this.RecordCollection.Add(recordError);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 获取外部不接触的要素ID
        /// </summary>
        /// <param name="inputGeoObj">输入要素类</param>
        /// <param name="relatedGeoObj">目标要素类</param>
        /// <param name="invertSelect">为否则选取目标要素相切的要素，为是则选取目标要素不相切的要素</param>
        /// <returns></returns>
        private List<string> GetExternalTouchFeatureIds(GeoObjectValue inputGeoObj, GeoObjectValue relatedGeoObj, int minProcess, bool invertSelect = false)
        {
            // Opens both layers from their own DefineDataFullPath. If either fails to open, it
            // returns an empty list, the failure having been recorded by OpenFeatureClass.
            // minProcess is used only for those messages.
            List<string> featureIds = new List<string>();
            using (ComReleaser comReleaser = new ComReleaser())
            {
                GeoObjectValue.DatasetObjectValue checkObject = GetFirstGeoData(inputGeoObj);
                GeoObjectValue.DatasetObjectValue relatedObject = GetFirstGeoData(relatedGeoObj);
                IFeatureClass checkFeatureClass = OpenFeatureClass(inputGeoObj.DefineDataFullPath, checkObject.Name, minProcess);
                if (checkFeatureClass == null)
                    return featureIds;
                comReleaser.ManageLifetime(checkFeatureClass);

                IFeatureClass targetFeatureClass = OpenFeatureClass(relatedGeoObj.DefineDataFullPath, relatedObject.Name, minProcess);
                if (targetFeatureClass == null)
                    return featureIds;
                comReleaser.ManageLifetime(targetFeatureClass);

                // The touches selection uses both where clauses. Its ids become excludeList, which
                // is returned as it is when invertSelect is false.
                ISelectionSet selectionSet = targetFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(relatedObject.Wherecause,checkFeatureClass,checkObject.Wherecause, esriSpatialRelEnum.esriSpatialRelTouches);
                comReleaser.ManageLifetime(selectionSet);

                IEnumIDs ids = selectionSet.IDs;
                var excludeList = new List<string>();
                var id = -1;
                // IEnumIDs.Next returns -1 after the last id, which ends the loop.
                while( (id = ids.Next()) > -1)
                {
                    excludeList.Add($"{id}");
                }

                if (!invertSelect)
                    return excludeList;

                IQueryFilter queryFilter = new QueryFilterClass();
                // The condition OID > -1 matches every row, so the inverted scan ignores the check
                // layer's where clause. OutPutErrorRecordByFeatureId applies that clause again, so
                // ids outside it are never reported.
                queryFilter.WhereClause = $"{checkFeatureClass.OIDFieldName} > -1";
                queryFilter.SubFields = checkFeatureClass.OIDFieldName??"";
                comReleaser.ManageLifetime(queryFilter);
                IFeatureCursor cursor = checkFeatureClass.Search(queryFilter, true);
                comReleaser.ManageLifetime(cursor);
                IFeature feature = null;
                // Keeps every check OID that is absent from the touches selection. With OIDs 1 to
                // 4 and a selection of {2, 3}, the result is {1, 4}.
                while ((feature = cursor.NextFeature()) != null)
                {
                    if (excludeList.Contains($"{feature.OID}"))
                        continue;
                    featureIds.Add($"{feature.OID}");
                }
            }
            return featureIds;
        }

        /// <summary>
        /// 过滤错误要素，返回值为不符合要求的要素
        /// </summary>
        /// <param name="featureIds"></param>
        /// <returns></returns>
        private List<string> FilterObjectFromFeatureIds(List<string> featureIds)
        {
            // If the filter parameter is null or has no datasets, the input list is returned
            // untouched. Otherwise it selects the check features that intersect the filter layers
            // within FilterBuffer and removes them from featureIds in place, then returns the same
            // list. For example, {1, 2, 3} with a selection of {2} becomes {1, 3}.
            List<string> filterFeatureIds = new List<string>();
            if (FilterObject == null || FilterObject.DatasetObjCount < 1)
            {
                return featureIds;
            }

            var isSucceed = _gpHelper.SelectByLayer(CheckObject, FilterObject, EnumSpatialRelation.Intersect, out filterFeatureIds, FilterBuffer);
            // A failed selection adds a rule-error record and returns the list unfiltered.
            if (!isSucceed)
            {
                CheckRecord record = CheckRecord.Create(
                    this.CurrentCheckDataSource,
                    this.CurrentCheckRule,
                    enumRecordType.RuleFaultAndError,
                    enumFaultType.UnknowFaultType,
                    "空间查询执行异常，详情请查看检查日志。",
                    0,
                    null);
                this.RecordCollection.Add(record);
                return featureIds;
            }

            featureIds.RemoveAll(v => filterFeatureIds.Contains(v));

            return featureIds;
        }

        /// <summary>
        /// 输出错误要素
        /// </summary>
        /// <param name="errorFeatureIds"></param>
        /// <param name="minProcess"></param>
        /// <param name="outMsgCallback">根据相关图层名，返回要输出的错误描述。</param>
        private void OutPutErrorRecordByFeatureId(List<string> errorFeatureIds, int minProcess, Func<string, string> outMsgCallback = null)
        {
            // Scans the check layer under its where clause and writes one record for each feature
            // whose OID string is in errorFeatureIds. Ids outside the layer or its clause are
            // dropped without notice. The message comes from outMsgCallback when it returns text;
            // otherwise a default names the related layer and SpatialRelation. Every call in this
            // class omits the callback.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                GeoObjectValue.DatasetObjectValue checkDatasetObject = GetFirstGeoData(CheckObject);
                GeoObjectValue.DatasetObjectValue relatedDatasetObject = GetFirstGeoData(RelatedObject);
                IFeatureClass checkFeatureClass = OpenFeatureClass(CheckObject.DefineDataFullPath, checkDatasetObject.Name, minProcess);
                comReleaser.ManageLifetime(checkFeatureClass);
                IQueryFilter searchFilter = new QueryFilterClass();
                // Only the OID and shape are fetched, which is enough for the id test, the length
                // filter and the record shape.
                searchFilter.SubFields = checkFeatureClass.OIDFieldName + ", " + checkFeatureClass.ShapeFieldName;
                if (!string.IsNullOrWhiteSpace(checkDatasetObject.Wherecause))
                    searchFilter.WhereClause = checkDatasetObject.Wherecause;
                comReleaser.ManageLifetime(searchFilter);
                IFeatureCursor searchCursor = checkFeatureClass.Search(searchFilter, true);
                comReleaser.ManageLifetime(searchCursor);
                IFeature checkFeature;
                int recordNum = 0;
                while ((checkFeature = searchCursor.NextFeature()) != null)
                {
                    string featureId = string.Format("{0}", checkFeature.OID);
                    if (!errorFeatureIds.Contains(featureId))
                        continue;

                    // Only the exact default -1 skips the length filter. Features whose computed
                    // value is below MinAreaOrLength are not reported.
                    if (MinAreaOrLength != -1d)
                    {
                        double geometryValue = ResultFilter.CalGeometryValue(checkFeature.Shape);
                        if (geometryValue < MinAreaOrLength)
                        {
                            continue;
                        }
                    }

                    string errorMsg = outMsgCallback?.Invoke(relatedDatasetObject.Name);
                    errorMsg = string.IsNullOrWhiteSpace(errorMsg) ? $"和图层[{ relatedDatasetObject.Name}]中的要素不是({EnumTool.GetDisplayName(SpatialRelation)})关系" : errorMsg;

                    this.RecordCollection.Add(CheckRecord.Create(
                        this.CurrentCheckDataSource, this.CurrentCheckRule,
                        enumRecordType.RuleFault, enumFaultType.UnknowFaultType,
                        $"图层[{checkDatasetObject.Name}]要素{checkFeature.OID}{errorMsg}。", 0, checkFeature.ShapeCopy));
                    recordNum++;

                    // The test is strictly greater, so with the default 500 the batch record
                    // follows the 501st individual record, and output stops there.
                    if (recordNum > MaxAllowResultNum)
                    {
                        CheckRecord recordError = CheckRecord.Create(
                            this.CurrentCheckDataSource,
                            this.CurrentCheckRule,
                            enumRecordType.RuleFault,
                            enumFaultType.UnknowFaultType,
                            $"图层[{checkDatasetObject.Name}]与图层[{relatedDatasetObject.Name}]{EnumTool.GetDisplayName(SpatialRelation)}检查存在批量性错误。",
                            0,
                            checkFeature.Shape);
                        this.RecordCollection.Add(recordError);

                        break;
                    }
                }
            }
        }

        private void OutputException(Exception exception, int progress, string customDescribe = "")
        {
            // Builds one message from customDescribe, or from a default naming the current rule.
            // It adds the inner exception's message when there is one, otherwise the exception's
            // own message. The record gets that message alone, while the log entry also gets the
            // matching stack trace.
            customDescribe = string.IsNullOrWhiteSpace(customDescribe) ? $"规则{this.CurrentCheckRule.Name}执行失败" : customDescribe;

            string msg = exception.InnerException != null ? customDescribe + "，原因：" + exception.InnerException.Message : customDescribe + "，原因：" + exception.Message;

            //添加检测记录: 执行异常，放到现成的检查结果中!
            CheckRecord recordException = CheckRecord.Create(
                this.CurrentCheckDataSource,
                this.CurrentCheckRule,
                enumRecordType.RuleFaultAndError,
                enumFaultType.UnknowFaultType,
                msg + "。",
                0,
                null);
            this.RecordCollection.Add(recordException);

            if (exception.InnerException != null)
            {
                msg = msg + "，位置：" + exception.InnerException.StackTrace + "。";
            }
            else
            {
                msg = msg + "，位置：" + exception.StackTrace + "。";
            }

            this.Log(enumOperatorState.Error, enumMessageType.Error, msg, progress);
        }

        private void OutMsg(string ruleName)
        {
            // A rule with no records still gets a normal result record saying there is no error,
            // so every rule writes at least one record.
            if (this.RecordCollection.RecordCount == 0)
            {
                //添加检测记录: 正常的结果记录
                CheckRecord recordNormal = CheckRecord.Create(
                    this.CurrentCheckDataSource,
                    this.CurrentCheckRule,
                    enumRecordType.RuleResult,
                    enumFaultType.UnknowFaultType,
                    "没有错误。",
                    0,
                    null);
                this.RecordCollection.Add(recordNormal);
            }

            // The record count is logged at 90 before writing. The collection is cleared after
            // writing so nothing carries over to the next rule.
            this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Error, enumMessageType.Info, string.Format("开始输出{0}检查意见。", this.RecordCollection.RecordCount), 90);
            this.CheckRecordWriter.Write(this.RecordCollection);
            this.RecordCollection.Clear();
            this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Info, "完成" + ruleName + "的执行。", 100);
        }

        /// <summary>
        /// 获取第一个数据集
        /// </summary>
        /// <param name="geoObject"></param>
        /// <returns></returns>
        protected GeoObjectValue.DatasetObjectValue GetFirstGeoData(GeoObjectValue geoObject)
        {
            // Returns the first dataset entry, or null when there is none. The loop body returns
            // on its first pass, so it runs at most once.
            var geoObjectEnumerator = geoObject.DatasetObjects.GetEnumerator();
            geoObjectEnumerator.Reset();
            while (geoObjectEnumerator.MoveNext())
            {
                var datasetObject = geoObjectEnumerator.Current;
                geoObjectEnumerator.Reset();
                return datasetObject;
            }
            return null;
        }

        #region CheckOperatorImplement

        /// <summary>
        /// Accepts every rule without inspection. Parameter problems come to light in Execute,
        /// during parsing and layer verification.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            errorMsg = "";

            return true;
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Runs each rule against this one data source. For each rule it clears the record
            // collection, parses the parameters into the properties above, checks the layers and
            // runs the chosen strategy. Every exit from the try block, including continue and a
            // thrown exception, passes through the finally block, which writes this rule's records
            // and releases the GP helpers.
            this.CurrentCheckDataSource = checkDataSource;

            string errorMsg = string.Empty;
            foreach (ICheckRule checkRule in ruleCollection)
            {
                RecordCollection.Clear();
                this.CurrentCheckRule = checkRule;

                this.Log(enumOperatorState.Error, enumMessageType.Info, $"规则{checkRule.Name}开始执行...", 0);
                try
                {
                    #region 解析规则参数和结果
                    this.Log(enumOperatorState.Error, enumMessageType.Info, "开始解析规则参数...", 1);
                    if (!this.ParseRuleParameter(checkRule, out string parseErrorMsg))
                    {
                        // On a parse failure a log entry and an error record are made. The finally
                        // block then writes that record.
                        this.Log(enumOperatorState.Recommend, enumMessageType.Error, "规则参数解析失败停止检查，原因：" + parseErrorMsg, 80);
                        this.RecordCollection.Add(CheckRecord.Create(
                            this.CurrentCheckDataSource,
                            this.CurrentCheckRule,
                            enumRecordType.RuleFaultAndError,
                            enumFaultType.UnknowFaultType,
                            "规则参数解析失败停止检查，原因：" + parseErrorMsg,
                            0,
                            null));
                        
                        continue;
                    }
                    #endregion

                    #region 判断参数是否存在
                    this.Log(enumOperatorState.Error, enumMessageType.Info, "开始验证图层...", 2);
                    // Each layer parameter is pointed at the current data source, so all layers
                    // are read from it whatever path the parameter held.
                    CheckObject.DefineDataFullPath = this.CurrentCheckDataSource.FullPath;
                    GeoObjectValue.DatasetObjectValue checkDatasetObject = GetFirstGeoData(CheckObject);

                    if (checkDatasetObject == null)
                    {
                        errorMsg = "参数“检查对象”不能为空";
                        this.Log(enumOperatorState.Error, enumMessageType.Error, errorMsg, 80);

                        //添加检测记录: 执行异常，放到现成的检查结果中!
                        CheckRecord recordException = CheckRecord.Create(
                            this.CurrentCheckDataSource,
                            this.CurrentCheckRule,
                            enumRecordType.RuleFaultAndError,
                            enumFaultType.UnknowFaultType,
                            errorMsg,
                            0,
                            null);
                        this.RecordCollection.Add(recordException);
                        // continue skips only this rule. The finally block still writes this
                        // rule's error record.
                        continue;
                    }

                    // A failed verification skips the rule. Any record for it was added by
                    // OpenFeatureClass or by VerifyLayer's exception path.
                    if (!VerifyLayer(this.CurrentCheckDataSource.FullPath, checkDatasetObject.Name, checkDatasetObject.Wherecause, 2))
                        continue;

                    RelatedObject.DefineDataFullPath = this.CurrentCheckDataSource.FullPath;
                    GeoObjectValue.DatasetObjectValue relatedDatasetObject = GetFirstGeoData(RelatedObject);

                    if (relatedDatasetObject == null)
                    {
                        errorMsg = "参数“相关对象”不能为空";
                        this.Log(enumOperatorState.Error, enumMessageType.Error, errorMsg, 80);

                        //添加检测记录: 执行异常，放到现成的检查结果中!
                        CheckRecord recordException = CheckRecord.Create(
                            this.CurrentCheckDataSource,
                            this.CurrentCheckRule,
                            enumRecordType.RuleFaultAndError,
                            enumFaultType.UnknowFaultType,
                            errorMsg,
                            0,
                            null);
                        this.RecordCollection.Add(recordException);

                        continue;
                    }

                    if (!VerifyLayer(this.CurrentCheckDataSource.FullPath, relatedDatasetObject.Name, relatedDatasetObject.Wherecause, 3))
                        continue;

                    FilterObject.DefineDataFullPath = this.CurrentCheckDataSource.FullPath;
                    var isSucceed = true;
                    // Each filter dataset is verified only for existence, with no count. The loop
                    // does not stop at the first failure, so each missing layer gets its own
                    // message. With no filter datasets, the rule goes on.
                    var enumerator = FilterObject.DatasetObjects.GetEnumerator();

                    while (enumerator.MoveNext())
                    {
                        if (!VerifyLayer(this.CurrentCheckDataSource.FullPath, enumerator.Current.Name,
                                         enumerator.Current.Wherecause, 4, false))
                            isSucceed = false;
                    }

                    if (!isSucceed)
                        continue;
                    #endregion

                    #region 检查空间关系
                    this.Log(enumOperatorState.Error, enumMessageType.Info, "开始检查空间关系...", 8);
                    // A fresh helper is made for each rule, passing this operator's Log so the
                    // helper's messages go to the rule log.
                    _gpHelper = new PythonGP(this.Log);

                    // Every strategy gets the range 10 to 70. Relations that must hold (Intersect,
                    // Contains, BeContains, Equal, BeWholeContainsDisjointIsError) pass true as
                    // invert. The negated rules NoContains, NoBeContains and Disjoint pass the
                    // same relation with false, since every selected id is reported.
                    switch (SpatialRelation)
                    {
                        case EnumLineLineRelation.Intersect:
                            CheckSpatialRelationByLayer(EnumSpatialRelation.Intersect, 10, 70, true);
                            break;
                        case EnumLineLineRelation.IntersectNoBoundary:
                            // Two selections are joined: the inverted Intersect selection and the
                            // plain touch selection. A feature is reported if either one picked
                            // it.
                            CheckSpatialRelationByLayer(new Dictionary<EnumSpatialRelation, bool>() { { EnumSpatialRelation.Intersect, true }, { EnumSpatialRelation.NotTouchIncludeNoIntersect, false } }, 10, 70);
                            break;
                        case EnumLineLineRelation.IntersectVertexNode:
                            LineLineIntersectVertexNodeCheckByTopology(10, 70);
                            break;
                        case EnumLineLineRelation.Contains:
                            CheckSpatialRelationByLayer(EnumSpatialRelation.Contains, 10, 70, true);
                            break;
                        case EnumLineLineRelation.BeContains:
                            CheckSpatialRelationByLayer(EnumSpatialRelation.BeContains, 10, 70, true);
                            break;
                        case EnumLineLineRelation.NoContains:
                            CheckSpatialRelationByLayer(EnumSpatialRelation.Contains, 10, 70, false);
                            break;
                        case EnumLineLineRelation.NoBeContains:
                            CheckSpatialRelationByLayer(EnumSpatialRelation.BeContains, 10, 70, false);
                            break;
                        case EnumLineLineRelation.Disjoint:
                            CheckSpatialRelationByLayer(EnumSpatialRelation.Intersect, 10, 70, false);
                            break;
                        case EnumLineLineRelation.TouchesDisjointIsError:
                            CheckExternalTouchDisjointIsError(10, 70);
                            break;
                        case EnumLineLineRelation.TouchesDisjointIsRight:
                            CheckExternalTouchDisjointIsRight(10, 70);
                            break;
                        case EnumLineLineRelation.Equal:
                            CheckSpatialRelationByLayer(EnumSpatialRelation.Equals, 10, 70, true);
                            break;
                        case EnumLineLineRelation.BeWholeContainsDisjointIsError:
                            CheckSpatialRelationByLayer(EnumSpatialRelation.BeWholeContains, 10, 70, true);
                            break;
                        case EnumLineLineRelation.BeWholeContainsDisjointIsRight:
                            CheckBeWholeContainsDisjointIsRight(10, 70);
                            break;
                        case EnumLineLineRelation.NotOverlap:
                            CheckNotOverlap(10, 70);
                            break;
                        default:
                            // An unknown value throws. The catch records it, and the finally block
                            // still writes the rule's records.
                            throw new Exception($"未知的空间关系：{SpatialRelation}");
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Any uncaught exception from layer checks through dispatch is recorded at
                    // progress 80.
                    OutputException(ex, 80);
                }
                finally
                {
                    // Records are written before the helpers are released.
                    OutMsg(this.CurrentCheckRule.Name);
                    _gpHelper?.Release();
                    _systemGp?.Release();
                }
            }
        }
        #endregion
    }
}
