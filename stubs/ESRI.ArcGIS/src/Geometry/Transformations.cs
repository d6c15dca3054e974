// Stand-in for ArcGIS Engine (not available here): seven-parameter (coordinate frame) datum transformation,
// applied through geocentric coordinates.
using System;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public class CoordinateFrameTransformationClass : ICoordinateFrameTransformation
    {
        private ISpatialReference _from, _to;
        private double _dx, _dy, _dz, _rx, _ry, _rz, _s;

        public string Name { get; set; }
        public void PutSpatialReferences(ISpatialReference fromSpatialReference, ISpatialReference toSpatialReference) { _from = fromSpatialReference; _to = toSpatialReference; }
        public void GetSpatialReferences(out ISpatialReference fromSpatialReference, out ISpatialReference toSpatialReference) { fromSpatialReference = _from; toSpatialReference = _to; }
        /// <summary>Shifts in metres, rotations in arc-seconds, scale difference in parts per million.</summary>
        public void PutParameters(double dx, double dy, double dz, double rx, double ry, double rz, double s) { _dx = dx; _dy = dy; _dz = dz; _rx = rx; _ry = ry; _rz = rz; _s = s; }
        public void GetParameters(out double dx, out double dy, out double dz, out double rx, out double ry, out double rz, out double s) { dx = _dx; dy = _dy; dz = _dz; rx = _rx; ry = _ry; rz = _rz; s = _s; }

        private static GeographicCoordinateSystemClass Gcs(ISpatialReference sr)
        {
            if (sr is GeographicCoordinateSystemClass) return (GeographicCoordinateSystemClass)sr;
            if (sr is ProjectedCoordinateSystem) return ((ProjectedCoordinateSystem)sr).Gcs;
            throw new InvalidOperationException("a datum transformation needs geographic or projected coordinate systems");
        }

        /// <summary>Coordinates of <paramref name="from"/> to <paramref name="to"/>, shifting the datum on the way.</summary>
        internal Func<double, double, double[]> Transformation(ISpatialReference from, ISpatialReference to, bool reverse)
        {
            var g1 = Gcs(from); var g2 = Gcs(to);
            Func<double, double, double[]> toDegrees = from is ProjectedCoordinateSystem ? SpatialReferences.Inverse((ProjectedCoordinateSystem)from) : (x, y) => new[] { x, y };
            Func<double, double, double[]> fromDegrees = to is ProjectedCoordinateSystem ? SpatialReferences.Forward((ProjectedCoordinateSystem)to) : (x, y) => new[] { x, y };
            double sign = reverse ? -1 : 1, sec = Math.PI / 180 / 3600;
            double rx = sign * _rx * sec, ry = sign * _ry * sec, rz = sign * _rz * sec, k = 1 + sign * _s * 1e-6;
            return (x, y) =>
            {
                var d = toDegrees(x, y);
                var c = Geocentric(g1, d[0], d[1]);
                // Coordinate frame rotation convention.
                double X = sign * _dx + k * (c[0] + rz * c[1] - ry * c[2]);
                double Y = sign * _dy + k * (-rz * c[0] + c[1] + rx * c[2]);
                double Z = sign * _dz + k * (ry * c[0] - rx * c[1] + c[2]);
                var g = Geographic(g2, X, Y, Z);
                return fromDegrees(g[0], g[1]);
            };
        }

        private static double[] Geocentric(GeographicCoordinateSystemClass g, double lon, double lat)
        {
            double a = g.SemiMajor, f = 1 / g.InverseFlattening, e2 = f * (2 - f), p = lat * Math.PI / 180, l = lon * Math.PI / 180;
            double n = a / Math.Sqrt(1 - e2 * Math.Sin(p) * Math.Sin(p));
            return new[] { n * Math.Cos(p) * Math.Cos(l), n * Math.Cos(p) * Math.Sin(l), n * (1 - e2) * Math.Sin(p) };
        }

        private static double[] Geographic(GeographicCoordinateSystemClass g, double x, double y, double z)
        {
            double a = g.SemiMajor, f = 1 / g.InverseFlattening, e2 = f * (2 - f), p = Math.Sqrt(x * x + y * y);
            double lat = Math.Atan2(z, p * (1 - e2));
            for (int i = 0; i < 10; i++)
            {
                double n = a / Math.Sqrt(1 - e2 * Math.Sin(lat) * Math.Sin(lat));
                lat = Math.Atan2(z + e2 * n * Math.Sin(lat), p);
            }
            return new[] { Math.Atan2(y, x) * 180 / Math.PI, lat * 180 / Math.PI };
        }
    }
}
