/*
 * Holds a CAD layer's name, file path, scene switch node and display flags behind IOsgLayer; the
 * constructor sets only name and path, leaving CurrentNode null until assigned.
 */
using Osg;
using System.Collections.Generic;

namespace DRAMELIO.RT.OsgData.Entity
{
    public class CADDataLayer : IOsgLayer
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
        public string FilePath { get; set; }   /* 文件路径 */
        public Switch CurrentNode { get; set; }
        public List<string> WaitLoadNodesName { get; set; }
        public bool ShowLine { get; set; }/* 显示线框 */
        public bool HideTexture { get; set; }/* 隐藏纹理 */

        public CADDataLayer(string name, string path)
        {
            Name = name;
            FilePath = path;
        }
    }
}
