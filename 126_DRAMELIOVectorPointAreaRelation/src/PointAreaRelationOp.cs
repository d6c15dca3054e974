/*
 * Checks how point and polygon features in a data source relate in space and writes a record for
 * each check feature that breaks the configured relation. Execute handles one rule at a time: it
 * parses the rule, sets CurrentCheckRule and CurrentCheckDataSource, and calls
 * PointAreaRelationCheckFunc. That method validates the check object, opens the workspaces, and
 * pairs every check dataset with every related dataset. For each pair it calls one per-relation
 * method, chosen by SpatialRelation. Each per-relation method builds a selection set of suspect
 * check features, thins it through GetFilterSelectionSet, and turns it into records through
 * ResultWrite. RecordCollection is shared by all these steps; it is cleared for each rule and
 * written by Execute at the end.
 */
using System;
using System.Collections.Generic;
using DRAMELIO.Check;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Check.FeatureRelation;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check.PriorCheck;

namespace DRAMELIO.Vector.PointAreaRelation
{
    /// <summary>
    /// Check operator described by its attributes. The properties in the parameter region carry
    /// ParameterAttribute metadata, and the check methods read them as configured values when a
    /// rule runs.
    /// </summary>
    [OperatorAttribute("作者甲", "点面关系检查", "EF9CFB5D-2327-4C92-9BE9-AAC99F348561", "F01", "检查点面要素空间关系的合理性", Category = "要素关系")]
    [VersionAttribute("作者甲", "20201229", "检查点面要素空间关系的合理性")]
    [VersionAttribute("作者甲", "20210129", "修改点面相接关系判断算法，添加参数面板的顺序，修改参数的表述")]
    [VersionAttribute("作者甲", "20210319", "当要素关系为相接和相交（不包含边界）时，检查缓冲值参数不可用")]
    [VersionAttribute("作者甲", "20210421", "优化代码结构")]
    [VersionAttribute("作者乙", "20220411", "修改：检查对象为空时，日志输出正常结束信息，检查结果输出要素对象为0")]
    [VersionAttribute("作者甲", "20220521", "添加根据面积过滤结果功能")]
    [VersionAttribute("作者丙", "20230918", "添加空间关系不相交(相接或相离),优化过滤功能")]
    public class PointAreaRelationOp:CheckOperator
    {
        #region 参数
        /// <summary>
        /// Datasets to check, each with a name and a where clause. Both are passed on to the
        /// selection helpers. CheckDataValidity replaces this value with the GeoObjectValue
        /// returned by the prior check, so the loop works on that result.
        /// </summary>
        [ParameterAttribute("检查对象", typeof(GeoObjectValue), "点面关系检查参数", "待检查的要素类名称和要素过滤条件", enumParameterType.COLLECTION, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.PointFeatureClass | enumDatasetType.MultipointFeatureClass | enumDatasetType.PolygonFeatureClass)]
        public GeoObjectValue CheckObject { set; get; }

        /// <summary>
        /// Datasets that each check dataset is compared against. Every check entry is paired with
        /// every related entry, so 2 check datasets and 3 related datasets give 6 relation checks.
        /// </summary>
        [ParameterAttribute("相关对象", typeof(GeoObjectValue), "点面关系检查参数", "相关要素类名称和要素过滤条件", enumParameterType.COLLECTION, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.PointFeatureClass | enumDatasetType.MultipointFeatureClass | enumDatasetType.PolygonFeatureClass)]
        public GeoObjectValue RelatedObject { set; get; }

