/*
 * Ways of tallying faults as single-bit flags, Count (1) and Area (2), which combine as 3.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    /// <summary>
    ///     错漏统计类型
    /// </summary>
    [System.Flags]
    public enum EnumFaultStatisticsType {
        [Display(Name = "按个数", Description = "按图斑个数统计", GroupName = "错漏统计类型")]
        Count = 1 << 0,

        [Display(Name = "按面积", Description = "按图斑面积（或长度）统计", GroupName = "错漏统计类型")]
        Area = 1 << 1,

        #region 别名（错漏统计界面的写法）

        /// <summary>
        /// The four Chinese-named members reuse those two values: 按个数 and 按要素个数 equal Count, and
        /// 按面积 and 按成果面积 equal Area. Parsing any of these names gives 1 or 2, and a switch can have
        /// only one case per value.
        /// </summary>
        [Display(Name = "按个数", Description = "按图斑个数统计", GroupName = "错漏统计类型")]
        按个数 = Count,

        [Display(Name = "按面积", Description = "按图斑面积（或长度）统计", GroupName = "错漏统计类型")]
        按面积 = Area,

        [Display(Name = "按个数", Description = "按图斑个数统计", GroupName = "错漏统计类型")]
        按要素个数 = Count,

        [Display(Name = "按面积", Description = "按图斑面积（或长度）统计", GroupName = "错漏统计类型")]
        按成果面积 = Area

        #endregion
    }
}
