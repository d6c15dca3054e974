using System;

namespace DRAMELIO.Frame.Base.Entity
{
    /// <summary>
    /// 规则参数值（检查规则Parameter字段保存为其JSON数组）
    /// </summary>
    [Serializable]
    public class RuleValue
    {
        /// <summary>
        /// 参数名称（算子参数属性名）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 参数值
        /// </summary>
        public object Value { get; set; }
    }
}
