/*
 * Finds an enum value by comparing a text with each public static field's Display name, or with
 * the field name when there is no Display attribute.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace DRAMELIO.Check.StructureDef
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// 按显示名称(Display特性的Name,无特性时为成员名)取得枚举值
        /// </summary>
        /// <typeparam name="T">枚举类型</typeparam>
        /// <param name="displayName">显示名称</param>
        /// <returns>枚举值;找不到时抛出异常</returns>
        public static T DiaplayNameToEnumValue<T>(this string displayName) where T : struct
        {
            // Fields are scanned in declaration order, and the first exact, case-sensitive match
            // wins. A member with a Display name matches only that name: in enumRecordExportType
            // "逐条输出" matches but "ItemRecordExport" does not. The attribute-less alias "All"
            // matches by its own name.
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                DisplayAttribute display = (DisplayAttribute)Attribute.GetCustomAttribute(field, typeof(DisplayAttribute));
                if ((display == null ? field.Name : display.GetName()) == displayName)
                    return (T)field.GetValue(null);
            }
            throw new Exception("无法将" + displayName + "转换为" + typeof(T).Name + "类型的值");
        }
    }
}
