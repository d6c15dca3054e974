/*
 * Keeps running counts of check results for one rule, per result type and in total, adjusted one
 * result at a time by UpdateCount.
 */
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Base.Info
{
    /// <summary>
    /// 规则检查意见汇总：按意见类型计数
    /// </summary>
    public class RuleSummaryInfo
    {
        /// <summary>
        /// The rule name is fixed here, and all counts start at zero.
        /// </summary>
        public RuleSummaryInfo(string ruleName)
        {
            RuleName = ruleName;
        }

        /// <summary>
        /// 规则名称
        /// </summary>
        public string RuleName { get; }

        /// <summary>
        /// 错误数
        /// </summary>
        public int Error { get; private set; }

        /// <summary>
        /// 警告数
        /// </summary>
        public int Warring { get; private set; }

        /// <summary>
        /// 异常数
        /// </summary>
        public int Fatal { get; private set; }

        /// <summary>
        /// 消息数
        /// </summary>
        public int Info { get; private set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int Sum { get; private set; }

        /// <summary>
        /// 按意见类型加（isAdd为true）或减一条
        /// </summary>
        public void UpdateCount(CheckResult checkResult, bool isAdd)
        {
            var step = isAdd ? 1 : -1;
            // Each call moves one type counter and Sum by the same step: adding an Error and a
            // Warning, then removing the Error, leaves Error 0, Warring 1 and Sum 1. A ResultType
            // matched by no case still moves Sum.
            switch (checkResult.ResultType)
            {
                case EnumResultType.Error: Error += step; break;
                case EnumResultType.Warning: Warring += step; break;
                case EnumResultType.Fatal: Fatal += step; break;
                case EnumResultType.Info: Info += step; break;
            }
            Sum += step;
        }
    }
}
