namespace DRAMELIO.RT.CAD.Enums
{
    /// <summary>
    /// 状态枚举
    /// </summary>
    public enum MouseOperations
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default = 0,
        /// <summary>
        /// 拖拽
        /// </summary>
        Drag,
        /// <summary>
        /// 画线
        /// </summary>
        DrawingLine = 3,
        /// <summary>
        /// 点操作
        /// </summary>
        PointOperation,
        /// <summary>
        /// 目标选择
        /// </summary>
        SelectObjOperation,
        /// <summary>
        /// 精确定点
        /// </summary>
        AddCoordinate,
        /// <summary>
        /// 精确三维图形
        /// </summary>
        PrecisionCoordinate,
        /// <summary>
        /// 测量绘图
        /// </summary>
        MeasureDraw,
        /// <summary>
        /// 建筑信息查询
        /// </summary>
        BuildingInfo,
        /// <summary>
        /// 精确二维绘制（距离）
        /// </summary>
        PrecisionGraphicDistance,
        /// <summary>
        ///精确二维绘制（高度）
        /// </summary>
        PrecisionGraphicHeight,
        /// <summary>
        /// 图形画线
        /// </summary>
        MeasureObj,
        /// <summary>
        /// 选择扩展
        /// </summary>
        SelectExtend
    }
}
