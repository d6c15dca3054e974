// Stand-in for the OGR C# bindings: a feature (field values and a geometry).
using System;
using System.Globalization;

namespace OSGeo.OGR
{
    public class Feature : IDisposable
    {
        internal readonly FeatureDefn Defn;
        internal readonly object[] Values;
        internal Geometry Geometry;
        internal long Fid = -1;

        public Feature(FeatureDefn defn)
        {
            Defn = defn;
            Values = new object[defn.GetFieldCount()];
        }

        /// <summary>The bytes are taken as the field's text in the machine's default code page (SHAPE_ENCODING "" keeps them raw).</summary>
        public void SetFieldBinaryFromHexString(int index, string hex)
        {
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            Values[index] = System.Text.Encoding.Default.GetString(bytes);
        }

        public void SetField(int index, double value) { Values[index] = value; }

        public void SetGeometry(Geometry geometry) { Geometry = geometry?.Clone(); }

        public long GetFID() { return Fid; }

        public string GetFieldAsString(string name)
        {
            int i = Defn.IndexOf(name);
            if (i < 0 || Values[i] == null) return "";
            return Convert.ToString(Values[i], CultureInfo.InvariantCulture);
        }

        public void Dispose() { }
    }
}
