/*
 * Adds extension methods to ArcGIS rows that find a field by name instead of by index. Both
 * methods look the name up through the row's table with FindField and throw with the dataset name
 * when the result is negative. GetValue then reads the stored value, and GetFieldValueType maps
 * the field's geodatabase type to a .NET type.
 */
using System;
using System.Data;


namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// 要素类的扩展，可以使用属性方法访问字段值，和设置字段值,可以进行数据类型验证
    /// <code>ESRI.ArcGIS.Geodatabase.IRow</code> 
    /// </summary>
    public static class RowExt
    {
         /// <summary>
         /// 使用字段名称获取要素的属性值，使得获取字段属性值的方法跟简洁
         /// <code>ESRI.ArcGIS.Geodatabase.IRow.GetValue(int nameField)</code>
         /// </summary>
         /// <param name="feature"></param>
         /// <param name="fieldName">字段名称</param>
         /// <returns>指定字段属性的值；如果字段属性为null，则返回System.DBNull.Value</returns>
        public static object GetValue(this ESRI.ArcGIS.Geodatabase.IRow feature, string fieldName)
        {

            // FindField returns a negative index when the name is absent. Checking before
            // get_Value gives a message that names the dataset and the field, rather than an index
            // error from the row.
            int fieldIndex = feature.Table.FindField(fieldName);
            if (fieldIndex < 0)
            {
                throw new Exception(((feature.Table as ESRI.ArcGIS.Geodatabase.IDataset ).Name) + "中不存在字段" + fieldName);
            }
            // The value comes back boxed as object. A caller can pair this with GetFieldValueType
            // to know what to cast it to, for example Int32 for an OID field.
            return feature.get_Value(fieldIndex);
        }
        /// <summary>
        /// 获取字段对应的类型信息
        /// </summary>
        /// <param name="row"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static Type GetFieldValueType(this ESRI.ArcGIS.Geodatabase.IRow row, string fieldName)
        {
            int fieldIndex = row.Table.FindField(fieldName);
            if (fieldIndex < 0)
            {
                throw new Exception(((row.Table as ESRI.ArcGIS.Geodatabase.IDataset).Name) + "中不存在字段" + fieldName);
            }

            // The index found in row.Table is used to read the field from row.Fields, so both must
            // list their fields in the same order. For example, an esriFieldTypeGUID field maps to
            // String and an esriFieldTypeSmallInteger field maps to Int16.
            switch (row.Fields.Field[fieldIndex].Type)
            {
                case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeSmallInteger:
                    return typeof(System.Int16);
                case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeInteger:
                case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeOID:
                    return typeof(System.Int32);

                case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeSingle:
                    return typeof(System.Single);

                case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDouble:
                    return typeof(System.Double);

                case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDate:
                    return typeof(System.DateTime);

                case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeString:
                case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeGlobalID:
                case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeGUID:
                    return typeof(System.String);

                case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeGeometry:
                    // These interop interface types are resolved at compile time.
                    return typeof(ESRI.ArcGIS.Geometry.IGeometry);

                case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeBlob:
                    return typeof(ESRI.ArcGIS.esriSystem.IMemoryBlobStream);

                case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeRaster:
                    return typeof(ESRI.ArcGIS.Geodatabase.IRasterValue);

                // XML fields and any field type not listed above both yield null, so a null result
                // cannot tell an XML field apart from an unmapped type.
                case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeXML:
                default:
                    return null;
            }
        }
      
    }



}
