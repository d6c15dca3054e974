namespace DRAMELIO.TS.ChangeTime.Enum
{
    /// <summary>
    /// 变化未检查出的类型
    /// </summary>
    public enum EnumErrorType
    {
        /// <summary>
        /// 未变化的
        /// </summary>
        NotChange,

        /// <summary>
        /// 属性变化未检查出的
        /// </summary>
        AttributeChange,

        /// <summary>
        /// 图形变化未检查出的
        /// </summary>
        ShapeChange,

        /// <summary>
        /// 新增的
        /// </summary>
        Newborn,
    }
}
