/*
 * Finds dangling line endpoints in one or more line layers of a check data source and turns them
 * into check records. Execute runs DangleCheckFunc once per rule. DangleCheckFunc filters the
 * check object, optionally loads a boundary line, and merges several layers into one temporary
 * feature class. It then dispatches on the point-on-line mode to topology validation, point
 * matching, or both. Topology errors are optionally traced back to source layers and OIDs through
 * the merge's source fields, then filtered by distance to the boundary and by geometric tests
 * against neighbouring lines. UpdatedCheckObject, the merge path and name, BoundaryLine,
 * GeometryHitPartType and CurrentProgress are set early in DangleCheckFunc and read by every later
 * step, so that order must be kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.BoundaryApplyCheckOperator;
using DRAMELIO.Check.Topology;
using DRAMELIO.Check.PointMatch;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using DRAMELIO.Vector.Dangles.Enum;
using DRAMELIO.Check.PriorCheck;

namespace DRAMELIO.Vector.Dangles
{
    /// <summary>
    /// Check operator whose rule parameters are bound to the Parameter-attributed properties below;
    /// DangleCheckFunc is the per-rule entry point called from Execute.
    /// </summary>
    [Operator("李明", "悬挂点检查", "513b4059-cde6-4a1a-8aba-13806afc2dd7", "F01",
        "/", Remark = "检查线要素类中是否存在悬挂点", Category = "拓扑关系")]
    [VersionAttribute("李明", "20210112", "新增检查线要素类中是否存在悬挂点功能")]
    [VersionAttribute("李明", "20210228", "修改BUG：拓扑检查导出数据时会自动加入节点，因此，如果在拓扑临时数据库中判断悬挂点会误报；新增拓扑错误溯源功能")]
    [VersionAttribute("李明", "20210302", "多层合并检查时，不合并数据会重复报出错误，因此，修改整个算子为先合并数据，再检查")]
    [VersionAttribute("李明", "20210322", "优化算子逻辑，提升算子性能。如多条拓扑规则一起验证、不再使用溯源模式进行拓扑检查（除必须在节点外）")]
    [VersionAttribute("李明", "20210331", "拓扑错误较多，验证拓扑时报错；增加分块验证拓扑功能")]
    [VersionAttribute("李明", "20210401", "判断某个点是否是悬挂点时，空间查询耗时较长；改进为先建立空间索引，再进行空间查询")]
    [VersionAttribute("李明", "20210419", "大数据量（50万要素）情况下，使用按距离分块验证拓扑")]
    [VersionAttribute("李明", "20210526", "修改参数说明，修改边界过滤")]
    public class DanglesOp : DRAMELIO.Check.BoundaryApplyCheckOperator.BoundaryApplyCheckOperator
    {
        #region Parameters
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置",
            "待检对象名称及对象过滤条件，支持多个层；\r\n" +
            "检查时，会将检查对象的多个层合并检查。\r\n例如：某一层某一端点处有另一层的要素，且未接上，该端点也会认为是悬挂点。",
            enumParameterType.Geometry, DisplayOrder = 1, CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.igcbasicFeatureClass)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// Distance used by every IsOnLine test in the filters and as the point matching distance;
        /// ten times this value is the band around the boundary line inside which points count as
        /// boundary points.
        /// </summary>
        [Parameter("点在线上阈值", typeof(double), "常规设置",
            "判断点是否在线上的距离的阈值，即如果小于该距离，则认为点在线上。默认为8.983153E-08（1cm）。",
            enumParameterType.Simple, DisplayOrder = 2, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(0.00000008983153)]
        public double PointOnPolylineDistThreshold { get; set; }

        /// <summary>
        /// Selects both the topology rules run in DangleCheckFunc and, through
        /// GetGeometryHitPartType, the part of a neighbouring line that a point must hit to count
        /// as connected.
        /// </summary>
        [Parameter("点在线上类型", typeof(enumPointOnPolylineType), "常规设置",
            "正确的点在线上的类型，包括在节点、在端点、在任意点；不满足设定类型的点认为是悬挂点。",
            enumParameterType.Simple, DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(enumPointOnPolylineType.PointOnPolylineEndpoint)]
        public enumPointOnPolylineType PointOnPolylineType { get; set; }

        /// <summary>
        /// Passed doubled, as both sizes, to GetRectangleBuffer to build the search envelope; a
        /// no-dangle error with no other line inside that envelope is not reported.
        /// </summary>
        [Parameter("搜索半径", typeof(double), "常规设置",
            "在搜索半径内，某点如果没有找到相关的线要素，则认为该点是孤立的悬挂点，为减少排查量，该类悬挂点不报出。默认为8.983153E-06（1m）",
            enumParameterType.Simple, DisplayOrder = 4, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(0.000008983153)]
        public double SearchRadius { get; set; }

        /// <summary>
        /// Filtering applies only when this is true and a boundary line was obtained;
        /// DangleCheckFunc switches it to false if the boundary cannot be loaded.
        /// </summary>
        [Parameter("是否边界过滤", typeof(bool), "常规设置",
            "是否使用边界过滤悬挂点\r\n" +
            "将过滤掉边界周围（10倍“点在线上阈值”）的悬挂点",
            enumParameterType.Simple, DisplayOrder = 5, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(true)]
        public override bool IsUseBoundary { get; set; }

        /// <summary>
        /// Read only in FilterTopologyErrors: FilterEdge drops errors near the boundary,
        /// FilterInner drops errors away from it; the point-matching path always drops boundary
        /// points whatever this value is.
        /// </summary>
        [Parameter("悬挂点过滤类型", typeof(enumErrorFilterType), "常规设置",
            "悬挂点过滤类型\r\n" +
            "过滤边界点:边界点附近的悬挂点不认为是错误" +
            "过滤内部点:边界点附近的悬挂点认为是错误",
            enumParameterType.Simple, DisplayOrder = 6, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(enumErrorFilterType.FilterEdge)]
        [ParameterEnable(false, "IsUseBoundary", true)]
        public enumErrorFilterType FilterType { get; set; }
        #endregion

        /// <summary>
        /// Backing field; assign through CurrentProgress so the value stays clamped to 0..100.
        /// </summary>
        protected float _currentProgress;
        protected float CurrentProgress
        {
            get { return _currentProgress; }
            // Clamp example: -5 becomes 0, 130 becomes 100, 42.5 is kept. A NaN fails all three
            // comparisons and leaves the previous value in place.
            set
            {
                if (value < 0) { _currentProgress = 0; }
                if (value > 100) { _currentProgress = 100; }
                if (value >= 0 && value <= 100) { _currentProgress = value; }
            }
        }

        /// <summary>
        /// Dataset name inside the temporary geodatabase that holds the merged feature class.
        /// </summary>
        protected readonly string MergeDataSetName = "topo";
        /// <summary>
        /// Class name given to the merged data; GetTopoErrorDesStr compares error class names
        /// against it and then reports all checked layer names instead.
        /// </summary>
        protected readonly string MergeFeatureClassNameStandard = "merge";
        /// <summary>
        /// Fields written by the merge with each merged feature's source OID and source class name;
        /// TraceTopologyError reads them back to report errors against the original layers.
        /// </summary>
        protected readonly string SourceOidFieldName = "sourceOID";
        protected readonly string SourceFcFieldName = "sourceFC";

        /// <summary>
        /// Union boundary line, set only when IsUseBoundary is true and loading succeeds; every
        /// boundary test also checks it for null.
        /// </summary>
        protected IPolyline BoundaryLine;
        /// <summary>
        /// Hit part derived from PointOnPolylineType at the start of each check and used in every
        /// "is this point on the other line" test.
        /// </summary>
        protected esriGeometryHitPartType GeometryHitPartType;
        /// <summary>
        /// Check object as returned by the prior check; its dataset objects, names and where
        /// clauses drive merging, point matching and filtering.
        /// </summary>
        protected GeoObjectValue UpdatedCheckObject;
        /// <summary>
        /// Where the features to validate live and under which class name; both are set by
        /// MergeCheckData and must be set before any topology step runs.
        /// </summary>
        protected string MergeWorkspaceFullPath;
        protected string MergeFeatureClassName;

        /// <summary>
        /// 合并
        /// </summary>
        protected void MergeCheckData()
        {
            // A single layer needs no merge: topology runs directly on the source workspace and
            // the layer's own name.
            if (UpdatedCheckObject.DatasetObjCount == 1)
            {
                MergeWorkspaceFullPath = CurrentCheckDataSource.FullPath;
                MergeFeatureClassName = UpdatedCheckObject.DatasetObjects.ElementAt(0).Name;
            }
            else
            {
                // Two or more layers are merged into one class in a fresh temporary geodatabase
                // under TempDirectory, so an endpoint touching a line of another layer is seen as
                // connected.
                MergeWorkspaceFullPath = TempDirectory + "\\" + WorkspaceUtil.GetTempGdbName();
                MergeFeatureClassName = MergeFeatureClassNameStandard;

                // Each opened feature class is paired with a filter built from that dataset's
                // where clause, so only the selected features are merged.
                Dictionary<IFeatureClass, IQueryFilter> inputs = new Dictionary<IFeatureClass, IQueryFilter>();

                var wFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                var fws = wFactory.OpenWorkspace(CurrentCheckDataSource.FullPath) as IFeatureWorkspace;
                foreach (var dataset in UpdatedCheckObject.DatasetObjects)
                {
                    var fc = fws.OpenFeatureClass(dataset.Name);
                    var qf = new QueryFilterClass { WhereClause = dataset.Wherecause };
                    inputs[fc] = qf;
                }

                // Writes into dataset MergeDataSetName and class MergeFeatureClassName, filling
                // the sourceOID and sourceFC fields that TraceTopologyError later reads.
                FeatureClassUtil.MergeToGeodatabase(inputs, enumWorkspaceType.igcAccessWKS, MergeWorkspaceFullPath,
                    MergeDataSetName, MergeFeatureClassName, false, true, SourceOidFieldName, SourceFcFieldName);
            }
        }

        /// <summary>
        /// Runs one full dangle check for the current rule and returns its records. On an exception
        /// in any step it calls StopByException and returns an empty collection, while a
        /// prior-check rejection returns whatever records the prior check produced. Progress is
        /// budgeted as 1 for the boundary, 3 for merging, then up to 99 for the chosen mode and 100
        /// at the end.
        /// </summary>
        protected virtual CheckRecordCollection DangleCheckFunc()
        {
            CheckRecordCollection checkRecordColl = new CheckRecordCollection();

            try
            {
                // False means the prior check rejected the object and already put its own records
                // into checkRecordColl, so those are returned without further work; on success
                // UpdatedCheckObject is filled.
                if (!PriorCheckUtil.CheckGeoObjectValueWithRecords(
                    CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule,
                    ref checkRecordColl, out UpdatedCheckObject, true))
                {
                    return checkRecordColl;
                }
            }
            catch (Exception e)
            {
                StopByException(CurrentCheckDataSource, CurrentCheckRule, e.Message);
                checkRecordColl.Clear();
                return checkRecordColl;
            }

            // Progress step for loading the boundary; with a boundary, progress goes 0 to 1, then
            // the merge adds 3 for 4 before the mode-specific work starts.
            float tryProgress = 1f;

            #region 获取边界线要素
            if (IsUseBoundary)
            {
                try
                {
                    BoundaryLine = GetUnionBoundaryLine();
                    CurrentProgress += tryProgress;
                    Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, "获取边界线要素成功", (int)CurrentProgress);
                }
                catch (Exception e)
                {
                    // A boundary failure does not stop the check: a bug-type record is added and
                    // IsUseBoundary is switched off, so later filters skip the boundary tests.
                    string message = "获取边界对象失败，无法过滤结果，原因：" + e.Message;
                    //只输出错误，而不停止
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.igcBugType,
                            enumFaultType.igcFaultNone, message, 0);
                    checkRecordColl.Add(record);

                    Log(enumOperatorState.igcError, enumMessageType.igcDataSource, message, 1);
                    IsUseBoundary = false;
                }
            }

            // Must run before any filtering because every IsOnLine test reads GeometryHitPartType.
            GeometryHitPartType = GetGeometryHitPartType();
            #endregion
            tryProgress = 3f;

            #region 合并数据
            try
            {
                Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, $"开始合并数据，共[{UpdatedCheckObject.DatasetObjCount}]个数据", (int)CurrentProgress);
                // Sets MergeWorkspaceFullPath and MergeFeatureClassName, which
                // GetTopoDesAndDatapaths, TraceTopologyError and GetDangleByTopology read; a merge
                // failure ends the check.
                MergeCheckData();
                CurrentProgress += tryProgress;
                Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, "合并数据成功", (int)CurrentProgress);
            }
            catch (Exception e)
            {
                string message = "合并数据失败，" + e.Message + e.StackTrace;
                //输出错误并停止
                StopByException(CurrentCheckDataSource, CurrentCheckRule, message);
                checkRecordColl.Clear();
                return checkRecordColl;
            }

            #endregion

            // Each mode adds one correct-type record naming all checked layers when nothing is
            // found, otherwise the found records.
            switch (PointOnPolylineType)
            {
                // Any point of another line counts as a connection, so only the no-dangles rule is
                // needed, and errors stay on the validated data without tracing.
                case enumPointOnPolylineType.PointOnPolylineAnywhere:
                    {
                        Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, "检查模式为[" + PointOnPolylineType.ToString() + "]，需检查拓扑规则esriTRTLineNoDangles", (int)CurrentProgress);
                        CheckRecordCollection dangleColl1;
                        try
                        {
                            // Topology gets the remaining span from the current progress (4 when
                            // boundary and merge both succeeded) up to 99.
                            dangleColl1 = GetDangleByTopology(CurrentProgress, 99, new esriTopologyRuleType[] { esriTopologyRuleType.esriTRTLineNoDangles }, false);
                        }
                        catch (Exception e)
                        {
                            StopByException(CurrentCheckDataSource, CurrentCheckRule, "使用拓扑检查悬挂点失败" + e.Message);
                            checkRecordColl.Clear();
                            return checkRecordColl;
                        }
                        if (!dangleColl1.Any())
                            checkRecordColl.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.igcCorrectType,
                                    enumFaultType.igcFaultNone, $"层[{string.Join(",", UpdatedCheckObject.DatasetNames)}]没有错误"));
                        else
                        {
                            checkRecordColl.Add(dangleColl1);
                        }
                        break;
                    }
                // Endpoints must meet endpoints, so the no-intersect-or-interior-touch rule is
                // added; it also catches an end landing inside another line, which
                // IsDangleWhenNoTouchRule then tests.
                case enumPointOnPolylineType.PointOnPolylineEndpoint:
                    {
                        Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, "检查模式为[" + PointOnPolylineType.ToString() + "]，需检查拓扑规则esriTRTLineNoDangles与esriTRTLineNoIntersectOrInteriorTouch", (int)CurrentProgress);

                        CheckRecordCollection dangleColl2;
                        try
                        {
                            dangleColl2 = GetDangleByTopology(CurrentProgress, 99,
                                new[] { esriTopologyRuleType.esriTRTLineNoDangles, esriTopologyRuleType.esriTRTLineNoIntersectOrInteriorTouch }, false);
                        }
                        catch (Exception e)
                        {
                            StopByException(CurrentCheckDataSource, CurrentCheckRule, "使用拓扑检查悬挂点失败" + e.Message);
                            checkRecordColl.Clear();
                            return checkRecordColl;
                        }
                        if (!dangleColl2.Any())
                            checkRecordColl.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.igcCorrectType,
                                    enumFaultType.igcFaultNone, $"层[{string.Join(",", UpdatedCheckObject.DatasetNames)}]没有错误"));
                        else
                        {
                            checkRecordColl.Add(dangleColl2);
                        }

                        break;
                    }
                // Point matching takes progress up to 20 and topology 20 to 99; topology here
                // traces errors back to the source layers, so records name the original layer and
                // filtering reads the original data source.
                case enumPointOnPolylineType.PointOnPolylineVertex:
                    {
                        Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, "检查模式为[" + PointOnPolylineType.ToString() + "]，需检查拓扑规则esriTRTLineNoDangles与esriTRTLineNoIntersectOrInteriorTouch，并进行点匹配，耗时较长", (int)CurrentProgress);
                        var dangleColl3 = new CheckRecordCollection();
                        try
                        {
                            // Results of both passes go into one collection; an exception in
                            // either discards both and stops the check.
                            dangleColl3.Add(GetDangleByPointMatch(CurrentProgress, 20));
                            dangleColl3.Add(GetDangleByTopology(20, 99,
                                new[] { esriTopologyRuleType.esriTRTLineNoDangles, esriTopologyRuleType.esriTRTLineNoIntersectOrInteriorTouch }, true));
                        }
                        catch (Exception e)
                        {
                            StopByException(CurrentCheckDataSource, CurrentCheckRule, "检查悬挂点失败" + e.Message);
                            checkRecordColl.Clear();
                            return checkRecordColl;
                        }
                        if (!dangleColl3.Any())
                            checkRecordColl.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.igcCorrectType,
                                    enumFaultType.igcFaultNone, $"层[{string.Join(",", UpdatedCheckObject.DatasetNames)}]没有错误"));
                        else
                        {
                            checkRecordColl.Add(dangleColl3);
                        }

                        break;
                    }
            }

            // Reached by every mode that did not return early; progress is forced to 100 wherever
            // the steps ended.
            CurrentProgress = 100;
            Log(enumOperatorState.igcSuccess, enumMessageType.igcInformative, "数据" + CurrentCheckDataSource.Name + ",规则" + CurrentCheckRule.Name + "检查成功", (int)CurrentProgress);
            return checkRecordColl;
        }

        /// <summary>
        /// Combines two maps of point lists key by key. If either map is null the other is returned
        /// as is, or null when both are. Otherwise the result holds every key of the first map,
        /// with a new list of its points followed by the second map's points for that key, or null
        /// when both lists are null. Keys found only in the second map are not carried over, and
        /// each key of the first map must exist in the second.
        /// </summary>
        protected Dictionary<string, List<IPoint>> UnionDangleList(Dictionary<string, List<IPoint>> dangleList1, Dictionary<string, List<IPoint>> dangleList2)
        {
            Dictionary<string, List<IPoint>> unionRst = new Dictionary<string, List<IPoint>>();
            if (dangleList1 == null && dangleList2 == null) return null;
            else if (dangleList1 == null) return dangleList2;
            else if (dangleList2 == null) return dangleList1;
            else
            {
                foreach (var key in dangleList1.Keys)
                {
                    var left = dangleList1[key];
                    var right = dangleList2[key];
                    if (left == null && right == null) unionRst[key] = null;
                    else if (left == null)
                    {
                        unionRst[key] = new List<IPoint>();
                        unionRst[key].AddRange(right);
                    }
                    else if (right == null)
                    {
                        unionRst[key] = new List<IPoint>();
                        unionRst[key].AddRange(left);
                    }
                    else
                    {
                        unionRst[key] = new List<IPoint>();
                        unionRst[key].AddRange(left);
                        unionRst[key].AddRange(right);
                    }
                }
                return unionRst;
            }

        }

        /// <summary>
        /// Maps the mode to the hit part used by IsOnLine: Anywhere to the line's boundary,
        /// Endpoint to endpoints, Vertex to vertices; any other value keeps the boundary default.
        /// </summary>
        protected virtual esriGeometryHitPartType GetGeometryHitPartType()
        {
            esriGeometryHitPartType hitPartType = esriGeometryHitPartType.esriGeometryPartBoundary;
            switch (PointOnPolylineType)
            {
                case enumPointOnPolylineType.PointOnPolylineAnywhere:
                    hitPartType = esriGeometryHitPartType.esriGeometryPartBoundary;
                    break;
                case enumPointOnPolylineType.PointOnPolylineEndpoint:
                    hitPartType = esriGeometryHitPartType.esriGeometryPartEndpoint;
                    break;
                case enumPointOnPolylineType.PointOnPolylineVertex:
                    hitPartType = esriGeometryHitPartType.esriGeometryPartVertex;
                    break;
            }

            return hitPartType;
        }

        /// <summary>
        /// Builds the topology rules and the single workspace-to-object entry that
        /// TopologyCheckTool validates. Each rule is named after MergeFeatureClassName plus a
        /// suffix, so class "merge" gives "mergeNotDangles" and "mergeNotTouch"; any other rule
        /// type throws. MergeCheckData must have run first.
        /// </summary>
        protected void GetTopoDesAndDatapaths(esriTopologyRuleType[] ruleTypes, out TopologyRuleDescriptionCollection topologyRuleDescriptions, out Dictionary<string, GeoObjectValue> dataPathsAndCheckObjectValues)
        {
            topologyRuleDescriptions = new TopologyRuleDescriptionCollection();
            foreach (esriTopologyRuleType ruleType in ruleTypes)
            {
                switch (ruleType)
                {
                    case esriTopologyRuleType.esriTRTLineNoDangles:
                        topologyRuleDescriptions.Add(new TopologyRuleDescription(this.MergeFeatureClassName + "NotDangles", esriTopologyRuleType.esriTRTLineNoDangles, MergeFeatureClassName));
                        break;
                    case esriTopologyRuleType.esriTRTLineNoIntersectOrInteriorTouch:
                        topologyRuleDescriptions.Add(new TopologyRuleDescription(this.MergeFeatureClassName + "NotTouch", esriTopologyRuleType.esriTRTLineNoIntersectOrInteriorTouch, MergeFeatureClassName));
                        break;
                    default:
                        throw new Exception("不支持的拓扑规则:" + ruleType.ToString());
                }
            }

            dataPathsAndCheckObjectValues = new Dictionary<string, GeoObjectValue>();
            // For one layer the prior-checked object with its where clause is used; for several
            // layers a new object points only at the merged class, since the merge already applied
            // each layer's filter.
            GeoObjectValue checkObjectV = new GeoObjectValue(this.CheckObject.AllowMulti, this.CheckObject.AllowFilter, this.CheckObject.AllowType);
            if (UpdatedCheckObject.DatasetObjCount == 1) checkObjectV = UpdatedCheckObject;
            else checkObjectV.AddDatasetObjValue(MergeFeatureClassName, this.CheckObject.AllowType);

            // Exactly one entry, keyed by the merge workspace path; GetDangleByTopology looks it
            // up by that same key.
            dataPathsAndCheckObjectValues[MergeWorkspaceFullPath] = checkObjectV;
        }

        /// <summary>
        /// Validates topology between startProgress and endProgress and returns the filtered dangle
        /// records. The span is split into a third for validation and two thirds for filtering; for
        /// 4 to 99 that is about 31.67 and 63.33. Failures are rethrown with a message prefix for
        /// DangleCheckFunc to handle.
        /// </summary>
        protected virtual CheckRecordCollection GetDangleByTopology(float startProgress, float endProgress, esriTopologyRuleType[] ruleTypes, bool isNeedTrace)
        {
            CurrentProgress = startProgress;
            #region 获取拓扑描述类及数据路径
            TopologyRuleDescriptionCollection topoDes;
            Dictionary<string, GeoObjectValue> dataPathsDict;
            try
            {
                GetTopoDesAndDatapaths(ruleTypes, out topoDes, out dataPathsDict);
                Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, "获取拓扑描述类及数据路径成功", (int)CurrentProgress);
            }
            catch (Exception e)
            {
                throw new Exception("获取拓扑描述类及数据路径失败" + e.Message);
            }

            #endregion
            float tryProgress = (endProgress - startProgress) / 3;

            #region 检查拓扑
            //调用拓扑工具检查拓扑错误
            TopologyCheckTool topologyCheck = new TopologyCheckTool(dataPathsDict, TempDirectory, topoDes, Log, CurrentProgress, CurrentProgress + tryProgress, CurrentCheckDataSource, CurrentCheckRule, isNeedTrace);
            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors;
            IEnumerable<CustomTopologyErrorFeature> errors;
            try
            {
                Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, "开始使用拓扑工具检查数据", (int)CurrentProgress);
                topologyErrors = topologyCheck.Check();
                // Flattens the per-rule error lists and, when tracing is on and several layers
                // were merged, replaces merged names and OIDs with the source ones.
                errors = TraceTopologyError(topologyErrors, isNeedTrace);

                CurrentProgress += tryProgress;
                Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, "使用拓扑工具检查数据成功", (int)CurrentProgress);
            }
            catch (Exception e)
            {
                throw new Exception("调用拓扑工具检查失败" + e.Message);
            }

            #endregion

            #region 过滤错误
            tryProgress = (endProgress - startProgress) / 3 * 2;
            // Traced errors carry source layer names and OIDs, so filtering reads the original
            // data source with the prior-checked object; untraced errors refer to the tool's
            // temporary workspace and the merged-class object.
            string dataPath = isNeedTrace ? CurrentCheckDataSource.FullPath : topologyCheck.TempWorkspaceFullPath;
            GeoObjectValue geoObjValue = isNeedTrace ? UpdatedCheckObject : dataPathsDict[MergeWorkspaceFullPath];
            try
            {
                Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, "开始过滤错误", (int)CurrentProgress);
                var rst = FilterTopologyErrors(errors,
                dataPath,
                geoObjValue,
                tryProgress);
                CurrentProgress = endProgress;
                Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, $"过滤成功，使用拓扑检查悬挂点结束，共有记录{rst.RecordCount}个", (int)CurrentProgress);
                return rst;
            }
            catch (Exception e)
            {
                throw new Exception("过滤拓扑错误失败。" + e.Message);
            }
            finally
            {
                // Releases the tool's error features whether filtering returned or threw.
                TopologyCheckTool.FinalReleaseTopologyError(topologyErrors);
                GC.Collect();
            }
            #endregion
        }

        /// <summary>
        /// Throws if the error map or any of its lists is null, then returns all errors as one
        /// sequence. Without tracing, or with a single layer whose errors already name the source
        /// class, the errors pass through unchanged. Otherwise each error is rebuilt from the
        /// merged feature's stored source fields.
        /// </summary>
        protected virtual IEnumerable<CustomTopologyErrorFeature> TraceTopologyError(Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, bool isNeedTrace)
        {
            #region 溯源
            if (topologyErrors == null) throw new Exception("拓扑错误为空，拓扑检查失败");
            foreach (var kv in topologyErrors.Keys)
            {
                if (topologyErrors[kv] == null) throw new Exception($"拓扑描述[{kv.RuleName}]对应的错误为空，拓扑检查失败");
            }
            IEnumerable<CustomTopologyErrorFeature> rst;
            if (!isNeedTrace)
            {
                // This is a deferred query, so it is evaluated again on each enumeration,
                // including each Count() made by the caller.
                rst = from kv in topologyErrors
                      from v in kv.Value
                      select v;
            }
            else if (UpdatedCheckObject.DatasetObjCount == 1)
            {
                rst = from kv in topologyErrors
                      from v in kv.Value
                      select v;
            }
            else
            {
                // Opens the merged class to look up each error's OIDs; the two field indexes are
                // found once for all errors.
                IWorkspaceFactory wFactory2 = WorkspaceFactoryUtil.CreateFromPath(MergeWorkspaceFullPath);
                IFeatureWorkspace fws2 = wFactory2.OpenWorkspace(MergeWorkspaceFullPath) as IFeatureWorkspace;
                IFeatureClass fc2 = fws2.OpenFeatureClass(this.MergeFeatureClassName);
                var traceTopologyErrorFeatureList = new List<CustomTopologyErrorFeature>();
                var oidIdx = fc2.Fields.FindField(SourceOidFieldName);
                var fcIdx = fc2.Fields.FindField(SourceFcFieldName);

                foreach (var topo in topologyErrors.Keys)
                {
                    foreach (var error in topologyErrors[topo])
                    {
                        string originClssName = string.Empty;
                        int originOID = 0;
                        string destinationClssName = string.Empty;
                        int destinationOID = 0;
                        // An OID of 0 or less means no feature on that side, so the traced name
                        // stays empty and the OID stays 0. For example, an error with OriginOID 12
                        // takes the sourceFC and sourceOID values stored on merged feature 12.
                        if (error.OriginOID > 0)
                        {
                            IFeature feature2 = fc2.GetFeature(error.OriginOID);
                            originClssName = (feature2.Value[fcIdx]).ToString();
                            originOID = int.Parse(feature2.Value[oidIdx].ToString());
                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature2);
                        }
                        if (error.DestinationOID > 0)
                        {
                            IFeature feature2 = fc2.GetFeature(error.DestinationOID);
                            destinationClssName = (feature2.Value[fcIdx]).ToString();
                            destinationOID = int.Parse(feature2.Value[oidIdx].ToString());
                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature2);
                        }

                        traceTopologyErrorFeatureList.Add(new CustomTopologyErrorFeature(originClssName, originOID, destinationClssName,
                            destinationOID, error.ShapeType, error.Shape, error.TopologyRuleType));
                    }
                }

                rst = traceTopologyErrorFeatureList;
            }

            return rst;
            #endregion
        }

        #region 点匹配检查悬挂点

        /// <summary>
        /// 点匹配检查悬挂点
        /// </summary>
        /// <returns></returns>
        protected virtual CheckRecordCollection GetDangleByPointMatch(float startProgress, float endProgress)
        {
            #region 读取数据

            // Collects both end points of every path of every selected polyline and matches them
            // within PointOnPolylineDistThreshold. A point is reported only when its group holds
            // two different features of one layer whose attributes compare equal. The span is
            // split as 1/6 reading, 1/6 matching and 2/3 output; for 4 to 20 that is about 2.67,
            // 2.67 and 10.67. Feature classes are keyed by layer name, and each layer of the check
            // object must be among them.
            var features = FeatureClassUtil.GetFeatureClassDic(CurrentCheckDataSource.FullPath,
                UpdatedCheckObject.DatasetNames);
            float tryProgress = (endProgress - startProgress) / 6;
            if (features.Count < 1) throw new Exception("没有可检查的要素类，点匹配检查悬挂点失败");

            //考虑到可能出现同层相层不同坐标系数据，因此，判断起始处坐标系
            ISpatialReference sRef = (features.Values.ElementAt(0) as IGeoDataset).SpatialReference;

            // All collected points are placed in the first class's spatial reference.
            CustomPointCollection pointCollection = new CustomPointCollection(sRef);
            foreach (var dataset in UpdatedCheckObject.DatasetObjects)
            {
                IQueryFilter filter = null;
                IFeatureCursor cursor = null;
                try
                {

                    var featClss = features[dataset.Name];
                    filter = new QueryFilterClass { WhereClause = dataset.Wherecause };
                    cursor = featClss.Search(filter, true);
                    IFeature feat = cursor.NextFeature();
                    while (feat != null)
                    {
                        //shape可能为空
                        if (feat.Shape != null && !feat.Shape.IsEmpty && feat.Shape is IPolyline plyLine)
                        {
                            var polyline = plyLine as IGeometryCollection;
                            for (int i = 0; i < polyline.GeometryCount; i++)
                            {
                                var path = polyline.Geometry[i] as IPath;
                                var fPoint = path.FromPoint;
                                var tPoint = path.ToPoint;

                                pointCollection.Add(pointCollection.Create(feat.OID, featClss.GetName(), fPoint.X, fPoint.Y));
                                pointCollection.Add(pointCollection.Create(feat.OID, featClss.GetName(), tPoint.X, tPoint.Y));
                                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(fPoint);
                                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(tPoint);
                            }

                        }
                        feat = cursor.NextFeature();
                    }
                    // The reading share is split evenly across layers, whatever their feature
                    // counts.
                    CurrentProgress += tryProgress / UpdatedCheckObject.DatasetObjCount;
                    Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, "获取数据[" + CurrentCheckDataSource.Name + "]层[" + dataset.Name + "]的端点成功", (int)CurrentProgress);
                }
                catch (Exception e)
                {
                    throw new Exception("获取数据[" + CurrentCheckDataSource.Name + "]层[" + dataset.Name + "]的端点失败。" + e.Message + e.StackTrace);
                }
                finally
                {
                    if (cursor != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(cursor);
                    if (filter != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(filter);
                }
            }
            #endregion

            #region 点匹配
            tryProgress = (endProgress - startProgress) / 6;
            try
            {
                Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, $"开始进行点匹配", (int)CurrentProgress);
                // The returned pair count is only logged.
                var matchedPointCount = pointCollection.Match(PointOnPolylineDistThreshold);
                CurrentProgress += tryProgress;
                Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, $"匹配成功，共有{pointCollection.PointCount}个点，匹配到{matchedPointCount}个点对", (int)CurrentProgress);
            }
            catch (Exception e)
            {
                throw new Exception("点匹配失败。" + e.Message + e.StackTrace);
            }
            #endregion

            #region 输出结果
            tryProgress = (endProgress - startProgress) / 3 * 2;
            var rstCheckRecords = new CheckRecordCollection();

            var time = 0;
            Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, $"开始过滤错误", (int)CurrentProgress);
            foreach (var pt in pointCollection.CustomPointColl)
            {
                // The output share is spread over all points, so after the loop progress has
                // gained two thirds of the span; a log line is written every 50000 points.
                CurrentProgress += tryProgress / pointCollection.PointCount;
                time++;
                if (time % 50000 == 0)
                {
                    Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, $"输出错误中，共有{pointCollection.PointCount}个点，已经遍历了{time}个点", (int)CurrentProgress);
                }

                // Skips points whose matched count is below two and points IsPointChecked reports
                // as already handled; pt is marked before the equality test, so the same group is
                // not evaluated again from this point.
                if (pt.GetMatchedPointsCount() < 2) continue;
                if (pointCollection.IsPointChecked(pt, out List<CustomPoint> relatedPoints)) continue;
                pointCollection.MarkPointAsChecked(pt);

                var checkPoints = new List<CustomPoint>();
                checkPoints.Add(pt);
                checkPoints.AddRange(relatedPoints);
                // The point and its related points are reported only if IsFeaturesEqual finds two
                // different features of one layer with equal attributes among them.
                if (!IsFeaturesEqual(checkPoints, features)) continue;

                IPoint checkPt = pt.ToEsriPoint();
                //如果是边界点，则不管
                if (IsUseBoundary && BoundaryLine != null && checkPt.IsOnLineAnywhere(BoundaryLine, this.PointOnPolylineDistThreshold * 10))
                {
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(checkPt);
                    continue;
                }

                // One error record per reported point, placed at the point and naming that point's
                // layer.
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.igcFaultType,
                    enumFaultType.igcError, $"层[{pt.FeatureClassName}]此处存在悬挂点", 1, checkPt);
                rstCheckRecords.Add(record);
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(checkPt);
            }
            Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, $"过滤错误成功", (int)CurrentProgress);
            #endregion

            CurrentProgress = endProgress;
            Log(enumOperatorState.igcSuccess, enumMessageType.igcInformative, $"调用点匹配检查悬挂点成功，共有记录{rstCheckRecords.RecordCount}个", (int)CurrentProgress);

            //点匹配方法完成后，将会释放内存
            foreach (IFeatureClass fc in features.Values)
            {
                // Classes and the point collection are released only after all records are built,
                // since IsFeaturesEqual reads features from these classes.
                if (fc != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(fc);
            }
            pointCollection.Release();
            GC.Collect();
            return rstCheckRecords;
        }

        /// <summary>
        /// Returns true as soon as two points of the same layer but with different feature IDs
        /// belong to features equal on that layer's custom fields; pairs across layers or of the
        /// same feature are skipped. With A(roads,5), B(roads,5) and C(roads,9), only the pairs
        /// (A,C) and (B,C) are compared. Fewer than two points give false.
        /// </summary>
        protected virtual bool IsFeaturesEqual(List<CustomPoint> points, Dictionary<string, IFeatureClass> featureClasses)
        {
            for (int i = 0; i < points.Count - 1; i++)
            {
                for (int j = i + 1; j < points.Count; j++)
                {
                    if (points[i].FeatureClassName != points[j].FeatureClassName) continue;
                    if (points[i].FeatureId == points[j].FeatureId) continue;
                    IFeatureClass featC = featureClasses[points[i].FeatureClassName];
                    var feature1 = featC.GetFeature(points[i].FeatureId);
                    var feature2 = featC.GetFeature(points[j].FeatureId);

                    var fieldNames = FeatureClassExt.GetCustomFieldNames(featC);
                    // Both features are released whether the pair matches or not, before returning
                    // or moving on.
                    if (feature1.EqualTo(feature2, fieldNames))
                    {
                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature1);
                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature2);
                        return true;
                    }
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature1);
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature2);
                }
            }

            return false;
        }

        #endregion


        /// <summary>
        /// Turns topology errors into dangle records. It loads the classes named in filterValue
        /// from workSpacePath, builds spatial indexes when there are more than 500 no-dangle
        /// errors, then applies the boundary filter and the rule-specific test to each point error.
        /// Non-point errors are skipped, and an unknown rule type throws. Indexing takes 1/100 of
        /// progressOfFilter and the other 99/100 is spread evenly over the errors.
        /// </summary>
        protected virtual CheckRecordCollection FilterTopologyErrors(IEnumerable<CustomTopologyErrorFeature> topologyErrorList, string workSpacePath, GeoObjectValue filterValue, float progressOfFilter)
        {
            CheckRecordCollection rst = new CheckRecordCollection();
            #region 读取要素类
            var fcDict = FeatureClassUtil.GetFeatureClassDic(workSpacePath, filterValue.DatasetNames);
            // An empty dictionary means none of the named classes exist at the path, so filtering
            // cannot proceed.
            if (fcDict.Count == 0)
                throw new Exception("数据[" + workSpacePath + "]没有下列要素类：[" + string.Join(",", filterValue.DatasetNames) + "]，过滤无法进行");
            #endregion

            var isUseIndex = false;
            Dictionary<string, IIndexQuery2> featureIndexDict = null;
            int dangleCount = topologyErrorList.Count(e => e.TopologyRuleType == esriTopologyRuleType.esriTRTLineNoDangles);
            // With 501 or more no-dangle errors, one index per layer is built once instead of
            // running a spatial query per error; at 500 or fewer the plain spatial filter is used.
            if (dangleCount > 500)
            {
                isUseIndex = true;
                try
                {
                    Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, $"nodangle错误个数为[{dangleCount}]，创建空间索引将提高过滤速度，开始创建空间索引", (int)CurrentProgress);
                    featureIndexDict = this.CreatFeatureIndex(fcDict, filterValue);
                    this.CurrentProgress += progressOfFilter / 100f;
                    Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, $"创建空间索引成功", (int)CurrentProgress);
                }
                catch (Exception e)
                {
                    throw new Exception("创建空间索引失败。" + e.Message + e.StackTrace);
                }
            }

            int err = 0;
            foreach (CustomTopologyErrorFeature error in topologyErrorList)
            {
                err++;
                // Each error adds progressOfFilter × 0.99 / total; with 63.33 and 1000 errors that
                // is about 0.063 per error.
                this.CurrentProgress += progressOfFilter * 99f / 100f / topologyErrorList.Count();
                if (err % 10000 == 0)
                {
                    Log(enumOperatorState.igcProcessing, enumMessageType.igcInformative, $"已经过滤了[{err}]个错误，共有[{topologyErrorList.Count()}]个错误", (int)CurrentProgress);
                }

                IGeometry pGeo = error.Shape;
                if (!(pGeo is IPoint point)) continue;
                IPoint pPoint = point;

                if (IsUseBoundary && this.BoundaryLine != null)
                {
                    // The band is 10 × PointOnPolylineDistThreshold. FilterEdge skips points
                    // inside it and FilterInner skips points outside it, so only the other group
                    // goes on to the rule tests.
                    bool isBoundary = pPoint.IsOnLineAnywhere(this.BoundaryLine, PointOnPolylineDistThreshold * 10);
                    if (this.FilterType == enumErrorFilterType.FilterEdge & isBoundary) continue;
                    if (this.FilterType == enumErrorFilterType.FilterInner & !isBoundary) continue;
                }

                switch (error.TopologyRuleType)
                {
                    case esriTopologyRuleType.esriTRTLineNoDangles:
                        // No-dangle errors go through the indexed or plain neighbour test; a true
                        // result gives an error record at the point, with layer names from
                        // GetTopoErrorDesStr.
                        var rec = isUseIndex ? (IsDangleWhenNoDangleRuleUseIndex(error, featureIndexDict, fcDict, filterValue) ? CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.igcFaultType,
                                     enumFaultType.igcError, $"层[{GetTopoErrorDesStr(error)}]此处存在悬挂点", 1, pPoint) : null) :
                                     (IsDangleWhenNoDangleRule(error, fcDict, filterValue) ? CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.igcFaultType,
                                     enumFaultType.igcError, $"层[{GetTopoErrorDesStr(error)}]此处存在悬挂点", 1, pPoint) : null);
                        if (rec != null) rst.Add(rec);
                        break;
                    case esriTopologyRuleType.esriTRTLineNoIntersectOrInteriorTouch:
                        // Touch errors are reported when IsDangleWhenNoTouchRule finds an endpoint
                        // of one line that is not on the other line at the required hit part.
                        if (IsDangleWhenNoTouchRule(error, fcDict)) rst.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.igcFaultType,
                                    enumFaultType.igcError, $"层[{GetTopoErrorDesStr(error)}]此处存在悬挂点", 1, pPoint));
                        break;
                    default:
                        throw new Exception("不支持的拓扑规则类型" + error.TopologyRuleType.ToString());
                }
            }

            // Classes and indexes are released only after the loop, because every rule test reads
            // from them.
            foreach (var fc in fcDict.Values)
            {
                if (fc != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(fc);
            }
            if (featureIndexDict != null)
            {
                foreach (var indexIdx in featureIndexDict.Values)
                {
                    if (indexIdx != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(indexIdx);
                }
            }
            GC.Collect();
            return rst;
        }

        /// <summary>
        /// Builds the layer text of a record. If either side is the merged class, all checked layer
        /// names are joined. Otherwise origin and destination are joined with a comma, equal names
        /// collapse and an empty side is dropped. For example, "roads" and "rivers" give
        /// "roads,rivers", "roads" and "roads" give "roads", and two empty names give an empty
        /// string.
        /// </summary>
        protected virtual string GetTopoErrorDesStr(CustomTopologyErrorFeature topologyError)
        {
            if (topologyError.OriginClassName == MergeFeatureClassNameStandard || topologyError.DestinationClassName == MergeFeatureClassNameStandard)
            {
                return string.Join(",", UpdatedCheckObject.DatasetNames);
            }
            else if (topologyError.OriginClassName != null && topologyError.OriginClassName != string.Empty)
            {
                if (topologyError.DestinationClassName == null || topologyError.DestinationClassName == string.Empty) return topologyError.OriginClassName;
                else
                {
                    if (topologyError.DestinationClassName == topologyError.OriginClassName) return topologyError.OriginClassName;
                    else return topologyError.OriginClassName + "," + topologyError.DestinationClassName;
                };
            }
            else
            {
                if (topologyError.DestinationClassName == null || topologyError.DestinationClassName == string.Empty) return string.Empty;
                return topologyError.DestinationClassName;
            }
        }

        /// <summary>
        /// Decides whether a touch error is a dangle. The point must be an endpoint of one line
        /// within twice the XY tolerance and not on the other line at GeometryHitPartType within
        /// PointOnPolylineDistThreshold; either direction sets the result. In Endpoint mode an end
        /// landing mid-line on the other feature is a dangle, while one meeting its end is not.
        /// Both class names must be keys of featureClasses.
        /// </summary>
        protected virtual bool IsDangleWhenNoTouchRule(CustomTopologyErrorFeature errorFeature, Dictionary<string, IFeatureClass> featureClasses)
        {
            IPoint pPoint = (IPoint)errorFeature.Shape;
            IFeatureClass clss = featureClasses[errorFeature.OriginClassName];
            IFeatureClass clss2 = featureClasses[errorFeature.DestinationClassName];
            IFeature feature = clss.GetFeature(errorFeature.OriginOID);
            IFeature feature2 = clss2.GetFeature(errorFeature.DestinationOID);
            IPolyline polyline = feature.Shape as IPolyline;
            IPolyline polyline2 = feature2.Shape as IPolyline;
            ISpatialReferenceTolerance sptr = (clss as IGeoDataset).SpatialReference as ISpatialReferenceTolerance;
            // Tolerance comes from the origin class's spatial reference and is doubled for the
            // endpoint test only.
            double XYTolerance = sptr.XYTolerance * 2;

            bool isDangle = false;
            if (pPoint.IsOnLine(polyline, esriGeometryHitPartType.esriGeometryPartEndpoint, XYTolerance) && !pPoint.IsOnLine(polyline2, GeometryHitPartType, PointOnPolylineDistThreshold)) isDangle = true;
            if (pPoint.IsOnLine(polyline2, esriGeometryHitPartType.esriGeometryPartEndpoint, XYTolerance) && !pPoint.IsOnLine(polyline, GeometryHitPartType, PointOnPolylineDistThreshold)) isDangle = true;

            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature);
            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature2);
            return isDangle;
        }

        /// <summary>
        /// Decides whether a no-dangle error is a real dangle. It queries each layer, with its
        /// where clause, for features intersecting an envelope around the point built from
        /// SearchRadius, skipping the error's own feature. Any polyline in range that lacks the
        /// point at GeometryHitPartType within the threshold makes it a dangle. If no other line
        /// lies in range, the point counts as isolated and false is returned.
        /// </summary>
        protected virtual bool IsDangleWhenNoDangleRule(CustomTopologyErrorFeature topoError, Dictionary<string, IFeatureClass> featureClasses, GeoObjectValue filterValue)
        {
            IPoint pPoint = topoError.Shape as IPoint;
            IEnvelope pEnve = pPoint.GetRectangleBuffer(SearchRadius * 2, SearchRadius * 2);

            foreach (var dataset in filterValue.DatasetObjects)
            {
                var featClss = featureClasses[dataset.Name];
                ISpatialFilter sptFilter = new SpatialFilterClass();
                sptFilter.Geometry = pEnve;
                sptFilter.WhereClause = dataset.Wherecause;
                sptFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;

                // Recycling cursor; the cursor and envelope are released on both the early and the
                // final return.
                var cursor = featClss.Search(sptFilter, true);
                var feature = cursor.NextFeature();
                while (feature != null)
                {
                    //跳过自己
                    if (topoError.OriginClassName == dataset.Name && topoError.OriginOID == feature.OID)
                    {
                        feature = cursor.NextFeature();
                        continue;
                    }

                    if (feature.Shape != null && feature.Shape is IPolyline polyline)
                    {
                        if (!pPoint.IsOnLine(polyline, this.GeometryHitPartType, this.PointOnPolylineDistThreshold))
                        {
                            if (cursor != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(cursor);
                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pEnve);
                            return true;
                        }
                    }
                    feature = cursor.NextFeature();
                }
                if (cursor != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(cursor);
            }
            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pEnve);
            return false;
        }

        /// <summary>
        /// Same decision as IsDangleWhenNoDangleRule, but candidates come from the prebuilt
        /// per-layer index, whose IntersectedFeatures gives an array of OIDs that are then loaded
        /// one by one from featureClasses. A null or empty array moves on to the next layer. Each
        /// fetched feature is released, including the skipped own feature.
        /// </summary>
        protected virtual bool IsDangleWhenNoDangleRuleUseIndex(CustomTopologyErrorFeature topoError,
            Dictionary<string, IIndexQuery2> indexFeatureClasses, Dictionary<string, IFeatureClass> featureClasses,
            GeoObjectValue filterValue)
        {
            var pPoint = topoError.Shape as IPoint;
            var pEnve = pPoint.GetRectangleBuffer(SearchRadius * 2, SearchRadius * 2);

            foreach (var dataset in filterValue.DatasetObjects)
            {
                var featClss = indexFeatureClasses[dataset.Name];
                featClss.IntersectedFeatures(pEnve, out object objects);
                if (objects == null || (objects as Array).Length < 1) continue;

                var oidArr = objects as Array;
                for (int i = 0; i < oidArr.Length; i++)
                {
                    var feature = featureClasses[dataset.Name].GetFeature(Convert.ToInt32(oidArr.GetValue(i)));
                    //跳过自己
                    if (topoError.OriginClassName == dataset.Name && topoError.OriginOID == feature.OID)
                    {
                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature);
                        continue;
                    }
                    if (feature.Shape != null && feature.Shape is IPolyline polyline)
                    {
                        if (!pPoint.IsOnLine(polyline, this.GeometryHitPartType, this.PointOnPolylineDistThreshold))
                        {
                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature);
                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pEnve);
                            return true;
                        }
                    }
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature);
                }
            }
            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pEnve);
            return false;
        }
        /// <summary>
        /// 创建要素空间索引
        /// </summary>
        /// <param name="featureClasses"></param>
        /// <param name="objectValue"></param>
        /// <returns></returns>
        public Dictionary<string, IIndexQuery2> CreatFeatureIndex(Dictionary<string, IFeatureClass> featureClasses, GeoObjectValue objectValue)
        {
            // One index per dataset of objectValue, built with that dataset's where clause and
            // keyed by dataset name so the indexed test can find it by the same names; each name
            // must be a key of featureClasses.
            var indexDict = new Dictionary<string, IIndexQuery2>();
            foreach (var dataset in objectValue.DatasetObjects)
            {
                IQueryFilter queryFilter = new QueryFilterClass { WhereClause = dataset.Wherecause };
                indexDict[dataset.Name] = featureClasses[dataset.Name].BuildIndex(queryFilter);
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(queryFilter);
            }
            return indexDict;
        }

        #region 检查规则有效性

        /// <summary>
        /// 检查规则有效性
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="checkDataSources"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Validity depends only on parsing the rule's parameters; errorMsg carries the parse
            // message.
            if (this.ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 执行检查

        /// <summary>
        /// 执行检查
        /// </summary>
        /// <param name="checkDataSource"></param>
        /// <param name="checkDataSources"></param>
        /// <param name="ruleCollection"></param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources,
            ICheckRuleCollection ruleCollection)
        {
            // Each rule is parsed and checked on its own, with progress starting at 0. Records are
            // written and cleared after each rule, so a rule whose parse fails logs an error at
            // 100 and writes an empty collection.
            CurrentCheckDataSource = checkDataSource;
            var checkRecordColl = new CheckRecordCollection();
            foreach (ICheckRule pRule in ruleCollection)
            {
                CurrentCheckRule = pRule;
                if (this.ParseRuleParameter(pRule, out string msg))
                {
                    CurrentProgress = 0;
                    checkRecordColl.Add(this.DangleCheckFunc());
                }
                else
                {
                    Log(enumOperatorState.igcError, enumMessageType.igcRuleParameter, msg, 100);
                }

                this.CheckRecordWriter.Write(checkRecordColl);
                checkRecordColl.Clear();
            }
        }
        #endregion
    }
}
