using System;
using System.Collections.Generic;

namespace DRAMELIO.NC.Evaluate
{
    /// <summary>
    /// 数据评价记录
    /// </summary>
    public abstract class DataEvaluateRecord
    {
        #region 评价常量
        // 字段名
        /// <summary>
        /// 任务区名称
        /// </summary>
        internal const string TaskRegionName = "县级行政区名称";//任务区名称
        /// <summary>
        /// 任务区编号
        /// </summary>
        internal const string TaskRegionCode = "县级行政区编号";//任务区编号
        /// <summary>
        /// 任务区面积
        /// </summary>
        internal const string TaskRegionArea = "监测区域面积S";//监测区域面积
        /// <summary>
        /// 变化要素总数
        /// </summary>
        internal const string DataChangedNum = "变化要素总数N0";//变化要素总数
        /// <summary>
        /// 变化面积
        /// </summary>
        internal const string DataChangedArea = "变化面积S0";//变化要素面积
        /// <summary>
        /// 错误面积
        /// </summary>
        internal const string FaultArea = "错误面积S1";//错误面积
        /// <summary>
        /// 遗漏面积
        /// </summary>
        internal const string MissingArea = "遗漏面积S2";//遗漏面积
        /// <summary>
        /// 错误个数
        /// </summary>
        internal const string FaultNum = "错误个数N1";//错误个数
        /// <summary>
        /// 遗漏个数
        /// </summary>
        internal const string MissingNum = "遗漏个数N2";//遗漏个数
        /// <summary>
        /// 查全率
        /// </summary>
        internal const string CQL = "查全率P1";//CQL
        /// <summary>
        /// 查准率
        /// </summary>
        internal const string CZL = "查准率P2";//CZL  
        #endregion 评价常量
        /// <summary>
        /// 字段名-》字段值
        /// </summary>
        protected Dictionary<string, string> mNameValDic;
        /// <summary>
        /// 数据名
        /// </summary>
        internal DataName Name { get; private set; }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="name"></param>
        protected DataEvaluateRecord(DataName name) 
        {
            // mNameValDic is not created here, so the subclass must initialise it with its allowed
            // keys.
            Name = name;
        }
        /// <summary>
        /// 属性值
        /// </summary>
        /// <param name="entryName"></param>
        /// <returns></returns>
        public string this[string entryName]
        {
            get
            {
                // 不包含该记录项时返回"-"
                if (!mNameValDic.ContainsKey(entryName))
                {
                    // Missing items show as "-" in the report instead of throwing.
                    return "-";
                }
                return mNameValDic[entryName];
            }
        }
        /// <summary>
        /// 设置记录项
        /// </summary>
        /// <param name="entryName"></param>
        /// <param name="value"></param>
        internal void SetEntryValue(string entryName, string value)
        {
            // 错误个数和遗漏个数不设置
            if (entryName.Equals(FaultNum) || entryName.Equals(MissingNum)) return;
            // Only keys already present are updated, so items a subclass did not predefine are
            // silently dropped.
            if (mNameValDic.ContainsKey(entryName))
            {
                mNameValDic[entryName] = value;
            }
        }
    }
}
