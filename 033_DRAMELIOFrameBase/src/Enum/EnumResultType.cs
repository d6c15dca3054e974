/*
 * Log entry kinds as single-bit flags: None (1) through Debug (64), then Timer (128), CheckObject
 * (256) and WhiteRoster (512), with six alias names that share earlier bits.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    /// <summary>
    ///     输出日志类型
    /// </summary>
    [System.Flags]
    public enum EnumResultType {
        /// <summary>
        /// None is the bit 1, so a filter mask with nothing selected is 0 rather than None.
        /// </summary>
        [Display(Name = "无", Description = "无", GroupName = "日志类型")]
        None = 1 << 0,

        [Display(Name = "消息", Description = "普通日志消息", GroupName = "日志类型")]
        Message = 1 << 1,

        [Display(Name = "警告", Description = "警告", GroupName = "日志类型")]
        Warming = 1 << 2,

        [Display(Name = "错误", Description = "错误", GroupName = "日志类型")]
        Error = 1 << 3,

        [Display(Name = "异常", Description = "异常", GroupName = "日志类型")]
        Fatal = 1 << 4,

        [Display(Name = "操作")]
        Operate = 1 << 5,
        [Display(Name = "调试", Description = "普通日志消息", GroupName = "日志类型")]
        Debug = 1 << 6,

        /// <summary>
        /// 以下为别名（检查器、结果列表的写法），与同义成员取值相同
        /// </summary>
        [Display(Name = "消息", Description = "普通日志消息", GroupName = "日志类型")]
        Info = Message,

        /// <summary>
        /// Warning equals Warming (4) and Fault equals Error (8), so either spelling parses to the
        /// same bit, and ToString may print either name.
        /// </summary>
        [Display(Name = "警告", Description = "警告", GroupName = "日志类型")]
        Warning = Warming,

        [Display(Name = "错误", Description = "错误", GroupName = "日志类型")]
        Fault = Error,

        [Display(Name = "异常", Description = "异常", GroupName = "日志类型")]
        Failure = Fatal,

        /// <summary>
        /// Success and Info both equal Message (2), so a success entry cannot be told apart from a
        /// plain message by value.
        /// </summary>
        [Display(Name = "消息", Description = "普通日志消息", GroupName = "日志类型")]
        Success = Message,

        /// <summary>
        /// Timer resumes the bit sequence after the aliases; its value comes from 1 &lt;&lt; 7, not
        /// from its place in the declaration order.
        /// </summary>
        [Display(Name = "计时", Description = "性能计时", GroupName = "日志类型")]
        Timer = 1 << 7,

        [Display(Name = "检查对象", Description = "检查对象记录", GroupName = "日志类型")]
        CheckObject = 1 << 8,

        [Display(Name = "白名单", Description = "白名单记录", GroupName = "日志类型")]
        WhiteRoster = 1 << 9,

        /// <summary>
        /// 错漏 is a third name for Error's bit 8, after Fault.
        /// </summary>
        [Display(Name = "错误", Description = "错误", GroupName = "日志类型")]
        错漏 = Error

} }
