using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// 元数据项定义类型
    /// </summary>
    public enum enumMetaDataItemDefineType
    {
        /// <summary>
        /// 固定值
        /// </summary>
        [Display(Name = "固定值")]
        FixedValue = 0,
        /// <summary>
        /// 数据属性
        /// </summary>
        [Display(Name = "数据属性")]
        DataProperty = 1,
        /// <summary>
        /// 正则表达式
        /// </summary>
        [Display(Name = "正则表达式")]
        Regex = 2,
        /// <summary>
        /// 正则表达式集合
        /// </summary>
        [Display(Name = "正则表达式集合")]
        RegexCollection = 3
    }
}
