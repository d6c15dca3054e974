namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 主键和表结构的来源
    /// </summary>
    public enum InitKeyType
    {
        /// <summary>
        /// 由实体的映射特性（SugarTable、SugarColumn）确定
        /// </summary>
        Attribute
    }
}
