/*
 * Runs a point-to-point spatial relation check between a set of check feature classes and a set of
 * related feature classes, and turns mismatches into check records. Execute parses each rule and
 * stores it and the data source as the current state. It then calls PointPointRelationCheckFunc,
 * which wraps CheckExecution in error handling. CheckExecution pairs each check layer with each
 * related layer, handles empty layers itself, and otherwise hands the pair to the overlap or
 * disjoint routine according to SpatialRelation. Those routines build selection sets through
 * shared helpers, narrow them through the result filter and append records to RecordCollection,
 * which Execute writes and clears after each rule.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Check.FeatureRelation;
using DRAMELIO.Check.PriorCheck;
using System;
using System.ComponentModel.DataAnnotations;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using static DRAMELIO.Check.GeoObjectValue;


namespace DRAMELIO.Vector.PointPointRelation
{
    /// <summary>
    /// Registers the class as a check operator. The public properties below are filled from each
    /// rule by ParseRuleParameter before any check code reads them. ConstraintCondition is
    /// consulted only when SpatialRelation is Overlap. A CheckBuffer of -1 means no explicit search
    /// distance. MaxAllowResultNum is passed to the result writers as their limit on individually
    /// written errors.
    /// </summary>
    [Operator("开发者甲", "点点关系", "7D8DD6ED-2111-444C-82A7-DC1BD6D45AFA", "F01", "/", Remark = "检查点点要素之间的关系", Category = "要素关系")]
    [Version("开发者甲", "20201223", "新增点点要素关系检查功能")]
    [Version("开发者甲", "20210128", "修改将相关要素作为检查对象进行检查的错误，修改检查结果的错误描述，输出图层信息，设置检查参数的顺序")]
    [Version("开发者甲", "20210421", "优化代码结构")]
    [Version("开发者乙", "20220411", "修改：检查对象为空时，日志输出正常结束信息，检查结果输出要素对象为0")]
    [Version("开发者乙", "20220421", "修改：点点重叠，检查数据为空或相关数据为空时，输出检查结果“未找到相关要素”")]
    public class PointPointRelationOp : CheckOperator
    {
        #region Property
        //检查对象
        [Parameter("检查对象", typeof(GeoObjectValue),  "点点关系检查参数",  "待检查的要素类名称和要素过滤条件", enumParameterType.GeoObjectSelect, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.FeatureClass)]
        public GeoObjectValue CheckObject { get; set; }
        //相关对象
        [Parameter("相关对象", typeof(GeoObjectValue), "点点关系检查参数", "相关要素类名称和要素过滤条件", enumParameterType.GeoObjectSelect, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.FeatureClass)]
        public GeoObjectValue RelatedObject { get; set; }
        //空间关系
        [Parameter("空间关系", typeof(enumPointPointRelation), "点点关系检查参数", "要素的空间关系，符合“检查要素+空间关系+相关要素”判断条件的为合理要素，否则将会报错", enumParameterType.Input, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(null)]
        public enumPointPointRelation SpatialRelation { get; set; }
        //点点对应关系
        [Parameter("点点对应关系", typeof(enumPointPointConstraintCondition), "点点关系检查参数", "点点对应关系", enumParameterType.Input, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(null)]
        [ParameterEnable(false, "SpatialRelation", enumPointPointRelation.Overlap)]
        public enumPointPointConstraintCondition ConstraintCondition { get; set; }
        //检查缓冲值
        [Parameter("检查缓冲值", typeof(double), "点点关系检查参数", "两个要素的距离小于此值时参与检测，缺省值为-1。当两个图层的容差值不一致时，可以为该参数赋予一个比最大容差稍大点的值", enumParameterType.Input, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValue(-1d)]
        public double CheckBuffer { get; set; }
        //结果过滤对象
        [Parameter("过滤对象", typeof(GeoObjectValue), "结果过滤参数", "过滤检查结果的要素集", enumParameterType.GeoObjectSelect, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.FeatureClass | enumDatasetType.PseudoFeatureClass)]
        public GeoObjectValue FilterObject { get; set; }
        //结果过滤缓冲值
        [Parameter("过滤缓冲值", typeof(double), "结果过滤参数", "检查要素与过滤要素的距离小于此值时，将会被过滤掉，缺省值为-1", enumParameterType.Input, CategoryDisplayOrder = 2, DisplayOrder =2)]
        [ParameterDefaultValue(-1d)]
        public double FilterBuffer { get; set; }
        //结果限制条数
        [Parameter("结果限制条数", typeof(int), "结果输出限制参数", "当错误个数大于该值时，不再一一输出，会提示数据中存在系统性错误", enumParameterType.Input, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        [ParameterDefaultValue(500)]
        public int MaxAllowResultNum { get; set; }
        #endregion

        #region Prior Check

        /// <summary>
        /// Validity here means only that the rule's parameters parse into the properties. The data
        /// source collection is not consulted, and the parse error text comes back through
        /// error_msg.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            if (ParseRuleParameter(checkRule, out error_msg))
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Returns false when an exception escapes CheckExecution or when CheckExecution returns
        /// false, such as when a workspace fails to open.
        /// </summary>
        protected virtual bool PointPointRelationCheckFunc()
        {
            try
            {
                // A false return from CheckExecution falls through to the final return false
                // without another log entry, because the failing workspace getter has already
                // logged its reason.
                if (CheckExecution())
                    return true;
            }
            catch (Exception e)
            {
                // CheckExecution logs its own failure before rethrowing a wrapped exception, so an
                // error inside the layer loop produces two log entries, the second carrying the
                // wrapped message.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, string.Format("点点关系检查失败,原因为：{0}", e.Message), 0);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns true once every check and related layer pair has been processed. Results are not
        /// returned but accumulate in RecordCollection for Execute to write.
        /// </summary>
        protected virtual bool CheckExecution()
        {
            // The outer releaser owns the three workspaces and frees them when the method leaves,
            // whether it returns normally or throws.
            using (ComReleaser comReleaser = new ComReleaser())//定义Com资源自动释放池
            {
                //获取检查对象的工作空间
                IWorkspace checkWorkspace = null;
                // Each getter logs its own failure, so here a failure only becomes a false return
                // before any feature class is opened.
                if (!GetCheckObjectWorkspace(out checkWorkspace))
                {
                    return false;
                }
                //获取相关对象的工作空间
                IWorkspace relatedObjectWorkspace = null;
                if (!GetRelatedObjectWorkspace(out relatedObjectWorkspace))
                {
                    return false;
                }
                //获取过滤对象的工作空间
                IWorkspace filterWorkspace = null;
                if (!GetFilterObjectWorkspace(out filterWorkspace))
                {
                    return false;
                }
                //向Com资源的自动管理池中注册工作空间
                comReleaser.ManageLifetime(checkWorkspace);
                comReleaser.ManageLifetime(relatedObjectWorkspace);
                comReleaser.ManageLifetime(filterWorkspace);
                //日志输出进度
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Runinfo, "，检查数据读取完成，开始检查点要素间是否存在不合理的空间关系", 5);

                // Any exception from the layer loop is logged at progress 100 and rethrown
                // wrapped, with the original kept as the inner exception for
                // PointPointRelationCheckFunc.
                try
                {
                    // 获取各个检查对象图层
                    foreach (DatasetObjectValue datasetObject in CheckObject.DatasetObjects)
                    {
                        using (ComReleaser comReleaserForFeaturClass = new ComReleaser())//注意，每执行一次要素类检查就释放掉相关的IFeatureClass资源，避免IFeatureClass数量过多导致的内存占用过大
                        {
                            // Each DatasetObjectValue supplies a feature class name and a where
                            // clause. The name is opened in the check workspace and the clause is
                            // applied to every count and query on that class.
                            IFeatureClass checkObjectFeatureClass = checkWorkspace.OpenFeatureClass(datasetObject.Name);
                            comReleaserForFeaturClass.ManageLifetime(checkObjectFeatureClass);
                            //检查检查对象的数据是否合法
                            int checkFeatureCount = checkObjectFeatureClass.FeatureCountByQueryFilter(datasetObject.Wherecause);//检查要素个数
                            // The count honours the where clause, so a layer whose features all
                            // fail the clause also takes this branch.
                            if (checkFeatureCount == 0)//检查图层的要素个数为零
                            {
                                // With Overlap and FullyCorrespondence or ContainsCorrespondence,
                                // each related feature needs a check counterpart. Because the
                                // check layer has none, every related feature passing its where
                                // clause becomes an error record with its own geometry. For
                                // example, 3 matching related points yield 3 error records.
                                if (this.SpatialRelation == enumPointPointRelation.Overlap && ((this.ConstraintCondition== enumPointPointConstraintCondition.FullyCorrespondence ) || (this.ConstraintCondition == enumPointPointConstraintCondition.ContainsCorrespondence)))
                                {
                                    foreach (DatasetObjectValue datasetRelatedObject in RelatedObject.DatasetObjects)
                                    {
                                        IFeatureClass relatedObjectFeatureClass = relatedObjectWorkspace.OpenFeatureClass(datasetRelatedObject.Name);
                                        IQueryFilter RelatedQueryFilter = new QueryFilter();
                                        RelatedQueryFilter.WhereClause = datasetRelatedObject.Wherecause;
                                        foreach (IFeature feature in relatedObjectFeatureClass.QueryFeature(RelatedQueryFilter, true))
                                        {
                                            string mString_Checker = "相关对象" + relatedObjectFeatureClass.GetName() + "中ID为" + feature.OID.ToString() + "的要素未在检查对象" + checkObjectFeatureClass.GetName() + "中找到相关要素";
                                            var checkRecordTemp = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, geometry: feature.Shape, desciption: mString_Checker);
                                            this.RecordCollection.Add(checkRecordTemp);
                                        }
                                    }
                                }
                                else
                                {
                                    //检查对象无要素或不满足过滤条件
                                    string mString_Checker = "检查未发现错误，但检查对象" + checkObjectFeatureClass.GetName() + "中满足查询条件" + datasetObject.Wherecause + "的要素数量为零";
                                    // Other settings cannot produce errors against an empty check
                                    // layer, so only a metadata record naming the layer and its
                                    // where clause is added.
                                    var checkRecordFeatureClassNull = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Metadata, desciption: mString_Checker);
                                    this.RecordCollection.Add(checkRecordFeatureClassNull);
                                }
                                // Skips the related layer loop for this check layer, since there
                                // is nothing to compare against.
                                continue;
                            }

                            //读取空间关系图层
                            foreach (DatasetObjectValue datasetRelatedObject in RelatedObject.DatasetObjects)
                            {
                                using (ComReleaser comReleaserForRelatedObject = new ComReleaser())
                                {
                                    // Opened per check layer inside its own releaser, so each
                                    // related feature class is freed before the next one is
                                    // opened.
                                    IFeatureClass relatedObjectFeatureClass = relatedObjectWorkspace.OpenFeatureClass(datasetRelatedObject.Name);
                                    comReleaserForRelatedObject.ManageLifetime(relatedObjectFeatureClass);
                                    //检查空间关系图层的数据是否合法
                                    int relatedObjectFeatureCount = relatedObjectFeatureClass.FeatureCountByQueryFilter(datasetRelatedObject.Wherecause);//空间关系图层要素个数
                                    // Mirrors the empty check layer case, but for the related side
                                    // of the current pair.
                                    if (relatedObjectFeatureCount == 0)//空间关系图层的要素个数为零
                                    {
                                        // In this direction each check feature needs a related
                                        // counterpart. So with FullyCorrespondence or
                                        // BeIncludedCorrespondence, every check feature passing
                                        // its where clause is reported, because the related layer
                                        // has nothing to match.
                                        if (this.SpatialRelation == enumPointPointRelation.Overlap && ((this.ConstraintCondition == enumPointPointConstraintCondition.FullyCorrespondence) || (this.ConstraintCondition == enumPointPointConstraintCondition.BeIncludedCorrespondence)))
                                        {
                                            IQueryFilter CheckQueryFilter = new QueryFilter();
                                            CheckQueryFilter.WhereClause = datasetObject.Wherecause;
                                        
                                            foreach (IFeature feature in checkObjectFeatureClass.QueryFeature(CheckQueryFilter, true))
                                            {
                                                string mString_Checker = "检查对象" + checkObjectFeatureClass.GetName() + "中ID为" + feature.OID.ToString() + "的要素未在相关对象" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                                                var checkRecordTemp = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, geometry: feature.Shape, desciption: mString_Checker);
                                                this.RecordCollection.Add(checkRecordTemp);

                                            }
                                        }
                                        else
                                        {
                                            //空间关系图层无要素或不满足过滤条件
                                            string mString_Checker = "检查未发现错误，但相关对象" + relatedObjectFeatureClass.GetName() + "中满足查询条件" + datasetRelatedObject.Wherecause + "的要素数量为零";
                                            var checkRecordFeatureClassNull = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Metadata, desciption: mString_Checker);
                                            this.RecordCollection.Add(checkRecordFeatureClassNull);
                                        }
                                        // Moves on to the next related layer, while the current
                                        // check layer stays open for it.
                                        continue;
                                    }
                                    //如果Buffer参数为缺省值时，发现“检查对象”和“相关对象”的两个要素类的空间参考不一致，则取检查对象要素类容差的两倍距离作为搜索范围。
                                    if (CheckBuffer == -1)
                                    {
                                           
                                            // Tolerance and resolution are read from each class's
                                            // spatial reference through IGeoDataset.
                                            // get_XYResolution(true) reads the resolution in
                                            // standard units. Example: a check tolerance of 0.001
                                            // and a related tolerance of 0.0001 differ, so
                                            // CheckBuffer becomes 0.002. When both values match,
                                            // CheckBuffer stays -1.
                                            var spatialReferenceTolerance1 = ((checkObjectFeatureClass as IGeoDataset).SpatialReference) as ISpatialReferenceTolerance;
                                            var spatialReferenceTolerance2 = ((relatedObjectFeatureClass as IGeoDataset).SpatialReference) as ISpatialReferenceTolerance;
                                            var spatialReferenceResolution1 = ((checkObjectFeatureClass as IGeoDataset).SpatialReference) as ISpatialReferenceResolution;
                                            var spatialReferenceResolution2 = ((relatedObjectFeatureClass as IGeoDataset).SpatialReference) as ISpatialReferenceResolution;
                                            // The assignment writes the property itself. Once set,
                                            // CheckBuffer is no longer -1, so later layer pairs in
                                            // this call skip this block and reuse the computed
                                            // distance.
                                            if (spatialReferenceTolerance1.XYTolerance != spatialReferenceTolerance2.XYTolerance || spatialReferenceResolution1.get_XYResolution(true) != spatialReferenceResolution2.get_XYResolution(true))   CheckBuffer = spatialReferenceTolerance1.XYTolerance * 2;
                                    }
                                    // Only Overlap and Disjoint are handled. Any other
                                    // SpatialRelation value leaves the pair without records.
                                    if (this.SpatialRelation == enumPointPointRelation.Overlap)
                                    {
                                        PointPointOverlapCheck(checkObjectFeatureClass, datasetObject.Wherecause, relatedObjectFeatureClass, datasetRelatedObject.Wherecause, filterWorkspace);
                                    }
                                    else if (this.SpatialRelation == enumPointPointRelation.Disjoint)
                                    {
                                        PointPointDisjointCheck(checkObjectFeatureClass, datasetObject.Wherecause, relatedObjectFeatureClass, datasetRelatedObject.Wherecause, filterWorkspace);
                                    }

                                }//releasecomResourceForRelatedObject
                            }

                        }//releasecomResourceForFeatureClass
                    }
                }
                catch (Exception ex)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, string.Format("检查点点关系是否合理失败,原因为：{0}", ex.Message), 100);
                    throw (new Exception(string.Format("检查点点关系是否合理失败,原因为{0}", ex.Message), ex));
                }
                //释放com资源前输出检查结束标识日志
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Runinfo, "检查结束准备返回检查记录", 95);

            }//releasecomResource
            // Reached only when no exception escaped. An empty result is left to Execute, which
            // adds the no-error record.
            return true;
        }

        /// <summary>
        /// Validates the CheckObject setting against the current data source through
        /// PriorCheckUtil. On failure, the records it produced are added and a finished log is
        /// written. On success, CheckObject is replaced by the value PriorCheckUtil returns.
        /// </summary>
        protected virtual bool CheckDataValidity()
        {
            GeoObjectValue geoObjectValueOut;
            CheckRecordCollection checkRecordCollection = new CheckRecordCollection();
            if (!PriorCheckUtil.CheckGeoObjectValueWithRecords (CurrentCheckDataSource.FullPath,CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref checkRecordCollection, out geoObjectValueOut, true))
            {
                this.RecordCollection.Add(checkRecordCollection);
                Log(enumOperatorState.Finished,enumMessageType.Runinfo,"检查结束", 100);
                return false;
            }
            CheckObject = geoObjectValueOut;
            return true;
        }

        /// <summary>
        /// Counts the features matching the where clause. Zero adds a metadata record naming the
        /// layer and clause, and returns false so a caller can skip that layer.
        /// </summary>
        protected virtual bool CheckDataWhereClauseValidity(IFeatureClass featureClass, string strWhereClause)
        {
            int iFeacountInWhereClause = featureClass.FeatureCountByQueryFilter(strWhereClause);
            if (iFeacountInWhereClause == 0)
            {
                string mString_Checker = "要素关系检查未发现错误，但图层" + featureClass.GetName() + "中满足查询条件" + strWhereClause + "的要素数量为零";
                var checkRecordFeatureClassNull = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Metadata, desciption: mString_Checker);
                this.RecordCollection.Add(checkRecordFeatureClassNull);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one selection set from the two classes and CheckBuffer, and filters it against
        /// FilterObject. Its members are then written as errors, together with related-feature
        /// information found by an intersects test at the same buffer.
        /// </summary>
        protected virtual void PointPointDisjointCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //Step 1 获取符合检查条件的检查要素
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Runinfo, "开始获取符合相交条件的检查要素", 10);
                // Called on the related class with the check class as the second operand. The
                // resulting set is filtered and written with checkObjectFeatureClass below, so its
                // members are treated as check features.
                var selectionSetFinal = relatedObjectFeatureClass.GetSelectionSetByFeatureRelation(relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodNew, this.CheckBuffer);
                comReleaser.ManageLifetime(selectionSetFinal);
                //Step5 过滤我们想要过滤的结果
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Runinfo, "开始过滤检查结果", 60);
                // Features lying within FilterBuffer of a FilterObject feature are meant to drop
                // out here. Whatever set the filter returns goes on to the writer.
                var needCheckOutSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, selectionSetFinal);
                comReleaser.ManageLifetime(needCheckOutSelectionSet);
                //Step6 遍历当前的结果集，并将结果逐一输出
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Runinfo, "开始循环输出检查结果", 80);
                // The returned collection is added to RecordCollection rather than replacing it,
                // so results from several layer pairs accumulate until Execute writes them.
                var checkRecordCollection = ResultWrite.WriteErrorResultWithRelatedInfoAndBuffer(checkObjectFeatureClass, needCheckOutSelectionSet, relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects, this.CheckBuffer, this.CurrentCheckDataSource, this.CurrentCheckRule, MaxAllowResultNum);
                this.RecordCollection.Add(checkRecordCollection);
            }//releasecomResource
        }

        /// <summary>
        /// Runs up to two directional passes. BeIncludedCorrespondence runs only the first pass,
        /// check features lacking a related counterpart. ContainsCorrespondence runs only the
        /// second, related features lacking a check counterpart. FullyCorrespondence runs both, so
        /// one layer pair can add two record collections.
        /// </summary>
        protected virtual void PointPointOverlapCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause, IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            if (this.ConstraintCondition == enumPointPointConstraintCondition.FullyCorrespondence || this.ConstraintCondition == enumPointPointConstraintCondition.BeIncludedCorrespondence)
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    //Step 1 获取符合检查条件的检查要素
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Runinfo, "开始获取符合相交条件的检查要素", 10);
                    // The returned set is filtered and written against checkObjectFeatureClass
                    // with a description saying no related feature was found. Its members are
                    // therefore reported as check features that lack a counterpart within
                    // CheckBuffer.
                    var selectionSetFinal = relatedObjectFeatureClass.GetNegationSelectionSetByFeatureRelationForBigData(relatedObjectWhereCause, checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodNew, this.CheckBuffer);
                    comReleaser.ManageLifetime(selectionSetFinal);
                    //Step2 过滤我们想要过滤的结果
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Runinfo, "开始利用结果过滤条件对结果进行过滤", 60);
                    var needCheckOutSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, selectionSetFinal);
                    comReleaser.ManageLifetime(needCheckOutSelectionSet);
                    //Step4 遍历当前的结果集，并将结果逐一输出
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Runinfo, "开始循环输出检查结果", 80);
                    // The description fragment names the related layer as the layer that was
                    // searched.
                    string strErrorDescription = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                    var checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, needCheckOutSelectionSet, relatedObjectFeatureClass, strErrorDescription, this.CurrentCheckDataSource, this.CurrentCheckRule, MaxAllowResultNum);
                    this.RecordCollection.Add(checkRecordCollection);
                }//releasecomResource

            if (this.ConstraintCondition == enumPointPointConstraintCondition.FullyCorrespondence || this.ConstraintCondition == enumPointPointConstraintCondition.ContainsCorrespondence)
                using (ComReleaser comReleaser = new ComReleaser())
                {
                //Step 1 获取符合检查条件的检查要素
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Runinfo, "开始获取符合相交条件的检查要素", 10);
                    // The roles swap here. The call starts from the check class, and the result is
                    // filtered and written against relatedObjectFeatureClass with a description
                    // naming the check layer.
                    var selectionSetFinal = checkObjectFeatureClass.GetNegationSelectionSetByFeatureRelationForBigData(checkObjectWhereCause,relatedObjectFeatureClass, relatedObjectWhereCause, esriLayerSelectionMethod.esriLayerSelectionMethodNew, this.CheckBuffer);
                    comReleaser.ManageLifetime(selectionSetFinal);
                    //Step2 过滤我们想要过滤的结果
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Runinfo, "开始利用结果过滤条件对结果进行过滤", 60);
                    // In this pass the filter is applied to related features, so FilterObject can
                    // suppress errors on either side of the relation.
                    var needCheckOutSelectionSet = GetFilterSelectionSet(filterWorkspace, relatedObjectFeatureClass, selectionSetFinal);
                    comReleaser.ManageLifetime(needCheckOutSelectionSet);
                    //Step4 遍历当前的结果集，并将结果逐一输出
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Runinfo, "开始循环输出检查结果", 80);
                    string strErrorDescription = "的要素未在图层" + checkObjectFeatureClass.GetName() + "中找到相关要素";
                    var checkRecordCollection = ResultWrite.WriteErrorResult(relatedObjectFeatureClass, needCheckOutSelectionSet, checkObjectFeatureClass, strErrorDescription, this.CurrentCheckDataSource, this.CurrentCheckRule, MaxAllowResultNum);
                    this.RecordCollection.Add(checkRecordCollection);
                }//releasecomResource
        }

        #region Worspace
        /// <summary>
        /// Callers pass the class whose features the selection represents. That is the check class
        /// for disjoint and for the first overlap pass, and the related class for the second
        /// overlap pass.
        /// </summary>
        protected virtual ISelectionSet GetFilterSelectionSet(IWorkspace filterWorkspace, IFeatureClass checkFeatureClass, ISelectionSet checkSelectionSet)
        {
            string strErrorInfo = string.Empty;
            var filterSelectionSetTemp = ResultFilter.FilterSelectionSet(this.FilterObject, filterWorkspace, this.FilterBuffer, checkFeatureClass, checkSelectionSet, out strErrorInfo);
            // A non-empty error string only produces a warning at progress 88. The returned set is
            // used regardless, so a failing filter does not stop the check.
            if (!string.IsNullOrEmpty(strErrorInfo))
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Warning, string.Format("点点关系检查时结果过滤失败,原因为：{0}", strErrorInfo), 88);
            return filterSelectionSetTemp;
        }

        /// <summary>
        /// The factory is chosen from the data source path, and that same path is then opened. Any
        /// exception is logged as Failed at progress 0 and reported as false rather than thrown.
        /// </summary>
        protected virtual bool GetCheckObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;
            try
            {
                IWorkspaceFactory wsFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);

                // create workspace
                workspace = wsFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);

                return true;
            }
            catch (Exception e)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Failed, enumMessageType.Error, "获取检查对象工作空间失败，" + e.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// Opens CurrentCheckDataSource.FullPath exactly as GetCheckObjectWorkspace does, so
        /// related feature class names are looked up in the check data source. Only the log text
        /// differs.
        /// </summary>
        protected virtual bool GetRelatedObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;
            try
            {
                IWorkspaceFactory wsFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);

                // create workspace
                workspace = wsFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);

                return true;
            }
            catch (Exception e)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Failed, enumMessageType.Error, "获取相关对象工作空间失败，" + e.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// Also opens the check data source path, so ResultFilter receives a workspace over the
        /// same data. Again, only the log text differs.
        /// </summary>
        protected virtual bool GetFilterObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;
            try
            {
                IWorkspaceFactory wsFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);

                // create workspace
                workspace = wsFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);

                return true;
            }
            catch (Exception e)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Failed, enumMessageType.Error, "获取过滤对象工作空间失败，" + e.Message, 0);
                return false;
            }
        }
        #endregion

        #region Execute
        /// <summary>
        /// Handles each rule independently. Parameters are parsed, and the rule and source are
        /// stored for the logging and record helpers. The check then runs, and the accumulated
        /// records are written and cleared before the next rule.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // Clearing first keeps records left from an earlier Execute call out of the first
            // rule's output.
            RecordCollection.Clear();

            foreach (ICheckRule checkRule in ruleCollection)
            {
                bool checkResult = true;
                string parameterErrorString;
                // A rule whose parameters fail to parse is logged and skipped, with no record
                // written. CurrentCheckRule is not updated for that rule.
                if (ParseRuleParameter(checkRule, out parameterErrorString))
                {
                    // These must be set before PointPointRelationCheckFunc runs, because every Log
                    // and CheckRecord.Create call in the check reads them.
                    CurrentCheckRule = checkRule;
                    CurrentCheckDataSource = checkDataSource;
                    checkResult = PointPointRelationCheckFunc();
                }
                else
                {
                    Log(CurrentCheckDataSource, checkRule, enumOperatorState.Failed, enumMessageType.Error, parameterErrorString, 100);
                    continue;
                }
                if (checkResult)
                {
                    // An empty collection after a successful run means no errors and no
                    // empty-layer notices, so one metadata record states that none were found.
                    // Together with the failure branch, each rule that runs writes at least one
                    // record.
                    if (RecordCollection.RecordCount == 0)
                    {
                        string mString_Checker = "点点关系检查未发现错误";
                        var checkRecordTemp = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Metadata, enumFaultType.None, mString_Checker, 0);
                        RecordCollection.Add(checkRecordTemp);
                    }
                    CheckRecordWriter.Write(RecordCollection);
                    // Clearing after the write keeps this rule's records from being written again
                    // under the next rule.
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Finished, enumMessageType.Runinfo, "点点关系检查结束", 100);
                }
                else
                {
                    // On failure, records gathered before the exception are still written. Only
                    // when there are none is a record pointing to the log added, which differs
                    // from the success record in its text and final argument.
                    if (RecordCollection.RecordCount == 0)
                    {
                        string mString_Checker = "异常结束，请参考日志获取异常信息";
                        var checkRecordTemp = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Metadata, enumFaultType.None, mString_Checker, 1);
                        this.RecordCollection.Add(checkRecordTemp);
                    }
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Selects the routine CheckExecution runs for each layer pair. Overlap looks for missing
    /// counterparts as set by ConstraintCondition. Disjoint reports check features selected near
    /// related features within CheckBuffer.
    /// </summary>
    public enum enumPointPointRelation
    {
        [Display(Name = "重叠")]
        Overlap = 1,

        [Display(Name = "相离")]
        Disjoint = 2
    }
       

    /// <summary>
    /// Each value is compared with == throughout and never combined with the others, so only these
    /// three single values have meaning to the code.
    /// </summary>
    public enum enumPointPointConstraintCondition
    {
        [Display(Name = "一一对应")]
        FullyCorrespondence = 1,
        [Display(Name = "包含对应")]
        ContainsCorrespondence = 2,
        [Display(Name = "被包含对应")]
        BeIncludedCorrespondence = 4,
    }
}
