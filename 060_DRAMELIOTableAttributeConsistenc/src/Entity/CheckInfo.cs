/*
 * Pairs a list of layer names to check with a list of related layer names, both filled by the
 * constructor.
 */
using System.Collections.Generic;
using DRAMELIO.Table.AttributeConsistency.Entity;

namespace DRAMELIO.Table.AttributeConsistency.Entity
{
    /// <summary>
    /// 检查信息类
    /// </summary>
    public class CheckInfo
    {
        /// <summary>
        /// 检查图层名列表
        /// </summary>
        public List<string> CheckLayers { get; set; }

        /// <summary>
        /// 关联图层名列表
        /// </summary>
        public List<string> RelatedLayers { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CheckInfo(List<string> checkLayers, List<string> relatedLayers)
        {
            // Stores the caller's lists themselves, not copies, and accepts null.
            CheckLayers = checkLayers;
            RelatedLayers = relatedLayers;
        }
    }
} 
