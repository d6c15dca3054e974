// Stand-in for the OGR C# bindings: a geometry (points of a point/line/ring, rings of a polygon), read from WKB and
// turned into NetTopologySuite geometries for shapefile output.
using System;
using System.Collections.Generic;
using System.Linq;
using NG = NetTopologySuite.Geometries;

namespace OSGeo.OGR
{
    public class Geometry : IDisposable
    {
        private static readonly NG.GeometryFactory factory = new NG.GeometryFactory();
        private readonly wkbGeometryType type;
        private readonly List<double[]> points = new List<double[]>();
        private readonly List<Geometry> parts = new List<Geometry>();

        public Geometry(wkbGeometryType type) { this.type = type; }

        /// <summary>
        /// Multi-part geometries and collections, which OGR reads as such, come back here as
        /// wkbUnknown with no points or parts.
        /// </summary>
        public static Geometry CreateFromWkb(byte[] wkb)
        {
            return FromNts(new NetTopologySuite.IO.WKBReader().Read(wkb));
        }

        public wkbGeometryType GetGeometryType() { return type; }

        public void AddPoint(double x, double y, double z)
        {
            if (type == wkbGeometryType.wkbPoint || type == wkbGeometryType.wkbPoint25D) points.Clear();
            points.Add(new[] { x, y, z });
        }

        /// <summary>
        /// Always returns 0 and accepts a part of any type, where OGR reports an error when the
        /// part does not fit the container, such as a point added to a polygon.
        /// </summary>
        public int AddGeometryDirectly(Geometry other)
        {
            parts.Add(other);
            return 0;
        }

        /// <summary>Appends the first point to every ring that does not end on it.</summary>
        public void CloseRings()
        {
            foreach (var g in parts.Concat(new[] { this }))
            {
                if (g.type != wkbGeometryType.wkbLinearRing || g.points.Count == 0) continue;
                var a = g.points[0];
                var b = g.points[g.points.Count - 1];
                if (a[0] != b[0] || a[1] != b[1] || a[2] != b[2]) g.points.Add((double[])a.Clone());
            }
        }

        public int GetPointCount() { return points.Count; }
        public double GetX(int i) { return points[i][0]; }
        public double GetY(int i) { return points[i][1]; }
        public double GetZ(int i) { return points[i][2]; }

        public void Dispose() { }

        internal Geometry Clone()
        {
            var g = new Geometry(type);
            foreach (var p in points) g.points.Add((double[])p.Clone());
            foreach (var p in parts) g.parts.Add(p.Clone());
            return g;
        }

        internal NG.Geometry ToNts()
        {
            switch (type)
            {
                case wkbGeometryType.wkbPoint:
                case wkbGeometryType.wkbPoint25D:
                    return points.Count == 0 ? factory.CreatePoint() : factory.CreatePoint(Coord(points[0]));
                case wkbGeometryType.wkbLineString:
                case wkbGeometryType.wkbLineString25D:
                    return factory.CreateLineString(points.Select(Coord).ToArray());
                case wkbGeometryType.wkbLinearRing:
                    return factory.CreateLinearRing(points.Select(Coord).ToArray());
                default:
                    if (parts.Count == 0) return factory.CreatePolygon();
                    var rings = parts.Select(r => factory.CreateLinearRing(r.points.Select(Coord).ToArray())).ToArray();
                    return factory.CreatePolygon(rings[0], rings.Skip(1).ToArray());
            }
        }

        internal static Geometry FromNts(NG.Geometry g)
        {
            bool z = g.Coordinates.Any(c => !double.IsNaN(c.Z));
            Geometry result;
            if (g is NG.Point p)
            {
                result = new Geometry(z ? wkbGeometryType.wkbPoint25D : wkbGeometryType.wkbPoint);
                if (!p.IsEmpty) result.points.Add(Xyz(p.Coordinate));
            }
            else if (g is NG.LinearRing ring)
            {
                result = new Geometry(wkbGeometryType.wkbLinearRing);
                result.points.AddRange(ring.Coordinates.Select(Xyz));
            }
            else if (g is NG.LineString line)
            {
                result = new Geometry(z ? wkbGeometryType.wkbLineString25D : wkbGeometryType.wkbLineString);
                result.points.AddRange(line.Coordinates.Select(Xyz));
            }
            else if (g is NG.Polygon poly)
            {
                result = new Geometry(z ? wkbGeometryType.wkbPolygon25D : wkbGeometryType.wkbPolygon);
                if (!poly.IsEmpty)
                {
                    result.parts.Add(FromNts(poly.ExteriorRing));
                    foreach (var hole in poly.InteriorRings) result.parts.Add(FromNts(hole));
                }
            }
            else
            {
                result = new Geometry(wkbGeometryType.wkbUnknown);
            }
            return result;
        }

        private static NG.Coordinate Coord(double[] p) { return new NG.CoordinateZ(p[0], p[1], p[2]); }

        private static double[] Xyz(NG.Coordinate c) { return new[] { c.X, c.Y, double.IsNaN(c.Z) ? 0 : c.Z }; }
    }
}
