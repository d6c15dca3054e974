using System.Collections.Generic;
using DRAMELIO.Frame.Base.Entity;

namespace DRAMELIO.Frame.Scheme.Class
{
    /// <summary>
    /// 规则信息（规则编辑界面的数据：规则、算子参数信息与参数值）
    /// </summary>
    public class RuleInfo
    {
        /// <summary>
        /// 规则Id（为空表示新建规则）
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 规则名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 算子Id
        /// </summary>
        public string OperatorId { get; set; }

        /// <summary>
        /// 算子参数信息
        /// </summary>
        public List<ParamInfo> ParamInfos { get; set; }

        /// <summary>
        /// 规则参数值
        /// </summary>
        public List<RuleValue> RuleValues { get; set; }
    }
}
