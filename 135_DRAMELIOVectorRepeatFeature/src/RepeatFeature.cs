/*
 * Runs a duplicate-feature check on the datasets of one geodatabase workspace. RepeatFeatureCheck
 * opens each feature class and turns every non-empty feature into a FeatureInfo: a rounded
 * geometry signature string plus the values of the compared fields. It then passes that list to
 * CheckRepeatLine for polylines, or to CheckRepeatPointOrArea for points and polygons. A pair of
 * features is reported when their signatures match and every compared field value matches. Execute
 * drives each rule in order: it sets CurrentCheckRule, writes and clears the previous records, and
 * parses parameters into CheckObject, ComparedFieldNames and IgnoreField before RepeatFeatureCheck
 * reads that shared state.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using static DRAMELIO.Check.GeoObjectValue;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace DRAMELIO.Vector.RepeatFeature
{
    /// <summary>
    /// Registers the class as a check operator in the topology category. The framework calls
    /// CheckRuleValidity and Execute, and Execute alone starts the actual check.
    /// </summary>
    [OperatorAttribute("王立", "重复要素检查", "ed3157fb-df2a-4875-aeec-07f527473b99" ,"F01", "/",Category = "拓扑关系", Remark = "检查图层中是否存在空间大小一样的要素。")]
    [VersionAttribute("王立", "20240612", "重复要素检查。")]
    class RepeatFeature : CheckOperator
    {
        /// <summary>
        /// 检查接口
        /// </summary>
        /// <returns>返回值：true成功，false失败</returns>
        public bool RepeatFeatureCheck()
        {
            // Any exception thrown after this point becomes one system-error record and a false
            // return, which Execute stores in isCheckEnd.
            try
            {
                // Objects registered with comReleaser (the factory, the workspace and each opened
                // feature class) are released only when this block ends, so they stay alive across
                // all datasets.
                using (var comReleaser = new ComReleaser())
                {
                    //设置日志刷新
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.开始, enumMessageType.普通, "重复要素检查开始执行...", 10);
                    //打开数据集
                    IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                    // The factory is chosen from the data source path and opens that same path;
                    // every dataset is then read from this single workspace.
                    IWorkspace workspace = workspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);
                    //自动资源释放
                    comReleaser.ManageLifetime(workspace);
                    comReleaser.ManageLifetime(workspaceFactory);
                    // Progress starts at 20, and 60 points are shared across datasets by integer
                    // division. With 4 datasets the step is 15, so progress reaches 35, 50, 65,
                    // 80. With 7 datasets the step is 8, so the last one reports 76 before the
                    // final 90.
                    int progress = 20;
                    int step = 60 / CheckObject.DatasetObjects.Count();

                    foreach (DatasetObjectValue datasetObject in CheckObject.DatasetObjects)
                    {
                        progress += step;
                        //设置日志刷新
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.开始, enumMessageType.普通, $"{datasetObject.Name}开始执行检查...", progress);
                        IFeatureClass featureClass = null;
                        //打开要素数据集
                        try
                        {
                            // A failed open is caught here so that one missing or broken layer
                            // adds a system-error record and the loop moves on to the next
                            // dataset.
                            featureClass = workspace.OpenFeatureClass(datasetObject.Name);
                        }
                        catch
                        {
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统错误, enumFaultType.无, $"图层{datasetObject.Name}打开异常或图层缺失", 1);
                            RecordCollection.Add(checkRecord);
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.开始, enumMessageType.错误, $"图层{datasetObject.Name}打开异常或图层缺失", progress);
                            continue;
                        }
                        //是否是地理投影
                        bool isGeographic = true;
                        var spatialReference = (featureClass as IGeoDataset).SpatialReference;
                        if (spatialReference is IProjectedCoordinateSystem)
                        {
                            isGeographic = false;
                        }
                        //用于比较的字段名称
                        List<string> fieldNames = ConvertFieldNames(featureClass, ComparedFieldNames, IgnoreField);
                        // The feature class is registered for release only after ConvertFieldNames
                        // has read its fields.
                        comReleaser.ManageLifetime(featureClass);
                        IFields fields = featureClass.Fields;
                        //过滤图层
                        IQueryFilter filter = new QueryFilterClass();
                        // The dataset's own where clause limits which features take part. An empty
                        // or whitespace clause leaves the filter unrestricted.
                        if (!string.IsNullOrWhiteSpace(datasetObject.Wherecause))
                        {
                            filter.WhereClause = datasetObject.Wherecause;
                        }
                        //存储要素信息
                        List<FeatureInfo> featureInfos = new List<FeatureInfo>();
                        //获得要素
                        IFeatureCursor featureCursor = featureClass.Search(filter, true);
                        // The cursor is opened as recycling, so NextFeature may hand back the same
                        // feature object each time. Everything needed later is copied into strings
                        // and a new dictionary within the same iteration.
                        IFeature feature = null;
                        while ((feature = featureCursor.NextFeature()) != null)
                        {
                            // Features with no shape or an empty shape get no FeatureInfo and can
                            // never be reported as duplicates.
                            if (feature.Shape == null || feature.Shape.IsEmpty)
                            {
                                continue;
                            }
                            FeatureInfo featureInfo = new FeatureInfo();
                            featureInfo.FeatureClassName = datasetObject.Name;
                            featureInfo.FeatureId = feature.OID;
                            // Only point, polyline and polygon classes get a signature. For any
                            // other shape type Info stays null, and the dispatch after the loop
                            // runs no comparison.
                            switch (featureClass.ShapeType)
                            {
                                case esriGeometryType.esriGeometryPoint:
                                    var point = feature.Shape as IPoint;
                                    // Rounding decides what counts as the same position. In a
                                    // projected layer, X values 500000.12341 and 500000.12344 both
                                    // format as "500000.1234", so the two points match.
                                    string x = isGeographic ? point.X.ToString("0.0000000") : point.X.ToString("0.0000");
                                    string y = isGeographic ? point.Y.ToString("0.0000000") : point.Y.ToString("0.0000");
                                    // X and Y are joined with no separator. For example, X 1.0000
                                    // and Y 2.0000 give "1.00002.0000".
                                    featureInfo.Info = $"{x}{y}";
                                    break;
                                case esriGeometryType.esriGeometryPolyline:
                                    var polyline = feature.Shape as IPolyline;
                                    //简单的处理，利用长度、开始点、中点、终点进行判别
                                    double length = polyline.Length;
                                    string x1 = isGeographic ? polyline.FromPoint.X.ToString("0.0000000") : polyline.FromPoint.X.ToString("0.0000");
                                    string y1 = isGeographic ? polyline.FromPoint.Y.ToString("0.0000000") : polyline.FromPoint.Y.ToString("0.0000");
                                    string x2 = isGeographic ? polyline.ToPoint.X.ToString("0.0000000") : polyline.ToPoint.X.ToString("0.0000");
                                    string y2 = isGeographic ? polyline.ToPoint.Y.ToString("0.0000000") : polyline.ToPoint.Y.ToString("0.0000");
                                    IPoint point1 = new ESRI.ArcGIS.Geometry.Point();
                                    // With asRatio false the distance is measured along the curve,
                                    // so length / 2 gives the true midpoint. esriNoExtension keeps
                                    // the queried point on the line itself.
                                    polyline.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, point1);
                                    string x3 = isGeographic ? point1.X.ToString("0.0000000") : point1.X.ToString("0.0000");
                                    string y3 = isGeographic ? point1.Y.ToString("0.0000000") : point1.Y.ToString("0.0000");
                                    featureInfo.Info = $"{x1}{y1}{x2}{y2}{x3}{y3}{length.ToString("0.0000")}";
                                    // InfoRemark swaps only the start and end coordinates. The
                                    // midpoint and length do not depend on direction, so a line
                                    // digitized in reverse produces another line's Info exactly.
                                    featureInfo.InfoRemark = $"{x2}{y2}{x1}{y1}{x3}{y3}{length.ToString("0.0000")}";
                                    break;
                                case esriGeometryType.esriGeometryPolygon:
                                    //获取点集合的第一个点
                                    var pointCol = feature.Shape as IPointCollection;
                                    // A polygon is identified by its first vertex, centroid and
                                    // area. Two equal polygons whose rings start at different
                                    // vertices get different signatures.
                                    IPoint firstPoint = pointCol.Point[0];
                                    string x4 = isGeographic ? firstPoint.X.ToString("0.0000000") : firstPoint.X.ToString("0.0000");
                                    string y4 = isGeographic ? firstPoint.Y.ToString("0.0000000") : firstPoint.Y.ToString("0.0000");
                                    IArea area = feature.Shape as IArea;
                                    //质心
                                    string x5 = isGeographic ? area.Centroid.X.ToString("0.0000000") : area.Centroid.X.ToString("0.0000");
                                    string y5 = isGeographic ? area.Centroid.Y.ToString("0.0000000") : area.Centroid.Y.ToString("0.0000");
                                    //面积
                                    double areaValue = area.Area;
                                    // The area is always formatted to 4 decimals, whatever the
                                    // coordinate system.
                                    featureInfo.Info = $"{x4}{y4}{x5}{y5}{areaValue.ToString("0.0000")}";
                                    break;
                            }
                            // A new dictionary is built for each feature, holding only the fields
                            // named in fieldNames.
                            Dictionary<string, object> fieldValues = new Dictionary<string, object>();
                            //获得要素属性信息
                            for (int i = 0; i < fields.FieldCount; i++)
                            {
                                // The name test uses List.Contains, an exact, case-sensitive
                                // match. A configured name that matches no field is simply never
                                // collected.
                                if (!fieldNames.Contains(fields.Field[i].Name))
                                {
                                    continue;
                                }
                                // The value is read by the same index i as the field, so the
                                // Fields order and the feature's Value order must line up.
                                fieldValues.Add(fields.Field[i].Name, feature.Value[i]);
                            }
                            featureInfo.FieldValues = fieldValues;
                            featureInfos.Add(featureInfo);
                        }
                        if (feature != null)
                        {
                            ComReleaser.ReleaseCOMObject(feature);
                        }
                        // The cursor is released right after each dataset instead of through
                        // comReleaser, so cursors do not pile up until the using block ends.
                        if (featureCursor != null)
                        {
                            ComReleaser.ReleaseCOMObject(featureCursor);
                        }
                        // Points and polygons can be grouped by Info alone. Lines need the
                        // pairwise path because a reversed line matches through InfoRemark, not
                        // through an equal Info.
                        switch (featureClass.ShapeType)
                        {
                            case esriGeometryType.esriGeometryPoint:
                            case esriGeometryType.esriGeometryPolygon:
                                CheckRepeatPointOrArea(featureInfos);
                                break;
                            case esriGeometryType.esriGeometryPolyline:
                                CheckRepeatLine(featureInfos);
                                break;
                        }
                    }
                }
                //设置日志刷新
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.开始, enumMessageType.普通, "检查执行完成，准备输出结果...", 90);
                // True means the loop finished. Datasets that failed to open are reported only as
                // records and do not change this result.
                return true;
            }
            catch (Exception ex)
            {
                // The record keeps both the exception message and the stack trace for the log.
                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统错误, enumFaultType.无, $"检查失败。原因：{ex.Message};位置：{ex.StackTrace}", 1);
                RecordCollection.Add(checkRecord);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.开始, enumMessageType.错误, $"检查失败。原因：{ex.Message};位置：{ex.StackTrace}", 90);
                return false;
            }

        }

        /// <summary>
        /// 转换字段名称
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="fieldNames">输入的字段名称 用","分割</param>
        /// <param name="ignoreFieldNames">输入的忽略字段名称 用","分割</param>
        /// <returns>字段名称合集</returns>
        protected virtual List<string> ConvertFieldNames(IFeatureClass featureClass,string fieldNames,string ignoreFieldNames)
        {
            // The comparison list comes from one of two sources: an explicit ComparedFieldNames
            // list, or every field of the class minus the system fields and IgnoreField.
            List<string> result = new List<string>();
            //判断字符串中是否存在中文的逗号，如果存在，则替换为英文的半角逗号
            if (fieldNames.Contains("，"))
            {
                // Both inputs are normalized the same way: full-width commas become ',' and all
                // spaces are removed, so "A， B" becomes "A,B".
                fieldNames = fieldNames.Replace("，", ",");
            }
            //判断字符串是是否存在空格，如果存在，则替换为空
            if (fieldNames.Contains(" "))
            {
                fieldNames = fieldNames.Replace(" ", "");
            }
            //判断字符串中是否存在中文的逗号，如果存在，则替换为英文的半角逗号
            if (ignoreFieldNames.Contains("，"))
            {
                ignoreFieldNames = ignoreFieldNames.Replace("，", ",");
            }
            //判断字符串是是否存在空格，如果存在，则替换为空
            if (ignoreFieldNames.Contains(" "))
            {
                ignoreFieldNames = ignoreFieldNames.Replace(" ", "");
            }
            //如果没有获取要比较的字段则 读取要素类所有的字段
            if (string.IsNullOrEmpty(fieldNames))
            {
                // The default exclusions are the OID field, the shape field and a fixed set of
                // names. All are upper-cased, so "shape_area" is excluded too.
                List<string> notConsiderFields = new List<string>() { featureClass.OIDFieldName.ToUpper(), featureClass.ShapeFieldName.ToUpper(), "GID", "STIME", "ETIME", "SHAPE_LENGTH", "SHAPE_AREA" };
                if (!string.IsNullOrWhiteSpace(ignoreFieldNames))
                {
                    //把忽略字段加入不比较的字段
                    List<string> noneFields = ignoreFieldNames.Split(',').ToList().Select(t => t.ToUpper()).ToList();
                    notConsiderFields.AddRange(noneFields);
                }
                //获取所有的字段 
                for (int i = 0; i < featureClass.Fields.FieldCount; i++)
                {
                    string fieldName = featureClass.Fields.Field[i].Name;
                    //排除几个系统字段
                    if (notConsiderFields.Contains(fieldName.ToUpper()))
                    {
                        continue;
                    }
                    result.Add(fieldName);
                }
            }
            else
            {
                // An explicit list is used as written: it is not checked against the class's
                // fields, and IgnoreField is not applied to it.
                result = fieldNames.Split(',').ToList();
            }
            return result;
        }

        /// <summary>
        /// 检查重复线
        /// </summary>
        /// <param name="featureInfos">要素信息集合</param>
        protected virtual void CheckRepeatLine(List<FeatureInfo> featureInfos)
        {
            // Every pair i < j is visited once, so the work grows with the square of the feature
            // count. Each matching pair is reported separately: three identical lines give three
            // records (1-2, 1-3, 2-3).
            for (int i = 0; i < featureInfos.Count; i++)
            {
                for (int j = i + 1; j < featureInfos.Count; j++)
                {
                    FeatureInfo feature1 = featureInfos[i];
                    FeatureInfo feature2 = featureInfos[j];
                    //两个要素的信息相同认为两个要素空间关系相同
                    if (feature1.Info == feature2.Info || feature1.Info == feature2.InfoRemark)
                    {
                        //判断属性是否一直 字段名不需要判断
                        bool isSame = true;
                        // Both dictionaries come from the same fieldNames and the same class, so
                        // their keys normally match; a missing key still counts as a difference.
                        // Null equals only null, and other values are compared by their ToString
                        // text.
                        foreach (var item in feature1.FieldValues)
                        {
                            if (feature2.FieldValues.ContainsKey(item.Key))
                            {
                                if (item.Value == null)
                                {
                                    if (feature2.FieldValues[item.Key] != null)
                                    {
                                        isSame = false;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                if (item.Value.ToString() != feature2.FieldValues[item.Key].ToString())
                                {
                                    isSame = false;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                isSame = false;
                                break;
                            }
                        }
                        // With no compared fields the dictionary is empty and isSame stays true,
                        // so a geometry match alone produces a record.
                        if (isSame)
                        {
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.错误, enumFaultType.无, $"图层{feature1.FeatureClassName}中，要素{feature1.FeatureId}和要素{feature2.FeatureId}为重复要素", 1);
                            RecordCollection.Add(checkRecord);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查重复点或重复面
        /// </summary>
        /// <param name="featureInfos">要素信息</param>
        protected virtual void CheckRepeatPointOrArea(List<FeatureInfo> featureInfos)
        {
            // Grouping by exact Info text leaves only the features that share a signature.
            // Pairwise attribute checks then run within each group, so a group of 3 checks 3
            // pairs.
            List<IGrouping<string, FeatureInfo>> groupByInfo = featureInfos.GroupBy(t => t.Info).Where(t => t.Count() > 1).ToList();
            foreach (var item in groupByInfo)
            {
                List<FeatureInfo> features = item.ToList();
                for (int i = 0; i < features.Count; i++)
                {
                    FeatureInfo feature1 = features[i];
                    for (int j = i + 1; j < features.Count; j++)
                    {
                        FeatureInfo feature2 = features[j];
                        //判断属性是否一直 字段名不需要判断
                        bool isSame = true;
                        // Attributes are compared by the same rules as in CheckRepeatLine: same
                        // key, null equal only to null, otherwise equal ToString text.
                        foreach (var field in feature1.FieldValues)
                        {
                            if (feature2.FieldValues.ContainsKey(field.Key))
                            {
                                if (field.Value == null)
                                {
                                    if (feature2.FieldValues[field.Key] != null)
                                    {
                                        isSame = false;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                if (field.Value.ToString() != feature2.FieldValues[field.Key].ToString())
                                {
                                    isSame = false;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                isSame = false;
                                break;
                            }
                        }
                        if (isSame)
                        {
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.错误, enumFaultType.无, $"图层{feature1.FeatureClassName}中，要素{feature1.FeatureId}和要素{feature2.FeatureId}为重复要素", 1);
                            RecordCollection.Add(checkRecord);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 对规则参数进行解析
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="checkDataSources"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            //检查规则参数
            if (ParseRuleParameter(checkRule, out errorMsg))
            {
                // The rule is valid exactly when its parameters parse, and errorMsg carries the
                // parse message back to the caller.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 检查数据
        /// </summary>
        /// <param name="checkDataSource">当前被检查数据源</param>
        /// <param name="allCheckDataSources">所有被检查数据源</param>
        /// <param name="ruleCollection">规则</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Records are also cleared for each rule, after the earlier rule's records are written.
            RecordCollection.Clear();
            // isCheckEnd decides the summary record at the end: true adds "no errors" when nothing
            // was recorded, false adds an abnormal-end record.
            CurrentCheckDataSource = checkDataSource;
            bool isCheckEnd = false;
            try
            {
                foreach (var item in ruleCollection)
                {
                    // isCheckEnd is set to true at the start of each rule, and only the check
                    // result below can turn it false.
                    isCheckEnd = true;
                    CurrentCheckRule = item;
                    CurrentCheckDataSource = checkDataSource;
                    // The previous rule's records are written before clearing, so each rule's
                    // records go out as a separate batch.
                    if (RecordCollection.RecordCount > 0) CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    //日志输出
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.开始, enumMessageType.普通, "规则" + CurrentCheckRule.Name + "开始检查...", 0);
                    //规则参数解析，实质上是对规则参数Value的赋值过程
                    if (ParseRuleParameter(item, out string errorMsg))
                    {
                        // The current rule's parameters are now parsed into the properties, which
                        // RepeatFeatureCheck reads.
                        isCheckEnd = RepeatFeatureCheck();
                    }
                    else
                    {
                        // A parse failure is recorded as an error and the rule is skipped.
                        // isCheckEnd stays true, but the record already present prevents the "no
                        // errors" summary.
                        string errorMsg1 = "参数解析异常，原因：" + errorMsg;
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.错误, enumFaultType.无, errorMsg1, 1);
                        RecordCollection.Add(checkRecord);
                        Log(CurrentCheckDataSource, item, enumOperatorState.检查中, enumMessageType.错误, errorMsg1, 90);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception that escapes the rule loop stops any remaining rules. isCheckEnd
                // keeps the value it had at that moment.
                string msgInfo = CurrentCheckRule.Name + "检查异常，原因：" + ex.Message;
                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.系统错误, enumFaultType.无, msgInfo + "。", 1);
                RecordCollection.Add(checkRecord);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.检查中, enumMessageType.异常, msgInfo + "，位置：" + ex.StackTrace + "。", 90);
            }
            // Only the last rule's records are in the collection at this point, so the summary
            // depends on that rule alone.
            if (isCheckEnd)
            {
                // The "no errors" record is added only when the check completed and produced no
                // records at all.
                if (RecordCollection.RecordCount == 0)
                {
                    string msgInfo = "没有错误";
                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.检查结果, enumFaultType.无, msgInfo, 0);
                    RecordCollection.Add(checkRecord);
                }
            }
            else
            {
                // A failed check that left no records of its own still gets one error record, so
                // the run is never written out empty.
                if (RecordCollection.RecordCount == 0)
                {
                    string msgInfo = "检查异常结束，请参考日志获取异常信息";
                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.错误, enumFaultType.无, msgInfo, 1);
                    RecordCollection.Add(checkRecord);
                }
            }
            //日志输出
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.结束, enumMessageType.普通, "规则" + CurrentCheckRule.Name + "检查结束", 100);
            //输出检查记录
            CheckRecordWriter.Write(RecordCollection);
            // Clearing here lets the next Execute call start with an empty collection.
            RecordCollection.Clear();
        }

        /// <summary>
        /// 图形数据定义
        /// </summary>
        [ParameterAttribute("检查对象", typeof(GeoObjectValue), "常规设置", "需要进行检查的数据集",
            enumParameterType.检查对象, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.要素数据集)]
        public GeoObjectValue CheckObject
        {
            // Filled by ParseRuleParameter. RepeatFeatureCheck reads each dataset's name and where
            // clause from its DatasetObjects.
            get;
            set;
        }

        /// <summary>
        /// 用于比较的字段名称
        /// </summary>
        [ParameterAttribute("待比较的属性字段名称", typeof(string), "重复要素检验参数", "待比较的属性字段名称，用于确定重复要素的属性值是否一致，不同属性字段名称之间应采用“,”间隔。如缺省，将比较所有非系统属性值的一致性", enumParameterType.字符串, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [ParameterDefaultValue("")]
        public string ComparedFieldNames { get; set; }
        /// <summary>
        /// 忽略的字段名称
        /// </summary>
        [ParameterAttribute("忽略属性字段名称", typeof(string), "重复要素检验参数", "用于排除相应字段属性检查，当比较属性字段缺省时，除系统属性字段外，忽略字段也不检查一致性，不同字段名称之间以“,”间隔", enumParameterType.字符串, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue("")]
        public string IgnoreField { get; set; }


    }
}
