/*
 * A plain record of one verify rule: type text, must-exist flag, check parameter and error text;
 * the attributes only set the labels, descriptions and default a property grid shows, and no logic
 * runs on the values.
 */
using System.ComponentModel;
using DRAMELIO.Tool.FileSystemCheck.CheckRule;
using DRAMELIO.Tool.FileSystemCheck.Result;

namespace DRAMELIO.Tool.FileSystemCheck.Entity
{
    public class VerifyRule
    {
        [DisplayName("规则类型")]
        [Description("规则类型")]
        public string RuleType { get; set; }

        [DisplayName("必须存在")]
        [Description("文件或目录是否必须存在")]
        [DefaultValue(true)]
        public bool IsExist { get; set; }

        [DisplayName("验证参数")]
        [Description("规则的验证参数")]
        public string CheckParam { get; set; }

        [DisplayName("错误描述")]
        [Description("当规则验证不通过时需要输出的提示信息")]
        public string ErrorDescribe { get; set; }
    }

}
