using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Check.Topology
{
    /// <summary>
    /// 自定义拓扑错误要素（脱离拓扑对象保存的错误信息）
    /// </summary>
    public class CustomTopologyErrorFeature
    {
        /// <summary>
        /// 自定义拓扑错误要素初始化
        /// </summary>
        /// <param name="originClassName">源要素类名称</param>
        /// <param name="originOID">源要素OID</param>
        /// <param name="destinationClassName">目标要素类名称</param>
        /// <param name="destinationOID">目标要素OID，没有目标要素时为0</param>
        /// <param name="shapeType">错误几何类型</param>
        /// <param name="shape">错误几何</param>
        /// <param name="topologyRuleType">拓扑规则类型</param>
        public CustomTopologyErrorFeature(string originClassName, int originOID, string destinationClassName, int destinationOID, esriGeometryType shapeType, IGeometry shape, esriTopologyRuleType topologyRuleType)
        {
            this.OriginClassName = originClassName;
            this.OriginOID = originOID;
            this.DestinationClassName = destinationClassName;
            this.DestinationOID = destinationOID;
            this.ShapeType = shapeType;
            this.Shape = shape;
            this.TopologyRuleType = topologyRuleType;
        }

        /// <summary>
        /// 源要素类名称
        /// </summary>
        public string OriginClassName { get; set; }
        /// <summary>
        /// 源要素OID
        /// </summary>
        public int OriginOID { get; set; }
        /// <summary>
        /// 目标要素类名称
        /// </summary>
        public string DestinationClassName { get; set; }
        /// <summary>
        /// 目标要素OID
        /// </summary>
        public int DestinationOID { get; set; }
        /// <summary>
        /// 错误几何类型
        /// </summary>
        public esriGeometryType ShapeType { get; set; }
        /// <summary>
        /// 错误几何
        /// </summary>
        public IGeometry Shape { get; set; }
        /// <summary>
        /// 拓扑规则类型
        /// </summary>
        public esriTopologyRuleType TopologyRuleType { get; set; }
    }
}
