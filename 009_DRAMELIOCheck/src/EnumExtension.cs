/*
 * Extension helpers that turn enum values into display text and turn member names back into enum
 * values.
 */
namespace DRAMELIO.Check
{
    using System;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// 枚举扩展
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        /// 获取枚举值的显示名称(Display特性的Name,无特性时为成员名)
        /// </summary>
        /// <param name="value">枚举值</param>
        /// <returns>显示名称</returns>
        public static string ToDisplayName(this Enum value)
        {
            // GetField finds no field for a combined flag value, whose ToString is a
            // comma-separated list of names, so such values fall back to ToString.
            var field = value.GetType().GetField(value.ToString());
            var display = field == null ? null : (DisplayAttribute)Attribute.GetCustomAttribute(field, typeof(DisplayAttribute));
            return display?.GetName() ?? value.ToString();
        }

        /// <summary>
        /// 按成员名称转为枚举值
        /// </summary>
        /// <typeparam name="T">枚举类型</typeparam>
        /// <param name="value">成员名称</param>
        /// <returns>枚举值</returns>
        public static T ToEnumValue<T>(this string value) where T : struct
        {
            // Enum.Parse here is case-sensitive, also accepts numeric text, and throws on null or
            // unknown names.
            return (T)Enum.Parse(typeof(T), value);
        }
    }
}
