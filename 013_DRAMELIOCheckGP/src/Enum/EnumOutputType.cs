using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.GP.Enum
{
    /// <summary>
    /// 输出类型
    /// </summary>
    public enum EnumOutputType
    {
        /// <summary>
        /// 所返回相交的几何类型与具有最低维度几何的输入要素的几何类型相同
        /// </summary>
        [Display(Name = "所返回相交的几何类型与具有最低维度几何的输入要素的几何类型相同")]
        INPUT = 1,

        /// <summary>
        /// 返回线相交
        /// </summary>
        [Display(Name = "返回线相交")]
        LINE = 2,

        /// <summary>
        /// 将返回点相交
        /// </summary>
        [Display(Name = "将返回点相交")]
        POINT = 4,

        /// <summary>
        /// 返回线相交（同LINE，调用处的写法）
        /// </summary>
        [Display(Name = "返回线相交")]
        Line = 8,

        /// <summary>
        /// 相交结果的几何类型同输入（同INPUT，调用处的写法）
        /// </summary>
        [Display(Name = "所返回相交的几何类型与具有最低维度几何的输入要素的几何类型相同")]
        Intersection = 16
    }
}
