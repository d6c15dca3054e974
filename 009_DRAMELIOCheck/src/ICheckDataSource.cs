namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 检查数据源接口
    /// </summary>
    public interface ICheckDataSource
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        String Id { get; }

        /// <summary>
        /// 数据源类型
        /// </summary>
        enumCheckDataSourceType Type { get; }

        /// <summary>
        /// 数据格式
        /// </summary>
        String Format { get; }

        /// <summary>
        /// 数据名称
        /// </summary>
        String Name { get; }

        /// <summary>
        /// 数据全路径
        /// </summary>
        String FullPath { get; }
    }
}
