using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// 元数据项 。
    /// 通过名称和值定义元数据项。
    /// </summary>
    public class MetaDataItem
    {
        /// <summary>
        /// 元数据项名称。
        /// </summary>
        public MetaDataItemName Name { get; set; }

        /// <summary>
        /// 元数据项值。
        /// </summary>
        public MetaDataItemValue Value { get; set; }
    }
}
