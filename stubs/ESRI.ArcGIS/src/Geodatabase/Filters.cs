// Stand-in for ArcGIS Engine (not available here): query and spatial filters; where clauses are evaluated
// with System.Data row-filter expressions, spatial relations with NetTopologySuite predicates.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Geometry;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geodatabase
{
    public class QueryFilter : IQueryFilter, IQueryFilterDefinition2
    {
        private string _subFields = "*";
        private readonly Dictionary<string, ISpatialReference> _outSr = new Dictionary<string, ISpatialReference>(StringComparer.OrdinalIgnoreCase);

        public string WhereClause { get; set; }
        public string SubFields { get { return _subFields; } set { _subFields = string.IsNullOrWhiteSpace(value) ? "*" : value; } }
        public void AddField(string subField)
        {
            if (_subFields == "*" || _subFields.Length == 0) _subFields = subField; else _subFields += "," + subField;
        }
        public ISpatialReference get_OutputSpatialReference(string fieldName) { ISpatialReference sr; _outSr.TryGetValue(fieldName ?? "", out sr); return sr; }
        public void set_OutputSpatialReference(string fieldName, ISpatialReference outputSpatialReference) { _outSr[fieldName ?? ""] = outputSpatialReference; }
        public string PostfixClause { get; set; }
    }

    public class SpatialFilter : QueryFilterClass, ISpatialFilter
    {
        public IGeometry Geometry { get; set; }
        public string GeometryField { get; set; }
        public esriSpatialRelEnum SpatialRel { get; set; }
        public string SpatialRelDescription { get; set; }
        public esriSearchOrder SearchOrder { get; set; }
    }

    /// <summary>Evaluates filters against the rows of a table.</summary>
    internal static class FilterEval
    {
        internal static List<int> Query(TableImpl t, IQueryFilter filter)
        {
            IEnumerable<int> ids = t.Rows.Keys;
            var sf = filter as ISpatialFilter;
            if (sf != null && sf.Geometry != null && t is FeatureClassImpl) ids = Spatial((FeatureClassImpl)t, sf);
            var list = ids.ToList();
            var def = filter as IQueryFilterDefinition;
            var where = filter == null ? null : filter.WhereClause;
            var postfix = def == null ? null : def.PostfixClause;
            // A postfix that is not an ORDER BY (e.g. "AND (...)") continues the where clause, as it does in SQL.
            if (!string.IsNullOrWhiteSpace(postfix) && !Regex.IsMatch(postfix, @"^\s*ORDER\s+BY\b", RegexOptions.IgnoreCase))
            {
                where = (string.IsNullOrWhiteSpace(where) ? "1=1" : "(" + where + ")") + " " + postfix;
                postfix = null;
            }
            if (!string.IsNullOrWhiteSpace(where)) list = Where(t, list, where);
            if (!string.IsNullOrWhiteSpace(postfix)) list = OrderBy(t, list, postfix);
            return list;
        }

        #region where clause
        internal static List<int> Where(TableImpl t, List<int> ids, string where)
        {
            var dt = new DataTable { CaseSensitive = true, Locale = CultureInfo.InvariantCulture };
            var cols = new List<int>();
            for (int i = 0; i < t.FieldsImpl.FieldCount; i++)
            {
                var f = t.FieldsImpl.get_Field(i);
                var type = ClrType(f.Type);
                if (type == null || dt.Columns.Contains(f.Name)) continue;
                dt.Columns.Add(f.Name, type);
                cols.Add(i);
            }
            var oidCol = dt.Columns.Add("\u0001oid", typeof(int));
            foreach (var id in ids)
            {
                var values = new object[cols.Count + 1];
                for (int k = 0; k < cols.Count; k++) values[k] = ToColumn(t.ValueOf(id, cols[k]), dt.Columns[k].DataType);
                values[cols.Count] = id;
                dt.Rows.Add(values);
            }
            DataRow[] rows;
            // A where clause can be evaluated here only if, once Translate and SqlFunctions have
            // rewritten it, it is a valid DataColumn expression. Geodatabase SQL functions such as
            // UPPER or LOWER have no row-filter equivalent. A clause using them therefore ends in
            // the COMException below, whereas ArcGIS evaluates it.
            try { rows = dt.Select(Translate(SqlFunctions(dt, where, t.Ws != null && t.Ws.PathName.EndsWith(".mdb", StringComparison.OrdinalIgnoreCase)))); }
            catch (Exception ex) when (ex is EvaluateException || ex is SyntaxErrorException || ex is InvalidExpressionException || ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException)
            {
                throw new COMException("An invalid SQL statement was used. [" + where + "] " + ex.Message, unchecked((int)0x80040358));
            }
            return rows.Select(r => (int)r[oidCol]).ToList();
        }

        private const string SqlName = @"(""[^""]+""|\[[^\]]+\]|[\w.]+)";

        /// <summary>
        /// Works out SQL's LIKE (spaces count, % and _ anywhere in the pattern) and TRIM(BOTH 'c' FROM name) per row
        /// into helper columns that the row filter then reads: the row filter's own LIKE drops trailing spaces and takes
        /// wildcards only at the ends, and it has no TRIM(BOTH). A personal geodatabase's wildcards are * and ?.
        /// </summary>
        private static string SqlFunctions(DataTable dt, string where, bool personal)
        {
            Func<string, Type, Func<string, object>, string> helper = (operand, type, f) =>
            {
                var source = dt.Columns[operand.Trim('"', '[', ']')];
                if (source == null) throw new EvaluateException("Cannot find column [" + operand + "].");
                var col = dt.Columns.Add("\u0001h" + dt.Columns.Count, type);
                foreach (DataRow r in dt.Rows) r[col] = r[source] is DBNull ? DBNull.Value : f(Convert.ToString(r[source], CultureInfo.InvariantCulture));
                return "[" + col.ColumnName + "]";
            };
            where = Regex.Replace(where, @"\bTRIM\s*\(\s*BOTH\s+'(.)'\s+FROM\s+" + SqlName + @"\s*\)",
                m => helper(m.Groups[2].Value, typeof(string), v => v.Trim(m.Groups[1].Value[0])), RegexOptions.IgnoreCase);
            return Regex.Replace(where, SqlName + @"\s+(NOT\s+)?LIKE\s+'((?:[^']|'')*)'", m =>
            {
                var escaped = Regex.Escape(m.Groups[3].Value.Replace("''", "'"));
                var pattern = new Regex("^" + (personal ? escaped.Replace(@"\*", ".*").Replace(@"\?", ".") : escaped.Replace("%", ".*").Replace("_", ".")) + "$",
                    RegexOptions.Singleline | (dt.CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase));
                return "(" + helper(m.Groups[1].Value, typeof(bool), v => pattern.IsMatch(v)) + (m.Groups[2].Success ? " = false)" : " = true)");
            }, RegexOptions.IgnoreCase);
        }

        private static object ToColumn(object v, Type type)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            try { return type == typeof(string) ? Convert.ToString(v, CultureInfo.InvariantCulture) : Convert.ChangeType(v, type, CultureInfo.InvariantCulture); }
            catch (Exception) { return DBNull.Value; }
        }

        internal static Type ClrType(esriFieldType type)
        {
            switch (type)
            {
                case esriFieldType.esriFieldTypeSmallInteger: return typeof(short);
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeOID: return typeof(int);
                case esriFieldType.esriFieldTypeSingle: return typeof(float);
                case esriFieldType.esriFieldTypeDouble: return typeof(double);
                case esriFieldType.esriFieldTypeDate: return typeof(DateTime);
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeGUID:
                case esriFieldType.esriFieldTypeGlobalID:
                case esriFieldType.esriFieldTypeXML: return typeof(string);
                default: return null;
            }
        }

        /// <summary>
        /// Rewrites geodatabase SQL into a DataColumn expression: "quoted" and [bracketed] names become [names],
        /// date literals become #dates#, and a few SQL functions take their row-filter names.
        /// </summary>
        internal static string Translate(string where)
        {
            var sb = new StringBuilder();
            int i = 0;
            while (i < where.Length)
            {
                char c = where[i];
                if (c == '\'')
                {
                    int j = i + 1;
                    while (j < where.Length && !(where[j] == '\'' && (j + 1 >= where.Length || where[j + 1] != '\''))) j += where[j] == '\'' ? 2 : 1;
                    sb.Append(where, i, Math.Min(j + 1, where.Length) - i);
                    i = j + 1;
                }
                else if (c == '"')
                {
                    int j = where.IndexOf('"', i + 1);
                    if (j < 0) throw new SyntaxErrorException("unclosed quoted name");
                    sb.Append('[').Append(where, i + 1, j - i - 1).Append(']');
                    i = j + 1;
                }
                else if (c == '[')
                {
                    int j = where.IndexOf(']', i + 1);
                    if (j < 0) throw new SyntaxErrorException("unclosed bracketed name");
                    sb.Append(where, i, j - i + 1);
                    i = j + 1;
                }
                else { sb.Append(c); i++; }
            }
            var s = sb.ToString();
            s = Regex.Replace(s, @"\b(date|timestamp)\s*'([^']*)'", m => "#" + m.Groups[2].Value + "#", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"!=", "<>");
            s = Regex.Replace(s, @"\bCHAR_LENGTH\s*\(", "LEN(", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\bSUBSTRING\s*\(([^()]*?)\s+FROM\s+([^()]*?)\s+FOR\s+([^()]*?)\)", "SUBSTRING($1, $2, $3)", RegexOptions.IgnoreCase);
            return s;
        }

        private static List<int> OrderBy(TableImpl t, List<int> ids, string postfix)
        {
            var m = Regex.Match(postfix, @"ORDER\s+BY\s+(.+)$", RegexOptions.IgnoreCase);
            if (!m.Success) return ids;
            IOrderedEnumerable<int> ordered = null;
            foreach (var term in m.Groups[1].Value.Split(','))
            {
                var parts = term.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int idx = t.FieldsImpl.FindField(parts[0].Trim('"', '[', ']'));
                if (idx < 0) throw new COMException("An invalid SQL statement was used. [" + postfix + "]");
                bool desc = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
                Func<int, object> key = id => { var v = t.ValueOf(id, idx); return v is DBNull ? null : v; };
                var cmp = Comparer<object>.Create(CompareValues);
                ordered = ordered == null ? (desc ? ids.OrderByDescending(key, cmp) : ids.OrderBy(key, cmp))
                                          : (desc ? ordered.ThenByDescending(key, cmp) : ordered.ThenBy(key, cmp));
            }
            return ordered == null ? ids : ordered.ToList();
        }

        private static int CompareValues(object a, object b)
        {
            if (a == null) return b == null ? 0 : -1;
            if (b == null) return 1;
            if (a is IComparable && a.GetType() == b.GetType()) return ((IComparable)a).CompareTo(b);
            double x, y;
            if (double.TryParse(Convert.ToString(a, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
                double.TryParse(Convert.ToString(b, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out y)) return x.CompareTo(y);
            return string.CompareOrdinal(a.ToString(), b.ToString());
        }
        #endregion

        #region spatial relation
        private static IEnumerable<int> Spatial(FeatureClassImpl fc, ISpatialFilter sf)
        {
            var query = (GeometryBase)sf.Geometry;
            var members = query is GeometryBagClass ? ((GeometryBagClass)query).Items.Cast<GeometryBase>().Where(g => !g.IsEmpty).ToList() : new List<GeometryBase> { query };
            var result = new SortedSet<int>();
            foreach (var member in members)
            {
                var q = member.ToNts();
                if (q.IsEmpty) continue;
                var prepared = NetTopologySuite.Geometries.Prepared.PreparedGeometryFactory.Prepare(q);
                foreach (var id in fc.Index.Query(q.EnvelopeInternal))
                {
                    if (result.Contains(id)) continue;
                    var shape = fc.ShapeOf(id);
                    if (shape == null || shape.IsEmpty) continue;
                    var g = shape.ToNts();
                    if (Test(sf.SpatialRel, sf.SpatialRelDescription, q, prepared, g)) result.Add(id);
                }
            }
            return result;
        }

        /// <summary>The relation is read as "query geometry REL feature geometry".</summary>
        internal static bool Test(esriSpatialRelEnum rel, string description, NG.Geometry q, NetTopologySuite.Geometries.Prepared.IPreparedGeometry pq, NG.Geometry g)
        {
            switch (rel)
            {
                case esriSpatialRelEnum.esriSpatialRelEnvelopeIntersects:
                case esriSpatialRelEnum.esriSpatialRelIndexIntersects: return q.EnvelopeInternal.Intersects(g.EnvelopeInternal);
                case esriSpatialRelEnum.esriSpatialRelTouches: return pq.Touches(g);
                case esriSpatialRelEnum.esriSpatialRelOverlaps: return pq.Overlaps(g);
                case esriSpatialRelEnum.esriSpatialRelCrosses: return pq.Crosses(g);
                case esriSpatialRelEnum.esriSpatialRelWithin: return pq.Within(g);
                case esriSpatialRelEnum.esriSpatialRelContains: return pq.Contains(g);
                case esriSpatialRelEnum.esriSpatialRelRelation: return q.Relate(g, Nts.RelatePattern(description));
                default: return pq.Intersects(g);
            }
        }
        #endregion
    }
}

namespace ESRI.ArcGIS.Geodatabase
{
    public class QueryFilterClass : QueryFilter { }
}

namespace ESRI.ArcGIS.Geodatabase
{
    public class SpatialFilterClass : SpatialFilter { }
}
