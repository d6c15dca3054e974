namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// 元数据项定义类 。
    /// 通过名称和值定义元数据项定义。
    /// 元数据项定义名称指将要获取的元数据名称，一般对应数据标准中的元数据名称，
    /// 元数据项定义值指获取数据文件中元数据项的方式 。
    /// </summary>
    public class MetaDataItemDef
    {
        /// <summary>
        /// 元数据项定义名称。
        /// </summary>
        public MetaDataItemName Name { get; set; }

        /// <summary>
        /// 元数据项定义值。
        /// </summary>
        public MetaDataItemValueDef ValueDef { get; set; }
    }
}
