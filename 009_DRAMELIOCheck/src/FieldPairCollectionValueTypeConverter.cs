/*
 * Lets TypeDescriptor convert FieldPairCollectionValue, or subclass T, to and from strings. Both
 * directions are delegated to the static FieldPairCollectionValue._Converter, and the culture
 * argument is ignored.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DRAMELIO.Check
{
    /// <summary>
    /// 字段对集合类型转换器
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public sealed class FieldPairCollectionValueTypeConverter<T> : TypeConverter where T : FieldPairCollectionValue
    {
        public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(String))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null, empty or whitespace text gives null instead of an empty collection. In
        /// ParseRuleParameter, a blank value that is not skipped there therefore sets the property
        /// to null.
        /// </summary>
        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
            if (value == null)
                return null;
            String str = value.ToString();
            if(String.IsNullOrWhiteSpace(str))
                return null;
            return FieldPairCollectionValue._Converter.ConvertFromString(str, context);
        }

        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(String))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 从FieldCollectionValue转换为字符串
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
        {
            // Returns null rather than throwing when the value is null, when it is not a T, or
            // when the destination is not string.
            if (value == null)
            {
                return null;
            }
            if (!(value is T))
            {
                return null;
            }
            if (!CanConvertTo(context, destinationType))
            {
                return null;
            }
            var temp = (T)value as FieldPairCollectionValue;
            return FieldPairCollectionValue._Converter.ConvertToString(temp, context);
        }
    }
}
