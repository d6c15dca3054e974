/*
 * Runs a geometry relation check: for each rule it finds features in the chosen check layers that
 * stand in a selected spatial relation to a related object, and writes one positioned record per
 * matching feature. Execute drives the flow: it parses rule parameters, has VerifyLayer keep only
 * layers that exist and hold features under their filter, then obtains the related object and
 * calls a per-layer check. Intersect, Adjoin, Cross and custom DE-9IM relations go through
 * StartCheckBySpatialFilter against a boundary geometry bag held in _relatedObject; other
 * relations go through StartCheckByLayer against a feature layer held in _featureLayerByRelated.
 * Results collect in the shared RecordCollection, which is cleared at the start of each rule and
 * written out and cleared at its end.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;

namespace DRAMELIO.Vector.GeometryRelation
{
    /// <summary>
    /// 检查作业-几何关系检查
    /// </summary>
    [Check.Operator("李华", "几何关系检查", "5f36fb57-e140-4e35-9c67-b75ab927e031", "F01", "输出要素几何满足指定关系的要素(自动合并相关图层要素)", Category="要素关系")]
    class GeometryRelationOp : DRAMELIO.Check.BoundaryApplyCheckOperator.BoundaryApplyCheckOperator
    {

        /// <summary>
        /// Set per rule in Execute for Intersect, Adjoin, Cross and CustomRelation, and read by
        /// StartCheckBySpatialFilter as the filter geometry.
        /// </summary>
        private IGeometry _relatedObject;
        /// <summary>
        /// Layer wrapping the related feature class that ParseRelatedObject opens from the boundary
        /// parameters; StartCheckByLayer selects against it as the ByLayer. Only the non-filter
        /// relations set it, so when the current rule takes the spatial-filter path it still holds
        /// the value from an earlier rule.
        /// </summary>
        private IFeatureLayer _featureLayerByRelated;

        #region 参数配置
        /// <summary>
        /// Layers to check, each with an optional where clause; VerifyLayer narrows this list to
        /// the layers that exist and have matching features.
        /// </summary>
        [Check.Parameter("检查对象", typeof(Check.GeoObjectValue), "常规设置", "检查图层",  Check.enumParameterType.LayerSelector, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [Check.GeoObjectDefaultValue(true, true, Check.enumDatasetType.dtFeatureClass | Check.enumDatasetType.dtShapefile)]
        public Check.GeoObjectValue CheckObjects { get; set; }
      
        /// <summary>
        /// Chooses both the relation and the check path in Execute; it is compared by equality, so
        /// the code handles one enum member at a time.
        /// </summary>
        [Check.Parameter("空间关系", typeof(EnumGeometryRelation), "常规设置", "需要检查的要素几何关系", Check.enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [Check.ParameterDefaultValue(null)]
        public EnumGeometryRelation GeometryRelation { get; set; }

        /// <summary>
        /// Semicolon-separated DE-9IM pattern strings, split on both the ASCII ';' and the
        /// full-width '；' with empty entries dropped; read only when GeometryRelation is
        /// CustomRelation.
        /// </summary>
        [Check.Parameter("其它关系", typeof(String), "常规设置", "其它空间关系，参数使用九交模型，支持多个（多个分号分隔，如：T********;*T*******）", Check.enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [Check.ParameterDefaultValue("")]
        [Check.ParameterEnable(false, "GeometryRelation", EnumGeometryRelation.CustomRelation)]
        public string CustomRelations { get; set; }

        /// <summary>
        /// When not blank, this text replaces the raw pattern in every custom-relation message.
        /// </summary>
        [Check.Parameter("关系描述", typeof(String), "常规设置", "其它空间关系描写信息，输出检查意见会一起输出", Check.enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [Check.ParameterDefaultValue("")]
        [Check.ParameterEnable(false, "GeometryRelation", EnumGeometryRelation.CustomRelation)]
        public string CustomRelationDescribe { get; set; }

        /// <summary>
        /// Read only when the related object cannot be obtained: true adds a check record and logs
        /// an error, false only logs a normal message; in both cases the rule is skipped.
        /// </summary>
        [Check.Parameter("相关对象不存在不进行检查", typeof(Boolean), "常规设置", "相关对象是否检查，继续检查会输出检查意见，否则只会输出警告检查日志", Check.enumParameterType.String, CategoryDisplayOrder = 1, DisplayOrder = 6)]
        [Check.ParameterDefaultValue(true)]
        public bool ContinueCheckNotRelated { get; set; }

        /// <summary>
        /// Overrides the base flag with a default of true.
        /// </summary>
        public override bool IsUseBoundary { get; set; } = true;

        #endregion 参数配置

        /// <summary>
        /// 验证图层正确性
        /// </summary>
        /// <param name="databasePath"></param>
        /// <param name="layerInfos"></param>
        /// <param name="updateLayerInfos"></param>
        /// <returns></returns>
        bool VerifyLayer(string databasePath, Check.GeoObjectValue layerInfos, out Check.GeoObjectValue updateLayerInfos, int minProcess, int maxProcess)
        {
            // Opens the check workspace once and builds updateLayerInfos from the requested layers
            // that exist as feature classes, open, and have at least one feature under their where
            // clause. It returns true only if at least one layer survives. Missing layers are
            // reported together after the loop, empty layers are logged but not recorded, and open
            // or count failures are logged and recorded per layer. Any other exception is recorded
            // and yields false.
            var layerNames = "";
            // Created before the try so the out parameter is assigned on every return path,
            // including the early ones.
            updateLayerInfos = new Check.GeoObjectValue { AllowType = Check.enumDatasetType.dtFeatureClass | Check.enumDatasetType.dtShapefile };
            try
            {
                // No layers requested: returns false without a log entry or record.
                if (layerInfos.DatasetObjCount < 1) return false;
                // Built outside the using block so the catch block can name the layers.
                layerNames = string.Join("、", layerInfos.DatasetNames);
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    var workspaceFactory = Data.ArcGIS.WorkspaceFactoryUtil.CreateFromPath(databasePath);
                    comReleaser.ManageLifetime(workspaceFactory);
                    var workspace = workspaceFactory.OpenWorkspace(databasePath);
                    var featureWorkspace = workspace as IFeatureWorkspace;
                    comReleaser.ManageLifetime(featureWorkspace);
                    // A workspace that is not a feature workspace counts as failing to open; the
                    // failure is both logged and recorded.
                    if (featureWorkspace == null)
                    {
                        Log(base.CurrentCheckDataSource, base.CurrentCheckRule, Check.enumOperatorState.Other, Check.enumMessageType.Error,
                                $"数据[{databasePath}]打开失败！", minProcess);
                        Check.CheckRecord checkRecord = Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule,
                            Check.enumRecordType.Unknown, Check.enumFaultType.Unknown, $"数据[{databasePath}]打开失败！", minProcess);
                        RecordCollection.Add(checkRecord);
                        return false;
                    }
                    var notExistLayers = new List<string>();
                    foreach (var layerInfo in layerInfos.DatasetObjects)
                    {
                        string layerName = layerInfo.Name;
                        // Missing layers are only collected here; a single report is made after
                        // the loop.
                        if (!workspace.ExistsDataset(layerName, esriDatasetType.esriDTFeatureClass)) //判断图层是否存在
                        {
                            notExistLayers.Add(layerName);
                        }
                        else
                        {
                            var layer = featureWorkspace.OpenFeatureClass(layerName);//打开图层
                            if (layer == null)
                            {
                                var errMsg = $"数据[{Path.GetFileName(databasePath)}]图层[{layerName}]打开失败。";
                                Log(Check.enumOperatorState.Other, Check.enumMessageType.Error, errMsg, minProcess);
                                base.RecordCollection.Add(Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule,
                                    Check.enumRecordType.Unknown, Check.enumFaultType.Unknown, errMsg));
                                // Skips this layer but keeps checking the rest.
                                continue;
                            }
                            else
                            {
                                //修正图层，重新获取要素个数是否为零
                                try
                                {
                                    IQueryFilter queryFilter = new QueryFilterClass();
                                    // Counts with the layer's own where clause, so a valid layer
                                    // whose filter matches zero rows is logged as empty and
                                    // dropped.
                                    if (!string.IsNullOrWhiteSpace(layerInfo.Wherecause)) queryFilter.WhereClause = layerInfo.Wherecause;
                                    if (layer.FeatureCount(queryFilter) < 1)
                                    {
                                        var layerMsg = string.IsNullOrWhiteSpace(layerInfo.Wherecause) ? $"图层{layerName}为空图层。" : $"图层{layerName}过滤条件[{layerInfo.Wherecause}]要素个数为0。";
                                        Log(Check.enumOperatorState.Other, Check.enumMessageType.Normal, layerMsg, minProcess);
                                        // Empty layers produce a normal log message and no check
                                        // record.
                                        continue;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    var errMsg = string.IsNullOrWhiteSpace(layerInfo.Wherecause) ? $"图层{layerName}要素个数重新失败，原因：{ex.Message}。" : $"图层{layerName}过滤条件[{layerInfo.Wherecause}]要素个数查询失败，原因：{ex.Message}。";
                                    Log(Check.enumOperatorState.Other, Check.enumMessageType.Error, errMsg, minProcess);
                                    RecordCollection.Add(Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule,
                                        Check.enumRecordType.Unknown, Check.enumFaultType.Unknown, errMsg));
                                    continue;
                                }
                                // Only layers that passed every test reach this point, and they
                                // keep their original where clause.
                                updateLayerInfos.AddDatasetObjValue(layerName, Check.enumDatasetType.dtFeatureClass | Check.enumDatasetType.dtShapefile, layerInfo.Wherecause);

                            }
                        }
                    }

                    if (notExistLayers.Count > 0)
                    {
                        var layerInfo = $"数据[{Path.GetFileName(databasePath)}]图层[{string.Join("、", notExistLayers)}]不存在。";
                        // Severity depends on coverage: if every requested layer is missing, e.g.
                        // 3 of 3, it is an error and a record is added; if some exist, e.g. 1 of
                        // 3, it is only a normal log entry.
                        Log(Check.enumOperatorState.Other, notExistLayers.Count == layerInfos.DatasetObjCount ? Check.enumMessageType.Error : Check.enumMessageType.Normal, layerInfo, minProcess);
                        if (notExistLayers.Count == layerInfos.DatasetObjCount)
                            RecordCollection.Add(Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule,
                            Check.enumRecordType.Unknown, Check.enumFaultType.Unknown, layerInfo));
                    }
                }
                // True only when at least one layer was kept, so the per-layer division in Execute
                // never divides by zero.
                return updateLayerInfos.DatasetObjCount > 0;
            }
            catch (System.Exception ex)
            {
                var errorMessage = $"数据[{Path.GetFileName(databasePath)}]图层[{layerNames}]验证异常，原因：{ex.Message}";
                // The log gets the stack trace; the record gets only the message.
                Log(Check.enumOperatorState.Other, Check.enumMessageType.Error, $"{errorMessage}，位置：{ex.StackTrace}。", maxProcess);
                RecordCollection.Add(Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, Check.enumRecordType.Unknown,
                    Check.enumFaultType.Unknown, $"{errorMessage}。"));
                return false;
            }
        }


        /// <summary>
        /// 按图层检查
        /// </summary>
        /// <param name="featureWorkspace"></param>
        /// <param name="checkLayer"></param>
        /// <param name="relatedObject"></param>
        /// <param name="geometryRelation"></param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void StartCheckByLayer(IFeatureWorkspace featureWorkspace, Check.GeoObjectValue.DatasetObjectValue checkLayer, IGeometry relatedObject, EnumGeometryRelation geometryRelation, int minProcess, int maxProcess)
        {
            // Runs a layer-to-layer selection of the check layer against _featureLayerByRelated
            // and collects the selected OIDs. It then reads the layer under its where clause and
            // records each feature whose OID was selected. Any exception is logged with its stack
            // and recorded, and does not stop the other layers.
            Log(Check.enumOperatorState.Other, Check.enumMessageType.Undefined, $"开始检查图层{checkLayer.Name}...", minProcess);
            try
            {
                using (ComReleaser temp = new ComReleaser())
                {
                    var checkFeatureClass = featureWorkspace.OpenFeatureClass(checkLayer.Name);
                    temp.ManageLifetime(checkFeatureClass);
                    // QueryByLayer works on layers, so the feature class is wrapped in a fresh
                    // feature layer that has no definition query.
                    IFeatureLayer checkFeatureLayer = new FeatureLayerClass();
                    checkFeatureLayer.FeatureClass = checkFeatureClass;
                    temp.ManageLifetime(checkFeatureLayer);
                    IQueryByLayer queryByLayer = new QueryByLayerClass();
                    temp.ManageLifetime(queryByLayer);
                    queryByLayer.FromLayer = checkFeatureLayer;
                    queryByLayer.ByLayer = _featureLayerByRelated;
                    queryByLayer.LayerSelectionMethod = geometryRelation.ToSelectionMethod();
                    // The selection runs over all features of the related layer rather than a
                    // selected subset, and the result replaces any earlier selection.
                    queryByLayer.UseSelectedFeatures = false;
                    queryByLayer.ResultType = esriSelectionResultEnum.esriSelectionResultNew;
                    // OIDs are stored as strings, and the later lookup formats each feature OID
                    // the same way so the Contains test matches.
                    List<string> checkedIds = new List<string>();
                    var selectionSet = queryByLayer.Select();
                    temp.ManageLifetime(selectionSet);
                    var iDs = selectionSet.IDs;
                    temp.ManageLifetime(iDs);
                    // Reset places the enumerator at the start; Next returns -1 once it is past
                    // the last ID.
                    iDs.Reset();
                    int id;
                    while ((id = iDs.Next()) != -1)
                    {
                        checkedIds.Add($"{id}");
                    }
                    // Nothing was selected, so the method returns before opening a cursor and the
                    // layer adds no record.
                    if (checkedIds.Count < 1) return;
                    IQueryFilter queryFilter = new QueryFilterClass();
                    temp.ManageLifetime(queryFilter);
                    // Only the OID and shape are fetched, since the record needs just those two
                    // fields.
                    queryFilter.SubFields = checkFeatureClass.OIDFieldName + ", " + checkFeatureClass.ShapeFieldName;
                    if (!string.IsNullOrWhiteSpace(checkLayer.Wherecause)) queryFilter.WhereClause = checkLayer.Wherecause;
                                        
                    // Non-recycling cursor: each NextFeature returns a separate object, which is
                    // why each feature is handed to the ComReleaser.
                    IFeatureCursor searchCursor = checkFeatureClass.Search(queryFilter, false);
                    temp.ManageLifetime(searchCursor);
                    Log(Check.enumOperatorState.Other, Check.enumMessageType.Undefined, $"开始输出图层{checkLayer.Name}的检查结果({checkedIds.Count})...", minProcess);
                    IFeature feature = null;
                    while ((feature = searchCursor.NextFeature()) != null)
                    {
                        temp.ManageLifetime(feature);
                        // The OID selection from QueryByLayer ignores the layer's where clause.
                        // This pass reads the features that meet the layer's filter condition and
                        // keeps only those whose OID was selected. The Contains test on a list is linear, so cost grows
                        // with the product of features and matches.
                        if (!checkedIds.Contains($"{feature.OID}")) continue;
                        var message = $"图层{checkLayer.Name}要素{feature.OID}与相关图层空间相关（{geometryRelation.GetDisplayName()}）。";
                        // Position record placed at the feature's center, which is computed on a
                        // copy of the shape.
                        RecordCollection.Add(Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, Check.enumRecordType.Position,
                            Check.enumFaultType.Unknown, message, 0, GetGeometryCenter(feature.ShapeCopy)));
                    }
                }
            }
            catch (System.Exception ex)
            {
                var childMessage = $"图层{checkLayer.Name}检查异常，原因：{ex.Message}";
                Log(Check.enumOperatorState.Other, Check.enumMessageType.Error, $"{childMessage}，位置：{ex.StackTrace}。", maxProcess);
                RecordCollection.Add(Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, Check.enumRecordType.Unknown, 
                    Check.enumFaultType.Unknown, $"{childMessage}。"));
            }
        }

        /// <summary>
        /// 按空间过滤条件检查
        /// </summary>
        /// <param name="featureWorkspace"></param>
        /// <param name="checkLayer"></param>
        /// <param name="relatedObject"></param>
        /// <param name="geometryRelation"></param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void StartCheckBySpatialFilter(IFeatureWorkspace featureWorkspace, Check.GeoObjectValue.DatasetObjectValue checkLayer, IGeometry relatedObject, EnumGeometryRelation geometryRelation,
            int minProcess, int maxProcess)
        {

            // Searches the check layer with a spatial filter whose geometry is the related object,
            // combined with the layer's where clause, and records each feature found. Standard
            // relations run one search. CustomRelation runs one search per DE-9IM pattern and
            // reports a feature only the first time it is found. Exceptions are logged and
            // recorded per layer.
            try
            {
                Log(Check.enumOperatorState.Other, Check.enumMessageType.Undefined, $"开始检查图层{checkLayer.Name}...", minProcess);
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    //打开图层
                    var featureClass = featureWorkspace.OpenFeatureClass(checkLayer.Name);
                    comReleaser.ManageLifetime(featureClass);
                    // When the related object supports ISpatialIndex, as a geometry bag does,
                    // allowing indexing and invalidating the index makes the bag rebuild it from
                    // its current members before the filter uses it.
                    ISpatialIndex spatialIndex = relatedObject as ISpatialIndex;
                    if (spatialIndex != null)
                    {
                        spatialIndex.AllowIndexing = true;
                        spatialIndex.Invalidate();
                    }

                    ISpatialFilter spatialFilter = new SpatialFilterClass();
                    comReleaser.ManageLifetime(spatialFilter);
                    spatialFilter.Geometry = relatedObject;
                    if (!string.IsNullOrWhiteSpace(checkLayer.Wherecause)) spatialFilter.WhereClause = checkLayer.Wherecause;
                    // The enum value sets SpatialRel here; the custom branch additionally sets
                    // SpatialRelDescription for each pattern.
                    spatialFilter.SpatialRel = geometryRelation.ToSpatialRelEnum();
                    if (geometryRelation != EnumGeometryRelation.CustomRelation)
                    {
                        SpatialSearch(featureClass, spatialFilter, (feature) =>
                        {                            
                            var message = $"图层{checkLayer.Name}要素{feature.OID}与相关图层空间相关（{geometryRelation.GetDisplayName()}）。";
                            RecordCollection.Add(Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, Check.enumRecordType.Position,
                                Check.enumFaultType.Unknown, message, 0, GetGeometryCenter(feature.ShapeCopy)));
                        });
                    }
                    else
                    {
                        // Example: 'T********;*T*******；' yields two patterns, because the empty
                        // entry after the trailing separator is dropped.
                        var checkedRelations = CustomRelations.Split(new char[] { ';', '；' }, StringSplitOptions.RemoveEmptyEntries);
                        // Shared across all pattern searches, so a feature that matches several
                        // patterns is recorded once, with the first matching pattern (or
                        // CustomRelationDescribe) in its message.
                        List<string> checkedIds = new List<string>();
                        foreach (var temp in checkedRelations)
                        {
                            // The same filter object is reused, and each pass overwrites the
                            // description before searching.
                            spatialFilter.SpatialRelDescription = temp;
                            SpatialSearch(featureClass, spatialFilter, (feature) =>
                            {
                                if (checkedIds.Contains($"{feature.OID}")) return;
                                var message = string.IsNullOrWhiteSpace(CustomRelationDescribe) ?
                                    $"图层{checkLayer.Name}要素{feature.OID}与相关图层空间相关（{temp}）。" : $"图层{checkLayer.Name}要素{feature.OID}与相关图层空间相关（{CustomRelationDescribe}）。";
                                RecordCollection.Add(Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, Check.enumRecordType.Position,
                                    Check.enumFaultType.Unknown, message, 0, GetGeometryCenter(feature.ShapeCopy)));
                                checkedIds.Add($"{feature.OID}");
                            });
                        }
                        checkedIds.Clear();
                    }
                }
            }
            catch (System.Exception ex)
            {
                var childMessage = $"图层{checkLayer.Name}检查异常，原因：{ex.Message}";
                Log(Check.enumOperatorState.Other, Check.enumMessageType.Error, $"{childMessage}，位置：{ex.StackTrace}。", maxProcess);
                RecordCollection.Add(Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule, Check.enumRecordType.Unknown,
                    Check.enumFaultType.Unknown, $"{childMessage}。"));
            }
        }   
        
        /// <summary>
        /// Runs a non-recycling cursor over the filter and hands each feature to callback. The
        /// cursor and every feature object are released when the using block ends, so callbacks
        /// read OID and ShapeCopy at once and keep no feature references. A null callback still
        /// walks the whole cursor but records nothing.
        /// </summary>
        private void SpatialSearch(IFeatureClass featureClass, ISpatialFilter spatialFilter, Action<IFeature> callback)
        {
            using (ComReleaser temp = new ComReleaser())
            {
                IFeatureCursor searchCursor = featureClass.Search(spatialFilter, false);
                temp.ManageLifetime(searchCursor);
                IFeature feature = null;
                while ((feature = searchCursor.NextFeature()) != null)
                {
                    temp.ManageLifetime(feature);
                    if (callback == null) continue;
                    callback(feature);
                }
            }
        }

        /// <summary>
        /// 常规解析获取相关对象
        /// </summary>
        /// <returns></returns>
        private void ParseRelatedObject()
        {
            // Opens the related feature class named by the boundary parameters and wraps it in a
            // new feature layer stored in _featureLayerByRelated for StartCheckByLayer. A missing
            // path or layer name, or a class that cannot be opened, throws; Execute catches this
            // and skips the rule. The feature class is not registered with the ComReleaser because
            // the layer keeps using it after this method returns.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // Only the data path and the layer name are used; the third output is discarded.
                ParseBoundaryParameters(out string relatedDataPath, out string relatedLayerName, out _);
                if (string.IsNullOrWhiteSpace(relatedDataPath) || string.IsNullOrWhiteSpace(relatedLayerName)) throw new Exception("未能成功解析边界参数");
                var workspaceFactory = Data.ArcGIS.WorkspaceFactoryUtil.CreateFromPath(relatedDataPath);
                comReleaser.ManageLifetime(workspaceFactory);
                //打开数据源
                var workspace = workspaceFactory?.OpenWorkspace(relatedDataPath);
                IFeatureWorkspace featureWorkspace = workspace as IFeatureWorkspace;
                comReleaser.ManageLifetime(featureWorkspace);
                //打开图层
                IFeatureClass relatedFeatureClass = featureWorkspace?.OpenFeatureClass(relatedLayerName);
                if (relatedFeatureClass == null) throw new Exception("相同图层打开失败！");
                _featureLayerByRelated = new FeatureLayerClass();
                _featureLayerByRelated.FeatureClass = relatedFeatureClass;
                
            }
        }
        /// <summary>
        /// 获取相关图层的几何对象类型
        /// </summary>
        /// <returns></returns>
        private esriGeometryType GetGeometryType()
        {
            // Opens the same related feature class as ParseRelatedObject and returns its shape
            // type, releasing the class and its workspace afterwards; it throws under the same
            // conditions.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                ParseBoundaryParameters(out string relatedDataPath, out string relatedLayerName, out _);
                if (string.IsNullOrWhiteSpace(relatedDataPath) || string.IsNullOrWhiteSpace(relatedLayerName)) throw new Exception("未能成功解析边界参数");
                var workspaceFactory = Data.ArcGIS.WorkspaceFactoryUtil.CreateFromPath(relatedDataPath);
                comReleaser.ManageLifetime(workspaceFactory);
                //打开数据源
                var workspace = workspaceFactory?.OpenWorkspace(relatedDataPath);
                IFeatureWorkspace featureWorkspace = workspace as IFeatureWorkspace;
                comReleaser.ManageLifetime(featureWorkspace);
                //打开图层
                IFeatureClass relatedFeatureClass = featureWorkspace?.OpenFeatureClass(relatedLayerName);
                if (relatedFeatureClass == null) throw new Exception("相同图层打开失败！");
                comReleaser.ManageLifetime(relatedFeatureClass);
                return relatedFeatureClass.ShapeType;
            }
        }

        /// <summary>
        /// 获取图形中心
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        IGeometry GetGeometryCenter(IGeometry geometry)
        {
            // Picks a representative point for a record: a point is returned as is, a polyline
            // gives the point halfway along its length, and a polygon gives its label point. Any
            // other geometry type, or a polygon whose LabelPoint throws, leaves the new empty
            // point in place.
            IPoint point = new PointClass();
            if(geometry is IPoint geometryPoint)
            {
                point = geometryPoint;
            }
            else if(geometry is IPolyline polyline)
            {
                var Length = polyline.Length;
                // With asRatio false the distance is in map units, so a polyline of length 10
                // yields the point 5 units along it.
                polyline.QueryPoint(esriSegmentExtension.esriNoExtension, Length / 2, false, point);
            }
            else if(geometry is IPolygon polygon)
            {
                var area = polygon as IArea;
                if(area!=null)
                {
                    try
                    {
                        //多部件的区时会出现异常，捕获异常
                        point = area.LabelPoint;
                    }
                    catch
                    {
                    }
                }
            }
            // Falls back to a point at 0,0 only if point has become null.
            var re = point ?? new PointClass { X = 0, Y = 0 };
            return re;
        }

        #region 检查基类函数
        /// <summary>
        /// Accepts every rule without checks; parameter problems surface later in Execute through
        /// ParseRuleParameter and VerifyLayer.
        /// </summary>
        public override bool CheckRuleValidity(Check.ICheckRule checkRule, Check.ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            errorMsg = null;
            return true;
        }

        public override void Execute(Check.ICheckDataSource checkDataSource, Check.ICheckDataSourceCollection allCheckDataSources, Check.ICheckRuleCollection ruleCollection)
        {
            // Processes each rule independently against one data source. Progress runs from 1 to 5
            // for parameters, 5 to 10 for layer verification, 10 to 15 for the related object, and
            // 15 to 80 split across layers, then 90 and 100 for output. A continue inside the try
            // still runs the finally block, so every rule, even one skipped early, has its records
            // written and the collection cleared. If nothing was recorded, a single NoError record
            // is written.
            foreach (var checkRule in ruleCollection)
            {
                // Clearing here keeps records from an earlier rule out of this one.
                RecordCollection.Clear();
                // The current rule and source are set first because Log and CheckRecord.Create
                // read them.
                CurrentCheckRule = checkRule;
                CurrentCheckDataSource = checkDataSource;
                //开始执行
                Log(Check.enumOperatorState.Other, Check.enumMessageType.Undefined, $"开始执行{checkRule.Name}...", 1);
                try
                {
                    #region 参数解析
                    Log(Check.enumOperatorState.Other, Check.enumMessageType.Undefined, "开始解析规则参数...", 1);
                    //参数解析
                    if (!ParseRuleParameter(checkRule, out var errMessage))
                    {
                        Log(Check.enumOperatorState.RunFailed, Check.enumMessageType.Error, $"规则参数解析失败，原因:{errMessage}", 80);
                        continue;
                    }
                    Log(Check.enumOperatorState.Other, Check.enumMessageType.Undefined, "开始验证检查图层...", 5);
                    //验证检查图层
                    if (!VerifyLayer(checkDataSource.FullPath, this.CheckObjects, out var updateLayer, 5, 10))
                    {
                        continue;
                    }
                    Log(Check.enumOperatorState.Other, Check.enumMessageType.Undefined, "开始验证相关图层...", 10);
                    try
                    {
                        // These four relations use the boundary geometry bag with a spatial
                        // filter; any other value needs the related feature layer for
                        // QueryByLayer. The layer loop below repeats the same test, so the two
                        // tests must stay in step.
                        if (GeometryRelation == EnumGeometryRelation.Adjoin || GeometryRelation == EnumGeometryRelation.CustomRelation || GeometryRelation == EnumGeometryRelation.Intersect
                            || GeometryRelation == EnumGeometryRelation.Cross)
                        {
                            _relatedObject = GetBoundaryGeometryBag();
                            // A null or empty bag is recorded as an error and the rule is skipped,
                            // whatever ContinueCheckNotRelated says.
                            if (_relatedObject == null || _relatedObject.IsEmpty)
                            {
                                var noRelated = "相关对象为空";
                                RecordCollection.Add(Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule,
                                    Check.enumRecordType.Unknown, Check.enumFaultType.Unknown, noRelated));
                                Log(Check.enumOperatorState.Other, Check.enumMessageType.Error, noRelated, 10);
                                continue;
                            }
                        }
                        else
                        {
                            ParseRelatedObject();
                        }
                    }
                    catch (Exception relatedEx)
                    {
                        var relatedMessage = $"相关对象获取异常，原因:{relatedEx.Message}。";
                        if (ContinueCheckNotRelated) RecordCollection.Add(Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule,Check.enumRecordType.Unknown, Check.enumFaultType.Unknown, $"{relatedMessage}。"));
                        Log(Check.enumOperatorState.Other, ContinueCheckNotRelated?Check.enumMessageType.Error: Check.enumMessageType.Normal, $"{relatedMessage}，位置:{relatedEx.StackTrace}。", 80);
                        continue;
                    }

                    #endregion 参数解析
                    Log(Check.enumOperatorState.Other, Check.enumMessageType.Undefined, "开始检查数据...", 15);
                    //每个图层平均检查时间
                    var averageTime = 65 / updateLayer.DatasetObjCount;
                    int minProcess = 15;
                    using (ComReleaser comReleaser = new ComReleaser())
                    {
                        // Reopens the check workspace, because VerifyLayer released the copy it
                        // opened.
                        var workspaceFactory = Data.ArcGIS.WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
                        comReleaser.ManageLifetime(workspaceFactory);
                        //打开数据源
                        var workspace = workspaceFactory.OpenWorkspace(checkDataSource.FullPath);
                        var featureWorkspace = workspace as IFeatureWorkspace;
                        comReleaser.ManageLifetime(featureWorkspace);
                        if (featureWorkspace == null)
                        {
                            Log(base.CurrentCheckDataSource, base.CurrentCheckRule, Check.enumOperatorState.Other, Check.enumMessageType.Error,
                                $"数据[{checkDataSource.FullPath}]打开失败！", minProcess);
                            Check.CheckRecord checkRecord = Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule,
                                Check.enumRecordType.Unknown, Check.enumFaultType.Unknown, $"数据[{checkDataSource.FullPath}]打开失败！", minProcess);
                            RecordCollection.Add(checkRecord);
                            continue;
                        }
                        //逐个图层检查
                        foreach (var geoObjectValue in updateLayer.DatasetObjects)
                        {
                            if (GeometryRelation == EnumGeometryRelation.Adjoin || GeometryRelation == EnumGeometryRelation.CustomRelation || GeometryRelation == EnumGeometryRelation.Intersect
                            || GeometryRelation == EnumGeometryRelation.Cross)
                            {
                                StartCheckBySpatialFilter(featureWorkspace, geoObjectValue, _relatedObject, GeometryRelation, minProcess, minProcess + averageTime);
                            }
                            else
                            {
                                StartCheckByLayer(featureWorkspace, geoObjectValue, _relatedObject, GeometryRelation, minProcess, minProcess + averageTime);
                            }
                            // Advances the progress start for the next layer even when this
                            // layer's check failed, because each check catches its own exceptions.
                            minProcess += averageTime;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Catches failures outside the per-layer checks, such as opening the workspace
                    // throwing; these are recorded and logged with the stack trace.
                    var errorMessage = $"规则[{checkRule.Name}]执行异常:{ex.Message}, 位置:{ex.StackTrace}。";
                    Check.CheckRecord checkRecord = Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule,
                        Check.enumRecordType.Unknown, Check.enumFaultType.Unknown, errorMessage);
                    RecordCollection.Add(checkRecord);
                    Log(Check.enumOperatorState.Other, Check.enumMessageType.Error, errorMessage, 80);
                }
                finally
                {
                    if (RecordCollection.RecordCount == 0)
                    {
                        Check.CheckRecord checkRecord = Check.CheckRecord.Create(base.CurrentCheckDataSource, base.CurrentCheckRule,
                        Check.enumRecordType.NoError, Check.enumFaultType.Unknown, $"没有错误。");
                        RecordCollection.Add(checkRecord);
                    }
                    Log(CurrentCheckDataSource, CurrentCheckRule, Check.enumOperatorState.Other, Check.enumMessageType.Undefined, $"开始输出{RecordCollection.RecordCount}检查意见。", 90);
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, Check.enumOperatorState.Complete, Check.enumMessageType.Undefined,
                        $"完成规则{checkRule.Name}的执行。", 100);
                };
            }
        }
        #endregion 检查基类函数     
    }

    /// <summary>
    /// 几何关系类型枚举
    /// </summary>
    [Flags]
    public enum EnumGeometryRelation
    {
        /// <summary>
        /// Values are distinct powers of two. For the standard relations, GetDisplayName puts each
        /// Display name into the record messages.
        /// </summary>
        [Display(Name = "相交(包含边界)")]
        Intersect = 1,
        [Display(Name = "相接（包含内接和外接）")]
        Touch = 2,
        [Display(Name = "相邻")]
        Adjoin = 4,
        [Display(Name = "交叉")]
        Cross = 8,
        [Display(Name = "被包含")]
        Within = 16,
        [Display(Name = "包含")]
        Contains = 32,
        /// <summary>
        /// Selecting this value makes the spatial-filter path use the DE-9IM patterns in
        /// CustomRelations; the two custom parameters are tied to it by their enable attributes.
        /// </summary>
        [Display(Name = "其它关系")]
        CustomRelation = 64
    }

}
