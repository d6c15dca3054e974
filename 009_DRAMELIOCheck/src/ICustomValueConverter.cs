namespace DRAMELIO.Check
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// 自定义参数值与字符串之间的转换器接口
    /// </summary>
    /// <typeparam name="T">自定义参数值类型</typeparam>
    public interface ICustomValueConverter<T> where T : ICustomValue
    {
        /// <summary>
        /// 由字符串转换为参数值
        /// </summary>
        T ConvertFromString(String value, ITypeDescriptorContext context);

        /// <summary>
        /// 由参数值转换为字符串
        /// </summary>
        String ConvertToString(T value, ITypeDescriptorContext context);
    }
}
