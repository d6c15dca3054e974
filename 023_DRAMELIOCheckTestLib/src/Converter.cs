/*
 * Converts two parameter value types to and from single-line strings.
 * FieldCollectionValueConverter handles a table-to-field-names mapping written as
 * "table:f1,f2;table2:f3". TestGeoObjectValueConverter handles a dataset selection written as five
 * header segments followed by one "name@condition@type" segment per dataset, all joined by
 * semicolons. Its non-UI ConvertToString output is the form ConvertFromString reads back, while
 * the "UI" form is only for display.
 */
using System.Linq;
using System.ComponentModel;
using DRAMELIO.Check.Service;
using System.Collections.Generic;

namespace DRAMELIO.Check.TestLib
{
    /// <summary>
    /// 字段数据集参数值转换器
    /// </summary>
    public class FieldCollectionValueConverter : IFieldNameDictionaryValueConverter
    {
        /// <summary>
        /// 从字符串解析得到值对象
        /// </summary>
        /// <param name="value">值的字符串</param>
        /// <param name="context">上下文</param>
        /// <returns>值对象</returns>
        public FieldNameDictionaryValue ConvertFromString(string value, ITypeDescriptorContext context)
        {
            // Blank input returns this empty value, built with the same constructor arguments as a
            // parsed one.
            FieldNameDictionaryValue r = new FieldNameDictionaryValue(true,true);
            if (!string.IsNullOrWhiteSpace(value))
            {
                string[] segments = value.Split(";".ToCharArray());
                foreach (string segment in segments)
                {
                    string[] ss = segment.Split(":".ToCharArray());
                    // Segments without exactly one colon are skipped. For example,
                    // "roads:id,name;bad" gives table "roads" with fields "id" and "name" and
                    // ignores "bad".
                    if (ss.Length == 2)
                    {
                        string tablename = ss[0];
                        string fields = ss[1];
                        string[] fs=fields.Split(",".ToCharArray());
                        foreach (string field in fs)
                        {
                            // Field names are not trimmed, so "id, name" keeps a leading space on
                            // " name". Each field is added on its own under the table name.
                            r.Add(tablename, field);
                        }
                    }
                }
            }
            return r;
        }
        
        /// <summary>
        /// 值对象转字符串
        /// </summary>
        /// <param name="value">值对象</param>
        /// <param name="context">上下文</param>
        /// <returns>转得的字符串</returns>
        public string ConvertToString(FieldNameDictionaryValue value, ITypeDescriptorContext context)
        {
            List<string> r=new List<string>();
            foreach (string tablename in value.TableNames)
            {
                // Mirrors the parser: the fields are joined with commas, the table is prefixed
                // with a colon, and the tables are joined with semicolons.
                string fieldstring = string.Join(",", value[tablename]);
                r.Add(tablename+":"+fieldstring);
            }
            return string.Join(";", r);
        }
    }
    
    /// <summary>
    /// 数据集合参数值转换器
    /// </summary>
    public class TestGeoObjectValueConverter : IGeoObjectValueConverter
    {
        /// <summary>
        /// 从字符串解析得到值对象
        /// </summary>
        /// <param name="value">值字符串</param>
        /// <param name="context">上下文</param>
        /// <returns>值对象</returns>
        public GeoObjectValue ConvertFromString(string value, ITypeDescriptorContext context)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                // Blank input gives a default value that allows multiple datasets and filtering
                // and has the Vector type.
                return new GeoObjectValue(true, true, enumDatasetType.Vector);
            }
            else
            {
                // Segment layout: 0 name, 1 path, 2 allowed type, 3 allow-multi, 4 allow-filter,
                // then dataset segments from index 5.
                string[] segs = value.Split(";".ToCharArray());
                string definedDataName = segs[0];
                string definedDataPath = segs[1];
                enumDatasetType allowType;
                // The TryParse result is ignored, so unrecognised text leaves the enum's zero
                // value; the boolean TryParse calls below leave false in the same way.
                System.Enum.TryParse<enumDatasetType>(segs[2], out allowType);
                bool allowMulti;
                bool.TryParse(segs[3], out allowMulti);
                bool allowFilter;
                bool.TryParse(segs[4], out allowFilter);
                GeoObjectValue refval = new GeoObjectValue(allowMulti,allowFilter,allowType);
                refval.DefineDataName = definedDataName;
                refval.DefineDataFullPath = definedDataPath;
                for (int i = 5; i < segs.Length; i++)
                {
                    string[] us = segs[i].Split("@".ToCharArray());
                    // Dataset segments without exactly three '@'-separated parts are skipped.
                    if (us.Length == 3)
                    {
                        string name = us[0];
                        string cause = us[1];
                        enumDatasetType type;
                        System.Enum.TryParse<enumDatasetType>(us[2], out type);
                        // The constructor takes (name, type, cause), while the text order is
                        // name@cause@type.
                        GeoObjectValue.DatasetObjectValue obj = new GeoObjectValue.DatasetObjectValue(name, type, cause);
                        refval.AddDatasetObjValue(obj);
                    }
                }
                return refval;
            }
        }
        
        /// <summary>
        /// 值对象转字符串
        /// </summary>
        /// <param name="obj">值对象</param>
        /// <param name="context">上下文</param>
        /// <returns>转得的字符串</returns>
        public string ConvertToString(GeoObjectValue obj, ITypeDescriptorContext context)
        {
            // A null value always gives an empty string.
            if (obj == null) return "";
            // A property descriptor whose string form is "UI" selects the display-only form; a
            // null context or any other descriptor gives the round-trip form.
            if (context!=null&&context.PropertyDescriptor.ToString().Equals("UI"))
            {
                List<string> txts = new List<string>();
                foreach (var item in obj.DatasetObjects)
                {
                    // Example: "roads" with no condition gives "roads", and with condition "a>1"
                    // gives "roads:a>1". The entries are joined with semicolons.
                    if (string.IsNullOrWhiteSpace(item.Wherecause))
                    {
                        // A null name becomes an empty entry, so the join still yields one slot
                        // per dataset.
                        txts.Add(item.Name??"");
                    }
                    else
                    {
                        txts.Add(item.Name + ":" + item.Wherecause);
                    }
                }
                return string.Join(";", txts);
            }
            else
            {
                // The order must match the parser's indexes 0 to 4; a change here breaks
                // ConvertFromString.
                List<string> r = new List<string>();
                r.Add(obj.DefineDataName);
                r.Add(obj.DefineDataFullPath);
                r.Add(obj.AllowType.ToString());
                r.Add(obj.AllowMulti.ToString());
                r.Add(obj.AllowFilter.ToString());
                foreach (var item in obj.DatasetObjects)
                {
                    // Uses name@cause@type, the three-part form that the parser splits on '@'.
                    r.Add(string.Format("{0}@{1}@{2}", item.Name, item.Wherecause, item.Type));
                }
                return string.Join(";", r);
            }
        }
    }
}
