/*
 * Checks polygon layers for touching features that hold the same values in the compared fields,
 * and records each such pair as an error. Execute runs once per rule: it parses the rule
 * parameters, calls ClosedAreaAttributeCheckFunc, then writes and clears RecordCollection.
 * ClosedAreaAttributeCheckFunc opens the source workspace and unions the optional frame-line
 * features into mCPTL. It then calls FieldValueCheck for each dataset. FieldValueCheck runs
 * Dissolve and SpatialJoin geoprocessing tools into a temporary geodatabase to group features with
 * equal values, then calls CompareFeatureNew to find the pairs inside each group that touch. mCPTL
 * and mIdDic are instance state shared between these steps, so the calls must run in this order.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.AnalysisTools;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static DRAMELIO.Check.GeoObjectValue;

namespace DRAMELIO.Vector.ClosedAreaAttribute
{
    [OperatorAttribute("李工",
      "相邻面属性检查(GP)",
      "08AF84EC-57CA-41B6-8200-3E4D168E58D7",
      "F01",
      "/",
      Remark = "检查是否存在属性值相同的相邻面",
      Category = "要素关系")]
    [VersionAttribute("李工", "20250415", "相邻面属性检查（GP）")]
    public class ClosedAreaAttributeGPOp : CheckOperator
    {
        #region 构造函数

        public ClosedAreaAttributeGPOp()
        {
        }

        #endregion 构造函数

        #region 参数定义

        /// <summary>
        /// 检验对象参数
        /// </summary>
        [ParameterAttribute("检查对象", typeof(GeoObjectValue), "相邻面属性检验参数", "待检验的要素类名称和要素过滤条件", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValueAttribute(false, true, (enumDatasetType.Polygon))]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// ConvertFieldNames splits this value on ASCII or full-width commas after removing spaces;
        /// an empty value switches to every non-system field.
        /// </summary>
        [ParameterAttribute("待比较的属性字段名称", typeof(string), "相邻面属性检验参数", "待比较的属性字段名称，用于确定相邻面的属性值是否一致，不同属性字段名称之间应采用“,”间隔。如缺省，将比较所有非系统属性值的一致性", enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue("")]
        public string ComparedFieldNames { get; set; }

        /// <summary>
        /// Used only when ComparedFieldNames is empty; with an explicit compared list these names
        /// are not subtracted.
        /// </summary>
        [ParameterAttribute("忽略属性字段名称", typeof(string), "相邻面属性检验参数", "用于排除相应字段属性检查，当比较属性字段缺省时，除系统属性字段外，忽略字段也不检查一致性，不同字段名称之间以“,”间隔", enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue("")]
        public string IgnoreField { get; set; }

        /// <summary>
        /// 图廓线图层
        /// </summary>
        [ParameterAttribute("图廓线实体名称", typeof(GeoObjectValue), "过滤条件设置", "保留与图廓线相交的实体", enumParameterType.GeoObject, CategoryDisplayOrder = 4, DisplayOrder = 1)]
        [GeoObjectDefaultValueAttribute(true, true, (enumDatasetType.Point | enumDatasetType.Polyline | enumDatasetType.Polygon))]
        public GeoObjectValue CPTLGeoObject { get; set; }

        /// <summary>
        /// 图廓线缓冲区
        /// </summary>
        [ParameterAttribute("图廓线缓冲距离", typeof(double), "过滤条件设置", "图廓线缓冲距离", enumParameterType.String, CategoryDisplayOrder = 4, DisplayOrder = 2)]
        public double CPTLBufferDistance { get; set; }
        #endregion 参数定义

        #region 重载函数定义

        /// <summary>
        /// Validity here means only that the rule parameters parse; the data source collection is
        /// not inspected.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            if (ParseRuleParameter(checkRule, out error_msg) == false)
                return false;

            return true;
        }

        /// <summary>
        /// 执行检查
        /// </summary>
        /// <param name="checkDataSource">需要检查的数据</param>
        /// <param name="checkDataSources">需要的其它数据，非空间数据</param>
        /// <param name="ruleCollection">检查规则。如果没有规则，应该抛出异常MissCheckRuleException</param>
        /// <returns></returns>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // Cleared before the first rule so that records left from an earlier run are not
            // written with this rule's records.
            RecordCollection.Clear();
            foreach (ICheckRule rule in ruleCollection)
            {
                bool check_result = true;
                string message;

                // A rule whose parameters fail to parse is logged and skipped, and no check record
                // is written for it.
                if (ParseRuleParameter(rule, out message) == true)
                {
                    CurrentCheckRule = rule;
                    CurrentCheckDataSource = checkDataSource;

                    check_result = ClosedAreaAttributeCheckFunc();
                }
                else
                {
                    Log(CurrentCheckDataSource, rule, enumOperatorState.LogStateError, enumMessageType.Error, message, 100);
                    continue;
                }

                if (check_result == true)
                {
                    // A pass record is added only when the rule produced no record at all, so one
                    // found pair suppresses it.
                    if (RecordCollection.RecordCount == 0)
                    {
                        string desc = "相邻面属性检查未发现错误";
                        CheckRecord normalRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.NormalCheckRecord, enumFaultType.Pass, desc, 0, null);
                        RecordCollection.Add(normalRecord);
                    }

                    // Records are written and cleared per rule, so each rule's output is written
                    // separately.
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.LogStateEnd, enumMessageType.Debug, "相邻面属性检查结束", 100);
                }
                else
                {
                    // This error record is written together with any pair records already
                    // collected before the failure.
                    string desc = "相邻面属性检查异常结束，请参考日志获取异常信息";
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ErrorCheckRecord, enumFaultType.AttRuleError, desc, 1, null);
                    RecordCollection.Add(record);

                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.LogStateException, enumMessageType.Error, "相邻面属性检查异常结束", 100);
                }
            }
        }

        #endregion 重载函数定义

        #region 具体实现

        /// <summary>
        /// mID2S persists on this instance. mIdDic is cleared at the start of each dataset check,
        /// so a pair is reported once per dataset.
        /// </summary>
        private ID2S mID2S = new ID2S();
        /// <summary>
        /// Each reported pair is stored under both "a_b" and "b_a", so either lookup order finds
        /// it.
        /// </summary>
        Dictionary<string, object> mIdDic = new Dictionary<string, object>();
        /// <summary>
        /// This is the union of all frame-line shapes. It is reset for each rule, so a rule without
        /// a frame line is not filtered by an earlier rule's frame.
        /// </summary>
        private IGeometry mCPTL = null;//图廓线
        /// <summary>
        /// Returns false only when the source workspace or the frame-line features cannot be read. A per-dataset failure is
        /// recorded as an exception record instead, and the method still returns true.
        /// </summary>
        protected virtual bool ClosedAreaAttributeCheckFunc()

        {
            IWorkspace checkWorkspace;
            IWorkspaceFactory checkWorkspaceFactory;
            try
            {
                // The workspace comes from the data source's full path; if it cannot be opened,
                // the rule ends with the exception branch in Execute.
                checkWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                checkWorkspace = WorkspaceFactoryExt.OpenWorkspace(checkWorkspaceFactory, CurrentCheckDataSource.FullPath);
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.LogStateDebug, enumMessageType.Error, ex.Message, 95);
                return false;
            }

            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.LogStateDebug, enumMessageType.Debug, "数据读取完成，开始循环检查数据相邻面属性值", 5);
            using (ComReleaser comReleaser = new ComReleaser())
            {
                #region 获取图廓线
                // When no frame-line object is configured, mCPTL stays null and no spatial
                // restriction is added here.
                mCPTL = null;
                // Without a configured frame-line object, mCPTL stays null and later filtering
                // depends only on each dataset's where clause.
                if (CPTLGeoObject != null)
                {
                    List<IFeature> cBdRefLineList = GetTaskFeature(checkWorkspace, CPTLGeoObject);
                    if (cBdRefLineList == null)
                    {
                        ComReleaser.ReleaseCOMObject(checkWorkspace);
                        ComReleaser.ReleaseCOMObject(checkWorkspaceFactory);
                        return false;
                    }
                    List<IGeometry> cBdRefLines = cBdRefLineList.Select(v => v.Shape).ToList();
                    if (cBdRefLines.Count > 0)
                    {
                        // All frame-line shapes from every listed dataset merge into one geometry,
                        // so three sheet boundaries act as a single spatial filter.
                        mCPTL = GeometryUtil.UnionGeometry(cBdRefLines);
                    }
                }

                #endregion
            }

            // Datasets are checked one after another; a failed dataset adds an exception record
            // and the loop moves on to the next one.
            foreach (DatasetObjectValue datasetValue in CheckObject.DatasetObjects)
            {
                bool result = FieldValueCheck(checkWorkspace, datasetValue.Name, ComparedFieldNames, IgnoreField, datasetValue.Wherecause);

                if (result == false)
                {
                    string desc = "图层" + datasetValue.Name + "相邻要素属性值检查失败";
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ExceptionCheckRecord, enumFaultType.AttRuleError, desc, 1, null);
                    RecordCollection.Add(record);
                }
            }

            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.LogStateDebug, enumMessageType.Debug, "检查结束准备返回检查记录", 98);

            // The workspace and factory are released only after every dataset is done, because
            // FieldValueCheck uses the workspace for each dataset.
            if (checkWorkspace != null)
                ComReleaser.ReleaseCOMObject(checkWorkspace);
            if (checkWorkspaceFactory != null)
                ComReleaser.ReleaseCOMObject(checkWorkspaceFactory);

            return true;
        }

        /// <summary>
        /// Returns true when the dataset was processed and false when the temporary database, a
        /// geoprocessing tool or any other step fails. Errors are logged here, and the caller turns
        /// false into a record. Found pairs are added to RecordCollection through
        /// CompareFeatureNew. Temporary outputs go to fixed class names "dissolve" and
        /// "spatialJoin" inside the temporary geodatabase.
        /// </summary>
        protected virtual bool FieldValueCheck(IWorkspace workspace, string strFeatureClassName, string strFieldNames, string ignoreFieldNames, string strWherecause)
        {
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    // 1. 打开目标要素类
                    IFeatureClass featureClass = workspace.OpenFeatureClass(strFeatureClassName);
                    // Pairs are remembered only within one dataset, so the same OID pair in
                    // another layer is still reported.
                    mIdDic.Clear();

                    // 用于存储已处理的要素ID
                    List<string> processedIDs = null;

                    // 2. 构建过滤条件和提取字段
                    if (mCPTL != null || !string.IsNullOrWhiteSpace(strWherecause))
                    {
                        // With a frame line or a where clause, the OIDs that pass the filter are
                        // collected here, and later only these are used as source features.
                        processedIDs = new List<string>();
                        ISpatialFilter filter = new SpatialFilterClass();
                        if (mCPTL != null && !mCPTL.IsEmpty)
                        {
                            ITopologicalOperator buffered = mCPTL as ITopologicalOperator;
                            // A distance of 0 filters on the frame-line union itself. A distance
                            // of 50 filters on a 50-unit buffer around it, in the spatial
                            // reference units of that geometry.
                            IGeometry bufferPolygon = CPTLBufferDistance == 0 ? mCPTL : buffered.Buffer(CPTLBufferDistance);
                            filter.Geometry = bufferPolygon;
                        }
                        // Only the OID is needed to build the list, so no other fields are
                        // fetched.
                        filter.SubFields = featureClass.OIDFieldName;// 设置返回字段
                        filter.WhereClause = strWherecause;// 应用属性过滤
                        filter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;// 应用空间过滤（相交）

                        // 3. 执行查询
                        IFeatureCursor cursor = featureClass.Search(filter, false);
                        IFeature feature = null;
                        while ((feature = cursor.NextFeature()) != null)
                        {
                            // processedIDs stays null when there is no filter, and the later loop
                            // then treats that as "keep all". An empty list keeps none.
                            processedIDs.Add(feature.OID.ToString());
                            ComReleaser.ReleaseCOMObject(feature);
                        }

                        if (cursor != null)
                        {
                            ComReleaser.ReleaseCOMObject(cursor);
                        }
                    }
                    // The temporary geodatabase is created only when its folder does not exist; an
                    // existing folder is reused as is.
                    string tempDir = CheckOperator.TempDirectory + WorkspaceUtil.GetTempGdbName();
                    if (!Directory.Exists(tempDir))
                    {
                        var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(tempDir);
                        if (workspaceFactory == null)
                        {
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.LogStateDebug, enumMessageType.Error, "临时数据库创建失败;" + tempDir, 80);
                            return false;
                        }

                        IFeatureWorkspace myFeatWorkspace = workspaceFactory.OpenOrCreateWorkspace(tempDir) as IFeatureWorkspace;
                        if (myFeatWorkspace == null)
                        {
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.LogStateDebug, enumMessageType.Error, "临时数据库创建失败;" + tempDir, 80);
                            return false;
                        }
                        comReleaser.ManageLifetime(workspaceFactory);
                        comReleaser.ManageLifetime(myFeatWorkspace);
                    }

                    // 4. 处理公共字段
                    List<string> dissolveFields = ConvertFieldNames(featureClass, strFieldNames, ignoreFieldNames); // 提取字段名

                    // Both tool outputs are written into the same temporary geodatabase and are
                    // read back later by these names.
                    string dissolveFeatureClass = "dissolve";
                    string outDissolvePath = tempDir + "/" + dissolveFeatureClass;
                    // Dissolve merges touching features that share every compared value into
                    // single-part polygons and counts the merged source OIDs. For example,
                    // features 3 and 7 with the same values that share an edge become one polygon
                    // with a count of 2.
                    bool result = ExcuteDissolveGP(featureClass, dissolveFields, featureClass.OIDFieldName, outDissolvePath);
                    if (result == false)
                    {
                        return false;
                    }

                    string spatialJoinFeatureClass = "spatialJoin";
                    string outSpatialJoinPath = tempDir + "/" + spatialJoinFeatureClass;
                    // The spatial join links each dissolved polygon to the original features it
                    // contains, giving the membership of every group.
                    result = ExcuteSpatialJoinGP(featureClass, outDissolvePath, outSpatialJoinPath);
                    if (result == false)
                    {
                        return false;
                    }

                    // 5. 读取结果
                    #region 过滤出计数大于2的结果集
                    List<string> idListGt1Temp = new List<string>();
                    // The temporary geodatabase is opened again from its path so the tool outputs
                    // can be read as feature classes.
                    IWorkspaceFactory workspaceDissolveFactory = WorkspaceFactoryUtil.CreateFromPath(tempDir);
                    var tempWorkspace = WorkspaceFactoryExt.OpenWorkspace(workspaceDissolveFactory, tempDir);
                    var tempFeatureClass = WorkspaceExt.OpenFeatureClass(tempWorkspace, dissolveFeatureClass);
                    IQueryFilter filterTemp = new QueryFilterClass();
                    filterTemp.SubFields = tempFeatureClass.OIDFieldName ?? "";
                    // Dissolve names the statistic column COUNT_ plus the field name, for example
                    // COUNT_OBJECTID. A value above 1 means at least two features merged into that
                    // polygon.
                    filterTemp.WhereClause = "COUNT_" + featureClass.OIDFieldName + " > 1";

                    IFeature feature1 = null;
                    var cursorTempGt1 = tempFeatureClass.Search(filterTemp, true);
                    while ((feature1 = cursorTempGt1.NextFeature()) != null)
                    {
                        idListGt1Temp.Add(feature1.OID.ToString());
                        ComReleaser.ReleaseCOMObject(feature1);
                    }

                    if (cursorTempGt1 != null)
                    {
                        ComReleaser.ReleaseCOMObject(cursorTempGt1);
                    }

                    #endregion

                    #region 划分相邻区域
                    //划分相邻区域
                    Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();

                    var spatialJoinFeatureCls = WorkspaceExt.OpenFeatureClass(tempWorkspace, spatialJoinFeatureClass);
                    filterTemp = new QueryFilterClass();
                    filterTemp.SubFields = "TARGET_FID,JOIN_FID";

                    IFeature feature2 = null;
                    var cursorTemp = spatialJoinFeatureCls.Search(filterTemp, true);
                    while ((feature2 = cursorTemp.NextFeature()) != null)
                    {
                        // Join rows whose dissolved polygon holds only one feature are skipped,
                        // because such a feature cannot have a matching neighbour.
                        string targetKey = RowExt.GetValue(feature2, "TARGET_FID")?.ToString() ?? "";
                        if (!idListGt1Temp.Contains(targetKey))
                        {
                            continue;
                        }
                        string joinKey = RowExt.GetValue(feature2, "JOIN_FID")?.ToString() ?? "";
                        // Rows with a blank target ID are dropped. dic maps a dissolved polygon's
                        // OID to the original OIDs it contains, for example "12" to ["3", "7",
                        // "9"].
                        if (!string.IsNullOrWhiteSpace(targetKey))
                        {
                            if (dic.ContainsKey(targetKey))
                            {
                                dic[targetKey].Add(joinKey);
                            }
                            else
                            {
                                List<string> list = new List<string>();
                                list.Add(joinKey);
                                dic.Add(targetKey, list);
                            }
                        }
                        ComReleaser.ReleaseCOMObject(feature2);
                    }

                    if (cursorTemp != null)
                    {
                        ComReleaser.ReleaseCOMObject(cursorTemp);
                    }

                    #endregion

                    #region 循环几何对象，进行属性值比较
                    // Counts compared source features across all groups; it drives the periodic
                    // collection below.
                    int count = 0;
                    foreach (var item in dic)
                    {
                        foreach (var item2 in item.Value)
                        {
                            // The filter from step 2 applies only to the source feature; its
                            // touching partner is checked against the group, not against the
                            // filter.
                            if (processedIDs != null &&
                            !processedIDs.Contains(item2))
                            {
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(item2))
                            {
                                continue;
                            }
                            // JOIN_FID holds the original feature's OID. The feature is handed to
                            // CompareFeatureNew, which releases it, so it must not be used after
                            // that call.
                            IFeature sourceFeature = featureClass.GetFeature(Convert.ToInt32(item2));
                            // Every member of the same dissolved group is a candidate partner, so
                            // only touching features with equal compared values can be reported.
                            List<int> array2 = item.Value.Select(t => Convert.ToInt32(t)).ToList();
                            CompareFeatureNew(featureClass, "", sourceFeature, array2);

                            count++;
                            // Forces a collection after every 1000 compared features (1000, 2000,
                            // ...) during long loops, besides the collections at the end.
                            if (count % 1000 == 0)
                            {
                                GC.Collect();
                            }
                        }
                    }
                    #endregion

                    GC.Collect();
                    return true;
                }
            }
            catch (Exception e1)
            {
                // Exceptions thrown by the geoprocessing helpers also arrive here, so a tool
                // failure is logged with its messages and turns into false.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.LogStateException, enumMessageType.Error, "相邻面属性值检查失败，原因:" + e1.Message + "，位置：" + e1.StackTrace, 98);
                return false;
            }
            finally
            {
                GC.Collect();
            }
        }


        /// <summary>
        /// Searches the feature class for features that touch the given feature. A hit is reported
        /// only when it is in the array of same-group OIDs and the pair is not yet in mIdDic. Takes
        /// ownership of the feature and releases it before returning.
        /// </summary>
        protected virtual void CompareFeatureNew(IFeatureClass featureClass, string whereClause, IFeature feature, List<int> array)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                ISpatialFilter filter = new SpatialFilterClass();
                comReleaser.ManageLifetime(filter);
                filter.Geometry = feature.ShapeCopy;
                filter.WhereClause = whereClause;
                // Touches returns features that share boundary points with the shape while their
                // interiors do not meet.
                filter.SpatialRel = esriSpatialRelEnum.esriSpatialRelTouches;
                IFeatureCursor cursor = featureClass.Search(filter, true);
                IFeature feature2 = null;
                while ((feature2 = cursor.NextFeature()) != null)
                {
                    // The array check limits hits to the same dissolved group. The mIdDic check
                    // stops the reverse pair: after 3 reports 7, the later search from 7 skips 3.
                    if (!array.Contains(feature2.OID) ||
                        (mIdDic.ContainsKey(feature.OID.ToString() + "_" + feature2.OID.ToString()) ||
                        mIdDic.ContainsKey(feature2.OID.ToString() + "_" + feature.OID.ToString())))
                        continue;
                    string desc = "图层[" + featureClass.GetName() + "]OID为" + feature.OID.ToString() + ";" + feature2.OID.ToString() + "的相邻要素其属性值一致,不合理。";
                    // The record geometry is the source feature's shape, not that of its partner.
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.ErrorCheckRecord, enumFaultType.AttRuleError, desc, 1, feature.ShapeCopy);
                    RecordCollection.Add(record);

                    // Both key orders are added at once; adding an existing key would throw, which
                    // the check above prevents.
                    mIdDic.Add(feature2.OID.ToString() + "_" + feature.OID.ToString(), "");
                    mIdDic.Add(feature.OID.ToString() + "_" + feature2.OID.ToString(), "");
                }

                if (feature != null)
                {
                    // Releases the feature passed in by the caller, which is why the caller
                    // fetches a new feature for every call.
                    ComReleaser.ReleaseCOMObject(feature);
                }

                if (cursor != null)
                {
                    ComReleaser.ReleaseCOMObject(cursor);
                }

            }
        }

        /// <summary>
        /// Builds the list of fields given to Dissolve. Full-width commas become ASCII commas and
        /// spaces are removed, so "NAME， CODE" becomes ["NAME", "CODE"].
        /// </summary>
        protected virtual List<string> ConvertFieldNames(IFeatureClass featureClass, string fieldNames, string ignoreFieldNames)
        {
            List<string> fields = new List<string>();
            if (string.IsNullOrWhiteSpace(ignoreFieldNames))
            {
                ignoreFieldNames = "";
            }
            if (fieldNames.Contains("，"))
            {
                fieldNames = fieldNames.Replace("，", ",");
            }
            if (fieldNames.Contains(" "))
            {
                fieldNames = fieldNames.Replace(" ", "");
            }
            if (ignoreFieldNames.Contains("，"))
            {
                ignoreFieldNames = ignoreFieldNames.Replace("，", ",");
            }
            if (ignoreFieldNames.Contains(" "))
            {
                ignoreFieldNames = ignoreFieldNames.Replace(" ", "");
            }
            // An empty compared list means every field except the OID, the shape, the fixed system
            // names and the ignore list. All names are compared in upper case.
            if (string.IsNullOrEmpty(fieldNames))
            {
                List<string> ignoreFields = new List<string> { featureClass.OIDFieldName.ToUpper(),
                    featureClass.ShapeFieldName.ToUpper(), "GID", "STIME", "ETIME", "SHAPE_LENGTH", "SHAPE_AREA"};
                if (!string.IsNullOrWhiteSpace(ignoreFieldNames))
                {
                    // Ignore names are upper-cased so that "name" also excludes a field named
                    // NAME.
                    var ignoreVec = ignoreFieldNames.Split(",".ToCharArray()).ToList().Select(t => t.ToUpper()).ToList();
                    ignoreFields.AddRange(ignoreVec);
                }
                for (int i = 0; i < featureClass.Fields.FieldCount; ++i)
                {
                    var name = featureClass.Fields.get_Field(i).Name;
                    if (ignoreFields.Contains(name.ToUpper()) == false)
                    {
                        fields.Add(name);
                    }
                }
            }
            else
            {
                // An explicit list is used as written, in the user's order, and the ignore list
                // has no effect on it.
                fields = fieldNames.Split(",".ToCharArray()).ToList();
            }

            return fields;
        }
        /// <summary>
        /// Returns the features read. Any exception is logged and null is returned instead of a
        /// partial list.
        /// </summary>
        protected virtual List<IFeature> GetTaskFeature(IWorkspace workspace, GeoObjectValue filterObjectValue)
        {
            // Collects features from every listed dataset into one list. Any exception discards
            // the whole list, so the caller sees null instead of a partial frame.
            List<IFeature> features = new List<IFeature>();
            try
            {
                foreach (DatasetObjectValue datasetValue in filterObjectValue.DatasetObjects)
                {
                    IFeatureClass featureClass = WorkspaceExt.OpenFeatureClass(workspace, datasetValue.Name);
                    IQueryFilter filter = new QueryFilterClass();

                    // Each dataset uses its own where clause; an empty clause returns all its
                    // features.
                    filter.WhereClause = datasetValue.Wherecause;
                    IFeatureCursor cursor = featureClass.Search(filter, false);
                    IFeature feature = cursor.NextFeature();

                    while (feature != null)
                    {
                        features.Add(feature);
                        feature = cursor.NextFeature();
                    }

                    ComReleaser.ReleaseCOMObject(cursor);
                }

            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.LogStateException, enumMessageType.Error, "图廓线读取失败，原因:" + ex.Message, 5);
                return null;
            }

            return features;
        }


        #endregion 具体实现

        #region GP工具调用

        /// <summary>
        /// Runs the Dissolve tool on the given fields with an OID count statistic. Returns true on
        /// success and throws with the geoprocessor messages on failure, so the false branch at its
        /// call site is not reached from here.
        /// </summary>
        private bool ExcuteDissolveGP(IFeatureClass inFeaClass, List<string> dissolveFields, string oidField, string outFeaclassPath)
        {

            using (ComReleaser comReleaser = new ComReleaser())
            {
                // Set the base tool parameters
                // 创建地理处理器
                ESRI.ArcGIS.Geoprocessor.Geoprocessor geoProcessor = new ESRI.ArcGIS.Geoprocessor.Geoprocessor();
                comReleaser.ManageLifetime(geoProcessor);
                object severity = null;
                try
                {
                    // 创建Dissolve工具实例
                    Dissolve dissolve = new Dissolve();
                    dissolve.in_features = inFeaClass;

                    // 设置Dissolve字段（使用分号分隔的字符串）
                    dissolve.dissolve_field = string.Join(";", dissolveFields.ToArray());

                    dissolve.statistics_fields = oidField + " COUNT";
                    // Single-part output keeps separate patches of the same values as separate
                    // polygons, so a count above 1 means merged features that are connected.
                    dissolve.multi_part = "SINGLE_PART"; // 单部分或多部分

                    // 输出要素类
                    dissolve.out_feature_class = outFeaclassPath;

                    // 执行工具
                    IGeoProcessorResult result = (IGeoProcessorResult)geoProcessor.Execute(dissolve, null);
                    return true;
                }
                catch (Exception ex)
                {
                    // 获取GP工具错误信息
                    string gpError = "错误消息：" + ex.Message + "GP工具消息：" + geoProcessor.GetMessages(ref severity);
                    // The tool messages are attached so that the log written in FieldValueCheck
                    // shows why the tool failed.
                    throw new Exception("执行Dissolve工具失败：" + gpError); ;
                }
            }
        }


        /// <summary>
        /// Runs the Spatial Join tool with the dissolved polygons as targets and the original
        /// features as join features. It has the same throw-on-failure contract as
        /// ExcuteDissolveGP.
        /// </summary>
        private bool ExcuteSpatialJoinGP(IFeatureClass inFeaClass, string targetFeaClass, string outFeaclassPath)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // 创建地理处理器
                ESRI.ArcGIS.Geoprocessor.Geoprocessor geoProcessor = new ESRI.ArcGIS.Geoprocessor.Geoprocessor();
                comReleaser.ManageLifetime(geoProcessor);
                object severity = null;
                try
                {
                    // 创建SpatialJoin工具实例
                    SpatialJoin spatialJoin = new SpatialJoin();
                    spatialJoin.join_features = inFeaClass;
                    // The target is given by its output path, because the dissolve result exists
                    // only as a geoprocessing output.
                    spatialJoin.target_features = targetFeaClass;
                    spatialJoin.out_feature_class = outFeaclassPath;
                    // CONTAINS matches a source feature to the dissolved polygon that contains it.
                    // Each dissolved polygon is the union of its members, so it contains each one.
                    spatialJoin.match_option = "CONTAINS";
                    // One-to-many writes one row per polygon–feature match, with TARGET_FID and
                    // JOIN_FID, which FieldValueCheck groups into dic.
                    spatialJoin.join_operation = "JOIN_ONE_TO_MANY";

                    // 执行工具
                    IGeoProcessorResult result = (IGeoProcessorResult)geoProcessor.Execute(spatialJoin, null);
                    return true;
                }
                catch (Exception ex)
                {
                    // 获取GP工具错误信息
                    string gpError = "错误消息：" + ex.Message + "GP工具消息：" + geoProcessor.GetMessages(ref severity);
                    throw new Exception("执行SpatialJoin工具失败：" + gpError); ;
                }
            }
        }
        #endregion
    }
}
