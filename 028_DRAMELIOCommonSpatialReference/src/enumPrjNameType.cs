/*
 * Selects whether a projection is named by its central meridian (CM) or its zone number (ZONE).
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Common.SpatialReference
{
    public enum enumPrjNameType
    {
        [Display(Name="以中央经线命名")]
        CM=1,
        [Display(Name="以投影带号命名")]
        ZONE=2
    }
}
