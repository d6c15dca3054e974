/*
 * Carries a named SQL parameter and sets its DbType from the runtime type of the value at
 * construction.
 */
using System;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// SQL参数
    /// </summary>
    public class SugarParameter
    {
        /// <summary>
        /// 参数名（含@）
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// 参数值
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 参数类型，由值的类型确定
        /// </summary>
        public System.Data.DbType DbType { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="value">参数值</param>
        public SugarParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
            // DbType is fixed here, so assigning Value later does not update it.
            DbType = GetDbType(value);
        }

        private static System.Data.DbType GetDbType(object value)
        {
            // Each check is an exact type test, so types such as uint, ulong, sbyte, char or Guid
            // fall through to Object. Example: 1.5m maps to Double, an enum value maps to Int32,
            // and a long maps to Int64.
            if (value == null || value is DBNull) return System.Data.DbType.Object;
            if (value is string) return System.Data.DbType.String;
            if (value is byte[]) return System.Data.DbType.Binary;
            if (value is bool) return System.Data.DbType.Boolean;
            if (value is DateTime) return System.Data.DbType.DateTime;
            if (value is double || value is float || value is decimal) return System.Data.DbType.Double;
            if (value is Enum || value is int || value is short || value is byte) return System.Data.DbType.Int32;
            if (value is long) return System.Data.DbType.Int64;
            return System.Data.DbType.Object;
        }
    }
}
