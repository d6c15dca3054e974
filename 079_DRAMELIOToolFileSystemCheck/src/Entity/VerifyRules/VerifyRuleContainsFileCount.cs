/*
 * Verify rule whose RuleType is CheckRuleContainsFileCount's CheckType, which is how
 * ReadFileStructure matches a row's category text to this class; the overrides only attach grid
 * descriptions.
 */
using System.IO.MemoryMappedFiles;
using DRAMELIO.Tool.FileSystemCheck.CheckRule;
using DRAMELIO.Tool.FileSystemCheck.Result;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.VerifyRules
{
    public class VerifyRuleContainsFileCount: VerifyRuleBase
    {
        [System.ComponentModel.Description("格式：比较符 + 数量。如：\r\n>4，表示此文件夹下文件（夹）的数量应该大于4；\r\n=4，表示此文件夹下文件（夹）只能存在4个；\r\n>4，表示此文件夹下文件（夹）的数量应该小于4；")]
        public override string RuleParameter { get; set; }

        [System.ComponentModel.Description("错误描述，可不填写，当输出错误时需要输出的描述信息")]
        public override string ErrorDescribe { get; set; }

        /// <summary>
        /// VerifyRuleEditor shows this text when a row of this rule is focused.
        /// </summary>
        [System.ComponentModel.Description("子文件数量：检查该目录下，文件（夹）的数量要在指定阈值（只针对文件夹有效）。")]
        public override string RuleType { get; } = new CheckRuleContainsFileCount().CheckType;
    }
}
