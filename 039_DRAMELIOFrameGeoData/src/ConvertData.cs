/*
 * Extension methods convert ArcObjects geometries to and from WKB byte arrays, and geodatabase
 * field types to and from .NET types. Each geometry conversion creates its own
 * GeometryEnvironmentClass, so the calls share no state. The two type mappings are separate switch
 * and if chains, and they are not exact inverses of each other.
 */
using System;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Frame.GeoData
{
    public static class ConvertData
    {
        /// <summary>
        /// Convert IGeometry to Wkb.
        /// </summary>
        /// <param name="geometry">Shape of OGC-ClosedGeometry.</param>
        /// <returns>Type of byte[] in Wkb.</returns>
        public static byte[] ToWkb(this IGeometry geometry)
        {
            //Simplify geometry.
            if (geometry is ITopologicalOperator geo)
            {
                // Simplify changes the caller's geometry in place before it is written, so the
                // object passed in is itself altered. A geometry that doesn't implement
                // ITopologicalOperator is written as it is.
                geo.Simplify();
            }

            IGeometryFactory3 geometryFactory3 = new GeometryEnvironmentClass();
            //Create wkb.
            return geometryFactory3.CreateWkbVariantFromGeometry(geometry) as byte[];
        }
        /// <summary>
        /// Convert Wkb to IGeometry.
        /// </summary>
        /// <param name="wkb">Type of byte[] in Wkb.</param>
        /// <returns>ESRI.ArcGIS.Geometry.IGeometry</returns>
        public static IGeometry ToGeometry(this byte[] wkb)
        {
            int num;
            IGeometry geometry;
            IGeometryFactory3 geometryFactory3 = new GeometryEnvironmentClass();
            // num receives a count from the factory and is discarded; only the geometry out value
            // is returned.
            geometryFactory3.CreateGeometryFromWkbVariant(wkb, out geometry, out num);
            return geometry;
        }
        /// <summary>
        /// Convert ArcGIS field type to data type.
        /// </summary>
        /// <param name="fieldType">ESRI.ArcGIS.Geodatabase.esriFieldType</param>
        /// <returns>Type</returns>
        public static Type ToType(this esriFieldType fieldType)
        {
            Type type;
            // OID and Integer both map to int. Every type not listed, such as Geometry, Blob or
            // GUID, falls to string. So ToEsriFieldType(ToType(Blob)) gives String, not Blob.
            switch (fieldType)
            {
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeOID:
                    type = typeof(int);
                    break;
                case esriFieldType.esriFieldTypeSmallInteger:
                    type = typeof(short);
                    break;
                case esriFieldType.esriFieldTypeSingle:
                    type = typeof(float);
                    break;
                case esriFieldType.esriFieldTypeDouble:
                    type = typeof(double);
                    break;
                case esriFieldType.esriFieldTypeDate:
                    type = typeof(DateTime);
                    break;
                default:
                    type = typeof(string);
                    break;
            }
            return type;
        }
        /// <summary>
        /// Convert type to ArcGIS data type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns>esriFieldType</returns>
        public static esriFieldType ToEsriFieldType(this Type type)
        {
            // String is the fallback, so any type not matched below, e.g. typeof(long) or
            // typeof(bool), yields esriFieldTypeString.
            esriFieldType esriFieldType = esriFieldType.esriFieldTypeString;
            if (type == typeof(short))
            {
                esriFieldType = esriFieldType.esriFieldTypeSmallInteger;
            }
            else if (type == typeof(int))
            {
                esriFieldType = esriFieldType.esriFieldTypeInteger;
            }
            else if (type == typeof(float))
            {
                esriFieldType = esriFieldType.esriFieldTypeSingle;
            }
            else if (type == typeof(double))
            {
                esriFieldType = esriFieldType.esriFieldTypeDouble;
            }
            else if (type == typeof(DateTime))
            {
                esriFieldType = esriFieldType.esriFieldTypeDate;
            }
            else if (type == typeof(byte[]))
            {
                // ToType never returns byte[], because it sends Blob to string. So a Blob field
                // round-tripped through both methods ends up as String.
                esriFieldType = esriFieldType.esriFieldTypeBlob;
            }
            return esriFieldType;
        }
    }
}
