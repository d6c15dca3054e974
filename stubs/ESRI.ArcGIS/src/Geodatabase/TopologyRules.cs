// Stand-in for ArcGIS Engine (not available here): the topology rules by their ArcGIS names, and the errors of
// each rule found with NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geodatabase
{
    internal static class TopologyRules
    {
        private static readonly Dictionary<string, esriTopologyRuleType> Names = new Dictionary<string, esriTopologyRuleType>(StringComparer.OrdinalIgnoreCase)
        {
            { "Must Be Larger Than Cluster Tolerance", esriTopologyRuleType.esriTRTFeatureLargerThanClusterTolerance },
            { "Must Not Have Gaps (Area)", esriTopologyRuleType.esriTRTAreaNoGaps },
            { "Must Not Overlap (Area)", esriTopologyRuleType.esriTRTAreaNoOverlap },
            { "Must Be Covered By Feature Class Of (Area-Area)", esriTopologyRuleType.esriTRTAreaCoveredByAreaClass },
            { "Must Cover Each Other (Area-Area)", esriTopologyRuleType.esriTRTAreaAreaCoverEachOther },
            { "Must Be Covered By (Area-Area)", esriTopologyRuleType.esriTRTAreaCoveredByArea },
            { "Must Not Overlap With (Area-Area)", esriTopologyRuleType.esriTRTAreaNoOverlapArea },
            { "Must Be Covered By Boundary Of (Line-Area)", esriTopologyRuleType.esriTRTLineCoveredByAreaBoundary },
            { "Must Be Covered By Boundary Of (Point-Area)", esriTopologyRuleType.esriTRTPointCoveredByAreaBoundary },
            { "Must Be Properly Inside (Point-Area)", esriTopologyRuleType.esriTRTPointProperlyInsideArea },
            { "Must Not Overlap (Line)", esriTopologyRuleType.esriTRTLineNoOverlap },
            { "Must Not Intersect (Line)", esriTopologyRuleType.esriTRTLineNoIntersection },
            { "Must Not Have Dangles (Line)", esriTopologyRuleType.esriTRTLineNoDangles },
            { "Must Not Have Pseudo-Nodes (Line)", esriTopologyRuleType.esriTRTLineNoPseudos },
            { "Must Be Covered By Feature Class Of (Line-Line)", esriTopologyRuleType.esriTRTLineCoveredByLineClass },
            { "Must Not Overlap With (Line-Line)", esriTopologyRuleType.esriTRTLineNoOverlapLine },
            { "Must Be Covered By (Point-Line)", esriTopologyRuleType.esriTRTPointCoveredByLine },
            { "Must Be Covered By Endpoint Of (Point-Line)", esriTopologyRuleType.esriTRTPointCoveredByLineEndpoint },
            { "Boundary Must Be Covered By (Area-Line)", esriTopologyRuleType.esriTRTAreaBoundaryCoveredByLine },
            { "Boundary Must Be Covered By Boundary Of (Area-Area)", esriTopologyRuleType.esriTRTAreaBoundaryCoveredByAreaBoundary },
            { "Must Not Self-Overlap (Line)", esriTopologyRuleType.esriTRTLineNoSelfOverlap },
            { "Must Not Self-Intersect (Line)", esriTopologyRuleType.esriTRTLineNoSelfIntersect },
            { "Must Not Intersect Or Touch Interior (Line)", esriTopologyRuleType.esriTRTLineNoIntersectOrInteriorTouch },
            { "Endpoint Must Be Covered By (Line-Point)", esriTopologyRuleType.esriTRTLineEndpointCoveredByPoint },
            { "Contains Point (Area-Point)", esriTopologyRuleType.esriTRTAreaContainPoint },
            { "Must Be Single Part (Line)", esriTopologyRuleType.esriTRTLineNoMultipart },
            { "Must Coincide With (Point-Point)", esriTopologyRuleType.esriTRTPointCoincidePoint },
            { "Must Be Disjoint (Point)", esriTopologyRuleType.esriTRTPointDisjoint },
            { "Must Not Intersect With (Line-Line)", esriTopologyRuleType.esriTRTLineNoIntersectLine },
            { "Must Not Intersect or Touch Interior With (Line-Line)", esriTopologyRuleType.esriTRTLineNoIntersectOrInteriorTouchLine },
            { "Must Be Inside (Line-Area)", esriTopologyRuleType.esriTRTLineInsideArea },
            { "Contains One Point (Area-Point)", esriTopologyRuleType.esriTRTAreaContainOnePoint },
        };

        internal static esriTopologyRuleType ByName(string name)
        {
            esriTopologyRuleType t;
            if (name == null || !Names.TryGetValue(name.Trim(), out t)) throw new ArgumentException("topology rule '" + name + "' is not known");
            return t;
        }

        internal static bool TwoClass(esriTopologyRuleType t)
        {
            switch (t)
            {
                case esriTopologyRuleType.esriTRTFeatureLargerThanClusterTolerance: case esriTopologyRuleType.esriTRTAreaNoGaps:
                case esriTopologyRuleType.esriTRTAreaNoOverlap: case esriTopologyRuleType.esriTRTLineNoOverlap: case esriTopologyRuleType.esriTRTLineNoIntersection:
                case esriTopologyRuleType.esriTRTLineNoDangles: case esriTopologyRuleType.esriTRTLineNoPseudos: case esriTopologyRuleType.esriTRTLineNoSelfOverlap:
                case esriTopologyRuleType.esriTRTLineNoSelfIntersect: case esriTopologyRuleType.esriTRTLineNoIntersectOrInteriorTouch:
                case esriTopologyRuleType.esriTRTLineNoMultipart: case esriTopologyRuleType.esriTRTPointDisjoint: return false;
                default: return true;
            }
        }

        private static NG.Geometry UnionOf(IEnumerable<Tuple<int, NG.Geometry>> f)
        {
            var l = f.Select(x => x.Item2).ToList();
            return l.Count == 0 ? Nts.Factory.CreateGeometryCollection() : NetTopologySuite.Operation.Union.UnaryUnionOp.Union(l);
        }

        private static bool Positive(NG.Geometry g, int dim)
        {
            return g != null && !g.IsEmpty && (dim == 2 ? g.Area > 0 : dim == 1 ? g.Length > 0 : true);
        }

        /// <summary>The connected parts of a geometry of that dimension with a positive measure (line pieces merged where they meet).</summary>
        private static List<NG.Geometry> Parts(NG.Geometry g, int dim)
        {
            var parts = Nts.Flatten(g).Where(p => (int)p.Dimension == dim && Positive(p, dim)).ToList();
            if (dim != 1 || parts.Count < 2) return parts;
            var merger = new NetTopologySuite.Operation.Linemerge.LineMerger();
            merger.Add(parts);
            return merger.GetMergedLineStrings().ToList();
        }

        private static List<NG.Point> Ends(NG.Geometry g)
        {
            return Nts.Flatten(g).OfType<NG.LineString>().SelectMany(l => new[] { l.StartPoint, l.EndPoint }).ToList();
        }

        private static bool IsEnd(NG.Geometry line, NG.Coordinate c, double tol)
        {
            return Ends(line).Any(p => p.Coordinate.Distance(c) <= tol);
        }

        /// <summary>Errors (geometry, origin id, destination id) of one rule over the origin and destination features.</summary>
        internal static IEnumerable<Tuple<NG.Geometry, int, int>> Validate(esriTopologyRuleType type, List<Tuple<int, NG.Geometry>> origin, List<Tuple<int, NG.Geometry>> dest, double tol)
        {
            Func<NG.Geometry, int, int, Tuple<NG.Geometry, int, int>> e = Tuple.Create;
            var tree = new NetTopologySuite.Index.Strtree.STRtree<Tuple<int, NG.Geometry>>();
            foreach (var d in dest) { var env = new NG.Envelope(d.Item2.EnvelopeInternal); env.ExpandBy(tol); tree.Insert(env, d); }
            tree.Build();
            Func<NG.Geometry, List<Tuple<int, NG.Geometry>>> near = g => tree.Query(g.EnvelopeInternal).ToList();
            bool same = ReferenceEquals(origin, dest);
            var result = new List<Tuple<NG.Geometry, int, int>>();
            switch (type)
            {
                // Only the interior holes of the unioned areas become errors here, each with both
                // feature ids 0; ArcGIS also reports the outer boundary of the union as a gap
                // error.
                case esriTopologyRuleType.esriTRTAreaNoGaps:
                    foreach (var p in Nts.Flatten(UnionOf(origin)).OfType<NG.Polygon>())
                        foreach (var hole in p.Holes) result.Add(e(Nts.Factory.CreateLineString(hole.Coordinates), 0, 0));
                    break;
                case esriTopologyRuleType.esriTRTAreaCoveredByAreaClass:
                case esriTopologyRuleType.esriTRTLineCoveredByLineClass:
                case esriTopologyRuleType.esriTRTLineInsideArea:
                case esriTopologyRuleType.esriTRTLineNoCrossArea:
                case esriTopologyRuleType.esriTRTAreaAreaCoverEachOther:
                    // One error per part not covered (for lines in areas: per part outside), also when nothing covers the feature.
                    foreach (var o in origin)
                        foreach (var part in Parts(o.Item2.Difference(UnionOf(near(o.Item2))), (int)o.Item2.Dimension)) result.Add(e(part, o.Item1, 0));
                    if (type == esriTopologyRuleType.esriTRTAreaAreaCoverEachOther)
                        foreach (var d in dest)
                            foreach (var part in Parts(d.Item2.Difference(UnionOf(origin.Where(o => o.Item2.EnvelopeInternal.Intersects(d.Item2.EnvelopeInternal)))), 2)) result.Add(e(part, 0, d.Item1));
                    break;
                case esriTopologyRuleType.esriTRTAllVertexCoveredByAreaPartsOrLineOrPointPart:
                    // One point error per vertex (per point of a point feature) that no destination feature covers.
                    foreach (var o in origin)
                        foreach (var c in o.Item2.Coordinates.Distinct())
                        {
                            var p = Nts.Factory.CreatePoint(c);
                            if (!near(p).Any(d => d.Item2.IsWithinDistance(p, tol))) result.Add(e(p, o.Item1, 0));
                        }
                    break;
                case esriTopologyRuleType.esriTRTAreaCoveredByArea:
                    // Covers here is exact and does not use tol, whereas ArcGIS treats geometries
                    // within the cluster tolerance as coincident when it evaluates a rule.
                    foreach (var o in origin) if (!near(o.Item2).Any(d => d.Item2.Covers(o.Item2))) result.Add(e(o.Item2, o.Item1, 0));
                    break;
                case esriTopologyRuleType.esriTRTAreaNoOverlapArea:
                case esriTopologyRuleType.esriTRTLineNoOverlapLine:
                    foreach (var o in origin)
                        foreach (var d in near(o.Item2))
                        {
                            var x = o.Item2.Intersection(d.Item2);
                            if (Positive(x, (int)o.Item2.Dimension)) result.Add(e(x, o.Item1, d.Item1));
                        }
                    break;
                case esriTopologyRuleType.esriTRTLineCoveredByAreaBoundary:
                case esriTopologyRuleType.esriTRTAreaBoundaryCoveredByLine:
                case esriTopologyRuleType.esriTRTAreaBoundaryCoveredByAreaBoundary:
                    foreach (var o in origin)
                    {
                        var line = o.Item2.Dimension == NG.Dimension.Surface ? o.Item2.Boundary : o.Item2;
                        var cover = UnionOf(near(o.Item2).Select(d => Tuple.Create(d.Item1, d.Item2.Dimension == NG.Dimension.Surface ? d.Item2.Boundary : d.Item2)));
                        var rest = cover.IsEmpty ? line : line.Difference(cover.Buffer(tol));
                        if (Positive(rest, 1)) result.Add(e(rest, o.Item1, 0));
                    }
                    break;
                case esriTopologyRuleType.esriTRTPointCoveredByAreaBoundary:
                case esriTopologyRuleType.esriTRTPointCoveredByLine:
                    foreach (var o in origin)
                        if (!near(o.Item2).Any(d => (d.Item2.Dimension == NG.Dimension.Surface ? d.Item2.Boundary : d.Item2).IsWithinDistance(o.Item2, tol))) result.Add(e(o.Item2, o.Item1, 0));
                    break;
                case esriTopologyRuleType.esriTRTPointProperlyInsideArea:
                    foreach (var o in origin) if (!near(o.Item2).Any(d => d.Item2.Contains(o.Item2))) result.Add(e(o.Item2, o.Item1, 0));
                    break;
                case esriTopologyRuleType.esriTRTPointCoveredByLineEndpoint:
                case esriTopologyRuleType.esriTRTPointCoincidePoint:
                    foreach (var o in origin)
                        foreach (var c in o.Item2.Coordinates)
                            if (!near(o.Item2).Any(d => type == esriTopologyRuleType.esriTRTPointCoincidePoint ? d.Item2.Coordinates.Any(k => k.Distance(c) <= tol) : IsEnd(d.Item2, c, tol)))
                            { result.Add(e(o.Item2, o.Item1, 0)); break; }
                    break;
                case esriTopologyRuleType.esriTRTLineEndpointCoveredByPoint:
                    foreach (var o in origin)
                        foreach (var p in Ends(o.Item2))
                            if (!near(p).Any(d => d.Item2.Coordinates.Any(k => k.Distance(p.Coordinate) <= tol))) result.Add(e(p, o.Item1, 0));
                    break;
                case esriTopologyRuleType.esriTRTAreaContainPoint:
                case esriTopologyRuleType.esriTRTAreaContainOnePoint:
                    foreach (var o in origin)
                    {
                        int n = near(o.Item2).Count(d => o.Item2.Covers(d.Item2));
                        if (n == 0 || (type == esriTopologyRuleType.esriTRTAreaContainOnePoint && n > 1)) result.Add(e(o.Item2, o.Item1, 0));
                    }
                    break;
                case esriTopologyRuleType.esriTRTPointDisjoint:
                    foreach (var o in origin)
                        foreach (var d in near(o.Item2))
                            if (d.Item1 > o.Item1 && o.Item2.IsWithinDistance(d.Item2, tol)) result.Add(e(o.Item2, o.Item1, d.Item1));
                    break;
                case esriTopologyRuleType.esriTRTLineNoMultipart:
                    foreach (var o in origin) if (o.Item2.NumGeometries > 1) result.Add(e(o.Item2, o.Item1, 0));
                    break;
                case esriTopologyRuleType.esriTRTLineNoSelfOverlap:
                    foreach (var o in origin)
                    {
                        var segs = Nts.Flatten(o.Item2).OfType<NG.LineString>().SelectMany(l => Enumerable.Range(1, l.NumPoints - 1).Select(i => (NG.Geometry)Nts.Factory.CreateLineString(new[] { l.GetCoordinateN(i - 1), l.GetCoordinateN(i) }))).ToList();
                        var overlaps = new List<NG.Geometry>();
                        for (int i = 0; i < segs.Count; i++)
                            for (int j = i + 1; j < segs.Count; j++) { var x = segs[i].Intersection(segs[j]); if (x.Length > 0) overlaps.Add(x); }
                        if (overlaps.Count > 0) result.Add(e(NetTopologySuite.Operation.Union.UnaryUnionOp.Union(overlaps), o.Item1, 0));
                    }
                    break;
                case esriTopologyRuleType.esriTRTLineNoPseudos:
                    var ends = origin.SelectMany(o => Ends(o.Item2).Select(p => Tuple.Create(o.Item1, p))).ToList();
                    foreach (var g in ends.GroupBy(x => Tuple.Create(Math.Round(x.Item2.X / Math.Max(tol, 1e-9)), Math.Round(x.Item2.Y / Math.Max(tol, 1e-9)))))
                    {
                        var at = g.First().Item2;
                        bool inside = origin.Any(o => o.Item2.IsWithinDistance(at, tol) && !IsEnd(o.Item2, at.Coordinate, tol));
                        if (g.Count() == 2 && !inside) result.Add(e(at, g.First().Item1, g.Last().Item1));
                    }
                    break;
                case esriTopologyRuleType.esriTRTLineNoIntersection:
                case esriTopologyRuleType.esriTRTLineNoIntersectLine:
                case esriTopologyRuleType.esriTRTLineNoIntersectOrInteriorTouch:
                case esriTopologyRuleType.esriTRTLineNoIntersectOrInteriorTouchLine:
                    bool touchAllowed = type == esriTopologyRuleType.esriTRTLineNoIntersection || type == esriTopologyRuleType.esriTRTLineNoIntersectLine;
                    foreach (var o in origin)
                        foreach (var d in near(o.Item2))
                        {
                            if (same && d.Item1 <= o.Item1) continue;
                            var x = o.Item2.Intersection(d.Item2);
                            foreach (var part in Nts.Flatten(x))
                            {
                                if (part.Dimension == NG.Dimension.Curve) { result.Add(e(part, o.Item1, d.Item1)); continue; }
                                var c = part.Coordinate;
                                bool endA = IsEnd(o.Item2, c, tol), endB = IsEnd(d.Item2, c, tol);
                                bool allowed = touchAllowed ? endA || endB : endA && endB;
                                if (!allowed) result.Add(e(part, o.Item1, d.Item1));
                            }
                        }
                    break;
                default:
                    // Rule types without a case above, such as Must Be Larger Than Cluster
                    // Tolerance, Must Not Overlap (Area), Must Not Overlap (Line) and Must Not
                    // Have Dangles (Line), throw here even though ByName accepts their names;
                    // ArcGIS validates every rule type it defines.
                    throw new NotSupportedException("topology rule " + type + " is not validated by this stand-in");
            }
            return result;
        }
    }
}
