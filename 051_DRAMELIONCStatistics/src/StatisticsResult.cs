namespace DRAMELIO.NC.Statistics
{
    /// <summary>
    /// Every member is a string, including the areas and the CZL and CQL values. Any arithmetic or
    /// sorting needs parsing first, and number formatting is set by whoever fills it.
    /// </summary>
    public class StatisticsResult
    {
        /// <summary>
        /// 标段名称
        /// </summary>
        public string TaskName { get; set; }
        /// <summary>
        /// 标段代码
        /// </summary>
        public string TaskCode { get; set; }
        /// <summary>
        /// 广电面积
        /// </summary>
        public string GDArea { get; set; }
        /// <summary>
        /// 关联面积
        /// </summary>
        public string APUArea { get; set; }
        /// <summary>
        /// 误差面积
        /// </summary>
        public string ErrorArea { get; set; }
        /// <summary>
        /// 故障归类面积
        /// </summary>
        public string FaultClassifyArea { get; set; }
        /// <summary>
        /// 残余面积
        /// </summary>
        public string SurplusArea { get; set; }
        /// <summary>
        /// 缺失面积
        /// </summary>
        public string MissingArea { get; set; }
        /// <summary>
        /// CZL
        /// </summary>
        public string CZL { get; set; }
        /// <summary>
        /// CQL
        /// </summary>
        public string CQL { get; set; }
    }
}
