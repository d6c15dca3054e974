/*
 * Provides a base for geoprocessing helpers in the ArcGIS stack: it owns a temporary working
 * folder, buffers log text and forwards it through a delegate with a progress value, and opens
 * feature classes, layers, tables and rasters described by a path or a GeoObjectValue. Each open
 * method creates a workspace factory from the path, opens the workspace, resolves every named
 * dataset in order and throws on the first one that cannot be opened, then releases the workspace
 * COM objects before returning. A derived tool is expected to construct with a temp folder,
 * collect messages in LogMsg, flush them with OutPutLogMsgTo and call Release to delete the temp
 * folder.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DRAMELIO.Check.GP
{
    /// <summary>
    /// Abstract so that concrete check tools supply the actual processing; the shared state here is
    /// the temp folder path, the buffered log list and the progress range.
    /// </summary>
    public abstract class GpBase
    {
        /// <summary>
        /// 记录日志打印事件
        /// </summary>
        public Log LogEvent;
        /// <summary>
        /// Working folder for intermediate data; Release deletes whatever path this holds, so it
        /// should point only at a folder the tool owns.
        /// </summary>
        protected string _tempFolder { get; set; }
        /// <summary>
        /// 运行进度最小值
        /// </summary>
        public int MinProcess { get; set; }
        /// <summary>
        /// 运行进度最大值
        /// </summary>
        public int MaxProcess { get; set; }
        /// <summary>
        /// 是否生成过程数据 true:生成过程数据，false[默认]：不生成过程数据
        /// </summary>
        public bool EnabledDebug { get; set; }
        /// <summary>
        /// 日志记录
        /// </summary>
        public List<string> LogMsg = new List<string>();
        /// <summary>
        /// 初始化工具类
        /// </summary>
        /// <param name="tempFolder">临时数据文件夹路径</param>
        /// <param name="enabledDebug">是否生成过程数据 true:生成过程数据，false[默认]：不生成过程数据</param>
        public GpBase(string tempFolder = "", bool enabledDebug = false)
        {
            // A blank or whitespace argument falls back to a GpHelper subfolder under the shared
            // check temp directory.
            _tempFolder = string.IsNullOrWhiteSpace(tempFolder) ? CheckOperator.TempDirectory + "\\GpHelper" : tempFolder;
            EnabledDebug = enabledDebug;
            // Init is virtual and runs from the base constructor, so an override in a derived
            // class executes before that class's own constructor body and field initialisers have
            // run.
            Init();
        }

        /// <summary>
        /// 初始化工具类
        /// </summary>
        /// <param name="logEvent">日志信息打印事件</param>
        /// <param name="minProcess">最小行数进度</param>
        /// <param name="maxProcess">最大行数进度</param>
        /// <param name="tempFolder">临时数据文件夹路径</param>
        /// <param name="enabledDebug">是否生成过程数据 true:生成过程数据，false[默认]：不生成过程数据</param>
        public GpBase(Log logEvent, int minProcess, int maxProcess, string tempFolder, bool enabledDebug = true)
        {
            // Same fallback as the other constructor; note this overload defaults enabledDebug to
            // true, while the parameterless-style overload defaults it to false.
            _tempFolder = string.IsNullOrWhiteSpace(tempFolder) ? CheckOperator.TempDirectory + "\\GpHelper" : tempFolder;
            LogEvent = logEvent;
            MinProcess = minProcess;
            MaxProcess = maxProcess;
            EnabledDebug = enabledDebug;
            Init();
        }

        #region 日志方法 Log
        /// <summary>
        /// Callback signature used to report state, message type, text and an integer progress
        /// value to the caller.
        /// </summary>
        public delegate void Log(enumOperatorState operatorState, enumMessageType msgType, string msg, int progress);
        #endregion

        /// <summary>
        /// 初始化GP工具
        /// </summary>
        protected virtual void Init()
        {
            // Replaces the buffer, so any messages gathered before Init runs are discarded.
            LogMsg = new List<string>();

            // Creates the temp folder up front so later steps can write into it; nested folders
            // are created as needed by CreateDirectory.
            if (!Directory.Exists(_tempFolder))
            {
                Directory.CreateDirectory(_tempFolder);
            }
        }

        /// <summary>
        /// 设置工具类临时文件夹路径
        /// </summary>
        /// <param name="tempFolder"></param>
        public void SetTempFolder(string tempFolder)
        {
            // Only stores the path; unlike the constructors it does not create the folder, so the
            // caller must make sure it exists.
            _tempFolder = tempFolder;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Release()
        {
            // Deletes the folder recursively, including every file left by the tool.
            if (Directory.Exists(_tempFolder))
            {
                Directory.Delete(_tempFolder, true);
            }

            // Covers the case where the temp path names a file rather than a folder.
            if (File.Exists(_tempFolder))
            {
                File.Delete(_tempFolder);
            }
        }

        /// <summary>
        /// 打开文件数据库文件
        /// </summary>
        /// <param name="geoDataPath"></param>
        /// <param name="layers">需要打开的图层列表</param>
        /// <returns></returns>
        public List<IFeatureClass> OpenFeatureClass(string geoDataPath, List<string> layers)
        {
            IWorkspaceFactory wsFact = null;
            IWorkspace workspace = null;
            IFeatureWorkspace pFW = null;
            List<IFeatureClass> featureClasses = new List<IFeatureClass>();

            try
            {
                // The factory type is chosen from the path itself, so a folder, a file geodatabase
                // or a personal geodatabase path each get a matching factory.
                wsFact = WorkspaceFactoryUtil.CreateFromPath(geoDataPath);
                workspace = wsFact != null ? wsFact.OpenWorkspace(geoDataPath) : null;
                // A missing factory and a failed open both end here as the same exception.
                if (workspace == null) { throw new Exception("数据[" + geoDataPath + "]打开失败"); }

                // Null if the workspace kind cannot serve feature classes; every later open then
                // yields null and throws the layer error instead.
                pFW = workspace as IFeatureWorkspace;

                foreach (var item in layers)
                {
                    IFeatureClass addFClass = pFW != null ? pFW.OpenFeatureClass(item) : null;
                    // Stops at the first missing layer; feature classes opened before it are not
                    // returned.
                    if (addFClass == null) { throw new Exception("图层" + item + "打开失败，请检查图层是否存在"); }

                    featureClasses.Add(addFClass);
                }

                return featureClasses;
            }
            finally
            {
                // pFW is the same COM object as workspace viewed through another interface, so
                // both references are released before the factory is unlocked and released.
                ReleaseObj(workspace);
                ReleaseObj(pFW);

                if (wsFact != null)
                    WorkspaceFactoryExt.UnLock(wsFact);

                ReleaseObj(wsFact);
            }
        }

        /// <summary>
        /// 打开图层，包含FeatureDataset与FeatureClass
        /// </summary>
        /// <param name="geoObjectValue"></param>
        /// <returns></returns>
        public List<IFeatureLayer> OpenFeatureClass(GeoObjectValue geoObjectValue)
        {
            IWorkspaceFactory wsFact = null;
            IWorkspace workspace = null;
            IFeatureWorkspace pFW = null;
            List<IFeatureLayer> featureClasses = new List<IFeatureLayer>();

            try
            {
                // Accepts either a file (such as a personal geodatabase) or a directory (such as a
                // file geodatabase or a shapefile folder).
                if (!File.Exists(geoObjectValue.DefineDataFullPath) && !Directory.Exists(geoObjectValue.DefineDataFullPath))
                {
                    throw new Exception("数据库[" + geoObjectValue.DefineDataFullPath + "]路径不存在");
                }

                wsFact = WorkspaceFactoryUtil.CreateFromPath(geoObjectValue.DefineDataFullPath);
                workspace = wsFact != null ? wsFact.OpenWorkspace(geoObjectValue.DefineDataFullPath) : null;
                if (workspace == null) { throw new Exception("数据[" + geoObjectValue.DefineDataFullPath + "]打开失败"); }

                pFW = workspace as IFeatureWorkspace;

                geoObjectValue.DatasetObjects.GetEnumerator().Reset();
                foreach (var item in geoObjectValue.DatasetObjects)
                {
                    IFeatureClass addFClass = pFW != null ? pFW.OpenFeatureClass(item.Name) : null;
                    if (addFClass == null) { throw new Exception($"图层{item}打开失败，请检查图层是否存在"); }

                    // Create a new feature layer and assign it the feature class we just opened
                    FeatureLayerClass newLayer = new FeatureLayerClass();

                    // The layer wraps the opened class so a selection can be taken on it.
                    newLayer.FeatureClass = addFClass;

                    IFeatureLayer pLayer = null;
                    // With a where clause the returned layer holds only the matching features; for
                    // example a clause selecting two of ten rows yields a selection layer of those
                    // two rows.
                    if (!string.IsNullOrWhiteSpace(item.Wherecause))
                    {
                        IQueryFilter pQF = new QueryFilterClass();
                        pQF.WhereClause = item.Wherecause;
                        // esriSelectionResultNew replaces any prior selection, so only this clause
                        // decides the result.
                        newLayer.SelectFeatures(
                            pQF, esriSelectionResultEnum.esriSelectionResultNew, false);
                        // Passing true builds the layer from the current selection made just
                        // above.
                        pLayer = newLayer.CreateSelectionLayer(item.Name, true, null, null);
                    }
                    else
                    {
                        // Passing false builds the layer from the whole feature class with no
                        // filter.
                        pLayer = newLayer.CreateSelectionLayer(item.Name, false, null, null);
                    }


                    // Sets the name explicitly so each returned layer carries its dataset name.
                    pLayer.Name = item.Name;
                    featureClasses.Add(pLayer);
                }
                geoObjectValue.DatasetObjects.GetEnumerator().Reset();
                return featureClasses;
            }
            finally
            {
                ReleaseObj(workspace);
                ReleaseObj(pFW);

                if (wsFact != null)
                    WorkspaceFactoryExt.UnLock(wsFact);

                ReleaseObj(wsFact);
            }
        }

        /// <summary>
        /// 打开属性表
        /// </summary>
        /// <param name="geoObjectValue"></param>
        /// <returns></returns>
        public List<ITable> OpenTable(GeoObjectValue geoObjectValue)
        {
            IWorkspaceFactory wsFact = null;
            IWorkspace workspace = null;
            IFeatureWorkspace pFW = null;
            List<ITable> tables = new List<ITable>();

            try
            {
                if (!File.Exists(geoObjectValue.DefineDataFullPath) && !Directory.Exists(geoObjectValue.DefineDataFullPath))
                {
                    throw new Exception("数据库[" + geoObjectValue.DefineDataFullPath + "]路径不存在");
                }

                wsFact = WorkspaceFactoryUtil.CreateFromPath(geoObjectValue.DefineDataFullPath);
                workspace = wsFact != null ? wsFact.OpenWorkspace(geoObjectValue.DefineDataFullPath) : null;
                if (workspace == null) { throw new Exception("数据[" + geoObjectValue.DefineDataFullPath + "]打开失败"); }

                pFW = workspace as IFeatureWorkspace;

                geoObjectValue.DatasetObjects.GetEnumerator().Reset();
                foreach (var item in geoObjectValue.DatasetObjects)
                {

                    // Opens each entry as a plain table, so both attribute tables and feature
                    // classes can be read this way.
                    ITable table = pFW != null ? pFW.OpenTable(item.Name) : null;
                    if (table == null) { throw new Exception($"图层{item}打开失败，请检查图层是否存在"); }
                    tables.Add(table);
                }
                geoObjectValue.DatasetObjects.GetEnumerator().Reset();
                return tables;
            }
            finally
            {
                ReleaseObj(workspace);
                ReleaseObj(pFW);

                if (wsFact != null)
                    WorkspaceFactoryExt.UnLock(wsFact);

                ReleaseObj(wsFact);
            }
        }

        /// <summary>
        /// 打开栅格
        /// </summary>
        /// <param name="geoObjectValue"></param>
        /// <returns></returns>
        public Dictionary<string, IRaster> OpenRaster(GeoObjectValue geoObjectValue)
        {
            Dictionary<string, IRaster> rasters = new Dictionary<string, IRaster>();
            // Same existence check as the other open methods, but the factory below is always the
            // file-raster type rather than one chosen from the path.
            if (!File.Exists(geoObjectValue.DefineDataFullPath) && !Directory.Exists(geoObjectValue.DefineDataFullPath))
            {
                throw new Exception("数据库[" + geoObjectValue.DefineDataFullPath + "]路径不存在");
            }
            // Open a raster from a folder.
            using (var rootLifetimeActivator = new ComReleaser())
            {
                // Every object registered with the ComReleaser is released when the using block
                // ends, after all rasters have been created.
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.Create(enumWorkspaceType.FileRaster);
                rootLifetimeActivator.ManageLifetime(workspaceFactory);
                IWorkspace workspace = workspaceFactory.OpenWorkspace(geoObjectValue.DefineDataFullPath);
                rootLifetimeActivator.ManageLifetime(workspace);
                geoObjectValue.DatasetObjects.GetEnumerator().Reset();
                foreach (var item in geoObjectValue.DatasetObjects)
                {
                    // Opens each raster dataset by name in the folder workspace; its dataset
                    // reference is released at the end of the block while the raster made from it
                    // is returned.
                    IRasterDataset rds = RasterWorkspaceExt.OpenRasterDataset(workspace, item.Name);
                    rootLifetimeActivator.ManageLifetime(rds);

                    // Keyed by dataset name; two entries with the same name make Dictionary.Add
                    // throw an ArgumentException.
                    rasters.Add(item.Name, rds.CreateDefaultRaster());
                }
                geoObjectValue.DatasetObjects.GetEnumerator().Reset();
            }
            return rasters;
        }

        /// <summary>
        /// 栅格直接保存到硬盘
        /// </summary>
        /// <param name="raster">栅格</param>
        /// <param name="outputFileName">输出文件</param>
        /// <param name="format">指定格式</param>
        public void SaveAsRaster(Raster raster, string outputFileName, string format = "TIFF")
        {
            using (var rootLifetimeActivator = new ComReleaser())
            {
                // The output workspace is the folder that will contain the file, and the file name
                // itself is passed to SaveAs.
                string path = Path.GetDirectoryName(outputFileName);
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(path);
                rootLifetimeActivator.ManageLifetime(workspaceFactory);
                IWorkspace workspace = workspaceFactory.OpenFromFile(path, 0);
                rootLifetimeActivator.ManageLifetime(workspace);

                // Throws InvalidCastException if the raster object does not implement ISaveAs.
                ISaveAs isSaveASAs = (ISaveAs)raster;
                rootLifetimeActivator.ManageLifetime(isSaveASAs);
                // Format defaults to TIFF; the string is passed through to ArcObjects unchanged.
                isSaveASAs.SaveAs(outputFileName, workspace, format);
            }
        }

        /// <summary>
        /// 输出日志并清空
        /// </summary>
        /// <param name="messageType"></param>
        protected void OutPutLogMsgTo(enumMessageType messageType = enumMessageType.Information)
        {
            // Without a listener the buffer is kept, so messages gathered so far are not lost and
            // can be flushed later.
            if (LogEvent == null) return;

            foreach (var item in LogMsg)
            {
                // Every buffered message goes out with the Process state and the current
                // MinProcess as its progress value.
                LogEvent?.Invoke(enumOperatorState.Process, messageType, item, MinProcess);
            }

            // Clearing after the loop keeps a message from being reported twice on the next flush.
            LogMsg.Clear();
        }

        /// <summary>
        /// 创建GeoDataBase
        /// </summary>
        /// <param name="path">数据库路径</param>
        protected bool CreateGeoDataBase(string path)
        {
            // Returns true without creating anything when the path is blank or already exists as a
            // file or folder.
            if (string.IsNullOrWhiteSpace(path) || File.Exists(path) || Directory.Exists(path)) return true;
            IWorkspaceFactory wsFact = null;
            IWorkspace workspace = null;
            enumWorkspaceType workspaceType = enumWorkspaceType.FileGdb;

            // The extension is compared in lower case, so a name like result.GDB selects a file
            // geodatabase.
            if (path.ToLower().EndsWith(".gdb"))
            {
                workspaceType = enumWorkspaceType.FileGdb;
            }
            else if (path.ToLower().EndsWith(".mdb"))
            {
                workspaceType = enumWorkspaceType.LocalGdb;
            }
            else if (path.ToLower().EndsWith(".shp"))
            {
                workspaceType = enumWorkspaceType.Shapefile;
            }
            else
            {
                // Any other extension, including none, is rejected before any COM object is made.
                throw new Exception("不支持创建类型为“" + Path.GetExtension(path) + "”的数据库");
            }

            try
            {
                wsFact = WorkspaceFactoryUtil.Create(workspaceType);
                workspace = wsFact != null ? wsFact.OpenOrCreateWorkspace(path) : null;
                // Reaching here means no exception was thrown; the method has no path that returns
                // false.
                return true;
            }
            finally
            {
                ReleaseObj(workspace);

                if (wsFact != null)
                    WorkspaceFactoryExt.UnLock(wsFact);

                ReleaseObj(wsFact);
            }

        }

        public bool ApplyExtensionLicense(ESRI.ArcGIS.esriSystem.esriLicenseExtensionCode extensionCode)
        {
            ESRI.ArcGIS.esriSystem.esriLicenseProductCode productCode = ESRI.ArcGIS.esriSystem.esriLicenseProductCode.esriLicenseProductCodeArcInfo;
            ESRI.ArcGIS.esriSystem.IAoInitialize aoInitialize = new ESRI.ArcGIS.esriSystem.AoInitializeClass();
            // Availability is checked against the ArcInfo product level for the requested
            // extension.
            ESRI.ArcGIS.esriSystem.esriLicenseStatus licenseStatus = aoInitialize.IsExtensionCodeAvailable(productCode, extensionCode);

            if (licenseStatus == ESRI.ArcGIS.esriSystem.esriLicenseStatus.esriLicenseAvailable)
            {
                licenseStatus = aoInitialize.CheckOutExtension(extensionCode);
            }
            // True only when the extension ended up checked out; an unavailable or failed status
            // gives false.
            return licenseStatus == ESRI.ArcGIS.esriSystem.esriLicenseStatus.esriLicenseCheckedOut;
        }

        /// <summary>
        /// 获取第一个数据源
        /// </summary>
        /// <param name="geoObject"></param>
        /// <returns></returns>
        protected GeoObjectValue.DatasetObjectValue GetFirstGeoData(GeoObjectValue geoObject)
        {
            // A null GeoObjectValue and an empty dataset collection both give null.
            if (geoObject == null) return null;
            geoObject.DatasetObjects.GetEnumerator().Reset();
            // Returns on the first iteration, so only the first entry in enumeration order is
            // used.
            foreach (var item in geoObject.DatasetObjects)
            {
                geoObject.DatasetObjects.GetEnumerator().Reset();
                return item;
            }
            return null;
        }

        /// <summary>
        /// 修改进度
        /// </summary>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        public void ModifyProcess(int minProcess, int maxProcess)
        {
            // Sets the range that later progress reports draw from; MinProcess is the value sent
            // with flushed log messages.
            MaxProcess = maxProcess;
            MinProcess = minProcess;
        }

        /// <summary>
        /// 释放COM组间
        /// </summary>
        /// <param name="obj"></param>
        public void ReleaseObj(object obj)
        {
            // Delegates to the ADF helper, which releases the runtime callable wrapper for the COM
            // object.
            ComReleaser.ReleaseCOMObject(obj);
        }

        /// <summary>
        /// 转中文
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string UnicodeToString(string str)
        {
            string outStr = new Regex(@"\\u([0-9A-F]{4})", RegexOptions.IgnoreCase | RegexOptions.Compiled).Replace(
                str, x => string.Empty + Convert.ToChar(Convert.ToUInt16(x.Result("$1"), 16)));

            //特殊处理，将上述转换中转换后的u'x'部分替换掉
            outStr = outStr.Replace("u'", "");
            // Text with no escapes comes back unchanged apart from the u' removal.
            return outStr;
        }
    }
}
