/*
 * Compares a change layer against baseline data and reports over-collected features and wrong
 * change-type values. For each rule, Execute resets the per-rule ID lists and then reads the Excel
 * table of allowed codes per collect layer. It checks that the change layers and collect layers
 * exist and finds the matching baseline database through the name mapping file. For polygon
 * collect layers, CheckPolygonLayer unions each current layer with its baseline layer. For point
 * collect layers, CheckPointLayer erases baseline points by the current layer. Both sort the
 * matched change-layer IDs into instance lists, which CheckChangeTypeAndSurplus then checks
 * against each feature's ChangeType value. OutMsg writes the records, and the temporary folder is
 * deleted after each rule.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.Office;
using DRAMELIO.TS.DltbbhType.Tools;


namespace DRAMELIO.TS.DltbbhType
{
    /// <summary>
    /// !!!!!本底数据在任何情况下都不允许进行修改
    /// </summary>
    [Operator("王小明", "细化采集逻辑一致性检查", "930b98cb-717a-4530-bad7-10df04a03c68", "F01", "/", Category = "城市空间监测", Remark = "检查地类图斑变化图层变化类型（changeType）字段填写的值是否正确、是否有漏才。")]
    [Version("王小明", "20231013", "添加地类图斑变化图层变化类型检查。")]
    [Version("王小明", "20231014", "变化图层多采集误报问题修改。")]
    class DltbbhTypeOp : CheckOperator
    {
        #region 常规参数

        /// <summary>
        /// 细化采集图层
        /// </summary>
        [Parameter("细化采集图层", typeof(GeoObjectValue), "常规设置", "细化采集图层", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, false, enumDatasetType.GeoRelationship)]
        public GeoObjectValue CollectObject { get; set; }

        /// <summary>
        /// 面积变化阈值
        /// </summary>
        [Parameter("面积变化阈值", typeof(double), "常规设置", "当两个图斑面积差值小于阈值时，认为两图斑几何无变化(默认1m²)", enumParameterType.Double, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue(8.069703782E-11)]
        public double AreaChangedThreshold { get; set; }
        #endregion

        #region 本底数据设置

        /// <summary>
        /// 地国项目第三方数据根目录
        /// </summary>
        [Parameter("本底数据目录", typeof(string), "本底数据设置", "本底数据（22年监测数据目录）存放的文件夹", enumParameterType.Folder, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        public string OriginDataFolder
        {
            // Execute joins this folder with a mapped data name and the name of the format enum to
            // form "{folder}\{name}.{format}". For GDB the path is tested as a directory, and for
            // MDB as a file.
            get; set;
        }

        /// <summary>
        /// 本底数据映射文件
        /// </summary>
        [Parameter("本底数据名称映射文件", typeof(string), "本底数据设置", "本底数据（22年监测数据目录）名称与检查数据名称映射文件", enumParameterType.OpenFile, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue("*.json")]
        public string OriginDataNameMappingFile { get; set; }

        /// <summary>
        /// 本底数据类型
        /// </summary>
        [Parameter("本底数据类型", typeof(TS.DltbbhType.Enum.EnumDataFormat), "本底数据设置", "本底数据格式（gdb，mdb）", enumParameterType.Double, CategoryDisplayOrder = 2, DisplayOrder = 3)]
        public TS.DltbbhType.Enum.EnumDataFormat OriginDataFomat { get; set; }

        /// <summary>
        /// 本底图层编码映射关系表
        /// </summary>
        [Parameter("本底细化采集图层编码映射关系表", typeof(string), "本底数据设置", "本底（2022）细化采集图层编码映射关系表，图层编码字段允许存在的编码",
            enumParameterType.OpenFile, CategoryDisplayOrder = 2, DisplayOrder = 4)]
        [ParameterDefaultValue("*.xlsx")]
        public string LayerCodeRelationFile { get; set; }
        /// <summary>
        /// Built once per operator instance from the base TempDirectory and a GUID in "N" form (32
        /// hex digits, no hyphens). The trailing backslash lets Execute append a file name
        /// directly. Execute deletes the whole folder recursively after every rule.
        /// </summary>
        private readonly string _tempFolder = string.Format(@"{0}\{1:N}\", TempDirectory, Guid.NewGuid());

        /// <summary>
        /// 面要素层名称
        /// </summary>
        private string _DTBBHALayer = "DLTBBHA";

        /// <summary>
        /// 点要素层名称
        /// </summary>
        private string _DTBBHPLayer = "DLTBBHP";

        /// <summary>
        /// 变化类型（changeType）字段名称
        /// </summary>
        private string _changeTypeFieldByCheckLayer = "ChangeType";

        /// <summary>
        /// 地类编码（DLBM）字段名称
        /// </summary>
        private string _codeFieldByCheckLayer = "DLBM";

        /// <summary>
        /// 图层编码关系字典
        /// </summary>
        private Dictionary<string, List<string>> _layerCodeInfos = new Dictionary<string, List<string>>();

        /// <summary>
        /// 线图层中未采集，变化图层“图斑变化类型”字段值
        /// </summary>
        private string _unCollectTag = "0";

        /// <summary>
        /// 线图层中减少，变化图层“图斑变化类型”字段值
        /// </summary>
        private string _reduceTag = "1";

        /// <summary>
        /// 线几何灭失，变化图层“图斑变化类型”字段值
        /// </summary>
        private string _missingTag = "3";

        /// <summary>
        /// 错误纠正删除图斑，变化图层“图斑变化类型”字段值
        /// </summary>
        private string _errorCorrectionTag = "9";
        #endregion


        /// <summary>
        /// 对变化图层来说，被细化采集线到了的点要素要素
        /// </summary>
        private List<string> _collectedBHPointId = new List<string>();

        /// <summary>
        /// 对变化图层来说，被细化采集线灭失的点要素要素
        /// </summary>
        private List<string> _collectedMissBHPointId = new List<string>();

        /// <summary>
        /// 对变化图层来说，被细化采集线到了的面要素要素
        /// </summary>
        private List<string> _collectedBHPolygonId = new List<string>();
        /// <summary>
        /// 对变化图层来说，存在着减少的要素
        /// </summary>
        private List<string> _collectedRecudeBHPolygonId = new List<string>();

        /// <summary>
        /// 对变基层图层并未发现几何变化或存在灭失的要素要素
        /// </summary>
        private List<string> _collectedNotChangeOrMissBHPolygonId = new List<string>();

        /// <summary>
        /// Sheet and column names that the code relation workbook must contain.
        /// ReadLayerCodeRelationFile throws, and so fails the rule, if the sheet or either column
        /// is missing.
        /// </summary>
        private string _tableName = "Sheet1";
        private string _colLayerName = "图层名称";
        private string _colCode = "编码";

        /// <summary>
        /// Set by Execute to a new GUID-named .gdb path inside _tempFolder before any layer check
        /// of a rule. The union and erase outputs are written there and then reopened by name.
        /// </summary>
        private string _tempDataBase;


        /// <summary>
        /// Opens the workspace and sorts each layer name in layerInfo into a point or polygon list.
        /// The enumDatasetType values in layerInfo are not read; only the keys are used. A layer
        /// missing from the workspace, or lacking a field listed in fieldsMustExist, is left out of
        /// both lists. Fields that are only in fields are reported but do not exclude the layer.
        /// Returns false when open fails, on an exception, or when any layer was left out. The out
        /// lists still hold every layer that passed.
        /// </summary>
        private bool VerifyLayer(string dataBasePath, Dictionary<string, enumDatasetType> layerInfo, int minProcess,
            out List<string> updatePointLayer, out List<string> updatePolygonLayer, List<string> fields = null, List<string> fieldsMustExist = null)
        {
            // The out lists are assigned before the try, so a caller gets non-null lists even when
            // opening throws.
            updatePointLayer = new List<string>();
            updatePolygonLayer = new List<string>();
            // A null required list becomes empty, so missing fields are then only reported and
            // never exclude a layer.
            fieldsMustExist = fieldsMustExist ?? new List<string>();
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    var pWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);
                    // Registered COM objects are released when the using block ends. This includes
                    // the workspace's feature workspace and every feature class opened in the
                    // loop.
                    comReleaser.ManageLifetime(pWorkspaceFactory);
                    var workspace = pWorkspaceFactory.OpenWorkspace(dataBasePath);
                    var pFWS = (workspace as IFeatureWorkspace);
                    comReleaser.ManageLifetime(pFWS);
                    if (pFWS == null)
                    {
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ending,
                            enumMessageType.Error, $"数据[{dataBasePath}]打开失败！",
                            minProcess);
                        var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                            enumRecordType.Error, enumFaultType.Data, $"数据[{dataBasePath}]打开失败！", minProcess);
                        RecordCollection.Add(errorRecord);
                        return false;
                    }
                    var notExistLayerNames = new List<string>();
                    foreach (var keyValue in layerInfo)
                    {
                        var key = keyValue.Key;
                        // Missing datasets are gathered and reported together in one record after
                        // the loop, not one record per layer.
                        if (!workspace.ExistsDataset(keyValue.Key, esriDatasetType.esriDTFeatureClass))
                        {
                            notExistLayerNames.Add(key);
                            continue;
                        }
                        var layer = pFWS.OpenFeatureClass(keyValue.Key);
                        comReleaser.ManageLifetime(layer);
                        bool existFields = true;
                        if (fields != null && fields.Count > 0)
                        {
                            List<string> lstFieldError = new List<string>();
                            foreach(var fieldName in fields)
                            {
                                // FindField returns -1 when the field is absent.
                                if (layer.FindField(fieldName) < 0)
                                {
                                    lstFieldError.Add(fieldName);
                                    // Only a missing field from the required list clears
                                    // existFields. A missing optional field still lets the layer
                                    // through.
                                    if (fieldsMustExist.Contains(fieldName)) existFields = false; //必填字段不存在
                                }
                            }
                            if (lstFieldError.Count > 0)
                            {
                                string msg1 = $"数据[{dataBasePath}]图层{keyValue.Key}缺失字段{String.Join("、", lstFieldError)}";
                                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ending,
                                enumMessageType.Error, msg1, minProcess);
                                var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                    enumRecordType.Error, enumFaultType.Data, msg1, minProcess);
                                RecordCollection.Add(errorRecord);
                            }
                        }
                        // Only point geometry goes to the point list. Every other shape type,
                        // polylines included, falls through to the polygon list when its fields
                        // pass.
                        if (layer.ShapeType == esriGeometryType.esriGeometryPoint & existFields)
                        {
                            updatePointLayer.Add(keyValue.Key);
                            continue;
                        }
                        if (existFields) updatePolygonLayer.Add(keyValue.Key);
                    }
                    if (notExistLayerNames.Count > 0)
                    {
                        var ex = $"数据[{dataBasePath}]缺失图层{string.Join("、", notExistLayerNames)}。";
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ending,
                                                    enumMessageType.Error, ex,
                                                    minProcess);
                        var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                            enumRecordType.Error, enumFaultType.Data, ex, minProcess);
                        RecordCollection.Add(errorRecord);
                    }

                    // A count mismatch means at least one layer was missing or lacked a required
                    // field. Execute judges by the list counts, not by this return value.
                    if (updatePointLayer.Count + updatePolygonLayer.Count != layerInfo.Count) return false;
                }
            }
            catch (Exception ex)
            {
                // The exception path records the stack trace in both the record and the log.
                string msg = "图层验证异常，原因：" + ex.Message + "，位置：" + ex.StackTrace + "。";
                var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                        enumRecordType.Error, enumFaultType.Data, msg, 0);
                RecordCollection.Add(errorRecord);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ending,
                                            enumMessageType.Error, msg,
                                            minProcess);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Rebuilds _layerCodeInfos as a map from layer name to the list of allowed code values.
        /// For example, rows (A, c1), (A, c2), (B, c3) give {A: [c1, c2], B: [c3]}. A repeated row
        /// adds the same code to the list again. The dictionary is reset first, so a failed read
        /// leaves it empty, and the false return makes Execute skip the rest of the rule.
        /// </summary>
        private bool ReadLayerCodeRelationFile(string filePath, int minProcess)
        {
            _layerCodeInfos = new Dictionary<string, List<string>>();
            try
            {
                // The extension test uses EndsWith, which is case-sensitive here, so a name ending
                // in ".XLSX" is rejected as not existing.
                if (!((filePath.EndsWith(".xlsx") || filePath.EndsWith(".xls")) && File.Exists(filePath)))
                    throw new Exception($"excel文件[{filePath}]不存在");
                // A null table is reported as the named sheet being absent from the workbook.
                var dt = ExcelHelper.ImportExcel(filePath, _tableName, true);
                if (dt == null) throw new Exception($"excel文件[{Path.GetFileName(filePath)}]不存在表{_tableName}");
                if (!dt.Columns.Contains(_colLayerName))
                    throw new Exception($"模板文件[{Path.GetFileName(filePath)}]未包含列“{_colLayerName}”，无法进行检查");
                if (!dt.Columns.Contains(_colCode))
                    throw new Exception($"模板文件[{Path.GetFileName(filePath)}]未包含列“{_colCode}”，无法进行检查");

                //DataRow
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    var row = dt.Rows[i];
                    string layerName = row[_colLayerName].ForceToString(true);
                    string code = row[_colCode].ForceToString(true);
                    // The first row for a layer creates its list, and later rows for the same
                    // layer add to it.
                    if (!_layerCodeInfos.ContainsKey(layerName))
                    {
                        _layerCodeInfos.Add(layerName, new List<string>() { code });
                    }
                    else _layerCodeInfos[layerName].Add(code);
                }
                return true;
            }
            catch (Exception ex)
            {
                string msg = "图层编码关系模板文件读取异常，原因：" + ex.Message;
                // The log entry carries the stack trace, while the record carries only the
                // message.
                Log(enumOperatorState.Running, enumMessageType.Error, msg + "，位置：" + ex.StackTrace + "。", minProcess);
                base.RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Data, msg + "。", 0));
            }
            return false;
        }

        /// <summary>
        /// 检查细化采集面图层
        /// </summary>
        private void CheckPolygonLayer(string databasePath, string layerName, string collectLayerByCurrent, string databastPathByOrigin, string collectLayerByOrigin,
            int minProcess, int maxProcess)
        {
            // Confirms that the baseline holds a polygon layer under collectLayerByOrigin, then
            // unions the current collect layer with it into the temporary database. Each union
            // piece that comes from a baseline feature is then matched to change-layer polygons
            // whose overlap area passes the threshold. The matched IDs are sorted into lost,
            // reduced and unchanged groups and appended to the instance lists.
            try
            {
                Log(enumOperatorState.Ending,
                    enumMessageType.Normal,
                    $"图层{collectLayerByCurrent}开始与本底图层{collectLayerByOrigin}进行联合操作...", minProcess);
                try
                {
                    // An open failure or a non-polygon baseline layer ends this layer's check with
                    // a warning in the log only. No record is added, so it does not appear in the
                    // written output.
                    var DTBBHPLayerByOrigin = OpenFeatureClass(databastPathByOrigin, collectLayerByOrigin, out var openErrorMsg);
                    if (DTBBHPLayerByOrigin == null) throw new Exception(openErrorMsg);
                    if (DTBBHPLayerByOrigin.ShapeType != esriGeometryType.esriGeometryPolygon)
                    {
                        var error = $"细化采集图层{collectLayerByCurrent}未在本底数据中找到对应的面图层{collectLayerByOrigin}";
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ending,
                            enumMessageType.Warning, error,
                            maxProcess);
                        return;
                    }
                }
                catch
                {
                    // Any exception while opening the baseline layer is handled the same way as a
                    // missing layer: a log warning and an early return.
                    var error = $"细化采集图层{collectLayerByCurrent}未在本底数据中找到对应的面图层{collectLayerByOrigin}";
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ending,
                        enumMessageType.Warning, error,
                        maxProcess);
                    return;
                }



                // Geoprocessing messages are buffered and logged only if the union fails.
                var gpLogList = new List<string>(); //工具箱执行日志
                var newLayerByUnion = $"{layerName}_{collectLayerByCurrent}_union";
                // The output is named from the change layer and the collect layer, so different
                // collect layers within one rule write different outputs to the same temporary
                // database.
                if (!GpTool.LayerUnion(databasePath, collectLayerByCurrent, "", databastPathByOrigin, collectLayerByOrigin, "", _tempDataBase, newLayerByUnion, (s) => { gpLogList.Add(s); }))
                {
                    gpLogList.ForEach(g => Log(enumOperatorState.Ending, enumMessageType.Normal, g, minProcess));
                    //并未解析出错误
                    string error = $"图层{collectLayerByCurrent}与图层{collectLayerByOrigin}联合操作执行失败，详情查看检查日志。";
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                        enumFaultType.Data, error);
                    RecordCollection.Add(record);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ending,
                        enumMessageType.Error, error,
                        maxProcess);
                    return;
                }

                var featureIdsByPartMiss = new List<string>();  //仅有部分要素灭失的id
                var featureIDs = new List<string>();            //所有相交的要素id
                var featureIdsByChanged = new List<string>();   //具有图斑变化类型“减少”的要素ID
                var featureIdsByNotChangeOrMiss = new List<string>(); //几何未变化或整体灭失的要素ID
                // Both area tables are keyed by OID as a string. GetLayerArea throws if a layer
                // cannot be opened, and that exception is caught by this method's outer catch.
                var CollectDataAttribute = GetLayerArea(databasePath, collectLayerByCurrent);// 监测数据图层属性信息_各自面积
                var CollectOriginDataAttribute = GetLayerArea(databastPathByOrigin, collectLayerByOrigin);// 本底图层属性信息_各自面积
                Log(enumOperatorState.Ending,
                                    enumMessageType.Normal,
                                    $"图层{collectLayerByCurrent}遍历联合结果，开始检查要素...", minProcess);
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    // The union output holds one FID field per input. Under the union tool's usual
                    // behaviour, a value of -1 marks a piece that lies outside that input.
                    var unionLayer = OpenFeatureClass(_tempDataBase, newLayerByUnion, out var openErrorMsg);
                    if (unionLayer == null) throw new Exception(openErrorMsg);
                    comReleaser.ManageLifetime(unionLayer);
                    var checkLayer = OpenFeatureClass(databasePath, layerName, out openErrorMsg);
                    if (checkLayer == null) throw new Exception(openErrorMsg);
                    comReleaser.ManageLifetime(checkLayer);
                    //FID_WJYGDH_bh_HDGDBNTBA_1
                    var unionOriginDataIdFieldName = collectLayerByOrigin.Equals(collectLayerByCurrent) ? $"FID_{collectLayerByOrigin}_1" : collectLayerByOrigin;
                    // Maps each baseline feature ID to the union piece OIDs it covers that lie
                    // outside every current feature, that is, the parts of baseline features
                    // missing from the current data. For example, baseline feature 7 split into
                    // piece 10 (also inside current feature 3) and piece 11 (baseline only) gives
                    // {"7": ["11"]}.
                    var dicCollectTypeByOriginDataIds = GetFeatureAttribute(unionLayer, unionOriginDataIdFieldName, $" {unionOriginDataIdFieldName} <> -1 AND FID_{collectLayerByCurrent} < 0");

                    // The change layer's DLBM index is used in every callback to filter matches by
                    // the allowed codes.
                    int codeFieldIndex = checkLayer.FindField(_codeFieldByCheckLayer);
                    var layerFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(layerFilter);
                    // Only pieces covered by some baseline feature are visited.
                    layerFilter.WhereClause = $"{unionOriginDataIdFieldName} <> -1";
                    layerFilter.SubFields =
                        $"{unionLayer.OIDFieldName},{unionLayer.ShapeFieldName},FID_{collectLayerByCurrent}, {unionOriginDataIdFieldName}";
                    var idFieldIndexByCollectCurrent = unionLayer.FindField($"FID_{collectLayerByCurrent}");
                    var idFieldIndexByCollectOrigin = unionLayer.FindField(unionOriginDataIdFieldName);
                    // A non-recycling cursor gives each feature its own object, which is
                    // registered with the releaser and whose shape is copied for searches and
                    // record locations.
                    var layerCursor = unionLayer.Search(layerFilter, false);
                    comReleaser.ManageLifetime(layerCursor);
                    IFeature feature = null;
                    while ((feature = layerCursor.NextFeature()) != null)
                    {
                        comReleaser.ManageLifetime(feature);
                        // Empty or null pieces have no location to search with and are skipped.
                        if (feature.Shape == null || feature.Shape.IsEmpty) continue;
                        //监测数据的ID
                        string inputPkValue = $"{feature.get_Value(idFieldIndexByCollectCurrent)}";
                        string outputPkValueByCollectOrigin = $"{feature.get_Value(idFieldIndexByCollectOrigin)}";   //本底数据ID
                        //记录仍与监测数据要素重叠的变化层要素
                        if (dicCollectTypeByOriginDataIds.ContainsKey(outputPkValueByCollectOrigin) && CollectDataAttribute.ContainsKey(inputPkValue))
                        {
                            // Reached for a piece that belongs to a current feature (its ID is in
                            // the area table) while its baseline feature also lost some area.
                            // Change-layer polygons meeting such a piece are marked as partly
                            // lost, which keeps them out of the whole-loss group built after the
                            // loop.
                            SearchIntersectFeature(feature.ShapeCopy, checkLayer, delegate (IFeature f)
                            {
                                string code = $"{f.get_Value(codeFieldIndex)}";//编码值
                                if (!_layerCodeInfos[collectLayerByCurrent].Contains(code)) return;//如果当前编码不在允许的编码中，过滤掉该编码
                                // The same polygon can be added many times, once for each piece it
                                // meets; the list is only used for membership tests.
                                featureIdsByPartMiss.Add($"{f.OID}");
                            }, esriSpatialRelEnum.esriSpatialRelIntersects);
                        }
                        //判断是否是灭失的
                        if (!dicCollectTypeByOriginDataIds.ContainsKey(outputPkValueByCollectOrigin)
                            || !dicCollectTypeByOriginDataIds[outputPkValueByCollectOrigin].Contains($"{feature.OID}")) continue;
                        // Reduced means baseline area minus current area exceeds the threshold, or
                        // there is no current feature at all. Example: with a threshold of 8.07e-11
                        // (about 1 m² in degrees), baseline 5e-6 and current 4e-6 count as
                        // reduced.
                        var shapeReduce = CollectDataAttribute.ContainsKey(inputPkValue) ? CollectOriginDataAttribute[outputPkValueByCollectOrigin] - CollectDataAttribute[inputPkValue] > AreaChangedThreshold : true;
                        // Pieces that reach this point were selected with FID_current below zero,
                        // so inputPkValue is a negative ID, which GetLayerArea's OID keys do not
                        // hold. The ternaries then give shapeReduce true and shapeNotChanged
                        // false. If a current area is found, unchanged needs an absolute
                        // difference below the threshold. For example, baseline 5e-6 and current
                        // 5e-6 + 1e-11 gives a difference of -1e-11, which is not a reduction and
                        // counts as unchanged.
                        var shapeNotChanged = CollectDataAttribute.ContainsKey(inputPkValue) ? Math.Abs(CollectOriginDataAttribute[outputPkValueByCollectOrigin] - CollectDataAttribute[inputPkValue]) < AreaChangedThreshold && !shapeReduce : false;
                        // These per-piece buffers are merged into the method lists only when
                        // exactly one change polygon matches the piece.
                        var notChangeOrMissTemp = new List<string>();
                        var shapeChangedTemp = new List<string>();
                        var idsByTemp = new List<string>();
                        // Collects the change polygons with allowed codes whose overlap with this
                        // lost piece exceeds the area threshold.
                        SearchIntersectFeature(feature.ShapeCopy, checkLayer, delegate (IFeature f)
                        {
                            string code = $"{f.get_Value(codeFieldIndex)}";//编码值
                            if (!_layerCodeInfos[collectLayerByCurrent].Contains(code)) return;//如果当前编码不在允许的编码中，过滤掉该编码
                            // The duplicate warning fires once per piece, on the second match, and
                            // names the first two IDs; a third match adds no further warning.
                            if (idsByTemp.Count == 1)
                            {
                                string feaureId = idsByTemp[0];
                                string msg = string.Format("本数据细化采集图层{0}要素{1}在变化层[{2}]找到多个几何部一致（或完全相同）的要素({3}、{4}...)",
                                    collectLayerByOrigin, outputPkValueByCollectOrigin, layerName, feaureId, f.OID);
                                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning,
                                enumFaultType.Data, msg, 0, GetGeometryCenter(feature.ShapeCopy)));
                            }

                            // The flags are the same for every match of one piece, so each
                            // matching polygon lands in the same group.
                            if (shapeReduce) shapeChangedTemp.Add($"{f.OID}");
                            if (shapeNotChanged) notChangeOrMissTemp.Add($"{f.OID}");
                            idsByTemp.Add($"{f.OID}");
                        }, esriSpatialRelEnum.esriSpatialRelIntersects);
                        // With two or more matches nothing is classified, but the IDs still reach
                        // featureIDs, so those polygons count as collected and can still join the
                        // whole-loss group.
                        switch (idsByTemp.Count)
                        {
                            case 0:
                                {
                                    // A lost baseline piece that no change polygon covers yields a
                                    // warning placed at the piece's label point.
                                    var msg = $"本底数据图层{collectLayerByOrigin}要素{outputPkValueByCollectOrigin}存在灭失，但在变化层[{layerName}]未找到对应要素，可能有误。";
                                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning,
                                        enumFaultType.Data, msg, 0, GetGeometryCenter(feature.ShapeCopy)));
                                    break;
                                }
                            case 1:
                                featureIdsByNotChangeOrMiss.AddRange(notChangeOrMissTemp);
                                featureIdsByChanged.AddRange(shapeChangedTemp);
                                break;
                        }
                        featureIDs.AddRange(idsByTemp);
                    }
                    //与监测数据要素均不重叠的视为整体灭失
                    var missAll = featureIDs.FindAll(v => !featureIdsByPartMiss.Contains(v));
                    // Polygons matched to a lost piece but never marked partly lost are treated as
                    // wholly lost. Example: polygon 4 matched piece 11 but met no piece that is
                    // still inside a current feature, so it must carry the uncollected, missing or
                    // error-correction tag.
                    featureIdsByNotChangeOrMiss.AddRange(missAll);
                    // Whole loss takes precedence: such polygons are dropped from the reduced
                    // group, so the reduce-tag rule is not applied to them.
                    featureIdsByChanged.RemoveAll(v => missAll.Contains(v));
                    // These lists are appended across every collect polygon layer of a rule and
                    // cleared per rule in Execute, so the polygon check sees the union over all layers.
                    _collectedBHPolygonId.AddRange(featureIDs);
                    _collectedRecudeBHPolygonId.AddRange(featureIdsByChanged);
                    _collectedNotChangeOrMissBHPolygonId.AddRange(featureIdsByNotChangeOrMiss);
                }
            }
            catch (Exception ex)
            {
                // Errors are recorded for this layer only and the method returns normally, so
                // Execute carries on with the next collect layer.
                var errorMsg = $"面图层{layerName}检查异常：" + ex.Message +
                              ", 位置:" + ex.StackTrace;
                var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.Error, enumFaultType.Data, errorMsg, 0);
                RecordCollection.Add(errorRecord);
                Log(enumOperatorState.Running, enumMessageType.Error, errorMsg, maxProcess);
            }
        }
        /// <summary>
        /// 检查细化采集点图层
        /// </summary>
        private void CheckPointLayer(string databasePath, string layerName, string collectLayerByCurrent,
            string databastPathByOrigin, string collectLayerByOrigin, int minProcess, int maxProcess)
        {
            // Confirms that the baseline holds a point layer, then erases baseline points by the
            // current collect layer. The baseline points left over are those no longer present in
            // the current data. Each leftover point is matched to change-layer points with allowed
            // codes, and the matched IDs are appended to the instance point lists.
            try
            {
                // Integer division splits the progress range into thirds; for example, 50 to 60
                // gives a step of 3. A range below 3 gives a step of 0.
                var stepLength = (maxProcess - minProcess) / 3;
                Log(enumOperatorState.Ending, enumMessageType.Normal,
                    $"图层{collectLayerByCurrent}]开始与本底图层{collectLayerByOrigin}进行擦除操作...",
                    minProcess);
                try
                {
                    // As in the polygon check, a missing or non-point baseline layer only logs a
                    // warning and returns without adding a record.
                    var collectOriginLayer = OpenFeatureClass(databastPathByOrigin, collectLayerByOrigin, out var openErrorMsg);
                    if (collectOriginLayer == null) throw new Exception(openErrorMsg);
                    if (collectOriginLayer.ShapeType != esriGeometryType.esriGeometryPoint)
                    {
                        var error = $"细化采集图层{collectLayerByCurrent}未在本底数据中找到对应的点图层{collectLayerByOrigin}";
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ending,
                            enumMessageType.Warning, error,
                            maxProcess);
                        return;
                    }
                }
                catch
                {
                    var error = $"细化采集图层{collectLayerByCurrent}未在本底数据中找到对应的点图层{collectLayerByOrigin}";
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ending,
                        enumMessageType.Warning, error,
                        maxProcess);
                    return;
                }

                var gpLogList = new List<string>(); //工具箱执行日志
                var newLayerByErase = $"{layerName}_{collectLayerByCurrent}_erase";
                // The baseline layer is the input and the current collect layer supplies the erase
                // features. The output therefore keeps the baseline geometry that the current
                // layer does not cover.
                if (!GpTool.Erase(databastPathByOrigin, collectLayerByOrigin, databasePath, collectLayerByCurrent,
                    _tempDataBase, newLayerByErase, (s) => { gpLogList.Add(s); }, -1d))
                {
                    gpLogList.ForEach(g =>
                        Log(enumOperatorState.Ending, enumMessageType.Normal, g, minProcess));
                    //并未解析出错误
                    string error = $"图层{collectLayerByCurrent}与图层{collectLayerByOrigin}擦除操作执行失败，详情请查看检查日志。";
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                        enumFaultType.Data, error);
                    RecordCollection.Add(record);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ending,
                        enumMessageType.Error, error,
                        maxProcess);
                    return;
                }

                var featureIdsByPartMiss = new List<string>();  //仅有部分要素灭失的id
                var featureIDs = new List<string>();            //所有相交的要素id

                // Progress is only advanced for logging, and the value is used by the next log
                // entry.
                minProcess = minProcess + stepLength;
                Log(enumOperatorState.Ending, enumMessageType.Normal,
                    $"图层{collectLayerByCurrent}开始遍历擦除结果...",
                    minProcess);
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    // This opens layerName, the change point layer that Execute passes, which is
                    // the layer that matches are searched in.
                    var CollectDataLayer = OpenFeatureClass(databasePath, layerName, out var openErrorMsg);
                    if (CollectDataLayer == null) throw new Exception(openErrorMsg);
                    comReleaser.ManageLifetime(CollectDataLayer);
                    //遍历临时图层-擦除后的结果专题
                    var temporaryLayer = OpenFeatureClass(_tempDataBase, newLayerByErase, out openErrorMsg);
                    if (temporaryLayer == null) throw new Exception(openErrorMsg);
                    comReleaser.ManageLifetime(temporaryLayer);
                    var layerFilter = new QueryFilterClass();
                    comReleaser.ManageLifetime(layerFilter);
                    // Only the OID and shape are needed, because each leftover point is used as a
                    // search geometry.
                    layerFilter.SubFields = temporaryLayer.OIDFieldName + ", " + temporaryLayer.ShapeFieldName;
                    var layerCursor = temporaryLayer.Search(layerFilter, false);
                    comReleaser.ManageLifetime(layerCursor);
                    // The DLBM index comes from the change layer, because the callback reads codes
                    // from its features.
                    int codeFieldIndex = CollectDataLayer.FindField(_codeFieldByCheckLayer);
                    IFeature feature = null;
                    while ((feature = layerCursor.NextFeature()) != null)
                    {
                        comReleaser.ManageLifetime(feature);
                        if (feature.Shape == null || feature.Shape.IsEmpty) continue;
                        var idsByTempLayer = new List<string>();
                        // A point target is not a polygon layer, so SearchIntersectFeature reports
                        // every intersecting change point with no area test.
                        SearchIntersectFeature(feature.ShapeCopy, CollectDataLayer, delegate (IFeature f)
                                {
                                    string code = $"{f.get_Value(codeFieldIndex)}";//编码值
                                    if (!_layerCodeInfos[collectLayerByCurrent].Contains(code)) return;//如果当前编码不在允许的编码中，过滤掉该编码
                                    // As in the polygon check, the duplicate warning fires once
                                    // per leftover point, on its second match.
                                    if (idsByTempLayer.Count == 1)
                                    {
                                        string feaureId = idsByTempLayer[0];
                                        string msg = $"本底细化采集图层{collectLayerByOrigin}此处要素在变化层[{layerName}]找到多个重叠的要素({feaureId}、{f.OID}...)";
                                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning,
                                            enumFaultType.Data, msg, 0, GetGeometryCenter(feature.ShapeCopy)));
                                    }
                                    idsByTempLayer.Add($"{f.OID}");
                                }, esriSpatialRelEnum.esriSpatialRelIntersects);
                        switch (idsByTempLayer.Count)
                        {
                            case 0:
                                {
                                    var msg = $"图层{collectLayerByCurrent}此处要素存在灭失，但在变化层[{layerName}]未找到对应要素，可能有误。";
                                    RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning,
                                        enumFaultType.Data, msg, 0, GetGeometryCenter(feature.ShapeCopy)));
                                    break;
                                }
                            case 1:
                                // Only single matches go into this list, and Execute later checks
                                // them against the uncollected, missing or error-correction tags.
                                featureIdsByPartMiss.AddRange(idsByTempLayer);
                                break;
                        }
                        // Every match, including multiple ones, counts as collected, so it is
                        // exempt from the over-collection warning.
                        featureIDs.AddRange(idsByTempLayer);
                    }
                    minProcess = minProcess + stepLength;

                    _collectedBHPointId.AddRange(featureIDs);
                    _collectedMissBHPointId.AddRange(featureIdsByPartMiss);
                }
            }
            catch (Exception ex)
            {
                // The exception is caught per layer, so the remaining point layers of the rule are
                // still checked.
                var errorMsg = $"点图层{layerName}检查异常：" + ex.Message + @", 位置:" + ex.StackTrace;
                var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.Error, enumFaultType.Data, errorMsg);
                RecordCollection.Add(errorRecord);
                Log(enumOperatorState.Running, enumMessageType.Error, errorMsg, maxProcess);
            }
        }

        /// <summary>
        /// 获取要素ID相对应的要素数量{要素id（工作图层要素），元组（ditCollectTypeByOriginDataId的键（联合图层的工作图层字段对应的要素ID），数量）}
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="fieldIdName">字段</param>
        /// <param name="whereClause">sql过滤</param>
        /// <returns></returns>
        private Dictionary<string, List<string>> GetFeatureAttribute(IFeatureClass featureClass, string fieldIdName, string whereClause)
        {
            // Groups OIDs by the value of fieldIdName across the rows that pass whereClause. For
            // example, rows (OID 10, value 7), (11, 7), (12, 8) give {"7": ["10", "11"], "8":
            // ["12"]}. Keys and values are strings, so they must be compared with string-formatted
            // IDs.
            var reValue = new Dictionary<string, List<string>>();
            using (ComReleaser comReleaser = new ComReleaser())
            {
                var layerFilter = new QueryFilterClass
                {
                    WhereClause = whereClause,
                    SubFields =
                        featureClass.OIDFieldName + ","
                        + fieldIdName
                };
                comReleaser.ManageLifetime(layerFilter);
                // A recycling cursor is used because each row's values are turned into strings
                // before the next row is fetched.
                var layerCursor = featureClass.Search(layerFilter, true);
                comReleaser.ManageLifetime(layerCursor);
                IFeature feature = null;
                int idIndex = featureClass.FindField(fieldIdName);
                while ((feature = layerCursor.NextFeature()) != null)
                {
                    comReleaser.ManageLifetime(feature);
                    // The same formatted value serves both as the lookup key and as the key of a
                    // new entry.
                    if (reValue.ContainsKey($"{feature.get_Value(idIndex)}"))
                    {
                        reValue[$"{feature.get_Value(idIndex)}"].Add($"{feature.OID}");
                        continue;
                    }

                    reValue.Add($"{feature.get_Value(idIndex)}", new List<string>() { $"{feature.OID}" });
                }
            }
            return reValue;
        }

        /// <summary>
        /// Calls callBack for each feature of featureClass that meets geometry under spatialRel.
        /// For a non-polygon target, every hit is reported. For a polygon target, a hit is reported
        /// only when the query geometry is itself a polygon and the 2D intersection area exceeds
        /// AreaChangedThreshold. Edge contacts and slivers are therefore not reported. A null or
        /// empty geometry returns at once without any callback.
        /// </summary>
        private void SearchIntersectFeature(IGeometry geometry, IFeatureClass featureClass, Action<IFeature> callBack, esriSpatialRelEnum spatialRel = esriSpatialRelEnum.esriSpatialRelIntersects)
        {
            if (geometry == null || geometry.IsEmpty) return;
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // When the geometry supports a spatial index, indexing is turned on and the index
                // rebuilt before the geometry is used in the search and in the Intersect calls.
                var spatialIndex = geometry as ISpatialIndex;
                if (spatialIndex != null)
                {
                    spatialIndex.AllowIndexing = true;
                    spatialIndex.Invalidate();
                    comReleaser.ManageLifetime(spatialIndex);
                }


                var spatialFilter = new SpatialFilter();
                comReleaser.ManageLifetime(spatialFilter);
                spatialFilter.Geometry = geometry;
                spatialFilter.SpatialRel = spatialRel;
                var layerCursor = featureClass.Search(spatialFilter, false);
                comReleaser.ManageLifetime(layerCursor);
                IFeature feature = null;
                // Only a polygon query geometry can be intersected in two dimensions. A point or
                // line query against a polygon layer reaches the later guard and reports nothing.
                var partShape = geometry.GeometryType == esriGeometryType.esriGeometryPolygon ? geometry as ITopologicalOperator : null;
                while ((feature = layerCursor.NextFeature()) != null)
                {
                    comReleaser.ManageLifetime(feature);
                    if (feature.Shape == null || feature.Shape.IsEmpty) continue;
                    if (featureClass.ShapeType != esriGeometryType.esriGeometryPolygon)
                    {
                        callBack?.Invoke(feature);
                        continue;
                    }
                    if (partShape == null) continue;
                    // The feature's shape is copied, so intersecting does not touch the cursor's
                    // geometry.
                    var intersectShape = partShape.Intersect(feature.ShapeCopy, esriGeometryDimension.esriGeometry2Dimension);
                    comReleaser.ManageLifetime(intersectShape);
                    if (intersectShape == null || intersectShape.IsEmpty) continue;
                    var copyShapeArea = intersectShape as IArea;
                    // The area threshold is reused here as the minimum shared area. For example,
                    // an overlap of 1e-12 stays below the default and is ignored.
                    if (copyShapeArea != null && copyShapeArea.Area > AreaChangedThreshold) callBack?.Invoke(feature);
                }
            }
        }

        /// <summary>
        /// 获取矢量图层下面每个要素的面积
        /// </summary>
        /// <param name="databasePath">数据库路径</param>
        /// <param name="layerName">图层名称</param>
        /// <returns>矢量图层下面每个要素的id（key）、（value）面积</returns>
        private Dictionary<string, double> GetLayerArea(string databasePath, string layerName)
        {
            // Returns each feature's area keyed by its OID as a string. Empty or null shapes get
            // an area of 0, so they still have a key. OIDs are unique within a feature class, so
            // Add does not meet a repeated key.
            Dictionary<string, double> dicsArea = new Dictionary<string, double>();
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // An open failure throws with the message from OpenFeatureClass, to be caught by
                // the calling check.
                var featureLayer = OpenFeatureClass(databasePath, layerName, out var openErrorMsg);
                if (featureLayer == null) throw new Exception(openErrorMsg);
                var layerQueryFilter = new QueryFilterClass();
                comReleaser.ManageLifetime(layerQueryFilter);
                // Only the OID and shape are fetched, because only area is computed.
                layerQueryFilter.SubFields = featureLayer.OIDFieldName + ", " + featureLayer.ShapeFieldName;
                var layerCursor = featureLayer.Search(layerQueryFilter, false);
                comReleaser.ManageLifetime(layerCursor);
                IFeature feature = null;
                while ((feature = layerCursor.NextFeature()) != null)
                {
                    comReleaser.ManageLifetime(feature);
                    if (feature.Shape == null || feature.Shape.IsEmpty)
                    {
                        dicsArea.Add($"{feature.OID}", 0);
                        continue;
                    }
                    dicsArea.Add($"{feature.OID}", (feature.Shape as IArea).Area);
                }
            }
            return dicsArea;
        }

        /// <summary>
        /// 检测图层:检测多采集及变化类型字段
        /// </summary>
        /// <param name="databasePath"></param>
        /// <param name="layerName"></param>
        /// <param name="checkFieldName"></param>
        /// <param name="shapeChangedFeatureIds">发生过变化的要素ID </param>
        /// <param name="shapeNotChangeOrMissFeatureIds">图斑变化类型为“不调查或灭失”的要素ID</param>
        /// <param name="collectedFeatureIds">(与变化层相比较的)细化采集图层过滤出来的要素ID</param>
        /// <param name="minProcess"></param>
        private void CheckChangeTypeAndSurplus(string databasePath, string layerName, string checkFieldName, List<string> shapeChangedFeatureIds, List<string> shapeNotChangeOrMissFeatureIds, List<string> collectedFeatureIds, int minProcess)
        {
            // Walks every feature of the layer and raises up to three warnings for it. The first
            // is possible over-collection when its OID is not in collectedFeatureIds. The second
            // is a wrong tag when it is in the reduced list and its tag is neither the reduce nor
            // the error-correction value. The third is a wrong tag when it is in the
            // unchanged-or-lost list and its tag is not the uncollected, missing or
            // error-correction value. A feature in both lists tagged with the reduce value gets
            // the third warning only.
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    var featureLayer = OpenFeatureClass(databasePath, layerName, out var openErrorMsg);
                    if (featureLayer == null) throw new Exception(openErrorMsg);
                    // When the change-type field is missing, it is left out of SubFields and
                    // tagValue stays empty.
                    int idx = featureLayer.FindField(checkFieldName);
                    var queryLayer = new QueryFilterClass();
                    queryLayer.SubFields = idx < 0
                        ? featureLayer.OIDFieldName + ", " + featureLayer.ShapeFieldName
                        : featureLayer.OIDFieldName + ", " + featureLayer.ShapeFieldName + ", " + checkFieldName;
                    var layerCursor = featureLayer.Search(queryLayer, false);
                    comReleaser.ManageLifetime(layerCursor);
                    IFeature ifeature = null;
                    while ((ifeature = layerCursor.NextFeature()) != null)
                    {
                        comReleaser.ManageLifetime(ifeature);
                        string oid = $"{ifeature.OID}";
                        // Trimming lets a value padded with spaces still match a tag, and a null
                        // value formats as an empty string.
                        string tagValue = idx > -1 ? $"{ifeature.get_Value(idx)}".Trim() : "";
                        // Membership tests use string OIDs, matching how the check methods filled
                        // the lists.
                        if (!collectedFeatureIds.Contains(oid))
                        {
                            var msg = $"图层{layerName}要素{oid}可能存在多采集。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                enumRecordType.Warning, enumFaultType.Data, msg,
                                0, GetGeometryCenter(ifeature.ShapeCopy)));
                        }


                        // With the reduce or error-correction tag the feature passes; any other
                        // value, empty included, is reported.
                        if (idx > 0 && shapeChangedFeatureIds.Contains(oid) && !(tagValue.Equals(_reduceTag) || tagValue.Equals(_errorCorrectionTag)))
                        {
                            var msg = $"图层{layerName}要素{oid}字段[{checkFieldName}={tagValue}]填写错误，应为“{_reduceTag}”或“{_errorCorrectionTag}”，要素几何发生变化。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                enumRecordType.Warning, enumFaultType.Data, msg, 0, GetGeometryCenter(ifeature.ShapeCopy)));

                        }

                        // The error-correction tag is accepted in both rules, so it can never
                        // raise a tag warning.
                        if (idx > 0 && shapeNotChangeOrMissFeatureIds.Contains(oid) && !(tagValue.Equals(_unCollectTag) || tagValue.Equals(_missingTag) || tagValue.Equals(_errorCorrectionTag)))
                        {
                            var msg = $"图层{layerName}要素{oid}字段[{checkFieldName}={tagValue}]填写错误，应为“{_unCollectTag}”或“{_missingTag}”或“{_errorCorrectionTag}”，要素整体灭失或几何未发生变化。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                enumRecordType.Warning, enumFaultType.Data, msg, 0, GetGeometryCenter(ifeature.ShapeCopy)));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure ends the walk for this layer, but the records already added stay in
                // the collection.
                var errorMsg = $"图层{layerName}多采集及变化类型字段检查异常：" + ex.Message +
                               ", 位置:" + ex.StackTrace;
                var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                    enumRecordType.Error, enumFaultType.Data, errorMsg, 0);
                RecordCollection.Add(errorRecord);
                Log(enumOperatorState.Running, enumMessageType.Error, errorMsg, minProcess);
            }
        }

        /// <summary>
        /// 输出错误信息
        /// </summary>
        /// <param name="ruleName"></param>
        private void OutMsg(string ruleName)
        {
            // An empty collection gets an OK record, so every rule writes at least one record.
            if (RecordCollection.RecordCount == 0)
            {
                var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.OK,
                    enumFaultType.Data, "没有错误。");
                RecordCollection.Add(record);
            }
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ending, enumMessageType.Normal,
                string.Format("开始输出{0}检查意见。", RecordCollection.RecordCount), 90);
            // Records are written per rule and then cleared. Execute also clears them at the start
            // of each rule.
            CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Normal, enumMessageType.Normal, string.Format("完成{0}的执行。", ruleName), 100);
        }

        private IFeatureClass OpenFeatureClass(string dataBasePath, string layer, out string msg)
        {
            // Returns null with a message when the path does not open as a feature workspace or
            // the dataset does not exist. The factory and workspace are released when the using
            // block ends. The returned feature class is not registered here, so callers that
            // release it do so with their own ComReleaser.
            msg = "";
            using (ComReleaser comReleaser = new ComReleaser())
            {
                var pWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);
                var workspace = pWorkspaceFactory.OpenWorkspace(dataBasePath);
                var pFWS = (workspace as IFeatureWorkspace);
                if (pFWS == null)
                {
                    msg = $"数据[{dataBasePath}]打开失败！";
                    return null;
                }
                comReleaser.ManageLifetime(workspace);
                comReleaser.ManageLifetime(pWorkspaceFactory);
                comReleaser.ManageLifetime(pFWS);
                if (!workspace.ExistsDataset(layer, esriDatasetType.esriDTFeatureClass))
                {
                    msg = $"数据[{dataBasePath}]中未找到图层{layer}。";
                    return null;
                }
                var featureClass = pFWS.OpenFeatureClass(layer);
                return featureClass;
            }
        }

        private IGeometry GetGeometryCenter(IGeometry geometry)
        {
            // Point input returns the same point object. A polyline gives the point halfway along
            // its length, for example 5 along a line of length 10. A polygon gives its label
            // point. Any other geometry gives the new point unchanged.
            IPoint center = new PointClass();
            if (geometry is IPoint point)
            {
                center = point;
            }
            else if (geometry is IPolyline polyline)
            {
                var length = polyline.Length;
                // With asRatio false, length / 2 is an absolute distance along the line.
                polyline.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, center);
            }
            else if (geometry is IPolygon polygon)
            {
                var area = polygon as IArea;
                if (area != null)
                {
                    try
                    {
                        // A label point failure is swallowed, leaving the new point as the
                        // location.
                        center = area.LabelPoint;
                    }
                    catch
                    {
                    }
                }
            }

            // Falls back to a point at 0, 0 if the label point came back null.
            var reshape = center ?? new PointClass() { X = 0, Y = 0 };
            return reshape;
        }


        /// <summary>
        /// 检查按钮对应的函数
        /// </summary>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            errorMsg = "";
            return true;//规则验证无需进行检查
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            Log(enumOperatorState.Ending, enumMessageType.Normal, "开始执行检查...", 0);

            // Each rule runs on its own: records, the five ID lists and CurrentCheckRule are reset
            // before anything is read.
            foreach (ICheckRule checkRule in ruleCollection)
            {
                RecordCollection.Clear();
                _collectedBHPointId.Clear();
                _collectedMissBHPointId.Clear();
                _collectedBHPolygonId.Clear();
                _collectedRecudeBHPolygonId.Clear();
                _collectedNotChangeOrMissBHPolygonId.Clear();
                CurrentCheckRule = checkRule;
                Log(enumOperatorState.Ending, enumMessageType.Normal, $"规则{checkRule.Name}开始检查...", 0);
                try
                {
                    // ParseRuleParameter fills this operator's parameter properties from the rule.
                    // On failure the rule is skipped, but the finally block still writes the error
                    // record.
                    if (!ParseRuleParameter(checkRule, out string msg))
                    {
                        Log(enumOperatorState.Running, enumMessageType.Error, $"规则参数解析失败，原因：{msg}。", 80);
                        var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                        enumFaultType.Data, $"规则参数解析失败，原因：{msg}。");
                        RecordCollection.Add(errorRecord);
                        continue;
                    }

                    this.Log(enumOperatorState.Ending, enumMessageType.Normal, "规则参数解析成功，读取图层编码关系表...", 1);

                    // Must run before the layer checks, because their callbacks index
                    // _layerCodeInfos by collect layer name. A layer absent from the table throws
                    // there, which is caught per layer and recorded as an error.
                    if (!ReadLayerCodeRelationFile(LayerCodeRelationFile, 0)) continue;
                    Log(enumOperatorState.Ending, enumMessageType.Normal, $"图层编码关系表读取完成，开始验证图层是否存在...", 5);
                    var layerInfos = new Dictionary<string, enumDatasetType>();
                    // The change polygon and change point layers are checked together. Only their
                    // names matter to VerifyLayer.
                    layerInfos.Add(_DTBBHALayer, enumDatasetType.TS_CoveredArea);
                    layerInfos.Add(_DTBBHPLayer, enumDatasetType.GDB_FeatureClass);

                    // Both ChangeType and DLBM are looked for, but only DLBM must exist. The
                    // output named as points holds whichever change layer is point-shaped. Only
                    // the counts are tested below, and later steps use the fixed layer names.
                    VerifyLayer(checkDataSource.FullPath, layerInfos, 2, out var DTBBHALayerPoint, out var DLTBBHALayerPolygon, new List<string> { _changeTypeFieldByCheckLayer, _codeFieldByCheckLayer }, new List<string> {_codeFieldByCheckLayer });
                    // The rule stops only when neither change layer passed. Polygon and point
                    // checks are then gated by the collect layer counts.
                    if (DTBBHALayerPoint.Count < 1 && DLTBBHALayerPolygon.Count < 1)
                    {
                        var msgText = "地类图斑变化图层都不存在，检查停止";
                        Log(enumOperatorState.Running, enumMessageType.Error, msgText, 3);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                    enumRecordType.Error, enumFaultType.Data, msgText, 0));
                        continue;
                    }

                    //取到细化采集图层并判断图层是否存在
                    var checkLayer = new Dictionary<string, enumDatasetType>();
                    // Repeated dataset names are kept once, and their type values are not used by
                    // VerifyLayer.
                    foreach (var datasetObject in CollectObject.DatasetObjects)
                    {
                        if (checkLayer.ContainsKey(datasetObject.Name)) continue;
                        checkLayer.Add(datasetObject.Name, datasetObject.Type);
                    }

                    // Collect layers are checked only for existence and sorted by shape, with no
                    // field requirements.
                    VerifyLayer(checkDataSource.FullPath, checkLayer, 3, out var collectLayerPoint, out var collectLayerPolygon);
                    if (collectLayerPoint.Count < 1 && collectLayerPolygon.Count < 1)
                    {
                        var msgText = "细化采集图层都不存在，检查停止";
                        Log(enumOperatorState.Running, enumMessageType.Error, msgText, 3);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                    enumRecordType.Error, enumFaultType.Data, msgText, 0));
                        continue;
                    }

                    if (!Directory.Exists(OriginDataFolder))
                    {
                        var msgText = $"本底数据目录[{OriginDataFolder}]不存在";

                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                            enumFaultType.Data, msgText, 0);
                        RecordCollection.Add(record);
                        Log(enumOperatorState.Running, enumMessageType.Error, msgText, 80);
                        continue;
                    }

                    //获取本底数据的名称
                    var checkDataSourceOriginNames = OutterDataParseTool.GetOutterMappingName(OriginDataNameMappingFile, Path.GetFileNameWithoutExtension(checkDataSource.FullPath));
                    if (checkDataSourceOriginNames == null || checkDataSourceOriginNames.Count < 1)
                    {
                        var msgText = $"未在映射文件[{Path.GetFileName(OriginDataNameMappingFile)}]中找到数据[{Path.GetFileNameWithoutExtension(checkDataSource.FullPath)}]对应的本底数据名称！";
                        Log(enumOperatorState.Ending, enumMessageType.Warning, msgText, 80);
                        var record = CheckRecord.Create(CurrentCheckDataSource,
                            CurrentCheckRule, enumRecordType.Error, enumFaultType.Data, msgText, 0);
                        RecordCollection.Add(record);
                        continue;
                    }

                    //获取本底数据中存在的数据名称
                    var ckDsOriginName = checkDataSourceOriginNames.Find((v) => (OriginDataFomat.Equals(TS.DltbbhType.Enum.EnumDataFormat.GDB) && Directory.Exists(string.Format(@"{0}\{1}.{2}", OriginDataFolder, v, OriginDataFomat)))
                    || (OriginDataFomat.Equals(TS.DltbbhType.Enum.EnumDataFormat.MDB) && File.Exists(string.Format(@"{0}\{1}.{2}", OriginDataFolder, v, OriginDataFomat))));
                    if (string.IsNullOrWhiteSpace(ckDsOriginName))
                    {
                        var msgText = $"本底数据目录下数据[{string.Join("或", checkDataSourceOriginNames)}]不存在！";
                        Log(enumOperatorState.Ending, enumMessageType.Warning, msgText, 80);
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Data, msgText, 0);
                        RecordCollection.Add(record);
                        continue;
                    }
                    // The candidate name is replaced by its full path, which the layer checks
                    // receive as the baseline database.
                    ckDsOriginName = string.Format(@"{0}\{1}.{2}", OriginDataFolder, ckDsOriginName, OriginDataFomat);

                    // A fresh GUID-named geodatabase path per rule keeps union and erase outputs
                    // from different rules apart.
                    _tempDataBase = string.Format(@"{0}T{1:N}.gdb", _tempFolder, Guid.NewGuid());
                    var start = 15;
                    int step;
                    if (collectLayerPolygon.Count > 0)
                    {
                        // Polygon layers share the progress range from 15 to 55 by integer
                        // division. For example, 3 layers get a step of 13 and start at 15, 28 and
                        // 41. More than 40 layers give a step of 0.
                        step = 40 / collectLayerPolygon.Count;
                        Log(enumOperatorState.Ending, enumMessageType.Normal, $"开始检查细化采集面图层...", 10);
                        foreach (var layer in collectLayerPolygon)
                        {
                            // The same collect layer name is passed for the current and the
                            // baseline layer, so the baseline must hold a layer of that name.
                            CheckPolygonLayer(checkDataSource.FullPath, _DTBBHALayer, layer, ckDsOriginName, layer, start, start + step);
                            start += step;
                        }
                        Log(enumOperatorState.Ending, enumMessageType.Normal, $"图层{_DTBBHALayer}开始检查多采集及变化类型字段...", start);
                        // Runs once after all polygon layers, because the ID lists gather matches
                        // across every collect polygon layer.
                        CheckChangeTypeAndSurplus(checkDataSource.FullPath, _DTBBHALayer, _changeTypeFieldByCheckLayer, _collectedRecudeBHPolygonId, _collectedNotChangeOrMissBHPolygonId, _collectedBHPolygonId, start);
                    }

                    // With no point collect layers the rule ends here. The finally block still
                    // writes the output and deletes the temporary folder.
                    if (collectLayerPoint.Count < 1)
                    {
                        continue;
                    }
                    Log(enumOperatorState.Ending, enumMessageType.Normal, $"开始检查细化采集点图层...", 50);
                    // Point layers share the range from 50 to 80; for example, 4 layers get a step
                    // of 7.
                    step = 30 / collectLayerPoint.Count; start = 50;
                    foreach (var layer in collectLayerPoint)
                    {
                        CheckPointLayer(checkDataSource.FullPath, _DTBBHPLayer, layer, ckDsOriginName, layer, start, start + step);
                        start += step;
                    }
                    Log(enumOperatorState.Ending, enumMessageType.Normal, $"图层{_DTBBHPLayer}开始检查多采集及变化类型字段...", start);
                    // Points pass an empty reduced list, so only the over-collection warning and
                    // the unchanged-or-lost tag rule apply to them.
                    CheckChangeTypeAndSurplus(checkDataSource.FullPath, _DTBBHPLayer, _changeTypeFieldByCheckLayer, new List<string>(), _collectedMissBHPointId, _collectedBHPointId, start);

                }
                catch (Exception ex)
                {
                    // Any unexpected exception is recorded against the rule, and the finally block
                    // still writes it.
                    var msgText = "规则[" + checkRule.Name + "]执行异常：" + ex.Message +
                                  ", 位置:" + ex.StackTrace;
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                 enumRecordType.Error, enumFaultType.Data, msgText);
                    RecordCollection.Add(record);
                    Log(enumOperatorState.Running, enumMessageType.Error, msgText, 80);
                }
                finally
                {
                    // Output is written for every rule, including rules skipped by a continue.
                    OutMsg(checkRule.Name);
                    // The temporary folder and all geodatabases in it are removed, and any
                    // deletion error is ignored.
                    try { Directory.Delete(_tempFolder, true); }
                    catch { }
                }
            }
        }

    }
}
