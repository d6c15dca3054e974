using System;
using DRAMELIO.Frame.Base.Extend;

namespace DRAMELIO.Frame.Exporter.Result
{
    /// <summary>
    /// 意见导出项：一个任务中的一个检查数据，及其意见数量与导出进度
    /// </summary>
    public class ExportInfo
    {
        /// <summary>
        /// 任务id
        /// </summary>
        public string TaskId { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName { get; set; }
        /// <summary>
        /// 检查数据id
        /// </summary>
        public string ObjectId { get; set; }
        /// <summary>
        /// 检查数据名称
        /// </summary>
        public string ObjectName { get; set; }
        /// <summary>
        /// 是否导出
        /// </summary>
        public bool IsExport { get; set; }
        /// <summary>
        /// 错误数
        /// </summary>
        public int ErrorCount { get; set; }
        /// <summary>
        /// 警告数
        /// </summary>
        public int WarmingCount { get; set; }
        /// <summary>
        /// 异常数
        /// </summary>
        public int FatalCount { get; set; }
        /// <summary>
        /// 消息数
        /// </summary>
        public int MessageCount { get; set; }
        /// <summary>
        /// 是否按白名单过滤
        /// </summary>
        public bool FilterByWhiteRoster { get; set; }
        /// <summary>
        /// 待导出意见总数
        /// </summary>
        public int ExportCount { get; set; }
        /// <summary>
        /// 分页大小
        /// </summary>
        public int ExportPageSize { get; set; }
        /// <summary>
        /// 当前页（从1开始）
        /// </summary>
        public int CurrentPageIndex { get; set; }
        /// <summary>
        /// 进度（0-100）
        /// </summary>
        public double Progress { get; set; }
        /// <summary>
        /// 开始导出时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 已用时：未开始为空，导出中计到当前，完成后计到结束
        /// </summary>
        public string UsedTime
        {
            get
            {
                if (StartTime == default(DateTime)) return "";
                if (Progress >= 100)
                {
                    if (_endTime == null) _endTime = DateTime.Now;
                    return StartTime.GetDiff(_endTime.Value);
                }
                return StartTime.GetDiff(DateTime.Now);
            }
        }

        private DateTime? _endTime;
    }
}
