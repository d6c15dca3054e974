/*
 * Checks that a chosen part of each matched name equals a chosen part of the nearest matched name
 * of another configured item. ParseParam splits a parameter of the form
 * checkPart<<comparePart/compareFileId into three fields. Execute reads those fields, along with
 * the item's PathStructure, which holds the name segments per path. For each path of the compare
 * item, Execute extracts its part with ParsePartContent. It then looks for this item's paths that
 * are mutually nearest by PathDistance and carry an equal part. Compare paths left without a
 * partner are reported when the item is required, and this item's paths never paired are reported
 * as extra or misnamed. The fields and PathStructure are overwritten on every Execute call.
 */
using DRAMELIO.Tool.FileSystemCheck.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DRAMELIO.Tool.FileSystemCheck.CheckRule
{
    /// <summary>    
    /// 部分一致性检查类。检查文件名的指定部分与关联文件名的指定部分是否一致
    /// 类继承自检查规则设置类CheckRuleBase
    /// </summary> 
    /// <see cref="CheckRuleBase"></see>
    public class CheckRulePartMatch : CheckRuleBase
    {
        #region 变量

        /// <summary>
        /// Part spec for this item's names, the text before "&lt;&lt;".
        /// </summary>
        private string _checkPart = "";
        /// <summary>
        /// Id of the item to compare against, the text after "/".
        /// </summary>
        private string _compareFileId = "";
        /// <summary>
        /// Part spec for the compare item's names, between "&lt;&lt;" and "/".
        /// </summary>
        private string _comparePart = "";

        #endregion

        /// <summary>
        /// 构造函数（传检查参数 部分一致性检查参数）
        /// </summary>
        public CheckRulePartMatch()
        {
            CheckType = "部分一致性";
        }

        public override bool Execute(FileStructure fileStructure, Dictionary<string, List<FileStructure>> allFileStructure, List<RuleParam> ruleParams, Dictionary<string, EnumValue> enumValues, out List<string> checkOpinion, out List<string> matchPath, out List<string> exceptionInfo)
        {
            checkOpinion = new List<string>();
            matchPath = new List<string>();
            exceptionInfo = new List<string>();

            // False only for an unmatched item; every other exit returns true.
            if (!fileStructure.Matched)
            {
                return false;
            }
            // Requires fileStructure.Id to be a key of allFileStructure with at least one entry.
            // This runs before the category check, so PathStructure is replaced even when this
            // rule does not apply.
            PathStructure = allFileStructure[fileStructure.Id][0].PathStructure;

            //比如使用类型为数量类型
            if (!CheckType.Equals(fileStructure.CheckRuleCategory))
            {
                return true;
            }

            //解析检查规则参数
            if (!ParseParam(fileStructure.CheckParam, out exceptionInfo))
            {
                exceptionInfo.Add(fileStructure.Id + "、" + CheckType + "检查参数“" + fileStructure.CheckParam + "”非法");

                OutLogAction?.Invoke("【警告】：" + fileStructure.Id + "、" + CheckType + "检查参数“" + fileStructure.CheckParam + "”非法");
                return true;
            }

            //查找关联的文件是否一致
            if (!allFileStructure.ContainsKey(_compareFileId ?? ""))
            {
                exceptionInfo.Add(fileStructure.Id + "、" + CheckType + "检查参数“" + fileStructure.CheckParam + "”非法，未在配置文件中找打文件Id为“" + _compareFileId + "”的文件 ");

                OutLogAction?.Invoke("【警告】：" + fileStructure.Id + "、" + CheckType + "检查参数“" + fileStructure.CheckParam + "”非法，未在配置文件中找打文件Id为“" + _compareFileId + "”的文件 ");

                return true;
            }

            //拿到配置的目标的结构信息
            FileStructure compareFileStructure = allFileStructure[_compareFileId][0];

            //错误描述
            string errorDescribe = string.IsNullOrWhiteSpace(fileStructure.ErrorDescribe) ? "" : "<font color='DodgerBlue'>（" + fileStructure.ErrorDescribe + "）</font>";

            //配置对象与匹配到的地址的结构
            Dictionary<string, Dictionary<string, int>> comparePath = new Dictionary<string, Dictionary<string, int>>();
            // For each distinct path of this item, records the compare-item paths nearest to it.
            // This lets a pairing be accepted only when the nearness holds from both sides.
            foreach (var item in fileStructure.GetMatchFiles())
            {
                if (comparePath.ContainsKey(item ?? ""))
                {
                    continue;
                }
                comparePath.Add(item, MatchPath(item, compareFileStructure.GetMatchFiles()));
            }
            List<string> findCheckPath = new List<string>();//离本文件最近的与本文件部分匹配的文件
            // The compare side walks the keys of the compare item's PathStructure, so only paths
            // with recorded name segments take part.
            foreach (var compareStructItem in compareFileStructure.PathStructure)
            {
                // If the compare part cannot be extracted, the path is skipped after its
                // exceptions are kept. It then yields no "not found" opinion of its own.
                if (!ParsePartContent(compareStructItem.Key, compareStructItem.Value, _comparePart, out string compareVal, out List<string> exceptionInfoList))
                {
                    exceptionInfo.AddRange(exceptionInfoList);
                    continue;
                }
                List<string> matchList = new List<string>();
                // These are the paths of this item that lie nearest to this compare path.
                Dictionary<string, int> otherPathDistances = MatchPath(compareStructItem.Key, fileStructure.GetMatchFiles());
                foreach (var otherPathDistance in otherPathDistances)
                {
                    // The pair is kept only if the compare path is also among the nearest for this
                    // path. If own path A is closest to X, but X is closest to some other path,
                    // then A and X are not paired.
                    if (!comparePath.ContainsKey(otherPathDistance.Key ?? "") || !comparePath[otherPathDistance.Key].ContainsKey(compareStructItem.Key ?? ""))
                    {
                        continue;
                    }
                    // Reads this item's segments from PathStructure, which must hold an entry for
                    // every matched path reaching this point.
                    if (!ParsePartContent(otherPathDistance.Key, PathStructure[otherPathDistance.Key], _checkPart, out string otherVal, out List<string> exceptionInfoList2))
                    {
                        exceptionInfo.AddRange(exceptionInfoList2);
                        continue;
                    }
                    // The comparison is an ordinal, case-sensitive string equality.
                    if (!otherVal.Equals(compareVal))
                    {
                        continue;
                    }
                    matchList.Add(otherPathDistance.Key);
                    findCheckPath.Add(otherPathDistance.Key);
                }
                // Only when the item is required (IsExist "1") does a compare path with no equal
                // partner produce an opinion.
                if ("1".Equals(fileStructure.IsExist) && matchList.Count < 1)
                {
                    checkOpinion.Add("[" + compareStructItem.Key + "]，未找到与之部分一致的文件或目录" + errorDescribe);
                }
            }

            // Any matched path never paired is reported. This includes paths whose part could not
            // be parsed and paths with no compare neighbour at all.
            foreach (var path in fileStructure.GetMatchFiles())
            {
                if (findCheckPath.Contains(path))
                {
                    continue;
                }
                checkOpinion.Add("[" + path + "]，文件多余或命名错误" + errorDescribe);
            }
            return true;
        }

        /// <summary>
        /// 将规则检查参数解析成程序可执行的参数
        /// </summary>
        /// <param name="param"></param>
        /// <param name="exceptionInfo"></param>
        /// <returns></returns>
        public override bool ParseParam(string param, out List<string> exceptionInfo)
        {
            exceptionInfo = new List<string>();
            if (string.IsNullOrWhiteSpace(param) || !param.Contains("<<") || !param.Contains("/"))
            {
                return false;
            }
            // Three forms pass. First, segment index with an optional substring, e.g. "2:0-4<<1/5"
            // or "1<<1/5". Second, semicolon lists of segment indexes, e.g. "1;2<<3/5". Third, a
            // substring of the whole file name, e.g. "0-3<<0-?<<" style ranges like "0-3<<2-?1/5".
            // The compare id must be digits.
            string pattern = @"^(\d+(([:：]\d+-(\d+|([?？]\d*))))?<<\d+([:：]\d+-(\d+|([?？]\d*)))?/\d+)$|^(\d+([;；]\d+)*<<\d+([;；]\d+)*/\d+)$|^(\d+-((\d+)|([?？]\d*))<<\d+-((\d+)|([?？]\d*))/\d+)$";
            if (!Regex.IsMatch(param, pattern))
            {
                return false;
            }
            // "2:0-4<<1/5" gives _checkPart "2:0-4". The remainder "1/5" is then split into
            // _comparePart "1" and _compareFileId "5".
            string[] values = param.Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 2)
            {
                return false;
            }
            _checkPart = values[0];
            //确定对比文件
            string[] comVals = values[1].Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
            if (comVals.Length != 2)
            {
                return false;
            }
            _compareFileId = comVals[1];
            _comparePart = comVals[0];
            return true;
        }

        /// <summary>
        /// 解析文件名到的部分
        /// 数据格式：
        ///     1:1-1:?
        ///     1-1?
        ///     1;2;3
        /// </summary>
        /// <param name="path"></param>
        /// <param name="exceptionInfo"></param>
        /// <returns></returns>
        private bool ParsePartContent(string path, List<PathNameStructure> pathNameStructures, string parseParam, out string parseResult, out List<string> exceptionInfo)
        {

            parseResult = "";
            exceptionInfo = new List<string>();
            // The file name is taken without its extension, and only the dash form uses it. The
            // other forms read segment contents from pathNameStructures.
            string pathName = Path.GetFileNameWithoutExtension(path);
            if (parseParam.Contains(":") || parseParam.Contains("："))
            {
                string[] indexArr = parseParam.Split(new string[] { ":", "：" }, StringSplitOptions.RemoveEmptyEntries);
                // Segments are found by string equality on StructureIndex, so "01" does not find a
                // segment indexed "1".
                PathNameStructure pathNameStructure = pathNameStructures.Find(v => v.StructureIndex.Equals(indexArr[0]));
                if (pathNameStructure == null)
                {
                    exceptionInfo.Add("[" + path + "]，参数：" + parseParam + "配置错误，未能正确获取检查部分");
                    OutLogAction?.Invoke("【警告】：[" + path + "]，参数：" + parseParam + "配置错误，未能正确获取检查部分");

                    return false;
                }
                string content = pathNameStructure.Content;
                string[] subItem = indexArr[1].Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);

                int beginIndex = int.Parse(subItem[0]);
                // ParseEndIndex returns a length for a plain number, but a position for the "?"
                // forms, which is why begin is subtracted next.
                int endIndex = ParseEndIndex(content, subItem[1]);
                if (subItem[1].Contains("?") || subItem[1].Contains("？"))
                {
                    // With content "ABCDEFG" and "1:2-?1", the end is 7-1=6 and the length is
                    // 6-2=4, so Substring gives "CDEF". With "1:2-3", the length is 3 and the
                    // result is "CDE".
                    endIndex -= beginIndex;
                }
                // Rejects a negative length or a range running past the end of the content. For
                // example, "1:5-3" on a 7-character segment needs 8 characters.
                if (endIndex < 0 || content.Length < beginIndex + endIndex)
                {
                    exceptionInfo.Add("[" + path + "]，参数：" + parseParam + "配置错误或文件命名错误，未能正确获取检查部分");
                    OutLogAction?.Invoke("【警告】：[" + path + "]，参数：" + parseParam + "配置错误或文件命名错误，未能正确获取检查部分");
                    return false;
                }
                parseResult = content.Substring(beginIndex, endIndex);
                return true;
            }
            else if (parseParam.Contains("-"))
            {
                // Same range rules as above, applied to the whole file name. "0-?" takes the full
                // name, and "2-?" takes everything from index 2.
                string[] subItem = parseParam.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
                int beginIndex = int.Parse(subItem[0]);
                int endIndex = ParseEndIndex(pathName, subItem[1]);
                if (subItem[1].Contains("?") || subItem[1].Contains("？"))
                {
                    endIndex -= beginIndex;
                }
                if (endIndex < 0 || pathName.Length < beginIndex + endIndex)
                {
                    exceptionInfo.Add("[" + path + "]，参数：" + parseParam + "配置错误，未能正确获取检查部分");
                    OutLogAction?.Invoke("【警告】：[" + path + "]，参数：" + parseParam + "配置错误，未能正确获取检查部分");
                    return false;
                }
                parseResult = pathName.Substring(beginIndex, endIndex);
                return true;
            }
            else if (parseParam.Contains(";") || parseParam.Contains("；"))
            {
                // Concatenates the listed segments in the given order. Every piece must be an
                // integer naming an existing segment, or the whole extraction fails.
                string[] subArr = parseParam.Split(new string[] { ";", "；" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var part in subArr)
                {
                    if (!int.TryParse(part, out int index))
                    {
                        exceptionInfo.Add("[" + path + "]，参数：" + parseParam + "配置错误，未能正确获取检查部分");
                        OutLogAction?.Invoke("【警告】：[" + path + "]，参数：" + parseParam + "配置错误，未能正确获取检查部分");
                        return false;
                    }
                    PathNameStructure pathNameStructure = pathNameStructures.Find(v => v.StructureIndex.Equals(part));
                    if (pathNameStructure == null)
                    {
                        exceptionInfo.Add("[" + path + "]，参数：" + parseParam + "配置错误，未能正确获取检查部分");
                        OutLogAction?.Invoke("【警告】：[" + path + "]，参数：" + parseParam + "配置错误，未能正确获取检查部分");
                        return false;
                    }
                    parseResult += pathNameStructure.Content;
                }
                return true;
            }
            // A plain number picks one segment's content unchanged.
            if (int.TryParse(parseParam, out int index2))
            {
                PathNameStructure pathNameStructure = pathNameStructures.Find(v => v.StructureIndex.Equals(parseParam));
                if (pathNameStructure == null)
                {
                    exceptionInfo.Add("[" + path + "]，参数：" + parseParam + "配置错误，未能正确获取检查部分");
                    OutLogAction?.Invoke("【警告】：[" + path + "]，参数：" + parseParam + "配置错误，未能正确获取检查部分");
                    return false;
                }
                parseResult = pathNameStructure.Content;
                return true;
            }
            // Any other shape fails without adding an exception message.
            return false;
        }

        /// <summary>
        /// 表达式相关
        /// </summary>
        /// <param name="content"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private int ParseEndIndex(string content, string value)
        {
            // A lone "?" means the end of the content.
            if ("?".Equals(value) || "？".Equals(value))
            {
                return content.Length;
            }
            if (value.Contains("?") || value.Contains("？"))
            {
                // "?k" means k characters before the end. If k cannot be parsed, it counts as 0.
                string[] vals = value.Split(new string[] { "?", "？" }, StringSplitOptions.RemoveEmptyEntries);
                int.TryParse(vals[0], out int index);
                return content.Length - index;
            }
            // A plain number is returned as is and used by the caller as a substring length.
            return int.Parse(value);
        }

        /// <summary>
        /// 匹配相近文件的方法
        /// </summary>
        /// <param name="path"></param>
        /// <param name="comparePathList"></param>
        /// <returns></returns>
        private Dictionary<string, int> MatchPath(string path, List<string> comparePathList)
        {
            Dictionary<string, int> resultDic = new Dictionary<string, int>();
            // The result is empty for a blank path or an empty or null compare list.
            if (!(string.IsNullOrWhiteSpace(path) || !(comparePathList?.Count > 0)))
            {
                int minDistance = int.MaxValue;
                Dictionary<string, int> allResult = new Dictionary<string, int>();
                foreach (var comparePath in comparePathList)
                {
                    int distance = PathDistance(path, comparePath);
                    // A distance of -1, returned for blank paths or paths with no common ancestor,
                    // is below any real distance. When present, it becomes the minimum that is
                    // kept.
                    minDistance = distance > minDistance ? minDistance : distance;
                    if (allResult.ContainsKey(comparePath ?? ""))
                    {
                        continue;
                    }
                    // When a compare path occurs twice, the first occurrence is kept; ties at the
                    // minimum all stay in the result.
                    allResult.Add(comparePath, distance);
                }
                resultDic = allResult.Where(v => v.Value.Equals(minDistance)).ToDictionary(v => v.Key, v => v.Value);
            }
            return resultDic;
        }

        /// <summary>
        /// 获取文件距离（注意指定的距离的计算，
        /// 比如比较的文件与检查的文件在同一个目录下，比那么他们的距离为0）
        /// </summary>
        /// <param name="checkPath">文件1</param>
        /// <param name="comparePath">文件2</param>
        /// <returns></returns>
        private int PathDistance(string checkPath, string comparePath)
        {
            if (string.IsNullOrWhiteSpace(checkPath) || string.IsNullOrWhiteSpace(comparePath))
                return -1;
            // Trailing backslashes are removed so that "D:\a\" and "D:\a" compare equal. This
            // first equality test is case-sensitive, while the ancestor test below ignores case.
            checkPath = ReplaceSuffixChar(checkPath, @"\");
            comparePath = ReplaceSuffixChar(comparePath, @"\");
            if (checkPath.Equals(comparePath))
                return 0;
            // The deeper path (by backslash-separated segments), or comparePath when depths are
            // equal, is walked upward one level per outer step i. The other path is walked upward
            // per inner step j.
            bool lowCheck = checkPath.Split(new char[] { '\\' }).Length > comparePath.Split(new char[] { '\\' }).Length;
            int minLevel = lowCheck ? checkPath.Split(new char[] { '\\' }).Length : comparePath.Split(new char[] { '\\' }).Length;
            string path = lowCheck ? checkPath : comparePath;
            for (int i = 0; i < minLevel; i++)
            {
                path = Path.GetDirectoryName(path);
                string compareStr = lowCheck ? comparePath : checkPath;
                int compareLevel = compareStr.Split(new char[] { '\\' }).Length;
                for (int j = 0; j < compareLevel; j++)
                {
                    // At j equal to 0, an existing directory is its own starting folder, while a
                    // file starts from its parent folder.
                    compareStr = (j == 0 && Directory.Exists(compareStr)) ? compareStr : Path.GetDirectoryName(compareStr);
                    if ((path ?? "").Equals(compareStr, StringComparison.OrdinalIgnoreCase))
                    {
                        // The distance is max(i, j)+1. For example, the files D:\a\b\x.tif and
                        // D:\a\y.tif first share D:\a at i=1, j=0, giving 2. For D:\a\x.tif and
                        // D:\a\y.tif the value is 1, which becomes 0 when both files exist.
                        int dis = i > j ? i + 1 : j + 1;
                        dis = File.Exists(checkPath) && File.Exists(comparePath) && dis == 1 ? 0 : dis;
                        return dis;
                    }
                }
            }
            // No common ancestor was found within the walked levels.
            return -1;
        }

        /// <summary>
        /// 替换字符串尾部的字符
        /// </summary>
        /// <param name="content"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ReplaceSuffixChar(string content, string value)
        {
            // A string no longer than the suffix is returned unchanged, so a lone "\" stays as it
            // is.
            if (string.IsNullOrWhiteSpace(content) || string.IsNullOrWhiteSpace(value) || content.Length < value.Length + 1)
                return content;
            string suffix = content.Substring(content.Length - value.Length);
            // Strips repeated trailing copies, e.g. "D:\a\\\" becomes "D:\a". Once the remainder
            // is no longer than the suffix, the whole remainder is compared, so "\\\\" is reduced
            // to an empty string.
            while (suffix.Equals(value))
            {
                content = content.Substring(0, content.Length - value.Length);
                suffix = content.Length < value.Length + 1 ? content : content.Substring(content.Length - value.Length);
            }
            return content;
        }
    }
}
