namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 检查参数接口，参数名与参数值均为字符串
    /// </summary>
    public interface ICheckParameter
    {
        /// <summary>
        /// 参数名
        /// </summary>
        String Name { get; }

        /// <summary>
        /// 参数值
        /// </summary>
        String Value { get; }
    }
}
