// Stand-in for the OpenSceneGraph C# wrapper (not available here): 4x4 row-vector matrices (OSG convention, v * M).
using System;

namespace Osg
{
    public class Matrixd
    {
        public readonly double[,] M = new double[4, 4];
        public Matrixd() { for (int i = 0; i < 4; i++) M[i, i] = 1; }
        public static Matrixd operator *(Matrixd a, Matrixd b)
        {
            var r = new Matrixd();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++) s += a.M[i, k] * b.M[k, j];
                    r.M[i, j] = s;
                }
            return r;
        }
        public static Vec3d operator *(Vec3d v, Matrixd m)
        {
            double[] r = new double[4];
            for (int j = 0; j < 4; j++) r[j] = v.X * m.M[0, j] + v.Y * m.M[1, j] + v.Z * m.M[2, j] + m.M[3, j];
            double w = r[3] == 0 ? 1 : r[3];
            return new Vec3d(r[0] / w, r[1] / w, r[2] / w);
        }
        /// <summary>Sets this to the inverse of m (Gauss-Jordan); false when singular.</summary>
        public bool Invert(Matrixd m)
        {
            var a = (double[,])m.M.Clone();
            var inv = new Matrixd();
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                if (Math.Abs(a[p, c]) < 1e-300) return false;
                for (int k = 0; k < 4; k++)
                {
                    var t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t;
                    t = inv.M[c, k]; inv.M[c, k] = inv.M[p, k]; inv.M[p, k] = t;
                }
                double d = a[c, c];
                for (int k = 0; k < 4; k++) { a[c, k] /= d; inv.M[c, k] /= d; }
                for (int r = 0; r < 4; r++)
                {
                    if (r == c) continue;
                    double f = a[r, c];
                    for (int k = 0; k < 4; k++) { a[r, k] -= f * a[c, k]; inv.M[r, k] -= f * inv.M[c, k]; }
                }
            }
            System.Array.Copy(inv.M, M, 16);
            return true;
        }
    }

    public class Matrixf : Matrixd
    {
        public static Matrixf Scale(float x, float y, float z)
        {
            var m = new Matrixf();
            m.M[0, 0] = x; m.M[1, 1] = y; m.M[2, 2] = z;
            return m;
        }
    }

    public static class Matrix
    {
        public static Matrixd Ortho2D(double left, double right, double bottom, double top)
        {
            var m = new Matrixd();
            m.M[0, 0] = 2 / (right - left); m.M[1, 1] = 2 / (top - bottom); m.M[2, 2] = -1;
            m.M[3, 0] = -(right + left) / (right - left); m.M[3, 1] = -(top + bottom) / (top - bottom);
            return m;
        }
    }

    public class Viewport
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; } = 1;
        public double Height { get; set; } = 1;
        /// <summary>Maps clip space [-1,1] to window pixels.</summary>
        public Matrixd ComputeWindowMatrix
        {
            get
            {
                var m = new Matrixd();
                m.M[0, 0] = Width / 2; m.M[1, 1] = Height / 2; m.M[2, 2] = 0.5;
                m.M[3, 0] = X + Width / 2; m.M[3, 1] = Y + Height / 2; m.M[3, 2] = 0.5;
                return m;
            }
        }
    }
}
