/*
 * Loads a comma-separated mapping of data file name, task region code and task region name into
 * three static dictionaries, one per column, all pointing at the same DataName object for a given
 * line. Any of the three values can then be resolved back to that object. Initialize must run
 * before any lookup, since the dictionaries start empty and each lookup throws when its key is
 * absent. Equality and hash code use all three values, which lets DataName serve as the key of the
 * per-data dictionaries in the record classes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DRAMELIO.NC.Evaluate
{
    /// <summary>
    /// 县级行政区的行政区编号，行政区名称，数据文件名称映射类
    /// </summary>
    public class DataName
    {
        /// <summary>
        /// 任务区数据
        /// </summary>
        private static Dictionary<string, DataName> FileName_DataName_Dic = new Dictionary<string, DataName>();
        private static Dictionary<string, DataName> TaskRegionName_DataName_Dic = new Dictionary<string, DataName>();
        private static Dictionary<string, DataName> TaskRegionCode_DataName_Dic = new Dictionary<string, DataName>();
        /// <summary>
        /// 读取名称编码映射文件
        /// </summary>
        /// <param name="mappingFileFullName"></param>
        static public void Initialize(string mappingFileFullName)
        {
            StreamReader sr = new StreamReader(mappingFileFullName, Encoding.Default);
            string line = sr.ReadLine();
            // Reading stops at end of file or at the first blank or whitespace-only line, so any
            // lines after a blank line are ignored.
            while (!string.IsNullOrWhiteSpace(line))
            {
                string[] strs = line.Split(",".ToArray());
                // Lines with other than three comma-separated fields are skipped silently. A line
                // " F , C , N " gives the trimmed values F, C and N. A repeated file name, code or
                // name replaces the earlier entry in that map only.
                if (strs.Length == 3)
                {
                    DataName dataName = new DataName() { FileName = strs[0].Trim(), TaskRegionCode= strs[1].Trim(), TaskRegionName = strs[2].Trim() };
                    FileName_DataName_Dic[dataName.FileName] = dataName;
                    TaskRegionCode_DataName_Dic[dataName.TaskRegionCode] = dataName;
                    TaskRegionName_DataName_Dic[dataName.TaskRegionName] = dataName;
                }
                line = sr.ReadLine();
            }
        }

        /// <summary>
        /// 根据文件名，编码，名称获取DataName
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        static public DataName ParseDataName(string value)
        {
            // File name is tried first, then task region name, then code, so a value present in
            // more than one map resolves by file name.
            if(FileName_DataName_Dic.ContainsKey(value))
            {
                return FileName_DataName_Dic[value];
            }
            else if(TaskRegionName_DataName_Dic.ContainsKey(value))
            {
                return TaskRegionName_DataName_Dic[value];
            }
            else if(TaskRegionCode_DataName_Dic.ContainsKey(value))
            {
                return TaskRegionCode_DataName_Dic[value];
            }
            else 
            {
                throw new Exception("数据名称编码映射表中不存在数据文件名为" + value + ",或任务区编号为" + value + ",或任务区名称为" + value + "的记录");
            }
        }
        /// <summary>
        /// 根据文件名获取DataName
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        static public DataName FileName2DataName(string fileName)
        {
            if (FileName_DataName_Dic.ContainsKey(fileName))
            {
                return FileName_DataName_Dic[fileName];
            }
            else
            {
                throw new Exception("数据名称编码映射表中不存在数据名为" + fileName + "的记录");
            }
        }
        /// <summary>
        /// 根据”任务区名称“查询DataName
        /// </summary>
        /// <param name="taskRegionName"></param>
        /// <returns></returns>
        static public DataName TaskRegionName2DataName(string taskRegionName)
        {
            if (TaskRegionName_DataName_Dic.ContainsKey(taskRegionName))
            {
                return TaskRegionName_DataName_Dic[taskRegionName];
            }
            else
            {
                throw new Exception("数据名称编码映射表中不存在任务区名称为" + taskRegionName + "的记录");
            }
        }
        /// <summary>
        /// 跟据任务区编码查询DataName
        /// </summary>
        /// <param name="taskRegionCode"></param>
        /// <returns></returns>
        static public DataName TaskRegionCode2DataName(string taskRegionCode)
        {
            if (TaskRegionCode_DataName_Dic.ContainsKey(taskRegionCode))
            {
                return TaskRegionCode_DataName_Dic[taskRegionCode];
            }
            else
            {
                throw new Exception("数据名称编码映射表中不存在任务区编码为" + taskRegionCode + "的记录");
            }
        }
        /// <summary>
        /// 数据名
        /// </summary>
        public string FileName { get; private set; }
        /// <summary>
        /// 任务区名称
        /// </summary>
        public string TaskRegionName { get; private set; }
        /// <summary>
        /// 任务区编码
        /// </summary>
        public string TaskRegionCode { get; private set; }
        public override string ToString()
        {
            return "任务区编码为:" + TaskRegionCode + ",任务区名称为:" + TaskRegionName + ",数据文件为:" + FileName ;
        }
        public override bool Equals(object obj)
        {
            if (null == obj || !(obj is DataName)) return false;
            DataName outerDataName = obj as DataName;
            if (!outerDataName.TaskRegionCode.Equals(TaskRegionCode)) return false;
            if (!outerDataName.TaskRegionName.Equals(TaskRegionName)) return false;
            if (!outerDataName.FileName.Equals(FileName)) return false;
            return true;
        }
        /// <summary>
        /// The hash comes from the ToString text, which contains all three values that Equals
        /// compares, so equal objects hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }
}
