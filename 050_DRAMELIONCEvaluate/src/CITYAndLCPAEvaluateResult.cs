/*
 * Supplies the two concrete result types for the city-area and the structure/forest-grass
 * evaluations. Each lists its report column names through EntryNames and passes them to its own
 * record type in CreateRecord, so every record a result creates carries exactly those columns.
 * Each constructor starts with an empty record list.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geoprocessing;
using System.Collections.Generic;
namespace DRAMELIO.NC.Evaluate
{
    #region CITYEvaluateResult 城市地区要素数据质量检验结果
    /// <summary>
    /// 城市地区要素数据质量检验结果
    /// </summary>
    public class CITYEvaluateResult : DataEvaluateResult
    {
        /// <summary>
        /// 城市地区要素数据质量检验结果
        /// </summary>
        public override string[] EntryNames
        {
            get
            {
                // A new array is built on every read, so a caller that changes the returned array
                // does not affect later records. The 11 city columns include the change-feature
                // count N0, which the structure/forest-grass list lacks.
                return new string[]      {
                    "县级行政区名称",
                    "县级行政区编号",
                    "监测区域面积S",
                    "变化要素总数N0",
                    "变化面积S0",
                    "错误面积S1",
                    "遗漏面积S2",
                    "错漏个数N1",
                    "错漏个数N2",
                    "查全率P1",
                    "查准率P2"
                };
            }
        }

        /// <summary>
        /// 城市地区要素数据质量检验结果
        /// </summary>
        public CITYEvaluateResult() : base()
        {
            mRecords = new List<DataEvaluateRecord>();
        }
        /// <summary>
        /// 创建城市地区要素数据质量检验结果记录
        /// </summary>
        /// <param name="name">数据名</param>
        /// <returns></returns>
        internal override DataEvaluateRecord CreateRecord(DataName name)
        {
            // Passing EntryNames here ties the record's keys to this result's column list: the 11
            // names become 11 keys, each starting as "/".
            return new CITYEvaluateRecord(name, EntryNames);
        }
    }
    #endregion

    #region 构(建)筑物及林草等要素数据质量检验结果
    /// <summary>
    /// 构(建)筑物及林草等要素数据质量检验结果
    /// </summary>
    public class LCPAEvaluateResult : DataEvaluateResult
    {
        /// <summary>
        /// 构(建)筑物及林草等要素数据质量检验结果
        /// </summary>
        public override string[] EntryNames
        {
            get
            {
                // The 10 columns here use the collected change-patch area S0 in place of the
                // change-feature count and change area.
                return new string[]      {
                    "县级行政区名称",
                    "县级行政区编号",
                    "监测区域面积S",
                    "实际采集的变化图斑面积S0",
                    "错误面积S1",
                    "遗漏面积S2",
                    "错漏个数N1",
                    "错漏个数N2",
                    "变化图斑查全率P1",
                    "变化图斑查准率P2"
                };
            }
        } 
        
        /// <summary>
        /// 构(建)筑物及林草等要素数据质量检验结果
        /// </summary>
        public LCPAEvaluateResult() : base()
        {
            mRecords = new List<DataEvaluateRecord>();
        }
        /// <summary>
        /// 创建构(建)筑物及林草等要素数据质量检验结果记录
        /// </summary>
        /// <param name="name">数据名</param>
        /// <returns></returns>
        internal override DataEvaluateRecord CreateRecord(DataName name)
        {
            return new LCPAEvaluateRecord(name, EntryNames);
        }
    }
    #endregion
}
