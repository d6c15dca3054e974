namespace DRAMELIO.TS.HouseBuildingAndReference.Enum
{
    /// <summary>
    /// The members are the distinct bits 1, 2 and 4, and no member is 0.
    /// </summary>
    public enum ValueTypeEnum
    {
        /// <summary>
        /// 常量
        /// </summary>
        Constant = 1,

        /// <summary>
        /// 表达式
        /// </summary>
        Expression = 2,

        /// <summary>
        /// 图层字段取值
        /// </summary>
        LayerField = 4
    }
}
