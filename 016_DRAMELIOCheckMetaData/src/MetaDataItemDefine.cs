namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// 元数据操作定义类 。
    /// 指定元数据的读写方式（固定值，数据属性，正则表达式）。
    /// </summary>
    public class MetaDataItemDefine<TKey>
    {
        /// <summary>
        /// 元数据操作类型
        /// </summary>
        public TKey Key { get; set; }

        /// <summary>
        /// 元数据定义信息，
        /// 对应不同的操作类型（固定值，数据属性，正则表达式）。
        /// </summary>
        public string DefineText { get; set; }
    }
}
