using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Precision
{
    /// <summary>
    /// 精度评价类型
    /// </summary>
    public enum EnumPrecisionType
    {
        /// <summary>
        /// 平面精度评价
        /// </summary>
        [Display(Name = "平面精度评价", Description = "", GroupName = "精度评价类型")]
        Plane,

        /// <summary>
        /// 高程精度评价
        /// </summary>
        [Display(Name = "高程精度评价", Description = "", GroupName = "精度评价类型")]
        Elevation
    }
}
