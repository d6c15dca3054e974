// Stand-in for ArcGIS Engine (not available here): common base of the geometries; topology, relations and
// distances hand on to NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.esriSystem;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public abstract class GeometryBase : IGeometry, IGeometry2, IClone, ITopologicalOperator4, IRelationalOperator2, IProximityOperator, IZAware, IGeometry5
    {
        protected ISpatialReference _sr;
        private bool _knownSimple;

        public abstract esriGeometryType GeometryType { get; }
        public abstract esriGeometryDimension Dimension { get; }
        public ISpatialReference SpatialReference { get { return _sr; } set { _sr = value; } }
        public abstract bool IsEmpty { get; }
        public abstract void SetEmpty();

        /// <summary>The geometry as a NetTopologySuite geometry.</summary>
        internal abstract NG.Geometry ToNts();
        /// <summary>Replaces the content with that of a NetTopologySuite geometry.</summary>
        internal abstract void SetFromNts(NG.Geometry g);
        /// <summary>Transforms every coordinate in place.</summary>
        internal abstract void Transform(Func<double, double, double[]> f);
        internal abstract GeometryBase CopyShape();

        public IEnvelope Envelope { get { var e = new EnvelopeClass(); QueryEnvelope(e); return e; } }

        public virtual void QueryEnvelope(IEnvelope outEnvelope)
        {
            var e = ToNts().EnvelopeInternal;
            if (e.IsNull) outEnvelope.SetEmpty(); else outEnvelope.PutCoords(e.MinX, e.MinY, e.MaxX, e.MaxY);
            outEnvelope.SpatialReference = _sr;
        }

        public void Project(ISpatialReference newReferenceSystem)
        {
            var f = SpatialReferences.Transformation(_sr, newReferenceSystem);
            if (f != null && !IsEmpty) Transform(f);
            _sr = newReferenceSystem;
        }

        /// <summary>
        /// Only a CoordinateFrameTransformationClass is applied; any other transformation falls
        /// back to a plain Project. bAngularDensify, maxSegmentLength and maxDeviation are ignored,
        /// so no vertices are added, whereas ArcGIS Engine can densify segments while it projects.
        /// </summary>
        public void ProjectEx(ISpatialReference newReferenceSystem, esriTransformDirection direction, IGeoTransformation geoTransformation, bool bAngularDensify, double maxSegmentLength, double maxDeviation)
        {
            var shift = geoTransformation as CoordinateFrameTransformationClass;
            if (shift == null) { Project(newReferenceSystem); return; }
            var f = shift.Transformation(_sr, newReferenceSystem, direction == esriTransformDirection.esriTransformReverse);
            if (!IsEmpty) Transform(f);
            _sr = newReferenceSystem;
        }

        /// <summary>
        /// Both methods have empty bodies, so coordinates are left unchanged. In ArcGIS Engine,
        /// SnapToSpatialReference rounds coordinates to the resolution of the spatial reference,
        /// and GeoNormalize shifts longitudes into the range of the geographic coordinate system.
        /// </summary>
        public void SnapToSpatialReference() { }
        public void GeoNormalize() { }

        #region IClone
        public IClone Clone() { return CopyShape(); }
        public bool IsEqual(IClone other)
        {
            var g = other as GeometryBase;
            return g != null && g.GeometryType == GeometryType && (IsEmpty ? g.IsEmpty : ToNts().EqualsExact(g.ToNts()));
        }
        public bool IsIdentical(IClone other) { return ReferenceEquals(this, other); }
        public void Assign(IClone src)
        {
            var g = src as GeometryBase;
            if (g == null) throw new ArgumentException("source is not a geometry");
            SetFromNts(g.ToNts()); _sr = g._sr;
        }
        #endregion

        #region ITopologicalOperator
        public IGeometry Boundary
        {
            get
            {
                var b = ToNts().Boundary;
                var type = Dimension == esriGeometryDimension.esriGeometry2Dimension ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryMultipoint;
                return Nts.ToEsri(b, _sr, type);
            }
        }

        public bool IsKnownSimple { get { return _knownSimple; } }
        public bool IsKnownSimple_2 { set { _knownSimple = value; } }
        bool ITopologicalOperator3.IsKnownSimple { get { return _knownSimple; } set { _knownSimple = value; } }
        bool ITopologicalOperator2.IsKnownSimple { get { return _knownSimple; } set { _knownSimple = value; } }
        public bool ZAware { get; set; }
        /// <summary>Centroid of the geometry (its point for a point).</summary>
        public IPoint CentroidEx { get { return (IPoint)Nts.ToEsri(IsEmpty ? Nts.Factory.CreatePoint() : ToNts().Centroid, _sr, esriGeometryType.esriGeometryPoint); } }

        /// <summary>Whether the shape is simple, and if not, the first reason found.</summary>
        public bool get_IsSimpleEx(out esriNonSimpleReasonEnum reason)
        {
            reason = esriNonSimpleReasonEnum.esriNonSimpleOK;
            var v = this as VertexGeometry;
            if (v != null)
            {
                int min = this is Polygon ? 3 : 2;
                if (v.Parts.Any(p => p.Count < min)) reason = esriNonSimpleReasonEnum.esriNonSimpleEmptyPart;
                else if (v.Parts.Any(p => Enumerable.Range(1, p.Count - 1).Any(i => p[i].SameXY(p[i - 1])))) reason = esriNonSimpleReasonEnum.esriNonSimpleDuplicateVertex;
                else if (this is Polygon && v.Parts.Any(p => !p[0].SameXY(p[p.Count - 1]))) reason = esriNonSimpleReasonEnum.esriNonSimpleUnclosedRing;
                else if (this is Polygon && !ToNts().IsValid) reason = esriNonSimpleReasonEnum.esriNonSimpleSelfIntersections;
                else if (this is Polyline && !ToNts().IsSimple) reason = esriNonSimpleReasonEnum.esriNonSimpleSelfIntersections;
            }
            else if (!IsEmpty && !ToNts().IsValid) reason = esriNonSimpleReasonEnum.esriNonSimpleSelfIntersections;
            return reason == esriNonSimpleReasonEnum.esriNonSimpleOK;
        }
        public virtual bool IsSimple { get { return IsEmpty || ToNts().IsValid; } }

        public IGeometry Buffer(double distance)
        {
            return Nts.ToEsri(IsEmpty ? Nts.Factory.CreatePolygon() : ToNts().Buffer(distance), _sr, esriGeometryType.esriGeometryPolygon);
        }

        public IGeometry ConvexHull() { return Nts.ToEsri(ToNts().ConvexHull(), _sr, null); }

        public IGeometry Difference(IGeometry other) { return Nts.ToEsri(Nts.Op(ToNts(), Nts.Of(other), (a, b) => a.Difference(b)), _sr, ResultType); }
        public IGeometry SymmetricDifference(IGeometry other) { return Nts.ToEsri(Nts.Op(ToNts(), Nts.Of(other), (a, b) => a.SymmetricDifference(b)), _sr, ResultType); }
        public IGeometry Union(IGeometry other) { return Nts.ToEsri(Nts.Op(ToNts(), Nts.Of(other), (a, b) => a.Union(b)), _sr, ResultType); }

        public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension)
        {
            int dim = resultDimension == esriGeometryDimension.esriGeometry0Dimension ? 0 : resultDimension == esriGeometryDimension.esriGeometry1Dimension ? 1 : 2;
            NG.Geometry a = ToNts(), b = Nts.Of(other);
            // Inputs of a higher dimension than the result + 1 meet through their boundaries.
            if ((int)a.Dimension > dim + 1) a = a.Boundary;
            if ((int)b.Dimension > dim + 1) b = b.Boundary;
            var r = Nts.Op(a, b, (x, y) => x.Intersection(y));
            var type = dim == 0 ? esriGeometryType.esriGeometryMultipoint : dim == 1 ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPolygon;
            if (dim == 0 && r.Dimension == NG.Dimension.Curve) r = Nts.Factory.CreateMultiPointFromCoords(r.Coordinates);
            return Nts.ToEsri(r, _sr, type);
        }

        public void ConstructUnion(IEnumGeometry geometries)
        {
            var list = new List<NG.Geometry>();
            geometries.Reset();
            for (var g = geometries.Next(); g != null; g = geometries.Next())
            {
                if (_sr == null) _sr = g.SpatialReference;
                if (!g.IsEmpty) list.Add(Nts.Of(g));
            }
            SetFromNts(list.Count == 0 ? Nts.Factory.CreateGeometryCollection() : NetTopologySuite.Operation.Union.UnaryUnionOp.Union(list));
        }

        public void Clip(IEnvelope clipperEnvelope) { SetFromNts(Nts.Op(ToNts(), Nts.Of(clipperEnvelope), (a, b) => a.Intersection(b))); }

        public void QueryClipped(IEnvelope clipperEnvelope, IGeometry clippedGeometry)
        {
            var target = (GeometryBase)clippedGeometry;
            target.SetFromNts(Nts.Op(ToNts(), Nts.Of(clipperEnvelope), (a, b) => a.Intersection(b)));
            target._sr = _sr;
        }

        public void Cut(IPolyline cutter, out IGeometry leftGeom, out IGeometry rightGeom)
        {
            // ArcGIS Engine splits the geometry along the cutter into left and right parts. This
            // stub throws for every call instead.
            throw new NotSupportedException("ITopologicalOperator.Cut is not supported by this stand-in");
        }

        /// <summary>
        /// The base Simplify does nothing, and Multipoint overrides it to drop points with the same
        /// X and Y. In ArcGIS Engine, Simplify changes a geometry so that it becomes topologically
        /// simple.
        /// </summary>
        public virtual void Simplify() { }

        /// <summary>Type of the result of a set operation on this geometry.</summary>
        protected virtual esriGeometryType? ResultType { get { return GeometryType; } }
        #endregion

        #region IRelationalOperator
        public bool Contains(IGeometry other) { return Nts.Rel(this, other, (a, b) => a.Contains(b)); }
        public bool Crosses(IGeometry other) { return Nts.Rel(this, other, (a, b) => a.Crosses(b)); }
        public bool Disjoint(IGeometry other) { return Nts.Rel(this, other, (a, b) => a.Disjoint(b)); }
        bool IRelationalOperator.Equals(IGeometry other) { return Nts.Rel(this, other, (a, b) => a.IsEmpty ? b.IsEmpty : a.EqualsTopologically(b)); }
        public bool Overlaps(IGeometry other) { return Nts.Rel(this, other, (a, b) => a.Overlaps(b)); }
        public bool Touches(IGeometry other) { return Nts.Rel(this, other, (a, b) => a.Touches(b)); }
        public bool Within(IGeometry other) { return Nts.Rel(this, other, (a, b) => a.Within(b)); }
        /// <summary>
        /// Only the first quoted nine-character DE-9IM pattern, or a bare nine-character string, is
        /// used. Any other shape-comparison-language text in the description is ignored or rejected
        /// with an ArgumentException.
        /// </summary>
        public bool Relation(IGeometry other, string relationDescription)
        {
            return Nts.Rel(this, other, (a, b) => a.Relate(b, Nts.RelatePattern(relationDescription)));
        }
        #endregion

        #region IProximityOperator
        public double ReturnDistance(IGeometry other) { return ToNts().Distance(Nts.Of(other)); }

        public IPoint ReturnNearestPoint(IPoint p, esriSegmentExtension extension)
        {
            var r = new PointClass(); QueryNearestPoint(p, extension, r); return r;
        }

        /// <summary>
        /// The extension argument is ignored, so the nearest point always lies on the geometry
        /// itself. In ArcGIS Engine, extension can let the search run along extended end segments.
        /// </summary>
        public void QueryNearestPoint(IPoint p, esriSegmentExtension extension, IPoint nearest)
        {
            var c = NetTopologySuite.Operation.Distance.DistanceOp.NearestPoints(ToNts(), Nts.Of(p))[0];
            nearest.PutCoords(c.X, c.Y);
            nearest.SpatialReference = _sr;
        }
        #endregion
    }

    /// <summary>Conversions between the stand-in geometries and NetTopologySuite.</summary>
    internal static class Nts
    {
        internal static readonly NG.GeometryFactory Factory = new NG.GeometryFactory();

        internal static NG.Geometry Of(IGeometry g)
        {
            var b = g as GeometryBase;
            if (b == null) throw new ArgumentException("geometry is null or not a stand-in geometry");
            return b.ToNts();
        }

        /// <summary>Runs a binary operation, first repairing invalid polygonal input that NTS rejects.</summary>
        internal static NG.Geometry Op(NG.Geometry a, NG.Geometry b, Func<NG.Geometry, NG.Geometry, NG.Geometry> op)
        {
            try { return op(a, b); }
            catch (NG.TopologyException) { return op(Fix(a), Fix(b)); }
        }

        internal static NG.Geometry Fix(NG.Geometry g) { return g.IsValid ? g : NetTopologySuite.Geometries.Utilities.GeometryFixer.Fix(g); }

        /// <summary>Relations against a bag are taken against the union of its members.</summary>
        internal static bool Rel(GeometryBase a, IGeometry other, Func<NG.Geometry, NG.Geometry, bool> pred)
        {
            NG.Geometry ga = a.ToNts(), gb = Of(other);
            if (ga is NG.GeometryCollection && ga.OgcGeometryType == NetTopologySuite.Geometries.OgcGeometryType.GeometryCollection) ga = Merge(ga);
            if (gb is NG.GeometryCollection && gb.OgcGeometryType == NetTopologySuite.Geometries.OgcGeometryType.GeometryCollection) gb = Merge(gb);
            return pred(ga, gb);
        }

        internal static NG.Geometry Merge(NG.Geometry collection)
        {
            return collection.IsEmpty ? collection : NetTopologySuite.Operation.Union.UnaryUnionOp.Union(collection);
        }

        /// <summary>Takes the 9-character DE-9IM pattern out of a relation description such as RELATE(G1, G2, 'T********').</summary>
        internal static string RelatePattern(string description)
        {
            var m = Regex.Match(description ?? "", "'([TF012*]{9})'", RegexOptions.IgnoreCase);
            if (m.Success) return m.Groups[1].Value.ToUpperInvariant();
            var t = (description ?? "").Trim();
            if (t.Length == 9) return t.ToUpperInvariant();
            throw new ArgumentException("relation description '" + description + "' holds no DE-9IM pattern");
        }

        /// <summary>Builds a stand-in geometry of the wanted type (or of the geometry's own kind when null).</summary>
        internal static IGeometry ToEsri(NG.Geometry g, ISpatialReference sr, esriGeometryType? type)
        {
            GeometryBase r;
            if (type == null)
            {
                if (g is NG.Point) type = esriGeometryType.esriGeometryPoint;
                else if (g.Dimension == NG.Dimension.Surface) type = esriGeometryType.esriGeometryPolygon;
                else if (g.Dimension == NG.Dimension.Curve) type = esriGeometryType.esriGeometryPolyline;
                else type = esriGeometryType.esriGeometryMultipoint;
            }
            switch (type.Value)
            {
                case esriGeometryType.esriGeometryPoint: r = new PointClass(); break;
                case esriGeometryType.esriGeometryMultipoint: r = new MultipointClass(); break;
                case esriGeometryType.esriGeometryPolyline: r = new PolylineClass(); break;
                case esriGeometryType.esriGeometryPolygon: r = new PolygonClass(); break;
                case esriGeometryType.esriGeometryEnvelope: r = new EnvelopeClass(); break;
                case esriGeometryType.esriGeometryBag: r = new GeometryBagClass(); break;
                default: throw new NotSupportedException("geometry type " + type + " cannot be built by this stand-in");
            }
            r.SetFromNts(g);
            r.SpatialReference = sr;
            return r;
        }

        internal static IEnumerable<NG.Geometry> Flatten(NG.Geometry g)
        {
            if (g is NG.GeometryCollection)
            {
                for (int i = 0; i < g.NumGeometries; i++)
                    foreach (var x in Flatten(g.GetGeometryN(i))) yield return x;
            }
            else if (!g.IsEmpty) yield return g;
        }
    }
}
