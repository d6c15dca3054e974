using DRAMELIO.Check;

namespace DRAMELIO.Frame.Check.Instance
{
    /// <summary>
    /// 检查参数
    /// </summary>
    public class CheckParameter : ICheckParameter
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public CheckParameter(string name, string value)
        {
            // Both the name and the value are kept as strings; any conversion is left to whatever
            // reads the parameter.
            Name = name;
            Value = value;
        }
        /// <summary>
        /// 参数名
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 参数值
        /// </summary>
        public string Value { get; }
    }
}
