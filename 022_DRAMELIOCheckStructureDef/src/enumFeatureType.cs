using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.StructureDef
{
    /// <summary>
    /// 要素特征类型
    /// </summary>
    public enum enumFeatureType
    {
        /// <summary>
        /// 简单要素
        /// </summary>
        [Display(Name = "简单要素")]
        Simple = 1,
        /// <summary>
        /// 注记要素
        /// </summary>
        [Display(Name = "注记要素")]
        Annotation = 2,
        /// <summary>
        /// 未知
        /// </summary>
        [Display(Name = "其他")]
        UnKnown = 3
    }
}
