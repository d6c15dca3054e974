/*
 * Global parameter categories: Normal is 2, File is 4 and Folder is 6. The three Chinese names
 * below equal them in order, and 0 names no category.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    public enum EnumGlobalParamCategory {
        [Display(Name = "参数值")]
        Normal = 2,

        [Display(Name = "参数文件")]
        File = 4,

        [Display(Name = "参数文件夹")]
        Folder = 6,

        #region 别名（全局参数界面的写法）

        [Display(Name = "参数值")]
        参数值 = Normal,

        [Display(Name = "参数文件")]
        文件参数 = File,

        [Display(Name = "参数文件夹")]
        文件夹参数 = Folder

        #endregion
    }
}
