// Stand-in for ArcGIS Engine (not available here): geometry factory (WKB through NetTopologySuite).
using System;
using System.Runtime.InteropServices;
using NetTopologySuite.IO;

namespace ESRI.ArcGIS.Geometry
{
    [ProgId("esriGeometry.GeometryEnvironment")]
    public class GeometryEnvironmentClass : IGeometryFactory3
    {
        /// <summary>Collects the parts of all geometries (no dissolving) into one geometry of the first one's kind.</summary>
        public IGeometry CreateGeometryFromEnumerator(IEnumGeometry geometries)
        {
            geometries.Reset();
            GeometryBase result = null;
            for (var g = geometries.Next(); g != null; g = geometries.Next())
            {
                if (result == null)
                {
                    IGeometry empty;
                    CreateEmptyGeometryByType(g.GeometryType == esriGeometryType.esriGeometryPoint ? esriGeometryType.esriGeometryMultipoint : g.GeometryType, out empty);
                    result = (GeometryBase)empty;
                    result.SpatialReference = g.SpatialReference;
                }
                if (result is PolycurveBase) ((PolycurveBase)result).AddGeometry(g);
                else if (result is Multipoint) ((Multipoint)result).AddPointCollection(g as IPointCollection ?? Single(g));
                else if (result is GeometryBagClass) ((GeometryBagClass)result).AddGeometry(g);
                else throw new NotSupportedException("cannot combine geometries of type " + g.GeometryType);
            }
            if (result == null) throw new ArgumentException("the enumeration holds no geometry");
            return result;
        }

        private static IPointCollection Single(IGeometry point)
        {
            var m = new MultipointClass(); m.AddPoint((IPoint)point); return m;
        }

        public void CreateEmptyGeometryByType(esriGeometryType geometryType, out IGeometry outGeometry)
        {
            switch (geometryType)
            {
                case esriGeometryType.esriGeometryPoint: outGeometry = new PointClass(); break;
                case esriGeometryType.esriGeometryMultipoint: outGeometry = new MultipointClass(); break;
                case esriGeometryType.esriGeometryPolyline: outGeometry = new PolylineClass(); break;
                case esriGeometryType.esriGeometryPolygon: outGeometry = new PolygonClass(); break;
                case esriGeometryType.esriGeometryEnvelope: outGeometry = new EnvelopeClass(); break;
                case esriGeometryType.esriGeometryPath: outGeometry = new PathClass(); break;
                case esriGeometryType.esriGeometryRing: outGeometry = new RingClass(); break;
                case esriGeometryType.esriGeometryLine: outGeometry = new LineClass(); break;
                case esriGeometryType.esriGeometryBag: outGeometry = new GeometryBagClass(); break;
                // Geometry types outside these nine, such as circular or elliptic arcs and
                // multipatches, throw here; the ArcGIS Engine factory creates empty geometries of
                // those types too.
                default: throw new NotSupportedException("geometry type " + geometryType + " is not supported by this stand-in");
            }
        }

        public object CreateWkbVariantFromGeometry(IGeometry inGeometry)
        {
            return new WKBWriter().Write(Nts.Of(inGeometry));
        }

        public void CreateGeometryFromWkbVariant(object wkb, out IGeometry outGeometry, out int numBytesRead)
        {
            var bytes = (byte[])wkb;
            outGeometry = Nts.ToEsri(new WKBReader().Read(bytes), null, null);
            numBytesRead = bytes.Length;
        }
    }
}
