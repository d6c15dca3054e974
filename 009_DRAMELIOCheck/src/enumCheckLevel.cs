namespace DRAMELIO.Check
{
    /// <summary>
    /// 检查级别(按错漏计数的单位)
    /// </summary>
    public enum enumCheckLevel
    {
        /// <summary>
        /// 按条计数
        /// </summary>
        items = 1
    }
}
