/*
 * Checks each matched directory against the paths that other rule entries matched under that same
 * directory key, using a parameter such as ">3,12/15" or "=?,12". Execute parses the parameter on
 * every call into the three fields. For each compared id it then gathers the MatchFileInfos of
 * that id's first structure. For each directory path it collects the compared paths stored under a
 * key equal to that directory. ">" and "<" compare how many there are with the threshold, while
 * "=" reports each non-ignored top-level entry that is not among them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DRAMELIO.Tool.FileSystemCheck.Entity;

namespace DRAMELIO.Tool.FileSystemCheck.CheckRule
{
    public class CheckRuleSpecifyFile : CheckRuleBase
    {
        /// <summary>
        /// Comparison sign taken from the first character of the parameter: "&gt;", "&lt;" or "=".
        /// </summary>
        private string _symbol = "";
        /// <summary>
        /// Count bound for "&gt;" and "&lt;". It stays -1 for "=" because the text before the comma
        /// is a question mark, which int.TryParse rejects.
        /// </summary>
        private int _threshold = -1;
        /// <summary>
        /// Ids of the rule entries to compare with, used as keys of allFileStructure. Ids not
        /// present there are skipped.
        /// </summary>
        private List<string> _compareFileIds = new List<string>();

        public CheckRuleSpecifyFile()
        {
            CheckType = "包含指定文件";
        }

        public override bool Execute(FileStructure fileStructure, Dictionary<string, List<FileStructure>> allFileStructure, List<RuleParam> ruleParams, Dictionary<string, EnumValue> enumValues, out List<string> checkOpinion, out List<string> matchPath, out List<string> exceptionInfo)
        {
            checkOpinion = new List<string>();
            matchPath = new List<string>();
            exceptionInfo = new List<string>();
            // An unmatched structure reports failure, while one of another category is not this
            // rule's job and counts as passed.
            if (!fileStructure.Matched) return false;
            if (!CheckType.Equals(fileStructure.CheckRuleCategory)) return true;

            // ParseParam replaces exceptionInfo with its own list and overwrites the fields, so it
            // must run before they are read below. A bad parameter is logged and still returns
            // true.
            if (!ParseParam(fileStructure.CheckParam, out exceptionInfo))
            {
                exceptionInfo.Add($"{fileStructure.Id}、{CheckType}检查参数[{fileStructure.CheckParam}]非法，应为：比较符（=、>、<）数量,文件Id/文件Id");
                OutLogAction?.Invoke($"【警告】：{fileStructure.Id}、{CheckType}检查参数[{fileStructure.CheckParam}]非法，应为：比较符（=、>、<）数量,文件Id/文件Id");
                return true;
            }

            var compareFileStructureList = new Dictionary<string, Dictionary<string, List<string>>>();
            foreach (var t in _compareFileIds)
            {
                // Only the first structure registered for an id is used. Its MatchFileInfos maps a
                // key path to the paths matched under it.
                if (allFileStructure.ContainsKey(t))
                    compareFileStructureList.Add(t, allFileStructure[t][0].MatchFileInfos);
            }

            foreach (var path in fileStructure.MatchFileInfos)
            {
                foreach (var item in path.Value)
                {
                    if (IgnoreFileCheck(item))
                        continue;
                    // Anything that is not an existing directory is reported and skipped, as there
                    // is no folder to compare.
                    if (!System.IO.Directory.Exists(item))
                    {
                        exceptionInfo.Add($"[{item}]，不是文件夹不能进行[{CheckType}检查]");
                        OutLogAction?.Invoke($"【警告】：[{item}]，不是文件夹不能进行[{CheckType}检查]");
                        continue;
                    }

                    // Example: if id 12 matched two paths under key D and id 15 one path under D,
                    // the list for D holds three paths. A key must equal the directory string
                    // exactly.
                    var compareFileStructureDirectoryPath = new List<string>();
                    foreach (var path2 in compareFileStructureList)
                    {
                        foreach (var item2 in path2.Value)
                        {
                            if (!item.Equals(item2.Key))
                                continue;
                            compareFileStructureDirectoryPath.AddRange(item2.Value);
                        }
                    }

                    var errorDescribe = string.IsNullOrWhiteSpace(fileStructure.ErrorDescribe) ? "" : $"<font color='DodgerBlue'>（{fileStructure.ErrorDescribe}）</font>";
                    switch (_symbol)
                    {
                        case ">":
                            // With ">3", three collected paths give 3 <= 3 and so a missing-file
                            // finding, while four pass.
                            if (compareFileStructureDirectoryPath.Count <= _threshold)
                                checkOpinion.Add($"[{item}]，目录下文件缺失{errorDescribe}");
                            break;

                        case "=":
                            // Only direct children are listed, and each must appear verbatim among
                            // the collected paths, so a case or separator difference counts as
                            // extra.
                            var entries = System.IO.Directory.EnumerateFileSystemEntries(item, "*", System.IO.SearchOption.TopDirectoryOnly);
                            foreach (var path3 in entries)
                            {
                                if (IgnoreFileCheck(path3))
                                    continue;
                                if (!compareFileStructureDirectoryPath.Contains(path3))
                                    checkOpinion.Add($"[{item}]，目录下[<font color='OrangeRed'>{System.IO.Path.GetFileName(path3)}</font>]文件多余或命名错误{errorDescribe}");
                            }

                            break;

                        case "<":
                            // With "<3", three or more collected paths give a finding, while zero
                            // to two pass.
                            if (compareFileStructureDirectoryPath.Count >= _threshold)
                                checkOpinion.Add($"[{item}]，目录下存在多余或命名错误的文件{errorDescribe}");
                            break;
                    }
                }
            }

            return true;
        }

        public override bool ParseParam(string param, out List<string> exceptionInfo)
        {
            exceptionInfo = new List<string>();
            // Accepts a sign, digits, an ASCII or full-width comma and slash-separated digit ids.
            // It also accepts "=" with an ASCII or full-width question mark in place of the count.
            var pattern = @"^([><]\d+[,，]\d+(/\d+)*)$|^(=[?？][,，]\d+(/\d+)*)$";
            if (!Regex.IsMatch(param, pattern))
                return false;

            if (string.IsNullOrWhiteSpace(param))
                return false;

            if (param.Length < 4)
                return false;

            _symbol = param.Substring(0, 1);
            // The full-width comma is searched only when no ASCII comma exists. The id list after
            // it holds only digits and slashes, so the first comma is the separator.
            var index = param.IndexOf(",", System.StringComparison.OrdinalIgnoreCase);
            index = index < 0 ? param.IndexOf("，", System.StringComparison.OrdinalIgnoreCase) : index;
            if (index < 0)
                return false;

            // Example: ">3,12/15" has the comma at index 2, so Substring(1, 1) is "3" and the ids
            // become 12 and 15.
            if (!int.TryParse(param.Substring(1, index - 1), out _threshold))
            {
                _threshold = -1;
            }

            var paramValue = param.Substring(index + 1);
            _compareFileIds = paramValue.Split(new[] {"/"}, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            return true;
        }
    }
}
