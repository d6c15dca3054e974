/*
 * Verification rule like the specify-file rule, but its description says it counts through the
 * folder and its subfolders and applies only to folders. The fixed type label comes from a
 * CheckRuleSpecifyFileCount created at construction, and the parameter is a comparator, a count
 * and slash-separated Ids.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using DRAMELIO.Tool.FileSystemCheck.CheckRule;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.VerifyRules
{
    /// <summary>
    /// 验证规则该目录下指定的文件（夹）名称
    /// </summary>
    public class VerifyRuleSpecifyFileCount : VerifyRuleBase
    {
        public VerifyRuleSpecifyFileCount()
        {
        }

        /// <summary>
        /// 类型
        /// </summary>
        [Description("包含指定文件：检查该目录（及子目录）下，指定文件（夹）的数量要在设定的阈值(包含子目录，只针对文件夹有效)。")]
        public sealed override string RuleType { get; } = new CheckRuleSpecifyFileCount().CheckType;
        /// <summary>
        /// 规则参数
        /// </summary>
        [Description("格式：比较符 + 数量 + , + 比较文件Id + / + 比较的文件Id。如：\r\n>2，4/5/7/2，表示此文件夹及子文件夹下Id为4、5、7、2的4种文件，文件种类数量需要大于2；\r\n<2，4/5/7/2，表示此文件夹及子文件夹下Id为4、5、7、2的4种文件，文件种类数量需要小于2")]
        public override string RuleParameter { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [Description("错误描述，必须填写，当输出错误时需要输出的描述信息")]
        [Required]
        public override string ErrorDescribe { get; set; }
    }
}
