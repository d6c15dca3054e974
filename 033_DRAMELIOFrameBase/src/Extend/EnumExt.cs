using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace DRAMELIO.Frame.Base.Extend
{
    /// <summary>
    /// 枚举扩展（读取成员的Display特性）
    /// </summary>
    public static class EnumExt
    {
        /// <summary>
        /// 获取枚举的显示名称（Display.Name，无特性时为成员名）
        /// 组合的标志位按“;”连接各成员名称，如 *.shp;*.gdb
        /// </summary>
        public static string GetDisplayName(this System.Enum value)
        {
            return string.Join(";", GetDisplayTexts(value, a => a.GetName()));
        }

        /// <summary>
        /// 获取枚举的显示名称，组合的标志位按“、”连接（用于界面显示）
        /// </summary>
        public static string DisplayName(this System.Enum value)
        {
            return string.Join("、", GetDisplayTexts(value, a => a.GetName()));
        }

        /// <summary>
        /// 获取枚举的描述（Display.Description），组合的标志位按“;”连接
        /// </summary>
        public static string GetDisplayDescription(this System.Enum value)
        {
            return string.Join(";", GetDisplayTexts(value, a => a.GetDescription()));
        }

        /// <summary>
        /// 按显示名称取得枚举成员，找不到时返回null
        /// </summary>
        /// <typeparam name="T">枚举类型</typeparam>
        /// <param name="displayName">显示名称</param>
        public static object ToEnumByDisplayName<T>(this string displayName)
        {
            foreach (var field in typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                var attribute = (DisplayAttribute)Attribute.GetCustomAttribute(field, typeof(DisplayAttribute));
                var name = attribute?.GetName() ?? field.Name;
                if (name == displayName) return field.GetValue(null);
            }
            return null;
        }

        /// <summary>
        /// 取得枚举值对应的显示文本；值不是单个成员且为标志位枚举时，逐个取得其包含的成员
        /// </summary>
        private static List<string> GetDisplayTexts(System.Enum value, Func<DisplayAttribute, string> getText)
        {
            var type = value.GetType();
            var members = new List<string>();
            if (System.Enum.IsDefined(type, value))
            {
                members.Add(value.ToString());
            }
            else if (type.IsDefined(typeof(FlagsAttribute), false))
            {
                var bits = Convert.ToInt64(value);
                foreach (System.Enum item in System.Enum.GetValues(type))
                {
                    var itemBits = Convert.ToInt64(item);
                    // 只取单个标志位的成员，组合成员（如全部）不重复列出
                    if (itemBits == 0 || (itemBits & (itemBits - 1)) != 0) continue;
                    if ((bits & itemBits) == itemBits) members.Add(item.ToString());
                }
            }
            else
            {
                members.Add(value.ToString());
            }

            var texts = new List<string>();
            foreach (var member in members)
            {
                var field = type.GetField(member);
                var attribute = field == null ? null : (DisplayAttribute)Attribute.GetCustomAttribute(field, typeof(DisplayAttribute));
                // 未设置所取文本时依次退回显示名称、成员名
                texts.Add((attribute == null ? null : getText(attribute)) ?? attribute?.GetName() ?? member);
            }
            return texts.Distinct().ToList();
        }
    }
}
