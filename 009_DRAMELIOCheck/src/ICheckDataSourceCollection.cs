namespace DRAMELIO.Check
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 检查数据源集合接口
    /// </summary>
    public interface ICheckDataSourceCollection : IEnumerable<ICheckDataSource>
    {
        /// <summary>
        /// 数据源数量
        /// </summary>
        Int32 Count { get; }

        /// <summary>
        /// 按序号获取数据源
        /// </summary>
        ICheckDataSource this[Int32 index] { get; }

        /// <summary>
        /// 按标识获取数据源
        /// </summary>
        ICheckDataSource this[String id] { get; }

        /// <summary>
        /// 是否包含指定标识的数据源
        /// </summary>
        Boolean Contains(String id);
    }
}
