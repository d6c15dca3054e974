// Stand-in for Aspose.Cells (paid, not served): a merged cell range of an NPOI sheet.
namespace Aspose.Cells
{
    /// <summary>
    /// 单元格区域（合并区域）
    /// </summary>
    public class Range
    {
        internal Range(int firstRow, int firstColumn)
        {
            FirstRow = firstRow;
            FirstColumn = firstColumn;
        }

        public int FirstRow { get; }

        public int FirstColumn { get; }
    }
}
