/*
 * Wraps ArcGIS geoprocessing tools (Union, Spatial Join, Calculate Field, Multipart To Singlepart,
 * Select) behind methods that take workspace paths and layer names and return true or false. Most
 * of them first make sure the output geodatabase exists through CreateGeoDataBase and build a
 * Geoprocessor with OverwriteOutput set. They open inputs through OpenFeatureClass, run the tool
 * through GpExecuteTools, which relays the geoprocessor's messages to debugMsgAction, and release
 * COM objects in a finally block followed by a forced garbage collection. LayerUnion chains Select
 * to write filtered copies of its inputs into outputPath, unions them and then deletes those
 * copies.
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

namespace DRAMELIO.TS.AreaHeightSets
{
    /// <summary>
    /// Extension methods need a static class, which is why Release lives here and can be called as
    /// x.Release() throughout.
    /// </summary>
    public static class GpTools
    {
        /// <summary>
        /// 图层合并-叠加分析
        /// </summary>
        public static bool LayerUnion(string checkGeoDataPath, string checkLayer, string checkWhereCaluse,
            string relatedGeoDataPath, string relatedLayer, string relatedWhereCaluse,
            string outputPath, string outputLayer, Action<string> debugMsgAction = null)
        {
            ESRI.ArcGIS.Geoprocessor.Geoprocessor gp = null;
            ESRI.ArcGIS.AnalysisTools.Union union = null;
            IGpValueTableObject gpValueTable = null;
            IFeatureClass checkFC = null, relatedFC = null;

            //通过数据库名称判断是否删除数据集
            string checkPath = checkGeoDataPath;
            // checkPath and relatedPath keep the original locations; the finally block compares
            // against them to tell whether a filtered copy was made in outputPath and must be
            // deleted.
            string relatedPath = relatedGeoDataPath;

            try
            {
                debugMsgAction?.Invoke("开始创建临时数据库[" + outputPath + "]...");
                // If this returns false, no GP object exists yet and the finally block has nothing
                // to release.
                if (!CreateGeoDataBase(outputPath)) return false;

                try { gp = new Geoprocessor(); } catch { }
                // Construction is tried once with the exception swallowed, then tried again; a
                // second failure propagates, since LayerUnion has no catch.
                gp = gp ?? new Geoprocessor();
                gp.OverwriteOutput = true;      //允许覆盖
                union = new ESRI.ArcGIS.AnalysisTools.Union();
                gpValueTable = new GpValueTableObjectClass();
                // A single column: each row of the value table is one input feature class for
                // Union.
                gpValueTable.SetColumns(1);

                //对检查图层设置过滤条件
                if (!string.IsNullOrEmpty(checkWhereCaluse))
                {
                    debugMsgAction?.Invoke("检查图层[" + checkLayer + "]设置过滤条件[" + checkWhereCaluse + "]...");
                    // The filtered copy keeps the source layer name inside outputPath; the related
                    // copy below takes a distinct name when the two would share one.
                    if (!Select(checkGeoDataPath, checkLayer, checkWhereCaluse, outputPath, checkLayer ?? "", debugMsgAction)) return false;
                    // From here on the check input is read from outputPath, and the changed path
                    // also marks it for deletion in finally.
                    checkGeoDataPath = outputPath;
                }
                //对相关图层设置过滤条件
                if (!string.IsNullOrWhiteSpace(relatedWhereCaluse))
                {
                    debugMsgAction?.Invoke("相关图层[" + relatedLayer + "]设置过滤条件[" + relatedWhereCaluse + "]...");
                    // Example: check layer Parcel filtered into outputPath and related layer
                    // parcel (case is ignored) gives the copy name Parcel_related; if the check
                    // layer was not filtered into outputPath, or the names differ, the related
                    // layer keeps its own name.
                    string relatedSelectLayer = (relatedLayer ?? "") + (checkGeoDataPath.Equals(outputPath, StringComparison.OrdinalIgnoreCase) && string.Equals(checkLayer, relatedLayer, StringComparison.OrdinalIgnoreCase) ? "_related" : "");
                    if (!Select(relatedGeoDataPath, relatedLayer, relatedWhereCaluse, outputPath, relatedSelectLayer, debugMsgAction)) return false;
                    relatedGeoDataPath = outputPath;
                    relatedLayer = relatedSelectLayer;
                }

                // For a .shp path the path itself names the data and the layer is ignored;
                // otherwise the layer is appended, e.g. C:\a.gdb with Roads gives C:\a.gdb\Roads.
                // Both strings are used only in the log lines below.
                string in_features1 = Path.GetExtension(checkGeoDataPath) != ".shp" ? checkGeoDataPath + "\\" + checkLayer : checkGeoDataPath ?? "";
                string in_features2 = Path.GetExtension(relatedGeoDataPath) != ".shp" ? relatedGeoDataPath + "\\" + relatedLayer : relatedGeoDataPath ?? "";

                debugMsgAction?.Invoke("开始执行GP [LayerUnion]...");
                debugMsgAction?.Invoke("in_features：" + in_features1 + ";" + in_features2);
                debugMsgAction?.Invoke("out_feature_class：" + outputPath + "\\" + outputLayer);
                debugMsgAction?.Invoke("join_attributes：ALL");

                // When both inputs sit in one workspace, they are opened through a single
                // workspace connection; results come back in request order, check first.
                if (checkGeoDataPath.Equals(relatedGeoDataPath, StringComparison.OrdinalIgnoreCase))
                {
                    var fcs = OpenFeatureClass(checkGeoDataPath, new List<string> { checkLayer, relatedLayer });
                    checkFC = fcs[0];
                    relatedFC = fcs[1];
                }
                else
                {
                    // OpenFeatureClass throws when a workspace or layer can't be opened, and that
                    // exception leaves LayerUnion after the finally block runs.
                    checkFC = OpenFeatureClass(checkGeoDataPath, new List<string> { checkLayer })[0];
                    relatedFC = OpenFeatureClass(relatedGeoDataPath, new List<string> { relatedLayer })[0];
                }
                
                if (checkFC == null || relatedFC == null) return false;

                object o, o1;
                o = checkFC;
                o1 = relatedFC;
                // AddRow takes its argument by ref, hence the object locals; the check layer is
                // added before the related one.
                gpValueTable.AddRow(ref o);
                gpValueTable.AddRow(ref o1);

                union.in_features = gpValueTable;
                union.out_feature_class = outputPath + "\\" + outputLayer;
                // ALL carries every attribute of both inputs into the output.
                union.join_attributes = "ALL";

                // A failed Select above has already returned false, so the union runs only on
                // filtered copies that were produced.
                if (!GpTools.GpExecuteTools(gp, union, null, debugMsgAction))
                {
                    return false;
                }
            }
            finally
            {
                //判断数据集是否用同一个数据集
                if (!checkGeoDataPath.Equals(checkPath))
                {
                    // Deletes only the filtered copy in outputPath; the source layer at checkPath
                    // is untouched. This has to happen before the Release calls below, after which
                    // the object can no longer be used.
                    if (checkFC != null) (checkFC as IDataset)?.Delete();      //删除图层
                }
                if (!relatedGeoDataPath.Equals(relatedPath))
                {
                    if (relatedFC != null) (relatedFC as IDataset)?.Delete();      //删除图层
                }
                // Release drops every wrapper reference, so none of these objects may be touched
                // afterwards.
                union?.Release();
                gp?.Release();
                checkFC?.Release();
                relatedFC?.Release();
                gpValueTable?.Release();
                // Forces the collection and waits for finalizers, so any leftover COM wrappers are
                // finalized now rather than at some later collection.
                GC.Collect();                   //释放资源
                GC.WaitForPendingFinalizers();
            }
            // Reached only when every step, including the union itself, succeeded.
            return true;
        }

        public static bool SpatialJoin(IFeatureClass targetFeatureClass, IFeatureClass joinFeatureClass, bool oneToOne, bool saveAllFeature,
            Enum.EnumSpatialJoinRelation spatialJoinRelation, string outputPath, string outputLayer, Action<string> debugMsgAction = null, double xyTolerance = -1)
        {
            Geoprocessor gp = null;
            ESRI.ArcGIS.AnalysisTools.SpatialJoin spatialJoin = null;
            try
            {

                debugMsgAction?.Invoke("开始创建临时数据库[" + outputPath + "]...");
                if (!CreateGeoDataBase(outputPath)) return false;

                try { gp = new Geoprocessor(); } catch { }
                gp = gp ?? new Geoprocessor();
                gp.OverwriteOutput = true;      //允许覆盖
                spatialJoin = new ESRI.ArcGIS.AnalysisTools.SpatialJoin();

                // These two strings feed only the log lines; the tool properties below are set
                // from the same expressions.
                string joinOperation = oneToOne ? "JOIN_ONE_TO_ONE" : "JOIN_ONE_TO_MANY";
                string joinType = saveAllFeature ? "KEEP_ALL" : "KEEP_COMMON";

                debugMsgAction?.Invoke("开始执行GP [SpatialJoin]...");
                debugMsgAction?.Invoke("out_feature_class：" + outputPath + "\\" + outputLayer);
                debugMsgAction?.Invoke("join_operation：" + joinOperation);
                debugMsgAction?.Invoke("join_type：" + joinType);
                debugMsgAction?.Invoke("match_option：" + Tools.EnumTool.GetDisplayName(spatialJoinRelation));

                // The output geodatabase has already been created by the time this check returns
                // false.
                if (joinFeatureClass == null || targetFeatureClass == null) return false;

                spatialJoin.target_features = targetFeatureClass;
                spatialJoin.join_features = joinFeatureClass;
                //join_operation允许值为“JOIN_ONE_TO_ONE”和“JOIN_ONE_TO_MANY” 
                spatialJoin.join_operation = oneToOne ? "JOIN_ONE_TO_ONE" : "JOIN_ONE_TO_MANY";
                //join_type允许值为“KEEP_ALL”和“KEEP_COMMON” 
                spatialJoin.join_type = saveAllFeature ? "KEEP_ALL" : "KEEP_COMMON";
                // The enum's Display Name becomes the keyword, e.g.
                // EnumSpatialJoinRelation.Closest gives CLOSEST.
                spatialJoin.match_option = Tools.EnumTool.GetDisplayName(spatialJoinRelation);
                spatialJoin.out_feature_class = outputPath + "\\" + outputLayer;

                //设置连接范围
                if (xyTolerance >= 0)
                {
                    // The default of -1 leaves the environment unchanged; 0 or more sets
                    // XYTolerance on this call's own Geoprocessor only.
                    gp.SetEnvironmentValue("XYTolerance", xyTolerance);
                }

                if (!GpTools.GpExecuteTools(gp, spatialJoin, null, debugMsgAction))
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Unlike LayerUnion, any exception here, including one from building the
                // Geoprocessor, is logged and turned into false.
                debugMsgAction?.Invoke("图层连接异常，原因：" + ex.Message + "，位置：" + ex.StackTrace + "。");
                return false;
            }
            finally
            {
                // Only the tool and Geoprocessor are released; the two feature classes belong to
                // the caller.
                gp?.Release();
                spatialJoin?.Release();
                GC.Collect();                   //释放资源
                GC.WaitForPendingFinalizers();
            }
            return true;
        }

        public static bool CalculateField(string checkGeoDataPath, string checkLayer, string fieldName,
            string expression, Action<string> debugMsgAction = null, string expression_type = "PYTHON_9.3")
        {
            ESRI.ArcGIS.Geoprocessor.Geoprocessor gp = null;
            CalculateField calculateField = null;
            IFeatureClass targetFeatureClass = null;
            try
            {

                // No geodatabase is created here: the input must already exist, and the tool
                // writes the field into it in place.
                try { gp = new Geoprocessor(); } catch { }
                gp = gp ?? new Geoprocessor();
                gp.OverwriteOutput = true;      //允许覆盖
                calculateField = new CalculateField();

                string in_features = Path.GetExtension(checkGeoDataPath) != ".shp" ? checkGeoDataPath + "\\" + checkLayer : checkGeoDataPath ?? "";
                debugMsgAction?.Invoke("开始执行GP CalculateField...");
                debugMsgAction?.Invoke("in_features：" + in_features);
                debugMsgAction?.Invoke("field：" + fieldName);
                debugMsgAction?.Invoke("expression：" + expression);

                // A layer that can't be opened throws inside OpenFeatureClass; with no catch here,
                // that exception reaches the caller after finally runs.
                targetFeatureClass = OpenFeatureClass(checkGeoDataPath, new List<string> { checkLayer })[0];
                if (targetFeatureClass == null) return false;

                calculateField.in_table = targetFeatureClass;
                calculateField.field = fieldName;
                calculateField.expression = expression;
                // The expression must be written in the language named by expression_type, which
                // defaults to PYTHON_9.3.
                calculateField.expression_type = expression_type;        //PYTHON_9.3;VB

                if (!GpTools.GpExecuteTools(gp, calculateField, null, debugMsgAction))
                {
                    return false;
                }
            }
            finally
            {
                calculateField?.Release();
                gp?.Release();
                targetFeatureClass?.Release();

                GC.Collect();                   //释放资源
                GC.WaitForPendingFinalizers();
            }
            return true;
        }

        /// <summary>
        /// Returns false when the output geodatabase cannot be created, the layer cannot be opened
        /// or the tool fails.
        /// </summary>
        public static bool MultipartToSinglepart(string checkGeoDataPath, string checkLayer,
            string outputGeoPath, string outputLayer, Action<string> debugMsgAction = null)
        {
            ESRI.ArcGIS.Geoprocessor.Geoprocessor gp = null;
            MultipartToSinglepart singlepart = null;
            IFeatureClass targetFeatureClass = null;
            try
            {
                debugMsgAction?.Invoke("开始执行GP按属性选择[MultipartToSinglepart]...");
                // Creates the output workspace if nothing exists at outputGeoPath yet.
                if (!CreateGeoDataBase(outputGeoPath)) return false;

                try { gp = new Geoprocessor(); } catch { }
                gp = gp ?? new Geoprocessor();
                gp.OverwriteOutput = true;      //允许覆盖
                singlepart = new MultipartToSinglepart();

                string in_features = Path.GetExtension(checkGeoDataPath) != ".shp" ? checkGeoDataPath + "\\" + checkLayer : checkGeoDataPath ?? "";
                debugMsgAction?.Invoke("开始执行GP Select...");
                debugMsgAction?.Invoke("in_features：" + in_features);
                debugMsgAction?.Invoke("out_features：" + outputGeoPath + "\\" + outputLayer);

                targetFeatureClass = OpenFeatureClass(checkGeoDataPath, new List<string> { checkLayer })[0];
                if (targetFeatureClass == null) return false;
                singlepart.in_features = targetFeatureClass;
                // Each multipart input feature is written as separate single-part features in this
                // output class.
                singlepart.out_feature_class = outputGeoPath + "\\" + outputLayer;

                if (!GpTools.GpExecuteTools(gp, singlepart, null, debugMsgAction))
                {
                    return false;
                }
            }
            finally
            {
                singlepart?.Release();
                gp?.Release();
                targetFeatureClass?.Release();

                GC.Collect();                   //释放资源
                GC.WaitForPendingFinalizers();
            }
            return true;
        }

        /// <summary>
        /// As with MultipartToSinglepart, the tool's success is reflected in the result, so
        /// callers can detect a missing output from it.
        /// </summary>
        public static bool Select(string checkGeoDataPath, string checkLayer, string whereCaluse,
            string outputGeoPath, string outputLayer, Action<string> debugMsgAction = null)
        {
            ESRI.ArcGIS.Geoprocessor.Geoprocessor gp = null;
            ESRI.ArcGIS.AnalysisTools.Select select = null;
            IFeatureClass targetFeatureClass = null;
            try
            {
                debugMsgAction?.Invoke("开始执行GP按属性选择[Select]...");

                // Creating the workspace here is what lets LayerUnion write filtered copies into
                // an outputPath that doesn't exist yet; a second call finds the workspace present
                // and skips creation.
                if (!CreateGeoDataBase(outputGeoPath)) return false;
                try { gp = new Geoprocessor(); } catch { }
                gp = gp ?? new Geoprocessor();
                gp.OverwriteOutput = true;      //允许覆盖
                select = new ESRI.ArcGIS.AnalysisTools.Select();

                string in_features = Path.GetExtension(checkGeoDataPath) != ".shp" ? checkGeoDataPath + "\\" + checkLayer : checkGeoDataPath ?? "";
                debugMsgAction?.Invoke("开始执行GP Select...");
                debugMsgAction?.Invoke("in_features：" + in_features);
                debugMsgAction?.Invoke("where_clause：" + whereCaluse);
                debugMsgAction?.Invoke("out_features：" + outputGeoPath + "\\" + outputLayer);

                targetFeatureClass = OpenFeatureClass(checkGeoDataPath, new List<string> { checkLayer })[0];
                if (targetFeatureClass == null) return false;
                select.in_features = targetFeatureClass;
                select.where_clause = whereCaluse;
                select.out_feature_class = outputGeoPath + "\\" + outputLayer;

                // A tool failure is logged by GpExecuteTools and reported as false; the finally
                // block still releases everything.
                if (!GpTools.GpExecuteTools(gp, select, null, debugMsgAction)) return false;
            }
            finally
            {
                select?.Release();
                gp?.Release();
                targetFeatureClass?.Release();

                GC.Collect();                   //释放资源
                GC.WaitForPendingFinalizers();
            }
            return true;
        }

        /// <summary>
        /// 加载图层
        /// </summary>
        private static List<IFeatureClass> OpenFeatureClass(string geoDataPath, List<string> layers)
        {
            // Returns one feature class per requested layer, in request order, so callers index
            // them by position; it throws rather than returning null when the workspace or any
            // layer fails to open.
            IWorkspaceFactory workspaceFactory = null;
            IWorkspace workspace = null;
            IFeatureWorkspace worksapce = null;
            List<IFeatureClass> list = new List<IFeatureClass>();
            try
            {
                workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(geoDataPath);
                workspace = workspaceFactory?.OpenWorkspace(geoDataPath);
                if (workspace == null) throw new Exception("数据[" + geoDataPath + "]打开失败");
                worksapce = workspace as IFeatureWorkspace;
                foreach (var layer in layers)
                {
                    IFeatureClass fc = worksapce?.OpenFeatureClass(layer);
                    if (fc == null) throw new Exception("图层" + layer + "打开失败");
                    list.Add(fc);
                }
                return list;
            }
            finally
            {
                // Only the workspace objects are released here; the returned feature classes stay
                // open, and callers release them.
                if (workspace != null) workspace.Release();
                if (worksapce != null) worksapce.Release();
                if (workspaceFactory != null) workspaceFactory.UnLock();
                if (workspaceFactory != null) workspaceFactory.Release();
            }
        }


        /// <summary>
        /// Creates a workspace of workspaceType at path only when nothing exists there, e.g. a
        /// missing D:\tmp\out.gdb gets created, while an existing one is left as is. It returns
        /// true in both cases and for a blank path; exceptions from the factory propagate.
        /// </summary>
        private static bool CreateGeoDataBase(string path, enumWorkspaceType workspaceType = enumWorkspaceType.GeoDataBase)
        {
            if (!File.Exists(path) && !Directory.Exists(path) && !string.IsNullOrWhiteSpace(path))
            {
                IWorkspaceFactory source = null;
                IWorkspace ipWs = null;
                try
                {
                    source = WorkspaceFactoryUtil.Create(workspaceType);
                    ipWs = source?.OpenOrCreateWorkspace(path);
                    return true;
                }
                finally
                {
                    if (ipWs != null) ipWs.Release();
                    if (source != null) source.UnLock();
                    if (source != null) source.Release();
                }
            }
            return true;
        }

        /// <summary>
        /// Runs a tool object and turns any exception into false, logging its message; gp being
        /// null also gives false.
        /// </summary>
        private static bool GpExecuteTools(Geoprocessor gp, IGPProcess gpProcess, ITrackCancel trackCancel, Action<string> debugMsgAction = null)
        {
            try
            {
                if (gp == null) return false;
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
                // Messages are read after the run whether it succeeded or threw, so the tool's own
                // failure details reach the log too; three messages produce three log lines.
                for (int i = 0; gp != null && i < gp.MessageCount; i++)
                {
                    var msg = "GP正在执行：" + gp.GetMessage(i);
                    debugMsgAction?.Invoke(msg ?? "");
                }
            }
        }

        /// <summary>
        /// Runs a tool by name with an IVariantArray of parameters. Unlike the overload above, a
        /// failure is rethrown as a new Exception that carries only the message; the finally block
        /// relays the GP messages before the caller sees it.
        /// </summary>
        private static bool GpExecuteTools(Geoprocessor gp, string gpName, IVariantArray parameters, ITrackCancel trackCancel, Action<string> debugMsgAction = null)
        {
            try
            {
                if (gp == null) return false;
                gp.Execute(gpName, parameters, trackCancel);
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("GP执行异常:" + ex.Message);

            }
            finally
            {
                for (int i = 0; gp != null && i < gp.MessageCount; i++)
                {
                    var msg = "GP正在执行：" + gp.GetMessage(i);
                    debugMsgAction?.Invoke(msg ?? "");
                }
            }
        }

        #region 释放Com对象

        ///<summary> 释放COM组件,如果使用new forObject()后无需Release
        /// </summary>
        ///<param name="obj"></param>
        public static void Release(this Object obj)
        {
            // Every reference count on the runtime callable wrapper is dropped; afterward any
            // other .NET reference to the same COM object becomes unusable.
            if (obj == null)
                return;
            // Non-COM objects return here with no effect, which is why the extension can be called
            // on any object.
            if (!System.Runtime.InteropServices.Marshal.IsComObject(obj))
                return;
            //一般来讲,若拉伸n此则需Release n次才能将其真正释放
            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(obj);
        }

        #endregion
    }
}
