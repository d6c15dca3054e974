/*
 * Reads a text file of '@'-separated mapping rules, one per line, into MappingRule objects filled
 * by field position. A blank or missing path does not throw: the problem is reported through msg
 * and an empty collection comes back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;

namespace DRAMELIO.Check.RS3D.NGCC
{
    /// <summary>
    /// [要素]-[实体]映射规则
    /// 由@字符构成10段,以@分割，映射规则对象依次包含以下10个属性
    /// FeatureLayerName            @	数据字典要素图层名称
    /// FeatureClassName	        @	要素要素类中文名称
    /// FeatureClassCodeFieldName   @	要素要素类代码字段名称
    /// FeatureClassCode	        @	要素要素类代码
    /// AdditionalMapper            @	A属性值合法字集枚举
    /// EntityLayerName             @	实体层名称
    /// EntityClassNameFieldName    @	实体名称字段名称
    /// EntityClassName	            @	实体名称（基本/组合）
    /// EntityClassCodeFieldName    @	实体编码字段名称
    /// EntityClassCode	            	实体编码
    /// </summary>
    public class MappingRule
    {
        #region 加载方法
        /// <summary>
        /// Returns a read-only wrapper over a new list, so each call gets its own result; msg
        /// starts as the success text and changes only on the two path checks.
        /// </summary>
        public static ReadOnlyCollection<MappingRule> Load(string mappingRuleFileFullName, out string msg)
        {
            msg = "加载映射文件完成";
            List<MappingRule> result = new List<MappingRule>();
            if (string.IsNullOrWhiteSpace(mappingRuleFileFullName))
            {
                msg = "[要素]-[实体]映射规则文件路径为空";
                return new ReadOnlyCollection<MappingRule>(result);
            }
            if (!File.Exists(mappingRuleFileFullName))
            {
                msg = "[要素]-[实体]映射规则文件不存在,文件路径为:" + mappingRuleFileFullName;
                return new ReadOnlyCollection<MappingRule>(result);
            }

            // The file must be written in the encoding that Encoding.Default gives on the running
            // platform, or the text fields decode wrongly.
            using (StreamReader reader = new StreamReader(mappingRuleFileFullName, Encoding.Default))
            {
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    // Blank and whitespace-only lines are skipped.
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        string[] eles = line.Split(new char[] { '@' });
                        // Lines with fewer than 10 fields are dropped without changing msg, and
                        // fields past the tenth are ignored; so a 9-field line is skipped, while
                        // an 11-field line keeps its first 10.
                        if (eles.Length >= 10)
                        {
                            // Fields map by position in the order of the summary above, not the
                            // order the properties are declared in; an empty field gives an empty
                            // string, not null.
                            MappingRule mr = new MappingRule();
                            mr.FeatureLayerName = eles[0];
                            mr.FeatureClassName = eles[1];
                            mr.FeatureClassCodeFieldName = eles[2];
                            mr.FeatureClassCode = eles[3];
                            mr.AdditionalMapper = eles[4];
                            mr.EntityLayerName = eles[5];
                            mr.EntityClassNameFieldName = eles[6];
                            mr.EntityClassName = eles[7];
                            mr.EntityClassCodeFieldName = eles[8];
                            mr.EntityClassCode = eles[9];
                            result.Add(mr);
                        }
                    }
                }
                // A file with no usable line still returns an empty collection with the success
                // message.
                return new ReadOnlyCollection<MappingRule>(result);
            }
        } 
        #endregion
        #region 属性

        /// <summary>
        /// 要素层名称
        /// </summary>
        public string FeatureLayerName { get; set; }

        /// <summary>
        /// 要素要素类代码字段名称
        /// </summary>
        public string FeatureClassCodeFieldName { get; set; }

        /// <summary>
        /// 要素要素类代码
        /// </summary>
        public string FeatureClassCode { get; set; }

        /// <summary>
        /// 要素要素类名称
        /// </summary>
        public string FeatureClassName { get; set; }

        /// <summary>
        /// A属性值合法字集枚举
        /// </summary>
        public string AdditionalMapper { get; set; }

        /// <summary>
        /// 实体层名称
        /// </summary>
        public string EntityLayerName { get; set; }

        /// <summary>
        /// 实体编码字段名称
        /// </summary>
        public string EntityClassCodeFieldName { get; set; }

        /// <summary>
        /// 实体编码
        /// </summary>
        public string EntityClassCode { get; set; }

        /// <summary>
        /// 实体名称字段名称
        /// </summary>
        public string EntityClassNameFieldName { get; set; }
        /// <summary>
        /// 实体名称
        /// </summary>
        public string EntityClassName { get; set; }


        #endregion
    }
}
