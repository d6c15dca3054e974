/*
 * Tests whether a value, converted to the domain's type T, lies in the inclusive range from Min to
 * Max.
 */
using System;

namespace DRAMELIO.Check.StructureDef
{
    public partial class RangeValueDomain<T>
    {
        /// <summary>
        /// 判断值是否在值域范围内(含最小值与最大值);空值或无法转换为值域类型的值不在值域内
        /// </summary>
        /// <param name="value">待判断的值</param>
        /// <returns>在范围内返回true;否则返回false</returns>
        public bool ValueInDomain(object value)
        {
            if (value == null || value is DBNull)
                return false;
            T val;
            try
            {
                // A failed conversion, such as "abc" or a number out of T's range, becomes false
                // through the catch. For int, "5" converts and 5.7 rounds to 6.
                val = (T)Convert.ChangeType(value, typeof(T));
            }
            catch
            {
                return false;
            }
            return val.CompareTo(Min) >= 0 && val.CompareTo(Max) <= 0;
        }
    }
}
