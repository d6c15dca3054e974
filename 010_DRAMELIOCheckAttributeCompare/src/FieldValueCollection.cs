using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Check.AttributeCompare
{
    /// <summary>
    /// 字段值集合
    /// </summary>
    public class FieldValueCollection : IEnumerable<FieldValue>
    {
        /// <summary>
        /// 所属数据集
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 定位点
        /// </summary>
        public IGeometry LocationGeometry { get; set; }

        /// <summary>
        /// 字段值字典
        /// </summary>
        protected Dictionary<CompareFieldName, FieldValue> mFieldValueDictionary;

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="tableName">所属数据集名称</param>
        public FieldValueCollection(string tableName)
        {
            TableName = tableName;
            mFieldValueDictionary = new Dictionary<CompareFieldName, FieldValue>();
            LocationGeometry = null;
        }

        /// <summary>
        /// 索引
        /// </summary>
        /// <param name="fieldName">字段</param>
        /// <returns>名称为fieldName的字段</returns>
        public FieldValue this[CompareFieldName fieldName]
        {
            get => mFieldValueDictionary[fieldName];
        }

        /// <summary>
        /// 是否包含字段
        /// </summary>
        /// <param name="compareFieldName">待比较字段名称</param>
        /// <returns>字典中是否包含</returns>
        public bool Contains(CompareFieldName compareFieldName)
        {
            return mFieldValueDictionary.ContainsKey(compareFieldName);
        }

        /// <summary>
        /// 添加字段
        /// </summary>
        /// <param name="compareFieldName">属性名称结构体</param>
        /// <param name="value">属性值</param>
        /// <param name="valType">属性值类型</param>
        /// <param name="force">是否强制添加(当字典中存在同名字段时)</param>
        public void Add(CompareFieldName compareFieldName, object value, Type valType, bool force = false)
        {
            // Without force, the first value added under a name is kept and later ones are
            // ignored.
            if (force || !mFieldValueDictionary.ContainsKey(compareFieldName))
            {
                mFieldValueDictionary[compareFieldName] = new FieldValue(compareFieldName, value, valType);
            }
        }

        /// <summary>
        /// 迭代器
        /// </summary>
        /// <returns>集合迭代器</returns>
        public IEnumerator<FieldValue> GetEnumerator()
        {
            return mFieldValueDictionary.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mFieldValueDictionary.Values.GetEnumerator();
        }

        /// <summary>
        /// 两属性集合相等比较
        /// </summary>
        /// <param name="relateFieldValueCollection">相关属性集合</param>
        /// <param name="msg">比较相关信息输出字符串</param>
        /// <returns>两属性集合是否相等</returns>
        public bool Equals(FieldValueCollection relateFieldValueCollection, out string msg)
        {
            // Walks this collection's fields only, so extra fields on the relate side are ignored.
            // Each mismatch adds a message that shows the relate value as expected and this value
            // as actual.
            var list = new List<string>();
            foreach (FieldValue checkFieldValue in this)
            {
                // A field absent from the relate side throws rather than counting as a difference.
                if (!relateFieldValueCollection.Contains(checkFieldValue.FieldName))
                {
                    throw new Exception(relateFieldValueCollection.TableName + "中不存在字段" + checkFieldValue.FieldName.OriginalName + "对应的字段");
                }

                FieldValue relateFieldValue = relateFieldValueCollection[checkFieldValue.FieldName];

                if (!checkFieldValue.EqualWith(relateFieldValue))
                {
                    list.Add("字段" + checkFieldValue.FieldName.OriginalName + "的值应为" + relateFieldValue.ValueString + ", 错为" + checkFieldValue.ValueString);
                }
            }

            // Messages are joined with ";", and the message is empty when all values match.
            msg = list.Count > 0 ? String.Join(";", list) : "";

            return list.Count < 1;
        }


        /// <summary>
        /// 重写Equals方法
        /// </summary>
        /// <param name="obj">比较对象</param>
        /// <returns>两对象是否相等</returns>
        public override bool Equals(object obj)
        {
            // This is the key equality dictionaries use, so it applies the same per-field
            // EqualWith rules.
            if (this == obj) return true;
            else if (obj is FieldValueCollection)
            {
                string msg;
                return (obj as FieldValueCollection).mFieldValueDictionary.Count == mFieldValueDictionary.Count
                    && this.Equals(obj as FieldValueCollection, out msg);
            }
            else return false;
        }

        /// <summary>
        /// 重写获取Hash方法
        /// </summary>
        /// <returns>Hashcode</returns>
        public override int GetHashCode()
        {
            // Every empty collection hashes the same, so all empty keys fall in one bucket.
            if (mFieldValueDictionary.Count < 1) return "".GetHashCode();

            var keyList = mFieldValueDictionary.Keys.ToList();
            // Keys are sorted by CompareName so that insertion order does not change the hash. For
            // example, A@X=1 and B@Y=2 always give "A@X:1B@Y:2". A float pair adds its name only,
            // since values within the tolerance are equal but their text may differ.
            keyList.Sort(delegate(CompareFieldName v1, CompareFieldName v2)
                {
                    return v1.CompareName.CompareTo(v2.CompareName);
                });
            var sb = new StringBuilder();
            foreach (var key in keyList)
            {
                sb.Append(key.CompareName);
                if (!key.IsFloat) sb.Append(":" + this.mFieldValueDictionary[key].ValueString);
            }

            return sb.ToString().GetHashCode();
        }

        /// <summary>
        /// 重写ToString方法
        /// </summary>
        /// <returns>属性键值串</returns>
        public override string ToString()
        {
            var list = new List<string>();
            foreach (FieldValue fieldVal in this)
            {
                // Uses this side's original field names, joined as "name=value" with commas.
                list.Add(fieldVal.FieldName.OriginalName + "=" + fieldVal.ValueString);
            }
            return String.Join(",", list);
        }
    }
}
