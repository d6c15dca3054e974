/*
 * Matches each top-level entry of the current parent directory against a name pattern split on "/"
 * into sections. A section containing "|" names a rule parameter (bars removed), and any other
 * section is static text. Execute walks the sections in order, with CheckChildRule finding the
 * part of the extension-less name each section matches right after the text already matched, and
 * builds a regex from those parts. An entry whose whole name then matches is added to matchPath,
 * and its per-section parts are stored in the shared PathStructure map keyed by path.
 */
using DRAMELIO.Tool.FileSystemCheck.Entity;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DRAMELIO.Tool.FileSystemCheck.CheckRule
{
    public class CheckRuleStructure : CheckRuleBase
    {
        /// <summary>
        /// Sections in pattern order. Empty sections from doubled slashes are dropped by the split.
        /// </summary>
        private List<string> _sections = new List<string>();

        public CheckRuleStructure()
        {
            CheckType = "分段结构";
        }

        public override bool Execute(FileStructure fileStructure, Dictionary<string, List<FileStructure>> allFileStructure, List<RuleParam> ruleParams, Dictionary<string, EnumValue> enumValues, out List<string> checkOpinion, out List<string> matchPath, out List<string> exceptionInfo)
        {
            checkOpinion = new List<string>();
            matchPath = new List<string>();
            exceptionInfo = new List<string>();
            if (!CheckType.Equals(fileStructure.CheckRuleCategory))
                return true;
            // A blank parameter or one containing whitespace skips the check and still returns
            // true.
            if (!ParseParam(fileStructure.CheckParam, out exceptionInfo))
                return true;

            var entries = System.IO.Directory.EnumerateFileSystemEntries(fileStructure.CurrentCheckParentDirectory, "*",
                System.IO.SearchOption.TopDirectoryOnly);
            int seq = 1;
            foreach (var p in entries)
            {
                seq++;
                if (IgnoreFileCheck(p))
                    continue;
                var pathName = System.IO.Path.GetFileNameWithoutExtension(p);
                var matchedText = "";
                var entryPathNames = new List<PathNameStructure>();
                // Sections recorded earlier for the same path are kept, and this check's sections
                // are appended after them.
                if (PathStructure.ContainsKey(p))
                    entryPathNames = new List<PathNameStructure>(PathStructure[p]);

                int i = 1;
                bool match = true;
                foreach (var section in _sections)
                {
                    // Each section must match at the start of the name right after the text
                    // matched so far. The first failing section rejects the entry.
                    if (!CheckChildRule(System.IO.Path.GetFileNameWithoutExtension(p), matchedText, section,
                            fileStructure.IgnoreCase, ruleParams, enumValues, out var s, out var infos))
                    {
                        exceptionInfo.AddRange(infos);
                        match = false;
                        break;
                    }

                    exceptionInfo.AddRange(infos);
                    // The matched text is added escaped, so a bracket or other regex character in
                    // a file name is matched as itself; a pattern of unknown length is added as is.
                    matchedText += section.Contains("|") && ruleParams.Find(v => section.Replace("|", "").Equals(v.RuleName))?.CheckType == EnumMatchRuleParameter.RegularUnknownLength ? s : Regex.Escape(s);
                    // Records the section name without bars, its one-based position and the text
                    // it matched.
                    entryPathNames.Add(new PathNameStructure(p, section.Replace("|", ""), $"{i}", s));
                    i++;
                }

                if (!match)
                    continue;

                // This whole-name test makes the sections cover the name to its end, and is where
                // an unknown-length pattern is actually checked. Example: sections AB/|No| with No
                // a Regular parameter \d{2} on "AB01" give matchedText "AB01" and pass. On "AB012"
                // the sections give the same text, but the test fails here.
                var pattern = $"^({matchedText})$";

                match = fileStructure.IgnoreCase
                    ? Regex.IsMatch(System.IO.Path.GetFileNameWithoutExtension(p), pattern, RegexOptions.IgnoreCase)
                    : Regex.IsMatch(System.IO.Path.GetFileNameWithoutExtension(p), pattern);

                if (!match)
                    continue;

                matchPath.Add(p);

                // Only entries that pass write to PathStructure, so a failing entry leaves any
                // earlier record unchanged.
                if (PathStructure.ContainsKey(p))
                {
                    PathStructure[p] = entryPathNames;
                }
                else
                {
                    PathStructure.Add(p, entryPathNames);
                }
            }

            entries = null;
            return true;
        }

        public override bool ParseParam(string param, out List<string> exceptionInfo)
        {
            exceptionInfo = new List<string>();
            // Any whitespace in the parameter rejects it. The rest is split on slashes without
            // trimming.
            if (string.IsNullOrWhiteSpace(param))
                return false;
            var pattern = @"^\S+$";
            if (!Regex.IsMatch(param, pattern))
                return false;
            _sections = param.Split(new[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            return true;
        }

        private bool CheckChildRule(string pathName, string matchedText, string sectionName, bool checkCase, List<RuleParam> ruleParams, Dictionary<string, EnumValue> enumValues, out string matchText, out List<string> exceptionInfo)
        {
            matchText = "";
            exceptionInfo = new List<string>();
            // A blank name or section fails the section outright.
            if (string.IsNullOrWhiteSpace(pathName) || string.IsNullOrWhiteSpace(sectionName))
                return false;

            if (!sectionName.Contains("|"))
            {
                return TextRuleParamCheck(pathName, matchedText, sectionName, checkCase, out matchText, out exceptionInfo);
            }

            // The bars are stripped, so "|No|" looks up the parameter named No. The comparison
            // with RuleName is case-sensitive.
            var ruleParam = ruleParams.Find(v => sectionName.Replace("|", "").Equals(v.RuleName));
            if (ruleParam == null)
            {
                exceptionInfo.Add($"规则参数[{sectionName}]为找到，请检查模板文件配置是否正确");
                OutLogAction?.Invoke($"【警告】：规则参数[{sectionName}]未找到，请检查模板文件配置是否正确");
                return false;
            }

            // A parameter of a type not listed below, such as StaticText, leaves match true and
            // matchText empty. The section then passes without consuming any text.
            var match = true;
            switch (ruleParam.CheckType)
            {
                case EnumMatchRuleParameter.Regular:
                    match = RegexRuleParamCheck(pathName, matchedText, checkCase, ruleParam, enumValues, out matchText, out exceptionInfo);
                    break;

                case EnumMatchRuleParameter.EnumValue:
                    match = EnumRuleParamCheck(pathName, matchedText, checkCase, ruleParam, enumValues, out matchText, out exceptionInfo);
                    break;

                case EnumMatchRuleParameter.KayValue:
                    match = KeyValueRuleParamCheck(pathName, matchedText, checkCase, ruleParam, enumValues, out matchText, out exceptionInfo);
                    break;

                case EnumMatchRuleParameter.RegularUnknownLength:
                    // The raw pattern is returned unchecked. Execute appends it unescaped, and the
                    // final whole-name regex tests it.
                    matchText = ruleParam.CheckParam;
                    match = true;
                    break;
            }

            return match;
        }

        private bool TextRuleParamCheck(string pathName, string matchedText, string staticText, bool checkCase, out string matchText, out List<string> exceptionInfo)
        {
            matchText = "";
            exceptionInfo = new List<string>();
            // The checkCase flag carries the caller's IgnoreCase setting, so true means a
            // case-insensitive match.
            var options = checkCase ? RegexOptions.IgnoreCase : RegexOptions.None;
            // The matched prefix (escaped where it came from the file name) and the section are
            // both used as regex, so regex characters in a literal section change the match.
            if (!Regex.IsMatch(pathName, $"^({matchedText + staticText})", options))
                return false;
            // The first test only decides success. This second match captures, in the named group,
            // the text the section itself matched. Example: name "AB_01", prefix "AB" and section
            // "_" yield "_".
            var groupPattern = $"^({matchedText}(?<current>{staticText}))";
            var match = Regex.Match(pathName, groupPattern, options);
            matchText = match.Groups["current"].Value;
            return true;
        }

        private bool RegexRuleParamCheck(string pathName, string matchedText, bool checkCase, RuleParam ruleParam, Dictionary<string, EnumValue> enumValues, out string matchText, out List<string> exceptionInfo)
        {
            matchText = "";
            exceptionInfo = new List<string>();
            var options = checkCase ? RegexOptions.IgnoreCase : RegexOptions.None;
            // The parameter's pattern is inserted raw after the prefix. Example: prefix "AB",
            // pattern \d+ and name "AB123x" capture "123" because the quantifier is greedy.
            if (!Regex.IsMatch(pathName, $"^({matchedText + ruleParam.CheckParam})", options))
                return false;
            var groupPattern = $"^({matchedText}(?<current>{ruleParam.CheckParam}))";
            var match = Regex.Match(pathName, groupPattern, options);
            matchText = match.Groups["current"].Value;
            return true;
        }

        private bool EnumRuleParamCheck(string pathName, string matchedText, bool checkCase, RuleParam ruleParam, Dictionary<string, EnumValue> enumValues, out string matchText, out List<string> exceptionInfo)
        {
            matchText = "";
            exceptionInfo = new List<string>();
            var options = checkCase ? RegexOptions.IgnoreCase : RegexOptions.None;
            var values = new List<string>();
            // The parameter lists groups like "Name:Column|Name2:Column". Each group must split
            // into exactly two parts on an ASCII or full-width colon.
            var enumValueGroups = ruleParam.CheckParam.Split(new[] { "|" }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in enumValueGroups)
            {
                var s = item.Split(new[] { ":", "：" }, System.StringSplitOptions.RemoveEmptyEntries);
                if (s.Length != 2)
                {
                    exceptionInfo.Add($"枚举值参数[{ruleParam.CheckParam}]格式错误，应为“枚举值名称:列名|枚举值名称2:列名”");
                    OutLogAction?.Invoke($"【警告】：枚举值参数[{ruleParam.CheckParam}]格式错误，应为“枚举值名称:列名|枚举值名称2:列名”");
                    return false;
                }

                if (!enumValues.ContainsKey(s[0]))
                {
                    exceptionInfo.Add($"枚举值参数[{ruleParam.CheckParam}]配置错误，未在枚举值表中找到名称为“{s[0]}”的枚举值");
                    OutLogAction?.Invoke($"【警告】：枚举值参数[{ruleParam.CheckParam}]配置错误，未在枚举值表中找到名称为“{s[0]}”的枚举值");
                    return false;
                }

                // Values of every group are joined in order. One unknown name or empty column
                // fails the whole section.
                var v = enumValues[s[0]].GetValues(s[1]);
                if (v.Count < 1)
                {
                    exceptionInfo.Add($"枚举值参数[{ruleParam.CheckParam}]配置错误，未在枚举值表中找到名为“{s[0]}”的枚举值，或枚举值为空");
                    OutLogAction?.Invoke($"【警告】：枚举值参数[{ruleParam.CheckParam}]配置错误，未在枚举值表中找到名为“{s[0]}”的枚举值，或枚举值为空");
                    return false;
                }
                values.AddRange(v);
            }

            // The first value that matches as a prefix wins, so with values "A" then "AB" the name
            // "ABC" takes "A". Values are used as regex, not escaped.
            foreach (var value in values)
            {
                if (!Regex.IsMatch(pathName, $"^({matchedText + value})", options))
                    continue;
                var groupPattern = $"^({matchedText}(?<current>{value}))";
                var match = Regex.Match(pathName, groupPattern, options);
                matchText = match.Groups["current"].Value;
                return true;
            }

            return false;
        }

        private bool KeyValueRuleParamCheck(string pathName, string matchedText, bool checkCase, RuleParam ruleParam, Dictionary<string, EnumValue> enumValues, out string matchText, out List<string> exceptionInfo)
        {
            matchText = "";
            exceptionInfo = new List<string>();
            var options = checkCase ? RegexOptions.IgnoreCase : RegexOptions.None;
            var values = new List<string>();
            // Same flow as the enum check. The text after the colon, semicolons included, is
            // passed as one string to GetValues.
            var enumValueGroups = ruleParam.CheckParam.Split(new[] { "|" }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in enumValueGroups)
            {
                var s = item.Split(new[] { ":", "：" }, System.StringSplitOptions.RemoveEmptyEntries);
                if (s.Length != 2)
                {
                    exceptionInfo.Add($"枚举值参数[{ruleParam.CheckParam}]格式错误，应为“枚举值名称:列名;列名|枚举值名称2:列名2;列名2”");
                    OutLogAction?.Invoke($"【警告】：枚举值参数[{ruleParam.CheckParam}]格式错误，应为“枚举值名称:列名;列名|枚举值名称2:列名2;列名2”");
                    return false;
                }

                if (!enumValues.ContainsKey(s[0]))
                {
                    exceptionInfo.Add($"枚举值参数[{ruleParam.CheckParam}]配置错误，未在枚举值表中找到名称为“{s[0]}”的枚举值");
                    OutLogAction?.Invoke($"【警告】：枚举值参数[{ruleParam.CheckParam}]配置错误，未在枚举值表中找到名称为“{s[0]}”的枚举值");
                    return false;
                }

                var v = enumValues[s[0]].GetValues(s[1]);
                if (v.Count < 1)
                {
                    exceptionInfo.Add($"枚举值参数[{ruleParam.CheckParam}]配置错误，未在枚举值表中找到名称为“{s[0]}”的枚举值，或枚举值为空");
                    OutLogAction?.Invoke($"【警告】：枚举值参数[{ruleParam.CheckParam}]配置错误，未在枚举值表中找到名称为“{s[0]}”的枚举值");
                    return false;
                }
                values.AddRange(v);
            }

            // As in the enum check, list order decides which matching value is taken.
            foreach (var value in values)
            {
                if (!Regex.IsMatch(pathName, $"^({matchedText + value})", options))
                    continue;
                var groupPattern = $"^({matchedText}(?<current>{value}))";
                var match = Regex.Match(pathName, groupPattern, options);
                matchText = match.Groups["current"].Value;
                return true;
            }

            return false;
        }
    }
}
