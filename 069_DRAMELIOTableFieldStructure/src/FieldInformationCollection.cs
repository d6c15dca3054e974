/*
 * Holds the field descriptions of one table in a dictionary keyed by upper-cased name, so the
 * indexer, Contains and Update ignore letter case regardless of ConsiderNameCase. A collection is
 * either filled from an ITable when it is constructed or created empty and then merged into
 * through Update. Enumeration follows the dictionary's value order, while Sort returns the entries
 * ordered by table field index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Table.FieldStructure
{
    //字段集合
    public class FieldInformationCollection : IEnumerable<FieldInformation>
    {
        //字段集合
        private Dictionary<string, FieldInformation> mFieldInformations { get; set; }

        //字段表名称
        public string TableName { get; private set; }       

        //字段集合的个数
        public int Count
        {
            get
            {
                return mFieldInformations.Count;
            }
        }
        //以列名称查询列结构
        public FieldInformation this[string fieldName]
        {
            get
            {
                string key = fieldName.ToUpper();
                if (mFieldInformations.ContainsKey(key))
                    return mFieldInformations[key];

                // A missing name raises an exception naming the table instead of returning null,
                // so call Contains first when the field may be absent.
                throw new Exception (TableName + "中不存在名称为" + fieldName + "的字段");
            }
        }
        //构造通过表
        public FieldInformationCollection(string tableName, ITable table, bool isCheckRequiredField)
        {
            mFieldInformations = new Dictionary<string, FieldInformation>();
            TableName = tableName;

            IList<string> fieldNames = null;
            //检查必填字段存在，则需要检查表中全部字段
            if (isCheckRequiredField)
            {
                fieldNames = new List<string>();
                for (int i = 0; i < table.Fields.FieldCount; i++)
                {
                    IField field = table.Fields.get_Field(i);
                    fieldNames.Add(field.Name);
                }
            }
            //未检查必填字段，只需检查自定义字段
            else
            {
                fieldNames = table.GetCustomFieldNames();
            }

            foreach (string fieldName in fieldNames)
            {
                // The position from FindField becomes FieldIndex, which Sort later orders by; if
                // two names upper-case to the same key, the later one replaces the earlier.
                int pos = table.FindField(fieldName);
                IField field = table.Fields.get_Field(pos);
                FieldInformation fieldInformation = new FieldInformation(field, pos);
                mFieldInformations[fieldInformation.Name.ToUpper()] = fieldInformation;                          
            }
        }
        //构造通过定义
        public FieldInformationCollection(string tableName)
        {
            // Starts empty; entries arrive only through Update.
            mFieldInformations = new Dictionary<string, FieldInformation>();
            TableName = tableName;
        }
        //是否拥有指定名称的字段
        public bool Contains(string fieldName)
        {
            string key = fieldName.ToUpper();
            return mFieldInformations.ContainsKey(key);
        }
        //字段集合更新
        public void Update(FieldInformationCollection fieldInfos)
        {
            foreach (FieldInformation field in fieldInfos)
            {
                // An entry with a matching key is replaced and a new key is added; nothing is
                // removed.
                mFieldInformations[field.Key] = field;
            }
        }
        //按索引排序
        public List<FieldInformation> Sort()
        {
            List<FieldInformation> sortedList = mFieldInformations.Values.ToList();
            sortedList.Sort(FieldInformationComparison);
            return sortedList;            
        }
        //按索引排序
        private int FieldInformationComparison(FieldInformation fieldInformation1,
            FieldInformation fieldInformation2)
        {
            // A negative result puts the first argument earlier: indexes 2 and 5 give -3, so index
            // 2 comes first.
            return fieldInformation1.FieldIndex - fieldInformation2.FieldIndex;
        }        
        //集合迭代以实现foreach
        public IEnumerator<FieldInformation> GetEnumerator()
        {
            // Both enumerators walk the live dictionary values, so calling Update on this
            // collection inside its own foreach makes the iteration throw.
            return mFieldInformations.Values.GetEnumerator();
        }
        //集合迭代以实现foreach
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mFieldInformations.Values.GetEnumerator();
        }     
    }
}
