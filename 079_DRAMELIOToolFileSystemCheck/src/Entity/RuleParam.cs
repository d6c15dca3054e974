/*
 * Reads the rule parameter sheet of a spreadsheet config file into RuleParam objects, one per
 * sheet row. ExcelTool.ReadExcelByRowIndex calls back once per cell with the row index, column
 * name and value. The callback collects cells into a per-row object and ignores columns with other
 * names, while the rule type text is mapped to the enum by display name. Any failure is logged
 * when a log action is given and returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Tool.FileSystemCheck.Tools;

namespace DRAMELIO.Tool.FileSystemCheck.Entity
{
    //规则匹配参数类
    public class RuleParam
    {
        public const string TableName = "规则参数";
        public const string RuleNameColumnName = "规则名称";
        public const string CheckTypeColumnName = "规则类型";
        public const string CheckParamColumnName = "参数";

        /// <summary>
        /// 规则名称，如：文件类型、数据集名称、数据集空间参考
        /// </summary>
        public string RuleName { get; set; }
        /// <summary>
        ///  规则类型：如：枚举值、正则表达、常量值等
        /// </summary>
        public EnumMatchRuleParameter CheckType { get; set; }
        /// <summary>
        ///  规则值：如：“{打开空间参考}.prj”的打开空间参考，和规则类型相对应、
        /// </summary>
        public string CheckParam { get; set; }
        /// <summary>
        /// 显示时名称
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// 读取规则参数
        /// </summary>
        /// <param name="configFile">配置文件</param>
        /// <param name="outLogAction">输出日志的方法</param>
        /// <returns></returns>
        public static List<RuleParam> ReadRuleParams(string configFile, Action<string> outLogAction = null)
        {
            List<RuleParam> ruleParams = new List<RuleParam>();
            try
            {
                // A missing file returns an empty list without logging; ReadFileStructure then
                // reports each '|' name as undefined.
                if (!File.Exists(configFile)) return ruleParams;

                // Keyed by row index so every cell of a row updates the same object, whatever
                // order the cells arrive in.
                Dictionary<int, RuleParam> excelData = new Dictionary<int, RuleParam>();
                ExcelTool.ReadExcelByRowIndex(configFile, TableName,
                    (rowIndex, columnName, value) =>
                    {
                        // This new object is used only for the first cell of a row.
                        RuleParam ruleParam = new RuleParam();
                        if (excelData.ContainsKey(rowIndex))
                        {
                            ruleParam = excelData[rowIndex];
                        }
                        switch (columnName)
                        {
                            case RuleNameColumnName:
                                ruleParam.RuleName = value;
                                break;
                            case CheckTypeColumnName:
                                ruleParam.CheckType = FromDisplayName(value);
                                break;
                            case CheckParamColumnName:
                                ruleParam.CheckParam = value;
                                break;
                        }
                        if (excelData.ContainsKey(rowIndex))
                        {
                            excelData[rowIndex] = ruleParam;
                        }
                        else
                        {
                            excelData.Add(rowIndex, ruleParam);
                        }
                    }, true);

                // A row whose callbacks name none of the three columns still yields a RuleParam
                // with a null name.
                ruleParams = excelData.Values.ToList();
            }
            catch (Exception e)
            {
                // ruleParams is still the empty list here, since it is only replaced after the
                // whole read succeeds.
                outLogAction?.Invoke($"【警告】：配置文件[{configFile}]，表“{TableName}”读取异常，原因：{e.Message},位置：{e.StackTrace}");
            }
            
            return ruleParams;
        }

        /// <summary>
        /// Linear, case-sensitive scan of the enum's display names; an unknown or null name returns
        /// StaticText, which ReadFileStructure then rejects as an unsupported match type.
        /// </summary>
        private static EnumMatchRuleParameter FromDisplayName(string displayName)
        {
            foreach (Enum matchRule in Enum.GetValues(typeof(EnumMatchRuleParameter)))
            {
                string description = matchRule.GetDisplayName();
                if (description.Equals(displayName)) return (EnumMatchRuleParameter)matchRule;
            }
            return EnumMatchRuleParameter.StaticText;
        }
    }
}
