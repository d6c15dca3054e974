/*
 * Stores field names per table, like FieldNameDictionaryValue, together with the enum type that
 * names the allowed table-field relations. When AllowMulti is false, each table is limited to one
 * field. Text conversion goes through FieldPairCollectionValueTypeConverter, which forwards to the
 * static _Converter. The nested FieldPair class groups a checked field, a compared field and a
 * relation value, but the dictionary itself holds only name lists.
 */
using System;

namespace DRAMELIO.Check
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// 字段对集合值
    /// </summary>
    [TypeConverter(typeof(FieldPairCollectionValueTypeConverter<FieldPairCollectionValue>))]
    public class FieldPairCollectionValue:ICustomValue
    {
        /// <summary>
        /// This has to be assigned before any text conversion, because the type converter calls it
        /// directly.
        /// </summary>
        public static IFieldPairCollectionValueConverter _Converter { get; set; }
        private Dictionary<String, List<String>> mFieldDictionary;

        /// <summary>
        /// Returns null for an unknown table name.
        /// </summary>
        public IEnumerable<String> this[String TableName]
        {
            get { return mFieldDictionary.ContainsKey(TableName)?mFieldDictionary[TableName]:null ;}
        }

        /// <summary>
        /// 获取限定的数据表名称和字段名称的关系枚举类型
        /// </summary>
        public Type RelationEnumType { get; private set; }

        /// <summary>
        /// 获取是否允许选择多个字段
        /// </summary>
        public Boolean AllowMulti { get; private set; }

        public FieldPairCollectionValue(Type relationEnumType,Boolean allowMulti=true)
        {
            this.RelationEnumType = relationEnumType;
            this.AllowMulti = allowMulti;
            mFieldDictionary = new Dictionary<string, List<string>>();
        }

        /// <summary>
        /// Creates a table's list on the first Add and otherwise ignores repeated field names. With
        /// AllowMulti false, once a table holds one field, any second Add for it throws.
        /// </summary>
        public void Add(String tableName, String fieldName)
        {
            if (!mFieldDictionary.ContainsKey(tableName))
            {
                mFieldDictionary[tableName] = new System.Collections.Generic.List<string>();
            }
            if (!AllowMulti && mFieldDictionary[tableName].Count>0)
            {
                throw new Exception("不允许为数据表" + tableName + "选择多个字段");
            }
            if (!mFieldDictionary[tableName].Contains(fieldName))
            {
                mFieldDictionary[tableName].Add(fieldName);
            }        
        }

        /// <summary>
        /// Clear empties one table's list but keeps its key, whereas Delete(tableName) removes the
        /// key.
        /// </summary>
        public void Clear(String tableName)
        {
            if (mFieldDictionary.ContainsKey(tableName))
            {
                mFieldDictionary[tableName].Clear();
            }     
        }

        public void Delete(String tableName)
        {
            if (mFieldDictionary.ContainsKey(tableName))
            {
                mFieldDictionary.Remove(tableName);
            }
        }

        public void Delete(String tableName, String fieldName)
        {
            if (mFieldDictionary.ContainsKey(tableName))
            {
                mFieldDictionary[tableName].Remove(fieldName);
            }
        }
        /// <summary>
        /// 字段对
        /// </summary>
        public class FieldPair
        {            
            public string CheckTableName { get; set; }
            public string CheckFieldName { get; set; }
            public string CompareTableName { get; set; }
            public string CompareFieldName { get; set; }
            public Enum relationEnum { get; set; }

            /// <summary>
            /// This constructor leaves both table names null until they are set through their
            /// properties.
            /// </summary>
            public FieldPair(String checkFieldName, String compareFieldName, Enum relationEnum)
            {
                this.CheckFieldName = checkFieldName;
                this.CompareFieldName = compareFieldName;
                this.relationEnum = relationEnum;
            }
        }
    }
}
