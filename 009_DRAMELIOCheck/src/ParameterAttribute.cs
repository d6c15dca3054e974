/*
 * Marks an operator property as a rule parameter for ParseRuleParameter, which looks its value up
 * under the property's name and then under this Name. ParameterType, a plain value by default,
 * decides which resolution step applies. ValueType only separates string properties, which are
 * assigned directly, from others, which are converted to the property's type. Category,
 * Description and the display orders are not read by ParseRuleParameter.
 */
namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 算子名参数特性类
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class ParameterAttribute : Attribute
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; private set; }

        public string Category { get; private set; }

        /// <summary>
        /// 参数描述
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// 参数值类型
        /// </summary>
        public Type ValueType { get; private set; }

        /// <summary>
        /// 参数类型
        /// </summary>
        public enumParameterType ParameterType { get; private set; }

        /// <summary>
        /// 属性展示排序
        /// </summary>
        public int DisplayOrder { get; set; }

        /// <summary>
        /// 分组展示排序
        /// </summary>
        public int CategoryDisplayOrder { get; set; }

        public ParameterAttribute(string name, Type valueType, string category, string description,enumParameterType parameterType = enumParameterType.NormalValue)
        {
            this.Name = name;
            this.ValueType = valueType;
 

            this.Category = category;
            this.Description = description;
            this.ParameterType = parameterType;
        }
    }
}
