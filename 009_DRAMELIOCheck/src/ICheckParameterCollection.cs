namespace DRAMELIO.Check
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 检查参数集合接口
    /// </summary>
    public interface ICheckParameterCollection : IEnumerable<ICheckParameter>
    {
        /// <summary>
        /// 参数数量
        /// </summary>
        Int32 Count { get; }

        /// <summary>
        /// 按参数名获取参数
        /// </summary>
        ICheckParameter this[String name] { get; }

        /// <summary>
        /// 是否包含指定名称的参数
        /// </summary>
        Boolean Contains(String name);
    }
}
