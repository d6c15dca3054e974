/*
 * Chooses the geometry type returned for intersections: that of the lowest-dimension input, lines,
 * or points.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.TS.DltbbhType.Enum
{
    /// <summary>
    /// 空间连接枚举：相连
    /// </summary>
    public enum EnumOutputType
    {
        [Display(Name = "所返回相交的几何类型与具有最低维度几何的输入要素的几何类型相同")] INPUT,

        [Display(Name = "返回线相交")] LINE,

        [Display(Name = "将返回点相交")] POINT
    }
}
