using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// 数据尺寸单位类型
    /// </summary>
    public enum enumDataSizeUnit
    {
        /// <summary>
        /// KB
        /// </summary>
        KB = 1,

        /// <summary>
        /// MB
        /// </summary>
        MB = 2,

        /// <summary>
        /// GB
        /// </summary>
        GB = 3
    }
}
