/*
 * Turns the rows of the directory structure sheet into FileStructureConfig objects, and turns such
 * objects back into two DataTables. ReadFileStructure groups the rows by Id. In each group, the
 * row whose check rule category equals CheckRuleStructure's CheckType supplies the file attributes
 * and a '/'-separated name pattern that becomes MatchedParameter. Every other row becomes an
 * instance of the VerifyRuleBase subclass with the matching RuleType. Segments wrapped in '|' are
 * resolved against the rule parameters read from UcEditConfig.ConfigFile, and ToDataTable runs the
 * other way through FileStructureTable's extension methods, adding a table of named match rules
 * merged with those same parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.Linq;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules;
using DRAMELIO.Tool.FileSystemCheck.Entity.VerifyRules;
using DRAMELIO.Tool.FileSystemCheck.UcEditors;

namespace DRAMELIO.Tool.FileSystemCheck.Entity
{
    /// <summary>
    /// One file or folder entry as shown in a property grid; the attributes give labels, categories
    /// and defaults, and the two collection properties get custom modal editors and one-line text
    /// converters.
    /// </summary>
    public class FileStructureConfig
    {
        /// <summary>
        /// Taken from the group key, so every sheet row sharing this Id contributes to this one
        /// object.
        /// </summary>
        [DisplayName("Id")]
        [Description("文件编号，唯一标识")]
        [Category("文件属性")]
        [ReadOnly(true)]
        public string Id { get; set; }

        [DisplayName("父级目录Id")]
        [Description("父级目录的Id")]
        [Category("文件属性")]
        [ReadOnly(true)]
        public string ParentId { get; set; }

        /// <summary>
        /// ReadFileStructure sets this to true only when the source cell is exactly "1";
        /// ImportFileNameMatchRule writes it back as "1" or "0".
        /// </summary>
        [DisplayName("必须存在")]
        [Description("文件或目录是否必须存在")]
        [Category("文件属性")]
        [DefaultValue(true)]
        [Required]
        public bool IsExist { get; set; }

        [DisplayName("是否为文件夹")]
        [Description("是不是文件夹，gdb默认为文件夹")]
        [Category("文件属性")]
        [DefaultValue(true)]
        [Required]
        public bool IsFolder { get; set; }

        /// <summary>
        /// Written to the sheet as "-1" for true and "0" for false.
        /// </summary>
        [DisplayName("忽略大小写")]
        [Description("是否忽略大小写")]
        [Category("文件属性")]
        [DefaultValue(true)]
        [Required]
        public bool IgnoreCase { get; set; }

        [DisplayName("扩展名")]
        [Description("文件的扩展名，多个用分号分隔(不区分大小写)。如：.png;.jpg，当文件是shp文件时至少存在与之对应的.shx、.dbf文件。")]
        [Category("文件属性")]
        [DefaultValue(true)]
        public string Extension { get; set; }

        [DisplayName("检查条件")]
        [Description("正则表达式（可为空），只有当条件满足时才会查找文件和验证文件名称")]
        [Category("文件属性")]
        public string CheckCondition { get; set; }

        [DisplayName("错误描述")]
        [Description("错误描述（可为空），当未找到文件时需要输出的信息")]
        [Category("文件属性")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor),typeof(System.Drawing.Design.UITypeEditor))]
        public string ErrorDescribe { get; set; }

        /// <summary>
        /// Hidden from the grid; holds the raw check parameter text of the structure row before it
        /// is split into MatchedParameter.
        /// </summary>
        [Browsable(false)]
        public string FileName { get; set; }

        /// <summary>
        /// Kept in segment order; ImportFileNameMatchRule joins the entries back with '/' in this
        /// order, so reordering changes the rebuilt name pattern.
        /// </summary>
        [DisplayName("文件名匹配参数")]
        [Description("文件（夹）名称匹配的参数设置（即文件（夹）的命名规则），可以由常量值、枚举值、正则表达、正则表达不定长等多个部分组成（不能为空）")]
        [Category("文件属性")]
        [DefaultValue(true)]
        [Required]
        [Editor(typeof(MatchRuleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(MatchRuleCollectionTypeConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MatchRuleCollection MatchedParameter { get; set; } = new MatchRuleCollection();

        [DisplayName("验证规则")]
        [Description("对匹配到的文件名称进行进一步验证的规则列表（可包含多个同种类型的验证规则），可为空")]
        [Category("文件属性")]
        [Editor(typeof(VerifyRuleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(VerifyRuleCollectionTypeConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public VerifyRuleCollection VerifyRules { get; set; } = new VerifyRuleCollection();

        /// <summary>
        /// 读取“目录结构”表中的内容
        /// </summary>
        /// <param name="configFile">配置文件</param>
        /// <param name="outLogAction">输出日志的方法</param>
        /// <param name="fileStructureConfigs">对应的文件结构对应类</param>
        /// <returns></returns>
        public static bool ReadFileStructure(string configFile, Action<string> outLogAction,out List<FileStructureConfig> fileStructureConfigs)
        {
            // Assigned before the try so the out value exists on every path; after a failure it
            // may still hold the groups completed before the error.
            fileStructureConfigs = new List<FileStructureConfig>();
            try
            {
                // A blank path counts as success with an empty list, whereas a missing file is
                // logged and returns false.
                if (string.IsNullOrWhiteSpace(configFile)) return true;

                if (!File.Exists(configFile))
                {
                    throw new Exception("文件不存在");
                }

                //读取Excel表中内容
                List<FileStructure> fileStructures = FileStructure.ReadFileStructure(configFile, outLogAction);
                //按照Id进行分组，一个文件可以给出多种形式的验证
                Dictionary<string, List<FileStructure>> groupFileStructures = FileStructure.GroupById(fileStructures);
                //查询规则
                List<Type> verifyRules = VerifyRuleBase.GetAllExtendClass();
                //查询规则参数
                List<RuleParam> ruleParams = RuleParam.ReadRuleParams(UcEditConfig.ConfigFile);

                Dictionary<string, FileStructureConfig> resultInfos = new Dictionary<string, FileStructureConfig>();
                // Category text that marks the name structure row within each group; compared
                // exactly against CheckRuleCategory.
                string fileNameStructureCheckType = new CheckRule.CheckRuleStructure().CheckType;
                // Each group yields exactly one config, even a group with no structure row, which
                // then carries only its Id and verify rules.
                foreach (KeyValuePair<string, List<FileStructure>> fileStructureGroup in groupFileStructures)
                {
                    //文件匹配相关参数
                    FileStructureConfig fileStructureConfig = new FileStructureConfig { Id = fileStructureGroup.Key };
                    foreach (FileStructure fileStructure in fileStructureGroup.Value)
                    {
                        // If a group holds several structure rows, each later row overwrites the
                        // attributes and appends its segments to the same MatchedParameter.
                        if (fileNameStructureCheckType.Equals(fileStructure.CheckRuleCategory))
                        {
                            #region 复制相关
                            fileStructureConfig.ParentId = fileStructure.ParentId;
                            fileStructureConfig.IsExist = "1".Equals(fileStructure.IsExist);
                            fileStructureConfig.IsFolder = fileStructure.IsFolder;
                            fileStructureConfig.Extension = fileStructure.Extension;
                            fileStructureConfig.IgnoreCase = fileStructure.IgnoreCase;
                            fileStructureConfig.CheckCondition = fileStructure.CheckCondition;
                            fileStructureConfig.ErrorDescribe = fileStructure.ErrorDescribe;
                            fileStructureConfig.FileName = fileStructure.CheckParam;

                            #endregion


                            //解析获得“文件结构命名规则”
                            string[] fileNameInfo = fileStructure.CheckParam.Split('/');
                            // Example: "Data/|Type|" gives a fixed text rule "Data" and a rule
                            // named "Type" looked up in ruleParams. A null CheckParam fails at the
                            // split and ends in the catch block.
                            foreach (string pathName in fileNameInfo)
                            {
                                // A segment with no '|' is fixed text, used as both name and
                                // parameter; empty segments, as from "a//b", become empty fixed
                                // text entries.
                                if (!pathName.Contains("|"))
                                {
                                    //固定文本
                                    MatchRuleBase ruleBase = new MatchRuleStaticText();
                                    ruleBase.Name = pathName;
                                    ruleBase.RuleParameter = pathName;
                                    fileStructureConfig.MatchedParameter.Add(ruleBase);
                                    continue;
                                }

                                // Every '|' in the segment is removed, so text around the bars
                                // becomes part of the looked-up name: "|Type|.gdb" searches for
                                // "Type.gdb".
                                string ruleName = pathName.Replace("|", "");
                                // Exact, case-sensitive match on the rule name; the first matching
                                // parameter wins.
                                RuleParam ruleParam = ruleParams.Find(v => v.RuleName.Equals(ruleName));
                                if (ruleParam == null) throw new Exception($"(id={fileStructure.Id})规则匹配参数“{ruleName}”未定义");

                                MatchRuleBase fileMatch;
                                // StaticText and any other value fall to the default and abort the
                                // whole read; FromDisplayName returns StaticText for an
                                // unrecognised type name, so such a parameter ends here.
                                switch (ruleParam.CheckType)
                                {
                                    case EnumMatchRuleParameter.EnumValue:
                                        fileMatch = new MatchRuleEnum();
                                        break;
                                    case EnumMatchRuleParameter.KayValue:
                                        fileMatch = new MatchRuleKeyValue();
                                        break;
                                    case EnumMatchRuleParameter.Regular:
                                        fileMatch = new MatchRuleRegex();
                                        break;
                                    case EnumMatchRuleParameter.RegularUnknownLength:
                                        fileMatch = new MatchRuleRegexUnknownLength();
                                        break;
                                    default:
                                        throw new Exception($"(id={fileStructure.Id})匹配规则参数“{ruleName}”类型不支持");
                                }
                                // The bare name is stored so ImportFileNameMatchRule can write the
                                // segment back as "|Name|".
                                fileMatch.Name = ruleName;
                                fileMatch.RuleParameter = ruleParam.CheckParam;
                                fileStructureConfig.MatchedParameter.Add(fileMatch);
                            }

                        }
                        else
                        {
                            //约束的验证规则
                            Type verifyRuleType = verifyRules.Find(v => ((VerifyRuleBase)Activator.CreateInstance(v)).RuleType.Equals(fileStructure.CheckRuleCategory));
                            // The lookup instantiates each candidate type just to read its
                            // RuleType, relying on the parameterless constructors
                            // GetAllExtendClass already required.
                            if (verifyRuleType == null) throw new Exception($"(id={fileStructure.Id})模板文件配置错误，不支持类型为“{fileStructure.CheckRuleCategory}”的规则");
                            // A fresh instance per row, so several rows of one category in a group
                            // become separate rules.
                            VerifyRuleBase verifyRuleBase = (VerifyRuleBase)Activator.CreateInstance(verifyRuleType);
                            verifyRuleBase.RuleParameter = fileStructure.CheckParam;
                            verifyRuleBase.ErrorDescribe = fileStructure.ErrorDescribe;
                            verifyRuleBase.IsExist = "1".Equals(fileStructure.IsExist);
                            verifyRuleBase.Name = verifyRuleBase.RuleType;
                            fileStructureConfig.VerifyRules.Add(verifyRuleBase);
                        }
                    }
                    fileStructureConfigs.Add(fileStructureConfig);
                }

                fileStructures.Clear();
                fileStructures = null;
                groupFileStructures.Clear();
                groupFileStructures = null;
                verifyRules.Clear();
                verifyRules = null;
                ruleParams.Clear();
                ruleParams = null;
                resultInfos.Clear();
            }
            catch (Exception e)
            {
                // Only the exception message is logged; false tells the caller the list may be
                // incomplete.
                outLogAction?.Invoke($"【警告】：配置文件[{configFile}]，表“目录结构”读取异常，原因：{e.Message}。");
                return false;
            }
            return true;

        }

        /// <summary>
        /// 将formSttructure转化为DataTable结构，表“目录结构”、表“文件名称结构
        /// </summary>
        /// <param name="fileStructureConfigs"></param>
        /// <param name="directoryStructure">表“目录结构”</param>
        /// <param name="fileNameStructure">表“文件名称结构”</param>
        public static void ToDataTable(List<FileStructureConfig> fileStructureConfigs, out DataTable directoryStructure, out DataTable fileNameStructure)
        {
            // fileNameStructure is only a placeholder here; it is replaced by the table built from
            // matchRules at the end.
            directoryStructure = FileStructureTable.CreateEmptyable();
            fileNameStructure = new DataTable();
            Dictionary<string, MatchRuleBase> matchRules = new Dictionary<string, MatchRuleBase>();
            foreach (FileStructureConfig v in fileStructureConfigs)
            {
                // Each config adds its match row first and then one row per verify rule, so rows
                // follow config order.
                directoryStructure.ImportFileNameMatchRule(v);
                directoryStructure.ImportFileNameVerifyRule(v);

                foreach (MatchRuleBase matchRule in v.MatchedParameter.ToList())
                {
                    // Fixed text segments carry no named parameter, so they are left out of the
                    // name table.
                    if (matchRule.RuleType == EnumMatchRuleParameter.StaticText.DisplayName()) continue;
                    //取各种规则中的Name、RuleType、RuleParameter组成“文件名称规则”表的规则参数
                    if (matchRules.ContainsKey(matchRule.Name ?? ""))
                    {
                        // When two configs use the same name, the rule seen later replaces the
                        // earlier one.
                        matchRules[matchRule.Name] = matchRule;
                    }
                    else
                        matchRules.Add(matchRule.Name, matchRule);
                }
            }

            //将“规则参数”内容插入matchRules中
            List<RuleParam> ruleParams = RuleParam.ReadRuleParams(UcEditConfig.ConfigFile);
            // Stored parameters fill in only names not already taken, so a rule edited in a config
            // wins: if "Type" appears in both, the config's version is kept, and stored parameters
            // no config uses are still listed.
            foreach (RuleParam ruleParam in ruleParams)
            {
                if (matchRules.ContainsKey(ruleParam.RuleName ?? "")) continue;
                // CheckType is stored as its display name text, the form FromDisplayName parses
                // when reading.
                matchRules.Add(ruleParam.RuleName,new MatchRuleBase(ruleParam.RuleName,ruleParam.CheckType.DisplayName(),ruleParam.CheckParam));
            }
            //每个名称换换一行
            fileNameStructure = MatchRuleBase.ToDataTable(matchRules);

            matchRules.Clear();
            ruleParams.Clear();
        }
    }
}
