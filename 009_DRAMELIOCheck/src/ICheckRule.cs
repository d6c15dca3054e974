namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 检查规则接口
    /// </summary>
    public interface ICheckRule
    {
        /// <summary>
        /// 规则ID
        /// </summary>
        String Id { get; }

        /// <summary>
        /// 规则名称
        /// </summary>
        String Name { get; }

        /// <summary>
        /// 算子ID
        /// </summary>
        String OperatorId { get; }

        /// <summary>
        /// 默认错漏类型
        /// </summary>
        enumFaultType FaultType { get; }

        /// <summary>
        /// 检查参数集
        /// </summary>
        ICheckParameterCollection ParameterCollection { get; }
    }
}
