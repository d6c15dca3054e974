/*
 * Export forms for found features: Default is 1, Point is 2 and Record is 4, and None and Line
 * both equal Record.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    /// <summary>
    ///     导出图斑的类型
    /// </summary>
    public enum EnumExportGeometryType {
        [Display(Name = "默认", Description = "默认格式，点、多点、线、面、表", GroupName = "导出几何类型")]
        Default = 1,

        [Display(Name = "全导出为点", Description = "线、面以点形式导出", GroupName = "导出几何类型")]
        Point = 1 << 1,

        /// <summary>
        /// Record, None and Line are one value, 4, so a switch can have only one case for them, and
        /// ToString on 4 may return any of the three names.
        /// </summary>
        [Display(Name = "全导出为记录", Description = "点、线、面以记录形式导出", GroupName = "导出几何类型")]
        Record = 1 << 2,

        /// <summary>
        /// 别名：不输出定位（全导出为记录）
        /// </summary>
        [Display(Name = "全导出为记录", Description = "点、线、面以记录形式导出", GroupName = "导出几何类型")]
        None = Record,

        /// <summary>
        /// 别名：系统设置界面第三项（全导出为记录）
        /// </summary>
        [Display(Name = "全导出为记录", Description = "点、线、面以记录形式导出", GroupName = "导出几何类型")]
        Line = Record
    }
}
