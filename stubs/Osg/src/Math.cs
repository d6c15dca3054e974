// Stand-in for the OpenSceneGraph C# wrapper (not available here): vectors and bounds with real arithmetic.
using System;

namespace Osg
{
    public class Vec3d
    {
        public double X, Y, Z;
        public Vec3d() { }
        public Vec3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double Length() { return Math.Sqrt(X * X + Y * Y + Z * Z); }
        public static Vec3d operator +(Vec3d a, Vec3d b) { return new Vec3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vec3d operator -(Vec3d a, Vec3d b) { return new Vec3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vec3d operator *(Vec3d a, double s) { return new Vec3d(a.X * s, a.Y * s, a.Z * s); }
        public override string ToString() { return X + "," + Y + "," + Z; }
    }

    public class Vec3f
    {
        public float X, Y, Z;
        public Vec3f() { }
        public Vec3f(float x, float y, float z) { X = x; Y = y; Z = z; }
        public float Length() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }
        public static Vec3f operator +(Vec3f a, Vec3f b) { return new Vec3f(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vec3f operator -(Vec3f a, Vec3f b) { return new Vec3f(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vec3f operator *(Vec3f a, float s) { return new Vec3f(a.X * s, a.Y * s, a.Z * s); }
    }

    public class Vec4f
    {
        public float X, Y, Z, W;
        public Vec4f() { }
        public Vec4f(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
    }

    /// <summary>Axis-aligned box; empty until a point is added.</summary>
    public class BoundingBoxd
    {
        public Vec3d Min = new Vec3d(double.MaxValue, double.MaxValue, double.MaxValue);
        public Vec3d Max = new Vec3d(double.MinValue, double.MinValue, double.MinValue);
        /// <summary>
        /// Only X is compared, while OpenSceneGraph's valid() requires max &gt;= min on X, Y and Z.
        /// </summary>
        public bool Valid() { return Max.X >= Min.X; }
        public void ExpandBy(Vec3d p)
        {
            Min = new Vec3d(Math.Min(Min.X, p.X), Math.Min(Min.Y, p.Y), Math.Min(Min.Z, p.Z));
            Max = new Vec3d(Math.Max(Max.X, p.X), Math.Max(Max.Y, p.Y), Math.Max(Max.Z, p.Z));
        }
        public Vec3d Center { get { return (Min + Max) * 0.5; } }
    }

    public class BoundingSpheref
    {
        public Vec3f Center { get; set; }
        public float Radius { get; set; }
        public BoundingSpheref() { Center = new Vec3f(); Radius = -1; }
        public BoundingSpheref(Vec3f center, float radius) { Center = center; Radius = radius; }
        public bool Valid() { return Radius >= 0; }
    }
}
