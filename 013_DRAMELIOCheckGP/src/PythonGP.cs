/*
 * Runs spatial operations by writing a JSON argument file and starting an external Python script
 * from a folder next to the executable, then reading the script's console output back into the
 * inherited LogMsg list. Each public operation clears LogMsg, packs paths, layer names and where
 * clauses into a JSON array, often prepares an output file geodatabase, and calls ExcutePython.
 * ExcutePython starts the interpreter that Init located in the registry and collects stdout and
 * stderr lines asynchronously. A run counts as failed if any line is error-tagged; a DATA-tagged
 * line carries results, and OutPutLogMsg forwards entries not yet sent to LogEvent through the
 * _lastOutputMsgIndex cursor. Static helpers create and delete temporary file geodatabases through
 * a workspace factory found by ProgId, and wrap in-process Geoprocessor execution.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using Microsoft.Win32;
using ESRI.ArcGIS.AnalysisTools;
using System.IO;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SpatialAnalyst;
using ESRI.ArcGIS.GeoAnalyst;
using ESRI.ArcGIS.DataSourcesRaster;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ESRI.ArcGIS.Version;
using AttributeRule = ESRI.ArcGIS.Geodatabase.IAttributeRule;
namespace DRAMELIO.Check.GP
{
    /// <summary>
    /// Per-run output lives in the inherited LogMsg list and the _lastOutputMsgIndex cursor, which
    /// every public operation resets when it starts, so two runs at once on one instance would mix
    /// their lines.
    /// </summary>
    public class PythonGP : GpBase
    {

        #region 属性

        /// <summary>
        ///  Python文件目录
        /// </summary>
        public string PythonFilesFolder { get; set; } = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\AutoBase\Python";

        /// <summary>
        /// Python执行文件路径
        /// </summary>
        public string PythonExePath { get; set; }

        #endregion

        #region 外部接口
        /// <summary>
        /// arcpy执行构造函数
        /// </summary>
        /// <param name="tempFolder">临时文件夹</param>
        /// <param name="enableDebug">debug模式</param>
        public PythonGP(string tempFolder = "", bool enableDebug = true) : base(tempFolder, false)
        {

        }

        /// <summary>
        ///   arcpy执行构造函数
        /// </summary>
        /// <param name="logEvent">日志记录回掉</param>
        /// <param name="minProcess">记录缩影</param>
        /// <param name="maxProcess">记录缩影</param>
        /// <param name="tempFolder">临时文件夹</param>
        /// <param name="enableDebug">debug模式</param>
        public PythonGP(Log logEvent, int minProcess = 0, int maxProcess = 0, string tempFolder = "", bool enableDebug = true) : base(logEvent, minProcess, maxProcess, tempFolder, enableDebug)
        {

        }

        /// <summary>
        /// 初始化资源
        /// </summary>
        protected override void Init()
        {
            // PythonExePath is filled before the base initialization runs; if no registry entry
            // yields an existing python.exe it becomes an empty string and every later
            // ExcutePython call fails its existence check.
            InitPythonExePath();
            base.Init();
        }

        /// <summary>
        /// 创建临时数据库
        /// </summary>
        /// <returns>数据库路径</returns>
        public static string CreateTempGDB()
        {
            // The generated name is appended to TempDirectory without a separator, so
            // TempDirectory must already end with one for the geodatabase to sit inside it.
            string gdbPath = CheckOperator.TempDirectory + GetTempGdbName();
            if (!Directory.Exists(gdbPath))
            {
                // ComReleaser releases the factory and workspace COM objects when the block ends,
                // so only the path leaves this method and callers reopen the geodatabase
                // themselves.
                using (ComReleaser releaser = new ComReleaser())
                {
                    IWorkspaceFactory _workspaceFactory = CreateGDBWorkspaceFactory();
                    if (_workspaceFactory == null) throw new Exception("临时GDB数据库创建失败，路径" + gdbPath);
                    IFeatureWorkspace featureWorkspace = CreateWorkspace(_workspaceFactory, gdbPath) as IFeatureWorkspace;
                    if (featureWorkspace == null) throw new Exception("临时GDB数据库创建失败，路径" + gdbPath);
                    releaser.ManageLifetime(_workspaceFactory);
                    releaser.ManageLifetime(featureWorkspace);
                }
            }
            return gdbPath;
        }

        /// <summary>
        /// 创建临时数据库工作空间
        /// </summary>
        /// <returns>数据库工作空间</returns>
        public static IFeatureWorkspace CreateTempGDBWorksapce()
        {
            // Unlike CreateTempGDB, the workspace itself is returned and no ComReleaser manages
            // it, so the caller owns it; null comes back only when a directory with the generated
            // name already exists.
            string gdbPath = CheckOperator.TempDirectory + GetTempGdbName();
            if (!Directory.Exists(gdbPath))
            {
                using (ComReleaser releaser = new ComReleaser())
                {
                    IWorkspaceFactory _workspaceFactory = CreateGDBWorkspaceFactory();
                    if (_workspaceFactory == null) throw new Exception("临时GDB数据库创建失败，路径" + gdbPath);
                    IFeatureWorkspace featureWorkspace = CreateWorkspace(_workspaceFactory, gdbPath) as IFeatureWorkspace;
                    if (featureWorkspace == null) throw new Exception("临时GDB数据库创建失败，路径" + gdbPath);
                    return featureWorkspace;
                }
            }
            return null;
        }

        /// <summary>
        /// 删除临时数据目录
        /// </summary>
        /// <param name="gdbPath">数据库目录</param>
        /// <returns></returns>
        public static bool DeleteTempGDB(string gdbPath)
        {
            try
            {
                // Schema locking is switched off on a new file-geodatabase factory before the
                // folder is removed recursively; a missing folder is not an error and still
                // returns true.
                IWorkspaceFactory fac = CreateGDBWorkspaceFactory();
                IWorkspaceFactoryLockControl workspaceFactoryLockControl = fac as IWorkspaceFactoryLockControl;
                if (workspaceFactoryLockControl.SchemaLockingEnabled)
                {
                    workspaceFactoryLockControl.DisableSchemaLocking();
                }
                if (Directory.Exists(gdbPath))
                {
                    Directory.Delete(gdbPath, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, from the factory or from the delete, is rethrown with path, message
                // and stack trace in the text; the original exception is not attached as inner
                // exception.
                throw new Exception("删除临时GDB失败，文件：" + gdbPath + "，原因：" + ex.Message + ",位置：" + ex.StackTrace);
            }
        }

        /// <summary>
        /// 创建地理数据库工作空间
        /// </summary>
        /// <returns>地理数据库工作空间</returns>
        private static IWorkspaceFactory CreateGDBWorkspaceFactory()
        {
            string progId = "esriDataSourcesGDB.FileGDBWorkspaceFactory";
            if (string.IsNullOrWhiteSpace(progId)) return null;
            // Scans every type in the assembly that defines IWorkspaceFactory for a
            // ProgIdAttribute equal to progId and takes the first match; if none matches,
            // driverType is null and Activator.CreateInstance throws.
            Type driverType = Array.Find(typeof(IWorkspaceFactory).Assembly.GetTypes(), t => Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute)) is ProgIdAttribute p && p.Value == progId);
            return (IWorkspaceFactory)Activator.CreateInstance(driverType);
        }

        /// <summary>
        /// 创建工作空间
        /// </summary>
        /// <param name="workspaceFactory">工作空间工厂类（gdb、mdb、shp等）</param>
        /// <param name="workspacefullName">完整数据库文件目录路径</param>
        /// <returns></returns>
        private static IWorkspace CreateWorkspace(IWorkspaceFactory workspaceFactory, string workspacefullName)
        {
            // 确保目标工作空间不存在
            if (System.IO.File.Exists(workspacefullName))
            {
                // An existing file with the target name is deleted first; if that fails, the
                // exception is wrapped with the original as inner exception.
                try
                {
                    System.IO.File.Delete(workspacefullName);
                }
                catch (Exception ex)
                {
                    throw new Exception("对象" + workspacefullName + "已经存在且无法删除,无法创建同名新对象", ex);
                }
            }
            if (System.IO.Directory.Exists(workspacefullName))
            {
                try
                {
                    // Directory.Delete without the recursive flag removes only an empty folder, so
                    // an existing folder with content throws here and creation stops.
                    System.IO.Directory.Delete(workspacefullName);
                }
                catch (Exception ex)
                {
                    throw new Exception("对象" + workspacefullName + "已经存在且无法删除,无法创建同名新对象", ex);
                }
            }

            // 取得工作空间名称, 父目录名, 名称, 类型
            string dirName = System.IO.Path.GetDirectoryName(workspacefullName);
            // For "D:\tmp\a1b2.gdb", dirName is "D:\tmp" and name is "a1b2"; the factory receives
            // the parent folder and the bare name.
            string name = System.IO.Path.GetFileNameWithoutExtension(workspacefullName);
            // 确保父目录存在
            if (!System.IO.Directory.Exists(dirName))
            {
                // Missing parent folders are created so the factory only has to create the last
                // level.
                System.IO.Directory.CreateDirectory(dirName);
            }
            using (ComReleaser releaser = new ComReleaser())
            {
                // 创建工作空间, 返回创建好的工作空间对象
                try
                {
                    // The returned IWorkspaceName is opened through IName to get the live
                    // workspace; COM and other failures are rewrapped with the same message text.
                    IWorkspaceName _workspaceName = workspaceFactory.Create(dirName, name, null, 0);
                    IWorkspace _workspace = (_workspaceName as IName).Open() as IWorkspace;
                    return _workspace;
                }
                catch (COMException e)
                {
                    throw new Exception("创建工作空间对象失败:" + e.Message, e);
                }
                catch (Exception e)
                {
                    throw new Exception("创建工作空间对象失败:" + e.Message, e);
                }
            }
        }

        private static string GetTempGdbName()
        {
            // Gives "a" plus the 32 hex digits of a GUID without dashes plus ".gdb", 37 characters
            // in all, so the name always begins with a letter.
            return "a" + Guid.NewGuid().ToString().Replace("-", "") + ".gdb";
        }

        /// <summary>
        /// 获取arcgis的版本号
        /// </summary>
        /// <returns></returns>
        private string GetArcGISVersion()
        {
            // Reads the version reported by the runtime that RuntimeManager has bound as active.
            return ESRI.ArcGIS.RuntimeManager.ActiveRuntime.Version;
        }

        /// <summary>
        /// 初始化python执行目录
        /// </summary>
        /// <returns></returns>
        private string InitPythonExePath()
        {
            try
            {
                // Keys are tried in list order; the first one that yields an existing python.exe
                // ends the search.
                List<string> regs = new List<string>()
                {
                    @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\9A6767D28A88AEB44AD0AE3AA51002C0",
                    @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\9A6767D28A88AEB44AD0AE3AA51002C0",
                    @"SOFTWARE\Python\PythonCore\2.7\InstallPath"
                };

                string pythonPath = "";
                foreach (string s in regs)
                {
                    // For each key the 64-bit registry view is read before the 32-bit view, so a
                    // hit in the 64-bit view wins even when the 32-bit view has one too.
                    pythonPath = GetPythonPathFromRegistry(s, Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine,
                  Microsoft.Win32.RegistryView.Registry64));
                    if (!string.IsNullOrWhiteSpace(pythonPath))
                    {
                        break;
                    }

                    pythonPath = GetPythonPathFromRegistry(s, Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine,
                  Microsoft.Win32.RegistryView.Registry32));
                    if (!string.IsNullOrWhiteSpace(pythonPath))
                    {
                        break;
                    }
                }
                // If nothing is found, pythonPath stays empty and that empty string is stored.
                PythonExePath = pythonPath;
                return pythonPath;

            }
            catch (Exception e)
            {
                // Any registry or IO error is both logged to LogMsg and rethrown, which makes Init
                // fail.
                LogMsg.Add("初始化python位置异常，原因：" + e.Message + "，位置：" + e.StackTrace + "。");
                throw new Exception("初始化python位置异常，原因：" + e.Message + "，位置：" + e.StackTrace + "。");
            }
        }

        /// <summary>
        /// 从注册表中获取Python执行目录
        /// </summary>
        /// <param name="parentKey"></param>
        /// <returns></returns>
        private string GetPythonPathFromRegistry(string key, Microsoft.Win32.RegistryKey parentKey)
        {
            // A missing base key or subkey returns an empty string instead of throwing, so the
            // caller moves on to the next candidate.
            if (parentKey == null)
                return string.Empty;
            RegistryKey regKeyResult = parentKey.OpenSubKey(key);
            if (regKeyResult == null)
                return string.Empty;
            string[] valueNames = regKeyResult.GetValueNames();
            foreach (string valueName in valueNames)
            {
                // Values are turned into text with string.Format, so non-string registry values
                // become their ToString form and null becomes empty; values are scanned in
                // GetValueNames order and the first usable one wins.
                string v = string.Format("{0}", regKeyResult.GetValue(valueName));
                if (string.IsNullOrWhiteSpace(v))
                {
                    continue;
                }
                // A value that already names python.exe is used as it is; otherwise it is treated
                // as a folder, e.g. "C:\Py" becomes "C:\Py\python.exe", which is returned only if
                // that file exists.
                if (v.EndsWith(@"\python.exe", StringComparison.OrdinalIgnoreCase) && File.Exists(v))
                    return v;
                string vv = v + @"\python.exe";
                if (File.Exists(vv))
                    return vv;
            }
            return string.Empty;
        }
        #endregion

        #region gp封装

        /// <summary>
        /// Runs an in-process geoprocessing tool with OverwriteOutput forced on, so existing
        /// outputs are replaced; it returns true on success and throws instead of ever returning
        /// false.
        /// </summary>
        public static bool Execute(Geoprocessor mGP, IGPProcess process)
        {
            mGP.OverwriteOutput = true;
            try
            {
                mGP.Execute(process, null);
                return true;
            }
            catch (Exception e)
            {
                // On failure the geoprocessor's message list becomes the exception text; the
                // caught exception itself is not included.
                string strResult = ReturnMessages(mGP);
                throw new Exception("GP工具执行失败,详细" + strResult);
            }
        }

        private static string ReturnMessages(Geoprocessor gp)
        {
            var message = "";
            if (gp.MessageCount > 0)
            {
                // Each message gets a "$" prefix and a blank line after it, e.g. two messages give
                // "$m0\n\n$m1\n\n"; with no messages the result is empty.
                for (int Count = 0; Count <= gp.MessageCount - 1; Count++)
                {
                    message = message + "$" + gp.GetMessage(Count) + "\n\n";
                }
            }
            return message;
        }
        #endregion

        #region 融合
        /// <summary>
        /// 按位置选择要素，返回FID
        /// </summary>
        /// <param name="featureIdsBySelected">FID集合(字符类型)</param>
        /// <returns></returns>
        public bool SelectByLayer(GeoObjectValue inputGeoData, GeoObjectValue relatedGeoData, Enum.EnumSpatialRelation spatialRelation, out List<string> featureIdsBySelected, double searchDistance = -1, bool invertSelect = false,
            List<GeoObjectValue> filterGeoDatas = null, double filterBuffer = -1)
        {
            // Clearing LogMsg and the output cursor makes IsExceuteSucess and
            // ParseExecuteResultData see only this run's lines.
            LogMsg.Clear();
            _lastOutputMsgIndex = 0;
            featureIdsBySelected = new List<string>();
            // The argument file name carries a GUID, so runs sharing the temp folder write
            // distinct files.
            string argumentFile = _tempFolder + @"\SelectByLayer_" + Guid.NewGuid().ToString().Replace("-", "") + ".txt";
            try
            {
                bool suceess = ExecuteSelectByLayer(argumentFile, inputGeoData, relatedGeoData, spatialRelation, "", searchDistance, invertSelect, filterGeoDatas, filterBuffer);
                if (!suceess) return false;
                // After its DATA tag is cut off, the script's result line is a semicolon list of
                // ids, e.g. "12;7;x;" gives "12" and "7"; entries that are not integers are
                // skipped, and the ids are kept as text.
                string resultValue = ParseExecuteResultData();
                var results = (resultValue ?? "").Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var id in results)
                {
                    if (string.IsNullOrWhiteSpace(id) || !int.TryParse(id, out var intId)) continue;
                    featureIdsBySelected.Add(id);
                }
                // A run can return its ids and still report false if any output line is
                // error-tagged.
                return IsExceuteSucess();
            }
            catch (Exception e)
            {
                LogMsg.Add($"GP执行（按位置选择）异常：{e.Message}，位置：{e.StackTrace}");
                return false;
            }
            finally
            {
                // Forwarding also runs after an exception, so the logged error line reaches
                // LogEvent.
                OutPutLogMsg();
            }
        }

        /// <summary>
        /// 按位置选择要素，返回新要素类
        /// </summary>
        /// <param name="featureIdsBySelected">FID集合(字符类型)</param>
        /// <returns></returns>
        public bool SelectByLayerAndExport(GeoObjectValue inputGeoData, GeoObjectValue relatedGeoData, Enum.EnumSpatialRelation spatialRelation, out string exportFile, out string traceField, out List<string> featureIdsBySelected, double searchDistance = -1, bool invertSelect = false,
            List<GeoObjectValue> filterGeoDatas = null, double filterBuffer = -1)
        {
            LogMsg.Clear();
            _lastOutputMsgIndex = 0;
            // The export geodatabase name uses whole seconds since 1970, computed from local time.
            exportFile = $"{_tempFolder}\\SelectByLayer_{(int)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds}.gdb";
            string argumentFile = _tempFolder + @"\SelectByLayer_" + Guid.NewGuid().ToString().Replace("-", "") + ".txt";
            // traceField is the first input dataset's name plus "_Id" and is passed to the script
            // as the last argument; this runs before the try block, so an exception here reaches
            // the caller.
            traceField = GetFirstGeoData(inputGeoData).Name + "_Id";
            featureIdsBySelected = new List<string>();
            try
            {
                // The geodatabase is created before the script runs, because its path is handed to
                // the script as the export target.
                CreateGeoDataBase(exportFile);
                bool suceess = ExecuteSelectByLayer(argumentFile, inputGeoData, relatedGeoData, spatialRelation, exportFile, searchDistance, invertSelect, filterGeoDatas, filterBuffer, traceField);
                if (!suceess) return false;
                string resultValue = ParseExecuteResultData();
                var results = (resultValue ?? "").Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var id in results)
                {
                    if (string.IsNullOrWhiteSpace(id) || !int.TryParse(id, out var intId)) continue;
                    featureIdsBySelected.Add(id);
                }
                return IsExceuteSucess();
            }
            catch (Exception e)
            {
                LogMsg.Add($"GP执行（按位置选择）异常：{e.Message}，位置：{e.StackTrace}");
                return false;
            }
            finally
            {
                OutPutLogMsg();
                if (File.Exists(argumentFile)) File.Delete(argumentFile);
            }
        }

        private bool ExecuteSelectByLayer(string argumentFile, GeoObjectValue inputGeoData, GeoObjectValue relatedGeoData, Enum.EnumSpatialRelation spatialRelation, string exportFile = "", double searchDistance = -1, bool invertSelect = false,
            List<GeoObjectValue> filterGeoDatas = null, double filterBuffer = -1, string traceField = "")
        {
            string pythonFile = PythonFilesFolder + @"\SelectByLayer.py";
            // A null filter list is treated as empty, so the filters argument is always a JSON
            // array.
            filterGeoDatas = filterGeoDatas ?? new List<GeoObjectValue>();
            if (!File.Exists(pythonFile)) throw new Exception(_errorMsgTag + $"按位置选择脚本文件：{pythonFile}，未找到");
            // Only the first dataset of the input and related objects is used; if either is
            // missing an exception is thrown, which the public callers catch and log.
            GeoObjectValue.DatasetObjectValue inputDataset = GetFirstGeoData(inputGeoData);
            if (inputDataset == null) throw new Exception("输入图层不能为空");
            GeoObjectValue.DatasetObjectValue relatedDataset = GetFirstGeoData(relatedGeoData);
            if (relatedDataset == null) throw new Exception("相关图层不能为空");
            // The array order is fixed: input path, name, where clause, related path, name, where
            // clause, relation display name, search distance, invert flag, filters, filter buffer,
            // export path, trace field; inserting or reordering shifts every later position.
            JArray arguments = new JArray();
            arguments.Add(inputGeoData.DefineDataFullPath);
            arguments.Add(inputDataset.Name);
            arguments.Add(inputDataset.Wherecause);
            arguments.Add(relatedGeoData.DefineDataFullPath);
            arguments.Add(relatedDataset.Name);
            arguments.Add(relatedDataset.Wherecause);
            arguments.Add(Enum.EnumTool.GetDisplayName(spatialRelation));
            // Numbers are sent as strings formatted with the current culture, the default -1 as
            // "-1"; the invert flag is "true" or an empty string.
            arguments.Add($"{searchDistance}");
            arguments.Add(invertSelect ? "true" : "");
            JArray filters = new JArray();
            foreach (var filter in filterGeoDatas)
            {
                // Each dataset of each filter object becomes one JSON object with databasePath,
                // layerName and whereClause, where a null name or clause becomes an empty string.
                var dss = filter.DatasetObjects.GetEnumerator();
                dss.Reset();
                while (dss.MoveNext())
                {
                    JObject ds = new JObject();
                    ds.Add("databasePath", filter.DefineDataFullPath);
                    ds.Add("layerName", dss.Current.Name ?? "");
                    ds.Add("whereClause", dss.Current.Wherecause ?? "");
                    filters.Add(ds);
                }
            }
            arguments.Add(filters);
            arguments.Add($"{filterBuffer}");
            arguments.Add(exportFile);
            arguments.Add(traceField);
            // The script receives the path of this file as its single command-line argument, not
            // the JSON itself.
            File.WriteAllText(argumentFile, JsonConvert.SerializeObject(arguments));
            return ExcutePython(pythonFile, argumentFile);
        }

        /// <summary>
        /// 图层裁剪
        /// </summary>
        /// <param name="inputGeoData">输入图层名称</param>
        /// <param name="relatedGeoData">擦除图层名称</param>
        /// <param name="xyTolerance">容差</param>
        /// <returns></returns>
        public bool ClipAnalysis(GeoObjectValue inputGeoData, GeoObjectValue relatedGeoData, out string outputGeoDatabase, out string outputLayerName, float xyTolerance = -1)
        {
            LogMsg.Clear();
            _lastOutputMsgIndex = 0;
            string argumentFile = _tempFolder + @"\ClipAnalysis_" + Guid.NewGuid().ToString().Replace("-", "") + ".txt";
            // The output layer keeps the input dataset's name and is written as <gdb>\<name>.
            outputGeoDatabase = $"{_tempFolder}\\Clip_{(int)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds}.gdb";
            outputLayerName = "";
            try
            {
                string pythonFile = PythonFilesFolder + @"\clipAnalysis.py";
                if (!File.Exists(pythonFile)) throw new Exception(_errorMsgTag + $"裁剪脚本文件：{pythonFile}，未找到");
                GeoObjectValue.DatasetObjectValue inputDataset = GetFirstGeoData(inputGeoData);
                // outputLayerName is set before the null check, so the out value is empty when
                // there is no input dataset.
                outputLayerName = inputDataset?.Name ?? "";
                if (inputDataset == null) throw new Exception("输入图层不能为空");
                GeoObjectValue.DatasetObjectValue relatedDataset = GetFirstGeoData(relatedGeoData);
                if (relatedDataset == null) throw new Exception("擦除图层不能为空");
                JArray arguments = new JArray();
                arguments.Add(inputGeoData.DefineDataFullPath);
                arguments.Add(inputDataset.Name);
                arguments.Add(inputDataset.Wherecause);
                arguments.Add(relatedGeoData.DefineDataFullPath);
                arguments.Add(relatedDataset.Name);
                arguments.Add(relatedDataset.Wherecause);
                arguments.Add($"{outputGeoDatabase}\\{outputLayerName}");
                // Here the tolerance goes in as a JSON number rather than a string, with -1 as the
                // default.
                arguments.Add(xyTolerance);
                File.WriteAllText(argumentFile, JsonConvert.SerializeObject(arguments));
                // The geodatabase is created only when its folder is absent; the argument file has
                // already been written at this point.
                if (!Directory.Exists(outputGeoDatabase)) CreateGeoDataBase(outputGeoDatabase); ;
                bool sucess = ExcutePython(pythonFile, argumentFile);
                if (!sucess) return false;
                return IsExceuteSucess();
            }
            catch (Exception e)
            {
                LogMsg.Add($"GP执行(裁剪)异常：{e.Message}，位置：{e.StackTrace}");
                return false;
            }
            finally
            {
                OutPutLogMsg();
                if (File.Exists(argumentFile)) File.Delete(argumentFile);
            }
        }

        /// <summary>
        /// 图层融合
        /// </summary>
        /// <param name="inputGeoData">输入图层明细</param>
        /// <param name="outputGeoDatabase">输出空间数据库</param>
        /// <returns></returns>
        public bool DissolveManagement(GeoObjectValue inputGeoData, out string outputGeoDatabase, out string outputLayerName,
            List<string> dissolveFields = null, List<string> statisticsFields = null, bool multiPart = true, bool unSplitLines = true)
        {
            LogMsg.Clear();
            _lastOutputMsgIndex = 0;
            string argumentFile = _tempFolder + @"\ClipAnalysis_" + Guid.NewGuid().ToString().Replace("-", "") + ".txt";
            outputGeoDatabase = $"{_tempFolder}\\Dissolve_{(int)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds}.gdb";
            outputLayerName = "";
            dissolveFields = dissolveFields ?? new List<string>();
            statisticsFields = statisticsFields ?? new List<string>();
            try
            {
                string pythonFile = PythonFilesFolder + @"\dissolveManagement.py";
                if (!File.Exists(pythonFile)) throw new Exception(_errorMsgTag + $"融合脚本文件：{pythonFile}，未找到");
                GeoObjectValue.DatasetObjectValue inputDataset = GetFirstGeoData(inputGeoData);
                outputLayerName = inputDataset?.Name ?? "";
                if (inputDataset == null) throw new Exception("输入图层不能为空");
                JArray arguments = new JArray();
                arguments.Add(inputGeoData.DefineDataFullPath);
                arguments.Add(inputDataset.Name);
                arguments.Add(inputDataset.Wherecause);
                arguments.Add($"{outputGeoDatabase}\\{outputLayerName}");
                // Field lists go in as JSON arrays, empty when null was passed, and multiPart and
                // unSplitLines as JSON booleans.
                arguments.Add(dissolveFields.ToArray());
                arguments.Add(statisticsFields.ToArray());
                arguments.Add(multiPart);
                arguments.Add(unSplitLines);
                File.WriteAllText(argumentFile, JsonConvert.SerializeObject(arguments));
                if (!Directory.Exists(outputGeoDatabase)) CreateGeoDataBase(outputGeoDatabase);
                bool sucess = ExcutePython(pythonFile, argumentFile);
                if (!sucess) return false;
                return IsExceuteSucess();
            }
            catch (Exception e)
            {
                LogMsg.Add($"GP执行(融合)异常：{e.Message}，位置：{e.StackTrace}");
                return false;
            }
            finally
            {
                OutPutLogMsg();
                if (File.Exists(argumentFile)) File.Delete(argumentFile);
            }
        }

        /// <summary>
        /// 图层合并
        /// </summary>
        /// <param name="inputObjects">输入图层明细</param>
        /// <param name="outputGeoDatabase">输出空间数据库</param>
        /// <returns></returns>
        public bool ExportLayersTo(List<GeoObjectValue> inputObjects, ref string outputGeoDatabase, string traceFieldName = "")
        {
            LogMsg.Clear();
            _lastOutputMsgIndex = 0;
            string argumentFile = _tempFolder + @"\ExportLayersTo_" + Guid.NewGuid().ToString().Replace("-", "") + ".txt";
            // A blank output path is replaced by a timestamped geodatabase in the temp folder, and
            // the chosen path goes back to the caller through the ref parameter.
            outputGeoDatabase = string.IsNullOrWhiteSpace(outputGeoDatabase) ? $"{_tempFolder}\\ExportLayersTo_{(int)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds}.gdb" : outputGeoDatabase;
            try
            {
                string pythonFile = PythonFilesFolder + @"\exportData.py";
                if (!File.Exists(pythonFile)) throw new Exception(_errorMsgTag + $"融合脚本文件：{pythonFile}，未找到");
                // An empty input list throws before any file is written; a null list raises a
                // NullReferenceException that the catch logs the same way.
                if (inputObjects.Count < 1)
                {
                    throw new Exception("输入图层不能为空");
                }
                JArray arguments = new JArray();
                JArray sources = new JArray();
                foreach (var inputGeoData in inputObjects)
                {
                    var dss = inputGeoData.DatasetObjects.GetEnumerator();
                    dss.Reset();
                    while (dss.MoveNext())
                    {
                        JObject ds = new JObject();
                        ds.Add("databasePath", inputGeoData.DefineDataFullPath);
                        ds.Add("layerName", dss.Current.Name ?? "");
                        ds.Add("whereClause", dss.Current.Wherecause ?? "");
                        sources.Add(ds);
                    }
                }
                // The script gets three items: the source list, the output geodatabase and the
                // trace field name, which may be empty.
                arguments.Add(sources);
                arguments.Add(outputGeoDatabase);
                arguments.Add(traceFieldName);

                CreateGeoDataBase(outputGeoDatabase);
                File.WriteAllText(argumentFile, JsonConvert.SerializeObject(arguments));
                // The result is ExcutePython's verdict as it is; no DATA line is read here.
                return ExcutePython(pythonFile, argumentFile);
            }
            catch (Exception e)
            {
                LogMsg.Add($"GP执行(数据导出)异常：{e.Message}，位置：{e.StackTrace}");
                return false;
            }
            finally
            {
                OutPutLogMsg();
                if (File.Exists(argumentFile)) File.Delete(argumentFile);
            }
        }
        #endregion

        #region python 执行

        /// <summary>
        /// 获取python文件
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns></returns>
        public string GetPythonFile(string fileName)
        {
            // Looks up "<fileName>.py" in PythonFilesFolder and returns the first match; a missing
            // folder or file throws with the expected path.
            if (!Directory.Exists(this.PythonFilesFolder))
            {
                throw new Exception("未找到Arcpy执行文件夹：" + this.PythonFilesFolder);
            }
            string[] files = Directory.GetFiles(this.PythonFilesFolder, fileName + ".py");
            if (files.Length > 0)
            {
                return files[0];
            }
            else
            {
                throw new Exception("未找到Arcpy执行文件：" + this.PythonFilesFolder + @"\" + fileName + ".py");
            }
        }

        /// <summary>
        /// 执行python代码文件
        /// </summary>
        /// <param name="pythonFile">python脚本文件</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public bool ExcutePython(string pythonFile, params string[] parameters)
        {
            try
            {
                // PythonExePath comes from Init; an empty or stale path fails here and ends up as
                // an ERROR-tagged log line.
                if (!File.Exists(PythonExePath))
                {
                    throw new Exception("python：[" + PythonExePath + "]，不存在");
                }
                // The script's own folder becomes the working directory, so relative paths inside
                // the script resolve there.
                string workDirectory = Path.GetDirectoryName(pythonFile);
                string argS = "";
                foreach (var p in parameters)
                {
                    // Each argument is wrapped in double quotes, and a quote in it, with the
                    // backslashes before it and those at its end, is escaped, so every value
                    // reaches the script as one argument as it is.
                    var q = "\"" + Regex.Replace(Regex.Replace(p, @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1") + "\"";
                    // Quoted arguments are joined with single spaces, e.g. the parameters a and b
                    // c give "a" "b c".
                    argS = string.IsNullOrWhiteSpace(argS) ? q : argS + " " + q;
                }
                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = PythonExePath;
                if (string.IsNullOrWhiteSpace(argS))
                {
                    // The script path is quoted as well, so folders with spaces reach the
                    // interpreter as one argument.
                    start.Arguments = "\"" + pythonFile + "\"";
                }
                else
                {
                    start.Arguments = "\"" + pythonFile + "\" " + argS;
                }
                start.WorkingDirectory = workDirectory;
                start.UseShellExecute = false;//是否使用操作系统shell启动
                start.CreateNoWindow = true;//不显示程序窗口
                // Redirecting the streams requires UseShellExecute to be false; standard output is
                // decoded with Encoding.Default, the system ANSI code page.
                start.RedirectStandardInput = true;
                start.RedirectStandardOutput = true;//重定向标准输出
                start.RedirectStandardError = true;//重定向错误输出
                start.StandardOutputEncoding = Encoding.Default;
                using (Process SafeScriptProcess = new Process())
                {
                    SafeScriptProcess.StartInfo = start;
                    // Removing each handler before adding it keeps it attached exactly once on
                    // this Process object.
                    SafeScriptProcess.ErrorDataReceived -= new DataReceivedEventHandler(Process_ErrorDataReceived);
                    SafeScriptProcess.ErrorDataReceived += new DataReceivedEventHandler(Process_ErrorDataReceived);
                    SafeScriptProcess.OutputDataReceived -= new DataReceivedEventHandler(Process_OutputDataReceived);
                    SafeScriptProcess.OutputDataReceived += new DataReceivedEventHandler(Process_OutputDataReceived);
                    SafeScriptProcess.Start();
                    // Both streams are read asynchronously so neither pipe fills up and blocks the
                    // script; WaitForExit without a timeout also waits for the asynchronous
                    // readers to reach end of stream, so LogMsg is complete once it returns.
                    SafeScriptProcess.BeginErrorReadLine();
                    SafeScriptProcess.BeginOutputReadLine();
                    SafeScriptProcess.WaitForExit();
                }
                // In non-debug mode the cursor jumps past this run's lines, so the finally block
                // forwards none of them; in debug mode the cursor stays put, and after a failure
                // every line from it onward is forwarded again at its error, warning or debug
                // level.
                _lastOutputMsgIndex = !EnabledDebug ? LogMsg.Count : _lastOutputMsgIndex;
                return IsExceuteSucess();
            }
            catch (Exception e)
            {
                LogMsg.Add(_errorMsgTag + $"PythonGP[{pythonFile}]执行异常：{e.Message}，位置：{e.StackTrace}");
                // In non-debug mode the cursor points at the exception line just added, so only
                // that line is forwarded.
                _lastOutputMsgIndex = !EnabledDebug ? LogMsg.Count - 1 : _lastOutputMsgIndex;
                return false;
            }
            finally
            {
                // OutPutLogMsg does nothing unless the log holds an error line.
                OutPutLogMsg();
            }
        }

        /// <summary>
        /// This is the index of the next LogMsg entry OutPutLogMsg() will forward to LogEvent. It
        /// is reset to 0 whenever the public methods call LogMsg.Clear().
        /// </summary>
        private int _lastOutputMsgIndex = 0;
        /// <summary>
        /// The two stream handlers run on thread-pool threads, so their additions to LogMsg are
        /// serialized with this lock.
        /// </summary>
        private readonly object _logMsgLock = new object();
        private void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // A null Data marks the end of the stream and is ignored.
            if (e.Data != null)
            {
                var txt = UnicodeToString(e.Data);
                // In debug mode every line except a DATA result line is also sent to LogEvent at
                // once, cut to 200 characters.
                if (EnabledDebug && !txt.StartsWith(_resultDataTag, StringComparison.OrdinalIgnoreCase))
                {
                    var msg = txt.Length > 200 ? txt.Substring(0, 200) + "..." : txt;
                    LogEvent?.Invoke(enumOperatorState.Error, enumMessageType.Debug, msg, MinProcess);
                }
                // Every line, DATA lines included, is stored in full, so ParseExecuteResultData
                // sees the untruncated result.
                lock (_logMsgLock) LogMsg.Add(txt);
            }
        }
        private void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                // Standard error lines are handled exactly like standard output; coming from
                // stderr does not by itself mark a failure, only the ERROR prefix or "异常" in the
                // text does.
                var txt = UnicodeToString(e.Data);
                if (EnabledDebug && !txt.StartsWith(_resultDataTag, StringComparison.OrdinalIgnoreCase))
                {
                    var msg = txt.Length > 200 ? txt.Substring(0, 200) + "..." : txt;
                    LogEvent?.Invoke(enumOperatorState.Error, enumMessageType.Debug, msg, MinProcess);
                }
                lock (_logMsgLock) LogMsg.Add(txt);
            }
        }

        /// <summary>
        /// Tags are matched case-insensitively at the start of a line.
        /// </summary>
        private readonly string _errorMsgTag = "ERROR";
        private readonly string _warningMsgTag = "WARNING";
        private readonly string _resultDataTag = "DATA";

        private bool IsExceuteSucess()
        {
            // Success means no line in LogMsg starts with ERROR or contains "异常", checked over
            // everything since the last Clear, lines this class added itself included.
            return LogMsg.FindIndex(s => s.StartsWith(_errorMsgTag, StringComparison.OrdinalIgnoreCase) || s.Contains("异常")) < 0;
        }

        private string ParseExecuteResultData()
        {
            if (LogMsg == null || LogMsg.Count < 1) return "";
            // Only the first DATA line is used, e.g. "DATA3;9;" yields "3;9;"; without a DATA line
            // the result is an empty string.
            var resultStr = LogMsg.Find(s => s != null && s.StartsWith(_resultDataTag, StringComparison.OrdinalIgnoreCase));
            if (string.IsNullOrWhiteSpace(resultStr)) return "";
            resultStr = resultStr.IndexOf(_resultDataTag, StringComparison.OrdinalIgnoreCase) > -1 ? resultStr.Substring(resultStr.IndexOf(_resultDataTag, StringComparison.OrdinalIgnoreCase) + _resultDataTag.Length) : resultStr;
            return resultStr;
        }

        /// <summary>
        /// 记录输出日志
        /// </summary>
        private void OutPutLogMsg()
        {
            // Nothing is forwarded after a successful run; after a failure each entry from the
            // cursor to the end is sent and the cursor moves past it, so repeated calls don't
            // resend lines.
            if (IsExceuteSucess()) return;
            while (_lastOutputMsgIndex < LogMsg.Count)
            {
                OutPutLogMsg(LogMsg[_lastOutputMsgIndex]);
                _lastOutputMsgIndex++;
            }
        }

        /// <summary>
        /// 记录输出日志
        /// </summary>
        private void OutPutLogMsg(string msg)
        {
            // Messages are cut to 200 characters plus "..." before they are classified.
            msg = msg.Length > 200 ? msg.Substring(0, 200) + "..." : msg;
            // Checks run in the order error, warning, data, so a line starting with WARNING that
            // contains "异常" is reported as an error, and DATA lines are never forwarded.
            if (msg.StartsWith(_errorMsgTag, StringComparison.OrdinalIgnoreCase) || msg.Contains("执行异常") || msg.Contains("异常"))
            {
                LogEvent?.Invoke(enumOperatorState.Error, enumMessageType.Error, msg, MinProcess);
                return;
            }
            if (msg.StartsWith(_warningMsgTag, StringComparison.OrdinalIgnoreCase))
            {
                LogEvent?.Invoke(enumOperatorState.Error, enumMessageType.Warning, msg, MinProcess);
                return;
            }
            if (msg.StartsWith(_resultDataTag, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            // Remaining lines go out as Debug in debug mode and as Description otherwise; each
            // call passes the Error operator state and MinProcess, and nothing happens without a
            // LogEvent subscriber.
            if (EnabledDebug) LogEvent?.Invoke(enumOperatorState.Error, enumMessageType.Debug, msg, MinProcess);
            else LogEvent?.Invoke(enumOperatorState.Error, enumMessageType.Description, msg, MinProcess);
        }
        #endregion
    }
}
