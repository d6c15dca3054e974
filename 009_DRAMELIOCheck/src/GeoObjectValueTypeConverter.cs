/*
 * Non-generic TypeConverter for GeoObjectValue that accepts and produces only strings, forwarding
 * both directions to the static GeoObjectValue._Converter together with the descriptor context.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DRAMELIO.Check
{
    /// <summary>
    /// 数据表条件选择值类型转换器，转换交由GeoObjectValue._Converter完成
    /// </summary>
    public sealed class GeoObjectValueTypeConverter : TypeConverter
    {
        public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(String);
        }

        /// <summary>
        /// 空字符串也交给转换器，由转换器决定返回空的GeoObjectValue
        /// </summary>
        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
            // Only null short-circuits here; non-string inputs are turned into text with ToString
            // before parsing.
            if (value == null)
                return null;
            return GeoObjectValue._Converter.ConvertFromString(value.ToString(), context);
        }

        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(String);
        }

        /// <summary>
        /// 从GeoObjectValue转换为字符串，类型不符时返回null
        /// </summary>
        public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
        {
            // The as-cast sends null and objects of other types down the same path, returning null
            // rather than throwing, while subclasses of GeoObjectValue pass through.
            var geoObjectValue = value as GeoObjectValue;
            if (geoObjectValue == null || !CanConvertTo(context, destinationType))
                return null;
            return GeoObjectValue._Converter.ConvertToString(geoObjectValue, context);
        }
    }
}
