// Stand-in for Aspose.Words (paid, not served): the cells of a table row (its w:tc children).
using System;
using System.Xml;

namespace Aspose.Words.Tables
{
    /// <summary>
    /// 行的单元格集合
    /// </summary>
    public class CellCollection
    {
        private readonly XmlNodeList _cells;
        private readonly Document _doc;

        internal CellCollection(Row row)
        {
            _doc = row.Doc;
            _cells = row.Element.SelectNodes("w:tc", _doc.Ns);
        }

        public Cell this[int index] => new Cell((XmlElement)_cells[index] ?? throw new ArgumentOutOfRangeException(nameof(index)), _doc);
    }
}
