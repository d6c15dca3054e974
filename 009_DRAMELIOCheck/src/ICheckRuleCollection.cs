namespace DRAMELIO.Check
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 检查规则集合接口
    /// </summary>
    public interface ICheckRuleCollection : IEnumerable<ICheckRule>
    {
        /// <summary>
        /// 规则数量
        /// </summary>
        Int32 Count { get; }
    }
}
