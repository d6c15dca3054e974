/*
 * Lists three projections, each with a Chinese display label: Gauss-Krüger with 3-degree zones,
 * Gauss-Krüger with 6-degree zones, and Universal Transverse Mercator, numbered from 1.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Common.SpatialReference
{
    public enum enumProjectionType
    {
        [Display(Name="高斯克吕格3度投影")]
        GaussKruger_3=1,
        [Display(Name="高斯克吕格6度投影")]
        GaussKruger_6=2,
        [Display(Name="通用横轴墨卡托投影")]
        UTM=3
    }
}
