using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    /// <summary>
    /// Values step by two and are not sequential, so stored numbers must match exactly.
    /// </summary>
    public enum EnumGlobalParamCategory {
        [Display(Name = "参数值")]
        Normal = 2,

        [Display(Name = "参数文件")]
        File = 4,

        [Display(Name = "参数文件夹")]
        Folder = 6
    }
}
