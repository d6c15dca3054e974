using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.SameName
{
    /// <summary>
    /// 算法类型
    /// </summary>
    public enum enumAlgorithmType
    {
        /// <summary>
        /// 精确匹配
        /// </summary>
        [Display(Name = "精确匹配")]
        AttributeGroup = 1,
        /// <summary>
        /// 模糊匹配
        /// </summary>
        [Display(Name = "模糊匹配")]
        AttributeContain = 2,
    }
}
