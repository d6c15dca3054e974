using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.GP.Enum
{
    /// <summary>
    /// 连接要素属性枚举
    /// </summary>
    public enum EnumConnectAttribute
    {
        /// <summary>
        /// 所有属性
        /// </summary>
        [Display(Name ="ALL", Description ="所有属性")]
        ALL = 1,

        /// <summary>
        /// 除FID属性
        /// </summary>
        [Display(Name = "NO_FID", Description = "除FID属性")]
        NO_FID = 2,

        /// <summary>
        /// 只输出FID
        /// </summary>
        [Display(Name = "ONLY_FID", Description = "只输出FID")]
        ONLY_FID = 4
    }
}
