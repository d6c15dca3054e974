using System;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Object;
using System.Collections.Generic;

namespace DRAMELIO.Frame.Check
{
    /// <summary>
    /// 检查信息类
    /// </summary>
    [Serializable]
    public class CheckInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="projectType"></param>
        /// <param name="taskTd"></param>
        public CheckInfo(EnumProjectType projectType, string taskTd)
        {
            // Only the project type and task ID are fixed at construction; the check object, the
            // full object list and the rules are set afterwards through their setters.
            ProjectType = projectType;
            // TaskTd has no setter, so the task ID cannot change after construction.
            TaskTd = taskTd;
        }

        /// <summary>
        /// 任务ID
        /// </summary>
        public string TaskTd { get; }

        /// <summary>
        /// 项目类型
        /// </summary>
        public EnumProjectType ProjectType { get; set; }

        /// <summary>
        /// 子检查对象
        /// </summary>
        public CheckObject CheckObject { get; set; }

        /// <summary>
        /// 检查对象列表
        /// </summary>
        public List<CheckObject> AllCheckObject { get; set; }

        /// <summary>
        /// 需要检查的规则ID列表
        /// </summary>
        public List<CheckRule> CheckRules { get; set; }
    }
}
