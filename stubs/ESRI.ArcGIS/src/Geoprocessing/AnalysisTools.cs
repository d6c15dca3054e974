// Stand-in for ArcGIS Engine (not available here): the analysis tools the code runs (ESRI.ArcGIS.AnalysisTools),
// each carried out on the input features with NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geoprocessor
{
    /// <summary>Common part of the stand-in tools: parameters are the tool's public properties.</summary>
    public abstract class GPTool : IGPProcess, IRunnableTool
    {
        public abstract string ToolName { get; }
        public virtual string Alias { get { return "management"; } }
        public object[] ParameterInfo { get { return GetType().GetProperties().Where(p => p.DeclaringType == GetType()).Select(p => p.GetValue(this, null)).ToArray(); } }
        object IRunnableTool.Run(Geoprocessor gp) { return Run(gp); }
        internal abstract object Run(Geoprocessor gp);

        internal static string Key(object value, string fallback) { var s = Convert.ToString(value); return string.IsNullOrWhiteSpace(s) ? fallback : s.Trim().ToUpperInvariant(); }
    }
}

namespace ESRI.ArcGIS.AnalysisTools
{
    using ESRI.ArcGIS.Geoprocessor;

    /// <summary>Copies the features matching a where clause.</summary>
    public class Select : GPTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        public object where_clause { get; set; }
        public override string ToolName { get { return "Select"; } }
        public override string Alias { get { return "analysis"; } }

