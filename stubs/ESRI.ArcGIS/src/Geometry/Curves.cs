// Stand-in for ArcGIS Engine (not available here): vertex-based geometries (line segment, path, ring,
// polyline, polygon); lengths, areas and topology hand on to NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    /// <summary>Geometry made of parts of vertices: IPointCollection, ISegmentCollection and ICurve over all parts.</summary>
    public abstract class VertexGeometry : GeometryBase, IPointCollection, ISegmentCollection, ICurve, IHitTest
    {
        internal readonly List<List<Vtx>> Parts = new List<List<Vtx>>();
        private NG.Geometry _nts;

        /// <summary>Must be called after every change of the vertices.</summary>
        internal void Changed() { _nts = null; }
        internal abstract NG.Geometry BuildNts();
        internal override NG.Geometry ToNts() { return _nts ?? (_nts = BuildNts()); }

        public override bool IsEmpty { get { return Parts.All(p => p.Count == 0); } }
        public override void SetEmpty() { Parts.Clear(); Changed(); }
        /// <summary>Whether a new vertex always goes to the single part (path, ring, segment).</summary>
        internal virtual bool SinglePart { get { return false; } }

        internal static int InsertIndex(int count, object before, object after)
        {
            if (before is int) return (int)before;
            if (after is int) return (int)after + 1;
            return count;
        }

        private List<Vtx> LastPart()
        {
            if (Parts.Count == 0) Parts.Add(new List<Vtx>());
            return Parts[Parts.Count - 1];
        }

        private void Locate(int flatIndex, out int part, out int vertex)
        {
            int i = flatIndex;
            for (part = 0; part < Parts.Count; part++)
            {
                if (i < Parts[part].Count) { vertex = i; return; }
                i -= Parts[part].Count;
            }
            throw new ArgumentOutOfRangeException("index", "point index " + flatIndex + " is out of range");
        }

        internal override void Transform(Func<double, double, double[]> f)
        {
            foreach (var part in Parts)
                for (int i = 0; i < part.Count; i++) { var r = f(part[i].X, part[i].Y); part[i] = new Vtx(r[0], r[1], part[i].Z, part[i].M); }
            Changed();
        }

        internal T CopyInto<T>(T target) where T : VertexGeometry
        {
            foreach (var p in Parts) target.Parts.Add(new List<Vtx>(p));
            target._sr = _sr;
            return target;
        }

        internal void SetParts(IEnumerable<IEnumerable<Vtx>> parts)
        {
            Parts.Clear();
            foreach (var p in parts) Parts.Add(p.ToList());
            Changed();
        }

        #region IPointCollection
        public int PointCount { get { return Parts.Sum(p => p.Count); } }
        public IPoint get_Point(int i) { int p, v; Locate(i, out p, out v); return PointClass.Of(Parts[p][v], _sr); }
        public IndexedProperty<IPoint> Point { get { return new IndexedProperty<IPoint>(get_Point, UpdatePoint); } }
        public void AddPoint(IPoint inPoint, ref object before, ref object after) { AddPoint(inPoint, before, after); }
        public void AddPoint(IPoint inPoint, object before = null, object after = null)
        {
            var v = Vtx.Of(inPoint);
            if (before is int || after is int)
            {
                int idx = InsertIndex(PointCount, before, after), p, i;
                if (idx >= PointCount) LastPart().Add(v); else { Locate(idx, out p, out i); Parts[p].Insert(i, v); }
            }
            else LastPart().Add(v);
            Changed();
        }
        public void UpdatePoint(int i, IPoint p) { int part, v; Locate(i, out part, out v); Parts[part][v] = Vtx.Of(p); Changed(); }
        public void RemovePoints(int index, int count)
        {
            for (int k = 0; k < count; k++) { int p, v; Locate(index, out p, out v); Parts[p].RemoveAt(v); if (Parts[p].Count == 0) Parts.RemoveAt(p); }
            Changed();
        }
        public void QueryPoint(int index, IPoint outPoint)
        {
            int p, v; Locate(index, out p, out v);
            outPoint.PutCoords(Parts[p][v].X, Parts[p][v].Y); outPoint.Z = Parts[p][v].Z; outPoint.M = Parts[p][v].M; outPoint.SpatialReference = _sr;
        }
        public void AddPointCollection(IPointCollection newPoints) { for (int i = 0; i < newPoints.PointCount; i++) AddPoint(newPoints.get_Point(i)); }
        #endregion

        #region ISegmentCollection
        private IEnumerable<LineClass> Segments()
        {
            foreach (var part in Parts)
                for (int i = 0; i + 1 < part.Count; i++) yield return LineClass.Of(part[i], part[i + 1], _sr);
        }
        public int SegmentCount { get { return Parts.Sum(p => Math.Max(0, p.Count - 1)); } }
        public ISegment get_Segment(int i) { return Segments().ElementAt(i); }
        public IndexedProperty<ISegment> Segment { get { return new IndexedProperty<ISegment>(get_Segment); } }
        public void AddSegment(ISegment inSegment, ref object before, ref object after) { AddSegment(inSegment, before, after); }
        public void AddSegment(ISegment inSegment, object before = null, object after = null)
        {
            Vtx from = Vtx.Of(inSegment.FromPoint), to = Vtx.Of(inSegment.ToPoint);
            var last = Parts.Count == 0 ? null : Parts[Parts.Count - 1];
            if (last != null && (SinglePart || (last.Count > 0 && last[last.Count - 1].SameXY(from))))
            {
                if (last.Count == 0 || !last[last.Count - 1].SameXY(from)) last.Add(from);
                last.Add(to);
            }
            else Parts.Add(new List<Vtx> { from, to });
            Changed();
        }
        public void SetSegmentCollection(ISegmentCollection newSegments) { Parts.Clear(); Changed(); AddSegmentCollection(newSegments); }
        public void AddSegmentCollection(ISegmentCollection newSegments)
        {
            var v = newSegments as VertexGeometry;
            if (v != null) { foreach (var p in v.Parts) Parts.Add(new List<Vtx>(p)); if (_sr == null) _sr = v._sr; Changed(); return; }
            for (int i = 0; i < newSegments.SegmentCount; i++) AddSegment(newSegments.get_Segment(i));
        }
        public void SetRectangle(IEnvelope inEnvelope)
        {
            Parts.Clear();
            Parts.Add(new List<Vtx> { new Vtx(inEnvelope.XMin, inEnvelope.YMin), new Vtx(inEnvelope.XMin, inEnvelope.YMax), new Vtx(inEnvelope.XMax, inEnvelope.YMax),
                                      new Vtx(inEnvelope.XMax, inEnvelope.YMin), new Vtx(inEnvelope.XMin, inEnvelope.YMin) });
            if (_sr == null) _sr = inEnvelope.SpatialReference;
            Changed();
        }
        #endregion

        #region ICurve
        public virtual double Length { get { return ToNts().Length; } }
        public IPoint FromPoint
        {
            get { var p = Parts.FirstOrDefault(x => x.Count > 0); return p == null ? new PointClass { SpatialReference = _sr } : PointClass.Of(p[0], _sr); }
            set { var p = Parts.FirstOrDefault(x => x.Count > 0); if (p == null) { LastPart().Add(Vtx.Of(value)); } else p[0] = Vtx.Of(value); Changed(); }
        }
        public IPoint ToPoint
        {
            get { var p = Parts.LastOrDefault(x => x.Count > 0); return p == null ? new PointClass { SpatialReference = _sr } : PointClass.Of(p[p.Count - 1], _sr); }
            set
            {
                var p = Parts.LastOrDefault(x => x.Count > 0);
                if (p == null || p.Count < 2) LastPart().Add(Vtx.Of(value)); else p[p.Count - 1] = Vtx.Of(value);
                Changed();
            }
        }
        public bool IsClosed { get { return Parts.Count > 0 && Parts.All(p => p.Count > 1 && p[0].SameXY(p[p.Count - 1])); } }
        public void QueryFromPoint(IPoint from) { var p = FromPoint; from.PutCoords(p.X, p.Y); from.SpatialReference = _sr; }
        public void QueryToPoint(IPoint to) { var p = ToPoint; to.PutCoords(p.X, p.Y); to.SpatialReference = _sr; }

        public void QueryPoint(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, IPoint outPoint)
        {
            var line = LinealNts();
            double length = line.Length, d = asRatio ? distanceAlongCurve * length : distanceAlongCurve;
            // For any extension other than esriNoExtension, d goes to NetTopologySuite unclamped.
            // LengthIndexedLine counts a negative index back from the line's end and clamps values
            // past the end, so the point always lies on the curve itself. ArcGIS instead can
            // return a point on the extended curve.
            if (extension == esriSegmentExtension.esriNoExtension) d = Math.Max(0, Math.Min(length, d));
            var c = new NetTopologySuite.LinearReferencing.LengthIndexedLine(line).ExtractPoint(d);
            outPoint.PutCoords(c.X, c.Y);
            outPoint.SpatialReference = _sr;
        }

        /// <summary>Nearest point of the curve to a point, its distance along the curve and from it, and the side.</summary>
        public void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint, ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide)
        {
            // The extension argument is ignored here: the query point is always projected onto the
            // unextended lines. ArcGIS can project onto an extension of the curve past its ends.
            var line = LinealNts();
            var q = new NG.Coordinate(inPoint.X, inPoint.Y);
            var index = new NetTopologySuite.LinearReferencing.LengthIndexedLine(line);
            double along = index.Project(q);
            var c = index.ExtractPoint(along);
            outPoint.PutCoords(c.X, c.Y);
            outPoint.SpatialReference = _sr;
            distanceFromCurve = c.Distance(q);
            distanceAlongCurve = asRatio && line.Length > 0 ? along / line.Length : along;
            var before = index.ExtractPoint(Math.Max(0, along - 1e-9 * Math.Max(1, line.Length)));
            var after = index.ExtractPoint(Math.Min(line.Length, along + 1e-9 * Math.Max(1, line.Length)));
            bRightSide = NetTopologySuite.Algorithm.Orientation.Index(before, after, q) == NetTopologySuite.Algorithm.OrientationIndex.Clockwise;
        }

        public void ReverseOrientation() { foreach (var p in Parts) p.Reverse(); Changed(); }

        /// <summary>The vertices as lines (rings are walked along their boundary).</summary>
        internal NG.Geometry LinealNts()
        {
            var lines = Parts.Where(p => p.Count > 1).Select(p => Nts.Factory.CreateLineString(p.Select(v => v.ToCoordinate()).ToArray())).ToArray();
            return lines.Length == 1 ? (NG.Geometry)lines[0] : Nts.Factory.CreateMultiLineString(lines);
        }
        #endregion

        #region IHitTest
        public bool HitTest(IPoint queryPoint, double searchRadius, esriGeometryHitPartType geometryPart, IPoint hitPoint,
            ref double hitDistance, ref int hitPartIndex, ref int hitSegmentIndex, ref bool bRightSide)
        {
            double best = double.MaxValue; bool found = false;
            var q = new NG.Coordinate(queryPoint.X, queryPoint.Y);
            for (int p = 0; p < Parts.Count; p++)
            {
                var part = Parts[p];
                if (geometryPart == esriGeometryHitPartType.esriGeometryPartVertex || geometryPart == esriGeometryHitPartType.esriGeometryPartEndpoint)
                {
                    for (int i = 0; i < part.Count; i++)
                    {
                        if (geometryPart == esriGeometryHitPartType.esriGeometryPartEndpoint && i != 0 && i != part.Count - 1) continue;
                        double d = Math.Sqrt(Math.Pow(part[i].X - q.X, 2) + Math.Pow(part[i].Y - q.Y, 2));
                        if (d <= searchRadius && d < best)
                        {
                            best = d; found = true; hitPartIndex = p; hitSegmentIndex = Math.Max(0, i - 1);
                            hitPoint.PutCoords(part[i].X, part[i].Y);
                        }
                    }
                }
                else if (geometryPart == esriGeometryHitPartType.esriGeometryPartBoundary || geometryPart == esriGeometryHitPartType.esriGeometryPartMidpoint)
                {
                    for (int i = 0; i + 1 < part.Count; i++)
                    {
                        var seg = new NG.LineSegment(part[i].X, part[i].Y, part[i + 1].X, part[i + 1].Y);
                        var c = geometryPart == esriGeometryHitPartType.esriGeometryPartMidpoint ? seg.MidPoint : seg.ClosestPoint(q);
                        double d = c.Distance(q);
                        if (d <= searchRadius && d < best)
                        {
                            best = d; found = true; hitPartIndex = p; hitSegmentIndex = i;
                            hitPoint.PutCoords(c.X, c.Y);
                            bRightSide = seg.OrientationIndex(q) < 0;
                        }
                    }
                }
            }
            if (found) { hitDistance = best; hitPoint.SpatialReference = _sr; }
            return found;
        }
        #endregion
    }

    public class LineClass : VertexGeometry, ILine
    {
        internal override bool SinglePart { get { return true; } }
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryLine; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry1Dimension; } }
        internal static LineClass Of(Vtx a, Vtx b, ISpatialReference sr) { var l = new LineClass(); l.Parts.Add(new List<Vtx> { a, b }); l._sr = sr; return l; }
        public void PutCoords(IPoint from, IPoint to) { SetParts(new[] { new[] { Vtx.Of(from), Vtx.Of(to) } }); }
        public double Angle { get { var f = FromPoint; var t = ToPoint; return Math.Atan2(t.Y - f.Y, t.X - f.X); } }
        internal override NG.Geometry BuildNts() { return LinealNts(); }
        internal override void SetFromNts(NG.Geometry g) { var c = g.Coordinates; SetParts(c.Length == 0 ? new Vtx[0][] : new[] { new[] { Vtx.Of(c[0]), Vtx.Of(c[c.Length - 1]) } }); }
        internal override GeometryBase CopyShape() { return CopyInto(new LineClass()); }
    }

    public class PathClass : VertexGeometry, IPath
    {
        internal override bool SinglePart { get { return true; } }
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPath; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry1Dimension; } }
        internal override NG.Geometry BuildNts() { return LinealNts(); }
        internal override void SetFromNts(NG.Geometry g) { SetParts(new[] { g.Coordinates.Select(Vtx.Of) }); }
        internal override GeometryBase CopyShape() { return CopyInto(new PathClass()); }
    }

    public class RingClass : PathClass, IRing, IArea
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryRing; } }
        /// <summary>Exterior rings run clockwise.</summary>
        public bool IsExterior { get { return Parts.Count > 0 && Parts[0].Count > 2 && !NetTopologySuite.Algorithm.Orientation.IsCCW(Closed(Parts[0])); } }
        public void Close() { foreach (var p in Parts) if (p.Count > 0 && !p[0].SameXY(p[p.Count - 1])) p.Add(p[0]); Changed(); }
        internal static NG.Coordinate[] Closed(List<Vtx> part)
        {
            var c = part.Select(v => v.ToCoordinate()).ToList();
            if (c.Count > 0 && !c[0].Equals2D(c[c.Count - 1])) c.Add(c[0].Copy());
            return c.ToArray();
        }
        internal override NG.Geometry BuildNts()
        {
            if (Parts.Count == 0 || Parts[0].Count < 3) return Nts.Factory.CreatePolygon();
            return Nts.Factory.CreatePolygon(Closed(Parts[0]));
        }
        public override double Length { get { return ToNts().Length; } }
        public double Area { get { return ToNts().Area; } }
        public IPoint Centroid { get { return (IPoint)Nts.ToEsri(ToNts().Centroid, _sr, esriGeometryType.esriGeometryPoint); } }
        public IPoint LabelPoint { get { return (IPoint)Nts.ToEsri(ToNts().InteriorPoint, _sr, esriGeometryType.esriGeometryPoint); } }
        public void QueryCentroid(IPoint outPoint) { var c = Centroid; outPoint.PutCoords(c.X, c.Y); }
        public void QueryLabelPoint(IPoint outPoint) { var c = LabelPoint; outPoint.PutCoords(c.X, c.Y); }
        internal override GeometryBase CopyShape() { return CopyInto(new RingClass()); }
    }

    /// <summary>Multi-part curve: its parts are reachable through IGeometryCollection.</summary>
    public abstract class PolycurveBase : VertexGeometry, IPolycurve, IGeometryCollection, IPolycurveGeodetic
    {
        /// <summary>Length along great circles, in <paramref name="linearUnit"/> (metres when null).</summary>
        public double get_LengthGeodetic(esriGeodeticType geodeticType, ILinearUnit linearUnit)
        {
            // The geodeticType argument is ignored and the length always comes from
            // SpatialReferences.GeodesicLength. ArcGIS measures along the curve type it names,
            // such as a geodesic, loxodrome, great elliptic or normal section, so results can
            // differ for types other than geodesic.
            return SpatialReferences.GeodesicLength(this) / (linearUnit == null ? 1.0 : linearUnit.MetersPerUnit);
        }

        internal abstract VertexGeometry NewPart();

        public int GeometryCount { get { return Parts.Count; } }
        public IGeometry get_Geometry(int index) { var g = NewPart(); g.Parts.Add(new List<Vtx>(Parts[index])); g.SpatialReference = _sr; return g; }
        public IndexedProperty<IGeometry> Geometry { get { return new IndexedProperty<IGeometry>(get_Geometry); } }
        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after) { AddGeometry(inGeometry, before, after); }
        public void AddGeometry(IGeometry inGeometry, object before = null, object after = null)
        {
            var v = inGeometry as VertexGeometry;
            if (v == null) throw new ArgumentException("only paths, rings or curves can be added to a " + GetType().Name);
            int at = InsertIndex(Parts.Count, before, after);
            foreach (var p in v.Parts) Parts.Insert(at++, new List<Vtx>(p));
            if (_sr == null) _sr = inGeometry.SpatialReference;
            Changed();
        }
        public void AddGeometryCollection(IGeometryCollection newGeometries) { for (int i = 0; i < newGeometries.GeometryCount; i++) AddGeometry(newGeometries.get_Geometry(i)); }
        public void RemoveGeometries(int index, int count) { Parts.RemoveRange(index, count); Changed(); }
        public void GeometriesChanged() { Changed(); }

        public void Generalize(double maxAllowableOffset)
        {
            for (int i = 0; i < Parts.Count; i++)
            {
                if (Parts[i].Count < 3) continue;
                var simplified = NetTopologySuite.Simplify.DouglasPeuckerLineSimplifier.Simplify(Parts[i].Select(v => v.ToCoordinate()).ToArray(), maxAllowableOffset);
                Parts[i] = simplified.Select(Vtx.Of).ToList();
            }
            Changed();
        }

        public void Densify(double maxSegmentLength, double maxDeviation)
        {
            // The maxDeviation argument is never read. ArcGIS applies it to curved segments, and
            // this stub only holds straight ones between vertices.
            if (maxSegmentLength <= 0) return;
            for (int i = 0; i < Parts.Count; i++)
            {
                var dense = new List<Vtx>();
                for (int k = 0; k < Parts[i].Count; k++)
                {
                    if (k > 0)
                    {
                        Vtx a = Parts[i][k - 1], b = Parts[i][k];
                        int n = (int)Math.Ceiling(Math.Sqrt(Math.Pow(b.X - a.X, 2) + Math.Pow(b.Y - a.Y, 2)) / maxSegmentLength);
                        for (int j = 1; j < n; j++) dense.Add(new Vtx(a.X + (b.X - a.X) * j / n, a.Y + (b.Y - a.Y) * j / n));
                    }
                    dense.Add(Parts[i][k]);
                }
                Parts[i] = dense;
            }
            Changed();
        }
    }

    public class Polyline : PolycurveBase, IPolyline
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolyline; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry1Dimension; } }
        internal override VertexGeometry NewPart() { return new PathClass(); }
        internal override NG.Geometry BuildNts() { return LinealNts(); }
        internal override void SetFromNts(NG.Geometry g)
        {
            var parts = new List<IEnumerable<Vtx>>();
            foreach (var x in Nts.Flatten(g))
            {
                if (x is NG.LineString) parts.Add(x.Coordinates.Select(Vtx.Of));
                else if (x is NG.Polygon) { var p = (NG.Polygon)x; parts.Add(p.Shell.Coordinates.Select(Vtx.Of)); foreach (var h in p.Holes) parts.Add(h.Coordinates.Select(Vtx.Of)); }
            }
            SetParts(parts);
        }
        internal override GeometryBase CopyShape() { return CopyInto(new PolylineClass()); }
        /// <summary>A polyline is simple when no part has two consecutive equal vertices.</summary>
        public override bool IsSimple { get { return Parts.All(p => p.Count > 1 && Enumerable.Range(1, p.Count - 1).All(i => !p[i].SameXY(p[i - 1]))); } }
        public override void Simplify()
        {
            for (int i = Parts.Count - 1; i >= 0; i--)
            {
                var p = Parts[i];
                for (int k = p.Count - 1; k > 0; k--) if (p[k].SameXY(p[k - 1])) p.RemoveAt(k);
                if (p.Count < 2) Parts.RemoveAt(i);
            }
            Changed();
        }
        public void SimplifyNetwork() { Simplify(); }
    }

    public class Polygon : PolycurveBase, IPolygon4, IArea, IAreaGeodetic
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolygon; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry2Dimension; } }
        internal override VertexGeometry NewPart() { return new RingClass(); }
        internal override GeometryBase CopyShape() { return CopyInto(new PolygonClass()); }

        /// <summary>
        /// Rings are nested by containment: a ring inside an odd number of rings is a hole of the ring directly
        /// around it, any other ring is an outer ring.
        /// </summary>
        internal override NG.Geometry BuildNts()
        {
            var rings = Parts.Where(p => p.Select(v => new { v.X, v.Y }).Distinct().Count() >= 3)
                             .Select(p => Nts.Factory.CreateLinearRing(RingClass.Closed(p)))
                             .Select(r => new { Ring = r, Poly = Nts.Factory.CreatePolygon(r) })
                             .OrderByDescending(r => r.Poly.Area).ToList();
            var placed = new List<Tuple<NG.Polygon, int, List<NG.LinearRing>>>();
            foreach (var r in rings)
            {
                Tuple<NG.Polygon, int, List<NG.LinearRing>> parent = null;
                for (int i = placed.Count - 1; i >= 0; i--)
                    if (placed[i].Item1.EnvelopeInternal.Covers(r.Poly.EnvelopeInternal) && placed[i].Item1.Covers(r.Poly.InteriorPoint)) { parent = placed[i]; break; }
                int depth = parent == null ? 0 : parent.Item2 + 1;
                var holes = depth % 2 == 0 ? new List<NG.LinearRing>() : parent.Item3;
                if (depth % 2 == 1) holes.Add(r.Ring);
                placed.Add(Tuple.Create(r.Poly, depth, depth % 2 == 0 ? holes : parent.Item3));
            }
            var polys = placed.Where(p => p.Item2 % 2 == 0).Select(p => Nts.Factory.CreatePolygon((NG.LinearRing)p.Item1.ExteriorRing, p.Item3.ToArray())).ToArray();
            return polys.Length == 1 ? (NG.Geometry)polys[0] : Nts.Factory.CreateMultiPolygon(polys);
        }

        /// <summary>Outer rings are stored clockwise, holes counter-clockwise.</summary>
        internal override void SetFromNts(NG.Geometry g)
        {
            var parts = new List<IEnumerable<Vtx>>();
            foreach (var x in Nts.Flatten(g))
            {
                var p = x as NG.Polygon;
                if (p == null || p.IsEmpty) continue;
                parts.Add(Oriented(p.Shell.Coordinates, false));
                foreach (var h in p.Holes) parts.Add(Oriented(h.Coordinates, true));
            }
            SetParts(parts);
        }

        private static IEnumerable<Vtx> Oriented(NG.Coordinate[] ring, bool ccw)
        {
            var list = ring.Select(Vtx.Of).ToList();
            if (NetTopologySuite.Algorithm.Orientation.IsCCW(ring) != ccw) list.Reverse();
            return list;
        }

        public void Close() { foreach (var p in Parts) if (p.Count > 0 && !p[0].SameXY(p[p.Count - 1])) p.Add(p[0]); Changed(); }
        public override void Simplify() { SetFromNts(Nts.Fix(ToNts())); }
        /// <summary>
        /// SimplifyPreserveFromTo runs the same NetTopologySuite fix as Simplify, so ring start and
        /// end vertices may move or change. ArcGIS keeps the from and to points of the rings.
        /// </summary>
        public void SimplifyPreserveFromTo() { Simplify(); }
        public int ExteriorRingCount { get { return ToNts().NumGeometries; } }
        public int get_InteriorRingCount(IRing exteriorRing) { return ((GeometryBagClass)get_InteriorRingBag(exteriorRing)).Count; }

        public IGeometryBag ExteriorRingBag
        {
            get
            {
                var bag = new GeometryBagClass { SpatialReference = _sr };
                foreach (var p in Nts.Flatten(ToNts()).OfType<NG.Polygon>()) bag.AddGeometry(RingOf(p.Shell.Coordinates, false));
                return bag;
            }
        }

        public IGeometryBag get_InteriorRingBag(IRing exteriorRing)
        {
            var bag = new GeometryBagClass { SpatialReference = _sr };
            var shell = Nts.Of(exteriorRing);
            foreach (var p in Nts.Flatten(ToNts()).OfType<NG.Polygon>())
                if (Nts.Factory.CreatePolygon(p.Shell.Coordinates).EqualsTopologically(shell))
                    foreach (var h in p.Holes) bag.AddGeometry(RingOf(h.Coordinates, true));
            return bag;
        }

        private RingClass RingOf(NG.Coordinate[] c, bool ccw) { var r = new RingClass { SpatialReference = _sr }; r.Parts.Add(Oriented(c, ccw).ToList()); return r; }

        public double Area { get { return ToNts().Area; } }
        public IPoint Centroid { get { return (IPoint)Nts.ToEsri(ToNts().Centroid, _sr, esriGeometryType.esriGeometryPoint); } }
        public IPoint LabelPoint { get { return (IPoint)Nts.ToEsri(ToNts().InteriorPoint, _sr, esriGeometryType.esriGeometryPoint); } }
        public void QueryCentroid(IPoint outPoint) { var c = Centroid; outPoint.PutCoords(c.X, c.Y); outPoint.SpatialReference = _sr; }
        public void QueryLabelPoint(IPoint outPoint) { var c = LabelPoint; outPoint.PutCoords(c.X, c.Y); outPoint.SpatialReference = _sr; }

        /// <summary>Area on the ellipsoid of the polygon's geographic system, in square units of <paramref name="linearUnit"/>.</summary>
        public double get_AreaGeodetic(esriGeodeticType geodeticType, ILinearUnit linearUnit)
        {
            // The geodeticType argument is ignored and the area always comes from
            // SpatialReferences.GeodesicArea. ArcGIS computes the area for the curve type it
            // names, so results can differ for non-geodesic types.
            GeographicCoordinateSystemClass gcs;
            Func<double, double, double[]> toDegrees = null;
            if (_sr is GeographicCoordinateSystemClass) gcs = (GeographicCoordinateSystemClass)_sr;
            else if (_sr is ProjectedCoordinateSystem) { gcs = ((ProjectedCoordinateSystem)_sr).Gcs; toDegrees = SpatialReferences.Inverse((ProjectedCoordinateSystem)_sr); }
            else throw new InvalidOperationException("geodetic area needs a geographic or projected coordinate system");
            double area = 0;
            foreach (var p in Nts.Flatten(ToNts()).OfType<NG.Polygon>())
            {
                Func<NG.LineString, double> ringArea = r => SpatialReferences.GeodesicArea(gcs, r.Coordinates.Select(c => toDegrees == null ? new[] { c.X, c.Y } : toDegrees(c.X, c.Y)).ToList());
                area += ringArea(p.Shell) - p.Holes.Sum(h => ringArea(h));
            }
            double mpu = linearUnit == null ? 1.0 : linearUnit.MetersPerUnit;
            return area / (mpu * mpu);
        }
    }
}
