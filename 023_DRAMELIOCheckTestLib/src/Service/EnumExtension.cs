/*
 * Reads the Display attribute's name from the enum field matching a value's name, falling back to
 * the value's own text when there is no such field or attribute.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.Service
{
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
            var field = value.GetType().GetField(value.ToString());
            var display = field == null ? null : (DisplayAttribute)Attribute.GetCustomAttribute(field, typeof(DisplayAttribute));
            // A value with no named field, such as an undefined number or a combination of flags,
            // returns its ToString text.
            return display?.GetName() ?? value.ToString();
        }
    }
}
