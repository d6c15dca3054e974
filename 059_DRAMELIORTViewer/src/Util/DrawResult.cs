using Osg;
using System.Collections.Generic;

namespace DRAMELIO.RT.Viewer.Util
{
    /// <summary>
    /// 绘制结果
    /// </summary>
    public class DrawResult
    {
        /// <summary>
        /// 点击的模型点
        /// </summary>
        public List<Vec3d> Points { get; } = new List<Vec3d>();
        /// <summary>
        /// 坐标系
        /// </summary>
        public string SRS { get; set; }
        /// <summary>
        /// 绘制的几何
        /// </summary>
        public OSGeo.OGR.Geometry Geometry { get; set; }
    }
}
