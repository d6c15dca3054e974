/*
 * Builds and caches, per CLR type, the mapping from an entity class to its SQLite table and
 * columns, as read from SugarTable and SugarColumn attributes. It also converts values between
 * entity properties and SQLite storage. Get is the only way to obtain an instance, and later calls
 * for the same type reuse the result of the reflection scan. Create fills an entity from a data
 * record using FindColumn and FromDbValue, while ToDbValue converts values in the opposite
 * direction for writes. Quote escapes identifiers for the SQL that other classes build.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using DRAMELIO.Frame.Base.Map;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 实体类型和数据表的对应关系（来自SugarTable、SugarColumn特性），以及读写值的转换
    /// </summary>
    internal class EntityInfo
    {
        /// <summary>
        /// Entries are never removed, so a type's mapping is fixed after first use; under
        /// contention GetOrAdd may build more than one instance, but only one is kept.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, EntityInfo> Cache = new ConcurrentDictionary<Type, EntityInfo>();

        /// <summary>
        /// 实体类型
        /// </summary>
        public Type Type { get; private set; }

        /// <summary>
        /// 表名：SugarTable的表名，没有则为类名
        /// </summary>
        public string TableName { get; private set; }

        /// <summary>
        /// 映射到表的字段
        /// </summary>
        public List<EntityColumnInfo> Columns { get; private set; }

        /// <summary>
        /// 主键字段
        /// </summary>
        public List<EntityColumnInfo> PrimaryKeys { get; private set; }

        /// <summary>
        /// 获取实体类型的映射信息
        /// </summary>
        public static EntityInfo Get(Type type)
        {
            return Cache.GetOrAdd(type, t => new EntityInfo(t));
        }

        private EntityInfo(Type type)
        {
            Type = type;
            SugarTable table = type.GetCustomAttributes(typeof(SugarTable), true).OfType<SugarTable>().FirstOrDefault();
            // A missing, empty or whitespace table name falls back to the class name.
            TableName = table != null && !string.IsNullOrWhiteSpace(table.TableName) ? table.TableName : type.Name;
            Columns = new List<EntityColumnInfo>();
            //同名属性（子类用new隐藏父类）只取最底层子类声明的那个
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.CanRead && p.CanWrite)
                .GroupBy(p => p.Name)
                .Select(g => g.OrderByDescending(p => Depth(p.DeclaringType)).First());
            // Only public instance properties that can be both read and written and have no index
            // parameters are considered; Depth ranks a derived class that hides a property with
            // new above its base class.
            foreach (var prop in properties)
            {
                SugarColumn column = prop.GetCustomAttributes(typeof(SugarColumn), true).OfType<SugarColumn>().FirstOrDefault();
                // IsIgnore excludes a property even when its type is simple.
                if (column != null && column.IsIgnore) continue;
                // A property with no attribute is mapped only if its type is simple, so for
                // example a class-typed navigation property without SugarColumn is skipped.
                if (column == null && !IsSimpleType(prop.PropertyType)) continue;
                var info = new EntityColumnInfo
                {
                    Property = prop,
                    DbColumnName = column == null || string.IsNullOrWhiteSpace(column.ColumnName) ? prop.Name : column.ColumnName,
                    DataType = column?.ColumnDataType,
                    Length = column?.Length ?? 0,
                    IsNullable = column == null || column.IsNullable,
                    IsPrimaryKey = column != null && column.IsPrimaryKey
                };
                // An int or long key with no type or type integer becomes an identity column even
                // when IsIdentity is not set.
                info.IsIdentity = (column != null && column.IsIdentity) || info.IsRowIdKey();
                Columns.Add(info);
            }
            // PrimaryKeys holds the same column objects as Columns, filtered down to the keys.
            PrimaryKeys = Columns.Where(c => c.IsPrimaryKey).ToList();
        }

        /// <summary>
        /// 按字段名（不区分大小写）查找字段
        /// </summary>
        public EntityColumnInfo FindColumn(string columnName)
        {
            // If two columns differ only in case, the first one in Columns wins.
            return Columns.FirstOrDefault(c => c.DbColumnName.Equals(columnName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 取唯一主键，实体没有主键或有多个主键时报错
        /// </summary>
        public EntityColumnInfo GetSinglePrimaryKey()
        {
            if (PrimaryKeys.Count != 1)
            {
                throw new InvalidOperationException("表[" + TableName + "]需要唯一主键，实体" + Type.Name + "有" + PrimaryKeys.Count + "个主键");
            }
            return PrimaryKeys[0];
        }

        /// <summary>
        /// 把读出的一行数据填充为实体，表中有而实体没有的字段不读
        /// </summary>
        public T Create<T>(IDataRecord record) where T : new()
        {
            T entity = new T();
            for (int i = 0; i < record.FieldCount; i++)
            {
                // Record fields are matched by column name rather than property name, so renamed
                // columns still map back to their properties.
                EntityColumnInfo column = FindColumn(record.GetName(i));
                if (column == null) continue;
                object value;
                try
                {
                    value = record.GetValue(i);
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException)
                {
                    //无法按声明类型解析的值（如格式不符的时间）保持默认值
                    continue;
                }
                // SQL NULL leaves the property at the default set by new T().
                if (value == null || value is DBNull) continue;
                column.Property.SetValue(entity, FromDbValue(value, column.Property.PropertyType));
            }
            return entity;
        }

        /// <summary>
        /// 带引号的标识符（表名、字段名）
        /// </summary>
        public static string Quote(string name)
        {
            // Embedded quotes are doubled: my"table becomes "my""table".
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// 实体的值转为写入SQLite的值：枚举、布尔存整数，时间存文本
        /// </summary>
        public static object ToDbValue(object value)
        {
            if (value == null) return DBNull.Value;
            // An enum is stored as its numeric value, not its name.
            if (value is Enum) return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            if (value is bool b) return b ? 1L : 0L;
            // The fixed-width invariant pattern keeps text order equal to time order, and
            // FromDbValue reads it back with DateTime.Parse.
            if (value is DateTime time) return time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            if (value is Guid) return value.ToString();
            // decimal and float are stored as double, the type used for real columns.
            if (value is decimal || value is float) return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return value;
        }

        /// <summary>
        /// 读出的值转为实体属性的类型
        /// </summary>
        public static object FromDbValue(object value, Type type)
        {
            if (value == null || value is DBNull) return null;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            // A value that is already of the target type, such as a long read for a long?
            // property, is returned as it is.
            if (target.IsInstanceOfType(value)) return value;
            if (target.IsEnum)
            {
                if (value is string text)
                {
                    // Numeric text such as "2" becomes enum value 2; any other text is parsed as a
                    // member name, ignoring case, and an unknown name throws.
                    return long.TryParse(text, out long number) ? Enum.ToObject(target, number) : Enum.Parse(target, text, true);
                }
                return Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (target == typeof(bool))
            {
                // Only the text "1" or "true" (in any case) gives true, so "yes" gives false.
                if (value is string text) return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
                // Any nonzero number gives true.
                return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            }
            if (target == typeof(DateTime) && value is string dateText)
            {
                // Only strings are parsed here; a non-string value for a DateTime falls through to
                // ChangeType.
                return DateTime.Parse(dateText, CultureInfo.InvariantCulture);
            }
            if (target == typeof(Guid)) return new Guid(value.ToString());
            if (target == typeof(string)) return value is byte[] bytes ? Encoding.UTF8.GetString(bytes) : Convert.ToString(value, CultureInfo.InvariantCulture);
            if (target == typeof(byte[])) return value is string s ? Encoding.UTF8.GetBytes(s) : value;
            // Other conversions, such as long to int, go through ChangeType, which throws when the
            // value does not fit.
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        private static int Depth(Type type)
        {
            int depth = 0;
            // Counts the type itself and each base type, so object gives 1 and a class derived
            // directly from object gives 2.
            for (Type t = type; t != null; t = t.BaseType) depth++;
            return depth;
        }

        private static bool IsSimpleType(Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            // Nullable wrappers are removed first, so int? and DateTime? count as simple.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(Guid) || t == typeof(byte[]);
        }
    }
}
