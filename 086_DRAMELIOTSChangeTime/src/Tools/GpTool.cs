/*
 * Runs the ArcGIS CalculateField and Identity_analysis geoprocessing tools and reports progress
 * and tool messages through an optional callback. Each wrapper creates its GeoProcessor, parameter
 * array and result inside a ComReleaser, so they are released when the block ends. Each wrapper
 * then forces a garbage collection in its finally block. A wrapper returns true only when the
 * tool's result has a succeeded status, and it returns false if Execute throws. Identity first
 * makes sure the output workspace exists.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.TS.ChangeTime.Enum;
using System;
using System.IO;

namespace DRAMELIO.TS.ChangeTime.Tools
{
    public static class GpTool
    {
        /// <summary>
        /// The tool receives the input, field, expression and expression type in that order. For
        /// example, path "C:\d\a.gdb" with layer "L" becomes "C:\d\a.gdb\L". A path ending in
        /// ".shp" is used as it stands, and the layer is ignored.
        /// </summary>
        public static bool CalculateField(string checkGeoDataPath, string checkLayer, string fieldName, string expression, Action<string> debugMsgAction = null, string expression_type = "PYTHON_9.3")
        {
            GeoProcessor gp = null;
            IVariantArray parameters = null;
            IGeoProcessorResult gpResult = null;
            try
            {
                using (var releaser = new ComReleaser())
                {
                    // If this first construction throws, the next line tries again. That second
                    // attempt is not caught, so its exception leaves the method after the finally
                    // block runs.
                    try { gp = new GeoProcessor(); }
                    catch { }
                    gp = gp ?? new GeoProcessor();
                    releaser.ManageLifetime(gp);
                    // This lets the tool replace outputs that already exist instead of failing.
                    gp.OverwriteOutput = true;
                    // 参数准备
                    var in_features = checkGeoDataPath.EndsWith(".shp", StringComparison.OrdinalIgnoreCase) ? checkGeoDataPath : checkGeoDataPath + "\\" + checkLayer;
                    debugMsgAction?.Invoke("开始执行GP CalculateField...");
                    debugMsgAction?.Invoke($"in_features：{in_features}");
                    debugMsgAction?.Invoke($"field：{fieldName}");
                    debugMsgAction?.Invoke($"expression：{expression}");
                    parameters = new VarArray();
                    releaser.ManageLifetime(parameters);
                    parameters.Add(in_features);
                    parameters.Add(fieldName);
                    parameters.Add(expression);
                    parameters.Add(expression_type);

                    try
                    {
                        // ManageLifetime is reached only when Execute returns. A thrown exception
                        // leads straight to the false return.
                        gpResult = gp.Execute("CalculateField", parameters, null);
                        releaser.ManageLifetime(gpResult);
                        GpMessage(gpResult, debugMsgAction);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    if (gpResult == null || gpResult.Status != esriJobStatus.esriJobSucceeded) return false;
                }
            }
            finally
            {
                // These calls run on every exit path, including the early false returns inside the
                // using block.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            return true;
        }


        /// <summary>
        /// Each input and the output are passed as a path joined to its layer name with a
        /// backslash, with no ".shp" special case. The output's workspace is created first if its
        /// path does not exist yet.
        /// </summary>
        public static bool Identity(string inputGeoDataPath, string inputLayer, string identityGeoDataPath, string identityLayer, EnumConnectAttribute connectAttribute, string outputPath, string outputLayer, Action<string> debugMsgAction = null, double tolerance = -1)
        {
            GeoProcessor gp = null;
            IVariantArray parameters = null;
            IGeoProcessorResult gpResult = null;
            try
            {
                using (var releaser = new ComReleaser())
                {
                    debugMsgAction?.Invoke($"开始创建临时数据库[{outputPath}]...");
                    // The output feature class is written into outputPath, so that workspace has
                    // to exist before the tool runs.
                    if (!CreateGeoDataBase(outputPath)) return false;
                    try { gp = new GeoProcessor(); }
                    catch { }
                    gp = gp ?? new GeoProcessor();
                    releaser.ManageLifetime(gp);
                    gp.OverwriteOutput = true;
                    // 参数准备
                    debugMsgAction?.Invoke($"开始执行GP [identity]...");
                    debugMsgAction?.Invoke($"in_features：[{inputGeoDataPath}：{inputLayer}]");
                    debugMsgAction?.Invoke($"identity_features：[{identityGeoDataPath}：{identityLayer}]");
                    debugMsgAction?.Invoke($"out_feature_class：{outputPath + "\\" + outputLayer}");
                    debugMsgAction?.Invoke($"join_attributes：{connectAttribute}");
                    debugMsgAction?.Invoke("tolerance：" + $"{tolerance}");
                    
                    parameters = new VarArray();
                    releaser.ManageLifetime(parameters);
                    // The positions of these arguments follow the tool's parameter order: input,
                    // identity features, output, then join attributes.
                    parameters.Add(inputGeoDataPath + "\\" + inputLayer);
                    parameters.Add(identityGeoDataPath + "\\" + identityLayer);
                    parameters.Add(outputPath + "\\" + outputLayer);
                    // The enum's member name, such as "ALL", becomes the join_attributes text.
                    parameters.Add(connectAttribute.ToString());

                    try
                    {
                        gpResult = gp.Execute("Identity_analysis", parameters, null);
                        releaser.ManageLifetime(gpResult);
                        GpMessage(gpResult, debugMsgAction);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    if (gpResult == null || gpResult.Status != esriJobStatus.esriJobSucceeded) return false;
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
        /// 创建临时库
        /// </summary>
        private static bool CreateGeoDataBase(string path, DRAMELIO.Data.ArcGIS.enumWorkspaceType workspaceType = enumWorkspaceType.GDB)
        {
            // An existing file or directory, or a blank path, returns true without anything being
            // created.
            if (File.Exists(path) || Directory.Exists(path) || string.IsNullOrWhiteSpace(path))
            {
                return true;
            }
            else
            {
                // The parent folder is created first. For a root path, GetDirectoryName returns
                // null, and an empty string is passed instead.
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path) ?? string.Empty);
                }

                using (var releaser = new ComReleaser())
                {
                    var workspaceFactory = DRAMELIO.Data.ArcGIS.WorkspaceFactoryUtil.Create(workspaceType); releaser.ManageLifetime(workspaceFactory);
                    // The factory opens the workspace at the path or creates it there. The method
                    // returns true whenever no exception is thrown.
                    var workspace = workspaceFactory?.OpenOrCreateWorkspace(path); releaser.ManageLifetime(workspace);
                    return true;
                }
            }
        }

        /// <summary>
        /// Forwards every tool message in index order and sends null messages as empty strings. A
        /// null result produces no output. A null callback still runs the loop but sends nothing.
        /// </summary>
        public static void GpMessage(IGeoProcessorResult gpResult, Action<string> outMsgAction)
        {
            if (gpResult == null) return;
            for (var i = 0; i < gpResult.MessageCount; i++)
            {
                outMsgAction?.Invoke(gpResult.GetMessage(i) ?? "");
            }
        }
    }
}
