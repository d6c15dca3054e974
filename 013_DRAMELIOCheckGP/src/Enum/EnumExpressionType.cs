using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.GP.Enum
{
    /// <summary>
    /// 表达式类型
    /// </summary>
    public enum EnumExpressionType
    {
        /// <summary>
        /// VB
        /// </summary>
        [Display(Name ="VB")]
        VB = 1,

        /// <summary>
        /// PYTHON
        /// </summary>
        [Display(Name = "PYTHON")]
        PYTHON = 2,

        /// <summary>
        /// PYTHON_9.3
        /// </summary>
        [Display(Name = "PYTHON_9.3")]
        PYTHON_9_3 = 4,

        /// <summary>
        /// PYTHON（同PYTHON，调用处的写法）
        /// </summary>
        [Display(Name = "PYTHON")]
        Python = 8
    }
}
