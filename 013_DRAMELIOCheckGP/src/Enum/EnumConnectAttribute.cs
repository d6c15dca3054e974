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
        ONLY_FID = 4,

        /// <summary>
        /// 只输出FID（同ONLY_FID，调用处的写法）
        /// </summary>
        [Display(Name = "ONLY_FID", Description = "只输出FID")]
        FID = 8,

        /// <summary>
        /// 只输出FID（同ONLY_FID，调用处的写法）
        /// </summary>
        [Display(Name = "ONLY_FID", Description = "只输出FID")]
        KeepFid = 16,

        /// <summary>
        /// 所有属性（同ALL，调用处的写法）
        /// </summary>
        [Display(Name = "ALL", Description = "所有属性")]
        ConnectAll = 32,

        /// <summary>
        /// 所有属性（调用处借用空间连接的写法，按ALL处理）
        /// </summary>
        [Display(Name = "ALL", Description = "所有属性")]
        JOIN_ONE_TO_ONE = 64
    }
}
