/*
 * Records the source of a spatial reference definition: a template file or external data. Because
 * these are bit flags with values 1 and 2, the value 3 means both sources.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Common.SpatialReference
{
    [Flags]
    public enum enumSRSDefSource
    {
        [Display(Name = "模板文件")]
        TemplateFile = 1,
        [Display(Name="外部数据")]
        GlobalConfig = 2
    }
}
