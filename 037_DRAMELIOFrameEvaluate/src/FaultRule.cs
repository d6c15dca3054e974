using DRAMELIO.Frame.Base.Enum;
using System.Collections.Generic;

namespace DRAMELIO.Frame.Evaluate
{
    /// <summary>
    /// 错漏统计规则
    /// </summary>
    public class FaultRule
    {
        /// <summary>
        /// 分组名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 图层集合
        /// </summary>
        public List<string> Layers { get; set; }
        /// <summary>
        /// 说明
        /// </summary>
        public string LayersDes { get; set; }
        /// <summary>
        /// 枚举：错漏统计方式(按成果面积，按要素个数)
        /// </summary>
        public EnumFaultStatisticsType FaultStatisticsType { get; set; }
        /// <summary>
        /// 公差比例(例如10%)
        /// </summary>
        public double Tolerance { get; set; }
    }
}
