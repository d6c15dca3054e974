namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 分页信息
    /// </summary>
    public class PageModel
    {
        /// <summary>
        /// 页码（从1开始）
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页行数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 查询后填充：符合条件的总行数
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// 查询后填充：总页数
        /// </summary>
        public int TotalPage { get; set; }
    }
}
