/*
 * Holds one field value together with its text form and its runtime type, tagged with the
 * CompareFieldName it belongs to. EqualWith compares two values numerically when both are Double
 * or Single, and by their text otherwise.
 */
using System;
using System.Linq;

using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Check.AttributeCompare
{
    /// <summary>
    /// 字段值实体
    /// </summary>
    public sealed class FieldValue
    {
        /// <summary>
        /// 浮点型比较误差
        /// </summary>
        public static double FLOAT_COMPARE_TOLERENCE = 1e-12;

        /// <summary>
        /// 比较字段名称实体
        /// </summary>
        public CompareFieldName FieldName { get; set; }

        /// <summary>
        /// 字段属性值
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// 属性值字符串分装
        /// </summary>
        public string ValueString { get; private set; }

        /// <summary>
        /// 属性值类型
        /// </summary>
        public Type ValType { get; private set; }


        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="fieldName">比较字段名称实体</param>
        /// <param name="value">属性值</param>
        /// <param name="valType">属性字段类型</param>
        public FieldValue(CompareFieldName fieldName, object value, Type valType)
        {
            this.FieldName = fieldName;

            this.Value = value;

            // A null value gets empty text, so in text comparisons it matches a value whose
            // ToString() is empty.
            this.ValueString = Value == null ? "" : Value.ToString();

            this.ValType = valType;
        }


        /// <summary>
        /// 属性值比较
        /// </summary>
        /// <param name="other">其他字段属性值</param>
        /// <returns>两属性值是否相等</returns>
        public bool EqualWith(FieldValue other)
        {
            // Values of different types are compared by text; for example, an Int32 5 and a String
            // "5" both give "5" and are equal.
            if (other.ValType != ValType)
            {
                return other.ValueString.Equals(ValueString);
            }
            else if (ValType == typeof(System.Double) || ValType == typeof(System.Single))
            {
                // When both values are Single or Double, they are converted to double and compared
                // with EqualTo using 1e-10.
                double val1 = Convert.ToDouble(Value);
                double val2 = Convert.ToDouble(other.Value);
                return val1.EqualTo(val2, 1e-10);
            }
            else
            {
                return other.ValueString.Equals(ValueString);
            }
        }
    }
}
