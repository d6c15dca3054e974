using System;

namespace DRAMELIO.NC.Statistics
{
    /// <summary>
    /// 拓扑问题图斑登记表
    /// </summary>
    public class CheckRecord
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 省名称
        /// </summary>
        public string ProvinceName { get; set; }
        /// <summary>
        /// 省代码
        /// </summary>
        public string ProvinceCode { get; set; }
        /// <summary>
        /// 错误类别
        /// </summary>
        public string ErrorCategory { get; set; }
        /// <summary>
        /// 图斑中心点坐标
        /// </summary>
        public string CenterCoordinate { get; set; }
        /// <summary>
        /// 图斑面积
        /// </summary>
        public double ErrorArea { get; set; }
        /// <summary>
        /// 图上处理情况
        /// </summary>
        public string Treatment { get; set; }
        /// <summary>
        /// 检查人
        /// </summary>
        public string CheckName { get; set; }
        /// <summary>
        /// 检查日期
        /// </summary>
        public string CheckDate { get; set; }
        /// <summary>
        /// 处理人
        /// </summary>
        public string HandleName { get; set; }
        /// <summary>
        /// 处理日期
        /// </summary>
        public string HandleDate { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
