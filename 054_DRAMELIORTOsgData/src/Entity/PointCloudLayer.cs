/*
 * Holds a point-cloud layer's name, source path, scene switch and display flags; the constructor
 * sets name, path, node and the optional pending child names, which default to null.
 */
using Osg;
using System.Collections.Generic;

namespace DRAMELIO.RT.OsgData.Entity
{
    public class PointCloudLayer : IOsgLayer
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
        public string FilePath { get; set; }   /* 文件路径 */
        public Switch CurrentNode { get; set; }
        public List<string> WaitLoadNodesName { get; set; }
        public bool ShowLine { get; set; }/* 显示线框 */
        public bool HideTexture { get; set; }/* 隐藏纹理 */

        public PointCloudLayer(string name, string path, Switch nodeInfo, List<string> waitLoadedNodeName = null)
        {
            Name = name;
            FilePath = path;
            CurrentNode = nodeInfo;
            WaitLoadNodesName = waitLoadedNodeName;
        }
    }
}
