/*
 * Checks whether the ChangeType and GXSJ fields of each supplementary layer agree with how its
 * features changed since the previous year's monitoring database. Execute finds the matching
 * previous-year gdb through a name-mapping file. It then runs, for each layer, the ArcGIS Identity
 * tool into a temporary file geodatabase (LayerIdentity) and then ChangedLogicalCheck. That method
 * reads the check, base and identity feature classes into FeatureInfo and RelationInfo lists,
 * classifies each check feature in CreateChangedResult, and lets OutResult compare attributes and
 * add warning records. The per-layer size tolerance lives in the shared field _tolerance, and all
 * findings go to RecordCollection, which is written once per rule.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.AnalysisTools;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.Geoprocessor;

// ReSharper disable PossibleNullReferenceException

#endregion

namespace DRAMELIO.TS.BCLogical {
    /// <summary>
    /// The Remark gives the ChangeType codes that OutResult enforces: "-" for default, 0 for
    /// attribute change, 1 for geometry change, and 2 or 3 for new features.
    /// </summary>
    [Operator("tortavan", "补充层变化逻辑检查", "8aeea70f-a5f2-40c5-8850-6e19fd961d83", "F01", "/", Category = "城市空间监测",
        Remark = "检查补充层ChangeType、GXSJ填写逻辑的正确（-：默认；0：属性变化；1：几何变化；2或3：新增要素）。注：\r\n" +
                 "1、未变化的要素，ChangeType和GXSJ填原值；\r\n" +
                 "2、微调、合并、打断、整体偏移、换层，ChangeType填默认值，GXSJ填2024；\r\n")]
    [Version("tortavan", "20221225", "添加排除字段及几何变化阈值参数。")]
    [Version("tortavan", "20221226", "数值型字段属性对比修改。")]
    [Version("tortavan", "20230808", "修改检查算法，采用标识工具检查。")]
    [Version("tortavan", "20230908", "修复数据标识后要素id可能获取异常的问题。")]
    [Version("tortavan", "20230926", "长度计算修改。")]
    [Version("tortavan", "20240617", "24年算子检查内容更新。")]
    [Version("tortavan", "20240626", "添加更新时间检查。")]
    [Version("tortavan", "20240722", "添加跨层移动和整体偏移检查。")]
    [Version("mitefen", "20240727", "修改检查逻辑。")]



    internal class BCLogicalOp : CheckOperator {
        #region 自定义方法

        /// <summary>
        /// 将Geoprocessor执行结果打印到消息框
        /// </summary>
        private static Action<string> _outMsgAction = null;
        /// <summary>
        /// Static result slot written by GpMessage when the tool finishes and read by Identity to
        /// decide success; because it and _outMsgAction are static, all instances and all calls
        /// share them, and each Identity call replaces the message callback.
        /// </summary>
        private static IGeoProcessorResult _gpResult = null;

        /// <summary>
        /// Handler attached to ToolExecuted: it keeps the result for Identity's status test and
        /// forwards every message, with null messages turned into empty strings, to the callback
        /// Identity stored.
        /// </summary>
        public static void GpMessage(object sender, ToolExecutedEventArgs e) {
            _gpResult = e.GPResult;
            if (_gpResult == null) return;
            for (var i = 0; i < _gpResult.MessageCount; i++) _outMsgAction?.Invoke(_gpResult.GetMessage(i) ?? "");
        }

        /// <summary>
        /// 对指定的两个图层进行标识工具操作
        /// </summary>
        /// <param name="inLayer">第一个要素图层路径</param>
        /// <param name="identityLayer">第二个要素图层路径</param>
        /// <param name="outputLayer">标识结果图层</param>
        /// <param name="joinAttributesType">字段连接方式</param>
        /// <param name="debugMsgAction">输出日志</param>
        /// <returns>执行是否成功</returns>
        public static bool Identity(string inLayer, string identityLayer, string outputLayer,
            string joinAttributesType = "All", Action<string> debugMsgAction = null, double tolerance = -1) {
            // Stored in the static field so the static GpMessage handler can reach the caller's
            // logger.
            _outMsgAction = debugMsgAction;
            try {
                // Disposing the releaser frees the geoprocessor and the tool object whichever way
                // the block is left.
                using (ComReleaser comReleaser = new ComReleaser()) {
                    Geoprocessor geoProcess = new Geoprocessor {
                        OverwriteOutput = true,
                    };
                    // ArcGIS线程和VSTO线程隔离无法获取GPMessage，需手动 +=
                    geoProcess.ToolExecuted += GpMessage;
                    // OverwriteOutput is set so an existing output class of the same name is
                    // replaced instead of failing the tool.
                    comReleaser.ManageLifetime(geoProcess);
                    Identity identity = new Identity {
                        in_features = inLayer,
                        identity_features = identityLayer,
                        join_attributes = joinAttributesType
                    };
                    // The default of -1 means the tool's own cluster tolerance is kept; 0 or any
                    // positive value is passed through.
                    if (tolerance >= 0) {
                        identity.cluster_tolerance = tolerance;
                    }
                    identity.out_feature_class = outputLayer;
                    comReleaser.ManageLifetime(identity);
                    _outMsgAction?.Invoke("开始执行GP [identity]...");
                    comReleaser.ManageLifetime(_gpResult);
                    try {
                        // Any exception from the tool run is turned into a false return; messages
                        // already sent to the callback stay with the caller.
                        geoProcess.Execute(identity, null);
                    }
                    catch {
                        return false;
                    }

                    // Success needs both a result from the ToolExecuted event and a succeeded job
                    // status; a missing result counts as failure.
                    if (_gpResult == null || _gpResult.Status != esriJobStatus.esriJobSucceeded) return false;
                }
            }
            finally {
                // Runs on every exit path, including the early false returns, so COM wrappers that
                // are no longer referenced are finalized before the output gdb is read.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            return true;
        }
        
        /// <summary>
        /// Accepts every rule here; parameter problems are found by ParseRuleParameter inside
        /// Execute and reported there as error records.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg) {
            errorMsg = string.Empty;
            return true;
        }


        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources,
            ICheckRuleCollection ruleCollection) {
            // One temporary folder per Execute call; the finally block of each rule deletes it,
            // and CreateGeoDataBase recreates the parent folder when a later rule needs it.
            var tempDir = $"{TempDirectory}\\{Guid.NewGuid():N}\\";
            // Each rule runs on its own: records are cleared first, and the finally block writes
            // whatever the rule produced.
            foreach (ICheckRule checkRule in ruleCollection) {
                RecordCollection.Clear();
                CurrentCheckRule = checkRule;
                Log(enumOperatorState.Executing, enumMessageType.Info, "开始执行" + checkRule.Name + "...", 1);
                try {
                    // A parse failure adds an error record and skips the rule; continue still
                    // passes through the finally block, so that record is written.
                    if (!ParseRuleParameter(checkRule, out string errorMsg)) {
                        string msg = "规则参数解析失败，原因:" + errorMsg + "。";
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                            enumFaultType.None, msg);
                        RecordCollection.Add(record);
                        Log(enumOperatorState.Failed, enumMessageType.Error, msg, 80);
                        continue;
                    }
                    //根据配置的映射关系获取上一年度监测成果库appgdb名称
                    var fileName = Path.GetFileNameWithoutExtension(checkDataSource.FullPath);
                    // The check gdb's file name without extension is looked up in the mapping file
                    // to get candidate names for the previous-year gdb.
                    List<string> outterFolderNames = OutterDataParseTool.GetOutterMappingName(OriginDataMappingFile, fileName);
                    // No mapping means there is nothing to compare against, so the rule stops with
                    // an error record instead of an exception.
                    if (outterFolderNames == null || outterFolderNames.Count < 1) {
                        string errMessage = "在文件'" + Path.GetFileName(checkDataSource.FullPath) + "'中未找到'" + fileName + "'的映射名称,请核实检查数据名称和配置！";
                        Log(enumOperatorState.Executing, enumMessageType.Warning, errMessage, 50);
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, errMessage);
                        RecordCollection.Add(record);
                        continue;
                    }
                    // The first candidate, in mapping order, whose "<name>.gdb" folder exists
                    // under OriginDataFolder is used; for example, with candidates A and B where
                    // only B.gdb exists, B is chosen.
                    string outterGdbName = outterFolderNames.Find(v => Directory.Exists(OriginDataFolder + "\\" + $"{v}.gdb"));
                    if (string.IsNullOrWhiteSpace(outterGdbName)) {
                        string errMessage = "在文件夹'" + OriginDataFolder + "'下未找到名为'" + string.Join("或", outterFolderNames) + "'的上一年度监测数据库，停止检查！";
                        Log(enumOperatorState.Executing, enumMessageType.Warning, errMessage, 80);
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, errMessage);
                        RecordCollection.Add(record);
                        continue;
                    }
                    // About 70 progress points are shared evenly among the layers by integer
                    // division: 3 layers give 23 each and more than 70 layers give 0; with no
                    // dataset objects the division throws and the catch below records it.
                    int split = 70 / CheckObject.DatasetObjects.Count();
                    int processIndex = 1;
                    // One identity geodatabase serves every layer of this rule, and each layer
                    // writes its own output class into it.
                    string lyrIdentityGdb = $"{tempDir}\\{Guid.NewGuid():N}.gdb";
                    foreach(var item in CheckObject.DatasetObjects) {
                        // Progress inside a layer is processIndex plus a fraction of its share:
                        // with processIndex 1 and split 23, 1 + 2.3 rounds to 3.
                        Log(enumOperatorState.Executing, enumMessageType.Info, "开始检查图层'" + item.Name + "'...", Convert.ToInt32(processIndex + split * 0.1));
                        // For layer LRDL the identity output is named "LRDL_LRDL_identity".
                        string idLyrName = item.Name + "_" + item.Name + "_identity";
                        //当前图层的标识操作
                        if (!LayerIdentity(checkDataSource.FullPath, item.Name, OriginDataFolder + "\\" + outterGdbName + ".gdb", item.Name, lyrIdentityGdb, idLyrName, Convert.ToInt32(processIndex + split * 0.1))) {
                            // LayerIdentity has already logged and recorded the reason; progress
                            // still moves on to the next layer's share.
                            processIndex += split;
                            continue;
                        }
                        // Runs only after a successful identity, because ChangedLogicalCheck reads
                        // the output class that step created.
                        Log(enumOperatorState.Executing, enumMessageType.Info, "计算图层'" + item.Name + "'与上一年度监测数据的空间关系...", Convert.ToInt32(processIndex + split * 0.6));
                        //关系查找，提取变化关系，判断变化逻辑
                        if (!ChangedLogicalCheck(checkDataSource.FullPath, item.Name, OriginDataFolder + "\\" + outterGdbName + ".gdb", item.Name, lyrIdentityGdb, idLyrName, Convert.ToInt32(processIndex + split * 0.6))) {
                            processIndex += split;
                            continue;
                        }
                        // Reached only when both steps returned true.
                        Log(enumOperatorState.Executing, enumMessageType.Ok, "图层[" + item.Name + "]检查完成！", processIndex + split);
                        // Frees COM wrappers from this layer before the next layer opens its own
                        // feature classes.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        processIndex += split;
                    }
                }
                catch (Exception exception) {
                    // An exception in any layer ends the whole rule, not just that layer, and
                    // becomes one error record with its message.
                    string errorMsg = "规则[" + checkRule.Name + "]执行异常:" + exception.Message;
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, errorMsg + "。");
                    RecordCollection.Add(record);
                    Log(enumOperatorState.Executing, enumMessageType.Error, errorMsg + ", 位置:" + exception.StackTrace + "。", 80);
                }
                finally {
                    // A rule that produced no records gets a single "Right" record, so the output
                    // always has at least one entry per rule.
                    if (RecordCollection.RecordCount == 0) {
                        var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Right, enumFaultType.None, "没有错误。");
                        RecordCollection.Add(record);
                    }
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Info, $"开始输出{RecordCollection.RecordCount}检查意见。", 90);
                    // Records are written and then cleared so the next rule starts empty.
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Succeed, enumMessageType.Info, "完成" + checkRule.Name + "的执行。", 100);

                    // Collecting first lets released COM objects let go of files in the temporary
                    // folder; if deletion still fails, the failure is ignored and the check result
                    // is unaffected.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    try {
                        Directory.Delete(tempDir, true);
                    }
                    catch {
                        // ignored
                    }
                }
            }
        }

        /// <summary>
        /// 数据标识处理
        /// </summary>
        /// <param name="checkDbPath">检查数据库路径</param>
        /// <param name="checkLyrName">检查图层名称</param>
        /// <param name="relDbPath">本底数据库路径</param>
        /// <param name="relLyrName">本底图层名称</param>
        /// <param name="identityDbPath">标识结果数据库路径</param>
        /// <param name="identityLyrName">标识结果图层名称</param>
        /// <returns></returns>
        private bool LayerIdentity(string checkDbPath, string checkLyrName, string relDbPath, string relLyrName, string identityDbPath, string identityLyrName, int minProcess) {
            // Both layers are checked before the tool runs, so a missing layer becomes a clear
            // error record rather than a tool failure.
            try {
                if (!IsExists(checkDbPath, checkLyrName)) {
                    string errMsg = "数据库" + checkDbPath + "中图层[" + checkLyrName + "]不存在。";
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, errMsg);
                    RecordCollection.Add(record);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Warning, errMsg, minProcess);
                    return false;
                }
                if (!IsExists(relDbPath, relLyrName)) {
                    string errMsg = "数据库" + relDbPath + "中图层[" + relLyrName + "]不存在。";
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, errMsg);
                    RecordCollection.Add(record);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Warning, errMsg, minProcess);
                    return false;
                }
                // CreateGeoDataBase treats an existing path as success, so later layers reuse the
                // gdb made for the first one.
                if (!CreateGeoDataBase(identityDbPath)) { return false; }
                List<string> gpLogList = new List<string>();
                // The "ALL" join keeps every attribute of both inputs, which GetRelationInfos
                // needs for its FID_, ChangeType_1 and GXSJ_1 fields; tool messages are buffered
                // and logged only when the tool fails.
                if (!Identity(checkDbPath + "\\" + checkLyrName, relDbPath + "\\" + relLyrName, identityDbPath + "\\" + identityLyrName, "ALL", (m) => gpLogList.Add(m))) {
                    // Buffered tool messages are logged one by one at progress 0 before the
                    // failure record.
                    gpLogList.ForEach(g => Log(enumOperatorState.Executing, enumMessageType.Info, g, 0));
                    string errMsg = "检查图层[" + checkLyrName + "]与本底数据图层[" + relLyrName +"]标识操作执行失败，详情请查看日志。";
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, errMsg);
                    RecordCollection.Add(record);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Error, errMsg, minProcess);
                    return false;
                }
            }
            catch (Exception ex) {
                // Exceptions from the existence checks, gdb creation or the tool call all end here
                // as one error record for this layer.
                string errMsg = "检查图层[" + checkLyrName + "]与本底数据图层[" + relLyrName + "]标识操作异常，原因：" + ex.Message;
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, errMsg + "。");
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Error, errMsg + "，位置：" + ex.StackTrace + "。", minProcess);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 创建gdb数据
        /// </summary>
        /// <param name="path"></param>
        /// <param name="workspaceType"></param>
        /// <returns></returns>
        private static bool CreateGeoDataBase(string path, enumWorkspaceType workspaceType = enumWorkspaceType.FileGDB) {
            // An existing file or folder, or an empty or whitespace path, counts as success
            // without creating anything.
            if (File.Exists(path) || Directory.Exists(path) || string.IsNullOrWhiteSpace(path)) return true;
            // The parent folder is created first, because the temporary folder from Execute may
            // not exist yet or may have been deleted by an earlier rule.
            if (!Directory.Exists(Path.GetDirectoryName(path))) {
                Directory.CreateDirectory(Path.GetDirectoryName(path) ?? string.Empty);
            }

            using (ComReleaser comReleaser = new ComReleaser()) {
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.Create(workspaceType);
                comReleaser.ManageLifetime(workspaceFactory);
                // The method returns true even when no factory was created; only an exception
                // signals failure to the caller.
                IWorkspace workspace = workspaceFactory != null ? workspaceFactory.OpenOrCreateWorkspace(path) : null;
                comReleaser.ManageLifetime(workspace);
                return true;
            }
        }

        /// <summary>
        /// 计算值变化逻辑
        /// </summary>
        private bool ChangedLogicalCheck(string checkDbPath, string checkLyrName, string relDbPath, string relLyrName, string identityDbPath, string identityLyrName, int minProcess) {
            try {
                using (ComReleaser comReleaser = new ComReleaser()) {
                    //打开检查图层
                    IFeatureClass checkFc = OpenFeatureClass(checkDbPath, checkLyrName, minProcess);
                    comReleaser.ManageLifetime(checkFc);
                    if (checkFc == null || checkFc.FeatureCount(null) < 1) {
                        return false;
                    }
                    // Sizes, centres and envelopes are read once and keyed by OID, so relation
                    // rows and similarity tests can look them up without reopening features.
                    Dictionary<int, FeatureInfo> checkFeatureInfos = GetFeatureInfos(checkFc);
                    List<string> checkFieldNames = GetFcFieldNames(checkFc);
                    //打开本底图层
                    IFeatureClass relFc = OpenFeatureClass(relDbPath, relLyrName, minProcess);
                    if (relFc == null) {
                        return false;
                    }
                    // The base layer's infos are used for size lookups in relation rows and as
                    // candidates for whole-feature moves.
                    Dictionary<int, FeatureInfo> relFeatureInfos = GetFeatureInfos(relFc);
                    comReleaser.ManageLifetime(relFc);

                    #region 渠道构筑物和水工建筑物相关联的底图基线为LVLL
                    IFeatureClass villageFc = null;
                    Dictionary<int, FeatureInfo> villageFeatureInfos = new Dictionary<int, FeatureInfo>();
                    // Only for the LRDL layer, the base gdb's LVLL layer is also loaded, so a new
                    // LRDL feature can be matched to a feature that moved from LVLL; if LVLL is
                    // missing, the null class yields an empty dictionary.
                    if (checkLyrName == "LRDL") {
                        villageFc = OpenFeatureClass(relDbPath, "LVLL", minProcess);
                        comReleaser.ManageLifetime(villageFc);
                        villageFeatureInfos = GetFeatureInfos(villageFc);
                    }
                    #endregion
                    //打开标识生成图层
                    IFeatureClass identityFc = OpenFeatureClass(identityDbPath, identityLyrName, minProcess);
                    comReleaser.ManageLifetime(identityFc);
                    // Without identity rows there is no relation to classify, so the layer stops
                    // here.
                    if (identityFc == null || identityFc.FeatureCount(null) < 1) {
                        return false;
                    }

                    if (checkFc.ShapeType == esriGeometryType.esriGeometryPolyline) {
                        // _tolerance depends on geometry type: lines compare lengths and
                        // everything else compares areas. It is used for the split, merge,
                        // multi-part and IsSimilar size tests, and by the single-match branch in
                        // CreateChangedResult.
                        _tolerance = ShapeChangeLengthThreshold;
                        // With IsIgnoreLittleChange set, the threshold is divided by 10000 for
                        // lengths, or by 100000000 for areas below, so almost any size difference
                        // counts as real change; for example, a length threshold of 1 becomes
                        // 0.0001.
                        if (IsIgnoreLittleChange) {
                            _tolerance = ShapeChangeLengthThreshold / 10000;
                        }
                    }
                    else {
                        _tolerance = ShapeChangeAreaThreshold;
                        if (IsIgnoreLittleChange) {
                            _tolerance = ShapeChangeAreaThreshold / 100000000;
                        }
                    }


                    //根据标识图层计算变化逻辑
                    List<RelationInfo> relationInfos = GetRelationInfos(identityFc, checkLyrName, relLyrName, checkFeatureInfos, relFeatureInfos);
                    // Classifies and writes records while the feature classes are still open,
                    // since OutResult fetches features from them to compare attributes.
                    CreateChangedResult(relationInfos, checkFeatureInfos.Values.ToList(), relFeatureInfos.Values.ToList(), villageFeatureInfos.Values.ToList(), checkFc, relFc, villageFc, checkFieldNames);
                    // Released explicitly so the wrappers are freed before the collection below,
                    // not only when the releaser is disposed.
                    if (checkFc != null) ComReleaser.ReleaseCOMObject(checkFc);

                    if (relFc != null) ComReleaser.ReleaseCOMObject(relFc);
                    if (identityFc != null) ComReleaser.ReleaseCOMObject(identityFc);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
            catch (Exception ex) {
                string errMsg = "检查图层[" + checkLyrName + "]与本底数据图层[" + relLyrName + "]要素关系查找异常，原因：" + ex.Message;
                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, errMsg + "。");
                RecordCollection.Add(record);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Error, errMsg + "，位置：" + ex.StackTrace + "。", minProcess);
                return false;
            }

            return true;
        }


        /// <summary>
        /// 获取图层的要素信息 
        /// </summary>
        /// <param name="featureClass"></param>
        /// <returns>要素objectId和要素面积长度信息的字典集合</returns>
        private Dictionary<int, FeatureInfo> GetFeatureInfos(IFeatureClass featureClass) {
            // A null class gives an empty dictionary, which is how a missing LVLL layer ends up as
            // an empty candidate list.
            Dictionary<int, FeatureInfo> features = new Dictionary<int, FeatureInfo>();
            if (featureClass == null)
                return features;
            using (ComReleaser comReleaser = new ComReleaser()) {
                // A recycling cursor reuses one row object, so every needed value is copied into
                // FeatureInfo before moving to the next feature.
                IFeatureCursor featureCursor = featureClass.Search(null, true);
                comReleaser.ManageLifetime(featureCursor);
                IFeature feature = featureCursor.NextFeature();
                comReleaser.ManageLifetime(feature);
                int index = 1;
                while (feature != null) {
                    FeatureInfo featureInfo = new FeatureInfo() {
                        Layer = featureClass.GetName(),
                        Id = feature.OID,
                    };
                    // The centre and envelope are read for IsSimilar's containment test; features
                    // without a shape keep the default coordinates.
                    if (feature.Shape != null) {
                        IPoint center = GetGeometryCenter(feature.Shape);
                        comReleaser.ManageLifetime(center);
                        featureInfo.CenterX = center.X;
                        featureInfo.CenterY = center.Y;
                        featureInfo.MinX = feature.Shape.Envelope.XMin;
                        featureInfo.MinY = feature.Shape.Envelope.YMin;
                        featureInfo.MaxX = feature.Shape.Envelope.XMax;
                        featureInfo.MaxY = feature.Shape.Envelope.YMax;
                        if (center != null) ComReleaser.ReleaseCOMObject(center);
                    }
                    IGeometry geometry = feature.Shape;
                    comReleaser.ManageLifetime(geometry);
                    // Size is the length for polylines and the area for area geometries; other
                    // shapes, such as points, leave Size unset.
                    if (geometry != null) {
                        if (geometry is IPolyline polyline) {
                            comReleaser.ManageLifetime(polyline);
                            featureInfo.Size = polyline.Length;
                        }
                        else if (geometry is IArea area) {
                            comReleaser.ManageLifetime(area);
                            featureInfo.Size = area.Area;
                        }
                    }

                    // Keyed by OID, which GetRelationInfos matches against the identity output's
                    // FID_ fields.
                    features[feature.OID] = featureInfo;
                    feature = featureCursor.NextFeature();
                    index++;
                    if (geometry != null) ComReleaser.ReleaseCOMObject(geometry);
                    // Every 2000 features a collection frees wrappers of rows already read,
                    // keeping COM memory bounded on large layers.
                    if (index % 2000 == 0) {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }
                if (featureCursor != null) ComReleaser.ReleaseCOMObject(featureCursor);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return features;
        }

        /// <summary>
        /// 获取要素类中用于比较的字段名称
        /// </summary>
        /// <param name="featureClass"></param>
        /// <returns></returns>
        private List<string> GetFcFieldNames(IFeatureClass featureClass) {
            List<string> fieldNames = new List<string>();
            if (featureClass == null) return fieldNames;
            // IgnoreFields is split on ASCII or full-width semicolons and uppercased so the match
            // is case-insensitive; with the default value, FEATID, ChangeType, IFCON and GXSJ
            // never count as attribute changes, and an empty value excludes nothing.
            List<string> ignoreFieldNames = (IgnoreFields ?? "").ToUpper().Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries).ToList();//排除字段
            using (ComReleaser comReleaser = new ComReleaser()) {
                for (int f = 0; f < featureClass.Fields.FieldCount; f++) {
                    IField field = featureClass.Fields.get_Field(f);
                    // Geometry and OID fields are skipped, since shape change is judged by size
                    // and OIDs are not attributes to compare.
                    if (field.Type == esriFieldType.esriFieldTypeGeometry) {
                        continue;
                    }
                    if (field.Type == esriFieldType.esriFieldTypeOID) {
                        continue;
                    }
                    if (ignoreFieldNames.Contains(field.Name.ToUpper())) {
                        continue;
                    }
                    // The original field-name case is kept, because the names are later used to
                    // read values from both features.
                    fieldNames.Add(field.Name);
                    comReleaser.ManageLifetime(field);
                    if (field != null) ComReleaser.ReleaseCOMObject(field);
                }
            }

            return fieldNames;
        }

        /// <summary>
        /// 获取要素集中要素与本底数据集中要素的重叠面积记录集合列表

        /// </summary>
        /// <param name="identityFc">标识面图层</param>
        /// <param name="checkSizes">检查数据集中要素objectId和要素面积长度信息的字典集合</param>
        /// <param name="relSizes">本底数据集中要素objectId和要素面积长度信息的字典集合</param>
        /// <returns></returns>
        private List<RelationInfo> GetRelationInfos(IFeatureClass identityFc, string checkLyrName, string relLyrName, Dictionary<int, FeatureInfo> checkSizes, Dictionary<int, FeatureInfo> relSizes) {
            List<RelationInfo> relationInfos = new List<RelationInfo>();
            using (ComReleaser comReleaser = new ComReleaser()) {
                // Identity adds "_1" to the identity input's fields when names clash, and both
                // inputs share the layer name, so for LRDL the fields are FID_LRDL for the check
                // side and FID_LRDL_1 for the base side.
                string relLyrRename = relLyrName;//就建库名称尚不统一，有可能会和version1的命名冲突。
                if (relLyrName == checkLyrName) {
                    relLyrRename = relLyrName + "_1";
                }
                int checkIndex = identityFc.FindField("FID_"+ checkLyrName);
                int relIndex = identityFc.FindField("FID_" + relLyrRename);
                // Unsuffixed ChangeType and GXSJ come from the check feature, and the "_1" copies
                // from the base feature; a missing field gives -1 and the matching property is not
                // filled.
                int chageIndex = identityFc.FindField("ChangeType");
                int relChangeIndex = identityFc.FindField("ChangeType_1");
                int checkTimeIndex = identityFc.FindField("GXSJ");
                int relTimeIndex = identityFc.FindField("GXSJ_1");

                // ELEVT values on either side are used only to drop rows.
                int checkIndex111 = identityFc.FindField("ELEVT");
                int relIndex111 = identityFc.FindField("ELEVT_1");
                IFeatureCursor featureCursor = identityFc.Search(null, true);
                comReleaser.ManageLifetime(featureCursor);
                IFeature feature = featureCursor.NextFeature();
                comReleaser.ManageLifetime(feature);
                int index = 0;
                while (feature != null) {
                    RelationInfo relationInfo = new RelationInfo();

                    // A row whose ELEVT or ELEVT_1 value is any of "1" to "6" is skipped entirely,
                    // so it never takes part in grouping, splits or merges.
                    List<string> outLine = new List<string>() { "1", "2", "3", "4", "5", "6", };
                    if (checkIndex111 != -1 && outLine.Contains(feature.Value[checkIndex111])) {
                        feature = featureCursor.NextFeature();
                        continue;
                    }
                    if (relIndex111 != -1 && outLine.Contains(feature.Value[relIndex111])) {
                        feature = featureCursor.NextFeature();
                        continue;
                    }
                    // Identity writes -1 into an FID field when a piece lies outside every feature
                    // of that input; a RelId of -1 therefore marks check geometry outside all base
                    // features.
                    var checkIndexValue = int.Parse(feature.Value[checkIndex]?.ToString() ?? "");
                    var relIndexValue = int.Parse(feature.Value[relIndex]?.ToString() ?? "");
                    relationInfo.CheckLyrName = checkLyrName;
                    relationInfo.CheckId = checkIndexValue;
                    relationInfo.RelLyrName = relLyrName;
                    relationInfo.RelId = relIndexValue;
                    // CheckSize and RelSize are the sizes of the whole original features, not of
                    // this identity piece, so every row of one feature carries the same size.
                    if (checkIndexValue != -1 && checkSizes.TryGetValue(checkIndexValue, out var checkSize)) {
                        relationInfo.CheckSize = checkSize.Size;
                    }
                    if (relIndexValue != -1 && relSizes.TryGetValue(relIndexValue, out var relSize)) {
                        relationInfo.RelSize = relSize.Size;
                    }
                    if (chageIndex != -1) relationInfo.CheckChangeType = feature.Value[chageIndex]?.ToString() ?? "";
                    if (relChangeIndex != -1) relationInfo.RelChangeType = feature.Value[relChangeIndex]?.ToString() ?? "";
                    if (checkTimeIndex != -1) relationInfo.CheckUpdateTime = feature.Value[checkTimeIndex]?.ToString() ?? "";
                    if (relTimeIndex != -1) relationInfo.RelUpdateTime = feature.Value[relTimeIndex]?.ToString() ?? "";

                    // The piece's centre becomes the location of any record and the point
                    // IsSimilar tests against base envelopes.
                    IPoint center = GetGeometryCenter(feature.Shape);
                    relationInfo.X = center.X;
                    relationInfo.Y = center.Y;
                    comReleaser.ManageLifetime(center);
                    relationInfos.Add(relationInfo);
                    index++;
                    // Counts only the rows that were kept, and forces a collection every 2000 of
                    // them.
                    if (index != 0 && index % 2000 == 0) {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                    if (feature != null) ComReleaser.ReleaseCOMObject(feature);
                    feature = featureCursor.NextFeature();
                }
                if (featureCursor != null) ComReleaser.ReleaseCOMObject(featureCursor);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return relationInfos;
        }

        /// <summary>
        /// 比较两个要素属性，提取指定属性的比较结果
        /// </summary>
        /// <param name="feature"></param>
        /// <param name="fieldTuples"></param>
        /// <returns></returns>
        private Dictionary<string, bool> CompareAttributes(IFeature feature, List<Tuple<int, int, string, esriFieldType>> fieldTuples) {
            // Each tuple names two field indexes of the same row, Item1 and Item2, and the result
            // is stored under Item3, with true meaning the values are equal.
            Dictionary<string, bool> diff = new Dictionary<string, bool>();
            foreach (var item in fieldTuples) {
                object firstValue = feature.Value[item.Item1];
                object secondValue = feature.Value[item.Item2];
                diff[item.Item3] = CompareValues(item.Item3, firstValue, secondValue);
            }
            return diff;
        }

        /// <summary>
        /// 比较两个要素对应的属性值，通过FeatClass和字段名称对比
        /// </summary>
        /// <param name="checkFea">检查图层要素</param>
        /// <param name="relFeature">本底图层要素</param>
        /// <param name="fieldNames">要素类中的字段名称</param>
        /// <returns></returns>
        private List<string> CompareAttributes(IFeature checkFea, IFeature relFeature, List<string> fieldNames) {
            // A field missing from the base feature is skipped instead of counted as changed; the
            // result lists the names whose values differ.
            List<string> changedFields = new List<string>();
            foreach (var name in fieldNames) {
                var checkValue = checkFea.GetValue(name);
                if (relFeature.Fields.FindField(name) > -1) {
                    var relValue = relFeature.GetValue(name);
                    var isFiledEqual = CompareValues(name, checkValue, relValue);
                    if (!isFiledEqual) {
                        changedFields.Add(name);
                    }
                }
            }
            return changedFields;
        }

        /// <summary>
        /// 对比属性值.属性发生变化返回false,未发生改变返回true
        /// </summary>
        /// <param name="fieldName">属性值对应的名称</param>
        /// <param name="checkValue"></param>
        /// <param name="relValue"></param>
        /// <returns></returns>
        private bool CompareValues(string fieldName, object checkValue, object relValue) {
            //对比属性值时需要删除其中的空格
            string firstText = (checkValue?.ToString() ?? "").Replace(" ", "").Replace("（", "(").Replace("）", ")");
            // Spaces are removed and full-width parentheses are mapped to ASCII before comparing,
            // and null compares as empty, so "A（1）" equals "A (1)" and null equals "".
            string secondText = (relValue?.ToString() ?? "").Replace(" ", "").Replace("（", "(").Replace("）", ")");
            if (firstText == secondText) {
                return true;
            }
            //字段比较相同，不进行下一步数值型比较
            else {
                // When the texts differ, both must parse as numbers to count as equal, and they
                // must then differ by less than 0.00001; for example, "1.0" and "1" are equal,
                // while "1.0" and "x" are not.
                if (double.TryParse(firstText, out double checkNum) && double.TryParse(secondText, out double relNum)) {
                    if (Math.Abs(checkNum - relNum) < 0.00001) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 提取标识生成图层中的变化结果
        /// </summary>
        /// <param name="relationInfos"></param>
        /// <param name="checkFeatureInfos"></param>
        /// <param name="relFeatureInfos"></param>
        /// <param name="checkFc"></param>
        /// <param name="relFc"></param>
        /// <param name="checkFieldNames"></param>
        private void CreateChangedResult(List<RelationInfo> relationInfos, List<FeatureInfo> checkFeatureInfos, List<FeatureInfo> relFeatureInfos, List<FeatureInfo> villageFeatureInfos, IFeatureClass checkFc, IFeatureClass relFc, IFeatureClass villageFc, List<string> checkFieldNames) {

            // Holds the check OIDs judged to be pieces split from one base feature, so the second
            // pass can label them before any other test.
            List<int> simpleBreakChecks = new List<int>();
            int i = 0;
            // 首先找到矢量化打断的要素，生成 list
            // 同一上年度基线查询到两条及以上数据（障碍1：要素ID == 查询到的数目），查询到的面积和大于基础地理底图的面积，证明该要素是矢量化打断得到的
            var groups1 = relationInfos.GroupBy(s => s.RelId);
            foreach (var group in groups1) {
                // 排除基线要素内没有匹配到相应检查要素的情况（障碍0：检查要素有为-1的情况）
                if (group.Key == -1) continue;

                var relQueryList = group.ToList();
                // 排除基线要素是一对一匹配的情况（障碍1：匹配到的数目 == 1）
                if (relQueryList.Count <= 1) continue;

                double checkTotalSize = relQueryList.Sum(s => s.CheckSize);
                // RelSize is the same on every row of the group, so the first row's value stands
                // for the base feature; for example, base 100 with checks 60 and 40 gives a
                // difference of 0, so both checks are marked as split.
                double size = Math.Abs(relQueryList[0].RelSize - checkTotalSize);
                // 判断两个图面积相等
                if (size < _tolerance) {
                    foreach (RelationInfo relationCheckInfo in relQueryList) {
                        if (!simpleBreakChecks.Contains(relationCheckInfo.CheckId))
                            simpleBreakChecks.Add(relationCheckInfo.CheckId);
                    }
                }
            }

            // 接下来具体进行判断（已知矢量化打断的要素list）
            var groups2 = relationInfos.GroupBy(s => s.CheckId);
            foreach (var group in groups2) {
                i++;
                var queryList = group.ToList();

                ChangeResult changeResult = new ChangeResult();
                // 矢量化打断
                if (simpleBreakChecks.Contains(group.Key)) {
                    changeResult.ChangeType = EnumChangeType.SimpleBreak;
                    OutResult(queryList, changeResult, checkFc, relFc, villageFc, checkFieldNames);
                    continue;
                }
                #region 1
                // A single row means the check feature touches at most one base feature.
                if (queryList.Count == 1) {
                    //新增
                    if (queryList[0].RelId == -1) {
                        // Starts as New and is upgraded if a matching feature is found elsewhere:
                        // exactly one base feature whose envelope holds the piece centre and whose
                        // size is within _tolerance makes it AllMove.
                        changeResult.ChangeType = EnumChangeType.New;
                        FeatureInfo featureInfo = IsSimilar(queryList[0], checkFeatureInfos, relFeatureInfos);
                        if (featureInfo != null) {
                            changeResult.ChangeType = EnumChangeType.AllMove;
                            changeResult.FeatureInfo = featureInfo;
                        }

                        // For LRDL a unique match in LVLL wins over AllMove, and the row is
                        // repointed to that LVLL feature so the messages and attribute comparison
                        // refer to it.
                        if (queryList[0].CheckLyrName == "LRDL") {
                            FeatureInfo villageFeature = IsSimilar(queryList[0], checkFeatureInfos, villageFeatureInfos);
                            if (villageFeature != null) {
                                changeResult.ChangeType = EnumChangeType.LayerChange;
                                queryList[0].RelId = villageFeature.Id;
                                queryList[0].RelLyrName = villageFeature.Layer;
                                changeResult.FeatureInfo = villageFeature;
                            }
                        }
                    }
                    else {
                        // Exactly equal sizes mean NotChange, a difference under _tolerance means
                        // LittleChange, and anything larger is a bigger or smaller change; with a
                        // tolerance of 0.5, 100 against 100.3 is LittleChange and 100 against 102
                        // is BiggerChange.
                        var sizeDifference = Math.Abs(queryList[0].CheckSize - queryList[0].RelSize);
                        if (sizeDifference == 0) {
                            changeResult.ChangeType = EnumChangeType.NotChange;
                        }
                        else {
                            if (sizeDifference < _tolerance) {
                                changeResult.ChangeType = EnumChangeType.LittleChange;
                            }
                            else {
                                if (queryList[0].CheckSize > queryList[0].RelSize) {
                                    changeResult.ChangeType = EnumChangeType.BiggerChange;
                                }
                                else {
                                    changeResult.ChangeType = EnumChangeType.SmallerChange;
                                }
                            }
                        }
                    }
                }
                #endregion
                #region 1对多1+
                else {
                    // Several rows, some outside every base feature: the check size is compared
                    // with the sum of the rows' RelSize values using the same thresholds as the
                    // single-row case.
                    if (queryList.FindIndex(s => s.RelId == -1) > -1) {
                        double relQueryListSum = queryList.Sum(s => s.RelSize);
                        double sizeDifference = Math.Abs(queryList[0].CheckSize - relQueryListSum);
                        if (sizeDifference < _tolerance) {
                            changeResult.ChangeType = EnumChangeType.LittleChange;
                        }
                        else {
                            if (queryList[0].CheckSize > relQueryListSum) {
                                changeResult.ChangeType = EnumChangeType.BiggerChange;
                            }
                            else {
                                changeResult.ChangeType = EnumChangeType.SmallerChange;
                            }
                        }
                    }
                    else {
                        // Several rows all inside base features: a total within _tolerance, such
                        // as a check of 100 over bases of 60 and 40, is a merge; otherwise no type
                        // is set here, and OutResult receives ChangeResult's default.
                        if (Math.Abs(queryList[0].CheckSize - queryList.Sum(s => s.RelSize)) < _tolerance) {
                            changeResult.ChangeType = EnumChangeType.SimpleMerge;
                        }
                    }
                }
                #endregion
                // Every check feature goes to OutResult, which decides whether its fields break
                // the rule for the chosen type.
                OutResult(queryList, changeResult, checkFc, relFc, villageFc, checkFieldNames);
                // i counts check features; a collection is forced every 2000 of them.
                if (i % 2000 == 0) {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
        }


        /// <summary>
        /// 获取某层下的相似要素
        /// </summary>
        /// <param name="relationInfo">目标要素</param>
        /// <param name="checkFeatureInfos">检查要素列表</param>
        /// <param name="compareFeatureInfos">对比要素列表</param>
        /// <returns></returns>
        private FeatureInfo IsSimilar(RelationInfo relationInfo, List<FeatureInfo> checkFeatureInfos, List<FeatureInfo> compareFeatureInfos) {
            // Copied into a local for use in the lambdas below.
            RelationInfo relationInfo1 = relationInfo;
            // Candidates are features whose envelope contains the piece centre, a cheap test that
            // does not read any geometry.
            List<FeatureInfo> tempFeatures = compareFeatureInfos.FindAll(s => relationInfo1.X >= s.MinX && relationInfo1.X <= s.MaxX && relationInfo1.Y >= s.MinY && relationInfo1.Y <= s.MaxY);
            if (tempFeatures.Count > 0) {
                // Sizes are compared with the check feature's full size; a match is returned only
                // when it is unique, so zero or several matches give null.
                List<FeatureInfo> featureList = tempFeatures.FindAll(s => Math.Abs(s.Size - relationInfo1.CheckSize) < _tolerance);
                if (featureList.Count == 1) {
                    return featureList[0];
                }
            }
            return null;
        }



        /// <summary>
        /// 判断要素属性是否发生变化
        /// </summary>

        /// <param name="relationInfos"></param>
        /// <param name="checkFc"></param>
        /// <param name="relFc"></param>
        /// <param name="checkFieldNames"></param>
        /// <returns></returns>
        private bool IsAttributeChanged(ChangeResult changeResult, List<RelationInfo> relationInfos, IFeatureClass checkFc, IFeatureClass relFc, IFeatureClass villageFc, List<string> checkFieldNames, out List<string> changedFields) {
            List<string> ignoreFieldNames = (IgnoreFields ?? "").ToUpper().Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries).ToList();//排除字段
            changedFields = new List<string>();

            #region 渠道构筑物和水工建筑物相关联的底图基线为LVLL

            // When a similar feature was found (AllMove or LayerChange), attributes are compared
            // with it, taken from LVLL when that is its layer, instead of with the overlapped base
            // features.
            IFeature relFeature1 = null;
            if (changeResult.FeatureInfo != null) {
                if (changeResult.FeatureInfo.Layer == "LVLL" && villageFc != null) {
                    relFeature1 = villageFc.GetFeature(changeResult.FeatureInfo.Id);
                }
                else {
                    relFeature1 = relFc.GetFeature(changeResult.FeatureInfo.Id);
                }
            }
            #endregion

            // Rows outside base features are skipped unless a similar feature was found; a group
            // with no base feature at all reports no attribute change.
            foreach (RelationInfo relationInfo in relationInfos) {
                if (relationInfo.RelId == -1 && relFeature1 == null)
                    continue;

                // Once set, relFeature1 is kept, so every row is compared with the first base
                // feature fetched.
                if (relFeature1 == null)
                    relFeature1 = relFc.GetFeature(relationInfo.RelId);
                IFeature feature = checkFc.GetFeature(relationInfo.CheckId);

                changedFields.AddRange(CompareAttributes(feature, relFeature1, checkFieldNames));
                changedFields = changedFields.Distinct().ToList();

                // For a layer change, a difference in the Name field, matched case-insensitively,
                // is not counted.
                if (changeResult.ChangeType == EnumChangeType.LayerChange) {
                    changedFields.RemoveAll(s => string.Equals(s, "Name", StringComparison.OrdinalIgnoreCase));
                }

                // Comparison stops at the first row that shows any difference.
                if (changedFields.Count > 0) {
                    break;
                }
            }

            return changedFields.Count > 0;
        }

        /// <summary>
        /// 输出记录
        /// </summary>
        /// <param name="relationInfos"></param>
        /// <param name="changeResult"></param>
        /// <param name="checkFc"></param>
        /// <param name="relFc"></param>
        /// <param name="checkFieldNames"></param>
        /// <returns></returns>
        private void OutResult(List<RelationInfo> relationInfos, ChangeResult changeResult, IFeatureClass checkFc, IFeatureClass relFc, IFeatureClass villageFc, List<string> checkFieldNames) {
            #region 生成本底要素id数据
            // Distinct base OIDs are collected, and rows outside base features are skipped.
            List<int> relFeatureIds = new List<int>();
            foreach (var item in relationInfos) {
                if (item.RelId != -1 && !relFeatureIds.Contains(item.RelId))
                    relFeatureIds.Add(item.RelId);
            }

            // 升序排列
            relFeatureIds.Sort();
            // 数量大于5
            string relFeatureIdString = string.Join("、", relFeatureIds.Take(5));
            if (relFeatureIds.Count > 5) relFeatureIdString += "等";
            #endregion
            // 判断属性变化
            bool attributeChanged = IsAttributeChanged(changeResult, relationInfos, checkFc, relFc, villageFc, checkFieldNames, out List<string> changedFields);
           
            // Changed field names are capped at five the same way, in checkFieldNames order
            // without sorting.
            string filedNameStr =  string.Join("、", changedFields.Take(5));
            if (changedFields.Count > 5) filedNameStr += "等";

            // The first row stands for the whole check feature: its ChangeType, GXSJ and centre
            // are shared by the group, and its centre becomes the record location.
            var queryList = relationInfos[0];
            // Each branch adds a warning only when the feature's ChangeType or GXSJ disagrees with
            // what its change type requires.
            switch (changeResult.ChangeType) {
                case EnumChangeType.NotChange: {
                        string reComma = string.Empty;//描述逗号的使用

                        // Same geometry but changed attributes requires ChangeType "0" and the
                        // hard-coded GXSJ prefix.
                        if (attributeChanged) {
                            if (queryList.CheckChangeType != "0" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                                reComma += "几何未变化，属性" + filedNameStr + "发生变化：ChangeType应为0，且GXSJ应以2025开头，";
                            }
                        }
                        else {
                            // Nothing changed: both ChangeType and GXSJ must equal the base
                            // feature's values exactly.
                            if (queryList.CheckChangeType != queryList.RelChangeType || queryList.CheckUpdateTime != queryList.RelUpdateTime) {
                               reComma += "几何和属性均未变化：ChangeType应保持原值"+ queryList.RelChangeType + "，且GXSJ保持原值" + queryList.RelUpdateTime + "，";
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(reComma)) {
                            string message1 = $"图层{queryList.CheckLyrName}要素{queryList.CheckId}相对于本底图层{queryList.RelLyrName}要素{relFeatureIdString}，" + reComma + "请核实。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.None, message1, 0, new PointClass() { X = queryList.X, Y = queryList.Y }));
                        }
                        break;
                    }
                case EnumChangeType.LittleChange: {
                        string reComma = string.Empty;//描述逗号的使用

                        // A small geometry change requires "0" when attributes changed, or "-"
                        // when they did not, and the GXSJ prefix in both cases.
                        if (attributeChanged) {
                            if (queryList.CheckChangeType != "0" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                                reComma = "疑似微调，属性" + filedNameStr + "发生变化：ChangeType应为0，且GXSJ应以2025开头，";
                            }
                        }
                        else {
                            if (queryList.CheckChangeType != "-" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                                reComma = "疑似微调，且属性未变化：ChangeType应为-，且GXSJ应以2025开头，";
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(reComma)) {
                            string message1 = $"图层{queryList.CheckLyrName}要素{queryList.CheckId}相对于本底图层{queryList.RelLyrName}要素{relFeatureIdString}{reComma}请核实。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.None, message1, 0, new PointClass() { X = queryList.X, Y = queryList.Y }));
                        }
                        break;
                    }
                case EnumChangeType.AllMove: {
                        string reComma = string.Empty;//描述逗号的使用

                        if (attributeChanged) {
                            if (queryList.CheckChangeType != "0" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                                // FeatureInfo is always set for AllMove, so its id names the
                                // feature the check feature appears to have moved from.
                                reComma = $"疑为本底图层{queryList.RelLyrName}要素{changeResult.FeatureInfo.Id}整体偏移，属性{filedNameStr}发生变化：ChangeType应为0，且GXSJ应以2025开头，";
                            }
                        }
                        else {
                            if (queryList.CheckChangeType != "-" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                                reComma = $"疑为本底图层{queryList.RelLyrName}要素{changeResult.FeatureInfo.Id}整体偏移，属性未变化：ChangeType应为-，且GXSJ应以2025开头，";
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(reComma)) {
                            string message1 = $"图层{queryList.CheckLyrName}要素{queryList.CheckId}" + reComma + "请核实。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.None, message1, 0, new PointClass() {
                                X = queryList.X, Y = queryList.Y
                            }));
                        }
                        break;
                    }
                case EnumChangeType.SimpleMerge: {
                        string reComma = string.Empty;//描述逗号的使用

                        // Merges follow the same "0" or "-" rule as small changes; the message
                        // lists the merged base ids.
                        if (attributeChanged) {
                            if (queryList.CheckChangeType != "0" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                                reComma = "属性" + filedNameStr + "发生变化：ChangeType应为0，且GXSJ应以2025开头，";
                            }
                        }
                        else {
                            if (queryList.CheckChangeType != "-" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                                reComma = "属性未变化：ChangeType应为-，且GXSJ应以2025开头，";
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(reComma)) {
                            string message1 = $"图层{queryList.CheckLyrName}要素{queryList.CheckId}由本底图层{queryList.RelLyrName}要素{relFeatureIdString}合并而来，{reComma}请核实。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.None, message1, 0, new PointClass() { X = queryList.X, Y = queryList.Y }));
                        }
                        break;
                    }

                case EnumChangeType.SimpleBreak: {
                        string reComma = string.Empty;//描述逗号的使用

                        // Splits follow the same "0" or "-" rule; the message lists the base
                        // feature(s) the piece came from.
                        if (attributeChanged) {
                            if (queryList.CheckChangeType != "0" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                                reComma = "属性" + filedNameStr + "发生变化：ChangeType应为0，且GXSJ应以2025开头，";
                            }
                        }
                        else {
                            if (queryList.CheckChangeType != "-" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                                reComma = "属性未变化：ChangeType应为-，且GXSJ应以2025开头，";
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(reComma)) {
                            string message1 = $"图层{queryList.CheckLyrName}要素{queryList.CheckId}由本底图层{queryList.RelLyrName}要素{relFeatureIdString}打断而来，{reComma}请核实。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.None, message1, 0, new PointClass() { X = queryList.X, Y = queryList.Y }));
                        }
                        break;
                    }

                case EnumChangeType.LayerChange: {
                        string reComma = string.Empty;//描述逗号的使用

                        // Layer changes follow the same rule, but the message names the LVLL
                        // source feature from FeatureInfo rather than the overlapped base ids.
                        if (attributeChanged) {
                            if (queryList.CheckChangeType != "0" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                                reComma = "属性" + filedNameStr + "发生变化：ChangeType应为0，且GXSJ应以2025开头";
                            }
                        }
                        else {
                            if (queryList.CheckChangeType != "-" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                                reComma = "属性未变化：ChangeType应为-，且GXSJ应以2025开头，";
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(reComma)) {
                            string message1 = $"图层{queryList.CheckLyrName}要素{queryList.CheckId}疑由本底图层{changeResult.FeatureInfo.Layer}要素{changeResult.FeatureInfo.Id}移动而来，{reComma}请核实。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.None, message1, 0, new PointClass() { X = queryList.X, Y = queryList.Y }));
                        }
                        break;
                    }

                case EnumChangeType.New: {
                        // Because && binds tighter than ||, this reads: ChangeType is neither "2"
                        // nor "3", or GXSJ lacks the prefix.
                        if (queryList.CheckChangeType != "2" && queryList.CheckChangeType != "3" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                            string message1 = $"图层{queryList.CheckLyrName}要素{queryList.CheckId}相对于本底图层{queryList.RelLyrName}疑为新增：ChangeType应为2或3，且GXSJ应以2025开头，请核实。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.None, message1, 0, new PointClass() { X = queryList.X, Y = queryList.Y }));
                        }
                        break;
                    }
                case EnumChangeType.BiggerChange: {
                        // Growth and shrinkage both require ChangeType "1" and the GXSJ prefix;
                        // the two branches differ only in message wording.
                        if (queryList.CheckChangeType != "1" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                            string message1 = $"图层{queryList.CheckLyrName}要素{queryList.CheckId}相对于本底图层{queryList.RelLyrName}要素{relFeatureIdString}发生伸缩(变大)：ChangeType应为1，且GXSJ应以2025开头，请核实。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.None, message1, 0, new PointClass() { X = queryList.X, Y = queryList.Y }));
                        }

                        break;
                    }
                case EnumChangeType.SmallerChange: {
                        if (queryList.CheckChangeType != "1" || !queryList.CheckUpdateTime.StartsWith("2025")) {
                            string message1 = $"图层{queryList.CheckLyrName}要素{queryList.CheckId}相对于本底图层{queryList.RelLyrName}要素{relFeatureIdString}发生伸缩(变小)：ChangeType应为1，且GXSJ应以2025开头，请核实。";
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Warning, enumFaultType.None, message1, 0, new PointClass() { X = queryList.X, Y = queryList.Y }));
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// 判断数据文件是否存在
        /// </summary>
        /// <param name="filePath">gdb文件路径</param>
        /// <param name="layerName">图层名称，标识图层需加“_identity”</param>
        /// <returns></returns>
        public bool IsExists(string filePath, string layerName) {
            using (ComReleaser comReleaser = new ComReleaser()) {
                // The factory is picked from the path, and a workspace that cannot be opened
                // surfaces as an exception, which LayerIdentity's catch records.
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(filePath);
                comReleaser.ManageLifetime(workspaceFactory);
                IWorkspace workspace = workspaceFactory.OpenFromFile(filePath, 0);
                comReleaser.ManageLifetime(workspace);
                if (!(workspace is IWorkspace2 workspace2)) {
                    return false;
                }
                // Only feature classes count, so a table or other dataset with the same name
                // returns false.
                return workspace2.NameExists[esriDatasetType.esriDTFeatureClass, layerName];
            }
        }

        /// <summary>
        /// 打开要素图层和要素集中的要素图层
        /// </summary>
        /// <param name="dataBasePath">数据库路径</param>
        /// <param name="layer">图层名称</param>
        /// <param name="minProcess"></param>
        /// <param name="outMsg">未找到图层时是否输出信息</param>
        /// <returns></returns>
        private IFeatureClass OpenFeatureClass(string dataBasePath, string layer, int minProcess, bool outMsg = true)
          {
            using (ComReleaser comReleaser = new ComReleaser())
              {
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);
                
                // The workspace is opened before its type is checked, so a path that is not a
                // feature workspace is reported as an open failure.
                IWorkspace workspace = workspaceFactory.OpenWorkspace(dataBasePath);
                var featureWork = workspace as IFeatureWorkspace;
                if (featureWork == null)
                  {
                    Log(CurrentCheckDataSource, CurrentCheckRule,  enumOperatorState.Executing,  enumMessageType.Error,  "数据[" +  dataBasePath +  "]打开失败！",  minProcess );
                    CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, "数据[" + dataBasePath + "]打开失败！");
                    RecordCollection.Add(record);
                    return null;
                }
                comReleaser.ManageLifetime(workspace);
                comReleaser.ManageLifetime(workspaceFactory);
                comReleaser.ManageLifetime(featureWork);
                
                // With outMsg false, a missing layer returns null without a log entry or record.
                if (!workspace.ExistsDataset(layer, esriDatasetType.esriDTFeatureClass))
                  {
                    if (outMsg) {
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Executing, enumMessageType.Error, "数据[" + dataBasePath + "]中未找到图层[" + layer + "]。", minProcess);
                        CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.None, "数据[" + dataBasePath + "]中未找到图层[" + layer + "]。");
                        RecordCollection.Add(record);
                    }
                    return null;
                }
                IFeatureClass featureClass = featureWork.OpenFeatureClass(layer);
              
                // The workspace and factory are released after the class is opened; the returned
                // feature class belongs to the caller, which releases it.
                if (featureWork != null) ComReleaser.ReleaseCOMObject(featureWork);
                if (workspace != null) ComReleaser.ReleaseCOMObject(workspace);
                if (workspaceFactory != null) ComReleaser.ReleaseCOMObject(workspaceFactory);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                return featureClass;
              }
        }

        /// <summary>
        /// 获取几何重心
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private IPoint GetGeometryCenter(IGeometry geometry) {
            // A fresh point is filled for polylines and kept unchanged for shapes that match no
            // case below.
            IPoint point = new PointClass();
            switch (geometry) {
                case IPoint p:
                    // A point geometry is returned as the same object, not a copy.
                    point = p;
                    break;
                case IPolyline polyline: {
                        double length = polyline.Length;
                        polyline.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, point);
                        break;
                    }
                case IPolygon polygon when polygon is IArea area:
                    try {
                        // A polygon uses its label point, which lies inside the polygon; if
                        // getting it throws, the fresh point is kept.
                        point = area.LabelPoint;
                    }
                    catch {
                        // ignored
                    }

                    break;
            }

            // A null result, for example a null label point, is replaced by (0,0).
            return point ?? new PointClass() { X = 0, Y = 0 };
        }
        #endregion

        #region UI参数

        /// <summary>
        /// Each dataset object of this parameter is checked as a layer of the same name in both the
        /// check gdb and the previous-year gdb.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置",  "检查的水系、道路补充图层。", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, false, enumDatasetType.FeatureClass)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// Read in ChangedLogicalCheck, where it shrinks the length and area thresholds.
        /// </summary>
        [Parameter("是否忽略微调（任何几何改动均视为图形伸缩）。", typeof(bool), "常规设置",  "选中：任何几何改动均视为图形伸缩；不选（默认）：几何变动未超限，不视为真正变化。", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue(false)]
        public bool IsIgnoreLittleChange { get; set; }

        /// <summary>
        /// Used directly as _tolerance for polyline layers, in the units of the data.
        /// </summary>
        [Parameter("几何长度变化容差", typeof(double), "常规设置", "与本底要素比较长度超过此容差，视为几何变化，单位与数据一致。", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(0.000044915765)]
        public double ShapeChangeLengthThreshold { get; set; }

        /// <summary>
        /// Used directly as _tolerance for all non-polyline layers, compared with areas.
        /// </summary>
        [Parameter("几何面积变化容差", typeof(double), "常规设置", "与本底要素比较面积超过此容差，视为几何变化，单位与数据一致。", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(0.00000000008069703782)]
        public double ShapeChangeAreaThreshold { get; set; }

        /// <summary>
        /// Split and matched case-insensitively in GetFcFieldNames; the excluded fields take no
        /// part in attribute comparison.
        /// </summary>
        [Parameter("忽略字段", typeof(string), "常规设置", "忽略的属性字段，多个用分号分隔。", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValue("FEATID;ChangeType;IFCON;GXSJ")]
        public String IgnoreFields { get; set; }

        /// <summary>
        /// 参数：公共数据分发所在文件夹
        /// </summary>
        [Parameter("本底数据文件夹", typeof(string), "本底数据设置",   "上一年度监测gdb所在的文件夹。", enumParameterType.Folder, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        public String OriginDataFolder { get; set; }

    
        /// <summary>
        /// 映射文件
        /// </summary>
        [Parameter("本底数据名称映射文件", typeof(string), "本底数据设置", "检查数据gdb和上一年度监测数据gdb名称映射json文件。", enumParameterType.File, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        [ParameterDefaultValue("*.json")]
        public string OriginDataMappingFile { get; set; }
        #endregion

        /// <summary>
        /// Set per layer in ChangedLogicalCheck before any classification, and read by
        /// CreateChangedResult and IsSimilar for that layer.
        /// </summary>
        private double _tolerance = 0d;
    }

}
