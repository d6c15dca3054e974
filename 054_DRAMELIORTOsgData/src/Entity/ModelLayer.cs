/*
 * Holds a 3D model layer: file path, scene switch node, display flags, optional source metadata
 * and a child count, used both for single model files and for tiled folders.
 */
using Osg;
using System.Collections.Generic;

namespace DRAMELIO.RT.OsgData.Entity
{
    public class ModelLayer : IOsgLayer
    {
        /// <summary>
        /// 数据名（数据项目里）
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible { get; set; }
        /// <summary>
        /// 数据路径
        /// </summary>
        public string FilePath { get; set; }   
        /// <summary>
        /// 节点信息
        /// </summary>
        public Switch CurrentNode { get; set; }
        /// <summary>
        /// 等待读取的子节点名称列表
        /// </summary>
        public List<string> WaitLoadNodesName { get; set; }
        /// <summary>
        /// 是否显示线框模式
        /// </summary>
        public bool ShowLine { get; set; }
        /// <summary>
        /// 是否隐藏纹理
        /// </summary>
        public bool HideTexture { get; set; }
        /// <summary>
        /// 原数据元数据
        /// </summary>
        public MetadataInfo MetadataInfo { get; set; }

        /// <summary>
        /// For a tiled folder this is the switch's child count; single model files keep the
        /// constructor default of 1.
        /// </summary>
        public int ChildNumber { get; set; }

        /// <summary>
        /// MetadataInfo is not set here and stays null until the caller assigns it.
        /// </summary>
        public ModelLayer(string name, string path, Switch nodeInfo, List<string> waitLoadedNodeName = null, int childNumber = 1)
        {
            Name = name;
            FilePath = path;
            CurrentNode = nodeInfo;
            WaitLoadNodesName = waitLoadedNodeName;
            ChildNumber = childNumber;
        }
    }
}
