/*
 * Checks whether line features in the check feature classes stand in a chosen spatial relation to
 * line features in the related feature classes, and records the check features that fail as
 * errors. Execute parses each rule, runs LineLineRelationCheckFunc, and writes whatever the check
 * methods gathered in the shared RecordCollection, adding a summary record when nothing was
 * gathered. LineLineRelationCheckFunc pairs each check dataset with each related dataset and, by
 * SpatialRelation, calls one of two kinds of check. One kind builds a selection of error features,
 * narrows it with GetFilterSelectionSet and hands it to ResultWrite. The other builds a one-rule
 * topology with TopologyCheckTool and turns its errors into records through FilterResult and
 * MaxOutputResult. CurrentCheckRule, CurrentCheckDataSource, RecordCollection and CurrentProgress
 * are shared state set by Execute and read throughout, so the check methods only work after
 * Execute has set them for the current rule.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.FeatureRelation;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DRAMELIO.Check.Topology;

namespace DRAMELIO.Vector.LineLineRelation
{
    /// <summary>
    /// Each public property with a Parameter attribute is a rule setting, and Execute reads these
    /// settings only after ParseRuleParameter has succeeded for the rule being run. The relation
    /// checks are protected virtual methods with one method per relation, so a subclass can replace
    /// a single relation without touching the dispatch in LineLineRelationCheckFunc.
    /// </summary>
    [Operator("张伟", "线线关系检查", "49A488CE-E9BB-46E4-8770-7BD517E7D957", "F01", "检查线线要素空间关系的合理性",
        Category = "要素关系")]
    [Version("张伟", "20201230", "新增检查线线要素空间关系的合理性功能")]
    [Version("张伟", "20210308", "修改包含、被包含关系判断不正确的问题，修复相离、不被包含不能正确输出定位几何的问题")]
    [Version("张伟", "20210319", "修改包含、不包含、相接等关系检查异常报错问题")]
    [Version("张伟", "20210412", "增强被整体包含关系检查的稳定性，增加错误个数约束")]
    [Version("张伟", "20210413", "增强要素相等关系检查，修改要素被整体包含关系检查误报问题")]
    [Version("张伟", "20210419", "优化代码结构")]
    [Version("刘洋", "20220411", "修改：检查对象为空时，日志输出正常结束信息，检查结果输出要素对象为0")]
    [Version("张伟", "20220521", "添加相接（相离正确）关系检查算子，添加根据长度过滤结果功能")]
    [Version("张伟","20230809", "添加线线相交（相交于节点）关系检查算子")]
    public class LineLineRelationOp : CheckOperator
    {
        /// <summary>
        /// The check feature classes and their where clauses. Each entry is opened by name from the
        /// workspace at the current data source's path. CheckDataValidity overwrites this property
        /// with the value returned by the prior check before any dataset is opened.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "线线关系检查参数", "待检查的要素类名称和要素过滤条件",
            enumParameterType.Required, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.esriDTFeatureClass)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// The related feature classes. Every related entry is tried against every check entry, so
        /// two check classes and three related classes give six relation checks. Entries are opened
        /// by name from the same data source path as the check classes, and the topology checks
        /// also register them under that one path.
        /// </summary>
        [Parameter("相关对象", typeof(GeoObjectValue), "线线关系检查参数", "相关要素类名称和要素过滤条件",
            enumParameterType.Required, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.esriDTFeatureClass)]
        public GeoObjectValue RelatedObject { get; set; }

        /// <summary>
        /// Chooses the branch in LineLineRelationCheckFunc, and a value with no branch there makes
        /// the run return false without a record of its own. BeWholeContainsDisjointIsRight also
        /// turns on the disjoint exclusion in FilterDisjointFeatureByRelation.
        /// BeWholeContainsDisjointIsError turns on the extra disjoint pass in the selection-based
        /// whole-containment methods.
        /// </summary>
        [Parameter("空间关系", typeof(enumLineLineRelation), "线线关系检查参数",
            "要素的空间关系，符合“检查要素+空间关系+相关要素”判断条件的为合理要素，否则将会报错", enumParameterType.Optional, CategoryDisplayOrder = 1,
            DisplayOrder = 3)]
        [ParameterDefaultValue(enumLineLineRelation.Intersect)]
        public enumLineLineRelation SpatialRelation { get; set; }

        /// <summary>
        /// Passed as the distance argument to the feature-relation helpers by the Intersect,
        /// IntersectNoBoundary, Disjoint and TouchesDisjointIsRight checks and by the
        /// selection-based whole-containment methods. Equal and FilterDisjointFeatureByRelation
        /// pass a fixed -1 instead. The GeometryBag-based helpers receive an empty string in that
        /// position, and the topology checks do not read this value.
        /// </summary>
        [Parameter("检查缓冲距离", typeof(double), "线线关系检查参数", "检查要素与相关要素的距离小于此值时，将会被过滤掉，缺省值为-1",
            enumParameterType.Optional, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterEnable(false, "SpatialRelation", enumLineLineRelation.Intersect | enumLineLineRelation.BeContains | enumLineLineRelation.NoBeContains | enumLineLineRelation.Disjoint | enumLineLineRelation.BeWholeContainsDisjointIsError | enumLineLineRelation.BeWholeContainsDisjointIsRight)]
        [ParameterDefaultValue(-1.0)]
        public double CheckBuffer { get; set; }

        /// <summary>
        /// Feature classes used to drop results. GetFilterSelectionSet hands them to ResultFilter
        /// for the selection-based checks, and FilterResult hands them to
        /// ResultFilter.ResultFilterByGeometry for each topology error.
        /// </summary>
        [Parameter("过滤对象", typeof(GeoObjectValue), "过滤设置", "过滤检查结果的要素集", enumParameterType.IndustryDatasetObject,
            CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.Null)]
        public GeoObjectValue FilterObject { get; set; }

        /// <summary>
        /// Only GetFilterSelectionSet passes this distance on. FilterResult, which filters the
        /// topology-based results, calls ResultFilterByGeometry without it.
        /// </summary>
        [Parameter("过滤缓冲距离", typeof(double), "过滤设置", "检查要素与过滤要素的距离小于此值时，将会被过滤掉，缺省值为-1",
            enumParameterType.Optional, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue(-1.0)]
        public double FilterBuffer { get; set; }

        /// <summary>
        /// The limit is handed to the ResultWrite writers and to
        /// MaxOutputResult.OutputSystematicErrorResult. In this class, once that helper returns a
        /// record, the record is added and the error loop stops, so the output holds the errors
        /// written so far plus one systematic-error notice.
        /// </summary>
        [Parameter("结果限制条数", typeof(Int32), "结果输出限制参数", "当错误个数大于该值时，不再一一输出，会提示数据中存在系统性错误",
            enumParameterType.Optional, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        [ParameterDefaultValue(500)]
        public Int32 MaxAllowResultNum { get; set; }

        /// <summary>
        /// Minimum measure for a result to be reported. It is passed to the ResultWrite writers,
        /// and FilterResult drops any topology error whose ResultFilter.CalGeometryValue is below
        /// it. With the default -1, any non-negative measure passes that test.
        /// </summary>
        [Parameter("长度过滤", typeof(double), "结果输出限制参数", "当长度小于该值时，不再输出相关要素",
            enumParameterType.Optional, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        [ParameterDefaultValue(-1.0)]
        public double MinAreaOrLength { get; set; }

        /// <summary>
        /// Validates a rule by parsing its parameters only; the data source collection is not
        /// consulted, and error_msg is whatever ParseRuleParameter reports.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            if (ParseRuleParameter(checkRule, out error_msg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 算子执行过程函数
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // Cleared here and again for each rule, so records left over from a previous call are
            // never written with the first rule.
            RecordCollection.Clear();
            foreach (ICheckRule item in ruleCollection)
            {
                bool flag = true;
                string strErrorMessage;
                // A rule whose parameters fail to parse is logged and skipped. No record is
                // written for it, and the remaining rules still run.
                if (ParseRuleParameter(item, out strErrorMessage))
                {
                    CurrentCheckRule = item;
                    CurrentCheckDataSource = checkDataSource;
                    // Cleared after CurrentCheckRule is set, so everything gathered from here on
                    // belongs to this rule and is written under it below.
                    RecordCollection.Clear();

                    // flag is false for setup failures, a relation without a branch, or an
                    // exception escaping into the pair loop. Failures that a check method catches
                    // itself, as the topology checks do, still leave it true.
                    flag = LineLineRelationCheckFunc();
                }
                else
                {
                    Log(CurrentCheckDataSource, item, enumOperatorState.Exception, enumMessageType.Error, strErrorMessage, 100);//记录错误日志
                    continue;
                }

                if (flag)
                {
                    // A successful run that produced no records gets one recordset record with 0
                    // in the count argument, so every successfully checked rule writes at least
                    // one record. A pair skipped for an empty where clause has already added its
                    // own record, and that record suppresses this one.
                    if (RecordCollection.RecordCount == 0)
                    {
                        string errorMessage = "线线关系检查未发现错误";
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Recordset, enumFaultType.None, errorMessage, 0, null);
                        RecordCollection.Add(record);
                    }
                    // Records are written and then cleared for each rule, so RecordCollection only
                    // ever holds the current rule's records.
                    CheckRecordWriter.Write(RecordCollection); //写入检查记录
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.End, enumMessageType.Common, "线线关系检查结束", 100);
                }
                else
                {
                    // On failure, any records already gathered are still written, such as those
                    // CheckDataValidity adds. The generic abnormal-end record, with 1 in the count
                    // argument, is added only when nothing else was recorded, and this path logs
                    // no end message.
                    if (RecordCollection.RecordCount == 0)
                    {
                        string errorMessage = "异常结束，请参考日志获取异常信息";
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Recordset, enumFaultType.None, errorMessage, 1, null);
                        RecordCollection.Add(record);
                    }
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                }
            }
        }
        /// <summary>
        /// Runs every check-versus-related pair for the current rule. It returns false only for
        /// failures that stop the whole rule: invalid check data, a workspace that cannot be
        /// opened, a relation without a branch, or an exception escaping a check method. The check
        /// methods add their records to RecordCollection themselves; the return value only tells
        /// Execute which ending to log and write.
        /// </summary>
        protected virtual bool LineLineRelationCheckFunc()
        {
            // The outer releaser owns the three workspaces. It is disposed on every exit from the
            // block, including the early return for a relation without a branch, after the inner
            // releasers have released their feature classes.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // Must run first, because it replaces CheckObject with the validated value that
                // the loop below iterates.
                if (!CheckDataValidity())
                {
                    return false; 
                }


                IWorkspace checkObjWorkspace = null;
                IWorkspace relatedObjWorkspace = null;
                IWorkspace filterWorkspace = null;
                // The three getters log their own failures, so these returns add no record, and
                // Execute then adds the generic abnormal-end record.
                if (!GetCheckObjectWorkspace(out checkObjWorkspace))
                {
                    return false;
                }
                if (!GetRelatedObjectWorkspace(out relatedObjWorkspace))
                {
                    return false;
                }
                if (!GetFilterObjectWorkspace(out filterWorkspace))
                {
                    return false;
                }
                comReleaser.ManageLifetime(checkObjWorkspace);
                comReleaser.ManageLifetime(relatedObjWorkspace);
                comReleaser.ManageLifetime(filterWorkspace);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "，检查数据读取完成，开始检查线线要素间的空间关系是否合理");

                try
                {
                    // Check classes form the outer loop, so each one is opened once. Each related
                    // class is reopened for every check class inside its own releaser.
                    foreach (GeoObjectValue.DatasetObjectValue checkDatasetObject in CheckObject.DatasetObjects)
                    {
                        using (ComReleaser comReleaser2 = new ComReleaser())
                        {
                            IFeatureClass featureClass = checkObjWorkspace.OpenFeatureClass(checkDatasetObject.Name);
                            comReleaser2.ManageLifetime(featureClass);
                            // A check class with no matching features skips all related classes
                            // for that check class; the helper has already added a recordset
                            // record saying so.
                            if (!CheckDataWhereClauseValidity(featureClass, checkDatasetObject.Wherecause))
                            {
                                continue;
                            }

                            foreach (GeoObjectValue.DatasetObjectValue relatedDatasetObject in RelatedObject.DatasetObjects)
                            {
                                using (ComReleaser comReleaser3 = new ComReleaser())
                                {
                                    IFeatureClass featureClass2 = relatedObjWorkspace.OpenFeatureClass(relatedDatasetObject.Name);
                                    comReleaser3.ManageLifetime(featureClass2);
                                    // A related class with no matching features skips only this
                                    // pair. The pair is then represented solely by the zero-count
                                    // record the helper added.
                                    if (!CheckDataWhereClauseValidity(featureClass2, relatedDatasetObject.Wherecause))
                                    {
                                        continue;
                                    }

                                    // Each branch handles one relation value. Most branches
                                    // receive the opened classes, their where clauses and the
                                    // filter workspace. The two topology branches receive only the
                                    // dataset descriptions and reopen the data through
                                    // TopologyCheckTool.
                                    if (SpatialRelation == enumLineLineRelation.Intersect)
                                    {
                                        LineLineIntersectCheck(featureClass, checkDatasetObject.Wherecause, featureClass2, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineLineRelation.IntersectVertexNode)
                                    {
                                        LineLineIntersectVertexNodeCheckByTopology(checkDatasetObject, relatedDatasetObject);
                                    }
                                    else if (SpatialRelation == enumLineLineRelation.IntersectNoBoundary)
                                    {
                                        LineLineIntersectWithNoBoundaryCheck(featureClass, checkDatasetObject.Wherecause, featureClass2, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineLineRelation.Contains)
                                    {
                                        LineLineContainsCheck(featureClass, checkDatasetObject.Wherecause, featureClass2, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineLineRelation.BeContains)
                                    {
                                        LineLineBeContainsCheck(featureClass, checkDatasetObject.Wherecause, featureClass2, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineLineRelation.NoContains)
                                    {
                                        LineLineNoContainsCheck(featureClass, checkDatasetObject.Wherecause, featureClass2, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineLineRelation.NoBeContains)
                                    {
                                        LineLineNoBeContainsCheck(featureClass, checkDatasetObject.Wherecause, featureClass2, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineLineRelation.Equal)
                                    {
                                        LineLineEqualCheck(featureClass, checkDatasetObject.Wherecause, featureClass2, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineLineRelation.BeWholeContainsDisjointIsError || SpatialRelation == enumLineLineRelation.BeWholeContainsDisjointIsRight)
                                    {
                                        // Both whole-containment variants share one topology
                                        // method. The variant only changes which disjoint features
                                        // FilterDisjointFeatureByRelation removes from its output.
                                        LineLineBeWholeContainsCheckByTopology(checkDatasetObject, relatedDatasetObject);
                                    }
                                    else if (SpatialRelation == enumLineLineRelation.Disjoint)
                                    {
                                        LineLineDisjointCheck(featureClass, checkDatasetObject.Wherecause, featureClass2, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineLineRelation.TouchesDisjointIsError)
                                    {
                                        LineLineTouchesDisjointIsErrorCheck(featureClass, checkDatasetObject.Wherecause, featureClass2, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineLineRelation.TouchesDisjointIsRight)
                                    {
                                        LineLineTouchesDisjointIsRightCheck(featureClass, checkDatasetObject.Wherecause, featureClass2, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else
                                    {
                                        // Reached for any relation value without a branch.
                                        // Returning inside the using blocks still disposes all
                                        // three releasers.
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception from opening a class, or from a check method that does not
                    // catch its own, ends the whole rule even if earlier pairs already added
                    // records. Execute still writes those records.
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, string.Format("循环检查线线关系是否合理失败,原因为：{0}", ex.Message), 10);

                    return false;
                }

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "检查结束准备返回检查记录", 95);
            }
            return true;
        }

        /// <summary>
        /// Runs the shared prior check on CheckObject only; RelatedObject is not passed through it.
        /// On failure its records go into RecordCollection and an end message is logged, so Execute
        /// writes those records instead of the generic abnormal-end record.
        /// </summary>
        protected virtual bool CheckDataValidity()
        {
            GeoObjectValue validData;
            CheckRecordCollection checkRecordCollection = new CheckRecordCollection();
            if (!PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref checkRecordCollection, out validData))
            {
                RecordCollection.Add(checkRecordCollection);
                Log(enumOperatorState.End, enumMessageType.Common, "检查结束", 100);
                return false;
            }
            // Later code iterates the value the prior check returned, not the one parsed from the
            // rule.
            CheckObject = validData;

            return true;
        }

        /// <summary>
        /// Counts the features that match the where clause. A count of zero adds a recordset record
        /// naming the layer and the clause and returns false, so the caller skips the pair. Any
        /// non-zero count passes, and the count is not used otherwise.
        /// </summary>
        protected virtual bool CheckDataWhereClauseValidity(IFeatureClass featureClass, string strWhereClause)
        {
            int count = featureClass.FeatureCountByQueryFilter(strWhereClause);
            if (count == 0)
            {
                string errorMessage = "要素关系检查未发现错误，但图层" + featureClass.GetName() + "中满足查询条件" + strWhereClause + "的要素数量为零";
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Recordset, enumFaultType.None, errorMessage, 1, null);
                RecordCollection.Add(record);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The selection returned by the negation helper is the error set. After filtering, every
        /// feature left in it is written with a message saying that no related feature was found in
        /// the related layer.
        /// </summary>
        protected virtual void LineLineIntersectCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取与相关要素集空间相交的要素", 10);

                // The related class and clause come first and the check class second. The returned
                // selection is filtered and written against checkObjectFeatureClass, so its IDs
                // are read as check-class IDs.
                ISelectionSet resultSelectionSet = FeatureClassExt.GetNegationSelectionSetByFeatureRelation(relatedObjectFeatureClass, relatedObjectWhereCause,
                    checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodIntersect, CheckBuffer);
                comReleaser.ManageLifetime(resultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
                // Registered separately from the unfiltered set because the filter returns its own
                // selection reference, and both must be released when the block ends.
                ISelectionSet filterSelection = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, resultSelectionSet);
                comReleaser.ManageLifetime(filterSelection);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
                // The text starts mid-phrase and is passed to WriteErrorResult as the per-feature
                // message.
                string strErrorMessage = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelection, relatedObjectFeatureClass, strErrorMessage, CurrentCheckDataSource,
                    CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(checkRecordCollection);
            }
        }
        /// <summary>
        /// Uses the GeometryBag-based negation helper. Because the related class is the first
        /// argument, the relation passed is esriSpatialRelWithin for Contains and
        /// esriSpatialRelContains for BeContains. Keep that pairing in step with the argument order
        /// if either one changes.
        /// </summary>
        protected virtual void LineLineContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取检查要素包含的相关要素", 10);

                ISelectionSet negativeSelectionSet = FeatureClassExt.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(relatedObjectFeatureClass, relatedObjectWhereCause,
                    checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelWithin, "");
                comReleaser.ManageLifetime(negativeSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelection = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, negativeSelectionSet);
                comReleaser.ManageLifetime(filterSelection);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
                string strErrorMessage = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelection, relatedObjectFeatureClass, strErrorMessage, CurrentCheckDataSource,
                    CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(checkRecordCollection);
            }
        }

        /// <summary>
        /// Mirror of LineLineContainsCheck with esriSpatialRelContains. Everything else is
        /// identical, including the log text and the error message.
        /// </summary>
        protected virtual void LineLineBeContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取检查要素包含的相关要素", 10);

                ISelectionSet negativeSelectionSet = FeatureClassExt.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(relatedObjectFeatureClass, relatedObjectWhereCause,
                checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelContains, "");
                comReleaser.ManageLifetime(negativeSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelection = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, negativeSelectionSet);
                comReleaser.ManageLifetime(filterSelection);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
                string strErrorMessage = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelection, relatedObjectFeatureClass, strErrorMessage, CurrentCheckDataSource,
                    CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(checkRecordCollection);
            }
        }

        /// <summary>
        /// Uses the negation helper with the identical method and a fixed distance of -1, so
        /// CheckBuffer never affects equality. Features left after filtering are written as having
        /// no related feature.
        /// </summary>
        protected virtual void LineLineEqualCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取与相关要素集空间相交的要素", 10);

                ISelectionSet resultSelectionSet = FeatureClassExt.GetNegationSelectionSetByFeatureRelation(relatedObjectFeatureClass, relatedObjectWhereCause,
                    checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodIdentical, -1);
                comReleaser.ManageLifetime(resultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelection = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, resultSelectionSet);
                comReleaser.ManageLifetime(filterSelection);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
                string strErrorMessage = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelection, relatedObjectFeatureClass,
                    strErrorMessage, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(checkRecordCollection);
            }
        }
        /// <summary>
        /// Unlike the contains checks, this uses the positive helper, so the features it selects
        /// with Within are themselves the errors. They are written by
        /// WriteErrorResultWithRelatedInfo, which also receives the related class, its clause and
        /// esriSpatialRelContains.
        /// </summary>
        protected virtual void LineLineNoContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取检查要素包含的相关要素", 10);

                ISelectionSet resultSelectionSet = FeatureClassExt.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(relatedObjectFeatureClass, relatedObjectWhereCause,
                checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelWithin, "");
                comReleaser.ManageLifetime(resultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelection = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, resultSelectionSet);
                comReleaser.ManageLifetime(filterSelection);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
                CheckRecordCollection checkRecordCollection = ResultWrite.WriteErrorResultWithRelatedInfo(checkObjectFeatureClass, filterSelection, relatedObjectFeatureClass, relatedObjectWhereCause,
                    esriSpatialRelEnum.esriSpatialRelContains, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(checkRecordCollection);
            }
        }
        /// <summary>
        /// Mirror of LineLineNoContainsCheck with the two relations swapped: Contains selects the
        /// error features, and Within goes to the writer.
        /// </summary>
        protected virtual void LineLineNoBeContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取与相关要素集空间相关的要素", 10);

                ISelectionSet resultSelectionSet = FeatureClassExt.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(relatedObjectFeatureClass, relatedObjectWhereCause,
                    checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelContains, "");
                comReleaser.ManageLifetime(resultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelection = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, resultSelectionSet);
                comReleaser.ManageLifetime(filterSelection);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
                CheckRecordCollection checkRecordCollection = ResultWrite.WriteErrorResultWithRelatedInfo(checkObjectFeatureClass, filterSelection, relatedObjectFeatureClass, relatedObjectWhereCause,
                    esriSpatialRelEnum.esriSpatialRelWithin, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(checkRecordCollection);
            }
        }

        /// <summary>
        /// The positive intersect selection with CheckBuffer is the error set: check features that
        /// meet a related line are reported. The writer also gets the related class,
        /// esriSpatialRelIntersects and the same buffer.
        /// </summary>
        protected virtual void LineLineDisjointCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取与相关要素集空间相交的要素", 10);

                ISelectionSet resultSelectionSet = FeatureClassExt.GetSelectionSetByFeatureRelationForBigData(relatedObjectFeatureClass, relatedObjectWhereCause,
                    checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodIntersect, CheckBuffer);
                comReleaser.ManageLifetime(resultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelection = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, resultSelectionSet);
                comReleaser.ManageLifetime(filterSelection);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
                CheckRecordCollection checkRecordCollection = ResultWrite.WriteErrorResultWithRelatedInfoAndBuffer(checkObjectFeatureClass, filterSelection, relatedObjectFeatureClass, relatedObjectWhereCause,
                    esriSpatialRelEnum.esriSpatialRelIntersects, CheckBuffer, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(checkRecordCollection);
            }
        }
        /// <summary>
        /// Uses the negation helper with the boundary-touches selection method and CheckBuffer.
        /// Features left after filtering are written as having no related feature.
        /// </summary>
        protected virtual void LineLineIntersectWithNoBoundaryCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取与相关要素集空间相关的要素", 10);

                ISelectionSet resultSelectionSet = FeatureClassExt.GetNegationSelectionSetByFeatureRelation(relatedObjectFeatureClass, relatedObjectWhereCause,
                    checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodBoundaryTouches, CheckBuffer);
                comReleaser.ManageLifetime(resultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelection = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, resultSelectionSet);
                comReleaser.ManageLifetime(filterSelection);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
                string strErrorMessage = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelection, relatedObjectFeatureClass, strErrorMessage, CurrentCheckDataSource,
                    CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(checkRecordCollection);
            }
        }
        /// <summary>
        /// Selection-based whole-containment check. Each check line that intersects the related
        /// class is compared with the union of the related lines it meets, and any uncovered
        /// remainder makes it an error. The disjoint variant then adds a second pass for lines that
        /// meet nothing.
        /// </summary>
        protected virtual void LineLineBeWholeContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取与相关要素集空间相关的要素", 10);

                ISelectionSet resultSelectionSet = FeatureClassExt.GetSelectionSetByFeatureRelationForBigData(relatedObjectFeatureClass, relatedObjectWhereCause,
                    checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodIntersect, CheckBuffer);
                comReleaser.ManageLifetime(resultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelection = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, resultSelectionSet);
                comReleaser.ManageLifetime(filterSelection);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
                // An empty candidate set skips the per-feature loop, but the disjoint pass below
                // can still run.
                if (filterSelection.Count > 0)
                {
                    MaxOutputResult maxOutputResult = new MaxOutputResult();
                    comReleaser.ManageLifetime(maxOutputResult);

                    // IEnumIDs.Next returns -1 after the last ID, which ends the loop. Reset
                    // positions the enumerator before the first ID.
                    IEnumIDs ids = filterSelection.IDs;
                    comReleaser.ManageLifetime(ids);
                    ids.Reset();
                    for (int iFeatureIDOnCheckData = ids.Next(); iFeatureIDOnCheckData != -1; iFeatureIDOnCheckData = ids.Next())
                    {
                        using (new ComReleaser())
                        {
                            IFeature feature = checkObjectFeatureClass.GetFeature(iFeatureIDOnCheckData);
                            comReleaser.ManageLifetime(feature);

                            IGeometry geometry1 = feature.ShapeCopy;
                            comReleaser.ManageLifetime(geometry1);

                            // Gathers every related geometry that intersects this line and matches
                            // the related where clause; the bag may be empty.
                            IGeometryBag geometryBag2 = relatedObjectFeatureClass.QueryFilterToGeometryBagBySearch(relatedObjectWhereCause, geometry1, esriSpatialRelEnum.esriSpatialRelIntersects);
                            comReleaser.ManageLifetime(geometryBag2);

                            IGeometry geometry2 = GeometryBagToGeometry(geometryBag2);
                            comReleaser.ManageLifetime(geometry2);

                            // Unioning the related lines and subtracting them leaves the parts of
                            // the check line that no related line covers. Example: a 10-unit line
                            // with related lines covering 0–4 and 4–9 leaves the 9–10 piece and is
                            // reported; full coverage leaves an empty geometry and no record.
                            IGeometry geometry3 = DifferenceTopologicalOperator(geometry1, geometry2);
                            comReleaser.ManageLifetime(geometry3);

                            // A null result from DifferenceTopologicalOperator counts as covered,
                            // so such a feature is not reported.
                            if (geometry3 != null && !geometry3.IsEmpty)
                            {
                                string strErrorMessage = "图层" + checkObjectFeatureClass.GetName() + "中ID为" + iFeatureIDOnCheckData.ToString() + "的要素未被图层" + relatedObjectFeatureClass.GetName() + "整体包含";

                                // The record carries the whole check line, not just its uncovered
                                // part.
                                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Feature, enumFaultType.Common, strErrorMessage, 1, geometry1);
                                RecordCollection.Add(checkRecord);

                                // The candidate total is passed along with the limit. A non-null
                                // return adds the notice and stops output for this pair.
                                CheckRecord maxOutputRecord = maxOutputResult.OutputSystematicErrorResult(CurrentCheckDataSource, CurrentCheckRule, checkObjectFeatureClass.GetName(),
                                    relatedObjectFeatureClass.GetName(), MaxAllowResultNum, filterSelection.Count);
                                if (maxOutputRecord != null)
                                {
                                    RecordCollection.Add(maxOutputRecord);
                                    break;
                                }
                            }
                        }
                    }
                }
                // Only the error variant adds this pass. The intersect selection above never
                // contains disjoint lines, so disjoint check features are reported here through
                // the negated intersect selection.
                if(SpatialRelation == enumLineLineRelation.BeWholeContainsDisjointIsError)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取与相关要素集相交的线", 10);

                    ISelectionSet resultSelectionSet2 = FeatureClassExt.GetNegationSelectionSetByFeatureRelation(relatedObjectFeatureClass, relatedObjectWhereCause,
                        checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodIntersect, CheckBuffer);
                    comReleaser.ManageLifetime(resultSelectionSet2);

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
                    ISelectionSet filterSelection2 = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, resultSelectionSet2);
                    comReleaser.ManageLifetime(filterSelection2);

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
                    string strErrorMessage2 = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";

                    CheckRecordCollection checkRecordCollection2 = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelection2, relatedObjectFeatureClass, strErrorMessage2, CurrentCheckDataSource,
                        CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                    RecordCollection.Add(checkRecordCollection2);
                }
            }
        }

        /// <summary>
        /// A whole-containment variant that fetches features through a cursor and releases COM
        /// objects by hand instead of through ComReleaser. It records the uncovered part rather
        /// than the whole line. It finds disjoint features as the set difference between all
        /// matching check features and the intersecting ones.
        /// </summary>
        protected virtual void LineLineBeWholeContainsCheck2(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取与相关要素集空间相关的要素", 10);

            ISelectionSet resultSelectionSet = FeatureClassExt.GetSelectionSetByFeatureRelationForBigData(relatedObjectFeatureClass, relatedObjectWhereCause,
                checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodIntersect, CheckBuffer);

            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
            ISelectionSet filterSelection = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, resultSelectionSet);

            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
            if (filterSelection.Count > 0)
            {
                MaxOutputResult maxOutputResult = new MaxOutputResult();

                IGeoDatabaseBridge pGeoDatabaseBridge = new GeoDatabaseHelperClass();
                // GetFeatures with recycling set to true reuses one feature object for every row,
                // so each shape is taken with ShapeCopy before the cursor moves on.
                int[] featureIDs = EnumExt.GetIDs(filterSelection.IDs);
                IFeatureCursor pFeatureCursor = pGeoDatabaseBridge.GetFeatures(checkObjectFeatureClass, ref featureIDs, true);
                IFeature pFeature = null;
                while ((pFeature = pFeatureCursor.NextFeature()) != null)
                {
                    IGeometry geometry1 = pFeature.ShapeCopy;

                    IGeometryBag geometryBag2 = relatedObjectFeatureClass.QueryFilterToGeometryBagBySearch(relatedObjectWhereCause, geometry1, esriSpatialRelEnum.esriSpatialRelIntersects);

                    IGeometry geometry2 = GeometryBagToGeometry(geometryBag2);

                    IGeometry geometry3 = DifferenceTopologicalOperator(geometry1, geometry2);

                    if (geometry3 != null && !geometry3.IsEmpty)
                    {
                        string strErrorMessage = "图层" + checkObjectFeatureClass.GetName() + "中ID为" + pFeature.OID.ToString() + "的要素未被图层" + relatedObjectFeatureClass.GetName() + "整体包含";

                        // The record carries geometry3, the uncovered part of the line, unlike
                        // LineLineBeWholeContainsCheck, which records the whole line.
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Feature, enumFaultType.Common, strErrorMessage, 1, geometry3);
                        RecordCollection.Add(checkRecord);

                        // This overload gets no candidate total, only the limit.
                        CheckRecord maxOutputRecord = maxOutputResult.OutputSystematicErrorResult(CurrentCheckDataSource, CurrentCheckRule, checkObjectFeatureClass.GetName(),
                            relatedObjectFeatureClass.GetName(), MaxAllowResultNum);
                        if (maxOutputRecord != null)
                        {
                            RecordCollection.Add(maxOutputRecord);
                            break;
                        }
                    }
                    // No ComReleaser scope wraps this loop, so each iteration releases its
                    // geometries and the bag itself.
                    if (geometry2 != null)
                    {
                        ComReleaser.ReleaseCOMObject(geometry2);
                    }
                    if (geometry1 != null)
                    {
                        ComReleaser.ReleaseCOMObject(geometry1);
                    }
                    if (geometryBag2 != null)
                    {
                        ComReleaser.ReleaseCOMObject(geometryBag2);
                    }
                    if (geometry3 != null)
                    {
                        ComReleaser.ReleaseCOMObject(geometry3);
                    }
                }
                if (pFeatureCursor != null)
                    ComReleaser.ReleaseCOMObject(pFeatureCursor);
            }
            if (SpatialRelation == enumLineLineRelation.BeWholeContainsDisjointIsError)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取与相关要素集相交的线", 10);

                ISelectionSet resultSelectionSet2 = FeatureClassExt.GetSelectionSetByFeatureRelationForBigData(relatedObjectFeatureClass, relatedObjectWhereCause,
                    checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodIntersect, CheckBuffer);
                // Disjoint features are all check features matching the clause minus those that
                // intersect the related class within CheckBuffer. Example: the clause selects IDs
                // 1 to 5 and IDs 2 and 4 intersect, so 1, 3 and 5 are reported.
                ISelectionSet resultSelectionSet3 = checkObjectFeatureClass.GetSelectionSet(checkObjectWhereCause);
                ISelectionSet resultSelectionSet4;
                resultSelectionSet3.Combine(resultSelectionSet2, esriSetOperation.esriSetDifference, out resultSelectionSet4);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelection2 = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, resultSelectionSet4);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
                if (filterSelection2.Count > 0)
                {
                    MaxOutputResult maxOutputResult = new MaxOutputResult();
                    IEnumIDs ids2 = filterSelection2.IDs;
                    ids2.Reset();
                    for (int iFeatureIDOnCheckData = ids2.Next(); iFeatureIDOnCheckData != -1; iFeatureIDOnCheckData = ids2.Next())
                    {
                        string strErrorMessage2 = "图层" + checkObjectFeatureClass.GetName() + "中ID为" + iFeatureIDOnCheckData.ToString() + "的要素与图层" + relatedObjectFeatureClass.GetName() + "中的要素相离";

                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Feature, enumFaultType.Common, strErrorMessage2, 1,
                            checkObjectFeatureClass.GetFeature(iFeatureIDOnCheckData).Shape);
                        RecordCollection.Add(checkRecord);

                        CheckRecord maxOutputRecord = maxOutputResult.OutputSystematicErrorResult(CurrentCheckDataSource, CurrentCheckRule, checkObjectFeatureClass.GetName(),
                            relatedObjectFeatureClass.GetName(), MaxAllowResultNum, filterSelection2.Count);
                        if (maxOutputRecord != null)
                        {
                            RecordCollection.Add(maxOutputRecord);
                            break;
                        }
                    }
                    if (ids2 != null)
                        ComReleaser.ReleaseCOMObject(ids2);
                }
                if (resultSelectionSet2 != null)
                    ComReleaser.ReleaseCOMObject(resultSelectionSet2);
                if (resultSelectionSet3 != null)
                    ComReleaser.ReleaseCOMObject(resultSelectionSet3);
                if (resultSelectionSet4 != null)
                    ComReleaser.ReleaseCOMObject(resultSelectionSet4);
                if (filterSelection2 != null)
                    ComReleaser.ReleaseCOMObject(filterSelection2);
            }

            if (resultSelectionSet != null)
                ComReleaser.ReleaseCOMObject(resultSelectionSet);
            if (filterSelection != null)
                ComReleaser.ReleaseCOMObject(filterSelection);
        }

        /// <summary>
        /// Uses the GeometryBag-based negation helper with esriSpatialRelTouches. By the definition
        /// of touches, lines that cross or overlap a related line do not touch it, and neither do
        /// lines that never meet one, so all of these end up among the reported features.
        /// </summary>
        protected virtual void LineLineTouchesDisjointIsErrorCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取与相关要素集边界相交的要素", 10);

                ISelectionSet resultSelectionSet = FeatureClassExt.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(relatedObjectFeatureClass, relatedObjectWhereCause,
                     checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelTouches, "");
                comReleaser.ManageLifetime(resultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelection = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, resultSelectionSet);
                comReleaser.ManageLifetime(filterSelection);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
                string strErrorMessage2 = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelection, relatedObjectFeatureClass, strErrorMessage2,
                    CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(checkRecordCollection);
            }
        }

        protected virtual void LineLineTouchesDisjointIsRightCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取与相关要素集边界相交的要素", 10);

                // Intersecting lines that only touch are taken out. The rest, which intersect in
                // other ways, are errors, and disjoint lines pass.
                ISelectionSet resultSelectionSet = FeatureClassExt.GetSelectionSetByFeatureRelationForBigData(relatedObjectFeatureClass, relatedObjectWhereCause,
                     checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodBoundaryTouches, CheckBuffer);
                comReleaser.ManageLifetime(resultSelectionSet);
                // Both selections use CheckBuffer, so the boundary-touch set and the intersect set
                // are built on the same basis before the difference is taken.
                ISelectionSet intersectSelectionSet = FeatureClassExt.GetSelectionSetByFeatureRelationForBigData(relatedObjectFeatureClass, relatedObjectWhereCause,
                     checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodIntersect, CheckBuffer);
                comReleaser.ManageLifetime(intersectSelectionSet);
                // Combine writes a new set into resultSelectionSet. The first set was already
                // handed to the releaser above, so the new reference must be registered again on
                // the next line.
                intersectSelectionSet.Combine(resultSelectionSet, esriSetOperation.esriSetDifference, out resultSelectionSet);
                comReleaser.ManageLifetime(resultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelection = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, resultSelectionSet);
                comReleaser.ManageLifetime(filterSelection);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始循环输出检查结果", 80);
                string strErrorMessage2 = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelection, relatedObjectFeatureClass, strErrorMessage2,
                    CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                RecordCollection.Add(checkRecordCollection);
            }
        }

        /// <summary>
        /// Returns the part of checkGeometry not covered by unionGeometry. The whole-containment
        /// checks treat a non-empty result as an error and a null or empty result as full coverage.
        /// </summary>
        protected IGeometry DifferenceTopologicalOperator(IGeometry checkGeometry, IGeometry unionGeometry)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // No related geometry means nothing covers the line, so the whole check geometry
                // is returned and the caller reports it.
                if (unionGeometry == null)
                    return checkGeometry;

                IGeometry geometry_result = null;
                ITopologicalOperator4 geometry2_ToOperator4 = null;
                geometry2_ToOperator4 = new PolylineClass();
                geometry2_ToOperator4 = checkGeometry as ITopologicalOperator4;
                // A geometry that does not implement ITopologicalOperator4 leaves geometry_result
                // null, which callers treat as fully covered.
                if (geometry2_ToOperator4 != null)
                {
                    comReleaser.ManageLifetime(geometry2_ToOperator4);
                    try
                    {
                        geometry_result = geometry2_ToOperator4.Difference(unionGeometry);
                    }
                    catch (Exception ex)
                    {
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, "利用拓扑接口计算两个几何的差集失败，" + ex.Message, 85);
                        // A failed difference falls back to the full check geometry, so the
                        // feature is reported rather than passed.
                        return checkGeometry;
                    }
                }
                return geometry_result;
            }
        }

        /// <summary>
        /// Merges the related geometries gathered in a bag into one geometry that
        /// DifferenceTopologicalOperator can subtract.
        /// </summary>
        protected IGeometry GeometryBagToGeometry(IGeometryBag geometryBag)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IGeometry geometry_result = null;
                IGeometryCollection geoColl = geometryBag as IGeometryCollection;

                // An empty bag returns null, which DifferenceTopologicalOperator treats as no
                // coverage.
                if (geoColl.GeometryCount < 1)
                    return null;
                // A single member is returned as it is, without a union.
                if (geoColl.GeometryCount == 1)
                    return geoColl.get_Geometry(0);

                ITopologicalOperator2 geometry2_ToOperator2 = null;

                geometry2_ToOperator2 = new PolylineClass();

                if (geometry2_ToOperator2 != null)
                {
                    try
                    {
                        IEnumGeometry enumGeometry = geoColl as IEnumGeometry;
                        enumGeometry.Reset();
                        comReleaser.ManageLifetime(enumGeometry);
                        // Two or more members are merged with ConstructUnion into the new
                        // polyline, so members are expected to be lines. Example: a bag of three
                        // related lines becomes one polyline covering all three.
                        geometry2_ToOperator2.ConstructUnion(enumGeometry);
                        comReleaser.ManageLifetime(geometry2_ToOperator2);

                        geometry_result = geometry2_ToOperator2 as IGeometry;
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "几何正在进行合并", 85);
                    }
                    catch (Exception ex)
                    {
                        // On failure, the member count and exception are logged and null is
                        // returned, so the check line is treated as uncovered and reported.
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, string.Format("几何集合并失败，要素太多：{0},{1},{2}", (geoColl as IEnumGeometry).Count, ex.Message, ex.StackTrace), 85);
                    }
                }
                return geometry_result;
            }
        }

        /// <summary>
        /// Narrows an error selection of the check class by FilterObject and FilterBuffer through
        /// ResultFilter. Every selection-based check runs through this before writing.
        /// </summary>
        protected virtual ISelectionSet GetFilterSelectionSet(IWorkspace filterWorkspace, IFeatureClass checkFeatureClass, ISelectionSet checkSelectionSet)
        {
            string strMessage = string.Empty;
            ISelectionSet resultSelectionSet = ResultFilter.FilterSelectionSet(FilterObject, filterWorkspace, FilterBuffer, checkFeatureClass, checkSelectionSet, out strMessage);
            // A filter message is only logged as a warning, and the selection ResultFilter
            // returned is used either way.
            if (!string.IsNullOrEmpty(strMessage))
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Warning, string.Format("线线关系检查时结果过滤失败,原因为：{0}", strMessage), 88);
            return resultSelectionSet;
        }

        /// <summary>
        /// Copies the shapes of a selection into a new in-memory class with the source shape type
        /// and the given spatial reference. It also returns a map from each new object ID to the
        /// source ID.
        /// </summary>
        protected virtual IFeatureClass CreateFeatureClassFromSelectionSet(IFeatureClass sourceFeatureClass, ISelectionSet selectionSet, ISpatialReference spatialReference, out Dictionary<object, Int32> objectIDPair)
        {
            objectIDPair = new Dictionary<object, int>();
            if (selectionSet.Count > 0)
            {
                IFeatureClass memeoryFeatureClass = FeatureClassUtil.CreateInMemeoryFeatureClass("InMemeoryFeatureClass", spatialReference, sourceFeatureClass.ShapeType, null, false, false);
                IFeatureBuffer featureBuffer = memeoryFeatureClass.CreateFeatureBuffer(); //写入要素Buffer的ObjectId
                // Insert(true) buffers inserts, so the Flush below is needed before the buffered
                // features are written to the class.
                IFeatureCursor featureCursor_Insert = memeoryFeatureClass.Insert(true); //游标数据集
                IEnumIDs ids = selectionSet.IDs;
                ids.Reset();
                for (int iFeatureIDOnCheckData = ids.Next(); iFeatureIDOnCheckData != -1; iFeatureIDOnCheckData = ids.Next())
                {
                    // One feature buffer is reused for every row, and each iteration overwrites
                    // its shape with a copy of the source shape.
                    featureBuffer.Shape = sourceFeatureClass.GetFeature(iFeatureIDOnCheckData).ShapeCopy;
                    object objectID = featureCursor_Insert.InsertFeature(featureBuffer);
                    // Maps the ID the insert returns to the source ID. Example: selected IDs 7 and
                    // 12 give two in-memory features, and the map pairs each new ID with 7 or 12.
                    objectIDPair.Add(objectID, iFeatureIDOnCheckData);
                }
                if (ids != null)
                    ComReleaser.ReleaseCOMObject(ids);
                featureCursor_Insert.Flush();
                if (featureCursor_Insert != null)
                    ComReleaser.ReleaseCOMObject(featureCursor_Insert);
                if (featureBuffer != null)
                    ComReleaser.ReleaseCOMObject(featureBuffer);
                return memeoryFeatureClass;
            }
            else
            {
                // An empty selection returns the source class itself and leaves the map empty, so
                // a caller can recognise this case by the empty map.
                return sourceFeatureClass;
            }
        }
        /// <summary>
        /// Opens the workspace at the current data source's path, letting WorkspaceFactoryUtil
        /// choose the factory from that path. A failure is logged and reported as false, with
        /// workspace left null.
        /// </summary>
        protected virtual bool GetCheckObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;
            try
            {
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = workspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);
                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Exception, enumMessageType.Error, "获取检查对象工作空间失败，" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Opens the same path as GetCheckObjectWorkspace, so related classes are looked up in the
        /// check data source; only the log text differs.
        /// </summary>
        protected virtual bool GetRelatedObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;
            try
            {
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = workspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);
                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Exception, enumMessageType.Error, "获取相关对象工作空间失败，" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Also opens the current data source's path. Besides the filter role, the topology output
        /// code uses it to reopen origin classes.
        /// </summary>
        protected virtual bool GetFilterObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;
            try
            {
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = workspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);
                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Exception, enumMessageType.Error, "获取过滤对象工作空间失败，" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 算子进度
        /// </summary>
        protected float _currentProgress = 0;
        /// <summary>
        /// 算子进度
        /// </summary>
        protected float CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
            // Clamps the value to 0–100: -5 stores 0 and 180 stores 100. A NaN fails all three
            // comparisons and leaves the stored value unchanged.
            set
            {
                if (value < 0)
                  _currentProgress = 0;
                if (value > 100)
                   _currentProgress = 100;
                if (value >= 0 && value <= 100)
                    _currentProgress = value;
            }
        }
        /// <summary>
        /// Topology-based whole-containment check for one pair. It builds a single
        /// LineCoveredByLineClass rule, runs it with TopologyCheckTool, and then turns the rule's
        /// errors into records with GenerateCheckRecordsLineLineBeWholeContainsCheck.
        /// </summary>
        protected virtual void LineLineBeWholeContainsCheckByTopology(GeoObjectValue.DatasetObjectValue checkDatasetObject, GeoObjectValue.DatasetObjectValue relatedDatasetObject)
        {
            float progress = 80;
            TopologyRuleDescriptionCollection rulesDescriptions = new TopologyRuleDescriptionCollection();
            // The check class is the origin and the related class the destination. The rule name
            // is built from both class names, so the pair can be identified in the tool's output.
            rulesDescriptions.Add(new TopologyRuleDescription($"{checkDatasetObject.Name}LineCoveredByLineClass{relatedDatasetObject.Name}",
                 esriTopologyRuleType.esriTRTLineCoveredByLineClass, checkDatasetObject.Name, relatedDatasetObject.Name));
            Dictionary<string, GeoObjectValue> inputDatasets = new Dictionary<string, GeoObjectValue>();
            // Both datasets are registered under the one current data source path with their own
            // where clauses, so the check and related classes must come from that data source.
            inputDatasets[CurrentCheckDataSource.FullPath] = new GeoObjectValue(true, true, enumDatasetType.esriDTFeatureClass);
            inputDatasets[CurrentCheckDataSource.FullPath].AddDatasetObjValue(checkDatasetObject.Name, enumDatasetType.esriDTFeatureClass, checkDatasetObject.Wherecause);
            inputDatasets[CurrentCheckDataSource.FullPath].AddDatasetObjValue(relatedDatasetObject.Name, enumDatasetType.esriDTFeatureClass, relatedDatasetObject.Wherecause);
            // The tool gets the Log callback and a progress window from CurrentProgress to 80
            // points above it. The setter clamps CurrentProgress at 100 when the 80 points are
            // added after the check.
            TopologyCheckTool topologyCheckTool = new TopologyCheckTool(inputDatasets, CheckOperator.TempDirectory, rulesDescriptions, Log,
                CurrentProgress, CurrentProgress + progress, CurrentCheckDataSource, CurrentCheckRule);
            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors;
            try
            {
                Log(enumOperatorState.Run, enumMessageType.Common, "开始调用拓扑工具进行检查", (int)CurrentProgress);
                // Check returns the errors grouped by rule description. If it throws, the catch
                // below returns before any output or release step.
                topologyErrors = topologyCheckTool.Check();
                CurrentProgress += progress;
                Log(enumOperatorState.Run, enumMessageType.Common, "拓扑工具检查完成", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                string errorMessage = "拓扑工具检查出现错误，" + ex.Message;
                // RecordCollection is cleared as a whole on this path, not just the part added for
                // this pair.
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMessage);
                RecordCollection.Clear();
                return;
            }
            //写入结果

            progress = 10;
            try
            {
                Log(enumOperatorState.Run, enumMessageType.Common, "开始输出错误", (int)CurrentProgress);
                // This pair's records are built in a separate collection and added in one step. A
                // systematic-error notice created during that step goes into RecordCollection
                // directly, so it lands ahead of them.
                RecordCollection.Add(GenerateCheckRecordsLineLineBeWholeContainsCheck(topologyErrors, checkDatasetObject, relatedDatasetObject, progress));
                Log(enumOperatorState.Run, enumMessageType.Common, "输出错误成功", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                string errorMessage = "输出错误失败，" + ex.Message;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMessage);
                // An output failure clears the records but, unlike a failed check, still falls
                // through to release the topology errors and log completion.
                RecordCollection.Clear();
            }
            //释放拓扑错误
            TopologyCheckTool.FinalReleaseTopologyError(topologyErrors);
            // Runs after the topology error features have been released and runs once for each
            // pair checked.
            GC.Collect();
            // Progress is set to 100 and an end state is logged for each pair, so several related
            // classes produce several completion messages while the outer loop continues.
            CurrentProgress = 100;
            Log(enumOperatorState.End, enumMessageType.Common, "线线关系【被整体包含】检查完成", (int)CurrentProgress);
        }
        /// <summary>
        /// Topology-based check that crossings fall on vertices of the check line. It runs a single
        /// rule for lines of the two classes that intersect or touch in their interiors.
        /// GenerateCheckRecordsForLineLineIntersectVertexNodeCheck then reports only errors that
        /// are not on the check line's vertices.
        /// </summary>
        protected virtual void LineLineIntersectVertexNodeCheckByTopology(GeoObjectValue.DatasetObjectValue checkDatasetObject, GeoObjectValue.DatasetObjectValue relatedDatasetObject)
        {
            float progress = 80;
            TopologyRuleDescriptionCollection rulesDescriptions = new TopologyRuleDescriptionCollection();
            // The rule name is built from both class names, with the check class as origin and the
            // related class as destination.
            rulesDescriptions.Add(new TopologyRuleDescription($"{checkDatasetObject.Name}LineNoIntersectLine{relatedDatasetObject.Name}",
                 esriTopologyRuleType.esriTRTLineNoIntersectOrInteriorTouchLine, checkDatasetObject.Name, relatedDatasetObject.Name));
            Dictionary<string, GeoObjectValue> inputDatasets = new Dictionary<string, GeoObjectValue>();
            inputDatasets[CurrentCheckDataSource.FullPath] = new GeoObjectValue(true, true, enumDatasetType.esriDTFeatureClass);
            inputDatasets[CurrentCheckDataSource.FullPath].AddDatasetObjValue(checkDatasetObject.Name, enumDatasetType.esriDTFeatureClass, checkDatasetObject.Wherecause);
            inputDatasets[CurrentCheckDataSource.FullPath].AddDatasetObjValue(relatedDatasetObject.Name, enumDatasetType.esriDTFeatureClass, relatedDatasetObject.Wherecause);
            TopologyCheckTool topologyCheckTool = new TopologyCheckTool(inputDatasets, CheckOperator.TempDirectory, rulesDescriptions, Log,
                CurrentProgress, CurrentProgress + progress, CurrentCheckDataSource, CurrentCheckRule);
            //执行拓扑检查
            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors;

            try
            {
                Log(enumOperatorState.Run, enumMessageType.Common, "开始调用拓扑工具进行检查", (int)CurrentProgress);
                topologyErrors = topologyCheckTool.Check();
                CurrentProgress += progress;
                Log(enumOperatorState.Run, enumMessageType.Common, "拓扑工具检查完成", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                string errorMessage = "拓扑工具检查出现错误，" + ex.Message;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMessage);
                RecordCollection.Clear();
                return;
            }

            //写入结果
            progress = 10;
            try
            {
                Log(enumOperatorState.Run, enumMessageType.Common, "开始输出错误", (int)CurrentProgress);
                RecordCollection.Add(GenerateCheckRecordsForLineLineIntersectVertexNodeCheck(topologyErrors, checkDatasetObject, relatedDatasetObject, progress));
                Log(enumOperatorState.Run, enumMessageType.Common, "输出错误成功", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                string errorMessage = "输出错误失败，" + ex.Message;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, errorMessage);
                RecordCollection.Clear();
            }
            //释放拓扑错误
            TopologyCheckTool.FinalReleaseTopologyError(topologyErrors);
            GC.Collect();
            CurrentProgress = 100;
            Log(enumOperatorState.End, enumMessageType.Common, "线线关系【相交（相交在检查对象的节点上）】检查完成", (int)CurrentProgress);
        }
        /// <summary>
        /// Turns the topology errors of the covered-by rule into records, skipping disjoint
        /// features when the relation calls for it and applying FilterResult and the output limit
        /// to the rest.
        /// </summary>
        protected virtual CheckRecordCollection GenerateCheckRecordsLineLineBeWholeContainsCheck(Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, GeoObjectValue.DatasetObjectValue checkDatasetObject, GeoObjectValue.DatasetObjectValue relatedDatasetObject, float totalProgress)
        {
            //创建CheckRecordCollection
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            //各类型逐对数据输出
            GeoObjectValue.DatasetObjectValue tableItem = checkDatasetObject;
            Log(enumOperatorState.Run, enumMessageType.Common, "开始输出[" + tableItem.Name + "]层的错误", (int)CurrentProgress);
            foreach (TopologyRuleDescription topologyRule in topologyErrors.Keys)
            {
                // Only rules whose origin class is the check dataset are output; with the single
                // rule built by the caller, that is the one rule.
                if (tableItem.Name != topologyRule.OriginClassName)
                {
                    continue;
                }
                List<CustomTopologyErrorFeature> erros = topologyErrors[topologyRule];
                // A null list throws, and the caller catches it as an output failure. An empty
                // list adds a 0-count recordset record and moves on.
                if (erros == null)
                    throw new Exception("层[" + tableItem.Name + "]拓扑错误为null,检查失败");
                if (erros.Count < 1)
                {
                    string strMessage = "层[" + tableItem.Name + "]没有错误";
                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Recordset, enumFaultType.None, strMessage, 0, null);
                    checkRecords.Add(checkRecord);
                    continue;
                }
                //执行筛选条件
                List<int> disjointFIDList = FilterDisjointFeatureByRelation(checkDatasetObject, relatedDatasetObject);
                IWorkspace filterWorkspace = null;
                // The filter workspace opened here is the one at the check data source path, and
                // it is released after this rule's errors.
                GetCheckObjectWorkspace(out filterWorkspace);
                MaxOutputResult maxOutputResult = new MaxOutputResult();
                //遍历错误，排除处于相离要素上的错误
                foreach (CustomTopologyErrorFeature error in erros)
                {
                    // For DisjointIsRight, the list holds check features that meet no related
                    // line; topology reports those as uncovered, and skipping them lets disjoint
                    // lines pass. Example: errors on IDs 3 and 8, where 8 meets no related line,
                    // report only 3. Under DisjointIsError the list is empty, so both are
                    // reported.
                    if (disjointFIDList.Contains(error.OriginOID))
                    {
                        continue;
                    }
                    IGeometry shape = error.Shape;
                    // The length and filter-layer tests come after the disjoint test, so disjoint
                    // features never reach the filter query.
                    bool blFilter = FilterResult(filterWorkspace, shape);//二次过滤错误
                    if (blFilter)
                    {
                        continue;
                    }
                    string strMessage = string.Format("层[{0}]中ID为{1}的要素未被相关要素整体包含", tableItem.Name, error.OriginOID);
                    // The record geometry is the topology error shape, the uncovered portion of
                    // the line, and the fault type is FeatureNotInOtherLayer.
                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Feature, enumFaultType.FeatureNotInOtherLayer, strMessage, 1, shape);
                    checkRecords.Add(checkRecord);

                    // This overload gets no candidate total. Once it returns a record, the notice
                    // goes straight into RecordCollection and the remaining errors of this rule
                    // are dropped.
                    CheckRecord maxOutputRecord = maxOutputResult.OutputSystematicErrorResult(CurrentCheckDataSource, CurrentCheckRule, tableItem.Name, relatedDatasetObject.Name, MaxAllowResultNum);
                    if (maxOutputRecord != null)
                    {
                        RecordCollection.Add(maxOutputRecord);
                        break;
                    }
                }
                if (filterWorkspace != null)
                    ComReleaser.ReleaseCOMObject(filterWorkspace);
            }
            // totalProgress is added once, after all rules have been output, not once per error.
            CurrentProgress += totalProgress;
            Log(enumOperatorState.Run, enumMessageType.Common, "输出[" + tableItem.Name + "]层的错误完成", (int)CurrentProgress);
            return checkRecords;
        }

        /// <summary>
        /// Turns the topology errors of the no-intersect rule into records, keeping only point or
        /// line errors that pass FilterResult and do not lie on a vertex of the check feature.
        /// </summary>
        protected virtual CheckRecordCollection GenerateCheckRecordsForLineLineIntersectVertexNodeCheck(Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, GeoObjectValue.DatasetObjectValue checkDatasetObject, GeoObjectValue.DatasetObjectValue relatedDatasetObject, float totalProgress)
        {
            //创建CheckRecordCollection
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            //各类型逐对数据输出
            GeoObjectValue.DatasetObjectValue tableItem = checkDatasetObject;
            Log(enumOperatorState.Run, enumMessageType.Common, "开始输出[" + tableItem.Name + "]层的错误", (int)CurrentProgress);
            foreach (TopologyRuleDescription topologyRule in topologyErrors.Keys)
            {
                if (tableItem.Name != topologyRule.OriginClassName)
                {
                    continue;
                }
                List<CustomTopologyErrorFeature> erros = topologyErrors[topologyRule];
                if (erros == null)
                    throw new Exception("层[" + tableItem.Name + "]拓扑错误为null,检查失败");
                if (erros.Count < 1)
                {
                    string strMessage = "层[" + tableItem.Name + "]没有错误";
                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Recordset, enumFaultType.None, strMessage, 0, null);
                    checkRecords.Add(checkRecord);
                    continue;
                }
                IWorkspace filterWorkspace = null;
                // Opened from the current data source path and reused for the filter test of every
                // error of this rule.
                GetFilterObjectWorkspace(out filterWorkspace);
                MaxOutputResult maxOutputResult = new MaxOutputResult();
                //遍历线状错误
                foreach (CustomTopologyErrorFeature error in erros)
                {
                    // Point-shaped (crossing) and line-shaped (overlap) topology errors are judged;
                    // only crossings can fall on vertices.
                    if (error.Shape.Dimension == esriGeometryDimension.esriGeometry0Dimension || error.Shape.Dimension == esriGeometryDimension.esriGeometry1Dimension)
                    {
                        IGeometry shape = error.Shape;
                        bool blFilter = FilterResult(filterWorkspace, shape);//二次过滤错误
                        if (blFilter)
                        {
                            continue;
                        }
                        //判断有无节点相交
                        using (ComReleaser comReleaser = new ComReleaser())
                        {
                            // A second workspace from the same path is opened for each error, to
                            // reopen the error's origin class by name.
                            IWorkspace checkObjWorkspace = null;
                            GetFilterObjectWorkspace(out checkObjWorkspace);
                            IFeatureClass checkObjectFeatureClass = checkObjWorkspace.OpenFeatureClass(error.OriginClassName);
                            comReleaser.ManageLifetime(checkObjectFeatureClass);
                            // A crossing that lands on one of the check line's vertices is
                            // accepted. Example: with vertices at (0,0), (5,0) and (10,0), a
                            // related line crossing at (5,0) passes and one crossing at (3,0) is
                            // reported.
                            bool blIntersectVertex = GetVertexFromSelectionSet(checkObjectFeatureClass, error.OriginOID, shape);
                            if (blIntersectVertex)
                            {
                                continue;
                            }
                            string strMessage = string.Format("层[{0}]中ID为{1}的要素与相关要素未相交于节点", tableItem.Name, error.OriginOID);
                            // The record carries the error shape, the crossing point or overlap,
                            // rather than the whole check line.
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Feature, enumFaultType.FeatureNotInOtherLayer, strMessage, 1, shape);
                            checkRecords.Add(checkRecord);

                            CheckRecord maxOutputRecord = maxOutputResult.OutputSystematicErrorResult(CurrentCheckDataSource, CurrentCheckRule, tableItem.Name, relatedDatasetObject.Name, MaxAllowResultNum);
                            if (maxOutputRecord != null)
                            {
                                RecordCollection.Add(maxOutputRecord);
                                break;
                            }
                        }
                    }
                }
                if (filterWorkspace != null)
                    ComReleaser.ReleaseCOMObject(filterWorkspace);
            }
            CurrentProgress += totalProgress;
            Log(enumOperatorState.Run, enumMessageType.Common, "输出[" + tableItem.Name + "]层的错误完成", (int)CurrentProgress);
            return checkRecords;
        }

        /// <summary>
        /// Returns true when the error geometry lies within the multipoint of all vertices of the
        /// check feature. A point error passes only when it meets a vertex within the spatial
        /// reference's tolerance. A line-shaped error can never lie within a multipoint, so for it
        /// the result is false.
        /// </summary>
        protected virtual bool GetVertexFromSelectionSet(IFeatureClass checkFeatureClass, int iFeatureIDOnCheckData, IGeometry errorGeometry)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IFeature feature = checkFeatureClass.GetFeature(iFeatureIDOnCheckData);
                comReleaser.ManageLifetime(feature);
                IPointCollection pointCollection = GetPointCollectionFromPolyline(feature.Shape);
                comReleaser.ManageLifetime(pointCollection);
                IGeometry geometry = pointCollection as IGeometry;
                // The new multipoint has no spatial reference of its own, so it takes the error's,
                // and the relational test compares both geometries in one reference.
                geometry.SpatialReference = errorGeometry.SpatialReference;
                IRelationalOperator errorGeometryRO = errorGeometry as IRelationalOperator;
                if (errorGeometryRO.Within(geometry))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Copies every vertex of every part into a new multipoint. Parts are read as paths, so the
        /// input is expected to be a polyline. A vertex shared by two parts appears twice, which
        /// does not change the Within test.
        /// </summary>
        protected virtual IPointCollection GetPointCollectionFromPolyline(IGeometry geometry)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IPointCollection pointCollection = new MultipointClass();
                IGeometryCollection geometryCollection = geometry as IGeometryCollection;
                comReleaser.ManageLifetime(geometryCollection);
                for (int i = 0; i < geometryCollection.GeometryCount; i++)
                {
                    IPath path = geometryCollection.get_Geometry(i) as IPath;
                    comReleaser.ManageLifetime(path);
                    IPointCollection pointCollection1 = path as IPointCollection;
                    comReleaser.ManageLifetime(pointCollection1);
                    for (int j = 0; j < pointCollection1.PointCount; j++)
                    {
                        // Type.Missing for both the before and after positions appends the point
                        // at the end of the multipoint.
                        pointCollection.AddPoint(pointCollection1.get_Point(j), Type.Missing, Type.Missing);
                    }
                }
                return pointCollection;
            }
        }

        /// <summary>
        /// Lists the IDs of check features that intersect no related feature.
        /// GenerateCheckRecordsLineLineBeWholeContainsCheck uses the list to let such lines pass
        /// under BeWholeContainsDisjointIsRight.
        /// </summary>
        protected virtual List<int> FilterDisjointFeatureByRelation(GeoObjectValue.DatasetObjectValue checkDatasetObject, GeoObjectValue.DatasetObjectValue relatedDatasetObject)
        {
            List<int> disjointFIDList = new List<int>();
            disjointFIDList.Clear();
            // Other relations, including BeWholeContainsDisjointIsError, get an empty list, so no
            // error is skipped as disjoint.
            if (SpatialRelation != enumLineLineRelation.BeWholeContainsDisjointIsRight) return disjointFIDList;
            try
            {
                IWorkspace checkObjWorkspace = null;
                IWorkspace relatedObjWorkspace = null;
                if (!GetCheckObjectWorkspace(out checkObjWorkspace))
                {
                    return disjointFIDList;
                }
                if (!GetRelatedObjectWorkspace(out relatedObjWorkspace))
                {
                    return disjointFIDList;
                }
                IFeatureClass checkObjFC = checkObjWorkspace.OpenFeatureClass(checkDatasetObject.Name);
                IFeatureClass relatedObjFC = relatedObjWorkspace.OpenFeatureClass(relatedDatasetObject.Name);
                //获取正向的选择集合
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "开始获取与相关要素集相关的要素", 80);
                // The negated intersect selection with a distance of -1 gives the check features
                // that meet no related feature; CheckBuffer is not applied here.
                ISelectionSet disjointResultSelectionSet =
                FeatureClassExt.GetNegationSelectionSetByFeatureRelationForBigData(relatedObjFC, relatedDatasetObject.Wherecause,
                checkObjFC, checkDatasetObject.Wherecause, esriLayerSelectionMethod.esriLayerSelectionMethodIntersect, -1);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Common, "已成功获取相关要素", 90);


                //提取选择集要素结果
                IEnumIDs disjointIDS = disjointResultSelectionSet.IDs;
                disjointIDS.Reset();
                // The IDs are copied into a plain list so the selection set can be released before
                // the errors are scanned.
                for (int iFID = disjointIDS.Next(); iFID != -1; iFID = disjointIDS.Next())
                {
                    disjointFIDList.Add(iFID);
                }

                //释放要素类
                if (checkObjFC != null)
                    ComReleaser.ReleaseCOMObject(checkObjFC);
                if (relatedObjFC != null)
                    ComReleaser.ReleaseCOMObject(relatedObjFC);
                if (checkObjWorkspace != null)
                    ComReleaser.ReleaseCOMObject(checkObjWorkspace);
                if (relatedObjWorkspace != null)
                    ComReleaser.ReleaseCOMObject(relatedObjWorkspace);
                if (disjointResultSelectionSet != null)
                    ComReleaser.ReleaseCOMObject(disjointResultSelectionSet);
            }
            catch (Exception ex)
            {
                // Any failure is logged as a warning and the IDs collected so far are returned, so
                // errors on features not yet listed are reported as usual.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Warning, string.Format("线线关系检查时结果过滤失败,原因为：{0}", ex.Message), 88);
            }
            return disjointFIDList;
        }

        /// <summary>
        /// Decides whether a topology error is dropped: true means skip it. The minimum-measure
        /// test runs first, and only errors that pass it are checked against FilterObject.
        /// </summary>
        protected virtual bool FilterResult(IWorkspace filterWorkspace, IGeometry filterGeometry)
        {
            bool blFilter = false;
            //过滤长度(面积)小于一定值的结果
            double shapeValue = ResultFilter.CalGeometryValue(filterGeometry);
            // Example: with MinAreaOrLength at 2.0, an error of length 1.5 is dropped without
            // querying the filter layer, while one of length 3.0 goes on to the filter test.
            if (shapeValue < MinAreaOrLength)
            {
                blFilter = true;
                return blFilter;
            }
            string strMessage;
            // The filter layer decides the rest. A message from ResultFilter is only logged, and
            // its boolean is still returned.
            blFilter = ResultFilter.ResultFilterByGeometry(FilterObject, filterWorkspace, filterGeometry, out strMessage);
            if (!string.IsNullOrEmpty(strMessage))
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Run, enumMessageType.Warning, string.Format("线线关系检查时结果过滤失败,原因为：{0}", strMessage), 88);
            return blFilter;
        }
    }
}
