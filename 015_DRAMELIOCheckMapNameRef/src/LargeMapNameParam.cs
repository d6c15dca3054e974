namespace DRAMELIO.Check.MapNameRef
{
    /// <summary>
    /// 1:2 000到1:500，图幅号校验及坐标范围计算时所用图幅参数类
    /// </summary>
    public class LargeMapNameParam
    {
        /// <summary>
        /// 图幅全名
        /// </summary>
        public string MapFullName { get; set; }
        /// <summary>
        /// 横坐标
        /// </summary>
        public double MapValueX { get; set; }
        /// <summary>
        /// 纵坐标
        /// </summary>
        public double MapValueY { get; set; }
        /// <summary>
        /// 图幅范围在横坐标距离
        /// </summary>
        public double ScaleValueX { get; set; }
        /// <summary>
        /// 图幅范围在纵坐标距离
        /// </summary>
        public double ScaleValueY { get; set; }
        /// <summary>
        /// 指定横坐标常量 x1
        /// </summary>
        public double ConstValueX { get; set; }
        /// <summary>
        /// 指定纵坐标常量 y2
        /// </summary>
        public double ConstValueY { get; set; }
        /// <summary>
        /// 图幅范围计算时用的缩放倍数
        /// </summary>
        public double ZoomScale { get; set; }
    }
}
