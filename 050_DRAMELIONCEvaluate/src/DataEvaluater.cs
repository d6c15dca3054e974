/*
 * Drives the two evaluations. The static setters store shared settings in other classes: the
 * temporary directory, the log action, the projection file, the task region data and the name-code
 * mapping. The mapping must be loaded before either evaluation, since every data file is resolved
 * through it, and the temporary directory and projection must be set before EvaluateLCPA, which
 * creates temporary geodatabases and measures projected area. Each evaluation finds geodatabases
 * under the given folders, fills the static record stores, then joins each result record with its
 * fault record and task region area to compute recall and precision rows.
 */
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DRAMELIO.NC.Evaluate
{
    /// <summary>
    /// 数据评价
    /// </summary>
    public class DataEvaluater
    {
        #region 初始化参数设置
        /// <summary>
        /// 设置临时文件目录
        /// </summary>
        /// <param name="tempDirectory"></param>
        static public void SetTempDirectory(string tempDirectory)
        {
            // Only an existing directory is accepted, and the path is passed on unchanged. The
            // temporary geodatabases of EvaluateLCPA are created inside it.
            if (!Directory.Exists(tempDirectory))
            {
                throw new Exception("临时工作目录" + tempDirectory + "不存在");
            }
            //读取数据面积时需要临时GDB目录
            DataAreaRecord.TempDirectory = tempDirectory;
            Logger.Log("临时工作目录设置成果");
        }
        /// <summary>
        /// 设置日志方法
        /// </summary>
        /// <param name="logger"></param>
        static public void SetLogger(Action<String> logger)
        {
            // 记录方法
            Logger.LogAction = logger;
        }
        #endregion 初始化参数设置
        #region 数据初始化设置
        /// <summary>
        /// 设置投影空间参考
        /// </summary>
        /// <param name="projSRSFile"></param>
        static public void SetProjectSRSFile(string projSRSFile)
        {
            // The FeatureClassReader setter parses the file immediately, so an unreadable
            // projection file fails here rather than during evaluation.
            if (!File.Exists(projSRSFile))
            {
                throw new Exception("投影空间参考文件:" + projSRSFile + ",不存在");
            }
            DRAMELIO.NC.Evaluate.FeatureClassReader._PCS_FILE = projSRSFile;
            Logger.Log("空间参考信息设置成功");
        }
        /// <summary>
        /// 设置任务区文件
        /// </summary>
        /// <param name="taskRegionDataFile"></param>
        /// <param name="taskRegionFeatureClassName"></param>
        static public void SetTaskRegionDataInfo(string taskRegionDataFile, string taskRegionFeatureClassName)
        {
            TaskRegionArea.Initialize(taskRegionDataFile, taskRegionFeatureClassName);
            Logger.Log("任务区文件设置完成");
        }

        /// <summary>
        /// 设置名称编码映射文件
        /// </summary>
        /// <param name="mappingFile"></param>
        static public void SetDataNameCodeMappingFile(string mappingFile)
        {
            if (!File.Exists(mappingFile))
            {
                throw new Exception("数据名称编码映射文件:" + mappingFile + ",不存在");
            }
            // Loading adds to the existing maps without clearing them, so calling this twice
            // merges both files, and the later line wins for a repeated key.
            DataName.Initialize(mappingFile);
            Logger.Log("名称编码映射文件设置成功");
        }
        #endregion 数据初始化设置
        #region 数据评价
        /// <summary>
        /// 地理国情普查外业核查平台数据评价
        /// </summary>
        /// <param name="dataFolder"></param>
        /// <param name="faultAreaDataFolder"></param>
        /// <param name="xfDataFolder"></param>
        /// <returns></returns>
        static public LCPAEvaluateResult EvaluateLCPA(string dataFolder, string faultAreaDataFolder, string xfDataFolder = "")
        {
            Logger.Log("评价开始...");
            //===============搜索数据文件================
            var faultAreaDataFiles = SearchGeoDatabase(faultAreaDataFolder);
            var dataFiles = SearchGeoDatabase(dataFolder);
            var xfDataFiles = SearchGeoDatabase(xfDataFolder);
            //===============读取数据面积================
            Logger.Log("开始读取成果数据面积");
            // Only result files with an area record reach the loop below, so a result file with no
            // issued match or with a read error gets no row.
            DataAreaRecord.Read(dataFiles, xfDataFiles, enumEvaluateTarget.LCPA);
            Logger.Log("成果数据面积读取完成");
            //===============读取错漏面积================
            Logger.Log("开始读取错漏面积");
            DRAMELIO.NC.Evaluate.FaultAreaRecord.Read(faultAreaDataFiles);
            Logger.Log("错漏面积数据读取完成");
            //===============统计评价记录================
            Logger.Log("开始生成统计记录");
            LCPAEvaluateResult result = new LCPAEvaluateResult();
            // A missing fault record or task region area throws inside the try. That data set is
            // then logged with its stack trace and left out of the result.
            foreach (var item in DataAreaRecord.DataAreaRecords)
            {
                try
                {
                    var faultAreaRecord = FaultAreaRecord.GetFaultAreaRecord(item.Name);
                    var taskRegionArea = TaskRegionArea.GetTaskRegionArea(item.Name);
                    DataEvaluateRecord record = result.CreateRecord(item.Name);
                    record.SetEntryValue(DataEvaluateRecord.TaskRegionCode, item.Name.TaskRegionCode);
                    record.SetEntryValue(DataEvaluateRecord.TaskRegionName, item.Name.TaskRegionName);
                    record.SetEntryValue(DataEvaluateRecord.TaskRegionArea, taskRegionArea.ToString());
                    record.SetEntryValue("实际采集的变化图斑面积S0", item.Area.ToString());
                    record.SetEntryValue(DataEvaluateRecord.FaultArea, faultAreaRecord.FaultArea.ToString());
                    record.SetEntryValue(DataEvaluateRecord.MissingArea, faultAreaRecord.MissingArea.ToString());
                    // With area 100, fault area 10 and missing area 20, recall is
                    // (100-10)/(100-10+20) = 0.818… and precision is (100-10)/100 = 0.9. A zero
                    // area gives NaN or infinity rather than an exception, because these are
                    // doubles.
                    double CQL = (item.Area - faultAreaRecord.FaultArea) / (item.Area - faultAreaRecord.FaultArea + faultAreaRecord.MissingArea);
                    double CZL = (item.Area - faultAreaRecord.FaultArea) / item.Area;
                    record.SetEntryValue("变化图斑查全率P1", CQL.ToString());
                    record.SetEntryValue("变化图斑查准率P2", CZL.ToString());
                    result.AddRecord(record);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex.Message + ", " + ex.StackTrace);
                }
            }
            Logger.Log("评价完成");
            return result;
        }
        /// <summary>
        /// 地理国情巡查核实数据质量评价
        /// </summary>
        /// <param name="dataFolder"></param>
        /// <param name="faultNumDataFolder"></param>
        /// <returns></returns>
        static public CITYEvaluateResult EvaluateCity(string dataFolder, string faultNumDataFolder)
        {
            // Follows the same flow as EvaluateLCPA but counts features instead of measuring area,
            // so no temporary directory or projection is used. FaultNumRecord.Read clears its
            // store first, while DataNumRecord.Read keeps entries from earlier calls.
            Logger.Log("评价开始...");
            //===============搜索数据文件================
            var faultNumDataFiles = SearchGeoDatabase(faultNumDataFolder);
            var dataFiles = SearchGeoDatabase(dataFolder);
            //===============读取变化要素总数================
            Logger.Log("开始读取成果变化要素总数");
            DataNumRecord.Read(dataFiles);
            Logger.Log("成果变化要素总数读取完成");
            //===============读取错漏数量================
            Logger.Log("开始读取错漏总数");
            FaultNumRecord.Read(faultNumDataFiles);
            Logger.Log("错漏总数读取完成");
            //===============统计评价记录================
            Logger.Log("开始生成统计记录");
            CITYEvaluateResult result = new CITYEvaluateResult();
            foreach (var item in DataNumRecord.DataNumRecords)
            {
                try
                {
                    var faultNumRecord = FaultNumRecord.GetFaultNumRecord(item.Name);
                    var taskRegionArea = TaskRegionArea.GetTaskRegionArea(item.Name);
                    DataEvaluateRecord record = result.CreateRecord(item.Name);
                    record.SetEntryValue(DataEvaluateRecord.TaskRegionCode, item.Name.TaskRegionCode);
                    record.SetEntryValue(DataEvaluateRecord.TaskRegionName, item.Name.TaskRegionName);
                    record.SetEntryValue(DataEvaluateRecord.TaskRegionArea, taskRegionArea.ToString());
                    record.SetEntryValue(DataEvaluateRecord.DataChangedNum, item.Num.ToString());
                    record.SetEntryValue(DataEvaluateRecord.FaultNum, faultNumRecord.FaultNum.ToString());
                    record.SetEntryValue(DataEvaluateRecord.MissingNum, faultNumRecord.MissingNum.ToString());
                    // FaultNum is a double, so the integer Num is promoted and the division is not
                    // truncated. For example, Num 50, FaultNum 5 and MissingNum 10 give recall
                    // 45/55 = 0.818… and precision 45/50 = 0.9.
                    double CQL = (item.Num - faultNumRecord.FaultNum) / (item.Num - faultNumRecord.FaultNum + faultNumRecord.MissingNum);
                    double CZL = (item.Num - faultNumRecord.FaultNum) / item.Num;
                    record.SetEntryValue(DataEvaluateRecord.CQL, CQL.ToString());
                    record.SetEntryValue(DataEvaluateRecord.CZL, CZL.ToString());
                    result.AddRecord(record);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex.Message + ", " + ex.StackTrace);
                }
            }
            Logger.Log("评价完成");
            return result;
        }
        #endregion 数据评价
        #region 私有方法
        /// <summary>
        /// 搜索地理数据库文件
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        static private List<string> SearchGeoDatabase(string folder)
        {
            // Returns the path itself when it already is geodata. Otherwise it walks the directory
            // tree: any subdirectory whose upper-cased name contains .GDB is taken as a file
            // geodatabase and not entered, and every .mdb file in each visited directory is added.
            // A blank or missing path throws.
            List<string> dataFiles = new List<string>();
            //输入参数文件
            if (folder.IsExistsGeoData()) { dataFiles.Add(folder); return dataFiles; }
            //输入目录处理
            if (string.IsNullOrWhiteSpace(folder)) { throw new Exception("目录路径为空"); }
            if (!Directory.Exists(folder))
            {
                throw new Exception("目录不存在");
            }
            DirectoryInfo info = new DirectoryInfo(folder);
            var subDirectoryInfos = info.GetDirectories();
            var mdbFileInfos = info.GetFiles("*.mdb");
            foreach (var subDirectoryInfo in subDirectoryInfos)
            {
                // The name test uses Contains, so a folder named x.gdb.old also counts as a
                // geodatabase.
                if (subDirectoryInfo.Name.ToUpper().Contains(".GDB")) { dataFiles.Add(subDirectoryInfo.FullName); }
                else { dataFiles.AddRange(SearchGeoDatabase(subDirectoryInfo.FullName)); }
            }
            foreach (var mdbFileInfo in mdbFileInfos)
            {
                dataFiles.Add(mdbFileInfo.FullName);
            }
            // Geodatabase folders and results from nested folders come first in the list, followed
            // by this level's .mdb files.
            return dataFiles;
        }

        #endregion 私有方法
    }
}
