/*
 * Runs the ArcGIS Intersect tool over feature classes drawn from one or more workspaces and writes
 * the result into a file geodatabase. LayerIntersect first makes sure the output database exists,
 * opens each workspace's named feature classes through OpenFeatureClass, loads them as rows of a
 * one-column value table, sets the tool parameters and executes it with a Geoprocessor. The
 * outcome comes back through the ToolExecuted event: GpMessage stores it in the static _gpResult
 * and forwards its messages to the callback saved in _outMsgAction. Because both are static,
 * simultaneous calls share them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.AnalysisTools;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.TS.ChangeLogic.Entity;

namespace DRAMELIO.TS.ChangeLogic.Tools
{
    /// <summary>
    ///     GP工具类
    /// </summary>
    public static class GpTool
    {
        /// <summary>
        /// Set by each LayerIntersect call so GpMessage, which has no other link to the caller,
        /// knows where to send messages.
        /// </summary>
        private static Action<string> _outMsgAction;
        /// <summary>
        /// Written by GpMessage when the tool finishes and read by LayerIntersect to decide
        /// success.
        /// </summary>
        private static IGeoProcessorResult _gpResult;

        /// <summary>
        ///     拓扑制作-相交分析
        /// </summary>
        /// <param name="inputLayers">图层列表</param>
        /// <param name="connectAttribute">连接属性</param>
        /// <param name="tolerance">容差值（小于0则使用默认值）</param>
        /// <param name="outputType">输出要素类型</param>
        /// <param name="outputPath">输出地址</param>
        /// <param name="outputLayer">输出要素名称</param>
        /// <param name="debugMsgAction">调试日志打印</param>
        /// <returns>是否执行成功</returns>
        public static bool LayerIntersect(Dictionary<string, List<string>> inputLayers,EnumConnectAttribute connectAttribute,
            double tolerance,EnumOutputType outputType, string outputPath, string outputLayer,
            Action<string> debugMsgAction = null)
        {
            Geoprocessor gp = null;
            Intersect intersectTool = null;
            IGpValueTableObject valueTable = null;

            _outMsgAction = debugMsgAction;

            try
            {
                using (var releaser = new ComReleaser())
                {
                    debugMsgAction?.Invoke($@"开始创建临时数据库[{outputPath}]...");
                    // The database is prepared before anything is opened; a blank path or one that
                    // already exists is left as is.
                    if (!CreateGeoDataBase(outputPath, enumWorkspaceType.gdb))
                        return false;

                    try
                    {
                        // A first construction failure is swallowed and construction is tried once
                        // more; if the second one throws, the exception leaves the method, with
                        // the finally still run.
                        gp = new Geoprocessor();
                    }
                    catch
                    {
                        // ignored
                    }
                    gp = gp ?? new Geoprocessor();
                    releaser.ManageLifetime(gp);
                    gp.OverwriteOutput = true;

                    // gp历史后期保存
                    gp.ToolExecuted += GpMessage;

                    intersectTool = new Intersect();
                    releaser.ManageLifetime(intersectTool);

                    valueTable = new GpValueTableObjectClass();
                    valueTable.SetColumns(1);
                    releaser.ManageLifetime(valueTable);

                    string inFeatures = "";
                    foreach (var layers in inputLayers)
                    {
                        // 打开图层要素类
                        List<IFeatureClass> featureClasses = OpenFeatureClass(layers.Key, layers.Value);

                        // Only used for logging; two workspaces give e.g. "[p1：a;b]、[p2：c]".
                        inFeatures = string.IsNullOrWhiteSpace(inFeatures)
                            ? $"[{layers.Key}：{string.Join(";", layers.Value)}]"
                            : $"{inFeatures}、[{layers.Key}：{string.Join(";", layers.Value)}]";

                        // 连接资源释放
                        foreach (var featureClass in featureClasses)
                        {
                            // Registered here, not in OpenFeatureClass, so the feature classes
                            // stay open until the tool has run and this using block ends.
                            releaser.ManageLifetime(featureClass);

                            object featureObj = featureClass;
                            valueTable.AddRow(ref featureObj);
                        }
                    }

                    // 开始执行GP
                    debugMsgAction?.Invoke(@"开始执行GP [LayerIntersect]...");

                    debugMsgAction?.Invoke(@"in_features：" + inFeatures);
                    debugMsgAction?.Invoke(@"out_feature_class：" + outputPath + "\\" + outputLayer);
                    debugMsgAction?.Invoke(@"connectAttribute：" + connectAttribute.ToString());
                    debugMsgAction?.Invoke($@"tolerance：{tolerance}");
                    debugMsgAction?.Invoke($@"outputType：{outputType}");

                    intersectTool.in_features = valueTable;
                    intersectTool.join_attributes = connectAttribute.ToString();
                    // A negative tolerance leaves cluster_tolerance unset, so the tool's default
                    // applies.
                    if (tolerance >= 0)
                    {
                        intersectTool.cluster_tolerance = tolerance;
                    }

                    intersectTool.output_type = outputType.ToString();
                    // Output path and layer are joined with a backslash, so outputPath is the
                    // geodatabase folder, e.g. out.gdb\result.
                    intersectTool.out_feature_class = outputPath + "\\" + outputLayer;

                    releaser.ManageLifetime(_gpResult);

                    try
                    {
                        // An exception from the tool is reported as false rather than rethrown;
                        // GpMessage runs from the ToolExecuted event and fills _gpResult.
                        gp.Execute(intersectTool, null);
                    }
                    catch
                    {
                        return false;
                    }

                    // 判断执行状态
                    if (_gpResult == null || _gpResult.Status != esriJobStatus.esriJobSucceeded)
                        return false;
                }
            }
            finally
            {
                // Runs on every exit, early returns and exceptions included, forcing a collection
                // and waiting for finalizers so released COM wrappers are finalized before
                // returning.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            return true;
        }

        /// <summary>
        ///     加载要素列表
        /// </summary>
        /// <param name="geoDataPath">数据库路径</param>
        /// <param name="layers">要素名称列表</param>
        /// <returns>要素类列表</returns>
        private static List<IFeatureClass> OpenFeatureClass(string geoDataPath, List<string> layers)
        {
            //图层资源释放器
            using (var releaser = new ComReleaser())
            {
                // The factory is picked from geoDataPath itself. Factory and workspace are
                // released when this block ends; the returned feature classes are left to the
                // caller to release.
                IWorkspaceFactory workspaceFactory;
                IWorkspace workspace = null;
                IFeatureWorkspace featureWorkspace = null;
                var featureClass = new List<IFeatureClass>();

                //工作空间
                workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(geoDataPath);
                releaser.ManageLifetime(workspaceFactory);
                if (workspaceFactory != null)
                    workspace = workspaceFactory.OpenWorkspace(geoDataPath);

                releaser.ManageLifetime(workspace);
                // Every failure here throws instead of returning, and LayerIntersect does not
                // catch it, so the exception reaches its caller.
                if (workspace == null)
                    throw new Exception(@"数据[" + geoDataPath + @"]打开失败");

                //工作空间转换为要素工作空间
                featureWorkspace = workspace as IFeatureWorkspace;
                releaser.ManageLifetime(featureWorkspace);

                // 循环判断图层是否存在
                foreach (var layer in layers)
                {
                    // Each name must exist as a feature class; the first missing one stops the
                    // loop with an exception, so no partial list is returned.
                    if (!workspace.ExistsDataset(layer, esriDatasetType.esriDTFeatureClass))
                    {
                        throw new Exception(@"数据[" + geoDataPath + @"]不存在图层" + layer);
                    }

                    //打开要素类
                    var layerShpPath = featureWorkspace?.OpenFeatureClass(layer);

                    // 判断数据打开情况
                    if (layerShpPath == null)
                        throw new Exception(@"图层" + layer + @"打开失败");

                    featureClass.Add(layerShpPath);
                }

                return featureClass;
            }
        }

        /// <summary>
        ///     gdb数据库创建
        /// </summary>
        /// <param name="path"></param>
        /// <param name="workspaceType"></param>
        /// <returns></returns>
        private static bool CreateGeoDataBase(string path,
            enumWorkspaceType workspaceType = enumWorkspaceType.gdb)
        {
            // Returns early when the path already exists as a file or folder, or is blank.
            if (!(!File.Exists(path) && !Directory.Exists(path)) || string.IsNullOrWhiteSpace(path))
                return true;

            // 保证目标文件夹存在
            if (!Directory.Exists(Path.GetDirectoryName(path)))
            {
                // The parent folder must exist before the geodatabase can be created inside it.
                Directory.CreateDirectory(Path.GetDirectoryName(path) ?? string.Empty);
            }

            using (var releaser = new ComReleaser())
            {
                IWorkspaceFactory workspaceFactory;
                IWorkspace workspace = null;

                workspaceFactory = WorkspaceFactoryUtil.Create(workspaceType);
                releaser.ManageLifetime(workspaceFactory);

                if (workspaceFactory != null)
                {
                    workspace = workspaceFactory.OpenOrCreateWorkspace(path);
                }

                releaser.ManageLifetime(workspace);
            }

            // Every path returns true; problems surface only as exceptions from the calls above.
            return true;
        }

        /// <summary>
        ///     GP工具历史记录写入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static void GpMessage(object sender, ToolExecutedEventArgs e)
        {
            //获取GP历史记录
            _gpResult = e.GPResult;
            // A null result leaves _gpResult null, which LayerIntersect treats as failure.
            if (_gpResult == null)
                return;

            for (var i = 0; i < _gpResult.MessageCount; i++)
            {
                // Messages are forwarded in index order, from 0 to MessageCount - 1, with a null
                // message sent as an empty string.
                _outMsgAction?.Invoke(_gpResult.GetMessage(i) ?? "");
            }
        }
    }
}
