/*
 * Keeps one process-wide map from field value type to default value. The map is filled from the
 * type default sheet of a workbook, and FieldDefContainer reads it when a field's default follows
 * its type. The defaults are stored as the text read from the cells and are not converted to the
 * field type.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.Office;
using System.Data;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Check.StructureDef
{
    public static class TypeDefaultValue
    {
        const string DEF_TABLENAME = "依类型缺省值定义";
        const string COL_VALTYPE = "字段类型";
        const string COL_DEFAULTVAL = "缺省值";

        /// <summary>
        /// This map is static, so every caller in the process sees the same entries. A later row
        /// for the same type overwrites an earlier one.
        /// </summary>
        static Dictionary<enumFieldValueType, object> DefaultValDic = new Dictionary<enumFieldValueType, object>();

        public static void LoadFromExcel(string excelFileFullName)
        {
            if (DefaultValDic.Count > 1)
                return;
            DataTable table = ExcelHelper.ImportExcel(excelFileFullName, DEF_TABLENAME, true);
            if (table == null)
                throw new Exception(excelFileFullName + "中不存在表依类型缺省值定义");
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                string fieldValueTypeName = row[COL_VALTYPE].ForceToString(true);
                // Both the type and the default cell must be non-blank; the row number in the
                // message counts data rows from one.
                if (string.IsNullOrWhiteSpace(fieldValueTypeName))
                    throw new Exception(string.Format("{0}中第{1}行的{2}为空", DEF_TABLENAME, i + 1, COL_VALTYPE));
                string fieldValueDefaultVal = row[COL_DEFAULTVAL].ForceToString(true);
                if (string.IsNullOrWhiteSpace(fieldValueDefaultVal))
                    throw new Exception(string.Format("{0}中第{1}行的{2}为空", DEF_TABLENAME, i + 1, COL_DEFAULTVAL));

                enumFieldValueType valueType = fieldValueTypeName.DiaplayNameToEnumValue<enumFieldValueType>();

                DefaultValDic[valueType] = fieldValueDefaultVal;

            }
        }

        /// <summary>
        /// 读取字段默认值
        /// </summary>
        /// <param name="fieldValueType"></param>
        /// <returns>如果查找不成功返回null</returns>
        public static object GetDefaultValue(enumFieldValueType fieldValueType)
        {
            // Returns null for a type with no sheet row; FieldDefContainer then stores that null
            // as the field's default.
            if (DefaultValDic.ContainsKey(fieldValueType))
                return DefaultValDic[fieldValueType];
            return null;
        }


     
    }



}
