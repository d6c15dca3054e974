namespace DRAMELIO.Check
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 检查记录集合接口
    /// </summary>
    public interface ICheckRecordCollection : IEnumerable<ICheckRecord>
    {
        /// <summary>
        /// 记录数量
        /// </summary>
        Int32 RecordCount { get; }

        /// <summary>
        /// 按序号获取记录
        /// </summary>
        ICheckRecord this[Int32 index] { get; }

        /// <summary>
        /// 添加一条记录
        /// </summary>
        void Add(ICheckRecord checkRecord);

        /// <summary>
        /// 添加多条记录
        /// </summary>
        void Add(IEnumerable<ICheckRecord> checkRecords);

        /// <summary>
        /// 删除一条记录
        /// </summary>
        void Remove(ICheckRecord checkRecord);

        /// <summary>
        /// 清除所有记录
        /// </summary>
        void Clear();
    }
}
