/*
 * Classifies geodatabase fields and builds SQL fragments for them. IsCustom marks system field
 * types and two shape-measure names as non-custom. IsNumeric builds on IsCustom, and
 * GetValEncloseSign builds on IsNumeric to choose the quote put around a literal value. GetSQLName
 * wraps a field name in workspace-specific delimiters, taken from an IWorkspace or from a
 * workspace path through WorkspaceUtil.
 */
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Linq;

namespace DRAMELIO.Data.ArcGIS.Extension
{
    public static class FieldExt
    {

        /// <summary>
        /// 系统字段的名称 2014-04-30为解决不识别SHAPE_LENGTH,SHAPE_AREA的问题
        /// </summary>
        public static readonly string[] SYS_FIELD_NAME = new string[] { "SHAPE_LENGTH", "SHAPE_AREA" };

        /// <summary>
        /// 判断字段是否为自定义字段
        /// </summary>
        /// <param name="field">本对象</param>
        /// <returns>true:自定义字段;false:系统字段</returns>
        public static bool IsCustom(this IField field)
        {
            // OID, geometry, raster, XML, GUID, global ID and blob fields are never custom; every
            // other type is custom unless its name is in SYS_FIELD_NAME.
            switch (field.Type)
            {
                case esriFieldType.esriFieldTypeOID:
                    return false;
                case esriFieldType.esriFieldTypeGeometry:
                    return false;
                case esriFieldType.esriFieldTypeRaster:
                    return false;
                case esriFieldType.esriFieldTypeXML:
                    return false;
                case esriFieldType.esriFieldTypeGUID:
                    return false;
                case esriFieldType.esriFieldTypeGlobalID:
                    return false;
                case esriFieldType.esriFieldTypeBlob:
                    return false;
                default:
                    // The name is upper-cased before the lookup, so Shape_Length or shape_area
                    // match too; SYS_FIELD_NAME therefore must hold upper-case entries.
                    if (SYS_FIELD_NAME.Contains(field.Name.ToUpper())) return false;
                    return true;
            }
        }

        /// <summary>
        /// 判断字段是否为数值型字段
        /// </summary>
        /// <param name="field">本对象</param>
        /// <returns>true:数值型;false:非数值(并非文本)</returns>
        public static bool IsNumeric(this IField field)
        {
            if (!field.IsCustom()) return false;
            // Relies on esriFieldType ordering: members valued below esriFieldTypeString, such as
            // the integer and double types, count as numeric. Non-custom fields return false
            // first, so a double Shape_Area field is not numeric here.
            return (int)field.Type < (int)esriFieldType.esriFieldTypeString;
        }

        /// <summary>
        /// 获取包含两个敏感符号的字段名称,如[State_Name],"State_Name"
        /// </summary>
        /// <param name="field">本对象</param>
        /// <param name="workspace">对象所处的地理数据集合(GDB,SHP,SDE)</param>
        public static string GetSQLName(this IField field, IWorkspace workspace)
        {
            String fldLSign, fldRSign;
            workspace.GetQueryFieldNameEncloseSign(out fldLSign, out fldRSign);
            return fldLSign + field.Name + fldRSign;
        }

        /// <summary>
        /// 获取包含两个敏感符号的字段名称,如[State_Name],"State_Name"
        /// </summary>
        /// <param name="field">本对象</param>
        /// <param name="workspaceFullName">对象所处的地理数据集合(GDB,SHP,SDE)的完整路径</param>
        /// <returns>包含两个敏感符号的字段名称,如[State_Name],"State_Name"</returns>
        public static string GetSQLName(this IField field, string workspaceFullName)
        {
            String fldLSign, fldRSign;
            // The delimiters are derived from the path's extension by WorkspaceUtil, so a path
            // without a recognised extension throws there.
            WorkspaceUtil.GetQueryFieldNameEncloseSign(workspaceFullName, out fldLSign, out fldRSign);
            return fldLSign + field.Name + fldRSign;
        }  

        /// <summary>
        /// 获取字段所对应的值包围符号
        /// </summary>
        /// <param name="field">字段对象</param>
        /// <returns>对应的包围符号</returns>
        public static string GetValEncloseSign(this IField field)
        {
            // Any field not numeric by IsNumeric, including OID and Shape_Area fields, gets a
            // single quote; numeric custom fields get none.
            if (field.IsNumeric()) return "";
            else return "'";
        }
    }
}
