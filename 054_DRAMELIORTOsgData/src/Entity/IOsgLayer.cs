using Osg;
using System.Collections.Generic;

namespace DRAMELIO.RT.OsgData.Entity
{
    /// <summary>
    /// Common shape of all layers held by OsgLayerCollection. CurrentNode is the switch used to
    /// show the layer's children.
    /// </summary>
    public interface IOsgLayer
    {
        /// <summary>
        /// 名称
        /// </summary>
        string Name { set; get; }
        /// <summary>
        /// 是否可见
        /// </summary>
        bool Visible { set; get; }
        /// <summary>
        /// 节点信息
        /// </summary>
        Switch CurrentNode { set; get; }
        /// <summary>
        /// 等待读取的子节点名称列表
        /// </summary>
        List<string> WaitLoadNodesName { get; set; }
        /// <summary>
        /// 是否显示线框模式
        /// </summary>
        bool ShowLine { get; set; } 
        /// <summary>
        /// 是否隐藏纹理
        /// </summary>
        bool HideTexture { get; set; }            
    }
}
