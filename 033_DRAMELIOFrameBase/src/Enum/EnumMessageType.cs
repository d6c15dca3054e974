/*
 * Message kinds as single-bit flags, from None (1) through RuleSate (64), so kinds combine into
 * masks; for example State | Progress is 6.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    /// <summary>
    ///     消息类型
    /// </summary>
    [System.Flags]
    public enum EnumMessageType {
        /// <summary>
        /// None occupies bit 1 instead of being 0, so a mask with no kinds selected is 0, not None.
        /// </summary>
        [Display(Name = "无", Description = "无", GroupName = "消息类型")]
        None = 1 << 0,

        [Display(Name = "状态消息", Description = "状态消息", GroupName = "消息类型")]
        State = 1 << 1,

        [Display(Name = "进度消息", Description = "进度消息", GroupName = "消息类型")]
        Progress = 1 << 2,

        [Display(Name = "日志消息", Description = "日志消息", GroupName = "消息类型")]
        Log = 1 << 3,

        [Display(Name = "普通消息", Description = "普通消息", GroupName = "消息类型")]
        Message = 1 << 4,

        [Display(Name = "性能消息", Description = "性能消息", GroupName = "消息类型")]
        Nature = 1 << 5,

        [Display(Name = "规则状态消息", Description = "规则状态消息", GroupName = "消息类型")]
        RuleSate = 1 << 6
    }
}
