/*
 * Caps how many detailed error records a caller writes. A caller makes one instance per run and
 * calls OutputSystematicErrorResult after each detailed record, getting null until the limit is
 * passed and then a summary record. Both overloads share one counter, so mixing them on one
 * instance counts together.
 */
using DRAMELIO.Check;

namespace DRAMELIO.Check.FeatureRelation
{
    /// <summary>
    /// 最大输出结果，如果超过该限制再不输出详细检查记录，只返回一个提示性错误记录
    /// </summary>
    public class MaxOutputResult
    {
        /// <summary>
        /// Calls made on this instance so far. It only grows, so once it is past the limit every
        /// later call also returns a summary record.
        /// </summary>
        private int resultNum = 0;

        public CheckRecord OutputSystematicErrorResult(ICheckDataSource currentCheckDataSource,
                                                       ICheckRule currentCheckRule,
                                                       string checkFeatureClassName,
                                                       string relatedFeatureClassName,
                                                       int maxAllowResultErrorNumber,
                                                       int AllErrorNumber)
        {
            resultNum++;
            // With a limit of 3, calls one to three return null and the fourth returns the
            // summary; a limit of 0 returns it on the first call.
            if (resultNum > maxAllowResultErrorNumber)
            {
                string stringInfo = "检查图层" + checkFeatureClassName + "和相关图层" + relatedFeatureClassName + "存在系统性的要素关系错误，总错误个数为" + AllErrorNumber.ToString();
                // Unlike the per-feature records, the summary record is created with no geometry.
                CheckRecord errorRecord = CheckRecord.Create(currentCheckDataSource, currentCheckRule, enumRecordType.错误, enumFaultType.数据错误, stringInfo, 1, null);
                return errorRecord;
            }
            else
                return null;
        }

        public CheckRecord OutputSystematicErrorResult(ICheckDataSource currentCheckDataSource,
                                                       ICheckRule currentCheckRule,
                                                       string checkFeatureClassName,
                                                       string relatedFeatureClassName,
                                                       int maxAllowResultErrorNumber)
        {
            // Counts the same way as the overload above; its message only says the limit was
            // exceeded, for callers that don't pass the total error count.
            resultNum++;
            if (resultNum > maxAllowResultErrorNumber)
            {
                string stringInfo = "检查图层" + checkFeatureClassName + "和相关图层" + relatedFeatureClassName + "存在系统性的要素关系错误，错误个数超过限定值";
                CheckRecord errorRecord = CheckRecord.Create(currentCheckDataSource, currentCheckRule, enumRecordType.错误, enumFaultType.数据错误, stringInfo, 1, null);
                return errorRecord;
            }
            else
                return null;
        }
    }
}
