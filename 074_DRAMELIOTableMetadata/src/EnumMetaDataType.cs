/*
 * Lists metadata source kinds, each labeled through a Display attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Table.Metadata
{
    public enum EnumMetaDataType
    {
        /// <summary>
        /// Starts at 1, so the default zero matches no member.
        /// </summary>
        [Display(Name = "Excel表格")]MetaDataFromExcel = 1,
        [Display(Name = "mdb表格")]MetaDataFromTable = 2,
        [Display(Name = "Mat表格")]MetaDataFromMatFile = 3
    }
}
