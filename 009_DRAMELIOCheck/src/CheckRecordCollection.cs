/*
 * Keeps check records in one private in-memory list, in the order they were added, without
 * duplicates as judged by the list's Contains. Single and batch adds, remove, clear, indexed reads
 * and enumeration all work on that same list. Enumerators come straight from the list, so changing
 * the collection while it is being enumerated ends in the list's exception.
 */
using System;
using System.Collections.Generic;

namespace DRAMELIO.Check {
    /// <summary>
    /// 检查记录集合，负责将检查记录引用在内存中进行管理
    /// </summary>
    public class CheckRecordCollection : ICheckRecordCollection, IEnumerable<ICheckRecord>, System.Collections.IEnumerable {
        /// <summary>
        /// 检查记录集
        /// </summary>
        private readonly IList<ICheckRecord> mRecordCollection = new List<ICheckRecord>();

        /// <summary>
        /// 检查记录的数量
        /// </summary>
        public int RecordCount {
            get { return mRecordCollection.Count; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CheckRecordCollection() {
        }

        /// <summary>
        /// 添加一个检查记录
        /// </summary>
        public void Add(ICheckRecord checkRecord) {
            // Contains is a linear scan, so each add costs O(n), and adding a record that is
            // already present leaves RecordCount unchanged.
            if (!mRecordCollection.Contains(checkRecord)) {
                mRecordCollection.Add(checkRecord);
            }
        }

        /// <summary>
        /// 添加一个检查记录集合
        /// </summary>
        public void Add(IEnumerable<ICheckRecord> checkRecords) {
            // Each item goes through the single-record Add, so duplicates within the batch or
            // already stored are skipped; a null sequence throws.
            foreach (ICheckRecord checkRecord in checkRecords)
                Add(checkRecord);
        }

        /// <summary>
        /// 删除一个检查记录
        /// </summary>
        public void Remove(ICheckRecord checkRecord) {
            // Removing a record that is not present does nothing.
            if (mRecordCollection.Contains(checkRecord))
                mRecordCollection.Remove(checkRecord);
        }

        /// <summary>
        /// 清除所有的检查记录
        /// </summary>
        public void Clear() {
            mRecordCollection.Clear();
            // Forces a full garbage collection on every Clear, which blocks the caller until it
            // finishes.
            GC.Collect();
        }

        /// <summary>
        /// 获取一个检查记录
        /// </summary>
        public ICheckRecord this[int index] {
            get {
                // Valid indices run from 0 to RecordCount - 1; with 3 records, index 3 throws and
                // the message shows 3 and 3.
                if (index < 0 || (index >= RecordCount))
                    throw new IndexOutOfRangeException(string.Format("获取记录索引超出范围,索引为{0},记录总数为{1}", index, RecordCount));
                return mRecordCollection[index];
            }
        }

        /// <summary>
        /// 获取检查记录的迭代器
        /// </summary>
        public IEnumerator<ICheckRecord> GetEnumerator() {
            return mRecordCollection.GetEnumerator();
        }

        /// <summary>
        /// 获取检查记录集合迭代器
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            // Non-generic enumeration reuses the generic list enumerator.
            return GetEnumerator();
        }
    }
}
