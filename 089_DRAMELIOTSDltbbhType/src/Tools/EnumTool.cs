/*
 * Returns the Display attribute name of an enum member, found by reflecting on the field whose
 * name is ToString's result; with no such field, no attribute or no Name, ToString itself is
 * returned.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.TS.DltbbhType.Tools
{
    /// <summary>
    /// 枚举工具类（读取枚举成员的Display特性）
    /// </summary>
    public static class EnumTool
    {
        /// <summary>
        /// 获取枚举的显示名称（Display.Name），GP工具的关键字即取自此值；无特性时为成员名
        /// </summary>
        /// <param name="value">枚举值</param>
        /// <returns>显示名称</returns>
        public static string GetDisplayName(System.Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (DisplayAttribute)Attribute.GetCustomAttribute(field, typeof(DisplayAttribute));
            return attribute?.GetName() ?? value.ToString();
        }
    }
}
