/*
 * Converts between a GeoObjectValue and its string forms. ConvertFromString reads JSON in one of
 * two shapes: a flat object that maps layer name to filter condition, or an object keyed by data
 * name whose values are such maps. The flat shape is tried first, and the nested shape is parsed
 * only when that deserialization throws. In nested input, each data name is resolved to a full
 * path through the check dictionary, and the result is cached for the call. ConvertToString writes
 * a display form when the context's property descriptor reads "UI", otherwise a semicolon-joined
 * persistence form. Neither string form is JSON.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Check;

using Newtonsoft.Json;
using DRAMELIO.Check;
namespace DRAMELIO.Frame.Check.Converter
{
    /// <summary>
    /// 地理对象值JSON转换器
    /// </summary>
    public class GeoObjectValueConverter : IGeoObjectValueConverter
    {

        /// <summary>
        /// 将字符串依据格式解析为地理对象
        /// </summary>
        /// <param name="value">字符串值</param>
        /// <param name="context">属性描述器</param>
        /// <returns>地理对象</returns>
        public GeoObjectValue ConvertFromString(string value, ITypeDescriptorContext context)
        {
            // Blank input returns a default-constructed GeoObjectValue, not one built with the
            // flags and dataset types set on the next line.
            if (string.IsNullOrWhiteSpace(value))
            {
                LogHelper.Debug("关键字为空，无法解析地理对象！", DebugCategory.Debug);
                return new GeoObjectValue();
            }
            // DefineDataName starts empty, so flat JSON input leaves it empty.
            GeoObjectValue geoObjValue = new GeoObjectValue(true, true, enumDatasetType.Dataset | enumDatasetType.Table) { DefineDataName = string.Empty };
            try
            {
                // Flat input such as {"LayerA":"CODE='1'"} yields one dataset, LayerA, with
                // condition CODE='1'. Nested input such as {"DbA":{"LayerA":""}} cannot be read as
                // string values, so Json.NET throws and control moves to the catch.
                Dictionary<string, string> geoObjValueList = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
                foreach (KeyValuePair<string, string> tempValue in geoObjValueList)
                {
                    //如果要素类未勾选，直接跳过
                    if (string.IsNullOrWhiteSpace(tempValue.Key))
                    {
                        // Only the blank entry is skipped; the other layers are still added.
                        LogHelper.Warn("图层名称为空，无法构建地理对象！", DebugCategory.Warn);
                        continue;
                    }

                    //创建地理数据集合对象
                    GeoObjectValue.DatasetObjectValue dsObj = new GeoObjectValue.DatasetObjectValue(tempValue.Key, enumDatasetType.Dataset | enumDatasetType.Table, tempValue.Value);
                    geoObjValue.AddDatasetObjValue(dsObj);
                    LogHelper.Debug("构建地理对象,数据库:空,图层:" + dsObj.Name + ",条件:" + dsObj.Wherecause, DebugCategory.Debug);
                }
            }
            catch (Exception)
            {
                // The second parse has no handler of its own, so malformed JSON that fits neither
                // shape throws out of the method to the caller.
                Dictionary<string, Dictionary<string, string>> geoObjValueList = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(value);
                // Per-call cache from data name to the dictionary Content. A name with no
                // dictionary row is not cached, so it is queried again for every layer beneath it.
                Dictionary<string, string> dictDictMap = new Dictionary<string, string>();
                foreach (var item in geoObjValueList)
                {
                    foreach (KeyValuePair<string, string> tempValue in item.Value)
                    {
                        //判断是否时数据名称
                        if (!string.IsNullOrWhiteSpace(item.Key))
                        {
                            LogHelper.Debug("全局对象" + item.Key, DebugCategory.Debug);
                            if (dictDictMap.ContainsKey(item.Key))
                            {
                                // A cached name reuses its earlier path and skips the database
                                // query.
                                geoObjValue.DefineDataFullPath = dictDictMap[item.Key];
                            }
                            else
                            {
                                List<CheckDictionary> outterDataMap = new DictionaryManager().GetList(s => s.Name.Equals(item.Key, StringComparison.CurrentCultureIgnoreCase));
                                LogHelper.Debug(string.Format("全局对象获取到{0}个。",outterDataMap.Count), DebugCategory.Debug);
                                if (outterDataMap.Count > 0)
                                {
                                    // The first matching row's Content becomes the full path of
                                    // the defined data.
                                    geoObjValue.DefineDataFullPath = outterDataMap[0].Content;
                                    //存入缓存，便于后续使用
                                    dictDictMap.Add(item.Key, outterDataMap[0].Content);
                                    LogHelper.Debug("全局对象" + geoObjValue.DefineDataFullPath, DebugCategory.Debug);
                                }
                            }
                        }
                        // The layer-name check comes after data-name resolution, so a blank layer
                        // key still triggers the path lookup.
                        if (string.IsNullOrWhiteSpace(tempValue.Key))
                        {
                            LogHelper.Warn("图层名称为空，无法构建地理对象！", DebugCategory.Warn);
                            continue;
                        }

                        //创建地理数据集合对象
                        GeoObjectValue.DatasetObjectValue dsObj = new GeoObjectValue.DatasetObjectValue(tempValue.Key, enumDatasetType.Dataset | enumDatasetType.Table, tempValue.Value);
                        // DefineDataName and DefineDataFullPath are single values overwritten per
                        // entry, while datasets accumulate. For example,
                        // {"A":{"L1":""},"B":{"L2":""}} ends with DefineDataName "B" and both L1
                        // and L2. If B has no dictionary row, the path stays A's.
                        geoObjValue.DefineDataName = item.Key;
                        geoObjValue.AddDatasetObjValue(dsObj);
                        LogHelper.Debug("构建地理对象,数据库:" + geoObjValue.DefineDataName + ",图层:" + dsObj.Name + ",条件:" + dsObj.Wherecause, DebugCategory.Debug);
                    }
                }
            }

            return geoObjValue;
        }

        /// <summary>
        /// 地理对象转换为字符串
        /// </summary>
        /// <param name="obj">地理对象</param>
        /// <param name="context">属性描述器，用于指示在哪里调用此字符串解析程序</param>
        /// <returns>地理对象字符串</returns>
        public string ConvertToString(GeoObjectValue obj, ITypeDescriptorContext context)
        {
            // 用于显示
            if (context != null && context.PropertyDescriptor.ToString().Equals("UI"))
            {
                // Display form: datasets L1 (no condition) and L2 (condition X>1) give
                // "L1;L2:X>1".
                List<string> ls = new List<string>();
                foreach (var item in obj.DatasetObjects)
                {
                    if (string.IsNullOrWhiteSpace(item.Wherecause))
                    {
                        // A null name is written as an empty entry, so the separators stay in
                        // place.
                        ls.Add(item.Name??"");
                    }
                    else
                    {
                        // 格式：name:wheresql
                        ls.Add(item.Name + ":" + item.Wherecause);
                    }
                }
                return string.Join(";", ls);
            }
            else
            {
                // 用于持久化

                List<string> list = new List<string> { obj.DefineDataName, obj.DefineDataFullPath, obj.AllowType.ToString(), obj.AllowMulti.ToString(), obj.AllowFilter.ToString() };
                // Persistence form: five header fields come first (data name, full path, and the
                // three Allow flags), then one name@condition@type entry per dataset. An empty
                // condition gives an entry like "L1@@" followed by the type. Null header values
                // are joined as empty text.
                foreach (var item in obj.DatasetObjects)
                {
                    list.Add(string.Format("{0}@{1}@{2}", item.Name, item.Wherecause, item.Type));
                }

                return string.Join(";", list);
            }
        }
    }
}
