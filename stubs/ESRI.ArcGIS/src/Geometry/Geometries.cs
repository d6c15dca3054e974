// Stand-in for ArcGIS Engine (not available here): point, envelope, multipoint and bag geometries.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public class Point : GeometryBase, IPoint
    {
        private double _x = double.NaN, _y = double.NaN, _z = double.NaN, _m = double.NaN;

        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPoint; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry0Dimension; } }
        public override bool IsEmpty { get { return double.IsNaN(_x) || double.IsNaN(_y); } }
        public override void SetEmpty() { _x = _y = _z = _m = double.NaN; }

        public double X { get { return _x; } set { _x = value; } }
        public double Y { get { return _y; } set { _y = value; } }
        public double Z { get { return _z; } set { _z = value; } }
        public double M { get { return _m; } set { _m = value; } }
        public int ID { get; set; }
        public void PutCoords(double x, double y) { _x = x; _y = y; }
        public void QueryCoords(out double x, out double y) { x = _x; y = _y; }
        public int Compare(IPoint otherPoint)
        {
            int c = _x.CompareTo(otherPoint.X);
            return c != 0 ? c : _y.CompareTo(otherPoint.Y);
        }

        internal override NG.Geometry ToNts()
        {
            return IsEmpty ? Nts.Factory.CreatePoint() : Nts.Factory.CreatePoint(new NG.CoordinateZ(_x, _y, _z));
        }
        internal override void SetFromNts(NG.Geometry g)
        {
            var c = g.IsEmpty ? null : g.Coordinate;
            if (c == null) { SetEmpty(); return; }
            _x = c.X; _y = c.Y; _z = c.Z;
        }
        internal override void Transform(Func<double, double, double[]> f) { var r = f(_x, _y); _x = r[0]; _y = r[1]; }
        internal override GeometryBase CopyShape() { return new PointClass { _x = _x, _y = _y, _z = _z, _m = _m, ID = ID, _sr = _sr }; }
        internal static PointClass Of(Vtx v, ISpatialReference sr) { var p = new PointClass { _x = v.X, _y = v.Y, _z = v.Z, _m = v.M }; p._sr = sr; return p; }
        internal Vtx ToVtx() { return new Vtx(_x, _y, _z, _m); }
    }

    /// <summary>A vertex with optional Z and M.</summary>
    internal struct Vtx
    {
        public double X, Y, Z, M;
        public Vtx(double x, double y, double z = double.NaN, double m = double.NaN) { X = x; Y = y; Z = z; M = m; }
        public NG.Coordinate ToCoordinate() { return new NG.CoordinateZ(X, Y, Z); }
        public static Vtx Of(NG.Coordinate c) { return new Vtx(c.X, c.Y, c.Z, c.M); }
        public static Vtx Of(IPoint p) { return new Vtx(p.X, p.Y, p.Z, p.M); }
        public bool SameXY(Vtx o) { return X == o.X && Y == o.Y; }
    }

    public class EnvelopeClass : GeometryBase, IEnvelope, IArea
    {
        private double _xmin = double.NaN, _ymin = double.NaN, _xmax = double.NaN, _ymax = double.NaN;

        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryEnvelope; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry2Dimension; } }
        public override bool IsEmpty { get { return double.IsNaN(_xmin) || double.IsNaN(_ymin) || double.IsNaN(_xmax) || double.IsNaN(_ymax); } }
        public override void SetEmpty() { _xmin = _ymin = _xmax = _ymax = double.NaN; }

        public double XMin { get { return _xmin; } set { _xmin = value; } }
        public double YMin { get { return _ymin; } set { _ymin = value; } }
        public double XMax { get { return _xmax; } set { _xmax = value; } }
        public double YMax { get { return _ymax; } set { _ymax = value; } }
        public double ZMin { get; set; }
        public double ZMax { get; set; }
        public double Width { get { return _xmax - _xmin; } set { _xmax = _xmin + value; } }
        public double Height { get { return _ymax - _ymin; } set { _ymax = _ymin + value; } }
        public IPoint LowerLeft { get { return Pt(_xmin, _ymin); } set { _xmin = value.X; _ymin = value.Y; } }
        public IPoint UpperLeft { get { return Pt(_xmin, _ymax); } set { _xmin = value.X; _ymax = value.Y; } }
        public IPoint UpperRight { get { return Pt(_xmax, _ymax); } set { _xmax = value.X; _ymax = value.Y; } }
        public IPoint LowerRight { get { return Pt(_xmax, _ymin); } set { _xmax = value.X; _ymin = value.Y; } }
        private IPoint Pt(double x, double y) { var p = new PointClass(); p.PutCoords(x, y); p.SpatialReference = _sr; return p; }

        public void PutCoords(double xMin, double yMin, double xMax, double yMax)
        {
            _xmin = Math.Min(xMin, xMax); _xmax = Math.Max(xMin, xMax); _ymin = Math.Min(yMin, yMax); _ymax = Math.Max(yMin, yMax);
        }
        public void QueryCoords(out double xMin, out double yMin, out double xMax, out double yMax) { xMin = _xmin; yMin = _ymin; xMax = _xmax; yMax = _ymax; }

        public void Expand(double dx, double dy, bool asRatio)
        {
            if (IsEmpty) return;
            if (asRatio)
            {
                double cx = (_xmin + _xmax) / 2, cy = (_ymin + _ymax) / 2, w = Width * dx / 2, h = Height * dy / 2;
                _xmin = cx - w; _xmax = cx + w; _ymin = cy - h; _ymax = cy + h;
            }
            else { _xmin -= dx; _xmax += dx; _ymin -= dy; _ymax += dy; }
        }

        public void Union(IEnvelope inEnvelope)
        {
            if (inEnvelope == null || inEnvelope.IsEmpty) return;
            if (IsEmpty) { PutCoords(inEnvelope.XMin, inEnvelope.YMin, inEnvelope.XMax, inEnvelope.YMax); return; }
            _xmin = Math.Min(_xmin, inEnvelope.XMin); _ymin = Math.Min(_ymin, inEnvelope.YMin);
            _xmax = Math.Max(_xmax, inEnvelope.XMax); _ymax = Math.Max(_ymax, inEnvelope.YMax);
        }

        public void Intersect(IEnvelope inEnvelope)
        {
            if (IsEmpty) return;
            if (inEnvelope == null || inEnvelope.IsEmpty) { SetEmpty(); return; }
            double x1 = Math.Max(_xmin, inEnvelope.XMin), y1 = Math.Max(_ymin, inEnvelope.YMin), x2 = Math.Min(_xmax, inEnvelope.XMax), y2 = Math.Min(_ymax, inEnvelope.YMax);
            if (x1 > x2 || y1 > y2) SetEmpty(); else { _xmin = x1; _ymin = y1; _xmax = x2; _ymax = y2; }
        }

        public void Offset(double x, double y) { _xmin += x; _xmax += x; _ymin += y; _ymax += y; }
        public void CenterAt(IPoint p) { double w = Width / 2, h = Height / 2; PutCoords(p.X - w, p.Y - h, p.X + w, p.Y + h); }

        public override void QueryEnvelope(IEnvelope outEnvelope)
        {
            if (IsEmpty) outEnvelope.SetEmpty(); else outEnvelope.PutCoords(_xmin, _ymin, _xmax, _ymax);
            outEnvelope.SpatialReference = _sr;
        }

        public double Area { get { return IsEmpty ? 0 : Width * Height; } }
        public IPoint Centroid { get { return Pt((_xmin + _xmax) / 2, (_ymin + _ymax) / 2); } }
        public IPoint LabelPoint { get { return Centroid; } }
        public void QueryCentroid(IPoint outPoint) { outPoint.PutCoords((_xmin + _xmax) / 2, (_ymin + _ymax) / 2); }
        public void QueryLabelPoint(IPoint outPoint) { QueryCentroid(outPoint); }

        internal override NG.Geometry ToNts()
        {
            return IsEmpty ? (NG.Geometry)Nts.Factory.CreatePolygon() : Nts.Factory.ToGeometry(new NG.Envelope(_xmin, _xmax, _ymin, _ymax));
        }
        internal override void SetFromNts(NG.Geometry g)
        {
            var e = g.EnvelopeInternal;
            if (e.IsNull) SetEmpty(); else PutCoords(e.MinX, e.MinY, e.MaxX, e.MaxY);
        }
        internal override void Transform(Func<double, double, double[]> f)
        {
            var pts = new[] { f(_xmin, _ymin), f(_xmin, _ymax), f(_xmax, _ymax), f(_xmax, _ymin) };
            PutCoords(pts.Min(p => p[0]), pts.Min(p => p[1]), pts.Max(p => p[0]), pts.Max(p => p[1]));
        }
        internal override GeometryBase CopyShape()
        {
            return new EnvelopeClass { _xmin = _xmin, _ymin = _ymin, _xmax = _xmax, _ymax = _ymax, ZMin = ZMin, ZMax = ZMax, _sr = _sr };
        }
    }

    public class Multipoint : GeometryBase, IMultipoint, IPointCollection
    {
        internal readonly List<Vtx> Pts = new List<Vtx>();

        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryMultipoint; } }
        public override esriGeometryDimension Dimension { get { return esriGeometryDimension.esriGeometry0Dimension; } }
        public override bool IsEmpty { get { return Pts.Count == 0; } }
        public override void SetEmpty() { Pts.Clear(); }

        public int PointCount { get { return Pts.Count; } }
        public IPoint get_Point(int i) { return PointClass.Of(Pts[i], _sr); }
        public IndexedProperty<IPoint> Point { get { return new IndexedProperty<IPoint>(get_Point, UpdatePoint); } }
        public void AddPoint(IPoint inPoint, ref object before, ref object after) { AddPoint(inPoint, before, after); }
        public void AddPoint(IPoint inPoint, object before = null, object after = null) { Pts.Insert(VertexGeometry.InsertIndex(Pts.Count, before, after), Vtx.Of(inPoint)); }
        public void UpdatePoint(int i, IPoint p) { Pts[i] = Vtx.Of(p); }
        public void RemovePoints(int index, int count) { Pts.RemoveRange(index, count); }
        public void QueryPoint(int index, IPoint outPoint) { var v = Pts[index]; outPoint.PutCoords(v.X, v.Y); outPoint.Z = v.Z; outPoint.M = v.M; }
        public void AddPointCollection(IPointCollection newPoints) { for (int i = 0; i < newPoints.PointCount; i++) AddPoint(newPoints.get_Point(i)); }

        internal override NG.Geometry ToNts() { return Nts.Factory.CreateMultiPointFromCoords(Pts.Select(p => p.ToCoordinate()).ToArray()); }
        internal override void SetFromNts(NG.Geometry g) { Pts.Clear(); foreach (var c in g.Coordinates) Pts.Add(Vtx.Of(c)); }
        internal override void Transform(Func<double, double, double[]> f) { for (int i = 0; i < Pts.Count; i++) { var r = f(Pts[i].X, Pts[i].Y); Pts[i] = new Vtx(r[0], r[1], Pts[i].Z, Pts[i].M); } }
        internal override GeometryBase CopyShape() { var m = new MultipointClass { _sr = _sr }; m.Pts.AddRange(Pts); return m; }
        public override void Simplify()
        {
            var distinct = new List<Vtx>();
            foreach (var p in Pts) if (!distinct.Any(d => d.SameXY(p))) distinct.Add(p);
            Pts.Clear(); Pts.AddRange(distinct);
        }
    }

    /// <summary>An unordered set of geometries, also enumerable as IEnumGeometry.</summary>
    public class GeometryBagClass : GeometryBase, IGeometryBag, IGeometryCollection, IEnumGeometry, ISpatialIndex
    {
        internal readonly List<IGeometry> Items = new List<IGeometry>();
        private int _cursor;

        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryBag; } }
        public override esriGeometryDimension Dimension
        {
            get { return Items.Count == 0 ? esriGeometryDimension.esriGeometryNoDimension : Items.Max(g => g.Dimension); }
        }
        public override bool IsEmpty { get { return Items.Count == 0; } }
        public override void SetEmpty() { Items.Clear(); _cursor = 0; }

        public int GeometryCount { get { return Items.Count; } }
        public IGeometry get_Geometry(int index) { return Items[index]; }
        public IndexedProperty<IGeometry> Geometry { get { return new IndexedProperty<IGeometry>(get_Geometry); } }
        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after) { AddGeometry(inGeometry, before, after); }
        public void AddGeometry(IGeometry inGeometry, object before = null, object after = null)
        {
            if (inGeometry == null) throw new ArgumentNullException("inGeometry");
            Items.Insert(VertexGeometry.InsertIndex(Items.Count, before, after), inGeometry);
        }
        public void AddGeometryCollection(IGeometryCollection newGeometries) { for (int i = 0; i < newGeometries.GeometryCount; i++) AddGeometry(newGeometries.get_Geometry(i)); }
        public void RemoveGeometries(int index, int count) { Items.RemoveRange(index, count); }
        /// <summary>
        /// This method does nothing in this stub. In ArcGIS Engine, GeometriesChanged tells the bag
        /// that its member geometries were edited in place.
        /// </summary>
        public void GeometriesChanged() { }

        public IGeometry Next() { return _cursor < Items.Count ? Items[_cursor++] : null; }
        public void Reset() { _cursor = 0; }
        public int Count { get { return Items.Count; } }

        /// <summary>
        /// AllowIndexing is only stored, and Invalidate below has an empty body. No spatial index
        /// is built or thrown away here, unlike ArcGIS Engine, where setting AllowIndexing lets the
        /// bag build an index over its members.
        /// </summary>
        public bool AllowIndexing { get; set; }
        public void Invalidate() { }

        internal override NG.Geometry ToNts() { return Nts.Factory.CreateGeometryCollection(Items.Where(g => !g.IsEmpty).Select(Nts.Of).ToArray()); }
        internal override void SetFromNts(NG.Geometry g)
        {
            Items.Clear();
            foreach (var x in Nts.Flatten(g)) Items.Add(Nts.ToEsri(x, _sr, null));
        }
        internal override void Transform(Func<double, double, double[]> f) { foreach (GeometryBase g in Items) g.Transform(f); }
        internal override GeometryBase CopyShape()
        {
            var b = new GeometryBagClass { _sr = _sr, AllowIndexing = AllowIndexing };
            foreach (GeometryBase g in Items) b.Items.Add(g.CopyShape());
            return b;
        }
        protected override esriGeometryType? ResultType { get { return null; } }
    }

    // The classes behind the coclass names (new PointClass() as well as new Point()).
    public class PointClass : Point { }
    public class MultipointClass : Multipoint { }
    public class PolylineClass : Polyline { }
    public class PolygonClass : Polygon { }

    /// <summary>Converts between metres and decimal degrees (one degree of a great circle on the WGS 84 semi-major axis).</summary>
    public class UnitConverterClass : IUnitConverter
    {
        private const double MetersPerDegree = 6378137.0 * Math.PI / 180;
        public double ConvertUnits(double dValue, esriUnits inUnits, esriUnits outUnits)
        {
            return dValue * Meters(inUnits) / Meters(outUnits);
        }
        private static double Meters(esriUnits u)
        {
            switch (u)
            {
                case esriUnits.esriMeters: return 1;
                case esriUnits.esriDecimalDegrees: return MetersPerDegree;
                // Only metres and decimal degrees are handled, and every other unit throws. ArcGIS
                // Engine's UnitConverter converts between the other esriUnits values as well.
                default: throw new NotSupportedException("unit " + u + " is not converted by this stand-in");
            }
        }
    }

    public class UnitConverter : UnitConverterClass { }
}
