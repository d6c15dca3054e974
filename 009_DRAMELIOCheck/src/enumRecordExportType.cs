using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check
{
    /// <summary>
    /// 检查意见输出方式：逐条输出时每一个错误输出一条意见，否则每一类错误汇总输出一条意见(无定位)
    /// </summary>
    public enum enumRecordExportType
    {
        /// <summary>
        /// 逐条输出
        /// </summary>
        [Display(Name = "逐条输出")]
        ItemRecordExport = 0,

        // 逐条输出的其他写法
        All = ItemRecordExport, ByBase = ItemRecordExport, Entity = ItemRecordExport
    }
}
