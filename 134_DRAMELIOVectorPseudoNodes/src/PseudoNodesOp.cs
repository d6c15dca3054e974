/*
 * Finds pseudo-nodes in line layers. A pseudo-node is a point where exactly two line endpoints
 * meet within NodesThreshold, both come from the same checked layer, the compared attributes are
 * equal and, optionally, the two lines run in the same direction. Execute runs
 * PseudoNodesCheckFunc once per rule. That method parses the field lists, validates the check and
 * related objects and merges them. It then collects every path endpoint of the merged layers into
 * a CustomPointCollection, matches the endpoints by distance, and hands the matches to
 * FilterError, which turns the qualifying ones into records. FieldsToCheck, FieldsToExclude,
 * UpdatedCheckObject and BoundaryLine are filled early in a run and read by later steps, so those
 * steps depend on this call order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using DRAMELIO.Check;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check.PointMatch;
using DRAMELIO.Check.BoundaryApplyCheckOperator;

namespace DRAMELIO.Vector.PseudoNodes
{
    /// <summary>
    /// The operator is a BoundaryApplyCheckOperator, so the boundary members it uses
    /// (BoundaryObject, GetUnionBoundaryLine, IsUseBoundary) come from that base. The properties
    /// marked with Parameter attributes are what ParseRuleParameter fills from a rule before each
    /// run.
    /// </summary>
    [OperatorAttribute("张伟", "伪节点检查", "53b3ac5b-6d10-4abf-8bd4-89759d68cc91", "F01", "/", Remark = "检查线要素类中是否存在伪节点", Category = "拓扑关系")]
    [Version("张伟", "20210104", "新增检查线要素类中是否存在伪节点功能")]
    [Version("张伟", "20210304", "新增检查数据预检功能")]
    [Version("张伟", "20210402", "改进点匹配算法，不再使用point作为存储单元，降低了90%的内存使用，匹配速度从50秒提升到2秒（100万个点）")]
    [Version("李明", "20250527", "过滤数据与检查数据为同一个时，可能造成释放问题")]
    public class PseudoNodesOp : BoundaryApplyCheckOperator
    {
        /// <summary>
        /// 进度条变量
        /// </summary>
        protected Single _currentProgress;
        /// <summary>
        /// 处理完后的待检查对象
        /// </summary>
        protected GeoObjectValue UpdatedCheckObject;
        /// <summary>
        /// 用于检查的字段
        /// </summary>
        protected string[] FieldsToCheck;
        /// <summary>
        /// 需要排除的字段
        /// </summary>
        protected string[] FieldsToExclude;

        /// <summary>
        /// 进度属性
        /// </summary>
        protected Single CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
            set
            {
                // The setter clamps the value into the range 0 to 100, so each step can add its
                // weight without checking the total. For example, -3 stores 0, 105 stores 100 and
                // 42.5 is stored as is. A NaN fails all three tests and leaves the previous value
                // unchanged.
                if (value < 0) _currentProgress = 0;
                if (value > 100) _currentProgress = 100;
                if (value >= 0 && value <= 100)
                    _currentProgress = value;
            }
        }

        /// <summary>
        /// 边界线要素
        /// </summary>
        protected IPolyline BoundaryLine;

        #region 参数

        /// <summary>
        /// [必填]检查对象
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", @"待检对象名称及对象过滤条件，支持多个层;
检查时，会将检查对象和相关对象的多个层合并检查，例如：某一节点处只有一个检查对象层的两个要素，但有相关对象层的另一个要素，则该节点也不会被认为是伪节点。", enumParameterType.GeoObjectSelect, DisplayOrder = 1, CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.Line)]
        public new GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// 点距离阈值
        /// </summary>
        [Parameter("节点距离阈值", typeof(Double), "常规设置", @"判定某处是否为节点的阈值，两点距离若小于阈值，则认为两点已连接，视为一个节点，作为伪节点的待查对象。", enumParameterType.TextInput, DisplayOrder = 2, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(8.983153E-8)]
        public Double NodesThreshold { get; set; }

        /// <summary>
        /// 是否检查方向
        /// </summary>
        [Parameter("是否判断方向", typeof(Boolean), "常规设置", @"是否判断方向，参数为true时，表示方向一致时才认为是伪节点。
默认不判断方向。", enumParameterType.TextInput, DisplayOrder = 5, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(false)]
        public Boolean IsCheckDirection { get; set; }

        /// <summary>
        /// 检查字段
        /// </summary>
        [Parameter("检查字段", typeof(string), "常规设置", @"表示需要对比的字段；多个字段之间用；分割
""忽略字段""代表不需要对比的字段；
如果节点相关的两要素的对比字段属性值一致，则认为该节点是伪节点；
两者皆有值时，检查字段优先于忽略字段；
两者皆为空,表示对比所有字段。", enumParameterType.TextInput, DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue("")]
        public string FieldsToCheckStr { get; set; }

        /// <summary>
        /// 忽略字段
        /// </summary>
        [Parameter("忽略字段", typeof(string), "常规设置", @"表示不需要对比的字段；多个字段之间用；分割
""检查字段""代表需要对比的字段；
如果节点相关的两要素的对比字段属性值一致，则认为该节点是伪节点；
两者皆有值时，检查字段优先于忽略字段；
两者皆为空,表示对比所有字段。", enumParameterType.TextInput, DisplayOrder = 4, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue("")]
        public string FieldsToExcludeStr { get; set; }
        
        /// <summary>
        /// [必填]相关对象
        /// </summary>
        [Parameter("相关对象", typeof(GeoObjectValue), "高级设置", @"待检对象的相关对象，支持多个层；
检查时，会将检查对象和相关对象的多个层合并，例如：某一节点处只有一个检查对象层的两个要素，但有相关对象层的另一个要素，则该节点也不会被认为是伪节点。
相关对象如果为空，则相关对象为检查对象所在层的所有对象（不过滤）。", enumParameterType.GeoObjectSelect, DisplayOrder = 1, CategoryDisplayOrder = 2)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.Line)]
        public new GeoObjectValue RelatedObject
        { get; set; }

        /// <summary>
        /// [必填]是否边界过滤
        /// </summary>
        [Parameter("是否边界过滤", typeof(Boolean), "常规设置", @"是否使用边界过滤悬挂点
将以边界进行10倍“节点阈值”缓冲区进行过滤", enumParameterType.TextInput, DisplayOrder = 1, CategoryDisplayOrder = 3)]
        [ParameterDefaultValue(true)]
        public override bool IsUseBoundary { get; set; }

        /// <summary>
        /// [必填]悬挂点过滤类型
        /// </summary>
        [Parameter("悬挂点过滤类型", typeof(enumErrorFilterType), "常规设置", @"悬挂点过滤类型
过滤边界点:边界点附近的伪节点不认为是错误过滤内部点:边界点附近的伪节点认为是错误", enumParameterType.TextInput, DisplayOrder = 2, CategoryDisplayOrder = 3)]
        [ParameterDefaultValue(enumErrorFilterType.FilterEdge)]
        [ParameterEnable(false, "IsUseBoundary", true)]
        public enumErrorFilterType FilterType { get; set; }
        #endregion


        /// <summary>
        /// 伪节点检查方法
        /// </summary>
        /// <returns></returns>
        protected virtual CheckRecordCollection PseudoNodesCheckFunc()
        {
            // Every failure branch below calls StopByException and clears this collection, so a
            // stopped run returns an empty collection. Only the early "nothing to check" exits
            // return a single result record.
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            GeoObjectValue geoObjectValue;

            #region 参数解析
            try
            {
                // Both ASCII and full-width semicolons separate names, and empty entries are
                // dropped. For example, "NAME；CODE;" gives ["NAME", "CODE"], and a blank string
                // gives an empty array. A null string makes Trim throw, which lands in the catch
                // below and stops this rule with a settings message.
                FieldsToCheck = FieldsToCheckStr.Trim().Split(new Char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries);
                FieldsToExclude = FieldsToExcludeStr.Trim().Split(new Char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (System.Exception ex)
            {
                string errorMsg = "检查字段、排除字段设置有误。" + ex.Message + ex.StackTrace;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMsg);
                checkRecords.Clear();
                return checkRecords;
            }
            #endregion
            #region 预检
            try //检查参数输入合理性
            {
                // When the check object fails validation, the helper has already put its records
                // into checkRecords through ref, and those records are returned unchanged. On
                // success, UpdatedCheckObject holds the adjusted check object that
                // GetCheckNamesAndIDs and FilterError both iterate.
                if (!PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref checkRecords, out UpdatedCheckObject))
                    return checkRecords;
                GeoObjectValue updatedRelatedObject;
                string[] notExistOwsInPath, notExistDataInOws, notExistFcInPath;
                // The related object is validated without producing records. Its adjusted form is
                // merged with the check object, so the layers of both take part in endpoint
                // matching.
                PriorCheckUtil.CheckGeoObjectValue(RelatedObject, CurrentCheckDataSource.FullPath, out updatedRelatedObject, out notExistOwsInPath, out notExistDataInOws, out notExistFcInPath, false);
                geoObjectValue = GetAllGeoObjectValue(UpdatedCheckObject, updatedRelatedObject);
            }
            catch (System.Exception ex)
            {
                StopByException(CurrentCheckDataSource, CurrentCheckRule, ex.Message);
                checkRecords.Clear();
                return checkRecords;
            }
            #endregion
            #region 缓存要素类
            float progressOfThisStep = 1;
            Dictionary<string, IFeatureClass> featureClasses;
            try
            {
                // Each feature class named in the merged object is opened once here. The
                // dictionary is keyed by dataset name and shared by every later step, and its
                // entries are released at the end of a completed run.
                featureClasses = FeatureClassUtil.GetFeatureClassDic(CurrentCheckDataSource.FullPath, geoObjectValue.DatasetNames);
                CurrentProgress = CurrentProgress + progressOfThisStep;
                Log(enumOperatorState.报告信息, enumMessageType.调试, @"缓存要素类成功", (int)CurrentProgress);
            }
            catch (System.Exception ex)
            {
                StopByException(CurrentCheckDataSource, CurrentCheckRule, ex.Message);
                checkRecords.Clear();
                return checkRecords;
            }
            #endregion

            #region 获取检查要素的要素类名和ID
            // The step weights are 1, 2, 7, 10, a further 10 when the boundary is used, and 80.
            // With the boundary on they sum to 110, and the CurrentProgress setter keeps the total
            // at 100.
            progressOfThisStep = 2;
            List<string> pointsToCheckFeatureClassesNameAndIDs;
            try
            {
                // Only features of the filtered check object get keys here. FilterError later
                // reports an endpoint only when its layer-plus-OID key is in this list.
                pointsToCheckFeatureClassesNameAndIDs = GetCheckNamesAndIDs(featureClasses, progressOfThisStep);
                Log(enumOperatorState.报告信息, enumMessageType.调试, @"获取检查要素的要素名及ID成功", (int)CurrentProgress);
            }
            catch (System.Exception ex)
            {
                string errorMsg = "获取检查要素ID失败。" + ex.Message;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMsg);
                checkRecords.Clear();
                return checkRecords;
            }

            // When no feature passes the check filters, matching is skipped. The run ends at
            // progress 100 with one result record carrying an error count of zero.
            if (pointsToCheckFeatureClassesNameAndIDs.Count < 1)
            {
                string errorMsg = "根据设置的规则，检查数据[" + CurrentCheckDataSource.Name + "]中无检查对象，检查结束，没有错误";
                CurrentProgress = 100;
                Log(enumOperatorState.完成, enumMessageType.一般, errorMsg, (int)CurrentProgress);
                CheckRecord newRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.结果, enumFaultType.图形, errorMsg, 0, null);
                checkRecords.Add(newRecord);
                return checkRecords;
            }
            #endregion

            #region 获取所有端点
            progressOfThisStep = 7;
            CustomPointCollection allEndPoints;
            try
            {
                // Endpoints come from every layer of the merged object. Features that are never
                // reported, such as those in related layers, still occupy nodes and can stop a
                // point from being a pseudo-node.
                allEndPoints = GetAllEndPoint(featureClasses, geoObjectValue, progressOfThisStep);
                Log(enumOperatorState.报告信息, enumMessageType.调试, @"获取所有端点成功", (int)CurrentProgress);
            }
            catch (System.Exception ex)
            {
                string errorMsg = "获取所有端点失败。" + ex.Message;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMsg);
                checkRecords.Clear();
                return checkRecords;
            }

            if (allEndPoints.PointCount < 1)
            {
                string errorMsg = "根据设置的规则，检查数据[" + CurrentCheckDataSource.Name + "]中无端点，检查结束，没有错误";
                CurrentProgress = 100;
                Log(enumOperatorState.完成, enumMessageType.一般, errorMsg, (int)CurrentProgress);
                CheckRecord newRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.结果, enumFaultType.图形, errorMsg, 0, null);
                checkRecords.Add(newRecord);
                return checkRecords;
            }
            #endregion

            #region 点匹配
            progressOfThisStep = 10;
            try
            {
                Log(enumOperatorState.报告信息, enumMessageType.调试, "开始进行点匹配", (int)CurrentProgress);
                // Match links each endpoint to the others closer than NodesThreshold. The returned
                // pair count is only logged; FilterError reads each point's own matched set
                // instead.
                var matchCount = allEndPoints.Match(NodesThreshold);
                CurrentProgress = CurrentProgress + progressOfThisStep;
                Log(enumOperatorState.报告信息, enumMessageType.调试, string.Format("匹配成功，共有{0}个点，匹配到{1}个点对", allEndPoints.PointCount, matchCount), (int)CurrentProgress);
            }
            catch (System.Exception ex)
            {
                string errorMsg = "点匹配失败。" + ex.Message;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMsg);
                checkRecords.Clear();
                return checkRecords;
            }
            // BoundaryLine is fetched only when boundary filtering is on. FilterError tests both
            // IsUseBoundary and BoundaryLine, so a value left over from an earlier rule is not
            // used when filtering is off.
            if (IsUseBoundary)
            {

                try
                {
                    BoundaryLine = GetUnionBoundaryLine();
                    CurrentProgress = CurrentProgress + progressOfThisStep;
                    Log(enumOperatorState.报告信息, enumMessageType.调试, "获取边界线要素成功", (int)CurrentProgress);
                }
                catch (Exception ex)
                {
                    string errorMsg = "获取边界线失败，" + ex.Message + ex.StackTrace;
                    StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMsg);
                    checkRecords.Clear();
                    return checkRecords;
                }
            }
            #endregion

            #region 输出错误
            progressOfThisStep = 80;
            try
            {
                Log(enumOperatorState.报告信息, enumMessageType.调试, "开始输出错误", (int)CurrentProgress);
                // FilterError builds its own record collection, which is appended to checkRecords
                // here.
                checkRecords.Add(FilterError(featureClasses, allEndPoints, pointsToCheckFeatureClassesNameAndIDs, progressOfThisStep));
                Log(enumOperatorState.报告信息, enumMessageType.调试, "输出错误完成", (int)CurrentProgress);
            }
            catch (System.Exception ex)
            {
                string errorMsg = "过滤并输出错误失败。" + ex.Message;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMsg);
                checkRecords.Clear();
                return checkRecords;
            }
            #endregion
            // Releases the point collection and the COM feature classes opened in the caching
            // step, then forces a garbage collection so the memory they held is freed before the
            // next rule runs.
            allEndPoints.Release();
            foreach (var item in featureClasses.Values)
            {
                if (item != null)
                {
                    ComReleaser.ReleaseCOMObject(item);
                }

            }
            featureClasses.Clear();
            pointsToCheckFeatureClassesNameAndIDs.Clear();
            System.GC.Collect();
            CurrentProgress = 100;
            Log(enumOperatorState.完成, enumMessageType.调试, string.Format("伪节点算子检查完成,共有记录[{0}]个", checkRecords.RecordCount), (int)CurrentProgress);
            return checkRecords;
        }

        /// <summary>
        /// 获取检查要素的要素名及ID
        /// </summary>
        /// <param name="featureClasses"></param>
        /// <param name="progressOfThisStep"></param>
        /// <returns></returns>
        protected List<string> GetCheckNamesAndIDs(Dictionary<string, IFeatureClass> featureClasses, float progressOfThisStep)
        {
            // Each key is the dataset name joined directly to the OID; for example, layer "ROAD"
            // with OID 12 gives "ROAD12". FilterError builds its lookup key in the same way.
            List<string> featureClassesNameAndIDs = new List<string>();
            foreach (var datasetValue in UpdatedCheckObject.DatasetObjects)
            {
                IQueryFilter filter = null;
                IFeatureCursor pFeatureCursor = null;
                try
                {
                    // A name missing from the dictionary throws KeyNotFoundException here, which
                    // the catch below rethrows with the data source and layer names added.
                    IFeatureClass fc1 = featureClasses[datasetValue.Name];
                    filter = new QueryFilterClass();
                    filter.WhereClause = datasetValue.Wherecause;
                    // Search with true returns a recycling cursor, which may reuse one feature
                    // object across NextFeature calls. The loop reads only the OID from each
                    // feature and keeps no reference to it.
                    pFeatureCursor = fc1?.Search(filter, true);
                    IFeature pFeature1 = pFeatureCursor?.NextFeature();
                    int j = 0;
                    int fcFeatureCount = fc1.FeatureCount(filter);
                    while (pFeature1 != null)
                    {
                        j++;
                        featureClassesNameAndIDs.Add(datasetValue.Name + pFeature1.OID);
                        // Every 100000 features the loop logs how far it has got against the
                        // filtered feature count and forces a garbage collection, to limit memory
                        // on large layers.
                        if (j % 100000 == 0)
                        {
                            Log(enumOperatorState.报告信息, enumMessageType.调试,
                                $"已经遍历了[{j}]个要素，共[{fcFeatureCount}]个要素，进行一次垃圾清理",
                                (int)CurrentProgress);
                            System.GC.Collect();
                        }
                        pFeature1 = pFeatureCursor.NextFeature();
                    }
                    // Each layer adds an equal share of this step's weight. For example, a weight
                    // of 2 over 4 check layers adds 0.5 per layer.
                    CurrentProgress = CurrentProgress + progressOfThisStep / UpdatedCheckObject.DatasetObjCount;
                    Log(enumOperatorState.报告信息, enumMessageType.调试, "获取检查数据[" + CurrentCheckDataSource.Name + "]图层[" + datasetValue.Name + "]的检查要素ID成功", (int)CurrentProgress);
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception("获取检查数据[" + CurrentCheckDataSource.Name + "]图层[" + datasetValue.Name + "]的检查要素ID失败。" + ex.Message + ex.StackTrace);
                }
                finally
                {

                    // The finally block releases the filter and the cursor whether the loop
                    // finished or threw.
                    if (filter != null)
                    {
                        ComReleaser.ReleaseCOMObject(filter);
                    }
                    if (pFeatureCursor != null)
                    {
                        ComReleaser.ReleaseCOMObject(pFeatureCursor);
                    }
                }
            }
            return featureClassesNameAndIDs;
        }

        /// <summary>
        /// 过滤并输出错误
        /// </summary>
        /// <param name="featureClasses"></param>
        /// <param name="allEndPoints"></param>
        /// <param name="pointToCheckFeatureClassesNameAndIDs"></param>
        /// <param name="progressOfStep"></param>
        /// <returns></returns>
        protected CheckRecordCollection FilterError(Dictionary<string, IFeatureClass> featureClasses,
            CustomPointCollection allEndPoints, List<string> pointToCheckFeatureClassesNameAndIDs, float progressOfStep)
        {
            // For each check layer, this walks the layer's endpoints and keeps the ones matched to
            // exactly one endpoint of another feature in the same layer. It then drops pairs whose
            // compared fields differ, optionally drops pairs with opposite directions, and applies
            // the boundary filter. Each node pair is handled at most once, and a layer with no
            // candidates gets a "no errors" result record.
            CheckRecordCollection tempCheckRecords = new CheckRecordCollection();
            foreach (var datasetObjValue in UpdatedCheckObject.DatasetObjects)
            {
                bool noRecord = true;
                // When boundary filtering is on and this check layer is the first boundary
                // dataset, the feature class is opened again from a newly created workspace. The
                // new instance replaces the cached dictionary entry, so the feature lookups below
                // use it instead of the one from the caching step.
                if (IsUseBoundary && datasetObjValue.Name == BoundaryObject.DatasetNames[0])
                {
                    var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                    var workspace = WorkspaceFactoryExt.OpenWorkspace(workspaceFactory, CurrentCheckDataSource.FullPath) as IFeatureWorkspace;
                    var fc = workspace.OpenFeatureClass(datasetObjValue.Name);

                    featureClasses[datasetObjValue.Name] = fc;
                }
                var featureClass = featureClasses[datasetObjValue.Name];
                // The attribute fields used to compare the two features at a node are derived from
                // this feature class together with the parsed check and exclude lists.
                IList<string>
                    fieldsUsedToCmp =
                    FeatureClassExt.GetCustomFieldNames(featureClass, FieldsToCheck,
                        FieldsToExclude);
                // The XY tolerance of the layer's spatial reference is used only by the direction
                // test below, to decide whether a point is a line's from-point.
                var tolerance = ((featureClass as IGeoDataset).SpatialReference as ISpatialReferenceTolerance).XYTolerance;
                Log(enumOperatorState.报告信息, enumMessageType.调试, "开始过滤并输出层[" + datasetObjValue.Name + "]错误", (int)CurrentProgress);
                // This query is lazy: Count() enumerates all endpoints once and the foreach
                // enumerates them again. Each visited point adds weight / layers / points to the
                // progress; for example, 80 / 2 / 1000 adds 0.04.
                var curDutObjSEndPoints = allEndPoints.CustomPointColl.Where(p => p.FeatureClassName == datasetObjValue.Name);
                var curDutObjSEndPointCount = curDutObjSEndPoints.Count();
                int i = 0;
                foreach (var curDutObjSEndPoint in curDutObjSEndPoints)
                {
                    i++;
                    CurrentProgress = CurrentProgress + progressOfStep / UpdatedCheckObject.DatasetObjCount / curDutObjSEndPointCount;
                    if (i % 10000 == 0)
                    {
                        Log(enumOperatorState.报告信息, enumMessageType.调试, $"输出层[{datasetObjValue.Name}]错误中，共有{curDutObjSEndPointCount}个点，已经遍历了{i}个点", (int)CurrentProgress);
                    }
                    // A candidate must have exactly one matched endpoint, which means two line
                    // ends meet there. A count of 0 is a dangling end, and 2 or more means a real
                    // junction, even when the third end belongs to a related layer.
                    if (curDutObjSEndPoint.GetMatchedPointsCount() != 1) continue;
                    #region 获取匹配的点

                    var matchPoint = curDutObjSEndPoint.GetMatchedPointColl().ElementAt(0);
                    // Endpoints from related layers, or outside the check filter, take part in
                    // matching but are never reported themselves; they are skipped before the pair
                    // is marked, so the check feature's own visit still reports the node. The key
                    // is the layer name joined to the OID, the same format built in
                    // GetCheckNamesAndIDs.
                    if (!pointToCheckFeatureClassesNameAndIDs.Contains(
                        curDutObjSEndPoint.FeatureClassName + curDutObjSEndPoint.FeatureId)) continue;
                    // Marking the pair means that when the partner endpoint is visited later, the
                    // same node is skipped instead of being reported a second time. The mark is
                    // set before the layer comparison, so pairs that span two layers are also
                    // settled once.
                    if (allEndPoints.IsPairChecked(curDutObjSEndPoint, matchPoint))
                    { continue; }
                    else
                    { allEndPoints.MarkCheckedPair(curDutObjSEndPoint, matchPoint); }
                    //只检查数据集中的点
                    if (curDutObjSEndPoint.FeatureClassName != matchPoint.FeatureClassName) continue; //两点不在数据集中
                    // Both features are fetched by OID from the current layer's class. The layer
                    // comparison just above ensures both OIDs belong to that class.
                    var featureOfCurPoint = featureClass.GetFeature(curDutObjSEndPoint.FeatureId);
                    var featureOfMatchPoint = featureClass.GetFeature(matchPoint.FeatureId);
                    var curESRIPoint = curDutObjSEndPoint.ToEsriPoint();
                    var matchESRIPoint = matchPoint.ToEsriPoint();
                    #endregion

                    #region 检查是否自身存在伪节点（极短线、复合要素）
                    // Both ends of the pair belong to one feature. This happens, for example, when
                    // two parts of a multipart line meet end to start, or when a line is shorter
                    // than the threshold. A closed polyline, whose from-point equals its to-point,
                    // is a ring and is not reported. Other cases get a process record at that
                    // point.
                    if (curDutObjSEndPoint.FeatureId == matchPoint.FeatureId)
                    {
                        var linefeat = featureOfCurPoint.Shape as IPolyline; //解决同一要素内两端点重合问题
                        if (!linefeat.IsClosed)
                        {
                            noRecord = false;
                            var errorMsg = $"层[{datasetObjValue.Name}],要素[ID={curDutObjSEndPoint.FeatureId}]自身存在伪节点（极短线或复合要素）";
                            var newCheckRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                enumRecordType.过程, enumFaultType.拓扑, errorMsg, 1, curESRIPoint);
                            tempCheckRecords.Add(newCheckRecord);
                        }
                        ComReleaser.ReleaseCOMObject(curESRIPoint);
                        ComReleaser.ReleaseCOMObject(matchESRIPoint);
                        ComReleaser.ReleaseCOMObject(featureOfCurPoint);
                        ComReleaser.ReleaseCOMObject(featureOfMatchPoint);
                        continue;
                    }
                    #endregion
                    #region 值是否相等判断
                    // When the compared attributes differ, the node separates features that really
                    // differ, so it is not a pseudo-node and the pair is skipped.
                    var equal = featureOfCurPoint.EqualTo(featureOfMatchPoint, fieldsUsedToCmp);
                    if (!equal)
                    {
                        ComReleaser.ReleaseCOMObject(curESRIPoint);
                        ComReleaser.ReleaseCOMObject(matchESRIPoint);
                        ComReleaser.ReleaseCOMObject(featureOfCurPoint);
                        ComReleaser.ReleaseCOMObject(featureOfMatchPoint);
                        continue;
                    }
                    #endregion
                    #region 方向一致性判断
                    // If both points are from-points, or both are to-points, the two lines meet
                    // head to head or tail to tail. Such pairs are skipped, so only a pair where
                    // one line's end meets the other line's start is reported.
                    if (IsCheckDirection)
                    {
                        var curEsriPolyline = featureOfCurPoint.Shape as IPolyline;
                        var matchEsriPolyline = featureOfMatchPoint.Shape as IPolyline;
                        var curPointIsFromPoint = curESRIPoint.IsFromPoint(curEsriPolyline, tolerance);
                        var matchPointIsFromPoint = matchESRIPoint.IsFromPoint(matchEsriPolyline, tolerance);
                        if (curPointIsFromPoint == matchPointIsFromPoint)
                        {
                            ComReleaser.ReleaseCOMObject(curESRIPoint);
                            ComReleaser.ReleaseCOMObject(matchESRIPoint);
                            ComReleaser.ReleaseCOMObject(featureOfCurPoint);
                            ComReleaser.ReleaseCOMObject(featureOfMatchPoint);
                            continue;
                        }
                    }
                    #endregion
                    #region 边界过滤
                    // From here on the layer no longer gets a "no errors" record, even when the
                    // boundary filter below then drops this point.
                    noRecord = false;
                    if (IsUseBoundary && BoundaryLine != null)
                    {
                        // A point counts as on the boundary when it lies within ten times
                        // NodesThreshold of the boundary line. FilterEdge drops points on the
                        // boundary, and FilterInner drops the points that are not on it.
                        bool retValue = curESRIPoint.IsOnLineAnywhere(BoundaryLine, NodesThreshold * 10);//空间误差
                        if (FilterType == enumErrorFilterType.FilterEdge & retValue)
                        {
                            continue;
                        }
                        else if (FilterType == enumErrorFilterType.FilterInner && !retValue)
                        {
                            continue;
                        }
                    }
                    #endregion
                    // The error names both OIDs, and the record's geometry is the current
                    // endpoint.
                    var checkInfo = string.Format("层[{0}],要素[ID={1}、{2}]间，此处存在伪节点", datasetObjValue.Name, curDutObjSEndPoint.FeatureId, matchPoint.FeatureId);
                    var tempCheckRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.错误, enumFaultType.拓扑, checkInfo, 1, curESRIPoint);
                    tempCheckRecords.Add(tempCheckRecord);
                    #region 释放ESRI对象
                    ComReleaser.ReleaseCOMObject(curESRIPoint);
                    ComReleaser.ReleaseCOMObject(matchESRIPoint);
                    ComReleaser.ReleaseCOMObject(featureOfCurPoint);
                    ComReleaser.ReleaseCOMObject(featureOfMatchPoint);
                    #endregion
                }

                // A layer where no candidate got past the earlier filters gets a result record
                // with an error count of zero.
                if (noRecord)
                {
                    var tempCheckRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.结果, enumFaultType.图形, "层[" + datasetObjValue.Name + "]没有错误", 0, null);
                    tempCheckRecords.Add(tempCheckRecord);
                }
                Log(enumOperatorState.报告信息, enumMessageType.调试, "过滤并输出层[" + datasetObjValue.Name + "]错误完成", (int)CurrentProgress);
            }
            return tempCheckRecords;
        }

        /// <summary>
        /// 获取所有端点
        /// </summary>
        /// <param name="featureClasses"></param>
        /// <param name="objectValue"></param>
        /// <param name="progressOfStep"></param>
        /// <returns></returns>
        protected CustomPointCollection GetAllEndPoint(Dictionary<string, IFeatureClass> featureClasses, GeoObjectValue objectValue, float progressOfStep)
        {
            // The spatial reference of the first class in dictionary order is given to the whole
            // collection. The coordinates from every layer are added as read, with no conversion.
            if (featureClasses.Count < 1) throw new System.Exception("没有可检查的要素类");
            var firstCheckElementSpatialReference = (featureClasses.Values.ElementAt(0) as IGeoDataset).SpatialReference;
            CustomPointCollection pointCollection = new CustomPointCollection(firstCheckElementSpatialReference);
            foreach (var datasetValue in objectValue.DatasetObjects)
            {
                IQueryFilter filter = null;
                IFeatureCursor pFeatureCursor = null;
                try
                {
                    IFeatureClass fc1 = featureClasses[datasetValue.Name];
                    filter = new QueryFilterClass();
                    filter.WhereClause = datasetValue.Wherecause;
                    pFeatureCursor = fc1?.Search(filter, true);
                    IFeature pFeature1 = pFeatureCursor?.NextFeature();
                    int i = 0;
                    int fcFeatureCount = fc1.FeatureCount(filter);
                    while (pFeature1 != null)
                    {
                        i++;
                        // Features with a null or empty shape add no endpoints, but they still
                        // count toward the progress counter i.
                        if (pFeature1.Shape != null && !pFeature1.Shape.IsEmpty)
                        {
                            var linefeat = pFeature1.Shape as IPolyline;
                            var feature = linefeat as IGeometryCollection;
                            // Each path of a polyline adds its from-point and its to-point, so a
                            // two-part line contributes four endpoints. Each point stores the OID
                            // and fc1.GetName(); FilterError later compares that name with the
                            // dataset name.
                            for (int v = 0; v < feature.GeometryCount; v++)
                            {
                                var path = feature.Geometry[v] as IPath;
                                var fromPoint = path.FromPoint;
                                var toPoint = path.ToPoint;
                                pointCollection.Add(pointCollection.Create(pFeature1.OID, fc1.GetName(),
                                    fromPoint.X, fromPoint.Y));
                                pointCollection.Add(pointCollection.Create(pFeature1.OID, fc1.GetName(),
                                    toPoint.X, toPoint.Y));
                                // The point COM objects are released once their coordinates have
                                // been copied, so they do not pile up across millions of paths.
                                ComReleaser.ReleaseCOMObject(fromPoint);
                                ComReleaser.ReleaseCOMObject(toPoint);
                            }
                        }
                        if (i % 100000 == 0)
                        {
                            Log(enumOperatorState.报告信息, enumMessageType.调试,
                                $"已经遍历了[{i}]个要素，共[{fcFeatureCount}]个要素，获得了[{pointCollection.PointCount}]个端点，进行一次垃圾清理",
                                (int)CurrentProgress);
                            System.GC.Collect();
                        }
                        pFeature1 = pFeatureCursor.NextFeature();
                    }
                    // Each dataset of the merged object adds an equal share of the step weight.
                    // For example, a weight of 7 over 3 datasets adds about 2.33 per dataset.
                    CurrentProgress = CurrentProgress + progressOfStep / objectValue.DatasetObjCount;
                    Log(enumOperatorState.报告信息, enumMessageType.调试, "获取数据[" + CurrentCheckDataSource.Name + "]图层[" + datasetValue.Name + "]的端点成功", (int)CurrentProgress);
                }
                catch (System.Exception ex)
                { throw new System.Exception("获取数据[" + CurrentCheckDataSource.Name + "]图层[" + datasetValue.Name + "]的端点失败。" + ex.Message + ex.StackTrace); }
                finally
                {
                    if (pFeatureCursor != null)
                    {
                        ComReleaser.ReleaseCOMObject(pFeatureCursor);
                    }
                    if (filter != null)
                    {
                        ComReleaser.ReleaseCOMObject(filter);
                    }
                }
            }
            return pointCollection;
        }


        /// <summary>
        /// 合并检查对象和相关对象
        /// </summary>
        /// <param name="updatedCheckObject"></param>
        /// <param name="updatedRelatedObject"></param>
        /// <returns></returns>
        protected GeoObjectValue GetAllGeoObjectValue(GeoObjectValue updatedCheckObject, GeoObjectValue updatedRelatedObject)
        {
            // The result keeps the check object's allowed geometry type whichever branch builds
            // it.
            GeoObjectValue resultGeoObjectValue =
                new GeoObjectValue(true, true, updatedCheckObject.AllowType);
            // When there is no related object, only the name and type of each check dataset are
            // copied, not its filter. Matching then sees every feature of those layers, while
            // reporting is still limited by the keys taken from the filtered check object.
            if (updatedRelatedObject == null || updatedRelatedObject.DatasetObjCount == 0)//相关对象是空的或者为0个
            {
                foreach (var datasetValue in updatedCheckObject.DatasetObjects)
                {
                    resultGeoObjectValue.AddDatasetObjValue(datasetValue.Name, datasetValue.Type);
                }
            }
            else
            {
                // When a related object is present, the check and related objects are merged into
                // one value, so all their layers are read together for endpoints.
                resultGeoObjectValue = GeoObjectValue.Merge(new List<GeoObjectValue>
                                               {
                                                   updatedCheckObject,
                                                   updatedRelatedObject
                                               });
            }
            return resultGeoObjectValue;
        }


        /// <summary>
        /// 检查算子是否可以用来检查该数据源
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="checkDataSources"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Validity depends only on whether the rule's parameters parse; errorMsg comes from
            // the parser.
            if (ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 执行伪节点检查算子
        /// </summary>
        /// <param name="checkDataSource"></param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // The data source is set once for all rules. Each rule is then parsed into this
            // operator's properties and run against it.
            CurrentCheckDataSource = checkDataSource;

            CheckRecordCollection checkRecords = new CheckRecordCollection();
            foreach (var rule in ruleCollection)
            {
                CurrentCheckRule = rule;
                string errorMsg;

                // A rule that fails to parse is logged as an error and not run. The empty record
                // collection is still passed to the writer below.
                if (!ParseRuleParameter(rule, out errorMsg))
                {
                    Log(enumOperatorState.错误, enumMessageType.报错, errorMsg, 100);
                }
                else
                {
                    // Progress starts from zero for each rule, because each step of the run adds
                    // its own weight to it.
                    CurrentProgress = 0;
                    checkRecords.Add(PseudoNodesCheckFunc());
                }

                // Records are written and cleared after each rule, so no records carry over into
                // the next rule's output.
                CheckRecordWriter.Write(checkRecords);
                checkRecords.Clear();
            }
        }
    }
}
