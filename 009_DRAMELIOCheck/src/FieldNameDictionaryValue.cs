/*
 * Holds a list of field names for each table name, ignoring duplicate fields within a table, with
 * an optional limit of one field per table. Text conversion is routed through
 * FieldNameValueTypeConverter and the static converter that ExecuteEnvironment sets.
 */
using System;
using System.Collections.Generic;

namespace DRAMELIO.Check
{
    using System.ComponentModel;

    /// <summary>
    /// 数据表字段集合值
    /// </summary>
    [TypeConverter(typeof(FieldNameValueTypeConverter<FieldNameDictionaryValue>))]   
    public class FieldNameDictionaryValue:ICustomValue
    {
        public static IFieldNameDictionaryValueConverter _Converter { get; set; }
        Dictionary<String, List<String>> mFieldNameDictionary;

        /// <summary>
        /// Returns null, not an empty sequence, for an unknown table name. A table emptied by
        /// ClearFieldName yields an empty list instead.
        /// </summary>
        public IEnumerable<String> this[String TableName]
        {
            get { return mFieldNameDictionary.ContainsKey(TableName)?mFieldNameDictionary[TableName]:null ;}
        }

        public IEnumerable<String> TableNames
        {
            get { return mFieldNameDictionary.Keys; }
        }

        /// <summary>
        /// 获取是是否允许选择多个数据表
        /// </summary>
        public Boolean AllowMultiTable { get; private set; }

        /// <summary>
        /// 获取是否允许选择多个字段
        /// </summary>
        public Boolean AllowMultiField { get; private set; }

        public FieldNameDictionaryValue(Boolean allowMultiTable=true,Boolean allowMultiField=true)
        {
            this.AllowMultiTable = allowMultiTable;
            this.AllowMultiField = allowMultiField;
            mFieldNameDictionary = new Dictionary<string, List<string>>();
        }

        /// <summary>
        /// Creates the table's list on first use, and a field already listed is not added twice.
        /// With AllowMultiField false, once a table holds one field, any further Add for that table
        /// throws, for example Add("T","A") followed by Add("T","B").
        /// </summary>
        public void Add(String tableName, String fieldName)
        {
            if (!mFieldNameDictionary.ContainsKey(tableName))
            {
                mFieldNameDictionary[tableName] = new List<string>();
            }
            if (!this.AllowMultiField && mFieldNameDictionary[tableName].Count>0)
            {
                throw new Exception("不允许为数据表" + tableName + "选择多个字段");
            }
            if (!mFieldNameDictionary[tableName].Contains(fieldName))
            {
                mFieldNameDictionary[tableName].Add(fieldName);
            }        
        }

        /// <summary>
        /// Keeps the table in TableNames with no fields, unlike DeleteTable, which removes the key.
        /// </summary>
        public void ClearFieldName(String tableName)
        {
            if (mFieldNameDictionary.ContainsKey(tableName))
            {
                mFieldNameDictionary[tableName].Clear();
            }     
        }
        public void DeleteFieldName(String tableName, String fieldName)
        {
            if (mFieldNameDictionary.ContainsKey(tableName))
            {
                mFieldNameDictionary[tableName].Remove(fieldName);
            }
        }
        public void DeleteTable(String tableName)
        {
            if (mFieldNameDictionary.ContainsKey(tableName))
            {
                mFieldNameDictionary.Remove(tableName);
            }
        }

        public void Clear()
        {
            this.mFieldNameDictionary.Clear();
        }

    }
}
