/*
 * Checks, for each rule, the places where lines of a check layer meet lines of a related layer,
 * and reports a meeting point when the ancillary-facility layers near it break the configured
 * constraint. Execute parses each rule and calls LineLineIntersectCheckFunc, which validates the
 * inputs, opens the facility classes with filtered spatial indexes, then runs up to two detectors.
 * Endpoint matching finds SSJ points, and an ArcGIS topology run over copies exported to a
 * temporary personal geodatabase yields KJ and DSJ points. Both detectors hand each point to
 * IsErrorWithFsssConstraintUseIndex. The methods share state through fields: SetObjectPath must
 * fill the path fields first, ProcessCkAndReObject must set TargetGeoObject before
 * FilterTopologyErrors reads it, and every step advances the clamped CurrentProgress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.PointMatch;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Check.Topology;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using DRAMELIO.Vector.LineLineIntersect.Enum;

namespace DRAMELIO.Vector.LineLineIntersect
{
    /// <summary>
    /// Metadata that registers the operator with the check framework and places it among
    /// topology-relation checks.
    /// </summary>
    [Operator("王明", "线线相交检查", "9136f1e7-985f-40a7-bdd9-8a932892d057", "F01", "/", Remark = "检查线线相交时交点附近有无附属设施", Category = "拓扑关系")]
    [Version("王明", "20210412", "新增检查线线相交时交点附近有无附属设施")]
    [Version("王明", "20211103", "修正检查对象与相关对象存在重复要素时，导入重复点进行点匹配造成的BUG")]

    public class LineLineIntersectOp : CheckOperator
    {
        /// <summary>
        /// ProcessCkAndReObject uses these three names for the temporary dataset and classes. The
        /// topology rule description and TargetGeoObject refer to the same names, so all of them
        /// must stay consistent.
        /// </summary>
        protected readonly string TargetDataSetName = "LineLineInterDS";
        protected readonly string TargetCheckFeatureClassName = "CheckFC";
        protected readonly string TargetRelateFeatureClassName = "RelateFC";


        /// <summary>
        ///     当前进度
        /// </summary>
        protected float _currentProgress;

        /// <summary>
        ///     更新了用户输入的过滤条件的附属设施对象
        /// </summary>
        protected GeoObjectValue UpdatedFSSSObject;
        /// <summary>
        /// Workspace path of the check object, filled by SetObjectPath before any read.
        /// </summary>
        protected string CheckObjectPath;

        /// <summary>
        ///     相关对象工作空间地址
        /// </summary>
        protected string RelateObjectPath;

        /// <summary>
        ///     附属设施对象工作空间地址
        /// </summary>
        protected string FSSSObjectPath;

        /// <summary>
        /// Describes the two exported classes under their fixed names. ProcessCkAndReObject builds
        /// it, the topology tool receives it, and FilterTopologyErrors uses it to reopen the
        /// classes.
        /// </summary>
        protected DRAMELIO.Check.GeoObjectValue TargetGeoObject;
        /// <summary>
        ///     输入检查要素与相关要素要素工作空间地址
        /// </summary>
        protected string TargetWorkSpacePath;

        /// <summary>
        ///     当前进度属性
        /// </summary>
        protected float CurrentProgress
        {
            // Progress is written as a float but logged as an int, so fractional per-item
            // increments accumulate here before they show up in the log.
            get => _currentProgress;
            set
            {
                // Clamps the value to 0..100, for example 105 becomes 100 and -3 becomes 0; the
                // three tests exclude one another for ordinary numbers.
                if (value < 0) _currentProgress = 0;
                if (value > 100) _currentProgress = 100;
                if (value >= 0 && value <= 100) _currentProgress = value;
            }
        }

        /// <summary>
        ///     当某一条参数检查从文件地理数据库改为网络地理数据库时，只需该变此部分代码来设置文件地理数据库的地址
        /// </summary>
        protected virtual void SetObjectPath()
        {
            // 检查对象、相关对象、附属设施路径
            CheckObjectPath = CurrentCheckDataSource.FullPath;
            // All three objects read from the current data source; an override can point any of
            // them elsewhere without touching the check logic.
            RelateObjectPath = CurrentCheckDataSource.FullPath;
            FSSSObjectPath = CurrentCheckDataSource.FullPath;
        }

        /// <summary>
        ///     检查对象线线相交处附属设施
        /// </summary>
        /// <returns>检查出的记录集</returns>
        protected virtual CheckRecordCollection LineLineIntersectCheckFunc()
        {
            // Collects this rule's output; every exit path below returns this collection.
            var records = new CheckRecordCollection();

            //起始时传入的检查对象和相关对象的路径是一样的
            SetObjectPath();

            #region 检查参数合理性

            //判断约束条件是否都为空，是记录为没有错误
            if (KJFSSSConstraintType == EnumFSSSConstraintType.IGNORE &&
                DSJFSSSConstraintType == EnumFSSSConstraintType.IGNORE &&
                SSJFSSSConstraintType == EnumFSSSConstraintType.IGNORE)
            {
                // With all three constraints set to IGNORE no point can ever be an error, so a
                // single NO_ERROR record is returned before any data is opened.
                records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.NO_ERROR, enumFaultType.UNKNOWN, "三种相交情况下都不约束有无附属设施，因此没有错误", 0));
                return records;
            }

            //检查对象、相关对象存在性检查
            //附属设施合理性检查，对于附属设施对象的层不存在过滤条件有误、层不存在，给出有错误的记录，但是检查不结束，层中存在0个要素认为附属设施不存在
            try
            {
                // Exactly one dataset is required because later code takes only
                // DatasetObjects.ElementAt(0) from CheckObject and RelateObject.
                if (CheckObject.DatasetObjCount != 1)
                    throw new Exception("检查对象设置的层数不为1，算子检查无法进行");
                // When the helper reports the object unusable, the check stops and returns what
                // the collection holds; it is passed by ref so the helper can add records.
                if (!PriorCheckUtil.CheckGeoObjectValueWithRecords(CheckObjectPath, CheckObject, CurrentCheckDataSource,
                        CurrentCheckRule, ref records, out _, true)) return records;

                // The same single-dataset rule and validation applied to the related object.
                if (RelateObject.DatasetObjCount != 1)
                    throw new Exception("相关对象对象设置的层数不为1，算子检查无法进行");
                if (!PriorCheckUtil.CheckGeoObjectValueWithRecords(RelateObjectPath, RelateObject, CurrentCheckDataSource,
                        CurrentCheckRule, ref records, out _, true)) return records;

                // Unlike the two line objects, facility problems do not end the check. The helper
                // yields UpdatedFSSSObject, and all later facility lookups use it instead of
                // FSSSObject.
                PriorCheckUtil.CheckGeoObjectValue(FSSSObject, FSSSObjectPath, out UpdatedFSSSObject,
                    out var nonExistentLayers, out var wrongFilterLayers, out _, true);
                // Missing layers and bad filters are reported as EXCEPTION records, and the check
                // continues with whatever layers remain.
                if (nonExistentLayers.Length != 0)
                    records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                        enumRecordType.EXCEPTION, enumFaultType.UNKNOWN,
                        $"附属设施对象中层[{string.Join(",", nonExistentLayers)}]不存在", 0));
                if (wrongFilterLayers.Length != 0)
                    records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                        enumRecordType.EXCEPTION, enumFaultType.UNKNOWN,
                        $"附属设施对象中层[{string.Join(",", wrongFilterLayers)}]过滤条件设置有误", 0));

                // IsErrorWithFsssConstraintUseIndex returns true only for HAVE when nothing is
                // found, and for NOT_HAVE only when something is found. With zero facility
                // datasets only a HAVE constraint could fail, so the check ends here with
                // NO_ERROR.
                if (UpdatedFSSSObject.DatasetObjCount == 0
                    && KJFSSSConstraintType != EnumFSSSConstraintType.HAVE
                    && DSJFSSSConstraintType != EnumFSSSConstraintType.HAVE
                    && SSJFSSSConstraintType != EnumFSSSConstraintType.HAVE)
                {
                    records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                        enumRecordType.NO_ERROR, enumFaultType.UNKNOWN,
                        $"附属设施对象所有层中有0个附属设施，且约束条件不要求必须有附属设施，因此没有错误", 0));

                    return records;
                }
            }
            catch (Exception ex)
            {
                // Any validation exception stops the operator; the collection is cleared so no
                // partial records reach the writer.
                StopByException(CurrentCheckDataSource, CurrentCheckRule, $"检查对象合理性失败：{ex.Message}", true);
                records.Clear();
                return records;
            }

            #endregion

            #region 打开附属设施要素类，并对附属设施要素类创建空间索引

            //打开附属设施要素类
            var startProgress = 5;
            // Declared outside the try so the release loops at the end of the method can reach
            // them.
            Dictionary<string, IFeatureClass> fsssFeatureClasses = null;
            Dictionary<string, IIndexQuery2> indexedFsssFeatureClasses = null;

            // The indexes are built once here and shared by both detectors.
            try
            {
                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL, "开始为附属设施要素类创建空间索引", (int)CurrentProgress);
                
                // Classes are keyed by dataset name; CreatFeatureIndex and
                // IsErrorWithFsssConstraintUseIndex look them up with the same names.
                fsssFeatureClasses = FeatureClassUtil.GetFeatureClassDic(FSSSObjectPath,UpdatedFSSSObject.DatasetNames);
                indexedFsssFeatureClasses = CreatFeatureIndex(fsssFeatureClasses, UpdatedFSSSObject);
                // Opening and indexing the facilities accounts for 5 points of progress.
                CurrentProgress += startProgress;
                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL, "为附属设施要素类创建空间索引成功", (int)CurrentProgress);
            }
            catch (Exception e)
            {
                StopByException(CurrentCheckDataSource, CurrentCheckRule, $"打开附属设施或为其创建空间索引失败：{e.Message}", true);
                records.Clear();
                return records;
            }

            #endregion

            #region 开始检查，用两种方法检查附属设施约束

            // Detector output is kept apart from records so that an empty result can be replaced
            // by a single NO_ERROR record.
            var records2 = new CheckRecordCollection();
            try
            {
                #region 双实交时附属设施检查范例

                // SSJ points come from endpoint matching, which runs from the current progress up
                // to 50.
                if (SSJFSSSConstraintType != EnumFSSSConstraintType.IGNORE)
                    records2.Add(CheckFsssConstriantByPointMatch(CurrentProgress, 50, fsssFeatureClasses,
                        indexedFsssFeatureClasses));

                #endregion

                #region 单实交和空交时附属设施检查范例

                // KJ and DSJ points come from one topology run and are told apart later in
                // FilterTopologyErrors. The run is needed if either constraint is active, and it
                // fills progress from 50 to 99.
                if (DSJFSSSConstraintType != EnumFSSSConstraintType.IGNORE ||
                    KJFSSSConstraintType != EnumFSSSConstraintType.IGNORE)
                    records2.Add(CheckFsssConstriantByTopology(50, 99, fsssFeatureClasses, indexedFsssFeatureClasses));

                #endregion
            }
            catch (Exception e)
            {
                // A failure in either detector discards all records, including any from the
                // detector that had already finished.
                StopByException(CurrentCheckDataSource, CurrentCheckRule, $"检查线线相交失败：{e.Message}", true);
                records.Clear();
                return records;
            }

            // No detector produced a record, so one NO_ERROR record stands for the whole rule.
            if (!records2.Any())
                records.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.NO_ERROR, enumFaultType.UNKNOWN, $"没有错误", 0));
            else
            {
                records.Add(records2);
            }

            //释放要素类及索引
            foreach (var featureClass in fsssFeatureClasses.Values)
            {
                // Releases the facility COM objects opened above; this is reached only after both
                // detectors return normally.
                if (featureClass != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureClass);
            }

            foreach (var index in indexedFsssFeatureClasses.Values)
            {
                if (index != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(index);
            }

            #endregion

            // Set directly to 100 because the detectors stop at 99.
            CurrentProgress = 100;

            Log(enumOperatorState.FINISHED, enumMessageType.NORMAL,
                $"数据{CurrentCheckDataSource.Name},规则{CurrentCheckRule.Name}检查线线相交有无附属设施成功，共有记录[{records.RecordCount}]个",
                (int)CurrentProgress);

            return records;
        }

        /// <summary>
        /// Builds one spatial index per facility dataset, passing that dataset's where clause so
        /// lookups see only features that match its filter. The result is keyed by dataset name. A
        /// name missing from featureClasses throws, and a repeated name keeps the last index built.
        /// </summary>
        public Dictionary<string, IIndexQuery2> CreatFeatureIndex(Dictionary<string, IFeatureClass> featureClasses,
            GeoObjectValue objectValue)
        {
            var featureIndexs = new Dictionary<string, IIndexQuery2>();
            foreach (var datasetObjectValue in objectValue.DatasetObjects)
            {
                IQueryFilter queryFilter = new QueryFilterClass();
                queryFilter.WhereClause = datasetObjectValue.Wherecause;

                featureIndexs[datasetObjectValue.Name] =
                    featureClasses[datasetObjectValue.Name].BuildIndex(queryFilter);

                // The filter is released right after BuildIndex has used it.
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(queryFilter);
            }

            return featureIndexs;
        }

        /// <summary>
        ///     导出检查对象与相关对象
        /// </summary>
        protected void ProcessCkAndReObject()
        {
            // Validation has already ensured exactly one dataset for each object.
            var ckObjectDatasetObjectValue = CheckObject.DatasetObjects.ElementAt(0);
            var reObjectDatasetObjectValue = RelateObject.DatasetObjects.ElementAt(0);

            // A fresh temporary database name is chosen on each call, so repeated rules do not
            // write into the same file.
            TargetWorkSpacePath = CheckOperator.TempDirectory + "\\" + WorkspaceUtil.GetTempMdbName();

            //获取要素类，设计导出的临时文件地理数据库路径以及设置临时feature class的名称
            var checkFeatureClass = FeatureClassUtil.GetFeatureClassDic(CheckObjectPath, CheckObject.DatasetNames)[ckObjectDatasetObjectValue.Name];
            IQueryFilter checkQueryFilter = new QueryFilterClass { WhereClause = ckObjectDatasetObjectValue.Wherecause };
            // Exports only the filtered check features into the shared temporary dataset under the
            // fixed check class name. Both classes go into the same dataset so one topology can
            // relate them.
            checkFeatureClass.Export(checkQueryFilter, TargetWorkSpacePath, TargetDataSetName,
                TargetCheckFeatureClassName, enumWorkspaceType.PersonalGDB);
            var reFeatureClass = FeatureClassUtil.GetFeatureClassDic(RelateObjectPath, RelateObject.DatasetNames)[reObjectDatasetObjectValue.Name];
            IQueryFilter reQueryFilter = new QueryFilterClass { WhereClause = reObjectDatasetObjectValue.Wherecause };
            // The related features are exported the same way, under the fixed related class name.
            reFeatureClass.Export(reQueryFilter, TargetWorkSpacePath, 
                TargetDataSetName, TargetRelateFeatureClassName,enumWorkspaceType.PersonalGDB);

            // TargetGeoObject names the exported classes but keeps the original where clauses and
            // geometry types from the input objects.
            TargetGeoObject = new GeoObjectValue(true, CheckObject.AllowFilter, CheckObject.AllowType);
            TargetGeoObject.AddDatasetObjValue(TargetCheckFeatureClassName, ckObjectDatasetObjectValue.Type,
                ckObjectDatasetObjectValue.Wherecause);
            TargetGeoObject.AddDatasetObjValue(TargetRelateFeatureClassName, reObjectDatasetObjectValue.Type,
                reObjectDatasetObjectValue.Wherecause);

            // The source classes are released only after both exports and TargetGeoObject are
            // complete.
            if (reFeatureClass != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(reFeatureClass);
            if (checkFeatureClass != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(checkFeatureClass);
        }

        /// <summary>
        /// 向CustomPoint集合中添加检查对象或者相关对象中满足条件的点位
        /// </summary>
        /// <param name="allEndPoints">采集到的CustomPoint集合</param>
        /// <param name="featureClass">要素类</param>
        /// <param name="whereCause">过滤条件</param>
        /// <param name="checkIds">检查对象在要素类中ID集合</param>
        /// <param name="relationIds">相关对象在要素类中ID集合</param>
        /// <param name="isAddCheck">是否按检查对象在CustomPoint上设置Tag</param>
        /// <param name="isAddRelation">是否按相关对象在CustomPoint上设置Tag</param>
        private void AddCustomPoint(ref CustomPointCollection allEndPoints, IFeatureClass featureClass,
            string whereCause, List<int> checkIds, List<int> relationIds, bool isAddCheck, bool isAddRelation)
        {
            // Declared outside the try so the finally block can release whatever was created.
            IQueryFilter queryFilter = null;
            IFeatureCursor featureCursor = null;
            try
            {
                queryFilter = new QueryFilterClass { WhereClause = whereCause };
                // The second argument requests a recycling cursor.
                featureCursor = featureClass.Search(queryFilter, true);
                var feature = featureCursor.NextFeature();
                // Every feature returned by the filter is processed; features with a null, empty
                // or non-polyline shape add no points.
                while (feature != null)
                {
                    //为每个要素的每一段生成首末端点
                    if (feature.Shape != null && !feature.Shape.IsEmpty 
                                              && feature.Shape is IPolyline pl){
                        // A multipart polyline is walked path by path, so a feature with 2 paths
                        // contributes 4 endpoints.
                        var geometryCollection = pl as IGeometryCollection;
                        for (var j = 0; j < geometryCollection.GeometryCount; j++)
                        {
                            var path = geometryCollection.Geometry[j] as IPath;
                            var fromEnd = path.FromPoint;
                            var toEnd = path.ToPoint;
                            
                            // Each endpoint records its feature OID, class name and coordinates; a
                            // path's from and to points become two separate entries.
                            var fromEndPoint = allEndPoints.Create(feature.OID, featureClass.GetName(),
                                fromEnd.X, fromEnd.Y);
                            
                            var toEndPoint = allEndPoints.Create(feature.OID, featureClass.GetName(),
                                toEnd.X, toEnd.Y);

                            // Both flags are set only when the check and related objects share one
                            // class. The tag's first character marks check membership and its
                            // second marks related membership: "11" means both, "10" means check
                            // only, "01" means related only.
                            if (isAddCheck && isAddRelation)
                            {
                                if (checkIds.Contains(feature.OID) && relationIds.Contains(feature.OID))
                                {
                                    fromEndPoint.Tag = "11";
                                    toEndPoint.Tag = "11";
                                }
                                else if (checkIds.Contains(feature.OID))
                                {
                                    fromEndPoint.Tag = "10";
                                    toEndPoint.Tag = "10";
                                }
                                else if (relationIds.Contains(feature.OID))
                                {
                                    fromEndPoint.Tag = "01";
                                    toEndPoint.Tag = "01";
                                }
                                else
                                {
                                    // The merged filter returned a feature that appears in neither
                                    // ID list, so the endpoint set is inconsistent and collection
                                    // stops.
                                    throw new Exception(
                                        $"对要素类[{featureClass.GetName()}]使用过滤条件[{whereCause}]" +
                                        $"查询除了不满足条件的要素[ID={feature.OID}]");
                                }
                            }
                            else if (isAddCheck)
                            {
                                // Check class read on its own: each feature must be in the check
                                // ID list and is tagged "10".
                                if (checkIds.Contains(feature.OID))
                                {
                                    fromEndPoint.Tag = "10";
                                    toEndPoint.Tag = "10";
                                }
                                else
                                {
                                    throw new Exception(
                                        $"对要素类[{featureClass.GetName()}]使用过滤条件[{whereCause}]" +
                                        $"查询除了不满足条件的要素[ID={feature.OID}]");
                                }
                            }
                            else if (isAddRelation)
                            {
                                // Related class read on its own: each feature must be in the
                                // related ID list and is tagged "01".
                                if (relationIds.Contains(feature.OID))
                                {
                                    fromEndPoint.Tag = "01";
                                    toEndPoint.Tag = "01";
                                }
                                else
                                {
                                    throw new Exception(
                                        $"对要素类[{featureClass.GetName()}]使用过滤条件[{whereCause}]" +
                                        $"查询除了不满足条件的要素[ID={feature.OID}]");
                                }
                            }

                            // The points are added only after tagging; the source ESRI points are
                            // released because their coordinates have already been copied.
                            allEndPoints.Add(fromEndPoint);
                            allEndPoints.Add(toEndPoint);
                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(fromEnd);
                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(toEnd);
                        }
                    }
                    feature = featureCursor.NextFeature();
                }
            }
            catch (Exception e)
            {
                // Wraps any failure with the layer name and the inner stack trace.
                throw new Exception($"获取层[{featureClass.GetName()}]的端点失败。" + e.Message + e.StackTrace);
            }
            finally
            {
                // Releases the cursor and filter whether or not the scan succeeded.
                if (featureCursor != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureCursor);
                if (queryFilter != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(queryFilter);
            }
        }
        
        /// <summary>
        /// Gathers the endpoints of the filtered check and related features into one collection.
        /// The collection uses the check class's spatial reference, and each point is tagged by
        /// which ID lists its feature belongs to.
        /// </summary>
        private CustomPointCollection GetAllPoints()
        {
            var checkDatasetObjectValue = CheckObject.DatasetObjects.ElementAt(0);
            var relateDatasetObjectValue = RelateObject.DatasetObjects.ElementAt(0);
            
            var checkFeatureClass = FeatureClassUtil.GetFeatureClassDic(CheckObjectPath, CheckObject.DatasetNames)[checkDatasetObjectValue.Name];
            // The ID lists record which OIDs pass each object's own filter; AddCustomPoint uses
            // them to set tags.
            var checkIds = checkFeatureClass.QueryIds(new QueryFilterClass { WhereClause = checkDatasetObjectValue.Wherecause });
            
            var relateFeatureClass = FeatureClassUtil.GetFeatureClassDic(RelateObjectPath, RelateObject.DatasetNames)[relateDatasetObjectValue.Name];
            var relationIds = relateFeatureClass.QueryIds(new QueryFilterClass { WhereClause = relateDatasetObjectValue.Wherecause });

            // 获取要素类的空间参考
            var spatialReference = (checkFeatureClass as IGeoDataset).SpatialReference;

            // 由空间参考初始化两个端点的集合
            var allEndPoints = new CustomPointCollection(spatialReference);

            // When both objects name the same dataset in the same workspace, the class is read
            // once with the merged filter. Reading it twice would put two coincident points at
            // every endpoint of a feature in both sets.
            var crIsTheSame = CheckObjectPath == RelateObjectPath && checkDatasetObjectValue.Name == relateDatasetObjectValue.Name;
            if (crIsTheSame)
            {
                var obj = GeoObjectValue.Merge(new List<GeoObjectValue> { CheckObject, RelateObject });
                AddCustomPoint(ref allEndPoints, checkFeatureClass, obj.DatasetObjects.ElementAt(0).Wherecause,
                    checkIds, relationIds, true, true);
            } else {
                // Separate classes are scanned separately, each tagged only for its own role.
                AddCustomPoint(ref allEndPoints, checkFeatureClass, checkDatasetObjectValue.Wherecause,
                    checkIds, relationIds, true, false);

                AddCustomPoint(ref allEndPoints, relateFeatureClass, relateDatasetObjectValue.Wherecause,
                    checkIds, relationIds, false, true);
            }

            // Both source classes are released after the points hold their coordinates.
            if (checkFeatureClass != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(checkFeatureClass);
            if (relateFeatureClass != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(relateFeatureClass);

            return allEndPoints;
        }

        /// <summary>
        ///     按照点匹配算法检查附属设施
        /// </summary>
        /// <param name="startProgress">起始进度</param>
        /// <param name="endProgress">终止进度</param>
        /// <param name="fsssFeatureClasses">附属设施要素类集合</param>
        /// <param name="indexedFsssFeatureClasses">附属设施要素类建立的索引集合</param>
        /// <returns></returns>
        protected CheckRecordCollection CheckFsssConstriantByPointMatch(float startProgress, float endProgress,
            Dictionary<string, IFeatureClass> fsssFeatureClasses, Dictionary<string, IIndexQuery2> indexedFsssFeatureClasses)
        {
            var records2 = new CheckRecordCollection();
            Log(enumOperatorState.RUNNING, enumMessageType.NORMAL, $"使用点匹配算法，找出双实交点", (int)CurrentProgress);

            #region 开始点匹配

            // The span is split into one sixth for collecting points, one sixth for matching and
            // two thirds for filtering. For example, from 5 to 50 the shares are 7.5, 7.5 and 30.
            var progressOfMatch = (endProgress - startProgress) / 6;
            CustomPointCollection allEndPoints;
            try
            {
                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL,
                    $"开始获取待匹配的点位", (int)CurrentProgress);

                // A failure here is rethrown, and LineLineIntersectCheckFunc turns it into a stop.
                allEndPoints = GetAllPoints();

                CurrentProgress += progressOfMatch;
                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL,
                    $"获取待匹配的点位成功，共有[{allEndPoints.PointCount}]个点", (int)CurrentProgress);
            }
            catch (Exception e)
            {
                throw new Exception("获取待匹配的点位失败。" + e.Message + e.StackTrace);
            }


            progressOfMatch = (endProgress - startProgress) / 6;
            int totalNumOfMatch;
            try
            {
                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL, "开始进行点匹配", (int)CurrentProgress);
                // Links endpoints lying within IntersectThreshold of each other and returns the
                // number of matched pairs.
                totalNumOfMatch = allEndPoints.Match(IntersectThreshold);
                CurrentProgress += progressOfMatch;
                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL,
                    $"匹配成功，共有{allEndPoints.PointCount}个点，匹配到{totalNumOfMatch}个点对", (int)CurrentProgress);
            }
            catch (Exception e)
            {
                throw new Exception("点匹配失败。" + e.Message + e.StackTrace);
            }

            #endregion

            #region 匹配完成后，用逆向思维过滤错误--只要点匹配集合中所有点全部都不是错误的，这些点就不是错误

            // The remaining two thirds of the span are spread evenly over the points in the loop
            // below.
            progressOfMatch = (endProgress - startProgress) / 3 * 2;
            try
            {
                var i = 0;
                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL, "开始过滤错误", (int)CurrentProgress);

                foreach (var endPoint in allEndPoints.CustomPointColl)
                {
                    // Each point adds an equal share, so the full filtering share is added once
                    // every point has been visited.
                    CurrentProgress += progressOfMatch / allEndPoints.PointCount;
                    i++;
                    // Logs every 50000 points to show progress on large inputs.
                    if (i % 50000 == 0)
                    {
                        Log(enumOperatorState.RUNNING, enumMessageType.NORMAL,
                            $"输出错误中，共有{allEndPoints.PointCount}个点，已经遍历了{i}个点", (int)CurrentProgress);
                    }

                    // A point with fewer than two matched points is not treated as a crossing
                    // candidate.
                    if (endPoint.GetMatchedPointsCount() < 2)
                        continue;
                    // Each group of matched points is handled once; the first member reached marks
                    // the whole group.
                    if (allEndPoints.IsPointChecked(endPoint, out _))
                        continue; //检查在所有端点集合中是否已检查过该点

                    var points = new List<CustomPoint>();
                    points.Add(endPoint);
                    points.AddRange(endPoint.GetMatchedPointColl());

                    foreach (var point in points)
                    {
                        allEndPoints.MarkPointAsChecked(point);
                    }

                    //如果匹配到的点和该点的tag都为10或都为01，则这些点不是检查对象与相关对象的交点
                    if (points.All(p => (string)p.Tag != "11" && p.Tag == endPoint.Tag))
                        continue;

                    // The error is placed at the location of the first point of the group that was
                    // visited.
                    var errPoint = endPoint.ToEsriPoint();

                    //获取错误
                    if (!IsErrorWithFsssConstraintUseIndex(errPoint, SSJFSSSConstraintType,
                        indexedFsssFeatureClasses, fsssFeatureClasses)) continue;
                    // 找到了不满足双实交约束的交点
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                        enumRecordType.ERROR, enumFaultType.INTERSECT_POINT,
                        GetErrorDes(EnumIntersectPointType.SSJ, SSJFSSSConstraintType), 1, errPoint);
                    // One record is added per group that breaks the SSJ constraint.
                    records2.Add(record);
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(errPoint);
                }

                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL, "过滤错误成功", (int)CurrentProgress);
            }
            catch (Exception e)
            {
                // The inner stack trace is left out of this message, unlike the two earlier steps.
                throw new Exception("点匹配过滤错误失败。" + e.Message);
            }

            #endregion

            // 完成，记录日志
            CurrentProgress = endProgress;
            Log(enumOperatorState.FINISHED, enumMessageType.NORMAL,
                $"调用点匹配检查附属设施约束成功，共有记录{records2.RecordCount}个",
                (int)CurrentProgress);
            
            // The point collection is released after the final log entry, and GC.Collect follows
            // to free the released objects.
            allEndPoints.Release();
            GC.Collect();
            return records2;
        }

        /// <summary>
        ///     使用拓扑算法金检查交点附属设施
        /// </summary>
        /// <returns></returns>
        protected CheckRecordCollection CheckFsssConstriantByTopology(float startProgress, float endProgress,
            Dictionary<string, IFeatureClass> fsssFeatureClasses, Dictionary<string, IIndexQuery2> fsssIndexQuery2s)
        {
            // Exports the two objects, runs a line-no-intersect-or-interior-touch topology between
            // them, and classifies the point errors as KJ or DSJ before checking facilities.
            Log(enumOperatorState.RUNNING, enumMessageType.NORMAL, "使用拓扑检查，找出单实交点和空交点", (int)CurrentProgress);

            #region 处理检查对象与相关对象，输出到临时地理数据库

            try
            {
                // Must run first: it sets TargetWorkSpacePath and TargetGeoObject, which are read
                // below.
                ProcessCkAndReObject();
                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL, $"处理检查对象及相关对象成功", (int)CurrentProgress);
            }
            catch (Exception e)
            {
                throw new Exception("处理检查对象及相关对象失败：" + e.Message);
            }

            #endregion

            #region 获取工作空间路径、WhereCause及拓扑规则描述类

            // Progress is reset to this method's own start, because the point-match stage may have
            // ended elsewhere.
            CurrentProgress = startProgress;
            var descriptionCollection = new TopologyRuleDescriptionCollection(); //拓扑规则描述类
            var wkspceDic = new Dictionary<string, DRAMELIO.Check.GeoObjectValue>(); //导出的临时工作空间
            try
            {
                // The topology tool takes workspace paths mapped to object descriptions; here
                // there is one entry, the temporary database.
                wkspceDic[TargetWorkSpacePath] = TargetGeoObject;
                // The single rule flags places where a check line crosses or touches the interior
                // of a related line; it is named after the two fixed class names.
                descriptionCollection.Add(new TopologyRuleDescription($"{TargetCheckFeatureClassName}NotTouch{TargetRelateFeatureClassName}",
                    esriTopologyRuleType.esriTRTLineNoIntersectOrInteriorTouchLine, TargetCheckFeatureClassName, TargetRelateFeatureClassName));
                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL, $"获取拓扑描述类及数据路径成功", (int)CurrentProgress);
            }
            catch (Exception e)
            {
                throw new Exception("获取拓扑描述类及数据路径失败" + e.Message);
            }

            #endregion

            #region 用拓扑工具检查数据

            // One third of the span goes to the topology run and two thirds to filtering; for 50
            // to 99 that is about 16.3 and 32.7.
            var progressOfCheck = (endProgress - startProgress) / 3;
            var topologyCheckTool = new TopologyCheckTool(wkspceDic,
                CheckOperator.TempDirectory, descriptionCollection,
                Log, CurrentProgress, CurrentProgress + progressOfCheck,
                CurrentCheckDataSource, CurrentCheckRule, false, 30000);
            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> errTopos;

            try
            {
                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL, $"开始使用拓扑工具检查数据", (int)CurrentProgress);

                // Returns the errors grouped by rule description.
                errTopos = topologyCheckTool.Check();

                CurrentProgress += progressOfCheck;
                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL, $"使用拓扑工具检查数据成功", (int)CurrentProgress);
            }
            catch (Exception e)
            {
                throw new Exception("调用拓扑工具检查失败" + e.Message);
            }

            #endregion

            progressOfCheck = (endProgress - startProgress) / 3 * 2;
            // Only one description was added, so its errors are the full candidate list.
            var errorList = errTopos[descriptionCollection.DescriptionCollection.ElementAt(0)];
            try
            {
                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL, $"开始过滤错误，共有拓扑错误[{errorList.Count}]个",
                    (int)CurrentProgress);

                var checkRecords = FilterTopologyErrors(topologyCheckTool.TempWorkspaceFullPath, errorList,
                    fsssFeatureClasses, fsssIndexQuery2s, progressOfCheck);

                CurrentProgress = endProgress;
                Log(enumOperatorState.RUNNING, enumMessageType.NORMAL,
                    $"过滤成功，使用拓扑检查线线相交结束，共有记录{checkRecords.RecordCount}个",
                    (int)CurrentProgress);

                return checkRecords;
            }
            catch (Exception e)
            {
                throw new Exception("过滤拓扑错误失败。" + e.Message);
            }
            finally
            {
                // The topology errors are released even when filtering throws.
                TopologyCheckTool.FinalReleaseTopologyError(errTopos);
                GC.Collect();
            }
        }

        /// <summary>
        ///     过滤拓扑算法检查出来的错误
        /// </summary>
        /// <param name="workSpacePath"></param>
        /// <param name="topologyErrorList"></param>
        /// <param name="fsssFeatureClasses"></param>
        /// <param name="indexFsssFeatureClass"></param>
        /// <param name="progressOfFilter"></param>
        /// <returns></returns>
        protected CheckRecordCollection FilterTopologyErrors(string workSpacePath,
            List<CustomTopologyErrorFeature> topologyErrorList, Dictionary<string, IFeatureClass> fsssFeatureClasses,
            Dictionary<string, IIndexQuery2> indexFsssFeatureClass, float progressOfFilter)
        {
            // Classifies each point error as KJ or DSJ and keeps it only when its constraint
            // fails. The exported classes are reopened from the topology tool's workspace path
            // that is passed in, not from TargetWorkSpacePath.
            var records = new CheckRecordCollection();
            var featureClasses = FeatureClassUtil.GetFeatureClassDic(workSpacePath, TargetGeoObject.DatasetNames);

            // IsKJIntersect needs both the check and the related class, so fewer than two classes
            // ends the check.
            if (featureClasses.Count < 2)
                throw new Exception("获取临时数据[" + workSpacePath + "]的检查要素类和相关要素类失败，检查结束");
            var index = 0;
            foreach (var topologyErr in topologyErrorList)
            {
                index++;
                // Each error adds an equal share of the filtering progress.
                CurrentProgress += progressOfFilter / topologyErrorList.Count();
                if (index % 10000 == 0)
                {
                    Log(enumOperatorState.RUNNING, enumMessageType.NORMAL,
                        $"已经过滤了[{index}]个错误，共有[{topologyErrorList.Count()}]个错误", (int)CurrentProgress);
                }

                var shape = topologyErr.Shape;

                // The rule can also report non-point errors; only point errors are treated as
                // intersection points.
                if (!(shape is IPoint)) continue;

                var errPoint = (IPoint)shape;

                //如果是空交--据报告要素错误分类，交点在检查对象和相关对象几何对象类型满足线-线且点几何对象类型满足：
                //该点既不是检查对象的端点，也不是相关对象的端点
                if (IsKJIntersect(topologyErr, featureClasses))
                {
                    if (!IsErrorWithFsssConstraintUseIndex(errPoint, KJFSSSConstraintType,
                        indexFsssFeatureClass, fsssFeatureClasses)) continue;
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                        enumRecordType.ERROR, enumFaultType.INTERSECT_POINT,
                        GetErrorDes(EnumIntersectPointType.KJ, KJFSSSConstraintType), 1, errPoint);
                    records.Add(record);
                }
                else
                {
                    // Non-KJ points are tested against the DSJ constraint, which returns false at
                    // once when DSJ is IGNORE.
                    if (!IsErrorWithFsssConstraintUseIndex(errPoint, DSJFSSSConstraintType,
                        indexFsssFeatureClass, fsssFeatureClasses)) continue;
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                        enumRecordType.ERROR, enumFaultType.INTERSECT_POINT,
                        GetErrorDes(EnumIntersectPointType.DSJ, DSJFSSSConstraintType), 1, errPoint);
                    records.Add(record);
                }
            }

            //释放资源
            foreach (var fc in featureClasses.Values)
            {
                // The reopened temporary classes are released after the loop.
                if (fc != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(fc);
            }

            GC.Collect();
            return records;
        }

        /// <summary>
        ///     判断错误是否为空交
        /// </summary>
        /// <param name="errorFeature"></param>
        /// <param name="featureClasses"></param>
        /// <returns></returns>
        protected bool IsKJIntersect(CustomTopologyErrorFeature errorFeature,
            Dictionary<string, IFeatureClass> featureClasses)
        {
            // The class-variable names are crossed: fcDestination holds the origin class and
            // fcOrigin the destination class. The line variables follow the same swap. Both lines
            // are tested the same way, so the result does not depend on which is which.
            var point = errorFeature.Shape as IPoint;
            var fcDestination = featureClasses[errorFeature.OriginClassName];
            var fcOrigin = featureClasses[errorFeature.DestinationClassName];

            var feaOrigin = fcDestination.GetFeature(errorFeature.OriginOID);
            var feaDestination = fcOrigin.GetFeature(errorFeature.DestinationOID);

            var lineDestination = feaOrigin.Shape as IPolyline;
            var lineOrigin = feaDestination.Shape as IPolyline;

            //基于点容差判断在线端点通过的
            var sr = (fcDestination as IGeoDataset).SpatialReference as ISpatialReferenceTolerance;
            // The tolerance is twice the spatial reference's XY tolerance; for example, an XY
            // tolerance of 0.001 gives 0.002.
            var tol = sr.XYTolerance * 2;
            // The result is true only when the point is near an endpoint of neither line.
            var isKJIntersect = !(point.IsOnLineEndpoint(lineDestination, tol) ||
                                  point.IsOnLineEndpoint(lineOrigin, tol));

            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feaOrigin);
            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feaDestination);

            return isKJIntersect;
        }

        /// <summary>
        /// Builds the error text. The last part is the actual state that broke the constraint: a
        /// failed HAVE means none was found ("无"), and a failed NOT_HAVE means one was found ("有").
        /// IGNORE leaves it empty, but IGNORE never produces an error.
        /// </summary>
        protected string GetErrorDes(EnumIntersectPointType intersectPointType,
            EnumFSSSConstraintType fsssConstraintType)
        {
            var existen = "";
            if (fsssConstraintType == EnumFSSSConstraintType.HAVE) existen = "无";
            if (fsssConstraintType == EnumFSSSConstraintType.NOT_HAVE) existen = "有";
            return "根据限制条件：线与线[" + intersectPointType.ToDisplayName() + "]，[" + fsssConstraintType.ToDisplayName() +
                   "]附属设施，实际:[" + existen + "]附属设施";
        }

        /// <summary>
        /// 基于空间索引判断checkPoint附近的附属设施是否违反约束条件
        /// </summary>
        /// <param name="checkPoint"></param>
        /// <param name="fsssConstraintType"></param>
        /// <param name="indexFsssFeatureClasses"></param>
        /// <param name="fsssFeatureClasses"></param>
        /// <returns></returns>
        protected bool IsErrorWithFsssConstraintUseIndex(IPoint checkPoint, EnumFSSSConstraintType fsssConstraintType,
            Dictionary<string, IIndexQuery2> indexFsssFeatureClasses, Dictionary<string, IFeatureClass> fsssFeatureClasses)
        {
            // Returns true when the constraint is violated. IGNORE can never be violated.
            if (fsssConstraintType == EnumFSSSConstraintType.IGNORE)
                return false;

            var x = checkPoint.X;
            var y = checkPoint.Y;

            // The first layer holding a facility near the point decides the result. Finding one
            // means a violation only for NOT_HAVE. If no layer holds one, the result is a
            // violation only for HAVE.
            foreach (var fsssLayer in UpdatedFSSSObject.DatasetObjects)
            {
                var indexFsssFeatureClass = indexFsssFeatureClasses[fsssLayer.Name];
                var fsssFeatureClass = fsssFeatureClasses[fsssLayer.Name];
                //按照不同的几何类型进行检查
                switch (fsssFeatureClass.ShapeType)
                {
                    //点类型：以checkPoint为中心、边长为2倍搜索半径的矩形框内存在附属设施点，算作有附属设施
                    case esriGeometryType.esriGeometryPoint:
                        // Per the rectangle built with width and height twice the radius, any
                        // facility point inside the square counts. Corners reach past the radius:
                        // an offset of (0.8r, 0.8r) is about 1.13r away yet still counts.
                        var envelope = checkPoint.GetRectangleBuffer(FSSSSearchRadius * 2, FSSSSearchRadius * 2);
                        indexFsssFeatureClass.IntersectedFeatures(envelope, out var idArray);
                        // A null or empty ID array means no indexed facility falls inside the
                        // square.
                        if (idArray != null && !((Array)idArray).Length.Equals(0))
                        {
                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(envelope);
                            // The envelope is released before returning, because this return skips
                            // the release below.
                            return fsssConstraintType != EnumFSSSConstraintType.HAVE;
                        }

                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(envelope);
                        break;
                    //线类型不满足下列情况中的任意一种
                    //点在长2搜索半径宽2搜索半径的矩形框内且距离checkPoint点的距离小于限定搜索半径
                    //并且checkPoint和线的端点的距离不为0(线端点也满足)
                    case esriGeometryType.esriGeometryPolyline:
                        // The index first narrows candidate lines to those meeting the square;
                        // each candidate is then tested exactly.
                        var buffer = checkPoint.GetRectangleBuffer(FSSSSearchRadius * 2, FSSSSearchRadius * 2);
                        indexFsssFeatureClass.IntersectedFeatures(buffer, out idArray);
                        if (idArray == null || ((Array)idArray).Length.Equals(0))
                        {
                            break; //不满足矩形框的条件
                        }

                        var array = (Array)idArray;
                        for (var i = 0; i < array.Length; i++)
                        {
                            // The index returns the IDs as an array of objects, so each one is
                            // converted before GetFeature.
                            var fea = fsssFeatureClass.GetFeature(Convert.ToInt32(array.GetValue(i)));
                            if (fea.Shape != null && fea.Shape is IPolyline pl)
                            {
                                // A line counts when its near part lies within the search radius
                                // of the point and is not just one of its endpoints.
                                if (checkPoint.IsOnLineAnywhereExceptEndPoint(pl, FSSSSearchRadius))
                                {
                                    // The feature and the buffer are both released before the
                                    // early return.
                                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(fea);
                                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(buffer);
                                    return fsssConstraintType != EnumFSSSConstraintType.HAVE;
                                }
                            }

                            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(fea);
                        }

                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(buffer);
                        break;

                    //用WithinFeature函数查找checkPoint是否在面类型要素内;(1)checkPoint在面类型要素上，可以找到面(2)checkPoint在面类型要素内，可以找到面(3)checkPoint在面类型要素外，查不到
                    case esriGeometryType.esriGeometryPolygon:
                        // WithinFeature gives -1 when no indexed polygon contains or touches the
                        // point; the search radius is not used for polygons.
                        var i1 = indexFsssFeatureClass.WithinFeature(checkPoint);
                        if (i1 != -1)
                            return fsssConstraintType != EnumFSSSConstraintType.HAVE;
                        break;
                    default:
                        // Facility layers other than point, polyline or polygon stop the whole
                        // check with an exception.
                        throw new Exception($"不支持的附属设施几何类型[{fsssFeatureClass.ShapeType}]");
                }
            }

            return fsssConstraintType == EnumFSSSConstraintType.HAVE;
        }

        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources,
            out string errorMsg)
        {
            // A rule is valid exactly when its parameters parse.
            if (ParseRuleParameter(checkRule, out errorMsg)) return true;
            return false;
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources,
            ICheckRuleCollection ruleCollection)
        {
            // Every rule runs against this one data source, and the fields below are shared across
            // rules.
            CurrentCheckDataSource = checkDataSource;
            var recordCollection = new CheckRecordCollection();
            foreach (var rule in ruleCollection)
            {
                CurrentCheckRule = rule;
                if (ParseRuleParameter(rule, out var msg))
                {
                    // Progress restarts at 0 for each rule.
                    CurrentProgress = 0;
                    recordCollection.Add(LineLineIntersectCheckFunc());
                }
                else
                    Log(enumOperatorState.EXCEPTION, enumMessageType.EXCEPTION, msg, 100);

                // The records are written and cleared after each rule, so rules do not mix their
                // output.
                CheckRecordWriter.Write(recordCollection);
                recordCollection.Clear();
            }
        }

        /// <summary>
        ///     用户输入检查对象
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "检查检查对象与相关对象相交处是否有附属设施", enumParameterType.GEO_OBJECT_DATASET,
            DisplayOrder = 1, CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.GEODATABASE_FEATURECLASS)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        ///     用户输入相关对象对象
        /// </summary>
        [Parameter("相关对象", typeof(GeoObjectValue), "常规设置", "检查检查对象与相关对象相交处是否有附属设施", enumParameterType.GEO_OBJECT_DATASET,
            DisplayOrder = 2, CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.GEODATABASE_FEATURECLASS)]
        public GeoObjectValue RelateObject { get; set; }

        /// <summary>
        ///     用户输入的附属设施对象信息
        /// </summary>
        [Parameter("附属设施", typeof(GeoObjectValue), "常规设置",
            "附属设施对象;对于点类型附属设施，附属设施在相交点搜索半径内，算作有附属设施；对于线类型附属设施，与相交点距离在搜索半径之内，且最近点不是线的端点，算作有附属设施；对于面类型附属设施，相交点在面内，算作有附属设施。",
            enumParameterType.GEO_OBJECT_DATASET, DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.GEODATABASE_POINT_FEATURECLASS | enumDatasetType.GEODATABASE_FEATURECLASS |
                                           enumDatasetType.GEODATABASE_POLYGON_FEATURECLASS)]
        public GeoObjectValue FSSSObject { get; set; }

        /// <summary>
        /// Used only by endpoint matching, so it affects SSJ points only.
        /// </summary>
        [Parameter("相交关系判断阈值", typeof(double), "常规设置", "端点距离小于此值，认为要素已经相交，默认值1cm(此值仅对双实交点有用)",
            enumParameterType.NORMAL, DisplayOrder = 4, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(8.983153e-08)]
        public double IntersectThreshold { get; set; }

        /// <summary>
        /// Sets the square and line distance tests for point and line facilities; polygon
        /// facilities ignore it.
        /// </summary>
        [Parameter("附属设施搜索半径", typeof(double), "常规设置", "在搜索半径内，判断相交点周围是否有附属设施,默认值为1m", enumParameterType.NORMAL, DisplayOrder = 5,
            CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(8.983153e-06)]
        public double FSSSSearchRadius { get; set; }

        /// <summary>
        /// Defaults to HAVE, so by default the topology run is needed even though DSJ defaults to
        /// IGNORE.
        /// </summary>
        [Parameter("空交附属设施约束", typeof(EnumFSSSConstraintType), "约束设置", "设置空交时有无附属设施。（两线相交皆未打断定义为空交）",
            enumParameterType.NORMAL, DisplayOrder = 1, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(EnumFSSSConstraintType.HAVE)]
        public EnumFSSSConstraintType KJFSSSConstraintType { get; set; }

        /// <summary>
        /// When IGNORE, DSJ points are still classified during topology filtering but never produce
        /// records.
        /// </summary>
        [Parameter("单实交附属设施约束", typeof(EnumFSSSConstraintType), "约束设置",
            "设置单实交时有无附属设施。（两线相交其中一条线打断定义为单实交）", enumParameterType.NORMAL, DisplayOrder = 2, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(EnumFSSSConstraintType.IGNORE)]
        public EnumFSSSConstraintType DSJFSSSConstraintType { get; set; }

        /// <summary>
        /// Defaults to NOT_HAVE, so by default endpoint matching reports meeting points that have a
        /// facility nearby.
        /// </summary>
        [Parameter("双实交附属设施约束", typeof(EnumFSSSConstraintType), "约束设置",
            "设置双实交时有无附属设施。（两线相交皆打断定义为双实交）", enumParameterType.NORMAL, DisplayOrder = 3, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(EnumFSSSConstraintType.NOT_HAVE)]
        public EnumFSSSConstraintType SSJFSSSConstraintType { get; set; }
    }
}
