/*
 * Locates external data files that a check scheme names by key. A JSON mapping file holds DataMap
 * entries whose Name is a key and whose Value is a file or database name. Lookups match Name
 * without regard to case, then search folders recursively for files or .gdb directories whose base
 * name equals a Value. The data source set through UpdateCurrentCheckDataSource supplies a
 * fallback folder, so it should be set before GetOutterMappingFiles runs. When the mapping finds
 * nothing, the current check task's dictionary is consulted. Failures are logged and return empty
 * lists.
 */
using DRAMELIO.Check;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DRAMELIO.Frame.Check.Converter
{
    /// <summary>
    /// 对检查方案中外部数据定义进行解析类
    /// </summary>
    public class OutDataConverter : IOutterDataParseTool
    {
        /// <summary>
        /// Null until UpdateCurrentCheckDataSource is called. While null, GetCurDataFolder returns
        /// empty and the second folder search is skipped.
        /// </summary>
        private ICheckDataSource _currentCheckDataSource;

        /// <summary>
        /// 更新当前检查数据源，有助于提供相对路径解析服务
        /// </summary>
        /// <param name="currentCheckDataSource">当前数据源</param>
        public void UpdateCurrentCheckDataSource(ICheckDataSource currentCheckDataSource)
        {
            // The reference replaces any earlier one, so later searches follow the newest data
            // source.
            _currentCheckDataSource = currentCheckDataSource;
        }


        /// <summary>
        /// 获取外部数据文件(废弃)
        /// </summary>
        /// <param name="rootFolder">根目录</param>
        /// <param name="dataNameMappingFile">名称映射字典</param>
        /// <param name="key">查找关键词，文件名或者物理名</param>
        /// <param name="formats">指定几何格式</param>
        /// <returns>匹配的文件</returns>
        [Obsolete]
        public List<string> GetOutterMappingFiles(string rootFolder, string dataNameMappingFile, string key, string formats = "")
        {
            // The list is returned empty on every early exit and on any exception.
            List<string> filePaths = new List<string>();
            try
            {
                if (!Directory.Exists(rootFolder))
                {
                    LogHelper.Error("搜索文件根目录不存在:" + rootFolder, DebugCategory.Error);
                    return filePaths;
                }
                if (string.IsNullOrWhiteSpace(key))
                {
                    LogHelper.Error("搜索名称为空！", DebugCategory.Error);
                    return filePaths;
                }
                // No format means any extension: "*.*" is used.
                if (string.IsNullOrWhiteSpace(formats))
                    formats = "*.*";
                // Formats are separated by '|', so "*.shp|*.gdb" becomes two patterns, each
                // searched in turn.
                string[] formatList = formats.Split('|');// 当前文件支持格式列表
                // 映射字典为空,按照原始名称搜索返回
                if (string.IsNullOrWhiteSpace(dataNameMappingFile) || !File.Exists(dataNameMappingFile))
                {
                    // Without a mapping file, the key itself is searched as a data name.
                    LogHelper.Warn("映射字典文件不存在:" + dataNameMappingFile + "。", DebugCategory.Warn);
                    return GetOutFiles(rootFolder, key, formatList);
                }

                Encoding encoding = dataNameMappingFile.GetFileEncoding();
                // The file is read with the encoding that GetFileEncoding detects for it.
                string json = File.ReadAllText(dataNameMappingFile, encoding);

                List<DataMap> dataMaps = JsonConvert.DeserializeObject<List<DataMap>>(json);
                // Every entry whose Name matches the key is kept, not only the first.
                List<DataMap> dataMaps2 = dataMaps.FindAll(s => s.Name.Equals(key, StringComparison.CurrentCultureIgnoreCase));
                // 映射字典中未找到，按原始名称搜索返回
                if (dataMaps2.Count < 1)
                {
                    // A key absent from the mapping is searched under its own name.
                    return GetOutFiles(rootFolder, key, formatList);
                }

                foreach (DataMap dataMap in dataMaps2)
                {
                    // Results of all mapped values are concatenated, so one file reached by two
                    // values appears twice.
                    filePaths.AddRange(GetOutFiles(rootFolder, dataMap.Value, formatList));
                }
                return filePaths;
            }
            catch (Exception ex)
            {
                LogHelper.Error("根据映射字典查找外部文件异常:", ex, DebugCategory.Error);
            }
            return filePaths;
        }

        /// <summary>
        /// 获取外部数据文件
        /// </summary>
        /// <param name="rootFolder">根目录</param>
        /// <param name="dataNameMappingFile">名称映射字典</param>
        /// <param name="key">查找关键词，文件名或者物理名</param>
        /// <param name="formats">指定几何格式</param>
        /// <param name="msg">相关信息</param>
        /// <returns>外部数据文件</returns>
        public List<string> GetOutterMappingFiles(string rootFolder, string dataNameMappingFile, string key, string formats, ref string msg)
        {
            // Three steps run in order, and the first to find data returns at once: the mapping
            // file under rootFolder, the mapping file under the current data folder, then the task
            // dictionary. msg is overwritten at each failed step, so on total failure it holds the
            // last reason.
            try
            {
                // 当前数据库文件夹
                string curDataFolder = GetCurDataFolder();
                // 根据数据文件相对路径不存在，切换到当前文件所在文件夹进行搜索
                if (!Directory.Exists(rootFolder))
                {
                    // A missing root folder, including a null path, falls back to the folder of
                    // the current check data.
                    rootFolder = curDataFolder;// 当前数据库文件夹
                }
                if (string.IsNullOrWhiteSpace(dataNameMappingFile) || !File.Exists(dataNameMappingFile))
                {
                    // Only msg is set here; control continues to the task-dictionary lookup below.
                    msg = "数据映射表'" + dataNameMappingFile + "'不存在！";
                }
                else
                {
                    #region 使用映射文件中的配置

                    // GetDataMap has no handler of its own, so an unreadable mapping file ends in
                    // the catch below.
                    List<DataMap> dataMaps = GetDataMap(dataNameMappingFile, key);

                    if (dataMaps.Count < 1)
                    {
                        msg = "数据映射表'" + Path.GetFileName(dataNameMappingFile) + "'中未找到'" + key + "'相关的配置！";
                    }
                    else
                    {
                        //设定过滤格式
                        if (string.IsNullOrWhiteSpace(formats))
                            formats = "*.*";
                        string[] formatList = formats.Split('|');// 当前文件支持格式列表

                        //从当前缓存数据库中搜索
                        List<string> files = this.GetOutFiles(dataMaps, rootFolder, formatList);
                        // The first search is under rootFolder. A hit clears msg and returns at
                        // once.
                        if (files.Count > 0)
                        {
                            msg = string.Empty;
                            return files;
                        }
                        else
                        {
                            msg = "文件夹'" + rootFolder + "'中未找到'" + key + "'对应的数据'" + string.Join("、", dataMaps.Select(p => p.Value ?? "")) + "'！";
                        }

                        //如果相对路径与当前路径不同，再查找一次
                        if (rootFolder != curDataFolder && !string.IsNullOrEmpty(curDataFolder))
                        {
                            //从当前打开的gdb数据库中搜索
                            files = this.GetOutFiles(dataMaps, curDataFolder, formatList);
                            // The second search runs only when the current data folder is
                            // non-empty and differs from rootFolder. The comparison is exact, so
                            // the same folder written with different case is searched twice.
                            if (files.Count > 0)
                            {
                                msg = string.Empty;
                                return files;
                            }
                            else
                            {
                                msg = "数据文件夹'" + curDataFolder + "'中未找到'" + key + "'对应的数据'" + string.Join("、", dataMaps.Select(p => p.Value ?? "")) + "'！";
                            }
                        }
                    }

                    #endregion
                }

                #region 使用为文件配置的存储文件夹参数

                // The fallback reads dictionary rows of the current check task, so
                // AppInfo.CurCheckTask must be set.
                List<TaskDictionary> tdics = new TaskDictionaryManager().GetList(s => s.TaskId == AppInfo.CurCheckTask.Id);
                // Two category spellings are accepted. The name is compared after ToUpper on both
                // sides, and the first matching row is taken.
                TaskDictionary tdic = tdics.Find(s => (s.Category == "参数文件夹" || s.Category == "参数文夹")
                    && s.Name.ToUpper() == key.ToUpper());
                if (tdic != null)
                {
                    // The content may be a file or a folder, and it is returned as a
                    // single-element list.
                    if (File.Exists(tdic.Content) || Directory.Exists(tdic.Content))
                    {
                        msg = string.Empty;
                        return new List<string>() { tdic.Content };
                    }
                    else
                    {
                        msg = "参数'" + key + "'值'" + tdic.Content + "'不存在！";
                    }
                }
                else
                {
                    msg = "未找到参数'" + key + "'值对应的数据！";
                }
                
                #endregion

            }
            catch (Exception ex)
            {
                LogHelper.Error("获取'" + key + "'对应的数据异常:", ex, DebugCategory.Error);
            }
            // Reached on exception or when every step failed; msg then keeps the last failure
            // reason.
            return new List<string>();
        }

        /// <summary>
        /// 获取内部数据名称
        /// </summary>
        /// <param name="nameMappingFile">名称映射字典</param>
        /// <param name="name">查找关键词</param>
        /// <returns>映射名称</returns>
        public List<string> GetOutterMappingName(string nameMappingFile, string name)
        {
            // Returns every mapped Value for the name, in file order. A missing file, a blank name
            // or a parse error gives an empty list.
            List<string> refNames = new List<string>();

            try
            {
                if (!File.Exists(nameMappingFile))
                {
                    LogHelper.Error("映射字典文件不存在：" + nameMappingFile, DebugCategory.Error);
                    return refNames;
                }
                if (string.IsNullOrWhiteSpace(name))
                {
                    LogHelper.Error("搜索源名称为空！", DebugCategory.Error);
                    return refNames;
                }

                Encoding encoding = nameMappingFile.GetFileEncoding();
                string json = File.ReadAllText(nameMappingFile, encoding);
                List<DataMap> dataMaps = JsonConvert.DeserializeObject<List<DataMap>>(json);
                List<DataMap> dataMaps2 = dataMaps.FindAll(s => s.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
                // Values are copied as stored, so an entry without a Value contributes a null.
                return new List<string>(dataMaps2.Select(s => s.Value).ToList());
            }
            catch (Exception ex)
            {
                LogHelper.Error("根据映射字典获取文件名称异常:", ex, DebugCategory.Error);
            }
            return refNames;
        }

        #region 私有方法

        /// <summary>
        /// 当前数据文件所在路径
        /// </summary>
        /// <returns>当前数据文件所在路径</returns>
        private string GetCurDataFolder()
        {
            // Derives the folder for relative searches. A file path gives its directory, a folder
            // ending in .gdb gives its parent, and any other folder gives itself. For example,
            // D:\proj\a.gdb and the file D:\proj\a.mdb both give D:\proj, and a missing path gives
            // empty.
            string curDataFolder = string.Empty;
            if (_currentCheckDataSource != null)
            {
                if (File.Exists(_currentCheckDataSource.FullPath))
                {
                    curDataFolder = Path.GetDirectoryName(_currentCheckDataSource.FullPath);
                }
                else if (Directory.Exists(_currentCheckDataSource.FullPath))
                {
                    if (_currentCheckDataSource.FullPath.ToLower().EndsWith(".gdb"))
                        curDataFolder = Path.GetDirectoryName(_currentCheckDataSource.FullPath);
                    else
                        curDataFolder = _currentCheckDataSource.FullPath;
                }
            }
            return curDataFolder;
        }

        /// <summary>
        /// Loads the mapping JSON and keeps the entries whose Name equals the key, ignoring case.
        /// Read and parse errors propagate to the caller.
        /// </summary>
        private List<DataMap> GetDataMap(string dataNameMappingFile, string key)
        {
            Encoding encoding = dataNameMappingFile.GetFileEncoding();
            string json = File.ReadAllText(dataNameMappingFile, encoding);
            List<DataMap> allMaps = JsonConvert.DeserializeObject<List<DataMap>>(json);
            List<DataMap> dataMaps = allMaps.FindAll(s => s.Name.Equals(key, StringComparison.CurrentCultureIgnoreCase));
            return dataMaps;
        }

        /// <summary>
        /// For each mapped value, every format pattern is searched recursively below the folder,
        /// and all hits are collected. Patterns that overlap, such as "*.*" with "*.shp", can list
        /// the same file twice.
        /// </summary>
        private List<string> GetOutFiles(List<DataMap> dataMaps, string folder, string[] formatNames)
        {
            List<string> filePaths = new List<string>();

            foreach (DataMap dataMap in dataMaps)
            {
                string name = dataMap.Value;
                if (formatNames.Length != 0 || formatNames[0] != "*.*")
                {
                    // Matching is by base name: "roads.shp" becomes "roads", and under "*.*" that
                    // matches roads.shp, roads.dbf and any other file named roads.
                    name = Path.GetFileNameWithoutExtension(name);
                }
                foreach (string formatName in formatNames)
                {
                    if (formatName.Contains("*.gdb"))
                    {
                        // A "*.gdb" pattern enumerates directories, because a file geodatabase is
                        // a folder.
                        var gdbs = new DirectoryInfo(folder).EnumerateDirectories(formatName, SearchOption.AllDirectories).Where(s => s.Name.EndsWith(".gdb", StringComparison.CurrentCultureIgnoreCase) && Path.GetFileNameWithoutExtension(s.FullName).Equals(name, StringComparison.CurrentCultureIgnoreCase));
                        filePaths.AddRange(gdbs.Select(s => s.FullName).ToList());
                    }
                    else if (formatName.Contains("*.*"))
                    {
                        var gdbs = new DirectoryInfo(folder).EnumerateFiles("*.*", SearchOption.AllDirectories).Where(s => Path.GetFileNameWithoutExtension(s.FullName).Equals(name, StringComparison.CurrentCultureIgnoreCase));
                        filePaths.AddRange(gdbs.Select(s => s.FullName).ToList());
                    }
                    else
                    {
                        // The text after the last dot of the pattern is the required extension, so
                        // "*.shp" gives ".shp". The EndsWith check then narrows the pattern match
                        // to exactly that extension.
                        string extName = "." + formatName.Split('.').Last();
                        var files = new DirectoryInfo(folder).EnumerateFiles(formatName, SearchOption.AllDirectories).Where(s => s.Name.EndsWith(extName, StringComparison.CurrentCultureIgnoreCase) && Path.GetFileNameWithoutExtension(s.FullName).Equals(name, StringComparison.CurrentCultureIgnoreCase));
                        filePaths.AddRange(files.Select(s => s.FullName).ToList());
                    }
                }
            }

            return filePaths;
        }

        /// <summary>
        /// Same search for a single name instead of mapping entries; the obsolete overload uses it.
        /// </summary>
        private List<string> GetOutFiles(string folder, string name, string[] formatNames)
        {
            if (formatNames.Length != 0 || formatNames[0] != "*.*")
            {
                name = Path.GetFileNameWithoutExtension(name);
            }
            List<string> filePaths = new List<string>();

            foreach (string formatName in formatNames)
            {
                if (formatName.Contains("*.gdb"))
                {
                    var gdbs = new DirectoryInfo(folder).EnumerateDirectories(formatName, SearchOption.AllDirectories).Where(s => s.Name.EndsWith(".gdb", StringComparison.CurrentCultureIgnoreCase) && Path.GetFileNameWithoutExtension(s.FullName).Equals(name, StringComparison.CurrentCultureIgnoreCase));
                    filePaths.AddRange(gdbs.Select(s => s.FullName).ToList());
                }
                else if (formatName.Contains("*.*"))
                {
                    var gdbs = new DirectoryInfo(folder).EnumerateFiles("*.*", SearchOption.AllDirectories).Where(s => Path.GetFileNameWithoutExtension(s.FullName).Equals(name, StringComparison.CurrentCultureIgnoreCase));
                    filePaths.AddRange(gdbs.Select(s => s.FullName).ToList());
                }
                else
                {
                    string extName = "." + formatName.Split('.').Last();
                    var files = new DirectoryInfo(folder).EnumerateFiles(formatName, SearchOption.AllDirectories).Where(s => s.Name.EndsWith(extName, StringComparison.CurrentCultureIgnoreCase) && Path.GetFileNameWithoutExtension(s.FullName).Equals(name, StringComparison.CurrentCultureIgnoreCase));
                    filePaths.AddRange(files.Select(s => s.FullName).ToList());
                }
            }

            return filePaths;
        }

        #endregion
    }
}
