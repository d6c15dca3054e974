/*
 * Property attribute that ties a parameter's availability to another property taking a given
 * value; AllowMultiple lets one property carry several such conditions.
 */
namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 参数启用特性：当依赖参数取指定值时该参数可用
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class ParameterEnableAttribute : Attribute
    {
        /// <summary>
        /// 依赖参数的属性名
        /// </summary>
        public String DependentParameterPropName { get; private set; }

        /// <summary>
        /// 依赖参数的取值
        /// </summary>
        public Object DependentValue { get; private set; }

        /// <param name="enable">启用标记(界面只依据依赖参数及其取值)</param>
        /// <param name="dependentParameterPropName">依赖参数的属性名</param>
        /// <param name="dependentValue">依赖参数的取值</param>
        public ParameterEnableAttribute(Boolean enable, String dependentParameterPropName, Object dependentValue)
        {
            // The enable argument is not stored, so only the dependent property name and value
            // reach whoever reads the attribute.
            this.DependentParameterPropName = dependentParameterPropName;
            this.DependentValue = dependentValue;
        }
    }
}
