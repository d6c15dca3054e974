/*
 * Intersect output geometry options; LayerIntersect sends the member name, via ToString, as the
 * output_type value.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.TS.ChangeLogic.Entity
{
    public enum EnumOutputType
    {
        [Display(Name = "所返回相交的几何类型与具有最低维度几何的输入要素的几何类型相同")] INPUT,
        [Display(Name = "返回线相交")] LINE,
        [Display(Name = "将返回点相交")] POINT
    }
}
