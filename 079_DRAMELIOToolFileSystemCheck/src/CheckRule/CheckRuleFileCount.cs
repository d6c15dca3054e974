/*
 * Checks how many paths the earlier matching step grouped under each key of MatchFileInfos,
 * compared against a parameter such as ">0", "=1" or "<4". Unlike the child-count rule, it reads
 * no disk and compares one count per group. Execute returns false for unmatched items and true
 * without checking for other categories. It calls ParseParam to fill the symbol and threshold
 * fields before the loop that compares each group's count.
 */
using DRAMELIO.Tool.FileSystemCheck.Entity;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DRAMELIO.Tool.FileSystemCheck.CheckRule
{
    /// <summary>   
    /// 文件数目检查类。【&gt;，=，&lt;】
    /// 类继承自检查规则设置类CheckRuleBase
    /// </summary>
    public class CheckRuleFileCount : CheckRuleBase
    {

        /// <summary>
        /// Comparison symbol written by ParseParam: "&gt;", "=" or "&lt;".
        /// </summary>
        private string _symbol = "";
        /// <summary>
        /// Threshold written by ParseParam. It is -1 before a successful parse.
        /// </summary>
        private int _threshold = -1;

        /// <summary>
        /// 构造函数（传“文件数目检查类型”参数）
        /// </summary>
        public CheckRuleFileCount()
        {
            CheckType = "文件数量";
        }

        #region 检查规则

        /// <summary>
        /// 文件数量检查
        /// </summary>
        /// <param name="fileStructure"></param>
        /// <param name="allFileStructure"></param>
        /// <param name="ruleParams"></param>
        /// <param name="enumValues"></param>
        /// <param name="checkOpinion"></param>
        /// <param name="matchPath"></param>
        /// <param name="exceptionInfo"></param>
        /// <returns></returns>
        public override bool Execute(FileStructure fileStructure, Dictionary<string, List<FileStructure>> allFileStructure, List<RuleParam> ruleParams, Dictionary<string, EnumValue> enumValues, out List<string> checkOpinion, out List<string> matchPath, out List<string> exceptionInfo)
        {
            checkOpinion = new List<string>();
            matchPath = new List<string>();
            exceptionInfo = new List<string>();
            // False only for an unmatched item. All other paths through Execute return true,
            // including a bad parameter.
            if (!fileStructure.Matched)
            {
                return false;
            }

            //比如使用类型为文件数目类型
            if (!CheckType.Equals(fileStructure.CheckRuleCategory))
            {
                return true;
            }

            //解析检查规则参数
            if (!ParseParam(fileStructure.CheckParam, out exceptionInfo))
            {
                exceptionInfo.Add(fileStructure.Id + "、" + CheckType + "检查参数非法，应为：比较符（>、=、<）数量");

                OutLogAction?.Invoke("【警告】：" + fileStructure.Id + "、" + CheckType + "检查参数非法，应为：比较符（>、=、<）数量");

                return true;
            }

            //错误描述
            string errorDescribe = string.IsNullOrWhiteSpace(fileStructure.ErrorDescribe) ? "" : "<font color='DodgerBlue'>（" + fileStructure.ErrorDescribe + "）</font>";

            // Each entry is one group of matched paths; its Value count is the number compared,
            // and its Key is named in the opinion.
            foreach (var parentFolderPath in fileStructure.MatchFileInfos)
            {
                //比较数量
                int currentFileCount = parentFolderPath.Value.Count;
                switch (_symbol)
                {
                    case ">":
                        if (currentFileCount <= _threshold)//如果实际 < 默认 生成错误信息
                            checkOpinion.Add(string.Format("[{0}]，目录下文件缺失{1}", parentFolderPath.Key, errorDescribe));
                        break;
                    case "=":
                        if (currentFileCount != _threshold)//如果实际 != 默认 生成错误信息
                            checkOpinion.Add(string.Format("[{0}]，目录下文件数量错误{1}", parentFolderPath.Key, errorDescribe));
                        break;
                    case "<":
                        // "<" is strict: with "<3", a group of 3 paths already counts as too many.
                        if (currentFileCount >= _threshold)//如果实际 > 默认 生成错误信息
                            checkOpinion.Add(string.Format("[{0}]，目录下文件多余{1}", parentFolderPath.Key, errorDescribe));
                        break;
                    default:
                        break;
                }
            }

            return true;
        }

        public override bool ParseParam(string param, out List<string> exceptionInfo)
        {
            exceptionInfo = new List<string>();
            List<string> symbols = new List<string>() { ">", "=", "<" };

            //检查参数是否合法：比较符号（大于、小于、等于）只有一个，后接数量

            //组合检查参数中间不能添加分隔符
            string pattern = @"^([>=<]\d+)$";
            // Accepts a single symbol immediately followed by digits, such as "=12". The remaining
            // checks only matter for values the pattern would already reject.
            if (!Regex.IsMatch(param, pattern))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(param))
            {
                return false;
            }
            if (param.Length < 2)
            {
                return false;
            }
            _symbol = param.Substring(0, 1);
            if (!symbols.Contains(_symbol))
            {
                return false;
            }
            // Digit strings beyond the int range fail here. _threshold goes back to -1 while
            // _symbol keeps the new value.
            if (!int.TryParse(param.Substring(1), out _threshold))
            {
                _threshold = -1;

                return false;
            }
            return true;
        }

        #endregion
    }
}
