// Stand-in for ArcGIS Engine (not available here): query definitions over the tables of a workspace (inner joins,
// where clause, sub-fields with COUNT(*), GROUP BY ... HAVING COUNT(*)), evaluated in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>
    /// Evaluates a query definition over the workspace's in-memory tables instead of sending SQL to
    /// a database. Tables may only be one table or a chain of "U INNER JOIN V ON V.a = U.b" parts;
    /// anything else throws. The where clause is run through a DataTable filter. A postfix clause
    /// is read only for GROUP BY with an optional HAVING on COUNT(*), and any other postfix text is
    /// ignored. PrefixClause is stored but never read.
    /// </summary>
    internal class QueryDefImpl : IQueryDef2
    {
        private readonly WorkspaceImpl _ws;
        internal QueryDefImpl(WorkspaceImpl ws) { _ws = ws; SubFields = "*"; }

        public string Tables { get; set; }
        public string SubFields { get; set; }
        public string WhereClause { get; set; }
        public string PrefixClause { get; set; }
        public string PostfixClause { get; set; }

        public ICursor Evaluate() { return ((ITable)Run("QueryDef")).Search(null, false); }

        private static string Key(object v)
        {
            if (v == null || v is DBNull) return "\u0000";
            if (v is IConvertible && !(v is string) && !(v is DateTime)) return Convert.ToDouble(v, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>Evaluates the query into an in-memory table.</summary>
        internal TableImpl Run(string name)
        {
            var parts = Regex.Split((Tables ?? "").Trim(), @"\s+INNER\s+JOIN\s+", RegexOptions.IgnoreCase);
            var tables = new Dictionary<string, TableImpl>(StringComparer.OrdinalIgnoreCase);
            Func<string, TableImpl> open = n => { var t = (TableImpl)_ws.OpenTable(n.Trim()); tables[n.Trim()] = t; return t; };
            var first = parts[0].Trim();
            var combos = open(first).Rows.Keys.Select(id => new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase) { { first, id } }).ToList();
            Func<Dictionary<string, int>, string, object> value = (c, q) =>
            {
                int dot = q.IndexOf('.');
                var tn = q.Substring(0, dot).Trim(); var t = tables[tn];
                int i = t.FindField(q.Substring(dot + 1).Trim());
                if (i < 0) throw new COMException("field " + q + " does not exist");
                var v = t.ValueOf(c[tn], i);
                return v is DBNull ? null : v;
            };
            foreach (var join in parts.Skip(1))
            {
                var m = Regex.Match(join, @"^\s*(\w+)\s+ON\s+([\w.]+)\s*=\s*([\w.]+)\s*$", RegexOptions.IgnoreCase);
                if (!m.Success) throw new COMException("An invalid SQL statement was used. [" + Tables + "]");
                var tn = m.Groups[1].Value; var t = open(tn);
                string mine = m.Groups[2].Value, other = m.Groups[3].Value;
                if (!mine.StartsWith(tn + ".", StringComparison.OrdinalIgnoreCase)) { var x = mine; mine = other; other = x; }
                int fi = t.FindField(mine.Substring(mine.IndexOf('.') + 1));
                var index = t.Rows.Keys.ToLookup(id => Key(t.ValueOf(id, fi)));
                combos = combos.SelectMany(c => index[Key(value(c, other))].Where(_ => Key(value(c, other)) != "\u0000")
                                                     .Select(id => new Dictionary<string, int>(c, StringComparer.OrdinalIgnoreCase) { { tn, id } })).ToList();
            }
            // Column names: "table.field" always, the bare field name when only one table has it.
            var columns = new List<Tuple<string, string>>();
            foreach (var kv in tables)
                for (int i = 0; i < kv.Value.FieldsImpl.FieldCount; i++)
                {
                    var f = kv.Value.FieldsImpl.get_Field(i);
                    // Geometry and blob fields never become columns, so they cannot be selected or
                    // filtered on, unlike in ArcGIS Engine.
                    if (f.Type != esriFieldType.esriFieldTypeGeometry && f.Type != esriFieldType.esriFieldTypeBlob) columns.Add(Tuple.Create(kv.Key, f.Name));
                }
            Func<string, string> qualify = n =>
            {
                if (n.Contains(".")) return n;
                var hit = columns.Where(c => c.Item2.Equals(n, StringComparison.OrdinalIgnoreCase)).ToList();
                if (hit.Count != 1) throw new COMException("field " + n + " is missing or ambiguous");
                return hit[0].Item1 + "." + hit[0].Item2;
            };
            if (!string.IsNullOrWhiteSpace(WhereClause)) combos = Filter(combos, columns, value);
            var items = (SubFields ?? "*").Trim() == "*" ? columns.Select(c => c.Item1 + "." + c.Item2).ToList() : SubFields.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
            var groupBy = Regex.Match(PostfixClause ?? "", @"GROUP\s+BY\s+(.+?)(?:\s+HAVING\s+(.+))?$", RegexOptions.IgnoreCase);
            bool aggregate = items.Any(IsCount) || groupBy.Success;
            var fields = new FieldsClass();
            foreach (var item in items)
            {
                FieldClass f;
                if (IsCount(item)) f = FieldClass.Make(item, esriFieldType.esriFieldTypeInteger);
                else
                {
                    var q = qualify(item); var t = tables[q.Substring(0, q.IndexOf('.'))];
                    f = (FieldClass)((FieldClass)t.FieldsImpl.get_Field(t.FindField(q.Substring(q.IndexOf('.') + 1)))).Clone();
                    f.Name = item;
                    // An OID field copied into the result becomes a plain, optional integer, and
                    // the result's own row IDs are numbered 1, 2, 3 in output order.
                    if (f.Type == esriFieldType.esriFieldTypeOID) { f.Type = esriFieldType.esriFieldTypeInteger; f.Required = false; }
                }
                f.Computed = ComputedField.None;
                fields.AddField(f);
            }
            var result = new TableImpl(null, name, fields);
            var groups = !aggregate ? combos.Select(c => new List<Dictionary<string, int>> { c })
                       : groupBy.Success ? combos.GroupBy(c => string.Join("\u0001", groupBy.Groups[1].Value.Split(',').Select(g => Key(value(c, qualify(g.Trim())))))).Select(g => g.ToList())
                       : new[] { combos };
            int next = 1;
            foreach (var g in groups)
            {
                if (groupBy.Success && groupBy.Groups[2].Success && !Having(groupBy.Groups[2].Value, g.Count)) continue;
                result.Rows[next++] = items.Select(item => IsCount(item) ? g.Count : g.Count == 0 ? null : value(g[0], qualify(item))).ToArray();
            }
            result.NextOid = next;
            return result;
        }

        private static bool IsCount(string item) { return Regex.IsMatch(item, @"^COUNT\s*\(\s*\*\s*\)$", RegexOptions.IgnoreCase); }

        private static bool Having(string condition, int count)
        {
            var m = Regex.Match(condition, @"COUNT\s*\(\s*\*\s*\)\s*(>=|<=|<>|>|<|=)\s*(\d+)", RegexOptions.IgnoreCase);
            // Only a COUNT(*) compared with a whole number is understood; any other HAVING
            // condition throws a COMException.
            if (!m.Success) throw new COMException("HAVING " + condition + " is not supported by this stand-in");
            int n = int.Parse(m.Groups[2].Value);
            switch (m.Groups[1].Value)
            {
                case ">=": return count >= n; case "<=": return count <= n; case "<>": return count != n;
                case ">": return count > n; case "<": return count < n; default: return count == n;
            }
        }

        private List<Dictionary<string, int>> Filter(List<Dictionary<string, int>> combos, List<Tuple<string, string>> columns, Func<Dictionary<string, int>, string, object> value)
        {
            var dt = new DataTable { CaseSensitive = false, Locale = CultureInfo.InvariantCulture };
            foreach (var c in columns) dt.Columns.Add(c.Item1 + "." + c.Item2, typeof(object));
            var where = Regex.Replace(WhereClause, @"\b(\w+)\.(\w+)\b", m => columns.Any(c => c.Item1.Equals(m.Groups[1].Value, StringComparison.OrdinalIgnoreCase)) ? "[" + m.Value + "]" : m.Value);
            foreach (var c in columns.GroupBy(x => x.Item2, StringComparer.OrdinalIgnoreCase).Where(g => g.Count() == 1).Select(g => g.First()))
                where = Regex.Replace(where, @"(?<![\[.\w])" + Regex.Escape(c.Item2) + @"\b(?![\].])", "[" + c.Item1 + "." + c.Item2 + "]", RegexOptions.IgnoreCase);
            for (int i = 0; i < combos.Count; i++)
            {
                var row = dt.NewRow();
                foreach (var c in columns) row[c.Item1 + "." + c.Item2] = value(combos[i], c.Item1 + "." + c.Item2) ?? DBNull.Value;
                dt.Rows.Add(row);
            }
            dt.Columns.Add("\u0001i", typeof(int));
            for (int i = 0; i < combos.Count; i++) dt.Rows[i]["\u0001i"] = i;
            try { return dt.Select(FilterEval.Translate(where)).Select(r => combos[(int)r["\u0001i"]]).ToList(); }
            catch (Exception ex) when (ex is EvaluateException || ex is SyntaxErrorException || ex is InvalidExpressionException)
            {
                throw new COMException("An invalid SQL statement was used. [" + WhereClause + "] " + ex.Message, unchecked((int)0x80040358));
            }
        }
    }

    /// <summary>Name of a query table; opening it evaluates the query definition.</summary>
    public class TableQueryNameClass : DatasetNameBase, IQueryName2
    {
        public IQueryDef QueryDef { get; set; }
        public string PrimaryKey { get; set; }
        public override esriDatasetType Type { get { return esriDatasetType.esriDTTable; } }
        public override object Open() { return ((QueryDefImpl)QueryDef).Run(Name); }
    }
}
