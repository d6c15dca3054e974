// Stand-in for DevExpress WinForms (paid, not served): evaluates the suite's filter expressions ("[Field] = Value")
// on one row with System.Data's expression engine.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace DevExpress.Data
{
    internal static class ExpressionEvaluator
    {
        /// <summary>True when the row (its fields read through getValue) satisfies the expression.</summary>
        public static bool Matches(string expression, Func<string, object> getValue)
        {
            if (string.IsNullOrWhiteSpace(expression)) return false;
            string expr = expression.Replace("==", "=").Replace("!=", "<>").Replace("&&", " AND ").Replace("||", " OR ");
            var table = new DataTable();
            var values = new List<object>();
            foreach (Match m in Regex.Matches(expr, @"\[([^\]]+)\]"))
            {
                string field = m.Groups[1].Value;
                if (table.Columns.Contains(field)) continue;
                object v = getValue(field);
                if (v is Enum) v = Convert.ToInt32(v);
                table.Columns.Add(field, v == null || v == DBNull.Value ? typeof(string) : v.GetType());
                values.Add(v ?? DBNull.Value);
            }
            table.Rows.Add(values.ToArray());
            try { return table.Select(expr).Length > 0; }
            catch (Exception) { return false; }
        }
    }
}
