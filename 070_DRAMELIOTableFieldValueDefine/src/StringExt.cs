/*
 * Converts an ArcGIS geodatabase field type into a short Simplified Chinese display label, exposed
 * as an extension method so callers can write fieldType.ToZhCn().
 */
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Table.FieldValueDefine
{
    public static class StringExt
    {
        /// <summary>
        /// 数据类型得简体中文名称
        /// </summary>
        public static string ToZhCn(this esriFieldType fieldType)
        {
            // Each enum member listed gets a fixed label, while Blob, GUID, GlobalID and XML keep
            // their English names.
            switch (fieldType)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                    return "短整型";
                case esriFieldType.esriFieldTypeInteger:
                    return "长整型";
                case esriFieldType.esriFieldTypeSingle:
                    return "浮点型";
                case esriFieldType.esriFieldTypeDouble:
                    return "双精度";
                case esriFieldType.esriFieldTypeString:
                    return "文本";
                case esriFieldType.esriFieldTypeDate:
                    return "日期";
                case esriFieldType.esriFieldTypeOID:
                    return "对象ID";
                case esriFieldType.esriFieldTypeGeometry:
                    return "几何";
                case esriFieldType.esriFieldTypeBlob:
                    return "Blob";
                case esriFieldType.esriFieldTypeRaster:
                    return "栅格";
                case esriFieldType.esriFieldTypeGUID:
                    return "GUID";
                case esriFieldType.esriFieldTypeGlobalID:
                    return "GlobalID";
                case esriFieldType.esriFieldTypeXML:
                    return "XML";
                // Any value not matched above, including an integer cast to esriFieldType outside
                // the listed members, falls through to the unknown label, so the method never
                // throws and never returns null.
                default:
                    return "未知";
            }
        }
    }
}
