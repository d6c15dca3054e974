/*
 * Finds features whose name field holds the same or suffix-matching text, either within each layer
 * or across all layers pooled together, and can limit reports to pairs whose distance lies in a
 * tolerance band. Execute handles one rule at a time. It parses the parameters, opens the
 * workspace and each listed feature class, and builds two index-aligned lists of classes and where
 * clauses. It then hands them to CheckSameName for exact grouping or to CheckContainedName for
 * suffix matching. Both check methods add their findings to the shared RecordCollection, and
 * Execute's finally block writes and clears that collection before the next rule starts.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;

namespace DRAMELIO.Vector.SameName
{
    /// <summary>
    /// Registers the operator with the framework and gives its display category and remark; the
    /// Version attributes only carry text and do not change behaviour.
    /// </summary>
    [Operator("张三"
        , "同名要素检查"
        , "82442781-b76d-3edd-2a2f-c459dc167e40"
        , "F01"
        , "/"
        , Category = "属性值定义类算子"
        , Remark = "检查图层之间在一定范围内，名称相同的要素。")]
    [Version("张三", "20221203", "检查图层之间在一定范围内，名称相同的要素。")]
    [Version("张三", "20230810", "根据参数兼容合并多图层和单图层检查。")]
    [Version("李四", "20230830", "检查日志进度、检查异常描述、字段缺失验证修改。")]
    [Version("张三", "20240530", "增加筛选条件。")]
    [Version("张三", "20240605", "错误描述信息修改。")]
    [Version("张三", "20240613", "属性包含算法增加。")]
    [Version("张三", "20240621", "增加筛选字段参数。")]
    [Version("张三", "20240625", "增加属性值过滤关键词参数。")]
    [Version("张三", "20240626", "增加是否检查同图层内同名要素参数，调整属性值过滤关键词逻辑。")]
    [Version("张三", "20240806", "模糊查询逻辑Contains更改为EndWith。")]
    public class SameName : CheckOperator
    {
        #region"检查规则有效性"
        /// <summary>
        /// Validates by running the prior check on CheckObject against CurrentCheckDataSource and
        /// CurrentCheckRule, not against the checkRule and checkDataSources arguments, so both
        /// properties must already be set. The records from that check go into RecordCollection,
        /// and errorMsg is always null, so callers learn why a rule failed only from those records.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // Gathers the prior check's records locally, so they can be added to the shared
            // collection in one call.
            CheckRecordCollection recordCollection = new CheckRecordCollection();
            // The out value newObject is not read afterwards; only the returned flag and the
            // records matter here.
            bool valid = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref recordCollection, out GeoObjectValue newObject, false);
            RecordCollection.Add(recordCollection);
            errorMsg = null;
            return valid;
        }
        #endregion
        #region"查检对象"
        /// <summary>
        /// Layer parameter; its DatasetObjects supply the name and where clause of every feature
        /// class that Execute opens, in the same order as the lists passed to the check methods.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue),
            "常规设置", "检查图层", enumParameterType.TaskLayerPath,
            CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.FeatureClass)]
        public GeoObjectValue CheckObject { get; set; }
        #endregion
        #region"同名字段名称"
        /// <summary>
        /// Field compared between features; a layer that lacks it gets a ProcessIncomplete record
        /// and is skipped, while other layers are still checked.
        /// </summary>
        [Parameter("同名字段名称", typeof(string),
            "常规设置", "检查图层和相关图层中的同名字段名称", enumParameterType.String,
            CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue("NAME")]
        public string CheckField { get; set; }
        #endregion
        #region"是否检查距离"
        /// <summary>
        /// When false, every pair with a matching value is reported no matter how far apart the
        /// features are, and neither tolerance is read.
        /// </summary>
        [Parameter("是否检查距离", typeof(bool),
            "常规设置", "如果True，判断同名要素的距离是否小于容差，是则报出；" , enumParameterType.String,
            CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(true)]
        public bool IsCheckDistance { get; set; }
        #endregion
        #region"最小距离容差"
        /// <summary>
        /// Inclusive lower bound on distance, in the units of the feature's spatial reference. The
        /// default 0 keeps touching or overlapping pairs, whose distance is 0.
        /// </summary>
        [Parameter("最小距离容差", typeof(double),
            "常规设置", "如果两要素的距离大于最小距离容差，小于最大距离容差，则判断为同名要素，默认距离容差值0米（0度）", enumParameterType.String,
            CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(0)]
        [ParameterEnable(false, "IsCheckDistance", true)]
        public double MinDistanceTolerance { get; set; }
        #endregion
        #region"最大距离容差"
        /// <summary>
        /// Inclusive upper bound. With the defaults, a pair 0.0005 apart is reported (0 &lt;=
        /// 0.0005 &lt;= 0.0008983153) and a pair 0.001 apart is not.
        /// </summary>
        [Parameter("最大距离容差", typeof(double),
            "常规设置", "如果两要素的距离大于最小距离容差，小于最大距离容差，则判断为同名要素，默认距离容差值100米（0.0008983153度）", enumParameterType.String,
            CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(0.0008983153)]
        [ParameterEnable(false, "IsCheckDistance", true)]
        public double MaxDistanceTolerance { get; set; }
        #endregion
        #region"是否合并层检查"
        /// <summary>
        /// When true, features from all layers are pooled and compared after every layer has been
        /// read, so cross-layer pairs can be found; when false, each layer is compared only with
        /// itself.
        /// </summary>
        [Parameter("是否合并层检查", typeof(bool),
            "常规设置", "如果勾选，则将所有图层合并后检查；未勾选，则每个图层单独检查", enumParameterType.String,
            CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValue(false)]
        public bool IsMerge { get; set; }
        #endregion
        #region"忽略属性值"
        /// <summary>
        /// Split on both the ASCII comma and the full-width comma, with empty pieces dropped; a
        /// field value equal to any piece is left out of matching. For example "-9999,0" ignores
        /// exactly those two strings, while "-99990" is still checked.
        /// </summary>
        [Parameter("忽略属性值", typeof(string),
            "常规设置", "同名字段中，需要忽略的属性值（如:-9999）", enumParameterType.String,
            CategoryDisplayOrder = 1, DisplayOrder = 6)]
        [ParameterDefaultValue("-9999")]
        public string IgnoreFieldValue { get; set; }
        #endregion
        #region"算法类型"
        /// <summary>
        /// AttributeGroup selects CheckSameName; every other value selects CheckContainedName in
        /// Execute.
        /// </summary>
        [Parameter("算法类型", typeof(enumAlgorithmType),
            "常规设置", "选择该规则应用的算法。\n1、属性分组算法，字段属性值必须完全匹配，速度快效率高。\n2、属性包含算法，字段属性值可以兼容包含关系。", enumParameterType.String,
            DisplayOrder = 7, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(enumAlgorithmType.AttributeGroup)]
        public enumAlgorithmType AlgorithmType { get; set; }
        #endregion
        #region"筛选字段名称"
        /// <summary>
        /// Read only by CheckContainedName: two features match only when their values of this field
        /// are also equal. If the field is empty or missing in a layer, every feature there gets ""
        /// and this condition always holds.
        /// </summary>
        [Parameter("筛选字段名称", typeof(string),
            "过滤参数", "检查图层和相关图层中的筛选字段名称\n如果该字段有值，名称字段和筛选字段值同时相同才判定为同名要素;\n如果字段不存在，名称字段值相同就判定为同名要素。", enumParameterType.String,
            CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [ParameterEnable(true, "AlgorithmType", enumAlgorithmType.AttributeContain)]
        public string FilterField { get; set; }
        #endregion
        #region"属性值过滤关键词"
        /// <summary>
        /// Read only by CheckContainedName. The longer value has the shorter one removed, and if
        /// the remainder contains any keyword the pair is dropped. Example: "公园" and "北公园" with
        /// keyword "北" leave "北", so no record is made.
        /// </summary>
        [Parameter("属性值过滤关键词", typeof(string),
            "过滤参数", "当输出两个同名要素时，两个同名要素的差异部分有过滤关键词，就会过滤，不输出该错误意见。\n多个关键词时，以“,”分割", enumParameterType.String,
            CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterEnable(true, "AlgorithmType", enumAlgorithmType.AttributeContain)]
        public string KeyWords { get; set; }
        #endregion
        #region"是否检查同图层内同名要素"
        /// <summary>
        /// Read only by CheckContainedName: when false, pairs whose two classes share the same
        /// GetName() are skipped. Without merging, every pair comes from one layer, so nothing is
        /// reported in that case.
        /// </summary>
        [Parameter("是否检查同图层内同名要素", typeof(bool),
            "过滤参数", "勾选会输出同层内同名要素的错误意见，不勾选则不输出。", enumParameterType.String,
            CategoryDisplayOrder = 2, DisplayOrder = 3)]
        [ParameterEnable(true, "AlgorithmType", enumAlgorithmType.AttributeContain)]
        [ParameterDefaultValue(true)]
        public bool IsCheckSameLayer { get; set; }
        #endregion
        #region"执行"
        /// <summary>
        /// Each rule runs in its own try/finally: every failure becomes a ProcessIncomplete record
        /// instead of stopping the loop, and the finally block always writes and clears the rule's
        /// records, even after a continue.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            foreach (ICheckRule checkRule in ruleCollection)
            {
                // Starts each rule with an empty collection, so the RecordCount test further down
                // sees only this rule's records.
                RecordCollection.Clear();
                // The check methods and CheckRecord.Create read CurrentCheckRule, so it must be
                // set before anything else runs for this rule.
                CurrentCheckRule = checkRule;
                Log(enumOperatorState.Changed, enumMessageType.Success, "开始执行" + checkRule.Name + "...", 1);
                try
                {
                    #region"参数解析"
                    // Fills the parameter properties read later; on failure the rule is recorded
                    // as incomplete and the continue still passes through finally, which writes
                    // that record.
                    if (!ParseRuleParameter(checkRule, out string errorMsg))
                    {
                        Log(enumOperatorState.Faulted, enumMessageType.Error, "规则参数解析失败，原因:" + errorMsg, 90); // 90
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ProcessIncomplete, enumFaultType.Fault, "规则参数解析失败，原因:" + errorMsg);
                        RecordCollection.Add(record);
                        continue;
                    }
                    Log(enumOperatorState.Changed, enumMessageType.Success, "参数解析成果，开始检查...", 5);
                    #endregion
                    #region"检查"
                    // Owns the workspace factory, workspace and every opened feature class until
                    // both check methods have finished with them.
                    using (ComReleaser comReleaser = new ComReleaser())
                    {
                        // The factory type is chosen from the data source path, and the same path
                        // is then opened as the workspace.
                        IWorkspaceFactory pWKSF = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        IFeatureWorkspace pFeatureWS = pWKSF.OpenWorkspace(checkDataSource.FullPath) as IFeatureWorkspace;
                        // The as-cast yields null when the opened workspace is not a feature
                        // workspace, and the rule ends with an incomplete record.
                        if (pFeatureWS == null)
                        {
                            string message5 = $"规则[{checkRule.Name}]:数据库“{checkDataSource.FullPath}”无法打开。";
                            Log(enumOperatorState.Faulted, enumMessageType.Error, message5, 90); // 90
                            CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ProcessIncomplete, enumFaultType.Fault, message5);
                            RecordCollection.Add(record);
                            continue;
                        }
                        comReleaser.ManageLifetime(pWKSF);
                        comReleaser.ManageLifetime(pFeatureWS);
                        #region"参数解析"
                        // featureClasses and whereClauses stay index-aligned: both are appended
                        // together only after a class opens, so a layer that fails to open shifts
                        // neither list.
                        List<IFeatureClass> featureClasses = new List<IFeatureClass>();
                        List<string> whereClauses = new List<string>();
                        #endregion
                        // Integer division: 3 layers give per = 3, and the progress reaches 19
                        // after all of them; with more than 10 layers per is 0. This value only
                        // feeds the log calls for layers that fail to open.
                        int progress = 10;
                        int per = 10 / CheckObject.DatasetObjects.Count();
                        foreach (GeoObjectValue.DatasetObjectValue checkObject in CheckObject.DatasetObjects)
                        {
                            IFeatureClass pFC;
                            try
                            {
                                // A missing or unreadable class throws here; the catch records it
                                // as incomplete and moves on to the next layer.
                                pFC = pFeatureWS.OpenFeatureClass(checkObject.Name);
                            }
                            catch
                            {
                                string message5 = $"图层{checkObject.Name}不存在或打开异常。";
                                Log(enumOperatorState.Faulted, enumMessageType.Error, message5, progress);
                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ProcessIncomplete, enumFaultType.Fault, message5);
                                RecordCollection.Add(record);
                                continue;
                            }
                            comReleaser.ManageLifetime(pFC);
                            featureClasses.Add(pFC);
                            whereClauses.Add(checkObject.Wherecause);
                            progress += per;
                        }
                        // 20 and 90 bound the progress range the chosen method reports into.
                        if (AlgorithmType == enumAlgorithmType.AttributeGroup)
                        {
                            CheckSameName(featureClasses, whereClauses, CheckField, IgnoreFieldValue, MinDistanceTolerance, MaxDistanceTolerance, 20, 90);
                        }
                        else
                        {
                            CheckContainedName(featureClasses, whereClauses, CheckField, IgnoreFieldValue, MinDistanceTolerance, MaxDistanceTolerance, 20, 90);
                        }
                        // An ErrorFree record is written only when nothing at all was recorded, so
                        // any incomplete record from a layer or field check also suppresses it.
                        if (RecordCollection.RecordCount == 0)
                        {
                            CheckRecord errorRecord5 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ErrorFree, enumFaultType.Fault, "没有错误。");
                            RecordCollection.Add(errorRecord5);
                        }
                    }
                    #endregion
                }
                catch (Exception e)
                {
                    // The message keeps the stack trace so the written record shows where the rule
                    // stopped.
                    string message = $"规则[{checkRule.Name}]执行异常:{e.Message}, 位置:{e.StackTrace}";
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ProcessIncomplete, enumFaultType.Fault, message);
                    RecordCollection.Add(record);
                    Log(enumOperatorState.Changed, enumMessageType.Success, message, 100);
                }
                finally
                {
                    // Runs after success, continue or exception: the count is logged, the records
                    // are written, and the collection is emptied for the next rule.
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Changed, enumMessageType.Success, $"开始输出{RecordCollection.RecordCount}条检查意见。", 96);
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Success, "规则" + checkRule.Name + "检查完成。", 100);
                }
            }
        }
        #endregion
        #region"同名检查算法"
        /// <summary>
        /// 同名检查算法
        /// </summary>
        /// <param name="featureClasses">检查图层</param>
        /// <param name="checkFiled">检查字段</param>
        /// <param name="ignoreFiledValue">忽略字段值</param>
        /// <param name="minDistanceTolerance">最小差别距离</param>
        /// <param name="maxDistanceTolerance">最大差别距离</param>
        public void CheckSameName(List<IFeatureClass> featureClasses, List<string> whereClauses, string checkFiled, string ignoreFiledValue, double minDistanceTolerance, double maxDistanceTolerance, int progress, int maxProcess)
        {
            //合并层时要素存储字典
            Dictionary<string, List<FeatureInfo>> dic_Merge = new Dictionary<string, List<FeatureInfo>>();

            //忽略字段
            string[] filter = ignoreFiledValue.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);

            //判断要素图层
            if (featureClasses.Count == 0) return;
            // Exact matching: features are grouped by the string value of the field, and every
            // pair inside a group is a candidate. pStep walks whereClauses in step with the loop
            // over featureClasses, so both lists need the same length and order. Example for
            // progress: with progress 20, maxProcess 90 and 2 layers, per = (90 - 20 - 5) / 2 =
            // 32.
            int pStep = 0;
            int per = (maxProcess - progress - 5) / featureClasses.Count;
            //遍历图层
            foreach (IFeatureClass pFeatureClass in featureClasses)
            {
                //构建元素集合
                string whereCaluse = whereClauses[pStep];
                // Each layer gets its own filter from its own where clause; it is released after
                // the layer is done.
                IQueryFilter queryFilter = new QueryFilterClass() { WhereClause = whereCaluse };
                // pStep is advanced before any continue below, so skipped layers still keep the
                // clause index aligned.
                pStep++;
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Changed, enumMessageType.Success, "开始检查" + (pFeatureClass as IDataset).Name + "...", progress);
                // A layer with no features matching the filter is only logged, not recorded, so it
                // does not block the ErrorFree record.
                if (pFeatureClass == null || pFeatureClass.FeatureCount(queryFilter) == 0)
                {
                    string message = (pFeatureClass as IDataset)?.Name + "为空图层，无法检查。";
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Changed, enumMessageType.Normal, message, progress);
                    progress += per;
                    continue;
                }
                // FindField returns a negative index when the field is absent, and the layer is
                // then reported as incomplete.
                int index = pFeatureClass.FindField(checkFiled);
                if (index < 0)
                {
                    string message = "图层" + (pFeatureClass as IDataset)?.Name + "字段" + checkFiled + "不存在，无法检查。";
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Changed, enumMessageType.Error, message, progress);
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ProcessIncomplete, enumFaultType.Fault, message));
                    progress += per;
                    continue;
                }

                //不合并图层时要素存储字典
                Dictionary<string, List<int>> dic = new Dictionary<string, List<int>>();

                // A recycling cursor reuses one feature object for each row, so only the OID and
                // value are kept, and the features are fetched again with GetFeature during
                // comparison.
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    IFeatureCursor pFeatureCursor = pFeatureClass.Search(queryFilter, true);
                    IFeature pFeature = pFeatureCursor.NextFeature();
                    while (pFeature != null)
                    {
                        //值
                        string value = pFeature.GetValue(checkFiled)?.ToString() ?? "";
                        // A feature is skipped when its value equals an ignore piece, is blank, or
                        // when it has no OID, because it could not be fetched again later.
                        if (!filter.Contains(value) && !string.IsNullOrWhiteSpace(value) && pFeature.HasOID)
                        {
                            //合并图层
                            if (IsMerge)
                            {
                                if (dic_Merge.ContainsKey(value)) //字典是否已经包含当前属性值
                                {
                                    dic_Merge[value].Add(new FeatureInfo { Oid = pFeature.OID, FeatureClass = pFeatureClass });
                                }
                                else
                                {
                                    dic_Merge.Add(value, new List<FeatureInfo> { new FeatureInfo { Oid = pFeature.OID, FeatureClass = pFeatureClass } });
                                }
                            }
                            //不合并层的情况
                            else
                            {
                                //字典是否已经包含当前属性值
                                if (dic.ContainsKey(value))
                                {
                                    dic[value].Add(pFeature.OID);
                                }
                                else
                                {
                                    dic.Add(value, new List<int> { pFeature.OID });
                                }
                            }
                        }
                        // Releases each row before the cursor moves on.
                        ComReleaser.ReleaseCOMObject(pFeature);
                        pFeature = pFeatureCursor.NextFeature();
                    }
                    ComReleaser.ReleaseCOMObject(pFeatureCursor);
                }

                Log(enumOperatorState.Changed, enumMessageType.Success, $"开始循环总共字典分组数量：{dic.Count}", 20);
                //遍历字典
                foreach (var keyValue in dic)
                {
                    Log(enumOperatorState.Changed, enumMessageType.Success, $"该分组值数量：{keyValue.Value.Count}", 20);
                    // A group of n OIDs is compared pairwise with i < j, giving n(n-1)/2 pairs, so
                    // each pair is reported at most once; for example, 4 OIDs give 6 pairs.
                    if (keyValue.Value.Count > 1)
                    {
                        for (int i = 0; i < keyValue.Value.Count - 1; i++)
                        {
                            // Feature i is fetched once and reused for every j, then released
                            // after the inner loop.
                            IFeature pFeature1 = pFeatureClass.GetFeature(keyValue.Value[i]);
                            Log(enumOperatorState.Changed, enumMessageType.Success, $"开始比较要素{keyValue.Value[i]}值", 20);
                            for (int j = i + 1; j < keyValue.Value.Count; j++)
                            {
                                if (IsCheckDistance)
                                {
                                    // A shape that cannot be used as IProximityOperator gives
                                    // null, and such pairs are silently left out when distance
                                    // checking is on.
                                    IProximityOperator pProximityOperator = pFeature1.Shape as IProximityOperator;

                                    if (pProximityOperator != null)
                                    {
                                        IFeature pFeature2 = pFeatureClass.GetFeature(keyValue.Value[j]);
                                        //投影变换
                                        if (pFeature1.Shape.SpatialReference != null && pFeature1.Shape.SpatialReference.Name != pFeature2.Shape.SpatialReference.Name)
                                        {
                                            pFeature2.Shape.Project(pFeature1.Shape.SpatialReference);
                                        }

                                        //计算要素间的距离
                                        double distance = pProximityOperator.ReturnDistance(pFeature2.Shape);
                                        if (distance <= maxDistanceTolerance && distance >= minDistanceTolerance)
                                        {
                                            string message = $"{(pFeatureClass as IDataset)?.Name}层要素{keyValue.Value[i]}和要素{keyValue.Value[j]}字段{checkFiled}属性值同为'{keyValue.Key}',疑为同名要素,请核实。";
                                            // Only feature 1's shape is attached as the record's
                                            // location.
                                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Fault, message, 0, pFeature1.Shape));
                                        }
                                        ComReleaser.ReleaseCOMObject(pFeature2);
                                        ComReleaser.ReleaseCOMObject(pProximityOperator);
                                    }
                                }
                                else
                                {
                                    string message = $"{(pFeatureClass as IDataset)?.Name}层要素{keyValue.Value[i]}和要素{keyValue.Value[j]}字段{checkFiled}属性值同为'{keyValue.Key}',疑为同名要素,请核实。";
                                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Fault, message, 0, pFeature1.Shape));
                                }
                            }
                            ComReleaser.ReleaseCOMObject(pFeature1);
                        }
                    }
                }
                ComReleaser.ReleaseCOMObject(queryFilter);
                // Layers that finish normally add per, the same as skipped layers, so the progress
                // advances evenly across layers.
                progress += per;
            }

            // Merged pass: each FeatureInfo carries its own feature class, so the two features of
            // a pair are fetched from their own layers and the message names both layers.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                foreach (var keyValue in dic_Merge)
                {
                    // The pairing rules match the per-layer pass: i < j inside each value group,
                    // so each cross-layer or same-layer pair appears once.
                    if (keyValue.Value.Count > 1)
                    {
                        for (int i = 0; i < keyValue.Value.Count - 1; i++)
                        {
                            IFeatureClass pFeatureClass1 = keyValue.Value[i].FeatureClass;
                            IFeature pFeature1 = pFeatureClass1.GetFeature(keyValue.Value[i].Oid);
                            for (int j = i + 1; j < keyValue.Value.Count; j++)
                            {
                                IFeatureClass pFeatureClass2 = keyValue.Value[j].FeatureClass;
                                if (IsCheckDistance)
                                {
                                    IProximityOperator pProximityOperator = pFeature1.Shape as IProximityOperator;

                                    if (pProximityOperator != null)
                                    {
                                        // Feature 2 comes from pFeatureClass2, because OIDs are
                                        // only unique inside one class.
                                        IFeature pFeature2 = pFeatureClass2.GetFeature(keyValue.Value[j].Oid);
                                        //投影变换
                                        if (pFeature1.Shape.SpatialReference != null && pFeature1.Shape.SpatialReference.Name != pFeature2.Shape.SpatialReference.Name)
                                        {
                                            pFeature2.Shape.Project(pFeature1.Shape.SpatialReference);
                                        }

                                        //计算要素间的距离
                                        double distance = pProximityOperator.ReturnDistance(pFeature2.Shape);
                                        if (distance <= maxDistanceTolerance && distance >= minDistanceTolerance)
                                        {
                                            string message = $"{(pFeatureClass1 as IDataset)?.Name}层要素{keyValue.Value[i].Oid}和{(pFeatureClass2 as IDataset)?.Name}层要素{keyValue.Value[j].Oid}字段{checkFiled}属性值同为'{keyValue.Key}',疑为同名要素,请核实。";
                                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Fault, message, 0, pFeature1.Shape));
                                        }
                                        ComReleaser.ReleaseCOMObject(pFeature2);
                                        ComReleaser.ReleaseCOMObject(pProximityOperator);
                                    }
                                }
                                else
                                {
                                    string message = $"{(pFeatureClass1 as IDataset)?.Name}层要素{keyValue.Value[i].Oid}和{(pFeatureClass2 as IDataset)?.Name}层要素{keyValue.Value[j].Oid}字段{checkFiled}属性值同为'{keyValue.Key}',疑为同名要素,请核实。";
                                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Fault, message, 0, pFeature1.Shape));
                                }
                            }
                            ComReleaser.ReleaseCOMObject(pFeature1);
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Contains-based matching that keeps value and class in FeatureInfo lists instead of
        /// grouping by key. Distance is measured between the label points of area shapes, and
        /// equal-value pairs are de-duplicated through duplicateValues_Merge. Its pattern of
        /// reading, filtering and releasing features matches CheckSameName.
        /// </summary>
        public void CheckContainedName1(List<IFeatureClass> featureClasses, List<string> whereClauses, string checkFiled, string ignoreFiledValue, double minDistanceTolerance, double maxDistanceTolerance, int progress, int maxProcess)
        {
            //合并层时要素存储集合
            List<FeatureInfo> totalInfos_Merge = new List<FeatureInfo>();

            //忽略字段
            string[] filter = ignoreFiledValue.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);

            //判断要素图层
            if (featureClasses.Count == 0) return;
            int pStep = 0;
            // Same progress step as in CheckSameName: with progress 20, maxProcess 90 and 2
            // layers, per is 32.
            int per = (maxProcess - progress - 5) / featureClasses.Count;
            //遍历图层
            foreach (IFeatureClass pFeatureClass in featureClasses)
            {
                //构建元素集合
                string whereCaluse = whereClauses[pStep];
                IQueryFilter queryFilter = new QueryFilterClass() { WhereClause = whereCaluse };
                pStep++;
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Changed, enumMessageType.Success, "开始检查" + (pFeatureClass as IDataset).Name + "...", progress);
                if (pFeatureClass == null || pFeatureClass.FeatureCount(queryFilter) == 0)
                {
                    string message = (pFeatureClass as IDataset)?.Name + "为空图层，无法检查。";
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Changed, enumMessageType.Normal, message, progress);
                    progress += per;
                    continue;
                }
                int index = pFeatureClass.FindField(checkFiled);
                if (index < 0)
                {
                    string message = "图层" + (pFeatureClass as IDataset)?.Name + "字段" + checkFiled + "不存在，无法检查。";
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Changed, enumMessageType.Error, message, progress);
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ProcessIncomplete, enumFaultType.Fault, message));
                    progress += per;
                    continue;
                }

                //不合并图层时要素存储集合
                List<FeatureInfo> totalInfos = new List<FeatureInfo>();
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    // Recycling cursor, so only OID, class and value are copied into FeatureInfo.
                    IFeatureCursor pFeatureCursor = pFeatureClass.Search(queryFilter, true);
                    IFeature pFeature = pFeatureCursor.NextFeature();
                    while (pFeature != null)
                    {
                        //值
                        string value = pFeature.GetValue(checkFiled)?.ToString() ?? "";
                        if (!filter.Contains(value) && !string.IsNullOrWhiteSpace(value) && pFeature.HasOID)
                        {
                            //合并图层
                            if (IsMerge)
                            {
                                // In merge mode the per-layer list stays empty and only the pooled
                                // list is filled.
                                totalInfos_Merge.Add(new FeatureInfo { Oid = pFeature.OID, FeatureClass = pFeatureClass, Value = value });
                            }
                            //不合并层的情况
                            else
                            {
                                totalInfos.Add(new FeatureInfo { Oid = pFeature.OID, FeatureClass = pFeatureClass, Value = value });
                            }
                        }
                        ComReleaser.ReleaseCOMObject(pFeature);
                        pFeature = pFeatureCursor.NextFeature();
                    }
                    ComReleaser.ReleaseCOMObject(pFeatureCursor);
                }

                //存储重复值
                List<List<FeatureInfo>> duplicateValues_Merge = new List<List<FeatureInfo>>();

                Log(enumOperatorState.Changed, enumMessageType.Success, $"开始循环总共要素数量：{totalInfos.Count}", 20);

                //遍历集合
                foreach (FeatureInfo featureInfo in totalInfos)
                {
                    //找出所有匹配的值，排除自身
                    var matchedItems = totalInfos.FindAll(s => s.Value.Contains(featureInfo.Value) && s.Oid != featureInfo.Oid);
                    IFeature pFeature1 = pFeatureClass.GetFeature(featureInfo.Oid);
                    Log(enumOperatorState.Changed, enumMessageType.Success, $"要素{featureInfo.Oid}匹配要素数量：{matchedItems.Count}", 20);
                    foreach (var matchedItem in matchedItems)
                    {
                        // Only equal values need the duplicate test; a contains-match with a
                        // longer value can never come back reversed.
                        if (featureInfo.Value == matchedItem.Value)
                        {
                            //如果当前集合中不包含该属性，则添加到重复值集合中
                            if (duplicateValues_Merge.Find(s => s[0].FeatureClass.AliasName == matchedItem.FeatureClass.AliasName && s[0].Oid == matchedItem.Oid && s[1].FeatureClass.AliasName == featureInfo.FeatureClass.AliasName && s[1].Oid == featureInfo.Oid) == null)
                            {
                                duplicateValues_Merge.Add(new List<FeatureInfo> { featureInfo, matchedItem });
                            }
                            else
                            {
                                continue;
                            }
                        }
                        if (IsCheckDistance)
                        {
                            // Only shapes that are IArea (polygons and envelopes) have a label
                            // point; for other shapes pArea1 is null and the pair is dropped when
                            // distance checking is on.
                            IArea pArea1 = pFeature1.Shape as IArea;
                            if (pArea1 != null)
                            {
                                IFeature pFeature2 = pFeatureClass.GetFeature(matchedItem.Oid);
                                //投影变换
                                if (pFeature1.Shape.SpatialReference != null && pFeature1.Shape.SpatialReference.Name != pFeature2.Shape.SpatialReference.Name)
                                {
                                    pFeature2.Shape.Project(pFeature1.Shape.SpatialReference);
                                }
                                IArea pArea2 = pFeature2.Shape as IArea;

                                //计算要素间的距离
                                double distance = GetDistance(pArea1.LabelPoint, pArea2.LabelPoint);
                                if (distance <= maxDistanceTolerance && distance >= minDistanceTolerance)
                                {
                                    string message = $"{(pFeatureClass as IDataset)?.Name}层要素{featureInfo.Oid}字段{checkFiled}属性值'{featureInfo.Value}'和要素{matchedItem.Oid}字段{checkFiled}属性值'{matchedItem.Value}'相似,疑为同名要素,请核实。";
                                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Fault, message, 0, pFeature1.Shape));
                                }
                                ComReleaser.ReleaseCOMObject(pArea1);
                                ComReleaser.ReleaseCOMObject(pArea2);
                                ComReleaser.ReleaseCOMObject(pFeature2);
                            }
                        }
                        else
                        {
                            string message = $"{(pFeatureClass as IDataset)?.Name}层要素{featureInfo.Oid}字段{checkFiled}属性值'{featureInfo.Value}'和要素{matchedItem.Oid}字段{checkFiled}属性值'{matchedItem.Value}'相似,疑为同名要素,请核实。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Fault, message, 0, pFeature1.Shape));
                        }
                    }
                    ComReleaser.ReleaseCOMObject(pFeature1);
                }
                ComReleaser.ReleaseCOMObject(queryFilter);
                progress += per;
            }

            using (ComReleaser comReleaser = new ComReleaser())
            {
                //合并图层时要素存储集合
                List<List<FeatureInfo>> duplicateValues_Merge = new List<List<FeatureInfo>>();

                //遍历集合
                foreach (FeatureInfo featureInfo in totalInfos_Merge)
                {
                    //找出所有匹配的值，排除自身
                    var matchedItems = totalInfos_Merge.FindAll(s => s.Value.Contains(featureInfo.Value) && (s.Oid != featureInfo.Oid && s.FeatureClass.AliasName == featureInfo.FeatureClass.AliasName || s.FeatureClass.AliasName != featureInfo.FeatureClass.AliasName));
                    IFeatureClass pFeatureClass1 = featureInfo.FeatureClass;
                    IFeature pFeature1 = pFeatureClass1.GetFeature(featureInfo.Oid);
                    foreach (var matchedItem in matchedItems)
                    {
                        // Same de-duplication of equal-value pairs as in the per-layer pass, now
                        // keyed by alias name and OID across layers.
                        if (featureInfo.Value == matchedItem.Value)
                        {
                            //如果当前集合中不包含该属性，则添加到重复值集合中
                            if (duplicateValues_Merge.Find(s => s[0].FeatureClass.AliasName == matchedItem.FeatureClass.AliasName && s[0].Oid == matchedItem.Oid && s[1].FeatureClass.AliasName == featureInfo.FeatureClass.AliasName && s[1].Oid == featureInfo.Oid) == null)
                            {
                                duplicateValues_Merge.Add(new List<FeatureInfo> { featureInfo, matchedItem });
                            }
                            else
                            {
                                continue;
                            }
                        }
                        IFeatureClass pFeatureClass2 = matchedItem.FeatureClass;
                        if (IsCheckDistance)
                        {
                            // As in the per-layer pass, only area shapes take part when distance
                            // checking is on.
                            IArea pArea1 = pFeature1.Shape as IArea;
                            if (pArea1 != null)
                            {
                                IFeature pFeature2 = pFeatureClass1.GetFeature(matchedItem.Oid);
                                //投影变换
                                if (pFeature1.Shape.SpatialReference != null && pFeature1.Shape.SpatialReference.Name != pFeature2.Shape.SpatialReference.Name)
                                {
                                    pFeature2.Shape.Project(pFeature1.Shape.SpatialReference);
                                }
                                IArea pArea2 = pFeature2.Shape as IArea;

                                //计算要素间的距离
                                double distance = GetDistance(pArea1.LabelPoint, pArea2.LabelPoint);
                                if (distance <= maxDistanceTolerance && distance >= minDistanceTolerance)
                                {
                                    string message = $"{(pFeatureClass1 as IDataset)?.Name}层要素{featureInfo.Oid}字段{checkFiled}属性值'{featureInfo.Value}'和要素{matchedItem.Oid}字段{checkFiled}属性值'{matchedItem.Value}'相似,疑为同名要素,请核实。";
                                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Fault, message, 0, pFeature1.Shape));
                                }
                                ComReleaser.ReleaseCOMObject(pArea1);
                                ComReleaser.ReleaseCOMObject(pArea2);
                                ComReleaser.ReleaseCOMObject(pFeature2);
                            }
                        }
                        else
                        {
                            // Without distance checking, the message names both layers, since
                            // pairs may span classes.
                            string message = $"{(pFeatureClass1 as IDataset)?.Name}层要素{featureInfo.Oid}字段{checkFiled}属性值'{featureInfo.Value}'和{(pFeatureClass2 as IDataset)?.Name}层要素{matchedItem.Oid}字段{checkFiled}属性值'{matchedItem.Value}'相似,疑为同名要素,请核实。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Fault, message, 0, pFeature1.Shape));
                        }
                    }
                    ComReleaser.ReleaseCOMObject(pFeature1);
                }
            }
        }
        /// <summary>
        /// 同名检查算法（属性相似，且包含匹配）
        /// </summary>
        /// <param name="featureClasses">检查图层</param>
        /// <param name="whereClauses">查询条件</param>
        /// <param name="checkFiled">检查字段</param>
        /// <param name="ignoreFiledValue">忽略字段值</param>
        /// <param name="minDistanceTolerance">最小差别距离</param>
        /// <param name="maxDistanceTolerance">最大差别距离</param>
        /// <param name="progress">进度</param>
        /// <param name="maxProcess">最大进度</param>
        public void CheckContainedName(List<IFeatureClass> featureClasses, List<string> whereClauses, string checkFiled, string ignoreFiledValue, double minDistanceTolerance, double maxDistanceTolerance, int progress, int maxProcess)
        {
            //存储合并图层
            List<FeatureInfo> totalInfos_Merge = new List<FeatureInfo>();
            //如果输出两要素差异部分有过滤字符串，例如要素1：测试所，要素2：A测试所，有过滤字符“所”，则不输出错误意见。
            //获取忽略字段属性值
            string[] filter = ignoreFiledValue.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);

            //判断要素图层
            if (featureClasses.Count == 0) return;
            // Suffix matching: a pair is a candidate when one value ends with the other, their
            // filter-field values are equal and, optionally, their cached points lie within the
            // distance band. Records are de-duplicated by a pair key, and keywords and
            // IsCheckSameLayer drop further pairs. Layers are read once into FeatureInfo lists;
            // pairing runs per layer, or once over the pooled list when IsMerge is set.
            int pStep = 0;
            int per = (maxProcess - progress - 5) / featureClasses.Count;
            // A null KeyWords gives an empty list, which turns the keyword filter off; pieces are
            // split on both comma forms like the ignore values.
            List<string> keywords = KeyWords == null ? new List<string>() : KeyWords.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            //遍历图层
            foreach (IFeatureClass pFeatureClass in featureClasses)
            {
                //构建元素集合
                string whereCaluse = whereClauses[pStep];
                IQueryFilter queryFilter = new QueryFilterClass() { WhereClause = whereCaluse };
                pStep++;
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Changed, enumMessageType.Success, "开始检查" + (pFeatureClass as IDataset).Name + "...", progress);
                if (pFeatureClass == null || pFeatureClass.FeatureCount(queryFilter) == 0)
                {
                    string message = (pFeatureClass as IDataset)?.Name + "为空图层，无法检查。";
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Changed, enumMessageType.Normal, message, progress);
                    progress += per;
                    continue;
                }
                int index = pFeatureClass.FindField(checkFiled);
                if (index < 0)
                {
                    string message = "图层" + (pFeatureClass as IDataset)?.Name + "字段" + checkFiled + "不存在，无法检查。";
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Changed, enumMessageType.Error, message, progress);
                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ProcessIncomplete, enumFaultType.Fault, message));
                    progress += per;
                    continue;
                }

                // A null FilterField becomes "", whose lookup yields a negative index, so every
                // feature then gets "" as its filter value.
                int indexFilter = pFeatureClass.FindField(FilterField ?? "");

                //不合并图层时要素存储集合
                List<FeatureInfo> totalInfos = new List<FeatureInfo>();
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    IFeatureCursor pFeatureCursor = pFeatureClass.Search(queryFilter, true);
                    IFeature pFeature = pFeatureCursor.NextFeature();
                    // Counts every row read, including skipped ones, to time the forced
                    // collections below.
                    var internalIndex = 0;
                    while (pFeature != null)
                    {
                        internalIndex++;
                        //值
                        string value = pFeature.GetValue(checkFiled)?.ToString() ?? "";
                        if (!filter.Contains(value) && !string.IsNullOrWhiteSpace(value) && pFeature.HasOID)
                        {
                            // Caches a point so the pairing below needs no second fetch. A point
                            // shape is used as is, an area uses its label point, and anything else
                            // uses the centroid of its envelope. ShapeCopy is used because the
                            // recycling cursor reuses the row's geometry.
                            var info = new FeatureInfo
                            {
                                Oid = pFeature.OID,
                                FeatureClass = pFeatureClass,
                                Value = value,
                                FilterValue = indexFilter >= 0 ? pFeature.GetValue(FilterField)?.ToString() ?? "" : "",
                                Point = pFeature.Shape.GeometryType == esriGeometryType.esriGeometryPoint ? pFeature.ShapeCopy as IPoint : (pFeature.ShapeCopy as IArea)?.LabelPoint ?? (pFeature.ShapeCopy.Envelope as IArea)?.Centroid
                            };
                            //合并图层
                            if (IsMerge)
                            {
                                totalInfos_Merge.Add(info);
                            }
                            //不合并层的情况
                            else
                            {
                                totalInfos.Add(info);
                            }
                        }
                        // Every 1000th row forces a full collection and waits for finalizers
                        // during long scans, so rows whose reference has been dropped are
                        // finalized before the scan goes on.
                        if (internalIndex % 1000 == 0)
                        {
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                        ComReleaser.ReleaseCOMObject(pFeature);
                        pFeature = pFeatureCursor.NextFeature();
                    }
                    ComReleaser.ReleaseCOMObject(pFeatureCursor);
                }

                // Holds pair keys "layer-oid/layer-oid" already reported in this layer, so a pair
                // found from both sides is reported once.
                Dictionary<string, string> messages = new Dictionary<string, string>();

                //遍历集合
                foreach (FeatureInfo featureInfo in totalInfos)
                {
                    //找出所有匹配的值，排除自身,筛选条件
                    List<FeatureInfo> matchedItems;
                    if (IsCheckDistance)
                    {
                        // EndsWith makes "北公园" match when the current value is "公园", but not
                        // "公园北". Equal values match in both directions, which the pair key below
                        // resolves. GetDistance uses the cached points, so no shape is fetched for
                        // rejected candidates.
                        matchedItems = totalInfos.FindAll(s => s.Value.EndsWith(featureInfo.Value) && s.Oid != featureInfo.Oid && GetDistance(featureInfo.Point, s.Point) <= maxDistanceTolerance && GetDistance(featureInfo.Point, s.Point) >= minDistanceTolerance && s.FilterValue == featureInfo.FilterValue);
                    }
                    else
                    {
                        matchedItems = totalInfos.FindAll(s => s.Value.EndsWith(featureInfo.Value) && s.Oid != featureInfo.Oid && s.FilterValue == featureInfo.FilterValue);
                    }
                    // Fetched once per current feature for the record's location, and released
                    // after all its matches.
                    IFeature pFeature1 = featureInfo.FeatureClass.GetFeature(featureInfo.Oid);
                    foreach (var matchedItem in matchedItems)
                    {
                        if (!IsCheckSameLayer)
                        {
                            // Layers are compared by GetName(); in this per-layer pass both sides
                            // always share one class, so with IsCheckSameLayer false every match
                            // is skipped.
                            if(featureInfo.FeatureClass.GetName() == matchedItem.FeatureClass.GetName())
                            {
                                continue;
                            }
                        }
                        if (keywords.Count > 0)
                        {
                            // Removes every occurrence of the shorter value; with "公园" and "北公园"
                            // the remainder is "北", and any keyword contained in it drops the
                            // pair.
                            string differentStr = matchedItem.Value.Replace(featureInfo.Value, "");
                            if (keywords.Find(s => differentStr.Contains(s)) != null)
                            {
                                continue;
                            }
                        }
                        // message1 is this pair's key in the current order, and message2 is the
                        // key the same pair would have had if it was recorded from the other
                        // feature first.
                        string message1 = $"{featureInfo.FeatureClass.GetName()}-{featureInfo.Oid}/{matchedItem.FeatureClass.GetName()}-{matchedItem.Oid}";
                        string message2 = $"{matchedItem.FeatureClass.GetName()}-{matchedItem.Oid}/{featureInfo.FeatureClass.GetName()}-{featureInfo.Oid}";
                        // Example: processing A-5 with match A-9 stores "A-5/A-9"; when A-9 later
                        // finds A-5, its message2 is "A-5/A-9", so the pair is skipped.
                        if (messages.ContainsKey(message2))
                        {
                            continue;
                        }
                        else
                        {
                            messages.Add(message1, "");
                            // Both layer names come from pFeatureClass, since this pass compares
                            // one layer with itself.
                            string message = $"{(pFeatureClass as IDataset)?.Name}层要素{featureInfo.Oid}字段{checkFiled}值'{featureInfo.Value}'和{(pFeatureClass as IDataset)?.Name}层要素{matchedItem.Oid}字段{checkFiled}值'{matchedItem.Value}'相似,疑为同名要素,请核实。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Fault, message, 0, pFeature1.Shape));
                        }
                    }
                    ComReleaser.ReleaseCOMObject(pFeature1);
                }
                ComReleaser.ReleaseCOMObject(queryFilter);
                progress += per;
            }
            // Pair keys for the pooled pass, kept apart from the per-layer keys.
            Dictionary<string, string> messages1 = new Dictionary<string, string>();
            //遍历集合
            foreach (FeatureInfo featureInfo in totalInfos_Merge)
            {
                //找出所有匹配的值，排除自身
                List<FeatureInfo> matchedItems;
                if (IsCheckDistance)
                {
                    // Same precedence as in CheckContainedName1: a same-layer match needs a
                    // different OID, and any feature of another layer (by AliasName) may match,
                    // subject to the suffix, distance and filter-value tests.
                    matchedItems = totalInfos_Merge.FindAll(s => s.Value.EndsWith(featureInfo.Value) && (s.Oid != featureInfo.Oid && s.FeatureClass.AliasName == featureInfo.FeatureClass.AliasName || s.FeatureClass.AliasName != featureInfo.FeatureClass.AliasName) && (GetDistance(featureInfo.Point, s.Point) <= maxDistanceTolerance && GetDistance(featureInfo.Point, s.Point) >= minDistanceTolerance) && s.FilterValue == featureInfo.FilterValue);
                }
                else
                {
                    matchedItems = totalInfos_Merge.FindAll(s => s.Value.EndsWith(featureInfo.Value) && (s.Oid != featureInfo.Oid && s.FeatureClass.AliasName == featureInfo.FeatureClass.AliasName || s.FeatureClass.AliasName != featureInfo.FeatureClass.AliasName) && s.FilterValue == featureInfo.FilterValue);
                }
                IFeatureClass pFeatureClass1 = featureInfo.FeatureClass;
                IFeature pFeature1 = featureInfo.FeatureClass.GetFeature(featureInfo.Oid);
                foreach (var matchedItem in matchedItems)
                {
                    // With IsCheckSameLayer false only cross-layer pairs remain here, using the
                    // same GetName() comparison as the per-layer pass.
                    if (!IsCheckSameLayer)
                    {
                        if (featureInfo.FeatureClass.GetName() == matchedItem.FeatureClass.GetName())
                        {
                            continue;
                        }
                    }
                    if (keywords.Count > 0)
                    {
                        string differentStr = matchedItem.Value.Replace(featureInfo.Value, "");
                        if (keywords.Find(s => differentStr.Contains(s)) != null)
                        {
                            continue;
                        }
                    }
                    // Keys include layer names, so equal OIDs in different layers never collide.
                    string message1 = $"{featureInfo.FeatureClass.GetName()}-{featureInfo.Oid}/{matchedItem.FeatureClass.GetName()}-{matchedItem.Oid}";
                    string message2 = $"{matchedItem.FeatureClass.GetName()}-{matchedItem.Oid}/{featureInfo.FeatureClass.GetName()}-{featureInfo.Oid}";
                    if (messages1.ContainsKey(message2))
                    {
                        continue;
                    }
                    else
                    {
                        messages1.Add(message1, "");
                        // The second layer name comes from the matched item's own class, as pairs
                        // may span layers.
                        string message = $"{(pFeatureClass1 as IDataset)?.Name}层要素{featureInfo.Oid}字段{checkFiled}值'{featureInfo.Value}'和{matchedItem.FeatureClass.GetName()}层要素{matchedItem.Oid}字段{checkFiled}值'{matchedItem.Value}'相似,疑为同名要素,请核实。";
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Fault, enumFaultType.Fault, message, 0, pFeature1.Shape));
                    }
                }
                ComReleaser.ReleaseCOMObject(pFeature1);
            }
        }
        /// <summary>
        /// 计算两点距离
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <returns></returns>
        private double GetDistance(IPoint point1, IPoint point2)
        {
            // Planar Euclidean distance in coordinate units, which are degrees for geographic
            // data; for example (0,0) and (3,4) give sqrt(9 + 16) = 5.
            return Math.Sqrt(Math.Pow(point1.X - point2.X, 2) + Math.Pow(point1.Y - point2.Y, 2));
        }
    }
}
