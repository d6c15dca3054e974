/*
 * Checks a directory tree against rules read from a configuration file and collects check opinions
 * and exception messages. Execute reads the structure table and groups its rows by Id. It then
 * walks each top-level group with CheckTopFile, which runs each entry's rule in the current
 * directory, intersects the matched paths and recurses into child groups for every kept path.
 * Entries that carry a check condition or did not match are collected per group Id and run by
 * CheckFileVerifyRule once the whole tree has been walked. The static fields carry the root
 * folder, batch flag and log callback from Execute into both helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAMELIO.Tool.FileSystemCheck.CheckRule;
using DRAMELIO.Tool.FileSystemCheck.Entity;

namespace DRAMELIO.Tool.FileSystemCheck
{
    /// <summary>
    /// All members are static, and Execute overwrites the static fields on each call, so they
    /// describe only the latest run.
    /// </summary>
    public class FileSystemCheck
    {
        //目录结果属性名
        public static string FileSystemTableName = "目录结构";
        //规则参数属性名
        public static string RuleParamTableName = "规则参数";
        /// <summary>
        /// Table name passed to EnumValue.ReadEnumValue in Execute.
        /// </summary>
        public static string EnumValueTableName = "枚举值";
        //配置文件路径
        public static string ConfigFile { get; set; }
        //检查根路径
        private static string _CheckRootFolder = "";
        //是否批量检查
        private static bool _IsBatchCheck = false;
        //输出日志方法
        public static Action<string> OutLogAction;

        //检查子目录规则
        //1.同一文件多次匹配父级目录取交集

        /// <summary>
        /// 检查文件系统主函数
        /// </summary>
        /// <param name="rootFolder">被检查对象根目录</param>
        /// <param name="configFile">存放规则的配置文件</param>
        /// <param name="checkOpinion">检查意见</param>
        /// <param name="exceptionInfo">异常信息</param>
        public static void Execute(string rootFolder,string configFile,out List<string> checkOpinion,out List<string> exceptionInfo,Action<string> outLogAction,bool isBatchCheck)
        {
            // Both result lists are created before any check, so the caller gets non-null lists
            // even when Execute returns early or catches an exception.
            checkOpinion = new List<string>();
            exceptionInfo = new List<string>();
            // The statics are set first because CheckTopFile and CheckFileVerifyRule read the root
            // folder, batch flag and log callback from them rather than from parameters.
            ConfigFile = configFile;
            OutLogAction = outLogAction;
            _CheckRootFolder = rootFolder;
            _IsBatchCheck = isBatchCheck;
            //方法日志
            outLogAction?.Invoke($"文件目录结构开始检查...");

            // In single mode the walk starts from the parent of rootFolder (C:\data\proj becomes
            // C:\data), while _CheckRootFolder keeps the full path; batch mode uses rootFolder
            // unchanged.
            rootFolder = isBatchCheck ? rootFolder : Path.GetDirectoryName(rootFolder);
            try
            {
                // The folder existence check applies only in single mode.
                if (!isBatchCheck && !Directory.Exists(rootFolder))
                {
                    exceptionInfo.Add($"检查目录：[{rootFolder}]不存在");
                    //方法日志
                    outLogAction?.Invoke($@"【警告】：检查目录：[{rootFolder}]不存在！");
                    return;
                }

                // Like the other guards, a failed check adds one exception message, logs a warning
                // and returns with checkOpinion empty.
                if (!File.Exists(configFile))
                {
                    exceptionInfo.Add($"配置文件：[{configFile}]不存在");
                    //方法日志
                    outLogAction?.Invoke($@"【警告】：配置文件：[{configFile}]不存在！");
                    return;
                }

                //读取目录结构
                var fileStructures = FileStructure.ReadFileStructure(configFile, outLogAction);
                // An empty result covers both a missing table and an empty one, so the message
                // names both cases.
                if (fileStructures.Count < 1)
                {
                    exceptionInfo.Add($"配置文件[{configFile}]中表[{FileSystemTableName}]不存在或表为空");
                    //方法日志
                    outLogAction?.Invoke($@"【警告】：配置文件[{configFile}]中表[{FileSystemTableName}]不存在或表为空！");
                    return;
                }
                outLogAction?.Invoke($@"配置文件[{FileSystemTableName}]表读取成功！");

                // This grouping by Id is passed by ref into both helpers as their
                // allFileStructures, so rules can see every group, and CheckTopFile writes match
                // state back into its entries.
                var fileStructureGroupById = FileStructure.GroupById(fileStructures);
                var fileStructureTops = new Dictionary<string, List<FileStructure>>();
                foreach (var fileStructure in fileStructureGroupById)
                {
                    // Only the first row of a group decides whether the group is top-level: its
                    // ParentId must be blank or "-1".
                    if (string.IsNullOrWhiteSpace(fileStructure.Value[0].ParentId) || "-1".Equals(fileStructure.Value[0].ParentId))
                    {
                        fileStructureTops.Add(fileStructure.Key, fileStructure.Value);
                    }
                }

                if (fileStructureTops.Count < 1)
                {
                    exceptionInfo.Add($@"配置文件[{configFile}]中表[{RuleParamTableName}]必须存在顶级目录（父级目录为-1或空）");
                    //方法日志
                    outLogAction?.Invoke($@"【警告】：配置文件[{configFile}]中表[{RuleParamTableName}]必须存在顶级目录（父级目录为-1或空）！");
                    return;
                }

                //读取规则参数
                var ruleParams = RuleParam.ReadRuleParams(configFile, outLogAction);
                outLogAction?.Invoke($@"配置文件[{RuleParamTableName}]表读取成功！");
                // The enum values and rule parameters are handed unchanged to every rule's
                // Execute.
                var enumValue = EnumValue.ReadEnumValue(configFile, EnumValueTableName, outLogAction);
                outLogAction?.Invoke($@"配置文件[{EnumValueTableName}]表读取成功！");

                //反射得到所有检查规则
                var checkRules = CheckRuleBase.GetAllExtendClass();
                // A rule is later picked by matching its CheckType to an entry's
                // CheckRuleCategory, so with no rules nothing could be checked.
                if (checkRules.Count < 1)
                {
                    exceptionInfo.Add($@"未找到检查规则，请检查dll是否完整");
                    //方法日志
                    outLogAction?.Invoke($@"【警告】：未找到检查规则，请检查dll是否完整！");
                    return;
                }
                outLogAction?.Invoke($@"检查规则获取成功，开始查找文件...");

                // Keyed by group Id, this receives the entries CheckTopFile defers because they
                // carry a CheckCondition or did not match; it is passed as CheckTopFile's
                // lateExecuteCheckBase.
                var allFileStructures = new Dictionary<string, List<FileStructure>>();
                //开始检查各顶级目录
                foreach (var topFileOption in fileStructureTops.Values)
                {
                    // Only top groups are started here; CheckTopFile recurses into child groups
                    // itself, and each top group starts at the walk root.
                    CheckTopFile(rootFolder, checkRules, topFileOption, ref fileStructureGroupById, ruleParams, enumValue,out var outOpinion, out var outInfo,ref allFileStructures);
                    checkOpinion.AddRange(outOpinion);
                    exceptionInfo.AddRange(outInfo);
                }

                OutLogAction?.Invoke($@"文件目录匹配完成，开始验证文件路径格式是否正确...");
                // The second pass runs only after the whole tree is walked, so deferred rules see
                // the match state CheckTopFile stored for every group.
                foreach (var item in allFileStructures.Values)
                {
                    //第二次遍历规则：1.文件格式规则（z重大项，对应1.10.3.16）2.带黄色背景字段必须存在
                    CheckFileVerifyRule(checkRules, item, ref fileStructureGroupById, ruleParams, enumValue, out var outOpinion,out var outInfo);
                    checkOpinion.AddRange(outOpinion);
                    exceptionInfo.AddRange(outInfo);
                }

                OutLogAction?.Invoke($@"文件目录结构检查完成！");

                // The collections are emptied only on the success path; early returns and
                // exceptions leave them as they are.
                fileStructureTops.Clear();
                fileStructureTops = null;
                allFileStructures.Clear();
                allFileStructures = null;
                fileStructures.Clear();
                fileStructures = null;
                ruleParams.Clear();
                ruleParams = null;
                enumValue.Clear();
                enumValue = null;
            }
            catch (Exception e)
            {
                exceptionInfo.Add($"文件目录结构检查异常：{e.Message}");
                // This entry carries only a label; the stack trace goes to the log callback, not
                // to exceptionInfo.
                exceptionInfo.Add($@"位置：");
                OutLogAction?.Invoke($@"【警告】：文件目录结构检查异常：{e.Message},位置：{e.StackTrace}");
            }

        }

        /// <summary>
        /// 检查顶级目录
        /// </summary>
        /// <param name="checkFileStructures"></param>
        /// <param name="allFileStructures"></param>
        /// <param name="ruleParams"></param>
        /// <param name="outInfo"></param>
        private static bool CheckTopFile(string rootPath, List<CheckRuleBase> checkRules, List<FileStructure> checkFileStructures, ref Dictionary<string, List<FileStructure>> allFileStructures, List<RuleParam> ruleParams, Dictionary<string, EnumValue> enumValues, out List<string> checkOpinion, out List<string> exceptionInfo, ref Dictionary<string, List<FileStructure>> lateExecuteCheckBase)
        {
            // Checks one group of entries sharing an Id in the directory rootPath, then recurses
            // into each child group for every path the group matched. Here allFileStructures is
            // Execute's grouping by Id and lateExecuteCheckBase is the deferred collection, both
            // shared by ref across the recursion. It returns true; findings come back through the
            // out lists, which each level merges into its caller's.
            checkOpinion = new List<string>();
            List<string> allowedSubRange = null;
            exceptionInfo = new List<string>();

            // Replaces a null argument so the recursion can index it by Id.
            lateExecuteCheckBase = lateExecuteCheckBase ?? new Dictionary<string, List<FileStructure>>();


            //如果是子文件夹则添加相对目录            
            var directoryTemp = rootPath.Replace(_CheckRootFolder, "");
            if (directoryTemp == "")
            {
                directoryTemp = rootPath;
            }
            else
            {
                // directoryTemp is only used in the log line. With root D:\data\proj and rootPath
                // D:\data\proj\A, Replace leaves \A, shown as ..\proj\A, or proj\A when the root
                // equals its own file name; when nothing is left, rootPath is shown as is.
                directoryTemp = _CheckRootFolder.Equals(Path.GetFileName(_CheckRootFolder))? Path.GetFileName(_CheckRootFolder) + directoryTemp : $@"..\{Path.GetFileName(_CheckRootFolder) + directoryTemp}";
            }
            OutLogAction?.Invoke($@"开始检查目录：[{directoryTemp}]...");

            // One deferred list per group Id is created even if nothing is deferred, so the second
            // pass may receive empty lists.
            if (!lateExecuteCheckBase.ContainsKey(checkFileStructures[0].Id ?? ""))
            {
                lateExecuteCheckBase.Add(checkFileStructures[0].Id,new List<FileStructure>());
            }

            //加载文件夹层级关系
            var pathStructure = checkFileStructures[0].PathStructure;
            // pathStructure is the first entry's own dictionary, so additions below change it in
            // place; pathStructureTemp gathers the folder structure reported by every passing
            // rule, keyed by path.
            var pathStructureTemp = new Dictionary<string, List<PathNameStructure>>();
            foreach (var temp in checkFileStructures)
            {
                // Each entry is reset for this directory before its rule runs, as the same entry
                // objects are reused for every parent directory the recursion visits.
                temp.CurrentCheckParentDirectory = rootPath;
                temp.Matched = false;

                //根据规则类别，获取对应的实现类
                var checkRule = checkRules.Find(v => v.CheckType.Equals(temp.CheckRuleCategory));
                // A missing implementation is reported per entry and directory, and the entry is
                // neither run nor deferred.
                if (checkRule == null)
                {
                    exceptionInfo.Add($"检查规则[{temp.CheckRuleCategory}]为找到对应实现类，请核实DLL是否完整");
                    //方法日志
                    OutLogAction?.Invoke($@"【警告】：检查规则[{temp.CheckRuleCategory}]为找到对应实现类，请核实DLL是否完整");
                    continue;
                }
                checkRule.OutLogAction = OutLogAction;

                // Entries with a condition never run here; they wait for CheckFileVerifyRule.
                if (!string.IsNullOrWhiteSpace(temp.CheckCondition))
                {
                    //放到后续执行
                    lateExecuteCheckBase[temp.Id].Add(temp);
                    continue;
                }

                // When the rule reports no correct match, its opinions and exceptions are dropped
                // and the entry is deferred, so it is evaluated again in the second pass.
                var hasCorrectlyMatched = checkRule.Execute(temp,allFileStructures,ruleParams,enumValues,out var outOpinion, out var outFiles,out var outInfo);
                //没有匹配到目录或文件，当前检查条件留待后面再执行
                if (!hasCorrectlyMatched)
                {
                    lateExecuteCheckBase[temp.Id].Add(temp);
                    continue;
                }

                checkOpinion.AddRange(outOpinion);
                exceptionInfo.AddRange(outInfo);

                //检查文件名称及扩展名是否存在（只有文件才需要）
                CheckRuleFixedItem.ExtensionCheck(outFiles,temp, OutLogAction, out var outOpinion2, out var outFiles2, out var outInfo2);
                // ExtensionCheck narrows outFiles to outFiles2 and FolderOrFileCheck narrows that
                // to outFiles3; each step adds its own opinions.
                checkOpinion.AddRange(outOpinion2);
                exceptionInfo.AddRange(outInfo2);

                //检查文件名称及扩展名关联的文件或目录
                CheckRuleFixedItem.FolderOrFileCheck(outFiles2, temp, OutLogAction, out var outOpinion3, out var outFiles3, out var outInfo3);
                checkOpinion.AddRange(outOpinion3);
                exceptionInfo.AddRange(outInfo3);

                //检查可选项
                if (!CheckRuleFixedItem.OptionalCheck(outFiles3, temp))
                {
                    // When OptionalCheck fails on outFiles3, a missing-item opinion is added, with
                    // ErrorDescribe wrapped in a coloured HTML font tag if present, and the entry
                    // adds no paths to descend into.
                    var errorDescribe = string.IsNullOrWhiteSpace(temp.ErrorDescribe) ? "" : $@"<font color='DodgerBlue'>（{temp.ErrorDescribe}）</font>";
                    var tempname = temp.IsFolder ? "文件夹" : "文件";
                    checkOpinion.Add($"[{rootPath}]，目录下{tempname}[{temp.CheckParam}]缺失{errorDescribe}");
                }
                //进入下一层(获取进入下一层的目录信息)
                else
                {
                    // The descent range is the intersection of outFiles2 over all passing entries,
                    // not of outFiles3. The first passing entry sets it; e.g. A giving [X, Y] then
                    // B giving [Y, Z] leaves [Y].
                    allowedSubRange = allowedSubRange == null ? outFiles2 : allowedSubRange.Intersect(outFiles2).ToList();

                    //校验文件夹结构
                    foreach (var item in checkRule.PathStructure)
                    {
                        // Structures from several rules for the same path are concatenated;
                        // checkRule is one shared instance, so its PathStructure is read right
                        // after its Execute for this entry.
                        if (pathStructureTemp.ContainsKey(item.Key??""))
                        {
                            pathStructureTemp[item.Key].AddRange(item.Value);
                        }
                        else
                        {
                            pathStructureTemp.Add(item.Key,item.Value);
                        }
                    }
                }
            }

            //对allowedSubRange 过滤
            if (!_IsBatchCheck)
                allowedSubRange = allowedSubRange?.FindAll(v => v.Contains(_CheckRootFolder));
            // In single mode only paths containing the checked root are kept, since the walk root
            // is its parent. This copy is what the recursion iterates; with no passing entry it is
            // empty and no child group is visited from here.
            var temp_allowedSubRange = new List<string>(allowedSubRange ?? new List<string>());//已使用的子细分类目录

            //保存层级信息
            temp_allowedSubRange.ForEach(v =>
            {
                // Only structures of kept paths are stored, and an existing key in pathStructure
                // is not overwritten.
                if (pathStructureTemp.ContainsKey(v ?? "") && !pathStructure.ContainsKey(v ?? ""))
                {
                    pathStructure.Add(v, pathStructureTemp[v]);
                }
            });
            // The group is fetched again by Id, and every entry in it, including deferred or
            // failed ones, is marked Matched and given the merged structure.
            var tempFileStucture = allFileStructures[checkFileStructures[0].Id];
            for (var j = 0; j < tempFileStucture.Count; j++)
            {
                tempFileStucture[j].PathStructure = pathStructure;//此处求交集后的结构层级
                tempFileStucture[j].Matched = true;//已匹配
                tempFileStucture[j].CurrentCheckParentDirectory = rootPath;//当前父目录
                // MatchFileInfos maps each parent directory to the paths matched under it; a
                // directory visited again has its paths appended, so duplicates can occur.
                if (tempFileStucture[j].MatchFileInfos.ContainsKey(rootPath??""))
                {
                    tempFileStucture[j].MatchFileInfos[rootPath].AddRange(allowedSubRange ?? new List<string>());
                }
                else
                {
                    tempFileStucture[j].MatchFileInfos.Add(rootPath, allowedSubRange ?? new List<string>());
                }
            }
            allFileStructures[checkFileStructures[0].Id] = tempFileStucture;

            //对子目录继续检查
            var fileStructureCategoriesByParent = allFileStructures.Where(v => v.Value[0].ParentId.Equals(checkFileStructures[0].Id)).ToDictionary(k => k.Key, v => v.Value);
            // Child groups are those whose first entry's ParentId equals this Id; each is checked
            // under every kept path, depth first, before the next child group.
            if (fileStructureCategoriesByParent.Count > 0)
            {
                foreach (var item in fileStructureCategoriesByParent)
                {
                    foreach (var item1 in temp_allowedSubRange)
                    {
                        CheckTopFile(item1, checkRules, item.Value, ref allFileStructures, ruleParams, enumValues, out var outOpinion, out var outInfo,ref lateExecuteCheckBase);
                        checkOpinion.AddRange(outOpinion);
                        exceptionInfo.AddRange(outInfo);
                    }
                }
            }
            //清空对象
            fileStructureCategoriesByParent.Clear();

            // Only the temporary map is cleared; pathStructure stays referenced by the group's
            // entries.
            pathStructureTemp.Clear();

            return true;
        }

        /// <summary>
        /// 第2次校验
        /// 也包含校验文件路径正则表达式是否符合规范，报错即刚才1.10.3.16文件夹
        /// </summary>
        /// <returns></returns>
        private static bool CheckFileVerifyRule(List<CheckRuleBase> checkRules, List<FileStructure> checkFileStructures, ref Dictionary<string, List<FileStructure>> allFileStructures, List<RuleParam> ruleParams, Dictionary<string, EnumValue> enumValues, out List<string> checkOpinion, out List<string> exceptionInfo)
        {
            // Runs each deferred entry's rule after the walk; the entry object carries whatever
            // CheckTopFile last set on it.
            checkOpinion = new List<string>();
            List<string> allowedSubRange = null;
            exceptionInfo = new List<string>();

            //判断目录和文件是否存在
            if (checkFileStructures.Count < 1) return true;
            var distinctFileStructures = new List<string>();
            foreach (var temp in checkFileStructures)
            {
                //排除重复的数据
                var keyTemp = $@"{temp.Id};{temp.ParentId};{temp.CheckRuleCategory};{temp.CheckCondition};{temp.CheckParam}";
                // An entry deferred under several parent directories arrives as repeated rows, so
                // rows with the same Id, ParentId, category, condition and parameter run once.
                if (distinctFileStructures.Contains(keyTemp)) continue;
                distinctFileStructures.Add(keyTemp);

                //根据规则类别，获取对应的实现类
                var checkRule = checkRules.Find(v => v.CheckType.Equals(temp.CheckRuleCategory));
                if (checkRule == null)
                {
                    exceptionInfo.Add($"检查规则[{temp.CheckRuleCategory}]为找到对应实现类，请核实DLL是否完整");
                    //方法日志
                    OutLogAction?.Invoke($@"【警告】：检查规则[{temp.CheckRuleCategory}]为找到对应实现类，请核实DLL是否完整");
                    continue;
                }
                checkRule.OutLogAction = OutLogAction;
                // Unlike the first pass, the rule's return value is ignored and its opinions and
                // exceptions are always kept.
                checkRule.Execute(temp, allFileStructures, ruleParams, enumValues, out var outOpinion, out var outFiles,out var outInfo);
                checkOpinion.AddRange(outOpinion);
                exceptionInfo.AddRange(outInfo);

                //索引层级重叠
                allowedSubRange = allowedSubRange == null ? outFiles : allowedSubRange.Intersect(outFiles).ToList();

            }

            // Execute uses only the out lists, not this return value.
            return true;
        }
    }
}
