/*
 * Resolves a data name to files or folders under a root folder, optionally translating the name
 * first through a JSON list of Name/Value pairs. GetOutterMappingFiles checks its inputs and picks
 * the search key, which is either the mapped Value or the original name. It then hands that key to
 * GetOutFiles, which searches recursively for each pattern and keeps only entries whose name
 * without extension equals the key. GetOutterMappingName reads the same JSON shape but matches by
 * substring and returns every mapped Value. Both public methods wrap any failure in a new
 * exception that carries the inner message and stack trace.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DRAMELIO.Check.TestLib
{
    /// <summary>
    /// 外源数据解析工具
    /// </summary>
    public class OutterDataParseTool : IOutterDataParseTool
    {
        /// <summary>
        /// 更新当前检查数据源
        /// </summary>
        /// <param name="currentCheckDataSource">当前数据源</param>
        public void UpdateCurrentCheckDataSource(ICheckDataSource currentCheckDataSource)
        {
            // No state is kept: searches are given their root folder.
        }

        /// <summary>
        /// 读取外源数据
        /// </summary>
        /// <param name="rootFolder">数据根文件夹</param>
        /// <param name="dataNameMappingFile">外源数据名称映射配置文件</param>
        /// <param name="checkDataName">外源数据名称</param>
        /// <param name="formats">格式</param>
        /// <returns>外源数据集合</returns>
        public List<string> GetOutterMappingFiles(string rootFolder, string dataNameMappingFile, string checkDataName, string formats)
        {
            try
            {
                if (!Directory.Exists(rootFolder))
                {
                    throw new Exception("搜索文件夹不存在:" + rootFolder);
                }
                // An empty pattern string means every file; several patterns are separated by '|',
                // so "*.shp|*.gdb" gives two searches.
                if (string.IsNullOrEmpty(formats)) formats = "*.*";
                string[] formatNames = formats.Split('|');
                // Without a usable mapping file the name is searched as given, so an empty name is
                // rejected only when a mapping file exists.
                if (string.IsNullOrEmpty(dataNameMappingFile) || !File.Exists(dataNameMappingFile))
                {
                    return GetOutFiles(rootFolder, checkDataName, formatNames);
                }
                if (string.IsNullOrEmpty(checkDataName))
                {
                    throw new Exception("搜索源名称为空！");
                }
                string strJson = File.ReadAllText(dataNameMappingFile);
                List<DataMap> lMaps = JsonConvert.DeserializeObject<List<DataMap>>(strJson);
                // The lookup ignores case under the current culture; when several entries share
                // the name, only the first entry's Value is searched.
                List<DataMap> lDataMaps = lMaps.FindAll(s => s.Name.Equals(checkDataName, StringComparison.CurrentCultureIgnoreCase));
                if (lDataMaps.Count < 1)
                {
                    return GetOutFiles(rootFolder, checkDataName, formatNames);
                }
                return GetOutFiles(rootFolder, lDataMaps.First().Value, formatNames);
            }
            catch (Exception ee)
            {
                // This also catches the two validation exceptions above, so callers see those
                // messages with the same prefix.
                throw new Exception("读取映射文件异常:" + ee.Message + "," + ee.StackTrace);
            }
        }

        private List<string> GetOutFiles(string folder, string key, string[] formatNames)
        {
            List<string> lResult = new List<string>();
            foreach (var item in formatNames)
            {
                // Any pattern containing "*.gdb" is searched as directories rather than files.
                if (item.Contains("*.gdb"))
                {
                    List<DirectoryInfo> lFiles = new DirectoryInfo(folder).GetDirectories("*.gdb", SearchOption.AllDirectories).ToList();
                    // This comparison with the key is case-sensitive, unlike the mapping lookup; a
                    // path matched by two patterns is added twice.
                    List<DirectoryInfo> lcFiles = lFiles.FindAll(s => Path.GetFileNameWithoutExtension(s.FullName).Equals(key));
                    lResult.AddRange(lcFiles.Select(s => s.FullName).ToList());
                }
                else
                {
                    List<FileInfo> lFiles = new DirectoryInfo(folder).GetFiles(item, SearchOption.AllDirectories).ToList();
                    List<FileInfo> lcFiles = lFiles.FindAll(s => Path.GetFileNameWithoutExtension(s.FullName).Equals(key));
                    lResult.AddRange(lcFiles.Select(s => s.FullName).ToList());
                }
            }
            return lResult;
        }



        /// <summary>
        /// 读取映射名称
        /// </summary>
        /// <param name="nameMappingFile">映射配置文件</param>
        public List<string> GetOutterMappingName(string nameMappingFile, string name)
        {
            List<string> lResult = new List<string>();
            try
            {
                // A missing mapping file returns the name itself as the only result, even when
                // that name is null or empty.
                if (!File.Exists(nameMappingFile))
                {
                    lResult.Add(name);
                    return lResult;
                }
                if (string.IsNullOrEmpty(name))
                {
                    throw new Exception("搜索源名称为空！");
                }
                string strJson = File.ReadAllText(nameMappingFile, Encoding.Default);
                List<DataMap> lMaps = JsonConvert.DeserializeObject<List<DataMap>>(strJson);
                // An entry matches when its Name occurs anywhere inside the given name, so "roads"
                // matches "city_roads_2"; all matching Values are returned, possibly none.
                List<DataMap> lDataMaps = lMaps.FindAll(s => name.Contains(s.Name));
                return new List<string>(lDataMaps.Select(s => s.Value).ToList());
            }
            catch (Exception ee)
            {
                throw new Exception("读取映射文件异常:" + ee.Message + "," + ee.StackTrace);
            }
        }
    }

    /// <summary>
    /// One entry of the JSON mapping array, pairing a Name with the Value that is used in its
    /// place.
    /// </summary>
    public class DataMap
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
