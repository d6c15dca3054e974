/*
 * Defines the directory structure table: its column names, an empty table with those ten columns
 * in a fixed order, and two DataTable extension methods that append the rows for one
 * FileStructureConfig. ImportFileNameMatchRule writes a single row tagged with
 * CheckRuleStructure's CheckType and rebuilds the name pattern from MatchedParameter.
 * ImportFileNameVerifyRule writes one row per verify rule with the attribute columns left empty.
 * The encoding matches what FileStructureConfig.ReadFileStructure parses: "1" for must-exist,
 * '/'-joined segments and '|'-wrapped rule names, and FileStructureConfig.ToDataTable calls the
 * two methods in that order for every config.
 */
using System.Data;
using System.Linq;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules;

namespace DRAMELIO.Tool.FileSystemCheck.Entity
{
    /// <summary>
    /// 表“目录结构”辅助类，表“目录结构”内容由文件目录匹配规则和验证规则构成，该辅助类对两种规则的输入提供了方法
    /// </summary>
    public static class FileStructureTable
    {
        #region 属性名称定义

        /// <summary>
        /// “目录结构”表列名定义，编号
        /// <para>要求：必须，"文件名称匹配规则"表只有行数据，该列数据必须有值；"文件验证规则"可以为空，但至少有一行的数据此列有值</para>
        /// </summary>
        public static readonly string IdField = "编号";
        /// <summary>
        /// “目录结构”表列名定义，父级目录列名称
        /// <para>定义：文件（夹）的父级文件夹，null表示根目录</para>
        /// <para>要求：必须，"文件名称匹配规则"三种情况：①表无数据；②至少只有一行除了“父级目录”列（只存在父级目录，表示数据模型本身存在），其他都没值；
        /// ③至少有一行存在文件匹配规则，所有行数据父级目录都必须有值</para>
        /// <para>"文件验证规则"父级目录也必须有值，可以有多行</para>
        /// </summary>
        public static readonly string ParentIdField = "父级目录";
        /// <summary>
        /// “目录结构”表列名定义，是否必选列名称
        /// <para>定义：当前文件（夹）名称是否唯一，即是否必须存在</para>
        /// <para>要求：必须，"文件名称匹配规则"必须要么是1，要么是0，但二者不能同时存在；"文件验证规则"为空</para>
        /// </summary>
        public static readonly string IsExistField = "是否必选";
        /// <summary>
        /// “目录结构”表列名定义，是不是文件夹列名称
        /// <para>定义：是否是文件夹</para>
        /// <para>要求：必须，"文件名称匹配规则"必须要么是是，要么是否，但二者不能相同；"文件验证规则"为空</para>
        /// </summary>
        public static readonly string IsFolderField = "是文件夹";
        /// <summary>
        /// “目录结构”表列名定义，扩展名列名
        /// <para>定义：文件的扩展名，不带“.”，多个之间用分号分隔</para>
        /// <para>要求："文件名称匹配规则"可以为空；必须，"文件验证规则"统一值且不为空</para>
        /// </summary>
        public static readonly string ExtensionField = "扩展名";
        /// <summary>
        /// “目录结构”表列名定义，忽略大小写列名称
        /// <para>定义：文件名称的大小写是否忽略</para>
        /// <para>要求：必须，"文件名称匹配规则"必须要么是-1，要么是0，但二者不能同时存在；"文件验证规则"为空</para>
        /// </summary>
        public static readonly string IgnoreCaseField = "检查大小写";
        /// <summary>
        /// “目录结构”表列名定义，检查规则列名称
        /// <para>定义：检查的规则</para>
        /// <para>要求：必须，"文件名称匹配规则"要么是"文件（夹）名称结构检查"，要么空；"文件验证规则"不能是"文件（夹）名称结构检查"、且不为空</para>
        /// </summary>
        public static readonly string CheckRuleCategoryField = "检查规则";
        /// <summary>
        /// “目录结构”表列名定义，检查条件列名称
        /// <para>定义：只有满足该条件时，才能进行检查</para>
        /// <para>要求：可以为空；"文件验证规则"全部为空值</para>
        /// </summary>
        public static readonly string CheckConditionField = "检查条件";
        /// <summary>
        /// “目录结构”表列名定义，检查参数列名称
        /// <para>定义：如果为文件匹配规则，存储文件（夹）名称匹配规则，只能由两种字符组合，{Parameter}、常量值；否则如：文件数量为“>7”</para>
        /// <para>要求：文件匹配规则不为空；"文件验证规则"不能为空</para>
        /// </summary>
        public static readonly string CheckParameterField = "检查参数";
        /// <summary>
        /// “目录结构”表列名定义，错误描述列名称
        /// <para>定义：当出现错误时输出的提示信息</para>
        /// <para>要求：可以为空，若有值则输出，否则没值则由系统随机生成</para>
        /// </summary>
        public static readonly string ErrorDescribeField = "错误描述";

