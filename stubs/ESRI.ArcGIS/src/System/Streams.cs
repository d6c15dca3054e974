// Stand-in for ArcGIS Engine (not available here): memory blob streams and XML serialization of objects.
using System;
using System.IO;
using System.Text;
using System.Xml;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IStream { }

    public interface IMemoryBlobStream : IStream
    {
        int Size { get; }
        void SaveToFile(string fileName);
        void LoadFromFile(string fileName);
    }

    public interface IMemoryBlobStreamVariant
    {
        void ImportFromVariant(object value);
        void ExportToVariant(out object value);
    }

    public class MemoryBlobStreamClass : IMemoryBlobStream, IMemoryBlobStreamVariant
    {
        private byte[] _bytes = new byte[0];
        public int Size { get { return _bytes.Length; } }
        public void SaveToFile(string fileName) { File.WriteAllBytes(fileName, _bytes); }
        public void LoadFromFile(string fileName) { _bytes = File.ReadAllBytes(fileName); }
        public void ImportFromVariant(object value) { _bytes = value as byte[] ?? throw new ArgumentException("a byte array is expected"); }
        public void ExportToVariant(out object value) { value = (byte[])_bytes.Clone(); }
    }

    public class XMLStreamClass : IStream
    {
        internal readonly StringBuilder Text = new StringBuilder();
        public string SaveToString() { return Text.ToString(); }
        public void LoadFromString(string xml) { Text.Clear(); Text.Append(xml); }
    }

    public class XMLWriterClass
    {
        internal XMLStreamClass Stream;
        public void WriteTo(IStream outputStream) { Stream = outputStream as XMLStreamClass ?? throw new ArgumentException("an XML stream is expected"); }
    }

    /// <summary>Writes spatial references as XML (WKT, tolerance, resolution, factory code).</summary>
    public class XMLSerializerClass
    {
        /// <summary>
        /// Unlike ArcObjects, whose serializer writes any object that supports XML persistence,
        /// this stub throws for anything but a spatial reference. It ignores the properties, hints
        /// and namespace arguments, and it writes only the WKT, XY tolerance, XY scale and WKID,
        /// not the full set of origins, scales and tolerances.
        /// </summary>
        public void WriteObject(XMLWriterClass writer, IPropertySet properties, object hints, string namespaceURI, string elementName, object obj)
        {
            var sr = obj as ISpatialReference;
            if (sr == null) throw new NotSupportedException("only spatial references can be written as XML by this stand-in");
            if (writer.Stream == null) throw new InvalidOperationException("the writer has no stream");
            var kind = sr is IProjectedCoordinateSystem ? "ProjectedCoordinateSystem" : sr is IGeographicCoordinateSystem ? "GeographicCoordinateSystem" : "UnknownCoordinateSystem";
            var sb = new StringBuilder();
            using (var x = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                x.WriteStartElement(string.IsNullOrEmpty(elementName) ? kind : elementName);
                x.WriteAttributeString("xsi", "type", "http://www.w3.org/2001/XMLSchema-instance", "typens:" + kind);
                x.WriteElementString("WKT", SpatialReferences.ToWkt(sr));
                var tol = sr as ISpatialReferenceTolerance;
                var res = sr as ISpatialReferenceResolution;
                if (tol != null) x.WriteElementString("XYTolerance", tol.XYTolerance.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
                if (res != null) x.WriteElementString("XYScale", (1 / res.get_XYResolution(true)).ToString("R", System.Globalization.CultureInfo.InvariantCulture));
                if (sr.FactoryCode > 0) x.WriteElementString("WKID", sr.FactoryCode.ToString());
                x.WriteEndElement();
            }
            writer.Stream.Text.Append(sb);
        }
    }
}
