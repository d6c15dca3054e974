/*
 * Finds point features that lie within a distance threshold of one another inside each checked
 * point feature class, and reports each overlapping pair as a geometry-error record. Execute runs
 * PointOverlapCheckFunc once per rule. PointOverlapCheckFunc parses the field lists, resolves the
 * checked layers into UpdatedCheckObject and opens the workspace. It then calls CheckFeatureClass
 * for each layer. CheckFeatureClass loads the points into a CustomPointCollection, matches them by
 * distance and passes them to FilterError, which compares attributes and builds the records.
 * Parameters, progress, the current rule and the resolved layers are shared through instance
 * members, so one run must finish before the next starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

using DRAMELIO.Check;
using DRAMELIO.Check.PointMatch;
using DRAMELIO.Check.PriorCheck;

using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;

namespace DRAMELIO.Vector.PointOverlap
{
    /// <summary>
    /// 点重叠检查
    /// </summary>
    [Operator("张三", "点重叠检查", "5190e8e5-8e64-4175-935f-7f0c6e791b31", "F01", "/", Remark = "检查点要素类内部是否存在重叠", Category = "拓扑关系")]
    [Version("张三", "20210309", "新增检查点要素类内部是否存在重叠")]
    public class PointOverlapOp : CheckOperator
    {
        /// <summary>
        /// Backing value of CurrentProgress; Execute resets it through the property to 0 before
        /// each rule.
        /// </summary>
        protected float _currentProgress = 0f;
        /// <summary>
        /// Filled by the prior check in PointOverlapCheckFunc; the layer loop reads its
        /// DatasetObjects, so it is valid only after that step succeeds.
        /// </summary>
        protected GeoObjectValue UpdatedCheckObject;

        /// <summary>
        /// Both arrays stay null unless IsCheckFields is true, and they are read only on that same
        /// condition in FilterError.
        /// </summary>
        protected string[] FieldsToCheck = null;
        protected string[] FieldsToExclude = null;

        protected float CurrentProgress
        {
            get { return _currentProgress; }
            // Clamps to the range 0 to 100: setting 120 stores 100, setting -5 stores 0, and
            // setting 42.5 is stored unchanged.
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

        #region Operator Parameter

        /// <summary>
        /// The check compares points only within one dataset object, never across objects.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "待检对象名称及对象过滤条件，支持多个对象，多个对象时，只检查每个对象自身内部的重叠。使用建议：将相同参考系、相同拓扑容差的被检数据放在同一条规则下", enumParameterType.GeoObjectValue, DisplayOrder = 1, CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.PointFeatureClass)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// The range attribute requires the value to be strictly greater than zero.
        /// </summary>
        [Parameter("点重叠阈值", typeof(double), "常规设置", "点与点之间距离在阈值之内，则认为两点已经重叠。默认值为8.983153E-08（1cm）", enumParameterType.Value, DisplayOrder = 2, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(8.983153E-08)]
        [ParameterValueRange(0, double.MaxValue, AllowEqualMin = false)]
        public double PointOverlapThreshold { get; set; }

        [Parameter("是否对比字段", typeof(bool), "常规设置", "是否需要对比字段的属性值", enumParameterType.Value, DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(false)]
        public bool IsCheckFields { get; set; }

        [Parameter("检查字段", typeof(string), "常规设置", "表示需要对比的字段；多个字段之间用；分割\r\n\"忽略字段\"代表不需要对比的字段；\r\n如果两要素空间位置重叠且对比字段属性值一致，则认为两要素重叠；\r\n两者皆有值时，检查字段优先于忽略字段；\r\n两者皆为空,表示对比所有字段。", enumParameterType.Value, DisplayOrder = 4, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, "IsCheckFields", true)]
        public string FieldsToCheckStr { get; set; }

        [Parameter("忽略字段", typeof(string), "常规设置", "表示不需要对比的字段；多个字段之间用；分割\r\n\"检查字段\"代表需要对比的字段；\r\n如果两要素空间位置重叠且对比字段属性值一致，则认为两要素重叠；\r\n两者皆有值时，检查字段优先于忽略字段；\r\n两者皆为空,表示对比所有字段。", enumParameterType.Value, DisplayOrder = 5, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, "IsCheckFields", true)]
        public string FieldsToExcludeStr { get; set; }
        #endregion

        #region Check Function
        /// <summary>
        /// Runs the steps in a fixed order: parse fields, run the prior check, open the workspace,
        /// then check each layer. Each early failure stops the operator through StopByException and
        /// returns an empty collection.
        /// </summary>
        protected virtual CheckRecordCollection PointOverlapCheckFunc()
        {
            CheckRecordCollection tmpCodeRecords = new CheckRecordCollection();

            // 处理参数
            try
            {
                if (IsCheckFields)
                {
                    // Splits on both the ASCII and the full-width semicolon and drops empty
                    // pieces, so "NAME;；CODE;" yields NAME and CODE.
                    FieldsToCheck = FieldsToCheckStr.Trim().Split(new char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries);
                    FieldsToExclude = FieldsToExcludeStr.Trim().Split(new char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries);
                }
            }
            catch (Exception ex)
            {
                string strExceptionInfo = string.Format("获取检查字段及排除字段失败。{0},{1}", ex.Message, ex.StackTrace);
                StopByException(CurrentCheckDataSource, CurrentCheckRule, strExceptionInfo, true);
                tmpCodeRecords.Clear();
                return tmpCodeRecords;
            }

            // 检查先决条件
            try
            {
                // Besides the boolean result, this call sets UpdatedCheckObject and may add
                // records to tmpCodeRecords; when no layer is found, those records are returned as
                // they are.
                var contain = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref tmpCodeRecords, out UpdatedCheckObject, false);
                if (!contain)
                {
                    Log(enumOperatorState.End, enumMessageType.Info, "无检查图层，检查完成", 100);
                    return tmpCodeRecords;
                }
            }
            catch (Exception ex)
            {
                StopByException(CurrentCheckDataSource, CurrentCheckRule, ex.Message, true);
                tmpCodeRecords.Clear();
                return tmpCodeRecords;
            }

            IFeatureWorkspace featureWorkspace;
            IWorkspaceFactory workspaceFactory;

            // 打开数据
            try
            {
                // The factory is chosen from the data source path; it is unlocked and released
                // after all layers are done.
                workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                featureWorkspace = workspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath) as IFeatureWorkspace;
            }
            catch (Exception ex)
            {
                string strExceptionInfo = string.Format("无法打开数据[{0}]。{1},{2}", CurrentCheckDataSource.Name, ex.Message, ex.StackTrace);
                StopByException(CurrentCheckDataSource, CurrentCheckRule, strExceptionInfo, true);
                tmpCodeRecords.Clear();
                return tmpCodeRecords;
            }

            // 对每一个要素层开始算子检查
            foreach (var obj in UpdatedCheckObject.DatasetObjects)
            {
                try
                {
                    Log(enumOperatorState.Start, enumMessageType.Info, string.Format("开始检查层[{0}]", obj.Name), (int)CurrentProgress);

                    // Each layer receives an equal share of the 100 progress units; with 4 layers,
                    // each CheckFeatureClass call is given 25.
                    tmpCodeRecords.Add(CheckFeatureClass(featureWorkspace, obj.Name, obj.Wherecause, 100 / UpdatedCheckObject.DatasetObjCount));

                    Log(enumOperatorState.Start, enumMessageType.Info, string.Format("层[{0}]检查结束", obj.Name), (int)CurrentProgress);
                }
                catch (Exception ex)
                {
                    string strExceptionInfo = string.Format("要素层[{0}]检查失败。{1},{2}", obj.Name, ex.Message, ex.StackTrace);
                    StopByException(CurrentCheckDataSource, CurrentCheckRule, strExceptionInfo, false);
                    // A failure in any layer discards the records gathered from earlier layers and
                    // returns only this exception record.
                    tmpCodeRecords.Clear();
                    CheckRecord temp = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                        enumRecordType.Exception, enumFaultType.General,
                        strExceptionInfo, 0, null);
                    tmpCodeRecords.Add(temp);
                    return tmpCodeRecords;
                }
            }

            // Snaps progress to 100 whatever share arithmetic left behind.
            CurrentProgress = 100f;

            Log(enumOperatorState.End, enumMessageType.Info, string.Format("点重叠算子检查完成，共有记录[{0}]个", tmpCodeRecords.RecordCount), (int)CurrentProgress);

            if (featureWorkspace != null)
                ComReleaser.ReleaseCOMObject(featureWorkspace);
            if (workspaceFactory != null)
            {
                workspaceFactory.UnLock();
                ComReleaser.ReleaseCOMObject(workspaceFactory);
            }
            System.GC.Collect();
            return tmpCodeRecords;
        }

        /// <summary>
        /// totalProgress is this layer's progress share, split as one sixth after loading, one
        /// third after matching and one half spread across FilterError; with a share of 30 these
        /// steps add 5, 10 and 15.
        /// </summary>
        protected CheckRecordCollection CheckFeatureClass(IFeatureWorkspace featureWorkspace, string featureClassName, string whereCause, float totalProgress)
        {
            Log(enumOperatorState.Start, enumMessageType.Info, "开始获取匹配点", (int)CurrentProgress);

            IFeatureClass featureClass = featureWorkspace?.OpenFeatureClass(featureClassName);
            // The collection uses the layer's spatial reference, so the threshold is measured in
            // that reference's units.
            ISpatialReference esriSpatialReference = ((IGeoDataset)featureClass).SpatialReference;
            CustomPointCollection pointColl = new CustomPointCollection(esriSpatialReference);

            IQueryFilter queryFilter = new QueryFilterClass();
            queryFilter.WhereClause = whereCause;

            // The cursor is opened with recycling set to true, so only the OID and coordinates are
            // copied out of each feature before the cursor advances.
            IFeatureCursor featureCursor = featureClass?.Search(queryFilter, true);
            IFeature feature = featureCursor?.NextFeature();
            while (feature != null)
            {
                IPoint esriPoint = feature.Shape as IPoint;
                // Features whose shape is not a point, or is empty, are left out of matching and
                // can never be reported.
                if (esriPoint != null && !esriPoint.IsEmpty)
                {
                    pointColl.Add(pointColl.Create(feature.OID, featureClass.GetName(), esriPoint.X, esriPoint.Y));
                }
                feature = featureCursor.NextFeature();
            }

            CurrentProgress += totalProgress / 6f;

            Log(enumOperatorState.Start, enumMessageType.Info, string.Format("获取要素成功，共有{0}个要素", pointColl.PointCount), (int)CurrentProgress);

            Log(enumOperatorState.Start, enumMessageType.Info, "开始进行点匹配", (int)CurrentProgress);


            // Returns the number of matched pairs, which is used only in the log line below.
            int matchCount = pointColl.Match(PointOverlapThreshold);


            CurrentProgress += totalProgress / 3f;

            Log(enumOperatorState.Start, enumMessageType.Info, string.Format("匹配成功，共有{0}个点，匹配到{1}个点对", pointColl.PointCount, matchCount), (int)CurrentProgress);

            // The feature class must stay open here, because FilterError reads features by OID; it
            // is released only after this call returns.
            CheckRecordCollection outputRecords = FilterError(featureClass, pointColl, totalProgress / 2f);

            if (featureCursor != null)
                ComReleaser.ReleaseCOMObject(featureCursor);
            if (featureClass != null)
                ComReleaser.ReleaseCOMObject(featureClass);
            if (queryFilter != null)
                ComReleaser.ReleaseCOMObject(queryFilter);
            pointColl.Release();
            return outputRecords;
        }

        /// <summary>
        /// Compares attributes for every matched pair and keeps the pairs whose fields are equal.
        /// </summary>
        protected CheckRecordCollection FilterError(IFeatureClass featureClass, CustomPointCollection matchPoints, float totalProgress)
        {
            CheckRecordCollection OutputRecords = new CheckRecordCollection();

            // When IsCheckFields is false, an empty name list is passed to EqualTo.
            IList<string> fieldNames = IsCheckFields ? featureClass.GetCustomFieldNames(FieldsToCheck, FieldsToExclude) : new List<string>();

            int count = 0;
            foreach (CustomPoint R in matchPoints.CustomPointColl)
            {
                // Each visited point adds an equal slice, so visiting every point adds the whole
                // totalProgress.
                CurrentProgress += totalProgress / matchPoints.PointCount;

                count += 1;

                // Writes a progress message every 50000 points visited.
                if (count % 50000 == 0)
                {
                    Log(enumOperatorState.Start, enumMessageType.Info,
                   string.Format("输出要素层[{0}]错误中，共有{1}个点，已经遍历了{2}个点", featureClass.GetName(), matchPoints.PointCount, count), (int)CurrentProgress);
                }

                if (R.GetMatchedPointsCount() < 1)
                {
                    continue;
                }

                IFeature featureForR = featureClass.GetFeature(R.FeatureId);
                IPoint pointForR = R.ToEsriPoint();

                // Iterates over a copy of the matched points, taking R's matches at this moment.
                List<CustomPoint> matchedPointList = new List<CustomPoint>();
                matchedPointList.AddRange(R.GetMatchedPointColl());
                foreach (CustomPoint K in matchedPointList)
                {
                    // Both R→K and K→R would be reached, one from each point's list; marking the
                    // pair here means the pair is compared and reported once.
                    if (matchPoints.IsPairChecked(R, K))
                    {
                        continue;
                    }
                    matchPoints.MarkCheckedPair(R, K);

                    IFeature featureForK = featureClass.GetFeature(K.FeatureId);

                    // Geometry overlap alone is not enough: the pair is reported only when the
                    // compared attributes are also equal.
                    bool bMatch = featureForR.EqualTo(featureForK, fieldNames);
                    if (bMatch)
                    {
                        string desReocrd = string.Format("层[{0}],要素[ID={1}、{2}]间，此处存在点重叠。", featureClass.GetName(), R.FeatureId, K.FeatureId);
                        // The record is placed at R's location and names both feature IDs.
                        CheckRecord temp = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                            enumRecordType.Attribute, enumFaultType.GeometryError,
                            desReocrd, 1, pointForR);
                        OutputRecords.Add(temp);
                    }

                    if (featureForK != null)
                        ComReleaser.ReleaseCOMObject(featureForK);
                }

                if (featureForR != null)
                    ComReleaser.ReleaseCOMObject(featureForR);
                if (pointForR != null)
                    ComReleaser.ReleaseCOMObject(pointForR);
            }

            return OutputRecords;
        }

        #endregion Check Function

        #region Check Function 2
        /// <summary>
        /// 检查规则参数有效性
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Validity depends only on whether the rule's parameters parse; errorMsg carries the
            // parser's message.
            if (ParseRuleParameter(checkRule, out errorMsg))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 规则执行
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // Sets the data source once for every rule; CurrentCheckRule is updated on each pass,
            // because PointOverlapCheckFunc and the record factories read both.
            CurrentCheckDataSource = checkDataSource;
            CheckRecordCollection tmpCheckRecords = new CheckRecordCollection();
            foreach (var checkrule in ruleCollection)
            {
                CurrentCheckRule = checkrule;

                string errorMsg;
                if (ParseRuleParameter(checkrule, out errorMsg))
                {
                    CurrentProgress = 0;
                    tmpCheckRecords.Add(PointOverlapCheckFunc());
                }
                else
                {
                    Log(enumOperatorState.Halt, enumMessageType.Error, errorMsg, 100);
                }

                // An empty result, including one left by a rule whose parameters failed to parse,
                // is written as a single "no error" record.
                if (tmpCheckRecords.RecordCount < 1)
                {
                    CheckRecord temp = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OK, enumFaultType.General, "没有错误。", 0, null);
                    tmpCheckRecords.Add(temp);
                }
                // Records are written and cleared per rule, so one rule's records never mix with
                // the next rule's.
                CheckRecordWriter.Write(tmpCheckRecords);
                tmpCheckRecords.Clear();

            }
        }
        #endregion Check Function

    }
}
