using System.ComponentModel.DataAnnotations;
#region System
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
#endregion

namespace DRAMELIO.NC.Evaluate
{
    /// <summary>
    /// 检验数据类型枚举
    /// </summary>
    public enum enumEvaluateTarget
    {
        /// <summary>
        /// 耕地要素
        /// </summary>
        [Display(Name = "耕地要素")]
        LCCA = 1,
        /// <summary>
        /// 构(建)筑物及林草等要素
        /// </summary>
        [Display(Name = "构(建)筑物及林草等要素")]
        LCPA = 2,
        /// <summary>
        /// 城市地区要素
        /// </summary>
        [Display(Name = "城市地区要素")]
        City = 3
    }
}
