using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Check.VectorEdgeMatch
{
    /// <summary>
    /// 匹配检查对象，图层、要素、几何图形等
    /// </summary>
    public abstract class MatchCheckObject
    {
        /// <summary>
        /// 容差
        /// </summary>
        public static double _Tolerance { get; set; }
        /// <summary>
        /// 临时点
        /// </summary>
        public static IPoint TempPoint { get; set; }
        /// <summary>
        /// 接边检查忽略字段名数组(["OBJECTID", "Shape", "Shape.STLength()","Shape.STArea()"])
        /// </summary>
        public static string[] ParamIgnoreFieldNameArray  { get; set; }
        /// <summary>
        /// 接边检查匹配字段名称数组
        /// </summary>
        public static string[] ParamCheckFieldNameArray { get; set; }
        /// <summary>
        /// 接边检查匹配字段名称数组
        /// </summary>
        public static string[] CheckFieldNameArray { get; set; }

        /// <summary>
        /// 是否忽略单点
        /// </summary>
        public bool IsIgnoreSinlePoint { get; set; }
    }
}
