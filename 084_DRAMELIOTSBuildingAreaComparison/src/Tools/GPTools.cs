/*
 * Wraps ArcGIS geoprocessing tools (Union, Select, Calculate Field and Multipart To Singlepart) as
 * static methods that report success as true or false. Each wrapper creates its output geodatabase
 * when needed through CreateGeoDataBase and opens its inputs as feature classes through
 * OpenFeatureClass. It then hands them to the tool and runs it through GpExecuteTools, which logs
 * the geoprocessor messages through the optional debugMsgAction. LayerUnion runs Select before
 * Union when where clauses are given, writes the filtered copies into the output geodatabase and
 * deletes them afterwards. Each wrapper releases its COM objects through the Release extension in
 * a finally block and then forces a garbage collection.
 */
using ESRI.ArcGIS.AnalysisTools;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace DRAMELIO.TS.BuildingAreaComparison.Tools
{
    public static class GpTools
    {
        /// <summary>
        /// 图层合并
        /// </summary>
        /// <param name="checkGeoDataPath">检查数据路径</param>
        /// <param name="checkLayer">检查图层名称</param>
        /// <param name="relatedGeoDataPath">相关数据路径</param>
        /// <param name="relatedLayer">相关图层名称</param>
        /// <param name="outputPath">输出路径</param>
        /// <param name="outputLayer">输出图层名称</param>
        /// <param name="debugMsgAction">日志接口</param>
        /// <returns></returns>
        public static bool LayerUnion(string checkGeoDataPath, string checkLayer, string checkWhereCaluse, string relatedGeoDataPath, string relatedLayer, string relatedWhereCaluse, string outputPath, string outputLayer, Action<string> debugMsgAction = null)
        {
            Geoprocessor gp = null;
            Union gpTool = null;
            IGpValueTableObject inFeatures = null;
            IFeatureClass ifc1 = null;
            IFeatureClass ifc2 = null;
            // The original paths are kept because both path parameters are reassigned to
            // outputPath when a where clause is applied. The finally block compares against these
            // copies to tell whether the opened feature classes are temporary filtered copies.
            string checkGeoPath = checkGeoDataPath;
            string relatedGeoPath = relatedGeoDataPath;
            try
            {
                debugMsgAction?.Invoke("开始创建临时数据库[" + outputPath + "]...");
                // A path that already exists, or a blank one, is accepted as it is. Otherwise a
                // file geodatabase is created there, and it also receives the filtered copies made
                // below.
                if (!CreateGeoDataBase(outputPath)) return false;
                //过滤查询
                try
                {
                    // If the first construction fails, the failure is swallowed and one more
                    // attempt is made on the next line. A second failure propagates to the caller.
                    gp = new Geoprocessor();
                }
                catch { }
                gp = gp == null ? new Geoprocessor() : gp;
                // OverwriteOutput lets the tool replace an existing output of the same name, such
                // as a layer left in outputPath by an earlier run.
                gp.OverwriteOutput = true;

                gpTool = new Union();
                inFeatures = new GpValueTableObjectClass();
                // The value table has a single column, and each row added below is one input
                // feature class of the union.
                inFeatures.SetColumns(1);
                if (!string.IsNullOrEmpty(checkWhereCaluse))
                {
                    debugMsgAction?.Invoke("检查图层[" + checkLayer + "]设置过滤条件[" + checkWhereCaluse + "]...");
                    // The filtered check layer is written under its own name into outputPath. From
                    // here on the union reads it from there and no longer from the original data.
                    if (!Select(checkGeoDataPath, checkLayer, checkWhereCaluse, outputPath, checkLayer ?? "", debugMsgAction)) return false;
                    checkGeoDataPath = outputPath;
                }
                if (!string.IsNullOrWhiteSpace(relatedWhereCaluse))
                {
                    debugMsgAction?.Invoke("相关图层[" + relatedLayer + "]设置过滤条件[" + relatedWhereCaluse + "]...");
                    if (!Select(relatedGeoDataPath, relatedLayer, relatedWhereCaluse, outputPath, relatedLayer ?? "", debugMsgAction)) return false;
                    relatedGeoDataPath = outputPath;
                }
                // These strings only feed the log messages, because the tool receives the opened
                // feature classes. A .shp path already names the data, so the layer name is
                // appended only for other workspaces: a path C:\data.gdb with layer A gives
                // C:\data.gdb\A.
                var inputA = Path.GetExtension(checkGeoDataPath) != ".shp" ? (checkGeoDataPath + "\\" + checkLayer) : (checkGeoDataPath ?? "");
                var inputB = Path.GetExtension(relatedGeoDataPath) != ".shp" ? (relatedGeoDataPath + "\\" + relatedLayer) : (relatedGeoDataPath ?? "");
                debugMsgAction?.Invoke("开始执行GP [LayerUnion]...");
                debugMsgAction?.Invoke("in_features：" + inputA + ";" + inputB);
                debugMsgAction?.Invoke("out_feature_class：" + outputPath + "\\" + outputLayer);
                debugMsgAction?.Invoke("join_attributes：" + "ALL");

                object inputA_obj;
                object inputB_obj;
                // When both layers live in the same workspace, the workspace is opened once and
                // the two classes are taken in list order: index 0 is the check layer and index 1
                // the related layer. This includes the case where both layers were filtered into
                // outputPath. The comparison ignores case.
                if (checkGeoDataPath.Equals(relatedGeoDataPath, StringComparison.OrdinalIgnoreCase))
                {
                    var fs = OpenFeatureClass(checkGeoDataPath, new List<string> { checkLayer, relatedLayer });
                    ifc1 = fs[0];
                    ifc2 = fs[1];
                }
                else
                {
                    ifc1 = OpenFeatureClass(checkGeoDataPath, new List<string> { checkLayer })[0];
                    ifc2 = OpenFeatureClass(relatedGeoDataPath, new List<string> { relatedLayer })[0];
                }
                if (ifc1 == null || ifc2 == null) return false;
                inputA_obj = ifc1;
                inputB_obj = ifc2;

                // Row order sets the input order of Union, with the check layer first and the
                // related layer second.
                inFeatures.AddRow(ref inputA_obj);
                inFeatures.AddRow(ref inputB_obj);
                gpTool.in_features = inFeatures;
                gpTool.out_feature_class = outputPath + "\\" + outputLayer;
                // ALL carries every attribute of both inputs into the union output.
                gpTool.join_attributes = "ALL";

                if (!GpExecuteTools(gp, gpTool, null, debugMsgAction))
                {
                    return false;
                }
            }
            finally
            {
                //删除临时工作空间的文件
                if (!checkGeoDataPath.Equals(checkGeoPath) && ifc1 != null)
                {
                    (ifc1 as IDataset)?.Delete();
                }
                // A changed path means a where clause was applied, so the opened class is the
                // filtered copy that Select wrote into outputPath. That copy is deleted once the
                // union has run or failed. The check layer's copy is handled the same way just
                // above.
                if (!relatedGeoDataPath.Equals(relatedGeoPath) && ifc2 != null)
                {
                    (ifc2 as IDataset)?.Delete();
                }
                // Because these releases sit in finally, they also run on early false returns and
                // on exceptions. Each null-conditional call skips objects that were never created.
                gpTool?.Release(); gp?.Release();
                ifc1?.Release();
                ifc2?.Release();
                inFeatures?.Release();
                // Forcing a collection and waiting for finalizers lets any COM wrappers not
                // released above be finalized before the method returns.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return true;
        }
        /// <summary>
        /// 更新图层某字段值
        /// </summary>
        /// <param name="checkGeoDataPath"></param>
        /// <param name="checkLayer"></param>
        /// <param name="fieldName"></param>
        /// <param name="expression"></param>
        /// <param name="debugMsgAction"></param>
        /// <param name="expression_type">"VB" "PYTHON_9.3"</param>
        /// <returns></returns>
        public static bool CalculateField(string checkGeoDataPath, string checkLayer, string fieldName, string expression, Action<string> debugMsgAction = null, string expression_type = "PYTHON_9.3")
        {
            Geoprocessor gp = null;
            CalculateField gpTool = null;
            IFeatureClass ifc = null;
            try
            {
                try
                {
                    gp = new Geoprocessor();
                }
                catch { }
                gp = gp == null ? new Geoprocessor() : gp;
                gp.OverwriteOutput = true;

                gpTool = new CalculateField();
                // This string is only logged. A shapefile path is used as it is, and any other
                // path gets the layer name appended.
                var input = Path.GetExtension(checkGeoDataPath) != ".shp" ? (checkGeoDataPath + "\\" + checkLayer) : (checkGeoDataPath ?? "");
                debugMsgAction?.Invoke("开始执行GP CalculateField...");
                debugMsgAction?.Invoke("in_features：" + input);
                debugMsgAction?.Invoke("field：" + fieldName);
                debugMsgAction?.Invoke("expression：" + expression);
                // The field is computed in place on the opened input, so no output geodatabase is
                // created. The expression must match expression_type, which is PYTHON_9.3 by
                // default or VB.
                ifc = OpenFeatureClass(checkGeoDataPath, new List<string> { checkLayer })[0];
                if (ifc == null) return false;
                gpTool.in_table = ifc;
                gpTool.field = fieldName;
                gpTool.expression = expression;
                gpTool.expression_type = expression_type;
                if (!GpExecuteTools(gp, gpTool, null, debugMsgAction))
                {
                    return false;
                }
            }
            finally
            {
                gpTool?.Release(); gp?.Release();
                ifc?.Release();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return true;
        }
        /// <summary>
        /// Splits multipart features into one feature per part; false means the output
        /// geodatabase, the input or the tool run failed.
        /// </summary>
        public static bool MultipartToSinglepart(string checkGeoDataPath, string checkLayer, string outputGeoPath, string outputLayer, Action<string> debugMsgAction = null)
        {
            Geoprocessor gp = null;
            MultipartToSinglepart gpTool = null;
            IFeatureClass ifc = null;
            try
            {
                debugMsgAction?.Invoke("开始执行GP按属性选择[MultipartToSinglepart]...");
                // The output geodatabase must exist before the tool writes out_feature_class into
                // it. An existing path is left untouched.
                if (!CreateGeoDataBase(outputGeoPath)) return false;
                try
                {
                    gp = new Geoprocessor();
                }
                catch { }
                gp = gp == null ? new Geoprocessor() : gp;
                gp.OverwriteOutput = true;

                gpTool = new MultipartToSinglepart();
                var input = Path.GetExtension(checkGeoDataPath) != ".shp" ? (checkGeoDataPath + "\\" + checkLayer) : (checkGeoDataPath ?? "");
                debugMsgAction?.Invoke("开始执行GP Select...");
                debugMsgAction?.Invoke("in_features：" + input);
                debugMsgAction?.Invoke("out_features：" + outputGeoPath + "\\" + outputLayer);

                // The tool gets the opened feature class. The path string above only goes to the
                // log.
                ifc = OpenFeatureClass(checkGeoDataPath, new List<string> { checkLayer })[0];
                if (ifc == null) return false;
                gpTool.in_features = ifc;
                gpTool.out_feature_class = outputGeoPath + "\\" + outputLayer;
                // Each multipart feature becomes one output feature per part in outputLayer, which
                // overwrites any earlier layer of that name because OverwriteOutput is set.
                if (!GpExecuteTools(gp, gpTool, null, debugMsgAction)) return false;
            }
            finally
            {
                gpTool?.Release(); gp?.Release();
                ifc?.Release();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return true;
        }
        /// <summary>
        /// 按属性选择
        /// </summary>
        /// <param name="checkGeoDataPath"></param>
        /// <param name="checkLayer"></param>
        /// <param name="whereCaluse"></param>
        /// <param name="outputGeoPath"></param>
        /// <param name="outputLayer"></param>
        /// <param name="debugMsgAction"></param>
        /// <returns></returns>
        public static bool Select(string checkGeoDataPath, string checkLayer, string whereCaluse, string outputGeoPath, string outputLayer, Action<string> debugMsgAction = null)
        {
            Geoprocessor gp = null;
            Select gpTool = null;
            IFeatureClass ifc = null;
            try
            {
                debugMsgAction?.Invoke("开始执行GP按属性选择[Select]...");
                // LayerUnion passes its own output path here, so this call may create the
                // geodatabase that the union later writes into.
                if (!CreateGeoDataBase(outputGeoPath)) return false;
                try
                {
                    gp = new Geoprocessor();
                }
                catch { }
                gp = gp == null ? new Geoprocessor() : gp;
                gp.OverwriteOutput = true;

                gpTool = new Select();
                var input = Path.GetExtension(checkGeoDataPath) != ".shp" ? (checkGeoDataPath + "\\" + checkLayer) : (checkGeoDataPath ?? "");
                debugMsgAction?.Invoke("开始执行GP Select...");
                debugMsgAction?.Invoke("in_features：" + input);
                debugMsgAction?.Invoke("where_clause：" + whereCaluse);
                debugMsgAction?.Invoke("out_features：" + outputGeoPath + "\\" + outputLayer);

                // OpenFeatureClass takes a list and returns a list, so the single layer is taken
                // at index 0.
                ifc = OpenFeatureClass(checkGeoDataPath, new List<string> { checkLayer })[0];
                if (ifc == null) return false;
                gpTool.in_features = ifc;
                // The where clause is passed through unchanged, so it must use the field names and
                // SQL syntax of the input workspace.
                gpTool.where_clause = whereCaluse;
                gpTool.out_feature_class = outputGeoPath + "\\" + outputLayer;
                // A failed run returns false, so callers such as LayerUnion stop before opening
                // an output that was not written.
                if (!GpExecuteTools(gp, gpTool, null, debugMsgAction)) return false;
            }
            finally
            {
                gpTool?.Release(); gp?.Release();
                ifc?.Release();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return true;
        }

        /// <summary>
        /// 打开图层
        /// </summary>
        /// <param name="geoDataPath"></param>
        /// <param name="layers"></param>
        /// <returns></returns>
        static List<IFeatureClass> OpenFeatureClass(string geoDataPath, List<string> layers)
        {
            IWorkspaceFactory wsFac = null;
            IWorkspace ws = null;
            IFeatureWorkspace fws = null;
            var fcs = new List<IFeatureClass>();
            try
            {
                // The workspace factory is chosen from the path itself.
                wsFac = WorkspaceFactoryUtil.CreateFromPath(geoDataPath);
                // If no factory or workspace is obtained, an exception naming the path is thrown
                // and no list is returned.
                ws = wsFac?.OpenWorkspace(geoDataPath)
                    ?? throw new Exception("数据[" + geoDataPath + "]打开失败");
                fws = ws as IFeatureWorkspace;
                var index = -1;
                foreach (var layer in layers)
                {
                    index++;
                    // Feature classes come back in the order of layers. The first layer that
                    // cannot be opened throws an exception naming it, and the classes already
                    // opened are not returned.
                    var fc = fws?.OpenFeatureClass(layer)
                        ?? throw new Exception("图层" + layer + "打开失败");
                    fcs.Add(fc);
                }
                return fcs;
            }
            finally
            {
                // On every exit the workspace and factory are released and the factory unlocked.
                // The returned feature classes stay live, and each caller releases them in its own
                // finally block.
                ws?.Release();
                fws?.Release();
                wsFac?.UnLock();
                wsFac?.Release();
            }
        }
        /// <summary>
        /// 创建数据库
        /// </summary>
        /// <param name="path"></param>
        /// <param name="workspaceType"></param>
        /// <returns></returns>
        static bool CreateGeoDataBase(string path, enumWorkspaceType workspaceType = enumWorkspaceType.FileGdb)
        {
            // A path that already exists as a file or a directory counts as ready, which covers a
            // file geodatabase folder. A blank path returns true without anything being created.
            if (File.Exists(path) || Directory.Exists(path) || string.IsNullOrWhiteSpace(path)) return true;
            IWorkspaceFactory wsFac = null;
            IWorkspace ws = null;
            try
            {
                wsFac = WorkspaceFactoryUtil.Create(workspaceType);
                // The result is true whenever no exception is thrown. The opened workspace is only
                // needed to create the database and is released below.
                ws = wsFac?.OpenOrCreateWorkspace(path);
                return true;
            }
            finally
            {
                ws?.Release();
                wsFac?.UnLock();
                wsFac?.Release();
            }
        }
        /// <summary>
        /// 执行GP工具
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="gpProcess"></param>
        /// <param name="trackCancel"></param>
        /// <param name="debugMsgAction"></param>
        /// <returns></returns>
        static bool GpExecuteTools(Geoprocessor gp, IGPProcess gpProcess, ITrackCancel trackCancel, Action<string> debugMsgAction = null)
        {
            try
            {
                // If gp is null, the method returns false without running the tool.
                if (gp == null) return false;
                // Exceptions from the run are logged and turned into false, so the wrappers report
                // failure by return value and not by exception.
                gp.Execute(gpProcess, trackCancel);
                return true;
            }
            catch (Exception ex)
            {
                debugMsgAction?.Invoke("GP执行异常：" + ex.Message);
                return false;
            }
            finally
            {
                // The messages are logged whether the run succeeded or failed. Each one gets a
                // fixed prefix, and the StringBuilder is not filled.
                var msg = new StringBuilder();
                for (int i = 0; i < gp.MessageCount; i++)
                {
                    var gpMsg = "GP正在执行：" + gp.GetMessage(i);
                    debugMsgAction?.Invoke(gpMsg ?? "");
                }
            }
        }
        /// <summary>
        /// 执行GP工具
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="gpName"></param>
        /// <param name="parameters"></param>
        /// <param name="trackCancel"></param>
        /// <param name="debugMsgAction"></param>
        /// <returns></returns>
        static bool GpExecuteTools(Geoprocessor gp, string gpName, IVariantArray parameters, ITrackCancel trackCancel, Action<string> debugMsgAction = null)
        {
            try
            {
                if (gp == null) return false;
                // This overload runs a tool by name with a parameter array.
                gp.Execute(gpName, parameters, trackCancel);
                return true;
            }
            catch (Exception ex)
            {
                // Unlike the overload above, a failure is rethrown as a new Exception that carries
                // the original message. Callers must catch it; no false is returned for a failed
                // run.
                throw new Exception("GP执行异常:" + ex.Message);
            }
            finally
            {
                var msg = new StringBuilder();
                for (int i = 0; i < gp.MessageCount; i++)
                {
                    var gpMsg = "GP正在执行：" + gp.GetMessage(i);
                    debugMsgAction?.Invoke(gpMsg ?? "");
                }
            }
        }
        
        /// <summary>
        /// 释放对象
        /// </summary>
        /// <param name="obj"></param>
        public static void Release(this object obj)
        {
            // Null and non-COM objects are ignored, so the finally blocks can call this on any
            // local.
            if (obj == null) return;
            if (!Marshal.IsComObject(obj)) return;
            // ComReleaser releases the COM reference held by this wrapper. The object must not be
            // used afterwards.
            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(obj);
        }
    }
}
