/*
 * Geometry kinds point, polyline and polygon plus Default, each with a display name. The default
 * value 0 matches no member.
 */
using System.ComponentModel.DataAnnotations;
namespace DRAMELIO.Check.StructureDef
{
    /// <summary>
    /// 几何对象类型
    /// </summary>
    public enum enumGeometryType
    {
        [Display(Name = "点")]
        Point = 1,
        [Display(Name = "线")]
        Polyline = 2,
        [Display(Name = "面")]
        Polygon = 3,
        [Display(Name = "缺省")]
        Default = 4
    }
}
