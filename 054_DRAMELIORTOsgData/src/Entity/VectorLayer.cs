/*
 * Holds a vector layer's name, source path, scene switch and display flags; the full constructor
 * leaves the pending child names null when not given.
 */
using Osg;
using System.Collections.Generic;

namespace DRAMELIO.RT.OsgData.Entity
{
    public class VectorLayer : IOsgLayer
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
        public string FilePath { get; set; }   /* 文件路径 */
        public Switch CurrentNode { get; set; }
        public List<string> WaitLoadNodesName { get; set; }
        public bool ShowLine { get; set; }/* 显示线框 */
        public bool HideTexture { get; set; }/* 隐藏纹理 */

        /// <summary>
        /// Leaves every property at its default: null strings, node and list, and false flags.
        /// </summary>
        public VectorLayer() { }

        public VectorLayer(string name, string path, Switch nodeInfo, List<string> waitLoadedNodeName = null)
        {
            Name = name;
            FilePath = path;
            CurrentNode = nodeInfo;
            WaitLoadNodesName = waitLoadedNodeName;
        }
    }
}
