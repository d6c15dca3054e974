// Stand-in for the Teigha (ODA) CAD engine (not served): plane geometry of the in-memory drawing (Teigha.Geometry).
using System;
using System.Collections.Generic;

namespace Teigha.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public Vector3d TransformBy(Matrix3d m) => new Vector3d(m.A * X + m.B * Y, m.D * X + m.E * Y, Z);
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin => new Point3d(0, 0, 0);
        public double DistanceTo(Point3d p) => Math.Sqrt((p.X - X) * (p.X - X) + (p.Y - Y) * (p.Y - Y) + (p.Z - Z) * (p.Z - Z));
        /// <summary>
        /// Z passes through unchanged and only the plane part of the matrix is used, unlike Teigha,
        /// whose Matrix3d is a full 4 by 4 transform acting on all three coordinates.
        /// </summary>
        public Point3d TransformBy(Matrix3d m) => new Point3d(m.A * X + m.B * Y + m.C, m.D * X + m.E * Y + m.F, Z);
        public Point2d Convert2d() => new Point2d(X, Y);
        public override string ToString() => $"({X},{Y},{Z})";
    }

    /// <summary>Plane affine transform x' = A x + B y + C, y' = D x + E y + F (z kept).</summary>
    public struct Matrix3d
    {
        public Matrix3d(double a, double b, double c, double d, double e, double f) { A = a; B = b; C = c; D = d; E = e; F = f; }
        public double A { get; } public double B { get; } public double C { get; }
        public double D { get; } public double E { get; } public double F { get; }
        public static Matrix3d Identity => new Matrix3d(1, 0, 0, 0, 1, 0);
        public static Matrix3d operator *(Matrix3d m, Matrix3d n) => new Matrix3d(
            m.A * n.A + m.B * n.D, m.A * n.B + m.B * n.E, m.A * n.C + m.B * n.F + m.C,
            m.D * n.A + m.E * n.D, m.D * n.B + m.E * n.E, m.D * n.C + m.E * n.F + m.F);
        public Matrix3d Inverse()
        {
            double det = A * E - B * D;
            double a = E / det, b = -B / det, d = -D / det, e = A / det;
            return new Matrix3d(a, b, -(a * C + b * F), d, e, -(d * C + e * F));
        }
    }

    public class Point2dCollection : List<Point2d>
    {
        public Point2dCollection() { }
        public Point2dCollection(IEnumerable<Point2d> points) : base(points) { }
    }

    public class Point3dCollection : List<Point3d> { }

    public struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; set = true; }
        private bool set;
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }
        public void AddExtents(Extents3d e) { AddPoint(e.MinPoint); AddPoint(e.MaxPoint); }
        public void AddPoint(Point3d p)
        {
            bool empty = !set;
            set = true;
            MinPoint = empty ? p : new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
            MaxPoint = empty ? p : new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
        }
        public bool Intersects(double x0, double y0, double x1, double y1) =>
            MinPoint.X <= x1 && MaxPoint.X >= x0 && MinPoint.Y <= y1 && MaxPoint.Y >= y0;
    }
}
