/*
 * Pairs a changed rule value with its parameter info, the payload of the IParamControl
 * ValueChanged event; both are fixed at construction.
 */
using System;
using DRAMELIO.Frame.Base.Entity;

namespace DRAMELIO.Frame.Scheme.Args
{
    /// <summary>
    /// 规则参数值修改事件参数
    /// </summary>
    public class RuleValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The value comes first and the info second.
        /// </summary>
        public RuleValueChangedEventArgs(RuleValue ruleValue, ParamInfo paramInfo)
        {
            RuleValue = ruleValue;
            ParamInfo = paramInfo;
        }

        /// <summary>
        /// 参数信息
        /// </summary>
        public ParamInfo ParamInfo { get; }

        /// <summary>
        /// 参数值
        /// </summary>
        public RuleValue RuleValue { get; }
    }
}
