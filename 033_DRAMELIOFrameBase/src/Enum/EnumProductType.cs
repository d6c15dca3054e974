/*
 * Product kinds as single-bit flags, from Unknown (1) through Folder (16); Vector | Raster is 6,
 * and 0 names no kind.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    /// <summary>
    /// 成果类型
    /// </summary>
    [System.Flags]
    public enum EnumProductType {
        [Display(Name = "未知")]
        Unknown=1<<0,
        [Display(Name = "矢量")]
        Vector=1<<1,
        [Display(Name = "栅格")]
        Raster=1<<2,
        [Display(Name = "元数据")]
        Metadata=1<<3,
        [Display(Name = "文件夹")]
        Folder=1<<4
    }
}
