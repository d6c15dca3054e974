using DRAMELIO.Frame.Base.Enum;

namespace DRAMELIO.Frame.Evaluate
{
    /// <summary>
    /// 错漏统计记录
    /// </summary>
    public class FaultResult
    {
        /// <summary>
        /// 行政区名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 行政区代码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 成果面积
        /// </summary>
        public double Area { get; set; }
        /// <summary>
        /// 分组名
        /// </summary>
        public string Group { get; set; }
        /// <summary>
        /// 成果图层名称
        /// </summary>
        public string Layer { get; set; }
        /// <summary>
        /// 成果图层说明
        /// </summary>
        public string LayerDes { get; set; }
        /// <summary>
        /// 枚举：错漏统计方式(按成果面积，按要素个数)
        /// </summary>
        public EnumFaultStatisticsType FaultStatisticsType { get; set; }
        /// <summary>
        /// 错误个数
        /// </summary>
        public double ErrorCount { get; set; }
        /// <summary>
        /// 遗漏个数
        /// </summary>
        public double MissCount { get; set; }
        /// <summary>
        /// 要素总个数
        /// </summary>
        public double TotalCount { get; set; }
        /// <summary>
        /// 错误面积
        /// </summary>
        public double ErrorArea { get; set; }
        /// <summary>
        /// 遗漏面积
        /// </summary>
        public double MissArea { get; set; }
        /// <summary>
        /// 成果面积
        /// </summary>
        public double TotalArea { get; set; }
        /// <summary>
        /// 公差比例(例如10%)
        /// </summary>
        public double Tolerance { get; set; }
        /// <summary>
        /// 错漏率(%)
        /// </summary>
        public double Fault { get; set; }
    }
}
