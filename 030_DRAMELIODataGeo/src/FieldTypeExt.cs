/*
 * Maps each geodatabase field type to a display label. Most labels are Chinese, while Blob,
 * GlobalID, GUID and XML keep their English names. Any value not listed, for example a field type
 * outside these thirteen cases, falls through to the "未知" label instead of throwing.
 */
using ESRI.ArcGIS.Geodatabase;
namespace DRAMELIO.Data.Geo
{
    public static class FieldTypeExt
    {
        public static string ToZhCn(this esriFieldType fieldType)
        {
            switch (fieldType)
            {
                case esriFieldType.esriFieldTypeBlob:
                    return "Blob";
                case esriFieldType.esriFieldTypeDate:
                    return "日期";
                case esriFieldType.esriFieldTypeDouble:
                    return "双精度";
                case esriFieldType.esriFieldTypeGeometry:
                    return  "几何";
                case esriFieldType.esriFieldTypeGlobalID:
                    return "GlobalID";
                case esriFieldType.esriFieldTypeGUID:
                    return "GUID";
                case esriFieldType.esriFieldTypeInteger:
                    return "长整型";
                case esriFieldType.esriFieldTypeOID:
                    return "对象ID";
                case esriFieldType.esriFieldTypeSingle:
                    return "浮点型";
                case esriFieldType.esriFieldTypeSmallInteger:
                    return "短整型";
                case esriFieldType.esriFieldTypeString:
                    return "文本";
                case esriFieldType.esriFieldTypeRaster:
                    return "栅格";
                case esriFieldType.esriFieldTypeXML:
                    return "XML";
                default:
                    return "未知";
            }
        }
    }
}
