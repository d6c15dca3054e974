// Stand-in for Aspose.Cells (paid, not served): the sheets of an NPOI workbook.
using System.Collections;
using System.Collections.Generic;

namespace Aspose.Cells
{
    /// <summary>
    /// 工作表集合：按序号或名称取表
    /// </summary>
    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly Workbook _workbook;
        private readonly Dictionary<int, Worksheet> _sheets = new Dictionary<int, Worksheet>();

        internal WorksheetCollection(Workbook workbook)
        {
            _workbook = workbook;
        }

        public int Count => _workbook.Book.NumberOfSheets;

        public Worksheet this[int index]
        {
            get
            {
                if (!_sheets.TryGetValue(index, out Worksheet sheet))
                {
                    sheet = new Worksheet(_workbook, _workbook.Book.GetSheetAt(index));
                    _sheets[index] = sheet;
                }
                return sheet;
            }
        }

        /// <summary>名称不存在时返回 null</summary>
        public Worksheet this[string sheetName]
        {
            get
            {
                int index = _workbook.Book.GetSheetIndex(sheetName);
                return index < 0 ? null : this[index];
            }
        }

        public IEnumerator<Worksheet> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
