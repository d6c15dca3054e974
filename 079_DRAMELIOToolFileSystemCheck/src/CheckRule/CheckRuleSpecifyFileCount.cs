/*
 * Checks each matched directory by counting the paths that other rule entries matched, using a
 * parameter such as ">2,7/8". ParseParam runs before the Matched test here. A compared key also
 * counts when a directory named like the key's last segment exists anywhere below the checked
 * directory. The summed count is compared with the threshold, and a failed bound adds a finding to
 * checkOpinion, while non-directories go to exceptionInfo.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DRAMELIO.Tool.FileSystemCheck.Entity;

namespace DRAMELIO.Tool.FileSystemCheck.CheckRule
{
    public class CheckRuleSpecifyFileCount : CheckRuleBase
    {
        private string _symbol = "";
        private int _threshold = -1;
        private List<string> _compareFileIds = new List<string>();

        public CheckRuleSpecifyFileCount()
        {
            CheckType = "指定文件数量";
        }

        public override bool Execute(FileStructure fileStructure, Dictionary<string, List<FileStructure>> allFileStructure, List<RuleParam> ruleParams, Dictionary<string, EnumValue> enumValues, out List<string> checkOpinion, out List<string> matchPath, out List<string> exceptionInfo)
        {
            checkOpinion = new List<string>();
            matchPath = new List<string>();
            exceptionInfo = new List<string>();
            // Other categories pass untouched. Parsing then fills the fields and replaces
            // exceptionInfo, and only afterwards does an unmatched structure return false.
            if (!CheckType.Equals(fileStructure.CheckRuleCategory))
                return true;

            if (!ParseParam(fileStructure.CheckParam, out exceptionInfo))
            {
                exceptionInfo.Add($"{fileStructure.Id}、{CheckType}检查参数[{fileStructure.CheckParam}]非法，应为：比较符（>、<）数量,文件Id/文件Id");
                OutLogAction?.Invoke($"【警告】：{fileStructure.Id}、{CheckType}检查参数[{fileStructure.CheckParam}]非法，应为：比较符（>、<）数量,文件Id/文件Id");
                return true;
            }

            if (!fileStructure.Matched)
                return false;

            var compareFileStructureList = new Dictionary<string, Dictionary<string, List<string>>>();
            // Ids missing from allFileStructure are skipped, and only the first structure per id
            // is read.
            foreach (var t in _compareFileIds)
            {
                if (allFileStructure.ContainsKey(t))
                    compareFileStructureList.Add(t, allFileStructure[t][0].MatchFileInfos);
            }

            // The description suffix is the same for every directory, so it is built once.
            var errorDescribe = string.IsNullOrWhiteSpace(fileStructure.ErrorDescribe) ? "" : $"<font color='DodgerBlue'>（{fileStructure.ErrorDescribe}）</font>";
            foreach (var path in fileStructure.MatchFileInfos)
            {
                foreach (var item in path.Value)
                {
                    // No IgnoreFileCheck filter is applied here, so every matched path is tested
                    // as a directory.
                    if (!System.IO.Directory.Exists(item))
                    {
                        exceptionInfo.Add($"[{item}]，不是文件夹不能进行[{CheckType}检查]");
                        OutLogAction?.Invoke($"【警告】：[{item}]，不是文件夹不能进行[{CheckType}检查]");
                        continue;
                    }

                    var compareFileStructureDirectoryPath = new List<string>();
                    foreach (var path2 in compareFileStructureList)
                    {
                        foreach (var item2 in path2.Value)
                        {
                            // Counts subdirectories at any depth under item whose name matches the
                            // key's final segment, which EnumerateDirectories treats as a search
                            // pattern. This runs for every key, even one equal to item.
                            var c = System.IO.Directory
                                .EnumerateDirectories(item, Path.GetFileName(item2.Key),
                                    SearchOption.AllDirectories)
                                .Count();
                            // Example: item C:\A and key C:\X\B count when C:\A has a descendant
                            // folder named B, even though the keys differ.
                            if (!item.Equals(item2.Key) && c < 1)
                                continue;
                            compareFileStructureDirectoryPath.AddRange(item2.Value);
                        }
                    }

                    switch (_symbol)
                    {
                        case ">":
                            // With ">2", two collected paths give a finding and three pass. With
                            // "<2", two or more give a finding.
                            if (compareFileStructureDirectoryPath.Count <= _threshold)
                                checkOpinion.Add($"[{item}]，目录下存在文件缺失{errorDescribe}");
                            break;

                        case "<":
                            if (compareFileStructureDirectoryPath.Count >= _threshold)
                                checkOpinion.Add($"[{item}]，目录下存在数据多余{errorDescribe}");
                            break;
                    }
                }
            }

            return true;
        }

        public override bool ParseParam(string param, out List<string> exceptionInfo)
        {
            exceptionInfo = new List<string>();
            // Only ">" or "<" with a count is accepted here, so the threshold comes from the
            // digits between the sign and the comma. It falls back to -1 when they exceed the int
            // range.
            var pattern = @"^([><]\d+[,，]\d+(/\d+)*)$";
            if (!Regex.IsMatch(param, pattern))
                return false;

            if (string.IsNullOrWhiteSpace(param))
                return false;

            if (param.Length < 4)
                return false;

            _symbol = param.Substring(0, 1);
            var index = param.IndexOf(",", System.StringComparison.OrdinalIgnoreCase);
            index = index < 0 ? param.IndexOf("，", System.StringComparison.OrdinalIgnoreCase) : index;
            if (index < 0)
                return false;

            if (!int.TryParse(param.Substring(1, index - 1), out _threshold))
            {
                _threshold = -1;
            }

            var paramValue = param.Substring(index + 1);
            _compareFileIds = paramValue.Split(new[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            return true;
        }
    }
}
