using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// 元数据文件格式类型
    /// </summary>
    [System.Flags]
    public enum enumMetaDataFileFormat
    {
        /// <summary>
        /// EXCEL类型格式
        /// </summary>
        [Display(Name = "EXCEL格式")]
        EXCEL = 0,
        /// <summary>
        /// XML类型格式
        /// </summary>
        [Display(Name = "XML格式")]
        XML = 1,
    }
}
