using Osg;
using System.Collections.Generic;

namespace DRAMELIO.RT.Viewer.Util
{
    /// <summary>
    /// 量测结果
    /// </summary>
    public class MeasureResult
    {
        /// <summary>
        /// 点击的模型点
        /// </summary>
        public List<Vec3d> Points { get; } = new List<Vec3d>();
        /// <summary>
        /// 当前拾取点
        /// </summary>
        public Vec3d PickPoint { get; set; }
        /// <summary>
        /// 坐标系
        /// </summary>
        public string SRS { get; set; }
        /// <summary>
        /// 总长度（周长）
        /// </summary>
        public double Distance { get; set; }
        /// <summary>
        /// 水平距离
        /// </summary>
        public double HorizontalDistance { get; set; }
        /// <summary>
        /// 垂直距离
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// 面积
        /// </summary>
        public double Area { get; set; }
    }
}
