/*
 * Builds and lists name-matching rules: FromRuleParamList turns configured rule parameters into
 * typed rule objects, GetAllExtendClass finds by reflection the concrete rule types that can be
 * created, and ToDataTable flattens rules into a three-column table for display. The base class
 * holds the three values every rule shares (type label, name, parameter), and subclasses override
 * them to change the type label and the property-grid editors. The rule objects here carry no
 * matching logic; they are data for editors and display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using DRAMELIO.Frame.Base.Extend;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules
{
    public class MatchRuleBase
    {
        public MatchRuleBase()
        {
        }

        /// <summary>
        /// Sets all three values directly, so a plain base instance can stand in for any rule type;
        /// the editor uses this to rebuild rules from the current configuration.
        /// </summary>
        public MatchRuleBase(string name, string type, string parameter)
        {
            Name = name;
            RuleType = type;
            RuleParameter = parameter;
        }

        /// <summary>
        /// The protected setter keeps outside code from changing the type label. Subclasses supply
        /// the label through an initializer, and the static factory in this class overwrites it.
        /// </summary>
        [DisplayName("规则类型")]
        [Category("参数信息")]
        [ReadOnly(true)]
        public virtual string RuleType { get; protected set; }

        [DisplayName("规则名称")]
        [Description("规则名称")]
        [Category("参数信息")]
        [TypeConverter(typeof(MatchRuleNameConvert))]
        public virtual string Name { get; set; }

        [DisplayName("规则参数")]
        [Category("参数信息")]
        public virtual string RuleParameter { get; set; }

        /// <summary>
        /// 通过名称类型参数列表生成名称匹配规则集合
        /// </summary>
        /// <param name="ruleParams"></param>
        /// <returns></returns>
        public static List<MatchRuleBase> FromRuleParamList(List<RuleParam> ruleParams)
        {
            List<MatchRuleBase> matchRuleBases = new List<MatchRuleBase>();
            // Only four check types map to a rule class; any other CheckType, such as StaticText,
            // hits the default branch and is skipped, so the result can be shorter than the input.
            // An empty input list gives an empty result.
            foreach (RuleParam ruleParam in ruleParams)
            {
                MatchRuleBase matchRuleBase;
                switch (ruleParam.CheckType)
                {
                    case EnumMatchRuleParameter.Regular:
                        matchRuleBase = new MatchRuleRegex();
                        break;
                    case EnumMatchRuleParameter.EnumValue:
                        matchRuleBase = new MatchRuleEnum();
                        break;
                    case EnumMatchRuleParameter.KayValue:
                        matchRuleBase = new MatchRuleKeyValue();
                        break;
                    case EnumMatchRuleParameter.RegularUnknownLength:
                        matchRuleBase = new MatchRuleRegexUnknownLength();
                        break;
                    default:
                        continue;
                }

                matchRuleBase.Name          = ruleParam.RuleName;
                // The type label is the display name of the check type, the same text the editor
                // and the name converter compare against.
                matchRuleBase.RuleType      = ruleParam.CheckType.GetDisplayName();
                matchRuleBase.RuleParameter = ruleParam.CheckParam;
                matchRuleBases.Add(matchRuleBase);
            }
            return matchRuleBases;
        }

        /// <summary>
        /// 获取MatchRuleBase的所有继承类
        /// </summary>
        public static List<Type> GetAllExtendClass()
        {
            Type baseEditor = typeof(MatchRuleBase);
            List<Type> matchRuleBaseTypes = new List<Type>();
            // 1.1 取出程序集
            Assembly[] as1 = AppDomain.CurrentDomain.GetAssemblies();
            // 1.2 取出当前正在执行的程序集
            string executingAssembly = Path.GetFileName(Assembly.GetExecutingAssembly().Location);
            foreach (var a in as1)
            {
                // 1.3 跳过不是本程序集的程序集（非常重要，因为不这样做的话，会把其他地方引用的DLL也遍历）
                if (!a.ManifestModule.Name.Equals(executingAssembly)) continue;
                foreach (Type type in a.GetTypes())
                {
                    try
                    {
                        // Skips anything not derived from MatchRuleBase, and skips the base class
                        // itself, matched by simple name.
                        if (!baseEditor.IsAssignableFrom(type) || baseEditor.Name.Equals(type.Name)) continue;
                        // A trial instance proves the type has a usable parameterless constructor;
                        // a type whose construction throws is left out by the empty catch below.
                        if (type.IsClass && !type.IsAbstract && Activator.CreateInstance(type) is MatchRuleBase)
                        {
                            matchRuleBaseTypes.Add(type);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return matchRuleBaseTypes;
        }

        /// <summary>
        /// 将数据转换为用于数据显示的DataTable数据
        /// </summary>
        /// <param name="matchRuleBaseDic"></param>
        /// <returns></returns>
        public static DataTable ToDataTable(Dictionary<string, MatchRuleBase> matchRuleBaseDic)
        {
            DataTable dataTable = new DataTable();

            dataTable.Columns.Add("规则名称");
            dataTable.Columns.Add("规则类型");
            dataTable.Columns.Add("参数");

            // Adds one row per dictionary value and ignores the keys; an empty dictionary yields a
            // table with the three columns and no rows.
            foreach (MatchRuleBase matchRuleBase in matchRuleBaseDic.Values)
            {
                DataRow dr = dataTable.NewRow();

                dr["规则名称"] = matchRuleBase.Name;
                dr["规则类型"] = matchRuleBase.RuleType;
                dr["参数"] = matchRuleBase.RuleParameter;

                dataTable.Rows.Add(dr);
            }

            return dataTable;
        }
    }
}
