/*
 * Maps one check rule to the check_rule table through SugarTable and SugarColumn attributes. The
 * persisted columns hold the parent id, disable flag, rule flag, scheme, operator, name, parameter
 * text, extend, remark and sort value, while properties marked IsIgnore carry run state and
 * display settings that never reach the table. Two static helpers convert parameter text between
 * its stored and plain forms when AppInfo.IsRuleEncrypt is set. They take any string and never
 * touch the Parameter property themselves. They tell plain text from encrypted text only by
 * whether it contains the fragment "Name":.
 */
using System;
using System.Linq;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Map;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Helper;

namespace DRAMELIO.Frame.Base.Object
{
    /// <summary>
    /// 检查规则
    /// </summary>
    [Serializable]
    [SugarTable("check_rule")]
    public class CheckRule
    {
        /// <summary>
        /// 编码
        /// </summary>
        [SugarColumn(ColumnName = "id", IsPrimaryKey = true, ColumnDataType = "text", Length = 32, IsNullable = false)]
        public string Id { get; set; }
        /// <summary>
        /// 父类型Id
        /// </summary>
        [SugarColumn(ColumnName = "pid", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string Pid { get; set; }
        /// <summary>
        /// 是否需要质检项（0为需要质检项）
        /// </summary>
        [SugarColumn(ColumnName = "disable", ColumnDataType = "integer", IsNullable = true)]
        public int Disable { get; set; }
        /// <summary>
        /// 是否规则
        /// </summary>
        [SugarColumn(ColumnName = "is_rule", ColumnDataType = "integer", IsNullable = true)]
        public bool IsRule { get; set; }
        /// <summary>
        /// 方案编号
        /// </summary>
        [SugarColumn(ColumnName = "scheme_id", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string SchemeId { get; set; }
        /// <summary>
        /// 操作Id
        /// </summary>
        [SugarColumn(ColumnName = "operator_id", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string OperatorId { get; set; }
        /// <summary>
        /// 逻辑名称
        /// </summary>
        [SugarColumn(ColumnName = "name", ColumnDataType = "text", Length = 80, IsNullable = true)]
        public string Name { get; set; }
        /// <summary>
        /// 参数规则
        /// </summary>
        [SugarColumn(ColumnName = "parameter", ColumnDataType = "text", Length = 200, IsNullable = true)]
        public string Parameter { get; set; }

        /// <summary>
        /// 获得解密后的
        /// </summary>
        public static string GetDecryptParameter(string parameter)
        {
            // Null, empty or whitespace-only input comes back unchanged, so a missing parameter
            // stays null and Decrypt is never called on blank text.
            if (string.IsNullOrWhiteSpace(parameter))
                return parameter;

            // With the app-wide flag off, every value passes through as is, whatever it looks
            // like.
            if (AppInfo.IsRuleEncrypt)
            {
                // Text holding "Name": is taken to be plain JSON already and is returned
                // untouched. Any other non-blank text is treated as cipher text.
                if (!parameter.Contains("\"Name\":"))//加密才解密
                {
                    // Passes the same second argument that GetEncryptParameter passes, so the two
                    // calls stay paired.
                    return AesEncryptionHelper.Decrypt(parameter, "");
                }
            }
            // Reached when the flag is off or the text already looks plain.
            return parameter;
        }
        /// <summary>
        /// 获得加密后的
        /// </summary>
        public static string GetEncryptParameter(string parameter)
        {
            // Applies the same blank-input rule as GetDecryptParameter.
            if (string.IsNullOrWhiteSpace(parameter))
                return parameter;

            // With the flag off, nothing is encrypted.
            if (AppInfo.IsRuleEncrypt)
            {
                // Only text containing "Name": is encrypted. Text without it is assumed to be
                // encrypted already and is returned as is.
                if (parameter.Contains("\"Name\":"))//未加密才加密
                {
                    return AesEncryptionHelper.Encrypt(parameter, "");
                }
            }
            // Reached when the flag is off or the text already looks encrypted.
            return parameter;
        }
        /// <summary>
        /// 扩展字段
        /// </summary>
        [SugarColumn(ColumnName = "extend", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string Extend { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "remark", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string Remark { get; set; }
        /// <summary>
        /// 排序字段
        /// </summary>
        [SugarColumn(ColumnName = "sort_field", ColumnDataType = "real", IsNullable = true)]
        public double SortField { get; set; }


        /// <summary>
        /// 规则运行状态
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public EnumRuleState State { get; set; }
        /// <summary>
        /// 界面是否有效
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public bool Invalid { get; set; }
        /// <summary>
        /// 规则所有的之和
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public int ErrWarSum { get; set; }
        /// <summary>
        /// 显示的状态0为小,1为横,2为竖
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public int CheckState { get; set; }
        /// <summary>
        /// 展开状态
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public bool ExpandState { get; set; }

    }
}
