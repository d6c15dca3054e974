/*
 * Checks road features for plausible lane counts and road widths, and records a finding for each
 * problem found. Execute handles one rule at a time. For each rule it parses the parameters, opens
 * the workspace at the data source path and calls CheckLane once for every dataset in CheckObject.
 * CheckLane reads the lane-count and width fields of each feature that matches the dataset's where
 * clause. It adds records to the shared RecordCollection, which Execute clears, writes and clears
 * again for each rule.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Table.Lane
{
    /// <summary>
    /// The Operator and Version attributes hold the operator's identity, category and description
    /// as metadata; the checking logic below does not read them.
    /// </summary>
    [Operator("王明", "车道数检查", "708b0b2d-4e4e-9845-479e-1550bcdfd24f", "F01", @"/", Category = "属性值定义类算子", Remark = "根据图层中的车道数属性值，检查路宽填写是否合理。")]
    [Version("王明", "20221205", "检查图层中的车道数属性值填写是否合理。")]
    [Version("王明", "20221210", "逻辑调整，根据图层中的车道数属性值，检查路宽填写是否合理。")]
    [Version("王明", "20230909", "新增车道数填写为空或非正数错误统计。")]
    [Version("赵强", "20231011", "调整车道数检查逻辑，车道数*2.5≤填写车道宽度≤车道数*3.5+20；增加奇数车道的检查。")]

    public class Lane : CheckOperator
    {
        #region 参数
        /// <summary>
        /// 检查对象
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "检查图层", enumParameterType.复杂类型, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.dtUnknown)]
        public GeoObjectValue CheckObject
        {
            // CheckObject lists the datasets, each with a name and a where clause, that Execute
            // opens and passes to CheckLane one by one.
            get;
            set;
        }
        //车道数字段名称
        [Parameter("车道数字段名称", typeof(string), "常规设置", "检查图层中车道数字段名称", enumParameterType.字符串, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue("LANE")]
        public string LaneNumFiled { get; set; }

        //路宽字段名称
        [Parameter("路宽字段名称", typeof(string), "常规设置", "检查图层中路宽字段名称", enumParameterType.字符串, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue("WIDTH")]
        public string LaneWidthField { get; set; }

        //单车道宽默认值 3.5
        [Parameter("默认单车道宽度", typeof(double), "常规设置", "单个车道宽度的默认值", enumParameterType.字符串, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(3.5)]
        public double WidthDefaultValue { get; set; }
        //道路宽度容差 10
        [Parameter("道路宽度容差", typeof(double), "常规设置", "道路宽度的容差范围", enumParameterType.字符串, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValue(10.0)]
        public double LaneWidthTolerance { get; set; }
        //单车道最小宽度
        [Parameter("道路最小宽度", typeof(double), "常规设置", "道路宽度的最小值", enumParameterType.字符串, CategoryDisplayOrder = 1, DisplayOrder = 6)]
        [ParameterDefaultValue(1.8)]
        public double LaneMinWidth { get; set; }

        #endregion

        /// <summary>
        /// errorMsg is always set to null, so a caller can only learn of a failure from the
        /// returned flag and from the records added here.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            GeoObjectValue InvalidGeoObjectValue;
            // CheckGeoObjectValueWithRecords fills checkRecords with whatever it finds about
            // CheckObject against the current data source; the invalid object it puts out is not
            // used here.
            bool isSucceed = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject,
                CurrentCheckDataSource, CurrentCheckRule, ref checkRecords,
                out InvalidGeoObjectValue, false);
            // The prior-check records go into the shared RecordCollection, so they are written out
            // together with the later check results.
            this.RecordCollection.Add(checkRecords);
            errorMsg = null;
            return isSucceed;
        }
        //检查属性、逻辑
        /// <summary>
        /// 按Sql语句检查车道数
        /// </summary>
        public void CheckLane(IFeatureClass checkFeatureClass, string whereClause, string laneNumFiled, string laneWidthField,
            double widthDefaultValue, double laneWidthTolerance, double laneMinWidth, int progress)
        {
            // An empty or null layer ends the check with one warning record and no per-feature
            // work; with a null layer the message begins with an empty name, because the
            // null-conditional cast yields null.
            if (checkFeatureClass == null || checkFeatureClass.FeatureCount(null) == 0)
            {
                string Message = (checkFeatureClass as IDataset)?.Name + "为空图层，无法检查。";
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.执行中, enumMessageType.信息, Message,
                    progress);
                this.RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.警告, enumFaultType.图形错误, Message, 0, null));
                return;
            }

            // Both fields are looked up before any feature is read, so a missing lane-count or
            // width field produces one warning for the whole layer instead of an error on every
            // feature.
            int laneNumIndex = checkFeatureClass.FindField(laneNumFiled);
            if (laneNumIndex == -1)
            {
                string Message = (checkFeatureClass as IDataset)?.Name + "图层未找到'" + laneNumFiled + "'字段，无法检查。";
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.执行中, enumMessageType.信息, Message,
                    progress);
                this.RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.警告, enumFaultType.图形错误, Message, 0, null));
                return;
            }
            int laneWidthIndex = checkFeatureClass.FindField(laneWidthField);
            if (laneWidthIndex == -1)
            {
                string Message = (checkFeatureClass as IDataset)?.Name + "图层未找到'" + laneWidthField + "'字段，无法检查。";
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.执行中, enumMessageType.信息, Message,
                    progress);
                this.RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.警告, enumFaultType.图形错误, Message, 0, null));
                return;
            }

            // The releaser frees the COM objects it manages when the block ends, including on the
            // early return for an empty result.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //根据图层查询条件生成数据集
                IQueryFilter pQueryFilter = new QueryFilterClass() { WhereClause = whereClause };
                // The count uses the same filter as the search below, so zero matching features
                // ends the method with only a log message and no record.
                int length = checkFeatureClass.FeatureCount(pQueryFilter);
                if (length == 0)
                {
                    string strmsg = checkFeatureClass.AliasName + "层符合检查条件的要素个数为0。";
                    Log(enumOperatorState.完成, enumMessageType.提醒, strmsg,
                        progress);
                    return;
                }
                Log(enumOperatorState.执行中, enumMessageType.提示, $@"层{checkFeatureClass.AliasName}包含{length}个要素。", progress);
                //遍历图层要素
                IFeatureCursor pFeatureCursor = checkFeatureClass.Search(pQueryFilter, true);
                // The cursor is opened as recycling, so each NextFeature call may reuse the same
                // feature object; values are read before the cursor advances.
                IFeature pFeature = pFeatureCursor.NextFeature();
                int laneNumEmptyCount = 0;
                int laneNumZeroCount = 0;
                // Only the first feature object returned is registered with the releaser.
                comReleaser.ManageLifetime(pFeature);
                while (pFeature != null)
                {
                    //获取车道数及道路宽度
                    string laneNumValue = pFeature.GetValue(laneNumFiled)?.ToString() ?? "";
                    string roadWidthValue = pFeature.GetValue(laneWidthField)?.ToString() ?? "";

                    // A null field value becomes an empty string, so null and empty both count as
                    // a missing lane number; these are counted, not reported per feature.
                    if (string.IsNullOrEmpty(laneNumValue))
                    {
                        laneNumEmptyCount++;
                    }
                    else if (Convert.ToDouble(laneNumValue) <= 0)
                    {
                        laneNumZeroCount++;
                    }
                    else
                    {
                        // A missing width makes the range check impossible, so one record is added
                        // with the feature's shape and its checks end here.
                        if (string.IsNullOrEmpty(roadWidthValue))
                        {

                            // The message names the layer, the feature OID and the width field, so
                            // a reviewer can find the feature.
                            string strmsg = $@"{(checkFeatureClass as IDataset)?.Name}层要素{pFeature.OID}字段{laneWidthField}属性值填写为空，无法验证道路宽度。";
                            this.RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule
                                , enumRecordType.错判, enumFaultType.图形错误, strmsg, 0, pFeature.Shape));
                        }
                        else
                        {
                            //计算车道数是否与道路宽带理论值匹配
                            int laneNum = Convert.ToInt32(Convert.ToDouble(laneNumValue));


                            //奇数车道的检查
                            if (laneNum > 1 && laneNum % 2 != 0)
                            {
                                // Counts above one that are odd are flagged, for example 3 or 5; a
                                // single lane is allowed. This is reported separately and does not
                                // skip the width check below. The lane count used here was rounded
                                // by Convert.ToInt32, which rounds half to even: 2.5 becomes 2 and
                                // 2.6 becomes 3. A value such as 0.4 passes the positive test
                                // above and then becomes 0.
                                string strmsg = $@"{(checkFeatureClass as IDataset)?.Name}层要素{pFeature.OID}车道数{laneNum}可能有误,一般应该为偶数。";
                                this.RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule
                                    , enumRecordType.错判, enumFaultType.图形错误, strmsg, 0, pFeature.Shape));
                            }

                            //计算理论宽度与值差值是否符合容忍度
                            double roadWidth = Convert.ToDouble(roadWidthValue);
                            // The lower bound is lanes times the minimum lane width; with the
                            // default 1.8 and 4 lanes it is 7.2.
                            double minRoadWidth = laneNum * laneMinWidth;
                            // The upper bound is lanes times the default lane width plus the
                            // tolerance; with defaults 3.5 and 10 and 4 lanes it is 4*3.5+10 = 24.
                            double maxRoadWidth = laneNum * widthDefaultValue + laneWidthTolerance;
                            // Both bounds are inclusive, so a width of exactly 7.2 or 24 for 4
                            // lanes passes.
                            if (roadWidth < minRoadWidth || roadWidth > maxRoadWidth)
                            {
                                string strmsg = $@"{(checkFeatureClass as IDataset)?.Name}层要素{pFeature.OID}道路宽度{roadWidth}与车道数{laneNum}不太相符,理论宽度为{minRoadWidth}-{maxRoadWidth}米。";
                                this.RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule
                                    , enumRecordType.错判, enumFaultType.图形错误, strmsg, 0, pFeature.Shape));
                            }
                        }
                    }

                    // The cursor is advanced at the end of the loop body, so every branch above
                    // falls through to this point.
                    pFeature = pFeatureCursor.NextFeature();
                }
                // The empty and non-positive counts become one summary record each, with no
                // geometry, after all features have been visited.
                if (laneNumEmptyCount != 0)
                {
                    string strmsg = $@"{(checkFeatureClass as IDataset)?.Name}层字段{laneNumFiled}属性值填写为空有{laneNumEmptyCount}条，无法估算道路宽度。";
                    this.RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule
                        , enumRecordType.错判, enumFaultType.图形错误, strmsg, 0, null));
                }

                if (laneNumZeroCount != 0)
                {
                    string strmsg = $@"{(checkFeatureClass as IDataset)?.Name}层字段{laneNumFiled}属性值填写小于等于0有{laneNumZeroCount}条，无法估算道路宽度。";
                    this.RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule
                        , enumRecordType.错判, enumFaultType.图形错误, strmsg, 0, null));
                }
            }


        }


        /// <summary>
        /// Each rule in the collection is processed on its own. Records are cleared at the start
        /// and written before moving on, so no output of one rule mixes with another's.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources,
            ICheckRuleCollection ruleCollection)
        {
            foreach (var r in ruleCollection)
            {
                // This clears anything left over from an earlier rule or from CheckRuleValidity
                // before the current rule starts.
                this.RecordCollection.Clear();
                this.CurrentCheckRule = r;
                this.Log(enumOperatorState.执行中, enumMessageType.提示, $"开始执行{r.Name}...", 1);
                try
                {
                    string errorMessage;
                    // If parameter parsing fails, the failure is written as a warning and the loop
                    // goes on to the next rule, so the other rules still run.
                    bool ret = ParseRuleParameter(r, out errorMessage);
                    if (ret == false)
                    {
                        this.Log(enumOperatorState.警告, enumMessageType.信息,
                            $@"规则参数解析失败，原因:{errorMessage}", 100);
                        var record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.警告, enumFaultType.图形错误, $"规则参数解析失败，原因:{errorMessage}");
                        this.RecordCollection.Add(record);
                        // This path writes the records right away because the continue skips the
                        // normal write at the end.
                        this.CheckRecordWriter.Write(this.RecordCollection);
                        continue;
                    }
                    using (ComReleaser comReleaser = new ComReleaser())
                    {
                        // The factory is picked from the data source path. If the opened workspace
                        // is not a feature workspace, the cast gives null and the rule is reported
                        // as not openable.
                        IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        IFeatureWorkspace checkFeatureWorkspace = workspaceFactory.OpenWorkspace(checkDataSource.FullPath) as IFeatureWorkspace;
                        if (checkFeatureWorkspace == null)
                        {
                            string ErrorString = $@"规则[{r.Name}]:数据库“{checkDataSource.FullPath}”无法打开。";

                            this.Log(enumOperatorState.警告, enumMessageType.信息, ErrorString, 100);
                            var record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.警告, enumFaultType.图形错误, ErrorString);
                            this.RecordCollection.Add(record);
                            this.CheckRecordWriter.Write(this.RecordCollection);
                            continue;
                        }
                        comReleaser.ManageLifetime(workspaceFactory);
                        comReleaser.ManageLifetime(checkFeatureWorkspace);
                        int layerIndex = 0;
                        // The dataset count sets the progress steps. With 3 datasets, 94/3 is 31
                        // in integer division, so layers 0, 1 and 2 report progress 1, 32 and 63.
                        int totalCount = CheckObject.DatasetObjects.Count();
                        foreach (var dataset in CheckObject.DatasetObjects)
                        {
                            IFeatureClass checkFeatureClass;
                            try
                            {
                                checkFeatureClass = checkFeatureWorkspace.OpenFeatureClass(dataset.Name);
                                comReleaser.ManageLifetime(checkFeatureClass);
                            }
                            catch
                            {
                                string message = $@"图层{dataset.Name}打开异常或图层缺失。";
                                // A layer that fails to open is recorded and skipped without
                                // incrementing layerIndex, so the next layer reports the same
                                // progress value.
                                this.Log(enumOperatorState.警告, enumMessageType.信息, message, 1 + 94 / totalCount * layerIndex);
                                var record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.警告, enumFaultType.图形错误, message);
                                this.RecordCollection.Add(record);
                                continue;
                            }
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.执行中,
                                enumMessageType.提示, $@"开始检查{dataset.Name}...", 1 + 94 / totalCount * layerIndex);

                            // The where clause is passed to CheckLane unchanged and becomes the
                            // query filter there.
                            CheckLane(checkFeatureClass, dataset.Wherecause, LaneNumFiled, LaneWidthField,
                                WidthDefaultValue, LaneWidthTolerance, LaneMinWidth, 1 + 94 / totalCount * layerIndex);
                            layerIndex++;
                        }
                        // The "no errors" record is added only when nothing at all was recorded,
                        // including warnings about empty layers or missing fields.
                        if (this.RecordCollection.RecordCount == 0)
                        {
                            var record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.正常, enumFaultType.图形错误, "没有错误。");
                            this.RecordCollection.Add(record);
                        }
                        // Progress 96 marks the output step, which comes after the layer range of
                        // 1 to 95.
                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.执行中, enumMessageType.提示, string.Format("开始输出{0}条检查意见。", this.RecordCollection.RecordCount), 96);
                        this.CheckRecordWriter.Write(this.RecordCollection);
                        this.RecordCollection.Clear();
                        this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.完成, enumMessageType.提示, "完成" + r.Name + "的执行。", 100);

                    }
                }
                catch (Exception ex)
                {
                    // Any exception in this rule, such as a failed numeric conversion in
                    // CheckLane, is turned into a warning record. The records gathered so far are
                    // written, so earlier findings of the rule are kept. The full stack trace goes
                    // only to the log, not to the record.
                    string ExString = $@"规则[{r.Name}]执行异常:{ex.Message}";
                    string ExListString = $@"规则[{r.Name}]执行异常:{ex.Message}, 位置:{ex.StackTrace}";
                    var record =
                        CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.警告,
                            enumFaultType.图形错误, ExString);
                    this.RecordCollection.Add(record);
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.执行中, enumMessageType.信息, ExListString, 100);
                    this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.完成, enumMessageType.提示, $@"完成{r.Name}的执行。", 100);
                }
            }

        }
    }
}
