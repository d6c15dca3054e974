/*
 * Adds tolerance-aware ≥ and ≤ comparisons for doubles, treating values within the tolerance as
 * equal.
 */
using System;

namespace DRAMELIO.Frame.Precision.Util
{
    /// <summary>
    /// 数值比较扩展：带容差的大于等于、小于等于（容差内视为相等）
    /// </summary>
    public static class DoubleExtension
    {
        /// <summary>
        /// value ≥ other，或两者相差不超过tolerance
        /// </summary>
        public static bool GreaterThanEqual(this double value, double other, double tolerance)
        {
            // E.g. 0.9999995 against 1.0 with tolerance 0.000001: it is not greater, but the gap
            // of 0.0000005 is within tolerance, so the result is true.
            return value > other || Math.Abs(value - other) <= tolerance;
        }

        /// <summary>
        /// value ≤ other，或两者相差不超过tolerance
        /// </summary>
        public static bool LessThanEqual(this double value, double other, double tolerance)
        {
            return value < other || Math.Abs(value - other) <= tolerance;
        }
    }
}
