using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Check.Tool.FileSystem
{
    /// <summary>
    /// 预定义表达式类型
    /// </summary>
    public class PreDefinedString
    {
        /// <summary>
        /// 预定义表达式名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 预定义表达式所使用的正则表达式
        /// </summary>
        public string Regex { get; set; }

        /// <summary>
        /// 具有匹配的正则表达式的字符串值
        /// </summary>
        public List<string> Values { get; set; }

        /// <summary>
        /// 创建预定义表达式对象
        /// </summary>
        public PreDefinedString()
        {
            // Empty defaults keep Name comparisons and regex building from meeting null.
            Name = string.Empty;
            Regex = string.Empty;
            Values = new List<string>();
        }
    }
}
