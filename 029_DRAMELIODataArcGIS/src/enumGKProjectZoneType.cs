/*
 * Lists the Gauss-Krüger zone widths, 3-degree and 6-degree, each with a display name.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// 高斯投影带类型
    /// </summary>
    public enum enumGKProjectZoneType
    {
        /// <summary>
        /// 3度分带 
        /// </summary>
        [Display(Name = "3度分带")]
        Degree_3 = 1,
        /// <summary>
        /// 6度分带
        /// </summary>
        [Display(Name = "6度分带")]
        Degree_6 = 2,
        /// <summary>
        /// Aliases share their base member's value, so both names parse to it and compare equal.
        /// </summary>
        [Display(Name = "3度分带")]
        GK_3_Degree = Degree_3,
        [Display(Name = "6度分带")]
        GK_6_Degree = Degree_6,
    }
}
