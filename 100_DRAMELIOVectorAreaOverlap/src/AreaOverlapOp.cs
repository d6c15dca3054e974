/*
 * Finds overlapping areas in polygon layers and turns each overlap into a check record. Execute
 * runs AreaOverlapCheckFunc once per rule. That method splits the field lists, narrows the checked
 * layers into UpdatedCheckObject, builds no-overlap topology rules, runs TopologyCheckTool, and
 * passes the errors to FilterError. FilterError drops overlaps by area, attributes and width, and
 * writes one record per remaining polygon. Progress is shared state: the topology stage covers 60
 * points and filtering covers 40, split evenly across layers. UpdatedCheckObject and the field
 * arrays must be set before FilterError reads them.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.GeometryFilter;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Check.Topology;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace DRAMELIO.Vector.AreaOverlap
{
    [Operator("开发者甲", "面重叠检查", "c1d2d2f5-ab02-4e2b-85ce-b586b9380a70",
     "F01",
     "/",
     Remark = "检查面要素类内部是否存在重叠",
     Category = "拓扑关系")]
    [Version("开发者甲", "20210311", "新增检查面要素类内部是否存在重叠")]
    [Version("开发者乙", "20240808", "图层间重叠检查修改")]
    public  partial class AreaOverlapOp : CheckOperator
    {
        /// <summary>
        /// Backing value for CurrentProgress. Write through the property so the value stays
        /// clamped.
        /// </summary>
        protected float _currentProgress;
        /// <summary>
        /// 根据值设置并灭有。取值范围(0,100)
        /// </summary>
        protected float CurrentProgress
        {
            // Clamps to 0..100, so -5 stores 0 and 130 stores 100. The third test only stores
            // values already in range, so the three branches never overwrite each other.
            set
            {
                if (value < 0) _currentProgress = 0;
                if (value > 100) _currentProgress = 100;
                if (value >= 0 && value <= 100) _currentProgress = value;
            }
            get
            {
                return _currentProgress;
            }
        }
        /// <summary>
        /// The narrowed check object set by PriorCheckUtil in AreaOverlapCheckFunc. FilterError
        /// iterates its DatasetObjects and divides progress by its DatasetObjCount, so it must be
        /// set first.
        /// </summary>
        protected DRAMELIO.Check.GeoObjectValue UpdatedCheckObject;
        /// <summary>
        /// Filled only when IsCheckFields is true. Otherwise it keeps whatever value an earlier
        /// rule left.
        /// </summary>
        protected string[] FieldsToCheck;
        protected string[] FieldsToExclude;

        #region Function
        /// <summary>
        /// Runs one rule in stages: parse the field filters, narrow the layers, build the rules,
        /// run the topology check, then filter the errors. A failure in the field or narrowing
        /// stage stops the operator and returns an empty collection. A failure in topology or
        /// filtering also returns one EXCEPTION record. Progress moves from its current value up by
        /// 60 during the topology check, then by 40 during filtering, and is set to 100 at the end.
        /// </summary>
        protected virtual CheckRecordCollection AreaOverlapCheckFunc()
        {
            CheckRecordCollection currentCheckRuleResult = new CheckRecordCollection();
            try
            {
                //获取字段过滤
                if (IsCheckFields)
                {
                    // Splits on both the ASCII and the full-width semicolon and drops empty
                    // pieces. For example, "DLBM；QSDW;;" gives ["DLBM", "QSDW"].
                    FieldsToCheck = FieldsToCheckStr.Trim().Split(new char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries);
                    FieldsToExclude = FieldsToExcludeStr.Trim().Split(new char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries);
                }
            }
            catch (Exception ex)
            {
                string msg = "获取检查字段及排除字段失败。" + ex.Message + "," + ex.StackTrace;

                this.StopByException(CurrentCheckDataSource, CurrentCheckRule, msg, true);
                currentCheckRuleResult.Clear();
                return currentCheckRuleResult;
            }

            try
            {//进行预处理，过滤由于检查工具备份导致的冗余数据集
                // Returning false means no layer remains to check. The rule then ends as complete,
                // keeping whatever records the call added to currentCheckRuleResult. On true,
                // UpdatedCheckObject holds the layers used by every later step.
                if (!PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath,
                                                               CheckObject,
                                                               CurrentCheckDataSource,
                                                               CurrentCheckRule,
                                                               ref currentCheckRuleResult,
                                                               out UpdatedCheckObject,
                                                               false))
                {
                    Log(enumOperatorState.COMPLETE, enumMessageType.CHECK_RESULT, "无检查图层，检查完成", 100);
                    return currentCheckRuleResult;
                }
            }
            catch (Exception ex)
            {
                this.StopByException(CurrentCheckDataSource, CurrentCheckRule, ex.Message, true);
                currentCheckRuleResult.Clear();
                return currentCheckRuleResult;
            }

            Log(enumOperatorState.RUNNING, enumMessageType.CHECK_RESULT, "开始执行拓扑检查...", 0);
            // Starts at 60 for the topology stage and is reassigned to 40 before filtering, so a
            // full run adds up to 100.
            float totalPercent = 60; //设置总进度，检查总进度为60，过滤错误总进度为40
            var topologyRules = new TopologyRuleDescriptionCollection();

            #region 根据规则获取检查的拓扑
            // Inner mode adds one AreaNoOverlap rule per layer with an empty destination class.
            // Any other mode pairs layers with AreaNoOverlapArea.
            if (OverlapCheckType == enumOverlapCheckType.Inner)
            {
                foreach (var dataset in UpdatedCheckObject.DatasetObjects)
                {//重叠1,该图层内的重叠
                    topologyRules.Add(new TopologyRuleDescription(dataset.Name + "NotOverlap", esriTopologyRuleType.esriTRTAreaNoOverlap, dataset.Name, ""));
                }
            }
            else
            {
                // A working copy of the layer names. Names are removed from it as they are
                // processed, so each unordered pair gets only one rule.
                List<string> alldataset = UpdatedCheckObject.DatasetObjects.Select(v => v.Name).ToList();

                foreach (var dataset in UpdatedCheckObject.DatasetObjects)
                {
                    foreach (var ds in alldataset)
                    {
                        if (ds.Equals(dataset.Name))
                        {
                            continue;
                        }
                        else
                        {
                            // The rule name joins origin and destination, for example
                            // "ANotOverlapB". The origin is the outer layer.
                            topologyRules.Add(new TopologyRuleDescription(dataset.Name + "NotOverlap" + ds, esriTopologyRuleType.esriTRTAreaNoOverlapArea, dataset.Name, ds));
                        }
                    }
                    // For layers A, B and C, A yields A–B and A–C. A is then removed, B yields
                    // B–C, and C yields nothing: three rules, with no reverse duplicates and no
                    // self pairs.
                    alldataset.Remove(dataset.Name);
                }
            }

            #endregion

            // Both readings of CurrentProgress here are taken before the check runs. The tool's
            // progress range therefore starts at the current value and ends 60 above it.
            var topologyErrors = new TopologyCheckTool(new Dictionary<string, GeoObjectValue> { { CurrentCheckDataSource.FullPath, UpdatedCheckObject } },
                                               TempDirectory,
                                               topologyRules,
                                               Log,
                                               CurrentProgress,
                                               CurrentProgress + totalPercent,
                                               CurrentCheckDataSource,
                                               CurrentCheckRule,
                                               true,
                                               50000);

            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> errors;
            #region 开始拓扑检查
            try
            {
                Log(enumOperatorState.RUNNING, enumMessageType.CHECK_RESULT, "开始调用拓扑工具进行检查", (int)CurrentProgress);
                // Returns the error features grouped by rule. A rule whose list is null makes
                // FilterError throw, and FilterError treats an empty list as no errors.
                errors = topologyErrors.Check();
                CurrentProgress += totalPercent;
                Log(enumOperatorState.RUNNING, enumMessageType.CHECK_RESULT, "拓扑工具检查完成", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                var msg = "拓扑工具检查出现错误，" + ex.Message;
                this.StopByException(CurrentCheckDataSource, CurrentCheckRule, msg, false);
                currentCheckRuleResult.Clear();
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.EXCEPTION, 0, msg, 0, null);
                currentCheckRuleResult.Add(record);
                return currentCheckRuleResult;
            }
            #endregion

            totalPercent = 40;  //设置过滤拓扑输出总进度
            #region 输出检查结果
            try
            {
                Log(enumOperatorState.RUNNING, enumMessageType.CHECK_RESULT, "开始过滤拓扑错误", (int)CurrentProgress);
                // The temporary workspace path is passed on, but FilterError opens the check data
                // source path instead.
                currentCheckRuleResult.Add(FilterError(topologyErrors.TempWorkspaceFullPath, errors, totalPercent));
                Log(enumOperatorState.RUNNING, enumMessageType.CHECK_RESULT, "过滤拓扑错误成功", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                var msg = "过滤拓扑错误出现异常，" + ex.Message + "," + ex.StackTrace;

                this.StopByException(CurrentCheckDataSource, CurrentCheckRule, msg, false);
                currentCheckRuleResult.Clear();
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.EXCEPTION, 0, msg, 0, null);
                currentCheckRuleResult.Add(record);
                return currentCheckRuleResult;
            }
            #endregion

            // Runs only after a successful filter, because both catch blocks return before
            // reaching it. The error features are no longer needed once they are turned into
            // records.
            TopologyCheckTool.FinalReleaseTopologyError(errors);
            GC.Collect();
            CurrentProgress = 100;
            Log(enumOperatorState.COMPLETE, enumMessageType.CHECK_RESULT, string.Format("面重叠检查完成,共有记录[{0}]个", currentCheckRuleResult.RecordCount), (int)CurrentProgress);

            return currentCheckRuleResult;
        }

        /// <summary>
        /// Turns raw topology errors into records, one layer at a time. Errors that aren't polygons
        /// become WARNING records. Polygons are dropped if they fail the area filter, or, when
        /// IsCheckFields is set, if the two overlapping features differ on the shared compared
        /// fields. Each polygon left by the width filter becomes a TOPOLOGY FAULT. Feature classes
        /// are cached in fcTemp and released with the workspace at the end. Progress rises by
        /// totalProgress divided by the layer count for each layer.
        /// </summary>
        protected virtual CheckRecordCollection FilterError(string workSpaceFullPath, Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, float totalProgress)
        {
            IFeatureWorkspace workspace;
            IWorkspaceFactory lWorkspaceFactory = null;
            try
            {
                lWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = WorkspaceFactoryExt.OpenWorkspace(lWorkspaceFactory, CurrentCheckDataSource.FullPath) as IFeatureWorkspace;
            }
            catch (Exception ex)
            {
                // On failure, only the factory can hold anything, so it is unlocked and released
                // before the exception is rethrown with the path.
                if (lWorkspaceFactory != null)
                {
                    WorkspaceFactoryExt.UnLock(lWorkspaceFactory);
                    ComReleaser.ReleaseCOMObject(lWorkspaceFactory);
                }

                throw new Exception("打开工作空间[" + CurrentCheckDataSource.FullPath + "]失败." + ex.Message);
            }


            // A cache of opened feature classes keyed by layer name. A class is opened once,
            // however many rules use it, and is released after the loop.
            var fcTemp = new Dictionary<string, IFeatureClass>();
            var result = new CheckRecordCollection();

            foreach (var dataset in UpdatedCheckObject.DatasetObjects)
            {
                Log(enumOperatorState.RUNNING, enumMessageType.CHECK_RESULT, "开始输出图层[" + dataset.Name + "]的错误", (int)CurrentProgress);
                foreach (var rule in topologyErrors.Keys)
                {
                    // Rules are grouped under the layer that is their origin. In the pairwise
                    // mode, a pair's errors are therefore reported only under the first layer of
                    // that pair.
                    if (dataset.Name != rule.OriginClassName)
                    {
                        continue;
                    }

                    var err_list = topologyErrors[rule];
                    if (err_list == null)
                    {
                        throw new Exception("层[" + dataset.Name + "]拓扑检查失败");
                    }
                    if (topologyErrors[rule].Count < 1)
                    {
                        continue;
                    }

                    if (!fcTemp.ContainsKey(dataset.Name))
                    {
                        fcTemp[dataset.Name] = workspace?.OpenFeatureClass(dataset.Name);
                    }

                    // In Inner mode the destination name is empty, so nothing extra is opened.
                    if (OverlapCheckType == enumOverlapCheckType.Outter && !string.IsNullOrWhiteSpace(rule.DestinationClassName) && !fcTemp.ContainsKey(rule.DestinationClassName))
                    {
                        fcTemp[rule.DestinationClassName] = workspace?.OpenFeatureClass(rule.DestinationClassName);
                    }

                    var fc_o = fcTemp[dataset.Name];
                    // If the destination was never opened, as with the empty destination in Inner
                    // mode, fc_o is reused. Both OIDs of an error are then read from the same
                    // class.
                    var fc_d = fcTemp.ContainsKey(rule.DestinationClassName) ? fcTemp[rule.DestinationClassName] : fc_o;

                    Dictionary<string, string> fieldMap = new Dictionary<string, string>();
                    #region 寻找源图层和目标图层中的同名字段


                    // Maps each origin compared field to the destination field with the same name,
                    // ignoring case. Origin "NAME" and destination "Name" give NAME→Name, and
                    // origin fields with no match are left out of the comparison.
                    if (IsCheckFields)
                    {
                        List<string> originFields = fc_o.GetCustomFieldNames(FieldsToCheck, FieldsToExclude).ToList();
                        List<string> destinationFields = fc_d.GetCustomFieldNames(FieldsToCheck, FieldsToExclude).ToList();

                        foreach (var fieldTemp in originFields)
                        {
                            if (fieldMap.ContainsKey(fieldTemp))
                            {
                                continue;
                            }

                            var idIndex = destinationFields.FindIndex(v => v.Equals(fieldTemp, StringComparison.OrdinalIgnoreCase));//查找同名字段返回下标
                            if (idIndex < 0)
                            {
                                continue;
                            }

                            fieldMap.Add(fieldTemp, destinationFields[idIndex]);
                        }
                    }
                    #endregion

                    foreach (var err in err_list)
                    {
                        var polygon = err.Shape;
                        if (!(polygon is IPolygon))
                        {
                            var msg = "层[" + dataset.Name + "]此处查出的拓扑错误不是面要素。";
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.WARNING, enumFaultType.NONE, msg, 1, polygon);
                            result.Add(record);

                            continue;
                        }

                        var pPolygon = polygon as IPolygon;
                        // Overlaps that the area filter rejects are released and skipped before
                        // any feature is fetched.
                        if (!GeometryFilter.FilterByArea(pPolygon, PolygonAreaFilterMode, MinArea, MaxArea))
                        {
                            ComReleaser.ReleaseCOMObject(polygon);
                            continue;
                        }

                        #region 检查字段过滤
                        if (IsCheckFields)
                        {
                            // Reads both features by OID, compares them through the field map, and
                            // releases both before branching. The release happens on both
                            // outcomes.
                            var fo_o = fc_o.GetFeature(err.OriginOID);
                            var fo_d = fc_d.GetFeature(err.DestinationOID);


                            var isEqualTo = fo_o.EqualTo(fo_d, fieldMap);
                            ComReleaser.ReleaseCOMObject(fo_o);
                            ComReleaser.ReleaseCOMObject(fo_d);

                            // Only overlaps whose compared attributes agree are kept. Overlaps
                            // between features with different values are not reported.
                            if (!isEqualTo)
                            {
                                ComReleaser.ReleaseCOMObject(polygon);
                                continue;
                            }
                        }
                        #endregion

                        // The width filter can return several polygons for one overlap. Each one
                        // becomes its own record below.
                        if (!GeometryFilter.FilterByWidth(pPolygon, PolygonWidthFilterMode, MinWidth, MaxWidth, out List<IPolygon> widthfilterPolygons))
                        {
                            ComReleaser.ReleaseCOMObject(polygon);
                            continue;
                        }

                        foreach (var plg in widthfilterPolygons)
                        {
                            // Inner messages name one layer and two OIDs. Pairwise messages also
                            // name the destination layer.
                            string msg = OverlapCheckType == enumOverlapCheckType.Inner ? string.Format("图层[{0}]要素{1}和要素{2}此处存在面重叠。", dataset.Name, err.OriginOID, err.DestinationOID) :
                                                                                                   string.Format("图层[{0}]要素{1}和图层[{2}]要素{3}此处存在面重叠。", dataset.Name, err.OriginOID, rule.DestinationClassName, err.DestinationOID);
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.FAULT, enumFaultType.TOPOLOGY, msg, 1, plg);
                            result.Add(record);
                        }
                    }
                }

                // With totalProgress 40 and 4 layers, each layer adds 10. A layer with no matching
                // rules still adds its share.
                CurrentProgress += totalProgress / UpdatedCheckObject.DatasetObjCount;
                Log(enumOperatorState.RUNNING, enumMessageType.CHECK_RESULT, "输出[" + dataset.Name + "]层的错误完成", (int)CurrentProgress);

            }

            // Releases the cached classes before the workspace, then unlocks and releases the
            // factory.
            foreach (var fc in fcTemp.Values)
            {
                ComReleaser.ReleaseCOMObject(fc);
            }

            if (workspace != null) ComReleaser.ReleaseCOMObject(workspace);

            if (lWorkspaceFactory != null)
            {
                WorkspaceFactoryExt.UnLock(lWorkspaceFactory);
                ComReleaser.ReleaseCOMObject(lWorkspaceFactory);
            }
            return result;
        }

        /// <summary>
        /// Another filter over the same input with a different attribute step. It opens the origin
        /// class once per rule and releases it after that rule's errors. It compares features only
        /// in Inner mode, using the origin layer's field list rather than a name map. Skipped
        /// polygons are not released here.
        /// </summary>
        protected virtual CheckRecordCollection FilterErrorBak(string workSpaceFullPath, Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, float totalProgress)
        {
            IFeatureWorkspace workspace;
            IWorkspaceFactory lWorkspaceFactory = null;
            try
            {
                lWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = WorkspaceFactoryExt.OpenWorkspace(lWorkspaceFactory, CurrentCheckDataSource.FullPath) as IFeatureWorkspace;
            }
            catch (Exception ex)
            {
                if (lWorkspaceFactory != null)
                {
                    WorkspaceFactoryExt.UnLock(lWorkspaceFactory);
                    ComReleaser.ReleaseCOMObject(lWorkspaceFactory);
                }

                throw new Exception("打开工作空间[" + CurrentCheckDataSource.FullPath + "]失败." + ex.Message);
            }


            var result = new CheckRecordCollection();
            foreach (var dataset in UpdatedCheckObject.DatasetObjects)
            {
                Log(enumOperatorState.RUNNING, enumMessageType.CHECK_RESULT, "开始输出[" + dataset.Name + "]层的错误", (int)CurrentProgress);
                foreach (var rule in topologyErrors.Keys)
                {
                    if (dataset.Name != rule.OriginClassName)
                    {
                        continue;
                    }

                    var err_list = topologyErrors[rule];
                    if (err_list == null)
                    {
                        throw new Exception("层[" + dataset.Name + "]拓扑检查失败");
                    }
                    if (topologyErrors[rule].Count < 1)
                    {
                        continue;
                    }

                    var fc = workspace?.OpenFeatureClass(dataset.Name);

                    // Without field checking the list is empty. Otherwise it holds the origin
                    // layer's compared fields after the check and exclude lists are applied.
                    IList<string> fieldName = IsCheckFields ? fc.GetCustomFieldNames(FieldsToCheck, FieldsToExclude) : new List<string>();

                    foreach (var err in err_list)
                    {
                        var polygon = err.Shape;
                        if (!(polygon is IPolygon))
                        {
                            var msg = "层[" + dataset.Name + "]此处查出的拓扑错误不是面要素。";
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.WARNING, enumFaultType.NONE, msg, 1, polygon);
                            result.Add(record);

                            continue;
                        }

                        var pPolygon = polygon as IPolygon;
                        if (!GeometryFilter.FilterByArea(pPolygon, PolygonAreaFilterMode, MinArea, MaxArea))
                        {
                            continue;
                        }



                        if (OverlapCheckType == enumOverlapCheckType.Inner)
                        {
                            var fi_o = fc.GetFeature(err.OriginOID);
                            var fi_d = fc.GetFeature(err.DestinationOID);


                            if (!fi_o.EqualTo(fi_d, fieldName))
                            {
                                ComReleaser.ReleaseCOMObject(fi_o);
                                ComReleaser.ReleaseCOMObject(fi_d);
                                continue;
                            }

                            ComReleaser.ReleaseCOMObject(fi_o);
                            ComReleaser.ReleaseCOMObject(fi_d);
                        }

                        if (!GeometryFilter.FilterByWidth(pPolygon, PolygonWidthFilterMode, MinWidth, MaxWidth, out List<IPolygon> widthfilterPolygons))
                        {
                            continue;
                        }

                        foreach (var plg in widthfilterPolygons)
                        {
                            string msg = OverlapCheckType == enumOverlapCheckType.Inner ? string.Format("图层[{0}]要素{1}和要素{2}此处存在面重叠。", dataset.Name, err.OriginOID, err.DestinationOID) :
                                                                                                   string.Format("图层[{0}]要素{1}和图层[{2}]要素{3}此处存在面重叠。", dataset.Name, err.OriginOID, rule.DestinationClassName, err.DestinationOID);
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.FAULT, enumFaultType.TOPOLOGY, msg, 1, plg);
                            result.Add(record);
                        }
                    }
                    ComReleaser.ReleaseCOMObject(fc);
                }
                CurrentProgress += totalProgress / UpdatedCheckObject.DatasetObjCount;
                Log(enumOperatorState.RUNNING, enumMessageType.CHECK_RESULT, "输出[" + dataset.Name + "]层的错误完成", (int)CurrentProgress);

            }
            if (workspace != null) ComReleaser.ReleaseCOMObject(workspace);

            if (lWorkspaceFactory != null)
            {
                WorkspaceFactoryExt.UnLock(lWorkspaceFactory);
                ComReleaser.ReleaseCOMObject(lWorkspaceFactory);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Accepts every rule and data source, with an empty message.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            errorMsg = "";
            return true;
        }

        /// <summary>
        /// Processes the rules in order against one data source. For each rule it parses the
        /// parameters, resets progress to 0, and runs the check. A rule that yields no records gets
        /// a single NORMAL "no error" record. The results are written and both collections are
        /// cleared before the next rule, so records never carry over.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            CurrentCheckDataSource = checkDataSource;
            var ruleResult = new CheckRecordCollection();
            foreach (ICheckRule rule in ruleCollection)
            {
                Log(enumOperatorState.RUNNING, enumMessageType.CHECK_RESULT, "规则" + rule.Name + "开始执行...", 0);
                CurrentCheckRule = rule;
                try
                {
                    string parseMsg;
                    // When parsing fails, the message is logged as an error. The check is skipped,
                    // and the rule still receives the "no error" record below.
                    if (ParseRuleParameter(rule, out parseMsg))
                    {
                        CurrentProgress = 0;
                        ruleResult.Add(AreaOverlapCheckFunc());
                    }
                    else
                    {
                        Log(enumOperatorState.ERROR, enumMessageType.ERROR, parseMsg, 100);
                    }

                    // Skipped when an exception is thrown earlier in the try block. In that case
                    // no NORMAL record is added.
                    if (ruleResult.RecordCount < 1)
                    {
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.NORMAL, enumFaultType.NONE, "没有错误。", 0, null);
                        ruleResult.Add(record);
                    }
                }
                catch (Exception ex)
                {
                    string msg = "规则" + rule.Name + "执行异常，原因：" + ex.Message;
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.ERROR, msg + "，位置：" + ex.StackTrace + "。", 100);
                    // The warning goes into RecordCollection, not ruleResult. Only ruleResult is
                    // passed to the writer below.
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.WARNING, enumFaultType.NONE, msg + "。", 0, null));
                }

                CheckRecordWriter.Write(ruleResult);
                RecordCollection.Clear();
                ruleResult.Clear();
            }
        }
    }
}
