/*
 * Verify rule whose RuleType is CheckRuleFileCount's CheckType; GetAllExtendClass discovers it
 * through that non-blank value, and the overrides only add grid descriptions.
 */
using System.IO.MemoryMappedFiles;
using DRAMELIO.Tool.FileSystemCheck.CheckRule;
using DRAMELIO.Tool.FileSystemCheck.Result;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.VerifyRules
{
    public class VerifyRuleFileCount : VerifyRuleBase
    {

        [System.ComponentModel.Description("格式：比较符 + 数量。如：\r\n>4，同一文件夹下，该文件的数量应该大于4；\r\n=4，同一文件夹下，该文件只能有4个；\r\n<4，同一文件夹下，该文件的数量应该小于4；")]
        public override string RuleParameter { get; set; }

        [System.ComponentModel.Description("错误描述，可不填写，当输出错误时需要输出的描述信息")]
        public override string ErrorDescribe { get; set; }

        /// <summary>
        /// Shown by VerifyRuleEditor as the description when a row of this rule is focused.
        /// </summary>
        [System.ComponentModel.Description("文件数量检查：检查该父级目录下，该种文件（夹）的数量。表示当前文件应出现的次数")]
        public override string RuleType { get; } = new CheckRuleFileCount().CheckType;
    }
}
