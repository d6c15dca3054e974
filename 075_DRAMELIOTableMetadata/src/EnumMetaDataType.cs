using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Table.Metadata
{
    /// <summary>
    /// 元数据来源
    /// </summary>
    public enum EnumMetaDataType
    {
        /// <summary>
        /// 来自excel表
        /// </summary>
        [Display(Name = "Excel表格")]
        MetaDataFromExcel = 1,

        /// <summary>
        /// 来自access等数据库表
        /// </summary>
        [Display(Name = "mdb表格")]
        MetaDataFromTable = 2,

        /// <summary>
        /// 来自mat文件
        /// </summary>
        [Display(Name = "Mat表格")]
        MetaDataFromMatFile = 3
    }

}
