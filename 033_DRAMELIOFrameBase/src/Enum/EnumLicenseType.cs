/*
 * License kinds as distinct powers of two, from None (1) to OnlyDramelioLicense (64), each with a
 * Display Name code and a Chinese description.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    public enum EnumLicenseType {
        [Display(Name = "NONE", Description = "未知授权")]
        None = 1 << 0,

        [Display(Name = "TRIAL", Description = "试用授权")]
        Trial = 1 << 1,

        [Display(Name = "TRUE", Description = "单机授权")]
        Single = 1 << 2,

        [Display(Name = "FALSE", Description = "网络授权")]
        Network = 1 << 3,

        [Display(Name = "DOG", Description = "狗授权")]
        Dog = 1 << 4,

        /// <summary>
        /// The type has no Flags attribute, so ToString on a combination such as Trial | Single (6)
        /// prints the number rather than member names.
        /// </summary>
        [Display(Name = "ONLY_DRAMELIO_SUPERTIME", Description = "超级模式")]
        SuperTime = 1 << 5,

        [Display(Name = "ONLY_DRAMELIO", Description = "仅产品授权")]
        OnlyDramelioLicense = 1 << 6
    }
}
