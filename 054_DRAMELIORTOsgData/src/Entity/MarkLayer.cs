/*
 * Holds a mark layer: an IOsgLayer that, unlike the file-based layers, has no file path and
 * instead carries a bounding sphere given at construction.
 */
using Osg;
using System.Collections.Generic;

namespace DRAMELIO.RT.OsgData.Entity
{
    public class MarkLayer : IOsgLayer
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
        public Switch CurrentNode { get; set; }
        public List<string> WaitLoadNodesName { get; set; }
        public bool ShowLine { get; set; }/* 显示线框 */
        public bool HideTexture { get; set; }/* 隐藏纹理 */

        public BoundingSpheref Bound { get; set; }

        /// <summary>
        /// Bound and the pending child-name list are null when omitted; Visible, ShowLine and
        /// HideTexture start false.
        /// </summary>
        public MarkLayer(string name, Switch nodeInfo, BoundingSpheref bound=null, List<string> waitLoadedNodeName = null)
        {
            Name = name;
            CurrentNode = nodeInfo;
            WaitLoadNodesName = waitLoadedNodeName;
            Bound = bound;
        }
    }
}
