/*
 * Checks whether point and polyline features from two feature classes stand in the chosen spatial
 * relation, and writes a record for each feature that does not. Execute parses each rule, sets the
 * current rule and data source, and calls PointLineRelationCheckFunc, which opens the workspaces
 * and pairs every check dataset with every related dataset. Each pair goes to the disjoint check,
 * to the plain overlap check or, when point–node correspondence is on, to the node check. The node
 * check copies the polyline nodes into an in-memory point class whose OIDs map back to their
 * lines. All checks add to the shared RecordCollection, which Execute writes out and clears once
 * per rule, and they pass error selections through the optional filter object first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DRAMELIO.Check;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Check.FeatureRelation;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ADF;

using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Vector.PointLineRelation
{
    /// <summary>
    /// Operator registered with the check framework. Its public properties are the rule parameters,
    /// filled by ParseRuleParameter before each run, and the check steps below read them directly
    /// instead of taking them as arguments.
    /// </summary>
    [OperatorAttribute("开发者甲", "点线关系检查", "7f0b25a4-327f-462e-bc6e-8375b8e6effd", "F01", "检查点线要素空间关系的合理性", Category = "要素关系")]
    [Version("开发者甲", "20201229", "新增检查点线要素空间关系的合理性功能")]
    [Version("开发者甲", "20210202", "修改点线重叠检查漏报功能，完善错误记录输出，完善参数面板描述")]
    [Version("开发者甲", "20210421", "优化代码结构")]
    [Version("开发者乙","20220411","修改问题：检查对象为空时，日志输出正常结束信息，检查意见为：输出要素对象为0")]
    [Version("开发者乙","20220414","修改问题：点与线节点范围选'内部节点'，但检查数据没有内部节点时，算子无法继续运行")]
    [Version("开发者乙","20220421","修改：点线重叠且节点对应，检查数据为空或相关数据为空时，输出检查结果“未找到相关要素”")]
    [Version("开发者甲","20220521","添加根据长度过滤结果功能")]
    public class PointLineRelationOp : CheckOperator
    {
        #region 参数定义

        /// <summary>
        /// Each entry in DatasetObjects supplies a feature class name and a where clause. Every
        /// check dataset is paired with every related dataset, so two check entries and three
        /// related entries give six checked pairs.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "点线关系检查参数", "待检查的要素类名称和要素过滤条件", enumParameterType.GeoObjectValue, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.esriDTFeatureClass)]
        public GeoObjectValue CheckObject
        {
            get;
            set;
        }

        /// <summary>
        /// Related feature classes are opened by name from the workspace returned by
        /// GetRelatedObjectWorkspace, which is opened from the current data source's full path.
        /// </summary>
        [Parameter("相关对象", typeof(GeoObjectValue), "点线关系检查参数", "相关要素类名称和要素过滤条件", enumParameterType.GeoObjectValue, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.esriDTFeatureClass)]
        public GeoObjectValue RelatedObject
        {
            get;
            set;
        }

        /// <summary>
        /// Only Disjoint and Overlap are acted on. Any other value makes PointLineRelationCheckFunc
        /// return false as soon as it reaches a dataset pair where both sides have features.
        /// </summary>
        [Parameter("空间关系", typeof(enumPointLineRelation), "点线关系检查参数", "要素的空间关系，符合“检查要素+空间关系+相关要素”判断条件的为合理要素，否则将会报错", enumParameterType.Value, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(null)]
        public enumPointLineRelation SpatialRelation
        {
            get;
            set;
        }

        /// <summary>
        /// Passed unchanged to the selection and result-writing helpers. In the node correspondence
        /// check, a value of exactly -1 is replaced by twice the check class's XY tolerance when
        /// the two classes differ in tolerance or resolution. That replacement is written back to
        /// this property, so later dataset pairs in the same run see it.
        /// </summary>
        [Parameter("检查缓冲值", typeof(double), "点线关系检查参数", "将检查要素按照此值进行缓冲。缺省值为-1.0，表示按照拓扑容忍精度检查", enumParameterType.Value, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(-1.0)]
        public double CheckBuffer
        {
            get;
            set;
        }

        /// <summary>
        /// Read only under the Overlap relation. False runs the point-on-line test against the
        /// related class, and true runs the node correspondence check instead. The two branches in
        /// PointLineOverlapCheck exclude each other.
        /// </summary>
        [Parameter("点与线节点是否对应", typeof(bool), "点与线节点对应参数", "确认每个点要素是否必须对应线要素的节点", enumParameterType.Value, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [ParameterDefaultValue(false)]
        public bool PointCorresponding
        {
            get;
            set;
        }

        /// <summary>
        /// Chooses which vertices of each path are collected as nodes. AllNodes takes every vertex,
        /// VertexNodes takes only the interior ones, and EndNodes takes the first and last. The
        /// same value also picks the hit part in IsPointOnLine.
        /// </summary>
        [Parameter("节点范围", typeof(enumLineNodeType), "点与线节点对应参数", "节点范围", enumParameterType.Value, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue(enumLineNodeType.VertexNodes)]
        [ParameterEnable(false, "PointCorresponding", true)]
        public enumLineNodeType LineNodeType
        {
            get;
            set;
        }

        /// <summary>
        /// Fully checks both directions. BeIncluded reports check features with no counterpart
        /// (points with no node, or nodes of check lines with no point), and Contain reports the
        /// related ones. The two are swapped when the check class is the polyline side.
        /// </summary>
        [Parameter("点与节点对应关系", typeof(enumPointLineCorrespondenceType), "点与线节点对应参数", "点与节点对应关系", enumParameterType.Value, CategoryDisplayOrder = 2, DisplayOrder = 3)]
        [ParameterDefaultValue(enumPointLineCorrespondenceType.BeIncludedCorrespondence)]
        [ParameterEnable(false, "PointCorresponding", true)]
        public enumPointLineCorrespondenceType PointLineCorrespondenceType
        {
            get;
            set;
        }

        /// <summary>
        /// Handed to ResultFilter together with FilterBuffer. Each error selection, on the check
        /// class or on the in-memory node class, passes through it before any record is written.
        /// </summary>
        [Parameter("过滤对象", typeof(GeoObjectValue), "结果过滤参数", "过滤检查结果的要素集", enumParameterType.GeoObjectValue, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.esriDTAny)]
        public GeoObjectValue FilterObject
        {
            get;
            set;
        }

        [Parameter("过滤缓冲值", typeof(double), "结果过滤参数", "检查要素与过滤要素的距离小于此值时，将会被过滤掉。缺省值为-1.0，表示按照拓扑容忍精度检查", enumParameterType.Value, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        [ParameterDefaultValue(-1.0)]
        public double FilterBuffer
        {
            get;
            set;
        }

        /// <summary>
        /// Passed to the result writers and to MaxOutputResult as the count above which errors are
        /// no longer listed one by one.
        /// </summary>
        [Parameter("结果限制条数", typeof(int), "结果输出限制参数", "当错误个数大于该值时，不再一一输出，会提示数据中存在系统性错误", enumParameterType.Value, CategoryDisplayOrder = 4, DisplayOrder = 2)]
        [ParameterDefaultValue(500)]
        public int MaxAllowResultNum
        {
            get;
            set;
        }

        /// <summary>
        /// Passed to ResultWrite in the disjoint check, the plain overlap check and the check-side
        /// node correspondence branch. The loop that reports unmatched line nodes does not use it.
        /// </summary>
        [Parameter("长度过滤", typeof(double), "结果输出限制参数", "当长度小于该值时，不再输出相关要素。仅当检查要素为线要素时有效", enumParameterType.Value, CategoryDisplayOrder = 4, DisplayOrder = 1)]
        [ParameterDefaultValue(-1.0)]
        public double MinAreaOrLength
        {
            get;
            set;
        }

        #endregion 参数定义

        #region 算子主要执行过程
        /// <summary>
        /// 检查规则合法性
        /// </summary>
        /// <param name="checkRule"></param>		
        /// <param name="checkDataSourceCollection"></param>
        /// <returns></returns>		
        /// <remarks>		
        /// （主线程调用，需要快速返回）		
        /// </remarks>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            // Only parses the parameters and opens no data, which keeps the call short on the
            // calling thread. The parse error text is returned through error_msg.
            if (this.ParseRuleParameter(checkRule, out error_msg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 循环处理检查数据中的要素，进行单要素检查
        /// </summary>
        /// <param name="checkDataSource">检查对象对应的数据源</param>
        /// <param name="checkDataSources">参数面板中可用的数据源，数据源类型多种多样</param>
        /// <param name="ruleCollection">检查规则集合</param>		
        /// <returns></returns>		
        /// <remarks>		
        /// （非主线程调用，耗时操作，长时间没有返回会出现线程假死）	
        /// 点线要素空间关系检查：循环检查规则集合中的规则
        /// </remarks>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, DRAMELIO.Check.ICheckRuleCollection ruleCollection)
        {
            // Each rule is handled on its own: its parameters are parsed again, and its records
            // are written and cleared before the next rule starts.
            foreach (ICheckRule currentCheckRule in ruleCollection)
            {
                bool result = true;
                string error_msg;
                if (this.ParseRuleParameter(currentCheckRule, out error_msg))
                {
                    // Every helper below reads these two properties for logging and for creating
                    // records, so they must be set before PointLineRelationCheckFunc runs.
                    this.CurrentCheckRule = currentCheckRule;
                    this.CurrentCheckDataSource = checkDataSource;

                    // Clearing here keeps records left by an earlier rule from being written again
                    // under this one.
                    this.RecordCollection.Clear();

                    result = PointLineRelationCheckFunc();
                }
                else
                {
                    // A rule whose parameters fail to parse is logged as ignored and skipped, and
                    // no record is written for it.
                    this.Log(CurrentCheckDataSource, currentCheckRule, enumOperatorState.Ignored, enumMessageType.Error, error_msg, 100);
                    continue;
                }

                if (result)
                {
                    // A successful run with no records still writes one rule-level record, so the
                    // output shows that the rule was applied and found nothing.
                    if (this.RecordCollection.RecordCount == 0)
                    {
                        string errormessage = "点线关系检查未发现错误";
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Rule, enumFaultType.Normal, errormessage, 0);
                        RecordCollection.Add(checkRecord);
                    }
                    this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();
                    this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.End, enumMessageType.Normal, "点线关系检查结束", 100);
                }
                else
                {
                    // On failure the abnormal-end note is added only when nothing was recorded.
                    // Records gathered before the failure are written as they are, without that
                    // note.
                    if (this.RecordCollection.RecordCount == 0)
                    {
                        string errormessage = "异常结束，请参考日志获取异常信息";
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Rule, enumFaultType.Normal, errormessage, 1);
                        RecordCollection.Add(checkRecord);
                    }
                    this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();
                }
            }
        }
        #endregion

        #region 检查方法
        /// <summary>
        /// 执行点线要素空间关系检查
        /// </summary>		
        /// <returns></returns>
        /// <remarks>		
        /// 点线要素空间关系检查算法类
        /// </remarks>
        protected virtual bool PointLineRelationCheckFunc()
        {
            // The outer releaser frees the workspaces registered below when the method leaves the
            // using block, on both the success and the failure paths.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IWorkspace checkObjectWorkspace = null;
                IWorkspace relatedObjectWorkspace = null;
                IWorkspace filterObjectWorkspace = null;

                // 获取检查数据工作空间
                if (!this.GetCheckObjectWorkspace(out checkObjectWorkspace))
                {
                    // The getter has already logged the cause, so returning false is enough for
                    // Execute to add its abnormal-end record.
                    return false;
                }

                // 获取相关数据工作空间
                if (!this.GetRelatedObjectWorkspace(out relatedObjectWorkspace))
                {
                    return false;
                }

                // 获取过滤数据工作空间
                if (!this.GetFilterObjectWorkspace(out filterObjectWorkspace))
                {
                    return false;
                }

                // The same releaser covers all three workspaces, so none of them may be used after
                // this method returns.
                comReleaser.ManageLifetime(checkObjectWorkspace);
                comReleaser.ManageLifetime(relatedObjectWorkspace);
                comReleaser.ManageLifetime(filterObjectWorkspace);

                this.Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, "，检查数据读取完成，开始检查点线要素间的空间关系是否合理", 5);
                try
                {
                    // 循环检查对象数据集
                    //
                    // DatasetObjectValue对象	检查对象数据集
                    //		公开属性：Name			检查对象数据集名称
                    //              公开属性：Wherecause		检查对象数据集查询条件
                    //
                    foreach (GeoObjectValue.DatasetObjectValue checkObjectDataset in this.CheckObject.DatasetObjects)
                    {
                        using (ComReleaser comReleaserForCheckObject = new ComReleaser())
                        {
                            // The check feature class is registered with a per-dataset releaser,
                            // so it is opened again for each check dataset and freed at the end of
                            // that iteration.
                            IFeatureClass checkObjectFeatureclass = checkObjectWorkspace.OpenFeatureClass(checkObjectDataset.Name);

                            comReleaserForCheckObject.ManageLifetime(checkObjectFeatureclass);

                            // The feature count under the dataset's where clause decides whether
                            // the pairing below is needed at all.
                            int checkObjectFeatureCount = checkObjectFeatureclass.FeatureCountByQueryFilter(checkObjectDataset.Wherecause);

                            if (checkObjectFeatureCount == 0)
                            {
                                // With an empty check set under Overlap, correspondence on, and
                                // type Fully or Contain, every related feature lacks a
                                // counterpart, so each one is reported with its own shape. Under
                                // any other settings a single rule-level note records that the
                                // check set was empty. In both cases the check dataset is then
                                // skipped.
                                if (SpatialRelation == enumPointLineRelation.Overlap && PointCorresponding && (PointLineCorrespondenceType == enumPointLineCorrespondenceType.FullyCorrespondence || PointLineCorrespondenceType == enumPointLineCorrespondenceType.ContainCorrespondence))
                                {
                                    foreach (GeoObjectValue.DatasetObjectValue relatedObjectDataset in this.RelatedObject.DatasetObjects)
                                    {
                                        using (ComReleaser comReleaserForRelatedObject = new ComReleaser())
                                        {
                                            IFeatureClass relatedObjectFeatureclass = relatedObjectWorkspace.OpenFeatureClass(relatedObjectDataset.Name);

                                            comReleaserForRelatedObject.ManageLifetime(relatedObjectFeatureclass);

                                            IQueryFilter queryFilter = new QueryFilterClass();
                                            queryFilter.WhereClause = relatedObjectDataset.Wherecause;

                                            comReleaserForRelatedObject.ManageLifetime(queryFilter);

                                            foreach (IFeature relatedFeature in relatedObjectFeatureclass.QueryFeature(queryFilter, true))
                                            {
                                                string errormessage = "相关对象" + relatedObjectFeatureclass.GetName() + "中ID为" + relatedFeature.OID.ToString() + "的要素未在检查对象" + checkObjectFeatureclass.GetName() + "中找到相关要素";
                                                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Feature, enumFaultType.Normal, errormessage, 1, relatedFeature.Shape);
                                                RecordCollection.Add(checkRecord);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    string errormessage = "检查未发现错误，但检查对象" + checkObjectFeatureclass.GetName() + "中满足查询条件" + checkObjectDataset.Wherecause + "的要素数量为零";
                                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Rule, enumFaultType.Normal, errormessage, 1);
                                    RecordCollection.Add(checkRecord);
                                }
                                // Skips all related datasets for this empty check dataset and
                                // moves on to the next check dataset.
                                continue;
                            }

                            // 循环相关数据
                            //
                            // DatasetObjectValue对象	相关数据集
                            //		公开属性：Name			相关数据集名称
                            //              公开属性：Wherecause		相关数据集查询条件
                            //
                            foreach (GeoObjectValue.DatasetObjectValue relatedObjectDataset in this.RelatedObject.DatasetObjects)
                            {
                                using (ComReleaser comReleaserForRelatedObject = new ComReleaser())
                                {
                                    IFeatureClass relatedObjectFeatureclass = relatedObjectWorkspace.OpenFeatureClass(relatedObjectDataset.Name);

                                    comReleaserForRelatedObject.ManageLifetime(relatedObjectFeatureclass);

                                    // The related side is counted per pair, so an empty related
                                    // dataset skips only this pair and not the check dataset.
                                    int relatedObjectFeatureCount = relatedObjectFeatureclass.FeatureCountByQueryFilter(relatedObjectDataset.Wherecause);

                                    if (relatedObjectFeatureCount == 0)
                                    {
                                        // With an empty related set under Overlap, correspondence
                                        // on, and type Fully or BeIncluded, every check feature
                                        // lacks a counterpart and is reported. Otherwise a
                                        // rule-level note records that the related set was empty.
                                        if (SpatialRelation == enumPointLineRelation.Overlap && PointCorresponding && (PointLineCorrespondenceType == enumPointLineCorrespondenceType.FullyCorrespondence || PointLineCorrespondenceType == enumPointLineCorrespondenceType.BeIncludedCorrespondence))
                                        {
                                            IQueryFilter queryFilter = new QueryFilterClass();
                                            queryFilter.WhereClause = checkObjectDataset.Wherecause;

                                            foreach (IFeature checkObjectFeature in checkObjectFeatureclass.QueryFeature(queryFilter, true))
                                            {
                                                string errormessage = "检查对象" + checkObjectFeatureclass.GetName() + "中ID为" + checkObjectFeature.OID.ToString() + "的要素未在相关对象" + relatedObjectFeatureclass.GetName() + "中找到相关要素";
                                                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Feature, enumFaultType.Normal, errormessage, 1, checkObjectFeature.Shape);
                                                RecordCollection.Add(checkRecord);
                                            }
                                        }
                                        else
                                        {
                                            string errormessage = "检查未发现错误，但相关对象" + relatedObjectFeatureclass.GetName() + "中满足查询条件" + relatedObjectDataset.Wherecause + "的要素数量为零";
                                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Rule, enumFaultType.Normal, errormessage, 1);
                                            RecordCollection.Add(checkRecord);
                                        }
                                        continue;
                                    }

                                    // Both helpers add their records to RecordCollection and
                                    // return nothing, so a failure inside them shows up only as an
                                    // exception caught below.
                                    if (SpatialRelation == enumPointLineRelation.Disjoint)
                                    {
                                        PointLineDisjointCheck(checkObjectFeatureclass, checkObjectDataset.Wherecause, relatedObjectFeatureclass, relatedObjectDataset.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (SpatialRelation == enumPointLineRelation.Overlap)
                                    {
                                        PointLineOverlapCheck(checkObjectFeatureclass, checkObjectDataset.Wherecause, relatedObjectFeatureclass, relatedObjectDataset.Wherecause, filterObjectWorkspace);
                                    }
                                    else
                                    {
                                        // For any other relation the method returns false. Records
                                        // already added for earlier pairs stay in
                                        // RecordCollection, and Execute writes them without the
                                        // abnormal-end note because the collection is not empty.
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception anywhere in the loops, including inside the check helpers, ends
                    // the whole check for this rule. Records gathered before it remain and are
                    // written by Execute.
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, string.Format("循环检查点线关系是否合理失败,原因为：{0}", ex.Message), 10);
                    return false;
                }

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, "检查结束准备返回检查记录", 95);
                return true;
            }
        }

        /// <summary>
        /// 检查数据合法性
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckDataValidity()
        {
            DRAMELIO.Check.GeoObjectValue checkGeoObject;

            // Collects any records produced by the prior check so they can be moved into
            // RecordCollection in one step.
            CheckRecordCollection checkRecords = new CheckRecordCollection();

            // 目标层参数合法性检查
            if (!PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref checkRecords, out checkGeoObject, true))
            {
                // On failure the validation records are kept and the run is logged as finished at
                // full progress.
                this.RecordCollection.Add(checkRecords);
                this.Log(enumOperatorState.End, enumMessageType.Normal, "检查结束", 100);
                return false;
            }
            // On success the value returned by the prior check replaces CheckObject, so later
            // steps use the checked value.
            CheckObject = checkGeoObject;

            return true;
        }

        protected virtual bool CheckDataWhereClauseValidity(IFeatureClass featureClass, string strWhereClause)
        {
            // A zero count adds a rule-level note and returns false. A nonzero count adds nothing
            // and returns true.
            int checkFeatureCount = featureClass.FeatureCountByQueryFilter(strWhereClause);
            if (checkFeatureCount == 0)
            {
                string errormessage = "要素关系检查未发现错误，但图层" + featureClass.GetName() + "中满足查询条件" + strWhereClause + "的要素数量为零";
                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Rule, enumFaultType.Normal, errormessage, 1);
                RecordCollection.Add(checkRecord);
                return false;
            }
            return true;
        }

        protected virtual void PointLineDisjointCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, "开始获取与相关要素集空间相交的要素", 10);
                // The returned set is used below as a selection on the check class. It holds check
                // features that intersect a related feature within CheckBuffer, which are the
                // errors when the relation is Disjoint.
                ISelectionSet hitSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationForBigData(relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodNewSet, CheckBuffer);
                comReleaser.ManageLifetime(hitSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, "开始利用结果过滤条件对结果进行过滤", 60);
                // The filter works on the check class, so the filter object can remove hits near
                // its own features before output.
                ISelectionSet errorSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, hitSelectionSet);
                comReleaser.ManageLifetime(errorSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, "开始循环输出检查结果", 80);
                // Unlike the overlap writers, this one also receives the related class, its where
                // clause, the intersects relation and CheckBuffer for each record.
                CheckRecordCollection checkRecordCollection = ResultWrite.WriteErrorResultWithRelatedInfoAndBuffer(checkObjectFeatureClass, errorSelectionSet, relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects, CheckBuffer, CurrentCheckDataSource, CurrentCheckRule,MaxAllowResultNum,MinAreaOrLength);
                RecordCollection.Add(checkRecordCollection);
            }
        }

        /// <summary>
        /// 点线重叠检查
        /// </summary>
        /// <param name="checkObjectFeatureclass">检查对象</param>
        /// <param name="checkObjectWhereCause">检查对象查询条件</param>
        /// <param name="relatedObjectFeatureclass">相关对象</param>
        /// <param name="relatedObjectWhereCause">相关对象查询条件</param>
        protected virtual void PointLineOverlapCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            // Plain overlap: each check feature must lie on or near some related feature, with
            // CheckBuffer as the distance used by the negation selection below.
            if (!PointCorresponding)
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, "开始获取在线上的点", 10);
                    // The negation selection is treated as check features with no related feature
                    // within CheckBuffer. Its result goes to the filter and the writer together
                    // with the check class.
                    ISelectionSet errorSelectionSet = relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelation(relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodNewSet, CheckBuffer);
                    comReleaser.ManageLifetime(errorSelectionSet);

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, "开始利用结果过滤条件对结果进行过滤", 60);
                    ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, errorSelectionSet);
                    comReleaser.ManageLifetime(filterSelectionSet);

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, "开始循环输出检查结果", 80);
                    // Only the tail of the message is built here. WriteErrorResult receives it
                    // together with the check class and the selection for each feature it writes.
                    string errormessage = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                    CheckRecordCollection checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, errormessage, CurrentCheckDataSource, CurrentCheckRule,MaxAllowResultNum,MinAreaOrLength);
                    RecordCollection.Add(checkRecordCollection);
                }
            }

            if (PointCorresponding)
            {
                // A check class of any type other than polyline is treated as the point side and
                // passed to the node check in its given order.
                if (checkObjectFeatureClass.ShapeType != esriGeometryType.esriGeometryPolyline)
                {
                    PointLineOverlapCheckForVertexCorrespondence(checkObjectFeatureClass, checkObjectWhereCause, relatedObjectFeatureClass, relatedObjectWhereCause, this.PointLineCorrespondenceType, filterWorkspace);
                }
                else
                {
                    // Swapping roles turns "points contain nodes" into "nodes contain points".
                    // Contain and BeIncluded are therefore exchanged so each keeps its meaning
                    // relative to the check side. Fully is symmetric and stays as it is.
                    enumPointLineCorrespondenceType currentCorrespondenceType = this.PointLineCorrespondenceType;
                    if (this.PointLineCorrespondenceType == enumPointLineCorrespondenceType.BeIncludedCorrespondence)
                    {
                        currentCorrespondenceType = enumPointLineCorrespondenceType.ContainCorrespondence;
                    }
                    else if (this.PointLineCorrespondenceType == enumPointLineCorrespondenceType.ContainCorrespondence)
                    {
                        currentCorrespondenceType = enumPointLineCorrespondenceType.BeIncludedCorrespondence;
                    }
                    else if (this.PointLineCorrespondenceType == enumPointLineCorrespondenceType.FullyCorrespondence)
                    {
                        currentCorrespondenceType = enumPointLineCorrespondenceType.FullyCorrespondence;
                    }
                    // The arguments are swapped so that the polyline class is always the related
                    // side whose nodes are extracted, and the point class is always the side
                    // checked against those nodes.
                    PointLineOverlapCheckForVertexCorrespondence(relatedObjectFeatureClass, relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, currentCorrespondenceType, filterWorkspace);
                }
            }
        }

        /// <summary>
        /// 点线要素节点对应关系重叠检查
        /// </summary>
        /// <param name="checkObjectFeatureclass">检查对象</param>
        /// <param name="checkObjectWhereCause">检查对象查询条件</param>
        /// <param name="relatedObjectFeatureclass">相关对象</param>
        /// <param name="relatedObjectWhereCause">相关对象查询条件</param>
        /// <param name="correspondenceType">点线对应关系类型</param>
        protected virtual void PointLineOverlapCheckForVertexCorrespondence(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, enumPointLineCorrespondenceType currentPointLineCorrespondenceType, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // Only the default -1 triggers this. For example, if both classes have tolerance
                // 0.001 but different resolutions, CheckBuffer becomes 0.002. If tolerance and
                // resolution are equal on both sides, -1 is passed on to the helpers unchanged.
                if (CheckBuffer == -1)
                {
                    ISpatialReferenceTolerance checkTolerance = (checkObjectFeatureClass as IGeoDataset).SpatialReference as ISpatialReferenceTolerance;
                    ISpatialReferenceTolerance relatedTolerance = (relatedObjectFeatureClass as IGeoDataset).SpatialReference as ISpatialReferenceTolerance;
                    ISpatialReferenceResolution checkResolution = (checkObjectFeatureClass as IGeoDataset).SpatialReference as ISpatialReferenceResolution;
                    ISpatialReferenceResolution relatedResolution = (relatedObjectFeatureClass as IGeoDataset).SpatialReference as ISpatialReferenceResolution;
                    comReleaser.ManageLifetime(checkTolerance);
                    comReleaser.ManageLifetime(relatedTolerance);
                    comReleaser.ManageLifetime(checkResolution);
                    comReleaser.ManageLifetime(relatedResolution);

                    // get_XYResolution(true) returns the resolution in the spatial reference's
                    // standard units, so the two classes are compared in the same terms.
                    if (checkTolerance.XYTolerance != relatedTolerance.XYTolerance || checkResolution.get_XYResolution(true) != relatedResolution.get_XYResolution(true))
                    {
                        CheckBuffer = checkTolerance.XYTolerance * 2.0;
                    }
                }
                
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, "开始获取符合要求的检查数据", 10);
                // Only lines matching the related where clause are selected, so nodes of
                // filtered-out lines never take part in either direction of the check.
                ISelectionSet VertexSelectionSet = relatedObjectFeatureClass.GetSelectionSet(relatedObjectWhereCause);
                comReleaser.ManageLifetime(VertexSelectionSet);

                // The dictionary is keyed by line OID, and each value holds the nodes chosen by
                // LineNodeType for that line.
                Dictionary<int, IPointCollection> pointCollectionDictionary = GetVertexFromSelectionSet(relatedObjectFeatureClass, VertexSelectionSet);
                comReleaser.ManageLifetime(pointCollectionDictionary);

                // When no line yields a node, for example every line has just two vertices under
                // VertexNodes, the method returns without adding any record in either direction.
                if (pointCollectionDictionary.Count == 0)
                {
                    return;
                }

                Dictionary<object, int> pointOIDLineOID = new Dictionary<object, int>();
                comReleaser.ManageLifetime(pointOIDLineOID);

                // One in-memory point is created per collected node. pointOIDLineOID maps each new
                // point OID to the OID of the line it came from, and later lookups depend on that
                // map.
                IFeatureClass fc = CreateFeatureClassFromPointCollection(pointCollectionDictionary, (relatedObjectFeatureClass as IGeoDataset).SpatialReference, out pointOIDLineOID);
                comReleaser.ManageLifetime(fc);

                // The nodes now live in fc, so the per-line collections are no longer needed.
                if (pointCollectionDictionary != null)
                    pointCollectionDictionary.Clear();

                // BeIncluded and Fully: check features with no node within CheckBuffer are errors.
                if (currentPointLineCorrespondenceType == enumPointLineCorrespondenceType.FullyCorrespondence || currentPointLineCorrespondenceType == enumPointLineCorrespondenceType.BeIncludedCorrespondence)
                {
                    ISelectionSet errorSelectionSet = fc.GetNegationSelectionSetByFeatureRelation(string.Empty, checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodNewSet, CheckBuffer);
                    comReleaser.ManageLifetime(errorSelectionSet);

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, "开始利用结果过滤条件对结果进行过滤", 80);
                    ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, errorSelectionSet);
                    comReleaser.ManageLifetime(filterSelectionSet);

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, "开始循环输出检查结果", 85);
                    string errormessage = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素节点";
                    CheckRecordCollection result1 = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSet, relatedObjectFeatureClass, errormessage, CurrentCheckDataSource, CurrentCheckRule,MaxAllowResultNum,MinAreaOrLength);
                    RecordCollection.Add(result1);
                }

                // Contain and Fully: nodes with no check feature within CheckBuffer are errors.
                // The selection and filter here work on fc, not on the check class.
                if (currentPointLineCorrespondenceType == enumPointLineCorrespondenceType.FullyCorrespondence || currentPointLineCorrespondenceType == enumPointLineCorrespondenceType.ContainCorrespondence)
                {
                    // The call order is reversed so that the selection comes back on fc. Its IDs
                    // are in-memory point OIDs, not check or line OIDs, which is why the loop
                    // below translates them through pointOIDLineOID.
                    ISelectionSet errorSelectionSet = checkObjectFeatureClass.GetNegationSelectionSetByFeatureRelation(checkObjectWhereCause, fc, string.Empty, esriLayerSelectionMethod.esriLayerSelectionMethodNewSet, CheckBuffer);
                    comReleaser.ManageLifetime(errorSelectionSet);

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, "开始利用结果过滤条件对结果进行过滤", 80);
                    ISelectionSet filterSelectionSet = GetFilterSelectionSet(filterWorkspace, fc, errorSelectionSet);
                    comReleaser.ManageLifetime(filterSelectionSet);

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, "开始循环输出检查结果", 85);

                    // MaxOutputResult is asked after each record whether the limit has been
                    // reached, using MaxAllowResultNum and the total count of the filtered set.
                    MaxOutputResult maxOutputResult = new MaxOutputResult();
                    comReleaser.ManageLifetime(maxOutputResult);

                    //设置每个记录的信息
                    IEnumIDs enumIDs = filterSelectionSet.IDs;
                    enumIDs.Reset();
                    comReleaser.ManageLifetime(enumIDs);

                    // Each unmatched node is recorded as a Systematic fault with the node point as
                    // its shape and the source line's OID in the text. When MaxOutputResult
                    // returns a record, that record is added and the loop stops, so later nodes
                    // are not listed.
                    int OID = -1;
                    while ((OID = enumIDs.Next()) != -1)
                    {
                        string errormessage2 = "图层" + relatedObjectFeatureClass.GetName() + "中ID为" + pointOIDLineOID[OID].ToString() + "要素的一个节点未在图层" + checkObjectFeatureClass.GetName() + "中找到相关要素";
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Feature, enumFaultType.Systematic, errormessage2, 1, fc.GetFeature(OID).Shape);
                        RecordCollection.Add(checkRecord);

                        CheckRecord result5 = maxOutputResult.OutputSystematicErrorResult(CurrentCheckDataSource, CurrentCheckRule, checkObjectFeatureClass.GetName(), relatedObjectFeatureClass.GetName(), MaxAllowResultNum, filterSelectionSet.Count);
                        if (result5 != null)
                        {
                            RecordCollection.Add(result5);
                            break;
                        }
                    }
                }
                // Releases the map's contents once all lookups are done. The in-memory class
                // itself is released with the releaser.
                if (pointOIDLineOID != null)
                    pointOIDLineOID.Clear();
            }
            // Forces a collection after the releaser has disposed, so wrappers for the in-memory
            // class and the selections can be finalized before the next pair.
            System.GC.Collect();
        }

        /// <summary>
        /// 通过IPointCollection构造内存下的图层
        /// </summary>
        /// <param name="pointCollectionDictionary"></param>
        /// <param name="spatialReference"></param>
        /// <returns></returns>
        protected virtual IFeatureLayer CreateFeatureLayerFromPointCollection(Dictionary<int, IPointCollection> pointCollectionDictionary, ISpatialReference spatialReference, out Dictionary<object, int> pointOIDLineOID)
        {
            // Builds the same in-memory point class and OID map as
            // CreateFeatureClassFromPointCollection, but returns it wrapped in a new FeatureLayer.
            pointOIDLineOID = new Dictionary<object, int>();
            IFeatureClass fc = FeatureClassUtil.CreateInMemeoryFeatureClass("InMemeoryFeatureClass", spatialReference, esriGeometryType.esriGeometryPoint, null, false, false);
            IFeatureBuffer fbuf = fc.CreateFeatureBuffer();
            IFeatureCursor insCur = fc.Insert(true);

            foreach (KeyValuePair<int, IPointCollection> item in pointCollectionDictionary)
            {
                for (int j = 0; j < item.Value.PointCount; j++)
                {
                    IPoint pt = item.Value.get_Point(j);
                    fbuf.Shape = pt;
                    // InsertFeature returns the new OID as an object. A node shared by two lines
                    // is inserted twice, once per line, and each copy maps to its own line.
                    object OID = insCur.InsertFeature(fbuf);
                    pointOIDLineOID.Add(OID, item.Key);
                }
            }
            // The cursor was opened with buffering, so Flush writes the buffered rows before the
            // layer is built.
            insCur.Flush();

            IFeatureLayer fLayer = new FeatureLayerClass();
            fLayer.FeatureClass = fc;
            return fLayer;
        }

        /// <summary>
        /// 通过IPointCollection构造内存下的图层
        /// </summary>
        /// <param name="pointCollectionDictionary"></param>
        /// <param name="spatialReference"></param>
        /// <returns></returns>
        protected virtual IFeatureClass CreateFeatureClassFromPointCollection(Dictionary<int, IPointCollection> pointCollectionDictionary, ISpatialReference spatialReference, out Dictionary<object, int> pointOIDLineOID)
        {
            // The releaser frees only the buffer and the cursor. fc is not registered with it, so
            // the returned class stays usable by the caller.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                pointOIDLineOID = new Dictionary<object, int>();
                IFeatureClass fc = FeatureClassUtil.CreateInMemeoryFeatureClass("InMemeoryFeatureClass", spatialReference, esriGeometryType.esriGeometryPoint, null, false, false);
                IFeatureBuffer fbuf = fc.CreateFeatureBuffer();
                comReleaser.ManageLifetime(fbuf);

                // Insert(true) buffers inserted rows, which is why Flush is needed before fc is
                // read.
                IFeatureCursor insCur = fc.Insert(true);
                comReleaser.ManageLifetime(insCur);
                foreach (KeyValuePair<int, IPointCollection> item in pointCollectionDictionary)
                {
                    for (int j = 0; j < item.Value.PointCount; j++)
                    {
                        IPoint pt = item.Value.get_Point(j);
                        fbuf.Shape = pt;
                        object OID = insCur.InsertFeature(fbuf);
                        // Each new point OID is unique, so Add cannot meet a duplicate key even
                        // when several lines share the same coordinates.
                        pointOIDLineOID.Add(OID, item.Key);
                    }
                }
                // Flush must come before the return, because callers run selections on fc at once
                // and buffered rows would otherwise be missing.
                insCur.Flush();

                return fc;
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 从选择集集合中获取相应节点集
        /// </summary>
        /// <param name="selectionSet"></param>
        /// <returns></returns>
        protected virtual Dictionary<int, IPointCollection> GetVertexFromSelectionSet(IFeatureClass featureClass, ISelectionSet selectionSet)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // Keyed by line OID. Lines are added in the order the selection's IDs are
                // enumerated.
                Dictionary<int, IPointCollection> pointCollectionDictionary = new Dictionary<int, IPointCollection>();
                // 1.复制选择集（添加检查）
                IEnumIDs enumIDs = selectionSet.IDs;
                enumIDs.Reset();
                comReleaser.ManageLifetime(enumIDs);

                // Next returns -1 once all IDs have been read, which ends the loop.
                int OID = -1;
                while ((OID = enumIDs.Next()) != -1)
                {
                    using (ComReleaser comReleaserForEachFeature = new ComReleaser())
                    {
                        IFeature feature = featureClass.GetFeature(OID);
                        // Lines whose node collection is empty are left out, so the dictionary can
                        // hold fewer entries than the selection.
                        IPointCollection pc = GetPointCollectionFromPolyline(feature.Shape);
                        if (pc.PointCount > 0)
                        {
                            pointCollectionDictionary.Add(OID, pc);
                        }

                        // Only the feature is released with the inner releaser. pc is a separate
                        // Multipoint built from copied points, so it stays in the dictionary.
                        comReleaserForEachFeature.ManageLifetime(feature);
                    }
                }

                return pointCollectionDictionary;
            }
        }

        /// <summary>
        /// 获取多段线中的节点
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        protected virtual IPointCollection GetPointCollectionFromPolyline(IGeometry geometry)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // The Multipoint is not registered with the releaser, so it outlives this method
                // and is returned to the caller.
                IPointCollection pointCollection = new Multipoint();

                // A polyline's parts are paths, and each path is read as a point collection below.
                IGeometryCollection geometryCollection = geometry as IGeometryCollection;
                comReleaser.ManageLifetime(geometryCollection);

                for (int i = 0; i < geometryCollection.GeometryCount; i++)
                {
                    IPath path = geometryCollection.get_Geometry(i) as IPath;
                    comReleaser.ManageLifetime(path);

                    IPointCollection linePointCollection = path as IPointCollection;
                    comReleaser.ManageLifetime(linePointCollection);

                    // AllNodes: a path with 5 vertices adds all 5, indices 0 to 4.
                    if (LineNodeType == enumLineNodeType.AllNodes)
                    {
                        for (int j = 0; j < linePointCollection.PointCount; j++)
                        {
                            pointCollection.AddPoint(linePointCollection.get_Point(j), System.Type.Missing, System.Type.Missing);
                        }
                    }
                    else if (LineNodeType == enumLineNodeType.VertexNodes)
                    {
                        // VertexNodes: a path with 5 vertices adds indices 1, 2 and 3. A path with
                        // only 2 vertices adds nothing.
                        for (int j = 1; j < linePointCollection.PointCount - 1; j++)
                        {
                            pointCollection.AddPoint(linePointCollection.get_Point(j), System.Type.Missing, System.Type.Missing);
                        }
                    }
                    else if (LineNodeType == enumLineNodeType.EndNodes)
                    {
                        // EndNodes: adds the first and last vertex. A closed path adds the same
                        // location twice. Any LineNodeType outside the three handled values adds
                        // nothing for the path.
                        pointCollection.AddPoint(linePointCollection.get_Point(0), System.Type.Missing, System.Type.Missing);
                        pointCollection.AddPoint(linePointCollection.get_Point(linePointCollection.PointCount - 1), System.Type.Missing, System.Type.Missing);
                    }
                }

                return pointCollection;
            }
        }

        /// <summary>
        /// 检查点是否位于线上
        /// </summary>
        /// <param name="point"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        protected virtual bool IsPointOnLine(IPoint point, ICurve line, double currentCheckBuffer = 0)
        {
            // A null or empty line counts as not hit, so no HitTest is attempted.
            if (line == null || line.IsEmpty)
                return false;

            // Boundary is kept as the default when LineNodeType matches none of the three handled
            // values.
            esriGeometryHitPartType hitPartType = esriGeometryHitPartType.esriGeometryPartBoundary;
            if (LineNodeType == enumLineNodeType.AllNodes)
            {
                hitPartType = esriGeometryHitPartType.esriGeometryPartBoundary;
            }
            else if (LineNodeType == enumLineNodeType.VertexNodes)
            {
                hitPartType = esriGeometryHitPartType.esriGeometryPartVertex;
            }
            else if (LineNodeType == enumLineNodeType.EndNodes)
            {
                hitPartType = esriGeometryHitPartType.esriGeometryPartEndpoint;
            }

            IPoint hitPoint = new PointClass();
            double hitDistance = 0;
            int hitPartIndex = 0;
            int hitVertexIndex = 0;
            bool rightSide = false;

            IHitTest hitTest = line as IHitTest;
            // HitTest searches within currentCheckBuffer, which defaults to 0. The hit point,
            // distance, part, vertex and side outputs are discarded, and only the boolean is
            // returned.
            bool result = hitTest.HitTest(point, currentCheckBuffer, hitPartType, hitPoint, ref hitDistance, ref hitPartIndex, ref hitVertexIndex, ref rightSide);

            if (hitTest != null)
                ComReleaser.ReleaseCOMObject(hitTest);

            return result;
        }

        /// <summary>
        /// 获取过滤后的选择集合
        /// </summary>
        /// <param name="filterWorkspace"></param>
        /// <param name="checkFeatureClass"></param>
        /// <param name="checkSelectionSet"></param>
        /// <returns></returns>
        protected virtual ISelectionSet GetFilterSelectionSet(IWorkspace filterWorkspace, IFeatureClass checkFeatureClass, ISelectionSet checkSelectionSet)
        {
            string errorMessage = string.Empty;
            // Delegates to ResultFilter with FilterObject and FilterBuffer. An error message is
            // only logged as a warning, and the returned set is passed back so the check goes on.
            ISelectionSet result = DRAMELIO.Check.FeatureRelation.ResultFilter.FilterSelectionSet(this.FilterObject, filterWorkspace, this.FilterBuffer, checkFeatureClass, checkSelectionSet, out errorMessage);
            if (!string.IsNullOrEmpty(errorMessage))
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Warning, string.Format("点线关系检查时结果过滤失败,原因为：{0}", errorMessage), 88);

            return result;
        }

        /// <summary>
        /// 获取检查对象工作空间
        /// </summary>
        /// <param name="workspace"></param>
        /// <returns></returns>
        protected virtual bool GetCheckObjectWorkspace(out IWorkspace workspace)
        {
            // Set before the try so that the out parameter has a value on the failure path.
            workspace = null;

            try
            {
                // The factory is chosen from the data source's full path, and the workspace is
                // then opened from that same path.
                IWorkspaceFactory wf = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = wf.OpenWorkspace(CurrentCheckDataSource.FullPath);

                return true;
            }
            catch (Exception e)
            {
                // Logged as Ignored, and false is returned. PointLineRelationCheckFunc then
                // returns false without opening the other workspaces.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ignored, enumMessageType.Error, "获取检查对象工作空间失败，" + e.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// 获取相关对象工作空间
        /// </summary>
        /// <param name="workspace"></param>
        /// <returns></returns>
        protected virtual bool GetRelatedObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;

            try
            {
                // Opens the current data source's full path, the same path used by
                // GetCheckObjectWorkspace.
                IWorkspaceFactory wf = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = wf.OpenWorkspace(CurrentCheckDataSource.FullPath);

                return true;
            }
            catch (Exception e)
            {
                // The caller returns false at once, and Execute then writes the abnormal-end
                // record if nothing else was recorded.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ignored, enumMessageType.Error, "获取相关对象工作空间失败，" + e.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// 获取过滤对象工作空间
        /// </summary>
        /// <param name="workspace"></param>
        /// <returns></returns>
        protected virtual bool GetFilterObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;

            try
            {
                // Opens the current data source's full path as well. The filter object's feature
                // classes are later read from this workspace by ResultFilter.
                IWorkspaceFactory wf = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = wf.OpenWorkspace(CurrentCheckDataSource.FullPath);

                return true;
            }
            catch (Exception e)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ignored, enumMessageType.Error, "获取过滤对象工作空间失败，" + e.Message, 0);
                return false;
            }
        }
        #endregion
    }
}
