/*
 * Defines the per-region record types for the city-area and the structure/forest-grass evaluation
 * results. Both constructors fill the base class's name-to-value dictionary from the entry names
 * they receive, so a record has one key for each distinct column name.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geoprocessing;
using System.Collections.Generic;

namespace DRAMELIO.NC.Evaluate
{
    #region DataEvaluateRecord 数据质量检验结果记录
    /// <summary>
    /// 数据质量检验结果记录
    /// </summary>
    public class CITYEvaluateRecord : DataEvaluateRecord
    {
        /// <summary>
        /// 数据质量检验结果记录
        /// </summary>
        /// <param name="name">数据名称</param>
        /// <param name="entryNameArray">数据质量检验结果记录条目集</param>
        internal CITYEvaluateRecord(DataName name, string[] entryNameArray)
            : base(name)
        {
            mNameValDic = new Dictionary<string, string>();
            foreach (var entryName in entryNameArray)
            {
                // Every entry starts as "/" until a value is written. Repeated names in the array
                // overwrite the same key, so duplicates collapse into one entry.
                mNameValDic[entryName] = "/";
            }
        }
    }
    /// <summary>
    /// 数据质量检验结果记录
    /// </summary>
    public class LCPAEvaluateRecord : DataEvaluateRecord
    {
        /// <summary>
        /// 数据质量检验结果记录
        /// </summary>
        /// <param name="name">数据名称</param>
        /// <param name="entryNameArray">数据质量检验结果记录条目集</param>
        internal LCPAEvaluateRecord(DataName name, string[] entryNameArray)
            : base(name)
        {
            mNameValDic = new Dictionary<string, string>();
            foreach (var entryName in entryNameArray)
            {
                mNameValDic[entryName] = "/";
            }
        }
    }
    #endregion
}
