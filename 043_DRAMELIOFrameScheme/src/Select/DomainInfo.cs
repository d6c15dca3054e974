namespace DRAMELIO.Frame.Scheme.Select
{
    /// <summary>
    /// 值域信息（编码值域的一项）
    /// </summary>
    public class DomainInfo
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
    }
}
