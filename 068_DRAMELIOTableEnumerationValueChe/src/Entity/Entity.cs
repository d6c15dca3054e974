using System;

namespace DRAMELIO.Table.EnumerationValueCheck.Entity
{
    /// <summary>
    /// One enumeration rule: the allowed values and the text placed before and after a failure
    /// message. All members are plain strings with no parsing or validation here, so a null or
    /// empty value passes through unchanged.
    /// </summary>
    public class EnumerationInfo
    {
        /// <summary>
        /// 规则名
        /// </summary>
        public string RuleName { get; set; }

        /// <summary>
        /// 规则内容
        /// </summary>
        public string RuleContent { get; set; }

        /// <summary>
        /// 分割符
        /// </summary>
        public string Separator { get; set; }

        /// <summary>
        /// 过滤
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// 提示前信息
        /// </summary>
        public string BeforeMsg { get; set; }

        /// <summary>
        /// 提示后信息
        /// </summary>
        public string AfterMsg { get; set; }
    }

    /// <summary>
    /// Links a layer's field to an enumeration rule. EnumerationRule is a string rather than a
    /// reference, so a rule name that matches no EnumerationInfo is not detected here.
    /// </summary>
    public class FieldInfo
    {
        /// <summary>
        /// 图层名
        /// </summary>
        public string LayerName { get; set; }

        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 字段类型
        /// </summary>
        public string ValueType { get; set; }

        /// <summary>
        /// 枚举规则
        /// </summary>
        public string EnumerationRule { get; set; }
    }
}
