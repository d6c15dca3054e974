/*
 * Task lifecycle states numbered from 0 (UnStart, the default) to 8 (Fail), with seven alias names
 * that reuse those numbers.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    public enum EnumTaskState {
        [Display(Name = "未开始")]
        UnStart = 0,

        [Display(Name = "启动预检")]
        StartPreCheck = 1,

        [Display(Name = "预检中")]
        PreChecking = 2,

        [Display(Name = "结束预检")]
        EndPreCheck = 3,

        [Display(Name = "启动检查")]
        StartCheck = 4,

        [Display(Name = "检查中")]
        Checking = 5,

        [Display(Name = "停止检查")]
        StopCheck = 6,

        [Display(Name = "结束检查")]
        EndCheck = 7,

        [Display(Name = "异常结束")]
        Fail = 8,

        /// <summary>
        /// 以下为别名（检查器与任务界面的写法），与同义成员取值相同
        /// </summary>
        [Display(Name = "启动预检")]
        PreWaitCheck = StartPreCheck,

        /// <summary>
        /// WaitCheck is StartCheck (4), and PreWaitCheck above is StartPreCheck (1).
        /// </summary>
        [Display(Name = "启动检查")]
        WaitCheck = StartCheck,

        [Display(Name = "停止检查")]
        Stop = StopCheck,

        /// <summary>
        /// Finished and CompleteCheck both equal EndCheck (7), and Error and FailCheck both equal
        /// Fail (8), so a switch can have only one case per value.
        /// </summary>
        [Display(Name = "结束检查")]
        Finished = EndCheck,

        [Display(Name = "结束检查")]
        CompleteCheck = EndCheck,

        [Display(Name = "异常结束")]
        Error = Fail,

        [Display(Name = "异常结束")]
        FailCheck = Fail,
    }
}