        #endregion

        /// <summary>
        /// 创建表“目录结构”
        /// </summary>
        /// <returns></returns>
        public static DataTable CreateEmptyable()
        {
            // Every column is added by name only, so each takes the DataColumn default type of
            // string.
            DataTable structureTable = new DataTable();

            structureTable.Columns.Add(IdField);
            structureTable.Columns.Add(ParentIdField);
            structureTable.Columns.Add(IsExistField);
            structureTable.Columns.Add(IsFolderField);
            structureTable.Columns.Add(ExtensionField);
            structureTable.Columns.Add(IgnoreCaseField);
            structureTable.Columns.Add(CheckRuleCategoryField);
            structureTable.Columns.Add(CheckConditionField);
            structureTable.Columns.Add(CheckParameterField);
            structureTable.Columns.Add(ErrorDescribeField);
            return structureTable;
        }

        /// <summary>
        /// 向dataTable中插入文件匹配规则
        /// </summary>
        /// <param name="dataTable">“目录结构”表</param>
        /// <param name="fileStructureConfig"></param>
        public static void ImportFileNameMatchRule(this DataTable dataTable, FileStructureConfig fileStructureConfig)
        {
            // The row only joins the table at Rows.Add, so an exception before that leaves the
            // table unchanged.
            DataRow dataRow = dataTable.NewRow();
            dataRow[IdField] = fileStructureConfig.Id;
            dataRow[ParentIdField] = fileStructureConfig.ParentId;
            // Matches the "1" test in ReadFileStructure, so a true value survives a write and read
            // round trip.
            dataRow[IsExistField] = fileStructureConfig.IsExist?"1":"0";
            dataRow[IsFolderField] = fileStructureConfig.IsFolder;
            dataRow[ExtensionField] = fileStructureConfig.Extension;
            // Ignore case is encoded as "-1" for true and "0" for false, as the column
            // documentation requires.
            dataRow[IgnoreCaseField] = fileStructureConfig.IgnoreCase?"-1":"0";
            // The same category text ReadFileStructure uses to pick out the structure row of each
            // group.
            dataRow[CheckRuleCategoryField] = new CheckRule.CheckRuleStructure().CheckType;
            dataRow[CheckConditionField] = fileStructureConfig.CheckCondition;
            // Rebuilds the name pattern: fixed text "Data" followed by a rule named "Type" gives
            // "Data/|Type|"; an empty collection gives an empty string.
            string checkParam = "";
            foreach (MatchRuleBase matchedParameter in fileStructureConfig.MatchedParameter.ToList())
            {
                if (matchedParameter.RuleType.Equals(EnumMatchRuleParameter.StaticText.DisplayName()))
                {
                    // Fixed text writes its RuleParameter rather than its Name; a null parameter
                    // in first place becomes an empty string.
                    checkParam = checkParam == "" ? matchedParameter.RuleParameter ?? "" : $"{checkParam}/{matchedParameter.RuleParameter}";
                    continue;
                }
                // Every other rule type is written by Name between bars, the form
                // ReadFileStructure resolves against the rule parameters.
                checkParam = checkParam == "" ? $"|{matchedParameter.Name}|" : $"{checkParam}/|{matchedParameter.Name}|";
            }
            dataRow[CheckParameterField] = checkParam;
            dataRow[ErrorDescribeField] = fileStructureConfig.ErrorDescribe;
            dataTable.Rows.Add(dataRow);
        }

        /// <summary>
        /// 向dataTable中插入文件验证规则
        /// </summary>
        /// <param name="dataTable">“目录结构”表</param>
        /// <param name="fileStructureConfig"></param>
        public static void ImportFileNameVerifyRule(this DataTable dataTable, FileStructureConfig fileStructureConfig)
        {
            // A config without verify rules adds no row here.
            foreach (DRAMELIO.Tool.FileSystemCheck.Entity.VerifyRules.VerifyRuleBase verifyRule in fileStructureConfig.VerifyRules.ToList())
            {
                DataRow dataRow = dataTable.NewRow();
                dataRow[IdField] = fileStructureConfig.Id;
                dataRow[ParentIdField] = fileStructureConfig.ParentId;
                // Attribute and condition columns stay blank for verify rows, as the column rules
                // above require; only the rule type, parameter and error text vary.
                dataRow[IsExistField] = "";
                dataRow[IsFolderField] = "";
                dataRow[ExtensionField] = "";
                dataRow[IgnoreCaseField] = "";
                dataRow[CheckRuleCategoryField] = verifyRule.RuleType;
                dataRow[CheckConditionField] = "";
                dataRow[CheckParameterField] = verifyRule.RuleParameter;
                dataRow[ErrorDescribeField] = verifyRule.ErrorDescribe;
                dataTable.Rows.Add(dataRow);
            }
        }



    }
}
