/*
 * The geometry kind an intersection returns: the same as the lowest-dimension input, lines, or
 * points. Each kind is labelled through a Display attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.TS.ChangeTime.Enum
{
    /// <summary>
    /// 输出的几何类型，枚举值需要与gp工具的参数取值对应
    /// </summary>
    public enum EnumOutputType
    {
        [Display(Name = "所返回相交的几何类型与具有最低维度几何的输入要素的几何类型相同")]
        INPUT = 0,
        [Display(Name = "返回线相交")]
        LINE = 1,
        [Display(Name = "将返回点相交")]
        POINT = 2,
        
    }
}
