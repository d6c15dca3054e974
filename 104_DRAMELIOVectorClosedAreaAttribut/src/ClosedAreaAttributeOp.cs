/*
 * Checks polygon layers for neighbouring polygons whose compared attribute values are all equal,
 * and writes one error record for each such pair. Execute passes each rule to ParseRuleParameter
 * and then calls ClosedAreaAttributeCheckFunc. That method opens the workspace, unions the
 * optional sheet-border features into mCPTL and calls FieldValueCheck once per checked layer.
 * FieldValueCheck reads the OID and compared values of the features selected by the layer filter
 * and the optional buffered border, and groups them by equal values. For every group with two or
 * more members it calls CompareFeatureNew, which searches for touching features and reports pairs
 * that share a boundary line. Records gather in RecordCollection and are written once per rule,
 * and mIdDic holds the pairs already reported in the current layer so that each pair is written
 * only once.
 */
using System;
using DRAMELIO.Check;
using System.Collections.Generic;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using System.Linq;
using System.Globalization;
using ESRI.ArcGIS.ADF.CATIDs;
namespace DRAMELIO.Vector.ClosedAreaAttribute
{

    /// <summary>
    /// Check operator plugged into the framework through CheckOperator. Execute calls
    /// ParseRuleParameter with each rule before the properties below are read by the check.
    /// </summary>
    [Operator("作者甲", "相邻面属性检查", "2C8BC867-5B13-4DF3-94A7-F0A83293B06F", "F01", "/",
        Remark = "检查是否存在属性值相同的相邻面", Category = "要素关系")]
    [Version("作者甲", "20201223", "新增检查是否存在相邻面属性相同的错位")]
    [Version("作者甲", "20210129", "修改节点数量检查死循环的问题")]
    [Version("作者乙", "20231218", "添加过滤条件")]
    [Version("作者丙", "20240429", "过滤条件可选，去除分类字段，将属性对比字段全部作为分类字段")]
    [Version("作者丙", "20250321", "修改字段值为空的判断")]
    [Version("作者丙", "20250529", "交于一点的相邻面不算错误判断")]
    public class ClosedAreaAttributeOp : CheckOperator
    {
        /// <summary>
        /// 检查对象。
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue),
            "相邻面属性检验参数", "待检验的要素类名称和要素过滤条件", enumParameterType.D, CategoryDisplayOrder = 1,
            DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.GeoPolygonDataset)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// 比较要素属性字段名称.
        /// </summary>
        [Parameter("待比较的属性字段名称", typeof(string),
            "相邻面属性检验参数", "待比较的属性字段名称，用于确定相邻面的属性值是否一致，不同属性字段名称之间应采用“,”间隔。如缺省，将比较所有非系统属性值的一致性",
            enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue("")]
        public string ComparedFieldNames { get; set; }

        /// <summary>
        /// Read only when ComparedFieldNames is empty. The names are then removed from the default
        /// field list, ignoring case. When explicit compared fields are given, this list is not
        /// applied.
        /// </summary>
        [Parameter("忽略属性字段名称", typeof(string),
            "相邻面属性检验参数", "用于排除相应字段属性检查，当比较属性字段缺省时，除系统属性字段外，忽略字段也不检查一致性，不同字段名称之间以“,”间隔",
            enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue("")]
        public string IgnoreField { get; set; }

        [Parameter("是否忽略", typeof(int),
            "相邻面属性检验参数", "当面的节点数大于该值时，允许存在属性值一致的相邻面。当值为“-1”时，表示无论节点数多少均不应存在属性值一致的相邻面",
            enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue("-1")]
        [ParameterValueRange(0, double.MaxValue)]
        public int MaxNodeNumber { get; set; }

        /// <summary>
        /// Optional layers holding the sheet border. All their features that match each dataset's
        /// where clause are unioned into mCPTL. Checked features that do not intersect this union,
        /// after buffering, are never read.
        /// </summary>
        [Parameter("图廓线实体名称", typeof(GeoObjectValue), "过滤条件设置", "保留与图廓线相交的实体",
            enumParameterType.D, CategoryDisplayOrder = 4, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.GeoFeatureDataset)]
        public GeoObjectValue CPTLGeoObject { get; set; }

        /// <summary>
        /// Distance used to buffer mCPTL, in the units of its spatial reference.
        /// </summary>
        [Parameter("图廓线缓冲距离", typeof(double), "过滤条件设置", "图廓线缓冲距离", enumParameterType.String,
            CategoryDisplayOrder = 4, DisplayOrder = 2)]
        public double CPTLBufferDistance { get; set; }


        /// <summary>
        /// Union of the border shapes for the current rule run. It is set in
        /// ClosedAreaAttributeCheckFunc and then read by FieldValueCheck and GenerateDataChunks.
        /// </summary>
        private IGeometry mCPTL = null;

        /// <summary>
        /// Returns false only when the workspace cannot be opened or the border features cannot be
        /// read. A failure inside one layer is turned into a warning record, and the result stays
        /// true.
        /// </summary>
        protected virtual bool ClosedAreaAttributeCheckFunc()
        {
            IWorkspace workspace = null;
            IWorkspaceFactory workspaceFactory = null;
            try
            {
                // The factory is chosen from the data source path, and the workspace is then
                // opened at that same path. Any exception is logged with progress 95 and ends this
                // rule as failed.
                workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workspace = workspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, ex.Message, 95);
                return false;
            }

            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, "数据读取完成，开始循环检查数据相邻面属性值", 5);
            using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
            {
                // The border geometry is built once per rule run, before the layers are looped
                // over. If CPTLGeoObject is null or yields no shapes, mCPTL stays null.
                mCPTL = null;
                if (CPTLGeoObject != null)
                {
                    // GetTaskFeature returns null only after it has logged a read error, and the
                    // rule then fails here. An empty list is not an error: it just leaves mCPTL
                    // null, so no spatial filter is applied.
                    var features = GetTaskFeature(workspace, CPTLGeoObject);
                    if (features == null)
                    {
                        ComReleaser.ReleaseCOMObject(workspace);
                        ComReleaser.ReleaseCOMObject(workspaceFactory);
                        return false;
                    }
                    var shapes = features.Select(v => v.Shape).ToList();
                    if (shapes.Count > 0)
                    {
                        // Several border pieces, for example four sheet edges stored as separate
                        // features, become one geometry, so each layer needs only one spatial
                        // filter.
                        mCPTL = GeometryUtil.UnionGeometry(shapes);
                    }
                }

            }

            // Each dataset is checked with its own where clause, and the same mCPTL is shared by
            // all of them.
            foreach (GeoObjectValue.DatasetObjectValue datasetObject in CheckObject.DatasetObjects)
            {

                bool haveCheckedItem =
                    FieldValueCheck(workspace, datasetObject.Name, ComparedFieldNames, IgnoreField, datasetObject.Wherecause);
                // A failed layer adds a warning record, and the loop continues with the remaining
                // datasets.
                if (!haveCheckedItem)
                {
                    string recordMsg = "图层" + datasetObject.Name + "相邻要素属性值检查失败";
                    var checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                        enumRecordType.Warning, enumFaultType.FeatureAttributeError, recordMsg, 1);
                    RecordCollection.Add(checkRecord);
                }
            }
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, "检查结束准备返回检查记录", 98);
            // The workspace and its factory are released only after every layer has been checked,
            // because FieldValueCheck opens feature classes from this workspace.
            if (workspace != null) ComReleaser.ReleaseCOMObject(workspace);
            if (workspaceFactory != null) ComReleaser.ReleaseCOMObject(workspaceFactory);

            return true;
        }
        private ID2S mID2S = new ID2S();

        /// <summary>
        /// 缓存已记录的相邻要素对，避免重复记录
        /// </summary>
        private Dictionary<string, object> mIdDic = new Dictionary<string, object>();
        /// <summary>
        /// 对指定的数据集进行相邻面属性值的检验
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="strFeatureClassName">数据集名称（文件名或MB数据集名） </param>
        ///  <param name="strFieldNames">比较属性值的属性名称 </param>
        ///  <param name="ignoreFieldNames">忽略比较的属性名称 </param>
        /// <returns>检验结果(true:成功,false:失败)</returns>
        protected virtual bool FieldValueCheck(IWorkspace workspace, string strFeatureClassName,
            string strFieldNames, string ignoreFieldNames, string strWherecause)
        {
            // Any exception raised while reading, grouping or comparing lands in the catch below.
            // The catch logs the error and returns false, and the caller then records a warning
            // for this layer.
            try
            {
                IFeatureClass featureClass = workspace.OpenFeatureClass(strFeatureClassName);
                // The field list decides both which values are cached per feature and which values
                // make up the group key.
                List<string> fieldNameList = ConvertFieldNames(featureClass, strFieldNames, ignoreFieldNames);

                ISpatialFilter queryFilter = new SpatialFilterClass();
                //与图廓线相交的要素过滤
                if (mCPTL!=null&&!mCPTL.IsEmpty)
                {
                    // The sheet border is buffered by CPTLBufferDistance (0 keeps the border itself),
                    // in the units of its spatial reference. Any feature that intersects it is kept.
                    // When no border is set, or its union is empty, the search covers the whole layer.
                    var topologicalOperator = mCPTL as ITopologicalOperator;
                    var buffer = CPTLBufferDistance == 0 ? mCPTL : topologicalOperator.Buffer(CPTLBufferDistance);
                    queryFilter.Geometry = buffer;
                }
                queryFilter.WhereClause = strWherecause;
                queryFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                // The cursor returns only features that match the layer's where clause and, when a
                // border is set, intersect it.
                var featureCursor = featureClass.Search(queryFilter, false);

                IFields fields = featureClass.Fields;
                List<Dictionary<string, object>> attributes = new List<Dictionary<string, object>>();
                IFeature feature = featureCursor.NextFeature();
                while (feature != null)
                {
                    // One dictionary per feature maps the OID field name to the OID and each
                    // compared field name to its value. For example, OBJECTID 12, NAME "A" and
                    // CODE 3 give three entries.
                    Dictionary<string, object> attribute = new Dictionary<string, object>();
                    //缓存OID及待比较字段的属性值
                    for (var i = 0; i < fields.FieldCount; i++)
                    {
                        //记录OID字段值
                        if (fields.get_Field(i).Type == esriFieldType.esriFieldTypeOID)
                        {
                            attribute.Add(fields.get_Field(i).Name, feature.get_Value(i));
                        }
                        // Names are matched exactly, including case. A listed name that is not a
                        // field of the layer gets no entry, so the key lookup in the grouping
                        // below throws KeyNotFoundException and the layer is reported as failed.
                        if(fieldNameList.Contains(fields.get_Field(i).Name))
                        {
                            attribute.Add(fields.get_Field(i).Name, feature.get_Value(i));
                        }
                    }
                    attributes.Add(attribute);
                    feature = featureCursor.NextFeature();
                }
                if (featureCursor != null) ComReleaser.ReleaseCOMObject(featureCursor);
                // Features are grouped by their compared values joined with commas, so only
                // features with equal values can be reported as a pair. Commas and backslashes
                // inside a value are escaped, so different value sets never share one key.
                // Features with a null value and with an empty string both become an empty part,
                // so they land in the same group.
                var groupedData = attributes.GroupBy(item => new { Key = String.Join(",", fieldNameList.Select(field => Convert.ToString(item[field]).Replace("\\", "\\\\").Replace(",", "\\,"))) });
                // Cleared for each layer because the pair keys are built from OIDs, which are only
                // unique within one feature class.
                mIdDic.Clear();
                // Counts CompareFeatureNew calls across the whole layer. The count is passed on as
                // the log progress value and forces a garbage collection every 1000 calls.
                var process = 0;
                var lstData = groupedData.ToList();
                foreach (var eachGroup in lstData)
                {
                    var keyVaule = eachGroup;
                    var current = keyVaule.ToList();
                    //只存一个的话不需要检查
                    if (current.Count == 1)
                    {
                        continue;
                    }
                    //根据每个属性字段的值构建查询条件
                    List<string> conditionlst = new List<string>();
                    // The values of the first group member line up with fieldNameList by index. The WHERE clause
                    // built from these parts queries the layer again, so only features whose
                    // stored values match this group are returned as touching candidates.
                    string[] values = fieldNameList.Select(field => Convert.ToString(current[0][field])).ToArray();
                    for (int i = 0; i < fieldNameList.Count; i++)
                    {
                        // The field type decides the syntax of each condition: string values are
                        // quoted, and other values are written as bare literals.
                        int num = featureClass.Fields.FindField(fieldNameList[i]);
                        if (featureClass.Fields.get_Field(num).Type == esriFieldType.esriFieldTypeString)
                        {
                            // A blank string value matches both null and empty text, because
                            // features with either value were put into the same group.
                            if (string.IsNullOrWhiteSpace(values[i]))
                            {
                                string script = "(" + fieldNameList[i] + " is null or " + fieldNameList[i] + " = '')";
                                conditionlst.Add(script);
                                continue;
                            }
                            // Single quotes are doubled for the SQL literal. For example, O'Neil
                            // becomes NAME = 'O''Neil'.
                            string item1 = fieldNameList[i] + " = '" + values[i].Replace("'", "''") + "'";
                            conditionlst.Add(item1);
                        }
                        else
                        {
                            // A database null converts to an empty string, so a blank non-string
                            // value means the field is null.
                            if (string.IsNullOrWhiteSpace(values[i]))
                            {
                                var cond = fieldNameList[i] + " is null";
                                conditionlst.Add(cond);
                                continue;
                            }
                            if (featureClass.Fields.get_Field(num).Type == esriFieldType.esriFieldTypeDate)
                            {
                                continue;
                            }
                            // Non-string values are written into the clause as their invariant-culture
                            // text, without quotes. Date values are left out, since only group members,
                            // which already share the same date, are reported.
                            string item1 = fieldNameList[i] + " = " + Convert.ToString(current[0][fieldNameList[i]], CultureInfo.InvariantCulture);
                            conditionlst.Add(item1);
                        }
                    }
                    // Example: NAME = "A" as a string and CODE = 3 as an integer give NAME = 'A'
                    // And CODE = 3.
                    string strWhereclause = String.Join(" And ", conditionlst);
                    if (!string.IsNullOrEmpty(strWherecause))
                    {
                        // The layer's own filter is put in front of the value conditions. For
                        // example, with TYPE=1 the clause becomes TYPE=1 And NAME = 'A' And CODE =
                        // 3.
                        strWhereclause = string.IsNullOrEmpty(strWhereclause) ? strWherecause : strWherecause + " And " + strWhereclause;
                    }
                    // The last member is never the searching feature. Touching works both ways, so
                    // any pair that includes it is found when the other member searches. Example:
                    // for OIDs 5, 8 and 9, searches start from 5 and 8, and the pair 8 and 9 is
                    // found from 8.
                    for (int i = 0; i < current.Count - 1; i++)
                    {
                        // Only attributes were cached, so the feature is fetched again by its OID
                        // to get its shape.
                        IFeature first = featureClass.GetFeature(Convert.ToInt32(current[i][featureClass.OIDFieldName]));
                        //在这里得到相交的要素，根据要素的属性进行进一步的筛选，批量比较相交要素的属性符合要求的再查询他们是否环衔接
                        var iDs = current.Select(t => Convert.ToInt32(t[featureClass.OIDFieldName])).ToList();
                        CompareFeatureNew(featureClass, strWhereclause, first, iDs, process);
                        process++;
                        if (process % 1000 == 0)
                        {
                            GC.Collect();
                        }
                    }
                }
                if (featureCursor != null) ComReleaser.ReleaseCOMObject(featureCursor);
                // The feature class is released once all of its groups have been compared.
                if (featureClass != null) ComReleaser.ReleaseCOMObject(featureClass);
                GC.Collect();
                return true;
            }
            catch (Exception ex)
            {
                // The stack trace is written into the log next to the message to show where the
                // layer failed.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Failed,
                    enumMessageType.Error, $"相邻面属性值检查失败，原因:{ex.Message}" + $"，位置：{ex.StackTrace}", 98);
                return false;
            }
            finally
            {
                // Runs on success and on failure alike, after the layer's cached attribute lists
                // are no longer needed.
                GC.Collect();
            }

        }
        /// <summary>
        /// 生成数据块供分批读取
        /// </summary>
        private IEnumerable<List<Dictionary<string, object>>> GenerateDataChunks(int chunkSize, IWorkspace workspace, string strFeatureClassName, string strFieldNames, string ignoreFieldNames, string strWherecause)
        {
            // Lazy iterator: nothing is opened or read until the result is first enumerated. It
            // builds the same per-feature dictionaries as FieldValueCheck but hands them out in
            // lists of chunkSize. For example, 2500 features with chunkSize 1000 give chunks of
            // 1000, 1000 and 500.
            IFeatureClass featureClass = workspace.OpenFeatureClass(strFeatureClassName);
            List<string> fieldNameList = ConvertFieldNames(featureClass, strFieldNames, ignoreFieldNames);

            ISpatialFilter queryFilter = new SpatialFilterClass();
            //与图廓线相交的要素过滤
            if (mCPTL != null && !mCPTL.IsEmpty)
            {
                var topologicalOperator = mCPTL as ITopologicalOperator;
                // In this method the border is always passed through Buffer, including when the
                // distance is 0.
                var buffer = topologicalOperator.Buffer(CPTLBufferDistance);
                queryFilter.Geometry = buffer;
            }
            queryFilter.WhereClause = strWherecause;
            queryFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
            var featureCursor = featureClass.Search(queryFilter, false);

            IFields fields = featureClass.Fields;
            List<Dictionary<string, object>> attributes = new List<Dictionary<string, object>>();
            IFeature feature = featureCursor.NextFeature();
            try
            {
                while (feature != null)
                {
                    Dictionary<string, object> attribute = new Dictionary<string, object>();
                    //缓存OID及待比较字段的属性值
                    for (var i = 0; i < fields.FieldCount; i++)
                    {
                        //记录OID字段值
                        if (fields.get_Field(i).Type == esriFieldType.esriFieldTypeOID)
                        {
                            attribute.Add(fields.get_Field(i).Name, feature.get_Value(i));
                        }
                        if (fieldNameList.Contains(fields.get_Field(i).Name))
                        {
                            attribute.Add(fields.get_Field(i).Name, feature.get_Value(i));
                        }
                    }
                    attributes.Add(attribute);

                    // 分批次返回数据
                    if (attributes.Count >= chunkSize)
                    {
                        // A new list is started after each yield, so a chunk already handed to the
                        // caller is not changed later.
                        yield return attributes;
                        attributes = new List<Dictionary<string, object>>();
                    }

                    feature = featureCursor.NextFeature();
                }

                // 返回剩余的数据
                if (attributes.Count > 0)
                {
                    yield return attributes;
                }
            }
            finally
            {
                // This runs when enumeration finishes, and also when the consumer disposes the
                // enumerator early, for example by breaking out of a foreach.
                if (featureCursor != null) ComReleaser.ReleaseCOMObject(featureCursor);
                if (queryFilter != null) ComReleaser.ReleaseCOMObject(queryFilter);
            }
        }
        /// <summary>
        /// 根据数据库表建立属性索引
        /// </summary>
        protected virtual IIndexQuery2 BuildIndex(IFeatureClass featureClass, IQueryFilter queryFilter)
        {
            // Builds an in-memory spatial index over the class. With a query filter, only the
            // features returned by that filter are indexed; without one, the whole class is
            // indexed. The caller queries the result through IIndexQuery2.
            IFeatureIndex2 featureIndex = new FeatureIndexClass();
            featureIndex.FeatureClass = featureClass;
            IFeatureCursor featureCursor = null;
            if (queryFilter != null)
            {
                featureCursor = featureClass.Search(queryFilter, false);
                featureIndex.FeatureCursor = featureCursor;
            }
            IGeoDataset geoDataset = (IGeoDataset)featureClass;
            IEnvelope extent = geoDataset.Extent;
            try
            {
                // Margin added around the layer extent, chosen by coordinate system: 0.01 for
                // geographic degrees and 100 for projected units. With an unknown system, 100 is
                // used when both X bounds are at least 360, since such values cannot be degrees;
                // otherwise the initial value stays.
                double offSet = -1.0;
                if (extent.SpatialReference is IGeographicCoordinateSystem)
                {
                    offSet = 0.01;
                }
                else
                {
                    if (extent.SpatialReference is IProjectedCoordinateSystem)
                    {
                        offSet = 100.0;
                    }
                    else
                    {
                        if (extent.XMin >= 360.0 && extent.XMax >= 360.0)
                        {
                            offSet = 100.0;
                        }
                    }
                }
                //按偏移量调整索引范围
                extent.XMin -= offSet;
                extent.XMax += offSet;
                extent.YMax += offSet;
                extent.YMin -= offSet;
                // The index covers the enlarged extent, so features lying on the extent's edge
                // still fall inside it.
                featureIndex.Index(null, extent);
                //释放内存 
                if (featureCursor != null) ComReleaser.ReleaseCOMObject(featureCursor);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                // A failure is only logged, and the index object is still returned to the caller.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Failed, enumMessageType.Error, $"为图层{featureClass.GetName()}构建空间索引时失败" + ex.Message, 100);
            }
            return featureIndex as IIndexQuery2;
        }
        /// <summary>
        /// 如果相邻的两要素对应应比较的字段属性值一致，认为该相邻要素不合理，记录该检查项
        /// </summary>
        /// <param name="featureClass">检验要素隶属的要素类</param>
        /// <param name="whereClause"></param>
        /// <param name="feature">检验要素</param>
        /// <param name="array">检验要素相邻边的要素阵列数据</param>
        protected virtual void CompareFeatureNew(IFeatureClass featureClass, string whereClause, IFeature feature, List<int> array, int processs)
        {
            try
            {
                // With the Touches relation, the search returns features whose boundaries meet
                // this feature's boundary while their interiors do not overlap, limited to those
                // that match the group's where clause.
                ISpatialFilter queryFilter = new SpatialFilterClass();
                queryFilter.Geometry = feature.Shape;
                queryFilter.WhereClause = whereClause;
                queryFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelTouches;
                // The cursor recycles its feature object. Only the OID and shape of secondFeature
                // are used, and only before the next call to NextFeature.
                IFeatureCursor featureCursor = featureClass.Search(queryFilter, true);
                IFeature secondFeature = null;
                while ((secondFeature = featureCursor.NextFeature()) != null)
                {
                    // A pair is taken only if the partner belongs to the same group and has not
                    // yet been reported in either order.
                    if (array.Contains(secondFeature.OID) && !mIdDic.ContainsKey(feature.OID + "_" + secondFeature.OID) && !mIdDic.ContainsKey(secondFeature.OID + "_" + feature.OID))
                    {
                        ITopologicalOperator topologicalOperator1 = feature.ShapeCopy as ITopologicalOperator;
                        // The one-dimensional intersection is the shared boundary line. Polygons
                        // that meet only at a single point give an empty result and are not
                        // reported.
                        IGeometry pGeo = topologicalOperator1.Intersect(secondFeature.Shape, esriGeometryDimension.esriGeometry1Dimension);
                        if (pGeo != null && pGeo.IsEmpty)
                        {
                            ComReleaser.ReleaseCOMObject(pGeo);
                            continue;
                        }

                        string recordMsg = "图层[" + featureClass.GetName() + "]" + "OID为" + feature.OID + ";" + secondFeature.OID + "的相邻要素其属性值一致,不合理。";
                        // The record's geometry is a copy of the searching feature's shape, not
                        // the partner's shape.
                        var checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.FeatureAttributeError, recordMsg, 1, feature.ShapeCopy);
                        RecordCollection.Add(checkRecord);
                        // Both key orders are stored, so a later search that starts from the
                        // partner skips this pair.
                        mIdDic.Add(secondFeature.OID + "_" + feature.OID, "");
                        mIdDic.Add(feature.OID + "_" + secondFeature.OID, "");
                    }
                    ComReleaser.ReleaseCOMObject(secondFeature);
                }
                if (queryFilter != null)
                {
                    ComReleaser.ReleaseCOMObject(queryFilter);
                }
                if (featureCursor != null)
                {
                    ComReleaser.ReleaseCOMObject(featureCursor);
                }
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, "查询失败：" + ex.Message + ",原因：" + ex.StackTrace, processs);
                // Rethrown after logging so that the catch in FieldValueCheck ends the whole layer
                // and turns it into a warning record.
                throw;

            }
        }
        /// <summary>
        /// 将文件或MB的字段字符串转换成List列表[主要此列表的字段有效性需要uid进行确认]
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="fieldNames">分类符，默认采用逗号分隔不同属性字段</param>
        /// <param name="ignoreFieldNames">忽略的字段数组</param>
        /// <returns></returns>
        protected virtual List<string> ConvertFieldNames(IFeatureClass featureClass, String fieldNames, string ignoreFieldNames)
        {
            // Full-width commas become commas, and all spaces are removed. For example, "NAME，
            // CODE" becomes the list NAME, CODE.
            var result = new List<string>();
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
            // With no explicit names, every field is compared except the OID and shape fields, the
            // fixed system names listed below and the ignore list. All of these are matched
            // case-insensitively through ToUpper.
            if (string.IsNullOrEmpty(fieldNames))
            {
                List<string> defaultIgnoreFields = new List<string>()
                {
                    featureClass.OIDFieldName.ToUpper(),
                    featureClass.ShapeFieldName.ToUpper(),
                    "GID",
                    "STIME",
                    "ETIME",
                    "SHAPE_LENGTH",
                    "SHAPE_AREA"
                };
                if (!string.IsNullOrWhiteSpace(ignoreFieldNames))
                {
                    var ignoreLst = ignoreFieldNames.Split(',').ToList().Select(t=>t.ToUpper()).ToList();
                    defaultIgnoreFields.AddRange(ignoreLst);
                }

                for (var i = 0; i < featureClass.Fields.FieldCount; i++)
                {
                    string fieldName = featureClass.Fields.Field[i].Name;
                    if (!defaultIgnoreFields.Contains(fieldName.ToUpper()))
                    {
                        result.Add(fieldName);
                    }
                }
            }
            else
            {
                // Explicit names are returned exactly as split from the string, and the ignore
                // list is not applied to them.
                result = fieldNames.Split(',').ToList();
            }
            return result;
        }
        /// <summary>
        /// 比较非系统字段属性值
        /// </summary>
        /// <param name="firstFeature">待检查的要素</param>
        /// <param name="secondFeature">待检查的要素相邻需要比较的要素</param>
        /// <param name="fieldNames">属性字段名称</param>
        protected virtual bool CompareFeatureFieldValue(IFeature firstFeature, IFeature secondFeature, string fieldNames)
        {
            // Compares the two features' values as text, field by field, and returns false at the
            // first difference. The index found in the first feature is also used for the second,
            // so both features must have the same field layout.
            string[] fieldArray = fieldNames.Split(',');
            for (int k = 0; k < fieldArray.Length; k++)
            {
                string fieldName = fieldArray[k];
                int fieldIndex = firstFeature.Fields.FindField(fieldName);
                var fieldValue1 = firstFeature.get_Value(fieldIndex).ToString();
                var fieldValue2 = secondFeature.get_Value(fieldIndex).ToString();
                if (fieldValue1 != fieldValue2)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 依据多边形之间的相交关系，判断面部件的错位
        /// </summary>
        /// <param name="firstFeature">第一个要素</param>
        /// <param name="secondFeature">另外一个要素</param>
        protected IGeometry GetPolygonOverlapByTopologicalOperator(IFeature firstFeature, IFeature secondFeature)
        {
            try
            {
                // Returns the shared boundary line of the two shapes. If the operation fails, the
                // error is logged and null is returned.
                ITopologicalOperator2 topologicalOperator = firstFeature.Shape as ITopologicalOperator2;
                IGeometry geometry = topologicalOperator.Intersect(secondFeature.Shape, esriGeometryDimension.esriGeometry1Dimension);
                if (topologicalOperator != null) ComReleaser.ReleaseCOMObject(topologicalOperator);
                return geometry;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Failed, enumMessageType.Error, $"ID为{firstFeature.OID};{secondFeature.OID}的要素相交运算失败，" + ex.Message, 100);
            }
            return null;
        }


        protected virtual List<IFeature> GetTaskFeature(IWorkspace workspace, GeoObjectValue filterObjectValue)
        {
            // Collects every feature from each filter dataset that matches the dataset's where
            // clause. If any step throws, the partial list is dropped and null is returned, which
            // the caller treats as a failed rule.
            List<IFeature> result = new List<IFeature>();
            try
            {
                //遍历过滤对象，读取符合条件的要素
                foreach (GeoObjectValue.DatasetObjectValue datasetObject in filterObjectValue.DatasetObjects)
                {
                    IFeatureClass originalFeatureClass = workspace.OpenFeatureClass(datasetObject.Name);
                    IQueryFilter pQueryFilter = new QueryFilterClass();
                    pQueryFilter.WhereClause = datasetObject.Wherecause;

                    IFeatureCursor originalCursor = originalFeatureClass.Search(pQueryFilter, false);
                    IFeature feature = originalCursor.NextFeature();
                    while (feature != null)
                    {
                        result.Add(feature);
                        feature = originalCursor.NextFeature();
                    }
                    ComReleaser.ReleaseCOMObject(originalCursor);

                }
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, "图廓线读取失败，原因:" + ex.Message, 5);
                return null;
            }
            return result;
        }




        private static Func<Dictionary<string, object>, dynamic> CreateGroupByKeyLambda(List<string> groupFields)
        {
            return dict =>
            {
                // 动态生成方法参数个数的元组
                var keyValues = groupFields.Select(fieldName => dict[fieldName]).ToArray();
                var groupByKey = Tuple.Create(keyValues);
                return groupByKey;
            };
        }

        private void GetFeaClassFieldValue(IFeatureClass featureClass)
        {
            List<Dictionary<string, object>> attributes = new List<Dictionary<string, object>>();

            IFields fields = featureClass.Fields;


            IFeatureCursor featureCursor = featureClass.Search(null, true);
            IFeature feature = null;
            while ((feature = featureCursor.NextFeature()) != null)
            {
                Dictionary<string, object> attribute = new Dictionary<string, object>();
                for (var i = 0; i < fields.FieldCount; i++)
                {
                    if (fields.get_Field(i).Type == esriFieldType.esriFieldTypeGeometry)
                    {
                        continue;
                    }
                    attribute.Add(fields.get_Field(i).Name, feature.get_Value(i));
                }
            }
        }
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            // The result comes only from ParseRuleParameter, and error_msg receives its message.
            if (ParseRuleParameter(checkRule, out error_msg))//判断属性是否都已赋值成功
            {
                return true;
            }
            return false;
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // Records are cleared at the start, and again after each rule is written, so records
            // never carry over between rules.
            RecordCollection.Clear();
            foreach (ICheckRule checkRule in ruleCollection)
            {
                bool checkFlag = true;
                string msg;
                // A rule whose parameters cannot be parsed is logged and skipped, and no check
                // record is written for it.
                if (!ParseRuleParameter(checkRule, out msg))
                {
                    Log(CurrentCheckDataSource, checkRule, enumOperatorState.Warning, enumMessageType.Error, msg, 100);
                    continue;
                }
                // Both values must be set before the check runs, because Log and
                // CheckRecord.Create read them inside it.
                CurrentCheckRule = checkRule;
                CurrentCheckDataSource = checkDataSource;
                checkFlag = ClosedAreaAttributeCheckFunc();
                if (checkFlag)
                {
                    // A rule with no findings still writes one record of type Type, so every
                    // successful rule leaves a trace in the output.
                    if (RecordCollection.RecordCount == 0)
                    {
                        string typeMsg = "相邻面属性检查未发现错误";
                        var typeCheckRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Type, enumFaultType.NONE, typeMsg, 0);
                        RecordCollection.Add(typeCheckRecord);
                    }
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Info, "相邻面属性检查结束", 100);
                }
                else
                {
                    // A failed rule writes a single error record that refers the reader to the log
                    // for details.
                    string errMsg = "相邻面属性检查异常结束，请参考日志获取异常信息";
                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.FeatureAttributeError, errMsg, 1);
                    RecordCollection.Add(checkRecord);
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Failed, enumMessageType.Error, "相邻面属性检查异常结束", 100);
                }

            }

        }



    }

}
