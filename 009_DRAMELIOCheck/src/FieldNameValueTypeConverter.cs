/*
 * Generic TypeConverter for FieldNameDictionaryValue subtypes that reports String as its only
 * source and target type and passes the descriptor context on to the shared static converter in
 * both directions.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DRAMELIO.Check
{
    /// <summary>
    /// 数据表字段集合值类型转换器，转换交由FieldNameDictionaryValue._Converter完成
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public sealed class FieldNameValueTypeConverter<T> : TypeConverter where T : FieldNameDictionaryValue
    {
        public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(String);
        }

        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
            // Null gives null without touching the converter; any other input is reduced to its
            // ToString text before parsing.
            if (value == null)
                return null;
            return FieldNameDictionaryValue._Converter.ConvertFromString(value.ToString(), context);
        }

        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(String);
        }

        /// <summary>
        /// 从FieldNameDictionaryValue转换为字符串，类型不符时返回null
        /// </summary>
        public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
        {
            // A value that is not a T, or a target type other than String, yields null instead of
            // an exception.
            if (!(value is T) || !CanConvertTo(context, destinationType))
                return null;
            return FieldNameDictionaryValue._Converter.ConvertToString((T)value, context);
        }
    }
}
