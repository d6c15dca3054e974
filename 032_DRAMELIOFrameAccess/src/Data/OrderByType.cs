namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 排序方式
    /// </summary>
    public enum OrderByType
    {
        /// <summary>
        /// 升序
        /// </summary>
        Asc
    }
}
