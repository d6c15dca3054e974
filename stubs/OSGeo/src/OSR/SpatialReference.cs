// Stand-in for the OSR C# bindings (OSGeo.OSR.SpatialReference): keeps the WKT or EPSG code it was given.
namespace OSGeo.OSR
{
    public class SpatialReference
    {
        /// <summary>WKT given to the reference (null when built from an EPSG code).</summary>
        internal string Wkt { get; private set; }

        /// <summary>EPSG code given to the reference (0 when none).</summary>
        internal int Epsg { get; private set; }

        public SpatialReference(string wkt)
        {
            Wkt = string.IsNullOrEmpty(wkt) ? null : wkt;
        }

        /// <summary>Returns 0 (OGRERR_NONE) for a positive code, else 7 (unsupported SRS).</summary>
        public int ImportFromEPSG(int code)
        {
            if (code <= 0) return 7;
            Epsg = code;
            Wkt = null;
            return 0;
        }

        /// <summary>Returns 0 for text that looks like WKT (a bracketed definition), else 5 (corrupt data).</summary>
        public int ImportFromWkt(ref string wkt)
        {
            if (string.IsNullOrWhiteSpace(wkt) || wkt.IndexOf('[') < 0 || !wkt.TrimEnd().EndsWith("]")) return 5;
            Wkt = wkt.Trim();
            Epsg = 0;
            return 0;
        }
    }
}
