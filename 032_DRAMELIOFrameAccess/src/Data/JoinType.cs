namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 联表方式
    /// </summary>
    public enum JoinType
    {
        /// <summary>
        /// 左联：左表每行都保留，右表无匹配时为null
        /// </summary>
        Left
    }
}
