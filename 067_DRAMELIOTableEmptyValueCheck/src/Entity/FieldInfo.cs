namespace DRAMELIO.Table.EmptyValueCheck.Entity
{
    /// <summary>
    /// 图层字段的实体。
    /// </summary>
    public class FieldInfo
    {
        /// <summary>
        /// 图层的名称。
        /// </summary>
        public string LayerName { get; set; }

        /// <summary>
        /// 字段的名称。
        /// </summary>
        public  string FieldName { get; set; }

        /// <summary>
        /// 字段的值类型。
        /// </summary>
        public  string ValueType { get; set; }

        /// <summary>
        /// 空值的规则。
        /// </summary>
        public  string EmptyRule { get; set; }
    }
}
