/*
 * Five log categories with Chinese display names; LogHelper's enum overloads write the member name
 * from ToString, such as Warn, not the display name.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Log
{
    /// <summary>
    /// 日志类别（写入日志的Logger列）
    /// </summary>
    public enum DebugCategory
    {
        [Display(Name = "调试")]
        Debug,

        [Display(Name = "消息")]
        Info,

        [Display(Name = "警告")]
        Warn,

        [Display(Name = "错误")]
        Error,

        [Display(Name = "异常")]
        Fatal
    }
}
