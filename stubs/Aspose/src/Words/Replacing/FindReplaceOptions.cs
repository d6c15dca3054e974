// Stand-in for Aspose.Words (paid, not served): options of Range.Replace.
namespace Aspose.Words.Replacing
{
    /// <summary>
    /// 查找替换选项
    /// </summary>
    public class FindReplaceOptions
    {
        public bool MatchCase { get; set; }

        public bool FindWholeWordsOnly { get; set; }
    }
}
