namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 检查记录接口，一条记录对应一条检查意见
    /// </summary>
    public interface ICheckRecord
    {
        /// <summary>
        /// 检查数据源
        /// </summary>
        ICheckDataSource CheckDataSource { get; }

        /// <summary>
        /// 检查规则
        /// </summary>
        ICheckRule CheckRule { get; }

        /// <summary>
        /// 检查数据源ID
        /// </summary>
        String CheckDataId { get; }

        /// <summary>
        /// 检查规则ID
        /// </summary>
        String CheckRuleId { get; }

        /// <summary>
        /// 记录类型
        /// </summary>
        enumRecordType RecordType { get; }

        /// <summary>
        /// 错漏类型
        /// </summary>
        enumFaultType FaultType { get; }

        /// <summary>
        /// 错漏描述
        /// </summary>
        String FaultDescription { get; }

        /// <summary>
        /// 错漏数量
        /// </summary>
        Int32 FaultCount { get; }

        /// <summary>
        /// 错漏定位几何(经定位转换器转换后的值，通常为WKB字节数组)
        /// </summary>
        Object LocationGeometry { get; }
    }
}
