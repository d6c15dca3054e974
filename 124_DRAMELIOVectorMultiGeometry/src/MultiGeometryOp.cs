/*
 * Checks the feature classes of one data source for multipart line and polygon features, and also
 * records empty geometries and polygons that cannot be analysed. Execute parses each rule.
 * CheckFunc then optionally builds a boundary polygon, opens the workspace, gathers its feature
 * classes through getdatasets, and runs one of the two CheckMultiGeometry overloads for each
 * layer. The boundary overload limits the query to features that intersect the boundary, and can
 * skip features whose boundaries meet it by using ids from GetBoundaryIntersectFeatureIds.
 * Findings accumulate in the shared RecordCollection, which Execute writes and clears once per
 * rule, while CurrentProgress carries progress across layers.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.BoundaryApplyCheckOperator;
using static DRAMELIO.Check.GeoObjectValue;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace DRAMELIO.Vector.MultiGeometry
{
    /// <summary>
    /// Holds feature classes keyed by dataset name; getdatasets fills it, and CheckFunc iterates it
    /// when the check object names no layers.
    /// </summary>
    public class FCDataSetCo
    {
        public Dictionary<string, IFeatureClass> DataSets
        {
            get { return _DataSets; }
            set { _DataSets = value; }
        }
        /// <summary>
        /// Initialised to an empty dictionary, so DataSets is not null unless a caller assigns null
        /// through the setter.
        /// </summary>
        private Dictionary<string, IFeatureClass> _DataSets = new Dictionary<string, IFeatureClass>();
    }
    ///<summary>复合要素</summary>
    [Operator("张三", "复合要素", "46B82338-DF14-4656-BE0E-A5AC4C16EF31", "F01", "/", Category = "几何错漏", Remark = ":检查数据中是否含有复合要素")]
    [Version("张三", "20210226", "检查数据中是否含有复合要素")]
    [Version("张三", "20210420", "修改问题：部分内外环粘连问题无法报错")]
    [Version("张三", "20210429", "修改问题：检查对象为空异常报错")]
    [Version("张三", "20210608", "修改问题：检查内外环粘连异常结束")]
    [Version("张三", "20210611", "修改问题：内外环粘错误定位由点改为内环边界线")]
    [Version("张三", "20210810", "修改问题：增加内环异常报错")]
    [Version("张三", "20210812", "修改问题：每检查5000个要素，输出日志并内存回收，提高效率")]
    [Version("李四", "20230725", "增加边界过滤")]
    [Version("李四", "20230809", "分离内外环粘连检查")]
    [Version("王五", "20231016", "边界相接要素过滤添加")]
    [Version("王五", "20240430", "边界相接过滤异常修复")]
    [Version("李四", "20240430", "增加空几何要素信息输出")]
    public class MultiGeometryOp : BoundaryApplyCheckOperator
    {
        #region Properties

        /// <summary>
        /// Its DatasetObjects supply the layer names and per-layer where clauses that CheckFunc
        /// uses; an empty DatasetNames array switches CheckFunc to checking every collected feature
        /// class.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "需要进行检查的数据集（只能为线或面），当设置有检查对象时，以有检查对象为准", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.FeatureDataset | enumDatasetType.FeatureClass)]
        public GeoObjectValue CheckObject { get; set; }

        ///<summary>是否使用边界</summary>
        [Parameter("是否使用边界", typeof(bool), "常规设置", "是否使用边界检查\r\n如果使用边界，只检查边界内的要素（包括与边界相交的要素）；\r\n不使用边界，直接进行检查", enumParameterType.Boolean, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue(false)]
        public override bool IsUseBoundary { get; set; }

        /// <summary>
        /// 是否将和边界线相交的几何过滤
        /// </summary>
        [Parameter("检查与边界相接要素", typeof(bool), "常规设置", "是否检查与边界相接的要素", enumParameterType.Boolean, DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(true)]
        [ParameterEnable(false, "IsUseBoundary", true)]
        public bool CheckBoundaryTouchFeature{
            get; set;
        }

        protected float _currentProgress;
        /// <summary>
        /// The setter clamps each assignment into 0..90, so per-feature increments cannot push the
        /// logged progress past 90. For example, assigning 95.5 stores 90 and assigning -3 stores
        /// 0. For a NaN value none of the branches matches and the stored value is left unchanged.
        /// </summary>
        protected float CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
            set
            {
                if (value < 0)
                {
                    _currentProgress = 0;
                }
                if (value > 90.0)
                {
                    _currentProgress = 90;
                }
                if (value >= 0 && value <= 90)
                {
                    _currentProgress = value;
                }
            }
        }
        #endregion
        #region main

        /// <summary>
        /// Returns false only when opening or enumerating the workspace throws; a missing layer or
        /// a boundary failure is recorded and the check carries on. Layer checks share the progress
        /// band starting at 10, and each layer's share is 85 divided by the number of layers.
        /// </summary>
        protected virtual bool CheckFunc()
        {
            IPolygon pPolygon = null;
            Log(enumOperatorState.Created, enumMessageType.Info, $"开始解析边界数据...", progress: 5);
            if (IsUseBoundary)
            {
                try
                {
                    //获取边界对象
                    pPolygon = GetUnionBoundaryPolygon();
                    Log(enumOperatorState.Created, enumMessageType.Info, $"获取边界对象成功。", progress: 5);
                }
                catch (Exception e)
                {
                    //获取边界对象失败
                    string strMessage = $"获取边界对象失败，无法过滤结果，原因：{e.Message}。";
                    Log(enumOperatorState.Errored, enumMessageType.Error, strMessage, progress: 6);
                    CheckRecord outCheckRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.NoFault, strMessage, 0, null);
                    RecordCollection.Add(outCheckRecord);

                    // Falls back to an unbounded check for the rest of this run, so the plain
                    // CheckMultiGeometry overload is used and no boundary filtering happens; the
                    // error record above tells the user the results are unfiltered.
                    IsUseBoundary = false;
                }
            }
            IWorkspace pWk = null;
            IEnumDataset pEnumDataset = null;
            FCDataSetCo FCDsCo = new FCDataSetCo();
            try
            {
                //打开工作空间
                IWorkspaceFactory pWkFactory;
                // The factory type is chosen from the data source path, and the same path is then
                // opened as the workspace.
                pWkFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                pWk = pWkFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);
                //遍历
                pEnumDataset = pWk.get_Datasets(esriDatasetType.esriDTAny);
                getdatasets(ref FCDsCo, pEnumDataset);
                // The factory is unlocked and released right after enumeration. pWk stays open
                // because named layers are later opened from it with OpenFeatureClass, and it is
                // released only at the end.
                WorkspaceFactoryExt.UnLock(pWkFactory);

                if (pWkFactory != null) ComReleaser.ReleaseCOMObject(pWkFactory);
            }
            catch (Exception e)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Errored, enumMessageType.Error, e.Message, progress: 80);
                return false;
            }
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Created, enumMessageType.Info, $"数据读取完成，开始检查数据中是否存在复合要素的错误...", progress: 10);
            //存储进度条
            float startProgress = 10;
            float totalProgress = 85;
            // Progress starts at 11, just above the 10 logged when the data was read.
            CurrentProgress = startProgress + 1;
            // DatasetCount counts every collected feature class, and checkedCount counts the names
            // in the check object. Each is the divisor for its own branch below, and neither
            // divides when it is zero, because the matching loop then has no iterations.
            float DatasetCount = FCDsCo.DataSets.Keys.Count;
            int checkedCount = CheckObject.DatasetNames.Length;

            // Only layers named in the check object are checked. With none named, every feature
            // class collected from the workspace is checked.
            if (CheckObject.DatasetNames.Length != 0)
            {
                //单独检查datasets数据集中的某些要素
                foreach (DatasetObjectValue lyname in CheckObject.DatasetObjects)
                {
                    // startProgress is advanced before each layer, so with two named layers it
                    // becomes 52.5 and then 95. The advanced value is what CheckMultiGeometry
                    // receives as its progress budget.
                    startProgress += (totalProgress + 0) / checkedCount;
                    IFeatureClass pFC = null;
                    try
                    {
                        // OpenFeatureClass throws when the layer is absent; the catch turns that
                        // into an error record plus a warning log and moves on to the next layer.
                        pFC = pWk.OpenFeatureClass(lyname.Name);
                    }
                    catch
                    {
                        var message = $"数据[{CurrentCheckDataSource.Name}]中不存在图层[{lyname.Name}]。";
                        CheckRecord outCheckRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.NoFault, message, 0, null);
                        RecordCollection.Add(outCheckRecord);
                        Log(enumOperatorState.Created, enumMessageType.Warn, message, progress: (int)startProgress);
                        continue;
                    }
                    // The layer's own where clause narrows the rows that are checked. In the
                    // all-layers branch below, null is passed instead, so no attribute filter
                    // applies there.
                    string qfStr = lyname.Wherecause;
                    if (IsUseBoundary)
                    {
                        CheckMultiGeometry(pFC, startProgress, pPolygon, qfStr);
                    }
                    else
                    {
                        CheckMultiGeometry(pFC, startProgress, qfStr);
                    }
                }
            }
            else
            {
                foreach (var item in FCDsCo.DataSets)
                {
                    // Same stepping as the named branch, but divided by the number of collected
                    // feature classes; with four classes, each step adds 21.25.
                    startProgress += (totalProgress + 0) / DatasetCount;
                    if (IsUseBoundary)
                    {
                        CheckMultiGeometry(item.Value, startProgress, pPolygon, null);
                    }
                    else
                    {
                        CheckMultiGeometry(item.Value, startProgress, null);
                    }
                }
            }

            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Created, enumMessageType.Info, $"检查结束，开始写入数据库...", progress: 95);
            // The workspace and dataset enumeration are released only after every layer has been
            // checked, since the named-layer loop opens classes from pWk.
            if (pWk != null) ComReleaser.ReleaseCOMObject(pWk);
            if (pEnumDataset != null) ComReleaser.ReleaseCOMObject(pEnumDataset);
            if (FCDsCo != null) ComReleaser.ReleaseCOMObject(FCDsCo);
            return true;
        }

        /// <summary>
        /// Rebuilds pfcco from scratch. Top-level feature classes are added directly, and feature
        /// datasets are descended one level to add the feature classes they contain. Other dataset
        /// types, such as tables, are skipped. Keys are the names reported by IDataset.Name.
        /// </summary>
        public static void getdatasets(ref FCDataSetCo pfcco, IEnumDataset pEnumDataset)
        {
            pfcco.DataSets.Clear();
            // Reset makes the walk start from the first dataset, even if the enumerator was
            // advanced before.
            pEnumDataset.Reset();
            IDataset pDataset = pEnumDataset.Next();

            while (pDataset != null)
            {
                if (pDataset.Type == esriDatasetType.esriDTFeatureDataset)
                {
                    IFeatureDataset pFDataset = pDataset as IFeatureDataset;
                    IEnumDataset pEnum2 = pFDataset.Subsets;
                    pEnum2.Reset();
                    IDataset pDataset2 = pEnum2.Next();
                    while (pDataset2 != null)
                    {
                        if (pDataset2.Type == esriDatasetType.esriDTFeatureClass)
                        {
                            // Dictionary.Add throws ArgumentException if two collected classes
                            // report the same name; CheckFunc's catch then logs the message and
                            // returns false.
                            pfcco.DataSets.Add(pDataset2.Name, pDataset2 as IFeatureClass);
                        }
                        pDataset2 = pEnum2.Next();
                    }
                }
                else if (pDataset.Type == esriDatasetType.esriDTFeatureClass)
                {
                    pfcco.DataSets.Add(pDataset.Name, pDataset as IFeatureClass);
                }

                pDataset = pEnumDataset.Next();
            }
        }
        /// <summary>
        /// Unbounded check of one layer that reads only the OID and shape fields and reports each
        /// empty geometry as an error. A polyline with more than one path, or a simple polygon with
        /// more than one exterior ring, is flagged as a multipart warning. Other shape types and
        /// non-simple polygon feature types get no collection and are never flagged. totalProgress
        /// is spread evenly across the layer's features.
        /// </summary>
        private void CheckMultiGeometry(IFeatureClass pfc, float totalProgress, string pWc = null)
        {
            IQueryFilter filter = new QueryFilter();
            // A null where clause selects every row, which is what the all-layers branch relies
            // on.
            filter.WhereClause = pWc;
            filter.AddField(pfc.OIDFieldName);
            filter.AddField(pfc.ShapeFieldName);

            int CheckedCount = 0;
            // The count uses the same filter as the iteration, so the per-feature increments below
            // add up to totalProgress across the layer. With 0 features the loop body never runs,
            // so nothing is divided by zero.
            int pFeatureCount = pfc.FeatureCount(filter);
            Log(enumOperatorState.Created, enumMessageType.Info, $"层{((IDataset)pfc).Name}检查要素个数: {pFeatureCount}", (int)CurrentProgress);
            foreach (var pFeature in pfc.QueryFeature(filter, true))
            {
                CheckedCount++;
                // For example, with totalProgress 52.5 and 1050 features, each feature adds 0.05;
                // the CurrentProgress setter still caps the running total at 90.
                CurrentProgress += (float)(totalProgress + 0) / pFeatureCount;

                // Every 2000 features, a full collection plus a finalizer pass runs, which lets
                // finalizable wrappers from earlier features be reclaimed during long layers
                // rather than only at the end.
                if (CheckedCount % 2000 == 0)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                ///必须判断是否为空，只有空几何的产品无法被编辑，空几何与错误几何
                if (pFeature.Shape == null || pFeature.Shape.IsEmpty)
                {
                    // Empty geometries are reported as errors and skip the multipart test, since
                    // there is no shape to split into parts.
                    var message = $"图层{((IDataset)pfc).Name}要素{pFeature.OID}为空几何要素。";
                    CheckRecord outCheckRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.NoFault, message, 1, pFeature.ShapeCopy);
                    RecordCollection.Add(outCheckRecord);
                    continue;
                }
                IGeometryCollection pGeoCollection = null;
                // A polyline's geometry collection is its paths, so GeometryCount is the number of
                // paths. For polygons the exterior ring bag is used instead, so that holes do not
                // count as parts.
                if (pfc.ShapeType == esriGeometryType.esriGeometryPolyline)
                {
                    pGeoCollection = pFeature.Shape as IGeometryCollection;
                }
                else if (pfc.ShapeType == esriGeometryType.esriGeometryPolygon && pfc.FeatureType == esriFeatureType.esriFTSimple)
                {
                    // If reading the exterior rings throws, a warning record holds the exception
                    // text, pGeoCollection stays null, and the feature is not tested further.
                    try { pGeoCollection = (pFeature.Shape as IPolygon4).ExteriorRingBag as IGeometryCollection; }
                    catch (Exception e)
                    {
                        //内环异常报错
                        var message = $"层{((IDataset)pfc).Name}要素{pFeature.OID}无法进行分析，异常信息 ：{e.Message}";
                        CheckRecord outCheckRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warn, enumFaultType.NoFault, message, 1, pFeature.ShapeCopy);
                        RecordCollection.Add(outCheckRecord);
                    }
                }
                if (pGeoCollection != null)
                {
                    // One part is normal. Two or more, such as a polygon with two separate outer
                    // rings, is reported as a composite feature, with a copy of the feature's
                    // shape as the location.
                    if (pGeoCollection.GeometryCount > 1)
                    {
                        var message = $"层{((IDataset)pfc).Name}要素{pFeature.OID}为复合要素";
                        CheckRecord outCheckRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warn, enumFaultType.NoFault, message, 1, pFeature.ShapeCopy);
                        RecordCollection.Add(outCheckRecord);
                    }
                }
                if (pGeoCollection != null) ComReleaser.ReleaseCOMObject(pGeoCollection);
                if (pFeature != null) ComReleaser.ReleaseCOMObject(pFeature);
            }
            // A final collection after the layer reclaims whatever the last partial batch of up to
            // 2000 features left behind.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        /// <summary>
        /// Bounded check of one layer, with the same per-feature tests as the unbounded overload,
        /// but rows are limited to those intersecting boundaryPolygon. When
        /// CheckBoundaryTouchFeature is false, features whose boundary meets the boundary polygon's
        /// boundary are skipped after the empty-geometry test. Ring-bag failures are recorded here
        /// as errors rather than warnings. The ComReleaser frees the filter and cursor when the
        /// method leaves.
        /// </summary>
        private void CheckMultiGeometry(IFeatureClass pfc, float totalProgress, IPolygon boundaryPolygon = null, string pWc = null)
        {
            using (var manger = new ComReleaser())
            {
                // When touching features are to be checked, the list stays empty and no extra
                // spatial query runs. Otherwise the ids of boundary-touching features are fetched
                // once per layer, before iteration.
                List<string> boundaryFeatureIds = CheckBoundaryTouchFeature ? new List<string>() : GetBoundaryIntersectFeatureIds(boundaryPolygon, pfc);
                SpatialFilter filter = new SpatialFilter();
                manger.ManageLifetime(filter);

                filter.WhereClause = pWc;
                filter.Geometry = boundaryPolygon;
                // Intersects is evaluated with the boundary as the query geometry, so features
                // inside or crossing the boundary polygon are returned.
                filter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                filter.AddField(pfc.OIDFieldName);
                filter.AddField(pfc.ShapeFieldName);

                int CheckedCount = 0;
                int pFeatureCount = pfc.FeatureCount(filter);
                // A layer with no features inside the boundary is logged at error level, but
                // checking still proceeds with an empty cursor.
                if (pFeatureCount == 0)
                {
                    Log(enumOperatorState.Created, enumMessageType.Error, $"图层{((IDataset)pfc).Name}检查要素个数: {pFeatureCount}。", (int)CurrentProgress);
                }
                else
                {
                    Log(enumOperatorState.Created, enumMessageType.Info, $"图层{((IDataset)pfc).Name}检查要素个数: {pFeatureCount}。", (int)CurrentProgress);
                }
                // A recycling cursor is used, so each feature object is reused by the next
                // NextFeature call and is only inspected inside the loop.
                IFeatureCursor cursor = pfc.Search(filter, true);
                manger.ManageLifetime(cursor);
                IFeature pFeature;
                while ((pFeature = cursor.NextFeature()) != null)
                {
                    CheckedCount++;
                    CurrentProgress += (float)(totalProgress + 0) / pFeatureCount;
                    if (CheckedCount % 2000 == 0)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                    ///必须判断是否为空，只有空几何的产品无法被编辑，空几何与错误几何
                    if (pFeature.Shape == null || pFeature.Shape.IsEmpty)
                    {
                        var message = $"图层{((IDataset)pfc).Name}要素{pFeature.OID}为空几何要素。";
                        CheckRecord outCheckRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.NoFault, message, 1, pFeature.ShapeCopy);
                        RecordCollection.Add(outCheckRecord);
                        continue;
                    }
                    // The skip comes after the empty-geometry test, so an empty feature on the
                    // boundary is still reported. OIDs are compared as strings, matching how
                    // GetBoundaryIntersectFeatureIds stores them, and each lookup is a linear scan
                    // of the list.
                    if (!CheckBoundaryTouchFeature && boundaryFeatureIds.Contains($"{pFeature.OID}"))
                    {
                        continue;
                    }
                    IGeometryCollection pGeoCollection = null;
                    if (pfc.ShapeType == esriGeometryType.esriGeometryPolyline)
                    {
                        pGeoCollection = pFeature.Shape as IGeometryCollection;
                    }
                    else if (pfc.ShapeType == esriGeometryType.esriGeometryPolygon && pfc.FeatureType == esriFeatureType.esriFTSimple)
                    {
                        try { pGeoCollection = (pFeature.Shape as IPolygon4).ExteriorRingBag as IGeometryCollection; }
                        catch (Exception e)
                        {
                            //内环异常报错
                            var message = $"图层{((IDataset)pfc).Name}要素{pFeature.OID}无法进行分析，异常信息 ：{e.Message}。";
                            // The same failure is recorded here at error level, where the
                            // unbounded overload uses a warning.
                            CheckRecord outCheckRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.NoFault, message, 1, pFeature.ShapeCopy);
                            RecordCollection.Add(outCheckRecord);
                        }
                    }
                    if (pGeoCollection != null)
                    {
                        if (pGeoCollection.GeometryCount > 1)
                        {
                            var message = $"图层{((IDataset)pfc).Name}要素{pFeature.OID}为复合要素。";
                            CheckRecord outCheckRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warn, enumFaultType.NoFault, message, 1, pFeature.ShapeCopy);
                            RecordCollection.Add(outCheckRecord);
                        }
                    }
                    if (pGeoCollection != null) ComReleaser.ReleaseCOMObject(pGeoCollection);
                    if (pFeature != null) ComReleaser.ReleaseCOMObject(pFeature);
                }
                // Empties the id list before the ComReleaser disposes the filter and cursor at the
                // end of the using block.
                boundaryFeatureIds.Clear();
            }
        }

        /// <summary>
        /// Returns, as strings, the OIDs of features in featureClass whose relation to geometry
        /// matches the DE-9IM pattern below, or an empty list if none match.
        /// </summary>
        private List<string> GetBoundaryIntersectFeatureIds(IGeometry geometry, IFeatureClass featureClass)
        {
            List<string> ids = new List<string>();
            using (ComReleaser comReleaser = new ComReleaser())
            {
                SpatialFilter filter = new SpatialFilter();
                comReleaser.ManageLifetime(filter);
                filter.Geometry = geometry;
                filter.SpatialRel = esriSpatialRelEnum.esriSpatialRelRelation;
                // In this DE-9IM pattern only the fifth cell, boundary against boundary, must be
                // true, and all other cells are unconstrained. A feature therefore qualifies when
                // its boundary shares at least one point with the boundary polygon's boundary, for
                // example a parcel whose edge runs along the outer boundary line.
                filter.SpatialRelDescription = "****T****";
                IFeatureCursor cursor = featureClass.Search(filter, true);
                comReleaser.ManageLifetime(cursor);
                IFeature pFeature = null;
                while ((pFeature = cursor.NextFeature()) != null)
                {
                    // Each feature is registered with the releaser so its COM reference is freed
                    // when the using block ends; its OID is read right away, while the recycled
                    // feature is current.
                    comReleaser.ManageLifetime(pFeature);
                    ids.Add($"{pFeature.OID}");
                }
            }
            return ids;
        }

        #endregion

        #region InitFunc

        /// <summary>
        /// Validates CheckObject against the data source path through PriorCheckUtil. Whatever
        /// records that produces are added to RecordCollection whether or not validation passes,
        /// and its verdict is returned.
        /// </summary>
        protected virtual bool CheckDataValidity()
        {
            CheckRecordCollection checkrecords = new CheckRecordCollection();
            bool isValid;
            GeoObjectValue checkedObject;
            // The final false argument and the out checkedObject are passed through as they are;
            // only isValid and the collected records are used afterwards.
            isValid = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject, CurrentCheckDataSource, CurrentCheckRule, ref checkrecords, out checkedObject, false);
            RecordCollection.Add(checkrecords);
            if (isValid)
            {
                return true;
            }
            return false;
        }

        #endregion
        #region implement ICheckOperator interface

        /// <summary>
        /// Rule validity here means only that the base class can parse the rule's parameters;
        /// error_msg carries the parse failure text.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            //解析参数
            if (!base.ParseRuleParameter(checkRule, out error_msg))
            {
                return false;
            }
            
            return true;

        }

        /// <summary>
        /// Runs each rule against one data source. For each rule, parameters are parsed, the
        /// current rule and data source are set, and CheckFunc runs. The records it left in
        /// RecordCollection are then written and cleared, so records do not carry over from one
        /// rule to the next. A rule that parses but throws is still written out as one error
        /// record.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            RecordCollection.Clear();
            foreach (ICheckRule rule in ruleCollection)
            {
                try
                {
                    bool Ret = true;
                    //解析规则参数
                    string errorMsg;
                    // A parse failure is logged and the rule is skipped without writing any
                    // record.
                    if (base.ParseRuleParameter(rule, out errorMsg))
                    {
                        CurrentCheckRule = rule;
                        CurrentCheckDataSource = checkDataSource;
                        // Cleared again after the current rule is set, so CheckFunc starts from an
                        // empty collection.
                        RecordCollection.Clear();

                        //执行统一调用的检查函数
                        Ret = CheckFunc();
                    }
                    else
                    {
                        Log(CurrentCheckDataSource, rule, enumOperatorState.Errored, enumMessageType.Error, errorMsg, progress: 100);
                        continue;
                    }
                    if (Ret == true)
                    {
                        // A successful run with nothing found still writes one normal record, so
                        // every checked rule leaves at least one entry.
                        if (RecordCollection.RecordCount == 0)
                        {
                            string msg = "没有错误";
                            var checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.NoFault, msg, 0, null);
                            RecordCollection.Add(checkRecord);
                        }
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Closed, enumMessageType.Info, "复合要素检查结束", progress: 100);
                    }
                    else
                    {
                        // When CheckFunc returned false without adding records, a single
                        // normal-type record pointing to the log is written instead.
                        if (RecordCollection.RecordCount == 0)
                        {
                            string msg = "检查异常结束，请参考日志获取异常信息";
                            var checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Normal, enumFaultType.NoFault, msg, 1, null);
                            RecordCollection.Add(checkRecord);
                        }
                        CheckRecordWriter.Write(RecordCollection);
                        RecordCollection.Clear();
                    }
                }
                catch (Exception e)
                {
                    // The stack trace goes only to the log; the written record keeps just the rule
                    // name and the exception message.
                    var vlog = "规则[" + rule.Name + "]执行异常:" + e.Message + ", 位置:" + e.StackTrace;
                    string msg = "规则[" + rule.Name + "]执行异常:" + e.Message;
                    var checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.NoFault, msg, 0, null);
                    RecordCollection.Add(checkRecord);
                    Log(enumOperatorState.Created, enumMessageType.Warn, vlog, progress: 100);
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Closed, enumMessageType.Info, "复合要素检查结束", progress: 100);
                }
            }
        }

        #endregion

    }
}
