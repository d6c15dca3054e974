// Stand-in for ArcGIS Engine (not available here): coordinate systems read from/written to ESRI .prj text,
// with geographic <-> Transverse Mercator (Gauss-Kruger, UTM) projection computed here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public abstract class SpatialReferenceBase : ISpatialReference, ISpatialReferenceTolerance, ISpatialReferenceResolution, IClone
    {
        protected double _xyTolerance = double.NaN, _zTolerance = 0.001, _mTolerance = 0.001, _xyResolution = double.NaN;
        private double _xMin = double.NaN, _xMax, _yMin, _yMax;

        public string Name { get; internal set; }
        public string Alias { get; set; }
        public string Abbreviation { get; set; }
        public string Remarks { get; set; }
        public int FactoryCode { get; internal set; }
        public void Changed() { }

        /// <summary>Default XY tolerance: 1 mm in the system's units.</summary>
        internal abstract double DefaultXYTolerance { get; }
        internal abstract string ToWkt();
        internal abstract SpatialReferenceBase CopyCore();

        public double XYTolerance { get { return double.IsNaN(_xyTolerance) ? DefaultXYTolerance : _xyTolerance; } set { _xyTolerance = value; } }
        /// <summary>A tolerance below twice the resolution is too small.</summary>
        public esriSRToleranceEnum XYToleranceValid
        {
            get
            {
                if (double.IsNaN(XYTolerance)) return esriSRToleranceEnum.esriSRToleranceIsNaN;
                return XYTolerance < 2 * get_XYResolution(true) * 0.999999 ? esriSRToleranceEnum.esriSRToleranceIsTooSmall : esriSRToleranceEnum.esriSRToleranceOK;
            }
        }
        /// <summary>False origin is the domain's lower left; units are the number of storage units per coordinate unit.</summary>
        public void GetFalseOriginAndUnits(out double falseX, out double falseY, out double xyUnits)
        {
            double xMax, yMax;
            GetDomain(out falseX, out xMax, out falseY, out yMax);
            xyUnits = 1 / get_XYResolution(true);
        }
        public void IsPrecisionEqual(ISpatialReference otherSR, out bool isPrecisionEqual)
        {
            var o = otherSR as SpatialReferenceBase;
            double ax, ay, au, bx, by, bu;
            isPrecisionEqual = false;
            if (o == null) return;
            GetFalseOriginAndUnits(out ax, out ay, out au); o.GetFalseOriginAndUnits(out bx, out by, out bu);
            isPrecisionEqual = ax == bx && ay == by && au == bu;
        }
        public double ZTolerance { get { return _zTolerance; } set { _zTolerance = value; } }
        public double MTolerance { get { return _mTolerance; } set { _mTolerance = value; } }
        public void SetDefaultXYTolerance() { _xyTolerance = DefaultXYTolerance; }
        public void SetDefaultZTolerance() { _zTolerance = 0.001; }
        public void SetDefaultMTolerance() { _mTolerance = 0.001; }

        public double get_XYResolution(bool standardUnits) { return double.IsNaN(_xyResolution) ? XYTolerance / 10 : _xyResolution; }
        public void set_XYResolution(bool standardUnits, double xyResolution) { _xyResolution = xyResolution; }
        public void SetDefaultXYResolution() { _xyResolution = DefaultXYTolerance / 10; }
        /// <summary>
        /// This body and the next one are empty in this stub, so Z and M resolution never change,
        /// unlike ArcGIS, where these calls set the default Z and M resolution for the system.
        /// </summary>
        public void SetDefaultZResolution() { }
        public void SetDefaultMResolution() { }
        /// <summary>
        /// A fixed square domain of -1e9 to 1e9 is set, and only while no domain has been set,
        /// whatever the coordinate system; ArcGIS derives the XY domain from the coordinate
        /// system's horizon instead.
        /// </summary>
        public void ConstructFromHorizon() { if (double.IsNaN(_xMin)) { _xMin = -1e9; _xMax = 1e9; _yMin = -1e9; _yMax = 1e9; } }

        public void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax)
        {
            ConstructFromHorizon();
            xMin = _xMin; xMax = _xMax; yMin = _yMin; yMax = _yMax;
        }
        public void SetDomain(double xMin, double xMax, double yMin, double yMax) { _xMin = xMin; _xMax = xMax; _yMin = yMin; _yMax = yMax; }
        private double _zMin = -100000, _zMax = 900719825474.099, _mMin = -100000, _mMax = 900719825474.099;
        public void GetZDomain(out double outZMin, out double outZMax) { outZMin = _zMin; outZMax = _zMax; }
        public void SetZDomain(double inZMin, double inZMax) { _zMin = inZMin; _zMax = inZMax; }
        public void GetMDomain(out double outMMin, out double outMMax) { outMMin = _mMin; outMMax = _mMax; }
        public void SetMDomain(double inMMin, double inMMax) { _mMin = inMMin; _mMax = inMMax; }

        public IClone Clone()
        {
            var c = CopyCore();
            c.Name = Name; c.Alias = Alias; c.Abbreviation = Abbreviation; c.Remarks = Remarks; c.FactoryCode = FactoryCode;
            c._xyTolerance = _xyTolerance; c._zTolerance = _zTolerance; c._mTolerance = _mTolerance; c._xyResolution = _xyResolution;
            c._xMin = _xMin; c._xMax = _xMax; c._yMin = _yMin; c._yMax = _yMax;
            return c;
        }
        public bool IsEqual(IClone other) { var o = other as SpatialReferenceBase; return o != null && o.GetType() == GetType() && o.ToWkt() == ToWkt(); }
        public bool IsIdentical(IClone other) { return ReferenceEquals(this, other); }
        public void Assign(IClone src) { throw new NotSupportedException("Assign is not supported for spatial references"); }
        public override string ToString() { return ToWkt(); }

        internal static string N(double v) { return v.ToString("R", CultureInfo.InvariantCulture); }
    }

    public class UnknownCoordinateSystemClass : SpatialReferenceBase, IUnknownCoordinateSystem
    {
        public UnknownCoordinateSystemClass() { Name = "Unknown"; }
        internal override double DefaultXYTolerance { get { return 0.001; } }
        internal override string ToWkt() { return ""; }
        internal override SpatialReferenceBase CopyCore() { return new UnknownCoordinateSystemClass(); }
    }

    public class GeographicCoordinateSystemClass : SpatialReferenceBase, IGeographicCoordinateSystem
    {
        internal string DatumName = "D_WGS_1984", SpheroidName = "WGS_1984", PrimeName = "Greenwich", AngularUnitName = "Degree";
        internal double SemiMajor = 6378137.0, InverseFlattening = 298.257223563, PrimeLongitude = 0.0, RadiansPerUnit = 0.0174532925199433;
        private sealed class Part : ISpheroid, IDatum, IPrimeMeridian, IAngularUnit
        {
            public string Name { get; set; }
            public double SemiMajorAxis { get; set; }
            public double SemiMinorAxis { get { return SemiMajorAxis * (1 - Flattening); } }
            public double Flattening { get; set; }
            public ISpheroid Spheroid { get; set; }
            public double Longitude { get; set; }
            public double RadiansPerUnit { get; set; }
            public int FactoryCode { get; set; }
        }
        public IAngularUnit CoordinateUnit { get { return new Part { Name = AngularUnitName, RadiansPerUnit = RadiansPerUnit, FactoryCode = AngularUnitName == "Degree" ? 9102 : 0 }; } }
        public IDatum Datum { get { return new Part { Name = DatumName, Spheroid = new Part { Name = SpheroidName, SemiMajorAxis = SemiMajor, Flattening = InverseFlattening == 0 ? 0 : 1 / InverseFlattening } }; } }
        public IPrimeMeridian PrimeMeridian { get { return new Part { Name = PrimeName, Longitude = PrimeLongitude }; } }
        public GeographicCoordinateSystemClass() { Name = "GCS_WGS_1984"; }
        internal override double DefaultXYTolerance { get { return 8.983152841195215E-09; } }
        internal override string ToWkt()
        {
            return "GEOGCS[\"" + Name + "\",DATUM[\"" + DatumName + "\",SPHEROID[\"" + SpheroidName + "\"," + N(SemiMajor) + "," + N(InverseFlattening) +
                   "]],PRIMEM[\"" + PrimeName + "\"," + N(PrimeLongitude) + "],UNIT[\"" + AngularUnitName + "\"," + N(RadiansPerUnit) + "]]";
        }
        internal override SpatialReferenceBase CopyCore()
        {
            return new GeographicCoordinateSystemClass { DatumName = DatumName, SpheroidName = SpheroidName, SemiMajor = SemiMajor, InverseFlattening = InverseFlattening,
                PrimeName = PrimeName, PrimeLongitude = PrimeLongitude, AngularUnitName = AngularUnitName, RadiansPerUnit = RadiansPerUnit };
        }
    }

    public class ProjectedCoordinateSystem : SpatialReferenceBase, IProjectedCoordinateSystem
    {
        internal GeographicCoordinateSystemClass Gcs = new GeographicCoordinateSystemClass();
        internal string ProjectionName = "Transverse_Mercator";
        internal readonly Dictionary<string, double> Parameters = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        internal string UnitName = "Meter";
        internal double MetersPerUnit = 1.0;

        internal override double DefaultXYTolerance { get { return 0.001 / MetersPerUnit; } }
        public IGeographicCoordinateSystem GeographicCoordinateSystem { get { return Gcs; } }
        public double FalseEasting { get { return P("False_Easting"); } set { Parameters["False_Easting"] = value; } }
        public double FalseNorthing { get { return P("False_Northing"); } set { Parameters["False_Northing"] = value; } }
        public ESRI.ArcGIS.IndexedProperty<bool, double> CentralMeridian { get { return new ESRI.ArcGIS.IndexedProperty<bool, double>(get_CentralMeridian); } }
        private sealed class ProjectionImpl : IProjection { public string Name { get; set; } }
        public IProjection Projection { get { return new ProjectionImpl { Name = ProjectionName }; } }
        public double get_CentralMeridian(bool inDegrees) { var d = P("Central_Meridian"); return inDegrees ? d : d * Math.PI / 180; }
        public void set_CentralMeridian(bool inDegrees, double centralMeridian) { Parameters["Central_Meridian"] = inDegrees ? centralMeridian : centralMeridian * 180 / Math.PI; }
        public double ScaleFactor { get { double v; return Parameters.TryGetValue("Scale_Factor", out v) ? v : 1.0; } }
        public ILinearUnit CoordinateUnit { get { return new LinearUnit(UnitName, MetersPerUnit); } }
        internal double P(string name) { double v; return Parameters.TryGetValue(name, out v) ? v : 0.0; }

        internal bool IsTransverseMercator
        {
            get { var p = ProjectionName.ToLowerInvariant(); return p == "transverse_mercator" || p == "gauss_kruger"; }
        }

        internal override string ToWkt()
        {
            var sb = new StringBuilder();
            sb.Append("PROJCS[\"").Append(Name).Append("\",").Append(Gcs.ToWkt()).Append(",PROJECTION[\"").Append(ProjectionName).Append("\"]");
            foreach (var kv in Parameters) sb.Append(",PARAMETER[\"").Append(kv.Key).Append("\",").Append(N(kv.Value)).Append("]");
            sb.Append(",UNIT[\"").Append(UnitName).Append("\",").Append(N(MetersPerUnit)).Append("]]");
            return sb.ToString();
        }
        internal override SpatialReferenceBase CopyCore()
        {
            var c = new ProjectedCoordinateSystemClass { Gcs = (GeographicCoordinateSystemClass)Gcs.Clone(), ProjectionName = ProjectionName, UnitName = UnitName, MetersPerUnit = MetersPerUnit };
            foreach (var kv in Parameters) c.Parameters[kv.Key] = kv.Value;
            return c;
        }
    }

    public class LinearUnit : ILinearUnit
    {
        public LinearUnit() : this("Meter", 1.0) { }
        /// <summary>
        /// Only a factor of exactly 1.0 gets factory code 9001 here; any other unit, such as a foot
        /// read from a .prj, gets 0, where ArcGIS reports the unit's own code.
        /// </summary>
        internal LinearUnit(string name, double metersPerUnit) { Name = name; MetersPerUnit = metersPerUnit; FactoryCode = metersPerUnit == 1.0 ? 9001 : 0; }
        public string Name { get; private set; }
        public double MetersPerUnit { get; private set; }
        public int FactoryCode { get; private set; }
    }

    [ProgId("esriGeometry.SpatialReferenceEnvironment")]
    public class SpatialReferenceEnvironmentClass : ISpatialReferenceFactory3
    {
        /// <summary>
        /// Only codes 4326, 4490, 4610 and 4214 are known here, and any other code throws
        /// ArgumentException, while ArcGIS builds the far larger set of predefined geographic
        /// systems.
        /// </summary>
        public IGeographicCoordinateSystem CreateGeographicCoordinateSystem(int gcsType) { return SpatialReferences.Geographic(gcsType); }
        /// <summary>
        /// Only CGCS2000 Gauss-Kruger codes 4491 to 4554 and WGS 84 UTM codes 32601 to 32660 and
        /// 32701 to 32760 are known here; any other code throws ArgumentException, unlike ArcGIS
        /// with its full set of predefined projected systems.
        /// </summary>
        public IProjectedCoordinateSystem CreateProjectedCoordinateSystem(int pcsType) { return SpatialReferences.Projected(pcsType); }
        public ISpatialReference CreateSpatialReference(int srID)
        {
            // The code is tried as geographic first and then as projected, so a code unknown to
            // both ends in the ArgumentException thrown by Projected.
            try { return SpatialReferences.Geographic(srID); } catch (ArgumentException) { return SpatialReferences.Projected(srID); }
        }
        public IUnit CreateUnit(int unitType)
        {
            // Only the metre is built in this stub and every other unit type throws
            // ArgumentException, whereas ArcGIS creates its predefined linear and angular units
            // here.
            if (unitType == (int)esriSRUnitType.esriSRUnit_Meter) return new LinearUnit("Meter", 1.0);
            throw new ArgumentException("unit " + unitType + " is not known to this stand-in");
        }
        public ISpatialReference CreateESRISpatialReferenceFromPRJFile(string prjFile)
        {
            return SpatialReferences.FromWkt(File.ReadAllText(prjFile));
        }
        public void CreateESRISpatialReference(string spatialReferenceInfo, out ISpatialReference spatialReference, out int bytesRead)
        {
            spatialReference = SpatialReferences.FromWkt(spatialReferenceInfo);
            bytesRead = spatialReferenceInfo == null ? 0 : spatialReferenceInfo.Length;
        }
    }

    /// <summary>Builds coordinate systems from EPSG codes or WKT and transforms coordinates between them.</summary>
    internal static class SpatialReferences
    {
        private const double CgcsA = 6378137.0, CgcsInvF = 298.257222101;

        internal static GeographicCoordinateSystemClass Geographic(int code)
        {
            switch (code)
            {
                case 4326: return Gcs(code, "GCS_WGS_1984", "D_WGS_1984", "WGS_1984", 6378137.0, 298.257223563);
                case 4490: return Gcs(code, "GCS_China_Geodetic_Coordinate_System_2000", "D_China_2000", "CGCS2000", CgcsA, CgcsInvF);
                case 4610: return Gcs(code, "GCS_Xian_1980", "D_Xian_1980", "Xian_1980", 6378140.0, 298.257);
                case 4214: return Gcs(code, "GCS_Beijing_1954", "D_Beijing_1954", "Krasovsky_1940", 6378245.0, 298.3);
            }
            throw new ArgumentException("geographic coordinate system code " + code + " is not known to this stand-in");
        }

        private static GeographicCoordinateSystemClass Gcs(int code, string name, string datum, string spheroid, double a, double invF)
        {
            return new GeographicCoordinateSystemClass { Name = name, FactoryCode = code, DatumName = datum, SpheroidName = spheroid, SemiMajor = a, InverseFlattening = invF };
        }

        /// <summary>CGCS2000 Gauss-Kruger zones (EPSG 4491-4554) and WGS 84 UTM zones (EPSG 32601-32760).</summary>
        internal static ProjectedCoordinateSystemClass Projected(int code)
        {
            GeographicCoordinateSystemClass gcs; string name; double cm, fe, fn = 0, k = 1;
            if (code >= 4534 && code <= 4554) { gcs = Geographic(4490); cm = 75 + 3 * (code - 4534); fe = 500000; name = "CGCS2000_3_Degree_GK_CM_" + cm + "E"; }
            else if (code >= 4513 && code <= 4533) { gcs = Geographic(4490); int zone = 25 + code - 4513; cm = 3 * zone; fe = zone * 1e6 + 500000; name = "CGCS2000_3_Degree_GK_Zone_" + zone; }
            else if (code >= 4502 && code <= 4512) { gcs = Geographic(4490); cm = 75 + 6 * (code - 4502); fe = 500000; name = "CGCS2000_GK_CM_" + cm + "E"; }
            else if (code >= 4491 && code <= 4501) { gcs = Geographic(4490); int zone = 13 + code - 4491; cm = 6 * zone - 3; fe = zone * 1e6 + 500000; name = "CGCS2000_GK_Zone_" + zone; }
            else if ((code >= 32601 && code <= 32660) || (code >= 32701 && code <= 32760))
            {
                gcs = Geographic(4326); bool north = code < 32700; int zone = code % 100; cm = -183 + 6 * zone; fe = 500000; k = 0.9996;
                if (!north) fn = 10000000;
                name = "WGS_1984_UTM_Zone_" + zone + (north ? "N" : "S");
            }
            else throw new ArgumentException("projected coordinate system code " + code + " is not known to this stand-in");
            var pcs = new ProjectedCoordinateSystemClass { Name = name, FactoryCode = code, Gcs = gcs, ProjectionName = code < 32601 ? "Gauss_Kruger" : "Transverse_Mercator" };
            pcs.Parameters["False_Easting"] = fe; pcs.Parameters["False_Northing"] = fn; pcs.Parameters["Central_Meridian"] = cm;
            pcs.Parameters["Scale_Factor"] = k; pcs.Parameters["Latitude_Of_Origin"] = 0.0;
            return pcs;
        }

        #region WKT
        private sealed class Node { public string Key; public List<object> Args = new List<object>(); }

        internal static ISpatialReference FromWkt(string wkt)
        {
            if (string.IsNullOrWhiteSpace(wkt)) return new UnknownCoordinateSystemClass();
            int pos = 0;
            var node = ParseNode(wkt.Trim(), ref pos);
            if (node.Key.Equals("GEOGCS", StringComparison.OrdinalIgnoreCase)) return ReadGcs(node);
            if (node.Key.Equals("PROJCS", StringComparison.OrdinalIgnoreCase))
            {
                var pcs = new ProjectedCoordinateSystemClass { Name = (string)node.Args[0] };
                foreach (var a in node.Args)
                {
                    var n = a as Node; if (n == null) continue;
                    switch (n.Key.ToUpperInvariant())
                    {
                        case "GEOGCS": pcs.Gcs = ReadGcs(n); break;
                        case "PROJECTION": pcs.ProjectionName = (string)n.Args[0]; break;
                        case "PARAMETER": pcs.Parameters[(string)n.Args[0]] = (double)n.Args[1]; break;
                        case "UNIT": pcs.UnitName = (string)n.Args[0]; pcs.MetersPerUnit = (double)n.Args[1]; break;
                        case "AUTHORITY": pcs.FactoryCode = int.Parse(n.Args[1].ToString(), CultureInfo.InvariantCulture); break;
                    }
                }
                return pcs;
            }
            return new UnknownCoordinateSystemClass();
        }

        private static GeographicCoordinateSystemClass ReadGcs(Node node)
        {
            var g = new GeographicCoordinateSystemClass { Name = (string)node.Args[0] };
            foreach (var a in node.Args)
            {
                var n = a as Node; if (n == null) continue;
                if (n.Key.Equals("DATUM", StringComparison.OrdinalIgnoreCase))
                {
                    g.DatumName = (string)n.Args[0];
                    foreach (var b in n.Args)
                    {
                        var s = b as Node;
                        if (s != null && s.Key.Equals("SPHEROID", StringComparison.OrdinalIgnoreCase))
                        { g.SpheroidName = (string)s.Args[0]; g.SemiMajor = (double)s.Args[1]; g.InverseFlattening = (double)s.Args[2]; }
                    }
                }
                else if (n.Key.Equals("PRIMEM", StringComparison.OrdinalIgnoreCase)) { g.PrimeName = (string)n.Args[0]; g.PrimeLongitude = (double)n.Args[1]; }
                else if (n.Key.Equals("UNIT", StringComparison.OrdinalIgnoreCase)) { g.AngularUnitName = (string)n.Args[0]; g.RadiansPerUnit = (double)n.Args[1]; }
                else if (n.Key.Equals("AUTHORITY", StringComparison.OrdinalIgnoreCase)) g.FactoryCode = int.Parse(n.Args[1].ToString(), CultureInfo.InvariantCulture);
            }
            return g;
        }

        private static Node ParseNode(string s, ref int pos)
        {
            var node = new Node();
            int start = pos;
            while (pos < s.Length && s[pos] != '[' && s[pos] != '(') pos++;
            node.Key = s.Substring(start, pos - start).Trim();
            pos++;
            while (pos < s.Length)
            {
                while (pos < s.Length && (s[pos] == ',' || char.IsWhiteSpace(s[pos]))) pos++;
                if (pos >= s.Length) break;
                char c = s[pos];
                if (c == ']' || c == ')') { pos++; break; }
                if (c == '"')
                {
                    int end = s.IndexOf('"', pos + 1);
                    node.Args.Add(s.Substring(pos + 1, end - pos - 1));
                    pos = end + 1;
                }
                else
                {
                    int t = pos;
                    while (t < s.Length && s[t] != ',' && s[t] != ']' && s[t] != ')' && s[t] != '[' && s[t] != '(') t++;
                    if (t < s.Length && (s[t] == '[' || s[t] == '(')) node.Args.Add(ParseNode(s, ref pos));
                    else
                    {
                        var tok = s.Substring(pos, t - pos).Trim();
                        double d;
                        node.Args.Add(double.TryParse(tok, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (object)d : tok);
                        pos = t;
                    }
                }
            }
            return node;
        }

        internal static string ToWkt(ISpatialReference sr)
        {
            var b = sr as SpatialReferenceBase;
            return b == null ? "" : b.ToWkt();
        }
        #endregion

        #region transformation
        /// <summary>
        /// Coordinate transformation between two systems, or null when none is needed or possible
        /// (same system, unknown systems). Datums are not shifted.
        /// </summary>
        internal static Func<double, double, double[]> Transformation(ISpatialReference from, ISpatialReference to)
        {
            if (from == null || to == null || from is IUnknownCoordinateSystem || to is IUnknownCoordinateSystem) return null;
            if (ReferenceEquals(from, to) || ToWkt(from) == ToWkt(to)) return null;
            var fromP = from as ProjectedCoordinateSystem; var toP = to as ProjectedCoordinateSystem;
            if (fromP == null && toP == null) return null;
            Func<double, double, double[]> inverse = fromP == null ? (x, y) => new[] { x, y } : Inverse(fromP);
            Func<double, double, double[]> forward = toP == null ? (x, y) => new[] { x, y } : Forward(toP);
            return (x, y) => { var g = inverse(x, y); return forward(g[0], g[1]); };
        }

        private static void Check(ProjectedCoordinateSystem p)
        {
            if (!p.IsTransverseMercator) throw new NotSupportedException("projection " + p.ProjectionName + " is not supported by this stand-in");
        }

        internal static Func<double, double, double[]> Forward(ProjectedCoordinateSystem p)
        {
            Check(p);
            double a = p.Gcs.SemiMajor, f = 1 / p.Gcs.InverseFlattening, e2 = f * (2 - f), ep2 = e2 / (1 - e2);
            double k0 = p.ScaleFactor, lon0 = p.P("Central_Meridian") * Math.PI / 180, lat0 = p.P("Latitude_Of_Origin") * Math.PI / 180;
            double fe = p.FalseEasting, fn = p.FalseNorthing, mpu = p.MetersPerUnit, m0 = MeridianArc(a, e2, lat0);
            return (lon, lat) =>
            {
                double phi = lat * Math.PI / 180, lam = lon * Math.PI / 180;
                double s = Math.Sin(phi), c = Math.Cos(phi), t = Math.Tan(phi);
                double n = a / Math.Sqrt(1 - e2 * s * s), T = t * t, C = ep2 * c * c, A = (lam - lon0) * c, m = MeridianArc(a, e2, phi);
                double x = k0 * n * (A + (1 - T + C) * Math.Pow(A, 3) / 6 + (5 - 18 * T + T * T + 72 * C - 58 * ep2) * Math.Pow(A, 5) / 120);
                double y = k0 * (m - m0 + n * t * (A * A / 2 + (5 - T + 9 * C + 4 * C * C) * Math.Pow(A, 4) / 24 + (61 - 58 * T + T * T + 600 * C - 330 * ep2) * Math.Pow(A, 6) / 720));
                return new[] { x / mpu + fe, y / mpu + fn };
            };
        }

        internal static Func<double, double, double[]> Inverse(ProjectedCoordinateSystem p)
        {
            Check(p);
            double a = p.Gcs.SemiMajor, f = 1 / p.Gcs.InverseFlattening, e2 = f * (2 - f), ep2 = e2 / (1 - e2);
            double k0 = p.ScaleFactor, lon0 = p.P("Central_Meridian") * Math.PI / 180, lat0 = p.P("Latitude_Of_Origin") * Math.PI / 180;
            double fe = p.FalseEasting, fn = p.FalseNorthing, mpu = p.MetersPerUnit, m0 = MeridianArc(a, e2, lat0);
            double e1 = (1 - Math.Sqrt(1 - e2)) / (1 + Math.Sqrt(1 - e2));
            return (xIn, yIn) =>
            {
                double x = (xIn - fe) * mpu, y = (yIn - fn) * mpu;
                double m = m0 + y / k0, mu = m / (a * (1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * Math.Pow(e2, 3) / 256));
                double p1 = mu + (3 * e1 / 2 - 27 * Math.Pow(e1, 3) / 32) * Math.Sin(2 * mu) + (21 * e1 * e1 / 16 - 55 * Math.Pow(e1, 4) / 32) * Math.Sin(4 * mu)
                            + (151 * Math.Pow(e1, 3) / 96) * Math.Sin(6 * mu) + (1097 * Math.Pow(e1, 4) / 512) * Math.Sin(8 * mu);
                double s = Math.Sin(p1), c = Math.Cos(p1), t = Math.Tan(p1);
                double C1 = ep2 * c * c, T1 = t * t, N1 = a / Math.Sqrt(1 - e2 * s * s), R1 = a * (1 - e2) / Math.Pow(1 - e2 * s * s, 1.5), D = x / (N1 * k0);
                double phi = p1 - (N1 * t / R1) * (D * D / 2 - (5 + 3 * T1 + 10 * C1 - 4 * C1 * C1 - 9 * ep2) * Math.Pow(D, 4) / 24
                                                   + (61 + 90 * T1 + 298 * C1 + 45 * T1 * T1 - 252 * ep2 - 3 * C1 * C1) * Math.Pow(D, 6) / 720);
                double lam = lon0 + (D - (1 + 2 * T1 + C1) * Math.Pow(D, 3) / 6 + (5 - 2 * C1 + 28 * T1 - 3 * C1 * C1 + 8 * ep2 + 24 * T1 * T1) * Math.Pow(D, 5) / 120) / c;
                return new[] { lam * 180 / Math.PI, phi * 180 / Math.PI };
            };
        }

        private static double MeridianArc(double a, double e2, double phi)
        {
            double e4 = e2 * e2, e6 = e4 * e2;
            return a * ((1 - e2 / 4 - 3 * e4 / 64 - 5 * e6 / 256) * phi - (3 * e2 / 8 + 3 * e4 / 32 + 45 * e6 / 1024) * Math.Sin(2 * phi)
                        + (15 * e4 / 256 + 45 * e6 / 1024) * Math.Sin(4 * phi) - (35 * e6 / 3072) * Math.Sin(6 * phi));
        }

        /// <summary>Length in metres along great circles of the geometry's ellipsoid (planar length without a known system).</summary>
        internal static double GeodesicLength(GeometryBase g)
        {
            GeographicCoordinateSystemClass gcs; Func<double, double, double[]> toDegrees = (x, y) => new[] { x, y };
            if (g.SpatialReference is GeographicCoordinateSystemClass) gcs = (GeographicCoordinateSystemClass)g.SpatialReference;
            else if (g.SpatialReference is ProjectedCoordinateSystem) { var p = (ProjectedCoordinateSystem)g.SpatialReference; gcs = p.Gcs; toDegrees = Inverse(p); }
            else return g.ToNts().Length;
            double r = gcs.SemiMajor * (1 - 1 / gcs.InverseFlattening / 3), sum = 0;
            foreach (var line in Nts.Flatten(g.ToNts()).SelectMany(x => x is NetTopologySuite.Geometries.Polygon ? ((NetTopologySuite.Geometries.Polygon)x).Boundary.Coordinates.Length > 0 ? Nts.Flatten(((NetTopologySuite.Geometries.Polygon)x).Boundary) : new NetTopologySuite.Geometries.Geometry[0] : new[] { x }))
            {
                var c = line.Coordinates.Select(k => toDegrees(k.X, k.Y)).ToList();
                for (int i = 1; i < c.Count; i++)
                {
                    double p1 = c[i - 1][1] * Math.PI / 180, p2 = c[i][1] * Math.PI / 180, dl = (c[i][0] - c[i - 1][0]) * Math.PI / 180;
                    double h = Math.Pow(Math.Sin((p2 - p1) / 2), 2) + Math.Cos(p1) * Math.Cos(p2) * Math.Pow(Math.Sin(dl / 2), 2);
                    sum += 2 * r * Math.Asin(Math.Min(1, Math.Sqrt(h)));
                }
            }
            return sum;
        }

        /// <summary>Ellipsoidal area (square metres) of rings given in degrees, via authalic latitudes on the authalic sphere.</summary>
        internal static double GeodesicArea(GeographicCoordinateSystemClass gcs, IList<double[]> ring)
        {
            double a = gcs.SemiMajor, f = 1 / gcs.InverseFlattening, e2 = f * (2 - f), e = Math.Sqrt(e2);
            Func<double, double> q = sinPhi => (1 - e2) * (sinPhi / (1 - e2 * sinPhi * sinPhi) - 1 / (2 * e) * Math.Log((1 - e * sinPhi) / (1 + e * sinPhi)));
            double qp = q(1), r2 = a * a * qp / 2, sum = 0;
            int n = ring.Count;
            for (int i = 0; i < n - 1; i++)
            {
                double l1 = ring[i][0] * Math.PI / 180, l2 = ring[i + 1][0] * Math.PI / 180;
                double b1 = Math.Asin(q(Math.Sin(ring[i][1] * Math.PI / 180)) / qp), b2 = Math.Asin(q(Math.Sin(ring[i + 1][1] * Math.PI / 180)) / qp);
                double dl = l2 - l1;
                if (dl > Math.PI) dl -= 2 * Math.PI; else if (dl < -Math.PI) dl += 2 * Math.PI;
                sum += dl * (2 + Math.Sin(b1) + Math.Sin(b2));
            }
            return Math.Abs(sum * r2 / 2);
        }
        #endregion
    }
}

namespace ESRI.ArcGIS.Geometry
{
    public class LinearUnitClass : LinearUnit { }
}

namespace ESRI.ArcGIS.Geometry
{
    public class ProjectedCoordinateSystemClass : ProjectedCoordinateSystem { }
}
