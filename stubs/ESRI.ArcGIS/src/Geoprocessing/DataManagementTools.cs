// Stand-in for ArcGIS Engine (not available here): the data management tools the code runs
// (ESRI.ArcGIS.DataManagementTools), carried out on the data with NetTopologySuite and System.Data expressions.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.DataManagementTools
{
    using ESRI.ArcGIS.Geoprocessor;

    /// <summary>
    /// Sets a field from an expression: !field! (Python) or [field] (VB) name values, !shape.area!, !shape.length!,
    /// !shape.geodesicArea@unit! and !shape.geodesicLength@unit! shape values; round(x, n) and the row-filter
    /// operators work on them.
    /// </summary>
    public class CalculateField : GPTool
    {
        public object in_table { get; set; }
        public object field { get; set; }
        public object expression { get; set; }
        /// <summary>
        /// expression_type is never read: both the !field! and [field] forms are accepted whatever
        /// it says, and the expression is evaluated as a System.Data DataTable expression, not by
        /// Python or VBScript as ArcGIS does.
        /// </summary>
        public object expression_type { get; set; }
        public object code_block { get; set; }
        public override string ToolName { get { return "CalculateField"; } }

        internal override object Run(Geoprocessor gp)
        {
            // ArcGIS runs the functions defined in a code block; this stub throws as soon as one
            // is given.
            if (!string.IsNullOrWhiteSpace(Convert.ToString(code_block))) throw new NotSupportedException("code blocks cannot be run by this stand-in");
            var table = Overlay.OpenTable(in_table);
            int index = table.FindField(Convert.ToString(field));
            if (index < 0) throw new ArgumentException("field " + field + " does not exist");
            var layer = in_table as IFeatureLayer;
            var cursor = layer != null ? (ICursor)layer.Search(null, false) : table.Search(null, false);
            var ids = new List<int>();
            for (var r = cursor.NextRow(); r != null; r = cursor.NextRow()) ids.Add(r.OID);
            var update = table.Update(null, false);
            for (var row = update.NextRow(); row != null; row = update.NextRow())
            {
                if (!ids.Contains(row.OID)) continue;
                var v = Evaluate(Convert.ToString(expression), row);
                row.set_Value(index, v);
                update.UpdateRow(row);
            }
            update.Flush();
            return in_table;
        }

        internal static object Evaluate(string expr, IRow row)
        {
            var tokens = new List<object>();
            var text = Regex.Replace(expr.Trim(), @"!([^!]+)!|\[([^\]]+)\]", m =>
            {
                tokens.Add(Value(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value, row));
                return "\u0001" + (tokens.Count - 1) + "\u0001";
            });
            var single = Regex.Match(text, "^\u0001(\\d+)\u0001$");
            if (single.Success) return tokens[int.Parse(single.Groups[1].Value)];
            var literal = Regex.Replace(text, "\u0001(\\d+)\u0001", m => Literal(tokens[int.Parse(m.Groups[1].Value)]));
            return Compute(literal);
        }

        private static object Compute(string text)
        {
            var m = Regex.Match(text, @"\bround\s*\(", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                int depth = 0, end = m.Index + m.Length - 1, comma = -1;
                for (int i = end; i < text.Length; i++)
                {
                    if (text[i] == '(') depth++;
                    else if (text[i] == ')' && --depth == 0) { end = i; break; }
                    else if (text[i] == ',' && depth == 1) comma = i;
                }
                var inner = comma < 0 ? text.Substring(m.Index + m.Length, end - m.Index - m.Length) : text.Substring(m.Index + m.Length, comma - m.Index - m.Length);
                int digits = comma < 0 ? 0 : Convert.ToInt32(Compute(text.Substring(comma + 1, end - comma - 1)));
                var value = Math.Round(Convert.ToDouble(Compute(inner), CultureInfo.InvariantCulture), digits, MidpointRounding.AwayFromZero);
                return Compute(text.Substring(0, m.Index) + value.ToString("R", CultureInfo.InvariantCulture) + text.Substring(end + 1));
            }
            var t = text.Trim();
            if (t.Length > 1 && (t[0] == '"' && t[t.Length - 1] == '"') && t.IndexOf('"', 1) == t.Length - 1) return t.Substring(1, t.Length - 2);
            return new DataTable { Locale = CultureInfo.InvariantCulture }.Compute(t.Replace('"', '\''), null);
        }

        private static string Literal(object v)
        {
            if (v == null || v is DBNull) return "0";
            if (v is string) return "'" + ((string)v).Replace("'", "''") + "'";
            if (v is DateTime) return "#" + ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "#";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        private static object Value(string name, IRow row)
        {
            var m = Regex.Match(name.Trim(), @"^shape\.(\w+)(?:@(\w+))?$", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                int i = row.Fields.FindField(name.Trim());
                if (i < 0) throw new ArgumentException("field " + name + " does not exist");
                var v = row.get_Value(i);
                return v is DBNull ? null : v;
            }
            var shape = ((IFeature)row).Shape as GeometryBase;
            if (shape == null || shape.IsEmpty) return null;
            var unit = m.Groups[2].Success ? m.Groups[2].Value.ToLowerInvariant() : "";
            double k = unit.Contains("kilometer") ? 1e-3 : unit.Contains("hectare") ? 1e-2 : 1;
            switch (m.Groups[1].Value.ToLowerInvariant())
            {
                case "area": return shape.ToNts().Area;
                case "length": return shape.ToNts().Length;
                case "geodesicarea":
                    var poly = shape as Polygon;
                    var planar = shape.SpatialReference is IProjectedCoordinateSystem || shape.SpatialReference is IGeographicCoordinateSystem;
                    return (poly != null && planar ? poly.get_AreaGeodetic(esriGeodeticType.esriGeodeticTypeGeodesic, null) : shape.ToNts().Area) * k * k;
                case "geodesiclength": return SpatialReferences.GeodesicLength(shape) * k;
                default: throw new NotSupportedException("shape property " + m.Groups[1].Value + " is not computed by this stand-in");
            }
        }
    }

    /// <summary>Adds a field (TEXT, SHORT, LONG, FLOAT, DOUBLE, DATE) to a table.</summary>
    public class AddField : GPTool
    {
        public object in_table { get; set; }
        public object field_name { get; set; }
        public object field_type { get; set; }
        public object field_length { get; set; }
        public override string ToolName { get { return "AddField"; } }

        internal override object Run(Geoprocessor gp)
        {
            esriFieldType type;
            switch (Key(field_type, "TEXT"))
            {
                case "SHORT": type = esriFieldType.esriFieldTypeSmallInteger; break;
                case "LONG": type = esriFieldType.esriFieldTypeInteger; break;
                case "FLOAT": type = esriFieldType.esriFieldTypeSingle; break;
                case "DOUBLE": type = esriFieldType.esriFieldTypeDouble; break;
                case "DATE": type = esriFieldType.esriFieldTypeDate; break;
                case "TEXT": type = esriFieldType.esriFieldTypeString; break;
                // ArcGIS also accepts other types, such as BLOB, GUID and RASTER, and takes
                // precision, scale, alias and nullability parameters; here other types throw and
                // those parameters do not exist.
                default: throw new ArgumentException("field type " + field_type + " is not known");
            }
            var f = FieldClass.Make(Convert.ToString(field_name), type, type == esriFieldType.esriFieldTypeString ? (field_length == null ? 255 : Convert.ToInt32(field_length)) : 0);
            Overlay.OpenTable(in_table).AddField(f);
            return in_table;
        }
    }

    /// <summary>Merges features with equal values of the dissolve fields, with summary statistics.</summary>
    public class Dissolve : GPTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        public object dissolve_field { get; set; }
        public object statistics_fields { get; set; }
        public object multi_part { get; set; }
        public override string ToolName { get { return "Dissolve"; } }

        internal override object Run(Geoprocessor gp)
        {
            var src = Overlay.Input(in_features);
            var keys = Convert.ToString(dissolve_field ?? "").Split(';').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
            var keyIdx = keys.Select(k => { int i = src.Fc.FindField(k); if (i < 0) throw new ArgumentException("field " + k + " does not exist"); return i; }).ToList();
            var stats = Convert.ToString(statistics_fields ?? "").Split(';').Select(s => s.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Where(p => p.Length == 2).ToList();
            var fields = Overlay.NewFields(src.Fc.ShapeType, src.Sr);
            var keyNames = keyIdx.Select(i => { var c = (FieldClass)((FieldClass)src.Fc.Fields.get_Field(i)).Clone(); c.Required = false; return Overlay.AddField(fields, c); }).ToList();
            var statNames = new List<string>();
            foreach (var s in stats)
            {
                var stat = s[1].ToUpperInvariant();
                int i = src.Fc.FindField(s[0]);
                if (i < 0) throw new ArgumentException("field " + s[0] + " does not exist");
                var f = stat == "FIRST" || stat == "LAST" ? (FieldClass)((FieldClass)src.Fc.Fields.get_Field(i)).Clone()
                      : FieldClass.Make("", stat == "COUNT" ? esriFieldType.esriFieldTypeInteger : esriFieldType.esriFieldTypeDouble);
                f.Name = stat + "_" + src.Fc.Fields.get_Field(i).Name; f.Required = false;
                statNames.Add(Overlay.AddField(fields, f));
            }
            bool single = Key(multi_part, "MULTI_PART") == "SINGLE_PART";
            var target = Overlay.Create(Convert.ToString(out_feature_class), fields, gp.OverwriteOutput);
            var cursor = target.Insert(true);
            foreach (var group in src.Features.GroupBy(f => string.Join("\u0001", keyIdx.Select(i => Convert.ToString(f.get_Value(i), CultureInfo.InvariantCulture)))))
            {
                var merged = Overlay.UnionAll(group.Select(Overlay.G));
                var shapes = single ? Nts.Flatten(merged).ToList() : new List<NG.Geometry> { merged };
                foreach (var g in shapes)
                {
                    var buffer = target.CreateFeatureBuffer();
                    buffer.Shape = Nts.ToEsri(g, src.Sr, target.ShapeType);
                    for (int k = 0; k < keyIdx.Count; k++) buffer.set_Value(target.Fields.FindField(keyNames[k]), group.First().get_Value(keyIdx[k]));
                    for (int k = 0; k < stats.Count; k++)
                    {
                        int i = src.Fc.FindField(stats[k][0]);
                        var values = group.Select(f => f.get_Value(i)).Where(v => v != null && !(v is DBNull)).ToList();
                        buffer.set_Value(target.Fields.FindField(statNames[k]), Statistic(stats[k][1].ToUpperInvariant(), values));
                    }
                    cursor.InsertFeature(buffer);
                }
            }
            cursor.Flush();
            return out_feature_class;
        }

        private static object Statistic(string stat, List<object> values)
        {
            if (stat == "COUNT") return values.Count;
            if (stat == "FIRST") return values.FirstOrDefault();
            if (stat == "LAST") return values.LastOrDefault();
            var d = values.Select(v => Convert.ToDouble(v, CultureInfo.InvariantCulture)).ToList();
            if (d.Count == 0) return null;
            switch (stat)
            {
                case "SUM": return d.Sum();
                case "MEAN": return d.Average();
                case "MIN": return d.Min();
                case "MAX": return d.Max();
                case "RANGE": return d.Max() - d.Min();
                case "STD": var mean = d.Average(); return Math.Sqrt(d.Sum(x => (x - mean) * (x - mean)) / d.Count);
                default: throw new NotSupportedException("statistic " + stat + " is not computed by this stand-in");
            }
        }
    }

    /// <summary>One output feature per part of each input feature; ORIG_FID names the source feature.</summary>
    public class MultipartToSinglepart : GPTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        public override string ToolName { get { return "MultipartToSinglepart"; } }

        internal override object Run(Geoprocessor gp)
        {
            var src = Overlay.Input(in_features);
            var fields = Overlay.NewFields(src.Fc.ShapeType, src.Sr);
            var block = Overlay.AddBlock(fields, src, false, true);
            var orig = Overlay.AddField(fields, FieldClass.Make("ORIG_FID", esriFieldType.esriFieldTypeInteger));
            var target = Overlay.Create(Convert.ToString(out_feature_class), fields, gp.OverwriteOutput);
            var cursor = target.Insert(true);
            foreach (var f in src.Features)
                foreach (var part in Nts.Flatten(Overlay.G(f)))
                {
                    var buffer = target.CreateFeatureBuffer();
                    buffer.Shape = Nts.ToEsri(part, src.Sr, target.ShapeType);
                    block.Put(buffer, target.Fields, f);
                    buffer.set_Value(target.Fields.FindField(orig), f.OID);
                    cursor.InsertFeature(buffer);
                }
            cursor.Flush();
            return out_feature_class;
        }
    }

    /// <summary>Appends the features of several inputs of one kind into a new feature class; fields match by name.</summary>
    public class Merge : GPTool
    {
        public object inputs { get; set; }
        public object output { get; set; }
        public override string ToolName { get { return "Merge"; } }

        internal override object Run(Geoprocessor gp)
        {
            var srcs = Overlay.Many(inputs).Select(i => Overlay.Input(i)).ToList();
            if (srcs.Count == 0) throw new ArgumentException("Merge needs inputs");
            var fields = Overlay.NewFields(srcs[0].Fc.ShapeType, srcs[0].Sr);
            foreach (var s in srcs)
                for (int i = 0; i < s.Fc.Fields.FieldCount; i++)
                {
                    var f = (FieldClass)s.Fc.Fields.get_Field(i);
                    if (f.Type == esriFieldType.esriFieldTypeOID || f.Type == esriFieldType.esriFieldTypeGeometry || f.Computed != ComputedField.None || fields.FindField(f.Name) >= 0) continue;
                    var c = (FieldClass)f.Clone(); c.Required = false; fields.AddField(c);
                }
            var target = Overlay.Create(Convert.ToString(output), fields, gp.OverwriteOutput);
            var cursor = target.Insert(true);
            foreach (var s in srcs)
                foreach (var f in s.All)
                {
                    var buffer = target.CreateFeatureBuffer();
                    if (f.Shape != null && !f.Shape.IsEmpty) buffer.Shape = Nts.ToEsri(Overlay.G(f), srcs[0].Sr, target.ShapeType);
                    for (int i = 0; i < s.Fc.Fields.FieldCount; i++)
                    {
                        var fd = (FieldClass)s.Fc.Fields.get_Field(i);
                        if (fd.Type == esriFieldType.esriFieldTypeOID || fd.Type == esriFieldType.esriFieldTypeGeometry || fd.Computed != ComputedField.None) continue;
                        buffer.set_Value(target.Fields.FindField(fd.Name), f.get_Value(i));
                    }
                    cursor.InsertFeature(buffer);
                }
            cursor.Flush();
            return output;
        }
    }

    /// <summary>Copies a feature class to a new path.</summary>
    public class Copy : GPTool
    {
        public object in_data { get; set; }
        public object out_data { get; set; }
        public override string ToolName { get { return "Copy"; } }

        internal override object Run(Geoprocessor gp)
        {
            var merge = new Merge { inputs = new List<object> { in_data }, output = out_data };
            return ((IRunnableTool)merge).Run(gp);
        }
    }

    /// <summary>
    /// Writes a table (CLASS, FEATURE_ID, PROBLEM) of the geometry problems of the input features: null geometry,
    /// empty parts, short segments (below the XY tolerance) and self intersections.
    /// </summary>
    public class CheckGeometry : GPTool
    {
        public object in_features { get; set; }
        public object out_table { get; set; }
        public override string ToolName { get { return "CheckGeometry"; } }

        internal override object Run(Geoprocessor gp)
        {
            // ArcGIS reports further kinds of problems, such as incorrect ring ordering; only the
            // four kinds in Problems are found by this stub.
            var fields = new FieldsClass();
            fields.AddField(FieldClass.Make("CLASS", esriFieldType.esriFieldTypeString, 255));
            fields.AddField(FieldClass.Make("FEATURE_ID", esriFieldType.esriFieldTypeInteger));
            fields.AddField(FieldClass.Make("PROBLEM", esriFieldType.esriFieldTypeString, 255));
            var findings = new List<Tuple<string, int, string>>();
            foreach (var input in Overlay.Many(in_features))
            {
                var src = Overlay.Input(input);
                var tol = src.Sr as ISpatialReferenceTolerance;
                double minLength = tol == null ? 0.001 : tol.XYTolerance;
                foreach (var f in src.All)
                    foreach (var p in Problems(f.Shape as GeometryBase, minLength)) findings.Add(Tuple.Create(src.Name, f.OID, p));
            }
            var table = Overlay.CreateTable(Convert.ToString(out_table), fields, gp.OverwriteOutput);
            var cursor = table.Insert(true);
            foreach (var x in findings)
            {
                var row = table.CreateRowBuffer();
                row.set_Value(table.FindField("CLASS"), x.Item1);
                row.set_Value(table.FindField("FEATURE_ID"), x.Item2);
                row.set_Value(table.FindField("PROBLEM"), x.Item3);
                cursor.InsertRow(row);
            }
            cursor.Flush();
            return out_table;
        }

        private static IEnumerable<string> Problems(GeometryBase shape, double minLength)
        {
            if (shape == null || shape.IsEmpty) { yield return "null geometry"; yield break; }
            var v = shape as VertexGeometry;
            if (v != null)
            {
                int min = shape is Polygon ? 3 : 2;
                if (v.Parts.Any(p => p.Count < min)) yield return "empty part";
                if (v.Parts.Any(p => Enumerable.Range(1, Math.Max(0, p.Count - 1)).Any(i => Math.Sqrt(Math.Pow(p[i].X - p[i - 1].X, 2) + Math.Pow(p[i].Y - p[i - 1].Y, 2)) < minLength)))
                    yield return "short segment";
            }
            var g = shape.ToNts();
            bool bad = g.Dimension == NG.Dimension.Surface ? !g.IsValid : g.Dimension == NG.Dimension.Curve && !g.IsSimple;
            if (bad) yield return "self intersections";
        }
    }

    /// <summary>Creates a topology in a feature dataset named by its path.</summary>
    public class CreateTopology : GPTool
    {
        public object in_dataset { get; set; }
        public object out_name { get; set; }
        public object in_cluster_tolerance { get; set; }
        public override string ToolName { get { return "CreateTopology"; } }

        internal override object Run(Geoprocessor gp)
        {
            string dataset, name;
            var fw = Overlay.OpenWorkspace(Convert.ToString(in_dataset), out dataset, out name);
            var container = (ITopologyContainer)fw.OpenFeatureDataset(name);
            double tol = Overlay.Distance(in_cluster_tolerance);
            container.CreateTopology(Convert.ToString(out_name), double.IsNaN(tol) ? container.DefaultClusterTolerance : tol, -1, "");
            return Convert.ToString(in_dataset) + "\\" + out_name;
        }

        internal static ITopology Open(object path)
        {
            string dataset, name;
            var fw = Overlay.OpenWorkspace(Convert.ToString(path), out dataset, out name);
            if (dataset == null) throw new ArgumentException("a topology path names its feature dataset: " + path);
            var topology = ((ITopologyContainer)fw.OpenFeatureDataset(dataset)).get_TopologyByName(name);
            if (topology == null) throw new ArgumentException("topology " + path + " does not exist");
            return topology;
        }
    }

    /// <summary>
    /// Adds a feature class to a topology with weight 5 and both XY and Z rank fixed at 1; the
    /// ArcGIS tool takes xy_rank and z_rank parameters, which this class does not have.
    /// </summary>
    public class AddFeatureClassToTopology : GPTool
    {
        public object in_topology { get; set; }
        public object in_featureclass { get; set; }
        public override string ToolName { get { return "AddFeatureClassToTopology"; } }

        internal override object Run(Geoprocessor gp)
        {
            CreateTopology.Open(in_topology).AddClass(Overlay.Open(in_featureclass), 5, 1, 1, false);
            return in_topology;
        }
    }

    /// <summary>Adds a rule, named as in ArcGIS (e.g. "Must Not Overlap (Area)"), to a topology.</summary>
    public class AddRuleToTopology : GPTool
    {
        public object in_topology { get; set; }
        public object rule_type { get; set; }
        public object in_featureclass { get; set; }
        public object in_featureclass2 { get; set; }
        public override string ToolName { get { return "AddRuleToTopology"; } }

        internal override object Run(Geoprocessor gp)
        {
            var topology = CreateTopology.Open(in_topology);
            var origin = (IObjectClass)Overlay.Open(in_featureclass);
            var second = string.IsNullOrWhiteSpace(Convert.ToString(in_featureclass2)) ? origin : (IObjectClass)Overlay.Open(in_featureclass2);
            var rule = new TopologyRuleClass
            {
                TopologyRuleType = TopologyRules.ByName(Convert.ToString(rule_type)), OriginClassID = origin.ObjectClassID, DestinationClassID = second.ObjectClassID,
                AllOriginSubtypes = true, AllDestinationSubtypes = true, Name = Convert.ToString(rule_type)
            };
            ((ITopologyRuleContainer)topology).AddRule(rule);
            return in_topology;
        }
    }

    /// <summary>
    /// The ArcGIS tool's visible_extent parameter is absent; the full topology extent is always
    /// validated, as with the ArcGIS default.
    /// </summary>
    public class ValidateTopology : GPTool
    {
        public object in_topology { get; set; }
        public override string ToolName { get { return "ValidateTopology"; } }

        internal override object Run(Geoprocessor gp)
        {
            var topology = CreateTopology.Open(in_topology);
            var extent = ((IGeoDataset)topology).Extent;
            if (extent.IsEmpty) return in_topology;
            extent.Expand(1, 1, false);
            topology.ValidateTopology(extent);
            return in_topology;
        }
    }
}
