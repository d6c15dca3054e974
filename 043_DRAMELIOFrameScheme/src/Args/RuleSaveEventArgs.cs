/*
 * Carries the four string values of a rule save event, set once by the constructor and read-only
 * afterwards.
 */
using System;

namespace DRAMELIO.Frame.Scheme.Args
{
    /// <summary>
    /// 检查规则数据表修改事件参数
    /// </summary>
    public class RuleSaveEventArgs : EventArgs
    {
        /// <summary>
        /// All four parameters are strings, so arguments passed in the wrong order still compile;
        /// nulls are stored unchanged.
        /// </summary>
        public RuleSaveEventArgs(string ruleId, string ruleName, string ruleParam, string operatorId)
        {
            RuleId = ruleId;
            RuleName = ruleName;
            RuleParam = ruleParam;
            OperatorId = operatorId;
        }

        /// <summary>
        /// 检查规则ID
        /// </summary>
        public string RuleId { get; }

        /// <summary>
        /// 检查规则名称
        /// </summary>
        public string RuleName { get; }

        /// <summary>
        /// 检查规则参数值JSON格式字符串
        /// </summary>
        public string RuleParam { get; }

        /// <summary>
        /// 执行人ID
        /// </summary>
        public string OperatorId { get; }
    }
}
