/*
 * Checks spatial relations between polygon features of a check dataset and a related dataset, and
 * writes error records for features that break the chosen relation. Execute parses each rule, and
 * AreaAreaRelationCheckFunc then validates the check object, opens the workspaces and visits every
 * check × related dataset pair. Each pair is dispatched on SpatialRelation to one handler per
 * relation. Most handlers build a selection of check features with a spatial query, narrow it
 * through the filter dataset and pass it to ResultWrite. The width-based variants compute overlaps
 * feature by feature, and both whole-containment values go through an ArcGIS topology rule. All
 * handlers add to the shared RecordCollection, which Execute writes and clears once per rule, so
 * CurrentCheckRule and CurrentCheckDataSource must be set before any handler runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Check;
using DRAMELIO.Check.Topology;
using DRAMELIO.Check.FeatureRelation;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.ADF;
using static DRAMELIO.Check.GeoObjectValue;

namespace DRAMELIO.Vector.AreaAreaRelation
{
    /// <summary>
    /// Check operator for polygon–polygon relations; the Operator attribute carries its identifier,
    /// code, name, description and category, and the public properties in the Parameters region
    /// hold the rule settings that every check method reads.
    /// </summary>
    [Operator("王晓明", "面面关系检查", "ce18e749-2085-4ecb-8104-feec26225893",  "F01", "检查面面要素空间关系的合理性", Category = "要素关系")]
    [Version("王晓明", "20201230", "新增检查面面要素空间关系的合理性功能")]
    [Version("王晓明", "20210201", "修改不包含要素关系漏输出错误记录的问题，完善参数面板描述")]
    [Version("王晓明", "20210202", "修改相离要素关系检查，相交几何为点和线时错误记录不正正常输出问题")]
    [Version("王晓明", "20210319", "修改相离要素关系检查不稳定问题，以及增加对输入数据集的检查")]
    [Version("王晓明", "20210421", "优化代码结构，修改相离、不包含、不被包含关系检查算子，将被整体包含检查改用拓扑验证方式")]
    [Version("赵立新", "20220411", "修改：检查对象为空时，日志输出正常结束信息，检查结果输出要素对象为0")]
    [Version("王晓明", "20220521", "添加相接（相离正确）关系检查算子，添加根据面积过滤结果功能")]
    [Version("王晓明", "20221104", "添加不相交关系检查算子")]
    [Version("王晓明", "20230221", "添加不相交(不含边界)关系检查算子，优化不相交、相交检查算子，修改参数面板")]
    public class AreaAreaRelationOp : CheckOperator
    {
        #region Fields

        //进度
        protected float _currentProgress;

        /// <summary>
        /// Workspace path of the check data, set in AreaAreaRelationCheckFunc before any handler
        /// runs; the topology path uses it as a dictionary key.
        /// </summary>
        protected string CheckDataFullPath;

        /// <summary>
        /// Workspace path of the related data, compared with CheckDataFullPath to decide whether
        /// both datasets share one topology entry.
        /// </summary>
        protected string RelateDataFullPath;

        /// <summary>
        /// Workspace path of the filter data, set alongside the other two paths.
        /// </summary>
        protected string FilterDataFullPath;
        #endregion

        #region Property

        /// <summary>
        /// Clamps assignments into 0–100: setting -5 stores 0, setting 120 stores 100, and 42 is
        /// stored as is. The topology path adds 80 and later 10 to whatever the value already is,
        /// so on a second dataset pair it starts from 100 and 100 + 80 clamps back to 100.
        /// </summary>
        protected float CurrentProgress
        {
            get
            {
                return _currentProgress;
            }

            set
            {
                if (value < 0.0F)
                    _currentProgress = 0F;
                if (value > 100.0F)
                    _currentProgress = 100F;
                if (value >= 0.0F && value <= 100.0F)
                    _currentProgress = value;
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// Handles both whole-containment relations by building a topology with the
        /// area-covered-by-area-class rule, with the check dataset as origin and the related
        /// dataset as destination, and by turning its errors into records. It reads
        /// CheckDataFullPath and RelateDataFullPath, so AreaAreaRelationCheckFunc must have set
        /// them first. A failure goes to StopByException and leaves RecordCollection empty; on
        /// success the records built by GenerateCheckRecords are added to it.
        /// </summary>
        protected virtual void AreaAreaBeWholeContainsCheckByTopology(DatasetObjectValue checkDatasetObject, DatasetObjectValue relatedDatasetObject)
        {
            // Share of the progress bar given to the topology run itself.
            float progress = 80;
            TopologyRuleDescriptionCollection topologyRuleDescription = new TopologyRuleDescriptionCollection();
            // The rule name joins the two dataset names around the rule keyword, and this single
            // rule is the only one added to the collection.
            topologyRuleDescription.Add(new TopologyRuleDescription(checkDatasetObject.Name + "AreaCoveredByAreaClass" + relatedDatasetObject.Name, esriTopologyRuleType.esriTRTAreaCoveredByAreaClass, checkDatasetObject.Name, relatedDatasetObject.Name));
            Dictionary<string, GeoObjectValue> datasetObjects = new Dictionary<string, GeoObjectValue>();
            // The dictionary is keyed by workspace path. When both datasets sit at one path they
            // must share a single entry, because creating a second GeoObjectValue under the same
            // key, as the else branch does, would replace the first and drop the check dataset.
            // All three workspace getters open CurrentCheckDataSource.FullPath, so both paths come
            // from the same source path.
            if (CheckDataFullPath == RelateDataFullPath)
            {
                datasetObjects[CheckDataFullPath] = new GeoObjectValue(true, true, enumDatasetType.FeatureClass | enumDatasetType.VectorFeatureClass | enumDatasetType.Polygon);
                datasetObjects[CheckDataFullPath].AddDatasetObjValue(checkDatasetObject.Name, enumDatasetType.FeatureClass | enumDatasetType.VectorFeatureClass | enumDatasetType.Polygon, checkDatasetObject.Wherecause);
                datasetObjects[RelateDataFullPath].AddDatasetObjValue(relatedDatasetObject.Name, enumDatasetType.FeatureClass | enumDatasetType.VectorFeatureClass | enumDatasetType.Polygon, relatedDatasetObject.Wherecause);
            }
            else
            {
                datasetObjects[CheckDataFullPath] = new GeoObjectValue(true, true, enumDatasetType.FeatureClass | enumDatasetType.VectorFeatureClass | enumDatasetType.Polygon);
                datasetObjects[CheckDataFullPath].AddDatasetObjValue(checkDatasetObject.Name, enumDatasetType.FeatureClass | enumDatasetType.VectorFeatureClass | enumDatasetType.Polygon, checkDatasetObject.Wherecause);
                datasetObjects[RelateDataFullPath] = new GeoObjectValue(true, true, enumDatasetType.FeatureClass | enumDatasetType.VectorFeatureClass | enumDatasetType.Polygon);
                datasetObjects[RelateDataFullPath].AddDatasetObjValue(relatedDatasetObject.Name, enumDatasetType.FeatureClass | enumDatasetType.VectorFeatureClass | enumDatasetType.Polygon, relatedDatasetObject.Wherecause);
            }

            // The tool receives both dataset entries, the rule, the temp directory, the logger,
            // the data source and rule, and the progress window from the current value to 80
            // beyond it.
            TopologyCheckTool topologyCheckTool = new TopologyCheckTool(datasetObjects, TempDirectory, topologyRuleDescription, Log, CurrentProgress, CurrentProgress + progress, CurrentCheckDataSource,
                CurrentCheckRule, true, 50000);

            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors = null;
            try
            {
                Log(enumOperatorState.Executing, enumMessageType.Info, "开始调用拓扑工具进行检查", (int)CurrentProgress);

                topologyErrors = topologyCheckTool.Check();

                CurrentProgress = CurrentProgress + progress;

                Log(enumOperatorState.Executing, enumMessageType.Info, "拓扑工具检查完成", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                var error_msg = "拓扑工具检查出现错误，" + ex.Message;
                // A failed topology run ends the rule through StopByException, empties
                // RecordCollection and returns before the output phase and before the topology
                // errors are released.
                StopByException(CurrentCheckDataSource, CurrentCheckRule, error_msg, true);
                RecordCollection.Clear();
                return;
            }
            // The remaining 10 points are what GenerateCheckRecords adds once it has produced the
            // records.
            progress = 10;
            try
            {
                Log(enumOperatorState.Executing, enumMessageType.Info, "开始输出错误", (int)CurrentProgress);

                // Exceptions thrown while building records, such as the one raised for a null
                // error list, reach the catch below, which stops the rule and empties
                // RecordCollection.
                RecordCollection.Add(GenerateCheckRecords(topologyErrors, checkDatasetObject, relatedDatasetObject, progress));

                Log(enumOperatorState.Executing, enumMessageType.Info, "输出错误成功", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                var error_msg = "输出错误失败，" + ex.Message;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, error_msg, true);
                RecordCollection.Clear();
            }

            // Topology errors are released after the output phase whether it succeeded or not, and
            // a full garbage collection is forced afterwards.
            TopologyCheckTool.FinalReleaseTopologyError(topologyErrors);

            System.GC.Collect();

            // Progress is forced to 100 and a finished state is logged at the end of each dataset
            // pair, so with several related datasets this message appears once per pair.
            CurrentProgress = 100;

            Log(enumOperatorState.Finished, enumMessageType.Info, "面面关系【被整体包含】检查完成", (int)CurrentProgress);
        }

        /// <summary>
        /// Turns topology errors into check records for the check dataset only. An empty error list
        /// gives one normal record; otherwise each error that survives the exclusion list and
        /// FilterResult gives one error record carrying the topology error shape, until
        /// MaxOutputResult hands back a summary record. CurrentProgress grows by totalProgress once
        /// at the end.
        /// </summary>
        protected virtual CheckRecordCollection GenerateCheckRecords(Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, DatasetObjectValue checkDatasetObject, DatasetObjectValue relatedDatasetObject, float totalProgress)
        {
            CheckRecordCollection records = new CheckRecordCollection();
            DatasetObjectValue filterDatasetObject = checkDatasetObject;
            Log(enumOperatorState.Executing, enumMessageType.Info, "开始输出[" + filterDatasetObject.Name + "]层的错误", (int)CurrentProgress);
            foreach (TopologyRuleDescription topologyRuleDescription in topologyErrors.Keys)
            {
                // Only rule descriptions whose origin class is the check dataset are read; errors
                // keyed under any other origin are ignored.
                if (filterDatasetObject.Name != topologyRuleDescription.OriginClassName)
                {
                    continue;
                }

                List<CustomTopologyErrorFeature> errors = topologyErrors[topologyRuleDescription];
                // A null list is treated as a failed check and thrown, whereas an empty list means
                // the layer passed.
                if (errors == null)
                    throw new Exception("层[" + filterDatasetObject.Name + "]拓扑错误为null,检查失败");

                if (errors.Count < 1)
                {
                    var info = "层[" + filterDatasetObject.Name + "]没有错误";
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, info, 0, null);
                    records.Add(record);
                    continue;
                }

                // Recomputed for each matching rule description; outside
                // BeWholeContainsDisjointIsRight it is empty and excludes nothing.
                List<int> filterDisjointResultList = FilterDisjointFeatureByRelation(checkDatasetObject, relatedDatasetObject);

                IWorkspace filterObjectWorkspace = null;
                // Opened once per rule description and released after the error loop; a failed
                // open leaves it null, and the null check below then skips the release.
                GetFilterObjectWorkspace(out filterObjectWorkspace);

                // Created fresh for each rule description, so its state does not carry over
                // between descriptions.
                MaxOutputResult maxOutputResult = new MaxOutputResult();

                foreach (CustomTopologyErrorFeature error in errors)
                {
                    if (filterDisjointResultList.Contains(error.OriginOID))
                    {
                        continue;
                    }
                    IGeometry errorGeometry = error.Shape;
                    // True means drop: either the shape measures below MinAreaOrLength or
                    // ResultFilterByGeometry matches it against FilterObject.
                    bool filter = FilterResult(filterObjectWorkspace, errorGeometry);
                    if (filter)
                    { continue; }
                    string errorDescription = string.Format("层[{0}]中ID为{1}的要素未被相关要素整体包含", filterDatasetObject.Name, error.OriginOID);

                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Redundant, errorDescription, 1, errorGeometry);
                    records.Add(record);

                    // When a record comes back, that summary goes straight into RecordCollection
                    // rather than into records, and no further errors of this rule description are
                    // written.
                    CheckRecord systematicResultRecord = maxOutputResult.OutputSystematicErrorResult(CurrentCheckDataSource, CurrentCheckRule, filterDatasetObject.Name, relatedDatasetObject.Name, MaxAllowResultNum);
                    if (systematicResultRecord != null)
                    {
                        RecordCollection.Add(systematicResultRecord);
                        break;
                    }
                }
                if (filterObjectWorkspace != null)
                    ComReleaser.ReleaseCOMObject(filterObjectWorkspace);
            }
            // Progress advances by totalProgress once for the whole call, not once per error.
            CurrentProgress = CurrentProgress + totalProgress;

            Log(enumOperatorState.Executing, enumMessageType.Info, "输出[" + filterDatasetObject.Name + "]层的错误完成", (int)CurrentProgress);

            return records;
        }


        /// <summary>
        /// Used only by the topology path. For BeWholeContainsDisjointIsRight it runs a negation
        /// selection of the check features against the related features with the intersect method
        /// and returns those object IDs so GenerateCheckRecords skips them; for every other
        /// relation it returns an empty list. It opens its own workspaces and feature classes,
        /// separate from the ones AreaAreaRelationCheckFunc holds.
        /// </summary>
        protected virtual List<int> FilterDisjointFeatureByRelation(DatasetObjectValue checkDatasetObject, DatasetObjectValue relatedDatasetObject)
        {
            List<int> intersectResultList = new List<int>();
            intersectResultList.Clear();

            if(SpatialRelation!= enumAreaAreaRelation.BeWholeContainsDisjointIsRight)
                 return intersectResultList;

            try
            {
                IWorkspace checkObjectWorkspace;
                IWorkspace relatedObjectWorkspace;
                if (!GetCheckObjectWorkspace(out checkObjectWorkspace))
                    return intersectResultList;
                if (!GetRelatedObjectWorkspace(out relatedObjectWorkspace))
                    return intersectResultList;

                IFeatureClass checkObjectFeatureClass = checkObjectWorkspace.OpenFeatureClass(checkDatasetObject.Name);
                IFeatureClass relatedObjectFeatureClass = relatedObjectWorkspace.OpenFeatureClass(relatedDatasetObject.Name);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集相关的要素", 80);
                // The logged progress values here are fixed at 80 and 90 and do not follow
                // CurrentProgress.
                ISelectionSet negationSelectionSet = relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelationForBigData(relatedDatasetObject.Wherecause, checkObjectFeatureClass, checkDatasetObject.Wherecause, esriLayerSelectionMethod.esriLayerSelectIntersect, -1);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "已成功获取相关要素", 90);

                IEnumIDs enumIDs = negationSelectionSet.IDs;
                enumIDs.Reset();
                int oid;
                // The ID enumerator signals its end with -1, so the loop collects every ID in the
                // set.
                while ((oid = enumIDs.Next()) != -1)
                {
                    intersectResultList.Add(oid);
                }

                ComReleaser.ReleaseCOMObject(checkObjectFeatureClass);
                ComReleaser.ReleaseCOMObject(relatedObjectFeatureClass);
                ComReleaser.ReleaseCOMObject(checkObjectWorkspace);
                ComReleaser.ReleaseCOMObject(relatedObjectWorkspace);
                ComReleaser.ReleaseCOMObject(negationSelectionSet);
            }
            catch (Exception ex)
            {
                // A failure only logs a warning; the IDs gathered before it are still returned, so
                // the topology output is then filtered partly or not at all.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Warning, string.Format("面面关系检查时结果过滤失败,原因为：{0}", ex.Message), 88);
            }

            return intersectResultList;
        }

        /// <summary>
        /// Returns true when a result should be dropped. The size test comes first: with
        /// MinAreaOrLength at 10, a piece measuring 6 is dropped without consulting the filter
        /// dataset, while one measuring 12 goes on to ResultFilterByGeometry. At the default -1 no
        /// nonnegative measure falls below it, so only the filter dataset decides.
        /// </summary>
        protected virtual bool FilterResult(IWorkspace filterWorkspace, IGeometry filterGeometry)
        {
            bool filterResult = false;

            double geometryValue = ResultFilter.CalGeometryValue(filterGeometry);
            if (geometryValue < MinAreaOrLength)
            {
                filterResult = true;
                return filterResult;
            }

            string outerr;
            filterResult = ResultFilter.ResultFilterByGeometry(FilterObject, filterWorkspace, filterGeometry, out outerr);

            // A filter error only becomes a warning; filterResult still holds whatever
            // ResultFilterByGeometry returned.
            if (!string.IsNullOrEmpty(outerr))
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Warning, string.Format("面面关系检查时结果过滤失败,原因为：{0}", outerr), 88);

            return filterResult;
        }

        /// <summary>
        /// Validates only by parsing the rule parameters; the data source collection is not
        /// consulted.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            if (ParseRuleParameter(checkRule, out error_msg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs every rule in the collection against one data source. Each rule is parsed, stored
        /// in CurrentCheckRule and CurrentCheckDataSource, and checked; its records are written and
        /// RecordCollection cleared before the next rule, so records never mix across rules. A rule
        /// whose parameters fail to parse is logged as an error and writes no records.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            RecordCollection.Clear();

            foreach (ICheckRule checkRule in ruleCollection)
            {
                bool checkResult = true;
                string errorInfo;

                if (ParseRuleParameter(checkRule, out errorInfo))
                {
                    CurrentCheckRule = checkRule;
                    CurrentCheckDataSource = checkDataSource;
                    RecordCollection.Clear();
                    checkResult = AreaAreaRelationCheckFunc();
                }
                else
                {
                    Log(CurrentCheckDataSource, checkRule, enumOperatorState.Error, enumMessageType.Error, errorInfo, 100);
                    continue;
                }

                //如何没有错误记录
                if (checkResult)
                {
                    //如果检查未发现错误，默认添加一条记录
                    if (RecordCollection.RecordCount == 0)
                    {
                        // A successful run that produced no records still writes one normal
                        // record, so every successful rule leaves at least one entry.
                        string info = "面面关系检查未发现错误";
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, info, 0, null);
                        RecordCollection.Add(record);
                    }
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Finished, enumMessageType.Info, "面面关系检查结束", 100);
                }
                else
                {
                    // On failure the records gathered so far, such as the prior-check records from
                    // CheckDataValidity, are still written; a generic abnormal-end record is added
                    // only when there are none.
                    if (RecordCollection.RecordCount == 0)
                    {
                        string info = "异常结束，请参考日志获取异常信息";
                        // This placeholder uses count 1, where the success placeholder above uses
                        // 0.
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, info, 1, null);
                        RecordCollection.Add(record);
                    }
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                }
            }
        }

        /// <summary>
        /// Does the per-rule work and returns false on any failure that should end the rule as
        /// abnormal. It validates the check object, opens the three workspaces and stores their
        /// paths, then visits every check dataset against every related dataset. Datasets whose
        /// where clause selects nothing are skipped with a normal record. A relation value with no
        /// handler aborts the rule, and any exception from a handler is logged and turns into
        /// false.
        /// </summary>
        protected virtual bool AreaAreaRelationCheckFunc()
        {
            // Objects registered on this releaser, such as the three workspaces, are released when
            // the block ends, whichever return is taken.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 数据检查
                if (!CheckDataValidity())
                    return false;

                //  打开数据集
                IWorkspace checkObjectWorkspace;
                IWorkspace relatedObjectWorkspace;
                IWorkspace filterObjectWorkspace;
                // A failed open has already been logged by the getter; returning false sends
                // Execute down its failure branch.
                if (!GetCheckObjectWorkspace(out checkObjectWorkspace))
                {
                    return false;
                }
                if (!GetRelatedObjectWorkspace(out relatedObjectWorkspace))
                {
                    return false;
                }
                if (!GetFilterObjectWorkspace(out filterObjectWorkspace))
                {
                    return false;
                }
                comReleaser.ManageLifetime(checkObjectWorkspace);
                comReleaser.ManageLifetime(relatedObjectWorkspace);
                comReleaser.ManageLifetime(filterObjectWorkspace);


                // These paths feed the topology handler, which keys its dataset dictionary by
                // workspace path.
                CheckDataFullPath = checkObjectWorkspace.PathName;

                RelateDataFullPath = relatedObjectWorkspace.PathName;

                FilterDataFullPath = filterObjectWorkspace.PathName;

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "，检查数据读取完成，开始检查面面要素间的空间关系是否合理", 5);

                try
                {
                    // 检查对象是否合理          
                    foreach (DatasetObjectValue checkDatasetObject in CheckObject.DatasetObjects)
                    {
                        // Nested releasers tie each feature class to one loop iteration, so a
                        // check class lives across all its related datasets and each related class
                        // only for its own pair.
                        using (ComReleaser comReleaser2 = new ComReleaser())
                        {
                            //  打开要素集
                            IFeatureClass checkObjectFeatureClass = checkObjectWorkspace.OpenFeatureClass(checkDatasetObject.Name);
                            comReleaser2.ManageLifetime(checkObjectFeatureClass);

                            // An empty selection skips this check dataset entirely;
                            // CheckDataWhereClauseValidity has already added a normal record
                            // saying why.
                            if (!CheckDataWhereClauseValidity(checkObjectFeatureClass, checkDatasetObject.Wherecause))
                            {
                                continue;
                            }

                            foreach (DatasetObjectValue relatedDatasetObject in RelatedObject.DatasetObjects)
                            {
                                using (ComReleaser comReleaser3 = new ComReleaser())
                                {
                                    //  打开相关要素集
                                    IFeatureClass relatedObjectFeatureClass = relatedObjectWorkspace.OpenFeatureClass(relatedDatasetObject.Name);
                                    comReleaser3.ManageLifetime(relatedObjectFeatureClass);

                                    // Likewise an empty related selection skips only this pair,
                                    // again leaving a normal record.
                                    if (!CheckDataWhereClauseValidity(relatedObjectFeatureClass, relatedDatasetObject.Wherecause))
                                    {
                                        continue;
                                    }

                                    //  检查步骤
                                    if (this.SpatialRelation == enumAreaAreaRelation.Intersect)
                                    {
                                        // Each relation value maps to one handler that adds its
                                        // records to RecordCollection; the feature-class handlers
                                        // all receive the same five inputs.
                                        this.AreaAreaIntersectCheck(checkObjectFeatureClass, checkDatasetObject.Wherecause, relatedObjectFeatureClass, relatedDatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (this.SpatialRelation == enumAreaAreaRelation.NoIntersect)
                                    {
                                        this.AreaAreaNoIntersectCheck(checkObjectFeatureClass, checkDatasetObject.Wherecause, relatedObjectFeatureClass, relatedDatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (this.SpatialRelation == enumAreaAreaRelation.NoIntersectNoBoundary)
                                    {
                                        this.AreaAreaNoIntersectNoBoundaryCheck(checkObjectFeatureClass, checkDatasetObject.Wherecause, relatedObjectFeatureClass, relatedDatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (this.SpatialRelation == enumAreaAreaRelation.IntersectNoBoundary)
                                    {
                                        this.AreaAreaIntersectWithNoBoundaryCheck(checkObjectFeatureClass, checkDatasetObject.Wherecause, relatedObjectFeatureClass, relatedDatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (this.SpatialRelation == enumAreaAreaRelation.Contains)
                                    {
                                        this.AreaAreaContainsCheck(checkObjectFeatureClass, checkDatasetObject.Wherecause, relatedObjectFeatureClass, relatedDatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (this.SpatialRelation == enumAreaAreaRelation.BeContains)
                                    {
                                        this.AreaAreaBeContainsCheck(checkObjectFeatureClass, checkDatasetObject.Wherecause, relatedObjectFeatureClass, relatedDatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (this.SpatialRelation == enumAreaAreaRelation.NoContain)
                                    {
                                        this.AreaAreaNoContainsCheck(checkObjectFeatureClass, checkDatasetObject.Wherecause, relatedObjectFeatureClass, relatedDatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (this.SpatialRelation == enumAreaAreaRelation.NoBeContain)
                                    {
                                        this.AreaAreaNoBeContainsCheck(checkObjectFeatureClass, checkDatasetObject.Wherecause, relatedObjectFeatureClass, relatedDatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (this.SpatialRelation == enumAreaAreaRelation.BeWholeContainsDisjointIsError || this.SpatialRelation == enumAreaAreaRelation.BeWholeContainsDisjointIsRight)
                                    {
                                        // Both whole-containment values go to the topology
                                        // handler, which takes the dataset objects and opens the
                                        // data itself, so the feature classes opened above are not
                                        // used for this pair.
                                        this.AreaAreaBeWholeContainsCheckByTopology(checkDatasetObject, relatedDatasetObject); 
                                    }
                                    else if (this.SpatialRelation == enumAreaAreaRelation.Disjoint)
                                    {
                                        this.AreaAreaDisjointCheck(checkObjectFeatureClass, checkDatasetObject.Wherecause, relatedObjectFeatureClass, relatedDatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (this.SpatialRelation == enumAreaAreaRelation.TouchesDisjointIsError)
                                    {
                                        this.AreaAreaTouchesDisjointIsErrorCheck(checkObjectFeatureClass, checkDatasetObject.Wherecause, relatedObjectFeatureClass, relatedDatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (this.SpatialRelation == enumAreaAreaRelation.TouchesDisjointIsRight)
                                    {
                                        this.AreaAreaTouchesDisjointIsRightCheck(checkObjectFeatureClass, checkDatasetObject.Wherecause, relatedObjectFeatureClass, relatedDatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (this.SpatialRelation == enumAreaAreaRelation.Equal)
                                    {
                                        this.AreaAreaEqualCheck(checkObjectFeatureClass, checkDatasetObject.Wherecause, relatedObjectFeatureClass, relatedDatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (this.SpatialRelation == enumAreaAreaRelation.NoBoundaryCross)
                                    {
                                        this.AreaAreaBoundaryNoCrossCheck(checkObjectFeatureClass, checkDatasetObject.Wherecause, relatedObjectFeatureClass, relatedDatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else
                                    {
                                        // A relation value with no handler ends the rule as failed
                                        // at once, abandoning any remaining pairs.
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // One failing pair ends the rule; records from earlier pairs stay in
                    // RecordCollection and are written by the failure branch in Execute.
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Exception, enumMessageType.Error, string.Format("循环检查面面关系是否合理失败,原因为：{0}", ex.Message), 10);
                    return false;
                }
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "检查结束准备返回检查记录", 95);
            }
            return true;
        }

        /// <summary>
        /// Runs the shared prior check on CheckObject. On failure its records join RecordCollection
        /// and a finished state is logged; on success CheckObject is replaced by the GeoObjectValue
        /// the prior check hands back, so the loops in AreaAreaRelationCheckFunc only see what that
        /// value contains.
        /// </summary>
        protected virtual bool CheckDataValidity()
        {
            GeoObjectValue filterCheckLayerGeoObject;
            CheckRecordCollection resultCollection = new CheckRecordCollection();

            if (!PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource,CurrentCheckRule, ref resultCollection, out filterCheckLayerGeoObject, true))
            {
                RecordCollection.Add(resultCollection);
                Log(enumOperatorState.Finished, enumMessageType.Info, "检查结束", 100);
                return false;
            }

            CheckObject = filterCheckLayerGeoObject;
            return true;
        }

        /// <summary>
        /// Returns false when the where clause matches no feature, adding a normal record that
        /// names the layer and the clause; the caller then skips that dataset instead of running a
        /// relation query on an empty set.
        /// </summary>
        protected virtual bool CheckDataWhereClauseValidity(IFeatureClass featureClass, string strWhereClause)
        {
            int num = featureClass.FeatureCountByQueryFilter(strWhereClause);
            if (num == 0)
            {
                string info = "要素关系检查未发现错误，但图层" + featureClass.GetName() + "中满足查询条件" + strWhereClause + "的要素数量为零";
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.None, info, 1, null);
                RecordCollection.Add(record);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Intersect relation: the check features reported are those the negation query with the
        /// intersect relation returns, under the message that no related feature was found. The
        /// filter dataset narrows the set first, and ResultWrite receives MaxAllowResultNum and
        /// MinAreaOrLength as its limits.
        /// </summary>
        protected virtual void AreaAreaIntersectCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 执行检查
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间不相关的要素", 10);
                ISelectionSet negationCheckResult = relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(
                    relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects, "");
                comReleaser.ManageLifetime(negationCheckResult);

                ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, negationCheckResult);
                comReleaser.ManageLifetime(filterSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                string errMsg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errRecords = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, errMsg, CurrentCheckDataSource,
                    CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(errRecords);
            }
        }

        /// <summary>
        /// NoIntersect relation: a check feature is an error when it intersects any related
        /// feature, so the positive intersect selection is the error set. With width filtering off
        /// the whole filtered set is written; otherwise each check–related overlap is measured and
        /// only accepted overlaps become records.
        /// </summary>
        protected virtual void AreaAreaNoIntersectCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 执行检查
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间相交的要素", 10);
                ISelectionSet checkResult = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(
                    relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects, "");
                comReleaser.ManageLifetime(checkResult);

                ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkResult);
                comReleaser.ManageLifetime(filterSelectionSet);

                // 输出检查结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                // -1 is the parameter default and means width filtering is off; any other value, 0
                // included, takes the per-pair path.
                if (this.FilterAreaWidth == -1)
                {
                    string errMsg = "的要素在图层" + relatedObjectFeatureClass.GetName() + "中存在相交要素";
                    CheckRecordCollection errRecords = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, errMsg, CurrentCheckDataSource,
                        CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);

                    RecordCollection.Add(errRecords);
                }
                else
                {
                    WriteErrorRecordWithFilterByAreaWidth(filterSelectionSet, checkObjectFeatureClass, relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects);
                }
            }
        }

        /// <summary>
        /// NoIntersectNoBoundary relation: the error set comes from the relation pattern that
        /// requires the two interiors to share points, so check features that only meet a related
        /// feature along an edge or at a point are not reported.
        /// </summary>
        protected virtual void AreaAreaNoIntersectNoBoundaryCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 执行检查
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间相交的要素", 10);
                ISelectionSet checkResult = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(
                    relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelRelation, "T********");
                comReleaser.ManageLifetime(checkResult);

                ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkResult);
                comReleaser.ManageLifetime(filterSelectionSet);

                // 输出检查结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                if (this.FilterAreaWidth == -1)
                {
                    string errMsg = "的要素在图层" + relatedObjectFeatureClass.GetName() + "中存在相交要素";
                    CheckRecordCollection errRecords = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, errMsg, CurrentCheckDataSource,
                        CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);

                    RecordCollection.Add(errRecords);
                }
                else
                {
                    WriteErrorRecordWithFilterByAreaWidth(filterSelectionSet, checkObjectFeatureClass, relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects);
                }
            }
        }

        /// <summary>
        /// Contains relation: the negation query is run with the within relation, and the check
        /// features it returns are reported as having no related feature in the related layer.
        /// </summary>
        protected virtual void AreaAreaContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 执行检查
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间相关的要素", 10);
                ISelectionSet checkObjectNegationCheckResult =
                    relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(
                        relatedObjectWhereCause, checkObjectFeatureClass,
                        checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelWithin, "");
                comReleaser.ManageLifetime(checkObjectNegationCheckResult);

                ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationCheckResult);
                comReleaser.ManageLifetime(filterSelectionSet);

                // 输出检查结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                string errMsg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errRecords = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, errMsg, CurrentCheckDataSource,
                    CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(errRecords);
            }
        }

        /// <summary>
        /// BeContains relation: the same steps as the contains check, with the contains relation
        /// passed to the negation query instead of within.
        /// </summary>
        protected virtual void AreaAreaBeContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 执行检查
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间相关的要素", 10);
                ISelectionSet checkObjectNegationCheckResult =
                    relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(
                        relatedObjectWhereCause, checkObjectFeatureClass,
                        checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelContains, "");
                comReleaser.ManageLifetime(checkObjectNegationCheckResult);

                ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationCheckResult);
                comReleaser.ManageLifetime(filterSelectionSet);

                // 输出检查结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                string errMsg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errRecords = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, errMsg, CurrentCheckDataSource,
                    CurrentCheckRule,MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(errRecords);
            }
        }

        /// <summary>
        /// NoContain relation: the positive within selection is the error set. Without width
        /// filtering, WriteErrorResultWithRelatedInfo is given the related class, its where clause
        /// and the contains relation; with it, the same contains relation drives the per-pair
        /// overlap measurement.
        /// </summary>
        protected virtual void AreaAreaNoContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 执行检查
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间相关的要素", 10);
                ISelectionSet intersectCheckResult = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(
                    relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelWithin, "");
                comReleaser.ManageLifetime(intersectCheckResult);

                // 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "已获得与相关要素集空间相关的要素，并利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, intersectCheckResult);
                comReleaser.ManageLifetime(filterSelectionSet);

                // 输出检查结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                if (this.FilterAreaWidth == -1)
                {
                    CheckRecordCollection errRecords = ResultWrite.WriteErrorResultWithRelatedInfo(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelContains, CurrentCheckDataSource,
                       CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                    RecordCollection.Add(errRecords);
                }
                else
                {
                    WriteErrorRecordWithFilterByAreaWidth(filterSelectionSet, checkObjectFeatureClass, relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelContains);
                }
            }
        }

        /// <summary>
        /// NoBeContain relation: the no-contain steps with within and contains swapped, so the
        /// selection uses contains and the record writing or width filtering uses within.
        /// </summary>
        protected virtual void AreaAreaNoBeContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 执行检查
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间相关的要素", 10);
                ISelectionSet intersectCheckResult =
                    relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(relatedObjectWhereCause,
                        checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelContains, "");
                comReleaser.ManageLifetime(intersectCheckResult);

                // 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "已获得与相关要素集空间相关的要素，并利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, intersectCheckResult);
                comReleaser.ManageLifetime(filterSelectionSet);

                // 输出检查结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                if (this.FilterAreaWidth == -1)
                {
                    CheckRecordCollection errRecords = ResultWrite.WriteErrorResultWithRelatedInfo(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelWithin, CurrentCheckDataSource,
                        CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                    RecordCollection.Add(errRecords);
                }
                else
                {
                    WriteErrorRecordWithFilterByAreaWidth(filterSelectionSet, checkObjectFeatureClass, relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelWithin);
                }
            }
        }

        /// <summary>
        /// Disjoint relation: any check feature intersecting a related feature is an error. Without
        /// width filtering the intersect selection is filtered and written with related
        /// information; with it, the work moves to AreaAreaDisjointCheckWithFilterByAreaWidth,
        /// which clips in batches instead of selecting.
        /// </summary>
        protected virtual void AreaAreaDisjointCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                if (this.FilterAreaWidth == -1)
                {
                    // 执行检查
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间相交的要素", 10);
                    ISelectionSet selectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(
                        relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects, "");
                    comReleaser.ManageLifetime(selectionSet);

                    // 结果过滤
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "已获得与相关要素集空间相交的要素，并利用结果过滤条件对结果进行过滤", 60);
                    ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, selectionSet);
                    comReleaser.ManageLifetime(filterSelectionSet);

                    // 输出检查结果
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                    CheckRecordCollection errRecords = ResultWrite.WriteErrorResultWithRelatedInfo(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects, CurrentCheckDataSource,
                       CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                    RecordCollection.Add(errRecords);
                }
                else
                {
                    AreaAreaDisjointCheckWithFilterByAreaWidth(checkObjectFeatureClass, checkObjectWhereCause, relatedObjectFeatureClass, relatedObjectWhereCause, filterWorkspace);
                }
            }
        }

        /// <summary>
        /// IntersectNoBoundary relation: the negation counterpart of the no-boundary check, whose
        /// records state that no related feature was found.
        /// </summary>
        protected virtual void AreaAreaIntersectWithNoBoundaryCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 执行检查
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间相关的要素", 10);
                // Uses the DE-9IM pattern "T********", which needs interiors to meet, containment
                // included. Check features whose interior meets no related feature are errors.
                ISelectionSet negationCheckResult = relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(
                    relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelRelation, "T********");
                comReleaser.ManageLifetime(negationCheckResult);

                ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, negationCheckResult);
                comReleaser.ManageLifetime(filterSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                string errMsg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errRecords = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, errMsg, CurrentCheckDataSource,
                    CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(errRecords);
            }
        }

        /// <summary>
        /// TouchesDisjointIsError relation: the negation query with the touches relation gives the
        /// check features that are reported as lacking a related feature.
        /// </summary>
        protected virtual void AreaAreaTouchesDisjointIsErrorCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 执行检查
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间相关的要素", 10);
                ISelectionSet negationCheckResult = relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(
                    relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelTouches, "");
                comReleaser.ManageLifetime(negationCheckResult);

                ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, negationCheckResult);
                comReleaser.ManageLifetime(filterSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                string errMsg = "的要素未能在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errRecords = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, errMsg, CurrentCheckDataSource,
                    CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(errRecords);
            }
        }

        /// <summary>
        /// TouchesDisjointIsRight relation: the positive query with the interior pattern is the
        /// error set, so check features whose interiors overlap a related feature are reported,
        /// while touching and separate ones pass.
        /// </summary>
        protected virtual void AreaAreaTouchesDisjointIsRightCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 执行检查
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间相关的要素", 10);
                ISelectionSet checkResult = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(
                    relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelRelation, "T********");
                comReleaser.ManageLifetime(checkResult);

                ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkResult);
                comReleaser.ManageLifetime(filterSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                string errMsg = "的要素未能在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errRecords = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, errMsg, CurrentCheckDataSource,
                    CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(errRecords);
            }
        }

        /// <summary>
        /// Equal relation: the identical-to selection is taken out of all check features by
        /// symmetric difference. For check features {1,2,3,4} of which {2,4} have an identical
        /// related feature, the result is {1,3}; as long as the identical set holds only check IDs
        /// within the where clause, the symmetric difference works as a plain set difference.
        /// </summary>
        protected virtual void AreaAreaEqualCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 执行检查
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间相关的要素", 10);
                ISelectionSet intersectCheckResult = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationForBigData(
                    relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectAreIdenticalTo, -1);
                comReleaser.ManageLifetime(intersectCheckResult);
                ISelectionSet checkObjectSelectionSet = checkObjectFeatureClass.GetSelectionSet(checkObjectWhereCause);
                comReleaser.ManageLifetime(checkObjectSelectionSet);
                // The out argument replaces checkObjectSelectionSet with the combined set, and
                // that combined set is what the filter step receives.
                checkObjectSelectionSet.Combine(intersectCheckResult, esriSetOperation.esriSetSymDifference, out checkObjectSelectionSet);

                // 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                string errMsg = "的要素未能在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errRecords = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, errMsg, CurrentCheckDataSource,
                    CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(errRecords);
            }
        }

        /// <summary>
        /// NoBoundaryCross relation: the check features picked by the crossed-by-the-outline-of
        /// method are the errors and are written after filtering.
        /// </summary>
        protected virtual void AreaAreaBoundaryNoCrossCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause,
            IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 执行检查
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间相关的要素", 10);
                ISelectionSet intersectCheckResult = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationForBigData(
                    relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectAreCrossedByTheOutlineOf, -1);
                comReleaser.ManageLifetime(intersectCheckResult);

                ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, intersectCheckResult);
                comReleaser.ManageLifetime(filterSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                string errMsg = "的要素未能在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errRecords = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, errMsg, CurrentCheckDataSource,
                    CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(errRecords);
            }
        }

        /// <summary>
        /// Disjoint check with a width tolerance. Check features matching the where clause are
        /// copied into an in-memory feature class one batch at a time through a cursor kept across
        /// calls; each batch is intersected with a layer of the related features, and the overlap
        /// pieces go to OutputAreaAreaDisjointError. errorNum is shared by all batches, so
        /// MaxAllowResultNum counts across the whole check class rather than per batch.
        /// </summary>
        protected virtual void AreaAreaDisjointCheckWithFilterByAreaWidth(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause,
            IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    //循环检查数据集
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环裁切检查要素类", 10);
                    // The related layer is built once and reused by the intersect of every batch.
                    IFeatureLayer clipFeatureLayer = relatedObjectFeatureClass.QueryFilterToNewFeatureLayer(relatedObjectWhereCause);
                    comReleaser.ManageLifetime(clipFeatureLayer);

                    IFeatureCursor searchCursor = null;
                    comReleaser.ManageLifetime(searchCursor);

                    bool searchFinish = true;
                    int errorNum = 0;

                    do
                    {
                        using (ComReleaser comReleaser2 = new ComReleaser())
                        {
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始分段检查要素关系正确性", 20);
                            // Fills the next batch and advances searchCursor; once searchFinish is
                            // true the loop ends after this batch is processed.
                            IFeatureClass workFeatureClass = checkObjectFeatureClass.CreateMemoryFeatureClassBaseFilterConditionForBigData(
                                checkObjectWhereCause, ref searchCursor, out searchFinish, true);
                            comReleaser2.ManageLifetime(workFeatureClass);

                            IFeatureLayer checkFeatureLayer = workFeatureClass.QueryFilterToFeatureLayer("");
                            comReleaser2.ManageLifetime(checkFeatureLayer);

                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "正在对要素进行裁切操作", 20);
                            // A hyphen-free GUID gives each batch's intersect output its own name
                            // in TempDirectory, so batches never overwrite one another.
                            string outputName = System.Guid.NewGuid().ToString().Replace("-", "");
                            IFeatureClass clipCheckFeatureClass =
                                checkFeatureLayer.FeatureClassIntersect(clipFeatureLayer, TempDirectory, outputName, 0);
                            comReleaser2.ManageLifetime(clipCheckFeatureClass);

                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "过滤结果并输出", 60);
                            // A clip output without the sourceOID field yields no records for that
                            // batch.
                            OutputAreaAreaDisjointError(clipCheckFeatureClass, checkObjectFeatureClass, filterWorkspace, ref errorNum);
                        }
                        if (searchFinish)
                        {
                            break;
                        }
                        else
                        {
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "已成功检查要素类中的一部分要素", 20);
                        }
                    } while (true);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and passed on, so the rule ends as failed. Records added
                // by earlier batches remain.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Exception, enumMessageType.Error, "利用裁切法检测被整体包含关系失败，原因为" + ex.Message + "；" + ex.StackTrace, 85);
                throw;
            }
        }

        /// <summary>
        /// Writes one error record per overlap piece in the clip output that survives both filters,
        /// using the sourceOID field to name the source check feature. Pieces are dropped when
        /// FilterResult asks for it or when FilterCheckResultByAreaWidth rejects them. Returns
        /// false with no output when the field is absent, true otherwise.
        /// </summary>
        protected virtual bool OutputAreaAreaDisjointError(IFeatureClass clipCheckFeatureClass, IFeatureClass checkFeatureClass,
            IWorkspace filterWorkspace, ref int errorNum)
        {
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    int originOIDFieldIndex = clipCheckFeatureClass.Fields.FindField("sourceOID");
                    if (originOIDFieldIndex < 0)
                        return false;

                    // The cursor is opened in recycling mode, so each row's shape is taken with
                    // ShapeCopy before it is used.
                    IFeatureCursor searchCursor = clipCheckFeatureClass.Search(null, true);
                    comReleaser.ManageLifetime(searchCursor);
                    IFeature feature = null;
                    comReleaser.ManageLifetime(feature);
                    while ((feature = searchCursor.NextFeature()) != null)
                    {
                        using (ComReleaser comReleaser2 = new ComReleaser())
                        {
                            IGeometry featureGeometry = feature.ShapeCopy;
                            comReleaser2.ManageLifetime(featureGeometry);

                            // The clip output keeps the source check feature's ID in this field,
                            // and that ID, not the clip feature's own, goes into the message.
                            int originalQueryOID = Convert.ToInt32(feature.get_Value(originOIDFieldIndex));

                            bool reslut_filter = FilterResult(filterWorkspace, featureGeometry);
                            
                            if (reslut_filter)
                            {
                                continue;
                            }

                            // Here true means keep, the opposite sense of FilterResult, so a piece
                            // is written only when the width test accepts it.
                            bool reslut_filter_by_width = FilterCheckResultByAreaWidth(featureGeometry);
                            
                            if (!reslut_filter_by_width)
                            {
                                continue;
                            }

                            errorNum++;
                            // errorNum is incremented before the test, so with MaxAllowResultNum
                            // at 500, surviving pieces 1 to 499 get their own records and the
                            // 500th gets the summary record instead, which also ends the current
                            // batch. A later batch starts with errorNum already at 500, so its
                            // first surviving piece adds another summary record and ends that
                            // batch too.
                            if (errorNum < MaxAllowResultNum)
                            {
                                string errorMessage = "图层" + checkFeatureClass.GetName() + "中ID为" + originalQueryOID.ToString() + "的要素与相关图层相交";
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.FeatureRelation,
                                    errorMessage, 1, featureGeometry);
                                RecordCollection.Add(record);
                                if (featureGeometry != null)
                                    ComReleaser.ReleaseCOMObject(featureGeometry);
                            }
                            else
                            {
                                string errorMessage = "图层" + checkFeatureClass.GetName() + "中存在大量与相关图层相交的要素";
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.FeatureRelation,
                                    errorMessage, 1, null);
                                RecordCollection.Add(record);
                                break;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The failure is logged and passed on, so the rule ends as failed. Records added
                // before the error remain.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Error, "利用裁切法检测面面相离关系失败【函数：OutputAreaAreaDisjointError】，原因为" + ex.StackTrace, 85);
                throw;
            }
        }

        /// <summary>
        /// Returns true to keep a result. Null or empty geometry is kept, and with FilterAreaWidth
        /// at -1 every geometry is kept; otherwise the polygon's WidthLargerThan answer decides. If
        /// that call throws, for instance because the geometry is not a polygon and the cast gives
        /// null, the error is logged and the geometry is kept.
        /// </summary>
        protected virtual bool FilterCheckResultByAreaWidth(IGeometry intersectResultGeometry)
        {
            bool filter = true;
            if ((intersectResultGeometry == null) || (intersectResultGeometry.IsEmpty))
                return true;

            try
            {
                if(this.FilterAreaWidth!=-1)
                {
                    filter = ((intersectResultGeometry as IPolygon).WidthLargerThan(this.FilterAreaWidth));
                }
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Exception, enumMessageType.Error, "判断相交部分的宽度是否大于要求值失败，" + ex.Message, 85);
            }

            return filter;
        }

        /// <summary>
        /// Feature-class based whole-containment check. For each filtered check feature that
        /// intersects the related set, it merges the related shapes it meets and subtracts them
        /// from the feature; a non-empty remainder that passes the width test is reported with the
        /// remainder as its geometry. For BeWholeContainsDisjointIsError it then also reports check
        /// features that meet no related feature at all.
        /// </summary>
        protected virtual void AreaAreaBeWholeContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause,
            IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 执行检查
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始获取与相关要素集空间相关的要素", 10);
                ISelectionSet intersectCheckResult =
                    relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(relatedObjectWhereCause,
                        checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects, "");
                comReleaser.ManageLifetime(intersectCheckResult);

                ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, intersectCheckResult);
                comReleaser.ManageLifetime(filterSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                if (filterSelectionSet.Count > 0)
                {
                    IEnumIDs enumIDs = filterSelectionSet.IDs;
                    enumIDs.Reset();
                    comReleaser.ManageLifetime(enumIDs);
                    int oid;
                    while ((oid = enumIDs.Next()) != -1)
                    {
                        using (ComReleaser comReleaser2 = new ComReleaser())
                        {
                            // The shape is copied, so the difference below works on a copy rather
                            // than the stored feature.
                            IGeometry featureGeo = checkObjectFeatureClass.GetFeature(oid).ShapeCopy;
                            comReleaser2.ManageLifetime(featureGeo);


                            // Related features are queried against this one feature's shape with
                            // the related where clause, so only shapes that actually meet it take
                            // part in the merge.
                            IGeometryBag relatedFeatureGeometryBag = relatedObjectFeatureClass.QueryFilterToGeometryBag(
                                relatedObjectWhereCause, featureGeo, esriSpatialRelEnum.esriSpatialRelIntersects);
                            comReleaser2.ManageLifetime(relatedFeatureGeometryBag);

                            // Merging the related shapes into one geometry, in the related class's
                            // spatial reference and shape type, lets a single difference cover all
                            // of them.
                            IGeometry relatedResultGeometry = GeometryUtil.GeometryBagToGeometry(((IGeoDataset)relatedObjectFeatureClass).SpatialReference,
                                relatedObjectFeatureClass.ShapeType, relatedFeatureGeometryBag);
                            comReleaser2.ManageLifetime(relatedResultGeometry);

                            // The remainder is the part of the feature outside every intersecting
                            // related feature; empty means the feature is wholly covered.
                            IGeometry difGeometry = GeometryUtil.DifferenceTopologicalOperator(featureGeo, relatedResultGeometry);
                            comReleaser2.ManageLifetime(difGeometry);

                            if ((difGeometry != null) && (!difGeometry.IsEmpty))
                            {
                                // Starts as true so that the remainder is reported whenever width
                                // filtering is off.
                                bool filter = true;

                                //增加结果过滤条件
                                if(this.FilterAreaWidth!=-1)
                                {
                                    filter = (difGeometry as IPolygon).WidthLargerThan(this.FilterAreaWidth);
                                }

                                if (filter)
                                {
                                    string errorMessage = "图层" + checkObjectFeatureClass.GetName() + "中ID为" + oid.ToString() + "的要素未被图层" +
                                                          relatedObjectFeatureClass.GetName() + "整体包含";

                                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.FeatureRelation,
                                        errorMessage, 1, difGeometry);
                                    RecordCollection.Add(record);
                                }
                            }
                        }
                    }
                }

                // Features that meet no related feature are not in the set looped above, so the
                // disjoint-is-error variant finds them here by symmetric difference: with check
                // features {1,2,3} of which {1,3} intersect, the result is {2}.
                if (SpatialRelation == enumAreaAreaRelation.BeWholeContainsDisjointIsError)
                {
                    ISelectionSet selectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(
                        relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects, "");
                    comReleaser.ManageLifetime(selectionSet);
                    ISelectionSet checkObjectSelectionSet = checkObjectFeatureClass.GetSelectionSet(checkObjectWhereCause);
                    comReleaser.ManageLifetime(checkObjectSelectionSet);

                    ISelectionSet resultSelectionSet;
                    checkObjectSelectionSet.Combine(selectionSet, esriSetOperation.esriSetSymDifference, out resultSelectionSet);
                    comReleaser.ManageLifetime(resultSelectionSet);

                    // 结果过滤
                    ISelectionSet filterSelectionSet2 = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, resultSelectionSet);
                    comReleaser.ManageLifetime(filterSelectionSet2);

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, "开始循环输出检查结果", 80);
                    string errMsg = "的要素与图层" + relatedObjectFeatureClass.GetName() + "中的要素相离";
                    CheckRecordCollection errRecords = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSet2, relatedObjectFeatureClass, errMsg, CurrentCheckDataSource,
                        CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                    RecordCollection.Add(errRecords);
                }
            }
        }

        /// <summary>
        /// Writes one record per check–related pair whose 2D overlap passes the width test. For
        /// each check ID in the set it lists the related features that match spatialRelEnum and the
        /// related where clause, computes each overlap through the check geometry's topological
        /// operator, and names both IDs in the message. Pairs whose overlap is rejected are
        /// skipped.
        /// </summary>
        protected virtual void WriteErrorRecordWithFilterByAreaWidth(ISelectionSet filterSelectionSetOnCheckData, IFeatureClass checkObjectFeatureClass,
            IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, esriSpatialRelEnum spatialRelEnum)
        {
            if (filterSelectionSetOnCheckData.Count > 0)
            {
                using (ComReleaser comReleaser2 = new ComReleaser())
                {
                    IEnumIDs enumIDs = filterSelectionSetOnCheckData.IDs;
                    enumIDs.Reset();
                    comReleaser2.ManageLifetime(enumIDs);
                    int oid;
                    while ((oid = enumIDs.Next()) != -1)
                    {
                        using (ComReleaser comReleaser3 = new ComReleaser())
                        {
                            IFeature checkFeature = checkObjectFeatureClass.GetFeature(oid);
                            comReleaser3.ManageLifetime(checkFeature);

                            IGeometry featureGeo = checkFeature.ShapeCopy;
                            comReleaser3.ManageLifetime(featureGeo);

                            // Related IDs come from a query by the check shape with the given
                            // relation, which for the no-contain family is contains or within
                            // rather than intersects.
                            List<int> relatedResultGeometry = relatedObjectFeatureClass.QueryFilterToFeatureIDList(relatedObjectWhereCause, featureGeo, spatialRelEnum);
                            comReleaser3.ManageLifetime(relatedResultGeometry);
                            // The operator is the check geometry itself seen through
                            // ITopologicalOperator2, so projecting featureGeo below also changes
                            // what the operator works on.
                            ITopologicalOperator2 operator2 = featureGeo as ITopologicalOperator2;
                            comReleaser3.ManageLifetime(operator2);

                            for (int i = 0; i < relatedResultGeometry.Count; i++)
                            {
                                using (ComReleaser comReleaser4 = new ComReleaser())
                                {
                                    IFeature relatedFeature = relatedObjectFeatureClass.GetFeature(relatedResultGeometry[i]);
                                    comReleaser4.ManageLifetime(relatedFeature);

                                    IGeometry relatedGeometry = relatedFeature.ShapeCopy;
                                    comReleaser4.ManageLifetime(relatedGeometry);

                                    // The comparison is by reference. When it differs, the check
                                    // geometry is projected into the related feature's spatial
                                    // reference and stays projected for the later pairs of the
                                    // same check feature.
                                    if (featureGeo.SpatialReference != relatedGeometry.SpatialReference)
                                    {
                                        featureGeo.Project(relatedGeometry.SpatialReference);
                                    }

                                    IGeometry intersectResult = GeometryUtil.GetIntersectGeometry(operator2,
                                        relatedGeometry, esriGeometryDimension.esriGeometry2Dimension);
                                    comReleaser4.ManageLifetime(intersectResult);

                                    // An overlap rejected by the width test is released at once
                                    // and the pair skipped.
                                    bool filter = FilterCheckResultByAreaWidth(intersectResult);
                                    if (!filter)
                                    {
                                        if (intersectResult != null)
                                            ComReleaser.ReleaseCOMObject(intersectResult);
                                        continue;
                                    }

                                    // A null or empty overlap passes the width test, so the record
                                    // falls back to a clone of the whole check geometry.
                                    if (intersectResult == null || (intersectResult.IsEmpty))
                                        intersectResult = ((IClone)featureGeo).Clone() as IGeometry;
                                    string errorMessage = "图层" + checkObjectFeatureClass.GetName()
                                        + "中ID为" + oid.ToString() + "的要素与图层" + relatedObjectFeatureClass.GetName() +
                                        "中ID为" + relatedResultGeometry[i].ToString() + "的要素相交";
                                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.FeatureRelation,
                                        errorMessage, 1, intersectResult);
                                    RecordCollection.Add(record);                                    
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Narrows a selection on the check class with FilterObject and FilterBuffer through
        /// ResultFilter. A filter error is only logged as a warning, and the returned set is passed
        /// on as it is.
        /// </summary>
        protected virtual ISelectionSet GetFilterSelectionSet(IWorkspace filterWorkspace, IFeatureClass checkFeatureClass, ISelectionSet checkSelectionSet)
        {
            string errorInformation = string.Empty;
            ISelectionSet resultSelectionSet = ResultFilter.FilterSelectionSet(FilterObject, filterWorkspace, FilterBuffer, checkFeatureClass, checkSelectionSet, out errorInformation);

            if (!string.IsNullOrEmpty(errorInformation))
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Warning, string.Format("面面关系检查时结果过滤失败,原因为：{0}", errorInformation), 88);

            return resultSelectionSet;
        }

        /// <summary>
        /// Opens the workspace at the current data source's path; the factory is chosen from the
        /// path and released once the workspace is open. Failure is logged and reported as false,
        /// with workspace left null.
        /// </summary>
        protected virtual bool GetCheckObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;

            try
            {
                IWorkspaceFactory sourceWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = sourceWorkspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);

                if (sourceWorkspaceFactory != null)
                    ComReleaser.ReleaseCOMObject(sourceWorkspaceFactory);

                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, "获取检查对象工作空间失败，" + ex.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// Opens the same path as GetCheckObjectWorkspace, CurrentCheckDataSource.FullPath, so
        /// related datasets are read from the check data source's workspace.
        /// </summary>
        protected virtual bool GetRelatedObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;

            try
            {
                IWorkspaceFactory sourceWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = sourceWorkspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);

                if (sourceWorkspaceFactory != null)
                    ComReleaser.ReleaseCOMObject(sourceWorkspaceFactory);

                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, "获取相关对象工作空间失败，" + ex.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// Also opens CurrentCheckDataSource.FullPath; this workspace is what the filter helpers
        /// receive together with FilterObject.
        /// </summary>
        protected virtual bool GetFilterObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;

            try
            {
                IWorkspaceFactory sourceWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = sourceWorkspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);

                if (sourceWorkspaceFactory != null)
                    ComReleaser.ReleaseCOMObject(sourceWorkspaceFactory);

                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, "获取过滤对象工作空间失败，" + ex.Message, 0);
                return false;
            }
        }

        #endregion

        #region Parameters

        /// <summary>
        /// 检查对象
        /// </summary>
        [ParameterAttribute("检查对象", typeof(GeoObjectValue), "面面关系检查参数", "待检查的要素类名称和要素过滤条件", enumParameterType.Dataset | enumParameterType.Details, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.FeatureClass|enumDatasetType.VectorFeatureClass|enumDatasetType.Polygon)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// 相关对象
        /// </summary>
        [ParameterAttribute("相关对象", typeof(GeoObjectValue), "面面关系检查参数", "相关要素类名称和要素过滤条件", enumParameterType.Dataset | enumParameterType.Details, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.FeatureClass | enumDatasetType.VectorFeatureClass | enumDatasetType.Polygon)]
        public GeoObjectValue RelatedObject { get; set; }

        /// <summary>
        /// 空间关系枚举
        /// </summary>
        [ParameterAttribute("空间关系", typeof(enumAreaAreaRelation), "面面关系检查参数", "要素的空间关系，符合“检查要素+空间关系+相关要素”判断条件的为合理要素，否则将会报错", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(enumAreaAreaRelation.Contains)]
        public enumAreaAreaRelation SpatialRelation { get; set; }

        /// <summary>
        /// Dataset whose features ResultFilter uses to drop results, both for selection sets
        /// through GetFilterSelectionSet and for single geometries through FilterResult.
        /// </summary>
        [ParameterAttribute("过滤对象", typeof(GeoObjectValue), "过滤设置", "过滤检查结果的要素集", enumParameterType.Dataset | enumParameterType.Details, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.FeatureClass | enumDatasetType.VectorFeatureClass | enumDatasetType.Point | enumDatasetType.Polygon | enumDatasetType.Polyline)]
        public GeoObjectValue FilterObject { get; set; }

        //过滤对象缓冲区
        [ParameterAttribute("过滤缓冲值", typeof(double), "过滤设置", "检查要素与过滤要素的距离小于此值时，将会被过滤掉", enumParameterType.Default, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue(-1.0)]
        public double FilterBuffer { get; set; }

        /// <summary>
        /// Results whose area or length is below this value are not written: FilterResult drops
        /// them directly and the ResultWrite calls receive it as their limit. The default -1 lets
        /// any nonnegative measure through.
        /// </summary>
        [ParameterAttribute("面积过滤", typeof(double), "结果输出限制参数", "当检查对象的面积小于该值时，不输出错误", enumParameterType.Default, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        [ParameterDefaultValue(-1.0)]
        [ParameterEnableAttribute(false, "SpatialRelation", enumAreaAreaRelation.Intersect | enumAreaAreaRelation.IntersectNoBoundary | enumAreaAreaRelation.Contains | enumAreaAreaRelation.BeContains
            | enumAreaAreaRelation.BeWholeContainsDisjointIsError | enumAreaAreaRelation.BeWholeContainsDisjointIsRight
            | enumAreaAreaRelation.TouchesDisjointIsError | enumAreaAreaRelation.TouchesDisjointIsRight |enumAreaAreaRelation.Equal)]
        public double MinAreaOrLength { get; set; }

        /// <summary>
        /// Width tolerance for overlap pieces; the default -1 turns width filtering off, and any
        /// other value sends NoIntersect, NoIntersectNoBoundary, NoContain, NoBeContain and
        /// Disjoint down their per-pair or clipping paths.
        /// </summary>
        [ParameterAttribute("面容忍宽度", typeof(double), "结果输出限制参数", "当错误面的宽度小于此值时，不输出错误，错误面是指检查对象和相关对象重叠的区域。", enumParameterType.Default, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        [ParameterDefaultValue(-1.0)]
        [ParameterEnableAttribute(false, "SpatialRelation", enumAreaAreaRelation.NoContain | enumAreaAreaRelation.NoBeContain | enumAreaAreaRelation.Disjoint | enumAreaAreaRelation.NoIntersect | enumAreaAreaRelation.NoIntersectNoBoundary)]
        public double FilterAreaWidth { get; set; }

        /// <summary>
        /// Cap on individually written errors, 500 by default; it is passed to ResultWrite and
        /// MaxOutputResult and compared against errorNum in OutputAreaAreaDisjointError.
        /// </summary>
        [ParameterAttribute("结果限制条数", typeof(int), "结果输出限制参数", "当错误个数大于该值时，不再一一输出，会提示数据中存在系统性错误", enumParameterType.Default, CategoryDisplayOrder = 3, DisplayOrder = 3)]
        [ParameterDefaultValue(500)]
        public int MaxAllowResultNum { get; set; }

        #endregion
    }
}
