// Stand-in for Aspose.Words (paid, not served): how appended content keeps its formatting.
namespace Aspose.Words
{
    /// <summary>
    /// 追加文档时的格式处理方式
    /// </summary>
    public enum ImportFormatMode
    {
        /// <summary>保留源文档格式（目标文档缺少的样式从源文档复制）</summary>
        KeepSourceFormatting
    }
}
