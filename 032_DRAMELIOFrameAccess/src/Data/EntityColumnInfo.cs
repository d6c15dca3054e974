/*
 * Holds one entity property's column mapping and derives its SQLite type text. An explicit
 * DataType wins; otherwise the property's CLR type picks varchar, blob, real, integer or text.
 * BuildTypeText is also used by DbMaintenanceProvider.AddColumn, and it appends a length only to
 * character types.
 */
using System;
using System.Reflection;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 实体属性和数据表字段的对应关系（来自SugarColumn特性）
    /// </summary>
    internal class EntityColumnInfo
    {
        /// <summary>
        /// 实体属性
        /// </summary>
        public PropertyInfo Property { get; set; }

        /// <summary>
        /// 字段名
        /// </summary>
        public string DbColumnName { get; set; }

        /// <summary>
        /// 特性上写明的字段类型（可为空）
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// 字段长度
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 是否可空
        /// </summary>
        public bool IsNullable { get; set; }

        /// <summary>
        /// 是否主键
        /// </summary>
        public bool IsPrimaryKey { get; set; }

        /// <summary>
        /// 是否自增：插入时不写，由数据库生成（SQLite的rowid）
        /// </summary>
        public bool IsIdentity { get; set; }

        /// <summary>
        /// 整数主键且字段类型为integer（或未写类型）时就是SQLite的rowid，按自增处理
        /// </summary>
        public bool IsRowIdKey()
        {
            // Nullable<T> is unwrapped, so int? and long? keys qualify too.
            Type type = Nullable.GetUnderlyingType(Property.PropertyType) ?? Property.PropertyType;
            // A long key Id with no DataType counts as a rowid key; the same key declared as
            // bigint does not, because only the type name integer is accepted here.
            return IsPrimaryKey && (type == typeof(int) || type == typeof(long))
                   && (string.IsNullOrWhiteSpace(DataType) || DataType.Trim().Equals("integer", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 建表用的字段类型：特性上有则用之，否则按属性类型推定
        /// </summary>
        /// <param name="stringDefaultLength">字符串未写长度时的默认长度</param>
        public string GetTypeText(int stringDefaultLength)
        {
            if (!string.IsNullOrWhiteSpace(DataType)) return BuildTypeText(DataType, Length);
            Type type = Nullable.GetUnderlyingType(Property.PropertyType) ?? Property.PropertyType;
            // With Length 0 and a default length of 255 this gives varchar(255); with a default of
            // 0 it gives plain varchar.
            if (type == typeof(string)) return BuildTypeText("varchar", Length > 0 ? Length : stringDefaultLength);
            if (type == typeof(byte[])) return "blob";
            if (type == typeof(double) || type == typeof(float) || type == typeof(decimal)) return "real";
            // Enums and bools map to integer, matching ToDbValue, which stores them as whole
            // numbers.
            if (type.IsEnum || type == typeof(bool) || type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte)) return "integer";
            // All other types, including DateTime and Guid, become text, matching the string forms
            // that ToDbValue writes for them.
            return "text";
        }

        /// <summary>
        /// 字段类型加长度，如 text(32)；只有字符类型带长度
        /// </summary>
        public static string BuildTypeText(string dataType, int length)
        {
            if (string.IsNullOrWhiteSpace(dataType)) return "";
            string lower = dataType.ToLowerInvariant();
            // For example, nvarchar with 50 gives nvarchar(50) and text with 32 gives text(32),
            // while varchar(10) with 50 and integer with 8 stay unchanged.
            if (length > 0 && !lower.Contains("(") && (lower.Contains("char") || lower == "text")) return dataType + "(" + length + ")";
            return dataType;
        }
    }
}
