/*
 * Checks whether the features of each check layer stand in the chosen spatial relation to the
 * features of each related layer, and turns each violation into a check record. Execute runs each
 * rule in turn: it parses the parameters, calls LineAreaRelationCheckFunc, then writes and clears
 * RecordCollection, which is the state every check method shares. LineAreaRelationCheckFunc
 * validates the data, opens the workspaces, pairs each check dataset with each related dataset and
 * dispatches on SpatialRelation. Most relations build a selection set of offending features,
 * filter it and pass it to a writer. The whole-containment relations use topology validation or a
 * segmented clip, dissolve and length comparison, whose temporary geodatabases are deleted when
 * Execute ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.FeatureRelation;
using DRAMELIO.Check.Topology;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Vector.LineAreaRelation
{
    /// <summary>
    /// The attributes carry the operator's metadata for the check framework. RecordCollection,
    /// CurrentCheckRule, CurrentCheckDataSource, TempDirectory and the Log overloads are not
    /// declared in this class, so they come from CheckOperator. Every method here reads or writes
    /// them, which is why Execute must set the current rule and data source before any check method
    /// runs.
    /// </summary>
    [DRAMELIO.Check.Operator("开发者甲", "线面关系检查", "49ABA89E-4C78-4661-86BF-FCA87BCA2A84", "F01", "检查线面要素空间关系的合理性", Category = "要素关系")]
    [DRAMELIO.Check.Version("开发者甲", "20210127", "新增检查线面要素空间关系的合理性功能")]
    [DRAMELIO.Check.Version("开发者甲", "20210324", "修改要素包含、不包含、相接等空间关系检查异常结束的问题")]
    [DRAMELIO.Check.Version("开发者甲", "20210419", "优化代码结构，将被整体包含检查改用拓扑验证方式")]
    [DRAMELIO.Check.Version("开发者甲", "20210424", "新增线跨越面空间关系")]
    [DRAMELIO.Check.Version("开发者甲", "20210513", "修改线跨越面空间关系")]
    [DRAMELIO.Check.Version("开发者甲", "20210531", "优化相交关系计算效率")]
    [DRAMELIO.Check.Version("开发者乙", "20220411", "修改：检查对象为空时，日志输出正常结束信息，检查结果输出要素对象为0")]
    [DRAMELIO.Check.Version("开发者甲", "20220521", "添加相接（相离正确）、线跨越面（相离正确）关系检查算子，添加根据面积或长度过滤结果功能")]
    [DRAMELIO.Check.Version("开发者甲", "20221104", "修改被整体包含报错方法，仅报未被包含的部分")]
    [DRAMELIO.Check.Version("开发者甲", "20230221", "新增不相交(含边界)、不相交(不含边界)关系检查算子")]
    [DRAMELIO.Check.Version("开发者丙", "20230830", "图层验证、检查日志修改")]
    [DRAMELIO.Check.Version("开发者丙", "20240111", "被整体包含（相离错误）Gp调用添加，修复规则异常终止")]
    public class LineAreaRelationOp : CheckOperator
    {
        /// <summary>
        /// Backing store for CurrentProgress, the percentage that the topology path advances and
        /// passes both to its log calls and to TopologyCheckTool as a progress range.
        /// </summary>
        protected float _currentProgress;

        /// <summary>
        /// Runs one rule against the current data source and returns a boolean that Execute uses to
        /// pick its closing record. It returns false when data validation, a workspace open, an
        /// unhandled relation value or an exception stops the run. It returns true otherwise, and
        /// that includes the case where a relation is rejected as unsuitable for the layer's shape
        /// type.
        /// </summary>
        protected virtual bool LineAreaRelationCheckFunc()
        {
            // The outer releaser owns the three workspaces once they are registered below, so
            // every later return, from the loops or from the catch, releases them when this using
            // block ends.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //检查数据有效性
                if (!CheckDataValidity())
                    return false;

                //用于读取检查数据和相关数据的工作空间
                IWorkspace checkWorkspace = null;
                IWorkspace relatedWorkspace = null;
                IWorkspace filterWorkspace = null;

                //第一步 读取数据得到检查图层、相关图层
                #region
                if (!GetCheckObjectWorkspace(out checkWorkspace))
                {
                    // Each Get…Workspace method has already logged its own failure, so returning
                    // false only hands the failure on to Execute, which adds an info record if
                    // nothing else was recorded.
                    return false;
                }
                // The related and filter workspaces are opened in the same way and fail in the
                // same way.
                if (!GetRelatedObjectWorkspace(out relatedWorkspace))
                {
                    return false;
                }
                if (!GetFilterObjectWorkspace(out filterWorkspace))
                {
                    return false;
                }

                // Registered only after all three opens succeed. From here on, any return inside
                // the loops still releases them.
                comReleaser.ManageLifetime(checkWorkspace);
                comReleaser.ManageLifetime(relatedWorkspace);
                comReleaser.ManageLifetime(filterWorkspace);

                // The last argument of each Log call is a progress percentage. This method reports
                // 5 after reading the data and 95 at the end, and the check methods report 10, 60
                // and 80 for their selection, filtering and output stages.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "，检查数据读取完成，开始检查线面要素间的空间关系是否合理", 5);
                #endregion

                //第二步 循环检查
                try
                {
                    // Every check dataset is checked against every related dataset, so two check
                    // layers and three related layers give six checks, all adding to the same
                    // RecordCollection.
                    foreach (GeoObjectValue.DatasetObjectValue checkDatasetObject in CheckObject.DatasetObjects)
                    {
                        // One releaser per check dataset frees its feature class after all related
                        // datasets have been processed against it; the inner releaser does the
                        // same for each related feature class.
                        using (ComReleaser comReleaser2 = new ComReleaser())
                        {
                            IFeatureClass checkFeatureClass = checkWorkspace.OpenFeatureClass(checkDatasetObject.Name);
                            comReleaser2.ManageLifetime(checkFeatureClass);
                            // A check dataset whose where clause selects nothing is skipped after
                            // CheckDataWhereClauseValidity has added an info record. The same test
                            // on a related dataset skips only that pair.
                            if (!CheckDataWhereClauseValidity(checkFeatureClass, checkDatasetObject.Wherecause))
                                continue;

                            foreach (GeoObjectValue.DatasetObjectValue relatedDatasetObject in RelatedObject.DatasetObjects)
                            {
                                using (ComReleaser comReleaser3 = new ComReleaser())
                                {
                                    // Opened through the related workspace, which
                                    // GetRelatedObjectWorkspace builds from the same path as the
                                    // check workspace.
                                    IFeatureClass relatedFeatureClass = relatedWorkspace.OpenFeatureClass(relatedDatasetObject.Name);
                                    comReleaser3.ManageLifetime(relatedFeatureClass);
                                    if (!CheckDataWhereClauseValidity(relatedFeatureClass, relatedDatasetObject.Wherecause))
                                        continue;
                                    // 检查空间关系类型合理性   + 生成相关检查记录
                                    bool spatialRelationValidity = SpatialRelationValidity(checkFeatureClass, relatedFeatureClass);
                                    // SpatialRelationValidity has already added a parameter-error
                                    // record for this pair. Returning true ends the whole rule and
                                    // skips all remaining pairs, and Execute then writes that
                                    // record as a normal finish.
                                    if (!spatialRelationValidity)
                                    {
                                        return true;
                                    }

                                    // Each relation value selects one check method, and every
                                    // method writes into RecordCollection instead of returning
                                    // records. Only the clip-based branch returns a result.
                                    // Exceptions from the other branches propagate to the catch
                                    // below and end the rule.
                                    if (SpatialRelation == enumLineAreaRelation.Intersect)
                                    {
                                        // Intersect uses CheckBuffer in its selection; most other
                                        // relations pass -1 or no buffer at all.
                                        LineAreaIntersectCheck(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.IntersectNoBoundary)
                                    {
                                        // IntersectNoBoundary is handled by
                                        // LineAreaIntersectWithNoBoundaryCheck2, which builds its
                                        // error set from a set union and a set difference.
                                        LineAreaIntersectWithNoBoundaryCheck2(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.NoIntersect)
                                    {
                                        LineAreaNoIntersectCheck(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.NoIntersectNoBoundary)
                                    {
                                        LineAreaNoIntersectWithNoBoundaryCheck(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.Contains) //包含
                                    {
                                        LineAreaContainsCheck(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.BeContain)//被包含
                                    {
                                        LineAreaBeContainsCheck(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.NoContain)//不包含
                                    {
                                        LineAreaNoContainsCheck(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.NoBeContain)//不被包含
                                    {
                                        LineAreaNoBeContainsCheck(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.BeWholeContainByAreaBoundaryDisjointIsError ||
                                               SpatialRelation == enumLineAreaRelation.BeWholeContainByAreaBoundaryDisjointIsRight)
                                    {
                                        // Both boundary-coverage variants pass the dataset
                                        // descriptors rather than opened classes, because the
                                        // topology method hands names and where clauses on to
                                        // TopologyCheckTool. FilterDisjointFeatureByRelation later
                                        // tells the two variants apart.
                                        LineAreaBeWholeContainsCheckByTopology(checkDatasetObject, relatedDatasetObject);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.BeWholeContainDisjointIsError ||
                                               SpatialRelation == enumLineAreaRelation.BeWholeContainDisjointIsRight)
                                    {
                                        // A failed clip check has already logged its error, and
                                        // the rule ends as failed.
                                        if (!LineAreaBeWholeContainsCheckByClip( checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace))
                                            return false;
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.Disjoint)
                                    {
                                        LineAreaDisjointCheck(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.TouchesDisjointIsError)
                                    {
                                        LineAreaTouchesDisjointIsErrorCheck(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.TouchesDisjointIsRight)
                                    {
                                        LineAreaTouchesDisjointIsRightCheck(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.CrossDisjointIsError)
                                    {
                                        LineAreaCrossDisjointIsErrorCheck(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.CrossDisjointIsRight)
                                    {
                                        LineAreaCrossDisjointIsRightCheck(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else if (SpatialRelation == enumLineAreaRelation.NoBoundaryCross)
                                    {
                                        LineAreaBoundaryNoCrossCheck(checkFeatureClass, checkDatasetObject.Wherecause, relatedFeatureClass, relatedDatasetObject.Wherecause, filterWorkspace);
                                    }
                                    else
                                    {
                                        // A relation value not handled above ends the rule as
                                        // failed. Execute then adds an info record pointing to the
                                        // log if nothing else has been recorded.
                                        return false;
                                    }
                                }

                            }
                        }


                    }
                }
                catch (Exception ex)
                {
                    // Records added by earlier pairs stay in RecordCollection, and Execute still
                    // writes them when it handles the failed run.
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Exception, enumMessageType.error, $"循环检查线面关系是否合理失败,原因为：{ex.Message}", 10);
                    return false;
                }



                // Reached once every pair has been processed or skipped; the records are written
                // by Execute, not here.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "检查结束准备返回检查记录", 95);
                return true;
            }
        }

        /// <summary>
        /// 检查数据有效性
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckDataValidity()
        {

            // Hands validation of CheckObject against the current data source to PriorCheckUtil,
            // which puts any records it produces into a local collection. On failure those records
            // are added, the rule is logged as finished at 100, and false is returned so that
            // LineAreaRelationCheckFunc stops before it opens any workspace.
            GeoObjectValue newCheckObject;
            CheckRecordCollection collection = new CheckRecordCollection();
            if (!DRAMELIO.Check.PriorCheck.PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref collection, out newCheckObject, true))
            {
                RecordCollection.Add(collection);
                Log(enumOperatorState.success, enumMessageType.normal, "检查结束", 100);
                return false;
            }
            // On success CheckObject is replaced by the object returned from the prior check, so
            // the dataset loops iterate over that returned list.
            this.CheckObject = newCheckObject;
            return true;
        }

        /// <summary>
        /// 检查RelatedObject或CheckObject中Wherecause正确性与敏感性
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="strWhereClause"></param>
        /// <returns></returns>
        protected virtual bool CheckDataWhereClauseValidity(IFeatureClass featureClass, string strWhereClause)
        {
            // 筛选符合where条件的要素数量
            int featureCountOfWhereClause = featureClass.FeatureCountByQueryFilter(strWhereClause);
            // A count of zero means the clause selects nothing, so an info record naming the layer
            // and the clause is added and false tells the caller to skip. For example, a related
            // clause that matches no rows produces one info record, and that pair is never
            // checked.
            if (featureCountOfWhereClause == 0)
            {
                string str = "要素关系检查未发现错误，但图层" + featureClass.GetName() + "中满足查询条件" + strWhereClause + "的要素数量为零";
                // The record is typed Info, not Error, so an empty selection does not count as a
                // fault in the output.
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Info, enumFaultType.Undefined, str, 1, null);
                RecordCollection.Add(record);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 线面相交
        /// </summary>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="checkObjectWhereCause"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="relatedObjectWhereCause"></param>
        /// <param name="filterWorkspace"></param>
        protected virtual void LineAreaIntersectCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            // Intersect relation: the set returned by the Negation form of the feature-relation
            // helper, called with both where clauses and CheckBuffer, is taken as the set of
            // offending check features. It is then filtered and written as one record collection.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间不相交的要素", 10);

                // Called on the related class with the check class as an argument. The returned
                // set holds check-class OIDs, which is why it is filtered and written against
                // checkObjectFeatureClass.
                ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelation(
                   relatedObjectWhereCause,
                   checkObjectFeatureClass,
                   checkObjectWhereCause,
                   esriLayerSelectionMethod.esriLayerSelectionMethodNewSelection, this.CheckBuffer);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                // GetFilterSelectionSet drops features matched by the filter object within
                // FilterBuffer. If filtering reports a problem, it logs a warning and the set it
                // returns is still used.
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                string self_defination_msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                // The writer receives MaxAllowResultNum and MinAreaOrLength, so the record cap and
                // the size threshold are applied inside it. The collection it returns is merged
                // into RecordCollection.
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData, relatedObjectFeatureClass, self_defination_msg, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }
        /// <summary>
        /// 线面不相交(含边界)
        /// </summary>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="checkObjectWhereCause"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="relatedObjectWhereCause"></param>
        /// <param name="filterWorkspace"></param>
        protected virtual void LineAreaNoIntersectCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            // NoIntersect relation: differs from LineAreaIntersectCheck in calling the plain form
            // of the helper instead of the Negation form, so the selected check features
            // themselves are the errors.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);

                ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelation(
                    relatedObjectWhereCause,
                    checkObjectFeatureClass,
                    checkObjectWhereCause,
                    esriLayerSelectionMethod.esriLayerSelectionMethodNewSelection, this.CheckBuffer);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                // With the default MinAreaOrLength of -1, each offending feature yields one
                // record. Any other value switches to per-pair records that measure the shared
                // geometry. With MinAreaOrLength 5, a line overlapping one polygon for 3 units
                // gives no record, while an overlap of 7 units gives one.
                if (MinAreaOrLength == -1)
                {
                    string self_defination_msg = "的要素在图层" + relatedObjectFeatureClass.GetName() + "中存在相交要素";
                    CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData, relatedObjectFeatureClass, self_defination_msg, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                    RecordCollection.Add(errorRecordCollection);
                }
                else
                {
                    // Passing esriSpatialRelIntersects makes the writer look up, for each
                    // offending check feature, the related features it intersects, so each pair is
                    // measured and reported separately.
                    WriteErrorRecordWithFilterByAreaOrLength(filterSelectionSetOnCheckData, checkObjectFeatureClass, relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects);
                }
            }
        }
        /// <summary>
        /// 线面包含
        /// </summary>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="checkObjectWhereCause"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="relatedObjectWhereCause"></param>
        /// <param name="filterWorkspace"></param>
        protected virtual void LineAreaContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
                // Contains relation: the geometry-bag form of the Negation helper with
                // esriSpatialRelWithin gives the error set. SpatialRelationValidity rejects this
                // relation for polyline check classes.
                ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(
                relatedObjectWhereCause,
                checkObjectFeatureClass,
                checkObjectWhereCause,
                esriSpatialRelEnum.esriSpatialRelWithin);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                string self_defination_msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData, relatedObjectFeatureClass, self_defination_msg, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }
        /// <summary>
        /// 线面被包含
        /// </summary>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="checkObjectWhereCause"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="relatedObjectWhereCause"></param>
        /// <param name="filterWorkspace"></param>
        protected virtual void LineAreaBeContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //第三步 获取无相关检查数据
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
                // BeContain relation: the same pipeline as LineAreaContainsCheck but with
                // esriSpatialRelContains. SpatialRelationValidity rejects this relation for
                // polygon check classes.
                ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(
                relatedObjectWhereCause,
                checkObjectFeatureClass,
                checkObjectWhereCause,
                esriSpatialRelEnum.esriSpatialRelContains);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSet);

                //第四步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第五步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                string self_defination_msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData, relatedObjectFeatureClass,
                    self_defination_msg, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }

        /// <summary>
        /// The plain helper, without a buffer (-1), selects the candidate features. For each one,
        /// the method subtracts the boundaries of the related polygons it intersects and reports
        /// whatever remains. For BeWholeContainByAreaBoundaryDisjointIsError it then also reports
        /// the matching check features that fell outside that selection. COM objects are released
        /// by hand here, not through a ComReleaser.
        /// </summary>
        protected virtual void LineAreaBeWholeContainsByAreaBoundaryCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            //第三步 获取无相关检查数据
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
            // This selection supplies both the candidates examined below and the set subtracted in
            // the disjoint step.
            ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelation(
               relatedObjectWhereCause,
               checkObjectFeatureClass,
               checkObjectWhereCause,
               esriLayerSelectionMethod.esriLayerSelectionMethodNewSelection, -1);

            //第四步 结果过滤
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
            ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet);

            //第五步 循环输出结果
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);

            // An empty filtered set skips the per-feature pass but not the disjoint step further
            // down.
            if (filterSelectionSetOnCheckData.Count > 0)
            {
                MaxOutputResult maxOutputResult = new MaxOutputResult();

                IEnumIDs iDs = filterSelectionSetOnCheckData.IDs;

                iDs.Reset();
                int int32_ID;
                while ((int32_ID = iDs.Next()) != -1)
                {
                    // ShapeCopy returns a copy, so this loop can modify and release it without
                    // touching the stored feature.
                    IGeometry geometry = checkObjectFeatureClass.GetFeature(int32_ID).ShapeCopy;
                    // Gathers into a geometry bag the boundaries of the related polygons that
                    // match the related where clause and intersect this feature, so only nearby
                    // boundaries take part in the difference.
                    IGeometryBag geometryBag = relatedObjectFeatureClass.QueryFilterPolygonBoundaryToGeometryBag(relatedObjectWhereCause, geometry, esriSpatialRelEnum.esriSpatialRelIntersects);
                    // The bag is merged into one geometry in the related class's spatial reference
                    // and shape type, so that a single topological difference can be taken.
                    IGeometry relatedGeometry = GeometryUtil.GeometryBagToGeometry((relatedObjectFeatureClass as IGeoDataset).SpatialReference, relatedObjectFeatureClass.ShapeType, geometryBag);
                    // What remains after subtracting those boundaries is the part of the feature
                    // that does not lie on them. For a 100-unit line with 80 units running along a
                    // boundary, 20 units remain and are reported as the record's shape.
                    IGeometry resultGeometry = GeometryUtil.DifferenceTopologicalOperator(geometry, relatedGeometry);
                    // A null or empty remainder means the whole feature lies on related
                    // boundaries, and nothing is recorded.
                    if (resultGeometry != null && !resultGeometry.IsEmpty)
                    {
                        string self_defination_msg = "图层" + checkObjectFeatureClass.GetName() + "中ID为" + int32_ID.ToString() + "的要素未被图层" + relatedObjectFeatureClass.GetName() + "整体包含";
                        //子判断，对整个平台中空间关系计算全部错误情况的处理
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.shape, self_defination_msg, 1, resultGeometry);
                        RecordCollection.Add(record);

                        // MaxOutputResult is consulted with MaxAllowResultNum after each error.
                        // Once it returns a record, that summary is added and the loop stops
                        // producing per-feature records.
                        CheckRecord systemRecord = maxOutputResult.OutputSystematicErrorResult(CurrentCheckDataSource, CurrentCheckRule, checkObjectFeatureClass.GetName(), relatedObjectFeatureClass.GetName(), MaxAllowResultNum);
                        if (systemRecord != null)
                        {
                            RecordCollection.Add(systemRecord);
                            break;
                        }
                    }
                    // This method has no releaser for the per-iteration geometries, so they are
                    // released at the end of each pass.
                    if (geometry != null) { ComReleaser.ReleaseCOMObject(geometry); }
                    if (geometryBag != null) { ComReleaser.ReleaseCOMObject(geometryBag); }
                    if (resultGeometry != null) { ComReleaser.ReleaseCOMObject(resultGeometry); }
                }
                if (iDs != null) { ComReleaser.ReleaseCOMObject(iDs); }
            }

            // For the DisjointIsError variant, features that match the check where clause but are
            // not in the intersecting selection are errors as well. For example, if the clause
            // matches {1,2,3,4} and {1,3} intersect, the difference is {2,4} and both are
            // reported.
            if (SpatialRelation == enumLineAreaRelation.BeWholeContainByAreaBoundaryDisjointIsError)
            {
                ISelectionSet checkObjectNegationSelectionSet1 = checkObjectFeatureClass.GetSelectionSet(checkObjectWhereCause);

                // Combine returns the difference through its out parameter, and that result
                // replaces the reference held in the same variable.
                checkObjectNegationSelectionSet1.Combine(checkObjectNegationSelectionSet, esriSetOperation.esriSetDifference, out checkObjectNegationSelectionSet1);
                ISelectionSet filterSelectionSetOnCheckData1 = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet1);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);

                string self_defination_msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData1, relatedObjectFeatureClass,
                    self_defination_msg, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
                if (filterSelectionSetOnCheckData1 != null) { ComReleaser.ReleaseCOMObject(filterSelectionSetOnCheckData1); }
            }
            if (checkObjectNegationSelectionSet != null) { ComReleaser.ReleaseCOMObject(checkObjectNegationSelectionSet); }
        }
        /// <summary>
        /// 线面不包含
        /// </summary>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="checkObjectWhereCause"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="relatedObjectWhereCause"></param>
        /// <param name="filterWorkspace"></param>
        protected virtual void LineAreaNoContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            // NoContain relation: the plain geometry-bag helper with esriSpatialRelWithin selects
            // the offending features. SpatialRelationValidity rejects this relation for polyline
            // check classes.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //第三步 获取无相关检查数据
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
                ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(
                relatedObjectWhereCause,
                checkObjectFeatureClass,
                checkObjectWhereCause,
                esriSpatialRelEnum.esriSpatialRelWithin);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSet);

                //第四步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第五步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                // This writer is also given the related class, its where clause and a relation.
                // The relation passed is esriSpatialRelContains, the converse of the Within used
                // for selection, just as NoBeContain below selects with Contains and passes
                // Within.
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResultWithRelatedInfo(checkObjectFeatureClass, filterSelectionSetOnCheckData,
                    relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelContains,
                     CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }
        /// <summary>
        /// NoBeContain relation: the mirror of LineAreaNoContainsCheck with Contains and Within
        /// swapped. SpatialRelationValidity rejects this relation for polygon check classes.
        /// </summary>
        protected virtual void LineAreaNoBeContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //第三步 获取无相关检查数据
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
                // Features that match esriSpatialRelContains against the related features are the
                // ones reported.
                ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(
                relatedObjectWhereCause,
                checkObjectFeatureClass,
                checkObjectWhereCause,
                esriSpatialRelEnum.esriSpatialRelContains);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSet);

                //第四步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第五步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                // Each record can carry related information looked up under esriSpatialRelWithin
                // with the related where clause.
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResultWithRelatedInfo(checkObjectFeatureClass, filterSelectionSetOnCheckData,
                    relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelWithin,
                    CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }
        /// <summary>
        /// 线面相离
        /// </summary>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="checkObjectWhereCause"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="relatedObjectWhereCause"></param>
        /// <param name="filterWorkspace"></param>
        protected virtual void LineAreaDisjointCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            // Disjoint relation: the plain helper with CheckBuffer selects the check features
            // related to the related layer, and every one of them is an error.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //第三步 获取相关检查数据
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
                ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationForBigData(
                relatedObjectWhereCause,
                checkObjectFeatureClass,
                checkObjectWhereCause,
                esriLayerSelectionMethod.esriLayerSelectionMethodNewSelection, this.CheckBuffer);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSet);

                //第四步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第五步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                // The buffer-aware writer receives the same CheckBuffer the selection used,
                // together with esriSpatialRelIntersects and the related where clause.
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResultWithRelatedInfoAndBuffer(checkObjectFeatureClass, filterSelectionSetOnCheckData,
                    relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects, this.CheckBuffer,
                     CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }
        /// <summary>
        /// 线不穿越面边界
        /// </summary>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="checkObjectWhereCause"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="relatedObjectWhereCause"></param>
        /// <param name="filterWorkspace"></param>
        protected virtual void LineAreaBoundaryNoCrossCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            // NoBoundaryCross relation: the plain helper with esriLayerSelectionMethodBoundary and
            // no buffer selects the offending features. They are written with related information
            // and CheckBuffer, as in LineAreaDisjointCheck.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //第三步 获取无相关检查数据
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
                ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationForBigData(
                relatedObjectWhereCause,
                checkObjectFeatureClass,
                checkObjectWhereCause,
                esriLayerSelectionMethod.esriLayerSelectionMethodBoundary, -1);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSet);

                //第四步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第五步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResultWithRelatedInfoAndBuffer(checkObjectFeatureClass, filterSelectionSetOnCheckData,
                    relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects, this.CheckBuffer,
                     CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }
        /// <summary>
        /// Reports the features returned by the Negation geometry-bag helper under the DE-9IM
        /// pattern T********. Only the first cell of that pattern is constrained, and it requires
        /// the interiors of the two shapes to meet.
        /// </summary>
        protected virtual void LineAreaIntersectWithNoBoundaryCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //第三步 获取无相关检查数据
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
                // A relation string is passed with esriSpatialRelRelation; the eight asterisks
                // leave every other matrix cell unconstrained.
                ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(
                    relatedObjectWhereCause,
                    checkObjectFeatureClass,
                    checkObjectWhereCause,
                    esriSpatialRelEnum.esriSpatialRelRelation, "T********");
                comReleaser.ManageLifetime(checkObjectNegationSelectionSet);

                //第四步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第五步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                string self_defination_msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData, relatedObjectFeatureClass, self_defination_msg,
                    CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }
        /// <summary>
        /// Builds the error set as the complement of two accepted sets: check features selected
        /// under esriSpatialRelCrosses, and check features selected by outSelectionMethod. For
        /// example, if the clause matches {1,2,3,4}, {1} crosses and {2} is picked by the method,
        /// then {3,4} are reported.
        /// </summary>
        protected virtual void LineAreaIntersectWithNoBoundaryCheck2(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 第三步 相交，合并不相交
                esriLayerSelectionMethod outSelectionMethod = esriLayerSelectionMethod.esriLayerSelectionMethodAdaptive;
                // Line check layers use the adaptive selection method and polygon check layers use
                // the touches method; this choice affects only the second accepted set.
                if (checkObjectFeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                {
                    outSelectionMethod = esriLayerSelectionMethod.esriLayerSelectionMethodTouches;
                }

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间不相交的要素", 10);
                // The first accepted set comes from the geometry-bag helper with
                // esriSpatialRelCrosses.
                ISelectionSet checkObjectDisjointSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(
                      relatedObjectWhereCause,
                      checkObjectFeatureClass,
                      checkObjectWhereCause,
                      esriSpatialRelEnum.esriSpatialRelCrosses);
                comReleaser.ManageLifetime(checkObjectDisjointSelectionSet);

                // The second accepted set is selected with the method chosen above and no buffer
                // (-1).
                ISelectionSet checkObjectIntersectionSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationForBigData(
                    relatedObjectWhereCause,
                    checkObjectFeatureClass,
                    checkObjectWhereCause,
                    outSelectionMethod, -1);
                comReleaser.ManageLifetime(checkObjectIntersectionSelectionSet);

                // The union of the two accepted sets is written back into the first variable
                // through the out parameter.
                checkObjectDisjointSelectionSet.Combine(checkObjectIntersectionSelectionSet, esriSetOperation.esriSetUnion, out checkObjectDisjointSelectionSet);

                // 第四步 整体 除 上述二者
                ISelectionSet checkObjectWholeSelectionSet = checkObjectFeatureClass.GetSelectionSet(checkObjectWhereCause);

                // Everything that matches the check where clause, minus the accepted union, is the
                // error set, and it is registered for release.
                checkObjectWholeSelectionSet.Combine(checkObjectDisjointSelectionSet, esriSetOperation.esriSetDifference, out checkObjectWholeSelectionSet);
                comReleaser.ManageLifetime(checkObjectWholeSelectionSet);

                //第五步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectWholeSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第六步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                string self_defination_msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData, relatedObjectFeatureClass, self_defination_msg,
                    CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }
        /// <summary>
        /// NoIntersectNoBoundary relation: check features that intersect the related layer within
        /// CheckBuffer but are not selected under esriSpatialRelTouches are errors, so contact only
        /// along boundaries is accepted. For example, if {1,2,3} intersect and {2} touches, then
        /// {1,3} are reported.
        /// </summary>
        protected virtual void LineAreaNoIntersectWithNoBoundaryCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //第三步 获取无相关检查数据
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
                // The features that only touch form the set to be subtracted.
                ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(
                    relatedObjectWhereCause,
                    checkObjectFeatureClass,
                    checkObjectWhereCause,
                    esriSpatialRelEnum.esriSpatialRelTouches);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSet);

                ISelectionSet checkObjectIntersectSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationForBigData(
                    relatedObjectWhereCause,
                    checkObjectFeatureClass,
                    checkObjectWhereCause,
                    esriLayerSelectionMethod.esriLayerSelectionMethodNewSelection, this.CheckBuffer);
                comReleaser.ManageLifetime(checkObjectIntersectSelectionSet);

                // The difference replaces the intersecting set. The result is registered again
                // because Combine delivers it through the out parameter.
                checkObjectIntersectSelectionSet.Combine(checkObjectNegationSelectionSet, esriSetOperation.esriSetDifference, out checkObjectIntersectSelectionSet);
                comReleaser.ManageLifetime(checkObjectIntersectSelectionSet);

                //第四步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectIntersectSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第五步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                // The same output choice as LineAreaNoIntersectCheck: one record per feature with
                // the default -1, otherwise per-pair records measured against MinAreaOrLength.
                if (MinAreaOrLength == -1)
                {
                    string self_defination_msg = "的要素在图层" + relatedObjectFeatureClass.GetName() + "中存在相交要素";
                    CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData, relatedObjectFeatureClass, self_defination_msg, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                    RecordCollection.Add(errorRecordCollection);
                }
                else
                {
                    WriteErrorRecordWithFilterByAreaOrLength(filterSelectionSetOnCheckData, checkObjectFeatureClass, relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects);
                }
            }
        }
        /// <summary>
        /// Examines the features chosen by esriLayerSelectionMethodWithin without a buffer. For
        /// each one it subtracts the union of the related geometries it intersects and records the
        /// feature when anything remains. For BeWholeContainDisjointIsError it also reports the
        /// features outside that selection.
        /// </summary>
        protected virtual void LineAreaBeWholeContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
                ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationForBigData(
                relatedObjectWhereCause,
                checkObjectFeatureClass,
                checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodWithin, -1);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSet);

                //第四步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第五步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                if (filterSelectionSetOnCheckData.Count > 0)
                {
                    MaxOutputResult maxOutputResult = new MaxOutputResult();

                    IEnumIDs iDs = filterSelectionSetOnCheckData.IDs;
                    comReleaser.ManageLifetime(iDs);
                    iDs.Reset();
                    int int32_ID;
                    while ((int32_ID = iDs.Next()) != -1)
                    {
                        using (ComReleaser comReleaser2 = new ComReleaser())
                        {

                            // The copy and the bag are tied to a releaser for each iteration, so
                            // they are freed when that iteration ends, including on the break.
                            IGeometry geometry = checkObjectFeatureClass.GetFeature(int32_ID).ShapeCopy;
                            // Unlike the boundary variant, this gathers the related geometries
                            // themselves rather than their boundaries, so the difference leaves
                            // the part lying outside the related features.
                            IGeometryBag geometryBag = relatedObjectFeatureClass.QueryFilterToGeometryBag(relatedObjectWhereCause, geometry, esriSpatialRelEnum.esriSpatialRelIntersects);
                            comReleaser2.ManageLifetime(geometry);
                            comReleaser2.ManageLifetime(geometryBag);

                            IGeometry relatedGeometry = GeometryUtil.GeometryBagToGeometry((relatedObjectFeatureClass as IGeoDataset).SpatialReference, relatedObjectFeatureClass.ShapeType, geometryBag);
                            IGeometry resultGeometry = GeometryUtil.DifferenceTopologicalOperator(geometry, relatedGeometry);
                            comReleaser2.ManageLifetime(relatedGeometry);
                            comReleaser2.ManageLifetime(resultGeometry);

                            // Any remainder marks the feature as not wholly contained. The record
                            // created here carries the full check geometry, not the remainder.
                            if (resultGeometry != null && !resultGeometry.IsEmpty)
                            {
                                string self_defination_msg = "图层" + checkObjectFeatureClass.GetName() + "中ID为" + int32_ID.ToString() + "的要素未被图层" + relatedObjectFeatureClass.GetName() + "整体包含";
                                //子判断，对整个平台中空间关系计算全部错误情况的处理

                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.shape, self_defination_msg, 1, geometry);
                                RecordCollection.Add(record);


                                CheckRecord systemRecord = maxOutputResult.OutputSystematicErrorResult(CurrentCheckDataSource, CurrentCheckRule, checkObjectFeatureClass.GetName(), relatedObjectFeatureClass.GetName(), MaxAllowResultNum);
                                if (systemRecord != null)
                                {
                                    RecordCollection.Add(systemRecord);
                                    break;
                                }
                            }

                        }
                    }
                }


                // For BeWholeContainDisjointIsError, check features that match the where clause
                // but were not selected above are reported as having no related feature. For
                // example, a clause matching {1..5} with {1,2} selected reports {3,4,5}.
                if (SpatialRelation == enumLineAreaRelation.BeWholeContainDisjointIsError)
                {
                    ISelectionSet checkObjectNegationSelectionSet1 = checkObjectFeatureClass.GetSelectionSet(checkObjectWhereCause);
                    comReleaser.ManageLifetime(checkObjectNegationSelectionSet1);

                    // The difference is written back through the out parameter before it is
                    // filtered.
                    checkObjectNegationSelectionSet1.Combine(checkObjectNegationSelectionSet, esriSetOperation.esriSetDifference, out checkObjectNegationSelectionSet1);
                    ISelectionSet filterSelectionSetOnCheckData1 = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet1);
                    comReleaser.ManageLifetime(filterSelectionSetOnCheckData1);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);

                    string self_defination_msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                    CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData1, relatedObjectFeatureClass,
                        self_defination_msg, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                    RecordCollection.Add(errorRecordCollection);
                }
            }
        }
        /// <summary>
        /// TouchesDisjointIsError relation: the features returned by the Negation geometry-bag
        /// helper under esriSpatialRelTouches are errors. A feature that overlaps the related
        /// polygons is reported, and so is one that lies apart from all of them.
        /// </summary>
        protected virtual void LineAreaTouchesDisjointIsErrorCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
                ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(
                      relatedObjectWhereCause,
                      checkObjectFeatureClass,
                      checkObjectWhereCause,
                      esriSpatialRelEnum.esriSpatialRelTouches);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSet);

                //第四步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第五步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                string self_defination_msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData, relatedObjectFeatureClass, self_defination_msg,
                    CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }
        /// <summary>
        /// TouchesDisjointIsRight relation: the errors are the features that intersect (within
        /// CheckBuffer) minus those that touch. A disjoint feature is never in the intersecting
        /// set, so it passes. For example, if {1,2,3} intersect and {1} touches, then {2,3} are
        /// reported.
        /// </summary>
        protected virtual void LineAreaTouchesDisjointIsRightCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
                // The features selected under esriSpatialRelTouches are the accepted ones,
                // subtracted below.
                ISelectionSet checkObjectNegationSelectionSetDisjoint = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(
                      relatedObjectWhereCause,
                      checkObjectFeatureClass,
                      checkObjectWhereCause,
                      esriSpatialRelEnum.esriSpatialRelTouches);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSetDisjoint);

                // The intersecting set, using CheckBuffer, from which the touching features are
                // removed.
                ISelectionSet checkObjectNegationSelectionSetIntersection = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationForBigData(
                    relatedObjectWhereCause,
                    checkObjectFeatureClass,
                    checkObjectWhereCause,
                    esriLayerSelectionMethod.esriLayerSelectionMethodNewSelection, this.CheckBuffer);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSetIntersection);

                // The difference is written back through the out parameter and then registered
                // again for release.
                checkObjectNegationSelectionSetIntersection.Combine(checkObjectNegationSelectionSetDisjoint, esriSetOperation.esriSetDifference, out checkObjectNegationSelectionSetIntersection);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSetIntersection);

                //第四步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSetIntersection);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第五步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                string self_defination_msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData, relatedObjectFeatureClass, self_defination_msg,
                    CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }
        /// <summary>
        /// CrossDisjointIsError relation: the features the Negation geometry-bag helper returns
        /// under the DE-9IM pattern TF******* are errors. That pattern requires the interiors to
        /// meet and one shape's interior to stay off the other's boundary; which shape comes first
        /// is decided inside the helper.
        /// </summary>
        protected virtual void LineAreaCrossDisjointIsErrorCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
                // The remaining seven cells of the pattern are left unconstrained.
                ISelectionSet checkObjectNegationSelectionSet = relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(
                      relatedObjectWhereCause,
                      checkObjectFeatureClass,
                      checkObjectWhereCause,
                      esriSpatialRelEnum.esriSpatialRelRelation, "TF*******");
                comReleaser.ManageLifetime(checkObjectNegationSelectionSet);

                //第四步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSet);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第五步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                string self_defination_msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData, relatedObjectFeatureClass, self_defination_msg,
                    CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }
        /// <summary>
        /// CrossDisjointIsRight relation: the intersecting features (within CheckBuffer) minus
        /// those that match TF******* are errors. SpatialRelationValidity rejects this relation for
        /// polygon check classes.
        /// </summary>
        protected virtual void LineAreaCrossDisjointIsRightCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相交的要素", 10);
                // The same pattern and geometry-bag helper as the error variant, but in the plain
                // form, so this set holds the features that do match the pattern.
                ISelectionSet checkObjectNegationSelectionSetOverlaps = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(
                      relatedObjectWhereCause,
                      checkObjectFeatureClass,
                      checkObjectWhereCause,
                      esriSpatialRelEnum.esriSpatialRelRelation, "TF*******");
                comReleaser.ManageLifetime(checkObjectNegationSelectionSetOverlaps);

                // The intersecting set, using CheckBuffer, from which the matching features are
                // taken away below.
                ISelectionSet checkObjectNegationSelectionSetIntersection = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationForBigData(
                    relatedObjectWhereCause,
                    checkObjectFeatureClass,
                    checkObjectWhereCause,
                    esriLayerSelectionMethod.esriLayerSelectionMethodNewSelection, this.CheckBuffer);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSetIntersection);

                // Lines that cross (the error variant's matrix) are removed from the intersecting
                // set. Intersecting lines that do not cross are errors, and disjoint lines pass.
                checkObjectNegationSelectionSetIntersection.Combine(checkObjectNegationSelectionSetOverlaps, esriSetOperation.esriSetDifference, out checkObjectNegationSelectionSetIntersection);
                comReleaser.ManageLifetime(checkObjectNegationSelectionSetIntersection);

                //第四步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectNegationSelectionSetIntersection);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第五步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                string self_defination_msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData, relatedObjectFeatureClass, self_defination_msg,
                    CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }

        /// <summary>
        /// Selects the check features that match esriSpatialRelCrosses through the geometry-bag
        /// helper and writes them as records, with the same filtering and writer as the other
        /// relations.
        /// </summary>
        protected virtual void LineAreaCrossCheck2(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集空间相关的要素", 10);
                ISelectionSet checkObjectSelectionSetOverlaps = relatedObjectFeatureClass.GetSelectionSetByFeatureRelationAndGeometryBagForBigData(
                      relatedObjectWhereCause,
                      checkObjectFeatureClass,
                      checkObjectWhereCause,
                      esriSpatialRelEnum.esriSpatialRelCrosses);
                comReleaser.ManageLifetime(checkObjectSelectionSetOverlaps);

                //第四步 结果过滤
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterSelectionSetOnCheckData = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkObjectSelectionSetOverlaps);
                comReleaser.ManageLifetime(filterSelectionSetOnCheckData);

                //第五步 循环输出结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环输出检查结果", 80);
                string self_defination_msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                CheckRecordCollection errorRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterSelectionSetOnCheckData, relatedObjectFeatureClass, self_defination_msg,
                    CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, this.MinAreaOrLength);
                RecordCollection.Add(errorRecordCollection);
            }
        }

        /// <summary>
        /// 采用裁切法进行线面被包含计算
        /// </summary>
        /// <param name="checkFeatureClass"></param>
        /// <param name="checkObjectWhereCause"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="relatedObjectWhereCause"></param>
        /// <param name="filterWorkspace"></param>
        /// <returns></returns>
        protected virtual bool LineAreaBeWholeContainsCheckByClip(IFeatureClass checkFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            // Clip-based whole-containment check for the BeWholeContainDisjoint variants. Matching
            // check features are exported in OID windows to temporary geodatabases, each window is
            // clipped by the related layer, the pieces are dissolved by their source OID, and the
            // lengths are compared with the originals. CalculateDisjointError then handles the
            // features that never appeared in any clipped output. Any exception is logged with its
            // stack trace and returns false, which ends the rule.
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始循环裁切检查要素类", 10);
                    // The related features that match their where clause become a layer, which
                    // serves as the clip features for every window.
                    IFeatureLayer relatedFeatureLayer = relatedObjectFeatureClass.QueryFilterToNewFeatureLayer(relatedObjectWhereCause);
                    comReleaser.ManageLifetime(relatedFeatureLayer);
                    IFeatureCursor currentFeatureCursor = null;
                    comReleaser.ManageLifetime(currentFeatureCursor);

                    // Overwritten by each export call; it becomes true once no matching features
                    // remain after the window just exported.
                    bool complete = true;
                    // OIDs of check features that had any piece inside the related layer, gathered
                    // over all windows. The disjoint step later uses them to find features lying
                    // entirely outside it.
                    List<int> clipFeatureID = new List<int>();
                    // An error count shared by all windows through ref, so the result cap applies
                    // to the whole run rather than to each window.
                    int errorNum = 0;
                    // Passed by ref. On the first window the export may switch it to a temporary
                    // copy of the database, and later windows then read from that copy.
                    string currentLayerGeoDB = CurrentCheckDataSource.FullPath;
                    // Opened by the first export call, or replaced by the copy, and handed back by
                    // ref for reuse on later calls.
                    IFeatureClass currentFeatureClass = null;
                    // Start OID of the next window; the export call advances it.
                    int startFeatureID = 0;
                    // 分段处理

                    while (true)
                    {
                        using (ComReleaser comReleaser2 = new ComReleaser())
                        {
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始分段检查要素关系正确性", 20);
                            // Each call exports one window of up to 2000 polygons, 50000 polylines
                            // or 100000 other features. Because the last argument is true, the
                            // first call also adds the sourceOID field.
                            IFeatureClass checkFeatureClassOfSegmentation = CreateFeatureClassBaseFilterConditionForBigData(ref currentLayerGeoDB,
                                ref currentFeatureClass, ref startFeatureID, (checkFeatureClass as IDataset).Name, checkObjectWhereCause, out complete, 20, true);
                            comReleaser2.ManageLifetime(checkFeatureClassOfSegmentation);

                            // An empty where clause turns the whole exported window into a layer
                            // for the Clip tool.
                            IFeatureLayer checkFeatureLayerOfSegmentation = checkFeatureClassOfSegmentation.QueryFilterToFeatureLayer("");
                            comReleaser2.ManageLifetime(checkFeatureLayerOfSegmentation);

                            // 裁切
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "正在对要素进行裁切操作", 20);
                            // A GUID-based name gives each window's clip output its own
                            // geodatabase, so no window overwrites another.
                            string tempGdbFullName = Guid.NewGuid().ToString().Replace("-", "");
                            // Clips the window's features to the related layer, leaving only the
                            // parts that lie inside it.
                            IFeatureClass clipCheckFeatureClass = FeatureClassClip(checkFeatureLayerOfSegmentation, relatedFeatureLayer, TempDirectory + "\\" + tempGdbFullName + ".gdb", 20);
                            comReleaser2.ManageLifetime(clipCheckFeatureClass);
                            IFeatureLayer clipCheckFeatureLayer = clipCheckFeatureClass.QueryFilterToFeatureLayer("");
                            comReleaser2.ManageLifetime(clipCheckFeatureLayer);

                            // 融合
                            string dissolveTempGdbFullName = Guid.NewGuid().ToString().Replace("-", "");
                            // Dissolving on sourceOID merges all clipped pieces of one original
                            // line into a single feature, so its total inside length can be
                            // compared with the original length.
                            IFeatureClass clipCheckFeatureClassDissolve = FeatureClassDissolve(clipCheckFeatureLayer, TempDirectory + "\\" + dissolveTempGdbFullName + ".gdb", "sourceOID", 20);
                            comReleaser2.ManageLifetime(clipCheckFeatureClassDissolve);

                            // 比较
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "正在核对要素是否被整体包含", 20);
                            // The boolean result is not checked; CompareFeatureClass logs its own
                            // exceptions.
                            CompareFeatureClass(clipCheckFeatureClassDissolve, checkFeatureClass, filterWorkspace, ref clipFeatureID, ref errorNum);
                            // The export call has already looked ahead to the next window, so the
                            // loop stops right after the last window that held features.
                            if (complete == true)
                            {
                                break;
                            }
                        }
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "已成功检查要素类中的一部分要素", 20);
                    }

                    // 被整体包含（相离错误）关系计算
                    CalculateDisjointError(checkFeatureClass, checkObjectWhereCause, filterWorkspace, clipFeatureID, errorNum);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions rethrown by the export, clip and dissolve helpers end up here. They
                // reach the log with their stack trace, and false makes the dispatcher end the
                // rule as failed.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Exception, enumMessageType.error, "利用裁切法检测被整体包含关系失败，原因为" + ex.Message + "；" + ex.StackTrace, 85);
                return false;
            }
        }
        /// <summary>
        /// 要素裁剪
        /// </summary>
        /// <param name="inputFeatureLayer"></param>
        /// <param name="clipFeatureLayer"></param>
        /// <param name="outFilePath"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        private IFeatureClass FeatureClassClip(IFeatureLayer inputFeatureLayer, IFeatureLayer clipFeatureLayer, string outFilePath, int minProcess, double tolerance = 0)
        {
            // Runs the geoprocessing Clip tool on the two layers' feature classes, writing into a
            // file geodatabase at outFilePath, and opens the result. On failure it logs the
            // exception and every geoprocessor message, then throws a generic exception that
            // LineAreaBeWholeContainsCheckByClip catches.
            ESRI.ArcGIS.Geoprocessor.Geoprocessor geoprocessor = null;
            ESRI.ArcGIS.AnalysisTools.Clip clip = null;
            try
            {

                // CreateGeoDataBase creates the file geodatabase unless something already exists
                // at that path.
                if (!CreateGeoDataBase(outFilePath, enumWorkspaceType.Local))
                    return null;

                // Listed for deletion in Execute's finally block whether or not the clip succeeds.
                _tempFolder.Add(outFilePath);
                try
                {
                    geoprocessor = new ESRI.ArcGIS.Geoprocessor.Geoprocessor();
                }
                catch
                {
                }
                // If the first construction fails, the failure is swallowed above and construction
                // is tried once more here; a second failure goes to the catch.
                geoprocessor = geoprocessor ?? new ESRI.ArcGIS.Geoprocessor.Geoprocessor();
                // Allows the tool to replace an existing output of the same name.
                geoprocessor.OverwriteOutput = true;

                clip = new ESRI.ArcGIS.AnalysisTools.Clip();
                clip.in_features = inputFeatureLayer.FeatureClass;
                clip.clip_features = clipFeatureLayer.FeatureClass;
                // The caller passes no tolerance, so the default of 0 is set. A negative value
                // would leave the tool's own default in place.
                if (tolerance >= 0)
                    clip.cluster_tolerance = tolerance;
                
                // The output is named clip_<input layer>_<clip layer>, and the same string is
                // rebuilt below to open it.
                clip.out_feature_class = outFilePath + @"\clip_" + inputFeatureLayer.Name + "_" + clipFeatureLayer.Name;
                geoprocessor.Execute(clip, null);

                // The returned class belongs to the caller, which registers it with its own
                // releaser.
                return OpenFeatureClass(outFilePath, "clip_" + inputFeatureLayer.Name + "_" + clipFeatureLayer.Name);
            }
            catch (Exception ex)
            {
                // The original exception text goes only to the log; callers see a generic message.
                string msg = @"要素裁剪异常：" + ex.Message + "，位置：" + ex.StackTrace + "。";
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.error, msg, minProcess);
                // 处理检查算子内容
                for (int iGGMessIndex = 0; iGGMessIndex < geoprocessor.MessageCount; iGGMessIndex++)
                {
                    string messInfo = "要素裁剪：" + geoprocessor.GetMessage(iGGMessIndex);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.error, messInfo, minProcess);
                }
                throw new Exception("要素裁剪异常");
            }
            finally
            {
                // The geoprocessor and the tool object are released whether the run succeeds or
                // fails.
                if (geoprocessor != null) { ComReleaser.ReleaseCOMObject(geoprocessor); }
                if (clip != null) { ComReleaser.ReleaseCOMObject(clip); }
            }
        }
        /// <summary>
        /// 要素融合
        /// </summary>
        /// <param name="inputFeatureLayer"></param>
        /// <param name="outFilePath"></param>
        /// <param name="dissolveField"></param>
        /// <param name="minProcess"></param>
        /// <param name="summaryFields"></param>
        /// <returns></returns>
        private IFeatureClass FeatureClassDissolve(IFeatureLayer inputFeatureLayer, string outFilePath, string dissolveField, int minProcess, string summaryFields = "")
        {
            // Runs the Dissolve tool on dissolveField into a file geodatabase at outFilePath and
            // opens the output. Temporary paths and errors are handled as in FeatureClassClip.
            ESRI.ArcGIS.Geoprocessor.Geoprocessor geoprocessor = null;
            ESRI.ArcGIS.DataManagementTools.Dissolve dissolve = null;
            try
            {
                if (!CreateGeoDataBase(outFilePath, enumWorkspaceType.Local))
                    return null;

                _tempFolder.Add(outFilePath);
                try
                {
                    geoprocessor = new ESRI.ArcGIS.Geoprocessor.Geoprocessor();
                }
                catch
                {
                }
                geoprocessor = geoprocessor ?? new ESRI.ArcGIS.Geoprocessor.Geoprocessor();
                geoprocessor.OverwriteOutput = true;

                dissolve = new ESRI.ArcGIS.DataManagementTools.Dissolve();
                dissolve.in_features = inputFeatureLayer.FeatureClass;
                dissolve.dissolve_field = dissolveField;
                // A MEAN statistic on the dissolve field produces a field named MEAN_<field>,
                // which CompareFeatureClass reads back as the original OID. Every piece in a group
                // shares that value, so pieces with sourceOID 17 and 17 give a mean of 17.
                dissolve.statistics_fields = dissolveField + " MEAN";
                // The output is named dissolve_<layer>_<field> and reopened under that name below.
                dissolve.out_feature_class = outFilePath + @"\dissolve_" + inputFeatureLayer.Name + "_" + dissolveField;
                geoprocessor.Execute(dissolve, null);

                // The summaryFields parameter is not used in the tool call; only the MEAN
                // statistic above is requested.
                return OpenFeatureClass(outFilePath, "dissolve_" + inputFeatureLayer.Name + "_" + dissolveField);
            }
            catch (Exception ex)
            {
                string msg = @"要素融合异常：" + ex.Message + "，位置：" + ex.StackTrace + "。";
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.error, msg, minProcess);
                // 处理检查算子内容
                for (int iGGMessIndex = 0; iGGMessIndex < geoprocessor.MessageCount; iGGMessIndex++)
                {
                    string messInfo = "要素融合：" + geoprocessor.GetMessage(iGGMessIndex);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.error, messInfo, minProcess);
                }
                throw new Exception("要素融合异常");
            }
            finally
            {
                if (geoprocessor != null) { ComReleaser.ReleaseCOMObject(geoprocessor); }
                if (dissolve != null) { ComReleaser.ReleaseCOMObject(dissolve); }
            }
        }

        /// <summary>
        /// 创建gdb
        /// </summary>
        /// <param name="path"></param>
        /// <param name="workspaceType"></param>
        /// <returns></returns>
        private bool CreateGeoDataBase(string path, enumWorkspaceType workspaceType = enumWorkspaceType.Local)
        {
            // Returns true at once when a file or directory already exists at the path, or when
            // the path is blank, without checking what is there. Otherwise it opens or creates a
            // workspace of the given type at the path and releases it. Exceptions from the factory
            // propagate to the caller.
            if (File.Exists(path) || Directory.Exists(path) || string.IsNullOrWhiteSpace(path))
                return true;
            IWorkspaceFactory pWSFOutRaw = null;
            IWorkspace pWSOutRaw = null;
            try
            {
                pWSFOutRaw = WorkspaceFactoryUtil.Create(workspaceType);
                // Both null-conditional calls leave the workspace null if no factory is returned,
                // and true is still returned in that case.
                pWSOutRaw = pWSFOutRaw?.OpenOrCreateWorkspace(path);
                return true;
            }
            finally
            {
                // The workspace and factory are released in finally; the factory also receives
                // UnLock before it is released.
                if (pWSOutRaw != null) { ComReleaser.ReleaseCOMObject(pWSOutRaw); }
                if (pWSFOutRaw != null) { pWSFOutRaw?.UnLock(); }
                if (pWSFOutRaw != null) { ComReleaser.ReleaseCOMObject(pWSFOutRaw); }
            }
        }
        /// <summary>
        /// 打开要素类
        /// </summary>
        /// <param name="geoDataPath"></param>
        /// <param name="layer"></param>
        /// <returns></returns>
        private IFeatureClass OpenFeatureClass(string geoDataPath, string layer)
        {
            // Opens the workspace at geoDataPath with a factory chosen from the path and returns
            // the named feature class. A null workspace throws, and a workspace that is not a
            // feature workspace yields null. The caller owns the returned class.
            IWorkspaceFactory workspaceFactory = null;
            IWorkspace workspace = null;
            IFeatureWorkspace featureWorkspace = null;
            try
            {
                workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(geoDataPath);
                workspace = workspaceFactory?.OpenWorkspace(geoDataPath);
                // The message names the path that could not be opened.
                if (workspace == null)
                    throw new Exception("数据[" + geoDataPath + "]打开失败");
                featureWorkspace = workspace as IFeatureWorkspace;
                // The workspace and factory stay unreleased here; the returned class depends on
                // them.
                return featureWorkspace?.OpenFeatureClass(layer);
            }
            finally
            {
            }
        }
        /// <summary>
        /// 要素导出:将属性过滤出来的要素分段导出到一个新的gdb中
        /// </summary>
        /// <param name="databasePath">输入数据所在的路径</param>
        /// <param name="featureClass">输入的要素类</param>
        /// <param name="startFeatureId">本段起始要素号</param>
        /// <param name="currentLayerName">图层名称</param>
        /// <param name="filterWhereCause">属性过滤条件</param>
        /// <param name="completeState">是否已全部导出</param>
        /// <param name="minProcess"></param>
        /// <param name="isAddOIDFields">是否添加溯源字段</param>
        /// <returns>生成一个输出要素类的gdb</returns>
        private IFeatureClass CreateFeatureClassBaseFilterConditionForBigData(ref string databasePath, ref IFeatureClass featureClass, ref int startFeatureId, string currentLayerName, string filterWhereCause,
            out bool completeState, int minProcess, bool isAddOIDFields = false)
        {
            // 起始号范围约束
            startFeatureId = startFeatureId < 2 ? 0 : startFeatureId;
            // The line above pulls a start below 2 down to 0, so 0 and 1 both mean the first
            // window. completeState starts as true and is recomputed below.
            completeState = true;

            // Opened from databasePath only on the first call; later calls receive the class back
            // through the ref parameter.
            featureClass = featureClass ?? OpenFeatureClass(databasePath, currentLayerName);

            // 批量数据查询判断
            int handlerCount = featureClass.ShapeType == esriGeometryType.esriGeometryPolygon ? 2000 : (featureClass.ShapeType == esriGeometryType.esriGeometryPolyline ? 50000 : 100000);

            // The window size was chosen above by shape type: 2000 for polygons, 50000 for
            // polylines, 100000 otherwise. Only the first call starts at 0; after it the start is
            // at least one window size, so this flag is false on every later call.
            bool isFirstSegment = startFeatureId < 1;
            // Moves the start forward past windows with no matching features, so a gap in the OID
            // range does not end the export early.
            startFeatureId = SkipEmptyWindows(featureClass, filterWhereCause, startFeatureId, handlerCount);

            // Counts the matching features in [start, start + window). A where clause is wrapped
            // in parentheses so an OR inside it cannot escape the AND. For polylines with start 0,
            // the window covers OIDs 0 to 49999.
            QueryFilter queryFilter = new QueryFilterClass();
            queryFilter.WhereClause = string.IsNullOrWhiteSpace(filterWhereCause) ?
                $"{featureClass.OIDFieldName} >= {startFeatureId} AND {featureClass.OIDFieldName} < {startFeatureId + handlerCount}" :
                $"({filterWhereCause}) AND {featureClass.OIDFieldName} >= {startFeatureId} AND {featureClass.OIDFieldName} < {startFeatureId + handlerCount}";

            // This count decides whether there is anything left to export.
            int queryFilterCount = featureClass.FeatureCount(queryFilter);

            // 完成状态，当查询要素个数小于1时，判定检查完成
            completeState = queryFilterCount < 1;
            // When no features are left, the caller gets null with completeState set to true.
            if (completeState)
                return null;

            // Integer field that stores each feature's original OID. Output feature classes get
            // OIDs of their own, while this value travels through select, clip and dissolve.
            string propertyField = "sourceOID";
            ESRI.ArcGIS.Geoprocessor.Geoprocessor geoprocessor = null;
            ESRI.ArcGIS.AnalysisTools.Select select = null;
            // 如果需要溯源字段
            if (isFirstSegment & isAddOIDFields && featureClass.Fields.FindField(propertyField) < 0)
            {
                // On the first window, if the field is missing, the source database is copied into
                // a GUID-named folder under TempDirectory and the field is added to the copy, so
                // the source data keeps its schema.
                string tempName = TempDirectory + "\\" + Guid.NewGuid().ToString().Replace("-", "");
                tempName = tempName + "\\" + Path.GetFileName(databasePath);
                _tempFolder.Add(tempName);
                // A path that is a file is copied as one file; anything else, such as a file
                // geodatabase folder, is copied recursively by CopyDirectory.
                if (File.Exists(databasePath))
                {
                    var ss = WorkspaceFactoryUtil.CreateFromPath(databasePath);
                    var sss = ss?.OpenWorkspace(databasePath);
                    if (sss != null)
                    {
                        ComReleaser.ReleaseCOMObject(sss);
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(tempName));
                    // If the first copy throws, the code waits 100 ms and tries once more; a
                    // second failure propagates.
                    try
                    {
                        File.Copy(databasePath, tempName);
                    }
                    catch
                    {
                        System.Threading.Thread.Sleep(100);
                        File.Copy(databasePath, tempName);
                    }

                }
                else
                {
                    // Files already present in the target folder are kept as they are.
                    CopyDirectory(databasePath, tempName);
                }

                // From here on, both the path and the class, which go back to the caller by ref,
                // point at the copy, so later windows read features that carry sourceOID.
                databasePath = tempName;
                featureClass = OpenFeatureClass(databasePath, currentLayerName);
                InsertField(featureClass, propertyField, esriFieldType.esriFieldTypeInteger, "");
                // Fills sourceOID with each row's OID, so in the copy sourceOID equals the OID.
                InitOIDFields(featureClass, propertyField, minProcess);
            }

            try
            {
                // Each window gets its own geodatabase named <layer>_<start>.gdb inside a new GUID
                // folder under TempDirectory.
                string tempName = $"{TempDirectory}\\{Guid.NewGuid().ToString().Replace("-", "")}\\{currentLayerName}_{startFeatureId}.gdb";
                if (!CreateGeoDataBase(tempName, enumWorkspaceType.Local))
                    return null;
                _tempFolder.Add(tempName);
                try
                {
                    geoprocessor = new ESRI.ArcGIS.Geoprocessor.Geoprocessor();
                }
                catch
                {
                }
                geoprocessor = geoprocessor ?? new ESRI.ArcGIS.Geoprocessor.Geoprocessor();
                geoprocessor.OverwriteOutput = true;

                select = new ESRI.ArcGIS.AnalysisTools.Select();
                select.in_features = featureClass;
                // The same window clause as the count above, so exactly the counted features are
                // exported.
                select.where_clause = string.IsNullOrWhiteSpace(filterWhereCause) ?
                    $"{featureClass.OIDFieldName} >= {startFeatureId} AND {featureClass.OIDFieldName} < {startFeatureId + handlerCount}" :
                    $"({filterWhereCause}) AND {featureClass.OIDFieldName} >= {startFeatureId} AND {featureClass.OIDFieldName} < {startFeatureId + handlerCount}";
                // The exported class keeps the layer name, which is the name used to reopen it
                // below.
                select.out_feature_class = tempName + @"\" + currentLayerName;
                geoprocessor.Execute(select, null);
                // This advances the window past any empty windows. The next query counts features
                // in the following non-empty window, so completeState becomes true only when no
                // matching features remain.
                startFeatureId = SkipEmptyWindows(featureClass, filterWhereCause, startFeatureId + handlerCount, handlerCount);

                // A fresh filter counts the next window, so completeState tells the caller whether
                // another call would export anything.
                queryFilter = new QueryFilterClass();
                queryFilter.WhereClause = string.IsNullOrWhiteSpace(filterWhereCause) ?
                    $"{featureClass.OIDFieldName} >= {startFeatureId} AND {featureClass.OIDFieldName} < {startFeatureId + handlerCount}" :
                    $"({filterWhereCause}) AND {featureClass.OIDFieldName} >= {startFeatureId} AND {featureClass.OIDFieldName} < {startFeatureId + handlerCount}";
                queryFilterCount = featureClass.FeatureCount(queryFilter);
                // 完成状态，当查询要素个数小于1时，判定检查完成
                completeState = queryFilterCount < 1;

                // Returns the exported window; the caller owns it.
                return OpenFeatureClass(tempName, currentLayerName);
            }
            catch (Exception ex)
            {
                // As in the clip and dissolve helpers, the details go to the log and a generic
                // exception reaches the caller.
                string msg = @"图层分段导出异常：" + ex.Message + "，位置：" + ex.StackTrace + "。";
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.error, msg, minProcess);
                // 处理检查算子内容
                for (int iGGMessIndex = 0; iGGMessIndex < geoprocessor.MessageCount; iGGMessIndex++)
                {
                    string messInfo = "图层分段导出：" + geoprocessor.GetMessage(iGGMessIndex);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.error, messInfo, minProcess);
                }
                throw new Exception("图层分段导出异常");
            }
            finally
            {
                if (geoprocessor != null) { ComReleaser.ReleaseCOMObject(geoprocessor); }
                if (select != null) { ComReleaser.ReleaseCOMObject(select); }
                if (queryFilter != null) { ComReleaser.ReleaseCOMObject(queryFilter); }
            }


        }
        /// <summary>
        /// Returns the start of the first window, at or after startFeatureId, that holds a matching
        /// feature. For an empty window it checks whether any match lies further on; if none does,
        /// it returns the empty window's start, and the caller's count then marks the export
        /// complete. Example with window 2000, start 0 and only OID 4500 matching: [0,2000) is
        /// empty, move to 2000; [2000,4000) is empty, move to 4000; [4000,6000) holds 4500, so 4000
        /// is returned.
        /// </summary>
        private int SkipEmptyWindows(IFeatureClass featureClass, string filterWhereCause, int startFeatureId, int handlerCount)
        {
            // With no where clause there is no prefix, and only the OID range is tested.
            string prefix = string.IsNullOrWhiteSpace(filterWhereCause) ? "" : $"({filterWhereCause}) AND ";
            IQueryFilter filter = new QueryFilterClass();
            try
            {
                filter.WhereClause = $"{prefix}{featureClass.OIDFieldName} >= {startFeatureId} AND {featureClass.OIDFieldName} < {startFeatureId + handlerCount}";
                // Loops only while the current window is empty.
                while (featureClass.FeatureCount(filter) < 1)
                {
                    // Looks for any match beyond the current window, not just in the next window.
                    filter.WhereClause = $"{prefix}{featureClass.OIDFieldName} >= {startFeatureId + handlerCount}";
                    if (featureClass.FeatureCount(filter) < 1)
                        break;
                    // Advances by exactly one window, so the returned start stays aligned to
                    // multiples of handlerCount counted from the original start.
                    startFeatureId = startFeatureId + handlerCount;
                    filter.WhereClause = $"{prefix}{featureClass.OIDFieldName} >= {startFeatureId} AND {featureClass.OIDFieldName} < {startFeatureId + handlerCount}";
                }
            }
            finally
            {
                // The filter is released even if a count throws.
                ComReleaser.ReleaseCOMObject(filter);
            }
            return startFeatureId;
        }
        /// <summary>
        /// 目录复制
        /// </summary>
        /// <param name="sourceDirPath"></param>
        /// <param name="saveDirPath"></param>
        private void CopyDirectory(string sourceDirPath, string saveDirPath)
        {

            //创建目标文件夹
            if (!Directory.Exists(saveDirPath))
            {
                Directory.CreateDirectory(saveDirPath);
            }
            //拷贝文件夹下的所有文件
            string[] files = Directory.GetFiles(sourceDirPath);
            // Files already in the target are skipped rather than overwritten, even though the
            // copy call below allows overwriting.
            foreach (string file in files)
            {
                string pFileName = saveDirPath + @"\" + Path.GetFileName(file);
                if (File.Exists(pFileName))
                {
                    continue;
                }
                else
                {
                    File.Copy(file, saveDirPath + @"\" + Path.GetFileName(file), true);
                }
            }

            //递归拷贝子目录

            string[] dirs = Directory.GetDirectories(sourceDirPath);
            foreach (string dir in dirs)
            {
                // Each subdirectory is copied recursively under the same name inside the target.
                CopyDirectory(dir, saveDirPath + @"\" + Path.GetFileName(dir));
            }
        }
        /// <summary>
        /// 插入字段
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldType"></param>
        /// <param name="fieldAliasName"></param>
        private void InsertField(IFeatureClass featureClass, string fieldName, esriFieldType fieldType, string fieldAliasName = "")
        {
            // Adds a nullable, editable field with the given type and alias to the feature class's
            // stored schema. Here it is called only on the temporary copy.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //创建一个Field对象，并定义字段属性
                IFieldEdit fieldEdit = new FieldClass();
                comReleaser.ManageLifetime(fieldEdit);
                fieldEdit.Name_2 = fieldName;
                fieldEdit.AliasName_2 = fieldAliasName;
                fieldEdit.Type_2 = fieldType;
                fieldEdit.IsNullable_2 = true;
                fieldEdit.Editable_2 = true;
                // AddField changes the stored schema of the class it is called on.
                featureClass.AddField(fieldEdit);
            }
        }
        /// <summary>
        /// 初始化溯源字段
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="OIDField"></param>
        /// <param name="minProcess"></param>
        private void InitOIDFields(IFeatureClass featureClass, string OIDField, int minProcess)
        {
            // Runs the Calculate Field tool to copy each row's OID into OIDField, so the value
            // follows the row through later exports. Failures are logged with the geoprocessor
            // messages and rethrown as a generic exception.
            ESRI.ArcGIS.Geoprocessor.Geoprocessor geoprocessor = null;
            ESRI.ArcGIS.DataManagementTools.CalculateField calculateField = null;
            try
            {
                try
                {
                    geoprocessor = new ESRI.ArcGIS.Geoprocessor.Geoprocessor();
                }
                catch
                {
                }
                geoprocessor = geoprocessor ?? new ESRI.ArcGIS.Geoprocessor.Geoprocessor();
                geoprocessor.OverwriteOutput = true;

                calculateField = new ESRI.ArcGIS.DataManagementTools.CalculateField();
                calculateField.in_table = featureClass;
                calculateField.field = OIDField;
                // In a Python expression !name! stands for the value of field name, so with an OID
                // field called OBJECTID the expression copies each row's OBJECTID.
                calculateField.expression = $"!{featureClass.OIDFieldName}!";
                // Selects the Python parser that understands the !field! syntax used above.
                calculateField.expression_type = "PYTHON_9.3";

                geoprocessor.Execute(calculateField, null);
            }
            catch (Exception ex)
            {
                string msg = @"溯源字段属性值初始化异常：" + ex.Message + "，位置：" + ex.StackTrace + "。";
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.error, msg, minProcess);
                // 处理检查算子内容
                for (int iGGMessIndex = 0; iGGMessIndex < geoprocessor.MessageCount; iGGMessIndex++)
                {
                    string messInfo = "溯源字段属性值初始化：" + geoprocessor.GetMessage(iGGMessIndex);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.error, messInfo, minProcess);
                }
                throw new Exception("溯源字段属性值初始化异常");
            }
            finally
            {
                if (geoprocessor != null) { ComReleaser.ReleaseCOMObject(geoprocessor); }
                if (calculateField != null) { ComReleaser.ReleaseCOMObject(calculateField); }
            }
        }

        /// <summary>
        /// 通过相关要素类没有被裁剪到的要素,计算差异性错误
        /// </summary>
        /// <param name="clipCheckFeatureClass"></param>
        /// <param name="checkFeatureClass"></param>
        /// <param name="filterWorkspace"></param>
        /// <param name="clipFeatureID"></param>
        /// <param name="errorNum"></param>
        /// <returns></returns>
        protected virtual bool CompareFeatureClass(IFeatureClass clipCheckFeatureClass, IFeatureClass checkFeatureClass,
            IWorkspace filterWorkspace, ref List<int> clipFeatureID, ref int errorNum)
        {
            // For each dissolved clip result, compares the inside length with the original
            // feature's length. When the gap exceeds ten times the XY tolerance, it reports the
            // uncovered part of the original as not wholly contained. Every OID it sees is added
            // to clipFeatureID. It returns false when MEAN_sourceOID is missing, or after logging
            // an exception.
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    // The dissolve step names this field; without it no OID can be traced back,
                    // and no records are produced.
                    int oidfield = clipCheckFeatureClass.Fields.FindField("MEAN_sourceOID");
                    if (oidfield < 0)
                        return false;
                    // 容差，超过此值认为要素线长度不同，相差超过此值认为被整体包含异常
                    ISpatialReferenceTolerance pSpatialReferenceTolerance = (checkFeatureClass as IGeoDataset).SpatialReference as ISpatialReferenceTolerance;
                    // With an XY tolerance of 0.001 the threshold is 0.01. An original 100 units
                    // long clipped to 99.995 passes, while one clipped to 98 is examined further.
                    double xyTolerance = pSpatialReferenceTolerance.XYTolerance * 10;
                    comReleaser.ManageLifetime(pSpatialReferenceTolerance);

                    // Reads every dissolved feature, with no filter, through a recycling cursor.
                    IFeatureCursor featureCursor = clipCheckFeatureClass.Search(null, true);
                    comReleaser.ManageLifetime(featureCursor);
                    IFeature clipCheckFeature = null;
                    comReleaser.ManageLifetime(clipCheckFeature);
                    while ((clipCheckFeature = featureCursor.NextFeature()) != null)
                    {
                        using (ComReleaser comReleaser1 = new ComReleaser())
                        {
                            // MEAN_sourceOID holds the original OID, and Convert.ToInt32 turns the
                            // numeric field value into an int.
                            int oid = Convert.ToInt32(clipCheckFeature.Value[oidfield]);
                            // Duplicates are not added, so each OID appears only once however many
                            // windows or pieces mention it.
                            if (!clipFeatureID.Contains(oid))
                                clipFeatureID.Add(oid);

                            // The original is read from checkFeatureClass, the class passed in by
                            // the caller, using the OID carried through select, clip and dissolve.
                            IFeature checkFeature = checkFeatureClass.GetFeature(oid);
                            comReleaser1.ManageLifetime(checkFeature);

                            // SpatialRelationValidity rejects polygon check classes for the
                            // whole-contain relations, so through the dispatch both shapes here
                            // are polylines.
                            double clipLen = (clipCheckFeature.Shape as IPolyline).Length;
                            double checkLen = (checkFeature.Shape as IPolyline).Length;

                            if (checkLen - clipLen > xyTolerance)
                            {
                                // 计算差异性区域
                                IGeometry checkGeometry = checkFeature.ShapeCopy;
                                comReleaser1.ManageLifetime(checkGeometry);
                                IGeometry resultGeometry = checkGeometry;
                                comReleaser1.ManageLifetime(resultGeometry);
                                try
                                {
                                    // The original minus its inside pieces is the uncovered part.
                                    // If this fails, a warning is logged and only this feature is
                                    // skipped.
                                    resultGeometry = GeometryUtil.DifferenceTopologicalOperator(checkGeometry, clipCheckFeature.Shape);
                                }
                                catch (Exception ex)
                                {
                                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.warning,
                                        "图层" + checkFeatureClass.GetName() + "中ID为" + oid.ToString() + "的要素计算差异区域失败【函数：DifferenceTopologicalOperator】，原因为：" + ex.Message + "；"
                                        + ex.StackTrace, 85);
                                    continue;
                                }

                                // 线的过滤逻辑：线长度是否小于最小检查面积控制值--》要素过滤图层--》控制值界面移除
                                bool filterResult = FilterResult(filterWorkspace, checkGeometry);
                                if (filterResult)
                                {
                                    continue;
                                }
                                else
                                {
                                    // The uncovered part must itself reach MinAreaOrLength: with
                                    // MinAreaOrLength 1, an uncovered stretch 0.4 long is not
                                    // reported.
                                    double sum = (resultGeometry as IPolyline).Length;
                                    if (sum < this.MinAreaOrLength)  // 近似平行的重复边，将不报错
                                    {
                                        continue;
                                    }

                                    errorNum++;
                                    // Records are written while the running count stays below
                                    // MaxAllowResultNum. With 500, errors 1 to 499 get their own
                                    // records, and the 500th adds one summary record and ends this
                                    // window's loop.
                                    if (errorNum < this.MaxAllowResultNum)
                                    {
                                        string msg = "图层" + checkFeatureClass.GetName() + "中ID为" + oid.ToString() + "的要素未被相关图层整体包含";
                                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.shape, msg, 1, resultGeometry);
                                        RecordCollection.Add(record);
                                    }
                                    else
                                    {
                                        // The summary record has no geometry.
                                        string msg = "图层" + checkFeatureClass.GetName() + "中存在大量未被相关图层整体包含的要素";
                                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.shape, msg, 1, null);
                                        RecordCollection.Add(record);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                }
                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Exception, enumMessageType.error, "利用裁切法检测被整体包含关系失败【函数：CompareFeatureClass】，原因为：" + ex.Message + "；" + ex.StackTrace, 85);
                return false;
            }
        }



        /// <summary>
        /// Acts only for BeWholeContainDisjointIsError. It reports check features that match the
        /// where clause but whose OIDs never appeared in any clipped output, meaning features with
        /// no part inside the related layer. errorNum arrives by value carrying the comparison's
        /// count, so these records share that budget, but changes made here do not flow back.
        /// </summary>
        protected virtual bool CalculateDisjointError(IFeatureClass checkFeatureClass, string checkObjectWhereCause, IWorkspace filterWorkspace, List<int> clipFeatureID, int errorNum)
        {
            try
            {
                // Every other relation returns true at once with no records.
                if (!(SpatialRelation == enumLineAreaRelation.BeWholeContainDisjointIsError))
                    return true;

                // The full where-clause selection is scanned, and clipFeatureID supplies the OIDs
                // to skip.
                ISelectionSet checkObjectSelectionSet = checkFeatureClass.GetSelectionSet(checkObjectWhereCause);
                IEnumIDs enumIDs = checkObjectSelectionSet.IDs;
                enumIDs.Reset();
                int int32_ID;
                while ((int32_ID = enumIDs.Next()) != -1)
                {
                    // An OID seen in any clipped output had some part inside the related layer and
                    // is handled by the comparison instead.
                    if (clipFeatureID.Contains(int32_ID))
                    {
                        continue;
                    }
                    else
                    {
                        IFeature checkFeature = checkFeatureClass.GetFeature(int32_ID);
                        // FilterResult applies the length threshold and the filter object to the
                        // whole feature; filtered features are released and skipped.
                        bool filterResult = FilterResult(filterWorkspace, checkFeature.Shape);

                        if (filterResult)
                        {
                            ComReleaser.ReleaseCOMObject(checkFeature);
                        }
                        else
                        {
                            errorNum++;
                            // The cap here is MaxAllowResultNum + 3. With 500 and 10 errors
                            // already counted, records continue until the count reaches 503, where
                            // one summary record ends the loop.
                            if (errorNum < this.MaxAllowResultNum + 3)
                            {

                                string msg = "图层" + checkFeatureClass.GetName() + "中ID为" + int32_ID.ToString() + "的要素与相关图层相离或相接";
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.shape, msg, 1, checkFeature.Shape);
                                RecordCollection.Add(record);
                                ComReleaser.ReleaseCOMObject(checkFeature);

                            }
                            else
                            {
                                // The summary record has no geometry and stops the scan.
                                string msg = "图层" + checkFeatureClass.GetName() + "中存在大量与相关图层相离或相接的要素";
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.shape, msg, 1, null);
                                RecordCollection.Add(record);
                                break;
                            }
                        }
                    }
                }
                // Released on normal completion. An exception goes to the catch, which logs the
                // stack trace and returns false.
                ComReleaser.ReleaseCOMObject(checkObjectSelectionSet);
                ComReleaser.ReleaseCOMObject(enumIDs);

                return true;
            }
            catch (Exception ex)
            {
                // The log names CompareFeatureClass as its source and carries only the stack
                // trace.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Exception, enumMessageType.error, "利用裁切法检测被整体包含关系失败【函数：CompareFeatureClass】，原因为" + ex.StackTrace, 85);
                return false;
            }
        }


        /// <summary>
        /// 将线的端点转化为点集合
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public static IPointCollection GetEndPointCollectionFromPolyline(IGeometry geometry)
        {
            // Collects the first and last vertex of every path of a polyline into a new
            // multipoint. A three-part polyline yields six points, and a closed path contributes
            // the same location twice.
            IPointCollection pointCollection = new MultipointClass();
            IGeometryCollection geometryCollection = geometry as IGeometryCollection;
            // The geometry is treated as a geometry collection of paths, which holds for
            // polylines.
            for (int i = 0; i < geometryCollection.GeometryCount; i++)
            {
                IPath path = geometryCollection.Geometry[i] as IPath;
                IPointCollection tempPointCollection = path as IPointCollection;
                pointCollection.AddPoint(tempPointCollection.Point[0]);
                pointCollection.AddPoint(tempPointCollection.Point[tempPointCollection.PointCount - 1]);

            }
            return pointCollection;
        }

        /// <summary>
        /// 检查算子检查对象要素类与相关对象要素类选择的空间关系是否符合要求
        /// </summary>
        /// <param name="checkFeatureClass">检查对象要素类</param>
        /// <param name="relatedFeatureClass">相关对象要素类</param>
        /// <returns>不符合要求返回False并创建要素间空间关系错误记录，否则返回True</returns>
        protected virtual bool SpatialRelationValidity(IFeatureClass checkFeatureClass, IFeatureClass relatedFeatureClass)
        {
            // Rejects relations that do not suit the check layer's shape. Polylines may not use
            // Contains or NoContain. Polygons may not use BeContain, NoBeContain, any of the four
            // whole-contain relations, or either Cross relation. A polygon layer with Intersect
            // passes, while a polygon layer with BeContain gets a parameter-error record and
            // false. Other shape types always pass.
            if (checkFeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline &&
                (SpatialRelation == enumLineAreaRelation.Contains || SpatialRelation == enumLineAreaRelation.NoContain))
            {
                CreateFeatureSpatialRelationErrorRecord(checkFeatureClass, relatedFeatureClass);

                return false;
            }
            else if (checkFeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon &&
                (!(SpatialRelation != enumLineAreaRelation.BeContain &&
                 SpatialRelation != enumLineAreaRelation.NoBeContain &&
                 SpatialRelation != enumLineAreaRelation.BeWholeContainByAreaBoundaryDisjointIsError &&
                 SpatialRelation != enumLineAreaRelation.BeWholeContainByAreaBoundaryDisjointIsRight &&
                 SpatialRelation != enumLineAreaRelation.BeWholeContainDisjointIsError &&
                 SpatialRelation != enumLineAreaRelation.BeWholeContainDisjointIsRight &&
                 SpatialRelation != enumLineAreaRelation.CrossDisjointIsError) || SpatialRelation == enumLineAreaRelation.CrossDisjointIsRight))
            {
                // The negated chain of inequalities is true exactly when the relation equals one
                // of the listed values, and the OR adds CrossDisjointIsRight.
                CreateFeatureSpatialRelationErrorRecord(checkFeatureClass, relatedFeatureClass);

                return false;
            }


            // Reached for every combination not rejected above.
            return true;
        }
        /// <summary>
        /// 依据检查对象要素类与相关对象要素类选择的空间关系创建错误记录
        /// </summary>
        /// <param name="checkFeatureClass"></param>
        /// <param name="relatedFeatureClass"></param>
        protected virtual void CreateFeatureSpatialRelationErrorRecord(IFeatureClass checkFeatureClass, IFeatureClass relatedFeatureClass)
        {
            // The message names both layers and the relation's display name. It is recorded as a
            // parameter error with no geometry.
            string msg = "设定的要素空间关系【检查图层" + checkFeatureClass.GetName() + SpatialRelation.ToDisplayName() + "相关图层" + relatedFeatureClass.GetName() + "】不合理，请重新配置参数";
            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.paramError, enumFaultType.Undefined, msg, 1, null);

            RecordCollection.Add(record);
        }
        /// <summary>
        /// 通过过滤图层以及最小面积或长度过滤要素，并输出符合要求的错误记录
        /// </summary>
        /// <param name="filterSelectionSetOnCheckData">初始检查结果记录要素集合</param>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="relatedObjectWhereCause"></param>
        /// <param name="spatialRelEnum"></param>
        protected virtual void WriteErrorRecordWithFilterByAreaOrLength(ISelectionSet filterSelectionSetOnCheckData, IFeatureClass checkObjectFeatureClass, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, esriSpatialRelEnum spatialRelEnum)
        {
            // Writes one record for each pair of an offending check feature and a related feature
            // found under spatialRelEnum. A pair is skipped when its one-dimensional intersection
            // measures less than MinAreaOrLength. Each fetched feature and geometry is released as
            // the loop goes.
            if (filterSelectionSetOnCheckData.Count > 0)
            {
                IEnumIDs iDs = filterSelectionSetOnCheckData.IDs;

                iDs.Reset();
                int int32_ID;
                while ((int32_ID = iDs.Next()) != -1)
                {
                    IFeature checkObjectFeature = checkObjectFeatureClass.GetFeature(int32_ID);
                    IGeometry geometry = checkObjectFeature.ShapeCopy;
                    // The related IDs come from a query with the related where clause, this
                    // feature's geometry and the given relation.
                    List<int> relatedObjectIdList = relatedObjectFeatureClass.QueryFilterToFeatureIDList(relatedObjectWhereCause, geometry, spatialRelEnum);
                    // The topological view of the check geometry is reused for every related
                    // feature of this check feature.
                    ITopologicalOperator2 geometryTop = geometry as ITopologicalOperator2;
                    for (int i = 0; i < relatedObjectIdList.Count; i++)
                    {
                        IFeature relatedFeature = relatedObjectFeatureClass.GetFeature(relatedObjectIdList[i]);
                        IGeometry relatedGeometry = relatedFeature.ShapeCopy;
                        // The references are compared as objects, so two separate but equal
                        // spatial reference objects also cause the check geometry to be projected
                        // into the related reference.
                        if (!((object)geometry.SpatialReference == (object)relatedGeometry.SpatialReference))
                        {
                            geometry.Project(relatedGeometry.SpatialReference);
                        }

                        // Only the one-dimensional part of the intersection is kept, which is the
                        // shared line length.
                        IGeometry intersectGeometry = GeometryUtil.GetIntersectGeometry(geometryTop, relatedGeometry, esriGeometryDimension.esriGeometry1Dimension);

                        if (MinAreaOrLength != -1)
                        {
                            double area = ResultFilter.CalGeometryValue(intersectGeometry);
                            // With MinAreaOrLength 2, a shared stretch 1.5 long is skipped and its
                            // objects released, while one 2.5 long is reported.
                            if (area < this.MinAreaOrLength)  // 近似平行的重复边，将不报错
                            {
                                if (intersectGeometry != null) { ComReleaser.ReleaseCOMObject(intersectGeometry); }
                                if (relatedFeature != null) { ComReleaser.ReleaseCOMObject(relatedFeature); }
                                if (relatedGeometry != null) { ComReleaser.ReleaseCOMObject(relatedGeometry); }
                                continue;
                            }
                        }

                        // A null or empty intersection falls back to a clone of the check
                        // geometry, so the record still has a shape.
                        if (intersectGeometry == null || intersectGeometry.IsEmpty)
                            intersectGeometry = (geometry as IClone).Clone() as IGeometry;

                        // The message names both layers and both IDs, so a check feature meeting
                        // three related features produces three records.
                        string self_defination_msg = "图层" + checkObjectFeatureClass.GetName() + "中ID为" + int32_ID.ToString() + "的要素与图层" + relatedObjectFeatureClass.GetName() + "中ID为" + relatedObjectIdList[i].ToString() + "的要素相交";
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.shape, self_defination_msg, 1, intersectGeometry);
                        RecordCollection.Add(record);
                        if (intersectGeometry != null) { ComReleaser.ReleaseCOMObject(intersectGeometry); }
                        if (relatedFeature != null) { ComReleaser.ReleaseCOMObject(relatedFeature); }
                        if (relatedGeometry != null) { ComReleaser.ReleaseCOMObject(relatedGeometry); }
                    }
                    // Released once all related features of this check feature have been handled.
                    if (checkObjectFeature != null) { ComReleaser.ReleaseCOMObject(checkObjectFeature); }
                    if (geometry != null) { ComReleaser.ReleaseCOMObject(geometry); }
                    if (geometryTop != null) { ComReleaser.ReleaseCOMObject(geometryTop); }
                }
                if (iDs != null) { ComReleaser.ReleaseCOMObject(iDs); }
            }
        }
        /// <summary>
        /// 获取过滤选择集
        /// </summary>
        /// <param name="filterWorkspace">用于过滤的数据所在的工作空间</param>
        /// <param name="checkFeatureClass">从此数据中获取要素集</param>
        /// <param name="checkSelectionSet">检查算子获取的初始要素集</param>
        /// <returns>过滤后的要素集</returns>
        protected virtual ISelectionSet GetFilterSelectionSet(IWorkspace filterWorkspace, IFeatureClass checkFeatureClass, ISelectionSet checkSelectionSet)
        {
            // Applies FilterObject and FilterBuffer to the selection through
            // ResultFilter.FilterSelectionSet and returns the filtered set.
            string msg = string.Empty;
            var result = ResultFilter.FilterSelectionSet(this.FilterObject, filterWorkspace, this.FilterBuffer, checkFeatureClass, checkSelectionSet, out msg);
            // A non-empty message is logged as a warning and the returned set is still used, so a
            // filter problem does not stop the check.
            if (!string.IsNullOrEmpty(msg))
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.warning, $"线面关系检查时结果过滤失败,原因为：{msg}", 88);
            return result;
        }

        /// <summary>
        /// Opens a workspace for CurrentCheckDataSource.FullPath with a factory chosen from that
        /// path. Failures are logged as failed with progress 0 and reported as false. The caller
        /// releases the returned workspace.
        /// </summary>
        protected virtual bool GetCheckObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;
            try
            {
                // The factory itself is not released here.
                IWorkspaceFactory pWSF = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = pWSF.OpenWorkspace(CurrentCheckDataSource.FullPath);
                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.failed, enumMessageType.error, "获取检查对象工作空间失败，" + ex.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// Opens the same path as GetCheckObjectWorkspace, so related layers are looked up in the
        /// check data source.
        /// </summary>
        protected virtual bool GetRelatedObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;
            try
            {
                IWorkspaceFactory pWSF = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = pWSF.OpenWorkspace(CurrentCheckDataSource.FullPath);
                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.failed, enumMessageType.error, "获取相关对象工作空间失败，" + ex.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// Also opens CurrentCheckDataSource.FullPath, so the filter workspace is the check data
        /// source as well.
        /// </summary>
        protected virtual bool GetFilterObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;
            try
            {
                IWorkspaceFactory pWSF = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = pWSF.OpenWorkspace(CurrentCheckDataSource.FullPath);
                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.failed, enumMessageType.error, "获取过滤对象工作空间失败，" + ex.Message, 0);
                return false;
            }
        }
        /// <summary>
        /// Percentage reported by the topology path; the value is stored in _currentProgress.
        /// </summary>
        protected float CurrentProgress
        {
            get => this._currentProgress;
            set
            {
                // The setter clamps to 0..100: -5 stores 0, 150 stores 100 and 42 stores 42. NaN
                // passes none of the three tests and leaves the stored value unchanged.
                if (value < 0f)
                {
                    _currentProgress = 0f;
                }

                if (value > 100f)
                {
                    _currentProgress = 100f;
                }
                if (value >= 0 && value <= 100)
                {
                    _currentProgress = value;
                }

            }
        }

        /// <summary>
        /// Checks the ByAreaBoundary whole-contain relations by building an
        /// esriTRTLineCoveredByAreaBoundary rule, under which check lines must lie on the
        /// boundaries of the related area features, and running it through TopologyCheckTool. The
        /// topology errors then become records. Progress moves by 80 for the check and 10 for
        /// output, and this method logs the rule as finished itself.
        /// </summary>
        protected virtual void LineAreaBeWholeContainsCheckByTopology(GeoObjectValue.DatasetObjectValue checkDatasetObject, GeoObjectValue.DatasetObjectValue relatedDatasetObject)
        {
            // Progress span given to the topology run; it is reset to 10 for the output stage.
            float eachProcess = 80;

            TopologyRuleDescriptionCollection topologyRules = new TopologyRuleDescriptionCollection();
            // The rule name joins the check name, the rule type and the related name, so datasets
            // A and B give AesriTRTLineCoveredByAreaBoundaryB.
            topologyRules.Add(new TopologyRuleDescription(checkDatasetObject.Name + "esriTRTLineCoveredByAreaBoundary" + relatedDatasetObject.Name, esriTopologyRuleType.esriTRTLineCoveredByAreaBoundary,
                   checkDatasetObject.Name, relatedDatasetObject.Name));

            Dictionary<string, GeoObjectValue> geoobjs = new Dictionary<string, GeoObjectValue>();
            // Both datasets and their where clauses are described under the current data source
            // path, so the tool reads them from that single source.
            geoobjs[CurrentCheckDataSource.FullPath] = new GeoObjectValue(true, true, enumDatasetType.featureclass | enumDatasetType.featuredataset | enumDatasetType.workspace);
            geoobjs[CurrentCheckDataSource.FullPath].AddDatasetObjValue(checkDatasetObject.Name, enumDatasetType.FeatureLayer, checkDatasetObject.Wherecause);
            geoobjs[CurrentCheckDataSource.FullPath].AddDatasetObjValue(relatedDatasetObject.Name, enumDatasetType.FeatureLayer, relatedDatasetObject.Wherecause);

            // The tool receives the Log delegate and the range from the current progress to 80
            // above it for its own reporting.
            TopologyCheckTool topologyCheckTool = new TopologyCheckTool(geoobjs, TempDirectory, topologyRules,
                Log, this.CurrentProgress, this.CurrentProgress + eachProcess, CurrentCheckDataSource, CurrentCheckRule, true);

            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topoErrors;
            try
            {
                Log(enumOperatorState.running, enumMessageType.normal, "开始调用拓扑工具进行检查", (int)this.CurrentProgress);
                // The dictionary maps each rule description to its error features.
                topoErrors = topologyCheckTool.Check();

                // Advanced only after the topology check returns.
                this.CurrentProgress += eachProcess;
                Log(enumOperatorState.running, enumMessageType.normal, "拓扑工具检查完成", (int)this.CurrentProgress);
            }
            catch (Exception ex)
            {
                string msg = "拓扑工具检查出现错误，" + ex.Message;
                // StopByException is called and RecordCollection is cleared, which discards every
                // record gathered so far in this rule, and the method returns before any output.
                StopByException(CurrentCheckDataSource, CurrentCheckRule, msg, true);
                RecordCollection.Clear();
                return;
            }

            // The output stage gets 10 percentage points, which GenerateCheckRecords adds to
            // CurrentProgress when it finishes.
            eachProcess = 10;
            try
            {
                Log(enumOperatorState.running, enumMessageType.normal, "开始输出错误", (int)this.CurrentProgress);
                // The returned collection holds the per-error records; summary records are added
                // to RecordCollection inside the call.
                RecordCollection.Add(GenerateCheckRecords(topoErrors, checkDatasetObject, relatedDatasetObject, eachProcess));
                Log(enumOperatorState.running, enumMessageType.normal, "输出错误成功", (int)this.CurrentProgress);
            }
            catch (Exception ex)
            {
                string msg = "输出错误失败，" + ex.Message;
                StopByException(CurrentCheckDataSource, CurrentCheckRule, msg, true);
                // An output failure clears the records too but does not return, so the topology
                // errors are still released below.
                RecordCollection.Clear();
            }

            // The topology error features are released here on every path that reaches this line.
            TopologyCheckTool.FinalReleaseTopologyError(topoErrors);

            GC.Collect();

            // Sets the end of the progress range and logs success for the rule.
            this.CurrentProgress = 100;
            Log(enumOperatorState.success, enumMessageType.normal, "线线关系【被整体包含】检查完成", (int)this.CurrentProgress);
        }

        /// <summary>
        /// Turns the topology errors of rules whose origin class is the check dataset into error
        /// records. Errors whose origin feature is in the disjoint list are skipped, and so are
        /// errors removed by FilterResult. A rule with an empty error list yields an info record
        /// saying the layer has no errors, and a null list throws.
        /// </summary>
        protected virtual CheckRecordCollection GenerateCheckRecords(Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, GeoObjectValue.DatasetObjectValue checkDatasetObject, GeoObjectValue.DatasetObjectValue relatedDatasetObject, float totalProgress)
        {
            CheckRecordCollection checkRecords = new CheckRecordCollection();

            GeoObjectValue.DatasetObjectValue datasetObject = checkDatasetObject;
            Log(enumOperatorState.running, enumMessageType.normal, "开始输出[" + datasetObject.Name + "]层的错误", (int)this.CurrentProgress);
            // 解析错误要素，转换成检查记录
            foreach (var topologyRule in topologyErrors.Keys)
            {
                // Only rules whose origin class has the check dataset's name are turned into
                // records.
                if (datasetObject.Name != topologyRule.OriginClassName)
                {
                    continue;
                }

                List<CustomTopologyErrorFeature> topoErrorCollection = topologyErrors[topologyRule];
                // A null list means the tool produced no result for this rule, and the exception
                // ends the output stage.
                if (topoErrorCollection == null)
                    throw new Exception("层[" + datasetObject.Name + "]拓扑错误为null,检查失败");

                // An empty list yields one info record with count 0 for the layer.
                if (topoErrorCollection.Count < 1)
                {
                    string msg = "层[" + datasetObject.Name + "]没有错误";
                    CheckRecord record0 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Info, enumFaultType.Undefined, msg, 0, null);
                    checkRecords.Add(record0);
                    continue;
                }

                // Errors whose origin OID is in this list are skipped. The list is filled only for
                // the DisjointIsRight variant, so for DisjointIsError every topology error counts.
                List<int> disjointFeatureOIDList = FilterDisjointFeatureByRelation(checkDatasetObject, relatedDatasetObject);

                IWorkspace checkObjectWorkspace = null;
                // The check data source workspace is used for filtering. It is opened for each
                // rule entry and released after that entry's errors are processed.
                GetCheckObjectWorkspace(out checkObjectWorkspace);
                MaxOutputResult maxOutputResult = new MaxOutputResult();
                foreach (CustomTopologyErrorFeature features in topoErrorCollection)
                {
                    // Origin OIDs from the disjoint list are skipped before any filtering is done.
                    if (disjointFeatureOIDList.Contains(features.OriginOID))
                    {
                        continue;
                    }

                    IGeometry geometry = features.Shape;
                    // The topology error shape is tested against MinAreaOrLength and the filter
                    // object.
                    bool filterResult = FilterResult(checkObjectWorkspace, geometry);

                    if (filterResult)
                    {
                        continue;
                    }

                    string msg = string.Format("层[{0}]中ID为{1}的要素未被相关要素整体包含", datasetObject.Name, features.OriginOID);
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.nocover, msg, 1, geometry);
                    checkRecords.Add(record);

                    // MaxOutputResult is consulted after each error with MaxAllowResultNum.
                    CheckRecord systemRecord = maxOutputResult.OutputSystematicErrorResult(CurrentCheckDataSource, CurrentCheckRule, datasetObject.Name, relatedDatasetObject.Name, MaxAllowResultNum);
                    if (systemRecord != null)
                    {
                        // The summary record goes straight into RecordCollection, while per-error
                        // records go into the returned collection, which the caller adds
                        // afterwards.
                        RecordCollection.Add(systemRecord);
                        break;
                    }
                }
                if (checkObjectWorkspace != null) { ComReleaser.ReleaseCOMObject(checkObjectWorkspace); }

            }

            // Progress advances by totalProgress once, after all rules have been processed.
            this.CurrentProgress = this.CurrentProgress + totalProgress;
            Log(enumOperatorState.running, enumMessageType.normal, "输出[" + datasetObject.Name + "]层的错误完成", (int)this.CurrentProgress);

            return checkRecords;
        }

        /// <summary>
        /// Returns the OIDs in the selection from the Negation helper (new selection, no buffer).
        /// It does this only for BeWholeContainByAreaBoundaryDisjointIsRight; every other relation
        /// gets an empty list. On failure a warning is logged and whatever OIDs were read so far
        /// are returned.
        /// </summary>
        protected virtual List<int> FilterDisjointFeatureByRelation(GeoObjectValue.DatasetObjectValue checkDatasetObject, GeoObjectValue.DatasetObjectValue relatedDatasetObject)
        {
            List<int> disjointFeatureOIDList = new List<int>();
            disjointFeatureOIDList.Clear();
            // Any relation other than the DisjointIsRight variant gets the empty list.
            if (!(SpatialRelation == enumLineAreaRelation.BeWholeContainByAreaBoundaryDisjointIsRight))
                return disjointFeatureOIDList;

            try
            {
                IWorkspace checkObjectWorkspace = null;
                IWorkspace relatedObjectWorkspace = null;
                if (!GetCheckObjectWorkspace(out checkObjectWorkspace))
                {
                    return disjointFeatureOIDList;
                }
                if (!GetRelatedObjectWorkspace(out relatedObjectWorkspace))
                {
                    return disjointFeatureOIDList;
                }

                IFeatureClass checkObjectFeatureClass = checkObjectWorkspace.OpenFeatureClass(checkDatasetObject.Name);
                IFeatureClass relatedObjectFeatureClass = relatedObjectWorkspace.OpenFeatureClass(relatedDatasetObject.Name);

                //第三步 获取无相关检查数据
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "开始获取与相关要素集相关的要素", 80);
                // Called on the related class with the check class, so the set holds check-class
                // OIDs.
                ISelectionSet disjointFeatureSelection = relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelationForBigData(
                 relatedDatasetObject.Wherecause,
                 checkObjectFeatureClass,
                 checkDatasetObject.Wherecause,
                 esriLayerSelectionMethod.esriLayerSelectionMethodNewSelection, -1);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.normal, "已成功获取相关要素", 90);
                IEnumIDs enumIDs = disjointFeatureSelection.IDs;
                enumIDs.Reset();
                int int32_ID;
                // Every OID in the selection is copied into the list.
                while ((int32_ID = enumIDs.Next()) != -1)
                {
                    disjointFeatureOIDList.Add(int32_ID);
                }

                // The classes, workspaces and selection are released only on this normal path.
                if (checkObjectFeatureClass != null) { ComReleaser.ReleaseCOMObject(checkObjectFeatureClass); }
                if (relatedObjectFeatureClass != null) { ComReleaser.ReleaseCOMObject(relatedObjectFeatureClass); }

                if (checkObjectWorkspace != null) { ComReleaser.ReleaseCOMObject(checkObjectWorkspace); }
                if (relatedObjectWorkspace != null) { ComReleaser.ReleaseCOMObject(relatedObjectWorkspace); }
                if (disjointFeatureSelection != null) { ComReleaser.ReleaseCOMObject(disjointFeatureSelection); }
            }
            catch (Exception ex)
            {
                // The warning names this step as result filtering.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.warning, $"线线关系检查时结果过滤失败,原因为：{ex.Message}", 88);
            }
            return disjointFeatureOIDList;
        }

        protected virtual bool FilterResult(IWorkspace filterWorkspace, IGeometry filterGeometry)
        {
            bool filterResult = false;

            // CalGeometryValue gives the measure compared with MinAreaOrLength.
            double area = ResultFilter.CalGeometryValue(filterGeometry);
            if (area < this.MinAreaOrLength)
            {
                filterResult = true;
                return filterResult;
            }

            string msg;
            // This step is reached only when the geometry passes the size test.
            filterResult = ResultFilter.ResultFilterByGeometry(FilterObject, filterWorkspace, filterGeometry, out msg);
            if (!string.IsNullOrEmpty(msg))
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.running, enumMessageType.warning, $"线线关系检查时结果过滤失败,原因为：{msg}", 88);
            return filterResult;
        }

        #region 检查参数相关属性，与算子弹窗相匹配
        /// <summary>
        ///     检查算子的检查要素类
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "线面关系检查参数", "待检查的要素类名称和要素过滤条件", enumParameterType.IndustryDatasetObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.FeatureClass | enumDatasetType.FeatureLayer)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        ///     检查算子的相关要素类
        /// </summary>
        [Parameter("相关对象", typeof(GeoObjectValue), "线面关系检查参数", "相关要素类名称和要素过滤条件", enumParameterType.IndustryDatasetObject, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.FeatureClass | enumDatasetType.FeatureLayer)]
        public GeoObjectValue RelatedObject { get; set; }

        /// <summary>
        ///     检查图层要素与相关要素类要素的空间关系
        /// </summary>
        [Parameter("空间关系", typeof(enumLineAreaRelation), "线面关系检查参数", "要素的空间关系，符合“检查要素+空间关系+相关要素”判断条件的为合理要素，否则将会报错", enumParameterType.Value, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(enumLineAreaRelation.Intersect)]
        public enumLineAreaRelation SpatialRelation { get; set; }

        /// <summary>
        ///     检查时是否对要素缓冲检查以及缓冲距离
        /// </summary>
        [Parameter("检查缓冲距离", typeof(double), "线面关系检查参数", "以此值对检查要素进行缓冲。缺省值为-1，表示不对检查要素进行缓冲", enumParameterType.Value, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(-1d)]
        [ParameterEnable(false, "SpatialRelation", enumLineAreaRelation.Intersect | enumLineAreaRelation.Disjoint)]
        public double CheckBuffer { get; set; }

        #endregion

        #region 过滤参数相关属性，与算子弹窗相匹配
        /// <summary>
        ///     过滤算子的过滤要素类
        /// </summary>
        [Parameter("过滤对象", typeof(GeoObjectValue), "过滤设置", "过滤检查结果的要素集", enumParameterType.IndustryDatasetObject, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.FeatureClass | enumDatasetType.FeatureLayer | enumDatasetType.ShapeFile | enumDatasetType.CoverageClass | enumDatasetType.ROUTE)]
        public GeoObjectValue FilterObject { get; set; }

        /// <summary>
        ///     过滤算子结果的过滤缓冲距离
        /// </summary>
        [Parameter("过滤缓冲距离", typeof(double), "过滤设置", "检查要素与过滤要素的距离小于此值时，将会被过滤掉。缺省值为-1，表示不对过滤对象进行缓冲", enumParameterType.Value, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue(-1d)]
        public double FilterBuffer { get; set; }
        #endregion

        #region 结果输出最大值控制参数

        /// <summary>
        ///     限制算子输出错误记录的最大值
        /// </summary>
        [Parameter("结果限制条数", typeof(int), "结果输出限制参数", "当错误个数大于该值时，不再一一输出，会提示数据中存在系统性错误", enumParameterType.Value, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        [ParameterDefaultValue(500)]
        public int MaxAllowResultNum { get; set; }

        /// <summary>
        /// -1 turns off the size threshold: the NoIntersect branches test for exactly -1, and no
        /// length or area is below -1.
        /// </summary>
        [Parameter("面积或长度过滤", typeof(double), "结果输出限制参数", "当检查对象面积或长度小于该值时，不再输出相关要素；针对不相交、被整体包含要素关系，当有问题区域的面积或长度小于该值时，不再输出相关要素", enumParameterType.Value, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        [ParameterDefaultValue(-1d)]
        public double MinAreaOrLength { get; set; }
        #endregion

        /// <summary>
        /// A rule is valid exactly when ParseRuleParameter succeeds, and its message is passed back
        /// in error_msg.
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
        /// Paths of temporary geodatabases and database copies made by the clip path; Execute's
        /// finally block walks this list and deletes each entry.
        /// </summary>
        private List<string> _tempFolder = new List<string>();

        /// <summary>
        /// Runs each rule of the collection against one data source. When a rule's parameters
        /// parse, it sets the current rule and source, clears RecordCollection, runs
        /// LineAreaRelationCheckFunc and writes the records. When they do not parse, the rule gets
        /// an error record and a warning log and is skipped.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {

            // Clears any records left from a previous call before the first rule.
            RecordCollection.Clear();
            try
            {
                foreach (var checkRule in ruleCollection)
                {

                    //检查结果标志位，用于没有产生任何错误时判断是否检查成功
                    bool funcRet = true;

                    string error_msg = string.Empty;
                    // ParseRuleParameter fills the parameter properties from the rule and reports
                    // any problem in error_msg.
                    if (ParseRuleParameter(checkRule, out error_msg))
                    {
                        // CurrentCheckRule and CurrentCheckDataSource must be set before the
                        // check, because every check method reads them for logging and when
                        // creating records.
                        CurrentCheckRule = checkRule;
                        CurrentCheckDataSource = checkDataSource;
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.success, enumMessageType.normal, "规则" + CurrentCheckRule.Name + "开始检查...", 1);
                        // A false result leads to the abnormal-end handling below.
                        funcRet = LineAreaRelationCheckFunc();
                    }
                    else
                    {
                        // The message includes the parser's reason, and the record has no
                        // geometry.
                        string outStr = "参数解析异常，原因：" + error_msg + "。";
                        //生成提示记录
                        CheckRecord record0 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Undefined, outStr, 1, null);
                        RecordCollection.Add(record0);
                        Log(CurrentCheckDataSource, checkRule, enumOperatorState.failed, enumMessageType.warning, outStr, 90);
                        continue;
                    }



                    if (funcRet)
                    {
                        // A successful run with no records gets an info record with count 0, so
                        // every successful rule writes at least one record.
                        if (RecordCollection.RecordCount == 0)
                        {
                            // 提示信息记录
                            string self_defination_msg = "线面关系检查未发现错误";
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Info, enumFaultType.Undefined, self_defination_msg, 0, null);
                            RecordCollection.Add(record);
                        }
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.success, enumMessageType.normal, "规则" + CurrentCheckRule.Name + "检查结束。", 100);
                    }
                    else
                    {
                        // A failed run with no records gets an info record with count 1 that
                        // points to the log; records made before the failure are written as they
                        // are.
                        if (RecordCollection.RecordCount == 0)
                        {
                            // 提示信息记录
                            string self_defination_msg = "异常结束，请参考日志获取异常信息";
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Info, enumFaultType.Undefined, self_defination_msg, 1, null);
                            RecordCollection.Add(record);
                        }
                        // Records are written and cleared in both branches, so nothing carries
                        // over to the next rule.
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.success, enumMessageType.normal, "规则" + CurrentCheckRule.Name + "检查结束。", 100);
                    }
                }
            }
            finally
            {
                try
                {
                    // Each listed path is deleted as a file or, recursively, as a directory. An
                    // exception ends the rest of the cleanup without being reported, so cleanup is
                    // best effort.
                    foreach (var file in _tempFolder)
                    {
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                        else if (Directory.Exists(file))
                        {
                            Directory.Delete(file, true);
                        }
                    }
                }
                catch { }
            }
        }
    }
}
