namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 检查记录输出工具接口
    /// </summary>
    public interface ICheckRecordWriter
    {
        /// <summary>
        /// 输出一条检查记录
        /// </summary>
        Boolean Write(ICheckRecord checkRecord);

        /// <summary>
        /// 输出检查记录集合
        /// </summary>
        Boolean Write(ICheckRecordCollection checkRecordCollection);
    }
}
