/*
 * Represents a parameter that selects datasets by name, each with a type and an optional filter
 * condition. An AllowType flag mask silently drops datasets of types it does not allow.
 * ParseRuleParameter fills DefineDataFullPath from DefineDataName for special-object parameters,
 * and Merge combines several selections into one by joining their filter conditions with OR.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMELIO.Check
{
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// 数据表条件选择值
    /// </summary>
    [TypeConverter(typeof(GeoObjectValueTypeConverter))]
    public class GeoObjectValue : ICustomValue
    {
        /// <summary>
        /// ExecuteEnvironment.SetGeoObjectValueConverter assigns this, and it rejects null.
        /// </summary>
        public static IGeoObjectValueConverter _Converter { get; set; }

        /// <summary>
        /// 判断数据表值是否为空
        /// </summary>
        public Boolean Empty
        {
            // True while no dataset has been added; settings such as DefineDataName do not count.
            get { return this.DatasetObjCount < 1; }
        }
        public String DefineDataName { get; set; }
        public String DefineDataFullPath { get; set; }
        /// <summary>
        /// 支持要素过滤条件的输入
        /// </summary>
        public Boolean AllowFilter { get; set; }


        /// <summary>
        /// 允许多选数据表
        /// </summary>
        public Boolean AllowMulti { get; set; }

        /// <summary>
        /// 允许的数据类型
        /// </summary>
        public enumDatasetType AllowType { get; set; }

        public IEnumerable<DatasetObjectValue> DatasetObjects
        {
            get
            {
                return this.DatasetObjValDictionary.Values;
            }
        }

        public String[] DatasetNames
        {
            get { 
                // Returns the names in dictionary enumeration order, as a new array on each call.
                return DatasetObjects.Select(r => r.Name).ToArray(); 
            }
        }

        /// <summary>
        /// 获取数据表数目
        /// </summary>
        public int DatasetObjCount
        {
            get
            {
                return this.DatasetObjValDictionary.Count;
            }
        }

        public DatasetObjectValue this[String name]
        {
            // Returns null for an unknown name instead of throwing.
            get { return this.Contains(name) ? this.DatasetObjValDictionary[name] : null; }
        }
        /// <summary>
        /// 判断数据表值枚举类型是否允许
        /// </summary>
        /// <param name="geoObjectType"></param>
        /// <returns></returns>
        public Boolean Allow(enumDatasetType geoObjectType)
        {
            // HasFlag is true only when every bit of the argument is set in AllowType. For
            // example, with AllowType Point|Polygon, Polygon passes, and a combined argument
            // passes only if all its bits are allowed.
            return this.AllowType.HasFlag(geoObjectType);
        }

        /// <summary>
        /// 数据表集合
        /// </summary>
        protected Dictionary<String, DatasetObjectValue> DatasetObjValDictionary { get; set; }

        public GeoObjectValue()
        {
            this.DatasetObjValDictionary = new Dictionary<String, DatasetObjectValue>();
        }
        /// <summary>
        /// Copies the settings, then adds the source's DatasetObjectValue instances themselves, so
        /// changing a Wherecause on the copy also changes it on the source.
        /// </summary>
        public GeoObjectValue(GeoObjectValue geoObjectValue)
            : this()
        {
            this.DefineDataFullPath = geoObjectValue.DefineDataFullPath;
            this.DefineDataName = geoObjectValue.DefineDataName;
            this.AllowMulti = geoObjectValue.AllowMulti;
            this.AllowFilter = geoObjectValue.AllowFilter;
            this.AllowType = geoObjectValue.AllowType;
            foreach(var r in geoObjectValue.DatasetObjects)
            {
                this.AddDatasetObjValue(r);
            }
        }
        public GeoObjectValue(Boolean allowMulti, Boolean allowFilter, enumDatasetType allowType)
            : this()
        {
            this.AllowMulti = allowMulti;
            this.AllowFilter = allowFilter;
            this.AllowType = allowType;
            
        }

        /// <summary>
        /// Builds a new selection with AllowType ALL, multi-select and filtering on, using new
        /// entries so the inputs stay unchanged. For a name seen again, two non-blank conditions
        /// are joined with OR, and a blank one on either side clears the condition. For example,
        /// A:"X&gt;1" and A:"Y&lt;2" give "X&gt;1 OR Y&lt;2"; a further A with no condition leaves
        /// an empty string, which later conditions cannot refill. The type of the first entry is
        /// kept.
        /// </summary>
        public static GeoObjectValue Merge(List<GeoObjectValue> geoObjectValues)
        {
            var geoObjectValue = new GeoObjectValue(true, true, enumDatasetType.ALL);
            foreach(var r in geoObjectValues)
            {
                foreach(var dsv in r.DatasetObjects)
                {
                    if (!geoObjectValue.Contains(dsv.Name))
                    {
                        geoObjectValue.AddDatasetObjValue(dsv.Name,dsv.Type,dsv.Wherecause);
                    }
                    else
                    {
                        var c0 = String.IsNullOrWhiteSpace(geoObjectValue[dsv.Name].Wherecause);
                        var c1 = String.IsNullOrWhiteSpace(dsv.Wherecause);
                        if (!c0 && !c1)
                        {
                            geoObjectValue[dsv.Name].Wherecause += " OR " + dsv.Wherecause;
                        }
                        else
                        {
                            geoObjectValue[dsv.Name].Wherecause = "";
                        }
                    }
                }
            }
            return geoObjectValue;
        }
        /// <summary>
        /// 为集合添加数据表名称
        /// </summary>
        /// <param name="name">数据表名称</param>
        public void AddDatasetObjValue(String name, enumDatasetType type, String wherecause = null)
        {
            // A disallowed type is dropped without notice. An existing name is kept as it is, so a
            // second Add with another condition does not replace the first.
            if (!this.Allow(type))
                return;
            if (!this.DatasetObjValDictionary.ContainsKey(name))
            {
                this.DatasetObjValDictionary[name] = new DatasetObjectValue(name, type, wherecause);
            }
        }

        /// <summary>
        /// Stores the given instance itself rather than a copy, under the same type and duplicate
        /// rules as the overload above.
        /// </summary>
        public void AddDatasetObjValue(DatasetObjectValue value)
        {
            if (!this.Allow(value.Type))
                return;
            if (!this.DatasetObjValDictionary.ContainsKey(value.Name))
            {
                this.DatasetObjValDictionary[value.Name] = value;
            }
        }

        /// <summary>
        /// 判断数据表名称是否在集合中
        /// </summary>
        /// <param name="value">数据表值</param>
        /// <returns></returns>
        public Boolean Contains(DatasetObjectValue value)
        {
            return this.Contains(value.Name);
        }

        /// <summary>
        /// 判断数据表名称是否在集合中
        /// </summary>
        /// <param name="name">数据表名称</param>
        /// <returns></returns>
        public Boolean Contains(String name)
        {
            return this.DatasetObjValDictionary.ContainsKey(name);
        }

        public void DelDatasetObjValue(String name)
        {
            if (this.DatasetObjValDictionary.ContainsKey(name))
            {
                this.DatasetObjValDictionary.Remove(name);
            }
        }
        public void Clear()
        {
            this.DatasetObjValDictionary.Clear();
        }

        /// <summary>
        /// Name and Type are fixed at construction; only Wherecause can change, and Merge edits it
        /// in place.
        /// </summary>
        public sealed class DatasetObjectValue
        {
            public String Name { get; }

            public String Wherecause { get; set; }

            public enumDatasetType Type { get; }

            public DatasetObjectValue(String name, enumDatasetType type = enumDatasetType.ALL, String wherecause = null)
            {
                this.Name = name;
                this.Wherecause = wherecause;
                this.Type = type;
            }
        }
    }

}
