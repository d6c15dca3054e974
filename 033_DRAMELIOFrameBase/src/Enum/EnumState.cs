/*
 * Run outcome states valued 1, 2, 4 and 8; no member is 0, so default(EnumState) is unnamed.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    /// <summary>
    ///     声明运行状态类型
    /// </summary>
    public enum EnumState {
        [Display(Name = "无", Description = "无", GroupName = "状态")]
        Running = 1,

        [Display(Name = "成功", Description = "成功", GroupName = "状态")]
        Success = 2,

        [Display(Name = "警告", Description = "警告", GroupName = "状态")]
        Warming = 4,

        [Display(Name = "失败", Description = "失败", GroupName = "状态")]
        Fail = 8
    }
}
