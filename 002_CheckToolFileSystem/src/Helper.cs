/*
 * Static helpers for file names, regex building, paths and string relations. CreateRegex and
 * CreateSubRegex split a rule pattern into segments by ConstValues.Splitor.NormalSplitor and join
 * them into one regex. A segment wrapped in '|' is replaced by the regex of the predefined string
 * with that exact name, stripped of its own ^ and $, and any other segment is copied as is.
 * CreateSubRegex also wraps a chosen segment in parentheses, so GetMatchedPart can pull that part
 * out of a match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Check.Tool.FileSystem
{
    public static class Helper
    {
        public static string GetFileNameWithoutExtension(string s)
        {
            // Takes the text before the first dot and ignores leading dots: "a.b.c" gives "a" and
            // ".env" gives "env". A name made only of dots leaves nothing to index and throws.
            return Path.GetFileName(s).Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[0];
        }
        public static string GetExtension(string s)
        {
            var t = Path.GetFileName(s);
            var s1 = t.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[0];
            // Removes the first dot-free segment and keeps the rest: "a.tar.gz" gives ".tar.gz",
            // and a name without a dot gives an empty string.
            return t.Remove(t.IndexOf(s1, StringComparison.Ordinal), s1.Length);
        }

        public static string CreateRegex(string patternStr, IEnumerable<PreDefinedString> preDefinedStrings, MatchTypeEnum mte)
        {
            string regex = "";
            var strs = patternStr.Split(ConstValues.Splitor.NormalSplitor, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < strs.Length; i++)
            {
                var s = strs[i];
                if (IsPredefineString(s))
                {
                    //获取s所代表的真正正则
                    var find = preDefinedStrings.Where(p => p.Name == s);
                    if(!find.Any()) {
                        throw new Exception($"构建正则表达式时未找到预定义字符串[{s}]");
                    }
                    var stringPattern = find.ElementAt(0);
                    var res = stringPattern.Regex;
                    if (res.StartsWith("^"))
                    {
                        res = res.Substring(1, res.Length - 1);
                    }
                    if (stringPattern.Regex.EndsWith("$"))
                    {
                        res = res.Substring(0, res.Length - 1);
                    }

                    regex +=res;
                }
                else
                {
                    regex += s;
                }
            }
            // Anchors are stripped from the pieces so they can be joined, and with 精确 the whole
            // result is anchored once. Example: segments |Y|, _ and \d+, with |Y| defined as
            // ^\d{4}$, give ^\d{4}_\d+$.
            if (mte == MatchTypeEnum.精确) return $"^{regex}$";
            return regex;
        }
        public static bool IsPredefineString(this string str)
        {
            // A lone "|" also counts, since it both starts and ends with the bar.
            return str.StartsWith("|") && str.EndsWith("|");
        }

        /// <summary>
        /// 从一段正则中抽取指定的小段正则匹配的部分
        /// </summary>
        /// <param name="patternStr">原始正则</param>
        /// <param name="subPattern">子正则</param>
        /// <returns></returns>
        public static string CreateSubRegex(string patternStr, string subPattern, IEnumerable<PreDefinedString> preDefinedStrings, MatchTypeEnum mte)
        {
            string regex = "";
            var strs = patternStr.Split(ConstValues.Splitor.NormalSplitor, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < strs.Length; i++)
            {
                var s = strs[i];
                // Every segment equal to subPattern is wrapped. Group 1 is the first such segment
                // only if no earlier segment brings capturing parentheses of its own.
                if(s == subPattern)
                {
                    regex += "(";
                }
                if (IsPredefineString(s))
                {
                    //获取s所代表的真正正则
                    var find = preDefinedStrings.Where(p => p.Name == s);
                    if(!find.Any()) {
                        throw new Exception($"构建正则表达式时未找到预定义字符串[{s}]");
                    }
                    var stringPattern = find.ElementAt(0);
                    var res = stringPattern.Regex;
                    if (res.StartsWith("^")) {
                        res = res.Substring(1, res.Length - 1);
                    }
                    if (stringPattern.Regex.EndsWith("$")) {
                        res = res.Substring(0, res.Length - 1);
                    }

                    regex += res;
                }
                else
                {
                    regex += s;
                }
                if(s == subPattern) {
                    regex += ")";
                }
            }
            if (mte == MatchTypeEnum.精确) return $"^{regex}$";
            return regex;
        }

        /// <summary>
        /// 抽取匹配子段，返回其中包含的第一段子串
        /// </summary>
        /// <param name="strToMatch"></param>
        /// <param name="regex"></param>
        /// <returns></returns>
        public static string GetMatchedPart(this string strToMatch, string regex)
        {
            var match = Regex.Match(strToMatch, regex);
            // A pattern without a capture group, or a failed match, yields an empty string.
            if (match.Groups.Count < 2) return string.Empty;
            return match.Groups[1].Value;
        }
        public static bool IsFatherPathOf(this string fatherPath, string sonPath)
        {
            if(string.IsNullOrEmpty(fatherPath) || string.IsNullOrEmpty(sonPath)) {
                throw new Exception("判断是否是父路径时，路径不能为空");
            }
            // Compares whole path components and splits on both / and \. So a/b is a father of
            // a\b\c but not of a/bc, and never of itself; the comparison is case-sensitive.
            var fatherStrings = fatherPath.Split(new char [] {'/','\\'},StringSplitOptions.RemoveEmptyEntries);
            var sonStrings = sonPath.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (sonStrings.Length <= fatherStrings.Length)
                return false;
            //当子路径以父路径中的所有节点开头
            if (fatherStrings.SequenceEqual(sonStrings.Take(fatherStrings.Length)))
                return true;
            return false;
        }
        /// <summary>
        /// 判断字符串firstString的值=firstValue和字符串secondString的值=secondValue是否符合字符串关系表中的约定
        /// </summary>
        public static bool IsMatchWithTwoStringRelation(IEnumerable<TwoStringRelation> allTwoStringRelations,string firstString, string firstValue, string secondString, string secondValue)
        {
            // The first relation whose two named strings include both names is used.
            var stringRelation = allTwoStringRelations.Where(stringrelation => {
                var strs = stringrelation.RelatedTwoStrings.Select(s => s.Name);
                return strs.Contains(firstString) && strs.Contains(secondString);
            }).FirstOrDefault();
            if(stringRelation == null) throw new Exception($"字符串关系中并未定义[{firstString}]、[{secondString}]两字符串的关系");
            var keyValue = string.Empty;
            var valueValue = string.Empty;
            // keyValue always belongs to the relation's first string, so the lookup works
            // whichever name the caller passes first.
            if (stringRelation.RelatedTwoStrings[0].Name == firstString)
            {
                keyValue = firstValue;
                valueValue = secondValue;
            }
            else
            {
                keyValue = secondValue;
                valueValue = firstValue;
            }
            // True when any entry's Key contains keyValue and that entry's Value contains
            // valueValue.
            return stringRelation.RelationDic.Any(kvpair => kvpair.Key.Contains(keyValue) && kvpair.Value.Contains(valueValue));
        }
    }
}
