/*
 * Checks each matched folder by counting its immediate entries, both files and subfolders, against
 * a comparison parameter such as ">3", "=2" or "<10". Execute first returns false for an unmatched
 * item, and returns true untouched for items of another category. It then calls ParseParam, which
 * stores the comparison symbol and number in instance fields for the loop that follows. The loop
 * walks every path in every group of MatchFileInfos and lists each folder's top level on disk. A
 * violation adds a readable opinion line. A missing folder or bad parameter goes to exceptionInfo
 * and the log callback instead.
 */
using DRAMELIO.Tool.FileSystemCheck.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace DRAMELIO.Tool.FileSystemCheck.CheckRule
{
    public class CheckRuleContainsFileCount : CheckRuleBase
    {
        #region 变量

        /// <summary>
        /// Comparison symbol set by ParseParam: one of "&gt;", "=" or "&lt;".
        /// </summary>
        private string _symbol = "";
        /// <summary>
        /// Threshold set by ParseParam. It stays -1 until a parameter parses.
        /// </summary>
        private int _threshold = -1;

        #endregion

        public CheckRuleContainsFileCount()
        {
            CheckType = "子文件数量";
        }

        #region 控制台调用，数量规则检查


        public override bool Execute(FileStructure fileStructure, Dictionary<string, List<FileStructure>> allFileStructure, List<RuleParam> ruleParams, Dictionary<string, EnumValue> enumValues, out List<string> checkOpinion, out List<string> matchPath, out List<string> exceptionInfo)
        {
            checkOpinion = new List<string>();
            matchPath = new List<string>();
            exceptionInfo = new List<string>();
            // An unmatched item returns false. Every other early exit returns true.
            if (!fileStructure.Matched)
            {
                return false;
            }

            //比如使用类型为数量类型
            if (!CheckType.Equals(fileStructure.CheckRuleCategory))
            {
                return true;
            }

            //解析检查规则参数
            if (!ParseParam(fileStructure.CheckParam, out exceptionInfo))
            {
                exceptionInfo.Add(fileStructure.Id + "、" + CheckType + "检查参数“" + fileStructure.CheckParam + "”格式错误，应该为数值");

                OutLogAction?.Invoke("【警告】：" + fileStructure.Id + "、" + CheckType + "检查参数“" + fileStructure.CheckParam + "”格式错误，应该为数值");
                return true;
            }

            //错误描述
            string errorDescribe = string.IsNullOrWhiteSpace(fileStructure.ErrorDescribe) ? "" : "<font color='DodgerBlue'>（" + fileStructure.ErrorDescribe + "）</font>";

            // MatchFileInfos groups matched paths under a key. Each path in a group is counted on
            // its own, while the "=" and "<" messages name the group key rather than the path.
            foreach (var parentFolderPath in fileStructure.MatchFileInfos)
            {
                foreach (var folderPath in parentFolderPath.Value)    //parentFolderPath.Value，过滤完模式匹配之后对应的文件
                {
                    //比较目录下文件数量
                    if (!Directory.Exists(folderPath))
                    {
                        exceptionInfo.Add(string.Format("[{0}]，文件夹不存在不能进行[{1}检查]", folderPath, CheckType));

                        OutLogAction?.Invoke(string.Format("【警告】：[{0}]，文件夹不存在不能进行[{1}检查]", folderPath, CheckType));
                        continue;
                    }
                    // TopDirectoryOnly counts only direct children, so files inside subfolders add
                    // nothing beyond the subfolder itself.
                    string[] filelist = Directory.GetFileSystemEntries(folderPath, "*", SearchOption.TopDirectoryOnly);
                    int filecount = filelist.Length;
                    switch (_symbol)
                    {
                        // ">" means strictly more. With ">3", a folder holding exactly 3 entries
                        // fails because 3 <= 3.
                        case ">":
                            if (filecount <= _threshold)//如果实际 < 默认 生成错误信息
                                checkOpinion.Add(string.Format("[{0}]，目录下存在文件缺失{1}", folderPath, errorDescribe));
                            break;
                        case "=":
                            if (filecount != _threshold)//如果实际 != 默认 生成错误信息
                                checkOpinion.Add(string.Format("[{0}]，目录下文件数量错误{1}", parentFolderPath.Key, errorDescribe));
                            break;
                        // "<" means strictly fewer. With "<5", a folder holding 5 entries fails.
                        case "<":
                            if (filecount >= _threshold)//如果实际 > 默认 生成错误信息
                                checkOpinion.Add(string.Format("[{0}]，目录下存在文件多余只能包含{1}个文件（夹）{2}", parentFolderPath.Key, _threshold, errorDescribe));
                            break;
                        // An unknown symbol cannot occur after a successful parse, so no opinion
                        // is produced here.
                        default:
                            break;
                    }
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
            // The pattern allows exactly one symbol followed by digits with nothing between them.
            // ">3" passes; "> 3", "3" and ">=3" fail. The checks below it add nothing for strings
            // that pass.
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
            // Digits that pass the pattern can still overflow int, e.g. ">99999999999". The
            // threshold is then reset to -1 and the parse fails, though _symbol has already been
            // overwritten.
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
