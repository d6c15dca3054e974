using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Check.Topology
{
    /// <summary>
    /// 拓扑规则描述（规则名称、规则类型及参与规则的要素类名称）
    /// </summary>
    public class TopologyRuleDescription
    {
        /// <summary>
        /// 拓扑规则描述初始化
        /// </summary>
        /// <param name="ruleName">规则名称，在一次拓扑检查中唯一</param>
        /// <param name="ruleType">规则类型</param>
        /// <param name="originClassName">源要素类名称</param>
        /// <param name="destinationClassName">目标要素类名称，单要素类规则为空</param>
        public TopologyRuleDescription(string ruleName, esriTopologyRuleType ruleType, string originClassName, string destinationClassName = "")
        {
            this.RuleName = ruleName;
            this.RuleType = ruleType;
            this.OriginClassName = originClassName;
            // A null destination is kept as an empty string, so callers can compare and look it
            // up without a null check.
            this.DestinationClassName = destinationClassName ?? "";
        }

        /// <summary>
        /// 规则名称
        /// </summary>
        public string RuleName { get; set; }
        /// <summary>
        /// 规则类型
        /// </summary>
        public esriTopologyRuleType RuleType { get; set; }
        /// <summary>
        /// 源要素类名称
        /// </summary>
        public string OriginClassName { get; set; }
        /// <summary>
        /// 目标要素类名称
        /// </summary>
        public string DestinationClassName { get; set; }
    }
}
