/*
 * Verification rule that checks whether parts of a file or folder name equal parts of another
 * entry's name, with the other entry given by Id. The type label comes from CheckRulePartMatch,
 * the descriptions give the parameter syntax shown in the property grid, and ErrorDescribe is
 * marked required.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using DRAMELIO.Tool.FileSystemCheck.CheckRule;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.VerifyRules
{
    /// <summary>
    /// 验证规则文件（夹）名部分文件（夹）名相同
    /// </summary>
    public class VerifyRulePartMatch : VerifyRuleBase
    {
        public VerifyRulePartMatch()
        {
        }
        /// <summary>
        /// 类型
        /// </summary>
        [Description("部分一致性：文件（夹）名称与一个文件（夹）部分相同。")]
        public sealed override string RuleType { get; } = new CheckRulePartMatch().CheckType;
        /// <summary>
        /// 规则参数
        /// </summary>
        [Description("格式：文件名分段的索引 + ；+ 文件分段的索引 + << + 文件名分段的索引 + ；+ 文件分段的索引 + / + 比较的文件Id。如：\r\n1;3<<3;1/12，表示该文件名称分段结构第一、三部分应该和Id为12的文件（夹）第三、一相同；\r\n0-3<<0-3/12，表示该文件名称分段结构第0到3位应和Id为12的文件（夹）0到3位相同；\r\n1：0-3<<1：0-3/12，表示该文件名称分段结构第一段的第0到3位应和Id为12的文件（夹）第一段的0到3位相同；\r\n0-?<<0-?/12，表示该文件名称分段结构第0到结尾应和Id为12的文件（夹）的0到结尾相同；\r\n0-?3<<0-?3/12，该文件名称分段结构0到倒数三位应和id为12的文件0-倒数第三位一致")]
        public override string RuleParameter { get; set; }

        /// <summary>
        /// 必须存在
        /// </summary>
        [Description("文件必须存在（填写1）：则对比文件必须存匹配到一个该种类的文件，没有匹配到会报错")]
        public override bool IsExist { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [Description("错误描述（必须填写），当输出错误时需要输出的描述信息")]
        [Required]
        public override string ErrorDescribe { get; set; }
    }
}
