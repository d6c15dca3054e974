/*
 * Keeps topology rule descriptions in a list in the order they are added; TopologyCheckTool builds
 * and reads the rules in that order.
 */
using System.Collections.Generic;

namespace DRAMELIO.Check.Topology
{
    /// <summary>
    /// 拓扑规则描述集合
    /// </summary>
    public class TopologyRuleDescriptionCollection
    {
        /// <summary>
        /// 拓扑规则描述列表，按添加顺序排列
        /// </summary>
        public List<TopologyRuleDescription> DescriptionCollection { get; } = new List<TopologyRuleDescription>();

        /// <summary>
        /// 添加拓扑规则描述
        /// </summary>
        /// <param name="description">拓扑规则描述</param>
        public void Add(TopologyRuleDescription description)
        {
            // Added as given, with no check for null or for repeated rule names.
            DescriptionCollection.Add(description);
        }
    }
}
