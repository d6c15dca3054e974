/*
 * Marks a coordinate reference system as geographic (1) or projected (2), with Chinese display
 * labels.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Common.SpatialReference
{
    public enum enumCRSType
    {
        [Display(Name = "地理坐标系")]
        GCRS = 1,
        [Display(Name = "投影坐标系")]
        PCRS = 2
    }
}
