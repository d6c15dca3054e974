/*
 * Attaches a default value to a parameter property. GeoObjectDefaultValueAttribute builds that
 * default as an empty GeoObjectValue with the given multi-select, filter and dataset-type
 * settings, and also exposes those settings as its own properties.
 */
namespace DRAMELIO.Check
{
    using System;

    public class GeoObjectDefaultValueAttribute : ParameterDefaultValueAttribute
    {
        public bool AllowMulti { get; private set; }
        public bool AllowFilter { get; private set; }
        public enumDatasetType DatasetType { get; private set; }
        /// <summary>
        /// datasetType defaults to ALL, so when it is omitted, the default selection's AllowType is
        /// ALL.
        /// </summary>
        public GeoObjectDefaultValueAttribute(bool alllowMulti, bool allowFilter, enumDatasetType datasetType = enumDatasetType.ALL) :
            base(new GeoObjectValue(alllowMulti, allowFilter, datasetType))
        {
            this.AllowMulti = alllowMulti;
            this.AllowFilter = allowFilter;
            this.DatasetType = datasetType;
        }
    }

    /// <summary>
    /// 参数默认值特性类
    /// </summary>
    [AttributeUsage(AttributeTargets.Property,AllowMultiple=false,Inherited=true)]
    public class ParameterDefaultValueAttribute:Attribute
    {
         public object DefaultValue { get; set; }

        /// <summary>
        /// 构造指定值的参数默认值特性对象
        /// </summary>
        /// <param name="defaultValue">参数默认值</param>
         public ParameterDefaultValueAttribute(object defaultValue)
         {
             this.DefaultValue = defaultValue;
         }
    }
}
