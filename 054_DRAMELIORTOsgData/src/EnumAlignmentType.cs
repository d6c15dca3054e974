namespace DRAMELIO.RT.OsgData
{
    /// <summary>
    /// 对齐类型
    /// </summary>
    public enum EnumAlignmentType
    {
        /// <summary>
        /// 左上
        /// </summary>
        LeftTop = 0,
        /// <summary>
        /// 左中
        /// </summary>
        LeftCenter = 1,
        /// <summary>
        /// 左下
        /// </summary>
        LeftBottom = 2,
        /// <summary>
        /// 中上
        /// </summary>
        CenterTop = 3,
        /// <summary>
        /// 中中
        /// </summary>
        CenterCenter = 4,
        /// <summary>
        /// 中下
        /// </summary>
        CenterBottom = 5,
        /// <summary>
        /// 右上
        /// </summary>
        RightTop = 6,
        /// <summary>
        /// 右中
        /// </summary>
        RightCenter = 7,
        /// <summary>
        /// 右下
        /// </summary>
        RightBottom = 8,
        /// <summary>
        /// 底部居中
        /// </summary>
        BottomCenter = 9,
        /// <summary>
        /// 顶部居中
        /// </summary>
        TopCenter = 10,
    }
}
