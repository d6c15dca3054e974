/*
 * Base for a set of evaluation rows. A subclass names the columns through EntryNames and builds
 * rows with CreateRecord; callers fill each row and append it with AddRecord, and Records exposes
 * the rows in insertion order.
 */
using System.Collections.Generic;

namespace DRAMELIO.NC.Evaluate
{
    public abstract class DataEvaluateResult 
    {
        /// <summary>
        /// 记录集合
        /// </summary>
        protected List<DataEvaluateRecord> mRecords;

        public abstract string[] EntryNames { get;}
        /// <summary>
        /// 创建数据评价记录
        /// </summary>
        /// <returns></returns>
        internal abstract DataEvaluateRecord CreateRecord(DataName name);

        /// <summary>
        /// 记录集合
        /// </summary>
        public IEnumerable<DataEvaluateRecord> Records
        {
            get { return mRecords; }
        }

        /// <summary>
        /// 添加新的记录
        /// </summary>
        /// <param name="record"></param>
        internal void AddRecord(DataEvaluateRecord record)
        {
            mRecords.Add(record);
        }
    }
}
