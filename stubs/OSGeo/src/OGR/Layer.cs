// Stand-in for the OGR C# bindings: a layer held in memory and written as one shapefile when it is disposed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using OSGeo.OSR;

namespace OSGeo.OGR
{
    public class Layer : IDisposable
    {
        private readonly string shpPath;
        private readonly SpatialReference srs;
        private readonly wkbGeometryType geometryType;
        private readonly FeatureDefn defn = new FeatureDefn();
        private readonly List<Feature> features = new List<Feature>();
        private int readIndex;
        private bool written;

        internal Layer(string shpPath, SpatialReference srs, wkbGeometryType geometryType, bool forWriting)
        {
            this.shpPath = shpPath;
            this.srs = srs;
            this.geometryType = geometryType;
            // A layer read from disk never writes on Dispose, so features added to it are dropped,
            // where OGR in update mode would save them.
            written = !forWriting;
        }

        public int CreateField(FieldDefn field, int approxOk)
        {
            defn.Fields.Add(field);
            return 0;
        }

        public FeatureDefn GetLayerDefn() { return defn; }

        public int CreateFeature(Feature feature)
        {
            var copy = new Feature(defn);
            Array.Copy(feature.Values, copy.Values, Math.Min(copy.Values.Length, feature.Values.Length));
            copy.Geometry = feature.Geometry;
            copy.Fid = features.Count;
            features.Add(copy);
            return 0;
        }

        public Feature GetNextFeature()
        {
            return readIndex < features.Count ? features[readIndex++] : null;
        }

        public void Dispose()
        {
            if (written) return;
            written = true;
            var fields = defn.Fields.Select(f => f.Type == FieldType.OFTString ? new DbfCharacterField(f.GetName(), f.Width > 0 ? Math.Min(254, f.Width) : 80)
                : f.Type == FieldType.OFTInteger ? (DbfField)new DbfNumericInt32Field(f.GetName()) : new DbfNumericDoubleField(f.GetName())).ToArray();
            // The encoding is GBK when code page 936 exists and UTF-8 otherwise; the layer options
            // and the SHAPE_ENCODING setting are ignored, while GDAL honours them.
            var options = new ShapefileWriterOptions(ShapeTypeOf(geometryType), fields) { Encoding = DbfEncoding() };
            if (srs?.Wkt != null) options.Projection = srs.Wkt;
            using (var writer = Shapefile.OpenWrite(shpPath, options))
            {
                foreach (var f in features)
                {
                    writer.Geometry = f.Geometry?.ToNts();
                    for (int i = 0; i < fields.Length; i++)
                    {
                        var v = f.Values[i];
                        if (v == null) fields[i].Value = null;
                        else if (fields[i] is DbfCharacterField) fields[i].Value = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
                        else if (fields[i] is DbfNumericInt32Field) fields[i].Value = Convert.ToInt32(v);
                        else fields[i].Value = Convert.ToDouble(v);
                    }
                    writer.Write();
                }
            }
            File.WriteAllText(Path.ChangeExtension(shpPath, ".cpg"), options.Encoding.CodePage == 936 ? "GBK" : "UTF-8");
            // The .prj gets a bare "EPSG:" code, where GDAL writes the full WKT.
            if (srs != null && srs.Wkt == null && srs.Epsg > 0 && !File.Exists(Path.ChangeExtension(shpPath, ".prj")))
                File.WriteAllText(Path.ChangeExtension(shpPath, ".prj"), "EPSG:" + srs.Epsg);
        }

        internal static Layer Read(string shpPath)
        {
            var layer = new Layer(shpPath, null, wkbGeometryType.wkbUnknown, false);
            var cpg = Path.ChangeExtension(shpPath, ".cpg");
            var encoding = File.Exists(cpg) && File.ReadAllText(cpg).Trim().ToUpperInvariant() == "GBK" ? DbfEncoding() : Encoding.UTF8;
            using (var reader = Shapefile.OpenRead(shpPath, new ShapefileReaderOptions { Encoding = encoding }))
            {
                foreach (var f in reader.Fields)
                    layer.defn.Fields.Add(new FieldDefn(f.Name, f is DbfCharacterField ? FieldType.OFTString : f is DbfNumericInt32Field ? FieldType.OFTInteger : FieldType.OFTReal));
                while (reader.Read(out bool deleted))
                {
                    if (deleted) continue;
                    var feature = new Feature(layer.defn) { Fid = layer.features.Count };
                    for (int i = 0; i < reader.Fields.Count; i++) feature.Values[i] = reader.Fields[i].Value;
                    if (reader.Geometry != null && !reader.Geometry.IsEmpty) feature.Geometry = Geometry.FromNts(reader.Geometry);
                    layer.features.Add(feature);
                }
            }
            return layer;
        }

        /// <summary>GBK as GDAL writes Chinese names on the machines this code targets (names fit the 10-byte dBASE limit); UTF-8 when the code page is missing.</summary>
        private static Encoding DbfEncoding()
        {
            try { return Encoding.GetEncoding(936); }
            catch (Exception) { return Encoding.UTF8; }
        }

        private static ShapeType ShapeTypeOf(wkbGeometryType type)
        {
            switch (type)
            {
                case wkbGeometryType.wkbPoint: return ShapeType.Point;
                case wkbGeometryType.wkbPoint25D: return ShapeType.PointZM;
                case wkbGeometryType.wkbLineString: return ShapeType.PolyLine;
                case wkbGeometryType.wkbLineString25D: return ShapeType.PolyLineZM;
                case wkbGeometryType.wkbPolygon25D: return ShapeType.PolygonZM;
                // Any other type, wkbUnknown included, gives a polygon file, where GDAL takes the
                // shape type from the first geometry written.
                default: return ShapeType.Polygon;
            }
        }
    }
}
