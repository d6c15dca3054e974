using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Check.GP.Entity
{
    /// <summary>
    /// 拓扑错误
    /// </summary>
    public class TopologyError
    {
        /// <summary>
        /// 拓扑错误初始化
        /// </summary>
        /// <param name="originOID">原始要素OID</param>
        /// <param name="destinationOID">目标要素OID</param>
        /// <param name="topologyRuleType">错误类型</param>
        /// <param name="geometry">错误图形</param>
        public TopologyError(int originOID, int destinationOID, esriTopologyRuleType topologyRuleType, IGeometry geometry)
        {
            // The constructor takes the ArcObjects rule type esriTopologyRuleType, not this
            // library's EnumTopologyRuleType, so values from the two enums are not interchangeable
            // without mapping.
            this.OriginOID = originOID;
            this.DestinationOID = destinationOID;
            // The geometry reference is stored as given, with no null check, so a caller may
            // record an error whose Geometry is null and consumers must allow for that.
            this.Geometry = geometry;
            this.ErrorType = topologyRuleType;
        }

        /// <summary>
        /// 原始要素OID
        /// </summary>
        public int OriginOID { get; set; }
        /// <summary>
        /// 目标要素OID
        /// </summary>
        public int DestinationOID { get; set; }
        /// <summary>
        /// 错误类型
        /// </summary>
        public esriTopologyRuleType ErrorType { get; set; }
        /// <summary>
        /// 错误图形
        /// </summary>
        public IGeometry Geometry { get; set; }
    }
}
