/*
 * Maps between geodatabase field types and CLR types in both directions, so that a field can be
 * described as a .NET type and a .NET type can be turned back into a field type. Each direction
 * falls back to string for anything it does not list, and the two mappings are not exact inverses.
 */
using ESRI.ArcGIS.Geodatabase;
using System;

namespace DRAMELIO.Frame.GeoData
{
    internal class DataFieldTypeConvert
    {
        public static Type ToType(esriFieldType fieldType)
        {
            Type type;
            switch (fieldType)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                    type = typeof(short);
                    break;
                // Object-ID fields share int with Integer fields, so passing the result back
                // through ToEsriFieldType gives esriFieldTypeInteger, not esriFieldTypeOID.
                case esriFieldType.esriFieldTypeOID:
                case esriFieldType.esriFieldTypeInteger:
                    type = typeof(int);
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
                // Every unlisted field type, such as geometry, blob or GUID, is reported as
                // string.
                default:
                    type = typeof(string);
                    break;
            }
            return type;
        }

        public static esriFieldType ToEsriFieldType(Type type)
        {
            // String is the result for null and for any CLR type not tested below, for example
            // long, decimal or bool.
            var result = esriFieldType.esriFieldTypeString;
            if (type == typeof(short))
                result = esriFieldType.esriFieldTypeSmallInteger;
            else if (type == typeof(int))
                result = esriFieldType.esriFieldTypeInteger;
            else if (type == typeof(float))
                result = esriFieldType.esriFieldTypeSingle;
            else if (type == typeof(double))
                result = esriFieldType.esriFieldTypeDouble;
            else if (type == typeof(DateTime))
                result = esriFieldType.esriFieldTypeDate;
            return result;
        }
    }
}
