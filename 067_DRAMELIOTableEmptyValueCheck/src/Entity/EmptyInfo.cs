namespace DRAMELIO.Table.EmptyValueCheck.Entity
{
    /// <summary>
    /// 空值的规则实体。
    /// </summary>
    public class EmptyInfo
    {
        /// <summary>
        /// 空值规则的名称。
        /// </summary>
        public string RuleName { get; set; }

        /// <summary>
        /// 空值规则的内容。
        /// </summary>
        public  string RuleContent { get; set; }

        /// <summary>
        /// 过滤条件。
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// 检查空值规则的前缀。
        /// </summary>
        public string BeforeMsg { get; set; }

        /// <summary>
        /// 检查空值规则的后缀。
        /// </summary>
        public string AfterMsg { get; set; }

        /// <summary>
        /// 特殊值。
        /// </summary>
        public string SpecialValue { get; set; }
    }
}
