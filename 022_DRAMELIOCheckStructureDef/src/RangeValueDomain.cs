/*
 * A named domain bounded by Min and Max, whose Type is always Range. The bounds are set only in
 * the constructor, which rejects a reversed pair. The non-generic subclass fixes the bound type to
 * double, and ValueDomainContainer builds that type from the range sheet.
 */
using System;

namespace DRAMELIO.Check.StructureDef
{
    public partial class RangeValueDomain<T> : IValueDomain where T:IComparable
    {
        public string Name { get; private set; }
        public string Description { get; set; }
        public enumValueDomainType Type { get { return enumValueDomainType.Range; } }

        /// <summary>
        /// 值域范围最大值
        /// </summary>
        public T Max { get; private set; }
        /// <summary>
        /// 值域范围最小值
        /// </summary>
        public T Min { get; private set; }

        /// <summary>
        /// 指定的最大值和最小值来初始化RangeValueDomain对象
        /// </summary>
        /// <param name="name">值域名称</param>
        /// <param name="min">值域范围最小值</param>
        /// <param name="max">值域范围最大值</param>
        public RangeValueDomain(string name,T min, T max,string description)
        {
            // Equal bounds are accepted, so min 5 with max 5 is a one-value range. Min 10 with max
            // 5 gives CompareTo greater than 0 and throws before any property is set.
            if (min.CompareTo(max)>0)
            {
                throw new Exception(string.Format("范围型值域{0}的最小值{1}不能大于最大值{2}",name,min,max));
            }
            Name = name;
            Max = max;
            Min = min;
            Description = description;
        }
    }

    public class RangeValueDomain:RangeValueDomain<double>
    {
        /// <summary>
        /// 指定的最大值和最小值来初始化RangeValueDomain对象
        /// </summary>
        /// <param name="name">值域名称</param>
        /// <param name="min">值域范围最小值</param>
        /// <param name="max">值域范围最大值</param>
        public RangeValueDomain(string name, double min, double max, string description) : base(name, min, max, description)
        {
        }
    }
}
