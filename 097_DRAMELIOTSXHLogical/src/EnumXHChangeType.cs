namespace DRAMELIO.TS.XHLogical
{
    /// <summary>
    /// Values are implicit, so default(EnumXHChangeType) is ADD (0), not DEFAULT (4); reordering
    /// members changes stored numbers.
    /// </summary>
    public enum EnumXHChangeType
    {
        /// <summary>
        /// 新增
        /// </summary>
        ADD,
        /// <summary>
        /// 图斑变化
        /// </summary>
        SPOTCHANGE,
        /// <summary>
        /// 属性变化
        /// </summary>
        ATTRIBUTECHANGE,
        /// <summary>
        /// 图斑和属性均变化
        /// </summary>
        SPOTANDATTRIBUTECHANGE,
        /// <summary>
        /// 默认
        /// </summary>
        DEFAULT,
    }
}
