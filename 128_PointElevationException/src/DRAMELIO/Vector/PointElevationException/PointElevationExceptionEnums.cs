/*
 * Three enums whose members take distinct power-of-two values: a check outcome, a pass status and
 * a direction. Each member carries a Display attribute whose name matches its identifier.
 */
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.PointElevationException
{
    /// <summary>
    /// The operator reacts to 异常 with an error record that has no geometry and to 无效 with an error
    /// record placed at the point; other values add no per-point record there.
    /// </summary>
    public enum enumCheckResult
    {
        [Display(Name = "正确")]
        正确 = 1,
         [Display(Name = "错误")]
        错误 = 2,
        [Display(Name = "无效")]
        无效 = 4,
        [Display(Name = "异常")]
        异常 = 8

    }
}

namespace DRAMELIO.Vector.PointElevationException
{
    public enum enumCheckStatus
    {
        [Display(Name = "通过")]
        通过 = 1,
        [Display(Name = "MAX通过")]
        MAX通过 = 2,
        [Display(Name = "MIN通过")]
        MIN通过 = 4,
        [Display(Name = "不通过")]
        不通过 = 8,
        [Display(Name = "错误")]
        错误 = 16
    }
}

namespace DRAMELIO.Vector.PointElevationException
{
    public enum enumDirection { 
        [Display(Name = "中")]
        中 =1,
        [Display(Name = "左")]
        左 = 2,
        [Display(Name = "右")]
        右 = 4
    }
}
