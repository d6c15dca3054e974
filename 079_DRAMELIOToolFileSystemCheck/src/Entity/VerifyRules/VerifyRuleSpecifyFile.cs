/*
 * Verification rule that counts how many of the listed file kinds exist directly in a folder and
 * compares the count with a threshold; "=?" limits the folder to just those kinds. The type label
 * is read once per instance from a new CheckRuleSpecifyFile, and ErrorDescribe carries a Required
 * attribute.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using DRAMELIO.Tool.FileSystemCheck.CheckRule;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.VerifyRules
{
    /// <summary>
    /// 验证规则该目录下指定的文件（夹）名称
    /// </summary>
    public class VerifyRuleSpecifyFile : VerifyRuleBase
    {
        public VerifyRuleSpecifyFile()
        {
        }

        /// <summary>
        /// 类型
        /// </summary>
        [Description("包含指定文件：检查该文件夹下（只检查一级子目录） 几个文件（目录）中，应该存在的数量。当需要检查文件是否多余时需要配置“=?，1/2”，表示目录只能存在指定的这些文件。")]
        public sealed override string RuleType { get; } = new CheckRuleSpecifyFile().CheckType;
        /// <summary>
        /// 规则参数
        /// </summary>
        [Description("格式：比较符 + 文件数，文件1Id + / + 文件2Id。如：\r\n>2，4/5/7/2，表示该目录（不包含子目录）下Id为4、5、7、2的4种文件，文件种类数量需要大于2；\r\n=?，4/5/7/2，表示该目录（不包含子目录）下只能包含Id为4、5、7、2的4种文件；\r\n<2，4/5/7/2，表示该目录（不包含子目录）下Id为4、5、7、2的4种文件，文件种类数量需要小于2")]
        public override string RuleParameter { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        [Description("错误描述，必须填写，当输出错误时需要输出的描述信息")]
        [Required]
        public override string ErrorDescribe { get; set; }
    }
}
