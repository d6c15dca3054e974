/*
 * File states numbered 1 to 4 with Chinese Display labels, plus six alias names over the first
 * two.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    /// <summary>
    ///     文件状态类型
    /// </summary>
    public enum EnumFileState {
        /// <summary>
        /// No member is 0, so default(EnumFileState) is not a named state.
        /// </summary>
        [Display(Name = "正常", Description = "正常", GroupName = "文件状态", ShortName = "")]
        Normal = 1,

        [Display(Name = "不存在", Description = "不存在", GroupName = "文件状态", ShortName = "")]
        NotExist = 2,

        [Display(Name = "无效", Description = "无效", GroupName = "文件状态", ShortName = "")]
        Invalid = 3,

        [Display(Name = "禁用", Description = "禁用", GroupName = "文件状态", ShortName = "")]
        Disable = 4,

        #region 别名

        /// <summary>
        /// Exist, Yes and 文件正常 equal Normal (1), while NoExist, No and 文件不存在 equal NotExist (2).
        /// Invalid and Disable have no alias, and a switch can list only one name per value.
        /// </summary>
        [Display(Name = "正常", Description = "正常", GroupName = "文件状态", ShortName = "")]
        Exist = Normal,

        [Display(Name = "不存在", Description = "不存在", GroupName = "文件状态", ShortName = "")]
        NoExist = NotExist,

        [Display(Name = "正常", Description = "正常", GroupName = "文件状态", ShortName = "")]
        Yes = Normal,

        [Display(Name = "不存在", Description = "不存在", GroupName = "文件状态", ShortName = "")]
        No = NotExist,

        [Display(Name = "正常", Description = "正常", GroupName = "文件状态", ShortName = "")]
        文件正常 = Normal,

        [Display(Name = "不存在", Description = "不存在", GroupName = "文件状态", ShortName = "")]
        文件不存在 = NotExist

        #endregion
    }
}
