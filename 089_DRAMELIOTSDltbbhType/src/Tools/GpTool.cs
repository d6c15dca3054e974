/*
 * Runs ArcGIS geoprocessing tools on feature classes named by a workspace path and a layer name:
 * union, intersect, erase, spatial join, select by attribute, field calculation, identity and
 * merge. Progress and tool messages go to a callback the caller supplies. Most public methods
 * follow the same path: make sure the output file geodatabase exists, build a Geoprocessor with
 * overwrite on and GpMessage attached, open the inputs with OpenFeatureClass, set the tool
 * parameters, execute, and judge success from the result that GpMessage stored. Two static fields
 * carry state between each method and the event handler. LayerUnion and SpatialJoin can first call
 * Select to write filtered copies into the output workspace, and they delete those copies
 * afterwards.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.AnalysisTools;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.TS.DltbbhType.Enum;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DRAMELIO.TS.DltbbhType.Tools
{
    /// <summary>
    /// GP工具
    /// </summary>
    public static class GpTool
    {
        /// <summary>
        /// Callback that GpMessage forwards tool messages to. Each public method replaces it with
        /// its own debugMsgAction on entry, so messages go to whichever caller set it last.
        /// </summary>
        private static Action<string> _outMsgAction;
        /// <summary>
        /// Result of the latest tool run, written by GpMessage when ToolExecuted fires. Every
        /// method reads it right after Execute and treats a null result, or any status other than
        /// esriJobSucceeded, as failure.
        /// </summary>
        private static IGeoProcessorResult _gpResult;


        /// <summary>
        /// 图层合并
        /// </summary>
        /// <param name="checkGeoDataPath">检查图层所在数据</param>
        /// <param name="checkLayer">检查图层名称</param>
        /// <param name="checkWhereCaluse">检查图层的过滤条件，为空时不执行过滤</param>
        /// <param name="relatedGeoDataPath">相关图层数据</param>
        /// <param name="relatedLayer">相关图层名称</param>
        /// <param name="relatedWhereCaluse">相关图层的过滤条件，为空时不执行过滤</param>
        /// <param name="outputPath">结果输出路径</param>
        /// <param name="outputLayer">结果输出图层名称</param>
        /// <param name="debugMsgAction">信息输出</param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool LayerUnion(string checkGeoDataPath, string checkLayer, string checkWhereCaluse,
            string relatedGeoDataPath, string relatedLayer, string relatedWhereCaluse,
            string outputPath, string outputLayer, Action<string> debugMsgAction = null)
        {
            Geoprocessor geoprocessor = null;
            Union union = null;
            IGpValueTableObject gpValueTableObject = null;
            IFeatureClass newCheckFeaClass = null;
            IFeatureClass newRelatedFeaClass = null;


            // The incoming paths are kept so the finally block can tell whether a filter replaced
            // them with outputPath. Only then is a filtered copy deleted.
            string originCheckGeoDataPath = checkGeoDataPath;
            string originRelatedGeoDataPath = relatedGeoDataPath;

            // Set before any tool runs, so messages from the Select calls and from the Union all
            // reach this caller's callback.
            _outMsgAction = debugMsgAction;

            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    debugMsgAction?.Invoke("开始创建临时数据库[" + outputPath + "]...");
                    // Runs before Select, so the output workspace exists to receive the filtered
                    // copies as well as the union result. A blank path, or one that already exists
                    // as a file or directory, is left as it is.
                    if (!CreateGeoDataBase(outputPath, enumWorkspaceType.FILEGDB)) return false;

                    // If the first constructor call throws, the exception is swallowed and the ??
                    // below tries once more outside any local catch. A second failure leaves the
                    // method as an exception.
                    try
                    {
                        geoprocessor = new Geoprocessor();
                    }
                    catch
                    {
                    }

                    geoprocessor = geoprocessor ?? new Geoprocessor();
                    comReleaser.ManageLifetime(geoprocessor);
                    // With OverwriteOutput on, a rerun replaces an existing output layer of the
                    // same name, and so does a filtered copy written under a name already present.
                    geoprocessor.OverwriteOutput = true;
                    // This subscription is what fills _gpResult for this run; the status check
                    // after Execute depends on it.
                    geoprocessor.ToolExecuted += GpMessage;

                    union = new Union();
                    comReleaser.ManageLifetime(union);

                    gpValueTableObject = new GpValueTableObjectClass();
                    // The table has one column, so each row holds one input feature class in the
                    // order added.
                    gpValueTableObject.SetColumns(1);
                    comReleaser.ManageLifetime(gpValueTableObject);

                    //根据图层过滤条件转换图层
                    if (!string.IsNullOrEmpty(checkWhereCaluse))
                    {
                        debugMsgAction?.Invoke("检查图层[" + checkLayer + "]设置过滤条件[" + checkWhereCaluse + "]...");
                        // The filtered copy is written into outputPath under the source layer's
                        // own name. For example, layer X in a.gdb becomes outputPath\X, and the
                        // check path then points at outputPath.
                        if (!Select(checkGeoDataPath, checkLayer, checkWhereCaluse, outputPath, checkLayer ?? "", debugMsgAction)) return false;
                        //如果启用了过滤条件，那么就获取过滤数据后的图层地址
                        checkGeoDataPath = outputPath;
                    }
                    // This test uses IsNullOrWhiteSpace while the check-layer test uses
                    // IsNullOrEmpty. A clause made only of spaces is skipped here but would still
                    // be sent to Select for the check layer.
                    if (!string.IsNullOrWhiteSpace(relatedWhereCaluse))
                    {
                        debugMsgAction?.Invoke("相关图层[" + relatedLayer + "]设置过滤条件[" + relatedWhereCaluse + "]...");
                        if (!Select(relatedGeoDataPath, relatedLayer, relatedWhereCaluse, outputPath, relatedLayer ?? "", debugMsgAction)) return false;
                        // If both filters ran, both paths now equal outputPath, which sends the
                        // opening step below into the single-workspace branch.
                        relatedGeoDataPath = outputPath;
                    }

                    //构建输入参数图层活动
                    string checkGeoLayerStr = !".shp".Equals(Path.GetExtension(checkGeoDataPath)) ? checkGeoDataPath + "\\" + checkLayer : checkGeoDataPath ?? "";
                    // These strings only feed the log; the tool itself receives opened feature
                    // classes. A path whose extension is exactly ".shp" (case-sensitive) is used
                    // as is. Any other path gets "\" and the layer name appended, so "D:\a.gdb"
                    // with layer X gives "D:\a.gdb\X".
                    string relatedLayerStr = !".shp".Equals(Path.GetExtension(relatedGeoDataPath)) ? relatedGeoDataPath + "\\" + relatedLayer : relatedGeoDataPath ?? "";

                    debugMsgAction?.Invoke("开始执行GP [LayerUnion]...");
                    debugMsgAction?.Invoke("in_features：" + checkGeoLayerStr + ";" + relatedLayerStr);
                    debugMsgAction?.Invoke("out_feature_class：" + outputPath + "\\" + outputLayer);
                    debugMsgAction?.Invoke("join_attributes：ALL");


                    object newCheckObj, newRelatedObj;
                    // Paths are compared without regard to case. When they match, one
                    // OpenFeatureClass call opens the workspace once and returns the classes in
                    // the order asked, so index 0 is the check layer and index 1 the related
                    // layer.
                    if (checkGeoDataPath.Equals(relatedGeoDataPath, StringComparison.OrdinalIgnoreCase))
                    {
                        List<IFeatureClass> featureClasses = OpenFeatureClass(checkGeoDataPath, new List<string>() { checkLayer, relatedLayer });
                        newCheckFeaClass = featureClasses[0];
                        newRelatedFeaClass = featureClasses[1];
                    }
                    else
                    {
                        // OpenFeatureClass throws when a workspace or layer cannot be opened. This
                        // method has no catch, so that exception passes through the finally block
                        // to the caller.
                        newCheckFeaClass = OpenFeatureClass(checkGeoDataPath, new List<string>() { checkLayer })[0];
                        newRelatedFeaClass = OpenFeatureClass(relatedGeoDataPath, new List<string>() { relatedLayer })[0];
                    }
                    if (newCheckFeaClass == null || newRelatedFeaClass == null) return false;



                    // Registered after the null check, so the releaser frees both classes when the
                    // using block ends. That happens before the finally block reopens any filtered
                    // copies to delete them.
                    comReleaser.ManageLifetime(newCheckFeaClass);
                    comReleaser.ManageLifetime(newRelatedFeaClass);
                    newCheckObj = newCheckFeaClass;
                    newRelatedObj = newRelatedFeaClass;
                    // AddRow takes its value by ref, hence the object locals. Row order sets the
                    // Union's input order: the check layer first, then the related layer.
                    gpValueTableObject.AddRow(ref newCheckObj);
                    gpValueTableObject.AddRow(ref newRelatedObj);
                    union.in_features = gpValueTableObject;
                    union.out_feature_class = outputPath + "\\" + outputLayer;
                    // "ALL" carries every attribute field of both inputs into the output.
                    union.join_attributes = "ALL";

                    try
                    {
                        // An exception from Execute becomes a plain false with nothing logged
                        // here.
                        geoprocessor.Execute(union, null);
                    }
                    catch
                    {
                        return false;
                    }
                    // A run that raised no exception still counts as success only if the stored
                    // result reports esriJobSucceeded.
                    if (_gpResult == null || _gpResult.Status != esriJobStatus.esriJobSucceeded) return false;
                }
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions. A path that differs
                // from its original means Select wrote a filtered copy into outputPath. That copy
                // is reopened by layer name and deleted, but only if its feature class had been
                // opened earlier in the try.
                if (!checkGeoDataPath.Equals(originCheckGeoDataPath))
                {
                    if (newCheckFeaClass != null)
                    {
                        ((IDataset)OpenFeatureClass(checkGeoDataPath, new List<string>() { checkLayer })[0])?.Delete();
                    }
                }
                // Same cleanup for the related layer. If both filters ran, both copies sit in
                // outputPath and each is deleted under its own layer name.
                if (!relatedGeoDataPath.Equals(originRelatedGeoDataPath))
                {
                    if (newRelatedFeaClass != null)
                    {
                        ((IDataset)OpenFeatureClass(relatedGeoDataPath, new List<string>() { relatedLayer })[0])?.Delete();
                    }
                }


                // Forces a collection and waits for pending finalizers before returning, so
                // unreferenced COM wrappers are finalized on this thread's exit path.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return true;
        }

        /// <summary>
        /// 图层相交
        /// </summary>
        /// <param name="inputLayers">输入图层 图层文件夹=>图层名称集合</param>
        /// <param name="connectAttribute">连接属性</param>
        /// <param name="tolerance">容差设置，小于0将跳过设置</param>
        /// <param name="outputType">输出几何类型</param>
        /// <param name="outputPath">输出的图层文件夹</param>
        /// <param name="outputLayer">输出图层名称</param>
        /// <param name="debugMsgAction">消息输出</param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool LayerIntersect(Dictionary<string, List<string>> inputLayers,
           EnumConnectAttribute connectAttribute, double tolerance, EnumOutputType outputType,
            string outputPath, string outputLayer,
            Action<string> debugMsgAction = null)
        {
            Geoprocessor geoprocessor = null;
            Intersect intersect = null;
            IGpValueTableObject gpValueTableObject = null;
            // Stored before the tool runs so GpMessage sends this run's messages to this caller.
            _outMsgAction = debugMsgAction;

            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    debugMsgAction?.Invoke("开始创建临时数据库[" + outputPath + "]...");
                    // Creates outputPath if it is missing; the intersect output goes to
                    // outputPath\outputLayer.
                    if (!CreateGeoDataBase(outputPath, enumWorkspaceType.FILEGDB)) return false;

                    try
                    {
                        geoprocessor = new Geoprocessor();
                    }
                    catch
                    {
                    }

                    geoprocessor = geoprocessor ?? new Geoprocessor();
                    comReleaser.ManageLifetime(geoprocessor);
                    geoprocessor.OverwriteOutput = true;
                    geoprocessor.ToolExecuted += GpMessage;

                    intersect = new Intersect();
                    comReleaser.ManageLifetime(intersect);

                    gpValueTableObject = new GpValueTableObjectClass();
                    gpValueTableObject.SetColumns(1);
                    comReleaser.ManageLifetime(gpValueTableObject);


                    // gpStr only builds log text. For the entries {"D:\a.gdb": [A, B], "D:\b.gdb":
                    // [C]} it becomes "[D:\a.gdb：A;B]、[D:\b.gdb：C]".
                    string gpStr = "";
                    foreach (var item in inputLayers)
                    {
                        // Each dictionary entry opens its workspace once and returns the classes
                        // in list order. A missing workspace or layer throws, and with no catch
                        // here the exception leaves the method after the finally block.
                        List<IFeatureClass> featureClasses = OpenFeatureClass(item.Key, item.Value);
                        gpStr = string.IsNullOrWhiteSpace(gpStr) ? $"[{item.Key}：{string.Join(";", item.Value)}]" : $"{gpStr}、[{item.Key}：{string.Join(";", item.Value)}]";
                        foreach (var fc in featureClasses)
                        {
                            comReleaser.ManageLifetime(fc);
                            object commonObj = fc;
                            // Rows follow dictionary enumeration order, then the order of each
                            // layer list. Every class is registered for release when the using
                            // block ends.
                            gpValueTableObject.AddRow(ref commonObj);
                        }
                    }

                    debugMsgAction?.Invoke("开始执行GP [LayerIntersect]...");
                    debugMsgAction?.Invoke("in_features：" + gpStr);
                    debugMsgAction?.Invoke("out_feature_class：" + outputPath + "\\" + outputLayer);
                    debugMsgAction?.Invoke("connectAttribute：" + connectAttribute.ToString());
                    debugMsgAction?.Invoke($"tolerance：{tolerance}");
                    debugMsgAction?.Invoke($"outputType：{outputType}");


                    intersect.in_features = gpValueTableObject;
                    // The enum member's name is passed verbatim as the join_attributes keyword, so
                    // member names must match the values the tool accepts.
                    intersect.join_attributes = connectAttribute.ToString();
                    // A negative tolerance leaves cluster_tolerance unset, so the tool uses its
                    // own default. Zero is passed through as an explicit value.
                    if (tolerance >= 0)
                    {
                        intersect.cluster_tolerance = tolerance;
                    }
                    // output_type also takes the enum member's name as its keyword text.
                    intersect.output_type = outputType.ToString();
                    intersect.out_feature_class = outputPath + "\\" + outputLayer;

                    comReleaser.ManageLifetime(_gpResult);
                    try
                    {
                        // An exception from Execute becomes false without logging; the stored
                        // result is checked only when Execute returns normally.
                        geoprocessor.Execute(intersect, null);
                    }
                    catch
                    {
                        return false;
                    }
                    if (_gpResult == null || _gpResult.Status != esriJobStatus.esriJobSucceeded) return false;
                }
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return true;
        }


        /// <summary>
        /// 图层擦除
        /// </summary>
        /// <param name="inputGeoDataPath">输入图层数据</param>
        /// <param name="inputLayer">输入图层名称</param>
        /// <param name="eraseGeoDataPath">用于擦除的图层数据</param>
        /// <param name="eraseLayer">用于擦除的图层名称</param>
        /// <param name="outputPath">结果输出路径</param>
        /// <param name="outputLayer">结果输出图层名称</param>
        /// <param name="debugMsgAction">信息输出</param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool Erase(string inputGeoDataPath, string inputLayer, string eraseGeoDataPath, string eraseLayer,
            string outputPath, string outputLayer, Action<string> debugMsgAction = null, double tolerance = -1)
        {
            Geoprocessor geoprocessor = null;
            Erase erase = null;
            IFeatureClass inputFeaClass = null;
            IFeatureClass eraseFeaClass = null;


            // Messages from this Erase run go to this caller's callback.
            _outMsgAction = debugMsgAction;


            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    debugMsgAction?.Invoke("开始创建临时数据库[" + outputPath + "]...");
                    // Makes sure the output workspace exists before the tool writes
                    // outputPath\outputLayer.
                    if (!CreateGeoDataBase(outputPath, enumWorkspaceType.FILEGDB)) return false;

                    try
                    {
                        geoprocessor = new Geoprocessor();
                    }
                    catch
                    {
                    }


                    geoprocessor = geoprocessor ?? new Geoprocessor();
                    comReleaser.ManageLifetime(geoprocessor);
                    geoprocessor.OverwriteOutput = true;
                    geoprocessor.ToolExecuted += GpMessage;

                    erase = new Erase();
                    comReleaser.ManageLifetime(erase);
                    // The inputs are opened before anything is logged. An open failure throws into
                    // the catch below, which logs the message and returns false.
                    inputFeaClass = OpenFeatureClass(inputGeoDataPath, new List<string>() { inputLayer })[0];
                    comReleaser.ManageLifetime(inputFeaClass);

                    eraseFeaClass = OpenFeatureClass(eraseGeoDataPath, new List<string>() { eraseLayer })[0];
                    comReleaser.ManageLifetime(eraseFeaClass);

                    debugMsgAction?.Invoke("开始执行GP [erase]...");
                    debugMsgAction?.Invoke("in_features：[" + inputGeoDataPath + "：" + inputLayer + "]");
                    debugMsgAction?.Invoke("erase_features：[" + eraseGeoDataPath + "：" + eraseLayer + "]");
                    debugMsgAction?.Invoke("out_feature_class：" + outputPath + "\\" + outputLayer);
                    debugMsgAction?.Invoke($"tolerance：{tolerance}");


                    // Features of the input layer that overlap the erase layer are removed in the
                    // output. The tool gets the opened classes, not path strings.
                    erase.in_features = inputFeaClass;
                    erase.erase_features = eraseFeaClass;
                    // The default tolerance of -1 skips this, so the tool's default cluster
                    // tolerance applies. Only values of 0 or more are set.
                    if (tolerance >= 0)
                    {
                        erase.cluster_tolerance = tolerance;
                    }
                    erase.out_feature_class = outputPath + "\\" + outputLayer;

                    comReleaser.ManageLifetime(_gpResult);
                    try
                    {
                        geoprocessor.Execute(erase, null);
                    }
                    catch
                    {
                        return false;
                    }
                    // Success needs both a normal return from Execute and an esriJobSucceeded
                    // status on the result stored by GpMessage.
                    if (_gpResult == null || _gpResult.Status != esriJobStatus.esriJobSucceeded) return false;
                }
            }
            catch (Exception ex)
            {
                // Unlike LayerUnion and LayerIntersect, this method turns any exception, including
                // ones from CreateGeoDataBase or OpenFeatureClass, into a logged false that
                // carries the message and stack trace.
                debugMsgAction?.Invoke("图层擦除异常，原因：" + ex.Message + "，位置：" + ex.StackTrace + "。");
                return false;
            }
            finally
            {
                // Runs after the catch as well, so the forced collection happens on success and
                // failure alike.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            return true;
        }

        /// <summary>
        /// 空间属性连接
        /// </summary>
        /// <param name="targetGeoDataPath">目标图层数据</param>
        /// <param name="targetLayer">目标图层名称</param>
        /// <param name="joinGeoDataPath">连接图层数据</param>
        /// <param name="joinLayer">连接图层名称</param>
        /// <param name="oneToOne">结果输出连接方式，为true输出属性不多对应，结果相对固定</param>
        /// <param name="saveAllFeature">结果输出方式，为true输出图层为目标图层所有要素，false只保留目标图层和连接图层交集部分</param>
        /// <param name="spatialJoinRelation">连接图层时采用的空间关系</param>
        /// <param name="outputPath">结果输出路径</param>
        /// <param name="outputLayer">结果输出图层名称</param>
        /// <param name="debugMsgAction">信息输出</param>
        /// <param name="xyTolerance">xy容差</param>
        /// <param name="targetWhereClause">输入图层的过滤条件，为空时不执行过滤</param>
        /// <param name="joinWhereClause">连接图层的过滤条件，为空时不执行过滤</param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool SpatialJoin(string targetGeoDataPath, string targetLayer, string joinGeoDataPath,
            string joinLayer, bool oneToOne, bool saveAllFeature, EnumSpatialJoinRelation spatialJoinRelation,
            string outputPath, string outputLayer, Action<string> debugMsgAction = null, double xyTolerance = -1,
            string targetWhereClause = null, string joinWhereClause = null)
        {
            Geoprocessor geoprocessor = null;
            SpatialJoin spatialJoin = null;
            IFeatureClass targetFeaClass = null;
            IFeatureClass joinFeaClass = null;

            //记录原图层数据地址
            string originTargetGeoDataPath = targetGeoDataPath;
            // Both original paths are kept so the finally block can recognise filtered copies
            // written to outputPath and delete them.
            string originJoinGeoDataPath = joinGeoDataPath;



            _outMsgAction = debugMsgAction;

            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    debugMsgAction?.Invoke("开始创建临时数据库[" + outputPath + "]...");
                    // Must precede the Select calls below, because they write their filtered
                    // copies into this workspace.
                    if (!CreateGeoDataBase(outputPath, enumWorkspaceType.FILEGDB)) return false;

                    try
                    {
                        geoprocessor = new Geoprocessor();
                    }
                    catch
                    {
                    }


                    geoprocessor = geoprocessor ?? new Geoprocessor();
                    comReleaser.ManageLifetime(geoprocessor);
                    geoprocessor.OverwriteOutput = true;
                    geoprocessor.ToolExecuted += GpMessage;

                    spatialJoin = new SpatialJoin();
                    comReleaser.ManageLifetime(spatialJoin);



                    //根据图层过滤条件转换图层
                    if (!string.IsNullOrEmpty(targetWhereClause))
                    {
                        debugMsgAction?.Invoke("检查图层[" + targetLayer + "]设置过滤条件[" + targetWhereClause + "]...");
                        // The filtered target copy is named after targetLayer inside outputPath.
                        // The target path is then switched to outputPath so later steps read the
                        // filtered data.
                        if (!Select(targetGeoDataPath, targetLayer, targetWhereClause, outputPath, targetLayer ?? "", debugMsgAction)) return false;
                        //如果启用了过滤条件，那么就获取过滤数据后的图层地址
                        targetGeoDataPath = outputPath;
                    }
                    // The join filter is skipped for a whitespace-only clause, while the target
                    // filter only skips null or empty text.
                    if (!string.IsNullOrWhiteSpace(joinWhereClause))
                    {
                        debugMsgAction?.Invoke("相关图层[" + joinLayer + "]设置过滤条件[" + joinWhereClause + "]...");
                        if (!Select(joinGeoDataPath, joinLayer, joinWhereClause, outputPath, joinLayer ?? "", debugMsgAction)) return false;
                        joinGeoDataPath = outputPath;
                    }



                    //构建输入参数图层活动
                    string targetLayerStr = !".shp".Equals(Path.GetExtension(targetGeoDataPath)) ? targetGeoDataPath + "\\" + targetLayer : targetGeoDataPath ?? "";
                    // Log-only strings, built with the same ".shp" rule: a shapefile path stays as
                    // is, and any other path gets "\" plus the layer name.
                    string joinLayerStr = !".shp".Equals(Path.GetExtension(joinGeoDataPath)) ? joinGeoDataPath + "\\" + joinLayer : joinGeoDataPath ?? "";
                    // oneToOne true gives "JOIN_ONE_TO_ONE", false gives "JOIN_ONE_TO_MANY".
                    // saveAllFeature true gives "KEEP_ALL", keeping every target feature, while
                    // false gives "KEEP_COMMON", keeping only targets that matched. The same
                    // values are set on the tool below.
                    string joinOperation = oneToOne ? "JOIN_ONE_TO_ONE" : "JOIN_ONE_TO_MANY";
                    string joinType = saveAllFeature ? "KEEP_ALL" : "KEEP_COMMON";

                    debugMsgAction?.Invoke("开始执行GP [SpatialJoin]...");
                    debugMsgAction?.Invoke("target_features：" + targetLayerStr);
                    debugMsgAction?.Invoke("join_features：" + joinLayerStr);
                    debugMsgAction?.Invoke("out_feature_class：" + outputPath + "\\" + outputLayer);
                    debugMsgAction?.Invoke("join_operation：" + joinOperation);
                    debugMsgAction?.Invoke("join_type：" + joinType);
                    // The match option text is the display name EnumTool returns for the relation
                    // value. That same text is assigned to match_option below.
                    debugMsgAction?.Invoke("match_option：" + EnumTool.GetDisplayName(spatialJoinRelation));


                    //打开图层
                    if (targetGeoDataPath.Equals(joinGeoDataPath, StringComparison.OrdinalIgnoreCase))
                    {
                        // When both paths name one workspace (compared without regard to case), it
                        // is opened once and the classes come back as target first, then join.
                        List<IFeatureClass> featureClasses = OpenFeatureClass(targetGeoDataPath, new List<string>() { targetLayer, joinLayer });
                        targetFeaClass = featureClasses[0];
                        joinFeaClass = featureClasses[1];
                    }
                    else
                    {
                        targetFeaClass = OpenFeatureClass(targetGeoDataPath, new List<string>() { targetLayer })[0];
                        joinFeaClass = OpenFeatureClass(joinGeoDataPath, new List<string>() { joinLayer })[0];
                    }
                    if (targetFeaClass == null || joinFeaClass == null) return false;

                    //检测图层坐标系是否一致及核查坐标系是否为投影坐标系
                    if (!(targetFeaClass is IGeoDataset targetGeoDataset)) return false;

                    // Both classes are registered only after the target passes the IGeoDataset
                    // test. Returning false at that test happens before they are registered.
                    comReleaser.ManageLifetime(targetFeaClass);
                    comReleaser.ManageLifetime(joinFeaClass);

                    bool isCheckPcs = (targetGeoDataset.SpatialReference == null || targetGeoDataset.SpatialReference is
                        IProjectedCoordinateSystem);
                    // The join class must also implement IGeoDataset, or the method returns false.
                    // By then both classes are already registered for release.
                    if (!(joinFeaClass is IGeoDataset relatedGeoDataset)) return false;
                    bool isRelatedPcs = relatedGeoDataset.SpatialReference is IProjectedCoordinateSystem;

                    spatialJoin.target_features = targetFeaClass;
                    spatialJoin.join_features = joinFeaClass;
                    spatialJoin.join_operation = oneToOne ? "JOIN_ONE_TO_ONE" : "JOIN_ONE_TO_MANY";
                    spatialJoin.join_type = saveAllFeature ? "KEEP_ALL" : "KEEP_COMMON";
                    spatialJoin.match_option = EnumTool.GetDisplayName(spatialJoinRelation);
                    // The output is written as outputPath\outputLayer. Since a filtered copy may
                    // also sit in outputPath, outputLayer must differ from the filtered layer
                    // names or overwrite will replace them.
                    spatialJoin.out_feature_class = outputPath + "\\" + outputLayer;

                    //xy容差
                    if (xyTolerance >= 0)
                    {
                        // XY tolerance is applied as a geoprocessor environment value rather than
                        // a tool parameter. The default of -1 skips it.
                        geoprocessor.SetEnvironmentValue("XYTolerance", xyTolerance);
                    }




                    try
                    {
                        geoprocessor.Execute(spatialJoin, null);
                    }
                    catch
                    {
                        return false;
                    }
                    // A normal return from Execute is not enough; the stored result must report
                    // esriJobSucceeded.
                    if (_gpResult == null || _gpResult.Status != esriJobStatus.esriJobSucceeded) return false;
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions from opening, filtering or executing, logs the message and
                // stack trace, and returns false. The finally block still runs afterwards.
                debugMsgAction?.Invoke("图层连接异常，原因：" + ex.Message + "，位置：" + ex.StackTrace + "。");
                return false;
            }
            finally
            {
                // On every exit, including after the catch, a changed target path means a filtered
                // copy exists in outputPath. It is reopened and deleted only if the target class
                // had been opened.
                if (!targetGeoDataPath.Equals(originTargetGeoDataPath))
                {
                    if (targetFeaClass != null)
                    {
                        ((IDataset)OpenFeatureClass(targetGeoDataPath, new List<string>() { targetLayer })[0])?.Delete();
                    }
                }
                if (!joinGeoDataPath.Equals(originJoinGeoDataPath))
                {
                    if (joinFeaClass != null)
                    {
                        ((IDataset)OpenFeatureClass(joinGeoDataPath, new List<string>() { joinLayer })[0])?.Delete();
                    }
                }

                // Forced collection and finalizer wait after cleanup, matching the other tool
                // methods.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            return true;
        }


        /// <summary>
        /// 图层数据根据属性过滤
        /// </summary>
        /// <param name="checkGeoDataPath">检查图层所在数据</param>
        /// <param name="checkLayer">检查图层名称</param>
        /// <param name="whereCaluse">过滤条件</param>
        /// <param name="outputGeoPath">输出的图层数据路径</param>
        /// <param name="outputLayer">输出的图层名称</param>
        /// <param name="debugMsgAction">信息输出</param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool Select(string checkGeoDataPath, string checkLayer, string whereCaluse,
            string outputGeoPath, string outputLayer, Action<string> debugMsgAction = null)
        {
            // This method has no outer try, catch or finally and no forced collection. An
            // exception from OpenFeatureClass therefore escapes to the caller: LayerUnion lets it
            // pass on, while SpatialJoin catches and logs it.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                Geoprocessor geoprocessor = null;
                Select select = null;
                IFeatureClass newCheckFeaClass = null;


                // When called from LayerUnion or SpatialJoin, it receives the same callback those
                // methods already set, so the destination of messages does not change.
                _outMsgAction = debugMsgAction;

                debugMsgAction?.Invoke("开始执行GP按属性选择[Select]...");

                // When called from LayerUnion or SpatialJoin, the workspace already exists and
                // this returns without doing anything.
                if (!CreateGeoDataBase(outputGeoPath, enumWorkspaceType.FILEGDB)) return false;

                try
                {
                    geoprocessor = new Geoprocessor();
                }
                catch
                {
                }

                geoprocessor = geoprocessor ?? new Geoprocessor();
                comReleaser.ManageLifetime(geoprocessor);
                geoprocessor.OverwriteOutput = true;
                geoprocessor.ToolExecuted += GpMessage;

                select = new Select();
                comReleaser.ManageLifetime(select);


                // Log-only path text; the tool is given the opened feature class below.
                string checkLayerStr = !".shp".Equals(Path.GetExtension(checkGeoDataPath)) ? checkGeoDataPath + "\\" + checkLayer : checkGeoDataPath ?? "";

                debugMsgAction?.Invoke("开始执行GP Select...");
                debugMsgAction?.Invoke("in_features：" + checkLayerStr);
                debugMsgAction?.Invoke("where_clause：" + whereCaluse);
                debugMsgAction?.Invoke("out_features：" + outputGeoPath + "\\" + outputLayer);


                //以IFeatureClass模式调用，兼容esriSDE资料库数据调用GP
                newCheckFeaClass = OpenFeatureClass(checkGeoDataPath, new List<string>() { checkLayer })[0];
                // Registration comes before the null check. A null class would be returned as
                // false, although OpenFeatureClass throws before returning null entries.
                comReleaser.ManageLifetime(newCheckFeaClass);
                if (newCheckFeaClass == null) return false;

                select.in_features = newCheckFeaClass;
                // The clause is passed unchanged to the tool; no check is made here on empty or
                // whitespace text.
                select.where_clause = whereCaluse;
                // Callers pass the source layer name as outputLayer, so the copy gets the same
                // name inside outputGeoPath and later lookups by that name find it.
                select.out_feature_class = outputGeoPath + "\\" + outputLayer;

                try
                {
                    geoprocessor.Execute(select, null);
                }
                catch
                {
                    return false;
                }
                // Success is read from the result GpMessage stored for this Select run.
                if (_gpResult == null || _gpResult.Status != esriJobStatus.esriJobSucceeded) return false;
            }
            return true;
        }

        /// <summary>
        /// 调用GP工具字段计算
        /// </summary>
        /// <param name="checkGeoDataPath">检查图层所在数据</param>
        /// <param name="checkLayer">检查图层名称</param>
        /// <param name="debugMsgAction">信息输出</param>
        /// <returns></returns>
        public static bool CalculateField(string checkGeoDataPath, string checkLayer, string fieldName,
            string expression, Action<string> debugMsgAction = null, string expression_type = "PYTHON_9.3")
        {
            Geoprocessor geoprocessor = null;
            CalculateField calculateField = null;
            IFeatureClass newCheckFeaClass = null;

            // Messages from this run go to this caller's callback.
            _outMsgAction = debugMsgAction;

            try
            {
                // No workspace is created here: the tool writes the computed values into fieldName
                // of the input layer itself and produces no new dataset.
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    try
                    {
                        geoprocessor = new Geoprocessor();
                    }
                    catch
                    {
                    }

                    geoprocessor = geoprocessor ?? new Geoprocessor();
                    comReleaser.ManageLifetime(geoprocessor);
                    geoprocessor.OverwriteOutput = true;
                    geoprocessor.ToolExecuted += GpMessage;

                    calculateField = new CalculateField();
                    comReleaser.ManageLifetime(calculateField);


                    // Log-only path text, built with the same ".shp" rule as the other methods.
                    string checkLayerStr = !".shp".Equals(Path.GetExtension(checkGeoDataPath)) ? checkGeoDataPath + "\\" + checkLayer : checkGeoDataPath ?? "";

                    debugMsgAction?.Invoke("开始执行GP CalculateField...");
                    debugMsgAction?.Invoke("in_features：" + checkLayerStr);
                    debugMsgAction?.Invoke("field：" + fieldName);
                    debugMsgAction?.Invoke("expression：" + expression);


                    //以IFeatureClass模式调用，兼容esriSDE资料库数据调用GP
                    newCheckFeaClass = OpenFeatureClass(checkGeoDataPath, new List<string>() { checkLayer })[0];
                    comReleaser.ManageLifetime(newCheckFeaClass);
                    // The feature class object is what the tool edits, so the opened layer is the
                    // one changed.
                    if (newCheckFeaClass == null) return false;

                    calculateField.in_table = newCheckFeaClass;

                    calculateField.field = fieldName;
                    calculateField.expression = expression;
                    // The expression is evaluated in the language named by expression_type, which
                    // is "PYTHON_9.3" unless the caller passes another value.
                    calculateField.expression_type = expression_type;

                    try
                    {
                        geoprocessor.Execute(calculateField, null);
                    }
                    catch
                    {
                        return false;
                    }
                    // Fails unless the stored result reports esriJobSucceeded.
                    if (_gpResult == null || _gpResult.Status != esriJobStatus.esriJobSucceeded) return false;
                }
            }
            finally
            {
                // Runs whether the method returns or throws; exceptions are not caught in this
                // method.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            return true;
        }

        /// <summary>
        ///  图层标识
        /// </summary>
        /// <param name="inputGeoDataPath">输入图层数据</param>
        /// <param name="inputLayer">输入图层名称</param>
        /// <param name="identityGeoDataPath">用于标识的图层数据</param>
        /// <param name="identityLayer">用于标识的图层名称</param>
        /// <param name="connectAttribute">连接属性</param>
        /// <param name="outputPath">结果输出路径</param>
        /// <param name="outputLayer">结果输出图层名称</param>
        /// <param name="debugMsgAction">信息输出</param>
        /// <param name="tolerance">容差设置，小于0将跳过设置</param>
        /// <returns></returns>
        public static bool Identity(string inputGeoDataPath, string inputLayer, string identityGeoDataPath, string identityLayer,
            EnumConnectAttribute connectAttribute, string outputPath, string outputLayer, Action<string> debugMsgAction = null, double tolerance = -1)
        {
            Geoprocessor geoprocessor = null;
            Identity identity = null;
            IFeatureClass inputFeaClass = null;
            IFeatureClass identityFeaClass = null;

            // Messages from this Identity run go to this caller's callback.
            _outMsgAction = debugMsgAction;

            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    debugMsgAction?.Invoke("开始创建临时数据库[" + outputPath + "]...");
                    // Creates the output workspace if needed before the tool writes
                    // outputPath\outputLayer.
                    if (!CreateGeoDataBase(outputPath, enumWorkspaceType.FILEGDB)) return false;

                    try
                    {
                        geoprocessor = new Geoprocessor();
                    }
                    catch
                    {
                    }

                    geoprocessor = geoprocessor ?? new Geoprocessor();
                    comReleaser.ManageLifetime(geoprocessor);
                    geoprocessor.OverwriteOutput = true;
                    geoprocessor.ToolExecuted += GpMessage;

                    identity = new Identity();
                    comReleaser.ManageLifetime(identity);
                    // An open failure throws, and with no catch here it leaves the method after
                    // the finally block.
                    inputFeaClass = OpenFeatureClass(inputGeoDataPath, new List<string>() { inputLayer })[0];
                    comReleaser.ManageLifetime(inputFeaClass);

                    identityFeaClass = OpenFeatureClass(identityGeoDataPath, new List<string>() { identityLayer })[0];
                    comReleaser.ManageLifetime(identityFeaClass);

                    debugMsgAction?.Invoke("开始执行GP [identity]...");
                    debugMsgAction?.Invoke("in_features：[" + inputGeoDataPath + "：" + inputLayer + "]");
                    debugMsgAction?.Invoke("identity_features：[" + identityGeoDataPath + "：" + identityLayer + "]");
                    debugMsgAction?.Invoke("out_feature_class：" + outputPath + "\\" + outputLayer);
                    debugMsgAction?.Invoke("join_attributes：" + connectAttribute.ToString());
                    debugMsgAction?.Invoke($"tolerance：{tolerance}");
                    identity.in_features = inputFeaClass;
                    identity.identity_features = identityFeaClass;
                    // The enum member's name is passed verbatim as the join_attributes keyword.
                    identity.join_attributes = connectAttribute.ToString();
                    // A negative tolerance, the default, leaves cluster_tolerance unset; 0 or more
                    // is passed to the tool.
                    if (tolerance >= 0)
                    {
                        identity.cluster_tolerance = tolerance;
                    }
                    identity.out_feature_class = outputPath + "\\" + outputLayer;

                    comReleaser.ManageLifetime(_gpResult);
                    try
                    {
                        geoprocessor.Execute(identity, null);
                    }
                    catch
                    {
                        return false;
                    }
                    // Success requires esriJobSucceeded on the result stored by GpMessage.
                    if (_gpResult == null || _gpResult.Status != esriJobStatus.esriJobSucceeded) return false;
                }
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            return true;
        }

        /// <summary>
        /// 图层合并
        /// </summary>
        /// <param name="layersPath">图层列表</param>
        /// <param name="outputPath">输出的图层数据</param>
        /// <param name="outputLayer">输出的图层名称</param>
        /// <param name="debugMsgAction">信息输出</param>
        /// <returns></returns>
        public static bool LayerMerge(List<string> layersPath, string outputPath, string outputLayer, Action<string> debugMsgAction = null)
        {
            try
            {
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    Geoprocessor geoprocessor = null;

                    // Set inside the using block but before any tool runs, so Merge messages reach
                    // this caller.
                    _outMsgAction = debugMsgAction;

                    debugMsgAction?.Invoke("开始创建临时数据库[" + outputPath + "]...");
                    // The merged layer is written as outputPath\outputLayer in this workspace.
                    if (!CreateGeoDataBase(outputPath, enumWorkspaceType.FILEGDB)) return false;

                    try
                    {
                        // There is no second construction attempt here. If this throws,
                        // geoprocessor stays null, the property access below throws, and the outer
                        // catch logs that and returns false.
                        geoprocessor = new Geoprocessor();
                    }
                    catch
                    {
                    }

                    comReleaser.ManageLifetime(geoprocessor);
                    geoprocessor.OverwriteOutput = true;
                    geoprocessor.ToolExecuted += GpMessage;

                    debugMsgAction?.Invoke("开始解析输入参数...");
                    //整理输入图层路径
                    Dictionary<string, List<string>> inputLayerDic = new Dictionary<string, List<string>>();
                    // Each path is split into workspace and layer name. "D:\a.gdb\X" gives key
                    // "D:\a.gdb" and name "X", while "D:\shp\y.shp" gives key "D:\shp" and name
                    // "y". Paths in the same directory (keys compared with case) share one group,
                    // so each workspace is opened once. Duplicate paths are kept and added twice.
                    foreach (string layerPath in layersPath)
                    {
                        string dirPath = Path.GetDirectoryName(layerPath);
                        string layerName = Path.GetFileNameWithoutExtension(layerPath);
                        if (inputLayerDic.ContainsKey(dirPath))
                        {
                            inputLayerDic[dirPath].Add(layerName);
                        }
                        else
                        {
                            inputLayerDic.Add(dirPath, new List<string>() { layerName });
                        }
                    }

                    IGpValueTableObject inFeatures = new GpValueTableObjectClass();
                    // One column, so each row is one input feature class.
                    inFeatures.SetColumns(1);
                    comReleaser.ManageLifetime(inFeatures);

                    List<string> nullLayerName = new List<string>();

                    foreach (var layer in inputLayerDic)
                    {
                        // A group whose workspace or layer cannot be opened is skipped, its layer
                        // names are recorded for the warning below, and the merge runs on whatever
                        // rows were added.
                        try
                        {
                            // OpenFeatureClass stops at the first missing layer in a group. One
                            // bad name therefore drops the whole group, including names that do
                            // exist.
                            List<IFeatureClass> featureClasses = OpenFeatureClass(layer.Key, layer.Value);
                            featureClasses.ForEach(v =>
                             {
                                 object commonObj = v;
                                 // Rows are added in group order, then in path order within a
                                 // group. These classes are not registered with the releaser.
                                 inFeatures.AddRow(ref commonObj);
                             });
                        }
                        catch
                        {
                            nullLayerName.AddRange(layer.Value);
                        }
                    }
                    // The warning lists every name from the dropped groups, not only the ones that
                    // were actually missing.
                    if (nullLayerName.Count > 0)
                    {
                        debugMsgAction?.Invoke("图层" + string.Join("、", nullLayerName) + "不存在。");
                    }


                    // Merge still runs if every group was dropped, with whatever rows the table
                    // holds, which may be none.
                    Merge merge = new Merge();
                    comReleaser.ManageLifetime(merge);
                    merge.inputs = inFeatures;
                    merge.output = outputPath + "\\" + outputLayer;

                    try
                    {
                        geoprocessor.Execute(merge, null);
                    }
                    catch
                    {
                        return false;
                    }
                    // Failure of the tool shows up here as a non-succeeded status on the stored
                    // result.
                    if (_gpResult == null || _gpResult.Status != esriJobStatus.esriJobSucceeded) return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing, opening or the null geoprocessor is logged with its
                // stack trace and turned into false.
                debugMsgAction?.Invoke("图层合并异常，原因：" + ex.Message + "，位置：" + ex.StackTrace + "。");
                return false;
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return true;
        }

        /// <summary>
        /// 打开图层要素对象
        /// </summary>
        /// <param name="geoDataPath">图层数据路径</param>
        /// <param name="layers">图层名称</param>
        /// <returns>多个图层要素类，无法通过data.argis读取数据抛出异常</returns>
        private static List<IFeatureClass> OpenFeatureClass(string geoDataPath, List<string> layers)
        {
            // The releaser frees the factory and workspace when the method returns. The returned
            // feature classes are not registered here, so each caller registers them with its own
            // releaser.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IWorkspaceFactory workspaceFactory = null;
                IWorkspace workspace = null;
                IFeatureWorkspace featureWorkspace = null;


                List<IFeatureClass> returns = new List<IFeatureClass>();


                // The factory is chosen from the path. A null factory gives a null workspace,
                // which triggers the exception below.
                workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(geoDataPath);
                comReleaser.ManageLifetime(workspaceFactory);
                workspace = workspaceFactory?.OpenWorkspace(geoDataPath);
                comReleaser.ManageLifetime(workspace);
                if (workspace == null) throw new Exception("数据[" + geoDataPath + "]打开失败");

                featureWorkspace = workspace as IFeatureWorkspace;
                comReleaser.ManageLifetime(featureWorkspace);

                // Layers are checked and opened in list order, so result index i matches
                // layers[i]. The first missing or unopenable layer throws, and the classes opened
                // before it are not returned.
                foreach (var layer in layers)
                {
                    //判断检查图层是否存在
                    if (!workspace.ExistsDataset(layer, esriDatasetType.esriDTFeatureClass))
                    {
                        // Existence is checked before opening, so a missing layer produces this
                        // message instead of an error from OpenFeatureClass.
                        throw new Exception("数据[" + geoDataPath + "]不存在图层" + layer);
                    }
                    IFeatureClass returnFeaClass = featureWorkspace?.OpenFeatureClass(layer);
                    // The list therefore never holds null entries; every failure becomes an
                    // exception.
                    if (returnFeaClass == null) throw new Exception("图层" + layer + "打开失败");
                    returns.Add(returnFeaClass);
                }

                return returns;
            }
        }



        /// <summary>
        /// 目标路径为已存在的文件、目录或为空时跳过，否则创建空间数据库
        /// </summary>
        /// <param name="path"></param>
        /// <param name="workspaceType"></param>
        /// <returns></returns>
        private static bool CreateGeoDataBase(string path, enumWorkspaceType workspaceType = enumWorkspaceType.FILEGDB)
        {
            //文件
            if (File.Exists(path))
            {
                // An existing file counts as a usable workspace without any check of its type.
                return true;
            }
            //目录
            else if (Directory.Exists(path))
            {
                // An existing directory, such as a .gdb folder or a plain folder, is reused as it
                // is.
                return true;
            }
            else if (string.IsNullOrWhiteSpace(path))
            {
                // A blank path is treated as success, and nothing is created.
                return true;
            }

            //使用GP工具创建空间数据库当中的父目录必须存在，否则就会失败
            if (!Directory.Exists(Path.GetDirectoryName(path)))
            {
                // Creates the parent folder first. For "D:\out\tmp.gdb" with no "D:\out", that
                // folder is made before the geodatabase.
                Directory.CreateDirectory(Path.GetDirectoryName(path) ?? string.Empty);
            }

            //创建空间数据库
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IWorkspaceFactory workspaceFactory = null;
                IWorkspace workspace = null;

                // The factory is chosen by workspaceType; every caller in this class passes
                // FILEGDB.
                workspaceFactory = WorkspaceFactoryUtil.Create(workspaceType);
                comReleaser.ManageLifetime(workspaceFactory);

                // Opens the workspace if it exists or creates it. The result is only registered
                // for release, and the method reports true whenever no exception occurs.
                workspace = workspaceFactory?.OpenOrCreateWorkspace(path);
                comReleaser.ManageLifetime(workspace);
                return true;
            }

        }


        /// <summary>
        /// ToolExecuted handler shared by every tool method. It stores the run's result in
        /// _gpResult and forwards that result's messages to the current callback.
        /// </summary>
        public static void GpMessage(object sender, ToolExecutedEventArgs e)
        {
            _gpResult = e.GPResult;
            if (_gpResult == null) return;
            // Messages are forwarded in index order, with a null message sent as an empty string.
            // If no callback is set, nothing is forwarded, but _gpResult is still stored.
            for (int i = 0; i < _gpResult.MessageCount; i++)
            {
                _outMsgAction?.Invoke(_gpResult.GetMessage(i) ?? "");
            }
        }
    }
}
