using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.PolygonGaps.Enum
{
    /// <summary>
    /// 多边形内部碎屑检查待检查图层枚举
    /// </summary>
    public enum EnumPolygonGapsCheckMode
    {
        /// <summary>
        /// 多层合并
        /// </summary>
        [Display(Name = "多层合并")]
        Merge = 1,

        /// <summary>
        /// 每层独立
        /// </summary>
        [Display(Name = "每层独立")]
        Independent = 2
    }
}
