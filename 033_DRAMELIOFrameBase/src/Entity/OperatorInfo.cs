using System;
using System.Collections.Generic;

namespace DRAMELIO.Frame.Base.Entity
{
    /// <summary>
    /// 检查算子信息（读取自算子动态库）
    /// </summary>
    [Serializable]
    public class OperatorInfo
    {
        /// <summary>
        /// 算子Id（程序集Guid）
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 父节点Id（算子树中的分组）
        /// </summary>
        public string Pid { get; set; }

        /// <summary>
        /// 算子名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 分组
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// 作者
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 功能编号
        /// </summary>
        public string FeatureId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 动态库路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 动态库名称（不含扩展名）
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 动态库最后修改时间（参数缓存的时间）
        /// </summary>
        public DateTime LastModifyTime { get; set; }

        /// <summary>
        /// 更新日志
        /// </summary>
        public List<OperatorLogInfo> LogInfos { get; set; }

        /// <summary>
        /// 参数信息
        /// </summary>
        public List<ParamInfo> ParamInfos { get; set; }
    }
}
