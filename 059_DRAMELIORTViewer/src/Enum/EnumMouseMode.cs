namespace DRAMELIO.RT.Viewer.Enum
{
    /// <summary>
    /// 三维视图的鼠标操作模式
    /// </summary>
    public enum EnumMouseMode
    {
        /// <summary>
        /// 默认（浏览）
        /// </summary>
        Default = 0,
        /// <summary>
        /// 选择模型
        /// </summary>
        SelectModel = 1,
        /// <summary>
        /// 拾取点坐标
        /// </summary>
        PickPointMeasure = 2,
        /// <summary>
        /// 距离量测
        /// </summary>
        DistanceMeasure = 3,
        /// <summary>
        /// 面积量测
        /// </summary>
        AreaMeasure = 4,
        /// <summary>
        /// 添加标注点
        /// </summary>
        AddMessagePoint = 5,
        /// <summary>
        /// 添加精度检查点
        /// </summary>
        AddPrecisionPoint = 6,
        /// <summary>
        /// 绘制线
        /// </summary>
        DrawLine = 7,
        /// <summary>
        /// 绘制面
        /// </summary>
        DrawArea = 8,
    }
}
