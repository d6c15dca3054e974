/*
 * Reads the Display attribute of an enum member by reflection and returns its name or description.
 * When there is no attribute or no matching field, it falls back to the member name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.GP.Enum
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
            var attribute = GetDisplayAttribute(value);
            // GetName gives null when the attribute sets no Name, which also falls back to
            // value.ToString().
            return attribute?.GetName() ?? value.ToString();
        }

        /// <summary>
        /// 获取枚举的描述（Display.Description）；无描述时为显示名称
        /// </summary>
        /// <param name="value">枚举值</param>
        /// <returns>描述</returns>
        public static string GetDisplayDescription(System.Enum value)
        {
            var attribute = GetDisplayAttribute(value);
            // Without a description the result is the display name, so in the worst case the chain
            // ends at the member name.
            return attribute?.GetDescription() ?? GetDisplayName(value);
        }

        /// <summary>
        /// 获取枚举成员的Display特性，不是已定义成员时返回null
        /// </summary>
        private static DisplayAttribute GetDisplayAttribute(System.Enum value)
        {
            // For a value shared by aliases, ToString picks one of their names, so the field read
            // may be an alias without the attribute. In enumRecordExportType, for example, this
            // can yield "All" instead of "逐条输出". An undefined value finds no field and gives null.
            var field = value.GetType().GetField(value.ToString());
            return field == null ? null : (DisplayAttribute)Attribute.GetCustomAttribute(field, typeof(DisplayAttribute));
        }
    }
}
