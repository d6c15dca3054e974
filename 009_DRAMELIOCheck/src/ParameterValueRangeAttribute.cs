/*
 * Attribute holding a numeric minimum and maximum for one property, with flags saying whether each
 * bound itself is allowed.
 */
namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 参数取值范围特性，默认包含上下限
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ParameterValueRangeAttribute : Attribute
    {
        /// <summary>
        /// 最小值
        /// </summary>
        public Double MinValue { get; private set; }

        /// <summary>
        /// 最大值
        /// </summary>
        public Double MaxValue { get; private set; }

        /// <summary>
        /// 是否允许等于最小值
        /// </summary>
        public Boolean AllowEqualMin { get; set; }

        /// <summary>
        /// 是否允许等于最大值
        /// </summary>
        public Boolean AllowEqualMax { get; set; }

        public ParameterValueRangeAttribute(Double minValue, Double maxValue)
        {
            this.MinValue = minValue;
            this.MaxValue = maxValue;
            // Both bounds start inclusive; a named argument turns one off, e.g.
            // [ParameterValueRange(0, 1, AllowEqualMin = false)] describes 0 < x ≤ 1.
            this.AllowEqualMin = true;
            this.AllowEqualMax = true;
        }
    }
}
