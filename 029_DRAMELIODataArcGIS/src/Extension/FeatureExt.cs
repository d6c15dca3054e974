/*
 * Compares two features attribute by attribute and reads a value by field name. Each EqualTo
 * overload looks every field up in both features, by the same name for the list forms or by a key
 * and its mapped name for the dictionary forms. It skips any field missing from either side and
 * compares the values' ToString text. One list form also treats blank text as a NULL token and
 * lets two listed default values match. The message form keeps checking after a mismatch so it can
 * report every differing pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Data.ArcGIS.Extension
{
    /// <summary>
    /// IFeature的扩展类
    /// </summary>
    /// <remarks>
    /// 2014-05-29,修正EqualTo方法含有NULL值可能导致判断出来两个IFeature相等的BUG
    /// </remarks>
    public static class FeatureExt
    {
        /// <summary>
        /// 判断两个Feature是否相同,比较的是这两个Feature的值是否相同
        /// </summary>
        /// <param name="feature1">要比较Feature</param>
        /// <param name="feature2">要被比较的Feature</param>
        /// <param name="compareFields">进行比较的字段列表</param>
        /// <returns>true相同,false不同</returns>
        public static bool EqualTo(this IFeature feature1, IFeature feature2, IList<string> compareFields)
        {
            // An empty field list, or one whose names are absent from either feature, leaves
            // nothing to compare and yields true.
            foreach (string fieldName1 in compareFields)
            {
                int index1 = feature1.Fields.FindField(fieldName1);
                int index2 = feature2.Fields.FindField(fieldName1);
                //字段不存在
                if (index1 < 0 || index2 < 0) continue;
                // Values are compared as text with ordinal, case-sensitive equality, so
                // differently typed values with the same text count as equal.
                string v1 = feature1.get_Value(index1).ToString();
                string v2 = feature2.get_Value(index2).ToString();
                // Returns at the first differing field; later fields are not read.
                if (v1 != v2) return false;
            }
            return true;
        }

        /// <summary>
        /// 判断两个Feature是否相同,比较的是这两个Feature的值是否相同
        /// </summary>
        /// <param name="feature1">要比较Feature</param>
        /// <param name="feature2">要被比较的Feature</param>
        /// <param name="compareFields">进行比较的字段列表</param>
        /// <param name="defaultValueArray">默认值为空</param>
        /// <returns>true相同,false不同</returns>
        public static bool EqualTo(this IFeature feature1, IFeature feature2, IList<string> compareFields, string[] defaultValueArray)
        {
            foreach (string fieldName1 in compareFields)
            {
                int index1 = feature1.Fields.FindField(fieldName1);
                int index2 = feature2.Fields.FindField(fieldName1);
                //字段不存在
                if (index1 < 0 || index2 < 0) continue;
                string v1 = feature1.get_Value(index1).ToString();
                string v2 = feature2.get_Value(index2).ToString();
                //如果为空或者空格,则认为属性的值为NULL值
                if (string.IsNullOrWhiteSpace(v1)) v1 = "NULL";
                // Blank or whitespace text on either side becomes the token NULL, so a blank value
                // also matches a stored literal NULL text.
                if (string.IsNullOrWhiteSpace(v2)) v2 = "NULL";
                //如果都为NULL值,或者如果两个值完全相同,则认为属性相同
                if (v1.Equals(v2)) continue;
                //如果两个字段的值都为默认值,也认为相等
                if (defaultValueArray.Contains(v1) && defaultValueArray.Contains(v2)) continue;

                // Reached only when the texts differ and not both are in defaultValueArray; with
                // defaults {"0", "NULL"}, a 0 against an empty value counts as equal because the
                // empty one became NULL above.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断两个Feature是否相同,比较的是这两个Feature的值是否相同
        /// </summary>
        /// <param name="feature1">要比较Feature</param>
        /// <param name="feature2">要被比较的Feature</param>
        /// <param name="compareFieldMaps">进行比较的字段列表</param>
        /// <returns>true相同,false不同</returns>
        public static bool EqualTo(this IFeature feature1, IFeature feature2, Dictionary<string, string> compareFieldMaps)
        {
            foreach (string fieldName1 in compareFieldMaps.Keys)
            {
                int index1 = feature1.Fields.FindField(fieldName1);
                // The key names the field in feature1 and its value names the field in feature2,
                // so the two features may use different field names.
                int index2 = feature2.Fields.FindField(compareFieldMaps[fieldName1]);
                if (index1 < 0 || index2 < 0) continue;
                string v1 = feature1.get_Value(index1).ToString();
                string v2 = feature2.get_Value(index2).ToString();
                if (v1 != v2) return false;
            }
            return true;
        }

        /// <summary>
        /// 判断两个Feature是否相同,比较的是这两个Feature的值是否相同
        /// </summary>
        /// <param name="feature1">要比较Feature</param>
        /// <param name="feature2">要被比较的Feature</param>
        /// <param name="compareFieldMaps">进行比较的字段列表</param>
        /// <param name="noEqualMes">不相等的具体消息描述</param>
        /// <returns>true相同,false不同</returns>
        public static bool EqualTo(this IFeature feature1, IFeature feature2, Dictionary<string, string> compareFieldMaps, out string noEqualMes)
        {
            bool reulst = true;
            System.Collections.Generic.List<string> noEqualMesList = new System.Collections.Generic.List<string>();
            foreach (string fieldName1 in compareFieldMaps.Keys)
            {
                int index1 = feature1.Fields.FindField(fieldName1);
                int index2 = feature2.Fields.FindField(compareFieldMaps[fieldName1]);
                if (index1 < 0 || index2 < 0) continue;
                string v1 = feature1.get_Value(index1).ToString();
                string v2 = feature2.get_Value(index2).ToString();
                // Unlike the other overloads, a mismatch only records a message and the loop
                // continues, so every mapped pair is checked.
                if (v1 != v2)
                {
                    reulst = false;
                    noEqualMesList.Add("(字段[" + fieldName1 + "]与字段[" + compareFieldMaps[fieldName1] + "]应对应，但值分别为[" + v1 + "]和[" + v2 + "])");
                }
            }
            // Messages are joined with 、; when no pair differs, noEqualMes is an empty string and
            // the result stays true.
            noEqualMes = string.Join("、", noEqualMesList);
            return reulst;
        }

        /// <summary>
        /// 使用字段名获取字段值的绑定方法,如果不存在,报出异常
        /// </summary>
        /// <param name="feature">ArcGIS的对象</param>
        /// <param name="fieldName">字段名称</param>
        /// <returns>匹配到的值</returns>
        public static object GetValue(this IFeature feature, string fieldName)
        {
            // The name is looked up through the feature's table; a missing field raises an
            // exception naming the dataset instead of returning a value.
            int index = feature.Table.FindField(fieldName);
            if (index < 0)
            {
                throw new Exception(((IDataset)feature.Table).Name + "中不存在字段" + fieldName);
            }
            return feature.get_Value(index);
        }
    }
}