        internal override object Run(Geoprocessor gp)
        {
            var src = Overlay.Input(in_features, Convert.ToString(where_clause));
            var fields = Overlay.NewFields(src.Fc.ShapeType, src.Sr);
            var block = Overlay.AddBlock(fields, src, false, true);
            var target = Overlay.Create(Convert.ToString(out_feature_class), fields, gp.OverwriteOutput);
            var cursor = target.Insert(true);
            foreach (var f in src.Features) Overlay.Insert(target, cursor, Overlay.G(f), Tuple.Create(block, f));
            cursor.Flush();
            return out_feature_class;
        }
    }

    /// <summary>Parts of the input features inside the clip features.</summary>
    public class Clip : GPTool
    {
        public object in_features { get; set; }
        public object clip_features { get; set; }
        public object out_feature_class { get; set; }
        /// <summary>
        /// cluster_tolerance is stored but never read by Clip, Erase, Intersect, SymDiff, Identity
        /// or Union in this stub, so nearby vertices are never snapped together; ArcGIS applies
        /// this tolerance when it overlays the features.
        /// </summary>
        public object cluster_tolerance { get; set; }
        public override string ToolName { get { return "Clip"; } }
        public override string Alias { get { return "analysis"; } }

        internal override object Run(Geoprocessor gp)
        {
            var src = Overlay.Input(in_features);
            var clipper = Overlay.UnionAll(Overlay.Input(clip_features).Features.Select(Overlay.G));
            int dim = Overlay.Dim(src.Fc.ShapeType);
            var fields = Overlay.NewFields(src.Fc.ShapeType, src.Sr);
            var block = Overlay.AddBlock(fields, src, false, true);
            var target = Overlay.Create(Convert.ToString(out_feature_class), fields, gp.OverwriteOutput);
            var cursor = target.Insert(true);
            foreach (var f in src.Features)
            {
                var part = Overlay.OfDim(Nts.Op(Overlay.G(f), clipper, (a, b) => a.Intersection(b)), dim);
                if (part != null) Overlay.Insert(target, cursor, part, Tuple.Create(block, f));
            }
            cursor.Flush();
            return out_feature_class;
        }
    }

    /// <summary>Parts of the input features outside the erase features.</summary>
    public class Erase : GPTool
    {
        public object in_features { get; set; }
        public object erase_features { get; set; }
        public object out_feature_class { get; set; }
        public object cluster_tolerance { get; set; }
        public override string ToolName { get { return "Erase"; } }
        public override string Alias { get { return "analysis"; } }

        internal override object Run(Geoprocessor gp)
        {
            var src = Overlay.Input(in_features);
            var eraser = Overlay.Input(erase_features).Features;
            var tree = Overlay.Tree(eraser);
            int dim = Overlay.Dim(src.Fc.ShapeType);
            var fields = Overlay.NewFields(src.Fc.ShapeType, src.Sr);
            var block = Overlay.AddBlock(fields, src, false, true);
            var target = Overlay.Create(Convert.ToString(out_feature_class), fields, gp.OverwriteOutput);
            var cursor = target.Insert(true);
            foreach (var f in src.Features)
            {
                var g = Overlay.G(f);
                var cut = Overlay.UnionAll(tree.Query(g.EnvelopeInternal).Select(Overlay.G));
                var part = Overlay.OfDim(cut.IsEmpty ? g : Nts.Op(g, cut, (a, b) => a.Difference(b)), dim);
                if (part != null) Overlay.Insert(target, cursor, part, Tuple.Create(block, f));
            }
            cursor.Flush();
            return out_feature_class;
        }
    }

    /// <summary>
    /// Geometric intersection of all inputs; the output dimension is the lowest input dimension ("INPUT"),
    /// or lines ("LINE") or points ("POINT").
    /// </summary>
    public class Intersect : GPTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        public object join_attributes { get; set; }
        public object cluster_tolerance { get; set; }
        public object output_type { get; set; }
        public override string ToolName { get { return "Intersect"; } }
        public override string Alias { get { return "analysis"; } }

        internal override object Run(Geoprocessor gp)
        {
            var inputs = Overlay.Many(in_features).Select(i => Overlay.Input(i)).ToList();
            if (inputs.Count == 0) throw new ArgumentException("Intersect needs input features");
            var type = Key(output_type, "INPUT");
            int dim = type == "LINE" ? 1 : type == "POINT" ? 0 : inputs.Min(i => Overlay.Dim(i.Fc.ShapeType));
            var mode = Key(join_attributes, "ALL");
            var fields = Overlay.NewFields(Overlay.TypeOf(dim, true), inputs[0].Sr);
            var blocks = inputs.Select(i => Overlay.AddBlock(fields, i, mode != "NO_FID", mode != "ONLY_FID")).ToList();
            // Pieces: a geometry with the feature of each input met so far.
            var pieces = inputs[0].Features.Select(f => Tuple.Create(Overlay.G(f), new List<IFeature> { f })).ToList();
            for (int k = 1; k < inputs.Count; k++)
            {
                var tree = Overlay.Tree(inputs[k].Features);
                var next = new List<Tuple<NG.Geometry, List<IFeature>>>();
                foreach (var p in pieces)
                    foreach (var o in tree.Query(p.Item1.EnvelopeInternal))
                    {
                        NG.Geometry a = p.Item1, b = Overlay.G(o);
                        // Only a LINE or POINT output meets the outlines; an INPUT output keeps points inside areas.
                        if (type != "INPUT" && (int)a.Dimension > dim + 1) a = a.Boundary;
                        if (type != "INPUT" && (int)b.Dimension > dim + 1) b = b.Boundary;
                        var x = Nts.Op(a, b, (u, v) => u.Intersection(v));
                        if (x.IsEmpty) continue;
                        next.Add(Tuple.Create(x, p.Item2.Concat(new[] { o }).ToList()));
                    }
                pieces = next;
            }
            var target = Overlay.Create(Convert.ToString(out_feature_class), fields, gp.OverwriteOutput);
            var cursor = target.Insert(true);
            foreach (var p in pieces)
            {
                var g = Overlay.OfDim(p.Item1, dim);
                if (g == null && dim == 0 && p.Item1.Dimension == NG.Dimension.Curve) g = Nts.Factory.CreateMultiPointFromCoords(p.Item1.Coordinates);
                if (g == null) continue;
                Overlay.Insert(target, cursor, g, blocks.Select((b, i) => Tuple.Create(b, p.Item2[i])).ToArray());
            }
            cursor.Flush();
            return out_feature_class;
        }
    }

    /// <summary>Parts of the input and update features that do not overlap each other.</summary>
    public class SymDiff : GPTool
    {
        public object in_features { get; set; }
        public object update_features { get; set; }
        public object out_feature_class { get; set; }
        public object join_attributes { get; set; }
        public object cluster_tolerance { get; set; }
        public override string ToolName { get { return "SymDiff"; } }
        public override string Alias { get { return "analysis"; } }

        internal override object Run(Geoprocessor gp)
        {
            var a = Overlay.Input(in_features); var b = Overlay.Input(update_features);
            int dim = Overlay.Dim(a.Fc.ShapeType);
            var mode = Key(join_attributes, "ALL");
            var fields = Overlay.NewFields(a.Fc.ShapeType, a.Sr);
            var ba = Overlay.AddBlock(fields, a, mode != "NO_FID", mode != "ONLY_FID");
            var bb = Overlay.AddBlock(fields, b, mode != "NO_FID", mode != "ONLY_FID");
            var target = Overlay.Create(Convert.ToString(out_feature_class), fields, gp.OverwriteOutput);
            var cursor = target.Insert(true);
            var ta = Overlay.Tree(a.Features); var tb = Overlay.Tree(b.Features);
            foreach (var f in a.Features)
            {
                var g = Overlay.G(f); var cut = Overlay.UnionAll(tb.Query(g.EnvelopeInternal).Select(Overlay.G));
                var part = Overlay.OfDim(Nts.Op(g, cut, (x, y) => x.Difference(y)), dim);
                if (part != null) Overlay.Insert(target, cursor, part, Tuple.Create(ba, f), Tuple.Create(bb, (IFeature)null));
            }
            foreach (var f in b.Features)
            {
                var g = Overlay.G(f); var cut = Overlay.UnionAll(ta.Query(g.EnvelopeInternal).Select(Overlay.G));
                var part = Overlay.OfDim(Nts.Op(g, cut, (x, y) => x.Difference(y)), dim);
                if (part != null) Overlay.Insert(target, cursor, part, Tuple.Create(ba, (IFeature)null), Tuple.Create(bb, f));
            }
            cursor.Flush();
            return out_feature_class;
        }
    }

    /// <summary>Input features split by the identity features: overlapping parts carry both attribute sets.</summary>
    public class Identity : GPTool
    {
        public object in_features { get; set; }
        public object identity_features { get; set; }
        public object out_feature_class { get; set; }
        public object join_attributes { get; set; }
        public object cluster_tolerance { get; set; }
        /// <summary>
        /// relationship is never read, so line inputs get no left and right polygon attributes; the
        /// ArcGIS Identity tool adds them when KEEP_RELATIONSHIPS is given.
        /// </summary>
        public object relationship { get; set; }
        public override string ToolName { get { return "Identity"; } }
        public override string Alias { get { return "analysis"; } }

        internal override object Run(Geoprocessor gp)
        {
            var a = Overlay.Input(in_features); var b = Overlay.Input(identity_features);
            int dim = Overlay.Dim(a.Fc.ShapeType);
            var mode = Key(join_attributes, "ALL");
            var fields = Overlay.NewFields(a.Fc.ShapeType, a.Sr);
            var ba = Overlay.AddBlock(fields, a, mode != "NO_FID", mode != "ONLY_FID");
            var bb = Overlay.AddBlock(fields, b, mode != "NO_FID", mode != "ONLY_FID");
            var target = Overlay.Create(Convert.ToString(out_feature_class), fields, gp.OverwriteOutput);
            var cursor = target.Insert(true);
            var tb = Overlay.Tree(b.Features);
            foreach (var f in a.Features)
            {
                var g = Overlay.G(f);
                var near = tb.Query(g.EnvelopeInternal).ToList();
                foreach (var o in near)
                {
                    var part = Overlay.OfDim(Nts.Op(g, Overlay.G(o), (x, y) => x.Intersection(y)), dim);
                    if (part != null) Overlay.Insert(target, cursor, part, Tuple.Create(ba, f), Tuple.Create(bb, o));
                }
                var rest = Overlay.OfDim(Nts.Op(g, Overlay.UnionAll(near.Select(Overlay.G)), (x, y) => x.Difference(y)), dim);
                if (rest != null) Overlay.Insert(target, cursor, rest, Tuple.Create(ba, f), Tuple.Create(bb, (IFeature)null));
            }
            cursor.Flush();
            return out_feature_class;
        }
    }

    /// <summary>Union of polygon inputs.</summary>
    public class Union : GPTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        public object join_attributes { get; set; }
        public object cluster_tolerance { get; set; }
        public object gaps { get; set; }
        public override string ToolName { get { return "Union"; } }
        public override string Alias { get { return "analysis"; } }

        internal override object Run(Geoprocessor gp)
        {
            var inputs = Overlay.Many(in_features).Select(i => Overlay.Input(i)).ToList();
            if (inputs.Count == 0) throw new ArgumentException("Union needs input features");
            var mode = Key(join_attributes, "ALL");
            Overlay.Union(inputs, Convert.ToString(out_feature_class), mode != "NO_FID", mode != "ONLY_FID", Key(gaps, "GAPS") != "NO_GAPS", gp.OverwriteOutput);
            return out_feature_class;
        }
    }

    /// <summary>Buffers around the input features, by a distance or a distance field.</summary>
    public class Buffer : GPTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        public object buffer_distance_or_field { get; set; }
        /// <summary>
        /// line_side is never read, so every buffer covers both sides of a line and includes the
        /// polygon itself; ArcGIS can buffer one side of a line only, or the area outside a polygon
        /// only.
        /// </summary>
        public object line_side { get; set; }
        public object line_end_type { get; set; }
        public object dissolve_option { get; set; }
        public override string ToolName { get { return "Buffer"; } }
        public override string Alias { get { return "analysis"; } }

        internal override object Run(Geoprocessor gp)
        {
            var src = Overlay.Input(in_features);
            double fixedDistance = Overlay.Distance(buffer_distance_or_field);
            int field = double.IsNaN(fixedDistance) ? src.Fc.FindField(Convert.ToString(buffer_distance_or_field)) : -1;
            if (double.IsNaN(fixedDistance) && field < 0) throw new ArgumentException("buffer distance or field " + buffer_distance_or_field + " is not valid");
            var p = new NetTopologySuite.Operation.Buffer.BufferParameters();
            if (Key(line_end_type, "ROUND") == "FLAT") p.EndCapStyle = NetTopologySuite.Operation.Buffer.EndCapStyle.Flat;
            // Any dissolve_option other than ALL, including LIST, keeps one buffer per feature in
            // this stub; ArcGIS LIST dissolves buffers by chosen fields, a parameter this class
            // does not have.
            bool all = Key(dissolve_option, "NONE") == "ALL";
            var fields = Overlay.NewFields(esriGeometryType.esriGeometryPolygon, src.Sr);
            var block = Overlay.AddBlock(fields, src, false, !all);
            var target = Overlay.Create(Convert.ToString(out_feature_class), fields, gp.OverwriteOutput);
            var cursor = target.Insert(true);
            var buffers = src.Features.Select(f => Tuple.Create(f, Overlay.G(f).Buffer(field < 0 ? fixedDistance : Convert.ToDouble(f.get_Value(field)), p))).ToList();
            if (all) Overlay.Insert(target, cursor, Overlay.UnionAll(buffers.Select(b => b.Item2)));
            else foreach (var b in buffers) if (!b.Item2.IsEmpty) Overlay.Insert(target, cursor, b.Item2, Tuple.Create(block, b.Item1));
            cursor.Flush();
            return out_feature_class;
        }
    }

    /// <summary>Joins to each target feature the join features in the chosen spatial relation.</summary>
    public class SpatialJoin : GPTool
    {
        /// <summary>
        /// There is no field mapping parameter, so every field of both inputs is copied as it is;
        /// ArcGIS lets a field mapping choose, rename and merge the joined fields.
        /// </summary>
        public object target_features { get; set; }
        public object join_features { get; set; }
        public object out_feature_class { get; set; }
        public object join_operation { get; set; }
        public object join_type { get; set; }
        public object match_option { get; set; }
        public object search_radius { get; set; }
        public object distance_field_name { get; set; }
        public override string ToolName { get { return "SpatialJoin"; } }
        public override string Alias { get { return "analysis"; } }

        private static NG.Geometry Outline(NG.Geometry g) { return g.Dimension == NG.Dimension.Surface ? g.Boundary : g; }

        internal static bool Match(string option, NG.Geometry t, NG.Geometry j, double r)
        {
            switch (option.Replace("_3D", ""))
            {
                case "INTERSECT": return r > 0 ? t.IsWithinDistance(j, r) : t.Intersects(j);
                case "WITHIN_A_DISTANCE": return t.IsWithinDistance(j, Math.Max(0, r));
                case "CONTAINS": return t.Covers(j);
                case "CONTAINS_CLEMENTINI": return t.Contains(j);
                case "COMPLETELY_CONTAINS": return t.Contains(j) && !Outline(t).Intersects(j);
                case "WITHIN": return j.Covers(t);
                case "WITHIN_CLEMENTINI": return t.Within(j);
                case "COMPLETELY_WITHIN": return t.Within(j) && !Outline(j).Intersects(t);
                case "ARE_IDENTICAL_TO": return t.EqualsTopologically(j);
                case "BOUNDARY_TOUCHES": return Outline(t).Intersects(Outline(j));
                case "TOUCH": return t.Touches(j);
                case "SHARE_A_LINE_SEGMENT_WITH": return Outline(t).Intersection(Outline(j)).Length > 0;
                case "CROSSED_BY_THE_OUTLINE_OF": return Outline(j).Crosses(t) || (t.Dimension == NG.Dimension.Curve && Outline(j).Intersection(t).Length > 0);
                case "HAVE_THEIR_CENTER_IN": return j.Covers(t.Dimension == NG.Dimension.Surface ? t.InteriorPoint : t.Centroid);
                // Match options not listed above, such as CLOSEST_GEODESIC, which ArcGIS accepts,
                // throw here instead of being applied.
                default: throw new NotSupportedException("match option " + option + " is not carried out by this stand-in");
            }
        }

        internal override object Run(Geoprocessor gp)
        {
            var t = Overlay.Input(target_features); var j = Overlay.Input(join_features);
            bool oneToOne = Key(join_operation, "JOIN_ONE_TO_ONE") != "JOIN_ONE_TO_MANY";
            bool keepAll = Key(join_type, "KEEP_ALL") != "KEEP_COMMON";
            var option = Key(match_option, "INTERSECT");
            double r = Overlay.Distance(search_radius); if (double.IsNaN(r)) r = 0;
            var fields = Overlay.NewFields(t.Fc.ShapeType, t.Sr);
            var countName = Overlay.AddField(fields, FieldClass.Make("Join_Count", esriFieldType.esriFieldTypeInteger));
            var bt = Overlay.AddBlock(fields, t, true, true, "TARGET_FID");
            var bj = Overlay.AddBlock(fields, j, !oneToOne, true, "JOIN_FID");
            var distName = string.IsNullOrWhiteSpace(Convert.ToString(distance_field_name)) ? null : Overlay.AddField(fields, FieldClass.Make(Convert.ToString(distance_field_name), esriFieldType.esriFieldTypeDouble));
            var target = Overlay.Create(Convert.ToString(out_feature_class), fields, gp.OverwriteOutput);
            var cursor = target.Insert(true);
            var joins = j.Features;
            var tree = Overlay.Tree(joins);
            foreach (var f in t.Features)
            {
                var g = Overlay.G(f);
                List<IFeature> matches;
                if (option == "CLOSEST")
                {
                    var best = joins.Select(o => Tuple.Create(o, g.Distance(Overlay.G(o)))).Where(x => r <= 0 || x.Item2 <= r).OrderBy(x => x.Item2).FirstOrDefault();
                    matches = best == null ? new List<IFeature>() : new List<IFeature> { best.Item1 };
                }
                else
                {
                    var env = new NG.Envelope(g.EnvelopeInternal); env.ExpandBy(r);
                    matches = tree.Query(env).Where(o => Match(option, g, Overlay.G(o), r)).OrderBy(o => o.OID).ToList();
                }
                if (matches.Count == 0 && !keepAll) continue;
                var rows = oneToOne || matches.Count == 0 ? new List<IFeature> { matches.FirstOrDefault() } : matches;
                foreach (var m in rows)
                {
                    var buffer = target.CreateFeatureBuffer();
                    buffer.Shape = Nts.ToEsri(g, t.Sr, target.ShapeType);
                    buffer.set_Value(target.Fields.FindField(countName), oneToOne ? matches.Count : (m == null ? 0 : 1));
                    bt.Put(buffer, target.Fields, f);
                    bj.Put(buffer, target.Fields, m);
                    if (distName != null) buffer.set_Value(target.Fields.FindField(distName), m == null ? -1.0 : g.Distance(Overlay.G(m)));
                    cursor.InsertFeature(buffer);
                }
            }
            cursor.Flush();
            return out_feature_class;
        }
    }
}
