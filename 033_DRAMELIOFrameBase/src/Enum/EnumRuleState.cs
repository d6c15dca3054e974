/*
 * Rule check states with Chinese labels: Disable is -1, and the members after it count up
 * implicitly.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    public enum EnumRuleState {
        [Display(Name = "禁用")]
        Disable = -1,

        /// <summary>
        /// Unchecked follows -1 and so is 0, the default value; Ready through Finish are 1 to 4.
        /// </summary>
        [Display(Name = "未检查")]
        Unchecked,

        [Display(Name = "准备中")]
        Ready,

        [Display(Name = "预检通过")]
        PreCheckSuccess,

        [Display(Name = "检查中")]
        Running,

        [Display(Name = "检查完成")]
        Finish,

        /// <summary>
        /// PreCheckFailed restarts the count at 41, which gives CheckFailed 42, Error 43 and
        /// Warning 44.
        /// </summary>
        [Display(Name = "预检未通过")]
        PreCheckFailed = 41,

        [Display(Name = "检查异常")]
        CheckFailed,

        [Display(Name = "检查有错误")]
        Error,

        [Display(Name = "检查有警告")]
        Warning,

        /// <summary>
        /// 以下为别名（检查器推送的写法），与同义成员取值相同
        /// </summary>
        [Display(Name = "未检查")]
        None = Unchecked,

        /// <summary>
        /// Checking equals Running (3), and Failed and EngineError both equal CheckFailed (42), so
        /// a switch can list only one name per value.
        /// </summary>
        [Display(Name = "检查中")]
        Checking = Running,

        [Display(Name = "检查完成")]
        Finished = Finish,

        [Display(Name = "检查异常")]
        Failed = CheckFailed,

        [Display(Name = "检查异常")]
        EngineError = CheckFailed,
    }
}
