/*
 * Links two predefined strings with a table that maps value lists of one to value lists of the
 * other.
 */
using System.Collections.Generic;

namespace Check.Tool.FileSystem
{
    /// <summary>
    /// 字符串相关项
    /// </summary>
    public class TwoStringRelation
    {
        /// <summary>
        /// 相关的两个字符串
        /// </summary>
        public PreDefinedString[] RelatedTwoStrings;
        /// <summary>
        /// 相关项的匹配关系
        /// </summary>
        public Dictionary<List<string>, List<string>> RelationDic;

        /// <summary>
        /// 得到此字符串相关项
        /// </summary>
        public TwoStringRelation()
        {
            RelatedTwoStrings = new PreDefinedString[2];
            // Keys are List<string>, which compare by reference, so a lookup needs the same list
            // instance.
            RelationDic = new Dictionary<List<string>, List<string>>();
        }
    }
}