        /// <summary>
        /// Chooses the per-relation method in PointAreaRelationCheckFunc. A value outside the five
        /// handled cases makes that method return false at the first pair it reaches.
        /// </summary>
        [ParameterAttribute("空间关系", typeof(enumPointAreaRelation), "点面关系检查参数", "要素的空间关系，符合“检查要素+空间关系+相关要素”判断条件的为合理要素，否则将会报错", enumParameterType.SINGLELIST, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(null)]
        public enumPointAreaRelation SpatialRelation { set; get; }

        /// <summary>
        /// Buffer distance used only by the Disjoint and IntersectBoundary paths. The
        /// IntersectInner and NotCompleteContains paths pass a literal -1, and the Touches path
        /// passes no buffer. When the value is -1, the loop can replace it with a value derived
        /// from the spatial references.
        /// </summary>
        [ParameterAttribute("检查缓冲值", typeof(double), "点面关系检查参数", "两个要素的距离小于此值时参与检测，缺省值为-1", enumParameterType.SINGLELIST, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(-1d)]
        [ParameterEnable(false, "SpatialRelation", enumPointAreaRelation.IntersectBoundary | enumPointAreaRelation.Disjoint)]
        public double CheckBuffer { set; get; }

        /// <summary>
        /// Datasets whose nearby check features are removed from the results. It is handed to
        /// ResultFilter together with FilterBuffer.
        /// </summary>
        [ParameterAttribute("过滤对象", typeof(GeoObjectValue), "结果过滤参数", "过滤检查结果的要素集", enumParameterType.COLLECTION, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.PointFeatureClass | enumDatasetType.MultipointFeatureClass | enumDatasetType.PolygonFeatureClass | enumDatasetType.NetFeatureClass)]
        public GeoObjectValue FilterObject { set; get; }

        /// <summary>
        /// Distance handed to ResultFilter with FilterObject. Check features closer than this to a
        /// filter feature are dropped from the output.
        /// </summary>
        [ParameterAttribute("过滤缓冲值", typeof(double), "结果过滤参数", "检查要素与过滤要素的距离小于此值时，将会被过滤掉，缺省值为-1", enumParameterType.SINGLELIST, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue(-1d)]
        public double FilterBuffer { set; get; }

        /// <summary>
        /// Passed to every ResultWrite call to cap how many error records are written out one by
        /// one.
        /// </summary>
        [ParameterAttribute("结果限制条数", typeof(int), "结果输出限制参数", "当错误个数大于该值时，不再一一输出，会提示数据中存在系统性错误", enumParameterType.SINGLELIST, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        [ParameterDefaultValue(500)]
        public int MaxAllowResultNum { set; get; }

        /// <summary>
        /// Passed to every ResultWrite call as the area threshold below which related features are
        /// not written out.
        /// </summary>
        [ParameterAttribute("面积过滤", typeof(double), "结果输出限制参数", "当面积小于该值时，不再输出相关要素。仅当检查要素为面要素时有效", enumParameterType.SINGLELIST, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        [ParameterDefaultValue(-1d)]
        public double MinAreaOrLength { set; get; }

        #endregion

        /// <summary>
        /// Runs the whole check for the current rule and returns false on any of these: failed
        /// prior validation, a workspace that cannot be opened, an unhandled SpatialRelation, or an
        /// exception in the loop. Records already added to RecordCollection stay there for Execute
        /// to write.
        /// </summary>
        protected virtual bool PointAreaRelationCheckFunc()
        {
            // The outermost releaser frees the workspaces registered with it when the method
            // leaves, early returns included.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //0.0数据检查
                if (!CheckDataValidity())
                    return false;

                //1.0打开检查数据源和相关数据源
                IWorkspace checkObjectWorkspace = null;
                IWorkspace relatedObjectWorkspace = null;
                IWorkspace filterObjectWorkspace = null;

                // Each workspace getter logs its own failure, so this method only needs to return
                // false.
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

                // The three workspaces are registered here so they are released when the outer
                // using block ends.
                comReleaser.ManageLifetime(checkObjectWorkspace);
                comReleaser.ManageLifetime(relatedObjectWorkspace);
                comReleaser.ManageLifetime(filterObjectWorkspace);

                // Progress value 5 marks the end of data loading; the per-relation methods go on
                // to report 10, 60 and 80.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "，检查数据读取完成，开始检查点面要素间的空间关系是否合理", 5);
                try
                {
                    /*
                     * 检查数据可能不止一类，可能是多种，所有检查数据中的要素都要分别和相关数据要素进行相应的空间关系检查
                     * 每种检查数据要素都是一个矩阵，其中每行都代表一种与其他数据要素的相关关系（是的，相关数据要素也可能不止一类）
                     * 分为四步：1.读取某一类检查要素；2.读取与之相关的数据要素；3.按条件检查空间关系是否合理；4.循环第一步
                     */
                    foreach (var checkObject_DatasetObject in CheckObject.DatasetObjects)
                    {
                        // A releaser per check dataset frees its feature class before the next
                        // check dataset is opened.
                        using (ComReleaser comReleaser2 = new ComReleaser())
                        {
                            //1.1打开检查要素
                            IFeatureClass checkObjectFeatureClass = checkObjectWorkspace.OpenFeatureClass(checkObject_DatasetObject.Name);
                            comReleaser2.ManageLifetime(checkObjectFeatureClass);
                            // A check dataset with no features under its where clause gets an
                            // informational record and is skipped for all related datasets.
                            if (!CheckDataWhereClauseValidity(checkObjectFeatureClass, checkObject_DatasetObject.Wherecause))
                            {
                                continue;
                            }

                            // Inner loop over the related datasets, so every related dataset is
                            // tested against the current check dataset.
                            foreach (var relatedObject_DatasetObject in RelatedObject.DatasetObjects)
                            {
                                //2.1打开相关要素
                                using (ComReleaser comReleaser3 = new ComReleaser())
                                {
                                    // A third releaser frees the related feature class after each
                                    // pair is processed.
                                    IFeatureClass relatedObjectFeatureClass = relatedObjectWorkspace.OpenFeatureClass(relatedObject_DatasetObject.Name);
                                    comReleaser3.ManageLifetime(relatedObjectFeatureClass);
                                    // A related dataset with no matching features is skipped the
                                    // same way, with its own informational record.
                                    if (!CheckDataWhereClauseValidity(relatedObjectFeatureClass, relatedObject_DatasetObject.Wherecause))
                                    {
                                        continue;
                                    }

                                    // Derives a buffer only when none was configured. Because the
                                    // property itself is overwritten, later pairs in the same run
                                    // no longer see -1 and keep the derived value.
                                    if (CheckBuffer==-1)
                                    {
                                        // The spatial references are cast to the tolerance and
                                        // resolution interfaces so their XY values can be compared
                                        // between the two classes.
                                        ISpatialReferenceTolerance checkSpatialReferenceTolerance = ((IGeoDataset)checkObjectFeatureClass).SpatialReference as ISpatialReferenceTolerance;
                                        ISpatialReferenceTolerance relatedSpatialReferenceTolerance = ((IGeoDataset)relatedObjectFeatureClass).SpatialReference as ISpatialReferenceTolerance;

                                        ISpatialReferenceResolution checkSpatialReferenceResolution = ((IGeoDataset)checkObjectFeatureClass).SpatialReference as ISpatialReferenceResolution;
                                        ISpatialReferenceResolution relatedSpatialReferenceResolution = ((IGeoDataset)relatedObjectFeatureClass).SpatialReference as ISpatialReferenceResolution;

                                        // The passed true asks get_XYResolution for resolution in
                                        // standard units. If either tolerance or resolution
                                        // differs, the buffer becomes twice the check class
                                        // tolerance; for example, a tolerance of 0.001 gives a
                                        // buffer of 0.002.
                                        if (checkSpatialReferenceTolerance.XYTolerance != relatedSpatialReferenceTolerance.XYTolerance ||
                                            checkSpatialReferenceResolution.get_XYResolution(true) != relatedSpatialReferenceResolution.get_XYResolution(true))
                                            CheckBuffer = checkSpatialReferenceTolerance.XYTolerance * 2;
                                    }

                                    //3.1按条件检查点面关系是否合理
                                    if (SpatialRelation == enumPointAreaRelation.Disjoint)
                                    {
                                        // For Disjoint, check features that intersect a related
                                        // feature are the errors.
                                        PointAreaDisjointCheck(checkObjectFeatureClass, checkObject_DatasetObject.Wherecause, relatedObjectFeatureClass, relatedObject_DatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (SpatialRelation == enumPointAreaRelation.Touches)
                                    {
                                        // Touches goes to PointAreaTouchesCheck2, the geometry-bag
                                        // version, not to PointAreaTouchesCheck.
                                        PointAreaTouchesCheck2(checkObjectFeatureClass, checkObject_DatasetObject.Wherecause, relatedObjectFeatureClass, relatedObject_DatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (SpatialRelation == enumPointAreaRelation.IntersectBoundary)
                                    {
                                        // IntersectBoundary reuses the contains/intersect method
                                        // with INTERSECT as the selection method.
                                        PointAreaContainsOrIntersectCheck(checkObjectFeatureClass, checkObject_DatasetObject.Wherecause,
                                            relatedObjectFeatureClass, relatedObject_DatasetObject.Wherecause, esriLayerSelectionMethod.INTERSECT, filterObjectWorkspace);
                                    }
                                    else if (SpatialRelation == enumPointAreaRelation.IntersectInner)
                                    {
                                        // IntersectInner picks its selection method from the check
                                        // class shape type inside the called method.
                                        PointAreaIntersectInnerCheck(checkObjectFeatureClass, checkObject_DatasetObject.Wherecause,
                                            relatedObjectFeatureClass, relatedObject_DatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else if (SpatialRelation == enumPointAreaRelation.NotCompleteContains)
                                    {
                                        // NotCompleteContains picks its selection method the same
                                        // way as IntersectInner but uses a different negation
                                        // helper.
                                        PointAreaIntersectNotCompleteContainsCheck(checkObjectFeatureClass, checkObject_DatasetObject.Wherecause,
                                            relatedObjectFeatureClass, relatedObject_DatasetObject.Wherecause, filterObjectWorkspace);
                                    }
                                    else
                                    {
                                        // Leaves both loops at once. The using blocks still
                                        // release the open classes and workspaces.
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // One failing pair stops the remaining pairs. The message is logged as a
                    // mistake, and Execute adds its abnormal-end record only if no records were
                    // collected.
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.MISTAKE, string.Format("循环检查点面关系是否合理失败,原因为：{0}", ex.Message), 10);
                    return false;
                }
                // Progress value 95 marks the loop as finished before Execute writes the records.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "检查结束准备返回检查记录", 95);
            }

            return true;
        }

        /// <summary>
        /// Runs the shared prior check on CheckObject. On failure it keeps the prior check records,
        /// logs a success state at 100, and returns false. Execute then writes those records and
        /// does not add its abnormal-end record, because RecordCollection is not empty.
        /// </summary>
        protected virtual bool CheckDataValidity()
        {
            var priorCheckCheckRecordCollection = new CheckRecordCollection();
            GeoObjectValue geoValue;
            // The final true argument and the ref collection are passed straight to
            // PriorCheckUtil. The out value becomes the new CheckObject only when the call
            // succeeds.
            if (!PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref priorCheckCheckRecordCollection, out geoValue, true))
            {
                this.RecordCollection.Add(priorCheckCheckRecordCollection);
                Log(enumOperatorState.Success, enumMessageType.STATICS, "检查结束", 100);
                return false;
            }
            // Replaces the configured value, so later loops iterate over the datasets returned by
            // the prior check.
            CheckObject = geoValue;
            return true;
        }

        /// <summary>
        /// 检查数据Where条件是否有效
        /// </summary>
        /// <param name="featureClass">要素数据</param>
        /// <param name="strWhereClause">Where条件</param>
        /// <returns>
        /// 如果查询条件全部有效，返回true；
        /// 如果查询条件为无效，返回false
        /// </returns>
        protected virtual bool CheckDataWhereClauseValidity(IFeatureClass featureClass, string strWhereClause)
        {
            // Counts the features matching the where clause. Both check and related datasets must
            // have at least one such feature before any relation is tested.
            int nCount = featureClass.FeatureCountByQueryFilter(strWhereClause);
            if (nCount == 0)
            {
                string msg = "要素关系检查未发现错误，但图层" + featureClass.GetName() + "中满足查询条件" + strWhereClause + "的要素数量为零";
                // Adds a summary record naming the layer and clause, so an empty selection still
                // leaves a visible result instead of silence.
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.S, enumFaultType.NULL, msg, 1);
                this.RecordCollection.Add(record);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 点面关系非重叠检测
        /// </summary>
        /// <param name="checkObjectFeatureClass">检查要素类</param>
        /// <param name="checkObjectWhereCause">检查要素Where条件</param>
        /// <param name="relatedObjectFeatureClass">相关要素类</param>
        /// <param name="relatedObjectWhereCause">相关要素Where条件</param>
        /// <param name="filterWorkspace">过滤要素数据源</param>
        protected virtual void PointAreaDisjointCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause,
            IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            // The releaser frees the selection sets created here when the method ends.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始获取与相关要素集空间相交的要素", 10);
                // Uses the non-negation big-data helper. The set therefore holds check features
                // selected by INTERSECT against the related features, widened by CheckBuffer, and
                // each of those is an error for Disjoint.
                ISelectionSet checkSelectionSet = FeatureClassExt.GetSelectionSetByFeatureRelationForBigData(relatedObjectFeatureClass, relatedObjectWhereCause,
                checkObjectFeatureClass, checkObjectWhereCause, esriLayerSelectionMethod.INTERSECT, CheckBuffer);
                comReleaser.ManageLifetime(checkSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始利用结果过滤条件对结果进行过滤", 60);
                // Filtering runs after selection, so FilterObject can only remove features from
                // the error set, never add to it.
                ISelectionSet filterResultSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkSelectionSet);
                comReleaser.ManageLifetime(filterResultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始循环输出检查结果", 80);

                // Unlike the other relation methods, this writer also receives the related class,
                // its where clause, an intersects relation and the buffer, so each record can
                // carry related-feature information.
                var checkRecordCollection = ResultWrite.WriteErrorResultWithRelatedInfoAndBuffer(checkObjectFeatureClass, filterResultSelectionSet,
                    relatedObjectFeatureClass, relatedObjectWhereCause, esriSpatialRelEnum.esriSpatialRelIntersects, CheckBuffer, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                this.RecordCollection.Add(checkRecordCollection);
            }
        }

        /// <summary>
        /// 点面关系包含/相交检测
        /// </summary>
        /// <param name="checkObjectFeatureClass">检查要素类</param>
        /// <param name="checkObjectWhereCause">检查要素Where条件</param>
        /// <param name="relatedObjectFeatureClass">相关要素类</param>
        /// <param name="relatedObjectWhereCause">相关要素Where条件</param>
        /// <param name="selectionMethod">选择要素方法</param>
        /// <param name="filterWorkspace">过滤要素数据源</param>
        protected virtual void PointAreaContainsOrIntersectCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause,
            IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, esriLayerSelectionMethod selectionMethod, IWorkspace filterWorkspace)
        {
            // The releaser frees both selection sets at the end of the method.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始获取与相关要素集空间相交的要素", 10);
                // The negation helper returns check features that do not satisfy selectionMethod
                // against the related features within CheckBuffer. These are the features that
                // found no related feature.
                ISelectionSet checkSelectionSet = FeatureClassExt.GetNegationSelectionSetByFeatureRelation(relatedObjectFeatureClass, relatedObjectWhereCause,
                checkObjectFeatureClass, checkObjectWhereCause, selectionMethod, CheckBuffer);
                comReleaser.ManageLifetime(checkSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterResultSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkSelectionSet);
                comReleaser.ManageLifetime(filterResultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始循环输出检查结果", 80);
                // Message suffix naming the related layer. ResultWrite receives it as the text for
                // each error record.
                string msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                var checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterResultSelectionSet, relatedObjectFeatureClass,
                    msg, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                this.RecordCollection.Add(checkRecordCollection);
            }
        }

        /// <summary>
        /// 点面关系相接检测
        /// </summary>
        /// <param name="checkObjectFeatureClass">检查要素类</param>
        /// <param name="checkObjectWhereCause">检查要素Where条件</param>
        /// <param name="relatedObjectFeatureClass">相关要素类</param>
        /// <param name="relatedObjectWhereCause">相关要素Where条件</param>
        /// <param name="filterWorkspace">过滤要素数据源</param>
        protected virtual void PointAreaTouchesCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause,
            IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            // Buffer-based touches check. It collects check features found ARE_IDENTICAL to
            // buffered polygons and reports every other check feature under the where clause.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                ISelectionSet relatedSelectionSet = null;
                comReleaser.ManageLifetime(relatedSelectionSet);
                // Filled by PointFeatureClassToPolygonFeatureClass with the mapping used to
                // translate buffer polygon IDs back to IDs of the source features.
                Dictionary<object, int> pointSelectionId = new Dictionary<object, int>();
                comReleaser.ManageLifetime(pointSelectionId);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始获取与相关要素集空间相关的要素", 10);
                // For point or multipoint check classes, the check features are buffered. For a
                // polygon check class, the related features are buffered instead.
                if (checkObjectFeatureClass.ShapeType != esriGeometryType.esriGeometryPolygon)
                {
                    // Converts the check points under the where clause into polygons using
                    // CheckBuffer and returns the ID mapping through pointSelectionId.
                    IFeatureClass checkBufferFeatureClass = checkObjectFeatureClass.PointFeatureClassToPolygonFeatureClass(checkObjectWhereCause,
                        CheckBuffer, out pointSelectionId);
                    comReleaser.ManageLifetime(checkBufferFeatureClass);
                    // Selects the buffer polygons identical to related features, with no buffer
                    // (-1).
                    ISelectionSet checkBufferSelectionSet = relatedObjectFeatureClass.GetSelectionSetByFeatureRelation(relatedObjectWhereCause, checkBufferFeatureClass, "",
                        esriLayerSelectionMethod.ARE_IDENTICAL, -1);
                    comReleaser.ManageLifetime(checkBufferSelectionSet);

                    // A temporary layer on the check class supplies an empty selection set in
                    // which matched check IDs are gathered.
                    IFeatureLayer layer = new FeatureLayerClass();
                    layer.FeatureClass = checkObjectFeatureClass;
                    comReleaser.ManageLifetime(layer);
                    IFeatureSelection selection = layer as IFeatureSelection;
                    // Clearing the layer selection makes sure the set starts empty before IDs are
                    // added.
                    selection.Clear();
                    relatedSelectionSet = selection.SelectionSet;
                    comReleaser.ManageLifetime(selection);

                    var checkFeatureIds = checkBufferSelectionSet.IDs;
                    comReleaser.ManageLifetime(checkFeatureIds);
                    // Reset puts the enumerator at the start; Next returns -1 when it runs out,
                    // which ends the loop.
                    checkFeatureIds.Reset();
                    int featureIndex;
                    //缓冲区要素的ID对应的是面集合中第一个面要素的索引
                    while ((featureIndex = checkFeatureIds.Next()) != -1)
                    {
                        // The dictionary indexer throws KeyNotFoundException if a buffer ID has no
                        // mapping; that exception reaches the catch in PointAreaRelationCheckFunc.
                        relatedSelectionSet.Add(pointSelectionId[featureIndex]);
                    }
                }
                else
                {
                    // Polygon case: the related features are buffered, and the selection is taken
                    // from the buffer class against the check polygons under their where clause.
                    IFeatureClass relatedBufferFeatureClass = relatedObjectFeatureClass.PointFeatureClassToPolygonFeatureClass(relatedObjectWhereCause,
                        CheckBuffer, out pointSelectionId);
                    relatedSelectionSet = relatedBufferFeatureClass.GetSelectionSetByFeatureRelation("", checkObjectFeatureClass, checkObjectWhereCause,
                        esriLayerSelectionMethod.ARE_IDENTICAL, -1);
                    comReleaser.ManageLifetime(relatedBufferFeatureClass);
                }

                ISelectionSet checkSelectionSet = checkObjectFeatureClass.GetSelectionSet(checkObjectWhereCause);
                comReleaser.ManageLifetime(checkSelectionSet);
                // Set difference removes the matched features from all check features under the
                // where clause, leaving those that failed to touch. For example, IDs {1,2,3} minus
                // {2} leaves {1,3}.
                checkSelectionSet.Combine(relatedSelectionSet, esriSetOperation.esriSetDifference, out checkSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterResultSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkSelectionSet);
                comReleaser.ManageLifetime(filterResultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始循环输出检查结果", 80);
                // Same message suffix as the contains/intersect path.
                string msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                var checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterResultSelectionSet, relatedObjectFeatureClass,
                    msg, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                this.RecordCollection.Add(checkRecordCollection);
            }
        }

        /// <summary>
        /// Touches check through the geometry-bag negation helper. The result is the check features
        /// that do not touch, by esriSpatialRelTouches, any related feature under its where clause;
        /// no buffer is passed.
        /// </summary>
        protected virtual void PointAreaTouchesCheck2(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause,
            IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始获取与相关要素集空间相交的要素", 10);
                ISelectionSet checkSelectionSet = FeatureClassExt.GetNegationSelectionSetByFeatureRelationAndGeometryBagForBigData(relatedObjectFeatureClass, relatedObjectWhereCause,
                    checkObjectFeatureClass, checkObjectWhereCause, esriSpatialRelEnum.esriSpatialRelTouches, "");
                comReleaser.ManageLifetime(checkSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始利用结果过滤条件对结果进行过滤", 60);
                // The usual filter step, applied before records are written.
                ISelectionSet filterResultSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkSelectionSet);
                comReleaser.ManageLifetime(filterResultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始循环输出检查结果", 80);
                string msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                var checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterResultSelectionSet, relatedObjectFeatureClass,
                    msg, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                this.RecordCollection.Add(checkRecordCollection);
            }
        }

        /// <summary>
        /// Check for an inner-intersection relation. A polygon check class is tested with
        /// SHARE_A_LINE_SEGMENT_WITH; point classes are tested with COMPLETELY_CONTAINED_BY.
        /// </summary>
        protected virtual void PointAreaIntersectInnerCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause,
            IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                esriLayerSelectionMethod selectionMethod;
                if (checkObjectFeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                {
                    selectionMethod = esriLayerSelectionMethod.SHARE_A_LINE_SEGMENT_WITH;
                }
                else
                {
                    selectionMethod = esriLayerSelectionMethod.COMPLETELY_CONTAINED_BY;
                }
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始获取与相关要素集空间相交的要素", 10);
                // The negation helper returns check features failing the chosen method. The buffer
                // is always -1 here, whatever CheckBuffer holds.
                ISelectionSet checkSelectionSet = FeatureClassExt.GetNegationSelectionSetByFeatureRelation(relatedObjectFeatureClass, relatedObjectWhereCause,
                checkObjectFeatureClass, checkObjectWhereCause, selectionMethod, -1);
                comReleaser.ManageLifetime(checkSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterResultSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkSelectionSet);
                comReleaser.ManageLifetime(filterResultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始循环输出检查结果", 80);
                // Same message suffix as the other negation paths.
                string msg = "的要素未在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素";
                var checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterResultSelectionSet, relatedObjectFeatureClass,
                    msg, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                this.RecordCollection.Add(checkRecordCollection);
            }
        }

        /// <summary>
        /// Uses the same shape-based choice of selection method as the inner-intersection check but
        /// calls GetNegationSelectionSet. Its records say a related feature was found, rather than
        /// missing.
        /// </summary>
        protected virtual void PointAreaIntersectNotCompleteContainsCheck(IFeatureClass checkObjectFeatureClass, string checkObjectWhereCause,
            IFeatureClass relatedObjectFeatureClass, string relatedObjectWhereCause, IWorkspace filterWorkspace)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                esriLayerSelectionMethod selectionMethod;
                if (checkObjectFeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                {
                    selectionMethod = esriLayerSelectionMethod.SHARE_A_LINE_SEGMENT_WITH;
                }
                else
                {
                    selectionMethod = esriLayerSelectionMethod.COMPLETELY_CONTAINED_BY;
                }
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始获取与相关要素集空间相交的要素", 10);
                // Helper with the same argument order as the other negation calls and a fixed
                // buffer of -1.
                ISelectionSet checkSelectionSet = FeatureClassExt.GetNegationSelectionSet(relatedObjectFeatureClass, relatedObjectWhereCause,
                checkObjectFeatureClass, checkObjectWhereCause, selectionMethod, -1);
                comReleaser.ManageLifetime(checkSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始利用结果过滤条件对结果进行过滤", 60);
                ISelectionSet filterResultSelectionSet = GetFilterSelectionSet(filterWorkspace, checkObjectFeatureClass, checkSelectionSet);
                comReleaser.ManageLifetime(filterResultSelectionSet);

                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.STATICS, "开始循环输出检查结果", 80);
                // This message states that a related feature was found and that the disjoint-type
                // relation does not hold.
                string msg = "的要素在图层" + relatedObjectFeatureClass.GetName() + "中找到相关要素,不符合[不相交(相接或相离)]的空间关系";

                var checkRecordCollection = ResultWrite.WriteErrorResult(checkObjectFeatureClass, filterResultSelectionSet, relatedObjectFeatureClass,
                    msg, CurrentCheckDataSource, CurrentCheckRule, MaxAllowResultNum, MinAreaOrLength);
                this.RecordCollection.Add(checkRecordCollection);
            }
        }

        /// <summary>
        /// Passes the suspect set through ResultFilter using FilterObject and FilterBuffer. A
        /// non-empty fault message is logged only as a warning, and the returned set is still used
        /// for output.
        /// </summary>
        protected virtual ISelectionSet GetFilterSelectionSet(IWorkspace filterWorkspace, IFeatureClass checkFeatureClass, ISelectionSet checkSelectionSet)
        {
            string faultMsg = string.Empty;
            ISelectionSet filterSeleciontSet = ResultFilter.FilterSelectionSet(FilterObject, filterWorkspace, FilterBuffer, checkFeatureClass, checkSelectionSet, out faultMsg);
            if (!String.IsNullOrEmpty(faultMsg))
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.RUNNING, enumMessageType.WARNING, string.Format("点面关系检查时结果过滤失败,原因为：{0}", faultMsg), 88);

            return filterSeleciontSet;
        }

        /// <summary>
        /// When the by class is a polygon class and a buffer is set, this selects in two steps.
        /// First it finds the from-features related to the polygons under the mapped relation, then
        /// it selects the polygons against only those features. Otherwise it makes one direct
        /// selection.
        /// </summary>
        protected virtual ISelectionSet PreProcessByUseAreaFilterPoint(IFeatureClass byFeatureClass, string byWhereClause, IFeatureClass fromFeatureClass, string fromWhereClause, esriLayerSelectionMethod selectionMethod, double CheckBuffer)
        {
            if (byFeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon && CheckBuffer != -1)
            {
                // The relation is mapped because the first step runs from the from-class side.
                esriLayerSelectionMethod selectionMethodTmp = AreaPointRelationToPointAreaRelation(selectionMethod);
                ISelectionSet processSelectionSet = fromFeatureClass.GetSelectionSetByFeatureRelation(fromWhereClause, byFeatureClass, byWhereClause, selectionMethodTmp, CheckBuffer);

                // This overload takes the earlier selection set in place of a where clause, so
                // only preselected from-features take part.
                ISelectionSet filterSelectionSet = byFeatureClass.GetSelectionSetByFeatureRelation(processSelectionSet, fromFeatureClass, fromWhereClause, selectionMethod, CheckBuffer);
               
                return filterSelectionSet;
            }
            else
            {
                ISelectionSet filterSelectionSet = byFeatureClass.GetSelectionSetByFeatureRelation(byWhereClause, fromFeatureClass, fromWhereClause, selectionMethod, CheckBuffer);
                return filterSelectionSet;
            }
        }

        /// <summary>
        /// Maps a relation for use from the other class's side. COMPLETELY_CONTAINS stays the same,
        /// COMPLETELY_CONTAINED_BY becomes CONTAINS, and every other method, INTERSECT included,
        /// becomes INTERSECT.
        /// </summary>
        protected virtual esriLayerSelectionMethod AreaPointRelationToPointAreaRelation(esriLayerSelectionMethod selectionMethod)
        {
            esriLayerSelectionMethod selectionMethodTmp;
            if (selectionMethod == esriLayerSelectionMethod.COMPLETELY_CONTAINS)
            {
                selectionMethodTmp = esriLayerSelectionMethod.COMPLETELY_CONTAINS;
            }
            else if (selectionMethod == esriLayerSelectionMethod.COMPLETELY_CONTAINED_BY)
            {
                selectionMethodTmp = esriLayerSelectionMethod.CONTAINS;
            }
            else if (selectionMethod == esriLayerSelectionMethod.INTERSECT)
            {
                selectionMethodTmp = esriLayerSelectionMethod.INTERSECT;
            }
            else
            {
                selectionMethodTmp = esriLayerSelectionMethod.INTERSECT;
            }
            return selectionMethodTmp;
        }

        /// <summary>
        /// 获取检查对象
        /// </summary>
        /// <param name="workspace">返回的检查对象工作空间</param>
        /// <returns>
        /// 如果操作成功，返回true；
        /// 如果操作失败，返回false
        /// </returns>
        protected virtual bool GetCheckObjectWorkspace(out IWorkspace workspace)
        {
            // The out value is cleared first, so it is null whenever the method returns false.
            workspace = null;
            try
            {
                //打开待检查数据源
                IWorkspaceFactory checkWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = checkWorkspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);

                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.MISTAKE, "获取检查对象工作空间失败，" + ex.Message, 0);
                return false;
            }

        }

        /// <summary>
        /// Opens the same data-source path as the check workspace, so the related datasets are
        /// looked up by name in that source.
        /// </summary>
        protected virtual bool GetRelatedObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;
            try
            {
                //打开待检查数据源
                IWorkspaceFactory checkWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = checkWorkspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);

                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.MISTAKE, "获取相关对象工作空间失败，" + ex.Message, 0);
                return false;
            }

        }

        /// <summary>
        /// Also opens the current data-source path. That workspace is what GetFilterSelectionSet
        /// passes to ResultFilter.
        /// </summary>
        protected virtual bool GetFilterObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;
            try
            {
                //打开待检查数据源
                IWorkspaceFactory checkWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                // Same factory and path as the other two getters.
                workspace = checkWorkspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);

                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.MISTAKE, "获取过滤对象工作空间失败，" + ex.Message, 0);
                return false;
            }

        }

        /// <summary>
        /// The result is decided only by whether ParseRuleParameter accepts the rule; its error
        /// message is passed straight back.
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
        /// 检查执行接口
        /// </summary>
        /// <param name="checkDataSource"></param>
        /// <param name="checkDataSources"></param>
        /// <param name="ruleCollection"></param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // Each rule is run and written independently against the same check data source.
            foreach (ICheckRule rule in ruleCollection)
            {
                // Clearing first keeps records from an earlier rule out of this rule's output.
                RecordCollection.Clear();
                var checkResult = true;

                string error_msg;
                // A rule that fails to parse is logged with its error and skipped, and no records
                // are written for it.
                if (!ParseRuleParameter(rule, out error_msg))
                {
                    Log(CurrentCheckDataSource, rule, enumOperatorState.Error, enumMessageType.MISTAKE, error_msg, 100);
                    continue;
                }
                else
                {
                    // These must be set before the check runs, because the logging and record
                    // creation in every helper read them.
                    CurrentCheckRule = rule;
                    CurrentCheckDataSource = checkDataSource;
                    // Runs the check. A false result sends control to the failure branch below.
                    checkResult = PointAreaRelationCheckFunc();
                }

                if (checkResult)
                {
                    //如果没有错误记录，输出检查未发现错误
                    if (RecordCollection.RecordCount == 0)
                    {
                        // Success with no records produces a single summary record, so every
                        // successful rule leaves at least one record.
                        string msg = "点面关系检查未发现错误";
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.S, enumFaultType.NULL, msg, 0);
                        this.RecordCollection.Add(record);
                    }
                    // Records are written once per rule and then cleared, so the next rule starts
                    // empty.
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    // The final success log at 100 is made only on this branch.
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Success, enumMessageType.STATICS, "点面关系检查结束", 100);
                }
                else
                {
                    // The abnormal-end record is added only when nothing else was recorded.
                    // Prior-check or partial records are therefore written without it.
                    if (RecordCollection.RecordCount == 0)
                    {
                        string msg = "异常结束，请参考日志获取异常信息";
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.S, enumFaultType.NULL, msg, 1);
                        this.RecordCollection.Add(record);
                    }
                    // Whatever was collected is written even when the check failed.
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                }
            }
        }

    }
}
