/*
 * Checks a file or folder name against one naming rule owned by a FileInfo item. Type selects the
 * kind of rule and Parameter holds its arguments, split on a shared separator. ValidateParameter
 * checks that the arguments are well formed, that referenced IDs exist in the checker's tree and
 * come earlier in traversal order, and that named structures are declared by 结构性规则 rules on the
 * nodes involved. IsMatchWith runs that validation on every call and then matches. Cross-node
 * kinds compare parts of this name with parts of names in another node's MatchedPaths, reading
 * state from the owner's Checker and FileNode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

namespace Check.Tool.FileSystem
{
    /// <summary>
    /// 文件的命名规则
    /// </summary>
    public class NameRule
    {
        /// <summary>
        /// The owning FileInfo. Every lookup goes through it: its Checker for the node tree,
        /// predefined strings and string relations, its FileNode for traversal index and ancestors,
        /// and its NameRules for structure declarations.
        /// </summary>
        FileInfo _creator;
        /// <summary>
        /// 规则的类型
        /// </summary>
        public NameRuleTypeEnum Type { get; set; }
        /// <summary>
        /// 参数字符串
        /// </summary>
        public string Parameter { get; set; }

        /// <summary>
        /// 创建规则
        /// </summary>
        public NameRule(FileInfo creator)
            : base()
        {
            // A new rule starts as 默认项 with an empty parameter, so until both are set IsMatchWith
            // accepts any path.
            Type = NameRuleTypeEnum.默认项;
            Parameter = string.Empty;
            _creator = creator;
        }

        /// <summary>
        /// Parses a separator-delimited ID list and returns the IDs in order. It throws on the
        /// first entry that is not an integer, matches no node in the checker's tree, or belongs to
        /// a node later in traversal than the owner. For example, an owner at traversal index 5 may
        /// reference a node at index 3 but not one at index 7. Empty entries are dropped, so an
        /// empty string yields an empty list.
        /// </summary>
        List<int> CheckIds(string idsString)
        {
            string[] ss = idsString.Split(ConstValues.Splitor.NormalSplitor, StringSplitOptions.RemoveEmptyEntries);
            List<int> ints = new List<int>();
            foreach (string s in ss)
            {
                int tempId;
                //若存在无法存入的对象，则报错
                if (!int.TryParse(s, out tempId))
                {
                    throw new Exception(string.Format("{0}的[{1}]中参数[{2}]不能转换为整数", _creator, Type, s));
                }
                else
                {
                    //获得与此ID匹配的文件或文件夹
                    var fileInfo = _creator.Checker.RootFileNode.AsEnumerable().FirstOrDefault(node => node.Data.Id == tempId);
                    // FirstOrDefault gives null when no node has this ID, so a dangling reference
                    // is reported here.
                    if (fileInfo == null)
                    {
                        throw new Exception(string.Format("[{0}]中，{1}与", Type.ToString(), _creator) + string.Format("另一节点[ID={0}]一致，但是另一节点不存在", tempId));
                    }

                    // Only a strictly later index fails, so an equal index, such as the owner's
                    // own ID, passes.
                    if (_creator.FileNode.IndexOfTraversal < fileInfo.IndexOfTraversal)
                    {
                        throw new Exception(string.Format("[{0}]中，{1}与另一个节点[{2}]", Type.ToString(), _creator, fileInfo)
                            + "一致，但另一个节点定义在此节点之后，不符合规定");
                    }

                    // Repeated IDs are all kept, so a repeated ID appears more than once in the
                    // result.
                    ints.Add(tempId);
                }


            }
            return ints;
        }

        /// <summary>
        /// 确定此规则创建是否合理
        /// </summary>
        public void ValidateParameter()
        {
            // Each case checks only the form of Parameter for its rule kind and throws a message
            // naming the owner and the rule type. 唯一值规则 and 默认项 accept any parameter.
            switch (Type)
            {
                case NameRuleTypeEnum.一致性规则:
                    {
                        // The returned IDs are discarded; only the exceptions matter here.
                        CheckIds(Parameter);
                        break;
                    }
                case NameRuleTypeEnum.部分一致性规则:
                    {
                        // Expects exactly two items. The first is a structure name that must occur
                        // as a substring of some 结构性规则 parameter on the owner. The second is a
                        // single ID whose node must also have a 结构性规则 containing that same name.
                        string[] parameter = Parameter.Split(ConstValues.Splitor.NormalSplitor, StringSplitOptions.RemoveEmptyEntries);
                        //由1个正则表达式和1个ID组成的
                        if (parameter.Length != 2)
                        {
                            throw new Exception(string.Format("{0}使用[{1}],但是参数[{2}]个数不是2", _creator, Type, Parameter));
                        }
                        else
                        {
                            //检查当前项有没有对此命名规则的定义
                            if (_creator.NameRules.Where(r => r.Type == NameRuleTypeEnum.结构性规则 && r.Parameter.Contains(parameter[0])).Any() == false)
                            {
                                throw new Exception(string.Format("{0}使用[{1}],但未定义结构[{2}]", _creator, Type, parameter[0]));
                            }

                            List<int> ints = CheckIds(parameter[1]);

                            // More than one ID is rejected because IsMatchWith reads only the
                            // first ID for this kind.
                            if (ints.Count != 1)
                            {
                                throw new Exception(string.Format("{0}使用[{1}],但是参数[{2}]中的ID个数不是1", _creator, Type, Parameter));
                            }
                            //检查是否有对应项引用此项                          
                            var fileInfoNode = _creator.Checker.RootFileNode.AsEnumerable().FirstOrDefault(node => node.Data.Id == ints.ElementAt(0));
                            // This node cannot be null here, because CheckIds has already thrown
                            // for an unknown ID.
                            if (fileInfoNode.Data.NameRules.Where(r => r.Type == NameRuleTypeEnum.结构性规则 && r.Parameter.Contains(parameter[0])).Any() == false)
                            {
                                throw new Exception(string.Format("{0}与{1}之间具有[{2}]，但{3}未定义结构[{4}]", _creator, fileInfoNode.Data, Type, fileInfoNode.Data, parameter[0]));
                            }
                        }
                        break;
                    }
                case NameRuleTypeEnum.字符串对应规则:
                    {
                        // Expects three items: this node's structure name, then either a related
                        // ID or the literal "-9999", then the structure name for the other side.
                        string[] parameter = Parameter.Split(ConstValues.Splitor.NormalSplitor, StringSplitOptions.RemoveEmptyEntries);
                        //由1个正则表达式和1个ID(-9999) 2个正则表达式和和1个ID 组成的
                        if (parameter.Length != 3)
                        {
                            throw new Exception(string.Format("{0}使用[{1}],但是参数[{2}]个数不是3", _creator, Type, Parameter));
                        }
                        else
                        {
                            //检查当前项是否引用此结构的预定义字符串 （您所输入的正则表达式）
                            if (_creator.NameRules.Where(r => r.Type == NameRuleTypeEnum.结构性规则 && r.Parameter.Contains(parameter[0])).Any() == false)
                            {
                                throw new Exception(string.Format("{0}使用[{1}],但未定义结构[{2}]", _creator, Type, parameter[0]));
                            }

                            // With a real ID, the third name must be declared by the related node.
                            // With "-9999", it must be declared by the owner itself, as checked
                            // below, because matching then reads both parts from the same file
                            // name.
                            if (parameter[1] != "-9999")
                            {
                                List<int> ints = CheckIds(parameter[1]);

                                if (ints.Count != 1)
                                {
                                    throw new Exception(string.Format("{0}使用[{1}],但是参数[{2}]中的ID个数不是1", _creator, Type, Parameter));
                                }
                                //检查对应项是否引用此项规则
                                //获得匹配的文件或文件夹及正则
                                var fileInfoNode = _creator.Checker.RootFileNode.AsEnumerable().FirstOrDefault(node => node.Data.Id == ints.ElementAt(0));

                                if (fileInfoNode.Data.NameRules.Where(r => r.Type == NameRuleTypeEnum.结构性规则 && r.Parameter.Contains(parameter[2])).Any() == false)
                                {
                                    throw new Exception(string.Format("{0}与{1}之间具有[{2}]，但{3}未定义结构[{4}]", _creator, fileInfoNode.Data, Type, fileInfoNode.Data, parameter[2]));
                                }
                            }

                            if (parameter[1] == "-9999" && (_creator.NameRules.Where(r => r.Type == NameRuleTypeEnum.结构性规则 && r.Parameter.Contains(parameter[2])).Any() == false))
                            {
                                throw new Exception(string.Format("{0}使用[{1}],但未定义结构[{2}]", _creator, Type, parameter[2]));
                            }

                        }

                        break;
                    }
                case NameRuleTypeEnum.大小写规则:
                    //检查是否为枚举类型的值
                    try
                    {
                        // Enum.Parse throws on a string that is neither a CapitalEnum member name
                        // nor a number, and that error is rethrown with the parser's message
                        // attached.
                        CapitalEnum c = (CapitalEnum)Enum.Parse(typeof(CapitalEnum), Parameter);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("{0}的参数[{1}]无法转换为大小写枚举类型:{2}", _creator, Parameter, ex.Message));
                    }

                    break;
                case NameRuleTypeEnum.结构性规则:
                    {
                        // Only items that Helper.IsPredefineString recognises are checked. Each of
                        // those must equal the Name of one of the checker's predefined strings;
                        // other items pass unchecked.
                        string[] strs = Parameter.Split(ConstValues.Splitor.NormalSplitor, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < strs.Length; i++)
                        {
                            string para = strs[i];
                            if (Helper.IsPredefineString(para))
                            {

                                if (_creator.Checker.PreDefinedStrings.All(s => s.Name != para))
                                {
                                    throw new Exception(string.Format("{0}使用[{1}]，其中的参数[{2}]未在预定义字符串中定义", _creator, Type, para));
                                }
                            }
                        }
                        break;
                    }
                case NameRuleTypeEnum.可选值规则:
                    try
                    {
                        Parameter.Split(ConstValues.Splitor.NormalSplitor, StringSplitOptions.RemoveEmptyEntries);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("{0}使用[{1}]，但其参数[{2}]分割出现错误:{3}", _creator, Type, Parameter, ex.Message));
                    }
                    break;

                // 唯一值规则, 默认项 and any other unlisted type need no parameter check.
                case NameRuleTypeEnum.唯一值规则:
                default:
                    break;
            }
        }

        /// <summary>
        /// 此规则是否与这个文件名匹配
        /// </summary>
        /// <param name="fullPathToMatch"></param>
        /// <returns></returns>
        public bool IsMatchWith(string fullPathToMatch)
        {
            //确定此规则创建是否合理
            ValidateParameter();

            // Validation has already run by this point, so a malformed parameter makes IsMatchWith
            // throw instead of returning false.
            switch (Type)
            {
                // Succeeds when any referenced node has a matched path whose name without
                // extension equals this name. If the referenced node is an ancestor of the owner's
                // node, only its paths that pass Helper.IsFatherPathOf against the path are
                // compared; otherwise only the paths that fail that test are compared.
                case NameRuleTypeEnum.一致性规则:
                    {
                        string fileName = Helper.GetFileNameWithoutExtension(fullPathToMatch);
                        //对每个相同的文件或文件夹
                        var relatedIDs = CheckIds(Parameter);
                        foreach (var anotherNode in _creator.Checker.RootFileNode.AsEnumerable().Where(node => relatedIDs.Contains(node.Data.Id)))
                        {
                            //如果文件路径引用相同的文件夹
                            if (_creator.FileNode.Ancestors.Any(node => node == anotherNode))
                            {
                                //若相同，则返回true
                                foreach (string s in anotherNode.Data.MatchedPaths.Where(s => Helper.IsFatherPathOf(s, fullPathToMatch)))
                                {
                                    if (Helper.GetFileNameWithoutExtension(s) == fileName)
                                    {
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                //若相同，则返回true
                                foreach (string s in anotherNode.Data.MatchedPaths.Where(s => !Helper.IsFatherPathOf(s, fullPathToMatch)))
                                {
                                    if (Helper.GetFileNameWithoutExtension(s) == fileName)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                        //如果没有找到相同的文件则返回false
                        return false;
                    }
                // Extracts the part of this name matched by the owner's regex for the named
                // structure. It then looks for an equal part, extracted with the related node's
                // own regex for that structure, in the related node's matched paths, filtered by
                // ancestry as in 一致性规则. For example, if both regexes pull "A01" from their names,
                // the rule holds.
                case NameRuleTypeEnum.部分一致性规则:
                    {
                        //获得路径结尾字符串和路径结尾2字符串
                        string fileName = Helper.GetFileNameWithoutExtension(fullPathToMatch);

                        string[] parameter = Parameter.Split(ConstValues.Splitor.NormalSplitor, StringSplitOptions.RemoveEmptyEntries);

                        string thisRegex = _creator.GetPartRegex(parameter[0]);
                        //此文件或文件夹的
                        string matchedPartOfFileName = Helper.GetMatchedPart(fileName, thisRegex);
                        //如果命名的部分不在此字符串中，则返回false
                        if (string.IsNullOrWhiteSpace(matchedPartOfFileName))
                        {
                            return false;
                        }
                        // Only the first ID is used; ValidateParameter has already required
                        // exactly one.
                        int relatedId = CheckIds(parameter[1])[0];

                        var anotherNode = _creator.Checker.RootFileNode.AsEnumerable()
                            .FirstOrDefault(node => node.Data.Id == relatedId);
                        //如果没有找到匹配的，则返回false
                        if (anotherNode == null)
                        {
                            return false;
                        }

                        string anotherRegex = anotherNode.Data.GetPartRegex(parameter[0]);

                        return _creator.FileNode.Ancestors.Any(node => node == anotherNode)
                            ? anotherNode.Data.MatchedPaths.Where(s => Helper.IsFatherPathOf(s, fullPathToMatch)).Select(pathOfAnotherNode =>
                            {
                                string fileNameOfAnotherPath = Helper.GetFileNameWithoutExtension(pathOfAnotherNode);
                                return Helper.GetMatchedPart(fileNameOfAnotherPath, anotherRegex);
                            }).Any(matchPartOfAnotherPath => matchPartOfAnotherPath == matchedPartOfFileName)
                            : anotherNode.Data.MatchedPaths.Where(s => !Helper.IsFatherPathOf(s, fullPathToMatch)).Select(pathOfAnotherNode =>
                            {
                                string fileNameOfAnotherPath = Helper.GetFileNameWithoutExtension(pathOfAnotherNode);
                                return Helper.GetMatchedPart(fileNameOfAnotherPath, anotherRegex);
                            }).Any(matchPartOfAnotherPath => matchPartOfAnotherPath == matchedPartOfFileName);
                    }
                // Works like 部分一致性规则, but the two parts need not be equal.
                // Helper.IsMatchWithTwoStringRelation decides whether they correspond, given the
                // checker's TwoStringRelations, both structure names and both extracted parts.
                case NameRuleTypeEnum.字符串对应规则:
                    {
                        //字符串对应规则
                        //检查此文件是否具有第X个的字符串
                        //检查对应文件是否具有第Y个的字符串
                        //若  第x个的字符串与第y个的字符串对应，则返回true                       
                        string fileName = Helper.GetFileNameWithoutExtension(fullPathToMatch);
                        string[] parameter = Parameter.Split(ConstValues.Splitor.NormalSplitor, StringSplitOptions.RemoveEmptyEntries);

                        string thisRegex = _creator.GetPartRegex(parameter[0]);
                        string matchedPartOfFileName = Helper.GetMatchedPart(fileName, thisRegex);
                        //如果命名的部分不在此字符串中，则返回false
                        if (string.IsNullOrWhiteSpace(matchedPartOfFileName))
                        {
                            return false;
                        }

                        //若为“全部文件”，则查看对应文件夹是否具有对应部分
                        if (parameter[1] == "-9999")
                        {
                            string anotherRegex = _creator.GetPartRegex(parameter[2]);
                            string matchPartOfAnotherNode = Helper.GetMatchedPart(fileName, anotherRegex);
                            return Helper.IsMatchWithTwoStringRelation(_creator.Checker.TwoStringRelations, parameter[0],
                                matchedPartOfFileName, parameter[2], matchPartOfAnotherNode);
                        }
                        else if (parameter[1] != "-9999")
                        {
                            int relatedId = CheckIds(parameter[1])[0];

                            var anotherNode = _creator.Checker.RootFileNode.AsEnumerable()
                            .FirstOrDefault(node => node.Data.Id == relatedId);
                            //如果没有找到匹配的，则返回false
                            if (anotherNode == null)
                            {
                                return false;
                            }

                            string anotherRegex = anotherNode.Data.GetPartRegex(parameter[2]);

                            //若此文件或文件夹的路径中，具有引用的文件夹或各祖级文件夹
                            //对否为引用文件夹的祖级，选择两种不同的算法
                            return _creator.FileNode.Ancestors.Any(node => node == anotherNode)
                                //那么检查引用文件夹路径子集中，是否具有对应部分
                                ? anotherNode.Data.MatchedPaths.Where(s => Helper.IsFatherPathOf(s, fullPathToMatch)).Select(pathOfAnotherNode =>
                                {
                                    string fileNameOfAnotherPath = Helper.GetFileNameWithoutExtension(pathOfAnotherNode);
                                    return Helper.GetMatchedPart(fileNameOfAnotherPath, anotherRegex);
                                }).Any(matchPartOfAnotherNode =>
                                        Helper.IsMatchWithTwoStringRelation(_creator.Checker.TwoStringRelations, parameter[0], matchedPartOfFileName, parameter[2], matchPartOfAnotherNode))

                                //如果当前项不在引用项的祖先级路径上
                                //检查引用项的不属于当前路径的子集中，是否具有对应部分
                                : anotherNode.Data.MatchedPaths.Where(s => !Helper.IsFatherPathOf(s, fullPathToMatch)).Select(pathOfAnotherNode =>
                                {
                                    string fileNameOfAnotherPath = Helper.GetFileNameWithoutExtension(pathOfAnotherNode);
                                    return Helper.GetMatchedPart(fileNameOfAnotherPath, anotherRegex);
                                }).Any(matchPartOfAnotherNode =>
                                        Helper.IsMatchWithTwoStringRelation(_creator.Checker.TwoStringRelations, parameter[0], matchedPartOfFileName, parameter[2], matchPartOfAnotherNode));
                        }

                        return true;
                    }

                // Compares the whole name, or its base and extension separately, with upper- or
                // lower-cased copies, so characters without case, such as digits, pass under any
                // setting. For example, "REPORT.pdf" satisfies 文件名大写后缀名小写 but not 大写.
                case NameRuleTypeEnum.大小写规则:
                    {
                        string name = Path.GetFileName(fullPathToMatch);
                        string nameWithoutExtension = Helper.GetFileNameWithoutExtension(fullPathToMatch);
                        string extension = Helper.GetExtension(fullPathToMatch);

                        // A parsed value outside these four cases falls through to false.
                        switch ((CapitalEnum)Enum.Parse(typeof(CapitalEnum), Parameter))
                        {
                            case CapitalEnum.大写:
                                {
                                    if (name.ToUpper() == name)
                                        return true;
                                    break;
                                }
                            case CapitalEnum.文件名大写后缀名小写:
                                {
                                    if (nameWithoutExtension.ToUpper() == nameWithoutExtension && extension.ToLower() == extension)
                                        return true;
                                    break;
                                }
                            case CapitalEnum.文件名小写后缀名大写:
                                {
                                    if (nameWithoutExtension.ToLower() == nameWithoutExtension && extension.ToUpper() == extension)
                                        return true;
                                    break;
                                }
                            case CapitalEnum.小写:
                                {
                                    if (name.ToLower() == name)
                                        return true;
                                    break;
                                }
                        }
                        return false;
                    }

                // Tests only the name without extension, using the regex Helper.CreateRegex builds
                // in 精确 mode from the parameter and the checker's predefined strings.
                case NameRuleTypeEnum.结构性规则:
                    {
                        string fileName = Helper.GetFileNameWithoutExtension(fullPathToMatch);
                        //将此规则的预定义字符串参数转换为完整的正则表达式
                        string regex = Helper.CreateRegex(Parameter, _creator.Checker.PreDefinedStrings, MatchTypeEnum.精确);

                        return Regex.IsMatch(fileName, regex);
                    }
                // The items are compared as literal strings: the name without extension must equal
                // one of them exactly, including case.
                case NameRuleTypeEnum.可选值规则:
                    {
                        string[] regexs = Parameter.Split(ConstValues.Splitor.NormalSplitor, StringSplitOptions.RemoveEmptyEntries);

                        string fileName = Helper.GetFileNameWithoutExtension(fullPathToMatch);
                        return regexs.Contains(fileName);
                    }
                // 默认项 and any unhandled type accept every path.
                case NameRuleTypeEnum.默认项:
                    return true;
                case NameRuleTypeEnum.唯一值规则:
                    // The whole Parameter is compared without splitting, so the name without
                    // extension must equal it exactly.
                    return Helper.GetFileNameWithoutExtension(fullPathToMatch) == Parameter;

                default:
                    return true;
            }
        }
    }
}
